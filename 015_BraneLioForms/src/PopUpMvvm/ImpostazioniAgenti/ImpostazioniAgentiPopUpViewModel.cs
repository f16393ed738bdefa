/*
 * Drives a popup where the user picks which agents count as selected for the current environment,
 * shown in three tabs (included, excluded, all) with a text filter. PrepareCollection, started
 * from the constructor without being awaited, loads the ordered flat agent list and builds one
 * cell per agent in the master _agentiCollection and in the "all" tab. Each cell is flagged by
 * whether its internal code is in the cached selection, or in the full list when there is no
 * cache. The tab collections hold the same cell instances, are filled lazily when a tab is shown,
 * and are rebuilt by search or clear. Every selection change ends in SetIsConfermaVisible, and
 * confirming saves the selection to the cache and broadcasts a message.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.PopUpMvvm.ImpostazioniAgenti
{
    public class ImpostazioniAgentiPopUpViewModel : PopUpBaseViewModel
    {
        /// <summary>
        /// Internal codes of the agents selected when the popup opened. PrepareCollection assigns
        /// it after its initial delay, and IsCollectionDefault compares the live selection against
        /// it.
        /// </summary>
        private List<string> _defaultCodiciSelezionati;

        private bool _isConfermaVisible;
        /// <summary>
        /// CloseCommand also reads this flag to decide whether to warn about unsaved changes before
        /// closing.
        /// </summary>
        public bool IsConfermaVisible
        {
            get => _isConfermaVisible;
            set
            {
                _isConfermaVisible = value;
                RaisePropertyChanged(nameof(IsConfermaVisible));
            }
        }

        private bool _isPresenteCapoArea;
        /// <summary>
        /// True when any loaded agent has Livello 2. The value is passed into every cell view
        /// model.
        /// </summary>
        public bool IsPresenteCapoArea
        {
            get => _isPresenteCapoArea;
            set
            {
                _isPresenteCapoArea = value;
                RaisePropertyChanged(nameof(IsPresenteCapoArea));
            }
        }

        /// <summary>
        /// PrepareCollection is async void, so the constructor returns and wires the commands
        /// before the agent list has loaded.
        /// </summary>
        public ImpostazioniAgentiPopUpViewModel(int width = 1000, int height = 700)
        {
            HeightRequest = height;
            WidthRequest = width;

            PrepareCollection();

            ShowInclusiCommand = new Command(ShowInclusi);
            ShowEsclusiCommand = new Command(ShowEsclusi);
            ShowTuttiCommand = new Command(ShowTutti);

            ShowFiltroAgentiCommand = new Command(()=> IsVisibleFiltro = !IsVisibleFiltro);

            IncludeAllCommand = new Command(IncludeAll);
            EscludeAllCommand = new Command(EscludeAll);
            SelectAllCommand = new Command(SelectAll);

            SearchFilterCommand = new Command(SearchFilter);
            ClearFilterCommand = new Command(ClearFilter);

            // Confirmation first opens an alert on top of this popup. Only the alert's confirm
            // button saves anything.
            ConfirmCommand = new Command(() =>
            {
                var popup = new AlertPopUpViewModel(TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.Attenzione"), TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.SalvandoLeModificheLeFunzioniSarannoChiuseContinuare"),
                TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.Annulla"), TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.Conferma"), 250, 400);
                PopUpManager.OpenPopUp(popup);

                popup.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                popup.ConfirmCommand = new Command(() =>
                {
                    // The two calls dismiss the alert and then this popup, which opened it.
                    PopUpManager.ClosePopUp();
                    PopUpManager.ClosePopUp();

                    // Reads from the master list rather than the tab lists, so agents hidden by
                    // the filter keep their selection when saved. Both the selected agents and the
                    // full list are passed.
                    GestioneUtility.SaveListaAgentiSelezionatiCache(Ambiente.ambienteCorrente, _agentiCollection.Where(i => i.IsSelected).Select(i => i.Agente).ToList(), _agentiCollection.Select(i => i.Agente).ToList());
                    MessagingCenter.Send(string.Empty, "CloseFunctionsXChangeAgenti");
                });
            });

            // Warns only while IsConfermaVisible is true. If every agent is deselected, that flag
            // is false, so the popup closes at once without a warning.
            CloseCommand = new Command(() =>
            {
                if (IsConfermaVisible)
                {
                    var popup = new AlertPopUpViewModel(TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.Attenzione"), TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.LeModificheNonVerrannoSalvateContinuare"),
                    TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.Annulla"), TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.Conferma"), 250, 400);
                    PopUpManager.OpenPopUp(popup);

                    popup.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });

                    popup.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.ClosePopUp();
                    });
                }
                else
                {
                    PopUpManager.ClosePopUp();
                }
            });
        }

        /// <summary>
        /// Master list of all cells. The filter never removes items from it; it only flips each
        /// cell's IsVisible.
        /// </summary>
        private ObservableCollection<CellListaAgentiViewModel> _agentiCollection = new ObservableCollection<CellListaAgentiViewModel>();

        /// <summary>
        /// The three tab collections share cell instances with the master list, so a toggle made in
        /// one tab shows in the others.
        /// </summary>
        public ObservableCollection<CellListaAgentiViewModel> AgentiInclusiCollection { get; private set; } = new ObservableCollection<CellListaAgentiViewModel>();
        public ObservableCollection<CellListaAgentiViewModel> AgentiEsclusiCollection { get; private set; } = new ObservableCollection<CellListaAgentiViewModel>();
        public ObservableCollection<CellListaAgentiViewModel> AgentiCollection { get; set; } = new ObservableCollection<CellListaAgentiViewModel>();

        #region Management TAB

        private string _labelTabInclusi = TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.Inclusi");

        public Command ShowInclusiCommand { private set; get; }
        public Command ShowEsclusiCommand { private set; get; }
        public Command ShowTuttiCommand { private set; get; }

        private bool _isActiveInclusi;
        /// <summary>
        /// IsVisibleEscludiTutti depends on the active tab, so it is re-raised together with this
        /// flag.
        /// </summary>
        public bool IsActiveInclusi
        {
            get => _isActiveInclusi;
            set
            {
                _isActiveInclusi = value;
                RaisePropertyChanged(nameof(IsActiveInclusi));
                RaisePropertyChanged(nameof(IsVisibleEscludiTutti));
            }
        }

        private bool _isActiveEsclusi;
        public bool IsActiveEsclusi
        {
            get => _isActiveEsclusi;
            set
            {
                _isActiveEsclusi = value;
                RaisePropertyChanged(nameof(IsActiveEsclusi));
                RaisePropertyChanged(nameof(IsVisibleIncludiTutti));
            }
        }

        /// <summary>
        /// Starts true because the "all" tab is the only one PrepareCollection fills at load.
        /// </summary>
        private bool _isActiveTutti = true;
        public bool IsActiveTutti
        {
            get => _isActiveTutti;
            set
            {
                _isActiveTutti = value;
                RaisePropertyChanged(nameof(IsActiveTutti));
            }
        }

        /// <summary>
        /// Does nothing if the tab is already active. The list is filled only while it is empty, so
        /// later visits reuse it until SearchFilter or ClearFilter clears it. Membership uses
        /// IsDefaultSelected, the state at opening, so deselecting an agent does not move it out of
        /// this tab.
        /// </summary>
        private async void ShowInclusi()
        {
            if (!IsActiveInclusi)
            {
                IsActiveInclusi = true;
                IsActiveEsclusi = false;
                IsActiveTutti = false;

                if (AgentiInclusiCollection.Count == 0)
                {
                    StatePanelInclusi = StatePanel.Caricamento;
                    // The await yields so the loading state can show before the list is filled.
                    await Task.Delay(150);

                    _agentiCollection.Where(i => i.IsVisible && i.IsDefaultSelected).ForEach(i=> AgentiInclusiCollection.Add(i)); 

                    StatePanelInclusi = AgentiInclusiCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
                }
            }
        }

        /// <summary>
        /// Mirror of ShowInclusi for agents that were not selected by default, again filled only
        /// when the list is empty.
        /// </summary>
        private async void ShowEsclusi()
        {
            if (!IsActiveEsclusi)
            {
                IsActiveInclusi = false;
                IsActiveEsclusi = true;
                IsActiveTutti = false;

                if (AgentiEsclusiCollection.Count == 0)
                {
                    StatePanelEsclusi = StatePanel.Caricamento;
                    await Task.Delay(150);

                    _agentiCollection.Where(i => i.IsVisible && !i.IsDefaultSelected).ForEach(i => AgentiEsclusiCollection.Add(i));

                    StatePanelEsclusi = AgentiEsclusiCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
                }
            }
        }

        /// <summary>
        /// Restores the "all" tab. It refills from the visible agents only when SearchFilter or
        /// ClearFilter has emptied the list.
        /// </summary>
        private async void ShowTutti()
        {
            if (!IsActiveTutti)
            {
                IsActiveInclusi = false;
                IsActiveEsclusi = false;
                IsActiveTutti = true;

                if (AgentiCollection.Count == 0)
                {
                    StatePanelTutti = StatePanel.Caricamento;
                    await Task.Delay(150);

                    _agentiCollection.Where(i => i.IsVisible).ForEach(i => AgentiCollection.Add(i));

                    StatePanelTutti = AgentiCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
                }
            
            }
        }

        #endregion

        #region FILTRO

        public Command ShowFiltroAgentiCommand { private set; get; }
        public Command IncludeAllCommand { private set; get; }
        public Command EscludeAllCommand { private set; get; }
        public Command SelectAllCommand { private set; get; }
        public Command SearchFilterCommand { private set; get; }
        public Command ClearFilterCommand { private set; get; }

        private bool _isVisibleFiltro;
        public bool IsVisibleFiltro
        {
            get => _isVisibleFiltro;
            set
            {
                _isVisibleFiltro = value;
                RaisePropertyChanged(nameof(IsVisibleFiltro));
            }
        }

        private string _filtro;
        public string Filtro
        {
            get => _filtro;
            set
            {
                _filtro = value;
                RaisePropertyChanged(nameof(Filtro));
            }
        }

        private bool _isSelectedAll;
        /// <summary>
        /// Raises changes only on an actual change. LabelSelectAll is derived from this value, so
        /// it is raised too.
        /// </summary>
        public bool IsSelectedAll
        {
            get => _isSelectedAll;
            set
            {
                if (_isSelectedAll != value)
                {
                    _isSelectedAll = value;
                    RaisePropertyChanged(nameof(IsSelectedAll));
                    RaisePropertyChanged(nameof(LabelSelectAll));
                }
            }
        }

        public string LabelSelectAll => TranslateHelper.GetLabel(IsSelectedAll ? "ImpostazioniAgentiPopUp.Deselezionatutti" : "ImpostazioniAgentiPopUp.Selezionatutti");

        /// <summary>
        /// Selects the visible agents that were not selected by default, meaning the excluded tab's
        /// content. Agents hidden by the filter are left unchanged.
        /// </summary>
        private void IncludeAll()
        {
            _agentiCollection.Where(i => i.IsVisible && !i.IsDefaultSelected).ForEach(i => i.IsSelected = true);
            SetIsConfermaVisible();
        }

        /// <summary>
        /// Deselects the visible agents that were selected by default. Hidden agents are left
        /// unchanged.
        /// </summary>
        private void EscludeAll()
        {
            _agentiCollection.Where(i => i.IsVisible && i.IsDefaultSelected).ForEach(i => i.IsSelected = false);
            SetIsConfermaVisible();
        }

        /// <summary>
        /// Flips IsSelectedAll first, then applies the new state to visible agents only.
        /// SetIsConfermaVisible then recomputes IsSelectedAll over all agents. Example: with 5
        /// agents, a filter showing 3, and the 2 hidden ones unselected, selecting all ticks the 3
        /// visible ones, and the flag falls back to false because 2 remain unselected.
        /// </summary>
        private void SelectAll()
        {

            IsSelectedAll = !IsSelectedAll;

            if (IsSelectedAll)
            {
                _agentiCollection.Where(i => i.IsVisible && !i.IsSelected).ForEach(i => i.IsSelected = true); 
            }
            else
            {
                _agentiCollection.Where(i => i.IsVisible && i.IsSelected).ForEach(i => i.IsSelected = false);
            }

            SetIsConfermaVisible();
        }

        /// <summary>
        /// Clears all three tab lists but rebuilds only the active one. The other tabs stay empty,
        /// so ShowInclusi, ShowEsclusi or ShowTutti refill them from the new visibility when
        /// opened.
        /// </summary>
        private async void SearchFilter()
        {
            StatePanelInclusi = StatePanel.Caricamento;
            StatePanelEsclusi = StatePanel.Caricamento;
            StatePanelTutti = StatePanel.Caricamento;

            AgentiCollection.Clear();
            AgentiInclusiCollection.Clear();
            AgentiEsclusiCollection.Clear();

            await Task.Delay(150);

            // Returns the search tokens and, through the out parameter, a regex. The regex strips
            // characters from code and description before each token is compared.
            string[] splitChar = GestioneUtility.GetSplitFilterStandard(Filtro, out var rex);
            // Reset first, so each search filters the whole list rather than narrowing the
            // previous result.
            _agentiCollection.ForEach(i => i.IsVisible = true);
            foreach (var cellListaAgenti in _agentiCollection)
            {
                splitChar.ForEach(i =>
                {
                    // Every agent starts visible and the &= hides it when a token fails to match,
                    // so a new search starts from all agents. Every
                    // token must appear in the cleaned, upper-cased code or description. For
                    // example, tokens "RO" and "MA" keep an agent only if both match.
                    cellListaAgenti.IsVisible &= rex.Replace(cellListaAgenti.Agente.Codice, string.Empty).ToUpper().Contains(i) || rex.Replace(cellListaAgenti.Agente.Descrizione, string.Empty).ToUpper().Contains(i);
                });
            }

            // Tab membership again uses IsDefaultSelected, combined with the visibility just
            // computed.
            if (IsActiveInclusi)
            {
                _agentiCollection.Where(i => i.IsVisible && i.IsDefaultSelected).ForEach(i => AgentiInclusiCollection.Add(i));
                StatePanelInclusi = AgentiInclusiCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            }
            else if (IsActiveEsclusi)
            {
                _agentiCollection.Where(i => i.IsVisible && !i.IsDefaultSelected).ForEach(i => AgentiEsclusiCollection.Add(i));
                StatePanelEsclusi = AgentiEsclusiCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            }
            else
            {
                _agentiCollection.Where(i => i.IsVisible).ForEach(i => AgentiCollection.Add(i));
                StatePanelTutti = AgentiCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            }

            SetIsConfermaVisible();
        }

        /// <summary>
        /// Empties Filtro and makes every agent visible again. Only the active tab is rebuilt; the
        /// others refill lazily when shown.
        /// </summary>
        private async void ClearFilter()
        {
            StatePanelInclusi = StatePanel.Caricamento;
            StatePanelEsclusi = StatePanel.Caricamento;
            StatePanelTutti = StatePanel.Caricamento;

            AgentiCollection.Clear();
            AgentiInclusiCollection.Clear();
            AgentiEsclusiCollection.Clear();
            Filtro = string.Empty;

            await Task.Delay(150);

            _agentiCollection.ForEach(i => i.IsVisible = true);

            // No IsVisible test is needed here, because every agent was just made visible.
            if (IsActiveInclusi)
            {
                _agentiCollection.Where(i => i.IsDefaultSelected).ForEach(i => AgentiInclusiCollection.Add(i));
                StatePanelInclusi = AgentiInclusiCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            }
            else if (IsActiveEsclusi)
            {
                _agentiCollection.Where(i => !i.IsDefaultSelected).ForEach(i => AgentiEsclusiCollection.Add(i));
                StatePanelEsclusi = AgentiEsclusiCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            }
            else
            {
                _agentiCollection.ForEach(i => AgentiCollection.Add(i));
                StatePanelTutti = AgentiCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            }

            SetIsConfermaVisible();
        }

        #endregion

        #region Property Tab


        /// <summary>
        /// Set once by PrepareCollection, which appends the count at load. Later toggles and
        /// filters do not update it.
        /// </summary>
        public string LabelTabInclusi
        {
            get => _labelTabInclusi;
            set
            {
                _labelTabInclusi = value;
                RaisePropertyChanged(nameof(LabelTabInclusi));
            }
        }

        private StatePanel _statePanelInclusi;
        public StatePanel StatePanelInclusi
        {
            get => _statePanelInclusi;
            set
            {
                _statePanelInclusi = value;
                RaisePropertyChanged(nameof(StatePanelInclusi));
            }
        }

        /// <summary>
        /// Shown only on the included tab, and only when at least one visible agent is currently
        /// selected. Note that it tests IsSelected, while EscludeAll acts on IsDefaultSelected.
        /// </summary>
        public bool IsVisibleEscludiTutti => IsActiveInclusi ? _agentiCollection.Count(i => i.IsVisible && i.IsSelected) > 0 : false;


        private string _labelTabEsclusi = TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.Esclusi");
        public string LabelTabEsclusi
        {
            get => _labelTabEsclusi;
            set
            {
                _labelTabEsclusi = value;
                RaisePropertyChanged(nameof(LabelTabEsclusi));
            }
        }

        private StatePanel _statePanelEsclusi;
        public StatePanel StatePanelEsclusi
        {
            get => _statePanelEsclusi;
            set
            {
                _statePanelEsclusi = value;
                RaisePropertyChanged(nameof(StatePanelEsclusi));
            }
        }

        /// <summary>
        /// Shown only on the excluded tab, and only when at least one visible agent is currently
        /// unselected.
        /// </summary>
        public bool IsVisibleIncludiTutti => IsActiveEsclusi ? _agentiCollection.Count(i => i.IsVisible && !i.IsSelected) > 0 : false;

        private string _labelTabTutti = TranslateHelper.GetLabel("ImpostazioniAgentiPopUp.Tutti");
        public string LabelTabTutti
        {
            get => _labelTabTutti;
            set
            {
                _labelTabTutti = value;
                RaisePropertyChanged(nameof(LabelTabTutti));
            }
        }

        private StatePanel _statePanelTutti;
        public StatePanel StatePanelTutti
        {
            get => _statePanelTutti;
            set
            {
                _statePanelTutti = value;
                RaisePropertyChanged(nameof(StatePanelTutti));
            }
        }
        #endregion

        /// <summary>
        /// Puts all three panels into the loading state, then waits 400 ms before reading the
        /// agents. That gives the constructor time to finish wiring the commands.
        /// </summary>
        private async void PrepareCollection()
        {
            StatePanelTutti = StatePanel.Caricamento;
            StatePanelInclusi = StatePanel.Caricamento;
            StatePanelEsclusi = StatePanel.Caricamento;
            await Task.Delay(400);

            // Agents for the current environment, flattened and then ordered by the two
            // GestioneSoggetto calls.
            var listaAgenti = GestioneSoggetto.GetListaAgentiPiattaOrdinata(GestioneSoggetto.GetListaAgentiPiattaXutente(Ambiente.ambienteCorrente));

            IsPresenteCapoArea = listaAgenti.Any(a => a.Livello == 2);

            // Without a cache, every agent counts as selected by default. Example: with 12 agents
            // and no cache, all 12 codes become defaults, so confirm stays hidden until something
            // is deselected.
            List<Agente> agentiSelezionatiCache = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
            if (agentiSelezionatiCache != null)
                _defaultCodiciSelezionati = agentiSelezionatiCache.Select(i=>i.CodiceInterno).ToList();
            else
                _defaultCodiciSelezionati = listaAgenti.Select(i => i.CodiceInterno).ToList();


            foreach (var item in listaAgenti)
            {
                var vm = new CellListaAgentiViewModel(item, IsPresenteCapoArea, _defaultCodiciSelezionati.Contains(item.CodiceInterno));
                // Every cell's toggle reruns SetIsConfermaVisible, which keeps the confirm flag
                // and the include/exclude buttons current.
                vm.ToggledCommand = new Command(SetIsConfermaVisible);
                _agentiCollection.Add(vm);
                // Only the "all" tab is filled here. The included and excluded lists are filled on
                // first display.
                AgentiCollection.Add(vm);
            }


            // The counts use IsSelected, which for a freshly built cell should reflect its default
            // flag. Example: with 7 of 10 selected, the translated labels get " - 7", " - 3" and "
            // - 10" appended.
            var nInclusi = _agentiCollection.Count(i => i.IsSelected);
            var nEsclusi = _agentiCollection.Count(i => !i.IsSelected);
            var nTutti = _agentiCollection.Count;


            LabelTabInclusi += $" - {nInclusi}";
            StatePanelInclusi = nInclusi > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            LabelTabEsclusi += $" - {nEsclusi}";
            StatePanelEsclusi = nEsclusi > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            LabelTabTutti += $" - {nTutti}";
            StatePanelTutti = nTutti > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;


            SetIsConfermaVisible();
        }

        /// <summary>
        /// IsSelectedAll becomes true when no agent is unselected, which also holds for an empty
        /// list. Confirm is offered only when the selection differs from the defaults and at least
        /// one agent is selected.
        /// </summary>
        private void SetIsConfermaVisible()
        {
            IsSelectedAll = _agentiCollection.Count(i => !i.IsSelected) == 0;
            IsConfermaVisible = !IsCollectionDefault() && _agentiCollection.Count(i => i.IsSelected) > 0;

            RaisePropertyChanged(nameof(IsVisibleEscludiTutti));
            RaisePropertyChanged(nameof(IsVisibleIncludiTutti));
        }

        /// <summary>
        /// Equal counts, plus every selected code being found in the defaults, means the two sets
        /// match (given no duplicate codes). Example: defaults {A,B} against selected {A,C} gives
        /// equal counts, but C is missing, so the result is false. The OrderBy does not affect the
        /// result.
        /// </summary>
        private bool IsCollectionDefault()
        {
            if (_defaultCodiciSelezionati.Count == _agentiCollection.Count(i => i.IsSelected))
            {
                foreach (var item in _agentiCollection.Where(i => i.IsSelected).OrderBy(i => i.Agente.CodiceInterno))
                {
                    if (!_defaultCodiciSelezionati.Contains(item.Agente.CodiceInterno))
                        return false;
                }

                return true;
            }

            return false;
        }
    }


}

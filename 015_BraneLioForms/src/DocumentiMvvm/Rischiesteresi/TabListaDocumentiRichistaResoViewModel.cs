/*
 * Drives a screen of not-yet-forwarded documents, keeping only headers whose TipoDoc casts to 151
 * and splitting them by phase into a Sospeso (provisional) list and a DaInviare (definitive) list,
 * each held by its own child list view model. The constructor builds both children, loads them
 * through CaricaListaDocumentiInoltratiDaCliente, then wires the tab, filter, edit, popup and
 * new-document commands. Each action reads the rows whose IsRowChecked is true in whichever tab is
 * active. Toolbar visibility is recomputed from that checked count whenever a
 * "MultiSelezioneAttivo" message tagged with this function id arrives. Dispose undoes the
 * subscription and releases the children.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.GestioneDocumenti.Documenti;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm;
using System.Collections.ObjectModel;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;

namespace BraneLio.Forms.DocumentiMvvm.Rischiesteresi
{
    public class TabListaDocumentiRichistaResoViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Scopes MessagingCenter message names to this function instance and is passed on to both
        /// child lists and to the management popup.
        /// </summary>
        private readonly Guid _functionId;
        /// <summary>
        /// Raised by the ItemSelezionato setter after a real change, carrying the new value, which
        /// may be null.
        /// </summary>
        public event EventHandler<NewValueEventArgs> ItemSelected;
        /// <summary>
        /// Cleared in Dispose; nothing else in this class adds to it.
        /// </summary>
        public ObservableCollection<CellaListaDocumentiNonInoltratiViewModel> ListaDcumentiRichiesteReso { get; private set; } =
            new ObservableCollection<CellaListaDocumentiNonInoltratiViewModel>();

        public TabListaDocumentiRichistaResoViewModel(Guid FunctionId)
        {
            _functionId = FunctionId;
            // Both children must exist before the load call below, which fills them.
            ListaDocumentiRichiesteResoProvvisorie = new ListaDocumentiRichiestaResoViewModel(FunctionId);
            ListaDocumentiRichiestaResoDefinitive = new ListaDocumentiRichiestaResoViewModel(FunctionId);
            // Runs before the commands are created, so their properties are still null while the
            // first load sets the tab flags.
            CaricaListaDocumentiInoltratiDaCliente();
            SearchFilterCommand = new Command(SearchFilter);
            ClearFilterCommand = new Command(ClearFilter);
            // Switching tab clears the single selection in both lists, so no stale selection
            // remains from the tab being hidden.
            ShowListaResiProvvisori = new Command(() =>
            {
                IsActiveTabResiProvvisori = true;
                IsActiveTabResiDefinitivi = false;
                ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato = null;
                ListaDocumentiRichiestaResoDefinitive.ItemSelezionato = null;
            });

            ShowListaResiDinitivi = new Command(() =>
            {
                IsActiveTabResiProvvisori = false;
                IsActiveTabResiDefinitivi = true;
                ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato = null;
                ListaDocumentiRichiestaResoDefinitive.ItemSelezionato = null;
            });

            // Gathers the checked headers of the active tab and opens the management popup for
            // them. If neither tab is active, Ordini stays null and the type stays Provvisorio.
            OpenPopUpGestioneRichiestaReso = new Command(() =>
            {
                FunctionDocumentiBaseViewModel.TipologiaDocumento tipodocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.Provvisorio;
                System.Collections.Generic.List<TestataOrdine> Ordini = null;
                if (IsActiveTabResiProvvisori)
                {
                    Ordini = ListaDocumentiRichiesteResoProvvisorie
                        .ListaDocumentiRichiesteReso
                        .Where(i => i.IsRowChecked == true)
                        .Select(i => i.TestataOrdine).ToList();
                    tipodocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.Provvisorio;
                }

                else if (IsActiveTabResiDefinitivi)
                {
                    Ordini = ListaDocumentiRichiestaResoDefinitive
                        .ListaDocumentiRichiesteReso
                        .Where(i => i.IsRowChecked == true)
                        .Select(i => i.TestataOrdine).ToList();
                    tipodocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.Definitivo;
                }


                // The fourth argument is the function id, so the popup works under the same
                // message scope as this screen.
                GestioneDocumentoPopUpViewModel popup = new GestioneDocumentoPopUpViewModel(
                    tipodocumento,
                    Ordini,
                    true,
                    _functionId);

                // The popup is opened first and only then given a CloseCommand that closes it
                // through the PopUpManager.
                PopUpManager.OpenPopUp(popup);
                popup.CloseCommand = new Command(PopUpManager.ClosePopUp);


            });


            // Stores the checked headers of the active tab in listaTestate and records 1 for
            // provisional or 2 for definitive in _tipoDocumenti.
            ModificaRichiestaResoCommand = new Command(() =>
            {

                if (IsActiveTabResiProvvisori)
                {
                    listaTestate = ListaDocumentiRichiesteResoProvvisorie.ListaDocumentiRichiesteReso
                    .Where(i => i.IsRowChecked == true)
                    .Select(i => i.TestataOrdine).ToList();
                    _tipoDocumenti = 1;
                }
                else
                 if (IsActiveTabResiDefinitivi)
                {

                    listaTestate = ListaDocumentiRichiestaResoDefinitive.ListaDocumentiRichiesteReso
                        .Where(i => i.IsRowChecked == true)
                        .Select(i => i.TestataOrdine).ToList();
                    _tipoDocumenti = 2;
                }


                // Only the first checked header is edited; the toolbar shows this command only
                // when exactly one row is checked.
                testataOrdine = listaTestate.FirstOrDefault();

                // The header is handed off by message, scoped by function id, to whatever
                // subscriber handles editing.
                MessagingCenter.Send<TestataOrdine>(testataOrdine, $"ModificaDocumentoNonInoltrato{_functionId}");
            });


            // Does nothing unless the menu model reports a free slot for opening a new order; the
            // out parameter supplies the function kind used for the new view model.
            CreaNuovoResoCommand = new Command(() =>
            {
                if (MenuMvvm.MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out IndicatoriFunzioniItemType tipofunzione))
                {
                    var documentovm = new GestioneDocumenti.NuovoDocumento.NuovoDocumentoViewModel(true)
                    {
                        Group = TranslateHelper.GetLabel("MenuView.Documenti"),
                        Title = "Richiesta reso",
                        FunctionEnum = tipofunzione,
                    };

                    // The view is resolved from the view model's full type name and then bound to
                    // it before being sent out for display.
                    ContentView contentview = MenuMvvm.OldViewFactory.GetViewFormTypeModel(documentovm.GetType().ToString(), true);
                    contentview.BindingContext = documentovm;

                    MessagingCenter.Send<MenuMvvm.CurrentViewMessage>(
                        new MenuMvvm.CurrentViewMessage(contentview), "OpenFunctionFromCollegamenti");
                }

            });


            // The string payload is ignored; the handler only recounts checked rows in the active
            // tab. With one checked row both edit and manage are visible, with two or more only
            // manage, and with none neither.
            MessagingCenter.Subscribe<string>(this, $"MultiSelezioneAttivo{_functionId}", (msg) =>
            {

                if (IsActiveTabResiProvvisori)
                {
                    // The three checks cover every count (0, 1, more), so exactly one branch sets
                    // the pair of flags.
                    if (ListaDocumentiRichiesteResoProvvisorie.ListaDocumentiRichiesteReso.Where(i => i.IsRowChecked).Count() == 1)
                    {
                        IsVisibleModificaRichiestaReso = true;
                        IsVisibleGestioneRichiestaReso = true;
                    }
                    if (ListaDocumentiRichiesteResoProvvisorie.ListaDocumentiRichiesteReso.Where(i => i.IsRowChecked).Count() > 1)
                    {
                        IsVisibleModificaRichiestaReso = false;
                        IsVisibleGestioneRichiestaReso = true;
                    }
                    if (ListaDocumentiRichiesteResoProvvisorie.ListaDocumentiRichiesteReso.Where(i => i.IsRowChecked).Count() == 0)
                    {
                        IsVisibleModificaRichiestaReso = false;
                        IsVisibleGestioneRichiestaReso = false;
                    }
                }
                else
                  if (IsActiveTabResiDefinitivi)
                {
                    if (ListaDocumentiRichiestaResoDefinitive.ListaDocumentiRichiesteReso.Where(i => i.IsRowChecked).Count() == 1)
                    {
                        IsVisibleModificaRichiestaReso = true;
                        IsVisibleGestioneRichiestaReso = true;
                    }
                    if (ListaDocumentiRichiestaResoDefinitive.ListaDocumentiRichiesteReso.Where(i => i.IsRowChecked).Count() > 1)
                    {
                        IsVisibleModificaRichiestaReso = false;
                        IsVisibleGestioneRichiestaReso = true;
                    }
                    if (ListaDocumentiRichiestaResoDefinitive.ListaDocumentiRichiesteReso.Where(i => i.IsRowChecked).Count() == 0)
                    {
                        IsVisibleModificaRichiestaReso = false;
                        IsVisibleGestioneRichiestaReso = false;
                    }
                }
            });
        }


        private CellaListaDocumentiNonInoltratiViewModel _itemSelezionato;
        /// <summary>
        /// Single-selection property separate from the checkbox multi-selection used by the
        /// commands. Assigning the same reference does nothing.
        /// </summary>
        public CellaListaDocumentiNonInoltratiViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                if (_itemSelezionato != value)
                {
                    // On iOS only, the highlight is kept by hand: the previous item's IsSelected
                    // is cleared and the new one's set.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (_itemSelezionato != null)
                            _itemSelezionato.IsSelected = false;

                        if (value != null)
                            value.IsSelected = true;
                    }

                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));
                    // Fires after the property-change notification, so listeners read the already
                    // updated value.
                    ItemSelected?.Invoke(this, new NewValueEventArgs(_itemSelezionato));
                }
            }
        }

        /// <summary>
        /// Initial tab captions, replaced by "caption - count" as soon as the constructor's load
        /// runs.
        /// </summary>
        string _tabResiProvvisori_Text1 = $"Provvisori";
        string _tabResiDefinitivi_Text1 = $"Definitivi";
        /// <summary>
        /// Reloads both lists from the store and recomputes tab visibility, the active tab,
        /// captions and the empty message. Edit and manage buttons are hidden at the start, since
        /// no row is checked after reload.
        /// </summary>
        public void CaricaListaDocumentiInoltratiDaCliente()
        {
            GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
            IsVisibleModificaRichiestaReso = false;
            IsVisibleGestioneRichiestaReso = false;

            List<TestataOrdine> listaTestateAperte = new List<TestataOrdine>();
            // One-shot handler: it unsubscribes itself on first delivery, so repeated loads do not
            // stack handlers for the reply to the request sent next.
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti", (testate) =>
            {
                listaTestateAperte = testate;
                MessagingCenter.Unsubscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti");
            });
            // The subscription above must be in place before this request is sent, or a reply
            // delivered synchronously would be missed.
            MessagingCenter.Send(string.Empty, "GetTestateDocumentiAperti");

            // The filter on TipoDoc == 151 is applied before the split by phase; headers in other
            // phases fall in neither list.
            var listaTestateDocumentiNonInoltrati = GestioneDocumento
                .GetListaTestateOrdiniNonInoltrati(Ambiente.ambienteCorrente, null, null, null, 0, 0, null, null, null, null, null, null, null, null, null, null, null, true)
                .Where(x => (int)x.TipoDoc == 151)
                .ToList();

            List<TestataOrdine> listaTestateResiProvvisori = listaTestateDocumentiNonInoltrati.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso).ToList();
            ListaDocumentiRichiesteResoProvvisorie.CaricaListeDocumenti(listaTestateResiProvvisori);


            List<TestataOrdine> listaTestateResiDefinitivi = listaTestateDocumentiNonInoltrati.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare).ToList();
            ListaDocumentiRichiestaResoDefinitive.CaricaListeDocumenti(listaTestateResiDefinitivi);


            // A tab is visible only when its list is not empty.
            IsVisibileTabResiProvvisori = listaTestateResiProvvisori.Count > 0;
            IsVisibileTabResiDefinitivi = listaTestateResiDefinitivi.Count > 0;

            // For example, 2 provisional and 5 definitive headers give "Provvisori - 2" and
            // "Definitivi - 5".
            TabResiProvvisori_Text1 = $"{"Provvisori"} - {listaTestateResiProvvisori.Count}";
            TabResiDefinitivi_Text1 = $"{"Definitivi"} - {listaTestateResiDefinitivi.Count}";

            // The provisional tab takes priority. With 0 provisional and 3 definitive, provisional
            // is inactive and definitive active; with 2 and 3, only provisional is active.
            IsActiveTabResiProvvisori = IsVisibileTabResiProvvisori;
            IsActiveTabResiDefinitivi = IsVisibileTabResiDefinitivi && !IsActiveTabResiProvvisori;

            // Shown only when both lists are empty, which is also the case where neither tab is
            // active.
            IsVisibleMessaggioNessunReso = !IsVisibileTabResiProvvisori && !IsVisibileTabResiDefinitivi;
        }

        public Command ShowListaResiProvvisori { get; set; }
        private ListaDocumentiRichiestaResoViewModel _listaDocumentiRichiesteResoProvvisorie;
        public ListaDocumentiRichiestaResoViewModel ListaDocumentiRichiesteResoProvvisorie
        {
            get { return _listaDocumentiRichiesteResoProvvisorie; }
            set
            {
                _listaDocumentiRichiesteResoProvvisorie = value;
                RaisePropertyChanged(nameof(ListaDocumentiRichiesteResoProvvisorie));
            }
        }

        private bool _isActiveTabResiProvvisori;
        public bool IsActiveTabResiProvvisori
        {
            get { return _isActiveTabResiProvvisori; }
            set
            {
                _isActiveTabResiProvvisori = value;
                RaisePropertyChanged(nameof(IsActiveTabResiProvvisori));
            }
        }

        private bool _isVisibileTabResiProvvisori;
        public bool IsVisibileTabResiProvvisori
        {
            get { return _isVisibileTabResiProvvisori; }
            set
            {
                _isVisibileTabResiProvvisori = value;
                RaisePropertyChanged(nameof(IsVisibileTabResiProvvisori));
            }
        }
        public string TabResiProvvisori_Text1
        {
            get { return _tabResiProvvisori_Text1; }
            set
            {
                _tabResiProvvisori_Text1 = value;
                RaisePropertyChanged(nameof(TabResiProvvisori_Text1));
            }
        }



        public Command ShowListaResiDinitivi { get; set; }
        private ListaDocumentiRichiestaResoViewModel _listaDocumentiRichiestaResoDefinitive;
        public ListaDocumentiRichiestaResoViewModel ListaDocumentiRichiestaResoDefinitive
        {
            get
            {
                return _listaDocumentiRichiestaResoDefinitive;
            }
            set
            {
                _listaDocumentiRichiestaResoDefinitive = value;
                RaisePropertyChanged(nameof(ListaDocumentiRichiestaResoDefinitive));
            }
        }

        private bool _isActiveTabResiDefinitivi;
        public bool IsActiveTabResiDefinitivi
        {
            get { return _isActiveTabResiDefinitivi; }
            set
            {
                _isActiveTabResiDefinitivi = value;
                RaisePropertyChanged(nameof(IsActiveTabResiDefinitivi));
            }
        }

        private bool _isVisibileTabResiDefinitivi;
        public bool IsVisibileTabResiDefinitivi
        {
            get { return _isVisibileTabResiDefinitivi; }
            set
            {
                _isVisibileTabResiDefinitivi = value;
                RaisePropertyChanged(nameof(IsVisibileTabResiDefinitivi));
            }
        }
        public string TabResiDefinitivi_Text1
        {
            get { return _tabResiDefinitivi_Text1; }
            set
            {
                _tabResiDefinitivi_Text1 = value;
                RaisePropertyChanged(nameof(TabResiDefinitivi_Text1));
            }
        }

        public Command SearchFilterCommand { get; private set; }
        public Command ClearFilterCommand { get; private set; }

        private string _textFilter;

        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                RaisePropertyChanged(nameof(TextFilter));
            }
        }

        private bool _isVisibileFiltro;

        public bool IsVisibileFiltro
        {
            get { return _isVisibileFiltro; }
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged(nameof(IsVisibileFiltro));
            }
        }

        /// <summary>
        /// Filled by the edit command with the checked headers; cleared and nulled in Dispose.
        /// </summary>
        public System.Collections.Generic.List<TestataOrdine> listaTestate = null;
        /// <summary>
        /// Splits TextFilter into terms and a regex through the shared helper and applies them to
        /// the provisional list only.
        /// </summary>
        private void SearchFilter()
        {
            string[] strFilters = GestioneUtility.GetSplitFilterStandard(TextFilter, out System.Text.RegularExpressions.Regex strPattern);
            ListaDocumentiRichiesteResoProvvisorie.ApplyFilter(strFilters, strPattern);
        }

        /// <summary>
        /// Empties the text and clears the filter on the provisional list, the same list
        /// SearchFilter acts on.
        /// </summary>
        private void ClearFilter()
        {
            TextFilter = string.Empty;
            ListaDocumentiRichiesteResoProvvisorie.ClearFilter();
        }

        /// <summary>
        /// Holds the first checked header chosen by the last edit command.
        /// </summary>
        public TestataOrdine testataOrdine = null;
        public Command ModificaRichiestaResoCommand { get; set; }
        public Command CreaNuovoResoCommand { get; set; }
        public Command OpenPopUpGestioneRichiestaReso { get; set; }

        /// <summary>
        /// Set to 1 or 2 by the edit command according to the active tab.
        /// </summary>
        private int _tipoDocumenti;

        private bool _isVisibleModificaRichiestaReso;
        public bool IsVisibleModificaRichiestaReso
        {
            get { return _isVisibleModificaRichiestaReso; }
            set
            {
                _isVisibleModificaRichiestaReso = value;
                RaisePropertyChanged(nameof(IsVisibleModificaRichiestaReso));
            }
        }

        private bool _isVisibleGestioneRichiestaReso;
        public bool IsVisibleGestioneRichiestaReso
        {
            get { return _isVisibleGestioneRichiestaReso; }
            set
            {
                _isVisibleGestioneRichiestaReso = value;
                RaisePropertyChanged(nameof(IsVisibleGestioneRichiestaReso));
            }
        }

        private bool _isVisibleInviaRichiestaReso;
        public bool IsVisibleInviaRichiestaReso
        {
            get { return _isVisibleInviaRichiestaReso; }
            set
            {
                _isVisibleInviaRichiestaReso = value;
                RaisePropertyChanged(nameof(IsVisibleInviaRichiestaReso));
            }
        }

        private bool _isVisibleMessaggioNessunReso;

        public bool IsVisibleMessaggioNessunReso
        {
            get { return _isVisibleMessaggioNessunReso; }
            set
            {
                _isVisibleMessaggioNessunReso = value;
                RaisePropertyChanged(nameof(IsVisibleMessaggioNessunReso));
            }
        }


        /// <summary>
        /// Unsubscribes first so a late "MultiSelezioneAttivo" message cannot reach the handler
        /// while the children are being released.
        /// </summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<string>(this, $"MultiSelezioneAttivo{_functionId}");
            // Each child is disposed before its property is nulled; the null-conditional calls let
            // Dispose run a second time without failing on the already nulled children.
            ListaDocumentiRichiesteResoProvvisorie?.Dispose();
            ListaDocumentiRichiesteResoProvvisorie = null;
            ListaDocumentiRichiestaResoDefinitive?.Dispose();
            ListaDocumentiRichiestaResoDefinitive = null;
            testataOrdine = null;
            // Goes through the setter, so a non-null selection is deselected on iOS and
            // ItemSelected is raised once more with null.
            ItemSelezionato = null;
            ShowListaResiProvvisori = null;
            ShowListaResiDinitivi = null;
            SearchFilterCommand = null;
            ClearFilterCommand = null;
            ModificaRichiestaResoCommand = null;
            CreaNuovoResoCommand = null;
            OpenPopUpGestioneRichiestaReso = null;
            // The list is emptied before the reference is dropped, so any other holder of the same
            // list also sees it empty.
            if (listaTestate != null)
            {
                ClearlistaTestate();
                listaTestate = null;
            }
            if (ListaDcumentiRichiesteReso != null)
            {
                ClearListaDcumentiRichiesteReso();
                ListaDcumentiRichiesteReso = null;
            }
        }


        /// <summary>
        /// Null-guarded, so it can also be called when listaTestate was never filled by the edit
        /// command.
        /// </summary>
        private void ClearlistaTestate()
        {
            if (listaTestate != null)
            {
                listaTestate.Clear();
            }
        }

        private void ClearListaDcumentiRichiesteReso()
        {
            if (ListaDcumentiRichiesteReso != null)
            {
                ListaDcumentiRichiesteReso.Clear();
            }
        }
    }
}

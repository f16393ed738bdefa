/*
 * Backs a pop-up where the user arranges up to four columns, each showing one type of technical
 * characteristic, and picks filter values among those types' values. The constructor takes the
 * current column types and a flat list of values, deduplicates them into a type list and a value
 * list, and records the starting Ids. SetDefaults must then be called to choose the active tab and
 * column and to fill the per-column collections. Column setters, moves and filter toggles all lead
 * to SetConfermaVisibility, which shows the confirm action only when the columns or the selected
 * filters differ from the starting state. Enabling or removing the fourth column also resizes the
 * pop-up and writes the choice through GestioneUtility's cache call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.PopUpMvvm.GestioneVarianti
{
    public class GestioneVariantiPopUpViewModel : PopUpBaseViewModel
    {
        /// <summary>
        /// Full width passed to the constructor. The pop-up width is derived from it each time the
        /// fourth column is toggled.
        /// </summary>
        private readonly int _width;
        private bool _isAbilitataQuartaVariante;

        public bool IsAbilitataQuartaVariante
        {
            get => _isAbilitataQuartaVariante;
            // The setter has no equality guard, so every assignment marks the columns as changed
            // and recomputes the width, even when the value is the same.
            set
            {
                _isAbilitataQuartaVariante = value;
                RaisePropertyChanged("IsAbilitataQuartaVariante");
                _isChangedSelezionati = true;
                // Without the fourth column the width loses a quarter, using integer division:
                // 1000 becomes 1000 - 250 = 750, and 1002 becomes 1002 - 250 = 752.
                WidthRequest = _isAbilitataQuartaVariante ? _width : _width - (_width / 4);
            }
        }

        /// <summary>
        /// The column fields are assigned directly, which skips the property setters, so
        /// ClearFilter and SetConfermaVisibility do not run before the lists exist. The
        /// fourth-column flag keeps its default of false here.
        /// </summary>
        public GestioneVariantiPopUpViewModel(CaratteristicaTecnica primaVariante, CaratteristicaTecnica secondaVariante, CaratteristicaTecnica terzaVariante, CaratteristicaTecnica quartaVariante, List<CaratteristicaTecnica> variantiCollection, List<CaratteristicaTecnica> filtriCollection, int width = 1000, int height = 600)
        {
            _primaVariante = primaVariante;
            _secondaVariante = secondaVariante;
            _terzaVariante = terzaVariante;
            _quartaVariante = quartaVariante;

            HeightRequest = height;
            // _width keeps the full width, because WidthRequest is later overwritten with the
            // reduced value.
            WidthRequest = _width = width;

            PrepareListaVarianti(variantiCollection, filtriCollection);

            // The first three columns must be non-null at this point, because .Id is read without
            // a null check.
            _primaVarianteOriginalId = PrimaVariante.Id;
            _secondaVarianteOriginalId = SecondaVariante.Id;
            _terzaVarianteOriginalId = TerzaVariante.Id;
            // -1 marks "no fourth column". SetConfermaVisibility uses the same -1 fallback, so a
            // null column still compares as unchanged.
            _quartaVarianteOriginalId = QuartaVariante?.Id ?? -1;

            AddColumnCommand = new Command(AddColumn);
            RemoveColumnCommand = new Command(RemoveColumn);
            ClearFilterCommand = new Command(ClearFilter);
            SetTabSelezioneCommand = new Command(SetTabSelezione);
            SetTabFiltroCommand = new Command(SetTabFiltro);
            SelectPrimaColonnaCommand = new Command(SelectPrimaColonna);
            SelectSecondaColonnaCommand = new Command(SelectSecondaColonna);
            SelectTerzaColonnaCommand = new Command(SelectTerzaColonna);
            SelectQuartaColonnaCommand = new Command(SelectQuartaColonna);
            SwitchVarianteSinistraCommand = new Command(SwitchVarianteSinistra);
            SwitchVarianteDestraCommand = new Command(SwitchVarianteDestra);
        }

        /// <summary>
        /// The incoming list has one entry per variant value. Types are deduplicated by Id. Values
        /// are deduplicated by Id and display text together, so entries of different types with
        /// the same ValoreXVisualizzazione are each kept.
        /// </summary>
        private void PrepareListaVarianti(List<CaratteristicaTecnica> varianti, List<CaratteristicaTecnica> filtri)
        {
            // A null filter list becomes empty, so the baseline count of selected filters is 0.
            _filtriIniziali = filtri ?? new List<CaratteristicaTecnica>();
            foreach (var item in varianti)
            {
                // The first entry seen for an Id becomes that type's object; later entries with
                // the same Id add only values.
                if (!ListaTipiVarianti.Any(i => i.Id == item.Id))
                {
                    ListaTipiVarianti.Add(item);
                }

                // Example: entries (5,"Rosso"), (5,"Blu"), (5,"Rosso"), (7,"Rosso") give two types
                // (5 and 7) and three cells, because only the second (5,"Rosso") is a duplicate.
                if (!ListaValoriVarianti.Any(i => i.CaratteristicaTecnica.Id == item.Id && i.CaratteristicaTecnica.ValoreXVisualizzazione == item.ValoreXVisualizzazione))
                {
                    // A cell starts selected when the incoming filters contain the same Id and
                    // display text.
                    bool isSelected = filtri != null && filtri.Any(i => i.Id == item.Id && i.ValoreXVisualizzazione == item.ValoreXVisualizzazione);
                    CellFiltroVariantiViewModel cellFiltro = new CellFiltroVariantiViewModel(item, isSelected);
                    // The lambda captures this iteration's cell, so each cell's command reports
                    // itself to ChangeSelectedFiltro.
                    cellFiltro.ChangeSelectedFiltro = new Command(() => ChangeSelectedFiltro(cellFiltro));
                    ListaValoriVarianti.Add(cellFiltro);
                }
            }
            // Counts distinct type Ids, not values.
            TotaleVarianti = ListaTipiVarianti.Count;
        }

        /// <summary>
        /// Call after construction. Values 1 to 4 of defaultVarianteFiltro pick that column; any
        /// other value, including the default -1, picks the first column.
        /// </summary>
        public void SetDefaults(bool isdefaultTabSelezione, int defaultVarianteFiltro = -1)
        {
            IsActiveTabSelezione = isdefaultTabSelezione;
            IsActiveTabFiltro = !isdefaultTabSelezione;
            // On the first call no column is selected yet, so the guard in the chosen Select
            // method passes and filter enabling is applied.
            switch (defaultVarianteFiltro)
            {
                case 1:
                    SelectPrimaColonna();
                    break;
                case 2:
                    SelectSecondaColonna();
                    break;
                case 3:
                    SelectTerzaColonna();
                    break;
                case 4:
                    SelectQuartaColonna();
                    break;
                default:
                    SelectPrimaColonna();
                    break;
            }

            // The selectable types and the value collections are built only after a column has
            // been chosen, so IsEnabledFiltro is already set on every cell.
            LoadVariabiliSelezionabili();
            SetListValoriVarianti();
        }

        /// <summary>
        /// One entry per type Id, in first-seen order. Replacements and moves look types up here by
        /// Id.
        /// </summary>
        public List<CaratteristicaTecnica> ListaTipiVarianti = new List<CaratteristicaTecnica>();
        /// <summary>
        /// Types not currently shown in any column. These are offered as replacements for the
        /// selected column.
        /// </summary>
        public ObservableCollection<CaratteristicaTecnica> ListaVariabiliSelezionabili { get; set; } = new ObservableCollection<CaratteristicaTecnica>();
        /// <summary>
        /// Every distinct value cell. The four column collections hold these same objects, so a
        /// selection made through a column collection is seen here too.
        /// </summary>
        public List<CellFiltroVariantiViewModel> ListaValoriVarianti = new List<CellFiltroVariantiViewModel>();

        /// <summary>
        /// Per-column views over ListaValoriVarianti, rebuilt by SetListValoriVarianti and
        /// reordered by ChangeSelectedFiltro.
        /// </summary>
        public ObservableCollection<CellFiltroVariantiViewModel> PrimaVarianteValueCollection { get; set; } = new ObservableCollection<CellFiltroVariantiViewModel>();
        public ObservableCollection<CellFiltroVariantiViewModel> SecondaVarianteValueCollection { get; set; } = new ObservableCollection<CellFiltroVariantiViewModel>();
        public ObservableCollection<CellFiltroVariantiViewModel> TerzaVarianteValueCollection { get; set; } = new ObservableCollection<CellFiltroVariantiViewModel>();
        public ObservableCollection<CellFiltroVariantiViewModel> QuartaVarianteValueCollection { get; set; } = new ObservableCollection<CellFiltroVariantiViewModel>();

        public Command AddColumnCommand { get; private set; }
        public Command RemoveColumnCommand { get; private set; }
        public Command ClearFilterCommand { get; private set; }
        public int TotaleVarianti { get; private set; }

        private bool _isConfermaVisible;
        public bool IsConfermaVisible
        {
            get => _isConfermaVisible;
            set
            {
                _isConfermaVisible = value;
                RaisePropertyChanged("IsConfermaVisible");
            }
        }

        private void AddColumn()
        {
            // The flag is set first so that the width grows and LoadVariabiliSelezionabili also
            // excludes the fourth column's Id.
            IsAbilitataQuartaVariante = true;

            // Stores "1" under the IsAbilitataQuartaVariante key; RemoveColumn stores "0".
            GestioneUtility.InsertOrUpdateCache(Ambiente.ambienteCorrente, "IsAbilitataQuartaVariante", new Dictionary<string, string>() { { "IsAbilitataQuartaVariante", 1.ToString() } });

            List<int> idSelezionati = new List<int> { PrimaVariante?.Id ?? 0, SecondaVariante?.Id ?? 0, TerzaVariante?.Id ?? 0 };
            // Picks the first type, in ListaTipiVarianti order, that is not in the first three
            // columns. Example: types 5, 7, 9, 11 with columns 5, 7, 9 give 11.
            QuartaVariante = ListaTipiVarianti.FirstOrDefault(i => !idSelezionati.Contains(i.Id));
            LoadVariabiliSelezionabili();
            SetConfermaVisibility();
            // Selecting the new column enables filtering on its values only.
            SelectQuartaColonna();
        }

        private void RemoveColumn()
        {
            IsAbilitataQuartaVariante = false;

            GestioneUtility.InsertOrUpdateCache(Ambiente.ambienteCorrente, "IsAbilitataQuartaVariante", new Dictionary<string, string>() { { "IsAbilitataQuartaVariante", 0.ToString() } });

            // With a null fourth column, SetConfermaVisibility compares -1 against the original
            // fourth Id.
            QuartaVariante = null;
            LoadVariabiliSelezionabili();
            SetConfermaVisibility();
            // Moves the selection to the first column, since the fourth no longer exists.
            SelectPrimaColonna();
        }

        private void ClearFilter()
        {
            // Unselects cells of every type, not only those of the selected column. Each column
            // setter calls this method, so changing any column's type drops all filter choices.
            ListaValoriVarianti.ForEach(i => i.IsSelectedFiltro = false);
            // IsVisibleClearFilters is computed, so it has to be notified by hand after the
            // selections change.
            RaisePropertyChanged("IsVisibleClearFilters");
            SetConfermaVisibility();
        }

        private void SetConfermaVisibility()
        {
            // Columns are compared by Id against the Ids captured in the constructor, not by
            // reference.
            bool isChangedSelezioneVarianti = PrimaVariante.Id != _primaVarianteOriginalId ||
                                              SecondaVariante.Id != _secondaVarianteOriginalId ||
                                              TerzaVariante.Id != _terzaVarianteOriginalId ||
                                              (QuartaVariante?.Id ?? -1) != _quartaVarianteOriginalId;

            // Example: initial filters {(5,"Rosso")} and current selection {(5,"Blu")}. The counts
            // match (1 and 1), but (5,"Blu") is not in the baseline, so the filters count as
            // changed.
            bool isChangedFiltri = _filtriIniziali.Count != ListaValoriVarianti.Count(i => i.IsSelectedFiltro) ||
                                   ListaValoriVarianti.Where(i => i.IsSelectedFiltro).Any(i => !_filtriIniziali.Any(y => y.Id == i.CaratteristicaTecnica.Id && y.ValoreXVisualizzazione == i.CaratteristicaTecnica.ValoreXVisualizzazione));

            // Confirm is shown when either the columns or the filters differ from the starting
            // state.
            IsConfermaVisible = isChangedSelezioneVarianti || isChangedFiltri;
        }

        public Command SetTabSelezioneCommand { get; private set; }
        public Command SetTabFiltroCommand { get; private set; }

        private bool _isActiveTabSelezione;
        public bool IsActiveTabSelezione
        {
            get => _isActiveTabSelezione;
            set
            {
                _isActiveTabSelezione = value;
                RaisePropertyChanged("IsActiveTabSelezione");
            }
        }

        private bool _isActiveTabFiltro;
        public bool IsActiveTabFiltro
        {
            get => _isActiveTabFiltro;
            set
            {
                _isActiveTabFiltro = value;
                RaisePropertyChanged("IsActiveTabFiltro");
            }
        }

        private void SetTabSelezione()
        {
            // Does nothing when the tab is already active, and does not rebuild the value
            // collections.
            if (!IsActiveTabSelezione)
            {
                IsActiveTabSelezione = true;
                IsActiveTabFiltro = false;
                RaisePropertyChanged("IsVisibleClearFilters");
            }
        }

        private void SetTabFiltro()
        {
            if (!IsActiveTabFiltro)
            {
                IsActiveTabSelezione = false;
                IsActiveTabFiltro = true;
                // The value collections are rebuilt only when a column type or the fourth-column
                // flag changed since the last rebuild.
                if (_isChangedSelezionati)
                {
                    SetListValoriVarianti();
                }

                RaisePropertyChanged("IsVisibleClearFilters");
            }
        }

        public Command SwitchVarianteSinistraCommand { get; private set; }
        public Command SwitchVarianteDestraCommand { get; private set; }

        private CaratteristicaTecnica _selectedVariante;
        public CaratteristicaTecnica SelectedVariante
        {
            get => _selectedVariante;
            set
            {
                // Re-assigning the same type does nothing.
                if (_selectedVariante != value)
                {
                    _selectedVariante = value;
                    RaisePropertyChanged("SelectedVariante");
                    // The null check stops the reset to null inside LoadVariabiliSelezionabili
                    // from re-entering SetSelectedNewVariante.
                    if (_selectedVariante != null)
                        SetSelectedNewVariante();
                }
            }
        }

        /// <summary>
        /// Moving left is allowed from columns two to four. Moving right is allowed from columns
        /// one and two, and from column three only when the fourth column is enabled.
        /// </summary>
        public bool IsAbilitatoSpostamentoSinistra => IsSelectedSecondaVariante || IsSelectedTerzaVariante || IsSelectedQuartaVariante;
        public bool IsAbilitatoSpostamentoDestra => IsSelectedPrimaVariante || IsSelectedSecondaVariante || (IsSelectedTerzaVariante && IsAbilitataQuartaVariante);

        private void LoadVariabiliSelezionabili()
        {
            SelectedVariante = null;
            ListaVariabiliSelezionabili.Clear();
            // A null column contributes Id 0 to the excluded set.
            List<int> idSelezionati = new List<int> { PrimaVariante?.Id ?? 0, SecondaVariante?.Id ?? 0, TerzaVariante?.Id ?? 0 };
            if (IsAbilitataQuartaVariante)
            {
                // The fourth Id is excluded only while the fourth column is enabled.
                idSelezionati.Add(QuartaVariante?.Id ?? 0);
            }

            // ForEach here is the IEnumerable extension from Xamarin.Forms.Internals, applied to
            // the filtered types in ListaTipiVarianti order.
            ListaTipiVarianti.Where(i => !idSelezionati.Contains(i.Id)).ForEach(i => ListaVariabiliSelezionabili.Add(i));
        }

        private void SetSelectedNewVariante()
        {
            // Replaces the type in whichever column is selected. When none of the first three is
            // selected, the fourth column is replaced.
            if (IsSelectedPrimaVariante)
            {
                // The lookup by Id returns the ListaTipiVarianti instance rather than the object
                // bound to SelectedVariante.
                PrimaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == SelectedVariante.Id);
            }
            else if (IsSelectedSecondaVariante)
            {
                SecondaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == SelectedVariante.Id);
            }
            else if (IsSelectedTerzaVariante)
            {
                TerzaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == SelectedVariante.Id);
            }
            else
            {
                QuartaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == SelectedVariante.Id);
            }

            // Reloading removes the new type from the choices, offers the replaced one again and
            // resets SelectedVariante to null.
            LoadVariabiliSelezionabili();
        }

        private void SwitchVarianteSinistra()
        {
            // Example: columns A, B, C with the second selected become B, A, C, and the first
            // column becomes selected, so the selection follows the moved type.
            if (IsSelectedSecondaVariante)
            {
                // The Id is saved before the overwrite, because the PrimaVariante setter replaces
                // the reference.
                var idSlave = PrimaVariante.Id;
                PrimaVariante = SecondaVariante;
                SecondaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == idSlave);
                SelectPrimaColonna();
            }
            else if (IsSelectedTerzaVariante)
            {
                var idSlave = SecondaVariante.Id;
                SecondaVariante = TerzaVariante;
                TerzaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == idSlave);
                SelectSecondaColonna();
            }
            else if (IsSelectedQuartaVariante)
            {
                var idSlave = TerzaVariante.Id;
                TerzaVariante = QuartaVariante;
                QuartaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == idSlave);
                SelectTerzaColonna();
            }

            // Each column assignment above has already cleared every filter through its setter.
            SetConfermaVisibility();
        }

        private void SwitchVarianteDestra()
        {
            // Mirror of SwitchVarianteSinistra: the selected type trades places with its right
            // neighbour, and the selection follows it.
            if (IsSelectedPrimaVariante)
            {
                var idSlave = SecondaVariante.Id;
                SecondaVariante = PrimaVariante;
                PrimaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == idSlave);
                SelectSecondaColonna();
            }
            else if (IsSelectedSecondaVariante)
            {
                var idSlave = TerzaVariante.Id;
                TerzaVariante = SecondaVariante;
                SecondaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == idSlave);
                SelectTerzaColonna();
            }
            else if (IsSelectedTerzaVariante && IsAbilitataQuartaVariante)
            {
                // Runs under the same condition as IsAbilitatoSpostamentoDestra for the third
                // column.
                var idSlave = QuartaVariante.Id;
                QuartaVariante = TerzaVariante;
                TerzaVariante = ListaTipiVarianti.FirstOrDefault(i => i.Id == idSlave);
                SelectQuartaColonna();
            }

            SetConfermaVisibility();
        }

        /// <summary>
        /// True only on the filter tab, when at least one cell of any type is selected.
        /// </summary>
        public bool IsVisibleClearFilters => IsActiveTabFiltro && ListaValoriVarianti.Any(i => i.IsSelectedFiltro);

        /// <summary>
        /// async void: the collections are cleared at once and refilled after a 50 ms await. During
        /// that interval they are empty and _isChangedSelezionati is still true.
        /// </summary>
        private async void SetListValoriVarianti()
        {
            PrimaVarianteValueCollection.Clear();
            SecondaVarianteValueCollection.Clear();
            TerzaVarianteValueCollection.Clear();
            QuartaVarianteValueCollection.Clear();

            await Task.Delay(50);
            // OrderByDescending on a bool puts selected cells first. The sort is stable, so each
            // group keeps its order from ListaValoriVarianti.
            ListaValoriVarianti.Where(i => i.CaratteristicaTecnica.Id == PrimaVariante.Id).OrderByDescending(i => i.IsSelectedFiltro).ForEach(i => PrimaVarianteValueCollection.Add(i));
            ListaValoriVarianti.Where(i => i.CaratteristicaTecnica.Id == SecondaVariante.Id).OrderByDescending(i => i.IsSelectedFiltro).ForEach(i => SecondaVarianteValueCollection.Add(i));
            ListaValoriVarianti.Where(i => i.CaratteristicaTecnica.Id == TerzaVariante.Id).OrderByDescending(i => i.IsSelectedFiltro).ForEach(i => TerzaVarianteValueCollection.Add(i));
            // The fourth collection stays empty while the fourth column is disabled.
            if (IsAbilitataQuartaVariante)
            {
                ListaValoriVarianti.Where(i => i.CaratteristicaTecnica.Id == QuartaVariante.Id).OrderByDescending(i => i.IsSelectedFiltro).ForEach(i => QuartaVarianteValueCollection.Add(i));
            }

            _isChangedSelezionati = false;
        }

        /// <summary>
        /// Invoked through each cell's own command, which PrepareListaVarianti wires up.
        /// </summary>
        private void ChangeSelectedFiltro(CellFiltroVariantiViewModel cellFiltro)
        {
            SetConfermaVisibility();
            RaisePropertyChanged("IsVisibleClearFilters");
            var idVaraiante = cellFiltro.CaratteristicaTecnica.Id;
            // The column is found by matching the cell's type Id. A cell matching none of the
            // first three is treated as belonging to the fourth column.
            if (idVaraiante == PrimaVariante.Id)
            {
                // ToList takes a snapshot of the order before Clear empties the collection, so the
                // same cells are re-added with selected ones first.
                var selezionati = PrimaVarianteValueCollection.OrderByDescending(i => i.IsSelectedFiltro).ToList();
                PrimaVarianteValueCollection.Clear();
                selezionati.ForEach(i => PrimaVarianteValueCollection.Add(i));
            }
            else if (idVaraiante == SecondaVariante.Id)
            {
                var selezionati = SecondaVarianteValueCollection.OrderByDescending(i => i.IsSelectedFiltro).ToList();
                SecondaVarianteValueCollection.Clear();
                selezionati.ForEach(i => SecondaVarianteValueCollection.Add(i));
            }
            else if (idVaraiante == TerzaVariante.Id)
            {
                var selezionati = TerzaVarianteValueCollection.OrderByDescending(i => i.IsSelectedFiltro).ToList();
                TerzaVarianteValueCollection.Clear();
                selezionati.ForEach(i => TerzaVarianteValueCollection.Add(i));
            }
            else
            {
                var selezionati = QuartaVarianteValueCollection.OrderByDescending(i => i.IsSelectedFiltro).ToList();
                QuartaVarianteValueCollection.Clear();
                selezionati.ForEach(i => QuartaVarianteValueCollection.Add(i));
            }
        }

        public Command SelectPrimaColonnaCommand { get; private set; }

        private CaratteristicaTecnica _primaVariante;
        public CaratteristicaTecnica PrimaVariante
        {
            get => _primaVariante;
            set
            {
                // Any new type clears every filter selection, marks the columns as changed and
                // re-evaluates confirm visibility; the other three column setters do the same.
                if (_primaVariante != value)
                {
                    _primaVariante = value;
                    RaisePropertyChanged("PrimaVariante");
                    ClearFilter();
                    _isChangedSelezionati = true;
                    SetConfermaVisibility();
                }
            }
        }

        private bool _isSelectedPrimaVariante;
        public bool IsSelectedPrimaVariante
        {
            get => _isSelectedPrimaVariante;
            set
            {
                if (_isSelectedPrimaVariante != value)
                {
                    _isSelectedPrimaVariante = value;
                    RaisePropertyChanged("IsSelectedPrimaVariante");
                    // The move-availability properties are computed from the selection flags, so
                    // they are notified here.
                    RaisePropertyChanged("IsAbilitatoSpostamentoSinistra");
                    RaisePropertyChanged("IsAbilitatoSpostamentoDestra");
                }
            }
        }

        private void SelectPrimaColonna()
        {
            // Does nothing when the column is already selected. Otherwise it makes this the only
            // selected column.
            if (!IsSelectedPrimaVariante)
            {
                IsSelectedPrimaVariante = true;
                IsSelectedSecondaVariante = false;
                IsSelectedTerzaVariante = false;
                IsSelectedQuartaVariante = false;
                // Only cells of this column's type stay enabled for filtering; all other cells are
                // disabled.
                ListaValoriVarianti.ForEach(i => i.IsEnabledFiltro = i.CaratteristicaTecnica.Id == PrimaVariante.Id);
            }
        }

        public Command SelectSecondaColonnaCommand { get; private set; }

        private CaratteristicaTecnica _secondaVariante;
        public CaratteristicaTecnica SecondaVariante
        {
            get => _secondaVariante;
            set
            {
                if (_secondaVariante != value)
                {
                    _secondaVariante = value;
                    RaisePropertyChanged("SecondaVariante");
                    ClearFilter();
                    _isChangedSelezionati = true;
                    SetConfermaVisibility();
                }
            }
        }

        private bool _isSelectedSecondaVariante;
        public bool IsSelectedSecondaVariante
        {
            get => _isSelectedSecondaVariante;
            set
            {
                if (_isSelectedSecondaVariante != value)
                {
                    _isSelectedSecondaVariante = value;
                    RaisePropertyChanged("IsSelectedSecondaVariante");
                    RaisePropertyChanged("IsAbilitatoSpostamentoSinistra");
                    RaisePropertyChanged("IsAbilitatoSpostamentoDestra");
                }
            }
        }

        private void SelectSecondaColonna()
        {
            if (!IsSelectedSecondaVariante)
            {
                IsSelectedPrimaVariante = false;
                IsSelectedSecondaVariante = true;
                IsSelectedTerzaVariante = false;
                IsSelectedQuartaVariante = false;
                ListaValoriVarianti.ForEach(i => i.IsEnabledFiltro = i.CaratteristicaTecnica.Id == SecondaVariante.Id);
            }
        }

        public Command SelectTerzaColonnaCommand { get; private set; }

        private CaratteristicaTecnica _terzaVariante;
        public CaratteristicaTecnica TerzaVariante
        {
            get => _terzaVariante;
            set
            {
                if (_terzaVariante != value)
                {
                    _terzaVariante = value;
                    RaisePropertyChanged("TerzaVariante");
                    ClearFilter();
                    _isChangedSelezionati = true;
                    SetConfermaVisibility();
                }
            }
        }

        private bool _isSelectedTerzaVariante;
        public bool IsSelectedTerzaVariante
        {
            get => _isSelectedTerzaVariante;
            set
            {
                if (_isSelectedTerzaVariante != value)
                {
                    _isSelectedTerzaVariante = value;
                    RaisePropertyChanged("IsSelectedTerzaVariante");
                    RaisePropertyChanged("IsAbilitatoSpostamentoSinistra");
                    RaisePropertyChanged("IsAbilitatoSpostamentoDestra");
                }
            }
        }

        private void SelectTerzaColonna()
        {
            if (!IsSelectedTerzaVariante)
            {
                IsSelectedPrimaVariante = false;
                IsSelectedSecondaVariante = false;
                IsSelectedTerzaVariante = true;
                IsSelectedQuartaVariante = false;
                ListaValoriVarianti.ForEach(i => i.IsEnabledFiltro = i.CaratteristicaTecnica.Id == TerzaVariante.Id);
            }
        }

        public Command SelectQuartaColonnaCommand { get; private set; }

        private CaratteristicaTecnica _quartaVariante;
        public CaratteristicaTecnica QuartaVariante
        {
            get => _quartaVariante;
            set
            {
                if (_quartaVariante != value)
                {
                    _quartaVariante = value;
                    RaisePropertyChanged("QuartaVariante");
                    ClearFilter();
                    _isChangedSelezionati = true;
                    SetConfermaVisibility();
                }
            }
        }

        private bool _isSelectedQuartaVariante;
        public bool IsSelectedQuartaVariante
        {
            get => _isSelectedQuartaVariante;
            set
            {
                if (_isSelectedQuartaVariante != value)
                {
                    _isSelectedQuartaVariante = value;
                    RaisePropertyChanged("IsSelectedQuartaVariante");
                    RaisePropertyChanged("IsAbilitatoSpostamentoSinistra");
                    RaisePropertyChanged("IsAbilitatoSpostamentoDestra");
                }
            }
        }

        private void SelectQuartaColonna()
        {
            if (!IsSelectedQuartaVariante)
            {
                IsSelectedPrimaVariante = false;
                IsSelectedSecondaVariante = false;
                IsSelectedTerzaVariante = false;
                IsSelectedQuartaVariante = true;
                ListaValoriVarianti.ForEach(i => i.IsEnabledFiltro = i.CaratteristicaTecnica.Id == (QuartaVariante.Id));
            }
        }

        /// <summary>
        /// Column Ids captured after construction, used as the baseline for confirm visibility.
        /// </summary>
        private readonly int _primaVarianteOriginalId;
        private readonly int _secondaVarianteOriginalId;
        private readonly int _terzaVarianteOriginalId;
        private readonly int _quartaVarianteOriginalId;

        /// <summary>
        /// Set by column changes and by the fourth-column flag, cleared at the end of
        /// SetListValoriVarianti, and read by SetTabFiltro.
        /// </summary>
        private bool _isChangedSelezionati;
        /// <summary>
        /// Filters selected at construction, used as the baseline for detecting changed filters.
        /// </summary>
        private List<CaratteristicaTecnica> _filtriIniziali;
    }
}

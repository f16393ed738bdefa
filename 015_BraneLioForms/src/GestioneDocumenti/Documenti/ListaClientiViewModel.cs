using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.GestioneDocumenti.Documenti.DDT;
using BraneLio.Forms.GestioneDocumenti.Documenti.Fatture;
using BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati;
using BraneLio.Forms.GestioneDocumenti.Documenti.NonInoltrati;
using BraneLio.Forms.GestioneDocumenti.Documenti.ResiInoltrati;
using BraneLio.Forms.GestioneDocumenti.Documenti.Tutti;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.GestioneDocumenti.Documenti
{
    /// <summary>
    /// View model behind the customer list of one document area. It keeps two collections in step:
    /// the complete list of cells built by the last load and the observable subset bound to the
    /// view. Every operation that changes the view (load, search, sort) follows the same order. It
    /// shows the loading popup, clears the displayed list, awaits a short delay, rebuilds the
    /// displayed list from the complete one, sets StatoPannello, and then closes the popup.
    /// </summary>
    public class ListaClientiViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Agents passed in by the caller. They are used as the query scope whenever
        /// LoadDocumentiPerCliente gets a blank agent code. Dispose empties this list in place, so
        /// the caller's own list object is cleared as well.
        /// </summary>
        private List<Agente> _agentiSelezionati;
        /// <summary>
        /// Open order headers from the caller. They are handed unchanged to every GetInfoDocumenti
        /// call, and Dispose empties them in place as well.
        /// </summary>
        private List<TestataOrdine> _testateAperte;

        /// <summary>
        /// Mode flags fixed at construction. Several of them may be true at once. GetCellaCliente
        /// and SetTotali test them in the order NonInoltrati, Inoltrati, DDT, Fatture, Tutti,
        /// ResiInoltrati, and the first true one decides the cell type and which totals are filled.
        /// </summary>
        public bool IsGestioneNonInoltrati { get; private set; }
        public bool IsGestioneInoltrati { get; private set; }
        public bool IsGestioneDDT { get; private set; }
        public bool IsGestioneFatture { get; private set; }
        public bool IsGestioneTutti { get; private set; }
        public bool IsGestioneResiInoltrati { get; private set; }

        /// <summary>
        /// Lista completa delle righe dei clienti 
        /// </summary>
        public List<CellSoggettoBaseViewModel> ClientiCompleteCollection { get; set; } = new List<CellSoggettoBaseViewModel>();

        /// <summary>
        /// Read once from the current environment's parameters when the instance is created. The
        /// auto-property raises no change notification, so a later assignment is not seen by
        /// bindings.
        /// </summary>
        public bool IsVisibileDocumentiEvasi
        {
            get;
            set;
        } = GestioneParametri.IsAbilitataVisualizzazioneDocumentiChiusi(Ambiente.ambienteCorrente);

        /// <summary>
        /// Displayed subset of ClientiCompleteCollection. On iOS it is replaced as a whole through
        /// the setter, which raises PropertyChanged. On other platforms the same instance is
        /// cleared and refilled, so the bound list receives collection-change events instead of a
        /// new source.
        /// </summary>
        private ObservableCollection<CellSoggettoBaseViewModel> _listaDocumentiPerCliente = new ObservableCollection<CellSoggettoBaseViewModel>();
        public ObservableCollection<CellSoggettoBaseViewModel> ListaDocumentiPerCliente
        {
            get
            {
                return _listaDocumentiPerCliente;
            }
            set
            {
                _listaDocumentiPerCliente = value;

                RaisePropertyChanged(nameof(ListaDocumentiPerCliente));
            }
        }

        private CellSoggettoBaseViewModel _itemSelezionato;
        /// <summary>
        /// Single selected cell. Switching moves the visual selection: the old cell gets
        /// ResetSelezione before the field changes, and the new one gets SetSelezione after
        /// PropertyChanged. Assigning the value already held does nothing, so re-raising the
        /// notification for the same cell has to be done explicitly, as the ButtonQuantitaClicked
        /// handler does.
        /// </summary>
        public CellSoggettoBaseViewModel ItemSelezionato
        {
            get
            {
                return _itemSelezionato;
            }
            set
            {
                if (_itemSelezionato != value)
                {
                    // Picking a single cell while select-all is on switches select-all off first.
                    // That setter assigns ItemSelezionato = null, but the field is still null at
                    // that point, so the nested call does nothing. It then resets the visible
                    // cells before the new cell is selected.
                    if (_itemSelezionato == null && IsActiveSelectedAll)
                        IsActiveSelectedAll = false;

                    _itemSelezionato?.ResetSelezione();

                    _itemSelezionato = value;

                    RaisePropertyChanged(nameof(ItemSelezionato));

                    _itemSelezionato?.SetSelezione();
                }
            }
        }

        /// <summary>
        /// Number of cells appended per page on platforms other than iOS. The first page and every
        /// NextPage step use it, and so does the trigger index in NextPage.
        /// </summary>
        private readonly int _pageSize = 30;
        /// <summary>
        /// Zero-based index of the last page appended to ListaDocumentiPerCliente. Load, search and
        /// sort reset it to 0, and NextPage increments it.
        /// </summary>
        private int _page;
        /// <summary>
        /// Agent code and all-agents flag from the last LoadDocumentiPerCliente call, kept for
        /// outside readers. SetParametriFiltro resets both.
        /// </summary>
        public string RiferimentoAgenteSelezionato;
        public bool IsSelectedAllAgenti;
        /// <summary>
        /// Bound to the list's item-appearing event for infinite scrolling. It stays null on iOS,
        /// where the whole visible list is shown at once.
        /// </summary>
        public Command<CellSoggettoBaseViewModel> NextPageCommand { get; set; }

        private StatePanel _statoPannello;
        /// <summary>
        /// Drives the loading, content or empty-state panel. Load, search and sort set it to
        /// Caricamento first and finish with Visualizzazione or NessunElemento, depending on
        /// whether any cell is visible.
        /// </summary>
        public StatePanel StatoPannello
        {
            get
            {
                return _statoPannello;
            }
            set
            {
                _statoPannello = value;

                RaisePropertyChanged(nameof(StatoPannello));
            }
        }

        /// <summary>
        /// Stores the caller's lists by reference and creates every bound command. Nothing is
        /// loaded here: LoadDocumentiPerCliente has to be called before the list shows anything.
        /// </summary>
        public ListaClientiViewModel(List<Agente> agentiSelezionati, List<TestataOrdine> testateAperte, bool isNonInoltrati, bool isInoltrati, bool isDDT, bool isFatture, bool isTutti, bool isResiInoltrati)
        {
            _agentiSelezionati = agentiSelezionati;
            _testateAperte = testateAperte;
            IsGestioneNonInoltrati = isNonInoltrati;
            IsGestioneInoltrati = isInoltrati;
            IsGestioneDDT = isDDT;
            IsGestioneFatture = isFatture;
            IsGestioneTutti = isTutti;
            IsGestioneResiInoltrati = isResiInoltrati;

            // Search filters the cells already loaded, and Clear empties TextFilter and then runs
            // the same search.
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);

            // Each sort command is tied to one column code held in TipoOrdinamento: 1 description,
            // 2 to 19 the document counters, 20 the customer block flag, and 21 to 24 the return
            // counters.
            OrdinamentoCliente = new Command(OrderByDescizioneCliente);
            OrdinamentoBloccoCli = new Command(OrderByBloccoCliente);
            OrdinamentoProvvisorio = new Command(OrderByProvvisori);
            OrdinamentoInAnomalia = new Command(OrderByInAnomalia);
            OrdinamentoInErrore = new Command(OrderByInErrore);
            OrdinamentoDefinitivo = new Command(OrderByDefinitivi);
            OrdinamentoInAccettazione = new Command(OrderByInAccettazione);
            OrdinamentoDaEvadere = new Command(OrderByDaEvadere);
            OrdinamentoEvasi = new Command(OrderByEvasi);
            OrdinamentoConsegnato = new Command(OrderByConsegnati);
            OrdinamentoResi = new Command(OrderByResi);
            OrdinamentoCVisione = new Command(OrderByContoVisione);
            OrdinamentoCRiparazione = new Command(OrderByContoRiparazione);
            OrdinamentoFattAccompagnatorie = new Command(OrderByFattureAccompagnatorie);
            OrdinamentoFattDifferite = new Command(OrderByFattureDifferite);
            OrdinamentoScontrini = new Command(OrderByScontrini);
            OrdinamentoNonInoltrati = new Command(OrderByNonInoltrati);
            OrdinamentoInoltrati = new Command(OrderByInoltrati);
            OrdinamentoDDT = new Command(OrderByDDT);
            OrdinamentoFatture = new Command(OrderByFatture);
            OrdinamentoResiInAccettazione = new Command(OrderByResiInAccettazione);
            OrdinamentoResiDaEvadere = new Command(OrderByResiDaEvadere);
            OrdinamentoResiEvasi = new Command(OrderByResiEvasi);
            OrdinamentoResiInoltrati = new Command(OrderByResiInoltrati);

            // Paging exists only off iOS. On iOS every visible cell is placed in
            // ListaDocumentiPerCliente in one step.
            if (Device.RuntimePlatform != nameof(Device.iOS))
            {
                NextPageCommand = new Command<CellSoggettoBaseViewModel>(NextPage);
            }
        }

        /// <summary>
        /// Full reload for one agent or for all agents. It resets selection, filter text and
        /// paging, queries the counters with the stored filter fields, applies an initial
        /// descending sort on the column that matches tipologiaDocumento, and then shows the first
        /// page and the totals. Being async void, it returns to the caller at the first await, so
        /// the list is not filled yet when the call returns, and exceptions are not observed by the
        /// caller.
        /// </summary>
        public async void LoadDocumentiPerCliente(string agenteSelezionato, bool isSelectedAllAgenti, FunctionDocumentiBaseViewModel.TipologiaDocumento tipologiaDocumento)
        {
            PopUpManager.OpenPopUpCaricamento();

            StatoPannello = StatePanel.Caricamento;

            _page = 0;

            // Selection is cleared before select-all is switched off. The IsActiveSelectedAll
            // setter resets only the visible cells, and the old cells are about to be discarded.
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            // The text filter is cleared because the new cells start from a fresh query.
            // TextFilter has no bearing on the query itself, so a stale search string would
            // otherwise no longer match what is shown.
            TextFilter = string.Empty;

            // Both lists are emptied in place, so the view shows nothing during the delay that
            // follows.
            ClearClientiCompleteCollection();
            ClearListaDocumentiPerCliente();

            // The method yields to its caller here. Everything after this line runs once the 150
            // ms delay has elapsed, with the loading popup and the Caricamento state already set.
            await Task.Delay(150);

            RiferimentoAgenteSelezionato = agenteSelezionato;
            IsSelectedAllAgenti = isSelectedAllAgenti;

            // A blank or whitespace code means every agent passed to the constructor. Any other
            // code is resolved to a single Agente through SoggettoDAL and queried on its own.
            var agenti = string.IsNullOrWhiteSpace(agenteSelezionato) ? _agentiSelezionati : new List<Agente>() { Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(agenteSelezionato) };

            // IsGestioneTutti widens the query to non-forwarded, forwarded, DDT and invoice
            // documents. IsGestioneResiInoltrati also switches on the forwarded flag, and it is
            // passed again as the last argument.
            var isGestioneNonInoltrati = IsGestioneNonInoltrati || IsGestioneTutti;
            var isGestioneInoltrati = IsGestioneInoltrati || IsGestioneTutti || IsGestioneResiInoltrati;
            var isGestioneDDT = IsGestioneDDT || IsGestioneTutti;
            var isGestioneFatture = IsGestioneFatture || IsGestioneTutti;

            // Runs the query with the filter fields stored by SetParametriFiltro. If
            // SetParametriFiltro was never called, the string, list and date fields are still null
            // and _numeroDocumento is 0.
            var listaInfoDocumenti = GestioneDocumento.GetInfoDocumenti(Ambiente.ambienteCorrente, agenti, _clientiCoinvolti,
                                                                        _causaleDocumento, 0, _numeroDocumento, _codiceNazione, _codiceRegione, _codiceProvincia, _codiceZona,
                                                                        _codiceCategoriaStatistica, _codiceCategoriaAttivita, false, true, string.Empty,
                                                                        _dataInizioRegistrazione, _dataFineRegistrazione,
                                                                        string.Empty, _dataInizioScadenza, _dataFineScadenza,
                                                                        _articoliCoinvolti, isGestioneNonInoltrati, isGestioneInoltrati, isGestioneDDT, isGestioneFatture, _testateAperte, null, IsGestioneResiInoltrati);

            // Sorts the fresh result descending on the counter matching the requested state and
            // stores the negated column code. This lets the matching header treat the sort as
            // already active. For example, Provvisorio sets TipoOrdinamento to -2, so a later
            // OrdinamentoProvvisorio finds Math.Abs(-2) == 2 and flips to 2, ascending.
            switch (tipologiaDocumento)
            {
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Provvisorio:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocInCarrello).ToList();
                    TipoOrdinamento = -2;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.InAnomalia:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocInAnomalia).ToList();
                    TipoOrdinamento = -3;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.InErrore:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocInErrore).ToList();
                    TipoOrdinamento = -4;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Definitivo:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocDaInviare).ToList();
                    TipoOrdinamento = -5;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.NonInoltrato:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocNonInoltrati).ToList();
                    TipoOrdinamento = -16;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.InAccettazione:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocInAccettazione).ToList();
                    TipoOrdinamento = -6;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.DaEvadere:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocDaEvadere).ToList();
                    TipoOrdinamento = -7;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Evaso:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocEvasi).ToList();
                    TipoOrdinamento = -8;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Inoltrato:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocInoltrati).ToList();
                    TipoOrdinamento = -17;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Consegnato:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDDTConsegnati).ToList();
                    TipoOrdinamento = -9;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Reso:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDDTResi).ToList();
                    TipoOrdinamento = -10;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.ContoVisione:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDDTContoVisione).ToList();
                    TipoOrdinamento = -11;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.ContoRiparazione:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDDTContoRiparazione).ToList();
                    TipoOrdinamento = -12;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.DDT:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDDT).ToList();
                    TipoOrdinamento = -18;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Accompagnatoria:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrFattureAccompagnatorie).ToList();
                    TipoOrdinamento = -13;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Differita:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrFattureDifferite).ToList();
                    TipoOrdinamento = -14;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Scontrino:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrFattureScontrini).ToList();
                    TipoOrdinamento = -15;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Fattura:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrFatture).ToList();
                    TipoOrdinamento = -19;
                    IsOrdinamentoCrescente = false;
                    break;
                // The return states reuse the counters of InAccettazione, DaEvadere, Evaso and
                // Inoltrato, but they store their own codes (-21 to -24), so their headers toggle
                // independently of the non-return ones.
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.ResoInAccettazione:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocInAccettazione).ToList();
                    TipoOrdinamento = -21;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.ResoDaEvadere:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocDaEvadere).ToList();
                    TipoOrdinamento = -22;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.ResoEvaso:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocEvasi).ToList();
                    TipoOrdinamento = -23;
                    IsOrdinamentoCrescente = false;
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.ResoInoltrato:
                    listaInfoDocumenti = listaInfoDocumenti.OrderByDescending(i => i.NrDocInoltrati).ToList();
                    TipoOrdinamento = -24;
                    IsOrdinamentoCrescente = false;
                    break;
                // Any other state, including Empty, sorts ascending by customer description with
                // code 1.
                default:
                    listaInfoDocumenti = listaInfoDocumenti.OrderBy(i => i.SoggettoCorrente.Descrizione).ToList();
                    TipoOrdinamento = 1;
                    IsOrdinamentoCrescente = true;
                    break;
            }

            // One cell per query row, in the sorted order. GetCellaCliente throws if no mode flag
            // is set.
            listaInfoDocumenti.ForEach(i=> ClientiCompleteCollection.Add(GetCellaCliente(i)));
            
            // iOS gets a new collection containing every cell. Elsewhere the first 30 cells are
            // appended to the collection emptied above, and NextPage adds the rest later.
            if (Device.RuntimePlatform == nameof(Device.iOS))
            {
                ListaDocumentiPerCliente = new ObservableCollection<CellSoggettoBaseViewModel>(ClientiCompleteCollection);
            }
            else
            {
                ClientiCompleteCollection.Take(_pageSize).ForEach(i=> ListaDocumentiPerCliente.Add(i));
            }
            
            // Totals are computed over cells whose IsVisible is true.
            SetTotali();

            // With an empty result the panel switches to NessunElemento. An alert follows once the
            // loading popup is closed, so the two popups are not open together.
            StatoPannello = ClientiCompleteCollection.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            PopUpManager.ClosePopUpCaricamento();

            if (!ClientiCompleteCollection.Any())
            {
                PopUpManager.OpenAlertPopUp("Attenzione!", "La ricerca effettuata non ha prodotto risultati.", "Ok");
            }
        }

        /// <summary>
        /// Creates the cell type for the first true mode flag and attaches two handlers that
        /// capture the new cell. Both handlers write ItemSelezionato, which ties a cell's buttons
        /// back to this view model's single selection. With no mode flag set, it throws
        /// NotImplementedException.
        /// </summary>
        private CellSoggettoBaseViewModel GetCellaCliente(InfoDocumentiXSoggetto infoDocumenti)
        {
            CellSoggettoBaseViewModel cellaSoggetto = null;

            if (IsGestioneNonInoltrati)
            {
                cellaSoggetto = new CellSoggettoNonInoltratiViewModel(infoDocumenti, true);
            }
            else if (IsGestioneInoltrati)
            {
                cellaSoggetto = new CellSoggettoInoltratiViewModel(infoDocumenti, true);
            }
            else if (IsGestioneDDT)
            {
                cellaSoggetto = new CellSoggettoDDTViewModel(infoDocumenti, true);
            }
            else if (IsGestioneFatture)
            {
                cellaSoggetto = new CellSoggettoFattureViewModel(infoDocumenti, true);
            }
            else if (IsGestioneTutti)
            {
                cellaSoggetto = new CellSoggettoTuttiViewModel(infoDocumenti, true);
            }
            else if (IsGestioneResiInoltrati)
            {
                cellaSoggetto = new CellSoggettoResiInoltratiViewModel(infoDocumenti, true);
            }
            else
            {
                throw new NotImplementedException();
            }

            // If the cell is already selected, the setter would ignore the assignment.
            // PropertyChanged is raised directly instead, so bindings on ItemSelezionato react to
            // a repeated press.
            cellaSoggetto.ButtonQuantitaClicked += (s, e) =>
            {
                if (ItemSelezionato != cellaSoggetto)
                    ItemSelezionato = cellaSoggetto;
                else
                    RaisePropertyChanged(nameof(ItemSelezionato));
            };

            // Selects the cell first, then opens the block-message popup for the cell's
            // ClienteRidotto. The popup's CloseCommand is set after OpenPopUp and closes the popup
            // through PopUpManager.
            cellaSoggetto.OpenMessaggioBloccoInserimento = new Command(()=>
            {
                ItemSelezionato = cellaSoggetto;

                var messaggioPop = new MessaggioBloccoClientePopUpViewModel(cellaSoggetto.ClienteRidotto, 550, 450);

                PopUpManager.OpenPopUp(messaggioPop);

                messaggioPop.CloseCommand = new Command(PopUpManager.ClosePopUp);
            });

            return cellaSoggetto;
        }

        /// <summary>
        /// Called as each row appears. It appends the next page when the row appearing is the fifth
        /// from the end of the pages loaded so far. With _page 0 the trigger is index (0+1)*30-5 =
        /// 25, which sets _page to 1 and adds visible cells 30 to 59; the next trigger is index 55.
        /// Any other row does nothing.
        /// </summary>
        private async void NextPage(CellSoggettoBaseViewModel cellaListaStatoCliente)
        {
            if (ListaDocumentiPerCliente.IndexOf(cellaListaStatoCliente) == ((_page + 1) * _pageSize) - 5)
            {
                _page += 1;

                // The delay runs after _page is incremented, so a second appearance of the same
                // row during the wait no longer matches the trigger index.
                await Task.Delay(150);

                // Skips the visible cells already shown and appends the next 30. When fewer
                // remain, only those are added, and past the end nothing is added.
                ClientiCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => ListaDocumentiPerCliente.Add(i));
            }
        }
        
        private bool _isActiveSelectedAll;
        /// <summary>
        /// Select-all switch. It acts only on a real change, refreshes LabelSelectedAll, and drops
        /// any single selection. Turning it on marks all visible cells through SetSelezionatiTutti.
        /// Turning it off calls ResetSelezione on the visible cells only, so hidden cells keep
        /// whatever state they had.
        /// </summary>
        public bool IsActiveSelectedAll
        {
            get
            {
                return _isActiveSelectedAll;
            }
            set
            {
                if (_isActiveSelectedAll != value)
                {
                    _isActiveSelectedAll = value;

                    RaisePropertyChanged(nameof(IsActiveSelectedAll));
                    RaisePropertyChanged(nameof(LabelSelectedAll));

                    ItemSelezionato = null;

                    if (_isActiveSelectedAll)
                        SetSelezionatiTutti();
                    else
                        ClientiCompleteCollection.Where(i => i.IsVisible).ForEach(i => i.ResetSelezione());
                }
            }
        }

        /// <summary>
        /// Localized caption for the select-all button. It shows the deselect text while select-all
        /// is active. It has no backing field and is refreshed by the IsActiveSelectedAll setter.
        /// </summary>
        public string LabelSelectedAll
        {
            get
            {
                return IsActiveSelectedAll ? Forms.TranslateHelper.GetLabel("ListaDocumentiClienti.DeselezionaTutti") : Forms.TranslateHelper.GetLabel("ListaDocumentiClienti.SelezionaTutti");
            }
        }

        /// <summary>
        /// Picks one document state to apply to every visible cell when select-all is switched on.
        /// In each condition &amp;&amp; binds tighter than ||, so a branch is taken when its own
        /// mode flag is set, or when IsGestioneTutti is set and some visible cell has documents of
        /// that kind. Branches are tried as non-forwarded, forwarded, DDT, invoices, then forwarded
        /// returns.
        /// </summary>
        private void SetSelezionatiTutti()
        {
            FunctionDocumentiBaseViewModel.TipologiaDocumento tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Empty;

            if (IsGestioneNonInoltrati || IsGestioneTutti && ClientiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDocNonInoltrati > 0))
            {
                // Within the non-forwarded branch, the first state with a count above zero in any
                // visible cell wins, in the order Provvisorio, InAnomalia, InErrore, Definitivo.
                // If no visible cell has any of them, the state stays Empty.
                if (ClientiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDocInCarrello > 0))
                {
                    tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Provvisorio;
                }
                else if (ClientiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDocInAnomalia > 0))
                {
                    tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.InAnomalia;
                }
                else if (ClientiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDocInErrore > 0))
                {
                    tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.InErrore;
                }
                else if (ClientiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDocDaInviare > 0))
                {
                    tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Definitivo;
                }
            }
            else if (IsGestioneInoltrati || IsGestioneTutti && ClientiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDocInoltrati > 0))
            {
                tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Inoltrato;
            }
            else if (IsGestioneDDT || IsGestioneTutti && ClientiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrDDT > 0))
            {
                tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.DDT;
            }
            else if (IsGestioneFatture || IsGestioneTutti && ClientiCompleteCollection.Any(i => i.IsVisible && i.InfoDocumentiPerSoggetto.NrFatture > 0))
            {
                tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Fattura;
            }
            else if(IsGestioneResiInoltrati)
            {
                tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.ResoInoltrato;
            }

            else if (!IsGestioneTutti)
            {
                throw new NotImplementedException();
            }

            // Only visible cells are marked. A cell hidden by the search keeps its previous
            // IsSelectedAll and TipologiaDocumento until it is shown and select-all is applied
            // again.
            ClientiCompleteCollection.Where(i => i.IsVisible).ForEach(i => { i.IsSelectedAll = true; i.TipologiaDocumento = tipologia; });
        }

        /// <summary>
        /// Serve per il filtro principale inserito nel singolo documento
        /// </summary>
        private List<CoppiaStringhe> _clientiCoinvolti;
        /// <summary>
        /// Filter values stored by SetParametriFiltro and read only by LoadDocumentiPerCliente as
        /// arguments to GetInfoDocumenti. Changing them has no effect until the next load.
        /// </summary>
        private string _codiceNazione;
        private string _codiceRegione;
        private string _codiceProvincia;
        private string _codiceZona;
        private string _codiceCategoriaStatistica;
        private string _codiceCategoriaAttivita;
        private string _causaleDocumento;
        private int _numeroDocumento;
        private DateTime? _dataInizioRegistrazione;
        private DateTime? _dataFineRegistrazione;
        private DateTime? _dataInizioScadenza;
        private DateTime? _dataFineScadenza;
        private List<string> _articoliCoinvolti;
        
        /// <summary>
        /// Stores the filter set for the next LoadDocumentiPerCliente call and forgets the last
        /// agent choice; it does not reload anything itself. Before the new lists are stored, the
        /// previously stored client and article lists are emptied in place and released. The caller
        /// should therefore pass new list instances each time: passing the stored instance again
        /// would clear it first and store it empty.
        /// </summary>
        public void SetParametriFiltro(List<CoppiaStringhe> clientiCoinvolti,
                                       string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona,
                                       string codiceCategoriaStatistica, string codiceCategoriaAttivita,
                                       string causaleDocumento, int numeroDocumento, DateTime? dataInizioRegistrazione, DateTime? dataFineRegistrazione,
                                       DateTime? dataInizioScadenza, DateTime? dataFineScadenza,
                                       List<string> articoliCoinvolti)
        {
            Clear_clientiCoinvolti();

            _clientiCoinvolti = clientiCoinvolti;
            _codiceNazione = codiceNazione;
            _codiceRegione = codiceRegione;
            _codiceProvincia = codiceProvincia;
            _codiceZona = codiceZona;
            _codiceCategoriaStatistica = codiceCategoriaStatistica;
            _codiceCategoriaAttivita = codiceCategoriaAttivita;
            _causaleDocumento = causaleDocumento;
            _numeroDocumento = numeroDocumento;
            _dataInizioRegistrazione = dataInizioRegistrazione;
            _dataFineRegistrazione = dataFineRegistrazione;
            _dataInizioScadenza = dataInizioScadenza;
            _dataFineScadenza = dataFineScadenza; 
            // The article list is released only after the scalar fields are stored. The effect is
            // the same as releasing it with the client list, since nothing in between reads it.
            Clear_articoliCoinvolti();

            _articoliCoinvolti = articoliCoinvolti;

            // Resets the agent fields so they no longer describe a load made with the old filters.
            RiferimentoAgenteSelezionato = string.Empty;
            IsSelectedAllAgenti = false;
        }

        public Command Search { get; set; }
        public Command Clear { get; set; }

        private bool _isVisibileFiltro;
        public bool IsVisibileFiltro
        {
            get
            {
                return _isVisibileFiltro;
            }
            set
            {
                _isVisibileFiltro = value;

                RaisePropertyChanged(nameof(IsVisibileFiltro));
            }
        }

        private string _textFilter;
        /// <summary>
        /// Search text read by SearchFilter. It has no effect on the server query, and
        /// LoadDocumentiPerCliente empties it.
        /// </summary>
        public string TextFilter
        {
            get
            {
                return _textFilter;
            }
            set
            {
                _textFilter = value;

                RaisePropertyChanged(nameof(TextFilter));
            }
        }

        /// <summary>
        /// Filters the cells already loaded without querying again. GetSplitFilterStandard splits
        /// TextFilter into tokens and returns a regex, which is used to strip characters from the
        /// customer code and description before matching. A cell stays visible only if every token
        /// is found in the stripped, upper-cased code or description. With no tokens, every cell
        /// becomes visible.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento();

            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            
            ItemSelezionato = null;
            // Select-all is switched off before filtering, which resets the cells visible under
            // the old filter. Otherwise, cells hidden by the new filter would keep their
            // select-all marking.
            IsActiveSelectedAll = false;
            
            ClearListaDocumentiPerCliente();

            await Task.Delay(150);

            var fitri = GestioneUtility.GetSplitFilterStandard(TextFilter, out var rex);

            foreach (var cellListaClienti in ClientiCompleteCollection)
            {
                // Visibility is reset to true first, and each token then ANDs its own result in.
                // For tokens "ROS" and "MAR", a cell stays visible only when both appear, each in
                // either the code or the description.
                cellListaClienti.IsVisible = true;

                // The cell text is upper-cased, but the tokens are used as returned, and
                // String.Contains compares ordinally with case sensitivity. Matching therefore
                // depends on GetSplitFilterStandard returning tokens in the same case.
                fitri.ForEach(i => cellListaClienti.IsVisible &= rex.Replace(cellListaClienti.InfoDocumentiPerSoggetto.SoggettoCorrente.Codice, "").ToUpper().Contains(i) || rex.Replace(cellListaClienti.InfoDocumentiPerSoggetto.SoggettoCorrente.Descrizione, "").ToUpper().Contains(i));
            }

            // The displayed list is rebuilt from visible cells only: all of them on iOS, and the
            // first 30 elsewhere, with NextPage continuing over visible cells.
            if (Device.RuntimePlatform == nameof(Device.iOS))
            {
                ListaDocumentiPerCliente = new ObservableCollection<CellSoggettoBaseViewModel>(ClientiCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ClientiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaDocumentiPerCliente.Add(i));
            }

            // Totals follow the filter, because SetTotali sums only visible cells.
            SetTotali();

            StatoPannello = ClientiCompleteCollection.Any(i => i.IsVisible) ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Clears the text and reruns the search, which makes every loaded cell visible again.
        /// </summary>
        private void ClearFilter()
        {
            TextFilter = string.Empty;

            SearchFilter();
        }

        /// <summary>
        /// Signed column code: the absolute value names the column and the sign gives the
        /// direction. Zero at construction matches no column, so the first header press keeps the
        /// current IsOrdinamentoCrescente, which is false until a load sets it.
        /// </summary>
        private int _tipoOrdinamento;

        /// <summary>
        /// < 0 ordinamento decrescente
        /// > 0 ordinamento crescente
        /// </summary>
        public int TipoOrdinamento
        {
            get
            {
                return _tipoOrdinamento;
            }
            set
            {
                _tipoOrdinamento = value;

                RaisePropertyChanged(nameof(TipoOrdinamento));
            }
        }

        private bool _isOrdinamentoCrescente;
        /// <summary>
        /// Direction of the current sort. It carries over when a different column is chosen, so
        /// switching columns keeps the direction and pressing the same column again reverses it.
        /// </summary>
        public bool IsOrdinamentoCrescente
        {
            get
            {
                return _isOrdinamentoCrescente;
            }
            set
            {
                _isOrdinamentoCrescente = value;

                RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
            }
        }

        /// <summary>
        /// Header sort commands, one per column code. Each is created in the constructor and
        /// released in Dispose.
        /// </summary>
        public Command OrdinamentoCliente { get; private set; }
        public Command OrdinamentoBloccoCli { get; private set; }
        public Command OrdinamentoProvvisorio { get; private set; }
        public Command OrdinamentoInAnomalia { get; private set; }
        public Command OrdinamentoInErrore { get; private set; }
        public Command OrdinamentoDefinitivo { get; private set; }
        public Command OrdinamentoNonInoltrati { get; private set; }
        public Command OrdinamentoInAccettazione { get; private set; }
        public Command OrdinamentoDaEvadere { get; private set; }
        public Command OrdinamentoEvasi { get; private set; }
        public Command OrdinamentoInoltrati { get; private set; }
        public Command OrdinamentoConsegnato { get; private set; }
        public Command OrdinamentoResi { get; private set; }
        public Command OrdinamentoCVisione { get; private set; }
        public Command OrdinamentoCRiparazione { get; private set; }
        public Command OrdinamentoDDT { get; private set; }
        public Command OrdinamentoFattAccompagnatorie { get; private set; }
        public Command OrdinamentoFattDifferite { get; private set; }
        public Command OrdinamentoScontrini { get; private set; }
        public Command OrdinamentoFatture { get; private set; }
        public Command OrdinamentoResiInAccettazione { get; private set; }
        public Command OrdinamentoResiDaEvadere { get; private set; }
        public Command OrdinamentoResiEvasi { get; private set; }
        public Command OrdinamentoResiInoltrati { get; private set; }

        /// <summary>
        /// Sort handler pattern shared by every column. If the current code already names this
        /// column, code and direction are both flipped; otherwise the column takes the current
        /// direction. For example, from -2 (descending by cart documents), pressing this header
        /// gives -1 and stays descending; pressing it again gives 1 and ascending. The reordered
        /// list then goes to OrderListaByParametro.
        /// </summary>
        private void OrderByDescizioneCliente()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;
            }

            if (IsOrdinamentoCrescente)
            {
                // ClientiCompleteCollection is replaced by a new sorted list of the same cell
                // objects. IsVisible and selection flags survive, so an active search still
                // applies. LINQ OrderBy is stable, so rows with equal keys keep their previous
                // relative order.
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.SoggettoCorrente.Descrizione).ToList();

                OrderListaByParametro();
            }
            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.SoggettoCorrente.Descrizione).ToList();
                
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 2: the cart document counter NrDocInCarrello, using the same toggle rule as
        /// the description column.
        /// </summary>
        private void OrderByProvvisori()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;
            }
            
            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInCarrello).ToList();

                OrderListaByParametro();
            }
            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInCarrello).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 3: documents flagged as anomalies (NrDocInAnomalia).
        /// </summary>
        private void OrderByInAnomalia()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInAnomalia).ToList();

                OrderListaByParametro();
            }
            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInAnomalia).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 4: documents in error (NrDocInErrore).
        /// </summary>
        private void OrderByInErrore()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInErrore).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInErrore).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 5: documents still to send (NrDocDaInviare).
        /// </summary>
        private void OrderByDefinitivi()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocDaInviare).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocDaInviare).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 6: documents in acceptance (NrDocInAccettazione). Code 21 sorts on the same
        /// counter under its own code.
        /// </summary>
        private void OrderByInAccettazione()
        {
            if (Math.Abs(TipoOrdinamento) == 6)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 7: documents still to fulfil (NrDocDaEvadere). It shares the counter with
        /// code 22.
        /// </summary>
        private void OrderByDaEvadere()
        {
            if (Math.Abs(TipoOrdinamento) == 7)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 8: fulfilled documents (NrDocEvasi). It shares the counter with code 23.
        /// </summary>
        private void OrderByEvasi()
        {
            if (Math.Abs(TipoOrdinamento) == 8)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 9: delivered DDT (NrDDTConsegnati).
        /// </summary>
        private void OrderByConsegnati()
        {
            if (Math.Abs(TipoOrdinamento) == 9)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 9 : -9;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDTConsegnati).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDTConsegnati).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 10: DDT returns (NrDDTResi).
        /// </summary>
        private void OrderByResi()
        {
            if (Math.Abs(TipoOrdinamento) == 10)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 10 : -10;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDTResi).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDTResi).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 11: DDT on approval (NrDDTContoVisione).
        /// </summary>
        private void OrderByContoVisione()
        {
            if (Math.Abs(TipoOrdinamento) == 11)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 11 : -11;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDTContoVisione).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDTContoVisione).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 12: DDT for repair (NrDDTContoRiparazione).
        /// </summary>
        private void OrderByContoRiparazione()
        {
            if (Math.Abs(TipoOrdinamento) == 12)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 12 : -12;
            }
            
            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDTContoRiparazione).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDTContoRiparazione).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 13: accompanying invoices (NrFattureAccompagnatorie).
        /// </summary>
        private void OrderByFattureAccompagnatorie()
        {
            if (Math.Abs(TipoOrdinamento) == 13)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 13 : -13;
            }
            
            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrFattureAccompagnatorie).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrFattureAccompagnatorie).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 14: deferred invoices (NrFattureDifferite).
        /// </summary>
        private void OrderByFattureDifferite()
        {
            if (Math.Abs(TipoOrdinamento) == 14)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 14 : -14;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrFattureDifferite).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrFattureDifferite).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 15: receipts (NrFattureScontrini).
        /// </summary>
        private void OrderByScontrini()
        {
            if (Math.Abs(TipoOrdinamento) == 15)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 15 : -15;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrFattureScontrini).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrFattureScontrini).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 16: non-forwarded documents (NrDocNonInoltrati). LoadDocumentiPerCliente
        /// starts from -16 for the NonInoltrato state.
        /// </summary>
        private void OrderByNonInoltrati()
        {
            if (Math.Abs(TipoOrdinamento) == 16)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 16 : -16;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocNonInoltrati).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocNonInoltrati).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 17: forwarded documents (NrDocInoltrati). It shares the counter with code
        /// 24.
        /// </summary>
        private void OrderByInoltrati()
        {
            if (Math.Abs(TipoOrdinamento) == 17)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 17 : -17;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 18: total DDT (NrDDT).
        /// </summary>
        private void OrderByDDT()
        {
            if (Math.Abs(TipoOrdinamento) == 18)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 18 : -18;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDDT).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDDT).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 19: total invoices (NrFatture).
        /// </summary>
        private void OrderByFatture()
        {
            if (Math.Abs(TipoOrdinamento) == 19)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 19 : -19;
            }
            
            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrFatture).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrFatture).ToList();

                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Column code 20 sorts on the cell's IsBloccoCliente flag rather than on a counter.
        /// Ascending puts false before true, so unblocked customers come first.
        /// LoadDocumentiPerCliente never starts from this column.
        /// </summary>
        private void OrderByBloccoCliente()
        {
            if (Math.Abs(TipoOrdinamento) == 20)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 20 : -20;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.IsBloccoCliente).ToList();

                OrderListaByParametro();
            }
            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.IsBloccoCliente).ToList();
                
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Column code 21 sorts on NrDocInAccettazione, like code 6. A separate code keeps the
        /// return header's toggle state apart from the non-return one.
        /// </summary>
        private void OrderByResiInAccettazione()
        {
            if (Math.Abs(TipoOrdinamento) == 21)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 21 : -21;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 22 sorts on NrDocDaEvadere, like code 7, under its own code.
        /// </summary>
        private void OrderByResiDaEvadere()
        {
            if (Math.Abs(TipoOrdinamento) == 22)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 22 : -22;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 23 sorts on NrDocEvasi, like code 8, under its own code.
        /// </summary>
        private void OrderByResiEvasi()
        {
            if (Math.Abs(TipoOrdinamento) == 23)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 23 : -23;
            }
            
            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Column code 24 sorts on NrDocInoltrati, like code 17, under its own code.
        /// </summary>
        private void OrderByResiInoltrati()
        {
            if (Math.Abs(TipoOrdinamento) == 24)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 24 : -24;
            }

            if (IsOrdinamentoCrescente)
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderBy(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToList();

                OrderListaByParametro();
            }

            else
            {
                ClientiCompleteCollection = ClientiCompleteCollection.OrderByDescending(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToList();

                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Rebuilds the displayed list after a sort from the already reordered
        /// ClientiCompleteCollection, keeping only visible cells. Unlike load and search, it does
        /// not switch select-all off or recompute totals, since neither depends on order. Callers
        /// invoke it without awaiting, so the sort handler returns before the list is rebuilt.
        /// </summary>
        private async void OrderListaByParametro()
        {
            PopUpManager.OpenPopUpCaricamento();

            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            
            // Clearing the single selection resets that cell's highlight. The paging restart at 0
            // means the selected row may no longer be on screen.
            ItemSelezionato = null;
            
            ClearListaDocumentiPerCliente();

            await Task.Delay(150);

            // Same platform split as load and search: iOS gets a new collection with every visible
            // cell, and elsewhere the first 30 visible cells are appended and NextPage adds the
            // rest.
            if (Device.RuntimePlatform == nameof(Device.iOS))
            {
                ListaDocumentiPerCliente = new ObservableCollection<CellSoggettoBaseViewModel>(ClientiCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ClientiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaDocumentiPerCliente.Add(i));
            }

            StatoPannello = ClientiCompleteCollection.Any(i => i.IsVisible) ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Formatted totals bound to the header. Only SetTotali writes them, and only the group for
        /// the active mode is refreshed; the rest keep their last value, which is null if they were
        /// never set.
        /// </summary>
        private string _totaleClienti;
        public string TotaleClienti
        {
            get
            {
                return _totaleClienti;
            }
            set
            {
                _totaleClienti = value;

                RaisePropertyChanged(nameof(TotaleClienti));
            }
        }

        private string _totaleDocProvvisori;
        public string TotaleDocProvvisori
        {
            get
            {
                return _totaleDocProvvisori;
            }
            set
            {
                _totaleDocProvvisori = value;

                RaisePropertyChanged(nameof(TotaleDocProvvisori));
            }
        }

        private string _totaleDocInAnomalia;
        public string TotaleDocInAnomalia
        {
            get
            {
                return _totaleDocInAnomalia;
            }
            set
            {
                _totaleDocInAnomalia = value;

                RaisePropertyChanged(nameof(TotaleDocInAnomalia));
            }
        }

        private string _totaleDocInErrore;
        public string TotaleDocInErrore
        {
            get
            {
                return _totaleDocInErrore;
            }
            set
            {
                _totaleDocInErrore = value;

                RaisePropertyChanged(nameof(TotaleDocInErrore));
            }
        }

        private string _totaleDocDefinitivi;
        public string TotaleDocDefinitivi
        {
            get
            {
                return _totaleDocDefinitivi;
            }
            set
            {
                _totaleDocDefinitivi = value;

                RaisePropertyChanged(nameof(TotaleDocDefinitivi));
            }
        }

        private string _totaleDocNonInoltrati;
        public string TotaleDocNonInoltrati
        {
            get
            {
                return _totaleDocNonInoltrati;
            }
            set
            {
                _totaleDocNonInoltrati = value;

                RaisePropertyChanged(nameof(TotaleDocNonInoltrati));
            }
        }

        private string _totaleDocInAccettazione;
        public string TotaleDocInAccettazione
        {
            get
            {
                return _totaleDocInAccettazione;
            }
            set
            {
                _totaleDocInAccettazione = value;

                RaisePropertyChanged(nameof(TotaleDocInAccettazione));
            }
        }

        private string _totaleDocDaEvadere;
        public string TotaleDocDaEvadere
        {
            get
            {
                return _totaleDocDaEvadere;
            }
            set
            {
                _totaleDocDaEvadere = value;

                RaisePropertyChanged(nameof(TotaleDocDaEvadere));
            }
        }

        private string _totaleDocEvasi;
        public string TotaleDocEvasi
        {
            get
            {
                return _totaleDocEvasi;
            }
            set
            {
                _totaleDocEvasi = value;

                RaisePropertyChanged(nameof(TotaleDocEvasi));
            }
        }

        private string _totaleDocInoltrati;
        public string TotaleDocInoltrati
        {
            get
            {
                return _totaleDocInoltrati;
            }
            set
            {
                _totaleDocInoltrati = value;

                RaisePropertyChanged(nameof(TotaleDocInoltrati));
            }
        }

        private string _totaleDocConsegnati;
        public string TotaleDocConsegnati
        {
            get
            {
                return _totaleDocConsegnati;
            }
            set
            {
                _totaleDocConsegnati = value;

                RaisePropertyChanged(nameof(TotaleDocConsegnati));
            }
        }

        private string _totaleDocResi;
        public string TotaleDocResi
        {
            get
            {
                return _totaleDocResi;
            }
            set
            {
                _totaleDocResi = value;

                RaisePropertyChanged(nameof(TotaleDocResi));
            }
        }

        private string _totaleDocCVisione;
        public string TotaleDocCVisione
        {
            get
            {
                return _totaleDocCVisione;
            }
            set
            {
                _totaleDocCVisione = value;

                RaisePropertyChanged(nameof(TotaleDocCVisione));
            }
        }

        private string _totaleDocCRiparazione;
        public string TotaleDocCRiparazione
        {
            get
            {
                return _totaleDocCRiparazione;
            }
            set
            {
                _totaleDocCRiparazione = value;

                RaisePropertyChanged(nameof(TotaleDocCRiparazione));
            }
        }

        private string _totaleDDT;
        public string TotaleDDT
        {
            get
            {
                return _totaleDDT;
            }
            set
            {
                _totaleDDT = value;

                RaisePropertyChanged(nameof(TotaleDDT));
            }
        }

        private string _totaleFattureAccompagnatorieXAgente;
        public string TotaleFattureAccompagnatorieXAgente
        {
            get
            {
                return _totaleFattureAccompagnatorieXAgente;
            }
            set
            {
                _totaleFattureAccompagnatorieXAgente = value;

                RaisePropertyChanged(nameof(TotaleFattureAccompagnatorieXAgente));
            }
        }

        private string _totaleFattureDifferiteXAgente;
        public string TotaleFattureDifferiteXAgente
        {
            get
            {
                return _totaleFattureDifferiteXAgente;
            }
            set
            {
                _totaleFattureDifferiteXAgente = value;

                RaisePropertyChanged(nameof(TotaleFattureDifferiteXAgente));
            }
        }

        private string _totaleScontriniXAgente;
        public string TotaleScontriniXAgente
        {
            get
            {
                return _totaleScontriniXAgente;
            }
            set
            {
                _totaleScontriniXAgente = value;

                RaisePropertyChanged(nameof(TotaleScontriniXAgente));
            }
        }

        private string _totaleFatture;
        public string TotaleFatture
        {
            get
            {
                return _totaleFatture;
            }
            set
            {
                _totaleFatture = value;

                RaisePropertyChanged(nameof(TotaleFatture));
            }
        }
        private string _totaleResiInAccettazione;
        public string TotaleResiInAccettazione
        {
            get
            {
                return _totaleResiInAccettazione;
            }
            set
            {
                _totaleResiInAccettazione = value;

                RaisePropertyChanged(nameof(TotaleResiInAccettazione));
            }
        }

        private string _totaleResiDaEvadere;
        public string TotaleResiDaEvadere
        {
            get
            {
                return _totaleResiDaEvadere;
            }
            set
            {
                _totaleResiDaEvadere = value;

                RaisePropertyChanged(nameof(TotaleResiDaEvadere));
            }
        }

        private string _totaleResiEvasi;
        public string TotaleResiEvasi
        {
            get
            {
                return _totaleResiEvasi;
            }
            set
            {
                _totaleResiEvasi = value;

                RaisePropertyChanged(nameof(TotaleResiEvasi));
            }
        }

        private string _totaleResiInoltrati;
        public string TotaleResiInoltrati
        {
            get
            {
                return _totaleResiInoltrati;
            }
            set
            {
                _totaleResiInoltrati = value;

                RaisePropertyChanged(nameof(TotaleResiInoltrati));
            }
        }
        /// <summary>
        /// Counts visible cells and sums their counters into display strings for the active mode,
        /// chosen with the same flag precedence as GetCellaCliente. "#,0" groups thousands with the
        /// current culture's separator, so 1234 becomes "1,234" in English. No mode flag means
        /// NotImplementedException.
        /// </summary>
        private void SetTotali()
        {
            // Exactly one visible cell uses the singular label. Zero and larger counts use the
            // plural, for example "0" followed by the plural label, or "1,250" followed by it.
            var clientiCount = ClientiCompleteCollection.Count(i => i.IsVisible);

            //Totale clienti
            if (clientiCount == 1)
                TotaleClienti = $"1 {Forms.TranslateHelper.GetLabel("ListaDocumentiClienti.cliente")}";
            else
                TotaleClienti = $"{clientiCount:#,0} {Forms.TranslateHelper.GetLabel("ListaDocumentiClienti.clienti")}";


            if (IsGestioneNonInoltrati)
            {
                TotaleDocProvvisori = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInCarrello).ToString("#,0");
                TotaleDocInAnomalia = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInAnomalia).ToString("#,0");
                TotaleDocInErrore = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInErrore).ToString("#,0");
                TotaleDocDefinitivi = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocDaInviare).ToString("#,0");
                TotaleDocNonInoltrati = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocNonInoltrati).ToString("#,0");
            }
            else if (IsGestioneInoltrati)
            {
                TotaleDocInAccettazione = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToString("#,0");
                TotaleDocDaEvadere = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToString("#,0");
                TotaleDocEvasi = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToString("#,0");                
                TotaleDocInoltrati = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToString("#,0");
            }
            else if (IsGestioneDDT)
            {
                TotaleDocConsegnati = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDTConsegnati).ToString("#,0");
                TotaleDocResi = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDTResi).ToString("#,0");
                TotaleDocCVisione = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDTContoVisione).ToString("#,0");
                TotaleDocCRiparazione = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDTContoRiparazione).ToString("#,0");
                TotaleDDT = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDT).ToString("#,0");
            }
            else if (IsGestioneFatture)
            {
                TotaleFattureAccompagnatorieXAgente = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFattureAccompagnatorie).ToString("#,0");
                TotaleFattureDifferiteXAgente = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFattureDifferite).ToString("#,0");
                TotaleScontriniXAgente = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFattureScontrini).ToString("#,0");
                TotaleFatture = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFatture).ToString("#,0");
            }
            else if (IsGestioneTutti)
            {
                // In the all-documents mode only the four aggregate counters are summed; the
                // per-state totals are left as they were.
                TotaleDocNonInoltrati = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocNonInoltrati).ToString("#,0");
                TotaleDocInoltrati = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToString("#,0");
                TotaleDDT = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDDT).ToString("#,0");
                TotaleFatture = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrFatture).ToString("#,0");
            }
            else if (IsGestioneResiInoltrati)
            {
                // Returns reuse the forwarded-document counters but write them to their own Resi
                // properties, so the two header layouts do not share values.
                TotaleResiInAccettazione = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInAccettazione).ToString("#,0");
                TotaleResiDaEvadere = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocDaEvadere).ToString("#,0");
                TotaleResiEvasi = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocEvasi).ToString("#,0");
                TotaleResiInoltrati = ClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.InfoDocumentiPerSoggetto.NrDocInoltrati).ToString("#,0");
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Releases everything the view model holds. The lists passed to the constructor and to
        /// SetParametriFiltro are emptied in place, so the caller's own list objects end up empty.
        /// After this, ClientiCompleteCollection and ListaDocumentiPerCliente are null, and any
        /// later load, search or sort would dereference null, so the instance must not be reused.
        /// </summary>
        public void Dispose()
        {
            // Going through the setter resets the selected cell's highlight before the reference
            // is dropped.
            ItemSelezionato = null;
            // The commands are set to null without PropertyChanged, so views already bound keep
            // their previous command objects until they rebind.
            NextPageCommand = null;

            _dataInizioRegistrazione = null;
            _dataFineRegistrazione = null;
            _dataInizioScadenza = null;
            _dataFineScadenza = null;

            Search = null;
            Clear = null;
            OrdinamentoCliente = null;
            OrdinamentoBloccoCli = null;
            OrdinamentoProvvisorio = null;
            OrdinamentoInAnomalia = null;
            OrdinamentoInErrore = null;
            OrdinamentoDefinitivo = null;
            OrdinamentoNonInoltrati = null;
            OrdinamentoInAccettazione = null;
            OrdinamentoDaEvadere = null;
            OrdinamentoEvasi = null;
            OrdinamentoInoltrati = null;
            OrdinamentoConsegnato = null;
            OrdinamentoResi = null;
            OrdinamentoCVisione = null;
            OrdinamentoCRiparazione = null;
            OrdinamentoDDT = null;
            OrdinamentoFattAccompagnatorie = null;
            OrdinamentoFattDifferite = null;
            OrdinamentoScontrini = null;
            OrdinamentoFatture = null;
            OrdinamentoResiInAccettazione = null;
            OrdinamentoResiDaEvadere = null;
            OrdinamentoResiEvasi = null;
            OrdinamentoResiInoltrati = null;
            
            Clear_clientiCoinvolti();
            Clear_articoliCoinvolti();
            
            // The agent list belongs to the caller but is cleared here, so a caller that wants to
            // keep its agents must pass a copy to the constructor.
            if (_agentiSelezionati != null)
            {
                foreach (var item in _agentiSelezionati.ToArray())
                {

                }
                _agentiSelezionati.Clear();

                _agentiSelezionati = null;
            }

            if (_testateAperte != null)
            {
                foreach (var item in _testateAperte.ToArray())
                {

                }
                _testateAperte.Clear();

                _testateAperte = null;
            }

            // The full cell list is emptied in place before the reference is dropped, so any other
            // holder of the same list instance also sees it empty.
            if (ClientiCompleteCollection != null)
            {
                ClearClientiCompleteCollection();

                ClientiCompleteCollection = null;
            }

            // Setting ListaDocumentiPerCliente to null goes through the setter and raises
            // PropertyChanged, so a bound list view receives a null source.
            if (ListaDocumentiPerCliente != null)
            {
                ClearListaDocumentiPerCliente();

                ListaDocumentiPerCliente = null;
            }
        }

        /// <summary>
        /// Empties the stored client list in place and then releases it. It is safe to call when
        /// nothing is stored, and SetParametriFiltro calls it before storing a new list.
        /// </summary>
        void Clear_clientiCoinvolti()
        {
            if (_clientiCoinvolti != null)
            {
                foreach (var item in _clientiCoinvolti.ToArray())
                {

                }
                _clientiCoinvolti.Clear();

                _clientiCoinvolti = null;
            }
        }

        /// <summary>
        /// Same rule as the client list, applied to the article codes. The caller's list object is
        /// cleared, not only released.
        /// </summary>
        void Clear_articoliCoinvolti()
        {
            if (_articoliCoinvolti != null)
            {
                foreach (var item in _articoliCoinvolti.ToArray())
                {

                }
                _articoliCoinvolti.Clear();

                _articoliCoinvolti = null;
            }
        }

        /// <summary>
        /// Unlike the two helpers above, it keeps the reference after clearing.
        /// LoadDocumentiPerCliente needs this, because it refills the same instance straight after.
        /// </summary>
        void ClearClientiCompleteCollection()
        {
            if (ClientiCompleteCollection != null)
            {
                foreach (var item in ClientiCompleteCollection.ToArray())
                {

                }
                ClientiCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// Clears the bound ObservableCollection in place, which raises a single Reset change. The
        /// view empties without the instance being replaced, and later Add calls on other platforms
        /// go into the same collection.
        /// </summary>
        void ClearListaDocumentiPerCliente()
        {
            if (ListaDocumentiPerCliente != null)
            {
                foreach (var item in ListaDocumentiPerCliente.ToArray())
                {

                }
                ListaDocumentiPerCliente.Clear();
            }
        }
    }
}

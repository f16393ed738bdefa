/*
 * Builds the list of sales agents with their administrative totals. It queries client data for the
 * chosen agents and filters, optionally adds each client's delivered value from recent delivery
 * notes, groups the data per agent, and wraps each agent row in a CellStatoAgentiViewModel.
 * DatiAmministrativiCompleteCollection holds every row with an IsVisible flag. ListaStatoAgenti
 * holds the rows bound to the view: all visible rows on iOS, or pages of 30 added by NextPage
 * elsewhere. Text search, filter reset and the sort commands each rebuild ListaStatoAgenti from
 * the full collection. LoadDatiAmministrativi reads the values stored by SetParametriDiLancio, so
 * those must be set before the load to take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Text.RegularExpressions;
using Login.BraneLio.BLL;
using GalaSoft.MvvmLight.Command;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;

namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
    /// <summary>
    /// Implements IDisposable so the owner can empty the lists and drop the commands once the
    /// screen is done with it.
    /// </summary>
    public class ListaStatoAgentiViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Caller-supplied list, passed to the data query. Dispose clears this same List object, so
        /// the caller's list is emptied as well.
        /// </summary>
        private readonly List<Agente> _agentiSelezionati;
        /// <summary>
        /// Sent to the query as IsSoloClientiBloccati. It is fixed at construction, unlike the
        /// filters set by SetParametriDiLancio.
        /// </summary>
        private readonly bool _isClientiBloccati;
        /// <summary>
        /// Used both as the query filter IsSoloConEsposizione and as a display flag for each cell.
        /// </summary>
        private readonly bool _isEsposizione;
        /// <summary>
        /// Passed only to each cell. The query's own fuori-fido filter comes from
        /// _isVisualizzaSoloFuoriFido instead.
        /// </summary>
        private readonly bool _isFuoriFido;
        private readonly bool _isConsegnato;// Gestione colonne "Totale Consegnato" e "Saldo Consegnato"
        public bool IsGestioneConsegnato { get; private set; } // Gestione aggiunta colonna "Totale Consegnato"
        /// <summary>
        /// Plain field with no change notification. OrderListaByParametro sets it to true just
        /// before it restores the previous selection.
        /// </summary>
        public bool IsRefreshing;
        #region Proprietà Pubbliche
        /// <summary>
        /// Every agent row from the last load, in the current sort order; each row's IsVisible
        /// holds the text filter result. The sort methods replace this list with a new sorted List
        /// holding the same cell instances, so rows in ListaStatoAgenti are shared with it, not
        /// copied.
        /// </summary>
        public List<CellStatoAgentiViewModel> DatiAmministrativiCompleteCollection { get; set; }

        private ObservableCollection<CellStatoAgentiViewModel> _listaStatoAgenti;
        /// <summary>
        /// Rows bound to the view. On iOS the rebuilds assign a new collection, which raises
        /// PropertyChanged. On other platforms they clear this instance and add to it, so the view
        /// sees item-level changes instead.
        /// </summary>
        public ObservableCollection<CellStatoAgentiViewModel> ListaStatoAgenti
        {
            get { return _listaStatoAgenti; }
            set
            {
                _listaStatoAgenti = value;
                RaisePropertyChanged(() => ListaStatoAgenti);
            }
        }

        private CellStatoAgentiViewModel _itemSelezionato;
        public CellStatoAgentiViewModel ItemSelezionato
        {
            get
            {
                return _itemSelezionato;
            }
            set
            {
                // Assigning the current value again does nothing, so no notification is raised.
                if (_itemSelezionato != value)
                {
                    // Picking a single row while select-all is on turns select-all off first,
                    // which clears IsSelectedAll on the visible rows. The nested reset of
                    // ItemSelezionato to null inside that setter does nothing, because the field
                    // is still null at that point.
                    if (_itemSelezionato == null && IsActiveSelectedAll)
                    {
                        IsActiveSelectedAll = false;
                    }

                    _itemSelezionato = value;
                    RaisePropertyChanged(() => ItemSelezionato);
                }
            }
        }

        /// <summary>
        /// Exists only off iOS. It is invoked with a row as the view reaches it, and NextPage uses
        /// it to decide when to append the next page.
        /// </summary>
        public Command<CellStatoAgentiViewModel> NextPageCommand { get; set; }

        /// <summary>
        /// Zero-based number of the last page appended to ListaStatoAgenti on non-iOS platforms.
        /// Every rebuild resets it to 0 before refilling the list.
        /// </summary>
        private int _page;
        /// <summary>
        /// Rows per page, fixed at 30 in the constructor. NextPage's trigger offset of 5 is
        /// measured back from the end of each page.
        /// </summary>
        private readonly int _pageSize;

        /// <summary>
        /// Drives which panel the view shows: loading, the list, or the empty message. Each rebuild
        /// sets Caricamento first and sets the final state at its end.
        /// </summary>
        private StatePanel _statoPannello;
        public StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged(() => StatoPannello);
            }
        }
        #endregion

        /// <summary>
        /// Stores the fixed options and creates empty lists and the commands. No data is loaded
        /// until LoadDatiAmministrativi is called.
        /// </summary>
        public ListaStatoAgentiViewModel(List<Agente> agentiSelezionati, bool isClientiBloccati, bool isEsposizione, bool isFuoriFido, bool isConsegnato)
        {
            _agentiSelezionati = agentiSelezionati;
            _isClientiBloccati = isClientiBloccati;
            _isEsposizione = isEsposizione;
            _isFuoriFido = isFuoriFido;
            // The private flag and the bindable property always start equal. The property has only
            // a private setter, and nothing else in the class writes it.
            _isConsegnato = IsGestioneConsegnato = isConsegnato;
            _pageSize = 30;
            DatiAmministrativiCompleteCollection = new List<CellStatoAgentiViewModel>();
            ListaStatoAgenti = new ObservableCollection<CellStatoAgentiViewModel>();
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);
            OrdinamentoAgente = new Command(OrderByCodiceAgente);
            OrdinamentoRagioneSociale = new Command(OrderByDescrizioneAgente);
            OrdinamentoConsegnato = new Command(OrderByConsegnato);
            OrdinamentoEsposizione = new Command(OrderByEsposizione);
            OrdinamentoFuoriFido = new Command(OrderByFuoriFido);
            OrdinamentoScaduto = new Command(OrderByScaduto);
            OrdinamentoDaScadere = new Command(OrderByDaScadere);
            OrdinamentoVendutoAC = new Command(OrderByVendutoAnnoCorrente);
            OrdinamentoVendutoAP = new Command(OrderByVendutoAnnoPrecedente);
            // iOS loads every visible row at once, so it gets no paging command. NextPageCommand
            // stays null there.
            if (Device.RuntimePlatform != Device.iOS)
                NextPageCommand = new Command<CellStatoAgentiViewModel>(NextPage);
        }

        #region Funzioni e Comandi

        /// <summary>
        /// Full reload. It resets the paging, the selection, select-all and the text filter,
        /// queries the data, sorts it by the default column, and fills the list and the totals.
        /// Because the method is async void, callers cannot await it, and an exception thrown
        /// inside it is not returned to them.
        /// </summary>
        public async void LoadDatiAmministrativi()
        {
            #region Parametri e inizializzazioni
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            // This runs over the old rows before they are cleared. It clears their IsSelectedAll
            // flags while select-all was active.
            IsActiveSelectedAll = false;
            TextFilter = string.Empty;
            ClearDatiAmministrativiCompleteCollection();
            ClearListaStatoAgenti();
            // Yields for 150 ms after the loading state and popup are set, before the data calls
            // below run synchronously on this context.
            await Task.Delay(150);
            #endregion

            #region Gestione - Recupera lista
            // Client filter values come from the fields stored by SetParametriDiLancio; if it was
            // never called, those filters are null or false. Scaduto/da-scadere filtering and
            // incassi are forced off here.
            var listaCollection = GestioneAmministrazioneEStatistiche.GetDatiAmministrativiCliente(
                Ambiente.ambienteCorrente,
                CodiceInternoCliente: _codiceInternoCliente, CodiceIndirizzoCliente: _codiceIndirizzoCliente,
                CodicePuntoVendita: null, la: _agentiSelezionati, IsSoloConEsposizione: _isEsposizione, IsSoloConScadutoODaScadere: false, IsSoloClientiBloccati: _isClientiBloccati, IsSoloClientiFuoriFido: _isVisualizzaSoloFuoriFido,
                codiceNazione: _codiceNazione, codiceRegione: _codiceRegione, codiceProvincia: _codiceProvincia, codiceZona: _codiceZona,
                codiceCategoriaStatistica: _codiceCategoriaStatistica, codiceCategoriaAttivita: _codiceCategoriaAttivita,
                isAbilitataGestioneIncassi: false); // In questa sede questo parametro non ha senso
            // Consegnato:
            if (_isConsegnato)
            {
                // Documents whose causale equals this one are left out of the delivered sum.
                var saldo = Ambiente.ambienteCorrente.ParametriDAL.CausaleDocumentoDiSaldo;
                // Queries each client's delivery notes in parallel. Each iteration writes only its
                // own element's ValoreConsegnato, so the iterations share no written state.
                Parallel.ForEach(listaCollection, dati =>
                {
                    var elenco = GestioneDocumento.GetListaDDTXClienteIndirizzo(
                    Ambiente: Ambiente.ambienteCorrente, pTipoDocumento: TipoDocumento.DDT, DataRegistrazioneIniziale: DateTime.Now.AddDays(-1).Date, DataRegistrazioneFinale: DateTime.Now.Date, la: null,
                    CodiceInternoCliente: dati.CodiceInternoCliente, CodiceIndirizzoCliente: null);

                    // Example: a client with DDTs totalling 100 and 50 at index 2 of
                    // TotaliDocumento, plus a 30 document with the saldo causale, gets
                    // ValoreConsegnato 150. The date range covers yesterday and today, measured in
                    // local time.
                    dati.ValoreConsegnato = elenco.Where(x => x.PkDocDefinitivo.CausaleDocumento != saldo).Sum(x => x.TotaliDocumento[2]);
                });
            }
            // Fine

            var listaStatoAgenti = GestioneAmministrazioneEStatistiche.GetDettaglioDatiAmministrativiXAgente(Ambiente.ambienteCorrente, listaCollection);
            // The default sort is descending on delivered total when the delivered columns are
            // shown, otherwise descending on fuori fido. TipoOrdinamento is set to match, so a
            // later tap on that column toggles it to ascending.
            if (_isConsegnato)
            {
                listaStatoAgenti = listaStatoAgenti.OrderByDescending(i => i.ConsegnatoTotale).ToList();
                // The sign of TipoOrdinamento gives the direction and its absolute value gives the
                // column. So -3 means the delivered column, sorted descending.
                TipoOrdinamento = -3;//Consegnato
                IsOrdinamentoCrescente = false;
            }
            else
            {
                listaStatoAgenti = listaStatoAgenti.OrderByDescending(i => i.FuoriFidoTotale).ToList();
                TipoOrdinamento = -5;//Fuori Fido
                IsOrdinamentoCrescente = false;
            }

            listaStatoAgenti.ForEach(i =>
            {
                // Rows are wrapped in list order, so DatiAmministrativiCompleteCollection inherits
                // the default sort.
                DatiAmministrativiCompleteCollection.Add(new CellStatoAgentiViewModel(i, _isEsposizione, _isFuoriFido, _isConsegnato));
            });

            // Matches Device.iOS, used in the constructor, so the platforms without
            // NextPageCommand are the ones that get the full list.
            if (Device.RuntimePlatform == "iOS")
            {
                ListaStatoAgenti = new ObservableCollection<CellStatoAgentiViewModel>(DatiAmministrativiCompleteCollection);
            }
            else
            {
                // Only the first page goes into the bound list here; NextPage appends the rest as
                // the user scrolls.
                DatiAmministrativiCompleteCollection.Take(_pageSize).ForEach(i => ListaStatoAgenti.Add(i));
            }

            // Totals are summed over the visible rows of the full collection, not over the loaded
            // page. So paging never changes them.
            SetTotali();

            // An empty result shows the no-items panel instead of an empty list.
            StatoPannello = DatiAmministrativiCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
            #endregion
        }

        /// <summary>
        /// Appends one page when the row five places before the end of the loaded rows is reached.
        /// Example with page size 30: on page 0, the row at index 25 triggers page 1, which adds
        /// visible rows 30–59; then the row at index 55 triggers page 2.
        /// </summary>
        private async void NextPage(CellStatoAgentiViewModel cellaListaStatoCliente)
        {
            // The check is for equality, so only that exact row triggers a load. Reaching any
            // other row leaves _page unchanged.
            if (ListaStatoAgenti.IndexOf(cellaListaStatoCliente) == ((_page + 1) * _pageSize - 5))
            {
                _page++;
                await Task.Delay(150);
                // Skip counts visible rows only, which matches the visible-only filling done by
                // the search and sort rebuilds.
                DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => ListaStatoAgenti.Add(i));
            }
        }

        private bool _isActiveSelectedAll;
        /// <summary>
        /// Bound to the select-all toggle. Turning it on or off clears the single selection and
        /// marks or unmarks every visible row.
        /// </summary>
        public bool IsActiveSelectedAll
        {
            get { return _isActiveSelectedAll; }
            set
            {
                if (_isActiveSelectedAll != value)
                {
                    _isActiveSelectedAll = value;
                    RaisePropertyChanged(() => IsActiveSelectedAll);
                    RaisePropertyChanged(() => LabelSelectedAll);
                    ItemSelezionato = null;
                    if (_isActiveSelectedAll)
                    {
                        // Hidden rows keep their IsSelectedAll value unchanged, so a later
                        // ClearFilter can show rows whose flag differs from the toggle.
                        DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).ForEach(i => i.IsSelectedAll = true);
                    }
                    else
                    {
                        DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).ForEach(i => i.IsSelectedAll = false);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputed on read. The setter of IsActiveSelectedAll raises its change notification, so
        /// the label switches between select-all and deselect-all text.
        /// </summary>
        public string LabelSelectedAll => IsActiveSelectedAll ? TranslateHelper.GetLabel("ListaStatoAgenti.DeselezionaTutti") : TranslateHelper.GetLabel("ListaStatoAgenti.SelezionaTutti");

        /// <summary>
        /// Client and area filters for the next LoadDatiAmministrativi query. They stay null until
        /// SetParametriDiLancio is called.
        /// </summary>
        private string _codiceInternoCliente;
        private string _codiceIndirizzoCliente;
        private string _codiceNazione;
        private string _codiceRegione;
        private string _codiceProvincia;
        private string _codiceZona;
        private string _codiceCategoriaStatistica;
        private string _codiceCategoriaAttivita;
        /// <summary>
        /// Sent to the query as IsSoloClientiFuoriFido. The cells receive _isFuoriFido instead.
        /// </summary>
        private bool _isVisualizzaSoloFuoriFido;

        /// <summary>
        /// Stores the query filters and clears the selection, the text filter and the bound list.
        /// It does not reload, so LoadDatiAmministrativi must follow for the new values to show.
        /// </summary>
        public void SetParametriDiLancio(string codiceInternoCliente, string codiceIndirizzoCliente, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, bool isVisualizzaSoloFuoriFido)
        {
            #region Gestione
            _codiceInternoCliente = codiceInternoCliente;
            _codiceIndirizzoCliente = codiceIndirizzoCliente;
            _codiceNazione = codiceNazione;
            _codiceRegione = codiceRegione;
            _codiceProvincia = codiceProvincia;
            _codiceZona = codiceZona;
            _codiceCategoriaStatistica = codiceCategoriaStatistica;
            _codiceCategoriaAttivita = codiceCategoriaAttivita;
            _isVisualizzaSoloFuoriFido = isVisualizzaSoloFuoriFido;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            // Only the bound list is emptied here. The full collection keeps its old rows until
            // the next load.
            ClearListaStatoAgenti();
            #endregion
        }

        public Command Search { get; set; }
        public Command Clear { get; set; }

        private bool _isVisibileFiltro;
        /// <summary>
        /// Only stores the value and notifies. Nothing in this class reads it.
        /// </summary>
        public bool IsVisibileFiltro
        {
            get { return _isVisibileFiltro; }
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged(() => IsVisibileFiltro);
            }
        }
        private string _textFilter;
        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                RaisePropertyChanged(() => TextFilter);
            }
        }
        /// <summary>
        /// Applies TextFilter to the full collection by setting IsVisible on each row. Then it
        /// refills the bound list from the visible rows, keeping the current sort, and recomputes
        /// the totals.
        /// </summary>
        private async void SearchFilter()
        {
            #region Parametri e inizializzazioni
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            ClearListaStatoAgenti();
            await Task.Delay(150);

            // The call returns the search tokens and, through the out parameter, a Regex. Every
            // match of that Regex is stripped from the agent's code and name before they are
            // compared with the tokens.
            var elementiDaFiltrare = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);
            #endregion

            #region Filtro Testuale
            // Every row is made visible first, so each search starts again from all rows and does
            // not narrow the result of the previous search.
            DatiAmministrativiCompleteCollection.ForEach(i => i.IsVisible = true);
            foreach (var cellaListaStato in DatiAmministrativiCompleteCollection)
            {
                // Each token must occur in the stripped, upper-cased code or ragione sociale, and
                // the results are combined with AND. Example: with tokens "12" and "ROSSI", a row
                // with code "A12" and name "ROSSI SRL" stays visible, while code "A13" with the
                // same name is hidden. If there are no tokens, every row stays visible.
                elementiDaFiltrare.ForEach(i => cellaListaStato.IsVisible &= rex.Replace(((Agente)cellaListaStato.DatiAmministrativiAgente.Agente).Codice, "").ToUpper().Contains(i) || rex.Replace(((Agente)cellaListaStato.DatiAmministrativiAgente.Agente).RagioneSociale, "").ToUpper().Contains(i));
            }

            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS the whole filtered set is shown at once.
                ListaStatoAgenti = new ObservableCollection<CellStatoAgentiViewModel>(DatiAmministrativiCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaStatoAgenti.Add(i));
            }

            SetTotali();

            // The panel state follows the visible count. So a search that matches nothing shows
            // the no-items panel, even though the full collection still holds rows.
            StatoPannello = DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Count() > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
            #endregion
        }
        /// <summary>
        /// Makes every row visible again and rebuilds the first page, or the whole list on iOS. The
        /// current sort order is kept, because the full collection is not reordered.
        /// </summary>
        private async void ClearFilter()
        {
            #region Parametri e inizializzazioni
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            TextFilter = string.Empty;
            ClearListaStatoAgenti();
            await Task.Delay(150);
            #endregion

            #region Pulizia dei filtri
            DatiAmministrativiCompleteCollection.ForEach(i => i.IsVisible = true);

            if (Device.RuntimePlatform == "iOS")
            {
                ListaStatoAgenti = new ObservableCollection<CellStatoAgentiViewModel>(DatiAmministrativiCompleteCollection);
            }
            else
            {
                DatiAmministrativiCompleteCollection.Take(_pageSize).ForEach(i => ListaStatoAgenti.Add(i));
            }

            SetTotali();

            StatoPannello = DatiAmministrativiCompleteCollection.Count() > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
            #endregion
        }

        /// <summary>
        /// Encodes the active sort. The absolute value picks the column: 1 code, 2 ragione sociale,
        /// 3 delivered, 4 esposizione, 5 fuori fido, 6 scaduto, 7 da scadere, 8 current-year sales,
        /// 9 previous-year sales. A positive value means ascending. It is 0 until the first load.
        /// </summary>
        private int _tipoOrdinamento;
        public int TipoOrdinamento
        {
            get { return _tipoOrdinamento; }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(() => TipoOrdinamento);
            }
        }
        /// <summary>
        /// Direction shared by all columns. A tap on a new column keeps the current direction; only
        /// a second tap on the same column flips it.
        /// </summary>
        private bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(() => IsOrdinamentoCrescente);
            }
        }

        public Command OrdinamentoAgente { get; private set; }
        public Command OrdinamentoRagioneSociale { get; private set; }
        public Command OrdinamentoConsegnato { get; private set; }
        public Command OrdinamentoEsposizione { get; private set; }
        public Command OrdinamentoFuoriFido { get; private set; }
        public Command OrdinamentoScaduto { get; private set; }
        public Command OrdinamentoDaScadere { get; private set; }
        public Command OrdinamentoVendutoAC { get; private set; }
        public Command OrdinamentoVendutoAP { get; private set; }

        public DateTime DateAnnoCorrente { get; private set; }
        public DateTime DateAnnoPrecedente { get; private set; }
        /// <summary>
        /// Example: after a load TipoOrdinamento is -5 and descending. A tap here sets -1 and keeps
        /// descending; a second tap sets 1 and ascending.
        /// </summary>
        private void OrderByCodiceAgente()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                // Switching to this column keeps the current direction, so the sign is taken from
                // IsOrdinamentoCrescente.
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1; //Ordinamento per codice agente
            }

            if (IsOrdinamentoCrescente)
            {
                // Both branches replace the full collection with a new sorted List and then
                // rebuild the bound list from it. IsVisible flags are kept, because the same cells
                // are reused.
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => ((Agente)i.DatiAmministrativiAgente.Agente).Codice).ToList();
                OrderListaByParametro();
            }
            else
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => ((Agente)i.DatiAmministrativiAgente.Agente).Codice).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Same toggle scheme as OrderByCodiceAgente, using code 2 and the agent's ragione sociale.
        /// </summary>
        private void OrderByDescrizioneAgente()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2; //Ordinamento per ragione sociale agente
            }

            if (IsOrdinamentoCrescente)
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => ((Agente)i.DatiAmministrativiAgente.Agente).RagioneSociale).ToList();
                OrderListaByParametro();
            }
            else
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => ((Agente)i.DatiAmministrativiAgente.Agente).RagioneSociale).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Same toggle scheme, using code 3 and ConsegnatoTotale, the same key the default sort
        /// uses when the delivered columns are shown.
        /// </summary>
        private void OrderByConsegnato()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3; //Ordinamento per consegnato totale
            }

            if (IsOrdinamentoCrescente)
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiAgente.ConsegnatoTotale).ToList();
                OrderListaByParametro();
            }
            else
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiAgente.ConsegnatoTotale).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Same toggle scheme, using code 4 and EsposizioneTotale.
        /// </summary>
        private void OrderByEsposizione()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4; //Ordinamento per esposizione totale
            }

            if (IsOrdinamentoCrescente)
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiAgente.EsposizioneTotale).ToList();
                OrderListaByParametro();
            }
            else
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiAgente.EsposizioneTotale).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Same toggle scheme, using code 5 and FuoriFidoTotale, the default sort key when the
        /// delivered columns are hidden.
        /// </summary>
        private void OrderByFuoriFido()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5; //Ordinamento per fuorifido totale
            }

            if (IsOrdinamentoCrescente)
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiAgente.FuoriFidoTotale).ToList();
                OrderListaByParametro();
            }
            else
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiAgente.FuoriFidoTotale).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Same toggle scheme, using code 6 and ScadutoTotale.
        /// </summary>
        private void OrderByScaduto()
        {
            if (Math.Abs(TipoOrdinamento) == 6)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6; //Ordinamento per scaduto totale
            }

            if (IsOrdinamentoCrescente)
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiAgente.ScadutoTotale).ToList();
                OrderListaByParametro();
            }
            else
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiAgente.ScadutoTotale).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Same toggle scheme, using code 7 and DaScadereTotale.
        /// </summary>
        private void OrderByDaScadere()
        {
            if (Math.Abs(TipoOrdinamento) == 7)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7; //Ordinamento per daScadere totale
            }

            if (IsOrdinamentoCrescente)
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiAgente.DaScadereTotale).ToList();
                OrderListaByParametro();
            }
            else
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiAgente.DaScadereTotale).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Same toggle scheme, using code 8 and FatturatoTotaleAC.
        /// </summary>
        private void OrderByVendutoAnnoCorrente()
        {
            if (Math.Abs(TipoOrdinamento) == 8)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8; //Ordinamento per venduto anno corrente
            }

            if (IsOrdinamentoCrescente)
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiAgente.FatturatoTotaleAC).ToList();
                OrderListaByParametro();
            }
            else
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiAgente.FatturatoTotaleAC).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Same toggle scheme, using code 9 and FatturatoTotaleAP.
        /// </summary>
        private void OrderByVendutoAnnoPrecedente()
        {
            if (Math.Abs(TipoOrdinamento) == 9)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 9 : -9; //Ordinamento per venduto anno precedente
            }

            if (IsOrdinamentoCrescente)
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderBy(i => i.DatiAmministrativiAgente.FatturatoTotaleAP).ToList();
                OrderListaByParametro();
            }
            else
            {
                DatiAmministrativiCompleteCollection = DatiAmministrativiCompleteCollection.OrderByDescending(i => i.DatiAmministrativiAgente.FatturatoTotaleAP).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Rebuilds the bound list after a sort, and reselects the previously selected agent by its
        /// CodiceInterno. It runs as async void, so the calling sort method returns before the list
        /// is refilled. Totals are not recomputed, because sorting does not change which rows are
        /// visible.
        /// </summary>
        private async void OrderListaByParametro()
        {
            // The code is captured before ItemSelezionato is cleared below. The row objects are
            // the same, but their position in the list has changed.
            string codiceSelezionato = ItemSelezionato?.DatiAmministrativiAgente.Agente.CodiceInterno;

            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            ClearListaStatoAgenti();
            await Task.Delay(150);

            if (Device.RuntimePlatform == "iOS")
            {
                // Only visible rows are shown. A selected agent that the current filter hides is
                // not found, and the selection stays null.
                ListaStatoAgenti = new ObservableCollection<CellStatoAgentiViewModel>(DatiAmministrativiCompleteCollection.Where(i => i.IsVisible));

                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    IsRefreshing = true;
                    ItemSelezionato = ListaStatoAgenti.FirstOrDefault(i => i.DatiAmministrativiAgente.Agente.CodiceInterno == codiceSelezionato);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    // The index comes from the full collection, hidden rows included, while the
                    // rows added below are visible rows only. The page count is rounded up to
                    // cover that index. With a page size of 20 and an index of 45, _page becomes
                    // 2, so 60 rows are loaded.
                    int index = DatiAmministrativiCompleteCollection.IndexOf(DatiAmministrativiCompleteCollection.FirstOrDefault(i => i.DatiAmministrativiAgente.Agente.CodiceInterno == codiceSelezionato));
                    // _page is set to the last loaded page, so NextPage triggers at index
                    // (_page + 1) * _pageSize - 5, within the loaded rows.
                    _page = index / _pageSize;

                    DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Take((_page + 1) * _pageSize).ForEach(i => ListaStatoAgenti.Add(i));
                    IsRefreshing = true;
                    // This lookup searches only the rows loaded above. If it finds nothing, the
                    // selection stays null.
                    ItemSelezionato = ListaStatoAgenti.FirstOrDefault(i => i.DatiAmministrativiAgente.Agente.CodiceInterno == codiceSelezionato);
                }
                else
                {
                    // With no prior selection, only the first page of visible rows is loaded.
                    DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaStatoAgenti.Add(i));
                }
            }

            // Same visible-count rule as SearchFilter, so sorting a filtered list with no matches
            // keeps the no-items panel.
            StatoPannello = DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Count() > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        string _totaleAgenti;
        public string TotaleAgenti
        {
            get { return _totaleAgenti; }
            set
            {
                _totaleAgenti = value;
                RaisePropertyChanged(() => TotaleAgenti);
            }
        }
        string _totaleConsegnato;
        public string TotaleConsegnato
        {
            get { return _totaleConsegnato; }
            set
            {
                _totaleConsegnato = value;
                RaisePropertyChanged(() => TotaleConsegnato);
            }
        }
        string _totaleEsposizione;
        public string TotaleEsposizione
        {
            get { return _totaleEsposizione; }
            set
            {
                _totaleEsposizione = value;
                RaisePropertyChanged(() => TotaleEsposizione);
            }
        }
        string _totaleFido;
        public string TotaleFido
        {
            get { return _totaleFido; }
            set
            {
                _totaleFido = value;
                RaisePropertyChanged(() => TotaleFido);
            }
        }
        string _totaleScaduto;
        public string TotaleScaduto
        {
            get { return _totaleScaduto; }
            set
            {
                _totaleScaduto = value;
                RaisePropertyChanged(() => TotaleScaduto);
            }
        }
        string _totaleDaScadere;
        public string TotaleDaScadere
        {
            get { return _totaleDaScadere; }
            set
            {
                _totaleDaScadere = value;
                RaisePropertyChanged(() => TotaleDaScadere);
            }
        }
        string _totaleAnnoCorrente;
        public string TotaleAnnoCorrente
        {
            get { return _totaleAnnoCorrente; }
            set
            {
                _totaleAnnoCorrente = value;
                RaisePropertyChanged(() => TotaleAnnoCorrente);
            }
        }
        string _totaleAnnoPassato;
        public string TotaleAnnoPassato
        {
            get { return _totaleAnnoPassato; }
            set
            {
                _totaleAnnoPassato = value;
                RaisePropertyChanged(() => TotaleAnnoPassato);
            }
        }

        /// <summary>
        /// Recomputes the footer texts from the visible rows of the full collection. Each sum is
        /// formatted with "##,0", which groups thousands using the current culture and shows 0
        /// instead of an empty string. Example: 1234567.8 becomes "1,234,568" in an English
        /// culture.
        /// </summary>
        private void SetTotali()
        {
            var numero = DatiAmministrativiCompleteCollection.Count(i => i.IsVisible);
            // The singular label is used only when exactly one agent is visible; zero uses the
            // plural.
            TotaleAgenti = numero.ToString("##,0") + " " + TranslateHelper.GetLabel(numero == 1 ? "ListaStatoAgenti.agente" : "ListaStatoAgenti.agenti");
            // The footer sums the *Calcolabile values, while the column sorts use the *Totale
            // values. So a sort key and its footer total are different properties.
            TotaleConsegnato = DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiAgente.ConsegnatoCalcolabile).ToString("##,0");
            TotaleEsposizione = DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiAgente.EsposizioneCalcolabile).ToString("##,0");
            TotaleFido = DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiAgente.FuoriFidoCalcolabile).ToString("##,0");
            TotaleDaScadere = DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiAgente.DaScadereCalcolabile).ToString("##,0");
            TotaleScaduto = DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiAgente.ScadutoCalcolabile).ToString("##,0");
            // The sales totals use FatturatoTotaleAC and FatturatoTotaleAP directly, the same
            // properties the sales sorts use.
            TotaleAnnoCorrente = DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiAgente.FatturatoTotaleAC).ToString("##,0");
            TotaleAnnoPassato = DatiAmministrativiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.DatiAmministrativiAgente.FatturatoTotaleAP).ToString("##,0");
        }
#endregion

        /// <summary>
        /// Empties the lists, including the caller's agent list, and sets the list properties to
        /// null, which notifies the view. The commands are then set to null; their setters do not
        /// raise change notifications. The object should not be used again afterwards, because the
        /// methods use the lists without null checks.
        /// </summary>
        public void Dispose()
        {
            // The guard repeats the null check that Clear_agentiSelezionati already makes.
            if (_agentiSelezionati != null) Clear_agentiSelezionati();
            if (DatiAmministrativiCompleteCollection != null) { ClearDatiAmministrativiCompleteCollection(); DatiAmministrativiCompleteCollection = null; }
            if (ListaStatoAgenti != null) { ClearListaStatoAgenti(); ListaStatoAgenti = null; }
            NextPageCommand = null;
            Search = null;
            Clear = null;
            OrdinamentoAgente = null;
            OrdinamentoRagioneSociale = null;
            OrdinamentoConsegnato = null;
            OrdinamentoEsposizione = null;
            OrdinamentoFuoriFido = null;
            OrdinamentoScaduto = null;
            OrdinamentoDaScadere = null;
            OrdinamentoVendutoAC = null;
            OrdinamentoVendutoAP = null;
        }
        /// <summary>
        /// Clears the caller's list in place, since the constructor stores the reference it was
        /// given rather than a copy.
        /// </summary>
        private void Clear_agentiSelezionati()
        {
            if (_agentiSelezionati != null)
            {
                _agentiSelezionati.Clear();
            }
        }
        /// <summary>
        /// Null-safe, because Dispose sets the property to null and later calls may still arrive.
        /// </summary>
        private void ClearDatiAmministrativiCompleteCollection()
        {
            if (DatiAmministrativiCompleteCollection != null)
            {
                DatiAmministrativiCompleteCollection.Clear();
            }
        }
        /// <summary>
        /// Null-safe for the same reason. Clearing raises a collection reset on the bound list.
        /// </summary>
        private void ClearListaStatoAgenti()
        {
            if (ListaStatoAgenti != null)
            {
                ListaStatoAgenti.Clear();
            }
        }
    }
}

/*
 * Backs a list screen of order rows. LoadArticoli fetches an order header's rows, wraps each in a
 * cell view model and keeps them all in a master list. The bound ObservableCollection shows either
 * every cell at once on iOS or pages of 30 appended as the user scrolls elsewhere. Search and
 * clear change each cell's IsVisible flag in the master list, and eight sort commands reorder it;
 * both then rebuild the bound list with the same steps: loading popup, Caricamento state, page and
 * selection reset, a 150 ms wait for the UI, refill, final panel state. Footer totals are
 * recomputed from visible cells after loading and filtering, and Dispose empties both lists and
 * drops every command.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.NonInoltrati
{
    public class ListaArticoliNonInoltratiViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Contiene la lista completa degli articoli non ancora inseriti nel documento
        /// </summary>
        public List<CellArticoliNonInoltratiViewModel> ArticoliNonInoltratiCompleteCollection = new List<CellArticoliNonInoltratiViewModel>();

        #region Variabili interne private

        /// <summary>
        /// Set to true just before a cell is reselected after a sort; it is a plain field and
        /// raises no change notification.
        /// </summary>
        public bool IsRefreshing;

        /// <summary>
        /// Number of cells appended to the bound list per page off iOS; NextPage's trigger
        /// threshold and the reselection paging in OrderListaByParametro are both computed from it.
        /// </summary>
        private readonly int _pageSize = 30;

        /// <summary>
        /// Backing field of ItemSelezionato, compared by reference in the setter.
        /// </summary>
        private CellArticoliNonInoltratiViewModel _itemSelezionato;

        /// <summary>
        /// Zero-based index of the last page appended to the bound list; every rebuild resets it to
        /// 0, NextPage advances it by one, and the sort reselection may set it higher.
        /// </summary>
        private int _page;

        /// <summary>
        /// Copy of the loaded header's IDElaborazione, written by LoadArticoli and not read
        /// anywhere in this class.
        /// </summary>
        public int RiferimentoDocumentoSelezionato;

        #endregion

        /// <summary>
        /// Commands are created once here and only set to null again by Dispose.
        /// </summary>
        public ListaArticoliNonInoltratiViewModel()
        {

            #region Comandi ricerca/ricarica lista

            Search = new Command(SearchFilter);

            Clear = new Command(ClearFilter);

            #endregion Comandi ricerca/ricarica lista

            #region Comandi ordinamenti

            OrdinamentoArticolo = new Command(OrderByDescrizioneArticolo);

            OrdinamentoNumeroRiga = new Command(OrderByIdRiga);

            OrdinamentoQuantita = new Command(OrderByQuantita);

            OrdinamentoUM = new Command(OrderByUnitaMisura);

            OrdinamentoLordo = new Command(OrderByLordo);

            OrdinamentoSconti = new Command(OrderBySconti);

            OrdinamentoNetto = new Command(OrderByNetto);

            OrdinamentoTotale = new Command(OrderByTotale);

            #endregion Comandi ordinamenti

            // NextPageCommand is only created off iOS, because on iOS the bound list receives the
            // whole list at once; there the property stays null.
            if (Device.RuntimePlatform != Device.iOS)
            {
                NextPageCommand = new Command<CellArticoliNonInoltratiViewModel>(NextPage);
            }
        }

        #region Proprietà Bindabili

        /// <summary>
        /// Comando di per lo scorrimento della lista
        /// </summary>
        public Command<CellArticoliNonInoltratiViewModel> NextPageCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Lista articoli non ancora inseriti nel documneto, utilizzata dalla view per il binding
        /// </summary>
        private ObservableCollection<CellArticoliNonInoltratiViewModel> _listaArticoliNonInoltrati = new ObservableCollection<CellArticoliNonInoltratiViewModel>();
        /// <summary>
        /// Two fill styles use this collection: on iOS the whole instance is replaced, which goes
        /// through this setter and raises PropertyChanged; elsewhere the same instance is cleared
        /// and appended to, relying on ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<CellArticoliNonInoltratiViewModel> ListaArticoliNonInoltrati
        {
            get { return _listaArticoliNonInoltrati; }
            set
            {
                _listaArticoliNonInoltrati = value;
                RaisePropertyChanged(() => ListaArticoliNonInoltrati);
            }
        }

        /// <summary>
        /// Item selezionato all'interno della ListView, di cui effettuare il selectionchanged
        /// </summary>
        public CellArticoliNonInoltratiViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                // Assigning the reference already held raises nothing, which is why the sort sets
                // null first and then the found cell, so the view is notified even when the same
                // cell is reselected.
                if (_itemSelezionato != value)
                {
                    _itemSelezionato = value;
                    RaisePropertyChanged(() => ItemSelezionato);
                }
            }
        }

        /// <summary>
        /// Each rebuild sets Caricamento first and ends with Visualizzazione or NessunElemento
        /// depending on whether there are cells to show.
        /// </summary>
        private StatePanel _statoPannello;
        /// <summary>
        /// questa property di stato gestisce quale widget (pannello) mostrare, se la lista o l'nessacgio di ricarica lista vuota.
        /// </summary>
        public StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged(() => StatoPannello);
            }
        }

        /// <summary>
        /// Carica la lista degli articoli in base al testata ordine
        /// </summary>
        /// <param name="testataOrdine"></param>
        public async void LoadArticoli(TestataOrdine testataOrdine)
        {

            // The method is async void: the caller can't await it and gets control back at the
            // first await, with the popup open and both lists empty.
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            // Paging, selection, filter text and both lists are reset so nothing from a previous
            // order survives; old filter flags lived on the discarded cells.
            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearArticoliNonInoltratiCompleteCollection();
            ClearListaArticoliNonInoltrati();
            // Yields for 150 ms so the popup and loading state can be drawn before the synchronous
            // data calls below.
            await Task.Delay(150);

            // testataOrdine must not be null; this is its first dereference, after the lists have
            // already been cleared.
            RiferimentoDocumentoSelezionato = testataOrdine.IDElaborazione;

            //Recupera tutti i PV per i quali l'utente è abilitato
            var listaPV = GestioneLogistica.GetListaPVVisibili(Ambiente.ambienteCorrente).Select(i => i.Codice).ToList();

            // calcolo variabilie inizializzazione ordinamenti
            var lista = GestioneDocumento.GetRighe
            (
                Ambiente.ambienteCorrente,
                false,
                testataOrdine.IDElaborazione,
                testataOrdine.ProgressivoElaborazione,
                null,
                0,
                false,
                listaPV,
                false,
                0,
                true // VISUALIZZARE SOLO QUELLE ORDINE TUTTE LE RIGHE
            )
            .OrderBy(i => i.IdRiga)
            .ToList();

            // inizializzazione deiITEMS per le liste dei documenti
            TipoOrdinamento = 2;
            // The rows were just ordered by IdRiga ascending, so the sort state is set to code 2
            // with positive sign to match; the first tap on the row-number header after a load
            // therefore flips to descending.
            IsOrdinamentoCrescente = true;
            // Each row goes through GetCellaArticolo, which may issue one extra GetRighe call per
            // size- or colour-managed article.
            lista.ForEach(i => ArticoliNonInoltratiCompleteCollection.Add(GetCellaArticolo(i, testataOrdine)));

            // iOS binds every cell at once; other platforms bind only the first 30 and rely on
            // NextPage for the rest.
            if (Device.RuntimePlatform == Device.iOS)
                ListaArticoliNonInoltrati = new ObservableCollection<CellArticoliNonInoltratiViewModel>(ArticoliNonInoltratiCompleteCollection);
            else
                ArticoliNonInoltratiCompleteCollection.Take(_pageSize).ForEach(i => ListaArticoliNonInoltrati.Add(i));

            // Totals are computed over the master list, so they cover the whole order and not just
            // the first page.
            SetTotali();
            StatoPannello = ArticoliNonInoltratiCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Questo metodo restituisce una cella creata al volo con tutti i dati necessari
        /// </summary>
        /// <param name="rigaOrdine"></param>
        /// <param name="testataOrdine"></param>
        /// <returns></returns>
        private CellArticoliNonInoltratiViewModel GetCellaArticolo(RigaOrdine rigaOrdine, TestataOrdine testataOrdine)
        {
            // Sub-rows are fetched only when the article is managed by size or colour and the
            // per-size/colour pricing parameter is on; otherwise listaRigheTagliaColore is left as
            // the row already had it.
            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori) //modifica per gestione prezzi per taglia/colore in ordine
            {
                // Unlike the call in LoadArticoli, this one passes the header's definitive flag
                // and definitive key, the row's own IdRiga and no point-of-sale list, narrowing
                // the result to this row's sub-rows.
                if (Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
                    rigaOrdine.listaRigheTagliaColore = GestioneDocumento.GetRighe
                            (
                                Ambiente.ambienteCorrente,
                                testataOrdine.IsDefinitivoOProvvisorio,
                                testataOrdine.IDElaborazione,
                                testataOrdine.ProgressivoElaborazione,
                                testataOrdine.PkDocDefinitivo,
                                0,
                                false,
                                null,
                                true,
                                rigaOrdine.IdRiga,
                                true
                            );
            }

            var cella = new CellArticoliNonInoltratiViewModel(rigaOrdine);
            // The command closes over this cell, so tapping an image selects exactly the cell it
            // belongs to before the media popup opens.
            cella.ShowImgArticolo = new Command(() =>
            {
                ItemSelezionato = cella;
                PopUpManager.OpenFileMultimedialePopUp(cella.RigaOrdine.art, 700, 500);
            });

            return cella;
        }

        /// <summary>
        /// Questo comando viene lanciato dalla view quello scorrersi in basso nella lista. 
        /// Si occupa di caricare un'altra parte di lista, in base all'elemento della ListView (cellLista) nel Binding è stato passato.
        /// </summary>
        /// <param name="cellLista"></param>
        private async void NextPage(CellArticoliNonInoltratiViewModel cellLista)
        {
            // Loading starts when the view reports the cell five places before the end of what is
            // loaded: with 30 per page, index 25 loads page 1 (visible cells 30 to 59), then index
            // 55 loads page 2. Only an exact match triggers, so any other appearing cell does
            // nothing.
            if (ListaArticoliNonInoltrati.IndexOf(cellLista) == ((_page + 1) * _pageSize) - 5)
            {
                // _page advances before the wait, so a repeat call for the same cell during the
                // delay no longer matches the threshold and can't append the page twice.
                _page++;
                await Task.Delay(150);
                // Pages are cut from visible cells only, so after a search the paging walks the
                // filtered sequence; a short last page adds fewer cells and past the end nothing
                // is added.
                ArticoliNonInoltratiCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => ListaArticoliNonInoltrati.Add(i));
            }
        }

        /// <summary>
        /// Questo comando può essere utilizzato per ripulire la lista completa e la lista visiblie del ViewModel
        /// </summary>
        public void ClearArticoli()
        {
            // Clears data only: StatoPannello, the totals, _page and the sort state are left as
            // they were.
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearArticoliNonInoltratiCompleteCollection();
            ClearListaArticoliNonInoltrati();
        }

        /// <summary>
        /// Questo comando rimette a null  l'item selezionato
        /// </summary>
        public void ResetSelezionato()
        {
            ItemSelezionato = null;
        }

        #endregion

        #region Ricerca

        /// <summary>
        /// Lancia la ricerca dentro la lista.
        /// </summary>
        public Command Search
        {
            get;
            private set;
        }

        /// <summary>
        /// Lancia il reset della lista.
        /// </summary>
        public Command Clear
        {
            get;
            private set;
        }

        /// <summary>
        /// Only stored and notified here; no method in this class reads it.
        /// </summary>
        private bool _isVisibileFiltro;
        /// <summary>
        /// Setta la variabile che contiene la visibibilità del calendarioquando viene
        /// premuto il bottone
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

        /// <summary>
        /// Read only by SearchFilter; LoadArticoli, ClearArticoli and ClearFilter reset it to
        /// empty.
        /// </summary>
        private string _textFilter;
        /// <summary>
        /// Filtro  di ricerca
        /// </summary>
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
        /// Questo comando viene attivato dalla ActualView quando viene premuto il bottone di ricerca.
        /// Recupera il testo contenuto in Textfilter e ricerca dentro la ListaArticoliOriginale.
        /// Se presenti aggiunge i risultati nella lista dei trovati
        /// </summary>
        private async void SearchFilter()
        {
            //solo lettere e numeri
            Regex rex;
            // Unlike LoadArticoli, only the bound list is cleared here; the master list and its
            // cells are kept and only their IsVisible flags change.
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            ClearListaArticoliNonInoltrati();
            await Task.Delay(150);

            // Splits the filter text into words and also returns, through the out parameter, the
            // regex whose matches are stripped from code and description before comparing.
            var listaParole = GestioneUtility.GetSplitFilterStandard(TextFilter, out rex);

            // Every cell starts visible again so a new search never narrows the previous search's
            // result.
            ArticoliNonInoltratiCompleteCollection.ForEach(i => i.IsVisible = true);

            // Each word is ANDed into IsVisible, so a cell stays visible only if every word
            // appears in its stripped, upper-cased code or description. With words A and B, a cell
            // whose code contains A and whose description contains B stays visible, while one
            // containing only A is hidden; with no words every cell stays visible.
            foreach (CellArticoliNonInoltratiViewModel cellLista in ArticoliNonInoltratiCompleteCollection)
            {
                //concatena i parametri di ricerca
                listaParole.ForEach(i => cellLista.IsVisible = cellLista.IsVisible &= (rex.Replace(cellLista.RigaOrdine.art.Codice, "").ToUpper().Contains(i) || rex.Replace(cellLista.RigaOrdine.art.Descrizione, "").ToUpper().Contains(i)));
            }

            // iOS replaces the list with all matches; elsewhere only the first 30 matches are
            // added and NextPage pages through the rest.
            if (Device.RuntimePlatform == Device.iOS)
                ListaArticoliNonInoltrati = new ObservableCollection<CellArticoliNonInoltratiViewModel>(ArticoliNonInoltratiCompleteCollection.Where(i => i.IsVisible));
            else
                ArticoliNonInoltratiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaArticoliNonInoltrati.Add(i));

            // Totals follow the filter and sum only the matching cells.
            SetTotali();
            StatoPannello = ArticoliNonInoltratiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Questo metodo pulisce i dati dell'ultimo fitro inserito dall'utente,
        /// rimettendo indietro tutte le righe visilibili
        /// </summary>
        private async void ClearFilter()
        {

            // Reverses SearchFilter without reloading: the master list's cells keep their current
            // order and are only made visible again, so the active sort survives.
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearListaArticoliNonInoltrati();
            await Task.Delay(150);

            ArticoliNonInoltratiCompleteCollection.ForEach(i => i.IsVisible = true);

            if (Device.RuntimePlatform == Device.iOS)
                ListaArticoliNonInoltrati = new ObservableCollection<CellArticoliNonInoltratiViewModel>(ArticoliNonInoltratiCompleteCollection);
            else
                ArticoliNonInoltratiCompleteCollection.Take(_pageSize).ForEach(i => ListaArticoliNonInoltrati.Add(i));

            SetTotali();
            StatoPannello = ArticoliNonInoltratiCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }
        #endregion

        #region Ordinamenti

        /// <summary>
        /// Questa variabile identifica il tipo di ordinamento effettuato dall'ultima a quella corrente
        /// </summary>
        private int _tipoOrdinamento;
        /// <summary>
        /// Holds the active sort column as 1 to 8 (description, row number, quantity, unit, gross,
        /// discounts, net, total) with the sign giving the direction: positive ascending, negative
        /// descending, 0 before any load.
        /// </summary>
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
        /// Se true l'ordinamento corrente è crescente, false l'ordinamento è decrescente
        /// </summary>
        private bool _isOrdinamentoCrescente;
        /// <summary>
        /// Kept in step with the sign of TipoOrdinamento by the Order methods, and carried over
        /// unchanged when a different column is chosen.
        /// </summary>
        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(() => IsOrdinamentoCrescente);
            }
        }

        /// <summary>
        /// Each of the eight commands below runs one OrderBy method; they differ only in column
        /// code and sort key.
        /// </summary>
        public Command OrdinamentoArticolo
        {
            get;
            private set;
        }

        public Command OrdinamentoNumeroRiga
        {
            get;
            private set;
        }

        public Command OrdinamentoQuantita
        {
            get;
            private set;
        }

        public Command OrdinamentoUM
        {
            get;
            private set;
        }

        public Command OrdinamentoLordo
        {
            get;
            private set;
        }

        public Command OrdinamentoSconti
        {
            get;
            private set;
        }

        public Command OrdinamentoNetto
        {
            get;
            private set;
        }

        public Command OrdinamentoTotale
        {
            get;
            private set;
        }

        /// <summary>
        /// Every Order method toggles the same way: tapping the active column flips both sign and
        /// direction, tapping another keeps the current direction. After LoadArticoli (2,
        /// ascending), a tap here gives 1 ascending, a second tap -1 descending, then a tap on
        /// quantity gives -3, still descending.
        /// </summary>
        private void OrderByDescrizioneArticolo()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento = TipoOrdinamento * -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;


            if (IsOrdinamentoCrescente)
            {
                // ToList builds a new List, so the public field now refers to a different object
                // than before; ties keep their previous relative order because LINQ's OrderBy is
                // stable.
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.art.Descrizione).ToList();
                // OrderListaByParametro is async void and isn't awaited, so this method returns
                // while the bound list is still being rebuilt.
                OrderListaByParametro();
            }
            else
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.art.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Row-number sort, code 2; since a load starts in this order, its first tap after
        /// LoadArticoli goes straight to descending.
        /// </summary>
        private void OrderByIdRiga()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento = TipoOrdinamento * -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;

            if (IsOrdinamentoCrescente)
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.IdRiga).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.IdRiga).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Quantity sort, code 3, keyed on QuantitaImputata.
        /// </summary>
        private void OrderByQuantita()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento = TipoOrdinamento * -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;


            if (IsOrdinamentoCrescente)
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.QuantitaImputata).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.QuantitaImputata).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Unit sort, code 4, keyed on the article's UM.
        /// </summary>
        private void OrderByUnitaMisura()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento = TipoOrdinamento * -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;


            if (IsOrdinamentoCrescente)
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.art.UM).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.art.UM).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Gross sort, code 5, keyed on PrezzoInValuta, the same value SetTotali sums into
        /// TotaleLordo.
        /// </summary>
        private void OrderByLordo()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento = TipoOrdinamento * -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;


            if (IsOrdinamentoCrescente)
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.PrezzaturaImputata.PrezzoInValuta).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.PrezzaturaImputata.PrezzoInValuta).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Discount sort, code 6; the key is the discount grid as a string, so it follows text
        /// order rather than numeric order, as with "10" sorting before "5".
        /// </summary>
        private void OrderBySconti()
        {
            if (Math.Abs(TipoOrdinamento) == 6)
            {
                TipoOrdinamento = TipoOrdinamento * -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6;


            if (IsOrdinamentoCrescente)
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.GrigliaScontiAsString).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.GrigliaScontiAsString).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Net sort, code 7, on the same net value SetTotali sums into TotaleNetto.
        /// </summary>
        private void OrderByNetto()
        {
            if (Math.Abs(TipoOrdinamento) == 7)
            {
                TipoOrdinamento = TipoOrdinamento * -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7;


            if (IsOrdinamentoCrescente)
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Total sort, code 8, keyed on the cell's own Totale rather than on a RigaOrdine field.
        /// </summary>
        private void OrderByTotale()
        {
            if (Math.Abs(TipoOrdinamento) == 8)
            {
                TipoOrdinamento = TipoOrdinamento * -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8;


            if (IsOrdinamentoCrescente)
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderBy(i => i.Totale).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliNonInoltratiCompleteCollection = ArticoliNonInoltratiCompleteCollection.OrderByDescending(i => i.Totale).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// metodo che gestisce la completa operazine di ordinameto e applicazione dello stesso ordinamento alla lista della UI
        /// </summary>
        private async void OrderListaByParametro()
        {
            // recupero del codice se è selezionato l'elemnto prima di aggiornare la lista
            int codiceSelezionato = ItemSelezionato?.RigaOrdine.IdRiga ?? -1;

            // With the selected row's IdRiga saved (-1 when nothing is selected), the usual reset
            // runs; totals are not recomputed because sorting doesn't change which cells are
            // visible.
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            ClearListaArticoliNonInoltrati();

            // essenziale ritardare un po per dare il tempo di aggiornare la UI
            await Task.Delay(150);

            // iOS rebuilds the whole visible list and reselects by IdRiga; if that row is now
            // hidden, FirstOrDefault gives null and nothing stays selected.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaArticoliNonInoltrati = new ObservableCollection<CellArticoliNonInoltratiViewModel>(ArticoliNonInoltratiCompleteCollection.Where(i => i.IsVisible));

                // refresh
                if (codiceSelezionato != -1)
                {
                    // The flag is raised before the selection is restored.
                    IsRefreshing = true;
                    ItemSelezionato = ListaArticoliNonInoltrati.FirstOrDefault(i => i.RigaOrdine.IdRiga == codiceSelezionato);
                }
            }
            else if (codiceSelezionato != -1)
            {
                // Off iOS, the selected row must be inside the rebuilt pages for it to be
                // reselected. The page count comes from the row's position after sorting. For
                // example, index 47 gives _page 47 / 30 = 1, so the first 60 visible cells are
                // added.
                int indiceCODICE_SELEZIONATO = ArticoliNonInoltratiCompleteCollection.IndexOf(ArticoliNonInoltratiCompleteCollection.FirstOrDefault(i => i.RigaOrdine.IdRiga == codiceSelezionato));
                // The index is taken in the full master list, hidden cells included. If no cell
                // has the saved IdRiga, FirstOrDefault gives null, IndexOf returns -1 and -1 / 30
                // truncates to 0, so a single page is loaded.
                _page = indiceCODICE_SELEZIONATO / _pageSize;
                // _page is left at the reselection page, so NextPage's threshold continues from
                // the end of what was just added.
                ArticoliNonInoltratiCompleteCollection.Where(i => i.IsVisible).Take((_page + 1) * _pageSize).ForEach(i => ListaArticoliNonInoltrati.Add(i));

                // refresh
                IsRefreshing = true;
                ItemSelezionato = ListaArticoliNonInoltrati.FirstOrDefault(i => i.RigaOrdine.IdRiga == codiceSelezionato);
            }
            else
                ArticoliNonInoltratiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaArticoliNonInoltrati.Add(i));

            StatoPannello = ArticoliNonInoltratiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Totali Footer

        /// <summary>
        /// Footer values are kept as preformatted strings and are written only by SetTotali.
        /// </summary>
        private string _totaleArticoli;
        public string TotaleArticoli
        {
            get { return _totaleArticoli; }
            set
            {
                _totaleArticoli = value;
                RaisePropertyChanged(() => TotaleArticoli);
            }
        }

        private string _totaleLordo;
        public string TotaleLordo
        {
            get { return _totaleLordo; }
            set
            {
                _totaleLordo = value;
                RaisePropertyChanged(() => TotaleLordo);
            }
        }

        private string _totaleNetto;
        public string TotaleNetto
        {
            get { return _totaleNetto; }
            set
            {
                _totaleNetto = value;
                RaisePropertyChanged(() => TotaleNetto);
            }
        }

        private string _totaleRighe;
        public string TotaleRighe
        {
            get { return _totaleRighe; }
            set
            {
                _totaleRighe = value;
                RaisePropertyChanged(() => TotaleRighe);
            }
        }

        /// <summary>
        /// Setta i totali della pagina
        /// </summary>
        private void SetTotali()
        {
            // Every total covers visible cells in the master list, not the bound page, so it
            // reflects the whole current filter.
            var numeroArticoliCorrenti = ArticoliNonInoltratiCompleteCollection.Count(i => i.IsVisible);

            // The singular label is used only for exactly one cell, so zero takes the plural;
            // "##,0" adds the current culture's group separators, turning 1234 into "1,234" under
            // an English culture.
            TotaleArticoli = numeroArticoliCorrenti == 1
                                ? numeroArticoliCorrenti.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliNonInoltrati.articolo")
                                : numeroArticoliCorrenti.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliNonInoltrati.articoli");

            // "##,0.00" always prints two decimals and at least one integer digit, so 0 gives
            // "0.00" and 1234.5 gives "1,234.50" under an English culture.
            TotaleLordo = ArticoliNonInoltratiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaOrdine.PrezzaturaImputata.PrezzoInValuta).ToString("##,0.00");
            TotaleNetto = ArticoliNonInoltratiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString("##,0.00");
            TotaleRighe = ArticoliNonInoltratiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.Totale).ToString("##,0.00");
        }

        #endregion

        /// <summary>
        /// Metodo per la distruzione del ViewModel
        /// </summary>
        public void Dispose()
        {
            // After this, LoadArticoli and the command methods would meet null lists and commands,
            // so the instance must not be reused.
            ItemSelezionato = null;
            NextPageCommand = null;
            Search = null;
            Clear = null;
            OrdinamentoArticolo = null;
            OrdinamentoNumeroRiga = null;
            OrdinamentoQuantita = null;
            OrdinamentoUM = null;
            OrdinamentoLordo = null;
            OrdinamentoSconti = null;
            OrdinamentoNetto = null;
            OrdinamentoTotale = null;

            if (ArticoliNonInoltratiCompleteCollection != null)
            {
                // The master list is emptied before the field is nulled, so its cells are released
                // even if something else still holds that List object.
                ClearArticoliNonInoltratiCompleteCollection();
                ArticoliNonInoltratiCompleteCollection = null;
            }

            if (ListaArticoliNonInoltrati != null)
            {
                ClearListaArticoliNonInoltrati();
                // Setting the bound list to null goes through the setter, so the view is notified
                // it no longer has a list.
                ListaArticoliNonInoltrati = null;
            }
        }

        /// <summary>
        /// Questo medoto effettua il clean dello ViewModel dentro _articoliNonInoltratiCompleteCollection
        /// Con questo metodo si rendono eleggibili alla garbage collection tutte le celle con tutti i binding contenuti al loro interno.
        /// Previene memory leak. Da non usare se la lista viene ancora utilizzata all esterno della classe
        /// </summary>
        private void ClearArticoliNonInoltratiCompleteCollection()
        {
            // The null guard is needed because Dispose sets the field to null; Clear empties the
            // list in place, so anyone holding the same List instance sees it empty too.
            if (ArticoliNonInoltratiCompleteCollection != null)
            {
                ArticoliNonInoltratiCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// Questo medoto effettua il clean dello ViewModel dentro _listaArticoliNonInoltrati.
        /// Con questo metodo si rendono eleggibili alla garbage collection tutte le celle con tutti i binding contenuti al loro interno.
        /// Previene memory leak. Da non usare se la lista viene ancora utilizzata all esterno della classe
        /// </summary>
        private void ClearListaArticoliNonInoltrati()
        {
            // The null guard covers the state after Dispose; Clear on the ObservableCollection
            // raises a reset notification, so the bound view empties in place.
            if (ListaArticoliNonInoltrati != null)
            {
                ListaArticoliNonInoltrati.Clear();
            }
        }
    }
}

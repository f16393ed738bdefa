/*
 * Backs a list screen of the article rows of one document. It loads the rows through the business
 * layer, wraps each in a cell view model, and exposes a bound subset of those cells for display.
 * Every cell lives in ArticoliInoltratiCompleteCollection: search sets each cell's IsVisible, and
 * the sort commands reorder that master list, after which ListaArticoliInoltrati is rebuilt from
 * the visible cells in master order. On iOS the whole visible set is bound at once, while
 * elsewhere pages of 30 are bound and NextPageCommand appends more as the user scrolls.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BLL = Login.BraneLio.BLL;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.ResiInoltrati
{
    /// <summary>
    /// Must not be reused after Dispose: the master list becomes null there, and LoadArticoli would
    /// then fail on its first Add.
    /// </summary>
    public class ListaArticoliResiInoltratiViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Cell last chosen by tapping its image; every rebuild of the list resets it to null so no
        /// stale selection survives.
        /// </summary>
        private CellArticoloResiInoltratiViewModel _itemSelezionato;
        /// <summary>
        /// Zero-based index of the last page appended to the bound list; each rebuild resets it to
        /// 0 and NextPage increments it.
        /// </summary>
        private int _page;
        /// <summary>
        /// Master list of all cells of the loaded document, hidden ones included. Sorting replaces
        /// this instance, so keep no other reference to it expecting it to stay current.
        /// </summary>
        public List<CellArticoloResiInoltratiViewModel> ArticoliInoltratiCompleteCollection = new List<CellArticoloResiInoltratiViewModel>();
        private readonly int _pageSize = 30;
        public ChiaveDocumento RiferimentoDocumentoSelezionato;
        /// <summary>
        /// Subset actually bound to the view: on iOS every visible cell, elsewhere only the pages
        /// appended so far.
        /// </summary>
        private ObservableCollection<CellArticoloResiInoltratiViewModel> _listaArticoliInoltrati = new ObservableCollection<CellArticoloResiInoltratiViewModel>();

        public ListaArticoliResiInoltratiViewModel()
        {
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);
            OrdinamentoArticolo = new Command(OrderByDescrizioneArticolo);
            OrdinamentoRiga = new Command(OrderByIdRiga);
            OrdinamentoReso = new Command(OrderByReso);
            OrdinamentoQuantita = new Command(OrderByQuantita);
            OrdinamentoUM = new Command(OrderByUnitaMisura);

            // On iOS the full visible list is bound directly, so the paging command is left null
            // there and no incremental load ever happens.
            if (Device.RuntimePlatform != Device.iOS)
            {
                NextPageCommand = new Command<CellArticoloResiInoltratiViewModel>(NextPage);
            }
        }

        public ObservableCollection<CellArticoloResiInoltratiViewModel> ListaArticoliInoltrati
        {
            get => _listaArticoliInoltrati;
            set
            {
                // Replacing the instance (the iOS path) raises one change notification, whereas
                // the other platforms mutate the existing collection item by item.
                _listaArticoliInoltrati = value;
                RaisePropertyChanged(nameof(ListaArticoliInoltrati));
            }
        }

        public CellArticoloResiInoltratiViewModel ItemSelezionato
        {
            get => _itemSelezionato;
            set
            {
                // Assigning the same cell again raises no notification.
                if (_itemSelezionato != value)
                {
                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));
                }
            }
        }

        public Command<CellArticoloResiInoltratiViewModel> NextPageCommand { get; private set; }

        private StatePanel _statoPannello;

        public StatePanel StatoPannello
        {
            get => _statoPannello;
            set
            {
                _statoPannello = value;
                RaisePropertyChanged(nameof(StatoPannello));
            }
        }

        /// <summary>
        /// Full reload for a new document: resets paging, selection, filter text and both lists,
        /// then rebuilds the cells from scratch.
        /// </summary>
        public async void LoadArticoli(TestataOrdine testataOrdine)
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearArticoliInoltratiCompleteCollection();
            ClearListaArticoliInoltrati();
            // The await hands control back so the loading popup, panel state and cleared list can
            // be processed before the blocking data calls that follow run synchronously.
            await System.Threading.Tasks.Task.Delay(150);

            // Salvo in locale il documento selezionato
            RiferimentoDocumentoSelezionato = testataOrdine.PkDocDefinitivo;

            // Only the codes of the visible points of sale are kept and passed to the row query.
            List<CoppiaValori> listaCoppiePuntoVendita = BLL.GestioneLogistica.GetListaPVVisibili(Ambiente.ambienteCorrente);
            List<string> listaPuntiVenditaVisibili = listaCoppiePuntoVendita.Select(i => i.Codice).ToList();

            // Rows arrive sorted by IdRiga, which is why the sort state below is set to the row
            // column.
            List<RigaOrdine> righeOrdine = BLL.GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, 
                                                                          testataOrdine.IsDefinitivoOProvvisorio, 
                                                                          testataOrdine.IDElaborazione, 
                                                                          testataOrdine.ProgressivoElaborazione, 
                                                                          testataOrdine.PkDocDefinitivo, 
                                                                          0, 
                                                                          false, 
                                                                          listaPuntiVenditaVisibili, 
                                                                          false, 
                                                                          0, 
                                                                          Ambiente.ambienteCorrente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS, 
                                                                          null, 
                                                                          null, 
                                                                          true).OrderBy(i => i.IdRiga).ToList();

            // Code 2 with ascending direction matches the IdRiga order just applied, so the first
            // tap on the row column flips to descending (-2) instead of re-sorting ascending.
            TipoOrdinamento = 2;
            IsOrdinamentoCrescente = true;

            // The line reader leaves the additional descriptions unloaded; each cell joins them into its notes, as the unsent returns do.
            righeOrdine.ForEach(i => { i.DescrizioniAggiuntive = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(testataOrdine.IsDefinitivoOProvvisorio,
                testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, i.IdRiga, -1); ArticoliInoltratiCompleteCollection.Add(GetCellaArticolo(i)); });

            // The non-iOS path takes the first 30 cells without checking IsVisible; this matches
            // the visible-only paths only because the filter text was just cleared.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaArticoliInoltrati = new ObservableCollection<CellArticoloResiInoltratiViewModel>(ArticoliInoltratiCompleteCollection);
            }
            else
            {
                ArticoliInoltratiCompleteCollection.Take(_pageSize).ForEach(i => { ListaArticoliInoltrati.Add(i); });
            }

            // Totals are computed from the master list, so they count every visible cell, not only
            // the bound page.
            SetTotali();
            // The panel shows the empty state when the document has no rows at all.
            StatoPannello = ArticoliInoltratiCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// The image command's lambda captures this cell, so tapping it selects exactly the cell it
        /// belongs to before opening the media popup for its article.
        /// </summary>
        private CellArticoloResiInoltratiViewModel GetCellaArticolo(RigaOrdine rigaOrdine)
        {
            CellArticoloResiInoltratiViewModel cellArticolo = new CellArticoloResiInoltratiViewModel(rigaOrdine);
            cellArticolo.ShowImgArticolo = new Command(() =>
            {
                ItemSelezionato = cellArticolo;
                PopUpManager.OpenFileMultimedialePopUp(cellArticolo.RigaOrdine.art, 700, 500);
            });
            return cellArticolo;
        }

        /// <summary>
        /// Triggered for each item the list reaches; only the item five places before the end of
        /// the current page loads more. Example with 30 per page: on page 0 the trigger index is
        /// 25, which appends visible cells 30 to 59 and moves to page 1, whose trigger is then
        /// index 55.
        /// </summary>
        private async void NextPage(CellArticoloResiInoltratiViewModel cellLista)
        {
            // Exact equality means any other item, including one past the threshold, does nothing,
            // and once the visible cells run out the index is never reached again.
            if (ListaArticoliInoltrati.IndexOf(cellLista) == ((_page + 1) * _pageSize) - 5)
            {
                _page++;
                await System.Threading.Tasks.Task.Delay(150);
                // Skipping counts only visible cells, consistent with how SearchFilter and
                // OrderListaByParametro filled page 0.
                ArticoliInoltratiCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => { ListaArticoliInoltrati.Add(i); });
            }
        }

        /// <summary>
        /// Same reset as the start of LoadArticoli, without the loading popup or reload; the stored
        /// document key, sort state and totals are left as they were.
        /// </summary>
        public void ClearArticoli()
        {
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearArticoliInoltratiCompleteCollection();
            ClearListaArticoliInoltrati();
        }

        public void ResetSelezionato()
        {
            ItemSelezionato = null;
        }

        // *******************************
        // FILTRO
        // *******************************

        public Command Search { get; private set; }
        public Command Clear { get; private set; }
        private bool _isVisibileFiltro;

        /// <summary>
        /// Only stored and notified here; nothing in this class reads it.
        /// </summary>
        public bool IsVisibileFiltro
        {
            get => _isVisibileFiltro;
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged(nameof(IsVisibileFiltro));
            }
        }

        private string _textFilter;

        public string TextFilter
        {
            get => _textFilter;
            set
            {
                _textFilter = value;
                RaisePropertyChanged(nameof(TextFilter));
            }
        }

        /// <summary>
        /// Re-evaluates visibility of every cell in the master list against the current filter
        /// text, then rebuilds the bound list in the current sort order; the sort itself is kept.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            ClearListaArticoliInoltrati();
            await System.Threading.Tasks.Task.Delay(150);

            // Splits the filter text into terms and returns a regex whose matches are removed from
            // the article text before comparing.
            string[] filtri = BLL.GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);

            foreach (CellArticoloResiInoltratiViewModel cellLista in ArticoliInoltratiCompleteCollection)
            {
                // A cell must match every term: visibility starts true and is ANDed per term, so
                // if the split yields no terms every cell stays visible. Each term must occur in
                // the cleaned, upper-cased code or description, and the terms are compared exactly
                // as returned by the split.
                cellLista.IsVisible = true;
                filtri.ForEach(i =>
                {
                    cellLista.IsVisible &= (rex.Replace(cellLista.RigaOrdine.art.Codice, "").ToUpper().Contains(i)
                    || rex.Replace(cellLista.RigaOrdine.art.Descrizione, "").ToUpper().Contains(i));
                });
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaArticoliInoltrati = new ObservableCollection<CellArticoloResiInoltratiViewModel>(ArticoliInoltratiCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                // Non-iOS binds only the first page of the visible cells; further pages come from
                // NextPage.
                ArticoliInoltratiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i =>
                {
                    ListaArticoliInoltrati.Add(i);
                });
            }

            SetTotali();
            // Unlike LoadArticoli, the empty state here means no cell survived the filter.
            StatoPannello = ArticoliInoltratiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Emptying the text before searching again is what makes the search restore the cells
        /// hidden by the previous filter.
        /// </summary>
        private void ClearFilter()
        {
            TextFilter = string.Empty;
            SearchFilter();
        }

        // *******************************
        // ORDINAMENTO
        // *******************************
        private int _tipoOrdinamento;
        private bool _isOrdinamentoCrescente;
        public Command OrdinamentoArticolo { get; private set; }
        public Command OrdinamentoRiga { get; private set; }
        public Command OrdinamentoReso { get; private set; }
        public Command OrdinamentoQuantita { get; private set; }
        public Command OrdinamentoUM { get; private set; }

        public int TipoOrdinamento
        {
            get => _tipoOrdinamento;
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(nameof(TipoOrdinamento));
            }
        }

        public bool IsOrdinamentoCrescente
        {
            get => _isOrdinamentoCrescente;
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
            }
        }

        /// <summary>
        /// Tapping the current column flips sign and direction; tapping another column keeps the
        /// current direction. Example: from 2 ascending, a tap here sets 1 and sorts ascending by
        /// description; a second tap sets -1 and sorts descending. The other four sort methods
        /// follow the same pattern with their own code.
        /// </summary>
        private void OrderByDescrizioneArticolo()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento = TipoOrdinamento * (-1);
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = (IsOrdinamentoCrescente ? 1 : -1);
            }

            if (IsOrdinamentoCrescente)
            {
                // The sort builds a new master list and replaces the old one; OrderBy is stable,
                // so cells with equal keys keep their previous relative order. Visibility flags
                // travel with the cells, so the active filter is preserved.
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.art.Descrizione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.art.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByIdRiga()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento = TipoOrdinamento * (-1);
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = (IsOrdinamentoCrescente ? 2 : -2);
            }

            if (IsOrdinamentoCrescente)
            {
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.IdRiga).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.IdRiga).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByReso()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento = TipoOrdinamento * (-1);
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = (IsOrdinamentoCrescente ? 3 : -3);
            }

            if (IsOrdinamentoCrescente)
            {
                // Sorts by the net price display value of the imputed pricing, not by any field
                // named after Reso.
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByQuantita()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento = TipoOrdinamento * (-1);
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = (IsOrdinamentoCrescente ? 4 : -4);
            }

            if (IsOrdinamentoCrescente)
            {
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.QuantitaImputata).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.QuantitaImputata).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByUnitaMisura()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento = TipoOrdinamento * (-1);
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = (IsOrdinamentoCrescente ? 5 : -5);
            }

            if (IsOrdinamentoCrescente)
            {
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderBy(i => i.RigaOrdine.art.UM).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliInoltratiCompleteCollection = ArticoliInoltratiCompleteCollection.OrderByDescending(i => i.RigaOrdine.art.UM).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Rebuilds the bound list from the already sorted master list, restarting paging from page
        /// 0. Sorting leaves the count of visible cells unchanged, so totals are not recomputed
        /// here.
        /// </summary>
        private async void OrderListaByParametro()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            ClearListaArticoliInoltrati();
            await System.Threading.Tasks.Task.Delay(150);
            // iOS binds all visible cells at once; the other platforms take the first page only.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaArticoliInoltrati = new ObservableCollection<CellArticoloResiInoltratiViewModel>(ArticoliInoltratiCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ArticoliInoltratiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i =>
                {
                    ListaArticoliInoltrati.Add(i);
                });
            }

            StatoPannello = ArticoliInoltratiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        // *******************************
        // ALTRO
        // *******************************

        private string _totaleArticoli;

        public string TotaleArticoli
        {
            get => _totaleArticoli;
            set
            {
                _totaleArticoli = value;
                RaisePropertyChanged(nameof(TotaleArticoli));
            }
        }

        /// <summary>
        /// Builds the label as the count of visible cells followed by the translated singular or
        /// plural word. The format inserts the culture's group separator, e.g. 1234 becomes "1,234"
        /// under an English culture.
        /// </summary>
        private void SetTotali()
        {
            int totaleArticoli = ArticoliInoltratiCompleteCollection.Count(i => i.IsVisible);

            // Only exactly one uses the singular label; zero and larger counts take the plural.
            if (totaleArticoli == 1)
            {
                TotaleArticoli = totaleArticoli.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliInoltrati.articolo");
            }
            else
            {
                TotaleArticoli = totaleArticoli.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliInoltrati.articoli");
            }
        }

        // *******************************
        // METODI
        // *******************************

        /// <summary>
        /// Mi ripulisce tutte le propriety ripulendo tutte le cella in esse contenute così da poter 
        /// liberare la memoria.
        /// <br/>
        /// Prima di chiamare questo metodo bisogna effettuare la put a null del riferimento di Questo Oggetto
        /// </summary>
        public void Dispose()
        {
            ItemSelezionato = null;
            RiferimentoDocumentoSelezionato = null;
            NextPageCommand = null;
            Search = null;
            Clear = null;
            OrdinamentoArticolo = null;
            OrdinamentoRiga = null;
            OrdinamentoReso = null;
            OrdinamentoQuantita = null;
            OrdinamentoUM = null;

            // Lists are emptied before being dropped so the cells they hold are released from
            // these collections even if another reference to the collection remains.
            if (ArticoliInoltratiCompleteCollection != null)
            {
                ClearArticoliInoltratiCompleteCollection();
                ArticoliInoltratiCompleteCollection = null;
            }

            if (ListaArticoliInoltrati != null)
            {
                ClearListaArticoliInoltrati();
                ListaArticoliInoltrati = null;
            }
        }

        /// <summary>
        /// Null check needed because Dispose sets the master list to null.
        /// </summary>
        private void ClearArticoliInoltratiCompleteCollection()
        {
            if (ArticoliInoltratiCompleteCollection != null)
            {
                ArticoliInoltratiCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// Null check needed because Dispose sets the bound list to null.
        /// </summary>
        private void ClearListaArticoliInoltrati()
        {
            if (ListaArticoliInoltrati != null)
            {
                ListaArticoliInoltrati.Clear();
            }
        }
    }
}

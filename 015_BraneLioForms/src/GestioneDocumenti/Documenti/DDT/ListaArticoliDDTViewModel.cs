/*
 * Loads the rows of a transport document (DDT) into cell view models and lets the user filter,
 * sort and page them in a list. ArticoliDDTCompleteCollection holds every row with its IsVisible
 * flag, and ListaArticoliDDT holds only the rows the list shows. On iOS ListaArticoliDDT is
 * rebuilt with all visible rows at once. On other platforms it starts with one page of 30 rows and
 * NextPageCommand appends more as the user scrolls. Loading, filtering, clearing the filter and
 * sorting all follow the same steps: show the loading popup, reset the page and selection, empty
 * the shown list, wait briefly, refill from the complete collection, then set the panel state and
 * close the popup.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.CustomView;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.DDT
{
    public class ListaArticoliDDTViewModel : ViewModelBase, IDisposable
    {
        #region Variabili

        /// <summary>
        /// Master list of every row of the loaded document. Filtering only flips each cell's
        /// IsVisible flag here, and sorting replaces this list with a new ordered one, so all views
        /// are derived from it.
        /// </summary>
        public List<CellArticoloDDTViewModel> ArticoliDDTCompleteCollection = new List<CellArticoloDDTViewModel>();

        /// <summary>
        /// Set to true just before a sort restores the previous selection.
        /// </summary>
        public bool IsRefreshing = false;
        /// <summary>
        /// Collection bound to the list view. Off iOS it holds the visible rows of pages 0 to
        /// _page; on iOS it holds every visible row.
        /// </summary>
        private ObservableCollection<CellArticoloDDTViewModel> _listaArticoliDDT = new ObservableCollection<CellArticoloDDTViewModel>();
        private CellArticoloDDTViewModel _itemSelezionato;
        /// <summary>
        /// Number of rows added to the shown list per page on non-iOS platforms.
        /// </summary>
        private readonly int _pageSize = 30;
        /// <summary>
        /// Zero-based index of the last page added to ListaArticoliDDT. Every rebuild resets it to
        /// 0, and NextPage or a sort that keeps the selection moves it forward.
        /// </summary>
        private int _page = 0;
        public ChiaveDocumento RiferimentoDocumentoSelezionato;
        StatePanel _statoPannello;
        private bool _isVisibileFiltro;
        private string _textFilter;

        /// <summary>
        /// Encodes the sort column as 1 to 8, with a negative sign for descending order, so one
        /// value tells both which column is sorted and which way.
        /// </summary>
        private int _tipoOrdinamento;

        private bool _isOrdinamentoCrescente;

        private string _totaleArticoli;
        private string _totaleImponibile;
        private string _totaleTotali;
        #endregion
        #region Setter and Getter

        public ObservableCollection<CellArticoloDDTViewModel> ListaArticoliDDT { get => _listaArticoliDDT; set { _listaArticoliDDT = value; RaisePropertyChanged(nameof(ListaArticoliDDT)); } }
        public CellArticoloDDTViewModel ItemSelezionato
        {
            get => _itemSelezionato;
            set
            {
                // Raises PropertyChanged only when a different cell is assigned, so setting the
                // same cell again does not notify the view.
                if (_itemSelezionato != value)
                {
                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));
                }

            }
        }

        public Command<CellArticoloDDTViewModel> NextPageCommand { get; private set; }
        public StatePanel StatoPannello { get => _statoPannello; set { _statoPannello = value; RaisePropertyChanged(nameof(StatoPannello)); } }

        #endregion
        #region Costruttore

        public ListaArticoliDDTViewModel()
        {
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);

            OrdinamentoArticolo = new Command(OrderByDescrizioneArticolo);
            OrdinamentoRiga = new Command(OrderByIdRiga);
            OrdinamentoRifOrdine = new Command(OrderByRiferimentoOrdine);
            OrdinamentoUM = new Command(OrderByUnitaMisura);
            OrdinamentoQuantita = new Command(OrderByQuantita);
            OrdinamentoNetto = new Command(OrderByNetto);
            OrdinamentoImponibile = new Command(OrderByImponibile);
            OrdinamentoTotale = new Command(OrderByTotale);
            // Paging is only wired up off iOS, so on iOS NextPageCommand stays null and the whole
            // list is always shown.
            if (Device.RuntimePlatform != Device.iOS)
                NextPageCommand = new Command<CellArticoloDDTViewModel>(NextPage);
        }

        #endregion
        #region LoadArticoli e gestione Lazy Load lista

        /// <summary>
        /// Entry point for a new document. It empties both collections and the filter first, so
        /// rows of a previously loaded document are never mixed in.
        /// </summary>
        public async void LoadArticoli(TestataDocumento testataDocumento)
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearArticoliDDTCompleteCollection();
            ClearListaArticoliDDT();
            // The 150 ms await returns control to the caller after the loading popup and the empty
            // list have been set, and only then are the rows fetched.
            await Task.Delay(150);
            RiferimentoDocumentoSelezionato = testataDocumento.PkDocDefinitivo;
            // Rows come back ordered by IdRiga, which is why the sort state below is set to column
            // 2 ascending to match.
            var listaRigheFattura = GestioneDocumento.GetRigheDDT(Login.BraneLio.Ambiente.ambienteCorrente, testataDocumento, true, false, 0, Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS, null, null).OrderBy(i => i.IdRiga).ToList();
            TipoOrdinamento = 2;
            IsOrdinamentoCrescente = true;
            // Each row becomes a cell through GetCellaArticolo, which may fetch its size and
            // colour sub-rows.
            listaRigheFattura.ForEach(i => ArticoliDDTCompleteCollection.Add(GetCellaArticolo(i, testataDocumento)));
            if (Device.RuntimePlatform == Device.iOS)
                ListaArticoliDDT = new ObservableCollection<CellArticoloDDTViewModel>(ArticoliDDTCompleteCollection);
            else
                ArticoliDDTCompleteCollection.Take(_pageSize).ForEach(i => ListaArticoliDDT.Add(i));
            SetTotali();
            // The panel shows the empty state when the document has no rows.
            StatoPannello = ArticoliDDTCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            PopUpManager.ClosePopUpCaricamento();
        }
        /// <summary>
        /// Sub-rows are fetched only when the article is managed by size or colour and pricing per
        /// size or colour is enabled. If rows are grouped by size and colour, they are looked up by
        /// the article's internal code and net display price. Otherwise they are looked up by the
        /// row's IdRiga. In both cases only the pricing and Valore of each sub-row are copied into
        /// new RigaOrdine objects.
        /// </summary>
        private CellArticoloDDTViewModel GetCellaArticolo(RigaDDT rigaFattura, TestataDocumento testataDocumento)
        {
            if (rigaFattura.art.IsGestitoATaglie || rigaFattura.art.IsGestitoAColori)
            {
                if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
                {
                    if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS)
                    {
                        rigaFattura.listaRigheTagliaColore = GestioneDocumento.GetRigheDDT(Login.BraneLio.Ambiente.ambienteCorrente, testataDocumento, false, false, 0, true, rigaFattura.art.CodiceInterno, rigaFattura.PrezzaturaImputata.PrezzoNettoXVisualizzazione).Select(r => new RigaOrdine { PrezzaturaImputata = r.PrezzaturaImputata, Valore = r.Valore }).ToList();
                    }
                    else
                    {
                        rigaFattura.listaRigheTagliaColore = GestioneDocumento.GetRigheDDT(Login.BraneLio.Ambiente.ambienteCorrente, testataDocumento, false, true, rigaFattura.IdRiga).Select(r => new RigaOrdine { PrezzaturaImputata = r.PrezzaturaImputata, Valore = r.Valore }).ToList();
                    }
                }
            }
            var cellArticoloFatttura = new CellArticoloDDTViewModel(rigaFattura);
            // Tapping the image selects this cell first, then opens the article's media popup at
            // 700 by 500.
            cellArticoloFatttura.ShowImgArticolo = new Command(() =>
            {
                ItemSelezionato = cellArticoloFatttura;
                PopUpManager.OpenFileMultimedialePopUp(cellArticoloFatttura.RigaDDT.art, 700, 500);
            });
            return cellArticoloFatttura;
        }

        /// <summary>
        /// Fires when the cell five rows before the end of the loaded pages appears. For example,
        /// with _page 0 and 30 rows shown, reaching index 25 sets _page to 1 and appends visible
        /// rows 30 to 59. The next page then loads at index 55. Cells at any other index do
        /// nothing.
        /// </summary>
        async void NextPage(CellArticoloDDTViewModel cellLista)
        {
            if (ListaArticoliDDT.IndexOf(cellLista) == ((_page + 1) * _pageSize) - 5)
            {
                _page++;
                await Task.Delay(150);
                // Skip and Take run over visible rows only, so paging stays correct while a filter
                // is active.
                ArticoliDDTCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => ListaArticoliDDT.Add(i));
            }
        }
        /// <summary>
        /// Empties both collections and the filter without touching the panel state or the popup.
        /// </summary>
        public void ClearArticoli()
        {
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearArticoliDDTCompleteCollection();
            ClearListaArticoliDDT();
        }
        public void ResetSelezionato()
        {
            ItemSelezionato = null;
        }

        #endregion

        #region Filtro

        public Command Search { get; private set; }
        public Command Clear { get; private set; }

        public bool IsVisibileFiltro { get => _isVisibileFiltro; set { _isVisibileFiltro = value; RaisePropertyChanged(nameof(IsVisibileFiltro)); } }
        public string TextFilter { get => _textFilter; set { _textFilter = value; RaisePropertyChanged(nameof(TextFilter)); } }
        /// <summary>
        /// Applies the text in TextFilter to the complete collection and rebuilds the shown list
        /// from the rows that match.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            ClearListaArticoliDDT();
            await Task.Delay(150);
            // Splits the filter text into search terms and also returns a regex whose matches are
            // removed from the article code and description before comparing.
            var filter = GestioneUtility.GetSplitFilterStandard(TextFilter, out var rex);
            // Every row is made visible again first, so each search starts from the full list
            // rather than from the previous result.
            ArticoliDDTCompleteCollection.ForEach(i => i.IsVisible = true);
            foreach (var cellLista in ArticoliDDTCompleteCollection)
            {
                // A row stays visible only if every term is found in its cleaned, uppercased code
                // or in its cleaned, uppercased description. If the split yields no terms, every
                // row stays visible.
                filter.ForEach(i => cellLista.IsVisible &= rex.Replace(cellLista.RigaDDT.art.Codice, "").ToUpper().Contains(i) || rex.Replace(cellLista.RigaDDT.art.Descrizione, "").ToUpper().Contains(i));
            }
            if (Device.RuntimePlatform == Device.iOS)
                ListaArticoliDDT = new ObservableCollection<CellArticoloDDTViewModel>(ArticoliDDTCompleteCollection.Where(i => i.IsVisible));
            else
                ArticoliDDTCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaArticoliDDT.Add(i));
            SetTotali();
            StatoPannello = ArticoliDDTCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }
        /// <summary>
        /// Makes every row visible again and clears the filter text. The current sort order is
        /// kept, because the complete collection is not reordered.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearListaArticoliDDT();
            await Task.Delay(150);
            ArticoliDDTCompleteCollection.ForEach(i => i.IsVisible = true);

            if (Device.RuntimePlatform == Device.iOS)
                ListaArticoliDDT = new ObservableCollection<CellArticoloDDTViewModel>(ArticoliDDTCompleteCollection);
            else
                ArticoliDDTCompleteCollection.Take(_pageSize).ForEach(i => ListaArticoliDDT.Add(i));
            SetTotali();
            StatoPannello = ArticoliDDTCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Ordinamento

        public int TipoOrdinamento { get => _tipoOrdinamento; set { _tipoOrdinamento = value; RaisePropertyChanged(nameof(TipoOrdinamento)); } }
        public bool IsOrdinamentoCrescente { get => _isOrdinamentoCrescente; set { _isOrdinamentoCrescente = value; RaisePropertyChanged(nameof(IsOrdinamentoCrescente)); } }

        public Command OrdinamentoArticolo { get; set; }
        public Command OrdinamentoRiga { get; set; }
        public Command OrdinamentoRifOrdine { get; set; }
        public Command OrdinamentoUM { get; set; }
        public Command OrdinamentoQuantita { get; set; }
        public Command OrdinamentoNetto { get; set; }
        public Command OrdinamentoImponibile { get; set; }
        public Command OrdinamentoTotale { get; set; }
        /// <summary>
        /// Sort handlers 1 to 8 share one pattern. Tapping the column that is already sorted flips
        /// both the sign of TipoOrdinamento and the direction. Tapping a new column keeps the
        /// current direction. For example, from 2 ascending, tapping Totale gives 8 ascending, and
        /// tapping it again gives -8 descending. The complete collection is then replaced with a
        /// newly ordered list.
        /// </summary>
        private void OrderByDescrizioneArticolo()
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
                // LINQ OrderBy is a stable sort, so rows with equal descriptions keep their
                // previous relative order.
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderBy(i => i.RigaDDT.art.Descrizione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderByDescending(i => i.RigaDDT.art.Descrizione).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByIdRiga()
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
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderBy(i => i.RigaDDT.IdRiga).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderByDescending(i => i.RigaDDT.IdRiga).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByRiferimentoOrdine()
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
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderBy(i => i.RiferimentoOrdine).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderByDescending(i => i.RiferimentoOrdine).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByUnitaMisura()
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
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderBy(i => i.RigaDDT.art.UM).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderByDescending(i => i.RigaDDT.art.UM).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByQuantita()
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
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderBy(i => i.RigaDDT.QuantitaImputata).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderByDescending(i => i.RigaDDT.QuantitaImputata).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByNetto()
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
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderBy(i => i.RigaDDT.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderByDescending(i => i.RigaDDT.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByImponibile()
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
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderBy(i => i.ValoreImponibile).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderByDescending(i => i.ValoreImponibile).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByTotale()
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
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderBy(i => i.ValoreTotale).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliDDTCompleteCollection = ArticoliDDTCompleteCollection.OrderByDescending(i => i.ValoreTotale).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Rebuilds the shown list after a sort and tries to keep the selected row selected. It
        /// remembers that row's IdRiga, using -1 when nothing is selected.
        /// </summary>
        private async void OrderListaByParametro()
        {
            var codiceSelezionato = ItemSelezionato?.RigaDDT.IdRiga ?? -1;
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            // The selection is cleared before the list is emptied and is restored below once the
            // cell is found in the rebuilt list.
            ItemSelezionato = null;
            ClearListaArticoliDDT();
            await Task.Delay(150);
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaArticoliDDT = new ObservableCollection<CellArticoloDDTViewModel>(ArticoliDDTCompleteCollection.Where(i => i.IsVisible));
                if (codiceSelezionato != -1)
                {
                    IsRefreshing = true;
                    // On iOS the full visible list is already present, so the cell can be found
                    // directly.
                    ItemSelezionato = ListaArticoliDDT.FirstOrDefault(i => i.RigaDDT.IdRiga == codiceSelezionato);
                }
            }
            else
            {
                if (codiceSelezionato != -1)
                {
                    // The row's position in the new order decides how many pages must be loaded
                    // for it to be present.
                    var indice = ArticoliDDTCompleteCollection.IndexOf(ArticoliDDTCompleteCollection.FirstOrDefault(i => i.RigaDDT.IdRiga == codiceSelezionato));
                    // The index is rounded up to whole pages so that the selected row is among the
                    // loaded rows. For example, index 65 gives _page = 65 / 30 = 2, so 90 rows
                    // are loaded. After this, _page is the last zero-based page loaded,
                    // matching the paging rule in NextPage.
                    _page = indice / _pageSize;
                    ArticoliDDTCompleteCollection.Where(i => i.IsVisible).Take((_page + 1) * _pageSize).ForEach(i => ListaArticoliDDT.Add(i));
                    IsRefreshing = true;
                    ItemSelezionato = ListaArticoliDDT.FirstOrDefault(i => i.RigaDDT.IdRiga == codiceSelezionato);

                }
                else
                    ArticoliDDTCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaArticoliDDT.Add(i));
            }
            // The empty state is based on visible rows, so a filter that hides everything shows it
            // too.
            StatoPannello = ArticoliDDTCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Totali
        public string TotaleArticoli { get => _totaleArticoli; set { _totaleArticoli = value; RaisePropertyChanged(nameof(TotaleArticoli)); } }
        public string TotaleImponibile { get => _totaleImponibile; set { _totaleImponibile = value; RaisePropertyChanged(nameof(TotaleImponibile)); } }
        public string TotaleTotali { get => _totaleTotali; set { _totaleTotali = value; RaisePropertyChanged(nameof(TotaleTotali)); } }
        /// <summary>
        /// Totals cover only visible rows, so they follow the active filter, but not the paging.
        /// For example, with 1234 visible rows the count shows 1,234 (group separator depends on
        /// culture) followed by the plural label; exactly one row uses the singular label.
        /// </summary>
        private void SetTotali()
        {
            var count = ArticoliDDTCompleteCollection.Where(i => i.IsVisible).Count();
            if (count == 1)
                TotaleArticoli = count.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliDocumentiDDT.articolo");
            else
                TotaleArticoli = count.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliDocumentiDDT.articoli");
            // Taxable and total amounts are summed over the visible cells and shown with two
            // decimals.
            TotaleImponibile = ArticoliDDTCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreImponibile).ToString("##,0.00");
            TotaleTotali = ArticoliDDTCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreTotale).ToString("##,0.00");
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Drops the selection, the document key and every command, then clears and releases both
        /// collections. After this the view model cannot be loaded again, because the commands and
        /// collections are gone.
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
            OrdinamentoRifOrdine = null;
            OrdinamentoUM = null;
            OrdinamentoQuantita = null;
            OrdinamentoNetto = null;
            OrdinamentoImponibile = null;
            OrdinamentoTotale = null;
            if (ArticoliDDTCompleteCollection != null)
            {
                ClearArticoliDDTCompleteCollection();
                ArticoliDDTCompleteCollection = null;
            }
            if (ListaArticoliDDT != null)
            {
                ClearListaArticoliDDT();
                ListaArticoliDDT = null;
            }
        }
        /// <summary>
        /// The null check matters because Dispose sets this list to null after clearing it.
        /// </summary>
        void ClearArticoliDDTCompleteCollection()
        {
            if (ArticoliDDTCompleteCollection != null)
            {
                ArticoliDDTCompleteCollection.Clear();
            }
        }
        /// <summary>
        /// Also called by Dispose before the collection is set to null, so it must tolerate a null
        /// list.
        /// </summary>
        void ClearListaArticoliDDT()
        {
            if (ListaArticoliDDT != null)
            {
                ListaArticoliDDT.Clear();
            }
        }
        #endregion
    }
}

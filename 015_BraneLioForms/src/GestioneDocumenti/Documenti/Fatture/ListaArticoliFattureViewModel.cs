/*
 * Holds the rows of one invoice for display, with a text filter, column sorting and running
 * totals, over two lists. Every row loaded from the document stays in a complete list that keeps
 * the current sort order and a per-row IsVisible flag set by the filter. The bound list receives
 * the visible rows: all at once on iOS, or 30 at a time elsewhere as the view scrolls near the end
 * of what is loaded. Each load, filter or sort clears the bound list, waits briefly under a
 * loading popup, refills it, and sets the panel state. The filter and the load also recompute the
 * totals.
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

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Fatture
{
    /// <summary>
    /// The complete list is the source for filtering, sorting and totals, and the bound list only
    /// ever shows rows taken from it. Sorting swaps the complete list for a new sorted instance, so
    /// any reference to it held elsewhere goes stale after a sort.
    /// </summary>
    public class ListaArticoliFattureViewModel : ViewModelBase, IDisposable
    {
        #region CostruttoreDistruttore

        public ListaArticoliFattureViewModel()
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

            // NextPageCommand exists only off iOS; on iOS it stays null and the bound list always
            // holds every visible row, so no paging happens there.
            if (Device.RuntimePlatform != Device.iOS)
            {
                NextPageCommand = new Command<CellArticoloFattureViewModel>(NextPage);
            }
        }

        #endregion

        #region References

        /// <summary>
        /// Rows are never removed by filtering; hidden rows keep IsVisible false and stay here in
        /// sort order, which is why filter, paging and totals all go through the Where(i =&gt;
        /// i.IsVisible) step.
        /// </summary>
        public List<CellArticoloFattureViewModel> ArticoliFattureCompleteCollection = new List<CellArticoloFattureViewModel>();

        /// <summary>
        /// Off iOS this instance is filled with Add calls and relies on collection notifications;
        /// on iOS it is replaced through the property setter, which raises PropertyChanged instead.
        /// </summary>
        private ObservableCollection<CellArticoloFattureViewModel> _listaArticoliFattura = new ObservableCollection<CellArticoloFattureViewModel>();
        /// <summary>
        /// Page size used for the first batch and for every batch NextPage appends.
        /// </summary>
        private readonly int _pageSize = 30;

        #endregion

        #region Proprieta

        /// <summary>
        /// Set to true just before a sort restores the previous selection; this class writes it and
        /// never reads it.
        /// </summary>
        public bool IsRefreshing = false;

        public ObservableCollection<CellArticoloFattureViewModel> ListaArticoliFattura
        {
            get => _listaArticoliFattura;
            set
            {
                _listaArticoliFattura = value;
                RaisePropertyChanged(nameof(ListaArticoliFattura));
            }
        }

        private CellArticoloFattureViewModel _itemSelezionato;

        /// <summary>
        /// Elemento nella lista selezionato.
        /// </summary>
        public CellArticoloFattureViewModel ItemSelezionato
        {
            get => _itemSelezionato;
            set
            {
                if (_itemSelezionato != value)
                {
                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));
                }
            }
        }

        /// <summary>
        /// Number of pages appended after the first one. It is reset to 0 whenever the bound list
        /// is rebuilt and drives the NextPage trigger index.
        /// </summary>
        private int _page;

        public Command<CellArticoloFattureViewModel> NextPageCommand { get; private set; }

        public ChiaveDocumento RiferimentoDocumentoSelezionato;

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

        #endregion

        #region Methods

        /// <summary>
        /// Clears all state and wraps each invoice row in a cell view model, in ascending IdRiga
        /// order. It then shows the first page, or everything on iOS, and recomputes the totals.
        /// The closing panel state depends on whether the invoice has any rows at all.
        /// </summary>
        public async void LoadArticoli(TestataDocumento testataFattura)
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearArticoliFattureCompleteCollection();
            ClearListaArticoliFattura();

            // The await hands control back to the UI thread for 150 ms, so the popup and the
            // emptied list can be processed before the synchronous loading below runs.
            await Task.Delay(150);

            RiferimentoDocumentoSelezionato = testataFattura.PkDocDefinitivo;

            // Rows arrive sorted by IdRiga here, matching the state set just below, so the list
            // starts out in the same order that OrderByIdRiga would produce ascending.
            GestioneDocumento.GetRigheFattura(Ambiente.ambienteCorrente, testataFattura).OrderBy(i => i.IdRiga).ToList().ForEach(i => ArticoliFattureCompleteCollection.Add(GetCellaArticolo(i)));
            // Sort code 2 with a positive sign marks the row-number column as ascending; a first
            // tap on that column will therefore flip it to descending.
            TipoOrdinamento = 2;
            IsOrdinamentoCrescente = true;
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaArticoliFattura = new ObservableCollection<CellArticoloFattureViewModel>(ArticoliFattureCompleteCollection);
            }
            else
            {
                // No IsVisible check is needed here, because every freshly created cell is shown;
                // the filter has just been cleared.
                ArticoliFattureCompleteCollection.Take(_pageSize).ForEach(i => ListaArticoliFattura.Add(i));
            }
            SetTotali();
            StatoPannello = ArticoliFattureCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Wraps one row and gives it a ShowImgArticolo command whose closure captures the cell, so
        /// tapping the image selects that exact row before opening the media popup for its article.
        /// </summary>
        private CellArticoloFattureViewModel GetCellaArticolo(RigaDDT rigaFattura)
        {
            CellArticoloFattureViewModel cellArticoloFatttura = new CellArticoloFattureViewModel(rigaFattura);

            cellArticoloFatttura.ShowImgArticolo = new Command(() =>
            {
                ItemSelezionato = cellArticoloFatttura;

                PopUpManager.OpenFileMultimedialePopUp(cellArticoloFatttura.RigaFattura.art, 700, 500);
            });

            return cellArticoloFatttura;
        }

        /// <summary>
        /// Called from the view with the cell that is about to appear. When that cell sits 5 rows
        /// before the end of the loaded pages, the next page of visible rows is appended. Example:
        /// with _page 0 the trigger index is 1*30-5 = 25, and visible rows 30–59 are appended; then
        /// _page is 1 and the next trigger is 55.
        /// </summary>
        private async void NextPage(CellArticoloFattureViewModel cellLista)
        {
            // The match must be exact, so each trigger index fires once per page. A cell that is
            // not in the list gives IndexOf -1 and never matches.
            if (ListaArticoliFattura.IndexOf(cellLista) == ((_page + 1) * _pageSize) - 5)
            {
                _page++;
                await Task.Delay(150);
                // The batch is skipped and taken over visible rows only, so under a filter the
                // pages follow the filtered order rather than positions in the complete list.
                ArticoliFattureCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => ListaArticoliFattura.Add(i));
            }
        }

        /// <summary>
        /// Empties both lists and the filter text, but leaves the sort state, the panel state and
        /// the totals as they are.
        /// </summary>
        public void ClearArticoli()
        {
            ItemSelezionato = null;

            TextFilter = string.Empty;

            ClearArticoliFattureCompleteCollection();
            ClearListaArticoliFattura();
        }

        public void ResetSelezionato()
        {
            ItemSelezionato = null;
        }

        #endregion

        #region Filtro

        public Command Search { get; private set; }

        public Command Clear { get; private set; }

        private bool _isVisibileFiltro;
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
        /// Marks each row visible only if every search term occurs in its code or its description:
        /// terms are combined with AND, the two fields with OR. The bound list and the totals are
        /// then rebuilt from the visible rows. With no terms, every row stays visible.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            ClearListaArticoliFattura();

            await Task.Delay(150);

            // Gives the search terms and a Regex. The regex strips characters from the row text
            // before the comparison.
            string[] filteredText = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);
            // All rows are reset to visible first, so a previous filter does not narrow the new
            // one; the &= below can then only turn rows off.
            ArticoliFattureCompleteCollection.ForEach(i => i.IsVisible = true);
            foreach (CellArticoloFattureViewModel cellLista in ArticoliFattureCompleteCollection)
            {
                filteredText.ForEach(i =>
                {
                    // The field text is uppercased and then checked with a case-sensitive
                    // Contains, so a term matches only if it has the same case as the uppercased
                    // text.
                    cellLista.IsVisible &= rex.Replace(cellLista.RigaFattura.art.Codice, string.Empty).ToUpper().Contains(i) ||
                                            rex.Replace(cellLista.RigaFattura.art.Descrizione, string.Empty).ToUpper().Contains(i);
                });
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaArticoliFattura = new ObservableCollection<CellArticoloFattureViewModel>(ArticoliFattureCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ArticoliFattureCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaArticoliFattura.Add(i));
            }
            SetTotali();
            // The empty-state panel depends on the visible count, so a filter that matches nothing
            // shows NessunElemento even when the invoice has rows.
            StatoPannello = ArticoliFattureCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Makes every row visible again and shows the list from the top in its current sort order;
        /// unlike LoadArticoli, it does not reload the rows or reset the sort.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearListaArticoliFattura();

            await Task.Delay(150);

            ArticoliFattureCompleteCollection.ForEach(i => i.IsVisible = true);
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaArticoliFattura = new ObservableCollection<CellArticoloFattureViewModel>(ArticoliFattureCompleteCollection);
            }
            else
            {
                ArticoliFattureCompleteCollection.Take(_pageSize).ForEach(i => ListaArticoliFattura.Add(i));
            }
            SetTotali();
            StatoPannello = ArticoliFattureCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Ordinamento

        /// <summary>
        /// Signed code for the active sort: the absolute value picks the column (1 description, 2
        /// row, 3 order reference, 4 unit, 5 quantity, 6 net, 7 taxable, 8 total), and the sign
        /// matches IsOrdinamentoCrescente.
        /// </summary>
        private int _tipoOrdinamento;
        public int TipoOrdinamento
        {
            get => _tipoOrdinamento;
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(nameof(TipoOrdinamento));
            }
        }

        private bool _isOrdinamentoCrescente;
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
        /// Each sort command applies the same rule: tapping the active column flips the direction,
        /// and tapping another column keeps the current direction. All of them end in
        /// OrderListaByParametro.
        /// </summary>
        public Command OrdinamentoArticolo { get; set; }
        public Command OrdinamentoRiga { get; set; }
        public Command OrdinamentoRifOrdine { get; set; }
        public Command OrdinamentoUM { get; set; }
        public Command OrdinamentoQuantita { get; set; }
        public Command OrdinamentoNetto { get; set; }
        public Command OrdinamentoImponibile { get; set; }
        public Command OrdinamentoTotale { get; set; }

        /// <summary>
        /// Example: with code 2 ascending, a tap here sets the code to 1 and sorts ascending by
        /// description; a second tap sets -1 and sorts descending.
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
                // LINQ OrderBy is stable, so rows with equal descriptions keep their order from
                // the previous sort.
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderBy(i => i.RigaFattura.art.Descrizione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderByDescending(i => i.RigaFattura.art.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule, keyed on code 2; because LoadArticoli leaves code 2 ascending, the
        /// first tap after a load sorts by row number descending.
        /// </summary>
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
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderBy(i => i.RigaFattura.IdRiga).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderByDescending(i => i.RigaFattura.IdRiga).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule, keyed on code 3, sorting by the cell's order-reference value.
        /// </summary>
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
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderBy(i => i.RiferimentoOrdine).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderByDescending(i => i.RiferimentoOrdine).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule, keyed on code 4, sorting by the article's unit of measure.
        /// </summary>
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
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderBy(i => i.RigaFattura.art.UM).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderByDescending(i => i.RigaFattura.art.UM).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule, keyed on code 5, sorting by the row's imputed quantity.
        /// </summary>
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
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderBy(i => i.RigaFattura.QuantitaImputata).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderByDescending(i => i.RigaFattura.QuantitaImputata).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule, keyed on code 6, sorting by the net price shown for the row.
        /// </summary>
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
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderBy(i => i.RigaFattura.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderByDescending(i => i.RigaFattura.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule, keyed on code 7, sorting by the cell's taxable value.
        /// </summary>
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
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderBy(i => i.ValoreImponibile).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderByDescending(i => i.ValoreImponibile).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule, keyed on code 8, sorting by the cell's total value.
        /// </summary>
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
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderBy(i => i.ValoreTotale).ToList();
                OrderListaByParametro();
            }
            else
            {
                ArticoliFattureCompleteCollection = ArticoliFattureCompleteCollection.OrderByDescending(i => i.ValoreTotale).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Rebuilds the bound list from the newly sorted complete list and tries to select the same
        /// row again, by IdRiga. Off iOS it loads enough pages to reach that row. The totals are
        /// not recomputed here, because sorting does not change which rows are visible.
        /// </summary>
        private async void OrderListaByParametro()
        {
            // The selected row's IdRiga is captured before ItemSelezionato is cleared below; -1
            // means nothing was selected.
            int codiceSelezionato = ItemSelezionato?.RigaFattura.IdRiga ?? -1;
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            StatoPannello = StatePanel.Caricamento;
            _page = 0;
            ItemSelezionato = null;
            ClearListaArticoliFattura();

            await Task.Delay(150);

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaArticoliFattura = new ObservableCollection<CellArticoloFattureViewModel>(ArticoliFattureCompleteCollection.Where(i => i.IsVisible));
                if (codiceSelezionato != -1)
                {
                    IsRefreshing = true;
                    ItemSelezionato = ListaArticoliFattura.FirstOrDefault(i => i.RigaFattura.IdRiga == codiceSelezionato);
                }
            }
            else
            {
                if (codiceSelezionato == -1)
                {
                    ArticoliFattureCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaArticoliFattura.Add(i));
                }
                else
                {
                    // The page is taken from the row's position in the complete list. Example:
                    // index 64 gives 64/30+1 = 3 pages, so 90 visible rows are loaded. If the row
                    // is missing, IndexOf gives -1, and -1/30 is 0 in C#, so one page is loaded.
                    int pageCorrente = ArticoliFattureCompleteCollection.IndexOf(ArticoliFattureCompleteCollection.FirstOrDefault(i => i.RigaFattura.IdRiga == codiceSelezionato)) / _pageSize + 1;
                    _page = pageCorrente - 1;
                    // _page counts the pages loaded after the first one, as elsewhere, so the
                    // trigger index that NextPage checks against stays within the loaded rows.
                    ArticoliFattureCompleteCollection.Where(i => i.IsVisible).Take(pageCorrente * _pageSize).ForEach(i => ListaArticoliFattura.Add(i));
                    // FirstOrDefault returns null when the row is not among the loaded visible
                    // rows, so in that case the selection simply stays empty.
                    IsRefreshing = true;
                    ItemSelezionato = ListaArticoliFattura.FirstOrDefault(i => i.RigaFattura.IdRiga == codiceSelezionato);
                }
            }
            StatoPannello = ArticoliFattureCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Visualizzazione totali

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

        private string _totaleImponibile;
        public string TotaleImponibile
        {
            get => _totaleImponibile;
            set
            {
                _totaleImponibile = value;
                RaisePropertyChanged(nameof(TotaleImponibile));
            }
        }

        private string _totaleTotali;
        public string TotaleTotali
        {
            get => _totaleTotali;
            set
            {
                _totaleTotali = value;
                RaisePropertyChanged(nameof(TotaleTotali));
            }
        }

        /// <summary>
        /// Counts and sums only the visible rows, so the totals follow the filter. TotaleArticoli
        /// uses the singular label only for exactly 1 and the plural for 0 and above 1.
        /// </summary>
        private void SetTotali()
        {
            int totaleArticoli = ArticoliFattureCompleteCollection.Count(i => i.IsVisible);
            if (totaleArticoli == 1)
            {
                // The format "##,0" groups thousands using the current culture's separators; for
                // example, 1234 shows as 1,234 under an English culture.
                TotaleArticoli = totaleArticoli.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliFatture.articolo");
            }
            else
            {
                TotaleArticoli = totaleArticoli.ToString("##,0") + " " + TranslateHelper.GetLabel("ListaArticoliFatture.articoli");
            }
            // The format "##,0.00" forces two decimals, so a sum of 1234.5 shows as 1,234.50 under
            // an English culture.
            TotaleImponibile = ArticoliFattureCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreImponibile).ToString("##,0.00");
            TotaleTotali = ArticoliFattureCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreTotale).ToString("##,0.00");
        }

        #endregion

        #region Rilascio risorse

        /// <summary>
        /// Drops the selection, the document key and every command, then empties each list before
        /// nulling it. Setting ListaArticoliFattura to null goes through the setter, which raises
        /// PropertyChanged.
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

            if (ArticoliFattureCompleteCollection != null)
            {
                ClearArticoliFattureCompleteCollection();
                ArticoliFattureCompleteCollection = null;
            }

            if (ListaArticoliFattura != null)
            {
                ClearListaArticoliFattura();
                ListaArticoliFattura = null;
            }
        }

        /// <summary>
        /// The null check lets this be called once Dispose has set the field to null.
        /// </summary>
        private void ClearArticoliFattureCompleteCollection()
        {
            if (ArticoliFattureCompleteCollection != null)
            {
                ArticoliFattureCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// The null check covers the null that Dispose assigns through the property.
        /// </summary>
        private void ClearListaArticoliFattura()
        {
            if (ListaArticoliFattura != null)
            {
                ListaArticoliFattura.Clear();
            }
        }
        #endregion
    }
}

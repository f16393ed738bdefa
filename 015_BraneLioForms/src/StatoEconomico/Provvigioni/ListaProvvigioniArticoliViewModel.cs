/*
 * Backs a list of commission lines for one invoice. LoadRigheFattura fetches the rows, wraps each
 * in a cell view model and keeps them all in ProvvigioniArticoloCompleteCollection, while
 * ListaProvvigioniArticoli holds only what the view shows. Search and clear set each cell's
 * IsVisible flag, and the sort commands reorder the full list, so a filter survives a resort. On
 * iOS the display list is rebuilt with every visible row; elsewhere it starts with one page of 30
 * and NextPage appends more as cells are passed in. Each reload opens a loading popup and panel
 * state, waits 150 ms, rebuilds the display list and sets the final panel state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Login.BraneLio.BLL;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.StatoEconomico.Provvigioni
{
    public class ListaProvvigioniArticoliViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Every row of the loaded invoice, in the current sort order, with IsVisible on each cell
        /// marking whether it passes the current filter. Each sort replaces this with a new list,
        /// so a reference to an older instance goes stale.
        /// </summary>
        public List<CellProvvigioniArticoliViewModel> ProvvigioniArticoloCompleteCollection { get; set; } = new List<CellProvvigioniArticoliViewModel>();
        /// <summary>
        /// Plain field, not a property, so setting it raises no change notification; the sort path
        /// sets it to true just before restoring the selection.
        /// </summary>
        public bool IsRefreshing;
        /// <summary>
        /// String form of the invoice key last passed to LoadRigheFattura.
        /// </summary>
        public string RiferimentoChiaveSelezionata;
        /// <summary>
        /// Zero-based index of the last page appended to the display list on non-iOS platforms;
        /// NextPage advances it and every reload resets it to 0.
        /// </summary>
        private int _page;
        /// <summary>
        /// An instance exists from construction, so the non-iOS paths can add to it before any
        /// load.
        /// </summary>
        private ObservableCollection<CellProvvigioniArticoliViewModel> _listaProvvigioniArticoli = new ObservableCollection<CellProvvigioniArticoliViewModel>();
        /// <summary>
        /// Rows per page; it also sets where NextPage triggers, five rows before the end of the
        /// loaded pages.
        /// </summary>
        private readonly int _pageSize = 30;

        public ListaProvvigioniArticoliViewModel()
        {
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);
            OrdinamentoArticolo = new Command(OrderByDescrizioneArticolo);
            OrdinamentoRiga = new Command(OrderByNumeroRiga);
            OrdinamentoUM = new Command(OrderByUnitaMisura);
            OrdinamentoQta = new Command(OrderByQuantita);
            OrdinamentoLordo = new Command(OrderByLordo);
            OrdinamentoSconti = new Command(OrderBySconti);
            OrdinamentoNetto = new Command(OrderByNetto);
            OrdinamentoImponibile = new Command(OrderByImporto);
            OrdinamentoPercentuale = new Command(OrderByPercentuale);
            OrdinamentoProvvigione = new Command(OrderByProvvigione);

            // On iOS NextPageCommand stays null and every visible row goes into the display list
            // at once.
            if (Device.RuntimePlatform != "iOS")
            {
                NextPageCommand = new Command<CellProvvigioniArticoliViewModel>(NextPage);
            }
        }

        /// <summary>
        /// The iOS paths replace the collection instead of adding to it, which is why the setter
        /// raises a change notification; the other paths add to the same instance.
        /// </summary>
        public ObservableCollection<CellProvvigioniArticoliViewModel> ListaProvvigioniArticoli
        {
            get => _listaProvvigioniArticoli;
            set
            {
                _listaProvvigioniArticoli = value;
                RaisePropertyChanged("ListaProvvigioniArticoli");
            }
        }


        #region Selezione elementi

        private CellProvvigioniArticoliViewModel _itemSelezionato;
        public CellProvvigioniArticoliViewModel ItemSelezionato
        {
            get => _itemSelezionato;
            set
            {
                //Per evitare il doppio refresh che crea confusione
                if (_itemSelezionato != value)
                {
                    _itemSelezionato = value;
                    RaisePropertyChanged("ItemSelezionato");
                }
            }
        }
        #endregion

        #region Comandi

        /// <summary>
        /// Null on iOS; the parameter is the cell the view passes in, and NextPage decides from its
        /// position whether to load more.
        /// </summary>
        public Command<CellProvvigioniArticoliViewModel> NextPageCommand { get; private set; }
        #endregion

        #region Gestione pannello caricamento

        private StatePanel _statoPannello;

        /// <summary>
        /// Set to Caricamento at the start of each reload and to Visualizzazione or NessunElemento
        /// at the end, depending on whether any row is visible.
        /// </summary>
        public StatePanel StatoPannello
        {
            get => _statoPannello;
            set
            {
                _statoPannello = value;
                RaisePropertyChanged("StatoPannello");
            }
        }

        #endregion

        /// <summary>
        /// Apertura lista riferita alla fattura selezionata della lista fatture
        /// </summary>
        public async void LoadRigheFattura(ChiaveDocumento pKFattura, string codiceInternoAgente)
        {
            // Being async void, the method returns to its caller at the first await below with the
            // popup open; the rest runs after the delay, and callers cannot await it.
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            // Everything from the previous invoice is dropped before the delay, so the view shows
            // an empty list while loading.
            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearProvvigioniArticoloCompleteCollection();
            ClearListaProvvigioniArticoli();

            // Awaiting yields control so the popup and panel change can be processed before the
            // synchronous fetch and list building that follow.
            await Task.Delay(150);

            RiferimentoChiaveSelezionata = pKFattura.ToString();

            // Rows come back sorted by commission, highest first, which is the order the next two
            // lines declare.
            var lista = GestioneDocumento.GetRigheDDTFromRigaProvvigione(Ambiente.ambienteCorrente, pKFattura, codiceInternoAgente).OrderByDescending(i => i.Provvigione).ToList();

            //Imposto i tipi di ordinamento
            TipoOrdinamento = -10;
            // -10 with descending means column 10, commission, sorted descending, matching the
            // list above. A first tap on the commission header then finds Math.Abs(-10) equal to
            // 10, flips the sign to 10 and switches to ascending.
            IsOrdinamentoCrescente = false;

            // The complete collection is filled first; the display list is taken from it below.
            lista.ForEach(i =>
            {
                ProvvigioniArticoloCompleteCollection.Add(GetCellProvvigioni(i));
            });

            if (Device.RuntimePlatform == "iOS")
            {
                ListaProvvigioniArticoli = new ObservableCollection<CellProvvigioniArticoliViewModel>(ProvvigioniArticoloCompleteCollection);
            }
            else
            {
                // Only the first page goes in: with 75 rows, items 0 to 29 are shown and NextPage
                // adds the rest.
                ProvvigioniArticoloCompleteCollection.Take(_pageSize).ForEach(i =>
                {
                    ListaProvvigioniArticoli.Add(i);
                });
            }

            // Totals cover all loaded rows, not only the page on screen, because SetTotali reads
            // the complete collection.
            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniArticoloCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// The lambda captures both the cell and its row, so the image command selects the very
        /// cell it belongs to and looks up the article by that row's internal code each time it
        /// runs.
        /// </summary>
        private CellProvvigioniArticoliViewModel GetCellProvvigioni(RigaProvvigioneDDT rigaProvvigioneDDT)
        {
            var cellViewModel = new CellProvvigioniArticoliViewModel(rigaProvvigioneDDT);

            cellViewModel.ShowImgArticolo = new Command(() =>
            {
                ItemSelezionato = cellViewModel;
                // The article is fetched from the data layer on every tap, after the row is marked
                // as selected.
                PopUpManager.OpenFileMultimedialePopUp(Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(rigaProvvigioneDDT.CodiceInternoArticolo), 700, 500);
            });

            return cellViewModel;
        }

        #region Paginazione
        /// <summary>
        /// Loads the next page only when the passed cell sits exactly five rows before the end of
        /// the loaded pages. With _page 0 the trigger index is 1*30-5 = 25, which appends visible
        /// rows 30 to 59 and moves the trigger to 55; reaching index 25 again then does nothing.
        /// </summary>
        private async void NextPage(CellProvvigioniArticoliViewModel cellProvvigioniArticoli)
        {
            if (ListaProvvigioniArticoli.IndexOf(cellProvvigioniArticoli) == ((_page + 1) * _pageSize) - 5)
            {
                _page++;
                // _page is raised before the delay, so another call for the same cell during the
                // wait no longer matches the trigger index.
                await Task.Delay(150);
                // Skip and Take count visible rows only, the same filtered order in which the
                // display list was filled.
                ProvvigioniArticoloCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i =>
                {
                    ListaProvvigioniArticoli.Add(i);
                });
            }
        }
        #endregion

        #region Ricerca

        public Command Search { get; set; }
        public Command Clear { get; set; }

        private bool _isVisibileFiltro;
        public bool IsVisibileFiltro
        {
            get => _isVisibileFiltro;
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged("IsVisibileFiltro");
            }
        }

        private string _textFilter;
        public string TextFilter
        {
            get => _textFilter;
            set
            {
                _textFilter = value;
                RaisePropertyChanged("TextFilter");
            }
        }

        /// <summary>
        /// Applies TextFilter to all rows without changing their order, then rebuilds the display
        /// list from the rows that pass and recomputes the totals.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;

            ClearListaProvvigioniArticoli();

            await Task.Delay(150);

            // The helper splits the text into tokens and also returns rex, whose Replace strips
            // text from the code and description before they are compared.
            var filtriSplittati = GestioneUtility.GetSplitFilterStandard(TextFilter, out var rex);

            // Visibility is reset first so each search starts from the whole list, not from the
            // previous result.
            ProvvigioniArticoloCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });

            foreach (var cell in ProvvigioniArticoloCompleteCollection)
            {
                filtriSplittati.ForEach(i =>
                {
                    // A row stays visible only if every token appears in its code or its
                    // description: the || is evaluated first and &= keeps any earlier false. With
                    // tokens A and B, a row whose code holds A and description holds B passes, one
                    // lacking B is hidden; with no tokens every row stays visible.
                    cell.IsVisible &=
                    rex.Replace(cell.RigaProvvigioneDDT.CodiceArticolo, "").ToUpper().Contains(i) ||
                    rex.Replace(cell.RigaProvvigioneDDT.DescrizioneArticolo, "").ToUpper().Contains(i);
                });
            }

            // Unlike sorting, the search does not restore the previous selection; it was cleared
            // above.
            if (Device.RuntimePlatform == "iOS")
            {
                ListaProvvigioniArticoli =
                    new ObservableCollection<CellProvvigioniArticoliViewModel>(
                        ProvvigioniArticoloCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ProvvigioniArticoloCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i =>
                {
                    ListaProvvigioniArticoli.Add(i);
                });
            }

            // Totals now cover only the rows that passed the filter.
            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniArticoloCompleteCollection.Count(i=>i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Shows every row again and empties TextFilter; the current sort order is kept because the
        /// complete collection is not reordered.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;

            TextFilter = string.Empty;
            ClearListaProvvigioniArticoli();

            await Task.Delay(150);

            ProvvigioniArticoloCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });


            if (Device.RuntimePlatform == "iOS")
            {
                ListaProvvigioniArticoli = new ObservableCollection<CellProvvigioniArticoliViewModel>(ProvvigioniArticoloCompleteCollection);
            }
            else
            {
                ProvvigioniArticoloCompleteCollection.Take(_pageSize).ForEach(i =>
                {
                    ListaProvvigioniArticoli.Add(i);
                });
            }

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniArticoloCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }
        #endregion

        #region Ordinamento
        /// <summary>
        /// Sort state as a signed column number: 1 description, 2 line number, 3 unit, 4 quantity,
        /// 5 gross price, 6 discounts, 7 net price, 8 net amount, 9 percentage, 10 commission.
        /// Positive means ascending, negative descending, and it is 0 before the first load.
        /// </summary>
        private int _tipoOrdinamento;
        public int TipoOrdinamento
        {
            get => _tipoOrdinamento;
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged("TipoOrdinamento");
            }
        }

        /// <summary>
        /// Every sort method keeps this in step with the sign of TipoOrdinamento.
        /// </summary>
        private bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente
        {
            get => _isOrdinamentoCrescente;
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged("IsOrdinamentoCrescente");
            }
        }

        public Command OrdinamentoArticolo { get; private set; }
        public Command OrdinamentoRiga { get; private set; }
        public Command OrdinamentoUM { get; private set; }
        public Command OrdinamentoQta { get; private set; }
        public Command OrdinamentoLordo { get; private set; }
        public Command OrdinamentoSconti { get; private set; }
        public Command OrdinamentoNetto { get; private set; }
        public Command OrdinamentoImponibile { get; private set; }
        public Command OrdinamentoPercentuale { get; private set; }
        public Command OrdinamentoProvvigione { get; private set; }

        /// <summary>
        /// Same pattern as the other nine sort methods: tapping the active column flips both sign
        /// and direction, while tapping another column keeps the current direction. From -10, a tap
        /// here gives -1 and a descending sort by description; a second tap gives 1 and ascending.
        /// </summary>
        private void OrderByDescrizioneArticolo()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;

            if (IsOrdinamentoCrescente)
            {
                // OrderBy is stable, so rows with equal keys keep their previous relative order.
                // IsVisible travels with each cell into the new list, so the current filter is
                // kept.
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.DescrizioneArticolo).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.DescrizioneArticolo).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByNumeroRiga()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;

            if (IsOrdinamentoCrescente)
            {
                // Sorts by the line number held inside the row's DDT key.
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.PKRigaDDT.NumeroRiga).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.PKRigaDDT.NumeroRiga).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByUnitaMisura()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.UMArticolo).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.UMArticolo).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByQuantita()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.Quantita).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.Quantita).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByLordo()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.PrezzoLordo).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.PrezzoLordo).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderBySconti()
        {
            if (Math.Abs(TipoOrdinamento) == 6)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.Sconti.GrigliaScontiAsString).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.Sconti.GrigliaScontiAsString).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByNetto()
        {
            if (Math.Abs(TipoOrdinamento) == 7)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.PrezzoNetto).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.PrezzoNetto).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByImporto()
        {
            if (Math.Abs(TipoOrdinamento) == 8)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8;

            if (IsOrdinamentoCrescente)
            {
                // The Imponibile command sorts by the row's net amount, the same value summed into
                // TotaleImponibile.
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.ImportoNetto).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.ImportoNetto).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByPercentuale()
        {
            if (Math.Abs(TipoOrdinamento) == 9)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 9 : -9;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.Percentuale).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.Percentuale).ToList();
                OrderListaByParametro();
            }
        }

        private void OrderByProvvigione()
        {
            if (Math.Abs(TipoOrdinamento) == 10)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 10 : -10;

            if (IsOrdinamentoCrescente)
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderBy(i => i.RigaProvvigioneDDT.Provvigione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniArticoloCompleteCollection = ProvvigioniArticoloCompleteCollection.OrderByDescending(i => i.RigaProvvigioneDDT.Provvigione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Rebuilds the display list after a sort and tries to keep the selected row. The selection
        /// is read before ItemSelezionato is cleared and matched back by the article's internal
        /// code; if several rows share that code, the first one in the new order is reselected.
        /// </summary>
        private async void OrderListaByParametro()
        {
            var codiceSelezionato = ItemSelezionato?.RigaProvvigioneDDT.CodiceInternoArticolo;

            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;

            ClearListaProvvigioniArticoli();

            await Task.Delay(150);

            if (Device.RuntimePlatform == "iOS")
            {
                ListaProvvigioniArticoli =
                    new ObservableCollection<CellProvvigioniArticoliViewModel>(ProvvigioniArticoloCompleteCollection.Where(i => i.IsVisible));
                // If the code is no longer among the visible rows, FirstOrDefault gives null and
                // the selection stays empty.
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    IsRefreshing = true;
                    ItemSelezionato = ListaProvvigioniArticoli.FirstOrDefault(i => i.RigaProvvigioneDDT.CodiceInternoArticolo == codiceSelezionato);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    // If no line has the code, IndexOf returns -1 and the division gives 0, so
                    // _page becomes 0.
                    var iIndex = ProvvigioniArticoloCompleteCollection.IndexOf(ProvvigioniArticoloCompleteCollection.FirstOrDefault(i => i.RigaProvvigioneDDT.CodiceInternoArticolo == codiceSelezionato));
                    // Enough pages are loaded to include the selected line. For example, index 45
                    // gives 45/30 = 1, so 60 lines are loaded. _page is then used by NextPage to
                    // continue from there.
                    _page = iIndex / _pageSize;
                    ProvvigioniArticoloCompleteCollection.Where(i => i.IsVisible).Take((_page + 1) * _pageSize).ForEach(i =>
                    {
                        ListaProvvigioniArticoli.Add(i);
                    });
                    IsRefreshing = true;
                    ItemSelezionato = ListaProvvigioniArticoli.FirstOrDefault(i => i.RigaProvvigioneDDT.CodiceInternoArticolo == codiceSelezionato);
                }
                else
                {
                    // Without a previous selection only the first page of visible rows is loaded.
                    ProvvigioniArticoloCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i =>
                    {
                        ListaProvvigioniArticoli.Add(i);
                    });
                }
            }

            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniArticoloCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }
        #endregion


        #region Totale
        private string _totaleArticoli;
        public string TotaleArticoli
        {
            get => _totaleArticoli;
            set
            {
                _totaleArticoli = value;
                RaisePropertyChanged("TotaleArticoli");
            }
        }

        private string _totaleImponibile;
        public string TotaleImponibile
        {
            get => _totaleImponibile;
            set
            {
                _totaleImponibile = value;
                RaisePropertyChanged("TotaleImponibile");
            }
        }

        private string _totalePercentuale;
        public string TotalePercentuale
        {
            get => _totalePercentuale;
            set
            {
                _totalePercentuale = value;
                RaisePropertyChanged("TotalePercentuale");
            }
        }

        private string _totaleProvvigione;
        public string TotaleProvvigione
        {
            get => _totaleProvvigione;
            set
            {
                _totaleProvvigione = value;
                RaisePropertyChanged("TotaleProvvigione");
            }
        }

        /// <summary>
        /// Recomputes the four totals from visible rows only, regardless of how many are in the
        /// display list. The singular label is used only for exactly 1 row, so 0 takes the plural.
        /// </summary>
        private void SetTotali()
        {
            var totaleRighe = ProvvigioniArticoloCompleteCollection.Count(i => i.IsVisible);

            if (totaleRighe == 1)
                TotaleArticoli = totaleRighe.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaProvvigioniArticoli.articolo");
            else
                TotaleArticoli = totaleRighe.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaProvvigioniArticoli.articoli");

            var totaleImponibile = ProvvigioniArticoloCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaProvvigioneDDT.ImportoNetto);
            // Format "#,0.00" gives group separators and two decimals, using the current culture's
            // symbols.
            TotaleImponibile = totaleImponibile.ToString("#,0.00");

            var totaleProvvigione = ProvvigioniArticoloCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaProvvigioneDDT.Provvigione);
            TotaleProvvigione = totaleProvvigione.ToString("#,0.00");

            // The percentage is total commission over total net amount, not an average of row
            // percentages: 150.00 over 2,000.00 gives 150*100/2000 = 7.50. A zero net amount
            // yields 0 instead of dividing by zero.
            var totale = totaleImponibile != 0 ? totaleProvvigione * 100 / totaleImponibile : 0;
            TotalePercentuale = totale.ToString("#,0.00");
        }
        #endregion

        /// <summary>
        /// Empties both lists before dropping them, so the view sees an empty display list and then
        /// the change to null. The null checks make a second call leave the collections alone; once
        /// disposed, loading, searching and sorting cannot run again because they use the
        /// collections directly.
        /// </summary>
        public void Dispose()
        {
            if (ProvvigioniArticoloCompleteCollection != null)
            {
                ClearProvvigioniArticoloCompleteCollection();
                ProvvigioniArticoloCompleteCollection = null;
            }

            if (ListaProvvigioniArticoli != null)
            {
                ClearListaProvvigioniArticoli();
                ListaProvvigioniArticoli = null;
            }
            NextPageCommand = null;
            Search = null;
            Clear = null;
            OrdinamentoArticolo = null;
            OrdinamentoRiga = null;
            OrdinamentoUM = null;
            OrdinamentoQta = null;
            OrdinamentoLordo = null;
            OrdinamentoSconti = null;
            OrdinamentoNetto = null;
            OrdinamentoImponibile = null;
            OrdinamentoPercentuale = null;
            OrdinamentoProvvigione = null;
        }
        /// <summary>
        /// Null-guarded because Dispose sets the collection to null.
        /// </summary>
        private void ClearProvvigioniArticoloCompleteCollection()
        {
            if (ProvvigioniArticoloCompleteCollection != null)
            {
                ProvvigioniArticoloCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// Null-guarded for the same reason; Dispose also sets the display list to null.
        /// </summary>
        private void ClearListaProvvigioniArticoli()
        {
            if (ListaProvvigioniArticoli != null)
            {
                ListaProvvigioniArticoli.Clear();
            }
        }
    }
}

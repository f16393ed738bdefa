/*
 * Builds a customer commission list that can be filtered, sorted and totalled.
 * LoadProvvigioniCliente fills ProvvigioniClientiCompleteCollection with one cell view model per
 * row. Search, clear and the five sort commands then work on that set, either by marking cells
 * IsVisible or by reordering it, and rebuild the bound ListaProvvigioniClienti from it. On iOS the
 * bound list gets all visible cells at once; on other platforms it is filled 30 at a time, and
 * NextPageCommand appends more as scrolling nears the end. Each rebuild opens the loading popup,
 * resets paging and selection, and ends by setting StatoPannello to the list or the empty state.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.CustomView;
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

namespace BraneLio.Forms.StatoEconomico.Provvigioni
{
    public class ListaProvvigioniClientiViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// The full working set in the current sort order. Filtering never removes cells; it only
        /// flips IsVisible, so the bound list is always rebuilt from this set.
        /// </summary>
        public List<CellProvvigioniClientiViewModel> ProvvigioniClientiCompleteCollection { get; set; } = new List<CellProvvigioniClientiViewModel>();
        /// <summary>
        /// On iOS this collection is replaced by a new instance. On other platforms it is cleared
        /// and appended to in place.
        /// </summary>
        private ObservableCollection<CellProvvigioniClientiViewModel> _listaProvvigioniClienti = new ObservableCollection<CellProvvigioniClientiViewModel>();
        private CellProvvigioniClientiViewModel _itemSelezionato;
        /// <summary>
        /// A public field, so changing it raises no change notification. It is set to true just
        /// before a selection is restored after sorting, and nothing in this class sets it back.
        /// </summary>
        public bool IsRefreshing;
        /// <summary>
        /// Zero-based index of the last 30-row page appended to the bound list on non-iOS
        /// platforms. NextPage and the selection restore after sorting both advance it.
        /// </summary>
        private int _page;
        private readonly int _pageSize = 30;
        public string RiferimentoAgenteSelezionato;
        public bool IsSelectedAllAgenti;
        /// <summary>
        /// Bound panel state: Caricamento while a rebuild runs, then Visualizzazione or
        /// NessunElemento depending on whether any visible cell remains.
        /// </summary>
        private StatePanel _statoPannello;
        #region Constructor

        public ListaProvvigioniClientiViewModel()
        {
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);
            OrdinamentoCodiceCliente = new Command(OrderByCodiceCliente);
            OrdinamentoDescrizioneCliente = new Command(OrderByDescrizioneCliente);
            OrdinamentoImponibile = new Command(OrderByImponibile);
            OrdinamentoPercentuale = new Command(OrderByPercentuali);
            OrdinamentoProvvigione = new Command(OrderByProvvigioni);

            // Paging is wired only off iOS, because iOS always receives the whole visible set. On
            // iOS NextPageCommand stays null.
            if (Device.RuntimePlatform != Device.iOS)
                NextPageCommand = new Command<CellProvvigioniClientiViewModel>(NextPage);
        }

        #endregion

        #region Property

        public ObservableCollection<CellProvvigioniClientiViewModel> ListaProvvigioniClienti
        {
            get => _listaProvvigioniClienti;
            set
            {
                _listaProvvigioniClienti = value;
                RaisePropertyChanged("ListaProvvigioniClienti");
            }
        }
        /// <summary>
        /// Choosing a row while select-all is active cancels select-all. With _itemSelezionato null
        /// and IsActiveSelectedAll true, IsActiveSelectedAll becomes false and clears every visible
        /// cell's flag. Its own reset of ItemSelezionato to null is then a no-op because the value
        /// is already null, and only after that is the new row stored.
        /// </summary>
        public CellProvvigioniClientiViewModel ItemSelezionato
        {
            get => _itemSelezionato;
            set
            {
                if (_itemSelezionato != value)
                {
                    if (_itemSelezionato == null && IsActiveSelectedAll)
                        IsActiveSelectedAll = false;
                    _itemSelezionato = value;
                    RaisePropertyChanged("ItemSelezionato");
                }
            }
        }

        public Command<CellProvvigioniClientiViewModel> NextPageCommand { get; private set; }


        public StatePanel StatoPannello
        {
            get => _statoPannello;
            set
            {
                _statoPannello = value;
                RaisePropertyChanged("StatoPannello");
            }
        }

        /// <summary>
        /// This method is async void, so it returns to the caller at the first await, before the
        /// list is filled. It resets the filter, selection and paging, rebuilds the cell set from
        /// the raw rows, and applies the default sort by commission, highest first.
        /// </summary>
        public async void LoadProvvigioniCliente(List<RigaProvvigione> provvigioniGrezze, string codiceInternoAgente, bool isSelectedAllAgenti)
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            // Reset Filtri
            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            TextFilter = string.Empty;

            ClearProvvigioniClientiCompleteCollection();
            ClearListaProvvigioniClienti();

            // Yields for 150 ms after the loading state and the cleared lists are set, so the
            // rebuild below runs in a later continuation.
            await Task.Delay(150);

            RiferimentoAgenteSelezionato = codiceInternoAgente;
            IsSelectedAllAgenti = isSelectedAllAgenti;

            List<RigaProvvigione> provvigioni = provvigioniGrezze;

            // An empty or null agent code keeps the rows of all agents. Otherwise only rows whose
            // CodiceInternoAgente matches exactly are kept.
            if (!string.IsNullOrEmpty(codiceInternoAgente))
                provvigioni = provvigioniGrezze.Where(i => i.CodiceInternoAgente == codiceInternoAgente).ToList();

            // The business layer call processes the rows first. Only rows with TipoVisualizzazione
            // 2 are kept, and they are ordered by Provvigione descending.
            List<RigaProvvigione> provvigioneOrdinateByPercentuale = GestioneAmministrazioneEStatistiche.GetProvvigioni01_OrdinamentoEFiltri(Ambiente.ambienteCorrente, 0, false, false, true, provvigioni).Where(i => i.TipoVisualizzazione == 2).ToList().OrderByDescending(i => i.Provvigione).ToList();

            // -5 records the sort applied just above: column 5 (commission), descending. The first
            // tap on the commission header therefore flips it to ascending.
            TipoOrdinamento = -5;
            IsOrdinamentoCrescente = false;
            provvigioneOrdinateByPercentuale.ForEach(i => ProvvigioniClientiCompleteCollection.Add(new CellProvvigioniClientiViewModel(i)));

            if (Device.RuntimePlatform == Device.iOS)
                ListaProvvigioniClienti = new ObservableCollection<CellProvvigioniClientiViewModel>(ProvvigioniClientiCompleteCollection);
            else
                ProvvigioniClientiCompleteCollection.Take(_pageSize).ForEach(i => ListaProvvigioniClienti.Add(i));

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            // Counts every cell rather than only visible ones. Right after a load no search has
            // been applied yet.
            StatoPannello = ProvvigioniClientiCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Called as each row appears. It loads the next page when the row is 5 before the end of
        /// what is loaded: with _page 0 the trigger is index 25, so _page becomes 1 and visible
        /// rows 30 to 59 are appended.
        /// </summary>
        private async void NextPage(CellProvvigioniClientiViewModel cellLista)
        {
            if (ListaProvvigioniClienti.IndexOf(cellLista) == ((_page + 1) * _pageSize) - 5)
            {
                _page++;
                await Task.Delay(150);
                // Skip and Take count visible cells only, so the pages follow the filtered order.
                // The index test above uses the bound list, which holds only visible cells.
                ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => ListaProvvigioniClienti.Add(i));
            }
        }

        #endregion

        #region Selezione

        private bool _isActiveSelectedAll;
        /// <summary>
        /// Setting this clears the single selection and sets IsSelectedAll on visible cells only.
        /// Hidden cells keep whatever flag they had. LabelSelectedAll is notified too, because its
        /// text depends on this value.
        /// </summary>
        public bool IsActiveSelectedAll
        {
            get => _isActiveSelectedAll;
            set
            {
                if (_isActiveSelectedAll != value)
                {
                    _isActiveSelectedAll = value;
                    RaisePropertyChanged("IsActiveSelectedAll");
                    RaisePropertyChanged("LabelSelectedAll");

                    ItemSelezionato = null;

                    if (_isActiveSelectedAll)
                        ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible).ForEach(i => i.IsSelectedAll = true);
                    else
                        ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible).ForEach(i => i.IsSelectedAll = false);
                }
            }
        }

        public string LabelSelectedAll
        {
            get
            {
                if (!IsActiveSelectedAll)
                    return TranslateHelper.GetLabel("ListaProvvigioniClienti.SelezionaTutti");
                else
                    return TranslateHelper.GetLabel("ListaProvvigioniClienti.DeselezionaTutti");
            }
        }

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
        /// Rebuilds the visible set from TextFilter. Each cell is first made visible, then each
        /// search term must be found in its code or its company name. Terms are ANDed, and code and
        /// name are ORed per term.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;

            ClearListaProvvigioniClienti();

            await Task.Delay(150);

            // The helper returns the search terms and a Regex. The Regex removes matching
            // characters from the code and the name before they are compared.
            string[] splitedStringLower = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);
            // Visible true
            ProvvigioniClientiCompleteCollection.ForEach(i => i.IsVisible = true);

            // filtro
            foreach (CellProvvigioniClientiViewModel cellListaClienti in ProvvigioniClientiCompleteCollection)
                splitedStringLower.ForEach(i => cellListaClienti.IsVisible &= rex.Replace(cellListaClienti.RigaProvvigione.CodiceCliente, "").ToUpper().Contains(i) || rex.Replace(cellListaClienti.RigaProvvigione.RagioneSocialeCliente, "").ToUpper().Contains(i));

            if (Device.RuntimePlatform == Device.iOS)
                ListaProvvigioniClienti = new ObservableCollection<CellProvvigioniClientiViewModel>(ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible));
            else
                ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaProvvigioniClienti.Add(i));

            // Totals follow the filter, because SetTotali sums only visible cells.
            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniClientiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Shows all cells again and empties TextFilter. The current sort order is kept, because
        /// the complete collection is not reordered.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            TextFilter = string.Empty;

            ClearListaProvvigioniClienti();

            await Task.Delay(150);

            // filtro
            ProvvigioniClientiCompleteCollection.ForEach(i => i.IsVisible = true);

            if (Device.RuntimePlatform == Device.iOS)
                ListaProvvigioniClienti = new ObservableCollection<CellProvvigioniClientiViewModel>(ProvvigioniClientiCompleteCollection);
            else
                ProvvigioniClientiCompleteCollection.Take(_pageSize).ForEach(i => ListaProvvigioniClienti.Add(i));

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniClientiCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        #endregion

        #region Ordinamento

        private int _tipoOrdinamento;
        /// <summary>
        /// The sign holds the direction and the absolute value the column. 1 is customer code, 2 is
        /// name, 3 is taxable amount, 4 is percentage and 5 is commission. The value is bound so
        /// the view can mark the active header.
        /// </summary>
        public int TipoOrdinamento
        {
            get => _tipoOrdinamento;
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged("TipoOrdinamento");
            }
        }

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

        public Command OrdinamentoCodiceCliente { get; private set; }
        public Command OrdinamentoDescrizioneCliente { get; private set; }
        public Command OrdinamentoImponibile { get; private set; }
        public Command OrdinamentoPercentuale { get; private set; }
        public Command OrdinamentoProvvigione { get; private set; }

        /// <summary>
        /// The five OrderBy methods share one rule. Tapping the active column flips the sign and
        /// the direction. Tapping a new column keeps the current direction. From -5 (descending),
        /// tapping code gives -1, still descending; tapping code again gives 1, ascending.
        /// </summary>
        private void OrderByCodiceCliente()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;

            // ToList assigns a new sorted list to the property. Visibility flags travel with the
            // cells, so the active filter survives the sort.
            if (IsOrdinamentoCrescente)
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderBy(i => i.RigaProvvigione.CodiceCliente).ToList();
            else
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderByDescending(i => i.RigaProvvigione.CodiceCliente).ToList();

            OrderListaByParametro();
        }

        private void OrderByDescrizioneCliente()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;

            if (IsOrdinamentoCrescente)
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderBy(i => i.RigaProvvigione.RagioneSocialeCliente).ToList();
            else
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderByDescending(i => i.RigaProvvigione.RagioneSocialeCliente).ToList();

            OrderListaByParametro();
        }

        private void OrderByImponibile()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;

            if (IsOrdinamentoCrescente)
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderBy(i => i.RigaProvvigione.Imponibile).ToList();
            else
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderByDescending(i => i.RigaProvvigione.Imponibile).ToList();

            OrderListaByParametro();
        }

        private void OrderByPercentuali()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;

            if (IsOrdinamentoCrescente)
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderBy(i => i.RigaProvvigione.Percentuale).ToList();
            else
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderByDescending(i => i.RigaProvvigione.Percentuale).ToList();

            OrderListaByParametro();
        }

        private void OrderByProvvigioni()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;

            if (IsOrdinamentoCrescente)
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderBy(i => i.RigaProvvigione.Provvigione).ToList();
            else
                ProvvigioniClientiCompleteCollection = ProvvigioniClientiCompleteCollection.OrderByDescending(i => i.RigaProvvigione.Provvigione).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Rebuilds the bound list after a sort and tries to keep the selected customer selected.
        /// Totals are not recomputed, because sorting does not change which cells are visible.
        /// </summary>
        private async void OrderListaByParametro()
        {
            // The customer code is captured before ItemSelezionato is cleared below, because it is
            // needed to find the same row in the new order.
            string codiceSelezionato = ItemSelezionato?.RigaProvvigione.CodiceInternoCliente;

            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            ClearListaProvvigioniClienti();

            await Task.Delay(150);

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaProvvigioniClienti = new ObservableCollection<CellProvvigioniClientiViewModel>(ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible));

                // The row is looked up again by CodiceInternoCliente, because the cell object's
                // position has changed. If no visible cell has that code, FirstOrDefault returns
                // null and nothing stays selected.
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    IsRefreshing = true;
                    ItemSelezionato = ListaProvvigioniClienti.FirstOrDefault(i => i.RigaProvvigione.CodiceInternoCliente == codiceSelezionato);
                }
            }
            else
            {
                // Enough pages are loaded to include the previously selected row. The page is its
                // index / 30, so index 65 gives page 2, and 90 visible rows are added at once.
                // Later NextPage calls then continue after page 2.
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    // The index is taken in the complete collection, which includes hidden cells.
                    int indexSelezionato = ProvvigioniClientiCompleteCollection.IndexOf(ProvvigioniClientiCompleteCollection.FirstOrDefault(i => i.RigaProvvigione.CodiceInternoCliente == codiceSelezionato));
                    // Integer division gives the page holding that index.
                    _page = indexSelezionato / _pageSize;

                    ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible).Take((_page + 1) * _pageSize).ForEach(i => ListaProvvigioniClienti.Add(i));

                    IsRefreshing = true;
                    ItemSelezionato = ListaProvvigioniClienti.FirstOrDefault(i => i.RigaProvvigione.CodiceInternoCliente == codiceSelezionato);
                }
                else
                    ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaProvvigioniClienti.Add(i));
            }

            // On iOS the popup closes here without ever refreshing the totals.
            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniClientiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        #endregion

        #region Totali

        private string _totaleClienti;
        public string TotaleClienti
        {
            get => _totaleClienti;
            set
            {
                _totaleClienti = value;
                RaisePropertyChanged("TotaleClienti");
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
        /// Recomputes the footer over visible cells and formats them as text. The customer count
        /// uses the singular label only when it is exactly 1.
        /// </summary>
        private void SetTotali()
        {
            int totaleClienti = ProvvigioniClientiCompleteCollection.Count(i => i.IsVisible);
            if (totaleClienti == 1)
                TotaleClienti = totaleClienti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaProvvigioniClienti.cliente");
            else
                TotaleClienti = totaleClienti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaProvvigioniClienti.clienti");


            decimal totaleImponibile = ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaProvvigione.Imponibile);

            TotaleImponibile = totaleImponibile.ToString("#,0.00");
            decimal tot = ProvvigioniClientiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaProvvigione.Provvigione);
            TotaleProvvigione = tot.ToString("#,0.00");
            // The overall percentage is weighted, total commission over total taxable amount, not
            // an average of the row percentages. For example, 150 over 2,000 gives 7.50. A zero
            // taxable total gives 0 instead of dividing by zero.
            decimal totalePercentuale = totaleImponibile != 0 ? ((tot * 100) / totaleImponibile) : 0;
            TotalePercentuale = totalePercentuale.ToString("#,0.00");
        }

        #endregion

        #region Metodi Public

        /// <summary>
        /// Clears both collections before setting them to null, and drops every command reference.
        /// Bound views therefore lose their items and commands.
        /// </summary>
        public void Dispose()
        {
            if (ListaProvvigioniClienti != null)
            {
                ClearListaProvvigioniClienti();
                ListaProvvigioniClienti = null;
            }

            if (ProvvigioniClientiCompleteCollection != null)
            {
                ClearProvvigioniClientiCompleteCollection();
                ProvvigioniClientiCompleteCollection = null;
            }

            NextPageCommand = null;

            Search = null;
            Clear = null;

            OrdinamentoCodiceCliente = null;
            OrdinamentoDescrizioneCliente = null;
            OrdinamentoImponibile = null;
            OrdinamentoPercentuale = null;
            OrdinamentoProvvigione = null;
        }

        #endregion

        #region Metodi Private

        /// <summary>
        /// The null check is needed because Dispose sets the collection to null.
        /// </summary>
        void ClearProvvigioniClientiCompleteCollection()
        {
            if (ProvvigioniClientiCompleteCollection != null)
            {
                ProvvigioniClientiCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// The same null guard as above, since Dispose also sets the bound list to null.
        /// </summary>
        private void ClearListaProvvigioniClienti()
        {
            if (ListaProvvigioniClienti != null)
            {
                ListaProvvigioniClienti.Clear();
            }
        }

        #endregion
    }
}

/*
 * Backs a list screen of commission rows per document, with agent and client filtering, text
 * search, four sortable columns and totals. LoadProvvigioniDocumento fills
 * ProvvigioniDocumentoCompleteCollection, the master list. ListaProvvigioniDocumenti is the bound
 * list: on iOS it holds every visible item at once, and elsewhere it grows in pages of 30 as
 * NextPage fires near its end. Searching only toggles each cell's IsVisible flag, and sorting
 * reorders the master list before calling OrderListaByParametro to rebuild the bound list. Each
 * rebuild opens the loading popup, resets page and selection, empties the bound list, waits 150
 * ms, refills it and sets StatoPannello to display or no-items.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DLToolkit.Forms.Controls;
using System.Threading.Tasks;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System.Collections.ObjectModel;

namespace BraneLio.Forms.StatoEconomico.Provvigioni
{
    public class ListaProvvigioniDocumentiViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Master list of all cells from the last load, hidden ones included. The sort methods
        /// replace this reference with a new sorted list, so code holding the old list does not see
        /// the new order.
        /// </summary>
        public List<CellProvvigioniDocumentiViewModel> ProvvigioniDocumentoCompleteCollection { get; set; } = new List<CellProvvigioniDocumentiViewModel>();
        /// <summary>
        /// Set to true just before a row is reselected after sorting; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool IsRefreshing = false;
        /// <summary>
        /// Bound list shown by the view. On iOS it is replaced wholesale; elsewhere it is cleared
        /// and appended to page by page.
        /// </summary>
        private ObservableCollection<CellProvvigioniDocumentiViewModel> _listaProvvigioniDocumenti = new ObservableCollection<CellProvvigioniDocumentiViewModel>();

        private CellProvvigioniDocumentiViewModel _itemSelezionato;
        /// <summary>
        /// Zero-based index of the last page appended on non-iOS platforms; every rebuild resets it
        /// to 0.
        /// </summary>
        private int _page = 0;
        private readonly int _pageSize = 30;

        /// <summary>
        /// Stored from the arguments of the last LoadProvvigioniDocumento call.
        /// </summary>
        public string RiferimentoClienteSelezionato;
        public bool IsSelectedAllClienti;

        public ListaProvvigioniDocumentiViewModel()
        {
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);

            OrdinamentoDocumento = new Command(OrderByChiaveDocumento);
            OrdinamentoImponibile = new Command(OrderByImponibile);
            OrdinamentoPercentuale = new Command(OrderByPercentuali);
            OrdinamentoProvvigione = new Command(OrderByProvvigioni);

            // Only non-iOS platforms page the list, so on iOS NextPageCommand stays null.
            if (Device.RuntimePlatform != Device.iOS)
            {
                NextPageCommand = new Command<CellProvvigioniDocumentiViewModel>(NextPage);
            }
        }


        public ObservableCollection<CellProvvigioniDocumentiViewModel> ListaProvvigioniDocumenti
        {
            get { return _listaProvvigioniDocumenti; }
            set
            {
                _listaProvvigioniDocumenti = value;
                RaisePropertyChanged(nameof(ListaProvvigioniDocumenti));
            }
        }

        public CellProvvigioniDocumentiViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                // The equality check skips the change notification when the same item is assigned
                // again.
                if (_itemSelezionato != value)
                {
                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));
                }
            }
        }

        public Command<CellProvvigioniDocumentiViewModel> NextPageCommand { get; private set; }


        private CustomView.PannelloCaricamentoLista.StatePanel _statoPannello;

        public CustomView.PannelloCaricamentoLista.StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged(nameof(StatoPannello));
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it: control returns at the first await and
        /// the list fills after the delay. provvigioniGrezze must not be null. A null or empty
        /// agent or client code applies no filter on that field.
        /// </summary>
        public async void LoadProvvigioniDocumento(List<RigaProvvigione> provvigioniGrezze, string codiceInternoAgente, string codiceInternoCliente, bool isSelectedAllClienti)
        {
            //inizializzazioni comuni
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            // These resets run before the delay so that the view shows an empty list in the
            // loading state.
            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearProvvigioniDocumentoCompleteCollection();
            ClearListaProvvigioniDocumenti();

            // The delay yields to the UI so the popup and loading panel can render before the
            // synchronous filtering and filling.
            await Task.Delay(150);

            RiferimentoClienteSelezionato = codiceInternoCliente;
            IsSelectedAllClienti = isSelectedAllClienti;

            var provvigioni = provvigioniGrezze;
            if (!string.IsNullOrEmpty(codiceInternoAgente))
            {
                provvigioni = provvigioni.Where(i => i.CodiceInternoAgente == codiceInternoAgente).ToList();
            }
            if (!string.IsNullOrEmpty(codiceInternoCliente))
            {
                provvigioni = provvigioni.Where(i => i.CodiceInternoCliente == codiceInternoCliente).ToList();
            }
            // Keeps only rows whose TipoVisualizzazione is 1 and sorts them by Provvigione in
            // descending order, which matches the TipoOrdinamento of -4 set below.
            var provvigioniDocumentoCompletiOrdinate = GestioneAmministrazioneEStatistiche.GetProvvigioni01_OrdinamentoEFiltri(Login.BraneLio.Ambiente.ambienteCorrente, 0, false, true, false, provvigioni).Where(x => x.TipoVisualizzazione == 1).ToList().OrderByDescending(i => i.Provvigione).ToList();

            // The absolute value picks the sort column (1 document key, 2 taxable amount, 3
            // percentage, 4 commission) and the sign gives the direction, so -4 means commission,
            // descending.
            TipoOrdinamento = -4;
            IsOrdinamentoCrescente = false;
            provvigioniDocumentoCompletiOrdinate.ForEach(i =>
            {
                ProvvigioniDocumentoCompleteCollection.Add(new CellProvvigioniDocumentiViewModel(i));
            });

            // iOS receives every row at once; other platforms get the first 30 and leave the rest
            // to NextPage.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaProvvigioniDocumenti = new ObservableCollection<CellProvvigioniDocumentiViewModel>(ProvvigioniDocumentoCompleteCollection);
            }
            else
            {
                ProvvigioniDocumentoCompleteCollection.Take(_pageSize).ForEach(i =>
                {
                    ListaProvvigioniDocumenti.Add(i);
                });
            }

            // Totals cover every visible row, not just the rows loaded into the bound list.
            SetTotali();
            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniDocumentoCompleteCollection.Count > 0 ? CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
        }

        /// <summary>
        /// The view calls this for each item it is about to show. A page loads only when that item
        /// sits fifth from the end of the loaded pages. For example, with _page 0 the item at index
        /// 25 triggers loading the visible items 30–59, and the next trigger is index 55. Because
        /// the match is exact, each threshold fires once.
        /// </summary>
        private async void NextPage(CellProvvigioniDocumentiViewModel cellaListaStatoCliente)
        {
            if (ListaProvvigioniDocumenti.IndexOf(cellaListaStatoCliente) == ((_page + 1) * _pageSize) - 5)
            {
                // The page is advanced before the delay, so a repeat call for the same item during
                // the wait no longer matches the threshold.
                _page++;
                await Task.Delay(150);
                // Skips the pages already shown among visible cells. Near the end Take returns
                // fewer items, and past the end it returns none.
                ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible == true).Skip(_page * _pageSize).Take(_pageSize).ForEach(i =>
                {
                    ListaProvvigioniDocumenti.Add(i);
                });
            }
        }

        public Command Search { get; set; }
        public Command Clear { get; set; }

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

        /// <summary>
        /// Unlike ClearFilter, this keeps TextFilter. GetSplitFilterStandard returns the search
        /// terms together with a regex that strips characters from the field text before the
        /// comparison.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            ClearListaProvvigioniDocumenti();

            await Task.Delay(150);

            var arraySplittedTextFilter = GestioneUtility.GetSplitFilterStandard(TextFilter, out System.Text.RegularExpressions.Regex rex);

            // Visibility is reset first so that each search starts from all rows rather than
            // narrowing the previous result.
            ProvvigioniDocumentoCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });
            // A row stays visible only if every term is contained in at least one of causale, year
            // or number, each stripped by rex and uppercased. With terms "FT" and "15", a row
            // needs some field containing FT and some field containing 15. If there are no terms,
            // every row stays visible.
            foreach (var cellListaDocumenti in ProvvigioniDocumentoCompleteCollection)
            {
                arraySplittedTextFilter.ForEach(i =>
                {
                    // &= keeps a row hidden once any term fails to match.
                    cellListaDocumenti.IsVisible &=
                         (rex.Replace(cellListaDocumenti.RigaProvvigione.PKFattura.CausaleDocumento, "").ToUpper().Contains(i) ||
                          rex.Replace(cellListaDocumenti.RigaProvvigione.PKFattura.AnnoDocumento.ToString(), "").ToUpper().Contains(i) ||
                          rex.Replace(cellListaDocumenti.RigaProvvigione.PKFattura.NumeroDocumento.ToString(), "").ToUpper().Contains(i));
                });
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaProvvigioniDocumenti = new ObservableCollection<CellProvvigioniDocumentiViewModel>(ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible == true).Take(_pageSize).ForEach(i =>
                {
                    ListaProvvigioniDocumenti.Add(i);
                });
            }
            SetTotali();
            PopUpManager.ClosePopUpCaricamento();
            // The panel state follows the visible count, so a search that matches nothing shows
            // the no-items state.
            StatoPannello = ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible).Count() > 0 ? CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
        }

        /// <summary>
        /// Makes every row visible again and empties the search text. The current sort order is
        /// kept, because the master list is not reordered.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearListaProvvigioniDocumenti();

            await Task.Delay(150);

            ProvvigioniDocumentoCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaProvvigioniDocumenti = new ObservableCollection<CellProvvigioniDocumentiViewModel>(ProvvigioniDocumentoCompleteCollection);
            }
            else
            {
                ProvvigioniDocumentoCompleteCollection.Take(_pageSize).ForEach(i =>
                {
                    ListaProvvigioniDocumenti.Add(i);
                });
            }

            SetTotali();
            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniDocumentoCompleteCollection.Count > 0 ? CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
        }

        #region ORDINAMENTO
        private int _tipoOrdinamento;
        public int TipoOrdinamento
        {
            get { return _tipoOrdinamento; }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(nameof(TipoOrdinamento));
            }
        }

        private bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
            }
        }

        public Command OrdinamentoDocumento { get; private set; }
        public Command OrdinamentoImponibile { get; private set; }
        public Command OrdinamentoPercentuale { get; private set; }
        public Command OrdinamentoProvvigione { get; private set; }

        /// <summary>
        /// Choosing the active column again flips both the sign and IsOrdinamentoCrescente.
        /// Choosing another column keeps the current direction and switches the column. For
        /// example, from -4 this gives -1, which sorts by ChiaveDocumento descending, and a second
        /// call gives 1, which sorts ascending.
        /// </summary>
        private void OrderByChiaveDocumento()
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
                // Hidden rows are reordered too, so clearing the filter later keeps this order.
                // LINQ OrderBy is stable, so ties keep their previous relative order.
                ProvvigioniDocumentoCompleteCollection = ProvvigioniDocumentoCompleteCollection.OrderBy(i => i.ChiaveDocumento).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniDocumentoCompleteCollection = ProvvigioniDocumentoCompleteCollection.OrderByDescending(i => i.ChiaveDocumento).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// The same toggle pattern as OrderByChiaveDocumento, with column 2 for the taxable amount.
        /// </summary>
        private void OrderByImponibile()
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
                ProvvigioniDocumentoCompleteCollection = ProvvigioniDocumentoCompleteCollection.OrderBy(i => i.RigaProvvigione.Imponibile).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniDocumentoCompleteCollection = ProvvigioniDocumentoCompleteCollection.OrderByDescending(i => i.RigaProvvigione.Imponibile).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// The same toggle pattern, with column 3 for the percentage.
        /// </summary>
        private void OrderByPercentuali()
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
                ProvvigioniDocumentoCompleteCollection = ProvvigioniDocumentoCompleteCollection.OrderBy(i => i.RigaProvvigione.Percentuale).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniDocumentoCompleteCollection = ProvvigioniDocumentoCompleteCollection.OrderByDescending(i => i.RigaProvvigione.Percentuale).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// The same toggle pattern, with column 4 for the commission.
        /// </summary>
        private void OrderByProvvigioni()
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
                ProvvigioniDocumentoCompleteCollection = ProvvigioniDocumentoCompleteCollection.OrderBy(i => i.RigaProvvigione.Provvigione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ProvvigioniDocumentoCompleteCollection = ProvvigioniDocumentoCompleteCollection.OrderByDescending(i => i.RigaProvvigione.Provvigione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Called without await from the sort methods, so they return before the bound list is
        /// rebuilt.
        /// </summary>
        private async void OrderListaByParametro()
        {
            // The selected key is captured before the reset below clears ItemSelezionato, so the
            // same row can be reselected in the new order.
            var codiceSelezionato = ItemSelezionato?.ChiaveDocumento;

            PopUpManager.OpenPopUpCaricamento(string.Empty);
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            ClearListaProvvigioniDocumenti();

            await Task.Delay(150);

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaProvvigioniDocumenti = new ObservableCollection<CellProvvigioniDocumentiViewModel>(ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible));
                // On iOS every visible row is already in the list, so a direct lookup finds the
                // row. If the row is now hidden, the selection becomes null.
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    IsRefreshing = true;
                    ItemSelezionato = ListaProvvigioniDocumenti.FirstOrDefault(i => i.ChiaveDocumento == codiceSelezionato);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(codiceSelezionato))
                {
                    var indiceCliente = ProvvigioniDocumentoCompleteCollection.IndexOf(ProvvigioniDocumentoCompleteCollection.FirstOrDefault(i => i.ChiaveDocumento == codiceSelezionato));
                    // Loads every page up to and including the one holding the previously selected
                    // row, so that row is in the list and can be reselected. For example, index 65
                    // with a page size of 30 gives _page 2, and Take(90) loads the first 90
                    // visible items.
                    _page = indiceCliente / _pageSize;
                    ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible == true).Take((_page + 1) * _pageSize).ForEach(i =>
                    {
                        ListaProvvigioniDocumenti.Add(i);
                    });
                    IsRefreshing = true;
                    ItemSelezionato = ListaProvvigioniDocumenti.FirstOrDefault(i => i.ChiaveDocumento == codiceSelezionato);
                }
                else
                {
                    // With no previous selection, only the first page is loaded.
                    ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible == true).Take(_pageSize).ForEach(i =>
                    {
                        ListaProvvigioniDocumenti.Add(i);
                    });
                }
            }
            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible).Count() > 0 ? CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
        }
        #endregion

        #region TOTALI
        public string TotaleDocumenti
        {
            get { return _totaleDocumenti; }
            set
            {
                _totaleDocumenti = value;
                RaisePropertyChanged(nameof(TotaleDocumenti));
            }
        }

        public string TotaleImponibile
        {
            get { return _totaleImponibile; }
            set
            {
                _totaleImponibile = value;
                RaisePropertyChanged(nameof(TotaleImponibile));
            }
        }

        public string TotalePercentuale
        {
            get { return _totalePercentuale; }
            set
            {
                _totalePercentuale = value;
                RaisePropertyChanged(nameof(TotalePercentuale));
            }
        }

        public string TotaleProvvigione
        {
            get { return _totaleProvvigione; }
            set
            {
                _totaleProvvigione = value;
                RaisePropertyChanged(nameof(TotaleProvvigione));
            }
        }

        private string _totaleDocumenti;
        private string _totaleImponibile;
        private string _totalePercentuale;
        private string _totaleProvvigione;

        /// <summary>
        /// A count of exactly 1 takes the singular label, and any other count, including 0, takes
        /// the plural. The "#,0" and "#,0.00" formats add group separators, and the latter rounds
        /// to two decimals, using the current culture.
        /// </summary>
        private void SetTotali()
        {
            var countDisplayed = ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible).Count();
            if (countDisplayed == 1)
                TotaleDocumenti = countDisplayed.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaProvvigioniDocumenti.documento");
            else
                TotaleDocumenti = countDisplayed.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaProvvigioniDocumenti.documenti");

            var totImponibile = ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaProvvigione.Imponibile);
            TotaleImponibile = totImponibile.ToString("#,0.00");

            var totProvvigione = ProvvigioniDocumentoCompleteCollection.Where(i => i.IsVisible).Sum(i => i.RigaProvvigione.Provvigione);
            TotaleProvvigione = totProvvigione.ToString("#,0.00");

            // Gives the weighted percentage of the total commission over the total taxable amount.
            // For example, 50 over 1000 gives 5.00. A taxable total of zero yields 0 instead of
            // dividing by zero.
            var totPercentuale = totImponibile != 0 ? (totProvvigione * 100) / totImponibile : 0;
            TotalePercentuale = totPercentuale.ToString("#,0.00");
        }
        #endregion

        /// <summary>
        /// Both lists are emptied before their references are dropped, so a view still bound to the
        /// shown list first receives the ObservableCollection reset notification. The commands are
        /// then set to null.
        /// </summary>
        public void Dispose()
        {
            if (ListaProvvigioniDocumenti != null)
            {
                ClearListaProvvigioniDocumenti();
                ListaProvvigioniDocumenti = null;
            }
            if (ProvvigioniDocumentoCompleteCollection != null)
            {
                ClearProvvigioniDocumentoCompleteCollection();
                ProvvigioniDocumentoCompleteCollection = null;
            }

            NextPageCommand = null;
            Search = null;
            Clear = null;

            OrdinamentoDocumento = null;
            OrdinamentoImponibile = null;
            OrdinamentoPercentuale = null;
            OrdinamentoProvvigione = null;
        }

        /// <summary>
        /// The null check is needed because Dispose sets ListaProvvigioniDocumenti to null.
        /// </summary>
        private void ClearListaProvvigioniDocumenti()
        {
            if (ListaProvvigioniDocumenti != null)
            {
                ListaProvvigioniDocumenti.Clear();
            }
        }

        /// <summary>
        /// The null check is needed because Dispose sets ProvvigioniDocumentoCompleteCollection to
        /// null.
        /// </summary>
        private void ClearProvvigioniDocumentoCompleteCollection()
        {
            if (ProvvigioniDocumentoCompleteCollection != null)
            {
                ProvvigioniDocumentoCompleteCollection.Clear();
            }
        }
    }
}

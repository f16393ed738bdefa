/*
 * Builds and manages a list of agents with their remaining order values. LoadResiduoAgente keeps
 * the order headers whose first residual total is positive, groups them by agent through
 * GestioneDocumento, and wraps each group in a cell view model held in
 * ResiduoAgenteCompleteCollection. Filtering does not remove rows: it sets each cell's IsVisible
 * flag. The bound ListaResiduoAgenti is then rebuilt from the visible cells, either all at once on
 * iOS or in pages of 30 on other platforms, and NextPage extends it as the user scrolls. Sorting
 * reorders the complete collection, rebuilds the page and restores the previous selection, and the
 * totals always reflect only the visible cells.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using GalaSoft.MvvmLight;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System.Text.RegularExpressions;

namespace BraneLio.Forms.StatoEconomico.Residuo
{
    public class ListaResiduoAgenteViewModel : ViewModelBase
    {
        #region Variabili/Oggetti/Proprieta'
        /// <summary>
        /// Each value is the absolute value stored in TipoOrdinamento. The sign of that property
        /// carries the direction: negative means descending.
        /// </summary>
        private enum CampoOrdinamento
        {
            CodiceAgente = 1,
            DescrizioneAgente = 2,
            Residuo = 3
        }

        /// <summary>
        /// Holds every row from the last load. Its order is the current sort order, and IsVisible
        /// on each cell marks whether the row matches the filter. The sort methods replace this
        /// list with a new instance instead of reordering it in place.
        /// </summary>
        public List<CellResiduoSoggettoViewModel> ResiduoAgenteCompleteCollection { get; set; } = new List<CellResiduoSoggettoViewModel>();
        /// <summary>
        /// Holds the rows actually bound to the view. On iOS the whole collection is replaced with
        /// a new instance; on other platforms it is cleared and appended to one page at a time.
        /// </summary>
        private ObservableCollection<CellResiduoSoggettoViewModel> _listaResiduoAgenti = new ObservableCollection<CellResiduoSoggettoViewModel>();
        public ObservableCollection<CellResiduoSoggettoViewModel> ListaResiduoAgenti
        {
            get { return _listaResiduoAgenti; }
            set
            {
                _listaResiduoAgenti = value;
                RaisePropertyChanged(nameof(ListaResiduoAgenti));
            }
        }

        private CellResiduoSoggettoViewModel _itemSelezionato;
        /// <summary>
        /// Choosing a row while nothing was selected turns select-all off. The getter compares
        /// against the old value, so the IsActiveSelectedAll setter clearing the selection cannot
        /// loop back here.
        /// </summary>
        public CellResiduoSoggettoViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                if (_itemSelezionato != value)
                {
                    if (_itemSelezionato == null && IsActiveSelectedAll)
                        IsActiveSelectedAll = false;
                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));
                }
            }
        }

        public Command<CellResiduoSoggettoViewModel> NextPageCommand { get; private set; }
        /// <summary>
        /// The page index is zero-based and is reset to 0 every time the displayed list is rebuilt.
        /// Rows from page N start at N * 30 among the visible cells.
        /// </summary>
        private readonly int _pageSize = 30;
        private int _page = 0;
        private StatePanel _statoPannello;
        public StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged(nameof(StatoPannello));
            }
        }

        /// <summary>
        /// Indica se attivare la refresh nel caso di inizializzazione della lista iOS
        /// </summary>
        public bool IsRefreshing;
        private bool _isActiveSelectedAll = false;
        private bool _isVisibileFiltro = false;
        private string _textFilter;
        private int _tipoOrdinamento;
        private bool _isOrdinamentoCrescente;
        private string _totaleAgenti;
        private string _totaleResiduo;


        #endregion

        #region Lista soggetti

        public ListaResiduoAgenteViewModel()
        {
            #region Filtro

            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);

            #endregion

            #region ordinamento

            OrdinamentoCodiceAgente = new Command(OrderByCodiceAgente);
            OrdinamentoDescrizioneAgente = new Command(OrderByDescrizioneAgente);
            OrdinamentoResiduo = new Command(OrderByResiduo);
            #endregion

            #region Paginazione Android

            // Only non-iOS platforms page the list, so on iOS NextPageCommand stays null.
            if (Device.RuntimePlatform != Device.iOS)
                NextPageCommand = new Command<CellResiduoSoggettoViewModel>(NextPage);

            #endregion
        }

        /// <summary>
        /// Metodo principale di caricamento lista residuo agenti
        /// </summary>
        /// <param name="testateOrdiniGrezzeCollection"></param>
        public async void LoadResiduoAgente(List<TestataOrdine> testateOrdiniGrezzeCollection)
        {
            #region Inizializzazioni

            // The loading popup and the loading panel state are set first. The list is rebuilt
            // only after the 150 ms await, and the same pattern repeats in every method that
            // rebuilds the list.
            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            TextFilter = string.Empty;

            // Both collections are emptied so that a reload never leaves rows behind from an
            // earlier call.
            ResiduoAgenteCompleteCollection.Clear();
            ListaResiduoAgenti.Clear();
            #endregion

            await Task.Delay(150);

            // Only index 0 of TotaliDocumentoQuantitaResidua is checked. Headers whose value there
            // is zero or negative are dropped before grouping, so agents with nothing remaining
            // never appear.
            List<TestataOrdine> listaTestateOrdiniGrezzeFiltrateCollection =
                    testateOrdiniGrezzeCollection
                    .Where(o => o.TotaliDocumentoQuantitaResidua[0] > 0).ToList();

            List<TestataOrdine> testataOrdiniRaggruppatiXAgente = GestioneDocumento.GetListaTotaliTestateOrdineRaggruppateXAgente(listaTestateOrdiniGrezzeFiltrateCollection);
            var residuoAgenteFinale = testataOrdiniRaggruppatiXAgente.OrderByDescending(i => i.TotaliDocumentoQuantitaResidua[0]).ToList();

            // Setting -3 records the descending residual order applied just above. A first tap on
            // the residual sort therefore flips it to ascending instead of repeating the
            // descending order.
            TipoOrdinamento = -(int)CampoOrdinamento.Residuo;
            IsOrdinamentoCrescente = false;

            residuoAgenteFinale.ForEach(i => ResiduoAgenteCompleteCollection.Add(new CellResiduoSoggettoViewModel(i)));

            // iOS receives the whole list as one new collection, which raises a single property
            // change. Other platforms get only the first 30 rows; the rest arrive through
            // NextPage.
            if (Device.RuntimePlatform == Device.iOS)
                ListaResiduoAgenti = new ObservableCollection<CellResiduoSoggettoViewModel>(ResiduoAgenteCompleteCollection);
            else
                ResiduoAgenteCompleteCollection.Take(_pageSize).ForEach(i => ListaResiduoAgenti.Add(i));

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            // The panel shows the empty state when the grouping produced no agents at all.
            StatoPannello = ResiduoAgenteCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Servizio per la paginazione, metodo chiamato dal comando del code behind della pagina
        /// </summary>
        /// <param name="cellaListaResiduo"></param>
        private async void NextPage(CellResiduoSoggettoViewModel cellaListaResiduo)
        {
            // The next page loads only when the row that triggers the command sits exactly five
            // places before the end of the loaded rows. For example, with page 0 that is index 25;
            // _page then becomes 1, and visible rows 30 to 59 are appended. Rows at other indexes
            // do nothing.
            if (ListaResiduoAgenti.IndexOf(cellaListaResiduo) == ((_page + 1) * _pageSize) - 5)
            {
                _page++;

                //Lasciato per far vedere il caricamento tra una pagina e l'altra
                await Task.Delay(150);

                ResiduoAgenteCompleteCollection.Where(i => i.IsVisible).Skip(_page * _pageSize).Take(_pageSize).ForEach(i => ListaResiduoAgenti.Add(i));
            }
        }
        #endregion

        #region Select ALL

        /// <summary>
        /// Switching select-all clears the single selection and sets IsSelectedAll on visible rows
        /// only. Rows hidden by the filter keep whatever flag they had.
        /// </summary>
        public bool IsActiveSelectedAll
        {
            get { return _isActiveSelectedAll; }
            set
            {
                if (_isActiveSelectedAll != value)
                {
                    _isActiveSelectedAll = value;

                    RaisePropertyChanged($"{nameof(IsActiveSelectedAll)}");
                    // The label depends on IsActiveSelectedAll, so its change notification must be
                    // raised whenever this value changes.
                    RaisePropertyChanged($"{nameof(LabelSelectedAll)}");

                    ItemSelezionato = null;


                    if (_isActiveSelectedAll)
                        ResiduoAgenteCompleteCollection.Where(i => i.IsVisible).ForEach(i => i.IsSelectedAll = true);
                    else
                        ResiduoAgenteCompleteCollection.Where(i => i.IsVisible).ForEach(i => i.IsSelectedAll = false);
                }
            }
        }
        public string LabelSelectedAll => IsActiveSelectedAll ? TranslateHelper.GetLabel("ListaResiduoAgente.DeselezionaTutti") : TranslateHelper.GetLabel("ListaResiduoAgente.SelezionaTutti");

        #endregion

        #region Filtro
        public Command Search { get; set; }
        public Command Clear { get; set; }

        public bool IsVisibileFiltro
        {
            get { return _isVisibileFiltro; }
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged($"{nameof(IsVisibileFiltro)}");
            }
        }

        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                RaisePropertyChanged($"{nameof(TextFilter)}");
            }
        }

        /// <summary>
        /// Comando di ricerca del testo
        /// </summary>
        private async void SearchFilter()
        {
            #region Inizializzazioni

            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            ListaResiduoAgenti.Clear();

            #endregion

            await Task.Delay(150);

            // Splits the filter text into terms and returns a Regex. That Regex strips characters
            // from the agent code and description before the comparison.
            string[] filterArray = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);

            // Every row is made visible again first, so rows hidden by an earlier filter can match
            // the new terms.
            ResiduoAgenteCompleteCollection.ForEach(i => i.IsVisible = true);

            // The compound assignment `&=` binds looser than `||`. Each term therefore keeps the
            // row visible only if it occurs in the stripped, uppercased code or description. Every
            // term must match somewhere: with terms "AB" and "12", the code "AB12" passes but
            // "AB34" is hidden.
            foreach (CellResiduoSoggettoViewModel cellListaAgenti in ResiduoAgenteCompleteCollection)
                filterArray.ForEach(i =>
                                    cellListaAgenti.IsVisible &=
                                    rex.Replace(cellListaAgenti.TestataOrdine.AgenteDoc.Codice, "").ToUpper().Contains(i) ||
                                    rex.Replace(cellListaAgenti.TestataOrdine.AgenteDoc.Descrizione, "").ToUpper().Contains(i)
                                   );


            // iOS shows every match at once. Other platforms add the first 30 matching rows to the
            // collection that was cleared above.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaResiduoAgenti = new ObservableCollection<CellResiduoSoggettoViewModel>(ResiduoAgenteCompleteCollection.Where(i => i.IsVisible));
            }
            else
            {
                //Paginazione Android
                ResiduoAgenteCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaResiduoAgenti.Add(i));
            }

            // The totals are recomputed so they count only the rows that passed the filter.
            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            // The empty state here depends on how many rows matched, not on the size of the whole
            // collection.
            StatoPannello = ResiduoAgenteCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Pulisco il filtro e reimposto la lista
        /// </summary>
        private async void ClearFilter()
        {
            #region Inizializzazioni

            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;

            _page = 0;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            TextFilter = string.Empty;

            ListaResiduoAgenti.Clear();

            #endregion

            await Task.Delay(150);

            // Clearing the filter restores every row's visibility. After that, taking the first 30
            // rows from the complete collection gives the same result as taking the first 30
            // visible rows.
            ResiduoAgenteCompleteCollection.ForEach(i => i.IsVisible = true);

            if (Device.RuntimePlatform == Device.iOS)
                ListaResiduoAgenti = new ObservableCollection<CellResiduoSoggettoViewModel>(ResiduoAgenteCompleteCollection);
            else
                ResiduoAgenteCompleteCollection.Take(_pageSize).ForEach(i => ListaResiduoAgenti.Add(i));

            SetTotali();

            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = ResiduoAgenteCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }
        #endregion

        #region Ordinamenti
        /// <summary>
        /// The value is a signed CampoOrdinamento. For example, -1 means agent code descending, and
        /// 3 means residual ascending.
        /// </summary>
        public int TipoOrdinamento
        {
            get { return _tipoOrdinamento; }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged($"{nameof(TipoOrdinamento)}");
            }
        }
        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged($"{nameof(IsOrdinamentoCrescente)}");
            }
        }

        public Command OrdinamentoCodiceAgente { get; private set; }
        public Command OrdinamentoDescrizioneAgente { get; private set; }
        public Command OrdinamentoResiduo { get; private set; }

        /// <summary>
        /// Tapping the field that is already active flips both its sign and the direction. Tapping
        /// a different field keeps the current direction. Example: from -3 (residual descending), a
        /// tap here gives -1, and the list is sorted by code descending; a second tap gives 1, and
        /// the list is sorted ascending.
        /// </summary>
        private void OrderByCodiceAgente()
        {
            if (Math.Abs(TipoOrdinamento) == (int)CampoOrdinamento.CodiceAgente)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)CampoOrdinamento.CodiceAgente : -(int)CampoOrdinamento.CodiceAgente;

            if (IsOrdinamentoCrescente)
            {
                ResiduoAgenteCompleteCollection = ResiduoAgenteCompleteCollection.OrderBy(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoAgenteCompleteCollection = ResiduoAgenteCompleteCollection.OrderByDescending(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Uses the same toggle scheme as the code sort, but keyed on the agent description.
        /// </summary>
        private void OrderByDescrizioneAgente()
        {
            if (Math.Abs(TipoOrdinamento) == (int)CampoOrdinamento.DescrizioneAgente)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)CampoOrdinamento.DescrizioneAgente : -(int)CampoOrdinamento.DescrizioneAgente;

            if (IsOrdinamentoCrescente)
            {
                ResiduoAgenteCompleteCollection = ResiduoAgenteCompleteCollection.OrderBy(i => i.TestataOrdine.AgenteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoAgenteCompleteCollection = ResiduoAgenteCompleteCollection.OrderByDescending(i => i.TestataOrdine.AgenteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Uses the same toggle scheme, keyed on ValoreResiduo from each cell.
        /// </summary>
        private void OrderByResiduo()
        {
            if (Math.Abs(TipoOrdinamento) == (int)CampoOrdinamento.Residuo)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? (int)CampoOrdinamento.Residuo : -(int)CampoOrdinamento.Residuo;

            if (IsOrdinamentoCrescente)
            {
                ResiduoAgenteCompleteCollection = ResiduoAgenteCompleteCollection.OrderBy(i => i.ValoreResiduo).ToList();
                OrderListaByParametro();
            }
            else
            {
                ResiduoAgenteCompleteCollection = ResiduoAgenteCompleteCollection.OrderByDescending(i => i.ValoreResiduo).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Metodo interno per (ri)Ordinare la lista
        /// </summary>
        private async void OrderListaByParametro()
        {
            #region Inizializzazioni

            // The selected agent's internal code is captured before ItemSelezionato is cleared
            // below. The selection is later looked up again by this code in the rebuilt list.
            string codiceSelezionato = ItemSelezionato?.TestataOrdine.AgenteDoc.CodiceInterno;

            PopUpManager.OpenPopUpCaricamento();
            StatoPannello = StatePanel.Caricamento;

            // Only the page and the selection are reset. The filter text, the visibility flags and
            // select-all are kept, so a re-sort keeps showing only the filtered rows.
            _page = 0;
            ItemSelezionato = null;

            ListaResiduoAgenti.Clear();

            #endregion

            await Task.Delay(150);

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaResiduoAgenti = new ObservableCollection<CellResiduoSoggettoViewModel>(ResiduoAgenteCompleteCollection.Where(i => i.IsVisible));

                if (!String.IsNullOrEmpty(codiceSelezionato))
                {
                    // IsRefreshing is a plain field with no change notification, so a reader has
                    // to check it rather than wait for an event. It is set just before the
                    // previous selection is restored.
                    IsRefreshing = true;
                    ItemSelezionato = ListaResiduoAgenti.FirstOrDefault(i => i.TestataOrdine.AgenteDoc.CodiceInterno == codiceSelezionato);
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(codiceSelezionato))
                {
                    // If the earlier selection is no longer found, FirstOrDefault returns null,
                    // and IndexOf gives -1. Integer division then yields page 0.
                    var index = ResiduoAgenteCompleteCollection.IndexOf(ResiduoAgenteCompleteCollection.FirstOrDefault(i => i.TestataOrdine.AgenteDoc.CodiceInterno == codiceSelezionato));
                    // Loads every page up to and including the one that holds the selected agent,
                    // so the selection can be restored on Android. Example: with the agent at
                    // index 65 and a page size of 30, _page becomes 2 and the first 90 visible
                    // rows are loaded. The index comes from the full collection, not from the
                    // visible rows.
                    _page = index / _pageSize;
                    ResiduoAgenteCompleteCollection.Where(i => i.IsVisible).Take((_page + 1) * _pageSize).ForEach(i => ListaResiduoAgenti.Add(i));
                    IsRefreshing = true;
                    ItemSelezionato = ListaResiduoAgenti.FirstOrDefault(i => i.TestataOrdine.AgenteDoc.CodiceInterno == codiceSelezionato);
                }
                else
                    ResiduoAgenteCompleteCollection.Where(i => i.IsVisible).Take(_pageSize).ForEach(i => ListaResiduoAgenti.Add(i));
            }

            PopUpManager.ClosePopUpCaricamento();
            // The empty state depends on the visible rows, so a re-sort under a filter with no
            // matches still shows the empty state.
            StatoPannello = ResiduoAgenteCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        #endregion

        #region Totali
        public string TotaleAgenti
        {
            get { return _totaleAgenti; }
            set
            {
                _totaleAgenti = value;
                RaisePropertyChanged(nameof(TotaleAgenti));
            }
        }

        public string TotaleResiduo
        {
            get { return _totaleResiduo; }
            set
            {
                _totaleResiduo = value;
                RaisePropertyChanged(nameof(TotaleResiduo));
            }
        }
        private void SetTotali()
        {
            // The count covers visible rows only. The "#,0" format adds group separators following
            // the current culture; for example, 1234 becomes "1,234" under an English culture.
            // Exactly one agent uses the singular label.
            var countAgenti = ResiduoAgenteCompleteCollection.Count(i => i.IsVisible);
            if (countAgenti == 1)
                TotaleAgenti = countAgenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaResiduoAgente.agente");
            else
                TotaleAgenti = countAgenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaResiduoAgente.agenti");

            // The residual sum covers only visible rows and is formatted with two decimal places.
            // For example, a sum of 1500.5 becomes "1,500.50" under an English culture.
            TotaleResiduo = (ResiduoAgenteCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreResiduo)).ToString("#,0.00");
        }
        #endregion
    }
}

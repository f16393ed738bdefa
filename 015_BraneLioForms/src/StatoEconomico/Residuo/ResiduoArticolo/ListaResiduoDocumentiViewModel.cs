/*
 * Builds and manages a selectable, filterable and sortable list of order documents that still have
 * residual quantities, plus totals over the cells currently shown. LoadResiduoDocumenti narrows
 * the incoming order headers by agent and customer and wraps each one in a cell view model. It
 * stores the cells in a master list and copies them into the bound observable collection. Search,
 * clear and the ten column sort commands never rebuild cells; they only change each cell's
 * IsVisible flag or the master list's order, then refill the bound collection from it. Every
 * rebuild shows the loading popup, sets the panel to loading and clears the selection before
 * working, and ends by setting the panel to show the items or the empty state.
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

namespace BraneLio.Forms.StatoEconomico.Residuo.ResiduoArticolo
{
    /// <summary>
    /// View model for the residual documents list; the master list, the bound collection and the
    /// selection state are shared by the load, filter and sort paths below.
    /// </summary>
    public class ListaResiduoDocumentiViewModel : ViewModelBase
    {
        #region ObservableCollection
        /// <summary>
        /// Bound subset of the master list: only cells with IsVisible set, in the master list's
        /// current order; it is cleared and refilled on every load, search, clear and sort.
        /// </summary>
        public ObservableCollection<CellResiduoDocumentiViewModel> ListaDocumentiResiduo { get; set; } = new ObservableCollection<CellResiduoDocumentiViewModel>();
        #endregion
        #region Lists
        /// <summary>
        /// Master list of every cell from the last load, whether filtered out or not; sorting
        /// replaces it with a new ordered list rather than reordering it in place.
        /// </summary>
        public List<CellResiduoDocumentiViewModel> DocumentiResiduoCompleteCollection = new List<CellResiduoDocumentiViewModel>();
        #endregion
        #region Policies [IsRefreshing Search Visibilita Ordinamento AttivaSelezione]
        /// <summary>
        /// Plain field with no change notification; in the shown code it is only set, to true, when
        /// a sort restores a previous selection.
        /// </summary>
        public bool IsRefreshing;
        #endregion
        #region Riferimenti
        /// <summary>
        /// Customer code and all-customers flag passed to the last LoadResiduoDocumenti call, kept
        /// as they were received.
        /// </summary>
        public string RiferimentoCodiceInternoCliente;
        public bool RiferimentoIsSelectedAllClienti;
        #endregion
        public ListaResiduoDocumentiViewModel()
        {
            #region Comandi
            // Each command calls a private method below; the ten sort commands share the same
            // direction toggling through TipoOrdinamento.
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);
            OrdinamentoCliente = new Command(OrderByDescrizioneCliente);
            OrdinamentoDataDocumento = new Command(OrderByDataDocumento);
            OrdinamentoAgente = new Command(OrderByCodiceAgente);
            OrdinamentoDocumento = new Command(OrderByDocumento);
            OrdinamentoDataConsegna = new Command(OrderByDataConsegna);
            OrdinamentoOrdinato = new Command(OrderByOrdinato);
            OrdinamentoSaldato = new Command(OrderBySaldato);
            OrdinamentoConsegnato = new Command(OrderByConsegnato);
            OrdinamentoResiduo = new Command(OrderByResiduo);
            OrdinamentoEvadibile = new Command(OrderByEvadibile);
            #endregion
            IsEvadibileInvisibile = Ambiente.ambienteCorrente.ParametriDAL.IsEvadibileInvisibile;            
            // When the Evadibile value is shown, exactly one of the two Saldato flags ends up
            // true, following the parameter; when Evadibile is hidden, both end up false.
            IsSaldatoVisibile = Ambiente.ambienteCorrente.ParametriDAL.IsVisibileSaldato && !IsEvadibileInvisibile;
            IsSaldatoInvisibile = !Ambiente.ambienteCorrente.ParametriDAL.IsVisibileSaldato && !IsEvadibileInvisibile;
            if (IsEvadibileInvisibile)
            {
                IsSaldatoVisibile = false;
                IsSaldatoInvisibile = false;
            }
        }
        #region Gestione Selezione Cella
        CellResiduoDocumentiViewModel _itemSelezionato;
        /// <summary>
        /// Single-selection slot; the setter keeps each cell's IsSelected flag in step with which
        /// cell is selected.
        /// </summary>
        public CellResiduoDocumentiViewModel ItemSelezionato
        {
            get
            {
                return _itemSelezionato;
            }
            set
            {
                // Setting the same value again does nothing, so no notification is raised and no
                // flags change.
                if (_itemSelezionato != value)
                {
                    if (_itemSelezionato != null) _itemSelezionato.IsSelected = false;
                    // Picking a cell while select-all is on first turns select-all off. That
                    // setter assigns null here, which is a no-op because the backing field is
                    // still null, and then clears every visible cell before the new cell is marked
                    // selected.
                    if (_itemSelezionato == null && IsActiveSelectedAll) IsActiveSelectedAll = false;
                    _itemSelezionato = value;
                    RaisePropertyChanged("ItemSelezionato");
                    if (_itemSelezionato != null) _itemSelezionato.IsSelected = true;
                }
            }
        }
        #endregion
        #region Gestione Pannello
        StatePanel _statoPannello;
        /// <summary>
        /// Drives the list's loading, content or empty display; it notifies on every set, even when
        /// the value does not change.
        /// </summary>
        public StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged("StatoPannello");
            }
        }
        #endregion

        #region Metodo Caricamento
        /// <summary>
        /// Entry point that fills the list. The caller passes raw headers, an optional agent code,
        /// an optional customer code and the all-customers flag.
        /// </summary>
        public async void LoadResiduoDocumenti(List<TestataOrdine> testateOrdiniGrezzeCollection, string codiceInternoAgente, string codiceInternoCliente, bool isSelectedAllClienti) 
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            // Clearing the selection and select-all before emptying the lists leaves no cell
            // flagged as selected from a previous load.
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            DocumentiResiduoCompleteCollection.Clear();
            ListaDocumentiResiduo.Clear();
            // Awaiting here lets the UI thread process the popup and the emptied list before the
            // filtering and cell creation run.
            await Task.Delay(150);
            RiferimentoCodiceInternoCliente = codiceInternoCliente;
            RiferimentoIsSelectedAllClienti = isSelectedAllClienti;
            // Filtering works on a copy, so the caller's list is not narrowed or reordered.
            var list = testateOrdiniGrezzeCollection.ToList();
            if (!string.IsNullOrEmpty(codiceInternoAgente)) list = list.Where(i => i.AgenteDoc.CodiceInterno == codiceInternoAgente).ToList();
            else
            { 
                // With no agent code, the filter falls back to the cached selected agents; if the
                // cache returns null, no agent filter is applied.
                List<Agente> agentiCoinvolti = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
                if(agentiCoinvolti != null)list = list.Where(i => agentiCoinvolti.Any(y => i.AgenteDoc.CodiceInterno == y.CodiceInterno)).ToList();
            }
            if (!string.IsNullOrEmpty(codiceInternoCliente)) list = list.Where(i => i.ClienteDoc.CodiceInterno == codiceInternoCliente).ToList();
            // The initial order is descending on the first residual quantity total of each header.
            list = list.OrderByDescending(i => i.TotaliDocumentoQuantitaResidua[0]).ToList();
            // Marks the Residuo column (9) as the active sort, descending, so a first tap on that
            // header flips it to ascending, from -9 to 9.
            TipoOrdinamento = -9; IsOrdinamentoCrescente = false;
            // Every new cell starts out visible from the filter's point of view, so the master
            // list and the bound collection receive the same cells in the same order.
            list.ForEach(i => DocumentiResiduoCompleteCollection.Add(new CellResiduoDocumentiViewModel(i)));
            DocumentiResiduoCompleteCollection.ForEach(i => ListaDocumentiResiduo.Add(i));
            SetTotali();
            PopUpManager.ClosePopUpCaricamento();
            // The panel state is set only after the popup closes; an empty result after filtering
            // shows the no-items state.
            StatoPannello = DocumentiResiduoCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }
        #endregion

        #region Gestione Politiche
        bool _isActiveSelectedAll;
        /// <summary>
        /// Bulk selection over the visible cells; the LabelSelectedAll text is derived from this
        /// flag, so it is notified together with it.
        /// </summary>
        public bool IsActiveSelectedAll
        {
            get { return _isActiveSelectedAll; }
            set
            {
                if (_isActiveSelectedAll != value)
                {
                    _isActiveSelectedAll = value;
                    RaisePropertyChanged("IsActiveSelectedAll");
                    RaisePropertyChanged("LabelSelectedAll");
                    // The single selection is dropped whenever bulk selection changes, so the two
                    // modes never hold a selected cell at the same time.
                    ItemSelezionato = null;
                    if (_isActiveSelectedAll)
                    {
                        // Only visible cells are changed; cells hidden by the filter keep their
                        // IsSelected flag as it was.
                        DocumentiResiduoCompleteCollection.Where(i => i.IsVisible).ForEach(i => i.IsSelected = true);
                    }
                    else
                    {
                        DocumentiResiduoCompleteCollection.Where(i => i.IsVisible).ForEach(i => i.IsSelected = false);
                    }
                }
            }
        }
        #endregion

        #region Gestione del Filtro
        /// <summary>
        /// Computed caption for the select-all button, re-read by the UI whenever
        /// IsActiveSelectedAll changes.
        /// </summary>
        public string LabelSelectedAll
        {
            get
            {
                if (!IsActiveSelectedAll)
                    return TranslateHelper.GetLabel("ListaResiduoDocumenti.SelezionaTutti");
                else
                    return TranslateHelper.GetLabel("ListaResiduoDocumenti.DeselezionaTutti");
            }
        }
        public Command Search { get; private set; }
        public Command Clear { get; private set; }
        bool _isVisibileFiltro;
        public bool IsVisibileFiltro
        {
            get { return _isVisibileFiltro; }
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged("IsVisibileFiltro");
            }
        }
        string _textFilter;
        /// <summary>
        /// Search text typed by the user; it is read only when the Search command runs, not on
        /// every change.
        /// </summary>
        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                RaisePropertyChanged("TextFilter");
            }
        }
        /// <summary>
        /// Applies TextFilter to the master list by setting each cell's IsVisible, then refills the
        /// bound collection and recomputes the totals.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            ListaDocumentiResiduo.Clear();
            await Task.Delay(150);
            Regex rex;
            // Splits the search text into terms and also returns the regex that is applied to each
            // customer field before matching.
            string[] splitFilter = GestioneUtility.GetSplitFilterStandard(TextFilter, out rex);
            DocumentiResiduoCompleteCollection.ForEach(i => i.IsVisible = true);
            foreach (var cellLista in DocumentiResiduoCompleteCollection)
            {
                splitFilter.ForEach(i =>
                {
                    // Every cell starts visible and the &= hides it when a term fails to match.
                    // Every term must match the cleaned customer code or description, so terms
                    // combine as AND, and a new search starts from the full list.
                    cellLista.IsVisible &= (
                        rex.Replace(cellLista.TestataOrdine.ClienteDoc.Codice, "").ToUpper().Contains(i) ||
                        rex.Replace(cellLista.TestataOrdine.ClienteDoc.Descrizione, "").ToUpper().Contains(i)
                    );
                });
            }
            // Filling from the master list keeps any sort applied earlier, and the totals cover
            // only the matching cells.
            DocumentiResiduoCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiResiduo.Add(i)); SetTotali();
            PopUpManager.ClosePopUpCaricamento();
            // No matching cell, or an empty master list, switches the panel to the empty state.
            StatoPannello = DocumentiResiduoCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }
        /// <summary>
        /// Removes the text filter and shows every loaded cell again, with the totals recomputed.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
            // Emptying TextFilter clears the bound search box, so the next Search does not reapply
            // the old text.
            TextFilter = String.Empty;
            ListaDocumentiResiduo.Clear();
            await Task.Delay(150);
            // Every hidden cell becomes visible again. The order of the
            // full collection, including any sort applied earlier, is kept.
            DocumentiResiduoCompleteCollection.ForEach(i => i.IsVisible = true);
            DocumentiResiduoCompleteCollection.ForEach(i => ListaDocumentiResiduo.Add(i)); SetTotali();
            PopUpManager.ClosePopUpCaricamento();
            StatoPannello = DocumentiResiduoCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }
        #endregion

        #region TipoOrdinamento con tutte le Properties relative per poterlo settare graficamente
        /// <summary>
        /// Signed id of the active sort column: the absolute value picks the column (1 customer, 2
        /// document date, 3 agent, 4 document, 5 delivery date, 6 ordered, 7 settled, 8 delivered,
        /// 9 residual, 10 fulfillable) and a positive value means ascending.
        /// </summary>
        public int TipoOrdinamento
        {
            get { return _tipoOrdinamento; }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged("TipoOrdinamento");
            }
        }
        /// <summary>
        /// Direction of the active sort; it is kept when the user switches to a different column.
        /// </summary>
        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged("IsOrdinamentoCrescente");
            }
        }
        int _tipoOrdinamento;
        bool _isOrdinamentoCrescente;
        #endregion

        #region Comandi per ordinamento colonne
        /// <summary>
        /// Each sort command follows the same steps: work out the direction, reorder the master
        /// list, then rebuild the visible list through OrderListaByParametro.
        /// </summary>
        public Command OrdinamentoCliente { get; set; }
        public Command OrdinamentoDataDocumento { get; set; }
        public Command OrdinamentoAgente { get; set; }
        public Command OrdinamentoDocumento { get; set; }
        public Command OrdinamentoDataConsegna { get; set; }
        public Command OrdinamentoOrdinato { get; set; }
        public Command OrdinamentoSaldato { get; set; }
        public Command OrdinamentoConsegnato { get; set; }
        public Command OrdinamentoResiduo { get; set; }
        public Command OrdinamentoEvadibile { get; set; }
        private void OrderByDescrizioneCliente()
        {
            // Tapping the active column flips both the sign and the direction. Tapping another
            // column keeps the direction: for example, ascending by residual (9) followed by a tap
            // on customer gives 1, still ascending.
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;
            if (IsOrdinamentoCrescente)
            {
                // Replacing the master list with a sorted copy changes only the order; visibility
                // flags stay on the same cell objects, so the filter survives.
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            } 
            else 
            { 
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                // The totals are not recomputed, because sorting does not change which cells are
                // visible.
                OrderListaByParametro();
            }
        }
        private void OrderByDataDocumento()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;
            if (IsOrdinamentoCrescente)
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.TestataOrdine.DataRegistrazione).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.TestataOrdine.DataRegistrazione).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByCodiceAgente()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;
            if (IsOrdinamentoCrescente)
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByDocumento()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;
            if (IsOrdinamentoCrescente)
            {
                // Sorts on the cell's document reference label as text, not on a numeric document
                // number.
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.LabelRiferimentoDocumento).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.LabelRiferimentoDocumento).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByDataConsegna()
        {
            if (Math.Abs(TipoOrdinamento) == 5)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 5 : -5;
            if (IsOrdinamentoCrescente)
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.TestataOrdine.DataConsegna).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.TestataOrdine.DataConsegna).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByOrdinato()
        {
            if (Math.Abs(TipoOrdinamento) == 6)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 6 : -6;
            if (IsOrdinamentoCrescente)
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.ValoreOrdinato).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.ValoreOrdinato).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderBySaldato()
        {
            if (Math.Abs(TipoOrdinamento) == 7)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 7 : -7;
            if (IsOrdinamentoCrescente)
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.ValoreSaldato).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.ValoreSaldato).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByConsegnato()
        {
            if (Math.Abs(TipoOrdinamento) == 8)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 8 : -8;
            if (IsOrdinamentoCrescente)
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.ValoreConsegnato).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.ValoreConsegnato).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByResiduo()
        {
            if (Math.Abs(TipoOrdinamento) == 9)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 9 : -9;
            if (IsOrdinamentoCrescente)
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.ValoreResiduo).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.ValoreResiduo).ToList();
                OrderListaByParametro();
            }
        }
        private void OrderByEvadibile()
        {
            if (Math.Abs(TipoOrdinamento) == 10)
            {
                TipoOrdinamento *= -1; IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else TipoOrdinamento = IsOrdinamentoCrescente ? 10 : -10;
            if (IsOrdinamentoCrescente)
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderBy(i => i.ValoreEvadibile).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiResiduoCompleteCollection = DocumentiResiduoCompleteCollection.OrderByDescending(i => i.ValoreEvadibile).ToList();
                OrderListaByParametro();
            }
        }
        /// <summary>
        /// Rebuilds the bound collection from the already sorted master list and keeps the user's
        /// single selection across the rebuild.
        /// </summary>
        private async void OrderListaByParametro()
        {
            // The selected document's key is captured as a string before the selection is cleared,
            // because the next steps drop the reference.
            string codiceSelezionato = ItemSelezionato?.TestataOrdine.PkDocDefinitivo.ToString();
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;
            // Select-all is not reset here, so a bulk selection of the visible cells stays in
            // place across a sort.
            ItemSelezionato = null;
            ListaDocumentiResiduo.Clear();
            await Task.Delay(150);
            DocumentiResiduoCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiResiduo.Add(i));
            // The selection is restored by matching the key among the visible cells; if that
            // document is no longer visible, the selection stays null.
            if (!string.IsNullOrEmpty(codiceSelezionato)) { IsRefreshing = true; ItemSelezionato = ListaDocumentiResiduo.FirstOrDefault(i => i.TestataOrdine.PkDocDefinitivo.ToString() == codiceSelezionato); }
            StatoPannello = DocumentiResiduoCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }
        #endregion

        #region Property Totali
        string _totaleDocumenti;
        /// <summary>
        /// Totals are exposed as preformatted strings that only SetTotali assigns.
        /// </summary>
        public string TotaleDocumenti
        {
            get{ return _totaleDocumenti; } set{ _totaleDocumenti = value; RaisePropertyChanged("TotaleDocumenti"); }
        }
        string _totaleOrdinato;
        public string TotaleOrdinato
        {
            get { return _totaleOrdinato; } set { _totaleOrdinato = value; RaisePropertyChanged("TotaleOrdinato"); }
        }
        string _totaleSaldato;
        public string TotaleSaldato
        {
            get { return _totaleSaldato; }  set { _totaleSaldato = value; RaisePropertyChanged("TotaleSaldato"); }
        }
        string _totaleConsegnato;
        public string TotaleConsegnato
        {
            get { return _totaleConsegnato; } set { _totaleConsegnato = value; RaisePropertyChanged("TotaleConsegnato"); }
        }
        string _totaleResiudo;
        /// <summary>
        /// Residual total, bound under this exact property name.
        /// </summary>
        public string TotaleResiudo
        {
            get { return _totaleResiudo; } set { _totaleResiudo = value; RaisePropertyChanged("TotaleResiudo"); }
        }
        string _totaleEvadibile;
        public string TotaleEvadibile
        {
            get { return _totaleEvadibile; } set { _totaleEvadibile = value; RaisePropertyChanged("TotaleEvadibile"); }
        }

        /// <summary>
        /// Recomputes every total from the visible cells of the master list, so the totals match
        /// the filtered list whatever order it is in.
        /// </summary>
        private void SetTotali()
        {
            var itemCount = DocumentiResiduoCompleteCollection.Count(i => i.IsVisible);
            // A count of exactly 1 takes the singular label; 0 and higher counts take the plural
            // one. For example, 1234 visible cells read "1,234" followed by the plural label, with
            // group separators from the current culture.
            if (itemCount == 1)TotaleDocumenti = itemCount.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaResiduoDocumenti.documento");
            else TotaleDocumenti = itemCount.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaResiduoDocumenti.documenti");
            // Each sum is formatted with grouping and two decimals, so 1234.5 reads "1,234.50" in
            // an English culture, and an empty list gives "0.00".
            TotaleOrdinato = this.DocumentiResiduoCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreOrdinato).ToString("#,0.00");
            TotaleSaldato = this.DocumentiResiduoCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreSaldato).ToString("#,0.00");
            TotaleConsegnato = this.DocumentiResiduoCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreConsegnato).ToString("#,0.00");
            TotaleResiudo = this.DocumentiResiduoCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreResiduo).ToString("#,0.00");
            TotaleEvadibile = this.DocumentiResiduoCompleteCollection.Where(i => i.IsVisible).Sum(i => i.ValoreEvadibile).ToString("#,0.00");
        }
        #endregion

        #region Gestione Visibilità Valore
        bool _isSaldatoVisibile;
        /// <summary>
        /// Set in the constructor from the environment parameters; the page uses it to decide
        /// whether the Saldato value is shown.
        /// </summary>
        public bool IsSaldatoVisibile
        {
            get { return _isSaldatoVisibile; }
            set
            {
                _isSaldatoVisibile = value;
                RaisePropertyChanged("IsSaldatoVisibile");
            }
        }
        bool _isSaldatoInvisibile;
        /// <summary>
        /// Set in the constructor as the complement of IsSaldatoVisibile while Evadibile is shown;
        /// both flags are false when Evadibile is hidden.
        /// </summary>
        public bool IsSaldatoInvisibile
        {
            get { return _isSaldatoInvisibile; }
            set
            {
                _isSaldatoInvisibile = value;
                RaisePropertyChanged("IsSaldatoInvisibile");
            }
        }
        bool _isEvadibileInvisibile;
        /// <summary>
        /// Read once from the environment parameters in the constructor; it decides which Saldato
        /// flags can be true.
        /// </summary>
        public bool IsEvadibileInvisibile
        {
            get { return _isEvadibileInvisibile; }
            set
            {
                _isEvadibileInvisibile = value;
                RaisePropertyChanged("IsEvadibileInvisibile");
            }
        }
        #endregion
    }
}

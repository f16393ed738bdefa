/*
 * Keeps a list of return documents taken from the sent orders and lets the user split it by
 * processing phase, filter it by client and sort it by column. LoadDocumenti wraps each order
 * header in a cell view model and stores it in DocumentiInoltratiCompleteCollection, the master
 * list. The master list is never shown directly: the tab methods, the search and the sort methods
 * copy a subset of it into ListaDocumentiInoltrati, which the view binds to. The active tab comes
 * from the IsActive flags, the filter from each cell's IsVisible, and the order from the master
 * list's own order. Call ClearDocumenti before reloading, because LoadDocumenti appends cells and
 * a tab method does nothing while its own flag is already set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static BraneLio.Forms.GestioneDocumenti.Documenti.FunctionDocumentiBaseViewModel;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.ResiInoltrati
{
    /// <summary>
    /// Dispose nulls the commands and both lists, so this view model can't be used after it has
    /// been disposed.
    /// </summary>
    public class ListaDocumentiResiInoltratiViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Holds every loaded cell, whatever the tab or filter. Each sort method replaces this
        /// reference with a new sorted list, so anyone holding the old reference keeps the old
        /// order.
        /// </summary>
        public List<CellDocumentiResiInoltratiViewModel> DocumentiInoltratiCompleteCollection = new List<CellDocumentiResiInoltratiViewModel>();

        private CellDocumentiResiInoltratiViewModel _itemSelezionato;
        /// <summary>
        /// The setter clears IsSelected on the old cell and sets it on the new one. Assigning the
        /// value already held does nothing. Assigning null deselects without selecting anything,
        /// which is how every list rebuild drops the selection.
        /// </summary>
        public CellDocumentiResiInoltratiViewModel ItemSelezionato
        {
            get
            {
                return _itemSelezionato;
            }
            set
            {
                if (_itemSelezionato != value)
                {
                    if (_itemSelezionato != null)
                    {
                        _itemSelezionato.IsSelected = false;
                    }

                    _itemSelezionato = value;

                    RaisePropertyChanged("ItemSelezionato");

                    if (_itemSelezionato != null)
                    {
                        _itemSelezionato.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Set by LoadDocumenti to the document type the page was opened with.
        /// </summary>
        private TipologiaDocumento _tipologiaDocumentoSelected;

        private StatePanel _statoPannello;
        /// <summary>
        /// During a rebuild this is Caricamento. It becomes Visualizzazione when the shown subset
        /// has rows and NessunElemento when it is empty. Every set raises the change, even when the
        /// value is the same.
        /// </summary>
        public StatePanel StatoPannello
        {
            get
            {
                return _statoPannello;
            }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged("StatoPannello");
            }
        }

        /// <summary>
        /// This is the subset the view shows. It is rebuilt by Clear followed by one Add per cell,
        /// so the view gets a reset notification followed by one add notification for each row.
        /// </summary>
        public ObservableCollection<CellDocumentiResiInoltratiViewModel> ListaDocumentiInoltrati { get; set; } = new ObservableCollection<CellDocumentiResiInoltratiViewModel>();

        /// <summary>
        /// The tab commands call the ShowTab methods directly, so a command that fires for the tab
        /// already active is skipped by that method's guard.
        /// </summary>
        public ListaDocumentiResiInoltratiViewModel()
        {
            ShowListaInAccettazione = new Command(ShowTabInAccettazione);
            ShowListaDaEvadere = new Command(ShowTabDaEvadere);
            ShowListaEvasi = new Command(ShowTabEvasi);
            ShowListaInoltrati = new Command(ShowTabInoltrati);

            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);

            OrdinamentoCliente = new Command(OrderByDescrizioneCliente);
            OrdinamentoDataDocumento = new Command(OrderByDataDocumento);
            OrdinamentoAgente = new Command(OrderByCodiceAgente);
            OrdinamentoDocumento = new Command(OrderByDocumento);
            OrdinamentoDataConsegna = new Command(OrderByDataConsegna);
            OrdinamentoReso = new Command(OrderByReso);
        }

        /// <summary>
        /// The method is async void, so callers can't await it, and it returns at the 150 ms delay,
        /// before any data is loaded. After the delay it runs the query, sets the sort state,
        /// appends the cells, fills the tab labels and then opens the tab that matches
        /// tipologiaDocumento. If tipologiaDocumento matches no case, no tab is opened, the shown
        /// list stays empty and StatoPannello keeps its previous value.
        /// </summary>
        public async void LoadDocumenti(TipologiaDocumento tipologiaDocumento, List<Agente> agentiCoinvolti, List<CoppiaStringhe> clientiCoinvolti, List<string> articoliCoinvolti, string codiceCausaleDocumento, int annoDocumento, int numeroDocumento, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, DateTime? dataInizioRegistrazione, DateTime? dataFineRegistrazione, DateTime? dataInizioScadenza, DateTime? dataFineScadenza)
        {
            _tipologiaDocumentoSelected = tipologiaDocumento;

            await Task.Delay(150);

            // Only the return requests among the sent orders, newest registration date first. This
            // order matches the sort state set just below.
            List<TestataOrdine> lista = GestioneDocumento.GetListaTestateOrdiniInoltrati(Ambiente.ambienteCorrente, agentiCoinvolti, clientiCoinvolti, codiceCausaleDocumento, annoDocumento, numeroDocumento, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, dataInizioRegistrazione, dataFineRegistrazione, dataInizioScadenza, dataFineScadenza, articoliCoinvolti, null).Where(i => i.TipoDoc == TipoDocumento.Reso).OrderByDescending(i => i.DataRegistrazione).ToList();

            // The sort state has to describe the order the query already produced. A value of -2
            // means registration date, descending. With this state, the first tap on the date
            // column turns it into 2 and ascending, instead of sorting descending a second time.
            TipoOrdinamento = -2;
            IsOrdinamentoCrescente = false;

            // Cells are appended to whatever the master list already holds. Only ClearDocumenti
            // empties it first.
            lista.ForEach(i => DocumentiInoltratiCompleteCollection.Add(new CellDocumentiResiInoltratiViewModel(i)));

            #region Init Tabs

            // The tab counts are taken from the full query result, before any text filter is
            // applied. SearchFilter doesn't recompute them, so the labels keep the counts from the
            // load. A tab whose count is zero is hidden: with 3 headers in acceptance, the tab is
            // visible and its label reads the translated text followed by " - 3".
            Int32 inAccettazione = lista.Count(i => i.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione);

            IsVisibleInAccettazione = inAccettazione != 0;
            LabelInAccettazione = $"{TranslateHelper.GetLabel("ListaDocumentiInoltrati.InAccettazione")} - {inAccettazione}";

            Int32 daEvadere = lista.Count(i => i.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso);

            IsVisibleDaEvadere = daEvadere != 0;
            LabelDaEvadere = $"{TranslateHelper.GetLabel("ListaDocumentiInoltrati.DaEvadere")} - {daEvadere}";

            Int32 evasi = lista.Count(i => i.FaseOrdineInoltrato == FaseTestataOrdine.Evaso);

            IsVisibleEvasi = evasi != 0;
            LabelEvasi = $"{TranslateHelper.GetLabel("ListaDocumentiInoltrati.Evasi")} - {evasi}";

            // This counts every returned header, whatever its phase, so it can be larger than the
            // sum of the three phase counts.
            Int32 inoltrati = lista.Count();

            LabelInoltrati = $"{TranslateHelper.GetLabel("ListaDocumentiInoltrati.Tutti")} - {inoltrati}";

            #endregion

            #region Show in tipologia richiesta in ingresso alla pagina

            // Runs last, after the master list and the labels are ready, because the chosen tab
            // method reads the master list to fill the shown list.
            switch (tipologiaDocumento)
            {
                case TipologiaDocumento.ResoInAccettazione:
                    ShowTabInAccettazione();
                    break;

                case TipologiaDocumento.ResoDaEvadere:
                    ShowTabDaEvadere();
                    break;

                case TipologiaDocumento.ResoEvaso:
                    ShowTabEvasi();
                    break;

                case TipologiaDocumento.ResoInoltrato:
                    ShowTabInoltrati();
                    break;
            }

            #endregion
        }

        /// <summary>
        /// Clearing every IsActive flag matters. Otherwise the tab that was active before would
        /// skip its rebuild when LoadDocumenti selects it again. StatoPannello stays Caricamento
        /// until a tab method sets it again.
        /// </summary>
        public void ClearDocumenti()
        {
            StatoPannello = StatePanel.Caricamento;
            // Setting the property rather than the field also clears IsSelected on the cell that
            // was selected.
            ItemSelezionato = null;

            ClearDocumentiInoltratiCompleteCollection();
            ClearListaDocumentiInoltrati();

            IsActiveInAccettazione = false;
            IsActiveDaEvadere = false;
            IsActiveEvasi = false;
            IsActiveInoltrati = false;
        }

        /// <summary>
        /// Metodo utilizzato per resettare la selezione nel caso in cui il dato dalla fonte viene aggiornato (ad esempio modificato o cancellato in altra view)
        /// </summary>
        public void ResetSelezionato()
        {
            ItemSelezionato = null;
        }

        #region Gestione Tabs

        public Command ShowListaInAccettazione { get; private set; }
        public Command ShowListaDaEvadere { get; private set; }
        public Command ShowListaEvasi { get; private set; }
        public Command ShowListaInoltrati { get; private set; }

        /// <summary>
        /// Only one of the four IsActive flags is set to true by a ShowTab method, and
        /// ClearDocumenti sets them all to false. When none is set, OrderListaByParametro and
        /// SearchFilter fall back to the "all" tab.
        /// </summary>
        private bool _isActiveInAccettazione;
        public bool IsActiveInAccettazione
        {
            get
            {
                return _isActiveInAccettazione;
            }
            set
            {
                _isActiveInAccettazione = value;
                RaisePropertyChanged("IsActiveInAccettazione");
            }
        }

        /// <summary>
        /// Set only by LoadDocumenti, from the number of headers in acceptance at load time.
        /// </summary>
        private bool _isVisibleInAccettazione;
        public bool IsVisibleInAccettazione
        {
            get
            {
                return _isVisibleInAccettazione;
            }
            set
            {
                _isVisibleInAccettazione = value;
                RaisePropertyChanged("IsVisibleInAccettazione");
            }
        }

        private string _labelInAccettazione;
        public string LabelInAccettazione
        {
            get
            {
                return _labelInAccettazione;
            }
            set
            {
                _labelInAccettazione = value;
                RaisePropertyChanged("LabelInAccettazione");
            }
        }

        /// <summary>
        /// Only one tab at a time has this flag true. The search and sort methods read it to decide
        /// which phase to rebuild.
        /// </summary>
        private bool _isActiveDaEvadere;
        public bool IsActiveDaEvadere
        {
            get
            {
                return _isActiveDaEvadere;
            }
            set
            {
                _isActiveDaEvadere = value;
                RaisePropertyChanged("IsActiveDaEvadere");
            }
        }

        /// <summary>
        /// Set only by LoadDocumenti, true when at least one header is not yet processed.
        /// </summary>
        private bool _isVisibleDaEvadere;
        public bool IsVisibleDaEvadere
        {
            get
            {
                return _isVisibleDaEvadere;
            }
            set
            {
                _isVisibleDaEvadere = value;
                RaisePropertyChanged("IsVisibleDaEvadere");
            }
        }

        private string _labelDaEvadere;
        public string LabelDaEvadere
        {
            get
            {
                return _labelDaEvadere;
            }
            set
            {
                _labelDaEvadere = value;
                RaisePropertyChanged("LabelDaEvadere");
            }
        }

        private bool _isActiveEvasi;
        public bool IsActiveEvasi
        {
            get
            {
                return _isActiveEvasi;
            }
            set
            {
                _isActiveEvasi = value;
                RaisePropertyChanged("IsActiveEvasi");
            }
        }

        /// <summary>
        /// Set only by LoadDocumenti, true when at least one header has been processed.
        /// </summary>
        private bool _isVisibleEvasi;
        public bool IsVisibleEvasi
        {
            get
            {
                return _isVisibleEvasi;
            }
            set
            {
                _isVisibleEvasi = value;
                RaisePropertyChanged("IsVisibleEvasi");
            }
        }

        private string _labelEvasi;
        public string LabelEvasi
        {
            get
            {
                return _labelEvasi;
            }
            set
            {
                _labelEvasi = value;
                RaisePropertyChanged("LabelEvasi");
            }
        }

        private bool _isActiveInoltrati;
        public bool IsActiveInoltrati
        {
            get
            {
                return _isActiveInoltrati;
            }
            set
            {
                _isActiveInoltrati = value;
                RaisePropertyChanged("IsActiveInoltrati");
            }
        }

        private string _labelInoltrati;
        public string LabelInoltrati
        {
            get
            {
                return _labelInoltrati;
            }
            set
            {
                _labelInoltrati = value;
                RaisePropertyChanged("LabelInoltrati");
            }
        }

        private bool _isVisibleInoltrati;
        public bool IsVisibleInoltrati
        {
            get
            {
                return _isVisibleInoltrati;
            }
            set
            {
                _isVisibleInoltrati = value;
                RaisePropertyChanged("IsVisibleInoltrati");
            }
        }

        /// <summary>
        /// The guard skips the whole rebuild when this tab is already active. SearchFilter clears
        /// the flag first so that it can force a refresh. The shown list is emptied before the
        /// delay and refilled after it, with only the cells that pass the filter and are in
        /// acceptance. Then the totals are recomputed for that same subset, and the panel state is
        /// chosen from the count.
        /// </summary>
        public async void ShowTabInAccettazione()
        {
            if (!IsActiveInAccettazione)
            {
                IsActiveInAccettazione = true;
                IsActiveDaEvadere = false;
                IsActiveEvasi = false;
                IsActiveInoltrati = false;

                PopUpManager.OpenPopUpCaricamento(string.Empty);

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;

                ClearListaDocumentiInoltrati();

                await Task.Delay(150);

                // Cells are added in the master list's current order, so the last sort chosen
                // still applies after a tab switch.
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione).ForEach(i => ListaDocumentiInoltrati.Add(i));

                SetTotaliInAccettazione();

                // This count is taken again from the master list with the same condition as the
                // fill, so it equals the number of rows just added.
                StatoPannello = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same steps as ShowTabInAccettazione, for headers in the NonEvaso phase. The totals come
        /// from SetTotaliDaEvadere.
        /// </summary>
        public async void ShowTabDaEvadere()
        {
            if (!IsActiveDaEvadere)
            {
                IsActiveInAccettazione = false;
                IsActiveDaEvadere = true;
                IsActiveEvasi = false;
                IsActiveInoltrati = false;

                PopUpManager.OpenPopUpCaricamento(string.Empty);

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;

                ClearListaDocumentiInoltrati();

                await Task.Delay(150);

                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso).ForEach(i => ListaDocumentiInoltrati.Add(i));

                SetTotaliDaEvadere();

                StatoPannello = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same steps as ShowTabInAccettazione, for headers in the Evaso phase. The totals come
        /// from SetTotaliEvasi.
        /// </summary>
        public async void ShowTabEvasi()
        {
            if (!IsActiveEvasi)
            {
                IsActiveInAccettazione = false;
                IsActiveDaEvadere = false;
                IsActiveEvasi = true;
                IsActiveInoltrati = false;

                PopUpManager.OpenPopUpCaricamento(string.Empty);

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;

                ClearListaDocumentiInoltrati();

                await Task.Delay(150);

                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso).ForEach(i => ListaDocumentiInoltrati.Add(i));

                SetTotaliEvasi();

                StatoPannello = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// The "all" tab ignores the phase and shows every cell that passes the filter, including
        /// cells in phases that none of the other three tabs covers.
        /// </summary>
        public async void ShowTabInoltrati()
        {
            if (!IsActiveInoltrati)
            {
                IsActiveInAccettazione = false;
                IsActiveDaEvadere = false;
                IsActiveEvasi = false;
                IsActiveInoltrati = true;

                PopUpManager.OpenPopUpCaricamento(string.Empty);

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;

                ClearListaDocumentiInoltrati();

                await Task.Delay(150);

                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true).ForEach(i => ListaDocumentiInoltrati.Add(i));

                SetTotali();

                StatoPannello = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible == true) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        #endregion

        #region Funzioni Ricerca

        public Command Search { get; private set; }
        public Command Clear { get; private set; }

        private bool _isVisibileFiltro;
        public bool IsVisibileFiltro
        {
            get
            {
                return _isVisibileFiltro;
            }
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged("IsVisibileFiltro");
            }
        }

        private string _textFilter;
        public string TextFilter
        {
            get
            {
                return _textFilter;
            }
            set
            {
                _textFilter = value;
                RaisePropertyChanged("TextFilter");
            }
        }

        /// <summary>
        /// GestioneUtility.GetSplitFilterStandard turns TextFilter into tokens and a Regex. The
        /// Regex strips characters from the client code and description before the comparison. A
        /// cell stays visible only if every token is found in its cleaned, upper-cased code or
        /// description. For tokens "ROSSI" and "MI", a client described as "Rossi Milano" stays
        /// visible, but "Rossi Roma" is hidden. Contains is ordinal, so a token matches only in the
        /// case it is given in.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);

            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;

            ClearListaDocumentiInoltrati();

            await Task.Delay(150);

            string[] listaFilter = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);

            foreach (CellDocumentiResiInoltratiViewModel cellLista in DocumentiInoltratiCompleteCollection)
            {
                // Visibility is reset before the tokens are applied. Without this reset, a cell
                // hidden by an earlier search would stay hidden.
                cellLista.IsVisible = true;

                // Because &= has lower precedence than ||, this keeps IsVisible true only while
                // each token matches the code or the description. One failing token hides the
                // cell.
                listaFilter.ForEach(i => cellLista.IsVisible &= rex.Replace(cellLista.TestataOrdine.ClienteDoc.Codice, string.Empty).ToUpper().Contains(i) || rex.Replace(cellLista.TestataOrdine.ClienteDoc.Descrizione, string.Empty).ToUpper().Contains(i));
            }

            // Each branch clears the active flag before running the command, so the ShowTab guard
            // lets the rebuild happen and the totals are recomputed for the new filter. After
            // Dispose the commands are null and the null-conditional call skips the rebuild. When
            // no tab is active, the "all" tab is opened.
            if (IsActiveInAccettazione)
            {
                IsActiveInAccettazione = false;
                ShowListaInAccettazione?.Execute(null);
            }
            else if (IsActiveDaEvadere)
            {
                IsActiveDaEvadere = false;
                ShowListaDaEvadere?.Execute(null);
            }
            else if (IsActiveEvasi)
            {
                IsActiveEvasi = false;
                ShowListaEvasi?.Execute(null);
            }
            else
            {
                IsActiveInoltrati = false;
                ShowListaInoltrati?.Execute(null);
            }
        }

        /// <summary>
        /// Empties the text and reruns SearchFilter, which recomputes IsVisible for every cell and
        /// rebuilds whichever tab is active.
        /// </summary>
        private void ClearFilter()
        {
            TextFilter = string.Empty;
            SearchFilter();
        }

        #endregion

        #region Ordinamenti

        /// <summary>
        /// The absolute value selects the column: 1 client description, 2 registration date, 3
        /// agent code, 4 document reference label, 5 delivery date, 6 return amount. The sign gives
        /// the direction: positive for ascending, negative for descending. LoadDocumenti starts it
        /// at -2.
        /// </summary>
        private int _tipoOrdinamento;
        public Int32 TipoOrdinamento
        {
            get
            {
                return _tipoOrdinamento;
            }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged("TipoOrdinamento");
            }
        }

        /// <summary>
        /// A single direction is shared by all columns. Switching to another column keeps the
        /// current direction, and only a second tap on the same column flips it.
        /// </summary>
        private bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente
        {
            get
            {
                return _isOrdinamentoCrescente;
            }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged("IsOrdinamentoCrescente");
            }
        }

        public Command OrdinamentoCliente { get; private set; }
        public Command OrdinamentoDataDocumento { get; private set; }
        public Command OrdinamentoAgente { get; private set; }
        public Command OrdinamentoDocumento { get; private set; }
        public Command OrdinamentoDataConsegna { get; private set; }
        public Command OrdinamentoReso { get; private set; }

        /// <summary>
        /// Tapping the column that is already active flips both the sign and the direction. Tapping
        /// a new column keeps the direction and takes that column's number. From the load state
        /// (-2, descending), one tap here gives -1 and sorts Z to A. A second tap gives 1 and sorts
        /// A to Z.
        /// </summary>
        private void OrderByDescrizioneCliente()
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
                // OrderBy is stable, so clients with the same description keep their previous
                // relative order. The master list is replaced before OrderListaByParametro copies
                // it, so the new order reaches the view.
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule as the client sort, with column number 2, applied to DataRegistrazione.
        /// </summary>
        private void OrderByDataDocumento()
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.DataRegistrazione).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.DataRegistrazione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule with column number 3. The key is the agent's Codice, so every header
        /// needs a non-null AgenteDoc, or reading the key throws.
        /// </summary>
        private void OrderByCodiceAgente()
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule with column number 4. The key is the cell's LabelRiferimentoDocumento,
        /// so the sort compares the label text rather than a number.
        /// </summary>
        private void OrderByDocumento()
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderBy(i =>
                {
                    return i.LabelRiferimentoDocumento;
                }).ToList();

                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderByDescending(i => i.LabelRiferimentoDocumento).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule with column number 5, applied to DataConsegna.
        /// </summary>
        private void OrderByDataConsegna()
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.DataConsegna).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.DataConsegna).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle rule with column number 6. The key is the first entry of TotaliDocumento,
        /// the same value the totals add up as the return amount. Every header must have at least
        /// one entry there, or the index throws.
        /// </summary>
        private void OrderByReso()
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.TotaliDocumento[0]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.TotaliDocumento[0]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Rebuilds the shown list from the reordered master list for whichever tab is active. It
        /// does not change any flag or total, because reordering changes neither. The sort methods
        /// call it without awaiting it, so they return before the list is refilled. The panel state
        /// comes from the shown list itself.
        /// </summary>
        private async void OrderListaByParametro()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);

            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;

            ClearListaDocumentiInoltrati();

            await Task.Delay(150);

            if (IsActiveInAccettazione)
            {
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione).ForEach(i => ListaDocumentiInoltrati.Add(i));
            }
            else if (IsActiveDaEvadere)
            {
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso).ForEach(i => ListaDocumentiInoltrati.Add(i));
            }
            else if (IsActiveEvasi)
            {
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso).ForEach(i => ListaDocumentiInoltrati.Add(i));
            }
            else
            {
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true).ForEach(i => ListaDocumentiInoltrati.Add(i));
            }

            StatoPannello = ListaDocumentiInoltrati.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Funzioni Totali

        /// <summary>
        /// Shows the number of rows with a group separator, followed by the singular label for
        /// exactly 1 and the plural label otherwise, including 0. In an English culture, 1234
        /// becomes "1,234" followed by the plural label.
        /// </summary>
        private string _totaleDocumenti;
        public string TotaleDocumenti
        {
            get
            {
                return _totaleDocumenti;
            }
            set
            {
                _totaleDocumenti = value;

                RaisePropertyChanged("TotaleDocumenti");
            }
        }

        /// <summary>
        /// The formatted sum of the return amounts of the rows shown, written by the SetTotali
        /// methods.
        /// </summary>
        private string _totaleReso;
        public string TotaleReso
        {
            get
            {
                return _totaleReso;
            }
            set
            {
                _totaleReso = value;

                RaisePropertyChanged("TotaleReso");
            }
        }

        /// <summary>
        /// Totals for the "all" tab, covering every cell that passes the filter.
        /// </summary>
        private void SetTotali()
        {
            Int32 totDocumenti = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible == true);

            if (totDocumenti == 1)
            {
                TotaleDocumenti = totDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documento");
            }
            else
            {
                TotaleDocumenti = totDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documenti");
            }

            // Adds the first TotaliDocumento entry of each visible cell and formats the sum with
            // two decimals and group separators. In an English culture, 12.5 and 7 give "19.50".
            // With no rows the sum is 0, formatted as "0.00".
            TotaleReso = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true).Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
        }

        /// <summary>
        /// Same computation as SetTotali, restricted to cells in acceptance, so the totals match
        /// the rows ShowTabInAccettazione just added.
        /// </summary>
        private void SetTotaliInAccettazione()
        {
            Int32 totDocumenti = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione);

            if (totDocumenti == 1)
            {
                TotaleDocumenti = totDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documento");
            }
            else
            {
                TotaleDocumenti = totDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documenti");
            }

            TotaleReso = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione).Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
        }

        /// <summary>
        /// Same computation restricted to the NonEvaso phase, matching ShowTabDaEvadere.
        /// </summary>
        private void SetTotaliDaEvadere()
        {
            Int32 totDocumenti = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso);

            if (totDocumenti == 1)
            {
                TotaleDocumenti = totDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documento");
            }
            else
            {
                TotaleDocumenti = totDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documenti");
            }

            TotaleReso = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso).Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
        }

        /// <summary>
        /// Same computation restricted to the Evaso phase, matching ShowTabEvasi.
        /// </summary>
        private void SetTotaliEvasi()
        {
            Int32 totDocumenti = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso);

            if (totDocumenti == 1)
            {
                TotaleDocumenti = totDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documento");
            }
            else
            {
                TotaleDocumenti = totDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documenti");
            }

            TotaleReso = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible == true && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso).Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
        }
        #endregion

        /// <summary>
        /// Nulling the commands makes the null-conditional Execute calls in SearchFilter skip. The
        /// lists are cleared before their references are dropped. A second call finds both lists
        /// null and skips them. Methods that read the master list, such as the sort methods, must
        /// not run afterwards, because they dereference it without a check.
        /// </summary>
        public void Dispose()
        {
            ItemSelezionato = null;

            ShowListaInAccettazione = null;
            ShowListaDaEvadere = null;
            ShowListaEvasi = null;
            ShowListaInoltrati = null;

            Search = null;
            Clear = null;

            OrdinamentoCliente = null;
            OrdinamentoDataDocumento = null;
            OrdinamentoAgente = null;
            OrdinamentoDocumento = null;
            OrdinamentoDataConsegna = null;
            OrdinamentoReso = null;

            if (DocumentiInoltratiCompleteCollection != null)
            {
                ClearDocumentiInoltratiCompleteCollection();
                DocumentiInoltratiCompleteCollection = null;
            }

            if (ListaDocumentiInoltrati != null)
            {
                ClearListaDocumentiInoltrati();
                ListaDocumentiInoltrati = null;
            }
        }

        /// <summary>
        /// Guarded against null because Dispose drops the master list reference.
        /// </summary>
        private void ClearDocumentiInoltratiCompleteCollection()
        {
            if (DocumentiInoltratiCompleteCollection != null)
            {
                DocumentiInoltratiCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// Guarded against null because Dispose drops the shown list reference.
        /// </summary>
        private void ClearListaDocumentiInoltrati()
        {
            if (ListaDocumentiInoltrati != null)
            {
                ListaDocumentiInoltrati.Clear();
            }
        }
    }
}

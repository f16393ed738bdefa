/*
 * Keeps and displays a list of invoice-type document headers. LoadDocumenti fetches the headers
 * and wraps each one in a cell. The cells go into the master list
 * DocumentiFatureCompleteCollection, and the tab labels and counts are set from it. One of four
 * tabs then opens. Each tab copies the master list's visible cells of its type into the bound
 * ListaDocumentiFatture, recomputes the totals and sets the panel state. Search clears the
 * visibility flags of cells that don't match, and sorting reorders the master list; both then
 * rebuild the displayed list through the same tab predicates. The IsActive flags act both as the
 * selected-tab state and as guards that stop a tab from rebuilding twice, so callers reset a flag
 * before re-running its tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Fatture
{
    /// <summary>
    /// View model behind the invoice document list, with tab filtering, text search, column sorting
    /// and totals; Dispose drops its commands and empties and releases both lists.
    /// </summary>
    public class ListaDocumentiFattureViewModel : ViewModelBase, IDisposable
    {

        /// <summary>
        /// Set to true by OrderListaByParametro just before it re-selects the previously selected
        /// cell after a re-sort.
        /// </summary>
        public bool IsRefreshing;

        /// <summary>
        /// Backing field for the selection; the setter below keeps the IsSelected flag of the old
        /// and new cells in step with it.
        /// </summary>
        private CellDocumentoFattureViewModel _itemSelezionato;
        /// <summary>
        /// Setting a different cell clears IsSelected on the previous one and sets it on the new
        /// one; assigning the same instance does nothing and raises no notification, and assigning
        /// null just deselects.
        /// </summary>
        public CellDocumentoFattureViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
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

        //Mi permette di identificare quale stato del panel notificare

        private StatePanel _statoPannello;
        /// <summary>
        /// Drives the loading, empty and content states of the list panel; the setter notifies on
        /// every assignment, even when the value is unchanged.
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

        /// <summary>
        /// Binds each public command to its private handler; the tab, search and sort handlers are
        /// async void, so Execute returns before their rebuild finishes.
        /// </summary>
        public ListaDocumentiFattureViewModel()
        {
            ShowListaAccompagnatorie = new Command(ShowTabAccompagnatorie);
            ShowListaDifferite = new Command(ShowTabDifferite);
            ShowListaScontrini = new Command(ShowTabScontrini);
            ShowListaFatture = new Command(ShowTabFatture);
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);
            OrdinamentoCliente = new Command(OrderByDescrizioneCliente);
            OrdinamentoDataDocumento = new Command(OrderByDataRegistrazione);
            OrdinamentoCausale = new Command(OrderByCausale);
            OrdinamentoAnno = new Command(OrderByAnno);
            OrdinamentoNumero = new Command(OrderByNumero);
            OrdinamentoImponibile = new Command(OrderByImponibile);
            OrdinamentoTotale = new Command(OrderByTotale);
            OrdinamentoNumeroDocumentoEsterno = new Command(OrderByNumeroDocumentoEsterno);
        }

        /// <summary>
        /// The collection the view binds to; it holds the same cell instances as the master list,
        /// filtered by the active tab and IsVisible and kept in master-list order.
        /// </summary>
        public ObservableCollection<CellDocumentoFattureViewModel> ListaDocumentiFatture { get; set; } = new ObservableCollection<CellDocumentoFattureViewModel>();
        /// <summary>
        /// Master list of every loaded cell. LoadDocumenti fills it, the sort handlers replace it
        /// with a reordered copy, and search toggles each cell's IsVisible flag without removing
        /// cells.
        /// </summary>
        public List<CellDocumentoFattureViewModel> DocumentiFatureCompleteCollection = new List<CellDocumentoFattureViewModel>();

        #region Caricamento

        /// <summary>
        /// Appends new cells to the master list without emptying it first, so ClearDocumenti must
        /// run before a reload. ClearDocumenti also resets the IsActive flags; without that reset,
        /// the final switch would not rebuild a tab that was already active.
        /// </summary>
        public async void LoadDocumenti(FunctionDocumentiBaseViewModel.TipologiaDocumento tipologiaDocumento,
            List<Agente> agentiCoinvolti,
            List<CoppiaStringhe> clientiCoinvolti,
            List<string> articoliCoinvolti,
            string codiceCausaleDocumento,
            int annoDocumento,
            int numeroDocumento,
            string codiceNazione,
            string codiceRegione,
            string codiceProvincia,
            string codiceZona,
            string codiceCategoriaStatistica,
            string codiceCategoriaAttivita,
            DateTime? dataInizioRegistrazione,
            DateTime? dataFineRegistrazione,
            DateTime? dataInizioScadenza,
            DateTime? dataFineScadenza)
        {
            // The awaited delay returns control to the caller before the synchronous retrieval and
            // list building below run.
            await Task.Delay(150);

            // Headers come back sorted newest registration date first; the two trailing arguments
            // are passed as null.
            List<TestataDocumento> listaTestateDocumenti = GestioneDocumento.GetListaTestateFatture(ambienteCorrente, agentiCoinvolti, clientiCoinvolti, codiceCausaleDocumento, annoDocumento, numeroDocumento, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, dataInizioRegistrazione, dataFineRegistrazione, articoliCoinvolti, null, null).OrderByDescending(i => i.DataRegistrazione).ToList();

            // Sort code -2 means "registration date, descending", matching the order just applied.
            // The first tap on the date column therefore flips it to 2 (ascending), and a tap on
            // another column keeps the descending direction.
            TipoOrdinamento = -2;
            IsOrdinamentoCrescente = false;

            // Each header gets its own cell; the master list keeps the descending date order of
            // the retrieved headers.
            listaTestateDocumenti.ForEach(i =>
            {
                DocumentiFatureCompleteCollection.Add(new CellDocumentoFattureViewModel(i));
            });

            // A tab is hidden when it has no documents, and its label shows the count. For
            // example, 3 accompanying invoices give the translated label followed by " - 3".
            var tabAcc = listaTestateDocumenti.Count(i => i.IsCausaleXFatturaAccompagnatoria);
            IsVisibleAccompagnatorie = tabAcc != 0;
            LabelAccompagnatorie = $"{TranslateHelper.GetLabel("ListaDocumentiFatture.Accomp")} - {tabAcc}";

            var tabDif = listaTestateDocumenti.Count(i => i.IsFatturaDifferita);
            IsVisibleDifferite = tabDif != 0;
            LabelDifferite = $"{TranslateHelper.GetLabel("ListaDocumentiFatture.Differite")} - {tabDif}";

            var tabScon = listaTestateDocumenti.Count(i => i.IsCorrispettivo);
            IsVisibleScontrini = tabScon != 0;
            LabelScontrini = $"{TranslateHelper.GetLabel("ListaDocumentiFatture.Scontrini")} - {tabScon}";

            // The all-documents tab has no visibility flag, so its label always shows the full
            // count, 0 included.
            int tabTutti = listaTestateDocumenti.Count;
            LabelFatture = $"{TranslateHelper.GetLabel("ListaDocumentiFatture.Tutti")} - {tabTutti}";

            // Opens the tab that matches the requested type; a value not handled by a case opens
            // no tab and leaves the displayed list empty.
            switch (tipologiaDocumento)
            {
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Accompagnatoria:
                    ShowTabAccompagnatorie();
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Differita:
                    ShowTabDifferite();
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Scontrino:
                    ShowTabScontrini();
                    break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Fattura:
                    ShowTabFatture();
                    break;
            }
        }

        /// <summary>
        /// Puts the panel into the loading state and empties both lists. It clears every IsActive
        /// flag so that the next LoadDocumenti can open any tab past its guard.
        /// </summary>
        public void ClearDocumenti()
        {
            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;
            ClearDocumentiFatureCompleteCollection();
            ClearListaDocumentiFatture();
            IsActiveAccompagnatorie = false;
            IsActiveDifferite = false;
            IsActiveScontrini = false;
            IsActiveFatture = false;
        }

        /// <summary>
        /// Clears the selection; the ItemSelezionato setter also resets IsSelected on the cell that
        /// was selected.
        /// </summary>
        public void ResetSelezionato()
        {
            ItemSelezionato = null;
        }
        #endregion

        #region Filtraggio per Tipologia

        #region Binding comandi

        /// <summary>
        /// Tab commands; each one rebuilds the displayed list only when its tab is not already
        /// active.
        /// </summary>
        public Command ShowListaAccompagnatorie { get; private set; }
        public Command ShowListaDifferite { get; private set; }
        public Command ShowListaScontrini { get; private set; }
        public Command ShowListaFatture { get; private set; }
        #endregion

        #region Binding parametri - Accompagnatoria
        /// <summary>
        /// Backing field of the accompanying-invoice tab's active flag, also read as that tab's
        /// guard.
        /// </summary>
        private bool _isActiveAccompagnatorie;

        /// <summary>
        /// True while the accompanying-invoice tab is open. SearchFilter, ClearFilter and
        /// OrderListaByParametro read it to decide which filter to apply again.
        /// </summary>
        public bool IsActiveAccompagnatorie
        {
            get { return _isActiveAccompagnatorie; }
            set
            {
                _isActiveAccompagnatorie = value;
                RaisePropertyChanged("IsActiveAccompagnatorie");
            }

        }

        /// <summary>
        /// Backing field of the accompanying-invoice tab's visibility.
        /// </summary>
        private bool _isVisibleAccompagnatorie;

        /// <summary>
        /// Set by LoadDocumenti to false when no loaded header is an accompanying invoice.
        /// </summary>
        public bool IsVisibleAccompagnatorie
        {
            get { return _isVisibleAccompagnatorie; }
            set
            {
                _isVisibleAccompagnatorie = value;
                RaisePropertyChanged("IsVisibleAccompagnatorie");
            }

        }

        /// <summary>
        /// Backing field of the accompanying-invoice tab caption.
        /// </summary>
        private string _labelAccompagnatorie;

        /// <summary>
        /// Translated caption plus " - " and the count, set by LoadDocumenti.
        /// </summary>
        public string LabelAccompagnatorie
        {
            get { return _labelAccompagnatorie; }
            set
            {
                _labelAccompagnatorie = value;
                RaisePropertyChanged("LabelAccompagnatorie");
            }
        }
        #endregion

        #region Binding parametri - Differite
        /// <summary>
        /// Backing field of the deferred-invoice tab's active flag and guard.
        /// </summary>
        private bool _isActiveDifferite;

        /// <summary>
        /// True while the deferred-invoice tab is open; the rebuild methods read it to pick the
        /// deferred filter.
        /// </summary>
        public bool IsActiveDifferite
        {
            get { return _isActiveDifferite; }
            set
            {
                _isActiveDifferite = value;
                RaisePropertyChanged("IsActiveDifferite");
            }

        }

        /// <summary>
        /// Backing field of the deferred-invoice tab's visibility.
        /// </summary>
        private bool _isVisibleDifferite;

        /// <summary>
        /// Set by LoadDocumenti to false when no loaded header is a deferred invoice.
        /// </summary>
        public bool IsVisibleDifferite
        {
            get { return _isVisibleDifferite; }
            set
            {
                _isVisibleDifferite = value;
                RaisePropertyChanged("IsVisibleDifferite");
            }
        }

        private string _labelDifferite;

        /// <summary>
        /// Translated caption with the deferred-invoice count, set by LoadDocumenti.
        /// </summary>
        public string LabelDifferite
        {
            get { return _labelDifferite; }
            set
            {
                _labelDifferite = value;
                RaisePropertyChanged("LabelDifferite");
            }
        }
        #endregion

        #region Binding parametri - Scontrini

        /// <summary>
        /// Backing field of the receipt tab's active flag and guard.
        /// </summary>
        private bool _isActiveScontrini;

        /// <summary>
        /// True while the receipt tab is open; the rebuild methods read it to pick the receipt
        /// filter.
        /// </summary>
        public bool IsActiveScontrini
        {
            get { return _isActiveScontrini; }
            set
            {
                _isActiveScontrini = value;
                RaisePropertyChanged("IsActiveScontrini");
            }

        }

        private bool _isVisibleScontrini;

        /// <summary>
        /// Set by LoadDocumenti to false when no loaded header is a receipt.
        /// </summary>
        public bool IsVisibleScontrini
        {
            get { return _isVisibleScontrini; }
            set
            {
                _isVisibleScontrini = value;
                RaisePropertyChanged("IsVisibleScontrini");
            }
        }

        private string _labelScontrini;

        /// <summary>
        /// Translated caption with the receipt count, set by LoadDocumenti.
        /// </summary>
        public string LabelScontrini
        {
            get { return _labelScontrini; }
            set
            {
                _labelScontrini = value;
                RaisePropertyChanged("LabelScontrini");
            }
        }

        #endregion

        #region Binding parametri - Fatture
        /// <summary>
        /// Backing field of the all-documents tab's active flag and guard.
        /// </summary>
        private bool _isActiveFatture;

        /// <summary>
        /// True while the all-documents tab is open. The rebuild methods also fall back to this tab
        /// when no other flag is set.
        /// </summary>
        public bool IsActiveFatture
        {
            get { return _isActiveFatture; }
            set
            {
                _isActiveFatture = value;
                RaisePropertyChanged("IsActiveFatture");
            }

        }

        private string _labelFatture;

        /// <summary>
        /// Translated caption with the total header count; this tab has no visibility property
        /// because it is always shown.
        /// </summary>
        public string LabelFatture
        {
            get { return _labelFatture; }
            set
            {
                _labelFatture = value;
                RaisePropertyChanged("LabelFatture");
            }
        }
        #endregion

        #region Ordinamento Lista

        /// <summary>
        /// Makes this tab the only active one, then rebuilds the displayed list from visible
        /// accompanying invoices and updates totals and panel state. It does nothing if the tab is
        /// already active.
        /// </summary>
        private async void ShowTabAccompagnatorie()
        {
            if (!IsActiveAccompagnatorie)
            {
                IsActiveAccompagnatorie = true;
                IsActiveDifferite = false;
                IsActiveScontrini = false;
                IsActiveFatture = false;

                // The loading popup stays open until the list and totals below are rebuilt.
                PopUpManager.OpenPopUpCaricamento(string.Empty);

                StatoPannello = StatePanel.Caricamento;
                // Clearing the selection before emptying the list keeps a deselected cell from
                // staying highlighted once it is no longer shown.
                ItemSelezionato = null;

                ClearListaDocumentiFatture();
                // The list is emptied before this await, so the view can show the empty loading
                // state before the refill.
                await Task.Delay(150);

                // Adds cells in master-list order, so the current sort carries over into the tab;
                // cells hidden by search are left out.
                DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsCausaleXFatturaAccompagnatoria).ForEach(i => ListaDocumentiFatture.Add(i));

                SetTotaliAccompagnatorie();

                // Shows the empty-state panel when no visible cell passes this tab's predicate,
                // and the content panel otherwise.
                StatoPannello = DocumentiFatureCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsCausaleXFatturaAccompagnatoria) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same sequence as the accompanying tab, filtering on the deferred-invoice flag.
        /// </summary>
        private async void ShowTabDifferite()
        {
            if (!IsActiveDifferite)
            {
                IsActiveAccompagnatorie = false;
                IsActiveDifferite = true;
                IsActiveScontrini = false;
                IsActiveFatture = false;

                PopUpManager.OpenPopUpCaricamento(string.Empty);

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;

                ClearListaDocumentiFatture();
                await Task.Delay(150);

                // Only visible cells whose header is flagged as a deferred invoice are added.
                DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsFatturaDifferita).ForEach(i => ListaDocumentiFatture.Add(i));

                SetTotaliDifferite();

                StatoPannello = DocumentiFatureCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsFatturaDifferita) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same sequence, filtering on the receipt flag.
        /// </summary>
        private async void ShowTabScontrini()
        {
            if (!IsActiveScontrini)
            {
                IsActiveAccompagnatorie = false;
                IsActiveDifferite = false;
                IsActiveScontrini = true;
                IsActiveFatture = false;

                PopUpManager.OpenPopUpCaricamento(string.Empty);

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;

                ClearListaDocumentiFatture();
                await Task.Delay(150);

                // Only visible cells whose header is flagged as a receipt are added.
                DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsCorrispettivo).ForEach(i => ListaDocumentiFatture.Add(i));

                SetTotaliScontrini();

                StatoPannello = DocumentiFatureCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsCorrispettivo) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same sequence with no type predicate: every visible cell is shown, and the totals cover
        /// all of them.
        /// </summary>
        private async void ShowTabFatture()
        {
            if (!IsActiveFatture)
            {
                IsActiveAccompagnatorie = false;
                IsActiveDifferite = false;
                IsActiveScontrini = false;
                IsActiveFatture = true;

                PopUpManager.OpenPopUpCaricamento(string.Empty);

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;

                ClearListaDocumentiFatture();
                await Task.Delay(150);

                // Only the IsVisible flag set by search filters this tab.
                DocumentiFatureCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiFatture.Add(i));

                SetTotali();

                StatoPannello = DocumentiFatureCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        #endregion

        #endregion

        #region Filtraggio per Ricerca-caption

        #region Binding Comandi

        /// <summary>
        /// Search applies TextFilter; Clear resets it and shows every cell of the active tab again.
        /// </summary>
        public Command Search { get; private set; }
        public Command Clear { get; private set; }
        #endregion

        #region Binding Parametri
        private bool _isVisibileFiltro;

        public bool IsVisibileFiltro
        {
            get { return _isVisibileFiltro; }
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged("IsVisibileFiltro");
            }

        }

        /// <summary>
        /// Search text read by SearchFilter; ClearFilter sets it to an empty string.
        /// </summary>
        private string _textFilter;

        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                RaisePropertyChanged("TextFilter");
            }

        }
        #endregion

        /// <summary>
        /// Recomputes every cell's IsVisible from TextFilter, then re-runs the active tab to show
        /// the result.
        /// </summary>
        private async void SearchFilter()
        {

            PopUpManager.OpenPopUpCaricamento(string.Empty);

            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;

            ClearListaDocumentiFatture();
            await Task.Delay(150);

            // Splits the search text into terms and also returns a regex; matches of that regex
            // are removed from the client fields before they are compared.
            var arrayRicerche = GestioneUtility.GetSplitFilterStandard(TextFilter, out Regex rex);

            // All cells are made visible first, so a new search starts from scratch and does not
            // narrow the previous one.
            DocumentiFatureCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });


            // A cell stays visible only if every term is found in its upper-cased client code or
            // client description. For example, the terms "ROSSI" and "MI" keep a client described
            // as "ROSSI MILANO" but hide one described as "ROSSI ROMA". An empty term list leaves
            // every cell visible.
            foreach (CellDocumentoFattureViewModel cellLista in DocumentiFatureCompleteCollection)
            {
                arrayRicerche.ForEach(i =>
                {
                    cellLista.IsVisible &=
                    rex.Replace(cellLista.TestataDocumento.ClienteDoc.Codice, "").ToUpper().Contains(i)
                    || rex.Replace(cellLista.TestataDocumento.ClienteDoc.Descrizione, "").ToUpper().Contains(i);
                });
            }

            // Clearing the active flag first lets the tab method get past its own guard and
            // rebuild. When no tab is active, the final else opens the all-documents tab.
            if (IsActiveAccompagnatorie)
            {
                IsActiveAccompagnatorie = false;
                ShowListaAccompagnatorie?.Execute(null);
            }
            else if (IsActiveDifferite)
            {
                IsActiveDifferite = false;
                ShowListaDifferite?.Execute(null);
            }
            else if (IsActiveScontrini)
            {
                IsActiveScontrini = false;
                ShowListaScontrini?.Execute(null);
            }
            else
            {
                IsActiveFatture = false;
                ShowListaFatture?.Execute(null);
            }
        }

        /// <summary>
        /// Makes every cell visible again and empties the search text, then re-runs the active tab
        /// in the same way as SearchFilter.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);

            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;
            TextFilter = string.Empty;

            ClearListaDocumentiFatture();
            await Task.Delay(150);

            // Resets only the visibility flags; the master list keeps its current sort order.
            DocumentiFatureCompleteCollection.ForEach(i =>
            {
                i.IsVisible = true;
            });

            // Each branch clears the active flag before executing the command, because the tab
            // method returns at once if its flag is already set.
            if (IsActiveAccompagnatorie)
            {
                IsActiveAccompagnatorie = false;
                ShowListaAccompagnatorie?.Execute(null);
            }
            else if (IsActiveDifferite)
            {
                IsActiveDifferite = false;
                ShowListaDifferite?.Execute(null);
            }
            else if (IsActiveScontrini)
            {
                IsActiveScontrini = false;
                ShowListaScontrini?.Execute(null);
            }
            else
            {
                IsActiveFatture = false;
                ShowListaFatture?.Execute(null);
            }
        }
        #endregion

        #region Filtraggio per Ordinamento

        #region Binding Parametri

        #region Ordinamento Titolo
        /// <summary>
        /// Signed sort code. The absolute value picks the column: 1 client, 2 registration date, 3
        /// reason code, 4 year, 5 number, 6 taxable amount, 7 total, 8 external document number. A
        /// positive sign means ascending.
        /// </summary>
        private int _tipoOrdinamento;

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
        /// Kept in step with the sign of TipoOrdinamento; a switch to another column keeps the
        /// current direction.
        /// </summary>
        private bool _isOrdinamentoCrescente;

        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged("IsOrdinamentoCrescente");
            }
        }
        #endregion

        #region Ordinamento tramite button
        /// <summary>
        /// Column header commands; each one toggles or switches the sort and rebuilds the displayed
        /// list.
        /// </summary>
        public Command OrdinamentoCliente { get; private set; }
        public Command OrdinamentoDataDocumento { get; private set; }
        public Command OrdinamentoCausale { get; private set; }
        public Command OrdinamentoAnno { get; private set; }
        public Command OrdinamentoNumero { get; private set; }
        public Command OrdinamentoImponibile { get; private set; }
        public Command OrdinamentoTotale { get; private set; }
        public Command OrdinamentoNumeroDocumentoEsterno { get; private set; }
        #endregion
        #endregion

        #region Comandi Ordinamento

        /// <summary>
        /// Tapping the current column flips the direction; tapping another column keeps the
        /// direction and changes the column. For example, starting from -2 (date descending), a tap
        /// on client gives -1 (client descending), and a second tap gives 1 (client ascending).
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
                // The master list is replaced by a newly sorted list. OrderListaByParametro then
                // refills the displayed list from it and keeps the current filters.
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderBy(i => i.TestataDocumento.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderByDescending(i => i.TestataDocumento.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Sort code 2. Because LoadDocumenti starts at -2, the first tap here after loading
        /// switches to ascending date order.
        /// </summary>
        private void OrderByDataRegistrazione()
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
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderBy(i => i.TestataDocumento.DataRegistrazione).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderByDescending(i => i.TestataDocumento.DataRegistrazione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Sort code 3, keyed on the reason code in the document's definitive key.
        /// </summary>
        private void OrderByCausale()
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
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderBy(i => i.TestataDocumento.PkDocDefinitivo.CausaleDocumento).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderByDescending(i => i.TestataDocumento.PkDocDefinitivo.CausaleDocumento).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Sort code 4, keyed on the document year in the definitive key.
        /// </summary>
        private void OrderByAnno()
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
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderBy(i => i.TestataDocumento.PkDocDefinitivo.AnnoDocumento).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderByDescending(i => i.TestataDocumento.PkDocDefinitivo.AnnoDocumento).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Sort code 5, keyed on the document number in the definitive key.
        /// </summary>
        private void OrderByNumero()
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
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderBy(i => i.TestataDocumento.PkDocDefinitivo.NumeroDocumento).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderByDescending(i => i.TestataDocumento.PkDocDefinitivo.NumeroDocumento).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Sort code 6, keyed on element 0 of the document totals, the same element that SetTotali
        /// sums as the taxable amount.
        /// </summary>
        private void OrderByImponibile()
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
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderBy(i => i.TestataDocumento.TotaliDocumento[0]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderByDescending(i => i.TestataDocumento.TotaliDocumento[0]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Sort code 7, keyed on element 2 of the document totals, the same element summed into
        /// TotaleTotale.
        /// </summary>
        private void OrderByTotale()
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
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderBy(i => i.TestataDocumento.TotaliDocumento[2]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderByDescending(i => i.TestataDocumento.TotaliDocumento[2]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Sort code 8, keyed on the external document number.
        /// </summary>
        private void OrderByNumeroDocumentoEsterno()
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
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderBy(i => i.TestataDocumento.DocumentoEsterno).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiFatureCompleteCollection = DocumentiFatureCompleteCollection.OrderByDescending(i => i.TestataDocumento.DocumentoEsterno).ToList();
                OrderListaByParametro();
            }
        }


        /// <summary>
        /// Rebuilds the displayed list from the reordered master list using the active tab's
        /// filter, then restores the previous selection. Totals are not recomputed because
        /// reordering does not change them.
        /// </summary>
        private async void OrderListaByParametro()
        {
            // The selection is remembered as the string form of its definitive key before
            // ItemSelezionato is cleared below.
            string codiceSelezionato = ItemSelezionato?.TestataDocumento.PkDocDefinitivo.ToString();

            PopUpManager.OpenPopUpCaricamento(string.Empty);

            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;

            ClearListaDocumentiFatture();
            await Task.Delay(150);

            // These branches repeat the tab predicates; the else branch covers the all-documents
            // tab and the case where no tab is active.
            if (IsActiveAccompagnatorie)
            {
                DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsCausaleXFatturaAccompagnatoria).ForEach(i => ListaDocumentiFatture.Add(i));
            }
            else if (IsActiveDifferite)
            {
                DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsFatturaDifferita).ForEach(i => ListaDocumentiFatture.Add(i));
            }
            else if (IsActiveScontrini)
            {
                DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsCorrispettivo).ForEach(i => ListaDocumentiFatture.Add(i));
            }
            else
            {
                DocumentiFatureCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiFatture.Add(i));
            }

            // The previously selected cell is looked up again by the string form of its key.
            // FirstOrDefault gives null when that cell is no longer in the displayed list, which
            // leaves nothing selected.
            if (!string.IsNullOrEmpty(codiceSelezionato))
            {
                IsRefreshing = true;
                ItemSelezionato = ListaDocumentiFatture.FirstOrDefault(i => i.TestataDocumento.PkDocDefinitivo.ToString() == codiceSelezionato);
            }

            // This check counts visible cells of every type, not only those that pass the active
            // tab's predicate.
            StatoPannello = DocumentiFatureCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            PopUpManager.ClosePopUpCaricamento();
        }
        #endregion

        #endregion

        #region Totali

        /// <summary>
        /// Document count text, such as "1 documento" or "1.234 documenti", depending on the
        /// current culture's group separator.
        /// </summary>
        private string _totaleDocumenti;
        public string TotaleDocumenti
        {
            get { return _totaleDocumenti; }
            set
            {
                _totaleDocumenti = value;
                RaisePropertyChanged("TotaleDocumenti");
            }
        }

        /// <summary>
        /// Sum of element 0 of the visible documents' totals, formatted with two decimals.
        /// </summary>
        private string _totaleImponibile;
        public string TotaleImponibile
        {
            get { return _totaleImponibile; }
            set
            {
                _totaleImponibile = value;
                RaisePropertyChanged("TotaleImponibile");
            }
        }
        /// <summary>
        /// Sum of element 2 of the visible documents' totals, formatted with two decimals.
        /// </summary>
        private string _totaleTotale;
        public string TotaleTotale
        {
            get { return _totaleTotale; }
            set
            {
                _totaleTotale = value;
                RaisePropertyChanged("TotaleTotale");
            }
        }

        /// <summary>
        /// Totals for the all-documents tab over every visible cell. The singular label is used
        /// only for exactly 1 document, and 0 takes the plural. With no cells the sums format as
        /// "0.00".
        /// </summary>
        private void SetTotali()
        {
            var tabCount = DocumentiFatureCompleteCollection.Count(i => i.IsVisible);

            if (tabCount == 1)
            {
                TotaleDocumenti = tabCount.ToString("#,0") + " " +
                    (TranslateHelper.GetLabel("ListaDocumentiFatture.documento"));
            }
            else
            {
                TotaleDocumenti = tabCount.ToString("#,0") + " " +
                    (TranslateHelper.GetLabel("ListaDocumentiFatture.documenti"));
            }

            // The "#,0.00" format groups thousands and forces two decimals, so a sum of 1234.5
            // becomes "1,234.50" under an English culture.
            TotaleImponibile = DocumentiFatureCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataDocumento.TotaliDocumento[0]).ToString("#,0.00");
            TotaleTotale = DocumentiFatureCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataDocumento.TotaliDocumento[2]).ToString("#,0.00");
        }

        /// <summary>
        /// Same computation as SetTotali, limited to visible accompanying invoices.
        /// </summary>
        private void SetTotaliAccompagnatorie()
        {
            var tabCount = DocumentiFatureCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsCausaleXFatturaAccompagnatoria);

            if (tabCount == 1)
            {
                TotaleDocumenti = tabCount.ToString("#,0") + " " +
                    (TranslateHelper.GetLabel("ListaDocumentiFatture.documento"));
            }
            else
            {
                TotaleDocumenti = tabCount.ToString("#,0") + " " +
                    (TranslateHelper.GetLabel("ListaDocumentiFatture.documenti"));
            }

            TotaleImponibile = DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsCausaleXFatturaAccompagnatoria).Sum(i => i.TestataDocumento.TotaliDocumento[0]).ToString("#,0.00");
            TotaleTotale = DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsCausaleXFatturaAccompagnatoria).Sum(i => i.TestataDocumento.TotaliDocumento[2]).ToString("#,0.00");
        }

        /// <summary>
        /// Same computation, limited to visible deferred invoices.
        /// </summary>
        private void SetTotaliDifferite()
        {
            var tabCount = DocumentiFatureCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsFatturaDifferita);

            if (tabCount == 1)
            {
                TotaleDocumenti = tabCount.ToString("#,0") + " " +
                    (TranslateHelper.GetLabel("ListaDocumentiFatture.documento"));
            }
            else
            {
                TotaleDocumenti = tabCount.ToString("#,0") + " " +
                    (TranslateHelper.GetLabel("ListaDocumentiFatture.documenti"));
            }

            TotaleImponibile = DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsFatturaDifferita).Sum(i => i.TestataDocumento.TotaliDocumento[0]).ToString("#,0.00");
            TotaleTotale = DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsFatturaDifferita).Sum(i => i.TestataDocumento.TotaliDocumento[2]).ToString("#,0.00");
        }

        /// <summary>
        /// Same computation, limited to visible receipts.
        /// </summary>
        private void SetTotaliScontrini()
        {
            var tabCount = DocumentiFatureCompleteCollection.Count(i => i.IsVisible && i.TestataDocumento.IsCorrispettivo);

            if (tabCount == 1)
            {
                TotaleDocumenti = tabCount.ToString("#,0") + " " +
                    (TranslateHelper.GetLabel("ListaDocumentiFatture.documento"));
            }
            else
            {
                TotaleDocumenti = tabCount.ToString("#,0") + " " +
                    (TranslateHelper.GetLabel("ListaDocumentiFatture.documenti"));
            }

            TotaleImponibile = DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsCorrispettivo).Sum(i => i.TestataDocumento.TotaliDocumento[0]).ToString("#,0.00");
            TotaleTotale = DocumentiFatureCompleteCollection.Where(i => i.IsVisible && i.TestataDocumento.IsCorrispettivo).Sum(i => i.TestataDocumento.TotaliDocumento[2]).ToString("#,0.00");
        }


        #endregion

        /// <summary>
        /// Read once, from the current environment's parameters, when the view model is
        /// constructed.
        /// </summary>
        public bool IsNumeroDocumentoEsterno { get; } = ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno;

        #region Dispose

        /// <summary>
        /// Clears the selection first so the highlighted cell is reset. It then drops every command
        /// and empties both lists before releasing them, so a view still bound to the displayed
        /// collection sees it emptied.
        /// </summary>
        public void Dispose()
        {
            ItemSelezionato = null;

            ShowListaAccompagnatorie = null;
            ShowListaDifferite = null;
            ShowListaScontrini = null;
            ShowListaFatture = null;
            Search = null;
            Clear = null;

            OrdinamentoCliente = null;
            OrdinamentoDataDocumento = null;
            OrdinamentoCausale = null;
            OrdinamentoAnno = null;
            OrdinamentoNumero = null;
            OrdinamentoImponibile = null;
            OrdinamentoTotale = null;
            OrdinamentoNumeroDocumentoEsterno = null;

            // The null check makes a second Dispose call harmless.
            if (DocumentiFatureCompleteCollection != null)
            {
                ClearDocumentiFatureCompleteCollection();
                DocumentiFatureCompleteCollection = null;
            }

            if (ListaDocumentiFatture != null)
            {
                ClearListaDocumentiFatture();
                ListaDocumentiFatture = null;
            }

        }

        /// <summary>
        /// Null-guarded because Dispose sets the master list to null.
        /// </summary>
        private void ClearDocumentiFatureCompleteCollection()
        {
            if (DocumentiFatureCompleteCollection != null)
            {
                DocumentiFatureCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// Null-guarded because Dispose sets the displayed collection to null.
        /// </summary>
        private void ClearListaDocumentiFatture()
        {
            if (ListaDocumentiFatture != null)
            {
                ListaDocumentiFatture.Clear();
            }
        }

        #endregion

    }
}

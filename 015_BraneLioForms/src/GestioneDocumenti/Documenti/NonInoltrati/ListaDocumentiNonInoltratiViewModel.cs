/*
 * Backs a list screen of order headers (TestataOrdine) that have not been forwarded yet, split
 * into tabs by FaseOrdineNonInoltrato, with text filtering, column sorting and totals.
 * LoadDocumenti fills DocumentiNonInoltratiCompleteCollection with one cell per header, and that
 * full list stays the source of truth. Each tab switch, search, filter reset or sort empties the
 * bound ListaDocumentiNonInoltrati and refills it with the cells that are visible and belong to
 * the active tab. Selection lives on the cells through IsSelected, and the edit, manage and send
 * actions read the selected cells from the full list. At most one IsActive flag is true at a time,
 * and the rebuild methods use it to decide which tab to refill.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.NonInoltrati
{
    /// <summary>
    /// Dispose drops the selection, sets every command to null and empties then nulls the lists.
    /// After it runs those members are null, so no other method here may be called on the instance.
    /// </summary>
    public class ListaDocumentiNonInoltratiViewModel : ViewModelBase, IDisposable
    {

        #region "Overrides"

        /// <summary>
        /// Wires each command to its private handler and loads nothing, so both lists stay empty
        /// until LoadDocumenti runs. testateAperte is kept by reference and passed on to the data
        /// query. functionID becomes the suffix of every MessagingCenter message name, so only
        /// subscribers using the same id receive them.
        /// </summary>
        public ListaDocumentiNonInoltratiViewModel(List<TestataOrdine> testateAperte, Guid functionID)
        {
            _testateAperte = testateAperte;
            _functionId = functionID;


            ShowListaProvvisori = new Command(ShowTabProvvisori);
            ShowListaInAnomalia = new Command(ShowTabInAnomalia);
            ShowListaInErrore = new Command(ShowTabInErrore);
            ShowListaDefinitivi = new Command(ShowTabDefinitivi);
            ShowListaNonInoltrati = new Command(ShowTabNonInoltrati);

            // Search and Clear change each cell's IsVisible and then rebuild the active tab.
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);

            // Each sort command flips the direction when its column is already the sort column and
            // otherwise keeps the current direction (see TipoOrdinamento).
            OrdinamentoCliente = new Command(OrderByDescrizioneCliente);
            OrdinamentoDataUltimaModifica = new Command(OrderByDataUltimaModifica);
            OrdinamentoAgente = new Command(OrderByCodiceAgente);
            OrdinamentoIdDocumento = new Command(OrderByIdDocumento);
            OrdinamentoRighe = new Command(OrderByNumeroRighe);
            OrdinamentoEvasione = new Command(OrderByEvasione);

            OrdinamentoDataConsegna = new Command(OrderByDataConsegna);
            OrdinamentoImponibile = new Command(OrderByImponibile);
            OrdinamentoTotale = new Command(OrderByTotale);
            OrdinamentoCausale = new Command(OrderByCausale);

            // Sends the header of the first selected cell in the full list, without checking
            // IsVisible. If no cell is selected, the payload is null. IsVisibleModificaDocumenti
            // reports when exactly one visible cell is selected.
            ModificaCommand = new Command(() =>
             {
                 MessagingCenter.Send(DocumentiNonInoltratiCompleteCollection.FirstOrDefault(i => i.IsSelected)?.TestataOrdine, $"ModificaDocumentoNonInoltrato{_functionId}");
             });

            GestioneCommand = new Command(OpenGestione);
            InvioCommand = new Command(InvioOrdini);
        }



        #endregion

        #region "Property"

        /// <summary>
        /// The collection bound to the list view. It holds a subset of the same cell instances as
        /// DocumentiNonInoltratiCompleteCollection and is cleared and refilled on every tab change,
        /// search or sort, not replaced.
        /// </summary>
        public ObservableCollection<CellDocumentoNonInoltratiViewModel> ListaDocumentiNonInoltrati
        {
            get;
            set;
        } = new ObservableCollection<CellDocumentoNonInoltratiViewModel>();

        /// <summary>
        /// Every loaded cell in the current sort order, including cells hidden by the text filter
        /// (IsVisible false) and cells of other tabs. Sorting replaces this field with a new sorted
        /// list instead of sorting in place, so code that kept the earlier reference keeps the old
        /// order.
        /// </summary>
        public List<CellDocumentoNonInoltratiViewModel> DocumentiNonInoltratiCompleteCollection = new List<CellDocumentoNonInoltratiViewModel>();



        /// <summary>
        /// The caller's list, held by reference. It is passed to the query in LoadDocumenti and
        /// emptied by Dispose.
        /// </summary>
        private List<TestataOrdine> _testateAperte;
        private readonly Guid _functionId;

        /// <summary>
        /// Set to true in OrderListaByParametro just before the previous selection is restored.
        /// </summary>
        public bool IsRefreshing;


        private CellDocumentoNonInoltratiViewModel _itemSelezionato;
        /// <summary>
        /// Keeps the cells' IsSelected flags in step with the single selected item: the old item is
        /// unselected before the swap and the new one is selected after the notification. Each
        /// IsSelected change reaches the handler added in GetCellDocumentoNonInoltrati, which
        /// refreshes the three button-visibility properties. Assigning the item that is already
        /// selected does nothing.
        /// </summary>
        public CellDocumentoNonInoltratiViewModel ItemSelezionato
        {
            get => _itemSelezionato;
            set
            {
                if (_itemSelezionato != value)
                {
                    if (_itemSelezionato != null)
                        _itemSelezionato.IsSelected = false;

                    _itemSelezionato = value;
                    RaisePropertyChanged(nameof(ItemSelezionato));

                    if (_itemSelezionato != null)
                        _itemSelezionato.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// The tab type passed to the last LoadDocumenti call. OpenGestione hands it to the manage
        /// popup, and it does not follow later tab switches.
        /// </summary>
        private FunctionDocumentiBaseViewModel.TipologiaDocumento _tipologiaDocumentoSelected;


        private StatePanel _statoPannello;
        /// <summary>
        /// Drives the loading, empty and content panel. It is set to Caricamento while a list is
        /// rebuilt, then to Visualizzazione when there are rows to show, otherwise NessunElemento.
        /// </summary>
        public StatePanel StatoPannello
        {
            get => _statoPannello;
            set
            {
                _statoPannello = value;
                RaisePropertyChanged(nameof(StatoPannello));
            }
        }

        #region "Tab"

        /// <summary>
        /// Each tab has an active flag, a visibility flag and a caption. The all-documents tab
        /// (NonInoltrati) has no visibility flag.
        /// </summary>
        private bool _isActiveProvvisori;
        private bool _isVisibleProvvisori;
        private string _labelProvvisori;

        private bool _isActiveInAnomalia;
        private bool _isVisibleInAnomalia;
        private string _labelInAnomalia;

        private bool _isActiveInErrore;
        private bool _isVisibleInErrore;
        private string _labelInErrore;

        private bool _isActiveDefinitivi;
        private bool _isVisibleDefinitivi;
        private string _labelDefinitivi;

        private bool _isActiveNonInoltrati;
        private string _labelNonInoltrati;



        /// <summary>
        /// The ShowTab methods set the active flags directly. SearchFilter, ClearFilter and
        /// ClearDocumenti set a flag to false so that the next ShowTab call gets past its "already
        /// active" guard.
        /// </summary>
        public bool IsActiveProvvisori
        {
            get => _isActiveProvvisori;
            set
            {
                _isActiveProvvisori = value;
                RaisePropertyChanged(nameof(IsActiveProvvisori));
            }
        }

        /// <summary>
        /// The visibility flags are set once per load: true when the phase count of that tab is
        /// above zero.
        /// </summary>
        public bool IsVisibleProvvisori
        {
            get => _isVisibleProvvisori;
            set
            {
                _isVisibleProvvisori = value;
                RaisePropertyChanged(nameof(IsVisibleProvvisori));
            }
        }

        /// <summary>
        /// Captions have the form "&lt;translated tab name&gt; - &lt;count&gt;"; with 3 suspended
        /// headers, the Provvisori caption ends in " - 3". The counts come from the whole query
        /// result, and the text filter does not change them.
        /// </summary>
        public string LabelProvvisori
        {
            get => _labelProvvisori;
            set
            {
                _labelProvvisori = value;
                RaisePropertyChanged(nameof(LabelProvvisori));
            }
        }

        public bool IsActiveInAnomalia
        {
            get => _isActiveInAnomalia;
            set
            {
                _isActiveInAnomalia = value;
                RaisePropertyChanged(nameof(IsActiveInAnomalia));
            }
        }

        public bool IsVisibleInAnomalia
        {
            get => _isVisibleInAnomalia;
            set
            {
                _isVisibleInAnomalia = value;
                RaisePropertyChanged(nameof(IsVisibleInAnomalia));
            }
        }

        public string LabelInAnomalia
        {
            get => _labelInAnomalia;
            set
            {
                _labelInAnomalia = value;
                RaisePropertyChanged(nameof(LabelInAnomalia));
            }
        }

        /// <summary>
        /// The In errore tab groups two phases, InErroreVero and InErroreAttesa.
        /// </summary>
        public bool IsActiveInErrore
        {
            get => _isActiveInErrore;
            set
            {
                _isActiveInErrore = value;
                RaisePropertyChanged(nameof(IsActiveInErrore));
            }
        }

        public bool IsVisibleInErrore
        {
            get => _isVisibleInErrore;
            set
            {
                _isVisibleInErrore = value;
                RaisePropertyChanged(nameof(IsVisibleInErrore));
            }
        }

        public string LabelInErrore
        {
            get => _labelInErrore;
            set
            {
                _labelInErrore = value;
                RaisePropertyChanged(nameof(LabelInErrore));
            }
        }

        /// <summary>
        /// The Definitivi tab is the only one where IsVisibileInvioDocumenti can be true.
        /// </summary>
        public bool IsActiveDefinitivi
        {
            get => _isActiveDefinitivi;
            set
            {
                _isActiveDefinitivi = value;
                RaisePropertyChanged(nameof(IsActiveDefinitivi));
            }
        }

        public bool IsVisibleDefinitivi
        {
            get => _isVisibleDefinitivi;
            set
            {
                _isVisibleDefinitivi = value;
                RaisePropertyChanged(nameof(IsVisibleDefinitivi));
            }
        }

        public string LabelDefinitivi
        {
            get => _labelDefinitivi;
            set
            {
                _labelDefinitivi = value;
                RaisePropertyChanged(nameof(LabelDefinitivi));
            }
        }

        /// <summary>
        /// The NonInoltrati tab lists every visible cell, whatever its phase.
        /// </summary>
        public bool IsActiveNonInoltrati
        {
            get => _isActiveNonInoltrati;
            set
            {
                _isActiveNonInoltrati = value;
                RaisePropertyChanged(nameof(IsActiveNonInoltrati));
            }
        }

        public string LabelNonInoltrati
        {
            get => _labelNonInoltrati;
            set
            {
                _labelNonInoltrati = value;
                RaisePropertyChanged(nameof(LabelNonInoltrati));
            }
        }

        #endregion

        #region "Ricerca"


        private bool _isVisibileFiltro;
        private string _textFilter;



        public Command Search { get; private set; }
        public Command Clear { get; private set; }

        public bool IsVisibileFiltro
        {
            get => _isVisibileFiltro;
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged(nameof(IsVisibileFiltro));
            }
        }

        /// <summary>
        /// The raw search text. SearchFilter splits it into tokens, and ClearFilter empties it.
        /// </summary>
        public string TextFilter
        {
            get => _textFilter;
            set
            {
                _textFilter = value;
                RaisePropertyChanged(nameof(TextFilter));
            }
        }

        #endregion

        #region "Order"

        private int _tipoOrdinamento;
        private bool _isOrdinamentoCrescente;


        /// <summary>
        /// The absolute value encodes the sort column: 1 client description, 2 last update, 3 agent
        /// code, 4 IDElaborazione, 5 row count, 6 evasione, 7 delivery date, 8 imponibile, 9
        /// totale, 10 causale. The sign encodes the direction, positive for ascending.
        /// LoadDocumenti starts it at -2, which matches its initial descending sort on
        /// DataOraUltimoAggiornamento.
        /// </summary>
        public int TipoOrdinamento
        {
            get => _tipoOrdinamento;
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(nameof(TipoOrdinamento));
            }
        }

        /// <summary>
        /// Holds the current direction apart from TipoOrdinamento. The OrderBy methods read it to
        /// pick OrderBy or OrderByDescending and flip it only when the same column is pressed
        /// again.
        /// </summary>
        public bool IsOrdinamentoCrescente
        {
            get => _isOrdinamentoCrescente;
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
            }
        }

        public Command OrdinamentoCliente { get; set; }
        public Command OrdinamentoDataUltimaModifica { get; set; }
        public Command OrdinamentoAgente { get; set; }
        public Command OrdinamentoIdDocumento { get; set; }
        public Command OrdinamentoRighe { get; set; }
        public Command OrdinamentoEvasione { get; set; }

        public Command OrdinamentoDataConsegna { get; set; }
        public Command OrdinamentoImponibile { get; set; }
        public Command OrdinamentoTotale { get; set; }
        public Command OrdinamentoCausale { get; set; }


        #endregion

        #region "Totali"

        private string _totaleDocumenti;
        private string _totaleImponibile;
        private string _totaleTotale;


        /// <summary>
        /// Preformatted footer strings, written by the SetTotali method that belongs to the active
        /// tab.
        /// </summary>
        public string TotaleDocumenti
        {
            get => _totaleDocumenti;
            set
            {
                _totaleDocumenti = value;
                RaisePropertyChanged(nameof(TotaleDocumenti));
            }
        }


        public string TotaleImponibile
        {
            get => _totaleImponibile;
            set
            {
                _totaleImponibile = value;
                RaisePropertyChanged(nameof(TotaleImponibile));
            }
        }

        public string TotaleTotale
        {
            get => _totaleTotale;
            set
            {
                _totaleTotale = value;
                RaisePropertyChanged(nameof(TotaleTotale));
            }
        }

        #endregion


        #region Command

        /// <summary>
        /// These commands have private setters, so only the constructor and Dispose assign them.
        /// Dispose sets them to null.
        /// </summary>
        public Command ModificaCommand { get; private set; }
        public Command GestioneCommand { get; private set; }
        public Command InvioCommand { get; private set; }


        /// <summary>
        /// SearchFilter and ClearFilter also use the ShowLista commands to rebuild the active tab.
        /// </summary>
        public Command ShowListaProvvisori { get; private set; }
        public Command ShowListaInAnomalia { get; private set; }
        public Command ShowListaInErrore { get; private set; }
        public Command ShowListaDefinitivi { get; private set; }
        public Command ShowListaNonInoltrati { get; private set; }

        #endregion

        #region "Visibilità"

        /// <summary>
        /// Both properties count cells that are visible and selected across the full list. The edit
        /// button needs exactly one such cell and the manage button at least one. The values are
        /// computed on each read and re-notified whenever a cell reports an IsSelected change.
        /// </summary>
        public bool IsVisibleModificaDocumenti => DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible).Count(i => i.IsSelected) == 1;
        public bool IsVisibleGestioneDocumenti => DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible).Count(i => i.IsSelected) > 0;
        /// <summary>
        /// Returns true only in the Definitivi tab, and then only when at least one visible cell is
        /// selected. Every other tab returns false.
        /// </summary>
        public bool IsVisibileInvioDocumenti
        {
            get
            {
                if (IsActiveDefinitivi)
                    return DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible).Count(i => i.IsSelected) > 0;

                return false;
            }
        }


        #endregion

        #endregion

        #region "Metodi"

        /// <summary>
        /// Appends cells to DocumentiNonInoltratiCompleteCollection without emptying it first, so
        /// ClearDocumenti must run before a reload or the cells are duplicated. ClearDocumenti also
        /// resets every IsActive flag, which lets the ShowTab call at the end of this method get
        /// past its guard. The method is async void: callers regain control at the first await,
        /// cannot wait for completion, and do not receive exceptions thrown after that point.
        /// </summary>
        public async void LoadDocumenti(FunctionDocumentiBaseViewModel.TipologiaDocumento tipologiaDocumento, List<Agente> agentiCoinvolti, List<CoppiaStringhe> clientiCoinvolti, List<string> articoliCoinvolti, string codiceCausaleDocumento, int annoDocumento, int numeroDocumento, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, DateTime? dataInizioRegistrazione, DateTime? dataFineRegistrazione, DateTime? dataInizioScadenza, DateTime? dataFineScadenza)
        {
            _tipologiaDocumentoSelected = tipologiaDocumento;

            // Yields before the query, which then runs synchronously on the continuation.
            await Task.Delay(150);

            // Ambiente.ambienteCorrente is read at each load, so the query runs against whatever
            // environment is current at that moment.
            var dataDisponibili = GestioneDocumento
                .GetListaTestateOrdiniNonInoltrati(Ambiente.ambienteCorrente, agentiCoinvolti, clientiCoinvolti, codiceCausaleDocumento, annoDocumento, numeroDocumento, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, dataInizioRegistrazione, dataFineRegistrazione, articoliCoinvolti, _testateAperte, null, false);

            // The initial order sorts on the value of DataOraUltimoAggiornamento, the same key
            // that OrderByDataUltimaModifica uses.
            var ordinate = dataDisponibili.OrderByDescending(i => i.DataOraUltimoAggiornamento).ToList();

            // Records the sort that was just applied. Pressing the last-update header next flips
            // it to ascending (TipoOrdinamento 2) instead of applying descending again.
            TipoOrdinamento = -2;
            IsOrdinamentoCrescente = false;

            // Each cell is built through GetCellDocumentoNonInoltrati so that its selection
            // changes refresh the button visibility.
            ordinate.ForEach(i => DocumentiNonInoltratiCompleteCollection.Add(GetCellDocumentoNonInoltrati(i)));


            // Captions and visibility are computed from the unfiltered result. A tab with zero
            // headers is hidden, except the all-documents tab, which has no visibility flag.
            var countProvvisori = ordinate.Count(i => i.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso);
            IsVisibleProvvisori = countProvvisori > 0;
            LabelProvvisori = $"{TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.Provvisorio")} - {countProvvisori}";

            var countInAnomalia = ordinate.Count(i => i.FaseOrdineNonInoltrato == FaseTestataOrdine.InAnomalia);
            IsVisibleInAnomalia = countInAnomalia > 0;
            LabelInAnomalia = $"{TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.InAnomalia")} - {countInAnomalia}";


            // Adds both error phases; for example, 2 InErroreVero and 1 InErroreAttesa give a
            // caption ending in " - 3".
            var countInErrore = ordinate.Count(i => i.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreVero || i.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa);
            IsVisibleInErrore = countInErrore > 0;
            LabelInErrore = $"{TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.InErrore")} - {countInErrore}";

            var countDefinitivi = ordinate.Count(i => i.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare);
            IsVisibleDefinitivi = countDefinitivi > 0;
            LabelDefinitivi = $"{TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.Definitivo")} - {countDefinitivi}";

            // This is the plain total of the result, so it equals the sum of the four other counts
            // only when every header is in one of their phases.
            var countNonInoltrati = ordinate.Count;
            LabelNonInoltrati = $"{TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.Tutti")} - {countNonInoltrati}";


            // Opens the tab that matches the requested type. A value not listed here opens no tab,
            // and this call does not fill ListaDocumentiNonInoltrati.
            switch (tipologiaDocumento)
            {
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Provvisorio:
                    ShowTabProvvisori();
                    break;

                case FunctionDocumentiBaseViewModel.TipologiaDocumento.InAnomalia:
                    ShowTabInAnomalia();
                    break;

                case FunctionDocumentiBaseViewModel.TipologiaDocumento.InErrore:
                    ShowTabInErrore();
                    break;

                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Definitivo:
                    ShowTabDefinitivi();
                    break;

                case FunctionDocumentiBaseViewModel.TipologiaDocumento.NonInoltrato:
                    ShowTabNonInoltrati();
                    break;
            }
        }


        /// <summary>
        /// Wraps a header in a cell and subscribes to the cell's PropertyChanged, so that each
        /// IsSelected report re-notifies the three button-visibility properties. The handler
        /// captures this view model, so each cell holds a reference to it for as long as the
        /// subscription exists.
        /// </summary>
        private CellDocumentoNonInoltratiViewModel GetCellDocumentoNonInoltrati(TestataOrdine testataOrdine)
        {
            var cella = new CellDocumentoNonInoltratiViewModel(testataOrdine);
            cella.PropertyChanged += delegate (object s, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "IsSelected")
                {
                    RaisePropertyChanged(nameof(IsVisibleModificaDocumenti));
                    RaisePropertyChanged(nameof(IsVisibleGestioneDocumenti));
                    RaisePropertyChanged(nameof(IsVisibileInvioDocumenti));
                }
            };

            return cella;
        }

        /// <summary>
        /// Resets the screen before a reload. It shows the loading state and drops the selection
        /// first, so the previously selected cell is unmarked. It then empties both lists and
        /// clears every IsActive flag, so the next ShowTab call is not skipped by its guard.
        /// </summary>
        public void ClearDocumenti()
        {
            StatoPannello = StatePanel.Caricamento;

            ItemSelezionato = null;
            ClearDocumentiNonInoltratiCompleteCollection();
            ClearListaDocumentiNonInoltrati();

            IsActiveProvvisori = false;
            IsActiveInAnomalia = false;
            IsActiveInErrore = false;
            IsActiveDefinitivi = false;
            IsActiveNonInoltrati = false;
        }

        #region Command

        /// <summary>
        /// Passes every selected header in the full list to the manage popup, together with the tab
        /// type of the last load and the function id. CloseCommand is assigned only after OpenPopUp
        /// returns.
        /// </summary>
        private void OpenGestione()
        {
            var popOImportaCliente = new GestioneDocumentoPopUpViewModel(_tipologiaDocumentoSelected, DocumentiNonInoltratiCompleteCollection.Where(i => i.IsSelected).Select(i => i.TestataOrdine).ToList(), false, _functionId);
            PopUpManager.OpenPopUp(popOImportaCliente);
            popOImportaCliente.CloseCommand = new Command(PopUpManager.ClosePopUp);
        }

        /// <summary>
        /// Publishes all selected headers, in the full list's current order, on the
        /// "InoltraDocumenti" channel suffixed with the function id. This method only publishes;
        /// the list is empty when nothing is selected.
        /// </summary>
        private void InvioOrdini()
        {
            MessagingCenter.Send(DocumentiNonInoltratiCompleteCollection.Where(i => i.IsSelected).Select(i => i.TestataOrdine).ToList(), $"InoltraDocumenti{_functionId}");
        }


        #endregion

        #region "Filtro Lista"

        #region "Tab"

        /// <summary>
        /// Clearing ItemSelezionato unmarks only that one cell; other cells keep their IsSelected
        /// flag.
        /// </summary>
        public void ResetSelezionato()
        {
            ItemSelezionato = null;
        }

        /// <summary>
        /// Rebuilds the visible list with the filtered cells in phase Sospeso. The guard makes a
        /// second press on the already active tab do nothing, so callers that need a forced rebuild
        /// set IsActiveProvvisori to false first. Every cell in the full list is unselected, not
        /// only this tab's cells, so no selection carries across tabs. The 150 ms await hands
        /// control back to the caller once the loading state is set.
        /// </summary>
        public async void ShowTabProvvisori()
        {
            if (!IsActiveProvvisori)
            {
                IsActiveProvvisori = true;
                IsActiveInAnomalia = false;
                IsActiveInErrore = false;
                IsActiveDefinitivi = false;
                IsActiveNonInoltrati = false;

                PopUpManager.OpenPopUpCaricamento("");

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;
                ClearListaDocumentiNonInoltrati();

                await Task.Delay(150);

                DocumentiNonInoltratiCompleteCollection.ForEach(i => i.IsSelected = false);
                // Only cells that still match the text filter (IsVisible) are added, in the full
                // list's current sort order.
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

                SetTotaliProvvisori();

                // The empty state uses the same phase and filter test as the rows just added.
                StatoPannello = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same sequence as ShowTabProvvisori, for phase InAnomalia.
        /// </summary>
        public async void ShowTabInAnomalia()
        {
            if (!IsActiveInAnomalia)
            {
                IsActiveProvvisori = false;
                IsActiveInAnomalia = true;
                IsActiveInErrore = false;
                IsActiveDefinitivi = false;
                IsActiveNonInoltrati = false;

                PopUpManager.OpenPopUpCaricamento("");

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;
                ClearListaDocumentiNonInoltrati();

                await Task.Delay(150);

                DocumentiNonInoltratiCompleteCollection.ForEach(i => i.IsSelected = false);
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InAnomalia).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

                SetTotaliInAnomalia();

                StatoPannello = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InAnomalia) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same sequence for the two error phases. Here the loading state is set before the popup
        /// opens, the reverse of the other tabs.
        /// </summary>
        public async void ShowTabInErrore()
        {
            if (!IsActiveInErrore)
            {
                IsActiveProvvisori = false;
                IsActiveInAnomalia = false;
                IsActiveInErrore = true;
                IsActiveDefinitivi = false;
                IsActiveNonInoltrati = false;

                StatoPannello = StatePanel.Caricamento;
                PopUpManager.OpenPopUpCaricamento("");

                ItemSelezionato = null;
                ClearListaDocumentiNonInoltrati();

                await Task.Delay(150);

                DocumentiNonInoltratiCompleteCollection.ForEach(i => i.IsSelected = false);
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && (i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreVero || i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa)).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

                SetTotaliInErrore();

                StatoPannello = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible && (i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreVero || i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa)) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same sequence for phase DaInviare. Opening this tab is what allows the send button to
        /// appear, since IsVisibileInvioDocumenti checks IsActiveDefinitivi.
        /// </summary>
        public async void ShowTabDefinitivi()
        {
            if (!IsActiveDefinitivi)
            {
                IsActiveProvvisori = false;
                IsActiveInAnomalia = false;
                IsActiveInErrore = false;
                IsActiveDefinitivi = true;
                IsActiveNonInoltrati = false;

                PopUpManager.OpenPopUpCaricamento("");

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;
                ClearListaDocumentiNonInoltrati();

                await Task.Delay(150);

                DocumentiNonInoltratiCompleteCollection.ForEach(i => i.IsSelected = false);
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

                SetTotaliDefinitivi();

                StatoPannello = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same sequence without a phase test: every visible cell is listed, and SetTotali sums all
        /// of them.
        /// </summary>
        public async void ShowTabNonInoltrati()
        {
            if (!IsActiveNonInoltrati)
            {
                IsActiveProvvisori = false;
                IsActiveInAnomalia = false;
                IsActiveInErrore = false;
                IsActiveDefinitivi = false;
                IsActiveNonInoltrati = true;

                PopUpManager.OpenPopUpCaricamento("");

                StatoPannello = StatePanel.Caricamento;
                ItemSelezionato = null;
                ClearListaDocumentiNonInoltrati();

                await Task.Delay(150);

                DocumentiNonInoltratiCompleteCollection.ForEach(i => i.IsSelected = false);
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

                SetTotali();

                StatoPannello = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        #endregion

        /// <summary>
        /// Recomputes IsVisible on every cell, then rebuilds the active tab. All cells are made
        /// visible first and each token can only turn a cell off. A cell therefore stays visible
        /// only when every token occurs in its cleaned, upper-cased client code or description. For
        /// example, the tokens "AB" and "12" keep a cell whose cleaned code contains "AB12" but
        /// hide one whose code is "AB" and description "ALFA". With no tokens, every cell stays
        /// visible.
        /// </summary>
        private async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");

            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;
            ClearListaDocumentiNonInoltrati();

            await Task.Delay(150);

            // Returns the tokens and, through rex, the pattern whose matches are removed from the
            // code and the description before comparing.
            var filterSplit = GestioneUtility.GetSplitFilterStandard(TextFilter, out var rex);

            DocumentiNonInoltratiCompleteCollection.ForEach(i => i.IsVisible = true);

            foreach (var cellLista in DocumentiNonInoltratiCompleteCollection)
            {
                // Because compound assignment binds last, the || is evaluated first, so a token
                // may match either field. The &= then keeps the cell hidden once any token fails.
                filterSplit.ForEach(i => cellLista.IsVisible &= rex.Replace(cellLista.TestataOrdine.ClienteDoc.Codice, "").ToUpper().Contains(i) || rex.Replace(cellLista.TestataOrdine.ClienteDoc.Descrizione, "").ToUpper().Contains(i));
            }


            // The active flag is cleared first so that the ShowTab handler's guard lets it run
            // again with the new IsVisible values. The handlers are async void, so this method
            // returns without waiting for the rebuild. When no tab is active, the all-documents
            // tab is opened.
            if (IsActiveProvvisori)
            {
                IsActiveProvvisori = false;
                ShowListaProvvisori?.Execute(null);
            }
            else if (IsActiveInAnomalia)
            {
                IsActiveInAnomalia = false;
                ShowListaInAnomalia?.Execute(null);
            }
            else if (IsActiveInErrore)
            {
                IsActiveInErrore = false;
                ShowListaInErrore?.Execute(null);
            }
            else if (IsActiveDefinitivi)
            {
                IsActiveDefinitivi = false;
                ShowListaDefinitivi?.Execute(null);
            }
            else
            {
                IsActiveNonInoltrati = false;
                ShowListaNonInoltrati?.Execute(null);
            }
        }

        /// <summary>
        /// Works like SearchFilter, but empties TextFilter and makes every cell visible again
        /// before rebuilding the active tab the same way.
        /// </summary>
        private async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");

            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;
            TextFilter = string.Empty;

            ClearListaDocumentiNonInoltrati();

            await Task.Delay(150);

            DocumentiNonInoltratiCompleteCollection.ForEach(i => i.IsVisible = true);

            if (IsActiveProvvisori)
            {
                IsActiveProvvisori = false;
                ShowListaProvvisori?.Execute(null);
            }
            else if (IsActiveInAnomalia)
            {
                IsActiveInAnomalia = false;
                ShowListaInAnomalia?.Execute(null);
            }
            else if (IsActiveInErrore)
            {
                IsActiveInErrore = false;
                ShowListaInErrore?.Execute(null);
            }
            else if (IsActiveDefinitivi)
            {
                IsActiveDefinitivi = false;
                ShowListaDefinitivi?.Execute(null);
            }
            else
            {
                IsActiveNonInoltrati = false;
                ShowListaNonInoltrati?.Execute(null);
            }
        }

        #endregion

        #region "Ordinamento"

        /// <summary>
        /// Pressing the same column again flips the direction; pressing a new column keeps the
        /// current direction. Example: from TipoOrdinamento -2, pressing client sets -1 and sorts
        /// descending by ClienteDoc.Descrizione. Pressing it again sets 1, flips
        /// IsOrdinamentoCrescente to true and sorts ascending. The full list is replaced by the
        /// sorted copy, and OrderListaByParametro refills the visible list from it.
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
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Same toggle for code 2. This is the sort LoadDocumenti applies first.
        /// </summary>
        private void OrderByDataUltimaModifica()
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
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.DataOraUltimoAggiornamento).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.DataOraUltimoAggiornamento).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Code 3, keyed on the agent code read through AgenteDoc.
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
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Code 4, keyed on IDElaborazione, the same id OrderListaByParametro uses to restore the
        /// selection.
        /// </summary>
        private void OrderByIdDocumento()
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
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.IDElaborazione).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.IDElaborazione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Code 5, keyed on NrRighe.
        /// </summary>
        private void OrderByNumeroRighe()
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
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.NrRighe).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.NrRighe).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Code 6. Unlike the other keys, TipoEvasione is read from the cell, not from its
        /// TestataOrdine.
        /// </summary>
        void OrderByEvasione()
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
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TipoEvasione).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TipoEvasione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Code 7, keyed on DataConsegna.
        /// </summary>
        private void OrderByDataConsegna()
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
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.DataConsegna).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.DataConsegna).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Code 8, keyed on TotaliDocumento[0], the same element that is summed into
        /// TotaleImponibile.
        /// </summary>
        private void OrderByImponibile()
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
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.TotaliDocumento[0]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.TotaliDocumento[0]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Code 9, keyed on TotaliDocumento[2], the element that is summed into TotaleTotale.
        /// </summary>
        private void OrderByTotale()
        {
            if (Math.Abs(TipoOrdinamento) == 9)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 9 : -9;
            }

            if (IsOrdinamentoCrescente)
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.TotaliDocumento[2]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.TotaliDocumento[2]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Code 10, keyed on the CausaleDocumento of PkDocDefinitivo.
        /// </summary>
        private void OrderByCausale()
        {
            if (Math.Abs(TipoOrdinamento) == 10)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? 10 : -10;
            }

            if (IsOrdinamentoCrescente)
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderBy(i => i.TestataOrdine.PkDocDefinitivo.CausaleDocumento).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiNonInoltratiCompleteCollection = DocumentiNonInoltratiCompleteCollection.OrderByDescending(i => i.TestataOrdine.PkDocDefinitivo.CausaleDocumento).ToList();
                OrderListaByParametro();
            }
        }


        /// <summary>
        /// Refills the visible list from the freshly sorted full list, using the active tab's phase
        /// test, and tries to keep the selection. Unlike the ShowTab methods, it neither clears
        /// IsSelected on the cells nor recomputes the totals; sorting changes neither the set of
        /// rows nor their sums. It is async void, so the OrderBy methods return before the list is
        /// rebuilt.
        /// </summary>
        private async void OrderListaByParametro()
        {
            // The id is read before ItemSelezionato is cleared below; -1 means nothing was
            // selected.
            var codiceSelezionato = ItemSelezionato?.TestataOrdine.IDElaborazione ?? -1;

            PopUpManager.OpenPopUpCaricamento("");

            StatoPannello = StatePanel.Caricamento;
            ItemSelezionato = null;
            ClearListaDocumentiNonInoltrati();

            await Task.Delay(150);

            if (IsActiveProvvisori)
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

            else if (IsActiveInAnomalia)
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InAnomalia).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

            else if (IsActiveInErrore)
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && (i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreVero || i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa)).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

            else if (IsActiveDefinitivi)
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

            else
                DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiNonInoltrati.Add(i));

            // Looks the id up only among the rows just added. If that header is in another tab or
            // is filtered out, FirstOrDefault returns null and the selection stays empty.
            // Otherwise the setter marks the matching cell selected again.
            if (codiceSelezionato != -1)
            {
                IsRefreshing = true;
                ItemSelezionato = ListaDocumentiNonInoltrati.FirstOrDefault(i => i.TestataOrdine.IDElaborazione == codiceSelezionato);
            }

            StatoPannello = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }
        #endregion

        #region "Totali"

        /// <summary>
        /// Counts and sums all visible cells. The singular label is used only when the count is
        /// exactly 1; 0 and 2 or more take the plural. "#,0" adds group separators from the current
        /// culture, so 1234 becomes "1,234" where the separator is a comma. The amounts sum
        /// TotaliDocumento[0] and [2] with two decimals, so 1500.5 becomes "1,500.50".
        /// </summary>
        private void SetTotali()
        {
            var totale = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible);

            if (totale == 1)
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documento");
            else
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documenti");

            TotaleImponibile = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
            TotaleTotale = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataOrdine.TotaliDocumento[2]).ToString("#,0.00");
        }

        /// <summary>
        /// Same figures, restricted to visible cells in phase Sospeso.
        /// </summary>
        private void SetTotaliProvvisori()
        {
            var totale = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso);

            if (totale == 1)
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documento");
            else
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documenti");

            TotaleImponibile = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso).Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
            TotaleTotale = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso).Sum(i => i.TestataOrdine.TotaliDocumento[2]).ToString("#,0.00");
        }

        /// <summary>
        /// Same figures, restricted to visible cells in phase InAnomalia.
        /// </summary>
        private void SetTotaliInAnomalia()
        {
            var totale = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InAnomalia);

            if (totale == 1)
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documento");
            else
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documenti");

            TotaleImponibile = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InAnomalia).Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
            TotaleTotale = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InAnomalia).Sum(i => i.TestataOrdine.TotaliDocumento[2]).ToString("#,0.00");
        }

        /// <summary>
        /// Same figures, restricted to visible cells in either error phase.
        /// </summary>
        private void SetTotaliInErrore()
        {
            var totale = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible && (i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreVero || i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa));

            if (totale == 1)
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documento");
            else
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documenti");

            TotaleImponibile = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && (i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreVero || i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa)).Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
            TotaleTotale = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && (i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreVero || i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa)).Sum(i => i.TestataOrdine.TotaliDocumento[2]).ToString("#,0.00");
        }

        /// <summary>
        /// Same figures, restricted to visible cells in phase DaInviare.
        /// </summary>
        private void SetTotaliDefinitivi()
        {
            var totale = DocumentiNonInoltratiCompleteCollection.Count(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare);

            if (totale == 1)
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documento");
            else
                TotaleDocumenti = totale.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiNonInoltrati.documenti");

            TotaleImponibile = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare).Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
            TotaleTotale = DocumentiNonInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare).Sum(i => i.TestataOrdine.TotaliDocumento[2]).ToString("#,0.00");
        }

        #endregion

        #endregion

        #region "Dispose"

        /// <summary>
        /// Drops the selection first so the selected cell is unmarked, then sets every command to
        /// null, then empties and nulls the lists.
        /// </summary>
        public void Dispose()
        {
            ItemSelezionato = null;

            ModificaCommand = null;
            GestioneCommand = null;
            InvioCommand = null;

            ShowListaProvvisori = null;
            ShowListaInAnomalia = null;
            ShowListaInErrore = null;
            ShowListaDefinitivi = null;
            ShowListaNonInoltrati = null;

            Search = null;
            Clear = null;

            OrdinamentoCliente = null;
            OrdinamentoDataUltimaModifica = null;
            OrdinamentoAgente = null;
            OrdinamentoIdDocumento = null;
            OrdinamentoRighe = null;
            OrdinamentoEvasione = null;
            OrdinamentoDataConsegna = null;
            OrdinamentoImponibile = null;
            OrdinamentoTotale = null;
            OrdinamentoCausale = null;

            // The list is cleared in place, which also empties the list the caller passed to the
            // constructor.
            if (_testateAperte != null)
            {
                foreach (var c in _testateAperte.ToArray())
                {
                }

                _testateAperte.Clear();
                _testateAperte = null;
            }

            // The null checks make a second Dispose call skip the lists, which the first call has
            // already set to null.
            if (DocumentiNonInoltratiCompleteCollection != null)
            {
                ClearDocumentiNonInoltratiCompleteCollection();
                DocumentiNonInoltratiCompleteCollection = null;
            }

            if (ListaDocumentiNonInoltrati != null)
            {
                ClearListaDocumentiNonInoltrati();
                ListaDocumentiNonInoltrati = null;
            }
        }

        /// <summary>
        /// Empties the full list in place. Code that reads it later sees an empty list, not null.
        /// </summary>
        private void ClearDocumentiNonInoltratiCompleteCollection()
        {
            if (DocumentiNonInoltratiCompleteCollection != null)
            {
                foreach (var c in DocumentiNonInoltratiCompleteCollection.ToArray())
                {
                }

                DocumentiNonInoltratiCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// Empties the bound collection in place instead of replacing it, so the view keeps
        /// observing the same instance and receives a reset notification.
        /// </summary>
        private void ClearListaDocumentiNonInoltrati()
        {
            if (ListaDocumentiNonInoltrati != null)
            {
                foreach (var c in ListaDocumentiNonInoltrati.ToArray())
                {
                }

                ListaDocumentiNonInoltrati.Clear();
            }
        }

        #endregion
    }
}

/*
 * Loads order headers that are in the forwarded phase into a master list of cell view models, then
 * shows a per-phase subset of that list in a bound observable collection. The subset comes with a
 * text filter, ten column sorts, running totals and a management popup for the selected row.
 * LoadDocumenti fetches, counts per phase and activates one tab; each ShowTab method rebuilds the
 * bound collection from the master list using the phase and each cell's IsVisible flag. Search
 * changes those flags and sorting changes the master list's order; both then refill the bound
 * collection for whichever tab is active. ClearDocumenti has to run before a new LoadDocumenti,
 * because loading appends to the master list and a tab method does nothing while its tab is
 * already active. Tab, search, clear and sort paths set the panel state to loading and wait 150 ms
 * before refilling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;

using Xamarin.Forms.Internals;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati
{
    /// <summary>
    /// ViewModel della View con la lista dei documenti fase = Inoltrato
    /// </summary>
    public class ListaDocumentiInoltratiViewModel : ViewModelBase, IDisposable
    {
        #region Constructor
        /// <summary>
        /// Guid funzione chiamante
        /// </summary>
        private readonly Guid _functionId;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isSaldatoVisibile">visibilita Saldato</param>
        /// <param name="functionId">Guid funzione chiamante</param>
        public ListaDocumentiInoltratiViewModel(bool isSaldatoVisibile, Guid functionId)
        {
            // Stored once and passed to every cell built in LoadDocumenti through
            // GetCellaDocumenti; nothing else in this class assigns it, so it cannot change after
            // construction.
            IsSaldatoVisibile = isSaldatoVisibile;
            // The caller's function id is only forwarded to the management popup in OpenGestione.
            _functionId = functionId;

            // Each tab command wraps its ShowTab method. SearchFilter and ClearFilter re-show the
            // active tab by executing these commands, not by calling the methods, so replacing a
            // command also changes those paths.
            ShowListaInAccettazione = new Xamarin.Forms.Command(ShowTabInAccettazione);
            ShowListaDaEvadere = new Xamarin.Forms.Command(ShowTabDaEvadere);
            ShowListaEvasi = new Xamarin.Forms.Command(ShowTabEvasi);
            ShowListaInoltrati = new Xamarin.Forms.Command(ShowTabInoltrati);

            // Search applies TextFilter to the IsVisible flag of every loaded cell; Clear empties
            // TextFilter and makes every cell visible again.
            Search = new Xamarin.Forms.Command(SearchFilter);
            Clear = new Xamarin.Forms.Command(ClearFilter);

            // Pressing the same sort command twice reverses its direction, while switching to
            // another column keeps the current direction; OrderByDescrizioneCliente shows how
            // TipoOrdinamento encodes this.
            OrdinamentoCliente = new Xamarin.Forms.Command(OrderByDescrizioneCliente);
            OrdinamentoDataDocumento = new Xamarin.Forms.Command(OrderByDataDocumento);
            OrdinamentoAgente = new Xamarin.Forms.Command(OrderByCodiceAgente);
            OrdinamentoDocumento = new Xamarin.Forms.Command(OrderByDocumento);
            OrdinamentoDataConsegna = new Xamarin.Forms.Command(OrderByDataConsegna);
            OrdinamentoOrdinato = new Xamarin.Forms.Command(OrderByOrdinato);
            OrdinamentoSaldato = new Xamarin.Forms.Command(OrderBySaldato);
            OrdinamentoConsegnato = new Xamarin.Forms.Command(OrderByConsegnato);
            OrdinamentoResiduo = new Xamarin.Forms.Command(OrderByResiduo);
            OrdinamentoEvadibile = new Xamarin.Forms.Command(OrderByEvadibile);

            // Opens the management popup for the one selected row; IsVisibleGestioneDocumenti lets
            // the view show the button only while a row is selected.
            GestioneCommand = new Xamarin.Forms.Command(OpenGestione);
        }
        #endregion

        #region Saldato

        /// <summary>
        /// Visibilita Saldato
        /// </summary>
        public bool IsSaldatoVisibile { get; private set; }

        #endregion

        /// <summary>
        /// Read from the current environment's parameters once, as the object is built and before
        /// the constructor body runs. When false, LoadDocumenti drops Evaso orders before counting,
        /// so the Evasi count is 0 and that tab is hidden. Later changes to this property only
        /// affect the next load.
        /// </summary>
        public bool IsVisibileDocumentiEvasi { get; set; } = GestioneParametri.IsAbilitataVisualizzazioneDocumentiChiusi(Ambiente.ambienteCorrente);

        #region Lista

        /// <summary>
        /// ListaDocumentiInoltrati
        /// </summary>
        public List<CellDocumentiInoltratiViewModel> DocumentiInoltratiCompleteCollection = new List<CellDocumentiInoltratiViewModel>();

        /// <summary>
        /// ListaDocumentiInoltrati
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CellDocumentiInoltratiViewModel> ListaDocumentiInoltrati
        { get; set; } = new System.Collections.ObjectModel.ObservableCollection<CellDocumentiInoltratiViewModel>();

        /// <summary>
        /// Refresh pull to refresh
        /// </summary>
        public bool IsRefreshing;

        /// <summary>
        /// Item selezionato
        /// </summary>
        private CellDocumentiInoltratiViewModel _itemSelezionato = null;
        /// <summary>
        /// Item selezionato
        /// </summary>
        public CellDocumentiInoltratiViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                // Assigning the cell that is already selected does nothing here, which is why
                // GetCellaDocumenti raises the notification itself when a selected cell is clicked
                // again.
                if (_itemSelezionato != value)
                {
                    // The previous cell drops its selected look before the new one takes it, so
                    // this setter leaves at most one cell marked. Assigning null only resets the
                    // old cell.
                    _itemSelezionato?.ResetSelezione();
                    value?.SetSelezione();
                    _itemSelezionato = value;
                    RaisePropertyChanged(() => ItemSelezionato);
                    // IsVisibleGestioneDocumenti is computed from ItemSelezionato and has no field
                    // of its own. It must be notified here, or the management button would not
                    // follow the selection.
                    RaisePropertyChanged(() => IsVisibleGestioneDocumenti);
                }
            }
        }

        /// <summary>
        /// Stato del pannello di caricamento della lista
        /// </summary>
        private BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel _statoPannello;
        /// <summary>
        /// Stato del pannello di caricamento della lista
        /// </summary>
        public BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel StatoPannello
        {
            get { return _statoPannello; }
            // Notifies on every assignment, even when the state is unchanged.
            set { _statoPannello = value;RaisePropertyChanged(() => StatoPannello); }
        }

        /// <summary>
        /// Popolamento Lista
        /// </summary>
        /// <param name="tipologiaDocumento">Parametro per tab da dopo caricamento lista</param>
        /// <param name="agentiCoinvolti">Codice agenti</param>
        /// <param name="clientiCoinvolti">Codice clienti</param>
        /// <param name="codiceCausaleDocumento">Codice causale documento</param>
        /// <param name="annoDocumento">Anno documento</param>
        /// <param name="numeroDocumento">Numero documento</param>
        /// <param name="codiceNazione">Codice nazione</param>
        /// <param name="codiceRegione">Codice regione</param>
        /// <param name="codiceProvincia">Codice provincia</param>
        /// <param name="codiceZona">Codice zona</param>
        /// <param name="codiceCategoriaStatistica">Codice categoria statistica</param>
        /// <param name="codiceCategoriaAttivita">Codice categoria attivita</param>
        /// <param name="dataInizioRegistrazione">Data inizio registrazione</param>
        /// <param name="dataFineRegistrazione">Data fine registrazione</param>
        /// <param name="dataInizioScadenza">Data inizio scadenza</param>
        /// <param name="dataFineScadenza">Data fine scadenza</param>
        /// <param name="articoliCoinvolti">Lista codici articoli</param>
        public async void LoadDocumenti(FunctionDocumentiBaseViewModel.TipologiaDocumento tipologiaDocumento,
            List<Agente> agentiCoinvolti, List<CoppiaStringhe> clientiCoinvolti, List<string> articoliCoinvolti,
            string codiceCausaleDocumento, int annoDocumento, int numeroDocumento,
            string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita,
            DateTime? dataInizioRegistrazione, DateTime? dataFineRegistrazione, DateTime? dataInizioScadenza, DateTime? dataFineScadenza)
        {
            // Remembered for OpenGestione. Switching tabs later does not update it, so the popup
            // always receives the type passed to the last load.
            _tipologiaDocumentoSelected = tipologiaDocumento;

            // Awaiting returns control to the caller before the synchronous fetch below, and the
            // rest runs about 150 ms later. Because the method is async void, callers cannot await
            // its completion or catch its exceptions.
            await Task.Delay(150);
            // Every filter supplied by the caller goes to the query unchanged. Each returned
            // header's phase is read below through FaseOrdineInoltrato.
            List<TestataOrdine> testataOrdiniList = GestioneDocumento.GetListaTestateOrdiniInoltrati(Ambiente.ambienteCorrente, agentiCoinvolti, clientiCoinvolti,
                codiceCausaleDocumento, annoDocumento, numeroDocumento, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                dataInizioRegistrazione, dataFineRegistrazione, dataInizioScadenza, dataFineScadenza, articoliCoinvolti, null);

            // Filtering happens before counting, so the tab counts and tab visibility below
            // reflect only the orders actually kept.
            if (!IsVisibileDocumentiEvasi) testataOrdiniList = testataOrdiniList.Where(i => i.FaseOrdineInoltrato != FaseTestataOrdine.Evaso).ToList();

            // Sorts the newest registration date first. The two lines after this record the order
            // as column 2, descending, so a first press on the document-date header reverses it to
            // ascending.
            testataOrdiniList = testataOrdiniList.OrderByDescending(i => i.DataRegistrazione).ToList();

            TipoOrdinamento = -2;
            IsOrdinamentoCrescente = false;

            // Cells are appended without clearing the master list, so earlier documents remain
            // unless ClearDocumenti ran first. The master list keeps the date order set just
            // above.
            testataOrdiniList.ForEach(
                    i => DocumentiInoltratiCompleteCollection.Add(GetCellaDocumenti(i, IsSaldatoVisibile))
                );

            // Each phase count sets whether its tab is visible and what its label says. For
            // example, three orders in acceptance give the translated acceptance label followed by
            // " - 3".
            int countAccettazione = testataOrdiniList.Count(i => i.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione);
            IsVisibleInAccettazione = countAccettazione != 0;
            LabelInAccettazione = string.Format("{0} - {1}", TranslateHelper.GetLabel("ListaDocumentiInoltrati.InAccettazione"), countAccettazione);

            int countDaEvadere = testataOrdiniList.Count(i => i.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso);
            IsVisibleDaEvadere = countDaEvadere != 0;
            LabelDaEvadere = string.Format("{0} - {1}", TranslateHelper.GetLabel("ListaDocumentiInoltrati.DaEvadere"), countDaEvadere);

            int countEvasi = testataOrdiniList.Count(i => i.FaseOrdineInoltrato == FaseTestataOrdine.Evaso);
            IsVisibleEvasi = countEvasi != 0;
            LabelEvasi = string.Format("{0} - {1}", TranslateHelper.GetLabel("ListaDocumentiInoltrati.Evasi"), countEvasi);

            // The all-documents count covers every kept order. Only its label is set here; its tab
            // visibility is left as it was.
            int countInoltrati = testataOrdiniList.Count();
            LabelInoltrati = string.Format("{0} - {1}", TranslateHelper.GetLabel("ListaDocumentiInoltrati.Tutti"), countInoltrati);

            // Activating the requested tab is what fills the bound list and sets the panel state;
            // any other value activates no tab and fills nothing. Tab methods return at once if
            // their tab is already active, which is why ClearDocumenti resets all four flags.
            switch (tipologiaDocumento)
            {
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.InAccettazione: ShowTabInAccettazione(); break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.DaEvadere: ShowTabDaEvadere(); break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Evaso: ShowTabEvasi(); break;
                case FunctionDocumentiBaseViewModel.TipologiaDocumento.Inoltrato: ShowTabInoltrati(); break;
                default: break;
            }
        }

        /// <summary>
        /// Crea la cella per la lista dei documenti
        /// </summary>
        /// <param name="testataOrdine">Oggetto testata ordine</param>
        /// <param name="isSaldatoVisibile">visibilita Saldato</param>
        /// <returns>oggetto cella da mettere in lista</returns>
        private CellDocumentiInoltratiViewModel GetCellaDocumenti(TestataOrdine testataOrdine, bool isSaldatoVisibile)
        {
            // The lambda captures this particular cell, so the handler always selects the cell
            // that raised the click.
            CellDocumentiInoltratiViewModel cellaDocumenti = new CellDocumentiInoltratiViewModel(testataOrdine, isSaldatoVisibile);

            //Salvo l'item selezionato
            cellaDocumenti.ButtonQuantitaClicked += (s, e) =>
            {
                // Clicking the already selected cell would be ignored by the setter's change
                // check, so the notification is raised directly to let bindings react to the
                // repeated click.
                if (ItemSelezionato != cellaDocumenti)
                {
                    ItemSelezionato = cellaDocumenti;
                }
                else
                {
                    RaisePropertyChanged(() => ItemSelezionato);
                }
            };

            return cellaDocumenti;
        }

        /// <summary>
        /// Elimino tutti i documenti dalla lista
        /// </summary>
        public void ClearDocumenti()
        {
            // ClearDocumenti prepares the view for the next load. Dropping the selection first
            // resets the old cell's look; both lists are then emptied. All tab flags are cleared
            // so LoadDocumenti's tab switch is not skipped by the already-active guard. The panel
            // stays in the loading state until a tab method sets it.
            StatoPannello = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            ItemSelezionato = null;

            ClearDocumentiInoltratiCompleteCollection();

            ClearListaDocumentiInoltrati();

            IsActiveInAccettazione = false;
            IsActiveDaEvadere = false;
            IsActiveEvasi = false;
            IsActiveInoltrati = false;
        }

        /// <summary>
        /// Resetto la selezione del documento
        /// </summary>
        public void ResetSelezionato()
        {
            // Going through the setter resets the old cell's look and notifies the management
            // button's visibility.
            ItemSelezionato = null;
        }

        #endregion

        #region GestioneBtn

        /// <summary>
        /// Apertura popup gestione
        /// </summary>
        public Xamarin.Forms.Command GestioneCommand { get; private set; }
        /// <summary>
        /// Visibilita gestione documenti
        /// </summary>
        public bool IsVisibleGestioneDocumenti { get { return ItemSelezionato != null; } }

        /// <summary>
        /// Popup gestione
        /// </summary>
        private void OpenGestione()
        {
            // The popup takes a list, and here it holds exactly one element: the selected header,
            // or null when nothing is selected.
            List<TestataOrdine> selected = new List<TestataOrdine>();
            selected.Add(ItemSelezionato?.TestataOrdine);

            // Hands the popup the stored document type, the one-row list and the caller's function
            // id. Its close command is assigned after the popup opens and routes closing through
            // the same popup manager.
            PopUpMvvm.GestioneDocumentoPopUpViewModel gestionePopUp = new PopUpMvvm.GestioneDocumentoPopUpViewModel(_tipologiaDocumentoSelected, selected, false, _functionId, 500, 400);
            UtilityMvvm.PopUp.PopUpManager.OpenPopUp(gestionePopUp);
            gestionePopUp.CloseCommand = new Xamarin.Forms.Command(UtilityMvvm.PopUp.PopUpManager.ClosePopUp);
        }

        #endregion

        #region Tab

        /// <summary>
        /// Mostra la tab InAccettazione
        /// </summary>
        public Xamarin.Forms.Command ShowListaInAccettazione { get; set; }

        /// <summary>
        /// Mostra la tab DaEvadere
        /// </summary>
        public Xamarin.Forms.Command ShowListaDaEvadere { get; set; }

        /// <summary>
        /// Mostra la tab Evasi
        /// </summary>
        public Xamarin.Forms.Command ShowListaEvasi { get; set; }

        /// <summary>
        /// Mostra la tab Inoltrati
        /// </summary>
        public Xamarin.Forms.Command ShowListaInoltrati { get; set; }

        /// <summary>
        /// Attivo o no la tab
        /// </summary>
        private bool _isActiveInAccettazione;
        /// <summary>
        /// Attivo o no la tab
        /// </summary>
        public bool IsActiveInAccettazione
        {
            // The four IsActive flags together record the selected tab: each ShowTab method sets
            // exactly one of them true, and ClearDocumenti sets all four false. The ShowTab guards
            // read these flags, so setting one from outside can make the matching tab skip its
            // refill.
            get { return _isActiveInAccettazione; }
            set { _isActiveInAccettazione = value; RaisePropertyChanged(() => IsActiveInAccettazione); }
        }

        /// <summary>
        /// Visibilita della tab
        /// </summary>
        private bool _isVisibleInAccettazione;
        /// <summary>
        /// Visibilita della tab
        /// </summary>
        public bool IsVisibleInAccettazione
        {
            // Set from the per-phase count in LoadDocumenti; it is false exactly when no loaded
            // order is in that phase.
            get { return _isVisibleInAccettazione; }
            set { _isVisibleInAccettazione = value; RaisePropertyChanged(() => IsVisibleInAccettazione); }
        }

        /// <summary>
        /// Label della tab
        /// </summary>
        private string _labelInAccettazione;
        /// <summary>
        /// Label della tab
        /// </summary>
        public string LabelInAccettazione
        {
            // Holds the translated label, then " - ", then the phase count, for example "label -
            // 4".
            get { return _labelInAccettazione; }
            set { _labelInAccettazione = value; RaisePropertyChanged(() => LabelInAccettazione); }
        }

        /// <summary>
        /// Attivo o no la tab
        /// </summary>
        private bool _isActiveDaEvadere;
        /// <summary>
        /// Attivo o no la tab
        /// </summary>
        public bool IsActiveDaEvadere
        {
            get { return _isActiveDaEvadere; }
            set { _isActiveDaEvadere = value; RaisePropertyChanged(() => IsActiveDaEvadere); }
        }

        /// <summary>
        /// Visibilita della tab
        /// </summary>
        private bool _isVisibleDaEvadere;
        /// <summary>
        /// Visibilita della tab
        /// </summary>
        public bool IsVisibleDaEvadere
        {
            // Set in LoadDocumenti from the count of NonEvaso orders, in the same way as the
            // acceptance tab.
            get { return _isVisibleDaEvadere; }
            set { _isVisibleDaEvadere = value; RaisePropertyChanged(() => IsVisibleDaEvadere); }
        }

        /// <summary>
        /// Label della tab
        /// </summary>
        private string _labelDaEvadere;
        /// <summary>
        /// Label della tab
        /// </summary>
        public string LabelDaEvadere
        {
            get { return _labelDaEvadere; }
            set { _labelDaEvadere = value; RaisePropertyChanged(() => LabelDaEvadere); }
        }

        /// <summary>
        /// Attivo o no la tab
        /// </summary>
        private bool _isActiveEvasi;
        /// <summary>
        /// Attivo o no la tab
        /// </summary>
        public bool IsActiveEvasi
        {
            get { return _isActiveEvasi; }
            set { _isActiveEvasi = value; RaisePropertyChanged(() => IsActiveEvasi); }
        }

        /// <summary>
        /// Visibilita della tab
        /// </summary>
        private bool _isVisibleEvasi;
        /// <summary>
        /// Visibilita della tab
        /// </summary>
        public bool IsVisibleEvasi
        {
            // Always false after a load that hides closed documents, because the Evaso orders were
            // removed before counting.
            get { return _isVisibleEvasi; }
            set { _isVisibleEvasi = value; RaisePropertyChanged(() => IsVisibleEvasi); }
        }

        /// <summary>
        /// Label della tab
        /// </summary>
        private string _labelEvasi;
        /// <summary>
        /// Label della tab
        /// </summary>
        public string LabelEvasi
        {
            get { return _labelEvasi; }
            set { _labelEvasi = value; RaisePropertyChanged(() => LabelEvasi); }
        }

        /// <summary>
        /// Attivo o no la tab
        /// </summary>
        private bool _isActiveInoltrati;
        /// <summary>
        /// Attivo o no la tab
        /// </summary>
        public bool IsActiveInoltrati
        {
            get { return _isActiveInoltrati; }
            set { _isActiveInoltrati = value; RaisePropertyChanged(() => IsActiveInoltrati); }
        }

        /// <summary>
        /// Label della tab
        /// </summary>
        private string _labelInoltrati;
        /// <summary>
        /// Label della tab
        /// </summary>
        public string LabelInoltrati
        {
            get { return _labelInoltrati; }
            set { _labelInoltrati = value; RaisePropertyChanged(() => LabelInoltrati); }
        }

        /// <summary>
        /// Visibilita della tab
        /// </summary>
        private bool _isVisibleInoltrati;
        /// <summary>
        /// Visibilita della tab
        /// </summary>
        public bool IsVisibleInoltrati
        {
            // Unlike the other three tabs, nothing in this class sets this flag, so its value
            // comes from outside the class or stays false.
            get { return _isVisibleInoltrati; }
            set { _isVisibleInoltrati = value; RaisePropertyChanged(() => IsVisibleInoltrati); }
        }

        /// <summary>
        /// Visualizza tab InAccettazione
        /// </summary>
        public async void ShowTabInAccettazione()
        {
            // Does nothing when the tab is already active, so repeated taps do not rebuild the
            // list. Callers that need a refill, such as search and clear, set the flag false
            // first.
            if (!IsActiveInAccettazione)
            {
                IsActiveInAccettazione = true;
                IsActiveDaEvadere = false;
                IsActiveEvasi = false;
                IsActiveInoltrati = false;

                // The flags are set before the wait, so a second tap during the 150 ms delay is
                // stopped by the guard. The selection is dropped because the selected cell may not
                // belong to the new tab.
                UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento("");
                StatoPannello = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

                ItemSelezionato = null;

                ClearListaDocumentiInoltrati();

                await Task.Delay(150);

                // Copies only cells that passed the current text filter and are in the acceptance
                // phase, in master-list order, which is the last chosen sort.
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione).ForEach(i => ListaDocumentiInoltrati.Add(i));

                // Totals are computed over the same subset that the tab shows.
                SetTotaliInAccettazione();

                // An empty subset switches the panel to its no-items state instead of showing the
                // list.
                StatoPannello = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione) > 0 ?
                    CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;

                UtilityMvvm.PopUp.PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Visualizza tab DaEvadere
        /// </summary>
        public async void ShowTabDaEvadere()
        {
            // Follows the same sequence as the acceptance tab but selects orders whose phase is
            // NonEvaso and totals them with SetTotaliDaEvadere.
            if (!IsActiveDaEvadere)
            {
                IsActiveInAccettazione = false;
                IsActiveDaEvadere = true;
                IsActiveEvasi = false;
                IsActiveInoltrati = false;

                UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento("");
                StatoPannello = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

                ItemSelezionato = null;

                ClearListaDocumentiInoltrati();

                await Task.Delay(150);

                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso).ForEach(i => ListaDocumentiInoltrati.Add(i));

                SetTotaliDaEvadere();

                StatoPannello = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso) > 0 ?
                    CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;

                UtilityMvvm.PopUp.PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Visualizza tab Evasi
        /// </summary>
        public async void ShowTabEvasi()
        {
            // Follows the same sequence and selects Evaso orders. When closed documents were
            // hidden at load, this subset is always empty and the panel shows no items.
            if (!IsActiveEvasi)
            {
                IsActiveInAccettazione = false;
                IsActiveDaEvadere = false;
                IsActiveEvasi = true;
                IsActiveInoltrati = false;

                UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento("");
                StatoPannello = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

                ItemSelezionato = null;

                ClearListaDocumentiInoltrati();

                await Task.Delay(150);

                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso).ForEach(i => ListaDocumentiInoltrati.Add(i));

                SetTotaliEvasi();

                StatoPannello = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso) > 0 ?
                    CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;

                UtilityMvvm.PopUp.PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Visualizza tab Inoltrati
        /// </summary>
        public async void ShowTabInoltrati()
        {
            // The all-documents tab ignores phase and shows every visible cell, and SetTotali sums
            // across all phases.
            if (!IsActiveInoltrati)
            {
                IsActiveInAccettazione = false;
                IsActiveDaEvadere = false;
                IsActiveEvasi = false;
                IsActiveInoltrati = true;

                UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento("");
                StatoPannello = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

                ItemSelezionato = null;

                ClearListaDocumentiInoltrati();

                await Task.Delay(150);

                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiInoltrati.Add(i));

                SetTotali();

                StatoPannello = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible) > 0 ?
                    CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;

                UtilityMvvm.PopUp.PopUpManager.ClosePopUpCaricamento();
            }
        }

        #endregion

        #region Filtri

        /// <summary>
        /// Cerca
        /// </summary>
        public Xamarin.Forms.Command Search { get; private set; }
        /// <summary>
        /// Pulisci filtri
        /// </summary>
        public Xamarin.Forms.Command Clear { get; private set; }

        private bool _isVisibileFiltro;
        /// <summary>
        /// Visibilita filtri
        /// </summary>
        public bool IsVisibileFiltro { get { return _isVisibileFiltro; } set { _isVisibileFiltro = value; RaisePropertyChanged(() => IsVisibileFiltro); } }

        /// <summary>
        /// Backing field for the search text; ClearFilter resets it to an empty string.
        /// </summary>
        private string _textFilter;
        /// <summary>
        /// Testo filtro
        /// </summary>
        public string TextFilter { get { return _textFilter; } set { _textFilter = value; RaisePropertyChanged(() => TextFilter); } }


        /// <summary>
        /// Effettua la ricerca
        /// </summary>
        private async void SearchFilter()
        {
            // The bound list is emptied before the wait. The filter then runs over the whole
            // master list, not only the active tab, so it still applies after switching tabs.
            UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            ItemSelezionato = null;

            ClearListaDocumentiInoltrati();

            await Task.Delay(150);

            Regex rex;

            // The helper returns the search terms and, through the out parameter, a Regex. Matches
            // of that Regex are stripped from each code and description before comparing.
            var filtriDaApplicare = GestioneUtility.GetSplitFilterStandard(TextFilter, out rex);

            // Every cell is made visible first, so each search starts from the full list instead
            // of narrowing the previous result.
            DocumentiInoltratiCompleteCollection.ForEach(i => i.IsVisible = true);

            foreach (var cellLista in DocumentiInoltratiCompleteCollection)
            {
                // A cell stays visible only if every term appears in the stripped, upper-cased
                // code or description: terms combine with AND, code and description with OR. For
                // example, terms AB and CD keep a cell whose code contains AB and whose
                // description contains CD, but hide a cell matching only AB. With no terms the
                // cell stays visible.
                filtriDaApplicare.ForEach(i =>
                {
                    cellLista.IsVisible &= rex.Replace(cellLista.TestataOrdine.ClienteDoc.Codice, "").ToUpper().Contains(i)
                                            || rex.Replace(cellLista.TestataOrdine.ClienteDoc.Descrizione, "").ToUpper().Contains(i);
                });
            }

            // The active flag is cleared before running the tab command so the already-active
            // guard lets it refill. When no tab is active, the all-documents tab is shown.
            if (IsActiveInAccettazione)
            {
                IsActiveInAccettazione = false; ShowListaInAccettazione?.Execute(null);
            }
            else if (IsActiveDaEvadere)
            {
                IsActiveDaEvadere = false; ShowListaDaEvadere?.Execute(null);
            }
            else if (IsActiveEvasi)
            {
                IsActiveEvasi = false; ShowListaEvasi?.Execute(null);
            }
            else
            {
                IsActiveInoltrati = false; ShowListaInoltrati?.Execute(null);
            }
        }

        /// <summary>
        /// Pulisci filtri
        /// </summary>
        private async void ClearFilter()
        {
            // Emptying TextFilter and restoring every cell's visibility undoes SearchFilter, while
            // the master list keeps its current sort order.
            UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            ItemSelezionato = null;

            TextFilter = string.Empty;

            ClearListaDocumentiInoltrati();

            await Task.Delay(150);

            DocumentiInoltratiCompleteCollection.ForEach(i => i.IsVisible = true);

            // Re-shows the active tab through the same dispatch SearchFilter uses.
            if (IsActiveInAccettazione)
            {
                IsActiveInAccettazione = false; ShowListaInAccettazione?.Execute(null);
            }
            else if (IsActiveDaEvadere)
            {
                IsActiveDaEvadere = false; ShowListaDaEvadere?.Execute(null);
            }
            else if (IsActiveEvasi)
            {
                IsActiveEvasi = false; ShowListaEvasi?.Execute(null);
            }
            else
            {
                IsActiveInoltrati = false; ShowListaInoltrati?.Execute(null);
            }
        }

        #endregion

        #region Ordinamento

        /// <summary>
        /// Tipo ordinamento selezionato
        /// </summary>
        private int _tipoOrdinamento = 0;
        /// <summary>
        /// Tipo ordinamento selezionato
        /// </summary>
        public int TipoOrdinamento
        {
            // The absolute value names the sorted column, 1 to 10 in the order of the OrderBy
            // methods below, and the sign gives the direction. It is 0 until the first sort, and
            // LoadDocumenti sets it to -2. After any sort method runs, a positive value goes with
            // IsOrdinamentoCrescente true and a negative one with false.
            get { return _tipoOrdinamento; }
            set { _tipoOrdinamento = value; RaisePropertyChanged(() => TipoOrdinamento); }
        }

        /// <summary>
        /// Utilizzo ordinamento crescente Descrescente
        /// </summary>
        private bool _isOrdinamentoCrescente = false;
        /// <summary>
        /// Utilizzo ordinamento crescente Descrescente
        /// </summary>
        public bool IsOrdinamentoCrescente
        {
            // Shared by all ten columns, which is why switching column keeps the last direction.
            get { return _isOrdinamentoCrescente; }
            set { _isOrdinamentoCrescente = value; RaisePropertyChanged(() => IsOrdinamentoCrescente); }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoCliente { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoDataDocumento { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoAgente { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoDocumento { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoDataConsegna { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoOrdinato { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoSaldato { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoConsegnato { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoResiduo { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        public Xamarin.Forms.Command OrdinamentoEvadibile { get; set; }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderByDescrizioneCliente()
        {
            // Example: after a load TipoOrdinamento is -2 and the order is descending. Pressing
            // this column gives -1 and sorts client descriptions descending; pressing it again
            // flips to 1 and ascending. Only a repeated press on the same column changes
            // direction.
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
                // Replaces the master list with a new sorted list. LINQ ordering is stable, so
                // equal descriptions keep their previous relative order, and the prior sort acts
                // as a secondary key.
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                // Refills the bound list for the active tab in the new order without querying the
                // database again.
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.TestataOrdine.ClienteDoc.Descrizione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderByDataDocumento()
        {
            // Uses the same toggle scheme with code 2, the code LoadDocumenti records for its
            // initial descending date order.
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.TestataOrdine.DataRegistrazione).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.TestataOrdine.DataRegistrazione).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderByCodiceAgente()
        {
            // Uses code 3 and sorts by each header's agent code.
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.TestataOrdine.AgenteDoc.Codice).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderByDocumento()
        {
            // Uses code 4 and sorts by the cell's own LabelRiferimentoDocumento rather than by a
            // header field.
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.LabelRiferimentoDocumento).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.LabelRiferimentoDocumento).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderByDataConsegna()
        {
            // Uses code 5 and sorts by each header's delivery date.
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.TestataOrdine.DataConsegna).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.TestataOrdine.DataConsegna).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderByOrdinato()
        {
            // Uses code 6. Like codes 7 to 10, it sorts on element 0 of a header totals array, the
            // same element the totals methods sum, so each header needs at least one element in
            // that array.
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.TestataOrdine.TotaliDocumento[0]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.TestataOrdine.TotaliDocumento[0]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderBySaldato()
        {
            // Uses code 7 and sorts by element 0 of the saldata quantity totals.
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.TestataOrdine.TotaliDocumentoQuantitaSaldata[0]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.TestataOrdine.TotaliDocumentoQuantitaSaldata[0]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderByConsegnato()
        {
            // Uses code 8 and sorts by element 0 of the consegnata quantity totals.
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.TestataOrdine.TotaliDocumentoQuantitaConsegnata[0]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.TestataOrdine.TotaliDocumentoQuantitaConsegnata[0]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderByResiduo()
        {
            // Uses code 9 and sorts by element 0 of the residua quantity totals.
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.TestataOrdine.TotaliDocumentoQuantitaResidua[0]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.TestataOrdine.TotaliDocumentoQuantitaResidua[0]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Ordinamento
        /// </summary>
        private void OrderByEvadibile()
        {
            // Uses code 10 and sorts by element 0 of the evadibile quantity totals.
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
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderBy(i => i.TestataOrdine.TotaliDocumentoQuantitaEvadibile[0]).ToList();
                OrderListaByParametro();
            }
            else
            {
                DocumentiInoltratiCompleteCollection = DocumentiInoltratiCompleteCollection
                                  .OrderByDescending(i => i.TestataOrdine.TotaliDocumentoQuantitaEvadibile[0]).ToList();
                OrderListaByParametro();
            }
        }

        /// <summary>
        /// Dopo il riordinamento della lista, attivo la tab senza ricaricare il database
        /// </summary>
        private async void OrderListaByParametro()
        {
            // Remembers the selection by its PkDocDefinitivo text before the list is rebuilt,
            // because setting ItemSelezionato to null below would lose it.
            string codiceSelezionato = ItemSelezionato?.TestataOrdine.PkDocDefinitivo.ToString();

            UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            ItemSelezionato = null;

            ClearListaDocumentiInoltrati();

            await Task.Delay(150);

            // Uses the same tab dispatch as the ShowTab methods but leaves the active flags and
            // totals alone, since sorting changes neither the subset nor its sums.
            if (IsActiveInAccettazione)
            {
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione).ForEach(i => ListaDocumentiInoltrati.Add(i));
            }
            else if (IsActiveDaEvadere)
            {
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso).ForEach(i => ListaDocumentiInoltrati.Add(i));
            }
            else if (IsActiveEvasi)
            {
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso).ForEach(i => ListaDocumentiInoltrati.Add(i));
            }
            else
            {
                DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDocumentiInoltrati.Add(i));
            }

            // Looks up the previously selected document in the rebuilt tab list and selects it
            // again, which calls SetSelezione on it. If it is not in the current tab,
            // FirstOrDefault returns null and nothing stays selected.
            if (!string.IsNullOrEmpty(codiceSelezionato))
            {
                // IsRefreshing is a plain field, so this assignment raises no change notification.
                IsRefreshing = true;
                ItemSelezionato = ListaDocumentiInoltrati.FirstOrDefault(i => i.TestataOrdine.PkDocDefinitivo.ToString() == codiceSelezionato);
            }

            StatoPannello = DocumentiInoltratiCompleteCollection.Count(i => i.IsVisible) > 0 ?
                    CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;

            UtilityMvvm.PopUp.PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Tipologia documento selezionata
        /// </summary>
        private FunctionDocumentiBaseViewModel.TipologiaDocumento _tipologiaDocumentoSelected;

        #endregion

        #region Totali

        /// <summary>
        /// Totals are exposed as preformatted strings for direct binding. SetTotali and its
        /// per-phase variants are the only methods in this class that write them.
        /// </summary>
        private string _totaleDocumenti;
        /// <summary>
        /// Conteggio dimensione lista
        /// </summary>
        public string TotaleDocumenti { get { return _totaleDocumenti; } set { _totaleDocumenti = value; RaisePropertyChanged(() => TotaleDocumenti); } }

        private string _totaleOrdinato;
        /// <summary>
        /// Totale ordinato
        /// </summary>
        public string TotaleOrdinato { get { return _totaleOrdinato; } set { _totaleOrdinato = value; RaisePropertyChanged(() => TotaleOrdinato); } }

        private string _totaleSaldato;
        /// <summary>
        /// Totale saldato
        /// </summary>
        public string TotaleSaldato { get { return _totaleSaldato; } set { _totaleSaldato = value; RaisePropertyChanged(() => TotaleSaldato); } }

        private string _totaleConsegnato;
        /// <summary>
        /// Totale consegnato
        /// </summary>
        public string TotaleConsegnato { get { return _totaleConsegnato; } set { _totaleConsegnato = value; RaisePropertyChanged(() => TotaleConsegnato); } }

        private string _totaleResiudo;
        /// <summary>
        /// Totale residuo
        /// </summary>
        public string TotaleResiudo { get { return _totaleResiudo; } set { _totaleResiudo = value; RaisePropertyChanged(() => TotaleResiudo); } }

        private string _totaleEvadibile;
        /// <summary>
        /// Totale evadibile
        /// </summary>
        public string TotaleEvadibile { get { return _totaleEvadibile; } set { _totaleEvadibile = value; RaisePropertyChanged(() => TotaleEvadibile); } }

        /// <summary>
        /// Imposta i totali nei quadratini del frontend
        /// </summary>
        private void SetTotali()
        {
            // The Where query is deferred, so it is evaluated again for the count and again for
            // the sum, each time reading the current IsVisible flags.
            var totaleOrdinato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible);
            int numeroDocumenti = totaleOrdinato.Count();
            // The singular label is used only when the count is exactly 1, so zero takes the
            // plural. "#,0" inserts the current culture's group separator, so 1234 documents read
            // as 1,234 where that separator is a comma.
            if (numeroDocumenti == 1)
                TotaleDocumenti = numeroDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documento");
            else
                TotaleDocumenti = numeroDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documenti");
            // Each total sums element 0 of the matching header array over the visible cells in any
            // phase. For example, two cells with 10.5 and 2 give 12.5, formatted by "#,0.00" as
            // "12.50" with the current culture's separators.
            TotaleOrdinato = totaleOrdinato.Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
            TotaleSaldato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaSaldata[0]).ToString("#,0.00");
            TotaleConsegnato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaConsegnata[0]).ToString("#,0.00");
            TotaleResiudo = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaResidua[0]).ToString("#,0.00");
            TotaleEvadibile = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaEvadibile[0]).ToString("#,0.00");
        }

        /// <summary>
        /// Same as SetTotali but limited to acceptance-phase cells, matching the subset that
        /// ShowTabInAccettazione displays.
        /// </summary>
        private void SetTotaliInAccettazione()
        {
            var totaleOrdinato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione);
            int numeroDocumenti = totaleOrdinato.Count();
            if (numeroDocumenti == 1)
                TotaleDocumenti = numeroDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documento");
            else
                TotaleDocumenti = numeroDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documenti");
            TotaleOrdinato = totaleOrdinato.Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
            TotaleSaldato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaSaldata[0]).ToString("#,0.00");
            TotaleConsegnato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaConsegnata[0]).ToString("#,0.00");
            TotaleResiudo = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaResidua[0]).ToString("#,0.00");
            TotaleEvadibile = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.InAccettazione).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaEvadibile[0]).ToString("#,0.00");
        }

        /// <summary>
        /// Same as SetTotali but limited to NonEvaso cells, matching the DaEvadere tab.
        /// </summary>
        private void SetTotaliDaEvadere()
        {
            var totaleOrdinato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso);
            int numeroDocumenti = totaleOrdinato.Count();
            if (numeroDocumenti == 1)
                TotaleDocumenti = numeroDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documento");
            else
                TotaleDocumenti = numeroDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documenti");
            TotaleOrdinato = totaleOrdinato.Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
            TotaleSaldato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaSaldata[0]).ToString("#,0.00");
            TotaleConsegnato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaConsegnata[0]).ToString("#,0.00");
            TotaleResiudo = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaResidua[0]).ToString("#,0.00");
            TotaleEvadibile = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.NonEvaso).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaEvadibile[0]).ToString("#,0.00");
        }

        /// <summary>
        /// Same as SetTotali but limited to Evaso cells, matching the Evasi tab.
        /// </summary>
        private void SetTotaliEvasi()
        {
            var totaleOrdinato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso);
            int numeroDocumenti = totaleOrdinato.Count();
            if (numeroDocumenti == 1)
                TotaleDocumenti = numeroDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documento");
            else
                TotaleDocumenti = numeroDocumenti.ToString("#,0") + " " + TranslateHelper.GetLabel("ListaDocumentiInoltrati.documenti");
            TotaleOrdinato = totaleOrdinato.Sum(i => i.TestataOrdine.TotaliDocumento[0]).ToString("#,0.00");
            TotaleSaldato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaSaldata[0]).ToString("#,0.00");
            TotaleConsegnato = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaConsegnata[0]).ToString("#,0.00");
            TotaleResiudo = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaResidua[0]).ToString("#,0.00");
            TotaleEvadibile = DocumentiInoltratiCompleteCollection.Where(i => i.IsVisible && i.TestataOrdine.FaseOrdineInoltrato == FaseTestataOrdine.Evaso).Sum(i => i.TestataOrdine.TotaliDocumentoQuantitaEvadibile[0]).ToString("#,0.00");
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Libera le risorse
        /// </summary>
        public void Dispose()
        {
            // Dropping the selection first resets the selected cell's look and notifies bindings
            // before the commands and collections are released.
            ItemSelezionato = null;

            // Command properties are set to null without raising any change notification.
            GestioneCommand = null;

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
            OrdinamentoOrdinato = null;
            OrdinamentoSaldato = null;
            OrdinamentoConsegnato = null;
            OrdinamentoResiduo = null;
            OrdinamentoEvadibile = null;

            // After this block both collection references are null. The clear helpers check for
            // null, so ClearDocumenti still runs after disposal.
            if (DocumentiInoltratiCompleteCollection != null)
            {
                ClearDocumentiInoltratiCompleteCollection();
                DocumentiInoltratiCompleteCollection = null;
            }
            if (ListaDocumentiInoltrati != null)
            {
                // Clearing the observable collection sends a reset notification to any bound view
                // before the reference is dropped.
                ClearListaDocumentiInoltrati();
                ListaDocumentiInoltrati = null;
            }
        }

        /// <summary>
        /// Empties the master list in place, keeping the same instance; only the sort methods
        /// replace it with a new list.
        /// </summary>
        private void ClearDocumentiInoltratiCompleteCollection()
        {
            if (DocumentiInoltratiCompleteCollection != null)
            {
                DocumentiInoltratiCompleteCollection.Clear();
            }
        }

        /// <summary>
        /// Clears the bound collection in place, so the view keeps the same source and receives a
        /// reset notification. Every refill path calls this before adding cells.
        /// </summary>
        private void ClearListaDocumentiInoltrati()
        {
            if (ListaDocumentiInoltrati != null)
            {
                ListaDocumentiInoltrati.Clear();
            }
        }

        #endregion
    }
}

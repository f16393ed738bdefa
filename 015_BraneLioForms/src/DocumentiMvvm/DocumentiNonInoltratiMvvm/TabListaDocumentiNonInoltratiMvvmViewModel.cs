/*
 * Keeps a tabbed list of documents that have not been forwarded yet. One query loads the headers,
 * which are split by their non-forwarded phase into four child list view models (Provvisori,
 * InAnomalia, InErrore, Definitivi) plus a fifth that holds every header. Tab commands keep
 * exactly one tab active and clear the selection in all five lists. The text filter is applied to
 * all five lists together, so switching tab keeps the same filter. The popup and edit commands
 * read the checked rows of the active tab. A MessagingCenter subscription keyed by the function id
 * shows or hides the action buttons by how many rows are checked, and Dispose must remove it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.GestioneDocumenti.Documenti;


namespace BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm
{
    /// <summary>
    /// Implements IDisposable because the constructor registers a MessagingCenter subscription on
    /// this instance and creates five child view models. Dispose is the only place where the
    /// subscription is removed and the children are disposed, so the owner must call it when the
    /// page goes away.
    /// </summary>
    public class TabListaDocumentiNonInoltratiMvvmViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Set once in the constructor and passed to every child list and to the popup. It is also
        /// appended to the MessagingCenter message names, so instances built with different ids
        /// never receive each other's selection or edit messages.
        /// </summary>
        private readonly Guid _functionId;
        /// <summary>
        /// Starts as the plain translated label. CaricaListaDocumentiInoltratiDaCliente replaces it
        /// with the label followed by the count, for example "label - 3". The other four Text1
        /// fields follow the same pattern.
        /// </summary>
        private string _tabDocProvvisori_Text1 = TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.Provvisori");
        private string _tabDocProvvisori_Text2;
        /// <summary>
        /// "Visibile" says whether a tab is shown at all: it is true only when its bucket has at
        /// least one document. "Active" says which tab is currently selected. A tab can be hidden
        /// and active at the same time, because Tutti is always activated after a load even when it
        /// is empty.
        /// </summary>
        private bool _isVisibileTabDocProvvisori;
        private bool _isActiveTabDocProvvisori;
        /// <summary>
        /// Each bucket owns its own child view model. The five children are created together in the
        /// constructor and disposed together in Dispose.
        /// </summary>
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiProvvisori;

        private string _tabDocInAnomalia_Text1 = TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.InAnomalia");
        private string _tabDocInAnomalia_Text2;
        private bool _isVisibileTabDocInAnomalia;
        private bool _isActiveTabDocInAnomalia;
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiInAnomalia;

        private string _tabDocInErrore_Text1 = TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.InErrore");
        private string _tabDocInErrore_Text2;
        private bool _isVisibileTabDocInErrore;
        private bool _isActiveTabDocInErrore;
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiInErrore;

        private string _tabDocDefinitivi_Text1 = TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.Definitivi");
        private string _tabDocDefinitivi_Text2;
        private bool _isVisibileTabDocDefinitivi;
        private bool _isActiveTabDocDefinitivi;
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiDefinitivi;

        private string _tabDocNonInoltrati_Text1 = TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.Tutti");
        private string _tabDocNonInoltrati_Text2;
        private bool _isVisibileTabDocNonInoltrati;
        private bool _isActiveTabDocNonInoltrati;
        /// <summary>
        /// This one field backs both ListaDocumentiNonInoltrati and
        /// ListaDocumentiNonInoltratiTutti, so the two properties always return the same instance.
        /// </summary>
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiTutti;

        /// <summary>
        /// In this class it is only ever set to false, and only when the selection message arrives
        /// while no tab is active.
        /// </summary>
        private bool _isBottoneGestioneEnabled;
        /// <summary>
        /// Records which tab ModificaCommand read its checked rows from: 1 Provvisori, 2
        /// InAnomalia, 3 InErrore, 4 Definitivi, 5 Tutti.
        /// </summary>
        private int _tipoDocumenti;


        /// <summary>
        /// Filled by ModificaCommand with the checked headers of the active tab. If no tab is
        /// active when the command runs, it keeps the value from the previous run.
        /// </summary>
        public List<TestataOrdine> listaTestate;
        /// <summary>
        /// The first header of listaTestate, or null when nothing was checked. It is the payload of
        /// the edit message.
        /// </summary>
        public TestataOrdine testataOrdine;

        private bool _isModificaVisibile;
        private bool _isVisibleGestioneDocumenti;
        private bool _isVisibleModificaDocumenti;
        private int _nElementi_Provvisori;
        private int _nElementi_InAnomalia;
        private int _nElementi_InErrore;
        private int _nElementi_Definitivi;
        private int _nElementi_NonInoltrati;

        /// <summary>
        /// Set by the selection-message handler: it is true when one or more rows are checked in
        /// the active tab and false when none are.
        /// </summary>
        public bool IsVisibleGestioneDocumenti
        {
            get
            {
                return _isVisibleGestioneDocumenti;
            }
            set
            {
                _isVisibleGestioneDocumenti = value;
                RaisePropertyChanged(() => IsVisibleGestioneDocumenti);
            }
        }

        /// <summary>
        /// True only when exactly one row is checked in the active tab, because the edit action
        /// works on a single document.
        /// </summary>
        public bool IsVisibleModificaDocumenti
        {
            get
            {
                return _isVisibleModificaDocumenti;
            }
            set
            {
                _isVisibleModificaDocumenti = value;
                RaisePropertyChanged(() => IsVisibleModificaDocumenti);
            }
        }

        /// <summary>
        /// Each of these five commands activates its own tab, deactivates the other four and clears
        /// ItemSelezionato on all five lists.
        /// </summary>
        public Command ShowListaDocumentiProvvisori { get; set; }
        public Command ShowListaDocumentiInAnomalia { get; set; }
        public Command ShowListaDocumentiInErrore { get; set; }
        public Command ShowListaDocumentiDefinitivi { get; set; }
        public Command ShowListaDocumentiNonInoltrati { get; set; }

        /// <summary>
        /// Opens the management popup with the checked headers of the active tab. When no tab flag
        /// is set, it falls back to the Tutti list.
        /// </summary>
        public Command OpenPopUpGestione { get; set; }
        /// <summary>
        /// Sends the first checked header of the active tab as an edit message.
        /// </summary>
        public Command ModificaCommand { get; set; }

        /// <summary>
        /// Bound as the tab caption, which is rewritten with the count on every load.
        /// </summary>
        public string TabDocProvvisori_Text1
        {
            get { return _tabDocProvvisori_Text1; }
            set { _tabDocProvvisori_Text1 = value; RaisePropertyChanged("TabDocProvvisori_Text1"); }
        }

        public string TabDocProvvisori_Text2
        {
            get { return _tabDocProvvisori_Text2; }
            set { _tabDocProvvisori_Text2 = value; RaisePropertyChanged("TabDocProvvisori_Text2"); }
        }

        /// <summary>
        /// Recomputed on every load as "Provvisori bucket not empty".
        /// </summary>
        public bool IsVisibileTabDocProvvisori
        {
            get { return _isVisibileTabDocProvvisori; }
            set { _isVisibileTabDocProvvisori = value; RaisePropertyChanged("IsVisibileTabDocProvvisori"); }
        }

        /// <summary>
        /// Set to false by each load. It becomes true only through ShowListaDocumentiProvvisori.
        /// </summary>
        public bool IsActiveTabDocProvvisori
        {
            get { return _isActiveTabDocProvvisori; }
            set { _isActiveTabDocProvvisori = value; RaisePropertyChanged("IsActiveTabDocProvvisori"); }
        }

        /// <summary>
        /// This is a second name for the Tutti list. Its setter raises a change only for
        /// "ListaDocumentiNonInoltrati", not for "ListaDocumentiNonInoltratiTutti", so a binding on
        /// the other name is not refreshed when this setter is used.
        /// </summary>
        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltrati
        {
            get { return _listaDocumentiNonInoltratiTutti; }
            set { _listaDocumentiNonInoltratiTutti = value; RaisePropertyChanged("ListaDocumentiNonInoltrati"); }
        }

        public string TabDocInAnomalia_Text1
        {
            get { return _tabDocInAnomalia_Text1; }
            set { _tabDocInAnomalia_Text1 = value; RaisePropertyChanged("TabDocInAnomalia_Text1"); }
        }

        public string TabDocInAnomalia_Text2
        {
            get { return _tabDocInAnomalia_Text2; }
            set { _tabDocInAnomalia_Text2 = value; RaisePropertyChanged("TabDocInAnomalia_Text2"); }
        }

        public bool IsActiveTabDocInAnomalia
        {
            get { return _isActiveTabDocInAnomalia; }
            set { _isActiveTabDocInAnomalia = value; RaisePropertyChanged("IsActiveTabDocInAnomalia"); }
        }

        public bool IsVisibileTabDocInAnomalia
        {
            get { return _isVisibileTabDocInAnomalia; }
            set { _isVisibileTabDocInAnomalia = value; RaisePropertyChanged("IsVisibileTabDocInAnomalia"); }
        }

        public string TabDocInErrore_Text1
        {
            get { return _tabDocInErrore_Text1; }
            set { _tabDocInErrore_Text1 = value; RaisePropertyChanged("TabDocInErrore_Text1"); }
        }

        public string TabDocInErrore_Text2
        {
            get { return _tabDocInErrore_Text2; }
            set { _tabDocInErrore_Text2 = value; RaisePropertyChanged("TabDocInErrore_Text2"); }
        }

        public bool IsActiveTabDocInErrore
        {
            get
            {
                return _isActiveTabDocInErrore;
            }
            set
            {
                _isActiveTabDocInErrore = value;
                RaisePropertyChanged("IsActiveTabDocInErrore");
            }
        }

        public bool IsVisibileTabDocInErrore
        {
            get { return _isVisibileTabDocInErrore; }
            set { _isVisibileTabDocInErrore = value; RaisePropertyChanged("IsVisibileTabDocInErrore"); }
        }

        public string TabDocDefinitivi_Text1
        {
            get { return _tabDocDefinitivi_Text1; }
            set { _tabDocDefinitivi_Text1 = value; RaisePropertyChanged("TabDocDefinitivi_Text1"); }
        }

        public string TabDocDefinitivi_Text2
        {
            get { return _tabDocDefinitivi_Text2; }
            set { _tabDocDefinitivi_Text2 = value; RaisePropertyChanged("TabDocDefinitivi_Text2"); }
        }

        public bool IsVisibileTabDocDefinitivi
        {
            get { return _isVisibileTabDocDefinitivi; }
            set { _isVisibileTabDocDefinitivi = value; RaisePropertyChanged("IsVisibileTabDocDefinitivi"); }
        }

        public bool IsActiveTabDocDefinitivi
        {
            get { return _isActiveTabDocDefinitivi; }
            set { _isActiveTabDocDefinitivi = value; RaisePropertyChanged("IsActiveTabDocDefinitivi"); }
        }

        public string TabDocNonInoltrati_Text1
        {
            get { return _tabDocNonInoltrati_Text1; }
            set { _tabDocNonInoltrati_Text1 = value; RaisePropertyChanged("TabDocNonInoltrati_Text1"); }
        }

        public string TabDocNonInoltrati_Text2
        {
            get { return _tabDocNonInoltrati_Text2; }
            set { _tabDocNonInoltrati_Text2 = value; RaisePropertyChanged("TabDocNonInoltrati_Text2"); }
        }

        public bool IsVisibileTabDocNonInoltrati
        {
            get { return _isVisibileTabDocNonInoltrati; }
            set { _isVisibileTabDocNonInoltrati = value; RaisePropertyChanged("IsVisibileTabDocNonInoltrati"); }
        }

        public bool IsActiveTabDocNonInoltrati
        {
            get { return _isActiveTabDocNonInoltrati; }
            set { _isActiveTabDocNonInoltrati = value; RaisePropertyChanged("IsActiveTabDocNonInoltrati"); }
        }

        /// <summary>
        /// True when the last load was made with no client, meaning all clients. False when it was
        /// limited to one client.
        /// </summary>
        public bool IsSelzionatiTuttiIclienti { get; private set; }
        /// <summary>
        /// The CodiceInterno of the client used in the last load, or null when the load covered all
        /// clients.
        /// </summary>
        public string CodiceClienteRiferimento { get; private set; }

        /// <summary>
        /// Loads the non-forwarded headers for the given filters, then rebuilds every tab from that
        /// single result. The result is partitioned in memory by FaseOrdineNonInoltrato instead of
        /// being queried once per tab, so the counts always refer to the same snapshot. After each
        /// load no bucket tab is active and Tutti is the active tab.
        /// </summary>
        public void CaricaListaDocumentiInoltratiDaCliente(Agente agenteSelezionato, Cliente clienteSelezionato, string causaleDocumento, int annoDocumento, int numeroDocumento, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, DateTime? dataRegistrazioneIniziale, DateTime? dataRegistrazioneFinale, DateTime? dataScadenzaIniziale, DateTime? dataScadenzaFinale, List<string> listaArticoli)
        {
            // With a null client the load covers every client, and the properties record that
            // fact. Otherwise they keep the chosen client's internal code.
            if (clienteSelezionato != null)
            {
                IsSelzionatiTuttiIclienti = false;
                CodiceClienteRiferimento = clienteSelezionato.CodiceInterno;
            }
            else
            {
                IsSelzionatiTuttiIclienti = true;
                CodiceClienteRiferimento = null;
            }

            // With no agent passed, the agent list is replaced by the cached list of agents
            // currently selected in the environment. Otherwise the list holds just the one chosen
            // agent.
            List<Agente> listaAgenti = new List<Agente>();
            if (agenteSelezionato != null)
                listaAgenti.Add(agenteSelezionato);
            else
                listaAgenti = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

            // The client filter is sent as null when no client is chosen, and as a single pair
            // (client code, empty string) when one is.
            List<CoppiaStringhe> filtro_listaClienti = new List<CoppiaStringhe>();
            if (clienteSelezionato != null)
                filtro_listaClienti.Add(new CoppiaStringhe(clienteSelezionato.CodiceInterno, string.Empty));
            else
                filtro_listaClienti = null;

            // Besides the filters, the call passes null, null and false as its last three
            // arguments.
            List<TestataOrdine> listaTestataOrdiniInoltrati = GestioneDocumento.GetListaTestateOrdiniNonInoltrati(Ambiente.ambienteCorrente, listaAgenti, filtro_listaClienti, causaleDocumento, annoDocumento, numeroDocumento, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, dataRegistrazioneIniziale, dataRegistrazioneFinale, listaArticoli, null, null, false);

            //PROVVISORI
            List<TestataOrdine> listaTestataOrdiniInoltratiProvvisori = listaTestataOrdiniInoltrati.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso).ToList();
            // Provvisori holds the headers in phase Sospeso. The tab is shown only when there is
            // at least one, it is left inactive, and its caption becomes "label - count".
            ListaDocumentiNonInoltratiProvvisori.CaricaListeDocumenti(listaTestataOrdiniInoltratiProvvisori);
            IsVisibileTabDocProvvisori = (listaTestataOrdiniInoltratiProvvisori.Count > 0) ? true : false;
            IsActiveTabDocProvvisori = false;
            TabDocProvvisori_Text1 = string.Format("{0} - {1}",TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.Provvisori"), listaTestataOrdiniInoltratiProvvisori.Count);

            //INANOMALIA
            List<TestataOrdine> listaTestataOrdiniInoltratiInAnomalia = listaTestataOrdiniInoltrati.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.InAnomalia).ToList();
            // InAnomalia holds the headers in phase InAnomalia and follows the same show, inactive
            // and caption steps.
            ListaDocumentiNonInoltratiInAnomalia.CaricaListeDocumenti(listaTestataOrdiniInoltratiInAnomalia);
            IsVisibileTabDocInAnomalia = (listaTestataOrdiniInoltratiInAnomalia.Count > 0) ? true : false;
            IsActiveTabDocInAnomalia = false;
            TabDocInAnomalia_Text1 = string.Format("{0} - {1}", TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.InAnomalia"), listaTestataOrdiniInoltratiInAnomalia.Count);

            //INERRORE
            List<TestataOrdine> listaTestataOrdiniInoltratiInErrore = listaTestataOrdiniInoltrati.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreVero || x.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa).ToList();
            // InErrore merges two phases, InErroreVero and InErroreAttesa. For example, one header
            // in each phase gives a caption of "label - 2".
            ListaDocumentiNonInoltratiInErrore.CaricaListeDocumenti(listaTestataOrdiniInoltratiInErrore);
            IsVisibileTabDocInErrore = (listaTestataOrdiniInoltratiInErrore.Count > 0) ? true : false;
            IsActiveTabDocInErrore = false;
            TabDocInErrore_Text1 = string.Format("{0} - {1}", TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.InErrore"), listaTestataOrdiniInoltratiInErrore.Count);

            //DEFINITIVI
            List<TestataOrdine> listaTestataOrdiniInoltratiDefinitivi = listaTestataOrdiniInoltrati.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare).ToList();
            // Definitivi holds the headers in phase DaInviare. A header whose phase matches none
            // of the four buckets appears only in Tutti. For example, 10 headers split 3/2/2/3
            // fill every bucket, but if one of them had another phase the buckets would add up to
            // 9 while Tutti showed 10.
            ListaDocumentiNonInoltratiDefinitivi.CaricaListeDocumenti(listaTestataOrdiniInoltratiDefinitivi);
            IsVisibileTabDocDefinitivi = (listaTestataOrdiniInoltratiDefinitivi.Count > 0) ? true : false;
            IsActiveTabDocDefinitivi = false;
            TabDocDefinitivi_Text1 = string.Format("{0} - {1}", TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.Definitivi"), listaTestataOrdiniInoltratiDefinitivi.Count);


            //TUTTI
            ListaDocumentiNonInoltratiTutti.CaricaListeDocumenti(listaTestataOrdiniInoltrati);
            // Tutti gets the whole unfiltered result. Its visibility depends only on the total
            // count, so an empty result hides every tab, even though Tutti is still marked active
            // below.
            IsVisibileTabDocNonInoltrati = listaTestataOrdiniInoltrati.Count > 0 ? true : false;
            // Tutti is the only tab left active after a load. The popup, the edit command and the
            // selection handler all read their rows from the active tab's list.
            IsActiveTabDocNonInoltrati = true;
            TabDocNonInoltrati_Text1 = string.Format("{0} - {1}", TranslateHelper.GetLabel("TabListaDocumentiNonInoltratiMvvm.Tutti"), listaTestataOrdiniInoltrati.Count);
        }

        /// <summary>
        /// The bucket lists are replaced only in the constructor and in Dispose. The load calls
        /// CaricaListeDocumenti on the existing instances.
        /// </summary>
        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiProvvisori
        {
            get { return _listaDocumentiNonInoltratiProvvisori; }
            set { _listaDocumentiNonInoltratiProvvisori = value; RaisePropertyChanged("ListaDocumentiNonInoltratiProvvisori"); }
        }

        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiInAnomalia
        {
            get { return _listaDocumentiNonInoltratiInAnomalia; }
            set { _listaDocumentiNonInoltratiInAnomalia = value; RaisePropertyChanged("ListaDocumentiNonInoltratiInAnomalia"); }
        }

        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiInErrore
        {
            get { return _listaDocumentiNonInoltratiInErrore; }
            set { _listaDocumentiNonInoltratiInErrore = value; RaisePropertyChanged("ListaDocumentiNonInoltratiInErrore"); }
        }

        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiDefinitivi
        {
            get { return _listaDocumentiNonInoltratiDefinitivi; }
            set { _listaDocumentiNonInoltratiDefinitivi = value; RaisePropertyChanged("ListaDocumentiNonInoltratiDefinitivi"); }
        }

        /// <summary>
        /// Shares its backing field with ListaDocumentiNonInoltrati.
        /// </summary>
        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiTutti
        {
            get { return _listaDocumentiNonInoltratiTutti; }
            set { _listaDocumentiNonInoltratiTutti = value; RaisePropertyChanged("ListaDocumentiNonInoltratiTutti"); }
        }
        /// <summary>
        /// Bound to the management button's enabled state. In this class it is only cleared, never
        /// set to true.
        /// </summary>
        public bool IsBottoneGestioneEnabled
        {
            get { return _isBottoneGestioneEnabled; }
            set { _isBottoneGestioneEnabled = value; RaisePropertyChanged("IsBottoneGestioneEnabled"); }
        }

        /// <summary>
        /// No code in this class writes this property.
        /// </summary>
        public bool IsModificaVisibile
        {
            get { return _isModificaVisibile; }
            set { _isModificaVisibile = value; RaisePropertyChanged("IsModificaVisibile"); }
        }


        #region Filtro

        /// <summary>
        /// Both filter commands are created in the constructor and set to null in Dispose.
        /// </summary>
        public Command SearchFilterCommand { get; private set; }
        public Command ClearFilterCommand { get; private set; }

        /// <summary>
        /// Toggled only through its setter. No code in this class reads it.
        /// </summary>
        private bool _isVisibileFiltro;
        public bool IsVisibileFiltro
        {
            get { return _isVisibileFiltro; }
            set { _isVisibileFiltro = value; RaisePropertyChanged("IsVisibileFiltro"); }
        }

        /// <summary>
        /// The raw search text. SearchFilter parses it, and ClearFilter resets it to an empty
        /// string.
        /// </summary>
        private string _textFilter;
        public string TextFilter
        {
            get { return _textFilter; }
            set { _textFilter = value; RaisePropertyChanged("TextFilter"); }
        }

        /// <summary>
        /// Parses the text once and pushes the same terms and pattern to every list, including the
        /// tabs that are not showing, so each tab is already filtered when the user switches to it.
        /// </summary>
        private void SearchFilter()
        {
            // The helper returns the split terms and also a regex through its out parameter. Both
            // are passed unchanged to every list.
            string[] listaFiltriTesto = GestioneUtility.GetSplitFilterStandard(TextFilter, out var regex);

            ListaDocumentiNonInoltratiProvvisori.ApplyFilter(listaFiltriTesto, regex);
            ListaDocumentiNonInoltratiInAnomalia.ApplyFilter(listaFiltriTesto, regex);
            ListaDocumentiNonInoltratiInErrore.ApplyFilter(listaFiltriTesto, regex);
            ListaDocumentiNonInoltratiDefinitivi.ApplyFilter(listaFiltriTesto, regex);
            ListaDocumentiNonInoltratiTutti.ApplyFilter(listaFiltriTesto, regex);
        }

        /// <summary>
        /// Empties the text box first, so the box and the lists agree, then removes the filter from
        /// all five lists.
        /// </summary>
        private void ClearFilter()
        {
            TextFilter = string.Empty;
            ListaDocumentiNonInoltratiProvvisori.ClearFilter();
            ListaDocumentiNonInoltratiInAnomalia.ClearFilter();
            ListaDocumentiNonInoltratiInErrore.ClearFilter();
            ListaDocumentiNonInoltratiDefinitivi.ClearFilter();
            ListaDocumentiNonInoltratiTutti.ClearFilter();
        }

        #endregion

        /// <summary>
        /// Creates the five child lists with the same function id before building the commands. The
        /// command lambdas call these lists, so creating them first keeps them from finding null
        /// children. Ends by subscribing to the selection message, which Dispose removes.
        /// </summary>
        public TabListaDocumentiNonInoltratiMvvmViewModel(Guid FunctionId)
        {
            // Must be assigned before the children, the commands and the subscription use it,
            // because they all read _functionId.
            _functionId = FunctionId;

            #region INIZIALIZZA VIEWMODEL
            //INIZIALIZZA VIEWMODEL
            ListaDocumentiNonInoltratiProvvisori = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);
            // One child per bucket, plus Tutti, each built with the same function id.
            ListaDocumentiNonInoltratiInAnomalia = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);
            ListaDocumentiNonInoltratiInErrore = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);
            ListaDocumentiNonInoltratiDefinitivi = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);
            ListaDocumentiNonInoltratiTutti = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);
            #endregion

            #region FILTRO
            // The filter commands just forward to the private methods, so no parameters flow in
            // from the view.
            SearchFilterCommand = new Command(new Action(() => SearchFilter()));
            ClearFilterCommand = new Command(new Action(() => ClearFilter()));
            #endregion

            #region TAB COMMAND
            // Setting all five flags keeps exactly one tab active. Clearing ItemSelezionato on
            // every list, not only the one being left, means no list keeps a stale selection from
            // another tab.
            ShowListaDocumentiProvvisori = new Command(() =>
            {
                IsActiveTabDocProvvisori = true;
                IsActiveTabDocInAnomalia = false;
                IsActiveTabDocInErrore = false;
                IsActiveTabDocDefinitivi = false;
                IsActiveTabDocNonInoltrati = false;

                // Only ItemSelezionato is cleared here. The IsRowChecked marks on the rows are not
                // touched by this command.
                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;

            });
            ShowListaDocumentiInAnomalia = new Command(() =>
            {
                IsActiveTabDocProvvisori = false;
                IsActiveTabDocInAnomalia = true;
                IsActiveTabDocInErrore = false;
                IsActiveTabDocDefinitivi = false;
                IsActiveTabDocNonInoltrati = false;

                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;
            });
            ShowListaDocumentiInErrore = new Command(() =>
            {
                IsActiveTabDocProvvisori = false;
                IsActiveTabDocInAnomalia = false;
                IsActiveTabDocInErrore = true;
                IsActiveTabDocDefinitivi = false;
                IsActiveTabDocNonInoltrati = false;

                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;
            });
            ShowListaDocumentiDefinitivi = new Command(() =>
            {
                IsActiveTabDocProvvisori = false;
                IsActiveTabDocInAnomalia = false;
                IsActiveTabDocInErrore = false;
                IsActiveTabDocDefinitivi = true;
                IsActiveTabDocNonInoltrati = false;

                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;
            });
            ShowListaDocumentiNonInoltrati = new Command(() =>
            {
                IsActiveTabDocProvvisori = false;
                IsActiveTabDocInAnomalia = false;
                IsActiveTabDocInErrore = false;
                IsActiveTabDocDefinitivi = false;
                IsActiveTabDocNonInoltrati = true;

                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;
            });

            #endregion

            #region Commmand

            // Picks the checked rows of the active tab and the matching TipologiaDocumento. The if
            // chain runs in tab order, and the first true flag wins.
            OpenPopUpGestione = new Command(() =>
            {
                FunctionDocumentiBaseViewModel.TipologiaDocumento tipologia;
                List<TestataOrdine> LstTestataDocumenti;
                // The checked headers are copied with ToList, so the popup gets a fixed list taken
                // when the command runs. Later checks in the grid do not change it.
                if (IsActiveTabDocProvvisori)
                {
                    LstTestataDocumenti = ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Provvisorio;
                }
                else if (IsActiveTabDocInAnomalia)
                {
                    LstTestataDocumenti = ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.InAnomalia;
                }
                else if (IsActiveTabDocInErrore)
                {
                    LstTestataDocumenti = ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.InErrore;
                }
                else if (IsActiveTabDocDefinitivi)
                {
                    LstTestataDocumenti = ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.Definitivo;
                }
                else
                {
                    // This branch also handles the case where no tab flag is set, so the popup
                    // then receives the checked rows of Tutti labelled NonInoltrato.
                    LstTestataDocumenti = ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    tipologia = FunctionDocumentiBaseViewModel.TipologiaDocumento.NonInoltrato;

                }

                // Builds the popup view model from the tipologia, the chosen headers, false, the
                // function id, and the fixed values 500 and 400.
                GestioneDocumentoPopUpViewModel gestioneDocumentoViewModel = new GestioneDocumentoPopUpViewModel(tipologia, LstTestataDocumenti, false, _functionId, 500, 400);

                // The close command is attached right after the popup is opened, and it is bound
                // to PopUpManager.ClosePopUp.
                PopUpManager.OpenPopUp(gestioneDocumentoViewModel);
                gestioneDocumentoViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);

            });



            // Collects the checked headers of the active tab into listaTestate and records the tab
            // code in _tipoDocumenti. Then it sends only the first header, because the edit button
            // is shown only when exactly one row is checked.
            ModificaCommand = new Command(() =>
            {
                // Unlike OpenPopUpGestione, there is no fallback branch here. When no tab flag is
                // set, listaTestate and _tipoDocumenti keep their previous values.
                if (IsActiveTabDocProvvisori)
                {
                    listaTestate = ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    _tipoDocumenti = 1;
                }
                else if (IsActiveTabDocInAnomalia)
                {
                    listaTestate = ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    _tipoDocumenti = 2;
                }
                else if (IsActiveTabDocInErrore)
                {
                    listaTestate = ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    _tipoDocumenti = 3;
                }
                else if (IsActiveTabDocDefinitivi)
                {
                    listaTestate = ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    _tipoDocumenti = 4;
                }
                else if (IsActiveTabDocNonInoltrati)
                {
                    listaTestate = ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati.Where(i => i.IsRowChecked == true).Select(i => i.TestataOrdine).ToList();
                    _tipoDocumenti = 5;

                }

                // FirstOrDefault gives null when no row is checked, and that null is sent as the
                // message payload.
                testataOrdine = listaTestate.FirstOrDefault();

                // The message name is "ModificaDocumentoNonInoltrato" followed by the function id.
                // Only subscribers registered with the same id receive the header.
                MessagingCenter.Send<TestataOrdine>(testataOrdine, string.Format("ModificaDocumentoNonInoltrato{0}", _functionId));



            });
            #endregion
            #region Messaggi



            // Handles the signal that the row checks changed. The payload string is not read,
            // because the handler recounts the checked rows of the active tab itself. Counts map
            // to visibility like this: 0 rows hides both buttons, 1 row shows both, and 2 or more
            // rows show only the management button.
            MessagingCenter.Subscribe<string>(this, string.Format("MultiSelezioneAttivo{0}", _functionId), (msg) =>
            {

                // Each branch counts the checked rows with three separate passes over the active
                // list. They do not conflict, because the three conditions (==1, >1, ==0) rule
                // each other out.
                if (IsActiveTabDocProvvisori)
                {
                    //SE HO SELEZIONATO UN SOLO DOCUMENTO ALLORA ABILITO IL TASTO DI MODIFICA E MOSTRO IL TASTO DI GESTIONE
                    if (ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 1)
                    {
                        // With a single checked row, both editing and management are offered.
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //ALTRIMENTI SE HO SELZIONATO PIU' DI UN DOCUMENTO ALLORA DISABILITO IL TASTO DI MODIFICA
                    if (ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) > 1)
                    {
                        // With two or more checked rows, editing is hidden because ModificaCommand
                        // would send only the first of them, while management, which takes the
                        // whole list, stays visible.
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //SE NON HO SELEZIONATO NESSUN DOCUMENTO, ALLORA DISABILITO L'INTER TOP ACTIVITY


                    if (ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 0)
                    {
                        // With no checked rows, both buttons are hidden. The return leaves the
                        // handler early, but the other branches end just after it anyway.
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        return;
                    }

                }
                else if (IsActiveTabDocInAnomalia)
                {
                    //SE HO SELEZIONATO UN SOLO DOCUMENTO ALLORA ABILITO IL TASTO DI MODIFICA E MOSTRO IL TASTO DI GESTIONE
                    if (ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 1)
                    {
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //ALTRIMENTI SE HO SELZIONATO PIU' DI UN DOCUMENTO ALLORA DISABILITO IL TASTO DI MODIFICA
                    if (ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) > 1)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //SE NON HO SELEZIONATO NESSUN DOCUMENTO, ALLORA DISABILITO L'INTER TOP ACTIVITY


                    if (ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 0)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        return;
                    }
                }
                else if (IsActiveTabDocInErrore)
                {

                    //SE HO SELEZIONATO UN SOLO DOCUMENTO ALLORA ABILITO IL TASTO DI MODIFICA E MOSTRO IL TASTO DI GESTIONE
                    if (ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 1)
                    {
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //ALTRIMENTI SE HO SELZIONATO PIU' DI UN DOCUMENTO ALLORA DISABILITO IL TASTO DI MODIFICA
                    if (ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) > 1)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //SE NON HO SELEZIONATO NESSUN DOCUMENTO, ALLORA DISABILITO L'INTER TOP ACTIVITY
                    if (ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 0)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        return;
                    }
                }
                else if (IsActiveTabDocDefinitivi)
                {

                    //SE HO SELEZIONATO UN SOLO DOCUMENTO ALLORA ABILITO IL TASTO DI MODIFICA E MOSTRO IL TASTO DI GESTIONE
                    if (ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 1)
                    {
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //ALTRIMENTI SE HO SELEZIONATO PIU' DI UN DOCUMENTO ALLORA DISABILITO IL TASTO DI MODIFICA
                    if (ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) > 1)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //SE NON HO SELEZIONATO NESSUN DOCUMENTO, ALLORA DISABILITO L'INTER TOP ACTIVITY
                    if (ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 0)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        return;
                    }
                }
                else if (IsActiveTabDocNonInoltrati)
                {

                    //SE HO SELEZIONATO UN SOLO DOCUMENTO ALLORA ABILITO IL TASTO DI MODIFICA E MOSTRO IL TASTO DI GESTIONE
                    if (ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 1)
                    {
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //ALTRIMENTI SE HO SELEZIONATO PIU' DI UN DOCUMENTO ALLORA DISABILITO IL TASTO DI MODIFICA
                    if (ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) > 1)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                    }

                    //SE NON HO SELEZIONATO NESSUN DOCUMENTO, ALLORA DISABILITO L'INTER TOP ACTIVITY
                    if (ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati.Count(i => i.IsRowChecked == true) == 0)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        return;
                    }
                }
                else
                {
                    // This runs only when no tab flag is set, which cannot happen after a load
                    // because Tutti is always activated. Here the handler disables the management
                    // button instead of changing any visibility.
                    IsBottoneGestioneEnabled = false;
                }
                #endregion

            });
        }
        /// <summary>
        /// Removes the subscription, disposes the five child lists and drops the command and list
        /// references. The order of the first calls matters because two properties share the Tutti
        /// field.
        /// </summary>
        public void Dispose()
        {
            // The message name must be built exactly as it is in the constructor, or the
            // subscription stays registered and keeps this instance reachable.
            MessagingCenter.Unsubscribe<string>(this, string.Format("MultiSelezioneAttivo{0}", _functionId));
            // Because this property shares the Tutti field, disposing it and setting it to null
            // here leaves ListaDocumentiNonInoltratiTutti null. The null-conditional call further
            // down then skips it, so the Tutti list is disposed only once.
            ListaDocumentiNonInoltrati?.Dispose();
            ListaDocumentiNonInoltrati = null;
            ListaDocumentiNonInoltratiProvvisori?.Dispose();
            ListaDocumentiNonInoltratiProvvisori = null;
            ListaDocumentiNonInoltratiInAnomalia?.Dispose();
            ListaDocumentiNonInoltratiInAnomalia = null;
            ListaDocumentiNonInoltratiInErrore?.Dispose();
            ListaDocumentiNonInoltratiInErrore = null;
            ListaDocumentiNonInoltratiDefinitivi?.Dispose();
            ListaDocumentiNonInoltratiDefinitivi = null;
            // At this point the shared field is already null, so nothing is disposed here, and the
            // setter only raises another change notification.
            ListaDocumentiNonInoltratiTutti?.Dispose();
            ListaDocumentiNonInoltratiTutti = null;
            testataOrdine = null;
            // Setting the commands to null drops their lambdas, which hold references to this
            // instance and its children.
            ShowListaDocumentiProvvisori = null;
            ShowListaDocumentiInAnomalia = null;
            ShowListaDocumentiInErrore = null;
            ShowListaDocumentiDefinitivi = null;
            ShowListaDocumentiNonInoltrati = null;
            OpenPopUpGestione = null;
            ModificaCommand = null;
            SearchFilterCommand = null;
            ClearFilterCommand = null;
            // The shared list is emptied before the reference is dropped. This clears its contents
            // for any other code still holding a reference to it.
            if (listaTestate != null)
            {
                listaTestate.Clear();
                listaTestate = null;
            }
        }

    }
}

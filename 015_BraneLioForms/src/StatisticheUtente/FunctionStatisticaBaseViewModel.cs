/*
 * Holds the shared screen state for the statistics views: four tab flags, the toggle state of the
 * link and settings panels, and the period the four statistic lists show. The derived view model
 * supplies the four lists, the filter panel and most of the tab switching, while this base class
 * finds the active list from the tab flags and keeps the flags bound to it current. The period
 * moves in one direction: SetParametriFiltro sends the filter values to every list and then calls
 * SetPeriodoSelezionato. SetPeriodoSelezionato passes the year and month indexes to each list and
 * to the abstract SetPeriodoDatiMensili, and then rebuilds the period label. Dispose releases the
 * message subscription and the filter panel, so none of the filter or period methods may run after
 * it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm.ImpostazioniAgenti;
using BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente
{
    /// <summary>
    /// Tab state shared by the sales, paid and ordered statistics screens: four tabs (agents,
    /// customers, groupings, items) with their labels, styles and flags, the link and settings
    /// panels, the filter panel and the period shown.
    /// </summary>
    public abstract class FunctionStatisticaBaseViewModel : FunctionViewModelBase
    {
        /// <summary>
        /// Read once from the agent cache of the current environment when the object is built, and
        /// never reloaded here, so later changes to the cache are not seen by this instance.
        /// </summary>
        protected readonly List<Agente> agentiSelezionati;
        private readonly bool _isUtenteMultiAgente;
        /// <summary>
        /// Year offset back from the current calendar year: 0 is this year, 1 last year, 2 the year
        /// before.
        /// </summary>
        private int _indiceAnnoSelezionato;
        /// <summary>
        /// Zero-based month (0 is the first month). Any negative value means the whole span from
        /// _indiceMeseInizio to _indiceMeseFine, and -1 is the starting value.
        /// </summary>
        private int _indiceMeseSelezionato = -1;
        /// <summary>
        /// One-based month numbers, unlike _indiceMeseSelezionato. The defaults 1 and 12 cover the
        /// whole year until SetParametriFiltro replaces them with the months from the filter dates.
        /// </summary>
        private int _indiceMeseInizio = 1;
        private int _indiceMeseFine = 12;

        protected FunctionStatisticaBaseViewModel(NodoListaFieldGUI.TipoCategoria tipoCategoria)
        {
            agentiSelezionati = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
            _isUtenteMultiAgente = GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);
            // Read from the environment parameters once, at construction time, so changing the
            // parameter later does not affect a screen that is already open.
            IsAbilitatoTerzoAnno = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataStatisticheVendutoXTreAnni;

            // The first four constructor arguments are null for all three link panels. Each panel
            // differs only in its link type, and all three share the category passed in by the
            // derived class and this screen's FunctionId.
            PannelloCollegamentiAgente = new PannelloCollegamentiAgenteViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Agente, tipoCategoria, NodoListaFieldGUI.TipoCategoriaDocumenti.Empty, false, FunctionId);
            PannelloCollegamentiCliente = new PannelloCollegamentiClienteViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Cliente, tipoCategoria, NodoListaFieldGUI.TipoCategoriaDocumenti.Empty, false, FunctionId);
            PannelloCollegamentiArticolo = new PannelloCollegamentiArticoloViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.Articolo, tipoCategoria, NodoListaFieldGUI.TipoCategoriaDocumenti.Empty, false, FunctionId);

            ShowTabAgentiCommand = new Command(ShowTabAgenti);
            ShowTabClientiCommand = new Command(ShowTabClienti);
            ShowTabRaggruppamentiCommand = new Command(ShowTabRaggruppamenti);
            ShowTabArticoliCommand = new Command(ShowTabArticoli);
            ContentToFullScreenCommand = new Command(ContentToFullScreen);
            SetRaggruppamentiCommand = new Command(SetRaggruppamenti);
            // Resetting the selection changes HasItemSelezionato or IsActiveSelectedAll on the
            // active list, so the reset icon's visibility is raised again by hand. When no tab is
            // active the command does nothing except raise that property.
            ResetSelezioneCommand = new Command(() => { ListaAttiva?.ResetSelezione(); RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile)); });
            SetVisibilitaFiltroCommand = new Command(SetVisibilitaFiltro);
            CollegamentiOpenCommand = new Command(ShowPanelCollegamenti);
            ImpostazioniOpenCommand = new Command(ShowPanelImpostazioni);
            ImpostazioniAgentiCommand = new Command(() => PopUpManager.OpenPopUp(new ImpostazioniAgentiPopUpViewModel(1000, 700)));
        }

        #region Liste
        protected abstract IListaStatistica ListaAgentiBase { get; }
        protected abstract IListaStatistica ListaClientiBase { get; }
        protected abstract IListaStatistica ListaRaggruppataBase { get; }
        protected abstract IListaStatistica ListaArticoliBase { get; }

        /// <summary>
        /// Builds a new array on every read. An entry is null when the derived class has not
        /// created that list yet, which is why every loop over it uses ?. on each element.
        /// </summary>
        private IEnumerable<IListaStatistica> Liste => new[] { ListaAgentiBase, ListaClientiBase, ListaRaggruppataBase, ListaArticoliBase };

        /// <summary>
        /// Tests the tabs in a fixed order (agents, customers, groupings, items) and returns the
        /// list of the first tab whose flag is set. If two flags are set at once the earlier tab
        /// wins, and if none is set the result is null. Every property below that depends on it
        /// checks for null.
        /// </summary>
        private IListaStatistica ListaAttiva =>
            IsActiveTabAgenti ? ListaAgentiBase : IsActiveTabClienti ? ListaClientiBase : IsActiveTabRaggruppamenti ? ListaRaggruppataBase : IsActiveTabArticoli ? ListaArticoliBase : null;

        public PannelloParametriFiltroViewModel PannelloParametriFiltro { get; protected set; }
        #endregion

        #region Stato
        private bool _isGestioneFullScreen, _isGestioneRaggruppamenti, _isToggledRaggruppamenti;
        public bool IsAbilitatoTerzoAnno { get; private set; }
        public bool IsEnabledImpostazioni => _isUtenteMultiAgente;
        /// <summary>
        /// IsEnabledRaggruppamentoArticoli is computed from this flag and has no setter of its own,
        /// so this setter has to raise it as well.
        /// </summary>
        public bool IsGestioneFullScreen { get => _isGestioneFullScreen; set { _isGestioneFullScreen = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(IsEnabledRaggruppamentoArticoli)); } }
        public bool IsGestioneRaggruppamenti { get => _isGestioneRaggruppamenti; set { _isGestioneRaggruppamenti = value; RaisePropertyChanged(); } }
        public bool IsToggledRaggruppamenti { get => _isToggledRaggruppamenti; set { _isToggledRaggruppamenti = value; RaisePropertyChanged(); } }
        public bool IsEnabledRaggruppamentoArticoli => IsGestioneFullScreen;
        public string LabelSwitchRaggruppamento => TranslateHelper.GetLabel("FunctionVendutoAgente.Raggruppamenti");

        public bool IsIconaResetSelezioneVisibile => ListaAttiva != null && (ListaAttiva.HasItemSelezionato || ListaAttiva.IsActiveSelectedAll);
        /// <summary>
        /// False on the groupings tab, so the filter icon is hidden there even though that list
        /// exists.
        /// </summary>
        public bool IsIconaFiltroVisibile => ListaAttiva != null && ListaAttiva != ListaRaggruppataBase;
        public bool IsVisibleDettaglioRiga => ListaAttiva != null && ListaAttiva.HasItemSelezionato;
        public bool IsVisibleSfontoFiltro => ListaAttiva != null && ListaAttiva.IsVisibileFiltro;
        #endregion

        #region Tabs
        private bool _isActiveTabAgenti, _isActiveTabClienti, _isActiveTabRaggruppamenti, _isActiveTabArticoli;
        private bool _isVisibleTabAgenti, _isVisibleTabClienti, _isVisibleTabRaggruppamenti, _isVisibleTabArticoli;
        private bool _isAlertTabAgenti, _isAlertTabClienti, _isAlertTabRaggruppamenti, _isAlertTabArticoli;
        /// <summary>
        /// Plain bindable text and style names that the derived screens fill in for each tab. The
        /// base class does not read them, and there is no Style1.
        /// </summary>
        private string _tabAgenti_Label1, _tabAgenti_Label2, _tabAgenti_Label3, _tabAgenti_Style2, _tabAgenti_Style3;
        private string _tabClienti_Label1, _tabClienti_Label2, _tabClienti_Label3, _tabClienti_Style2, _tabClienti_Style3;
        private string _tabRaggruppamenti_Label1, _tabRaggruppamenti_Label2, _tabRaggruppamenti_Label3, _tabRaggruppamenti_Style2, _tabRaggruppamenti_Style3;
        private string _tabArticoli_Label1, _tabArticoli_Label2, _tabArticoli_Label3, _tabArticoli_Style2, _tabArticoli_Style3;

        public bool IsActiveTabAgenti { get => _isActiveTabAgenti; set { _isActiveTabAgenti = value; RaiseTab(); } }
        public bool IsActiveTabClienti { get => _isActiveTabClienti; set { _isActiveTabClienti = value; RaiseTab(); } }
        public bool IsActiveTabRaggruppamenti { get => _isActiveTabRaggruppamenti; set { _isActiveTabRaggruppamenti = value; RaiseTab(); } }
        public bool IsActiveTabArticoli { get => _isActiveTabArticoli; set { _isActiveTabArticoli = value; RaiseTab(); } }
        public bool IsVisibleTabAgenti { get => _isVisibleTabAgenti; set { _isVisibleTabAgenti = value; RaisePropertyChanged(); } }
        public bool IsVisibleTabClienti { get => _isVisibleTabClienti; set { _isVisibleTabClienti = value; RaisePropertyChanged(); } }
        public bool IsVisibleTabRaggruppamenti { get => _isVisibleTabRaggruppamenti; set { _isVisibleTabRaggruppamenti = value; RaisePropertyChanged(); } }
        public bool IsVisibleTabArticoli { get => _isVisibleTabArticoli; set { _isVisibleTabArticoli = value; RaisePropertyChanged(); } }
        public bool IsAlertTabAgenti { get => _isAlertTabAgenti; set { _isAlertTabAgenti = value; RaisePropertyChanged(); } }
        public bool IsAlertTabClienti { get => _isAlertTabClienti; set { _isAlertTabClienti = value; RaisePropertyChanged(); } }
        public bool IsAlertTabRaggruppamenti { get => _isAlertTabRaggruppamenti; set { _isAlertTabRaggruppamenti = value; RaisePropertyChanged(); } }
        public bool IsAlertTabArticoli { get => _isAlertTabArticoli; set { _isAlertTabArticoli = value; RaisePropertyChanged(); } }
        public string TabAgenti_Label1 { get => _tabAgenti_Label1; set { _tabAgenti_Label1 = value; RaisePropertyChanged(); } }
        public string TabAgenti_Label2 { get => _tabAgenti_Label2; set { _tabAgenti_Label2 = value; RaisePropertyChanged(); } }
        public string TabAgenti_Label3 { get => _tabAgenti_Label3; set { _tabAgenti_Label3 = value; RaisePropertyChanged(); } }
        public string TabAgenti_Style2 { get => _tabAgenti_Style2; set { _tabAgenti_Style2 = value; RaisePropertyChanged(); } }
        public string TabAgenti_Style3 { get => _tabAgenti_Style3; set { _tabAgenti_Style3 = value; RaisePropertyChanged(); } }
        public string TabClienti_Label1 { get => _tabClienti_Label1; set { _tabClienti_Label1 = value; RaisePropertyChanged(); } }
        public string TabClienti_Label2 { get => _tabClienti_Label2; set { _tabClienti_Label2 = value; RaisePropertyChanged(); } }
        public string TabClienti_Label3 { get => _tabClienti_Label3; set { _tabClienti_Label3 = value; RaisePropertyChanged(); } }
        public string TabClienti_Style2 { get => _tabClienti_Style2; set { _tabClienti_Style2 = value; RaisePropertyChanged(); } }
        public string TabClienti_Style3 { get => _tabClienti_Style3; set { _tabClienti_Style3 = value; RaisePropertyChanged(); } }
        public string TabRaggruppamenti_Label1 { get => _tabRaggruppamenti_Label1; set { _tabRaggruppamenti_Label1 = value; RaisePropertyChanged(); } }
        public string TabRaggruppamenti_Label2 { get => _tabRaggruppamenti_Label2; set { _tabRaggruppamenti_Label2 = value; RaisePropertyChanged(); } }
        public string TabRaggruppamenti_Label3 { get => _tabRaggruppamenti_Label3; set { _tabRaggruppamenti_Label3 = value; RaisePropertyChanged(); } }
        public string TabRaggruppamenti_Style2 { get => _tabRaggruppamenti_Style2; set { _tabRaggruppamenti_Style2 = value; RaisePropertyChanged(); } }
        public string TabRaggruppamenti_Style3 { get => _tabRaggruppamenti_Style3; set { _tabRaggruppamenti_Style3 = value; RaisePropertyChanged(); } }
        public string TabArticoli_Label1 { get => _tabArticoli_Label1; set { _tabArticoli_Label1 = value; RaisePropertyChanged(); } }
        public string TabArticoli_Label2 { get => _tabArticoli_Label2; set { _tabArticoli_Label2 = value; RaisePropertyChanged(); } }
        public string TabArticoli_Label3 { get => _tabArticoli_Label3; set { _tabArticoli_Label3 = value; RaisePropertyChanged(); } }
        public string TabArticoli_Style2 { get => _tabArticoli_Style2; set { _tabArticoli_Style2 = value; RaisePropertyChanged(); } }
        public string TabArticoli_Style3 { get => _tabArticoli_Style3; set { _tabArticoli_Style3 = value; RaisePropertyChanged(); } }

        /// <summary>
        /// CallerMemberName fills in the name of the tab property being set. Changing any tab flag
        /// can change ListaAttiva, so the four properties computed from it are raised every time as
        /// well.
        /// </summary>
        private void RaiseTab([System.Runtime.CompilerServices.CallerMemberName] string nome = null)
        {
            RaisePropertyChanged(nome);
            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
            RaisePropertyChanged(nameof(IsIconaFiltroVisibile));
            RaisePropertyChanged(nameof(IsVisibleDettaglioRiga));
            RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
        }

        public Command ShowTabAgentiCommand { get; private set; }
        public Command ShowTabClientiCommand { get; private set; }
        public Command ShowTabRaggruppamentiCommand { get; private set; }
        public Command ShowTabArticoliCommand { get; private set; }
        public Command ContentToFullScreenCommand { get; private set; }
        public Command SetRaggruppamentiCommand { get; private set; }
        public Command ResetSelezioneCommand { get; private set; }
        public Command SetVisibilitaFiltroCommand { get; private set; }
        /// <summary>
        /// Not created in the constructor. It stays null until a derived class assigns it.
        /// </summary>
        public Command ShowDettaglioRigaCommand { get; protected set; }

        /// <summary>
        /// Does nothing if the agents tab is already active. Otherwise it sets the agents flag
        /// before clearing the others, and while both are briefly set ListaAttiva still resolves to
        /// agents because agents is tested first. IsActiveCollegamenti becomes true only when the
        /// agents list exists and has a selected item.
        /// </summary>
        protected virtual void ShowTabAgenti()
        {
            if (!IsActiveTabAgenti)
            {
                IsActiveTabAgenti = true;
                IsActiveTabClienti = false;
                IsActiveTabRaggruppamenti = false;
                IsActiveTabArticoli = false;
                IsActiveCollegamenti = ListaAgentiBase?.HasItemSelezionato == true;
            }
        }

        /// <summary>
        /// These hooks are empty here, so the matching commands do nothing unless a derived class
        /// overrides them.
        /// </summary>
        protected virtual void ShowTabClienti() { }
        protected virtual void ShowTabRaggruppamenti() { }
        protected virtual void ShowTabArticoli() { }
        protected virtual void ContentToFullScreen() { }
        protected virtual void SetRaggruppamenti() { }

        /// <summary>
        /// Toggles the filter on the active list only. The other lists keep their own
        /// IsVisibileFiltro value, so switching tabs shows each list's own state through
        /// IsVisibleSfontoFiltro.
        /// </summary>
        private void SetVisibilitaFiltro()
        {
            if (ListaAttiva == null) return;
            ListaAttiva.IsVisibileFiltro = !ListaAttiva.IsVisibileFiltro;
            RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
        }
        #endregion

        #region Periodo e filtro
        private string _labelPeriodoSelezionato;
        public string LabelPeriodoSelezionato { get => _labelPeriodoSelezionato; set { _labelPeriodoSelezionato = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Year index 0 is the current year, 1 the previous, 2 the third; month index -1 is the whole
        /// span from the first to the last month of the filter.
        /// </summary>
        protected void SetPeriodoSelezionato(int indiceAnno, int indiceMese)
        {
            // The fields are stored first because SetLabelPeriodoSelezionato reads them, not the
            // arguments. Each list, and then the derived monthly data, receive the same four
            // values, including the span currently stored.
            _indiceAnnoSelezionato = indiceAnno;
            _indiceMeseSelezionato = indiceMese;
            foreach (var lista in Liste)
                lista?.SetPeriodo(indiceAnno, indiceMese, _indiceMeseInizio, _indiceMeseFine);
            SetPeriodoDatiMensili(indiceAnno, indiceMese, _indiceMeseInizio, _indiceMeseFine);
            SetLabelPeriodoSelezionato();
        }

        protected abstract void SetPeriodoDatiMensili(int indiceAnno, int indiceMese, int indiceMeseInizio, int indiceMeseFine);

        /// <summary>
        /// The year is the current year minus the offset. A month index of 0 or more picks month
        /// index+1, so an index of 2 gives the name of month 3. A negative index shows the span, so
        /// the defaults give the names of months 1 and 12 followed by the year. Month names come
        /// from the current culture.
        /// </summary>
        protected void SetLabelPeriodoSelezionato()
        {
            int anno = DateTime.Now.Year - _indiceAnnoSelezionato;
            var mesi = CultureInfo.CurrentCulture.DateTimeFormat;
            LabelPeriodoSelezionato = _indiceMeseSelezionato >= 0
                ? $"{mesi.GetMonthName(_indiceMeseSelezionato + 1)} {anno}"
                : $"{mesi.GetMonthName(_indiceMeseInizio)} - {mesi.GetMonthName(_indiceMeseFine)} {anno}";
        }

        /// <summary>
        /// Passes the filter panel's values to every list and starts again from the filter's period.
        /// </summary>
        protected void SetParametriFiltro()
        {
            var cliente = PannelloParametriFiltro.ParametriFiltroCliente;
            var articolo = PannelloParametriFiltro.ParametriFiltroArticolo;
            var parametri = new ParametriListaStatistica
            {
                CodiceCliente = cliente.Cliente?.CodiceInterno,
                CodiceIndirizzo = cliente.Indirizzo?.Codice,
                CodiceNazione = cliente.Nazione?.Codice,
                CodiceRegione = cliente.Regione?.Codice,
                CodiceProvincia = cliente.Provincia?.Codice,
                CodiceZona = cliente.Zona?.Codice,
                CodiceCategoriaStatistica = cliente.CategoriaStatistica?.Codice,
                CodiceCategoriaAttivita = cliente.CategoriaAttivita?.Codice,
                IsVisualizzaIndirizzo = cliente.IsToggledVisualizzaIndirizzo,
                IsDataConsegna = cliente.IsToggledDataRegistrazione,
                CodiceArticolo = articolo.Articolo?.CodiceInterno,
                CodiceMarca = articolo.MarcaArticolo?.Codice,
                CodiceTipoTipologia = articolo.TipoTipologia?.Codice,
                CodiceTipologia = articolo.Tipologia?.Codice,
                CodiceGruppo = articolo.GruppoArticolo?.Codice,
                CodiceStato = articolo.StatoArticolo?.Codice,
                IsUMAlternativa = articolo.IsToggledVisualizzaUMAlternativa,
            };
            // Every list receives the new parameters before SetPeriodoSelezionato below calls
            // SetPeriodo on them, so the reload uses the new filter.
            foreach (var lista in Liste)
                lista?.SetParametriDiLancio(parametri);
            // Only the month is kept from each filter date; the year is dropped. For example, a
            // filter running from the 15th of month 3 to the 10th of month 9 becomes the span from
            // month 3 to month 9 of the year chosen by the offset.
            _indiceMeseInizio = cliente.DataInzioPeriodo.Month;
            _indiceMeseFine = cliente.DataFinePeriodo.Month;
            // The filter panel's tab position is used as the year offset, and -1 selects the whole
            // span.
            SetPeriodoSelezionato(PannelloParametriFiltro.PositionTabVendutoMargine, -1);
        }
        #endregion

        #region Pannelli
        /// <summary>
        /// Opening the links panel closes the settings panel, and the reverse is also true. The
        /// three per-tab link flags follow the links panel and the active tab.
        /// </summary>
        private bool _isActiveCollegamenti, _isVisibilePannelloCollegamenti, _isVisibilePannelloImpostazioni;
        private bool _isVisibilePannelloCollegamentiAgenti, _isVisibilePannelloCollegamentiClienti, _isVisibilePannelloCollegamentiArticoli;

        public PannelloCollegamentiAgenteViewModel PannelloCollegamentiAgente { get; private set; }
        public PannelloCollegamentiClienteViewModel PannelloCollegamentiCliente { get; private set; }
        public PannelloCollegamentiArticoloViewModel PannelloCollegamentiArticolo { get; private set; }

        public Command CollegamentiOpenCommand { get; private set; }
        public Command ImpostazioniOpenCommand { get; private set; }
        public Command ImpostazioniAgentiCommand { get; private set; }

        public bool IsActiveCollegamenti { get => _isActiveCollegamenti; set { _isActiveCollegamenti = value; RaisePropertyChanged(); } }
        public bool IsVisibilePannelloCollegamenti { get => _isVisibilePannelloCollegamenti; set { _isVisibilePannelloCollegamenti = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(LabelCollegamenti)); } }
        public bool IsVisibilePannelloImpostazioni { get => _isVisibilePannelloImpostazioni; set { _isVisibilePannelloImpostazioni = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(LabelImpostazioni)); } }
        public bool IsVisibilePannelloCollegamentiAgenti { get => _isVisibilePannelloCollegamentiAgenti; set { _isVisibilePannelloCollegamentiAgenti = value; RaisePropertyChanged(); } }
        public bool IsVisibilePannelloCollegamentiClienti { get => _isVisibilePannelloCollegamentiClienti; set { _isVisibilePannelloCollegamentiClienti = value; RaisePropertyChanged(); } }
        public bool IsVisibilePannelloCollegamentiArticoli { get => _isVisibilePannelloCollegamentiArticoli; set { _isVisibilePannelloCollegamentiArticoli = value; RaisePropertyChanged(); } }

        /// <summary>
        /// The resource key changes with the open or closed state, which is why the panel setters
        /// raise these labels.
        /// </summary>
        public string LabelCollegamenti => TranslateHelper.GetLabel(IsVisibilePannelloCollegamenti ? "FunctionStatoClienteBase.Collegamenti>" : "FunctionStatoClienteBase.<Collegamenti");
        public string LabelImpostazioni => TranslateHelper.GetLabel(IsVisibilePannelloImpostazioni ? "FunctionStatoClienteBase.<Impostazioni" : "FunctionStatoClienteBase.Impostazioni>");

        /// <summary>
        /// Toggles the links panel and shows only the child panel for the active tab. The groupings
        /// tab has no link panel, so on that tab all three child flags stay false even when the
        /// panel is open.
        /// </summary>
        private void ShowPanelCollegamenti()
        {
            IsVisibilePannelloCollegamenti = !IsVisibilePannelloCollegamenti;
            if (IsVisibilePannelloCollegamenti)
                IsVisibilePannelloImpostazioni = false;
            IsVisibilePannelloCollegamentiAgenti = IsVisibilePannelloCollegamenti && IsActiveTabAgenti;
            IsVisibilePannelloCollegamentiClienti = IsVisibilePannelloCollegamenti && IsActiveTabClienti;
            IsVisibilePannelloCollegamentiArticoli = IsVisibilePannelloCollegamenti && IsActiveTabArticoli;
        }

        /// <summary>
        /// All three link child panels are hidden whether the settings panel is opening or closing,
        /// so closing settings never brings the links panel back.
        /// </summary>
        private void ShowPanelImpostazioni()
        {
            IsVisibilePannelloImpostazioni = !IsVisibilePannelloImpostazioni;
            if (IsVisibilePannelloImpostazioni)
                IsVisibilePannelloCollegamenti = false;
            IsVisibilePannelloCollegamentiAgenti = false;
            IsVisibilePannelloCollegamentiClienti = false;
            IsVisibilePannelloCollegamentiArticoli = false;
        }

        /// <summary>
        /// Sets every panel flag to false. Each setter still raises its own change notification.
        /// </summary>
        protected void CloseAllPanels()
        {
            IsVisibilePannelloCollegamenti = false;
            IsVisibilePannelloImpostazioni = false;
            IsVisibilePannelloCollegamentiAgenti = false;
            IsVisibilePannelloCollegamentiClienti = false;
            IsVisibilePannelloCollegamentiArticoli = false;
        }
        #endregion

        public override void Dispose()
        {
            // The message name includes FunctionId, so only this screen's subscription is removed.
            // A subscription must use exactly the same name to be released here.
            MessagingCenter.Unsubscribe<string>(this, $"LaunchNewPeriodoDatiMensili_{FunctionId}");
            PannelloParametriFiltro?.Dispose();
            // Set to null after it is disposed, so SetParametriFiltro must not be called after
            // Dispose.
            PannelloParametriFiltro = null;
            base.Dispose();
        }
    }
}

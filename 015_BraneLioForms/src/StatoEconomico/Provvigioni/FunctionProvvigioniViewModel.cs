/*
 * Drives a four-level commission drill-down (agents, customers, invoices, invoice articles) over
 * one set of raw commission rows fetched by a filtered search. The search stores the rows in
 * _provvigioniGrezzeCollection and loads the top list: agents for multi-agent users, customers
 * otherwise. Switching to a deeper tab rebuilds that tab's list from the same rows, filtered by
 * the selection above it, and only when that selection differs from the one the list was built
 * for. Each list's PropertyChanged feeds a SetRiferimento*Selezionato method, which rewrites the
 * header texts and styles, shows or hides the deeper tabs and pushes the chosen entity into the
 * links panels. The ShowTab methods set exactly one IsActiveProvvigione* flag to true, and the
 * links and settings side panels are toggled so that opening one closes the other.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;
using BraneLio.Forms.StatoEconomico.PannelloFiltro;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms.StatoEconomico.Provvigioni
{
    /// <summary>
    /// Owns the four list view models and the four links-panel view models it creates in its
    /// constructor. Every command it exposes routes back to a private or protected method of this
    /// class.
    /// </summary>
    public class FunctionProvvigioniViewModel : UtilityMvvm.FunctionViewModelBase, IDisposable
    {
        #region Attributi e proprietà

        /// <summary>
        /// Read once in the constructor. It decides which list is the top level (agents when true,
        /// customers when false) and whether switching to the customer tab rebuilds that list from
        /// the agent selection.
        /// </summary>
        private readonly bool _isUtenteMultiAgente;
        /// <summary>
        /// Cached agent list read in the constructor before the first search, because every
        /// GetProvvigioni call passes it as its last argument. Dispose empties and releases it.
        /// </summary>
        private System.Collections.Generic.List<Login.BraneLio.Entity.Agente> _agentiSelezionati = null;
        /// <summary>
        /// Raw rows of the last search or clear. All four lists are built from this one collection,
        /// so replacing it changes the data behind every tab. It stays null until the first search
        /// gets past its delay.
        /// </summary>
        private System.Collections.Generic.List<Login.BraneLio.Entity.RigaProvvigione> _provvigioniGrezzeCollection = null;
        /// <summary>
        /// Agent code the invoice list was last built for.
        /// </summary>
        private string _riferimentoAgenteDocumento = null;

        #endregion

        #region Impostazioni Funzione

        /// <summary>
        /// Set by its initializer with the same call used for _isUtenteMultiAgente. Nothing in this
        /// class assigns it afterwards, and it raises no change notification.
        /// </summary>
        public bool IsEnabledImpostazioni { get; private set; } = Login.BraneLio.BLL.GestioneSoggetto.IsMultiAgenteXUtente(Login.BraneLio.Ambiente.ambienteCorrente);

        #endregion

        #region Costruttore

        /// <summary>
        /// Order matters here. The list handlers are attached before the first search so that its
        /// loads reach the SetRiferimento methods, and the agent cache and multi-agent flag are
        /// read before PannelloImpostazioni_Search uses them. Because that search is async void,
        /// the call returns at its first await. The commands below are therefore assigned before
        /// the data load finishes.
        /// </summary>
        public FunctionProvvigioniViewModel() : base()
        {
            #region Inizializzazione ListaProvvigioniViewModel

            // Each list is subscribed right after it is created. The handlers react only to
            // ItemSelezionato, plus IsActiveSelectedAll for the agent and customer lists.
            this.ProvvigioniAgente = new ListaProvvigioniAgentiViewModel();
            this.ProvvigioniAgente.PropertyChanged += ProvvigioniAgente_PropertyChanged;

            this.ProvvigioniCliente = new ListaProvvigioniClientiViewModel();
            this.ProvvigioniCliente.PropertyChanged += ProvvigioniCliente_PropertyChanged;

            this.ProvvigioniDocumento = new ListaProvvigioniDocumentiViewModel();
            this.ProvvigioniDocumento.PropertyChanged += ProvvigioniDocumento_PropertyChanged;

            this.ProvvigioniArticolo = new ListaProvvigioniArticoliViewModel();
            this.ProvvigioniArticolo.PropertyChanged += ProvvigioniArticolo_PropertyChanged;

            #endregion

            #region Inizializzazione PannelloCollegamenti

            // The links panels start with null entities and this function's id. The SetRiferimento
            // methods later assign Agente, Cliente, Documento and Articolo as the user drills
            // down.
            this.PannelloCollegamentiAgente = new UtilityMvvm.Collegamenti.PannelloCollegamentiAgenteViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.AGENTE, NodoListaFieldGUI.TipoCategoria.NORMALE, 0, false, this.FunctionId);
            this.PannelloCollegamentiCliente = new UtilityMvvm.Collegamenti.PannelloCollegamentiClienteViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.CLIENTE, NodoListaFieldGUI.TipoCategoria.NORMALE, 0, false, this.FunctionId);
            this.PannelloCollegamentiArticolo = new UtilityMvvm.Collegamenti.PannelloCollegamentiArticoloViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.ARTICOLO, NodoListaFieldGUI.TipoCategoria.NORMALE, 0, false, this.FunctionId);
            this.PannelloCollegamentiDocumento = new PannelloCollegamentiDocumentoViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.DOCUMENTO, NodoListaFieldGUI.TipoCategoria.NORMALE, 0, false, this.FunctionId);

            #endregion

            #region Inizializzazione PannelloParametriFiltro

            // The filter panel's search command runs PannelloImpostazioni_Search and its close
            // command runs CloseAllPanels, so both act on this view model's state.
            this.PannelloParametriFiltro = new PannelloParametriFiltroViewModel(false, false, true, false, false)
            {
                CercaCommand = new Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Command(CloseAllPanels)
            };

            // Must be loaded before the search below, which passes it to GetProvvigioni.
            this._agentiSelezionati = Login.BraneLio.BLL.GestioneUtility.GetListaAgentiSelezionatiCache(Login.BraneLio.Ambiente.ambienteCorrente);

            #endregion

            this._isUtenteMultiAgente = Login.BraneLio.BLL.GestioneSoggetto.IsMultiAgenteXUtente(Login.BraneLio.Ambiente.ambienteCorrente);

            // Picks the starting tab and makes it visible. Setting the flag here also makes the
            // ShowTab call inside the search return at once, because each ShowTab method acts only
            // when its tab is not already active.
            if (this._isUtenteMultiAgente)
            {
                this.IsActiveProvvigioneAgente = true;
                this.IsVisibileTabAgente = true;
            }
            else
            {
                this.IsActiveProvvigioneCliente = true;
                this.IsVisibileTabCliente = true;
            }

            // Starts the first load with the filter panel's initial parameters. Only the panel
            // closing, the loading popup and the start of the delay happen before this call
            // returns.
            PannelloImpostazioni_Search();

            this.ShowProvvigioniAgente = new Command(this.ShowTabAgenti);
            this.ShowProvvigioniCliente = new Command(this.ShowTabClienti);
            this.ShowProvvigioniDocumento = new Command(this.ShowTabDocumenti);
            this.ShowProvvigioniArticolo = new Command(this.ShowTabArticoli);
            this.ResetSelezioneCommand = new Command(this.ResetSelezione);

            this.OpenFiltro = new Command(this.SetFiltroOnTabs);

            this.CollegamentiOpen = new Command(this.ShowPanelCollegamenti);
            this.ImpostazioniOpen = new Command(this.ShowPanelImpostazioni);
            this.ImpostazioniCommand = new Command(ShowFunctionSettings);
            // The message name includes FunctionId, so a send addressed to another function
            // instance does not close these panels. The string payload is ignored.
            Xamarin.Forms.MessagingCenter.Subscribe<string>(this, $"CloseSettingsAndLinks{ this.FunctionId}", (msg) =>
            {
                this.CloseAllPanels();
            });
        }

        #endregion

        #region Proprietà TabelleProvvigioniViewModel
        /// <summary>
        /// Tab buttons. Each command switches the active tab through its ShowTab method, which may
        /// rebuild that tab's list.
        /// </summary>
        public Xamarin.Forms.Command ShowProvvigioniAgente { get; private set; }
        public Xamarin.Forms.Command ShowProvvigioniCliente { get; private set; }
        public Xamarin.Forms.Command ShowProvvigioniDocumento { get; private set; }
        public Xamarin.Forms.Command ShowProvvigioniArticolo { get; private set; }
        /// <summary>
        /// Clears the selection of the active tab only. Unlike the other commands, it has a public
        /// setter.
        /// </summary>
        public Xamarin.Forms.Command ResetSelezioneCommand { get; set; }


        /// <summary>
        /// Toggles the filter row of whichever list tab is active.
        /// </summary>
        public Xamarin.Forms.Command OpenFiltro { get; private set; }

        /// <summary>
        /// Each of the four IsActiveProvvigione* setters ignores unchanged values. Each also raises
        /// IsIconaResetSelezioneVisibile, because that computed property reads these flags.
        /// </summary>
        public bool IsActiveProvvigioneAgente
        {
            get { return this._isActiveProvvigioneAgente; }
            set
            {
                if (this._isActiveProvvigioneAgente != value)
                {
                    this._isActiveProvvigioneAgente = value; this.RaisePropertyChanged("IsActiveProvvigioneAgente"); this.RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                }
            }
        }
        private bool _isActiveProvvigioneAgente;


        /// <summary>
        /// Same pattern as the agent flag. It is true while the customer tab is shown.
        /// </summary>
        public bool IsActiveProvvigioneCliente
        {
            get { return this._isActiveProvvigioneCliente; }
            set
            {
                if (this._isActiveProvvigioneCliente != value)
                {
                    this._isActiveProvvigioneCliente = value; this.RaisePropertyChanged("IsActiveProvvigioneCliente"); this.RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                }
            }
        }
        private bool _isActiveProvvigioneCliente;

        /// <summary>
        /// True while the invoice tab is shown.
        /// </summary>
        public bool IsActiveProvvigioneDocumento
        {
            get { return this._isActiveProvvigioneDocumento; }
            set
            {
                if (this._isActiveProvvigioneDocumento != value)
                {
                    this._isActiveProvvigioneDocumento = value; this.RaisePropertyChanged("IsActiveProvvigioneDocumento"); this.RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                }
            }
        }
        private bool _isActiveProvvigioneDocumento;

        /// <summary>
        /// True while the article tab is shown.
        /// </summary>
        public bool IsActiveProvvigioneArticolo
        {
            get { return this._isActiveProvvigioneArticolo; }
            set
            {
                if (this._isActiveProvvigioneArticolo != value)
                {
                    this._isActiveProvvigioneArticolo = value; this.RaisePropertyChanged("IsActiveProvvigioneArticolo"); this.RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                }
            }
        }
        private bool _isActiveProvvigioneArticolo;


        /// <summary>
        /// Computed on each read, with no backing field: true when the active tab has something to
        /// reset. Agents and customers count a selected row or select-all; invoices and articles
        /// count only a selected row. For example, with the customer tab active, select-all on and
        /// no row selected, it returns true. Every change it depends on must raise its name, which
        /// the flag setters and the SetRiferimento methods do.
        /// </summary>
        public bool IsIconaResetSelezioneVisibile
        {
            get
            {
                if (this.IsActiveProvvigioneAgente && ProvvigioniAgente != null && (ProvvigioniAgente.ItemSelezionato != null || ProvvigioniAgente.IsActiveSelectedAll))
                    return true;

                if (this.IsActiveProvvigioneCliente && ProvvigioniCliente != null && (ProvvigioniCliente.ItemSelezionato != null || ProvvigioniCliente.IsActiveSelectedAll))
                    return true;

                if (this.IsActiveProvvigioneDocumento && ProvvigioniDocumento != null && ProvvigioniDocumento.ItemSelezionato != null)
                    return true;

                if (this.IsActiveProvvigioneArticolo && ProvvigioniArticolo != null && ProvvigioniArticolo.ItemSelezionato != null)
                    return true;

                return false;
            }
        }
        #endregion

        #region Metodi TabelleProvvigioniViewModel
        /// <summary>
        /// Switches to the agent tab when it is not already shown. The agent list is never rebuilt
        /// here; only a search or a clear loads it.
        /// </summary>
        private void ShowTabAgenti()
        {
            if (!this.IsActiveProvvigioneAgente)
            {
                this.IsActiveProvvigioneAgente = true;
                this.IsActiveProvvigioneCliente = false;
                this.IsActiveProvvigioneDocumento = false;
                this.IsActiveProvvigioneArticolo = false;

                // Each ShowTab method enables the links button only if the target list already has
                // a selected row.
                this.IsActiveCollegamenti = this.ProvvigioniAgente.ItemSelezionato != null;
            }
        }

        /// <summary>
        /// Switches to the customer tab. For multi-agent users it rebuilds the customer list when
        /// the list's stored agent state differs from the agent tab: either the select-all state or
        /// the selected agent's internal code, which is null when no agent row is selected. For
        /// example, customers built for agent A, then B picked, means a reload for B; picking A
        /// again finds A stored, so the list and its selection stay. Single-agent users keep the
        /// list the search loaded.
        /// </summary>
        private void ShowTabClienti()
        {
            if (!this.IsActiveProvvigioneCliente)
            {
                this.IsActiveProvvigioneAgente = false;
                this.IsActiveProvvigioneCliente = true;
                this.IsActiveProvvigioneDocumento = false;
                this.IsActiveProvvigioneArticolo = false;

                this.IsActiveCollegamenti = this.ProvvigioniCliente.ItemSelezionato != null;

                string codiceInternoAgente = this.ProvvigioniAgente.ItemSelezionato?.RigaProvvigione.CodiceInternoAgente;

                if (this._isUtenteMultiAgente)
                {
                    if (
                            this.ProvvigioniCliente.IsSelectedAllAgenti != this.ProvvigioniAgente.IsActiveSelectedAll ||
                            this.ProvvigioniCliente.RiferimentoAgenteSelezionato != codiceInternoAgente
                         )
                    {
                        // The agent code and select-all flag passed here are what the check above
                        // compares against on the next switch.
                        this.ProvvigioniCliente.LoadProvvigioniCliente(_provvigioniGrezzeCollection, codiceInternoAgente, this.ProvvigioniAgente.IsActiveSelectedAll);
                        // After a rebuild, the customer header, alert, deeper tabs and links
                        // panels are recomputed from whatever selection the rebuilt list now
                        // holds.
                        this.SetRiferimentoClienteSelezionato();
                    }
                }
            }
        }

        /// <summary>
        /// Switches to the invoice tab. Unlike the customer switch, this rebuild check runs for
        /// both single-agent and multi-agent users.
        /// </summary>
        private void ShowTabDocumenti()
        {
            if (!this.IsActiveProvvigioneDocumento)
            {
                this.IsActiveProvvigioneAgente = false;
                this.IsActiveProvvigioneCliente = false;
                this.IsActiveProvvigioneDocumento = true;
                this.IsActiveProvvigioneArticolo = false;

                this.IsActiveCollegamenti = this.ProvvigioniDocumento.ItemSelezionato != null;

                // Null when no agent row is selected, in which case null is passed to the load and
                // stored as the reference.
                string codiceInternoAgente = this.ProvvigioniAgente.ItemSelezionato?.RigaProvvigione.CodiceInternoAgente;

                // The agent code is passed to the load and compared by the check below, together
                // with the customer and the select-all flag.
                string codiceInternoCliente = this.ProvvigioniCliente.ItemSelezionato?.RigaProvvigione.CodiceInternoCliente;


                // The invoice list is rebuilt only when the agent, the customer reference or the
                // customer select-all state differs from the one it was built for.
                if (
                        this.ProvvigioniDocumento.IsSelectedAllClienti != this.ProvvigioniCliente.IsActiveSelectedAll ||
                        this.ProvvigioniDocumento.RiferimentoClienteSelezionato != codiceInternoCliente ||
                        this._riferimentoAgenteDocumento != codiceInternoAgente
                    )
                {
                    // Stored before the load. The check above reads the customer reference from
                    // the invoice list but reads the agent from this field. For example, a list
                    // built for agent A and customer C is rebuilt when only the agent changes to
                    // B, even though C is unchanged.
                    this._riferimentoAgenteDocumento = codiceInternoAgente;
                    this.ProvvigioniDocumento.LoadProvvigioniDocumento(_provvigioniGrezzeCollection, codiceInternoAgente, codiceInternoCliente, this.ProvvigioniCliente.IsActiveSelectedAll);
                    // Refreshes the invoice header, the article tab and the links for whatever
                    // selection the rebuilt list now holds.
                    this.SetRiferimentoDocumentoSelezionato();
                }
            }
        }

        /// <summary>
        /// Switches to the article tab. The article list depends only on the selected invoice: it
        /// is reloaded when the invoice key, as a string, differs from the reference the list
        /// holds. With no invoice selected the key is null, so a list whose reference is also null
        /// is not reloaded.
        /// </summary>
        private void ShowTabArticoli()
        {
            if (!this.IsActiveProvvigioneArticolo)
            {
                this.IsActiveProvvigioneAgente = false;
                this.IsActiveProvvigioneCliente = false;
                this.IsActiveProvvigioneDocumento = false;
                this.IsActiveProvvigioneArticolo = true;

                this.IsActiveCollegamenti = this.ProvvigioniArticolo.ItemSelezionato != null;

                Login.BraneLio.Entity.ChiaveDocumento key = this.ProvvigioniDocumento.ItemSelezionato?.RigaProvvigione.PKFattura;

                if (
                        this.ProvvigioniArticolo.RiferimentoChiaveSelezionata != key?.ToString()
                    )
                {
                    // The agent code comes from the selected invoice row itself, not from the
                    // agent tab, so it follows the invoice even when the agent tab has select-all
                    // on.
                    this.ProvvigioniArticolo.LoadRigheFattura(key, this.ProvvigioniDocumento.ItemSelezionato?.RigaProvvigione.CodiceInternoAgente);
                    this.SetRiferimentoArticoloSelezionato();
                }
            }
        }

        /// <summary>
        /// Clears the selection of the active tab. For agents and customers it also turns
        /// select-all off, so neither way of choosing stays active. The final branch covers the
        /// article tab. Header and deeper-tab updates are left to the PropertyChanged handlers of
        /// the lists.
        /// </summary>
        private void ResetSelezione()
        {
            if (this.IsActiveProvvigioneAgente)
            {
                this.ProvvigioniAgente.ItemSelezionato = null;
                this.ProvvigioniAgente.IsActiveSelectedAll = false;
            }
            else if (this.IsActiveProvvigioneCliente)
            {
                this.ProvvigioniCliente.ItemSelezionato = null;
                this.ProvvigioniCliente.IsActiveSelectedAll = false;
            }
            else if (this.IsActiveProvvigioneDocumento)
            {
                this.ProvvigioniDocumento.ItemSelezionato = null;
            }
            else
            {
                this.ProvvigioniArticolo.ItemSelezionato = null;
            }
        }

        /// <summary>
        /// Toggles the filter row of the active tab's list; the other lists keep their filter
        /// state.
        /// </summary>
        private void SetFiltroOnTabs()
        {
            if (this.IsActiveProvvigioneAgente)
                this.ProvvigioniAgente.IsVisibileFiltro = !this.ProvvigioniAgente.IsVisibileFiltro;

            else if (this.IsActiveProvvigioneCliente)
                this.ProvvigioniCliente.IsVisibileFiltro = !this.ProvvigioniCliente.IsVisibileFiltro;

            else if (this.IsActiveProvvigioneDocumento)
                this.ProvvigioniDocumento.IsVisibileFiltro = !this.ProvvigioniDocumento.IsVisibileFiltro;

            else
                this.ProvvigioniArticolo.IsVisibileFiltro = !this.ProvvigioniArticolo.IsVisibileFiltro;
        }
        #endregion

        #region Proprietà Pannello Collegamenti e Impostazioni
        /// <summary>
        /// Toggles the links side panel through ShowPanelCollegamenti.
        /// </summary>
        public Command CollegamentiOpen { get; private set; }

        /// <summary>
        /// Toggles the settings side panel through ShowPanelImpostazioni.
        /// </summary>
        public Command ImpostazioniOpen { get; private set; }

        /// <summary>
        /// Opens the agent settings popup. This is separate from ImpostazioniOpen, which only
        /// toggles the side panel.
        /// </summary>
        public Command ImpostazioniCommand { get; private set; }
        #endregion

        #region Metodi Pannello Collegamenti e Impostazioni
        /// <summary>
        /// Toggles the links panel. Opening it closes the settings panel and shows the
        /// entity-specific links panel of the active tab; closing it hides all four. For example,
        /// opening it with the invoice tab active leaves only
        /// IsVisibilePannelloCollegamentiDocumento true.
        /// </summary>
        private void ShowPanelCollegamenti()
        {
            this.IsVisibilePannelloCollegamenti = !this.IsVisibilePannelloCollegamenti;

            if (this.IsVisibilePannelloCollegamenti)
            {
                this.IsVisibilePannelloImpostazioni = false;
            }

            this.IsVisibilePannelloCollegamentiAgente = this.IsVisibilePannelloCollegamenti && this.IsActiveProvvigioneAgente;
            this.IsVisibilePannelloCollegamentiCliente = this.IsVisibilePannelloCollegamenti && this.IsActiveProvvigioneCliente;
            this.IsVisibilePannelloCollegamentiDocumento = this.IsVisibilePannelloCollegamenti && this.IsActiveProvvigioneDocumento;
            this.IsVisibilePannelloCollegamentiArticolo = this.IsVisibilePannelloCollegamenti && this.IsActiveProvvigioneArticolo;
        }

        /// <summary>
        /// Toggles the settings panel. Opening it closes the links panel. The four entity-specific
        /// links panels are hidden whether it opens or closes, so closing settings does not bring
        /// the links panel back.
        /// </summary>
        private void ShowPanelImpostazioni()
        {
            this.IsVisibilePannelloImpostazioni = !this.IsVisibilePannelloImpostazioni;

            if (this.IsVisibilePannelloImpostazioni)
            {
                this.IsVisibilePannelloCollegamenti = false;
            }

            this.IsVisibilePannelloCollegamentiAgente = false;
            this.IsVisibilePannelloCollegamentiCliente = false;
            this.IsVisibilePannelloCollegamentiDocumento = false;
            this.IsVisibilePannelloCollegamentiArticolo = false;
        }

        /// <summary>
        /// Hides both side panels and every entity-specific links panel. It is called by the filter
        /// panel's close command, by the per-function message, and at the start of each search and
        /// clear.
        /// </summary>
        protected void CloseAllPanels()
        {
            this.IsVisibilePannelloCollegamenti = false;
            this.IsVisibilePannelloImpostazioni = false;

            this.IsVisibilePannelloCollegamentiAgente = false;
            this.IsVisibilePannelloCollegamentiCliente = false;
            this.IsVisibilePannelloCollegamentiDocumento = false;
            this.IsVisibilePannelloCollegamentiArticolo = false;
        }

        /// <summary>
        /// The popup gets a new agent settings view model; this class reads nothing back from it.
        /// </summary>
        private void ShowFunctionSettings()
        {
            PopUpManager.OpenPopUp(new PopUpMvvm.ImpostazioniAgenti.ImpostazioniAgentiPopUpViewModel(1000, 700));
        }
        #endregion

        #region Proprietà TabelleProvvigioniAgenteViewModel
        /// <summary>
        /// Top-level list for multi-agent users. It is loaded only by a search or a clear.
        /// </summary>
        public ListaProvvigioniAgentiViewModel ProvvigioniAgente { get; private set; }

        /// <summary>
        /// Set true by SetRiferimentoAgenteSelezionato when no agent choice exists. Unlike the tab
        /// flags, this setter raises a change on every assignment.
        /// </summary>
        public bool IsAlertProvvigioneAgente
        {
            get => this._isAlertProvvigioneAgente;
            set
            {
                this._isAlertProvvigioneAgente = value; this.RaisePropertyChanged("IsAlertProvvigioneAgente");
            }
        }
        private bool _isAlertProvvigioneAgente;

        /// <summary>
        /// Assigned only in the constructor, for multi-agent users, so single-agent users never get
        /// the agent tab.
        /// </summary>
        public bool IsVisibileTabAgente
        {
            get => this._isVisibileTabAgente;
            set
            {
                _isVisibileTabAgente = value;
                this.RaisePropertyChanged("IsVisibileTabAgente");
            }
        }
        private bool _isVisibileTabAgente;

        /// <summary>
        /// Agent header: Text1 holds the caption, Text2 the agent code and Text3 the description or
        /// a prompt. SetRiferimentoAgenteSelezionato writes all three.
        /// </summary>
        public string ProvvigioneAg_Text1
        {
            get => this._provvigioneAg_Text1;
            set { this._provvigioneAg_Text1 = value; this.RaisePropertyChanged("ProvvigioneAg_Text1"); }
        }
        private string _provvigioneAg_Text1;

        public string ProvvigioneAg_Text2
        {
            get => this._provvigioneAg_Text2;
            set { this._provvigioneAg_Text2 = value; this.RaisePropertyChanged("ProvvigioneAg_Text2"); }
        }
        private string _provvigioneAg_Text2;

        public string ProvvigioneAg_Text3
        {
            get => this._provvigioneAg_Text3;
            set { this._provvigioneAg_Text3 = value; this.RaisePropertyChanged("ProvvigioneAg_Text3"); }
        }
        private string _provvigioneAg_Text3;

        /// <summary>
        /// Style names for header parts 2 and 3, picked by SetRiferimentoAgenteSelezionato
        /// according to whether an agent, all agents or nothing is chosen.
        /// </summary>
        public string StileLabelAg2 { get => _stileLabelAg2; set { this._stileLabelAg2 = value; this.RaisePropertyChanged("StileLabelAg2"); } }
        private string _stileLabelAg2;

        public string StileLabelAg3 { get => this._stileLabelAg3; set { this._stileLabelAg3 = value; this.RaisePropertyChanged("StileLabelAg3"); } }
        private string _stileLabelAg3;
        #endregion

        #region Eventi TabelleProvvigioniAgenteViewModel
        /// <summary>
        /// Routes selection and select-all changes of the agent list to the header and downstream
        /// refresh; other property names are ignored.
        /// </summary>
        private void ProvvigioniAgente_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
            {
                this.SetRiferimentoAgenteSelezionato();
            }
        }
        #endregion

        #region Metodi TabelleProvvigioniAgenteViewModel
        /// <summary>
        /// Rebuilds everything that depends on the agent choice, in three cases. With one agent
        /// selected, it looks the agent up by internal code, fills the header and gives the agent
        /// to all four links panels. With select-all, the header reads all-selected, links are
        /// disabled and every links panel loses its agent. In both cases the customer header
        /// becomes a load prompt and the customer tab is shown. With nothing selected, the header
        /// prompts for an agent and all three deeper tabs are hidden.
        /// </summary>
        private void SetRiferimentoAgenteSelezionato()
        {
            if (this.ProvvigioniAgente.ItemSelezionato != null)
            {
                var agente = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(this.ProvvigioniAgente.ItemSelezionato.RigaProvvigione.CodiceInternoAgente);
                this.ProvvigioneAg_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Agente");
                this.ProvvigioneAg_Text2 = agente.Codice;
                this.ProvvigioneAg_Text3 = agente.Descrizione;
                this.StileLabelAg2 = "labelNera12(T)";
                this.StileLabelAg3 = "labelNera12(T)";
                this.IsAlertProvvigioneAgente = false;
                // Of the three branches, only this one enables links.
                this.IsActiveCollegamenti = true;
                this.PannelloCollegamentiAgente.Agente = agente;
                this.PannelloCollegamentiCliente.Agente = agente;
                this.PannelloCollegamentiDocumento.Agente = agente;
                this.PannelloCollegamentiArticolo.Agente = agente;

                // The customer header is reset to a load prompt because switching to the customer
                // tab rebuilds that list for the new agent choice.
                this.ProvvigioneCli_Text1 = string.Empty;
                this.ProvvigioneCli_Text2 = TranslateHelper.GetLabel("FunctionProvvigioni.CaricaClienti");
                this.ProvvigioneCli_Text3 = string.Empty;

                this.StileLabelCli2 = "labelRossa15B(T)";

                this.IsAlertProvvigioneCliente = true;
                this.IsVisibileTabCliente = true;
                // The invoice and article tabs stay hidden until SetRiferimentoClienteSelezionato
                // and SetRiferimentoDocumentoSelezionato show them again.
                this.IsVisibileTabDocumento = false;
                this.IsVisibileTabArticolo = false;
            }
            else if (this.ProvvigioniAgente.IsActiveSelectedAll)
            {
                this.ProvvigioneAg_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Agente");
                this.ProvvigioneAg_Text2 = string.Empty;
                this.ProvvigioneAg_Text3 = TranslateHelper.GetLabel("FunctionProvvigioni.TuttiSelezionati");
                this.StileLabelAg3 = "labelNera12(T)";
                this.IsAlertProvvigioneAgente = false;
                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiAgente.Agente = null;
                this.PannelloCollegamentiCliente.Agente = null;
                this.PannelloCollegamentiDocumento.Agente = null;
                this.PannelloCollegamentiArticolo.Agente = null;

                this.ProvvigioneCli_Text1 = string.Empty;
                this.ProvvigioneCli_Text2 = TranslateHelper.GetLabel("FunctionProvvigioni.CaricaClienti");
                this.ProvvigioneCli_Text3 = string.Empty;

                this.StileLabelCli2 = "labelRossa15B(T)";

                this.IsAlertProvvigioneCliente = true;
                this.IsVisibileTabCliente = true;
                this.IsVisibileTabDocumento = false;
                this.IsVisibileTabArticolo = false;
            }
            else
            {
                this.ProvvigioneAg_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Agente");
                this.ProvvigioneAg_Text2 = string.Empty;
                this.ProvvigioneAg_Text3 = TranslateHelper.GetLabel("FunctionProvvigioni.SelezionareAgente");
                this.StileLabelAg3 = "labelRossaPiccola";
                this.IsAlertProvvigioneAgente = true;
                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiAgente.Agente = null;
                this.PannelloCollegamentiCliente.Agente = null;
                this.PannelloCollegamentiDocumento.Agente = null;
                this.PannelloCollegamentiArticolo.Agente = null;

                this.IsAlertProvvigioneCliente = false;
                this.IsVisibileTabCliente = false;
                this.IsVisibileTabDocumento = false;
                this.IsVisibileTabArticolo = false;
            }

            // Raised here because the agent selection can change without any tab flag changing.
            this.RaisePropertyChanged("IsIconaResetSelezioneVisibile");
        }
        #endregion

        #region Proprietà TabelleProvvigioniClienteViewModel

        /// <summary>
        /// Top-level list for single-agent users, and the second level otherwise.
        /// </summary>
        public ListaProvvigioniClientiViewModel ProvvigioniCliente { get; private set; }

        /// <summary>
        /// Set true by SetRiferimentoClienteAgenteSelezionato's customer counterpart when no
        /// customer is chosen, and also by the agent method while it prompts for customers.
        /// </summary>
        public bool IsAlertProvvigioneCliente
        {
            get => this._isAlertProvvigioneCliente;
            set
            {
                this._isAlertProvvigioneCliente = value; this.RaisePropertyChanged("IsAlertProvvigioneCliente");
            }
        }
        private bool _isAlertProvvigioneCliente;

        /// <summary>
        /// Shown from the start for single-agent users. For multi-agent users it follows the agent
        /// selection.
        /// </summary>
        public bool IsVisibileTabCliente
        {
            get => this._isVisibileTabCliente;
            set
            {
                this._isVisibileTabCliente = value;
                this.RaisePropertyChanged("IsVisibileTabCliente");
            }
        }
        private bool _isVisibileTabCliente;

        /// <summary>
        /// Customer header, with the same three-part layout as the agent header. The agent method
        /// also writes it to show the load prompt in Text2.
        /// </summary>
        public string ProvvigioneCli_Text1
        {
            get => this._provvigioneCli_Text1;
            set { _provvigioneCli_Text1 = value; this.RaisePropertyChanged("ProvvigioneCli_Text1"); }
        }
        private string _provvigioneCli_Text1;

        public string ProvvigioneCli_Text2
        {
            get => this._provvigioneCli_Text2;
            set { this._provvigioneCli_Text2 = value; this.RaisePropertyChanged("ProvvigioneCli_Text2"); }
        }
        private string _provvigioneCli_Text2;

        public string ProvvigioneCli_Text3
        {
            get => this._provvigioneCli_Text3;
            set { this._provvigioneCli_Text3 = value; this.RaisePropertyChanged("ProvvigioneCli_Text3"); }
        }
        private string _provvigioneCli_Text3;

        public string StileLabelCli2 { get => _stileLabelCli2; set { this._stileLabelCli2 = value; this.RaisePropertyChanged("StileLabelCli2"); } }
        private string _stileLabelCli2;

        public string StileLabelCli3 { get => this._stileLabelCli3; set { this._stileLabelCli3 = value; this.RaisePropertyChanged("StileLabelCli3"); } }
        private string _stileLabelCli3;
        #endregion

        #region Eventi TabelleProvvigioniClienteViewModel
        /// <summary>
        /// Routes selection and select-all changes of the customer list; other property names are
        /// ignored.
        /// </summary>
        private void ProvvigioniCliente_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato" || e.PropertyName == "IsActiveSelectedAll")
            {
                this.SetRiferimentoClienteSelezionato();
            }
        }
        #endregion

        #region Metodi TabelleProvvigioniClienteViewModel
        /// <summary>
        /// Follows the same three-case pattern as the agent method, one level down. A single
        /// customer fills the header, goes to the customer, invoice and article links panels and
        /// opens the invoice tab with a load prompt. With select-all the header reads all-selected
        /// and the panels lose their customer, but links stay enabled, unlike the agent select-all
        /// case. With nothing selected, the invoice and article tabs are hidden. The agent links
        /// panel is never touched here.
        /// </summary>
        private void SetRiferimentoClienteSelezionato()
        {
            if (this.ProvvigioniCliente.ItemSelezionato != null)
            {
                var cliente = Login.BraneLio.BLL.GestioneSoggetto.GetClienteFromCodiceInterno(Login.BraneLio.Ambiente.ambienteCorrente, this.ProvvigioniCliente.ItemSelezionato.RigaProvvigione.CodiceInternoCliente, false);
                this.ProvvigioneCli_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Cliente");
                this.ProvvigioneCli_Text2 = cliente.Codice;
                this.ProvvigioneCli_Text3 = cliente.Descrizione;
                this.StileLabelCli2 = "labelNera12(T)";
                this.StileLabelCli3 = "labelNera12(T)";
                this.IsAlertProvvigioneCliente = false;
                this.IsActiveCollegamenti = true;
                // The agent already set on these panels by the agent level is kept, so a panel can
                // hold both an agent and a customer.
                this.PannelloCollegamentiCliente.Cliente = cliente;
                this.PannelloCollegamentiDocumento.Cliente = cliente;
                this.PannelloCollegamentiArticolo.Cliente = cliente;

                this.ProvvigioneDoc_Text1 = string.Empty;
                this.ProvvigioneDoc_Text2 = TranslateHelper.GetLabel("FunctionProvvigioni.CaricaDocumenti");
                this.ProvvigioneDoc_Text3 = string.Empty;

                this.StileLabelDoc2 = "labelRossa15B(T)";

                this.IsAlertProvvigioneDocumento = true;
                this.IsVisibileTabDocumento = true;

                // The article tab stays hidden until SetRiferimentoDocumentoSelezionato resolves
                // an invoice.
                this.IsVisibileTabArticolo = false;
            }
            else if (this.ProvvigioniCliente.IsActiveSelectedAll)
            {
                this.ProvvigioneCli_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Cliente");
                this.ProvvigioneCli_Text2 = string.Empty;
                this.ProvvigioneCli_Text3 = TranslateHelper.GetLabel("FunctionProvvigioni.TuttiSelezionati");
                this.StileLabelCli3 = "labelNera12(T)";
                this.IsAlertProvvigioneCliente = false;
                // Links stay enabled here while Cliente is null on the panels, which keep whatever
                // agent the agent level gave them.
                this.IsActiveCollegamenti = true;
                this.PannelloCollegamentiCliente.Cliente = null;
                this.PannelloCollegamentiDocumento.Cliente = null;
                this.PannelloCollegamentiArticolo.Cliente = null;

                this.ProvvigioneDoc_Text1 = string.Empty;
                this.ProvvigioneDoc_Text2 = TranslateHelper.GetLabel("FunctionProvvigioni.CaricaDocumenti");
                this.ProvvigioneDoc_Text3 = string.Empty;

                this.StileLabelDoc2 = "labelRossa15B(T)";

                this.IsAlertProvvigioneDocumento = true;
                this.IsVisibileTabDocumento = true;

                this.IsVisibileTabArticolo = false;
            }
            else
            {
                this.ProvvigioneCli_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Cliente");
                this.ProvvigioneCli_Text2 = string.Empty;
                this.ProvvigioneCli_Text3 = TranslateHelper.GetLabel("FunctionProvvigioni.SelezionareCliente");
                this.StileLabelCli3 = "labelRossaPiccola";
                this.IsAlertProvvigioneCliente = true;
                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiCliente.Cliente = null;
                this.PannelloCollegamentiDocumento.Cliente = null;
                this.PannelloCollegamentiArticolo.Cliente = null;

                this.IsAlertProvvigioneDocumento = false;
                this.IsVisibileTabDocumento = false;
                this.IsVisibileTabArticolo = false;
            }

            // Raised because the customer selection can change without a tab flag change.
            this.RaisePropertyChanged("IsIconaResetSelezioneVisibile");
        }
        #endregion

        #region Proprietà TabelleProvvigioniDocumentoViewModel
        /// <summary>
        /// Shown when one customer or all customers are chosen, and hidden when none is.
        /// </summary>
        public bool IsVisibileTabDocumento
        {
            get => this._isVisibileTabDocumento;
            set
            {
                _isVisibileTabDocumento = value;
                this.RaisePropertyChanged("IsVisibileTabDocumento");
            }
        }
        private bool _isVisibileTabDocumento;

        /// <summary>
        /// Invoice list, rebuilt by ShowTabDocumenti from the raw rows.
        /// </summary>
        public ListaProvvigioniDocumentiViewModel ProvvigioniDocumento { get; private set; }

        public bool IsAlertProvvigioneDocumento
        {
            get => this._isAlertProvvigioneDocumento;
            set
            {
                this._isAlertProvvigioneDocumento = value; this.RaisePropertyChanged("IsAlertProvvigioneDocumento");
            }
        }
        private bool _isAlertProvvigioneDocumento;



        /// <summary>
        /// SetRiferimentoDocumentoSelezionato leaves Text2 empty and puts the result or the prompt
        /// in Text3, while the customer method uses Text2 for the load prompt.
        /// </summary>
        public string ProvvigioneDoc_Text1
        {
            get => this._provvigioneDoc_Text1;
            set { _provvigioneDoc_Text1 = value; this.RaisePropertyChanged("ProvvigioneDoc_Text1"); }
        }
        private string _provvigioneDoc_Text1;

        public string ProvvigioneDoc_Text2
        {
            get => this._provvigioneDoc_Text2;
            set { this._provvigioneDoc_Text2 = value; this.RaisePropertyChanged("ProvvigioneDoc_Text2"); }
        }
        private string _provvigioneDoc_Text2;

        public string ProvvigioneDoc_Text3
        {
            get => this._provvigioneDoc_Text3;
            set { this._provvigioneDoc_Text3 = value; this.RaisePropertyChanged("ProvvigioneDoc_Text3"); }
        }
        private string _provvigioneDoc_Text3;

        public string StileLabelDoc2 { get => _stileLabelDoc2; set { this._stileLabelDoc2 = value; this.RaisePropertyChanged("StileLabelDoc2"); } }
        private string _stileLabelDoc2;

        public string StileLabelDoc3 { get => this._stileLabelDoc3; set { this._stileLabelDoc3 = value; this.RaisePropertyChanged("StileLabelDoc3"); } }
        private string _stileLabelDoc3;
        #endregion

        #region Eventi TabelleProvvigioniDocumentoViewModel
        /// <summary>
        /// Invoices have no select-all in this class, so only ItemSelezionato is watched.
        /// </summary>
        private void ProvvigioniDocumento_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                this.SetRiferimentoDocumentoSelezionato();
            }
        }
        #endregion

        #region Metodi TabelleProvvigioniDocumentoViewModel
        /// <summary>
        /// Resolves the selected invoice row to its header. It queries the invoice list with only
        /// CausaleDocumento, AnnoDocumento and NumeroDocumento from the row's PKFattura, every
        /// other filter null, and takes the first match. If one is found, its PkDocDefinitivo fills
        /// the header, it goes to the invoice and article links panels and the article tab opens
        /// with a load prompt. If none matches, the level falls back to the no-selection state and
        /// an alert is shown, while the row stays selected in the list.
        /// </summary>
        private void SetRiferimentoDocumentoSelezionato()
        {
            if (this.ProvvigioniDocumento.ItemSelezionato != null)
            {
                TestataDocumento documento = Login.BraneLio.BLL.GestioneDocumento
                                                               .GetListaTestateFatture
                                                               (
                                                                    Login.BraneLio.Ambiente.ambienteCorrente,
                                                                    null,
                                                                    null,
                                                                    this.ProvvigioniDocumento.ItemSelezionato.RigaProvvigione.PKFattura.CausaleDocumento,
                                                                    this.ProvvigioniDocumento.ItemSelezionato.RigaProvvigione.PKFattura.AnnoDocumento,
                                                                    this.ProvvigioniDocumento.ItemSelezionato.RigaProvvigione.PKFattura.NumeroDocumento,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null
                                                               )
                                                               .FirstOrDefault();
                // A null header means the key matched no invoice. The branch below mirrors the
                // empty-selection state and adds an alert.
                if (documento != null)
                {
                    this.ProvvigioneDoc_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Documento");
                    this.ProvvigioneDoc_Text2 = string.Empty;
                    this.ProvvigioneDoc_Text3 = documento.PkDocDefinitivo.ToString();
                    this.StileLabelDoc3 = "labelNera12(T)";
                    this.IsAlertProvvigioneDocumento = false;
                    this.IsActiveCollegamenti = true;
                    this.PannelloCollegamentiDocumento.Documento = documento;
                    this.PannelloCollegamentiArticolo.Documento = documento;

                    this.ProvvigioneArt_Text1 = string.Empty;
                    this.ProvvigioneArt_Text2 = TranslateHelper.GetLabel("FunctionProvvigioni.CaricaArticoli");
                    this.ProvvigioneArt_Text3 = string.Empty;

                    this.StileLabelArt2 = "labelRossa15B(T)";

                    this.IsAlertProvvigioneArticolo = true;
                    this.IsVisibileTabArticolo = true;
                }
                else
                {
                    this.ProvvigioneDoc_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Documento");
                    this.ProvvigioneDoc_Text2 = string.Empty;
                    this.ProvvigioneDoc_Text3 = TranslateHelper.GetLabel("FunctionProvvigioni.SelezionareDocumento");
                    this.StileLabelDoc3 = "labelRossaPiccola";
                    this.IsAlertProvvigioneDocumento = true;
                    this.IsActiveCollegamenti = false;
                    this.PannelloCollegamentiDocumento.Documento = null;
                    this.PannelloCollegamentiArticolo.Documento = null;

                    this.IsAlertProvvigioneArticolo = false;
                    this.IsVisibileTabArticolo = false;

                    // The alert body is this fixed string, while the title and the button text
                    // come from translation keys.
                    string messaggio = "Documento non presente";
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("PopUpAlert.Attenzione"), messaggio, TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                }
            }
            else
            {
                this.ProvvigioneDoc_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Documento");
                this.ProvvigioneDoc_Text2 = string.Empty;
                this.ProvvigioneDoc_Text3 = TranslateHelper.GetLabel("FunctionProvvigioni.SelezionareDocumento");
                this.StileLabelDoc3 = "labelRossaPiccola";
                this.IsAlertProvvigioneDocumento = true;
                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiDocumento.Documento = null;
                this.PannelloCollegamentiArticolo.Documento = null;

                this.IsAlertProvvigioneArticolo = false;
                this.IsVisibileTabArticolo = false;
            }

            this.RaisePropertyChanged("IsIconaResetSelezioneVisibile");
        }
        #endregion

        #region Proprietà TabelleProvvigioniArticoliViewModel
        /// <summary>
        /// Deepest list, loaded by ShowTabArticoli from the selected invoice's key.
        /// </summary>
        public ListaProvvigioniArticoliViewModel ProvvigioniArticolo { get; private set; }

        /// <summary>
        /// Set true while the article level is waiting for a selection after an invoice is
        /// resolved, and false otherwise.
        /// </summary>
        public bool IsAlertProvvigioneArticolo
        {
            get => this._isAlertProvvigioneArticolo;
            set
            {
                this._isAlertProvvigioneArticolo = value; this.RaisePropertyChanged("IsAlertProvvigioneArticolo");
            }
        }
        private bool _isAlertProvvigioneArticolo;

        /// <summary>
        /// Shown only after SetRiferimentoDocumentoSelezionato resolves an invoice header.
        /// </summary>
        public bool IsVisibileTabArticolo
        {
            get => this._isVisibileTabArticolo;
            set
            {
                _isVisibileTabArticolo = value;
                this.RaisePropertyChanged("IsVisibileTabArticolo");
            }
        }
        private bool _isVisibileTabArticolo;

        /// <summary>
        /// Article header, with the same three-part layout. The invoice method uses Text2 for the
        /// load prompt.
        /// </summary>
        public string ProvvigioneArt_Text1
        {
            get => this._provvigioneArt_Text1;
            set { _provvigioneArt_Text1 = value; this.RaisePropertyChanged("ProvvigioneArt_Text1"); }
        }
        private string _provvigioneArt_Text1;

        public string ProvvigioneArt_Text2
        {
            get => this._provvigioneArt_Text2;
            set { this._provvigioneArt_Text2 = value; this.RaisePropertyChanged("ProvvigioneArt_Text2"); }
        }
        private string _provvigioneArt_Text2;

        public string ProvvigioneArt_Text3
        {
            get => this._provvigioneArt_Text3;
            set { this._provvigioneArt_Text3 = value; this.RaisePropertyChanged("ProvvigioneArt_Text3"); }
        }
        private string _provvigioneArt_Text3;

        public string StileLabelArt2 { get => _stileLabelArt2; set { this._stileLabelArt2 = value; this.RaisePropertyChanged("StileLabelArt2"); } }
        private string _stileLabelArt2;

        public string StileLabelArt3 { get => this._stileLabelArt3; set { this._stileLabelArt3 = value; this.RaisePropertyChanged("StileLabelArt3"); } }
        private string _stileLabelArt3;
        #endregion

        #region Eventi TabelleProvvigioniArticoliViewModel
        /// <summary>
        /// Articles have no select-all in this class, so only ItemSelezionato is watched.
        /// </summary>
        private void ProvvigioniArticolo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                this.SetRiferimentoArticoloSelezionato();
            }
        }
        #endregion

        #region Metodi TabelleProvvigioniArticoliViewModel
        /// <summary>
        /// Looks up the article by the code on the selected row's RigaProvvigioneDDT, shows its
        /// code and description, and sends it to the article links panel. There is no deeper tab,
        /// so no tab is shown or hidden. With no selection, the header prompts and links are
        /// disabled.
        /// </summary>
        private void SetRiferimentoArticoloSelezionato()
        {
            if (this.ProvvigioniArticolo.ItemSelezionato != null)
            {
                var articolo = Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodice(this.ProvvigioniArticolo.ItemSelezionato.RigaProvvigioneDDT.CodiceArticolo, null);
                this.ProvvigioneArt_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Articolo");
                this.ProvvigioneArt_Text2 = articolo.Codice;
                this.ProvvigioneArt_Text3 = articolo.Descrizione;
                this.StileLabelArt2 = "labelNera12(T)";
                this.StileLabelArt3 = "labelNera12(T)";
                this.IsAlertProvvigioneArticolo = false;
                this.IsActiveCollegamenti = true;
                this.PannelloCollegamentiArticolo.Articolo = articolo;
            }
            else
            {
                this.ProvvigioneArt_Text1 = TranslateHelper.GetLabel("FunctionProvvigioni.Articolo");
                this.ProvvigioneArt_Text2 = string.Empty;
                this.ProvvigioneArt_Text3 = TranslateHelper.GetLabel("FunctionProvvigioni.SelezionareArticolo");
                this.StileLabelArt3 = "labelRossaPiccola";
                this.IsAlertProvvigioneArticolo = true;
                this.IsActiveCollegamenti = false;
                this.PannelloCollegamentiArticolo.Articolo = null;
            }

            this.RaisePropertyChanged("IsIconaResetSelezioneVisibile");
        }
        #endregion

        #region Proprietà PannelloParametriFiltro
        /// <summary>
        /// Filter panel whose parameters each search reads.
        /// </summary>
        public BraneLio.Forms.StatoEconomico.PannelloFiltro.PannelloParametriFiltroViewModel PannelloParametriFiltro { get; protected set; }

        /// <summary>
        /// Also raises LabelImpostazioni, because that label is computed from this flag.
        /// </summary>
        public bool IsVisibilePannelloImpostazioni
        {
            get { return this._isVisibilePannelloImpostazioni; }
            set
            {
                this._isVisibilePannelloImpostazioni = value;
                this.RaisePropertyChanged("IsVisibilePannelloImpostazioni");
                this.RaisePropertyChanged("LabelImpostazioni");
            }
        }
        private bool _isVisibilePannelloImpostazioni;

        /// <summary>
        /// Picks one of two translation keys by panel visibility and has no backing field.
        /// </summary>
        public string LabelImpostazioni
        {
            get
            {
                if (!this.IsVisibilePannelloImpostazioni)
                    return TranslateHelper.GetLabel("FunctionProvvigioni.Impostazioni>");
                else
                    return TranslateHelper.GetLabel("FunctionProvvigioni.<Impostazioni");
            }
        }
        #endregion

        #region Metodi PannelloParametriFiltro
        /// <summary>
        /// Runs a filtered search. It closes the panels, shows the loading popup and awaits a short
        /// delay; being async void, it returns to its caller at that await and continues
        /// afterwards. It then turns the filter panel into query parameters, replaces the raw rows
        /// and reloads the top list for the user's mode.
        /// </summary>
        protected async void PannelloImpostazioni_Search()
        {
            this.CloseAllPanels();

            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            // The customer and address filters become exact-match parameters on the customer's
            // internal code and the address code, or null when nothing is chosen.
            var codiceCliente = this.PannelloParametriFiltro.ParametriFiltroCliente.Cliente != null ? new ParametroRicercaStringa(this.PannelloParametriFiltro.ParametriFiltroCliente.Cliente.CodiceInterno, TipoRicercaStringa.UGUALE) : null;
            var codiceIndirizzoCliente = this.PannelloParametriFiltro.ParametriFiltroCliente.Indirizzo != null ? new ParametroRicercaStringa(this.PannelloParametriFiltro.ParametriFiltroCliente.Indirizzo.Codice, TipoRicercaStringa.UGUALE) : null;
            // Each date pair is sent only when its toggle is on; otherwise both ends are null,
            // whatever dates are stored. For example, a document period toggled off with dates
            // picked still yields null and null for that pair.
            var datainiziomaturazione = this.PannelloParametriFiltro.ParametriFiltroPeriodo.IsToggledPeriodoMaturazione ? (DateTime?)this.PannelloParametriFiltro.ParametriFiltroPeriodo.DataInzioPeriodoMaturazione : null;
            var datafinematurazione = this.PannelloParametriFiltro.ParametriFiltroPeriodo.IsToggledPeriodoMaturazione ? (DateTime?)this.PannelloParametriFiltro.ParametriFiltroPeriodo.DataFinePeriodoMaturazione : null;
            var datainiziodocumenti = this.PannelloParametriFiltro.ParametriFiltroPeriodo.IsToggledPeriodoDocumento ? (DateTime?)this.PannelloParametriFiltro.ParametriFiltroPeriodo.DataInzioPeriodoDocumenti : null;
            var datafinedocumenti = this.PannelloParametriFiltro.ParametriFiltroPeriodo.IsToggledPeriodoDocumento ? (DateTime?)this.PannelloParametriFiltro.ParametriFiltroPeriodo.DataFinePeriodoDocumenti : null;
            var dataliquidazioneini = this.PannelloParametriFiltro.ParametriFiltroPeriodo.IsToggledPeriodoLiquidazione ? (DateTime?)this.PannelloParametriFiltro.ParametriFiltroPeriodo.DataInzioPeriodoLiquidazione : null;
            var dataliquidazionefin = this.PannelloParametriFiltro.ParametriFiltroPeriodo.IsToggledPeriodoLiquidazione ? (DateTime?)this.PannelloParametriFiltro.ParametriFiltroPeriodo.DataFinePeriodoLiquidazione : null;
            var datascadenzaini = this.PannelloParametriFiltro.ParametriFiltroPeriodo.IsToggledPeriodoScadenza ? (DateTime?)this.PannelloParametriFiltro.ParametriFiltroPeriodo.DataInzioPeriodoScadenza : null;
            var datascadenzafin = this.PannelloParametriFiltro.ParametriFiltroPeriodo.IsToggledPeriodoScadenza ? (DateTime?)this.PannelloParametriFiltro.ParametriFiltroPeriodo.DataFinePeriodoScadenza : null;

            // The empty string and the cached agent list go into every call. The result replaces
            // the rows behind all four tabs.
            this._provvigioniGrezzeCollection = Login.BraneLio.Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.
            GetProvvigioni(codiceCliente, codiceIndirizzoCliente, datainiziomaturazione, datafinematurazione, datainiziodocumenti, datafinedocumenti, dataliquidazioneini, dataliquidazionefin, datascadenzaini, datascadenzafin, string.Empty, this._agentiSelezionati);
            
            // The tab switch comes first and does nothing if that tab is already active. The
            // explicit SetRiferimento call refreshes the header and the deeper tabs after the
            // load, whatever selection the list now holds. Deeper lists are not rebuilt here; a
            // ShowTab method rebuilds one only when its reference check finds a difference.
            if (this._isUtenteMultiAgente)
            {
                this.ShowTabAgenti();
                this.ProvvigioniAgente.LoadProvvigioniAgente(this._provvigioniGrezzeCollection);
                this.SetRiferimentoAgenteSelezionato();
            }
            else
            {
                this.ShowTabClienti();
                this.ProvvigioniCliente.LoadProvvigioniCliente(this._provvigioniGrezzeCollection, null, false);
                this.SetRiferimentoClienteSelezionato();
            }
        }

        /// <summary>
        /// Resets the filter panel and reloads at once, with no loading popup or delay. The only
        /// filter is a document period from 1 January of the current year to DateTime.Now.Date,
        /// which has no time part. After that it follows the same reload path as the search.
        /// </summary>
        protected void PannelloImpostazioni_Clear()
        {
            this.CloseAllPanels();

            this.PannelloParametriFiltro.ClearParametri();
            this._provvigioniGrezzeCollection = Login.BraneLio.Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetProvvigioni(null, null, null, null,
                                    new DateTime(DateTime.Now.Year, 1, 1), DateTime.Now.Date, null, null, null, null, string.Empty, this._agentiSelezionati);

            if (this._isUtenteMultiAgente)
            {
                this.ShowTabAgenti();
                this.ProvvigioniAgente.LoadProvvigioniAgente(this._provvigioniGrezzeCollection);
                this.SetRiferimentoAgenteSelezionato();
            }
            else
            {
                this.ShowTabClienti();
                this.ProvvigioniCliente.LoadProvvigioniCliente(this._provvigioniGrezzeCollection, null, false);
                this.SetRiferimentoClienteSelezionato();
            }
        }
        #endregion

        #region Proprietà PannelloCollegamenti
        /// <summary>
        /// Created in the constructor. The SetRiferimento methods assign their entity properties,
        /// and Dispose only drops these references.
        /// </summary>
        public UtilityMvvm.Collegamenti.PannelloCollegamentiAgenteViewModel PannelloCollegamentiAgente { get; private set; }

        public UtilityMvvm.Collegamenti.PannelloCollegamentiClienteViewModel PannelloCollegamentiCliente { get; private set; }

        public UtilityMvvm.Collegamenti.PannelloCollegamentiDocumentoViewModel PannelloCollegamentiDocumento { get; private set; }

        public UtilityMvvm.Collegamenti.PannelloCollegamentiArticoloViewModel PannelloCollegamentiArticolo { get; private set; }

        /// <summary>
        /// Whether the links button is enabled. The ShowTab methods set it from the target list's
        /// selection, and the SetRiferimento methods set it from each selection's outcome.
        /// </summary>
        public bool IsActiveCollegamenti
        {
            get { return this._isActiveCollegamenti; }
            set { this._isActiveCollegamenti = value; this.RaisePropertyChanged("IsActiveCollegamenti"); }
        }

        /// <summary>
        /// Also raises LabelCollegamenti, because that label is computed from this flag. There is
        /// no equality guard, so every assignment notifies.
        /// </summary>
        public bool IsVisibilePannelloCollegamenti
        {
            get { return this._isVisibilePannelloCollegamenti; }
            set
            {
                this._isVisibilePannelloCollegamenti = value;
                this.RaisePropertyChanged("IsVisibilePannelloCollegamenti");
                this.RaisePropertyChanged("LabelCollegamenti");
            }
        }

        /// <summary>
        /// ShowPanelCollegamenti shows the entity-specific panel of the active tab. These four
        /// setters skip unchanged values.
        /// </summary>
        public bool IsVisibilePannelloCollegamentiAgente
        {
            get { return this._isVisibilePannelloCollegamentiAgente; }
            set
            {
                if (this._isVisibilePannelloCollegamentiAgente != value)
                {
                    this._isVisibilePannelloCollegamentiAgente = value; this.RaisePropertyChanged("IsVisibilePannelloCollegamentiAgente");
                }
            }
        }

        public bool IsVisibilePannelloCollegamentiCliente
        {
            get { return this._isVisibilePannelloCollegamentiCliente; }
            set
            {
                if (this._isVisibilePannelloCollegamentiCliente != value)
                {
                    this._isVisibilePannelloCollegamentiCliente = value; this.RaisePropertyChanged("IsVisibilePannelloCollegamentiCliente");
                }
            }
        }

        public bool IsVisibilePannelloCollegamentiDocumento
        {
            get { return this._isVisibilePannelloCollegamentiDocumento; }
            set
            {
                if (this._isVisibilePannelloCollegamentiDocumento != value)
                {
                    this._isVisibilePannelloCollegamentiDocumento = value; this.RaisePropertyChanged("IsVisibilePannelloCollegamentiDocumento");
                }
            }
        }
        public bool IsVisibilePannelloCollegamentiArticolo
        {
            get { return this._isVisibilePannelloCollegamentiArticolo; }
            set
            {
                if (this._isVisibilePannelloCollegamentiArticolo != value)
                {
                    this._isVisibilePannelloCollegamentiArticolo = value; this.RaisePropertyChanged("IsVisibilePannelloCollegamentiArticolo");
                }
            }
        }

        /// <summary>
        /// Picks one of two translation keys by panel visibility and has no backing field.
        /// </summary>
        public string LabelCollegamenti
        {
            get
            {
                if (!this.IsVisibilePannelloCollegamenti)
                    return TranslateHelper.GetLabel("FunctionProvvigioni.<Collegamenti");
                else
                    return TranslateHelper.GetLabel("FunctionProvvigioni.Collegamenti>");
            }
        }

        private bool _isActiveCollegamenti;
        private bool _isVisibilePannelloCollegamenti;

        private bool _isVisibilePannelloCollegamentiAgente;
        private bool _isVisibilePannelloCollegamentiCliente;
        private bool _isVisibilePannelloCollegamentiDocumento;
        private bool _isVisibilePannelloCollegamentiArticolo;

        #endregion

        #region Disposable

        /// <summary>
        /// Disposes the filter panel and the four list view models, drops the links panels and
        /// commands, and empties both row lists. Every step checks for null first, so a second call
        /// finds everything null and does nothing. Any exception thrown during teardown is caught
        /// and discarded.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                PannelloParametriFiltro?.Dispose();
                PannelloParametriFiltro = null;

                ProvvigioniAgente?.Dispose();
                ProvvigioniAgente = null;

                ProvvigioniCliente?.Dispose();
                ProvvigioniCliente = null;

                ProvvigioniDocumento?.Dispose();
                ProvvigioniDocumento = null;

                ProvvigioniArticolo?.Dispose();
                ProvvigioniArticolo = null;

                PannelloCollegamentiAgente = null;
                PannelloCollegamentiCliente = null;
                PannelloCollegamentiDocumento = null;
                PannelloCollegamentiArticolo = null;

                ShowProvvigioniAgente = null;
                ShowProvvigioniCliente = null;
                ShowProvvigioniDocumento = null;
                ShowProvvigioniArticolo = null;

                ResetSelezioneCommand = null;

                OpenFiltro = null;

                CollegamentiOpen = null;
                ImpostazioniOpen = null;
                ImpostazioniCommand = null;

                if (this._agentiSelezionati != null)
                {
                    this._agentiSelezionati.Clear();
                    this._agentiSelezionati = null;
                }

                if (this._provvigioniGrezzeCollection != null)
                {
                    this._provvigioniGrezzeCollection.Clear();
                    this._provvigioniGrezzeCollection = null;
                }
            }
            catch
            { }
        }
        #endregion
    }
}

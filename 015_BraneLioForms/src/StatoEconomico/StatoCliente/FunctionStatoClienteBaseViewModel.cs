/*
 * Drives a tabbed screen that moves from agents to their clients, and then to a client's
 * destinations or its detail. Four mutually exclusive IsActive flags select the current tab, and
 * the Show commands set them. When a tab opens, it reloads its data only if the selection upstream
 * differs from the data it last loaded. Two side panels, links and settings, toggle so that at
 * most one is open. The filter search pushes the same parameters into both lists, reloads the
 * first tab and refreshes the header labels. Derived classes assign the agent, client and
 * destination lists and the filter panel through protected setters, because the constructor
 * creates only the detail view model and the two link panels.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using BraneLio.Forms.UtilityMvvm;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using BraneLio.Forms.PopUpMvvm.ImpostazioniAgenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.StatoEconomico.PannelloFiltro;
using Login.BraneLio;
using static Login.BraneLio.Ambiente;
using BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato;
using System.IO;
using BraneLio.Forms.UtilityMvvm.Collegamenti;

namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
    /// <summary>
    /// Base view model for the customer status function. It holds tab state, header labels,
    /// side-panel visibility and commands, and derived classes supply the list view models it
    /// coordinates.
    /// </summary>
    public class FunctionStatoClienteBaseViewModel : FunctionViewModelBase
    {
        /// <summary>
        /// Read once in the constructor. It decides the starting tab, whether ShowTabStatoCliente
        /// reloads clients for the chosen agent, and which branch PannelloImpostazioni_Search
        /// follows after a search.
        /// </summary>
        readonly bool _isUtenteMultiAgente;
        /// <summary>
        /// Filled once from the cached agent selection when the instance is built, and exposed to
        /// derived classes.
        /// </summary>
        protected readonly List<Agente> _agentiSelezionati;
        /// <summary>
        /// The property initializer runs before the constructor body and asks the same multi-agent
        /// question as _isUtenteMultiAgente, so the two values agree for the life of the instance.
        /// </summary>
        public bool IsEnabledImpostazioni { get; private set; } = GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);
        protected bool isGestioneFuoriFido;

        /// <summary>
        /// Builds the detail view model and both link panels, then picks the starting tab, wires
        /// the commands and subscribes to the close message. The list view models stay null here,
        /// so the tab commands need a derived class to have assigned them before they run.
        /// </summary>
        public FunctionStatoClienteBaseViewModel(): base()
        {
            this.DettaglioStatoCliente = new DettaglioStatoClienteViewModel();
            // The agent and client are left null here; SetRiferimentoAgenteSelezionato and
            // SetRiferimentoClienteSelezionato assign them later as the selection changes.
            PannelloCollegamentiAgente = new PannelloCollegamentiAgenteViewModel(null, null, null, null,
                                                                                        NodoListaFieldGUI.TipoCollegamenti.FromAgenti,
                                                                                        NodoListaFieldGUI.TipoCategoria.NonCategorizzati,
                                                                                        NodoListaFieldGUI.TipoCategoriaDocumenti.TuttiTipi,
                                                                                        false, FunctionId);
            PannelloCollegamentiCliente = new PannelloCollegamentiClienteViewModel(null, null, null, null,
                                                                                         NodoListaFieldGUI.TipoCollegamenti.FromClienti,
                                                                                         NodoListaFieldGUI.TipoCategoria.NonCategorizzati,
                                                                                         NodoListaFieldGUI.TipoCategoriaDocumenti.TuttiTipi,
                                                                                         false, FunctionId);
            _agentiSelezionati = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

            // Only one tab starts active. Multi-agent users begin on the agent tab, and everyone
            // else begins directly on the client tab, which is the only visible tab until a client
            // is chosen.
            _isUtenteMultiAgente = GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);
            if (_isUtenteMultiAgente)
            {
                IsActiveStatoAgente = true;
                IsVisibleStatoAgente = true;
            }
            else
            {
                IsActiveStatoCliente = true;
                IsVisibleStatoCliente = true;
            }

            ShowStatoAgente = new Command(ShowTabStatoAgente);
            ShowStatoCliente = new Command(ShowTabStatoCliente);
            ShowDettaglioDestinazioniCliente = new Command(ShowTabDettaglioDestinazioni);
            ShowDettaglioStatoCliente = new Command(ShowTabDettaglioStato);
            ResetSelezioneCommand = new Command(ResetSelezione);
            OpenFiltro = new Command(SetFiltroOnTabs);
            CollegamentiOpenCommand = new Command(ShowPanelCollegamenti);
            ImpostazioniOpenCommand = new Command(ShowPanelImpostazioni);
            ImpostazioniCommand = new Command(ShowFunctionSettings);
            PDFCommand = new Command(OpenPdfEsposizione);

            // The message name includes FunctionId, so only messages aimed at this function close
            // its panels. For example, a FunctionId of 12 listens for "CloseSettingsAndLinks12".
            MessagingCenter.Subscribe<string>(this, "CloseSettingsAndLinks" + FunctionId, (msg) => {
                CloseAllPanels();
            });
        }

        #region Comandi tabs

        public Command ShowStatoAgente { get; private set; }
        public Command ShowStatoCliente { get; private set; }
        public Command ShowDettaglioStatoCliente { get; private set; }
        public Command ShowDettaglioDestinazioniCliente { get; private set; }
        public Command ResetSelezioneCommand { get; set; }
        public Command OpenFiltro { get; set; }

        bool _isActiveStatoAgente;
        /// <summary>
        /// Each IsActive setter also raises IsEnabledPDF and the two icon properties. Those
        /// properties are computed from the active flags and have no setters of their own, so the
        /// view must be told that they changed.
        /// </summary>
        public bool IsActiveStatoAgente
        {
            get { return _isActiveStatoAgente; }
            set
            {
                _isActiveStatoAgente = value;
                RaisePropertyChanged("IsActiveStatoAgente");
                RaisePropertyChanged("IsEnabledPDF");
                RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                RaisePropertyChanged("IsIconaFiltroVisibile");
            }
        }

        bool _isActiveStatoCliente;
        public bool IsActiveStatoCliente
        {
            get { return _isActiveStatoCliente; }
            set
            {
                _isActiveStatoCliente = value;
                RaisePropertyChanged("IsActiveStatoCliente");
                RaisePropertyChanged("IsEnabledPDF");
                RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                RaisePropertyChanged("IsIconaFiltroVisibile");
            }
        }

        bool _isActiveDettaglioDestinazioniCliente;
        public bool IsActiveDettaglioDestinazioniCliente
        {
            get { return _isActiveDettaglioDestinazioniCliente; }
            set
            {
                _isActiveDettaglioDestinazioniCliente = value;
                RaisePropertyChanged("IsActiveDettaglioDestinazioniCliente");
                RaisePropertyChanged("IsEnabledPDF");
                RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                RaisePropertyChanged("IsIconaFiltroVisibile");
            }
        }

        bool _isActiveDettaglioStatoCliente;
        public bool IsActiveDettaglioStatoCliente
        {
            get { return _isActiveDettaglioStatoCliente; }
            set
            {
                _isActiveDettaglioStatoCliente = value;
                RaisePropertyChanged("IsActiveDettaglioStatoCliente");
                RaisePropertyChanged("IsEnabledPDF");
                RaisePropertyChanged("IsIconaResetSelezioneVisibile");
                RaisePropertyChanged("IsIconaFiltroVisibile");
            }
        }

        /// <summary>
        /// True when the active tab has something to clear. For the agent tab that is a selected
        /// item or the select-all flag; for the client and destination tabs it is a selected item;
        /// the detail tab never shows the icon. The null checks cover lists not yet assigned.
        /// </summary>
        public bool IsIconaResetSelezioneVisibile
        {
            get
            {
                return ((IsActiveStatoAgente && ListaStatoAgente != null && (ListaStatoAgente.ItemSelezionato != null || ListaStatoAgente.IsActiveSelectedAll)) ||
                       (IsActiveStatoCliente && (ListaStatoCliente != null && ListaStatoCliente.ItemSelezionato != null)) ||
                       (IsActiveDettaglioDestinazioniCliente && (ListaDettaglioDestinazioniStatoCliente != null && ListaDettaglioDestinazioniStatoCliente.ItemSelezionato != null)));
            }
        }

        /// <summary>
        /// The filter icon is hidden only on the client detail tab, which has no list to filter.
        /// </summary>
        public bool IsIconaFiltroVisibile
        {
            get
            {
                return !IsActiveDettaglioStatoCliente;
            }
        }

        /// <summary>
        /// Does nothing if the agent tab is already active. Otherwise it activates this tab, clears
        /// the other three flags and enables links only when an agent row is selected.
        /// </summary>
        void ShowTabStatoAgente()
        {
            if (!this.IsActiveStatoAgente)
            {
                IsActiveStatoAgente = true;
                IsActiveStatoCliente = false;
                IsActiveDettaglioDestinazioniCliente = false;
                IsActiveDettaglioStatoCliente = false;
                this.IsActiveCollegamenti = ListaStatoAgente.ItemSelezionato != null;
            }
        }

        /// <summary>
        /// Switching to the client tab reloads clients only for multi-agent users, and only when
        /// the loaded data no longer matches the agent tab. For example, clients loaded for agent X
        /// with select-all off, followed by a switch to agent Y, gives RiferimentoAgenteSelezionato
        /// X ≠ Y, so the list reloads for Y and the client header labels are rebuilt.
        /// </summary>
        void ShowTabStatoCliente()
        {
            if (!this.IsActiveStatoCliente)
            {
                IsActiveStatoAgente = false;
                IsActiveStatoCliente = true;
                IsActiveDettaglioDestinazioniCliente = false;
                IsActiveDettaglioStatoCliente = false;
                this.IsActiveCollegamenti = ListaStatoCliente.ItemSelezionato != null;
                // This is null when no agent row is selected, for instance when select-all is on;
                // that null is passed as the agent reference for the reload.
                string codiceInternoAgente_selezionatoinAgenti = ListaStatoAgente.ItemSelezionato?.DatiAmministrativiAgente.Agente.CodiceInterno;
                if (_isUtenteMultiAgente)
                {
                    if ((ListaStatoCliente.IsSelectedAllAgenti != ListaStatoAgente.IsActiveSelectedAll) ||
                        (ListaStatoCliente.RiferimentoAgenteSelezionato != codiceInternoAgente_selezionatoinAgenti))
                    {
                        // non è stato caricato per tutti gli agenti oppure il riferimento all'agente principale cambiato da quello al quale sono stati caricati i dati
                        ListaStatoCliente.LoadDatiAmministrativi(codiceInternoAgente_selezionatoinAgenti, ListaStatoAgente.IsActiveSelectedAll);
                        SetRiferimentoClienteSelezionato();
                    }
                }
            }
        }

        /// <summary>
        /// Activating the destinations tab always enables links. The destinations reload only when
        /// the selected client's internal code differs from the client they were loaded for. If
        /// both codes are null, they compare equal and no reload happens.
        /// </summary>
        void ShowTabDettaglioDestinazioni()
        {
            if (!this.IsActiveDettaglioDestinazioniCliente)
            {
                IsActiveStatoAgente = false;
                IsActiveStatoCliente = false;
                IsActiveDettaglioDestinazioniCliente = true;
                IsActiveDettaglioStatoCliente = false;
                this.IsActiveCollegamenti = true;
                if ((ListaStatoCliente.ItemSelezionato?.DatiAmministrativiCliente.CodiceInternoCliente != ListaDettaglioDestinazioniStatoCliente.RiferimentoClienteModel?.DatiAmministrativiCliente.CodiceInternoCliente))
                {
                    //  riferimento al cliente presente nella tabgrid diverso da quello caricato nella schermata delle destinazioni
                    ListaDettaglioDestinazioniStatoCliente.LoadDettaglioDestinazioni(ListaStatoCliente.ItemSelezionato.DatiAmministrativiCliente);
                }
            }
        }

        /// <summary>
        /// Same pattern as the destinations tab. The detail is refilled with client data and
        /// address-book data only when the selected client differs from the one the detail
        /// currently holds.
        /// </summary>
        void ShowTabDettaglioStato()
        {
            if (!this.IsActiveDettaglioStatoCliente)
            {
                IsActiveStatoAgente = false;
                IsActiveStatoCliente = false;
                IsActiveDettaglioDestinazioniCliente = false;
                IsActiveDettaglioStatoCliente = true;
                this.IsActiveCollegamenti = true;
                if (ListaStatoCliente.ItemSelezionato?.DatiAmministrativiCliente.CodiceInternoCliente != this.DettaglioStatoCliente.DatiAmministrativiCliente?.CodiceInternoCliente)
                {
                    this.DettaglioStatoCliente.SetDatiCliente(ListaStatoCliente.ItemSelezionato.DatiAmministrativiCliente);
                    this.DettaglioStatoCliente.SetDatiRubrica(ListaStatoCliente.ItemSelezionato.DatiAmministrativiCliente, null);
                }
            }
        }

        /// <summary>
        /// Clears only the active tab's selection; on the detail tab nothing happens. On the agent
        /// tab, select-all is cleared too, so no agent reference remains.
        /// </summary>
        void ResetSelezione()
        {
            if (this.IsActiveStatoAgente)
            {
                ListaStatoAgente.ItemSelezionato = null;
                ListaStatoAgente.IsActiveSelectedAll = false;
            }
            else if (IsActiveStatoCliente)
            {
                ListaStatoCliente.ItemSelezionato = null;
            }
            else if (IsActiveDettaglioDestinazioniCliente)
            {
                ListaDettaglioDestinazioniStatoCliente.ItemSelezionato = null;
            }
        }

        /// <summary>
        /// Toggles the filter strip of whichever list tab is active. The detail tab has no filter,
        /// and IsIconaFiltroVisibile hides the icon there.
        /// </summary>
        void SetFiltroOnTabs()
        {
            if (this.IsActiveStatoAgente)
            {
                ListaStatoAgente.IsVisibileFiltro = !ListaStatoAgente.IsVisibileFiltro;
            }
            else if (IsActiveStatoCliente)
            {
                ListaStatoCliente.IsVisibileFiltro = !ListaStatoCliente.IsVisibileFiltro;
            }
            else if (IsActiveDettaglioDestinazioniCliente)
            {
                ListaDettaglioDestinazioniStatoCliente.IsVisibileFiltro = !ListaDettaglioDestinazioniStatoCliente.IsVisibileFiltro;
            }
        }
        #endregion Comandi

        #region Comandi per pannelli laterali

        public Command CollegamentiOpenCommand { get; set; }
        public Command ImpostazioniOpenCommand { get; set; }
        public Command ImpostazioniCommand { get; private set; }
        public Command PDFCommand { get; private set; }

        /// <summary>
        /// PDF export needs a selected client and is disabled only on the agent tab, so it stays
        /// available from the client, destinations and detail tabs.
        /// </summary>
        public bool IsEnabledPDF
        {
            get
            {
                return !IsActiveStatoAgente && this.ListaStatoCliente.ItemSelezionato != null;
            }
        }

        /// <summary>
        /// Toggles the links panel and closes settings when links open. The inner panel follows the
        /// tab: the agent tab shows agent links, and any of the three client tabs shows client
        /// links. Closing the panel hides both inner panels, because each is ANDed with
        /// IsVisibilePannelloCollegamenti.
        /// </summary>
        void ShowPanelCollegamenti()
        {
            IsVisibilePannelloCollegamenti = !IsVisibilePannelloCollegamenti;

            if (IsVisibilePannelloCollegamenti)
                IsVisibilePannelloImpostazioni = false;

            IsVisibilePannelloCollegamentiAgente = IsVisibilePannelloCollegamenti && IsActiveStatoAgente;

            IsVisibilePannelloCollegamentiCliente = IsVisibilePannelloCollegamenti && (IsActiveStatoCliente || IsActiveDettaglioDestinazioniCliente || IsActiveDettaglioStatoCliente);

        }
        /// <summary>
        /// Toggles settings and closes links when settings open. Both inner link panels are always
        /// hidden here, whether settings opened or closed.
        /// </summary>
        void ShowPanelImpostazioni()
        {
            IsVisibilePannelloImpostazioni = !IsVisibilePannelloImpostazioni;

            if (IsVisibilePannelloImpostazioni)
                IsVisibilePannelloCollegamenti = false;

            IsVisibilePannelloCollegamentiAgente = false;

            IsVisibilePannelloCollegamentiCliente = false;
        }
        /// <summary>
        /// Hides all four panel flags. It runs on the FunctionId-scoped close message and after
        /// every filter search.
        /// </summary>
        protected void CloseAllPanels()
        {
            IsVisibilePannelloCollegamenti = false;
            IsVisibilePannelloImpostazioni = false;
            IsVisibilePannelloCollegamentiAgente = false;
            IsVisibilePannelloCollegamentiCliente = false;
        }

        /// <summary>
        /// Opens the agent settings popup through PopUpManager with fixed dimensions; it does not
        /// depend on the current selection.
        /// </summary>
        void ShowFunctionSettings()
        {
            PopUpManager.OpenPopUp(new ImpostazioniAgentiPopUpViewModel(1000, 700));
        }

        /// <summary>
        /// Builds the customer exposure PDF for the selected client and asks a viewer to open it.
        /// It reloads the full Cliente by internal code, has the platform generate the file, and
        /// sends the viewer view model out through MessagingCenter for whoever handles
        /// "openAllegatoBacheca".
        /// </summary>
        void OpenPdfEsposizione()
        {
            if (this.ListaStatoCliente.ItemSelezionato != null)
            {
                Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(this.ListaStatoCliente.ItemSelezionato.DatiAmministrativiCliente.CodiceInternoCliente);
                string filepath = Ambiente.ambienteCorrente.Platform.GeneraPDF().PDFEsposizione(cliente);
                // The generator returns a name without an extension, so the path is rebuilt under
                // baseDirectory. For example, "esp01" becomes baseDirectory/esp01.pdf.
                filepath = Path.Combine(Ambiente.ambienteCorrente.baseDirectory, filepath + ".pdf");

                // lancia visualizzatore PDF
                string email = cliente.IndirizzoSedeLegale.EMailAddress ?? String.Empty;
                string oggetto = TranslateHelper.GetLabel("FunctionStatoClienteBase.ScadenziarioClienti"); // "Scadenziario Clienti";
                var popup = new VisualizzatoreAllegatoViewModel(oggetto, filepath);
                popup.SetRiferimentiMail(new string[] { email }, null, oggetto, String.Empty);
                MessagingCenter.Send<VisualizzatoreAllegatoViewModel>(popup, "openAllegatoBacheca");
            }
        }
        #endregion Comandi per pannelli

        #region Tab AGENTI

        /// <summary>
        /// Assigned by derived classes, then set to null in Dispose.
        /// </summary>
        public ListaStatoAgentiViewModel ListaStatoAgente { get; protected set; }

        /// <summary>
        /// Alert flags mark a tab header that needs user action, such as choosing an agent.
        /// </summary>
        bool _isAlertStatoAgente;
        public bool IsAlertStatoAgente
        {
            get { return _isAlertStatoAgente; }
            set
            {
                _isAlertStatoAgente = value;
                RaisePropertyChanged("IsAlertStatoAgente");
            }
        }

        bool _isVisibleStatoAgente;
        public bool IsVisibleStatoAgente
        {
            get { return _isVisibleStatoAgente; }
            set
            {
                _isVisibleStatoAgente = value;
                RaisePropertyChanged("IsVisibleStatoAgente");
            }
        }

        /// <summary>
        /// Each tab header has three label parts with matching styles for parts two and three;
        /// SetRiferimentoAgenteSelezionato writes them all together.
        /// </summary>
        string _tabAgenti_Label1;
        public string TabAgenti_Label1
        {
            get { return _tabAgenti_Label1; }
            set
            {
                _tabAgenti_Label1 = value;
                RaisePropertyChanged("TabAgenti_Label1");
            }
        }

        string _tabAgenti_Label2;
        public string TabAgenti_Label2
        {
            get { return _tabAgenti_Label2; }
            set
            {
                _tabAgenti_Label2 = value;
                RaisePropertyChanged("TabAgenti_Label2");
            }
        }

        string _tabAgenti_Label3;
        public string TabAgenti_Label3
        {
            get { return _tabAgenti_Label3; }
            set
            {
                _tabAgenti_Label3 = value;
                RaisePropertyChanged("TabAgenti_Label3");
            }
        }

        string _tabAgenti_Style2;
        public string TabAgenti_Style2
        {
            get { return _tabAgenti_Style2; }
            set
            {
                _tabAgenti_Style2 = value;
                RaisePropertyChanged("TabAgenti_Style2");
            }
        }

        string _tabAgenti_Style3;
        public string TabAgenti_Style3
        {
            get { return _tabAgenti_Style3; }
            set
            {
                _tabAgenti_Style3 = value;
                RaisePropertyChanged("TabAgenti_Style3");
            }
        }

        /// <summary>
        /// Rebuilds the agent header and the state of the tabs below it, in one of three cases: one
        /// agent selected, all agents selected, or nothing selected. TabAgenti_Style2 is assigned
        /// only in the first branch, so the other two keep its previous value.
        /// </summary>
        protected void SetRiferimentoAgenteSelezionato()
        {
            if (ListaStatoAgente.ItemSelezionato != null)
            {
                Agente agente = ListaStatoAgente.ItemSelezionato.DatiAmministrativiAgente.Agente;
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionStatoClienteBase.Agente"); // "Agente";
                TabAgenti_Label2 = agente.Codice;
                TabAgenti_Label3 = agente.Descrizione;
                TabAgenti_Style2 = "labelNera12(T)";
                TabAgenti_Style3 = "labelNera12(T)";
                IsAlertStatoAgente = false;
                IsActiveCollegamenti = true;
                // Both link panels receive the agent, so client links are scoped to the agent just
                // chosen.
                PannelloCollegamentiAgente.Agente = agente;
                PannelloCollegamentiCliente.Agente = agente;
                // The client tab is put into a red "reload" state because any loaded client list
                // belonged to the previous agent selection. The destination and detail tabs are
                // hidden until a client is chosen again.
                TabClienti_Label1 = String.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionStatoClienteBase.CaricaClienti"); // "aggiorna >>";
                TabClienti_Label3 = String.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertStatoCliente = true;
                IsVisibleStatoCliente = true;
                IsVisibleDettaglioDestinazioniCliente = false;
                IsVisibleDettaglioStatoCliente = false;
            }
            else if (ListaStatoAgente.IsActiveSelectedAll)
            {
                // With every agent selected, there is no single agent to link to, so links are
                // disabled and both panels lose their agent. The client tab is still offered for
                // reloading.
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionStatoClienteBase.Agente"); // "Agente";
                TabAgenti_Label2 = String.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionStatoClienteBase.TuttiSelezionati"); // "Tutti selezionati per esposizione Cliente"; 
                TabAgenti_Style3 = "labelNera12(T)";
                IsAlertStatoAgente = false;
                IsActiveCollegamenti = false;
                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;
                TabClienti_Label1 = String.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionStatoClienteBase.CaricaClienti"); // "aggiorna >>";
                TabClienti_Label3 = String.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertStatoCliente = true;
                IsVisibleStatoCliente = true;
                IsVisibleDettaglioDestinazioniCliente = false;
                IsVisibleDettaglioStatoCliente = false;
            }
            else
            {
                // No selection: the agent header shows a red prompt, and every client-side tab is
                // hidden.
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionStatoClienteBase.Agente"); // "Agente";
                TabAgenti_Label2 = String.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionStatoClienteBase.SelezionareAgente"); // "Selezionare un agente";
                TabAgenti_Style3 = "labelRossaPiccola";
                IsAlertStatoAgente = true;
                IsActiveCollegamenti = false;
                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;
                IsAlertStatoCliente = false;
                IsVisibleStatoCliente = false;
                IsVisibleDettaglioDestinazioniCliente = false;
                IsVisibleDettaglioStatoCliente = false;
            }
            // The reset icon depends on the agent selection just examined, so the view is told
            // that it changed.
            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
        }
        #endregion

        #region Tab CLIENTI
        /// <summary>
        /// Assigned by derived classes. It is read by the tab commands, the PDF export and the
        /// search.
        /// </summary>
        public ListaClientiViewModel ListaStatoCliente { get; protected set; }

        bool _isAlertStatoCliente;
        public bool IsAlertStatoCliente
        {
            get { return _isAlertStatoCliente; }
            set
            {
                _isAlertStatoCliente = value;
                RaisePropertyChanged("IsAlertStatoCliente");
            }
        }

        bool _isVisibleStatoCliente;
        public bool IsVisibleStatoCliente
        {
            get { return _isVisibleStatoCliente; }
            set
            {
                _isVisibleStatoCliente = value;
                RaisePropertyChanged("IsVisibleStatoCliente");
            }
        }

        string _tabClienti_Label1;
        public string TabClienti_Label1
        {
            get { return _tabClienti_Label1; }
            set
            {
                _tabClienti_Label1 = value;
                RaisePropertyChanged("TabClienti_Label1");
            }
        }

        string _tabClienti_Label2;
        public string TabClienti_Label2
        {
            get { return _tabClienti_Label2; }
            set
            {
                _tabClienti_Label2 = value;
                RaisePropertyChanged("TabClienti_Label2");
            }
        }

        string _tabClienti_Label3;
        public string TabClienti_Label3
        {
            get { return _tabClienti_Label3; }
            set
            {
                _tabClienti_Label3 = value;
                RaisePropertyChanged("TabClienti_Label3");
            }
        }

        string _tabClienti_Style2;
        public string TabClienti_Style2
        {
            get { return _tabClienti_Style2; }
            set
            {
                _tabClienti_Style2 = value;
                RaisePropertyChanged("TabClienti_Style2");
            }
        }

        string _tabClienti_Style3;
        public string TabClienti_Style3
        {
            get { return _tabClienti_Style3; }
            set
            {
                _tabClienti_Style3 = value;
                RaisePropertyChanged("TabClienti_Style3");
            }
        }

        /// <summary>
        /// Rebuilds the client header from the selected row. With a selection, it loads the full
        /// Cliente to show its code and description and hands it to the client links panel. Without
        /// one, it shows a red prompt and hides both client-side tabs.
        /// </summary>
        protected void SetRiferimentoClienteSelezionato()
        {
            if (ListaStatoCliente.ItemSelezionato != null)
            {
                Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(ListaStatoCliente.ItemSelezionato.DatiAmministrativiCliente.CodiceInternoCliente);

                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatoClienteBase.Cliente"); // "Cliente";
                TabClienti_Label2 = cliente.Codice;
                TabClienti_Label3 = cliente.Descrizione;
                TabClienti_Style2 = "labelNera12(T)";
                TabClienti_Style3 = "labelNera12(T)";
                IsAlertStatoCliente = false;
                IsActiveCollegamenti = true;
                PannelloCollegamentiCliente.Cliente = cliente;
                // The destinations tab appears only for clients with more than one address. The
                // detail tab appears for any selected client.
                IsVisibleDettaglioDestinazioniCliente = ListaStatoCliente.ItemSelezionato.DatiAmministrativiCliente.IsMultiIndirizzo;
                IsVisibleDettaglioStatoCliente = true;
            }
            else
            {
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionStatoClienteBase.Cliente"); // "Cliente";
                TabClienti_Label2 = String.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionStatoClienteBase.SelezionareCliente"); // "Selezionare un cliente";
                TabClienti_Style3 = "labelRossaPiccola";
                IsAlertStatoCliente = true;
                IsActiveCollegamenti = false;
                PannelloCollegamentiCliente.Cliente = null;
                IsVisibleDettaglioDestinazioniCliente = false;
                IsVisibleDettaglioStatoCliente = false;
            }
            // Both the reset icon and PDF availability depend on the client selection, so both are
            // raised after it changes.
            RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            RaisePropertyChanged("IsEnabledPDF");

        }
        #endregion Tab Clienti

        #region Tab DESTINAZIONI CLIENTI
        /// <summary>
        /// Holds the destinations view model. It records which client it was loaded for, and
        /// ShowTabDettaglioDestinazioni compares that client with the current selection.
        /// </summary>
        public DettaglioDestinazioniClienteViewModel ListaDettaglioDestinazioniStatoCliente { get; protected set; }

        bool _isVisibleDettaglioDestinazioniCliente;
        public bool IsVisibleDettaglioDestinazioniCliente
        {
            get { return _isVisibleDettaglioDestinazioniCliente; }
            set
            {
                _isVisibleDettaglioDestinazioniCliente = value;
                RaisePropertyChanged("IsVisibleDettaglioDestinazioniCliente");
            }
        }
        #endregion Tab Destinazioni

        #region Tab DETTAGLIO CLIENTI
        /// <summary>
        /// The only tab view model created in the constructor. It records the client it shows, and
        /// ShowTabDettaglioStato uses that record to avoid reloading.
        /// </summary>
        public DettaglioStatoClienteViewModel DettaglioStatoCliente { get; private set; }

        bool _isVisibleDettaglioStatoCliente;
        public bool IsVisibleDettaglioStatoCliente
        {
            get { return _isVisibleDettaglioStatoCliente; }
            set
            {
                _isVisibleDettaglioStatoCliente = value;
                RaisePropertyChanged("IsVisibleDettaglioStatoCliente");
            }
        }
        #endregion Tab Dettaglio

        #region Parametri di Filtro
        /// <summary>
        /// The source of the search parameters read by PannelloImpostazioni_Search. It is assigned
        /// by derived classes.
        /// </summary>
        public PannelloParametriFiltroViewModel PannelloParametriFiltroViewModel { get; protected set; }
        #endregion
        #region PANNELLO Impostazioni
        bool _isVisibilePannelloImpostazioni;
        public bool IsVisibilePannelloImpostazioni
        {
            get { return _isVisibilePannelloImpostazioni; }
            set
            {
                _isVisibilePannelloImpostazioni = value;
                RaisePropertyChanged("IsVisibilePannelloImpostazioni");
                RaisePropertyChanged("LabelImpostazioni");
            }
        }

        /// <summary>
        /// The arrow points right while settings are closed and left while they are open;
        /// IsVisibilePannelloImpostazioni raises this label when it changes.
        /// </summary>
        public string LabelImpostazioni
        {
            get
            {
                if (!IsVisibilePannelloImpostazioni)
                    return TranslateHelper.GetLabel("FunctionStatoClienteBase.Impostazioni>"); // "Impostazioni >";
                else
                    return TranslateHelper.GetLabel("FunctionStatoClienteBase.<Impostazioni"); // "< Impostazioni";
            }
        }

        /// <summary>
        /// Turns the filter panel into launch parameters, gives both lists the same values, then
        /// reloads the first tab and refreshes its header. A chosen client overrides the geographic
        /// and category filters. For example, client C plus region R sends only C and its optional
        /// address, and region stays null.
        /// </summary>
        protected void PannelloImpostazioni_Search()
        {
            string CodiceInterno_Cliente = null;
            string CodiceInterno_IndirizzoMagitenzia = null;
            string CodiceInterno_Nazione = null;
            string CodiceInterno_Regione = null;
            string CodiceInterno_Provincia = null;
            string CodiceInterno_Zona = null;
            string CodiceInterno_CategoriaStatistica = null;
            string CodiceInterno_CategoriaAttivita = null;
            var clienteRidotto = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Cliente;
            if (clienteRidotto != null)
            {
                CodiceInterno_Cliente = clienteRidotto.CodiceInterno;
                // The address is optional; without one, only the client code is sent.
                CodiceInterno_IndirizzoMagitenzia = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Indirizzo?.Codice;
            }
            else
            {
                CodiceInterno_Nazione = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Nazione?.Codice;
                CodiceInterno_Regione = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Regione?.Codice;
                CodiceInterno_Provincia = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Provincia?.Codice;
                CodiceInterno_Zona = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Zona?.Codice;
                CodiceInterno_CategoriaStatistica = PannelloParametriFiltroViewModel.ParametriFiltroCliente.CategoriaStatistica?.Codice;
                CodiceInterno_CategoriaAttivita = PannelloParametriFiltroViewModel.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            }
            // The over-credit-limit toggle is sent in both branches.
            bool isFuoriFido = PannelloParametriFiltroViewModel.ParametriFiltroCliente.IsToggledFuoriFido;

            // Both lists get identical parameters, so the client list matches the agent list
            // filter on its next load.
            ListaStatoAgente?.SetParametriDiLancio(
                CodiceInterno_Cliente,
                CodiceInterno_IndirizzoMagitenzia,
                CodiceInterno_Nazione,
                CodiceInterno_Regione,
                CodiceInterno_Provincia,
                CodiceInterno_Zona,
                CodiceInterno_CategoriaStatistica,
                CodiceInterno_CategoriaAttivita,
                isFuoriFido);

            ListaStatoCliente?.SetParametriDiLancio(
                CodiceInterno_Cliente,
                CodiceInterno_IndirizzoMagitenzia,
                CodiceInterno_Nazione,
                CodiceInterno_Regione,
                CodiceInterno_Provincia,
                CodiceInterno_Zona,
                CodiceInterno_CategoriaStatistica,
                CodiceInterno_CategoriaAttivita, isFuoriFido);

            // Panels close before the reload, so the results are not covered by the filter panel.
            CloseAllPanels();

            // Order matters. The tab is activated first, then the data is loaded, and only then
            // are the labels built from the selection that survives the reload.
            if (_isUtenteMultiAgente)
            {
                // If the agent tab was already active, ShowTabStatoAgente changes nothing, and the
                // links state then comes from SetRiferimentoAgenteSelezionato.
                ShowTabStatoAgente();
                ListaStatoAgente.LoadDatiAmministrativi();
                SetRiferimentoAgenteSelezionato();
            }
            else
            {
                ShowTabStatoCliente();
                ListaStatoCliente.LoadDatiAmministrativi(null, true); // utenti con agenti singoli sono sempre abilitati alla visualizzazione di tutti gli agenti
                SetRiferimentoClienteSelezionato();
            }
        }
        #endregion Impostazioni

        #region PANNELLO Collegamenti
        /// <summary>
        /// Created once in the constructor, with null references; the SetRiferimento methods fill
        /// in their Agente and Cliente.
        /// </summary>
        public PannelloCollegamentiAgenteViewModel PannelloCollegamentiAgente { get; private set; }
        public PannelloCollegamentiClienteViewModel PannelloCollegamentiCliente { get; private set; }

        /// <summary>
        /// Enables the links command. It follows the selection: on when an agent or client is
        /// selected, off for select-all or no selection, and always on for the destination and
        /// detail tabs.
        /// </summary>
        bool _isActiveCollegamenti;
        public bool IsActiveCollegamenti
        {
            get { return _isActiveCollegamenti; }
            set
            {
                _isActiveCollegamenti = value;
                RaisePropertyChanged("IsActiveCollegamenti");
            }
        }

        bool _isVisibilePannelloCollegamenti;
        /// <summary>
        /// Also raises LabelCollegamenti, whose arrow depends on this flag.
        /// </summary>
        public bool IsVisibilePannelloCollegamenti
        {
            get { return _isVisibilePannelloCollegamenti; }
            set
            {
                _isVisibilePannelloCollegamenti = value;
                RaisePropertyChanged("IsVisibilePannelloCollegamenti");
                RaisePropertyChanged("LabelCollegamenti");
            }
        }

        bool _isVisibilePannelloCollegamentiAgente;
        /// <summary>
        /// Unlike the other setters, this one raises a change only when the value actually differs.
        /// ShowPanelCollegamenti assigns it on every toggle, so this skips notifications when the
        /// value is unchanged.
        /// </summary>
        public bool IsVisibilePannelloCollegamentiAgente
        {
            get { return _isVisibilePannelloCollegamentiAgente; }
            set
            {
                if (_isVisibilePannelloCollegamentiAgente != value)
                {
                    _isVisibilePannelloCollegamentiAgente = value;
                    RaisePropertyChanged("IsVisibilePannelloCollegamentiAgente");
                }
            }
        }

        bool _isVisibilePannelloCollegamentiCliente;
        public bool IsVisibilePannelloCollegamentiCliente
        {
            get { return _isVisibilePannelloCollegamentiCliente; }
            set
            {
                if (_isVisibilePannelloCollegamentiCliente != value)
                {
                    _isVisibilePannelloCollegamentiCliente = value;
                    RaisePropertyChanged("IsVisibilePannelloCollegamentiCliente");
                }
            }
        }

        /// <summary>
        /// Shows a left arrow while the links panel is closed and a right arrow while it is open.
        /// </summary>
        public string LabelCollegamenti
        {
            get
            {
                if (!IsVisibilePannelloCollegamenti)
                    return TranslateHelper.GetLabel("FunctionStatoClienteBase.<Collegamenti"); // "< Collegamenti";
                else
                    return TranslateHelper.GetLabel("FunctionStatoClienteBase.Collegamenti>"); // "Collegamenti >";
            }
        }

        #endregion PANNELLO Collegamenti

        /// <summary>
        /// Disposes the filter panel, the lists and the detail, then clears the references so
        /// bindings release them. The two link panels and the commands are only set to null, not
        /// disposed. The empty catch discards any exception, which leaves the later references in
        /// place.
        /// </summary>
        public override void Dispose()
        {
            try
            {

                PannelloParametriFiltroViewModel?.Dispose();
                PannelloParametriFiltroViewModel = null;

                ListaStatoAgente?.Dispose();
                ListaStatoAgente = null;

                ListaStatoCliente?.Dispose();
                ListaStatoCliente = null;

                ListaDettaglioDestinazioniStatoCliente?.Dispose();
                ListaDettaglioDestinazioniStatoCliente = null;

                DettaglioStatoCliente?.Dispose();
                DettaglioStatoCliente = null;

                PannelloCollegamentiAgente = null;
                PannelloCollegamentiCliente = null;

                ShowStatoAgente = null;
                ShowStatoCliente = null;
                ShowDettaglioStatoCliente = null;
                ShowDettaglioDestinazioniCliente = null;
                ResetSelezioneCommand = null;
                OpenFiltro = null;
                CollegamentiOpenCommand = null;
                ImpostazioniOpenCommand = null;
                ImpostazioniCommand = null;
                PDFCommand = null;
            }
            catch { }
        }
    }
}

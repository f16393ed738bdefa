/*
 * Runs a three-step drill-down from agents to clients to payments (incassi), with a tab header for
 * each list that shows the current selection or a prompt. The constructor builds the three list
 * models and listens to their PropertyChanged events. Selection changes then go through the
 * SetRiferimento methods, which rewrite the tab labels, the alert and visibility flags, and the
 * agent or client held by the link panels. PannelloImpostazioni_Search collects the filter values,
 * pushes them into the agent and client lists and clears the loaded payments. It then lets
 * GestioneAutoSelezione load the lists and skip ahead wherever a list has exactly one entry. A
 * payment-editing panel opens on a MessagingCenter message, and confirming it builds the payment's
 * ScadenzeXIncasso rows and saves them through the payments list model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato;
using BraneLio.Forms.PopUpMvvm.ImpostazioniAgenti;
using BraneLio.Forms.StatoEconomico.PannelloFiltro;
using BraneLio.Forms.StatoEconomico.Scadenziario.Incassi.PopUp;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.StatoEconomico.Scadenziario.Incassi
{
    /// <summary>
    /// FunctionId comes from FunctionViewModelBase and is passed to every child model and appended
    /// to every MessagingCenter message name. A message sent for one function instance therefore
    /// reaches only the instance with the same id.
    /// </summary>
    public class FunctionIncassiViewModel : FunctionViewModelBase
    {
        #region Implementazione di IDisposable

        /// <summary>
        /// Disposes the child view models and sets them, the link panels and all commands to null,
        /// then clears the cached agent list. Any exception thrown along the way is caught and
        /// ignored, so Dispose never throws.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                PannelloParametriFiltroViewModel?.Dispose();
                PannelloParametriFiltroViewModel = null;

                ListaAgentiModel?.Dispose();
                ListaAgentiModel = null;

                ListaClientiModel?.Dispose();
                ListaClientiModel = null;

                ListaIncassiModel?.Dispose();
                ListaIncassiModel = null;

                GestioneIncassoModel?.Dispose();
                GestioneIncassoModel = null;

                PannelloCollegamentiAgente = null;
                PannelloCollegamentiCliente = null;

                ShowListaAgentiCommand = null;
                ShowListaClientiCommand = null;
                ShowListaIncassiCommand = null;

                ResetSelezioneCommand = null;
                OpenFiltroCommand = null;

                OpenCollegamentiCommand = null;
                OpenImpostazioniCommand = null;
                ImpostazioniFunzioneCommand = null;
                OpenPDFCommand = null;

                ClosePanelGestioneIncassoCommand = null;

                if (_agentiSelezionati != null)
                {
                    foreach (var ag in _agentiSelezionati.ToArray())
                    {
                    }

                    _agentiSelezionati.Clear();
                    _agentiSelezionati = null;
                }
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Set once in the constructor and never changed. It decides whether the agent tab takes
        /// part in the flow: the starting tab, the client reload in ShowListaClienti and the two
        /// branches of GestioneAutoSelezione.
        /// </summary>
        private readonly bool _isUtenteMultiAgente;

        /// <summary>
        /// The same list instance is handed to both the agent and the client list models, so both
        /// see one shared selection of agents.
        /// </summary>
        private List<Agente> _agentiSelezionati;

        /// <summary>
        /// The three tab flags: ShowListaAgenti, ShowListaClienti and ShowListaIncassi each set
        /// exactly one of them to true. ResetSelezione and OpenFiltro test them in agent, client,
        /// payment order.
        /// </summary>
        private bool _isActiveListaAgenti;
        private bool _isActiveListaClienti;
        private bool _isActiveListaIncassi;

        /// <summary>
        /// Property initializers run before the constructor body, so this value is computed with
        /// the same check as _isUtenteMultiAgente, but separately from it.
        /// </summary>
        public bool IsEnabledImpostazioni { get; private set; } =
            GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);

        public FunctionIncassiViewModel()
        {
            // The agent cache is read before the list models are built, so they receive the
            // cached selection.
            _agentiSelezionati = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

            // Liste e pulsanti pagina
            ListaAgentiModel = new ListaAgentiViewModel(_agentiSelezionati, true, FunctionId);
            // Listens for ItemSelezionato and IsActiveSelectedAll changes, so the agent tab header
            // and the downstream tabs follow the agent selection.
            ListaAgentiModel.PropertyChanged += ListaAgenti_PropertyChanged;

            ListaClientiModel = new ListaClientiViewModel(_agentiSelezionati, true, FunctionId);
            ListaClientiModel.PropertyChanged += ListaClienti_PropertyChanged;

            ListaIncassiModel = new ListaIncassiViewModel(FunctionId);
            ListaIncassiModel.PropertyChanged += ListaIncassi_PropertyChanged;

            // Clicking search on the filter panel reruns the full search, and its close command
            // hides every side panel of this page.
            PannelloParametriFiltroViewModel = new PannelloParametriFiltroViewModel(false, true, false, false, false)
            {
                CercaCommand = new Command(PannelloImpostazioni_Search),
                CloseAllPannel = new Command(CloseAllPanels)
            };

            // Pannello con i collegamenti
            PannelloCollegamentiAgente = new PannelloCollegamentiAgenteViewModel(null, null, null, null,
                NodoListaFieldGUI.TipoCollegamenti.CollegamentiVerso, NodoListaFieldGUI.TipoCategoria.Nessuno,
                NodoListaFieldGUI.TipoCategoriaDocumenti.Nessuno, false, FunctionId);
            // Both link panels start with no agent or client. The SetRiferimento methods fill them
            // in later, so they must exist before the first call to those methods below.
            PannelloCollegamentiCliente = new PannelloCollegamentiClienteViewModel(null, null, null, null,
                NodoListaFieldGUI.TipoCollegamenti.CollegamentiDa, NodoListaFieldGUI.TipoCategoria.Nessuno,
                NodoListaFieldGUI.TipoCategoriaDocumenti.Nessuno, false, FunctionId);

            // Multi-agent users start on the agent tab; other users start directly on the client
            // tab with no agent step.
            _isUtenteMultiAgente = GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);

            if (_isUtenteMultiAgente)
            {
                IsActiveListaAgenti = true;
                IsVisibleListaAgenti = true;
                // This runs before PannelloImpostazioni_Search loads anything, so the header first
                // shows the prompt state for whatever the cached selection gives.
                SetRiferimentoAgenteSelezionato();
            }
            else
            {
                IsActiveListaClienti = true;
                IsVisibleListaClienti = true;
                SetRiferimentoClienteSelezionato();
            }

            // Runs the initial load. GestioneAutoSelezione inside it may move the page past the
            // starting tab when a list holds a single entry.
            PannelloImpostazioni_Search();

            ShowListaAgentiCommand = new Command(ShowListaAgenti);
            ShowListaClientiCommand = new Command(ShowListaClienti);
            ShowListaIncassiCommand = new Command(ShowListaIncassi);
            ResetSelezioneCommand = new Command(ResetSelezione);
            OpenFiltroCommand = new Command(OpenFiltro);

            OpenCollegamentiCommand = new Command(ShowPanelCollegamenti);
            OpenImpostazioniCommand = new Command(ShowPanelImpostazioni);
            ImpostazioniFunzioneCommand = new Command(ShowFunctionSettings);
            OpenPDFCommand = new Command(OpenPDF);

            // The message name carries no separator before FunctionId, unlike the two below, so
            // senders must build the string exactly this way.
            MessagingCenter.Subscribe<string>(this, "CloseSettingsAndLinks" + FunctionId, delegate { CloseAllPanels(); });

            ClosePanelGestioneIncassoCommand = new Command(ClosePanelGestioneIncasso);

            // The message payload is the payment id as text; OpenPanelGestioneIncasso matches it
            // against IdIncasso.ToString().
            MessagingCenter.Subscribe<string>(this, "OpenPanelGestioneIncasso_" + FunctionId,
                idIncasso => OpenPanelGestioneIncasso(idIncasso));

            // Reruns the whole search, so filters, lists and the auto-selection are applied again
            // from scratch.
            MessagingCenter.Subscribe<string>(this, "ReloadFunctionAfterInoltro_" + FunctionId,
                delegate { PannelloImpostazioni_Search(); });
        }

        #region Proprietà pagina

        /// <summary>
        /// Each command is created in the constructor and set to null in Dispose.
        /// </summary>
        public Command ShowListaAgentiCommand { get; private set; }

        public Command ShowListaClientiCommand { get; private set; }

        public Command ShowListaIncassiCommand { get; private set; }

        public Command ResetSelezioneCommand { get; private set; }

        public Command OpenFiltroCommand { get; private set; }

        /// <summary>
        /// The setter always notifies, even when the value is unchanged. It also raises the
        /// computed properties that read this flag, because they have no backing field of their own
        /// to notify.
        /// </summary>
        public bool IsActiveListaAgenti
        {
            get => _isActiveListaAgenti;
            set
            {
                _isActiveListaAgenti = value;
                RaisePropertyChanged(nameof(IsActiveListaAgenti));
                RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
                RaisePropertyChanged(nameof(IsIconaFiltroVisibile));
                RaisePropertyChanged(nameof(IsEnabledPDF));
            }
        }

        public bool IsActiveListaClienti
        {
            get => _isActiveListaClienti;
            set
            {
                _isActiveListaClienti = value;
                RaisePropertyChanged(nameof(IsActiveListaClienti));
                RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
                RaisePropertyChanged(nameof(IsIconaFiltroVisibile));
                RaisePropertyChanged(nameof(IsEnabledPDF));
            }
        }

        public bool IsActiveListaIncassi
        {
            get => _isActiveListaIncassi;
            set
            {
                _isActiveListaIncassi = value;
                RaisePropertyChanged(nameof(IsActiveListaIncassi));
                RaisePropertyChanged(nameof(IsActiveListaIncassi));
                RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
                RaisePropertyChanged(nameof(IsIconaFiltroVisibile));
                RaisePropertyChanged(nameof(IsEnabledPDF));
            }
        }

        /// <summary>
        /// True when the active tab has something to clear. On the agent tab the "select all" state
        /// counts too. Example: agent tab active, IsActiveSelectedAll true and ItemSelezionato null
        /// gives true.
        /// </summary>
        public bool IsIconaResetSelezioneVisibile
        {
            get
            {
                return (IsActiveListaAgenti && ListaAgentiModel != null &&
                        (ListaAgentiModel.ItemSelezionato != null || ListaAgentiModel.IsActiveSelectedAll)) ||
                       (IsActiveListaClienti && ListaClientiModel != null &&
                        ListaClientiModel.ItemSelezionato != null) ||
                       (IsActiveListaIncassi && ListaIncassiModel != null &&
                        ListaIncassiModel.ItemSelezionato != null);
            }
        }

        /// <summary>
        /// The payments tab has no filter, which matches OpenFiltro having no branch for it.
        /// </summary>
        public bool IsIconaFiltroVisibile => !IsActiveListaIncassi;

        /// <summary>
        /// Returns early when the tab is already active, so calling it again reloads nothing. The
        /// links button is enabled only when an agent is selected.
        /// </summary>
        private void ShowListaAgenti()
        {
            if (IsActiveListaAgenti) return;

            IsActiveListaAgenti = true;
            IsActiveListaClienti = false;
            IsActiveListaIncassi = false;

            IsActiveCollegamenti = ListaAgentiModel.ItemSelezionato != null;
        }

        /// <summary>
        /// For multi-agent users the client list is reloaded only if it was last loaded for a
        /// different agent code or "all agents" state. Example: the list was loaded for agent A1
        /// and the user has now selected A2, so the codes differ and the list is reloaded for A2.
        /// </summary>
        private void ShowListaClienti()
        {
            if (IsActiveListaClienti) return;

            IsActiveListaAgenti = false;
            IsActiveListaClienti = true;
            IsActiveListaIncassi = false;

            IsActiveCollegamenti = ListaClientiModel.ItemSelezionato != null;

            // Null when no single agent is selected, as in the "all agents" state.
            var codiceAgente = ListaAgentiModel.ItemSelezionato?.DatiAmministrativiAgente.Agente.CodiceInterno;
            if (_isUtenteMultiAgente && (ListaClientiModel.RiferimentoAgenteSelezionato != codiceAgente ||
                                         ListaClientiModel.IsSelectedAllAgenti != ListaAgentiModel.IsActiveSelectedAll))
            {
                ListaClientiModel.LoadListaClienti(codiceAgente, ListaAgentiModel.IsActiveSelectedAll, true);
                SetRiferimentoClienteSelezionato();
            }
        }

        /// <summary>
        /// Links stay enabled on this tab whatever the selection. Payments are reloaded only when
        /// the list holds data for a different client code; a null code is passed through when no
        /// client is selected.
        /// </summary>
        private void ShowListaIncassi()
        {
            if (IsActiveListaIncassi) return;

            IsActiveListaAgenti = false;
            IsActiveListaClienti = false;
            IsActiveListaIncassi = true;
            IsActiveCollegamenti = true;

            var cliente = ListaClientiModel.ItemSelezionato?.DatiAmministrativiCliente.CodiceInternoCliente;
            if (ListaIncassiModel.RiferimentoClienteSelezionato != cliente)
            {
                ListaIncassiModel.LoadDatiIncassi(cliente);
                SetRiferimentoIncassoSelezionato();
            }
        }

        /// <summary>
        /// Only the active tab's selection is cleared. The matching PropertyChanged handler then
        /// refreshes the headers if the list model reports the change.
        /// </summary>
        private void ResetSelezione()
        {
            if (IsActiveListaAgenti)
            {
                ListaAgentiModel.ItemSelezionato = null;

                // Clearing "select all" as well is needed: otherwise IsIconaResetSelezioneVisibile
                // would stay true and SetRiferimentoAgenteSelezionato would keep the all-agents
                // state.
                ListaAgentiModel.IsActiveSelectedAll = false;
            }
            else if (IsActiveListaClienti)
            {
                ListaClientiModel.ItemSelezionato = null;
            }
            else if (IsActiveListaIncassi)
            {
                ListaIncassiModel.ItemSelezionato = null;
            }
        }

        /// <summary>
        /// Toggles the inline filter of the agent or client list; on the payments tab it does
        /// nothing.
        /// </summary>
        private void OpenFiltro()
        {
            if (IsActiveListaAgenti)
            {
                ListaAgentiModel.IsVisibileFiltro = !ListaAgentiModel.IsVisibileFiltro;
            }
            else if (IsActiveListaClienti)
            {
                ListaClientiModel.IsVisibileFiltro = !ListaClientiModel.IsVisibileFiltro;
            }
        }

        public Command OpenCollegamentiCommand { get; private set; }

        public Command OpenImpostazioniCommand { get; private set; }

        public Command ImpostazioniFunzioneCommand { get; private set; }

        public Command OpenPDFCommand { get; private set; }

        /// <summary>
        /// Needs the client tab active, a selected client and a nonzero
        /// ValoreIncassatoNonInoltrato; a value of 0 leaves the PDF disabled. It is re-raised by
        /// the tab flag setters, by client selection changes and by IsActiveIncassiNonInoltrati
        /// changes on the payments list.
        /// </summary>
        public bool IsEnabledPDF =>
            IsActiveListaClienti && ListaClientiModel.ItemSelezionato != null &&
            ListaClientiModel.ItemSelezionato.DatiAmministrativiCliente.ValoreIncassatoNonInoltrato != 0;

        /// <summary>
        /// Toggles the links panel, and opening it closes settings. The agent links part shows only
        /// on the agent tab; the client links part shows on the client and payment tabs. Closing
        /// hides both parts.
        /// </summary>
        private void ShowPanelCollegamenti()
        {
            IsVisibilePannelloCollegamenti = !IsVisibilePannelloCollegamenti;
            if (IsVisibilePannelloCollegamenti)
            {
                IsVisibilePannelloImpostazioni = false;
            }

            IsVisibilePannelloCollegamentiAgenti = IsVisibilePannelloCollegamenti && IsActiveListaAgenti;
            IsVisibilePannelloCollegamentiClienti = IsVisibilePannelloCollegamenti &&
                                                    (IsActiveListaClienti || IsActiveListaIncassi);
        }

        /// <summary>
        /// Toggles settings. Opening it closes the links panel, and the two link parts are hidden
        /// in every case.
        /// </summary>
        private void ShowPanelImpostazioni()
        {
            IsVisibilePannelloImpostazioni = !IsVisibilePannelloImpostazioni;
            if (IsVisibilePannelloImpostazioni)
            {
                IsVisibilePannelloCollegamenti = false;
            }

            IsVisibilePannelloCollegamentiAgenti = false;
            IsVisibilePannelloCollegamentiClienti = false;
        }

        /// <summary>
        /// Also reached from the filter panel's close command, from the CloseSettingsAndLinks
        /// message and at the start of every search.
        /// </summary>
        private void CloseAllPanels()
        {
            IsVisibilePannelloCollegamenti = false;
            IsVisibilePannelloImpostazioni = false;
            IsVisibilePannelloCollegamentiAgenti = false;
            IsVisibilePannelloCollegamentiClienti = false;
        }

        private void ShowFunctionSettings()
        {
            PopUpManager.OpenPopUp(new ImpostazioniAgentiPopUpViewModel(1000, 700));
        }

        /// <summary>
        /// Needs a selected client, which IsEnabledPDF guarantees while the button follows it. The
        /// agent is resolved from the code the client list was last loaded with.
        /// </summary>
        private void OpenPDF()
        {
            var agente = Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(
                ListaClientiModel.RiferimentoAgenteSelezionato);
            // A client with payments in anomaly stops here with an alert, before any PDF is
            // generated.
            if (ListaClientiModel.ItemSelezionato.DatiAmministrativiCliente.IsIncassoConAnomalie)
            {
                PopUpManager.OpenAlertPopUp("Attenzione",
                    "Sono presenti incassi in anomalia,\nimpossibile creare il pdf.", "Ok", 400, 250);
                return;
            }

            var cliente =
                GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente,
                    ListaClientiModel.ItemSelezionato.DatiAmministrativiCliente.CodiceInternoCliente);
            var nomeFile =
                Ambiente.ambienteCorrente.Platform.GeneraPDF()
                    .PDFListaIncassi("Incassi", agente, cliente.CodiceInterno);
            // The generator returns a bare name. Example: "X" becomes "X.pdf" under baseDirectory.
            nomeFile = System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf");

            // A missing legal-address email becomes an empty string, so the recipient array always
            // holds one element.
            var emailSet = cliente.IndirizzoSedeLegale.EMailAddress ?? string.Empty;
            const string subject = "Incasso";

            VisualizzatoreAllegatoViewModel model = new VisualizzatoreAllegatoViewModel(subject, nomeFile);
            model.SetRiferimentiMail(new[] {emailSet}, null, subject, string.Empty);
            // The viewer is not opened here: it is handed over through the openAllegatoBacheca
            // message.
            MessagingCenter.Send(model, "openAllegatoBacheca");
        }

        #endregion

        #region Proprietà lista agenti

        public ListaAgentiViewModel ListaAgentiModel { get; private set; }

        public bool IsAlertListaAgenti
        {
            get => _isAlertListaAgenti;
            set
            {
                _isAlertListaAgenti = value;
                RaisePropertyChanged(nameof(IsAlertListaAgenti));
            }
        }

        public bool IsVisibleListaAgenti
        {
            get => _isVisibleListaAgenti;
            set
            {
                _isVisibleListaAgenti = value;
                RaisePropertyChanged(nameof(IsVisibleListaAgenti));
            }
        }

        /// <summary>
        /// Header texts of the agent tab. Label2 and Label3 carry their style key in Style2 and
        /// Style3, which SetRiferimentoAgenteSelezionato sets.
        /// </summary>
        public string TabAgenti_Label1
        {
            get => _tabAgenti_Label1;
            set
            {
                _tabAgenti_Label1 = value;
                RaisePropertyChanged(nameof(TabAgenti_Label1));
            }
        }

        public string TabAgenti_Label2
        {
            get => _tabAgenti_Label2;
            set
            {
                _tabAgenti_Label2 = value;
                RaisePropertyChanged(nameof(TabAgenti_Label2));
            }
        }

        public string TabAgenti_Label3
        {
            get => _tabAgenti_Label3;
            set
            {
                _tabAgenti_Label3 = value;
                RaisePropertyChanged(nameof(TabAgenti_Label3));
            }
        }

        public string TabAgenti_Style2
        {
            get => _tabAgenti_Style2;
            set
            {
                _tabAgenti_Style2 = value;
                RaisePropertyChanged(nameof(TabAgenti_Style2));
            }
        }

        public string TabAgenti_Style3
        {
            get => _tabAgenti_Style3;
            set
            {
                _tabAgenti_Style3 = value;
                RaisePropertyChanged(nameof(TabAgenti_Style3));
            }
        }

        private bool _isAlertListaAgenti;
        private bool _isVisibleListaAgenti;
        private string _tabAgenti_Label1;
        private string _tabAgenti_Label2;
        private string _tabAgenti_Label3;
        private string _tabAgenti_Style2;
        private string _tabAgenti_Style3;

        /// <summary>
        /// Compares raw property names as strings, so renaming those properties in
        /// ListaAgentiViewModel would silently stop these updates.
        /// </summary>
        private void ListaAgenti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato" ||
                e.PropertyName == "IsActiveSelectedAll")
            {
                SetRiferimentoAgenteSelezionato();
            }
        }

        /// <summary>
        /// Handles three states: one agent selected, all agents selected, or none. Each state sets
        /// the agent header, the agent held by both link panels, and whether the client tab is
        /// shown, with or without its load prompt. The payments tab is hidden in all three, so a
        /// client has to be picked again after any agent change.
        /// </summary>
        private void SetRiferimentoAgenteSelezionato()
        {
            if (ListaAgentiModel.ItemSelezionato != null)
            {
                // The same agent is given to both link panels, so client links are also scoped to
                // this agent.
                var riferimentoAgente = ListaAgentiModel.ItemSelezionato.DatiAmministrativiAgente.Agente;
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionIncassi.Agenti");
                TabAgenti_Label2 = riferimentoAgente.Codice;
                TabAgenti_Label3 = riferimentoAgente.Descrizione;
                TabAgenti_Style2 = "labelNera12(T)";
                TabAgenti_Style3 = "labelNera12(T)";
                IsAlertListaAgenti = false;

                IsActiveCollegamenti = true;
                PannelloCollegamentiAgente.Agente = riferimentoAgente;
                PannelloCollegamentiCliente.Agente = riferimentoAgente;

                // The client tab is shown with a load prompt and the alert flag set, asking the
                // user to open it.
                TabClienti_Label1 = string.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionIncassi.CaricaClienti");
                TabClienti_Label3 = string.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertListaClienti = true;
                IsVisibleListaClienti = true;

                IsVisibileListaIncassi = false;
            }
            else if (ListaAgentiModel.IsActiveSelectedAll)
            {
                // With all agents selected there is no single agent, so links are disabled and
                // both link panels are cleared. TabAgenti_Style2 is not set here and keeps its
                // previous value.
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionScadenziarioBase.Agente");
                TabAgenti_Label2 = string.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionScadenziarioBase.TuttiSelezionati");
                TabAgenti_Style3 = "labelNera12(T)";
                IsAlertListaAgenti = false;

                IsActiveCollegamenti = false;
                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;

                TabClienti_Label1 = string.Empty;
                TabClienti_Label2 = TranslateHelper.GetLabel("FunctionScadenziarioBase.CaricaClienti");
                TabClienti_Label3 = string.Empty;
                TabClienti_Style2 = "labelRossa15B(T)";
                IsAlertListaClienti = true;
                IsVisibleListaClienti = true;

                IsVisibileListaIncassi = false;
            }
            else
            {
                // With nothing selected, the client tab is hidden and the agent tab shows a prompt
                // with the alert flag raised.
                TabAgenti_Label1 = TranslateHelper.GetLabel("FunctionIncassi.Agenti");
                TabAgenti_Label2 = string.Empty;
                TabAgenti_Label3 = TranslateHelper.GetLabel("FunctionIncassi.SelezionareAgente");
                TabAgenti_Style3 = "labelRossaPiccola";
                IsAlertListaAgenti = true;

                IsActiveCollegamenti = false;
                PannelloCollegamentiAgente.Agente = null;
                PannelloCollegamentiCliente.Agente = null;

                IsAlertListaClienti = false;
                IsVisibleListaClienti = false;

                IsVisibileListaIncassi = false;
            }

            // Raised explicitly because the reset icon depends on the list's selection, which its
            // own setters do not announce here.
            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
        }

        #endregion

        #region Proprietà lista Clienti
        public ListaClientiViewModel ListaClientiModel { get; private set; }

        public bool IsAlertListaClienti
        {
            get => _isAlertListaClienti;
            set
            {
                _isAlertListaClienti = value;
                RaisePropertyChanged(nameof(IsAlertListaClienti));
            }
        }

        public bool IsVisibleListaClienti
        {
            get => _isVisibleListaClienti;
            set
            {
                _isVisibleListaClienti = value;
                RaisePropertyChanged(nameof(IsVisibleListaClienti));
            }
        }

        public string TabClienti_Label1
        {
            get => _tabClienti_Label1;
            set
            {
                _tabClienti_Label1 = value;
                RaisePropertyChanged(nameof(TabClienti_Label1));
            }
        }

        public string TabClienti_Label2
        {
            get => _tabClienti_Label2;
            set
            {
                _tabClienti_Label2 = value;
                RaisePropertyChanged(nameof(TabClienti_Label2));
            }
        }
      
        public string TabClienti_Label3
        {
            get => _tabClienti_Label3;
            set
            {
                _tabClienti_Label3 = value;
                RaisePropertyChanged(nameof(TabClienti_Label3));
            }
        }
       
        public string TabClienti_Style2
        {
            get => _tabClienti_Style2;
            set
            {
                _tabClienti_Style2 = value;
                RaisePropertyChanged(nameof(TabClienti_Style2));
            }
        }

        public string TabClienti_Style3
        {
            get => _tabClienti_Style3;
            set
            {
                _tabClienti_Style3 = value;
                RaisePropertyChanged(nameof(TabClienti_Style3));
            }
        }

        private bool _isAlertListaClienti;
        private bool _isVisibleListaClienti;
        private string _tabClienti_Label1;
        private string _tabClienti_Label2;
        private string _tabClienti_Label3;
        private string _tabClienti_Style2;
        private string _tabClienti_Style3;

        /// <summary>
        /// Besides the header, a client change can enable or disable the PDF button, so
        /// IsEnabledPDF is raised too.
        /// </summary>
        private void ListaClienti_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                SetRiferimentoClienteSelezionato();

                RaisePropertyChanged(nameof(IsEnabledPDF));
            }
        }

        /// <summary>
        /// With a client selected, the full client record is looked up by internal code for its
        /// Codice and Descrizione, and the payments tab is shown with a load prompt. Without one,
        /// the payments tab is hidden and the client tab shows a prompt. Only the client link
        /// panel's Cliente is changed; its agent is left as it was.
        /// </summary>
        private void SetRiferimentoClienteSelezionato()
        {
            if (ListaClientiModel.ItemSelezionato != null)
            {
                var riferimentoCliente =
                    GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente.ambienteCorrente,
                        ListaClientiModel.ItemSelezionato.DatiAmministrativiCliente.CodiceInternoCliente);
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionIncassi.Clienti");
                TabClienti_Label2 = riferimentoCliente.Codice;
                TabClienti_Label3 = riferimentoCliente.Descrizione;
                TabClienti_Style2 = "labelNera12(T)";
                TabClienti_Style3 = "labelNera12(T)";
                IsAlertListaClienti = false;

                IsActiveCollegamenti = true;
                PannelloCollegamentiCliente.Cliente = riferimentoCliente;

                TabIncassi_Label1 = string.Empty;
                TabIncassi_Label2 = TranslateHelper.GetLabel("FunctionIncassi.CaricaIncassi");
                TabIncassi_Label3 = string.Empty;
                TabIncassi_Style2 = "labelRossa15B(T)";
                IsAlertListaIncassi = true;
                IsVisibileListaIncassi = true;
            }
            else
            {
                TabClienti_Label1 = TranslateHelper.GetLabel("FunctionIncassi.Clienti");
                TabClienti_Label2 = string.Empty;
                TabClienti_Label3 = TranslateHelper.GetLabel("FunctionIncassi.SelezionareCliente");
                TabClienti_Style3 = "labelRossaPiccola";
                IsAlertListaClienti = true;

                IsActiveCollegamenti = false;
                PannelloCollegamentiCliente.Cliente = null;

                IsAlertListaIncassi = false;
                IsVisibileListaIncassi = false;
            }

            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
        }

        #endregion

        #region Proprietà lista incassi

        public ListaIncassiViewModel ListaIncassiModel { get; private set; }

        public bool IsVisibileListaIncassi
        {
            get => _isVisibileListaIncassi;
            set
            {
                _isVisibileListaIncassi = value;
                RaisePropertyChanged(nameof(IsVisibileListaIncassi));
            }
        }

        public bool IsAlertListaIncassi
        {
            get => _isAlertListaIncassi;
            set
            {
                _isAlertListaIncassi = value;
                RaisePropertyChanged(nameof(IsAlertListaIncassi));
            }
        }

        public string TabIncassi_Label1
        {
            get => _tabIncassi_Label1;
            set
            {
                _tabIncassi_Label1 = value;
                RaisePropertyChanged(nameof(TabIncassi_Label1));
            }
        }

        public string TabIncassi_Label2
        {
            get => _tabIncassi_Label2;
            set
            {
                _tabIncassi_Label2 = value;
                RaisePropertyChanged(nameof(TabIncassi_Label2));
            }
        }

        public string TabIncassi_Label3
        {
            get => _tabIncassi_Label3;
            set
            {
                _tabIncassi_Label3 = value;
                RaisePropertyChanged(nameof(TabIncassi_Label3));
            }
        }

        public string TabIncassi_Style2
        {
            get => _tabIncassi_Style2;
            set
            {
                _tabIncassi_Style2 = value;
                RaisePropertyChanged(nameof(TabIncassi_Style2));
            }
        }

        public string TabIncassi_Style3
        {
            get => _tabIncassi_Style3;
            set
            {
                _tabIncassi_Style3 = value;
                RaisePropertyChanged(nameof(TabIncassi_Style3));
            }
        }

        private bool _isVisibileListaIncassi;
        private bool _isAlertListaIncassi;
        private string _tabIncassi_Label1;
        private string _tabIncassi_Label2;
        private string _tabIncassi_Label3;
        private string _tabIncassi_Style2;
        private string _tabIncassi_Style3;

        /// <summary>
        /// A selection change only rewrites the payments header. A change to
        /// IsActiveIncassiNonInoltrati can change the selected client's not-forwarded amount, so
        /// IsEnabledPDF is recomputed.
        /// </summary>
        private void ListaIncassi_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ItemSelezionato")
            {
                SetRiferimentoIncassoSelezionato();
            }
            else if (e.PropertyName == "IsActiveIncassiNonInoltrati")
            {
                RaisePropertyChanged(nameof(IsEnabledPDF));
            }
        }

        /// <summary>
        /// IsAlertListaIncassi ends false in both branches. Only the third label and its style
        /// differ: cleared when a payment is selected, a prompt in labelRossaPiccola style when
        /// none is.
        /// </summary>
        private void SetRiferimentoIncassoSelezionato()
        {
            if (ListaIncassiModel.ItemSelezionato != null)
            {
                TabIncassi_Label1 = TranslateHelper.GetLabel("FunctionIncassi.Incassi");
                TabIncassi_Label2 = string.Empty;
                TabIncassi_Label3 = string.Empty;
                IsAlertListaIncassi = false;
            }
            else
            {
                TabIncassi_Label1 = TranslateHelper.GetLabel("FunctionIncassi.Incassi");
                TabIncassi_Label2 = string.Empty;
                TabIncassi_Label3 = TranslateHelper.GetLabel("FunctionIncassi.SelezionareIncasso");
                TabIncassi_Style3 = "labelRossaPiccola";
                IsAlertListaIncassi = false;
            }

            RaisePropertyChanged(nameof(IsIconaResetSelezioneVisibile));
        }

        #endregion

        #region Gestione incasso

        /// <summary>
        /// Holds a value only while the edit panel is open; ClosePanelGestioneIncasso disposes it
        /// and sets it back to null.
        /// </summary>
        private GestioneIncassoViewModel _gestioneIncassoModel;

        public GestioneIncassoViewModel GestioneIncassoModel
        {
            get => _gestioneIncassoModel;
            set
            {
                _gestioneIncassoModel = value;
                RaisePropertyChanged(nameof(GestioneIncassoModel));
            }
        }

        public Command ClosePanelGestioneIncassoCommand { get; private set; }

        private bool _isOpenPanelGestioneIncasso;

        public bool IsOpenPanelGestioneIncasso
        {
            get => _isOpenPanelGestioneIncasso;
            set
            {
                _isOpenPanelGestioneIncasso = value;
                RaisePropertyChanged(nameof(IsOpenPanelGestioneIncasso));
            }
        }

        /// <summary>
        /// Finds the payment whose IdIncasso, turned into text, equals the message payload.
        /// Example: "42" matches IdIncasso 42. If nothing matches, null is passed to
        /// GestioneIncassoViewModel. A client must be selected when the message arrives, because
        /// its code is read without a null check.
        /// </summary>
        private void OpenPanelGestioneIncasso(string idIncasso)
        {
            var inc = ListaIncassiModel.ListaIncassi.FirstOrDefault(i => i.Incasso.IdIncasso.ToString() == idIncasso)
                ?.Incasso;
            var codiceClienteSel = ListaClientiModel.ItemSelezionato.DatiAmministrativiCliente.CodiceInternoCliente;
            GestioneIncassoModel = new GestioneIncassoViewModel(inc, codiceClienteSel)
            {
                ClosePanelCommand = new Command(ClosePanelGestioneIncasso),
                ConfirmPanelCommand = new Command(ConfirmPanelGestioneIncasso)
            };
            IsOpenPanelGestioneIncasso = true;
        }

        /// <summary>
        /// A total of 0 or less is rejected with an alert. Payments with IdIncasso 0 first go
        /// through a payment-type popup and are saved only from its confirm button. Payments with
        /// any other id are rebuilt and saved at once.
        /// </summary>
        private void ConfirmPanelGestioneIncasso()
        {
            var totaleIncassato = GestioneIncassoModel.TotaleIncassato;
            var inc = GestioneIncassoModel.Incasso;
            if (totaleIncassato > 0)
            {
                if (inc.IdIncasso == 0)
                {
                    // Nothing is saved when the popup opens; saving waits for its ConfirmCommand.
                    var gestioneTipoPagamentoPopUp = new GestioneTipoPagamentoPopUpViewModel(inc, 650, 600);
                    PopUpManager.OpenPopUp(gestioneTipoPagamentoPopUp);

                    gestioneTipoPagamentoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

                    gestioneTipoPagamentoPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        // The payment type is taken from the first selected entry and stays null
                        // if none is selected.
                        inc.Nota = gestioneTipoPagamentoPopUp.LabelNotaPagamento;
                        inc.TipoIncasso = gestioneTipoPagamentoPopUp.ListaTipiPagamento
                            .FirstOrDefault(i => i.IsSelectedTipoPagamento)?.TipoIncasso;

                        // The counter is captured by the Select lambda, and ToList runs it at
                        // once. Example: three selected detail rows get numbers 1, 2 and 3,
                        // leaving the counter at 4 for the deposit row.
                        var progressivoScadenze = 1;
                        // Only rows that are both marked as selected and are document detail rows
                        // become ScadenzaXIncasso entries.
                        inc.ScadenzeXIncasso = GestioneIncassoModel.ListaIncassixScadenze
                            .Where(i => i.IsDocumentSelected && i.IsCellaDettaglioDocumento)
                            .Select(i => i.Scadenza.GetScadenzaXIncasso(inc, progressivoScadenze++,
                                Ambiente.ambienteCorrente.UtenteCorrente.CodiceInterno)).ToList();
                        // Only the first deposit row is considered; its ImportoAcconto becomes one
                        // extra entry.
                        var accontoIncassoSelezionato =
                            GestioneIncassoModel.ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaAcconto);
                        if (accontoIncassoSelezionato != null)
                        {
                            // The deposit entry is not tied to a document: it gets an empty
                            // ChiaveDocumento and the current time for every date. It copies
                            // IdIncasso, which is 0 in this branch.
                            var scadenzaXIncasso = new ScadenzaXIncasso()
                            {
                                IdIncasso = inc.IdIncasso,
                                ProgressivoXIncasso = progressivoScadenze,
                                PkPartita = new ChiaveDocumento(),
                                DataScadenza = DateTime.Now,
                                DataRegistrazione = DateTime.Now,
                                DataOraUltimoAggiornamento = DateTime.Now,
                                Importo = accontoIncassoSelezionato.ImportoAcconto,
                                IsDefinitivoOProvvisorio = inc.IsDefinitivoOProvvisorio,
                                CodiceInternoUtente = Ambiente.ambienteCorrente.UtenteCorrente.CodiceInterno,
                                IdElaborazioneBMS = 0,
                                IsAcconto = true
                            };
                            inc.ScadenzeXIncasso.Add(scadenzaXIncasso);
                        }

                        // The save must come before the close, because closing disposes
                        // GestioneIncassoModel and sets it to null, and the rows were read from
                        // it.
                        ListaIncassiModel.SaveIncasso(inc);
                        ClosePanelGestioneIncasso();
                    });
                }
                else
                {
                    // Same construction as the new-payment branch, but the note and payment type
                    // already stored on the payment are kept.
                    var progressivoScadenze = 1;
                    inc.ScadenzeXIncasso = GestioneIncassoModel.ListaIncassixScadenze
                        .Where(i => i.IsDocumentSelected && i.IsCellaDettaglioDocumento)
                        .Select(i => i.Scadenza.GetScadenzaXIncasso(inc, progressivoScadenze++,
                            Ambiente.ambienteCorrente.UtenteCorrente.CodiceInterno)).ToList();
                    var accontoIncassoSelezionato =
                        GestioneIncassoModel.ListaIncassixScadenze.FirstOrDefault(i => i.IsCellaAcconto);
                    if (accontoIncassoSelezionato != null)
                    {
                        var scadenzaXIncasso = new ScadenzaXIncasso()
                        {
                            IdIncasso = inc.IdIncasso,
                            ProgressivoXIncasso = progressivoScadenze,
                            PkPartita = new ChiaveDocumento(),
                            DataScadenza = DateTime.Now,
                            DataRegistrazione = DateTime.Now,
                            DataOraUltimoAggiornamento = DateTime.Now,
                            Importo = accontoIncassoSelezionato.ImportoAcconto,
                            IsDefinitivoOProvvisorio = inc.IsDefinitivoOProvvisorio,
                            CodiceInternoUtente = Ambiente.ambienteCorrente.UtenteCorrente.CodiceInterno,
                            IdElaborazioneBMS = 0,
                            IsAcconto = true
                        };
                        inc.ScadenzeXIncasso.Add(scadenzaXIncasso);
                    }

                    ListaIncassiModel.SaveIncasso(inc);
                    ClosePanelGestioneIncasso();
                }
            }
            else
            {
                // Reached when TotaleIncassato is 0 or below, because the check above needs a
                // value strictly greater than 0.
                PopUpManager.OpenAlertPopUp("Attenzione!",
                    "Non è possibile salvare le modifiche effettuate perchè l'importo incassato risulta inferiore a 0",
                    "Ok", 400, 250);
            }
        }

        /// <summary>
        /// Also works when no panel is open, since the model is accessed with a null-conditional
        /// call.
        /// </summary>
        private void ClosePanelGestioneIncasso()
        {
            GestioneIncassoModel?.Dispose();
            GestioneIncassoModel = null;
            IsOpenPanelGestioneIncasso = false;
        }

        #endregion

        #region Proprietà Filtro

        public PannelloParametriFiltroViewModel PannelloParametriFiltroViewModel { get; private set; }

        #endregion

        #region Proprietà Impostazioni

        private bool _isVisibilePannelloImpostazioni;

        public bool IsVisibilePannelloImpostazioni
        {
            get => _isVisibilePannelloImpostazioni;
            set
            {
                _isVisibilePannelloImpostazioni = value;
                RaisePropertyChanged(nameof(IsVisibilePannelloImpostazioni));
                RaisePropertyChanged(nameof(LabelImpostazioni));
            }
        }

        /// <summary>
        /// The label key depends on whether the settings panel is open; the setter raises this
        /// property whenever the flag changes.
        /// </summary>
        public string LabelImpostazioni =>
            !IsVisibilePannelloImpostazioni
                ? TranslateHelper.GetLabel("FunctionIncassi.Impostazioni>")
                : TranslateHelper.GetLabel("FunctionIncassi.<Impostazioni");

        #endregion

        #region Filtri e impostazioni

        /// <summary>
        /// A specific client in the filter takes priority. When one is set, only its code and
        /// address code are used and the geographic and category filters are ignored. Example: a
        /// client plus a region filter sends a null region. The "overdue only" toggle applies in
        /// both cases.
        /// </summary>
        public void PannelloImpostazioni_Search()
        {
            string codiceClienteFiltro = null;
            string indirizzoClienteFiltro = null;
            string nazioneFiltro = null;
            string regioneFiltro = null;
            string provinciaFiltro = null;
            string zonaFiltro = null;
            string categoriaStatisticaFiltro = null;
            string categoriaAttivitaFiltro = null;

            var selectedCliente = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Cliente;
            if (selectedCliente != null)
            {
                codiceClienteFiltro = selectedCliente.CodiceInterno;
                indirizzoClienteFiltro = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Indirizzo?.Codice;
            }
            else
            {
                nazioneFiltro = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Nazione?.Codice;
                regioneFiltro = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Regione?.Codice;
                provinciaFiltro = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Provincia?.Codice;
                zonaFiltro = PannelloParametriFiltroViewModel.ParametriFiltroCliente.Zona?.Codice;
                categoriaStatisticaFiltro = PannelloParametriFiltroViewModel.ParametriFiltroCliente.CategoriaStatistica
                    ?.Codice;
                categoriaAttivitaFiltro = PannelloParametriFiltroViewModel.ParametriFiltroCliente.CategoriaAttivita
                    ?.Codice;
            }

            var considerSoloScaduto = PannelloParametriFiltroViewModel.ParametriFiltroCliente.IsToggledScaduto;

            // Agents and clients receive identical parameters, so both lists are filtered the same
            // way.
            ListaAgentiModel?.SetParametriDiLancio(codiceClienteFiltro, indirizzoClienteFiltro, nazioneFiltro,
                regioneFiltro, provinciaFiltro, zonaFiltro, categoriaStatisticaFiltro, categoriaAttivitaFiltro,
                considerSoloScaduto);
            ListaClientiModel?.SetParametriDiLancio(codiceClienteFiltro, indirizzoClienteFiltro, nazioneFiltro,
                regioneFiltro, provinciaFiltro, zonaFiltro, categoriaStatisticaFiltro, categoriaAttivitaFiltro,
                considerSoloScaduto);
            // Loaded payments are cleared because they may no longer match the new filters.
            ListaIncassiModel?.ClearDatiCaricati();

            CloseAllPanels();

            // Captured before GestioneAutoSelezione, because that call may switch to another tab.
            var wasActiveListaIncassi = IsActiveListaIncassi;
            GestioneAutoSelezione();

            // When the payments tab stays active, ShowListaIncassi returns early, so the cleared
            // payments are loaded here.
            if (wasActiveListaIncassi && IsActiveListaIncassi && ListaIncassiModel != null)
            {
                ListaIncassiModel.LoadDatiIncassi(
                    ListaClientiModel.ItemSelezionato?.DatiAmministrativiCliente.CodiceInternoCliente);
                SetRiferimentoIncassoSelezionato();
            }
        }

        /// <summary>
        /// Multi-agent users: the agents are loaded, and if exactly one exists it is selected and
        /// its clients are loaded. With exactly one client, that client is selected and the
        /// payments tab opens; otherwise the client tab opens. Zero or several agents leave the
        /// user on the agent tab. Single-agent users load all clients with a null agent and follow
        /// the same one-client rule. Example: 1 agent and 3 clients ends on the client tab with the
        /// agent selected.
        /// </summary>
        private void GestioneAutoSelezione()
        {
            if (_isUtenteMultiAgente)
            {
                ListaAgentiModel.LoadListaScadenziarioAgenti(false);

                if (ListaAgentiModel.ListaAgenti.Count == 1)
                {
                    // Selecting here goes through the same PropertyChanged path as a user click,
                    // so the headers update.
                    ListaAgentiModel.ItemSelezionato = ListaAgentiModel.ListaAgenti.FirstOrDefault();

                    var codiceAgente = ListaAgentiModel.ItemSelezionato?.DatiAmministrativiAgente.Agente.CodiceInterno;
                    // The clients are loaded here directly, because ShowListaClienti returns early
                    // when the client tab is already active.
                    ListaClientiModel.LoadListaClienti(codiceAgente, false, false);

                    if (ListaClientiModel.ListaClienti.Count == 1)
                    {
                        ListaClientiModel.ItemSelezionato = ListaClientiModel.ListaClienti.FirstOrDefault();
                        ShowListaIncassi();
                    }
                    else
                    {
                        ShowListaClienti();
                    }
                }
                else
                {
                    ShowListaAgenti();
                }
            }
            else
            {
                ListaClientiModel.LoadListaClienti(null, false, false);
                if (ListaClientiModel.ListaClienti.Count == 1)
                {
                    ListaClientiModel.ItemSelezionato = ListaClientiModel.ListaClienti.FirstOrDefault();
                    ShowListaIncassi();
                }
                else
                {
                    ShowListaClienti();
                }
            }
        }

        #endregion
        
        #region Pannello collegamenti
        
        public PannelloCollegamentiAgenteViewModel PannelloCollegamentiAgente { get; private set; }

        public PannelloCollegamentiClienteViewModel PannelloCollegamentiCliente { get; private set; }

        private bool _isActiveCollegamenti;

        public bool IsActiveCollegamenti
        {
            get => _isActiveCollegamenti;
            set
            {
                _isActiveCollegamenti = value;
                RaisePropertyChanged(nameof(IsActiveCollegamenti));
            }
        }
        
        private bool _isVisibilePannelloCollegamenti;

        public bool IsVisibilePannelloCollegamenti
        {
            get => _isVisibilePannelloCollegamenti;
            set
            {
                _isVisibilePannelloCollegamenti = value;
                RaisePropertyChanged(nameof(IsVisibilePannelloCollegamenti));
                RaisePropertyChanged(nameof(LabelCollegamenti));
            }
        }

        private bool _isVisibilePannelloCollegamentiAgenti;
        /// <summary>
        /// Unlike the other flags, this setter notifies only when the value actually changes.
        /// </summary>
        public bool IsVisibilePannelloCollegamentiAgenti
        {
            get => _isVisibilePannelloCollegamentiAgenti;
            set
            {
                if (_isVisibilePannelloCollegamentiAgenti != value)
                {
                    _isVisibilePannelloCollegamentiAgenti = value;
                    RaisePropertyChanged(nameof(IsVisibilePannelloCollegamentiAgenti));
                }
            }
        }

        private bool _isVisibilePannelloCollegamentiClienti;
        public bool IsVisibilePannelloCollegamentiClienti
        {
            get => _isVisibilePannelloCollegamentiClienti;
            set
            {
                if (_isVisibilePannelloCollegamentiClienti != value)
                {
                    _isVisibilePannelloCollegamentiClienti = value;
                    RaisePropertyChanged(nameof(IsVisibilePannelloCollegamentiClienti));
                }
            }
        }

        /// <summary>
        /// The label key depends on whether the links panel is open; the
        /// IsVisibilePannelloCollegamenti setter raises this property.
        /// </summary>
        public string LabelCollegamenti =>
            !IsVisibilePannelloCollegamenti
                ? TranslateHelper.GetLabel("FunctionIncassi.<Collegamenti")
                : TranslateHelper.GetLabel("FunctionIncassi.Collegamenti>");
        #endregion
    }
}

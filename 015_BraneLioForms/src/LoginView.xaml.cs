/*
 * Login screen for a Xamarin.Forms app. It picks an installation instance, rebuilds the shared
 * environment `Login.BraneLio.Ambiente.ambienteCorrente` for that instance, fills in stored
 * credentials, and decides how the point-of-sale field looks. Construction runs LoginInit, which
 * binds a LoginModel and calls SetContenuto. SetContenuto calls SetDBInstance and
 * GestionePuntoVendita, and the tap handlers for instance, point of sale and language go back into
 * that same path. ValidateUser checks the fields, looks up the user, saves the login settings and
 * starts a ControlloBlocco check; its result leads to CheckUpdateBeforeLogin, then
 * LoadCacheIniziali, which finally raises logged. The environment, App.AmbienteBase, the label
 * cache and the popup manager are all global, so the order of these calls matters.
 */
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.BloccoApplicazione;
using BraneLio.Forms.UtilityMvvm.PopUp;
using RalsaZa;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentView, IIdentity
	{
        #region Variabili di Classe

        /// <summary>
        /// Valore impostato sul db DAL per indicare che un Utente/Installazione non ha un punto vendita
        /// </summary>
        private string CPVENTUTTI = "ALL_PV";

        /// <summary>
        /// Descrizione del valore impostato sul db DAL per indicare che un Utente/Installazione non ha un punto vendita
        /// </summary>
        private string CPVENTUTTIDESC { get { return BraneLio.Forms.TranslateHelper.GetLabel(this, "TuttiPVDESC"); } }

        /// <summary>
        /// Lista punti vendita abilitati all'utente corrente
        /// </summary>
        private List<Login.BraneLio.Entity.CoppiaValori> cpven { get; set; }

        /// <summary>
        /// Identificativo alfanumerico Punto vendita
        /// </summary>
        public string cpVenSelezionato;

        /// <summary>
        /// Istanza corrente scelta dall'utente
        /// </summary>
        public Instance instanceCur;

        /// <summary>
        /// Lista che contiene le istanze dell'applicazione
        /// </summary>
        public List<Instance> instances
        {
            // Read fresh on every access, so it reflects the most recent
            // InstancesManager.ReloadInstances call made by SetContenuto.
            get { return InstancesManager.ListCurrentInstances; }
        }

        /// <summary>
        /// istanza iniziale se diversa da null andrà a costruire la vista di login di quella specifica istanza
        /// </summary>
        public Instance instanceIniziale { get; set; }

        /// <summary>
        /// Model che costruisce la Forms View Login
        /// </summary>
        public LoginModel model;

        /// <summary>
        /// Codice Società
        /// </summary>
        private string GetCodSoc
        {
            get
            {
                // Returns an empty string, not null, when no instance is chosen. The
                // string.IsNullOrEmpty test in SetContenuto then treats "no instance" the same as
                // a missing company code.
                if (instanceCur == null) return "";
                return instanceCur.CodiceSocietario;
            }
        }

        /// <summary>
        /// Raised by LoadCacheIniziali, with null sender and args, once the login has passed every
        /// check and the optional caches are loaded.
        /// </summary>
        public event EventHandler logged;
        /// <summary>
        /// Raised by TapClose, and by ForzaSincronizzazione after its sync view closes, whether or
        /// not the sync was cancelled.
        /// </summary>
        public event EventHandler closed;
        /// <summary>
        /// Raised only by TapPlus, and only when something is subscribed.
        /// </summary>
        public event EventHandler addInstance;

        #endregion

        #region Costruttore

        public LoginView()
		{
            // All setup is done in LoginInit, so the constructor does nothing else.
            LoginInit();
        }

        public string MyMBId => "LoginView";

        #endregion

        private void LoginInit()
        {
            // The model is created and set as BindingContext before the XAML is built, so the
            // controls find their context as they are created. SetContenuto runs last because it
            // writes model properties those controls are bound to.
            model = new LoginModel(this);
            BindingContext = model;

			InitializeComponent();

            SetContenuto();
        }

        #region Metodi di UI

        /// <summary>
        /// The override has an empty body, so the base OnParentSet does not run for this view.
        /// </summary>
        protected override void OnParentSet()
        {
        }

        /// <summary>
        /// Se abilitata gestione punti vendita impostato la Forms label/button punti vendita
        /// </summary>
        public void GestionePuntoVendita()
		{
            // Does nothing until an instance is chosen and a user code is present. enTextChanged
            // calls this method on every text change, so typing a user code re-evaluates the point
            // of sale on each keystroke.
            if (instanceCur == null || string.IsNullOrEmpty(model.enUser))
                return;

            IAmbiente tmpAmbiente = Login.BraneLio.Ambiente.ambienteCorrente;
            // When the environment has no current user, the outer else hides and clears the
            // point-of-sale field.
            if (tmpAmbiente.UtenteCorrente != null)
            {
                model.iL_visible = tmpAmbiente.ParametriDAL.IsAbilitatoMultilingua;
                if(tmpAmbiente.ParametriDAL.IsAbilitataGestionePuntiVendita)
                {
                    // cpven holds the points of sale visible in this environment. TapPuntoVendita
                    // later builds its popup list from the same field.
                    cpven = GestioneLogistica.GetListaPVVisibili(tmpAmbiente);

                    // With no visible point of sale, the all-value is stored and an alert is
                    // shown. The early return skips the final update of cpVenSelezionato, so that
                    // field keeps its previous value.
                    if (cpven.Count == 0)
                    {
                        GestioneLogin.SetPuntoVenditaImpostato(tmpAmbiente, CPVENTUTTI);

                        // Se utente non ha punti vendita visibili sull'utente settato il default
                        BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(BraneLio.Forms.TranslateHelper.GetLabel(this, "Attenzione"), BraneLio.Forms.TranslateHelper.GetLabel(this, "CodPVNotFound"), "OK");

                        return;
                    }
                    else if (cpven.Count == 1)      // Un solo pv visibile all'utente
                    {
                        // Example with a single visible point P1. If the stored value is anything
                        // other than the all-value (another code or empty), P1 is stored. With
                        // all-points enabled, P1 is then shown but disabled; otherwise the field
                        // is hidden. If the stored value is the all-value and all-points is
                        // enabled, the field shows the all-description, is enabled and stays on
                        // the all-value. Otherwise P1 is stored and the field is hidden and
                        // disabled.
                        if (GestioneLogin.GetPuntoVenditaImpostato(tmpAmbiente) != CPVENTUTTI)  // Se l'utente ha già un punto vendita impostato utilizzo quello
                        {
                            if (tmpAmbiente.ParametriDAL.IsAbilitataTuttiPuntiVendita)
                            {
                                model.enPV = cpven[0].Descrizione;
                                model.enPV_isEnabled = false;
                                model.enPV_isVisible = true;
                                GestioneLogin.SetPuntoVenditaImpostato(tmpAmbiente, cpven[0].Codice);
                            }
                            else
                            {
                                model.enPV = cpven[0].Descrizione;
                                model.enPV_isVisible = false;
                                GestioneLogin.SetPuntoVenditaImpostato(tmpAmbiente, cpven[0].Codice);
                            }
                        }
                        else // Altrimenti inizializzo quello della lista
                        {
                            if (tmpAmbiente.ParametriDAL.IsAbilitataTuttiPuntiVendita)
                            {
                                model.enPV = CPVENTUTTIDESC;
                                model.enPV_isEnabled = true;
                                model.enPV_isVisible = true;
                                GestioneLogin.SetPuntoVenditaImpostato(tmpAmbiente, CPVENTUTTI);
                            }
                            else
                            {
                                model.enPV = cpven[0].Descrizione;
                                model.enPV_isEnabled = false;
                                model.enPV_isVisible = false;
                                GestioneLogin.SetPuntoVenditaImpostato(tmpAmbiente, cpven[0].Codice);
                            }
                        }
                    }
                    else if(cpven.Count > 1) // se utente ha più di un punto vendita visibile
                    {
                        // With two or more visible points, the field is always shown and editable;
                        // only the selected value differs between the branches below.
                        model.enPV_isEnabled = true;
                        model.enPV_isVisible = true;

                        // Recupero pv impostato
                        String tmpCPVen = GestioneLogin.GetPuntoVenditaImpostato(tmpAmbiente);

                        // Se punto vendita non sia il predefinito "Tutti"
                        if (tmpCPVen != CPVENTUTTI)
                        {
                            // Se il pv impostato non è null ed è tra quelli visibili dall'utente
                            if (!string.IsNullOrEmpty(tmpCPVen) && cpven.Select(x => x.Codice).ToArray().Contains(tmpCPVen))
                            {
                                // Salvo pv impostato e inserisco label descrizione
                                GestioneLogin.SetPuntoVenditaImpostato(tmpAmbiente, tmpCPVen);
                                // First cannot fail here because the Contains check just above
                                // confirmed a matching code. Example: with visible P1 and P2, a
                                // stored P2 is kept and P2's description is shown. A stored P9 or
                                // an empty value falls back to the all-value, whatever
                                // IsAbilitataTuttiPuntiVendita says.
                                model.enPV = cpven.Where(x => x.Codice == tmpCPVen).First().Descrizione;
                            }
                            else
                            {
                                // Se il pv non sia tra quelli visibili dall'utente o sia null imposto default "All"
                                GestioneLogin.SetPuntoVenditaImpostato(tmpAmbiente, CPVENTUTTI);
                                // Covers a stored code that is empty or no longer visible: the
                                // stored value is rewritten to the all-value.
                                model.enPV = CPVENTUTTIDESC;
                            }
                        }
                        else //Se punto vendita sia impostato a "Tutti" mantengo default
                        {
                            model.enPV = CPVENTUTTIDESC;
                            GestioneLogin.SetPuntoVenditaImpostato(tmpAmbiente, CPVENTUTTI);
                        }
                    }

                    // Imposto punto vendita di fine metodo
                    cpVenSelezionato = GestioneLogin.GetPuntoVenditaImpostato(tmpAmbiente);
                }
                else
                {
                    // Point-of-sale management is off: the field is cleared and hidden, while
                    // cpven and cpVenSelezionato keep their earlier contents.
                    model.enPV = "";
                    model.enPV_isVisible = false;
                }
            }
            else
            {
                model.enPV = "";
                model.enPV_isVisible = false;
            }
        }

        /// <summary>
        /// Inzializzazione contenuto
        /// </summary>
        private void SetContenuto()
        {
            // The reload comes first, so the instance count and the IsDefault flags match what is
            // stored. This includes a default just set by TapCodiceAziendale.
            InstancesManager.ReloadInstances();

            if (instances.Count > 1)
            {
                model.enCodAzie_isEnable = false;
                model.enCodAzie_isVisible = true;

                // SingleOrDefault throws if more than one instance is flagged IsDefault. With none
                // flagged, the first instance in the list is used.
                instanceCur = instances.SingleOrDefault(x => x.IsDefault);

                if (instanceCur == null) instanceCur = instances[0];
            }
            else if (instances.Count == 1)
            {
                model.enCodAzie_isEnable = false;
                model.enCodAzie_isVisible = true;

                instanceCur = instances[0];
            }
            else
            {
                //Attenzione
                //Codice Azienda non riconosciuto
                BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(BraneLio.Forms.TranslateHelper.GetLabel(this, "Attenzione"), BraneLio.Forms.TranslateHelper.GetLabel(this, "NoCodAzFound"), "Ok");
                // With no instances an alert is shown and the method returns.
                // GestionePuntoVendita, ShowAccediButton and the autologin block are all skipped,
                // so the access button keeps its current state.
                return;
            }
            if (instanceCur != null)
            {
                // The environment is rebuilt for the instance before anything below reads culture,
                // labels or users from it.
                SetDBInstance(instanceCur);
                App.AmbienteBase.UserCulture = instanceCur.CodiceLingua;
                // Labels for the instance's language are loaded into the shared cache. Clearing
                // BindingContext and setting it back forces every binding to re-read, so
                // translated texts refresh.
                CacheUtility.LabelDictionary = GestioneUtility.GetLabels(Login.BraneLio.Ambiente.ambienteCorrente, App.AmbienteBase.UserCulture) as Dictionary<string, string>;
                BindingContext = null;
                BindingContext = model;

                // Shows the instance description, or the company code when the description is
                // empty.
                model.enCodAzie = (!string.IsNullOrEmpty(instanceCur.Descrizione) ? instanceCur.Descrizione : instanceCur.CodiceSocietario);

                // Runs whatever the remember flag is, after SetDBInstance has filled or cleared
                // the fields. A user found by GetDatiDiBase supplies name, code and password;
                // otherwise the stored user and password are used.
                Login.BraneLio.Entity.Utente tmp = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetDatiDiBase(Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario, GestioneLogin.GetUtente(Login.BraneLio.Ambiente.ambienteCorrente));

                if (tmp != null)
                {
                    model.enNome = tmp.Descrizione;
                    model.enUser = tmp.Codice;
                    model.enPass = tmp.Password;
                }
                else
                {
                    model.enNome = string.Empty;
                    model.enUser = GestioneLogin.GetUtente(Login.BraneLio.Ambiente.ambienteCorrente);
                    model.enPass = GestioneLogin.GetPassword(Login.BraneLio.Ambiente.ambienteCorrente);
                }
                // Matches the language list on UserCulture. The result is null when no language
                // has that code.
                model.enLingua = (Login.BraneLio.Ambiente.ambienteCorrente.UtilityDAL.GetListaLingue().FirstOrDefault(i => i.Codice == App.AmbienteBase.UserCulture))?.Descrizione;
                // Tells the view to re-read the logo binding for the instance now selected.
                model.OnPropertyChanged("imgLogo_source");


                // Recuperiamo l'utente completo per inizializzare l'ambiente
                if (string.IsNullOrEmpty(model.enUser) || string.IsNullOrEmpty(GetCodSoc))
                {
                    // Without a user code or company code, an empty Utente is still set, so
                    // UtenteCorrente stays non-null for later code.
                    Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente = new Login.BraneLio.Entity.Utente();
                }
                else
                {
                    // A minimal user holding the code and company is set first, so the ?? on the
                    // next line keeps it when GestioneSoggetto.GetUtente returns null. The
                    // environment's company code then follows the user's.
                    Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente = new Login.BraneLio.Entity.Utente { Codice = model.enUser, CodiceSocietario = GetCodSoc };
                    Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente = GestioneSoggetto.GetUtente(Login.BraneLio.Ambiente.ambienteCorrente, GetCodSoc, model.enUser) ?? Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente;
                    Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario = Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario;
                }
            }
            else
            {
                // No current instance: every login field is cleared and remember is unchecked.
                model.enNome = string.Empty;
                model.enCodAzie = string.Empty;
                model.enUser = string.Empty;
                model.enPass = string.Empty;
                model.enLingua = string.Empty;
                model.cbRemember_check = false;
            }

            // Recomputed only after the fields above are filled, because both read model.enUser
            // and model.enCodAzie.
            GestionePuntoVendita();
            ShowAccediButton();

            // Gestione autologin da release build
            if(App.SetAutoLogin != null && App.SetAutoLogin.Length == 4)
            {
                // Runs only when App.SetAutoLogin has exactly four entries. The first three fill
                // company, user and password, and the fourth is not read here. It runs after
                // GestionePuntoVendita and ShowAccediButton, so neither is recomputed for these
                // values. The user, password and point-of-sale fields are then locked or hidden.
                model.enCodAzie_isEnable = false;
                model.enCodAzie_isVisible = true;

                instanceCur = instances[0];

                model.enCodAzie = App.SetAutoLogin[0];
                model.enNome = string.Empty;
                model.enUser = App.SetAutoLogin[1];
                model.enPass = App.SetAutoLogin[2];
                model.cbRemember_check = false;

                model.enPass_isEnabled = false;
                model.enUser_isEnabled = false;
                model.enPuntovendita_visible = false;
            }

        }

        /// <summary>
        /// Imposta e inizializza ambiente istallazione scelte dall'utente
        /// </summary>
        /// <param name="instance"></param>
        public void SetDBInstance(Instance instance)
        {
            // The old connection is released before a new environment replaces the global one.
            App.AmbienteBase.Platform.DisposeConnection();

            Login.BraneLio.Ambiente.ambienteCorrente = App.AmbienteBase.Platform.GetNewAmbiente();
            // GetCodSoc reads instanceCur, not the instance argument, so callers must set
            // instanceCur to the same instance before calling.
            Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario = GetCodSoc;

            Login.BraneLio.Ambiente.ambienteCorrente.FolderInstance = App.AmbienteBase.Platform.GetDirectoryName(instance.Folder);
            Login.BraneLio.Ambiente.ambienteCorrente.UserCulture = App.AmbienteBase.UserCulture;

            // The DAL is attached to the new environment first, and only then is UpdateDAL run on
            // it.
            App.AmbienteBase.Platform.SetAmbienteDAL(Login.BraneLio.Ambiente.ambienteCorrente, true);

            Login.BraneLio.Ambiente.ambienteCorrente.Platform.UpdateDAL();

            // With remember-password stored in this environment, the user's name, code, password
            // and language are prefilled and the box is ticked. Otherwise everything is cleared.
            if (GestioneLogin.GetRicordaPassword(Login.BraneLio.Ambiente.ambienteCorrente))
            {
                Login.BraneLio.Entity.Utente tmp = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetDatiDiBase(Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario, GestioneLogin.GetUtente(Login.BraneLio.Ambiente.ambienteCorrente));

                if (tmp != null)
                {
                    model.enNome = tmp.Descrizione;
                    model.enUser = tmp.Codice;
                    model.enPass = tmp.Password;
                }
                else
                {
                    model.enNome = string.Empty;
                    model.enUser = GestioneLogin.GetUtente(Login.BraneLio.Ambiente.ambienteCorrente);
                    model.enPass = GestioneLogin.GetPassword(Login.BraneLio.Ambiente.ambienteCorrente);
                }
                model.enLingua = (Login.BraneLio.Ambiente.ambienteCorrente.UtilityDAL.GetListaLingue().FirstOrDefault(i => i.Codice == Login.BraneLio.Ambiente.ambienteCorrente.UserCulture))?.Descrizione;
                model.cbRemember_check = true;
            }
            else
            {
                model.enNome = string.Empty;
                model.enUser = string.Empty;
                model.enPass = string.Empty;
                model.enLingua = string.Empty;
                model.cbRemember_check = false;
            }

            // Recomputes the point of sale against the freshly built environment. SetContenuto
            // calls it again after its own prefill.
            GestionePuntoVendita();
        }

        #region BUTTON CLICK

        /// <summary>
        /// Open a PopUp allowing the user to choose a different instance of the app
        /// </summary>
        public void TapCodiceAziendale(Object sender, EventArgs e)
        {
            // Instances are sorted by description and turned into code/description pairs. With
            // exactly one instance there is nothing to choose, so no popup opens.
            var tmpInstances = instances.OrderBy(c => c.Descrizione).Select(x => new Login.BraneLio.Entity.CoppiaValori(x.CodiceInstallazione, x.Descrizione)).ToList();
            if (tmpInstances.Count == 1) return;

            // The current instance, if any, is preselected in the list.
            Login.BraneLio.Entity.CoppiaValori itemSelected = instanceCur != null ? new Login.BraneLio.Entity.CoppiaValori(instanceCur.CodiceInstallazione, instanceCur.Descrizione) : null;

            ListaGenericaPopUpViewModel tmpPopupModel = new ListaGenericaPopUpViewModel(BraneLio.Forms.TranslateHelper.GetLabel(this, "SelezionaDB"), tmpInstances, itemSelected, 450, 500);

            UtilityMvvm.PopUp.PopUpManager.OpenPopUp(tmpPopupModel);
            tmpPopupModel.CloseCommand = new Command(() =>
            {
                UtilityMvvm.PopUp.PopUpManager.ClosePopUp();
            });
            tmpPopupModel.ConfirmCommand = new Command(() =>
            {
                UtilityMvvm.PopUp.PopUpManager.ClosePopUp();
                // The choice is matched back by installation code. If no instance matches, nothing
                // changes.
                Instance tmpInstance = instances.SingleOrDefault(x => x.CodiceInstallazione == tmpPopupModel.ItemSelezionato.Codice);
                if (tmpInstance != null)
                {
                    instanceCur = tmpInstance;
                    model.enCodAzie = tmpInstance.Descrizione;

                    // The chosen instance is flagged and saved as default, so the ReloadInstances
                    // inside SetContenuto selects it again instead of the previous default.
                    tmpInstance.IsDefault = true;
                    App.AmbienteBase.Platform.SetInstanceDefault(tmpInstance);
                    SetContenuto();
                    model.OnPropertyChanged("imgLogo_source");
                }
            });
        }

        /// <summary>
        /// On Punto Vendita button click trigger
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TapPuntoVendita(Object sender, EventArgs e)
        {
            // The popup list is a copy of cpven, so inserting the all-entry never changes cpven
            // itself.
            CoppiaValori itemSelected = null;

            List<CoppiaValori> cpvenApp = new List<CoppiaValori>();

            if(cpven != null && cpven.Count > 0)
            {
                cpvenApp.AddRange(cpven);

                if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataTuttiPuntiVendita)
                {
                    // The all-entry goes first in the list, and only when all-points selection is
                    // enabled.
                    cpvenApp.Insert(0, new CoppiaValori(CPVENTUTTI, CPVENTUTTIDESC));
                }

                // The preselection is looked up in cpven, not in the copy. When cpVenSelezionato
                // holds the all-value, nothing is preselected.
                itemSelected = cpven.SingleOrDefault(x => x.Codice == cpVenSelezionato);
            }

            ListaGenericaPopUpViewModel tmpPopupModel = new ListaGenericaPopUpViewModel(BraneLio.Forms.TranslateHelper.GetLabel(this, "SelezionaPV"), cpvenApp, itemSelected, 450, 500);
            UtilityMvvm.PopUp.PopUpManager.OpenPopUp(tmpPopupModel);
            tmpPopupModel.CloseCommand = new Command(() =>
            {
                UtilityMvvm.PopUp.PopUpManager.ClosePopUp();
            });
            tmpPopupModel.ConfirmCommand = new Command(() =>
            {
                UtilityMvvm.PopUp.PopUpManager.ClosePopUp();
                // An empty code is kept as null. The code, or null, is then saved as the stored
                // point of sale below.
                if (string.IsNullOrEmpty(tmpPopupModel.ItemSelezionato.Codice))
                {
                    cpVenSelezionato = null;
                }
                else
                {
                    cpVenSelezionato = tmpPopupModel.ItemSelezionato.Codice;
                }
                model.enPV = tmpPopupModel.ItemSelezionato.Descrizione;

                Login.BraneLio.BLL.GestioneLogin.SetPuntoVenditaImpostato(Login.BraneLio.Ambiente.ambienteCorrente, cpVenSelezionato);
            });
        }

        /// <summary>
        /// Aggiunta istanza nuova oppure pwd primo caricamento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TapPlus(Object sender, EventArgs e)
        {
            
            // The only action is to notify the subscriber; adding an instance is left to the
            // handler.
            if(addInstance != null)
            {
                addInstance.Invoke(this, null);
            }    
        }

        /// <summary>
        /// On trashbin icon clicked trigger
        /// </summary>
        void DeleteIstanceTapped(Object sender, EventArgs e)
        {
            // The settings' remove panel removes the current user's workspace, as from the menu.
            Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione = instanceCur.CodiceInstallazione;
            // instanceCur must be set here, because both this line and the one above dereference
            // it. The popup works on that installation code; its OK and close events both just
            // close it.
            PopUpImpostazioniRentadorView tmp = new PopUpImpostazioniRentadorView(instanceCur.CodiceInstallazione);
            tmp.HeightRequest = 400;
            tmp.WidthRequest = 600;

            UtilityMvvm.PopUp.PopUpManager.OpenOldPopUp(tmp);

            tmp.eventoOk += (s2, e2) =>
            {
                UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
            };
            tmp.eventoChiudi += (s2, e2) =>
            {
                UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
            };
        }

        /// <summary>
        /// On close button clicked trigger
        /// </summary>
        void TapClose(Object sender, EventArgs e)
        {
            // The owner decides what closing means.
            closed?.Invoke(this, null);
        }

        /// <summary>
        /// On OK button clicked trigger
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
		void btOKClicked(Object sender, EventArgs args)
		{
            // All login logic lives in ValidateUser.
            ValidateUser();
        }

        private void enTextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text change re-runs the point-of-sale logic and the button check against the
            // new text.
            GestionePuntoVendita();
            ShowAccediButton();
        }

        private void ShowAccediButton()
        {
            // The access button needs only company and user. The password is checked later, in
            // ValidateUser.
            if (!string.IsNullOrEmpty(model.enCodAzie) && !string.IsNullOrEmpty(model.enUser))
            {
                model.btAccedi_isEnable = true;
            }
            else
            {
                model.btAccedi_isEnable = false;
            }
        }

        /// <summary>
        /// On language button clicked trigger
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SelezioneLingua(Object sender, EventArgs e)
        {
            // The list comes from the current environment's languages, and no entry is
            // preselected.
            List<Login.BraneLio.Entity.CoppiaValori> tmpLista = new List<Login.BraneLio.Entity.CoppiaValori>();
            foreach (Login.BraneLio.Entity.Lingua tmpLng in Login.BraneLio.Ambiente.ambienteCorrente.UtilityDAL.GetListaLingue())
            {
                tmpLista.Add(new Login.BraneLio.Entity.CoppiaValori(tmpLng.Codice, tmpLng.Descrizione));
            }

            ListaGenericaPopUpViewModel tmpPopupModel = new ListaGenericaPopUpViewModel("Select language", tmpLista, null, 450, 500);
            UtilityMvvm.PopUp.PopUpManager.OpenPopUp(tmpPopupModel);
            tmpPopupModel.CloseCommand = new Command(() =>
            {
                UtilityMvvm.PopUp.PopUpManager.ClosePopUp();
            });
            tmpPopupModel.ConfirmCommand = new Command(() =>
            {
                UtilityMvvm.PopUp.PopUpManager.ClosePopUp();
                // The choice is written to instanceCur, which must be set, and to the app culture.
                // Labels are then reloaded and the binding reset, as in SetContenuto.
                instanceCur.CodiceLingua = tmpPopupModel.ItemSelezionato.Codice;

                App.AmbienteBase.UserCulture = tmpPopupModel.ItemSelezionato.Codice;
                model.enLingua = tmpPopupModel.ItemSelezionato.Descrizione;
                Login.BraneLio.BLL.CacheUtility.LabelDictionary = Login.BraneLio.BLL.GestioneUtility.GetLabels(Login.BraneLio.Ambiente.ambienteCorrente, App.AmbienteBase.UserCulture) as Dictionary<string, string>;
                BindingContext = null;
                BindingContext = model;
            });
        }

        #endregion //BUTTON CLICK

        /// <summary>
        /// On login click event trigger. Load instance, refresh DAL, login user, check update before login.
        /// </summary>
        public async void ValidateUser()
		{
            // The wait spinner opens first, and a short delay gives the UI a chance to show it
            // before the lookups below.
            BraneLio.Forms.MenuMvvm.MenuView.OpenWaitProgress(BraneLio.Forms.TranslateHelper.GetLabel("LoginManager.WaitProgressMessage"));
            await Task.Delay(500);

            // Each failed check closes the spinner before its alert and returns, so the spinner is
            // never left open on these paths.
            if (instanceCur == null)
			{
                BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();

                // Istallazione non impostata
                await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(BraneLio.Forms.TranslateHelper.GetLabel(this, "Attenzione"), BraneLio.Forms.TranslateHelper.GetLabel(this, "NODBInput"), "OK");
				return;
			}

			if (string.IsNullOrEmpty(model.enUser))
			{
                BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();

                // Username non inserito
                await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(BraneLio.Forms.TranslateHelper.GetLabel(this, "Attenzione"), BraneLio.Forms.TranslateHelper.GetLabel(this, "NOCUInput"), "OK");
				return;
			}

			if (string.IsNullOrEmpty(model.enPass))
			{
                BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();

                //Password non inserita
                await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(BraneLio.Forms.TranslateHelper.GetLabel(this, "Attenzione"), BraneLio.Forms.TranslateHelper.GetLabel(this, "NOPWInput"), "OK");
                return;
			}
            // Special pair: the user code is compared in upper case and the password exactly. If
            // RemoveIstanceMenu returns true, the layout is cleared and the login menu reopened.
            // If it returns false, the same credentials go on through the normal login below.
            if(model.enUser.ToUpper() == "MYMBCANC" && model.enPass == "MYMBCANC")
            {
                if (await LoginManager.RemoveIstanceMenu(instanceCur.CodiceInstallazione))
                {
                    BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
                    MasterContent.GetMasterContent.baseLayout.Children.Clear();
                    LoginManager.OpenLoginMenu(false);
                    return;
                }
            }

            // Company code and DAL are set again from the current instance before the user lookup.
            Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario = GetCodSoc;
            Login.BraneLio.Ambiente.ambienteCorrente.Platform.SetAmbienteDAL(Login.BraneLio.Ambiente.ambienteCorrente, true);
            
			// The user is looked up by company code and user code.
			Login.BraneLio.Entity.Utente tmpUte = GestioneSoggetto.GetUtente(Login.BraneLio.Ambiente.ambienteCorrente, GetCodSoc, model.enUser);
            
			if (tmpUte == null)
			{
                BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();

                //Utente non trovato
                await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(BraneLio.Forms.TranslateHelper.GetLabel(this, "Attenzione"), BraneLio.Forms.TranslateHelper.GetLabel(this, "NOCUFound"), "OK");
            }
			else if (tmpUte.Password == model.enPass)
			{
				// Reached only when the stored password equals the typed one exactly. The found
				// user becomes the environment's current user, tagged with the installation code.
				Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente = tmpUte;
				Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario = tmpUte.CodiceSocietario;
				Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione = instanceCur.CodiceInstallazione;
				GestioneLogin.SetUtenteEPassword(Login.BraneLio.Ambiente.ambienteCorrente, model.enUser, model.enPass);

                // cpven is refreshed for the user who has just logged in.
                cpven = GestioneLogistica.GetListaPVVisibili(Login.BraneLio.Ambiente.ambienteCorrente);

                // With management off, the all-value is stored. With it on, an empty stored value
                // becomes the all-value, and any other stored code is kept.
                if (!Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePuntiVendita)
                {
                    GestioneLogin.SetPuntoVenditaImpostato(Login.BraneLio.Ambiente.ambienteCorrente, CPVENTUTTI);
                }
                else
                {
                    if (GestioneLogin.GetPuntoVenditaImpostato(Login.BraneLio.Ambiente.ambienteCorrente) == "")
                    {
                        GestioneLogin.SetPuntoVenditaImpostato(Login.BraneLio.Ambiente.ambienteCorrente, CPVENTUTTI);
                    }
                }

                // Remember checked: the default company, the remember flag and the credentials are
                // saved. Unchecked: only the flag is cleared, and the credentials saved just above
                // are kept.
                if (model.cbRemember_check)
                {
                    GestioneLogin.SetSocietaDefault(Login.BraneLio.Ambiente.ambienteCorrente, instanceCur.CodiceSocietario);
                    GestioneLogin.SetRicordaPassword(Login.BraneLio.Ambiente.ambienteCorrente, true);
                    GestioneLogin.SetUtenteEPassword(Login.BraneLio.Ambiente.ambienteCorrente, model.enUser, model.enPass);
                }
                else
                {
                    GestioneLogin.SetRicordaPassword(Login.BraneLio.Ambiente.ambienteCorrente, false);
                }

                // A user with no culture of their own takes the culture currently selected in the
                // app.
                if (string.IsNullOrEmpty(Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.userCulture))
                {
                    Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.userCulture = App.AmbienteBase.UserCulture;
                }

                // The existing searcher is disposed before the block check; LoadCacheIniziali may
                // later create a new article searcher.
                Login.BraneLio.Lucene.Client.Searcher.DisposeSearcher();

                // All three handlers are attached before ControlloLogin is called. UtenteOk saves
                // the default instance, sets the skip-backup attribute on instance.txt, drops the
                // connection and checks for updates. UtenteBloccato only closes the spinner.
                // ConnessioneFallita runs the local check and continues without the update
                // question unless that check blocks the user.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    ControlloBlocco ControlloBlocco = new ControlloBlocco(true);
                    ControlloBlocco.UtenteOk += (object sender, EventArgs args) =>
                    {
                        Login.BraneLio.Ambiente.ambienteCorrente.Platform.SetInstanceDefault(instanceCur);
                        Login.BraneLio.Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(System.IO.Path.Combine(Login.BraneLio.Ambiente.ambienteCorrente.baseDirectory, "instance.txt"), true);
                        Login.BraneLio.Ambiente.ambienteCorrente.Platform.DisposeConnection();

                        CheckUpdateBeforeLogin(true);
                    };
                    ControlloBlocco.UtenteBloccato += (object sender, EventArgs args) =>
                    {
                        BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
                    };
                    ControlloBlocco.ConnessioneFallita += (object sender, EventArgs args) =>
                    {
                        ControlloBlocco.ControlloAperturaFunzione();
                        if (!ControlloBlocco.IsUtenteBloccatoDaControllo)
                        {
                            Login.BraneLio.Ambiente.ambienteCorrente.Platform.SetInstanceDefault(instanceCur);
                            Login.BraneLio.Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(System.IO.Path.Combine(Login.BraneLio.Ambiente.ambienteCorrente.baseDirectory, "instance.txt"), true);
                            Login.BraneLio.Ambiente.ambienteCorrente.Platform.DisposeConnection();

                            CheckUpdateBeforeLogin(false);
                        }
                        else
                        {
                            BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
                        }
                    };
                    // Passes user code, password, an empty string, the company code twice and the
                    // three dates held by ControlloBlocco.
                    ControlloBlocco.ControlloLogin(Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.Codice, Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.Password, string.Empty, Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario, Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario, ControlloBlocco.DataUltimaSync, ControlloBlocco.DataUltimaRichiestaLogin, ControlloBlocco.DataUltimaAttivita, true);
                });
            }
			else
			{
                BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
                await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(BraneLio.Forms.TranslateHelper.GetLabel(this, "Attenzione"), BraneLio.Forms.TranslateHelper.GetLabel(this, "NOUPValid"), "OK");
			}
		}

        // Check if it's necessary or not to make the schedule update
        private void CheckUpdateBeforeLogin(bool isCheckForUpdates)
        {
            // The sync question is asked only when the caller asked for it and ControlloBlocco
            // reports updates are needed. The connection-failure path passes false, so it always
            // goes straight to the caches.
            if (isCheckForUpdates && ControlloBlocco.IsNecessitaAggiornamenti())
            {
                AlertPopUpViewModel popupLoginModel = new AlertPopUpViewModel("Attenzione", "I dati dell'applicazione non sono stati aggiornati di recente. Vuoi procedere ora con la sincronizzazione?", "No", "Si", 250, 400);
                PopUpManager.OpenPopUp(popupLoginModel);
                // "No" closes the question and loads the caches without syncing.
                popupLoginModel.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    LoadCacheIniziali();
                });

                // "Si" opens the sync view. When it closes, the spinner is reopened, and after a
                // short delay the caches load.
                popupLoginModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        SincronizzazioneView tmp = new SincronizzazioneView(Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/", Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente, SincronizzazioneView.CALLER.MENU_IMPOSTAZIONI, true, true);
                        tmp.WidthRequest = 550;
                        tmp.HeightRequest = 535;

                        PopUpManager.OpenOldPopUp(tmp);
                        tmp.closed += async (sender, e2) =>
                        {
                            PopUpManager.CloseOldPopUp();

                            BraneLio.Forms.MenuMvvm.MenuView.OpenWaitProgress(BraneLio.Forms.TranslateHelper.GetLabel("LoginManager.WaitProgressMessage"));
                            await Task.Delay(500);

                            LoadCacheIniziali();
                        };
                    });
                });
            }
            else
            {
                LoadCacheIniziali();
            }
        }

        /// <summary>
        /// Caricamento cache iniziali, poi notifica del login completato
        /// </summary>
        private async void LoadCacheIniziali()
        {
            // Each cache below loads only if its parameter flag is on. The method has no early
            // return, so it always ends by closing the spinner and raising logged.
            await Task.Delay(150);

            if(Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneFotoSupervisor)
            {
                Login.BraneLio.Ambiente.ambienteCorrente.Platform.LoadCacheFotoSupervisor();
            }

            if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese)
            {
                // Both refresh flags are set before the two loads that follow.
                GestioneProprietaEstese.DoRefreshCacheExtendedProperty = true;
                GestioneProprietaEstese.DoRefreshCacheTipoCellaVisualizzazione = true;

                GestioneProprietaEstese.LoadCacheExtendedProperty(Login.BraneLio.Ambiente.ambienteCorrente);
                GestioneProprietaEstese.LoadCacheTipoCellaVisualizzazione(Login.BraneLio.Ambiente.ambienteCorrente);
            }

            if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaXMotoreLucene && Login.BraneLio.BLL.GestioneParametri.IsAbilitatiIndiciLuceneRicercaVeloce(Login.BraneLio.Ambiente.ambienteCorrente))
            {
                // Hierarchical search when IsAbilitataRicercaLuceneGerarchica is true; otherwise
                // type-and-typology search.
                Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults.TipoRicerca tipoRicerca = (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica == true ? Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults.TipoRicerca.Gerarchica : Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults.TipoRicerca.TipoTipologiaETipologia);

                // Reads the article-search property list, then builds and initializes the article
                // searcher with it. The Lucene step runs only when the DAL flag and the fast-index
                // parameter are both on.
                List<Login.BraneLio.Entity.Property> proGridLuceneArticoli = Login.BraneLio.Ambiente.ambienteCorrente.SupervisorDAL.GetPropertyList("APP", "product", "RicercaArticoli");
                bool IsAbilitataGestioneProprietaEsteseInIndicizzazione = Login.BraneLio.BLL.GestioneParametri.IsAbilitataGestioneProprietaEsteseInIndicizzazione(Login.BraneLio.Ambiente.ambienteCorrente);

                Login.BraneLio.Lucene.Client.LuceneArticoliSearcher tmpArticoliSearcherGrid = new Login.BraneLio.Lucene.Client.LuceneArticoliSearcher(Login.BraneLio.Ambiente.ambienteCorrente, tipoRicerca, proGridLuceneArticoli, IsAbilitataGestioneProprietaEsteseInIndicizzazione, false);
                tmpArticoliSearcherGrid.Initialize();
                await Task.Delay(50);
            }

            BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
            // Raised with null sender, unlike the other events, which pass this view.
            logged?.Invoke(null, null);
        }

        /// <summary>
        /// Open forza sincronizzazione
        /// </summary>
        private void ForzaSincronizzazione(object sender, MR.Gestures.LongPressEventArgs args)
        {
            // A long press opens the sync view for the current installation, whose code is also
            // set on the current user.
            string bAddress = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/";
            string codInstal = instanceCur.CodiceInstallazione;
            Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione = codInstal;

            SincronizzazioneView sv = new SincronizzazioneView(bAddress, Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente, SincronizzazioneView.CALLER.MENU_IMPOSTAZIONI, true, true);
            sv.WidthRequest = 550;
            sv.HeightRequest = 535;

            PopUpManager.OpenOldPopUp(sv);
            sv.closed += (s2, e) =>
            {
                // Marking the default and raising closed are queued on the main thread, while
                // CloseOldPopUp is called directly in the handler. The instance becomes default
                // only when the sync was not cancelled, and only if the platform still lists it.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    if (!sv.SincronizzazioneAnnullata)
                    {
                        Instance istanza = App.AmbienteBase.Platform.GetInstances().SingleOrDefault(x => x.CodiceInstallazione == codInstal);

                        if (istanza != null)
                        {
                            istanza.IsDefault = true;
                            App.AmbienteBase.Platform.SetInstanceDefault(istanza);
                        }
                    }

                    closed?.Invoke(this, null);
                });

                PopUpManager.CloseOldPopUp();
            };
        }

        #endregion
    }
}

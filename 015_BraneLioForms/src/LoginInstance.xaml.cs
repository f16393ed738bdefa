/*
 * Adds a new installation: this view reads an installation code, user and password from a bound
 * LoginInstanceModel, checks a license, then opens a first-time synchronization. The OK handler
 * validates the fields and starts EseguiFirstTime, which calls ServiceCheckLicense and builds a
 * Utente. It then replaces the static Ambiente.ambienteCorrente, stores the credentials and hands
 * off to OpenSyncro. When the sync popup closes, the installation is made the default unless the
 * sync was cancelled, and closed is raised. A special code/user pair instead starts a support
 * rescue process and skips the login path entirely.
 */
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.UtilityMvvm;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginInstance : ContentView, IIdentity
    {
        /// <summary>
        /// Created in the constructor with this view and read by every handler through its
        /// enCodInst, enUser and enPass values; it becomes the BindingContext only once the view
        /// has a parent.
        /// </summary>
        public LoginInstanceModel model;
        /// <summary>
        /// Satisfies IIdentity with a fixed string, identical for every instance of this view.
        /// </summary>
        public string MyMBId
        {
            get
            {
                return "LoginInstanceView";
            }
        }

        /// <summary>
        /// Raised with null args after a close tap, after the rescue process ends in any outcome,
        /// and after the sync popup closes; validation and license failures do not raise it.
        /// </summary>
        public event EventHandler closed;
        /// <summary>
        /// Set to the license service link with "Service/" appended, then passed to the sync view.
        /// </summary>
        public string host { get; set; }
        /// <summary>
        /// Rebuilt from the entered values on each successful license check.
        /// </summary>
        public Utente utente { get; set; }
        public ContentView WaitProgress { get; set; }
        /// <summary>
        /// Holds the sync view opened by OpenSyncro so that its close handler can read
        /// SincronizzazioneAnnullata.
        /// </summary>
        public SincronizzazioneView sv { get; set; }

        public LoginInstance()
        {
            InitializeComponent();
            model = new LoginInstanceModel(this);
        }

        protected override void OnParentSet()
        {
            BindingContext = model;
        }

        void PrivacyTap(object sender, EventArgs e)
        {
            Ambiente.ambienteCorrente.Platform.OpenURL("http://www.vendor-site.example/privacy.php");
        }

        /// <summary>
        /// Notifies subscribers only; the view does not remove itself.
        /// </summary>
        async void TapClose(object sender, EventArgs e)
        {
            if (closed != null)
                closed(this, null);
        }

        async void btOKClicked(object sender, EventArgs args)
        {
            

            // Matching ignores case and surrounding spaces, so " mymbsupportdb " also matches; the
            // password is not checked here. A null field compares unequal and falls through to the
            // validation below.
            if (model.enCodInst?.ToUpper().Trim() == "MYMBSUPPORTDB" && model.enUser?.ToUpper().Trim() == "MYMBSUPPORTDB")
            {
                PopUpManager.OpenPopUpCaricamento("");
                // The current connection is released before a separate environment is created for
                // the rescue process; Ambiente.ambienteCorrente itself is not replaced.
                App.AmbienteBase.Platform.DisposeConnection();
                var ftp = GestioneLogin.GetURLFtpSupporto(App.AmbienteBase);
                IAmbiente ambienteRegistri = Ambiente.ambienteCorrente.Platform.GetNewAmbiente();
                Ambiente.ambienteCorrente.Platform.SetAmbienteDAL(ambienteRegistri, false);
                ProcessoElaborazioneGenerico processoElaborazioneGenerico = Ambiente.ambienteCorrente.Platform.GetServiceRescueMYMB(ambienteRegistri, ftp, "ftpDebugUser", "<FTP_PASSWORD>");

                // Progress events are marshalled to the main thread but produce no UI change.
                processoElaborazioneGenerico.eventoAvanzamentoExt += new ProcessoElaborazioneGenerico.EventoAvanzamentoExt((fase, p, desc, desc2, o) =>
                {
                    Device.BeginInvokeOnMainThread(delegate
                    {
                    });
                });

                // Completion, error and HTTP error handlers all run the same cleanup on the main
                // thread: alert, stop the process, close the loading popup, raise closed.
                processoElaborazioneGenerico.eventoTerminato += new ProcessoElaborazioneGenerico.EventoTerminato(() =>
                {
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        MenuView.Menu.DisplayAlert("", TranslateHelper.GetLabel(this, "OperazioneTerminata"), TranslateHelper.GetLabel(this, "OK"));
                        processoElaborazioneGenerico.stop();
                        PopUpManager.ClosePopUpCaricamento();
                        closed?.Invoke(this, null);
                    });
                });

                processoElaborazioneGenerico.eventoErrore += new ProcessoElaborazioneGenerico.EventoErrore((me) =>
                {
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        MenuView.Menu.DisplayAlert("Errore", me, TranslateHelper.GetLabel(this, "OK"));
                        processoElaborazioneGenerico.stop();
                        PopUpManager.ClosePopUpCaricamento();
                        closed?.Invoke(this, null);
                    });
                });

                // Unlike the other handlers, this one returns a value to the process: false.
                processoElaborazioneGenerico.eventoErroreHTTP += new ProcessoElaborazioneGenerico.EventoErroreHTTP((msg) =>
                {
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        MenuView.Menu.DisplayAlert("Errore", msg, TranslateHelper.GetLabel(this, "OK"));

                        processoElaborazioneGenerico.stop();
                        PopUpManager.ClosePopUpCaricamento();
                        closed?.Invoke(this, null);
                    });

                    return false;
                });

                // Handlers are attached before start, so events raised as soon as the process runs
                // reach them.
                processoElaborazioneGenerico.start();

                // Ends the handler so that the normal login validation and license check never run
                // for the support pair.
                return;
            }

            // Checks run in order and the first failing one alerts and stops; the wait progress is
            // not open yet, so there is nothing to close.
            if (string.IsNullOrEmpty(model.enCodInst))
            {
                await MenuView.Menu.DisplayAlert(
                    TranslateHelper.GetLabel(this, "Attenzione"),
                    TranslateHelper.GetLabel(this, "DigCodInst"),
                    "OK");
                return;
            }

            // Exact, case-sensitive match: an existing "ABC" blocks "ABC" but not "abc".
            if (InstancesManager.ListCurrentInstances.Where(x => x.CodiceInstallazione == model.enCodInst).ToList().Count > 0)
            {
                await MenuView.Menu.DisplayAlert(
                    TranslateHelper.GetLabel(this, "Attenzione"),
                    string.Format(TranslateHelper.GetLabel(this, "IstInst"), model.enCodInst),
                    "OK");
                return;
            }

            if (string.IsNullOrEmpty(model.enUser))
            {
                await MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"),
                    TranslateHelper.GetLabel(this, "DigCU"),
                    "OK");
                return;
            }

            if (string.IsNullOrEmpty(model.enPass))
            {
                await MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"),
                    TranslateHelper.GetLabel(this, "DigPW"),
                    "OK");
                return;
            }

            // The wait progress opened here is closed either by the license failure branch or by
            // OpenSyncro. EseguiFirstTime is async void and not awaited, so this handler returns
            // at once.
            MenuView.OpenWaitProgress(TranslateHelper.GetLabel(this, "CtrCorso"));
            EseguiFirstTime();
        }

        [Obsolete("Questo metodo è deprecato e si deve utilizzare \"EseguiFirstTimeV2\" quando i server saranno aggiornati")]
        public async void EseguiFirstTime()
        {
            // Releases the connection of the base environment before contacting the license
            // service.
            App.AmbienteBase.Platform.DisposeConnection();

            var prefix = GestioneLogin.GetURLFirstTime(App.AmbienteBase);

            ServiceCheckLicense s = new ServiceCheckLicense(App.AmbienteBase.UtenteCorrente, prefix);

            using (MethodResult<string> cm = await s.StartService(model.enCodInst, model.enUser, model.enPass, "12345"))
            {
                // A nonzero cstat means failure; the alert shows the failure label, a newline,
                // then rmess.
                if (cm.cstat != 0)
                {
                    MenuView.CloseWaitProgress();
                    await MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"),
                        TranslateHelper.GetLabel(this, "OperFall") + '\n' + cm.rmess,
                        "OK");
                    return;
                }

                // The service result becomes the user's CodiceSocietario.
                string cs = cm.result;

                utente = new Utente();
                utente.Codice = model.enUser;
                utente.Password = model.enPass;
                utente.CodiceSocietario = cs;
                utente.CodiceInstallazione = model.enCodInst;
                utente.userCulture = App.AmbienteBase.UserCulture;
                // No separator is inserted, so URLLink must already end with a slash for the path
                // to join correctly.
                this.host = s.URLLink + "Service/";

                App.AmbienteBase.Platform.DisposeConnection();

                // Replaces the static current environment seen by all later code. Its folder is
                // "MyMB_" plus the code, so code "A1" gives "MyMB_A1".
                Ambiente.ambienteCorrente = App.AmbienteBase.Platform.GetNewAmbiente();
                Ambiente.ambienteCorrente.FolderInstance = "MyMB_" + utente.CodiceInstallazione;
                Ambiente.ambienteCorrente.UserCulture = App.AmbienteBase.UserCulture;
                Ambiente.ambienteCorrente.UtenteCorrente = utente;
                Ambiente.ambienteCorrente.CodiceSocietario = utente.CodiceSocietario;

                // The DAL is bound to the new environment before Init runs on it.
                App.AmbienteBase.Platform.SetAmbienteDAL(Ambiente.ambienteCorrente, false);
                App.AmbienteBase.Platform.Init(Ambiente.ambienteCorrente);

                // Enables remembered password first, then stores user and password in the new
                // environment.
                GestioneLogin.SetRicordaPassword(Ambiente.ambienteCorrente, true);
                GestioneLogin.SetUtenteEPassword(Ambiente.ambienteCorrente, utente.Codice, utente.Password);

                // Runs while still inside the using block, so the service result is disposed only
                // after the sync popup is opened.
                OpenSyncro(host, utente, utente.CodiceInstallazione);
            }
        }

        /// <summary>
        /// Looks up a translated label for this view by key.
        /// </summary>
        string epl(string s)
        {
            return TranslateHelper.GetLabel(this, s);
        }

        /// <summary>
        /// Can be called from any thread: it closes the wait progress and alerts on the main
        /// thread. The message is appended directly after the failure label with no newline.
        /// </summary>
        void epm(string msg)
        {
            Device.BeginInvokeOnMainThread(delegate
            {
                MenuView.CloseWaitProgress();
                MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"),
                    TranslateHelper.GetLabel(this, "OperFall") + msg,
                    "OK");

            });
        }

        /// <summary>
        /// Same steps as EseguiFirstTime, except the service result is disposed before the user and
        /// environment are built; cs stays null only if the failure branch returned.
        /// </summary>
        public async void EseguiFirstTimeV2()
        {
            App.AmbienteBase.Platform.DisposeConnection();

            var prefix = GestioneLogin.GetURLFirstTime(App.AmbienteBase);

            ServiceCheckLicense s = new ServiceCheckLicense(App.AmbienteBase.UtenteCorrente, prefix);
            string cs = null;

            using (MethodResult<string> cm = await s.StartService(model.enCodInst, model.enUser, model.enPass, "12345"))
            {
                if(cm.cstat != 0)
                {
                    MenuView.CloseWaitProgress();
                    await MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"),
                        TranslateHelper.GetLabel(this, "OperFall") + '\n' + cm.rmess,
                        "OK");
                    return;
                }

                cs = cm.result;
            }

            utente = new Utente();
            utente.Codice = model.enUser;
            utente.Password = model.enPass;
            utente.CodiceSocietario = cs;
            utente.CodiceInstallazione = model.enCodInst;
            utente.userCulture = App.AmbienteBase.UserCulture;
            this.host = s.URLLink + "Service/";

            App.AmbienteBase.Platform.DisposeConnection();

            Ambiente.ambienteCorrente = App.AmbienteBase.Platform.GetNewAmbiente();
            Ambiente.ambienteCorrente.FolderInstance = "MyMB_" + utente.CodiceInstallazione;
            Ambiente.ambienteCorrente.UserCulture = App.AmbienteBase.UserCulture;
            Ambiente.ambienteCorrente.UtenteCorrente = utente;
            Ambiente.ambienteCorrente.CodiceSocietario = utente.CodiceSocietario;

            App.AmbienteBase.Platform.SetAmbienteDAL(Ambiente.ambienteCorrente, false);
            App.AmbienteBase.Platform.Init(Ambiente.ambienteCorrente);

            GestioneLogin.SetRicordaPassword(Ambiente.ambienteCorrente, true);
            GestioneLogin.SetUtenteEPassword(Ambiente.ambienteCorrente, utente.Codice, utente.Password);

            OpenSyncro(host, utente, utente.CodiceInstallazione);
        }

        /// <summary>
        /// Builds the user and environment from explicit parameters instead of a service call.
        /// CodiceInstallazione and the folder name come from model.enCodInst, while codInst is what
        /// OpenSyncro uses to choose the default instance.
        /// </summary>
        void epn(string username, string password, string host, string codiceSocietario, string codInst)
        {
            utente = new Utente();
            utente.Codice = username;
            utente.Password = password;
            utente.CodiceSocietario = codiceSocietario;
            utente.CodiceInstallazione = model.enCodInst;
            utente.userCulture = App.AmbienteBase.UserCulture;
            this.host = host + "Service/";

            App.AmbienteBase.Platform.DisposeConnection();

            Ambiente.ambienteCorrente = App.AmbienteBase.Platform.GetNewAmbiente();
            Ambiente.ambienteCorrente.FolderInstance = "MyMB_" + model.enCodInst;
            Ambiente.ambienteCorrente.UserCulture = App.AmbienteBase.UserCulture;
            Ambiente.ambienteCorrente.UtenteCorrente = utente;
            Ambiente.ambienteCorrente.CodiceSocietario = utente.CodiceSocietario;

            App.AmbienteBase.Platform.SetAmbienteDAL(Ambiente.ambienteCorrente, false);
            App.AmbienteBase.Platform.Init(Ambiente.ambienteCorrente);

            GestioneLogin.SetRicordaPassword(Ambiente.ambienteCorrente, true);
            GestioneLogin.SetUtenteEPassword(Ambiente.ambienteCorrente, utente.Codice, utente.Password);

            // OpenSyncro creates views, so it is dispatched to the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                OpenSyncro(this.host, utente, codInst);
            });
        }

        /// <summary>
        /// Closes the wait progress, then shows a 550x300 first-time sync view as an old-style
        /// popup.
        /// </summary>
        void OpenSyncro(string host, Utente u, string codInstal)
        {
            MenuView.CloseWaitProgress();
            sv = new SincronizzazioneView(host, u, SincronizzazioneView.CALLER.FIRSTTIME, false, true)
            {
                WidthRequest = 550,
                HeightRequest = 300
            };
            PopUpManager.OpenOldPopUp(sv);

            // The handler captures codInstal, so the matching instance is found only after the
            // sync ends.
            sv.closed += (sender, e) =>
            {
                // The popup is closed before SincronizzazioneAnnullata is read.
                PopUpManager.CloseOldPopUp();
                Device.BeginInvokeOnMainThread(() =>
                {
                    if(!sv.SincronizzazioneAnnullata)
                    {
                        // SingleOrDefault gives null when no instance has this code, which skips
                        // the default step; it throws if two instances share the code.
                        Instance i = App.AmbienteBase.Platform.GetInstances().SingleOrDefault(x => x.CodiceInstallazione == codInstal);

                        if (i != null)
                        {
                            i.IsDefault = true;
                            App.AmbienteBase.Platform.SetInstanceDefault(i);
                        }
                    }
                    // Raised whether the sync completed or was cancelled.
                    closed?.Invoke(this, null);
                });
            };
        }
    }
}

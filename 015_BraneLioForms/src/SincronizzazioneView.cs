/*
 * Runs a synchronisation screen that works through a fixed chain of steps against a server host:
 * connection test, sending orders, tickets, lists (distinte) and reports (segnalazioni), database
 * download, photos, catalogues, article and ticket technical documents, sending interventions, and
 * a final step. NextActivity is the hub of the chain. A step normally ends by calling it with its
 * own Process value, and the switch starts the following step; Process.Halt ends in
 * ChiusuraPerErrore instead. Most steps run only when their bar model is toggled and isWorking is
 * true. eventoConfermaClicked sets isWorking, and the close and cancel paths clear it, so later
 * steps then pass straight through. Each step pairs a bar model with a fresh ProgressBarManager
 * and a service process or service whose events, often raised on worker threads, update the bar
 * and continue the chain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SincronizzazioneView : ContentView, IIdentity {
        /// <summary>
        /// Identifies who opened the view. Only MENU_IMPOSTAZIONI and FIRSTTIME are tested here.
        /// For those two callers, Fine and ChiusuraPerErrore clear isWorking, run Chiudi and raise
        /// closed themselves. With any other caller the view stays open and only the close button
        /// is shown.
        /// </summary>
        public enum CALLER {
            MENU_IMPOSTAZIONI = 0,
            INOLTRA = 1,
            INOLTRACONTATTI = 2,
            FIRSTTIME = 3,
            DOWNLOADDB = 4,
            DOCTECART = 5,
            DOCTECTICKET = 6,
            INOLTRAINTERVENTI = 7,
            INOLTRADISTINTE = 8,
            INOLTRASEGNALAZIONI = 9
        }
        /// <summary>
        /// Names the step that has just ended, not the one to start: NextActivity reads this value
        /// to pick the step that follows. None starts the chain from the connection test, and Halt
        /// ends it through ChiusuraPerErrore.
        /// </summary>
        public enum Process {
            None,
            Halt,
            InoltroOrdini,
            SincronizzazioneDB,
            TestConnessione,
            SincronizzazioneFotoArticoli,
            SincronizzazioneCataloghi,
            SincronizzazioneDocuTecArt,
            SincronizzazioneDocuTecTicket,
            InoltroTicket,
            PostSincronizzazione,
            InoltroInterventi,
            InoltroDistinte,
            InoltroSegnalazioni
        }

        public const bool IS_GESTIONE_SERVIZI_AGGIORNATI = false;

        /// <summary>
        /// Becomes true only when the database download completes. SincronizzaDB2 sets it one
        /// second after its post-download work, and SincronizzaDB2V2 sets it right after recording
        /// the sync. A skipped or failed download leaves it unchanged.
        /// </summary>
        public bool IsDatabaseSincronized = false;

        /// <summary>
        /// Raised with null event data in two cases: when the close button is pressed, and when
        /// Fine or ChiusuraPerErrore shut the view for the settings-menu and first-time callers. In
        /// both cases it is raised only after Chiudi has returned.
        /// </summary>
        public event EventHandler closed;

        /// <summary>
        /// Server base address. The connection, version, order, database, catalogue and old-photo
        /// services receive it as is. The ticket, list, report, intervention, technical-document
        /// and newer photo services receive it with "/web/" appended.
        /// </summary>
        public string host;
        public Utente utente;
        /// <summary>
        /// Set by the cancel button. Fine checks it first and then returns without marking
        /// completion, switching buttons, closing or showing the end message.
        /// </summary>
        public bool SincronizzazioneAnnullata;
        public bool SincronizzazioneCompletata;
        public bool downloadDBTerminatoCorrettamente;
        /// <summary>
        /// Master switch for the chain, declared volatile because service callbacks read it from
        /// worker threads. eventoConfermaClicked sets it. Chiudi, the close and cancel handlers
        /// and, for the two closing callers, Fine and ChiusuraPerErrore clear it. Most steps test
        /// it on entry, so once it is false they call NextActivity at once without working, and the
        /// photo completion handlers stop chaining.
        /// </summary>
        public volatile bool isWorking = false;
        public bool syncroObbligatoria = false;
        public int numeroTentativi = 0;
        public int numeroTentativiCount = 0;
        public Version ServerVersione = null;

        /// <summary>
        /// Screen-level model. Its three button-visibility flags are switched by the button
        /// handlers, Fine and ChiusuraPerErrore.
        /// </summary>
        SincronizzazioneModel model { get; set; }
        /// <summary>
        /// There is one bar model per step. The matching *ParentSet handler makes it the
        /// BindingContext of its bar. The step writes its labels, progress and enabled state into
        /// it, and its cb_isToggled decides whether the step runs.
        /// </summary>
        BarraSincronizzazioneModel inoltroModel { get; set; }
        BarraSincronizzazioneModel databaseModel { get; set; }
        BarraSincronizzazioneModel fotoModel { get; set; }
        BarraSincronizzazioneModel cataloghiModel { get; set; }
        BarraSincronizzazioneModel doctecartModel { get; set; }
        BarraSincronizzazioneModel ticketModel { get; set; }
        BarraSincronizzazioneModel docTecTickModel { get; set; }
        BarraSincronizzazioneModel inoltroInterventiModel { get; set; }
        BarraSincronizzazioneModel inoltroDistinteModel { get; set; }
        BarraSincronizzazioneModel inoltroSegnalazioniModel { get; set; }

        public CALLER caller { get; set; }

        /// <summary>
        /// Each step creates a fresh manager when it starts and wires SetValue and SetText into its
        /// own bar model. Chiudi sets work to false on these so that further updates stop.
        /// </summary>
        ProgressBarManager progressbarManagerDBInol = null;
        ProgressBarManager progressbarManagerDownloadDB = null;
        ProgressBarManager progressbarManagerFoto = null;
        ProgressBarManager progressbarManagerCataloghi = null;
        ProgressBarManager progressbarManagerDocArtTec = null;
        ProgressBarManager progressbarManagetTicket = null;
        ProgressBarManager progressbarDocTecTicket = null;
        ProgressBarManager progressbarInterventi = null;
        ProgressBarManager progressbarDistinte = null;
        ProgressBarManager progressbarSegnalazioni = null;

        /// <summary>
        /// Processes of the steps currently or last running. They are kept in fields so that Chiudi
        /// can stop the download ones, and so that their own event handlers can reach work,
        /// semaphore, GetMinuti and mediaDown. A step replaces its field with a new process each
        /// time it runs.
        /// </summary>
        ProcessoInoltroOrdine dinol = null;
        ProcessoElaborazioneGenerico ddbz2 = null;
        ProcessoElaborazioneGenerico dfot2 = null;
        ProcessoElaborazioneGenerico dfot3 = null;
        ProcessoElaborazioneGenerico dfot = null;
        ProcessoElaborazioneGenerico dcat = null;
        ProcessoElaborazioneGenerico ddta = null;
        ProcessoElaborazioneGenerico dddtt = null;
        ProcessoInoltro<TestataTicket> dtic = null;
        ProcessoInoltro<InterventoExchange> procInoltroIntervento = null;
        ProcessoInoltro<Distinta> processoInoltroDistinte = null;
        ProcessoInoltro<ObjClassInstanceExchange> processoInoltroSegnalazioni = null;

        /// <summary>
        /// Article filter passed to the technical-document download as oarti, together with mode 1.
        /// </summary>
        public string oartiXDocuTecArt;
        /// <summary>
        /// Work lists supplied by the caller. Orders come only from listaTestateDaInoltrare. For
        /// lists, reports and interventions, a null or empty list makes the step load pending items
        /// from local storage instead.
        /// </summary>
        public List<TestataOrdine> listaTestateDaInoltrare = null;
        public List<InterventoExchange> listaInterventiDaInoltrare = null;
        public List<Distinta> listaDistinteDaInoltrare = null;
        public List<ObjClassInstanceExchange> listaSegnalazioniDaInoltrare = null;
        public bool sincronizzazioneFotoAnnullata = false;
        public bool sincronizzazioneCatAnnullata = false;
        public bool sincronizzazioneDocAnnullata = false;
        public bool sincronizzazioneTicAnnullata = false;
        public bool sincronizzazioneInterventiAnnullata = false;
        public bool sincronizzazioneDistinteAnnullata = false;
        public bool sincronizzazioneSegnalazioniAnnullata = false;
        /// <summary>
        /// Extra gate for the ticket technical-document step. SyncDocuTecTicket runs only when this
        /// is true, in addition to its toggle and isWorking.
        /// </summary>
        public bool isAbilitataSincronizzazioneDocTecTicket = false;
        public bool isAbilitataSincronizzazioneInterventi = false;
        public bool isAbilitataSincronizzazioneDistinte = false;
        public bool isAbilitataSincronizzazioneSegnalazioni = false;

        /// <summary>
        /// Both flags feed only the end-of-sync message in Fine. That message is shown when
        /// _isPrimaDiLogin is false and _isAbilitataVisualizzazioneMessaggioFineSincronizzazione is
        /// true.
        /// </summary>
        private bool _isPrimaDiLogin;
        private bool _isAbilitataVisualizzazioneMessaggioFineSincronizzazione;

        /// <summary>
        /// Fixed identity string exposed through IIdentity.
        /// </summary>
        public string MyMBId => "SincronizzazioneView";

        protected override void OnParentSet() {
            base.OnParentSet();
        }

        /// <summary>
        /// Each of these handlers sets the sending element's BindingContext to one step's bar
        /// model. The sender must be a BindableObject. Any other sender makes the as-cast return
        /// null, and the assignment then throws NullReferenceException.
        /// </summary>
        void inoltroParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = inoltroModel;
        }
        void databaseParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = databaseModel;
        }
        void fotoParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = fotoModel;
        }
        void cataloghiParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = cataloghiModel;
        }
        void docTecArtParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = doctecartModel;
        }
        void ticketParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = ticketModel;
        }
        void docTecTicketParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = docTecTickModel;
        }
        void inoltroInterventiParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = inoltroInterventiModel;
        }
        void inoltroDistinteParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = inoltroDistinteModel;
        }
        void inoltroSegnalazioniParentSet(object sender, EventArgs args) {
            (sender as BindableObject).BindingContext = inoltroSegnalazioniModel;
        }

        /// <summary>
        /// Closes straight away. Clearing isWorking first makes callbacks still in flight stop
        /// chaining. Chiudi(true) then stops the processes and skips the cache rebuild, and closed
        /// is raised once it returns.
        /// </summary>
        public async void eventoChiudiClicked(object sender, EventArgs args) {
            isWorking = false;
            await Chiudi(true);
            if (closed != null)
                closed(this, null);
        }

        /// <summary>
        /// Cancels without closing. With isWorking false, running callbacks stop before the next
        /// step. SincronizzazioneAnnullata keeps Fine from reporting success, and only the close
        /// button remains. Chiudi(false) may rebuild caches when the database or photo bar was
        /// toggled, and the cancellation alert appears only after it returns.
        /// </summary>
        public async void eventoAnnullaClicked(object sender, EventArgs args) {
            isWorking = false;
            SincronizzazioneAnnullata = true;
            model.btChiudi_isVisible = true;
            model.btAnnulla_isVisible = false;
            model.btConferma_isVisible = false;
            await Chiudi(false);
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", TranslateHelper.GetLabel(this, "SincronizzazioneAnnullata"), TranslateHelper.GetLabel(this, "Ok"));
        }

        /// <summary>
        /// Starts the chain once; the isWorking guard ignores further taps while a run is active.
        /// The bars' toggles are locked so the chosen set of steps cannot change mid-run. The
        /// confirm and close buttons give way to cancel, and NextActivity(None) begins with the
        /// connection test.
        /// </summary>
        public void eventoConfermaClicked(object sender, EventArgs args) {
            if (isWorking)
                return;   //Se è già stata premuta e deve ancora terminare non fa niente
            isWorking = true;

            inoltroModel.cb_isEnabled = false;
            cataloghiModel.cb_isEnabled = false;
            databaseModel.cb_isEnabled = false;
            fotoModel.cb_isEnabled = false;
            doctecartModel.cb_isEnabled = false;
            docTecTickModel.cb_isEnabled = false;
            inoltroModel.cb_isEnabled = false;
            inoltroInterventiModel.cb_isEnabled = false;
            inoltroDistinteModel.cb_isEnabled = false;
            inoltroSegnalazioniModel.cb_isEnabled = false;

            model.btConferma_isVisible = false;
            model.btChiudi_isVisible = false;
            model.btAnnulla_isVisible = true;
            NextActivity(Process.None);
        }

        /// <summary>
        /// Stops the download processes and clears the progress managers' work flags, and always
        /// returns true. With forzaSaltoIndici true it returns right after that. Otherwise, if the
        /// database bar was toggled, or the photo bar was toggled and a photo process exists, it
        /// drops the photo process references and refreshes caches before returning.
        /// </summary>
        public async Task<bool> Chiudi(bool forzaSaltoIndici) {
            isWorking = false;
            ddbz2?.stop();
            dfot2?.stop();
            dfot3?.stop();
            dfot?.stop();
            dcat?.stop();
            ddta?.stop();
            dddtt?.stop();
            dtic?.stop();
            procInoltroIntervento?.stop();
            if (progressbarManagerDownloadDB != null)
                progressbarManagerDownloadDB.work = false;
            if (progressbarManagerFoto != null)
                progressbarManagerFoto.work = false;
            if (progressbarManagerCataloghi != null)
                progressbarManagerCataloghi.work = false;
            if (progressbarManagerDocArtTec != null)
                progressbarManagerDocArtTec.work = false;
            if (progressbarDocTecTicket != null)
                progressbarDocTecTicket.work = false;
            if (progressbarManagetTicket != null)
                progressbarManagetTicket.work = false;
            if (procInoltroIntervento != null)
                procInoltroIntervento.stop();
            if (progressbarInterventi != null)
                progressbarInterventi.work = false;
            if (progressbarDistinte != null)
                progressbarDistinte.work = false;
            if (progressbarSegnalazioni != null)
                progressbarSegnalazioni.work = false;

            //Se lo forzo esco e non verifico gli indici
            if (forzaSaltoIndici)
                return true;

            // Example: photo toggled, but no photo step started (all three photo fields null) and
            // database not toggled evaluates to false, so nothing is rebuilt. Database toggled
            // alone evaluates to true.
            if ((fotoModel.cb_isToggled && (dfot2 != null || dfot3 != null || dfot != null)) || databaseModel.cb_isToggled) {
                dfot = null;
                dfot2 = null;
                dfot3 = null;

                #region prechiusura asincrona
                // StartNew with an async lambda returns a Task<Task>. Awaiting it waits only until
                // the lambda reaches its first pending await, here Task.Delay(4000). Chiudi
                // therefore returns after the cache work and the main-thread queueing, but before
                // the four-second wait ends.
                await Task.Factory.StartNew(async () => {
                    // After a database run, the label dictionary and the client cache are reloaded
                    // from the new data. After a photo run, the platform photo cache is updated.
                    if (databaseModel.cb_isToggled) {
                        CacheUtility.InitCache();
                        CacheUtility.LabelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, App.AmbienteBase.UserCulture) as Dictionary<string, string>;
                        CacheUtility.GetClientiCache(Ambiente.ambienteCorrente, true);
                    }
                    if (fotoModel.cb_isToggled) {
                        Ambiente.ambienteCorrente.Platform.UpdateCacheFoto();
                    }
                    // Styles and master content are UI objects, so their reload is queued to the
                    // main thread. BeginInvokeOnMainThread does not wait for it to run.
                    Device.BeginInvokeOnMainThread(() => {
                        StyleHelper.LoadGlobalStyles();
                        MasterContent.GetMasterContent.InitMasterContent();

                    });

                    await Task.Delay(4000);
                });
                #endregion
            }
            return true;
        }

        /// <summary>
        /// Maps the step just finished to the next one, in this order: connection test, orders,
        /// tickets, lists, reports, database, photos, catalogues, article documents, ticket
        /// documents, interventions, post-sync, Fine. Halt goes to ChiusuraPerErrore. Skipped steps
        /// call back in synchronously, so a run of skipped steps becomes nested calls within one
        /// stack rather than a loop.
        /// </summary>
        public void NextActivity(Process pcur) {
            switch (pcur) {
                case Process.None: TestConnessione(); break;
                case Process.TestConnessione: Inoltro(); break;
                case Process.InoltroOrdini: InoltroTicket(); break;
                case Process.InoltroTicket: InoltroDistinte(); break;
                case Process.InoltroDistinte: InoltroSegnalazioni(); break;
                case Process.InoltroSegnalazioni: SincronizzaDB2(); break;
                case Process.SincronizzazioneDB: {
                        if (Ambiente.ambienteCorrente?.ParametriDAL?.IsAbilitataGestioneFotoSupervisor == true)
                            SincronizzazioneMediaSupervisor();
                        else if (ServerVersione != null && ServerVersione >= new Version("3.1.0.0"))
                            SincronizzazioneFotoArticoli2();
                        else
                            SincronizzazioneFotoArticoli();
                    }
                    break;
                case Process.SincronizzazioneFotoArticoli: SyncCataloghiConImg(); break;
                case Process.SincronizzazioneCataloghi: SyncDocuTecArt(); break;
                case Process.SincronizzazioneDocuTecArt: SyncDocuTecTicket(); break;
                case Process.SincronizzazioneDocuTecTicket: InoltroInterventi(); break;
                case Process.InoltroInterventi: PostSincronizzazione(); break;
                case Process.PostSincronizzazione: Fine(); break;
                case Process.Halt: ChiusuraPerErrore(); break;
            }
        }

        #region Gestione SINCRRONOZZAZIONE

        [Obsolete("Questo metodo è deprecato e si deve utilizzare \"TestConnessioneV2\" quando i server saranno aggiornati")]
        public void TestConnessione() {
            bool procedi = true;
            BraneLio.Forms.MenuMvvm.MenuView.OpenWaitProgress(TranslateHelper.GetLabel(this, "Connessioneincorso"));
            ProcessoTestGenerico ddb = Ambiente.ambienteCorrente.Platform.GetServiceTestMyMBServer(host);
            ddb.eventoAvanzamento += delegate (bool stato) {
                if (procedi) {
                    if (stato == true) {
                        try {
                            ProcessoVersioneGenerico ddbz = Ambiente.ambienteCorrente.Platform.GetServiceVersionMyMBServer(host, utente);
                            // Only this success path sets ServerVersione. On eventoErrore it keeps
                            // the value it already had.
                            ddbz.eventoTerminato += delegate(Version v) {
                                ServerVersione = v;
                                Device.BeginInvokeOnMainThread(() => {
                                    BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
                                    NextActivity(Process.TestConnessione); });
                            };

                            ddbz.eventoErrore += delegate (int stato2, string mess) {
                                Device.BeginInvokeOnMainThread(() => {
                                    BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
                                    NextActivity(Process.TestConnessione); });
                            };

                            // start() launches the version request after the handlers above are
                            // attached, so every outcome reaches one of them.
                            ddbz.start();
                        } catch (Exception) {
                            Device.BeginInvokeOnMainThread(() => { BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress(); NextActivity(Process.TestConnessione); });
                        }
                    }
                    else {
                        // The alert task is not awaited, so NextActivity(Halt) runs while the
                        // message is still on screen.
                        Device.BeginInvokeOnMainThread(() => {
                            BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
                            BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(
                            TranslateHelper.GetLabel(this, "Attenzione"),
                            TranslateHelper.GetLabel(this, "Impossibilecontattare") + host, TranslateHelper.GetLabel(this, "Ok"));
                            NextActivity(Process.Halt);
                        });
                    }
                }
            };
            ddb.start();
        }

        [Obsolete("Questo metodo è deprecato e si deve utilizzare \"InoltroV2\" quando i server saranno aggiornati")]
        public void Inoltro() {
            if (inoltroModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = inoltroModel;

                bool isFound = false;
                int importoMinimoOrdine = Ambiente.ambienteCorrente.ParametriDAL.ImportoMinimoOrdine;
                if (listaTestateDaInoltrare == null || listaTestateDaInoltrare.Count==0) {
                                    model.lbNome_Text = TranslateHelper.GetLabel(this, "Noncisonodocumentidainviare");
                }

                // Example: orders A, B and C with B blocked. A sets isFound, B shows the alert and
                // breaks the loop, and the send below still runs with listaTestateDaInoltrare
                // unchanged. If A is blocked instead, isFound stays false and the chain halts.
                foreach(TestataOrdine t in listaTestateDaInoltrare ?? new List<TestataOrdine>()) {   //Verifico se ci sono anomalie che bloccano l'inoltro
                    //l'importo minimo del doc è da recuperarsi dall'agente
                    TestataOrdine t2 = new TestataOrdine();
                    t2 = t;
                    // The minimum order amount from the parameters is passed to the anomaly check,
                    // whose IsAnomalieXBloccoInoltro result the next line reads.
                    GestioneDocumento.SetAnomalieXBloccoInoltro(Ambiente.ambienteCorrente, ref t2, importoMinimoOrdine); //Recupero le anomalie che devono bloccare l'inoltro se esistenti
                    if (t2.IsAnomalieXBloccoInoltro) {
                        // The alert is not awaited, so the loop breaks and the send or halt starts
                        // while the alert is still shown.
                        BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel("SincronizzazioneView.Attenzione"), TranslateHelper.GetLabel("SincronizzazioneView.Alcunidocumentipresentanodelleanomalie"), TranslateHelper.GetLabel("SincronizzazioneView.Ok")); 
                        break;
                    }
                    isFound = true;
                 }

                if (isFound) {
                    model.lbNome_Text = TranslateHelper.GetLabel(this, "Inviodocumentiincorso");
                    model.lbStatoAvanz_Text = "";
                    model.pbStato_Progress = 0.1;
                    // The manager's SetValue and SetText write straight into this bar model. It is
                    // created only when something is to be sent, and the order events below also
                    // write the bar directly.
                    progressbarManagerDBInol = new ProgressBarManager();
                    progressbarManagerDBInol.SetValue = delegate (double p) {
                        model.pbStato_Progress = p;
                    };
                    progressbarManagerDBInol.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                        model.lbNome_Text = s;
                        model.lbStatoAvanz_Text = s2;
                    });
                    dinol = Ambiente.ambienteCorrente.Platform.GetServiceInoltroOrdine(host, utente, listaTestateDaInoltrare);
                    // send and tot are counts reported by the process. Example: 3 of 4 sent puts
                    // 0.75 on the bar and "3/4" in the label.
                    dinol.eventoTestataInoltrata += delegate (InoltroTestataOrdine ei, int tot, int send) {
                        float percentuale = ((float)send / (float)tot);     //0-1
                        model.pbStato_Progress = percentuale;
                        model.lbNome_Text = send.ToString() + "/" + tot.ToString();
                    };

                    // Both outcomes continue to the ticket step; an error only changes the label.
                    // The process and its progress manager are stopped, and the process semaphore
                    // is disposed once the send has ended.
                    dinol.eventoInoltroTerminato += delegate (List<InoltroTestataOrdine> listaEsiti, bool isError) {
                        dinol.work = false;
                        progressbarManagerDBInol.work = false;
                        progressbarManagerDBInol.End();
                        model.lbNome_Text = "";
                        dinol.semaphore.Dispose();
                        if (isError) {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Rilevatierroriduranteinviodocumenti");
                            NextActivity(Process.InoltroOrdini);
                        }
                        else {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltrodocumenticompletato");
                            NextActivity(Process.InoltroOrdini);
                        }
                    };

                    dinol.StartSend();
                    return;
                }
                NextActivity(Process.Halt);
                return;
            }
            NextActivity(Process.InoltroOrdini);
        }

        [Obsolete("Questo metodo è deprecato e si deve utilizzare \"InoltroTicketV2\" quando i server saranno aggiornati")]
        public void InoltroTicket() {
            // This checks cb_isToggled like the other steps.
            // eventoConfermaClicked sets cb_isEnabled to false on the other models but never on
            // ticketModel.
            if (ticketModel.cb_isToggled && isWorking) {
                // Tickets come from local storage through the ticket search area. Those whose last
                // send ended with errors are left out, so a ticket in that state is not sent again
                // here.
                BarraSincronizzazioneModel model = ticketModel;

                model.lbNome_Text = TranslateHelper.GetLabel(this, "Invioticketincorso");
                model.lbStatoAvanz_Text = "";
                model.pbStato_Progress = 0.1;
                progressbarManagetTicket = new ProgressBarManager();
                progressbarManagetTicket.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                };
                progressbarManagetTicket.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });

                List<TestataTicket> ticketsDaInoltrare = Ambiente.ambienteCorrente.TicketDAL.GetListaTestateTicket(false,
                    areaTicket: Login.BraneLio.Entity.AreaTicket.RicercgaTicket)
                    .Where(x => x.InfoIntoltro.Stato != (int)EnumTestataTicket.TicketInoltratoConErrori)
                    .ToList();

                if (ticketsDaInoltrare.Count > 0) {
                    dtic = Ambiente.ambienteCorrente.Platform.GetServiceTicketInoltro(ticketsDaInoltrare, Ambiente.ambienteCorrente, host + "/web/", Ambiente.ambienteCorrente.UtenteCorrente);

                    dtic.eventoTestataInoltrata += delegate (TestataTicket ticket, int tot, int send) {
                        float percentuale = ((float)send / (float)tot);     //0-1
                        model.pbStato_Progress = percentuale;
                        model.lbNome_Text = send.ToString() + "/" + tot.ToString();
                    };


                    // An error skips the sync record and moves on. Success records a ticket sync
                    // and shows its date in lbProg_Text before continuing to the lists step.
                    dtic.eventoInoltroTerminato += delegate (List<TestataTicket> lista, bool isError, string m) {
                        dtic.work = false;
                        progressbarManagetTicket.work = false;
                        progressbarManagetTicket.End();
                        model.lbNome_Text = "";
                        if (dtic.semaphore != null)
                            dtic.semaphore.Dispose();
                        if (isError) {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Rilevatierroriduranteinvioticket");
                            NextActivity(Process.InoltroTicket);
                        }
                        else {
                            if (SetRecordSync(TipoEvento.SincronizzazioneTicket)) {
                                model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneTicket);
                            }
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltroticketcompletato");
                            NextActivity(Process.InoltroTicket);
                        }
                    };
                    dtic.StartSend();
                    return;
                }
                // With no tickets to send, the step still records a ticket sync, shows itself as
                // completed and continues to the lists step.
                if (SetRecordSync(TipoEvento.SincronizzazioneTicket)) {
                    model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneTicket);
                }
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltroticketcompletato");
                progressbarManagetTicket.End();
                NextActivity(Process.InoltroTicket);
                return;
            }
            NextActivity(Process.InoltroTicket);
        }

        [Obsolete("Questo metodo è deprecato e si deve utilizzare \"SincronizzaDB2V2\" quando i server saranno aggiornati")]
        public void SincronizzaDB2() {
            if (databaseModel.cb_isToggled && isWorking) {
                Ambiente.ambienteCorrente.Platform.DisposeConnection();
                MessagingCenter.Send(string.Empty, "CloseAllFunction");
                Login.BraneLio.Lucene.Client.Searcher.DisposeSearcher();

                BarraSincronizzazioneModel model = databaseModel;
                progressbarManagerDownloadDB = new ProgressBarManager();
                progressbarManagerDownloadDB.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                    // Shows a truncated percentage. Example: p = 0.456 gives "45 %", because the
                    // int cast drops the fraction.
                    model.lbProg_Text = ((int)(p * 100)).ToString() + " %";
                };
                progressbarManagerDownloadDB.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });
                ddbz2 = Ambiente.ambienteCorrente.Platform.GetServiceDownloadDBZip(host, utente);
                ddbz2.getLang = s => TranslateHelper.GetLabel(this, s);
                ddbz2.eventoAvanzamento +=
                    delegate (int f, double pp, string desc, string desc2) {
                        // f is the phase. Phases 0 and 2 show indeterminate progress at the start
                        // and end of the bar, phase 1 drives a determinate section from pp, and
                        // phase 3 only sets fixed optimisation texts.
                        if (f == 0) progressbarManagerDownloadDB.StartIndeterminate(0, 0.1, desc, desc2);
                        if (f == 1) progressbarManagerDownloadDB.SetBar(0.1, 0.8, pp, desc, desc2);
                        if (f == 2) progressbarManagerDownloadDB.StartIndeterminate(0.9, 0.1, desc, desc2);
                        if (f == 3) progressbarManagerDownloadDB.SetText("Ottimizzazione", "Ottimizzazione base dati in corso...");
                    };
                // Blocks the service thread until the user answers the retry question, then hands
                // the answer back to the download process. The semaphore starts with one free
                // slot: the first WaitOne takes it, and the second waits until the alert's
                // continuation calls Release. The same pattern recurs in the other download steps.
                // It completes only when the event is raised off the main thread, because the
                // alert needs the main thread.
                ddbz2.eventoErroreHTTP +=
                    delegate (string m) {
                        Semaphore s = new Semaphore(1, 1);
                        s.WaitOne();
                        bool sr = false;
                        Device.BeginInvokeOnMainThread(async () => {
                            sr = await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"),
                                                               TranslateHelper.GetLabel(this, "Downloadinterrotto.Riprovare"),
                                                               TranslateHelper.GetLabel(this, "Si"),
                                                               TranslateHelper.GetLabel(this, "No"));
                            s.Release(1);
                        });
                        s.WaitOne();
                        return sr;
                    };
                // On a download error the pipeline moves on to the next step.
                ddbz2.eventoErrore +=
                    delegate (string m) {
                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Errore");
                        model.lbStatoAvanz_Text = m.ToString();
                        progressbarManagerDownloadDB.work = false;
                        Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneDB); });
                    };
                // Runs once the zip is in place. Every file directly in the base directory and in
                // logo_img is flagged to be skipped by device backup. Unneeded documents are then
                // purged, the sync is recorded, the result flags are set, and the photo step
                // starts on the main thread. Path.Combine with one argument simply returns
                // baseDirectory.
                ddbz2.eventoTerminato +=
                    async delegate () {
                        string path = Path.Combine(Ambiente.ambienteCorrente.baseDirectory);
                        foreach (string c in Ambiente.ambienteCorrente.Platform.GetListFilesInDirectory(path)) {
                            Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(Path.Combine(path, c), true);
                        }
                        string pathLogo = Path.Combine(path, "logo_img");
                        if (Ambiente.ambienteCorrente.Platform.ExistDirectory(pathLogo)) {
                            foreach (string c in Ambiente.ambienteCorrente.Platform.GetListFilesInDirectory(pathLogo)) {
                                Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(Path.Combine(pathLogo, c), true);
                            }
                        }
                        // The handler is an async delegate, so the process gets control back at
                        // this first await and the rest runs as a continuation.
                        await Task.Delay(150);
                        GestioneDocumento.PulisciDocumentiNonPiuNecessari(Ambiente.ambienteCorrente);

                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                        model.lbStatoAvanz_Text = "";
                        progressbarManagerDownloadDB.End();
                        ddbz2.work = false;
                        if (SetRecordSync(TipoEvento.SincronizzazioneDataBase)) {
                            model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneDataBase);
                            GestioneLogin.SetDataUltimaAttivita(Ambiente.ambienteCorrente, DateTime.Now);
                        }
                        downloadDBTerminatoCorrettamente = true;
                        // IsDatabaseSincronized becomes true only after this one-second wait,
                        // later than downloadDBTerminatoCorrettamente.
                        await Task.Delay(1000);
                        IsDatabaseSincronized = true;
                        Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneDB); });
                    };
                ddbz2.start();
                return;
            }
            NextActivity(Process.SincronizzazioneDB);
        }

        [Obsolete("Questo metodo è deprecato e si deve utilizzare \"SyncCataloghiConImgV2\" quando i server saranno aggiornati")]
        void SyncCataloghiConImg() {
            if (cataloghiModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = cataloghiModel;
                model.Oggetti_enabled = true;
                model.pbStato_Progress = 0.01f;
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecataloghiincorso");
                progressbarManagerCataloghi = new ProgressBarManager();
                progressbarManagerCataloghi.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                    model.lbProg_Text = ((int)(p * 100)).ToString() + " %";
                };
                progressbarManagerCataloghi.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });
                dcat = Ambiente.ambienteCorrente.Platform.GetServiceDownloadCatalogoConImg(host, utente);
                dcat.eventoAvanzamento +=
                    delegate (int f, double pp, string desc, string desc2) {
                        if (f == 0) progressbarManagerCataloghi.StartIndeterminate(0, 0.1, desc, desc2);
                        if (f == 1) progressbarManagerCataloghi.SetBar(0.1, 0.8, pp, desc, desc2);
                        if (f == 2) progressbarManagerCataloghi.StartIndeterminate(0.9, 0.1, desc, desc2);
                    };
                dcat.eventoErroreHTTP +=
                    delegate (string m) {
                        Semaphore s = new Semaphore(1, 1);
                        s.WaitOne();
                        bool sr = false;
                        Device.BeginInvokeOnMainThread(async () => {
                            sr = await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"),
                                                               TranslateHelper.GetLabel(this, "Downloadinterrotto.Riprovare"),
                                                               TranslateHelper.GetLabel(this, "Si"),
                                                               TranslateHelper.GetLabel(this, "No"));
                            s.Release(1);
                        });
                        s.WaitOne();
                        return sr;
                    };
                dcat.eventoErrore +=
                    delegate (string m) {
                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Errore");
                        model.lbStatoAvanz_Text = m.ToString();
                        progressbarManagerCataloghi.work = false;
                        Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneCataloghi); });
                    };
                dcat.eventoTerminato +=
                    delegate () {
                        string path = Path.Combine(Ambiente.ambienteCorrente.baseDirectory);
                        foreach (string c in Ambiente.ambienteCorrente.Platform.GetListFilesInDirectory(path)) {
                            Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(Path.Combine(path, c), true);
                        }
                        string pathLogo = Path.Combine(path, "logo_img");
                        if (Ambiente.ambienteCorrente.Platform.ExistDirectory(pathLogo)) {
                            foreach (string c in Ambiente.ambienteCorrente.Platform.GetListFilesInDirectory(pathLogo)) {
                                Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(Path.Combine(pathLogo, c), true);
                            }
                        }
                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                        model.lbStatoAvanz_Text = "";
                        progressbarManagerCataloghi.End();
                        dcat.work = false;
                        if (SetRecordSync(TipoEvento.SincronizzazioneCataloghi)) {
                            model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneCataloghi);
                        }
                        Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneCataloghi); });
                    };
                dcat.start();
                return;
            }
            NextActivity(Process.SincronizzazioneCataloghi);
        }
        #endregion

        #region nuove gestioni SINCRONIZZAZIONE
        /// <summary>
        /// Procedura resa asincrona.
        /// </summary>
        public async void TestConnessioneV2() {
            BraneLio.Forms.MenuMvvm.MenuView.OpenWaitProgress(TranslateHelper.GetLabel(this, "Connessioneincorso"));

            using (MethodResult<string> testSyncServiceResult = await new ServiceTestSync(Ambiente.ambienteCorrente).StartService()) {
                if (testSyncServiceResult.cstat != (int)MethodResult<string>.StatusCode.EXIT_CODE_OK) {
                    BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
                    await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(
                               TranslateHelper.GetLabel(this, "Attenzione"),
                               TranslateHelper.GetLabel(this, "Impossibilecontattare") + "\n" + host, TranslateHelper.GetLabel(this, "Ok"));
                    NextActivity(Process.Halt);
                    return;
                }
            }

            using (MethodResult<Version> testVersioneServiceResult = await new ServiceCheckVersioneMyMB(Ambiente.ambienteCorrente).StartService()) {
                ServerVersione = testVersioneServiceResult.result;
            }

            BraneLio.Forms.MenuMvvm.MenuView.CloseWaitProgress();
            NextActivity(Process.TestConnessione);
        }

        /// <summary>
        /// Procedura resa asincrona.
        /// Completa ed analizza la lista delle testate ai fini dell'inoltro e gestione delle anomalie.
        /// </summary>
        public async void InoltroV2() {
            if (inoltroModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = inoltroModel;

                //Verifico la presenza di testate da inoltrare
                bool isFound = false;
                int importoMinimoOrdine = Ambiente.ambienteCorrente.ParametriDAL.ImportoMinimoOrdine;
                if (listaTestateDaInoltrare == null || listaTestateDaInoltrare.Count == 0) {
                    model.lbNome_Text = TranslateHelper.GetLabel(this, "Noncisonodocumentidainviare");
                }

                //Verifico se ci sono anomalie che bloccano l'inoltro
                foreach (TestataOrdine t in listaTestateDaInoltrare) {
                    //l'importo minimo del doc è da recuperarsi dall'agente
                    TestataOrdine t2 = new TestataOrdine();
                    t2 = t;
                    //Recupero le anomalie che devono bloccare l'inoltro se esistenti
                    GestioneDocumento.SetAnomalieXBloccoInoltro(Ambiente.ambienteCorrente, ref t2, importoMinimoOrdine); 

                    if (t2.IsAnomalieXBloccoInoltro) {
                        await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(
                                TranslateHelper.GetLabel("SincronizzazioneView.Attenzione"),
                                TranslateHelper.GetLabel("SincronizzazioneView.Alcunidocumentipresentanodelleanomalie"),
                                TranslateHelper.GetLabel("SincronizzazioneView.Ok"));
                        break;
                    }
                    isFound = true;
                }
                //Se c'è almeno una testata procedo per l'inoltro
                if (isFound) {
                    model.lbNome_Text = TranslateHelper.GetLabel(this, "Inviodocumentiincorso");
                    model.lbStatoAvanz_Text = string.Empty;
                    model.pbStato_Progress = 0.1;
                    progressbarManagerDBInol = new ProgressBarManager();
                    progressbarManagerDBInol.SetValue = delegate (double p) {
                        model.pbStato_Progress = p;
                    };
                    progressbarManagerDBInol.SetText = delegate (string s, string s2) {
                        model.lbNome_Text = s;
                        model.lbStatoAvanz_Text = s2;
                    };

                    //Procedura inoltro testate tramite servizio
                    ServiceInoltroOrdini service = new ServiceInoltroOrdini(Ambiente.ambienteCorrente);
                    // Decimal division gives the fraction: 1 of 3 sent is about 0.333. The #,0
                    // format groups thousands according to the current culture, so 1234 prints
                    // with a group separator.
                    service.OnTestataInoltrata += delegate (int countSent, int countTotal) {
                        decimal percentuale = ((decimal)countSent / (decimal)countTotal);     //0-1
                        model.pbStato_Progress = (double)percentuale;
                        model.lbNome_Text = string.Format("{0:#,0} / {1:#,0}", countSent, countTotal);
                    };

                    using (MethodResult<List<InoltroTestataOrdine>> result = await service.StartService(listaTestateDaInoltrare)) {
                        progressbarManagerDBInol.work = false;
                        progressbarManagerDBInol.End();

                        if (result.cstat != (int)MethodResult<List<InoltroTestataOrdine>>.StatusCode.EXIT_CODE_OK) {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Rilevatierroriduranteinviodocumenti");
                            NextActivity(Process.InoltroOrdini);
                        }
                        else {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltrodocumenticompletato");
                            NextActivity(Process.InoltroOrdini);
                        }
                    }
                }
                else {
                    NextActivity(Process.Halt);
                }
            }
            else
                NextActivity(Process.InoltroOrdini);
        }

        /// <summary>
        /// Procedura resa asincrona
        /// </summary>
        public async void InoltroTicketV2() {
            // Gates on the bar's cb_isEnabled and isWorking rather than on cb_isToggled. Tickets
            // are filtered as in InoltroTicket, and the resulting list, empty or not, goes to
            // ServiceInoltroTicket. A non-OK status skips the sync record and continues to the
            // lists step.
            if (ticketModel.cb_isEnabled && isWorking) {
                BarraSincronizzazioneModel model = ticketModel;
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Invioticketincorso");
                model.lbStatoAvanz_Text = string.Empty;
                model.pbStato_Progress = 0.1;
                progressbarManagetTicket = new ProgressBarManager();
                progressbarManagetTicket.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                };
                progressbarManagetTicket.SetText = delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                };

                List<TestataTicket> ticketsDaInoltrare = Ambiente.ambienteCorrente.TicketDAL.GetListaTestateTicket(false,
                    areaTicket: Login.BraneLio.Entity.AreaTicket.RicercgaTicket)
                    .Where(x => x.InfoIntoltro.Stato != (int)EnumTestataTicket.TicketInoltratoConErrori)
                    .ToList();

                ServiceInoltroTicket service = new ServiceInoltroTicket(Ambiente.ambienteCorrente);
                service.OnTicketInoltrato += delegate (int countSent, int countTotal) {
                    // Casting countSent first keeps the division in double. Example: 2 of 5 gives
                    // 0.4, not the 0 that integer division would give.
                    model.pbStato_Progress = (double)countSent / countTotal;
                    model.lbNome_Text = string.Format("{0:#,0} / {1:#,0}", countSent, countTotal);
                };

                using (MethodResult<List<TestataTicket>> result = await service.StartService(ticketsDaInoltrare)) {
                    progressbarManagetTicket.work = false;
                    progressbarManagetTicket.End();

                    if (result.cstat != (int)MethodResult<List<TestataTicket>>.StatusCode.EXIT_CODE_OK) {
                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Rilevatierroriduranteinvioticket");
                        NextActivity(Process.InoltroTicket);
                        return;
                    }

                    if (SetRecordSync(TipoEvento.SincronizzazioneTicket)) {
                        model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneTicket);
                    }
                    model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltroticketcompletato");
                    NextActivity(Process.InoltroTicket);
                }
            }
            else
                NextActivity(Process.InoltroTicket);

        }

        /// <summary>
        /// Procedura resa asincrona
        /// </summary>
        public void InoltroDistinte() {
            if (inoltroDistinteModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = inoltroDistinteModel;

                model.lbNome_Text = TranslateHelper.GetLabel(this, "Inviodistinteincorso");
                model.lbStatoAvanz_Text = "";
                model.pbStato_Progress = 0.1;
                progressbarDistinte = new ProgressBarManager();
                progressbarDistinte.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                };
                progressbarDistinte.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });
                List<Distinta> distinteDaInoltrare = null;
                // ?.Any() == true is false for both a null and an empty list, so either case falls
                // back to the local query.
                if (listaDistinteDaInoltrare?.Any() == true)
                    distinteDaInoltrare = listaDistinteDaInoltrare;
                else
                    distinteDaInoltrare = GestioneAmministrazioneEStatistiche.GetDistinteProvvisoriePerInoltroDistinte(Ambiente.ambienteCorrente);

                if (distinteDaInoltrare != null && distinteDaInoltrare.Any()) {
                    // The process receives host plus "/web/" and the environment's current user,
                    // not the utente field.
                    processoInoltroDistinte = Ambiente.ambienteCorrente.Platform.GetServiceInoltroDistinta(distinteDaInoltrare, Ambiente.ambienteCorrente, host + "/web/", Ambiente.ambienteCorrente.UtenteCorrente);

                    processoInoltroDistinte.eventoTestataInoltrata += delegate (Distinta ei, int tot, int send) {
                        float percentuale = ((float)send / (float)tot);     //0-1
                        model.pbStato_Progress = percentuale;
                        model.lbNome_Text = send.ToString() + "/" + tot.ToString();
                    };


                    processoInoltroDistinte.eventoInoltroTerminato += delegate (
                        List<Distinta> lista, bool isError, string m) {
                            processoInoltroDistinte.work = false;
                            progressbarDistinte.work = false;
                            progressbarDistinte.End();
                            model.lbNome_Text = "";
                            if (processoInoltroDistinte.semaphore != null)
                                processoInoltroDistinte.semaphore.Dispose();
                            if (isError) {
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Rilevatierroriduranteinviodistinta");
                                NextActivity(Process.InoltroDistinte);
                            }
                            else {
                                if (SetRecordSync(TipoEvento.SincronizzazioneDistinte))
                                    model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneDistinte);
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltrodistintecompletato");
                                NextActivity(Process.InoltroDistinte);
                            }
                        };
                    processoInoltroDistinte.StartSend();
                    return;
                }
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltrodistintecompletato");
                progressbarDistinte.End();
                NextActivity(Process.InoltroDistinte);
                return;
            }
            NextActivity(Process.InoltroDistinte);
        }

        /// <summary>
        /// Sends reports built from class instances. Without a caller list, each local instance is
        /// converted through GestioneObjClass into its exchange form, passing its
        /// definitive-or-provisional flag. The rest follows InoltroDistinte: progress per sent
        /// item, a sync record only on success, and on every shown path the chain continues to the
        /// database step.
        /// </summary>
        public void InoltroSegnalazioni() {
            if (inoltroSegnalazioniModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = inoltroSegnalazioniModel;

                model.lbNome_Text = TranslateHelper.GetLabel(this, "Inviosegnalazioniincorso");
                model.lbStatoAvanz_Text = "";
                model.pbStato_Progress = 0.1;
                progressbarSegnalazioni = new ProgressBarManager();
                progressbarSegnalazioni.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                };
                progressbarSegnalazioni.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });

                List<ObjClassInstanceExchange> inoltroDaInoltrare = null;
                if (listaSegnalazioniDaInoltrare?.Any() == true)
                    inoltroDaInoltrare = listaSegnalazioniDaInoltrare;
                else {
                    List<ObjClassInstance> ocis = Ambiente.ambienteCorrente.ObjClassDAL.GetObjClassInstances();
                    GestioneObjClass goc = new GestioneObjClass(Ambiente.ambienteCorrente);
                    inoltroDaInoltrare = ocis.Select(i => goc.GetObjClassInstanceExchange(i.Id, i.IsDefinitivoOProvvisorio)).ToList();
                }

                if (inoltroDaInoltrare != null && inoltroDaInoltrare.Any()) {
                    processoInoltroSegnalazioni = Ambiente.ambienteCorrente.Platform.GetServiceInoltroSegnalazioni(inoltroDaInoltrare, Ambiente.ambienteCorrente, host + "/web/", Ambiente.ambienteCorrente.UtenteCorrente);

                    processoInoltroSegnalazioni.eventoTestataInoltrata += delegate (ObjClassInstanceExchange ei, int tot, int send) {
                        float percentuale = ((float)send / (float)tot);     //0-1
                        model.pbStato_Progress = percentuale;
                        model.lbNome_Text = send.ToString() + "/" + tot.ToString();
                    };


                    processoInoltroSegnalazioni.eventoInoltroTerminato += delegate (
                        List<ObjClassInstanceExchange> lista, bool isError, string m) {
                            processoInoltroSegnalazioni.work = false;
                            progressbarSegnalazioni.work = false;
                            progressbarSegnalazioni.End();
                            model.lbNome_Text = "";
                            if (processoInoltroSegnalazioni.semaphore != null)
                                processoInoltroSegnalazioni.semaphore.Dispose();
                            if (isError) {
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Rilevatierroriduranteinviosegnalazione");
                                NextActivity(Process.InoltroSegnalazioni);

                            }
                            else {
                                if (SetRecordSync(TipoEvento.SincronizzazioneSegnalazioni))
                                    model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneSegnalazioni);
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltrosegnalazionicompletato");
                                NextActivity(Process.InoltroSegnalazioni);
                            }
                        };
                    processoInoltroSegnalazioni.StartSend();
                    return;
                }
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltrosegnalazionicompletato");
                progressbarSegnalazioni.End();
                NextActivity(Process.InoltroSegnalazioni);
                return;
            }
            NextActivity(Process.InoltroSegnalazioni);
        }

        /// <summary>
        /// Procedura resa asincrona
        /// </summary>
        public void SincronizzaDB2V2() {
            if (databaseModel.cb_isToggled && isWorking) {
                MessagingCenter.Send(string.Empty, "CloseAllFunction");
                Ambiente.ambienteCorrente.Platform.DisposeConnection();
                Login.BraneLio.Lucene.Client.Searcher.DisposeSearcher();

                BarraSincronizzazioneModel model = databaseModel;   //Non viene specificato il label di stato
                progressbarManagerDownloadDB = new ProgressBarManager();
                progressbarManagerDownloadDB.SetValue = p => {
                    model.pbStato_Progress = p;
                    model.lbProg_Text = ((int)(p * 100)).ToString() + " %";
                };
                progressbarManagerDownloadDB.SetText = (s, s2) => {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                };

                //Procedura sincr centrale su un thread separato
                Task.Factory.StartNew(async () => {
                    ISyncService<bool> service = Ambiente.ambienteCorrente.Platform.GetServiceSyncDatabase(Ambiente.ambienteCorrente);

                    // Phases match the zip download. Phases 0 and 2 show indeterminate progress at
                    // the ends of the bar, phase 1 is determinate from progress, and phase 3 is
                    // text only.
                    service.OnMessageProgress += delegate (int phase, double progress, string title, string message) {
                        switch (phase) {
                            case 0:
                                progressbarManagerDownloadDB.StartIndeterminate(0.0, 0.1, title, message);
                                break;
                            case 1:
                                progressbarManagerDownloadDB.SetBar(0.1, 0.8, progress, title, message);
                                break;
                            case 2:
                                progressbarManagerDownloadDB.StartIndeterminate(0.9, 0.1, title, message);
                                break;
                            case 3:
                                progressbarManagerDownloadDB.SetText(title, message);
                                break;
                        }
                    };

                    // Asks the retry question without blocking a thread. The handler awaits a
                    // TaskCompletionSource that the main-thread alert completes with the user's
                    // choice.
                    service.OnHttpError += async (string message) => {
                        TaskCompletionSource<bool> taskCompletion = new TaskCompletionSource<bool>();
                        Device.BeginInvokeOnMainThread(async () => {
                            bool result = await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(
                                    TranslateHelper.GetLabel(this, "Attenzione"),
                                    TranslateHelper.GetLabel(this, "Downloadinterrotto.Riprovare"),
                                    TranslateHelper.GetLabel(this, "Si"),
                                    TranslateHelper.GetLabel(this, "No"));
                            taskCompletion.SetResult(result);
                        });
                        return await taskCompletion.Task;
                    };

                    using (MethodResult<bool> result = await service.StartService()) {
                        // Only a true result counts as success. Any other result shows the Errore
                        // label and an alert with rmess, then continues to the photo step once the
                        // alert is dismissed.
                        if (result.result == true) {  //compresso v2
                            GestioneDocumento.PulisciDocumentiNonPiuNecessari(Ambiente.ambienteCorrente);
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                            model.lbStatoAvanz_Text = string.Empty;
                            progressbarManagerDownloadDB.End();

                            if (SetRecordSync(TipoEvento.SincronizzazioneDataBase)) {
                                model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneDataBase);
                                GestioneLogin.SetDataUltimaAttivita(Ambiente.ambienteCorrente, DateTime.Now);
                            }

                            downloadDBTerminatoCorrettamente = true;
                            IsDatabaseSincronized = true;

                            NextActivity(Process.SincronizzazioneDB);
                        }
                        else {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Errore");
                            progressbarManagerDownloadDB.work = false;
                            Device.BeginInvokeOnMainThread(async () => {
                                await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(
                                TranslateHelper.GetLabel(this, "Attenzione"),
                                result.rmess,
                                TranslateHelper.GetLabel(this, "Ok"));
                                NextActivity(Process.SincronizzazioneDB);
                            });
                        }
                    }
                });
            }
            else
                NextActivity(Process.SincronizzazioneDB);
        }

        /// <summary>
        /// Procedura resa asincrona
        /// </summary>
        public void SincronizzazioneFotoArticoli() {
            if (fotoModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = fotoModel;
                //Per esecuzione continua senza il precedente step
                model.Oggetti_enabled = true;
                model.pbStato_Progress = 0.01f;
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionefotoincorso");
                progressbarManagerFoto = new ProgressBarManager();
                progressbarManagerFoto.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                }; progressbarManagerFoto.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });

                dfot = Ambiente.ambienteCorrente.Platform.GetServiceFotoOldDownload(host,
                                                                                    Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli,
                                                                                    utente);
                dfot.getLang = s => TranslateHelper.GetLabel(this, s);

                dfot.eventoAvanzamentoExt2 +=
                    delegate (int f, double tot, double totCur, string desc, string desc2, object desc3) {
                        // Updates are ignored once dfot.work is false, so events arriving after a
                        // stop do not move the bar.
                        if (dfot.work) {
                            if (f == 0)
                                progressbarManagerFoto.StartIndeterminate(0, 0.1, desc, desc2);
                            if (f == 1) {
                                progressbarManagerFoto.SetBar(0.1, 0.9, (double)totCur / tot, desc, desc2);
                                if (Ambiente.ambienteCorrente.Platform.ExistFile(desc3 as string))
                                    Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(desc3 as string, true);
                            }
                        }
                    };

                dfot.eventoErroreHTTP +=
                    delegate (string m) {
                        // Here the handler itself restarts the whole photo step when the user says
                        // yes, or moves on to the next step on no, and always returns false to the
                        // process. When isWorking is false it returns false without asking.
                        if (isWorking) {
                            Semaphore s = new Semaphore(1, 1);
                            s.WaitOne();
                            bool sr = false;
                            Device.BeginInvokeOnMainThread(async () => {
                                sr = await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"),
                                                                   TranslateHelper.GetLabel(this, "Downloadinterrotto.Riprovare"),
                                                                   TranslateHelper.GetLabel(this, "Si"),
                                                                   TranslateHelper.GetLabel(this, "No"));
                                s.Release(1);
                                if (sr) {
                                    dfot.work = false;
                                    progressbarManagerFoto.work = false;
                                    //Reset del progres bar di stato
                                    Task.Delay(1000);
                                    SincronizzazioneFotoArticoli();
                                }
                                else
                                    NextActivity(Process.SincronizzazioneFotoArticoli);
                            });
                            s.WaitOne();
                            return false;
                        }
                        return false;
                    };


                dfot.eventoErrore +=
                    delegate (string m) {
                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Errore");
                        model.lbStatoAvanz_Text = m.ToString();
                        progressbarManagerFoto.work = false;
                        Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneFotoArticoli); });
                    };
                // If the run is still active, both search indexes are rebuilt on a worker thread
                // and the label shows the summary and index time. The catalogue step then starts
                // on the main thread. After a cancel, only the summary label is set and the chain
                // is not resumed.
                dfot.eventoTerminato +=
                    delegate () {
                        dfot.work = false;
                        progressbarManagerFoto.work = false;
                        if (isWorking) {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Aggiornamentonuoviindici");
                            progressbarManagerFoto.work = false;
                            // Reindexing runs off the main thread. The next step is then started
                            // on the main thread.
                            Task.Factory.StartNew(() => {
                                // The summary takes elapsed minutes from GetMinuti and the average
                                // download rate from mediaDown, truncated to an integer.
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincfotocompletata") + "(" + dfot.GetMinuti.ToString() + TranslateHelper.GetLabel(this, "min") + ((int)dfot.mediaDown).ToString() + TranslateHelper.GetLabel(this, "KB/s");
                                Ambiente.ambienteCorrente.Platform.Riindicizza(Ambiente.ambienteCorrente);
                                Ambiente.ambienteCorrente.Platform.Riindicizza_Cat(Ambiente.ambienteCorrente);
                                // pTempoIndice is divided by 1000 and truncated. Example: 4500
                                // shows as 4.
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincfotoindicescrittoin") + (int)(Ambiente.ambienteCorrente.UtilityDAL.pTempoIndice / 1000) + TranslateHelper.GetLabel(this, "sec"); ;
                                Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneFotoArticoli); });
                            });
                        }
                        else {
                            progressbarManagerFoto.work = false;
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincfotocompletata") + "(" + dfot.GetMinuti.ToString() + TranslateHelper.GetLabel(this, "min") + ((int)dfot.mediaDown).ToString() + TranslateHelper.GetLabel(this, "KB/s");
                        }
                    };
                dfot.start();
                return;
            }
            NextActivity(Process.SincronizzazioneFotoArticoli);
        }

        /// <summary>
        /// Procedura resa asincrona
        /// </summary>
        public void SincronizzazioneFotoArticoli2() {
            if (fotoModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = fotoModel;
                model.Oggetti_enabled = true;   //Per esecuzione continua senza il precedente step
                model.pbStato_Progress = 0.01f;
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionefotoincorso");
                progressbarManagerFoto = new ProgressBarManager();
                progressbarManagerFoto.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                };
                progressbarManagerFoto.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });

                dfot2 = Ambiente.ambienteCorrente.Platform.GetServiceFotoDownload(host + "/web/",
                                                                                    Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli,
                                                                                    utente);
                dfot2.getLang = s => TranslateHelper.GetLabel(this, s);
                dfot2.eventoAvanzamentoExt +=
                    delegate (int f, double p, string desc, string desc2, object o) {
                        if (dfot2.work && f == -1)
                            progressbarManagerFoto.SetText(desc, "");
                        if (dfot2.work) {
                            if (f == 0)
                                progressbarManagerFoto.SetBar(0.0, 0.1, p, desc, desc2);
                            if (f == 1) {
                                progressbarManagerFoto.SetBar(0.1, 0.9, p, desc, desc2);
                                if (Ambiente.ambienteCorrente.Platform.ExistFile(o as string))
                                    Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(o as string, true);
                            }
                        }
                    };

                dfot2.eventoErroreHTTP +=
                    delegate (string m) {
                        Semaphore s = new Semaphore(1, 1);
                        s.WaitOne();
                        bool sr = false;
                        Device.BeginInvokeOnMainThread(async () => {
                            sr = await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(
                                TranslateHelper.GetLabel(this, "Attenzione"),
                                TranslateHelper.GetLabel(this, "Downloadinterrotto.Riprovare"),
                                TranslateHelper.GetLabel(this, "Si"),
                                TranslateHelper.GetLabel(this, "No"));
                            s.Release(1);
                        });
                        s.WaitOne();
                        return sr;
                    };


                dfot2.eventoErrore +=
                    delegate (string m) {
                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Errore");
                        model.lbStatoAvanz_Text = m.ToString();
                        progressbarManagerFoto.work = false;
                    };
                dfot2.eventoTerminato +=
                    delegate () {
                        dfot2.work = false;
                        progressbarManagerFoto.work = false;
                        if (isWorking) {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Aggiornamentonuoviindici");
                            progressbarManagerFoto.work = false;
                            Task.Factory.StartNew(() => {
                                Ambiente.ambienteCorrente.Platform.Riindicizza(Ambiente.ambienteCorrente);
                                Ambiente.ambienteCorrente.Platform.Riindicizza_Cat(Ambiente.ambienteCorrente);
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                                model.lbStatoAvanz_Text = string.Empty;
                                progressbarManagerFoto.End();
                                if (SetRecordSync(TipoEvento.SincronizzazioneFoto))
                                    model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneFoto);
                                // NextActivity is marshalled to the main thread because this code
                                // runs on the worker started above.
                                Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneFotoArticoli); });
                            });
                        }
                        else {
                            progressbarManagerFoto.work = false;
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                            if (SetRecordSync(TipoEvento.SincronizzazioneFoto)) {
                                model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneFoto);
                            }
                        }
                    };
                dfot2.start();
                return;
            }
            NextActivity(Process.SincronizzazioneFotoArticoli);
        }

        /// <summary>
        /// Procedura resa asincrona
        /// </summary>
        public void SincronizzazioneMediaSupervisor() {
            if (fotoModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = fotoModel;
                //Per esecuzione continua senza il precedente step
                model.Oggetti_enabled = true;
                model.pbStato_Progress = 0.01f;
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionefotoincorso");
                progressbarManagerFoto = new ProgressBarManager();
                progressbarManagerFoto.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                };
                progressbarManagerFoto.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });

                dfot3 = Ambiente.ambienteCorrente.Platform.GetServiceDownloadFotoSupervisor(host + "/web/",
                                                                                    Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli,
                                                                                    utente);
                dfot3.getLang = s => TranslateHelper.GetLabel(this, s);
                dfot3.eventoAvanzamentoExt +=
                    delegate (int f, double p, string desc, string desc2, object o) {
                        if (dfot3.work && f == 0)
                            progressbarManagerFoto.StartIndeterminate(0.0, 0.2, desc, desc2);
                        if (dfot3.work && f == 1)
                            progressbarManagerFoto.StartIndeterminate(0.2, 0.3, desc, desc2);
                        if (dfot3.work && f == 2) {
                            progressbarManagerFoto.SetBar(0.3, 0.9, p, desc, desc2);
                            if (Ambiente.ambienteCorrente.Platform.ExistFile(o as string))
                                Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(o as string, true);
                        }
                    };

                dfot3.eventoErrore +=
                delegate (string m) {
                    model.lbNome_Text = TranslateHelper.GetLabel(this, "Errore");
                    model.lbStatoAvanz_Text = string.Empty;
                    progressbarManagerFoto.work = false;
                    // The catalogue step starts only after the user dismisses this alert.
                    Device.BeginInvokeOnMainThread(async () => { await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"), m, TranslateHelper.GetLabel(this, "Ok")); NextActivity(Process.SincronizzazioneFotoArticoli); });
                };

                dfot3.eventoErroreHTTP +=
                    delegate (string m) {
                        Semaphore s = new Semaphore(1, 1);
                        s.WaitOne();
                        bool sr = false;
                        Device.BeginInvokeOnMainThread(async () => {
                            sr = await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(
                                                               TranslateHelper.GetLabel(this, "Attenzione"),
                                                               m + "\n\r" + TranslateHelper.GetLabel(this, "Downloadinterrotto.Riprovare"),
                                                               TranslateHelper.GetLabel(this, "Si"),
                                                               TranslateHelper.GetLabel(this, "No"));
                            s.Release(1);
                        });
                        s.WaitOne();
                        return sr;
                    };

                dfot3.eventoTerminato +=
                    delegate () {
                        dfot3.work = false;
                        progressbarManagerFoto.work = false;
                        if (isWorking) {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Aggiornamentonuoviindici");
                            Task.Factory.StartNew(() => {
                                Ambiente.ambienteCorrente.Platform.Riindicizza(Ambiente.ambienteCorrente);
                                Ambiente.ambienteCorrente.Platform.Riindicizza_Cat(Ambiente.ambienteCorrente);
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                                model.lbStatoAvanz_Text = string.Empty;
                                progressbarManagerFoto.End();
                                if (SetRecordSync(TipoEvento.SincronizzazioneFoto))
                                    model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneFoto);
                                Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneFotoArticoli); });
                            });

                        }
                        else {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                            if (SetRecordSync(TipoEvento.SincronizzazioneFoto))
                                model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneFoto);
                        }
                    };
                dfot3.start();
                return;
            }
            NextActivity(Process.SincronizzazioneFotoArticoli);
        }

        /// <summary>
        /// Catalogue download through ISyncService, run in a background task that the method does
        /// not wait for. Phases 0 to 2 drive the bar, and an HTTP error asks for a retry through a
        /// TaskCompletionSource. A true result records the sync; either way the chain reaches the
        /// article technical documents.
        /// </summary>
        private void SyncCataloghiConImgV2() {
            if (cataloghiModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = cataloghiModel;
                //Per esecuzione continua senza il precedente step
                model.Oggetti_enabled = true;
                model.pbStato_Progress = 0.01f;
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecataloghiincorso");
                progressbarManagerCataloghi = new ProgressBarManager();
                progressbarManagerCataloghi.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                    model.lbProg_Text = ((int)(p * 100)).ToString() + " %";
                };
                progressbarManagerCataloghi.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });

                //Procedura sincr cataloghi su un thread separato
                Task.Factory.StartNew(async () => {
                    ISyncService<bool> service = Ambiente.ambienteCorrente.Platform.GetServiceSyncCataloghi(Ambiente.ambienteCorrente);

                    service.OnMessageProgress += delegate (int phase, double progress, string title, string message) {
                        switch (phase) {
                            case 0:
                                progressbarManagerCataloghi.StartIndeterminate(0.0, 0.1, title, message);
                                break;
                            case 1:
                                progressbarManagerCataloghi.SetBar(0.1, 0.8, progress, title, message);
                                break;
                            case 2:
                                progressbarManagerCataloghi.StartIndeterminate(0.9, 0.1, title, message);
                                break;
                        }
                    };

                    service.OnHttpError += async (string message) => {
                        TaskCompletionSource<bool> taskCompletion = new TaskCompletionSource<bool>();
                        Device.BeginInvokeOnMainThread(async () => {
                            bool result = await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(
                                    TranslateHelper.GetLabel(this, "Attenzione"),
                                    TranslateHelper.GetLabel(this, "Downloadinterrotto.Riprovare"),
                                    TranslateHelper.GetLabel(this, "Si"),
                                    TranslateHelper.GetLabel(this, "No"));
                            taskCompletion.SetResult(result);
                        });
                        return await taskCompletion.Task;
                    };

                    using (MethodResult<bool> methodResult = await service.StartService()) {
                        if (methodResult.result == true) {  //compresso v2
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                            model.lbStatoAvanz_Text = string.Empty;
                            progressbarManagerCataloghi.End();

                            if (SetRecordSync(TipoEvento.SincronizzazioneCataloghi))
                                model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneCataloghi);

                            NextActivity(Process.SincronizzazioneCataloghi);
                        }
                        else {
                            model.lbNome_Text = TranslateHelper.GetLabel(this, "Errore");
                            progressbarManagerCataloghi.work = false;
                            Device.BeginInvokeOnMainThread(async () => {
                                await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(
                                TranslateHelper.GetLabel(this, "Attenzione"),
                                methodResult.rmess,
                                TranslateHelper.GetLabel(this, "Ok"));
                                NextActivity(Process.SincronizzazioneCataloghi);
                            });
                        }
                    }
                });
            }
            else
                NextActivity(Process.SincronizzazioneCataloghi);
        }
        #endregion

        #region documenti tecnici
        /// <summary>
        /// Downloads technical documents for articles, filtered by oartiXDocuTecArt in mode 1. HTTP
        /// errors return false without asking the user. eventoErrore only writes an error summary
        /// with minutes and average speed into the status label and does not call NextActivity.
        /// Completion records a technical-document sync and continues to ticket documents.
        /// </summary>
        public void SyncDocuTecArt() {
            if (doctecartModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = doctecartModel;
                //Per esecuzione continua senza il precedente step
                model.Oggetti_enabled = true;
                model.pbStato_Progress = 0.01f;
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecataloghiincorso");
                progressbarManagerDocArtTec = new ProgressBarManager();
                progressbarManagerDocArtTec.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                    model.lbProg_Text = ((int)(p * 100)).ToString() + " %";
                }; progressbarManagerDocArtTec.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });

                ddta = Ambiente.ambienteCorrente.Platform.GetServiceDocTecDownloadZip(host + "/web/", utente);
                ddta.mode = 1;
                ddta.oarti = oartiXDocuTecArt;
                ddta.getLang = s => TranslateHelper.GetLabel(this, s);
                ddta.eventoAvanzamentoExt +=
                    delegate (int f, double p, string desc, string desc2, object o) {
                        if (ddta.work && f == -1)
                            progressbarManagerDocArtTec.SetText(desc, "");
                        if (ddta.work) {
                            if (f == 0)
                                progressbarManagerDocArtTec.SetBar(0.0, 0.1, p, desc, desc2);
                            if (f == 1) {
                                progressbarManagerDocArtTec.SetBar(0.1, 0.9, p, desc, desc2);
                                if (Ambiente.ambienteCorrente.Platform.ExistFile(o as string))
                                    Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(o as string, true);
                            }
                        }
                    };

                ddta.eventoErroreHTTP +=
                    delegate (string m) {
                        return false;
                    };

                ddta.eventoErrore +=
                    delegate (string m) {
                        model.lbStatoAvanz_Text = TranslateHelper.GetLabel(this, "Rilevatierroridurantecat") + "(" + ddta.GetMinuti + TranslateHelper.GetLabel(this, "min") + ((int)ddta.mediaDown) + TranslateHelper.GetLabel(this, "KB/s") + ")";
                    };

                ddta.eventoTerminato +=
                    delegate () {
                        ddta.work = false;
                        progressbarManagerDocArtTec.work = false;
                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                        model.lbStatoAvanz_Text = "";
                        progressbarManagerDocArtTec.End();
                        if (SetRecordSync(TipoEvento.SincronizzazioneDocumentiTecnici)) {
                            model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneDocumentiTecnici);
                        }
                        Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneDocuTecArt); });
                    };
                ddta.start();
                return;
            }
            NextActivity(Process.SincronizzazioneDocuTecArt);

        }

        /// <summary>
        /// Downloads ticket technical documents, and only when
        /// isAbilitataSincronizzazioneDocTecTicket is also set. Phase 0 shows indeterminate
        /// progress, phase 1 only text, and phase 2 advances the bar piece by piece. An HTTP error
        /// uses the same blocking retry question as the database step, and an error continues to
        /// interventions.
        /// </summary>
        public void SyncDocuTecTicket() {
            if (docTecTickModel.cb_isToggled && isWorking && isAbilitataSincronizzazioneDocTecTicket) {
                BarraSincronizzazioneModel model = docTecTickModel;
                //Per esecuzione continua senza il precedente step
                model.Oggetti_enabled = true;
                model.pbStato_Progress = 0.01f;
                model.lbNome_Text = TranslateHelper.GetLabel(this, "SincronizzazioneDocTecTicketInCorso");
                progressbarDocTecTicket = new ProgressBarManager();
                progressbarDocTecTicket.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                    model.lbProg_Text = ((int)(p * 100)).ToString() + " %";
                };
                progressbarDocTecTicket.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });

                dddtt = Ambiente.ambienteCorrente.Platform.GetServiceDocTecTicketDownloadZip(host + "/web/", utente);
                dddtt.getLang = s => TranslateHelper.GetLabel(this, s);

                // perc is the running start offset for phase 2: each event draws its share p from
                // perc and then adds p to it. Example: starting at 0.1, shares of 0.2 and 0.3
                // start at 0.1 and at 0.3, leaving perc at 0.6.
                double perc = 0.1;
                dddtt.eventoAvanzamentoExt +=
                    delegate (int f, double p, string desc, string desc2, object o) {
                        if (dddtt.work) {
                            if (f == 0)
                                progressbarDocTecTicket.StartIndeterminate(0.0, 0.1, desc, desc2);
                            if (f == 1)
                                progressbarDocTecTicket.SetText(desc, desc2);
                            if (f == 2) {
                                progressbarDocTecTicket.SetBar(perc, p, p, desc, desc2);
                                perc += p;
                                if (Ambiente.ambienteCorrente.Platform.ExistFile(o as string))
                                    Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(o as string, true);
                            }
                        }
                    };

                dddtt.eventoErroreHTTP +=
                    delegate (string m) {
                        Semaphore s = new Semaphore(1, 1);
                        s.WaitOne();
                        bool sr = false;
                        Device.BeginInvokeOnMainThread(async () => {
                            sr = await BraneLio.Forms.MenuMvvm.MenuView.Menu.DisplayAlert(TranslateHelper.GetLabel(this, "Attenzione"),
                                                               TranslateHelper.GetLabel(this, "Downloadinterrotto.Riprovare"),
                                                               TranslateHelper.GetLabel(this, "Si"),
                                                               TranslateHelper.GetLabel(this, "No"));
                            s.Release(1);
                        });
                        s.WaitOne();
                        return sr;
                    };

                dddtt.eventoErrore +=
                    delegate (string m) {
                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Errore");
                        model.lbStatoAvanz_Text = m.ToString();
                        progressbarDocTecTicket.work = false;
                        Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneDocuTecTicket); });
                    };

                dddtt.eventoTerminato +=
                    delegate () {
                        model.lbNome_Text = TranslateHelper.GetLabel(this, "Sincronizzazionecompletata");
                        model.lbStatoAvanz_Text = "";
                        progressbarDocTecTicket.End();
                        dddtt.work = false;
                        // Records the sync under TipoEvento.SincronizzazioneTicket, the same event used
                        // for sending tickets.
                        if (SetRecordSync(TipoEvento.SincronizzazioneTicket)) {
                            model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneTicket);
                        }
                        Device.BeginInvokeOnMainThread(() => { NextActivity(Process.SincronizzazioneDocuTecTicket); });
                    };
                dddtt.start();
                return;
            }
            NextActivity(Process.SincronizzazioneDocuTecTicket);
        }
        #endregion

        #region inoltro interventi
        /// <summary>
        /// Sends technical interventions. Without a caller list, it loads local interventions whose
        /// editing is finished and converts them to exchange form. Each intervention's report is
        /// rendered to PDF and attached as base64 before sending. The chain continues to post-sync
        /// in every outcome, with a sync record only on error-free completion.
        /// </summary>
        public void InoltroInterventi() {
            if (inoltroInterventiModel.cb_isToggled && isWorking) {
                BarraSincronizzazioneModel model = inoltroInterventiModel;

                model.lbNome_Text = TranslateHelper.GetLabel(this, "InvioInterventiincorso");
                model.lbStatoAvanz_Text = "";
                model.pbStato_Progress = 0.1;
                progressbarInterventi = new ProgressBarManager();
                progressbarInterventi.SetValue = delegate (double p) {
                    model.pbStato_Progress = p;
                };
                progressbarInterventi.SetText = new ProgressBarManager.DelegateLabelSetText(delegate (string s, string s2) {
                    model.lbNome_Text = s;
                    model.lbStatoAvanz_Text = s2;
                });

                List<InterventoExchange> interventiDaInoltrare = null;

                if (listaInterventiDaInoltrare != null && listaInterventiDaInoltrare.Count > 0)
                    interventiDaInoltrare = listaInterventiDaInoltrare;
                else {
                    List<InterventoAssTec> interventi = Ambiente.ambienteCorrente.AssistenzaTecnicaDAL.GetListaInterventiLocali(null);
                    interventi = interventi.Where(x => x.IsEditazioneTerminata == true).ToList();     //Prelevo solo che hanno la terminazione flag a true
                    interventiDaInoltrare = GestioneAssistenzaTecnica.GetListaInterventiExchangeFromListaInterventi(Ambiente.ambienteCorrente, interventi);
                }

                if (interventiDaInoltrare.Count > 0) {
                    foreach (InterventoExchange ie in interventiDaInoltrare) {
                        string nomeFilePdfIntervento = ie.ReportIntervento.NomeFilePdf;
                        byte[] arrayPdfIntervento = null;
                        // If PDF creation or reading throws, the exception is swallowed,
                        // ReportIntervento stays set and no RapportoSerializato is attached, but
                        // the intervention is still sent. On success the report object is cleared
                        // once its bytes are read. Base64 grows the size by a third: 3000 bytes
                        // become 4000 characters.
                        try {
                            var v = Ambiente.ambienteCorrente.Platform.GeneraPDF().PDFSyravia3(nomeFilePdfIntervento, ie.ReportIntervento);
                            arrayPdfIntervento = File.ReadAllBytes(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, v + ".pdf"));
                            ie.ReportIntervento = null;
                        }
                        catch (Exception) {

                        }

                        if (arrayPdfIntervento != null) {
                            ie.RapportoSerializato = Convert.ToBase64String(arrayPdfIntervento);
                        }
                    }

                    procInoltroIntervento = Ambiente.ambienteCorrente.Platform.GetServiceInterventoInoltro(interventiDaInoltrare, Ambiente.ambienteCorrente, host + "/web/", Ambiente.ambienteCorrente.UtenteCorrente);

                    // Same progress rule as the order step: 2 of 8 sent gives 0.25 and "2/8".
                    procInoltroIntervento.eventoTestataInoltrata += delegate (InterventoExchange ei, int tot, int send) {
                        float percentuale = ((float)send / (float)tot);     //0-1
                        model.pbStato_Progress = percentuale;
                        model.lbNome_Text = send.ToString() + "/" + tot.ToString();
                    };


                    procInoltroIntervento.eventoInoltroTerminato += delegate (
                        List<InterventoExchange> lista, bool isError, string m) {
                            procInoltroIntervento.work = false;
                            progressbarInterventi.work = false;
                            progressbarInterventi.End();
                            model.lbNome_Text = "";
                            if (procInoltroIntervento.semaphore != null)
                                procInoltroIntervento.semaphore.Dispose();
                            if (isError) {
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Rilevatierroriduranteinviointerventi");
                                NextActivity(Process.InoltroInterventi);
                            }
                            else {
                                if (SetRecordSync(TipoEvento.SincronizzazioneInterventi))
                                    model.lbProg_Text = GetRecordSync(TipoEvento.SincronizzazioneInterventi);
                                model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltrointerventicompletato");
                                NextActivity(Process.InoltroInterventi);
                            }
                        };
                    procInoltroIntervento.StartSend();
                    return;
                }
                model.lbNome_Text = TranslateHelper.GetLabel(this, "Inoltrointerventicompletato");
                progressbarInterventi.End();
                NextActivity(Process.InoltroInterventi);
                return;
            }
            NextActivity(Process.InoltroInterventi);
        }
        #endregion

        #region post sincronizzazione
        /// <summary>
        /// A step in the chain between interventions and Fine that only passes control on.
        /// </summary>
        public void PostSincronizzazione() {
            NextActivity(Process.PostSincronizzazione);
        }
        /// <summary>
        /// Runs at the end of a full chain. A cancelled run returns at once. Otherwise it marks
        /// completion and leaves only the close button. For settings-menu and first-time callers it
        /// also stops everything with Chiudi(false) and raises closed. The end message is queued to
        /// the main thread only when the view is not before login and the message is enabled.
        /// </summary>
        public async void Fine() {
            if (SincronizzazioneAnnullata)
                return;
            SincronizzazioneCompletata = true;
            model.btChiudi_isVisible = true;
            model.btAnnulla_isVisible = false;
            model.btConferma_isVisible = false;
            if (caller == CALLER.MENU_IMPOSTAZIONI || caller == CALLER.FIRSTTIME) {
                isWorking = false;
                await Chiudi(false);
                if (closed != null)
                    closed(this, null);
            }

            if(_isPrimaDiLogin==false && _isAbilitataVisualizzazioneMessaggioFineSincronizzazione==true) {
                Device.BeginInvokeOnMainThread(async () => { await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", TranslateHelper.GetLabel(this, "SincronizzazioneTerminata"), TranslateHelper.GetLabel(this, "Ok")); });
            }
        }

        /// <summary>
        /// End of a halted chain. It switches the buttons and self-closes for the two closing
        /// callers as Fine does, but does not set SincronizzazioneCompletata and shows no end
        /// message.
        /// </summary>
        public async void ChiusuraPerErrore() {
            model.btChiudi_isVisible = true;
            model.btAnnulla_isVisible = false;
            model.btConferma_isVisible = false;
            if (caller == CALLER.MENU_IMPOSTAZIONI || caller == CALLER.FIRSTTIME) {
                isWorking = false;
                await Chiudi(false);
                if (closed != null)
                    closed(this, null);
            }
        }


        #endregion

        #region utility
        /// <summary>
        /// Writes a sync log entry for the given event, with start and end both set to now. Each
        /// field that reads the environment falls back to an empty string when the environment,
        /// user or platform is null. Any exception from the write, including a null environment
        /// there, makes it return false, and callers then leave lbProg_Text unchanged.
        /// </summary>
        public bool SetRecordSync(TipoEvento ev) {
            Sincronizzazione s = new Sincronizzazione() {
                Codice = ev,
                CodiceAgenteEsterno = string.Empty,
                CodiceSocietario = Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.UtenteCorrente != null ?
                                                    Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario : string.Empty,
                CodiceUtente = Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.UtenteCorrente != null ?
                                                    Ambiente.ambienteCorrente.UtenteCorrente.Codice : string.Empty,
                IndirizzoIP = Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.Platform != null ?
                                                    Ambiente.ambienteCorrente.Platform.GetIpAddress() : string.Empty,
                Inizio = DateTime.Now,
                UDID = Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.Platform != null ?
                                                    Ambiente.ambienteCorrente.Platform.GetUDID() : string.Empty,
            Id = 0
            };
            // Inizio and Fine hold the same instant, so the record marks a moment rather than a
            // duration.
            s.Fine = s.Inizio;
            try {
                Ambiente.ambienteCorrente.UtilityDAL.SetRecordSincronizzazione(s);
                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Returns the last valid sync for the event, formatted in the user's culture. The format
        /// is abbreviated weekday, day/month/two-digit year, then 24-hour hour and minutes
        /// separated by a dot. No record gives an empty string, and so does any exception, such as
        /// an unknown culture name.
        /// </summary>
        public string GetRecordSync(TipoEvento ev) {
            try {
                DateTime? last = GestioneUtility.GetUltimaSincronizzazioneValida(Ambiente.ambienteCorrente, ev, false);
                return last.HasValue ? last.Value.ToString("ddd dd/MM/yy - HH.mm", new System.Globalization.CultureInfo(Ambiente.ambienteCorrente.UserCulture)) : string.Empty;
            }
            catch (Exception) {
                return string.Empty;
            }
        }
        #endregion

    }
}

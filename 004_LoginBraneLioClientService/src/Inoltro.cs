/*
 * Sends a list of ticket headers to a remote service one at a time, and copies quotes awaiting
 * acceptance from a WCF service into local storage. InoltroTicket walks its list on a background
 * task and records each ticket's send state locally: 10 while a send is pending or failed, 99 once
 * the server has accepted it. A ticket left at 10 with a processing id is first checked with the
 * server so it is not sent twice. SincronizzazioneOrdiniInAccettazione fetches the quote list,
 * then fetches each quote's rows and stores them. One semaphore is shared by the start task, the
 * list callback and every row callback, so only one row request is outstanding at a time. Events
 * report progress, errors and the end of a run.
 */
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.ClientService.MyMB;
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Login.BraneLio.ClientService
{
    /// <summary>
    /// Sends tickets in order, and stops early when stop clears work. listaInoltrati collects the
    /// tickets the server has accepted.
    /// </summary>
    [Obsolete]
    public class InoltroTicket : ProcessoInoltro<TestataTicket>
    {
        private readonly Sincronizzazione sincEntity;
        private readonly string host;
        /// <summary>
        /// Only ever set to true, so after a run it tells whether any ticket failed at some step.
        /// </summary>
        public bool isError = false;
        /// <summary>
        /// Holds the most recent client, so stop can also halt a call that is in flight. It is
        /// replaced before every request.
        /// </summary>
        private Json.MyMBWebClient service;

        public InoltroTicket(List<TestataTicket> lista, Interface.IAmbiente amb, string url, Utente u)
         : base(lista, amb, url, u)
        {
        }

        /// <summary>
        /// Interruzione della procedura di inoltro
        /// </summary>
        public override void stop()
        {
            // Both the ticket loop and each step of InizioSendTicket check work before their next
            // request. Clearing it ends the run after the current call.
            work = false;
            if (service != null) service.work = false;
        }

        public override void StartSend()
        {
            // Base start-up runs first. The sending loop then runs on a task nobody waits for, so
            // the caller learns the outcome only through the events.
            base.StartSend();

            // StartNew with an async lambda returns a nested task that is discarded. Errors are
            // handled inside StartSendTicket, which turns them into an error termination event.
            System.Threading.Tasks.Task.Factory.StartNew(async () => await StartSendTicket());
        }

        public async Task StartSendTicket()
        {
            try
            {
                work = true;

                // A null or empty list still raises the termination event, with no error, so
                // listeners always receive an end signal.
                if (listaDaInoltrare == null || listaDaInoltrare.Count == 0)
                {
                    this.OnEventoInoltroTerminato(listaInoltrati, false, string.Empty);
                    return;
                }

                for (int i = 0; i < listaDaInoltrare.Count; i++)
                {
                    if (!work) { break; }

                    // Progress is reported before each ticket is sent, with the ticket, the total
                    // count and the zero-based index.
                    OnEventoTestataInoltrata(listaDaInoltrare[i], listaDaInoltrare.Count, i);

                    await InizioSendTicket(listaDaInoltrare[i]);
                }

                // Reached both after the last ticket and after a stop breaks the loop, so both
                // cases report success. Only an exception reports an error.
                OnEventoInoltroTerminato(listaInoltrati, false, string.Empty);
                stop();

                return;
            }
            catch (Exception ex)
            {
                OnEventoInoltroTerminato(listaInoltrati, true, ex.Message);
            }
        }

        private async Task InizioSendTicket(TestataTicket TT)
        {
            // State 10 with a non-zero processing id means an earlier attempt got as far as
            // SetInizioInoltro. The server is asked what happened to that id before a new one is
            // requested.
            if (TT.InfoIntoltro.Stato == 10 && TT.InfoIntoltro.IdElaborazioneBMS != 0)
            {
                if (!work) return;
                service = new MyMBWebClient(url, Ambiente.ambienteCorrente.UtenteCorrente) { NumeroTentativi = 2 };
                MethodResult<InfoInoltroRecord> res = await service.GetStatoInoltroTicketJS(TT.InfoIntoltro.IdElaborazioneBMS);
                // A failed status query marks the ticket 10 and moves on to the next ticket.
                // Unlike the later steps, it raises no OnEventoErrore.
                if (res.cstat != CST.OK || res.result == null)
                {
                    isError = true;
                    // With no record returned, one is built with state 10 and the service message,
                    // so the local row still gets an error text.
                    SetEsitoInoltro(TT, (res.result == null) ? new InfoInoltroRecord() { Stato = 10, MessaggioErrore = res.rmess } : res.result, 10);
                    return;
                }
                else
                {
                    // Server state 0: the earlier send went through. For example, ticket at 10
                    // with id 123 and server state 0: the ticket is stored as 99 and counted as
                    // sent with no new insert. Server state 55 is stored as 10 and the code falls
                    // through to a fresh send. Any other state also falls through, without
                    // updating the row.
                    if (res.result.Stato == 0)
                    {
                        SetEsitoInoltro(TT, res.result, 99);
                        listaInoltrati.Add(TT);
                        return;
                    }
                    else if (res.result.Stato == 55)
                        SetEsitoInoltro(TT, res.result, 10);
                }
            }

            if (!work) return;
            service = new MyMBWebClient(url, Ambiente.ambienteCorrente.UtenteCorrente) { NumeroTentativi = 2 };
            // A new processing id is requested for every fresh send, including resends after state
            // 55.
            MethodResult<int> res1 = await service.GetIdElaborazioneTicketBMSJS();
            if (res1.cstat != CST.OK)
            {
                isError = true;
                SetEsitoInoltro(TT, new InfoInoltroRecord() { Stato = 10, MessaggioErrore = res1.rmess }, 10);
                OnEventoErrore(res1.cstat, res1.rmess);
                return;
            }
            // The ticket takes the new id with progressive 1. SetInizioInoltro then saves state 10
            // with that id before the insert. If the run is cut off during the insert, the next
            // run finds state 10 plus an id and takes the status-check path above.
            TT.InfoIntoltro.IdElaborazioneBMS = res1.result;
            TT.InfoIntoltro.ProgressivoElaborazioneBMS = 1;

            SetInizioInoltro(TT);

            if (!work) return;
            // The insert client is made with NumeroTentativi 0, while the two read calls use 2.
            service = new MyMBWebClient(url, Ambiente.ambienteCorrente.UtenteCorrente) { NumeroTentativi = 0 };
            MethodResult<InfoInoltroRecord> res2 = await service.InsertTicketJS(TT);
            // A call that returns OK can still fail the ticket when the returned record has
            // IsErrore set. The error event then joins the service message and the record's
            // message.
            if (res2.cstat != CST.OK || res2.result == null || res2.result.IsErrore)
            {
                isError = true;
                SetEsitoInoltro(TT, (res2.result == null) ? new InfoInoltroRecord() { Stato = 10, MessaggioErrore = res2.rmess } : res2.result, 10);
                OnEventoErrore(res2.cstat, res2.rmess + " - " + (res2.result != null ? res2.result.MessaggioErrore : string.Empty));
                return;
            }
            // Success is stored as 99 with the server's record, and the ticket joins
            // listaInoltrati, which goes out with the termination event.
            SetEsitoInoltro(TT, res2.result, 99);
            listaInoltrati.Add(TT);
        }

        /// <summary>
        /// Saves local state 10 with no error and an empty message, tagged with the ticket's
        /// current processing id and progressive 1. It must run after the id is assigned.
        /// </summary>
        public void SetInizioInoltro(TestataTicket TT)
        {
            BLL.GestioneTicket.SetStatoInoltroTicket(
                ambiente,
                TT,
                10,
                false,
                false,
                string.Empty,
                TT.InfoIntoltro.IdElaborazioneBMS,
                1);
        }

        /// <summary>
        /// Saves the given client-side state (99 success, 10 pending or failed) with the error flag
        /// and message from the record. The ticket's current processing id and progressive 1 go
        /// with it.
        /// </summary>
        public void SetEsitoInoltro(TestataTicket TT, InfoInoltroRecord ii, int StatoInoltroLatoClient)
        {
            BLL.GestioneTicket.SetStatoInoltroTicket(ambiente, TT, StatoInoltroLatoClient, false, ii.IsErrore, ii.MessaggioErrore, TT.InfoIntoltro.IdElaborazioneBMS, 1);
        }
    }

    /// <summary>
    /// Classe per la Sincronizzazione degli ordini in accettazione Padre
    /// </summary>
    [Obsolete]
    public class SincronizzazioneOrdiniInAccettazione
    {
        /// <summary>
        /// Raised at the end of a sync run, and after a successful take of a document.
        /// </summary>
        public delegate void EventoTerminato();

        /// <summary>
        /// Reports one stored quote: its zero-based index, the list size, its key, and the local
        /// processing id made by DoTestataERighe.
        /// </summary>
        public delegate void EventoTestataSincronizzata(int index, int tot, ChiaveDocumento cv, int idelab);

        /// <summary>
        /// Stato is -100 for a cancelled run, 1 for an exception, or the server's Esito code when a
        /// take is refused.
        /// </summary>
        public delegate void EventoErrore(int stato, string mess);

        public event EventoTerminato eventoInoltroTerminato;

        public event EventoTerminato eventoPrelevaTerminato;

        public event EventoTestataSincronizzata eventoTestataSincronizzata;

        public event EventoErrore eventoErrore;

        /// <summary>
        /// True from construction. Cleared by a failed row request, by the finally of the list
        /// callback, or by callers to cancel. Once cleared it is never set back, so an instance
        /// serves one run.
        /// </summary>
        public bool isWorking;

        private readonly string host;
        /// <summary>
        /// Count 1, maximum 1. The start task takes it, and each row callback releases it for the
        /// list loop to retake. It is disposed when the list callback ends.
        /// </summary>
        private readonly System.Threading.Semaphore semaphore;
        private readonly Utente utente;
        private readonly Interface.IAmbiente ambiente;

        /// <summary>
        /// The filters are kept in fields because the list callback, on another thread, needs them
        /// to pick which quotes to skip.
        /// </summary>
        private string CausaleDocumentiDaRecuperare;
        private int AnnoDocumentoDaRecuperare;
        private int NumeroDocumentoDaRecuperare;
        private string CodiceInternoClienteDaRecuperare;
        private DateTime? DataRegistrazioneInizialeDaRecuperare;
        private DateTime? DataRegistrazioneFinaleDaRecuperare;
        private string CodicePuntoVenditaDaRecuperare;
        private bool isCancella;
        private bool isPreleva;

        /// <summary>
        /// Read by GetService each time a client is made, so a change affects only clients made
        /// afterwards.
        /// </summary>
        public int timeoutMinuti = 5;

        public SincronizzazioneOrdiniInAccettazione(Interface.IAmbiente ambiente)
        {
            // Requests go to the configured services base address with "Service/" appended.
            this.host = Ambiente.ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/";
            isWorking = true;
            this.ambiente = ambiente;
            utente = Ambiente.ambienteCorrente.UtenteCorrente;
            if (utente != null && utente.Agente != null)
            {
                // The current user object is sent with every request. Its registered-office
                // address is cleared first, on that shared object.
                utente.Agente.IndirizzoSedeLegale = null;
            }
            semaphore = new System.Threading.Semaphore(1, 1);
        }

        /// <summary>
        /// Builds a new client per call and sets every binding timeout and the operation timeout to
        /// timeoutMinuti. With the default 5, each stage may take up to five minutes.
        /// </summary>
        public MyMBServiceClient GetService()
        {
            MyMBServiceClient client = Utility.GetMyMBServiceClient(host);
            client.Endpoint.Binding.SendTimeout = TimeSpan.FromMinutes(timeoutMinuti);
            client.Endpoint.Binding.OpenTimeout = TimeSpan.FromMinutes(timeoutMinuti);
            client.Endpoint.Binding.ReceiveTimeout = TimeSpan.FromMinutes(timeoutMinuti);
            client.Endpoint.Binding.CloseTimeout = TimeSpan.FromMinutes(timeoutMinuti);

            client.InnerChannel.OperationTimeout = TimeSpan.FromMinutes(timeoutMinuti);
            return client;
        }

        /// <summary>
        /// Filtered sync that stores quotes locally without taking them.
        /// </summary>
        public void Start(string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, string CodicePuntoVendita)
        {
            StartSyncOrdAcc(CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, DataRegistrazioneIniziale, DataRegistrazioneFinale, CodicePuntoVendita, false, false);
        }

        /// <summary>
        /// Syncs one quote by causal, year and number, then takes it on the server, optionally
        /// deleting the local copy after a successful take.
        /// </summary>
        public void SincronizzaEPrelevaOrdineAccettazione(string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, bool isCancella)
        {
            StartSyncOrdAcc(CausaleDocumento, AnnoDocumento, NumeroDocumento, string.Empty, null, null, string.Empty, true, isCancella);
        }

        /// <summary>
        /// Saves the filters and the take/delete flags, then sends the list request from a pool
        /// task. The WaitOne there would otherwise block the caller.
        /// </summary>
        public void StartSyncOrdAcc(string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, string CodicePuntoVendita, bool isPrelevaDoc, bool isCancellaDocumento)
        {
            this.CausaleDocumentiDaRecuperare = CausaleDocumento;
            this.AnnoDocumentoDaRecuperare = AnnoDocumento;
            this.NumeroDocumentoDaRecuperare = NumeroDocumento;
            this.CodiceInternoClienteDaRecuperare = CodiceInternoCliente;
            this.DataRegistrazioneInizialeDaRecuperare = DataRegistrazioneIniziale;
            this.DataRegistrazioneFinaleDaRecuperare = DataRegistrazioneFinale;
            this.CodicePuntoVenditaDaRecuperare = CodicePuntoVendita;
            this.isCancella = isCancellaDocumento;
            this.isPreleva = isPrelevaDoc;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Takes the single slot. The list callback's loop can then block until each row
                // callback gives it back.
                this.semaphore.WaitOne();

                if (!this.isWorking && this.eventoErrore != null) { this.eventoErrore(-100, "Operazione Annullata"); }

                MyMBServiceClient client = GetService();
                client.GetListaPreventiviInAccettazioneCompleted += new EventHandler<GetListaPreventiviInAccettazioneCompletedEventArgs>(service_GetListaPreventiviInAccettazioneCompleted);
                client.GetListaPreventiviInAccettazioneAsync(this.utente, TipoDocumento.PEC_PREVENTIVO_CLIENTE, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, DataRegistrazioneIniziale, DataRegistrazioneFinale, CodicePuntoVendita);
            });
        }

        private void service_GetListaPreventiviInAccettazioneCompleted(object sender, GetListaPreventiviInAccettazioneCompletedEventArgs e)
        {
            if (!this.isWorking && this.eventoErrore != null) { this.eventoErrore(-100, "Operazione Annullata"); }

            try
            {
                TestataOrdine[] listaTestate = e.Result;

                // A causal with year and number both 0 is a bulk sync. Temporary documents with
                // that causal are deleted, and quotes already stored locally as sent are dropped.
                // For example, if the server returns A, B, C and local storage holds B, only A and
                // C are processed.
                if (!string.IsNullOrEmpty(this.CausaleDocumentiDaRecuperare) && this.AnnoDocumentoDaRecuperare == 0 && this.NumeroDocumentoDaRecuperare == 0)
                {
                    BLL.GestioneDocumento.DeleteDocumentiTemporaneiConCausale(this.ambiente, this.CausaleDocumentiDaRecuperare);

                    List<TestataOrdine> listaPreventiviInoltrati = Ambiente.ambienteCorrente.DocumentoDAL.GetListaTestateOrdini(
                        true, TipoDocumento.PEC_PREVENTIVO_CLIENTE, "T", null, this.CausaleDocumentiDaRecuperare, this.AnnoDocumentoDaRecuperare, this.NumeroDocumentoDaRecuperare, 0, this.CodiceInternoClienteDaRecuperare, this.DataRegistrazioneInizialeDaRecuperare, this.DataRegistrazioneFinaleDaRecuperare, null, null, false, null, null, null, null, false, this.CodicePuntoVenditaDaRecuperare);

                    listaTestate = listaTestate.Where(x => !listaPreventiviInoltrati.Any(lpo => lpo.PkDocDefinitivo.Equals(x.PkDocDefinitivo))).ToArray();
                }

                for (int i = 0; i < listaTestate.Count(); i++)
                {
                    // The index is copied because the lambda below would otherwise capture the
                    // loop variable i. That variable is shared by all iterations and would have
                    // moved on by the time the callback runs.
                    int index = i;
                    TestataOrdine cv = listaTestate[index];
                    MyMBServiceClient client = GetService();

                    // Cancellation stops the loop before the next request only when an error
                    // listener is attached.
                    if (!this.isWorking && this.eventoErrore != null) { break; }

                    client.GetListaRigheOrdiniInoltratiCompleted += (object sender2, GetListaRigheOrdiniInoltratiCompletedEventArgs e2) =>
                    {
                        // If the run was cancelled meanwhile, the slot is still released so the
                        // loop below can wake up.
                        if (!this.isWorking) { this.semaphore.Release(1); return; }
                        try
                        {
                            DettaglioOrdine ddoc = e2.Result;
                            int idelab = this.DoTestataERighe(ddoc);

                            if (this.eventoTestataSincronizzata != null)
                            {
                                this.eventoTestataSincronizzata(index, listaTestate.Count(), ddoc.TestataOrdine.PkDocDefinitivo, idelab);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed request ends the job, as a failed list request does.
                            this.isWorking = false;
                            if (this.eventoErrore != null)
                            {
                                this.eventoErrore(1, ex.Message);
                            }
                        }
                        // Releasing here lets the loop below go on to the next quote, or end after
                        // a failure; if a call never completes, the loop stays blocked on WaitOne.
                        this.semaphore.Release(1);
                    };
                    // The request is sent before WaitOne. The callback's Release is what lets this
                    // thread continue to the next quote.
                    client.GetListaRigheOrdiniInoltratiAsync(this.utente, cv.PkDocDefinitivo);

                    this.semaphore.WaitOne();
                }

                // After cancellation or a row failure the run ends with the cancel error, if a
                // listener exists, and no termination event.
                if (!this.isWorking && this.eventoErrore != null) { this.eventoErrore(-100, "Operazione Annullata"); return; }

                if (this.isWorking && this.eventoInoltroTerminato != null)
                {
                    this.eventoInoltroTerminato();
                }
            }
            catch (Exception ex)
            {
                if (this.eventoErrore != null)
                {
                    this.eventoErrore(1, ex.Message);
                }
            }
            finally
            {
                // Runs on every outcome. The semaphore is disposed here, so Start cannot be used
                // again on this instance.
                this.isWorking = false;
                this.semaphore.Dispose();
            }
        }

        //salva in elenco offline
        protected virtual int DoTestataERighe(DettaglioOrdine ddoc)
        {
            // Filled by InsertTestataOrdine through ref with the local processing id of the new
            // header.
            int idElab = 0;
            // The header is reset to progressive 1 with states "N". Any temporary copy with the
            // same key is deleted first, so repeated syncs replace rather than duplicate.
            ddoc.TestataOrdine.ProgressivoElaborazione = 1;
            ddoc.TestataOrdine.StatoDiTestata = "N";
            ddoc.TestataOrdine.StatoElaborazione = "N";

            BLL.GestioneDocumento.DeleteDocumentoTemporaneoConPKDoc(this.ambiente, ddoc.TestataOrdine.PkDocDefinitivo);

            BLL.GestioneDocumento.InsertTestataOrdine(this.ambiente, ddoc.TestataOrdine, ref idElab);
            // The stored header is marked closed and not suspended. Its send is then started and
            // given outcome 0 and state 99, so locally it shows as already sent, with the server
            // key as the created document.
            this.ambiente.DocumentoDAL.UpdateChiusaTestata(idElab, ddoc.TestataOrdine.ProgressivoElaborazione, true);
            this.ambiente.DocumentoDAL.SetSospensioneTestata(idElab, ddoc.TestataOrdine.ProgressivoElaborazione, false);
            BLL.GestioneDocumento.SetInizioInoltro(Ambiente.ambienteCorrente, idElab, ddoc.TestataOrdine.ProgressivoElaborazione, 0);

            EsitoInoltro esito = new EsitoInoltro();
            esito.DataFineInoltro = DateTime.Now;
            esito.Esito = 0;
            esito.idElabRif = 0;
            esito.idProgElab = 0;
            esito.Messaggio = string.Empty;
            esito.PkDocCreato = ddoc.TestataOrdine.PkDocDefinitivo;
            BLL.GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, idElab, ddoc.TestataOrdine.ProgressivoElaborazione, esito, 99);

            // Rows, extra descriptions and new articles are all tied to the new header's id with
            // progressive 1.
            foreach (RigaOrdine r in ddoc.ListaRighe)
            {
                int idElabRiga = 0;
                r.IDElaborazione = idElab;
                r.ProgressivoElaborazione = 1;
                BLL.GestioneDocumento.InsertOrUpdateRigaOrdine(ambiente, r, ddoc.TestataOrdine, ref idElabRiga, null, true);
            }

            foreach (RigaDescrizioneAggiuntiva r in ddoc.ListaDescrizioniAggiuntive)
            {
                int idElabRiga = 0;
                r.IDElaborazione = idElab;
                r.ProgressivoElaborazione = 1;
                BLL.GestioneDocumento.InsertRigaDescrizioneAggiuntiva(this.ambiente, r, ref idElabRiga);
            }

            foreach (RigaNuovoArticolo r in ddoc.ListaNuoviArticoli)
            {
                r.IdElaborazione = idElab;
                r.ProgressivoElaborazione = 1;
                BLL.GestioneDocumento.InsertRigaNuovoArticolo(this.ambiente, r);
            }

            // The take request is not awaited. idElab is returned, and the row callback releases
            // the semaphore, before the take completes. Its outcome arrives later through
            // eventoErrore or eventoPrelevaTerminato.
            if (this.isPreleva)
            {
                MyMBServiceClient client = this.GetService();
                client.PrelevaDocumentoCompleted += (object sender, PrelevaDocumentoCompletedEventArgs e) =>
                {
                    try
                    {
                        EsitoInoltro esito2 = e.Result;
                        if (esito2.Esito != 0)
                        {
                            if (this.eventoErrore != null)
                            {
                                this.eventoErrore(esito2.Esito, esito2.Messaggio);
                            }
                            // On a refused take the local copy is kept and no completion event is
                            // raised.
                            return;
                        }
                        else
                        {
                            // The local document is deleted only after the server confirms the
                            // take with Esito 0.
                            if (this.isCancella)
                            {
                                BLL.GestioneDocumento.DeleteDocumento(this.ambiente, ddoc.TestataOrdine.PkDocDefinitivo);
                            }

                            if (this.eventoPrelevaTerminato != null)
                            {
                                this.eventoPrelevaTerminato();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.isWorking = false;
                        if (this.eventoErrore != null)
                        {
                            this.eventoErrore(1, ex.Message);
                        }
                    }
                };

                client.PrelevaDocumentoAsync(this.utente, ddoc.TestataOrdine.PkDocDefinitivo);
            }

            return idElab;
        }

        /// <summary>
        /// Takes one document by key outside a sync run. It uses the same events but does not touch
        /// isWorking or the semaphore.
        /// </summary>
        public void PrelevaDocumento(ChiaveDocumento pkdoc)
        {
            MyMBServiceClient client = GetService();
            client.PrelevaDocumentoCompleted += (object sender, PrelevaDocumentoCompletedEventArgs e) =>
            {
                try
                {
                    EsitoInoltro esito = e.Result;
                    if (esito.Esito != 0)
                    {
                        if (this.eventoErrore != null) { this.eventoErrore(esito.Esito, esito.Messaggio); }
                    }

                    if (esito.Esito == 0 && this.eventoPrelevaTerminato != null) { this.eventoPrelevaTerminato(); }
                }
                catch (Exception ex)
                {
                    if (this.eventoErrore != null) { this.eventoErrore(1, ex.Message); }
                }
            };
            client.PrelevaDocumentoAsync(utente, pkdoc);
        }
    }
}

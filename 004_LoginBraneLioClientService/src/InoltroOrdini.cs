/*
 * Sends a batch of order headers to a remote service one at a time, and reports each outcome and
 * the end of the batch through base-class events. StartSend runs a background loop that takes the
 * inherited semaphore before each header. InizioSendTestata either asks the server about an
 * earlier send or goes to SendTestataCheckVersion, which reads the server version and picks one
 * SendTestata variant. Each variant requests a processing id, loads the header's rows locally and
 * calls a document-creation operation. Its completion handler records the outcome in listaInoltri
 * and releases the semaphore. The work flag, listaInoltri, isError and the semaphore are shared by
 * the loop and every handler.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService.MyMB;
using Login.BraneLio.Entity;

namespace Login.BraneLio.ClientService
{
    /// <summary>
    /// Headers are processed one after another: the semaphore has a single slot, the loop takes it
    /// for each header, and a handler gives it back after recording that header's outcome. The
    /// outcome paths below share one pattern: fill ito, add it to listaInoltri, persist the result
    /// with SetEsitoInoltro, release the slot, then raise OnEventoInoltroTerminato once the two
    /// list counts match.
    /// </summary>
    [Obsolete]
    public class InoltroOrdini : ProcessoInoltroOrdine
    {
        /// <summary>
        /// Headers to send, walked in list order; its Count is the target that the outcome paths
        /// compare with listaInoltri.Count to detect the end of the batch.
        /// </summary>
        private readonly List<TestataOrdine> listaTestate;
        /// <summary>
        /// Holds one entry for each header that reached a final outcome, success or error; handlers
        /// append to it, and the whole list is handed to OnEventoInoltroTerminato.
        /// </summary>
        private readonly List<InoltroTestataOrdine> listaInoltri;
        private readonly Sincronizzazione sincEntity;
        /// <summary>
        /// Base address of the service. It is used to obtain the client for each header and, with
        /// "/web/" appended, as the address for the ticket send.
        /// </summary>
        private readonly string host;
        /// <summary>
        /// Set to true by failure paths and by non-zero creation results, and never reset in this
        /// class. One failed header therefore marks the whole batch as failed in the final event.
        /// </summary>
        private bool isError = false;
        /// <summary>
        /// Minutes applied to each binding timeout and to the channel operation timeout. It is read
        /// when each header starts, so a change made after StartSend affects only headers not yet
        /// started.
        /// </summary>
        public int timeoutMinuti = 5;

        /// <summary>
        /// lto must not be null, because its Count is read to size listaInoltri.
        /// </summary>
        public InoltroOrdini(List<TestataOrdine> lto, string url)
        {
            listaTestate = lto;
            listaInoltri = new List<InoltroTestataOrdine>(lto.Count);
            host = url;
            // One free slot out of one, so the loop's first WaitOne passes at once and each later
            // wait needs a Release from a handler.
            semaphore = new Semaphore(1, 1);
        }

        /// <summary>
        /// Starts the batch and returns at once: the loop runs on a task, and results arrive later
        /// through the base-class events. base.StartSend runs before work is set, so the flag is
        /// already true when the loop and the handlers first read it.
        /// </summary>
        public override void StartSend()
        {
            base.StartSend();

            //siamo necessariamente nell'interfaccia per gli ordini
            work = true;

            // UtenteCorrente is passed to every service call that follows. Its agent's
            // legal-office address is cleared here once per batch, only when both the user and the
            // agent exist.
            if (Ambiente.ambienteCorrente.UtenteCorrente != null && Ambiente.ambienteCorrente.UtenteCorrente.Agente != null)
            {
                Ambiente.ambienteCorrente.UtenteCorrente.Agente.IndirizzoSedeLegale = null;
            }
            // The loop runs on a task because it blocks on the semaphore between headers; the
            // caller of StartSend is not held up by those waits.
            Task.Factory.StartNew(() =>
            {
                // An empty list ends the batch immediately: the final event receives the
                // still-empty listaInoltri with isError false. A null list cannot reach this
                // point, because the constructor already read its Count.
                if (listaTestate == null || listaTestate.Count == 0)
                {
                    OnEventoInoltroTerminato(listaInoltri, isError);
                    return;
                }
  
                // counter indexes listaTestate. The loop ends after the last header is started, or
                // earlier when work is found cleared after a wait.
                for (int counter = 0; counter < listaTestate.Count; counter++)
                {
                    // Waits until the previous header's handler releases the slot. With three
                    // headers the loop waits three times, and only the first wait passes without a
                    // prior Release.
                    semaphore.WaitOne();
                    //se il thread viene richiamato è di tronco l'operazione in corso
                    if (!work)
                        break;
                    // Only starts the asynchronous calls for this header and returns. The loop
                    // then waits again until a handler for this header releases the slot.
                    InizioSendTestata(listaTestate[counter]);
                }
            });
        }

        /// <summary>
        /// Builds the user-facing prefix for error messages. It returns a fixed dropped-connection
        /// text when the exception, or its direct inner exception, has HResult 10054; otherwise it
        /// returns an empty string, including for a null exception. Callers append the exception
        /// message and the inner exception after this prefix.
        /// </summary>
        public static String GestioneMessaggioErrore(Exception ex)
        {
            if (ex != null)
            {
                // Reading Result of a failed event-based asynchronous call throws a wrapper whose
                // InnerException holds the original error, so the inner level is checked too.
                // Deeper nesting is not examined.
                if (ex.HResult == 10054 ||
                    ex.InnerException != null && ex.InnerException.HResult == 10054)
                {
                    return "La connessione è caduta. Riprovare.";
                }
            }
            return "";
        }

        /// <summary>
        /// Prepares one header: gets a client for host, applies the timeout, reloads the full
        /// header from local storage, then chooses between a full send and a query about an earlier
        /// send. It returns right after starting a call. The semaphore is released later by
        /// whichever handler records the outcome.
        /// </summary>
        private void InizioSendTestata(TestataOrdine to)
        {
            var service = Utility.GetMyMBServiceClient(host);
            // All four binding timeouts and the channel's operation timeout get the same value;
            // with the default timeoutMinuti of 5, each becomes five minutes.
            service.Endpoint.Binding.SendTimeout = TimeSpan.FromMinutes(timeoutMinuti);
            service.Endpoint.Binding.OpenTimeout = TimeSpan.FromMinutes(timeoutMinuti);
            service.Endpoint.Binding.ReceiveTimeout = TimeSpan.FromMinutes(timeoutMinuti);
            service.Endpoint.Binding.CloseTimeout = TimeSpan.FromMinutes(timeoutMinuti);
            service.InnerChannel.OperationTimeout = TimeSpan.FromMinutes(timeoutMinuti);

            // The header from the list supplies only its two keys. The copy read here carries the
            // send state checked below and is the object passed to every later step and stored in
            // ito.
            TestataOrdine toCompleta = Ambiente.ambienteCorrente.DocumentoDAL.GetTestata(false, to.IDElaborazione,
                to.ProgressivoElaborazione, null, false);
            // One outcome object per header, filled in by whichever handler finishes the header.
            // The send variants receive this instance, so the entry that ends up in listaInoltri
            // is this same object.
            InoltroTestataOrdine ito = new InoltroTestataOrdine();

            // With StatoFaseInoltro 0 the header goes straight to the version check and the full
            // send. Any other value first asks the server for the state of the earlier send stored
            // under IDElaborazioneBMS.
            if (toCompleta.StatoFaseInoltro == 0)
            {
                SendTestataCheckVersion(service, toCompleta, ito);
                return;
            }
            else
            {
                // Subscribed before the call is started, so the completion is not raised before a
                // handler exists. The handler does nothing once work has been cleared.
                service.GetStatoInoltroInterrottoCompleted += (sender, e) =>
                {
                    if (work)
                    {
                        try
                        {
                            // Throws if the state query failed; the catch below then records this
                            // header as failed.
                            var ei = e.Result;
                            // Esito 0 from the server closes the header without sending it again.
                            // It is stored with state 99, added to the list and announced through
                            // OnEventoTestataInoltrata.
                            if (ei.Esito == 0)
                            {
                                GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                    toCompleta.ProgressivoElaborazione, ei, 99);

                                ito.Testata = toCompleta;
                                ito.Esito = ei;
                                listaInoltri.Add(ito);
                                OnEventoTestataInoltrata(ito, listaTestate.Count, listaInoltri.Count);

                                // Released after the entry is added, so the loop's next header
                                // starts only once this outcome is already in listaInoltri.
                                semaphore.Release(1);
                                // The counts match only after the last header's outcome. For
                                // example, with 3 headers, the third add brings Count to 3 and the
                                // final event is raised.
                                if (listaInoltri.Count == listaTestate.Count)
                                {
                                    OnEventoInoltroTerminato(listaInoltri, isError);
                                }
                            }
                            else if (ei.Esito == 55)
                            {
                                // Esito 55 restarts the full send through the version check, on
                                // the same client.
                                SendTestataCheckVersion(service, toCompleta, ito);
                            }
                            else if (ei.Esito == -2)
                            {
                                // Esito -2 takes the same path as 55: a full resend after the
                                // version check.
                                SendTestataCheckVersion(service, toCompleta, ito);
                            }
                            else if (ei.Esito == -3)
                            {
                                // Esito -3 also closes the header without resending. It is stored
                                // with state 10 and announced through OnEventoTestataInoltrata
                                // just like Esito 0, and isError is left as it was.
                                GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                    toCompleta.ProgressivoElaborazione, ei, 10);

                                ito.Testata = toCompleta;
                                ito.Esito = ei;
                                listaInoltri.Add(ito);
                                OnEventoTestataInoltrata(ito, listaTestate.Count, listaInoltri.Count);

                                semaphore.Release(1);
                                if (listaInoltri.Count == listaTestate.Count)
                                {
                                    OnEventoInoltroTerminato(listaInoltri, isError);
                                }
                            }
                            else
                            {
                                // Any other Esito value also leads to a full resend, so only 0 and
                                // -3 close the header in this handler.
                                SendTestataCheckVersion(service, toCompleta, ito);
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failed state query is recorded as ERRORE_ANDROID. Its message
                            // joins the GestioneMessaggioErrore prefix, a line break, the
                            // exception message and the inner exception, and the outcome is
                            // persisted with state 10.
                            EsitoInoltro ei = new EsitoInoltro()
                            {
                                Esito = (int)STATO_INOLTRO.ERRORE_ANDROID,
                                PkDocCreato = null,
                                Messaggio = GestioneMessaggioErrore(exc) + Environment.NewLine + exc.Message + exc.InnerException
                            };
                            ito.Testata = toCompleta;
                            ito.Esito = ei;
                            // isError is set only in this exception path; neither the 0 nor the -3
                            // branch above sets it.
                            isError = true;
                            listaInoltri.Add(ito);
                            GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                toCompleta.ProgressivoElaborazione, ei, 10);
                            semaphore.Release(1);
                            if (listaInoltri.Count == listaTestate.Count)
                            {
                                OnEventoInoltroTerminato(listaInoltri, isError);
                            }
                        }
                    }
                };
                // Starts the state query only while work is set; the reply is handled by the
                // subscription above.
                if (work)
                    service.GetStatoInoltroInterrottoAsync(Ambiente.ambienteCorrente.UtenteCorrente, toCompleta.IDElaborazioneBMS);
            }
        }

        /// <summary>
        /// Asks the server for its version string and dispatches to the send variant that matches
        /// it. Every variant receives the same client, header and ito, so whichever one runs writes
        /// its outcome into the shared list.
        /// </summary>
        private void SendTestataCheckVersion(MyMBServiceClient service, TestataOrdine toCompleta,
            InoltroTestataOrdine ito)
        {
            // The version reply is handled only while work is set; in that case one send variant
            // is started from here.
            service.GetVersioneServiceWindowsCompleted += (sender, e) =>
            {
                if (work)
                {
                    try
                    {
                        // A null or malformed version string throws here and falls into the catch,
                        // which uses SendTestata. A failed version call also lands there, because
                        // reading Result throws.
                        Version v = new Version(e.Result);

                        if (v >= new Version("6.0.0.0"))
                        {
                            SendTestata6(service, toCompleta, ito);
                        }
                        else if (v >= new Version("5.0.0.0"))
                        {
                            // This fallback covers only exceptions thrown while SendTestata5
                            // subscribes its handler and starts its first call. Failures inside
                            // its later handlers are recorded by those handlers, not here.
                            try
                            {
                                SendTestata5(service, toCompleta, ito);
                            }
                            catch
                            {
                                SendTestata3(service, toCompleta, ito);
                            }
                        }
                        else if (v >= new Version("3.4.0.0"))
                        {
                            SendTestata3(service, toCompleta, ito);
                        }
                        else
                        {
                            SendTestata2(service, toCompleta, ito);
                        }
                    }
                    catch (Exception)
                    {
                        // Used when no version could be obtained or parsed. It also receives any
                        // exception thrown synchronously by the variant chosen above while it
                        // starts.
                        SendTestata(service, toCompleta, ito);
                    }
                }
            };
            // Starts the version request; the reply is handled by the subscription above.
            service.GetVersioneServiceWindowsAsync(Ambiente.ambienteCorrente.UtenteCorrente);
        }

        /// <summary>
        /// Inoltro ordine, quando GetVersioneServiceWindows fallisce
        /// </summary>
        private void SendTestata(MyMBServiceClient service, TestataOrdine toCompleta, InoltroTestataOrdine ito)
        {
            // Sends through two chained calls. The GetIdElaborazioneBMS handler stores the id,
            // loads the rows and marks the send as started; it then subscribes the creation
            // handler and starts CreaDocumentoBMS2. Each handler is subscribed before its call
            // starts, so the reply finds a handler.
            service.GetIdElaborazioneBMSCompleted += (sender2, e2) =>
            {
                if (work)
                {
                    // -1 acts as a sentinel: the creation step below runs only while Esito still
                    // holds it and work is set. The preparation catch replaces it with
                    // ERRORE_ANDROID.
                    EsitoInoltro ei = new EsitoInoltro() { Esito = -1 };
                    List<RigaOrdine> ro = null;
                    List<RigaDescrizioneAggiuntiva> rda = null;
                    try
                    {
                        // e2.Result throws if the id call failed, before any row is read. The id
                        // is stored on the header, so it travels inside toCompleta and is also
                        // passed as the last argument of the creation call.
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        // Rows are read by the header's two keys; the other arguments are fixed
                        // values that every variant passes unchanged.
                        ro = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, -1, false, null, null, 0);
                        rda = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, 0, 0);
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        // The local record is marked as started, with the server-assigned id,
                        // before the document is created.
                        GestioneDocumento.SetInizioInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, toCompleta.IDElaborazioneBMS);
                    }
                    catch (Exception exc)
                    {
                        // A preparation failure gets an ERRORE_ANDROID outcome persisted with
                        // state 0, unlike the state 10 used when the creation reply fails.
                        ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID; ;
                        ei.PkDocCreato = null;
                        ei.Messaggio = GestioneMessaggioErrore(exc) + Environment.NewLine + exc.Message + exc.InnerException;
                        //Aggiungo questa ei alla lista degli inoltri
                        ito.Testata = toCompleta;
                        ito.Esito = ei;
                        listaInoltri.Add(ito);
                        isError = true;

                        GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, ei, 0);

                        // The slot is given back here because this header's outcome has already
                        // been recorded and counted.
                        semaphore.Release(1);
                        if (listaInoltri.Count == listaTestate.Count)
                        {
                            OnEventoInoltroTerminato(listaInoltri, isError);
                        }
                    }

                    // The check also looks at work again, so a batch stopped during preparation
                    // does not go on to create the document.
                    if (ei.Esito == -1 && work)
                    {
                        // The creation reply replaces ei with the server's EsitoInoltro. A null
                        // reply is turned into a fresh object plus an exception, so it ends in the
                        // catch as an error.
                        service.CreaDocumentoBMS2Completed += (sender3, e3) =>
                        {
                            if (work)
                            {
                                try
                                {
                                    ei = e3.Result;
                                    if (e3.Result == null)
                                    {
                                        ei = new EsitoInoltro();
                                        throw new Exception("Errore nella risposta.");
                                    }
                                    // State 99 is stored for any reply that arrives, whatever its
                                    // Esito; the server's Esito is kept inside the persisted
                                    // outcome.
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 99);

                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    listaInoltri.Add(ito);
                                    // A non-zero Esito from the server means the document was not
                                    // accepted. The header is still counted, and the batch is
                                    // marked as failed.
                                    if (ei.Esito != 0)
                                    {
                                        isError = true;
                                    }
                                    // Only Esito 0 raises the per-header event, with the batch
                                    // size and the outcomes counted so far. For example, the
                                    // arguments are (ito, 5, 2) after the second of five headers.
                                    if (ei.Esito == 0)
                                    {
                                        OnEventoTestataInoltrata(ito, listaTestate.Count, listaInoltri.Count);
                                    }
                                    // Released after the outcome is counted, whether or not the
                                    // document was accepted, so a non-zero reply does not stop the
                                    // rest of the batch.
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // ei is either the server's object or the fresh one made for a
                                    // null reply. In both cases it is overwritten as an
                                    // ERRORE_ANDROID outcome and persisted with state 10.
                                    ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                                    ei.PkDocCreato = null;
                                    ei.Messaggio = GestioneMessaggioErrore(exc) + Environment.NewLine + exc.Message + exc.InnerException;
                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    isError = true;
                                    listaInoltri.Add(ito);
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 10);
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }

                            }
                        };

                        // The code up to the start of the call is guarded. A missing nested object
                        // on the header, such as PkDocDefinitivo or PagamentoDoc.ListinoBase,
                        // throws here and is recorded by the catch below.
                        try
                        {
                        // The address code and the client code are copied before those objects are
                        // cleared from the header. In the call, the client code comes before the
                        // address code.
                        string ipDoc = toCompleta.IndirizzoDoc.Codice;
                        string ccDoc = toCompleta.ClienteDoc.CodiceInterno;
                        // toCompleta itself is sent as an argument, so clearing these references
                        // removes them from what goes with it. The codes travel separately as
                        // plain strings.
                        toCompleta.IndirizzoDoc = null;
                        toCompleta.ClienteDoc = null;
                        toCompleta.AgenteDoc.IndirizzoSedeLegale = null;

                        // ro and rda go as arrays next to the header; a header without rows sends
                        // empty arrays. A null list from the data layer would throw inside this
                        // guarded block.
                        if (work)
                            service.CreaDocumentoBMS2Async(Ambiente.ambienteCorrente.UtenteCorrente, 
                                toCompleta, toCompleta.PkDocDefinitivo.CausaleDocumento, 
                                toCompleta.PkDocDefinitivo.AnnoDocumento, toCompleta.PkDocDefinitivo.NumeroDocumento,
                                ccDoc, ipDoc, toCompleta.MagazzinoDoc.TipoMagazzino, toCompleta.MagazzinoDoc.CodiceMagazzino,
                                toCompleta.PagamentoDoc.ValutaModalitaDiPagamento.Codice,
                                toCompleta.PagamentoDoc.ListinoBase.Tipo, toCompleta.PagamentoDoc.ListinoBase.Codice,
                                toCompleta.PagamentoDoc.ListinoPersonalizzato.Tipo, toCompleta.PagamentoDoc.ListinoPersonalizzato.Codice,
                                toCompleta.PagamentoDoc.ListinoPromozionale.Tipo, toCompleta.PagamentoDoc.ListinoPromozionale.Codice,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica1, toCompleta.GrigliaScontiTestata.ScontoORicarica2,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica3, toCompleta.GrigliaScontiTestata.ScontoORicarica4,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica5, toCompleta.GrigliaScontiTestata.ScontoORicarica6,
                                toCompleta.IVATestata.Codice, toCompleta.PagamentoDoc.InfoModalitaPagamento.Codice,
                                toCompleta.VettoreDoc.CodiceInterno, toCompleta.Trasporto.Codice, toCompleta.GiroDiConsegna.Codice, 
                                toCompleta.NotaDiTestataXRighe, Convert.ToInt32(toCompleta.IdOrdineXCliente),toCompleta.DataDocumentoXCliente,
                                toCompleta.SuffissoOrdineXcliente, toCompleta.NotaEstesa,toCompleta.NotaDoc, ro.ToArray(), rda.ToArray(),
                                toCompleta.IDElaborazioneBMS);
                        }
                        catch (Exception exc)
                        {
                            // A failure before the creation call is persisted with state 0, like a
                            // preparation failure, not the state 10 used for a failed reply.
                            ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                            ei.PkDocCreato = null;
                            ei.Messaggio = GestioneMessaggioErrore(exc) + Environment.NewLine + exc.Message + exc.InnerException;
                            ito.Testata = toCompleta;
                            ito.Esito = ei;
                            isError = true;
                            listaInoltri.Add(ito);
                            GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                toCompleta.ProgressivoElaborazione, ei, 0);
                            semaphore.Release(1);
                            if (listaInoltri.Count == listaTestate.Count)
                            {
                                OnEventoInoltroTerminato(listaInoltri, isError);
                            }
                        }
                    }
                }
            };
            // Starts the chain; everything else in this method runs later, on completion.
            if (work)
                service.GetIdElaborazioneBMSAsync(Ambiente.ambienteCorrente.UtenteCorrente);
        }

        /// <summary>
        /// Adeguamento per W5.
        /// Inoltro ordine.
        /// </summary>
        private void SendTestata2(MyMBServiceClient service, TestataOrdine toCompleta, InoltroTestataOrdine ito)
        {
            // Same chain as SendTestata, but it also reads the new-article rows and calls
            // CreaDocumentoBMS3, which also takes the registration, pricing and delivery dates and
            // ContrattoApplicato. Its error messages put the exception message right after the
            // GestioneMessaggioErrore prefix, with no line break.
            service.GetIdElaborazioneBMSCompleted += (sender2, e2) =>
            {
                if (work)
                {
                    EsitoInoltro ei = new EsitoInoltro() { Esito = -1 };
                    List<RigaOrdine> ro = null;
                    List<RigaDescrizioneAggiuntiva> rda = null;
                    List<RigaNuovoArticolo> rna = null;
                    try
                    {
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        ro = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, -1, false, null, null, 0);
                        rda = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, 0, 0);
                        // New-article rows are read by the same two keys, after the other two row
                        // lists, and are sent as a third array.
                        rna = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheNuovoArticolo(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, 0);
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        GestioneDocumento.SetInizioInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, toCompleta.IDElaborazioneBMS);
                    }
                    catch (Exception exc)
                    {
                        ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                        ei.PkDocCreato = null;
                        ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                        //Aggiungo questa ei alla lista degli inoltri
                        ito.Testata = toCompleta;
                        ito.Esito = ei;
                        isError = true;
                        listaInoltri.Add(ito);
                        GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, ei, 0);

                        semaphore.Release(1);
                        if (listaInoltri.Count == listaTestate.Count)
                        {
                            OnEventoInoltroTerminato(listaInoltri, isError);
                        }
                    }

                    // Same gate as in SendTestata: creation runs only when preparation left Esito
                    // at -1 and work is still set.
                    if (ei.Esito == -1 && work)
                    {
                        // Handles the CreaDocumentoBMS3 reply the same way SendTestata handles its
                        // reply: state 99 on any reply, the per-header event only for Esito 0, and
                        // state 10 on failure.
                        service.CreaDocumentoBMS3Completed += (sender3, e3) =>
                        {
                            if (work)
                            {
                                try
                                {
                                    ei = e3.Result;
                                    if (e3.Result == null)
                                    {
                                        ei = new EsitoInoltro();
                                        throw new Exception("Errore nella risposta.");
                                    }
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 99);
                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    listaInoltri.Add(ito);
                                    if (ei.Esito != 0)
                                    {
                                        isError = true;
                                    }
                                    if (ei.Esito == 0)
                                    {
                                        OnEventoTestataInoltrata(ito, listaTestate.Count, listaInoltri.Count);
                                    }
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                                    ei.PkDocCreato = null;
                                    ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    isError = true;
                                    listaInoltri.Add(ito);
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 10);
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }

                            }
                        };

                        try
                        {
                        // The header's address code and client code are copied out before their
                        // objects are cleared; in the call the client code again comes first.
                        string ccDoc = toCompleta.IndirizzoDoc.Codice;
                        string ipDoc = toCompleta.ClienteDoc.CodiceInterno;
                        toCompleta.IndirizzoDoc = null;
                        toCompleta.ClienteDoc = null;
                        toCompleta.AgenteDoc.IndirizzoSedeLegale = null;
                        // The dates and ContrattoApplicato are read from the reloaded header and
                        // passed as separate arguments, and the three row lists become arrays.
                        if (work)
                            service.CreaDocumentoBMS3Async(Ambiente.ambienteCorrente.UtenteCorrente, toCompleta,
                                toCompleta.PkDocDefinitivo.CausaleDocumento,
                                toCompleta.PkDocDefinitivo.AnnoDocumento, toCompleta.PkDocDefinitivo.NumeroDocumento,
                                ipDoc, ccDoc, toCompleta.MagazzinoDoc.TipoMagazzino,
                                toCompleta.MagazzinoDoc.CodiceMagazzino,
                                toCompleta.PagamentoDoc.ValutaModalitaDiPagamento.Codice,
                                toCompleta.PagamentoDoc.ListinoBase.Tipo,
                                toCompleta.PagamentoDoc.ListinoBase.Codice,
                                toCompleta.PagamentoDoc.ListinoPersonalizzato.Tipo,
                                toCompleta.PagamentoDoc.ListinoPersonalizzato.Codice,
                                toCompleta.PagamentoDoc.ListinoPromozionale.Tipo,
                                toCompleta.PagamentoDoc.ListinoPromozionale.Codice,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica1,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica2,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica3,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica4,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica5,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica6,
                                toCompleta.IVATestata.Codice, toCompleta.PagamentoDoc.InfoModalitaPagamento.Codice,
                                toCompleta.VettoreDoc.CodiceInterno, toCompleta.Trasporto.Codice,
                                toCompleta.GiroDiConsegna.Codice,
                                toCompleta.NotaDiTestataXRighe, Convert.ToInt32(toCompleta.IdOrdineXCliente),
                                toCompleta.DataDocumentoXCliente,
                                toCompleta.SuffissoOrdineXcliente, toCompleta.NotaEstesa,
                                toCompleta.NotaDoc, toCompleta.DataRegistrazione,
                                toCompleta.DataPrezzatura, toCompleta.DataConsegna,
                                toCompleta.ContrattoApplicato, ro.ToArray(), rda.ToArray(), rna.ToArray(),
                                toCompleta.IDElaborazioneBMS);
                        }
                        catch (Exception exc)
                        {
                            // A missing nested object or a failing conversion before the call ends
                            // here, with state 0.
                            ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                            ei.PkDocCreato = null;
                            ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                            ito.Testata = toCompleta;
                            ito.Esito = ei;
                            isError = true;
                            listaInoltri.Add(ito);
                            GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                toCompleta.ProgressivoElaborazione, ei, 0);
                            semaphore.Release(1);
                            if (listaInoltri.Count == listaTestate.Count)
                            {
                                OnEventoInoltroTerminato(listaInoltri, isError);
                            }
                        }
                    }
                }
            };
            if (work)
                service.GetIdElaborazioneBMSAsync(Ambiente.ambienteCorrente.UtenteCorrente);
        }

        /// <summary>
        /// Adeguamento per W5.
        /// Inoltro ordine.
        /// </summary>
        private void SendTestata3(MyMBServiceClient service, TestataOrdine toCompleta, InoltroTestataOrdine ito)
        {
            // Same two-call chain, using CreaDocumentoBMS4, which adds the anomaly code, the
            // anomaly description and the transport cost. After a reply is recorded, it can also
            // push the related ticket records before releasing the semaphore.
            service.GetIdElaborazioneBMSCompleted += (sender2, e2) =>
            {
                if (work)
                {
                    EsitoInoltro ei = new EsitoInoltro() { Esito = -1 };
                    List<RigaOrdine> ro = null;
                    List<RigaDescrizioneAggiuntiva> rda = null;
                    List<RigaNuovoArticolo> rna = null;
                    try
                    {
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        ro = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, -1, false, null, null, 0);
                        rda = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, 0, 0);
                        rna = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheNuovoArticolo(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, 0);
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        GestioneDocumento.SetInizioInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, toCompleta.IDElaborazioneBMS);
                    }
                    catch (Exception exc)
                    {
                        ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                        ei.PkDocCreato = null;
                        ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                        //Aggiungo questa ei alla lista degli inoltri
                        ito.Testata = toCompleta;
                        ito.Esito = ei;
                        isError = true;
                        listaInoltri.Add(ito);
                        GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, ei, 0);

                        semaphore.Release(1);
                        if (listaInoltri.Count == listaTestate.Count)
                        {
                            OnEventoInoltroTerminato(listaInoltri, isError);
                        }
                    }

                    if (ei.Esito == -1 && work)
                    {
                        // The handler is async so it can await the ticket send. The event raiser
                        // does not wait for it, but the header's slot stays taken until the await
                        // has finished.
                        service.CreaDocumentoBMS4Completed += async (sender3, e3) =>
                        {
                            if (work)
                            {
                                try
                                {
                                    ei = e3.Result;
                                    if (e3.Result == null)
                                    {
                                        ei = new EsitoInoltro();
                                        throw new Exception("Errore nella risposta.");
                                    }
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 99);
                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    listaInoltri.Add(ito);
                                    if (ei.Esito != 0)
                                    {
                                        isError = true;
                                    }
                                    if (ei.Esito == 0)
                                    {
                                        OnEventoTestataInoltrata(ito, listaTestate.Count, listaInoltri.Count);
                                    }
                                    //Update dello stato della testata nelle tabelle Ticket
                                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSincronizzazioneTicket)
                                    {
                                        // Runs only when ticket sync is enabled in the parameters.
                                        // It follows the Esito checks rather than depending on
                                        // them, so it is reached for non-zero replies too.
                                        List<TestataTicket> lstAgg =
                                            GestioneTicket.AggiornaInfoDocDefinitivoInTicket(
                                                Ambiente.ambienteCorrente, toCompleta.IDElaborazione);
                                        // An empty list skips the ticket send; a null list would
                                        // throw into the catch below.
                                        if (lstAgg.Count > 0)
                                        {
                                            // The ticket sender gets the same host string with
                                            // "/web/" appended, together with the current
                                            // environment and user.
                                            InoltroTicket isend =
                                                new InoltroTicket(lstAgg,
                                                    Ambiente.ambienteCorrente, (host + "/web/"),
                                                    Ambiente.ambienteCorrente.UtenteCorrente);
                                            isend.eventoErrore += (cstat, rmess) =>
                                            {
                                            };
                                            // Awaited before Release, so the next header does not
                                            // start until the ticket send finishes. An exception
                                            // here goes to the catch below, which records an error
                                            // outcome for this header and releases the semaphore.
                                            await isend.StartSendTicket();
                                        }
                                    }
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                                    ei.PkDocCreato = null;
                                    ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    isError = true;
                                    // ito may already be in the list when the ticket step throws
                                    // after the add; this check keeps it from being counted twice.
                                    // With two headers, for example, a double add would bring
                                    // Count to 2 after the first header and end the batch early.
                                    if (!listaInoltri.Contains(ito))
                                        listaInoltri.Add(ito);
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 10);
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }

                            }
                        };

                        try
                        {
                        // Codes are copied out before the client and address objects are cleared;
                        // the other nested objects stay on the header and are read in the call.
                        string ccDoc = toCompleta.IndirizzoDoc.Codice;
                        string ipDoc = toCompleta.ClienteDoc.CodiceInterno;
                        toCompleta.IndirizzoDoc = null;
                        toCompleta.ClienteDoc = null;
                        toCompleta.AgenteDoc.IndirizzoSedeLegale = null;
                        // The argument list is SendTestata2's, with CodiceAnomaliaDocumento,
                        // DescrizioneAnomaliaDocumento and AmmontareSpeseDiTrasporto added before
                        // the row arrays.
                        if (work)
                            service.CreaDocumentoBMS4Async(Ambiente.ambienteCorrente.UtenteCorrente, toCompleta,
                                toCompleta.PkDocDefinitivo.CausaleDocumento,
                                toCompleta.PkDocDefinitivo.AnnoDocumento, toCompleta.PkDocDefinitivo.NumeroDocumento,
                                ipDoc, ccDoc, toCompleta.MagazzinoDoc.TipoMagazzino,
                                toCompleta.MagazzinoDoc.CodiceMagazzino,
                                toCompleta.PagamentoDoc.ValutaModalitaDiPagamento.Codice,
                                toCompleta.PagamentoDoc.ListinoBase.Tipo,
                                toCompleta.PagamentoDoc.ListinoBase.Codice,
                                toCompleta.PagamentoDoc.ListinoPersonalizzato.Tipo,
                                toCompleta.PagamentoDoc.ListinoPersonalizzato.Codice,
                                toCompleta.PagamentoDoc.ListinoPromozionale.Tipo,
                                toCompleta.PagamentoDoc.ListinoPromozionale.Codice,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica1,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica2,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica3,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica4,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica5,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica6,
                                toCompleta.IVATestata.Codice, toCompleta.PagamentoDoc.InfoModalitaPagamento.Codice,
                                toCompleta.VettoreDoc.CodiceInterno, toCompleta.Trasporto.Codice,
                                toCompleta.GiroDiConsegna.Codice,
                                toCompleta.NotaDiTestataXRighe, Convert.ToInt32(toCompleta.IdOrdineXCliente),
                                toCompleta.DataDocumentoXCliente,
                                toCompleta.SuffissoOrdineXcliente, toCompleta.NotaEstesa, 
                                toCompleta.NotaDoc, toCompleta.DataRegistrazione,
                                toCompleta.DataPrezzatura, toCompleta.DataConsegna,
                                toCompleta.ContrattoApplicato, toCompleta.CodiceAnomaliaDocumento,
                                toCompleta.DescrizioneAnomaliaDocumento, toCompleta.AmmontareSpeseDiTrasporto,
                                ro.ToArray(), rda.ToArray(), rna.ToArray(),
                                toCompleta.IDElaborazioneBMS);
                        }
                        catch (Exception exc)
                        {
                            // Failures before the call starts are persisted with state 0 and
                            // counted like any other outcome.
                            ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                            ei.PkDocCreato = null;
                            ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                            ito.Testata = toCompleta;
                            ito.Esito = ei;
                            isError = true;
                            listaInoltri.Add(ito);
                            GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                toCompleta.ProgressivoElaborazione, ei, 0);
                            semaphore.Release(1);
                            if (listaInoltri.Count == listaTestate.Count)
                            {
                                OnEventoInoltroTerminato(listaInoltri, isError);
                            }
                        }
                    }
                }
            };
            // Starts the id request; the rest of this method runs in its completion handler.
            if (work)
                service.GetIdElaborazioneBMSAsync(Ambiente.ambienteCorrente.UtenteCorrente);
        }

        /// <summary>
        /// Adeguamento per W5.
        /// Inoltro ordine.
        /// </summary>
        private void SendTestata5(MyMBServiceClient service, TestataOrdine toCompleta, InoltroTestataOrdine ito)
        {
            // Same chain as SendTestata3, using CreaDocumentoBMS5, which also carries the external
            // payment-method code, the payment transaction code and a one-letter flag for whether
            // the payment went through. The ticket step after the reply works the same way.
            service.GetIdElaborazioneBMSCompleted += (sender2, e2) =>
            {
                if (work)
                {
                    EsitoInoltro ei = new EsitoInoltro() { Esito = -1 };
                    List<RigaOrdine> ro = null;
                    List<RigaDescrizioneAggiuntiva> rda = null;
                    List<RigaNuovoArticolo> rna = null;
                    try
                    {
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        ro = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, -1, false, null, null, 0);
                        rda = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, 0, 0);
                        rna = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheNuovoArticolo(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, 0);
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        GestioneDocumento.SetInizioInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, toCompleta.IDElaborazioneBMS);
                    }
                    catch (Exception exc)
                    {
                        ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                        ei.PkDocCreato = null;
                        ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                        //Aggiungo questa ei alla lista degli inoltri
                        ito.Testata = toCompleta;
                        ito.Esito = ei;
                        isError = true;
                        listaInoltri.Add(ito);
                        GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, ei, 0);

                        semaphore.Release(1);
                        if (listaInoltri.Count == listaTestate.Count)
                        {
                            OnEventoInoltroTerminato(listaInoltri, isError);
                        }
                    }

                    if (ei.Esito == -1 && work)
                    {
                        // Async for the same ticket await as in SendTestata3; the semaphore is
                        // released only after that await completes or throws.
                        service.CreaDocumentoBMS5Completed += async (sender3, e3) =>
                        {
                            if (work)
                            {
                                try
                                {
                                    ei = e3.Result;
                                    if (e3.Result == null)
                                    {
                                        ei = new EsitoInoltro();
                                        throw new Exception("Errore nella risposta.");
                                    }
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 99);
                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    listaInoltri.Add(ito);
                                    if (ei.Esito != 0)
                                    {
                                        isError = true;
                                    }
                                    if (ei.Esito == 0)
                                    {
                                        OnEventoTestataInoltrata(ito, listaTestate.Count, listaInoltri.Count);
                                    }
                                    //Update dello stato della testata nelle tabelle Ticket
                                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSincronizzazioneTicket)
                                    {
                                        List<TestataTicket> lstAgg =
                                            GestioneTicket.AggiornaInfoDocDefinitivoInTicket(
                                                Ambiente.ambienteCorrente, toCompleta.IDElaborazione);
                                        // With no ticket records to update, the header is released
                                        // right after its outcome is counted.
                                        if (lstAgg.Count > 0)
                                        {
                                            InoltroTicket isend =
                                                new InoltroTicket(lstAgg,
                                                    Ambiente.ambienteCorrente, (host + "/web/"),
                                                    Ambiente.ambienteCorrente.UtenteCorrente);
                                            isend.eventoErrore += (cstat, rmess) =>
                                            {
                                            };
                                            await isend.StartSendTicket();
                                        }
                                    }
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                                    ei.PkDocCreato = null;
                                    ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    isError = true;
                                    // Same guard against a second add when the ticket step fails
                                    // after the outcome was already counted.
                                    if (!listaInoltri.Contains(ito))
                                        listaInoltri.Add(ito);
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 10);
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }
                            }
                        };

                        try
                        {
                        string ccDoc = toCompleta.IndirizzoDoc.Codice;
                        string ipDoc = toCompleta.ClienteDoc.CodiceInterno;
                        toCompleta.IndirizzoDoc = null;
                        toCompleta.ClienteDoc = null;
                        toCompleta.AgenteDoc.IndirizzoSedeLegale = null;
                        // IsTransazionePagamentoAvvenuta is sent as "S" when true and "N" when
                        // false, so a completed payment sends "S".
                        if (work)
                            service.CreaDocumentoBMS5Async(Ambiente.ambienteCorrente.UtenteCorrente, toCompleta,
                                toCompleta.PkDocDefinitivo.CausaleDocumento,
                                toCompleta.PkDocDefinitivo.AnnoDocumento, toCompleta.PkDocDefinitivo.NumeroDocumento,
                                ipDoc, ccDoc, toCompleta.MagazzinoDoc.TipoMagazzino,
                                toCompleta.MagazzinoDoc.CodiceMagazzino,
                                toCompleta.PagamentoDoc.ValutaModalitaDiPagamento.Codice,
                                toCompleta.PagamentoDoc.ListinoBase.Tipo,
                                toCompleta.PagamentoDoc.ListinoBase.Codice,
                                toCompleta.PagamentoDoc.ListinoPersonalizzato.Tipo,
                                toCompleta.PagamentoDoc.ListinoPersonalizzato.Codice,
                                toCompleta.PagamentoDoc.ListinoPromozionale.Tipo,
                                toCompleta.PagamentoDoc.ListinoPromozionale.Codice,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica1,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica2,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica3,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica4,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica5,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica6,
                                toCompleta.IVATestata.Codice, toCompleta.PagamentoDoc.InfoModalitaPagamento.Codice,
                                toCompleta.VettoreDoc.CodiceInterno, toCompleta.Trasporto.Codice,
                                toCompleta.GiroDiConsegna.Codice,
                                toCompleta.NotaDiTestataXRighe, Convert.ToInt32(toCompleta.IdOrdineXCliente),
                                toCompleta.DataDocumentoXCliente,
                                toCompleta.SuffissoOrdineXcliente, toCompleta.NotaEstesa,
                                toCompleta.NotaDoc, toCompleta.DataRegistrazione,
                                toCompleta.DataPrezzatura, toCompleta.DataConsegna,
                                toCompleta.ContrattoApplicato, toCompleta.CodiceAnomaliaDocumento,
                                toCompleta.DescrizioneAnomaliaDocumento, toCompleta.AmmontareSpeseDiTrasporto,
                                ro.ToArray(), rda.ToArray(), rna.ToArray(),
                                toCompleta.IDElaborazioneBMS, toCompleta.CodiceModalitaPagamentoEsterno,
                                toCompleta.CodiceTransazionePagamento, toCompleta.IsTransazionePagamentoAvvenuta ? "S" : "N");
                        }
                        catch (Exception exc)
                        {
                            // A failure before the call starts is persisted with state 0.
                            ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                            ei.PkDocCreato = null;
                            ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                            ito.Testata = toCompleta;
                            ito.Esito = ei;
                            isError = true;
                            listaInoltri.Add(ito);
                            GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                toCompleta.ProgressivoElaborazione, ei, 0);
                            semaphore.Release(1);
                            if (listaInoltri.Count == listaTestate.Count)
                            {
                                OnEventoInoltroTerminato(listaInoltri, isError);
                            }
                        }
                    }
                }
            };
            // Starts the id request only while work is set; replies are handled by the
            // subscription above.
            if (work)
                service.GetIdElaborazioneBMSAsync(Ambiente.ambienteCorrente.UtenteCorrente);
        }

        /// <summary>
        /// Adeguamento per W5.
        /// Inoltro ordine.
        /// </summary>
        private void SendTestata6(MyMBServiceClient service, TestataOrdine toCompleta, InoltroTestataOrdine ito)
        {
            // Same chain as SendTestata5, with CanaleDiProvenienza and NotaDiPagamento added to
            // CreaDocumentoBMS6. Unlike the other variants, it marks the local record as started
            // with id 0 before the id is requested, then marks it again once the id arrives. The
            // first mark is written even when work is already cleared.
            GestioneDocumento.SetInizioInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                toCompleta.ProgressivoElaborazione, 0);

            service.GetIdElaborazioneBMSCompleted += (sender2, e2) =>
            {
                if (work)
                {
                    EsitoInoltro ei = new EsitoInoltro() { Esito = -1 };
                    List<RigaOrdine> ro = null;
                    List<RigaDescrizioneAggiuntiva> rda = null;
                    List<RigaNuovoArticolo> rna = null;
                    try
                    {
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        ro = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, -1, false, null, null, 0);
                        rda = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, 0, 0);
                        rna = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheNuovoArticolo(false, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, null, 0);
                        toCompleta.IDElaborazioneBMS = e2.Result;
                        // Marks the send again, now with the server-assigned id instead of 0.
                        GestioneDocumento.SetInizioInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, toCompleta.IDElaborazioneBMS);
                    }
                    catch (Exception exc)
                    {
                        ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                        ei.PkDocCreato = null;
                        ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                        //Aggiungo questa ei alla lista degli inoltri
                        ito.Testata = toCompleta;
                        ito.Esito = ei;
                        isError = true;
                        listaInoltri.Add(ito);
                        GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                            toCompleta.ProgressivoElaborazione, ei, 0);

                        semaphore.Release(1);
                        if (listaInoltri.Count == listaTestate.Count)
                        {
                            OnEventoInoltroTerminato(listaInoltri, isError);
                        }
                    }

                    // Creation runs only when preparation left the -1 sentinel in place and work
                    // is still set.
                    if (ei.Esito == -1 && work)
                    {
                        // Reply handling, the ticket step and the order of the release match
                        // SendTestata5.
                        service.CreaDocumentoBMS6Completed += async (sender3, e3) =>
                        {
                            if (work)
                            {
                                try
                                {
                                    ei = e3.Result;
                                    if (e3.Result == null)
                                    {
                                        ei = new EsitoInoltro();
                                        throw new Exception("Errore nella risposta.");
                                    }
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 99);
                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    listaInoltri.Add(ito);
                                    if (ei.Esito != 0)
                                    {
                                        isError = true;
                                    }
                                    if (ei.Esito == 0)
                                    {
                                        OnEventoTestataInoltrata(ito, listaTestate.Count, listaInoltri.Count);
                                    }
                                    //Update dello stato della testata nelle tabelle Ticket
                                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSincronizzazioneTicket)
                                    {
                                        List<TestataTicket> lstAgg =
                                            GestioneTicket.AggiornaInfoDocDefinitivoInTicket(
                                                Ambiente.ambienteCorrente, toCompleta.IDElaborazione);
                                        if (lstAgg.Count > 0)
                                        {
                                            InoltroTicket isend =
                                                new InoltroTicket(lstAgg,
                                                    Ambiente.ambienteCorrente, (host + "/web/"),
                                                    Ambiente.ambienteCorrente.UtenteCorrente);
                                            isend.eventoErrore += (cstat, rmess) =>
                                            {
                                            };
                                            await isend.StartSendTicket();
                                        }
                                    }
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                                    ei.PkDocCreato = null;
                                    ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                                    ito.Testata = toCompleta;
                                    ito.Esito = ei;
                                    isError = true;
                                    if (!listaInoltri.Contains(ito))
                                        listaInoltri.Add(ito);
                                    GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                        toCompleta.ProgressivoElaborazione, ei, 10);
                                    semaphore.Release(1);
                                    if (listaInoltri.Count == listaTestate.Count)
                                    {
                                        OnEventoInoltroTerminato(listaInoltri, isError);
                                    }
                                }
                            }
                        };

                        try
                        {
                        string ccDoc = toCompleta.IndirizzoDoc.Codice;
                        string ipDoc = toCompleta.ClienteDoc.CodiceInterno;
                        toCompleta.IndirizzoDoc = null;
                        toCompleta.ClienteDoc = null;
                        toCompleta.AgenteDoc.IndirizzoSedeLegale = null;
                        // Sends the same arguments as SendTestata5, plus CanaleDiProvenienza and
                        // NotaDiPagamento at the end.
                        if (work)
                            service.CreaDocumentoBMS6Async(Ambiente.ambienteCorrente.UtenteCorrente, toCompleta,
                                toCompleta.PkDocDefinitivo.CausaleDocumento,
                                toCompleta.PkDocDefinitivo.AnnoDocumento, toCompleta.PkDocDefinitivo.NumeroDocumento,
                                ipDoc, ccDoc, toCompleta.MagazzinoDoc.TipoMagazzino,
                                toCompleta.MagazzinoDoc.CodiceMagazzino,
                                toCompleta.PagamentoDoc.ValutaModalitaDiPagamento.Codice,
                                toCompleta.PagamentoDoc.ListinoBase.Tipo,
                                toCompleta.PagamentoDoc.ListinoBase.Codice,
                                toCompleta.PagamentoDoc.ListinoPersonalizzato.Tipo,
                                toCompleta.PagamentoDoc.ListinoPersonalizzato.Codice,
                                toCompleta.PagamentoDoc.ListinoPromozionale.Tipo,
                                toCompleta.PagamentoDoc.ListinoPromozionale.Codice,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica1,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica2,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica3,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica4,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica5,
                                toCompleta.GrigliaScontiTestata.ScontoORicarica6,
                                toCompleta.IVATestata.Codice, toCompleta.PagamentoDoc.InfoModalitaPagamento.Codice,
                                toCompleta.VettoreDoc.CodiceInterno, toCompleta.Trasporto.Codice,
                                toCompleta.GiroDiConsegna.Codice,
                                toCompleta.NotaDiTestataXRighe, Convert.ToInt32(toCompleta.IdOrdineXCliente),
                                toCompleta.DataDocumentoXCliente,
                                toCompleta.SuffissoOrdineXcliente, toCompleta.NotaEstesa,
                                toCompleta.NotaDoc, toCompleta.DataRegistrazione,
                                toCompleta.DataPrezzatura, toCompleta.DataConsegna,
                                toCompleta.ContrattoApplicato, toCompleta.CodiceAnomaliaDocumento,
                                toCompleta.DescrizioneAnomaliaDocumento, toCompleta.AmmontareSpeseDiTrasporto,
                                ro.ToArray(), rda.ToArray(), rna.ToArray(),
                                toCompleta.IDElaborazioneBMS, toCompleta.CodiceModalitaPagamentoEsterno,
                                toCompleta.CodiceTransazionePagamento, toCompleta.IsTransazionePagamentoAvvenuta ? "S" : "N",
                                toCompleta.CanaleDiProvenienza, toCompleta.NotaDiPagamento);
                        }
                        catch (Exception exc)
                        {
                            // Recorded with state 0, like the other failures that happen before
                            // the call starts.
                            ei.Esito = (int)STATO_INOLTRO.ERRORE_ANDROID;
                            ei.PkDocCreato = null;
                            ei.Messaggio = GestioneMessaggioErrore(exc) + exc.Message + exc.InnerException;
                            ito.Testata = toCompleta;
                            ito.Esito = ei;
                            isError = true;
                            listaInoltri.Add(ito);
                            GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, toCompleta.IDElaborazione,
                                toCompleta.ProgressivoElaborazione, ei, 0);
                            semaphore.Release(1);
                            if (listaInoltri.Count == listaTestate.Count)
                            {
                                OnEventoInoltroTerminato(listaInoltri, isError);
                            }
                        }
                    }
                }
            };
            // Starts the id request only while work is set; the reply goes to the subscription
            // above.
            if (work)
                service.GetIdElaborazioneBMSAsync(Ambiente.ambienteCorrente.UtenteCorrente);
        }
    }
}

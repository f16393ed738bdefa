/*
 * Sends a list of service interventions (InterventoExchange) one at a time to a remote service
 * through MyMBWebClient, and records each attempt locally through GestioneAssistenzaTecnica.
 * StartSend runs StartSendIntervento on a background task. For each item it raises a header event,
 * awaits InizioSendIntervento, and at the end raises the termination event with listaInoltrati and
 * the shared isError flag. For each item with a processing id left by an earlier attempt,
 * InizioSendIntervento first asks the remote side for that id's state; otherwise it requests a new
 * id and inserts the intervention. Stop clears the work flag, which is checked before each remote
 * call, so stopping takes effect between steps.
 */
using System;
using System.Collections.Generic;
using Login.BraneLio.Interface;
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.Entity;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Login.BraneLio.BLL;

namespace Login.BraneLio.ClientService
{
    public class InoltroInterventi : ProcessoInoltro<InterventoExchange>
    {
        private readonly Sincronizzazione sincEntity;

        private readonly String host;

        /// <summary>
        /// Shared by all items of a run and only ever set to true here, so the termination event
        /// reports true if any single item failed.
        /// </summary>
        public Boolean isError = false;

        /// <summary>
        /// Holds the most recent client, since each remote call creates a new one; this lets stop
        /// clear the work flag of the call in progress.
        /// </summary>
        private MyMBWebClient service;
        public InoltroInterventi(List<InterventoExchange> lista, IAmbiente amb, String url, Utente u): base(lista, amb, url, u)
        {

        }

        /// <summary>
        /// Clears this.work, which the send loop and InizioSendIntervento test before each step,
        /// and also the current client's own work flag.
        /// </summary>
        public override void stop()
        {
            this.work = false;
            if (service != null)
                service.work = false;
        }

        /// <summary>
        /// The send loop is started on a task that is not awaited, so StartSend returns at once and
        /// results arrive only through the events.
        /// </summary>
        public override void StartSend()
        {
            base.StartSend();
            Task.Factory.StartNew(async() => await StartSendIntervento());
        }

        public async Task StartSendIntervento()
        {
            try
            {
                this.work = true;

                // On a null or empty list the termination event fires at once with isError false,
                // and stop is not called.
                if (listaDaInoltrare == null || listaDaInoltrare.Count == 0)
                {
                    OnEventoInoltroTerminato(listaInoltrati, false, "");
                }
                else
                {

                    for (int i = 0; i < listaDaInoltrare.Count; i++)
                    {
                        if (!this.work)
                            break;
                        // Raised before the item is sent, with the total count and the zero-based
                        // index; for three items the indices are 0, 1 and 2.
                        OnEventoTestataInoltrata(this.listaDaInoltrare[i], this.listaDaInoltrare.Count, i);
                        await InizioSendIntervento(listaDaInoltrare[i]);

                    }

                    string mess = string.Empty;
                    // listaInoltrati holds only the items that were confirmed or inserted
                    // successfully; failed ones are reported only through isError and the error
                    // events.
                    OnEventoInoltroTerminato(this.listaInoltrati, isError, mess);
                    this.stop();
                }

            }
            catch (Exception es)
            {
                // Any exception is reported as code 1 with message and stack trace, then the run
                // ends with isError true; items already added stay in listaInoltrati.
                OnEventoErrore(1, es.Message + es.StackTrace);
                OnEventoInoltroTerminato(this.listaInoltrati, true, es.Message);
            }

        }

        private async Task InizioSendIntervento(InterventoExchange ie)
        {


            // Resume branch: state RichiestoInoltroABMS with a nonzero IdElaborazioneBMS means an
            // earlier attempt got an id, so that id and progressivo are queried first, and an
            // intervention the remote side already accepted is recorded as done instead of being
            // inserted again.
            if (ie.Intervento.InfoIntoltro.Stato == (int)Stato.RichiestoInoltroABMS && ie.Intervento.InfoIntoltro.IdElaborazioneBMS != 0)
            {
                if (!this.work)
                    return;
                service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
                service.NumeroTentativi = 2;
                MethodResult<InfoInoltroRecord> res = await service.GetStatoInoltroInterventoJS(ie.Intervento.InfoIntoltro.IdElaborazioneBMS, ie.Intervento.InfoIntoltro.ProgressivoElaborazioneBMS);
                // If the query fails, the item is saved in error with the message and the method
                // returns without requesting a new id, so a later run repeats the same query.
                if (res.cstat != CST.OK || res.result == null)
                {
                    this.isError = true;
                    ie.Intervento.InfoIntoltro.Stato = (int)Stato.RichiestoInoltroABMS;

                    ie.Intervento.InfoIntoltro.IsErrore = true;
                    ie.Intervento.InfoIntoltro.MessaggioErrore = res.rmess;
                    SetEsitoInoltro(ie);
                    return;
                }
                else
                {
                    // Confirmed remotely: the item moves to DaAcquisireDaBMS with
                    // StatoElaborazione "S" and an end time, and is counted as sent.
                    if (res.result.Stato == (int)Stato.Confermato)
                    {
                        ie.Intervento.InfoIntoltro.Stato = (int)Stato.DaAcquisireDaBMS;
                        ie.Intervento.InfoIntoltro.StatoElaborazione = "S";
                        ie.Intervento.InfoIntoltro.IsErrore = false;
                        ie.Intervento.InfoIntoltro.Fine = DateTime.Now;
                        SetEsitoInoltro(ie);
                        listaInoltrati.Add(ie);
                        return;
                    }
                    else if (res.result.Stato == (int)Stato.IdElaborazioneRicevuto)
                    {
                        // Not yet completed remotely: an error is saved, then control falls
                        // through to request a new id and insert again. Any other remote state
                        // falls through without saving.
                        isError = true;
                        ie.Intervento.InfoIntoltro.Stato = (int)Stato.RichiestoInoltroABMS;
                        ie.Intervento.InfoIntoltro.IsErrore = true;
                        ie.Intervento.InfoIntoltro.MessaggioErrore = "Non ancora completato";
                        SetEsitoInoltro(ie);
                    }
                }
            }
            if (!this.work)
                return;
            service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
            service.NumeroTentativi = 2;
            MethodResult<int> resID = await service.GetIdElaborazioneBmsJs();

            // If no new id is obtained, the error is saved with InserimentoRecord set to now, the
            // error event is raised, and the intervention is not inserted.
            if (resID.cstat != CST.OK)
            {
                this.isError = true;
                ie.Intervento.InfoIntoltro.IsErrore = true;
                ie.Intervento.InfoIntoltro.Stato = (int)Stato.RichiestoInoltroABMS;
                ie.Intervento.InfoIntoltro.IsErrore = true;
                ie.Intervento.InfoIntoltro.InserimentoRecord = DateTime.Now;
                ie.Intervento.InfoIntoltro.MessaggioErrore = resID.rmess;
                SetEsitoInoltro(ie);
                OnEventoErrore(resID.cstat, resID.rmess);

            }
            else
            {

                // For example, a returned id of 57 gives IdElaborazioneBMS 57 and
                // ProgressivoElaborazioneBMS 1.
                ie.Intervento.InfoIntoltro.IdElaborazioneBMS = resID.result;
                ie.Intervento.InfoIntoltro.ProgressivoElaborazioneBMS = 1;

                // Stores state RichiestoInoltroABMS with the new id before the insert, which is
                // the same combination the resume branch tests for.
                SetInizioInoltro(ie);
                if (!this.work)
                    return;
                service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
                service.NumeroTentativi = 2;
                MethodResult<InfoInoltroRecord> resInoltroECreazione = await service.InsertInterventoJS(ie);

                // The insert counts as failed when the call fails, returns no record, or returns a
                // record flagged IsErrore. The saved message comes from that record when there is
                // one, otherwise from rmess.
                if (resInoltroECreazione.cstat != CST.OK || resInoltroECreazione.result == null || resInoltroECreazione.result.IsErrore)
                {
                    this.isError = true;
                    ie.Intervento.InfoIntoltro.IsErrore = true;
                    ie.Intervento.InfoIntoltro.Stato = (int)Stato.RichiestoInoltroABMS;
                    ie.Intervento.InfoIntoltro.MessaggioErrore = resInoltroECreazione.result != null ? resInoltroECreazione.result.MessaggioErrore : resInoltroECreazione.rmess;


                    SetEsitoInoltro(ie);
                    OnEventoErrore(resInoltroECreazione.cstat, resInoltroECreazione.rmess + " - " + (resInoltroECreazione.result != null ? resInoltroECreazione.result.MessaggioErrore : ""));

                }
                else
                {
                    ie.Intervento.InfoIntoltro.Stato = (int)Stato.DaAcquisireDaBMS;
                    ie.Intervento.InfoIntoltro.StatoElaborazione = "S";
                    ie.Intervento.InfoIntoltro.IsErrore = false;
                    ie.Intervento.InfoIntoltro.Fine = DateTime.Now;
                    SetEsitoInoltro(ie);
                    listaInoltrati.Add(ie);
                }
            }
        }

        /// <summary>
        /// Builds a fresh record instead of reusing InfoIntoltro, with StatoElaborazione "N" and
        /// Inizio now. It is keyed by the intervention's local IdElaborazione and
        /// ProgressivoElaborazione, not by the BMS ids.
        /// </summary>
        public void SetInizioInoltro(InterventoExchange ie)
        {
            InfoInoltroRecord ii = new InfoInoltroRecord();
            ii.IdElaborazioneBMS = ie.Intervento.InfoIntoltro.IdElaborazioneBMS;
            ii.ProgressivoElaborazioneBMS = ie.Intervento.InfoIntoltro.ProgressivoElaborazioneBMS;
            ii.Stato = (int)Stato.RichiestoInoltroABMS;
            ii.StatoElaborazione = "N";
            ii.Inizio = DateTime.Now;
            GestioneAssistenzaTecnica.SetStatoInoltroIntervento(ambiente, ie.Intervento.IdElaborazione, ie.Intervento.ProgressivoElaborazione, ii);
        }
        /// <summary>
        /// Stores InfoIntoltro exactly as it stands, so callers set every field before calling.
        /// </summary>
        public void SetEsitoInoltro(InterventoExchange ie)
        {
            GestioneAssistenzaTecnica.SetStatoInoltroIntervento(ambiente, ie.Intervento.IdElaborazione, ie.Intervento.ProgressivoElaborazione, ie.Intervento.InfoIntoltro);
        }

    }
}

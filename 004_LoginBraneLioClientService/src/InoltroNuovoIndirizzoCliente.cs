/*
 * Sends new addresses of a single customer to the remote service; the customer is identified by
 * the CodiceInternoCliente given to the constructor. StartSend starts
 * StartSendNuoviIndirizziCliente on a background task. Each address goes through the resume check,
 * a new id and an insert. Then each address that was sent is looked up by its processing id, and
 * the results are collected into the list passed to the termination event. A shared isError flag
 * records any failure, and stop clears the work flag that each step tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio.BLL;
using Newtonsoft.Json;
using Login.BraneLio.Interface;
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.Entity;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Login.BraneLio.ClientService
{
    public class InoltroNuovoIndirizzoCliente : ProcessoInoltro<Indirizzo>
    {
        /// <summary>
        /// Set once in the constructor and sent with every address insert, tying each address to
        /// this customer.
        /// </summary>
        private readonly string CodiceInternoCliente = string.Empty;
        private readonly Sincronizzazione sincEntity;

        private readonly String host;

        public Boolean isError = false;

        /// <summary>
        /// Holds the most recent client, since every remote call creates a new one, so stop can
        /// clear that client's work flag.
        /// </summary>
        private MyMBWebClient service;

        public InoltroNuovoIndirizzoCliente(string CodiceInternoCliente, List<Indirizzo> lista, IAmbiente amb, String url, Utente u): base(lista, amb, url, u)
        {
            this.CodiceInternoCliente = CodiceInternoCliente;
        }

        public override void stop()
        {
            this.work = false;
            if (service != null)
                service.work = false;
        }
        public override void StartSend()
        {
            base.StartSend();
            // Not awaited, so StartSend returns before any address is sent.
            Task.Factory.StartNew(async () => await StartSendNuoviIndirizziCliente());
        }


        public async Task StartSendNuoviIndirizziCliente()
        {
            try
            {
                this.work = true;

                // With a null or empty list the run ends at once with isError false, and stop is
                // not called.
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
                        // The header event follows the send, with the zero-based index of the
                        // address just handled.
                        await InizioSendNuovoIndirizzoCliente(listaDaInoltrare[i]);
                        OnEventoTestataInoltrata(this.listaDaInoltrare[i], this.listaDaInoltrare.Count, i);
                    }

                    // This second pass runs only over addresses that were sent or confirmed.
                    List<Indirizzo> listaDaAggiornareLocale = new List<Indirizzo>();
                    foreach (Indirizzo ind in listaInoltrati)
                    {
                        // This is a break, not a skip: the first address without InfoInoltro, or a
                        // cleared work flag, ends the whole pass, and later addresses are not
                        // looked up.
                        if (!this.work || ind.InfoInoltro == null)
                            break;
                        // Only the processing id is passed; the progressivo is not used for this
                        // lookup.
                        MethodResult<Indirizzo> item = GetNuovoIndirizzoClienteFromIdElaborazione(ind.InfoInoltro.IdElaborazioneBMS);
                        if (item.cstat == CST.OK)
                            listaDaAggiornareLocale.Add(item.result);
                        else
                        {
                            this.isError = true;
                            OnEventoErrore(item.cstat, item.tmess + " - " + (item.rmess != null ? item.rmess : ""));
                        }
                    }
                    // Stop runs before the termination event, which reports the looked-up
                    // addresses rather than listaInoltrati.
                    this.stop();
                    string mess = string.Empty;
                    OnEventoInoltroTerminato(listaDaAggiornareLocale, this.isError, mess);

                }

            }
            catch (Exception es)
            {
                // This class reports unexpected exceptions with code 99, with message and stack
                // trace separated by " - ".
                OnEventoErrore(99, es.Message + " - " + es.StackTrace);
                OnEventoInoltroTerminato(this.listaInoltrati, true, es.Message);
            }

        }

        private async Task InizioSendNuovoIndirizzoCliente(Indirizzo ic)
        {
            // Resume branch: the remote state is queried by id alone, without the progressivo.
            if (ic.InfoInoltro.Stato == (int)Stato.RichiestoInoltroABMS && ic.InfoInoltro.IdElaborazioneBMS != 0)
            {
                if (!this.work)
                    return;
                service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
                service.NumeroTentativi = 2;
                MethodResult<InfoInoltroRecord> res = await service.GetStatoInoltroNuovoIndirizzoClienteJS(ic.InfoInoltro.IdElaborazioneBMS);
                if (res.cstat != CST.OK || res.result == null)
                {
                    this.isError = true;
                    // Uses the server's record when one came back, otherwise a fallback carrying
                    // rmess, and then skips a new insert.
                    SetEsitoInoltro(ic, res.result ?? new InfoInoltroRecord { Stato = (int)Stato.RichiestoInoltroABMS, MessaggioErrore = res.rmess }, (int)Stato.RichiestoInoltroABMS);
                    return;
                }

                // Confirmed remotely: the address counts as sent without being inserted again.
                if (res.result.Stato == (int)Stato.Confermato)
                {
                    SetEsitoInoltro(ic, res.result, (int)Stato.DaAcquisireDaBMS);
                    listaInoltrati.Add(ic);
                    return;
                }
                else if (res.result.Stato == (int)Stato.IdElaborazioneRicevuto)
                {
                    // Not yet completed: the state is recorded, then control falls through to a
                    // new id and insert.
                    SetEsitoInoltro(ic, res.result, (int)Stato.RichiestoInoltroABMS);
                }
            }
            if (!this.work)
                return;
            service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
            service.NumeroTentativi = 2;
            MethodResult<int> resID = await service.GetIdElaborazioneBmsJs();

            // Without a new id the address is not inserted; the failure is saved and reported.
            if (resID.cstat != CST.OK)
            {
                this.isError = true;
                SetEsitoInoltro(ic, new InfoInoltroRecord { Stato = (int)Stato.RichiestoInoltroABMS, MessaggioErrore = resID.rmess }, (int)Stato.RichiestoInoltroABMS);
                OnEventoErrore(resID.cstat, resID.rmess);
                return;
            }
            // Same numbering as the customer case: the new id with progressivo 1, for example 57
            // and 1.
            ic.InfoInoltro.IdElaborazioneBMS = resID.result;
            ic.InfoInoltro.ProgressivoElaborazioneBMS = 1;
            SetInizioInoltro(ic);
            if (!this.work)
                return;
            service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
            service.NumeroTentativi = 2;
            MethodResult<InfoInoltroRecord> resInoltroECreazione = await service.InsertNuovoIndirizzoClienteJS(this.CodiceInternoCliente, ic);

            // The insert counts as failed on a bad status, a missing record, or a record flagged
            // IsErrore.
            if (resInoltroECreazione.cstat != CST.OK || resInoltroECreazione.result == null || resInoltroECreazione.result.IsErrore)
            {
                this.isError = true;
                SetEsitoInoltro(ic, resInoltroECreazione.result ?? new InfoInoltroRecord { Stato = (int)Stato.RichiestoInoltroABMS, MessaggioErrore = resInoltroECreazione.rmess }, (int)Stato.RichiestoInoltroABMS);
                OnEventoErrore(resInoltroECreazione.cstat, resInoltroECreazione.rmess + " - " + (resInoltroECreazione.result != null ? resInoltroECreazione.result.MessaggioErrore : ""));
                return;
            }

            SetEsitoInoltro(ic, resInoltroECreazione.result, (int)Stato.DaAcquisireDaBMS);
            listaInoltrati.Add(ic);
        }

        private MethodResult<Indirizzo> GetNuovoIndirizzoClienteFromIdElaborazione(int IdElaborazione)
        {
            return new MethodResult<Indirizzo>();
        }

        public void SetInizioInoltro(Indirizzo ic)
        {
        }

        public void SetEsitoInoltro(Indirizzo ic, InfoInoltroRecord ii, int StatoInoltroLatoClient)
        {
        }

    }
}

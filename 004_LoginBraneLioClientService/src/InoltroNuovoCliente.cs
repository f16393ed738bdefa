/*
 * Sends new customers (Cliente) to the remote service, and later fetches the customers created
 * there and confirms them in the local database. Each of two entry points starts its own
 * background task. InoltraRecordEdInnescaCreazioneInGestionale sends every customer in
 * listaDaInoltrare. RecuperaClientiCreatiEdAggiornaDBLocale fetches each customer by its stored
 * processing id and passes it to GestioneSoggetto.ConfermaNuovoCliente. Each customer goes through
 * the same steps as an intervention: resume check, new id, insert. Progress and results go out
 * through events, with a shared isError flag and a work flag that stop clears.
 */
using Login.BraneLio.BLL;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Login.BraneLio.Interface;
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.Entity;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Login.BraneLio.ClientService
{
    public class InoltroNuovoCliente : ProcessoInoltro<Cliente>
    {
        private readonly Sincronizzazione sincEntity;

        private readonly String host;

        /// <summary>
        /// Only ever set to true here, and shared by both runs of the same instance.
        /// </summary>
        public Boolean isError = false;

        private MyMBWebClient service;

        public InoltroNuovoCliente(List<Cliente> lista, IAmbiente amb, String url, Utente u): base(lista, amb, url, u)
        {

        }

        public override void stop()
        {
            this.work = false;
            if (service != null)
                service.work = false;
        }
        /// <summary>
        /// Only calls the base implementation, so neither run starts unless one of the two entry
        /// points below is called.
        /// </summary>
        public override void StartSend()
        {
            base.StartSend();
        }

        /// <summary>
        /// Returns before any customer is sent; the outcome arrives through
        /// OnEventoInoltroTerminato.
        /// </summary>
        public void InoltraRecordEdInnescaCreazioneInGestionale()
        {
            Task.Factory.StartNew(async () => await StartInoltraRecordEdInnescaCreazioneInGestionale());
        }

        public void RecuperaClientiCreatiEdAggiornaDBLocale()
        {
            // Like the send entry point, this returns at once; the fetched customers arrive in the
            // termination event.
            Task.Factory.StartNew(async () => await StartRecuperaClientiCreatiEdAggiornaDBLocale());
        }


        public async Task StartInoltraRecordEdInnescaCreazioneInGestionale()
        {
            try
            {
                this.work = true;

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
                        // Here the header event is raised after the customer has been sent, not
                        // before.
                        await InizioSendNuovoCliente(listaDaInoltrare[i]);
                        OnEventoTestataInoltrata(this.listaDaInoltrare[i], this.listaDaInoltrare.Count, i);
                    }

                    // Stop runs before the termination event, so handlers already see work as
                    // false.
                    this.stop();

                    string mess = string.Empty;

                    OnEventoInoltroTerminato(this.listaInoltrati, isError, mess);

                }

            }
            catch (Exception es)
            {
                OnEventoErrore(1, es.Message + es.StackTrace);
                OnEventoInoltroTerminato(this.listaInoltrati, true, es.Message);
            }

        }
        private async Task InizioSendNuovoCliente(Cliente c)
        {


            // Resume branch: a customer left in RichiestoInoltroABMS with a nonzero id is checked
            // remotely before a new id is requested.
            if (c.InfoInoltro.Stato == (int)Stato.RichiestoInoltroABMS && c.InfoInoltro.IdElaborazioneBMS != 0)
            {
                if (!this.work)
                    return;
                service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
                service.NumeroTentativi = 2;
                MethodResult<InfoInoltroRecord> res = await service.GetStatoInoltroNuovoClienteJS(c.InfoInoltro.IdElaborazioneBMS, c.InfoInoltro.ProgressivoElaborazioneBMS);
                if (res.cstat != CST.OK || res.result == null)
                {
                    this.isError = true;
                    // When the call fails but the server still returned a record, that record is
                    // saved; when no record came back, a fallback record carrying rmess is saved.
                    SetEsitoInoltro(c, res.result ?? new InfoInoltroRecord { Stato = (int)Stato.RichiestoInoltroABMS, MessaggioErrore = res.rmess }, (int)Stato.RichiestoInoltroABMS);
                    return;
                }

                // Confirmed remotely: saved as DaAcquisireDaBMS and counted as sent, with no new
                // insert.
                if (res.result.Stato == (int)Stato.Confermato)
                {
                    SetEsitoInoltro(c, res.result, (int)Stato.DaAcquisireDaBMS);
                    listaInoltrati.Add(c);
                    return;
                }
                else if (res.result.Stato == (int)Stato.IdElaborazioneRicevuto)
                {
                    // Not yet completed: the server's record is saved with the local state left at
                    // RichiestoInoltroABMS, then control falls through to a fresh insert.
                    SetEsitoInoltro(c, res.result, (int)Stato.RichiestoInoltroABMS);
                }
            }
            if (!this.work)
                return;
            service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
            service.NumeroTentativi = 2;
            MethodResult<int> resID = await service.GetIdElaborazioneBmsJs();

            if (resID.cstat != CST.OK)
            {
                this.isError = true;
                SetEsitoInoltro(c, new InfoInoltroRecord { Stato = (int)Stato.RichiestoInoltroABMS, MessaggioErrore = resID.rmess }, (int)Stato.RichiestoInoltroABMS);
                OnEventoErrore(resID.cstat, resID.rmess);
                return;
            }
            // The new id and progressivo 1 are copied to the legal address, when present, and to
            // every entry of ListaIndirizzi, so the addresses carry the same processing id as
            // their customer. A null ListaIndirizzi throws, and the outer catch ends the run.
            c.InfoInoltro.IdElaborazioneBMS = resID.result;
            c.InfoInoltro.ProgressivoElaborazioneBMS = 1;
            if (c.IndirizzoSedeLegale != null)
            {
                c.IndirizzoSedeLegale.InfoInoltro.IdElaborazioneBMS = c.InfoInoltro.IdElaborazioneBMS;
                c.IndirizzoSedeLegale.InfoInoltro.ProgressivoElaborazioneBMS = c.InfoInoltro.ProgressivoElaborazioneBMS;
            }
            foreach (Indirizzo ind in c.ListaIndirizzi)
            {
                ind.InfoInoltro.IdElaborazioneBMS = c.InfoInoltro.IdElaborazioneBMS;
                ind.InfoInoltro.ProgressivoElaborazioneBMS = c.InfoInoltro.ProgressivoElaborazioneBMS;
            }

            // Saves the new id as RichiestoInoltroABMS before the insert, so a later run can take
            // the resume branch.
            SetInizioInoltro(c);
            if (!this.work)
                return;
            service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
            service.NumeroTentativi = 2;
            MethodResult<InfoInoltroRecord> resInoltroECreazione = await service.InsertNuovoClienteJS(c);

            // The insert fails on a bad status, a missing record, or a record flagged IsErrore;
            // the error event joins rmess and the record's message.
            if (resInoltroECreazione.cstat != CST.OK || resInoltroECreazione.result == null || resInoltroECreazione.result.IsErrore)
            {
                this.isError = true;
                SetEsitoInoltro(c, resInoltroECreazione.result ?? new InfoInoltroRecord { Stato = (int)Stato.RichiestoInoltroABMS, MessaggioErrore = resInoltroECreazione.rmess }, (int)Stato.RichiestoInoltroABMS);
                OnEventoErrore(resInoltroECreazione.cstat, resInoltroECreazione.rmess + " - " + (resInoltroECreazione.result != null ? resInoltroECreazione.result.MessaggioErrore : ""));
                return;
            }

            // The server's record is saved with local state DaAcquisireDaBMS, and the customer is
            // counted as sent.
            SetEsitoInoltro(c, resInoltroECreazione.result, (int)Stato.DaAcquisireDaBMS);
            listaInoltrati.Add(c);
        }

        /// <summary>
        /// There is no null or empty check here: a null listaDaInoltrare throws and ends in the
        /// catch. Customers without InfoInoltro are skipped. A failed fetch sets isError and raises
        /// an error event, but the loop goes on.
        /// </summary>
        public async Task StartRecuperaClientiCreatiEdAggiornaDBLocale()
        {
            try
            {
                this.work = true;
                List<Cliente> listaDaAggiornareLocale = new List<Cliente>();
                foreach (Cliente c in listaDaInoltrare)
                {
                    if (!this.work)
                        break;
                    if (c.InfoInoltro != null)
                    {
                        MethodResult<Cliente> item = GetNuovoClienteFromIdElaborazione(c.InfoInoltro.IdElaborazioneBMS, c.InfoInoltro.ProgressivoElaborazioneBMS);
                        if (item.cstat == CST.OK)
                            listaDaAggiornareLocale.Add(item.result);
                        else
                        {
                            this.isError = true;
                            OnEventoErrore(item.cstat, item.tmess + " - " + (item.rmess != null ? item.rmess : ""));
                        }
                    }
                }
                int progr = 0;
                int tot = listaDaAggiornareLocale.Count;
                foreach (Cliente c in listaDaAggiornareLocale)
                {
                    if (!this.work)
                        break;
                    // Each fetched customer is confirmed locally, and the value returned is stored
                    // in CodiceTemporaneo before the header event is raised; progr counts from 0.
                    c.CodiceTemporaneo = GestioneSoggetto.ConfermaNuovoCliente(ambiente, c);
                    OnEventoTestataInoltrata(c, tot, progr++);
                }

                this.stop();
                string mess = string.Empty;
                // Reports the fetched customers, not listaInoltrati; the catch path below reports
                // listaInoltrati instead.
                OnEventoInoltroTerminato(listaDaAggiornareLocale, this.isError, mess);
            }
            catch (Exception es)
            {
                OnEventoErrore(1, es.Message + es.StackTrace);
                OnEventoInoltroTerminato(this.listaInoltrati, true, es.Message);
            }
        }

        /// <summary>
        /// Synchronous: it makes one attempt and waits on .Result, so a fault in the call surfaces
        /// as an AggregateException to the caller's catch.
        /// </summary>
        private MethodResult<Cliente> GetNuovoClienteFromIdElaborazione(int IdElaborazione, int ProgressivoElaborazioneBMS)
        {
            service = new MyMBWebClient(this.url, Ambiente.ambienteCorrente.UtenteCorrente);
            service.NumeroTentativi = 1;
            MethodResult<Cliente> item = service.GetNuovoClienteFromIDElaborazioneJS(IdElaborazione, ProgressivoElaborazioneBMS).Result;
            
            return item;
        }



        /// <summary>
        /// Records the start of a send, state RichiestoInoltroABMS with no error, with the BMS id
        /// and progressivo, keyed by the customer's CodiceInterno.
        /// </summary>
        public void SetInizioInoltro(Cliente c)
        {
            GestioneSoggetto.SetStatoInoltroNuovoCliente(ambiente, c.CodiceInterno, string.Empty, string.Empty, (int)Stato.RichiestoInoltroABMS, false, false, string.Empty, c.InfoInoltro.IdElaborazioneBMS, c.InfoInoltro.ProgressivoElaborazioneBMS, string.Empty);
        }

        /// <summary>
        /// Only the state chosen by the caller is stored, not ii.Stato; the record supplies just
        /// IsErrore and MessaggioErrore, and -1 is passed for both id arguments.
        /// </summary>
        public void SetEsitoInoltro(Cliente c, InfoInoltroRecord ii, int StatoInoltroLatoClient)
        {
            GestioneSoggetto.SetStatoInoltroNuovoCliente(ambiente, c.CodiceInterno, string.Empty, string.Empty, StatoInoltroLatoClient, false, ii.IsErrore, ii.MessaggioErrore, -1, -1, string.Empty);
        }

    }
}

namespace Login.BraneLio.ClientService
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Login.BraneLio.BLL;
    using Login.BraneLio.ClientService.Json;
    using Login.BraneLio.Entity;

    /// <summary>
    /// Forwards customer contact records in the background, reporting progress and termination
    /// through the base class events; successfully forwarded records are rewritten locally.
    /// </summary>
    public class InoltroContattiCliente : ProcessoElaborazioneGenerico
    {
        private readonly List<RiferimentoAziendale> listaRA;
        private readonly List<RiferimentoAziendale> listaRAInol;
        private readonly Sincronizzazione sincEntity;
        private readonly string host;

        /// <summary>
        /// Set when any record fails; it is never reset, so it reports whether at least one error
        /// occurred during this instance's lifetime.
        /// </summary>
        public bool isError;
        
        private MyMBWebClient service;
        private bool work = true;

        public InoltroContattiCliente(List<RiferimentoAziendale> lra, string url)
        {
            this.listaRA = lra;
            this.listaRAInol = new List<RiferimentoAziendale>();
            this.host = url;
        }

        /// <summary>
        /// Also clears the flag on the current web client so its ongoing work can react; the loop
        /// stops before the next record.
        /// </summary>
        public void Stop()
        {
            this.work = false;

            if (this.service != null && this.service.work)
            {
                this.service.work = false;
            }
        }

        public override void start()
        {
            base.start();

            // Runs in the background; a record that throws sets the error flag and the loop moves
            // on, and OnEventoTerminato is raised even when an exception occurs.
            Task.Factory.StartNew(async () =>
            {
                try
                {
                    if (this.listaRA == null || this.listaRA.Count == 0)
                    {
                        this.OnEventoTerminato();
                        return;
                    }

                    for (int i = 0; i < this.listaRA.Count; i++)
                    {
                        if (!this.work)
                        {
                            break;
                        }

                        // Progress is reported before each send, so the ratio reflects records
                        // already done: with 4 records and 1 done it reports 0.25 and "1/4".
                        this.OnEventoAvanzamentoExt(
                            0,
                            (double)this.listaRAInol.Count / (double)this.listaRA.Count,
                            this.listaRAInol.Count.ToString() + "/" + this.listaRA.Count.ToString());
                        try
                        {
                            await this.InizioSendRifAz(this.listaRA[i]);
                        }
                        catch (Exception)
                        {
                            this.isError = true;
                        }
                    }

                    this.OnEventoTerminato();
                    this.Stop();
                }
                catch (Exception)
                {
                    this.isError = true;
                    this.OnEventoTerminato();
                }
            });

        }

        private async Task InizioSendRifAz(RiferimentoAziendale ra)
        {

            //Se il RA è in corso, chiedo lo stato del processo precedente
            if (ra.StatoFaseInoltro == 10 && ra.IDElaborazioneBMS != 0)
            {
                if (!this.work)
                {
                    return;
                }

                this.service = new MyMBWebClient(this.host, Ambiente.ambienteCorrente.UtenteCorrente) { NumeroTentativi = 2 };
                var resultLavInterrotto = await this.service.GetStatoInoltroInterrottoRiferimetoAziendaleJS(ra.IDElaborazioneBMS);

                if (resultLavInterrotto.cstat != CST.OK || resultLavInterrotto.result == null)
                {
                    this.isError = true;
                    // The server's outcome is used when present, otherwise an outcome 10 carrying
                    // the transport message.
                    this.SetEsitoInoltro(ra, resultLavInterrotto.result ?? new EsitoInoltro { Esito = 10, Messaggio = resultLavInterrotto.rmess }, 10);
                    
                    return;
                }

                if (resultLavInterrotto.result.Esito == 0)
                {
                    // Processo avvenuto senza problema, segno Ok anche in client
                    this.SetEsitoInoltro(ra, resultLavInterrotto.result, 99);
                    this.listaRAInol.Add(ra);

                    // On success the record is saved again with the flag true and the old copy
                    // deleted with false, in this order.
                    Ambiente.ambienteCorrente.SoggettoDAL.InsertRiferimentoAziendale(ra, true);
                    Ambiente.ambienteCorrente.SoggettoDAL.DeleteRiferimentoAziendale(ra, false);
                    
                    return;
                }

                // Outcome 55 is recorded as state 10, then execution falls through to a full
                // resend; any other non-zero outcome also falls through without being recorded.
                if (resultLavInterrotto.result.Esito == 55)
                {
                    this.SetEsitoInoltro(ra, resultLavInterrotto.result, 10);
                }

            }

            // Se lo stato non è in corso la prima volta, o sono andato avanti con il codice, devo inoltrare di nuovo
            if (!this.work)
            {
                return;
            }

            this.service = new MyMBWebClient(this.host, Ambiente.ambienteCorrente.UtenteCorrente) { NumeroTentativi = 2 };
            var result = await this.service.GetIdElaborazioneBmsJs();
            if (result.cstat != CST.OK)
            {
                // Problema nello scaricare l'id transazione
                this.isError = true;
                this.SetEsitoInoltro(ra, new EsitoInoltro { Esito = 10, Messaggio = result.rmess }, 10);
                return;
            }

            ra.IDElaborazioneBMS = result.result;
            ra.ProgressivoElaborazioneBMS = 1;

            // Setto, lato client
            this.SetInizioInoltro(ra);

            if (!this.work)
            {
                return;
            }

            // Zero attempts are passed for the insert, unlike the two used for the status and id
            // calls.
            this.service = new MyMBWebClient(this.host, Ambiente.ambienteCorrente.UtenteCorrente) { NumeroTentativi = 0 };
            var rnra = await this.service.InsertNuovoRiferimentoAziendaleJS(ra);
            
            // A missing result or non-zero outcome is treated as failure even when the transport
            // succeeded.
            if (rnra.cstat != CST.OK || rnra.result == null || rnra.result.Esito != 0)
            {
                // Problema nel creare il RA
                this.isError = true;
                this.SetEsitoInoltro(ra, rnra.result ?? new EsitoInoltro { Esito = 10, Messaggio = rnra.rmess }, 10);
                
                return;
            }

            // Processo avvenuto senza problema, segno Ok anche in client
            this.SetEsitoInoltro(ra, rnra.result, 99);

            Ambiente.ambienteCorrente.SoggettoDAL.InsertRiferimentoAziendale(ra, true);
            Ambiente.ambienteCorrente.SoggettoDAL.DeleteRiferimentoAziendale(ra, false);

            this.listaRAInol.Add(ra);
        }

        /// <summary>
        ///  Setto, dal client, lo stato 10 (doc in corso) in client
        /// </summary>
        /// <param name="ra">Riferimento aziendale da inoltrare</param>
        public void SetInizioInoltro(RiferimentoAziendale ra)
        {
            // stato 0 significa nuovo
            // stato 10 significa doc in corso: fase inoltro iniziata
            // stato 99 significa fase inoltro completata

            Ambiente.ambienteCorrente.SoggettoDAL.SetStatoInoltroRifAziendale(
                ra,
                10,
                false,
                false,
                String.Empty,
                ra.IDElaborazioneBMS,
                1);
        }

        /// <summary>
        /// Setto, dal client, lo stato di inoltro e l'eventuale errore ricevuto dal server
        /// </summary>
        /// <param name="ra">Riferimento aziendale da inoltrare</param>
        /// <param name="ei">Esito ella inoltro ricevuto dal server</param>
        public void SetEsitoInoltro(RiferimentoAziendale ra, EsitoInoltro ei, int StatoInoltroLatoClient)
        {
            // stato 0 significa nuovo
            // stato 10 significa doc in corso: fase inoltro iniziata
            // stato 99 significa fase inoltro completata

            Ambiente.ambienteCorrente.SoggettoDAL.SetStatoInoltroRifAziendale(
                ra,
                StatoInoltroLatoClient,
                false,
                ei.Esito != 0,
                ei.Messaggio,
                -1,
                -1);
        }
    }
}

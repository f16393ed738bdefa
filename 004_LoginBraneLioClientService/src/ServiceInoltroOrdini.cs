/*
 * Forwards a batch of order headers to a remote host service one at a time, recording each outcome
 * in the local store and in an in-memory list that StartService returns. For each header it
 * rereads the stored record. A header still in phase 0 is sent fresh. Otherwise the host is first
 * asked how the earlier run ended, and the answer either closes the header or triggers a resend.
 * Sending reserves a processing id on the host, builds the order from the header's rows, marks the
 * start locally and then posts the document. StopService clears a flag that is read only between
 * items and between network steps, and every recorded outcome raises OnTestataInoltrata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio.Entity;
using Login.BraneLio.Entity.Dtos;
using Login.BraneLio.Interface;
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.Mapper;
using Login.BraneLio.BLL;

namespace Login.BraneLio.ClientService
{
    public class ServiceInoltroOrdini
    {
        private readonly IAmbiente _ambiente;
        private readonly MyMBWebClient _service;
        /// <summary>
        /// Set by StartService and cleared by StopService; it is read before each header and twice
        /// inside SendTestata, so a request already awaiting the host is not cut short.
        /// </summary>
        private bool _isWorking;
        /// <summary>
        /// Recreated on every StartService call; only the two SetEsito methods add to it, so its
        /// Count is the progress numerator.
        /// </summary>
        private List<InoltroTestataOrdine> _listaTestateInoltrate;
        private int _countTotalTestate;

        /// <summary>
        /// Arguments are (headers recorded so far, headers in the batch); the third outcome of a
        /// ten-header batch raises (3, 10).
        /// </summary>
        public event Action<int, int> OnTestataInoltrata;

        public ServiceInoltroOrdini(IAmbiente ambiente)
        {
            _ambiente = ambiente;

            // Url host servizio
            var host = _ambiente.ParametriDAL.BaseAddressHostServices + "Service/web/";
            // Host URL is the configured base address plus a fixed path; the client makes a single
            // attempt per call with the given timeout.
            _service = new MyMBWebClient(host, _ambiente.UtenteCorrente)
            {
                NumeroTentativi = 1,
                Timeout = 300000
            };
        }

        public async Task<MethodResult<List<InoltroTestataOrdine>>> StartService(List<TestataOrdine> listaOrdini)
        {
            _isWorking = true;
            _service.work = true;

            _listaTestateInoltrate = new List<InoltroTestataOrdine>();
            // A null list counts as 0, so the progress total matches the empty check below.
            _countTotalTestate = listaOrdini?.Count ?? 0;

            // Null or empty input returns an empty successful result without contacting the host.
            if (listaOrdini == null || !listaOrdini.Any())
            {
                _service.work = false;
                return new MethodResult<List<InoltroTestataOrdine>>(_listaTestateInoltrate);
            }

            foreach (var item in listaOrdini)
            {
                // Se il servizio è stato fermato esco
                if (!_isWorking)
                {
                    // Cancelled between headers: the list holds only the outcomes recorded so far,
                    // returned with the cancellation message.
                    _service.work = false;
                    return new MethodResult<List<InoltroTestataOrdine>>(_listaTestateInoltrate, 0, "Operazione annullata");
                }

                // Reread through the global environment so that StatoFaseInoltro and
                // IDElaborazioneBMS reflect the stored state rather than the incoming item.
                var worksTestata = Ambiente.ambienteCorrente
                    .DocumentoDAL.GetTestata(false, item.IDElaborazione, item.ProgressivoElaborazione, null, false);

                // Phase 0 means the header was never started, so there is no earlier host run to
                // query.
                if (worksTestata.StatoFaseInoltro == 0) // Faccio il normale inoltro
                {
                    await SendTestata(worksTestata);
                }
                else // Inoltro precedente non concluso
                {
                    EsitoInoltro esitoInoltro;
                    // If the query fails or returns no result, an error outcome is recorded and
                    // the loop moves on without resending.
                    using (var resultLavInterrotto = await _service.GetStatoInoltroInterrottoJs(worksTestata.IDElaborazioneBMS))
                    {
                        if (resultLavInterrotto.cstat != CST.OK || resultLavInterrotto.result == null)
                        {
                            SetEsitoInoltroErrato(worksTestata, resultLavInterrotto.rmess);
                            continue;
                        }

                        esitoInoltro = resultLavInterrotto.result;
                    }

                    // Host result 0 closes the header with stored state 99 and -3 stores state 10,
                    // both keeping the host's outcome; -2, 55 and any other value resend through
                    // SendTestata, which reserves a new processing id.
                    switch (esitoInoltro.Esito)
                    {
                        case 0: // Lavorazione completata, aggiorno client
                            SetEsitoInoltro(worksTestata, esitoInoltro, 99);
                            break;
                        case -3: // Lavorazione terminata male, aggiorno client
                            SetEsitoInoltro(worksTestata, esitoInoltro, 10);
                            break;
                        case -2: // Lavorazione non terminata, devo reinoltrare
                            await SendTestata(worksTestata);
                            break;
                        case 55: // Problema client-host, reinizio inoltro
                            await SendTestata(worksTestata);
                            break;
                        default: // Errore nel controllare la risposta del server, reinoltro
                            await SendTestata(worksTestata);
                            break;
                    }
                }
            }

            _service.work = false;
            return new MethodResult<List<InoltroTestataOrdine>>(_listaTestateInoltrate);
        }

        /// <summary>
        /// Takes effect only at the next flag check, so a request already awaiting the host still
        /// completes.
        /// </summary>
        public void StopService()
        {
            _isWorking = false;
        }

        private async Task<bool> SendTestata(TestataOrdine testataOrdine)
        {
            if (!_isWorking)
            {
                _service.work = false;
                return false;
            }

            // A fresh id is reserved before anything else and kept on the header, which
            // SetInizioInoltro later stores so that a later run can query this attempt.
            using (var result = await _service.GetIdElaborazioneBmsJs())
            {
                if (result.cstat != CST.OK)
                {
                    SetEsitoInoltroErrato(testataOrdine, result.rmess);
                    return false;
                }

                testataOrdine.IDElaborazioneBMS = result.result;
            }

            Ordine ordineDB;
            OrdineDto ordineDB_Dto;

            // Reading the rows and mapping them run inside the try, so any exception becomes an
            // error outcome carrying the full exception text.
            try
            {
                // Prendo i dati dal DB i quali mi servono per creare l'ordine
                var works = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, null, -1, false, null, null, 0);
                var descriz = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(false, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, null, 0, 0);
                var nuoviArticoli = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheNuovoArticolo(false, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, null, 0);

                ordineDB = new Ordine
                {
                    Testata = testataOrdine,
                    Righe = works,
                    RigheDescrizioniAggiuntive = descriz,
                    RigheNuoviArticoli = nuoviArticoli
                };

                // Creo l'ordine pronto per l'inoltro
                ordineDB_Dto = BraneLioMapper.Instance.Map<Ordine, OrdineDto>(ordineDB);

                // The start is recorded only after the order has been read and mapped without
                // error.
                GestioneDocumento.SetInizioInoltro(Ambiente.ambienteCorrente, testataOrdine.IDElaborazione,
                    testataOrdine.ProgressivoElaborazione, testataOrdine.IDElaborazioneBMS);
            }
            catch (Exception e)
            {
                SetEsitoInoltroErrato(testataOrdine, e.ToString());
                return false;
            }

            // Stopping here, after the start has been stored but before posting, adds no list
            // entry for this header.
            if (!_isWorking)
            {
                _service.work = false;
                return false;
            }

            EsitoInoltro esitoInoltro;
            using (var ei = await _service.CreaDocumentoJs(ordineDB_Dto))
            {
                if (ei.cstat != CST.OK)
                {
                    SetEsitoInoltroErrato(testataOrdine, ei.rmess);
                    return false;
                }

                // The header is then closed with state 99 whatever Esito value the host returned.
                esitoInoltro = ei.result;
            }

            // Esito OK
            SetEsitoInoltro(testataOrdine, esitoInoltro, 99);

            // Aggiorno lo stato del ticket associati alla Ordine
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSincronizzazioneTicket)
            {
                // Runs only when ticket sync is enabled; the ticket service has its own client and
                // stop flag, so StopService here does not halt it, and its result is disposed
                // unread.
                var listaTickets = Login.BraneLio.BLL.GestioneTicket.AggiornaInfoDocDefinitivoInTicket(Ambiente.ambienteCorrente,
                    testataOrdine.IDElaborazione);

                if (listaTickets != null && listaTickets.Any())
                {
                    var serviceTicket = new ServiceInoltroTicket(_ambiente);
                    using (var resServiceTicket = await serviceTicket.StartService(listaTickets))
                    {
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Stores the outcome with the given client state, then adds it to the list and raises
        /// progress.
        /// </summary>
        private void SetEsitoInoltro(TestataOrdine testataOrdine, EsitoInoltro esitoInoltro, int statoInoltro)
        {
            GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, testataOrdine.IDElaborazione,
                    testataOrdine.ProgressivoElaborazione, esitoInoltro, statoInoltro);

            // Per mostrare nella lista dopo l invio
            var inoltroTestataOrdine = new InoltroTestataOrdine()
            {
                Testata = testataOrdine,
                Esito = esitoInoltro
            };

            _listaTestateInoltrate.Add(inoltroTestataOrdine);

            var value = _listaTestateInoltrate.Count;
            OnTestataInoltrata?.Invoke(value, _countTotalTestate);
        }

        /// <summary>
        /// Builds a local outcome with Esito 10, no created document and the error text, and stores
        /// it with state 10.
        /// </summary>
        private void SetEsitoInoltroErrato(TestataOrdine testataOrdine, string error)
        {
            // Mostro l esito di errore nella lista dell inoltro
            var esitoInoltro = new EsitoInoltro()
            {
                Esito = 10,
                PkDocCreato = null,
                Messaggio = error
            };

            GestioneDocumento.SetEsitoInoltro(Ambiente.ambienteCorrente, testataOrdine.IDElaborazione,
                    testataOrdine.ProgressivoElaborazione, esitoInoltro, 10);

            // Per mostrare nella lista dopo l invio
            var inoltroTestataOrdine = new InoltroTestataOrdine()
            {
                Testata = testataOrdine,
                Esito = esitoInoltro
            };

            _listaTestateInoltrate.Add(inoltroTestataOrdine);

            var value = _listaTestateInoltrate.Count;
            OnTestataInoltrata?.Invoke(value, _countTotalTestate);
        }
    }
}

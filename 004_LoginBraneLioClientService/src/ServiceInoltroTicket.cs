/*
 * Forwards ticket headers to the host service one at a time, following the same stop flag, list
 * and progress pattern as the order service. A ticket in state 10 with a nonzero processing id
 * first has its earlier run checked on the host: state 0 closes it as 99, and any other answer
 * resends it. Every other ticket is sent directly. Sending reserves a ticket id, stores state 10
 * with that id and progressive 1, and then inserts the ticket. The returned list holds the ticket
 * objects themselves, each paired with the OnTicketInoltrato progress event.
 */
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio.BLL;

namespace Login.BraneLio.ClientService
{
    public class ServiceInoltroTicket
    {
        private readonly IAmbiente _ambiente;
        private readonly MyMBWebClient _service;

        private bool _isWorking;
        /// <summary>
        /// Holds the same TestataTicket instances that were passed in, so state set on them during
        /// sending is visible to the caller.
        /// </summary>
        private List<TestataTicket> _listaTestateInoltrate;
        private int _countTotalTickets;

        /// <summary>
        /// Arguments are (tickets recorded so far, tickets in the batch).
        /// </summary>
        public event Action<int, int> OnTicketInoltrato;

        public ServiceInoltroTicket(IAmbiente ambiente)
        {
            _ambiente = ambiente;

            // Url host servizio
            var host = _ambiente.ParametriDAL.BaseAddressHostServices + "Service/web/";
            _service = new MyMBWebClient(host, _ambiente.UtenteCorrente)
            {
                NumeroTentativi = 1,
                Timeout = 300000
            };
        }

        public async Task<MethodResult<List<TestataTicket>>> StartService(List<TestataTicket> listaTickets)
        {
            _isWorking = true;
            _service.work = true;

            _listaTestateInoltrate = new List<TestataTicket>();
            // A null list counts as 0, keeping the progress total consistent with the empty check
            // below.
            _countTotalTickets = listaTickets?.Count ?? 0;

            if (listaTickets == null || !listaTickets.Any())
            {
                _service.work = false;
                return new MethodResult<List<TestataTicket>>(_listaTestateInoltrate);
            }

            foreach (var item in listaTickets)
            {
                // Se il servizio è stato fermato esco
                if (!_isWorking)
                {
                    _service.work = false;
                    // Cancelled between tickets; the list holds only the outcomes recorded before
                    // the stop.
                    return new MethodResult<List<TestataTicket>>(_listaTestateInoltrate, 0, "Operazione annullata");
                }

                // Both conditions are needed: state 10 with id 0 means no id was ever reserved, so
                // there is nothing to query and the ticket is sent fresh.
                if (item.InfoIntoltro.Stato == 10 &&
                    item.InfoIntoltro.IdElaborazioneBMS != 0)
                {
                    InfoInoltroRecord esitoInoltro;
                    using (var resultLavInterrotto = await _service.GetStatoInoltroTicketJS(item.InfoIntoltro.IdElaborazioneBMS))
                    {
                        // A failed query records an error and skips the ticket without resending.
                        if (resultLavInterrotto.cstat != CST.OK || resultLavInterrotto.result == null)
                        {
                            SetEsitoInoltroErrato(item, resultLavInterrotto.rmess);
                            continue;
                        }

                        esitoInoltro = resultLavInterrotto.result;
                    }

                    // Only host state 0 counts as completed; any other value starts a new send
                    // with a new id.
                    if (esitoInoltro.Stato == 0)
                    {
                        SetEsitoInoltro(item, esitoInoltro, 99);
                    }
                    else
                    {
                        await SendTicket(item);
                    }
                }
                else
                {
                    await SendTicket(item);
                }
            }

            _service.work = false;
            return new MethodResult<List<TestataTicket>>(_listaTestateInoltrate);
        }

        public void StopService()
        {
            _isWorking = false;
        }

        private async Task<bool> SendTicket(TestataTicket testataTicket)
        {
            if (!_isWorking)
            {
                _service.work = false;
                return false;
            }

            using (var result = await _service.GetIdElaborazioneTicketBMSJS())
            {
                if (result.cstat != CST.OK)
                {
                    SetEsitoInoltroErrato(testataTicket, result.rmess);
                    return false;
                }

                // Set on the ticket object before it is stored and sent, so the insert request
                // carries the new id.
                testataTicket.InfoIntoltro.IdElaborazioneBMS = result.result;
                testataTicket.InfoIntoltro.ProgressivoElaborazioneBMS = 1;
            }

            // State 10 is stored before the insert, so if the run is interrupted the next run
            // finds state 10 with a nonzero id and queries the host first.
            GestioneTicket.SetStatoInoltroTicket(_ambiente, testataTicket, 10, false, false, null,
                    testataTicket.InfoIntoltro.IdElaborazioneBMS,
                    testataTicket.InfoIntoltro.ProgressivoElaborazioneBMS);

            // Stopping here leaves the ticket at state 10 with its id and adds no list entry.
            if (!_isWorking)
            {
                _service.work = false;
                return false;
            }

            //Invio un solo ticket
            InfoInoltroRecord rit;
            using (var result2 = await _service.InsertTicketJS(testataTicket))
            {
                if (result2.cstat != CST.OK)
                {
                    SetEsitoInoltroErrato(testataTicket, result2.rmess);
                    return false;
                }

                rit = result2.result;
            }

            // Stored as 99 even when the returned record reports an error; the error flag and
            // message are passed through to the stored state.
            SetEsitoInoltro(testataTicket, rit, 99);

            return true;
        }

        private void SetEsitoInoltro(TestataTicket testataTicket, InfoInoltroRecord infoInoltro, int statoInoltro)
        {
            // The progressive is always stored as 1, matching the value set when the id was
            // reserved.
            GestioneTicket.SetStatoInoltroTicket(_ambiente, testataTicket, statoInoltro, false,
                infoInoltro.IsErrore, infoInoltro.MessaggioErrore, testataTicket.InfoIntoltro.IdElaborazioneBMS, 1);

            _listaTestateInoltrate.Add(testataTicket);

            var value = _listaTestateInoltrate.Count;
            OnTicketInoltrato?.Invoke(value, _countTotalTickets);
        }

        private void SetEsitoInoltroErrato(TestataTicket testataTicket, string error)
        {
            // Keeps whatever processing id the ticket holds: if reserving failed it stays at its
            // earlier value, and with id 0 the next run sends the ticket fresh.
            GestioneTicket.SetStatoInoltroTicket(_ambiente, testataTicket, 10, false,
                true, error, testataTicket.InfoIntoltro.IdElaborazioneBMS,
                1);

            _listaTestateInoltrate.Add(testataTicket);

            var value = _listaTestateInoltrate.Count;
            OnTicketInoltrato?.Invoke(value, _countTotalTickets);
        }
    }
}

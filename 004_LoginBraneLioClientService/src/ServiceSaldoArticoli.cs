/*
 * Fetches stock balances (Saldo) for a list of articles from the remote service at the host's
 * "Service/web/" path. One overload reports through eventoTerminato or eventoErrore; the other
 * returns the list, or null on failure. Both use the single client built in the constructor, and
 * clear its work flag after each request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Threading;



namespace Login.BraneLio.ClientService
{
    public class ServiceSaldoArticoli
    {
        private readonly IAmbiente _ambiente;
        /// <summary>
        /// A single client is shared by every call on this instance, so overlapping calls use the
        /// same client and the same work flag.
        /// </summary>
        private readonly MyMBWebClient _service;

        public delegate void EventoTerminato(List<Saldo> saldi);

        public event EventoTerminato eventoTerminato;

        public delegate void EventoErrore(int stato, String mess);

        public event EventoErrore eventoErrore;

        public ServiceSaldoArticoli(IAmbiente ambiente)
        {
            _ambiente = ambiente;
            string hostServices = ambiente.ParametriDAL.BaseAddressHostServices + "Service/web/";
            _service = new MyMBWebClient(hostServices, _ambiente.UtenteCorrente);
            // One attempt here, where the senders use two; the timeout is 5000 in the client's own
            // units.
            _service.NumeroTentativi = 1;
            _service.Timeout = 5000;
        }

        /// <summary>
        /// async void, so the caller cannot await it and learns the result only through the two
        /// events. Only the handler call sits inside the try.
        /// </summary>
        public async void GetSaldiArticoli(List<Articolo> articoloCollection)
        {
            // Only the articles' CodiceInterno values are sent.
            var codiceArticoloCollection = articoloCollection.Select(i => i.CodiceInterno).ToList();
            var saldiResult = await _service.GetSaldiXListaArticoliCompletaJS(codiceArticoloCollection);

            if (saldiResult.cstat != CST.OK)
            {
                _service.work = false;
                if (eventoErrore != null)
                    eventoErrore(saldiResult.cstat, saldiResult.rmess);
            }
            else
            {
                try
                {
                    List<Saldo> listaSaldi = saldiResult.result;
                    if (eventoTerminato != null)
                        eventoTerminato(listaSaldi);
                    _service.work = false;
                }
                catch (Exception ex)
                {
                    // An exception thrown by an eventoTerminato handler is reported through
                    // eventoErrore as code 1 with the stack trace only.
                    _service.work = false;
                    if (eventoErrore != null)
                        eventoErrore(1, ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Raises no events; a failure returns null, and cstat and rmess are discarded.
        /// </summary>
        public async Task<List<Saldo>> GetSaldiArticoli(List<String> codiciArticoloCollection)
        {
            var saldiResult =await _service.GetSaldiXListaArticoliCompletaJS(codiciArticoloCollection);

            if (saldiResult.cstat != CST.OK)
            {
                _service.work = false;
                return null;
            }
            else
            {
                _service.work = false;
                return saldiResult.result;
            }
        }
    }
}

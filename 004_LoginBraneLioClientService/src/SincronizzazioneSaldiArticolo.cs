/*
 * Fetches the stock balances of one article from the remote service, writes them to the local
 * store through ArticoloDAL.UpdateSaldiArticolo, and then raises eventoTerminato; failures go out
 * through eventoErrore. The constructor builds one client at the host's "Service/web/" path with
 * one attempt and a 5000 timeout, and its work flag is cleared after each request.
 */
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.BraneLio.ClientService.Json;
using System;
using System.Collections.Generic;

namespace Login.BraneLio.ClientService
{
    public class SincronizzazioneSaldiArticolo
    {
        private readonly IAmbiente _ambiente;
        private readonly MyMBWebClient _service;
        public delegate void EventoTerminato(List<Saldo> saldi);
        public event EventoTerminato eventoTerminato;
        public delegate void EventoErrore(int stato, String mess);
        public event EventoErrore eventoErrore;

        public SincronizzazioneSaldiArticolo(IAmbiente ambiente)
        {
            _ambiente = ambiente; 
            string hostServices = ambiente.ParametriDAL.BaseAddressHostServices + "Service/web/";
            _service = new MyMBWebClient(hostServices, _ambiente.UtenteCorrente);
            _service.NumeroTentativi = 1;
            _service.Timeout = 5000;
        }

        /// <summary>
        /// async void, so callers cannot await it; only the outcome events report completion.
        /// </summary>
        public async void Sincronizza(Articolo articolo)
        {
            MethodResult<List<Saldo>> saldiResult = await _service.GetSaldiXArticoloCompletaJS(articolo);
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
                    IArticoloDAL r_articoloDAL = _ambiente.ArticoloDAL;
                    // UpdateSaldiArticolo takes a list of codes, so the single article is wrapped
                    // in a one-element list.
                    List<string> listArticolo = new List<string>();
                    listArticolo.Add(articolo.CodiceInterno);
                    // The local update runs before the event, so handlers see stored data. If it
                    // throws, eventoTerminato is not raised, and the error is reported as code 1
                    // with the stack trace.
                    r_articoloDAL.UpdateSaldiArticolo(listArticolo, listaSaldi);
                    if (eventoTerminato != null)
                        eventoTerminato(listaSaldi);
                    _service.work = false;
                }
                catch (Exception ex)
                {
                    _service.work = false;
                    if (eventoErrore != null)
                        eventoErrore(1, ex.StackTrace);
                }
            }
        }
    }
}

/*
 * Wraps one CervedClient, built in the constructor from the workspace's URL setting, and exposes
 * three lookups: entity search, entity profile and company score. Each method forwards to the
 * client and returns its Task without awaiting it, so anything thrown before the client call
 * reaches the caller directly rather than through the Task. After construction no field changes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Login.BraneLio.Cerved;
using Login.BraneLio.Cerved.Entity;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    /// <summary>
    /// Metodi per interfacciamento con Cerved
    /// </summary>
    public class GestioneCerved
    {
        private readonly IAmbiente _ambiente;
        private readonly string _uri;
        private readonly string _token;

        private readonly CervedClient _cervedClient;  
        public IAmbiente Ambiente => _ambiente;
        public CervedClient CervedClient => _cervedClient;
        
        private readonly int _timeOut = 15000;
        
        /// <summary>
        /// Costruttore del gestionale
        /// </summary>
        public GestioneCerved(IAmbiente ambiente)
        {
            _ambiente = ambiente;
            
            // The service's address is the workspace's setting URL_CERVED (MYCONFIG).
            string url = GestioneLogin.GetParametroAlfaNumericoDiretto(ambiente, "URL_CERVED");
            string subscriptionKey = "<SUBSCRIPTION_KEY>";
            // The client is created once per instance and reused by every lookup; the CervedClient
            // property exposes that same object.
            _cervedClient = new CervedClient(url, subscriptionKey);
        }
        
        public Task<ResponseSearch> EntitySearchGetAsync(string stringToSearch, bool? isCompanyOrPeole = null, bool? isEscludiCessatiECancellati = null,CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The client turns the nullable flag into its search filter; null is forwarded as
                // null.
                var filroRicerca = _cervedClient.GetFiltroRicerca(isCompanyOrPeole);
                return _cervedClient.EntitySearchGETAsync(stringToSearch, filroRicerca, isEscludiCessatiECancellati, cancellationToken);
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <exception cref="Exception"></exception>
        public Task<EntityProfile> EntityProfileGetAsync(string idSoggetto, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The profile lookup needs a long id, so a value like "12a", or one beyond the
                // long range, fails here. The exception is thrown synchronously from this method,
                // not stored in the returned Task.
                if (!long.TryParse(idSoggetto, out long longIdSoggetto))
                {
                    throw new Exception($"l' Id Soggetto {idSoggetto} deve essere convertibile in long");
                }
                return _cervedClient.EntityProfileGETAsync(longIdSoggetto, cancellationToken);
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Score di una impresa/societa/persopna jarec
        /// </summary>
        /// <param name="idSoggetto">Il 'IdSoggetto' = al valore di 'SourceKey'</param>
        public Task<ScoreImpresaCorporate> ScoreGetAsync(string idSoggetto, string partitaIva, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Every score request uses the same fixed score code; the id and the VAT number
                // are forwarded as given.
                return _cervedClient.ScoreImpresaCorporateGETAsync(Codice_score.Iw8900groupV2, idSoggetto.ToString(), partitaIva, cancellationToken);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

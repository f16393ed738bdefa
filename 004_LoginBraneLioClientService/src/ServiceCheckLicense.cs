/*
 * Wraps MyMBWebClient calls for start-up checks. The calls test the connection, read the service
 * version, read the login state of a device, and validate a licence. Each class builds its client
 * in its constructor with NumeroTentativi 1 and Timeout 10000. ServiceCheckLicense runs three
 * calls in order: reach the licence host, request the licence for the installation and device,
 * then check login on the company server named by the licence. A non-zero cstat or a non-Ok return
 * code at any step ends the check, and that code goes back to the caller. Success returns the
 * default company code.
 */
using Login.BraneLio.ClientService.Json;
using System;
using System.Net.Http;
using Login.BraneLio.Entity;

namespace Login.BraneLio.ClientService
{
    public class ServiceTestSync
    {
        private readonly Interface.IAmbiente _ambiente;
        private readonly MyMBWebClient _service;

        public ServiceTestSync(Interface.IAmbiente ambiente)
        {
            _ambiente = ambiente;
            // The client targets the services base address with "Service/web/" appended.
            string _hostFirstTime = _ambiente.ParametriDAL.BaseAddressHostServices + "Service/web/";
            _service = new MyMBWebClient(_hostFirstTime, _ambiente.UtenteCorrente) { NumeroTentativi = 1, Timeout = 10000 };
        }

        public async System.Threading.Tasks.Task<MethodResult<string>> StartService()
        {
            return await _service.GetDataJS();
        }
    }

    public class ServiceCheckVersioneMyMB
    {
        private readonly Interface.IAmbiente _ambiente;
        private readonly MyMBWebClient _service;

        public ServiceCheckVersioneMyMB(Interface.IAmbiente ambiente)
        {
            _ambiente = ambiente;
            string _hostFirstTime = _ambiente.ParametriDAL.BaseAddressHostServices + "Service/web/";
            _service = new MyMBWebClient(_hostFirstTime, _ambiente.UtenteCorrente) { NumeroTentativi = 1, Timeout = 10000 };
        }

        /// <summary>
        /// Returns the service version parsed from its string form, or the service's cstat and
        /// message on failure.
        /// </summary>
        public async System.Threading.Tasks.Task<MethodResult<Version>> StartService()
        {
            Version version = null;
            using (MethodResult<string> resultmb = await _service.GetVersioneServiceWindowsJS(_ambiente.UtenteCorrente))
            {
                if (resultmb.cstat != 0)
                {
                    _service.work = false;
                    return new MethodResult<Version>(null, resultmb.cstat, resultmb.rmess);
                }
                version = new Version(resultmb.result);
            }

            _service.work = false;
            return new MethodResult<Version>(version, 0, null);
        }
    }

    public class ServiceCheckSituaizoneIstanza
    {
        private readonly Interface.IAmbiente _ambiente;
        private readonly MyMBWebClient _service;

        public ServiceCheckSituaizoneIstanza(Interface.IAmbiente ambiente)
        {
            _ambiente = ambiente;
            string _hostFirstTime = _ambiente.ParametriDAL.BaseAddressHostServices + "Service/web/";
            _service = new MyMBWebClient(_hostFirstTime, _ambiente.UtenteCorrente) { NumeroTentativi = 1, Timeout = 10000 };
        }

        public async System.Threading.Tasks.Task<MethodResult<StatoLogin>> StartService(string idDispositivo)
        {
            return await _service.GetSituazioneLoginByIstanzaJS(idDispositivo);
        }
    }

    public class ServiceCheckLicense
    {
        private readonly Utente _utente;
        private readonly string _hostFirstTime;
        private readonly MyMBWebClient _service;

        /// <summary>
        /// Address of the company server named by the accepted licence (the workspace syncs with it).
        /// </summary>
        public string URLLink { get; private set; }

        public ServiceCheckLicense(Utente utente, string hostFirstTime)
        {
            _utente = utente;
            // "web/" is appended as is, so a host given as ".../Service/" becomes
            // ".../Service/web/".
            _hostFirstTime = hostFirstTime + "web/";
            _service = new MyMBWebClient(_hostFirstTime, _utente) { NumeroTentativi = 1, Timeout = 10000 };
        }

        public async System.Threading.Tasks.Task<MethodResult<string>> StartService(string codiceInstallazione, string username, string password, string idDispositivo)
        {
            // A first call checks only that the licence host answers. Its message is prefixed with
            // the address tried.
            using (MethodResult<string> result = await _service.GetDataLicenseJS())
            {
                if (result.cstat != 0)
                {
                    _service.work = false;
                    return new MethodResult<string>(null, result.cstat, "Impossibile contattare " + _hostFirstTime
                        + "\n" + result.rmess);
                }
            }

            //Richiesta licenza
            StatoRichiestaLicenza statoRichiesta = null;
            using (MethodResult<StatoRichiestaLicenza> resultlic = await _service.GetAggiornamentiLicenseJS(codiceInstallazione, "MYMB", idDispositivo))
            {
                if (resultlic.cstat != 0)
                {
                    _service.work = false;
                    return new MethodResult<string>(null, resultlic.cstat, resultlic.rmess);
                }
                statoRichiesta = resultlic.result;
                // A call can succeed but still refuse the licence; in that case the refusal code
                // is sent back as cstat and as text.
                if (statoRichiesta.ReturnCodice != Entity.StatoRichiesta.Ok)
                {
                    _service.work = false;
                    return new MethodResult<string>(null, (int)statoRichiesta.ReturnCodice, statoRichiesta.ReturnCodice.ToString());
                }
            }

            //Richiesta verifica stato utente/dispositivo
            URLLink = statoRichiesta.URLLink;
            // The company server comes from the licence reply. URLLink is set before the login
            // check, so it keeps that address even if the check fails.
            string hostFinale = statoRichiesta.URLLink + "Service/web/";

            // The login check runs with the credentials passed in, not with the user given to the
            // constructor. Its client keeps default retry and timeout settings.
            Utente u = new Utente()
            {
                CodiceInstallazione = codiceInstallazione,
                Codice = username,
                Password = password
            };
            MyMBWebClient serviceMymb = new MyMBWebClient(hostFinale, u);

            StatoLogin stato = null;
            using (MethodResult<StatoLogin> resultmb = await serviceMymb.GetSituazioneLoginByIstanzaJS(idDispositivo))
            {
                if (resultmb.cstat != 0)
                {
                    serviceMymb.work = false;
                    return new MethodResult<string>(null, resultmb.cstat, resultmb.rmess);
                }
                stato = resultmb.result;
                // As with the licence, a successful call with a non-Ok code is returned as that
                // code and its name.
                if (stato.ReturnCodice != Entity.StatoRichiesta.Ok)
                {
                    serviceMymb.work = false;
                    return new MethodResult<string>(null, (int)stato.ReturnCodice, stato.ReturnCodice.ToString());
                }
            }

            serviceMymb.work = false;
            // The default company code from the login state is the result of a passed check.
            return new MethodResult<string>(stato.CodiceSocietarioDefault, 0, null);
        }
    }
}

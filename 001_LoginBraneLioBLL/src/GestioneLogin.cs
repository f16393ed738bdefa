/*
 * Reads and writes device-level settings (user code, password, defaults, flags and timestamps)
 * through the UtilityDAL of the given IAmbiente, with no cache in between. Each named getter and
 * setter delegates to one of three typed pairs (alphanumeric, numeric, date). Each pair builds or
 * reads a ParametroConfig and uses only the value field that matches its type. A setting's getter
 * and setter must use the same id string, or the value written is never read back.
 * IsSincronizzazioneNecessaria combines the stored last server contact with the day limit from
 * ParametriDAL to decide whether a sync is required.
 */
using System;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public class GestioneLogin
    {
        #region -- Gestione Paramentri Persistenti deal Dispositivo

        /// <summary>
        /// Writes the code and the password as two separate parameter writes, so if the password
        /// write throws, the new user code is already stored.
        /// </summary>
        public static void SetUtenteEPassword(IAmbiente Ambiente, string Codice,string Password)
        {
            SetUtente(Ambiente, Codice);
            SetPassword(Ambiente, Password);
        }

        public static void SetUtente(IAmbiente Ambiente, string Codice)
        {
            SetParametroAlfaNumericoDiretto(Ambiente, "UTENTE", Codice, "CODICE UTENTE");
        }

        public static void SetPassword(IAmbiente Ambiente, string Password)
        {
            SetParametroAlfaNumericoDiretto(Ambiente, "PASSWORD", Password, "PASSWORD");
        }

        public static string GetUtente(IAmbiente Ambiente)
        {
            return GetParametroAlfaNumericoDiretto(Ambiente, "UTENTE");
        }

        public static string GetPassword(IAmbiente Ambiente)
        {
            return GetParametroAlfaNumericoDiretto(Ambiente, "PASSWORD");
        }

        public static string GetURLFirstTime(IAmbiente Ambiente)
        {
            return GetParametroAlfaNumericoDiretto(Ambiente, "URL_FIRST_TIME");
        }

        public static string GetURLFtpSupporto(IAmbiente Ambiente)
        {
            return GetParametroAlfaNumericoDiretto(Ambiente, "URL_FTP_SUPPORTO");
        }

        public static string GetCodiceInstallazioneDefaultFirstTime(IAmbiente Ambiente)
        {
            return GetParametroAlfaNumericoDiretto(Ambiente, "CODICE_INSTALLAZIONE_DEFAULT");
        }

        public static string GetSocietaDefault(IAmbiente Ambiente)
        {
            return GetParametroAlfaNumericoDiretto(Ambiente, "SOCIETA_DEFAULT");
        }

        public static void SetSocietaDefault(IAmbiente Ambiente, string CodiceSocieta)
        {
            SetParametroAlfaNumericoDiretto(Ambiente, "SOCIETA_DEFAULT", CodiceSocieta, "SOCIETA DI DEFAULT");
        }

        /// <summary>
        /// Only the exact, case-sensitive value "S" counts as true; "N", any other text, an empty
        /// value or a missing parameter all return false.
        /// </summary>
        public static Boolean GetRicordaPassword(IAmbiente Ambiente)
        {
            string valore = GetParametroAlfaNumericoDiretto(Ambiente, "RICORDA_PASSWORD");
            if (String.IsNullOrEmpty(valore))
            {
                return false;
            }

            return valore.Equals("S");
        }

        public static void SetRicordaPassword(IAmbiente Ambiente, Boolean IsRicordaPassword)
        {
            // Stores "S" or "N", the pair that GetRicordaPassword reads back.
            SetParametroAlfaNumericoDiretto(Ambiente, "RICORDA_PASSWORD", IsRicordaPassword ? "S" : "N", "RICORDA PASSWORD");
        }

        public static string GetPuntoVenditaImpostato(IAmbiente Ambiente)
        {
            return GetParametroAlfaNumericoDiretto(Ambiente, "PUNTO_VENDITA_LOGIN");
        }

        public static void SetPuntoVenditaImpostato(IAmbiente Ambiente, string PuntoVenditaImpostato)
        {
            // The description string records how the value is read: a specific sales point, the
            // word TUTTO for all of them, or empty when never set.
            SetParametroAlfaNumericoDiretto(Ambiente, "PUNTO_VENDITA_LOGIN", PuntoVenditaImpostato, "PV IMPOSTATO; TUTTO: TUTTI I PV; STRINGA VUOTA: MAI IMPOSTATO");
        }

        public static DateTime? GetUltimoContattoConServer(IAmbiente Ambiente)
        {
            return GetParametroDataDiretto(Ambiente, "ULTIMO_CONTATTO");
        }

        public static void SetUltimoContattoConServer(IAmbiente Ambiente, DateTime? Valore)
        {
            SetParametroDataDiretto(Ambiente, "ULTIMO_CONTATTO", Valore, "Data Ora Ultimo contatto con Server");
        }

        /// <summary>
        /// A missing date becomes DateTime.MinValue, so callers comparing it with the current time
        /// see it as far in the past rather than having to handle null.
        /// </summary>
        public static DateTime GetDataUltimaAttivita(IAmbiente Ambiente)
        {
            DateTime? Valore = GetParametroDataDiretto(Ambiente, "ULTIMA_ATTIVITA");
            if (Valore == null)
            {
                return DateTime.MinValue;
            }

            return (DateTime)Valore;
        }

        public static void SetDataUltimaAttivita(IAmbiente Ambiente, DateTime? Valore)
        {
            SetParametroDataDiretto(Ambiente, "ULTIMA_ATTIVITA", Valore, "Data Ora Ultima attivita branelio");
        }

        public static DateTime GetDataUltimaRichiestaSituazioneLogin(IAmbiente Ambiente)
        {
            DateTime? Valore = GetParametroDataDiretto(Ambiente, "ULTIMA_SIT_LOGIN");
            if (Valore == null)
            {
                return DateTime.MinValue;
            }

            return (DateTime)Valore;
        }

        public static void SetDataUltimaRichiestaSituazioneLogin(IAmbiente Ambiente, DateTime? Valore)
        {
            SetParametroDataDiretto(Ambiente, "ULTIMA_SIT_LOGIN", Valore, "Data Ora Ultima rich. SituazioneLogin Al Server");
        }



        #endregion

        #region -- Gestione Parametri Dispositivo Diretti (No Cache) --
        /// <summary>
        /// Recupera direttamente il parametro passato in input, senza passare da una cache.
        /// </summary>
        /// <param name="Ambiente">Ambiente da cui ottenere l'accesso ai dati</param>
        /// <param name="idParametro">Identificativo del parametro</param>
        /// <returns>Valore alfanumerico del parametro, stringa vuota se non presente</returns>
        public static string GetParametroAlfaNumericoDiretto(IAmbiente Ambiente, string idParametro)
        {
            // Starts as empty so a missing parameter returns an empty string; a stored record
            // whose tvalo is null still returns null.
            string valore = String.Empty;
            var utility = Ambiente.UtilityDAL;
            ParametroConfig par = utility.GetParametroDiretto(idParametro);
            if (par != null)
            {
                valore = par.tvalo;
            }

            return valore;
        }

        public static Decimal? GetParametroNumericoDiretto(IAmbiente Ambiente, string idParametro)
        {
            // Null means either that the parameter is missing or that its numeric field is empty;
            // callers cannot tell which.
            Decimal? valore = null;
            var utility = Ambiente.UtilityDAL;
            ParametroConfig par = utility.GetParametroDiretto(idParametro);
            if (par != null)
            {
                valore = par.qvalo;
            }

            return valore;
        }

        public static DateTime? GetParametroDataDiretto(IAmbiente Ambiente, string idParametro)
        {
            // As with the numeric getter, null covers both a missing parameter and an empty date
            // field.
            DateTime? valore = null;
            var utility = Ambiente.UtilityDAL;
            ParametroConfig par = utility.GetParametroDiretto(idParametro);
            if (par != null)
            {
                valore = par.dvalo;
            }

            return valore;
        }

        public static void SetParametroAlfaNumericoDiretto(IAmbiente Ambiente, string IdParametro, string Valore, string DescrizioneParametro)
        {
            // Only the alphanumeric value field is set, and btipo_dpara "A" marks the type; the
            // numeric and date fields keep their ParametroConfig defaults.
            ParametroConfig par = new ParametroConfig();
            par.idParametro = IdParametro;
            par.tpara = DescrizioneParametro;
            par.btipo_dpara = "A";
            par.tvalo = Valore;

            Ambiente.UtilityDAL.SetParametroDiretto(par);
        }

        public static void SetParametroNumericoDiretto(IAmbiente Ambiente, string IdParametro, Decimal? Valore, string DescrizioneParametro)
        {
            ParametroConfig par = new ParametroConfig();
            par.idParametro = IdParametro;
            par.tpara = DescrizioneParametro;
            // "N" marks a numeric parameter whose value is carried in qvalo.
            par.btipo_dpara = "N";
            par.qvalo = Valore;

            Ambiente.UtilityDAL.SetParametroDiretto(par);
        }

        public static void SetParametroDataDiretto(IAmbiente Ambiente, string IdParametro, DateTime? Valore, string DescrizioneParametro)
        {
            ParametroConfig par = new ParametroConfig();
            par.idParametro = IdParametro;
            par.tpara = DescrizioneParametro;
            // "D" marks a date parameter whose value is carried in dvalo; a null Valore is passed
            // through as is.
            par.btipo_dpara = "D";
            par.dvalo = Valore;

            Ambiente.UtilityDAL.SetParametroDiretto(par);
        }

        #endregion
        /// <summary>
        /// Returns true when the device has gone too long without contacting the server. A limit of
        /// zero or less turns the check off and always gives false. If no contact was ever
        /// recorded, the result is true. For example, with a limit of 3 and a last contact on the
        /// 10th at 18:00, the deadline is the 13th. The result is false through the 13th and true
        /// from the 14th.
        /// </summary>
        public static Boolean IsSincronizzazioneNecessaria(IAmbiente Ambiente)
        {
            Boolean IsNecessaria = false;
            Int32 giorniMassimiSenzaSincronizzazioneBlocco = Ambiente.ParametriDAL.GiorniMassimiSenzaSincronizzazioneBlocco;
            if (giorniMassimiSenzaSincronizzazioneBlocco > 0)
            {
                DateTime? UltimoContattoConServer = GetUltimoContattoConServer(Ambiente);
                if (UltimoContattoConServer == null)
                {
                    IsNecessaria = true;
                }
                else
                { 
                    DateTime UlitmoContatto = (DateTime)UltimoContattoConServer;
                    DateTime LimiteDeadLine = UlitmoContatto.AddDays(giorniMassimiSenzaSincronizzazioneBlocco);
                    // Only calendar dates are compared, so the time of day of the last contact
                    // doesn't move the deadline.
                    if (LimiteDeadLine.Date < DateTime.Today)
                    { 
                        IsNecessaria = true;
                    }
                }
            }

            return IsNecessaria;
        }
    }
}

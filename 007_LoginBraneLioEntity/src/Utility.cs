using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Login.BraneLio.Entity
{
    /// <summary>
    /// Static helpers shared by client and server. Dates are exchanged as text in the fixed format
    /// dd/MM/yyyy HH:mm:ss with the invariant culture.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Formato data/ora per lo scambio col web service
        /// </summary>
        private const string STANDARD_STRING_FORMAT_DATETIME_EXCHANGE = "dd/MM/yyyy HH:mm:ss";
        /// <summary>
        /// Metodo generico che mi verifica se il parametro che gli passo è un codice valorizzato oppure non lo è;
        /// NON LO E' nel caso in cui mi passi una stringa vuota, null, o un "0". 
        /// </summary>
        /// <param name="pcodice">Il parametro da controllare per esclusione stringa vuota, null, o "0". </param>
        /// <returns></returns>
        public static bool IsCodiceValorizzato(string pcodice)
        {
            // Null, empty and exactly "0" count as not set. "00" or " 0" count as set.
            return (string.IsNullOrEmpty(pcodice) || pcodice == "0" ? false : true);
        }
        /// <summary>
        /// Metodo generico che mi verifica se una stringa ne contiene una seconda, eventualmente depurando le bastardate.
        /// Per esempio se mi arriva da un ambiente offshore attraverso scanner il carattere "-" in posizione soprannumeraria
        /// invece del normale "-" allora il controllo non torna
        /// </summary>
        /// <param name="StringaDiPartenza">Stringa all'interno della quale cercare</param>
        /// <param name="StringaDaCercare">Stringa da cercare</param>
        /// <param name="rex">Espressione regolare di rimpiazzo di caratteri</param>
        /// <returns></returns>
        public static bool IsStringRegEx(string StringaDiPartenza, string StringaDaCercare, Regex rex)
        {
            // Both texts are cleaned by the regex and upper-cased before the check. A null rex or
            // a null searched string throws.
            return !string.IsNullOrEmpty(StringaDiPartenza) && rex.Replace(StringaDiPartenza, "").ToUpper().Contains(rex.Replace(StringaDaCercare, "").ToUpper());
        }
        /// <summary>
        ///  Torna un DateTime data la corrispondente stringa
        /// </summary>
        /// <param name="dateTimeString">Stringa data/ora</param>
        /// <returns></returns>
        public static DateTime GetDateTimeFromDateTimeString(string dateTimeString)
        {
            DateTime dateTime;

            try
            {
                // ParseExact needs the exact pattern: "05/03/2024 09:07:00" parses, but "5/3/2024
                // 9:07" does not.
                dateTime = DateTime.ParseExact(dateTimeString, STANDARD_STRING_FORMAT_DATETIME_EXCHANGE, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Any parse failure, including null input, gives DateTime.MinValue instead of an
                // exception, so callers must treat MinValue as "no date".
                dateTime = DateTime.MinValue;
            }

            return dateTime;
        }
        /// <summary>
        ///  Torna una stringa data/ora da un DateTime
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <returns></returns>
        public static string GetDateTimeStringFromDateTime(DateTime dateTime)
        {
            string dateTimeStr;

            try
            {
                dateTimeStr = dateTime.ToString(STANDARD_STRING_FORMAT_DATETIME_EXCHANGE, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // This fallback uses the current culture's default format, not the exchange
                // format.
                dateTimeStr = DateTime.MinValue.ToString();
            }

            return dateTimeStr;
        }
        /// <summary>
        ///  Torna una stringa data/ora da un DateTime Nullable
        /// </summary>
        /// <param name="dateTime">DateTime?</param>
        /// <returns></returns>
        public static string GetDateTimeStringFromDateTime(DateTime? dateTime, bool isStringEmptyIfNull = false)
        {
            string dateTimeStr = string.Empty;

            try
            {
                // By default a null date is sent as MinValue in the exchange format, "01/01/0001
                // 00:00:00". Pass isStringEmptyIfNull to get "" instead.
                if(dateTime==null)
                {
                    if(!isStringEmptyIfNull)
                        dateTimeStr = DateTime.MinValue.ToString(STANDARD_STRING_FORMAT_DATETIME_EXCHANGE, CultureInfo.InvariantCulture);
                    else
                        dateTimeStr = string.Empty;
                }
                else
                   dateTimeStr = dateTime.Value.ToString(STANDARD_STRING_FORMAT_DATETIME_EXCHANGE, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                dateTimeStr = DateTime.MinValue.ToString(STANDARD_STRING_FORMAT_DATETIME_EXCHANGE, CultureInfo.InvariantCulture);
            }

            return dateTimeStr;
        }
        /// <summary>
        ///  Torna un DateTime data la corrispondente stringa
        /// </summary>
        /// <param name="dateTime">Stringa data/ora</param>
        /// <returns>DateTime se la stringa passata non è vuota altrimenti null</returns>
        public static DateTime? SetDateTimeFromDateTimeString(string dateTime)
        {
            // Unlike GetDateTimeFromDateTimeString, a non-blank string in the wrong format throws
            // FormatException here instead of falling back to MinValue.
            return (string.IsNullOrWhiteSpace(dateTime) ? (DateTime?)null : DateTime.ParseExact(dateTime, STANDARD_STRING_FORMAT_DATETIME_EXCHANGE, CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Metodo generico che mi verifica se una stringa ne contiene una seconda, eventualmente depurando le bastardate.
        /// Per esempio se mi arriva da un ambiente offshore attraverso scanner il carattere "-" in posizione soprannumeraria
        /// invece del normale "-" allora il controllo non torna
        /// </summary>
        /// <param name="StringaDiPartenza">Stringa all'interno della quale cercare</param>
        /// <param name="StringaDaCercare">Stringa da cercare</param>
        /// <param name="rex">Espressione regolare di rimpiazzo di caratteri</param>
        /// <returns></returns>
        public static bool IsStringRegEx(string StringaDiPartenza, string StringaDaCercare, Regex rex, ParametroRicercaStringa ps)
        {
            // Same test as the three-argument overload, but it also returns false when ps is null.
            // ps is not used beyond that check.
            return ps!=null && !string.IsNullOrEmpty(StringaDiPartenza) && rex.Replace(StringaDiPartenza, "").ToUpper().Contains(rex.Replace(StringaDaCercare, "").ToUpper());
        }
        /// <summary>
        /// Metodo generico che torna una sottostringa.
        /// </summary>
        /// <param name="stringaDiPartenza">Stringa all'interno della quale estrarre la sottostringa</param>
        /// <param name="nrChar">Numero di caratteri da estrarre</param>
        /// <returns>La sottostringa</returns>
        public static string GetSubstring(string stringaDiPartenza, int nrChar)
        {             
            // Null and empty come back unchanged. A negative nrChar on a non-empty string makes
            // Substring throw.
            return (string.IsNullOrEmpty(stringaDiPartenza)) ? stringaDiPartenza
                : (stringaDiPartenza.Length <= nrChar) ? stringaDiPartenza 
                : stringaDiPartenza.Substring(0, nrChar);
        }

        public const string RICERCA_ARTICOLO_NORMALE = "RicercaArticoloNormale";
        public const string RICERCA_ARTICOLO_COMPLETA_INSERIMENTO_RAPIDO = "RicercaArticoloCompletaInserimentoRapido";
        public const string RICERCA_ARTICOLO_IN_MODALITA_ELENCO_TOUCH = "RicercaArticoloInModalitaElencoTouch";
        public const string RICERCA_ARTICOLO_IN_MODALITA_LISTA_TAGLIE = "RicercaArticoloInModalitaListaTaglie";
        public const string RICERCA_ARTICOLO_IN_MODALITA_MULTITAGLIA = "RicercaArticoloInModalitaMultitaglia";
        public const string RICERCA_ARTICOLO_IN_MODALITA_MULTITAGLIE = "RicercaArticoloInModalitaMultitaglie";
        public const string RICERCA_ARTICOLO_IN_MODALITA_TAGLIA_COLORE = "RicercaArticoloInModalitaTagliaColore";
        public const string RICERCA_ARTICOLO_IN_MODALITA_PLANOGRAMMA = "RicercaArticoloInModalitaPlanogramma";
        public const string RICERCA_ARTICOLO_IN_MODALITA_CLASSE_TAGLIE_ON_TOUCH = "RicercaArticoloInModalitaClasseTaglieOnTouch";
        public const string RICERCA_ARTICOLO_ACCESSORIO_MULTI_TAGLIE = "RicercaArticoloAccessorioMultiTaglie";
        public const string RICERCA_ARTICOLO_ALTERNATIVO_MULTI_TAGLIE = "RicercaArticoloAlternativoMultiTaglie";
        public const string RICERCA_ARTICOLO_CORRELATO_IN_MULTI_TAGLIE = "RicercaArticoloCorrelatoInMultiTaglie";
        public const string RICERCA_ARTICOLO_ARTICOLI_PROMO = "RicercaArticoloArticoliPromo";
        public const string MESSAGE_CENTER_MODIFICA_DETTAGLI_RIGA_ORDINE = "ModificaDettagliRigaOrdine";
        public const string MESSAGE_CENTER_MODIFICA_DETTAGLI_RIGA_ORDINE_CARRELLO = "ModificaDettagliRigaOrdineCarrello";
        public const string MESSAGE_CENTER_UPDATE_TOTALI_DOCUMENTO = "UpdateTotaliDocumento";
        public const string MESSAGE_CENTER_PERCENTUALE_SCONTO_GLOBALE = "PercentualeScontoGlobale";
        public const string CODICE_CAUSALE_RIGA_ORIGINE_SCENDITA_CAMBIACLIENTE = "SCENDITA_CAMBIACLIENTE";
        public const string ID_COMPORTAMENTO_PROMO_TESTA = "PromoTesta";
        public const string ID_COMPORTAMENTO_PROMO_DEFAULT = "PromoDefault";

        public enum CassaPanels
        {
            RicercaTagliaColore
        }
    }
}

/*
 * Reads and writes application settings kept in SQLite: per-user profile parameters, GUI field and
 * style definitions, translated labels, function licences, companies, languages, sync and
 * notice-board logs, counters, a key/value cache table and configuration rows. Each public
 * GetProfiloUtente* lookup first asks a ParametriDictionary obtained from GetParametri. On a miss
 * it calls the private overload of the same name, which runs one query for an exact function,
 * role, user and row. If that finds nothing, it retries with the role set to "0", then with the
 * user set to "0", then with both, and stores the outcome back in the dictionary. Those
 * dictionaries live as long as the instance, so a value held there is answered without a query.
 * Every command except those in GetLabelsDiBase gets its connection from
 * SQLiteSingleConnection.GetConnection with the environment's connection string, and most queries
 * are scoped to the current user's company code.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Entity.DictionaryParametri;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class UtilityDAL : IUtilityDAL
    {
        /// <summary>
        /// Stores the environment that every method uses for its connection string and for the
        /// current user's company code; GetElencoArchiviMancanti also takes its base directory from
        /// it. No database access happens here, so an unusable connection string only shows up at
        /// the first query.
        /// </summary>
        public UtilityDAL(IAmbiente ambiente)
        {
            this.Ambiente = ambiente;
            // The per-instance parameter cache. Every GetProfiloUtente* overload checks the one of
            // its function, role and user before querying and writes into it afterwards, so one
            // cached result per parameter type and row of each of them is reused for the whole
            // life of this object.
            _parametriDictionary = new ParametriDictionary();
        }

        /// <summary>
        /// The parameter cache of one function, role and user; an empty role or user is "0", as in
        /// the lookups.
        /// </summary>
        private ParametriDictionary GetParametri(int CodiceFunzione, string CodiceRuolo, string CodiceUtente)
        {
            // Joins function, role and user with "|", mapping a null or empty role or user to "0".
            // Example: function 12, role null, user "U1" gives "12|0|U1", the same key as role "0"
            // given explicitly. The public lookups can therefore call this before and after
            // normalising their arguments and still reach one dictionary.
            string chiave = CodiceFunzione + "|" + (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo) + "|" + (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);
            ParametriDictionary parametri;
            // A missing key gets a fresh, empty ParametriDictionary that is registered at once, so
            // the SetValore the caller later runs on the returned object is there for the next
            // lookup of the same profile.
            if (!_parametriXProfilo.TryGetValue(chiave, out parametri))
            {
                parametri = new ParametriDictionary();
                _parametriXProfilo.Add(chiave, parametri);
            }
            return parametri;
        }


        #region Private Var's

        /// <summary>
        /// Environment passed to the constructor; it supplies the SQLite connection string,
        /// UtenteCorrente.CodiceSocietario used to scope most queries, and baseDirectory.
        /// </summary>
        private IAmbiente Ambiente;
        /// <summary>
        /// Instance-wide parameter store not tied to any profile; among these methods only
        /// GetCodiceInstallazione reads and writes it, always under row 0.
        /// </summary>
        private readonly ParametriDictionary _parametriDictionary;
        /// <summary>
        /// One ParametriDictionary per key built by GetParametri, created lazily the first time a
        /// function, role and user combination is looked up on this instance.
        /// </summary>
        private readonly Dictionary<string, ParametriDictionary> _parametriXProfilo = new Dictionary<string, ParametriDictionary>();
        private object thisLock = new object();
        #endregion

        public long pTempoIndice { get; set; }

        #region Public Interface Methods

        public string SchemaName
        {
            get
            {
                var scsb = new SqliteConnectionStringBuilder(this.Ambiente.SQLServerConnectionString);
                return "";
            }
        }

        /// <summary>
        /// Uses the local clock of the machine, not the database, and drops the time part, so every
        /// call on the same day returns the same midnight value.
        /// </summary>
        public DateTime GetToday()
        {
            return System.DateTime.Now.Date;
        }

        /// <summary>
        /// Proposes the next processing number as one more than the highest OELEN in A_MYTESDOC. It
        /// only reads: nothing is written or reserved, so two calls made before a row carrying the
        /// new number is stored return the same value.
        /// </summary>
        public int GetIdElaborazione()
        {
            int id = 0;
            // IFNULL turns the NULL that MAX yields on an empty table into 0, so an empty table
            // leads to a result of 1.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"SELECT
                                             IFNULL(MAX(TEM.OELEN),0) AS ID
                                         FROM
                                             A_MYTESDOC  TEM", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                object obj = SupportDAL.GetSQLiteExecuteScalar(cmd);
                if (obj != null)
                {
                    // The scalar is converted through its string form; a stored maximum of 41
                    // becomes 41 and the method returns 42. Text that is not an integer would make
                    // Convert.ToInt32 throw a FormatException.
                    id = Convert.ToInt32(obj.ToString());
                }
                else
                {
                    id = 0;
                }
            }
            return id + 1;
        }

        /// <summary>
        /// Restituisce lo Stato di Testata da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtenteStatoTestata(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga)
        {
            // Resolution order is the per-profile cache, then MYPUSTTD for the exact role and
            // user, then the two half-generic pairs, then the fully generic pair; the first level
            // that returns a row decides the value.
            string val;
            // A cached entry for this function, role, user, parameter type and row short-circuits
            // the whole user/role fallback below.
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.StatoTestata, NrRiga, out val);
            // Because a hit returns here, a change made to MYPUSTTD after the value was cached is
            // not seen by this instance for the same function, role, user and row.
            if (trovato)
                return val;

            // Normalisation comes after the cache check because GetParametri already maps empty
            // codes to "0" itself. The queries compare CRULE and CUSER for equality, so a generic
            // entry only matches when its column actually holds "0".
            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // First attempt uses the exact role and user. The private overload resets IsTrovato to
            // false on entry and sets it only when a row comes back, so the flag always reflects
            // the latest query.
            val = GetProfiloUtenteStatoTestata(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato);
            if (!IsTrovato)
            {
                // When both codes are already "0", the first query was already the generic one, so
                // no further query runs and an unfound value stays the empty string returned by
                // the private method.
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    // Second attempt keeps the user and drops the role, so a setting stored for
                    // the user alone takes precedence over one stored for the role.
                    val = GetProfiloUtenteStatoTestata(CodiceFunzione, "0", CodiceUtente, NrRiga, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        // Third attempt keeps the role and drops the user. Example: role "R1" and
                        // user "U1", with a row only for ("R1","0"), resolves here after the
                        // queries for ("R1","U1") and ("0","U1") come back empty.
                        val = GetProfiloUtenteStatoTestata(CodiceFunzione, CodiceRuolo, "0", NrRiga, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            // Last attempt is the generic entry for the function and row; if it is
                            // missing too, val is the empty string and IsTrovato stays false.
                            val = GetProfiloUtenteStatoTestata(CodiceFunzione, "0", "0", NrRiga, ref IsTrovato);
                        }
                    }
                }
            }
            // Stores the value together with the found flag under the normalised codes, which
            // produce the same key as the raw ones. What ParametriDictionary does with a not-found
            // entry decides whether the next call queries the database again.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.StatoTestata, NrRiga, val, IsTrovato);
            return val;
        }

        /// <summary>
        /// Restituisce i tipi riga da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtenteTipiRiga(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga)
        {
            string val;
            // Same cache-then-fallback pattern as the header status, keyed by the function, role,
            // user, TipoRiga and the row number.
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.TipoRiga, NrRiga, out val);
            // A hit skips every MYPUTPRD query below and returns the row type stored earlier for
            // this profile and row.
            if (trovato)
                return val;

            // Null or empty codes become "0" so that they match generic rows and so that the test
            // that guards the fallbacks can recognise the fully generic case.
            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // Exact role and user first; the private overload returns the CTIPO_DRIGD of the first
            // matching row as text, or the empty string.
            val = GetProfiloUtenteTipiRiga(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato);
            if (!IsTrovato)
            {
                // The fallbacks only run when at least one code is specific. With role "0" and
                // user "U1", the queries run for ("0","U1") twice and then ("0","0") twice,
                // because each fallback writes "0" into a code that already holds it.
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    val = GetProfiloUtenteTipiRiga(CodiceFunzione, "0", CodiceUtente, NrRiga, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        val = GetProfiloUtenteTipiRiga(CodiceFunzione, CodiceRuolo, "0", NrRiga, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            val = GetProfiloUtenteTipiRiga(CodiceFunzione, "0", "0", NrRiga, ref IsTrovato);
                        }
                    }
                }
            }
            // Caches under TipoParametro.TipoRiga plus the row number, so different rows of the
            // same profile are kept apart in the dictionary.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.TipoRiga, NrRiga, val, IsTrovato);
            return val;
        }

        /// <summary>
        /// Restituisce il valore alfanumerico da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtenteAlfanumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga)
        {
            // Overload without the default note: it passes a throwaway variable to the full
            // overload and returns only the alphanumeric value, so both overloads share the same
            // cache entry.
            string tnotaLocal = string.Empty;
            return (GetProfiloUtenteAlfanumerico(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref tnotaLocal));
        }

        /// <summary>
        /// Restituisce il valore alfanumerico da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtenteAlfanumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref string tnota_defa)
        {
            string val = null;
            // On a hit the cache also fills tnota_defa through its second out parameter, so
            // callers get the note without any query.
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.Alfanumerico, NrRiga, out val, out tnota_defa);
            if (trovato)
                return val;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            // The note is cleared before querying, and each private query clears it again and
            // fills it only from the row it finds. The returned note therefore belongs to the same
            // level as the value, or is empty when no level matched.
            tnota_defa = string.Empty;
            bool IsTrovato = false;
            // Exact role and user against MYPUALFA; CALFA becomes the value and TNOTA_DDEFA the
            // note.
            val = GetProfiloUtenteAlfanumerico(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato, ref tnota_defa);
            if (!IsTrovato)
            {
                // Skipped when both codes are "0", because the first query already looked up the
                // generic entry.
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    // User-only entry, checked before the role-only one so that the user's own
                    // setting wins.
                    val = GetProfiloUtenteAlfanumerico(CodiceFunzione, "0", CodiceUtente, NrRiga, ref IsTrovato, ref tnota_defa);
                    if (!IsTrovato)
                    {
                        val = GetProfiloUtenteAlfanumerico(CodiceFunzione, CodiceRuolo, "0", NrRiga, ref IsTrovato, ref tnota_defa);
                        if (!IsTrovato)
                        {
                            // Generic entry for the function and row; if it is also absent the
                            // value and the note are both empty strings.
                            val = GetProfiloUtenteAlfanumerico(CodiceFunzione, "0", "0", NrRiga, ref IsTrovato, ref tnota_defa);
                        }
                    }
                }
            }
            // Value and note are stored together, so a later hit returns the note of the level
            // that supplied the value.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.Alfanumerico, NrRiga, val, IsTrovato, tnota_defa);
            return val;
        }

        /// <summary>
        /// Restituisce lo stato articolo da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtenteStatoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga)
        {
            // Convenience overload that discards the default note and shares the cache entry with
            // the full overload below.
            string tnotaLocal = string.Empty;
            return (GetProfiloUtenteStatoArticolo(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref tnotaLocal));
        }

        /// <summary>
        /// Restituisce lo stato articolo da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtenteStatoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref string tnota_defa)
        {
            string val = null;
            // On a hit both the stored status and its note come from the dictionary through the
            // two out parameters.
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.StatoArticolo, NrRiga, out val, out tnota_defa);
            if (trovato)
                return val;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            // Cleared here so that a caller's previous content of tnota_defa cannot survive a
            // lookup that finds nothing.
            tnota_defa = string.Empty;
            bool IsTrovato = false;
            // Queries MYPUSTAR for the exact pair; CSTAT_DARTI and TNOTA_DDEFA are read through
            // SQLUtility.GetString.
            val = GetProfiloUtenteStatoArticolo(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato, ref tnota_defa);
            if (!IsTrovato)
            {
                // The fallback chain follows the same order as the other profile lookups: user
                // only, role only, then fully generic.
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    val = GetProfiloUtenteStatoArticolo(CodiceFunzione, "0", CodiceUtente, NrRiga, ref IsTrovato, ref tnota_defa);
                    if (!IsTrovato)
                    {
                        val = GetProfiloUtenteStatoArticolo(CodiceFunzione, CodiceRuolo, "0", NrRiga, ref IsTrovato, ref tnota_defa);
                        if (!IsTrovato)
                        {
                            val = GetProfiloUtenteStatoArticolo(CodiceFunzione, "0", "0", NrRiga, ref IsTrovato, ref tnota_defa);
                        }
                    }
                }
            }

            // Stores status and note under TipoParametro.StatoArticolo and the row number for
            // later calls on this instance.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.StatoArticolo, NrRiga, val, IsTrovato, tnota_defa);
            return val;
        }

        /// <summary>
        /// Restituisce il valore numerico da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public int GetProfiloUtenteNumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga)
        {
            // Returns 0 when no level has a row, the same value a stored zero gives; this overload
            // exposes no found flag, so callers cannot tell the two apart.
            int val;
            // A hit returns the cached integer directly, without touching MYPUINTE.
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.Numerico, NrRiga, out val);
            if (trovato)
                return val;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // Exact pair first; the private overload converts CINTE with Convert.ToInt32.
            val = GetProfiloUtenteNumerico(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato);
            if (!IsTrovato)
            {
                // The generic-only case skips the three retries, because the first query already
                // used role "0" and user "0".
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    val = GetProfiloUtenteNumerico(CodiceFunzione, "0", CodiceUtente, NrRiga, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        val = GetProfiloUtenteNumerico(CodiceFunzione, CodiceRuolo, "0", NrRiga, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            val = GetProfiloUtenteNumerico(CodiceFunzione, "0", "0", NrRiga, ref IsTrovato);
                        }
                    }
                }
            }

            // Caches the integer and the flag under TipoParametro.Numerico and the row number.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.Numerico, NrRiga, val, IsTrovato);
            return val;
        }

        /// <summary>
        /// Restituisce la stampante da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtentePrinter(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga)
        {
            // Printer name resolved through the same cache and role/user fallback as the other
            // profile values.
            string val;
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.Printer, NrRiga, out val);
            if (trovato)
                return val;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // Reads TPRNT from MYPUPRNT for the exact role and user; an unfound printer is the
            // empty string.
            val = GetProfiloUtentePrinter(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato);
            if (!IsTrovato)
            {
                // Only a specific role or user leads to the three retries; the generic-only case
                // has already been handled.
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    val = GetProfiloUtentePrinter(CodiceFunzione, "0", CodiceUtente, NrRiga, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        val = GetProfiloUtentePrinter(CodiceFunzione, CodiceRuolo, "0", NrRiga, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            val = GetProfiloUtentePrinter(CodiceFunzione, "0", "0", NrRiga, ref IsTrovato);
                        }
                    }
                }
            }

            // Cached under TipoParametro.Printer and the row number, separate from the range form
            // that reads several printers.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.Printer, NrRiga, val, IsTrovato);
            return val;
        }

        /// <summary>
        /// Restituisce il listino da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public Listino GetProfiloUtenteListino(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga)
        {
            // Resolves a single price list, made of a type and a code, for the profile and row.
            Listino listino;
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.Listino, NrRiga, out listino);
            if (trovato)
                return listino;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // The private overload always returns a Listino object, and when no row exists it is a
            // new, unfilled one.
            listino = GetProfiloUtenteListino(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato);
            if (!IsTrovato)
            {
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    // User-only level first among the fallbacks, then role-only, then generic.
                    listino = GetProfiloUtenteListino(CodiceFunzione, "0", CodiceUtente, NrRiga, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        listino = GetProfiloUtenteListino(CodiceFunzione, CodiceRuolo, "0", NrRiga, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            listino = GetProfiloUtenteListino(CodiceFunzione, "0", "0", NrRiga, ref IsTrovato);
                        }
                    }
                }
            }
            // Whatever listino the last query produced is cached; on the fallback path it is never
            // null, even when nothing was found.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.Listino, NrRiga, listino, IsTrovato);
            return listino;
        }

        /// <summary>
        /// Restituisce i listini da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public List<Listino> GetProfiloUtenteListino(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale)
        {
            // Range form: returns the price lists of rows NrRigaIniziale to NrRigaFinale
            // inclusive, ordered by row number.
            List<Listino> lstList;
            // The cache lookup takes the whole range, so a different start or end row is a
            // different request.
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.Listino, NrRigaIniziale, NrRigaFinale, out lstList);
            if (trovato)
                return lstList;


            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // The levels are not merged: if the exact pair has any row in the range, only its rows
            // are returned, even when the generic level covers more rows.
            lstList = GetProfiloUtenteListino(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRigaIniziale, NrRigaFinale, ref IsTrovato);
            if (!IsTrovato)
            {
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    lstList = GetProfiloUtenteListino(CodiceFunzione, "0", CodiceUtente, NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        lstList = GetProfiloUtenteListino(CodiceFunzione, CodiceRuolo, "0", NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            // Generic level; if it is empty too, the result is an empty list
                            // rather than null.
                            lstList = GetProfiloUtenteListino(CodiceFunzione, "0", "0", NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                        }
                    }
                }
            }
            // Stores the list together with its range and found flag in the profile's dictionary.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.Listino, NrRigaIniziale, NrRigaFinale, lstList, IsTrovato);
            return lstList;
        }

        /// <summary>
        /// Restituisce la causale documento da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtenteCausaleDocumento(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga)
        {
            // Document reason resolved through the same cache and fallback order; it reads
            // CCAUS_SDOCU from MYPUCADO.
            string val;
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.CausaleDocumento, NrRiga, out val);
            if (trovato)
                return val;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // Calls the public five-argument overload with the ref flag, which queries one exact
            // level only.
            val = GetProfiloUtenteCausaleDocumento(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato);
            if (!IsTrovato)
            {
                // Retries only when the role or the user is specific.
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    val = GetProfiloUtenteCausaleDocumento(CodiceFunzione, "0", CodiceUtente, NrRiga, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        val = GetProfiloUtenteCausaleDocumento(CodiceFunzione, CodiceRuolo, "0", NrRiga, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            val = GetProfiloUtenteCausaleDocumento(CodiceFunzione, "0", "0", NrRiga, ref IsTrovato);
                        }
                    }
                }
            }
            // Cached under TipoParametro.CausaleDocumento and the row number.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.CausaleDocumento, NrRiga, val, IsTrovato);
            return val;
        }

        /// <summary>
        /// Restituisce il codice installazione
        /// </summary>
        public string GetCodiceInstallazione()
        {
            string val;
            // Uses the instance-wide dictionary with row 0, because the installation code does not
            // depend on function, role or user.
            var trovato = _parametriDictionary.GetValore(TipoParametro.CodiceInstallazione, 0, out val);
            if (trovato)
                return val;

            bool IsTrovato = false;

            //Cerco il codice installazione nell'ambiente
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand("SELECT T.CINST FROM MYPARAMB T", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                // Only the first row of MYPARAMB is read; any further rows are ignored.
                if (dr.HasRows)
                {
                    dr.Read();
                    // Convert.ToString turns a NULL CINST into an empty string rather than null.
                    val = Convert.ToString(dr["CINST"]);
                }
                dr.Dispose();
            }

            _parametriDictionary.SetValore(TipoParametro.CodiceInstallazione, 0, val, IsTrovato);
            return val;
        }

        /// <summary>
        /// Restituisce il tipo articolo da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtenteTipoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga)
        {
            // Article type resolved through the same cache and fallback chain; it reads
            // CTIPO_DARTI from MYPUTPAR.
            string val;
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.TipoArticolo, NrRiga, out val);
            if (trovato)
                return val;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // Exact role and user first; an unfound type is the empty string.
            val = GetProfiloUtenteTipoArticolo(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato);
            if (!IsTrovato)
            {
                // Skips the retries when the first query already used the generic pair.
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    val = GetProfiloUtenteTipoArticolo(CodiceFunzione, "0", CodiceUtente, NrRiga, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        val = GetProfiloUtenteTipoArticolo(CodiceFunzione, CodiceRuolo, "0", NrRiga, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            val = GetProfiloUtenteTipoArticolo(CodiceFunzione, "0", "0", NrRiga, ref IsTrovato);
                        }
                    }
                }
            }
            // Cached under TipoParametro.TipoArticolo and the row number.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.TipoArticolo, NrRiga, val, IsTrovato);
            return val;
        }


        /// <summary>
        /// Restituisce la proprietà del campo specificato impostata eventualmente per la coppia ruolo-utente
        /// </summary>
        public FieldGUI GetProfiloUtenteFieldGUI(string IdGUI, string IdField, string CodiceRuolo, string CodiceUtente, ref bool IsTrovato)
        {
            // Returns null, with IsTrovato false, when MYPUFIXF has no row for this company, role,
            // user, form and field. There is no fallback to a generic role or user, and unlike the
            // list readers below the query does not filter on BATTI, so an inactive row is
            // returned as well.
            FieldGUI ret = null;
            IsTrovato = false;

            #region Lettura campo

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        PFU.*
                                    FROM
                                        MYPUFIXF PFU
                                    WHERE
                                        PFU.CSOCI = @csoci
                                    AND PFU.CRULE = @crule
                                    AND PFU.CUSER = @cuser                    
                                    AND PFU.CFORM = @cform
                                    AND PFU.CFIEL = @cfiel", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The company comes from the current user in the environment, not from the
                // arguments.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cform", IdGUI);
                SupportDAL.AddParameter(cmd, "cfiel", IdField);
                // The using statement has no braces, so its body is the following if statement;
                // the reader is disposed as soon as that if block ends.
                using (SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd))

                if (dr.HasRows)
                {
                    // Only the first matching row is mapped into the FieldGUI.
                    dr.Read();
                    ret = new FieldGUI();
                    ret.IdForm = IdGUI;
                    ret.IdField = IdField;
                    ret.Label = SQLUtility.GetValue_string("KLABE_DFIEL", dr);
                    ret.MaxLength = SQLUtility.GetValue_int("NCARA_DFIEL", dr);
                    ret.DefaultValue = SQLUtility.GetValue_string("TVALO_DDEFA", dr);
                    ret.IdRiga = SQLUtility.GetValue_int("NRIGA_DPOSI", dr);
                    ret.IdColonna = SQLUtility.GetValue_int("NCOLO_DPOSI", dr);
                    ret.Lunghezza = SQLUtility.GetValue_int("NLUNG", dr);
                    ret.AltezzaInRighe = SQLUtility.GetValue_int("NRIGH", dr);
                    ret.RiferimentoCampo = SQLUtility.GetValue_string("KRIFE_DFIEL", dr);
                    // BWRIT_OREAD is decoded with SQLUtility.GetBoolean and two false arguments,
                    // while the other flags go through GetValue_bool; the list reader below does
                    // the same.
                    ret.IsWritable = SQLUtility.GetBoolean(dr["BWRIT_OREAD"], false, false);
                    ret.IsObbligatorio = SQLUtility.GetValue_bool("BOBBL_DFIEL", dr);
                    ret.IsModificabile = SQLUtility.GetValue_bool("BMODI_INFOR", dr);
                    ret.IsAttivo = SQLUtility.GetValue_bool("BATTI", dr);
                    ret.HorizontalAlign = SQLUtility.GetValue_string("CALLI_DSTRI", dr);
                    ret.BackgroundColorHex = SQLUtility.GetValue_string("CCOLH_DBACK", dr);
                    ret.FontColorHex = SQLUtility.GetValue_string("CCOLH_DFONT", dr);
                    ret.FontSize = SQLUtility.GetValue_string("CDIME_DFONT", dr);
                    ret.IsBold = SQLUtility.GetValue_bool("BGRAS_DFONT", dr);
                    ret.IsCorsivo = SQLUtility.GetValue_bool("BCORS_DFONT", dr);
                    ret.IsNascosto = SQLUtility.GetValue_bool("BNASC_DFIEL", dr);
                    ret.IsNonUtilizzabile = SQLUtility.GetValue_bool("BNOUT_DFIEL", dr);
                    ret.Descrizione = SQLUtility.GetValue_string("TFIEL", dr);

                    // Any failure while converting CTIPO_DFIEL is swallowed and leaves Tipo at the
                    // value FieldGUI starts with, so one unknown type code does not stop the rest
                    // of the field from loading.
                    try
                    {
                        ret.Tipo = FieldGUI.GetTipoFromCodice(SQLUtility.GetValue_string("CTIPO_DFIEL", dr));
                    }
                    catch { }

                    // The flag is set only after every column has been mapped, so an exception
                    // while reading a column leaves it false.
                    IsTrovato = true;
                }
            }

            #endregion

            return ret;
        }

        public List<string> GetProfiloUtenteIdFieldsOfGUI(string IdGUI, string CodiceRuolo, string CodiceUtente)
        {
            // Returns only the codes of active fields (BATTI = 'S') for the exact role and user,
            // with no generic fallback. The query has no ORDER BY, so the order is whatever SQLite
            // produces.
            List<string> lstRet = new List<string>();

            #region Lettura campo

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        PFU.CFIEL
                                    FROM
                                        MYPUFIXF PFU
                                    WHERE
                                        PFU.CSOCI = @csoci
                                    AND PFU.CRULE = @crule
                                    AND PFU.CUSER = @cuser                    
                                    AND PFU.CFORM = @cform
                                    AND PFU.BATTI = 'S'", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cform", IdGUI);
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                // An empty list, never null, comes back when the form has no active field for that
                // pair.
                while (dr.Read())
                {
                    lstRet.Add(SQLUtility.GetValue_string("CFIEL", dr));
                }
            }

            #endregion

            return lstRet;
        }

        public List<FieldGUI> GetProfiloUtenteFieldsGUI(string IdGUI, string CodiceRuolo, string CodiceUtente)
        {
            // Full FieldGUI objects for every active field of the form for the exact role and
            // user; the order of the rows is not fixed by the query.
            List<FieldGUI> lstRet = new List<FieldGUI>();

            #region Lettura campo

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        PFU.*
                                    FROM
                                        MYPUFIXF PFU
                                    WHERE
                                        PFU.CSOCI = @csoci
                                    AND PFU.CRULE = @crule
                                    AND PFU.CUSER = @cuser                    
                                    AND PFU.CFORM = @cform
                                    AND PFU.BATTI = 'S'", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cform", IdGUI);
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                // One FieldGUI per row; IdForm is copied from the argument, while IdField comes
                // from CFIEL.
                while (dr.Read())
                {
                    var ret = new FieldGUI();
                    ret.IdForm = IdGUI;
                    ret.IdField = SQLUtility.GetValue_string("CFIEL", dr);
                    ret.Label = SQLUtility.GetValue_string("KLABE_DFIEL", dr);
                    ret.MaxLength = SQLUtility.GetValue_int("NCARA_DFIEL", dr);
                    ret.DefaultValue = SQLUtility.GetValue_string("TVALO_DDEFA", dr);
                    ret.IdRiga = SQLUtility.GetValue_int("NRIGA_DPOSI", dr);
                    ret.IdColonna = SQLUtility.GetValue_int("NCOLO_DPOSI", dr);
                    ret.Lunghezza = SQLUtility.GetValue_int("NLUNG", dr);
                    ret.AltezzaInRighe = SQLUtility.GetValue_int("NRIGH", dr);
                    ret.RiferimentoCampo = SQLUtility.GetValue_string("KRIFE_DFIEL", dr);
                    ret.IsWritable = SQLUtility.GetBoolean(dr["BWRIT_OREAD"], false, false);
                    ret.IsObbligatorio = SQLUtility.GetValue_bool("BOBBL_DFIEL", dr);
                    ret.IsModificabile = SQLUtility.GetValue_bool("BMODI_INFOR", dr);
                    ret.IsAttivo = SQLUtility.GetValue_bool("BATTI", dr);
                    ret.HorizontalAlign = SQLUtility.GetValue_string("CALLI_DSTRI", dr);
                    ret.BackgroundColorHex = SQLUtility.GetValue_string("CCOLH_DBACK", dr);
                    ret.FontColorHex = SQLUtility.GetValue_string("CCOLH_DFONT", dr);
                    ret.FontSize = SQLUtility.GetValue_string("CDIME_DFONT", dr);
                    ret.IsBold = SQLUtility.GetValue_bool("BGRAS_DFONT", dr);
                    ret.IsCorsivo = SQLUtility.GetValue_bool("BCORS_DFONT", dr);
                    ret.IsNascosto = SQLUtility.GetValue_bool("BNASC_DFIEL", dr);
                    ret.IsNonUtilizzabile = SQLUtility.GetValue_bool("BNOUT_DFIEL", dr);
                    // As in the single-field reader, an unconvertible type code is ignored so that
                    // the field is still added to the list.
                    try
                    {
                        ret.Tipo = FieldGUI.GetTipoFromCodice(SQLUtility.GetValue_string("CTIPO_DFIEL", dr));
                    }
                    catch { }

                    lstRet.Add(ret);
                }
            }

            #endregion
            return lstRet;
        }

        /// <summary>
        /// Restituisce la lista dei files da accodare al filesystem necessari al funzionamento della procedura
        /// </summary>
        public List<string[]> GetListaFilesToAttach()
        {
            // Each entry is a three-element array with the base file name at index 0 followed by
            // the two "S"/"N" flags; GetElencoArchiviMancanti only looks at index 0.
            var risultato = new List<string[]>();
            //array, Nome base del file, sovrascrivibile con la mym_install (S/N), copia in backup  (S/N)
            risultato.Add(new[] { "MYMB_SYS01.s3db", "S", "S" }); //SYSTEM          MyMbap      
            // Among the first six files this is the only one marked neither overwritable nor
            // backed up.
            risultato.Add(new[] { "MYMB_DOC02.s3db", "N", "N" }); //DOCUMENT        MyMbap
            risultato.Add(new[] { "MYMB_ANA01.s3db", "S", "S" }); //ANAGRAFICA      MyMbap
            risultato.Add(new[] { "MYMB_ART01.s3db", "S", "S" }); //ARTICLE         MyMbap
            risultato.Add(new[] { "MYMB_STA01.s3db", "S", "S" }); //STATISTIC       MyMbap
            risultato.Add(new[] { "MYMB_DOC01.s3db", "S", "S" }); //DOCUMENT        MyMbap

            // None of the remaining four files is marked overwritable; the LOG file is the only
            // one of them that is also left out of backup.
            risultato.Add(new[] { "MYMB_CLI01.s3db", "N", "S" }); //CLI  
            risultato.Add(new[] { "MYMB_STA02.s3db", "N", "S" }); //STA
            risultato.Add(new[] { "MYMB_LOG01.s3db", "N", "N" }); //LOG
            risultato.Add(new[] { "MYMB.s3db", "N", "S" }); //MyMB DB Pricipale
            
            // A new list is built on every call, so a caller may modify it without affecting later
            // calls.
            return risultato;
        }

        /// <summary>
        /// Restituisce elenco delle tabelle contenute in un DB, con possibilità inmodo opzionabile di filtrarle per nome del file
        /// </summary>
        public List<string> GetListaTabelleInFile(string FileName)
        {
            // Lists the table names recorded in MYSYSTABLES, sorted by name, optionally restricted
            // to one file.
            List<string> lstResult = new List<string>();

            string SQLStatement = @"   SELECT
                                                ANA.TABLE_NAME
                                            FROM
                                                MYSYSTABLES ANA";

            // Only the exact empty string skips the filter; null is not equal to string.Empty and
            // is passed on to DALParametro like any other name.
            if (FileName != string.Empty)
            {
                // The FILE_NAME condition on alias ANA is produced as text by
                // SupportDAL.GetSQLStatement from a DALParametro of kind Contiene. No command
                // parameter is bound later, so the clause returned by the helper must be complete
                // on its own.
                DALParametro parametro = new DALParametro("FILE_NAME", FileName, TipoRicercaStringa.Contiene, "ANA");
                string strFileName = SupportDAL.GetSQLStatement(Ambiente, parametro, false);

                SupportDAL.AccodaSQLStatement(ref SQLStatement, strFileName);
            }

            // ORDER BY is appended after any filter so that the statement stays valid in both
            // cases.
            SupportDAL.AccodaSQLStatement(ref SQLStatement, "ORDER BY ANA.TABLE_NAME");

            //Eseguo costruzione statement
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                while (dr.Read())
                {
                    // Convert.ToString maps a NULL name to an empty string.
                    lstResult.Add(Convert.ToString(dr["TABLE_NAME"]));
                }
                dr.Dispose();
            }

            return lstResult;
        }

        /// <summary>
        /// Scrittura o aggiornamento del log con le operazioni su Rest ecc ecc
        /// </summary>
        /// <returns>ID del record</returns>
        public int SetRecordSincronizzazione(Sincronizzazione s)
        {
            // An Id of 0 marks a new log entry: the row is inserted and the id SQLite assigns is
            // returned. Any other Id updates the row whose OEVEN matches and returns that Id
            // unchanged, even when no row matched.
            int idRecord = 0;

            //Se l'id è valorizzato vuol dire che bisogna solo fare l'update
            if (s.Id == 0)
            {
                string sql = string.Empty;

                //Eseguo Inserimento
                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"INSERT INTO
                                             MYLOGSIN
                                             ( CEVEN
                                              ,TEVEN
                                              ,DINIZ_DEVEN
                                              ,DFINE_DEVEN
                                              ,BERRO
                                              ,TERRO
                                              ,CSOCI
                                              ,RUSER
                                              ,CAGSE
                                              ,CINDI_DTCIP
                                              ,KUDID
                                             ) VALUES
                                             ( @ceven
                                              ,@teven
                                              ,@diniz_deven
                                              ,@dfine_deven
                                              ,@berro
                                              ,@terro
                                              ,@csoci
                                              ,@ruser
                                              ,@cagse
                                              ,@cindi_dtcip
                                              ,@kudid                                                                         
                                             )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
                {
                    cmd.CommandType = CommandType.Text;
                    // The event type is stored as its code through Evento.GetCodiceFromTipoEvento;
                    // GetListaEventiSincronizzazione maps it back with GetTipoEventoFromCodice.
                    SupportDAL.AddParameter(cmd, "ceven", Evento.GetCodiceFromTipoEvento(s.Codice));
                    SupportDAL.AddParameter(cmd, "teven", s.Descrizione);
                    SupportDAL.AddParameter(cmd, "diniz_deven", s.Inizio);
                    // A Fine equal to DateTime.MinValue is written as NULL; any other value is
                    // stored as a date.
                    SupportDAL.AddParameter(cmd, "dfine_deven", s.Fine == DateTime.MinValue ? null : (DateTime?)s.Fine);
                    // Booleans are stored as "S" or "N", the same convention used for flags
                    // throughout these tables.
                    SupportDAL.AddParameter(cmd, "berro", s.IsErrore ? "S" : "N");
                    SupportDAL.AddParameter(cmd, "terro", s.DescrizioneErrore);
                    SupportDAL.AddParameter(cmd, "csoci", s.CodiceSocietario);
                    SupportDAL.AddParameter(cmd, "ruser", s.CodiceUtente);
                    SupportDAL.AddParameter(cmd, "cagse", s.CodiceAgenteEsterno);
                    SupportDAL.AddParameter(cmd, "cindi_dtcip", s.IndirizzoIP);
                    SupportDAL.AddParameter(cmd, "kudid", s.UDID);
                    cmd.ExecuteNonQuery();

                    // Must follow ExecuteNonQuery directly on the same connection, because SQLite
                    // tracks the last inserted rowid per connection.
                    idRecord = SupportDAL.GetLastInsertRowid(cmd.Connection);
                }
            }
            else
            {
                // The caller's id is returned as it is; the update never changes OEVEN.
                idRecord = s.Id;

                //Eseguo Aggiornamento
                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"UPDATE 
                                    MYLOGSIN
                                SET
                                    CEVEN = @ceven
                                   ,TEVEN = @teven
                                   ,DINIZ_DEVEN = @diniz_deven
                                   ,DFINE_DEVEN = @dfine_deven
                                   ,BERRO = @berro
                                   ,TERRO = @terro
                                   ,CSOCI = @csoci
                                   ,RUSER = @ruser
                                   ,CAGSE = @cagse
                                   ,CINDI_DTCIP = @cindi_dtcip
                                   ,KUDID = @kudid
                                WHERE
                                    OEVEN = @oeven", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
                {
                    cmd.CommandType = CommandType.Text;

                    // Same value mapping as the insert branch, so an updated row reads back
                    // exactly like an inserted one.
                    SupportDAL.AddParameter(cmd, "ceven", Evento.GetCodiceFromTipoEvento(s.Codice));
                    SupportDAL.AddParameter(cmd, "teven", s.Descrizione);
                    SupportDAL.AddParameter(cmd, "diniz_deven", s.Inizio);
                    SupportDAL.AddParameter(cmd, "dfine_deven", s.Fine == DateTime.MinValue ? null : (DateTime?)s.Fine);
                    SupportDAL.AddParameter(cmd, "berro", s.IsErrore ? "S" : "N");
                    SupportDAL.AddParameter(cmd, "terro", s.DescrizioneErrore);
                    SupportDAL.AddParameter(cmd, "csoci", s.CodiceSocietario);
                    SupportDAL.AddParameter(cmd, "ruser", s.CodiceUtente);
                    SupportDAL.AddParameter(cmd, "cagse", s.CodiceAgenteEsterno);
                    SupportDAL.AddParameter(cmd, "cindi_dtcip", s.IndirizzoIP);
                    SupportDAL.AddParameter(cmd, "kudid", s.UDID);
                    // OEVEN is bound last but is used only in the WHERE clause, to select the row.
                    SupportDAL.AddParameter(cmd, "oeven", s.Id);

                    cmd.ExecuteNonQuery();
                }
            }

            return idRecord;
        }

        /// <summary>
        /// Restituisce lista di tutte le sincronizzazioni oppure quelle filtrate per alcuni parametri passati per argomento
        /// </summary>
        /// <param name="TipoSincronizzazione">Tutti o il tipo specifico</param>
        /// <param name="IsInErrore">Tutti o solo quelli in errore</param>
        /// <param name="PathFile">Tutti o di uno specifico Path File</param>
        /// <param name="CodiceAgenteEsterno">Tutti o di un determinato Agente Esterno</param>
        /// <param name="CodiceUtente">Tutti o di un determinato utente interno</param>
        public List<Sincronizzazione> GetListaEventiSincronizzazione(TipoEvento TipoSincronizzazione, bool? IsInErrore, int? IdCatalogo, string PathFile, string CodiceAgenteEsterno, string CodiceUtente, DateTime? DaDataInizioEvento, DateTime? ADataInizioEvento, DateTime? DaDataFineEvento, DateTime? ADataFineEvento, string UDID, bool IsSoloUltima)
        {
            // Builds the query step by step: a fixed company filter, optional AND clauses for each
            // argument, and a fixed ordering at the end.
            var results = new List<Sincronizzazione>();

            string SqlStatement = @" SELECT
                                        ANA.OEVEN
                                       ,ANA.CEVEN
                                       ,ANA.TEVEN
                                       ,ANA.DINIZ_DEVEN
                                       ,ANA.DFINE_DEVEN
                                       ,ANA.BERRO
                                       ,ANA.TERRO
                                       ,ANA.CSOCI
                                       ,ANA.RUSER
                                       ,ANA.CAGSE
                                       ,ANA.CINDI_DTCIP
                                       ,ANA.KUDID
                                       ,ANA.IDCAT
                                       ,ANA.TPATH_DFOTO
                                    FROM
                                        MYLOGSIN ANA
                                    WHERE 
                                        ANA.CSOCI = @csoci";


            // TipoEvento.Tutti disables the event filter; any other type is written into the SQL
            // as a quoted literal of its code.
            if (TipoSincronizzazione != TipoEvento.Tutti)
            {
                string codiceEvento = Evento.GetCodiceFromTipoEvento(TipoSincronizzazione);
                SqlStatement += "\r\n AND ANA.CEVEN = '" + codiceEvento + "'";
            }


            // A null IsInErrore returns both outcomes; true or false becomes the literal 'S' or
            // 'N'.
            if (IsInErrore.HasValue)
            {
                string isInErrore = IsInErrore.Value ? "S" : "N";
                SqlStatement += "\r\n AND ANA.BERRO = '" + isInErrore + "'";
            }

            // The catalogue id is appended as a plain number, not as a parameter.
            if (IdCatalogo.HasValue)
            {
                string idcatalogo = IdCatalogo.Value.ToString();
                SqlStatement += "\r\n AND ANA.IDCAT = " + idcatalogo;
            }

            // From here on each filter uses a named parameter, and each one is bound further down
            // under the very same condition. Changing one side without the other leaves a
            // placeholder unbound or binds a name the text does not use.
            if (!String.IsNullOrEmpty(PathFile))
            {
                SqlStatement += "\r\n AND ANA.TPATH_DFOTO = @tpath_dfile";
            }

            if (!String.IsNullOrEmpty(CodiceAgenteEsterno))
            {
                SqlStatement += "\r\n AND ANA.CAGSE = @cagse";
            }

            if (!String.IsNullOrEmpty(CodiceUtente))
            {
                SqlStatement += "\r\n AND ANA.RUSER = @ruser";
            }

            // Both date bounds are inclusive, and either end of each range can be left open by
            // passing null.
            if (DaDataInizioEvento.HasValue)
            {
                SqlStatement += "\r\n AND ANA.DINIZ_DEVEN >=  @diniz_deven_da";
            }

            if (ADataInizioEvento.HasValue)
            {
                SqlStatement += "\r\n AND ANA.DINIZ_DEVEN <=  @diniz_deven_a";
            }

            if (DaDataFineEvento.HasValue)
            {
                SqlStatement += "\r\n AND ANA.DFINE_DEVEN >=  @dfine_deven_da";
            }

            if (ADataFineEvento.HasValue)
            {
                SqlStatement += "\r\n AND ANA.DFINE_DEVEN <=  @dfine_deven_a";
            }

            if (!String.IsNullOrEmpty(UDID))
            {
                SqlStatement += "\r\n AND ANA.KUDID = @kudid";
            }

            // OEVEN descending comes first, so the row with the highest id is first and
            // IsSoloUltima returns it; DINIZ_DEVEN only breaks ties.
            SqlStatement += @"
                                    ORDER BY
                                        ANA.OEVEN DESC,
                                        ANA.DINIZ_DEVEN DESC";

            //Eseguo costruzione statement
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;
                // Always bound, because the company filter is part of the base statement.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (!String.IsNullOrEmpty(PathFile))
                    SupportDAL.AddParameter(cmd, "tpath_dfile", PathFile);

                if (!String.IsNullOrEmpty(CodiceAgenteEsterno))
                    SupportDAL.AddParameter(cmd, "cagse", CodiceAgenteEsterno);

                if (!String.IsNullOrEmpty(CodiceUtente))
                    SupportDAL.AddParameter(cmd, "ruser", CodiceUtente);

                if (!String.IsNullOrEmpty(UDID))
                    SupportDAL.AddParameter(cmd, "kudid", UDID);

                if (DaDataInizioEvento.HasValue)
                    SupportDAL.AddParameter(cmd, "diniz_deven_da", DaDataInizioEvento.Value);

                if (ADataInizioEvento.HasValue)
                    SupportDAL.AddParameter(cmd, "diniz_deven_a", ADataInizioEvento.Value);

                if (DaDataFineEvento.HasValue)
                    SupportDAL.AddParameter(cmd, "dfine_deven_da", DaDataFineEvento.Value);

                if (ADataFineEvento.HasValue)
                    SupportDAL.AddParameter(cmd, "dfine_deven_a", ADataFineEvento.Value);


                // Column ordinals are resolved once, before the loop, and reused for every row.
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                int Id = dr.GetOrdinal("OEVEN");
                int Codice = dr.GetOrdinal("CEVEN");
                int Descrizione = dr.GetOrdinal("TEVEN");
                int DataInizio = dr.GetOrdinal("DINIZ_DEVEN");
                int DataFine = dr.GetOrdinal("DFINE_DEVEN");
                int IsErrore = dr.GetOrdinal("BERRO");
                int DescrizioneErrore = dr.GetOrdinal("TERRO");
                int Societario = dr.GetOrdinal("CSOCI");
                int CodUtenteInterno = dr.GetOrdinal("RUSER");
                int CodiceAgente = dr.GetOrdinal("CAGSE");
                int IP = dr.GetOrdinal("CINDI_DTCIP");
                int IDUic = dr.GetOrdinal("KUDID");
                int IdCat = dr.GetOrdinal("IDCAT");
                int PathF = dr.GetOrdinal("TPATH_DFOTO");

                while (dr.Read())
                {
                    Sincronizzazione obj = new Sincronizzazione();
                    obj.Id = SQLUtility.GetInt(dr[Id]);
                    obj.Codice = Evento.GetTipoEventoFromCodice(SQLUtility.GetString(dr[Codice]));
                    obj.Descrizione = SQLUtility.GetString(dr[Descrizione]);
                    // A NULL start becomes DateTime.MinValue through the helper, while the end
                    // date goes through GetDateTimeOrNull.
                    obj.Inizio = SQLUtility.GetDateTimeWithNulleqMinValue(dr[DataInizio]);
                    obj.Fine = SQLUtility.GetDateTimeOrNull(dr[DataFine]);
                    obj.IsErrore = SQLUtility.GetBoolean(dr[IsErrore], false, false);
                    obj.DescrizioneErrore = SQLUtility.GetString(dr[DescrizioneErrore]);
                    obj.CodiceSocietario = SQLUtility.GetString(dr[Societario]);
                    obj.CodiceUtente = SQLUtility.GetString(dr[CodUtenteInterno]);
                    obj.CodiceAgenteEsterno = SQLUtility.GetString(dr[CodiceAgente]);
                    obj.IndirizzoIP = SQLUtility.GetString(dr[IP]);
                    obj.UDID = SQLUtility.GetString(dr[IDUic]);
                    // IDCAT may be NULL and is kept nullable through GetIntOrNull.
                    obj.IdCatalogo = SQLUtility.GetIntOrNull(dr[IdCat]);
                    obj.PathFile = SQLUtility.GetString(dr[PathF]);
                    results.Add(obj);
                    // With IsSoloUltima the loop stops after the first row, so the list holds at
                    // most one element.
                    if (IsSoloUltima)
                        break;
                }
                dr.Dispose();
            }

            return results;
        }

        /// <summary>
        /// Restituisce la lista degli eventi da visualizzare in bacheca
        /// </summary>
        public List<Evento> GetEventiBacheca(string entityID)
        {
            // Returns the events of one entity for the current company in the order SQLite yields
            // them, since the query has no ORDER BY. SEVERITY, CONTEXT and MESSAGE are not read
            // into the objects.
            var results = new List<Evento>();

            #region Select

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        CEVEN,
                                        DEVEN,
                                        RUSER,
                                        CSOCI,
                                        ENTITY_ID
                                    FROM
                                        MYLOGEVE
                                    WHERE
                                        CSOCI = @csoci
                                    AND ENTITY_ID = @entityID", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "entityID", entityID);
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                while (dr.Read())
                {
                    Evento obj = new Evento();
                    // The stored code is turned back into the enum through
                    // Evento.GetTipoEventoFromCodice.
                    obj.Codice = Evento.GetTipoEventoFromCodice(SQLUtility.GetString(dr["CEVEN"]));
                    // A NULL DEVEN becomes DateTime.MinValue.
                    obj.DataEvento = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DEVEN"]);
                    obj.CodiceUtente = SQLUtility.GetString(dr["RUSER"]);
                    obj.CodiceSocietario = SQLUtility.GetString(dr["CSOCI"]);
                    obj.EntityID = SQLUtility.GetString(dr["ENTITY_ID"]);
                    results.Add(obj);
                }
            }

            #endregion

            return results;
        }

        /// <summary>
        /// Inserisce un evento di bacheca
        /// </summary>
        public void InsertEventoBacheca(Evento evento)
        {
            #region Insert

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" INSERT INTO
                                        MYLOGEVE (
                                                    CEVEN,
                                                    SEVERITY,
                                                    CONTEXT,
                                                    MESSAGE,
                                                    DEVEN,
                                                    CAGSE,
                                                    RUSER,
                                                    CINDI_DTCIP,
                                                    KUDID,
                                                    CSOCI,
                                                    ENTITY_ID
                                                 )
                                        VALUES   (
                                                    @ceven,
                                                    @severity,
                                                    @context,
                                                    @message,
                                                    @deven,
                                                    @cagse,
                                                    @ruser,
                                                    @cindi_dtcip,
                                                    @kudid,
                                                    @csoci,
                                                    @entity_id
                                                 )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                // The event type is written as its code, the form the other notice-board methods
                // use to match rows.
                SupportDAL.AddParameter(cmd, "ceven", Evento.GetCodiceFromTipoEvento(evento.Codice));
                // The severity is stored as the text of its ToString form.
                SupportDAL.AddParameter(cmd, "severity", evento.Severita.ToString());
                SupportDAL.AddParameter(cmd, "context", evento.Contesto);
                SupportDAL.AddParameter(cmd, "message", evento.Messaggio);
                SupportDAL.AddParameter(cmd, "deven", evento.DataEvento);
                SupportDAL.AddParameter(cmd, "cagse", evento.CodiceAgenteEsterno);
                SupportDAL.AddParameter(cmd, "ruser", evento.CodiceUtente);
                SupportDAL.AddParameter(cmd, "cindi_dtcip", evento.IndirizzoIP);
                SupportDAL.AddParameter(cmd, "kudid", evento.UDID);
                // The company is taken from the current user, not from evento, so the event is
                // filed under the logged-in company whatever evento.CodiceSocietario holds.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "entity_id", evento.EntityID);
                cmd.ExecuteNonQuery();
            }

            #endregion
        }

        /// <summary>
        /// Aggiorna un evento di bacheca
        /// </summary>
        public void UpdateEventoBacheca(Evento evento)
        {
            #region Update

            // Rows are matched by company, event code and entity id, so every event with that code
            // on the entity is rewritten at once; the code itself cannot be changed through this
            // method.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" UPDATE
                                        MYLOGEVE
                                    SET
                                        SEVERITY = @severity,
                                        CONTEXT = @context,
                                        MESSAGE = @message,
                                        DEVEN = @deven,
                                        CAGSE = @cagse,
                                        RUSER = @ruser,
                                        CINDI_DTCIP = @cindi_dtcip,
                                        KUDID = @kudid
                                    WHERE
                                        CSOCI = @csoci
                                    AND CEVEN = @ceven
                                    AND ENTITY_ID = @entity_id", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "ceven", Evento.GetCodiceFromTipoEvento(evento.Codice));
                SupportDAL.AddParameter(cmd, "severity", evento.Severita.ToString());
                SupportDAL.AddParameter(cmd, "context", evento.Contesto);
                SupportDAL.AddParameter(cmd, "message", evento.Messaggio);
                SupportDAL.AddParameter(cmd, "deven", evento.DataEvento);
                SupportDAL.AddParameter(cmd, "cagse", evento.CodiceAgenteEsterno);
                SupportDAL.AddParameter(cmd, "ruser", evento.CodiceUtente);
                SupportDAL.AddParameter(cmd, "cindi_dtcip", evento.IndirizzoIP);
                SupportDAL.AddParameter(cmd, "kudid", evento.UDID);
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "entity_id", evento.EntityID);
                cmd.ExecuteNonQuery();
            }

            #endregion
        }

        /// <summary>
        /// Elimina un evento di bacheca
        /// </summary>
        public void DeleteEventoBacheca(Evento evento)
        {
            #region Delete

            // Removes every row of this event code on the entity for the current company; when
            // none matches nothing happens and no error is raised.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" DELETE FROM
                                        MYLOGEVE
                                    WHERE
                                        CSOCI = @csoci
                                    AND CEVEN = @ceven
                                    AND ENTITY_ID = @entity_id", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "ceven", Evento.GetCodiceFromTipoEvento(evento.Codice));
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "entity_id", evento.EntityID);
                cmd.ExecuteNonQuery();
            }

            #endregion
        }

        /// <summary>
        /// Restituisce i valori alfanumerici da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public List<string> GetProfiloUtenteAlfanumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale)
        {
            // Range form of the alphanumeric lookup: CALFA of rows NrRigaIniziale to NrRigaFinale
            // inclusive, ordered by row number, without default notes.
            List<string> lstList;
            // A different start or end row is a separate cache request.
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.Alfanumerico, NrRigaIniziale, NrRigaFinale, out lstList);
            if (trovato)
                return lstList;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            lstList = GetProfiloUtenteAlfanumerico(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRigaIniziale, NrRigaFinale, ref IsTrovato);
            // Found means at least one row of the range exists at that level. The levels are not
            // merged, so a range covered partly by user rows and partly by generic rows returns
            // only the user rows.
            if (!IsTrovato)
            {
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    lstList = GetProfiloUtenteAlfanumerico(CodiceFunzione, "0", CodiceUtente, NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        lstList = GetProfiloUtenteAlfanumerico(CodiceFunzione, CodiceRuolo, "0", NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            // Generic level; if it is also empty the result is an empty list.
                            lstList = GetProfiloUtenteAlfanumerico(CodiceFunzione, "0", "0", NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                        }
                    }
                }
            }

            // Stores the list with its range and found flag in the profile's dictionary.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.Alfanumerico, NrRigaIniziale, NrRigaFinale, lstList, IsTrovato);
            return lstList;
        }

        /// <summary>
        /// Restituisce gli stati articolo da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public List<string> GetProfiloUtenteStatoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale)
        {
            // Range form of the article status lookup against MYPUSTAR; it returns only the status
            // codes, without the notes.
            List<string> lstList;
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.StatoArticolo, NrRigaIniziale, NrRigaFinale, out lstList);
            if (trovato)
                return lstList;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // The first level that has any row in the range supplies the whole list.
            lstList = GetProfiloUtenteStatoArticolo(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRigaIniziale, NrRigaFinale, ref IsTrovato);
            if (!IsTrovato)
            {
                // The fully generic pair has already been queried when both codes are "0", so the
                // retries are skipped.
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    lstList = GetProfiloUtenteStatoArticolo(CodiceFunzione, "0", CodiceUtente, NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        lstList = GetProfiloUtenteStatoArticolo(CodiceFunzione, CodiceRuolo, "0", NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            lstList = GetProfiloUtenteStatoArticolo(CodiceFunzione, "0", "0", NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                        }
                    }
                }
            }

            // Cached under TipoParametro.StatoArticolo together with the range.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.StatoArticolo, NrRigaIniziale, NrRigaFinale, lstList, IsTrovato);
            return lstList;
        }

        /// <summary>
        /// Restituisce le stampanti da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public List<string> GetProfiloUtentePrinter(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale)
        {
            // Range form of the printer lookup; it returns TPRNT for each row in the range,
            // ordered by row number.
            List<string> lstList;
            var trovato = GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).GetValore(TipoParametro.Printer, NrRigaIniziale, NrRigaFinale, out lstList);
            if (trovato)
                return lstList;

            CodiceRuolo = (string.IsNullOrEmpty(CodiceRuolo) ? "0" : CodiceRuolo);
            CodiceUtente = (string.IsNullOrEmpty(CodiceUtente) ? "0" : CodiceUtente);

            bool IsTrovato = false;
            // The exact pair is tried first; an empty list means no row in the range at that
            // level.
            lstList = GetProfiloUtentePrinter(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRigaIniziale, NrRigaFinale, ref IsTrovato);
            if (!IsTrovato)
            {
                if (!(CodiceRuolo == "0" && CodiceUtente == "0"))
                {
                    // Falls back to the user-only, then the role-only, then the generic level,
                    // stopping at the first non-empty result.
                    lstList = GetProfiloUtentePrinter(CodiceFunzione, "0", CodiceUtente, NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                    if (!IsTrovato)
                    {
                        lstList = GetProfiloUtentePrinter(CodiceFunzione, CodiceRuolo, "0", NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                        if (!IsTrovato)
                        {
                            lstList = GetProfiloUtentePrinter(CodiceFunzione, "0", "0", NrRigaIniziale, NrRigaFinale, ref IsTrovato);
                        }
                    }
                }
            }

            // Stores the printer list with its range and found flag.
            GetParametri(CodiceFunzione, CodiceRuolo, CodiceUtente).SetValore(TipoParametro.Printer, NrRigaIniziale, NrRigaFinale, lstList, IsTrovato);
            return lstList;
        }

        /// <summary>
        /// Restituisce un valore di parametro di configurazione 
        /// </summary>
        public ParametroConfig GetParametroDiretto(string idParametro)
        {
            #region Statement

            // Looks up one row of MYCONFIG by CPARA and returns null when it is missing.
            string SQLString = @"SELECT 
                                      CON.TVALO AS TVALO
                                     ,CON.QVALO AS QVALO
                                     ,CON.DVALO AS DVALO
                                     ,CON.TPARA AS TPARA
                                 FROM 
                                     MYCONFIG CON
                                 WHERE
                                     CON.CPARA = @idpar";
            #endregion

            //Eseguo costruzione statement
            ParametroConfig objRisultato = null;
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLString, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "idpar", idParametro);

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                // If several rows share the CPARA only the first is read; SetParametroDiretto
                // deletes before it inserts, so keys it writes stay unique.
                if (dr.HasRows)
                {
                    dr.Read();
                    objRisultato = new ParametroConfig();
                    // NULL text becomes an empty string through Convert.ToString.
                    objRisultato.tvalo = Convert.ToString(dr["TVALO"]);
                    // NULL numeric and date values are kept as null instead of being converted.
                    objRisultato.qvalo = dr["QVALO"] == DBNull.Value ? null : (decimal?)Convert.ToDecimal(dr["QVALO"]);
                    objRisultato.dvalo = dr["DVALO"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(dr["DVALO"]);
                    objRisultato.tpara = Convert.ToString(dr["TPARA"]);
                }
                cmd.Dispose();
                dr.Dispose();
            }
            return objRisultato;
        }

        /// <summary>
        /// Scrive un parametro di configurazione, sostituendo quello eventualmente presente
        /// </summary>
        public void SetParametroDiretto(ParametroConfig Parametro)
        {
            string SQLStatement = string.Empty;

            // Replacement is a delete followed by an insert, run as separate commands; if the
            // insert fails, the earlier value has already been removed.
            string SQLCheck = @"			DELETE FROM MYCONFIG WHERE CPARA = @idpar";
            SqliteConnection defaultConnection = SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString);

            // Removes every row with the id, so the insert below leaves exactly one row for it.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLCheck, defaultConnection))
            {
                SupportDAL.AddParameter(cmd, "idpar", Parametro.idParametro);
                cmd.ExecuteNonQuery();
            }

            // DAGGI is stamped by SQLite with the local time at the moment of the insert.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"INSERT INTO
                                MYCONFIG
                                ( CPARA
                                 ,TPARA
                                 ,BTIPO_DPARA
                                 ,TVALO
                                 ,QVALO
                                 ,DVALO
                                 ,DAGGI
                                )
                                VALUES
                                ( @idpar
                                 ,@tpara
                                 ,@btipo_dpara
                                 ,@tvalo
                                 ,@qvalo
                                 ,@dvalo  
                                 ,DATETIME('NOW', 'LOCALTIME')
                                )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "idpar", Parametro.idParametro);
                SupportDAL.AddParameter(cmd, "tpara", Parametro.tpara);
                SupportDAL.AddParameter(cmd, "btipo_dpara", Parametro.btipo_dpara);
                SupportDAL.AddParameter(cmd, "tvalo", Parametro.tvalo);
                SupportDAL.AddParameter(cmd, "qvalo", Parametro.qvalo == null ? (decimal?)null : (decimal?)Parametro.qvalo);
                SupportDAL.AddParameter(cmd, "dvalo", Parametro.dvalo == null ? (DateTime?)null : (DateTime?)Parametro.dvalo);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Restituisce lo Stato di Testata da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private string GetProfiloUtenteStatoTestata(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato)
        {
            // Returns the empty string with IsTrovato false when MYPUSTTD has no row for this
            // exact company, role, user, function and row; the public caller decides on the
            // fallbacks.
            string Codice = string.Empty;
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                          PRU.CSTAT_DTESD
                                          FROM
                                          MYPUSTTD PRU
                                        WHERE
                                             PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI = @nriga_dsezi", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi", NrRiga);
                // Only the first row is read; further rows with the same key are ignored.
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                if (dr.HasRows)
                {
                    dr.Read();
                    // Convert.ToString makes a NULL status an empty string, yet IsTrovato is still
                    // set, so a NULL stored at a specific level stops the fallback chain.
                    Codice = Convert.ToString(dr["CSTAT_DTESD"]);
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return Codice;
        }

        /// <summary>
        /// Restituisce i tipi riga da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private string GetProfiloUtenteTipiRiga(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato)
        {
            // One-level query on MYPUTPRD; it starts with an empty code and a false flag.
            string Codice = string.Empty;
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                          PRU.CTIPO_DRIGD
                                          FROM
                                          MYPUTPRD PRU
                                        WHERE
                                             PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI = @nriga_dsezi", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi", NrRiga);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                if (dr.HasRows)
                {
                    dr.Read();
                    // As with the header status, a row whose CTIPO_DRIGD is NULL still counts as
                    // found, with an empty value.
                    Codice = Convert.ToString(dr["CTIPO_DRIGD"]);
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return Codice;
        }

        /// <summary>
        /// Restituisce il valore alfanumerico da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private string GetProfiloUtenteAlfanumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato)
        {
            // Passes a local variable as the note and discards it, returning only CALFA.
            string Codice = string.Empty;
            return GetProfiloUtenteAlfanumerico(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato, ref Codice);
        }

        /// <summary>
        /// Restituisce il valore alfanumerico e la nota di default da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private string GetProfiloUtenteAlfanumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato, ref string tnota_defa)
        {
            // Both outputs are reset on entry so that nothing left over from an earlier level can
            // leak into this one.
            string Codice = string.Empty;
            tnota_defa = string.Empty;
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                              PRU.CALFA
											  ,PRU.TNOTA_DDEFA
                                          FROM
                                              MYPUALFA PRU
                                        WHERE
                                             PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI = @nriga_dsezi", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi", NrRiga);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                if (dr.HasRows)
                {
                    dr.Read();
                    // Value and note come from the same row, so they always belong to the same
                    // level.
                    Codice = Convert.ToString(dr["CALFA"]);
                    tnota_defa = Convert.ToString(dr["TNOTA_DDEFA"]);
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return Codice;
        }

        /// <summary>
        /// Restituisce lo stato articolo da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private string GetProfiloUtenteStatoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato)
        {
            string Codice = string.Empty;
            return GetProfiloUtenteStatoArticolo(CodiceFunzione, CodiceRuolo, CodiceUtente, NrRiga, ref IsTrovato, ref Codice);
        }

        /// <summary>
        /// Restituisce lo stato articolo e la nota di default da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private string GetProfiloUtenteStatoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato, ref string tnota_defa)
        {
            // One-level query on MYPUSTAR; value and note start empty and the flag false.
            string Codice = string.Empty;
            tnota_defa = string.Empty;
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        PRU.CSTAT_DARTI,
                                        PRU.TNOTA_DDEFA
                                    FROM
                                        MYPUSTAR PRU
                                    WHERE
                                        PRU.CSOCI = @csoci
                                    AND PRU.CRULE = @crule
                                    AND PRU.CUSER = @cuser
                                    AND PRU.CFUNZ = @cfunz
                                    AND PRU.NRIGA_DSEZI = @nriga_dsezi", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi", NrRiga);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                if (dr.HasRows)
                {
                    dr.Read();
                    // SQLUtility.GetString is used here instead of Convert.ToString, for both the
                    // status and the note.
                    Codice = SQLUtility.GetString(dr["CSTAT_DARTI"]);
                    tnota_defa = SQLUtility.GetString(dr["TNOTA_DDEFA"]);
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return Codice;
        }

        /// <summary>
        /// Restituisce il valore numerico da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private int GetProfiloUtenteNumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato)
        {
            // Returns 0 with IsTrovato false when no row exists for this level.
            int Codice = 0;
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                              PRU.CINTE
                                          FROM
                                              MYPUINTE PRU
                                        WHERE
                                             PRU.CSOCI =@csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI = @nriga_dsezi", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi", NrRiga);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                if (dr.HasRows)
                {
                    dr.Read();
                    // Convert.ToInt32 on a NULL CINTE throws InvalidCastException, so a matching
                    // row must carry a number.
                    Codice = Convert.ToInt32(dr["CINTE"]);
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return Codice;
        }

        /// <summary>
        /// Restituisce la stampante da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private string GetProfiloUtentePrinter(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato)
        {
            // One-level query on MYPUPRNT; the printer name starts empty.
            string Codice = string.Empty;
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                              PRU.TPRNT
                                        FROM
                                              MYPUPRNT PRU
                                        WHERE
                                             PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI = @nriga_dsezi", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi", NrRiga);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                if (dr.HasRows)
                {
                    dr.Read();
                    // A NULL TPRNT becomes the empty string while still counting as found.
                    Codice = Convert.ToString(dr["TPRNT"]);
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return Codice;
        }

        /// <summary>
        /// Restituisce il listino da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private Listino GetProfiloUtenteListino(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato)
        {
            // A new, empty Listino is created up front and returned even when nothing matches, so
            // this method never returns null.
            Listino listino = new Listino();
            IsTrovato = false;

            SqliteConnection conn = SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                              PRU.CTIPO_DLIST
                                             ,PRU.CLIST
                                        FROM
                                              MYPULIST PRU
                                        WHERE
                                            PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI = @nriga_dsezi", conn))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi", NrRiga);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                if (dr.HasRows)
                {
                    dr.Read();
                    // Only type and code are filled here; the range overload also reads the
                    // description from MYLISTIN.
                    listino.Tipo = Convert.ToString(dr["CTIPO_DLIST"]);
                    listino.Codice = Convert.ToString(dr["CLIST"]);
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return listino;
        }

        /// <summary>
        /// Restituisce i listini da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private List<Listino> GetProfiloUtenteListino(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale, ref bool IsTrovato)
        {
            // The inner join with MYLISTIN drops any profile row whose list type and code have no
            // match there, and such a row does not count as found.
            List<Listino> lstListini = new List<Listino>();
            IsTrovato = false;
            SqliteConnection conn = SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                              PRU.CTIPO_DLIST
                                             ,PRU.CLIST
                                             ,LIS.TLIST
                                        FROM
                                              MYPULIST PRU,
                                              MYLISTIN LIS
                                        WHERE
                                            PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI BETWEEN @nriga_dsezi_i AND @nriga_dsezi_f
                                        AND PRU.CTIPO_DLIST = LIS.CTIPO_DLIST
                                        AND PRU.CLIST = LIS.CLIST
                                        ORDER BY
                                            PRU.NRIGA_DSEZI", conn))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                // BETWEEN is inclusive: a start of 1 and an end of 3 cover rows 1, 2 and 3, while
                // a start greater than the end matches nothing.
                SupportDAL.AddParameter(cmd, "nriga_dsezi_i", NrRigaIniziale);
                SupportDAL.AddParameter(cmd, "nriga_dsezi_f", NrRigaFinale);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                while (dr.Read())
                {
                    Listino listino = new Listino();
                    listino.Tipo = Convert.ToString(dr["CTIPO_DLIST"]);
                    listino.Codice = Convert.ToString(dr["CLIST"]);
                    listino.Descrizione = Convert.ToString(dr["TLIST"]);
                    // Set inside the loop, so the flag is true exactly when at least one joined
                    // row was read.
                    IsTrovato = true;
                    lstListini.Add(listino);
                }
                dr.Dispose();
            }

            return lstListini;
        }

        /// <summary>
        /// Restituisce la causale documento da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        public string GetProfiloUtenteCausaleDocumento(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato)
        {
            string Codice = string.Empty;
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                              PRU.CCAUS_SDOCU
                                          FROM
                                              MYPUCADO PRU
                                        WHERE
                                             PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI = @nriga_dsezi", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi", NrRiga);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                if (dr.HasRows)
                {
                    dr.Read();
                    // A NULL CCAUS_SDOCU becomes an empty string but still counts as found.
                    Codice = Convert.ToString(dr["CCAUS_SDOCU"]);
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return Codice;
        }
        /// <summary>
        /// Restituisce il tipo articolo da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private string GetProfiloUtenteTipoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref bool IsTrovato)
        {
            // One-level query on MYPUTPAR for the article type; it starts with an empty code.
            string Codice = string.Empty;
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                              PRU.CTIPO_DARTI
                                          FROM
                                              MYPUTPAR PRU
                                        WHERE
                                             PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI = @nriga_dsezi", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi", NrRiga);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                if (dr.HasRows)
                {
                    dr.Read();
                    // Only the first matching row is used.
                    Codice = Convert.ToString(dr["CTIPO_DARTI"]);
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return Codice;
        }

        /// <summary>
        /// Restituisce i valori alfanumerici da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private List<string> GetProfiloUtenteAlfanumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale, ref bool IsTrovato)
        {
            // Reads CALFA for every row of the range at one exact level, in row order; IsTrovato
            // turns true with the first row.
            List<string> lstCodici = new List<string>();
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                              PRU.CALFA
                                          FROM
                                              MYPUALFA PRU
                                        WHERE
                                             PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI BETWEEN @nriga_dsezi_i AND @nriga_dsezi_f
                                        ORDER BY
                                            PRU.NRIGA_DSEZI", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi_i", NrRigaIniziale);
                SupportDAL.AddParameter(cmd, "nriga_dsezi_f", NrRigaFinale);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                while (dr.Read())
                {
                    // No note is read in the range form; only the values are collected.
                    lstCodici.Add(System.Convert.ToString(dr["CALFA"]));
                    IsTrovato = true;
                }
                dr.Dispose();
            }

            return lstCodici;
        }

        /// <summary>
        /// Restituisce gli stati articolo da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private List<string> GetProfiloUtenteStatoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale, ref bool IsTrovato)
        {
            // Range query on MYPUSTAR at one exact level; values are read through
            // SQLUtility.GetString.
            List<string> lstCodici = new List<string>();
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        PRU.CSTAT_DARTI
                                    FROM
                                        MYPUSTAR PRU
                                    WHERE
                                        PRU.CSOCI = @csoci
                                    AND PRU.CRULE = @crule
                                    AND PRU.CUSER = @cuser
                                    AND PRU.CFUNZ = @cfunz
                                    AND PRU.NRIGA_DSEZI BETWEEN @nriga_dsezi_i AND @nriga_dsezi_f
                                    ORDER BY
                                        PRU.NRIGA_DSEZI", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi_i", NrRigaIniziale);
                SupportDAL.AddParameter(cmd, "nriga_dsezi_f", NrRigaFinale);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                while (dr.Read())
                {
                    lstCodici.Add(SQLUtility.GetString(dr["CSTAT_DARTI"]));
                    IsTrovato = true;
                }
                dr.Dispose();
            }
            return lstCodici;
        }

        /// <summary>
        /// Restituisce le stampanti da utilizzare per l'utente, il ruolo e la funzione specificata
        /// </summary>
        private List<string> GetProfiloUtentePrinter(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale, ref bool IsTrovato)
        {
            // Range query on MYPUPRNT at one exact level; an empty list with a false flag means
            // nothing in the range.
            List<string> lstCodici = new List<string>();
            IsTrovato = false;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                              PRU.TPRNT
                                          FROM
                                              MYPUPRNT PRU
                                        WHERE
                                             PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = @cfunz
                                        AND PRU.NRIGA_DSEZI BETWEEN @nriga_dsezi_i AND @nriga_dsezi_f
                                        ORDER BY
                                            PRU.NRIGA_DSEZI", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "crule", CodiceRuolo);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtente);
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SupportDAL.AddParameter(cmd, "nriga_dsezi_i", NrRigaIniziale);
                SupportDAL.AddParameter(cmd, "nriga_dsezi_f", NrRigaFinale);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                while (dr.Read())
                {
                    lstCodici.Add(Convert.ToString(dr["TPRNT"]));
                    IsTrovato = true;
                }
                dr.Dispose();
            }
            return lstCodici;
        }

        #endregion

        /// <summary>
        /// Restituisce l'elenco dei files da importare che sono mancanti nel filesystem
        /// </summary>
        public string[] GetElencoArchiviMancanti()
        {
            // Lists the expected database files that are absent from the environment's base
            // directory.
            List<string[]> archs = GetListaFilesToAttach();
            // Takes the base name at index 0 of each entry; concatenating with "" turns a null
            // name into an empty string.
            var ExistingFiles = archs.Select(item => item[0] + "").ToArray();
            // Only file names ending in ".s3db" are considered, and the test is case-sensitive, so
            // a file ending in ".S3DB" does not count as present.
            var currentFiles = System.IO.Directory.GetFiles(this.Ambiente.baseDirectory).Select(x => Path.GetFileName(x)).Where(f => f.EndsWith(".s3db")).ToArray();
            // Except compares strings exactly and also removes duplicates. Example: with only
            // MYMB.s3db and MYMB_SYS01.s3db on disk, the other eight names are returned.
            return ExistingFiles.Except(currentFiles).ToArray();
        }

        #region GEFIELD SQLITE

        public List<FieldGUI> GetFieldsOfGUI(string IdGUI, string IdField)
        {
            // Reads form definitions from GEFIEXFO rather than the per-user MYPUFIXF, for the
            // current company and active fields only, ordered by field code.
            List<FieldGUI> lstRet = new List<FieldGUI>();

            #region Lettura campo

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        CFIEL
                                       ,TFIEL
                                       ,CTIPO_DFIEL
                                       ,KLABE_DFIEL
                                       ,NCARA_DFIEL
                                       ,TVALO_DDEFA
                                       ,NRIGA_DPOSI
                                       ,NCOLO_DPOSI
                                       ,NLUNG
                                       ,NRIGH
                                       ,KRIFE_DFIEL
                                       ,BWRIT_OREAD
                                       ,BOBBL_DFIEL
                                       ,BMODI_INFOR
                                       ,BATTI
									   ,CALLI_DSTRI
									   ,CCOLH_DFONT
									   ,CCOLH_DBACK
									   ,CDIME_DFONT
									   ,BGRAS_DFONT
									   ,BCORS_DFONT
                                       ,BNASC_DFIEL
                                       ,BNOUT_DFIEL
                                    FROM
                                        GEFIEXFO TB1
                                    WHERE
                                        TB1.CSOCI = @csoci
                                    AND TB1.CFORM = @cform
                                    AND (   @cfiel IS NULL
                                         OR TB1.CFIEL = @cfiel
                                        )
                                    AND TB1.BATTI = 'S'
                                    ORDER BY
                                        TB1.CFIEL", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cform", IdGUI);
                // A null IdField, bound as NULL, makes the "@cfiel IS NULL" branch true and
                // returns every active field of the form.
                SupportDAL.AddParameter(cmd, "cfiel", IdField);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                while (dr.Read())
                {
                    var ret = new FieldGUI();
                    ret.IdForm = IdGUI;
                    ret.IdField = SQLUtility.GetValue_string("CFIEL", dr);
                    ret.Descrizione = SQLUtility.GetValue_string("TFIEL", dr);
                    // The raw type code is kept in TipoCampoGUIString as well as converted into
                    // Tipo.
                    ret.TipoCampoGUIString = SQLUtility.GetValue_string("CTIPO_DFIEL", dr);
                    // Here the conversion is not wrapped in a try block, so anything
                    // GetTipoFromCodice throws reaches the caller.
                    ret.Tipo = FieldGUI.GetTipoFromCodice(ret.TipoCampoGUIString);
                    ret.Label = SQLUtility.GetValue_string("KLABE_DFIEL", dr);
                    ret.MaxLength = SQLUtility.GetValue_int("NCARA_DFIEL", dr);
                    ret.DefaultValue = SQLUtility.GetValue_string("TVALO_DDEFA", dr);
                    ret.IdRiga = SQLUtility.GetValue_int("NRIGA_DPOSI", dr);
                    ret.IdColonna = SQLUtility.GetValue_int("NCOLO_DPOSI", dr);
                    ret.Lunghezza = SQLUtility.GetValue_int("NLUNG", dr);
                    ret.AltezzaInRighe = SQLUtility.GetValue_int("NRIGH", dr);
                    ret.RiferimentoCampo = SQLUtility.GetValue_string("KRIFE_DFIEL", dr);
                    // BWRIT_OREAD is decoded with GetValue_bool here, unlike in the MYPUFIXF
                    // readers.
                    ret.IsWritable = SQLUtility.GetValue_bool("BWRIT_OREAD", dr);
                    ret.IsObbligatorio = SQLUtility.GetValue_bool("BOBBL_DFIEL", dr);
                    ret.IsModificabile = SQLUtility.GetValue_bool("BMODI_INFOR", dr);
                    ret.IsAttivo = SQLUtility.GetValue_bool("BATTI", dr);
                    ret.HorizontalAlign = SQLUtility.GetValue_string("CALLI_DSTRI", dr);
                    ret.FontColorHex = SQLUtility.GetValue_string("CCOLH_DFONT", dr);
                    ret.BackgroundColorHex = SQLUtility.GetValue_string("CCOLH_DBACK", dr);
                    ret.FontSize = SQLUtility.GetValue_string("CDIME_DFONT", dr);
                    ret.IsBold = SQLUtility.GetValue_bool("BGRAS_DFONT", dr);
                    ret.IsCorsivo = SQLUtility.GetValue_bool("BCORS_DFONT", dr);
                    ret.IsNascosto = SQLUtility.GetValue_bool("BNASC_DFIEL", dr);
                    ret.IsNonUtilizzabile = SQLUtility.GetValue_bool("BNOUT_DFIEL", dr);

                    lstRet.Add(ret);
                }
                dr.Dispose();
            }

            #endregion

            return lstRet;
        }

        public void UpdateFieldOfGUI(FieldGUI field)
        {
            // Matched on company, form and field, so IdForm and IdField cannot be changed by an
            // update; every other listed column is overwritten from the object.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"UPDATE 
                                       GEFIEXFO
                                   SET
                                       TFIEL       = @tfiel      
                                      ,CTIPO_DFIEL = @ctipo_dfiel
                                      ,KLABE_DFIEL = @klabe_dfiel
                                      ,NCARA_DFIEL = @ncara_dfiel
                                      ,TVALO_DDEFA = @tvalo_ddefa
                                      ,NRIGA_DPOSI = @nriga_dposi
                                      ,NCOLO_DPOSI = @ncolo_dposi
                                      ,NLUNG       = @nlung      
                                      ,NRIGH       = @nrigh      
                                      ,KRIFE_DFIEL = @krife_dfiel
                                      ,BWRIT_OREAD = @bwrit_oread
                                      ,BOBBL_DFIEL = @bobbl_dfiel
                                      ,BMODI_INFOR = @bmodi_infor
                                      ,BATTI       = @batti
								      ,CALLI_DSTRI     = @calli_dstri
								      ,CCOLH_DFONT     = @ccolh_dfont
								      ,CCOLH_DBACK     = @ccolh_dback
								      ,CDIME_DFONT     = @cdime_dfont
								      ,BGRAS_DFONT     = @bgras_dfont
								      ,BCORS_DFONT     = @bcors_dfont
                                      ,BNASC_DFIEL = @bnasc_dfiel
                                      ,BNOUT_DFIEL = @bnout_dfiel
                                    WHERE
                                        CSOCI = @csoci
                                    AND CFORM = @cform
                                    AND CFIEL = @cfiel", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "tfiel", field.Descrizione);
                // The type enum is stored as its code through FieldGUI.GetCodiceFromTipo, the
                // inverse of the GetTipoFromCodice used by the readers.
                SupportDAL.AddParameter(cmd, "ctipo_dfiel", FieldGUI.GetCodiceFromTipo(field.Tipo));
                SupportDAL.AddParameter(cmd, "klabe_dfiel", field.Label);
                SupportDAL.AddParameter(cmd, "ncara_dfiel", field.MaxLength);
                SupportDAL.AddParameter(cmd, "tvalo_ddefa", field.DefaultValue);
                SupportDAL.AddParameter(cmd, "nriga_dposi", field.IdRiga);
                SupportDAL.AddParameter(cmd, "ncolo_dposi", field.IdColonna);
                SupportDAL.AddParameter(cmd, "nlung", field.Lunghezza);
                SupportDAL.AddParameter(cmd, "nrigh", field.AltezzaInRighe);
                SupportDAL.AddParameter(cmd, "krife_dfiel", field.RiferimentoCampo);
                // Booleans become "S" or "N"; BATTI must be "S" for the field to be returned by
                // GetFieldsOfGUI.
                SupportDAL.AddParameter(cmd, "bwrit_oread", field.IsWritable ? "S" : "N");
                SupportDAL.AddParameter(cmd, "bobbl_dfiel", field.IsObbligatorio ? "S" : "N");
                SupportDAL.AddParameter(cmd, "bmodi_infor", field.IsModificabile ? "S" : "N");
                SupportDAL.AddParameter(cmd, "batti", field.IsAttivo ? "S" : "N");
                SupportDAL.AddParameter(cmd, "bnasc_dfiel", field.IsNascosto ? "S" : "N");
                SupportDAL.AddParameter(cmd, "bnout_dfiel", field.IsNonUtilizzabile ? "S" : "N");

                SupportDAL.AddParameter(cmd, "calli_dstri", field.HorizontalAlign);
                SupportDAL.AddParameter(cmd, "ccolh_dfont", field.FontColorHex);
                SupportDAL.AddParameter(cmd, "ccolh_dback", field.BackgroundColorHex);
                SupportDAL.AddParameter(cmd, "cdime_dfont", field.FontSize);
                SupportDAL.AddParameter(cmd, "bgras_dfont", field.IsBold ? "S" : "N");
                SupportDAL.AddParameter(cmd, "bcors_dfont", field.IsCorsivo ? "S" : "N");

                // The company is taken from the current user, so only fields of that company can
                // be updated.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cform", field.IdForm);
                SupportDAL.AddParameter(cmd, "cfiel", field.IdField);
                cmd.ExecuteNonQuery();
            }
        }

        public void DeleteFieldOfGUI(FieldGUI field)
        {
            // Deletes the definition of one field of one form for the current company; when none
            // exists nothing happens.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"DELETE FROM
                                       GEFIEXFO                                   
                                   WHERE
                                       CSOCI = @csoci
                                   AND CFORM = @cform
                                   AND CFIEL = @cfiel", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cform", field.IdForm);
                SupportDAL.AddParameter(cmd, "cfiel", field.IdField);
                cmd.ExecuteNonQuery();
            }
        }

        public void InsertFieldOfGUI(FieldGUI field)
        {
            // Inserts a full field definition for the current company; the type is stored as its
            // code and every boolean as "S" or "N".
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"INSERT INTO 
                                       GEFIEXFO
                                           ( 
                                             CSOCI
                                            ,CFORM
                                            ,CFIEL
                                            ,TFIEL
                                            ,CTIPO_DFIEL
                                            ,KLABE_DFIEL
                                            ,NCARA_DFIEL
                                            ,TVALO_DDEFA
                                            ,NRIGA_DPOSI
                                            ,NCOLO_DPOSI
                                            ,NLUNG
                                            ,NRIGH
                                            ,KRIFE_DFIEL
                                            ,BWRIT_OREAD
                                            ,BOBBL_DFIEL
                                            ,BMODI_INFOR
                                            ,BATTI
									   		,CALLI_DSTRI
									   		,CCOLH_DFONT
									   		,CCOLH_DBACK
									   		,CDIME_DFONT
									   		,BGRAS_DFONT
									   		,BCORS_DFONT
                                            ,BNASC_DFIEL
                                            ,BNOUT_DFIEL
                                           )
                                           VALUES
                                           (     
                                             @csoci                                                 
                                            ,@cform   
                                            ,@cfiel      
                                            ,@tfiel      
                                            ,@ctipo_dfiel
                                            ,@klabe_dfiel
                                            ,@ncara_dfiel
                                            ,@tvalo_ddefa
                                            ,@nriga_dposi
                                            ,@ncolo_dposi
                                            ,@nlung      
                                            ,@nrigh      
                                            ,@krife_dfiel
                                            ,@bwrit_oread
                                            ,@bobbl_dfiel
                                            ,@bmodi_infor
                                            ,@batti 
									        ,@calli_dstri
									        ,@ccolh_dfont
									        ,@ccolh_dback
									        ,@cdime_dfont
									        ,@bgras_dfont
									        ,@bcors_dfont
                                            ,@bnasc_dfiel
                                            ,@bnout_dfiel
                                           )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                // The company is not taken from the FieldGUI; it always comes from the current
                // user.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cform", field.IdForm);
                SupportDAL.AddParameter(cmd, "cfiel", field.IdField);
                SupportDAL.AddParameter(cmd, "tfiel", field.Descrizione);
                SupportDAL.AddParameter(cmd, "ctipo_dfiel", FieldGUI.GetCodiceFromTipo(field.Tipo));
                SupportDAL.AddParameter(cmd, "klabe_dfiel", field.Label);
                SupportDAL.AddParameter(cmd, "ncara_dfiel", field.MaxLength);
                SupportDAL.AddParameter(cmd, "tvalo_ddefa", field.DefaultValue);
                SupportDAL.AddParameter(cmd, "nriga_dposi", field.IdRiga);
                SupportDAL.AddParameter(cmd, "ncolo_dposi", field.IdColonna);
                SupportDAL.AddParameter(cmd, "nlung", field.Lunghezza);
                SupportDAL.AddParameter(cmd, "nrigh", field.AltezzaInRighe);
                SupportDAL.AddParameter(cmd, "krife_dfiel", field.RiferimentoCampo);
                SupportDAL.AddParameter(cmd, "bwrit_oread", field.IsWritable ? "S" : "N");
                SupportDAL.AddParameter(cmd, "bobbl_dfiel", field.IsObbligatorio ? "S" : "N");
                SupportDAL.AddParameter(cmd, "bmodi_infor", field.IsModificabile ? "S" : "N");
                SupportDAL.AddParameter(cmd, "batti", field.IsAttivo ? "S" : "N");

                SupportDAL.AddParameter(cmd, "calli_dstri", field.HorizontalAlign);
                SupportDAL.AddParameter(cmd, "ccolh_dfont", field.FontColorHex);
                SupportDAL.AddParameter(cmd, "ccolh_dback", field.BackgroundColorHex);
                SupportDAL.AddParameter(cmd, "cdime_dfont", field.FontSize);
                SupportDAL.AddParameter(cmd, "bgras_dfont", field.IsBold ? "S" : "N");
                SupportDAL.AddParameter(cmd, "bcors_dfont", field.IsCorsivo ? "S" : "N");
                cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region GECACHE

        /// <summary>
        /// Scrive il records di liste o speciali nella tabella di Cache
        /// </summary>
        /// <param name="RecordCache">Record da inserire</param>
        public void SetRecordCache(RecordMyCache RecordCache)
        {
            // Writes a cache record as a delete of any existing row for the same company, type and
            // key, followed by an insert.
            string SQLStatement = string.Empty;

            //Cancello eventuale record già presente
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand("DELETE FROM MYDCACHE WHERE CSOCI = @csoci AND CTIPO_DKEYZ = @ctipo_dkeyz AND CKEYZ = @ckeyz", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The record type is stored as its code through RecordMyCache.GetCodiceFromTipo,
                // which GetListaRecordCache reverses.
                SupportDAL.AddParameter(cmd, "ctipo_dkeyz", RecordMyCache.GetCodiceFromTipo(RecordCache.TipoRecord));
                SupportDAL.AddParameter(cmd, "ckeyz", RecordCache.Chiave);
                cmd.ExecuteNonQuery();
            }            

            //Poi inserisco il record passato per argomento
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"INSERT INTO
                                MYDCACHE
                                ( CSOCI
                                 ,CTIPO_DKEYZ
                                 ,CKEYZ
                                 ,TVALO_DKEYZ
                                 ,NLIVE_DPREF
                                 ,DAGGI
                                )
                                VALUES
                                ( @csoci
                                 ,@ctipo_dkeyz
                                 ,@ckeyz
                                 ,@tvalo_dkeyz
                                 ,@nlive_dpref
                                 ,DATETIME('NOW', 'LOCALTIME')
                                )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ctipo_dkeyz", RecordMyCache.GetCodiceFromTipo(RecordCache.TipoRecord));
                SupportDAL.AddParameter(cmd, "ckeyz", RecordCache.Chiave);
                SupportDAL.AddParameter(cmd, "tvalo_dkeyz", RecordCache.Valore);
                // IdOrdinamento is stored in NLIVE_DPREF and is later used to sort the records.
                SupportDAL.AddParameter(cmd, "nlive_dpref", RecordCache.IdOrdinamento);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Restituisce record in base al tipo caratteristica e chiave e opzionalmente la specifica chiave (es. per tconlisconf restituisce tutti i record della chiave listino
        /// altrimenti solo quelli della chiave listino + codice specificato)
        /// </summary>
        /// <param name="Chiave">Opzionale, viene indicata la chiave, es. codice listino, codice interno</param>
        /// <param name="TipoChiave">Vedere enumerativo</param>
        public List<RecordMyCache> GetListaRecordCache(string Chiave, TipoRecordCache TipoChiave)
        {
            // Type and key are both optional filters: a null value, bound as NULL, disables its
            // condition, and the company filter always applies.
            List<RecordMyCache> lstRecord = new List<RecordMyCache>();
            SqliteDataReader dr = null;
            string SQLStatement;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"  SELECT
                                ANA.CTIPO_DKEYZ
                               ,ANA.CKEYZ
                               ,ANA.TVALO_DKEYZ
                               ,ANA.NLIVE_DPREF
                               ,ANA.DAGGI
                            FROM
                                MYDCACHE ANA    
                            WHERE
                                ANA.CSOCI = @csoci
                            AND (   @ctipo_dkeyz IS NULL
                                 OR ANA.CTIPO_DKEYZ = @ctipo_dkeyz
                                )
                            AND (   @ckeyz IS NULL
                                 OR ANA.CKEYZ = @ckeyz
                                )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ctipo_dkeyz", RecordMyCache.GetCodiceFromTipo(TipoChiave));
                SupportDAL.AddParameter(cmd, "ckeyz", Chiave);
                // The reader comes straight from ExecuteReader here instead of from the SupportDAL
                // helpers used elsewhere.
                dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    RecordMyCache RecordCache = new RecordMyCache();
                    RecordCache.TipoRecord = RecordMyCache.GetTipoFromCodice(SQLUtility.GetString(dr["CTIPO_DKEYZ"]));
                    RecordCache.Chiave = SQLUtility.GetString(dr["CKEYZ"]);
                    RecordCache.Valore = SQLUtility.GetString(dr["TVALO_DKEYZ"]);
                    // A NULL NLIVE_DPREF becomes 0, so such records sort together with records
                    // whose order value is 0.
                    RecordCache.IdOrdinamento = SQLUtility.GetIntWithNulleq0(dr["NLIVE_DPREF"]);
                    RecordCache.DataOraUltimoAggiornamento = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAGGI"]);

                    // The records are sorted in memory by IdOrdinamento before returning; OrderBy
                    // keeps the reading order among equal values.
                    lstRecord.Add(RecordCache);
                }
            }

            //ORDINAMENTO
            return lstRecord.OrderBy(x => x.IdOrdinamento).ToList();
        }

        /// <summary>
        /// Elimina record dalla tabella, opzionalmente può eliminare anche in base ad una
        /// specifica chiave (es. per tsqlwh può eliminare tutti i record di quella tipologia, oppure se 
        /// viene indicato il nome della query, solo quelli della specifica query)
        /// </summary>
        /// <param name="Chiave">Opzionale, viene indicata la chiave, es. codice listino, codice interno</param>
        /// <param name="TipoChiave">Vedere enumerativo</param>
        public void DeleteRecordCache(string Chiave, TipoRecordCache TipoChiave)
        {
            string SQLStatement;

            // Here the type is compulsory, with no IS NULL branch, while a null key, bound as
            // NULL, widens the delete to every key of that type for the company.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"  DELETE FROM
                                MYDCACHE    
                            WHERE
                                CSOCI = @csoci
                            AND CTIPO_DKEYZ = @ctipo_dkeyz
                            AND (   @ckeyz IS NULL
                                 OR CKEYZ = @ckeyz
                                )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ctipo_dkeyz", RecordMyCache.GetCodiceFromTipo(TipoChiave));
                SupportDAL.AddParameter(cmd, "ckeyz", Chiave);
                cmd.ExecuteNonQuery();
            }
        }
        #endregion GECACHE

        #region GELABEL

        /// <summary>
        /// Restituisce le label tradotte nella lingua attiva in base all'install_key, sia specifiche che generiche.
        /// Le label specifiche hanno priorità rispetto a quelle generiche
        /// Se nel file specifico la stessa label non è presente di quella generica, verrà restituita la generica
        /// </summary>
        public IDictionary GetLabels(string CodiceLingua)
        {
            // Maps label code to text for one language from GELABELA; the custom text
            // RLABE_DLING_P wins over the standard RLABE_DLING whenever it is neither null nor
            // empty.
            Dictionary<string, string> dbCollection = new Dictionary<string, string>();
            string SQLStatement = string.Empty;
            string textLabelLingua = string.Empty;
            string textLabelLinguaP = string.Empty;

            //Eseguo costruzione statement GELABELA
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"  SELECT
                                ANA.CLABE
                               ,ANA.RLABE_DLING
                               ,ANA.RLABE_DLING_P
                            FROM
                                GELABELA ANA    
                            WHERE
                                ANA.CLING = @cling", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "cling", CodiceLingua);
                SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(cmd);

                while (reader.Read())
                {
                    // Columns are read by position (0 code, 1 standard text, 2 custom text),
                    // following the order of the SELECT; reordering the SELECT changes what is
                    // read.
                    textLabelLingua = SQLUtility.GetString(reader[1]);
                    textLabelLinguaP = SQLUtility.GetString(reader[2]);

                    string CurrentLabel = string.Empty;

                    //Label particulare
                    if (string.IsNullOrEmpty(textLabelLinguaP))
                    {
                        CurrentLabel = textLabelLingua;
                    }
                    else
                    {
                        CurrentLabel = textLabelLinguaP;
                    }


                    // Dictionary.Add throws ArgumentException if the same code appears twice for
                    // the language, so CLABE must be unique per CLING.
                    dbCollection.Add(reader.GetString(0), CurrentLabel);
                }
            }
            // Returned through the non-generic IDictionary; the underlying object is a
            // Dictionary<string, string>.
            return dbCollection;
        }

        /// <summary>
        /// Restituisce le label tradotte in base ai parametri indicati
        /// </summary>
        public List<MyMBLabel> GetLabels(int? IdLabel, String CodiceLabel, string CodiceLingua, bool? IsDefinitivoOProvvisorio, bool? IsSpecificoOGenerico)
        {
            // Every filter is optional: a null argument, bound as NULL, makes its IS NULL branch
            // true, so calling with all nulls returns every label.
            List<MyMBLabel> lstRet = new List<MyMBLabel>();
            //Eseguo costruzione statement GELABELA
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"  SELECT
                                        TB1.IDLAB 
                                       ,TB1.CLING
                                       ,TB1.CLABE
                                       ,TB1.RLABE_DLING
                                       ,TB1.RLABE_DLING_P
                                       ,TB1.BDEFI_OPROV
                                       ,TB1.BSPEC_OGENE
                                    FROM
                                        GELABELA TB1  
                                    WHERE
                                        (   @idlab IS NULL
                                         OR TB1.IDLAB = @idlab
                                        )
                                    AND (   @cling IS NULL
                                         OR TB1.CLING = @cling
                                        )
                                    AND (   @clabe IS NULL
                                         OR TB1.CLABE = @clabe
                                        )
                                    AND (   @bdefi_oprov IS NULL
                                         OR TB1.BDEFI_OPROV = @bdefi_oprov
                                        )
                                    AND (   @bspec_ogene IS NULL
                                         OR TB1.BSPEC_OGENE = @bspec_ogene
                                        )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "idlab", IdLabel);
                SupportDAL.AddParameter(cmd, "cling", CodiceLingua);
                SupportDAL.AddParameter(cmd, "clabe", CodiceLabel);
                SupportDAL.AddParameter(cmd, "bdefi_oprov", IsDefinitivoOProvvisorio);
                SupportDAL.AddParameter(cmd, "bspec_ogene", IsSpecificoOGenerico);
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                while (dr.Read())
                {
                    MyMBLabel l = new MyMBLabel();
                    l.IdLabel = SQLUtility.GetValue_int("IDLAB", dr);
                    // Convert.ToString maps NULL text columns to empty strings.
                    l.Lingua = System.Convert.ToString(dr["CLING"]);
                    l.Codice = System.Convert.ToString(dr["CLABE"]);
                    l.Valore = System.Convert.ToString(dr["RLABE_DLING"]);
                    l.ValorePersonalizzato = System.Convert.ToString(dr["RLABE_DLING_P"]);
                    // The two flags are decoded with GetValue_bool from their columns.
                    l.IsDefinitivoOProvvisorio = SQLUtility.GetValue_bool("BDEFI_OPROV", dr);
                    l.IsSpecificoOGenerico = SQLUtility.GetValue_bool("BSPEC_OGENE", dr);
                    lstRet.Add(l);
                }
            }
            return lstRet;
        }

        /// <summary>
        /// IDLAB is not generated here; the value in l.IdLabel is written as it is. GetNewIDLabel
        /// is the method here that proposes a new one.
        /// </summary>
        public void InsertLabel(MyMBLabel l)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @" INSERT INTO 
                                                GELABELA
                                                ( CLABE
                                                 ,CLING
                                                 ,RLABE_DLING
                                                 ,RLABE_DLING_P
                                                 ,IDLAB
                                                 ,BDEFI_OPROV
                                                 ,BSPEC_OGENE
                                                )
                                                VALUES
                                                ( @clabe
                                                 ,@cling
                                                 ,@rlabe_Dling
                                                 ,@rlabe_Dling_P
                                                 ,@idlab
                                                 ,@bdefi_oprov
                                                 ,@bspec_ogene
                                                )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "clabe", l.Codice);
                SupportDAL.AddParameter(cmd, "cling", l.Lingua);
                SupportDAL.AddParameter(cmd, "rlabe_Dling", l.Valore);
                SupportDAL.AddParameter(cmd, "rlabe_Dling_P", l.ValorePersonalizzato);
                SupportDAL.AddParameter(cmd, "idlab", l.IdLabel);
                SupportDAL.AddParameter(cmd, "bdefi_oprov", l.IsDefinitivoOProvvisorio);
                SupportDAL.AddParameter(cmd, "bspec_ogene", l.IsSpecificoOGenerico);
                cmd.ExecuteNonQuery();
            }
        }

        public void UpdateLabel(MyMBLabel l)
        {
            // Matched by IDLAB and CLING, so the code CLABE can be changed while the id and the
            // language stay fixed.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"      UPDATE
                                             GELABELA 
                                         SET
                                             CLABE = @clabe
                                            ,RLABE_DLING = @rlabe_dling
                                            ,RLABE_DLING_P = @rlabe_dling_p
                                            ,BDEFI_OPROV = @bdefi_oprov
                                            ,BSPEC_OGENE = @bspec_ogene
                                         WHERE
                                             IDLAB = @idlab
                                         AND CLING = @cling"
                        , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                cmd.CommandType = CommandType.Text;


                SupportDAL.AddParameter(cmd, "idlab", l.IdLabel);
                SupportDAL.AddParameter(cmd, "cling", l.Lingua);
                SupportDAL.AddParameter(cmd, "clabe", l.Codice);
                SupportDAL.AddParameter(cmd, "rlabe_dling", l.Valore);
                SupportDAL.AddParameter(cmd, "rlabe_dling_p", l.ValorePersonalizzato);
                SupportDAL.AddParameter(cmd, "bdefi_oprov", l.IsDefinitivoOProvvisorio);
                SupportDAL.AddParameter(cmd, "bspec_ogene", l.IsSpecificoOGenerico);
                cmd.ExecuteNonQuery();
            }
        }

        public void DeleteLabel(int IdLabel, string CodiceLingua)
        {
            // Deletes one language version of a label; rows in other languages with the same IDLAB
            // remain.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"  DELETE FROM
                                            GELABELA
                                         WHERE
                                             IDLAB = @idlab
                                         AND CLING = @cling"
                        , SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                cmd.CommandType = CommandType.Text;
                SupportDAL.AddParameter(cmd, "idlab", IdLabel);
                SupportDAL.AddParameter(cmd, "cling", CodiceLingua);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The maximum is taken only among rows with the same specific/generic flag, so the two
        /// groups are numbered independently.
        /// </summary>
        public int GetNewIDLabel(bool IsSpecificoOGenerico)
        {
            int newID = 0;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @" SELECT
                                        MAX(ANA.IDLAB) AS IDLAB
                                    FROM
                                        GELABELA ANA
                                    WHERE
                                        ANA.BSPEC_OGENE = @bspec_ogene", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                cmd.CommandType = CommandType.Text;
                SupportDAL.AddParameter(cmd, "bspec_ogene", IsSpecificoOGenerico);
                // Without braces the using statement covers only the following if block; the
                // reader is disposed right after it.
                using (SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd))

                if (dr.HasRows)
                {
                    dr.Read();
                    // A NULL maximum, which is what MAX gives when no row matches, becomes 0.
                    newID = SQLUtility.GetIntWithNulleq0(dr["IDLAB"]);
                };
            }
            //Se ancora non c'è il record nella tabella della lingua di riferimento in uso, 
            //allora gli assegno 1000000 come cifra di default (per i record generici) in modo da evitare 
            //un'alta probabilità di collisione di ID con il file _SYS.
            if (newID == 0 && !IsSpecificoOGenerico)
                return 1000000;

            // Otherwise the result is one above the maximum: a maximum of 1000041 gives 1000042,
            // and a specific group with no rows starts at 1.
            return ++newID;
        }

        /// <summary>
        /// Restituisce le label di base tradotte nella lingua indicata, lette dal file di sistema
        /// </summary>
        public IDictionary GetLabelsDiBase(string CodiceLingua)
        {
            // Same code-to-text mapping as GetLabels, but read from GELABELB in the system
            // database file.
            Dictionary<string, string> dbCollection = new Dictionary<string, string>();

            // Opens a dedicated connection whose data source is MYMB_SYS01.s3db, derived from the
            // environment's connection string, and disposes it at the end of the block, so the
            // shared connection is not involved.
            using (SqliteConnection conn = new SqliteConnection(SQLiteUtility.CreateNewConnecctionStringFromConnectionStringAndDataSourceNoPath(this.Ambiente.SQLiteConnectionString, "MYMB_SYS01.s3db")))
            {
                string textLabelLingua = string.Empty;
                string textLabelLinguaP = string.Empty;

                string SQLStatement = @"  SELECT
                                ANA.CLABE
                               ,ANA.RLABE_DLING
                               ,ANA.RLABE_DLING_P
                            FROM
                                GELABELB ANA    
                            WHERE
                                ANA.CLING = @cling";

                // The new connection is created closed, so it is opened before the command runs.
                conn.Open();

                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, conn))
                {
                    SupportDAL.AddParameter(cmd, "cling", CodiceLingua);
                    SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(cmd);

                    while (reader.Read())
                    {
                        textLabelLingua = SQLUtility.GetString(reader[1]);
                        textLabelLinguaP = SQLUtility.GetString(reader[2]);

                        string CurrentLabel = string.Empty;

                        //Label particolare
                        if (string.IsNullOrEmpty(textLabelLinguaP))
                        {
                            CurrentLabel = textLabelLingua;
                        }
                        else
                        {
                            CurrentLabel = textLabelLinguaP;
                        }

                        // As in GetLabels, a duplicate code for the language makes Dictionary.Add
                        // throw.
                        dbCollection.Add(reader.GetString(0), CurrentLabel);
                    }
                }
            }
            return dbCollection;
        }

        #endregion GELABEL

        #region GESTILIX

        public List<StyleGUI> GetStili(string CodiceStile, TipoCampoGui tc)
        {
            // Returns styles filtered by optional code and field type, ordered by code and type.
            List<StyleGUI> lstRet = new List<StyleGUI>();

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        ANA.CSTIL
                                       ,ANA.CTIPO_DFIEL
                                       ,ANA.TSTIL
                                       ,ANA.TEXTCOLOR
                                       ,ANA.BACKGROUNDCOLOR
                                       ,ANA.BORDERCOLOR
                                       ,ANA.BORDERRADIUS
                                       ,ANA.BORDERWIDTH
                                       ,ANA.FONTSIZE
                                       ,ANA.FONTATTRIBUTES
                                    FROM
                                        GESTILIX ANA    
                                    WHERE
                                        (   @cstil IS NULL
                                         OR ANA.CSTIL = @cstil
                                        )
                                   AND  (   @ctipo_dfiel IS NULL
                                         OR ANA.CTIPO_DFIEL = @ctipo_dfiel
                                        )
                                    ORDER BY
                                        ANA.CSTIL
                                       ,ANA.CTIPO_DFIEL", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // A null style code, bound as NULL, disables the code filter.
                SupportDAL.AddParameter(cmd, "cstil", CodiceStile);
                // Empty binds an empty string, which AddParameter turns into NULL: every type.
                if (tc == TipoCampoGui.Empty)
                    SupportDAL.AddParameter(cmd, "ctipo_dfiel", string.Empty);
                else
                    SupportDAL.AddParameter(cmd, "ctipo_dfiel", FieldGUI.GetCodiceFromTipo(tc));

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                while (dr.Read())
                {
                    StyleGUI stile = new StyleGUI();
                    stile.Codice = Convert.ToString(dr["CSTIL"]);
                    // The field type code is converted with the same FieldGUI helper used for form
                    // fields.
                    stile.Tipo = FieldGUI.GetTipoFromCodice(Convert.ToString(dr["CTIPO_DFIEL"]));
                    stile.Descrizione = Convert.ToString(dr["TSTIL"]);
                    stile.TextColor = Convert.ToString(dr["TEXTCOLOR"]);
                    stile.BackgroundColor = Convert.ToString(dr["BACKGROUNDCOLOR"]);
                    stile.BorderColor = Convert.ToString(dr["BORDERCOLOR"]);
                    stile.BorderRadius = Convert.ToString(dr["BORDERRADIUS"]);
                    stile.BorderWidth = Convert.ToString(dr["BORDERWIDTH"]);
                    stile.FontSize = Convert.ToString(dr["FONTSIZE"]);
                    stile.FontAttributes = Convert.ToString(dr["FONTATTRIBUTES"]);
                    lstRet.Add(stile);
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Inserts one style keyed by code and field type; the type is stored as its code.
        /// </summary>
        public void InsertStile(StyleGUI s)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @" INSERT INTO 
                                                GESTILIX
                                                ( CSTIL
                                                 ,CTIPO_DFIEL
                                                 ,TSTIL
                                                 ,TEXTCOLOR
                                                 ,BACKGROUNDCOLOR
                                                 ,BORDERCOLOR
                                                 ,BORDERRADIUS
                                                 ,BORDERWIDTH
                                                 ,FONTSIZE
                                                 ,FONTATTRIBUTES
                                                )
                                                VALUES
                                                ( @cstil          
                                                 ,@ctipo_dfiel    
                                                 ,@tstil          
                                                 ,@textcolor      
                                                 ,@backgroundcolor
                                                 ,@bordercolor    
                                                 ,@borderradius   
                                                 ,@borderwidth    
                                                 ,@fontsize       
                                                 ,@fontattributes
                                                )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "cstil", s.Codice);
                SupportDAL.AddParameter(cmd, "ctipo_dfiel", FieldGUI.GetCodiceFromTipo(s.Tipo));
                SupportDAL.AddParameter(cmd, "tstil", s.Descrizione);
                SupportDAL.AddParameter(cmd, "textcolor", s.TextColor);
                SupportDAL.AddParameter(cmd, "backgroundcolor", s.BackgroundColor);
                SupportDAL.AddParameter(cmd, "bordercolor", s.BorderColor);
                SupportDAL.AddParameter(cmd, "borderradius", s.BorderRadius);
                SupportDAL.AddParameter(cmd, "borderwidth", s.BorderWidth);
                SupportDAL.AddParameter(cmd, "fontsize", s.FontSize);
                SupportDAL.AddParameter(cmd, "fontattributes", s.FontAttributes);
                cmd.ExecuteNonQuery();
            }
        }

        public void UpdateStile(StyleGUI s)
        {
            // Matched by style code and field type, so neither can change through an update; only
            // the description and the visual attributes are rewritten.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"  UPDATE
                                             GESTILIX
                                         SET
                                             TSTIL           = @tstil              
                                            ,TEXTCOLOR       = @textcolor          
                                            ,BACKGROUNDCOLOR = @backgroundcolor    
                                            ,BORDERCOLOR     = @bordercolor        
                                            ,BORDERRADIUS    = @borderradius       
                                            ,BORDERWIDTH     = @borderwidth        
                                            ,FONTSIZE        = @fontsize           
                                            ,FONTATTRIBUTES  = @fontattributes     
                                         WHERE
                                             CSTIL = @cstil
                                         AND CTIPO_DFIEL = @ctipo_dfiel", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "cstil", s.Codice);
                SupportDAL.AddParameter(cmd, "ctipo_dfiel", FieldGUI.GetCodiceFromTipo(s.Tipo));
                SupportDAL.AddParameter(cmd, "tstil", s.Descrizione);
                SupportDAL.AddParameter(cmd, "textcolor", s.TextColor);
                SupportDAL.AddParameter(cmd, "backgroundcolor", s.BackgroundColor);
                SupportDAL.AddParameter(cmd, "bordercolor", s.BorderColor);
                SupportDAL.AddParameter(cmd, "borderradius", s.BorderRadius);
                SupportDAL.AddParameter(cmd, "borderwidth", s.BorderWidth);
                SupportDAL.AddParameter(cmd, "fontsize", s.FontSize);
                SupportDAL.AddParameter(cmd, "fontattributes", s.FontAttributes);
                cmd.ExecuteNonQuery();
            }
        }

        public void DeleteStile(string CodiceStile, TipoCampoGui tc)
        {
            // Both keys are required; unlike GetStili, there is no way here to leave the type
            // open.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"  DELETE FROM
                                            GESTILIX
                                         WHERE
                                             CSTIL = @cstil
                                         AND CTIPO_DFIEL = @ctipo_dfiel", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;
                SupportDAL.AddParameter(cmd, "cstil", CodiceStile);
                SupportDAL.AddParameter(cmd, "ctipo_dfiel", FieldGUI.GetCodiceFromTipo(tc));
                cmd.ExecuteNonQuery();
            }
        }

        #endregion GESTILIX

        #region GEFUNZIO

        public List<Funzione> GetListaFunzioni(int? CodiceFunzione)
        {
            // A null CodiceFunzione, bound as NULL, returns every function ordered by code; a
            // value returns only rows with that code.
            List<Funzione> lstRet = new List<Funzione>();
            #region Lettura campo

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @" SELECT
                                       ANA.CFUNZ
                                      ,ANA.CTIPO_DFUNZ
                                      ,ANA.RFUNZ
                                      ,ANA.TFUNZ
                                      ,ANA.DINSE
                                      ,ANA.TFUNZ_XINST
                                      ,ANA.BTIPO_DUTIL
                                      ,ANA.NLICE_DUTIL
                                      ,ANA.DINIZ_SUTIL
                                      ,ANA.DFINE_SUTIL
                                      ,ANA.DINSE_XINST
                                      ,ANA.CKEYX_DINST
                                      ,ANA.BATTI
                                      ,ANA.DAGGI
                                    FROM
                                        GEFUNZIO ANA    
                                    WHERE
                                        (   @cfunz IS NULL
                                         OR ANA.CFUNZ = @cfunz
                                        )
                                    ORDER BY
                                        ANA.CFUNZ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                while (dr.Read())
                {
                    var ret = new Funzione();

                    ret.Codice = SQLUtility.GetInt(dr["CFUNZ"]);
                    ret.Tipo = SQLUtility.GetString(dr["CTIPO_DFUNZ"]);
                    ret.Descrizione = SQLUtility.GetString(dr["RFUNZ"]);
                    ret.DescrizioneEstesa = SQLUtility.GetString(dr["TFUNZ"]);
                    ret.DataInserimentoFunzione = SQLUtility.GetDateTimeOrNull(dr["DINSE"]);
                    ret.DescrizioneXInstallazione = SQLUtility.GetString(dr["TFUNZ_XINST"]);
                    ret.TipoUtilizzo = SQLUtility.GetString(dr["BTIPO_DUTIL"]);
                    // A NULL licence count becomes 0.
                    ret.NrLicenzeXInstallazione = SQLUtility.GetIntWithNulleq0(dr["NLICE_DUTIL"]);
                    ret.DataInizioUtilizzo = SQLUtility.GetDateTimeOrNull(dr["DINIZ_SUTIL"]);
                    ret.DataFineUtilizzo = SQLUtility.GetDateTimeOrNull(dr["DFINE_SUTIL"]);
                    ret.DataInserimentoFunzione = SQLUtility.GetDateTimeOrNull(dr["DINSE_XINST"]);
                    ret.InstallationKey = SQLUtility.GetString(dr["CKEYX_DINST"]);
                    // BATTI is decoded with the one-argument GetBoolean overload.
                    ret.IsFunzioneAttivaXInstallazione = SQLUtility.GetBoolean(dr["BATTI"]);
                    ret.DataUltimoAggiornamento = SQLUtility.GetDateTimeOrNull(dr["DAGGI"]);

                    lstRet.Add(ret);
                }
            }

            #endregion
            return lstRet;
        }

        /// <summary>
        /// Restituisce true o false se la funzione richiesta è abilitata e nel range di validità.
        /// </summary>
        public bool IsFunzioneAbilitataXUtente(IAmbiente Ambiente, int IdFunzione, string CodiceUtenteInterno)
        {
            // Uses the Ambiente passed in, not the instance field, for both the connection string
            // and the company code.
            bool bRet = false;

            #region Lettura campo

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        FUN.DINIZ_SUTIL
                                       ,FUN.DFINE_SUTIL
                                    FROM
                                        MYUTENTI UTE
                                       ,GEFUXRUO FXR
                                       ,GEFUNZIO FUN
                                    WHERE
                                        UTE.CSOCI = @csoci
                                    AND UTE.CUSER = @cuser
                                    AND UTE.BDELE = 'S'
                                    AND FXR.CSOCI = UTE.CSOCI
                                    AND FXR.CFUNZ = FUN.CFUNZ
                                    AND FXR.BATTI = 'S'
                                    AND FUN.CFUNZ = @cfunz", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cuser", CodiceUtenteInterno);
                SupportDAL.AddParameter(cmd, "cfunz", IdFunzione);
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                // Only the first returned row is examined; no row at all means the function is not
                // enabled.
                if (dr.Read())
                {
                    // A missing start date becomes DateTime.MinValue and a missing end date
                    // DateTime.MaxValue, so open-ended limits never exclude the current moment.
                    DateTime datIni = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DINIZ_SUTIL"]);
                    DateTime datFine = SQLUtility.GetDateTimeWithNulleqMaxValue(dr["DFINE_SUTIL"]);
                    DateTime datAds = DateTime.Now;
                    // Both limits are inclusive, and the comparison uses the local machine time
                    // taken just above.
                    if (datAds >= datIni && datAds <= datFine)
                    {
                        bRet = true;
                    }
                    else
                    {
                        bRet = false;
                    }
                }
                else
                {
                    bRet = false;
                }
            }

            #endregion

            return bRet;
        }

        #endregion

        #region Info GUI

        /// <summary>
        /// Restituisce la lista delle società
        /// </summary>
        public List<Societa> GetListaSocieta()
        {
            // Lists every company in MYSOCIET ordered by code; NULL text columns become empty
            // strings.
            List<Societa> lista = new List<Societa>();
            //Eseguo costruzione statement MYSOCIET
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand("SELECT\r\n                                        SOC.*\r\n                                    FROM\r\n                                        MYSOCIET SOC\r\n                                    ORDER BY\r\n                                        SOC.CSOCI ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                cmd.CommandType = CommandType.Text;
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);


                while (dr.Read())
                {
                    Societa obj = new Societa();
                    obj.Codice = Convert.ToString(dr["CSOCI"]);
                    obj.RagioneSociale = Convert.ToString(dr["TRASO_DSOCI"]);
                    obj.DescrizioneIndirizzo = Convert.ToString(dr["TINDI_DSOCI"]);
                    lista.Add(obj);
                }
            }
            return lista;
        }

        /// <summary>
        /// Restituisce liste lingue
        /// </summary>
        public List<Lingua> GetListaLingue()
        {
            // Returns only active languages other than code '0'. A language whose BUSAT_XDEFA is
            // 'S' comes first, because 'S' sorts after 'N' and the order is descending; ties are
            // ordered by code.
            List<Lingua> lista = new List<Lingua>();
            //Eseguo costruzione statement ANLINGUE
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand("SELECT\r\n                                        LIN.CLING\r\n                                        ,LIN.TLING\r\n                                        ,LIN.BUSAT_XDEFA\r\n                                    FROM\r\n                                        ANLINGUE LIN\r\n                                    WHERE\r\n                                        LIN.BATTI = 'S'\r\n                                    AND LIN.CLING <> '0'\r\n                                    ORDER BY\r\n                                        LIN.BUSAT_XDEFA DESC\r\n                                        ,LIN.CLING ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {

                cmd.CommandType = CommandType.Text;
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);


                while (dr.Read())
                {
                    Lingua l = new Lingua();
                    l.Codice = dr["CLING"].ToString();
                    l.Descrizione = dr["TLING"].ToString();
                    // Only the exact text "S" marks the default language.
                    l.IsUsatoXDefault = dr["BUSAT_XDEFA"].ToString() == "S";
                    lista.Add(l);
                }
            }
            return lista;
        }

        #endregion

        #region  Numeratori

        /// <summary>
        /// Restituisce il prossimo valore del numeratore indicato, creando il numeratore se non presente
        /// </summary>
        /// <param name="IdNumeratore">ID Numeratore da utilizzare</param>
        public int GetNumeratoreNextVal(string IdNumeratore)
        {
            // Returns the next value of a named counter, creating the counter at 1 when it does
            // not exist yet.
            int IDPRO = 0;
            bool insert = false;
            //Incremento il valore della tab dei numeratori o ne creo uno nuovo se non c'è
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(" SELECT IDPRO FROM A_GENUMERA WHERE IDNUM = @idnum", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "idnum", IdNumeratore);
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);
                if (dr.HasRows)
                {
                    dr.Read();
                    // A row whose IDPRO is NULL counts as 0, so it also yields 1.
                    IDPRO = dr[0] == DBNull.Value ? 0 : Convert.ToInt32(dr[0]);
                }
                else { insert = true; }
                // The reader is closed before the same command object is reused for the write.
                dr.Close();
                // One increment serves both paths: a stored 7 becomes 8, and a new counter starts
                // at 1.
                IDPRO = ++IDPRO;

                // The command text is replaced, but the idnum parameter bound for the SELECT stays
                // on the command and serves the UPDATE or the INSERT as well.
                if (!insert)
                    cmd.CommandText = @"UPDATE A_GENUMERA SET IDPRO = @idpro, DAGGI = @daggi WHERE IDNUM = @idnum";
                else
                    cmd.CommandText = @"INSERT INTO A_GENUMERA (IDNUM, IDPRO, DAGGI) 
                                        VALUES(@idnum, @idpro, @daggi)";

                SupportDAL.AddParameter(cmd, "idpro", IDPRO);
                // DAGGI takes the local time from .NET here, whereas the configuration writers let
                // SQLite stamp it.
                SupportDAL.AddParameter(cmd, "daggi", DateTime.Now);
                cmd.ExecuteNonQuery();
            }

            return IDPRO;
        }

        #endregion

        #region Record
        /// <summary>
        /// Restituisce i record della tabella MYRECORD per il tipo e, opzionalmente, l'elemento indicati
        /// </summary>
        public List<Gerecord> GetGerecord(string TipoRecord, string ElementoRecord)
        {
            //List con risultati
            List<Gerecord> lstGerecord = new List<Gerecord>();
            // Builds the query in steps: company and type always, element optionally, then
            // ordering by element.
            string ClausolaElementoRecord = string.Empty;

            //SQL
            string strSQLStatement = @"SELECT
			           GER.CTIPO_DRECO
                      ,GER.CELEM_DRECO
                      ,GER.TNOTA_SALFA_1
                      ,GER.TNOTA_SALFA_2
                      ,GER.TNOTA_SALFA_3
                      ,GER.TNOTA_SALFA_4
                      ,GER.TNOTA_SALFA_5
                      ,GER.TNOTA_SNUME_1
                      ,GER.TNOTA_SNUME_2
                      ,GER.TNOTA_SNUME_3
                      ,GER.TNOTA_SNUME_4
                      ,GER.TNOTA_SNUME_5
                      ,GER.TNOTA_SLUNG_1
                   FROM 
                       MYRECORD GER 
                   WHERE
                       GER.CSOCI = @csoci
                   AND GER.CTIPO_DRECO = @ctipo_dreco";



            // The element filter is optional: a null or empty ElementoRecord returns every element
            // of the type.
            if (!string.IsNullOrEmpty(ElementoRecord))
            {
                ClausolaElementoRecord = @"AND GER.CELEM_DRECO = @celem_dreco";
                SupportDAL.AccodaSQLStatement(ref strSQLStatement, ClausolaElementoRecord);
            }

            ClausolaElementoRecord = @"ORDER BY 
                                    GER.CELEM_DRECO";

            // ORDER BY is appended after the optional filter so that the clauses stay in a valid
            // order.
            SupportDAL.AccodaSQLStatement(ref strSQLStatement, ClausolaElementoRecord);

            //Eseguo costruzione statement
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(strSQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ctipo_dreco", TipoRecord);

                // Bound under the same test that added the clause above, so the text and the
                // parameters always agree.
                if (!string.IsNullOrEmpty(ElementoRecord))
                {
                    SupportDAL.AddParameter(cmd, "celem_dreco", ElementoRecord);
                }

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                while (dr.Read())
                {
                    Gerecord itm = new Gerecord();
                    itm.TipoRecord = SQLUtility.GetString(dr["CTIPO_DRECO"]);
                    itm.ElementoRecord = SQLUtility.GetString(dr["CELEM_DRECO"]);
                    itm.Alfa01 = SQLUtility.GetString(dr["TNOTA_SALFA_1"]);
                    itm.Alfa02 = SQLUtility.GetString(dr["TNOTA_SALFA_2"]);
                    itm.Alfa03 = SQLUtility.GetString(dr["TNOTA_SALFA_3"]);
                    itm.Alfa04 = SQLUtility.GetString(dr["TNOTA_SALFA_4"]);
                    itm.Alfa05 = SQLUtility.GetString(dr["TNOTA_SALFA_5"]);
                    // The numeric notes are nullable decimals, and NULL stays null.
                    itm.Nume01 = SQLUtility.GetDecimalOrNull(dr["TNOTA_SNUME_1"]);
                    itm.Nume02 = SQLUtility.GetDecimalOrNull(dr["TNOTA_SNUME_2"]);
                    itm.Nume03 = SQLUtility.GetDecimalOrNull(dr["TNOTA_SNUME_3"]);
                    itm.Nume04 = SQLUtility.GetDecimalOrNull(dr["TNOTA_SNUME_4"]);
                    itm.Nume05 = SQLUtility.GetDecimalOrNull(dr["TNOTA_SNUME_5"]);
                    itm.NotaLunga = SQLUtility.GetString(dr["TNOTA_SLUNG_1"]);

                    lstGerecord.Add(itm);
                }
                dr.Dispose();
            }

            return lstGerecord;
        }

        #endregion

        #region COPIA-INCOLLA

        /// <summary>
        /// Torna il record relativo a quell'ID di DBIFNO
        /// </summary>
        public MyDbInfo GetDbInfo(int dbInfoId)
        {
            // Starts from an empty MyDbInfo, so an unknown id returns that empty object rather
            // than null; if several rows shared the IDREC, the last one read would win.
            MyDbInfo dbInfo = new MyDbInfo();

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"SELECT
			                           IDREC
                                      ,KVERS_DDABA
                                      ,DAGGI_DDABA
                                      ,TVERS_DDABA
                                   FROM 
                                       MYDBINFO
                                   WHERE
                                       IDREC = @idrec", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "idrec", dbInfoId);

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                while (dr.Read())
                {
                    dbInfo.IdRec = SQLUtility.GetIntWithNulleq0(dr["IDREC"]);
                    dbInfo.KversDdaba = SQLUtility.GetString(dr["KVERS_DDABA"]);
                    // A NULL DAGGI_DDABA becomes DateTime.MinValue.
                    dbInfo.DaggiDaba = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DAGGI_DDABA"]);
                    dbInfo.TversDdaba = SQLUtility.GetString(dr["TVERS_DDABA"]);
                }
                dr.Dispose();
            }
            return dbInfo;
        }

        #endregion

        #region MyDt Methods

        /// <summary>
        /// Restituisce un valore di parametro di configurazione 
        /// </summary>
        public ParametroConfig GetParametroDataConfig(string idParametro)
        {
            #region Statement

            // Same lookup as GetParametroDiretto but on MYDTCONF; it returns null when the id is
            // missing.
            string SQLString = @"SELECT 
                                      CON.TVALO AS TVALO
                                     ,CON.QVALO AS QVALO
                                     ,CON.DVALO AS DVALO
                                     ,CON.TPARA AS TPARA
                                 FROM 
                                     MYDTCONF CON
                                 WHERE
                                     CON.CPARA = @idpar";
            #endregion

            //Eseguo costruzione statement
            ParametroConfig objRisultato = null;
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLString, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "idpar", idParametro);

                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);

                // Only the first row is read; NULL values are handled by the SQLUtility helpers
                // instead of being compared with DBNull.
                if (dr.HasRows)
                {
                    dr.Read();
                    objRisultato = new ParametroConfig();
                    objRisultato.tvalo = SQLUtility.GetString(dr["TVALO"]);
                    objRisultato.qvalo = SQLUtility.GetDecimalOrNull(dr["QVALO"]);
                    objRisultato.dvalo = SQLUtility.GetDateTimeOrNull(dr["DVALO"]);
                    objRisultato.tpara = SQLUtility.GetString(dr["TPARA"]);
                }
                cmd.Dispose();
                dr.Dispose();
            }
            return objRisultato;
        }

        /// <summary>
        /// Scrive un parametro di configurazione dati, sostituendo quello eventualmente presente
        /// </summary>
        public void SetParametroDataConfig(ParametroConfig Parametro)
        {
            string SQLStatement = string.Empty;

            // As in SetParametroDiretto, the value is replaced by a delete followed by a separate
            // insert, so a failed insert leaves the id without a row.
            string SQLCheck = @"			DELETE FROM MYDTCONF WHERE CPARA = @idpar";
            SqliteConnection defaultConnection = SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLCheck, defaultConnection))
            {
                SupportDAL.AddParameter(cmd, "idpar", Parametro.idParametro);
                cmd.ExecuteNonQuery();
            }

            // DAGGI is stamped by SQLite with the local time when the row is inserted.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"INSERT INTO
                                MYDTCONF
                                ( CPARA
                                 ,TPARA
                                 ,BTIPO_DPARA
                                 ,TVALO
                                 ,QVALO
                                 ,DVALO
                                 ,DAGGI
                                )
                                VALUES
                                ( @idpar
                                 ,@tpara
                                 ,@btipo_dpara
                                 ,@tvalo
                                 ,@qvalo
                                 ,@dvalo  
                                 ,DATETIME('NOW', 'LOCALTIME')
                                )", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "idpar", Parametro.idParametro);
                SupportDAL.AddParameter(cmd, "tpara", Parametro.tpara);
                SupportDAL.AddParameter(cmd, "btipo_dpara", Parametro.btipo_dpara);
                SupportDAL.AddParameter(cmd, "tvalo", Parametro.tvalo);
                SupportDAL.AddParameter(cmd, "qvalo", Parametro.qvalo == null ? (decimal?)null : (decimal?)Parametro.qvalo);
                SupportDAL.AddParameter(cmd, "dvalo", Parametro.dvalo == null ? (DateTime?)null : (DateTime?)Parametro.dvalo);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
        }

        #endregion
    }
}

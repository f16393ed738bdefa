/*
 * Reads article lookup data for the current company from a SQLite database and maps each row into
 * an entity. The data covers type families, article types, states, management types, groups,
 * brands, stock balances, and code or description suggestions. Every query runs on the connection
 * that SQLiteSingleConnection.GetConnection returns for the environment's connection string.
 * Queries that filter by company bind the current user's company code, and most lookup queries
 * keep only rows whose BDELE flag is 'S'. Each method builds a command, binds parameters, reads
 * the rows into a new list or array, and disposes the command through a using block or
 * try/finally. GetMarca and GetCondizioneArticoliPotenzialmenteInPromozione touch no database and
 * only build strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : IArticoloDAL
    {

        /// <summary>
        /// Returns the leading part of an article code, cut to the configured brand-prefix length.
        /// With a length of 3, "ABC123" gives "ABC", and "AB" is shorter than the limit, so it
        /// comes back whole. A configured length of 0 gives an empty string, because every code's
        /// length is at least 0 and Substring(0, 0) is taken. A null codice throws on the Length
        /// read.
        /// </summary>
        public string GetMarca(string codice)
        {
            string ret = string.Empty;

            // Substring throws when its length exceeds the string, so shorter codes must take this
            // branch and return the full code.
            if (codice.Length < this.Ambiente.ParametriDAL.NumeroCaratteriXPrecodiceArticolo)
            {
                ret = codice.Substring(0, codice.Length);
            }
            else
            {
                ret = codice.Substring(0, this.Ambiente.ParametriDAL.NumeroCaratteriXPrecodiceArticolo);
            }

            return ret;
        }

        /// <summary>
        /// Lists the article type families of the current company, ordered by code, with one entity
        /// per row.
        /// </summary>
        public List<TipoTipologiaArticolo> GetListaTipiTipologiaArticolo()
        {
            List<TipoTipologiaArticolo> list = new List<TipoTipologiaArticolo>();

            using (var cmd = SQLiteUtility.SQLiteCommand(
                     @"   SELECT
                                                TPA.CTIPO_DTPAR
                                               ,TPA.TTIPO_DTPAR
                                            FROM
                                                MYTPTPAR TPA
                                            WHERE 
                                                TPA.CSOCI = @csoci
                                            AND TPA.BDELE = 'S'
                                            ORDER BY
                                                TPA.CTIPO_DTPAR",
                     SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                while (reader.Read())
                {
                    TipoTipologiaArticolo item = new TipoTipologiaArticolo();
                    // Convert.ToString on a DBNull column value yields an empty string, so NULL
                    // codes or descriptions become "" rather than null.
                    item.Codice = Convert.ToString(reader["CTIPO_DTPAR"]);
                    item.Descrizione = Convert.ToString(reader["TTIPO_DTPAR"]);

                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Lists article types, either all of them or only those of the family passed in. Each item
        /// carries the family description taken from the joined family table.
        /// </summary>
        public List<TipoArticolo> GetListaTipiArticolo(TipoTipologiaArticolo tta)
        {
            List<TipoArticolo> list = new List<TipoArticolo>();

            // The LEFT OUTER JOIN keeps an article type even when its family row is missing or not
            // flagged 'S'. In that case TTIPO_DTPAR comes back NULL for that row.
            using (var cmd = SQLiteUtility.SQLiteCommand(
                     @"   SELECT
                                                TPA.CTIPO_DARTI
                                               ,TPA.TTIPO_DARTI
                                               ,TPA.OARTI_SPROT
                                               ,TPA.CTIPO_DTPAR
                                               ,TTA.TTIPO_DTPAR
                                            FROM
                                                MYTPARTI TPA  LEFT OUTER JOIN
                                                MYTPTPAR TTA ON (TTA.CSOCI = TPA.CSOCI AND TTA.CTIPO_DTPAR = TPA.CTIPO_DTPAR AND TTA.BDELE = 'S')
                                            WHERE
                                                TPA.CSOCI = @csoci
                                            AND (   @ctipo_dtpar IS NULL
                                                 OR TPA.CTIPO_DTPAR = @ctipo_dtpar
                                                )
                                            AND TPA.BDELE = 'S'
                                            ORDER BY
                                                TPA.CTIPO_DARTI",
                     SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // A null tta binds an empty string, which AddParameter turns into DBNull, so
                // "@ctipo_dtpar IS NULL" is true and every type is returned.
                SupportDAL.AddParameter(cmd, "@ctipo_dtpar", (tta == null ? string.Empty : tta.Codice));
                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                while (reader.Read())
                {
                    TipoArticolo item = new TipoArticolo();
                    item.Codice = Convert.ToString(reader["CTIPO_DARTI"]);
                    item.Descrizione = Convert.ToString(reader["TTIPO_DARTI"]);
                    item.CodiceInternoArticoloPrototipo = Convert.ToString(reader["OARTI_SPROT"]);

                    item.CodiceTipoTipologia = Convert.ToString(reader["CTIPO_DTPAR"]);
                    // This column can be NULL because of the outer join, so it is read through
                    // SQLUtility.GetString, unlike the plain Convert.ToString used for the other
                    // columns.
                    item.DescrizioneTipoTipologia = SQLUtility.GetString(reader["TTIPO_DTPAR"], false);

                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Looks up the family code of one article type for the current company. It returns an
        /// empty string when no matching row with BDELE = 'S' exists.
        /// </summary>
        public string GetTipoTipologiaFromTipoArticolo(string CodiceTipoArticolo)
        {
            string ret = string.Empty;

            using (var cmd = SQLiteUtility.SQLiteCommand(
                         @"         SELECT
                                                TPA.CTIPO_DTPAR
                                            FROM
                                                MYTPARTI TPA
                                            WHERE
                                                TPA.CSOCI = @csoci
                                            AND TPA.CTIPO_DARTI = @ctipo_darti
                                            AND TPA.BDELE = 'S'",
                         SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "@ctipo_darti", CodiceTipoArticolo);
                using (var reader = SupportDAL.GetDataReader(cmd))
                if (reader.HasRows)
                {
                    reader.Read();
                    ret = SQLUtility.GetString(reader["CTIPO_DTPAR"], false);
                }
            }

            return ret;
        }

        /// <summary>
        /// Lists article states for the current company, with their substitution and blocking
        /// flags.
        /// </summary>
        public List<StatoArticolo> GetListaStatiArticolo()
        {
            StatoArticolo statoArticolo;
            List<StatoArticolo> ret = new List<StatoArticolo>();
            // The NOT EXISTS subquery drops any state listed in MYPUSTAR for function 9101, rule
            // 0, user 0 and a section row between 0 and 49 inclusive. Those states never reach the
            // returned list.
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"SELECT
                                             ANA.CSTAT_DARTI
                                            ,ANA.TSTAT_DARTI
                                            ,ANA.BSOST_SFGIA
                                            ,ANA.BSOST_SIMME
                                            ,ANA.BBLOC_IACQU
                                            ,ANA.BBLOC_IUTIL
                                            ,ANA.BBLOC_IPROD
                                            ,ANA.BBLOC_IVEND
                                        FROM
                                            MYSTARTI ANA
                                        WHERE
                                            ANA.CSOCI = @csoci
                                        AND ANA.BDELE = 'S'
                                        AND NOT EXISTS (SELECT
                                                           1
                                                       FROM
                                                           MYPUSTAR PRU
                                                       WHERE
                                                           PRU.CSOCI = ANA.CSOCI
                                                       AND PRU.CFUNZ = 9101                                                 
                                                       AND PRU.CRULE = 0
                                                       AND PRU.CUSER = 0      
                                                       AND PRU.NRIGA_DSEZI BETWEEN 0 AND 49
                                                       AND PRU.CSTAT_DARTI = ANA.CSTAT_DARTI
                                                      )
                                        ORDER BY
                                            ANA.CSTAT_DARTI", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
                // The try/finally does the same work as the using blocks elsewhere. The command is
                // disposed even if binding or reading throws, and the exception still reaches the
                // caller.
                try
                {
                    SupportDAL.AddParameter(cmd, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                    SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                    while (reader.Read())
                    {
                        statoArticolo = new StatoArticolo();
                        statoArticolo.Codice = Convert.ToString(reader["CSTAT_DARTI"]);
                        statoArticolo.Descrizione = Convert.ToString(reader["TSTAT_DARTI"]);
                        // The flags are copied as raw column strings, not converted to bool.
                        // Callers compare the text themselves, and a NULL flag arrives as "".
                        statoArticolo.FlagSostituzioneFineGiacenza = Convert.ToString(reader["BSOST_SFGIA"]);
                        statoArticolo.FlagSostituzioneFineImmediata = Convert.ToString(reader["BSOST_SIMME"]);
                        statoArticolo.FlagBloccoAcquisto = Convert.ToString(reader["BBLOC_IACQU"]);
                        statoArticolo.FlagBloccoUtilizzo = Convert.ToString(reader["BBLOC_IUTIL"]);
                        statoArticolo.FlagBloccoProduzione = Convert.ToString(reader["BBLOC_IPROD"]);
                        statoArticolo.FlagBloccoVendita = Convert.ToString(reader["BBLOC_IVEND"]);

                        ret.Add(statoArticolo);
                    }
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }

            return ret;
        }

        /// <summary>
        /// Lists article management categories for the current company, ordered by code. Each
        /// entity also carries the linked lot-management category code.
        /// </summary>
        public List<TipoGestioneArticolo> GetListaTipiGestioneArticolo()
        {
            TipoGestioneArticolo tipoGestioneArticolo;
            List<TipoGestioneArticolo> ret = new List<TipoGestioneArticolo>();
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"  SELECT
                                                ANA.CCATE_SGESA
                                                ,ANA.TCATE_DGESA
                                                ,ANA.CCATE_SGESL
                                            FROM
                                                MYCATGAR ANA
                                            WHERE
                                                ANA.CSOCI = @csoci
                                            AND ANA.BDELE = 'S'
                                            ORDER BY
                                                ANA.CCATE_SGESA", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
                try
                {
                    SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                    SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                    while (reader.Read())
                    {
                        tipoGestioneArticolo = new TipoGestioneArticolo();
                        tipoGestioneArticolo.Codice = Convert.ToString(reader["CCATE_SGESA"]);
                        tipoGestioneArticolo.Descrizione = Convert.ToString(reader["TCATE_DGESA"]);
                        tipoGestioneArticolo.CodiceCategoriaGestioneLotto = Convert.ToString(reader["CCATE_SGESL"]);

                        ret.Add(tipoGestioneArticolo);
                    }
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }

            return ret;
        }
        /// <summary>
        /// Lists every article group of the current company. It converts the optional discount and
        /// date columns to nullable values and derives the flag for use in MyMB search.
        /// </summary>
        public List<GruppoArticolo> GetListaGruppiArticolo()
        {
            GruppoArticolo GruppoArticolo;
            List<GruppoArticolo> ret = new List<GruppoArticolo>();
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"  SELECT
                                                 ANA.CGRUP_DARTI
                                                ,ANA.TGRUP_DARTI
                                                ,ANA.BUTIL_XRICE
                                                ,ANA.PSCON_ORICA_M
                                                ,ANA.SUTIL
                                                ,ANA.FUTIL
                                                ,ANA.BUTIL_XMYMB
                                            FROM
                                                MYGRUART ANA
                                            WHERE
                                                ANA.CSOCI = @csoci
                                            AND ANA.BDELE = 'S'
                                            ORDER BY
                                                ANA.CGRUP_DARTI", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
            try
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                while (reader.Read())
                {
                    GruppoArticolo = new GruppoArticolo();
                    GruppoArticolo.Codice = Convert.ToString(reader["CGRUP_DARTI"]);
                    GruppoArticolo.Descrizione = Convert.ToString(reader["TGRUP_DARTI"]);
                    GruppoArticolo.CodiceCategoriaGestioneLotto = Convert.ToString(reader["BUTIL_XRICE"]);
                    // An empty string from ToString marks a NULL column, which maps to null.
                    // Otherwise the value goes through Convert.ToDecimal, so a stored 12.5 becomes
                    // 12.5m. A non-empty value that cannot be converted throws and ends the whole
                    // read.
                    GruppoArticolo.ScontoORicaricaMax = (reader["PSCON_ORICA_M"].ToString().Equals(string.Empty)) ? null : (Nullable<decimal>)Convert.ToDecimal(reader["PSCON_ORICA_M"]);
                    // The same pattern applies to both dates. NULL gives null, and any other value
                    // goes through Convert.ToDateTime.
                    GruppoArticolo.DataInizioUtilizzo = (reader["SUTIL"].ToString().Equals(string.Empty)) ? null : (Nullable<DateTime>)Convert.ToDateTime(reader["SUTIL"]);
                    GruppoArticolo.DataFineUtilizzo = (reader["FUTIL"].ToString().Equals(string.Empty)) ? null : (Nullable<DateTime>)Convert.ToDateTime(reader["FUTIL"]);
                    try
                    {
                        // A NULL column or the text "S" counts as used, so only an explicit
                        // non-"S" value turns the flag off.
                        GruppoArticolo.IsUsatoXRicercaMyMB = reader["BUTIL_XMYMB"] == DBNull.Value || reader["BUTIL_XMYMB"].ToString() == "S";
                    }
                    catch
                    {
                        // Any exception while reading this column also sets the flag to true, so a
                        // group whose flag cannot be read stays included.
                        GruppoArticolo.IsUsatoXRicercaMyMB = true;
                    }
                    ret.Add(GruppoArticolo);
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Lists the groups an article belongs to. MYARXGRU supplies the article-to-group links and
        /// MYGRUART the group data, and both rows must have BDELE = 'S'. Rows are mapped exactly as
        /// in GetListaGruppiArticolo.
        /// </summary>
        public List<GruppoArticolo> GetListaGruppiXArticolo(string CodiceInternoArticolo)
        {
            GruppoArticolo GruppoArticolo;
            List<GruppoArticolo> ret = new List<GruppoArticolo>();
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"  SELECT
                                                 ANA.CGRUP_DARTI
                                                ,ANA.TGRUP_DARTI
                                                ,ANA.BUTIL_XRICE
                                                ,ANA.PSCON_ORICA_M
                                                ,ANA.SUTIL
                                                ,ANA.FUTIL
                                                ,ANA.BUTIL_XMYMB
                                            FROM
                                                MYARXGRU AXU
                                               ,MYGRUART ANA
                                            WHERE
                                                AXU.CSOCI = @csoci
                                            AND AXU.OARTI = @oarti
                                            AND AXU.BDELE = 'S'
                                            AND ANA.CSOCI = AXU.CSOCI
                                            AND ANA.CGRUP_DARTI = AXU.CGRUP_DARTI
                                            AND ANA.BDELE = 'S'
                                            ORDER BY
                                                ANA.CGRUP_DARTI", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
            try
            {
                SupportDAL.AddParameter(cmd, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "@oarti", CodiceInternoArticolo);
                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                while (reader.Read())
                {
                    GruppoArticolo = new GruppoArticolo();
                    GruppoArticolo.Codice = Convert.ToString(reader["CGRUP_DARTI"]);
                    GruppoArticolo.Descrizione = Convert.ToString(reader["TGRUP_DARTI"]);
                    GruppoArticolo.CodiceCategoriaGestioneLotto = Convert.ToString(reader["BUTIL_XRICE"]);
                    GruppoArticolo.ScontoORicaricaMax = (reader["PSCON_ORICA_M"].ToString().Equals(string.Empty)) ? null : (Nullable<decimal>)Convert.ToDecimal(reader["PSCON_ORICA_M"]);
                    GruppoArticolo.DataInizioUtilizzo = (reader["SUTIL"].ToString().Equals(string.Empty)) ? null : (Nullable<DateTime>)Convert.ToDateTime(reader["SUTIL"]);
                    GruppoArticolo.DataFineUtilizzo = (reader["FUTIL"].ToString().Equals(string.Empty)) ? null : (Nullable<DateTime>)Convert.ToDateTime(reader["FUTIL"]);
                    try
                    {
                        GruppoArticolo.IsUsatoXRicercaMyMB = reader["BUTIL_XMYMB"] == DBNull.Value || reader["BUTIL_XMYMB"].ToString() == "S";
                    }
                    catch
                    {
                        GruppoArticolo.IsUsatoXRicercaMyMB = true;
                    }

                    ret.Add(GruppoArticolo);
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Reads the company's brand-prefix length from MYSOCIET. The result is 0 both when the
        /// column is NULL and when the company row does not exist.
        /// </summary>
        public int GetNumeroCaratteriXPrecodiceArticolo()
        {
            int ret = 0;

            using (var cmd = SQLiteUtility.SQLiteCommand(
                                        @"SELECT
                                             IFNULL(SOC.NCHRT_XPCAR,0) AS NCHRT_XPCAR
                                         FROM
                                             MYSOCIET SOC
                                         WHERE
                                             SOC.CSOCI = @csoci",
                                        SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                using (SqliteDataReader reader = SupportDAL.GetDataReader(cmd))
                if (reader.HasRows)
                {
                    reader.Read();
                    ret = Convert.ToInt32(reader["NCHRT_XPCAR"]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Lists the article brands (prefix codes) of the current company, ordered by code. Each
        /// one carries its default article group code.
        /// </summary>
        public List<MarcaArticolo> GetListaMarcheArticolo()
        {
            MarcaArticolo marcaArticolo;
            List<MarcaArticolo> ret = new List<MarcaArticolo>();
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                @"   SELECT
                                                ANA.CPREC_DARTI
                                               ,ANA.TPREC_DARTI
                                               ,ANA.CGRUP_DARTI
                                            FROM
                                                MYPRECOD ANA
                                            WHERE
                                                ANA.CSOCI = @csoci
                                            AND ANA.BDELE = 'S'
                                            ORDER BY
                                                ANA.CPREC_DARTI", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
                try
                {
                    SupportDAL.AddParameter(cmd, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                    SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                    while (reader.Read())
                    {
                        marcaArticolo = new MarcaArticolo();
                        marcaArticolo.Codice = Convert.ToString(reader["CPREC_DARTI"]);
                        marcaArticolo.Descrizione = Convert.ToString(reader["TPREC_DARTI"]);
                        marcaArticolo.CodiceGruppoArticolo = Convert.ToString(reader["CGRUP_DARTI"]);

                        ret.Add(marcaArticolo);
                    }
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }

            return ret;
        }

        /// <summary>
        /// Returns the article codes in MYARTMAG that start with the given prefix, for suggestion
        /// lists. The result is null, not an empty array, when nothing matches, so callers must
        /// test for null.
        /// </summary>
        public string[] GetElencoCodiciArticolo(string prefix)
        {
            List<string> currentSuggerimentiCodiceArticoloNew = new List<string>();

            // The prefix is concatenated with '%' inside SQL, so '%' or '_' typed in the prefix
            // also act as LIKE wildcards. SQLite's LIKE ignores case for ASCII letters by default.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand("SELECT OARTI, CARTI FROM MYARTMAG WHERE CARTI LIKE @prefix || '%'",
                                                                   SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // A null prefix is replaced by an empty string before binding.
                SupportDAL.AddParameter(cmd, "@prefix", prefix ?? string.Empty);
                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        currentSuggerimentiCodiceArticoloNew.Add(reader["CARTI"].ToString());
                    }

                    return currentSuggerimentiCodiceArticoloNew.ToArray();
                }

                // Reached only when the reader has no rows. Returning from inside the using block
                // still disposes the command.
                return null;
            }
        }

        /// <summary>
        /// Works like GetElencoCodiciArticolo, but matches and returns article descriptions (TARTI)
        /// instead of codes. It also returns null when there are no matches.
        /// </summary>
        public string[] GetElencoDescrizioniArticolo(string prefix)
        {
            List<string> currentSuggerimentiCodiceArticoloNew = new List<string>();

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand("SELECT OARTI, TARTI FROM MYARTMAG WHERE TARTI LIKE @prefix || '%'",
                                                                   SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "@prefix", prefix ?? string.Empty);
                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        currentSuggerimentiCodiceArticoloNew.Add(reader["TARTI"].ToString());
                    }

                    return currentSuggerimentiCodiceArticoloNew.ToArray();
                }

                return null;
            }
        }

        /// <summary>
        /// Returns one balance per MYSALTRE row for the article, each joined with its point of sale
        /// to get the description. When a lot is given, only rows for that lot type and lot code
        /// are kept.
        /// </summary>
        public List<Saldo> GetSaldi(string codiceInternoArticolo, Lotto lotto)
        {
            List<Saldo> ret = new List<Saldo>();

            string sql = @" SELECT
                                            SAL.CPVEN,
                                            SAL.CTIPO_DLOTT,
                                            SAL.CLOTT,
                                            SAL.OARTI,
                                            SAL.CUSOX_DMAGA,
                                            SAL.CPVEN,
                                            PVE.TPVEN,
                                            SAL.NVALO_DDISP,
                                            SAL.NVALO_DSALD
                                    FROM
                                            MYSALTRE SAL,
                                            MYPUNVEN PVE
                                    WHERE
                                            SAL.CSOCI = @csoci
                                        AND SAL.OARTI = @oarti
                                        AND PVE.CSOCI = SAL.CSOCI
                                        AND PVE.CPVEN = SAL.CPVEN";
            // Both lot conditions are appended to the SQL text before the command is created. The
            // command text is fixed at creation, so conditions added afterwards would have no
            // effect.
            if (Lotto.IsLottoValorizzato(lotto))
            {
                DALParametro dalParametro = null;
                string statement = string.Empty;

                // The same pattern is used for both conditions: build a DALParametro for the
                // column with an equality test on alias SAL, turn it into a SQL fragment, then
                // append it to sql by reference.
                dalParametro = new DALParametro("CTIPO_DLOTT", lotto.TipoLotto, TipoRicercaStringa.UgualeA, "SAL");
                statement = SupportDAL.GetSQLStatement(this.Ambiente, dalParametro, false);
                SupportDAL.AccodaSQLStatement(ref sql, statement);

                dalParametro = new DALParametro("CLOTT", lotto.CodiceLotto, TipoRicercaStringa.UgualeA, "SAL");
                statement = SupportDAL.GetSQLStatement(this.Ambiente, dalParametro, false);
                SupportDAL.AccodaSQLStatement(ref sql, statement);
            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "@csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "@oarti", codiceInternoArticolo);

                SqliteDataReader reader = SupportDAL.GetDataReader(cmd);
                while (reader.Read())
                {
                    // A new Lotto is built from each row's own lot columns. It is never the lotto
                    // passed in, so every Saldo reports the lot it was actually read from.
                    Lotto lottoCorrente = new Lotto();
                    lottoCorrente.TipoLotto = SQLUtility.GetString(reader["CTIPO_DLOTT"], false);
                    lottoCorrente.CodiceLotto = SQLUtility.GetString(reader["CLOTT"], false);

                    Saldo saldo = new Saldo();
                    saldo.LottoSaldo = lottoCorrente;
                    saldo.CodiceInternoArticolo = SQLUtility.GetString(reader["OARTI"], false);
                    saldo.CodicePuntoVendita = SQLUtility.GetString(reader["CPVEN"], false);
                    saldo.DescrizionePuntoVendita = SQLUtility.GetString(reader["TPVEN"], false);
                    saldo.CodiceUsoMagazzino = SQLUtility.GetString(reader["CUSOX_DMAGA"], false);
                    // Availability and stock come from separate columns and go through
                    // SQLUtility.GetDecimalWithNulleq0, not Convert.ToDecimal.
                    saldo.ValoreDisponibilita = SQLUtility.GetDecimalWithNulleq0(reader["NVALO_DDISP"]);
                    saldo.ValoreGiacenza = SQLUtility.GetDecimalWithNulleq0(reader["NVALO_DSALD"]);

                    ret.Add(saldo);
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds a SQL fragment that keeps only articles flagged for promotion, with the column
        /// qualified by the caller's table alias. For the alias "ART" the result is "AND
        /// ART.BPROM_STEOR = 'S'" followed by a CRLF.
        /// </summary>
        internal string GetCondizioneArticoliPotenzialmenteInPromozione(string CodiceInternoClienteXPromozione, string CodiceIndirizzoClienteXPromozione, string alias)
        {
            string ret = string.Empty;

            // The fragment starts with AND and ends with a line break. The caller's query must
            // already contain a WHERE clause, and further conditions can be appended after it. The
            // alias is inserted as text, so it must match an alias used in that query.
            ret += @"AND " + alias + ".BPROM_STEOR = 'S'\r\n";

            return ret;
        }
    }
}

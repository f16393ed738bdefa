/*
 * Reads the local SQLite promotion tables (header MYPROMOT, rows MYPROMOR) to decide whether an
 * article falls under a promotion, and to list promotion rows and article codes.
 * IsPadrePromozionabile first calls GetListaOartiFromCodicePadre, which turns a parent article's
 * child variant codes into a quoted SQL list. That list is concatenated into the query text, while
 * the company and article codes are bound as parameters. Every query runs on the connection from
 * SQLiteSingleConnection for Ambiente.SQLiteConnectionString. Every query is also restricted to
 * the current user's CodiceSocietario and to rows with BDELE = 'S'.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ListinoDAL : IListinoDAL
    {
        #region query

        /// <summary>
        /// Returns false without running a query when no promotion codes are given or the parent
        /// has no child variants. Otherwise it returns true as soon as the query yields at least
        /// one matching promotion row.
        /// </summary>
        public bool IsPadrePromozionabile(List<string> listaPromozioni, Articolo art)
        {
            if (listaPromozioni == null || !listaPromozioni.Any())
            {
                return false;
            }

            // The promotion list is spliced into the IN clause as text rather than bound as a
            // parameter, because one parameter cannot carry a list of values.
            string promozioni = SQLUtility.GetStringaSqlFromListaStringhe(listaPromozioni);

            // Every OARTI comparison in the query uses this list of child variant codes, not
            // art.CodiceInterno directly.
            string listaOarti = GetListaOartiFromCodicePadre(art.CodiceInterno);

            // An empty string means the parent has no child variants. Stopping here also avoids
            // putting an empty "IN" into the SQL text.
            if (string.IsNullOrEmpty(listaOarti))
            {
                return false;
            }

            bool ret = false;
            // IFNULL(x, '0') = '0' treats NULL and '0' alike as "not set". A row matches in one of
            // three ways: none of its five selection columns is set; a set column equals the
            // article's value; or, for CGRUP_DARTI, the group contains a child variant in
            // MYARXGRU. A row whose OARTI points outside the child list is rejected before those
            // checks. For example, a row with CTIPO_DARTI 'A' and OARTI NULL matches an article
            // whose CodiceTipoArticolo is 'A'. For CTIPO_DPROM 'RPNVMFP', a NULL OARTI makes "NOT
            // IN" evaluate to NULL, so NOT (...) is NULL and the row is filtered out.
            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(@" SELECT
                                        1
                                    FROM
                                        MYPROMOR RIG
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.CPROM IN " + promozioni + @"
                                    AND RIG.BDELE = 'S'
                                    AND RIG.BTIPO_DRIGD NOT IN ('M', 'O')        
                                    AND (   IFNULL(RIG.OARTI, '0') = '0'
                                         OR RIG.OARTI IN  " + listaOarti + @"
                                        )
                                    AND NOT (RIG.CTIPO_DPROM = 'RPNVMFP' AND RIG.OARTI NOT IN " + listaOarti + @")
                                    AND (   (    IFNULL(RIG.CTIPO_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CPREC_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CGRUP_DARTI, '0') = '0'
                                             AND IFNULL(RIG.CCATE_SSCVE, '0') = '0'
                                             AND IFNULL(RIG.OARTI, '0') = '0'
                                            )
                                         OR (    IFNULL(RIG.CTIPO_DARTI, '0') != '0'
                                             AND IFNULL(RIG.CTIPO_DARTI, '0') = @ctipo_darti
                                            )
                                         OR (    IFNULL(RIG.CPREC_DARTI, '0') != '0'
                                             AND IFNULL(RIG.CPREC_DARTI, '0') = @cprec_darti
                                            )
                                         OR (    IFNULL(RIG.CGRUP_DARTI, '0') != '0'
                                             AND EXISTS (SELECT
                                                             1
                                                         FROM
                                                             MYARXGRU AXU
                                                         WHERE
                                                             AXU.CSOCI = RIG.CSOCI
                                                         AND AXU.CGRUP_DARTI = RIG.CGRUP_DARTI
                                                         AND AXU.OARTI IN " + listaOarti + @"
                                                         AND AXU.BDELE = 'S'
                                                        )
                                            )
                                         OR (    IFNULL(RIG.OARTI, '0') != '0'
                                             AND IFNULL(RIG.OARTI, '0') IN " + listaOarti + @"
                                            )
                                         OR (    IFNULL(RIG.CCATE_SSCVE, '0') != '0'
                                             AND IFNULL(RIG.CCATE_SSCVE, '0') = @ccate_sscve
                                            )
                                        )", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The query compares the company code and these article codes as bound values, so
                // the article's own codes need no quoting.
                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(com, "ctipo_darti", art.CodiceTipoArticolo);
                SupportDAL.AddParameter(com, "cprec_darti", art.CodiceMarca);
                SupportDAL.AddParameter(com, "oarti", art.CodiceInterno);
                SupportDAL.AddParameter(com, "ccate_sscve", art.CodiceCategoriaScontoVendita);

                SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(com);
                // The query selects only the constant 1, so the presence of any row is the whole
                // answer.
                if (reader.HasRows)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a parenthesised, comma-separated list of single-quoted codes for use after IN.
        /// For example, children X1 and O'K give ('X1','O''K'). It returns an empty string when
        /// there are no children, and callers must check for that before using the result.
        /// </summary>
        private string GetListaOartiFromCodicePadre(string codiceInternoPadre)
        {
            List<string> listaCodiIntCalcolato = Ambiente.ArticoloDAL.GetListaCodiciVariantiFigliFromCodicePadre(codiceInternoPadre);

            if (!listaCodiIntCalcolato.Any())
            {
                return string.Empty;
            }

            string res = "(";
            for (int i = 0; i < listaCodiIntCalcolato.Count; i++)
            {
                string codInt = listaCodiIntCalcolato[i];
                // Doubling each apostrophe keeps the value inside its SQL literal, since the
                // result is concatenated into query text. A null code becomes ''.
                res += "'" + (codInt ?? string.Empty).Replace("'", "''") + "'";
                // A comma is added after every element except the last, so two codes give exactly
                // one separator.
                if (i != listaCodiIntCalcolato.Count - 1)
                {
                    res += ",";
                }
            }
            res += ")";

            return res;
        }

        /// <summary>
        /// Returns every row of each promotion whose header validity overlaps the range from
        /// dataInizio to dataFine, excluding BTIPO_DRIGD 'M' and 'O'. A NULL SUTIL or FUTIL leaves
        /// that side open. For example, a header valid from day 10 to day 20 is included for the
        /// range 15–30, but excluded for 21–30 because FUTIL 20 is earlier than 21.
        /// </summary>
        public List<RigaPromozione> GetRighePromozioneXCalcoloIndici(DateTime dataInizio, DateTime dataFine)
        {
            List<RigaPromozione> listPromo = new List<RigaPromozione>();
            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(@" SELECT
                                        RIG.CPROM
                                       ,RIG.NRIGA_DPROM
                                       ,RIG.CTIPO_DARTI
                                       ,RIG.CPREC_DARTI
                                       ,RIG.CGRUP_DARTI
                                       ,RIG.CCATE_SSCVE
                                       ,RIG.OARTI
                                    FROM
	                                    MYPROMOT TES
                                       ,MYPROMOR RIG
                                    WHERE
	                                    TES.CSOCI = @csoci
                                    AND TES.BDELE = 'S'
                                    AND (   TES.SUTIL IS NULL
                                         OR TES.SUTIL <= @dprzc_ddocu_f
                                        )
                                    AND (   TES.FUTIL IS NULL
                                         OR TES.FUTIL >= @dprzc_ddocu_i
                                        )
                                    AND RIG.CSOCI = TES.CSOCI
                                    AND RIG.CPROM = TES.CPROM
                                    AND RIG.BTIPO_DRIGD <> 'M'
                                    AND RIG.BTIPO_DRIGD <> 'O'
                                    AND RIG.BDELE = 'S'", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                com.CommandType = CommandType.Text;
                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // The range end is compared with the header's start (SUTIL) and the range start
                // with its end (FUTIL); this crossing is what makes the test an overlap check.
                SupportDAL.AddParameter(com, "dprzc_ddocu_f", dataFine);
                SupportDAL.AddParameter(com, "dprzc_ddocu_i", dataInizio);


                SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(com);
                // Column ordinals are resolved once before the loop, so each row is read by index
                // instead of by name.
                int cPromOrd = reader.GetOrdinal("CPROM");
                int nRigaOrd = reader.GetOrdinal("NRIGA_DPROM");
                int cTipoDartiOrd = reader.GetOrdinal("CTIPO_DARTI");
                int cPrecDartiOrd = reader.GetOrdinal("CPREC_DARTI");
                int cGrupDartiOrd = reader.GetOrdinal("CGRUP_DARTI");
                int cCateSscveOrd = reader.GetOrdinal("CCATE_SSCVE");
                int oArtiOrd = reader.GetOrdinal("OARTI");

                while (reader.Read())
                {
                    RigaPromozione riga = new RigaPromozione();
                    // Convert.ToString turns a DBNull column into an empty string, so missing
                    // codes arrive as "" rather than null.
                    riga.Codice = Convert.ToString(reader[cPromOrd]);
                    // Convert.ToInt32 throws on DBNull, so a NULL NRIGA_DPROM would abort the
                    // whole read.
                    riga.IdRiga = Convert.ToInt32(reader[nRigaOrd]);
                    riga.CodiceTipoArticolo = Convert.ToString(reader[cTipoDartiOrd]);
                    riga.CodiceMarca = Convert.ToString(reader[cPrecDartiOrd]);
                    riga.CodiceGruppoArticolo = Convert.ToString(reader[cGrupDartiOrd]);
                    riga.CodiceCategoriaScontoVendita = Convert.ToString(reader[cCateSscveOrd]);
                    riga.CodiceInternoArticolo = Convert.ToString(reader[oArtiOrd]);

                    listPromo.Add(riga);
                }
                // The reader is closed before the using block disposes the command it was opened
                // from.
                reader.Close();
                reader.Dispose();
            }
            return listPromo;
        }

        /// <summary>
        /// True only when the promotion has a row whose OARTI equals the given code exactly. Type,
        /// brand, group and category rows are not considered here, unlike IsPadrePromozionabile.
        /// </summary>
        public bool IsArticoloPotenzialmentePromozionabile(string codicePromozione, string codiceInternoArticolo)
        {
            bool ret;
            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(@" SELECT
                                        1
                                    FROM
                                        MYPROMOR RIG
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.CPROM = @cprom
                                    AND RIG.OARTI = @oarti
                                    AND RIG.BDELE = 'S'", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(com, "cprom", codicePromozione);
                SupportDAL.AddParameter(com, "oarti", codiceInternoArticolo);

                SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(com);
                ret = reader.HasRows;
            }
            return ret;
        }

        /// <summary>
        /// Returns the OARTI of every BDELE 'S' row of the promotion, in reader order. Duplicates
        /// are kept.
        /// </summary>
        public List<string> GetCodiciInterniArticoliFromTestataPromozione(string codicePromozione)
        {
            List<string> listaCodInt = new List<string>();
            using (SqliteCommand com = SQLiteUtility.SQLiteCommand(@" SELECT
                                        RIG.OARTI
                                    FROM
                                        MYPROMOR RIG
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.CPROM = @cprom
                                    AND RIG.BDELE = 'S'", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(com, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(com, "cprom", codicePromozione);

                SqliteDataReader reader = SupportDAL.GetSQLiteDataReader(com);
                while (reader.Read())
                {
                    // Rows whose OARTI is NULL, such as rows selecting by type or group, add an
                    // empty string to the list.
                    string cOarti = Convert.ToString(reader["OARTI"]);
                    listaCodInt.Add(cOarti);
                }
            }
            return listaCodInt;
        }



        #endregion query

    }
}

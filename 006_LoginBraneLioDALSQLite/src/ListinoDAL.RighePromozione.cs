/*
 * Reads promotion data from the local SQLite database and turns it into entity objects. Each
 * method builds a parameterised SELECT, limits it to the current user's company code from
 * Ambiente, and runs it on the connection returned by SQLiteSingleConnection. Each result row is
 * then mapped through a Common.Listino helper. Two methods take a list of promotion headers and an
 * article and find the promotion rows that apply to that article, using numbered parameters to
 * narrow the search to those headers. The other methods load the rows, subject rows or extension
 * rows of one promotion code, a single row, or the header itself. The four row queries select the
 * same column names, so GetRigaPromozioneFromReader can read any of their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ListinoDAL : IListinoDAL
    {
        /// <summary>
        /// Returns the non-deleted promotion rows that match the given article, sorted by promotion
        /// code and row number. When ltp has entries, only rows of those promotions are returned;
        /// when ltp is null or empty, rows of every promotion for the company are candidates.
        /// Columns this table does not hold are selected as constants: PSPES_XTRAS and NGGGG_DCONS
        /// as 0, CTAGL and CCOLO as empty strings. This keeps the column list the same as in the
        /// other queries mapped by GetRigaPromozioneFromReader. art is read for its codes without a
        /// null check.
        /// </summary>
        public List<RigaPromozione> GetRighePromozione(List<TestataPromozione> ltp, Articolo art)
        {
            List<RigaPromozione> listaRigheProm = new List<RigaPromozione>();
            RigaPromozione rp = null;

            // Keeps rows with BDELE 'S' and BTIPO_DRIGD other than 'M'. IFNULL(x,'0') treats NULL
            // and '0' alike as "not set". A row that names an article must name this one, even if
            // its type also matches. The row then qualifies if it sets none of the five criteria
            // (a generic row), or if any criterion it does set matches the article. The group
            // criterion needs a non-deleted MYARXGRU link between the row's group and the article.
            // Finally, a row with a non-zero NIMBA passes only if MYIMBART links that NIMBA to the
            // article.
            String sql = @" SELECT
                                        RIG.CPROM
                                       ,RIG.NRIGA_DPROM
                                       ,RIG.BTIPO_DRIGD
                                       ,RIG.TRIGA_DPROM
                                       ,RIG.CTIPO_DARTI
                                       ,RIG.CPREC_DARTI
                                       ,RIG.CGRUP_DARTI
                                       ,RIG.CCATE_SSCVE
                                       ,RIG.OARTI
                                       ,RIG.AIMPO_SMINX
                                       ,RIG.QMINX_SPROM
                                       ,RIG.QMAXX_SPROM
                                       ,RIG.QNECE_SPROM
                                       ,RIG.QOMAG_SPROM
                                       ,RIG.NMOLT_SPROM
                                       ,RIG.PSCON_SMINX
                                       ,RIG.PSCON_SMAXX
                                       ,RIG.PPROV_SAGEN
                                       ,RIG.APREZ_SNETT
                                       ,RIG.PSCON_ORICA_1
                                       ,RIG.PSCON_ORICA_2
                                       ,RIG.PSCON_ORICA_3
                                       ,RIG.NRIGA_DPROM_R
                                       ,RIG.CTIPO_DPROM
                                       ,RIG.PPROV_SAGEN_L
                                       ,RIG.ASPES_XTRAS
                                       ,RIG.AIMPO_SMINX_2
                                       ,0 AS PSPES_XTRAS
                                       ,0 AS NGGGG_DCONS
                                       ,RIG.PSCON_ORICA_4
                                       ,RIG.PSCON_ORICA_5
                                       ,RIG.PSCON_ORICA_6
                                       ,RIG.ASCON_ORICA_1
                                       ,RIG.KMOLT_XPREZ
                                       ,RIG.NMOLT_XPREZ
                                       ,RIG.APREZ_XMOLT
                                       ,''                AS CTAGL
                                       ,''                AS CCOLO
                                       ,RIG.BQOMA_SFISS
                                       ,RIG.BQOMA_SAGGI
                                       ,RIG.BQPRO_SFISS
                                       ,RIG.BMQMI_OIMBA
                                       ,RIG.NIMBA
                                    FROM
                                        MYPROMOR RIG
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.BDELE = 'S'
                                    AND RIG.BTIPO_DRIGD <> 'M'
                                    AND (   IFNULL(RIG.OARTI, '0') = '0'
                                         OR RIG.OARTI = @oarti
                                        )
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
                                             AND IFNULL(@oarti, '0') != '0'
                                             AND EXISTS (SELECT
                                                             1
                                                         FROM
                                                             MYARXGRU AXU
                                                         WHERE
                                                             AXU.CSOCI = RIG.CSOCI
                                                         AND AXU.CGRUP_DARTI = RIG.CGRUP_DARTI
                                                         AND AXU.OARTI = @oarti
                                                         AND AXU.BDELE = 'S'
                                                        )
                                            )
                                         OR (    IFNULL(RIG.OARTI, '0') != '0'  
                                             AND IFNULL(RIG.OARTI, '0') = @oarti
                                            )
                                         OR (    IFNULL(RIG.CCATE_SSCVE, '0') != '0'  
                                             AND IFNULL(RIG.CCATE_SSCVE, '0') = @ccate_sscve
                                            )  
                                       )
AND (   IFNULL(RIG.NIMBA, 0) = 0
      OR (
            EXISTS (SELECT
                        1
                    FROM
                        MYIMBART IMB
                    WHERE
                        IMB.CSOCI =@csoci
                    AND IMB.NIMBA_DARTI = RIG.NIMBA 
                    AND IMB.OARTI = @oarti
                    )
          )
    )";



            // The IN filter is added only when there is at least one header, because an empty "IN
            // ()" list would not be valid SQL.
            if (ltp != null && ltp.Count > 0)
            {
                // Builds one placeholder per header. For three headers the fragment becomes "AND
                // RIG.CPROM IN (@cprom_1,@cprom_2,@cprom_3)".
                String sqltp = "AND RIG.CPROM IN (";
                Int32 count = 0;

                // count starts at 1 and must stay in step with the idx + 1 used when the values
                // are bound below. A comma goes after every placeholder except the last.
                foreach (TestataPromozione tp in ltp)
                {
                    count++;
                    sqltp = sqltp + "@cprom_" + count;
                    if (count < ltp.Count)
                    {
                        sqltp += ",";
                    }
                }

                sqltp += ")";
                // sql is passed by ref so the helper can update the statement in place. The filter
                // is added before the ORDER BY, which must stay the last clause.
                SupportDAL.AccodaSQLStatement(ref sql, sqltp);
            }

            String sqlOrder = @"   ORDER BY
                                       RIG.CPROM
                                      ,RIG.NRIGA_DPROM";

            // The sort is added after any IN filter. Results come grouped by promotion and in row
            // order within each promotion.
            SupportDAL.AccodaSQLStatement(ref sql, sqlOrder);

            // The using disposes the command when the block ends. The connection comes from the
            // helper and is not disposed here.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Every query in this file is limited to the company code of
                // Ambiente.UtenteCorrente, so rows of other companies are never returned.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ctipo_darti", art.CodiceTipoArticolo);
                SupportDAL.AddParameter(cmd, "cprec_darti", art.CodiceMarca);
                // The article's internal code feeds @oarti, which is used in several places: the
                // direct article match, the group lookup in MYARXGRU and the packaging lookup in
                // MYIMBART.
                SupportDAL.AddParameter(cmd, "oarti", art.CodiceInterno);
                SupportDAL.AddParameter(cmd, "ccate_sscve", art.CodiceCategoriaScontoVendita);

                // Binds @cprom_1..@cprom_n with the header codes in list order. When ltp is empty,
                // nothing is bound and the SQL holds no such placeholders.
                if (ltp != null)
                {
                    for (Int32 idx = 0; idx < ltp.Count; idx++)
                    {
                        // The name built here must match the placeholder written in the loop
                        // above. For idx 0 this binds "cprom_1" to ltp[0].Codice.
                        SupportDAL.AddParameter(cmd, "cprom_" + (idx + 1), ltp[idx].Codice);
                    }
                }

                // Each row read is mapped into a new RigaPromozione and added in query order. An
                // empty result gives an empty list, not null.
                SqliteDataReader rdr = SupportDAL.GetSQLiteDataReader(cmd);

                while (rdr.Read())
                {
                    rp = Common.Listino.GetRigaPromozioneFromReader(rdr);

                    listaRigheProm.Add(rp);
                }
            }

            return listaRigheProm;
        }

        /// <summary>
        /// Returns the promotion rows set on child articles of the given article, found through
        /// MYARXTEC entries whose OARTI_SMAST is the article's internal code. Each row is reported
        /// with OARTI replaced by the article code and with the child's CTAGL and CCOLO filled from
        /// MYARXTEC. A row comes back once for each MYARXTEC entry that links it. The same BDELE,
        /// BTIPO_DRIGD and optional header filters apply as in GetRighePromozione. No type, brand,
        /// group or category matching is done here.
        /// </summary>
        public List<RigaPromozione> GetRighePromozioneSoloTagliaEColore(List<TestataPromozione> ltp, Articolo art)
        {
            List<RigaPromozione> listaRigheProm = new List<RigaPromozione>();
            RigaPromozione rp = null;

           // The comma join works as an inner join: a promotion row appears only if its OARTI is
           // registered as a child (OARTI_SFIGL) of @oarti for the same company.
           String sql = @" SELECT
                                        RIG.CPROM
                                       ,RIG.NRIGA_DPROM
                                       ,RIG.BTIPO_DRIGD
                                       ,RIG.TRIGA_DPROM
                                       ,RIG.CTIPO_DARTI
                                       ,RIG.CPREC_DARTI
                                       ,RIG.CGRUP_DARTI
                                       ,RIG.CCATE_SSCVE
                                       ,AXT.OARTI_SMAST AS OARTI
                                       ,RIG.AIMPO_SMINX
                                       ,RIG.QMINX_SPROM
                                       ,RIG.QMAXX_SPROM
                                       ,RIG.QNECE_SPROM
                                       ,RIG.QOMAG_SPROM
                                       ,RIG.NMOLT_SPROM
                                       ,RIG.PSCON_SMINX
                                       ,RIG.PSCON_SMAXX
                                       ,RIG.PPROV_SAGEN
                                       ,RIG.APREZ_SNETT
                                       ,RIG.PSCON_ORICA_1
                                       ,RIG.PSCON_ORICA_2
                                       ,RIG.PSCON_ORICA_3
                                       ,RIG.NRIGA_DPROM_R
                                       ,RIG.CTIPO_DPROM
                                       ,RIG.PPROV_SAGEN_L
                                       ,RIG.ASPES_XTRAS
                                       ,RIG.AIMPO_SMINX_2
                                       ,0 AS PSPES_XTRAS
                                       ,0 AS NGGGG_DCONS
                                       ,RIG.PSCON_ORICA_4
                                       ,RIG.PSCON_ORICA_5
                                       ,RIG.PSCON_ORICA_6
                                       ,RIG.ASCON_ORICA_1
                                       ,RIG.KMOLT_XPREZ
                                       ,RIG.NMOLT_XPREZ
                                       ,RIG.APREZ_XMOLT
                                       ,AXT.CTAGL
                                       ,AXT.CCOLO
                                       ,RIG.BQOMA_SFISS
                                       ,RIG.BQOMA_SAGGI
                                       ,RIG.BQPRO_SFISS
                                       ,RIG.BMQMI_OIMBA
                                       ,RIG.NIMBA
                                    FROM
                                        MYPROMOR RIG
                                       ,MYARXTEC AXT
                                    WHERE
                                        AXT.CSOCI = @csoci
                                    AND AXT.OARTI_SMAST = @oarti
                                    AND RIG.CSOCI = AXT.CSOCI
                                    AND RIG.OARTI = AXT.OARTI_SFIGL
                                    AND RIG.BDELE = 'S'
                                    AND RIG.BTIPO_DRIGD <> 'M'";

            // Same numbered-placeholder IN filter as in GetRighePromozione; it is skipped when ltp
            // is null or empty.
            if (ltp != null && ltp.Count > 0)
            {
                String sqltp = "AND RIG.CPROM IN (";
                Int32 count = 0;

                foreach (TestataPromozione tp in ltp)
                {
                    count++;
                    sqltp = sqltp + "@cprom_" + count;
                    if (count < ltp.Count)
                    {
                        sqltp += ",";
                    }
                }

                sqltp += ")";
                SupportDAL.AccodaSQLStatement(ref sql, sqltp);
            }

            // The ORDER BY is added last so that it follows any IN filter.
            String sqlOrder = @"   ORDER BY
                                       RIG.CPROM
                                      ,RIG.NRIGA_DPROM";

            SupportDAL.AccodaSQLStatement(ref sql, sqlOrder);

            // All five article parameters are bound as in GetRighePromozione. This statement
            // references only @csoci, @oarti and the @cprom_n placeholders.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "ctipo_darti", art.CodiceTipoArticolo);
                SupportDAL.AddParameter(cmd, "cprec_darti", art.CodiceMarca);
                SupportDAL.AddParameter(cmd, "oarti", art.CodiceInterno);
                SupportDAL.AddParameter(cmd, "ccate_sscve", art.CodiceCategoriaScontoVendita);

                if (ltp != null)
                {
                    for (Int32 idx = 0; idx < ltp.Count; idx++)
                    {
                        // The parameter names cprom_1..cprom_n match the placeholders built in the
                        // loop above.
                        SupportDAL.AddParameter(cmd, "cprom_" + (idx + 1), ltp[idx].Codice);
                    }
                }

                SqliteDataReader rdr = SupportDAL.GetSQLiteDataReader(cmd);

                while (rdr.Read())
                {
                    // The shared mapper can read these rows because the aliases (OARTI, CTAGL,
                    // CCOLO, PSPES_XTRAS, NGGGG_DCONS) match the column list of the other row
                    // queries.
                    rp = Common.Listino.GetRigaPromozioneFromReader(rdr);

                    listaRigheProm.Add(rp);
                }
            }

            return listaRigheProm;
        }

        /// <summary>
        /// Returns every non-deleted row of one promotion code, sorted by row number. There is no
        /// BTIPO_DRIGD filter here, so rows marked 'M' are included as well. Returns an empty list
        /// when the code has no rows.
        /// </summary>
        public List<RigaPromozione> GetRighePromozioneFromCodiceTestata(String CodicePromozione)
        {
            List<RigaPromozione> listaRigheProm = new List<RigaPromozione>();
            RigaPromozione rp = null;

            // The LEFT OUTER JOIN keeps rows whose article has no MYARXTEC entry. For those rows
            // CTAGL and CCOLO come back NULL and OARTI falls back to the row's own article. For a
            // child article, OARTI is replaced by its master code, as in
            // GetRighePromozioneSoloTagliaEColore.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        RIG.CPROM
                                       ,RIG.NRIGA_DPROM
                                       ,RIG.BTIPO_DRIGD
                                       ,RIG.TRIGA_DPROM
                                       ,RIG.CTIPO_DARTI
                                       ,RIG.CPREC_DARTI
                                       ,RIG.CGRUP_DARTI
                                       ,RIG.CCATE_SSCVE
                                       ,IFNULL(AXT.OARTI_SMAST, RIG.OARTI) AS OARTI
                                       ,RIG.AIMPO_SMINX
                                       ,RIG.QMINX_SPROM
                                       ,RIG.QMAXX_SPROM
                                       ,RIG.QNECE_SPROM
                                       ,RIG.QOMAG_SPROM
                                       ,RIG.NMOLT_SPROM
                                       ,RIG.PSCON_SMINX
                                       ,RIG.PSCON_SMAXX
                                       ,RIG.PPROV_SAGEN
                                       ,RIG.APREZ_SNETT
                                       ,RIG.PSCON_ORICA_1
                                       ,RIG.PSCON_ORICA_2
                                       ,RIG.PSCON_ORICA_3
                                       ,RIG.NRIGA_DPROM_R
                                       ,RIG.CTIPO_DPROM
                                       ,RIG.PPROV_SAGEN_L
                                       ,RIG.ASPES_XTRAS
                                       ,RIG.AIMPO_SMINX_2
                                       ,0 AS PSPES_XTRAS
                                       ,0 AS NGGGG_DCONS
                                       ,RIG.PSCON_ORICA_4
                                       ,RIG.PSCON_ORICA_5
                                       ,RIG.PSCON_ORICA_6
                                       ,RIG.ASCON_ORICA_1
									   ,RIG.KMOLT_XPREZ
									   ,RIG.NMOLT_XPREZ
									   ,RIG.APREZ_XMOLT
                                       ,AXT.CTAGL
                                       ,AXT.CCOLO
                                       ,RIG.BQOMA_SFISS
                                       ,RIG.BQOMA_SAGGI
                                       ,RIG.BQPRO_SFISS
                                       ,RIG.BMQMI_OIMBA
                                       ,RIG.NIMBA
                                    FROM
                                        MYPROMOR RIG LEFT OUTER JOIN
                                        MYARXTEC AXT ON (AXT.CSOCI = RIG.CSOCI AND AXT.OARTI_SFIGL = RIG.OARTI)
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.CPROM = @cprom
                                    AND RIG.BDELE = 'S'
                                    ORDER BY
                                       RIG.CPROM
                                      ,RIG.NRIGA_DPROM", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Only the company and the promotion code are needed, because the SQL is fixed and
                // has no optional clauses.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cprom", CodicePromozione);

                SqliteDataReader rdr = SupportDAL.GetSQLiteDataReader(cmd);

                while (rdr.Read())
                {
                    rp = Common.Listino.GetRigaPromozioneFromReader(rdr);

                    listaRigheProm.Add(rp);
                }
            }

            return listaRigheProm;
        }

        /// <summary>
        /// Returns the subject rows of one promotion from MYSOGXPR, sorted by row number, mapped
        /// through GetRigaSoggettoPromozioneFromReader. Unlike the promotion row queries, this one
        /// has no BDELE filter.
        /// </summary>
        public List<RigaSoggettoPromozione> GetRigheSoggettoPromozioneFromCodiceTestata(String CodicePromozione)
        {
            List<RigaSoggettoPromozione> listaRigheProm = new List<RigaSoggettoPromozione>();
            RigaSoggettoPromozione rsp = null;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        RIG.CPROM
                                       ,RIG.NRIGA_DPROM
                                       ,RIG.BTIPO_DSOGG
                                       ,RIG.CANAG_SAGEN
                                       ,RIG.CANAG_SCLIE
                                       ,RIG.CINDI_DCLIE
                                       ,RIG.TRIGA_DPROM
                                    FROM
                                        MYSOGXPR RIG
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.CPROM = @cprom
                                    ORDER BY
                                       RIG.CPROM
                                      ,RIG.NRIGA_DPROM", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // A code with no subject rows gives an empty list.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cprom", CodicePromozione);

                SqliteDataReader rdr = SupportDAL.GetSQLiteDataReader(cmd);

                while (rdr.Read())
                {
                    rsp = Common.Listino.GetRigaSoggettoPromozioneFromReader(rdr);

                    listaRigheProm.Add(rsp);
                }
            }

            return listaRigheProm;
        }

        /// <summary>
        /// Returns one promotion row found by promotion code and row number, or null when IdRiga is
        /// null or no row matches. The column list and MYARXTEC join are the same as in
        /// GetRighePromozioneFromCodiceTestata. Rows are not filtered on BDELE here.
        /// </summary>
        public RigaPromozione GetRigaPromozione(String Codice, Int32? IdRiga)
        {
            RigaPromozione riga = null;

            // A null row number skips the query entirely, so the method returns null without
            // touching the database.
            if (IdRiga != null)
            {

                using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        RIG.CPROM
                                       ,RIG.NRIGA_DPROM
                                       ,RIG.BTIPO_DRIGD
                                       ,RIG.TRIGA_DPROM
                                       ,RIG.CTIPO_DARTI
                                       ,RIG.CPREC_DARTI
                                       ,RIG.CGRUP_DARTI
                                       ,RIG.CCATE_SSCVE
                                       ,IFNULL(AXT.OARTI_SMAST, RIG.OARTI) AS OARTI
                                       ,RIG.AIMPO_SMINX
                                       ,RIG.QMINX_SPROM
                                       ,RIG.QMAXX_SPROM
                                       ,RIG.QNECE_SPROM
                                       ,RIG.QOMAG_SPROM
                                       ,RIG.NMOLT_SPROM
                                       ,RIG.PSCON_SMINX
                                       ,RIG.PSCON_SMAXX
                                       ,RIG.PPROV_SAGEN
                                       ,RIG.APREZ_SNETT
                                       ,RIG.PSCON_ORICA_1
                                       ,RIG.PSCON_ORICA_2
                                       ,RIG.PSCON_ORICA_3
                                       ,RIG.NRIGA_DPROM_R
                                       ,RIG.CTIPO_DPROM
                                       ,RIG.PPROV_SAGEN_L
                                       ,RIG.ASPES_XTRAS
                                       ,RIG.AIMPO_SMINX_2
                                       ,0 AS PSPES_XTRAS
                                       ,0 AS NGGGG_DCONS
                                       ,RIG.PSCON_ORICA_4
                                       ,RIG.PSCON_ORICA_5
                                       ,RIG.PSCON_ORICA_6
                                       ,RIG.ASCON_ORICA_1
									   ,RIG.KMOLT_XPREZ
									   ,RIG.NMOLT_XPREZ
									   ,RIG.APREZ_XMOLT
                                       ,AXT.CTAGL
                                       ,AXT.CCOLO
                                       ,RIG.BQOMA_SFISS
                                       ,RIG.BQOMA_SAGGI
                                       ,RIG.BQPRO_SFISS
                                       ,RIG.BMQMI_OIMBA
                                       ,RIG.NIMBA
                                    FROM
                                        MYPROMOR RIG LEFT OUTER JOIN
                                        MYARXTEC AXT ON (AXT.CSOCI = RIG.CSOCI AND AXT.OARTI_SFIGL = RIG.OARTI)
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.CPROM = @cprom
                                    AND RIG.NRIGA_DPROM = @nriga_dprom", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
                {
                    SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                    SupportDAL.AddParameter(cmd, "cprom", Codice);
                    // IdRiga is a nullable int but is known to be non-null inside this branch.
                    SupportDAL.AddParameter(cmd, "nriga_dprom", IdRiga);

                    // The using statement covers the following if, so the reader is disposed once
                    // the row has been mapped.
                    using (SqliteDataReader rdr = SupportDAL.GetSQLiteDataReader(cmd))

                    if (rdr.HasRows)
                    {
                        // Only the first row is read. If the left join yields several MYARXTEC
                        // matches for the same row, the rest are ignored.
                        rdr.Read();
                        riga = Login.BraneLio.DAL.Common.Listino.GetRigaPromozioneFromReader(rdr);
                    }
                }
            }

            return riga;
        }

        /// <summary>
        /// Returns the non-deleted header of one promotion code, or null when none is found. The
        /// LEFT JOIN on MYFAMPRO lets a header without a matching family still be returned, with
        /// TFAMI_DPROM as NULL. A NULL AIMPO_SMINX is returned as 0.
        /// </summary>
        public TestataPromozione GetTestataPromozione(String Codice)
        {
            TestataPromozione tp = null;

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        TES.CPROM
                                       ,TES.TPROM
                                       ,TES.CTIPO_DPROM
                                       ,TES.SUTIL
                                       ,TES.FUTIL
                                       ,TES.CCATE_SATTI
                                       ,TES.CCATE_SCLIE
                                       ,TES.CANAG_SCLIE
                                       ,TES.CINDI_DCLIE
                                       ,IFNULL(TES.AIMPO_SMINX,0) AS AIMPO_SMINX
                                       ,TES.CRULE_DPROM
                                       ,TES.CUSER_DPROM
                                       ,TES.BQTAT_XTECO
                                       ,TES.CPROM_SCOLL
                                       ,TES.CTIPO_DLIST_R
                                       ,TES.CLIST_SRIFE
                                       ,TES.NMINX_DARTD
                                       ,TES.CTIPO_DTPRO
                                       ,TES.TTIPO_DTPRO
                                       ,TES.CFAMI_DPROM
                                       ,FPR.TFAMI_DPROM
                                    FROM
                                        MYPROMOT TES
                                            LEFT JOIN 
                                        MYFAMPRO FPR ON (    FPR.CSOCI = TES.CSOCI
                                                         AND FPR.CFAMI_DPROM = TES.CFAMI_DPROM 
                                                        )
                                    WHERE
                                        TES.CSOCI = @csoci
                                    AND TES.CPROM = @cprom
                                    AND TES.BDELE = 'S'", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cprom", Codice);

                // The reader is disposed after the if below, which forms the body of this using
                // statement.
                using (SqliteDataReader rdr = SupportDAL.GetSQLiteDataReader(cmd))

                if (rdr.HasRows)
                {
                    // At most one header is read. Any further rows for the same code are ignored.
                    rdr.Read();
                    tp = Login.BraneLio.DAL.Common.Listino.GetTestataPromozioneFromReader(rdr);
                }
            }

            return tp;
        }

        /// <summary>
        /// Returns the non-deleted rows of one promotion from MYPROMOR_E01, sorted by row number.
        /// Each row is joined to its MYCTTPAR parameter definition to add BTIPO_DPARA. Unlike the
        /// MYPROMOR queries, NGGGG_DCONS and PSPES_XTRAS are read from real columns here.
        /// </summary>
        public List<RigaPromozioneEstensione01> GetRighePromozioneEstensione01FromCodiceTestata(String CodicePromozione)
        {
            List<RigaPromozioneEstensione01> listaRigheProm = new List<RigaPromozioneEstensione01>();
            RigaPromozioneEstensione01 rpe01 = null;

            // The comma join with MYCTTPAR is an inner join on company, article type and parameter
            // number. An extension row with no matching definition is left out of the result.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" SELECT
                                        RIG.CPROM
                                       ,RIG.NRIGA_DPROM
                                       ,RIG.BTIPO_DRIGD
                                       ,RIG.TRIGA_DPROM
                                       ,RIG.CTIPO_DARTI
                                       ,RIG.NPARA_SCTEC
                                       ,RIG.QPARA_SCTEC
                                       ,RIG.TPARA_SCTEC
                                       ,RIG.DPARA_SCTEC
                                       ,RIG.QPARA_SCTEC_I
                                       ,RIG.QPARA_SCTEC_F
                                       ,RIG.AIMPO_SMINX
                                       ,RIG.QMINX_SPROM
                                       ,RIG.QMAXX_SPROM
                                       ,RIG.QNECE_SPROM
                                       ,RIG.QOMAG_SPROM
                                       ,RIG.NMOLT_SPROM
                                       ,RIG.PSCON_SMINX
                                       ,RIG.PSCON_SMAXX
                                       ,RIG.PPROV_SAGEN
                                       ,RIG.APREZ_SNETT
                                       ,RIG.PSCON_ORICA_1
                                       ,RIG.PSCON_ORICA_2
                                       ,RIG.PSCON_ORICA_3
                                       ,RIG.NRIGA_DPROM_R
                                       ,RIG.CTIPO_DPROM
                                       ,RIG.PPROV_SAGEN_L
                                       ,RIG.ASPES_XTRAS
                                       ,RIG.AIMPO_SMINX_2
                                       ,RIG.NGGGG_DCONS
                                       ,RIG.PSPES_XTRAS
                                       ,ACT.BTIPO_DPARA
                                       ,RIG.PSCON_ORICA_4
                                       ,RIG.PSCON_ORICA_5
                                       ,RIG.PSCON_ORICA_6
                                       ,RIG.ASCON_ORICA_1
                                       ,RIG.BAMME_DZERO
                                    FROM
                                        MYPROMOR_E01 RIG
                                       ,MYCTTPAR ACT
                                    WHERE
                                        RIG.CSOCI = @csoci
                                    AND RIG.CPROM = @cprom
                                    AND RIG.BDELE = 'S'
                                    AND ACT.CSOCI = RIG.CSOCI
                                    AND ACT.CTIPO_DARTI = RIG.CTIPO_DARTI
                                    AND ACT.NPARA_SCTEC = RIG.NPARA_SCTEC
                                    ORDER BY
                                       RIG.CPROM
                                      ,RIG.NRIGA_DPROM", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cprom", CodicePromozione);

                // Rows are mapped in query order by GetRigaPromozioneEstensione01FromReader and
                // added to the list. An empty result gives an empty list.
                SqliteDataReader rdr = SupportDAL.GetSQLiteDataReader(cmd);

                while (rdr.Read())
                {
                    rpe01 = new RigaPromozioneEstensione01();
                    rpe01 = Login.BraneLio.DAL.Common.Listino.GetRigaPromozioneEstensione01FromReader(rdr);
                    listaRigheProm.Add(rpe01);
                }
            }

            // The list is returned in promotion-code and row-number order, as set by the ORDER BY.
            return listaRigheProm;
        }
    }
}

/*
 * Reads a client's receipts and a user's statistic indicators from SQLite and turns the rows into
 * entity objects. All three methods follow the same steps. Each builds the SQL text and creates a
 * command on the connection from SQLiteSingleConnection. It binds @csoci to the current user's
 * company code plus one caller key, opens a reader through SupportDAL, resolves column ordinals
 * once, and converts each row with the SQUAD helpers. GetIncassiXCliente folds several rows per
 * OINCA into one object holding a list of ScadenzaXIncasso, while the other two build one object
 * per row. Each method returns an empty list when no row matches.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;

using Mono.Data.Sqlite;

using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;

using System.Data.SqlClient;

using SQUAD = Login.SQL.Utility.SQLUtility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {

        /// <summary>
        /// Returns one IncassoXVisualizzazione per OINCA of the given client, read only from the A_
        /// prefixed receipt tables, each carrying its ScadenzaXIncasso lines. The grouping loop
        /// below relies on the ORDER BY INC.OINCA, NPROG_DINCA, which keeps the rows of one receipt
        /// next to each other.
        /// </summary>
        public List<IncassoXVisualizzazione> GetIncassiXCliente(string codiceInternoCliente)
        {
            List<IncassoXVisualizzazione> lixv = new List<IncassoXVisualizzazione>();

            // The LEFT joins keep receipts with no APG, DIS or MYSCADEN match. The comma joins to
            // MYTPINCA, A_MYSCXINC and MYCLIENT drop receipts that have no type, no SXI line, or
            // no client row with both BDELE flags 'S'. GROUP BY lists every selected column except
            // the two aggregates, so the APG join does not multiply output. For example, a receipt
            // with 2 SXI lines and 3 APG rows joins to 6 rows, which group back to 2, each with
            // NALLE 3. The BSCAD_CANCE CASE is repeated in GROUP BY and must change in both
            // places.
            string sql =
              @"SELECT
                     INC.OINCA
                    ,INC.DINSE_DINCA
                    ,CLI.NCOCG
                    ,CLI.TRASO 
                    ,IFNULL(SXI.AMOCG, 0) AS AMOCG
                    ,INC.CTIPO_DINCA
                    ,TPI.TTIPO_DINCA
                    ,TPI.BRICH_DALLE
                    ,INC.TNOTA_DINCA
                    ,INC.NBUST
                    ,DIS.ODIST
                    ,SXI.NPROG_DINCA
                    ,SXI.NPART_SSUFF
                    ,SXI.YPART_DCOCG
                    ,SXI.NPART_DCOCG
                    ,SXI.DSCAD_ISCAD
                    ,SXI.DREGI_DSCXI
                    ,SXI.OSCAD
                    ,INC.CALLE
                    ,SCA.ASCAD
                    ,SCA.TTIPO_DSCAD
                    ,COUNT (DISTINCT APG.NPROG_DALLE) AS NALLE
                    ,CASE WHEN (IFNULL (TPI.BRICH_DALLE, 'N') = 'S' AND
                                IFNULL (COUNT (DISTINCT APG.NPROG_DALLE), 0) = 0)
                          THEN 1
                          ELSE 0
                     END BANOM_DALLE
                    ,CASE WHEN IFNULL(INC.NBUST, 0) = 0
                          THEN 1
                          ELSE 0
                     END BANOM_DBUST
                    ,CASE WHEN IFNULL(TPI.BUSAT_XDEFA, 'S') = 'S'
                          THEN 1
                          ELSE 0
                     END BANOM_DTPIN
                    ,SXI.YPART_DRIFE
                    ,SXI.NPART_DRIFE
                    ,SXI.NPROG_DCOCG
                    ,DIS.BSPED
                    ,DIS.BERRO_DINOL
                    ,DIS.TERRO_DINOL
                    ,CASE WHEN (SCA.OSCAD IS NULL AND
                                IFNULL(DIS.BSPED, 'N') = 'N' AND
                                IFNULL(SXI.BACCO, 'N') = 'N')
                          THEN 'S'
                          ELSE 'N'
                     END BSCAD_CANCE
                    ,SXI.BACCO
             FROM
                     A_MYINCASS INC
                     LEFT OUTER JOIN A_MYALLEPG APG ON ( APG.CSOCI = INC.CSOCI
                                                     AND APG.CALLE = INC.CALLE )
                     LEFT OUTER JOIN A_MYDISTIN DIS ON ( DIS.CSOCI = INC.CSOCI
                                                     AND DIS.ODIST = INC.ODIST )
                    ,MYTPINCA TPI
                    ,A_MYSCXINC SXI
                     LEFT OUTER JOIN MYSCADEN SCA ON ( SCA.CSOCI = SXI.CSOCI
                                                   AND SCA.OSCAD = SXI.OSCAD )
                    ,MYCLIENT CLI
             WHERE
                     INC.CSOCI = @csoci
                 AND INC.CANAG_SCLIE = @canag_sclie
                 AND TPI.CSOCI = INC.CSOCI
                 AND TPI.CTIPO_DINCA = INC.CTIPO_DINCA
                 AND SXI.CSOCI = INC.CSOCI
                 AND SXI.OINCA = INC.OINCA
                 AND CLI.CSOCI = INC.CSOCI
                 AND CLI.CANAG_SCLIE = INC.CANAG_SCLIE
                 AND CLI.BDELE_SANAG = 'S'
                 AND CLI.BDELE_SCLIE = 'S'
             GROUP BY
                     INC.OINCA
                    ,INC.DINSE_DINCA
                    ,CLI.NCOCG
                    ,CLI.TRASO
                    ,IFNULL(SXI.AMOCG, 0)
                    ,INC.CTIPO_DINCA
                    ,TPI.TTIPO_DINCA
                    ,TPI.BRICH_DALLE
                    ,INC.TNOTA_DINCA
                    ,INC.NBUST
                    ,DIS.ODIST
                    ,SXI.NPROG_DINCA
                    ,SXI.NPART_SSUFF
                    ,SXI.YPART_DCOCG
                    ,SXI.NPART_DCOCG
                    ,SXI.DSCAD_ISCAD
                    ,SXI.DREGI_DSCXI
                    ,SXI.OSCAD
                    ,INC.CALLE
                    ,SCA.ASCAD
                    ,SCA.TTIPO_DSCAD
                    ,SXI.YPART_DRIFE
                    ,SXI.NPART_DRIFE
                    ,SXI.NPROG_DCOCG
                    ,DIS.BSPED
                    ,DIS.BERRO_DINOL
                    ,DIS.TERRO_DINOL
                    ,CASE WHEN (SCA.OSCAD IS NULL AND
                                IFNULL(DIS.BSPED, 'N') = 'N' AND
                                IFNULL(SXI.BACCO, 'N') = 'N')
                          THEN 'S'
                          ELSE 'N'
                     END
                    ,SXI.BACCO
             ORDER BY
                     INC.OINCA
                    ,SXI.NPROG_DINCA";

            // The connection is obtained from SQLiteSingleConnection for
            // Ambiente.SQLiteConnectionString. The using block disposes the command when the
            // method leaves it.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Filtering on the current user's company code limits the result to that company.
                // The client key is bound to canag_sclie.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "canag_sclie", codiceInternoCliente);
                SqliteDataReader sqldr = SupportDAL.GetSQLiteDataReader(cmd);
                // Ordinals are looked up once, before the loop, so each row is read by index.
                // Every name here must match a column or alias in the SELECT.
                int ord_OINCA = sqldr.GetOrdinal("OINCA");
                int ord_DINSE_DINCA = sqldr.GetOrdinal("DINSE_DINCA");
                int ord_NCOCG = sqldr.GetOrdinal("NCOCG");
                int ord_TRASO = sqldr.GetOrdinal("TRASO");
                int ord_CTIPO_DINCA = sqldr.GetOrdinal("CTIPO_DINCA");
                int ord_TTIPO_DINCA = sqldr.GetOrdinal("TTIPO_DINCA");
                int ord_BRICH_DALLE = sqldr.GetOrdinal("BRICH_DALLE");
                int ord_TNOTA_DINCA = sqldr.GetOrdinal("TNOTA_DINCA");
                int ord_NBUST = sqldr.GetOrdinal("NBUST");
                int ord_ODIST = sqldr.GetOrdinal("ODIST");
                int ord_NPROG_DINCA = sqldr.GetOrdinal("NPROG_DINCA");
                int ord_NPART_SSUFF = sqldr.GetOrdinal("NPART_SSUFF");
                int ord_YPART_DCOCG = sqldr.GetOrdinal("YPART_DCOCG");
                int ord_NPART_DCOCG = sqldr.GetOrdinal("NPART_DCOCG");
                int ord_DSCAD_ISCAD = sqldr.GetOrdinal("DSCAD_ISCAD");
                int ord_DREGI_DSCXI = sqldr.GetOrdinal("DREGI_DSCXI");
                int ord_OSCAD = sqldr.GetOrdinal("OSCAD");
                int ord_CALLE = sqldr.GetOrdinal("CALLE");
                int ord_NALLE = sqldr.GetOrdinal("NALLE");
                int ord_BANOM_DALLE = sqldr.GetOrdinal("BANOM_DALLE");
                int ord_BANOM_DBUST = sqldr.GetOrdinal("BANOM_DBUST");
                int ord_BANOM_DTPIN = sqldr.GetOrdinal("BANOM_DTPIN");
                int ord_AMOCG = sqldr.GetOrdinal("AMOCG");
                int ord_ASCAD = sqldr.GetOrdinal("ASCAD");
                int ord_TTIPO_DSCAD = sqldr.GetOrdinal("TTIPO_DSCAD");
                int ord_YPART_DRIFE = sqldr.GetOrdinal("YPART_DRIFE");
                int ord_NPART_DRIFE = sqldr.GetOrdinal("NPART_DRIFE");
                int ord_NPROG_DCOCG = sqldr.GetOrdinal("NPROG_DCOCG"); 
                int ord_BSPED = sqldr.GetOrdinal("BSPED");
                int ord_BERRO_DINOL = sqldr.GetOrdinal("BERRO_DINOL");
                int ord_TERRO_DINOL = sqldr.GetOrdinal("TERRO_DINOL");
                int ord_BSCAD_CANCE = sqldr.GetOrdinal("BSCAD_CANCE");
                int ord_BACCO = sqldr.GetOrdinal("BACCO");
                // This sentinel differs from the first row's OINCA, so the first row always opens
                // a new object. ixv stays null until then.
                int vecchioIdIncasso = -100;
                IncassoXVisualizzazione ixv = null;

                while (sqldr.Read())
                {
                    // A change of OINCA closes the current receipt and opens a new one. Rows with
                    // the same OINCA only add lines to the open object.
                    int nuovoIdIncasso = SQUAD.GetInt(sqldr[ord_OINCA]);
                    if (nuovoIdIncasso != vecchioIdIncasso)
                    {
                        // On the first row ixv is null, so ixv?.IdIncasso is null and the
                        // comparison is false, and nothing is added. Receipts with OINCA 0 or
                        // below are never added. Example: rows with OINCA 7, 7, 9 add receipt 7,
                        // with two lines, when the row for 9 arrives. Receipt 9 is added after the
                        // loop.
                        if (ixv?.IdIncasso > 0)
                        {
                            lixv.Add(ixv);
                        }
                        vecchioIdIncasso = nuovoIdIncasso;
                        ixv = new IncassoXVisualizzazione();
                        ixv.IdIncasso = vecchioIdIncasso;
                        // Set directly rather than read from a column, because this query reads
                        // only the A_ prefixed receipt tables.
                        ixv.IsDefinitivoOProvvisorio = false;
                        ixv.DataInserimento = SQUAD.GetDateTimeWithNulleqMinValue(sqldr[ord_DINSE_DINCA]);
                        // The caller's key is stored as given, not read back from the row.
                        // CLI.CANAG_SCLIE equals it through the join anyway.
                        ixv.CodiceInternoCliente = codiceInternoCliente;
                        ixv.CodiceCliente = SQUAD.GetString(sqldr[ord_NCOCG]);
                        ixv.RagioneSociale = SQUAD.GetString(sqldr[ord_TRASO]);
                        ixv.TipoIncasso.Codice = SQUAD.GetString(sqldr[ord_CTIPO_DINCA]);
                        ixv.TipoIncasso.Descrizione = SQUAD.GetString(sqldr[ord_TTIPO_DINCA]);
                        ixv.TipoIncasso.IsRichiestiAllegati = SQUAD.GetBoolean(sqldr[ord_BRICH_DALLE]);
                        ixv.Nota = SQUAD.GetString(sqldr[ord_TNOTA_DINCA]);
                        // Receipt-level values are taken only from the first row of each OINCA.
                        // INC, CLI, TPI and DIS columns, and NALLE, depend only on the receipt, so
                        // later rows of the same OINCA repeat them.
                        ixv.IdBusta = SQUAD.GetIntWithNulleq0(sqldr[ord_NBUST]);
                        ixv.IdAllegato= SQUAD.GetIntWithNulleq0(sqldr[ord_CALLE]);
                        // NALLE counts distinct APG.NPROG_DALLE among the APG rows that share the
                        // receipt's CSOCI and CALLE. It is 0 when none match.
                        ixv.NumeroAllegati = SQUAD.GetIntWithNulleq0(sqldr[ord_NALLE]);
                        // BANOM_DALLE is 1 when TPI.BRICH_DALLE is 'S' and no APG row matched, and
                        // 0 otherwise. A null BRICH_DALLE counts as 'N'.
                        ixv.IsIncassoConAnomalieAllegati = SQUAD.GetBoolean(sqldr[ord_BANOM_DALLE]);
                        // BANOM_DBUST is 1 when INC.NBUST is null or 0.
                        ixv.IsIncassoConAnomalieBusta = SQUAD.GetBoolean(sqldr[ord_BANOM_DBUST]);
                        // BANOM_DTPIN is 1 when TPI.BUSAT_XDEFA is 'S' or null, so a missing value
                        // is treated as an anomaly.
                        ixv.IsIncassoConAnomalieTipoIncasso = SQUAD.GetBoolean(sqldr[ord_BANOM_DTPIN]);
                        // DIS comes from a LEFT join, so ODIST, BSPED, BERRO_DINOL and TERRO_DINOL
                        // are null for a receipt without a matching distinta.
                        ixv.IdDistinta = SQUAD.GetIntWithNulleq0(sqldr[ord_ODIST]);
                        ixv.IsDistintaSpedita = SQUAD.GetBoolean(sqldr[ord_BSPED]);
                        ixv.IsErroreInvioIncasso = SQUAD.GetBoolean(sqldr[ord_BERRO_DINOL]);
                        ixv.InfoErroreInvioIncasso = SQUAD.GetString(sqldr[ord_TERRO_DINOL]);
                    }
                    //istanzio un nuovo ScadenzaXIncasso e lo accodo alla collezione dentro il nuovo record in lixv
                    ScadenzaXIncasso sxi = new ScadenzaXIncasso();
                    // ixv is non-null here, because the first row read always enters the branch
                    // above and creates it.
                    sxi.IdIncasso = ixv.IdIncasso;
                    // NPROG_DINCA orders the lines within a receipt through the ORDER BY, so
                    // ScadenzeXIncasso is filled in that order.
                    sxi.ProgressivoXIncasso = SQUAD.GetInt(sqldr[ord_NPROG_DINCA]);
                    sxi.PkPartita = new ChiaveDocumento();
                    sxi.PkPartita.CausaleDocumento = SQUAD.GetString(sqldr[ord_NPART_SSUFF]);
                    sxi.PkPartita.AnnoDocumento = SQUAD.GetIntWithNulleq0(sqldr[ord_YPART_DCOCG]);
                    sxi.PkPartita.NumeroDocumento = SQUAD.GetIntWithNulleq0(sqldr[ord_NPART_DCOCG]);

                    sxi.DataScadenza = SQUAD.GetDateTimeWithNulleqMinValue(sqldr[ord_DSCAD_ISCAD]);
                    sxi.DataRegistrazione = SQUAD.GetDateTimeWithNulleqMinValue(sqldr[ord_DREGI_DSCXI]);
                    // IdScadenza comes from SXI.OSCAD, so it is filled even when no MYSCADEN row
                    // matched. ImportoScadenza and DescrizioneTipoScadenza come from SCA and are
                    // null in that case.
                    sxi.IdScadenza = SQUAD.GetInt(sqldr[ord_OSCAD]);
                    sxi.Importo = SQUAD.GetDecimalWithNulleq0(sqldr[ord_AMOCG]);
                    sxi.ImportoScadenza = SQUAD.GetDecimalWithNulleq0(sqldr[ord_ASCAD]);
                    sxi.DescrizioneTipoScadenza = SQUAD.GetString (sqldr[ord_TTIPO_DSCAD]);
                    // BSCAD_CANCE is 'S' only when no MYSCADEN row matched, DIS.BSPED is null or
                    // 'N', and SXI.BACCO is null or 'N'. A shipped distinta or an acconto line
                    // therefore never gets this flag.
                    sxi.IsScadenzaNonPiuPresenteInScadenziario = SQUAD.GetBoolean(sqldr[ord_BSCAD_CANCE]);
                    sxi.IsAcconto = SQUAD.GetBoolean(sqldr[ord_BACCO]);
                    ixv.AnnoPartitaRiferimento = SQUAD.GetIntWithNulleq0(sqldr[ord_YPART_DRIFE]);
                    ixv.NumeroPartitaRiferimento = SQUAD.GetIntWithNulleq0(sqldr[ord_NPART_DRIFE]);
                    ixv.ProgressivoInPartita = SQUAD.GetIntWithNulleq0(sqldr[ord_NPROG_DCOCG]);
                    ixv.ScadenzeXIncasso.Add(sxi);
                }
                // Adds the receipt still open when the reader ends. With no rows ixv is null and
                // the list stays empty.
                if (ixv?.IdIncasso > 0)
                {
                    lixv.Add(ixv);
                }
            }
            return lixv;
        }

        /// <summary>
        /// Returns one flat item per INC/SXI row for the client, with no grouping by OINCA and no
        /// join to client, type, attachment or distinta tables. The same OINCA can appear in
        /// several items.
        /// </summary>
        public List<IncassoXScadenzaXVisualizzazione> GetIncassiXScadenzeXCliente(string codiceInternoCliente)
        {
            List<IncassoXScadenzaXVisualizzazione> lsxiv = new List<IncassoXScadenzaXVisualizzazione>();

            // Template shared by both halves of the UNION. TABELLA_INCASSI, TABELLA_SCAD_X_INCASSI
            // and FLAG_BDEFI_OPROV are swapped with plain string Replace. TABELLA_INCASSI does not
            // occur inside TABELLA_SCAD_X_INCASSI, so the order of the replacements does not
            // change the result.
            string _sqlBase =
                  @"SELECT
										INC.OINCA
                                           ,INC.DINSE_DINCA
                                           ,IFNULL(SXI.AMOCG, 0) AS AMOCG
                                           ,INC.CTIPO_DINCA
                                           ,SXI.NPROG_DINCA
                                           ,SXI.NPART_SSUFF
                                           ,SXI.YPART_DCOCG
                                           ,SXI.NPART_DCOCG
                                           ,SXI.DSCAD_ISCAD
                                           ,SXI.OSCAD
                                           ,INC.CALLE
                                           ,FLAG_BDEFI_OPROV     AS BDEFI_OPROV
                                           ,SXI.DREGI_DSCXI
                                           ,SXI.YPART_DRIFE
	                                       ,SXI.NPART_DRIFE
	                                       ,SXI.NPROG_DCOCG   
                                        FROM
                                            TABELLA_INCASSI INC
                                           ,TABELLA_SCAD_X_INCASSI SXI
                                        WHERE
                                            INC.CSOCI = @csoci
                                        AND INC.CANAG_SCLIE = @canag_sclie
                                        AND SXI.CSOCI = INC.CSOCI
                                        AND SXI.OINCA = INC.OINCA";

            // This half reads the A_ prefixed tables, and FLAG_BDEFI_OPROV becomes the literal
            // 'N'.
            string sqlProvvisori = _sqlBase.Replace("TABELLA_INCASSI", "A_MYINCASS");
            sqlProvvisori = sqlProvvisori.Replace("TABELLA_SCAD_X_INCASSI", "A_MYSCXINC");
            sqlProvvisori = sqlProvvisori.Replace("FLAG_BDEFI_OPROV", "'N'");

            sqlProvvisori = sqlProvvisori.Replace("TABELLA_DISTINTE", "A_MYDISTIN");
            sqlProvvisori = sqlProvvisori.Replace("TABELLA_ALLEGATI", "A_MYALLEPG");

            // This half reads the unprefixed tables with the literal 'S'. Otherwise the text is
            // identical, so both halves return the same columns in the same order, as UNION ALL
            // requires.
            string sqlDefinitivi = _sqlBase.Replace("TABELLA_INCASSI", "MYINCASS");
            sqlDefinitivi = sqlDefinitivi.Replace("TABELLA_SCAD_X_INCASSI", "MYSCXINC");
            sqlDefinitivi = sqlDefinitivi.Replace("FLAG_BDEFI_OPROV", "'S'");

            
            sqlDefinitivi = sqlDefinitivi.Replace("TABELLA_DISTINTE", "MYDISTIN");
            sqlDefinitivi = sqlDefinitivi.Replace("TABELLA_ALLEGATI", "MYALLEPG");

            // UNION ALL keeps duplicate rows, and the statement has no ORDER BY, so the SQL sets
            // no row order. Both halves use @csoci and @canag_sclie, so one binding of each serves
            // the whole statement.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand( sqlProvvisori +
                                                                   @"
                                    UNION ALL
                                    " + sqlDefinitivi, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "canag_sclie", codiceInternoCliente);
                SqliteDataReader sqldr = SupportDAL.GetSQLiteDataReader(cmd);
                int ord_OINCA = sqldr.GetOrdinal("OINCA");
                int ord_DINSE_DINCA = sqldr.GetOrdinal("DINSE_DINCA");
                int ord_AMOCG = sqldr.GetOrdinal("AMOCG");
                int ord_CTIPO_DINCA = sqldr.GetOrdinal("CTIPO_DINCA");
                int ord_NPROG_DINCA = sqldr.GetOrdinal("NPROG_DINCA");
                int ord_NPART_SSUFF = sqldr.GetOrdinal("NPART_SSUFF");
                int ord_YPART_DCOCG = sqldr.GetOrdinal("YPART_DCOCG");
                int ord_NPART_DCOCG = sqldr.GetOrdinal("NPART_DCOCG");
                int ord_DSCAD_ISCAD = sqldr.GetOrdinal("DSCAD_ISCAD");                 
                int ord_OSCAD = sqldr.GetOrdinal("OSCAD");
                int ord_CALLE = sqldr.GetOrdinal("CALLE");
                // BDEFI_OPROV holds the literal put in by the replacement, so it is the only
                // column telling which half a row came from.
                int ord_BDEFI_OPROV = sqldr.GetOrdinal("BDEFI_OPROV");
                int ord_DREGI_DSCXI = sqldr.GetOrdinal("DREGI_DSCXI");
                int ord_YPART_DRIFE = sqldr.GetOrdinal("YPART_DRIFE");
                int ord_NPART_DRIFE = sqldr.GetOrdinal("NPART_DRIFE");
                int ord_NPROG_DCOCG = sqldr.GetOrdinal("NPROG_DCOCG");

                while (sqldr.Read())
                {
                    // A new object per row, so the returned list has exactly as many items as rows
                    // read.
                    IncassoXScadenzaXVisualizzazione ixsxv = new IncassoXScadenzaXVisualizzazione();
                    ixsxv.IdIncasso = SQUAD.GetInt(sqldr[ord_OINCA]);
                    ixsxv.DataInserimento = SQUAD.GetDateTimeWithNulleqMinValue(sqldr[ord_DINSE_DINCA]);
                    ixsxv.Importo = SQUAD.GetDecimalWithNulleq0(sqldr[ord_AMOCG]);
                    ixsxv.TipoIncasso = SQUAD.GetString(sqldr[ord_CTIPO_DINCA]);
                    ixsxv.ProgressivoXIncasso = SQUAD.GetInt(sqldr[ord_NPROG_DINCA]);
                    // A fresh ChiaveDocumento per item, so no two items share a key object.
                    ixsxv.PkPartita = new ChiaveDocumento();
                    ixsxv.PkPartita.CausaleDocumento = SQUAD.GetString(sqldr[ord_NPART_SSUFF]);
                    ixsxv.PkPartita.AnnoDocumento = SQUAD.GetIntWithNulleq0(sqldr[ord_YPART_DCOCG]);
                    ixsxv.PkPartita.NumeroDocumento = SQUAD.GetIntWithNulleq0(sqldr[ord_NPART_DCOCG]);
                    ixsxv.DataScadenza = SQUAD.GetDateTimeWithNulleqMinValue(sqldr[ord_DSCAD_ISCAD]);                  
                    ixsxv.IdScadenza = SQUAD.GetInt(sqldr[ord_OSCAD]);
                    ixsxv.IdAllegato = SQUAD.GetIntWithNulleq0(sqldr[ord_CALLE]);
                    // IsDefinitivoOProvvisorio is filled from the 'N' or 'S' literal of the half
                    // the row came from.
                    ixsxv.IsDefinitivoOProvvisorio = SQUAD.GetBoolean(sqldr[ord_BDEFI_OPROV]);
                    ixsxv.DataRegistrazione = SQUAD.GetDateTimeWithNulleqMinValue(sqldr[ord_DREGI_DSCXI]);
                    ixsxv.AnnoPartitaRiferimento = SQUAD.GetInt(sqldr[ord_YPART_DRIFE]);
                    ixsxv.NumeroPartitaRiferimento = SQUAD.GetInt(sqldr[ord_NPART_DRIFE]);
                    ixsxv.ProgressivoInPartita = SQUAD.GetInt(sqldr[ord_NPROG_DCOCG]);
                    lsxiv.Add(ixsxv);
                }
            }


            return lsxiv;
        }

        //-------------------------------------------------------------------------//
        public List<IndicatoreStatistico> GetIndicatoriStatistici(string codiceInternoUtente)
        {
            List<IndicatoreStatistico> instat = new List<IndicatoreStatistico>();

            string sql =
                    @"SELECT
                        ANA.KTIPO_DINST   
                       ,ANA.BTIPO_DRECO   
                       ,ANA.AVALO_SNUME_1 
                       ,ANA.AVALO_SNUME_2 
                       ,ANA.AVALO_SNUME_3 
                       ,ANA.AVALO_SNUME_4 
                       ,ANA.AVALO_SNUME_5 
                       ,ANA.DAGGI 
                    FROM 
                        MYINDSTA ANA
					WHERE
                        ANA.CSOCI = @csoci
                    AND ANA.CUSER = @cuser";

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cuser", codiceInternoUtente);

                SqliteDataReader sqldr = SupportDAL.GetSQLiteDataReader(cmd);
                int ord_KTIPO_DINST     = sqldr.GetOrdinal("KTIPO_DINST");
                int ord_BTIPO_DRECO     = sqldr.GetOrdinal("BTIPO_DRECO");
                int ord_AVALO_SNUME_1   = sqldr.GetOrdinal("AVALO_SNUME_1");
                int ord_AVALO_SNUME_2   = sqldr.GetOrdinal("AVALO_SNUME_2");
                int ord_AVALO_SNUME_3   = sqldr.GetOrdinal("AVALO_SNUME_3");
                int ord_AVALO_SNUME_4   = sqldr.GetOrdinal("AVALO_SNUME_4");
                int ord_AVALO_SNUME_5   = sqldr.GetOrdinal("AVALO_SNUME_5");
                int ord_DAGGI           = sqldr.GetOrdinal("DAGGI");

                while (sqldr.Read())
                {
                    IndicatoreStatistico istatloc = new IndicatoreStatistico();
                    // KTIPO_DINST is converted through
                    // IndicatoreStatistico.GetCodiceTipoFromString rather than stored as text.
                    istatloc.TipoIndicatore = IndicatoreStatistico.GetCodiceTipoFromString(SQUAD.GetString(sqldr[ord_KTIPO_DINST]));
                    istatloc.FlagTipoRecord = SQUAD.GetString(sqldr[ord_BTIPO_DRECO]);
                    // Indexes 0 to 4 of Valore are written, so the array must already have at
                    // least five elements after construction. AVALO_SNUME_1 through _5 map to
                    // those indexes in order.
                    istatloc.Valore[0] = SQUAD.GetDecimalWithNulleq0(sqldr[ord_AVALO_SNUME_1]);
                    istatloc.Valore[1] = SQUAD.GetDecimalWithNulleq0(sqldr[ord_AVALO_SNUME_2]);
                    istatloc.Valore[2] = SQUAD.GetDecimalWithNulleq0(sqldr[ord_AVALO_SNUME_3]);
                    istatloc.Valore[3] = SQUAD.GetDecimalWithNulleq0(sqldr[ord_AVALO_SNUME_4]);
                    istatloc.Valore[4] = SQUAD.GetDecimalWithNulleq0(sqldr[ord_AVALO_SNUME_5]);
                    istatloc.DataOraDiCalcolo = SQUAD.GetDateTimeOrNull(sqldr[ord_DAGGI]);
                    // Set true for each indicator built from a stored row.
                    istatloc.IsCalcolato = true;
                    instat.Add(istatloc);
                }
            }

            // An empty list means the user has no stored indicators for the company.
            return instat;
        }
    }
}

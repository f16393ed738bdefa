/*
 * Reads, for one parent article (OARTI) of the current user's company, the SQLite rows behind its
 * distinte base, the strati of one distinta and the component links in it. Each method builds its
 * SQL text piece by piece, runs it on the connection from SQLiteSingleConnection, and maps each
 * row to an entity or a pair. Two flags choose between the MY* tables and their A_-prefixed
 * counterparts, and on the A_ tables they add a BPROV_ODEFI_A filter. The NDIBA read by the first
 * method and the TNOTA_DLEGA_1 text returned by the second are the values that the other methods
 * filter on as IdDistintaBase and NotaLegame.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL : Interface.IArticoloDAL
    {
         #region GetListaDistinteBaseFromCodiceInternoPadre(string CodiceInternoPadre, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)

        /// <summary>
        /// Metodo utilizzato per gestione del delle dist
        /// </summary>
        public List<DistintaBase> GetListaDistinteBaseFromCodiceInternoPadre(string CodiceInternoPadre, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)
        {
            // Filled one entry per result row; an empty list comes back when the article has no
            // matching distinta.
            List<DistintaBase> DistinteBase = new List<DistintaBase>();

            string SQLInner = String.Empty;
            string SQLWhere = String.Empty;

            #region SwitchQuery

            // The article flag picks the table behind alias A and the distinta flag the one behind
            // D. Both false gives MYARTMAG/MYDISBAS, only the distinta flag gives
            // MYARTMAG/A_MYDISBAS, and both true gives A_MYARTMAG/A_MYDISBAS.
            if (!IsArticoloDaAnagraficaProvvisori && !IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @"      MYARTMAG A                
                                      ,MYDISBAS D";
            }
            else if (!IsArticoloDaAnagraficaProvvisori & IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @"      MYARTMAG A                
                                      ,A_MYDISBAS D";
            }
            else if (IsArticoloDaAnagraficaProvvisori & IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @"      A_MYARTMAG A                
                                      ,A_MYDISBAS D";
            }

            #endregion

            // Cost per distinta is the sum over its links of cost × NNOTA_DLEGA_2 × NNOTA_DLEGA_1
            // / 10000, rounded to 5 decimals. For example, a cost of 2.5 with values 50 and 40
            // gives 2.5 × 50 × 40 / 10000 = 0.5. IFNULL turns a missing factor into 0, so that
            // link adds nothing.
            string SQLStatement = @"SELECT
                                       A.CARTI
                                      ,A.TARTI
                                      ,A.OARTI
                                      ,D.TDIBA
                                      ,D.CTIPO_DDIBA
                                      ,D.NDIBA
									  ,D.NREVI_DDIBA_2
                                      ,ROUND(SUM(IFNULL(C.ACOST_DMATE_C, 0) * IFNULL(NNOTA_DLEGA_2, 0) * IFNULL(NNOTA_DLEGA_1, 0) / 10000), 5) AS ACOST_DMATE_C
                                   FROM ";
            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);

            #region SwitchQuery

            // A LEFT OUTER JOIN keeps a distinta that has no link valid on today's date. Its C
            // columns are then null, and its cost sums to 0 instead of the row being dropped.
            if (!IsArticoloDaAnagraficaProvvisori && !IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @" LEFT OUTER JOIN 
                                       MYLEGAMI T ON 
                                        (    T.CSOCI = D.CSOCI
                                         AND T.OARTI = D.OARTI
                                         AND T.NDIBA = D.NDIBA
                                         AND T.SUTIL <= @dregi_ddocu
                                         AND T.FUTIL >= @dregi_ddocu
                                        )";
            }
            else if (IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @" LEFT OUTER JOIN 
                                       A_MYLEGAMI T ON 
                                        (    T.CSOCI = D.CSOCI
                                         AND T.OARTI = D.OARTI
                                         AND T.NDIBA = D.NDIBA
                                         AND T.SUTIL <= @dregi_ddocu
                                         AND T.FUTIL >= @dregi_ddocu";
                // The flag becomes the literal 'S' or 'N', never caller text. It is appended
                // inside the ON clause, which is still open, so it narrows which links join rather
                // than removing distinte.
                SQLWhere = @"  AND T.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori ? "S" : "N") + @"'";
                SupportDAL.AccodaSQLStatement(ref SQLInner, SQLWhere);

                // Closes the parenthesis that the ON clause above leaves open.
                SupportDAL.AccodaSQLStatement(ref SQLInner, ")");
            }
            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);

            #endregion 

            // C supplies a component's cost only for cost type 'CSMP', matched on the link's child
            // article OARTI_SCOMP. The WHERE clause ties D to A and keeps only rows of A with
            // BDELE = 'S'.
            SQLInner = @" LEFT OUTER JOIN
                                       MYCOSSTD C ON
                                        (    C.CSOCI = T.CSOCI
                                         AND C.OARTI = T.OARTI_SCOMP
                                         AND C.CTIPO_DCOSD = 'CSMP'
                                        )         
                                   WHERE
                                       A.CSOCI = @csoci
                                   AND A.BDELE = 'S'
                                   AND A.OARTI = @oarti
                                   AND D.CSOCI = A.CSOCI
                                   AND D.OARTI = A.OARTI";
            SQLStatement += SQLInner;

            // With the A_ distinta table, distinte are also filtered by the same 'S'/'N' value
            // that was applied to the links.
            if (IsDistintaDaAnagraficaProvvisori)
            {
                SQLWhere = @"  AND D.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori ? "S" : "N") + @"'";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhere);
            }

            // Grouping on the article and distinta columns collapses all links of a distinta into
            // one row carrying the summed cost. Rows come back in NDIBA order.
            SQLInner = @"      GROUP BY
                                       A.CARTI
                                      ,A.TARTI
                                      ,A.OARTI
                                      ,D.TDIBA
                                      ,D.CTIPO_DDIBA
                                      ,D.NDIBA
                                    ORDER BY
                                        D.NDIBA";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);

            // csoci comes from the current user and dregi_ddocu is the date part of the current
            // local time, which the SUTIL/FUTIL window is compared against.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoPadre);
                SupportDAL.AddParameter(cmd, "dregi_ddocu", DateTime.Now.Date);

                SqliteDataReader dataReader = SupportDAL.GetDataReader(cmd);

                while (dataReader.Read())
                {
                    DistintaBase DistintaBaseCorrente = new DistintaBase();

                    // Each entity records the flags it was read with, so it carries the table set
                    // its data came from.
                    DistintaBaseCorrente.IsArticoloDaAnagraficaProvvisori = IsArticoloDaAnagraficaProvvisori;
                    DistintaBaseCorrente.IsDaAnagraficaProvvisori = IsDistintaDaAnagraficaProvvisori;

                    DistintaBaseCorrente.Ndiba = SQLUtility.GetIntWithNulleq0(dataReader["NDIBA"], false);
                    // The same NDIBA value is stored both as a number and as its decimal string.
                    DistintaBaseCorrente.NdibaTxt = SQLUtility.GetIntWithNulleq0(dataReader["NDIBA"], false).ToString();
                    DistintaBaseCorrente.CodiceArticoloPadre = SQLUtility.GetString(dataReader["CARTI"], false);
                    DistintaBaseCorrente.CodiceInternoArticoloPadre = SQLUtility.GetString(dataReader["OARTI"], false);
                    DistintaBaseCorrente.DescrizioneArticoloPadre = SQLUtility.GetString(dataReader["TARTI"], false);
                    DistintaBaseCorrente.DescrizioneDistintaBase = SQLUtility.GetString(dataReader["TDIBA"], false);
                    DistintaBaseCorrente.CodiceTipoDistintaBase = SQLUtility.GetString(dataReader["CTIPO_DDIBA"], false);
                    // ACOST_DMATE_C here is the aggregated alias from the SELECT, not the raw
                    // MYCOSSTD column.
                    DistintaBaseCorrente.CostoUnitario = SQLUtility.GetDecimalWithNulleq0(dataReader["ACOST_DMATE_C"]);
                    DistintaBaseCorrente.NrRevisione2 = (int?)SQLUtility.GetIntWithNulleq0(dataReader["NREVI_DDIBA_2"], false);

                    DistinteBase.Add(DistintaBaseCorrente);
                }
            }
            return DistinteBase;
        }

        #endregion

        #region GetListaStratiFromCodiceInternoPadre(string CodiceInternoPadre,int IdDistintaBase, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)

        /// <summary>
        /// Metodo utilizzato per gestione del delle dist
        /// </summary>
        public List<KeyValuePair<string, decimal>> GetListaStratiFromCodiceInternoPadre(string CodiceInternoPadre, int IdDistintaBase, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)
        {
            // Each pair is a TNOTA_DLEGA_1 text with its NNOTA_DLEGA_1 number.
            List<KeyValuePair<string, decimal>> Strati = new List<KeyValuePair<string, decimal>>();

            string SQLInner = String.Empty;
            string SQLWhere = String.Empty;
            // Only the distinta flag picks the table here. The article flag matters only for the
            // BPROV_ODEFI_A literal added further down.
            if (!IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @"      MYLEGAMI T";
            }
            else
            {
                SQLInner = @"      A_MYLEGAMI T";
            }

            // Unlike the other two queries, this one has no SUTIL/FUTIL date window, so links
            // outside today's validity still form strati.
            string SQLStatement = @"   SELECT
                                        T.TNOTA_DLEGA_1
                                       ,T.NNOTA_DLEGA_1 
                                       ,MIN(T.NPOSI_DLEGA) AS NPOSI_DLEGA
                                   FROM";
            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);

            SQLInner = @"      WHERE
                                       T.CSOCI = @csoci
                                   AND T.OARTI = @oarti
                                   AND T.NDIBA = @ndiba";
            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);

            if (IsDistintaDaAnagraficaProvvisori)
            {
                // Adds the literal 'S' when the article flag is set and 'N' otherwise, on the
                // A_MYLEGAMI rows only.
                SQLWhere = @"  AND T.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori ? "S" : "N") + @"'";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLWhere);
            }

            // One row per distinct text/number pair, ordered by its lowest position. For example,
            // links at positions 10 ("X", 40), 20 ("Y", 60) and 30 ("X", 40) yield ("X", 40) and
            // then ("Y", 60).
            SQLInner = @"      GROUP BY
                                       T.TNOTA_DLEGA_1
                                      ,T.NNOTA_DLEGA_1                                   
                                    ORDER BY
                                       MIN(T.NPOSI_DLEGA)";
            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoPadre);
                // ndiba is the IdDistintaBase argument, matched against T.NDIBA.
                SupportDAL.AddParameter(cmd, "ndiba", IdDistintaBase);

                SqliteDataReader dataReader = SupportDAL.GetDataReader(cmd);

                while (dataReader.Read())
                {

                    string TNotaDLega1 = SQLUtility.GetString(dataReader["TNOTA_DLEGA_1"], false);
                    decimal NNotaDLega1 = SQLUtility.GetDecimalWithNulleq0(dataReader["NNOTA_DLEGA_1"]);
               
                    // A list of pairs rather than a dictionary, so the same text can appear twice
                    // when it is grouped with different numbers.
                    KeyValuePair<string, decimal> KPStrato = new KeyValuePair<string, decimal>(TNotaDLega1, NNotaDLega1);

                   Strati.Add(KPStrato);
                }
            }
            return Strati;
        }

        #endregion

        #region GetListaComponentiFromStrato(string CodiceInternoPadre, int IdDistintaBase, string NotaLegame, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)

        /// <summary>
        /// Metodo utilizzato per gestione del delle dist
        /// </summary>
        public List<LegameFiglioPadreInDistintaBase> GetListaComponentiFromStrato(string CodiceInternoPadre, int IdDistintaBase, string NotaLegame, bool IsArticoloDaAnagraficaProvvisori, bool IsDistintaDaAnagraficaProvvisori)
        {
            List<LegameFiglioPadreInDistintaBase> ComponentiInDistinta = new List<LegameFiglioPadreInDistintaBase>();

            string SQLInner = String.Empty;

            #region SwitchQuery

            // Same table choice as for the distinte, with the links table following the distinta
            // flag.
            if (!IsArticoloDaAnagraficaProvvisori && !IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @"      MYARTMAG A                
                                      ,MYDISBAS D
                                      ,MYLEGAMI T";
            }
            else if (!IsArticoloDaAnagraficaProvvisori & IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @"      MYARTMAG A                
                                      ,A_MYDISBAS D
                                      ,A_MYLEGAMI T";
            }
            else if (IsArticoloDaAnagraficaProvvisori & IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @"      A_MYARTMAG A                
                                      ,A_MYDISBAS D
                                      ,A_MYLEGAMI T";
            }
            else
            {
                // A set article flag with a clear distinta flag has no table set and is rejected
                // before any SQL runs.
                throw new Exception("Combinazione impossibile");
            }

            #endregion

            // Returns one row per link, joining the parent article, distinta and link columns with
            // the child article (B), its costs (C) and its QPARA_SCTEC value (CTA).
            string SQLStatement = @"SELECT 
                                       A.CARTI
                                      ,A.TARTI
                                      ,A.OARTI
                                      ,D.TDIBA
                                      ,D.CTIPO_DDIBA AS CDIBA
                                      ,T.TNOTA_DLEGA_1
                                      ,T.NNOTA_DLEGA_1 
                                      ,B.CARTI           AS CARTI_SCOMP
                                      ,B.TARTI           AS TARTI_SCOMP
                                      ,B.OARTI           AS OARTI_SCOMP
                                      ,T.NNOTA_DLEGA_2
									  ,T.NNOTA_DLEGA_3
                                      ,D.NDIBA
                                      ,T.NPOSI_DLEGA
                                      ,C.ACOST_DMATE_C
									  ,C.ACOST_DRIFE
									  ,T.FUTIL
									  ,T.SUTIL	
                                      ,CTA.QPARA_SCTEC
                                   FROM ";
            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);

            // The child article B is always read from MYARTMAG, whatever the flags. CTP finds the
            // 'PESO SPECIFICO' parameter for article type 'MATG', and CTA takes that parameter's
            // value for the child article. If either is missing, QPARA_SCTEC is null. Only links
            // valid on today's date are kept.
            SQLInner = @" LEFT OUTER JOIN
                                       MYCOSSTD C ON
                                        (    C.CSOCI = T.CSOCI
                                         AND C.OARTI = T.OARTI_SCOMP
                                         AND C.CTIPO_DCOSD = 'CSMP'
                                        )                   
                                  ,MYARTMAG B 
								   LEFT OUTER JOIN
									    MYCTTPAR CTP ON
									    (    CTP.CSOCI = B.CSOCI
									     AND CTP.CTIPO_DARTI = 'MATG'
									     AND CTP.TPARA_DTPAR = 'PESO SPECIFICO'
									    )
								   LEFT OUTER JOIN
									    MYCTARTI CTA ON
									    (    CTA.CSOCI = B.CSOCI
									     AND CTA.OARTI = B.OARTI
									     AND CTA.NPARA_SCTEC = CTP.NPARA_SCTEC
									    )
                                   WHERE
                                       A.CSOCI = @csoci
                                   AND A.BDELE = 'S'
                                   AND A.OARTI = @oarti
                                   AND D.CSOCI = A.CSOCI
                                   AND D.OARTI = A.OARTI
                                   AND D.NDIBA = @ndiba
                                   AND T.CSOCI = D.CSOCI
                                   AND T.OARTI = D.OARTI
                                   AND T.NDIBA = D.NDIBA
                                   AND T.SUTIL <= @dregi_ddocu
                                   AND T.FUTIL >= @dregi_ddocu";
            SQLStatement += SQLInner;

            // A null or empty NotaLegame skips the strato filter, so every valid link of the
            // distinta is returned.
            bool FiltraNotaLegame = NotaLegame != null && NotaLegame != String.Empty;

            if (FiltraNotaLegame)
            {
                SQLInner = @"   AND T.TNOTA_DLEGA_1 = @tnota_dlega_1";
                SQLStatement += SQLInner;
            }

            #region SwitchQuery

            // Keeps only links whose child article exists in MYARTMAG for the same company with
            // BDELE = 'S'; a link to any other child drops out because B is an inner join.
            SQLInner = @"      AND B.CSOCI = T.CSOCI
                                   AND B.BDELE = 'S'
                                   AND B.OARTI = T.OARTI_SCOMP";
            SQLStatement += SQLInner;

            // On the A_ tables, both distinte and links must carry the same 'S'/'N' value derived
            // from the article flag.
            if (IsDistintaDaAnagraficaProvvisori)
            {
                SQLInner = @"  AND D.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori ? "S" : "N") + @"'";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);


                SQLInner = @"  AND T.BPROV_ODEFI_A = '" + (IsArticoloDaAnagraficaProvvisori ? "S" : "N") + @"'";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);
            }

            #endregion
        
            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);

            // Components come back in link position order.
            SQLInner = @"      ORDER BY
                                        T.NPOSI_DLEGA";
            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLInner);

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoPadre);
                SupportDAL.AddParameter(cmd, "ndiba", IdDistintaBase);
                // tnota_dlega_1 is bound only when the filter text was appended. Otherwise the SQL
                // has no such parameter.
                SupportDAL.AddParameter(cmd, "dregi_ddocu", DateTime.Now.Date);
                if (FiltraNotaLegame)
                {
                    SupportDAL.AddParameter(cmd, "tnota_dlega_1", NotaLegame);
                }

                SqliteDataReader dataReader = SupportDAL.GetDataReader(cmd);

                while (dataReader.Read())
                {

                    LegameFiglioPadreInDistintaBase CurrentComponenteInDistinta = new LegameFiglioPadreInDistintaBase();

                    CurrentComponenteInDistinta.IsArticoloDaAnagraficaProvvisori = IsArticoloDaAnagraficaProvvisori;
                    CurrentComponenteInDistinta.IsDistintaDaAnagraficaProvvisori = IsDistintaDaAnagraficaProvvisori;

                    CurrentComponenteInDistinta.CodiceArticoloPadre = SQLUtility.GetString(dataReader["CARTI"], false);
                    CurrentComponenteInDistinta.CodiceInternoArticoloPadre = SQLUtility.GetString(dataReader["OARTI"], false);
                    CurrentComponenteInDistinta.DescrizioneArticoloPadre = SQLUtility.GetString(dataReader["TARTI"], false);
                    CurrentComponenteInDistinta.DescrizioneDistintaBase = SQLUtility.GetString(dataReader["TDIBA"], false);
                    CurrentComponenteInDistinta.CodiceTipoDistintaBase = SQLUtility.GetString(dataReader["CDIBA"], false);
                    CurrentComponenteInDistinta.TNotaLegame1 = SQLUtility.GetString(dataReader["TNOTA_DLEGA_1"], false);
                    CurrentComponenteInDistinta.NNotaLegame1 = SQLUtility.GetDecimalWithNulleq0(dataReader["NNOTA_DLEGA_1"]);
                    CurrentComponenteInDistinta.CodiceArticoloFiglio = SQLUtility.GetString(dataReader["CARTI_SCOMP"], false);
                    CurrentComponenteInDistinta.CodiceInternoArticoloFiglio = SQLUtility.GetString(dataReader["OARTI_SCOMP"], false);
                    CurrentComponenteInDistinta.DescrizioneArticoloFiglio = SQLUtility.GetString(dataReader["TARTI_SCOMP"], false);
                    CurrentComponenteInDistinta.NNotaLegame2 = SQLUtility.GetDecimalWithNulleq0(dataReader["NNOTA_DLEGA_2"]);
                    CurrentComponenteInDistinta.Ndiba = SQLUtility.GetIntWithNulleq0(dataReader["NDIBA"], false);
                    CurrentComponenteInDistinta.IdPosizioneLegame = SQLUtility.GetIntWithNulleq0(dataReader["NPOSI_DLEGA"], false);
                    // CostoUnitarioCalcolato and CostoUnitarioDiRiferimento are the raw per-unit
                    // MYCOSSTD costs for the child, not yet multiplied by the link quantities as
                    // in the first method's total.
                    CurrentComponenteInDistinta.CostoUnitarioCalcolato = SQLUtility.GetDecimalWithNulleq0(dataReader["ACOST_DMATE_C"]);
                    CurrentComponenteInDistinta.CostoUnitarioDiRiferimento = SQLUtility.GetDecimalWithNulleq0(dataReader["ACOST_DRIFE"]);
                    CurrentComponenteInDistinta.NNotaLegame3 = SQLUtility.GetDecimalWithNulleq0(dataReader["NNOTA_DLEGA_3"]);

                    CurrentComponenteInDistinta.DataFineUtilizzo = SQLUtility.GetDateTimeOrNull(dataReader["FUTIL"]);
                    CurrentComponenteInDistinta.DataInizioUtilizzo= SQLUtility.GetDateTimeOrNull(dataReader["SUTIL"]);

                    // QPARA_SCTEC is null when the child has no 'PESO SPECIFICO' value, and that
                    // null is what the helper receives here.
                    CurrentComponenteInDistinta.PesoSpecifico = SQLUtility.GetDecimalWithNulleq0(dataReader["QPARA_SCTEC"]);
                    
                    
                    ComponentiInDistinta.Add(CurrentComponenteInDistinta);

                }
            }
            return ComponentiInDistinta;
        }

        #endregion
    }
}

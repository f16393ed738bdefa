/*
 * Reads and writes document data in a local SQLite database, using the connection that
 * SQLiteSingleConnection returns for Ambiente.SQLiteConnectionString. Two lookups find orphaned
 * temporary rows: document lines whose header is gone, and additional-description rows whose line
 * is gone. Two more queries return the delivery notes and invoices linked to an order, and the
 * supplier order lines for an article, and hand the reader to Documento helpers for mapping. The
 * remaining methods keep "new article" rows: insert, existence check, an update guarded by that
 * check, and a read from either the definitive or the temporary table. Each method builds a
 * SqliteCommand in a using block, binds named parameters with SupportDAL.AddParameter and gets
 * rows through SupportDAL.GetDataReader; every method except the two orphan lookups filters on the
 * current user's company code.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.DAL.Common;
using System;
using System.Collections.Generic;

using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System.Data.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {

        #region IDocumentoDAL Members


        /// <summary>
        /// Returns the key of each A_MYRIGDOC row that has no A_MYTESDOC header with the same
        /// CSOCI, OELEN and NPROG_IELEN. The query has no CSOCI parameter, so orphans of every
        /// company are returned, not only the current user's. The three numeric key columns go
        /// through Convert.ToInt32, which throws on a NULL (DBNull) value.
        /// </summary>
        public List<PkRigaDocTemporaneo> GetListaRigheDocTempOrfane()
        {
            // Starts empty and is returned as it is when there are no orphans, so callers get an
            // empty list and never null.
            List<PkRigaDocTemporaneo> ListaRigheDocTemp = new List<PkRigaDocTemporaneo>();

            // The correlated NOT EXISTS keeps a line only when no header matches on all three
            // columns. Example: a line (A, 10, 2, row 5) with only header (A, 10, 1) present is
            // returned, because NPROG_IELEN 2 has no header.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                        @"  SELECT
                                            RIG.CSOCI
                                           ,RIG.OELEN
                                           ,RIG.NPROG_IELEN
                                           ,RIG.NRIGA_DDOCU
                                        FROM
                                            A_MYRIGDOC RIG
                                        WHERE NOT EXISTS (SELECT
                                                              1
                                                           FROM
                                                               A_MYTESDOC TES
                                                           WHERE
                                                               TES.CSOCI = RIG.CSOCI
                                                           AND TES.OELEN = RIG.OELEN
                                                           AND TES.NPROG_IELEN = RIG.NPROG_IELEN
                                                          )", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                // Rows are read forward once; each row becomes one key object, in the order SQLite
                // returns them, since the query has no ORDER BY.
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    // A new object per row keeps the list entries independent of one another.
                    PkRigaDocTemporaneo PkRigaDoc = new PkRigaDocTemporaneo();
                    PkRigaDoc.CodiceSocietario = dr["CSOCI"].ToString();
                    PkRigaDoc.IdElaborazione = Convert.ToInt32(dr["OELEN"]);
                    PkRigaDoc.ProgressivoElaborazione = Convert.ToInt32(dr["NPROG_IELEN"]);
                    PkRigaDoc.IdRiga = Convert.ToInt32(dr["NRIGA_DDOCU"]);

                    ListaRigheDocTemp.Add(PkRigaDoc);

                }
            }




            return ListaRigheDocTemp;

        }



        /// <summary>
        /// Same pattern one level down: returns each A_MYDEADOC row whose four-column key,
        /// including the line number NRIGA_DDOCU, has no A_MYRIGDOC row. Because the match is on
        /// the line rather than on the header, a description row whose line is later deleted
        /// appears here on the next call, even when the header still exists. No company filter is
        /// applied.
        /// </summary>
        public List<PkRigaDescAggiuntivaDocTemporaneo> GetListaRigheDescAggDocTempOrfane()
        {

            List<PkRigaDescAggiuntivaDocTemporaneo> ListaRigheDescAgg = new List<PkRigaDescAggiuntivaDocTemporaneo>();

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(
                                        @"  SELECT
                                            DEA.CSOCI
                                           ,DEA.OELEN
                                           ,DEA.NPROG_IELEN
                                           ,DEA.NRIGA_DDOCU
                                           ,DEA.NRIGA_DDEAG
                                        FROM
                                            A_MYDEADOC DEA
                                        WHERE NOT EXISTS (SELECT
                                                              1
                                                           FROM
                                                               A_MYRIGDOC RIG
                                                           WHERE
                                                               RIG.CSOCI = DEA.CSOCI
                                                           AND RIG.OELEN = DEA.OELEN
                                                           AND RIG.NPROG_IELEN = DEA.NPROG_IELEN
                                                           AND RIG.NRIGA_DDOCU = DEA.NRIGA_DDOCU
                                                          )", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    PkRigaDescAggiuntivaDocTemporaneo PkRigaDescAgg = new PkRigaDescAggiuntivaDocTemporaneo();
                    PkRigaDescAgg.CodiceSocietario = dr["CSOCI"].ToString();
                    PkRigaDescAgg.IdElaborazione = Convert.ToInt32(dr["OELEN"]);
                    PkRigaDescAgg.ProgressivoElaborazione = Convert.ToInt32(dr["NPROG_IELEN"]);
                    PkRigaDescAgg.IdRiga = Convert.ToInt32(dr["NRIGA_DDOCU"]);
                    // NRIGA_DDEAG tells apart the several description rows that can hang off the
                    // same document line, so it completes the key.
                    PkRigaDescAgg.IdProgressivoRiga = Convert.ToInt32(dr["NRIGA_DDEAG"]);

                    ListaRigheDescAgg.Add(PkRigaDescAgg);

                }
            }




            return ListaRigheDescAgg;









        }


        /// <summary>
        /// Starting from an order key, follows the MYTRRIDO link rows from the order (the _2
        /// columns) to delivery notes in MYBOCLTE (the _4 columns), and joins the invoice header in
        /// MYFATTTE through the link's CRIVA, YCALE_DRIVA and NPROT_DRIVA. Each result row is one
        /// delivery note paired with its invoice, if any. Only the company comes from the current
        /// user; cause, year and number come from PkOrdine.
        /// </summary>
        public List<DDTeFatturaFromTestataOrdine> GetDDTeFattureFromOrdine(ChiaveDocumento PkOrdine)
        {

            List<DDTeFatturaFromTestataOrdine> ListaDDTeFatture = new List<DDTeFatturaFromTestataOrdine>();

            // MYFATTTE is on the LEFT OUTER JOIN, so a delivery note not yet invoiced still gives
            // a row with NULL invoice columns; IFNULL turns its numeric fields into 0. VAL is an
            // implicit inner join matched on IFNULL(TES.CVALU,'0'), so such a row survives only if
            // MYVALUTE has a currency '0' with BDELE 'S' for the company. CAU keeps only delivery
            // notes whose cause has BUSAT_XSALD 'N'. The _F and _B aliases keep the invoice and
            // delivery-note copies of the same columns apart in one row. GROUP BY over every
            // selected expression collapses the duplicates that arise when several link rows join
            // the same pair. Rows come ordered by delivery-note date and key, then invoice date
            // and key.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"SELECT
                                         TES.CRIVA
                                        ,TES.YCALE_DRIVA
                                        ,TES.NPROT_DRIVA
                                        ,TES.DREGI_DMOCG
                                        ,IFNULL(TES.PSCON_ORICA_1,0)   AS PSCON_ORICA_1_F
                                        ,IFNULL(TES.PSCON_ORICA_2,0)   AS PSCON_ORICA_2_F
                                        ,IFNULL(TES.PSCON_ORICA_3,0)   AS PSCON_ORICA_3_F
                                        ,IFNULL(TES.PSCON_ORICA_4,0)   AS PSCON_ORICA_4_F
                                        ,IFNULL(TES.PSCON_ORICA_5,0)   AS PSCON_ORICA_5_F
                                        ,IFNULL(TES.PSCON_ORICA_6,0)   AS PSCON_ORICA_6_F
                                        ,IFNULL(TES.AMOCG_SIMPO_V,0)   AS AMOCG_SIMPO_V
                                        ,IFNULL(TES.AMOCG_SIVAX_V,0)   AS AMOCG_SIVAX_V
                                        ,IFNULL(TES.AMOCG_SFATT_V,0)   AS AMOCG_SFATT_V
                                        ,TES.CVALU                     AS CVALU_DFATT
                                        ,IFNULL(VAL.NDECI,0)           AS NDECI_DFATT
                                        ,IFNULL(VAL.NDECI_XCOST,0)     AS NDECI_XCOST_F
                                        ,BCT.CCAUS_SDOCU
                                        ,BCT.YCALE
                                        ,BCT.NPROT_DDOCU
                                        ,BCT.DREGI_DDOCU
                                        ,IFNULL(BCT.PSCON_ORICA_1,0)   AS PSCON_ORICA_1_B
                                        ,IFNULL(BCT.PSCON_ORICA_2,0)   AS PSCON_ORICA_2_B
                                        ,IFNULL(BCT.PSCON_ORICA_3,0)   AS PSCON_ORICA_3_B
                                        ,IFNULL(BCT.PSCON_ORICA_4,0)   AS PSCON_ORICA_4_B
                                        ,IFNULL(BCT.PSCON_ORICA_5,0)   AS PSCON_ORICA_5_B
                                        ,IFNULL(BCT.PSCON_ORICA_6,0)   AS PSCON_ORICA_6_B
                                        ,BCT.CVALU                     as CVALU_DBOLL
                                        ,IFNULL(VAB.NDECI,0)           AS NDECI_DBOLL
                                        ,IFNULL(VAB.NDECI_XCOST,0)     AS NDECI_XCOST_B                                       
                                    FROM
                                         MYBOCLTE BCT
                                        ,MYVALUTE VAL
                                        ,MYCAUDOC CAU
                                        ,MYVALUTE VAB
                                        ,MYTRRIDO TRA LEFT OUTER JOIN
                                         MYFATTTE TES
                                         ON     TRA.CSOCI = TES.CSOCI
                                            AND TRA.CRIVA = TES.CRIVA
                                            AND TRA.YCALE_DRIVA = TES.YCALE_DRIVA
                                            AND TRA.NPROT_DRIVA = TES.NPROT_DRIVA
                                    WHERE
                                        TRA.CSOCI = @csoci
                                    AND TRA.CCAUS_SDOCU_2 = @ccaus_sdocu
                                    AND TRA.YCALE_XXXXX_2 = @ycale
                                    AND TRA.NPROT_DDOCU_2 = @nprot_ddocu
                                    AND VAL.CSOCI = TRA.CSOCI
                                    AND VAL.CVALU = IFNULL(TES.CVALU,'0')
                                    AND VAL.BDELE = 'S'
                                    AND BCT.CSOCI = TRA.CSOCI
                                    AND BCT.CCAUS_SDOCU = TRA.CCAUS_SDOCU_4
                                    AND BCT.YCALE = TRA.YCALE_XXXXX_4
                                    AND BCT.NPROT_DDOCU = TRA.NPROT_DDOCU_4
                                    AND CAU.CSOCI = TRA.CSOCI
                                    AND CAU.CCAUS_SDOCU = TRA.CCAUS_SDOCU_4
                                    AND CAU.BUSAT_XSALD = 'N'
                                    AND VAB.CSOCI = BCT.CSOCI
                                    AND VAB.CVALU = BCT.CVALU
                                    AND VAB.BDELE = 'S'                                    
                                    GROUP BY
                                         TES.CRIVA
                                        ,TES.YCALE_DRIVA
                                        ,TES.NPROT_DRIVA
                                        ,TES.DREGI_DMOCG
                                        ,IFNULL(TES.PSCON_ORICA_1,0)
                                        ,IFNULL(TES.PSCON_ORICA_2,0)
                                        ,IFNULL(TES.PSCON_ORICA_3,0)
                                        ,IFNULL(TES.PSCON_ORICA_4,0)
                                        ,IFNULL(TES.PSCON_ORICA_5,0)
                                        ,IFNULL(TES.PSCON_ORICA_6,0)
                                        ,IFNULL(TES.AMOCG_SIMPO_V,0)
                                        ,IFNULL(TES.AMOCG_SIVAX_V,0)
                                        ,IFNULL(TES.AMOCG_SFATT_V,0)
                                        ,TES.CVALU
                                        ,IFNULL(VAL.NDECI,0)
                                        ,IFNULL(VAL.NDECI_XCOST,0)
                                        ,BCT.CCAUS_SDOCU
                                        ,BCT.YCALE
                                        ,BCT.NPROT_DDOCU
                                        ,BCT.DREGI_DDOCU
                                        ,IFNULL(BCT.PSCON_ORICA_1,0)
                                        ,IFNULL(BCT.PSCON_ORICA_2,0)
                                        ,IFNULL(BCT.PSCON_ORICA_3,0)
                                        ,IFNULL(BCT.PSCON_ORICA_4,0)
                                        ,IFNULL(BCT.PSCON_ORICA_5,0)
                                        ,IFNULL(BCT.PSCON_ORICA_6,0)
                                        ,BCT.CVALU
                                        ,IFNULL(VAB.NDECI,0)
                                        ,IFNULL(VAB.NDECI_XCOST,0)
                                    ORDER BY
                                         BCT.DREGI_DDOCU
                                        ,BCT.CCAUS_SDOCU
                                        ,BCT.YCALE
                                        ,BCT.NPROT_DDOCU
                                        ,TES.DREGI_DMOCG
                                        ,TES.CRIVA
                                        ,TES.YCALE_DRIVA
                                        ,TES.NPROT_DRIVA", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString))) {

                                            // Names match the @ placeholders in the query text;
                                            // the company is taken from the logged-in user, not
                                            // from PkOrdine.
                                            SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                                            SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkOrdine.CausaleDocumento);
                                            SupportDAL.AddParameter(cmd, "ycale", PkOrdine.AnnoDocumento);
                                            SupportDAL.AddParameter(cmd, "nprot_ddocu", PkOrdine.NumeroDocumento);

                                            SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                                            // One pair per row, read from the row the reader is on,
                                            // so an order with no delivery note gives an empty list.
                                            while (dr.Read())
                                            {
                                                // Fresh objects each iteration, so every pair in the
                                                // list has its own header instances.
                                                DDTeFatturaFromTestataOrdine ddte = new DDTeFatturaFromTestataOrdine();
                                                TestataDocumento fatt = new TestataDocumento();
                                                TestataDocumento ddt = new TestataDocumento();
                                                // The helper reads the current reader row and fills
                                                // the invoice and delivery-note headers passed by
                                                // ref; they are attached to the pair only after it
                                                // returns.
                                                Documento.GetDDTeFattureFromOrdineFromReader(dr, ref fatt, ref ddt);
                                                ddte.DDT = ddt;
                                                ddte.Fattura = fatt;

                                                ListaDDTeFatture.Add(ddte);
                                            }

                                        }

            return ListaDDTeFatture;



        }


        /// <summary>
        /// Returns the MYORFORI supplier order lines for one internal article code within the
        /// current company. Non-empty colour and size codes each narrow the result further, and a
        /// parameter flag decides whether the external document number KDOCU_SESTE is selected.
        /// Mapping from the reader is delegated to
        /// Documento.GetRigheOrdiniFornitoreXArticoloFromReader.
        /// </summary>
        public List<RigaOrdineFornitoreXarticolo> GetRigheOrdiniFornitoreXArticolo(string CodiceInternoArticolo, string CodiceColore, string CodiceTaglia)
        {
            List<RigaOrdineFornitoreXarticolo> ListaRighe = new List<RigaOrdineFornitoreXarticolo>();
            
            // Reused by both optional filters to hold the fragment built from a DALParametro
            // before it is appended; each filter overwrites it.
            string strCalcolaProvenienzaSelect = string.Empty;
            string strRigheOrdineForSelect = string.Empty;
            
            // The two query texts differ only by ORF.KDOCU_SESTE; both end on the same WHERE
            // clause, to which the colour and size conditions are appended below.
            if(Ambiente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno)
            {
                strRigheOrdineForSelect = @" SELECT
                                        ORF.CCAUS_SDOCU
                                       ,ORF.YCALE
                                       ,ORF.NPROT_DDOCU
                                       ,ORF.DREGI_DDOCU
                                       ,ORF.TRASO   
                                       ,ORF.NRIGA_DDOCU
                                       ,ORF.CUNMI_DMAGA
                                       ,ORF.DSCAD_DRIGD
                                       ,ORF.DSCAD_DRIGD_C
                                       ,ORF.QMOMA
                                       ,ORF.KDOCU_SESTE
                                    FROM
                                        MYORFORI ORF
                                    WHERE
                                        ORF.CSOCI = @csoci
                                    AND ORF.OARTI = @oarti" ;
            }
            else
            {
                strRigheOrdineForSelect = @" SELECT
                                        ORF.CCAUS_SDOCU
                                       ,ORF.YCALE
                                       ,ORF.NPROT_DDOCU
                                       ,ORF.DREGI_DDOCU
                                       ,ORF.TRASO   
                                       ,ORF.NRIGA_DDOCU
                                       ,ORF.CUNMI_DMAGA
                                       ,ORF.DSCAD_DRIGD
                                       ,ORF.DSCAD_DRIGD_C
                                       ,ORF.QMOMA
                                    FROM
                                        MYORFORI ORF
                                    WHERE
                                        ORF.CSOCI = @csoci
                                    AND ORF.OARTI = @oarti" ;
            }

            // A null or empty colour adds no condition, so lines of every colour are returned.
            if (!string.IsNullOrEmpty(CodiceColore))
            {
                DALParametro p = null;
                // The condition is an exact string match on CCOLO of the ORF alias.
                // SupportDAL.GetSQLStatement turns it into SQL text, which is then passed by ref
                // with the query to SupportDAL.AccodaSQLStatement.
                p = new DALParametro("CCOLO", CodiceColore, TipoRicercaStringa.STRINGA_ESATTA, "ORF");
                strCalcolaProvenienzaSelect = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref strRigheOrdineForSelect, strCalcolaProvenienzaSelect);
            }

            // Same for the size code on CTAGL. Both filters can apply at once; the colour
            // condition is added first, then the size one.
            if (!string.IsNullOrEmpty(CodiceTaglia))
            {
                DALParametro p = null;
                p = new DALParametro("CTAGL", CodiceTaglia, TipoRicercaStringa.STRINGA_ESATTA, "ORF");
                strCalcolaProvenienzaSelect = SupportDAL.GetSQLStatement(Ambiente, p, false);
                SupportDAL.AccodaSQLStatement(ref strRigheOrdineForSelect, strCalcolaProvenienzaSelect);

            }

            // The command is created only after the optional conditions are appended, because its
            // text is fixed from this point on.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(strRigheOrdineForSelect, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {

                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Only @csoci and @oarti are bound here; the colour and size values are carried by
                // the fragments that GetSQLStatement built.
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoArticolo);
 


                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

             

      

                // The mapped list replaces the empty list created at the top, which is what the
                // method returns.
                ListaRighe = Documento.GetRigheOrdiniFornitoreXArticoloFromReader(dr); 

            }

            return ListaRighe;
        }

        /// <summary>
        /// Adds one row to the temporary A_MYNEWART table, keyed on the current company plus the
        /// row's IdElaborazione, ProgressivoElaborazione and IdRiga. CUSER comes from the current
        /// user's internal code, and DAGGI is set by SQLite from DATETIME('NOW', 'LOCALTIME'), the
        /// local time on the machine running the database. No existence check is made here;
        /// IsEsisteRigaNuovoArticolo and UpdateRigaNuovoArticolo cover rows that are already
        /// present.
        /// </summary>
        public void InsertRigaNuovoArticolo(RigaNuovoArticolo rna)
        {

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@" INSERT INTO 
                                                A_MYNEWART
                                                ( CSOCI
                                                 ,OELEN
                                                 ,NPROG_IELEN
                                                 ,NRIGA_DDOCU
                                                 ,CARTI_SESTE_A
                                                 ,TARTI_SESTE_A
                                                 ,CPREC_DARTI_A
                                                 ,CANAG_SFORN_A
                                                 ,TRASO_SFORN_A
                                                 ,CUNMI_DMAGA_A
                                                 ,APREZ_SACQU_A
                                                 ,APREZ_SVEND_A
                                                 ,CCATE_SSCAC_A
                                                 ,CUSER
                                                 ,DAGGI
                                                )
                                                VALUES
                                                ( @csoci
                                                 ,@oelen
                                                 ,@nprog_ielen
                                                 ,@nriga_ddocu
                                                 ,@carti_seste_a
                                                 ,@tarti_seste_a
                                                 ,@cprec_darti_a
                                                 ,@canag_sforn_a
                                                 ,@traso_sforn_a
                                                 ,@cunmi_dmaga_a
                                                 ,@aprez_sacqu_a
                                                 ,@aprez_svend_a
                                                 ,@ccate_sscac_a
                                                 ,@cuser
                                                 ,DATETIME('NOW', 'LOCALTIME')
                                                )    ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Parameter names must match the @ placeholders in the VALUES list; the order of
                // the calls does not matter.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", rna.IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", rna.ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "nriga_ddocu", rna.IdRiga);
                SupportDAL.AddParameter(cmd, "carti_seste_a", rna.CodiceArticoloEsterno);
                SupportDAL.AddParameter(cmd, "tarti_seste_a", rna.DescrizioneArticoloEsterna);
                SupportDAL.AddParameter(cmd, "cprec_darti_a", rna.CodiceMarca);
                SupportDAL.AddParameter(cmd, "canag_sforn_a", rna.CodiceInternoFornitore);
                SupportDAL.AddParameter(cmd, "traso_sforn_a", rna.DescrizioneFornitore);
                SupportDAL.AddParameter(cmd, "cunmi_dmaga_a", rna.UM);
                SupportDAL.AddParameter(cmd, "aprez_sacqu_a", rna.PrezzoAcquisto);
                SupportDAL.AddParameter(cmd, "aprez_svend_a", rna.PrezzoVendita);
                SupportDAL.AddParameter(cmd, "ccate_sscac_a", rna.CodiceCategoriaScontoAcquisto);
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);

                // The affected-row count is not read, so the method returns nothing whether or not
                // a row was written.
                cmd.ExecuteNonQuery();
            }


        }



        /// <summary>
        /// Returns false and writes nothing when no A_MYNEWART row has this key. Otherwise it
        /// overwrites every data column together with CUSER and DAGGI and returns true. The key
        /// columns are only used in the WHERE clause and never change. The existence check and the
        /// UPDATE are separate statements.
        /// </summary>
        public bool UpdateRigaNuovoArticolo(RigaNuovoArticolo rna)
        {


            // Uses the same four key values that the UPDATE's WHERE clause uses, so a true answer
            // refers to the row the UPDATE will target.
            if (!IsEsisteRigaNuovoArticolo(rna))
            {

                return false;

            }


            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"UPDATE 
                                           A_MYNEWART 
                                       SET  
                                           CARTI_SESTE_A = @carti_seste_a
                                          ,TARTI_SESTE_A = @tarti_seste_a
                                          ,CPREC_DARTI_A = @cprec_darti_a
                                          ,CANAG_SFORN_A = @canag_sforn_a
                                          ,TRASO_SFORN_A = @traso_sforn_a
                                          ,CUNMI_DMAGA_A = @cunmi_dmaga_a
                                          ,APREZ_SACQU_A = @aprez_sacqu_a
                                          ,APREZ_SVEND_A = @aprez_svend_a
                                          ,CCATE_SSCAC_A = @ccate_sscac_a
                                          ,CUSER         = @cuser        
                                          ,DAGGI         = DATETIME('NOW', 'LOCALTIME')
                                       WHERE 
                                           CSOCI = @csoci
                                       AND OELEN = @oelen
                                       AND NPROG_IELEN = @nprog_ielen
                                       AND NRIGA_DDOCU = @nriga_ddocu", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", rna.IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", rna.ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "nriga_ddocu", rna.IdRiga);
                SupportDAL.AddParameter(cmd, "carti_seste_a", rna.CodiceArticoloEsterno);
                SupportDAL.AddParameter(cmd, "tarti_seste_a", rna.DescrizioneArticoloEsterna);
                SupportDAL.AddParameter(cmd, "cprec_darti_a", rna.CodiceMarca);
                SupportDAL.AddParameter(cmd, "canag_sforn_a", rna.CodiceInternoFornitore);
                SupportDAL.AddParameter(cmd, "traso_sforn_a", rna.DescrizioneFornitore);
                SupportDAL.AddParameter(cmd, "cunmi_dmaga_a", rna.UM);
                SupportDAL.AddParameter(cmd, "aprez_sacqu_a", rna.PrezzoAcquisto);
                SupportDAL.AddParameter(cmd, "aprez_svend_a", rna.PrezzoVendita);
                SupportDAL.AddParameter(cmd, "ccate_sscac_a", rna.CodiceCategoriaScontoAcquisto);
                SupportDAL.AddParameter(cmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);

                cmd.ExecuteNonQuery();

                // True reflects the earlier existence check; the affected-row count returned by
                // ExecuteNonQuery is not inspected.
                return true;
            }


        }


        /// <summary>
        /// Reports whether an A_MYNEWART row exists for the current company and the three
        /// identifiers taken from rna. The other fields of rna play no part.
        /// </summary>
        public bool IsEsisteRigaNuovoArticolo(RigaNuovoArticolo rna)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(@"     SELECT 
                                            1 
                                        FROM
                                            A_MYNEWART 
                                        WHERE 
                                            CSOCI = @csoci
                                        AND OELEN = @oelen
                                        AND NPROG_IELEN = @nprog_ielen
                                        AND NRIGA_DDOCU = @nriga_ddocu ", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "oelen", rna.IdElaborazione);
                SupportDAL.AddParameter(cmd, "nprog_ielen", rna.ProgressivoElaborazione);
                SupportDAL.AddParameter(cmd, "nriga_ddocu", rna.IdRiga);

                // SELECT 1 returns a row per match, so HasRows is true for one or more matches and
                // false for none.
                return SupportDAL.GetDataReader(cmd).HasRows;


            }

        }

        /// <summary>
        /// With the flag true, reads the definitive MYNEWART rows of a saved document identified by
        /// PkDoc's cause, year and number, and ignores IdElaborazione and ProgressivoElaborazione.
        /// With the flag false, reads the temporary A_MYNEWART rows of a processing run and never
        /// touches PkDoc, so PkDoc may be null there. An IdRiga of 0 or less returns every line; a
        /// positive IdRiga returns that line only. Results are ordered by NRIGA_DDOCU.
        /// </summary>
        public List<RigaNuovoArticolo> GetRigheNuovoArticolo(bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int IdRiga)
        {

            List<RigaNuovoArticolo> ListaRighe = new List<RigaNuovoArticolo>();

            string strRigheNuovoArticoloSelect = string.Empty;

            // The temporary query also selects OELEN and NPROG_IELEN; the same flag is passed to
            // the mapper at the end, so query and mapper stay paired.
            if (IsDefinitivoOProvvisorio)
            {
                strRigheNuovoArticoloSelect = @"SELECT
                                     RIG.NRIGA_DDOCU
                                    ,RIG.CARTI_SESTE_A
                                    ,RIG.TARTI_SESTE_A
                                    ,RIG.CPREC_DARTI_A
                                    ,RIG.CANAG_SFORN_A
                                    ,RIG.TRASO_SFORN_A
                                    ,RIG.CUNMI_DMAGA_A
                                    ,RIG.APREZ_SACQU_A
                                    ,RIG.APREZ_SVEND_A
                                    ,RIG.CCATE_SSCAC_A
                                FROM
                                     MYNEWART RIG
                                WHERE
                                      RIG.CSOCI = @csoci
                                  AND RIG.CCAUS_SDOCU = @ccaus_sdocu
                                  AND RIG.YCALE = @ycale
                                  AND RIG.NPROT_DDOCU = @nprot_ddocu
                                AND (   @nriga_ddocu IS NULL
                                    OR RIG.NRIGA_DDOCU = @nriga_ddocu
                                    )
                                ORDER BY
                                        RIG.NRIGA_DDOCU";
            }
            else
            {


                strRigheNuovoArticoloSelect = @"SELECT
                                    RIG.OELEN
                                    ,RIG.NPROG_IELEN
                                    ,RIG.NRIGA_DDOCU
                                    ,RIG.CARTI_SESTE_A
                                    ,RIG.TARTI_SESTE_A
                                    ,RIG.CPREC_DARTI_A
                                    ,RIG.CANAG_SFORN_A
                                    ,RIG.TRASO_SFORN_A
                                    ,RIG.CUNMI_DMAGA_A
                                    ,RIG.APREZ_SACQU_A
                                    ,RIG.APREZ_SVEND_A
                                    ,RIG.CCATE_SSCAC_A
                                FROM
                                    A_MYNEWART RIG
                                WHERE
                                    RIG.CSOCI = @csoci
                                AND RIG.OELEN = @oelen
                                AND RIG.NPROG_IELEN = @nprog_ielen
                                AND (   @nriga_ddocu IS NULL
                                    OR RIG.NRIGA_DDOCU = @nriga_ddocu
                                    )
                                ORDER BY
                                        RIG.NRIGA_DDOCU";

            }

            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(strRigheNuovoArticoloSelect, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Bound in both cases; only the document-key or processing-key parameters below
                // depend on the flag.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                if (IsDefinitivoOProvvisorio)
                {

                    SupportDAL.AddParameter(cmd, "ccaus_sdocu", PkDoc.CausaleDocumento);
                    SupportDAL.AddParameter(cmd, "ycale", PkDoc.AnnoDocumento);
                    SupportDAL.AddParameter(cmd, "nprot_ddocu", PkDoc.NumeroDocumento);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "oelen", IdElaborazione);
                    SupportDAL.AddParameter(cmd, "nprog_ielen", ProgressivoElaborazione);
                }

                if (IdRiga <= 0)
                {
                    // The cast gives the null a nullable int type, so the call takes a typed null
                    // value instead of an untyped one.
                    SupportDAL.AddParameter(cmd, "nriga_ddocu", (int?)null);
                }
                else
                {
                    SupportDAL.AddParameter(cmd, "nriga_ddocu", IdRiga);
                }

                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);

                // The flag tells the mapper which of the two column lists the reader carries.
                ListaRighe = Documento.GetRigheNuovoArticoloFromReader(dr, IsDefinitivoOProvvisorio);
            }

            return ListaRighe;
        }
        #endregion
    }
}

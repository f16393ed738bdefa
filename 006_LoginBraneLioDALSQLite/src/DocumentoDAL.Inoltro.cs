/*
 * Handles the sending of temporary document headers in SQLite. It lists the causals a role and
 * user may insert, builds the SELECT that lists temporary or definitive headers, and writes
 * sending states and times onto a temporary header. It also purges finished headers with their
 * lines and details, counts headers stuck mid-sending and finds delivery-note lines linked to an
 * order line. The state column NSTAT_DINOL ties these together: SetStatoInoltro writes it,
 * PulisciDocumenti deletes headers at 99, and GetNrDocumentiConInoltroInterrotto looks for 10.
 * Every query runs on the shared connection that SQLiteSingleConnection returns for the
 * environment's connection string and is limited to the current user's company code.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using Mono.Data.Sqlite;

using Login;
using Login.BraneLio.DAL.Common;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using MyMB = Login.BraneLio;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        /// <summary>
        /// Restituisce le causali dei documenti inseribili per il ruolo e l'utente indicati,
        ///  eventualmente filtrate per tipo documento.
        /// </summary>
        /// <param name="pTipoDocumento"></param>
        /// <returns></returns>
        public List<CausaleDocumento> GetCausaliXInserimentoDoc(TipoDocumento pTipoDocumento, string CodiceRuolo, string CodiceUtente)
        {

            // The list starts empty, so no matching rows gives an empty list, never null.
            List<CausaleDocumento> lisCaus = new List<CausaleDocumento>();
            // The causal table is joined to MYPUCADO rows for the given company, role and user,
            // CFUNZ 9101 and NRIGA_DSEZI from 1 to 20. A causal without such a row is not
            // returned. The description column is the row's default note when one is set and the
            // causal's own text otherwise. The mandatory flag falls back to 'N' when the row has
            // none.
            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand( @" SELECT
                                              CAD.CCAUS_SDOCU
                                             ,CASE
                                                  WHEN PRU.TNOTA_DDEFA IS NULL THEN CAD.TCAUS_SDOCU
                                                  ELSE PRU.TNOTA_DDEFA
                                               END AS TCAUS_SDOCU
                                              ,PRU.TNOTA_DDEFA
                                              ,CAD.TCAUS_SDOCU
                                              ,CAD.BTIPO_DSAOR
                                              ,CAD.DREGI_SINIZ
                                              ,CAD.DREGI_SFINE
                                              ,CASE
                                                  WHEN PRU.BOBBL_DDEFA IS NULL THEN 'N'
                                                  ELSE PRU.BOBBL_DDEFA
                                               END AS BOBBL_DDEFA
                                              ,CAD.CTIPO_DDOCU
                                        FROM
                                             MYCAUDOC CAD
                                            ,MYPUCADO PRU
                                        WHERE
                                             CAD.CSOCI = @csoci
                                        AND (    IFNULL(@ctipo_ddocu,0) = 0
                                             OR CAD.CTIPO_DDOCU = @ctipo_ddocu
                                            )
                                        AND PRU.CSOCI = @csoci
                                        AND PRU.CRULE = @crule
                                        AND PRU.CUSER = @cuser
                                        AND PRU.CFUNZ = 9101
                                        AND PRU.NRIGA_DSEZI BETWEEN 1 AND 20
                                        AND CAD.CCAUS_SDOCU = PRU.CCAUS_SDOCU
                                        ORDER BY
                                        CAD.CCAUS_SDOCU", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The one csoci parameter serves both the causal table and the rights table, so
                // both are limited to the current user's company.
                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                // TipoDocumento.None is sent as null so that the IFNULL test in the query skips
                // the document type filter.
                if (pTipoDocumento == TipoDocumento.None)
                    SupportDAL.AddParameter(dbCmd, "ctipo_ddocu", (int?)null);                                                                                       
                else
                    SupportDAL.AddParameter(dbCmd, "ctipo_ddocu", (int)pTipoDocumento);

                // An empty or null role is sent as "0", so the query matches only rows stored with
                // role "0" rather than failing on a null comparison.
                if (string.IsNullOrEmpty(CodiceRuolo))
                    SupportDAL.AddParameter(dbCmd, "crule", "0");
                else
                    SupportDAL.AddParameter(dbCmd, "crule", CodiceRuolo);

                // An empty or null user is sent as "0" in the same way as the role.
                if (string.IsNullOrEmpty(CodiceUtente))
                    SupportDAL.AddParameter(dbCmd, "cuser", "0");
                else
                    SupportDAL.AddParameter(dbCmd, "cuser", CodiceUtente);

                // Rows come back ordered by causal code, so the list keeps that order.
                SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);
                while (dr.Read())
                {
                    // Mapping each row to a CausaleDocumento is left to the shared reader helper,
                    // so any new column added to the SELECT must also be read there.
                    CausaleDocumento cd = MyMB.DAL.Common.Documento.GetCausaleDocumentoFromReader(dr);
                    lisCaus.Add(cd);
                }

                // Returning inside the using block still disposes the command once the list is
                // built.
                return (lisCaus);
            }
        }


        public bool AggiornaOrdine(Object dt)
        {                        
            return (false);
        }



        public void PulisciDocumenti()
        {
            // Keys of the headers to purge are gathered here first and used by all three delete
            // passes below.
            List<PkTestataDocTemporaneo> lispk = new List<PkTestataDocTemporaneo>();
            SqliteConnection dbcnn = SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString);
            // The transaction is begun on the shared connection, so every command run on that
            // connection until Commit or Rollback belongs to it.
            SqliteTransaction dbTran = dbcnn.BeginTransaction();
            try
            {
                // Only headers with NSTAT_DINOL = 99 are purged, which is the value
                // SetStatoInoltro writes together with DFINE_DINOL when sending ends; headers in
                // any other state stay untouched.
                string qselect =
                    @" SELECT 
                                          T.CSOCI
                                         ,T.OELEN
                                         ,T.NPROG_IELEN
                                      FROM 
                                          A_MYTESDOC T
                                      WHERE  
                                          T.NSTAT_DINOL = 99
                                      ORDER BY
                                          T.CSOCI
                                         ,T.OELEN
                                         ,T.NPROG_IELEN";
                // The keys are read fully into a list before any delete runs, so the reader is
                // finished before the same connection executes the DELETE commands.
                using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(qselect, dbcnn))
                {
                    SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd);
                    while (dr.Read())
                    {

                        PkTestataDocTemporaneo pk = new PkTestataDocTemporaneo();
                        pk.CodiceSocietario = dr["CSOCI"].ToString();
                        // OELEN and NPROG_IELEN are converted to int. A null stored value would
                        // throw here, and the catch would roll back before any delete has run.
                        pk.IdElaborazione = System.Convert.ToInt32(dr["OELEN"]);
                        pk.ProgressivoElaborazione = System.Convert.ToInt32(dr["NPROG_IELEN"]);
                        lispk.Add(pk);
                    }
                }

                // Each key gets its own command and parameters; if the select found nothing, the
                // three loops do nothing and the transaction is committed empty.
                foreach (PkTestataDocTemporaneo p in lispk)
                {
                    // A new command per key gets fresh parameters, so the names csoci, oelen and
                    // nprog_ielen never clash between keys.
                    using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(dbcnn))
                    {
                        // The details (A_MYDEADOC) are deleted first, then the lines, then the
                        // headers, all inside one transaction; a failure at any step rolls back
                        // every delete, so no header is left without its lines or the reverse.
                        qselect =
                                    @"DELETE FROM
                                              A_MYDEADOC
                                          WHERE  
                                              CSOCI = @csoci
                                          AND OELEN = @oelen
                                          AND NPROG_IELEN = @nprog_ielen";

                        SupportDAL.AddParameter(dbCmd, "csoci", p.CodiceSocietario);
                        SupportDAL.AddParameter(dbCmd, "oelen", p.IdElaborazione);
                        SupportDAL.AddParameter(dbCmd, "nprog_ielen", p.ProgressivoElaborazione);
                        // Setting the text after the parameters works just as well as before,
                        // because the text is only used when the command executes.
                        dbCmd.CommandText = qselect;
                        dbCmd.ExecuteNonQuery();
                    }
                }


                // The second pass removes the lines of each purged header, after all details are
                // gone.
                foreach (PkTestataDocTemporaneo p in lispk)
                {
                    using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(dbcnn))
                    {
                        qselect =
                                   @"DELETE FROM
                                              A_MYRIGDOC
                                          WHERE  
                                              CSOCI = @csoci
                                          AND OELEN = @oelen
                                          AND NPROG_IELEN = @nprog_ielen";

                        dbCmd.CommandText = qselect;

                        SupportDAL.AddParameter(dbCmd, "csoci", p.CodiceSocietario);
                        SupportDAL.AddParameter(dbCmd, "oelen", p.IdElaborazione);
                        SupportDAL.AddParameter(dbCmd, "nprog_ielen", p.ProgressivoElaborazione);
                        dbCmd.ExecuteNonQuery();
                    }
                }


                // Headers go last, once nothing in the detail or line tables still refers to them.
                foreach (PkTestataDocTemporaneo p in lispk)
                {
                    using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(dbcnn))
                    {
                        qselect =
                                    @"DELETE FROM
                                              A_MYTESDOC
                                          WHERE  
                                              CSOCI = @csoci
                                          AND OELEN = @oelen
                                          AND NPROG_IELEN = @nprog_ielen";
                        dbCmd.CommandText = qselect;

                        SupportDAL.AddParameter(dbCmd, "csoci", p.CodiceSocietario);
                        SupportDAL.AddParameter(dbCmd, "oelen", p.IdElaborazione);
                        SupportDAL.AddParameter(dbCmd, "nprog_ielen", p.ProgressivoElaborazione);
                        dbCmd.ExecuteNonQuery();
                    }
                }

                // The commit comes only after all three passes have finished for every key.
                dbTran.Commit();
            }
            catch (Exception ex)
            {
                // The rollback undoes every delete done so far in this call; the exception is then
                // thrown again to the caller.
                dbTran.Rollback();
                throw ex;
            }
        }


        internal string SQLGetElencoCampiTestate(bool IsDefinitivoOProvvisorio, bool IsSoloXConteggioXAgenti, bool IsSoloXConteggioXClienti)
        {
            string sqlCampi = string.Empty;
            string frammento = string.Empty;
            // IFNULL turns a missing key, year or protocol into 0, so readers of these columns
            // never see null there.
            sqlCampi = @"    SELECT
                                    IFNULL(DOC.OELEN,0)        AS OELEN
                                   ,IFNULL(DOC.NPROG_IELEN,0)  AS NPROG_IELEN
                                   ,DOC.CCAUS_SDOCU
                                   ,IFNULL(DOC.YCALE,0)        AS YCALE
                                   ,IFNULL(DOC.NPROT_DDOCU,0)  AS NPROT_DDOCU
                                   ,DOC.CTIPO_DDOCU
";
                    
            // A definitive order (MYORCLTE) has no sending columns, so fixed values stand in for
            // them: no error, closed 'S', state 99, which is the "sent" state used by
            // PulisciDocumenti.
            if (IsDefinitivoOProvvisorio)
            {
                    sqlCampi += @"       ,'N'                          AS BERRO_DINOL
                                   ,DOC.BCONS_DTESD              AS BCONS_DTESD
                                   ,'S'                          AS BCHIU_DTESD   
                                   ,99                           AS NSTAT_DINOL
                                   ,DOC.KDOCU_SESTE              AS KDOCU_SESTE
";
            }
            else
            {
                    // For a temporary header, the real error, closed and state columns are read
                    // with 'N' or 0 in place of null. The fixed '' and 'N' keep the column set the
                    // same as in the definitive layout.
                    sqlCampi += @"       ,IFNULL(BERRO_DINOL,'N')      AS BERRO_DINOL
                                   ,'N'                          AS BCONS_DTESD 
                                   ,IFNULL(DOC.BCHIU_DTESD,'N')  AS BCHIU_DTESD
                                   ,IFNULL(NSTAT_DINOL,0)        AS NSTAT_DINOL
                                   ,''                           AS KDOCU_SESTE
";
            }


            // Client columns are added when counting by client or when neither counting flag is
            // set, meaning the full column list.
            if (IsSoloXConteggioXClienti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
            {

                // INS is a second copy of the client address table. Its block flags are aliased
                // with _SL so they stay apart from the INC address columns.
                sqlCampi += @"       ,DOC.CANAG_SCLIE
                                   ,DOC.CINDI_DCLIE
                                   ,CLI.TRASO
                                   ,CLI.BPEFI_OPEGI
                                   ,CLI.RCOGN
                                   ,CLI.RNOME
                                   ,CLI.NCOCG
                                   ,INC.RINDI
                                   ,INC.TINDI
                                   ,INC.RCITT
                                   ,INC.RCOMU
                                   ,INC.CNAZI
                                   ,INC.CREGI
                                   ,INC.CPROV
                                   ,INC.CCAPP
                                   ,INS.BBLOC_DORCL              AS BBLOC_DORCL_SL
                                   ,INS.BBLOC_DFICL              AS BBLOC_DFICL_SL
";
            }


            // Agent columns are added when counting by agent or for the full column list.
            if (IsSoloXConteggioXAgenti || (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti))
            {
                // Agent columns share names with client columns, such as RCOGN, RNOME, TRASO and
                // BPEFI_OPEGI. The aliases keep both sets readable from one row.
                sqlCampi += @"       ,DOC.CANAG_SAGEN            
                                   ,INC.CANAG_SAGEN  AS CANAG_SAGEN_I 
                                   ,AGE.CAGEN
                                   ,AGE.RCOGN        AS RCOGN_SAGEN
                                   ,AGE.RNOME        AS RNOME_SAGEN
                                   ,AGE.TRASO        AS TRASO_SAGEN
                                   ,AGE.BPEFI_OPEGI  AS BPEFI_OPEGI_A
                                   ,AGE.CANAG_SAGEN_R
";
            }
           

            // The remaining columns are added only for the full list; when either counting flag is
            // set, frammento stays empty and nothing more is appended here.
            if (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                {
                // This text starts with a comma, so it continues the column list after whichever
                // earlier blocks were added.
                sqlCampi += @"   ,DOC.CSTAT_DTESD
                                   ,DOC.DREGI_DDOCU
                                   ,DOC.TNOTA_DDOCU
                                   ,DOC.CPVEN
                                   ,DOC.CTIPO_DMAGA
                                   ,DOC.CMAGA
                                   ,DOC.DSCAD_DRIGD
                                   ,DOC.BTIPO_DSAOR
                                   ,DOC.BBLOC_DPREL
                                   ,DOC.NDOCU
                                   ,DOC.NDOCU_SSUFF
                                   ,DOC.CRIAZ_PINDI 
                                   ,DOC.CUSER
                                   ,DOC.CPORT
                                   ,DOC.CMPAG 
                                   ,DOC.CVALU 
								   ,DOC.TNOTA_SLUNG  
                                   ,INC.CCAPP
                                   ,VAL.TVALU
                                   ,IFNULL(VAL.NDECI,0)          AS NDECI
                                   ,IFNULL(VAL.NDECI_XCOST,0)    AS NDECI_XCOST 
                                   ,IFNULL(DOC.PSCON_ORICA_1,0)  AS PSCON_ORICA_1
                                   ,IFNULL(DOC.PSCON_ORICA_2,0)  AS PSCON_ORICA_2 
                                   ,IFNULL(DOC.PSCON_ORICA_3,0)  AS PSCON_ORICA_3 
                                   ,IFNULL(DOC.PSCON_ORICA_4,0)  AS PSCON_ORICA_4 
                                   ,IFNULL(DOC.PSCON_ORICA_5,0)  AS PSCON_ORICA_5 
                                   ,IFNULL(DOC.PSCON_ORICA_6,0)  AS PSCON_ORICA_6 
                                   ,DOC.CCONT_SCOMM              AS CCONT_SCOMM   
                                   ,DOC.ASPES_XTRAS              AS ASPES_XTRAS
                                   ,DOC.CCANA_DPROV              AS CCANA_DPROV";

                // frammento is cleared before one of the two sending-column fragments is chosen.
                frammento = string.Empty;
                // Temporary headers read their real sending columns; definitive ones get nulls and
                // 'N', and OELEN_DBMSX takes the order's own OELEN.
                if (!IsDefinitivoOProvvisorio)
                    frammento = @"    ,DOC.DINIZ_DINOL
                                   ,DOC.DFINE_DINOL
								   ,DOC.DAGGI 
                                   ,IFNULL(DOC.BANNU_DINOL,'N')  AS BANNU_DINOL
                                   ,DOC.TERRO_DINOL
                                   ,IFNULL(DOC.OELEN_DBMSX,0)    AS OELEN_DBMSX
                                   ,IFNULL(DOC.BSOSP,'N')        AS BSOSP    
                                   ,IFNULL(DOC.BUSAT_XMODE,'N')  AS BUSAT_XMODE     
                                   ,DOC.KTITO_DMODE
                                   ,DOC.CANOM_DDOCU
                                   ,DOC.TANOM_DDOCU
                                   ,DOC.TNOTA_DPAGA
";
                else
                    frammento = @"    ,NULL                         AS DINIZ_DINOL
                                   ,NULL                         AS DFINE_DINOL
                                   ,'N'                          AS BANNU_DINOL
                                   ,NULL                         AS TERRO_DINOL
                                   ,DOC.OELEN                    AS OELEN_DBMSX 
";
            }

            // Reached for every layout, so in the counting layouts it receives the still-empty
            // fragment.
            SupportDAL.AccodaSQLStatement(ref sqlCampi, frammento);



            // Temporary documents come from A_MYTESDOC, definitive ones from the order headers
            // MYORCLTE.
            if (!IsDefinitivoOProvvisorio)
            {
                // A temporary header list reads A_MYTESDOC, the table SetStatoInoltro updates and
                // PulisciDocumenti purges.
                sqlCampi += @"   FROM
                                    A_MYTESDOC DOC";
            }
            else
            {
                sqlCampi += @"   FROM
                                    MYORCLTE DOC";
            }


            // These joins are inner joins, so a header whose client, address, agent or currency is
            // missing or fails the 'S' checks is not returned at all.
            frammento = @"      ,MYCLIENT   CLI
                                   ,MYINDCLI   INC
                                   ,MYAGENTI   AGE
                                   ,MYVALUTE   VAL
                                   ,MYINDCLI   INS
                                WHERE
                                    DOC.CSOCI = @csoci
                                AND CLI.CSOCI = DOC.CSOCI
                                AND CLI.CANAG_SCLIE = DOC.CANAG_SCLIE
                                AND CLI.BDELE_SANAG = 'S'
                                AND CLI.BDELE_SCLIE = 'S'
                                AND INC.CSOCI = DOC.CSOCI
                                AND INC.CANAG_SCLIE = DOC.CANAG_SCLIE
                                AND INC.CINDI_DCLIE = DOC.CINDI_DCLIE
                                AND INC.BDELE_SCLIE = 'S'
                                AND INC.BDELE_SINDI = 'S'
                                AND AGE.CSOCI = DOC.CSOCI
                                AND AGE.CANAG_SAGEN = DOC.CANAG_SAGEN 
                                AND VAL.CSOCI = DOC.CSOCI
                                AND VAL.CVALU = DOC.CVALU
                                AND VAL.BDELE = 'S'      
                                AND INS.CSOCI = DOC.CSOCI
                                AND INS.CANAG_SCLIE = DOC.CANAG_SCLIE
                                AND INS.BUSAT_XSDLG = 'S'
                                AND INS.BDELE_SCLIE = 'S'
                                AND INS.BDELE_SINDI = 'S'";

            // The WHERE clause ends with the INS conditions. Any condition appended by a caller
            // must therefore start with AND.
            SupportDAL.AccodaSQLStatement(ref sqlCampi, frammento);

            // The returned text uses @csoci for the company; no other parameter is referenced.
            return (sqlCampi);
        }


        /// <summary>
        /// Updates the sending state of one temporary header identified by company, IdElaborazione
        /// and ProgressivoElaborazione.
        /// </summary>
        public void SetStatoInoltro(Int32 IdElaborazione
                                   ,Int32 ProgressivoElaborazione
                                   ,ChiaveDocumento PkDocCreato
                                   ,int Stato
                                   ,bool IsAnnullato 
                                   ,bool IsErrore
                                   ,string MessaggioErrore
                                   ,int IdElaborazioneBMS
                                   ,int ProgressivoElaborazioneBMS
                                   )
        {

            string sqlUpdate = string.Empty;
            string frammento = string.Empty;
            // State, cancel flag, error flag, error message, user and update time are written on
            // every call, whatever the state.
            sqlUpdate  =
                @" UPDATE
                                                     A_MYTESDOC  
                                                 SET
                                                     NSTAT_DINOL = @nstat_dinol
                                                    ,BANNU_DINOL = @bannu_dinol
                                                    ,BERRO_DINOL = @berro_dinol
                                                    ,TERRO_DINOL = @terro_dinol
                                                    ,CUSER = @cuser
                                                    ,DAGGI = DATETIME('NOW', 'LOCALTIME')";

            // State 0 resets the header: protocol, year, external run keys and both sending times
            // are cleared so sending can start again.
            if (Stato == 0)
            {
                // Each appended clause starts with a comma, so it continues the SET list before
                // the WHERE is added.
                SupportDAL.AccodaSQLStatement(ref sqlUpdate, ",YCALE = NULL");
                SupportDAL.AccodaSQLStatement(ref sqlUpdate, ",NPROT_DDOCU = NULL");
                SupportDAL.AccodaSQLStatement(ref sqlUpdate, ",OELEN_DBMSX = NULL");
                SupportDAL.AccodaSQLStatement(ref sqlUpdate, ",NPROG_IELEN_B = NULL");
                SupportDAL.AccodaSQLStatement(ref sqlUpdate, ",DINIZ_DINOL = NULL");
                SupportDAL.AccodaSQLStatement(ref sqlUpdate, ",DFINE_DINOL = NULL");

            }
            else
            {

                // When a document was created, its causal, year and number are written onto the
                // header.
                if (PkDocCreato != null)
                {
                    // The causal goes in as a parameter, while year and number go straight into
                    // the text. This is why ccaus_sdocu is added to the command only under the
                    // same condition.
                    frammento = ",CCAUS_SDOCU = @ccaus_sdocu";
                    SupportDAL.AccodaSQLStatement(ref sqlUpdate, frammento);

                    frammento = string.Format(",YCALE = {0}", PkDocCreato.AnnoDocumento.ToString());
                    SupportDAL.AccodaSQLStatement(ref sqlUpdate, frammento);

                    frammento = string.Format(",NPROT_DDOCU = {0}",PkDocCreato.NumeroDocumento.ToString());
                    SupportDAL.AccodaSQLStatement(ref sqlUpdate, frammento);
                
                }
                // External run keys are written only when a positive id is given; zero or less
                // leaves the stored values unchanged.
                if (IdElaborazioneBMS > 0)
                {
                    // With IdElaborazioneBMS 5 and ProgressivoElaborazioneBMS 2, the header gets
                    // OELEN_DBMSX = 5 and NPROG_IELEN_B = 2. With IdElaborazioneBMS 0, neither is
                    // changed, even if a progressive is given.
                    frammento = string.Format(",OELEN_DBMSX = {0}", IdElaborazioneBMS.ToString());
                    SupportDAL.AccodaSQLStatement(ref sqlUpdate, frammento);

                    frammento = string.Format(",NPROG_IELEN_B = {0}", ProgressivoElaborazioneBMS.ToString());
                    SupportDAL.AccodaSQLStatement(ref sqlUpdate, frammento);
                }


                // State 10 marks the start of sending and stores its time; state 99 marks the end
                // and stores its time. Other states leave both times untouched.
                if (Stato == (int)Login.BraneLio.Entity.Stato.RichiestoInoltroABMS)
                {
                    // The start time is stamped only on the transition into this state, so calling
                    // it again overwrites the earlier start time.
                    SupportDAL.AccodaSQLStatement(ref sqlUpdate, ",DINIZ_DINOL = DATETIME('NOW', 'LOCALTIME')");

                }
                else if (Stato == (int)Login.BraneLio.Entity.Stato.DaAcquisireDaBMS)
                {
                    SupportDAL.AccodaSQLStatement(ref sqlUpdate, ",DFINE_DINOL = DATETIME('NOW', 'LOCALTIME')");
                }
            }


            // The WHERE must be appended after every SET clause, so it comes last.
            string sqlWhere =
            @"  WHERE 
                                                     CSOCI = @csoci
                                                 AND OELEN = @oelen
                                                 AND NPROG_IELEN = @nprog_ielen";
            SupportDAL.AccodaSQLStatement(ref sqlUpdate, sqlWhere);

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand(sqlUpdate, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {                
                SupportDAL.AddParameter(dbCmd, "nstat_dinol", Stato);
                SupportDAL.AddParameter(dbCmd, "bannu_dinol", IsAnnullato);
                SupportDAL.AddParameter(dbCmd, "berro_dinol", IsErrore);
                SupportDAL.AddParameter(dbCmd, "terro_dinol", MessaggioErrore);
                // The user written on the header is the current user's internal code.
                SupportDAL.AddParameter(dbCmd, "cuser", this.Ambiente.UtenteCorrente.CodiceInterno);

                // The causal parameter is added only when the clause using it was added, so both
                // follow the same condition.
                if (Stato != 0 && PkDocCreato != null)
                    SupportDAL.AddParameter(dbCmd, "ccaus_sdocu", PkDocCreato.CausaleDocumento);

                // The company comes from the current user, so a header of another company is never
                // matched. If no header matches, the update changes nothing and raises no error.
                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(dbCmd, "oelen", IdElaborazione);
                SupportDAL.AddParameter(dbCmd, "nprog_ielen", ProgressivoElaborazione);

                dbCmd.ExecuteNonQuery();
            }

        }


        /// <summary>
        /// Counts headers left at state 10, meaning sending started but never reached 99.
        /// </summary>
        public int GetNrDocumentiConInoltroInterrotto()
        {
            int Nr = 0;

            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand( @"SELECT
                                           COUNT(*)
                                       FROM
                                           A_MYTESDOC ATES
                                       WHERE
                                           ATES.CSOCI = @CSOCI
                                       AND ATES.NSTAT_DINOL = 10 ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
             {
                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                
                return (Nr);
            }
        }

        public int GetIdElaborazioneBMS()
        {
            throw new Exception("QZ: Non credo sia corretto");

        }

        public EsitoInoltro CreaDocumentoBMS( TestataOrdine to
                                                    , MyMB.Entity.RigaOrdine[] aro
                                                    , MyMB.Entity.RigaDescrizioneAggiuntiva[] arda
                                                    , int IdElaborazioneBMS
                                                    )
        {
            throw new Exception("QZ: Non credo sia corretto");

        }

        public EsitoInoltro GetStatoInoltroInterrotto(int IdElaborazioneBMS)
        {
            throw new Exception("QZ: Non credo sia corretto");

        }

        /// <summary>
        /// Finds the delivery-note lines linked through MYTRRIDO to the given order line, limited
        /// to causals whose BUSAT_XSALD matches IsSaldo.
        /// </summary>
        public List<TrackingRigaDocumento> GetRigheBollaFromRigaOrdine(ChiaveRigaDocumento PkRigaOrdine, bool IsSaldo)
        {
            //SI DEVE FARE UNA SELECT CHE TORNI LA O LE RIGHE DI TUTTE LE BOLLE COLLEGATE ALL'ORDINE PASSATO. IN TEORIA DEVE TORNARE UN SOLO RECORD.
            List<TrackingRigaDocumento> lisr = null;

            // The order-line key is matched against the _2 columns of MYTRRIDO. Its _4 columns
            // give the linked line in BCR, whose header BCT, causal, line type and active VAT code
            // are joined in. Rows are ordered by registration date, then by document key and line
            // number.
            using (SqliteCommand dbCmd = SQLiteUtility.SQLiteCommand( " SELECT\r\n                                            BCT.CCAUS_SDOCU\r\n                                           ,BCT.YCALE\r\n                                           ,BCT.NPROT_DDOCU\r\n                                           ,BCR.NRIGA_DDOCU\r\n                                           ,BCT.DREGI_DDOCU\r\n                                           ,BCR.PSCON_ORICA_1\r\n                                           ,BCR.PSCON_ORICA_2\r\n                                           ,BCR.PSCON_ORICA_3\r\n                                           ,BCR.PSCON_ORICA_4\r\n                                           ,BCR.PSCON_ORICA_5\r\n                                           ,BCR.PSCON_ORICA_6\r\n                                           ,BCR.CAIVA\r\n                                           ,BCR.APREZ\r\n                                           ,BCR.QMOMA\r\n                                           ,BCR.CUNMI_DMAGA\r\n                                           ,BCR.CTIPO_DRIGD\r\n                                           ,TPR.BTIPO_DRIGD\r\n                                           ,TPR.BTIPO_DMERC\r\n                                           ,IVA.PAIVA   \r\n                                        FROM\r\n                                            MYTRRIDO TRA\r\n                                           ,MYBOCLRI BCR\r\n                                           ,MYBOCLTE BCT\r\n                                           ,MYCAUDOC CAU\r\n                                           ,MYTPRIGD TPR\r\n                                           ,MYCODIVA IVA\r\n                                        WHERE\r\n                                            TRA.CSOCI = @csoci\r\n                                        AND TRA.CCAUS_SDOCU_2 = @ccaus_sdocu\r\n                                        AND TRA.YCALE_XXXXX_2 = @ycale\r\n                                        AND TRA.NPROT_DDOCU_2 = @nprot_ddocu\r\n                                        AND TRA.NRIGA_DDOCU_2 = @nriga_ddocu\r\n                                        AND BCR.CSOCI = TRA.CSOCI\r\n                                        AND BCR.CCAUS_SDOCU = TRA.CCAUS_SDOCU_4\r\n                                        AND BCR.YCALE = TRA.YCALE_XXXXX_4\r\n                                        AND BCR.NPROT_DDOCU = TRA.NPROT_DDOCU_4\r\n                                        AND BCR.NRIGA_DDOCU = TRA.NRIGA_DDOCU_4\r\n                                        AND BCT.CSOCI = BCR.CSOCI\r\n                                        AND BCT.CCAUS_SDOCU = BCR.CCAUS_SDOCU\r\n                                        AND BCT.YCALE = BCR.YCALE\r\n                                        AND BCT.NPROT_DDOCU = BCR.NPROT_DDOCU\r\n                                        AND CAU.CSOCI = BCT.CSOCI\r\n                                        AND CAU.CCAUS_SDOCU = BCT.CCAUS_SDOCU\r\n                                        AND CAU.BUSAT_XSALD = @busat_xsald\r\n                                        AND TPR.CSOCI = BCR.CSOCI\r\n                                        AND TPR.CTIPO_DRIGD = BCR.CTIPO_DRIGD\r\n                                        AND IVA.CSOCI = BCR.CSOCI\r\n                                        AND IVA.CAIVA = BCR.CAIVA\r\n                                        AND IVA.BDELE = 'S'\r\n                                        ORDER BY\r\n                                            BCT.DREGI_DDOCU\r\n                                           ,BCT.CCAUS_SDOCU\r\n                                           ,BCT.YCALE\r\n                                           ,BCT.NPROT_DDOCU\r\n                                           ,BCR.NRIGA_DDOCU", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(dbCmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                // The four parts of the order-line key fill the tracking table's _2 side of the
                // link.
                SupportDAL.AddParameter(dbCmd, "ccaus_sdocu", PkRigaOrdine.CausaleDocumento);
                SupportDAL.AddParameter(dbCmd, "ycale", PkRigaOrdine.AnnoDocumento);
                SupportDAL.AddParameter(dbCmd, "nprot_ddocu", PkRigaOrdine.NumeroDocumento);
                SupportDAL.AddParameter(dbCmd, "nriga_ddocu", PkRigaOrdine.NumeroRiga);

                // IsSaldo is compared with the causal's BUSAT_XSALD, so only links through causals
                // with the matching flag are returned.
                SupportDAL.AddParameter(dbCmd, "busat_xsald", IsSaldo);

                
                // HasRows is checked before anything is read, so the totals lookup below runs only
                // when at least one linked line exists.
                using (SqliteDataReader dr = SupportDAL.GetDataReader(dbCmd))
                // Returns null, not an empty list, when no linked line is found.
                if (dr.HasRows == true)
                {
                    //LA BOLLA DEVE ESSERE UNA SOLA PER FORZA


                    GrigliaSconti griglia = new GrigliaSconti();
                    Valuta val = new Valuta();
                    decimal ImportoIVAInEuro = 0;
                    decimal ImportoIVAInValutaDocumento = 0;
                    // The key is rebuilt from the order line without its line number, since the
                    // totals lookup works on the whole order document.
                    ChiaveDocumento cdr = new MyMB.Entity.ChiaveDocumento(PkRigaOrdine.CausaleDocumento, PkRigaOrdine.AnnoDocumento, PkRigaOrdine.NumeroDocumento);
                    // The totals information is read for the order header, so discounts and
                    // currency come from the order, not from the delivery note.
                    GetInfoTestatXCalcoloTotali(true, 0, 0, cdr, ref griglia, ref val, ref ImportoIVAInEuro, ref ImportoIVAInValutaDocumento);


                    // The discount grid and currency filled above are passed into the row mapping
                    // together with the order-line key and IsSaldo.
                    lisr = MyMB.DAL.Common.Documento.GetRigheBollaFromRigaOrdineFromReader(dr, griglia, val, PkRigaOrdine, IsSaldo);
                }

            }

            // lisr stays null when no linked line is found, so callers must check for null rather
            // than for an empty list.
            return (lisr);
        }




    }



}

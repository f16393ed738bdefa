/*
 * Reads document headers from MYBOCLTE for the current company into TestataDocumento objects,
 * keeping only documents whose causale has BUSAT_XSALD = 'N'. The SQL is assembled in steps: a
 * fixed column list, up to three optional column blocks chosen by the two count-only flags, the
 * joins, a visibility restriction by user type, and then any optional filters. Named values are
 * collected in parametriSQL while the text grows and are bound only once the statement is
 * complete. Reading then repeats the same three flag conditions, first to resolve column ordinals
 * and then to fill the objects. Those conditions must stay identical in all three places, or the
 * reader would ask for columns the query never selected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Login.BraneLio.DAL.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        #region Metodi Pubblici
        /// <summary>
        /// The two flags choose what is read. Both false gives the full header. Only
        /// IsSoloXConteggioXClienti gives the key plus customer and address data. Only
        /// IsSoloXConteggioXAgenti gives the key plus agent data. Both true gives customer and
        /// agent data but not the detail block, because each of the first two conditions is then
        /// satisfied.
        /// </summary>
        public List<TestataDocumento> GetListaTestateDDT(TipoDocumento pTipoDocumento, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale, string CodicePuntoVendita, List<Agente> AgentiCoinvolti, List<CoppiaStringhe> ListaClientiIndirizzo, string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCatgoriaAttivita, bool IsSoloXConteggioXAgenti, bool IsSoloXConteggioXClienti, List<String> ListaCodiciInterniArticolo, string numeroDocumentoEsterno)
        {
            List<TestataDocumento> ret = new List<TestataDocumento>();
            string sqlStatement = string.Empty;
            String sqlCmp = string.Empty;
            // Keys are stored without the @ prefix and passed to SupportDAL.AddParameter exactly
            // as stored. A name must be added only once, because Dictionary.Add throws on a
            // duplicate key.
            Dictionary<string, string> parametriSQL = new Dictionary<string, string>();

            // These columns (the key, the causale flags and the BXF elaboration references) are
            // selected in every mode, so their ordinals are resolved unconditionally further down.
            sqlStatement = @" SELECT
                                 DOC.CCAUS_SDOCU
                                ,DOC.YCALE
                                ,DOC.NPROT_DDOCU
                                ,CAU.CTIPO_DDOCU
                                ,CAU.BUSAT_XSALD
                                ,CAU.BUSAT_XCTVI        
                                ,CAU.BUSAT_XCTRI        
                                ,CAU.BFATT_SACCO       
                                ,BXF.OELEN
                                ,BXF.NPROG_IELEN  
";
            // && binds tighter than ||, so this reads IsSoloXConteggioXClienti ||
            // (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti). It is false only when just
            // the agent flag is set. INS columns are aliased with _SL so they do not clash with
            // any INC column.
            if (IsSoloXConteggioXClienti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
            {
                sqlStatement += @"   ,DOC.CANAG_SCLIE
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
            // By the same precedence, this block is skipped only when just the customer flag is
            // set.
            if (IsSoloXConteggioXAgenti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
            {
                sqlStatement += @"   ,INC.CANAG_SAGEN            
                               ,INC.CANAG_SAGEN  AS CANAG_SAGEN_I 
                               ,AGE.CAGEN
                               ,AGE.RCOGN        AS RCOGN_SAGEN
                               ,AGE.RNOME        AS RNOME_SAGEN
                               ,AGE.TRASO        AS TRASO_SAGEN
                               ,AGE.BPEFI_OPEGI  AS BPEFI_OPEGI_A
                               ,AGE.BBLOC_DMAND  AS BBLOC_DMAND 
                               ,AGE.CANAG_SAGEN_R
";
            }
            // The detail block is selected only when neither flag is set. IFNULL makes discounts
            // and decimal counts come back as 0 instead of NULL, which the later Convert.ToInt32
            // on NDECI relies on.
            if (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
            {
                sqlStatement += @"   ,DOC.DREGI_DDOCU
                               ,IFNULL(DOC.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                               ,IFNULL(DOC.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                               ,IFNULL(DOC.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                               ,IFNULL(DOC.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                               ,IFNULL(DOC.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                               ,IFNULL(DOC.PSCON_ORICA_6,0)   AS PSCON_ORICA_6               
                               ,DOC.CVALU
                               ,IFNULL(VAL.NDECI,0)           AS NDECI
                               ,IFNULL(VAL.NDECI_XCOST,0)     AS NDECI_XCOST
                               ,DOC.TBANC_SNCOD               AS TBANC_SNCOD
                               ,DOC.TNOTA_XVETT               AS TNOTA_XVETT
                               ,DOC.NCOLL_IBOLL               AS NCOLL_IBOLL
                               ,DOC.QPESL_IBOLL               AS QPESL_IBOLL
                               ,DOC.QPESN_IBOLL               AS QPESN_IBOLL 
";
            }
            // KDOCU_SESTE closes the select list in every mode. BXF is the only outer join, so a
            // document with no BXF row still appears, with null OELEN and NPROG_IELEN. Every other
            // table is an inner join through the WHERE clause, so a document without a matching
            // causale, currency, customer, address or agent row is dropped. INS is a second alias
            // of MYINDCLI, matched by company and customer only, plus BUSAT_XSDLG = 'S'. Each
            // document therefore yields one row per customer address that carries those flags.
            sqlStatement += @"    ,DOC.KDOCU_SESTE
                            FROM
                                MYBOCLTE DOC
                                    LEFT OUTER JOIN
                                MYBOXFAT BXF ON (     BXF.CSOCI = DOC.CSOCI
                                                  AND BXF.CCAUS_SDOCU = DOC.CCAUS_SDOCU
                                                  AND BXF.YCALE = DOC.YCALE
                                                  AND BXF.NPROT_DDOCU = DOC.NPROT_DDOCU
                                                )
                               ,MYCAUDOC CAU
                               ,MYCLIENT CLI
                               ,MYINDCLI INC
                               ,MYAGENTI AGE
                               ,MYVALUTE VAL
                               ,MYINDCLI INS
                            WHERE
                                DOC.CSOCI = @csoci   
                            AND CAU.CSOCI = DOC.CSOCI
                            AND CAU.CCAUS_SDOCU = DOC.CCAUS_SDOCU
                            AND CAU.BUSAT_XSALD = 'N'
                            AND VAL.CSOCI = DOC.CSOCI
                            AND VAL.CVALU = DOC.CVALU
                            AND VAL.BDELE = 'S'
                            AND CLI.CSOCI = DOC.CSOCI
                            AND CLI.CANAG_SCLIE = DOC.CANAG_SCLIE
                            AND CLI.BDELE_SANAG = 'S'
                            AND CLI.BDELE_SCLIE = 'S'
                            AND INC.CSOCI = DOC.CSOCI
                            AND INC.CANAG_SCLIE = DOC.CANAG_SCLIE
                            AND INC.CINDI_DCLIE = DOC.CINDI_DCLIE
                            AND INC.BDELE_SCLIE = 'S'
                            AND INC.BDELE_SINDI = 'S'
                            AND INS.CSOCI = DOC.CSOCI
                            AND INS.CANAG_SCLIE = DOC.CANAG_SCLIE
                            AND INS.BUSAT_XSDLG = 'S'
                            AND INS.BDELE_SCLIE = 'S'
                            AND INS.BDELE_SINDI = 'S'  
                            AND AGE.CSOCI = DOC.CSOCI
                            AND AGE.CANAG_SAGEN = INC.CANAG_SAGEN";

            // Visibility by user type. CapoArea and Supervisore see documents whose address agent
            // is linked to the user in MYAGXUTE. AGENTE sees only its own agent. CLIENTE sees only
            // its own customer. SuperUser gets no restriction. Any other type throws before a
            // command is built. The subquery reuses the alias AGE, which inside the parentheses
            // refers to MYAGXUTE, not to the outer MYAGENTI.
            if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
            {
                sqlStatement += @"
    AND INC.CANAG_SAGEN IN (SELECT
                                                            AGE.CANAG_SAGEN
                                                        FROM
                                                            MYAGXUTE AGE
                                                        WHERE
                                                            AGE.CSOCI = @csoci
                                                        AND AGE.CUSER = @cuser
                           )";
                // The ?? keeps the bound value non-null: a user with no code gets an empty string,
                // which compares against stored codes like any other text.
                parametriSQL.Add("cuser", Ambiente.UtenteCorrente.CodiceInterno ?? string.Empty);
            }
            else if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.AGENTE)
            {
                sqlStatement += @"
    AND INC.CANAG_SAGEN = @canag_sagen
";
                parametriSQL.Add("canag_sagen", Ambiente.UtenteCorrente.Agente.CodiceInterno ?? string.Empty);
            }
            else if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CLIENTE)
            {
                sqlStatement += @"
    AND DOC.CANAG_SCLIE = @canag_sclie
";
                parametriSQL.Add("canag_sclie", Ambiente.UtenteCorrente.Cliente.CodiceInterno ?? string.Empty);
            }
            else if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.SuperUser)
            {

            }
            else
            {
                // An unhandled user type stops the whole query, so adding a new TipoUtente
                // requires a branch here.
                throw new Exception("Tipo Utente non gestito");
            }

            if (DataRegistrazioneIniziale != null)
            {
                // Only the date part is formatted into the literal; the time of day of the passed
                // value is discarded. Starting at 00:00:00 here and ending at 23:59:59 in the
                // final-date filter makes both bounds include their whole day.
                string filtroSQL = string.Format("AND DOC.DREGI_DDOCU >= DATETIME('{0} 00:00:00')", DataRegistrazioneIniziale.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }

            if (DataRegistrazioneFinale != null)
            {
                string filtroSQL = string.Format("AND DOC.DREGI_DDOCU <= DATETIME('{0} 23:59:59')", DataRegistrazioneFinale.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }

            // Agent and customer/address lists are turned into SQL by SQLUtility helpers against
            // the INC and DOC aliases, and whatever text they return is appended as is.
            sqlCmp = SQLUtility.GetFiltroAgenti(AgentiCoinvolti, "INC");
            SupportDAL.AccodaSQLStatement(ref sqlStatement, sqlCmp);

            sqlCmp = SQLUtility.GetFiltroClientiIndirizzi(ListaClientiIndirizzo, "DOC");
            SupportDAL.AccodaSQLStatement(ref sqlStatement, sqlCmp);

            // An external document number takes priority: when it is given, causale, year and
            // number are ignored, even if they were passed.
            if (!string.IsNullOrEmpty(numeroDocumentoEsterno))
            {
                DALParametro protDocEsterno = new DALParametro("KDOCU_SESTE", numeroDocumentoEsterno, TipoRicercaStringa.UGUALE, "DOC");
                sqlCmp = SupportDAL.GetSQLStatement(Ambiente, protDocEsterno, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, sqlCmp);
            }
            else
            {

                if (!string.IsNullOrEmpty(CausaleDocumento))
                {
                    DALParametro causaleDoc = new DALParametro("CCAUS_SDOCU", CausaleDocumento, TipoRicercaStringa.UGUALE, "DOC");
                    sqlCmp = SupportDAL.GetSQLStatement(Ambiente, causaleDoc, false);
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, sqlCmp);
                }
                // Zero means no filter for both year and number, so a document numbered 0 cannot
                // be searched for directly.
                if (AnnoDocumento != 0)
                {
                    DALParametro annoDoc = new DALParametro("YCALE", AnnoDocumento.ToString(), TipoRicercaStringa.UGUALE, "DOC", true);
                    sqlCmp = SupportDAL.GetSQLStatement(Ambiente, annoDoc, false);
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, sqlCmp);
                }
                if (NumeroDocumento != 0)
                {
                    DALParametro numeroDoc = new DALParametro("NPROT_DDOCU", NumeroDocumento.ToString(), TipoRicercaStringa.UGUALE, "DOC", true);
                    sqlCmp = SupportDAL.GetSQLStatement(Ambiente, numeroDoc, false);
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, sqlCmp);
                }
            }

            // The nation, region, province and zone filters test the INC address joined to the
            // document, not the INS address.
            if (!string.IsNullOrEmpty(CodiceNazione))
            {
                string filtroSQL = "AND INC.CNAZI = @cnazi";
                parametriSQL.Add("cnazi", CodiceNazione);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }
            if (!string.IsNullOrEmpty(CodiceRegione))
            {
                string filtroSQL = "AND INC.CREGI = @cregi";
                parametriSQL.Add("cregi", CodiceRegione);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }
            if (!string.IsNullOrEmpty(CodiceProvincia))
            {
                string filtroSQL = "AND INC.CPROV = @cprov";
                parametriSQL.Add("cprov", CodiceProvincia);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }
            if (!string.IsNullOrEmpty(codiceZona))
            {
                string filtroSQL = "AND INC.CZONA = @czona";
                parametriSQL.Add("czona", codiceZona);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }

            // An activity category wins over a statistical one. The statistical code is expanded
            // into all activity categories mapped to it in MYCATATT, reusing the @csoci value that
            // is always bound.
            if (!string.IsNullOrEmpty(codiceCatgoriaAttivita))
            {
                string filtroSQL = "AND CLI.CCATE_SATTI = @ccate_satti";
                parametriSQL.Add("ccate_satti", codiceCatgoriaAttivita);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }
            else if (!string.IsNullOrEmpty(codiceCategoriaStatistica))
            {
                string filtroSQL = @"AND CLI.CCATE_SATTI IN (
                                            SELECT 
                                                CAI.CCATE_SATTI
                                            FROM 
                                                MYCATATT CAI
                                            WHERE 
                                                CAI.CSOCI=@csoci
                                                AND CAI.CCATE_SSTAT=@ccate_sstat)";
                parametriSQL.Add("ccate_sstat", codiceCategoriaStatistica);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }

            if (!string.IsNullOrEmpty(CodicePuntoVendita))
            {
                string filtroSQL = "AND DOC.CPVEN = @cpven";
                parametriSQL.Add("cpven", CodicePuntoVendita);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }

            if (pTipoDocumento != TipoDocumento.NESSUNO)
            {
                string filtroSQL = string.Format("AND DOC.CTIPO_DDOCU = '{0}'", ((int)pTipoDocumento).ToString());
                SupportDAL.AccodaSQLStatement(ref sqlStatement, filtroSQL);
            }

            // Keeps only documents with at least one MYBOCLRI line whose OARTI is in the list. A
            // null or empty list applies no article filter at all.
            if (ListaCodiciInterniArticolo != null && ListaCodiciInterniArticolo.Count > 0)
            {
                string filtro = string.Empty;
                sqlCmp = @"AND EXISTS (SELECT
                                                     1
                                                 FROM
                                                 MYBOCLRI RDO 
                                                 WHERE
                                                     RDO.CSOCI = DOC.CSOCI
                                                 AND RDO.CCAUS_SDOCU = DOC.CCAUS_SDOCU
                                                 AND RDO.YCALE = DOC.YCALE
                                                 AND RDO.NPROT_DDOCU = DOC.NPROT_DDOCU
                                                 AND RDO.OARTI IN (
";
                int i = 0;
                // Each code gets its own numbered placeholder. With three codes the loop appends
                // @oarti0, then ,@oarti1, then ,@oarti2, and adds oarti0 to oarti2 to
                // parametriSQL, with null items bound as empty strings.
                foreach (string item in ListaCodiciInterniArticolo)
                {
                    filtro = "@oarti" + i;
                    parametriSQL.Add("oarti" + i, item ?? string.Empty);
                    if (i > 0)
                    {
                        filtro = "," + filtro;
                    }
                    i++;
                    SupportDAL.AccodaSQLStatement(ref sqlCmp, filtro);
                }
                // Closes the IN list and then the EXISTS subquery, which were both left open
                // above.
                sqlCmp = string.Format(@"{0}
)) ", sqlCmp);

                SupportDAL.AccodaSQLStatement(ref sqlStatement, sqlCmp);

            }

            // The command is created only after every filter has been appended. csoci is bound
            // outside the dictionary because the base WHERE clause always uses it, and so do the
            // MYAGXUTE and MYCATATT subqueries.
            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                foreach (KeyValuePair<string, string> parametro in parametriSQL)
                {
                    SupportDAL.AddParameter(cmd, parametro.Key, parametro.Value);
                }
                var reader = SupportDAL.GetDataReader(cmd);
                // Ordinals are resolved once, before the loop, so each row is read by position
                // instead of by repeated name lookups.
                int indice_CCAUS_SDOCU = reader.GetOrdinal("CCAUS_SDOCU");
                int indice_YCALE = reader.GetOrdinal("YCALE");
                int indice_NPROT_DDOCU = reader.GetOrdinal("NPROT_DDOCU");
                int indice_CTIPO_DDOCU = reader.GetOrdinal("CTIPO_DDOCU");
                int indice_BUSAT_XSALD = reader.GetOrdinal("BUSAT_XSALD");
                int indice_BUSAT_XCTVI = reader.GetOrdinal("BUSAT_XCTVI");
                int indice_BUSAT_XCTRI = reader.GetOrdinal("BUSAT_XCTRI");
                int indice_BFATT_SACCO = reader.GetOrdinal("BFATT_SACCO");
                int indice_OELEN = reader.GetOrdinal("OELEN");
                int indice_NPROG_IELEN = reader.GetOrdinal("NPROG_IELEN");
                // Indices for optional blocks start at 0 and are set only when their block was
                // selected. The mapping below checks the same conditions, so these zero defaults
                // are never read for an absent column.
                int indice_KDOCU_SESTE = 0, indice_CANAG_SCLIE = 0, indice_CINDI_DCLIE = 0, indice_TRASO = 0, indice_BPEFI_OPEGI = 0, indice_RCOGN = 0, indice_RNOME = 0, indice_NCOCG = 0;
                int indice_RINDI = 0, indice_TINDI = 0, indice_RCITT = 0, indice_RCOMU = 0, indice_CNAZI = 0, indice_CREGI = 0, indice_CPROV = 0, indice_CCAPP = 0;
                int indice_BBLOC_DORCL_SL = 0, indice_BBLOC_DFICL_SL = 0;
                int indice_CANAG_SAGEN = 0, indice_CANAG_SAGEN_I = 0, indice_CAGEN = 0, indice_RCOGN_SAGEN = 0, indice_RNOME_SAGEN = 0, indice_TRASO_SAGEN = 0;
                int indice_BPEFI_OPEGI_A = 0, indice_CANAG_SAGEN_R = 0, indice_BBLOC_DMAND = 0;
                int indice_DREGI_DDOCU = 0, indice_PSCON_ORICA_1 = 0, indice_PSCON_ORICA_2 = 0, indice_PSCON_ORICA_3 = 0, indice_PSCON_ORICA_4 = 0, indice_PSCON_ORICA_5 = 0, indice_PSCON_ORICA_6 = 0;
                int indice_CVALU = 0, indice_NDECI = 0, indice_NDECI_XCOST = 0;
                int indice_TBANC_SNCOD = 0, indice_TNOTA_XVETT= 0;
                int indice_NCOLL_IBOLL= 0, indice_QPESL_IBOLL= 0, indice_QPESN_IBOLL= 0;
                // Any failure to find KDOCU_SESTE is swallowed, leaving the index at 0. Ordinal 0
                // always belongs to CCAUS_SDOCU, the first selected column, so 0 can safely mean
                // that the column was not found.
                try
                {
                    indice_KDOCU_SESTE = reader.GetOrdinal("KDOCU_SESTE");
                }
                catch
                {

                }
                // This must match the condition that added the customer and address columns to the
                // SELECT. GetOrdinal would fail on any column that was not selected.
                if (IsSoloXConteggioXClienti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                {
                    //Indici Cliente
                    indice_CANAG_SCLIE = reader.GetOrdinal("CANAG_SCLIE");
                    indice_CINDI_DCLIE = reader.GetOrdinal("CINDI_DCLIE");
                    indice_TRASO = reader.GetOrdinal("TRASO");
                    indice_BPEFI_OPEGI = reader.GetOrdinal("BPEFI_OPEGI");
                    indice_RCOGN = reader.GetOrdinal("RCOGN");
                    indice_RNOME = reader.GetOrdinal("RNOME");
                    indice_NCOCG = reader.GetOrdinal("NCOCG");
                    //Indici indirizzo cliente
                    indice_RINDI = reader.GetOrdinal("RINDI");
                    indice_TINDI = reader.GetOrdinal("TINDI");
                    indice_RCITT = reader.GetOrdinal("RCITT");
                    indice_RCOMU = reader.GetOrdinal("RCOMU");
                    indice_CNAZI = reader.GetOrdinal("CNAZI");
                    indice_CREGI = reader.GetOrdinal("CREGI");
                    indice_CPROV = reader.GetOrdinal("CPROV");
                    indice_CCAPP = reader.GetOrdinal("CCAPP");
                    indice_BBLOC_DORCL_SL = reader.GetOrdinal("BBLOC_DORCL_SL");
                    indice_BBLOC_DFICL_SL = reader.GetOrdinal("BBLOC_DFICL_SL");
                }
                // This mirrors the agent column condition used when building the SQL.
                if (IsSoloXConteggioXAgenti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                {
                    //Indici Agente
                    indice_CANAG_SAGEN = reader.GetOrdinal("CANAG_SAGEN");
                    indice_CANAG_SAGEN_I = reader.GetOrdinal("CANAG_SAGEN_I");
                    indice_CAGEN = reader.GetOrdinal("CAGEN");
                    indice_RCOGN_SAGEN = reader.GetOrdinal("RCOGN_SAGEN");
                    indice_RNOME_SAGEN = reader.GetOrdinal("RNOME_SAGEN");
                    indice_TRASO_SAGEN = reader.GetOrdinal("TRASO_SAGEN");
                    indice_BPEFI_OPEGI_A = reader.GetOrdinal("BPEFI_OPEGI_A");
                    indice_CANAG_SAGEN_R = reader.GetOrdinal("CANAG_SAGEN_R");
                    indice_BBLOC_DMAND = reader.GetOrdinal("BBLOC_DMAND");
                }
                // This mirrors the detail block condition used when building the SQL.
                if (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                {
                    indice_DREGI_DDOCU = reader.GetOrdinal("DREGI_DDOCU");
                    indice_PSCON_ORICA_1 = reader.GetOrdinal("PSCON_ORICA_1");
                    indice_PSCON_ORICA_2 = reader.GetOrdinal("PSCON_ORICA_2");
                    indice_PSCON_ORICA_3 = reader.GetOrdinal("PSCON_ORICA_3");
                    indice_PSCON_ORICA_4 = reader.GetOrdinal("PSCON_ORICA_4");
                    indice_PSCON_ORICA_5 = reader.GetOrdinal("PSCON_ORICA_5");
                    indice_PSCON_ORICA_6 = reader.GetOrdinal("PSCON_ORICA_6");
                    indice_CVALU = reader.GetOrdinal("CVALU");
                    indice_NDECI = reader.GetOrdinal("NDECI");
                    indice_NDECI_XCOST = reader.GetOrdinal("NDECI_XCOST");
                    indice_TBANC_SNCOD = reader.GetOrdinal("TBANC_SNCOD");
                    indice_TNOTA_XVETT = reader.GetOrdinal("TNOTA_XVETT");
                    indice_NCOLL_IBOLL = reader.GetOrdinal("NCOLL_IBOLL");
                    indice_QPESL_IBOLL = reader.GetOrdinal("QPESL_IBOLL");
                    indice_QPESN_IBOLL = reader.GetOrdinal("QPESN_IBOLL");
                }
                while (reader.Read())
                {
                    TestataDocumento doc = new TestataDocumento();
                    doc.PkDocDefinitivo.CausaleDocumento = reader[indice_CCAUS_SDOCU].GetString();
                    doc.PkDocDefinitivo.AnnoDocumento = reader[indice_YCALE].GetIntWithNulleq0();
                    doc.PkDocDefinitivo.NumeroDocumento = reader[indice_NPROT_DDOCU].GetIntWithNulleq0();
                    // Enum.Parse accepts the numeric text stored in CTIPO_DDOCU and maps it to the
                    // member with that value. Text that is neither a number nor a member name
                    // throws here and ends the read.
                    doc.TipoDoc = (TipoDocumento)Enum.Parse(typeof(TipoDocumento), reader[indice_CTIPO_DDOCU].GetString());
                    doc.IsUsataXSaldoOrdine = reader[indice_BUSAT_XSALD].GetBoolean();
                    doc.IsUsataXContoVisione = reader[indice_BUSAT_XCTVI].GetBoolean();
                    doc.IsUsataXContoRiparazione = reader[indice_BUSAT_XCTRI].GetBoolean();
                    doc.IsCausaleXFatturaAccompagnatoria = reader[indice_BFATT_SACCO].GetBoolean();
                    doc.IDElaborazioneBase = reader[indice_OELEN].GetIntWithNulleq0();
                    doc.ProgressivoElaborazioneBase = reader[indice_NPROG_IELEN].GetIntWithNulleq0();
                    try
                    {
                        // A zero index means the column lookup failed above, so DocumentoEsterno
                        // is left at its default. A read error on this column is also swallowed,
                        // so this one field never stops a row from being loaded.
                        if (indice_KDOCU_SESTE != 0)
                            doc.DocumentoEsterno = reader[indice_KDOCU_SESTE].GetString();
                    }
                    catch
                    {

                    }
                    if (IsSoloXConteggioXClienti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                    {
                        doc.ClienteDoc.CodiceInterno = reader[indice_CANAG_SCLIE].GetString();
                        doc.IndirizzoDoc.Codice = reader[indice_CINDI_DCLIE].GetString();
                        doc.ClienteDoc.RagioneSociale = reader[indice_TRASO].GetString();
                        doc.ClienteDoc.isPersonaFisicaOGiuridica = reader[indice_BPEFI_OPEGI].GetBoolean();
                        doc.ClienteDoc.Cognome = reader[indice_RCOGN].GetString();
                        doc.ClienteDoc.Nome = reader[indice_RNOME].GetString();
                        doc.ClienteDoc.Codice = reader[indice_NCOCG].GetString();

                        doc.IndirizzoDoc.IndirizzoEsteso = reader[indice_RINDI].GetString();
                        doc.IndirizzoDoc.Descrizione = reader[indice_TINDI].GetString();
                        doc.IndirizzoDoc.Citta = reader[indice_RCITT].GetString();
                        doc.IndirizzoDoc.Comune = reader[indice_RCOMU].GetString();
                        doc.IndirizzoDoc.Nazione = reader[indice_CNAZI].GetString();
                        doc.IndirizzoDoc.Regione = reader[indice_CREGI].GetString();
                        doc.IndirizzoDoc.Provincia = reader[indice_CPROV].GetString();
                        doc.IndirizzoDoc.CAP = reader[indice_CCAPP].GetString();

                        // The block state comes from the INS address, not from the document's own
                        // INC address, and the customer counts as blocked if either of its two
                        // flags is true.
                        doc.ClienteDoc.IsBloccato = reader[indice_BBLOC_DFICL_SL].GetBoolean() || reader[indice_BBLOC_DORCL_SL].GetBoolean();
                    }
                    if (IsSoloXConteggioXAgenti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                    {
                        // CANAG_SAGEN and CANAG_SAGEN_I are both INC.CANAG_SAGEN under two names.
                        // The same agent code therefore lands in CodiceInternoAgente, AgenteDoc
                        // and IndirizzoDoc.
                        doc.CodiceInternoAgente = reader[indice_CANAG_SAGEN].GetString();
                        doc.AgenteDoc.CodiceInterno = doc.CodiceInternoAgente;
                        doc.IndirizzoDoc.CodiceInternoAgente = reader[indice_CANAG_SAGEN_I].GetString();
                        doc.AgenteDoc.Codice = reader[indice_CAGEN].GetString();
                        doc.AgenteDoc.Cognome = reader[indice_RCOGN_SAGEN].GetString();
                        doc.AgenteDoc.Nome = reader[indice_RNOME_SAGEN].GetString();
                        doc.AgenteDoc.RagioneSociale = reader[indice_TRASO_SAGEN].GetString();
                        doc.AgenteDoc.isPersonaFisicaOGiuridica = reader[indice_BPEFI_OPEGI_A].GetBoolean();
                        doc.AgenteDoc.CodiceInternoDiRiferimento = reader[indice_CANAG_SAGEN_R].GetString();
                        doc.AgenteDoc.IsBloccoMandato = reader[indice_BBLOC_DMAND].GetBoolean();
                    }
                    if (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                    {
                        doc.DataRegistrazione = reader[indice_DREGI_DDOCU].GetDateTime();
                        doc.GrigliaScontiTestata.ScontoORicarica1 = reader[indice_PSCON_ORICA_1].GetDecimalWithNulleq0();
                        doc.GrigliaScontiTestata.ScontoORicarica2 = reader[indice_PSCON_ORICA_2].GetDecimalWithNulleq0();
                        doc.GrigliaScontiTestata.ScontoORicarica3 = reader[indice_PSCON_ORICA_3].GetDecimalWithNulleq0();
                        doc.GrigliaScontiTestata.ScontoORicarica4 = reader[indice_PSCON_ORICA_4].GetDecimalWithNulleq0();
                        doc.GrigliaScontiTestata.ScontoORicarica5 = reader[indice_PSCON_ORICA_5].GetDecimalWithNulleq0();
                        doc.GrigliaScontiTestata.ScontoORicarica6 = reader[indice_PSCON_ORICA_6].GetDecimalWithNulleq0();
                        doc.PagamentoDoc.ValutaModalitaDiPagamento.Codice = reader[indice_CVALU].GetString();
                        doc.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo = reader[indice_NDECI_XCOST].GetIntWithNulleq0();
                        // NDECI is read with Convert.ToInt32 rather than the null-tolerant helper.
                        // This works because the IFNULL in the SELECT never lets it arrive as
                        // DBNull.
                        doc.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore = Convert.ToInt32(reader[indice_NDECI]);
                        doc.BancaDiAppoggio = reader[indice_TBANC_SNCOD].GetString();
                        doc.NotaXVettore = reader[indice_TNOTA_XVETT].GetString();
                        doc.NumeroColli = reader[indice_NCOLL_IBOLL].GetIntWithNulleq0();
                        doc.PesoLordo = reader[indice_QPESL_IBOLL].GetDecimalWithNulleq0();
                        doc.PesoNetto = reader[indice_QPESN_IBOLL].GetDecimalWithNulleq0();
                    }
                    // Every result row becomes its own TestataDocumento, with no merging, so any
                    // repeated rows from the INS join stay repeated here.
                    ret.Add(doc);
                }
            }
            // A query that matches nothing returns an empty list, never null.
            return ret;
        }
        #endregion
    }
}

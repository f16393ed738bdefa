/*
 * Reads invoice headers, document causali and article codes from a local SQLite database, and
 * writes an update time on a header table, all scoped to the current user's company code. Each
 * method builds its SQL text and binds @csoci from Ambiente.UtenteCorrente, plus any filter
 * parameters. It runs the command on the connection that SQLiteSingleConnection returns for
 * Ambiente.SQLiteConnectionString. GetListaTestateFatture assembles the largest query piece by
 * piece: it adds role-based visibility limits and optional filters through
 * SupportDAL.AccodaSQLStatement, then hands the reader to a shared mapper.
 * GetArticoliNonInDDTDaNrGiorni asks which of the given articles appear in recent documents and
 * returns the rest.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Login.SQL.Utility;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.BraneLio.DAL.Common;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class DocumentoDAL : IDocumentoDAL
    {
        /// <summary>
        /// Returns the MYFATTTE headers that the current user may see and that match every filter
        /// given. An empty string, a null date, a zero year or number, or a null or empty list
        /// means no filter on that field. The two IsSoloXConteggio flags shrink the selected
        /// columns for counting. When both are true, the client and agent columns are selected but
        /// not the last, full-listing block.
        /// </summary>
        public List<TestataDocumento> GetListaTestateFatture(
          TipoDocumento pTipoDocumento,
          string CausaleDocumento,
          int AnnoDocumento,
          int NumeroDocumento,
          DateTime? DataRegistrazioneIniziale,
          DateTime? DataRegistrazioneFinale,
          List<Agente> AgentiCoinvolti,
          List<CoppiaStringhe> ListaClientiIndirizzo,
          string CodiceNazione,
          string CodiceRegione,
          string CodiceProvincia,
          string codiceZona,
          string codiceCategoriaStatistica,
          string codiceCatgoriaAttivita,
          bool IsSoloXConteggioXAgenti,
          bool IsSoloXConteggioXClienti,
          List<string> ListaCodiciInterniArticolo,
          string numeroDocumentoEsterno = null)
        {
            List<TestataDocumento> listaTestateFattura = new List<TestataDocumento>();
            // Collects named parameters for the optional filters, to be bound after csoci.
            // Dictionary.Add throws on a repeated key, so each filter must use its own name.
            Dictionary<string, object> parametriFiltro = new Dictionary<string, object>();
            string sqlStatement = string.Empty;
            string strSQL = string.Empty;
            // These causale columns are selected in every mode. Each later column block begins
            // with a comma, so the blocks can follow in any combination.
            sqlStatement = "SELECT\r\n                                DOC.CRIVA\r\n                               ,DOC.YCALE_DRIVA\r\n                               ,DOC.NPROT_DRIVA\r\n                               ,DOC.OELEN\r\n                               ,DOC.NPROG_IELEN\r\n                               ,CAU.CTIPO_DDOCU\r\n                               ,CAU.BUSAT_XSALD\r\n                               ,CAU.BUSAT_XCTVI        \r\n                               ,CAU.BUSAT_XCTRI        \r\n                               ,CAU.BFATT_SACCO \r\n";
            // The two count flags pick which column groups are selected. When both are false, this
            // is a full listing and every group is added. The reader call at the end must get the
            // same flags, or the reader will look for columns that were not selected.
            if (IsSoloXConteggioXClienti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                sqlStatement += "   ,DOC.CANAG_SCLIE\r\n                               ,INC.CINDI_DCLIE\r\n                               ,CLI.TRASO\r\n                               ,CLI.BPEFI_OPEGI\r\n                               ,CLI.RCOGN\r\n                               ,CLI.RNOME\r\n                               ,CLI.NCOCG\r\n                               ,INC.RINDI\r\n                               ,INC.TINDI\r\n                               ,INC.RCITT\r\n                               ,INC.RCOMU\r\n                               ,INC.CNAZI\r\n                               ,INC.CREGI\r\n                               ,INC.CPROV\r\n                               ,INC.CCAPP\r\n                               ,INS.BBLOC_DORCL  AS BBLOC_DORCL_SL\r\n                               ,INS.BBLOC_DFICL  AS BBLOC_DFICL_SL\r\n";
            // Agent columns that share a name with client columns selected above get aliases
            // (_SAGEN, _A, _I), so the reader can tell the two apart.
            if (IsSoloXConteggioXAgenti || !IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                sqlStatement += "   ,INC.CANAG_SAGEN            \r\n                               ,INC.CANAG_SAGEN  AS CANAG_SAGEN_I \r\n                               ,AGE.CAGEN\r\n                               ,AGE.RCOGN        AS RCOGN_SAGEN\r\n                               ,AGE.RNOME        AS RNOME_SAGEN\r\n                               ,AGE.TRASO        AS TRASO_SAGEN\r\n                               ,AGE.BPEFI_OPEGI  AS BPEFI_OPEGI_A  \r\n                               ,AGE.BBLOC_DMAND  AS BBLOC_DMAND \r\n                               ,AGE.CANAG_SAGEN_R\r\n";
            // These columns are added only for the full listing. IFNULL turns a missing value into
            // 0, so the reader always gets a number for those columns.
            if (!IsSoloXConteggioXAgenti && !IsSoloXConteggioXClienti)
                sqlStatement += "   ,DOC.DREGI_DMOCG\r\n                               ,IFNULL(DOC.PSCON_ORICA_1,0)   AS PSCON_ORICA_1\r\n                               ,IFNULL(DOC.PSCON_ORICA_2,0)   AS PSCON_ORICA_2\r\n                               ,IFNULL(DOC.PSCON_ORICA_3,0)   AS PSCON_ORICA_3\r\n                               ,IFNULL(DOC.PSCON_ORICA_4,0)   AS PSCON_ORICA_4\r\n                               ,IFNULL(DOC.PSCON_ORICA_5,0)   AS PSCON_ORICA_5\r\n                               ,IFNULL(DOC.PSCON_ORICA_6,0)   AS PSCON_ORICA_6                                        \r\n                               ,DOC.CVALU\r\n                               ,IFNULL(VAL.NDECI,0)           AS NDECI\r\n                               ,IFNULL(VAL.NDECI_XCOST,0)     AS NDECI_XCOST\r\n                               ,IFNULL(DOC.AMOCG_SIMPO_V,0)   AS AMOCG_SIMPO_V\r\n                               ,IFNULL(DOC.AMOCG_SIVAX_V,0)   AS AMOCG_SIVAX_V\r\n                               ,IFNULL(DOC.AMOCG_SFATT_V,0)   AS AMOCG_SFATT_V\r\n                               ,DOC.CMPAG                     AS CMPAG\r\n                               ,DOC.TMPAG                     AS TMPAG\r\n                               ,DOC.TBANC_SNCOD               AS TBANC_SNCOD\r\n                               ,DOC.AMOCG_SADDE_1             AS AMOCG_SADDE_1\r\n                               ,DOC.AMOCG_SADDE_2             AS AMOCG_SADDE_2\r\n";
            // Joins are written as WHERE conditions. A document is kept only if it has all of
            // these matches: a causale with BUSAT_XSALD = 'N', a currency row, a client row, a
            // client address with BUSAT_XSDLG = 'S' (joined twice, as INC and INS), and the agent
            // named on that address. The text ends without a newline, so later conditions go
            // through AccodaSQLStatement or start with their own line break.
            sqlStatement += "   ,DOC.KDOCU_SESTE\r\n                            FROM\r\n                                MYFATTTE DOC\r\n                               ,MYCAUDOC CAU\r\n                               ,MYCLIENT CLI\r\n                               ,MYINDCLI INC\r\n                               ,MYAGENTI AGE\r\n                               ,MYVALUTE VAL\r\n                               ,MYINDCLI INs\r\n                            WHERE\r\n                                DOC.CSOCI = @csoci   \r\n                            AND CAU.CSOCI = DOC.CSOCI\r\n                            AND CAU.CCAUS_SDOCU = DOC.CRIVA\r\n                            AND CAU.BUSAT_XSALD = 'N'\r\n                            AND VAL.CSOCI = DOC.CSOCI\r\n                            AND VAL.CVALU = DOC.CVALU\r\n                            AND VAL.BDELE = 'S'\r\n                            AND CLI.CSOCI = DOC.CSOCI\r\n                            AND CLI.CANAG_SCLIE = DOC.CANAG_SCLIE\r\n                            AND CLI.BDELE_SANAG = 'S'\r\n                            AND CLI.BDELE_SCLIE = 'S'\r\n                            AND INC.CSOCI = DOC.CSOCI\r\n                            AND INC.CANAG_SCLIE = DOC.CANAG_SCLIE\r\n                            AND INC.BUSAT_XSDLG = 'S'\r\n                            AND INC.BDELE_SCLIE = 'S'\r\n                            AND INC.BDELE_SINDI = 'S'\r\n                            AND INS.CSOCI = DOC.CSOCI\r\n                            AND INS.CANAG_SCLIE = DOC.CANAG_SCLIE\r\n                            AND INS.BUSAT_XSDLG = 'S'\r\n                            AND INS.BDELE_SCLIE = 'S'\r\n                            AND INS.BDELE_SINDI = 'S' \r\n                            AND AGE.CSOCI = DOC.CSOCI\r\n                            AND AGE.CANAG_SAGEN = INC.CANAG_SAGEN";
            // Users of type Agente, CapoArea or Supervisore see only documents whose client has an
            // address linked to an agent that MYAGXUTE lists for their user code.
            if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
            {
                sqlStatement = sqlStatement + "\r\nAND EXISTS (SELECT\r\n                                            1\r\n                                        FROM\r\n                                            MYINDCLI INA\r\n                                           ,MYAGXUTE AGE\r\n                                        WHERE\r\n                                            AGE.CSOCI = @csoci\r\n                                        AND AGE.CUSER = @cuser\r\n            AND INA.CSOCI = AGE.CSOCI\r\n                                        AND INA.CANAG_SAGEN = AGE.CANAG_SAGEN\r\n                                        AND INA.BDELE_SCLIE = 'S'\r\n                                        AND INA.BDELE_SINDI = 'S'\r\n                                        AND INA.CANAG_SCLIE = DOC.CANAG_SCLIE\r\n                                       )";
                // A null CodiceInterno is bound as an empty string rather than as null.
                parametriFiltro.Add("cuser", Ambiente.UtenteCorrente.CodiceInterno ?? string.Empty);
            }
            else if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Cliente)
            {
                // A Cliente user sees only the documents carrying their own client code.
                sqlStatement = sqlStatement + "\r\n    AND DOC.CANAG_SCLIE = @canag_sclie\r\n";
                parametriFiltro.Add("canag_sclie", Ambiente.UtenteCorrente.Cliente.CodiceInterno ?? string.Empty);
            }
            else
            {
                // A SuperUser user gets no extra restriction beyond the company code. Any role
                // not handled above stops the query with an exception instead of returning
                // unfiltered data.
                if (Ambiente.UtenteCorrente.TipoUtente != TipoUtente.SuperUser)
                    throw new Exception("Tipo Utente non gestito");
            }
            // The start bound is widened to 00:00:00 and the end bound to 23:59:59, so both bounds
            // include their whole day. The yyyy-MM-dd format drops any time part of the passed
            // values.
            if (DataRegistrazioneIniziale.HasValue)
            {
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND DOC.DREGI_DMOCG >= DATETIME('" + DataRegistrazioneIniziale.Value.ToString("yyyy-MM-dd") + " 00:00:00')");
            }
            if (DataRegistrazioneFinale.HasValue)
            {
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND DOC.DREGI_DMOCG <= DATETIME('" + DataRegistrazioneFinale.Value.ToString("yyyy-MM-dd") + " 23:59:59')");
            }
            // The agent list is turned into an EXISTS condition on the INC alias, and the
            // client/address pairs into one on DOC. Whatever text SQLUtility returns is appended
            // as it is.
            strSQL = SQLUtility.GetFiltroAgentiConEXISTS(AgentiCoinvolti, "INC");
            SupportDAL.AccodaSQLStatement(ref sqlStatement, strSQL);
            strSQL = SQLUtility.GetFiltroClientiIndirizziConEXISTS(ListaClientiIndirizzo, "DOC");
            SupportDAL.AccodaSQLStatement(ref sqlStatement, strSQL);
            // A non-empty external document number replaces the causale, year and number filters
            // entirely; those three are only applied in the else branch.
            if (!string.IsNullOrEmpty(numeroDocumentoEsterno))
            {
                // The match mode for KDOCU_SESTE is Contiene, and SupportDAL.GetSQLStatement turns
                // the DALParametro into the condition text that is appended.
                DALParametro dalParametro = new DALParametro("KDOCU_SESTE", numeroDocumentoEsterno, TipoRicercaStringa.Contiene, "DOC");
                strSQL = SupportDAL.GetSQLStatement(Ambiente, dalParametro, false);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, strSQL);
            }
            else
            {
                if (!string.IsNullOrEmpty(CausaleDocumento))
                {
                    DALParametro dalParametro = new DALParametro("CRIVA", CausaleDocumento, TipoRicercaStringa.Contiene, "DOC");
                    strSQL = SupportDAL.GetSQLStatement(Ambiente, dalParametro, false);
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, strSQL);
                }
                if (AnnoDocumento != 0)
                {
                    // Year and number are passed as text with the Contiene mode and an extra true
                    // argument. A value of zero skips the filter for either one.
                    DALParametro dalParametro = new DALParametro("YCALE_DRIVA", AnnoDocumento.ToString(), TipoRicercaStringa.Contiene, "DOC", true);
                    strSQL = SupportDAL.GetSQLStatement(Ambiente, dalParametro, false);
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, strSQL);
                }
                if (NumeroDocumento != 0)
                {
                    DALParametro dalParametro = new DALParametro("NPROT_DRIVA", NumeroDocumento.ToString(), TipoRicercaStringa.Contiene, "DOC", true);
                    strSQL = SupportDAL.GetSQLStatement(Ambiente, dalParametro, false);
                    SupportDAL.AccodaSQLStatement(ref sqlStatement, strSQL);
                }
            }
            // Each non-empty geographic code adds one exact-equality condition on the INC address
            // columns, bound through its own parameter.
            if (!string.IsNullOrEmpty(CodiceNazione))
            {
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND INC.CNAZI = @cnazi");
                parametriFiltro.Add("cnazi", CodiceNazione);
            }
            if (!string.IsNullOrEmpty(CodiceRegione))
            {
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND INC.CREGI = @cregi");
                parametriFiltro.Add("cregi", CodiceRegione);
            }
            if (!string.IsNullOrEmpty(CodiceProvincia))
            {
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND INC.CPROV = @cprov");
                parametriFiltro.Add("cprov", CodiceProvincia);
            }
            if (!string.IsNullOrEmpty(codiceZona))
            {
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND INC.CZONA = @czona");
                parametriFiltro.Add("czona", codiceZona);
            }
            // codiceCatgoriaAttivita takes precedence over codiceCategoriaStatistica. When both
            // are set, only the direct CCATE_SATTI match is applied.
            if (!string.IsNullOrEmpty(codiceCatgoriaAttivita))
            {
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND CLI.CCATE_SATTI = @ccate_satti");
                parametriFiltro.Add("ccate_satti", codiceCatgoriaAttivita);
            }
            else if (!string.IsNullOrEmpty(codiceCategoriaStatistica))
            {
                // codiceCategoriaStatistica is resolved to its CCATE_SATTI values through MYCATATT
                // for the same company, reusing the @csoci parameter.
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND CLI.CCATE_SATTI IN (\r\n                                            SELECT \r\n                                                CAI.CCATE_SATTI\r\n                                            FROM \r\n                                                MYCATATT CAI\r\n                                            WHERE \r\n                                                CAI.CSOCI=@csoci\r\n                                                AND CAI.CCATE_SSTAT=@ccate_sstat)");
                parametriFiltro.Add("ccate_sstat", codiceCategoriaStatistica);
            }
            // Keeps only invoices that have at least one MYFATTRI row, joined on company, OELEN
            // and NPROG_IELEN, whose OARTI is in the list.
            if (ListaCodiciInterniArticolo != null && ListaCodiciInterniArticolo.Count > 0)
            {
                string segnaposto = string.Empty;
                strSQL = "AND EXISTS (SELECT\r\n                                                     1\r\n                                                 FROM\r\n                                                 MYFATTRI RDO \r\n                                                 WHERE\r\n                                                     RDO.CSOCI = DOC.CSOCI\r\n                                                 AND RDO.OELEN = DOC.OELEN\r\n                                                 AND RDO.NPROG_IELEN = DOC.NPROG_IELEN\r\n                                                 AND RDO.OARTI IN (\r\n";
                int indiceParametro = 0;
                foreach (string codiceInterno in ListaCodiciInterniArticolo)
                {
                    // Placeholders are numbered from zero and registered under the same index.
                    // With three codes the IN list reads @oarti0, @oarti1, @oarti2, and the
                    // dictionary gets oarti0 to oarti2. Only the first placeholder has no leading
                    // comma.
                    segnaposto = "@oarti" + indiceParametro;
                    if (indiceParametro > 0)
                        segnaposto = "," + segnaposto;
                    // A null article code is bound as an empty string.
                    parametriFiltro.Add("oarti" + indiceParametro, codiceInterno ?? string.Empty);
                    ++indiceParametro;
                    SupportDAL.AccodaSQLStatement(ref strSQL, segnaposto);
                }
                // The first parenthesis closes the IN list and the second closes the EXISTS
                // subquery.
                strSQL = string.Format("{0}\r\n)) ", strSQL);
                SupportDAL.AccodaSQLStatement(ref sqlStatement, strSQL);
            }
            using (SqliteCommand sqLiteCommand = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // csoci is bound outside the dictionary because every shape of the query uses it,
                // including the agent EXISTS and the MYCATATT subquery.
                SupportDAL.AddParameter(sqLiteCommand, "csoci", (object)Ambiente.UtenteCorrente.CodiceSocietario);
                foreach (KeyValuePair<string, object> parametro in parametriFiltro)
                    SupportDAL.AddParameter(sqLiteCommand, parametro.Key, parametro.Value);
                // The mapped list replaces the empty one created at the start. The command is
                // disposed when the using block ends.
                listaTestateFattura = Login.BraneLio.DAL.Common.Documento.GetListaTestateFattureFromReader(SupportDAL.GetDataReader(sqLiteCommand), IsSoloXConteggioXAgenti, IsSoloXConteggioXClienti);
            }
            return listaTestateFattura;
        }

        /// <summary>
        /// Lists the distinct causali used by at least one document of the table chosen by
        /// pTipoRicerca for the current company, optionally limited to one TipoDocumento. The inner
        /// join drops causali that have no document in that table. GROUP BY on every selected
        /// column collapses the matching documents to one row per causale.
        /// </summary>
        public List<CausaleDocumento> GetCausali(
          TabellaRicercaCausaliDocumento pTipoRicerca,
          TipoDocumento pTipoDocumento)
        {
            List<CausaleDocumento> causaleDocumentoList = new List<CausaleDocumento>();
            string sqlSelect = "SELECT\r\n                              CAU.CCAUS_SDOCU\r\n                             ,CAU.TCAUS_SDOCU\r\n                             ,CAU.CTIPO_DDOCU\r\n                             ,CAU.BUSAT_XSALD\r\n                             ,CAU.BUSAT_XCTVI        \r\n                             ,CAU.BUSAT_XCTRI        \r\n                             ,CAU.BFATT_SACCO \r\n                          FROM \r\n                              MYCAUDOC CAU INNER JOIN ";
            string sqlJoin;
            switch (pTipoRicerca)
            {
                case TabellaRicercaCausaliDocumento.OrdiniProvvisori:
                    sqlJoin = " A_MYTESDOC DOC ON (CAU.CSOCI = DOC.CSOCI AND CAU.CCAUS_SDOCU = DOC.CCAUS_SDOCU)";
                    break;
                case TabellaRicercaCausaliDocumento.OrdiniDefinitivi:
                    sqlJoin = " MYORCLTE DOC ON (CAU.CSOCI = DOC.CSOCI AND CAU.CCAUS_SDOCU = DOC.CCAUS_SDOCU)";
                    break;
                case TabellaRicercaCausaliDocumento.DDT:
                    sqlJoin = " MYBOCLTE DOC ON (CAU.CSOCI = DOC.CSOCI AND CAU.CCAUS_SDOCU = DOC.CCAUS_SDOCU)";
                    break;
                case TabellaRicercaCausaliDocumento.FattureDifferite:
                    // MYFATTTE keeps its causale in CRIVA, so its join condition differs from the
                    // other three tables.
                    sqlJoin = " MYFATTTE DOC ON (CAU.CSOCI = DOC.CSOCI AND CAU.CCAUS_SDOCU = DOC.CRIVA)";
                    break;
                // Any other TabellaRicercaCausaliDocumento value throws before any SQL runs.
                default:
                    throw new Exception("Tipo Documento non gestito");
            }
            string sqlWhere = sqlSelect + sqlJoin + "\r\nWHERE\r\n                              DOC.CSOCI = @csoci";
            if (pTipoDocumento != TipoDocumento.None)
            {
                // The enum's integer value is compared as quoted text, so CTIPO_DDOCU must hold
                // the same digits. The reader loop below parses that text back into the enum.
                SupportDAL.AccodaSQLStatement(ref sqlWhere, "AND CAU.CTIPO_DDOCU = '" + ((int)pTipoDocumento).ToString() + "'");
            }
            string sqlStatement = sqlWhere + "\r\n         GROUP BY\r\n                              CAU.CCAUS_SDOCU\r\n                             ,CAU.TCAUS_SDOCU\r\n                             ,CAU.CTIPO_DDOCU\r\n                             ,CAU.BUSAT_XSALD\r\n                             ,CAU.BUSAT_XCTVI        \r\n                             ,CAU.BUSAT_XCTRI        \r\n                             ,CAU.BFATT_SACCO";
            using (SqliteCommand sqLiteCommand = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(sqLiteCommand, "csoci", (object)Ambiente.UtenteCorrente.CodiceSocietario);
                SqliteDataReader dataReader = SupportDAL.GetDataReader(sqLiteCommand);
                // Ordinals are looked up once before the loop, so each row is read by index rather
                // than by name.
                int ordinalCodice = dataReader.GetOrdinal("CCAUS_SDOCU");
                int ordinalDescrizione = dataReader.GetOrdinal("TCAUS_SDOCU");
                int ordinalTipoDoc = dataReader.GetOrdinal("CTIPO_DDOCU");
                int ordinalUsataXSaldo = dataReader.GetOrdinal("BUSAT_XSALD");
                int ordinalUsataXContoVisione = dataReader.GetOrdinal("BUSAT_XCTVI");
                int ordinalUsataXContoRiparazione = dataReader.GetOrdinal("BUSAT_XCTRI");
                int ordinalFatturaAccompagnatoria = dataReader.GetOrdinal("BFATT_SACCO");
                while (dataReader.Read())
                {
                    CausaleDocumento causaleDocumento = new CausaleDocumento();
                    causaleDocumento.Codice = SQLUtility.GetString(dataReader[ordinalCodice]);
                    causaleDocumento.Descrizione = SQLUtility.GetString(dataReader[ordinalDescrizione]);
                    // Enum.Parse accepts either an enum name or its numeric text. A CTIPO_DDOCU
                    // value that is neither throws and ends the whole read.
                    causaleDocumento.TipoDoc = (TipoDocumento)Enum.Parse(typeof(TipoDocumento), SQLUtility.GetString(dataReader[ordinalTipoDoc]));
                    causaleDocumento.IsUsataXSaldoOrdine = SQLUtility.GetBoolean(dataReader[ordinalUsataXSaldo], false);
                    causaleDocumento.IsUsataXContoVisione = SQLUtility.GetBoolean(dataReader[ordinalUsataXContoVisione], false);
                    causaleDocumento.IsUsataXContoRiparazione = SQLUtility.GetBoolean(dataReader[ordinalUsataXContoRiparazione], false);
                    causaleDocumento.IsCausaleXFatturaAccompagnatoria = SQLUtility.GetBoolean(dataReader[ordinalFatturaAccompagnatoria], false);
                    causaleDocumentoList.Add(causaleDocumento);
                }
                return causaleDocumentoList;
            }
        }

        /// <summary>
        /// Returns the codes from ListaCodiciInterniArticolo that appear in no MYBOCLRI row of a
        /// MYBOCLTE document for the given client from NrGG days before today onward. Only causali
        /// with CTIPO_DDOCU '105' and BUSAT_XSALD 'N' count. The query finds the codes present, and
        /// the last step returns the complement.
        /// </summary>
        public List<string> GetArticoliNonInDDTDaNrGiorni(string CodiceInternoCliente, List<string> ListaCodiciInterniArticolo, int NrGG)
        {
            List<string> articoliInDDT = new List<string>();
            string sqlStatement = string.Empty;
            DateTime oggi = DateTime.Now;
            // Truncating to the date makes the window start at midnight. With NrGG = 7 the query
            // takes documents registered from midnight seven days ago onward, with no upper bound.
            oggi = oggi.Date;
            DateTime dataInizio = oggi.AddDays(-NrGG);
            string strSQL = "   SELECT DISTINCT\r\n                                            RIG.OARTI                     AS OARTI\r\n                                        FROM\r\n                                            MYBOCLRI RIG\r\n                                           ,MYBOCLTE TES\r\n                                           ,MYCAUDOC CAD\r\n                                        WHERE\r\n                                            TES.CSOCI = @csoci\r\n                                        AND TES.CANAG_SCLIE = @canag_sclie\r\n                                        AND RIG.CSOCI = TES.CSOCI\r\n                                        AND RIG.CCAUS_SDOCU = TES.CCAUS_SDOCU\r\n                                        AND RIG.YCALE = TES.YCALE\r\n                                        AND RIG.NPROT_DDOCU = TES.NPROT_DDOCU\r\n                                        AND CAD.CSOCI = TES.CSOCI\r\n                                        AND CAD.CCAUS_SDOCU = TES.CCAUS_SDOCU\r\n                                        AND CAD.CTIPO_DDOCU = '105'\r\n                                        AND CAD.BUSAT_XSALD = 'N'\r\n                                        AND TES.DREGI_DDOCU >= DATETIME('" + dataInizio.ToString("yyyy-MM-dd") + " 00:00:00')\r\n";
            string segnaposto = string.Empty;
            // The IN list is built on its own, then appended to the main query together with its
            // closing parenthesis.
            sqlStatement = "AND RIG.OARTI IN ( ";
            int indiceParametro = 0;
            // The placeholder names built here must match the ones bound in the loop further down,
            // index by index.
            foreach (string codiceInternoArticolo in ListaCodiciInterniArticolo)
            {
                segnaposto = "@oarti" + indiceParametro;
                if (indiceParametro > 0)
                    segnaposto = "," + segnaposto;
                ++indiceParametro;
                SupportDAL.AccodaSQLStatement(ref sqlStatement, segnaposto);
            }
            SupportDAL.AccodaSQLStatement(ref strSQL, string.Format("{0}\r\n) ", sqlStatement));
            using (SqliteCommand sqLiteCommand = SQLiteUtility.SQLiteCommand(strSQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(sqLiteCommand, "csoci", (object)Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(sqLiteCommand, "canag_sclie", (object)CodiceInternoCliente);
                // Binding walks the list by index, in the same order as the placeholder loop, so
                // oarti0 is the first code. Null codes are bound as empty strings.
                for (int indice = 0; indice < ListaCodiciInterniArticolo.Count; indice++)
                    SupportDAL.AddParameter(sqLiteCommand, "oarti" + indice, (object)(ListaCodiciInterniArticolo[indice] ?? string.Empty));
                SqliteDataReader dataReader = SupportDAL.GetDataReader(sqLiteCommand);
                int ordinal = dataReader.GetOrdinal("OARTI");
                while (dataReader.Read())
                {
                    articoliInDDT.Add(SQLUtility.GetString(dataReader[ordinal]));
                }
                // The complement keeps the input order and any duplicates, and compares with
                // string equality, which is case-sensitive. Example: for input A, B, C with only B
                // found, the result is A, C.
                return ListaCodiciInterniArticolo.Where<string>(x => !articoliInDDT.Any<string>(y => x == y)).ToList<string>();
            }
        }

        /// <summary>
        /// Sets DAGGI on the A_MYTESDOC rows that match the company, IdElaborazione and
        /// ProgressivoElaborazione. The affected-row count is discarded, so a key with no rows
        /// changes nothing and raises no error.
        /// </summary>
        public void UpdateDataOraUltimoAggiornamento(int IdElaborazione, int ProgressivoElaborazione)
        {
            // The timestamp comes from SQLite's DATETIME('NOW', 'LOCALTIME') at execution time,
            // not from the .NET clock.
            using (SqliteCommand sqLiteCommand = SQLiteUtility.SQLiteCommand(" UPDATE A_MYTESDOC SET                                                  \r\n                                                   DAGGI = DATETIME('NOW', 'LOCALTIME')\r\n                                              WHERE CSOCI = @csoci\r\n                                                AND OELEN = @oelen\r\n                                                AND NPROG_IELEN = @nprog_ielen", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(sqLiteCommand, "csoci", (object)Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(sqLiteCommand, "oelen", (object)IdElaborazione);
                SupportDAL.AddParameter(sqLiteCommand, "nprog_ielen", (object)ProgressivoElaborazione);
                sqLiteCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns each distinct OARTI on the A_MYRIGDOC rows of one IdElaborazione and
        /// ProgressivoElaborazione pair, for the current company, in the order SQLite yields them.
        /// </summary>
        public List<string> GetListaRiferimentiArticoliCarrello(
          int IdElaborazione,
          int ProgressivoElaborazione)
        {
            List<string> riferimentiArticoli = new List<string>();
            using (SqliteCommand sqLiteCommand = SQLiteUtility.SQLiteCommand("   SELECT DISTINCT\r\n                                            RIG.OARTI AS OARTI\r\n                                        FROM\r\n                                            A_MYRIGDOC RIG\r\n                                        WHERE\r\n                                            RIG.CSOCI = @csoci\r\n                                        AND RIG.OELEN = @oelen\r\n                                        AND RIG.NPROG_IELEN = @nprog_ielen", SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(sqLiteCommand, "csoci", (object)Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(sqLiteCommand, "oelen", (object)IdElaborazione);
                SupportDAL.AddParameter(sqLiteCommand, "nprog_ielen", (object)ProgressivoElaborazione);
                SqliteDataReader dataReader = SupportDAL.GetDataReader(sqLiteCommand);
                while (dataReader.Read())
                {
                    // Column 0 is the only selected column, OARTI.
                    riferimentiArticoli.Add(SQLUtility.GetString(dataReader[0]));
                }
                return riferimentiArticoli;
            }
        }
    }
}

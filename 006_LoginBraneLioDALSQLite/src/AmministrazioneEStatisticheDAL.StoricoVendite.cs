/*
 * Reads sales history and company data from a local SQLite database for the administration and
 * statistics layer, and turns result rows into entity objects. GetStoricoVendite builds one SQL
 * string by adding optional WHERE filters to a fixed SELECT before adding the GROUP BY and ORDER
 * BY tail, then binds parameters and maps each grouped row. GetSocieta reads the first row of the
 * company table for a given code into a Societa. GetStatisticaVendita delegates SQL building and
 * row mapping to helpers of the same partial class, binding only the company code itself. All
 * three open their command on the connection returned by SQLiteSingleConnection for
 * Ambiente.SQLiteConnectionString.
 */
using System;
using System.Collections.Generic;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.SQLite.Utility;
using Login.SQL.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {
        /// <summary>
        /// Ritorna una List di oggetti RigaVendutoXStatistica
        /// </summary>
        /// <returns>List RigaVendutoXStatistica</returns>
        public List<RigaVendutoXStatistica> GetStoricoVendite(string CodiceInternoCliente, string CodiceInternoArticolo, DateTime DataDocumentoIniziale, DateTime DataDocumentoFinale, string CodiceIndirizzo, string CodiceColore, string CodiceTaglia)
        {
            // The list starts empty and is returned as is when no row matches, so callers get an
            // empty list rather than null.
            List<RigaVendutoXStatistica> ListaRigaVendutoXStatistica = new List<RigaVendutoXStatistica>();
            // Holds the fragment built for the colour and size filters; both blocks overwrite it,
            // which is fine because each value is appended right after it is built.
            string StatementAggiuntivo = string.Empty;

            // Inizializzazione dello statement SQL
            #region SQLStatement
            string SQLStatement = @"   SELECT
                                            TES.DREGI_DDOCU               AS DREGI_DDOCU
                                           ,TES.CCAUS_SDOCU               AS CCAUS_SDOCU
                                           ,TES.YCALE                     AS YCALE
                                           ,TES.NPROT_DDOCU               AS NPROT_DDOCU
                                           ,RIG.CUNMI_DDOCU               AS CUNMI_DDOCU
                                           ,IFNULL(RIG.APREZ,0)           AS APREZ
                                           ,IFNULL(RIG.APREZ_IVALU,0)     AS APREZ_IVALU
                                           ,IFNULL(RIG.APREZ_IEURO,0)     AS APREZ_IEURO
                                           ,IFNULL(RIG.PSCON_ORICA_1,0)   AS PSCON_ORICA_1
                                           ,IFNULL(RIG.PSCON_ORICA_2,0)   AS PSCON_ORICA_2
                                           ,IFNULL(RIG.PSCON_ORICA_3,0)   AS PSCON_ORICA_3
                                           ,IFNULL(RIG.PSCON_ORICA_4,0)   AS PSCON_ORICA_4
                                           ,IFNULL(RIG.PSCON_ORICA_5,0)   AS PSCON_ORICA_5
                                           ,IFNULL(RIG.PSCON_ORICA_6,0)   AS PSCON_ORICA_6
                                           ,RIG.CVALU                     AS CVALU
                                           ,VAL.TVALU                     AS TVALU
                                           ,IFNULL(VAL.NDECI,0)           AS NDECI
                                           ,IFNULL(VAL.NDECI_XCOST,0)     AS NDECI_XCOST
                                           ,RIG.CTIPO_DLIST               AS CTIPO_DLIST
                                           ,RIG.CLIST                     AS CLIST
                                           ,TES.CINDI_DCLIE               AS CINDI_DCLIE
                                           ,SUM(IFNULL(RIG.QMOMA,0))      AS QMOMA
                                           ,TES.KDOCU_SESTE               AS KDOCU_SESTE
                                           ,INC.BUSAT_XSDLG
                                           ,INC.TINDI
                                           ,INC.RINDI
                                           ,INC.CCAPP
                                           ,INC.RCITT
                                           ,INC.RCOMU
                                           ,INC.CPROV
                                           ,INC.CREGI
                                           ,INC.CNAZI
                                           ,INC.CNTEL
                                        FROM
                                            MYBOCLRI RIG
                                           ,MYBOCLTE TES
                                                LEFT OUTER JOIN MYINDCLI INC ON 
                                                    (INC.CSOCI=TES.CSOCI
                                                     AND INC.CANAG_SCLIE=TES.CANAG_SCLIE
                                                     AND INC.CINDI_DCLIE=TES.CINDI_DCLIE
                                                     AND INC.BDELE_SCLIE='S'
                                                     AND INC.BDELE_SINDI='S')
                                           ,MYVALUTE VAL
                                        WHERE
                                            RIG.CSOCI = @csoci
                                        AND RIG.OARTI = @oarti
                                        AND TES.CSOCI = @csoci
                                        AND RIG.CSOCI = TES.CSOCI
                                        AND RIG.CCAUS_SDOCU = TES.CCAUS_SDOCU
                                        AND RIG.YCALE = TES.YCALE
                                        AND RIG.NPROT_DDOCU = TES.NPROT_DDOCU
                                        AND TES.DREGI_DDOCU BETWEEN @dregi_ddocu_i
                                                            AND     @dregi_ddocu_f
                                        AND VAL.CSOCI = RIG.CSOCI
                                        AND VAL.CVALU = RIG.CVALU
                                        AND VAL.BDELE = 'S' ";
            #endregion

            #region CodiceInternoCliente
            // Appico il filtro per CodiceInternoCliente
            if (!string.IsNullOrEmpty(CodiceInternoCliente))
            {
                // Narrows the documents to one customer through the header table; @canag_sclie is
                // bound further down together with the fixed parameters.
                string theStatementToAdd = "AND TES.CANAG_SCLIE = @canag_sclie";
                // Every optional filter must be appended here, before StatementChiusura, because
                // AND conditions are only valid ahead of GROUP BY in the final string.
                SupportDAL.AccodaSQLStatement(ref SQLStatement, theStatementToAdd);
            }
            #endregion
            #region CodiceIndirizzo
            // Appico il filtro per CodiceIndirizzo
            if (!string.IsNullOrEmpty(CodiceIndirizzo))
            {
                // Narrows the documents to one customer address code stored on the header.
                string theStatementToAdd = "AND TES.CINDI_DCLIE = @cindi_dclie";
                SupportDAL.AccodaSQLStatement(ref SQLStatement, theStatementToAdd);
            }
            #endregion
            #region CodiceColore
            // An empty or null colour code means no colour filter at all, not a match on empty
            // colour.
            if (!string.IsNullOrEmpty(CodiceColore))
            {
                // Describes an exact-match condition on column CCOLO of alias RIG, so the alias
                // must stay RIG in the main SELECT for the fragment to resolve.
                DALParametro theCodiceColoreParameter = new DALParametro("CCOLO", CodiceColore, TipoRicercaStringa.EsattamenteUguale, "RIG");
                // The text of the condition comes from SupportDAL.GetSQLStatement, so how the
                // colour value reaches the SQL is decided there and not by the AddParameter calls
                // below.
                StatementAggiuntivo = SupportDAL.GetSQLStatement(Ambiente, theCodiceColoreParameter, false);
                SupportDAL.AccodaSQLStatement(ref SQLStatement, StatementAggiuntivo);
            }
            #endregion
            #region CodiceTaglia
            // As with colour, an empty size code skips the filter entirely.
            if (!string.IsNullOrEmpty(CodiceTaglia))
            {
                // Exact-match condition on RIG.CTAGL, built the same way as the colour filter.
                DALParametro theCodiceGruppoParameter = new DALParametro("CTAGL", CodiceTaglia, TipoRicercaStringa.EsattamenteUguale, "RIG");
                StatementAggiuntivo = SupportDAL.GetSQLStatement(Ambiente, theCodiceGruppoParameter, false);
                SupportDAL.AccodaSQLStatement(ref SQLStatement, StatementAggiuntivo);
            }
            #endregion

            #region Chiusura Statement SQL
            // Each non-aggregated expression of the SELECT that affects the totals is repeated
            // here with the same IFNULL wrapping, so lines of one document that share unit, price,
            // discounts, currency and address collapse into one row; for example two lines of the
            // same document at price 10 with quantities 3 and 2 come back as one row with QMOMA 5.
            // Rows come back newest registration date first, then by causale, year and number.
            string StatementChiusura = @"    GROUP BY
                                            TES.DREGI_DDOCU
                                           ,TES.CCAUS_SDOCU
                                           ,TES.YCALE      
                                           ,TES.NPROT_DDOCU
                                           ,RIG.CUNMI_DDOCU
                                           ,IFNULL(RIG.APREZ,0)
                                           ,IFNULL(RIG.APREZ_IVALU,0)
                                           ,IFNULL(RIG.APREZ_IEURO,0)
                                           ,IFNULL(RIG.PSCON_ORICA_1,0)
                                           ,IFNULL(RIG.PSCON_ORICA_2,0)
                                           ,IFNULL(RIG.PSCON_ORICA_3,0)
                                           ,IFNULL(RIG.PSCON_ORICA_4,0)
                                           ,IFNULL(RIG.PSCON_ORICA_5,0)
                                           ,IFNULL(RIG.PSCON_ORICA_6,0)
                                           ,RIG.CVALU                  
                                           ,VAL.TVALU                  
                                           ,IFNULL(VAL.NDECI,0)        
                                           ,IFNULL(VAL.NDECI_XCOST,0) 
                                           ,TES.CINDI_DCLIE
                                           ,INC.BUSAT_XSDLG
                                           ,INC.TINDI
                                           ,INC.RINDI
                                           ,INC.CCAPP
                                           ,INC.RCITT
                                           ,INC.RCOMU
                                           ,INC.CPROV
                                           ,INC.CREGI
                                           ,INC.CNAZI
                                           ,INC.CNTEL
                                      ORDER BY
                                            TES.DREGI_DDOCU DESC
                                           ,TES.CCAUS_SDOCU
                                           ,TES.YCALE      
                                           ,TES.NPROT_DDOCU ";
            // Appended last so the grouping and ordering follow every filter added above.
            SupportDAL.AccodaSQLStatement(ref SQLStatement, StatementChiusura);
            #endregion

            // The command is disposed at the end of the using block; the connection comes from
            // SQLiteSingleConnection and is not disposed here.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The same company code is compared with both RIG.CSOCI and TES.CSOCI, and the
                // join to MYVALUTE reuses RIG.CSOCI, so all three tables are read for the current
                // user's company only.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // The article filter is always applied; the SQL has no branch that drops it.
                SupportDAL.AddParameter(cmd, "oarti", CodiceInternoArticolo);
                // BETWEEN includes both ends, so documents registered exactly on the start or end
                // date are returned.
                SupportDAL.AddParameter(cmd, "dregi_ddocu_i", DataDocumentoIniziale);
                SupportDAL.AddParameter(cmd, "dregi_ddocu_f", DataDocumentoFinale);
                // These two are bound whether or not their filter was appended; the statement only
                // references them when CodiceInternoCliente or CodiceIndirizzo was non-empty.
                SupportDAL.AddParameter(cmd, "canag_sclie", CodiceInternoCliente);
                SupportDAL.AddParameter(cmd, "cindi_dclie", CodiceIndirizzo);
                // Parameters must all be added before this call, since the reader executes the
                // finished command.
                SqliteDataReader theDataReader = SupportDAL.GetDataReader(cmd);
                // One RigaVendutoXStatistica is built per grouped row, in the ORDER BY sequence,
                // so the list keeps newest documents first.
                while (theDataReader.Read())
                {
                    // Body
                    RigaVendutoXStatistica theRigaVendutoXStatistica = new RigaVendutoXStatistica();
                    // Causale, year and number together identify the document, matching the three
                    // columns used to join lines to their header.
                    theRigaVendutoXStatistica.PkDocDefinitivo.CausaleDocumento = Convert.ToString(theDataReader["CCAUS_SDOCU"]);
                    // A NULL year converts to an empty string through ToString, so it becomes 0
                    // instead of making Convert.ToInt32 fail; the same holds for the document
                    // number below.
                    theRigaVendutoXStatistica.PkDocDefinitivo.AnnoDocumento = string.IsNullOrEmpty(theDataReader["YCALE"].ToString()) ? 0 : Convert.ToInt32(theDataReader["YCALE"]);
                    theRigaVendutoXStatistica.PkDocDefinitivo.NumeroDocumento = string.IsNullOrEmpty(theDataReader["NPROT_DDOCU"].ToString()) ? 0 : Convert.ToInt32(theDataReader["NPROT_DDOCU"]);
                    // Header column read from the grouped row; Convert.ToString turns a NULL into
                    // an empty string.
                    theRigaVendutoXStatistica.DocumentoEsterno = Convert.ToString(theDataReader["KDOCU_SESTE"]);
                    theRigaVendutoXStatistica.DataRegistrazione = Convert.ToDateTime(theDataReader["DREGI_DDOCU"]);
                    // QMOMA is a SUM over IFNULL values within a group that has at least one row,
                    // so it is never NULL here and can go straight to Convert.ToDecimal.
                    theRigaVendutoXStatistica.Quantita = Convert.ToDecimal(theDataReader["QMOMA"]);
                    theRigaVendutoXStatistica.UM = Convert.ToString(theDataReader["CUNMI_DDOCU"]);
                    // Price list type and code are read from the same row as the prices.
                    theRigaVendutoXStatistica.Prezzo.ListinoUtilizzato.Tipo = Convert.ToString(theDataReader["CTIPO_DLIST"]);
                    theRigaVendutoXStatistica.Prezzo.ListinoUtilizzato.Codice = Convert.ToString(theDataReader["CLIST"]);
                    theRigaVendutoXStatistica.Prezzo.ValutaListino.Codice = Convert.ToString(theDataReader["CVALU"]);
                    // The query already maps NULL discounts and prices to 0 with IFNULL, so these
                    // six discount fields and the three prices below always receive a number.
                    theRigaVendutoXStatistica.Prezzo.ScontiORicariche.ScontoORicarica1 = SQLUtility.GetDecimalWithNulleq0(theDataReader["PSCON_ORICA_1"]);
                    theRigaVendutoXStatistica.Prezzo.ScontiORicariche.ScontoORicarica2 = SQLUtility.GetDecimalWithNulleq0(theDataReader["PSCON_ORICA_2"]);
                    theRigaVendutoXStatistica.Prezzo.ScontiORicariche.ScontoORicarica3 = SQLUtility.GetDecimalWithNulleq0(theDataReader["PSCON_ORICA_3"]);
                    theRigaVendutoXStatistica.Prezzo.ScontiORicariche.ScontoORicarica4 = SQLUtility.GetDecimalWithNulleq0(theDataReader["PSCON_ORICA_4"]);
                    theRigaVendutoXStatistica.Prezzo.ScontiORicariche.ScontoORicarica5 = SQLUtility.GetDecimalWithNulleq0(theDataReader["PSCON_ORICA_5"]);
                    theRigaVendutoXStatistica.Prezzo.ScontiORicariche.ScontoORicarica6 = SQLUtility.GetDecimalWithNulleq0(theDataReader["PSCON_ORICA_6"]);
                    theRigaVendutoXStatistica.Prezzo.Prezzo = SQLUtility.GetDecimalWithNulleq0(theDataReader["APREZ"]);
                    theRigaVendutoXStatistica.Prezzo.PrezzoInValuta = SQLUtility.GetDecimalWithNulleq0(theDataReader["APREZ_IVALU"]);
                    theRigaVendutoXStatistica.Prezzo.PrezzoInEuro = SQLUtility.GetDecimalWithNulleq0(theDataReader["APREZ_IEURO"]);
                    theRigaVendutoXStatistica.Prezzo.ValutaListino.Codice = Convert.ToString(theDataReader["CVALU"]);
                    theRigaVendutoXStatistica.Prezzo.ValutaListino.Descrizione = Convert.ToString(theDataReader["TVALU"]);
                    // Decimal counts for values and for prices come from the currency table; the
                    // SQL also turns NULL into 0 for both.
                    theRigaVendutoXStatistica.Prezzo.ValutaListino.NumeroDecimaliXValore = SQLUtility.GetIntWithNulleq0(theDataReader["NDECI"], false);
                    theRigaVendutoXStatistica.Prezzo.ValutaListino.NumeroDecimaliXPrezzo = SQLUtility.GetIntWithNulleq0(theDataReader["NDECI_XCOST"], false);
                    // The address code comes from the header, so it is filled even when the LEFT
                    // OUTER JOIN found no matching address row.
                    theRigaVendutoXStatistica.IndirizzoCliente.Codice = Convert.ToString(theDataReader["CINDI_DCLIE"]);
                    // Only the exact value S marks the registered office; a NULL from an unmatched
                    // address becomes an empty string and so false.
                    theRigaVendutoXStatistica.IndirizzoCliente.IsSedeLegale = Convert.ToString(theDataReader["BUSAT_XSDLG"]) == "S" ? true : false;
                    // When no address row matched, every INC column is NULL and Convert.ToString
                    // gives an empty string for this and the following address fields.
                    theRigaVendutoXStatistica.IndirizzoCliente.Descrizione = Convert.ToString(theDataReader["TINDI"]);
                    theRigaVendutoXStatistica.IndirizzoCliente.IndirizzoEsteso = Convert.ToString(theDataReader["RINDI"]);
                    theRigaVendutoXStatistica.IndirizzoCliente.CAP = Convert.ToString(theDataReader["CCAPP"]);
                    theRigaVendutoXStatistica.IndirizzoCliente.Citta = Convert.ToString(theDataReader["RCITT"]);
                    theRigaVendutoXStatistica.IndirizzoCliente.Comune = Convert.ToString(theDataReader["RCOMU"]);
                    theRigaVendutoXStatistica.IndirizzoCliente.Provincia = Convert.ToString(theDataReader["CPROV"]);
                    theRigaVendutoXStatistica.IndirizzoCliente.Regione = Convert.ToString(theDataReader["CREGI"]);
                    theRigaVendutoXStatistica.IndirizzoCliente.Nazione = Convert.ToString(theDataReader["CNAZI"]);
                    theRigaVendutoXStatistica.IndirizzoCliente.NrTelefono = Convert.ToString(theDataReader["CNTEL"]);
                    // Rows are added one by one as read, with no de-duplication beyond what GROUP
                    // BY already did.
                    ListaRigaVendutoXStatistica.Add(theRigaVendutoXStatistica);
                }
            }
            return ListaRigaVendutoXStatistica;
        }

        /// <summary>
        /// Ritorna l'oggetto Societa sulla base dell codice passato come parametro
        /// </summary>
        public Societa GetSocieta(string CodiceSocietario)
        {
            // A new empty Societa is returned unchanged when no row matches the code, so callers
            // get an object with default fields, never null.
            Societa TheSocieta = new Societa();

            #region SQLStatement
            // Strutturo la stringa     
            string SQLStatement = @"SELECT
                                        SOC.*
                                    FROM
                                        MYSOCIET SOC
                                    WHERE
                                        SOC.CSOCI = @csoci
                                    ORDER BY
                                        SOC.CSOCI ";
            #endregion
            // The command is disposed after the block; the connection is the shared one from
            // SQLiteSingleConnection.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // The passed code is bound as given, not the current user's company, so any
                // company can be read.
                SupportDAL.AddParameter(cmd, "csoci", CodiceSocietario);
                // The using statement covers the whole if block, so the reader is disposed after
                // the fields are copied.
                using (SqliteDataReader theDataReader = SupportDAL.GetDataReader(cmd))
                if (theDataReader.HasRows)
                {
                    // Only the first row is read; with CSOCI as filter any further rows would be
                    // ignored.
                    theDataReader.Read();
                    // SELECT SOC.* returns every column, so each field here is picked by column
                    // name rather than by position.
                    TheSocieta.Codice = Convert.ToString(theDataReader["CSOCI"]);
                    TheSocieta.RagioneSociale = Convert.ToString(theDataReader["TRASO_DSOCI"]);
                    TheSocieta.DescrizioneIndirizzo = Convert.ToString(theDataReader["TINDI_DSOCI"]);
                    TheSocieta.CAP = Convert.ToString(theDataReader["CCAPP_DSOCI"]);
                    TheSocieta.Comune = Convert.ToString(theDataReader["RCOMU"]);
                    TheSocieta.Provincia = Convert.ToString(theDataReader["CPROV"]);
                    TheSocieta.Citta = Convert.ToString(theDataReader["RCITT"]);
                    TheSocieta.Regione = Convert.ToString(theDataReader["CREGI"]);
                    TheSocieta.Nazione = Convert.ToString(theDataReader["CNAZI"]);
                    TheSocieta.PartitaIVA = Convert.ToString(theDataReader["CPIVA"]);
                    TheSocieta.CodiceFiscale = Convert.ToString(theDataReader["CFISC_DSOCI"]);
                    TheSocieta.NrFax = Convert.ToString(theDataReader["CNTEL_SFAXX"]);
                    TheSocieta.NrTelAggiuntivo = Convert.ToString(theDataReader["CNTEL_SAGG1"]);
                    TheSocieta.NrTelefono = Convert.ToString(theDataReader["CNTEL"]);
                    TheSocieta.NrTelex = Convert.ToString(theDataReader["CNTEL_STELX"]);
                    TheSocieta.CodiceValuta = Convert.ToString(theDataReader["CVALU"]);
                    TheSocieta.CodiceLinguaDefault = Convert.ToString(theDataReader["CLING_DDEFA"]);
                    // The default warehouse is split into type and code, kept in the nested
                    // MAgazzinoDefault object.
                    TheSocieta.MAgazzinoDefault.TipoMagazzino = Convert.ToString(theDataReader["CTIPO_DMAGA_D"]);
                    TheSocieta.MAgazzinoDefault.CodiceMagazzino = Convert.ToString(theDataReader["CMAGA_DDEFA"]);
                    // A NULL balance id or prefix length becomes 0 rather than making
                    // Convert.ToInt32 fail.
                    TheSocieta.IdSaldoGiacenzaDefault = theDataReader["NSALD_DMAGA_D"] == DBNull.Value ? 0 : Convert.ToInt32(theDataReader["NSALD_DMAGA_D"]);
                    TheSocieta.NrCaratteriXPrecodice = theDataReader["NCHRT_XPCAR"] == DBNull.Value ? 0 : Convert.ToInt32(theDataReader["NCHRT_XPCAR"]);
                    // If reading either of these two columns throws, both fields are set to empty,
                    // so a URL read successfully is also cleared when the e-mail read fails.
                    try
                    {
                        TheSocieta.URLWeb = Convert.ToString(theDataReader["TINTE_SSITO"]);
                        TheSocieta.EMailAddress = Convert.ToString(theDataReader["TINTE_SEMAI"]);
                    }
                    catch { TheSocieta.URLWeb = string.Empty; TheSocieta.EMailAddress = string.Empty; }
                }
            }
            // Returns the filled object, or the default one built at the start when there were no
            // rows.
            return TheSocieta;
        }

        /// <summary>
        /// Ritorna la la Statistica di vendita
        /// </summary>
        /// <returns>List di Oggetti StatisticaVenduto</returns>
        public List<StatisticaVenduto> GetStatisticaVendita(ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa CodiceIndirizzoCliente, ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente,
            ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloFornitore, ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione, ParametroRicercaStringa codiceStatoArticolo,
            ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoTipologiaArticolo, ParametroRicercaStringa codiceTipoArticolo, ParametroRicercaStringa CodiceEsteso, ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca,
            int TipoEstrazione, List<Login.BraneLio.Entity.Agente> AgentiCoinvolti, ParametroRicercaStringa CodicePuntoVendita, bool IsRecuperaCostoEMargine, int MeseFinale, bool IsMeseFinaleAnniPrecedentiAlMontante, List<string> ListaCodiciInterniArticolo,
            string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string DaCodiceArticolo, string ACodiceArticolo, string DaCodiceInternoArticolo, string ACodiceInternoArticolo,
            bool IsSoloArticoliPotenzialmenteInPromozione, string CodiceInternoClienteXPromozione, string CodiceIndirizzoClienteXPromozione, bool IsGetInfoXUMAlternativa = false)
        {
            // The list is replaced by the helper's result below, so this initial instance is only
            // the value kept if the helper were skipped.
            List<StatisticaVenduto> ListaStatisticheVendite = new List<StatisticaVenduto>();
            // The flag lives on Ambiente and is cleared here before the query is built, so every
            // run of this method starts with it false.
            Ambiente.isForzaInterruzioneDAL = false;
            // The SQL text is produced by a helper that receives the filter parameters; MeseFinale
            // is not passed here and only affects the row mapping below.
            string SQLString = GetSQLStringPerStatisticaVendita(codiceInternoCliente, CodiceIndirizzoCliente, codiceArticoloCliente, descrizioneArticoloCliente,
            codice, codiceArticoloFornitore, barcode, codiceInterno, descrizione, codiceStatoArticolo, codiceCategoriaGestione, codiceTipoTipologiaArticolo, codiceTipoArticolo,
            CodiceEsteso, codiceGruppo, codiceMarca, TipoEstrazione, AgentiCoinvolti, CodicePuntoVendita, IsRecuperaCostoEMargine, IsMeseFinaleAnniPrecedentiAlMontante,
            ListaCodiciInterniArticolo, IsGetInfoXUMAlternativa, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita);
            // The command is disposed after the block; the connection is the shared one for
            // Ambiente.SQLiteConnectionString.
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQLString, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Only @csoci is bound, so any other filter value reaches the query through the
                // string built by GetSQLStringPerStatisticaVendita.
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                // This method uses GetSQLiteDataReader, whereas the other two methods here use
                // GetDataReader.
                SqliteDataReader theDataReader = SupportDAL.GetSQLiteDataReader(cmd);
                // The mapping helper receives the same extraction type, cost flag, month-end flag
                // and alternative-unit flag used to build the SQL, so the columns it reads match
                // the ones selected.
                ListaStatisticheVendite = GetStatisticaVendutoFromDataReader(theDataReader, TipoEstrazione, IsRecuperaCostoEMargine, MeseFinale, IsMeseFinaleAnniPrecedentiAlMontante, IsGetInfoXUMAlternativa);
            }
            // Returns the helper's list as is, with no further sorting or filtering here.
            return ListaStatisticheVendite;
        }
    }
}

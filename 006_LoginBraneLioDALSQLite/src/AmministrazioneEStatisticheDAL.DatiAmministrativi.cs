/*
 * Reads per-client administrative data and receipt totals for the current company from a local
 * SQLite database, and returns them as entity lists. The first method starts from a fixed base
 * SELECT and adds optional filter fragments, putting each fragment's value in a shared parameter
 * dictionary. It then folds the ordered rows into one object per client, with a detail entry for
 * each address-and-agent row. The second method fills placeholder table and column names in an
 * inner query by string replacement, wraps it in an outer aggregation, and maps each resulting row
 * to a receipt total. Both bind the company code of the current user and an optional client code,
 * and read through SupportDAL on the single shared connection.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Linq;
using Login.SQL.Utility;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {
        /// <summary>
        /// Returns one DatiAmministrativiCliente per client, each holding a detail list with one
        /// entry per point of sale, address and agent combination. A null or empty string filter
        /// adds no condition, and neither does a null or empty agent list. The four boolean flags
        /// narrow the result using the client's administrative data. Users of type Agente, CapoArea
        /// or Supervisore are also limited to clients reachable through agents linked to them.
        /// </summary>
        public List<DatiAmministrativiCliente> GetDatiAmministrativiCliente(string codiceInternoCliente, string codiceIndirizzoCliente, string codicePuntoVendita, List<Agente> agentiCoinvolti,bool isSoloConEsposizione,bool isSoloConScadutoODaScadere, bool isSoloClientiBloccati, bool isSoloClientiFuoriFido, string codiceNazione,string codiceRegione,string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita)
        {
            // Entries are added on the first row read for each client, so the list follows the
            // ascending client-code order of the query.
            List<DatiAmministrativiCliente> ListaDatiAmministrativiCliente = new List<DatiAmministrativiCliente>();

            // Scratch buffer used three times in turn: first for the agent IN list, then for the
            // statistical-category subquery, then for the GROUP BY/ORDER BY tail.
            string SQLStatementAgenti = String.Empty;

            // Base query. CLI is the client, and INC is the address whose agent and point of sale
            // define each output row. INS is a second join on the addresses that only admits
            // clients with at least one address where BUSAT_XSDLG, BDELE_SCLIE and BDELE_SINDI are
            // all 'S'. DAM and STA are left-joined, so a client without administrative data or
            // statistics still appears and its sums fall back to 0 through IFNULL. The client code
            // is compared only when @canag_sclie is not NULL, so a NULL value returns every client
            // of the company.
            String SQLStatement = @"SELECT
                                       CLI.CANAG_SCLIE
                                      ,CLI.NCOCG
                                      ,CLI.TRASO
                                      ,CLI.BPEFI_OPEGI
                                      ,CLI.RNOME
                                      ,CLI.RCOGN
                                      ,DAM.BBLOC
                                      ,DAM.AESPO_STOTA
                                      ,DAM.ASCAD_STOTA
                                      ,DAM.ADASC_STOTA
                                      ,DAM.AFIDO_STOTA
                                      ,AGE.CAGEN
                                      ,AGE.CANAG_SAGEN
                                      ,INC.CPVEN
                                      ,INC.CINDI_DCLIE
                                      ,ROUND(SUM(IFNULL(STA.AVALU_TA,0)),2) AS AVALU_TA
                                      ,ROUND(SUM(IFNULL(STA.AVALU_TB,0)),2) AS AVALU_TB
                                      ,ROUND(SUM(IFNULL(STA.AVALU_TC,0)),2) AS AVALU_TC
                                      ,ROUND(SUM(IFNULL(STA.AVALU_MB,0)),2) AS AVALU_MB
                                      ,ROUND(SUM(IFNULL(STA.AVALU_MC,0)),2) AS AVALU_MC
                                      ,ROUND(SUM(IFNULL(STA.ACOST_TA,0)),2) AS ACOST_TA
                                      ,ROUND(SUM(IFNULL(STA.ACOST_TB,0)),2) AS ACOST_TB
                                      ,ROUND(SUM(IFNULL(STA.ACOST_TC,0)),2) AS ACOST_TC
                                      ,ROUND(SUM(IFNULL(STA.ACOST_MB,0)),2) AS ACOST_MB
                                      ,ROUND(SUM(IFNULL(STA.ACOST_MC,0)),2) AS ACOST_MC
                                      ,ROUND(SUM(IFNULL(STA.AVALU_TB_M,0)),2) AS AVALU_TB_M
                                      ,ROUND(SUM(IFNULL(STA.AVALU_TC_M,0)),2) AS AVALU_TC_M
                                   FROM
                                       MYINDCLI INS
                                      ,MYAGENTI AGE
                                      ,MYCLIENT CLI
                                      ,MYINDCLI INC
                                           LEFT OUTER JOIN MYDAMCLI DAM ON (
                                                                            DAM.CSOCI = CLI.CSOCI
                                                                            AND DAM.CANAG_SCLIE = CLI.CANAG_SCLIE
                                           )
                                           LEFT OUTER JOIN MYSTVCLIT STA ON (
                                                                             STA.CSOCI = CLI.CSOCI
                                                                             AND STA.CANAG_SCLIE = CLI.CANAG_SCLIE
                                                                             AND STA.CINDI_DCLIE = INC.CINDI_DCLIE
                                           )
                                   WHERE
                                       CLI.CSOCI = @csoci
                                   AND (@canag_sclie IS NULL OR CLI.CANAG_SCLIE = @canag_sclie )
                                   AND CLI.BDELE_SANAG = 'S'
                                   AND CLI.BDELE_SCLIE = 'S'
                                   AND INS.CSOCI = CLI.CSOCI
                                   AND INS.CANAG_SCLIE = CLI.CANAG_SCLIE
                                   AND INS.BUSAT_XSDLG = 'S'
                                   AND INS.BDELE_SCLIE = 'S'
                                   AND INS.BDELE_SINDI = 'S'           
                                   AND INC.CSOCI = CLI.CSOCI
                                   AND INC.CANAG_SCLIE = CLI.CANAG_SCLIE
                                   AND INC.BDELE_SCLIE = 'S'
                                   AND INC.BDELE_SINDI = 'S'           
                                   AND AGE.CSOCI = INC.CSOCI
                                   AND AGE.CANAG_SAGEN = INC.CANAG_SAGEN ";

            // Optional parameters collected next to their SQL fragments and bound after @csoci and
            // @canag_sclie. Each key is added at most once and the agent keys carry a counter, so
            // Add never meets a duplicate key here.
            var parametri = new Dictionary<string, string>();

            #region "Filtri sql specifici"

            //Agente,  
            if (agentiCoinvolti != null && agentiCoinvolti.Any())
            {
                // Builds one named parameter per agent instead of putting the codes in the SQL
                // text.
                SQLStatementAgenti = "AND INC.CANAG_SAGEN IN (";

                // Counter numbers the placeholders and decides the separator. With two agents the
                // fragment becomes "AND INC.CANAG_SAGEN IN (@canag_sagen0,@canag_sagen1)", and
                // only the first placeholder has no leading comma.
                int counter = 0;
                foreach (var agente in agentiCoinvolti)
                {
                    var nomeParametro = "canag_sagen" + counter;
                    var agenteCorrente = "@" + nomeParametro;
                    if (counter > 0) agenteCorrente = ","+agenteCorrente;
                    counter++;
                    // The dictionary key has no @, because the prefix is added only in the SQL
                    // text. The value is bound later under this same name.
                    parametri.Add(nomeParametro, agente.CodiceInterno);

                    SupportDAL.AccodaSQLStatement(ref SQLStatementAgenti, agenteCorrente);
                   
                }
                // The closing parenthesis is added after the loop, and the whole IN list is then
                // appended to the main statement.
                SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLStatementAgenti+")");
            }

            //Codice indirizzo del cliente  
            if (!String.IsNullOrEmpty(codiceIndirizzoCliente))
            {
                // The address, point-of-sale and geographic filters all test INC. They select
                // which address rows come back, not whether the client as a whole qualifies.
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND INC.CINDI_DCLIE = @cindi_dclie");
                parametri.Add("cindi_dclie", codiceIndirizzoCliente);
            }


            //Punto vendita 
            if (!String.IsNullOrEmpty(codicePuntoVendita))
            {
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND INC.CPVEN = @cpven");
                parametri.Add("cpven", codicePuntoVendita);
            }

            //Nazione 
            if (!String.IsNullOrEmpty(codiceNazione))
            {
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND INC.CNAZI = @cnazi");
                parametri.Add("cnazi", codiceNazione);
            }

            //Regione 
            if (!String.IsNullOrEmpty(codiceRegione))
            {
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND INC.CREGI = @cregi");
                parametri.Add("cregi", codiceRegione);
            }

            //Provincia 
            if (!String.IsNullOrEmpty(codiceProvincia))
            {
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND INC.CPROV = @cprov");
                parametri.Add("cprov", codiceProvincia);
            }

            //Zona 
            if (!String.IsNullOrEmpty(codiceZona))
            {
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND INC.CZONA = @czona");
                parametri.Add("czona", codiceZona);
            }

            //Categorie attività 
            if (!String.IsNullOrEmpty(codiceCategoriaAttivita))
            {
                // The activity category takes precedence over the statistical category. When both
                // are given, only this condition is applied.
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND CLI.CCATE_SATTI = @ccate_satti");
                parametri.Add("ccate_satti", codiceCategoriaAttivita);
            }
            //Categorie statistica 
            else if (!String.IsNullOrEmpty(codiceCategoriaStatistica))
            {
                // A statistical category is mapped to its set of activity categories through
                // MYCATATT. The subquery reuses @csoci, which is always bound.
                SQLStatementAgenti = @"AND CLI.CCATE_SATTI IN (SELECT
                                                                CAI.CCATE_SATTI
                                                             FROM 
                                                                MYCATATT CAI
                                                             WHERE 
                                                                CAI.CSOCI=@csoci
                                                            AND CAI.CCATE_SSTAT=@ccate_sstat)";
                // The key ccate_sstat matches the placeholder in the fragment that is appended
                // just after.
                parametri.Add("ccate_sstat", codiceCategoriaStatistica);

                SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLStatementAgenti);
            }




            // Users of these three types see only clients that have at least one active address
            // whose agent is assigned to them in MYAGXUTE. Every other user type skips this
            // filter.
            if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente ||
                Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea || 
                Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore)
            {
                // Inside the subquery, INC names its own MYINDCLI scan and is correlated to the
                // outer client through CLI. The test therefore qualifies the client as a whole,
                // and all of a qualifying client's active addresses still come back from the outer
                // join.
                var whereExists = @"AND EXISTS (SELECT
                                                                    1
                                                             FROM
                                                                    MYINDCLI INC
                                                             WHERE
                                                                    INC.CSOCI = CLI.CSOCI
                                                                AND INC.CANAG_SCLIE = CLI.CANAG_SCLIE
                                                                AND INC.BDELE_SINDI = 'S'
                                                                AND INC.BDELE_SCLIE = 'S'
                                                                AND INC.CANAG_SAGEN IN (SELECT
                                                                                            AXU.CANAG_SAGEN
                                                                                        FROM
                                                                                            MYAGXUTE AXU
                                                                                        WHERE
                                                                                            AXU.CSOCI = INC.CSOCI
                                                                                        AND AXU.CANAG_SAGEN = INC.CANAG_SAGEN
                                                                                        AND AXU.CUSER = @cuser
                                                                                        )
                                                             )";
                // Binds the current user's internal code, not the company code.
                parametri.Add("cuser", Ambiente.UtenteCorrente.CodiceInterno);

                SupportDAL.AccodaSQLStatement(ref SQLStatement, whereExists);
            }

            #endregion

            #region filtri selezione di pagina

            ////solo bloccati
            if (isSoloClientiBloccati)
            {
                // DAM may be missing because of the left join. IFNULL then treats the client as
                // not blocked ('N'), so clients without administrative data are excluded.
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND IFNULL(DAM.BBLOC,'N') = 'S'");
            }
 
            ////solo clienti cn esposizione
            if (isSoloConEsposizione)
            {
                // Keeps clients whose total exposure is non-zero, including negative values. A
                // missing DAM row counts as 0 and is dropped.
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND IFNULL(DAM.AESPO_STOTA, 0) != 0");
            }

            ////solo clienti con scaduto o da scadere
            if (isSoloConScadutoODaScadere)
            {
                // A client qualifies when either its past-due total or its to-become-due total is
                // strictly positive.
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND (IFNULL(DAM.ASCAD_STOTA, 0) > 0 OR IFNULL(DAM.ADASC_STOTA, 0) > 0)");
            }

            //Solo clienti fuori fido
            if (isSoloClientiFuoriFido)
            {
                SupportDAL.AccodaSQLStatement(ref SQLStatement, "AND IFNULL(DAM.AESPO_STOTA, 0) > IFNULL(DAM.AFIDO_STOTA, 0) != 0");
            }

            #endregion


            // GROUP BY lists every non-aggregated column, so the STA sums are per client, point of
            // sale, address and agent. The reading loop below depends on ORDER BY putting the
            // client code first: a client's rows must be contiguous to merge into one object.
            SQLStatementAgenti = @"GROUP BY
                                        CLI.CANAG_SCLIE
                                       ,CLI.NCOCG
                                       ,CLI.TRASO
                                       ,CLI.BPEFI_OPEGI
                                       ,CLI.RNOME
                                       ,CLI.RCOGN
                                       ,DAM.BBLOC
                                       ,DAM.AESPO_STOTA
                                       ,DAM.ASCAD_STOTA
                                       ,DAM.ADASC_STOTA
                                       ,DAM.AFIDO_STOTA
                                       ,AGE.CAGEN
                                       ,AGE.CANAG_SAGEN	
                                       ,INC.CPVEN
                                       ,INC.CINDI_DCLIE
                                 ORDER BY
                                        CLI.CANAG_SCLIE
                                       ,INC.CPVEN
                                       ,INC.CINDI_DCLIE	
                                       ,AGE.CANAG_SAGEN	";

            SupportDAL.AccodaSQLStatement(ref SQLStatement, SQLStatementAgenti);

            #region "DataReader"

            // The command runs on the connection returned by SQLiteSingleConnection. The two base
            // parameters are bound before the dictionary ones.
            using (var cmd = SQLiteUtility.SQLiteCommand(SQLStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                //Aggiungo i parametri di input
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Always bound, even when null, because the base query refers to @canag_sclie in
                // every case.
                SupportDAL.AddParameter(cmd, "canag_sclie", codiceInternoCliente);
                foreach (var parametro in parametri)
                {
                    SupportDAL.AddParameter(cmd, parametro.Key, parametro.Value);
                }

                //Eseguo la query
                var d = SupportDAL.GetSQLiteDataReader(cmd);

                // Ordinali
                int oCANAG_SCLIE = d.GetOrdinal("CANAG_SCLIE");
                // Ordinals are looked up once by column alias, and the loop then reads by index.
                // Renaming an alias in the SQL means changing the matching name here.
                int oNCOCG = d.GetOrdinal("NCOCG");
                int oTRASO = d.GetOrdinal("TRASO");
                int oBPEFI_OPEGI = d.GetOrdinal("BPEFI_OPEGI");
                int oRNOME = d.GetOrdinal("RNOME");
                int oRCOGN = d.GetOrdinal("RCOGN");
                int oCAGEN = d.GetOrdinal("CAGEN");
                int oCANAG_SAGEN = d.GetOrdinal("CANAG_SAGEN");
                int oBBLOC = d.GetOrdinal("BBLOC");
                int oAESPO_STOTA = d.GetOrdinal("AESPO_STOTA");
                int oASCAD_STOTA = d.GetOrdinal("ASCAD_STOTA");
                int oADASC_STOTA = d.GetOrdinal("ADASC_STOTA");
                int oAFIDO_STOTA = d.GetOrdinal("AFIDO_STOTA");
                int oAVALU_TA = d.GetOrdinal("AVALU_TA");
                int oAVALU_TB = d.GetOrdinal("AVALU_TB");
                int oAVALU_TC = d.GetOrdinal("AVALU_TC");
                int oAVALU_MB = d.GetOrdinal("AVALU_MB");
                int oAVALU_MC = d.GetOrdinal("AVALU_MC");
                int oACOST_TA = d.GetOrdinal("ACOST_TA");
                int oACOST_TB = d.GetOrdinal("ACOST_TB");
                int oACOST_TC = d.GetOrdinal("ACOST_TC");
                int oACOST_MB = d.GetOrdinal("ACOST_MB");
                int oACOST_MC = d.GetOrdinal("ACOST_MC");
                int oAVALU_TB_M = d.GetOrdinal("AVALU_TB_M");
                int oAVALU_TC_M = d.GetOrdinal("AVALU_TC_M");
                int oCPVEN = d.GetOrdinal("CPVEN");
                int oCINDI_DCLIE = d.GetOrdinal("CINDI_DCLIE");
                 
			    //Ciclo
                string codiceInternoClienteCorrente = null;
                // Holds the object being built across rows until the client code changes.
                DatiAmministrativiCliente datiAmministrativiClienteIesimo = null;

                // Each row is one client, point of sale, address and agent combination.
                while (d.Read())
                {
				    string codiceInternoClienteLetto = SQLUtility.GetString(d[oCANAG_SCLIE]);
				
				    // Compares this row's client code with the previous row's. Because rows are
				    // sorted by client, a change marks the first row of the next client. Unsorted
				    // rows would produce separate objects for the same client.
				    bool isNuovoCliente = codiceInternoClienteCorrente == null || codiceInternoClienteCorrente != codiceInternoClienteLetto;

                    if (isNuovoCliente)
                    {
                        codiceInternoClienteCorrente = codiceInternoClienteLetto;

                        // The detail list is created only for a new client, so later rows of that
                        // client append to the same list.
                        datiAmministrativiClienteIesimo = new DatiAmministrativiCliente();
                        datiAmministrativiClienteIesimo.ListaDettagliIndirizziAgente = new List<DettaglioDatiAmministrativiCliente>();

                        datiAmministrativiClienteIesimo.CodiceInternoCliente = codiceInternoClienteLetto;
                        // Client-level fields (identity, blocked flag, exposure, past due, to
                        // become due, credit limit) come only from the first row, since they are
                        // the same on every row of that client.
                        datiAmministrativiClienteIesimo.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(d[oBPEFI_OPEGI]);
                        datiAmministrativiClienteIesimo.CodiceCliente = SQLUtility.GetString(d[oNCOCG]);
                        datiAmministrativiClienteIesimo.RagioneSociale = SQLUtility.GetString(d[oTRASO]);
                        datiAmministrativiClienteIesimo.Nome = SQLUtility.GetString(d[oRNOME]);
                        datiAmministrativiClienteIesimo.Cognome = SQLUtility.GetString(d[oRCOGN]);
                        datiAmministrativiClienteIesimo.IsBloccato = SQLUtility.GetBoolean(d[oBBLOC]);

                        datiAmministrativiClienteIesimo.EsposizioneTotale = SQLUtility.GetDecimalWithNulleq0(d[oAESPO_STOTA]);
                        datiAmministrativiClienteIesimo.ScadutoTotale = SQLUtility.GetDecimalWithNulleq0(d[oASCAD_STOTA]);
                        datiAmministrativiClienteIesimo.DaScadereTotale = SQLUtility.GetDecimalWithNulleq0(d[oADASC_STOTA]);
                        datiAmministrativiClienteIesimo.FidoTotale = SQLUtility.GetDecimalWithNulleq0(d[oAFIDO_STOTA]);
                    }

                    // Row-level fields are overwritten on every row. After the loop, the object's
                    // top-level address, point of sale, agent, turnover and cost values are those
                    // of the client's last row. Each row's own values survive only in the detail
                    // list.
                    datiAmministrativiClienteIesimo.CodiceIndirizzoCliente = SQLUtility.GetString(d[oCINDI_DCLIE]);
                    datiAmministrativiClienteIesimo.CodicePuntoVendita = SQLUtility.GetString(d[oCPVEN]);
                    datiAmministrativiClienteIesimo.CodiceAgenteSedeLegale = SQLUtility.GetString(d[oCAGEN]);
                    datiAmministrativiClienteIesimo.CodiceInternoAgenteSedeLegale = SQLUtility.GetString(d[oCANAG_SAGEN]);
                    
                    // The SQL has already rounded each sum to two decimals. GetDecimalWithNulleq0
                    // turns a NULL into 0 before Math.Round is applied.
                    datiAmministrativiClienteIesimo.FatturatoTotaleAC = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oAVALU_TA]), 3);
                    datiAmministrativiClienteIesimo.FatturatoTotaleAP = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oAVALU_TB]), 3);
                    datiAmministrativiClienteIesimo.FatturatoTotaleA2P = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oAVALU_TC]), 3);
                    datiAmministrativiClienteIesimo.FatturatoMontanteAP = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oAVALU_MB]), 3);
                    datiAmministrativiClienteIesimo.FatturatoMontanteA2P = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oAVALU_MC]), 3);

                    datiAmministrativiClienteIesimo.CostoTotaleAC = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oACOST_TA]), 3);
                    datiAmministrativiClienteIesimo.CostoTotaleAP = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oACOST_TB]), 3);
                    datiAmministrativiClienteIesimo.CostoTotaleA2P = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oACOST_TC]), 3);
                    datiAmministrativiClienteIesimo.CostoMontanteAP = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oACOST_MB]), 3);
                    datiAmministrativiClienteIesimo.CostoMontanteA2P = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oACOST_MC]), 3);

                    //09/06/2014 Fatturato totale AP e A2P ad oggi
                    datiAmministrativiClienteIesimo.FatturatoTotaleAPAdOggi = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oAVALU_TB_M]), 3);
                    datiAmministrativiClienteIesimo.FatturatoTotaleA2PAdOggi = Math.Round(SQLUtility.GetDecimalWithNulleq0(d[oAVALU_TC_M]), 3);



                    // The detail is built from the object right after this row's values are
                    // assigned. It must come after the assignments above and before the next row
                    // overwrites them.
                    var dettaglioDatiAmministrativiClienteIesimo = new DettaglioDatiAmministrativiCliente(datiAmministrativiClienteIesimo);

                    //Righe settando i dati iesimi
                    datiAmministrativiClienteIesimo.ListaDettagliIndirizziAgente.Add(dettaglioDatiAmministrativiClienteIesimo);

                    // The object is added to the result only on the client's first row. Later rows
                    // of the same client extend its detail list through the same reference.
                    if (isNuovoCliente)
                    {
                        ListaDatiAmministrativiCliente.Add(datiAmministrativiClienteIesimo);
                    }
                }
            }

            #endregion

            // Empty when no row matches the filters.
            return ListaDatiAmministrativiCliente;
        }



        /// <summary>
        /// Returns receipt totals grouped by client, envelope number and sent flag, each with
        /// anomaly and error flags. A null code covers every client of the company.
        /// </summary>
        public List<TotaleIncasso> GetIncassiXDatiAmministrativiCliente(string codiceInternoCliente)
        {
            List<TotaleIncasso> listaTotaliIncassiBanche = new List<TotaleIncasso>();

            #region "SQLStatement"

            // Inner query with one row per receipt; the TABELLA_ and NOME_CAMPO_ names are
            // replaced below. BANOM_DALLE is 1 when the receipt type requires attachments and none
            // is linked. BANOM_DBUST is 1 when the stored envelope number is null or 0, and
            // BANOM_DTPIN is 1 when the type's BUSAT_XDEFA is 'S' or null. The positional GROUP BY
            // 1,2,3,4,10,11,12 covers client, receipt, envelope, BRICH_DALLE, BSPED, BERRO_DINOL
            // and TERRO_DINOL, so inserting a select column shifts these positions.
            var SQLStatement = @"SELECT
                                            IND.CANAG_SCLIE
                                           ,IND.OINCA
                                           ,NOME_CAMPO_NBUST                            AS NBUST
                                           ,IFNULL (TPI.BRICH_DALLE, 'N')               AS BRICH_DALLE
                                           ,IFNULL (SUM (IFNULL (SXI.AMOCG, 0)), 0)     AS AMOCG
                                           ,IFNULL (SUM (IFNULL (APG.CALLE, 0)), 0)     AS NALLE
                                           ,CASE WHEN (IFNULL (TPI.BRICH_DALLE, 'N') = 'S' AND
                                                       IFNULL (SUM (IFNULL (APG.CALLE, 0)), 0) = 0)
                                                 THEN 1
                                                 ELSE 0
                                            END                                         AS BANOM_DALLE
                                           ,CASE WHEN IFNULL(IND.NBUST, 0) = 0
                                                 THEN 1
                                                 ELSE 0
                                            END                                         AS BANOM_DBUST
                                           ,CASE WHEN IFNULL(TPI.BUSAT_XDEFA, 'S') = 'S'
                                                 THEN 1
                                                 ELSE 0
                                            END                                         AS BANOM_DTPIN
                                           ,NOME_CAMPO_BSPED                            AS BSPED
                                           ,NOME_CAMPO_BERRO_DINOL                      AS BERRO_DINOL
                                           ,NOME_CAMPO_TERRO_DINOL                      AS TERRO_DINOL
                                           ,SUM(CASE WHEN (SCA.OSCAD IS NULL AND
                                                           IFNULL (NOME_CAMPO_BSPED, 'N') = 'N' AND
                                                           IFNULL (SXI.BACCO, 'N') = 'N')
                                                     THEN 1
                                                     ELSE 0            
                                                END)                                    AS NSCAD_CANCE
                                        FROM
                                            TABELLA_INCASSI IND
                                                LEFT OUTER JOIN TABELLA_DISTINTE DIS ON ( DIS.CSOCI = IND.CSOCI AND
                                                                                          DIS.ODIST = IND.ODIST )
                                           ,MYTPINCA TPI		   
                                           ,TABELLA_SCAD_X_INCASSI SXI
                                                LEFT OUTER JOIN MYSCADEN SCA ON ( SCA.CSOCI = SXI.CSOCI AND
                                                                                  SCA.OSCAD = SXI.OSCAD )
                                                LEFT OUTER JOIN TABELLA_ALLEGATI APG ON ( APG.CSOCI = IND.CSOCI AND
                                                                                          APG.CALLE = IND.CALLE )
                                        WHERE
                                            IND.CSOCI = @csoci
                                            AND (@canag_sclie IS NULL OR IND.CANAG_SCLIE = @canag_sclie)
                                            AND SXI.CSOCI = IND.CSOCI
                                            AND SXI.OINCA = IND.OINCA
                                            AND TPI.CSOCI = IND.CSOCI
                                            AND TPI.CTIPO_DINCA = IND.CTIPO_DINCA
                                        GROUP BY 1,2,3,4,10,11,12";

            // Maps the placeholders to the A_-prefixed tables. No placeholder name is contained in
            // another, so the order of these replacements does not matter.
            SQLStatement = SQLStatement.Replace("TABELLA_INCASSI", "A_MYINCASS");
            SQLStatement = SQLStatement.Replace("TABELLA_SCAD_X_INCASSI", "A_MYSCXINC");
            SQLStatement = SQLStatement.Replace("TABELLA_ALLEGATI", "A_MYALLEPG");
            SQLStatement = SQLStatement.Replace("TABELLA_DISTINTE", "A_MYDISTIN");

            // The envelope number is reported as 0 once the DIS row is marked sent. With no DIS
            // row, IFNULL gives 'N' and the stored number is kept. BANOM_DBUST still reads
            // IND.NBUST directly, not this expression.
            SQLStatement = SQLStatement.Replace("NOME_CAMPO_NBUST", "CASE  WHEN IFNULL(DIS.BSPED, 'N') = 'N'   THEN IND.NBUST  ELSE 0  END");
            // BSPED, BERRO_DINOL and TERRO_DINOL come from DIS and are NULL for receipts without a
            // DIS row. NSCAD_CANCE counts linked due-date rows with no MYSCADEN match, limited to
            // unsent rows whose BACCO is 'N' or null.
            SQLStatement = SQLStatement.Replace("NOME_CAMPO_BSPED", "DIS.BSPED");
            SQLStatement = SQLStatement.Replace("NOME_CAMPO_BERRO_DINOL", "DIS.BERRO_DINOL");
            SQLStatement = SQLStatement.Replace("NOME_CAMPO_TERRO_DINOL", "DIS.TERRO_DINOL");

            // The outer query groups the inner rows by client, envelope and sent flag. It sums the
            // amounts and turns each anomaly count into 'S' when any receipt in the group has it.
            // For example, three receipts in envelope 5 with BANOM_DBUST 0, 0 and 1 sum to 1,
            // giving 'S'.
            var SQLStatementBuilder = new System.Text.StringBuilder();

            // BERRO_DINOL and TERRO_DINOL are selected without being grouped. SQLite accepts such
            // bare columns and takes their values from one row of the group.
            SQLStatementBuilder.Append(@"SELECT
                                    	TEM.CANAG_SCLIE
                                       ,TEM.NBUST
                                       ,IFNULL (SUM (IFNULL (TEM.AMOCG, 0)), 0)     AS AMOCG
                                       ,CASE WHEN IFNULL( SUM( IFNULL (TEM.BANOM_DALLE, 0)), 0) > 0
                                             THEN 'S'
                                             ELSE 'N'
                                    	END                                         AS BANOM_DALLE
                                       ,CASE WHEN IFNULL( SUM( IFNULL (TEM.BANOM_DBUST, 0)), 0) > 0
                                             THEN 'S'
                                             ELSE 'N'
                                    	END                                         AS BANOM_DBUST
                                       ,CASE WHEN IFNULL( SUM( IFNULL (TEM.BANOM_DTPIN, 0)), 0) > 0
                                             THEN 'S'
                                             ELSE 'N'
                                    	END                                         AS BANOM_DTPIN
                                       ,TEM.BSPED
                                       ,TEM.BERRO_DINOL
                                       ,TEM.TERRO_DINOL
                                       ,CASE WHEN IFNULL( SUM( IFNULL (TEM.NSCAD_CANCE, 0)), 0) > 0
                                             THEN 'S'
                                             ELSE 'N'
                                    	END                                         AS BSCAD_CANCE
                                    FROM
                                       (").Append(SQLStatement).Append(@") TEM
                                    GROUP BY
                                       TEM.CANAG_SCLIE
                                      ,TEM.NBUST
                                      ,TEM.BSPED");
            #endregion


            // Only @csoci and @canag_sclie appear in this statement, so only those two are bound.
            using (var cmd = SQLiteUtility.SQLiteCommand(SQLStatementBuilder.ToString(), SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                //Aggiungo i parametri di input
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Bound even when null, because the inner query tests @canag_sclie IS NULL.
                SupportDAL.AddParameter(cmd, "canag_sclie", codiceInternoCliente);

                //Eseguo la query
                var d = SupportDAL.GetSQLiteDataReader(cmd);

                // Ordinali
                int oCANAG_SCLIE = d.GetOrdinal("CANAG_SCLIE");
                int oBANOM_DALLE = d.GetOrdinal("BANOM_DALLE");
                int oBANOM_DBUST = d.GetOrdinal("BANOM_DBUST");
                int oBANOM_DTPIN = d.GetOrdinal("BANOM_DTPIN");
                int oAMOCG = d.GetOrdinal("AMOCG");
                int oNBUST = d.GetOrdinal("NBUST");
                int oBSPED = d.GetOrdinal("BSPED");
                int oBERRO_DINOL = d.GetOrdinal("BERRO_DINOL");
                int oTERRO_DINOL = d.GetOrdinal("TERRO_DINOL");
                int oBSCAD_CANCE = d.GetOrdinal("BSCAD_CANCE");
                
                
			    //Ciclo
                while (d.Read())
                {
				    // One TotaleIncasso per outer row. No merging is needed here because the SQL
				    // has already aggregated.
				    var totaleBanca = new TotaleIncasso();
				
                    totaleBanca.CodiceInternoCliente = SQLUtility.GetString(d[oCANAG_SCLIE]);
                    // The anomaly columns arrive as 'S'/'N' strings from the outer CASE and are
                    // converted by SQLUtility.GetBoolean.
                    totaleBanca.IsPresentiAnomalieAllegati = SQLUtility.GetBoolean(d[oBANOM_DALLE]);
                    totaleBanca.IsPresentiAnomalieBusta = SQLUtility.GetBoolean(d[oBANOM_DBUST]);
                    totaleBanca.IsPresentiAnomalieTipoIncasso = SQLUtility.GetBoolean(d[oBANOM_DTPIN]);
                    totaleBanca.ValoreTotale = SQLUtility.GetDecimalWithNulleq0(d[oAMOCG]);
                    // Zero when the envelope number is missing, and also when the group's DIS row
                    // is sent, because of the CASE substituted for NBUST.
                    totaleBanca.IdBusta = SQLUtility.GetIntWithNulleq0(d[oNBUST]);

                    totaleBanca.IsSpedito = SQLUtility.GetBoolean(d[oBSPED]);
                    totaleBanca.IsPresenteErroreInvioIncasso = SQLUtility.GetBoolean(d[oBERRO_DINOL]);
                    totaleBanca.InfoErroreInvioIncasso = SQLUtility.GetString(d[oTERRO_DINOL]);
                    totaleBanca.IsSpedito = SQLUtility.GetBoolean(d[oBSPED]);

                    // Set when at least one receipt in the group refers to due dates that have no
                    // MYSCADEN row.
                    totaleBanca.IsScadenzeNonPiuPresentiInScadenziario = SQLUtility.GetBoolean(d[oBSCAD_CANCE]);


				    listaTotaliIncassiBanche.Add(totaleBanca);
				}
			}

            // Empty when no receipt matches the company and client.
            return listaTotaliIncassiBanche;
        }
    }
}

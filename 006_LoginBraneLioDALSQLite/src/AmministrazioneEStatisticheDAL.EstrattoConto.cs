/*
 * Reads accounting data for the current company from SQLite: statement-of-account rows for
 * clients, code/description pairs from MYFUNZAZ, and the open due items of one client. Each query
 * is restricted to the current user's company code through the @csoci parameter. Each query runs
 * on the connection returned by SQLiteSingleConnection for the environment's connection string.
 * GetRigheEstrattoConto builds its SQL by appending optional clauses with
 * SupportDAL.AccodaSQLStatement and then binds exactly the named parameters those clauses use, so
 * clause building and parameter binding must change together. Readers are consumed row by row into
 * entity objects collected in new lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using Mono.Data.Sqlite;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {
        /// <summary>
        /// Returns one RigaEstrattoConto per movement row whose partita year and number are both
        /// nonzero. Only clients and addresses whose deletion flags are 'S' are included, and only
        /// addresses with BUSAT_XSDLG = 'S', each joined to the agent of that address. A null
        /// argument means that filter is not applied. Rows come back ordered by client, then
        /// partita year, number and suffix, and the reading loop relies on that order to share one
        /// Cliente object across consecutive rows.
        /// </summary>
        public List<RigaEstrattoConto> GetRigheEstrattoConto(Cliente ClienteCorrente, DateTime? DaDataAperturaPartita
                                                           , DateTime? ADataAperturaPartita, DateTime? DataChiusuraPartita
                                                           , int? DaAnnoPartita, int? DaNumeroPartita
                                                           , int? AAnnoPartita, int? ANumeroPartita
                                                           , bool? IsSoloAperteOChiuse, List<Agente> AgentiCoinvolti)
        {
            List<RigaEstrattoConto> Risultato = new List<RigaEstrattoConto>();
            string SQLQuery = string.Empty;
            string SQLTemp = string.Empty;

            // An empty agent list is treated like null: no agent clause is added and no agent
            // parameters are bound.
            bool CheckAgenti = (AgentiCoinvolti != null && AgentiCoinvolti.Count > 0) ? true : false;

            // The four tables are joined through WHERE conditions rather than JOIN syntax. Every
            // optional clause below is appended after the last condition, which is why each clause
            // starts with AND.
            SQLQuery = @"SELECT
                                EST.CANAG_SCLIE
                               ,CLI.NCOCG
                               ,CLI.TRASO
                               ,CLI.BPEFI_OPEGI
                               ,CLI.RNOME
                               ,CLI.RCOGN
                               ,INC.BUSAT_XSDLG
                               ,INC.CINDI_DCLIE
                               ,INC.TINDI
                               ,INC.RINDI
                               ,INC.CCAPP
                               ,INC.RCITT
                               ,INC.RCOMU
                               ,INC.CPROV
                               ,INC.CREGI
                               ,INC.CNAZI
                               ,INC.CNTEL
                               ,INC.CANAG_SAGEN
                               ,AGE.CAGEN
                               ,EST.NPROG_IELEN
                               ,EST.DREGI_DMOCG
                               ,EST.DCOMP_DMOCG
                               ,EST.TCAUS_SPRNO
                               ,EST.YPART_DCOCG
                               ,EST.NPART_DCOCG
                               ,EST.NPART_SSUFF
                               ,EST.DSCAD_ISCAD
                               ,EST.AMOCG_SDARE
                               ,EST.AMOCG_SAVER
                               ,EST.DAPER_DPART
                               ,EST.DCHIU_DPART
                            FROM
                                MYMOVEST EST
                               ,MYCLIENT CLI
                               ,MYINDCLI INC
                               ,MYAGENTI AGE
                            WHERE
                                EST.CSOCI = @csoci 
							AND (EST.YPART_DCOCG<> 0
                            AND EST.NPART_DCOCG <> 0)
                            AND CLI.CSOCI = EST.CSOCI
                            AND CLI.CANAG_SCLIE = EST.CANAG_SCLIE
                            AND CLI.BDELE_SCLIE = 'S'
                            AND CLI.BDELE_SANAG = 'S' 
                            AND INC.CSOCI = EST.CSOCI
                            AND INC.CANAG_SCLIE = EST.CANAG_SCLIE
                            AND INC.BDELE_SCLIE = 'S'
                            AND INC.BDELE_SINDI = 'S'
                            AND INC.BUSAT_XSDLG = 'S'
                            AND AGE.CSOCI = INC.CSOCI
                            AND AGE.CANAG_SAGEN = INC.CANAG_SAGEN ";
            #region Filtri
            // Adds only the clause; the matching @canag_sclie parameter is bound further down
            // under the same null check.
            if (ClienteCorrente != null)
            {
                SQLTemp = "AND EST.CANAG_SCLIE = @canag_sclie";
                SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            }
            if (DaDataAperturaPartita != null)
            {
                // Only the day part of the argument is used and it is paired with midnight, so
                // rows opened at any time on the start day pass the >= test.
                SQLTemp = String.Format("AND EST.DAPER_DPART >= DATETIME('{0} 00:00:00')", DaDataAperturaPartita.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            }
            if (ADataAperturaPartita != null)
            {
                // Pairing the end day with 23:59:59 makes the upper bound include the whole of
                // that day.
                SQLTemp = String.Format("AND EST.DAPER_DPART <= DATETIME('{0} 23:59:59')", ADataAperturaPartita.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            }
            if (DataChiusuraPartita != null)
            {
                // Keeps partite whose closing moment is strictly after the end of the given day.
                // Rows whose closing date is null do not satisfy the comparison in SQL, so they
                // are left out when this filter is set.
                SQLTemp = String.Format("AND EST.DCHIU_DPART > DATETIME('{0} 23:59:59')", DataChiusuraPartita.Value.ToString("yyyy-MM-dd"));
                SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            }
            if (DaAnnoPartita != null)
            {
                // Year and number bounds are inclusive and are written into the SQL as integer
                // text, not as parameters.
                SQLTemp = String.Format("AND EST.YPART_DCOCG >= {0}", DaAnnoPartita.Value.ToString());
                SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            }
            if (AAnnoPartita != null)
            {
                SQLTemp = String.Format("AND EST.YPART_DCOCG <= {0}", AAnnoPartita.Value.ToString());
                SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            }
            // Number bounds are applied independently of the year bounds. For example,
            // DaNumeroPartita 5 also drops partita number 3 of a later year.
            if (DaNumeroPartita != null)
            {
                SQLTemp = String.Format("AND EST.NPART_DCOCG >= {0}", DaNumeroPartita.Value.ToString());
                SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            }
            if (ANumeroPartita != null)
            {
                SQLTemp = String.Format("AND EST.NPART_DCOCG <= {0}", ANumeroPartita.Value.ToString());
                SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            }
            if (CheckAgenti == true)
            {
                // The EXISTS test keeps a client when any of its non-deleted addresses has an
                // agent in the list. That address need not be the legal-seat address joined above,
                // so a returned row's agent (CAGEN) may not be one of the requested agents.
                SQLTemp = @"AND EXISTS (SELECT 
                                                     1
                                                 FROM
                                                     MYINDCLI ICC
                                                 WHERE
                                                     ICC.CSOCI = EST.CSOCI
                                                 AND ICC.CANAG_SCLIE = EST.CANAG_SCLIE 
                                                 AND ICC.BDELE_SCLIE = 'S'
                                                 AND ICC.BDELE_SINDI = 'S'
                                                 AND ICC.CANAG_SAGEN IN ( ";
                // Builds one placeholder per agent in list order. With three agents the text
                // becomes " @agen0, @agen1, @agen2" followed by "))", which closes both the IN
                // list and the EXISTS subquery. The numbering must match the binding loop below.
                bool first = true;
                int IndiceAgente = 0;
                foreach (Agente a in AgentiCoinvolti)
                {
                    if (first == true)
                    {
                        SupportDAL.AccodaSQLStatement(ref SQLTemp, " @agen" + IndiceAgente);
                        first = false;
                    }
                    else
                    {
                        SupportDAL.AccodaSQLStatement(ref SQLTemp, ", @agen" + IndiceAgente);
                    }
                    IndiceAgente++;
                }
                SupportDAL.AccodaSQLStatement(ref SQLTemp, "))");
                SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            }
            
            #endregion
            // This ordering is what lets the loop detect a change of client by comparing only with
            // the previous row.
            SQLTemp = @"ORDER BY
                                    CLI.CANAG_SCLIE
                                   ,EST.YPART_DCOCG
                                   ,EST.NPART_DCOCG
                                   ,EST.NPART_SSUFF";
            SupportDAL.AccodaSQLStatement(ref SQLQuery, SQLTemp);
            // The using block disposes the command. The connection comes from
            // SQLiteSingleConnection and is not disposed here.
            using (SqliteCommand Command = SQLiteUtility.SQLiteCommand(SQLQuery, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // @csoci is bound on every call because the base query always uses it.
                SupportDAL.AddParameter(Command, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                if (ClienteCorrente != null)
                {
                    // A client with a null CodiceInterno is bound as an empty string.
                    SupportDAL.AddParameter(Command, "canag_sclie", ClienteCorrente.CodiceInterno ?? string.Empty);
                }
                if (CheckAgenti == true)
                {
                    for (int IndiceAgente = 0; IndiceAgente < AgentiCoinvolti.Count; IndiceAgente++)
                    {
                        // The index i gives parameter name "agen" + i, matching the placeholder
                        // built for the same list position. A null agent code is bound as an empty
                        // string.
                        SupportDAL.AddParameter(Command, "agen" + IndiceAgente, AgentiCoinvolti[IndiceAgente].CodiceInterno ?? string.Empty);
                    }
                }
                SqliteDataReader Result = SupportDAL.GetDataReader(Command);
                // Holds the client built for the previous row so that rows for the same client
                // reuse one instance.
                Cliente ClienteTemp = null;
                while(Result.Read())
                {
                    RigaEstrattoConto REC = new RigaEstrattoConto();
                    string CodiceInternoClienteTemp = Convert.ToString(Result["CANAG_SCLIE"]);
                    // A new Cliente is created only when the client code differs from the previous
                    // row. For codes A, A, B this creates two objects, and the first is shared by
                    // the first two rows. Client and address fields are read only from the first
                    // row of each client.
                    if (ClienteTemp == null || ClienteTemp.CodiceInterno != CodiceInternoClienteTemp)
                    {
                        ClienteTemp = new Cliente();
                        ClienteTemp.IndirizzoSedeLegale = new Indirizzo();
                        ClienteTemp.IndirizzoSedeLegale.AgenteXIndirizzo = new Agente();
                        ClienteTemp.CodiceInterno = CodiceInternoClienteTemp;
                        ClienteTemp.Codice = Convert.ToString(Result["NCOCG"]);
                        ClienteTemp.RagioneSociale = Convert.ToString(Result["TRASO"]);
                        // Only the exact text "S" gives true. Any other value gives false,
                        // including DBNull, which Convert.ToString turns into an empty string.
                        ClienteTemp.isPersonaFisicaOGiuridica = Convert.ToString(Result["BPEFI_OPEGI"]) == "S";
                        ClienteTemp.Nome = Convert.ToString(Result["RNOME"]);
                        ClienteTemp.Cognome = Convert.ToString(Result["RCOGN"]);
                        ClienteTemp.IndirizzoSedeLegale.CAP = Convert.ToString(Result["CCAPP"]);
                        ClienteTemp.IndirizzoSedeLegale.Citta = Convert.ToString(Result["RCITT"]);
                        ClienteTemp.IndirizzoSedeLegale.Codice = Convert.ToString(Result["CINDI_DCLIE"]);
                        ClienteTemp.IndirizzoSedeLegale.Comune = Convert.ToString(Result["RCOMU"]);
                        ClienteTemp.IndirizzoSedeLegale.Descrizione = Convert.ToString(Result["TINDI"]);
                        ClienteTemp.IndirizzoSedeLegale.IndirizzoEsteso = Convert.ToString(Result["RINDI"]);
                        ClienteTemp.IndirizzoSedeLegale.Nazione = Convert.ToString(Result["CNAZI"]);
                        ClienteTemp.IndirizzoSedeLegale.NrTelefono = Convert.ToString(Result["CNTEL"]);
                        ClienteTemp.IndirizzoSedeLegale.Provincia = Convert.ToString(Result["CPROV"]);
                        ClienteTemp.IndirizzoSedeLegale.Regione = Convert.ToString(Result["CREGI"]);                        
                        ClienteTemp.IndirizzoSedeLegale.IsSedeLegale = Convert.ToString(Result["BUSAT_XSDLG"]) == "S";
                        ClienteTemp.IndirizzoSedeLegale.AgenteXIndirizzo.Codice = Convert.ToString(Result["CAGEN"]);
                        ClienteTemp.IndirizzoSedeLegale.AgenteXIndirizzo.CodiceInterno = Convert.ToString(Result["CANAG_SAGEN"]);
                    }
                    REC.ClienteCorrente = ClienteTemp;
                    REC.Progressivo = Convert.ToInt32(Result["NPROG_IELEN"]);
                    // Null dates stay null on the row instead of being converted.
                    REC.DataRegistrazioneMovimentoContabile = (Result["DREGI_DMOCG"] != DBNull.Value ? Convert.ToDateTime(Result["DREGI_DMOCG"]) : (DateTime?)null);
                    REC.DataCompetenzaMovimentoContabile = (Result["DCOMP_DMOCG"] != DBNull.Value ? Convert.ToDateTime(Result["DCOMP_DMOCG"]) : (DateTime?)null);
                    REC.DescrizioneMovimentoContabile = Convert.ToString(Result["TCAUS_SPRNO"]);
                    // A null year or number becomes 0.
                    REC.AnnoPartita = Result["YPART_DCOCG"] == DBNull.Value ? 0 : Convert.ToInt32(Result["YPART_DCOCG"]);
                    REC.NumeroPartita = Result["NPART_DCOCG"] == DBNull.Value ? 0 : Convert.ToInt32(Result["NPART_DCOCG"]);
                    REC.SuffissoPartita = Convert.ToString(Result["NPART_SSUFF"]);
                    REC.DataScadenza = (Result["DSCAD_ISCAD"] != DBNull.Value ? Convert.ToDateTime(Result["DSCAD_ISCAD"]) : (DateTime?)null);
                    // Null amounts in the debit and credit columns become 0 rather than null.
                    REC.AmmontareDare = Result["AMOCG_SDARE"] == DBNull.Value ? 0 : Convert.ToDecimal(Result["AMOCG_SDARE"]);
                    REC.AmmontareAvere = Result["AMOCG_SAVER"] == DBNull.Value ? 0 : Convert.ToDecimal(Result["AMOCG_SAVER"]);
                    REC.DataAperturaPartita = (Result["DAPER_DPART"] != DBNull.Value ? Convert.ToDateTime(Result["DAPER_DPART"]) : (DateTime?)null);
                    REC.DataChiusuraPartita = (Result["DCHIU_DPART"] != DBNull.Value ? Convert.ToDateTime(Result["DCHIU_DPART"]) : (DateTime?)null);
                    Risultato.Add(REC);
                }
            }
            return Risultato;
        }
        public List<CoppiaValori> GetFunzioneAziendale(string codiceFunzAzie)
        {
            List<CoppiaValori> returnValue = new List<CoppiaValori>();
            string SQL = @"SELECT
                                            TB1.CNAZI AS CFUNZ_NAZIE
                                           ,TB1.RNAZI AS TFUNZ_NAZIE
                                        FROM
                                            MYFUNZAZ TB1
                                        WHERE
                                            TB1.CSOCI = @csoci
                                        AND (    @cfunz_nazie IS NULL
                                             OR TB1.CNAZI = @cfunz_nazie
                                            )
                                        ORDER BY
                                            TB1.cfunz_nazie";
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(SQL, SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "cfunz_nazie", codiceFunzAzie);
                SqliteDataReader dr = SupportDAL.GetDataReader(cmd);
                while (dr.Read())
                {
                    // Each pair is built with the code first and the description second, both
                    // converted with Convert.ToString, so nulls become empty strings.
                    returnValue.Add(new CoppiaValori(Convert.ToString(dr["CFUNZ_NAZIE"]), Convert.ToString(dr["TFUNZ_NAZIE"])));
                }
                // Returning inside the using still disposes the command after the list is handed
                // back.
                return returnValue;
            }
        }

        /// <summary>
        /// Returns the open due items (BAPER_DSCAD = 'S') of one client in the current company. No
        /// ORDER BY is given, so rows keep whatever order SQLite produces.
        /// </summary>
        public List<Scadenza> GetScadenzeAperteXCliente(string codiceInternoCliente)
        {
            List<Scadenza> ScadenzeCliente = new List<Scadenza>();
            using (SqliteCommand cmdGetScadenze = SQLiteUtility.SQLiteCommand(@"     SELECT 
                                            SCA.OSCAD
                                           ,SCA.NPART_SSUFF
                                           ,SCA.YPART_DCOCG
                                           ,SCA.NPART_DCOCG
                                           ,SCA.DSCAD_ISCAD
                                           ,SCA.AMOCG
                                           ,SCA.DDOCU_DPART_A   
                                           ,SCA.CNUME_DCOCG  
                                           ,SCA.BAZIO_IPOEF 
                                           ,SCA.CTIPO_DSCAD   
                                           ,SCA.TTIPO_DSCAD    
                                           ,SCA.AMOCG   
                                           ,SCA.ASCAD
                                        FROM 
                                            MYSCADEN SCA
                                        WHERE
                                            SCA.CSOCI = @csoci
                                        AND SCA.CANAG_SCLIE = @canag_sclie
                                        AND SCA.BAPER_DSCAD = 'S'",
                                                                    SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmdGetScadenze, "csoci", Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmdGetScadenze, "canag_sclie", codiceInternoCliente);
                SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmdGetScadenze);
                Scadenza S = new Scadenza();
                // With no rows the loop is skipped and the returned list is empty.
                if (dr.HasRows)
                {
                    while(dr.Read())
                    {
                        // A fresh instance per row keeps each list entry distinct. The instance
                        // created before the loop is never added.
                        S = new Scadenza();
                        S.IDScadenza = SQLUtility.GetInt(dr["OSCAD"]);
                        S.CodiceInternoCliente = codiceInternoCliente;
                        S.CodiceNumeratoreContabilita = SQLUtility.GetString(dr["CNUME_DCOCG"], false);
                        S.IsAzioneSuPortoEffettivo = SQLUtility.GetBoolean(dr["BAZIO_IPOEF"], false, false);
                        // Set to true without reading a column, because the query only selects
                        // open items.
                        S.IsAperta = true;
                        S.DataScadenza = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DSCAD_ISCAD"]);
                        S.AnnoFattura = SQLUtility.GetIntWithNulleq0(dr["YPART_DCOCG"], false);
                        S.NumeroFattura = SQLUtility.GetIntWithNulleq0(dr["NPART_DCOCG"], false);
                        S.CodiceFattura = SQLUtility.GetString(dr["NPART_SSUFF"], false);
                        S.DataFattura = SQLUtility.GetDateTimeWithNulleqMinValue(dr["DDOCU_DPART_A"]);
                        S.CodiceTipoScadenza = SQLUtility.GetString(dr["CTIPO_DSCAD"], false);
                        S.DescrizioneTipoScadenza = SQLUtility.GetString(dr["TTIPO_DSCAD"], false);
                        S.ImportoMovimentoContabile = SQLUtility.GetDecimalWithNulleq0(dr["AMOCG"]);
                        S.ImportoScadenza = SQLUtility.GetDecimalWithNulleq0(dr["ASCAD"]);
                        ScadenzeCliente.Add(S);
                    }
                }
                // The reader is disposed explicitly before the using block disposes the command.
                dr.Dispose();
            }
            return ScadenzeCliente;
        } 

        public List<DatiAmministrativiCliente> GetDatiEsposizione(string CodiceInternoCliente, List<Agente> la)
        {
            return new List<DatiAmministrativiCliente>();
        }
    }
}

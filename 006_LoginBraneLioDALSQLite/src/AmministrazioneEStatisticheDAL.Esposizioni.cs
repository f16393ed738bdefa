/*
 * Reads customer exposure data from SQLite for the current user's company and maps it to entity
 * objects. GetEsposizioni starts from a fixed three-table join and appends filters chosen by the
 * current user's type and by an optional agent list. It then runs the query and turns each row
 * into an EsposizioneXVisualizzazione holding an Esposizione and a Cliente with its legal address.
 * IsClienteInSofferenza runs a one-column query on the same exposure table for a single client
 * code. Both methods take the company code from Ambiente.UtenteCorrente and create commands on the
 * connection SQLiteSingleConnection returns for Ambiente's connection string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;

using Login.BraneLio.Entity;

using Login.SQLite.Utility;
using Login.SQL.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : Login.BraneLio.Interface.IAmministrazioneEStatisticheDAL
    {

        /// <summary>
        /// Returns one entry per result row, so no matching rows give an empty list rather than
        /// null. The agent list la is optional: when it is null or empty, no agent filter is added.
        /// Every filter fragment built below is appended after the base WHERE conditions, so each
        /// one continues that WHERE clause.
        /// </summary>
        public List<EsposizioneXVisualizzazione> GetEsposizioni(List<Agente> la)
        {
            List<EsposizioneXVisualizzazione> esposizioni = new List<EsposizioneXVisualizzazione>();


            // Holds the client filter only when the current user is a Cliente; it stays empty for
            // every other user type.
            string condizioneWhere = string.Empty;

            // Joins exposure rows (TTT) to client master data (CLI) and to client address rows
            // (INC) by company and client code, keeping only rows whose flag columns equal 'S'. A
            // client yields one result row for each MYINDCLI row that passes these conditions.
            // Only @csoci is bound; the appended fragments carry their own conditions.
            string SQL = @"   SELECT
                                            TTT.ARIMD_SCADU
                                           ,TTT.ARIMD_DASCA
                                           ,TTT.ARIMD_TOTAL
                                           ,TTT.ACAMB_SCADU
                                           ,TTT.ACAMB_DASCA
                                           ,TTT.ACAMB_TOTAL
                                           ,TTT.AMOCG_ORDIN
                                           ,TTT.AMOCG_PREBO
                                           ,TTT.AMOCG_BOLLE
                                           ,TTT.AFIDO_DASCR
                                           ,TTT.AFIDO_DCLIE
                                           ,TTT.AFIDO_STOTA
                                           ,TTT.ARISC_STOTA
                                           ,TTT.BFIDO
                                           ,TTT.BINSO
                                           ,TTT.NSCAD_SINSO
                                           ,TTT.ASCAD_SINSO
                                           ,TTT.BSCAD
                                           ,TTT.NSCAD_SSCAD
                                           ,TTT.ASCAD_SSCAD
                                           ,TTT.BBLOC_DORCL_C
                                           ,TTT.BBLOC_DBOAC_C
                                           ,TTT.AACNT_SCAPA
                                           ,TTT.AACNT_SNFAT
                                           ,TTT.AACNT_SSFAT
                                           ,TTT.AFIDO_SEXTR
                                           ,TTT.DSCAD_SEXTR
                                           ,TTT.AFIDO_STOTA
                                           ,TTT.BSOFF_DCLIE
                                           ,TTT.NGIOR_DSCOS
                                           ,TTT.PPERC_DINSO
                                           ,TTT.QNUME_DINSO
                                           ,CLI.CANAG_SCLIE
                                           ,CLI.BPEFI_OPEGI
                                           ,CLI.NCOCG
                                           ,CLI.TRASO
                                           ,CLI.RNOME
                                           ,CLI.RCOGN
                                           ,INC.CINDI_DCLIE AS CINDI_DCLIE_SL
                                           ,INC.RINDI AS RINDI_SL
                                           ,INC.CCAPP AS CCAPP_SL
                                           ,INC.RCOMU AS RCOMU_SL
                                           ,INC.CPROV AS CPROV_SL
                                           ,INC.CNAZI AS CNAZI_SL
                                           ,INC.CREGI AS CREGI_SL
                                        FROM
                                            MYESPCLI TTT
                                           ,MYCLIENT CLI
                                           ,MYINDCLI INC
                                        WHERE
                                            TTT.CSOCI = @csoci
                                        AND CLI.CSOCI = TTT.CSOCI
                                        AND CLI.CANAG_SCLIE = TTT.CANAG_SCLIE
                                        AND CLI.BDELE_SCLIE = 'S'
                                        AND CLI.BDELE_SANAG = 'S'
                                        AND INC.CSOCI = CLI.CSOCI
                                        AND INC.CANAG_SCLIE = CLI.CANAG_SCLIE
                                        AND INC.BUSAT_XSDLG = 'S'
                                        AND INC.BDELE_SCLIE = 'S'
                                        AND INC.BDELE_SINDI = 'S'";

            // Agents, supervisors and area heads are limited by the EXISTS below. Users of any
            // type other than these three and Cliente get no visibility filter from this block.
            if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Agente || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Supervisore || Ambiente.UtenteCorrente.TipoUtente == TipoUtente.CapoArea)
            {
                // The fragment stops inside the inner SELECT's WHERE, with both the IN list and
                // the EXISTS parentheses still open. The user filter and the closing parentheses
                // are appended next. It keeps a client when at least one of its address rows
                // carries an agent code mapped in MYAGXUTE for this company.
                string subAgenti = @"AND EXISTS (SELECT 
                                                        1
                                                    FROM
                                                        MYINDCLI INA
                                                    WHERE
                                                        INA.CSOCI = CLI.CSOCI
                                                    AND INA.CANAG_SCLIE = CLI.CANAG_SCLIE
                                                    AND INA.BDELE_SCLIE = 'S'
                                                    AND INA.BDELE_SINDI = 'S'
                                                    AND INA.CANAG_SAGEN IN (SELECT
                                                                                AGE.CANAG_SAGEN
                                                                            FROM
                                                                                MYAGXUTE AGE
                                                                            WHERE
                                                                                AGE.CSOCI = @csoci";

                // Limits the MYAGXUTE mapping to the current user's internal code through an
                // equality condition on CUSER with alias AGE. The IN list then holds only the
                // agents mapped to this user.
                DALParametro dalP = new DALParametro("CUSER", this.Ambiente.UtenteCorrente.CodiceInterno, Entity.TipoRicercaStringa.Uguaglianza, "AGE");
                string filtroAgente = SupportDAL.GetSQLStatement(Ambiente, dalP, false);
                SupportDAL.AccodaSQLStatement(ref subAgenti, filtroAgente);
                // Closes the IN subquery and then the EXISTS; without this the query text would
                // not parse.
                SupportDAL.AccodaSQLStatement(ref subAgenti, @"))");

                SupportDAL.AccodaSQLStatement(ref SQL, subAgenti);
            }
            else if (Ambiente.UtenteCorrente.TipoUtente == TipoUtente.Cliente)
            {
                // A client user is restricted to its own code: an equality condition on
                // CLI.CANAG_SCLIE with the client's internal code. The fragment is also kept in
                // condizioneWhere.
                DALParametro dalP = new DALParametro("CANAG_SCLIE", Ambiente.UtenteCorrente.Cliente.CodiceInterno, Entity.TipoRicercaStringa.Uguaglianza, "CLI");

                condizioneWhere = SupportDAL.GetSQLStatement(Ambiente, dalP, false);
                SupportDAL.AccodaSQLStatement(ref SQL, condizioneWhere);
            }

            // The explicit agent list narrows the result further, on top of any user-type filter.
            // The filter text comes from SoggettoDAL using the CLI alias, with null as the last
            // argument.
            if (la != null && la.Count > 0)
            {
                string agentiPerFiltro = string.Empty;

                agentiPerFiltro = Ambiente.SoggettoDAL.GetFiltroAgenti(Ambiente, la, "CLI", null);

                SupportDAL.AccodaSQLStatement(ref SQL, agentiPerFiltro);
            }

            // condizioneWhere is non-empty only when the Cliente branch ran, so for other user
            // types this appends the empty string.
            SupportDAL.AccodaSQLStatement(ref SQL, condizioneWhere);

            // The using disposes only the command. The connection comes from
            // SQLiteSingleConnection and is not closed here.
            using (var c = SQLiteUtility.SQLiteCommand(SQL, Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // @csoci appears both in the base query and in the agent subquery, so this single
                // value serves both.
                SupportDAL.AddParameter(c, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                DbDataReader dr = SupportDAL.GetSQLiteDataReader(c);

                // Ordinals are looked up once, before the loop, so each row can index its columns
                // by position. Aliased names such as CINDI_DCLIE_SL must match the AS names in the
                // SELECT, or the lookup fails.
                int arimd_scadu = dr.GetOrdinal("ARIMD_SCADU");
                int arimd_dasca = dr.GetOrdinal("ARIMD_DASCA");
                int arimd_total = dr.GetOrdinal("ARIMD_TOTAL");
                int acamb_scadu = dr.GetOrdinal("ACAMB_SCADU");
                int acamb_dasca = dr.GetOrdinal("ACAMB_DASCA");
                int acamb_total = dr.GetOrdinal("ACAMB_TOTAL");
                int amocg_ordin = dr.GetOrdinal("AMOCG_ORDIN");
                int amocg_prebo = dr.GetOrdinal("AMOCG_PREBO");
                int amocg_bolle = dr.GetOrdinal("AMOCG_BOLLE");
                int afido_dascr = dr.GetOrdinal("AFIDO_DASCR");
                int afido_dclie = dr.GetOrdinal("AFIDO_DCLIE");
                int afido_stota = dr.GetOrdinal("AFIDO_STOTA");
                int arisc_stota = dr.GetOrdinal("ARISC_STOTA");
                int bfido = dr.GetOrdinal("BFIDO");
                int binso = dr.GetOrdinal("BINSO");
                int nscad_sinso = dr.GetOrdinal("NSCAD_SINSO");
                int ascad_sinso = dr.GetOrdinal("ASCAD_SINSO");
                int bscad = dr.GetOrdinal("BSCAD");
                int nscad_sscad = dr.GetOrdinal("NSCAD_SSCAD");
                int ascad_sscad = dr.GetOrdinal("ASCAD_SSCAD");
                int bbloc_dorcl_c = dr.GetOrdinal("BBLOC_DORCL_C");
                int bbloc_dboac_c = dr.GetOrdinal("BBLOC_DBOAC_C");
                int aacnt_scapa = dr.GetOrdinal("AACNT_SCAPA");
                int aacnt_snfat = dr.GetOrdinal("AACNT_SNFAT");
                int aacnt_ssfat = dr.GetOrdinal("AACNT_SSFAT");
                int afido_sextr = dr.GetOrdinal("AFIDO_SEXTR");
                int dscad_sextr = dr.GetOrdinal("DSCAD_SEXTR");
                int bsoff_dclie = dr.GetOrdinal("BSOFF_DCLIE");
                int canag_sclie = dr.GetOrdinal("CANAG_SCLIE");
                int bpefi_opegi = dr.GetOrdinal("BPEFI_OPEGI");
                int ngior_dscos = dr.GetOrdinal("NGIOR_DSCOS");
                int pperc_dinso = dr.GetOrdinal("PPERC_DINSO");
                int qnume_dinso = dr.GetOrdinal("QNUME_DINSO");
                int NCOCG = dr.GetOrdinal("NCOCG");
                int TRASO = dr.GetOrdinal("TRASO");
                int RNOME = dr.GetOrdinal("RNOME");
                int RCOGN = dr.GetOrdinal("RCOGN");
                int CINDI_DCLIE_SL = dr.GetOrdinal("CINDI_DCLIE_SL");
                int RINDI_SL = dr.GetOrdinal("RINDI_SL");
                int CCAPP_SL = dr.GetOrdinal("CCAPP_SL");
                int RCOMU_SL = dr.GetOrdinal("RCOMU_SL");
                int CPROV_SL = dr.GetOrdinal("CPROV_SL");
                int CNAZI_SL = dr.GetOrdinal("CNAZI_SL");
                int CREGI_SL = dr.GetOrdinal("CREGI_SL");


                // Each row creates a new wrapper with its own Esposizione and Cliente, so no
                // entity instance is shared between list entries.
                while (dr.Read())
                {
                    EsposizioneXVisualizzazione esp = new EsposizioneXVisualizzazione();

                    esp.Esp = new Esposizione();
                    esp.Cli = new Cliente();

                    esp.Esp.EsposizioneRimessaScaduto = SQLUtility.GetDecimalWithNulleq0(dr[arimd_scadu]);
                    esp.Esp.EsposizioneRimessaDaScadere = SQLUtility.GetDecimalWithNulleq0(dr[arimd_dasca]);
                    esp.Esp.EsposizioneRimessaTotale = SQLUtility.GetDecimalWithNulleq0(dr[arimd_total]);

                    esp.Esp.EsposizioneCambiariaScaduto = SQLUtility.GetDecimalWithNulleq0(dr[acamb_scadu]);
                    esp.Esp.EsposizioneCambiariaDaScadere = SQLUtility.GetDecimalWithNulleq0(dr[acamb_dasca]);
                    esp.Esp.EsposizioneCambiariaTotale = SQLUtility.GetDecimalWithNulleq0(dr[acamb_total]);

                    esp.Esp.OrdiniNonEvasiDaScadere = SQLUtility.GetDecimalWithNulleq0(dr[amocg_ordin]);
                    esp.Esp.PrebolleNonEvaseDaScadere = SQLUtility.GetDecimalWithNulleq0(dr[amocg_prebo]);
                    esp.Esp.BolleNonFatturateDaScadere = SQLUtility.GetDecimalWithNulleq0(dr[amocg_bolle]);

                    esp.Esp.FidoDaAssicurare = SQLUtility.GetDecimalWithNulleq0(dr[afido_dascr]);
                    esp.Esp.FidoCliente = SQLUtility.GetDecimalWithNulleq0(dr[afido_dclie]);

                    esp.Esp.RischioTotale = SQLUtility.GetDecimalWithNulleq0(dr[arisc_stota]);

                    // Every B-prefixed flag column in this loop goes through SQLUtility.GetBoolean
                    // with both extra arguments false.
                    esp.Esp.IsFido = SQLUtility.GetBoolean(dr[bfido], false, false);

                    esp.Esp.IsInsoluti = SQLUtility.GetBoolean(dr[binso], false, false);

                    esp.Esp.NumeroInsoluti = SQLUtility.GetDecimalWithNulleq0(dr[nscad_sinso]);
                    esp.Esp.TotaleInsolutiScaduti = SQLUtility.GetDecimalWithNulleq0(dr[ascad_sinso]);

                    esp.Esp.IsScaduti = SQLUtility.GetBoolean(dr[bscad], false, false);

                    esp.Esp.NumeroScadenze = SQLUtility.GetDecimalWithNulleq0(dr[nscad_sscad]);
                    esp.Esp.TotaleScadenze = SQLUtility.GetDecimalWithNulleq0(dr[ascad_sscad]);

                    esp.Esp.IsBloccoOrdini = SQLUtility.GetBoolean(dr[bbloc_dorcl_c], false, false);

                    esp.Esp.IsBloccoDDT = SQLUtility.GetBoolean(dr[bbloc_dboac_c], false, false);

                    esp.Esp.Caparre = SQLUtility.GetDecimalWithNulleq0(dr[aacnt_scapa]);
                    esp.Esp.AccontiNonFatturati = SQLUtility.GetDecimalWithNulleq0(dr[aacnt_snfat]);
                    esp.Esp.AccontiFatturati = SQLUtility.GetDecimalWithNulleq0(dr[aacnt_ssfat]);

                    esp.Esp.FidoExtra = SQLUtility.GetDecimalWithNulleq0(dr[afido_sextr]);
                    esp.Esp.FidoTotale = SQLUtility.GetDecimalWithNulleq0(dr[afido_stota]);
                    esp.Esp.DataScadenzaFidoExtra = SQLUtility.GetDateTimeWithNulleqMinValue(dr[dscad_sextr]);

                    esp.Esp.IsClienteConSofferenza = SQLUtility.GetBoolean(dr[bsoff_dclie], false, false);
                    // NGIOR_DSCOS is the only column read as an int. The other numeric columns,
                    // counts such as NSCAD_SINSO and QNUME_DINSO included, are read as decimals.
                    esp.Esp.NumeroGiorniScostamenti = SQLUtility.GetIntWithNulleq0(dr[ngior_dscos], false);
                    esp.Esp.PercentualeInsoluti = SQLUtility.GetDecimalWithNulleq0(dr[pperc_dinso]);
                    esp.Esp.NumeroInsoluti2 = SQLUtility.GetDecimalWithNulleq0(dr[qnume_dinso]);

                    esp.Cli.CodiceInterno = SQLUtility.GetString(dr[canag_sclie], false);
                    esp.Cli.isPersonaFisicaOGiuridica = SQLUtility.GetBoolean(dr[bpefi_opegi], false, false);
                    esp.Cli.Codice = SQLUtility.GetString(dr[NCOCG], false);
                    esp.Cli.RagioneSociale = SQLUtility.GetString(dr[TRASO], false);
                    esp.Cli.Nome = SQLUtility.GetString(dr[RNOME], false);
                    esp.Cli.Cognome = SQLUtility.GetString(dr[RCOGN], false);

                    // The legal address is filled from the INC columns aliased with the _SL
                    // suffix, using a fresh Indirizzo for each row.
                    esp.Cli.IndirizzoSedeLegale = new Indirizzo();
                    esp.Cli.IndirizzoSedeLegale.Codice = SQLUtility.GetString(dr[CINDI_DCLIE_SL], false);
                    esp.Cli.IndirizzoSedeLegale.IndirizzoEsteso = SQLUtility.GetString(dr[RINDI_SL], false);
                    esp.Cli.IndirizzoSedeLegale.CAP = SQLUtility.GetString(dr[CCAPP_SL], false);
                    esp.Cli.IndirizzoSedeLegale.Comune = SQLUtility.GetString(dr[RCOMU_SL], false);
                    esp.Cli.IndirizzoSedeLegale.Provincia = SQLUtility.GetString(dr[CPROV_SL], false);
                    esp.Cli.IndirizzoSedeLegale.Regione = SQLUtility.GetString(dr[CREGI_SL], false);
                    esp.Cli.IndirizzoSedeLegale.Nazione = SQLUtility.GetString(dr[CNAZI_SL], false);

                    esposizioni.Add(esp);
                }

                // Disposing the reader here, inside the using block, releases it before the
                // command is disposed.
                dr.Dispose();
            }
            return esposizioni;

        }

        /// <summary>
        /// Returns false when no exposure row exists for this company and client code. Otherwise
        /// only the first row returned decides the result.
        /// </summary>
        public Boolean IsClienteInSofferenza(string CodiceInternoCliente)
        {
            Boolean IsClienteInSofferenza = false;

            using (var c = SQLiteUtility.SQLiteCommand(@"   SELECT
                                            TTT.BSOFF_DCLIE
                                        FROM
                                            MYESPCLI TTT
                                        WHERE
                                            TTT.CSOCI = @csoci
                                        AND TTT.CANAG_SCLIE = @canag_sclie", Login.SQLite.Utility.SQLiteSingleConnection.GetConnection(Ambiente.SQLiteConnectionString)))
            {
                // Both the company code and the client code are bound as parameters rather than
                // placed in the SQL text.
                SupportDAL.AddParameter(c, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(c, "canag_sclie", CodiceInternoCliente);

                DbDataReader dr = SupportDAL.GetSQLiteDataReader(c);

                // HasRows is checked first, so Read and the column access run only when a row
                // exists.
                if (dr.HasRows)
                {
                    dr.Read();

                    // Yields true only for the exact string "S". Convert.ToString turns a database
                    // null into an empty string, which gives false, and a value such as lowercase
                    // "s" also gives false. GetEsposizioni reads the same column through
                    // SQLUtility.GetBoolean instead.
                    IsClienteInSofferenza = Convert.ToString(dr["BSOFF_DCLIE"]) == "S";
                }

                dr.Dispose();
            }

            return IsClienteInSofferenza;
        }
    }
}

/*
 * Reads order statistics and statistical categories from the SQLite store for the current user's
 * company. GetStatisticaOrdinato gets its query text from GetSQLStringPerStatisticaOrdinato, binds
 * the company code and passes the reader to GetStatisticaOrdinatoFromDataReader, which turns rows
 * into StatisticaVenduto items using the extraction type, month and cost settings.
 * GetCategorieStatistiche reads MYCATSTA rows for the same company, optionally narrowed to one
 * code, and maps each row to a CategoriaStatistica. Both run their commands on the connection
 * SQLiteSingleConnection returns for the environment's connection string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Login.SQL.Utility;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {
        #region public methods

        public List<StatisticaVenduto> GetStatisticaOrdinato
            (TipoQtaXStatisticaOrdinato tipoQtaXStatisticaOrdinato, bool isDataRegistrazioneODataConsegna
            , ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa CodiceIndirizzoCliente
            , ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente
            , ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloFornitore
            , ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno
            , ParametroRicercaStringa descrizione, ParametroRicercaStringa codiceStatoArticolo
            , ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoTipologiaArticolo
            , ParametroRicercaStringa codiceTipoArticolo, ParametroRicercaStringa CodiceEsteso
            , ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca
            ,int TipoEstrazione, List<Agente> AgentiCoinvolti, ParametroRicercaStringa CodicePuntoVendita
            ,bool IsRecuperaCostoEMargine, int MeseFinale, bool IsMeseFinaleAnniPrecedentiAlMontante
            , List<string> ListaCodiciInterniArticolo, string codiceNazione, string codiceRegione, string codiceProvincia
                        , string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita
            , string DaCodiceArticolo, string ACodiceArticolo, string DaCodiceInternoArticolo, string ACodiceInternoArticolo
            , bool IsSoloArticoliPotenzialmenteInPromozione
            , string CodiceInternoClienteXPromozione, string CodiceIndirizzoClienteXPromozione
            , bool IsGetInfoXUMAlternativa = false)
        {
            // Starts empty so the method returns a list object even before the mapper runs.
            List<StatisticaVenduto> lsv = new List<StatisticaVenduto>();
            // Clears the interruption flag on the shared environment before the query, so a value
            // left set by an earlier call is not carried into this extraction.
            this.Ambiente.isForzaInterruzioneDAL = false;

            // The filter arguments shape the query text itself; MeseFinale and
            // IsGetInfoXUMAlternativa are not given to the builder and reach only the row mapper
            // below.
            string sqlString = GetSQLStringPerStatisticaOrdinato(tipoQtaXStatisticaOrdinato, isDataRegistrazioneODataConsegna
                , codiceInternoCliente, CodiceIndirizzoCliente, codiceArticoloCliente, descrizioneArticoloCliente
                , codice, codiceArticoloFornitore, barcode
                , codiceInterno, descrizione, codiceStatoArticolo, codiceCategoriaGestione, codiceTipoTipologiaArticolo
                , codiceTipoArticolo, CodiceEsteso, codiceGruppo, codiceMarca, TipoEstrazione, AgentiCoinvolti
                , CodicePuntoVendita, IsRecuperaCostoEMargine, IsMeseFinaleAnniPrecedentiAlMontante, ListaCodiciInterniArticolo
                , codiceNazione, codiceRegione, codiceProvincia
                        , codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita);


            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(sqlString, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // Only @csoci is bound here, so any other placeholder in the built text would have
                // no value.
                SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);

                // The reader is consumed entirely by the mapper inside the using block, while the
                // command is still alive.
                SqliteDataReader dbReader = SupportDAL.GetSQLiteDataReader(command);
                // The mapper gets isDataRegistrazioneODataConsegna, TipoEstrazione, the cost flag
                // and both month settings, which decide how each row is turned into a
                // StatisticaVenduto.
                lsv = GetStatisticaOrdinatoFromDataReader(dbReader, isDataRegistrazioneODataConsegna, TipoEstrazione
                    , IsRecuperaCostoEMargine, MeseFinale, IsMeseFinaleAnniPrecedentiAlMontante, IsGetInfoXUMAlternativa);
            }

            return lsv;
        }

        /// <summary>
        /// With codice null or empty it returns every category of the company; otherwise only rows
        /// whose CCATE_SSTAT equals codice, which is an empty list if none match.
        /// </summary>
        public List<CategoriaStatistica> GetCategorieStatistiche(string codice)
        {
            List<CategoriaStatistica> lcs = new List<CategoriaStatistica>();

            String sql =
                @"    SELECT
                                         STA.CCATE_SSTAT
                                        ,STA.TCATE_SSTAT
                                        ,STA.BDELE
                                        ,STA.BUSAT_XCLIE
                                        ,STA.BUSAT_XARTI
                                        ,STA.BUSAT_XVARI
                                    FROM
                                         MYCATSTA   STA
                                    WHERE
                                        STA.CSOCI = @csoci";

            // An empty filter leaves the base query as it is, so codice "" behaves like null.
            String sqlWhere = String.Empty;
            if (!string.IsNullOrEmpty(codice))
            {
                // Begins with AND because the base query already has a WHERE on CSOCI.
                sqlWhere = "AND STA.CCATE_SSTAT = @ccate_sstat";
            }

            SupportDAL.AccodaSQLStatement(ref sql, sqlWhere);


            using (SqliteCommand command = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(command, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // Tested with the same condition as the clause above, so the @ccate_sstat
                // placeholder and its value are always added together.
                if (!string.IsNullOrEmpty(codice))
                {
                    SupportDAL.AddParameter(command, "ccate_sstat", codice);
                }

                SqliteDataReader reader = SupportDAL.GetDataReader(command);
                while (reader.Read())
                {
                    CategoriaStatistica cs = new CategoriaStatistica();

                    // The false argument is passed for both text columns alike.
                    cs.Codice = SQLUtility.GetString(reader["CCATE_SSTAT"], false);
                    cs.Descrizione = SQLUtility.GetString(reader["TCATE_SSTAT"], false);
                    // IsAttivo is taken from the BDELE column as read, with no inversion in this
                    // code.
                    cs.IsAttivo = SQLUtility.GetBoolean(reader["BDELE"],false,false);
                    cs.IsUsatoXClienti = SQLUtility.GetBoolean(reader["BUSAT_XCLIE"],false,false);
                    cs.IsUsatoXArticoli = SQLUtility.GetBoolean(reader["BUSAT_XARTI"],false,false);
                    cs.IsUsatoXVari = SQLUtility.GetBoolean(reader["BUSAT_XVARI"],false,false);

                    lcs.Add(cs);
                }
            }

            return lcs;
        }
        #endregion public methods
    }
}

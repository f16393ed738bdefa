/*
 * Reads one client's reduced administrative figures (blocked flag and exposure, overdue,
 * not-yet-due and credit-line totals) from the MYDAMCLI table in SQLite. The query is filtered by
 * the current user's company code and the given internal client code, and the values are copied
 * into a new result object. When no row matches, that object is returned with its default values.
 */
using System.Data;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class AmministrazioneEStatisticheDAL : IAmministrazioneEStatisticheDAL
    {

        #region Funzioni Pubbliche

        public DatiAmministrativiRidottiCliente GetDatiAmministrativiRidottiCliente(string codiceInternoCliente)
        {
            // Created before the query runs, so callers get a non-null object even when the client
            // has no row.
            DatiAmministrativiRidottiCliente dati = new DatiAmministrativiRidottiCliente();
            using (Mono.Data.Sqlite.SqliteCommand cmd = SQLiteUtility.SQLiteCommand(" " +
                                    "SELECT " +
                                    "    DMC.BBLOC" +
                                    "   ,DMC.AESPO_STOTA" + 
                                    "   ,DMC.ASCAD_STOTA" +
                                    "   ,DMC.ADASC_STOTA" +
                                    "   ,DMC.AFIDO_STOTA" +
                                    " FROM " +
                                    "    MYDAMCLI DMC " +
                                    "WHERE" +
                                    "    DMC.CSOCI = @csoci " +
                                    "AND DMC.CANAG_SCLIE = @canag_sclie ", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The company code comes from the current user, so a client code belonging to
                // another company finds no row.
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                SupportDAL.AddParameter(cmd, "canag_sclie", codiceInternoCliente);

                Mono.Data.Sqlite.SqliteDataReader dr = SupportDAL.GetSQLiteDataReader(cmd);
                // Only the first matching row is read and any further rows are ignored.
                if (dr.Read())
                {
                    dati.IsBloccato = SQLUtility.GetBoolean(dr["BBLOC"], false, false);
                    dati.EsposizioneTotale = SQLUtility.GetDecimalWithNulleq0(dr["AESPO_STOTA"]);
                    dati.ScadutoTotale = SQLUtility.GetDecimalWithNulleq0(dr["ASCAD_STOTA"]);
                    dati.DaScadereTotale = SQLUtility.GetDecimalWithNulleq0(dr["ADASC_STOTA"]);
                    dati.FidoTotale = SQLUtility.GetDecimalWithNulleq0(dr["AFIDO_STOTA"]);
                }
                // The reader sits outside any using block, so it is disposed here explicitly,
                // before the command is disposed.
                dr.Dispose();
            }  
            return dati;
        }
        #endregion
    }
}

// Members of the shared DAL interfaces for TicketDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class TicketDAL
    {
        /// <summary>
        /// Clears the default flag (third alphanumeric note) of every notice-board ticket except
        /// the one keyed by pkRecordDaEscludere, if given.
        /// </summary>
        public void UpdateMassivoNoBachecaDefault(PKEntity pkRecordDaEscludere)
        {
            // Only rows of the current company in the notice-board area whose flag is 'S' are
            // changed to 'N'. Rows already at 'N' are left alone, so the update can be repeated
            // safely.
            string sql = @"UPDATE A_MYTICKTE SET TNOTA_SALFA_02 = 'N'
                            WHERE CSOCI = @csoci
                              AND KAREA_DCOMP = @karea_dcomp
                              AND TNOTA_SALFA_02 = 'S'";
            // The four key columns must all match for a row to be excluded, so exactly one ticket
            // keeps its 'S' flag. With a null key, every flagged ticket is cleared.
            if (pkRecordDaEscludere != null)
                sql += " AND NOT (CCAUS_STICK = @ccaus_stick AND YCALE = @ycale AND NPROT_DTICK = @nprot_dtick AND NPROG_DTICK = @nprog_dtick)";
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "csoci", this.Ambiente.UtenteCorrente.CodiceSocietario);
                // The area code is derived from AreaTicket.BACHECA through TestataTicket, so it
                // matches how KAREA_DCOMP values are written.
                SupportDAL.AddParameter(cmd, "karea_dcomp", TestataTicket.GetStringFromCodiceAreaTicket(AreaTicket.BACHECA));
                // The same null test as for the SQL text keeps the four extra placeholders and
                // their bindings paired.
                if (pkRecordDaEscludere != null)
                {
                    SupportDAL.AddParameter(cmd, "ccaus_stick", pkRecordDaEscludere.Causale);
                    SupportDAL.AddParameter(cmd, "ycale", pkRecordDaEscludere.Anno);
                    SupportDAL.AddParameter(cmd, "nprot_dtick", pkRecordDaEscludere.Numero);
                    SupportDAL.AddParameter(cmd, "nprog_dtick", pkRecordDaEscludere.Progressivo);
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The ticket sending-state members throw NotSupportedException when called through
        /// ITicketDAL.
        /// </summary>
        List<Tuple<PKEntity, EsitoInoltro>> ITicketDAL.GetListaElaborazioniTicketTerminate() => throw new NotSupportedException();
        void ITicketDAL.SetElaborazioneTestataTicket(PKEntity ttPkRecord, EsitoInoltro ei) => throw new NotSupportedException();
        void ITicketDAL.SetStatoElaborazioneTestataTicket(PKEntity pkTicket, string statoElaborazione) => throw new NotSupportedException();
    }
}

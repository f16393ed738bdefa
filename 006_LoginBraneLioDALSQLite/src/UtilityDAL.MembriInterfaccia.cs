// Members of the shared DAL interfaces for UtilityDAL: those the device DAL lacks throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class UtilityDAL
    {
        void EseguiDbInfo(string sql, MyDbInfo dbInfo)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "idrec", dbInfo.IdRec);
                SupportDAL.AddParameter(cmd, "kvers_ddaba", dbInfo.KversDdaba);
                SupportDAL.AddParameter(cmd, "daggi_ddaba", dbInfo.DaggiDaba);
                SupportDAL.AddParameter(cmd, "tvers_ddaba", dbInfo.TversDdaba);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds one MYDBINFO row, with IDREC taken from dbInfo.IdRec rather than generated here.
        /// </summary>
        public void InsertDbInfo(MyDbInfo dbInfo)
        {
            EseguiDbInfo(@"INSERT INTO MYDBINFO (IDREC, KVERS_DDABA, DAGGI_DDABA, TVERS_DDABA)
                           VALUES (@idrec, @kvers_ddaba, @daggi_ddaba, @tvers_ddaba)", dbInfo);
        }

        /// <summary>
        /// Rewrites the version fields of the row with the same IDREC. The ExecuteNonQuery count is
        /// discarded, so a missing row results in no change and no error.
        /// </summary>
        public void UpdateDbInfo(MyDbInfo dbInfo)
        {
            EseguiDbInfo(@"UPDATE MYDBINFO SET KVERS_DDABA = @kvers_ddaba, DAGGI_DDABA = @daggi_ddaba, TVERS_DDABA = @tvers_ddaba
                           WHERE IDREC = @idrec", dbInfo);
        }

        void EseguiFunzione(string sql, Funzione f)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sql, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "cfunz", f.Codice);
                SupportDAL.AddParameter(cmd, "ctipo_dfunz", f.Tipo);
                SupportDAL.AddParameter(cmd, "rfunz", f.Descrizione);
                SupportDAL.AddParameter(cmd, "tfunz", f.DescrizioneEstesa);
                SupportDAL.AddParameter(cmd, "tfunz_xinst", f.DescrizioneXInstallazione);
                SupportDAL.AddParameter(cmd, "btipo_dutil", f.TipoUtilizzo);
                SupportDAL.AddParameter(cmd, "nlice_dutil", f.NrLicenzeXInstallazione);
                SupportDAL.AddParameter(cmd, "diniz_sutil", f.DataInizioUtilizzo);
                SupportDAL.AddParameter(cmd, "dfine_sutil", f.DataFineUtilizzo);
                SupportDAL.AddParameter(cmd, "dinse_xinst", f.DataInserimentoFunzione);
                SupportDAL.AddParameter(cmd, "ckeyx_dinst", f.InstallationKey);
                // The active-for-installation flag is stored as the text "S" or "N".
                SupportDAL.AddParameter(cmd, "batti", f.IsFunzioneAttivaXInstallazione ? "S" : "N");
                SupportDAL.AddParameter(cmd, "daggi", f.DataUltimoAggiornamento);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds one GEFUNZIO row keyed by f.Codice. The column list and VALUES list are written by
        /// hand, so their order must be kept matched when a column is edited.
        /// </summary>
        public void InsertFunzione(Funzione f)
        {
            EseguiFunzione(@"INSERT INTO GEFUNZIO (CFUNZ, CTIPO_DFUNZ, RFUNZ, TFUNZ, DINSE, TFUNZ_XINST, BTIPO_DUTIL, NLICE_DUTIL, DINIZ_SUTIL, DFINE_SUTIL, DINSE_XINST, CKEYX_DINST, BATTI, DAGGI)
                             VALUES (@cfunz, @ctipo_dfunz, @rfunz, @tfunz, @dinse_xinst, @tfunz_xinst, @btipo_dutil, @nlice_dutil, @diniz_sutil, @dfine_sutil, @dinse_xinst, @ckeyx_dinst, @batti, @daggi)", f);
        }

        /// <summary>
        /// Updates the row whose CFUNZ equals f.Codice. If no row matches, nothing changes and no
        /// error is raised.
        /// </summary>
        public void UpdateFunzione(Funzione f)
        {
            EseguiFunzione(@"UPDATE GEFUNZIO SET CTIPO_DFUNZ = @ctipo_dfunz, RFUNZ = @rfunz, TFUNZ = @tfunz, TFUNZ_XINST = @tfunz_xinst, BTIPO_DUTIL = @btipo_dutil,
                                    NLICE_DUTIL = @nlice_dutil, DINIZ_SUTIL = @diniz_sutil, DFINE_SUTIL = @dfine_sutil, DINSE_XINST = @dinse_xinst,
                                    CKEYX_DINST = @ckeyx_dinst, BATTI = @batti, DAGGI = @daggi
                             WHERE CFUNZ = @cfunz", f);
        }

        /// <summary>
        /// Deletes by function code alone. When no row has that code the command affects nothing
        /// and does not throw.
        /// </summary>
        public void DeleteFunzione(int CodiceFunzione)
        {
            using (SqliteCommand cmd = SQLiteUtility.SQLiteCommand("DELETE FROM GEFUNZIO WHERE CFUNZ = @cfunz", SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "cfunz", CodiceFunzione);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// From here to the end of the class every explicit IUtilityDAL member always throws
        /// NotSupportedException. Tokens, table copying and truncation, schema and foreign-key
        /// lookups and the bulk search-field updates are not available on this DAL.
        /// </summary>
        void IUtilityDAL.CloseToken(int tokenId) => throw new NotSupportedException();
        /// <summary>
        /// Table copying throws even though it receives an SQLite connection string as an argument.
        /// </summary>
        int IUtilityDAL.CopiaTabellaConDataReader(IAmbiente Ambiente,string NomeTabella, string ConnectionStringSQLite,bool IsArchivioUtente,AgenteEsternoMyMB User) => throw new NotSupportedException();
        void IUtilityDAL.DeleteDbInfo(int dbInfoId) => throw new NotSupportedException();
        int IUtilityDAL.DeleteTabella(string nomeTabella, Object dbConnection) => throw new NotSupportedException();
        List<string> IUtilityDAL.GetElencoTabelle(string SchemaName) => throw new NotSupportedException();
        InfoToken IUtilityDAL.GetInfoToken(int id) => throw new NotSupportedException();
        List<ForeignKey> IUtilityDAL.GetListForeignKeyOfTable(string SchemaName, string TableName) => throw new NotSupportedException();
        List<string[]> IUtilityDAL.GetListValuesNotPresent(ForeignKey fk) => throw new NotSupportedException();
        List<AgenteEsternoMyMB> IUtilityDAL.GetListaAgentiEsterni(string attivi) => throw new NotSupportedException();
        List<string> IUtilityDAL.GetListaUtentiConInterventiNuovi() => throw new NotSupportedException();
        void IUtilityDAL.InsertToken(int id, string userId) => throw new NotSupportedException();
        void IUtilityDAL.SetCampoRicercaArticoli(bool IsUsaOARTIInCalcoloDescrizioneXArticolo, bool IsUsaCARTIInCalcoloDescrizioneXArticolo, bool IsUsaTARTIInCalcoloDescrizioneXArticolo, bool IsUsaCARTI_SLUNGInCalcoloDescrizioneXArticolo, bool IsUsaCARTI_SESTEInCalcoloDescrizioneXArticolo, bool IsUsaTARTI_SESTEInCalcoloDescrizioneXArticolo) => throw new NotSupportedException();
        void IUtilityDAL.SetCampoRicercaClienti() => throw new NotSupportedException();
        void IUtilityDAL.SetClientiModello() => throw new NotSupportedException();
        void IUtilityDAL.TruncateTabella(string NomeTabella) => throw new NotSupportedException();
        void IUtilityDAL.UpdateArticoliPotenzialmenteInPromozione() => throw new NotSupportedException();
        void IUtilityDAL.UpdateArticoliUsatiInInserimentoOrdini() => throw new NotSupportedException();
        void IUtilityDAL.UpdateDBInfo() => throw new NotSupportedException();
        void IUtilityDAL.UpdateMyartmagDaMyartmag_e() => throw new NotSupportedException();
    }
}

using System;
using System.IO;
using System.Linq;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.DAL.SQLite;
using Login.BraneLio.Entity;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    public class AssistTests
    {
        static Ambiente Workspace(string sqlDoc01)
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var forms = System.Reflection.Assembly.Load("BraneLio.Forms");
            foreach (var n in new[] { "MYMB.s3db", "MYMB_DOC02.s3db", "MYMB_LOG01.s3db", "MYMB_SYS01.s3db" })
                using (var f = File.Create(Path.Combine(dir, n)))
                    forms.GetManifestResourceStream("MyMB.Forms.DBInit." + n).CopyTo(f);
            var dbinit = Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/");
            foreach (var n in new[] { "MYMB_DOC01", "MYMB_ART01", "MYMB_ANA01" })
                using (var c = new SqliteConnection("Data Source=" + Path.Combine(dir, n + ".s3db")))
                {
                    c.Open();
                    new SqliteCommand(File.ReadAllText(dbinit + n + ".sql") + (n == "MYMB_DOC01" ? sqlDoc01 : ""), c).ExecuteNonQuery();
                }
            SQLiteSingleConnection.Dispose();
            var amb = new Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(dir, "MYMB.s3db"), UtenteCorrente = new Utente { CodiceSocietario = "01" } };
            amb.UtilityDAL = new UtilityDAL(amb);
            amb.AssistenzaTecnicaDAL = new AssistenzaTecnicaDAL(amb);
            new UpdateDAL(amb).UpdateAll();
            Ambiente.ambienteCorrente = amb;
            return amb;
        }

        [Fact]
        public void InterventoSalvatoCompareTraINonInoltratiESoloConLaFirmaDiventaSpedibile()
        {
            var amb = Workspace(@"
INSERT INTO MYASCTIN (CSOCI, CCATE_DINTE, TCATE_DINTE) VALUES ('01', 'M', 'Manutenzione');
INSERT INTO MYASCHIA (CSOCI, OCHIA, DREGI_DCHIA, BSTAT_DCHIA) VALUES ('01', 'CH1', '2026-12-01 08:00:00', 'A');
INSERT INTO MYASINTE (CSOCI, OINTE, OCHIA, CCATE_DINTE, BSTAT_DINTE, DREGI_DINTE, DPIAN_SINIZ, DPIAN_SFINE) VALUES ('01', 'IN1', 'CH1', 'M', 'A', '2026-12-01 08:00:00', '2026-12-02 08:00:00', '2026-12-02 17:00:00');");
            Assert.Empty(GestioneAssistenzaTecnica.GetListaInterventi(amb, false));

            var intervento = GestioneAssistenzaTecnica.GetListaInterventi(amb, "IN1", null, null, null).Single();
            Assert.True(GestioneAssistenzaTecnica.InsertOrUpdateIntervento(amb, ref intervento));

            var nonInoltrato = GestioneAssistenzaTecnica.GetListaInterventi(amb, false).Single().Intervento;
            Assert.Equal("IN1", nonInoltrato.PKRecord.Id);
            Assert.Empty(GestioneAssistenzaTecnica.GetListaInterventi(amb, true));

            GestioneAssistenzaTecnica.FlussoGestioneChiusuraIntervento(amb, "IN1", false);
            Assert.False(GestioneAssistenzaTecnica.GetListaInterventi(amb, false).Single().Intervento.IsSpedibile);
            amb.AssistenzaTecnicaDAL.SetFirmaIntervento(nonInoltrato.IdElaborazione, nonInoltrato.ProgressivoElaborazione, new byte[] { 1 });
            GestioneAssistenzaTecnica.FlussoGestioneChiusuraIntervento(amb, "IN1", false);
            Assert.True(GestioneAssistenzaTecnica.GetListaInterventi(amb, false).Single().Intervento.IsSpedibile);
            SQLiteSingleConnection.Dispose();
        }
    }
}

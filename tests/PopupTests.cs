using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BraneLio.Forms.RicercaProspect;
using BraneLio.Forms.UtilityMvvm;
using GalaSoft.MvvmLight.Ioc;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.DAL.SQLite;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    public class PopupTests
    {
        // A workspace as a synced device holds it: the four templates the app embeds, the other
        // databases from the DBInit schema, one agent, two customers with their registered office.
        static IAmbiente Workspace()
        {
            var dir = Path.Combine(Path.GetTempPath(), "MyMB_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            var forms = typeof(BraneLio.Forms.App).Assembly;
            foreach (var n in new[] { "MYMB", "MYMB_DOC02", "MYMB_LOG01", "MYMB_SYS01" })
                using (var f = File.Create(Path.Combine(dir, n + ".s3db")))
                    forms.GetManifestResourceStream("MyMB.Forms.DBInit." + n + ".s3db").CopyTo(f);
            var dbinit = Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/");
            foreach (var n in new[] { "MYMB_ANA01", "MYMB_ART01", "MYMB_CLI01", "MYMB_DOC01", "MYMB_STA01", "MYMB_STA02" })
                using (var c = new SqliteConnection("Data Source=" + Path.Combine(dir, n + ".s3db")))
                {
                    c.Open();
                    new SqliteCommand(File.ReadAllText(dbinit + n + ".sql"), c).ExecuteNonQuery();
                    if (n != "MYMB_ANA01") continue;
                    var cmd = new SqliteCommand(@"INSERT INTO MYAGENTI (CSOCI, CANAG_SAGEN, CAGEN, TRASO) VALUES (@s, 'AG1', 'A1', 'Mario Rossi');
                        INSERT INTO MYCLIENT (CSOCI, CANAG_SCLIE, NCOCG, TRASO, CPIVA, CFISC, BDELE_SCLIE, BDELE_SANAG) VALUES (@s, 'C1', 'C001', 'Ferramenta Verdi srl', '01234567890', 'VRDFRR', 'S', 'S'), (@s, 'C2', 'C002', 'Edilnord spa', '09876543210', 'DLNRD', 'S', 'S');
                        INSERT INTO MYINDCLI (CSOCI, CANAG_SCLIE, CINDI_DCLIE, CANAG_SAGEN, RINDI, RCITT, BUSAT_XSDLG, BUSAT_XINME, BDELE_SCLIE, BDELE_SINDI) VALUES (@s, 'C1', '0', 'AG1', 'Via Roma 1', 'Milano', 'S', 'S', 'S', 'S'), (@s, 'C2', '0', 'AG1', 'Via Po 2', 'Torino', 'S', 'S', 'S', 'S')", c);
                    cmd.Parameters.AddWithValue("@s", "01");
                    cmd.ExecuteNonQuery();
                }
            SQLiteSingleConnection.Dispose();
            Xamarin.Forms.Forms.Init(null, null);
            var a = new Ambiente
            {
                SQLiteConnectionString = "Data Source=" + Path.Combine(dir, "MYMB.s3db"), baseDirectory = dir, FolderInstance = Path.GetFileName(dir), CodiceSocietario = "01",
                UtenteCorrente = new Utente { CodiceSocietario = "01", CodiceInterno = "U1", Ruolo = "0" },
            };
            a.SoggettoDAL = new SoggettoDAL(a); a.ArticoloDAL = new ArticoloDAL(a); a.DocumentoDAL = new DocumentoDAL(a); a.ListinoDAL = new ListinoDAL(a);
            a.UtilityDAL = new UtilityDAL(a); a.LogisticaDAL = new LogisticaDAL(a); a.ParametriDAL = new ParametriDAL(a); a.GestionaleDAL = new GestionaleDAL(a);
            a.AmministrazioneEStatisticheDAL = new AmministrazioneEStatisticheDAL(a); a.TicketDAL = new TicketDAL(a);
            new UpdateDAL(a).UpdateAll();
            Ambiente.ambienteCorrente = a;
            CacheUtility.InitCache();
            return a;
        }

        [Fact]
        public async Task ProspectSalvatoCompareNellElencoDellaFunzioneProspect()
        {
            var a = Workspace();
            var ticket = new TestataTicket { CodiceSocietario = "01", AreaCompetenza = AreaTicket.Cliente, DataOraApertura = DateTime.Now, DataOraUltimaModifica = DateTime.Now, ProgressivoElaborazione = 1 };
            ticket.IdElaborazione = a.TicketDAL.GetNewId(false);
            ticket.PKRecord.Causale = "TICK"; ticket.PKRecord.Anno = DateTime.Now.Year; ticket.PkDocDefinitivo.CausaleDocumento = "";
            ticket.StatoTicket.Codice = "0"; ticket.TipoTicket.Codice = "0";
            new[] { "Bar Centrale", "01122334455", "BRCNTR", "Via Dante 3", "Como", "CO", "22100" }.CopyTo(ticket.NoteAlfaNumeriche, 0);
            GestioneTicket.InsertOrUpdateTicket(a, ticket);

            if (!SimpleIoc.Default.IsRegistered<FunctionRicercaProspectViewModel>()) new MyMbServiceLocator();
            var prospect = (FunctionRicercaProspectViewModel)SimpleIoc.Default.GetInstanceWithoutCaching(typeof(FunctionRicercaProspectViewModel));
            for (int i = 0; prospect.ListaProspect.TotaleProspect == null && i < 100; i++) await Task.Delay(20);
            var riga = prospect.ListaProspect.ProspectCollection.Single();
            Assert.Equal("Bar Centrale", riga.Descrizione);
            Assert.Equal("Via Dante 3 22100 Como (CO)", riga.IndirizzoCompleto);
        }
    }
}

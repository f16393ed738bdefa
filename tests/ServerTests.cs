using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;
using Login.BraneLio.DAL.SQLite;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQLite.Utility;
using Login.Zip;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    // The company and licence server stand-in (stubs/MyMBServer) as a child process on a free port.
    public class MyMBServerProcess : IDisposable
    {
        public readonly string Url, Work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly Process server;

        public MyMBServerProcess()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MyMBServer.exe");
            // The sample's recent dates (calls planned, last month's orders) moved to today, as the lists look at a window around today.
            var dati = Path.Combine(Work, "data.json");
            Directory.CreateDirectory(Work);
            var stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/MyMBServer");
            File.WriteAllText(dati, Regex.Replace(File.ReadAllText(Path.Combine(stub, "sample-data.json")),
                @"20(2[6-9])-\d\d-\d\d", m => string.CompareOrdinal(m.Value, "2026-11-01") < 0 ? m.Value : Data(m.Value)));
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --port " + port + " --data \"" + dati + "\" --files \"" + Path.Combine(stub, "files") + "\" --work \"" + Path.Combine(Work, "srv") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            while (!(server.StandardOutput.ReadLine() ?? "MyMBServer on").StartsWith("MyMBServer on")) { }
            Task.Run(() => server.StandardOutput.ReadToEnd());
        }

        /// <summary>A date of the sample data (yyyy-MM-dd, from November 2026 on) as the stand-in serves it: moved by the days from 13 December 2026 to today.</summary>
        public static string Data(string data) => DateTime.Parse(data).AddDays((DateTime.Today - new DateTime(2026, 12, 13)).Days).ToString("yyyy-MM-dd");

        public void Dispose() { server.Kill(); }
    }

    public class ServerTests : IClassFixture<MyMBServerProcess>
    {
        // The device: unzips as the Android platform does and closes the shared connection; nothing else is needed here.
        class Dispositivo : RealProxy
        {
            public Dispositivo() : base(typeof(IPlatform)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var m = (IMethodCallMessage)msg;
                if (m.MethodName == "ExtractZipIntoDirectory") ZipUtility.QuickUnZip((string)m.Args[0], (string)m.Args[1]);
                if (m.MethodName == "DisposeConnection") SQLiteSingleConnection.Dispose();
                return new ReturnMessage(null, m.Args, m.Args.Length, m.LogicalCallContext, m);
            }
        }

        readonly MyMBServerProcess server;
        public ServerTests(MyMBServerProcess server) { this.server = server; }

        [Fact]
        public async Task LaSincronizzazionePreparaIlWorkspaceEUnOrdineInoltratoArrivaAlServerConLeSueRighe()
        {
            // The workspace as Platform.Init and SetAmbienteDAL leave it, then the download of the sync.
            var ws = Path.Combine(server.Work, "MyMB_DEMO01");
            Directory.CreateDirectory(ws);
            var forms = System.Reflection.Assembly.Load("BraneLio.Forms");
            foreach (var n in new[] { "MYMB.s3db", "MYMB_DOC02.s3db", "MYMB_LOG01.s3db", "MYMB_SYS01.s3db" })
                using (var f = File.Create(Path.Combine(ws, n)))
                    forms.GetManifestResourceStream("MyMB.Forms.DBInit." + n).CopyTo(f);
            var utente = new Utente { Codice = "AGENTE1", Password = "demo1", CodiceInstallazione = "DEMO01", CodiceSocietario = "01" };
            var amb = new Ambiente { baseDirectory = ws, SQLiteConnectionString = "Data Source=" + Path.Combine(ws, "MYMB.s3db") + ";Version=3", UtenteCorrente = utente, CodiceSocietario = "01", CodiceFunzione = 9101 };
            amb.Platform = (IPlatform)new Dispositivo().GetTransparentProxy();
            foreach (var p in typeof(IAmbiente).GetProperties().Where(p => p.PropertyType.Name.EndsWith("DAL")))
            {
                var dal = typeof(UtilityDAL).Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && p.PropertyType.IsAssignableFrom(t));
                if (dal != null) p.SetValue(amb, Activator.CreateInstance(dal, (IAmbiente)amb));
            }
            Ambiente.ambienteCorrente = amb;
            SQLiteSingleConnection.Dispose();
            new UpdateDAL(amb).UpdateAll();
            GestioneLogin.SetUtenteEPassword(amb, utente.Codice, utente.Password);

            var download = new DownloadDBZip2(server.Url + "Service/", utente);
            var fine = new TaskCompletionSource<string>();
            download.eventoTerminato += () => fine.TrySetResult(null);
            download.eventoErrore += m => fine.TrySetResult(m);
            download.start();
            Assert.Same(fine.Task, await Task.WhenAny(fine.Task, Task.Delay(120000)));
            Assert.Null(fine.Task.Result);

            // The login reads the user from the synced databases.
            amb.UtenteCorrente = GestioneSoggetto.GetUtente(amb, "01", "AGENTE1");
            amb.UtenteCorrente.CodiceInstallazione = "DEMO01";
            Assert.Equal(TipoUtente.Agente, amb.UtenteCorrente.TipoUtente);
            Assert.True(File.Exists(Path.Combine(ws, "logo_img", "logo_01.png")));
            Assert.Equal(server.Url, amb.ParametriDAL.BaseAddressHostServices);
            Assert.Equal("Ferramenta Verdi srl", GestioneSoggetto.GetClienteFromCodiceInterno(amb, "C001", false).RagioneSociale);
            Assert.NotNull(amb.UtilityDAL.GetFieldsOfGUI("TestataOrdine", null));

            // An order of 3 pieces of the article found by the quick search, forwarded as the sync does.
            var trovato = Assert.Single(amb.ArticoloDAL.GetArticoliChe(null, "trapano", null));
            var testata = GestioneDocumento.GetTestataOrdineFromDatiCLiente(amb, new Cliente { CodiceInterno = "C001" }, new Indirizzo { Codice = "0" }, TipoDocumento.Ordine_Cliente);
            testata.PkDocDefinitivo.CausaleDocumento = "OC";
            int id = 0;
            GestioneDocumento.InsertTestataOrdine(amb, testata, ref id);
            testata.IDElaborazione = id;
            var riga = new RigaOrdine { IDElaborazione = id, ProgressivoElaborazione = testata.ProgressivoElaborazione };
            GestioneDocumento.PopolaRigaDaArticolo(amb, ref riga, trovato, 3, testata);
            riga.QuantitaImputata = 3;
            int idRiga = 0;
            GestioneDocumento.InsertOrUpdateRigaOrdine(amb, riga, testata, ref idRiga);

            var inoltro = await new ServiceInoltroOrdini(amb).StartService(new List<TestataOrdine> { testata });
            var esito = Assert.Single(inoltro.result).Esito;
            Assert.True(esito.Esito == 0, esito.Messaggio);
            Assert.Equal(99, amb.DocumentoDAL.GetTestata(false, id, testata.ProgressivoElaborazione, null, true).StatoFaseInoltro);
            using (var store = new SqliteConnection("Data Source=" + Path.Combine(server.Work, "srv", "store.s3db")))
            {
                store.Open();
                var cmd = new SqliteCommand("SELECT T.CANAG_SCLIE, R.OARTI, R.QMOMA_DDOCU, R.APREZ_IVALU, T.DAGGI FROM MYORCLTE T JOIN MYORCLRI R USING (CSOCI, CCAUS_SDOCU, YCALE, NPROT_DDOCU) WHERE T.CCAUS_SDOCU = @c AND T.YCALE = @y AND T.NPROT_DDOCU = @n", store);
                cmd.Parameters.AddWithValue("@c", esito.PkDocCreato.CausaleDocumento);
                cmd.Parameters.AddWithValue("@y", esito.PkDocCreato.AnnoDocumento);
                cmd.Parameters.AddWithValue("@n", esito.PkDocCreato.NumeroDocumento);
                using (var r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(new object[] { "C001", "A100", 3m, 89.90m }, new object[] { r.GetString(0), r.GetString(1), Convert.ToDecimal(r.GetValue(2)), Convert.ToDecimal(r.GetValue(3)) });
                    Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", r.GetString(4));
                    Assert.False(r.Read());
                }
            }
            SQLiteSingleConnection.Dispose();
        }
    }
}

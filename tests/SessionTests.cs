using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Login.BraneLio.Entity;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    // Run after the other classes and one at a time: their programs sync and wait on the screen, which a busy host slows past the screen's waits.
    [CollectionDefinition("Sessione", DisableParallelization = true)]
    public class Sessione { }

    // Session, menu and dashboard jobs from the program's start, on the text screen.
    [Collection("Sessione")]
    public class SessionTests : IClassFixture<MyMBServerProcess>
    {
        readonly MyMBServerProcess server;
        public SessionTests(MyMBServerProcess server) { this.server = server; }

        static string NuovaCartella()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string Sql(string home, string workspace, string db, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(home, workspace, db + ".s3db")))
            {
                c.Open();
                return Convert.ToString(new SqliteCommand(sql, c).ExecuteScalar());
            }
        }

        // A workspace whose user has the point of sale the login needs.
        static string WorkspaceConPuntoVendita(string utente)
        {
            var home = StartTests.Workspace(utente, "pw");
            Sql(home, "MyMB_TEST", "MYMB_SYS01", "UPDATE MYUTENTI SET CPVEN = 'PV1'; INSERT INTO MYPUNVEN (CSOCI, CPVEN, TPVEN) VALUES ('01', 'PV1', 'Sede')");
            return home;
        }

        // The screen that the n-th command (from 0) printed.
        static string Dopo(string schermo, int n) => schermo.Split(new[] { "\n> " }, StringSplitOptions.None)[n + 1];

        [Fact]
        public void J13J14J15IlCruscottoMostraGliIndicatoriLaSchedaAziendaEIlLayoutScelto_LaBachecaApreLAllegato()
        {
            var home = NuovaCartella();
            OrderTests.Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap CRUSCOTTO.PAGINA1\ntap CRUSCOTTO.BLOCCATI\ntap btDashboard\ntap CRUSCOTTO.FUORIFIDO\ntap btDashboard\n" +
                "tap CRUSCOTTO.VENDUTOMESE\ntap LeftButton\ntap CRUSCOTTO.NONINOLTRATI\ntap RightButton\n" +
                "tap " + Path.Combine(home, "MyMB_DEMO01", "logo_img", "logo2.png") + "\ntap info@utensilidemo.it\ntap www.utensilidemo.it\ntap COMPANYINFOPOPUP.CHIUDI\n" +
                "tap LabelImpostazioni\ntap IMPOSTAZIONICRUSCOTTO.INOLTRATI\ntap \"IMPOSTAZIONICRUSCOTTO.VAIAPAGINA 2\"\ntap IMPOSTAZIONICRUSCOTTO.CONFERMA\ntap CRUSCOTTO.PAGINA2\n" +
                "tap DASHBOARD.BACHECA\ntap foto_gray_128.png\ntap SINCRONIZZA\nanswer OK\ntap CHIUDI\nshow\n");

            // AGENTE1's MYINDSTA rows: overdue (value 322,92, one customer), over credit (1.500), blocked customers, documents not sent.
            var cruscotto = Dopo(schermo, 1);
            Assert.Contains("label - \"CRUSCOTTO.BLOCCATI\"", cruscotto);
            Assert.Contains("label - \"322,92\"", cruscotto);
            Assert.Contains("label - \"1.500\"", cruscotto);
            // The blocked cell opens the blocked customers (AGENTE1's blocked one), the over-credit cell the exposure list with AGENTE1's customer over credit.
            Assert.Matches("label titolo \"LATERALPANELVIEW.CLIENTIBLOCCATI\"[^=]*Ottica Neri snc\"", Dopo(schermo, 2));
            Assert.Matches("label titolo \"LATERALPANELVIEW.ESPOSIZIONE\"[^=]*Ferramenta Verdi srl\"[^=]*button - \"1\\.500,00\"", Dopo(schermo, 4));
            // The month's sold cell asks for the sold statistic's period; the unsent documents cell finds none on the device.
            Assert.Contains("label titolo \"SCELTAPERIODOCRUSCOTTOPOPUP.STATISTICAVENDUTO\"", Dopo(schermo, 6));
            Assert.Contains("label - \"POPUPALERT.NESSUNDOCUMENTODISPONIBILE\"", Dopo(schermo, 8));
            // The company cell's card shows the company row (MYSOCIET); its mail and web links write their intents.
            Assert.Contains("label - \"Utensili Demo spa\"\nlabel - \"Via Roma 10\"\nlabel - \"20121, Milano, MI\"", Dopo(schermo, 10));
            var intent = File.ReadAllText(Path.Combine(home, "device-intents.txt"));
            Assert.Contains("email=info@utensilidemo.it", intent);
            Assert.Contains("data=http://www.utensilidemo.it", intent);
            // The layout popup moves the sent documents' link to page 2; its confirm leaves the dashboard without it on page 1, with it on page 2.
            var pagina1 = Dopo(schermo, 17);
            Assert.DoesNotContain("label titolo \"IMPOSTAZIONICRUSCOTTO.", pagina1);
            Assert.DoesNotContain("CRUSCOTTO.INOLTRATI", pagina1);
            Assert.Contains("label - \"CRUSCOTTO.INOLTRATI\"", Dopo(schermo, 18));
            var bacheca = Dopo(schermo, 19);
            Assert.Contains("label - \"2 BACHECA.SEGNALAZIONI\"", bacheca);
            Assert.Contains("label - \"Nuovo listino\"", bacheca);
            Assert.DoesNotContain("Promozione inverno", bacheca);
            Assert.Contains("=== VisualizzatoreAllegatoView ===", Dopo(schermo, 24));
            Assert.True(File.Exists(Path.Combine(home, "MyMB_DEMO01", "cataloghi", "3.pdf")));

            // The sync tile pinned from the menu syncs, closes its view and the overdue tile shows the server's new figure.
            Sql(server.Work, "srv", "store", "UPDATE MYINDSTA SET AVALO_SNUME_1 = 411.5 WHERE KTIPO_DINST = 'SCADUTO'");
            var sincronizzato = Dopo(StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.IMPOSTAZIONI\nlongpress LATERALPANELVIEW.SINCRONIZZAZIONE\ntap MENUVIEW.CONFERMA\ntap CRUSCOTTO.OK\n" +
                "tap Sincronizzazione\ntap SINCRONIZZA\nanswer OK\nshow\n"), 8);
            Assert.Contains("label - \"411,5\"", sincronizzato);
            Assert.DoesNotContain("button - \"SINCRONIZZA\"", sincronizzato);
        }

        [Fact]
        public void J11J12J08IlPinDiClientiOccupaLoSlotVuotoChiudiTuttoChiudeLeFunzioniUscitaRiportaAlLogin()
        {
            var home = NuovaCartella();
            OrderTests.Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.ANAGRAFICHE\nlongpress LATERALPANELVIEW.CLIENTI\ntap MENUVIEW.CONFERMA\ntap CRUSCOTTO.OK\n" +
                "tap LATERALPANELVIEW.CLIENTI\ntap LATERALPANELVIEW.ANAGRAFICHE\ntap LATERALPANELVIEW.ARTICOLI\nshow\n" +
                "tap btMenu\ntap btChiudiTutto\ntap POPUPMESSAGGIOVIEW.CONFERMA_MSGCHIUDIFUNZIONI\nshow\n" +
                "tap LATERALPANELVIEW.IMPOSTAZIONI\ntap LATERALPANELVIEW.USCITA\n");

            // The first empty slot of the default layout (2, the promo list the code drops) holds the customers link.
            var voci = Sql(home, "MyMB_DEMO01", "MYMB_DOC02", "SELECT TVALO_DKEYZ FROM MYDCACHE WHERE CKEYZ = 'ItemsCruscotto'");
            var slot = Regex.Match(voci, "id=\"2\" value=\"(\\w+)\"").Groups[1].Value;
            Assert.Equal(IndicatoriFunzioniItemType.AnagraficaClienti, (IndicatoriFunzioniItemType)Enum.Parse(typeof(IndicatoriFunzioniItemType), slot));
            // Two functions open in the group, then none once the whole menu is closed.
            Assert.Contains("\n    label - \"2\"\n", Dopo(schermo, 8));
            var chiuse = Dopo(schermo, 12);
            Assert.DoesNotContain("label titolo \"LATERALPANELVIEW.", chiuse.Substring(0, chiuse.IndexOf("CRUSCOTTO.PAGINA1")));
            // J08: the menu's log-out puts the login back in front of the menu.
            Assert.DoesNotContain("button - \"ACCEDI\"", Dopo(schermo, 13));
            Assert.Contains("button - \"ACCEDI\"", Dopo(schermo, 14));

            // J04: with languages on (profile 248), the language chosen on the login before logging in is the one the login shows at the next start.
            Sql(home, "MyMB_DEMO01", "MYMB_SYS01", "INSERT INTO MYPUALFA (CSOCI, CFUNZ, NRIGA_DSEZI, CRULE, CUSER, CALFA) VALUES ('01', '9101', 248, '0', '0', 'S');" +
                "INSERT INTO ANLINGUE (BATTI, BUSAT_XDEFA, CLING, TLING) VALUES ('S', 'S', 'it-IT', 'Italiano'), ('S', 'N', 'en-GB', 'English')");
            StartTests.Run(home, "tap Italiano\ntap English\ntap POPOVERFOOTERVIEW.LBCONFERMA\ntap ACCEDI\ntap CRUSCOTTO.PAGINA1\n");
            Assert.Contains("button - \"English\"", StartTests.Run(home, ""));
        }

        // J03 with a wrong password: the saved password is not the one the server holds for AGENTE1, so the server's login check
        // refuses it; the login says why and stays, without its wait.
        [Fact]
        public void J03LaPasswordSbagliataVieneRifiutataDalServerEIlLoginResta()
        {
            var home = NuovaCartella();
            OrderTests.Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();
            Login.BraneLio.DAL.SQLite.LoginDAL.SetUtenteEPassword(new Login.BraneLio.Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(home, "MyMB_DEMO01", "MYMB.s3db") }, "AGENTE1", "sbagliata");
            SQLiteSingleConnection.Dispose();

            // ANNULLA, which the alert does not have, waits for it and leaves it open on the screen.
            var schermo = StartTests.Run(home, "tap ACCEDI\nanswer ANNULLA\nanswer OK\nshow\n");

            Assert.Contains("alert \"CONTROLLOBLOCCO.ATTENZIONE\" \"PasswordErrata\"", Dopo(schermo, 1));
            Assert.Contains("button - \"ACCEDI\"", Dopo(schermo, 3));
            Assert.DoesNotContain("busy progress", Dopo(schermo, 3));
        }

        // J02 on an empty device: the licence server at the address the base template names (127.0.0.1:8731) refuses, and
        // no workspace is made.
        [Fact]
        public void J02IlServerDelleLicenzeRifiutaEIlWorkspaceNonVieneCreato()
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MyMBServer.exe");
            using (var srv = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --port 8731 --ftp 0 --work \"" + NuovaCartella() + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                while (!srv.StandardOutput.ReadLine().StartsWith("MyMBServer on")) { }
                var home = NuovaCartella();

                string schermo;
                try { schermo = StartTests.Run(home, "type \"CODICEINSTALLAZIONE\" DEMO01\ntype \"CODICEUTENTE\" AGENTE1\ntype \"PASSWORD\" demo1\ntap CONFERMA\nanswer OK\n"); }
                finally { srv.Kill(); }

                Assert.Contains("NumeroLicenzeMaxSuperato\" [OK]", schermo);
                Assert.Empty(Directory.GetDirectories(home, "MyMB*"));
            }
        }

        [Fact]
        public void J05IlCestinoDelLoginRimuoveIlWorkspaceSoloDopoLaConferma()
        {
            var home = StartTests.Workspace("mario", "pw");

            var schermo = StartTests.Run(home, "tap trash_white_128.png\ntap RimuoviDataBaseTab\nanswer ANNULLA\ntap RimuoviDataBaseTab\nanswer PROCEDI\nanswer OK\n");

            Assert.Contains("alert \"ATTENZIONE\" \"ELIMINAZIONEWARN Workspace di prova\"", Dopo(schermo, 1));
            Assert.Contains("button - \"ACCEDI\"", Dopo(schermo, 2));
            Assert.Contains("placeholder \"CODICEINSTALLAZIONE\"", Dopo(schermo, 5));
            Assert.False(Directory.Exists(Path.Combine(home, "MyMB_TEST")));
        }

        [Fact]
        public void J10J09DalMenuHelpInviaLaRichiestaEImpostazioniRimuoveIlWorkspace()
        {
            var home = WorkspaceConPuntoVendita("mario");

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.IMPOSTAZIONI\ntap LATERALPANELVIEW.HELP\ntap SUPPORTOMYMB.INVIARICHIESTA\n" +
                "tap LATERALPANELVIEW.IMPOSTAZIONI#2\ntap RimuoviDataBaseTab\nanswer PROCEDI\nanswer OK\n");

            // The support mail names the company and the user; the settings' only panel removes the workspace.
            var intent = File.ReadAllText(Path.Combine(home, "device-intents.txt"));
            Assert.Contains("email=support@helpdesk.example", intent);
            Assert.Contains("SUPPORTOBRANELIO.UTENTE mario - Mario Rossi", intent);
            Assert.Contains("label label1 \"RIMUOVIDATABASE\"", Dopo(schermo, 4));
            Assert.Contains("placeholder \"CODICEINSTALLAZIONE\"", Dopo(schermo, 7));
            Assert.False(Directory.Exists(Path.Combine(home, "MyMB_TEST")));
        }

        [Fact]
        public void J06IlSalvataggioPerIlSupportoMandaElencoEDatabaseAllFtp()
        {
            // The server stand-in with its FTP at the port the base template names (ftp://127.0.0.1:9731).
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var work = NuovaCartella();
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MyMBServer.exe");
            using (var srv = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --port " + port + " --ftp 9731 --work \"" + work + "\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string riga;
                while ((riga = srv.StandardOutput.ReadLine()) != null && !riga.StartsWith("support FTP")) { }
                Assert.StartsWith("support FTP on", riga);
                var home = StartTests.Workspace("mario", "pw");

                var schermo = StartTests.Run(home, "tap cloud_white_128.png\ntype \"CODICEINSTALLAZIONE\" MYMBSUPPORTDB\ntype \"CODICEUTENTE\" MYMBSUPPORTDB\ntap CONFERMA\nanswer OK\n");
                srv.Kill();

                Assert.Contains("alert \"\" \"OPERAZIONETERMINATA\"", Dopo(schermo, 3));
                var cartella = Directory.GetDirectories(Path.Combine(work, "ftp")).Single();
                Assert.Contains("MyMB_TEST", File.ReadAllText(Path.Combine(cartella, "listfile.txt")));
                foreach (var db in new[] { "instance.txt", "MYMB.s3db", "MYMB_DOC02.s3db", "MYMB_LOG01.s3db", "MYMB_SYS01.s3db", "MYMB_ANA01.s3db" })
                    Assert.Equal(new FileInfo(Path.Combine(home, "MyMB_TEST", db)).Length, new FileInfo(Path.Combine(cartella, "MyMB_TEST", db)).Length);
            }
        }

        [Fact]
        public void J07LaSincronizzazioneForzataDalLoginScaricaIlDatabase()
        {
            var home = NuovaCartella();
            OrderTests.Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "longpress \"versione: 10.22 (5.286)\"\ntap SINCRONIZZA\ntap SINCRONIZZAZIONECOMPLETATA\nshow\n" +
                "tap ACCEDI\ntap LATERALPANELVIEW.IMPOSTAZIONI\ntap LATERALPANELVIEW.SINCRONIZZAZIONE\ntap CHIUDI\n");

            Assert.DoesNotContain("ERRORE", schermo);
            Assert.Contains("label - \"SINCRONIZZAZIONECOMPLETATA\"", Dopo(schermo, 2));
            // The menu's sync view closes on its CHIUDI and leaves the page without it.
            Assert.Contains("button - \"SINCRONIZZA\"", Dopo(schermo, 6));
            Assert.DoesNotContain("button - \"SINCRONIZZA\"", Dopo(schermo, 7));
        }

        [Fact]
        public void J16IlSupervisoreEscludeUnAgenteELoStatoClientiMostraSoloLAltro()
        {
            var home = WorkspaceConPuntoVendita("capo");
            Sql(home, "MyMB_TEST", "MYMB_SYS01", "ALTER TABLE MYUTENTI ADD COLUMN BSUVI_DUSER VARCHAR2; UPDATE MYUTENTI SET BSUVI_DUSER = 'S'; INSERT INTO MYAGXUTE (CSOCI, CUSER, CANAG_SAGEN) VALUES ('01', 'U1', 'AG001'), ('01', 'U1', 'AG002')");
            Sql(home, "MyMB_TEST", "MYMB_ANA01", "INSERT INTO MYAGENTI (CSOCI, CANAG_SAGEN, CAGEN, TRASO) VALUES ('01', 'AG001', 'A1', 'Mario Rossi'), ('01', 'AG002', 'A2', 'Luca Bianchi');" +
                "INSERT INTO MYCLIENT (CSOCI, CANAG_SCLIE, NCOCG, TRASO, BDELE_SCLIE, BDELE_SANAG) VALUES ('01', 'C1', 'C1', 'Ferramenta Verdi', 'S', 'S'), ('01', 'C2', 'C2', 'Edilnord', 'S', 'S');" +
                "INSERT INTO MYINDCLI (CSOCI, CANAG_SCLIE, CINDI_DCLIE, CANAG_SAGEN, CPVEN, BDELE_SCLIE, BDELE_SINDI, BUSAT_XSDLG) VALUES ('01', 'C1', '0', 'AG001', 'PV1', 'S', 'S', 'S'), ('01', 'C2', '0', 'AG002', 'PV1', 'S', 'S', 'S')");

            // The customer status of a multi-agent user lists both agents; its agent filter leaves out the first row, A2 (Luca Bianchi), and the list opened again keeps A1 only.
            const string stato = "tap LATERALPANELVIEW.STATOCLIENTI\ntap MENUVIEW.STATOCLIENTI\n";
            var schermo = StartTests.Run(home, "tap ACCEDI\n" + stato + "tap BOTTOMBARFUNCTION.IMPOSTAZIONI\ntap \"IMPOSTAZIONIAGENTIPOPUP.INCLUSI - 2\"\n" +
                "tap IMPOSTAZIONIAGENTIPOPUP.SUBAGENTE>area\ntap RightButton\ntap RightButton\n" + stato);

            Assert.Contains("label - \"2 LISTASTATOAGENTI.AGENTI\"", Dopo(schermo, 2));
            var dopo = Dopo(schermo, 9);
            Assert.Contains("label - \"1 LISTASTATOAGENTI.AGENTE\"", dopo);
            Assert.Contains("label - \"Mario Rossi\"", dopo);
            Assert.DoesNotContain("Luca Bianchi", dopo);
        }

        // J07 with the saved password no longer the server's: the database download is refused, the sync goes on past it and,
        // the photos' retry declined, ends and gives the login back instead of hanging with ANNULLA.
        [Fact]
        public void J07LaSincronizzazioneForzataColDownloadRifiutatoFinisceERidaIlLogin()
        {
            var home = NuovaCartella();
            OrderTests.Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();
            Login.BraneLio.DAL.SQLite.LoginDAL.SetUtenteEPassword(new Login.BraneLio.Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(home, "MyMB_DEMO01", "MYMB.s3db") }, "AGENTE1", "sbagliata");
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "longpress \"versione: 10.22 (5.286)\"\ntap SINCRONIZZA\nanswer NO\nshow\n");

            Assert.Contains("label - \"ERRORE\"", Dopo(schermo, 1));
            Assert.DoesNotContain("button - \"ANNULLA\"", Dopo(schermo, 3));
            Assert.Contains("button - \"ACCEDI\"", Dopo(schermo, 3));
        }
    }
}

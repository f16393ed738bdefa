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
    // Session, menu and dashboard jobs from the program's start, on the text screen.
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

        // The screen that the n-th command (from 0) printed.
        static string Dopo(string schermo, int n) => schermo.Split(new[] { "\n> " }, StringSplitOptions.None)[n + 1];

        [Fact]
        public void J13J14IlCruscottoMostraGliIndicatoriSincronizzatiELaBachecaApreLAllegato()
        {
            var home = NuovaCartella();
            OrderTests.Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap CRUSCOTTO.PAGINA1\ntap DASHBOARD.BACHECA\ntap foto_gray_128.png\ntap SINCRONIZZA\nanswer OK\ntap CHIUDI\nshow\n");

            // AGENTE1's MYINDSTA rows: overdue (value 322,92, one customer), over credit (1.500), blocked customers, documents not sent.
            var cruscotto = Dopo(schermo, 1);
            Assert.Contains("label - \"CRUSCOTTO.BLOCCATI\"", cruscotto);
            Assert.Contains("label - \"322,92\"", cruscotto);
            Assert.Contains("label - \"1.500\"", cruscotto);
            var bacheca = Dopo(schermo, 2);
            Assert.Contains("label - \"2 BACHECA.SEGNALAZIONI\"", bacheca);
            Assert.Contains("label - \"Nuovo listino\"", bacheca);
            Assert.DoesNotContain("Promozione inverno", bacheca);
            Assert.Contains("=== VisualizzatoreAllegatoView ===", Dopo(schermo, 7));
            Assert.True(File.Exists(Path.Combine(home, "MyMB_DEMO01", "cataloghi", "3.pdf")));
        }

        [Fact]
        public void J11J12IlPinDiClientiOccupaLoSlotVuotoEChiudiTuttoChiudeLeFunzioni()
        {
            var home = NuovaCartella();
            OrderTests.Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.ANAGRAFICHE\nlongpress LATERALPANELVIEW.CLIENTI\ntap MENUVIEW.CONFERMA\ntap CRUSCOTTO.OK\n" +
                "tap LATERALPANELVIEW.CLIENTI\ntap LATERALPANELVIEW.ANAGRAFICHE\ntap LATERALPANELVIEW.ARTICOLI\nshow\n" +
                "tap btMenu\ntap btChiudiTutto\ntap POPUPMESSAGGIOVIEW.CONFERMA_MSGCHIUDIFUNZIONI\nshow\n");

            // The first empty slot of the default layout (2, the promo list the code drops) holds the customers link.
            var voci = Sql(home, "MyMB_DEMO01", "MYMB_DOC02", "SELECT TVALO_DKEYZ FROM MYDCACHE WHERE CKEYZ = 'ItemsCruscotto'");
            var slot = Regex.Match(voci, "id=\"2\" value=\"(\\w+)\"").Groups[1].Value;
            Assert.Equal(IndicatoriFunzioniItemType.AnagraficaClienti, (IndicatoriFunzioniItemType)Enum.Parse(typeof(IndicatoriFunzioniItemType), slot));
            // Two functions open in the group, then none once the whole menu is closed.
            Assert.Contains("\n    label - \"2\"\n", Dopo(schermo, 8));
            var chiuse = Dopo(schermo, 12);
            Assert.DoesNotContain("label titolo \"LATERALPANELVIEW.", chiuse.Substring(0, chiuse.IndexOf("CRUSCOTTO.PAGINA1")));
        }
    }
}

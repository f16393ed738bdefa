using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    public class MenuTests
    {
        // The menu's groups and the functions this test opens, as the screen shows them (labels the workspace does not translate).
        // Left out: Impostazioni, whose title is its group's own, so a tap by text opens the group; ORDINATOERESIDUO, RICHIESTARESI,
        // CONSEGNATO, SCADENZARIO, STATOCLIENTI and SEGNALAZIONICLIENTE, which their jobs' tests open from the menu.
        static readonly string[][] Menu =
        {
            new[] { "ASSISTENZATECNICA", "CHIAMATE", "INTERVENTIINOLTRATI", "INTERVENTINONINOLTRATI" },
            new[] { "ANAGRAFICHE", "CLIENTI", "ARTICOLI", "PROSPECT", "MESCOLE" },
            new[] { "DOCUMENTI", "NUOVODOCUMENTO", "ULTIMIGESTITI", "NONINOLTRATI", "INOLTRATI", "DDT", "FATTURE", "TUTTI", "PROVVIGIONI", "RICHIESTERESOINOLTRATE" },
            new[] { "STATOCLIENTI", "ESTRATTOCONTO", "MENUVIEW.INCASSI", "RESIDUO", "RESIDUODATACONSEGNA" },
            new[] { "STATISTICHE", "PARAMETRIDILANCIO.VENDUTO", "PARAMETRIDILANCIO.MARGINE", "PARAMETRIDILANCIO.ORDINATO", "PARAMETRIDILANCIO.RESIDUO", "PARAMETRIDILANCIO.SALDATO" },
            new[] { "LIBRERIA", "CATALOGHI", "VIDEO", "TUTORIALSMYMB" },
            new[] { "IMPOSTAZIONI", "SINCRONIZZAZIONE", "HELP", "USCITA" },
        };

        // A workspace whose user has a point of sale and whose company has a model customer with its
        // agent, an order type with its default row type and the article search types.
        static string WorkspaceConfigurato()
        {
            var home = StartTests.Workspace("mario", "pw");
            Sql(home, "MYMB_SYS01", "UPDATE MYUTENTI SET CPVEN = 'PV1'; INSERT INTO MYPUNVEN (CSOCI, CPVEN, TPVEN) VALUES ('01', 'PV1', 'Sede');" +
                "INSERT INTO MYPUALFA (CSOCI, CFUNZ, NRIGA_DSEZI, CRULE, CUSER, CALFA) VALUES ('01', '9101', 138, '0', '0', 'C001');" +
                "INSERT INTO MYPUCADO (CSOCI, CRULE, CUSER, CFUNZ, NRIGA_DSEZI, CCAUS_SDOCU, BOBBL_DDEFA) VALUES ('01', '0', '0', 9101, 1, 'OC', 'S');" +
                "INSERT INTO GEFIEXFO (CSOCI, CFORM, CFIEL, CTIPO_DFIEL, NCARA_DFIEL, NRIGA_DPOSI, NCOLO_DPOSI, NLUNG, NRIGH, BATTI) VALUES " +
                "('01', 'ListaTipiRicerca', 'RicercaVeloce', 'B', 1, 1, 0, 1, 1, 'S'), ('01', 'ListaTipiRicerca', 'RicercaAvanzata', 'B', 1, 2, 0, 1, 1, 'S'), ('01', 'ListaTipiRicerca', 'Catalogo', 'B', 1, 3, 0, 1, 1, 'S')");
            Sql(home, "MYMB_ANA01", "INSERT INTO MYCLIENT (CSOCI, CANAG_SCLIE, NCOCG, TRASO, BDELE_SCLIE, BDELE_SANAG, BUSAT_XMODE) VALUES ('01', 'C001', 'C001', 'Cliente modello', 'S', 'S', 'S');" +
                "INSERT INTO MYINDCLI (CSOCI, CANAG_SCLIE, CINDI_DCLIE, BDELE_SCLIE, BDELE_SINDI, BUSAT_XSDLG, CANAG_SAGEN) VALUES ('01', 'C001', '0', 'S', 'S', 'S', 'AG001');" +
                "INSERT INTO MYAGENTI (CSOCI, CANAG_SAGEN, CAGEN, TRASO) VALUES ('01', 'AG001', 'A1', 'Mario Rossi');" +
                "INSERT INTO MYCAUDOC (CSOCI, CCAUS_SDOCU, TCAUS_SDOCU, CTIPO_DDOCU) VALUES ('01', 'OC', 'Ordine cliente', 110);" +
                "INSERT INTO MYTPRIGD (CSOCI, CTIPO_DRIGD, TTIPO_DRIGD, BTIPO_DRIGD, BTIPO_DMERC) VALUES ('01', 'NR', 'Riga normale', 'R', 'M'); INSERT INTO MYTRXCAD (CSOCI, CCAUS_SDOCU, CTIPO_DRIGD, BUSAT_XDEFA) VALUES ('01', 'OC', 'NR', 'S')");
            return home;
        }

        static void Sql(string home, string db, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(home, "MyMB_TEST", db + ".s3db")))
            {
                c.Open();
                new SqliteCommand(sql, c).ExecuteNonQuery();
            }
        }

        // What the screen shows beside the menu: the lines after its last button.
        static string[] Contenuto(string schermo) => schermo.Split('\n').SkipWhile(l => !l.Contains("btChiudiTutto")).ToArray();

        [Fact]
        public void OgniFunzioneDelMenuSiApreEMostraLaSuaVista()
        {
            var funzioni = Menu.SelectMany(g => g.Skip(1).Select(f => new[] { g[0], f }))
                .Select(p => p.Select(t => t.Contains(".") ? t : "LATERALPANELVIEW." + t).ToArray()).ToArray();
            var homes = funzioni.Select(f => WorkspaceConfigurato()).ToArray();
            var esiti = new string[funzioni.Length];
            Parallel.For(0, funzioni.Length, new ParallelOptions { MaxDegreeOfParallelism = 4 }, i =>
            {
                // "show" once more: a view that loads in the background is on the screen by then.
                var schermi = StartTests.Run(homes[i], "tap ACCEDI\ntap " + funzioni[i][0] + "\ntap " + funzioni[i][1] + "\nshow\n").Split(new[] { "\n> " }, System.StringSplitOptions.None);
                var aperta = schermi[schermi.Length - 2];
                if ((aperta + schermi[schermi.Length - 3]).Contains("Exception throw") || !Contenuto(aperta).Except(Contenuto(schermi[schermi.Length - 4])).Any())
                    esiti[i] = funzioni[i][1] + ": " + aperta;
            });

            Assert.Empty(esiti.Where(e => e != null));
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    // Statistics, catalogues and customer reports run from the start on the text screen, on a workspace synced from the
    // server stand-in's sample data (AGENTE1: customers C001 and C003 of agent AG001, articles A100 and A200).
    public class StatisticheTests : IClassFixture<MyMBServerProcess>
    {
        readonly MyMBServerProcess server;
        public StatisticheTests(MyMBServerProcess server) { this.server = server; }

        // As StartTests.Run, one command at a time: "attendi TEXT" asks the screen again (an unknown command prints it)
        // until TEXT is on it, as a user watches the sync until its end.
        string Avvia(string comandi)
        {
            var home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            OrderTests.Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();
            var exe = Path.Combine(AppContext.BaseDirectory, "../../../../016_MyMBFormsAndroid/bin/Debug/net48/MyMBForms_Android.exe");
            var psi = new ProcessStartInfo("mono", "\"" + Path.GetFullPath(exe) + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Its own temporary folder: the sync empties $TMPDIR/mymbtemp, which programs of other tests use at the same time.
            psi.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(home, "tmp")).FullName;
            var testo = new StringBuilder();
            using (var p = Process.Start(psi))
            {
                p.OutputDataReceived += (o, e) => { lock (testo) testo.Append(e.Data).Append('\n'); };
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                foreach (var riga in ("tap ACCEDI\n" + comandi).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    if (riga.StartsWith("tap ~"))
                    {
                        // "tap ~REGEX": the handle that REGEX captures on the latest screen that shows it.
                        for (var t = Stopwatch.StartNew(); !Regex.IsMatch(Letto(testo), riga.Substring(5)) && t.Elapsed < TimeSpan.FromMinutes(1); Thread.Sleep(1000))
                            p.StandardInput.WriteLine("attendi");
                        p.StandardInput.WriteLine("tap " + Regex.Matches(Letto(testo), riga.Substring(5)).Cast<Match>().LastOrDefault()?.Groups[1].Value);
                    }
                    else if (riga.StartsWith("attendi "))
                        for (var t = Stopwatch.StartNew(); !Letto(testo).Contains(riga.Substring(8)) && t.Elapsed < TimeSpan.FromMinutes(3); Thread.Sleep(2000))
                            p.StandardInput.WriteLine("attendi");
                    else
                        p.StandardInput.WriteLine(riga);
                p.StandardInput.WriteLine("quit");
                p.StandardInput.Close();
                Assert.True(p.WaitForExit(120000));
                p.WaitForExit();
            }
            return Letto(testo);
        }

        static string Letto(StringBuilder testo) { lock (testo) return testo.ToString(); }

        // The screens after each "show" (without the @handles), from the function shown beside the menu on (the menu's groups before it).
        static string[] Schermi(string testo) => testo.Split(new[] { "\n> show" }, StringSplitOptions.None).Skip(1)
            .Select(s => Regex.Replace(s.Split(new[] { "\n> " }, StringSplitOptions.None)[0], " @[^\n]*", "")).ToArray();

        static string Funzione(string schermo) => schermo.Substring(schermo.IndexOf("btChiudiTutto"));

        // The launch panel from the Statistiche group, its search, then a row of the list it leaves in its place.
        static string Lancia(string statistica) =>
            "tap LATERALPANELVIEW.STATISTICHE\ntap PARAMETRIDILANCIO." + statistica + "\ntap PANNELLOPARAMETRIFILTROSTATISTICA.CERCA\ntap Bar Sport snc\nshow\n";

        [Fact]
        public void J47VendutoEMargineDalMenuMostranoPerClienteIlVendutoEIlMargine()
        {
            var schermi = Schermi(Avvia(Lancia("VENDUTO") + Lancia("MARGINE")));

            var venduto = Funzione(schermi[0]);
            Assert.Contains("label titolo \"FUNCTIONLANCIOVENDUTO.CONSEGNATOCLIENTE\"", venduto);
            Assert.Matches("Ferramenta Verdi srl\"\\s+button - \"1\\.900,00\"", venduto);
            Assert.Matches("Bar Sport snc\"\\s+button - \"1\\.100,00\"", venduto);
            // Beside the list, the months and the year's total sold.
            Assert.Matches("LabelRiferimentoMese \"G\"\\s+button ButtonValoreAnnoCorrente \"3000\"", venduto);
            Assert.Contains("button ButtonValoreAnnoCorrente \"3.000\"", venduto);
            // The open list is an entry of its group in the menu.
            Assert.Contains("label - \"FUNCTIONLANCIOVENDUTO.CONSEGNATOCLIENTE\"", schermi[0].Substring(0, schermi[0].IndexOf("btChiudiTutto")));
            var margine = Funzione(schermi[1]);
            Assert.Contains("label titolo \"FUNCTIONLANCIOMARGINE.MARGINECLIENTE\"", margine);
            // Margin, its percentage of the sold, the sold.
            Assert.Matches("Ferramenta Verdi srl\"\\s+button - \"800,00\"\\s+button ButtonPercentuale \"42,1\"\\s+button - \"1\\.900,00\"", margine);
            Assert.Matches("Bar Sport snc\"\\s+button - \"500,00\"\\s+button ButtonPercentuale \"45,5\"\\s+button - \"1\\.100,00\"", margine);
        }

        [Fact]
        public void J48OrdinatoEResiduoDalMenuSommanoPerClienteEUnaTerzaStatisticaChiedeCosaChiudere()
        {
            var schermi = Schermi(Avvia(Lancia("ORDINATO") + Lancia("RESIDUO") + "tap LATERALPANELVIEW.STATISTICHE\ntap PARAMETRIDILANCIO.SALDATO\nshow\n"));

            var ordinato = Funzione(schermi[0]);
            Assert.Matches("Ferramenta Verdi srl\"\\s+button - \"2\\.400,00\"", ordinato);
            Assert.Matches("Bar Sport snc\"\\s+button - \"1\\.500,00\"", ordinato);
            Assert.Contains("label - \"3.900,00\"", ordinato);
            var residuo = Funzione(schermi[1]);
            Assert.Matches("Ferramenta Verdi srl\"\\s+button - \"1\\.300,00\"", residuo);
            Assert.Matches("Bar Sport snc\"\\s+button - \"800,00\"", residuo);
            Assert.Contains("label - \"2.100,00\"", residuo);
            // Beside the list, the months: January's undelivered.
            Assert.Matches("label - \"G\"\\s+button - \"2\\.100\"", residuo);
            // The group holds two open statistics: the third asks which one to close.
            Assert.Contains("Raggiunto il limite massimo di funzioni contemporanee", schermi[2]);
        }

        [Fact]
        public void J48OrdinatoPiuResiduoDalMenuSommaPerClienteEIlSuoRaggruppatoMostraIGruppiEIlTotaleUnaVolta()
        {
            var schermi = Schermi(Avvia(Lancia("ORDINATOERESIDUO") + "tap expand_black_50.png>button\ntap FUNCTIONSTATISTICAORDINATOCLIENTE.RAGGRUPPAMENTI\nshow\n"));

            var cliente = Funzione(schermi[0]);
            Assert.Matches("Ferramenta Verdi srl\"\\s+button - \"1\\.300,00\"", cliente);
            Assert.Matches("Bar Sport snc\"\\s+button - \"800,00\"", cliente);
            Assert.Contains("label - \"2.100,00\"", cliente);
            // Bar Sport's articles in one group, then the footer: 1 group, 2 articles, 800,00 (the BLL's grand-total row is no group).
            var raggruppata = Funzione(schermi[1]);
            Assert.Contains("list ListView 1 rows", raggruppata);
            Assert.Matches("label - \"1\"\\s+label - \"2\"\\s+label - \"800,00\"", raggruppata);
        }

        [Fact]
        public void J49SaldatoDalMenuSommaIlConsegnatoERiapertoSegnaLaStatisticaGiaAperta()
        {
            var schermi = Schermi(Avvia(Lancia("SALDATO") + "tap expand_black_50.png>button\nshow\ntap LATERALPANELVIEW.STATISTICHE\ntap PARAMETRIDILANCIO.SALDATO\nshow\n"));

            var saldato = Funzione(schermi[0]);
            Assert.Matches("Ferramenta Verdi srl\"\\s+button - \"1\\.100,00\"", saldato);
            Assert.Matches("Bar Sport snc\"\\s+button - \"700,00\"", saldato);
            Assert.Contains("label - \"1.800,00\"", saldato);
            // Beside the list, the months and the year's total paid.
            Assert.Matches("LISTADATIMENSILISALDATO.TOT\"\\s+button - \"1\\.800\"", saldato);
            // Full screen, the same two customers.
            Assert.Contains("list ListView 2 rows", Funzione(schermi[1]));
            Assert.Contains("FUNZIONEAPERTA", Funzione(schermi[2]));
        }

        // The area of the article link on the first page of catalogue 11, under the page's image.
        const string Link = "tap ~11-1-H\\.jpg\"\\n\\s*area - (@[^\\n]+)\n";

        [Fact]
        public void J50ICataloghiScaricatiDallaSincronizzazioneSiSfoglianoEDalLinkDellArticoloSiOrdina()
        {
            var schermi = Schermi(Avvia("tap LATERALPANELVIEW.IMPOSTAZIONI\ntap LATERALPANELVIEW.SINCRONIZZAZIONE\nattendi SINCRONIZZAZIONECATALOGHI\ntap SINCRONIZZA\nattendi SINCRONIZZAZIONETERMINATA\nanswer OK\n" +
                "tap LATERALPANELVIEW.LIBRERIA\ntap LATERALPANELVIEW.CATALOGHI\ntap CAT12\nshow\ntap CATALOGOCONTENT.LIBRERIA\ntap CAT11\n" +
                "tap search_black_75.png\ntype \"entry#2\" 3\nshow\ntap search_black_75.png\ntype \"entry#2\" 7\nshow\ntap RightButton\ntype \"entry#2\" 1\n" +
                Link + Link + "tap +\ntap \"DESIDERATO.AGGIUNGIALCARRELLO (1)\"\ntap CATALOGOCONTENT.CARRELLO\nshow\n"));

            Assert.Contains("label - \"VISUALIZZATORECATALOGO.PAGINA 1 VISUALIZZATORECATALOGO.DI 2\"", Funzione(schermi[0]));
            Assert.Contains("cataloghi/12/12-1-H.jpg\"", Funzione(schermi[0]));
            // The page selector turns to the last page, and refuses one the catalogue does not have.
            Assert.Contains("label - \"VISUALIZZATORECATALOGO.PAGINA 3 VISUALIZZATORECATALOGO.DI 3\"", Funzione(schermi[1]));
            Assert.Contains("cataloghi/11/11-3-H.jpg\"", Funzione(schermi[1]));
            Assert.Contains("label - \"VISUALIZZATORECATALOGO.ERRORESELEZIONEPAGINA 1 VISUALIZZATORECATALOGO.APAGINA 3\"", schermi[2]);
            // The article linked on page 1, opened twice from the page, goes with one piece from the wish list to the catalogue's cart.
            var carrello = Funzione(schermi[3]);
            Assert.Contains("label - \"1 ARTICOLI\"", carrello);
            Assert.Matches("label - \"TR-100\"\\s+label - \"Trapano 800W\"", carrello);
            Assert.Matches("CARRELLOLATERAL.TOTALE\"\\s+button - \"109,68\"", carrello);
        }

        [Fact]
        public void J51IVideoEITutorialDegliAvvisiScaricatiDallaSincronizzazioneSiElencanoESiGuardano()
        {
            var schermi = Schermi(Avvia("tap LATERALPANELVIEW.IMPOSTAZIONI\ntap LATERALPANELVIEW.SINCRONIZZAZIONE\nattendi SINCRONIZZAZIONECATALOGHI\ntap SINCRONIZZA\nattendi SINCRONIZZAZIONETERMINATA\nanswer OK\n" +
                "tap LATERALPANELVIEW.LIBRERIA\ntap LATERALPANELVIEW.TUTORIALSMYMB\nshow\ntap LATERALPANELVIEW.LIBRERIA\ntap LATERALPANELVIEW.VIDEO\ntap Benvenuto in azienda\nshow\n"));

            Assert.Matches("label - \"Documenti\"\\s+label - \"22\"\\s+label - \"Il nuovo ordine\"\\s+label - \"00:02:45\"", Funzione(schermi[0]));
            Assert.Contains("label - \"Benvenuto in azienda\"", Funzione(schermi[1]));
            Assert.Contains("cataloghi/21.mp4\"", Funzione(schermi[1]));
        }

        [Fact]
        public void J52LaSegnalazioneDelClienteCompilataESalvataArrivaAlServerConLInvio()
        {
            var schermi = Schermi(Avvia("tap LATERALPANELVIEW.SEGNALAZIONI\ntap LATERALPANELVIEW.SEGNALAZIONICLIENTE\ntap FUNCTIONSEGNALAZIONI.SELEZIONARECLIENTE\n" +
                "type \"Filtro\" verdi\ntap Ferramenta Verdi srl\ntap FUNCTIONSEGNALAZIONI.CARICASEGNALAZIONI\ntap CELLTIPOSEGNALAZIONE.SCHEDAAPPLICAZIONE\n" +
                "tap LISTASEGNALAZIONI.NUOVO\ntype \"entry#1\" Perdita dal raccordo\ntap FORMDYNAMICCLASS.SALVA\nshow\n" +
                "tap LISTASEGNALAZIONI.INVIOSEGNALAZIONI\nattendi INOLTROSEGNALAZIONI\ntap SINCRONIZZA\nattendi SINCRONIZZAZIONETERMINATA\nanswer OK\n"));

            Assert.Matches("label - \"Applicazione\"\\s+button - \"[^\"]+\"\\s+button - \"LISTASEGNALAZIONI.DAINVIARE\"", Funzione(schermi[0]));
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(server.Work, "srv", "store.s3db")))
            {
                c.Open();
                var inviata = (string)new SqliteCommand("SELECT PAYLOAD FROM SRV_OBJ WHERE USERID = 'AGENTE1'", c).ExecuteScalar();
                Assert.Contains("\"StringValue\":\"C001\"", inviata);
                Assert.Contains("\"StringValue\":\"Perdita dal raccordo\"", inviata);
            }
        }

        // The saved report selected, the bottom bar's PDF lights up and opens the report's PDF in the viewer, mailed from there to the
        // sample's returns address; a second report, its PDF made in the same run (the file name Segnalazione.pdf repeats), carries
        // its own technical report typed in the form, not the first one's, and its typed thickness and picked article (the first
        // report, its article left empty, still makes its PDF).
        [Fact]
        public void J52IlPdfDellaSegnalazioneSelezionataSiApreNelVisualizzatoreESiInviaPerMail()
        {
            var testo = Avvia("tap LATERALPANELVIEW.SEGNALAZIONI\ntap LATERALPANELVIEW.SEGNALAZIONICLIENTE\ntap FUNCTIONSEGNALAZIONI.SELEZIONARECLIENTE\n" +
                "type \"Filtro\" verdi\ntap Ferramenta Verdi srl\ntap FUNCTIONSEGNALAZIONI.CARICASEGNALAZIONI\ntap CELLTIPOSEGNALAZIONE.SCHEDAAPPLICAZIONE\n" +
                "tap LISTASEGNALAZIONI.NUOVO\ntype \"entry#1\" Perdita dal raccordo\ntype \"editor\" Raccordo da sostituire\ntap FORMDYNAMICCLASS.SALVA\nselect RefillableSegnalazioniListView 0\nshow\n" +
                "tap BOTTOMBARFUNCTION.PDF\nshow\ntap mail_black_256.png\nback\ntap CELLTIPOSEGNALAZIONE.SCHEDAAPPLICAZIONE\ntap LISTASEGNALAZIONI.NUOVO\n" +
                "type \"entry#1\" Tubo piegato\ntype \"editor\" Tubo da raddrizzare\ntype \"DYNAMICFIELD.MATERIALERICEVENTESPESSORE1>entry\" 12\ntype \",>entry\" 5\n" +
                "tap DYNAMICFIELD.CODICEARTICOLOSUMATERIALE1-1>button\ntype \"RICERCAARTICOLIPOPUP.FILTRO\" trapano\nselect RICERCAARTICOLIPOPUP.PULISCI>list 0\ntap RICERCAARTICOLIPOPUP.CONFERMA\n" +
                "tap FORMDYNAMICCLASS.SALVA\nselect RefillableSegnalazioniListView 0\ntap BOTTOMBARFUNCTION.PDF\ntap mail_black_256.png\n");
            var schermi = Schermi(testo);

            Assert.Contains("icon ImagePDF source \"filepdf_white_128.png\"", Funzione(schermi[0]));
            Assert.Contains("=== VisualizzatoreAllegatoView ===\nlabel - \"Segnalazione\"", schermi[1]);
            var mail = Regex.Matches(testo, @"mail: to=resi@utensilidemo\.it cc= subject=Segnalazione attachments=(.*Segnalazione\.pdf)");
            Assert.Equal(2, mail.Count);
            var pagina = string.Concat(PdfTests.Pagine(mail[1].Groups[1].Value));
            foreach (var campo in new[] { "SchedaApplicazione", "Data invio:Da inviare", "Ferramenta Verdi srl", "Ag. A1", "01234567890", "SCHEDAAPPLICAZIONE.RAPPORTOTECNICO", "Tubo da raddrizzare", "12,5", "TR-100 - Trapano 800W" })
                Assert.Contains(campo + "|", pagina);
            Assert.DoesNotContain("Raccordo da sostituire", pagina);
        }

        // Another month picked beside the sold list: the customer picked again shows that month's articles, not the year's.
        [Fact]
        public void J47UnAltroMeseDelVendutoMostraGliArticoliDelClienteInQuelMese()
        {
            var schermi = Schermi(Avvia(Lancia("VENDUTO") + "tap FUNCTIONVENDUTOCLIENTE.CARICAARTICOLI\nshow\ntap ButtonValoreAnnoCorrente#2\n" +
                "tap Bar Sport snc\ntap FUNCTIONVENDUTOCLIENTE.CARICAARTICOLI\nshow\n"));

            Assert.Matches("\"Trapano 800W\"\\s+button - \"800,00\"", Funzione(schermi[1]));
            var febbraio = Funzione(schermi[2]);
            Assert.Matches("label - \"febbraio \\d+\"", febbraio);
            Assert.Matches("\"Trapano 800W\"\\s+button - \"0,00\"", febbraio);
        }

        // The residual by customer launched again while open, confirmed: the open one is closed and the new one listed once in its group.
        [Fact]
        public void J48ResiduoPerClienteRilanciatoChiudeQuelloApertoENeApreUno()
        {
            var schermi = Schermi(Avvia(Lancia("RESIDUO") + "tap LATERALPANELVIEW.STATISTICHE\ntap PARAMETRIDILANCIO.RESIDUO\ntap FUNCTIONLANCIOSTATISTICA.CLIENTE\n" +
                "tap RightButton\ntap PANNELLOPARAMETRIFILTROSTATISTICA.CERCA\ntap Bar Sport snc\nshow\n"));

            var residuo = Funzione(schermi[1]);
            Assert.Contains("label titolo \"FUNCTIONLANCIOSTATISTICARESIDUO.STATISTICARESIDUOCLIENTE\"", residuo);
            Assert.Matches("Bar Sport snc\"\\s+button - \"800,00\"", residuo);
            Assert.Single(Regex.Matches(schermi[1].Substring(0, schermi[1].IndexOf("btChiudiTutto")), "label - \"FUNCTIONLANCIOSTATISTICARESIDUO.STATISTICARESIDUOCLIENTE\""));
        }
    }
}

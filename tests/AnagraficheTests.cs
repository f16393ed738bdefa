using System.IO;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    // Customers, articles and compounds from the menu, on the text screen, on the server stand-in's sample data.
    public class AnagraficheTests : IClassFixture<MyMBServerProcess>
    {
        readonly MyMBServerProcess server;
        public AnagraficheTests(MyMBServerProcess server) { this.server = server; }

        string Schermo(string comandi)
        {
            var home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(home);
            OrderTests.Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();
            // The company-data service's setting points at the stand-in's port.
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(home, "MyMB_DEMO01", "MYMB.s3db")))
            {
                c.Open();
                var cmd = new SqliteCommand("UPDATE MYCONFIG SET TVALO=@u WHERE CPARA='URL_CERVED'", c);
                cmd.Parameters.AddWithValue("@u", server.Url + "Cerved");
                Assert.Equal(1, cmd.ExecuteNonQuery());
            }
            return StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.ANAGRAFICHE\n" + comandi);
        }

        static string Dopo(string schermo, string comando) => schermo.Substring(schermo.LastIndexOf("> " + comando));

        // The customer search finds the filter's customer (it carries J17), whose links open the due dates, the statement and
        // the status (whose PDF holds the exposure) of the customer.
        [Fact]
        public void J18DaiCollegamentiDelClienteSiApronoScadenzarioEstrattoContoEStato()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.CLIENTI\ntype \"Filtro\" verdi\ntap Ferramenta Verdi srl\ntap RICERCACLIENTI.<COLLEGAMENTI\n" +
                                  "tap PULSANTICOLLEGAMENTI.BSCADENZARIOCLIENTE\nshow\ntap SCADENZARIOCLIENTEPOPUP.CHIUDI\n" +
                                  "tap PULSANTICOLLEGAMENTI.BESTRATTOCONTO\ntap ESTRATTOCONTOPOPUP.CHIUDI\n" +
                                  "tap PULSANTICOLLEGAMENTI.BSTATOCLIENTE\ntap STATOCLIENTEPOPUP.OPENPDFESPOSIZIONECOMMAND\n");

            Assert.Contains("322,92", Dopo(schermo, "show"));
            Assert.Contains("label - \"Totale Partita - 31 / 2024\"", Dopo(schermo, "tap PULSANTICOLLEGAMENTI.BESTRATTOCONTO"));
            Assert.Contains("label - \"527,70\"", Dopo(schermo, "tap PULSANTICOLLEGAMENTI.BSTATOCLIENTE"));
            Assert.Contains("=== VisualizzatoreAllegatoView ===", Dopo(schermo, "tap STATOCLIENTEPOPUP.OPENPDFESPOSIZIONECOMMAND"));
        }

        // Last sold needs an article: the order's article links open it for the order's customer (the customer's panel passes no article).
        [Fact]
        public void J18LUltimoVendutoSiApreDaiCollegamentiDellArticoloNelDocumentoDelCliente()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.DOCUMENTI\ntap LATERALPANELVIEW.NUOVODOCUMENTO\ntype \"Filtro\" verdi\ntap Ferramenta Verdi srl\n" +
                                  "tap SELEZIONECLIENTI.CREADOCUMENTO\ntype \"Filtro\" TR-100\ntap Trapano 800W\ntap GESTIONEORDINEMVVM.<COLLEGAMENTI\n" +
                                  "tap PANNELLOCOLLEGAMENTIARTICOLO.ARTICOLO>PULSANTICOLLEGAMENTI.BULTIMOVENDUTO\n");

            var popup = Dopo(schermo, "tap PANNELLOCOLLEGAMENTIARTICOLO.ARTICOLO>PULSANTICOLLEGAMENTI.BULTIMOVENDUTO");
            Assert.Contains("label titolo \"ULTIMOVENDUTOPOPUP.ULTIMOVENDUTO\"", popup);
            Assert.Contains("button - \"DT 2025 9\"", popup);
            Assert.Contains("button - \"80,75\"", popup);
        }

        // The article registry finds the filter's article (it carries J19), whose links button opens the card, the stock by warehouse
        // and the incoming goods (none for TR-100).
        [Fact]
        public void J20IlPulsanteCollegamentiApreSchedaGiacenzeEArriviDellArticoloScelto()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.ARTICOLI\ntype \"Filtro\" TR-100\ntap Trapano 800W\ntap GESTIONEORDINEMVVM.<COLLEGAMENTI\n" +
                                  "tap PULSANTICOLLEGAMENTI.BSCHEDAARTICOLO\nshow\ntap SCHEDAARTICOLOPOPUP.LBCHIUDI\n" +
                                  "tap PULSANTICOLLEGAMENTI.BDISPONIBILITAARTICOLI\ntap ARRIVOMERCEPOPUP.ARRIVOMERCE\ntap ARRIVOMERCEPOPUP.CHIUDI\n" +
                                  "type \"Filtro\" AV-200\ntap Avvitatore 18V\ntap GESTIONEORDINEMVVM.<COLLEGAMENTI\ntap PULSANTICOLLEGAMENTI.BARTICOLIINARRIVO\n");

            Assert.Contains("\"89,90\"", Dopo(schermo, "type \"Filtro\" TR-100"));
            Assert.Contains("label - \"PULSANTICOLLEGAMENTI.BDOCUMENTOTECNICO\"", Dopo(schermo, "tap GESTIONEORDINEMVVM.<COLLEGAMENTI"));
            var scheda = Dopo(schermo, "show");
            Assert.Contains("label titolo \"SCHEDAARTICOLOPOPUP.SCHEDAARTICOLO\"", scheda);
            Assert.Contains("label - \"TR-100  - Trapano 800W\"", scheda);
            var giacenze = Dopo(schermo, "tap PULSANTICOLLEGAMENTI.BDISPONIBILITAARTICOLI");
            Assert.Contains("list ListViewDisponibilita 1 rows", giacenze);
            Assert.Contains("label - \"PV1 - Magazzino centrale\"\n    button - \"10\"", giacenze);
            Assert.Contains("PANNELLOCARICAMENTOLISTA.NESSUNARTICOLOTROVATO", Dopo(schermo, "tap ARRIVOMERCEPOPUP.ARRIVOMERCE"));
            var arrivi = Dopo(schermo, "tap PULSANTICOLLEGAMENTI.BARTICOLIINARRIVO");
            Assert.Contains("label - \"AV-200\"", arrivi);
            Assert.Contains("button - \"03/06/2024\"\n    button - \"OF/2024/12\"", arrivi);
            Assert.Contains("label - \"20\"", arrivi);
        }

        [Fact]
        public void J22LeRicetteSonoElencateEQuellaNuovaSiAggiunge()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.MESCOLE\nshow\ntap LBCREANUOVO\ntype \"DESCRIZIONE\" Mescola tallone\ntap CONFERMA\ntype \"CODICE\" RIC-300\ntap CONFERMA\nshow\n");

            Assert.Contains("list ContentListaRicette 2 rows", schermo);
            // Without a code the new recipe cannot be confirmed.
            Assert.Contains("> tap CONFERMA\nnot on screen: CONFERMA", schermo);
            var dopo = Dopo(schermo, "show");
            Assert.Contains("list ContentListaRicette 3 rows", dopo);
            Assert.Contains("label - \"RIC-300\"", dopo);
            Assert.Contains("entry - \"3 / 3\"", dopo);
        }

        // A layer of a compound made on the device offers Aggiungi: the article picked in the search is listed in the layer
        // with the layer's totals, and again when the compound is opened anew; the company compound's layer lists its
        // components with its totals and offers no Aggiungi.
        [Fact]
        public void J22LoStratoDellaMescolaNuovaAggiungeIlComponenteCercato()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.MESCOLE\ntap RIC-100\ntap LBCREANUOVO#2\ntype \"DESCRIZIONE\" Spalla rinforzata\ntap CONFERMA\n" +
                                  "tap Spalla rinforzata\ntap Aggiungi\ntype CERCA TR-100\nselect ListaArticoli 0\ntap LBCONFERMA\ntap Base battistrada\ntap Spalla rinforzata\n");

            Assert.Matches("list SuperLista 1 rows\n *\\[0\\]\n *label - \"TR-100\"(\n.*){3}\n *label - \"1\"\n", Dopo(schermo, "tap LBCONFERMA"));
            Assert.Matches("list SuperLista 1 rows\n *\\[0\\]\n *label - \"TR-100\"", Dopo(schermo, "tap Spalla rinforzata"));
            Assert.Matches("list SuperLista 2 rows\n *\\[0\\]\n *label - \"AV-200\"(\n.*){8}\n *label - \"2\"\n(.*\n){3} *label <LabelTitle>", Dopo(schermo, "tap Base battistrada"));
        }

        // A definitive recipe lists its own compounds (MYDISBAS); one added to it is listed beside them.
        [Fact]
        public void J22LaRicettaDefinitivaElencaLeSueMescoleEQuellaAggiunta()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.MESCOLE\ntap RIC-100\ntap LBCREANUOVO#2\ntype \"DESCRIZIONE\" Spalla rinforzata\ntap CONFERMA\n");

            Assert.Matches("list ContentListaMescole 2 rows\n.*\n.*\n *label - \"Base battistrada\"", Dopo(schermo, "tap RIC-100"));
            var dopo = Dopo(schermo, "tap CONFERMA");
            Assert.Contains("list ContentListaMescole 3 rows", dopo);
            Assert.Contains("label - \"Spalla rinforzata\"", dopo);
        }

        // A compound created after one was modified (a copy, which carries a code) gets no fields of that one.
        [Fact]
        public void J22LaMescolaNuovaDopoUnaModificaNonNePrendeIlCodice()
        {
            var home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var ws = OrderTests.Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.ANAGRAFICHE\ntap LATERALPANELVIEW.MESCOLE\ntap RIC-100\ntap Base battistrada\ntap LBCOPIAMESCOLA\n" +
                                 "type CODICE X1\ntype DESCRIZIONE Spalla\ntap CONFERMA\ntap Copia_Spalla\ntap LBMODIFICA\ntap CONFERMA\n" +
                                 "tap LBCREANUOVO#2\ntype DESCRIZIONE Tallone\ntap CONFERMA\n");

            using (var c = new SqliteConnection("Data Source=" + Path.Combine(ws, "MYMB_DOC02.s3db")))
            {
                c.Open();
                Assert.Equal("c_X1", new SqliteCommand("SELECT CDIBA FROM A_MYDISBAS WHERE TDIBA='Copia_Spalla'", c).ExecuteScalar());
                Assert.Equal(System.DBNull.Value, new SqliteCommand("SELECT CDIBA FROM A_MYDISBAS WHERE TDIBA='Tallone'", c).ExecuteScalar());
            }
        }

        // The compound's PDF made twice in one run: the second Mescola.pdf is written over the first and holds the second compound.
        [Fact]
        public void J22IlPdfDellaMescolaSiRifaNellaStessaSessione()
        {
            var home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var ws = OrderTests.Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.ANAGRAFICHE\ntap LATERALPANELVIEW.MESCOLE\ntap RIC-100\ntap Base battistrada\n" +
                                               "tap LATERALPANELVIEW.PDF\nback\ntap Battistrada invernale\ntap LATERALPANELVIEW.PDF\n");

            Assert.StartsWith("> tap LATERALPANELVIEW.PDF\n=== VisualizzatoreAllegatoView ===", Dopo(schermo, "tap LATERALPANELVIEW.PDF"));
            Assert.Contains("|Mescola : Battistrada invernale|", string.Concat(PdfTests.Pagine(Path.Combine(ws, "Mescola.pdf"))));
        }

        // With the company-data lookup on, a VAT number it does not know is refused; a known one fills the new prospect's form.
        // A search of the list that matches no prospect shows the no-results state and a total of 0.
        [Fact]
        public void J21IlProspectDellaPartitaIvaTrovataSiSalvaESiElenca()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.PROSPECT\ntap Crea prospect\ntype \"Obbligatorio\" 09999999999\ntap Cerca\n" +
                                  "type \"Obbligatorio\" 03344556677\ntap Cerca\ntap Nuovo Prospect\ntap NUOVOPROSPECT.CONFERMA\ntap FUNCTIONRICERCAPROSPECT.OK\nshow\n" +
                                  "type LISTAPROSPECT.FILTRO zzzz\n");

            Assert.Contains("La Partita IVA selezionata non risulta essere corretta", schermo);
            var modulo = Dopo(schermo, "tap NUOVOPROSPECT.CONFERMA");
            Assert.Contains("entry - \"03344556677\"", modulo);
            var elenco = Dopo(schermo, "show");
            Assert.Contains("label - \"Bar Centrale snc\"", elenco);
            Assert.Contains("label - \"Via Dante 3  Como ()\"", elenco);
            Assert.Contains("list - 0 rows @LISTAPROSPECT.PULISCI>list\nlabel LabelIndicator \"LISTAPROSPECT.NESSUNPROSPECTTROVATO\"\nlabel - \"0\"", Dopo(schermo, "type LISTAPROSPECT.FILTRO zzzz"));
        }

        // A VAT number typed anew after a found one is searched again, not made a prospect with the found company's data.
        [Fact]
        public void J21LaPartitaIvaRiscrittaDopoLaRicercaSiCercaDiNuovo()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.PROSPECT\ntap Crea prospect\ntype \"Obbligatorio\" 03344556677\ntap Cerca\n" +
                                  "type \"Obbligatorio\" 09999999999\ntap RightButton\n");

            Assert.Contains("La Partita IVA selezionata non risulta essere corretta", Dopo(schermo, "tap RightButton"));
        }

        // A prospect made on the device is deleted from its Gestione popup: the deletion is confirmed and the list no longer holds it.
        [Fact]
        public void J21IlProspectEliminatoEsceDallElenco()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.PROSPECT\ntap Crea prospect\ntype \"Obbligatorio\" 03344556677\ntap Cerca\ntap Nuovo Prospect\n" +
                                  "tap NUOVOPROSPECT.CONFERMA\ntap FUNCTIONRICERCAPROSPECT.OK\ntap Bar Centrale snc\ntap Gestione\ntap NUOVOPROSPECT.ELIMINA\n" +
                                  "tap RightButton\ntap FUNCTIONRICERCAPROSPECT.OK\nshow\n");

            Assert.Contains("FUNCTIONRICERCAPROSPECT.PROSPECTELIMINATO", Dopo(schermo, "tap RightButton"));
            var elenco = Dopo(schermo, "show");
            Assert.Contains("list - 0 rows", elenco);
            Assert.DoesNotContain("Bar Centrale snc", elenco);
        }

        // J22: the recipes' date button sorts them by creation date (tapped twice, ascending: AFM 42 of 15/01/24 before RIC-100 of 12/03/24).
        [Fact]
        public void J22IlBottoneDataOrdinaLeRicettePerData()
        {
            var schermo = Schermo("tap LATERALPANELVIEW.MESCOLE\ntap DATA\ntap DATA\nshow\n");
            Assert.Matches("list ContentListaRicette 2 rows\n.*\n *label - \"AFM 42\"", Dopo(schermo, "show"));
        }

        // J22: the compounds' cost button sorts them by cost (tapped once, descending): with a standard cost of 10 for TR-100,
        // Battistrada invernale (all TR-100) costs 10 and Base battistrada (40% TR-100) 4, so 10 comes before 4.
        [Fact]
        public void J22IlBottoneCostoOrdinaLeMescolePerCosto()
        {
            var home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var ws = OrderTests.Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();
            foreach (var (db, sql) in new[] { ("MYMB_ART01.s3db", "INSERT INTO MYCOSSTD (CSOCI, OARTI, CTIPO_DCOSD, ACOST_DMATE_C) VALUES ('01', 'A100', 'CSMP', 10)"),
                                              ("MYMB_DOC01.s3db", "INSERT INTO MYLEGAMI (CSOCI, OARTI, NDIBA, NPOSI_DLEGA, OARTI_SCOMP, NNOTA_DLEGA_1, NNOTA_DLEGA_2, SUTIL, FUTIL) " +
                                                                  "VALUES ('01', 'R100', 2, 1, 'A100', 100, 100, '2024-01-01 00:00:00', '2099-12-31 00:00:00')") })
                using (var c = new SqliteConnection("Data Source=" + Path.Combine(ws, db)))
                {
                    c.Open();
                    Assert.Equal(1, new SqliteCommand(sql, c).ExecuteNonQuery());
                }

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.ANAGRAFICHE\ntap LATERALPANELVIEW.MESCOLE\ntap RIC-100\ntap COSTO\n");
            Assert.Matches("list ContentListaMescole 2 rows\n.*\n.*\n *label - \"Battistrada invernale\"\n *label - \"10\"", Dopo(schermo, "tap COSTO"));
        }
    }
}

using System;
using System.IO;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    public class OrderTests : IClassFixture<MyMBServerProcess>
    {
        readonly MyMBServerProcess server;
        public OrderTests(MyMBServerProcess server) { this.server = server; }

        // A workspace MyMB_DEMO01 laid as Platform.Init and SetAmbienteDAL leave it and synced from the stand-in as AGENTE1 (once a run),
        // copied under home, then logged in as the login view does.
        static string sincronizzato;

        internal static Ambiente Workspace(string home, string url)
        {
            // An earlier test's workspace connection closes before this one opens.
            SQLiteSingleConnection.Dispose();
            if (sincronizzato == null)
                sincronizzato = Task.Run(() => Sincronizza(NuovaCartella(), url)).Result;
            var ws = Path.Combine(home, "MyMB_DEMO01");
            foreach (var f in Directory.GetFiles(sincronizzato, "*", SearchOption.AllDirectories))
            {
                var dest = Path.Combine(ws, f.Substring(sincronizzato.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(f, dest);
            }
            // The copy names the server it was synced from (MYPUPRNT row 6); each test class's calls go to its own server, alive while its tests run.
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(ws, "MYMB_SYS01.s3db")))
            {
                c.Open();
                var cmd = new SqliteCommand("UPDATE MYPUPRNT SET TPRNT = @u WHERE CFUNZ = 9101 AND NRIGA_DSEZI = 6", c);
                cmd.Parameters.AddWithValue("@u", url);
                cmd.ExecuteNonQuery();
            }
            File.WriteAllText(Path.Combine(ws, "instance.txt"), new Instance
            {
                CodiceSocietario = "01", CodiceInstallazione = "DEMO01", Descrizione = "Azienda demo", Folder = ws, IsDefault = true
            }.XmlSerializeToString());
            var amb = Ambiente(ws);
            new MyMBForms_Android.Platform().SetAmbienteDAL(amb, true);
            Login.BraneLio.Ambiente.ambienteCorrente = amb;
            amb.UtenteCorrente = GestioneSoggetto.GetUtente(amb, "01", "AGENTE1");
            amb.UtenteCorrente.CodiceInstallazione = "DEMO01";
            amb.FolderInstance = "MyMB_DEMO01";
            CacheUtility.InitCache();
            CacheUtility.GetClientiCache(amb, true);
            CacheUtility.GetAgenteCache(amb, true);
            return amb;
        }

        static Ambiente Ambiente(string ws) => new Ambiente
        {
            baseDirectory = ws, SQLiteConnectionString = "Data Source=" + Path.Combine(ws, "MYMB.s3db") + ";Version=3", CodiceSocietario = "01", CodiceFunzione = 9101,
            UtenteCorrente = new Utente { Codice = "AGENTE1", Password = "demo1", CodiceInstallazione = "DEMO01", CodiceSocietario = "01" }
        };

        static string Sincronizza(string dir, string url)
        {
            var ws = Path.Combine(dir, "MyMB_DEMO01");
            Directory.CreateDirectory(ws);
            var amb = Ambiente(ws);
            var platform = new MyMBForms_Android.Platform();
            platform.Init(amb);
            platform.SetAmbienteDAL(amb, true);
            Login.BraneLio.Ambiente.ambienteCorrente = amb;
            GestioneLogin.SetUtenteEPassword(amb, "AGENTE1", "demo1");
            var download = new DownloadDBZip2(url + "Service/", amb.UtenteCorrente);
            var fine = new TaskCompletionSource<string>();
            download.eventoTerminato += () => fine.TrySetResult(null);
            download.eventoErrore += m => fine.TrySetResult(m);
            download.start();
            Assert.True(fine.Task.Wait(120000));
            Assert.Null(fine.Task.Result);
            SQLiteSingleConnection.Dispose();
            return ws;
        }

        static string NuovaCartella()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void J24DalMenuIlClienteSceltoApreIlSuoCarrelloSulloSchermo()
        {
            var home = NuovaCartella();
            Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.DOCUMENTI\ntap LATERALPANELVIEW.NUOVODOCUMENTO\ntype \"Filtro\" verdi\ntap Ferramenta Verdi srl\ntap SELEZIONECLIENTI.CREADOCUMENTO\nshow\n");

            var carrello = schermo.Substring(schermo.LastIndexOf("> show"));
            Assert.Contains("label titolo \" - Ferramenta Verdi srl\"", carrello);
            Assert.Contains("label - \"ORDINEMAINCONTENT.TOTALE\"", carrello);
        }

        // J24 with the order type not flagged as default (MYPUCADO): the only type is taken and the customer's cart opens all the same.
        [Fact]
        public void J24ConLaSolaCausaleNonDiDefaultIlClienteSceltoApreIlSuoCarrello()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();
            Valore(Path.Combine(ws, "MYMB_SYS01.s3db"), "UPDATE MYPUCADO SET BOBBL_DDEFA = 'N'");

            var schermo = StartTests.Run(home, NuovoOrdine + "show\n");

            Assert.Contains("label titolo \" - Ferramenta Verdi srl\"", schermo.Substring(schermo.LastIndexOf("> show")));
        }

        // From the menu to Ferramenta Verdi's cart (J24), and two TR-100 at 89,90 searched, added and shown in the cart.
        const string NuovoOrdine = "tap ACCEDI\ntap LATERALPANELVIEW.DOCUMENTI\ntap LATERALPANELVIEW.NUOVODOCUMENTO\ntype \"Filtro\" verdi\ntap Ferramenta Verdi srl\ntap SELEZIONECLIENTI.CREADOCUMENTO\n";
        const string DueTrapani = "type \"Filtro\" TR\ntap +\ntap +\ntap RICERCAARTICOLI.AGGIUNGIALCARRELLO\ntap ORDINEMAINCONTENT.CARRELLO\n";

        static string Valore(string db, string sql)
        {
            using (var c = new SqliteConnection("Data Source=" + db + ";Version=3"))
            {
                c.Open();
                return Convert.ToString(new SqliteCommand(sql, c).ExecuteScalar(), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        // J25 with a harmless mistake on the way: the packages' quantity emptied on the keypad cannot be confirmed, and the cart gets only
        // what the search then adds.
        [Fact]
        public void J25DalMenuGliArticoliCercatiEntranoNelCarrelloCoiTotali()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, NuovoOrdine + "type \"Filtro\" zzz\nshow\ntap RICERCAARTICOLI.OK\n"
                + "type \"Filtro\" TR\ntap TR-100>0\ntap 1,00>0,00\ntap TASTIERINOPOPUP.AC>2\ntap plus_black_128.png>button\nshow\ntap TASTIERINOPOPUP.CHIUDI\ntap SCONTIEIMBALLI.CHIUDI\n"
                + DueTrapani + "show\n");

            // A search that finds nothing says so; the one that finds TR-100 lists only it.
            var nessuno = schermo.Substring(schermo.IndexOf("> show"));
            Assert.Contains("RICERCAARTICOLI.NESSUNARTICOLOTROVATO", nessuno.Substring(0, nessuno.IndexOf("> tap")));
            // The packages' keypad over the discounts popup, its quantity emptied with the backspace: it shows 0 and offers no OK.
            var tastierino = schermo.Substring(schermo.IndexOf("> show", schermo.IndexOf("> tap TASTIERINOPOPUP.AC>2")));
            tastierino = tastierino.Substring(0, tastierino.IndexOf("> tap TASTIERINOPOPUP.CHIUDI"));
            Assert.Matches("button - \"0\"[^\n]*\nbutton - \"TASTIERINOPOPUP.AC\"", tastierino);
            Assert.DoesNotContain("TASTIERINOPOPUP.OK", tastierino);
            var carrello = schermo.Substring(schermo.LastIndexOf("> show"));
            Assert.Contains("label - \"TR-100\"", carrello);
            Assert.DoesNotContain("AV-200", carrello);
            Assert.Contains("label - \"179,80\"", carrello);
            foreach (var totale in new[] { "179,8", "39,56", "219,36" })
                Assert.Contains("button - \"" + totale + "\"", carrello);
            Assert.Equal("A100 2 89.9", Valore(Path.Combine(ws, "MYMB_DOC02.s3db"), "SELECT OARTI || ' ' || QMOMA_DDOCU || ' ' || APREZ_IVALU FROM A_MYRIGDOC").Replace(".0 ", " "));
        }

        // J26 with the close popup's defaults (definitive, immediate send, PDF): the header is closed and released, sent to the
        // server's store (J31 from the close popup) with the number the server gives, and its PDF (J27) carries that number,
        // the cart's one line once and the totals; the viewer shares and mails it. The document's note typed in the notes panel's popup is
        // saved in the header, sent with it and printed in the PDF.
        [Fact]
        public void J26IlDocumentoChiusoEConfermatoVaInSedeEnelPdfCoiTotali()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, NuovoOrdine + "tap NOTEORDINE.NOTEDOCUMENTO>area\ntype \"NOTARIFERIMENTOCLIENTEPOPUP.NOTATESTATA>entry\" Consegna al magazzino\n"
                + "tap NOTARIFERIMENTOCLIENTEPOPUP.CONFERMA\n" + DueTrapani + "tap CARRELLOARTICOLI.CONFERMA\ntap POPUPCHIUSURADOCUMENTO.CONFERMA\ntap SINCRONIZZA\nanswer OK\n"
                + "tap CHIUDI\ntap CONFIGURAZIONESTAMPAORDINEPDFPOPUP.CONFERMA\ntap share_black_75.png\ntap mail_black_256.png\nshow\n");

            var doc = Path.Combine(ws, "MYMB_DOC02.s3db");
            Assert.Equal("S N 99 Consegna al magazzino", Valore(doc, "SELECT BCHIU_DTESD || ' ' || BSOSP || ' ' || NSTAT_DINOL || ' ' || TNOTA_DDOCU FROM A_MYTESDOC"));
            var numero = Valore(doc, "SELECT CCAUS_SDOCU || '/' || YCALE || '/' || NPROT_DDOCU FROM A_MYTESDOC");
            Assert.Equal("C001 Consegna al magazzino", Valore(Path.Combine(server.Work, "srv", "store.s3db"), "SELECT CANAG_SCLIE || ' ' || TNOTA_DDOCU FROM MYORCLTE WHERE CCAUS_SDOCU || '/' || YCALE || '/' || NPROT_DDOCU = '" + numero + "'"));
            Assert.Contains("=== VisualizzatoreAllegatoView ===", schermo.Substring(schermo.LastIndexOf("> show")));
            var pdf = Assert.Single(Directory.GetFiles(ws, "Facsimile Ordine-*.pdf"));
            var testo = string.Concat(PdfTests.Pagine(pdf));
            Assert.Contains(numero + "  - ", testo);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(testo, @"\|TR-100\|"));
            Assert.Contains("|219,36|", testo);
            Assert.Contains(" Consegna al magazzino|", testo);
            var intenti = File.ReadAllText(Path.Combine(home, "device-intents.txt"));
            Assert.Contains("type=application/pdf", intenti);
            Assert.Matches(@"mail: .*attachments=.*Facsimile Ordine-.*\.pdf", intenti);
        }

        // J26 with a customer's order reference beyond the range of an Int32, typed in the notes panel's popup: the order's send
        // fails on the device, which marks the order in error and unsent, and the sync still ends with its alert.
        [Fact]
        public void J26UnRiferimentoClienteTroppoLungoLasciaIlDocumentoInErroreELaSincronizzazioneFinisce()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, NuovoOrdine + "tap NOTEORDINE.NOTEDOCUMENTO>area\ntype \"NOTARIFERIMENTOCLIENTEPOPUP.PROTOCOLLO>entry\" 3000000000\n"
                + "tap NOTARIFERIMENTOCLIENTEPOPUP.CONFERMA\n" + DueTrapani + "tap CARRELLOARTICOLI.CONFERMA\ntap POPUPCHIUSURADOCUMENTO.CONFERMA\ntap SINCRONIZZA\nanswer OK\nshow\n");

            Assert.Contains("alert \"\" \"SINCRONIZZAZIONETERMINATA\"", schermo);
            Assert.Equal("0 S 3000000000", Valore(Path.Combine(ws, "MYMB_DOC02.s3db"), "SELECT NSTAT_DINOL || ' ' || BERRO_DINOL || ' ' || NDOCU FROM A_MYTESDOC"));
        }

        // J31 from the unsent list: the order closed as definitive for a later send is listed under its customer; its Invio opens the
        // sync screen, whose SINCRONIZZA sends it to the server's store with the number the server gives; the device marks it sent
        // and the list, reloaded, is empty.
        [Fact]
        public void J31DaiNonInoltratiIlDocumentoDefinitivoVaInSede()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, NuovoOrdine + DueTrapani + "tap CARRELLOARTICOLI.CONFERMA\ntap POPUPCHIUSURADOCUMENTO.IMMEDIATO>area\ntap POPUPCHIUSURADOCUMENTO.SI>area\ntap POPUPCHIUSURADOCUMENTO.CONFERMA\n"
                + "tap btMenu\ntap LATERALPANELVIEW.NONINOLTRATI\ntap PANNELLOPARAMETRIFILTRODOCUMENTI.CERCA\ntap 1#2\ntap FUNCTIONDOCUMENTI.CARICADOCUMENTI\nselect ListView 0\n"
                + "tap TABLISTADOCUMENTINONINOLTRATIMVVMVIEW.INVIO\ntap SINCRONIZZA\nanswer OK\ntap CHIUDI\nshow\n");

            var doc = Path.Combine(ws, "MYMB_DOC02.s3db");
            Assert.Equal("S N 99", Valore(doc, "SELECT BCHIU_DTESD || ' ' || BSOSP || ' ' || NSTAT_DINOL FROM A_MYTESDOC"));
            var numero = Valore(doc, "SELECT CCAUS_SDOCU || '/' || YCALE || '/' || NPROT_DDOCU FROM A_MYTESDOC");
            Assert.Equal("C001", Valore(Path.Combine(server.Work, "srv", "store.s3db"), "SELECT CANAG_SCLIE FROM MYORCLTE WHERE CCAUS_SDOCU || '/' || YCALE || '/' || NPROT_DDOCU = '" + numero + "'"));
            Assert.Contains("list lstClienti 0 rows", schermo.Substring(schermo.LastIndexOf("> show")));
        }

        // J29 from the close popup: ELIMINA shows its warning, CONFERMA takes the header and its rows out of SQLite and closes the cart.
        [Fact]
        public void J29EliminaDalPopupDiChiusuraTogliePoiTestataERighe()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, NuovoOrdine + DueTrapani + "tap CARRELLOARTICOLI.CONFERMA\ntap POPUPCHIUSURADOCUMENTO.ELIMINA\nshow\ntap POPUPCHIUSURADOCUMENTO.CONFERMA\nshow\n");

            var avviso = schermo.Substring(schermo.IndexOf("> show"));
            Assert.Contains("POPUPCHIUSURADOCUMENTO.MESSAGGIO", avviso.Substring(0, avviso.IndexOf("> tap")));
            Assert.DoesNotContain("Ferramenta Verdi srl", schermo.Substring(schermo.LastIndexOf("> show")));
            var doc = Path.Combine(ws, "MYMB_DOC02.s3db");
            Assert.Equal("0 0", Valore(doc, "SELECT (SELECT COUNT(*) FROM A_MYTESDOC) || ' ' || (SELECT COUNT(*) FROM A_MYRIGDOC)"));
        }

        // J37 from the menu: the new return request's "Crea nuovo reso" gives the customer a return cart, whose PDF is refused while its row
        // has no note; the row's note popup lists what was sold of it (the server's delivery notes), one ticked and a note typed; closed, the
        // return is listed among the definitive ones and its PDF, holding the note and the ticked delivery note, is mailed from the viewer to
        // the sample's returns address.
        [Fact]
        public void J37LaRichiestaDiResoColVendutoENotaVaNelPdfAllIndirizzoResi()
        {
            var home = NuovaCartella();
            Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.DOCUMENTI\ntap LATERALPANELVIEW.RICHIESTARESI\ntap Crea nuovo reso\ntype \"Filtro\" verdi\ntap Ferramenta Verdi srl\n"
                + "tap SELEZIONECLIENTI.CREADOCUMENTO\n" + DueTrapani + "tap BOTTOMBARFUNCTION.PDF\nshow\ntap RightButton\ntap TR-100\ntap NOTEORDINE.NOTAPERRESO\ntap ULTIMOVENDUTOPOPUP.NETTO>area\ntap Note di Riga\n"
                + "type \"Note di Riga, minimo 5 caratteri>editor\" Motore difettoso\ntap RightButton\ntap CARRELLOARTICOLI.CONFERMA\ntap RightButton\ntap StackUscita\ntap RightButton\n"
                + "tap LATERALPANELVIEW.DOCUMENTI\ntap LATERALPANELVIEW.RICHIESTARESI\nshow\nselect LISTADOCUMENTIRICHIESTARESO.CAUSALE>list 0\ntap BOTTOMBARFUNCTION.PDF\n"
                + "tap CONFIGURAZIONESTAMPAORDINEPDFPOPUP.CONFERMA\ntap mail_black_256.png\n");

            var rifiuto = schermo.Substring(schermo.IndexOf("> show"));
            rifiuto = rifiuto.Substring(0, rifiuto.IndexOf("> tap"));
            Assert.Contains("label - \"Non è possibile creare il PDF perché sono presenti delle righe di reso senza nota.\"", rifiuto);
            Assert.DoesNotContain("CONFIGURAZIONESTAMPAORDINEPDFPOPUP", rifiuto);
            Assert.Contains("label testo \"Definitivi - 1\"", schermo.Substring(schermo.LastIndexOf("> show")));
            var intenti = File.ReadAllText(Path.Combine(home, "device-intents.txt"));
            var pdf = System.Text.RegularExpressions.Regex.Match(intenti, @"mail: to=resi@utensilidemo\.it .*attachments=(.*\.pdf)").Groups[1].Value;
            var testo = string.Concat(PdfTests.Pagine(pdf));
            Assert.Contains(" Motore difettoso|", testo);
            Assert.Matches(@"DT/2026/16 - Qt.\. : 2 ", testo);
        }

        // J37 on a provisional return whose row also holds a gift text (an "O" description row): reopened from the list, the row's
        // note popup takes a ticked delivery note and a note, and its confirm saves the note beside the gift text, which stays.
        [Fact]
        public void J37LaNotaPerResoTieneLeAltreDescrizioniDellaRiga()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();
            const string Resi = "tap ACCEDI\ntap LATERALPANELVIEW.DOCUMENTI\ntap LATERALPANELVIEW.RICHIESTARESI\n";
            StartTests.Run(home, Resi + "tap Crea nuovo reso\ntype \"Filtro\" verdi\ntap Ferramenta Verdi srl\ntap SELEZIONECLIENTI.CREADOCUMENTO\n" + DueTrapani);
            var doc = Path.Combine(ws, "MYMB_DOC02.s3db");
            Valore(doc, "INSERT INTO A_MYDEADOC (CSOCI, OELEN, NPROG_IELEN, NRIGA_DDOCU, NRIGA_DDEAG, TRIGA_DDEAG, BTIPO_DDEAG) "
                + "SELECT CSOCI, OELEN, NPROG_IELEN, NRIGA_DDOCU, 10, 'Omaggio campione', 'O' FROM A_MYRIGDOC");

            StartTests.Run(home, Resi + "tap CELLALISTADOCUMENTINONINOLTRATI.PROVVISORIO>area\ntap TABLISTADOCUMENTINONINOLTRATIMVVM.MODIFICA\ntap TR-100\n"
                + "tap NOTEORDINE.NOTAPERRESO\ntap ULTIMOVENDUTOPOPUP.NETTO>area\ntap Note di Riga\ntype \"Note di Riga, minimo 5 caratteri>editor\" Motore difettoso\ntap RightButton\n");

            Assert.Equal("O Omaggio campione|D Motore difettoso", Valore(doc, "SELECT GROUP_CONCAT(BTIPO_DDEAG || ' ' || TRIGA_DDEAG, '|') FROM (SELECT * FROM A_MYDEADOC ORDER BY NRIGA_DDEAG)"));
        }

        // J38: the sent returns list Ferramenta Verdi's return held by the server (the sample's RS/4) and, loaded, its line.
        [Fact]
        public void J38IResiInoltratiElencanoIlResoDelServerConLaSuaRiga()
        {
            var home = NuovaCartella();
            Workspace(home, server.Url);
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.DOCUMENTI\ntap LATERALPANELVIEW.RICHIESTERESOINOLTRATE\ntap PANNELLOPARAMETRIFILTRODOCUMENTI.CERCA\n"
                + "tap - Ferramenta Verdi srl>button\ntap FUNCTIONDOCUMENTI.CARICADOCUMENTI\ntap LISTADOCUMENTIINOLTRATI.DAEVADERE - 1\nselect LISTADOCTABINOLTRATI.RESO>list 0\n"
                + "tap FUNCTIONDOCUMENTI.CARICAARTICOLI\nshow\n");

            var righe = schermo.Substring(schermo.LastIndexOf("> show"));
            Assert.Contains("label terzo \"RS/2024/4\"", righe);
            Assert.Matches("label - \"TR-100\"\n.*\n    button - \"1\"", righe);
        }

        // J30 from the menu's document list (Tutti): a provisional order of Ferramenta Verdi passes, by the document's change-customer link
        // and the customer search popup, to Bar Sport; then its duplicate link copies it, lines and all, to Ferramenta Verdi in a cart.
        [Fact]
        public void J30DallaListaDocumentiCambioClienteEDuplica()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, NuovoOrdine + DueTrapani + "tap CARRELLOARTICOLI.CONFERMA\ntap POPUPCHIUSURADOCUMENTO.DEFINITIVO>area\n"
                + "tap POPUPCHIUSURADOCUMENTO.SI>area\ntap POPUPCHIUSURADOCUMENTO.CONFERMA\ntap btMenu\ntap LATERALPANELVIEW.TUTTI\ntap PANNELLOPARAMETRIFILTRODOCUMENTI.CERCA\n"
                + "tap - Ferramenta Verdi srl>button\ntap FUNCTIONDOCUMENTI.CARICADOCUMENTI\nselect ListView 0\ntap destro\ntap PULSANTICOLLEGAMENTI.BCAMBIOCLIENTE\n"
                + "type \"RICERCACLIENTIPOPUP.FILTRO\" bar\ntap Bar Sport snc\ntap RICERCACLIENTIPOPUP.CONFERMA\ntap MESSAGGIORICALCOLOPREZZATURA.CONFERMA\n"
                + "tap - Bar Sport snc>button\ntap FUNCTIONDOCUMENTI.CARICADOCUMENTI\nselect ListView 0\ntap destro\ntap PULSANTICOLLEGAMENTI.BDUPLICAORDINE\n"
                + "type \"RICERCACLIENTIPOPUP.FILTRO\" verdi\ntap Ferramenta Verdi srl\ntap RICERCACLIENTIPOPUP.CONFERMA\ntap MESSAGGIORICALCOLOPREZZATURA.CONFERMA\nshow\n");

            Assert.Contains("label titolo \" - Ferramenta Verdi srl\"", schermo.Substring(schermo.LastIndexOf("> show")));
            Assert.Equal("C001 A100 2|C003 A100 2", Valore(Path.Combine(ws, "MYMB_DOC02.s3db"), "SELECT GROUP_CONCAT(R, '|') FROM (SELECT T.CANAG_SCLIE || ' ' || R.OARTI || ' ' || CAST(R.QMOMA_DDOCU AS INTEGER) AS R FROM A_MYTESDOC T JOIN A_MYRIGDOC R ON R.OELEN = T.OELEN ORDER BY 1)"));
        }

        // J28 from the menu: the article registry is the model customer's cart, whose close offers delete, select a customer or the
        // new-customer sheet (the synced profile's parameter 241, the sheet's fields GEFIEXFO and MYPUFIXF 'SchedaCliente'); the sheet's
        // PDF prints the typed name, and confirming saves the sheet as a ticket of the document and opens the close popup. Deleting the
        // document there unlinks its sheet: the next model-customer cart, which takes the same number, offers the three choices again, and
        // its sheet's Chiudi gives the cart back without storing a ticket.
        [Fact]
        public void J28LaChiusuraDelClienteModelloOffreLaSchedaNuovoClienteColSuoPdf()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, "tap ACCEDI\ntap LATERALPANELVIEW.ANAGRAFICHE\ntap LATERALPANELVIEW.ARTICOLI\ntype \"Filtro\" TR\ntap +\ntap RICERCAARTICOLI.AGGIUNGIALCARRELLO\n"
                + "tap ORDINEMAINCONTENT.CARRELLO\ntap CARRELLOARTICOLI.CONFERMA\nshow\ntap GESTIONEORDINEMVVM.SCHEDANUOVOCLIENTE\ntap RightButton\n"
                + "type \"OBBLIGATORIO\" Nuova Ditta srl\ntap BOTTOMBARFUNCTION.PDF\nshow\nback\ntap LBCONFERMA\nshow\ntap POPUPCHIUSURADOCUMENTO.ELIMINA\ntap RightButton\n"
                + "tap LATERALPANELVIEW.ANAGRAFICHE\ntap LATERALPANELVIEW.ARTICOLI\ntype \"Filtro\" TR\ntap +\ntap RICERCAARTICOLI.AGGIUNGIALCARRELLO\ntap ORDINEMAINCONTENT.CARRELLO\ntap CARRELLOARTICOLI.CONFERMA\nshow\n"
                + "tap GESTIONEORDINEMVVM.SCHEDANUOVOCLIENTE\ntap RightButton\ntype \"OBBLIGATORIO\" Altra Ditta srl\ntap LBCHIUDI\nshow\n");

            var schermi = schermo.Split(new[] { "> show" }, StringSplitOptions.None);
            var scelte = "list - 3 rows @GESTIONEORDINEMVVM.CREADOCUMENTO>list\n  [0]\n    label - \"GESTIONEORDINEMVVM.ELIMINADOCUMENTO\"\n  [1]\n    label - \"GESTIONEORDINEMVVM.SELEZIONARECLIENTE\"\n"
                + "  [2]\n    label - \"GESTIONEORDINEMVVM.SCHEDANUOVOCLIENTE\"";
            Assert.Contains(scelte, schermi[1]);
            Assert.Contains("=== VisualizzatoreAllegatoView ===", schermi[2]);
            var testo = string.Concat(PdfTests.Pagine(Assert.Single(Directory.GetFiles(ws, "SchedaNuovoCliente_*.pdf"))));
            Assert.Contains("|Nuova Ditta srl|", testo);
            Assert.Contains("POPUPCHIUSURADOCUMENTO.CHIUDIDOCUMENTO", schermi[3]);
            Assert.Contains(scelte, schermi[4]);
            Assert.DoesNotContain("label titolo \"Scheda Nuovo Cliente\"", schermi[5]);
            Assert.Contains("label titolo \"C000 - Cliente modello\"", schermi[5]);
            Assert.Equal("Nuova Ditta srl 0", Valore(Path.Combine(ws, "MYMB_DOC02.s3db"), "SELECT GROUP_CONCAT(TNOTA_SALFA_00 || ' ' || OELEN_DDOCU, '|') FROM A_MYTICKTE"));
        }

        // J26 from the close popup, draft chosen and then send-later unticked: sending now makes the document definitive; it is closed
        // and the sync is offered at once.
        [Fact]
        public void J26TogliereInvioSuccessivoAlProvvisorioLoRendeDefinitivoEDaInviare()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();

            var schermo = StartTests.Run(home, NuovoOrdine + DueTrapani + "tap CARRELLOARTICOLI.CONFERMA\ntap POPUPCHIUSURADOCUMENTO.DEFINITIVO>area\n"
                + "tap POPUPCHIUSURADOCUMENTO.IMMEDIATO>area\ntap POPUPCHIUSURADOCUMENTO.CONFERMA\nshow\n");

            Assert.Contains("button - \"SINCRONIZZA\"", schermo.Substring(schermo.LastIndexOf("> show")));
            Assert.Equal("S N", Valore(Path.Combine(ws, "MYMB_DOC02.s3db"), "SELECT BCHIU_DTESD || ' ' || BSOSP FROM A_MYTESDOC"));
        }

        // J25 with no discount editable (user profile 286-291 'N'): on net pricing the discounts popup says the net price cannot be
        // changed, and a tap on the net price opens no keypad.
        [Fact]
        public void J25IlPrezzoNettoBloccatoNonApreIlTastierino()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();
            Valore(Path.Combine(ws, "MYMB_SYS01.s3db"), "INSERT INTO MYPUALFA (CSOCI, CFUNZ, NRIGA_DSEZI, CRULE, CUSER, CALFA) VALUES ('01', '9101', 286, '0', '0', 'N'), "
                + "('01', '9101', 287, '0', '0', 'N'), ('01', '9101', 288, '0', '0', 'N'), ('01', '9101', 289, '0', '0', 'N'), ('01', '9101', 290, '0', '0', 'N'), ('01', '9101', 291, '0', '0', 'N')");

            var schermo = StartTests.Run(home, NuovoOrdine + "type \"Filtro\" TR\ntap TR-100>0\ntap SCONTIEIMBALLI.PREZZATURA\ntap SCONTI.PREZZATURANETTO\ntap 89,90#5\nshow\n");

            var popup = schermo.Substring(schermo.LastIndexOf("> show"));
            Assert.DoesNotContain("TASTIERINOPOPUP", popup);
            Assert.Contains("Attenzione, il prezzo netto non risulta modificabile", popup);
        }

        // J27's print settings with the price choice locked (user profile 382 'S') for a customer address that wants no net-only
        // prices (BPRNT_IFATT 'N'): the popup shows the gross, discounts and net layout as the one locked, as it prints.
        [Fact]
        public void J27LaSceltaPrezziBloccataMostraLordoScontiNettoPerLIndirizzoSenzaSoloNetto()
        {
            var home = NuovaCartella();
            var ws = Workspace(home, server.Url).baseDirectory;
            SQLiteSingleConnection.Dispose();
            Valore(Path.Combine(ws, "MYMB_SYS01.s3db"), "INSERT INTO MYPUALFA (CSOCI, CFUNZ, NRIGA_DSEZI, CRULE, CUSER, CALFA) VALUES ('01', '9101', 382, '0', '0', 'S')");
            Valore(Path.Combine(ws, "MYMB_ANA01.s3db"), "UPDATE MYINDCLI SET BPRNT_IFATT = 'N' WHERE CANAG_SCLIE = 'C001'");

            var popup = StartTests.Run(home, NuovoOrdine + DueTrapani + "tap BOTTOMBARFUNCTION.PDF\nshow\n");

            popup = popup.Substring(popup.LastIndexOf("> show"));
            Assert.Contains("switch - off @CONFIGURAZIONESTAMPAORDINEPDFPOPUP.ISVISUALIZZASOLONETTO>switch", popup);
            Assert.Contains("switch - off @CONFIGURAZIONESTAMPAORDINEPDFPOPUP.ISVISUALIZZASOLONETTONONMODIFICABILE>switch", popup);
            Assert.Contains("switch - on @CONFIGURAZIONESTAMPAORDINEPDFPOPUP.ISVISUALIZZALORDOSCONTINETTONONMODIFICABILE>switch", popup);
        }

        // The last ordered of an article (the order's Chiamate Web), sorted on Netto: descending by the net price's value, 89 before 80
        // before 9, not by its text. The sample data opens no such popup (no settings 462/465, no MYUOXART row), so the rows are given here.
        [Fact]
        public void UltimoOrdinatoPerNettoOrdinaIPrezziPerValore()
        {
            Workspace(NuovaCartella(), server.Url);
            Xamarin.Forms.Forms.Init(null, null);
            RigaOrdineConInfo Riga(decimal netto) => new RigaOrdineConInfo { PkDoc = new ChiaveDocumento("OC", 2024, 1), DataRegistrazioneDoc = "2024-03-15", PrezzaturaImputata = new Prezzatura { PrezzoInValuta = netto } };
            var popup = new BraneLio.Forms.PopUpMvvm.UltimoOrdinato.UltimoOrdinatoPopUpViewModel(new TestataOrdine { ClienteDoc = new Cliente { CodiceInterno = "C001" } },
                new RigaOrdine { art = new Articolo { CodiceInterno = "A100" } }, new System.Collections.Generic.List<RigaOrdineConInfo> { Riga(80), Riga(9), Riga(89) });

            popup.OrderByPrezzoNettoCommand.Execute(null);

            Assert.Equal(new[] { 89m, 80m, 9m }, popup.UltimoOrdinatoCompleteCollection.ConvertAll(c => c.RigaOrdineConInfo.PrezzaturaImputata.PrezzoInValuta));
        }
    }
}

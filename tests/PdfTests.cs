/*
 * Tests that the PDF generators of GeneraPDF write files whose page text holds the expected
 * strings. Each test builds a temporary workspace with Workspace, which installs a proxy
 * environment answering from a handler dictionary and switches to Italian culture. It then calls
 * one generator and reads the file back as workspace/name.pdf through Pagine. Assertions match
 * whole shown strings between '|' marks. The tests share static state (Ambiente.ambienteCorrente,
 * CurrentCulture, CacheUtility.LabelDictionary, the single SQLite connection), which Dispose and
 * the last test partly reset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.BraneLio.PdfViewer.iOSu;
using Xunit;

namespace BraneLio.Tests
{
    public class PdfTests : IDisposable
    {
        /// <summary>
        /// Captured when the instance is built, before Workspace switches CurrentCulture to it-IT,
        /// so Dispose can put it back.
        /// </summary>
        readonly CultureInfo cultura = CultureInfo.CurrentCulture;
        /// <summary>
        /// xUnit builds one instance per test and disposes it afterwards, so labels loaded by one
        /// test never reach the next. Later tests therefore run with an empty label dictionary.
        /// </summary>
        public void Dispose() { CultureInfo.CurrentCulture = cultura; CacheUtility.LabelDictionary = new Dictionary<string, string>(); }

        // Stands in for the environment and its DALs: a call answers from the handler with the
        // method's name, an interface with another stand-in, else an empty value.
        class Finto : RealProxy
        {
            /// <summary>
            /// Keyed by method name only, so overloads share one entry; property getters are
            /// reached as "get_" names, as with get_baseDirectory.
            /// </summary>
            readonly Dictionary<string, Func<object[], object>> h;
            public Finto(Type t, Dictionary<string, Func<object[], object>> h) : base(t) { this.h = h; }
            public override IMessage Invoke(IMessage msg)
            {
                var m = (IMethodCallMessage)msg;
                var rt = ((System.Reflection.MethodInfo)m.MethodBase).ReturnType;
                object ret;
                // A handler wins over every other rule and receives the call's arguments in
                // declaration order.
                if (h.TryGetValue(m.MethodName, out var f)) ret = f(m.Args);
                else if (rt.IsInterface) ret = new Finto(rt, h).GetTransparentProxy();
                else if (rt == typeof(void) || rt == typeof(string)) ret = null;
                else ret = rt.IsValueType || rt.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(rt) : null;
                // The arguments go back unchanged, so out and ref parameters keep the values they
                // came in with.
                return new ReturnMessage(ret, m.Args, m.ArgCount, m.LogicalCallContext, m);
            }
        }

        /// <summary>
        /// Each call makes a new randomly named temp directory, so files from different tests never
        /// collide. It also writes into the caller's dictionary, adding get_baseDirectory; the
        /// generators are expected to write name + ".pdf" there.
        /// </summary>
        static string Workspace(Dictionary<string, Func<object[], object>> h)
        {
            var dir = Path.Combine(Path.GetTempPath(), "MyMB_" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "logo_img"));
            // Writes the fixed bytes as logo_img/logo2.png inside the workspace; one test deletes
            // this folder again.
            File.WriteAllBytes(Path.Combine(dir, "logo_img", "logo2.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
            h["get_baseDirectory"] = a => dir;
            // Replaces the global environment, so it must run before any generator call.
            Ambiente.ambienteCorrente = (IAmbiente)new Finto(typeof(IAmbiente), h).GetTransparentProxy();
            // With it-IT, 1234.56 formats as "1.234,56", the form the assertions look for.
            CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            return dir;
        }

        // The text of each page, from the strings its content stream shows.
        internal static List<string> Pagine(string file)
        {
            var reader = new PdfReader(file);
            var pagine = new List<string>();
            // iTextSharp numbers pages from 1.
            for (int p = 1; p <= reader.NumberOfPages; p++)
            {
                // Reads the raw content stream, so only string operands count. Text split across
                // several show operators arrives as separate tokens.
                var tok = new PrTokeniser(reader.GetPageContent(p));
                var sb = new StringBuilder();
                while (tok.NextToken())
                    if (tok.TokenType == PrTokeniser.TK_STRING) sb.Append(tok.StringValue).Append('|');
                pagine.Add(sb.ToString());
            }
            // Closes the reader so the file is released.
            reader.Close();
            return pagine;
        }

        [Fact]
        public void CopiaCommissioneSoloResiduoRipeteLaTestataSuOgniPaginaEChiudeConITotaliDellaTestata()
        {
            var dir = Workspace(new Dictionary<string, Func<object[], object>>());
            // Each label key "CopiaCommissionePDF.X" maps to X, so labels print as bare words.
            CacheUtility.LabelDictionary = "Ordine: Agente: DataConsegna: DaConfermare PIva: Cliente: Indirizzo: Pagamento: Porto: Tel: Email: Riga Articolo UM Quantita PrezzoLordo Sconti PrezzoNetto ValoreRiga IVA TotImponibile TotImposta TotDocumento"
                .Split(' ').ToDictionary(k => "CopiaCommissionePDF." + k, k => k);
            var testata = new TestataOrdine
            {
                IsDefinitivoOProvvisorio = true,
                ClienteDoc = new Cliente { Codice = "C001", RagioneSociale = "Rossi Ricambi Srl" },
                AgenteDoc = new Agente { Codice = "AG1", RagioneSociale = "Bianchi" },
                TotaliDocumento = new[] { 1000m, 220m, 1234.56m }
            };
            // Twenty rows; row 7 has no residual quantity, and the assertions expect it absent.
            var righe = Enumerable.Range(1, 20).Select(i => new RigaOrdine
            {
                IdRiga = i,
                TipoVisualizzazione = TipoVisualizzazioneRiga.Articolo,
                art = new Articolo { Codice = "ART" + i.ToString("00"), Descrizione = "Articolo " + i, UM = "PZ" },
                Nota = "",
                QuantitaImputata = 2,
                QuantitaResiduaDaPreparare = i == 7 ? 0 : 1
            }).ToList();

            var nome = new GeneraPDF().CopiaCommisionePDF("Copia", testata, righe, false, true, false, false, false, false, false, true, false);

            var pagine = Pagine(Path.Combine(dir, nome + ".pdf"));
            // The twenty rows are expected to spill onto exactly two pages.
            Assert.Equal(2, pagine.Count);
            // The customer header is expected on every page.
            Assert.All(pagine, p => Assert.Contains("|C001 - Rossi Ricambi Srl|", p));
            Assert.Contains("|ART20|", pagine[1]);
            Assert.DoesNotContain(pagine, p => p.Contains("|ART07|"));
            // The document total 1234.56 is expected only on the last page.
            Assert.Contains("|1.234,56|", pagine[1]);
            Assert.DoesNotContain("|1.234,56|", pagine[0]);
        }

        [Fact]
        public void EsposizioneSenzaCaparreMostraIlCodiceFiscaleEIlTotaleCalcolato()
        {
            var dir = Workspace(new Dictionary<string, Func<object[], object>>
            {
                ["GetEsposizione"] = a => new Esposizione { EsposizioneRimessaTotale = 1000.00m, OrdiniNonEvasiDaScadere = 300m, Caparre = 100m, AccontiNonFatturati = 50m, FidoTotale = 2000m },
                ["GetProfiloUtenteAlfanumerico"] = a => (int)a[3] == 427 ? "N" : null
            });
            // Marked with isPersonaFisicaOGiuridica true; the assertions expect the fiscal code to
            // be shown and the VAT number to be absent.
            var cliente = new Cliente { Codice = "C002", Cognome = "Verdi", Nome = "Mario", isPersonaFisicaOGiuridica = true, CodiceFiscale = "VRDMRA70A01H501X", PartitaIVA = "01234567890" };

            var nome = new GeneraPDF().PDFEsposizione(cliente);

            var pagina = Assert.Single(Pagine(Path.Combine(dir, nome + ".pdf")));
            Assert.Contains("|Verdi Mario|", pagina);
            Assert.Contains("|VRDMRA70A01H501X|", pagina);
            // Checked without '|' marks, so the VAT number may not appear even inside a longer
            // string.
            Assert.DoesNotContain("01234567890", pagina);
            Assert.DoesNotContain("CAPARRE", pagina);
            // 1150,00 equals 1000 + 300 − 100 − 50, and 850,00 equals the credit line of 2000
            // minus 1150. In this report no thousands separator is expected.
            Assert.Contains("|1150,00|", pagina);
            Assert.Contains("|850,00|", pagina);
        }

        // J43's payments' PDF: a payment whose 31 due items cross 530 pt only with its note and separator still has its
        // table in the document, with the customer, the last due item and the note.
        [Fact]
        public void ListaIncassiTieneLaTabellaCheSuperaLaPaginaConLaNotaDellUltimoIncasso()
        {
            // Due items 1 to 31 use the key ("FT", 2026, n), which the assertion expects to print
            // as FT/2026/31 for the last one.
            var incasso = new IncassoXVisualizzazione
            {
                IdIncasso = 1, Nota = "Saldo fatture", TipoIncasso = new TipoIncasso { Descrizione = "Contanti" },
                ScadenzeXIncasso = Enumerable.Range(1, 31).Select(n => new ScadenzaXIncasso { PkPartita = new ChiaveDocumento("FT", 2026, n), Importo = 10m, ImportoScadenza = 10m }).ToList()
            };
            var dir = Workspace(new Dictionary<string, Func<object[], object>>
            {
                ["GetIncassiXCliente"] = a => new List<IncassoXVisualizzazione> { incasso },
                ["GetClienteFromCodiceInterno"] = a => new Cliente { Codice = "C009", RagioneSociale = "Bar Centrale" }
            });

            var nome = new GeneraPDF().PDFListaIncassi("Incassi", new Agente { Codice = "AG1" }, "C009");

            // Pages are joined, so the checks hold wherever the page break falls.
            var testo = string.Concat(Pagine(Path.Combine(dir, nome + ".pdf")));
            Assert.Contains("|C009 - Bar Centrale|", testo);
            Assert.Contains("|FT/2026/31|", testo);
            Assert.Contains("|Nota pagamento|Saldo fatture|", testo);
        }

        // A workspace without its logo folder still gets its payments' PDF, with no logo at the top.
        [Fact]
        public void ListaIncassiSenzaLoghiNelWorkspaceSiGeneraSenzaLogo()
        {
            var dir = Workspace(new Dictionary<string, Func<object[], object>>
            {
                ["GetIncassiXCliente"] = a => new List<IncassoXVisualizzazione> { new IncassoXVisualizzazione { IdIncasso = 1, Nota = "Saldo", TipoIncasso = new TipoIncasso { Descrizione = "Contanti" }, ScadenzeXIncasso = new List<ScadenzaXIncasso> { new ScadenzaXIncasso { PkPartita = new ChiaveDocumento("FT", 2026, 1), Importo = 10m, ImportoScadenza = 10m } } } },
                ["GetClienteFromCodiceInterno"] = a => new Cliente { Codice = "C009", RagioneSociale = "Bar Centrale" }
            });
            // Removed after Workspace has created it, so the generator runs with no logo file in
            // place.
            Directory.Delete(Path.Combine(dir, "logo_img"), true);

            var nome = new GeneraPDF().PDFListaIncassi("Incassi", new Agente { Codice = "AG1" }, "C009");

            Assert.Contains("|C009 - Bar Centrale|", string.Concat(Pagine(Path.Combine(dir, nome + ".pdf"))));
        }

        // An offer whose article carries an additional description still has its items table and the closing note.
        [Fact]
        public void OffertaConUnaDescrizioneAggiuntivaHaLaTabellaDegliArticoliELaNotaFinale()
        {
            var dir = Workspace(new Dictionary<string, Func<object[], object>>());
            // The description row shares IdRiga 1 with the article row it follows.
            var righe = new List<RigaOrdine>
            {
                new RigaOrdine { IdRiga = 1, TipoVisualizzazione = TipoVisualizzazioneRiga.Articolo, art = new Articolo { Codice = "ART01", Descrizione = "Articolo 1" }, Nota = "" },
                new RigaOrdine { IdRiga = 1, TipoVisualizzazione = TipoVisualizzazioneRiga.DescrizioneAggiuntiva, art = new Articolo(), Nota = "" }
            };

            var nome = new GeneraPDF().Offerta_ListinoPDF("Offerta", new TestataOrdine { ClienteDoc = new Cliente { Codice = "C001" } }, righe, false, false, false);

            var testo = string.Concat(Pagine(Path.Combine(dir, nome + ".pdf")));
            Assert.Contains("|ART01|", testo);
            // No labels are loaded, so the closing note is expected to print as its key text.
            Assert.Contains("OFFERTALISTINOPDF.NB", testo);
        }

        // An order whose last row is an additional description gets its totals once.
        [Fact]
        public void CopiaCommissioneCheFinisceConUnaDescrizioneAggiuntivaHaITotaliUnaVolta()
        {
            var dir = Workspace(new Dictionary<string, Func<object[], object>>());
            var testata = new TestataOrdine { IsDefinitivoOProvvisorio = true, ClienteDoc = new Cliente { Codice = "C001" }, AgenteDoc = new Agente(), TotaliDocumento = new[] { 1000m, 220m, 1234.56m } };
            var righe = new List<RigaOrdine>
            {
                new RigaOrdine { IdRiga = 1, TipoVisualizzazione = TipoVisualizzazioneRiga.Articolo, art = new Articolo { Codice = "ART01", Descrizione = "Articolo 1", UM = "PZ" }, Nota = "", QuantitaImputata = 1 },
                new RigaOrdine { IdRiga = 1, TipoVisualizzazione = TipoVisualizzazioneRiga.DescrizioneAggiuntiva, art = new Articolo(), Nota = "" }
            };

            // The arguments match the first test's call except the tenth flag, which is false
            // here.
            var nome = new GeneraPDF().CopiaCommisionePDF("Copia", testata, righe, false, true, false, false, false, false, false, false, false);

            var testo = string.Concat(Pagine(Path.Combine(dir, nome + ".pdf")));
            Assert.Contains("|ART01|", testo);
            // The total must appear exactly once, not once per row or once more for the trailing
            // description.
            Assert.Single(Regex.Matches(testo, Regex.Escape("|1.234,56|")).Cast<Match>());
        }

        // Two customers whose internal codes are C1 and C10: C1's due-dates report holds only C1's deadlines.
        [Fact]
        public void ScadenziarioDelClienteNonMostraLeScadenzeDiUnClienteIlCuiCodiceContieneIlSuo()
        {
            // Path to the schema scripts, taken relative to the test output folder, four levels
            // up.
            var dbinit = Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/");
            var db = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(db);
            // A new database file in its own random temp folder.
            var cs = "Data Source=" + Path.Combine(db, "MYMB.s3db");
            using (var c = new Mono.Data.Sqlite.SqliteConnection(cs))
            {
                c.Open();
                // Runs the two schema scripts, then inserts customers C1 and C10 with one deadline
                // each: entry 11 for C1 and entry 22 for C10.
                new Mono.Data.Sqlite.SqliteCommand(File.ReadAllText(dbinit + "MYMB_DOC01.sql") + File.ReadAllText(dbinit + "MYMB_ANA01.sql") +
                    "INSERT INTO MYCLIENT (CSOCI, CANAG_SCLIE, NCOCG, BDELE_SCLIE, BDELE_SANAG) VALUES ('01', 'C1', 'C001', 'S', 'S'), ('01', 'C10', 'C010', 'S', 'S');" +
                    "INSERT INTO MYSCADEN (CSOCI, OSCAD, CANAG_SCLIE, NCOCG, CTIPO_DSCAD, DSCAD_ISCAD, DDOCU_DPART_A, YPART_DCOCG, NPART_DCOCG, NPART_SSUFF, AMOCG, ASCAD) VALUES " +
                    "('01', 1, 'C1', 'C001', 'RB', '2026-01-31 00:00:00', '2025-12-01 00:00:00', 2025, 11, 'FT', 100, 100), ('01', 2, 'C10', 'C010', 'RB', '2026-01-31 00:00:00', '2025-12-01 00:00:00', 2025, 22, 'FT', 200, 200)", c).ExecuteNonQuery();
            }
            // A separate Ambiente instance built only for the real SQLite DAL; its ParametriDAL is
            // a proxy with no handlers.
            var amb = new Ambiente { UtenteCorrente = new Utente { CodiceSocietario = "01" }, SQLiteConnectionString = cs,
                ParametriDAL = (IParametriDAL)new Finto(typeof(IParametriDAL), new Dictionary<string, Func<object[], object>>()).GetTransparentProxy() };
            // The static single connection is disposed before and after the report, so the DAL's
            // use of this test's database is bracketed by these calls.
            Login.SQLite.Utility.SQLiteSingleConnection.Dispose();
            var dir = Workspace(new Dictionary<string, Func<object[], object>>
            {
                ["get_AmministrazioneEStatisticheDAL"] = a => new Login.BraneLio.DAL.SQLite.AmministrazioneEStatisticheDAL(amb)
            });

            // "C10" begins with "C1"; the report for C1 must list entry 11 and leave out C10's
            // entry 22.
            var nome = new GeneraPDF().PDFScadenziario(new Cliente { Codice = "C001", CodiceInterno = "C1" }, null, null, null, null, null, null);
            Login.SQLite.Utility.SQLiteSingleConnection.Dispose();

            var testo = string.Concat(Pagine(Path.Combine(dir, nome + ".pdf")));
            Assert.Contains("|FT/2025/11|", testo);
            Assert.DoesNotContain("FT/2025/22", testo);
        }
    }
}

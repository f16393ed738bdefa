/*
 * Tests for article search in the order screens. The first builds a temporary workspace from four
 * embedded databases and an SQL script for the article database. It writes a small Lucene index
 * with brand facets and checks that the facet panel's brand filter counts and labels each brand.
 * The other two drive the extended article search view inside a layout through ConLaRicercaEstesa.
 * That helper sets the label cache, the application and a prepared looper before the test, then
 * clears the application, reloads the cache and disposes the shared connection afterwards.
 */
using System;
using System.IO;
using System.Linq;
using BraneLio.Forms.OrdineMvvm.FacetPanel.ImpostazioniFiltri;
using Login.BraneLio;
using Login.BraneLio.DAL.SQLite;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Client;
using Login.BraneLio.Lucene.Utility;
using Login.SQLite.Utility;
using Lucene.Net.Documents;
using Lucene.Net.Facet;
using Lucene.Net.Facet.Taxonomy.Directory;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    public class SearchTests
    {
        [Fact]
        public void FiltroMarcheDellaRicercaContaGliArticoliDellIndiceEMetteSenzaMarcaQuelliFuoriAnagrafica()
        {
            // A random folder under the temp path gives each run its own workspace, so files from
            // earlier runs are never read.
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            System.IO.Directory.CreateDirectory(dir);
            // The four databases come from resources embedded in the BraneLio.Forms assembly; the
            // article database is not among them and is built from the SQL script instead.
            foreach (var n in new[] { "MYMB.s3db", "MYMB_DOC02.s3db", "MYMB_LOG01.s3db", "MYMB_SYS01.s3db" })
                using (var f = File.Create(Path.Combine(dir, n)))
                    System.Reflection.Assembly.Load("BraneLio.Forms").GetManifestResourceStream("MyMB.Forms.DBInit." + n).CopyTo(f);
            using (var art = new SqliteConnection("Data Source=" + Path.Combine(dir, "MYMB_ART01.s3db")))
            {
                art.Open();
                // The script's schema plus one brand row: M1 is registered as Bosch, while M9 has
                // no row, so M9 is the brand outside the registry.
                new SqliteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/MYMB_ART01.sql")) +
                    "INSERT INTO MYPRECOD (CSOCI, BDELE, CPREC_DARTI, TPREC_DARTI, CGRUP_DARTI) VALUES ('01', 'S', 'M1', 'Bosch', '')", art).ExecuteNonQuery();
            }
            var amb = new Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(dir, "MYMB.s3db"), baseDirectory = dir, UtenteCorrente = new Utente { CodiceSocietario = "01" } };
            amb.ArticoloDAL = new ArticoloDAL(amb);
            amb.ParametriDAL = new ParametriDAL(amb);
            amb.UtilityDAL = new UtilityDAL(amb);
            SQLiteSingleConnection.Dispose();

            var v = BraneLioLuceneDefaults.CurrentLuceneVersion;
            var root = Path.Combine(dir, BraneLioLuceneDefaults.NomeDirLucene, BraneLioLuceneDefaults.NomeDirArticoli);
            using (var indexDir = FSDirectory.Open(new DirectoryUtilities().CreateDirectory(Path.Combine(root, BraneLioLuceneDefaults.NomeSubDirIndici), true)))
            using (var taxoDir = FSDirectory.Open(new DirectoryUtilities().CreateDirectory(Path.Combine(root, BraneLioLuceneDefaults.NomeSubDirFacets), true)))
            using (var writer = new IndexWriter(indexDir, new IndexWriterConfig(v, new BraneLioItalianAnalyzer(v, true, true, true))))
            using (var taxo = new DirectoryTaxonomyWriter(taxoDir))
            {
                // The three documents give M1 a count of 2 and M9 a count of 1, which is where the
                // assertion expecting 2 for M1 comes from.
                foreach (var marca in new[] { "M1", "M1", "M9" })
                {
                    var doc = new Document();
                    doc.Add(new StringField(BraneLioLuceneDefaults.CODICE_INTERNO, marca, Field.Store.YES));
                    doc.Add(new FacetField(BraneLioLuceneDefaults.CODICE_MARCA, marca));
                    // FacetsConfig.Build turns the FacetField into indexable fields and adds its
                    // category to the taxonomy; IndexWriter does not accept a raw FacetField.
                    writer.AddDocument(new FacetsConfig().Build(taxo, doc));
                }
                // Both the index and the taxonomy are committed, and both writers are closed
                // before the panel reads them.
                writer.Commit();
                taxo.Commit();
            }

            Xamarin.Forms.Forms.Init(null, null);
            // The panel is built against the test's environment set as the current one; the
            // previous value is put back in finally so later tests see it unchanged.
            var prima = Ambiente.ambienteCorrente;
            Ambiente.ambienteCorrente = amb;
            try
            {
                var pannello = new PanelImpostazioniFiltriViewModel(new TestataOrdine());
                pannello.SelectTipoFiltroMarcaCommand.Execute(null);

                // ToDictionary throws on a repeated code, so this line also checks that each brand
                // is listed once.
                var marche = pannello.TipoFiltroMarca.ListaMarche.Select(i => i.CoppiaValori).ToDictionary(c => c.Codice);
                Assert.Equal("Bosch", marche["M1"].Descrizione);
                Assert.Equal(2, marche["M1"].NrSottoElementi);
                // M9 has no MYPRECOD row, so it gets the label for articles without a brand
                // instead of a description.
                Assert.Equal("Articoli senza Marca", marche["M9"].Descrizione);
            }
            finally
            {
                Ambiente.ambienteCorrente = prima;
                Searcher.DisposeSearcher();
                SQLiteSingleConnection.Dispose();
            }
        }

        // The extended article search's criteria popup opens for a field with no saved keyboard or criterion, and the
        // criterion picked in it (Contiene) is the one the field then searches with.
        [Fact]
        public void IlPopupDeiCriteriSiApreSenzaSceltaSalvataEApplicaIlCriterioScelto()
        {
            ConLaRicercaEstesa((vista, layout) =>
            {
                // Opening the popup for a field with no saved choice must not fail; the second
                // call opens the popup that LastPopup returns below.
                vista.MostraPopOverCriteri("campoNuovo", null);
                vista.MostraPopOverCriteri("codiceArticolo", null);

                var pop = (BraneLio.Forms.PopUpGenericoDoppiaListaView)layout.LastPopup.Content;
                // Tutti walks the popup depth first, so the last ListView found is the one holding
                // the criteria.
                var criteri = Tutti(pop).OfType<Xamarin.Forms.ListView>().Last().ItemsSource.Cast<CoppiaValori>();
                // The criterion is matched by its translated label, which resolves through the
                // dictionary entry set in ConLaRicercaEstesa.
                pop.model.ItemSelected2 = criteri.Single(c => c.Descrizione == BraneLio.Forms.TranslateHelper.GetLabel(vista, "Contiene"));
                ((Xamarin.Forms.IButtonController)Tutti(pop).OfType<Xamarin.Forms.Button>().Last()).SendClicked();
                Assert.Equal(TipoRicercaStringa.Contiene, vista.model.TipoRicerca_codiceArticolo);
            });
        }

        // The extended article search's article switch, on with an article given from outside, turned off clears the
        // article's description with its code.
        [Fact]
        public void SpegnereLInterruttoreDellArticoloNeTogliePureLaDescrizione()
        {
            ConLaRicercaEstesa((vista, layout) =>
            {
                // The article selector row is added first so that the article switch exists before
                // the external article is set.
                vista.AddRigaSelettoreArticolo(new FieldGUI { IdField = "CodiceArticolo", Tipo = TipoCampoGui.SelettoreArticolo, IdRiga = 9 });
                vista.SetParametriEsterni(null, null, null, null, null, null, null, null, null, new Articolo { Codice = "TR-100", Descrizione = "Trapano" });

                // Turning the switch off is what must clear both the selected article and its
                // description, restoring the default label text.
                vista.swCodArticolo.IsToggled = false;

                Assert.Equal(vista.model.defaultCodArticolo, vista.model.lDescrCodArticolo_Text);
                Assert.Null(vista.ArticoloSel);
                Assert.Null(vista.model.DescrioneArticolo);
            });
        }

        // The extended article search on a workspace, in a layout, with the device's main looper for its popups' layout.
        private static void ConLaRicercaEstesa(Action<BraneLio.Forms.RicercaArticoliEstesaView, BraneLio.Forms.BaseLayout> prova)
        {
            DocsTests.Workspace(";");
            // This single entry makes GetLabel with the view and "Contiene" return "Contiene",
            // which the criteria test matches on.
            Login.BraneLio.BLL.CacheUtility.LabelDictionary = new System.Collections.Generic.Dictionary<string, string> { ["RicercaArticoliEstesaView.Contiene"] = "Contiene" };
            Xamarin.Forms.Application.Current = new Xamarin.Forms.Application();
            typeof(Xamarin.Forms.Platform.Android.FormsApplicationActivity).Assembly.GetType("Xamarin.Forms.Platform.Android.Looper").GetMethod("Prepare").Invoke(null, null);
            try
            {
                var vista = new BraneLio.Forms.RicercaArticoliEstesaView { IDForm = "RicercaArticoliEstesa" };
                prova(vista, new BraneLio.Forms.BaseLayout { Content = vista });
            }
            finally
            {
                Xamarin.Forms.Application.Current = null;
                // Reloading the cache drops the one-entry label dictionary set above.
                Login.BraneLio.BLL.CacheUtility.InitCache();
                SQLiteSingleConnection.Dispose();
            }
        }

        /// <summary>
        /// Pre-order walk: the element first, then each logical child's subtree in turn, so "last"
        /// means last in tree order.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Xamarin.Forms.Element> Tutti(Xamarin.Forms.Element e) =>
            new[] { e }.Concat(((Xamarin.Forms.IElementController)e).LogicalChildren.SelectMany(Tutti));
    }
}

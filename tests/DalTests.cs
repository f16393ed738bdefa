/*
 * Tests the SQLite data layer against throwaway database files in fresh temporary folders. Helpers
 * create a database file by running a script, make a uniquely named folder, and stub IParametriDAL
 * so that every parameter read returns false. Some tests build schemas from the DBInit scripts,
 * found by a path relative to the test binaries. Others copy the template databases embedded in
 * the BraneLio.Forms assembly and upgrade them. SQLiteSingleConnection keeps one process-wide
 * connection, so tests dispose it before and after their work; otherwise a test could reuse a
 * connection opened on another test's file.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Login.BraneLio;
using Login.BraneLio.DAL.SQLite;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    public class DalTests
    {
        static string NewDb(string dir, string file, string sql)
        {
            // Opening the connection creates the file, and the whole script, which may hold
            // several statements, runs in one ExecuteNonQuery. The connection string is returned
            // so later code can open the same file.
            var cs = "Data Source=" + Path.Combine(dir, file);
            using (var c = new SqliteConnection(cs))
            {
                c.Open();
                new SqliteCommand(sql, c).ExecuteNonQuery();
            }
            return cs;
        }

        static string NewDir()
        {
            // A random folder name keeps each test's database files apart.
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        class NonCaseSensitive : RealProxy
        {
            public NonCaseSensitive() : base(typeof(IParametriDAL)) { }
            /// <summary>
            /// Every IParametriDAL member returns false. In the search tests this leads to the
            /// case-insensitive form of the conditions, with UPPER.
            /// </summary>
            public override IMessage Invoke(IMessage msg) => new ReturnMessage(false, null, 0, null, (IMethodCallMessage)msg);
        }

        [Fact]
        public void NamedParametersAndReaderValuesFollowTheDalConversions()
        {
            // One column per conversion checked: A to F take, in order, empty string, null int,
            // bool? true, a DateTime, bool true and an empty string passed as object.
            var cs = NewDb(NewDir(), "t.s3db", "CREATE TABLE T (A TEXT, B INTEGER, C TEXT, D TEXT, E INTEGER, F TEXT)");
            var day = new DateTime(2021, 3, 4, 5, 6, 7);
            using (var c = new SqliteConnection(cs))
            {
                c.Open();
                var cmd = new SqliteCommand("INSERT INTO T VALUES (@a, @b, @c, @d, @e, @f)", c);
                // An empty string through this overload is stored as NULL, as the DBNull read of A
                // shows, and GetString turns that NULL back into "".
                SupportDAL.AddParameter(cmd, "a", "");
                cmd.AddParameter("b", (int?)null);
                // A true bool? is stored as the text "S", and GetBoolean reads "S" back as true.
                cmd.AddParameter("c", (bool?)true);
                cmd.AddParameter("d", day);
                cmd.AddParameter("e", true);
                // Cast to object, the empty string is stored as it is: F reads back "" and not
                // DBNull.
                SupportDAL.AddParameter(cmd, "f", (object)"");
                cmd.ExecuteNonQuery();

                var dr = new SqliteCommand("SELECT A, B, C, D, E, F FROM T", c).GetDataReader();
                Assert.True(dr.Read());
                Assert.Equal(DBNull.Value, dr["A"]);
                Assert.Equal("", dr["A"].GetString());
                // The NULL in B reads as 0 with GetIntWithNulleq0, and as 0m with
                // GetDecimalWithNulleq0 below.
                Assert.Equal(0, dr["B"].GetIntWithNulleq0());
                Assert.Equal("S", dr["C"]);
                Assert.True(dr["C"].GetBoolean());
                Assert.Equal(day, dr["D"].GetDateTime());
                Assert.True(dr["E"].GetBoolean(true));
                Assert.Equal("", dr["F"]);
                Assert.Equal(0m, dr["B"].GetDecimalWithNulleq0());
                // 1e40 is beyond decimal's range, and GetDecimal returns MyMBMaxDecimal instead of
                // failing.
                Assert.Equal(SQLUtility.MyMBMaxDecimal, SQLUtility.GetDecimal("1e40"));
            }
        }

        [Fact]
        public void SharedConnectionAttachesTheWorkspaceFilesAndReopensAfterDispose()
        {
            var dir = NewDir();
            // The sibling document file holds the one table that is later queried through the main
            // connection.
            NewDb(dir, "MYMB_DOC02.s3db", "CREATE TABLE A_MYTESDOC (ID INTEGER); INSERT INTO A_MYTESDOC VALUES (7)");
            var cs = NewDb(dir, "MYMB.s3db", "CREATE TABLE MYUTENTI (ID INTEGER)");

            // Disposing first drops any shared connection left open by an earlier test on another
            // file.
            SQLiteSingleConnection.Dispose();
            var first = SQLiteSingleConnection.GetConnection(cs);
            // The same connection string gets back the same shared instance.
            Assert.Same(first, SQLiteSingleConnection.GetConnection(cs));
            // A_MYTESDOC exists only in the sibling file, so reading it through the main
            // connection shows those files are attached. The log file, which was never created
            // here, exists afterwards.
            Assert.Equal(7L, new SqliteCommand("SELECT ID FROM A_MYTESDOC", first).ExecuteScalar());
            Assert.True(File.Exists(Path.Combine(dir, "MYMB_LOG01.s3db")));

            SQLiteSingleConnection.Dispose();
            // After Dispose a new instance is opened, and it attaches the sibling files again.
            var second = SQLiteSingleConnection.GetConnection(cs);
            Assert.NotSame(first, second);
            Assert.Equal(7L, new SqliteCommand("SELECT ID FROM A_MYTESDOC", second).ExecuteScalar());
            SQLiteSingleConnection.Dispose();
        }

        [Fact]
        public void SearchConditionsAreCaseInsensitiveEscapedAndJoinedWithAnd()
        {
            var cs = NewDb(NewDir(), "c.s3db", "CREATE TABLE MYCLIENT (TRASO TEXT); INSERT INTO MYCLIENT VALUES ('O''Brien'), ('Rossi')");
            var amb = new Ambiente { ParametriDAL = (IParametriDAL)new NonCaseSensitive().GetTransparentProxy() };
            // Builds the condition for column TRASO under alias C with the given value and search
            // type.
            Func<string, TipoRicercaStringa, string> where = (v, t) => SupportDAL.GetSQLStatement(amb, new DALParametro("TRASO", v, t, "C"));

            // "o'br" with Inizia is upper-cased, its quote doubled and % appended, and the
            // condition is prefixed with AND so it can follow an existing WHERE.
            Assert.Equal("AND UPPER(C.TRASO) like 'O''BR%'", where("o'br", TipoRicercaStringa.Inizia));
            Assert.Equal("", where("x", TipoRicercaStringa.IgnoraCampo));
            // Both an ignored field and an empty value give no condition.
            Assert.Equal("", where("", TipoRicercaStringa.Contiene));
            using (var c = new SqliteConnection(cs))
            {
                c.Open();
                foreach (var t in new[] { TipoRicercaStringa.Inizia, TipoRicercaStringa.Contiene })
                {
                    var sql = "SELECT COUNT(*) FROM MYCLIENT C WHERE 1 = 1";
                    // "o'b" as a prefix and "RIE" as a substring each match only the first of the
                    // two rows, since the column is compared upper-cased.
                    SupportDAL.AccodaSQLStatement(ref sql, where(t == TipoRicercaStringa.Inizia ? "o'b" : "RIE", t));
                    Assert.Equal(1L, new SqliteCommand(sql, c).ExecuteScalar());
                }
            }
        }
            [Fact]
        public void LoginReadsOnlyTheSavedActiveUserAndSuperUserWinsOverSupervisor()
        {
            var dir = NewDir();
            // DBInit scripts are found four folders above the test output directory.
            var dbinit = Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/");
            // Two users in company 01: the first has 'S' in both flags and the second 'N' in both.
            NewDb(dir, "MYMB_SYS01.s3db", File.ReadAllText(dbinit + "MYMB_SYS01.sql") +
                "INSERT INTO MYUTENTI (CSOCI, BDELE, BSUPE_DUSER, CUSER, RUSER, TUSER) VALUES ('01', 'S', 'S', 'U1', 'mario', 'Mario'), ('01', 'N', 'N', 'U2', 'gino', 'Gino')");
            var amb = new Ambiente { SQLiteConnectionString = NewDb(dir, "MYMB.s3db", File.ReadAllText(dbinit + "MYMB.sql")) };
            SQLiteSingleConnection.Dispose();
            // The columns are added first, so the update below can set the supervisor flag on
            // every user, including the superuser.
            UpdateDAL.AlterTableMyUTENTI(amb);
            new SqliteCommand("UPDATE MYUTENTI SET BSUVI_DUSER = 'S'", SQLiteSingleConnection.GetConnection(amb.SQLiteConnectionString)).ExecuteNonQuery();
            var dal = new SoggettoDAL(amb);

            // Saves the first user's login and password, and GetDatiDiBase returns that password.
            LoginDAL.SetUtenteEPassword(amb, "mario", "pw");
            var u = dal.GetDatiDiBase("01", "mario");
            Assert.Equal("U1", u.CodiceInterno);
            Assert.Equal("pw", u.Password);
            Assert.True(u.IsSuperUser);
            Assert.False(u.IsSupervisore);
            // The login is matched with its exact case, and a different company code finds
            // nothing.
            Assert.Null(dal.GetDatiDiBase("01", "Mario"));
            Assert.Null(dal.GetDatiDiBase("02", "mario"));

            LoginDAL.SetUtente(amb, "gino");
            // The second user, saved without a password and with 'N' flags, is not returned.
            Assert.Null(dal.GetDatiDiBase("01", "gino"));
            SQLiteSingleConnection.Dispose();
        }
        // A new folder holding the app's database templates, and an environment on it.
        static Ambiente Modelli()
        {
            var dir = NewDir();
            // The templates are embedded resources named with the "MyMB.Forms.DBInit." prefix and
            // copied out under their file names.
            var forms = System.Reflection.Assembly.Load("BraneLio.Forms");
            foreach (var n in new[] { "MYMB.s3db", "MYMB_DOC02.s3db", "MYMB_LOG01.s3db", "MYMB_SYS01.s3db" })
                using (var f = File.Create(Path.Combine(dir, n)))
                    forms.GetManifestResourceStream("MyMB.Forms.DBInit." + n).CopyTo(f);
            var amb = new Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(dir, "MYMB.s3db") };
            // UtilityDAL is set on the environment because code given only the environment reads
            // it from there.
            amb.UtilityDAL = new UtilityDAL(amb);
            // Disposing makes the first GetConnection open the copied files instead of a
            // connection left by another test.
            SQLiteSingleConnection.Dispose();
            return amb;
        }

            [Fact]
        public void StartUpdateBringsTheTemplatesToTheLastVersionOnceAndKeepsDataOnTheNextStart()
        {
            var amb = Modelli();
            // The first-time URL and the labels are read straight from the copied templates before
            // any update.
            Assert.Equal("http://127.0.0.1:8731/License/", Login.BraneLio.BLL.GestioneLogin.GetURLFirstTime(amb));
            Assert.NotNull(Login.BraneLio.BLL.GestioneUtility.GetLabels(amb, "it-IT"));

            // A full update takes the templates to 1.54.0.0.
            new UpdateDAL(amb).UpdateAll();
            Assert.Equal(new Version("1.54.0.0"), LoginDAL.GetVersionDBClient(amb));
            var con = SQLiteSingleConnection.GetConnection(amb.SQLiteConnectionString);
            // A data row added after the update must survive the next start.
            new SqliteCommand("INSERT INTO A_MYINCASS (CSOCI, OINCA, CANAG_SCLIE, CMPAG, NBUST) VALUES ('01', 1, 'C1', 'RB', 0)", con).ExecuteNonQuery();

            var next = new UpdateDAL(amb);
            Assert.Equal(new Version("1.54.0.0"), next.CurrentVersionOfDBClient);
            next.UpdateAll();
            Assert.Equal(1L, new SqliteCommand("SELECT COUNT(*) FROM A_MYINCASS", SQLiteSingleConnection.GetConnection(amb.SQLiteConnectionString)).ExecuteScalar());
            SQLiteSingleConnection.Dispose();
        }

        // Two customers with their own e-invoicing data: each customer gets back its own SDI code and PEC.
        [Fact]
        public void FatturazioneElettronicaRestituisceIDatiDelClienteChiesto()
        {
            var amb = new Ambiente { UtenteCorrente = new Utente { CodiceSocietario = "01" },
                SQLiteConnectionString = NewDb(NewDir(), "MYMB.s3db", "CREATE TABLE MYINDCLI (CSOCI TEXT, CANAG_SCLIE TEXT, CINDI_DCLIE TEXT, BDELE_SCLIE TEXT, BDELE_SINDI TEXT, BUSAT_XSDLG TEXT, CSDIX TEXT, TPECX TEXT);" +
                    "INSERT INTO MYINDCLI VALUES ('01', 'C1', 'I1', 'S', 'S', 'S', 'SDI0001', 'uno@pec.it'), ('01', 'C2', 'I1', 'S', 'S', 'S', 'SDI0002', 'due@pec.it')") };
            SQLiteSingleConnection.Dispose();
            // Both customers share company and address code, so only the customer code tells them
            // apart.
            new SoggettoDAL(amb).GetDatiFatturazioneElettronica("C2", null, out string sdi, out string pec);
            Assert.Equal("SDI0002", sdi);
            Assert.Equal("due@pec.it", pec);
            SQLiteSingleConnection.Dispose();
        }

        // A customer's discount grid changed over time: the pricing date takes the latest grid started by then.
        [Fact]
        public void GrigliaScontiClienteEQuellaInVigoreAllaDataDiPrezzatura()
        {
            var amb = new Ambiente { UtenteCorrente = new Utente { CodiceSocietario = "01" },
                SQLiteConnectionString = NewDb(NewDir(), "MYMB.s3db", "CREATE TABLE MYSVXINC (CSOCI TEXT, CANAG_SCLIE TEXT, CCATE_SSCVE TEXT, CINDI_DCLIE TEXT, CLIST TEXT, CTIPO_DLIST TEXT, ISCVE_XCLIE DATE, PPROV_SAGEN REAL," +
                    " PSCON_ORICA_1 REAL, PSCON_ORICA_2 REAL, PSCON_ORICA_3 REAL, PSCON_ORICA_4 REAL, PSCON_ORICA_5 REAL, PSCON_ORICA_6 REAL);" +
                    "INSERT INTO MYSVXINC VALUES ('01', 'C1', 'A', 'I1', 'L1', 'V', '2023-01-01 00:00:00', 0, -10, 0, 0, 0, 0, 0), ('01', 'C1', 'A', 'I1', 'L2', 'V', '2024-01-01 00:00:00', 0, -20, 0, 0, 0, 0, 0)") };
            SQLiteSingleConnection.Dispose();
            var gs = new GrigliaSconti(); decimal pag = 0; var lis = new Listino();
            // The pricing date comes after both grid start dates, so the later grid, L2 with -20,
            // wins over L1 with -10.
            Assert.True(new ListinoDAL(amb).GetScontiCliente("A", new Cliente { CodiceInterno = "C1" }, null, new DateTime(2024, 6, 1), ref gs, ref pag, ref lis));
            Assert.Equal("L2", lis.Codice);
            Assert.Equal(-20m, gs.ScontoORicarica1);
            SQLiteSingleConnection.Dispose();
        }

        // Interventions of a workspace at 1.53 keep their machine-stopped flag through the 1.54 rebuild of A_MYASINTE.
        [Fact]
        public void Aggiornamento154TieneIlFermoMacchinaDegliInterventi()
        {
            var amb = Modelli();
            new UpdateDAL(amb).UpdateAll();
            var con = SQLiteSingleConnection.GetConnection(amb.SQLiteConnectionString);
            // After the full update the table has the column for the machine-stopped flag, and the
            // row is written with 'S'.
            new SqliteCommand("INSERT INTO A_MYASINTE (CSOCI, OELEN, NPROG_IELEN, OINTE, OCHIA, BFERM_DMACC) VALUES ('01', 1, 1, 'I1', 'K1', 'S')", con).ExecuteNonQuery();
            // Disposing releases the connection before the rebuild opens its own.
            SQLiteSingleConnection.Dispose();

            // Rebuilds A_MYASINTE, and the row's flag must still read 'S' afterwards.
            UpdateDAL.AggiornaI_MYASINTE(amb);
            Assert.Equal("S", new SqliteCommand("SELECT BFERM_DMACC FROM A_MYASINTE WHERE OINTE = 'I1'", SQLiteSingleConnection.GetConnection(amb.SQLiteConnectionString)).ExecuteScalar());
            SQLiteSingleConnection.Dispose();
        }

        // A multi-value search keeps the rows matching any of its values, and only among the rows of the other conditions.
        [Fact]
        public void MultivalueSearchKeepsTheRowsOfEachValueWithinTheOtherConditions()
        {
            var cs = NewDb(NewDir(), "c.s3db", "CREATE TABLE MYCLIENT (TRASO TEXT, CAGEN TEXT); INSERT INTO MYCLIENT VALUES ('Rossi', 'A1'), ('Bianchi', 'A1'), ('Bianco', 'A2')");
            var amb = new Ambiente { ParametriDAL = (IParametriDAL)new NonCaseSensitive().GetTransparentProxy() };
            // A comma-separated list of values: a row matches if TRASO starts with any of them.
            var p = new DALParametro("TRASO", "ros,bia", TipoRicercaStringa.Multivalore, "C");
            using (var c = new SqliteConnection(cs))
            {
                c.Open();
                // Both forms of the condition must give 2: the two A1 rows match one value each.
                // The A2 row also matches a value, but the agent condition excludes it.
                foreach (var where in new[] { SupportDAL.GetSQLStatement(amb, p), SupportDAL.GetSQLStatement(amb, p, false, true) })
                {
                    var sql = "SELECT COUNT(*) FROM MYCLIENT C WHERE C.CAGEN = 'A1'";
                    // The multi-value condition is appended to a query that already has a
                    // condition, so its values must be grouped under the AND.
                    SupportDAL.AccodaSQLStatement(ref sql, where);
                    Assert.Equal(2L, new SqliteCommand(sql, c).ExecuteScalar());
                }
            }
        }

        // A customer searched only on the city given as an alternative (OR) is found at its address in that city.
        [Fact]
        public void RicercaClientiSullaSolaCittaInAlternativaTrovaIlCliente()
        {
            var dbinit = Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/");
            var amb = new Ambiente { ParametriDAL = (IParametriDAL)new NonCaseSensitive().GetTransparentProxy(), UtenteCorrente = new Utente { CodiceSocietario = "01" },
                SQLiteConnectionString = NewDb(NewDir(), "MYMB.s3db", File.ReadAllText(dbinit + "MYMB_ANA01.sql") +
                    "INSERT INTO MYCLIENT (CSOCI, CANAG_SCLIE, NCOCG, TRASO, BDELE_SCLIE, BDELE_SANAG) VALUES ('01', 'C1', 'C001', 'Rossi', 'S', 'S');" +
                    "INSERT INTO MYINDCLI (CSOCI, CANAG_SCLIE, CINDI_DCLIE, BUSAT_XSDLG, BDELE_SCLIE, BDELE_SINDI, RCITT) VALUES ('01', 'C1', '0', 'S', 'S', 'S', 'MILANO')") };
            SQLiteSingleConnection.Dispose();
            // An exact match on the city, passed in the OR city position of the call below.
            var citta = new ParametroRicercaStringa("MILANO", TipoRicercaStringa.Uguale);
            // Customer-level and OR filters all empty but the OR city.
            var clienti = new SoggettoDAL(amb).GetAnagraficaClientiRidotti(null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, citta, null, null, null, null, null, null, null, null, null, null, null, null);
            SQLiteSingleConnection.Dispose();
            Assert.Equal("C1", Assert.Single(clienti).CodiceInterno);
        }

        // An order delivered with two notes, each invoiced: both notes come back, each with its own invoice.
        [Fact]
        public void DdtEFattureDellOrdineSonoUnaCoppiaPerOgniDdt()
        {
            var dbinit = Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/");
            var amb = new Ambiente { UtenteCorrente = new Utente { CodiceSocietario = "01" },
                SQLiteConnectionString = NewDb(NewDir(), "MYMB.s3db", File.ReadAllText(dbinit + "MYMB_DOC01.sql") + File.ReadAllText(dbinit + "MYMB_ANA01.sql") +
                    "INSERT INTO MYVALUTE (CSOCI, CVALU, BDELE, NDECI, NDECI_XCOST) VALUES ('01', 'EUR', 'S', 2, 2);" +
                    "INSERT INTO MYCAUDOC (CSOCI, CCAUS_SDOCU, BUSAT_XSALD) VALUES ('01', 'DT', 'N');" +
                    "INSERT INTO MYBOCLTE (CSOCI, CCAUS_SDOCU, YCALE, NPROT_DDOCU, DREGI_DDOCU, CVALU) VALUES ('01', 'DT', 2025, 9, '2025-10-15', 'EUR'), ('01', 'DT', 2025, 10, '2025-10-20', 'EUR');" +
                    "INSERT INTO MYFATTTE (CSOCI, CRIVA, YCALE_DRIVA, NPROT_DRIVA, DREGI_DMOCG, CVALU) VALUES ('01', 'FT', 2025, 5, '2025-10-31', 'EUR'), ('01', 'FT', 2025, 6, '2025-10-31', 'EUR');" +
                    "INSERT INTO MYTRRIDO (CSOCI, CCAUS_SDOCU_2, YCALE_XXXXX_2, NPROT_DDOCU_2, CCAUS_SDOCU_4, YCALE_XXXXX_4, NPROT_DDOCU_4, CRIVA, YCALE_DRIVA, NPROT_DRIVA) VALUES " +
                    "('01', 'OC', 2025, 1, 'DT', 2025, 9, 'FT', 2025, 5), ('01', 'OC', 2025, 1, 'DT', 2025, 10, 'FT', 2025, 6)") };
            SQLiteSingleConnection.Dispose();
            // The order key is OC/2025/1, which both MYTRRIDO rows link to a delivery note and an
            // invoice.
            var coppie = new DocumentoDAL(amb).GetDDTeFattureFromOrdine(new ChiaveDocumento { CausaleDocumento = "OC", AnnoDocumento = 2025, NumeroDocumento = 1 });
            SQLiteSingleConnection.Dispose();
            // Each pair holds the note number and its invoice number, in the order the notes are
            // stored.
            Assert.Equal(new[] { "9 5", "10 6" }, coppie.Select(c => c.DDT.PkDocDefinitivo.NumeroDocumento + " " + c.Fattura.PkDocDefinitivo.NumeroDocumento));
        }

        // The same profile row set for two functions: each function reads its own value.
        [Fact]
        public void IlProfiloUtenteDiOgniFunzioneELaSuaRiga()
        {
            var amb = new Ambiente { UtenteCorrente = new Utente { CodiceSocietario = "01" },
                SQLiteConnectionString = NewDb(NewDir(), "MYMB.s3db", "CREATE TABLE MYPUINTE (CSOCI TEXT, CRULE TEXT, CUSER TEXT, CFUNZ INTEGER, NRIGA_DSEZI INTEGER, CINTE INTEGER);" +
                    "INSERT INTO MYPUINTE VALUES ('01', '0', '0', 101, 1, 5), ('01', '0', '0', 102, 1, 7)") };
            SQLiteSingleConnection.Dispose();
            var dal = new UtilityDAL(amb);
            // Both rows share company, role, user and section row 1, so only the function code
            // picks the value.
            Assert.Equal(5, dal.GetProfiloUtenteNumerico(101, null, null, 1));
            Assert.Equal(7, dal.GetProfiloUtenteNumerico(102, null, null, 1));
            SQLiteSingleConnection.Dispose();
        }

        // A payment not yet sent, linked to one due item: changing the amount paid on that item is saved.
        [Fact]
        public void LImportoCambiatoSullaScadenzaDiUnIncassoProvvisorioVieneSalvato()
        {
            var amb = Modelli();
            new UpdateDAL(amb).UpdateAll();
            amb.UtenteCorrente = new Utente { CodiceSocietario = "01", CodiceInterno = "U1" };
            var dal = new IncassoDAL(amb);
            var sxi = new ScadenzaXIncasso { IdIncasso = 5, ProgressivoXIncasso = 1, IdScadenza = 9, PkPartita = new ChiaveDocumento("FT", 2026, 3), Importo = 100m };
            // The due item is first stored with amount 100.
            dal.InsertScadenzeXIncasso(new System.Collections.Generic.List<ScadenzaXIncasso> { sxi });

            sxi.Importo = 60m;
            dal.UpdateScadenzeXIncasso(new System.Collections.Generic.List<ScadenzaXIncasso> { sxi });

            // Reading back the lines of payment 5 gives one line carrying the changed amount.
            Assert.Equal(60m, Assert.Single(dal.GetScadenzeXincasso(false, 5)).Importo);
            SQLiteSingleConnection.Dispose();
        }
    }
}

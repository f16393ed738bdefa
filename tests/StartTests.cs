/*
 * End-to-end tests of the app's start and login, run as a separate mono process that prints its
 * screen as text. Run feeds that process commands on standard input and returns everything it
 * printed. Workspace builds a HOME folder holding one workspace: SQLite databases created from the
 * DBInit scripts, company 01 with one user, a saved login and an instance.txt marked as default.
 * Some tests change those databases or add a second workspace before Run. They then check the
 * printed screen and what the app wrote back to instance.txt files and MYCONFIG.
 */
using System;
using System.Diagnostics;
using System.IO;
using Login.BraneLio;
using Login.BraneLio.DAL.SQLite;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using Xunit;

namespace BraneLio.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Runs one app session in HOME and returns its whole standard output. Commands are
        /// newline-separated and "quit" is appended.
        /// </summary>
        internal static string Run(string home, string comandi)
        {
            // The path climbs four folders from the test output to the Android project's net48
            // Debug build.
            var exe = Path.Combine(AppContext.BaseDirectory, "../../../../016_MyMBFormsAndroid/bin/Debug/net48/MyMBForms_Android.exe");
            var psi = new ProcessStartInfo("mono", "\"" + Path.GetFullPath(exe) + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            psi.EnvironmentVariables["HOME"] = home;
            // MONO_IOMAP=all lets Mono resolve file paths regardless of letter case.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // A temp folder of its own: the sync works in $TMPDIR/mymbtemp, and programs of other tests sync at the same time.
            psi.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(home, "tmp")).FullName;
            using (var p = Process.Start(psi))
            {
                // Standard error is drained asynchronously so a full error pipe cannot block the
                // child while standard output is read to its end.
                p.BeginErrorReadLine();
                p.StandardInput.Write(comandi + "quit\n");
                // Closing input after quit means the app sees end of input rather than waiting for
                // more.
                p.StandardInput.Close();
                // ReadToEnd returns only when the app closes its output, that is, when it exits.
                var testo = p.StandardOutput.ReadToEnd();
                // 120000 ms is two minutes; a longer run fails the test.
                Assert.True(p.WaitForExit(120000));
                return testo;
            }
        }

        /// <summary>
        /// Each call gives an empty folder with a random name, so every test has its own HOME.
        /// </summary>
        static string NuovaCartella()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void DispositivoVuotoChiedeIlCodiceDiInstallazione()
        {
            // With an empty HOME there is no workspace, and confirming without an installation
            // code raises the alert.
            var schermo = Run(NuovaCartella(), "tap CONFERMA\n");

            Assert.Contains("placeholder \"CODICEINSTALLAZIONE\"", schermo);
            Assert.Contains("placeholder \"CODICEUTENTE\"", schermo);
            Assert.Contains("alert \"ATTENZIONE\" \"DIGCODINST\"", schermo);
        }

        /// <summary>
        /// Returns the HOME folder, not the workspace folder; the app finds MyMB_TEST inside it.
        /// The password argument is used only for the saved login.
        /// </summary>
        internal static string Workspace(string utente, string password)
        {
            var home = NuovaCartella();
            var dir = Path.Combine(home, "MyMB_TEST");
            Directory.CreateDirectory(dir);
            var dbinit = Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/");
            // Each script becomes a database named after it, so MYMB_SYS01.sql gives
            // MYMB_SYS01.s3db.
            foreach (var sql in Directory.GetFiles(dbinit, "*.sql"))
                using (var c = new SqliteConnection("Data Source=" + Path.Combine(dir, Path.GetFileNameWithoutExtension(sql) + ".s3db")))
                {
                    c.Open();
                    // A whole script runs as a single command.
                    new SqliteCommand(File.ReadAllText(sql), c).ExecuteNonQuery();
                }
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(dir, "MYMB_SYS01.s3db")))
            {
                c.Open();
                // The user code U1 is fixed, while the login name goes in RUSER through the
                // parameter below.
                var cmd = new SqliteCommand("INSERT INTO MYSOCIET (CSOCI, TRASO_DSOCI) VALUES ('01', 'Ditta Prova');" +
                    "INSERT INTO MYUTENTI (CSOCI, BDELE, BSUPE_DUSER, CUSER, RUSER, TUSER) VALUES ('01', 'S', 'N', 'U1', @ruser, 'Mario Rossi')", c);
                cmd.Parameters.AddWithValue("@ruser", utente);
                cmd.ExecuteNonQuery();
            }
            // MYMB.s3db is the database where LoginDAL saves the login.
            var amb = new Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(dir, "MYMB.s3db") };
            // The DAL's one shared connection may still be open on an earlier test's database.
            SQLiteSingleConnection.Dispose();
            LoginDAL.SetUtenteEPassword(amb, utente, password);
            SQLiteSingleConnection.Dispose();
            // IsDefault true makes this the workspace the app opens on its own.
            File.WriteAllText(Path.Combine(dir, "instance.txt"), new Instance
            {
                CodiceSocietario = "01", CodiceInstallazione = "TEST", Descrizione = "Workspace di prova", Folder = dir, IsDefault = true
            }.XmlSerializeToString());
            return home;
        }

        [Fact]
        public void UnWorkspaceGiaPresenteSiApreNelLogin()
        {
            // No commands: the output is only the screen shown at start.
            var schermo = Run(Workspace("mario", "pw"), "");

            Assert.Contains("label - \"Workspace di prova\"", schermo);
            Assert.Contains("button - \"mario\"", schermo);
        }

        // J04 on the login screen: with two workspaces the company name's list makes the other one the default; with points of sale,
        // the choice of all of them and languages enabled (user profile 101, 116 and 248) the point of sale chosen is saved and the
        // language chosen is shown.
        [Fact]
        public void J04IlLoginCambiaWorkspacePuntoVenditaELingua()
        {
            var home = Workspace("mario", "pw");
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(home, "MyMB_TEST", "MYMB_SYS01.s3db")))
            {
                c.Open();
                // The user gets point of sale PV1, and the three profile rows for function 9101
                // switch on points of sale, the choice of all of them and languages.
                new SqliteCommand("UPDATE MYUTENTI SET CPVEN = 'PV1'; INSERT INTO MYPUNVEN (CSOCI, CPVEN, TPVEN, BUSAT_XRICE) VALUES ('01', 'PV1', 'Sede', 'S');" +
                    "INSERT INTO MYPUALFA (CSOCI, CFUNZ, NRIGA_DSEZI, CRULE, CUSER, CALFA) VALUES ('01', '9101', 101, '0', '0', 'S'), ('01', '9101', 116, '0', '0', 'S'), ('01', '9101', 248, '0', '0', 'S');" +
                    "INSERT INTO ANLINGUE (BATTI, BUSAT_XDEFA, CLING, TLING) VALUES ('S', 'S', 'it-IT', 'Italiano'), ('S', 'N', 'en-GB', 'English')", c).ExecuteNonQuery();
            }
            // The point of sale of an earlier login, with points of sale off: all of them.
            LoginDAL.SetPuntoVenditaImpostato(new Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(home, "MyMB_TEST", "MYMB.s3db") }, "ALL_PV");
            SQLiteSingleConnection.Dispose();
            var altro = Path.Combine(home, "MyMB_ALTRO");
            Directory.CreateDirectory(altro);
            // The copy gives the second workspace the same databases and the same saved login.
            foreach (var f in Directory.GetFiles(Path.Combine(home, "MyMB_TEST")))
                File.Copy(f, Path.Combine(altro, Path.GetFileName(f)));
            File.WriteAllText(Path.Combine(altro, "instance.txt"), new Instance
            {
                CodiceSocietario = "01", CodiceInstallazione = "ALTRO", Descrizione = "Secondo workspace", Folder = altro, IsDefault = false
            }.XmlSerializeToString());

            var schermo = Run(home, "tap Workspace di prova\ntap Secondo workspace\ntap POPOVERFOOTERVIEW.LBCONFERMA\n" +
                "tap PUNTOVENDITA: TUTTIPVDESC\ntap Sede\ntap POPOVERFOOTERVIEW.LBCONFERMA\ntap Italiano\ntap English\ntap POPOVERFOOTERVIEW.LBCONFERMA\nshow\n");

            // Only the screen printed by the last show is checked; earlier screens still show the
            // first workspace.
            var login = schermo.Substring(schermo.LastIndexOf("> show"));
            Assert.Contains("label - \"Secondo workspace\"", login);
            Assert.Contains("button - \"PUNTOVENDITA: Sede\"", login);
            Assert.Contains("button - \"English\"", login);
            // Picking the other workspace rewrites both instance files, swapping which one is
            // default.
            Assert.Contains("<IsDefault>true</IsDefault>", File.ReadAllText(Path.Combine(altro, "instance.txt")));
            Assert.Contains("<IsDefault>false</IsDefault>", File.ReadAllText(Path.Combine(home, "MyMB_TEST", "instance.txt")));
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(altro, "MYMB.s3db")))
            {
                c.Open();
                // The point of sale is saved in the workspace now in use, not in the one the
                // session started from.
                Assert.Equal("PV1", new SqliteCommand("SELECT TVALO FROM MYCONFIG WHERE CPARA = 'PUNTO_VENDITA_LOGIN'", c).ExecuteScalar());
            }
        }

        [Fact]
        public void IlLoginMYMBCANCRimuoveIlWorkspaceDopoLaConferma()
        {
            // MYMBCANC is the saved login only: MYUTENTI holds no such user.
            var home = Workspace("mario", "pw");
            LoginDAL.SetUtenteEPassword(new Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(home, "MyMB_TEST", "MYMB.s3db") }, "MYMBCANC", "MYMBCANC");
            SQLiteSingleConnection.Dispose();

            // PROCEDI confirms the removal and OK closes the message that follows.
            var schermo = Run(home, "tap ACCEDI\nanswer PROCEDI\nanswer OK\n");

            // After the removal the app lists its workspaces again and, finding none, asks for one.
            Assert.Contains("placeholder \"CODICEINSTALLAZIONE\"", schermo.Substring(schermo.LastIndexOf("> answer OK")));
        }

        // J04 on the login screen: the user sees one point of sale and may not choose all of them (user profile 101 on, 116 off),
        // and all of them were saved at an earlier login: his one point of sale is set in their place.
        [Fact]
        public void J04ConUnSoloPuntoVenditaESenzaLaSceltaDiTuttiSiImpostaQuello()
        {
            var home = Workspace("mario", "pw");
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(home, "MyMB_TEST", "MYMB_SYS01.s3db")))
            {
                c.Open();
                new SqliteCommand("UPDATE MYUTENTI SET CPVEN = 'PV1'; INSERT INTO MYPUNVEN (CSOCI, CPVEN, TPVEN, BUSAT_XRICE) VALUES ('01', 'PV1', 'Sede', 'S');" +
                    "INSERT INTO MYPUALFA (CSOCI, CFUNZ, NRIGA_DSEZI, CRULE, CUSER, CALFA) VALUES ('01', '9101', 101, '0', '0', 'S')", c).ExecuteNonQuery();
            }
            // ALL_PV is what the startup is expected to replace, since profile 116 is off here.
            LoginDAL.SetPuntoVenditaImpostato(new Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(home, "MyMB_TEST", "MYMB.s3db") }, "ALL_PV");
            SQLiteSingleConnection.Dispose();

            // Only start-up runs, so the replacement must happen without any tap.
            var schermo = Run(home, "show\n");

            // The all-points-of-sale option is never offered.
            Assert.DoesNotContain("TUTTIPVDESC", schermo);
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(home, "MyMB_TEST", "MYMB.s3db")))
            {
                c.Open();
                Assert.Equal("PV1", new SqliteCommand("SELECT TVALO FROM MYCONFIG WHERE CPARA = 'PUNTO_VENDITA_LOGIN'", c).ExecuteScalar());
            }
        }
    }
}

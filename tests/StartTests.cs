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
        internal static string Run(string home, string comandi)
        {
            var exe = Path.Combine(AppContext.BaseDirectory, "../../../../016_MyMBFormsAndroid/bin/Debug/net48/MyMBForms_Android.exe");
            var psi = new ProcessStartInfo("mono", "\"" + Path.GetFullPath(exe) + "\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
            };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // A temp folder of its own: the sync works in $TMPDIR/mymbtemp, and programs of other tests sync at the same time.
            psi.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(home, "tmp")).FullName;
            using (var p = Process.Start(psi))
            {
                p.BeginErrorReadLine();
                p.StandardInput.Write(comandi + "quit\n");
                p.StandardInput.Close();
                var testo = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(120000));
                return testo;
            }
        }

        static string NuovaCartella()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void DispositivoVuotoChiedeIlCodiceDiInstallazione()
        {
            var schermo = Run(NuovaCartella(), "tap CONFERMA\n");

            Assert.Contains("placeholder \"CODICEINSTALLAZIONE\"", schermo);
            Assert.Contains("placeholder \"CODICEUTENTE\"", schermo);
            Assert.Contains("alert \"ATTENZIONE\" \"DIGCODINST\"", schermo);
        }

        internal static string Workspace(string utente, string password)
        {
            var home = NuovaCartella();
            var dir = Path.Combine(home, "MyMB_TEST");
            Directory.CreateDirectory(dir);
            var dbinit = Path.Combine(AppContext.BaseDirectory, "../../../../015_BraneLioForms/DBInit/");
            foreach (var sql in Directory.GetFiles(dbinit, "*.sql"))
                using (var c = new SqliteConnection("Data Source=" + Path.Combine(dir, Path.GetFileNameWithoutExtension(sql) + ".s3db")))
                {
                    c.Open();
                    new SqliteCommand(File.ReadAllText(sql), c).ExecuteNonQuery();
                }
            using (var c = new SqliteConnection("Data Source=" + Path.Combine(dir, "MYMB_SYS01.s3db")))
            {
                c.Open();
                var cmd = new SqliteCommand("INSERT INTO MYSOCIET (CSOCI, TRASO_DSOCI) VALUES ('01', 'Ditta Prova');" +
                    "INSERT INTO MYUTENTI (CSOCI, BDELE, BSUPE_DUSER, CUSER, RUSER, TUSER) VALUES ('01', 'S', 'N', 'U1', @ruser, 'Mario Rossi')", c);
                cmd.Parameters.AddWithValue("@ruser", utente);
                cmd.ExecuteNonQuery();
            }
            var amb = new Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(dir, "MYMB.s3db") };
            // The DAL's one shared connection may still be open on an earlier test's database.
            SQLiteSingleConnection.Dispose();
            LoginDAL.SetUtenteEPassword(amb, utente, password);
            SQLiteSingleConnection.Dispose();
            File.WriteAllText(Path.Combine(dir, "instance.txt"), new Instance
            {
                CodiceSocietario = "01", CodiceInstallazione = "TEST", Descrizione = "Workspace di prova", Folder = dir, IsDefault = true
            }.XmlSerializeToString());
            return home;
        }

        [Fact]
        public void UnWorkspaceGiaPresenteSiApreNelLogin()
        {
            var schermo = Run(Workspace("mario", "pw"), "");

            Assert.Contains("label - \"Workspace di prova\"", schermo);
            Assert.Contains("button - \"mario\"", schermo);
        }

        [Fact]
        public void IlLoginMYMBCANCRimuoveIlWorkspaceDopoLaConferma()
        {
            // MYMBCANC is the saved login only: MYUTENTI holds no such user.
            var home = Workspace("mario", "pw");
            LoginDAL.SetUtenteEPassword(new Ambiente { SQLiteConnectionString = "Data Source=" + Path.Combine(home, "MyMB_TEST", "MYMB.s3db") }, "MYMBCANC", "MYMBCANC");
            SQLiteSingleConnection.Dispose();

            var schermo = Run(home, "tap ACCEDI\nanswer PROCEDI\nanswer OK\n");

            // After the removal the app lists its workspaces again and, finding none, asks for one.
            Assert.Contains("placeholder \"CODICEINSTALLAZIONE\"", schermo.Substring(schermo.LastIndexOf("> answer OK")));
        }
    }
}

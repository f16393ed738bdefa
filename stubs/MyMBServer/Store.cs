// Stand-in for the company server's own database (its ERP data and what the devices send it), and
// for the schema of the databases it serves, built from the DBInit SQL files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;

namespace MyMBServer
{
    /// <summary>Members in ordinal order, as the data-contract serializer writes and reads them.</summary>
    class D : SortedDictionary<string, object> { public D() : base(StringComparer.Ordinal) { } }

    /// <summary>A list whose SOAP items are named Item.</summary>
    class Arr : List<object> { public string Item; public Arr(string item, IEnumerable<object> x) : base(x) { Item = item; } }

    /// <summary>One template database per DBInit SQL file, brought to the device's current version by its own UpdateDAL
    /// (so a served MYMB_SYS01 has the columns the device adds), and which file holds each table.</summary>
    class Schema
    {
        public Dictionary<string, string> Templates = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Create = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Schema(string dbinit, string dir)
        {
            Directory.CreateDirectory(dir);
            if (!Directory.Exists(dbinit)) { Console.WriteLine("DBInit folder not found: " + dbinit); return; }
            foreach (var sql in Directory.GetFiles(dbinit, "*.sql").OrderBy(f => f))
            {
                string name = Path.GetFileNameWithoutExtension(sql), path = Path.Combine(dir, name + ".s3db");
                using (var cn = Store.Open(path))
                using (var cmd = new SqliteCommand(File.ReadAllText(sql), cn)) cmd.ExecuteNonQuery();
                Templates[name] = path;
            }
            if (Templates.ContainsKey("MYMB"))
            {
                var amb = new Login.BraneLio.Ambiente { SQLiteConnectionString = "Data Source=" + Templates["MYMB"] + ";Version=3" };
                amb.UtilityDAL = new Login.BraneLio.DAL.SQLite.UtilityDAL(amb);
                new Login.BraneLio.DAL.SQLite.UpdateDAL(amb).UpdateAll();
                Login.SQLite.Utility.SQLiteSingleConnection.Dispose();
            }
            foreach (var path in Templates.OrderBy(t => t.Key).Select(t => t.Value))
                using (var cn = Store.Open(path))
                    foreach (var r in Store.Query(cn, "SELECT name, sql FROM sqlite_master WHERE type='table'"))
                        if (!Create.ContainsKey((string)r["name"])) Create[(string)r["name"]] = (string)r["sql"];
        }
    }

    class Store
    {
        public readonly string Path;
        readonly SqliteConnection db;
        readonly object lk = new object();

        const string Own = @"
CREATE TABLE SRV_INSTALLAZIONI (CINST TEXT PRIMARY KEY, TINST TEXT);
CREATE TABLE SRV_UTENTI (CINST TEXT, CUSER TEXT, PASSWORD TEXT, CSOCI TEXT, CANAG_SAGEN TEXT, BBLOC TEXT DEFAULT 'N', BREFR TEXT DEFAULT 'N', UDID TEXT, PRIMARY KEY (CINST, CUSER));
CREATE TABLE SRV_PARAMETRI (CPARA TEXT PRIMARY KEY, TVALO TEXT);
CREATE TABLE SRV_DOCTEC (IDCAT INTEGER PRIMARY KEY, TNOME_DFILE TEXT, TDESC TEXT, OARTI TEXT, CLING TEXT, CCAUS TEXT, YCALE INTEGER, NPROT INTEGER, NPROG INTEGER, CTIPO_DDOCU INTEGER);
CREATE TABLE SRV_SEQ (NOME TEXT PRIMARY KEY, VALORE INTEGER);
CREATE TABLE SRV_INOLTRI (TIPO TEXT, IDELA INTEGER, PROG INTEGER, CINST TEXT, CUSER TEXT, DINSE TEXT, PAYLOAD TEXT, ESITO INTEGER, CCAUS TEXT, YCALE INTEGER, NPROT INTEGER, PRIMARY KEY (TIPO, IDELA, PROG));
CREATE TABLE SRV_OBJ (ID TEXT PRIMARY KEY, USERID TEXT, TOKEN INTEGER, PAYLOAD TEXT);
CREATE TABLE SRV_SINCDOC (IDCAT INTEGER, CUSER TEXT, CAGEN TEXT, BERRO TEXT, TERRO TEXT, DINSE TEXT);
CREATE TABLE SRV_CERVED (ID TEXT PRIMARY KEY, PIVA TEXT, CFISC TEXT, DENOM TEXT, TOPON TEXT, VIA TEXT, CIVICO TEXT, CAP TEXT, COMUNE TEXT, PROV TEXT, LAT REAL, LON REAL, ATECO TEXT, TATECO TEXT, STATO TEXT, SCORE REAL, CLASSE TEXT);";

        public Store(string path, JObject data, Schema schema)
        {
            Path = path;
            db = Open(path);
            Exec(Own);
            using (var tr = db.BeginTransaction())
            {
                foreach (var t in data.Properties())
                {
                    var rows = t.Value.Children<JObject>().ToList();
                    if (!Has(t.Name))
                        Exec(schema.Create.TryGetValue(t.Name, out var create) ? create
                            : "CREATE TABLE \"" + t.Name + "\" (" + string.Join(", ", rows.SelectMany(r => r.Properties().Select(p => "\"" + p.Name + "\"")).Distinct()) + ")");
                    var unknown = rows.SelectMany(r => r.Properties().Select(p => p.Name)).Distinct().Where(n => !Columns(t.Name).Contains(n)).ToList();
                    if (unknown.Count > 0) Console.WriteLine("data: " + t.Name + " has no column " + string.Join(", ", unknown) + " (values dropped)");
                    foreach (var r in rows) Insert(t.Name, r.Properties().ToDictionary(p => p.Name, p => ((JValue)p.Value).Value));
                }
                tr.Commit();
            }
        }

        public static SqliteConnection Open(string path)
        {
            var cn = new SqliteConnection("Data Source=" + path + ";Version=3;Default Timeout=30");
            cn.Open();
            return cn;
        }

        public static List<Dictionary<string, object>> Query(SqliteConnection cn, string sql, params object[] a)
        {
            var res = new List<Dictionary<string, object>>();
            using (var cmd = Cmd(cn, sql, a))
            using (var rd = cmd.ExecuteReader())
                while (rd.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < rd.FieldCount; i++) row[rd.GetName(i)] = rd.IsDBNull(i) ? null : rd.GetValue(i);
                    res.Add(row);
                }
            return res;
        }

        public static SqliteCommand Cmd(SqliteConnection cn, string sql, object[] a)
        {
            var cmd = new SqliteCommand(sql, cn);
            for (int i = 0; i < a.Length; i++) cmd.Parameters.AddWithValue("@p" + i, a[i] ?? DBNull.Value);
            return cmd;
        }

        public List<Dictionary<string, object>> Rows(string sql, params object[] a) { lock (lk) return Query(db, sql, a); }
        public Dictionary<string, object> Row(string sql, params object[] a) => Rows(sql, a).FirstOrDefault();
        public int Exec(string sql, params object[] a) { lock (lk) using (var c = Cmd(db, sql, a)) return c.ExecuteNonQuery(); }
        public bool Has(string table) => Rows("SELECT 1 FROM sqlite_master WHERE type='table' AND name=@p0 COLLATE NOCASE", table).Count > 0;
        public HashSet<string> Columns(string table) =>
            new HashSet<string>(Rows("PRAGMA table_info(\"" + table.Replace("\"", "") + "\")").Select(r => (string)r["name"]), StringComparer.OrdinalIgnoreCase);

        /// <summary>Inserts the values whose column the table has; a DATE column gets its value as the device writes dates.</summary>
        public void Insert(string table, IDictionary<string, object> row)
        {
            var cols = Columns(table);
            var dates = new HashSet<string>(Rows("PRAGMA table_info(\"" + table.Replace("\"", "") + "\")").Where(r => ((string)r["type"]).StartsWith("DATE", StringComparison.OrdinalIgnoreCase)).Select(r => (string)r["name"]), StringComparer.OrdinalIgnoreCase);
            var keys = row.Keys.Where(cols.Contains).ToList();
            Exec("INSERT OR REPLACE INTO \"" + table + "\" (" + string.Join(",", keys.Select(k => "\"" + k + "\"")) + ") VALUES ("
                + string.Join(",", keys.Select((k, i) => "@p" + i)) + ")", keys.Select(k => dates.Contains(k) && DateTime.TryParse(Convert.ToString(row[k], System.Globalization.CultureInfo.InvariantCulture),
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var d) ? d.ToString(Program.DataOra) : row[k]).ToArray());
        }

        public int Next(string seq)
        {
            lock (lk)
            {
                if (Exec("UPDATE SRV_SEQ SET VALORE = VALORE + 1 WHERE NOME=@p0", seq) == 0) Exec("INSERT INTO SRV_SEQ VALUES (@p0, 1)", seq);
                return Convert.ToInt32(Row("SELECT VALORE FROM SRV_SEQ WHERE NOME=@p0", seq)["VALORE"]);
            }
        }

        public int Current(string seq) => Convert.ToInt32(Row("SELECT IFNULL(MAX(VALORE),0) V FROM SRV_SEQ WHERE NOME=@p0", seq)["V"]);

        public string Param(string name) =>
            (string)Row("SELECT TVALO FROM SRV_PARAMETRI WHERE CPARA=@p0", name)?["TVALO"] ?? throw new HttpError(500, "Parametro " + name + " mancante nei dati del server");
    }

    /// <summary>Who calls: the mymbuser header, Basic authentication, the SOAP user or a Base64 XML user body.</summary>
    static class Auth
    {
        public static void FromAny(Ctx c)
        {
            try
            {
                var h = c.Req.Headers["mymbuser"];
                if (h != null && JToken.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(h))) is JObject o)
                    Set(c, (string)o["CodiceInstallazione"], (string)o["Codice"], (string)o["Password"]);
                var a = c.Req.Headers["Authorization"];
                var s = a != null && a.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(a.Substring(6))) : "";
                int k = s.IndexOf(':');
                if (c.User == null && k > 0)
                {
                    var u = Program.Store.Row("SELECT CINST, CUSER FROM SRV_UTENTI WHERE CINST || '_' || CUSER = @p0", s.Substring(0, k));
                    if (u != null) Set(c, (string)u["CINST"], (string)u["CUSER"], s.Substring(k + 1));
                }
                var x = c.Soap?.Elements().FirstOrDefault(e => e.Elements().Any(y => y.Name.LocalName == "Password"));
                if (c.User == null && x == null && c.Body.Length > 0 && !c.Body.TrimStart().StartsWith("{") && !c.Body.TrimStart().StartsWith("<"))
                    x = XElement.Parse(Encoding.ASCII.GetString(Convert.FromBase64String(c.Body.Trim())));
                if (c.User == null && x != null && x.Name.LocalName == "ArrayOfString")
                {
                    // A list of strings (the catalogue download): user, internal code, company, password, culture, file; no installation.
                    var v = x.Elements().Select(e => e.Value).ToList();
                    var u = v.Count > 3 ? Program.Store.Row("SELECT CINST FROM SRV_UTENTI WHERE CUSER=@p0 AND PASSWORD=@p1", v[0], v[3]) : null;
                    if (u != null) Set(c, (string)u["CINST"], v[0], v[3]);
                }
                else if (c.User == null && x != null)
                {
                    string V(string n) => x.Elements().FirstOrDefault(e => e.Name.LocalName == n)?.Value;
                    Set(c, V("CodiceInstallazione"), V("Codice"), V("Password"));
                }
            }
            catch (FormatException) { }
            catch (System.Xml.XmlException) { }
            catch (Newtonsoft.Json.JsonException) { }
        }

        public static void Set(Ctx c, string inst, string user, string pass)
        {
            c.Inst = inst; c.User = user; c.Password = pass;
            c.U = Program.Store.Row("SELECT * FROM SRV_UTENTI WHERE CINST=@p0 AND CUSER=@p1 AND PASSWORD=@p2", inst, user, pass);
        }

        /// <summary>A known user, with the right password, not blocked.</summary>
        public static void Need(Ctx c)
        {
            FromAny(c);
            if (c.U == null) throw new HttpError(401, "Utente non riconosciuto");
            if ((string)c.U["BBLOC"] == "S") throw new HttpError(403, "Utente bloccato");
        }
    }
}

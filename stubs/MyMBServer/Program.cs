// Stand-in for the company server (JSON at /Service/web/<Op>, SOAP at /Service/) and for the
// licence server (/License/web/<Op>), which cannot be reached from here, and for the company-data service
// (/Cerved/v1/..., Cerved.cs). Listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MyMBServer
{
    /// <summary>Raw bytes to send as they are, honouring Range.</summary>
    class Bytes { public byte[] Data; public string Type = "application/octet-stream"; }

    class HttpError : Exception { public int Code; public HttpError(int code, string msg) : base(msg) { Code = code; } }

    /// <summary>One request: query, JSON body, raw body, the caller's credentials and its user row.</summary>
    class Ctx
    {
        public HttpListenerRequest Req;
        public string Op, Body = "";
        public byte[] Raw;
        public JObject Json;
        public XElement Soap;
        public string Inst, User, Password;
        public Dictionary<string, object> U;
        public string Q(string name) => Req.QueryString[name];
        public JToken B(string name) => Json?.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;
        public XElement P(string name) => Soap?.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        public string Ps(string name) => P(name)?.Value;
        public string Csoci => U == null ? null : Convert.ToString(U["CSOCI"]);
    }

    static class Program
    {
        public static Store Store;
        public static Sync Sync;
        public static string Files, Self;
        /// <summary>How dates are written into the store and the served databases, as the device writes them.</summary>
        public const string DataOra = "yyyy-MM-dd HH:mm:ss";

        static int Main(string[] args)
        {
            var opt = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            int port = int.Parse(Get(opt, "port", "8731"));
            string data = Get(opt, "data", FindUp(dir, Path.Combine("stubs", "MyMBServer", "sample-data.json")));
            Files = Get(opt, "files", Path.Combine(Path.GetDirectoryName(Path.GetFullPath(data)), "files"));
            string dbinit = Get(opt, "dbinit", FindUp(dir, Path.Combine("015_BraneLioForms", "DBInit")));
            string work = Get(opt, "work", Path.Combine(Path.GetTempPath(), "MyMBServer-" + port));
            Self = "http://127.0.0.1:" + port + "/";

            if (Directory.Exists(work)) Directory.Delete(work, true);
            Directory.CreateDirectory(work);
            var schema = new Schema(dbinit, Path.Combine(work, "templates"));
            Store = new Store(Path.Combine(work, "store.s3db"), JObject.Parse(File.ReadAllText(data)), schema);
            Sync = new Sync(schema, Path.Combine(work, "sync"));

            var listener = new HttpListener();
            listener.Prefixes.Add(Self);
            listener.Start();
            Console.WriteLine("MyMBServer on " + Self + " (company server " + Self + "Service/, licence server " + Self + "License/)");
            Console.WriteLine("data " + data + ", dbinit " + dbinit + ", files " + Files + ", work " + work);
            // The support FTP server that the rescue upload writes to, with the account the app passes.
            int ftp = int.Parse(Get(opt, "ftp", (port + 1000).ToString()));
            Directory.CreateDirectory(Path.Combine(work, "ftp"));
            try
            {
                MyMBFtpServer.FtpSupporto.Start(ftp, Path.Combine(work, "ftp"), Get(opt, "ftp-user", "ftpDebugUser"), Get(opt, "ftp-password", "<FTP_PASSWORD>"));
                Console.WriteLine("support FTP on ftp://127.0.0.1:" + ftp + "/, files in " + Path.Combine(work, "ftp"));
            }
            catch (Exception e) { Console.WriteLine("support FTP not started on port " + ftp + ": " + e.GetBaseException().Message); }
            while (true)
            {
                var c = listener.GetContext();
                Task.Run(() => Handle(c));
            }
        }

        static string Get(Dictionary<string, string> o, string k, string d) => o.TryGetValue(k, out var v) ? v : d;

        /// <summary>The first folder above dir that holds rel (the repository root when run from bin/).</summary>
        static string FindUp(string dir, string rel)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, rel)) || Directory.Exists(Path.Combine(d.FullName, rel))) return Path.Combine(d.FullName, rel);
            return rel;
        }

        static void Handle(HttpListenerContext hc)
        {
            var r = hc.Request;
            string path = Regex.Replace(r.Url.AbsolutePath, "/+", "/");
            var c = new Ctx { Req = r };
            try
            {
                var raw = new MemoryStream();
                r.InputStream.CopyTo(raw);
                c.Raw = raw.ToArray();
                using (var sr = new StreamReader(new MemoryStream(c.Raw), Encoding.UTF8)) c.Body = sr.ReadToEnd();
                Console.WriteLine(r.HttpMethod + " " + r.Url.PathAndQuery);
                var seg = path.Trim('/').Split('/');
                if (seg.Length >= 2 && seg[0].Equals("License", StringComparison.OrdinalIgnoreCase) && seg[seg.Length - 2].Equals("web", StringComparison.OrdinalIgnoreCase))
                    Json(hc, c, seg[seg.Length - 1], Ops.Licence);
                else if (seg.Length >= 3 && seg[0].Equals("Service", StringComparison.OrdinalIgnoreCase) && seg[1].Equals("web", StringComparison.OrdinalIgnoreCase))
                {
                    if (seg[2].Equals("Files", StringComparison.OrdinalIgnoreCase) || seg[2].Equals("Sync", StringComparison.OrdinalIgnoreCase))
                        Send(hc, Ops.FileGet(c, seg[2], string.Join("/", seg.Skip(3))));
                    else Json(hc, c, seg[2], Ops.Company);
                }
                else if (seg.Length >= 2 && seg[0].Equals("Cerved", StringComparison.OrdinalIgnoreCase))
                    Text(hc, 200, JsonConvert.SerializeObject(Cerved.Answer(c, string.Join("/", seg.Skip(1)))), "application/json; charset=utf-8");
                else if (seg.Length == 1 && seg[0].Equals("Service", StringComparison.OrdinalIgnoreCase) && r.HttpMethod == "POST")
                    Soap.Handle(hc, c);
                else throw new HttpError(404, "Nessun servizio su " + path);
            }
            catch (Exception e)
            {
                var he = e as HttpError ?? e.InnerException as HttpError;
                Console.WriteLine("  -> " + (he?.Code ?? 500) + " " + e.Message);
                try { Text(hc, he?.Code ?? 500, e.Message, "text/plain"); } catch { }
            }
        }

        static void Json(HttpListenerContext hc, Ctx c, string op, Dictionary<string, Func<Ctx, object>> table)
        {
            if (!table.TryGetValue(op, out var f)) throw new HttpError(404, "Operazione sconosciuta: " + op);
            c.Op = op;
            if (c.Body.TrimStart().StartsWith("{")) c.Json = JObject.Parse(c.Body);
            var res = f(c);
            if (res is Bytes b) { Send(hc, b); return; }
            Text(hc, 200, JsonConvert.SerializeObject(new Dictionary<string, object> { { op + "Result", res } }), "application/json; charset=utf-8");
        }

        public static void Text(HttpListenerContext hc, int code, string text, string type)
        {
            var data = new UTF8Encoding(false).GetBytes(text);
            hc.Response.StatusCode = code;
            hc.Response.ContentType = type;
            hc.Response.ContentLength64 = data.Length;
            hc.Response.OutputStream.Write(data, 0, data.Length);
            hc.Response.Close();
        }

        /// <summary>Full body with 200, or from the Range start with 206.</summary>
        static void Send(HttpListenerContext hc, Bytes b)
        {
            long from = 0;
            var m = Regex.Match(hc.Request.Headers["Range"] ?? "", @"bytes=(\d+)-");
            if (m.Success) from = long.Parse(m.Groups[1].Value);
            if (from > b.Data.Length) { hc.Response.StatusCode = 416; hc.Response.Close(); return; }
            var res = hc.Response;
            res.StatusCode = from > 0 ? 206 : 200;
            if (from > 0) res.AddHeader("Content-Range", "bytes " + from + "-" + (b.Data.Length - 1) + "/" + b.Data.Length);
            res.AddHeader("Accept-Ranges", "bytes");
            res.ContentType = b.Type;
            res.ContentLength64 = b.Data.Length - from;
            res.OutputStream.Write(b.Data, (int)from, (int)(b.Data.Length - from));
            res.Close();
        }
    }
}

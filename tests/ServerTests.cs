using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BraneLio.Tests
{
    // The company and licence server stand-in (stubs/MyMBServer) as a child process on a free port.
    public class MyMBServerProcess : IDisposable
    {
        public readonly string Url, Work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly Process server;

        public MyMBServerProcess()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MyMBServer.exe");
            // The sample's recent dates (calls planned, last month's orders) moved to today, as the lists look at a window around today.
            var dati = Path.Combine(Work, "data.json");
            Directory.CreateDirectory(Work);
            var stub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/MyMBServer");
            File.WriteAllText(dati, Regex.Replace(File.ReadAllText(Path.Combine(stub, "sample-data.json")),
                @"20(2[6-9])-\d\d-\d\d", m => string.CompareOrdinal(m.Value, "2026-11-01") < 0 ? m.Value : Data(m.Value)));
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --port " + port + " --data \"" + dati + "\" --files \"" + Path.Combine(stub, "files") + "\" --work \"" + Path.Combine(Work, "srv") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            while (!(server.StandardOutput.ReadLine() ?? "MyMBServer on").StartsWith("MyMBServer on")) { }
            Task.Run(() => server.StandardOutput.ReadToEnd());
        }

        /// <summary>A date of the sample data (yyyy-MM-dd, from November 2026 on) as the stand-in serves it: moved by the days from 13 December 2026 to today.</summary>
        public static string Data(string data) => DateTime.Parse(data).AddDays((DateTime.Today - new DateTime(2026, 12, 13)).Days).ToString("yyyy-MM-dd");

        public void Dispose() { server.Kill(); }
    }
}

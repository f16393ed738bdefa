/*
 * Runs the HTTP client layer and two synchronisation jobs against an in-process HttpListener that
 * stands in for the remote service. Each test starts a Server on a free loopback port and fills
 * Answers by operation name. It then drives HttpCall, MyMBWebClient or a synchronisation class,
 * and checks both what came back and what the server recorded in Requests. Server state (Answers,
 * Requests, Arrivo, Taglio) is shared between the listener's loop and the test thread. The
 * synchronisation tests also point the static current environment at the server through a proxy
 * that returns its URL for every parameter. Every wait on background work is bounded at 15
 * seconds, so a call that hangs fails its test instead of blocking the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Login.BraneLio.ClientService;
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraneLio.Tests
{
    public class ClientServiceTests
    {
        // Answers each operation (last path segment, or the SOAP action's) with a status and a body (from a
        // Range's start, as the company server), and records the requests; Arrivo sees each operation before
        // it is answered; a Taglio above 0 drops the next answer's connection after that many bytes.
        sealed class Server : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public Action<string> Arrivo;
            public int Taglio;
            /// <summary>
            /// Item1 is the HTTP status and Item2 the body text. An operation missing from here
            /// gets 404 with an empty body.
            /// </summary>
            public readonly Dictionary<string, Tuple<int, string>> Answers = new Dictionary<string, Tuple<int, string>>();
            /// <summary>
            /// Item1 is the method plus path and query, Item2 the raw mymbuser header, Item3 the
            /// content type and Item4 the body. Entries are added under a lock because Loop runs
            /// off the test thread.
            /// </summary>
            public readonly List<Tuple<string, string, string, string>> Requests = new List<Tuple<string, string, string, string>>();

            public Server()
            {
                // Binding to port 0 lets the OS pick a free port. The probe is read and stopped so
                // that HttpListener can take the same port for its prefix.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                // Loop is started and not awaited, so the constructor returns as soon as the
                // listener accepts requests.
                Task.Run(Loop);
            }

            async Task Loop()
            {
                // Dispose closes the listener. The pending GetContextAsync then throws, and the
                // catch ends the loop.
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); } catch { return; }
                    // The whole body is read before the answer is chosen, so Item4 always holds
                    // what the client sent.
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    // With a SOAPAction header the quotes are trimmed and the text after the last
                    // '/' is taken. Without one, the last URL segment is used:
                    // "/Service/web/GetStatoJS?id=7" gives "GetStatoJS", because Segments exclude
                    // the query.
                    string op = ctx.Request.Headers["SOAPAction"]?.Trim('"').Split('/').Last() ?? ctx.Request.Url.Segments[ctx.Request.Url.Segments.Length - 1];
                    // Arrivo runs before Answers is read, so a handler can change the answer for
                    // this very request.
                    Arrivo?.Invoke(op);
                    lock (Requests) Requests.Add(Tuple.Create(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery, ctx.Request.Headers["mymbuser"], ctx.Request.ContentType, body));
                    Tuple<int, string> a;
                    if (!Answers.TryGetValue(op, out a)) a = Tuple.Create(404, "");
                    ctx.Response.StatusCode = a.Item1;
                    // Only bodies that start with "<" are labelled as XML. JSON answers go out
                    // with no content type.
                    if (a.Item2.StartsWith("<")) ctx.Response.ContentType = "text/xml; charset=utf-8";
                    // The first run of digits in the Range header sets how many leading bytes to
                    // skip. "bytes=100-" returns the body from byte 100 on, and no header means 0.
                    // ContentLength64 then matches what remains.
                    byte[] bytes = Encoding.UTF8.GetBytes(a.Item2).Skip(int.Parse(System.Text.RegularExpressions.Regex.Match(ctx.Request.Headers["Range"] ?? "0", @"\d+").Value)).ToArray();
                    ctx.Response.ContentLength64 = bytes.Length;
                    // When cutting, only Taglio bytes are written while the declared length stays
                    // full. Taglio must not exceed the remaining length or Write throws.
                    int n = Taglio > 0 ? Taglio : bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, n);
                    // Taglio is reset so only one answer is cut. Abort drops the connection
                    // mid-body, and continue skips the normal Close.
                    if (Taglio > 0) { Taglio = 0; ctx.Response.OutputStream.Flush(); ctx.Response.Abort(); continue; }
                    ctx.Response.Close();
                }
            }

            public void Dispose() { listener.Close(); }
        }

        // The current environment, with the company server's address as every parameter.
        sealed class Parametri : RealProxy
        {
            readonly string url;
            public Parametri(string url) : base(typeof(IParametriDAL)) { this.url = url; }
            /// <summary>
            /// Whatever IParametriDAL member is called, the proxy returns the server URL as its
            /// value.
            /// </summary>
            public override IMessage Invoke(IMessage msg) => new ReturnMessage(url, null, 0, null, (IMethodCallMessage)msg);
        }

        static void Ambiente(string url)
        {
            // The synchronisation classes are built from this static environment, so setting it
            // here routes their calls to the test server.
            Login.BraneLio.Ambiente.ambienteCorrente = new Login.BraneLio.Ambiente { ParametriDAL = (IParametriDAL)new Parametri(url).GetTransparentProxy(), UtenteCorrente = new Utente() };
        }

        /// <summary>
        /// Converts milliseconds since the Unix epoch to a UTC DateTime, the same count carried by
        /// "/Date(ms)/" strings.
        /// </summary>
        static DateTime Ms(long ms) { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ms); }

        [Fact]
        public async Task HttpCallSendsTheUserHeaderAndReportsFailures()
        {
            using (var server = new Server())
            {
                server.Answers["GetStatoJS"] = Tuple.Create(200, "{}");
                server.Answers["InsertJS"] = Tuple.Create(200, "{\"InsertJSResult\":1}");
                server.Answers["GetDataJs"] = Tuple.Create(500, "down");
                // The base URL ends with '/', so each operation name is appended as the last path
                // segment.
                var call = new HttpCall(server.Url + "Service/web/", new Utente { Codice = "AG1", Password = "pw", CodiceInstallazione = "INST" });

                // The query text is appended verbatim after the operation name, as the recorded
                // path shows.
                var get = await call.HttpCallAsync("GetStatoJS", "", null, "?id=7");
                Assert.Equal(0, get.cstat);
                Assert.Equal("{}", get.result);
                Assert.Equal("GET /Service/web/GetStatoJS?id=7", server.Requests[0].Item1);
                // The mymbuser header carries the user as Base64 of UTF-8 JSON, so decoding it
                // gives back the Utente fields.
                var user = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(server.Requests[0].Item2)));
                Assert.Equal("AG1", (string)user["Codice"]);
                Assert.Equal("INST", (string)user["CodiceInstallazione"]);

                // The stream manager sends the JSON text as a POST body with application/json.
                var post = await call.HttpStreamManagerAsync("InsertJS", "{\"a\":1}", null);
                Assert.Equal(0, post.cstat);
                Assert.Equal("{\"InsertJSResult\":1}", post.result);
                Assert.Equal("POST /Service/web/InsertJS", server.Requests[1].Item1);
                Assert.Equal("application/json", server.Requests[1].Item3);
                Assert.Equal("{\"a\":1}", server.Requests[1].Item4);

                // A 500 answer comes back as cstat 999 with an empty result instead of an
                // exception.
                var down = await call.HttpCallAsync("GetDataJs", "");
                Assert.Equal(999, down.cstat);
                Assert.Equal("", down.result);
            }
        }

        [Fact]
        public async Task WebClientReadsTheResultWrapperAndMicrosoftDates()
        {
            using (var server = new Server())
            {
                // The payload sits under a property named after the operation plus "Result", and
                // the client unwraps it. Inizio uses the Microsoft "/Date(ms)/" form.
                server.Answers["GetStatoInoltroDistintaJS"] = Tuple.Create(200, "{\"GetStatoInoltroDistintaJSResult\":{\"Stato\":99,\"Inizio\":\"\\/Date(1700000000000)\\/\"}}");
                server.Answers["InsertDistintaJS"] = Tuple.Create(200, "{\"InsertDistintaJSResult\":{\"Stato\":10,\"IsErrore\":true}}");
                var client = new MyMBWebClient(server.Url + "Service/web/", new Utente());

                var stato = await client.GetStatoInoltroDistintaJS(7);
                Assert.Equal(99, stato.result.Stato);
                // The comparison is made in UTC because the parsed date may come back in local
                // time.
                Assert.Equal(Ms(1700000000000), stato.result.Inizio.Value.ToUniversalTime());
                Assert.Equal("GET /Service/web/GetStatoInoltroDistintaJS?IdElaborazioneBMS=7", server.Requests[0].Item1);

                // An answer whose payload has IsErrore set still gives cstat 0, so transport
                // status and payload errors are reported separately.
                var esito = await client.InsertDistintaJS(new Distinta { DataInserimento = Ms(1577923200000) }, 3);
                Assert.Equal(0, esito.cstat);
                Assert.True(esito.result.IsErrore);
                // The indented serialiser puts a space after the colon, and dates go out in the
                // "/Date(ms)/" form.
                Assert.Contains("\"DataInserimento\": \"\\/Date(1577923200000)\\/\"", server.Requests[1].Item4);
                Assert.Equal(3, (int)JObject.Parse(server.Requests[1].Item4)["idElaborazioneBMS"]);
            }
        }

        [Fact]
        public async Task StreamManagerFreesItsConnectionAfterEachCall()
        {
            using (var server = new Server())
            {
                server.Answers["GetSupervisorMediaFiles"] = Tuple.Create(200, "{\"GetSupervisorMediaFilesResult\":[]}");
                var call = new HttpCall(server.Url + "Service/web/", new Utente());

                // Four calls in a row must each finish in time. A call that kept its connection
                // would stall a later one waiting for the host.
                for (int i = 0; i < 4; i++)
                {
                    var t = call.HttpStreamManagerAsync("GetSupervisorMediaFiles", "{}", null);
                    Assert.Same(t, await Task.WhenAny(t, Task.Delay(15000)));
                    Assert.Equal(0, t.Result.cstat);
                }
            }
        }

        // Downloads stopped by the caller, then calls answered with an error status: each gives its connection back,
        // so the call after them still reaches the host.
        [Fact]
        public async Task StreamManagerLiberaLaConnessioneAncheQuandoSiFermaOFallisce()
        {
            using (var server = new Server())
            {
                server.Answers["GetSupervisorMediaFiles"] = Tuple.Create(200, "{\"GetSupervisorMediaFilesResult\":[]}");
                server.Answers["GetMediaXChannels"] = Tuple.Create(500, "down");
                var call = new HttpCall(server.Url + "Service/web/", new Utente());
                // Awaits a call with a 15-second bound and returns its result.
                async Task<T> Entro<T>(Task<T> t) { Assert.Same(t, await Task.WhenAny(t, Task.Delay(15000))); return t.Result; }
                // Clearing work as soon as a download begins stops every call made while this
                // handler is attached.
                HttpCall.DelegateTimeDownload ferma = (d, c, s) => call.work = false;

                call.BeginDownload += ferma;
                for (int i = 0; i < 3; i++) await Entro(call.HttpStreamManagerAsync("GetSupervisorMediaFiles", "{}", null));
                call.BeginDownload -= ferma;
                // With these arguments the 500 answer is reported as cstat 1234.
                for (int i = 0; i < 3; i++) Assert.Equal(1234, (await Entro(call.HttpStreamManagerAsync("GetMediaXChannels", "{}", null, null, "", -1, false, 1))).cstat);

                // A normal call still succeeding after six stopped or failed ones shows that none
                // of them kept its connection.
                Assert.Equal(0, (await Entro(call.HttpStreamManagerAsync("GetSupervisorMediaFiles", "{}", null))).cstat);
            }
        }

        // A stream body whose first sending fails goes whole again with the retry.
        [Fact]
        public async Task StreamManagerRimandaTuttoIlCorpoStreamAlTentativoSuccessivo()
        {
            using (var server = new Server())
            {
                server.Answers["GetSupervisorMediaReferencesStream"] = Tuple.Create(500, "down");
                int arrivi = 0;
                // The post-increment makes the second arrival see 1. The first try therefore gets
                // 500, and the retry finds 200 before its answer is chosen.
                server.Arrivo = op => { if (arrivi++ == 1) server.Answers[op] = Tuple.Create(200, "{}"); };
                var call = new HttpCall(server.Url + "Service/web/", new Utente());

                var esito = await call.HttpStreamManagerAsync("GetSupervisorMediaReferencesStream", null, new MemoryStream(Encoding.UTF8.GetBytes("lista zippata")), null, "", -1, false, 2);

                Assert.Equal(0, esito.cstat);
                // Both recorded bodies are the full text, so the stream is sent from its start
                // again on the retry.
                Assert.Equal(new[] { "lista zippata", "lista zippata" }, server.Requests.Select(r => r.Item4));
            }
        }

        // A body of known size whose connection drops comes whole on the retry, which asks for it from its start.
        [Fact]
        public async Task StreamManagerRipeteDaCapoUnaRispostaInterrotta()
        {
            using (var server = new Server())
            {
                // The body is far longer than the 100-byte cut, so the first answer breaks
                // mid-body.
                string corpo = "{\"GetSupervisorMediaFilesResult\":[" + string.Join(",", Enumerable.Range(0, 2000)) + "]}";
                server.Answers["GetSupervisorMediaFiles"] = Tuple.Create(200, corpo);
                server.Taglio = 100;
                var call = new HttpCall(server.Url + "Service/web/", new Utente());
                // The expected size is the body length. The body is ASCII, so characters and bytes
                // count the same.
                var t = call.HttpStreamManagerAsync("GetSupervisorMediaFiles", "{}", null, null, "", corpo.Length, false, 2);
                bool finito = t == await Task.WhenAny(t, Task.Delay(15000));
                // Clearing work stops the call if it is still running once the wait has ended.
                call.work = false;
                Assert.True(finito);
                // The whole body arriving shows the retry asked from byte 0. Any other Range start
                // would make the server skip leading bytes.
                Assert.Equal(corpo, Encoding.UTF8.GetString(t.Result.result.ToArray()));
            }
        }

        // A reply cut short fails one call; the next call on the same instance still delivers its rows.
        [Fact]
        public void UltimoVendutoXResoDopoUnaRispostaTroncataConsegnaLaSuccessiva()
        {
            using (var server = new Server())
            {
                Ambiente(server.Url);
                var sync = new SincronizzazioneUltimoVedutoReso(Login.BraneLio.Ambiente.ambienteCorrente);
                string esito = null;
                // Both events release the semaphore, so each call is awaited for exactly one
                // outcome.
                var fatto = new SemaphoreSlim(0);
                sync.eventoErrore += (stato, mess) => { esito = "errore " + stato; fatto.Release(); };
                sync.eventoTerminato += l => { esito = "righe " + l.ListaRigheDDTConInfo.Count; fatto.Release(); };

                // A reply cut off inside the JSON must end this call with error status 1.
                server.Answers["GetListaRigheDDTClienteIndirizzoXArticolo"] = Tuple.Create(200, "{\"GetListaRighe");
                sync.SincronizzaUltimoVendutoXReso("C1", "1", "1900,01,01", "2999,01,01", "A1");
                Assert.True(fatto.Wait(15000));
                Assert.Equal("errore 1", esito);

                // A well-formed answer with one empty row must reach eventoTerminato with a count
                // of 1, on the same instance.
                server.Answers["GetListaRigheDDTClienteIndirizzoXArticolo"] = Tuple.Create(200, "{\"GetListaRigheDDTClienteIndirizzoXArticoloResult\":{\"ListaRigheDDTConInfo\":[{}]}}");
                sync.SincronizzaUltimoVendutoXReso("C1", "1", "1900,01,01", "2999,01,01", "A1");
                Assert.True(fatto.Wait(15000));
                Assert.Equal("righe 1", esito);
            }
        }

        /// <summary>
        /// A SOAP reply holding one empty order header, which makes the job go on to ask for that
        /// quote's rows.
        /// </summary>
        const string UnPreventivo = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetListaPreventiviInAccettazioneResponse xmlns=\"http://tempuri.org/\"><GetListaPreventiviInAccettazioneResult xmlns:a=\"http://schemas.datacontract.org/2004/07/Login.BraneLio.Entity\"><a:TestataOrdine/></GetListaPreventiviInAccettazioneResult></GetListaPreventiviInAccettazioneResponse></s:Body></s:Envelope>";

        // Stopping while a quote's rows are on their way ends the job with "Operazione Annullata".
        [Fact]
        public void OrdiniInAccettazioneFermatiDuranteLeRigheFinisconoAnnullati()
        {
            using (var server = new Server())
            {
                Ambiente(server.Url);
                server.Answers["GetListaPreventiviInAccettazione"] = Tuple.Create(200, UnPreventivo);
                var sync = new SincronizzazioneOrdiniInAccettazione(Login.BraneLio.Ambiente.ambienteCorrente);
                // The stop flag is cleared at the moment the rows request reaches the server,
                // which is while the rows are on their way.
                server.Arrivo = op => { if (op == "GetListaRigheOrdiniInoltrati") sync.isWorking = false; };
                // TrySetResult keeps only the first outcome if more than one event is raised.
                var fine = new TaskCompletionSource<string>();
                sync.eventoErrore += (stato, mess) => fine.TrySetResult(stato + " " + mess);

                sync.Start("", 0, 0, "", null, null, "");

                Assert.True(fine.Task.Wait(15000));
                Assert.Equal("-100 Operazione Annullata", fine.Task.Result);
            }
        }

        // A failed request for a quote's rows ends the job with its error.
        [Fact]
        public void OrdiniInAccettazioneConRigheInErroreFinisconoConLErrore()
        {
            using (var server = new Server())
            {
                Ambiente(server.Url);
                server.Answers["GetListaPreventiviInAccettazione"] = Tuple.Create(200, UnPreventivo);
                server.Answers["GetListaRigheOrdiniInoltrati"] = Tuple.Create(500, "");
                var sync = new SincronizzazioneOrdiniInAccettazione(Login.BraneLio.Ambiente.ambienteCorrente);
                var fine = new TaskCompletionSource<int>();
                sync.eventoErrore += (stato, mess) => fine.TrySetResult(stato);
                // If the job ended normally it would set 0, so the check for 1 proves the rows
                // error was passed on.
                sync.eventoInoltroTerminato += () => fine.TrySetResult(0);

                sync.Start("", 0, 0, "", null, null, "");

                Assert.True(fine.Task.Wait(15000));
                Assert.Equal(1, fine.Task.Result);
            }
        }
    }
}

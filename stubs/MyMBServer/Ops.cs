// Stand-in for the operations of the company server and of the licence server that the app's jobs
// call: one table per server, name -> handler; every answer is read from or written to the store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MyMBServer
{
    static class Ops
    {
        static Store S => Program.Store;
        static Func<Ctx, object> A(Func<Ctx, object> f) => c => { Auth.Need(c); return f(c); };
        static int I(object v) => v == null || v is JToken t && t.Type == JTokenType.Null ? 0 : Convert.ToInt32(v is JValue j ? j.Value : v, CultureInfo.InvariantCulture);
        static decimal M(object v) => v == null || v is string s && s == "" ? 0 : Convert.ToDecimal(v, CultureInfo.InvariantCulture);
        static string Str(Dictionary<string, object> r, string k) => r != null && r.TryGetValue(k, out var v) && v != null ? v is DateTime t ? t.ToString(Program.DataOra) : Convert.ToString(v, CultureInfo.InvariantCulture) : null;

        // Value the job reads as "received" for each kind of forwarded record.
        static readonly Dictionary<string, int> Done = new Dictionary<string, int> { { "TICKET", 0 }, { "DISTINTA", 99 }, { "INTERVENTO", 99 } };
        const int NonRicevuto = 55;

        public static Dictionary<string, Func<Ctx, object>> Licence = new Dictionary<string, Func<Ctx, object>>(StringComparer.OrdinalIgnoreCase)
        {
            ["GetDataJS"] = c => "You entered: " + c.Q("value"),
            // No licence is ever issued here: an unknown installation, or all licences taken.
            ["GetAggiornamentiJS"] = c => new D
            {
                ["ReturnCodice"] = S.Row("SELECT 1 FROM SRV_INSTALLAZIONI WHERE CINST=@p0", c.Q("CodiceInstallazione")) == null ? 1 : 4,
                ["URLLink"] = null, ["IsInserita"] = false,
            },
        };

        public static Dictionary<string, Func<Ctx, object>> Company = new Dictionary<string, Func<Ctx, object>>(StringComparer.OrdinalIgnoreCase)
        {
            ["GetDataJs"] = c => "You entered: " + c.Q("value"),
            ["GetVersioneServiceWindowsJS"] = A(c => S.Param("VERSIONE_SERVICE")),
            ["GetSituazioneLoginByIstanzaJs"] = c => { Auth.FromAny(c); return StatoLogin(c.Inst, c.User, c.Password, c.Q("idDispositivo"), false); },
            ["GetSaldiXArticoloCompletaJS"] = A(c => Saldi(c, new[] { (string)c.B("articolo")?["CodiceInterno"] })),
            ["GetSaldiXListaArticoliCompletaJS"] = A(c => Saldi(c, c.B("listaArtDaFiltrare")?.Values<string>() ?? new string[0])),
            ["GetListaRigheOrdineClienteIndirizzoXArticolo"] = A(c => new D { ["ListaRigheOrdineConInfo"] = Righe(c, "MYORCLTE", "MYORCLRI", "QMOMA_DDOCU"), ["Message"] = null, ["ReturnCode"] = 0 }),
            ["GetListaRigheDDTClienteIndirizzoXArticolo"] = A(c => new D { ["ListaRigheDDTConInfo"] = Righe(c, "MYBOCLTE", "MYBOCLRI", "QMOMA"), ["Message"] = null, ["ReturnCode"] = 0 }),
            ["GetAggiornamentoArriviArticoliJS"] = A(Arrivi),
            ["GetClienteDaPartitaIvaOCodiceFiscale"] = A(Cliente),
            ["GetIdElaborazioneBMSJS"] = A(c => S.Next("IDELA")),
            ["GetIdElaborazioneTicketBMSJS"] = A(c => S.Next("IDELA")),
            ["CreaDocumentoJs"] = A(CreaDocumento),
            ["GetStatoInoltroInterrottoJs"] = A(c => Soap.Stato(I(c.Q("idElaborazioneBms")))),
            ["InsertTicketJS"] = A(c => Inoltro(c, "TICKET", I(c.B("IdElaborazioneBMS")), 0, c.B("tt"))),
            ["GetStatoInoltroTicketJS"] = A(c => Stato("TICKET", I(c.Q("IdElaborazioneBMS")), 0)),
            ["InsertDistintaJS"] = A(c => Inoltro(c, "DISTINTA", I(c.B("idElaborazioneBMS")), 0, c.B("distinta"))),
            ["GetStatoInoltroDistintaJS"] = A(c => Stato("DISTINTA", I(c.Q("IdElaborazioneBMS")), 0)),
            ["InsertInterventoJS"] = A(c => Inoltro(c, "INTERVENTO", I(c.B("IdElaborazioneBMS")), I(c.B("ProgressivoElaborazioneBMS")), c.B("ie"))),
            ["GetStatoInoltroInterventoJS"] = A(c => Stato("INTERVENTO", I(c.Q("IdElaborazioneBMS")), I(c.Q("ProgressivoElaborazioneBMS")))),
            ["CheckInObjClassInstance"] = A(CheckIn),
            ["CheckOutObjClassInstance"] = A(CheckOut),
            ["UndoCheckOutObjClassInstance"] = A(UndoCheckOut),
            ["DeleteObjClassInstance"] = A(DeleteObj),
            ["GetSizeListaFotoJS"] = A(c => ListaFoto(c).Length),
            ["GetListaFotoWeb"] = A(c => new Bytes { Data = ListaFoto(c), Type = "text/plain" }),
            ["GetFotoWebFast"] = A(Foto),
            ["GetMediaXChannels"] = A(c => Foto(c, null, null).Select(f => (object)new D
            {
                ["ChannelId"] = c.Csoci, ["EntityCode"] = WebUtility.UrlDecode(f.Name.Split('_')[0]), ["Property"] = "Media", ["StringValue"] = f.Name,
                ["Sorting"] = int.Parse(f.Name.Split('_')[1]), ["IsString"] = true,
            }).ToList()),
            ["GetSupervisorMediaReferencesStream"] = A(c => { var held = Chiavi(Lista(c.Raw)); return Media(c).Where(m => !held.Contains(m.Key)).Select(m => m.Ref(false)).ToList(); }),
            ["GetSupervisorMediaFiles"] = A(c => { var req = Chiavi(c.B("listaMediaRichiesti")); return Media(c).Where(m => req.Contains(m.Key)).Select(m => m.Ref(true)).ToList(); }),
            ["GetListaDocumentiTecniciJS"] = A(c => DocTec("1=1").Select(r => (object)new D { ["Valore1"] = Str(r, "IDCAT"), ["Valore2"] = Md5(r) }).ToList()),
            ["GetListaDocumentiTecniciXArticoliJS"] = A(c => DocTec("OARTI=@p0 AND (IFNULL(CLING,'')='' OR CLING=@p1)", c.Q("CodiceInternoArticolo"), c.Q("CodiceLingua")).Select(r => (object)new D
            {
                ["IdCatalogo"] = I(r["IDCAT"]), ["FirmaMD5"] = Md5(r), ["CodiceLingua"] = Str(r, "CLING"), ["CodiceInternoArticolo"] = Str(r, "OARTI"),
            }).ToList()),
            ["GetListaDocumentiTecniciTicketJS"] = A(c => DocTec("CCAUS IS NOT NULL").Select(r => (object)new D
            {
                ["IdCatalogo"] = I(r["IDCAT"]), ["FirmaMD5"] = Md5(r), ["Causale"] = Str(r, "CCAUS"), ["Anno"] = I(r["YCALE"]), ["Numero"] = I(r["NPROT"]), ["Progressivo"] = I(r["NPROG"]),
            }).ToList()),
            ["DownloadDocTecWeb"] = A(DocTecZip),
            ["GetMetaDatiForDocumentoTecnicoJS"] = A(MetaDati),
            ["SetFineSincDocuTecJS"] = A(c =>
            {
                if (DocTec("IDCAT=@p0", I(c.B("idCatalogo"))).Count == 0) return false;
                S.Exec("INSERT INTO SRV_SINCDOC VALUES (@p0,@p1,@p2,@p3,@p4,@p5)", I(c.B("idCatalogo")), c.User, (string)c.B("codiceAgente"),
                    (bool?)c.B("isErrore") == true ? "S" : "N", (string)c.B("msgErrore"), DateTime.Now.ToString(Program.DataOra));
                return true;
            }),
        };

        /// <summary>The user's block state: unknown installation or user, wrong password, suspended, or Ok.</summary>
        public static D StatoLogin(string inst, string user, string pass, string udid, bool soap)
        {
            var u = S.Row("SELECT * FROM SRV_UTENTI WHERE CINST=@p0 AND CUSER=@p1", inst, user);
            int code = S.Row("SELECT 1 FROM SRV_INSTALLAZIONI WHERE CINST=@p0", inst) == null ? 1
                : u == null ? 10 : Str(u, "PASSWORD") != pass ? 9 : Str(u, "BBLOC") == "S" ? 5 : 0;
            if (code == 0 && !string.IsNullOrEmpty(udid)) S.Exec("UPDATE SRV_UTENTI SET UDID=@p0 WHERE CINST=@p1 AND CUSER=@p2", udid, inst, user);
            string[] names = { "Ok", "CodiceInstallazioneClienteNonTrovato", "", "", "", "LicenzaUtenteSospesa", "", "", "", "PasswordErrata", "UtenteNonTrovato" };
            return new D
            {
                ["ReturnCodice"] = soap ? (object)names[code] : code,
                ["IsNecessarioRefresh"] = code == 0 && Str(u, "BREFR") == "S",
                ["CodiceSocietarioDefault"] = code == 0 ? Str(u, "CSOCI") : null,
            };
        }

        static List<object> Saldi(Ctx c, IEnumerable<string> articoli)
        {
            if (!S.Has("MYSALTRE")) return new List<object>();
            string pv = S.Has("MYPUNVEN") ? "(SELECT TPVEN FROM MYPUNVEN P WHERE P.CSOCI=S.CSOCI AND P.CPVEN=S.CPVEN)" : "NULL";
            return articoli.Where(a => a != null).SelectMany(a => S.Rows("SELECT S.*, " + pv + " AS TPVEN_X FROM MYSALTRE S WHERE S.CSOCI=@p0 AND S.OARTI=@p1 ORDER BY S.CPVEN", c.Csoci, a))
                .Select(r => (object)new D
                {
                    ["CodicePuntoVendita"] = Str(r, "CPVEN"), ["DescrizionePuntoVendita"] = Str(r, "TPVEN_X"),
                    ["LottoSaldo"] = new D { ["CodiceLotto"] = Str(r, "CLOTT"), ["TipoLotto"] = Str(r, "CTIPO_DLOTT"), ["IsGestitoAMatricola"] = false },
                    ["CodiceColore"] = Str(r, "CCOLO"), ["CodiceTaglia"] = Str(r, "CTAGL"), ["CodiceFondo"] = Str(r, "CFOND"), ["CodiceForma"] = Str(r, "CFORM"),
                    ["CodiceInternoArticolo"] = Str(r, "OARTI"), ["CodiceUsoMagazzino"] = Str(r, "CUSOX_DMAGA"),
                    ["ValoreDisponibilita"] = M(Str(r, "NVALO_DDISP")), ["ValoreGiacenza"] = M(Str(r, "NVALO_DSALD")),
                }).ToList();
        }

        /// <summary>Lines of one customer's documents (orders or delivery notes) for one article, in a date range.</summary>
        static List<object> Righe(Ctx c, string testate, string righe, string qta)
        {
            if (!S.Has(testate) || !S.Has(righe)) return new List<object>();
            string da = c.Q("dataRegistrazioneIniziale"), a = c.Q("dataRegistrazioneFinale"), ind = c.Q("codiceIndirizzo");
            var art = S.Has("MYARTMAG") ? ", (SELECT CARTI FROM MYARTMAG A WHERE A.CSOCI=R.CSOCI AND A.OARTI=R.OARTI) AS CARTI_X, (SELECT TARTI FROM MYARTMAG A WHERE A.CSOCI=R.CSOCI AND A.OARTI=R.OARTI) AS TARTI_X" : "";
            var val = S.Has("MYVALUTE") ? ", (SELECT NDECI_XCOST FROM MYVALUTE V WHERE V.CSOCI=T.CSOCI AND V.CVALU=T.CVALU) AS NDECI_X" : "";
            return S.Rows("SELECT R.*, T.DREGI_DDOCU AS DREGI_X" + art + val + " FROM " + testate + " T JOIN " + righe + " R ON R.CSOCI=T.CSOCI AND R.CCAUS_SDOCU=T.CCAUS_SDOCU AND R.YCALE=T.YCALE AND R.NPROT_DDOCU=T.NPROT_DDOCU"
                + " WHERE T.CSOCI=@p0 AND T.CANAG_SCLIE=@p1 AND R.OARTI=@p2 AND (@p3 IS NULL OR @p3='' OR substr(T.DREGI_DDOCU,1,10)>=@p3) AND (@p4 IS NULL OR @p4='' OR substr(T.DREGI_DDOCU,1,10)<=@p4)"
                + " AND (@p5 IS NULL OR @p5='' OR T.CINDI_DCLIE=@p5) ORDER BY T.DREGI_DDOCU DESC, R.NRIGA_DDOCU",
                c.Csoci, c.Q("codiceInternoCliente"), c.Q("codiceInternoArticolo"), Day(da), Day(a), ind).Select(r =>
            {
                var sconti = Enumerable.Range(1, 6).Select(i => M(Str(r, "PSCON_ORICA_" + i))).ToArray();
                decimal prezzo = M(Str(r, "APREZ_IVALU") ?? Str(r, "APREZ")), netto = sconti.Aggregate(prezzo, (p, s) => p * (1 + s / 100m));
                var d = new D
                {
                    ["IdRiga"] = I(r["NRIGA_DDOCU"]), ["CodiceInternoArticolo"] = Str(r, "OARTI"), ["CodiceArticolo"] = Str(r, "CARTI_X"), ["DescrizioneArticolo"] = Str(r, "TARTI_X"),
                    ["CodiceColore"] = Str(r, "CCOLO"), ["CodiceTaglia"] = Str(r, "CTAGL"), ["CodiceFondo"] = Str(r, "CFOND"), ["CodiceForma"] = Str(r, "CFORM"),
                    ["Quantita"] = M(Str(r, qta)), ["DataRegistrazione"] = Str(r, "DREGI_X"), ["DataRegistrazioneDoc"] = Day(Str(r, "DREGI_X")), ["CodiceIva"] = Str(r, "CAIVA"),
                    ["TipoRiga"] = Str(r, "CTIPO_DRIGD"), ["QuantitaSaldata"] = M(Str(r, "QSALD")), ["QuantitaResiduaDaPreparare"] = M(Str(r, "QRESI_DAPRE")),
                    ["PrezzaturaImputata"] = new D { ["Prezzo"] = prezzo, ["PrezzoNettoXVisualizzazione"] = Math.Round(netto, 4), ["PrezzoInValuta"] = prezzo, ["ValutaListino"] = new D { ["NumeroDecimaliXPrezzo"] = I(Str(r, "NDECI_X")) },
                        ["ScontiORicariche"] = Enumerable.Range(1, 6).ToDictionary(i => "ScontoORicarica" + i, i => sconti[i - 1]) },
                    ["PrezzoNettoConScontiDiTestataApplicata"] = Math.Round(netto, 4), ["Valore"] = new[] { Math.Round(netto * M(Str(r, qta)), 2) },
                    ["PkDoc"] = new D { ["CausaleDocumento"] = Str(r, "CCAUS_SDOCU"), ["AnnoDocumento"] = I(r["YCALE"]), ["NumeroDocumento"] = I(r["NPROT_DDOCU"]) },
                };
                for (int i = 1; i <= 6; i++) d["ScontoORicarica" + i] = sconti[i - 1];
                return (object)d;
            }).ToList();
        }

        static string Day(string s) => DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString("yyyy-MM-dd") : null;

        /// <summary>Supplier-order lines due in the last N days, with the stock of their articles.</summary>
        static object Arrivi(Ctx c)
        {
            var righe = !S.Has("MYORFORI") ? new List<Dictionary<string, object>>()
                : S.Rows("SELECT * FROM MYORFORI WHERE CSOCI=@p0 AND substr(DSCAD_DRIGD,1,10) BETWEEN @p1 AND @p2 ORDER BY DSCAD_DRIGD",
                    c.Csoci, DateTime.Today.AddDays(-I(c.B("numeroGiorniARitroso"))).ToString("yyyy-MM-dd"), DateTime.Today.ToString("yyyy-MM-dd"));
            var saldi = Saldi(c, righe.Select(r => Str(r, "OARTI")).Distinct()).Cast<D>().ToList();
            if ((bool?)c.B("isEstraiSoloNuovamenteDisponibili") == true)
            {
                saldi = saldi.Where(s => (decimal)s["ValoreDisponibilita"] > 0).ToList();
                righe = righe.Where(r => saldi.Any(s => (string)s["CodiceInternoArticolo"] == Str(r, "OARTI"))).ToList();
            }
            return new D
            {
                ["listaSaldixArticolo"] = saldi,
                ["listaRigheOrdineFornitore"] = righe.Select(r => new D
                {
                    ["CodiceArticoloInterno"] = Str(r, "OARTI"), ["CodiceColore"] = Str(r, "CCOLO"), ["CodiceTaglia"] = Str(r, "CTAGL"),
                    ["Quantita"] = M(Str(r, "QMOMA")), ["DataConsegna"] = Str(r, "DSCAD_DRIGD"), ["RagioneSocialeFornitore"] = Str(r, "TRASO"),
                    ["PkDoc"] = new D { ["CausaleDocumento"] = Str(r, "CCAUS_SDOCU"), ["AnnoDocumento"] = I(r["YCALE"]), ["NumeroDocumento"] = I(r["NPROT_DDOCU"]) },
                }).ToList(),
            };
        }

        static object Cliente(Ctx c)
        {
            string piva = c.Q("PartitaIva") ?? "", cf = c.Q("CodiceFiscale") ?? "";
            var r = !S.Has("MYCLIENT") ? null
                : S.Row("SELECT * FROM MYCLIENT WHERE CSOCI=@p0 AND ((@p1<>'' AND CPIVA=@p1) OR (@p2<>'' AND CFISC=@p2))", c.Csoci, piva, cf);
            return r == null ? new D { ["ReturnCode"] = 1, ["Message"] = "Cliente non presente in anagrafica" }
                : new D
                {
                    ["ReturnCode"] = 0, ["Message"] = null, ["Codice"] = Str(r, "CANAG_SCLIE"), ["CodiceInterno"] = Str(r, "CANAG_SCLIE"),
                    ["RagioneSociale"] = Str(r, "TRASO"), ["PartitaIva"] = Str(r, "CPIVA"), ["CodiceFiscale"] = Str(r, "CFISC"),
                };
        }

        // ---- forwarded records (tickets, payment batches, interventions)

        static D Rec(Dictionary<string, object> r, string kind) => new D
        {
            ["Stato"] = Done[kind], ["IsErrore"] = false, ["MessaggioErrore"] = null, ["IdElaborazioneBMS"] = I(r["IDELA"]), ["ProgressivoElaborazioneBMS"] = I(r["PROG"]),
            ["Inizio"] = DateTime.Parse(Str(r, "DINSE")), ["Fine"] = DateTime.Parse(Str(r, "DINSE")), ["InserimentoRecord"] = DateTime.Parse(Str(r, "DINSE")),
            ["IsAnnullato"] = false, ["StatoElaborazione"] = "S",
        };

        static D Errore(int id, int prog, int stato, string msg) => new D
        {
            ["Stato"] = stato, ["IsErrore"] = stato != NonRicevuto, ["MessaggioErrore"] = msg, ["IdElaborazioneBMS"] = id, ["ProgressivoElaborazioneBMS"] = prog, ["IsAnnullato"] = false, ["StatoElaborazione"] = "N",
        };

        static object Inoltro(Ctx c, string kind, int id, int prog, JToken payload)
        {
            var old = S.Row("SELECT * FROM SRV_INOLTRI WHERE TIPO=@p0 AND IDELA=@p1 AND PROG=@p2", kind, id, prog);
            if (old != null) return Rec(old, kind);
            if (id <= 0 || id > S.Current("IDELA")) return Errore(id, prog, 10, "Id elaborazione " + id + " non assegnato da questo server");
            if (payload == null || payload.Type == JTokenType.Null) return Errore(id, prog, 10, "Nessun dato ricevuto");
            S.Exec("INSERT INTO SRV_INOLTRI (TIPO, IDELA, PROG, CINST, CUSER, DINSE, PAYLOAD, ESITO) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,0)",
                kind, id, prog, c.Inst, c.User, DateTime.Now.ToString(Program.DataOra), payload.ToString(Formatting.None));
            return Rec(S.Row("SELECT * FROM SRV_INOLTRI WHERE TIPO=@p0 AND IDELA=@p1 AND PROG=@p2", kind, id, prog), kind);
        }

        static string T(JToken t, string path) => (string)t?.SelectToken(path);

        /// <summary>The order as ServiceInoltroOrdini sends it (OrdineDto), kept like the SOAP one.</summary>
        static object CreaDocumento(Ctx c)
        {
            var o = c.B("ordineDto");
            var t = o?["Testata"];
            var righe = (o?["Righe"] as JArray ?? new JArray()).Select(r => new Soap.Riga
            {
                Articolo = T(r, "art.CodiceInterno"), Quantita = M((string)r["QuantitaImputata"]), Prezzo = M(T(r, "PrezzaturaImputata.Prezzo")),
                Sconti = Enumerable.Range(1, 6).Select(i => M(T(r, "PrezzaturaImputata.ScontiORicariche.ScontoORicarica" + i))).ToArray(),
            }).ToList();
            return Soap.Ordine(c, I(t?["IDElaborazioneBMS"]), T(t, "PkDocDefinitivo.CausaleDocumento"), T(t, "ClienteDoc.CodiceInterno"), T(t, "IndirizzoDoc.Codice"),
                (DateTime?)t?["DataRegistrazione"] ?? DateTime.Today, righe, o?.ToString(Formatting.None),
                new Dictionary<string, object>
                {
                    ["CMAGA"] = T(t, "MagazzinoDoc.CodiceMagazzino"), ["CTIPO_DMAGA"] = T(t, "MagazzinoDoc.TipoMagazzino"), ["CVALU"] = T(t, "PagamentoDoc.ValutaModalitaDiPagamento.Codice"),
                    ["CMPAG"] = T(t, "PagamentoDoc.InfoModalitaPagamento.Codice"), ["CAIVA"] = T(t, "IVATestata.Codice"), ["TNOTA_DDOCU"] = T(t, "NotaDoc"),
                });
        }

        static object Stato(string kind, int id, int prog)
        {
            var r = S.Row("SELECT * FROM SRV_INOLTRI WHERE TIPO=@p0 AND IDELA=@p1 AND PROG=@p2", kind, id, prog);
            return r != null ? Rec(r, kind) : Errore(id, prog, NonRicevuto, "Elaborazione " + id + " non ricevuta");
        }

        // ---- customer reports (object-class instances), with check-out locks

        static JObject Obj(Dictionary<string, object> r, int stato, bool lockOther, bool errore)
        {
            var o = r == null ? new JObject() : JObject.Parse(Str(r, "PAYLOAD"));
            if (r != null) { o["TokenId"] = r["TOKEN"] == null ? null : (JToken)I(r["TOKEN"]); o["IsDefinitivoOProvvisorio"] = true; }
            o["InfoSendObjClass"] = JObject.FromObject(new D { ["Stato"] = stato, ["IsErrore"] = errore, ["IsLock"] = lockOther, ["IsAnnullato"] = false, ["Inizio"] = DateTime.Now, ["Fine"] = DateTime.Now });
            return o;
        }

        static Dictionary<string, object> ObjRow(string id) => S.Row("SELECT * FROM SRV_OBJ WHERE ID=@p0", id);
        static bool LockedByOther(Dictionary<string, object> r, Ctx c) => r != null && r["TOKEN"] != null && Str(r, "USERID") != c.User;

        static object CheckIn(Ctx c)
        {
            var ie = c.B("ie") as JObject ?? throw new HttpError(400, "ie mancante");
            string id = (string)ie["Id"];
            var r = ObjRow(id);
            if (LockedByOther(r, c)) return Obj(r, 10, true, false);
            ie.Remove("InfoSendObjClass");
            S.Exec("INSERT OR REPLACE INTO SRV_OBJ VALUES (@p0,@p1,NULL,@p2)", id, c.User, ie.ToString(Formatting.None));
            return Obj(ObjRow(id), 99, false, false);
        }

        static object CheckOut(Ctx c)
        {
            var r = ObjRow(c.Q("instanceId"));
            if (r == null) return Obj(null, 10, false, true);
            if (LockedByOther(r, c)) return Obj(r, 10, true, false);
            S.Exec("UPDATE SRV_OBJ SET TOKEN=@p0, USERID=@p1 WHERE ID=@p2", S.Next("TOKEN"), c.User, c.Q("instanceId"));
            return Obj(ObjRow(c.Q("instanceId")), 99, false, false);
        }

        static object UndoCheckOut(Ctx c)
        {
            var r = ObjRow(c.Q("instanceId"));
            if (r == null || Str(r, "TOKEN") != c.Q("tokenId")) return Obj(r, 10, false, true);
            S.Exec("UPDATE SRV_OBJ SET TOKEN=NULL WHERE ID=@p0", c.Q("instanceId"));
            return Obj(ObjRow(c.Q("instanceId")), 99, false, false);
        }

        static object DeleteObj(Ctx c)
        {
            var r = ObjRow(c.Q("instanceId"));
            if (r == null) return new D { ["ReturnCode"] = 1, ["Message"] = "Segnalazione non trovata" };
            if (LockedByOther(r, c)) return new D { ["ReturnCode"] = 2, ["Message"] = "Segnalazione in modifica da " + Str(r, "USERID") };
            S.Exec("DELETE FROM SRV_OBJ WHERE ID=@p0", c.Q("instanceId"));
            return new D { ["ReturnCode"] = 0, ["Message"] = null };
        }

        // ---- photos, catalogues and technical documents, from the files folder

        static string Dir(string sub) => Path.Combine(Program.Files, sub);

        /// <summary>Photos named "<escaped article>_<prog>_<packing>_<supplier>_....jpg" of articles the user's company has.</summary>
        public static IEnumerable<FileInfo> Foto(Ctx c, string oarti, string prog)
        {
            if (!Directory.Exists(Dir("foto"))) yield break;
            bool art = S.Has("MYARTMAG");
            foreach (var f in new DirectoryInfo(Dir("foto")).GetFiles().OrderBy(f => f.Name, StringComparer.Ordinal))
            {
                var p = f.Name.Split('_');
                if (p.Length < 5 || !int.TryParse(p[1], out _)) continue;
                string o = WebUtility.UrlDecode(p[0]);
                if (oarti != null && (o != oarti || p[1] != prog)) continue;
                if (art && S.Row("SELECT 1 FROM MYARTMAG WHERE CSOCI=@p0 AND OARTI=@p1", c.Csoci, o) == null) continue;
                yield return f;
            }
        }

        static byte[] ListaFoto(Ctx c) => new UTF8Encoding(false).GetBytes(string.Concat(Foto(c, null, null).Select(f => f.Length + "_" + f.Name + "\n")));

        static object Foto(Ctx c)
        {
            var f = Foto(c, c.Q("oarti"), c.Q("prog")).FirstOrDefault() ?? throw new HttpError(404, "Foto non trovata");
            return new Bytes { Data = File.ReadAllBytes(f.FullName), Type = "image/jpeg" };
        }

        /// <summary>Supervisor media: every photo in each of the four formats (thumbnail, gallery, main, max), its sorting the photo's prog.</summary>
        class Medium
        {
            public string Code; public int Format, Sorting; public FileInfo File;
            public string Key => Code + "|" + Format + "|" + Sorting;
            public D Ref(bool img) => new D { ["EntityCode"] = Code, ["TipoFormato"] = Format, ["Sorting"] = Sorting, ["Media"] = img ? System.IO.File.ReadAllBytes(File.FullName) : null };
        }

        static IEnumerable<Medium> Media(Ctx c) => Foto(c, null, null).SelectMany(f => Enumerable.Range(0, 4).Select(fmt => new Medium
        {
            Code = WebUtility.UrlDecode(f.Name.Split('_')[0]), Format = fmt, Sorting = int.Parse(f.Name.Split('_')[1]), File = f,
        }));

        static HashSet<string> Chiavi(JToken list) => new HashSet<string>((list as JArray ?? new JArray()).Select(m => (string)m["EntityCode"] + "|" + I(m["TipoFormato"]) + "|" + I(m["Sorting"])));

        /// <summary>The client's list, zipped as listaAttualeSuClient.json holding {"listaAttualeSuClient": [...]}.</summary>
        static JToken Lista(byte[] zip)
        {
            using (var z = new ZipArchive(new MemoryStream(zip ?? new byte[0])))
            using (var sr = new StreamReader((z.GetEntry("listaAttualeSuClient.json") ?? throw new HttpError(400, "listaAttualeSuClient.json mancante")).Open()))
                return JObject.Parse(sr.ReadToEnd())["listaAttualeSuClient"];
        }

        /// <summary>SOAP Photo: the file name's parts, and the bytes when asked for.</summary>
        public static D Photo(FileInfo f, bool img)
        {
            var p = f.Name.Split('_');
            return new D
            {
                ["articoloCodImballo"] = p[2], ["codFornitore"] = p[3], ["date"] = f.LastWriteTime, ["filename"] = f.Name, ["img"] = img ? File.ReadAllBytes(f.FullName) : null,
                ["isGrande"] = true, ["isPiccola"] = false, ["oarti"] = WebUtility.UrlDecode(p[0]), ["pathLocale"] = null, ["progressivo"] = int.Parse(p[1]), ["size"] = f.Length, ["thumb"] = null,
            };
        }

        static List<Dictionary<string, object>> DocTec(string where, params object[] a) =>
            S.Rows("SELECT * FROM SRV_DOCTEC WHERE " + where + " ORDER BY IDCAT", a).Where(r => File.Exists(Path.Combine(Dir("doctec"), Str(r, "TNOME_DFILE")))).ToList();

        static string Md5(Dictionary<string, object> r)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(File.ReadAllBytes(Path.Combine(Dir("doctec"), Str(r, "TNOME_DFILE")))).Select(b => b.ToString("x2")));
        }

        static Dictionary<string, object> OneDoc(Ctx c) => DocTec("IDCAT=@p0", I(c.Q("id"))).FirstOrDefault() ?? throw new HttpError(404, "Documento " + c.Q("id") + " non trovato");

        /// <summary>A zip holding "<id>.<ext>".</summary>
        static object DocTecZip(Ctx c)
        {
            var r = OneDoc(c);
            var ms = new MemoryStream();
            using (var z = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (var e = z.CreateEntry(Str(r, "IDCAT") + Path.GetExtension(Str(r, "TNOME_DFILE"))).Open())
            {
                var b = File.ReadAllBytes(Path.Combine(Dir("doctec"), Str(r, "TNOME_DFILE")));
                e.Write(b, 0, b.Length);
            }
            return new Bytes { Data = ms.ToArray(), Type = "application/zip" };
        }

        static object MetaDati(Ctx c)
        {
            var r = OneDoc(c);
            var f = new FileInfo(Path.Combine(Dir("doctec"), Str(r, "TNOME_DFILE")));
            return new D
            {
                ["catalogo"] = new D
                {
                    ["ID"] = I(r["IDCAT"]), ["Codice"] = Str(r, "IDCAT"), ["Descrizione"] = Str(r, "TDESC"), ["NomeFile"] = f.Name, ["FirmaMD5"] = Md5(r),
                    ["DimensioneByte"] = (int)f.Length, ["IsAttivo"] = true, ["IsPubblicato"] = true, ["DataUltimoAggiornamento"] = f.LastWriteTime,
                    ["TipoDoc"] = I(Str(r, "CTIPO_DDOCU")),
                },
                ["listlink"] = new List<object>(), ["listpagina"] = new List<object>(),
            };
        }

        /// <summary>Catalogue files "<id>.pdf|zip" (SOAP InfoFile).</summary>
        public static Arr Cataloghi() => new Arr("InfoFile", !Directory.Exists(Dir("cataloghi")) ? new object[0]
            : new DirectoryInfo(Dir("cataloghi")).GetFiles().Where(f => f.Extension == ".zip" || f.Extension == ".pdf").OrderBy(f => f.Name).Select(f => (object)new D
            {
                ["Codice"] = Path.GetFileNameWithoutExtension(f.Name), ["Data"] = f.LastWriteTime, ["EndPoint"] = "web/Files/cataloghi/" + f.Name, ["IsAttivo"] = true,
                ["Length"] = f.Length, ["NameFile"] = f.Name, ["Tag"] = f.Extension == ".zip" ? "CATZIP" : "CATPDF", ["Type"] = f.Extension.TrimStart('.'),
            }));

        /// <summary>Sync zips (web/Sync/NAME) and catalogue files (web/Files/cataloghi/NAME).</summary>
        public static Bytes FileGet(Ctx c, string kind, string name)
        {
            Auth.Need(c);
            if (kind.Equals("Sync", StringComparison.OrdinalIgnoreCase)) return Program.Sync.Get(c, name);
            var p = Path.Combine(Dir("cataloghi"), Path.GetFileName(name));
            if (!name.StartsWith("cataloghi/", StringComparison.OrdinalIgnoreCase) || !File.Exists(p)) throw new HttpError(404, name + " non trovato");
            return new Bytes { Data = File.ReadAllBytes(p) };
        }
    }
}

// Stand-in for the company server's SOAP endpoint (<base>Service/, the WCF contract IMyMBService): the
// operations the sync pipeline and order forwarding call, with data-contract replies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace MyMBServer
{
    static class Soap
    {
        static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/", T = "http://tempuri.org/", Xi = "http://www.w3.org/2001/XMLSchema-instance";
        static Store S => Program.Store;
        static readonly object numbering = new object();

        static Func<Ctx, object> A(Func<Ctx, object> f) => c => { Auth.Need(c); return f(c); };

        static readonly Dictionary<string, Func<Ctx, object>> Ops = new Dictionary<string, Func<Ctx, object>>(StringComparer.OrdinalIgnoreCase)
        {
            ["GetData"] = c => "You entered: " + c.Ps("value"),
            ["GetVersioneServiceWindows"] = A(c => S.Param("VERSIONE_SERVICE")),
            ["GetInfoFilesSincronizzazione"] = A(c => Program.Sync.InfoFiles(c)),
            ["GetListaCataloghi"] = A(c => MyMBServer.Ops.Cataloghi()),
            ["GetListaPhoto"] = A(c => new Arr("Photo", MyMBServer.Ops.Foto(c, null, null).Select(f => (object)MyMBServer.Ops.Photo(f, false)))),
            ["GetPhoto"] = A(c => MyMBServer.Ops.Foto(c, c.Ps("oarti"), c.Ps("prog")).Select(f => MyMBServer.Ops.Photo(f, true)).FirstOrDefault()),
            ["GetIdElaborazioneBMS"] = A(c => S.Next("IDELA")),
            ["GetStatoInoltroInterrotto"] = A(c => Stato(int.Parse(c.Ps("IdElaborazioneBMS")))),
            ["GetSituazioneLoginByIstanza"] = c => MyMBServer.Ops.StatoLogin(c.Ps("CodInst"), c.Ps("CodiceUtente"), c.Ps("Password"), c.Ps("UDID"), true),
            ["CreaDocumentoBMS6"] = A(CreaDocumento),
            ["CreaDocumentoBMS5"] = A(CreaDocumento),
            ["CreaDocumentoBMS4"] = A(CreaDocumento),
            ["CreaDocumentoBMS3"] = A(CreaDocumento),
            ["CreaDocumentoBMS2"] = A(CreaDocumento),
        };

        public static void Handle(HttpListenerContext hc, Ctx c)
        {
            XNamespace a = "http://schemas.datacontract.org/2004/07/Login.BraneLio.Entity";
            string reply;
            int code = 200;
            try
            {
                var env = XDocument.Parse(c.Body);
                c.Soap = env.Root.Element(Env + "Body").Elements().First();
                c.Op = c.Soap.Name.LocalName;
                var ns = env.Descendants().Select(e => e.Name.NamespaceName).FirstOrDefault(n => n.StartsWith("http://schemas.datacontract.org/2004/07/"));
                if (ns != null) a = ns;
                if (!Ops.TryGetValue(c.Op, out var f)) throw new HttpError(404, "Operazione sconosciuta: " + c.Op);
                var res = f(c);
                reply = Envelope(new XElement(T + c.Op + "Response", new XElement(T + c.Op + "Result",
                    new XAttribute(XNamespace.Xmlns + "a", a), new XAttribute(XNamespace.Xmlns + "i", Xi), Xml(a, res))));
            }
            catch (Exception e)
            {
                Console.WriteLine("  -> fault " + e.Message);
                code = 500;
                reply = Envelope(new XElement(Env + "Fault", new XElement("faultcode", "s:" + (e is HttpError ? "Client" : "Server")), new XElement("faultstring", e.Message)));
            }
            Program.Text(hc, code, reply, "text/xml; charset=utf-8");
        }

        static string Envelope(XElement body) =>
            new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Env), new XElement(Env + "Body", body)).ToString(SaveOptions.DisableFormatting);

        static object Xml(XNamespace a, object v)
        {
            switch (v)
            {
                case null: return new XAttribute(Xi + "nil", "true");
                case D d: return d.Select(kv => new XElement(a + kv.Key, Xml(a, kv.Value)));
                case Arr l: return l.Select(x => new XElement(a + l.Item, Xml(a, x)));
                case bool b: return b ? "true" : "false";
                case byte[] bytes: return Convert.ToBase64String(bytes);
                case DateTime t: return XmlConvert.ToString(t, XmlDateTimeSerializationMode.RoundtripKind);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return v.ToString();
            }
        }

        static D Esito(int esito, string msg, Dictionary<string, object> r) => new D
        {
            ["Esito"] = esito, ["Messaggio"] = msg,
            ["PkDocCreato"] = r == null ? null : new D { ["AnnoDocumento"] = Convert.ToInt32(r["YCALE"]), ["CausaleDocumento"] = (string)r["CCAUS"], ["NumeroDocumento"] = Convert.ToInt32(r["NPROT"]) },
        };

        static XElement Ch(XElement e, string n) => e?.Elements().FirstOrDefault(x => x.Name.LocalName == n);
        static decimal Dec(XElement e) => e == null || e.Value == "" ? 0 : decimal.Parse(e.Value, CultureInfo.InvariantCulture);

        public class Riga { public string Articolo, Tipo, Consegna, Iva; public decimal Quantita, Prezzo; public decimal[] Sconti; }

        static object CreaDocumento(Ctx c) => Ordine(c, int.Parse(c.Ps("IdElaborazioneBMS")), c.Ps("CausaleDocumento"), c.Ps("CodiceInternoCliente"), c.Ps("CodiceIndirizzo"),
            DateTime.TryParse(c.Ps("DataRegistrazione"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : DateTime.Today,
            (Ch(c.Soap, "aro")?.Elements() ?? Enumerable.Empty<XElement>()).Select(r => new Riga
            {
                Articolo = Ch(Ch(r, "art") ?? Ch(r, "Articolo"), "CodiceInterno")?.Value ?? Ch(r, "CodiceInternoArticolo")?.Value,
                Quantita = Dec(Ch(r, "QuantitaImputata")),
                Tipo = Ch(r, "TipoRiga")?.Value, Consegna = Ch(r, "DataConsegna")?.Value, Iva = Ch(Ch(Ch(r, "PrezzaturaImputata"), "IVAdiRiga"), "Codice")?.Value,
                Prezzo = Dec(Ch(Ch(r, "PrezzaturaImputata"), "Prezzo")),
                Sconti = Enumerable.Range(1, 6).Select(i => Dec(Ch(Ch(Ch(r, "PrezzaturaImputata"), "ScontiORicariche"), "ScontoORicarica" + i))).ToArray(),
            }).ToList(), c.Soap.ToString(SaveOptions.DisableFormatting),
            new Dictionary<string, object> { ["CMAGA"] = c.Ps("CodiceMagazzino"), ["CTIPO_DMAGA"] = c.Ps("TipoMagazzino"), ["CVALU"] = c.Ps("CodiceValuta"), ["CMPAG"] = c.Ps("ModalitaPagamento_Codice"), ["CAIVA"] = c.Ps("IVATestata_Codice"), ["TNOTA_DDOCU"] = c.Ps("notaDoc"),
                ["DSCAD_DRIGD"] = c.Ps("DataConsegna"), ["DPRZC_DDOCU"] = c.Ps("DataPrezzatura"), ["TNOTA_SLUNG"] = c.Ps("notaEstesa"), ["NDOCU"] = c.Ps("idOrdXCli"), ["NDOCU_SSUFF"] = c.Ps("suffissoOrdXCli"),
                ["CTIPO_DLIST"] = c.Ps("ListinoBase_Tipo"), ["CLIST"] = c.Ps("ListinoBase_Codice"), ["CTIPO_DLIST_P"] = c.Ps("ListinoPersonalizzato_Tipo"), ["CLIST_SPERS"] = c.Ps("ListinoPersonalizzato_Codice"), ["CTIPO_DLIST_Z"] = c.Ps("ListinoPromozionale_Tipo"), ["CLIST_SPROM"] = c.Ps("ListinoPromozionale_Codice"),
                ["PSCON_ORICA_1"] = c.Ps("ScontoORicarica1"), ["PSCON_ORICA_2"] = c.Ps("ScontoORicarica2"), ["PSCON_ORICA_3"] = c.Ps("ScontoORicarica3"), ["PSCON_ORICA_4"] = c.Ps("ScontoORicarica4"), ["PSCON_ORICA_5"] = c.Ps("ScontoORicarica5"), ["PSCON_ORICA_6"] = c.Ps("ScontoORicarica6"),
                ["CANAG_SVETT"] = c.Ps("VettoreDoc_CodiceInterno"), ["CTRAS"] = c.Ps("Trasporto_Codice"), ["CGIRO_DCONS"] = c.Ps("GiroDiConsegna"), ["CCONT_SCOMM"] = c.Ps("ContrattoApplicato"), ["ASPES_XTRAS"] = c.Ps("AmmontareSpeseDiTrasporto"), ["CCANA_DPROV"] = c.Ps("CanaleDiProvenienza") });

        public static D Stato(int id)
        {
            var r = S.Row("SELECT * FROM SRV_INOLTRI WHERE TIPO='ORDINE' AND IDELA=@p0", id);
            return r == null ? Esito(55, "Documento non ricevuto", null) : Esito(0, "Documento già acquisito", r);
        }

        /// <summary>Takes an order: checks customer and articles, numbers it per causale and year, keeps it and its lines.</summary>
        public static D Ordine(Ctx c, int id, string causale, string cliente, string indirizzo, DateTime data, List<Riga> righe, string payload, Dictionary<string, object> testata)
        {
            var old = S.Row("SELECT * FROM SRV_INOLTRI WHERE TIPO='ORDINE' AND IDELA=@p0", id);
            if (old != null) return Esito(0, "Documento già acquisito", old);
            if (id <= 0 || id > S.Current("IDELA")) return Esito(1, "Id elaborazione " + id + " non assegnato da questo server", null);
            string csoci = c.Csoci;
            if (S.Has("MYCLIENT") && S.Row("SELECT 1 FROM MYCLIENT WHERE CSOCI=@p0 AND CANAG_SCLIE=@p1", csoci, cliente) == null)
                return Esito(1, "Cliente " + cliente + " non presente in anagrafica", null);
            if (righe.Count == 0) return Esito(1, "Documento senza righe", null);
            foreach (var r in righe.Where(r => S.Has("MYARTMAG") && S.Row("SELECT 1 FROM MYARTMAG WHERE CSOCI=@p0 AND OARTI=@p1", csoci, r.Articolo) == null))
                return Esito(1, "Articolo " + r.Articolo + " non presente in anagrafica", null);
            lock (numbering)
            {
                int numero = 1 + new[] {
                    Convert.ToInt32(S.Row("SELECT IFNULL(MAX(NPROT),0) N FROM SRV_INOLTRI WHERE TIPO='ORDINE' AND CCAUS=@p0 AND YCALE=@p1", causale, data.Year)["N"]),
                    S.Has("MYORCLTE") ? Convert.ToInt32(S.Row("SELECT IFNULL(MAX(NPROT_DDOCU),0) N FROM MYORCLTE WHERE CSOCI=@p0 AND CCAUS_SDOCU=@p1 AND YCALE=@p2", csoci, causale, data.Year)["N"]) : 0 }.Max();
                S.Exec("INSERT INTO SRV_INOLTRI VALUES ('ORDINE',@p0,0,@p1,@p2,@p3,@p4,0,@p5,@p6,@p7)",
                    id, c.Inst, c.User, DateTime.Now.ToString(Program.DataOra), payload, causale, data.Year, numero);
                var key = new Dictionary<string, object> { ["CSOCI"] = csoci, ["CCAUS_SDOCU"] = causale, ["YCALE"] = data.Year, ["NPROT_DDOCU"] = numero, ["DAGGI"] = DateTime.Now.ToString(Program.DataOra) };
                if (S.Has("MYORCLTE"))
                    S.Insert("MYORCLTE", new Dictionary<string, object>(key)
                    {
                        ["CANAG_SCLIE"] = cliente, ["CINDI_DCLIE"] = indirizzo, ["CANAG_SAGEN"] = c.U["CANAG_SAGEN"], ["CUSER"] = c.User,
                        ["DREGI_DDOCU"] = data.ToString(Program.DataOra), ["DDOCU"] = data.ToString(Program.DataOra),
                        // The document's type is its causal's, as the device's lists read it after the next sync.
                        ["CTIPO_DDOCU"] = S.Has("MYCAUDOC") ? S.Row("SELECT CTIPO_DDOCU FROM MYCAUDOC WHERE CSOCI=@p0 AND CCAUS_SDOCU=@p1", csoci, causale)?["CTIPO_DDOCU"] : null,
                    }.Concat(testata).ToDictionary(x => x.Key, x => x.Value));
                // A line keeps the row type the device sent (else its causal's default), its quantity, price, VAT and delivery date, as the device's line reader and totals read them.
                var tipo = S.Has("MYTRXCAD") ? S.Row("SELECT CTIPO_DRIGD FROM MYTRXCAD WHERE CSOCI=@p0 AND CCAUS_SDOCU=@p1 AND BUSAT_XDEFA='S'", csoci, causale)?["CTIPO_DRIGD"] : null;
                if (S.Has("MYORCLRI"))
                    for (int i = 0; i < righe.Count; i++)
                    {
                        var row = new Dictionary<string, object>(key) { ["NRIGA_DDOCU"] = i + 1, ["OARTI"] = righe[i].Articolo, ["QMOMA_DDOCU"] = righe[i].Quantita, ["APREZ_IVALU"] = righe[i].Prezzo, ["CVALU"] = testata["CVALU"],
                            ["CTIPO_DRIGD"] = string.IsNullOrEmpty(righe[i].Tipo) ? tipo : righe[i].Tipo, ["QMOMA"] = righe[i].Quantita, ["APREZ"] = righe[i].Prezzo, ["APREZ_DDOCU"] = righe[i].Prezzo, ["DSCAD_DRIGD"] = righe[i].Consegna, ["CAIVA"] = righe[i].Iva };
                        for (int k = 1; k <= 6; k++) row["PSCON_ORICA_" + k] = righe[i].Sconti[k - 1];
                        S.Insert("MYORCLRI", row);
                    }
            }
            return Esito(0, "Documento creato", S.Row("SELECT * FROM SRV_INOLTRI WHERE TIPO='ORDINE' AND IDELA=@p0", id));
        }
    }
}

// Stand-in for the company-data service that the prospect's VAT check calls through GestioneCerved (001) and
// CervedClient (002), at /Cerved/v1/...: company search, company profile and company score, answered from the
// SRV_CERVED rows of the data file (one row a company: id, VAT number, tax code, name, address and position, activity code and
// state, score).
using System.Collections.Generic;
using System.Linq;

namespace MyMBServer
{
    static class Cerved
    {
        static Store S => Program.Store;
        static string Str(Dictionary<string, object> r, string k) => r != null && r.TryGetValue(k, out var v) && v != null ? v.ToString() : null;

        /// <summary>The path after "Cerved/": v1/entitySearch/live, v1/entityProfile/live, v1/score/impresa/corporate/{code}.</summary>
        public static object Answer(Ctx c, string path)
        {
            if (path == "v1/entitySearch/live")
            {
                // The search text is matched as the VAT number, the tax code or a part of the name.
                var t = c.Q("testoricerca") ?? "";
                var rows = S.Rows("SELECT * FROM SRV_CERVED WHERE PIVA=@p0 OR CFISC=@p0 OR (@p0<>'' AND UPPER(DENOM) LIKE '%'||UPPER(@p0)||'%') ORDER BY ID", t);
                if (c.Q("escludiCessatiECancellati") == "true") rows = rows.Where(r => Str(r, "STATO") == "A" || Str(r, "STATO") == "I").ToList();
                return new Dictionary<string, object>
                {
                    ["companiesTotalNumber"] = rows.Count, ["peopleTotalNumber"] = 0,
                    ["companies"] = rows.Select(r => new Dictionary<string, object>
                    {
                        ["dati_anagrafici"] = new Dictionary<string, object>
                        {
                            ["id_soggetto"] = Str(r, "ID"), ["denominazione"] = Str(r, "DENOM"), ["codice_fiscale"] = Str(r, "CFISC"), ["partita_iva"] = Str(r, "PIVA"),
                            ["indirizzo"] = new Dictionary<string, object>
                            {
                                ["descrizione"] = (Str(r, "TOPON") + " " + Str(r, "VIA") + " " + Str(r, "CIVICO")).Trim(), ["cap"] = Str(r, "CAP"),
                                ["descrizione_comune"] = Str(r, "COMUNE"), ["provincia"] = Str(r, "PROV"),
                            },
                        },
                        ["dati_attivita"] = new Dictionary<string, object> { ["codice_stato_attivita"] = Str(r, "STATO") },
                    }).ToList(),
                };
            }
            if (path == "v1/entityProfile/live")
            {
                var r = One(c.Q("id_soggetto"));
                return new Dictionary<string, object>
                {
                    ["dati_anagrafici"] = new Dictionary<string, object>
                    {
                        ["id_soggetto"] = Str(r, "ID"), ["denominazione"] = Str(r, "DENOM"), ["codice_fiscale"] = Str(r, "CFISC"), ["partita_iva"] = Str(r, "PIVA"),
                        ["indirizzo"] = new Dictionary<string, object>
                        {
                            ["toponimo"] = Str(r, "TOPON"), ["denominazione"] = Str(r, "VIA"), ["civico"] = Str(r, "CIVICO"), ["cap"] = Str(r, "CAP"),
                            ["comune"] = Str(r, "COMUNE"), ["provincia"] = Str(r, "PROV"), ["latitudine"] = r["LAT"], ["longitudine"] = r["LON"],
                        },
                    },
                    ["dati_attivita"] = new Dictionary<string, object>
                    {
                        ["codice_ateco"] = Str(r, "ATECO"), ["ateco"] = Str(r, "TATECO"), ["codice_stato_attivita"] = Str(r, "STATO"),
                        ["ateco_info"] = new Dictionary<string, object> { ["codifica_ateco"] = new Dictionary<string, object> { ["codice_ateco"] = Str(r, "ATECO"), ["ateco"] = Str(r, "TATECO") } },
                    },
                };
            }
            if (path.StartsWith("v1/score/impresa/corporate/"))
            {
                var r = One(c.Q("id_soggetto"));
                return new Dictionary<string, object>
                {
                    ["id_soggetto"] = Str(r, "ID"), ["denominazione"] = Str(r, "DENOM"),
                    ["scores"] = new[] { new Dictionary<string, object>
                    {
                        ["codice_score"] = path.Substring("v1/score/impresa/corporate/".Length), ["valore"] = r["SCORE"], ["categoria_codice"] = Str(r, "CLASSE"),
                    } },
                };
            }
            throw new HttpError(404, "Nessun servizio su Cerved/" + path);
        }

        static Dictionary<string, object> One(string id) =>
            S.Row("SELECT * FROM SRV_CERVED WHERE ID=@p0", id) ?? throw new HttpError(404, "Soggetto " + id + " non trovato");
    }
}

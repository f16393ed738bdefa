/*
 * Computes taxable totals for order lines grouped by article status, by the article type's
 * type-typology, and by promotional versus non-promotional pricing, and filters order lines down
 * to those matching a selection of such groups. Each total is the sum of quantity times net
 * display price, returned as RigaTotalePerRaggruppamento rows marked selected. The filter methods
 * take lists of those same rows and keep lines whose article code equals a row's Codice, so the
 * totals can feed the filters directly. Every join is inner, so lines whose code finds no match
 * are dropped, and a code repeated in a selection list yields that line repeatedly.
 */
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        public static List<RigaTotalePerRaggruppamento> GetTotaliPerStato(Login.BraneLio.Interface.IAmbiente Ambiente, List<RigaOrdine> ListaRighe)
        {
            // Lines are joined to the status list on the article's status code, then grouped by
            // status code and description. Id is the highest IdRiga in the group. Example: lines
            // with quantity 2 at 5.00 and quantity 1 at 10.00 in the same status give Imponibile
            // 20.00.
            List<StatoArticolo> ListaStatiArt = Ambiente.ArticoloDAL.GetListaStatiArticolo();

            List<RigaTotalePerRaggruppamento> ListaRigheStati = (from l in ListaRighe
                                                                 join a in ListaStatiArt on l.art.CodiceStatoArticolo equals a.Codice
                                                                 select new { l, a })
                                     .GroupBy(a => new { a.a.Codice, a.a.Descrizione }, a => new { a.l.IdRiga, a.l.QuantitaImputata, a.l.PrezzaturaImputata.PrezzoNettoXVisualizzazione })
                                     .Select(g => new RigaTotalePerRaggruppamento()
                                     {
                                         Id = g.Max(x => x.IdRiga),
                                         Codice = g.Key.Codice,
                                         Descrizione = g.Key.Descrizione,
                                         Imponibile = g.Sum(x => x.QuantitaImputata * x.PrezzoNettoXVisualizzazione),
                                         isSelezionato = true
                                     }).ToList();
            return ListaRigheStati;
        }

        public static List<RigaTotalePerRaggruppamento> GetTotaliPerTipoTipologia(Login.BraneLio.Interface.IAmbiente Ambiente, List<RigaOrdine> ListaRighe)
        {
            // Article types are fetched here with a null argument, while the type-typology filter
            // below passes a specific typology to the same call.
            List<TipoArticolo> ListaTipiArt = Ambiente.ArticoloDAL.GetListaTipiArticolo(null);
            List<TipoTipologiaArticolo> ListaTipoTipologiaArt = Ambiente.ArticoloDAL.GetListaTipiTipologiaArticolo();

            // Two-step join: an order line reaches its article type by type code, and that type
            // reaches its type-typology through CodiceTipoTipologia. The group key is the
            // type-typology, so several article types can add into one total.
            List<RigaTotalePerRaggruppamento> ListaRigheTipo = (from l in ListaRighe
                                                                join ta in ListaTipiArt on l.art.CodiceTipoArticolo equals ta.Codice
                                                                join tt in ListaTipoTipologiaArt on ta.CodiceTipoTipologia equals tt.Codice
                                                                select new { l, ta, tt })
                                     .GroupBy(a => new { a.tt.Codice, a.tt.Descrizione }, a => new { a.l.IdRiga, a.l.QuantitaImputata, a.l.PrezzaturaImputata.PrezzoNettoXVisualizzazione })
                                     .Select(g => new RigaTotalePerRaggruppamento()
                                     {
                                         Id = g.Max(x => x.IdRiga),
                                         Codice = g.Key.Codice,
                                         Descrizione = g.Key.Descrizione,
                                         Imponibile = g.Sum(x => x.QuantitaImputata * x.PrezzoNettoXVisualizzazione),
                                         isSelezionato = true
                                     }).ToList();

            return ListaRigheTipo;
        }

        public static List<RigaTotalePerRaggruppamento> GetTotaliPerPromoNonPromo(Login.BraneLio.Interface.IAmbiente Ambiente, List<RigaOrdine> ListaRighe)
        {
            List<RigaTotalePerRaggruppamento> ListaPromo = new List<RigaTotalePerRaggruppamento>();

            // Both fixed groups are built before the loop so the loop only adds to their
            // Imponibile; codes "P" and "N" are what the promo filter below tests.
            RigaTotalePerRaggruppamento rigaPromo = new RigaTotalePerRaggruppamento();
            rigaPromo.Codice = "P";
            rigaPromo.Descrizione = "Promozionale";
            rigaPromo.isSelezionato = true;

            RigaTotalePerRaggruppamento rigaNonPromo = new RigaTotalePerRaggruppamento();
            rigaNonPromo.Codice = "N";
            rigaNonPromo.Descrizione = "Non Promozionale";
            rigaNonPromo.isSelezionato = true;

            foreach (RigaOrdine l in ListaRighe)
            {
                // The line's IsPrezzoDaListinoPromozionale flag alone picks the bucket, and every
                // line lands in exactly one of the two.
                if (l.IsPrezzoDaListinoPromozionale)
                {
                    // Imponibile = Quantità x Prezzo Netto UNITARIO scontato e promozionato
                    rigaPromo.Imponibile = rigaPromo.Imponibile + (l.QuantitaImputata * l.PrezzaturaImputata.PrezzoNettoXVisualizzazione);
                }
                else
                {
                    rigaNonPromo.Imponibile = rigaNonPromo.Imponibile + (l.QuantitaImputata * l.PrezzaturaImputata.PrezzoNettoXVisualizzazione);
                }
            }

            // A group is returned only if at least one line falls in it, so an empty input gives
            // an empty list, and when both are present "P" comes first.
            if (ListaRighe.Where(x => x.IsPrezzoDaListinoPromozionale).Count() > 0)
            {
                ListaPromo.Add(rigaPromo);
            }
            if (ListaRighe.Where(x => !x.IsPrezzoDaListinoPromozionale).Count() > 0)
            {
                ListaPromo.Add(rigaNonPromo);
            }

            return ListaPromo;
        }

        public static List<RigaOrdine> GetListaRigheOrdineFiltrataPerMarca(List<RigaOrdine> ListaRigheDaFiltrare, List<RigaTotalePerRaggruppamento> ListaMarche)
        {
            List<RigaOrdine> ListaRigheFiltrate = new List<RigaOrdine>();

            // Keeps lines whose article brand code appears among the selected rows' Codice values;
            // rows are matched by code only.
            ListaRigheFiltrate = (from l in ListaRigheDaFiltrare
                                  join a in ListaMarche on l.art.CodiceMarca equals a.Codice
                                  select l).ToList();
            return ListaRigheFiltrate;
        }

        public static List<RigaOrdine> GetListaRigheOrdineFiltrataPerTipologie(List<RigaOrdine> ListaRigheDaFiltrare, List<RigaTotalePerRaggruppamento> ListaTipologie)
        {
            List<RigaOrdine> ListaRigheFiltrate = new List<RigaOrdine>();

            // Here the selected rows' codes are compared with the article type code, not with a
            // type-typology code.
            ListaRigheFiltrate = (from l in ListaRigheDaFiltrare
                                  join a in ListaTipologie on l.art.CodiceTipoArticolo equals a.Codice
                                  select l).ToList();
            return ListaRigheFiltrate;
        }

        public static List<RigaOrdine> GetListaRigheOrdineFiltrataPerTipoTipologie(List<RigaOrdine> ListaRigheDaFiltrare, List<RigaTotalePerRaggruppamento> ListaTipoTipologie)
        {
            List<TipoArticolo> ListaTipoArticoli = new List<TipoArticolo>();
            List<RigaOrdine> ListaRigheFiltrate = new List<RigaOrdine>();

            // Each selected row is resolved to its type-typology through the static current
            // environment rather than a passed one, and all article types under it are gathered
            // into ListaTipoArticoli. The typology list is fetched again on every iteration.
            foreach (var tipoTipo in ListaTipoTipologie)
            {
                TipoTipologiaArticolo tipoTipologia = Ambiente.ambienteCorrente.ArticoloDAL.GetListaTipiTipologiaArticolo().Where(x => x.Codice == tipoTipo.Codice).FirstOrDefault();

                foreach (var tt in Ambiente.ambienteCorrente.ArticoloDAL.GetListaTipiArticolo(tipoTipologia))
                {
                    ListaTipoArticoli.Add(tt);
                }
            }

            // Lines survive if their article type belongs to any of the gathered types; a type
            // gathered twice would duplicate matching lines.
            ListaRigheFiltrate = (from l in ListaRigheDaFiltrare
                                  join ta in ListaTipoArticoli on l.art.CodiceTipoArticolo equals ta.Codice
                                  select l).ToList();

            return ListaRigheFiltrate;
        }

        public static List<RigaOrdine> GetListaRigheOrdineFiltrataPerStato(List<RigaOrdine> ListaRigheDaFiltrare, List<RigaTotalePerRaggruppamento> ListaStati)
        {
            List<RigaOrdine> ListaRigheFiltrate = new List<RigaOrdine>();

            // Keeps lines whose article status code equals a selected row's code, matching the
            // rows built by GetTotaliPerStato.
            ListaRigheFiltrate = (from l in ListaRigheDaFiltrare
                                  join a in ListaStati on l.art.CodiceStatoArticolo equals a.Codice
                                  select l).ToList();
            return ListaRigheFiltrate;
        }

        public static List<RigaOrdine> GetListaRigheOrdineFiltrataPerPromoNonPromo(List<RigaOrdine> ListaRigheDaFiltrare, List<RigaTotalePerRaggruppamento> ListaPromo)
        {
            List<RigaOrdine> ListaRigheFiltrate = new List<RigaOrdine>();

            // A list holding both groups or none means no restriction, and the input list instance
            // itself is returned. With a single row, code "P" keeps promotional-price lines and
            // any other code keeps the non-promotional ones.
            if ((ListaPromo.Count() == 2 || ListaPromo.Count() == 0))
                ListaRigheFiltrate = ListaRigheDaFiltrare;
            else if (ListaPromo[0].Codice == "P")
                ListaRigheFiltrate = ListaRigheDaFiltrare.Where(x => x.IsPrezzoDaListinoPromozionale).ToList();
            else
                ListaRigheFiltrate = ListaRigheDaFiltrare.Where(x => x.IsPrezzoDaListinoPromozionale == false).ToList();

            return ListaRigheFiltrate;
        }

    }
}

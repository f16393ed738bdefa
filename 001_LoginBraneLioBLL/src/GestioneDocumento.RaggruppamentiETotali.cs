/*
 * Builds grouped summaries of order lines. The first method loads the lines of the given headers
 * through the DAL, in separate calls for headers with IsDefinitivoOProvvisorio true and false. It
 * filters those lines, moves past delivery dates up to today, and groups them by article and
 * delivery date, summing quantities and three-element value arrays. It returns either only the
 * summary rows or the summary rows mixed with the detail lines, in one fixed sort order. The other
 * two methods join lines to article types or brands read from the DAL and total the taxable amount
 * per group.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        public static List<RigaOrdineRaggruppata> GetRigheOrdineRaggruppateXArticoloDataScadenzaConfermata(IAmbiente Ambiente, List<TestataOrdine> ListaTestate, bool IsSoloRaggruppate, TipoFiltroXRigheOrdine TipoFiltro)
        {
            List<RigaOrdineRaggruppata> Result = new List<RigaOrdineRaggruppata>();
            // The flag passed to GetListaRigheDoc matches the header split, so
            // definitive-or-provisional headers and the others are fetched in two calls and merged
            // into one list.
            List<RigaOrdineRaggruppata> ListaRigheFinali = Ambiente.DocumentoDAL.GetListaRigheDoc(ListaTestate.Where(x => x.IsDefinitivoOProvvisorio).ToList(), true);
            foreach (RigaOrdineRaggruppata R in Ambiente.DocumentoDAL.GetListaRigheDoc(ListaTestate.Where(x => !x.IsDefinitivoOProvvisorio).ToList(), false))
            {
                ListaRigheFinali.Add(R);
            }
            // TipoFiltro is applied before the size/colour filter and before grouping, so rows it
            // rejects never reach the totals or the returned detail.
            ListaRigheFinali = ListaRigheFinali.Where(x => x.IsRigaDaEstrarre(TipoFiltro)).ToList();
            // When this parameter is false, articles managed by size or colour keep only their
            // child rows, and other articles keep only their mother rows. A row that is neither
            // mother nor child is dropped.
            if (!Ambiente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS)
            {
                ListaRigheFinali = ListaRigheFinali.Where(x => ((x.Riga.IsRigaFiglia && (x.Riga.art.IsGestitoATaglie || x.Riga.art.IsGestitoAColori)) || 
                                                                (x.Riga.IsRigaMadre && !(x.Riga.art.IsGestitoATaglie || x.Riga.art.IsGestitoAColori)))).ToList();
            }
            // This changes DataConsegna on the detail rows themselves, not on copies. Detail rows
            // returned when IsSoloRaggruppate is false therefore show today instead of the past
            // date. It also means a line due yesterday groups with one due today.
            foreach (RigaOrdineRaggruppata Riga in ListaRigheFinali.Where(x => x.Riga.DataConsegna < DateTime.Today.Date))
                Riga.Riga.DataConsegna = DateTime.Today.Date;
            // Delivery date is part of the key, so one article due on two dates yields two summary
            // rows. Every Valore array read below needs at least three elements, because indexes 0
            // to 2 are summed separately.
            var righeGrouppate = ListaRigheFinali.GroupBy(l => new
            {
                l.Riga.art.Codice,
                l.Riga.art.Descrizione,
                l.Riga.art.CodiceInterno,
                l.Riga.art.UM,
                l.Riga.DataConsegna
            }).
                Select(g => new
                {
                    ArticoloRaggruppato = g.Key,
                    QuantitaImputata = g.Sum(x => x.Riga.QuantitaImputata),
                    QuantitaSaldata = g.Sum(x => x.Riga.QuantitaSaldata),
                    QuantitaBollettata = g.Sum(x => x.Riga.QuantitaBollettata),
                    QuantitaPreparataMaNonSpedita = g.Sum(x => x.Riga.QuantitaPreparataMaNonSpedita),
                    QuantitaResiduaDaPreparare = g.Sum(x => x.Riga.QuantitaResiduaDaPreparare),
                    QuantitaAssegnata = g.Sum(x => x.Riga.QuantitaAssegnata),
                    Valore = new decimal[]{g.Sum(x => x.Riga.Valore[0]), g.Sum(x => x.Riga.Valore[1]), g.Sum(x => x.Riga.Valore[2])},
                    ValoreQuantitaSaldata = new decimal[]{g.Sum(x => x.Riga.ValoreQuantitaSaldata[0]), g.Sum(x => x.Riga.ValoreQuantitaSaldata[1]), g.Sum(x => x.Riga.ValoreQuantitaSaldata[2])},
                    ValoreQuantitaBollettata = new decimal[]{g.Sum(x => x.Riga.ValoreQuantitaBollettata[0]), g.Sum(x => x.Riga.ValoreQuantitaBollettata[1]), g.Sum(x => x.Riga.ValoreQuantitaBollettata[2])},
                    ValoreQuantitaPreparataMaNonSpedita = new decimal[]{g.Sum(x => x.Riga.ValoreQuantitaPreparataMaNonSpedita[0]), g.Sum(x => x.Riga.ValoreQuantitaPreparataMaNonSpedita[1]), g.Sum(x => x.Riga.ValoreQuantitaPreparataMaNonSpedita[2])},
                    ValoreQuantitaResiduaDaPreparare = new decimal[]{g.Sum(x => x.Riga.ValoreQuantitaResiduaDaPreparare[0]), g.Sum(x => x.Riga.ValoreQuantitaResiduaDaPreparare[1]), g.Sum(x => x.Riga.ValoreQuantitaResiduaDaPreparare[2])},
                    ValoreQuantitaAssegnata = new decimal[]{g.Sum(x => x.Riga.ValoreQuantitaAssegnata[0]), g.Sum(x => x.Riga.ValoreQuantitaAssegnata[1]), g.Sum(x => x.Riga.ValoreQuantitaAssegnata[2])}
                });
            // All summary rows share this one header instance, so the final sort has registration
            // date, causal and number values to read for them.
            TestataOrdine TestataI = new TestataOrdine();
            TestataI.PkDocDefinitivo = new ChiaveDocumento("ZZZZ", 9999, 9999);
            foreach (var R in righeGrouppate)
            {
                // Only article fields, quantities, value arrays and delivery date are filled. Any
                // other field keeps the default that RigaOrdineRaggruppata sets.
                RigaOrdineRaggruppata l = new RigaOrdineRaggruppata();
                l.Testata = TestataI;
                l.TipoRecord = (int)TipoRecordXListaArticoliRaggruppati.ArticoloRaggruppato;
                l.Riga.art.CodiceInterno = R.ArticoloRaggruppato.CodiceInterno;
                l.Riga.art.Codice = R.ArticoloRaggruppato.Codice;
                l.Riga.art.Descrizione = R.ArticoloRaggruppato.Descrizione;
                l.Riga.art.UM = R.ArticoloRaggruppato.UM;
                l.Riga.QuantitaImputata = R.QuantitaImputata;
                l.Riga.QuantitaSaldata = R.QuantitaSaldata;
                l.Riga.QuantitaBollettata = R.QuantitaBollettata;
                l.Riga.QuantitaPreparataMaNonSpedita = R.QuantitaPreparataMaNonSpedita;
                l.Riga.QuantitaResiduaDaPreparare = R.QuantitaResiduaDaPreparare;
                l.Riga.QuantitaAssegnata = R.QuantitaAssegnata;
                l.Riga.Valore = R.Valore;
                l.Riga.ValoreQuantitaSaldata = R.ValoreQuantitaSaldata;
                l.Riga.ValoreQuantitaBollettata = R.ValoreQuantitaBollettata;
                l.Riga.ValoreQuantitaPreparataMaNonSpedita = R.ValoreQuantitaPreparataMaNonSpedita;
                l.Riga.ValoreQuantitaResiduaDaPreparare = R.ValoreQuantitaResiduaDaPreparare;
                l.Riga.ValoreQuantitaAssegnata = R.ValoreQuantitaAssegnata;
                if (R.ArticoloRaggruppato.DataConsegna < DateTime.Today)
                {
                    l.Riga.DataConsegna = DateTime.Today.Date;
                }
                else
                {
                    l.Riga.DataConsegna = R.ArticoloRaggruppato.DataConsegna;
                }
                // True returns only the summary rows. False appends them to the filtered detail
                // rows, so each group appears together with its source lines.
                if (IsSoloRaggruppate)
                    Result.Add(l);
                else
                    ListaRigheFinali.Add(l);
            }
            // The order is article code, then newest delivery date first, then higher TipoRecord
            // first, which separates a summary row from its detail lines. After that come newest
            // registration date, then causal, then document number.
            return (IsSoloRaggruppate ? Result : ListaRigheFinali).OrderBy(x => x.Riga.art.Codice).ThenByDescending(x => x.Riga.DataConsegna).ThenByDescending(x => x.TipoRecord).ThenByDescending(x => x.Testata.DataRegistrazione).ThenBy(x => x.Testata.PkDocDefinitivo.CausaleDocumento).ThenBy(x => x.Testata.PkDocDefinitivo.NumeroDocumento).ToList();
        }
        public static List<RigaTotalePerRaggruppamento> GetTotaliPerTipologiaArticolo(IAmbiente Ambiente, List<RigaOrdine> ListaRighe)
        {
            List<TipoArticolo> tipi = Ambiente.ArticoloDAL.GetListaTipiArticolo(null);
            var totali = ListaRighe.Join(tipi,
                                        l => l.art.CodiceTipoArticolo,
                                        a => a.Codice,
                                        (l,a) => new {l, a}).
                                        GroupBy(a => new { a.a.Codice,  a.a.Descrizione },
                                        a => new {IdRiga = a.l.IdRiga,  QuantitaImputata = a.l.QuantitaImputata, PrezzoNettoXVisualizzazione = a.l.PrezzaturaImputata.PrezzoNettoXVisualizzazione},
                                        (key, g) => new RigaTotalePerRaggruppamento
                                        {
                                            Id = g.Max(x => x.IdRiga),
                                            Codice = key.Codice,
                                            Descrizione = key.Descrizione,
                                            Imponibile = g.Sum(x => x.QuantitaImputata * x.PrezzoNettoXVisualizzazione),
                                            isSelezionato = true,
                                        });
            // The join and grouping run only here, when ToList materialises the query. The list of
            // types is read once, before this point.
            return totali.ToList();
        }
        /// <summary>
        /// This follows the same join and grouping as the type totals, keyed instead on the article
        /// brand code. Lines whose brand code matches no MarcaArticolo are dropped, and Id is the
        /// highest IdRiga in each brand group.
        /// </summary>
        public static List<RigaTotalePerRaggruppamento> GetTotaliPerMarca(IAmbiente Ambiente, List<RigaOrdine> ListaRighe)
        {
            List<MarcaArticolo> marche = Ambiente.ArticoloDAL.GetListaMarcheArticolo();
            var totali = ListaRighe.Join(marche,
                                        l => l.art.CodiceMarca,
                                        a => a.Codice,
                                        (l, a) => new { l, a }).
                                        GroupBy(a => new { a.a.Codice, a.a.Descrizione },
                                        a => new { IdRiga = a.l.IdRiga, QuantitaImputata = a.l.QuantitaImputata, PrezzoNettoXVisualizzazione = a.l.PrezzaturaImputata.PrezzoNettoXVisualizzazione },
                                        (key, g) => new RigaTotalePerRaggruppamento
                                        {
                                            Id = g.Max(x => x.IdRiga),
                                            Codice = key.Codice,
                                            Descrizione = key.Descrizione,
                                            Imponibile = g.Sum(x => x.QuantitaImputata * x.PrezzoNettoXVisualizzazione),
                                            isSelezionato = true,
                                        });
            return totali.ToList();
        }
    }
}

/*
 * Builds per-article summary rows for a set of order headers. Detail rows are loaded separately
 * for headers flagged true and false on IsDefinitivoOProvvisorio, then filtered by TipoFiltro and,
 * unless the parameter is on, by a parent/child rule on size-and-colour articles. Overdue delivery
 * dates are moved up to today, and the rows are grouped by article, summing every quantity and
 * each three-slot value array. The result is either the summary rows alone or the detail rows plus
 * summaries, sorted by article code and then by record type, date and document key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;


namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        // Eseguo il raggruppamento manuale per poter gestire gli ordini definitivi differenziati fra FROM_ORDERS e FROM_GLAM o altri in futuro.
        // Quelli provenienti da FROM_ORDERS li trattiamo come già avveniva prima. 
        // Quelli provenienti da GLAM li si amalgamano alle righe di prelievo provvisorie.
        // Per definizione da FROM_GLAM ho solo righe di Articolo gestito a taglie e colori
        // Mentre da FROM_ORDER ho anche articoli non "di magazzino".
        // Per questo non ha senso ammalgamare anche le righe in modo trasversale alle sorgenti.
        public static List<RigaOrdineRaggruppata> GetRigheOrdineRaggruppateXArticolo(IAmbiente Ambiente, List<TestataOrdine> ListaTestate, bool IsSoloRaggruppate, TipoFiltroXRigheOrdine TipoFiltro)
        {
            List<RigaOrdineRaggruppata> newListRighe = new List<RigaOrdineRaggruppata>();
            
            // Headers flagged true are loaded with the second argument true; the false ones are
            // loaded below with false and appended to the same list.
            List<RigaOrdineRaggruppata> ListaRighe = Ambiente.DocumentoDAL.GetListaRigheDoc(ListaTestate.Where(x => x.IsDefinitivoOProvvisorio == true).ToList(), true);

            foreach (var item in Ambiente.DocumentoDAL.GetListaRigheDoc(ListaTestate.Where(x => x.IsDefinitivoOProvvisorio == false).ToList(), false))
            {
                ListaRighe.Add(item);
            }

            // Only rows accepted by IsRigaDaEstrarre for the requested filter type go on to the
            // parameter check, the date change and the grouping.
            ListaRighe = ListaRighe.Where(x => x.IsRigaDaEstrarre(TipoFiltro)).ToList();
            
            //Se non sono attivi i parametri, allora scelgono di voler tener le righe di prelievo dei sui articoli gestiti a taglie e colori
            //"AMALGAMANDOLE" e mettere le normali solo quelle degli articoli non gestiti a taglie e colori
            if (Ambiente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS == false)
                ListaRighe = ListaRighe.Where(x => (x.Riga.IsRigaFiglia && (x.Riga.art.IsGestitoATaglie || x.Riga.art.IsGestitoAColori)) || ((x.Riga.IsRigaMadre) && (!x.Riga.art.IsGestitoATaglie && !x.Riga.art.IsGestitoAColori))).ToList();

            // This writes to the row objects themselves, so detail rows returned when
            // IsSoloRaggruppate is false carry today's date instead of an earlier one.
            // DataConsegna is not a grouping key, so the sums are unaffected.
            foreach (var lr in ListaRighe.Where(x => x.Riga.DataConsegna < DateTime.Today.Date))
            {
                lr.Riga.DataConsegna = DateTime.Today.Date;
            }

            // Rows merge only when all four article fields match. Two rows with the same Codice
            // but a different UM produce two separate summary rows.
            var GroupedByArticolo = from l in ListaRighe
                                    group l by new
                                    {
                                        l.Riga.art.Codice,
                                        l.Riga.art.Descrizione,
                                        l.Riga.art.CodiceInterno,
                                        l.Riga.art.UM,

                                    } into g
                                    select new
                                    {
                                        ArticoloRaggruppato = g.Key,
                                        QuantitaImputata = g.Sum(x => x.Riga.QuantitaImputata),
                                        QuantitaSaldata = g.Sum(x => x.Riga.QuantitaSaldata),
                                        QuantitaBollettata = g.Sum(x => x.Riga.QuantitaBollettata),
                                        QuantitaPreparataMaNonSpedita = g.Sum(x => x.Riga.QuantitaPreparataMaNonSpedita),
                                        QuantitaResiduaDaPreparare = g.Sum(x => x.Riga.QuantitaResiduaDaPreparare),
                                        QuantitaAssegnata = g.Sum(x => x.Riga.QuantitaAssegnata),
                                        Valore = new decimal[] { g.Sum(x => x.Riga.Valore[0]), g.Sum(x => x.Riga.Valore[1]), g.Sum(x => x.Riga.Valore[2]) },
                                        ValoreQuantitaSaldata = new decimal[] { g.Sum(x => x.Riga.ValoreQuantitaSaldata[0]), g.Sum(x => x.Riga.ValoreQuantitaSaldata[1]), g.Sum(x => x.Riga.ValoreQuantitaSaldata[2]) },
                                        ValoreQuantitaBollettata = new decimal[] { g.Sum(x => x.Riga.ValoreQuantitaBollettata[0]), g.Sum(x => x.Riga.ValoreQuantitaBollettata[1]), g.Sum(x => x.Riga.ValoreQuantitaBollettata[2]) },
                                        ValoreQuantitaPreparataMaNonSpedita = new decimal[] { g.Sum(x => x.Riga.ValoreQuantitaPreparataMaNonSpedita[0]), g.Sum(x => x.Riga.ValoreQuantitaPreparataMaNonSpedita[1]), g.Sum(x => x.Riga.ValoreQuantitaPreparataMaNonSpedita[2]) },
                                        ValoreQuantitaResiduaDaPreparare = new decimal[] { g.Sum(x => x.Riga.ValoreQuantitaResiduaDaPreparare[0]), g.Sum(x => x.Riga.ValoreQuantitaResiduaDaPreparare[1]), g.Sum(x => x.Riga.ValoreQuantitaResiduaDaPreparare[2]) },
                                        ValoreQuantitaAssegnata = new decimal[] {g.Sum(x => x.Riga.ValoreQuantitaAssegnata[0]), g.Sum(x => x.Riga.ValoreQuantitaAssegnata[1]), g.Sum(x => x.Riga.ValoreQuantitaAssegnata[2]) },
                                    };
         
        
            // All summary rows share this one synthetic header. Its key supplies the values used
            // by the CausaleDocumento and NumeroDocumento tie-breaks in the final sort.
            TestataOrdine Dummy = new TestataOrdine();
            //Setto la chiave per farla essere l'ultima in ordine Alfabetico
            Dummy.PkDocDefinitivo = new ChiaveDocumento("ZZZZ", 9999, 9999);

            // ToList runs the grouping query before the loop starts. The loop may add to
            // ListaRighe, and enumerating the deferred query over that list while adding to it
            // would fail.
            foreach (var item in GroupedByArticolo.ToList())
            {
                // A fresh entity is filled with only the group key and the totals. Its other
                // fields keep whatever RigaOrdineRaggruppata sets by default.
                RigaOrdineRaggruppata entity = new RigaOrdineRaggruppata();
                entity.Testata = Dummy;
                entity.TipoRecord = (int)TipoRecordXListaArticoliRaggruppati.ArticoloRaggruppato;
                entity.Riga.art.CodiceInterno = item.ArticoloRaggruppato.CodiceInterno;
                entity.Riga.art.Codice = item.ArticoloRaggruppato.Codice;
                entity.Riga.art.Descrizione = item.ArticoloRaggruppato.Descrizione;
                entity.Riga.art.UM = item.ArticoloRaggruppato.UM;

                entity.Riga.QuantitaImputata = item.QuantitaImputata;
                entity.Riga.QuantitaSaldata = item.QuantitaSaldata;
                entity.Riga.QuantitaBollettata = item.QuantitaBollettata;
                entity.Riga.QuantitaPreparataMaNonSpedita = item.QuantitaPreparataMaNonSpedita;
                entity.Riga.QuantitaResiduaDaPreparare = item.QuantitaResiduaDaPreparare;
                entity.Riga.QuantitaAssegnata = item.QuantitaAssegnata;
                // The arrays built in the grouping are assigned directly, so each summary row owns
                // its own three-element totals.
                entity.Riga.Valore = item.Valore;
                entity.Riga.ValoreQuantitaSaldata = item.ValoreQuantitaSaldata;
                entity.Riga.ValoreQuantitaBollettata = item.ValoreQuantitaBollettata;
                entity.Riga.ValoreQuantitaPreparataMaNonSpedita = item.ValoreQuantitaPreparataMaNonSpedita;
                entity.Riga.ValoreQuantitaResiduaDaPreparare = item.ValoreQuantitaResiduaDaPreparare;
                entity.Riga.ValoreQuantitaAssegnata = item.ValoreQuantitaAssegnata;

                // When IsSoloRaggruppate is true the filtered detail rows are dropped and only the
                // totals are returned. With no input rows there are no groups, and either branch
                // returns an empty list.
                if (IsSoloRaggruppate)
                    newListRighe.Add(entity);
                else
                    ListaRighe.Add(entity);
            }

            // Rows are ordered by article code, so each summary row stays next to its article's
            // details. Within a code, TipoRecord descending decides where the summary sits, then
            // the header date, causale and number order the details.
            return (IsSoloRaggruppate ? newListRighe : ListaRighe).OrderBy(x => x.Riga.art.Codice).ThenByDescending(x => x.TipoRecord).ThenByDescending(x => x.Testata.DataRegistrazione).ThenBy(x => x.Testata.PkDocDefinitivo.CausaleDocumento).ThenBy(x => x.Testata.PkDocDefinitivo.NumeroDocumento).ToList();
        }
    }
}

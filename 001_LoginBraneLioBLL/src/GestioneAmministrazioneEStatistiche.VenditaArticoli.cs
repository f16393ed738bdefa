/*
 * Builds monthly sales statistics for the current year and the two previous years, with many
 * article, customer, agent, point-of-sale and geography filters passed through unchanged.
 * GetStatisticaVendita01 calls GetStatisticaVendita for the current calendar year and drops the
 * records flagged IsRecordCompletamenteA0. GetStatisticaVendita01ConTotali runs that query,
 * returns one record that sums the kept records month by month within the chosen month range, and
 * hands the detailed list back through a ref parameter. The shorter
 * GetStatisticaVendita01_OrdinamentoEFiltro forwards to a fuller overload with fixed defaults and
 * discards the grand totals it computes.
 */
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {

        public static StatisticaVenduto GetStatisticaVendita01ConTotali(Interface.IAmbiente Ambiente, ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa CodiceIndirizzoCliente, ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente, ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloFornitore, ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione, ParametroRicercaStringa codiceStatoArticolo, ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoTipologiaArticolo, ParametroRicercaStringa codiceTipoArticolo, ParametroRicercaStringa CodiceEsteso, ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca, ref List<StatisticaVenduto> ListaDettagliataXArticolo, int MeseIniziale, int MeseFinale, List<Agente> AgentiCoinvolti, ParametroRicercaStringa CodicePuntoVendita, bool IsRecuperaCostoEMargine, bool IsMeseFinaleAnniPrecedentiAlMontante, List<string> ListaCodiciInterniArticolo,
             string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, bool isGetInfoXUmAlternativa)
        {
            // The returned record is built fresh and filled in place, so its three yearly
            // Fatturato collections must hold at least 12 month slots for indexes 0 to 11.
            StatisticaVenduto ret = new StatisticaVenduto(); // quello ritornato come totale
            List<StatisticaVenduto> ListaToCalculate = GetStatisticaVendita01(Ambiente, codiceInternoCliente, CodiceIndirizzoCliente, codiceArticoloCliente, descrizioneArticoloCliente, codice, codiceArticoloFornitore, barcode, codiceInterno, descrizione, codiceStatoArticolo, codiceCategoriaGestione, codiceTipoTipologiaArticolo, codiceTipoArticolo, CodiceEsteso, codiceGruppo, codiceMarca, MeseIniziale, MeseFinale, AgentiCoinvolti, CodicePuntoVendita, IsRecuperaCostoEMargine, IsMeseFinaleAnniPrecedentiAlMontante, ListaCodiciInterniArticolo, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, isGetInfoXUmAlternativa);
            // When the query returns nothing, the loop is skipped and ret keeps whatever values
            // its constructor gives it, but the ref list is still replaced below.
            if (ListaToCalculate.Count > 0)
            {
                // Index i is the zero-based month, so month number i + 1 is compared with the
                // inclusive MeseIniziale..MeseFinale range.
                for (int i = 0; i < 12; i++)
                {
                    // With MeseIniziale = 3 and MeseFinale = 5, indexes 2, 3 and 4 are summed and
                    // the other nine months are set to 0. If MeseIniziale is greater than
                    // MeseFinale, no month matches and every slot is zeroed.
                    if (i + 1 >= MeseIniziale && i + 1 <= MeseFinale)
                    {
                        // Each sum reads the same month index from every record in the list, so
                        // every record needs the full set of month slots as well.
                        ret.AnnoCorrente.Fatturato[i].Valore = ListaToCalculate.Sum(x => x.AnnoCorrente.Fatturato[i].Valore);
                        ret.AnnoPrecedente.Fatturato[i].Valore = ListaToCalculate.Sum(x => x.AnnoPrecedente.Fatturato[i].Valore);
                        ret.Anno2Precedente.Fatturato[i].Valore = ListaToCalculate.Sum(x => x.Anno2Precedente.Fatturato[i].Valore);

                        ret.AnnoCorrente.Fatturato[i].ValoreAlCosto = ListaToCalculate.Sum(x => x.AnnoCorrente.Fatturato[i].ValoreAlCosto);
                        ret.AnnoPrecedente.Fatturato[i].ValoreAlCosto = ListaToCalculate.Sum(x => x.AnnoPrecedente.Fatturato[i].ValoreAlCosto);
                        ret.Anno2Precedente.Fatturato[i].ValoreAlCosto = ListaToCalculate.Sum(x => x.Anno2Precedente.Fatturato[i].ValoreAlCosto);

                        ret.AnnoCorrente.Fatturato[i].Quantita = ListaToCalculate.Sum(x => x.AnnoCorrente.Fatturato[i].Quantita);
                        ret.AnnoPrecedente.Fatturato[i].Quantita = ListaToCalculate.Sum(x => x.AnnoPrecedente.Fatturato[i].Quantita);
                        ret.Anno2Precedente.Fatturato[i].Quantita = ListaToCalculate.Sum(x => x.Anno2Precedente.Fatturato[i].Quantita);
                    }
                    else
                    {
                        ret.AnnoCorrente.Fatturato[i].Valore = 0;
                        ret.AnnoPrecedente.Fatturato[i].Valore = 0;
                        ret.Anno2Precedente.Fatturato[i].Valore = 0;

                        ret.AnnoCorrente.Fatturato[i].ValoreAlCosto = 0;
                        ret.AnnoPrecedente.Fatturato[i].ValoreAlCosto = 0;
                        ret.Anno2Precedente.Fatturato[i].ValoreAlCosto = 0;

                        ret.AnnoCorrente.Fatturato[i].Quantita = 0;
                        ret.AnnoPrecedente.Fatturato[i].Quantita = 0;
                        ret.Anno2Precedente.Fatturato[i].Quantita = 0;
                    }
                }
            }
            // The caller's list is replaced even when it is empty, so the detail rows and the
            // totals always come from the same filtered result.
            ListaDettagliataXArticolo = ListaToCalculate;

            return ret;
        }

        public static List<StatisticaVenduto> GetStatisticaVendita01(Interface.IAmbiente Ambiente, ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa CodiceIndirizzoCliente, ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente, ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloFornitore, ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione, ParametroRicercaStringa codiceStatoArticolo, ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoTipologiaArticolo, ParametroRicercaStringa codiceTipoArticolo, ParametroRicercaStringa CodiceEsteso, ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca, int MeseIniziale, int MeseFinale, List<Agente> AgentiCoinvolti, ParametroRicercaStringa CodicePuntoVendita, bool IsRecuperaCostoEMargine, bool IsMeseFinaleAnniPrecedentiAlMontante, List<string> ListaCodiciInterniArticolo,
            string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, bool isGetInfoXUmAlternativa)
        {
            // The year passed in comes from DateTime.Now, so the same call can give different
            // results depending on the date and local clock when it runs.
            List<StatisticaVenduto> ListaToCalculate = GetStatisticaVendita(Ambiente, codiceInternoCliente, CodiceIndirizzoCliente, codiceArticoloCliente, descrizioneArticoloCliente, codice, codiceArticoloFornitore, barcode, codiceInterno, codiceGruppo, codiceMarca, codiceInterno, descrizione, codiceStatoArticolo, codiceCategoriaGestione, codiceTipoTipologiaArticolo, codiceTipoArticolo, CodiceEsteso, codiceGruppo, codiceMarca, MeseIniziale, MeseFinale, AgentiCoinvolti, CodicePuntoVendita, IsRecuperaCostoEMargine, 1, DateTime.Now.Year, IsMeseFinaleAnniPrecedentiAlMontante, isGetInfoXUmAlternativa, ListaCodiciInterniArticolo, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita);
           
            // Only the records left after this filter are returned, and the totals method sums
            // exactly these records.
            return ListaToCalculate.Where(x => !x.IsRecordCompletamenteA0).ToList();
        }
        public static List<Entity.StatisticaVenduto> GetStatisticaVendita01_OrdinamentoEFiltro(Interface.IAmbiente Ambiente, string filtro, bool IsORorAND, int TipoRaggruppamento, int OrdinamentoGruppi, int OrdinamentoArticoli, bool IsSoloSubTotali, int MeseIniziale, int MeseFinale, List<Entity.StatisticaVenduto> ListaConDatiGrezzi, bool isUmAlternativaOn)
        {
            // These locals exist only so the ref arguments have storage. The grand totals written
            // by the fuller overload are thrown away, and callers that need them must call that
            // overload directly.
            decimal ValoreGrandeTotale = 0;
            decimal ValoreAlCostoGrandeTotale = 0;
            // All other options are fixed here: the two leading numbers, the "N" code and the
            // boolean flags. Only the filter, grouping, ordering, subtotal, month range, raw data
            // and alternative unit of measure settings come from the caller.
            return GetStatisticaVendita01_OrdinamentoEFiltro(Ambiente, 0, -1, filtro, IsORorAND, TipoRaggruppamento, OrdinamentoGruppi, OrdinamentoArticoli, IsSoloSubTotali, MeseIniziale, MeseFinale, ListaConDatiGrezzi, ref ValoreGrandeTotale, ref ValoreAlCostoGrandeTotale, false, false, "N", false,
               false, isUmAlternativaOn);
        }

    }
}

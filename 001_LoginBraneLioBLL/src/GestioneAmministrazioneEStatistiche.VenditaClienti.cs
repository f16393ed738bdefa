/*
 * Builds one sales statistic by calling the class's GetStatisticaVendita with the caller's filters
 * and adding up the rows it returns. The aggregation mode is chosen before that call, and the call
 * is anchored to the current calendar year. Month by month, the row values for the current year
 * and the two years before it are summed into a single result, for both sale value and cost value.
 * Months outside the requested range are set to zero. The raw rows are also handed back through a
 * ref parameter, so the caller gets both the totals and the per-customer detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// Returns the summed totals and overwrites ListaDettagliataXCliente with the unsummed
        /// rows. MeseIniziale and MeseFinale are 1-based months, and only months 1 to 12 are ever
        /// written.
        /// </summary>
        public static StatisticaVenduto GetStatisticaVendita02(IAmbiente Ambiente, ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa CodiceIndirizzoCliente, ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente, ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloFornitore, ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione, ParametroRicercaStringa codiceStatoArticolo, ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoTipologiaArticolo, ParametroRicercaStringa codiceTipoArticolo, ParametroRicercaStringa CodiceEsteso, ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca, List<Agente> AgentiCoinvolti, int MeseIniziale, int MeseFinale, ref List<StatisticaVenduto> ListaDettagliataXCliente, ParametroRicercaStringa CodicePuntoVendita, bool IsRecuperaCostoEMargine, bool IsMeseFinaleAnniPrecedentiAlMontante, List<string> ListaCodiciInterniArticolo, bool IsForzatoDettaglioIndirizziCliente, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita,bool isGetInfoXUmAlternativa)
        {
            StatisticaVenduto statisticaRisultante = new StatisticaVenduto();

            List<StatisticaVenduto> statistiche = new List<StatisticaVenduto>();

            #region modifica xxx
            // Mode 0 keeps one detailed row per customer and is used when detail is forced or when
            // the customer code is an exact-match search. Any other case, including a null
            // customer filter, uses mode 3.
            int aggregazioneRisultati = 0;
            if (IsForzatoDettaglioIndirizziCliente || (codiceInternoCliente != null && codiceInternoCliente.TipoRicerca == TipoRicercaStringa.Uguale))
            {
                // mostro la riga del singolo cliente con la statistica dettagliata
                aggregazioneRisultati = 0;
            }
            else
            {
                // mostro una riga piena di statistiche aggregate sul cliente
                aggregazioneRisultati = 3;
            }
            #endregion

            // Arguments are matched by position, so their order must follow GetStatisticaVendita's
            // signature. DateTime.Now.Year means the result depends on the clock when the call
            // runs.
            statistiche = Login.BraneLio.BLL.GestioneAmministrazioneEStatistiche.GetStatisticaVendita
                (
                    Ambiente, codiceInternoCliente, CodiceIndirizzoCliente, codiceArticoloCliente, descrizioneArticoloCliente,
                    // articolo
                    codice, codiceArticoloFornitore, barcode, codiceInterno, codiceGruppo, codiceMarca, codiceInterno, descrizione, codiceStatoArticolo,
                    // articolo stats
                    codiceCategoriaGestione, codiceTipoTipologiaArticolo, codiceTipoArticolo, CodiceEsteso, codiceGruppo, codiceMarca,
                    MeseIniziale, MeseFinale, AgentiCoinvolti, CodicePuntoVendita,
                    IsRecuperaCostoEMargine,
                    aggregazioneRisultati,
                    DateTime.Now.Year,
                    IsMeseFinaleAnniPrecedentiAlMontante,
                    isGetInfoXUmAlternativa,
                    ListaCodiciInterniArticolo,
                    codiceNazione,
                    codiceRegione,
                    codiceProvincia,
                    codiceZona,
                    codiceCategoriaStatistica,
                    codiceCategoriaAttivita
                );

            // If no rows come back, statisticaRisultante is returned exactly as its constructor
            // built it, with no summing and no zeroing.
            if (statistiche.Count > 0)
            {
                // The index ciclo is month minus one. For example, MeseIniziale=3 and MeseFinale=5
                // sum indices 2, 3 and 4 and zero the other nine. If MeseIniziale is greater than
                // MeseFinale, all twelve months are zeroed.
                for (int ciclo = 0; ciclo < 12; ciclo++)
                {
                    if (ciclo + 1 >= MeseIniziale && ciclo + 1 <= MeseFinale)
                    {
                        // Each Sum runs immediately, so the lambda reads the current value of
                        // ciclo. Every row's Fatturato must have at least twelve entries, or the
                        // indexing fails.
                        statisticaRisultante.AnnoCorrente.Fatturato[ciclo].Valore = statistiche.Sum(x => x.AnnoCorrente.Fatturato[ciclo].Valore);
                        statisticaRisultante.AnnoPrecedente.Fatturato[ciclo].Valore = statistiche.Sum(x => x.AnnoPrecedente.Fatturato[ciclo].Valore);
                        statisticaRisultante.Anno2Precedente.Fatturato[ciclo].Valore = statistiche.Sum(x => x.Anno2Precedente.Fatturato[ciclo].Valore);
                        statisticaRisultante.AnnoCorrente.Fatturato[ciclo].ValoreAlCosto = statistiche.Sum(x => x.AnnoCorrente.Fatturato[ciclo].ValoreAlCosto);
                        statisticaRisultante.AnnoPrecedente.Fatturato[ciclo].ValoreAlCosto = statistiche.Sum(x => x.AnnoPrecedente.Fatturato[ciclo].ValoreAlCosto);
                        statisticaRisultante.Anno2Precedente.Fatturato[ciclo].ValoreAlCosto = statistiche.Sum(x => x.Anno2Precedente.Fatturato[ciclo].ValoreAlCosto);
                    }
                    else
                    {
                        statisticaRisultante.AnnoCorrente.Fatturato[ciclo].Valore = 0;
                        statisticaRisultante.AnnoPrecedente.Fatturato[ciclo].Valore = 0;
                        statisticaRisultante.Anno2Precedente.Fatturato[ciclo].Valore = 0;
                        statisticaRisultante.AnnoCorrente.Fatturato[ciclo].ValoreAlCosto = 0;
                        statisticaRisultante.AnnoPrecedente.Fatturato[ciclo].ValoreAlCosto = 0;
                        statisticaRisultante.Anno2Precedente.Fatturato[ciclo].ValoreAlCosto = 0;
                    }
                }
            }

            // The caller receives this same list instance, not a copy.
            ListaDettagliataXCliente = statistiche;

            return statisticaRisultante;
        }

    }
}

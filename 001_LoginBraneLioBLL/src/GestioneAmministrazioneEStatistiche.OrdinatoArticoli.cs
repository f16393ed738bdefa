/*
 * Builds month-by-month ordered-quantity statistics for articles and derives from them a
 * per-client view of recent orders. GetStatisticaOrdinato01 is the common source that the other
 * three statistics methods call: it forwards all of its filters to GetStatisticaOrdinato and drops
 * records flagged as entirely zero. GetStatisticaOrdinato01ConTotali sums that list into one total
 * record limited to a month range and hands the detailed list back through a ref parameter. The
 * two GetUltimoOrdinatoPerCliente variants split a look-back window over up to three yearly
 * buckets, keep articles with positive quantity in it, and return either their codes or the full
 * records ranked by quantity. GetDataCalcoloStatistica separately picks the reference date from
 * configuration, the last valid synchronisation or the current day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    /// <summary>
    /// Gestiona dati di amministrazione e statistiche
    /// </summary>
    public partial class GestioneAmministrazioneEStatistiche
    {

        /// <summary>
        /// Restituiosce la data sulla quale si effettuano i conteggi e le statistiche sul fatturato
        /// al massimo e' il giorno prima della data corrente.
        /// Se esiste parametro configurazione verra' utilizzato il valore del campo dvalo
        /// </summary>
        /// <returns></returns>
        public static DateTime GetDataCalcoloStatistica()
        {
            // The date is chosen by a chain of fallbacks: the configured DATA_CALC_STAT value
            // first, then the day before the last valid outgoing synchronisation, then yesterday.
            // Any exception along the way ends the chain with today's date.
            DateTime ret;
            try
            {
                //Recupero valore a partire dal parametro di configurazione
                ParametroConfig parametroConfig = Ambiente.ambienteCorrente.UtilityDAL.GetParametroDataConfig("DATA_CALC_STAT");
                // Both checks are needed: the parameter row may be missing, or it may exist while
                // its nullable dvalo field is empty. In either case the code falls through to the
                // synchronisation date.
                if (parametroConfig != null && parametroConfig.dvalo != null)
                {
                    // The configured value is returned as stored. It is not compared with today
                    // and its time part is not stripped, unlike the two fallbacks below.
                    ret = parametroConfig.dvalo.Value;
                }
                else
                {
                    //Recupero a partire dall'ultima sincronizzazione andata a buon fine
                    DateTime? DataUltimaSincronizzazioneOk = GestioneUtility.GetUltimaSincronizzazioneValida(Ambiente.ambienteCorrente, TipoEvento.SincronizzaDatiInUscitaDaAziendaA, false);
                    // GetUltimaSincronizzazioneValida is asked only about the
                    // SincronizzaDatiInUscitaDaAziendaA event type, with false as its last
                    // argument. A null result means no usable synchronisation was found.
                    if (DataUltimaSincronizzazioneOk.HasValue)
                    {
                        //Ritorna la data dell'ultima sincronizzazione andata a buon fine - 1 giorno
                        DateTime dataSincronizzazione = DataUltimaSincronizzazioneOk.Value.Date;
                        // Date drops the time of day before the subtraction. For example, a
                        // synchronisation at 09:30 on some day yields midnight of the previous
                        // day.
                        ret = dataSincronizzazione.AddDays(-1);
                    }
                    else
                    {
                        //Ritorna la data odierna - 1 giorno
                        DateTime oggi = DateTime.Now.Date;
                        // With no configuration and no synchronisation, the result is midnight of
                        // yesterday's date.
                        ret = oggi.AddDays(-1);
                    }
                }
            }
            catch (Exception)
            {
                // Note the asymmetry: on failure the result is today rather than yesterday, so
                // callers can see a date one day later than on the normal paths.
                DateTime oggi = DateTime.Today.Date;
                ret = oggi;
            }

            // The result is always assigned, because each branch and the catch block sets ret
            // before control reaches this point.
            return ret;
        }

        /// <summary>
        /// Totals the detailed statistics month by month over the range MeseIniziale..MeseFinale,
        /// for the current year and the two years before it, and hands the per-article list back
        /// through ListaDettagliataXArticolo. Every filter is forwarded unchanged to
        /// GetStatisticaOrdinato01, so the total and the detail always describe the same rows.
        /// </summary>
        public static StatisticaVenduto GetStatisticaOrdinato01ConTotali(
                                                                      IAmbiente Ambiente,
                                                                      TipoQtaXStatisticaOrdinato tipoQtaXStatisticaOrdinato,
                                                                      bool isDataRegistrazioneODataConsegna,
                                                                      //codiceInternoCliente="" and CodiceIndirizzoCliente="" (aggiunto il 28/01/2012 perche' ho scoperto che
                                                                      //viene preso il primo magazzino valorizzato se il cliente che mi viene passato
                                                                      //non e' preciso (quindi un cliente senza sede viene visto come un cliend con sede))
                                                                      ParametroRicercaStringa codiceInternoCliente,
                                                                      ParametroRicercaStringa CodiceIndirizzoCliente,
                                                                      ParametroRicercaStringa codiceArticoloCliente,
                                                                      ParametroRicercaStringa descrizioneArticoloCliente,
                                                                      ParametroRicercaStringa codice,
                                                                      ParametroRicercaStringa codiceArticoloFornitore,
                                                                      ParametroRicercaStringa barcode,
                                                                      ParametroRicercaStringa codiceInterno,
                                                                      ParametroRicercaStringa descrizione,
                                                                      ParametroRicercaStringa codiceStatoArticolo,
                                                                      ParametroRicercaStringa codiceCategoriaGestione,
                                                                      ParametroRicercaStringa codiceTipoTipologiaArticolo,
                                                                      ParametroRicercaStringa codiceTipoArticolo,
                                                                      ParametroRicercaStringa CodiceEsteso,
                                                                      ParametroRicercaStringa codiceGruppo,
                                                                      ParametroRicercaStringa codiceMarca,
            //Parametri aggiunti per velocizzare le query per l' eliminazione dei vendut==0
                                                                      ref List<StatisticaVenduto> ListaDettagliataXArticolo,
                //Parametri per la ricerca intervallo mesi
                                                                      int MeseIniziale,//solo come valori mese da 1 fino a 12
                                                                      int MeseFinale,//solo come valori mese da 1 fino a 12
                                                                      List<Agente> AgentiCoinvolti,
            /*parametro aggiunto il 05/01/2017*/ParametroRicercaStringa CodicePuntoVendita,
                                                                      bool IsRecuperaCostoEMargine,
            /*parametro aggiunto il 26/01/2017*/bool IsMeseFinaleAnniPrecedentiAlMontante,
            /*parametro aggiunto il 24/05/2017*/List<string> ListaCodiciInterniArticolo,
                                                                      string codiceNazione,

                                                                //Aggiunti il 19/05/2017
                                                                string codiceRegione,
                                                                string codiceProvincia,
                                                                string codiceZona,
                                                                string codiceCategoriaStatistica,
                                                                string codiceCategoriaAttivita,
                                                                bool isGetInfoXUmAlternativa
            )
        {

            // A fresh record is the return value when nothing matches. Its monthly arrays keep
            // whatever the StatisticaVenduto constructor puts in them, because the loop below runs
            // only when there is at least one detail row.
            StatisticaVenduto statisticaTotale = new StatisticaVenduto();
            // The detailed list already excludes records flagged IsRecordCompletamenteA0, so those
            // never add to the totals.
            List<StatisticaVenduto> statisticaDettagliata = GetStatisticaOrdinato01(Ambiente, tipoQtaXStatisticaOrdinato, isDataRegistrazioneODataConsegna, codiceInternoCliente,
                CodiceIndirizzoCliente, codiceArticoloCliente, descrizioneArticoloCliente, codice, codiceArticoloFornitore, barcode, codiceInterno, descrizione,
                codiceStatoArticolo, codiceCategoriaGestione, codiceTipoTipologiaArticolo, codiceTipoArticolo, CodiceEsteso, codiceGruppo, codiceMarca, MeseIniziale,
                MeseFinale, AgentiCoinvolti, CodicePuntoVendita, IsRecuperaCostoEMargine, IsMeseFinaleAnniPrecedentiAlMontante, ListaCodiciInterniArticolo,
                codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, isGetInfoXUmAlternativa);
            // An empty detail list skips all summing. The caller then gets the default total
            // together with an empty list.
            if (statisticaDettagliata.Count > 0)
            {
                // numMese is a zero-based index into the Fatturato arrays, so month N lives at
                // index N-1. This indexing requires each Fatturato array to hold at least 12
                // entries.
                for (int numMese = 0; numMese < 12; numMese++)
                {
                    // Example: with MeseIniziale 3 and MeseFinale 5, the indexes 2, 3 and 4 are
                    // summed and the other nine are forced to zero. If MeseIniziale is greater
                    // than MeseFinale, no index passes and all twelve months become zero.
                    if (numMese + 1 >= MeseIniziale && numMese + 1 <= MeseFinale)
                    {
                        // Sum runs immediately within this iteration, so the lambdas read the
                        // current value of numMese. Each month of each of the three years is the
                        // plain sum across all articles.
                        statisticaTotale.AnnoCorrente.Fatturato[numMese].Valore = statisticaDettagliata.Sum(x => x.AnnoCorrente.Fatturato[numMese].Valore);
                        statisticaTotale.AnnoPrecedente.Fatturato[numMese].Valore = statisticaDettagliata.Sum(x => x.AnnoPrecedente.Fatturato[numMese].Valore);
                        statisticaTotale.Anno2Precedente.Fatturato[numMese].Valore = statisticaDettagliata.Sum(x => x.Anno2Precedente.Fatturato[numMese].Valore);

                        // The cost-based value is summed the same way, whatever
                        // IsRecuperaCostoEMargine was. When cost was not retrieved, this total
                        // simply adds whatever the detail rows hold.
                        statisticaTotale.AnnoCorrente.Fatturato[numMese].ValoreAlCosto = statisticaDettagliata.Sum(x => x.AnnoCorrente.Fatturato[numMese].ValoreAlCosto);
                        statisticaTotale.AnnoPrecedente.Fatturato[numMese].ValoreAlCosto = statisticaDettagliata.Sum(x => x.AnnoPrecedente.Fatturato[numMese].ValoreAlCosto);
                        statisticaTotale.Anno2Precedente.Fatturato[numMese].ValoreAlCosto = statisticaDettagliata.Sum(x => x.Anno2Precedente.Fatturato[numMese].ValoreAlCosto);

                        // Quantities are summed across all articles without any unit conversion,
                        // so the total mixes units whenever the rows use different ones.
                        statisticaTotale.AnnoCorrente.Fatturato[numMese].Quantita = statisticaDettagliata.Sum(x => x.AnnoCorrente.Fatturato[numMese].Quantita);
                        statisticaTotale.AnnoPrecedente.Fatturato[numMese].Quantita = statisticaDettagliata.Sum(x => x.AnnoPrecedente.Fatturato[numMese].Quantita);
                        statisticaTotale.Anno2Precedente.Fatturato[numMese].Quantita = statisticaDettagliata.Sum(x => x.Anno2Precedente.Fatturato[numMese].Quantita);
                    }
                    else
                    {
                        // Months outside the requested range are set explicitly to zero on all
                        // three measures and all three years. The total therefore never carries
                        // values outside the range, even if the detail rows do.
                        statisticaTotale.AnnoCorrente.Fatturato[numMese].Valore = 0m;
                        statisticaTotale.AnnoPrecedente.Fatturato[numMese].Valore = 0m;
                        statisticaTotale.Anno2Precedente.Fatturato[numMese].Valore = 0m;

                        statisticaTotale.AnnoCorrente.Fatturato[numMese].ValoreAlCosto = 0m;
                        statisticaTotale.AnnoPrecedente.Fatturato[numMese].ValoreAlCosto = 0m;
                        statisticaTotale.Anno2Precedente.Fatturato[numMese].ValoreAlCosto = 0m;

                        statisticaTotale.AnnoCorrente.Fatturato[numMese].Quantita = 0m;
                        statisticaTotale.AnnoPrecedente.Fatturato[numMese].Quantita = 0m;
                        statisticaTotale.Anno2Precedente.Fatturato[numMese].Quantita = 0m;
                    }
                }
            }

            // The ref argument is replaced in every case, including an empty result. Whatever list
            // the caller passed in is discarded rather than filled.
            ListaDettagliataXArticolo = statisticaDettagliata;

            return statisticaTotale;
        }

        //Aggiunto il 15/05/2017 per conteggiare il venduto per cliente negli ultimi tre mesi anche per l' app b2b
        public static List<string> GetUltimoOrdinatoPerCliente(IAmbiente ambiente, TipoQtaXStatisticaOrdinato tipoQta, string codiceInternoCliente, string codiceIndirizzo, List<Agente> ListaAgentiCoinvolti, DateTime dataCalcolo, int NumeroMesiARitroso)
        {
            // Holds the internal article codes of the rows that survive the window filter. It is
            // replaced by the projection at the end.
            List<string> ret = new List<string>();

            //Propertize del cliente
            ParametroRicercaStringa codiceCliente = (string.IsNullOrEmpty(codiceInternoCliente)) ? null : new ParametroRicercaStringa(codiceInternoCliente, TipoRicercaStringa.Uguale);
            // An empty or null client or address code becomes a null search parameter. A non-empty
            // code becomes an exact match (TipoRicercaStringa.Uguale).
            ParametroRicercaStringa destinazione = (string.IsNullOrEmpty(codiceIndirizzo)) ? null : new ParametroRicercaStringa(codiceIndirizzo, TipoRicercaStringa.Uguale);

            //Ordinato dell' anno in corso e negli anini precedenti
            List<StatisticaVenduto> ordinatoXAnni = GetStatisticaOrdinato01(Ambiente.ambienteCorrente, tipoQta, false, codiceCliente, destinazione, null, null, null, null, null,
                                                                null, null, null, null, null, null, null, null, null, 0, 11, ListaAgentiCoinvolti,
                                                                null, false, true, null, null, null, null, null, null, null, false);

            //Date necessarie per recuperare venduto per anni dell' ultimo ordinato
            int meseCorrente = dataCalcolo.Month;
            // The window runs from dataCalcolo back NumeroMesiARitroso months. The year of the
            // start date selects which yearly buckets are examined.
            int annoCorrente = dataCalcolo.Year;

            // AddMonths handles the year rollover. For example, January with 3 months back lands
            // in October of the previous year, and May with 3 months back lands in February of the
            // same year.
            DateTime dataMinus3Mesi = dataCalcolo.AddMonths(-NumeroMesiARitroso);
            int mesePassato = dataMinus3Mesi.Month;
            int annoPassato = dataMinus3Mesi.Year;

            //Preparo date da inviare alle ricerche
            int meseInizialeAnnoCorrente = 0;
            // Zero marks a bucket that the chosen branch does not use. Each branch sets only the
            // ranges it filters on.
            int meseFinaleAnnoCorrente = 0;

            int meseInizialeAnnoPrecedente = 0;
            int meseFinaleAnnoPrecedente = 0;

            int meseIniziale2AnnoPrecedente = 0;
            int meseFinale2AnnoPrecedente = 0;

            // The window stays inside the current year. For example, May with 3 months back gives
            // the range 2..5 on AnnoCorrente only.
            if (annoPassato == annoCorrente)
            {
                meseInizialeAnnoCorrente = mesePassato;
                meseFinaleAnnoCorrente = meseCorrente;

                // A row survives only if its quantity within the window is greater than zero. Rows
                // with zero or negative quantity are dropped.
                ordinatoXAnni = ordinatoXAnni.Where(x => x.AnnoCorrente.ValoriTraMesi(meseInizialeAnnoCorrente, meseFinaleAnnoCorrente).Quantita > 0).ToList();
            }
            else if (annoPassato == annoCorrente - 1)
            {
                // The window crosses one year boundary, so the current year is read from January
                // up to the calculation month.
                meseInizialeAnnoCorrente = 1;
                meseFinaleAnnoCorrente = meseCorrente;

                // The previous year is read from the start month through December. For example,
                // January with 3 months back gives 1..1 this year and 10..12 last year.
                meseInizialeAnnoPrecedente = mesePassato;
                meseFinaleAnnoPrecedente = 12;

                // An article is kept when either bucket has positive quantity. A negative quantity
                // in one bucket does not cancel a positive one in the other.
                ordinatoXAnni = ordinatoXAnni.Where(x => x.AnnoCorrente.ValoriTraMesi(meseInizialeAnnoCorrente, meseFinaleAnnoCorrente).Quantita > 0
                                                    || x.AnnoPrecedente.ValoriTraMesi(meseInizialeAnnoPrecedente, meseFinaleAnnoPrecedente).Quantita > 0).ToList();
            }
            else if (annoPassato == annoCorrente - 2)
            {
                // Reached only when the look-back spans more than a full year. The current year is
                // again read from January to the calculation month, and the previous year in full.
                meseInizialeAnnoCorrente = 1;
                meseFinaleAnnoCorrente = meseCorrente;

                meseInizialeAnnoPrecedente = 1;
                meseFinaleAnnoPrecedente = 12;

                meseIniziale2AnnoPrecedente = mesePassato;
                meseFinale2AnnoPrecedente = 1;

                ordinatoXAnni = ordinatoXAnni.Where(x => x.AnnoCorrente.ValoriTraMesi(meseInizialeAnnoCorrente, meseFinaleAnnoCorrente).Quantita > 0
                                                    || x.AnnoPrecedente.ValoriTraMesi(meseInizialeAnnoPrecedente, meseFinaleAnnoPrecedente).Quantita > 0
                                                    || x.AnnoPrecedente.ValoriTraMesi(meseIniziale2AnnoPrecedente, meseFinale2AnnoPrecedente).Quantita > 0).ToList();
            }

            // Only the article codes are returned, in the order the filtered list already had.
            // Nothing here reorders or de-duplicates them.
            ret = ordinatoXAnni.Select(x => x.CodiceInternoArticolo).ToList();

            // When the start date falls more than two years back, no branch matches. The
            // unfiltered list is then projected, so every article returned by the query is
            // included.
            return ret;
        }

        //Aggiunto il 15/05/2017 per conteggiare il venduto per cliente negli ultimi tre mesi anche per l' app b2b
        public static List<StatisticaVenduto> GetUltimoOrdinatoPerCliente_b2b(IAmbiente ambiente, TipoQtaXStatisticaOrdinato tipoQta, string codiceInternoCliente, string codiceIndirizzo, List<Agente> ListaAgentiCoinvolti, DateTime dataCalcolo, int NumeroMesiARitroso)
        {
            // Unlike GetUltimoOrdinatoPerCliente, this variant returns the full statistic records
            // sorted by quantity. It also uses the ambiente argument instead of
            // Ambiente.ambienteCorrente.
            List<StatisticaVenduto> ret = new List<StatisticaVenduto>();

            //Propertize del cliente
            ParametroRicercaStringa codiceCliente = (string.IsNullOrEmpty(codiceInternoCliente)) ? null : new ParametroRicercaStringa(codiceInternoCliente, TipoRicercaStringa.Uguale);
            // Empty codes again become null search parameters, and non-empty codes become exact
            // matches.
            ParametroRicercaStringa destinazione = (string.IsNullOrEmpty(codiceIndirizzo)) ? null : new ParametroRicercaStringa(codiceIndirizzo, TipoRicercaStringa.Uguale);

            // numRecordRichiedi (0) and colonnaOrderBy (11) are passed positionally into the
            // MeseIniziale and MeseFinale slots of GetStatisticaOrdinato01.
            int numRecordRichiedi = 0;
            int colonnaOrderBy = 11;

            // No point-of-sale filter is applied, and cost and margin are not requested. The query
            // is asked to treat the final month of earlier years as cumulative
            // (IsMeseFinaleAnniPrecedentiAlMontante true).
            ParametroRicercaStringa codicePuntoVendita = null;
            bool IsMeseFinaleAnniPrecedentiAlMontante = true;

            //Ordinato dell' anno in corso e negli anini precedenti
            List<StatisticaVenduto> ordinatoXAnni = GetStatisticaOrdinato01(ambiente, tipoQta, false, codiceCliente, destinazione, null, null, null, null, null,
                                                                null, null, null, null, null, null, null, null, null, numRecordRichiedi, colonnaOrderBy, ListaAgentiCoinvolti, codicePuntoVendita, false, IsMeseFinaleAnniPrecedentiAlMontante,
                                                                null, null, null, null, null, null, null, false);

            //Date necessarie per recuperare venduto per anni dell' ultimo ordinato
            int meseCorrente = dataCalcolo.Month;
            // Same window arithmetic as in GetUltimoOrdinatoPerCliente: start date = dataCalcolo
            // minus NumeroMesiARitroso months.
            int annoCorrente = dataCalcolo.Year;

            // For example, with dataCalcolo in May and 3 months back, mesePassato is 2 and
            // annoPassato equals annoCorrente.
            DateTime dataMinus3Mesi = dataCalcolo.AddMonths(-NumeroMesiARitroso);
            int mesePassato = dataMinus3Mesi.Month;
            int annoPassato = dataMinus3Mesi.Year;

            //Preparo date da inviare alle ricerche
            int meseInizialeAnnoCorrente = 0;
            int meseFinaleAnnoCorrente = 0;

            int meseInizialeAnnoPrecedente = 0;
            int meseFinaleAnnoPrecedente = 0;

            int meseIniziale2AnnoPrecedente = 0;
            int meseFinale2AnnoPrecedente = 0;

            // Each branch both filters and sorts. The sort key is the total quantity over the same
            // buckets used by the filter, in descending order.
            if (annoPassato == annoCorrente)
            {
                meseInizialeAnnoCorrente = mesePassato;
                meseFinaleAnnoCorrente = meseCorrente;

                // For a same-year window such as 2..5, rows are kept when that range has positive
                // quantity, and the largest quantity comes first.
                ordinatoXAnni = ordinatoXAnni.Where(x => x.AnnoCorrente.ValoriTraMesi(meseInizialeAnnoCorrente, meseFinaleAnnoCorrente).Quantita > 0).OrderByDescending<StatisticaVenduto, decimal>(y => y.AnnoCorrente.ValoriTraMesi(meseInizialeAnnoCorrente, meseFinaleAnnoCorrente).Quantita).ToList();
            }
            else if (annoPassato == annoCorrente - 1)
            {
                // The window crosses into the previous year. Here the previous year counts from
                // the start month up to December. For example, February with 3 months back uses
                // months 1 to 2 of this year and 11 to 12 of last year.
                meseInizialeAnnoCorrente = 1;
                meseFinaleAnnoCorrente = meseCorrente;

                meseInizialeAnnoPrecedente = mesePassato;
                meseFinaleAnnoPrecedente = 12;

                // The ranking key adds the two buckets. For example, 4 units in January to
                // February plus 6 units in November to December gives 10. A row with quantity only
                // in one bucket still sorts by that amount.
                ordinatoXAnni = ordinatoXAnni.Where(x => x.AnnoCorrente.ValoriTraMesi(meseInizialeAnnoCorrente, meseFinaleAnnoCorrente).Quantita > 0 || x.AnnoPrecedente.ValoriTraMesi(meseInizialeAnnoPrecedente, meseFinaleAnnoPrecedente).Quantita > 0).OrderByDescending<StatisticaVenduto, decimal>(y => y.AnnoCorrente.ValoriTraMesi(meseInizialeAnnoCorrente, meseFinaleAnnoCorrente).Quantita + y.AnnoPrecedente.ValoriTraMesi(meseInizialeAnnoPrecedente, meseFinaleAnnoPrecedente).Quantita).ToList();
            }
            else if (annoPassato == annoCorrente - 2)
            {
                // Reached when the window begins two calendar years before dataCalcolo. Both the
                // current year up to the calculation month and the whole previous year are
                // included.
                meseInizialeAnnoCorrente = 1;
                meseFinaleAnnoCorrente = meseCorrente;

                meseInizialeAnnoPrecedente = 1;
                meseFinaleAnnoPrecedente = 12;

                // For the oldest year, the range taken is January up to the start month.
                meseIniziale2AnnoPrecedente = 1;
                meseFinale2AnnoPrecedente = mesePassato;

                // Rows are kept when any of the three buckets is positive, and they are ranked by
                // the sum of all three windowed quantities.
                ordinatoXAnni = ordinatoXAnni.Where(x => x.AnnoCorrente.ValoriTraMesi(meseInizialeAnnoCorrente, meseFinaleAnnoCorrente).Quantita > 0 || x.AnnoPrecedente.ValoriTraMesi(meseInizialeAnnoPrecedente, meseFinaleAnnoPrecedente).Quantita > 0 || x.Anno2Precedente.ValoriTraMesi(meseIniziale2AnnoPrecedente, meseFinale2AnnoPrecedente).Quantita > 0).OrderByDescending<StatisticaVenduto, decimal>(y => y.AnnoCorrente.ValoriTraMesi(meseInizialeAnnoCorrente, meseFinaleAnnoCorrente).Quantita + y.AnnoPrecedente.ValoriTraMesi(meseInizialeAnnoPrecedente, meseFinaleAnnoPrecedente).Quantita + y.Anno2Precedente.ValoriTraMesi(meseIniziale2AnnoPrecedente, meseFinale2AnnoPrecedente).Quantita).ToList();
            }

            // If the start date is more than two years back, no branch runs and the list is
            // returned unfiltered and in query order.
            ret = ordinatoXAnni;

            return ret;
        }

        /// <summary>
        /// The method passes every argument to GetStatisticaOrdinato, adding 1 and the current
        /// calendar year as extra arguments. It then removes rows flagged IsRecordCompletamenteA0.
        /// All other statistics methods here build on this filtered list.
        /// </summary>
        public static List<StatisticaVenduto> GetStatisticaOrdinato01(IAmbiente Ambiente,
                                                              TipoQtaXStatisticaOrdinato tipoQtaXStatisticaOrdinato,
                                                              bool isDataRegistrazioneODataConsegna,
        //codiceInternoCliente="" and CodiceIndirizzoCliente="" (aggiunto il 28/01/2012 perche' ho scoperto che
        //    viene preso il primo magazzino valorizzato se il cliente che mi viene passato
        //    non e' preciso (quindi un cliente senza sede viene visto come un cliend con sede))
                                                              ParametroRicercaStringa codiceInternoCliente,
                                                              ParametroRicercaStringa CodiceIndirizzoCliente,
                                                              ParametroRicercaStringa codiceArticoloCliente,
                                                              ParametroRicercaStringa descrizioneArticoloCliente,
                                                              ParametroRicercaStringa codice,
                                                              ParametroRicercaStringa codiceArticoloFornitore,
                                                              ParametroRicercaStringa barcode,
                                                              ParametroRicercaStringa codiceInterno,
                                                              ParametroRicercaStringa descrizione,
                                                              ParametroRicercaStringa codiceStatoArticolo,
                                                              ParametroRicercaStringa codiceCategoriaGestione,
                                                              ParametroRicercaStringa codiceTipoTipologiaArticolo,
                                                              ParametroRicercaStringa codiceTipoArticolo,
                                                              ParametroRicercaStringa CodiceEsteso,
                                                              ParametroRicercaStringa codiceGruppo,
                                                              ParametroRicercaStringa codiceMarca,
                //Parametri per la ricerca intervallo mesi
                                                              int MeseIniziale,//solo come valori mese da 1 fino a 12
                                                              int MeseFinale,//solo come valori mese da 1 fino a 12
                //Aaggiunto il 27/01/2012 per forzare la ricerca ai soli clienti
                //coinvolti nei precedenti agenti (cwe' la query torna con alcuni agenti NULL...)
                                                              List<Agente> AgentiCoinvolti,
                #region Parametri da velocizzare gistione 0 vendut
                    //parametro aggiunto il 05/01/2017
                //ParametroRicercaStringa (verranno inserite le ricerche sui parametri per le tabelle collegate per lo shire calcolo)
                                                   ParametroRicercaStringa CodicePuntoVendita,
                                                   bool IsRecuperaCostoEMargine,
                                                   bool IsMeseFinaleAnniPrecedentiAlMontante,
                                                   //parametro aggiunto il 24/05/2017
                                                   List<string> ListaCodiciInterniArticolo,
                #endregion
                                                                      string codiceNazione,
                                                //Aggiunti il 19/05/2017
                                                                string codiceRegione,
                                                                string codiceProvincia,
                                                                string codiceZona,
                                                                string codiceCategoriaStatistica,
                                                                string codiceCategoriaAttivita,
                                                                bool isGetInfoXUmAlternativa
            )
        {

            // The year argument is taken from DateTime.Now, not from dataCalcolo or
            // GetDataCalcoloStatistica. So "current year" in the results always means the calendar
            // year at the moment of the call.
            List<StatisticaVenduto> ret = GetStatisticaOrdinato(Ambiente,
                                                              tipoQtaXStatisticaOrdinato,
                                                              isDataRegistrazioneODataConsegna,
        //codiceInternoCliente="" and CodiceIndirizzoCliente="" (aggiunto il 28/01/2012 perche' ho scoperto che
        //    viene preso il primo magazzino valorizzato se il cliente che mi viene passato
        //    non e' preciso (quindi un cliente senza sede viene visto come un cliend con sede))
                                                              codiceInternoCliente,
                                                              CodiceIndirizzoCliente,
                                                              codiceArticoloCliente,
                                                              descrizioneArticoloCliente,
                                                              codice,
                                                              codiceArticoloFornitore,
                                                              barcode,
                                                              codiceInterno,
                                                              descrizione,
                                                              codiceStatoArticolo,
                                                              codiceCategoriaGestione,
                                                              codiceTipoTipologiaArticolo,
                                                              codiceTipoArticolo,
                                                              CodiceEsteso,
                                                              codiceGruppo,
                                                              codiceMarca,
                //Parametri per la ricerca intervallo mesi
                                                              MeseIniziale,//solo come valori mese da 1 fino a 12
                                                              MeseFinale,//solo come valori mese da 1 fino a 12
                //Aaggiunto il 27/01/2012 per forzare la ricerca ai soli clienti
                //coinvolti nei precedenti agenti (cwe' la query torna con alcuni agenti NULL...)
                                                              AgentiCoinvolti,
                #region Parametro da velocizzare gestione 0 vendut
                    //parametro aggiunto il 05/01/2017
                //ParametroRicercaStringa (verranno inserite le ricerche sui parametri per le tabelle collegate per lo shire calcolo)
                                                                CodicePuntoVendita,
                                                                IsRecuperaCostoEMargine,
                                                                IsMeseFinaleAnniPrecedentiAlMontante,
                                                                //parametro aggiunto il 24/05/2017
                                                                ListaCodiciInterniArticolo,
                #endregion
                                                                      codiceNazione,
                                                                codiceRegione,
                                                                codiceProvincia,
                                                                codiceZona,
                                                                codiceCategoriaStatistica,
                                                                codiceCategoriaAttivita,
                                                                1,
                                                                DateTime.Now.Year,
                                                                isGetInfoXUmAlternativa
                ).Where(x => !x.IsRecordCompletamenteA0).ToList();

            // The Where and ToList calls produce a new list, so callers can filter or reorder it
            // without affecting the query result.
            return ret;
        }


    }
}

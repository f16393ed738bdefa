/*
 * Narrows a list of per-agent sales statistics to the agents with a non-zero value for a chosen
 * year and period, then applies an optional text search and an optional filter on the sign of the
 * year-on-year percentage. It sorts the result by a numeric code and returns it, writing the
 * period total of the surviving agents into the ref parameter. The year is chosen by
 * AnnoDiRiferimento: 2 selects Anno2Precedente, 1 selects AnnoPrecedente and any other value
 * selects AnnoCorrente. The period is a single month when IdMese is positive, otherwise the span
 * from MeseIniziale to MeseFinale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Cerved;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// Filters run first and sorting second, and the total is computed last so that it sums
        /// only the agents that are returned. Neither the input list nor the agents in it are
        /// changed, but the filtered lists share the same agent objects.
        /// </summary>
        public static List<StatisticaVenduto> GetStatisticaVendita03DettaglioAgenti_OrdinamentoEFiltro(List<StatisticaVenduto> ListaDettagliataXAgente, Int32 IdMese, Int32 AnnoDiRiferimento, string filtro, bool IsORorAND, Int32 TipoOrdinamento, Int32 MeseIniziale, Int32 MeseFinale, ref decimal Totale, bool? IsPercentualiPositiveONegative)
        {
            List<StatisticaVenduto> retval = new List<StatisticaVenduto>();
            // A positive IdMese is 1-based, so Fatturato is read at index IdMese - 1. For example,
            // IdMese 3 reads Fatturato[2], and the index must exist in Fatturato.
            if (IdMese > 0)
            {
                // A month outside MeseIniziale to MeseFinale leaves retval empty, and the total
                // further down becomes 0 for the same case.
                if (IdMese >= MeseIniziale && IdMese <= MeseFinale)
                {
                    if (AnnoDiRiferimento == 2)
                    {
                        // Agents whose value for that month is exactly zero are dropped. Agents
                        // with negative values are kept.
                        retval = ListaDettagliataXAgente.Where(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0M).ToList();
                    }
                    else if (AnnoDiRiferimento == 1)
                    {
                        retval = ListaDettagliataXAgente.Where(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0M).ToList();
                    }
                    else
                    {
                        retval = ListaDettagliataXAgente.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0M).ToList();
                    }
                }                
            }
            else
            {
                // With no single month, each agent is judged on ValoriTraMesi over the whole month
                // range of the chosen year.
                if (AnnoDiRiferimento == 2)
                {
                    retval = ListaDettagliataXAgente.Where(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0M).ToList();
                }
                else if (AnnoDiRiferimento == 1)
                {
                    retval = ListaDettagliataXAgente.Where(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0M).ToList();
                }
                else
                {
                    retval = ListaDettagliataXAgente.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0M).ToList();
                }
            }

            string[] StringheDaCercare = null;
            if (!string.IsNullOrEmpty(filtro))
            {
                List<StatisticaVenduto> NuovaLista = new List<StatisticaVenduto>();
                //i caratteri validi nella stringa di ricerca
                Regex rex = new Regex(@"[^*#\w]");
                // The search is trimmed and upper-cased once. The same string is then split on
                // commas, and the pieces are not trimmed again.
                filtro = filtro.Trim().ToUpper();
                // For example, "ROSSI,MI" gives the two terms "ROSSI" and "MI".
                if (filtro.Contains(","))
                {
                   
                    StringheDaCercare = filtro.Split(',');
                }
                else
                {
                    StringheDaCercare = new string[1];
                    StringheDaCercare[0] = filtro;
                }

                // In AND mode each term filters the result left by the previous term, so an agent
                // survives only if every term matches its code or its description.
                if (IsORorAND == false) //AND
                {
                    foreach (String StringaSingolaDaCercare in StringheDaCercare)
                    {
                        // A new list is built for each term. Replacing retval after every pass is
                        // what chains the terms together.
                        NuovaLista = new List<StatisticaVenduto>();
                        foreach (StatisticaVenduto sv in retval)
                        {
                            if (Utility.IsStringRegEx(sv.CodiceAgente, StringaSingolaDaCercare,rex) || Utility.IsStringRegEx(sv.DescrizioneAgente, StringaSingolaDaCercare,rex))
                            {
                                NuovaLista.Add(sv);
                            }
                        }                      
                        retval = NuovaLista;
                    }
                }
                else //OR
                {
                    // In OR mode an agent is kept if any term matches its code or its description.
                    retval = retval
                        .Where(sv => StringheDaCercare
                                 .Any(stringaSingolaDaCercare => Utility.IsStringRegEx(sv.CodiceAgente, stringaSingolaDaCercare, rex) ||
                                                                 Utility.IsStringRegEx(sv.DescrizioneAgente,stringaSingolaDaCercare, rex)))
                           .ToList();
                }
            }

            // The sign filter applies only to the current year, because the percentage compares
            // the current year with the previous one. Agents with a percentage of exactly zero are
            // always removed. True keeps the positive ones and false keeps the negative ones. For
            // example, percentages 5, 0 and -3 with true leave only the agent at 5.
            if (IsPercentualiPositiveONegative.HasValue && AnnoDiRiferimento == 0)
                if (IdMese > 0)
                    retval = retval.Where(x => x.PercentualeMeseAC_AP(IdMese - 1) != 0M && x.PercentualeMeseAC_AP(IdMese - 1) > 0M == IsPercentualiPositiveONegative.Value).ToList();
                else
                    retval = retval.Where(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) != 0M && x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) > 0M == IsPercentualiPositiveONegative.Value).ToList();

            // Positive codes sort ascending and the matching negative codes sort descending. Any
            // other code leaves the filtered order as it is.
            switch (TipoOrdinamento)
            {
                // Code 1 orders by agent code.
                case 1:
                    retval = retval.OrderBy(x => x.CodiceAgente).ThenBy(x => x.CodiceAgente).ToList();
                    break;
                // Code 2 orders by agent description.
                case 2:
                    retval = retval.OrderBy(x => x.DescrizioneAgente).ThenBy(x => x.DescrizioneAgente).ToList();
                    break;
                // Code 3 orders by the value of the chosen year and period. Only year values 0, 1
                // and 2 are handled here, so any other year value leaves the list unsorted.
                case 3:
                    if (IdMese > 0 && AnnoDiRiferimento == 2)
                    {
                        retval = retval.OrderBy(x => x.Anno2Precedente.Fatturato[IdMese-1].Valore).ToList();
                    }
                    else if (IdMese > 0 && AnnoDiRiferimento == 1)
                    {
                        retval = retval.OrderBy(x => x.AnnoPrecedente.Fatturato[IdMese-1].Valore).ToList();
                    }
                    else if (IdMese > 0 && AnnoDiRiferimento == 0)
                    {
                        retval = retval.OrderBy(x => x.AnnoCorrente.Fatturato[IdMese-1].Valore).ToList();
                    }
                    else if (IdMese <= 0 && AnnoDiRiferimento == 2)
                    {
                        retval = retval.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale,MeseFinale).Valore).ToList();
                    }
                    else if (IdMese <= 0 && AnnoDiRiferimento == 1)
                    {
                        retval = retval.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale,MeseFinale).Valore).ToList();
                    }
                    else if (IdMese <= 0 && AnnoDiRiferimento == 0)
                    {
                        retval = retval.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale,MeseFinale).Valore).ToList();
                    }
                    break;
                // Code 4 orders by percentage and breaks ties by the current-year value, and it
                // works only for year 0. The range branch requires IdMese to be exactly 0, so a
                // negative IdMese skips sorting.
                case 4:
                    if (IdMese > 0 && AnnoDiRiferimento == 0)
                        retval = retval.OrderBy(x => x.PercentualeMeseAC_AP(IdMese - 1)).ThenBy(x => x.AnnoCorrente.Fatturato[IdMese-1].Valore).ToList();
                    else if (IdMese == 0 && AnnoDiRiferimento == 0)
                        retval = retval.OrderBy(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    break;
                // Code -1 is the descending form of code 1.
                case -1:
                    retval = retval.OrderByDescending(x => x.CodiceAgente).ThenBy(x => x.CodiceAgente).ToList();
                    break;
                // Code -2 is the descending form of code 2.
                case -2:
                    retval = retval.OrderByDescending(x => x.DescrizioneAgente).ThenBy(x => x.DescrizioneAgente).ToList();
                    break;
                // Code -3 is the descending form of code 3, with the same year-value limits.
                case -3:
                    if (IdMese > 0 && AnnoDiRiferimento == 2)
                    {
                        retval = retval.OrderByDescending(x => x.Anno2Precedente.Fatturato[IdMese-1].Valore).ToList();
                    }
                    else if (IdMese > 0 && AnnoDiRiferimento == 1)
                    {
                        retval = retval.OrderByDescending(x => x.AnnoPrecedente.Fatturato[IdMese-1].Valore).ToList();
                    }
                    else if (IdMese > 0 && AnnoDiRiferimento == 0)
                    {
                        retval = retval.OrderByDescending(x => x.AnnoCorrente.Fatturato[IdMese-1].Valore).ToList();
                    }
                    else if (IdMese <= 0 && AnnoDiRiferimento == 2)
                    {
                        retval = retval.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale,MeseFinale).Valore).ToList();
                    }
                    else if (IdMese <= 0 && AnnoDiRiferimento == 1)
                    {
                        retval = retval.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale,MeseFinale).Valore).ToList();
                    }
                    else if (IdMese <= 0 && AnnoDiRiferimento == 0)
                    {
                        retval = retval.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale,MeseFinale).Valore).ToList();
                    }
                    break;
                // Code -4 is the descending form of code 4, and ties on percentage are also broken
                // by descending value.
                case -4:
                    if (IdMese > 0 && AnnoDiRiferimento == 0)
                        retval = retval.OrderByDescending(x => x.PercentualeMeseAC_AP(IdMese - 1)).ThenByDescending(x => x.AnnoCorrente.Fatturato[IdMese-1].Valore).ToList();
                    else if (IdMese == 0 && AnnoDiRiferimento == 0)
                        retval = retval.OrderByDescending(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();

                    break;
            }
            // The total is summed over the filtered list, so it reflects the search and sign
            // filters. It uses the same year choice as the first filter, where any year value
            // other than 1 or 2 means the current year.
            if (IdMese > 0)
            {
                if (IdMese >= MeseIniziale && IdMese <= MeseFinale)
                {
                    if (AnnoDiRiferimento == 2)
                        Totale = retval.Sum(x => x.Anno2Precedente.Fatturato[IdMese-1].Valore);
                    else if (AnnoDiRiferimento == 1)
                        Totale = retval.Sum(x => x.AnnoPrecedente.Fatturato[IdMese-1].Valore);
                    else
                        Totale = retval.Sum(x => x.AnnoCorrente.Fatturato[IdMese-1].Valore);
                }
                else
                    Totale = 0;
            }
            else
            {
                if (AnnoDiRiferimento == 2)
                    Totale = retval.Sum(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale,MeseFinale).Valore);
                else if (AnnoDiRiferimento == 1)
                    Totale = retval.Sum(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                else
                    Totale = retval.Sum(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale,MeseFinale).Valore);
            }



            // The list can be empty, and in that case the total is 0.
            return retval;
        }


    }
}

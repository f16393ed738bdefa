/*
 * Takes a per-client list of sales statistics and returns the rows to show, sorted, and writes
 * their sales and margin totals to the two ref parameters. The rows go through several stages in
 * turn. First, a row is kept only if it has non-zero sales in the chosen period for the reference
 * year (0 current, 1 previous, 2 two years back). Then come an optional comma-separated text
 * search in AND or OR mode, an optional growth-sign filter and an optional "no current-year sales"
 * filter. The result is ordered by the TipoOrdinamento code and summed for the same year and
 * period. A positive IdMese selects one month through Fatturato[IdMese - 1]; otherwise the
 * month-based stages use ValoriTraMesi over MeseIniziale..MeseFinale.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Login.BraneLio.Entity;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// The input list is only read, through Where, and each stage builds a new list, but the
        /// returned rows are the same objects as the input rows. Totale and TotaleMargine are
        /// overwritten on every path, so their incoming values never matter. IdMese is 1-based:
        /// IdMese 3 reads Fatturato[2]. AnnoDiRiferimento values other than 1 and 2 act as the
        /// current year in the existence filter and the totals, but they match no branch in the
        /// sorting cases 3 to 6 and -3 to -6.
        /// </summary>
        public static List<StatisticaVenduto> GetStatisticaVendita02DettaglioClienti_OrdinamentoEFiltro(
            List<StatisticaVenduto> ListaDettagliataXCliente,
            int IdMese, int AnnoDiRiferimento, string filtro, bool IsORorAND, int TipoOrdinamento, 
            int MeseIniziale, int MeseFinale, ref decimal Totale, bool? IsPercentualiPositiveONegative,
            ref decimal TotaleMargine, bool IsSenzaVendutoAC, bool isEvitaFiltroRecordA0, bool IsSoloConVendutoAnnoCorrente)
        {
            // Receives the parsed number from int.TryParse in the client-code check before
            // sorting; the value itself is never read.
            int dummy;
            // Every stage below replaces this reference with a new list, so the order of the
            // stages decides which rows reach the sort and the totals.
            List<StatisticaVenduto> listaRit = new List<StatisticaVenduto>();
            // Global switch for three-year statistics. The existence filter and the
            // AnnoDiRiferimento 0 branch of the no-current-sales filter count two-years-back
            // figures only when it is true; the AnnoDiRiferimento 2 branch of the no-current-sales
            // filter reads Anno2Precedente without testing it.
            bool IsAbilitataStatisticheVendutoXTreAnni = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataStatisticheVendutoXTreAnni;
            //E' il primo livello di filtro: se isEvitaFiltroRecordA0 è True i record nulli vengono eliminati anche se non ci sono filtri
            if (isEvitaFiltroRecordA0)
            {
                if (IdMese > 0)
                    listaRit = ListaDettagliataXCliente.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0 || x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0)).ToList();
                else
                    listaRit = ListaDettagliataXCliente.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0)).ToList();
            }

            //E' il secondo livello di filtro, ma se il mese specificato è 0 (tutto l'anno) 
            //allora la lista resta invariata perché non ci sarebbero mesi a 0 in una ricerca ALL YEAR (lo escludo a priori dalla query)
            if (IdMese > 0)
            {
                // A month outside the requested range gives an empty result: with MeseIniziale 1,
                // MeseFinale 4 and IdMese 5 the list becomes empty, and later Totale and
                // TotaleMargine are set to 0.
                if (IdMese >= MeseIniziale && IdMese <= MeseFinale)
                {
                    // For the year two back, a row passes on its own figure only if three-year
                    // statistics are enabled. When IsSoloConVendutoAnnoCorrente is true, the other
                    // two years are ignored. So with that flag true and the switch off, no row
                    // passes.
                    if (AnnoDiRiferimento == 2) //Anno di riferimento è il penultimo anno
                        listaRit = ListaDettagliataXCliente.Where(x => (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0) || (!IsSoloConVendutoAnnoCorrente && (x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0 || x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0))).ToList();
                    else if (AnnoDiRiferimento == 1) //Anno di riferimento è anno precedente
                        listaRit = ListaDettagliataXCliente.Where(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0 || (!IsSoloConVendutoAnnoCorrente && (x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0)))).ToList();
                    else //Anno di riferimento è anno corrente
                        listaRit=ListaDettagliataXCliente.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0 || (!IsSoloConVendutoAnnoCorrente && (x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0)))).ToList();
                }
                else 
                {
                    // All later stages run on this empty list, so the method returns an empty list
                    // and the totals block sets both totals to zero.
                    listaRit = new List<StatisticaVenduto>();
                }
            }
            else
            {
                // Same three rules as the single-month branch, but each year's figure is
                // ValoriTraMesi(MeseIniziale, MeseFinale).Valore. This branch is taken for IdMese
                // 0 or any negative value.
                if (AnnoDiRiferimento == 2) //Anno di riferimento è il penultimo anno
                    listaRit = ListaDettagliataXCliente.Where(x => (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0) || (!IsSoloConVendutoAnnoCorrente && (x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0))).ToList();
                else if (AnnoDiRiferimento == 1) //Anno di riferimento è anno precedente
                    listaRit = ListaDettagliataXCliente.Where(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (!IsSoloConVendutoAnnoCorrente && (x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0)))).ToList();
                else //Anno di riferimento è anno corrente
                    listaRit=ListaDettagliataXCliente.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (!IsSoloConVendutoAnnoCorrente && (x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0)))).ToList();
            }

            //E' il terzo livello di filtro
            List<StatisticaVenduto> ListaFiltrata = new List<StatisticaVenduto>();
            // Stays null when no text filter is given; it is read only inside the filter block, so
            // the null never reaches a loop.
            string[] StringheDaCercare =null;

            // Null, empty or a filter of only spaces decides the path here: only null or "" skip
            // the search, while "   " enters it and becomes a single empty term after Trim.
            if (!string.IsNullOrEmpty(filtro))
            {
                ListaFiltrata = new List<StatisticaVenduto>();
                // The pattern matches any one character that is not '*', '#' or a word character;
                // the same instance is passed to every IsStringRegEx call below.
                Regex rex = new Regex("[^*#\\w]");
                
                // Only the outer whitespace is removed and the text is uppercased before
                // splitting, so spaces next to commas stay inside the terms.
                filtro = filtro.Trim().ToUpper();
                if (filtro.Contains(","))
                {
                    // Pieces are not trimmed and empty pieces are kept: "ROSSI, MI" gives "ROSSI"
                    // and " MI", and "A,,B" gives "A", "" and "B".
                    StringheDaCercare = filtro.Split(',');
                }
                else
                {
                    // A filter without commas is a single term, so the AND and OR paths below
                    // handle both cases the same way.
                    StringheDaCercare = new string[1];
                    StringheDaCercare[0] = filtro;
                }

                //In questo momento listaRit contiene già gli elementi filtrati per anno (se specificato) e mese (se specificato)
                //Ora bisogna cercare la stringa nella lista
                if (!IsORorAND) // E' un filtro AND nel quale ogni stringa ricercata deve essere contenuta in almeno uno dei campi
                {
                    // In AND mode each term narrows the list left by the previous term. With
                    // "ROMA,RM", rows are kept that match ROMA in any of the ten fields, and of
                    // those only rows that also match RM in any field remain.
                    foreach (string s in StringheDaCercare)
                    {
                        // Recreated for each term, so rows kept for an earlier term are not
                        // carried over unless they match again.
                        ListaFiltrata = new List<StatisticaVenduto>();
                        foreach (StatisticaVenduto SVTemp in listaRit)
                        {
                            // The ten fields are joined with ||, so a match in any one field keeps
                            // the row for this term, and the remaining fields are not checked.
                            if (
                                Utility.IsStringRegEx(SVTemp.CodiceCliente, s, rex) ||
                                Utility.IsStringRegEx(SVTemp.DescrizioneCliente, s, rex) ||
                                Utility.IsStringRegEx(SVTemp.CAP, s, rex) ||
                                Utility.IsStringRegEx(SVTemp.Provincia, s, rex) ||
                                Utility.IsStringRegEx(SVTemp.IndirizzoEsteso, s, rex) ||
                                Utility.IsStringRegEx(SVTemp.Citta, s, rex) ||
                                Utility.IsStringRegEx(SVTemp.Comune, s, rex) ||
                                Utility.IsStringRegEx(SVTemp.Regione, s, rex) ||
                                Utility.IsStringRegEx(SVTemp.Nazione, s, rex) ||
                                Utility.IsStringRegEx(SVTemp.DescrizioneIndirizzo, s, rex) 
                                )
                            {
                                // A row is added at most once per term, because the field checks
                                // stop at the first match.
                                ListaFiltrata.Add(SVTemp);
                            }

                        }
                        // The next term searches only this narrowed list; if a term matches
                        // nothing, the list becomes empty and stays empty for the remaining terms.
                        listaRit = ListaFiltrata;
                    }
                }
                else //E' un filtro OR nel quale basta che uno dei campi contenga una qualsiasi delle stringhe ricercate
                {
                    // In OR mode a row is kept if any term matches any of the ten fields, in a
                    // single pass over the list. Any stops at the first term that matches, so
                    // "ROMA,RM" keeps a row that contains only RM.
                    listaRit = listaRit.Where(sv => StringheDaCercare.Any(
                        stringaSingolaDaCercare => Utility.IsStringRegEx(sv.CodiceCliente,stringaSingolaDaCercare,rex)||
                                                   Utility.IsStringRegEx(sv.DescrizioneCliente,stringaSingolaDaCercare, rex)||
                                                   Utility.IsStringRegEx(sv.CAP,stringaSingolaDaCercare, rex)||
                                                   Utility.IsStringRegEx(sv.Provincia,stringaSingolaDaCercare, rex)||
                                                   Utility.IsStringRegEx(sv.IndirizzoEsteso,stringaSingolaDaCercare, rex)||
                                                   Utility.IsStringRegEx(sv.Citta,stringaSingolaDaCercare, rex)||
                                                   Utility.IsStringRegEx(sv.Comune,stringaSingolaDaCercare, rex)||
                                                   Utility.IsStringRegEx(sv.Regione,stringaSingolaDaCercare, rex)||
                                                   Utility.IsStringRegEx(sv.Nazione,stringaSingolaDaCercare, rex) ||
                                                   
                                                   Utility.IsStringRegEx(sv.DescrizioneIndirizzo, stringaSingolaDaCercare, rex) )
                       ).ToList();
                }

            }

            //Filtro positivo o negativo
            if (IsPercentualiPositiveONegative.HasValue && AnnoDiRiferimento == 0)
            {
                // Applied only when AnnoDiRiferimento is 0 and the nullable flag has a value. Rows
                // with a zero percentage are always dropped; true keeps rows with a positive
                // percentage and false keeps rows with a negative one. A percentage of 12.5 passes
                // for true, -3 passes for false, and 0 passes for neither. The single-month
                // percentage is given the 0-based month index.
                if (IdMese > 0)
                    listaRit = listaRit.Where(x => x.PercentualeMeseAC_AP(IdMese - 1) != 0 && ((x.PercentualeMeseAC_AP(IdMese - 1) > 0) == IsPercentualiPositiveONegative.Value)).ToList();
                else
                    listaRit = listaRit.Where(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) != 0 && ((x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) > 0) == IsPercentualiPositiveONegative.Value)).ToList();
            }

            //Filtro senza fatturato su anno corrente ma con fatturato su anno precedente
            if (IsSenzaVendutoAC)
            {
                // With the current year as reference, a row needs zero current-year sales and
                // non-zero sales in the previous year. Two-years-back sales also qualify when
                // three-year statistics are enabled.
                if (AnnoDiRiferimento == 0) //Anno di riferimento è anno corrente
                {
                    if (IdMese > 0)
                        listaRit = listaRit.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore == 0 && (x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0))).ToList();
                    else
                        listaRit = listaRit.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0 && (x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0))).ToList();
                }
                else if (AnnoDiRiferimento == 1) //Anno di riferimento è anno precedente
                {
                    // With the previous year as reference, only the previous year counts as past
                    // sales; two-years-back figures are not looked at here.
                    if (IdMese > 0)
                        listaRit = listaRit.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore == 0 && x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0).ToList();
                    else
                        listaRit = listaRit.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0 && x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0).ToList();
                }
                else if (AnnoDiRiferimento == 2) //Anno di riferimento è il penultimo anno
                {
                    // With the year two back as reference, a row needs zero current-year sales and
                    // non-zero sales two years back, whatever the previous year shows.
                    // AnnoDiRiferimento values other than 0, 1 and 2 apply no filter here.
                    if (IdMese > 0)
                        listaRit = listaRit.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore == 0 && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0).ToList();
                    else
                        listaRit = listaRit.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0 && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0).ToList();
                }
            }

            //Ordino la lista
            bool IsTuttiIntCodCliente=false;
            // The flag turns true at the first row whose CodiceCliente fails int.TryParse, and the
            // break stops the scan there; an empty list leaves it false.
            foreach (StatisticaVenduto svDummy in listaRit.Where(x=>!int.TryParse(x.CodiceCliente,out dummy)))
            {
                IsTuttiIntCodCliente=true;
                break;
            }

            // Positive codes sort ascending and negative codes descending. Any unlisted code, 0
            // for example, skips sorting, so the rows keep the order they had after filtering.
            // OrderBy in LINQ is stable, so rows with equal keys keep their relative order.
            switch (TipoOrdinamento)
            {
                //1-Codice cliente crescente -2-Descrizione crescente -3-Fatturato crescente -4Percentuale crescente -5Margine crescente -6ValoreMargine crescente
                //-1-Codice cliente decrescente -2-Descrizione decrescente -3-Fatturato decrescente -4Percentuale decrescente -5Margine decrescente -6ValoreMargine decrescente
                //7 codice agente e codice cliente 
                //-7 codice agente e codice cliente in ordine decrescente
                case 1:
                    // In both branches CodiceCliente is compared as a string with the default
                    // comparer, so "10" sorts before "9"; rows with the same client code are
                    // ordered by address code.
                    if (IsTuttiIntCodCliente)
                        listaRit = listaRit.OrderBy(x => x.CodiceCliente).ThenBy(x => x.CodiceIndirizzoCliente).ToList();
                    else
                        listaRit = listaRit.OrderBy(x => x.CodiceCliente).ThenBy(x => x.CodiceIndirizzoCliente).ToList();
                    break;

                case 2:
                    // Sorts by client name, then by address code, so the addresses of the same
                    // client stay together.
                    listaRit = listaRit.OrderBy(x => x.DescrizioneCliente).ThenBy(x => x.CodiceIndirizzoCliente).ToList();
                    break;

                // Sorts by the sales figure of the reference year. IdMese above 0 uses the single
                // month, and IdMese at or below 0 uses the month range. AnnoDiRiferimento outside
                // 0 to 2 matches no branch and leaves the order unchanged.
                case 3:
                    //Lo deve ordinare in ordine crescente in base al tipo di statistica
                    if (IdMese > 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderBy(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese > 0  && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderBy(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderBy(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese<=0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    break;

                // Covers only AnnoDiRiferimento 0 and 1, and for the range only IdMese exactly 0.
                // Other combinations leave the filtered order. Equal percentages are ordered by
                // that year's sales, so a row at 10% with 500 sorts before one at 10% with 800.
                case 4:
                    //Lo deve ordinare in ordine crescente in base al tipo di statistica
                    if (IdMese > 0 && AnnoDiRiferimento == 0) //Caso Percentuale Anno Corrente su Anno Precedente di un mese
                        listaRit = listaRit.OrderBy(x => x.PercentualeMeseAC_AP(IdMese - 1)).ThenBy(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese == 0 && AnnoDiRiferimento == 0) //Caso Percentuale Anno Corrente su Anno Precedente di tutto l'anno
                        listaRit = listaRit.OrderBy(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 1) //Caso Percentuale Anno Precedente su Anno Penultimo di un mese
                        listaRit = listaRit.OrderBy(x => x.PercentualeMeseAP_APP(IdMese - 1)).ThenBy(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese == 0 && AnnoDiRiferimento == 1) //Caso Percentuale Anno Precedente su Anno Penultimo di tutto l'anno
                        listaRit = listaRit.OrderBy(x => x.PercentualeTraMesiAP_APP(MeseIniziale, MeseFinale)).ThenBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    break;

                // Same year and period choice as case 3, but the key is the Margine field of the
                // selected figures.
                case 5:
                    //Lo deve ordinare in ordine crescente in base al tipo di statistica
                    if (IdMese > 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderBy(x => x.Anno2Precedente.Fatturato[IdMese - 1].Margine).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderBy(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Margine).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderBy(x => x.AnnoCorrente.Fatturato[IdMese - 1].Margine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    break;

                // Same year and period choice as case 3, but the key is ValoreMargine, the field
                // that the totals below also add up into TotaleMargine.
                case 6:
                    //Lo deve ordinare in ordine crescente in base al tipo di statistica
                    if (IdMese > 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderBy(x => x.Anno2Precedente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderBy(x => x.AnnoPrecedente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderBy(x => x.AnnoCorrente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    break;

                case 7:
                    // Groups rows by agent code, then by client code as a string within each
                    // agent.
                    listaRit = listaRit.OrderBy(x => x.CodiceAgente).ThenBy(x => x.CodiceCliente).ToList();
                    break;

                //DISCESE
                case -1:
                    if (IsTuttiIntCodCliente)
                        listaRit = listaRit.OrderByDescending(x => x.CodiceCliente).ThenByDescending(x => x.CodiceIndirizzoCliente).ToList();
                    else
                        listaRit = listaRit.OrderByDescending(x => x.CodiceCliente).ThenByDescending(x => x.CodiceIndirizzoCliente).ToList();
                    break;

                case -2:
                    // Descending version of case 2, so the address codes within a client name are
                    // also reversed.
                    listaRit = listaRit.OrderByDescending(x => x.DescrizioneCliente).ThenByDescending(x => x.CodiceIndirizzoCliente).ToList();
                    break;

                // Mirror of case 3, keeping the same year and month selection and the same
                // branches that leave the order unchanged.
                case -3:
                    //Lo deve ordinare in ordine decrescente in base al tipo di statistica
                    if (IdMese > 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderByDescending(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    break;

                // Mirror of case 4. In the AnnoDiRiferimento 0 branches the tie-breaker sales
                // value is also descending. In the AnnoDiRiferimento 1 branches it uses ThenBy, so
                // equal percentages are ordered by ascending previous-year sales.
                case -4:
                    //Lo deve ordinare in ordine decrescente in base al tipo di statistica
                    if (IdMese > 0 && AnnoDiRiferimento == 0) //Caso Percentuale Anno Corrente su Anno Precedente di un mese
                        listaRit = listaRit.OrderByDescending(x => x.PercentualeMeseAC_AP(IdMese - 1)).ThenByDescending(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese == 0 && AnnoDiRiferimento == 0) //Caso Percentuale Anno Corrente su Anno Precedente di tutto l'anno
                        listaRit = listaRit.OrderByDescending(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 1) //Caso Percentuale Anno Precedente su Anno Penultimo di un mese
                        listaRit = listaRit.OrderByDescending(x => x.PercentualeMeseAP_APP(IdMese - 1)).ThenBy(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
                    else if (IdMese == 0 && AnnoDiRiferimento == 1) //Caso Percentuale Anno Precedente su Anno Penultimo di tutto l'anno
                        listaRit = listaRit.OrderByDescending(x => x.PercentualeTraMesiAP_APP(MeseIniziale, MeseFinale)).ThenBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    break;

                // Mirror of case 5, sorting by Margine from highest to lowest.
                case -5:
                    //Lo deve ordinare in ordine decrescente in base al tipo di statistica
                    if (IdMese > 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderByDescending(x => x.Anno2Precedente.Fatturato[IdMese - 1].Margine).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Margine).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoCorrente.Fatturato[IdMese - 1].Margine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    break;

                // Mirror of case 6, sorting by ValoreMargine from highest to lowest.
                case -6:
                    //Lo deve ordinare in ordine decrescente in base al tipo di statistica
                    if (IdMese > 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderByDescending(x => x.Anno2Precedente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoPrecedente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    else if (IdMese > 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoCorrente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 2)
                        listaRit = listaRit.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 1)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    else if (IdMese <= 0 && AnnoDiRiferimento == 0)
                        listaRit = listaRit.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    break;

                case -7:
                    // Agent codes from highest to lowest, and client codes also from highest to
                    // lowest within each agent.
                    listaRit = listaRit.OrderByDescending(x => x.CodiceAgente).ThenByDescending(x => x.CodiceCliente).ToList();
                    break;

                // Unknown codes fall through without sorting, so the list is returned in its
                // post-filter order.
                default:
                    break;
            }

            //Calcolo total su singolo anno per Decisione 14/11/2014
            if (IdMese > 0)
            {
                // Totals are computed after all filters, so they add up only the rows returned;
                // the same month-range check as the existence filter makes an out-of-range month
                // total zero.
                if (IdMese >= MeseIniziale && IdMese <= MeseFinale)
                {
                    if (AnnoDiRiferimento == 2) //Anno di riferimento è il penultimo anno
                    {
                        // With IdMese 3 and two rows whose Anno2Precedente.Fatturato[2].Valore are
                        // 100 and 250, Totale becomes 350.
                        Totale = listaRit.Sum(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore);
                        TotaleMargine = listaRit.Sum(x => x.Anno2Precedente.Fatturato[IdMese - 1].ValoreMargine);
                    }
                    else if (AnnoDiRiferimento == 1) //Anno di riferimento è anno precedente
                    {
                        // Sums the previous year's month; an empty list gives 0 for both totals,
                        // since Sum over no elements returns zero.
                        Totale = listaRit.Sum(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore);
                        TotaleMargine = listaRit.Sum(x => x.AnnoPrecedente.Fatturato[IdMese - 1].ValoreMargine);
                    }
                    else //Anno di riferimento è anno corrente
                    {
                        // Every AnnoDiRiferimento value other than 1 and 2 lands here and sums
                        // current-year figures.
                        Totale = listaRit.Sum(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore);
                        TotaleMargine = listaRit.Sum(x => x.AnnoCorrente.Fatturato[IdMese - 1].ValoreMargine);
                    }
                }
                else
                {
                    // Set explicitly because the list is already empty for an out-of-range month;
                    // this keeps both ref outputs assigned on every path.
                    Totale = 0;
                    TotaleMargine = 0;
                }
            }
            else
            {
                // Whole-period totals call ValoriTraMesi once for the value sum and again for the
                // margin sum, so each row is evaluated twice over the same range.
                if (AnnoDiRiferimento == 2) //Anno di riferimento è il penultimo anno
                {
                    Totale = listaRit.Sum(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                    TotaleMargine = listaRit.Sum(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine);
                }
                else if (AnnoDiRiferimento == 1) //Anno di riferimento è anno precedente
                {
                    Totale = listaRit.Sum(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                    TotaleMargine = listaRit.Sum(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine);
                }
                else //Anno di riferimento è anno corrente
                {
                    // Every AnnoDiRiferimento value other than 1 and 2 sums current-year figures
                    // over MeseIniziale..MeseFinale.
                    Totale = listaRit.Sum(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                    TotaleMargine = listaRit.Sum(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine);
                }
            }

            // The returned list matches what the totals were computed from, in the order chosen by
            // TipoOrdinamento.
            return listaRit;
        } //GetStatisticaVendita02DettaglioClienti_OrdinamentoEFiltro

    } //GestioneAmministrazioneEStatistiche
} //NameSpace

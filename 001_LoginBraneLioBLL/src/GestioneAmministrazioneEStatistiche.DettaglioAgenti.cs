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
        /// Effettua ordinamento e filtro sulla lista di StatisticaVenduto[punto 03] per ogni singolo agente
        /// </summary>
        /// <param name="ListaDettagliataXAgente">La lista dettagliata di statistiche SU CUI EFFETTUARE ORDINAMENTO E FILTRO</param>
        /// <param name="IdMese">Il mese di interesse</param>
        /// <param name="AnnoDiRiferimento">0 = anno corrente, 1 = anno precedente, 2= anno precedente al precedente</param>
        /// <param name="filtro">La stringa di ricerca (ovviamente cercata nelle stringhe degli agenti)</param>
        /// <param name="IsORorAND">true = OR (la ricerca trova corrispondenza per qualsiasi stringa della lista ottenuta splittando con le virgole), false = AND (la ricerca trova corrispondenza SOLO se corrispondono tutte le stringhe della lista)</param>
        /// <param name="TipoOrdinamento">Il tipo di ordinamento richiesto</param>
        /// <param name="MeseIniziale">Per la ricerca su tutti i mesi</param>
        /// <param name="MeseFinale">Per la ricerca su tutti i mesi</param>
        /// <param name="Totale">Il totale dei valori(in base alla selezione su anno di riferimento e mese)</param>
        /// <param name="IsPercentualiPositiveONegative">Null se non richiesto filtro su percentuali positive o negative, true se richiesto di filtrare su percentuali positive, false se richiesto di filtrare su percentuali negative</param>
        /// <param name="TotaleMargine">Il totale dei margini(in base alla selezione su anno di riferimento e mese)</param>
        /// <param name="isEvitaFiltroRecordA0">Se a true evita il filtro sui record A0</param>
        /// <param name="IsSenzaVendutoAC">Filtra su agenti che hanno venduto nell'anno precedente ma non nell'anno corrente</param>
        /// <param name="IsSoloConVendutoAnnoCorrente">Filtra su agenti che hanno venduto nell'anno corrente</param>
        public static List<StatisticaVenduto> GetStatisticaVendita03DettaglioAgenti_OrdinamentoEFiltro(List<StatisticaVenduto> ListaDettagliataXAgente, int IdMese, int AnnoDiRiferimento, string filtro, bool IsORorAND, int TipoOrdinamento, int MeseIniziale, int MeseFinale, ref decimal Totale, bool? IsPercentualiPositiveONegative, ref decimal TotaleMargine, bool isEvitaFiltroRecordA0, bool IsSenzaVendutoAC, bool IsSoloConVendutoAnnoCorrente)
        {
            // The method starts from an empty list. Each later stage replaces lista with a new
            // list, and the input list is never modified.
            List<StatisticaVenduto> lista = new List<StatisticaVenduto>();

            // This flag decides whether the year two before takes part in the presence filters and
            // the lost-sales filters.
            bool IsAbilitataStatisticheVendutoXTreAnni = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataStatisticheVendutoXTreAnni;

            #region evita record con soli a 0
            // evita tutti i record "a 0"
            if (isEvitaFiltroRecordA0)
            {
                if (IdMese > 0)
                {
                    // Fatturato is indexed from zero, so month 1 is element 0. IdMese must be
                    // between 1 and the length of Fatturato.
                    lista = ListaDettagliataXAgente.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0 || x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0)).ToList();
                }
                else
                {
                    // With no single month selected (IdMese <= 0), values are taken over the month
                    // range through ValoriTraMesi.
                    lista = ListaDettagliataXAgente.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0)).ToList();
                }
            }
            #endregion

            #region filtri di presenza degli anni e mesi
            /// ricostruisco la lista sulla base filtro di visibilità totale anno corrente o anno prec o anno2 prec e mese selezionato
            if (IdMese > 0)
            {
                // A month outside the MeseIniziale..MeseFinale range produces an empty list. The
                // totals below are then forced to zero for the same case.
                if (IdMese >= MeseIniziale && IdMese <= MeseFinale)
                {
                    if (AnnoDiRiferimento == 2)
                    {
                        // With the year two before selected, an agent is kept when it sold in that
                        // year, provided the three-year statistics are enabled. Unless only
                        // current-year sellers are wanted, it is also kept when it sold in the
                        // current or previous year.
                        lista = ListaDettagliataXAgente.Where(x => (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0) ||    /// modifica del 10/7/2017
                                ( !IsSoloConVendutoAnnoCorrente && (x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0 || x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0))).ToList();                /// modifica del 10/7/2017 per il nuovo flag dal quale è attivato o meno l'or con l'anno corrente
                    }
                    else if (AnnoDiRiferimento == 1)
                    {
                        // With the previous year selected, a non-zero previous-year value always
                        // keeps the agent. When current-year sellers are not required, a non-zero
                        // current-year value also keeps it, and so does a non-zero value in the
                        // year two before if three-year statistics are enabled.
                        lista = ListaDettagliataXAgente.Where(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0 || (
                                        !IsSoloConVendutoAnnoCorrente && ( /// la condizione riguarda l'anno corrente in or oppure l'anno2 prec
                                            x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0)))).ToList();            /// modifica del 10/7/2017
                    }
                    else
                    {
                        // With the current year selected, a non-zero current-year value always
                        // keeps the agent. The previous year and the year two before count only
                        // when current-year sellers are not required.
                        lista = ListaDettagliataXAgente.Where(x => (x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0 || ( // la condizione riguarda l'anno precedente in or oppure l'anno2 prec
                                        !IsSoloConVendutoAnnoCorrente &&   /// modifica del 10/7/2017
                                        (x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0))))).ToList();  /// modifica del 10/7/2017
                    }
                }
                else
                {
                    lista = new List<StatisticaVenduto>();
                }
            }
            else
            {
                if (AnnoDiRiferimento == 2)
                {
                    // This is the range version of the month rules above. It keeps the same
                    // dependence on the three-year flag and on IsSoloConVendutoAnnoCorrente.
                    lista = ListaDettagliataXAgente.Where(x => (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0) ||   /// modifica del 10/7/2017
                            (!IsSoloConVendutoAnnoCorrente && ( /// modifica del 10/7/2017
                                x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0))).ToList();  /// modifica del 10/7/2017
                }
                else if (AnnoDiRiferimento == 1)
                {
                    lista = ListaDettagliataXAgente.Where(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (
                                    !IsSoloConVendutoAnnoCorrente && (     /// modifica del 10/7/2017
                                        x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0)))).ToList();    /// modifica del 10/7/2017
                }
                else
                {
                    lista = ListaDettagliataXAgente.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (
                                    !IsSoloConVendutoAnnoCorrente && (    /// modifica del 10/7/2017
                                        x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 )))).ToList();   /// modifica del 10/7/2017
                }
            }

            #endregion

            #region filtro sulla lista di ricerca agenti
            /// Filtra, se richiesto, la lista sulla base del parametro di ricerca
            string[] StringheDaCercare = null;
            // A null or empty search string skips the text filter entirely and keeps the current
            // list.
            if (!string.IsNullOrEmpty(filtro))
            {
                List<StatisticaVenduto> ldf = new List<StatisticaVenduto>();

                /// corregge la stringa di ricerca da eventuali caratteri speciali
                Regex rex = new Regex(@"[^*#\w]");

                // The search text is trimmed and upper-cased once here, before splitting, so every
                // term is compared in upper case.
                filtro = filtro.Trim().ToUpper();
                if (filtro.Contains(","))   /// spezza in più stringhe da cercare 
                {
                    // Splitting on commas keeps empty or blank pieces as terms. For example,
                    // "A,,B" yields three terms, and "A, B" keeps the leading space of " B"
                    // because only the whole string was trimmed.
                    StringheDaCercare = filtro.Split(',');         /// lista di tutte le stringhe da cercare
                }
                else
                {
                    StringheDaCercare = new string[1];            /// c'è una stringa da cercare
                    StringheDaCercare[0] = filtro;
                }

                if (!IsORorAND)   /// cerca tutte le stringhe in and
                {
                    // In AND mode each term narrows the result of the previous term. For example,
                    // with "ROSSI,NORD" only agents matching both terms remain, and an empty list
                    // stays empty for the remaining terms.
                    foreach (string sd in StringheDaCercare)
                    {
                        // A fresh list is built for each term so that the matches of one term are
                        // never added on top of the previous result.
                        ldf = new List<StatisticaVenduto>();   /// nuova lista di filtro per ogni stringa da cercare in and
                        foreach (StatisticaVenduto sv in lista)
                        {
                            if (Utility.IsStringRegEx(sv.CodiceAgente, sd, rex) || Utility.IsStringRegEx(sv.DescrizioneAgente, sd, rex))
                            {
                                ldf.Add(sv);
                            }
                        }
                        lista = ldf;
                    }
                }
                else    /// cerca le stringhe in or
                {
                    // In OR mode an agent is kept when any one of the comma-separated terms
                    // matches its code or its description. The same regex object is passed for
                    // every term.
                    lista = lista.Where(sv => StringheDaCercare.Any(stringaSingolaDaCercare => Utility.IsStringRegEx(sv.CodiceAgente, stringaSingolaDaCercare, rex) || Utility.IsStringRegEx(sv.DescrizioneAgente, stringaSingolaDaCercare, rex))).ToList();
                }
            }
            #endregion

            #region filtro percentuali positive o negative
            /// Filtra, se richiesto, la lista sulla base del parametro percentuale positiva o percentuale negativa
            ///    Se positiva escludo dalla lista tutte le percentuali non positive, se negativa escludo tutte le percentuali non negative
            ///    Modificato per escludere anche le percentuali pari a 0 nel filtro attivo ovvero se true o false
            if ((IsPercentualiPositiveONegative != null) && (AnnoDiRiferimento == 0))
            {
                if (IdMese > 0)
                {
                    // Agents whose percentage is exactly zero are dropped in both directions. When
                    // true, only percentages above zero remain; when false, only those below zero
                    // remain. The percentage filter applies only when the current year is
                    // selected.
                    lista = lista.Where(x => ((x.PercentualeMeseAC_AP(IdMese - 1) != 0) && (((x.PercentualeMeseAC_AP(IdMese - 1) > 0) == IsPercentualiPositiveONegative)))).ToList();
                }
                else
                {
                    // This is the range version of the month percentage filter. It applies the
                    // same rule: zero is excluded whichever sign is requested.
                    lista = lista.Where(x => ((x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) != 0) && (((x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) > 0) == IsPercentualiPositiveONegative)))).ToList();
                }
            }
            #endregion

            #region filtro per agenti senza vendita ac
            // Lost-sales filtering means keeping agents with no current-year value but sales in
            // the comparison year.
            if (IsSenzaVendutoAC)
            {
                if (AnnoDiRiferimento == 0)   /// record coms selezionato l'anno corrente
                {
                    if (IdMese > 0)     /// record coms selezionato anche il mese da vedere
                    {
                        // With the current year selected, this keeps agents with nothing sold this
                        // month in the current year but sales in the previous year. Sales in the
                        // year two before also count when three-year statistics are enabled.
                        lista = lista.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore == 0 && (x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0))).ToList();  /// modifica del 10/7/2017
                    }
                    else     /// record coms il totale annuale
                    {
                        lista = lista.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0 && (x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0 || (IsAbilitataStatisticheVendutoXTreAnni && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0))).ToList();  /// modifica del 10/7/2017
                    }
                }
                else if (AnnoDiRiferimento == 1)   /// record coms selezionato l'anno precedente
                {
                    if (IdMese > 0)     /// record coms selezionato anche il mese da vedere
                    {
                        // With the previous year selected, only the previous year is compared
                        // against the zero current-year value. The year two before is not
                        // considered here.
                        lista = lista.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore == 0 && x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0).ToList();
                    }
                    else     /// record coms il totale annuale
                    {
                        lista = lista.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0 && x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0).ToList();
                    }
                }
                else if (AnnoDiRiferimento == 2)   /// record coms selezionato l'anno2 precedente
                {
                    if (IdMese > 0)     /// record coms selezionato anche il mese da vedere
                    {
                        // With the year two before selected, an agent is kept when the current
                        // year is zero and that older year is non-zero. The three-year flag is not
                        // checked in this branch.
                        lista = lista.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore == 0 && x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0).ToList();
                    }
                    else     /// record coms il totale annuale
                    {
                        lista = lista.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0 && x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0).ToList();
                    }
                }
            }
            #endregion

            #region ordinamento sulla lista filtrata e impostazioen segno per decrescente
            // Positive codes sort ascending and negative codes sort descending. The absolute value
            // chooses the key: 1 code, 2 description, 3 revenue, 4 growth percentage, 5 margin, 6
            // margin value. Any other code leaves the filtered order unchanged.
            switch (TipoOrdinamento)
            {
                case 1: // ordinamento per codice agente
                    lista = lista.OrderBy(x => x.CodiceAgente).ThenBy(x => x.CodiceAgente).ToList();
                    break;
                case 2:     // ordinamento per descrizione agente
                    lista = lista.OrderBy(x => x.DescrizioneAgente).ThenBy(x => x.DescrizioneAgente).ToList();
                    break;
                case 3:     // ordinamento per valore fatturato
                    // The revenue key follows the selected year and either the single month or the
                    // month range. The margin keys in cases 5 and 6 follow the same pattern.
                    if ((IdMese > 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderBy(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderBy(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderBy(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    break;
                case 4:     // ordinamento per valore percentuale AC_AP
                    // Growth sorting covers only the current year (against the previous year) and
                    // the previous year (against the one before). With the year two before
                    // selected, no branch applies and the list keeps its filtered order.
                    if ((IdMese > 0) && (AnnoDiRiferimento == 0))
                    {
                        // Ties on the growth percentage are broken by the current-year value.
                        // Agents with equal growth therefore appear in order of revenue.
                        lista = lista.OrderBy(x => x.PercentualeMeseAC_AP(IdMese - 1)).ThenBy(y => y.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese == 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderBy(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenBy(y => y.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderBy(x => x.PercentualeMeseAP_APP(IdMese - 1)).ThenBy(y => y.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese == 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderBy(x => x.PercentualeTraMesiAP_APP(MeseIniziale, MeseFinale)).ThenBy(y => y.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    break;
                case 5:     // ordinamento per valore margine
                    if ((IdMese > 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderBy(x => x.Anno2Precedente.Fatturato[IdMese - 1].Margine).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderBy(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Margine).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderBy(x => x.AnnoCorrente.Fatturato[IdMese - 1].Margine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    }
                    break;
                case 6:     // ordinamento per valore percentuale del margine
                    if ((IdMese > 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderBy(x => x.Anno2Precedente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderBy(x => x.AnnoPrecedente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderBy(x => x.AnnoCorrente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    }
                    break;
                case -1: // ordinamento per codice agente decrescente
                    lista = lista.OrderByDescending(x => x.CodiceAgente).ThenByDescending(x => x.CodiceAgente).ToList();
                    break;
                case -2:     // ordinamento per descrizione agente decrescente
                    lista = lista.OrderByDescending(x => x.DescrizioneAgente).ThenByDescending(x => x.DescrizioneAgente).ToList();
                    break;
                case -3:     // ordinamento per valore fatturato decrescente
                    if ((IdMese > 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderByDescending(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    break;
                case -4:     // ordinamento per valore percentuale AC_AP
                    if ((IdMese > 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderByDescending(x => x.PercentualeMeseAC_AP(IdMese - 1)).ThenByDescending(y => y.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese == 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderByDescending(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale)).ThenByDescending(y => y.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 1))
                    {
                        // In this descending sort the tie-break on previous-year revenue is
                        // ascending, unlike the current-year branches, which break ties in
                        // descending order.
                        lista = lista.OrderByDescending(x => x.PercentualeMeseAP_APP(IdMese - 1)).ThenBy(y => y.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
                    }
                    else if ((IdMese == 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderByDescending(x => x.PercentualeTraMesiAP_APP(MeseIniziale, MeseFinale)).ThenBy(y => y.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
                    }
                    break;
                case -5:     // ordinamento per valore margine
                    if ((IdMese > 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderByDescending(x => x.Anno2Precedente.Fatturato[IdMese - 1].Margine).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Margine).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoCorrente.Fatturato[IdMese - 1].Margine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine).ToList();
                    }
                    break;
                case -6:     // ordinamento per valore percentuale margine
                    if ((IdMese > 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderByDescending(x => x.Anno2Precedente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoPrecedente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    }
                    else if ((IdMese > 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoCorrente.Fatturato[IdMese - 1].ValoreMargine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 2))
                    {
                        lista = lista.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 1))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    }
                    else if ((IdMese <= 0) && (AnnoDiRiferimento == 0))
                    {
                        lista = lista.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine).ToList();
                    }
                    break;
            }
            #endregion

            #region calcolo totali e margini sulla lista filtrata e ordinata
            /// Effettua somme e totali
            if (IdMese > 0)   /// somma e totale selezionato il mese da vedere
            {
                // The totals use the same month-in-range check as the filter above. A month
                // outside the range gives zero totals, which matches the empty list.
                if (IdMese >= MeseIniziale && IdMese <= MeseFinale)
                {
                    if (AnnoDiRiferimento == 2)   /// con anno2 precedente
                    {
                        // The totals are summed over the filtered list, so they reflect the
                        // search, percentage and lost-sales filters, not the full input list.
                        // TotaleMargine sums ValoreMargine rather than Margine.
                        Totale = lista.Sum(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore);
                        TotaleMargine = lista.Sum(x => x.Anno2Precedente.Fatturato[IdMese - 1].ValoreMargine);
                    }
                    else if (AnnoDiRiferimento == 1)   /// con anno precedente
                    {
                        Totale = lista.Sum(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore);
                        TotaleMargine = lista.Sum(x => x.AnnoPrecedente.Fatturato[IdMese - 1].ValoreMargine);
                    }
                    else   /// con anno corrente
                    {
                        Totale = lista.Sum(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore);
                        TotaleMargine = lista.Sum(x => x.AnnoCorrente.Fatturato[IdMese - 1].ValoreMargine);
                    }
                }
                else
                {
                    Totale = 0;
                    TotaleMargine = 0;
                }
            }
            else   /// somma e totale selezionato tutti i mesi
            {
                // With no single month selected, the totals are summed over
                // MeseIniziale..MeseFinale for the selected year. An AnnoDiRiferimento other than
                // 1 or 2 is treated as the current year.
                if (AnnoDiRiferimento == 2)   /// con anno2 precedente
                {
                    Totale = lista.Sum(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                    TotaleMargine = lista.Sum(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine);
                }
                else if (AnnoDiRiferimento == 1)   /// con anno precedente
                {
                    Totale = lista.Sum(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                    TotaleMargine = lista.Sum(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine);
                }
                else   /// con anno corrente
                {
                    Totale = lista.Sum(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
                    TotaleMargine = lista.Sum(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).ValoreMargine);
                }
            }
            #endregion

            // The returned list is a new list, filtered and ordered. Totale and TotaleMargine are
            // always assigned before returning.
            return lista;
        }
    }

}

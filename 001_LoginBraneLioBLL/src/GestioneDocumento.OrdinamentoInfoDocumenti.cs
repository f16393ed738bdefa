/*
 * Narrows a list of per-subject document summaries by a comma-separated text filter and then
 * orders it by a numeric sort code, all in one static method. The filter terms are applied in
 * turn, each to the subjects that survived the previous term, so the terms combine as AND. Each
 * term is tested against the current subject's code and description through Utility.IsStringRegEx.
 * Sort codes 1 to 22 and 29 sort ascending, their negatives sort descending, and most of them
 * order by one counter with the description as tie-breaker. A code that matches no case leaves the
 * order that filtering produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Precondition: ListaInfoDocumenti is enumerated on every call, and each item's
        /// SoggettoCorrente is dereferenced without checks, so neither may be null. The result is a
        /// new list whenever filtering runs or a sort case matches. With an empty or null filtro
        /// and a TipoOrdinamento outside the handled codes (for example 0 or 23), the caller's own
        /// list instance is returned, so later changes to the result also change the input.
        /// </summary>
        public static List<InfoDocumentiXSoggetto> GetListaInfoDocumenti_OrdinamentiFiltro(List<InfoDocumentiXSoggetto> ListaInfoDocumenti, string filtro, int TipoOrdinamento)
        {
            // Receives the out value of int.TryParse in the code check below; the parsed value
            // itself is never read.
            int dummy;
            List<InfoDocumentiXSoggetto> ListaInfoDocumentiXSoggettoOrdinati = new List<InfoDocumentiXSoggetto>();
            // The freshly allocated list is replaced at once, so from here the variable points at
            // the input list itself until filtering or sorting assigns a new one.
            ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumenti;

            if (!string.IsNullOrEmpty(filtro))
            {
                List<InfoDocumentiXSoggetto> ListaInfoDocumentiTemp = new List<InfoDocumentiXSoggetto>();
                // Matches any single character other than '*', '#' or a word character. It is
                // built once and passed to every Utility.IsStringRegEx call in the loops below.
                Regex regex = new Regex("[^*#\\w]");


                // Trimming and upper-casing apply to the whole filter before splitting, so "
                // rossi,mi " becomes "ROSSI,MI". Spaces around inner commas are kept, so "ROSSI,
                // MI" yields the term " MI" with its leading space.
                filtro = filtro.Trim().ToUpper();
                string[] ListaAndFiltro;

                // Without a comma, the whole filter becomes the single term; Split would also
                // yield a one-element array in that case.
                if (filtro.Contains(","))
                {
                    ListaAndFiltro = filtro.Split(',');
                }
                else
                {
                    ListaAndFiltro = new string[1];
                    ListaAndFiltro[0] = filtro;
                }

                // Each term filters only what the previous term kept, so with "ROSSI,MI" a subject
                // must satisfy both terms. Once a term leaves nothing, later passes run over an
                // empty list and the result stays empty.
                foreach (string filtroFromAndFiltro in ListaAndFiltro)
                {
                    // A fresh list per term keeps the list being enumerated below untouched while
                    // matches are collected.
                    ListaInfoDocumentiTemp = new List<InfoDocumentiXSoggetto>();

                    foreach (InfoDocumentiXSoggetto doc in ListaInfoDocumentiXSoggettoOrdinati)
                    {
                        // A subject passes a term when either its code or its description
                        // satisfies it. The fields are checked independently, so one term can
                        // match through the code and the next through the description.
                        if (Utility.IsStringRegEx(doc.SoggettoCorrente.Codice, filtroFromAndFiltro, regex) ||
                            Utility.IsStringRegEx(doc.SoggettoCorrente.Descrizione, filtroFromAndFiltro, regex)
                            )
                        {
                            ListaInfoDocumentiTemp.Add(doc);
                        }
                    }
                    // The survivors become the input of the next term and, after the last term,
                    // the list that gets sorted.
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiTemp;
                }
            }
            // Decided after filtering, so only the surviving subjects count. If every remaining
            // code parses as an int, the code sorts compare numbers; otherwise they compare
            // strings.
            bool codiceAlfanumerico = false;

            // A null, non-numeric or out-of-range code makes TryParse fail, and one such code is
            // enough to switch every code sort to string order.
            if (ListaInfoDocumentiXSoggettoOrdinati.Where(x => !int.TryParse(x.SoggettoCorrente.Codice, out dummy)).Count() > 0)
            {
                codiceAlfanumerico = true;
            }
            switch (TipoOrdinamento)
            {
                // Numeric codes "10", "9" and "2" sort as 2, 9, 10. If one survivor has the code
                // "A1", the whole list sorts as strings instead, and "10" then comes before "2".
                case 1://ORDINAMENTO CODICE SOGGETTO

                    if (codiceAlfanumerico == true)
                    {
                        ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.SoggettoCorrente.Codice).ToList();
                    }
                    else
                    {
                        // int.Parse cannot fail here, because this branch runs only when every
                        // remaining code passed TryParse.
                        ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => int.Parse(x.SoggettoCorrente.Codice)).ToList();
                    }
                    break;
                // There is no tie-breaker here; OrderBy is stable, so subjects with equal
                // descriptions keep their filtered order.
                case 29://ORDINAMENTO DESCRIZIONE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                // Groups subjects by IsBloccato first, then orders them by description within each
                // group.
                case 2://ORDINAMENTO STATO SOGGETTO
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.SoggettoCorrente.IsBloccato).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                // This and the counter cases that follow share one shape: ascending by the
                // counter, with ties broken by ascending description. Counts 3, 3, 1 with
                // descriptions B, A, C give C(1), A(3), B(3).
                case 3://ORDINAMENTO NUMERO DOCUMENTI NON INOLTRATI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocNonInoltrati).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 4://ORDINAMENTO NUMERO DOCUMENTI INOLTRATI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocInoltrati).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 5://ORDINAMENTO NUMERO DOCUMENTI DDT
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDDT).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 6://ORDINAMENTO NUMERO DOCUMENTI FATTURE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrFatture).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 7://ORDINAMENTO NUMERO DOCUMENTI IN CESTINO
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocInCarrello).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 8://ORDINAMENTO NUMERO DOCUMENTI IN ANOMALIA
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocInAnomalia).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 9://ORDINAMENTO NUMERO DOCUMENTI IN ERRORE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocInErrore).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 10://ORDINAMENTO NUMERO DOCUMENTI DA INVIARE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocDaInviare).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 11://ORDINAMENTO NUMERO DOCUMENTI IN ACCETTAZIONE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocInAccettazione).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 12://ORDINAMENTO NUMERO DOCUMENTI DA EVADERE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocDaEvadere).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 13://ORDINAMENTO NUMERO DOCUMENTI EVASI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocEvasi).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                // Sorts on NrDocInoltrati, the same key as case 4, so codes 4 and 14 produce the
                // same order.
                case 14://ORDINAMENTO NUMERO DOCUMENTI INVIATI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDocInoltrati).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 15://ORDINAMENTO NUMERO DDT CONSEGNATI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDDTConsegnati).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 16://ORDINAMENTO NUMERO DDT RESI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDDTResi).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 17://ORDINAMENTO NUMERO DDT CONTO VISIONE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDDTContoVisione).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 18://ORDINAMENTO NUMERO DDT CONTO RIPARAZIONE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrDDTContoRiparazione).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 19://ORDINAMENTO NUMERO DDT FATTURAZIONE ACCOMPAGNATORIA
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrFattureAccompagnatorie).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 20://ORDINAMENTO NUMERO DDT FATTURAZIONE DIFFERITA
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrFattureDifferite).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case 21://ORDINAMENTO NUMERO FATTURE SCONTRINI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrFattureScontrini).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                // Sorts on NrFatture, the same key as case 6, so codes 6 and 22 produce the same
                // order.
                case 22://ORDINAMENTO NUMERO DDT FATTURE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderBy(x => x.NrFatture).ThenBy(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                // Makes the same numeric-or-string choice as case 1, reversed: numeric codes run
                // 10, 9, 2, and string order runs descending once any code is non-numeric.
                case -1://ORDINAMENTO CODICE SOGGETTO DECRESCENTE
                    if (codiceAlfanumerico == true)
                    {
                        ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.SoggettoCorrente.Codice).ToList();
                    }
                    else
                    {
                        // As in the ascending case, int.Parse is reached only when every code
                        // already parsed.
                        ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => int.Parse(x.SoggettoCorrente.Codice)).ToList();
                    }
                    break;
                // Reverses both keys of case 2, so descriptions also run in descending order
                // within each IsBloccato group.
                case -2://ORDINAMENTO STATO SOGGETTO
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.SoggettoCorrente.IsBloccato).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                // As with case 29, subjects with equal descriptions keep their filtered order,
                // since OrderByDescending is stable too.
                case -29://ORDINAMENTO DESCRIZIONE DECRESCENTE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                // The negative counter cases reverse both the counter and the description
                // tie-breaker. Counts 3, 3, 1 with descriptions B, A, C give B(3), A(3), C(1).
                case -3://ORDINAMENTO NUMERO DOCUMENTI NON INOLTRATI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocNonInoltrati).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -4://ORDINAMENTO NUMERO DOCUMENTI INOLTRATI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocInoltrati).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -5://ORDINAMENTO NUMERO DOCUMENTI DDT
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDDT).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -6://ORDINAMENTO NUMERO DOCUMENTI FATTURE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrFatture).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -7://ORDINAMENTO NUMERO DOCUMENTI IN CESTINO
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocInCarrello).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -8://ORDINAMENTO NUMERO DOCUMENTI IN ANOMALIA
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocInAnomalia).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -9://ORDINAMENTO NUMERO DOCUMENTI IN ERRORE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocInErrore).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -10://ORDINAMENTO NUMERO DOCUMENTI DA INVIARE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocDaInviare).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -11://ORDINAMENTO NUMERO DOCUMENTI IN ACCETTAZIONE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocInAccettazione).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -12://ORDINAMENTO NUMERO DOCUMENTI DA EVADERE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocDaEvadere).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -13://ORDINAMENTO NUMERO DOCUMENTI EVASI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocEvasi).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                // Uses the same key as case -4, so codes -4 and -14 produce the same order.
                case -14://ORDINAMENTO NUMERO DOCUMENTI INVIATI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDocInoltrati).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -15://ORDINAMENTO NUMERO DDT CONSEGNATI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDDTConsegnati).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -16://ORDINAMENTO NUMERO DDT RESI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDDTResi).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -17://ORDINAMENTO NUMERO DDT CONTO VISIONE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDDTContoVisione).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -18://ORDINAMENTO NUMERO DDT CONTO RIPARAZIONE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrDDTContoRiparazione).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -19://ORDINAMENTO NUMERO FATTURE FATTURAZIONE ACCOMPAGNATORIA
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrFattureAccompagnatorie).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -20://ORDINAMENTO NUMERO FATTURE FATTURAZIONE DIFFERITA
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrFattureDifferite).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                case -21://ORDINAMENTO NUMERO FATTURE SCONTRINI
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrFattureScontrini).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
                // Uses the same key as case -6, so codes -6 and -22 produce the same order.
                case -22://ORDINAMENTO NUMERO FATTURE
                    ListaInfoDocumentiXSoggettoOrdinati = ListaInfoDocumentiXSoggettoOrdinati.OrderByDescending(x => x.NrFatture).ThenByDescending(x => x.SoggettoCorrente.Descrizione).ToList();
                    break;
            }
            // An unmatched TipoOrdinamento falls through the switch without sorting. The filtered
            // order then comes back, or the input list itself when no filter was given.
            return ListaInfoDocumentiXSoggettoOrdinati;
        }

    }
}

/*
 * Narrows a list of document headers with a comma-separated text filter, then reorders the
 * survivors by one of seven keys: ascending for codes 1 to 7, descending for their negatives. Both
 * methods run identical logic, and each first filters, then sorts the filtered result. Each term
 * of the filter keeps only the headers that passed all earlier terms. The client code is sorted
 * numerically only when every remaining code parses as an Int32. Nothing is shared between calls,
 * and neither method writes to the headers it receives.
 */
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {

        #region metodi di caricamento dati in Generale

        /// <summary>
        /// Returns the filtered and sorted headers. An empty or null filter skips filtering, and a
        /// TipoOrdinamento outside the cases below skips sorting.
        /// </summary>
        public static List<TestataDocumento> GetListaTestateDDT_OrdinamentiFiltro(List<TestataDocumento> ListaTestate, string filtro, int TipoOrdinamento)
        {
            Int32 dummy;
            List<TestataDocumento> ListaTestateOrdinate = new List<TestataDocumento>();
            // The working list starts as the caller's own instance, so if no filter is given and
            // no sort case matches, that same list object is returned.
            ListaTestateOrdinate = ListaTestate;
            string[] arrFiltro = null;
            bool isCodiceAlfanumerico;
            if (!string.IsNullOrEmpty(filtro))
            {
                List<TestataDocumento> ListaTestateFiltrate = new List<TestataDocumento>();
                Regex rgxNotAlfaNum = new Regex(@"[^*#\w]");
                // Trimming and uppercasing happen before the split, so single terms are not
                // trimmed. In "ROSSI, MILANO" the second term keeps its leading space.
                filtro = filtro.Trim().ToUpper();
                if (filtro.Contains(","))
                    arrFiltro = filtro.Split(',');
                else
                {
                    arrFiltro = new String[1];
                    arrFiltro[0] = filtro;
                }

                // Each pass filters only what the previous term left, so a header must match every
                // term. With "ROSSI,MILANO", a header is kept only if some field matches ROSSI and
                // some field matches MILANO.
                foreach (string strfiltro in arrFiltro)
                {
                    ListaTestateFiltrate = new List<TestataDocumento>();
                    foreach (TestataDocumento testa in ListaTestateOrdinate)
                    {
                        // A header passes a term if its client code, client description or full
                        // address matches under Utility.IsStringRegEx, which also receives the
                        // regex for characters other than *, # and word characters.
                        if (Entity.Utility.IsStringRegEx(testa.ClienteDoc.Codice, strfiltro, rgxNotAlfaNum))
                            ListaTestateFiltrate.Add(testa);
                        else if (Entity.Utility.IsStringRegEx(testa.ClienteDoc.Descrizione, strfiltro, rgxNotAlfaNum))
                            ListaTestateFiltrate.Add(testa);
                        else if (Entity.Utility.IsStringRegEx(testa.IndirizzoDoc.IndirizzoCompleto, strfiltro, rgxNotAlfaNum))
                            ListaTestateFiltrate.Add(testa);
                    }
                    ListaTestateOrdinate = ListaTestateFiltrate;
                }
            }
            isCodiceAlfanumerico = false;
            // A single code that fails Int32.TryParse switches both client-code sorts to string
            // order. Codes "10" and "9" sort numerically as 9, 10. Adding "A1" makes the sort
            // compare strings, giving "10", "9", "A1". An empty list counts as numeric, which is
            // harmless because there is nothing to parse.
            if (ListaTestateOrdinate.Where(x => !Int32.TryParse(x.ClienteDoc.Codice, out dummy)).Count() > 0)
                isCodiceAlfanumerico = true;
            // Codes 1 to 7 sort ascending by client code, registration date, reason, year, number,
            // and totals at index 0 and 2. Codes -1 to -7 sort the same keys descending.
            switch (TipoOrdinamento)
            {
                case 1:
                    if (isCodiceAlfanumerico)
                        ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.ClienteDoc.Codice).ToList();
                    else
                        ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => Int32.Parse(x.ClienteDoc.Codice)).ToList();
                    break;
                case 2:
                    // OrderBy is stable, so headers with equal keys keep the order the filter left
                    // them in.
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.DataRegistrazione).ToList();
                    break;
                case 3:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.PkDocDefinitivo.CausaleDocumento).ToList();
                    break;
                case 4:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.PkDocDefinitivo.AnnoDocumento).ToList();
                    break;
                case 5:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;
                case 6:
                    // This key reads TotaliDocumento[0], so every header needs at least one total.
                    // The 7 and -7 cases read index 2, so they need at least three.
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.TotaliDocumento[0]).ToList();
                    break;
                case 7:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.TotaliDocumento[2]).ToList();
                    break;
                // For the descending client-code sort, the same numeric-or-string choice made
                // above applies.
                case -1:
                    if (isCodiceAlfanumerico) 
                        ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.ClienteDoc.Codice).ToList();
                    else
                        ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => Int32.Parse(x.ClienteDoc.Codice)).ToList();
                    break;
                case -2:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.DataRegistrazione).ToList();
                    break;
                case -3:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.PkDocDefinitivo.CausaleDocumento).ToList();
                    break;
                case -4:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.PkDocDefinitivo.AnnoDocumento).ToList();
                    break;
                case -5:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;
                case -6:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.TotaliDocumento[0]).ToList();
                    break;
                case -7:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.TotaliDocumento[2]).ToList();
                    break;
            }
            // The result is a new list whenever a filter term ran or a sort case matched.
            return ListaTestateOrdinate;
        }

        /// <summary>
        /// Filters and sorts exactly as the method above, with the same filter semantics, sort
        /// codes and client-code rule.
        /// </summary>
        public static List<TestataDocumento> GetListaTestateFatture_OrdinamentiFiltro(List<TestataDocumento> ListaTestate, string filtro, int TipoOrdinamento)
        {
            Int32 dummy;
            List<TestataDocumento> ListaTestateOrdinate = new List<TestataDocumento>();
            // As above, the caller's list is returned unchanged when there is no filter and the
            // sort code matches no case.
            ListaTestateOrdinate = ListaTestate;
            string[] arrFiltro = null;
            bool isCodiceAlfanumerico;
            if (!string.IsNullOrEmpty(filtro))
            {
                List<TestataDocumento> ListaTestateFiltrate = new List<TestataDocumento>();
                Regex rgxNotAlfaNum = new Regex(@"[^*#\w]");
                filtro = filtro.Trim().ToUpper();
                if (filtro.Contains(","))
                    arrFiltro = filtro.Split(',');
                else
                {
                    arrFiltro = new String[1];
                    arrFiltro[0] = filtro;
                }

                // Terms are applied one after another, each to the survivors of the last, so a
                // longer comma list can only shrink the result.
                foreach (string strfiltro in arrFiltro)
                {
                    ListaTestateFiltrate = new List<TestataDocumento>();
                    foreach (TestataDocumento testa in ListaTestateOrdinate)
                    {
                        // The else-if chain adds a header at most once per term. IndirizzoDoc must
                        // be non-null.
                        if (Entity.Utility.IsStringRegEx(testa.ClienteDoc.Codice, strfiltro, rgxNotAlfaNum))
                            ListaTestateFiltrate.Add(testa);
                        else if (Entity.Utility.IsStringRegEx(testa.ClienteDoc.Descrizione, strfiltro, rgxNotAlfaNum))
                            ListaTestateFiltrate.Add(testa);
                        else if (Entity.Utility.IsStringRegEx(testa.IndirizzoDoc.IndirizzoCompleto, strfiltro, rgxNotAlfaNum))
                            ListaTestateFiltrate.Add(testa);
                    }
                    ListaTestateOrdinate = ListaTestateFiltrate;
                }
            }
            isCodiceAlfanumerico = false;
            // If any client code fails to parse, client-code sorting compares strings, so "10"
            // comes before "9". Otherwise codes compare as integers.
            if (ListaTestateOrdinate.Where(x => !Int32.TryParse(x.ClienteDoc.Codice, out dummy)).Count() > 0)
                isCodiceAlfanumerico = true;
            // A sort code of 0, or any value outside ±1 to ±7, leaves the filtered list in its
            // incoming order.
            switch (TipoOrdinamento)
            {
                case 1:
                    if (isCodiceAlfanumerico)
                        ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.ClienteDoc.Codice).ToList();
                    else
                        ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => Int32.Parse(x.ClienteDoc.Codice)).ToList();
                    break;
                case 2:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.DataRegistrazione).ToList();
                    break;
                case 3:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.PkDocDefinitivo.CausaleDocumento).ToList();
                    break;
                case 4:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.PkDocDefinitivo.AnnoDocumento).ToList();
                    break;
                case 5:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;
                case 6:
                    // Sort codes 6 and 7 and their negatives index into TotaliDocumento at
                    // positions 0 and 2, so a shorter array throws during the sort.
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.TotaliDocumento[0]).ToList();
                    break;
                case 7:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderBy(x => x.TotaliDocumento[2]).ToList();
                    break;
                case -1:
                    if (isCodiceAlfanumerico)
                        ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.ClienteDoc.Codice).ToList();
                    else
                        ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => Int32.Parse(x.ClienteDoc.Codice)).ToList();
                    break;
                case -2:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.DataRegistrazione).ToList();
                    break;
                case -3:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.PkDocDefinitivo.CausaleDocumento).ToList();
                    break;
                case -4:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.PkDocDefinitivo.AnnoDocumento).ToList();
                    break;
                case -5:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;
                case -6:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.TotaliDocumento[0]).ToList();
                    break;
                case -7:
                    ListaTestateOrdinate = ListaTestateOrdinate.OrderByDescending(x => x.TotaliDocumento[2]).ToList();
                    break;
            }
            // The returned list is a new list whenever filtering or sorting produced one.
            return ListaTestateOrdinate;
        }

        #endregion
    }
}

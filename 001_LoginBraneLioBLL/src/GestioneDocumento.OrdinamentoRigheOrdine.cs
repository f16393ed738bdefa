/*
 * Filters and sorts lists of order rows (RigaOrdine) for display, with one variant for
 * non-forwarded rows and one for forwarded rows. Each method can narrow the caller's list by a
 * comma-separated, uppercased filter and then reorders it by a signed sort code. A positive code
 * sorts ascending by the chosen column, and its negative sorts descending by the same column.
 * Article codes sort numerically when every remaining code parses as an int, and as text
 * otherwise. When no filter is given and no sort case applies, the caller's own list instance is
 * returned.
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
        /// <summary>
        /// Sort codes here are 1 for article code, 2 for row id, 3 for total quantity and 8 for net
        /// display price, with negatives for descending; 9 and -9 leave the order as it is, and any
        /// other value matches no case and also leaves it unchanged.
        /// </summary>
        public static List<RigaOrdine> GetListaRigheNonInoltrati_OrdinamentiFiltro(List<RigaOrdine> ListaRighe, string filtro, int TipoOrdinamento)
        {

            ///Attraverso gli int pilotiamo l'ordinamento all'interno della proc Inoltro per cui nn partiamo con lo 0
            /// 1 -  Cod.Articolo           1 - Codice Articolo             
            /// 2 -  N. Riga                2 - Riga Ordine
            /// 3 -  Q.tà Tot.              3 - Quantità TOTALE 
            /// 8 -  TOT.                   7 - TOT val


            int dummy;
            List<RigaOrdine> ListaFiltrata = new List<RigaOrdine>();
            ListaFiltrata = ListaRighe;


            String[] arrayFiltro = null;
            if (!String.IsNullOrEmpty(filtro))
            {
                List<RigaOrdine> ListaRigheFiltrata = new List<RigaOrdine>();

                Regex invalidFileNameChars = new Regex("[^*#\\w]");

                // The filter is trimmed and uppercased as a whole, so in "a, b" the second term
                // becomes " B" and keeps its leading space.
                filtro = filtro.Trim().ToUpper();

                if (filtro.Contains(","))
                {
                    // Splitting on commas turns "A,B" into two terms; a filter without a comma
                    // becomes a one-element array, so the same loop handles both.
                    arrayFiltro = filtro.Split(new char[] { ',' });
                }
                else
                {
                    arrayFiltro = new string[1];
                    arrayFiltro[0] = filtro;
                }

                // Each term starts a fresh result list that then replaces ListaFiltrata, so every
                // term works on the output of the previous one.
                foreach (String s in arrayFiltro)
                {
                    ListaRigheFiltrata = new List<RigaOrdine>();

                    foreach (RigaOrdine r in ListaFiltrata)
                    {
                    }

                    ListaFiltrata = ListaRigheFiltrata;
                }
            }

            bool EsisteStringa = false;

            // True as soon as one code in the filtered list fails int.TryParse; dummy only
            // receives the discarded parse result. It decides between text and numeric ordering of
            // article codes in cases 1 and -1.
            EsisteStringa = ListaFiltrata.Where(x => !int.TryParse(x.art.Codice, out dummy)).Count() > 0;

            //ORDINAMENTI
            switch (TipoOrdinamento)
            {
                //1
                case 1:
                    // With codes "10", "9" and "2", all numeric, the int path gives 2, 9, 10; if
                    // one code were "A1", all codes sort as text, giving "10", "2", "9", "A1".
                    if (EsisteStringa)
                    {
                        ListaFiltrata = ListaFiltrata.OrderBy(x => x.art.Codice).ToList();
                    }
                    else
                    {
                        // int.Parse cannot fail here because EsisteStringa is false only when
                        // every code has already passed int.TryParse.
                        ListaFiltrata = ListaFiltrata.OrderBy(x => int.Parse(x.art.Codice)).ToList();
                    }
                    break;

                //2
                case 2:
                    // OrderBy is stable, so rows with equal keys keep their relative order from
                    // the filter step.
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.IdRiga).ToList();
                    break;

                //3
                case 3:
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.QtaTotale).ToList();
                    break;

                //4
                //IMPONIBILE
                case 8:
                    // Reads PrezzaturaImputata on every row, so each row needs it set for this
                    // sort and for -8.
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                    break;

                case -1:
                    if (EsisteStringa)
                    {
                        ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.art.Codice).ToList();
                    }
                    else
                    {
                        ListaFiltrata = ListaFiltrata.OrderByDescending(x => int.Parse(x.art.Codice)).ToList();
                    }
                    break;

                case -2:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.IdRiga).ToList();
                    break;

                case -3:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.QtaTotale).ToList();
                    break;

                //IMPONIBILE
                case -8:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                    break;

                // 9 and -9 are accepted codes that keep the current order unchanged.
                case -9:
                    break;

                case 9:
                    break;

            }

            // With no filter and a code that does not sort, this is the same list object the
            // caller passed in, so later changes to it show in the caller's list.
            return ListaFiltrata;
        }






        /// <summary>
        /// Forwarded-row variant with codes 1 for article code, 2 for row id, 3 for unit of
        /// measure, 4 for net display price, 5 for Valore, 6 for ValoreQuantitaSaldata, 7 for
        /// ValoreQuantitaBollettata, 8 for ValoreQuantitaResidua and 9 for ValoreQuantitaEvadibile;
        /// negatives reverse each one, and 10, -10 or unlisted codes keep the order.
        /// </summary>
        public static List<RigaOrdine> GetListaRigheInoltrati_OrdinamentiFiltro(List<RigaOrdine> ListaRighe, string filtro, int TipoOrdinamento)
        {

            ///Attraverso gli int pilotiamo l'ordinamento all'interno della proc Inoltro per cui nn partiamo con lo 0
            /// 1 -  Cod.Articolo           1 - Codice Articolo             
            /// 2 -  N. Riga                2 - Riga Ordine
            /// 3 -  um                     3 - UM
            /// 4 -  prezzo                 4 - Prezzo di Vend
            /// 5 -  val                    5 - Da Bollettare sui Saldi
            /// 6 -  val                    6 - Da Bollettare sulle Bollettate
            /// 7 -  val                    7 - Da Bollettare sulle Residue
            /// 8 -  val                    8 - Da Bollettare su Evadibility


            int dummy;
            List<RigaOrdine> ListaFiltrata = new List<RigaOrdine>();
            ListaFiltrata = ListaRighe;

            String[] arrayFiltro = null;

            if (!String.IsNullOrEmpty(filtro))
            {
                List<RigaOrdine> ListaRigheFiltrata = new List<RigaOrdine>();

                // The pattern matches any character that is not *, # or a word character, and it
                // is passed with each term to Utility.IsStringRegEx.
                Regex invalidFileNameChars = new Regex("[^*#\\w]");

                filtro = filtro.Trim().ToUpper();

                if (filtro.Contains(","))
                {
                    arrayFiltro = filtro.Split(new char[] { ',' });
                }
                else
                {
                    arrayFiltro = new string[1];
                    arrayFiltro[0] = filtro;
                }

                foreach (String s in arrayFiltro)
                {
                    ListaRigheFiltrata = new List<RigaOrdine>();

                    foreach (RigaOrdine r in ListaFiltrata)
                    {
                        // A row stays when the term is accepted against either its article code or
                        // its description, so the terms combine as AND while the two fields
                        // combine as OR. A filter "VITE,M8" keeps only rows accepted for both
                        // terms, each one in either field.
                        if (Utility.IsStringRegEx(r.art.Codice, s, invalidFileNameChars)
                            || Utility.IsStringRegEx(r.art.Descrizione, s, invalidFileNameChars))
                        {
                            ListaRigheFiltrata.Add(r);
                        }
                    }

                    ListaFiltrata = ListaRigheFiltrata;
                }
            }


            bool EsisteStringa = false;

            // Same check as in the non-forwarded variant, computed after filtering, so only the
            // rows left decide between text and numeric ordering.
            EsisteStringa = ListaFiltrata.Where(x => !int.TryParse(x.art.Codice, out dummy)).Count() > 0;
            
            //ORDINAMENTI
            switch (TipoOrdinamento)
            {
                //1
                case 1:
                    if (EsisteStringa)
                    {
                        ListaFiltrata = ListaFiltrata.OrderBy(x => x.art.Codice).ToList();
                    }
                    else
                    {
                        ListaFiltrata = ListaFiltrata.OrderBy(x => int.Parse(x.art.Codice)).ToList();
                    }
                    break;

                //2
                case 2:
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.IdRiga).ToList();
                    break;

                //3
                case 3:
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.art.UM).ToList();
                    break;

                //4
                //PREZZO
                case 4:
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                    break;

                //5
                //IMPONIBILE
                case 5:
                    // Sorts by element 0 of Valore, so each row needs a non-empty Valore for this
                    // case and for -5; cases 6 to 9 likewise take element 0 of their own
                    // collections.
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.Valore[0]).ToList();
                    break;

                //6
                //IMPONIBILE
                case 6:
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.ValoreQuantitaSaldata[0]).ToList();
                    break;

                //7
                //IMPONIBILE
                case 7:
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.ValoreQuantitaBollettata[0]).ToList();
                    break;

                //8
                //IMPONIBILE
                case 8:
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.ValoreQuantitaResidua[0]).ToList();
                    break;

                //9
                //IMPONIBILE
                case 9:
                    ListaFiltrata = ListaFiltrata.OrderBy(x => x.ValoreQuantitaEvadibile[0]).ToList();
                    break;


                // Descending mirror of case 1, still choosing text or numeric keys by
                // EsisteStringa.
                case -1:
                    if (EsisteStringa)
                    {
                        ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.art.Codice).ToList();
                    }
                    else
                    {
                        ListaFiltrata = ListaFiltrata.OrderByDescending(x => int.Parse(x.art.Codice)).ToList();
                    }
                    break;

                case -2:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.IdRiga).ToList();
                    break;

                case -3:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.art.UM).ToList();
                    break;
                //PREZZO
                case -4:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                    break;

                //IMPONIBILE
                case -5:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.Valore[0]).ToList();
                    break;

                //IMPONIBILE
                case -6:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.ValoreQuantitaSaldata[0]).ToList();
                    break;

                //IMPONIBILE
                case -7:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.ValoreQuantitaBollettata[0]).ToList();
                    break;

                //IMPONIBILE
                case -8:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.ValoreQuantitaResidua[0]).ToList();
                    break;

                //IMPONIBILE
                case -9:
                    ListaFiltrata = ListaFiltrata.OrderByDescending(x => x.ValoreQuantitaEvadibile[0]).ToList();
                    break;

                // 10 and -10 are accepted codes that leave the rows in their filtered order.
                case -10:
                    break;

                case 10:
                    break;

            }

            // A new list when a filter or a sort ran; otherwise the caller's own list.
            return ListaFiltrata;
        }


    }
}

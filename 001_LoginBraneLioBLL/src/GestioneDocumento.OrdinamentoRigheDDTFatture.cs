/*
 * Filters and sorts lists of RigaDDT rows for display: one method serves delivery-note rows and
 * one serves invoice rows, and both apply the same logic. An optional comma-separated filter first
 * narrows the rows by matching each piece against the article code or description. A signed
 * integer then picks a sort key, with the sign choosing the direction. Neither method touches
 * shared state, and each row of the result is one of the instances passed in.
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
            /// Returns the rows kept by the filter, sorted by the key that TipoOrdinamento selects.
            /// For example, 3 sorts by PkRigaOrdineProvenienza ascending, -3 sorts by it
            /// descending, and 9, -9 or any unlisted value leaves the filtered order as it is.
            /// </summary>
            public static List<RigaDDT> GetListaRigheDDT_OrdinamentiFiltro(List<RigaDDT> ListaRighe, string filtro, int TipoOrdinamento)
            {
                // Used only as the required out target of int.TryParse in the code-type check
                // below, and its value is never read.
                int dummy;

                ///filtro
                List<RigaDDT> righeDDT = new List<RigaDDT>();
                // righeDDT starts as the caller's own list, so with no filter and no sort case the
                // same instance is returned; the filter and sort cases build new lists instead.
                righeDDT = ListaRighe;
                string[] arrayFiltro = null;
                // A null or empty filter skips filtering entirely, so every row goes on to
                // sorting.
                if (!string.IsNullOrEmpty(filtro))
                {
                    List<RigaDDT> righeFiltrate = new List<RigaDDT>();

                    Regex charsToFilter = new Regex("[^*#\\w]");
                    // Trimming and upper-casing apply to the whole string before any split, so the
                    // pieces produced by the split are not trimmed one by one.
                    filtro = filtro.Trim().ToUpper();

                    // A filter of "VITE,M8" yields the two pieces "VITE" and "M8", while a filter
                    // with no comma becomes a single-piece array.
                    if (filtro.Contains(","))
                    {
                        arrayFiltro = filtro.Split(',');
                    }
                    else
                    {
                        arrayFiltro = new string[1];
                        arrayFiltro[0] = filtro;
                    }

                    // Each piece filters the survivors of the previous piece, so a row is kept
                    // only if it matches every piece, not just any one.
                    foreach (string filtroSpezzo in arrayFiltro)
                    {
                        // A new list is built for each piece so that the list being enumerated is
                        // never modified during the loop.
                        righeFiltrate = new List<RigaDDT>();

                        foreach (RigaDDT riga in righeDDT)
                        {
                            // The row passes when Utility.IsStringRegEx returns true for either
                            // the code or the description, given the piece and the shared
                            // charsToFilter pattern.
                            if (Utility.IsStringRegEx(riga.art.Codice, filtroSpezzo, charsToFilter) || Utility.IsStringRegEx(riga.art.Descrizione, filtroSpezzo, charsToFilter))
                            {
                                righeFiltrate.Add(riga);
                            }
                        }

                        righeDDT = righeFiltrate;
                    }
                }

                bool codiceAlfanumerico = false;
                // The check runs on the filtered rows, so rows that the filter removed do not
                // affect how codes are compared. An empty list gives false.
                codiceAlfanumerico = righeDDT.Where(x => !int.TryParse(x.art.Codice, out dummy)).Count() > 0;

                ///ordinamento
                switch (TipoOrdinamento)
                {
                    // With codes "10", "9" and "100", all numeric, the order is 9, 10, 100; if any
                    // one code is non-numeric, every code is compared as a string, giving "10",
                    // "100", "9".
                    case 1:
                        if (codiceAlfanumerico)
                        {
                            righeDDT = righeDDT.OrderBy(x => x.art.Codice).ToList();
                        }
                        else
                        {
                            // This branch is taken only when every remaining code parsed with
                            // int.TryParse, so int.Parse here does not see a code that failed that
                            // check.
                            righeDDT = righeDDT.OrderBy(x => int.Parse(x.art.Codice)).ToList();
                        }
                        break;

                    case 2:
                        righeDDT = righeDDT.OrderBy(x => x.IdRiga).ToList();
                        break;

                    case 3:
                        righeDDT = righeDDT.OrderBy(x => x.PkRigaOrdineProvenienza).ToList();
                        break;

                    case 4:
                        righeDDT = righeDDT.OrderBy(x => x.art.UM).ToList();
                        break;

                    case 5:
                        righeDDT = righeDDT.OrderBy(x => x.QuantitaImputata).ToList();
                        break;

                    case 6:
                        righeDDT = righeDDT.OrderBy(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                        break;

                    case 7:
                        // Cases 7 and 8 sort on elements 0 and 2 of the row's Valore collection,
                        // so each row needs at least three elements there for case 8.
                        righeDDT = righeDDT.OrderBy(x => x.Valore[0]).ToList();
                        break;

                    case 8:
                        righeDDT = righeDDT.OrderBy(x => x.Valore[2]).ToList();
                        break;

                    // Each negative value mirrors the positive case with the same number, using
                    // the same key and the same string-or-number choice, but in descending order.
                    case -1:
                        if (codiceAlfanumerico)
                        {
                            righeDDT = righeDDT.OrderByDescending(x => x.art.Codice).ToList();
                        }
                        else
                        {
                            righeDDT = righeDDT.OrderByDescending(x => int.Parse(x.art.Codice)).ToList();
                        }
                        break;

                    case -2:
                        righeDDT = righeDDT.OrderByDescending(x => x.IdRiga).ToList();
                        break;

                    case -3:
                        righeDDT = righeDDT.OrderByDescending(x => x.PkRigaOrdineProvenienza).ToList();
                        break;

                    case -4:
                        righeDDT = righeDDT.OrderByDescending(x => x.art.UM).ToList();
                        break;

                    case -5:
                        righeDDT = righeDDT.OrderByDescending(x => x.QuantitaImputata).ToList();
                        break;

                    case -6:
                        righeDDT = righeDDT.OrderByDescending(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                        break;

                    case -7:
                        righeDDT = righeDDT.OrderByDescending(x => x.Valore[0]).ToList();
                        break;

                    case -8:
                        righeDDT = righeDDT.OrderByDescending(x => x.Valore[2]).ToList();
                        break;

                    // Values 9 and -9, like any value not listed here, fall through without
                    // sorting and return the filtered list in its incoming order.
                    case -9:
                    case 9:
                        break;
                }
                // Every sort case returns a new list built by ToList, and LINQ ordering is stable,
                // so rows with equal keys keep their filtered order.
                return righeDDT;
            }


            /// <summary>
            /// Applies to invoice rows the same filter pieces, the same code-type check and the
            /// same signed sort codes as the delivery-note method above, and also takes and returns
            /// RigaDDT rows.
            /// </summary>
            public static List<RigaDDT> GetListaRigheFatture_OrdinamentiFiltro(List<RigaDDT> ListaRighe, string filtro, int TipoOrdinamento)
            {
            int dummy;

            ///filtro
            List<RigaDDT> righeFattura = new List<RigaDDT>();
            // Without a filter or a sort, the caller's own list instance comes back rather than a
            // copy.
            righeFattura = ListaRighe;
            string[] arrayFiltro = null;
            if (!string.IsNullOrEmpty(filtro))
            {
                List<RigaDDT> righeFiltrate = new List<RigaDDT>();

                Regex charsToFilter = new Regex("[^*#\\w]");
                filtro = filtro.Trim().ToUpper();

                if (filtro.Contains(","))
                {
                    arrayFiltro = filtro.Split(',');
                }
                else
                {
                    arrayFiltro = new string[1];
                    arrayFiltro[0] = filtro;
                }

                // As above, the pieces are applied one after another, so each piece narrows what
                // the previous pieces left.
                foreach (string filtroSpezzo in arrayFiltro)
                {
                    righeFiltrate = new List<RigaDDT>();

                    foreach (RigaDDT riga in righeFattura)
                    {
                        if (Utility.IsStringRegEx(riga.art.Codice, filtroSpezzo, charsToFilter) || Utility.IsStringRegEx(riga.art.Descrizione, filtroSpezzo, charsToFilter))
                        {
                            righeFiltrate.Add(riga);
                        }
                    }

                    righeFattura = righeFiltrate;
                }
            }

            bool codiceAlfanumerico = false;
            // This check also looks only at the rows that survived the filter, and it decides
            // whether cases 1 and -1 compare codes as text or as integers.
            codiceAlfanumerico = righeFattura.Where(x => !int.TryParse(x.art.Codice, out dummy)).Count() > 0;

            ///ordinamento
            switch (TipoOrdinamento)
            {
                case 1:
                    if (codiceAlfanumerico)
                    {
                        righeFattura = righeFattura.OrderBy(x => x.art.Codice).ToList();
                    }
                    else
                    {
                        righeFattura = righeFattura.OrderBy(x => int.Parse(x.art.Codice)).ToList();
                    }
                    break;

                case 2:
                    righeFattura = righeFattura.OrderBy(x => x.IdRiga).ToList();
                    break;

                case 3:
                    righeFattura = righeFattura.OrderBy(x => x.PkRigaOrdineProvenienza).ToList();
                    break;

                case 4:
                    righeFattura = righeFattura.OrderBy(x => x.art.UM).ToList();
                    break;

                case 5:
                    righeFattura = righeFattura.OrderBy(x => x.QuantitaImputata).ToList();
                    break;

                case 6:
                    righeFattura = righeFattura.OrderBy(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                    break;

                case 7:
                    righeFattura = righeFattura.OrderBy(x => x.Valore[0]).ToList();
                    break;

                case 8:
                    righeFattura = righeFattura.OrderBy(x => x.Valore[2]).ToList();
                    break;

                // Reverses case 1 for invoice rows, so numeric codes "9", "10" and "100" come out
                // as 100, 10, 9.
                case -1:
                    if (codiceAlfanumerico)
                    {
                        righeFattura = righeFattura.OrderByDescending(x => x.art.Codice).ToList();
                    }
                    else
                    {
                        righeFattura = righeFattura.OrderByDescending(x => int.Parse(x.art.Codice)).ToList();
                    }
                    break;

                case -2:
                    righeFattura = righeFattura.OrderByDescending(x => x.IdRiga).ToList();
                    break;

                case -3:
                    righeFattura = righeFattura.OrderByDescending(x => x.PkRigaOrdineProvenienza).ToList();
                    break;

                case -4:
                    righeFattura = righeFattura.OrderByDescending(x => x.art.UM).ToList();
                    break;

                case -5:
                    righeFattura = righeFattura.OrderByDescending(x => x.QuantitaImputata).ToList();
                    break;

                case -6:
                    righeFattura = righeFattura.OrderByDescending(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
                    break;

                case -7:
                    righeFattura = righeFattura.OrderByDescending(x => x.Valore[0]).ToList();
                    break;

                case -8:
                    righeFattura = righeFattura.OrderByDescending(x => x.Valore[2]).ToList();
                    break;

                // No sort is applied for 9, -9 or unlisted codes, so the result keeps the order
                // that filtering produced.
                case -9:
                case 9:
                    break;
            }
            // Callers get either the original list, when no filter or sort changed it, or a newly
            // built list.
            return righeFattura;
        }
    }
    }

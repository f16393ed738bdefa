/*
 * Narrows a list of order headers by one or more comma-separated search terms, then sorts what
 * remains according to a numeric sort code. The terms apply one after another, so each term
 * filters the result of the previous one. A header passes a term when its customer code, customer
 * description or full address satisfies Utility.IsStringRegEx. Positive sort codes sort ascending
 * and their negatives sort descending on the same key. Customer and agent codes are compared as
 * integers only when every code in the filtered list parses as one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Cerved;
using Login.BraneLio.Entity;
using System.Text.RegularExpressions;


namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {

        public static List<TestataOrdine> GetListaTestateNonInoltrati_OrdinamentiFiltro(List<TestataOrdine> ListaTestate, string filtro, int TipoOrdinamento)
        {
            int dummy;
            List<TestataOrdine> listTestataOrdine = new List<TestataOrdine>();
            // The new list is replaced at once, so this variable refers to the caller's own list.
            // With an empty filter and an unrecognised sort code, that same instance is returned.
            listTestataOrdine = ListaTestate;

            string[] filtri = null;

            #region Filtro per codice o descrizione cliente

            if (!string.IsNullOrEmpty(filtro))
            {
                List<TestataOrdine> testateFiltrate = new List<TestataOrdine>();
                // The pattern matches any character other than '*', '#' or a word character. It is
                // built once and passed to every helper call.
                Regex regIsCheck = new Regex(@"[^*#\w]");

                // Trimming and upper-casing happen before the split, so spaces after a comma stay
                // in the following term. For example, "rossi, milano" yields "ROSSI" and "
                // MILANO".
                filtro = filtro.Trim().ToUpper();

                if (filtro.Contains(","))
                {
                    // Split keeps empty entries, so "ROSSI," also produces an empty second term
                    // that is tested like any other.
                    filtri = filtro.Split(',');
                }
                else
                {
                    filtri = new string[1];
                    filtri[0] = filtro;
                }

                foreach (string f in filtri)
                {
                    // Each term starts from an empty result, and only the headers kept by earlier
                    // terms are scanned. With "ROSSI,MILANO", a header survives only if it matches
                    // both terms.
                    testateFiltrate = new List<TestataOrdine>();
                    foreach (TestataOrdine testata in listTestataOrdine)
                    {
                        if (Utility.IsStringRegEx(testata.ClienteDoc.Codice, f, regIsCheck) ||
                            Utility.IsStringRegEx(testata.ClienteDoc.Descrizione, f, regIsCheck) ||
                            Utility.IsStringRegEx(testata.IndirizzoDoc.IndirizzoCompleto, f, regIsCheck))
                        {
                            testateFiltrate.Add(testata);
                        }
                    }
                    // This replaces the working list with the matches for the current term. If a
                    // term matches nothing, later terms scan an empty list and the result is
                    // empty.
                    listTestataOrdine = testateFiltrate;
                }
            }
            #endregion

            #region Ordinamenti

            bool ClienteNotNumber = false;
            bool AgenteNotNumber = false;

            // A single non-numeric code switches the whole key to string comparison. Codes "10"
            // and "9" sort numerically as 9, 10, but with an extra code "A1" they sort as strings:
            // "10", "9", "A1". The variable dummy only receives the unused parse result. With an
            // empty list, both flags stay false.
            ClienteNotNumber = listTestataOrdine.Where(x => !int.TryParse(x.ClienteDoc.Codice, out dummy)).Count() > 0;
            AgenteNotNumber = listTestataOrdine.Where(x => !int.TryParse(x.AgenteDoc.Codice, out dummy)).Count() > 0;

            // OrderBy and OrderByDescending are stable, so headers with equal keys keep their
            // filtered order.
            switch (TipoOrdinamento)
            {
                case 1: //codice-cliente-aummentativo
                    if (ClienteNotNumber)
                    {
                        listTestataOrdine = listTestataOrdine.OrderBy(x => x.ClienteDoc.Codice).ToList();
                    }
                    else
                    {
                        listTestataOrdine = listTestataOrdine.OrderBy(x => Int32.Parse(x.ClienteDoc.Codice)).ToList();
                    }
                    break;
                // Cases 2 and 10 sort on the same key, as do their negatives, -2 and -10.
                case 2: //agg-ultimo-crescente
                    listTestataOrdine = listTestataOrdine.OrderBy(x => x.DataOraUltimoAggiornamento).ToList();
                    break;
                case 3: //codice-agente-aummentativo
                    if (AgenteNotNumber)
                    {
                        listTestataOrdine = listTestataOrdine.OrderBy(x => x.AgenteDoc.Codice).ToList();
                    }
                    else
                    {
                        listTestataOrdine = listTestataOrdine.OrderBy(x => Int32.Parse(x.AgenteDoc.Codice)).ToList();
                    }
                    break;
                case 4: //numero-iu-aummentativo
                    listTestataOrdine = listTestataOrdine.OrderBy(x => x.IDElaborazione).ToList();
                    break;
                case 5: //numero-righe-aummentativo
                    listTestataOrdine = listTestataOrdine.OrderBy(x => x.NrRighe).ToList();
                    break;
                case 6: //tipo-saldo-aummentativo
                    listTestataOrdine = listTestataOrdine.OrderBy(x => x.TipoSaldoOrdine).ToList();
                    break;
                case 7: //data-evasione-aummentativo
                    listTestataOrdine = listTestataOrdine.OrderBy(x => x.DataConsegna).ToList();
                    break;
                case 8: //imponibile-documento-aummentativo
                    // Cases 8 and -8 read TotaliDocumento at index 0, and cases 9 and -9 read
                    // index 2. Every header in the list must have entries at those positions.
                    listTestataOrdine = listTestataOrdine.OrderBy(x => x.TotaliDocumento[0]).ToList();
                    break;
                case 9: //importo-iva-aummentativo
                    listTestataOrdine = listTestataOrdine.OrderBy(x => x.TotaliDocumento[2]).ToList();
                    break;
                case 10: // agg-ultimo-crescente
                    listTestataOrdine = listTestataOrdine.OrderBy(x => x.DataOraUltimoAggiornamento).ToList();
                    break;
                case -1: //codice-cliente-decrescente
                    if (ClienteNotNumber)
                    {
                        listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.ClienteDoc.Codice).ToList();
                    }
                    else
                    {
                        listTestataOrdine = listTestataOrdine.OrderByDescending(x => Int32.Parse(x.ClienteDoc.Codice)).ToList();
                    }
                    break;
                case -2: //agg-ultimo-decrescente
                    listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.DataOraUltimoAggiornamento).ToList();
                    break;
                case -3: //codice-agente-decrescente
                    if (AgenteNotNumber)
                    {
                        listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.AgenteDoc.Codice).ToList();
                    }
                    else
                    {
                        listTestataOrdine = listTestataOrdine.OrderByDescending(x => Int32.Parse(x.AgenteDoc.Codice)).ToList();
                    }
                    break;
                case -4: //numero-iu-decrescente
                    listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.IDElaborazione).ToList();
                    break;
                case -5: //numero-righe-decrescente
                    listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.NrRighe).ToList();
                    break;
                case -6: //tipo-saldo-decrescente
                    listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.TipoSaldoOrdine).ToList();
                    break;
                case -7: //data-evasione-decrescente
                    listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.DataConsegna).ToList();
                    break;
                case -8: //imponibile-documento-decrescente
                    listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.TotaliDocumento[0]).ToList();
                    break;
                case -9: //importo-iva-decrescente
                    listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.TotaliDocumento[2]).ToList();
                    break;
                case -10: // agg-ultimo-decrescente
                    listTestataOrdine = listTestataOrdine.OrderByDescending(x => x.DataOraUltimoAggiornamento).ToList();
                    break;
                // Any other value, including 0, leaves the filtered order unchanged.
                default:
                    break;
            }
            #endregion

            // After filtering or sorting, the result is a new list. Otherwise it is the input list
            // itself.
            return listTestataOrdine;
        }


    }
}

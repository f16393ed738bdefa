/*
 * Narrows a list of order headers by a comma-separated text filter and then sorts it by the column
 * chosen with an integer code. Each filter term narrows the result of the term before it, so a
 * header must match every term to survive. A positive code sorts ascending and the matching
 * negative code sorts the same column descending. Client and agent codes are compared as numbers
 * only when every remaining code parses as an integer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio; 
using Login.BraneLio.Entity;
using Login.BraneLio.Cerved;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// TipoOrdinamento values 1 to 11 and -1 to -11 select a column; any other value, such as
        /// 0, leaves the order unchanged. With an empty filter and an unknown code, the caller's
        /// own list object is returned.
        /// </summary>
        public static List<TestataOrdine> GetListaTestateInoltrati_OrdinamentiFiltro(List<TestataOrdine> ListaTestate, string filtro, int TipoOrdinamento)
        {
            // Only serves as the out target for Int32.TryParse in the numeric checks below.
            int dummy;
            List<TestataOrdine> lstTestate = new List<TestataOrdine>();
            // The list just created is replaced by the input reference; filtering and sorting
            // build new lists, so the input list itself is not reordered.
            lstTestate = ListaTestate;
            string[] words = null;

            if (!string.IsNullOrEmpty(filtro))
            {
                List<TestataOrdine> testateFiltrate = new List<TestataOrdine>();
                // Passed to Utility.IsStringRegEx together with each term for every field
                // comparison.
                Regex r = new Regex("[^*#\\w]");

                // Trimming applies to the whole filter only, so in "ROSSI, MILANO" the second term
                // keeps its leading space.
                filtro = filtro.Trim().ToUpper();

                if (filtro.Contains(","))
                {
                    words = filtro.Split(',');
                }
                else
                {
                    words = new string[1];
                    words[0] = filtro;
                }

                // Terms are applied in sequence, so the matches work as AND across terms. For
                // example, "ROSSI,MILANO" keeps only headers matching ROSSI that also match
                // MILANO.
                foreach (string item in words)
                {
                    testateFiltrate = new List<TestataOrdine>();

                    foreach (TestataOrdine doc in lstTestate)
                    {
                        // Within one term, a match on the client code, the client description or
                        // the full address is enough to keep the header.
                        if (Utility.IsStringRegEx(doc.ClienteDoc.Codice, item, r) ||
                            Utility.IsStringRegEx(doc.ClienteDoc.Descrizione, item, r) ||
                            Utility.IsStringRegEx(doc.IndirizzoDoc.IndirizzoCompleto, item, r))
                        {
                            testateFiltrate.Add(doc);
                        }
                    }

                    // The next term searches only the headers kept by this one.
                    lstTestate = testateFiltrate;
                }
            }

            bool clienteStringa = false;
            bool agenteStringa = false;

            // Checked on the filtered list, so the same data can sort numerically or as text
            // depending on the filter. For example, codes "9", "10" and "100" sort numerically as
            // 9, 10, 100, but as text they sort as "10", "100", "9".
            clienteStringa = lstTestate.Where(x => !Int32.TryParse(x.ClienteDoc.Codice, out dummy)).Count() > 0;
            agenteStringa = lstTestate.Where(x => !Int32.TryParse(x.AgenteDoc.Codice, out dummy)).Count() > 0;

            switch (TipoOrdinamento)
            {
                //Acendete CODICE CLIENTE
                case 1:
                    if (clienteStringa)
                    {
                        lstTestate = lstTestate.OrderBy(x => x.ClienteDoc.Codice).ToList();
                    }
                    else
                    {
                        // Reached only when every code parsed, so Int32.Parse here cannot meet a
                        // non-numeric code from this list.
                        lstTestate = lstTestate.OrderBy(x => (Int32.Parse(x.ClienteDoc.Codice))).ToList();
                    }
                    break;
                //Acendete DATA
                case 2:
                    lstTestate = lstTestate.OrderBy(x => x.DataRegistrazione).ToList();
                    break;
                // Ordinati per Agente Crescente
                case 3:
                    if (agenteStringa)
                    {
                        lstTestate = lstTestate.OrderBy(x => x.AgenteDoc.Codice).ToList();
                    }
                    else
                    {
                        lstTestate = lstTestate.OrderBy(x => (Int32.Parse(x.AgenteDoc.Codice))).ToList();
                    }
                    break;
                //Ordina per NumeroDocumento
                case 4:
                    // The key is built as text, so the numbers compare character by character:
                    // "OC/10" comes before "OC/9".
                    lstTestate = lstTestate.OrderBy(x => (x.PkDocDefinitivo.CausaleDocumento + "/" + x.PkDocDefinitivo.NumeroDocumento.ToString())).ToList();
                    break;
                //Ordina per DataConsegna
                case 5:
                    lstTestate = lstTestate.OrderBy(x => x.DataConsegna).ToList();
                    break;
                //Ordina per Totale ordine
                case 6:
                    // Cases 6 to 10 each sort on the first element of the corresponding totals
                    // array.
                    lstTestate = lstTestate.OrderBy(x => x.TotaliDocumento[0]).ToList();
                    break;
                //Ordina per Ordinato
                case 7:
                    lstTestate = lstTestate.OrderBy(x => x.TotaliDocumentoQuantitaSaldata[0]).ToList();
                    break;
                //Ordina per Consegnato
                case 8:
                    lstTestate = lstTestate.OrderBy(x => x.TotaliDocumentoQuantitaConsegnata[0]).ToList();
                    break;
                //Ordina per Residuo
                case 9:
                    lstTestate = lstTestate.OrderBy(x => x.TotaliDocumentoQuantitaResidua[0]).ToList();
                    break;
                //Ordina per Giacenza
                case 10:
                    lstTestate = lstTestate.OrderBy(x => x.TotaliDocumentoQuantitaEvadibile[0]).ToList();
                    break;
                //Ordina per Note
                case 11:
                    // Booleans sort false before true, so headers without reports come first here,
                    // and last in case -11.
                    lstTestate = lstTestate.OrderBy(x => x.IsPresentiSegnalazioni).ToList();
                    break;


                //Decrescenti CODICE CLIENTE
                case -1:
                    // The negative cases mirror the positive ones, using the same keys with
                    // OrderByDescending.
                    if (clienteStringa)
                    {
                        lstTestate = lstTestate.OrderByDescending(x => x.ClienteDoc.Codice).ToList();
                    }
                    else
                    {
                        lstTestate = lstTestate.OrderByDescending(x => (Int32.Parse(x.ClienteDoc.Codice))).ToList();
                    }
                    break;
                //Decrescenti DATA
                case -2:
                    lstTestate = lstTestate.OrderByDescending(x => x.DataRegistrazione).ToList();
                    break;
                // Ordinati per Agente Descrescente
                case -3:
                    if (agenteStringa)
                    {
                        lstTestate = lstTestate.OrderByDescending(x => x.AgenteDoc.Codice).ToList();
                    }
                    else
                    {
                        lstTestate = lstTestate.OrderByDescending(x => (Int32.Parse(x.AgenteDoc.Codice))).ToList();
                    }
                    break;
                //Ordina per NumeroDocumento Decrescente
                case -4:
                    lstTestate = lstTestate.OrderByDescending(x => (x.PkDocDefinitivo.CausaleDocumento + "/" + x.PkDocDefinitivo.NumeroDocumento.ToString())).ToList();
                    break;
                //Ordina per DataConsegna
                case -5:
                    lstTestate = lstTestate.OrderByDescending(x => x.DataConsegna).ToList();
                    break;
                //Ordina per Totale ordine
                case -6:
                    lstTestate = lstTestate.OrderByDescending(x => x.TotaliDocumento[0]).ToList();
                    break;
                //Ordina per Ordinato
                case -7:
                    lstTestate = lstTestate.OrderByDescending(x => x.TotaliDocumentoQuantitaSaldata[0]).ToList();
                    break;
                //Ordina per Consegnato
                case -8:
                    lstTestate = lstTestate.OrderByDescending(x => x.TotaliDocumentoQuantitaConsegnata[0]).ToList();
                    break;
                //Ordina per Residuo
                case -9:
                    lstTestate = lstTestate.OrderByDescending(x => x.TotaliDocumentoQuantitaResidua[0]).ToList();
                    break;
                //Ordina per Giacenza
                case -10:
                    lstTestate = lstTestate.OrderByDescending(x => x.TotaliDocumentoQuantitaEvadibile[0]).ToList();
                    break;
                //Ordina per Note
                case -11:
                    lstTestate = lstTestate.OrderByDescending(x => x.IsPresentiSegnalazioni).ToList();
                    break;
            }

            // OrderBy and OrderByDescending are stable sorts, so headers with equal keys keep
            // their order from the filtered list.
            return lstTestate;

        }

    }
}

/*
 * Filters and sorts in-memory lists for two views: delivered documents (TestataDocumento) and
 * customer exposures (EsposizioneXVisualizzazione). Both public methods follow the same path. They
 * first narrow the list with a comma-separated text filter matched against the customer code and
 * description. Then they sort by an integer key compared against the matching enum, where positive
 * values mostly mean ascending and negative values descending. Neither method keeps state between
 * calls, and each returns the list it ends up with.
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
        /// TipoOrdinamento is compared against Ordinamenti values cast to int. A value that matches
        /// no case returns the list in its filtered order.
        /// </summary>
        public static List<TestataDocumento> GetConsegnato_OrdinamentoEFiltri(List<TestataDocumento> ListaTestateDocumenti, string filtro, int TipoOrdinamento)
        {
            List<TestataDocumento> ListaDocumenti = new List<TestataDocumento>();
            // The new list is replaced at once by the caller's list, so with no filter and no
            // matching sort case the same list instance is returned to the caller.
            ListaDocumenti = ListaTestateDocumenti;

            #region Filtri
            string[] parole = null;
            if (!string.IsNullOrEmpty(filtro))
            {
                List<TestataDocumento> ListaDocumentiUtilePerFiltri = new List<TestataDocumento>();

                Regex myRegEx = new Regex(@"[^*#\w]");
                // Trimming and uppercasing happen once, before the split, so the terms after the
                // first keep their own spaces. For example "ros, bia" becomes "ROS" and " BIA".
                filtro = filtro.Trim().ToUpper();
                if (filtro.Contains(","))
                {
                    parole = filtro.Split(',');
                }
                else
                {
                    parole = new string[1];
                    parole[0] = filtro;
                }
                // Each term narrows the result of the previous one, so a document must match every
                // term. With "ROS, BIA", a document is kept only if its code or description passes
                // the check for both. Once a term leaves nothing, later terms scan an empty list.
                foreach (string item in parole)
                {
                    // A fresh list per term keeps matches from an earlier term from carrying over
                    // into the next pass.
                    ListaDocumentiUtilePerFiltri = new List<TestataDocumento>();

                    foreach (TestataDocumento doc in ListaDocumenti)
                    {

                        // A document is kept if either the customer code or the description
                        // satisfies Utility.IsStringRegEx for the term with the shared regex.
                        if (Utility.IsStringRegEx(doc.ClienteDoc.Codice, item, myRegEx) || Utility.IsStringRegEx(doc.ClienteDoc.Descrizione, item, myRegEx))
                        {
                            ListaDocumentiUtilePerFiltri.Add(doc);
                        }

                    }
                    ListaDocumenti = ListaDocumentiUtilePerFiltri;
                }
            }
            #endregion

            #region ordinamento
            switch (TipoOrdinamento)
            {
                case (int)Ordinamenti.DaSbollinareASC:
                    ListaDocumenti = ListaDocumenti.OrderBy(x => x.PkDocDefinitivo.CausaleDocumento).ToList();
                    break;

                case (int)Ordinamenti.DaSbolinareDEC:
                    ListaDocumenti = ListaDocumenti.OrderBy(x => x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;

                case (int)Ordinamenti.DaSbollinareAscPerTipoDocumento:
                    ListaDocumenti = ListaDocumenti.OrderBy(x => x.PkDocDefinitivo.AnnoDocumento).ToList();
                    break;

                case (int)Ordinamenti.DaSbollinareAscPerData:
                    // LINQ ordering is stable, and ThenBy breaks ties on the registration date by
                    // document number. Two documents on the same day therefore come out in number
                    // order.
                    ListaDocumenti = ListaDocumenti.OrderBy(x => x.DataRegistrazione).ThenBy(x=> x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;

                case (int)Ordinamenti.DaSbollinareAscPerNrRighe:
                    ListaDocumenti = ListaDocumenti.OrderBy(x => x.NrRighe).ThenBy(x => x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;

                case (int)Ordinamenti.DaSbollinareAscPerPrezzo:
                    break;

                case (int)Ordinamenti.DaSbollinareDescPerTipoDocumento:
                    ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.PkDocDefinitivo.CausaleDocumento).ToList();
                    break;


                case (int)Ordinamenti.DaSbollinareDescPerNumeroDocumento:
                    ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;

                case (int)Ordinamenti.DaSbollinareDescPerAnnoDocumento:
                    ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.PkDocDefinitivo.AnnoDocumento).ToList();
                    break;

                case (int)Ordinamenti.DaSbollinareDescPerDataDocumento:
                    // The descending date sort also reverses the tie-break, so same-day documents
                    // run from the highest number down.
                    ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.DataRegistrazione).ThenByDescending(x => x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;

                case (int)Ordinamenti.DaSbollinareDescPerNrRighe:
                    ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.NrRighe).ThenByDescending(x => x.PkDocDefinitivo.NumeroDocumento).ToList();
                    break;

                case (int)Ordinamenti.DaSbollinareDescPerPrezzo:
                    break;
            }
            #endregion

            return ListaDocumenti;

        }

        /// <summary>
        /// The values are the integers callers pass as TipoOrdinamento. Positive values are matched
        /// as ascending sorts and negative values as descending sorts in
        /// GetConsegnato_OrdinamentoEFiltri.
        /// </summary>
        public enum Ordinamenti
        {
            DaSbollinareASC = 1,
            DaSbolinareDEC = 2,
            DaSbollinareAscPerTipoDocumento = 3,
            DaSbollinareAscPerData = 4,
            DaSbollinareAscPerNrRighe = 5,
            DaSbollinareAscPerPrezzo = 6,
            DaSbollinareDescPerTipoDocumento = -1,
            DaSbollinareDescPerNumeroDocumento = -2,
            DaSbollinareDescPerAnnoDocumento = -3,
            DaSbollinareDescPerDataDocumento = -4,
            DaSbollinareDescPerNrRighe = -5,
            DaSbollinareDescPerPrezzo = -6
        }

        #region Esposizioni
        /// <summary>
        /// Works like GetConsegnato_OrdinamentoEFiltri but reads the customer from Cli and the
        /// amounts from Esp. It sorts by the integer values of OrdinamentiEsposizione.
        /// </summary>
        public static List<EsposizioneXVisualizzazione> GetEsposizioni_OrdinamentoEFiltri(List<EsposizioneXVisualizzazione> ListaTotaleEsposizione, string filtro, int TipoOrdinamento)
        {
            // Used only as the out target of Int32.TryParse; the parsed value is discarded.
            int dummy;
            List<EsposizioneXVisualizzazione> ListaDocumenti = new List<EsposizioneXVisualizzazione>();
            ListaDocumenti = ListaTotaleEsposizione;

            #region Filtri
            string[] parole = null;
            if (!string.IsNullOrEmpty(filtro))
            {
                List<EsposizioneXVisualizzazione> ListaDocumentiUtilePerFiltri = new List<EsposizioneXVisualizzazione>();

                Regex myRegEx = new Regex(@"[^*#\w]");
                filtro = filtro.Trim().ToUpper();
                if (filtro.Contains(","))
                {
                    parole = filtro.Split(',');
                }
                else
                {
                    parole = new string[1];
                    parole[0] = filtro;
                }
                foreach (string item in parole)
                {
                    ListaDocumentiUtilePerFiltri = new List<EsposizioneXVisualizzazione>();

                    foreach (EsposizioneXVisualizzazione doc in ListaDocumenti)
                    {

                        // Matching uses Cli.Codice and Cli.Descrizione, the same two fields the
                        // document filter uses on ClienteDoc.
                        if (Utility.IsStringRegEx(doc.Cli.Codice, item, myRegEx) || Utility.IsStringRegEx(doc.Cli.Descrizione, item, myRegEx))
                        {
                            ListaDocumentiUtilePerFiltri.Add(doc);
                        }

                    }
                    ListaDocumenti = ListaDocumentiUtilePerFiltri;
                }
            }
            #endregion

            // Becomes true when at least one client code in the filtered list does not parse as a
            // 32-bit integer. For example, codes "12" and "A7" give true, and an empty list gives
            // false. It is computed after filtering, so it reflects only the surviving rows.
            bool codiceANumerico = false;
            codiceANumerico =ListaDocumenti.Where(x=> !Int32.TryParse(x.Cli.Codice, out dummy)).Count() > 0;


            #region ordinamento
            // Codes are sorted as strings in every case, so "10" comes before "9" in ascending
            // order. A value with no matching case leaves the filtered order unchanged.
            switch (TipoOrdinamento)
            {
                case (int)OrdinamentiEsposizione.esposizione_ClienteASC:
                    if (codiceANumerico)
                    {
                        ListaDocumenti = ListaDocumenti.OrderBy(x => x.Cli.Codice).ToList();
                    }
                    else
                    {
                        ListaDocumenti = ListaDocumenti.OrderBy(x => x.Cli.Codice).ToList();
                    }
                   
                    break;

                

                case (int)OrdinamentiEsposizione.esposizione_ragioneSociale_codiceCliente_ASC:
                    // Customers with the same company name are ordered by code, so equal
                    // descriptions still come out in a repeatable order.
                    ListaDocumenti = ListaDocumenti.OrderBy(x => x.Cli.Descrizione).ThenBy(x => x.Cli.Codice).ToList();
                    break;

                case (int)OrdinamentiEsposizione.esposizione_totaleEsposto_codiceCliente_ASC:
                    ListaDocumenti = ListaDocumenti.OrderBy(x => x.Esp.Totale).ThenBy(x => x.Cli.Codice).ToList();
                    break;

                case (int)OrdinamentiEsposizione.esposizione_fidoTotale_codiceCliente_ASC:
                    ListaDocumenti = ListaDocumenti.OrderBy(x => x.Esp.FidoTotale).ThenBy(x => x.Cli.Codice).ToList();
                    break;

                case (int)OrdinamentiEsposizione.esposizione_scaduto_codiceCliente_ASC:
                    // The sort key is the sum of the two overdue amounts. A customer with 100
                    // overdue on remittances and 50 on bills sorts as 150, below one with 160 on
                    // remittances alone.
                    ListaDocumenti = ListaDocumenti.OrderBy(x => x.Esp.EsposizioneRimessaScaduto + x.Esp.EsposizioneCambiariaScaduto).ThenBy(x => x.Cli.Codice).ToList();
                    break;

                case (int)OrdinamentiEsposizione.esposizione_ClienteDESC:
                    if (codiceANumerico)
                    {
                        ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.Cli.Codice).ToList();
                    }
                    else
                    {
                        ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.Cli.Codice).ToList();
                    }
                    break;

                case (int)OrdinamentiEsposizione.esposizione_ragioneSociale_codiceCliente_DESC:
                    ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.Cli.Descrizione).ThenByDescending(x => x.Cli.Codice).ToList();
                    break;

                case (int)OrdinamentiEsposizione.esposizione_totaleEsposto_codiceCliente_DESC:
                    ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.Esp.Totale).ThenByDescending(x => x.Cli.Codice).ToList();
                    break;

                case (int)OrdinamentiEsposizione.esposizione_fidoTotale_codiceCliente_DESC:
                    ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.Esp.FidoTotale).ThenByDescending(x => x.Cli.Codice).ToList();
                    break;

                case (int)OrdinamentiEsposizione.esposizione_scaduto_codiceCliente_DESC:
                    // The descending overdue sort also reverses the code tie-break, so equal
                    // totals list the highest code first.
                    ListaDocumenti = ListaDocumenti.OrderByDescending(x => x.Esp.EsposizioneRimessaScaduto + x.Esp.EsposizioneCambiariaScaduto).ThenByDescending(x => x.Cli.Codice).ToList();
                    break;
            }
            #endregion

            return ListaDocumenti;
            
        }
        /// <summary>
        /// Positive values 1 to 5 select ascending sorts and -1 to -5 the matching descending sorts
        /// in GetEsposizioni_OrdinamentoEFiltri.
        /// </summary>
        public enum OrdinamentiEsposizione
        {
            esposizione_ClienteASC = 1,
            esposizione_ragioneSociale_codiceCliente_ASC = 2,
            esposizione_totaleEsposto_codiceCliente_ASC = 3,
            esposizione_fidoTotale_codiceCliente_ASC = 4,
            esposizione_scaduto_codiceCliente_ASC = 5,
            esposizione_ClienteDESC = -1,
            esposizione_ragioneSociale_codiceCliente_DESC = -2,
            esposizione_totaleEsposto_codiceCliente_DESC = -3,
            esposizione_fidoTotale_codiceCliente_DESC = -4,
            esposizione_scaduto_codiceCliente_DESC = -5,
            esposizione_codiceCliente_ASC = 6,
            esposizione_codiceCliente_DESC = 7
        }
        #endregion

    }
}

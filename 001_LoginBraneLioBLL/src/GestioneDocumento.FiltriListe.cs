/*
 * Narrows in-memory lists of reduced articles, DDT rows, order headers and document headers by a
 * free-text filter, and counts headers per client from a list of order headers. Each filter method
 * uses one regex to strip from the searched fields every character that is not a letter, digit,
 * underscore, * or #, then looks for the upper-cased search terms in what is left. A comma splits
 * the filter into terms. When IsORorAND is false, each term narrows what the previous term left,
 * so every term must match; when it is true, a record is kept if any term matches. The header
 * methods first cut the list down by client and address code, and all filters hand their result
 * back through the ref list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Login.BraneLio.Entity;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Searches Codice, Descrizione and CodiceEsteso of each article. Both filtro and every
        /// Codice must be non-null, since filtro.Contains and Regex.Replace are called on them
        /// without a check. Descrizione and CodiceEsteso may be null or empty and are then skipped.
        /// Only the local listaDaFiltrare parameter is reassigned, so the caller's list object is
        /// never changed.
        /// </summary>
        public static void GetListaArticoloRidottoFiltrataPer(List<ArticoloRidotto> listaDaFiltrare,
                                                    string filtro, ref List<ArticoloRidotto> listaFiltata, bool IsORorAND)
        {
            string[] StringheDaCercare = null;
            // The pattern matches any single character that is not a word character, * or #.
            // Replacing with "" therefore turns a field like "AB-12 / X" into "AB12X". Only the
            // field side goes through it; the search term is just trimmed and upper-cased.
            Regex rex = new Regex("[^*#\\w]");
            if (filtro.Contains(","))
            {
                StringheDaCercare = filtro.Split(',');
                // AND mode: each term runs over the survivors of the previous term. Example:
                // "BUL,M8" first keeps the articles containing BUL, then only those among them
                // containing M8. An empty term, such as the one after the trailing comma in
                // "BUL,", matches every article because Contains("") is true, so that pass leaves
                // the list unchanged.
                if (!IsORorAND)
                {
                    foreach (string s in StringheDaCercare)
                    {
                        filtro = s.Trim().ToUpper();
                        // A fresh list is needed on every pass because listaDaFiltrare is pointed
                        // at the previous result below. Adding to that same list while the foreach
                        // walks it would throw, and matches would pile up across terms.
                        listaFiltata = new List<ArticoloRidotto>();
                        foreach (ArticoloRidotto r in listaDaFiltrare)
                        {
                            if ((rex.Replace(r.Codice, "").ToUpper().Contains(filtro))
                                || (!string.IsNullOrEmpty(r.Descrizione) && rex.Replace(r.Descrizione, "").ToUpper().Contains(filtro))
                                || (!string.IsNullOrEmpty(r.CodiceEsteso) && rex.Replace(r.CodiceEsteso, "").ToUpper().Contains(filtro))
                                )
                            {
                                listaFiltata.Add(r);
                            }
                        }
                        // After the last term, the ref argument holds the list built by that term.
                        // It is a new list, not the caller's original one.
                        listaDaFiltrare = listaFiltata;
                    }
                    return;
                }
                else
                {
                    // OR mode: an article is kept when at least one term, trimmed and upper-cased,
                    // occurs in one of its stripped fields. An empty term from "BUL," matches
                    // every article here, so the whole input comes back.
                    listaFiltata = listaDaFiltrare.Where(r =>
                                                          (StringheDaCercare.Any(par => (rex.Replace(r.Codice, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                              || (!string.IsNullOrEmpty(r.Descrizione) && rex.Replace(r.Descrizione, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                              || (!string.IsNullOrEmpty(r.CodiceEsteso) && rex.Replace(r.CodiceEsteso, "").ToUpper().Contains(par.Trim().ToUpper())))
                                                          )
                                                        ).ToList<ArticoloRidotto>();
                }
            }
            else
            {
                // Single-term branch: the term is upper-cased but not trimmed, so any leading or
                // trailing spaces stay part of it.
                filtro = filtro.ToUpper();
                foreach (ArticoloRidotto r in listaDaFiltrare)
                {
                    if ((rex.Replace(r.Codice, "").ToUpper().Contains(filtro))
                        || (!string.IsNullOrEmpty(r.Descrizione) && rex.Replace(r.Descrizione, "").ToUpper().Contains(filtro))
                        || (!string.IsNullOrEmpty(r.CodiceEsteso) && rex.Replace(r.CodiceEsteso, "").ToUpper().Contains(filtro))
                        )
                    {
                        // Unlike the comma branches, no new list is created here. Matches are
                        // appended to whatever list the caller passed in, so that list must be
                        // non-null, and any entries it already holds are kept.
                        listaFiltata.Add(r);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same three modes as the article filter to DDT rows. It searches six fields
        /// of the row's art object (Codice, Descrizione, DescrizioneArticoloCliente,
        /// CodiceArticoloCliente, CodiceEsterno, CodiceInterno) plus the row's StatoRiga and
        /// TipoRiga. r.art, art.Codice and art.CodiceInterno are used without a null check and must
        /// be set on every row; the other six fields are skipped when null or empty.
        /// </summary>
        public static void GetListaRigheDDTFiltrataPer(List<RigaDDT> listaDaFiltrare, string filtro, ref List<RigaDDT> listaFiltata, bool IsORorAND)
        {
            string[] StringheDaCercare = null;
            Regex rex = new Regex("[^*#\\w]");
            if (filtro.Contains(","))
            {
                StringheDaCercare = filtro.Split(',');
                if (!IsORorAND)
                {
                    foreach (string s in StringheDaCercare)
                    {
                        filtro = s.Trim().ToUpper();
                        listaFiltata = new List<RigaDDT>();
                        foreach (RigaDDT r in listaDaFiltrare)
                        {
                            if ((rex.Replace(r.art.Codice, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.art.Descrizione) && rex.Replace(r.art.Descrizione, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.art.DescrizioneArticoloCliente) && rex.Replace(r.art.DescrizioneArticoloCliente, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.art.CodiceArticoloCliente) && rex.Replace(r.art.CodiceArticoloCliente, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.art.CodiceEsterno) && rex.Replace(r.art.CodiceEsterno, "").ToUpper().Contains(filtro))
                                    || (rex.Replace(r.art.CodiceInterno, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.StatoRiga) && rex.Replace(r.StatoRiga, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.TipoRiga) && rex.Replace(r.TipoRiga, "").ToUpper().Contains(filtro))
                                )
                            {
                                listaFiltata.Add(r);
                            }
                        }
                        // Feeds this term's survivors into the next term, so the final list holds
                        // only rows that matched every term.
                        listaDaFiltrare = listaFiltata;
                    }
                    return;
                }
                else
                {
                    // A row is kept if any term appears in any of the eight fields. Each term is
                    // trimmed and upper-cased inside the lambda, again for every row it is tested
                    // against.
                    listaFiltata = listaDaFiltrare.Where(r =>
                                                          (StringheDaCercare.Any(par => (rex.Replace(r.art.Codice, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                              || (!string.IsNullOrEmpty(r.art.Descrizione) && rex.Replace(r.art.Descrizione, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                              || (!string.IsNullOrEmpty(r.art.DescrizioneArticoloCliente) && rex.Replace(r.art.DescrizioneArticoloCliente, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                              || (!string.IsNullOrEmpty(r.art.CodiceArticoloCliente) && rex.Replace(r.art.CodiceArticoloCliente, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                              || (!string.IsNullOrEmpty(r.art.CodiceEsterno) && rex.Replace(r.art.CodiceEsterno, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                              || (rex.Replace(r.art.CodiceInterno, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                              || (!string.IsNullOrEmpty(r.StatoRiga) && rex.Replace(r.StatoRiga, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                              || (!string.IsNullOrEmpty(r.TipoRiga) && rex.Replace(r.TipoRiga, "").ToUpper().Contains(par.Trim().ToUpper()))
                                                            )
                                                          )
                                                        ).ToList<RigaDDT>();
                }
            }
            else
            {
                // As in the article filter, this branch appends to the caller's list without
                // resetting it.
                filtro = filtro.ToUpper();
                foreach (RigaDDT r in listaDaFiltrare)
                {
                    if ((rex.Replace(r.art.Codice, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.art.Descrizione) && rex.Replace(r.art.Descrizione, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.art.DescrizioneArticoloCliente) && rex.Replace(r.art.DescrizioneArticoloCliente, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.art.CodiceArticoloCliente) && rex.Replace(r.art.CodiceArticoloCliente, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.art.CodiceEsterno) && rex.Replace(r.art.CodiceEsterno, "").ToUpper().Contains(filtro))
                                    || (rex.Replace(r.art.CodiceInterno, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.StatoRiga) && rex.Replace(r.StatoRiga, "").ToUpper().Contains(filtro))
                                    || (!string.IsNullOrEmpty(r.TipoRiga) && rex.Replace(r.TipoRiga, "").ToUpper().Contains(filtro))
                        )
                    {
                        listaFiltata.Add(r);
                    }
                }
            }
        }



        /// <summary>
        /// Filters order headers in two stages: first by exact client and address code, then by the
        /// text filter over client, address, document key, note and customer order fields. Unlike
        /// the two filters above, it always assigns a new list to the ref parameter, so the
        /// caller's list need not be initialised.
        /// </summary>
        public static void GetListaTestateFiltrataPer(List<TestataOrdine> listaDaFiltrare,
                                                    string filtro, ref List<TestataOrdine> listaFiltrata, bool IsORorAND,
                                                    string CodiceInternoCliente, string CodiceIndirizzo)
        {
            // Replaces the caller's list at once. The early return for an empty filter and each
            // later branch then assign yet another list to it.
            listaFiltrata = new List<TestataOrdine>();
            List<TestataOrdine> listaConFiltroClienteIndirizzo = new List<TestataOrdine>();

            // The address code is only applied inside this branch, so an address code passed
            // without a client code has no effect. Example: client "C01" with address "" keeps
            // every header of C01, and client "" with address "A2" keeps all headers.
            if (!string.IsNullOrEmpty(CodiceInternoCliente))
            {
                listaConFiltroClienteIndirizzo = listaDaFiltrare.Where(x => x.ClienteDoc.CodiceInterno == CodiceInternoCliente).ToList<TestataOrdine>();
                if (!string.IsNullOrEmpty(CodiceIndirizzo))
                {
                    listaConFiltroClienteIndirizzo = listaConFiltroClienteIndirizzo.Where(x => x.IndirizzoDoc.Codice == CodiceIndirizzo).ToList<TestataOrdine>();
                }
            }
            else
            {
                // Copies the input into a new list, so the narrowing below never touches the
                // caller's listaDaFiltrare.
                listaConFiltroClienteIndirizzo = listaDaFiltrare.Where(x => true).ToList<TestataOrdine>();
            }


            // With no filter text, the client/address result is returned as it is. A null filter
            // is caught here, before Trim would be called on it.
            if (string.IsNullOrEmpty(filtro))
            {
                listaFiltrata = listaConFiltroClienteIndirizzo;
                return;
            }

            string[] StringheDaCercare = null;
            listaFiltrata = new List<TestataOrdine>();
            Regex rex = new Regex("[^*#\\w]");
            // Trimming happens once on the whole filter, before splitting, so the split terms keep
            // their inner spaces. In "ROSSI, MI" the second term reaches Utility.IsStringRegEx as
            // " MI".
            filtro = filtro.Trim().ToUpper();
            if (filtro.Contains(","))
            {
                StringheDaCercare = filtro.Split(',');
            }
            else
            {
                // A filter without commas becomes a one-element array, so both modes below loop
                // over terms the same way.
                StringheDaCercare = new string[1];
                StringheDaCercare[0] = filtro;
            }

            //Verifiche Separate
            if (!IsORorAND)
            {
                // AND mode: each term scans the headers left by the previous term. A header
                // survives if the term matches at least one of the fourteen fields listed.
                // ClienteDoc, IndirizzoDoc and PkDocDefinitivo must be set on every header.
                // NotaDoc and the other members passed through ToString must not be null
                // references.
                foreach (string stringaSingolaDaCercare in StringheDaCercare)
                {
                    listaFiltrata = new List<TestataOrdine>();
                    foreach (TestataOrdine r in listaConFiltroClienteIndirizzo) // listeDaFiltrare automaticamente viene subito riempita con la ricerca cliente/indirizzo
                    {
                        if ((Utility.IsStringRegEx(r.ClienteDoc.Descrizione, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.ClienteDoc.Codice, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.IndirizzoDoc.CAP, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.IndirizzoDoc.Provincia, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.IndirizzoDoc.IndirizzoEsteso, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.IndirizzoDoc.Citta, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.IndirizzoDoc.Comune, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.IndirizzoDoc.Regione, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.IndirizzoDoc.Nazione, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.PkDocDefinitivo.CausaleDocumento, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.PkDocDefinitivo.NumeroDocumento.ToString(), stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.NotaDoc.ToString(), stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.SuffissoOrdineXcliente.ToString(), stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(r.IdOrdineXCliente.ToString(), stringaSingolaDaCercare, rex))
                            )
                        {
                            listaFiltrata.Add(r);
                        }
                    }
                    // The next term is matched only against this pass's survivors, and after the
                    // last term listaFiltrata is left holding them.
                    listaConFiltroClienteIndirizzo = listaFiltrata;
                }
                // Returning here stops the OR query below from overwriting the AND result. With
                // IsORorAND true, that query keeps a header when any term matches any of the same
                // fourteen fields.
                return;
            }

            //Verifiche Insieme

            listaFiltrata = listaConFiltroClienteIndirizzo.Where(t =>
                        (StringheDaCercare.Any(stringaSingolaDaCercare => ((Utility.IsStringRegEx(t.ClienteDoc.Descrizione, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.ClienteDoc.Codice, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.IndirizzoDoc.CAP, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.IndirizzoDoc.Provincia, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.IndirizzoDoc.IndirizzoEsteso, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.IndirizzoDoc.Citta, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.IndirizzoDoc.Comune, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.IndirizzoDoc.Regione, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.IndirizzoDoc.Nazione, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.PkDocDefinitivo.CausaleDocumento, stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.PkDocDefinitivo.NumeroDocumento.ToString(), stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.NotaDoc.ToString(), stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.SuffissoOrdineXcliente.ToString(), stringaSingolaDaCercare, rex))
                            || (Utility.IsStringRegEx(t.IdOrdineXCliente.ToString(), stringaSingolaDaCercare, rex))
                            )
                            )
                          )
                    ).ToList<TestataOrdine>();
        }

        /// <summary>
        /// Same two-stage filter, for document headers. The text search covers only the nine client
        /// and address fields; the document key, number, note and customer order values are not
        /// searched.
        /// </summary>
        public static void GetListaTestateDocumentoFiltrataPer(List<TestataDocumento> listaDaFiltrare,
                                           string filtro, ref List<TestataDocumento> listaFiltrata, bool IsORorAND,
                                           string CodiceInternoCliente, string CodiceIndirizzo)
        {
            listaFiltrata = new List<TestataDocumento>();
            List<TestataDocumento> listaConFiltroClienteIndirizzo = new List<TestataDocumento>();

            // As in the order-header filter, the address code only counts when a client code is
            // also given. Matching is exact string equality on CodiceInterno and on the address
            // Codice.
            if (!string.IsNullOrEmpty(CodiceInternoCliente))
            {
                listaConFiltroClienteIndirizzo = listaDaFiltrare.Where(x => x.ClienteDoc.CodiceInterno == CodiceInternoCliente).ToList<TestataDocumento>();
                if (!string.IsNullOrEmpty(CodiceIndirizzo))
                {
                    listaConFiltroClienteIndirizzo = listaConFiltroClienteIndirizzo.Where(x => x.IndirizzoDoc.Codice == CodiceIndirizzo).ToList<TestataDocumento>();
                }
            }
            else
            {
                listaConFiltroClienteIndirizzo = listaDaFiltrare.Where(x => true).ToList<TestataDocumento>();
            }


            if (string.IsNullOrEmpty(filtro))
            {
                listaFiltrata = listaConFiltroClienteIndirizzo;
                return;
            }

            string[] StringheDaCercare = null;
            listaFiltrata = new List<TestataDocumento>();
            Regex rex = new Regex("[^*#\\w]");
            // Same normalisation as for order headers: the whole filter is trimmed and
            // upper-cased, then split, and the split terms are not trimmed again.
            filtro = filtro.Trim().ToUpper();
            if (filtro.Contains(","))
            {
                StringheDaCercare = filtro.Split(',');
            }
            else
            {
                StringheDaCercare = new string[1];
                StringheDaCercare[0] = filtro;
            }

            //Verifiche Separate
            if (!IsORorAND)
            {
                foreach (string stringaSingolaDaCercare in StringheDaCercare)
                {
                    listaFiltrata = new List<TestataDocumento>();
                    foreach (TestataDocumento r in listaConFiltroClienteIndirizzo) // listeDaFiltrare automaticamente viene subito riempita con la ricerca cliente/indirizzo
                    {
                        // Nine fields are checked per header, so ClienteDoc and IndirizzoDoc must
                        // be set on every header that reaches this point.
                        if (Utility.IsStringRegEx(r.ClienteDoc.Descrizione, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(r.ClienteDoc.Codice, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(r.IndirizzoDoc.CAP, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(r.IndirizzoDoc.Provincia, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(r.IndirizzoDoc.IndirizzoEsteso, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(r.IndirizzoDoc.Citta, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(r.IndirizzoDoc.Comune, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(r.IndirizzoDoc.Regione, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(r.IndirizzoDoc.Nazione, stringaSingolaDaCercare, rex)
                            )
                        {
                            listaFiltrata.Add(r);
                        }
                    }
                    listaConFiltroClienteIndirizzo = listaFiltrata;
                }
                // Ends AND mode. With IsORorAND true, the query below instead keeps a header when
                // any term matches any of the nine fields.
                return;
            }

            //Verifiche Insieme

            listaFiltrata = listaConFiltroClienteIndirizzo.Where(t =>
                        (StringheDaCercare.Any(stringaSingolaDaCercare => ((Utility.IsStringRegEx(t.ClienteDoc.Descrizione, stringaSingolaDaCercare, rex)) ||
                            Utility.IsStringRegEx(t.ClienteDoc.Codice, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(t.IndirizzoDoc.CAP, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(t.IndirizzoDoc.Provincia, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(t.IndirizzoDoc.IndirizzoEsteso, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(t.IndirizzoDoc.Citta, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(t.IndirizzoDoc.Comune, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(t.IndirizzoDoc.Regione, stringaSingolaDaCercare, rex) ||
                            Utility.IsStringRegEx(t.IndirizzoDoc.Nazione, stringaSingolaDaCercare, rex)
                            )
                            )
                          )
                    ).ToList<TestataDocumento>();
        }

        /// <summary>
        /// Builds one Cliente per distinct client found in the order headers, with NumeroDocumenti
        /// set to how many headers belong to that client. Empty input gives an empty list.
        /// ClienteDoc must be non-null on every header.
        /// </summary>
        public static List<Cliente> GetListaCLientiFromListaTestate(List<TestataOrdine> listaDaFiltrare)
        {
            List<Cliente> listaClienti = new List<Cliente>();
            // Sorting happens before grouping, and grouping keeps groups in the order their first
            // element appears, so clients come out ordered by the Descrizione on their headers.
            // Example: headers for "Bianchi", "Rossi", "Bianchi" give Bianchi with 2, then Rossi
            // with 1.
            var Clienti = from td in listaDaFiltrare
                          orderby td.ClienteDoc.Descrizione
                          group td by new
                          {
                              // The key is an anonymous type, compared member by member across all
                              // five values. Two headers with the same CodiceInterno but a
                              // different RagioneSociale, Cognome, Nome or Codice therefore
                              // produce two separate clients.
                              td.ClienteDoc.CodiceInterno,
                              td.ClienteDoc.RagioneSociale,
                              td.ClienteDoc.Cognome,
                              td.ClienteDoc.Nome,
                              td.ClienteDoc.Codice
                          } into g
                          select new
                          {
                              ClienteDoc = g.Key,
                              NrOrdini = g.Count()
                          };

            foreach (var c in Clienti)
            {
                // Each Cliente is newly built from the key, so only these five fields and the
                // count are set. Descrizione, which drives the ordering, is not set here.
                listaClienti.Add(new Cliente()
                {
                    CodiceInterno = c.ClienteDoc.CodiceInterno,
                    RagioneSociale = c.ClienteDoc.RagioneSociale,
                    Cognome = c.ClienteDoc.Cognome,
                    Nome = c.ClienteDoc.Nome,
                    Codice = c.ClienteDoc.Codice,
                    NumeroDocumenti = c.NrOrdini
                });
            }
            return listaClienti;
        }



    }
}

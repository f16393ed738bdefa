/*
 * Builds the data for printing an order document and resolves row-type codes for a document
 * causal. One method turns the header into a single print header record, with totals and
 * descriptions looked up for port, agent and user. Another turns each order line into a print row
 * and computes its net amount with the currency's rounding settings. Several small methods choose
 * row types (text, gift, default) from the list the DAL returns for a causal, or read settings
 * from Ambiente.ParametriDAL. The filtering methods match order lines against a comma-separated
 * search string: characters other than letters, digits, underscore, '*' and '#' are removed, the
 * text is upper-cased and compared by substring. In AND mode each term narrows the set, and in OR
 * mode any one term is enough.
 */
#region Using directives

using Login.BraneLio.Entity;

using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Interface;
#endregion

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Loads the header, port, agent, user and document totals, then copies their fields into
        /// one TestataStampaOrdine and returns it as the only element of a new list.
        /// </summary>
        public static List<TestataStampaOrdine> GetTestataStampaOrdine(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc)
        {
            TestataStampaOrdine ts = new TestataStampaOrdine();
            TestataOrdine to = GetTestata(Ambiente, IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, false);
            Porto porto = GestioneListino.GetPortoFromListaPorti(Ambiente, to.CodicePorto);
            Agente agente = Ambiente.SoggettoDAL.GetAgenteFromCodiceInterno(to.CodiceInternoAgente);
            Utente utente = Ambiente.SoggettoDAL.GetUtenteFromCodiceInterno(to.CodiceInternoUtente);
            // The totals array is read at indexes 0, 1 and 2 below (taxable amount, VAT, grand
            // total), so GetTotaliDocumento must return at least three values.
            decimal[] ImportiPerValuta = GetTotaliDocumento(Ambiente, IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc);

            ts.IDElaborazione = to.IDElaborazione;
            ts.ProgressivoElaborazione = to.ProgressivoElaborazione;
            ts.IsDefinitivoOProvvisorio = to.IsDefinitivoOProvvisorio;

            // The document key printed comes from the header's PkDocDefinitivo, not from the PkDoc
            // argument used to load it.
            ts.CausaleDocumento = to.PkDocDefinitivo.CausaleDocumento;
            ts.AnnoDocumento = to.PkDocDefinitivo.AnnoDocumento;
            ts.NumeroDocumento = to.PkDocDefinitivo.NumeroDocumento;
            
            ts.RagioneSociale = to.ClienteDoc.RagioneSociale;
            ts.CodiceFiscale = to.ClienteDoc.CodiceFiscale;
            ts.CodiceInterno = to.ClienteDoc.CodiceInterno;
            ts.Codice = to.ClienteDoc.Codice;
            ts.CodiceEsterno = to.ClienteDoc.CodiceEsterno;

            ts.Descrizione = to.DescrizioneDoc;
            ts.DataConsegna = to.DataConsegna;
            ts.DataPrezzatura = to.DataPrezzatura;
            ts.DataRegistrazione = to.DataRegistrazione;

            ts.Nome = to.ClienteDoc.Nome;
            ts.Cognome = to.ClienteDoc.Cognome;
            ts.isPersonaFisicaOGiuridica = to.ClienteDoc.isPersonaFisicaOGiuridica;

            ts.PartitaIVA = to.ClienteDoc.PartitaIVA;
            ts.PartitaIVACee = to.ClienteDoc.PartitaIVACee;

            ts.IndirizzoEsteso = to.ClienteDoc.IndirizzoSedeLegale.IndirizzoEsteso;
            ts.Comune = to.ClienteDoc.IndirizzoSedeLegale.Comune;
            ts.Citta = to.ClienteDoc.IndirizzoSedeLegale.Citta;
            ts.CAP = to.ClienteDoc.IndirizzoSedeLegale.CAP;
            ts.Regione = to.ClienteDoc.IndirizzoSedeLegale.Regione;
            ts.Provincia = to.ClienteDoc.IndirizzoSedeLegale.Provincia;

            ts.NrTelefono = to.ClienteDoc.IndirizzoSedeLegale.NrTelefono;
            ts.NrFax = to.ClienteDoc.IndirizzoSedeLegale.NrFax;
            ts.EMailAddress = to.ClienteDoc.IndirizzoSedeLegale.EMailAddress;

            ts.CodicePagamento = to.PagamentoDoc.InfoModalitaPagamento.Codice;
            ts.DescrizionePagamento = to.PagamentoDoc.InfoModalitaPagamento.Descrizione;

            ts.CodicePorto = to.CodicePorto;
            // porto, agente and utente are dereferenced without checks, so each lookup must return
            // an object for the header's codes.
            ts.DescrizionePorto = porto.Descrizione;

            ts.CodiceVettore = to.VettoreDoc.Codice;
            ts.DescrizioneVettore = to.VettoreDoc.Descrizione;

            ts.CodiceAgente = agente.Codice;
            ts.DescrizioneAgente = agente.Descrizione;

            //Valori n ripartiti in base al Tipo RIga
            ts.IVA = to.IVATestata.Percentuale;
            // The global header factor is turned into a signed percentage rounded to 3 decimals: a
            // factor of 0.95 gives (0.95 - 1) * 100 = -5.000, and 1.10 gives 10.000, so discounts
            // come out negative and surcharges positive.
            ts.ScontoPagamento = System.Math.Round((to.GrigliaScontiTestata.ScontoORicaricaGlobale - 1) * 100, 3);
            ts.Utente = utente.Descrizione;

            ts.TotaleImponibile = ImportiPerValuta[0];
            ts.TotaleIVA = ImportiPerValuta[1];
            ts.TotaleOrdine = ImportiPerValuta[2];

            // Delivery address fields come from the document's own address, while the fields above
            // and the bank codes below come from the customer's legal seat.
            ts.IndirizzoConsegna = to.IndirizzoDoc.IndirizzoEsteso;
            ts.CittaConsegna = to.IndirizzoDoc.Citta;
            ts.ComuneConsegna = to.IndirizzoDoc.Comune;
            ts.CAPConsegna = to.IndirizzoDoc.CAP;
            ts.ProvinciaConsegna = to.IndirizzoDoc.Provincia;

            

            ts.ABI = to.ClienteDoc.IndirizzoSedeLegale.ABIBancaCliente;
            ts.CAB = to.ClienteDoc.IndirizzoSedeLegale.CABBancaCliente;

            List<TestataStampaOrdine> ListaTestata = new List<TestataStampaOrdine>();
            ListaTestata.Add(ts);
            return ListaTestata;
        }

        /// <summary>
        /// Loads the header only to get the payment currency's decimal settings, then maps every
        /// line returned by GetRighe, in the same order, to a RigaStampaOrdine.
        /// </summary>
        public static List<RigaStampaOrdine> GetRigheStampaOrdine(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc)
        {
            List<RigaStampaOrdine> ListaRighe = new List<RigaStampaOrdine>();
            
            TestataOrdine to = GetTestata(Ambiente, IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, false);
            List<RigaOrdine> righe = GetRighe(Ambiente, IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, 0, false, null, null, 0, true);
            
            foreach (RigaOrdine riga in righe)
            {
                // ImportoNetto rounds the price to NumeroDecimaliXPrezzo, multiplies by quantity
                // and the line's global discount factor, then rounds to NumeroDecimaliXValore; the
                // outer Round uses the same decimals and changes nothing. Math.Round rounds
                // midpoints to even: price 1.23456 with 3 decimals gives 1.235, times 10 times 0.9
                // gives 11.115, and 2 decimals give 11.12.
                ListaRighe.Add(new RigaStampaOrdine()
                    {
                        IdRiga = riga.IdRiga, 
                        CodiceArticolo = riga.art.Codice,
                        Descrizione = riga.art.Descrizione, 
                        IsOmaggio = riga.IsRigaOmaggio, 
                        UnitaMisura = riga.art.UM,
                        Quantita = riga.QuantitaImputata,
                        Prezzo = riga.PrezzaturaImputata.Prezzo,
                        ScontoORicarica1 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1,
                        ScontoORicarica2 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2,
                        ScontoORicarica3 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3,
                        IVA = riga.PrezzaturaImputata.IVAdiRiga.Percentuale,
                        ImportoNetto = System.Math.Round(System.Math.Round(System.Math.Round(riga.PrezzaturaImputata.Prezzo, to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * riga.QuantitaImputata * riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale, to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore), to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore)
                    });
            }
                
            return ListaRighe;
        }

        /// <summary>
        /// Returns only the Descrizione of each extra description row the DAL gives for line
        /// idRiga, keeping the DAL's order.
        /// </summary>
        public static List<DescrizioneAggiuntivaStampaOrdine> GetListaDescrizioniAggiuntive(IAmbiente Ambiente, bool IsDefinitivoOProvvisorio, int IdElaborazione, int ProgressivoElaborazione, ChiaveDocumento PkDoc, int idRiga)
        {
            return Ambiente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(IsDefinitivoOProvvisorio, IdElaborazione, ProgressivoElaborazione, PkDoc, idRiga, -1).Select(da => new DescrizioneAggiuntivaStampaOrdine() { Descrizione = da.Descrizione }).ToList();
        }

        /// <summary>
        /// Metodo Ritorna la Stringa della Posizione della Check Box a seconda Dell'impostazioe del file di configurazione DA LUI SERVITA
        /// </summary>
        /// <returns name="PosizCheckBox"></returns>
        [System.Obsolete("Dovresti usare direttamente Ambiente.ParametriDAL ...")]
        public static string GetPosizioneCheckBoxOrdinePreventivo(IAmbiente Ambiente)
        {
            // Pass-through to the parameter; callers get an obsolete warning at compile time.
            return Ambiente.ParametriDAL.PosizFlagPrelOrd;
        }

        /// <summary>
        /// Returns all row types the DAL gives for the causal with the second argument false and no
        /// row-type filter.
        /// </summary>
        public static List<TipoRiga> GetTipiRigaXCausaleDocumento(IAmbiente Ambiente, string causaleDocumento)
        {
            return Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(causaleDocumento, false, string.Empty);
        }

        /// <summary>
        /// With the second argument true the DAL list is taken as the default candidates; when
        /// there are several, the first is chosen.
        /// </summary>
        public static string GetTipoRigaDefaultXCausaleDocumento(IAmbiente Ambiente, string causaleDocumento)
        {
            List<TipoRiga> TipiRiga = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(causaleDocumento, true, string.Empty);
            // An empty list means no default is configured, and an exception is raised instead of
            // returning an empty code.
            if (TipiRiga.Count > 0)
                return TipiRiga[0].Codice;
            else
                throw new System.Exception(string.Format("Tipo Riga Default non impostato per Causale {0}.", causaleDocumento));
        }

        /// <summary>
        /// Picks the first candidate whose FlagTipoRiga is exactly "T" from the same list
        /// GetTipoRigaDefaultXCausaleDocumento uses.
        /// </summary>
        public static string GetTipoRigaTesto(IAmbiente Ambiente, string causaleDocumento)
        {
            string TipoRigaTesto = string.Empty;

            List<TipoRiga> TipiRiga = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(causaleDocumento, true, string.Empty);
            if (TipiRiga.Count > 0)
            {
                List<TipoRiga> TipiRigaT = new List<TipoRiga>();
                TipiRigaT = TipiRiga.Where(x => x.FlagTipoRiga.Equals("T")).ToList<TipoRiga>();
                if (TipiRigaT.Count > 0)
                    TipoRigaTesto = TipiRigaT[0].Codice;
            }

            // The empty string stands for no match: no candidates at all and no "T" type both lead
            // to the same exception, as does a match with an empty Codice.
            if (TipoRigaTesto.Equals(string.Empty))
                throw new System.Exception(string.Format("Tipo Riga Testo non impostato per Causale {0}.", causaleDocumento));
            else
                return TipoRigaTesto;
        }

        /// <summary>
        /// Restricts the causal's row types to those with FlagTipoMerce "I" or "S". It prefers the
        /// configured TipoRigaDefaultOmaggio if it is among them, otherwise it takes the first.
        /// Example: with gift types X and Y and the configured default Y, Y is returned; with
        /// default Z, X is returned.
        /// </summary>
        public static string GetTipoRigaOmaggio(IAmbiente Ambiente, string causaleDocumento)
        {
            string RigaOmaggio = string.Empty;

            List<TipoRiga> TipiRiga = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(causaleDocumento, false, string.Empty);
            if (TipiRiga.Count > 0)
            {
                List<TipoRiga> TipiRigaOmaggio = new List<TipoRiga>();
                TipiRigaOmaggio = TipiRiga.Where(x => x.FlagTipoMerce.Equals("I") || x.FlagTipoMerce.Equals("S")).ToList<TipoRiga>();
                if (TipiRigaOmaggio.Count > 0)
                {
                    // The comparison is exact and case-sensitive, and the parameter is read again
                    // for each element.
                    var TipoRiga = TipiRigaOmaggio.Where(x => x.Codice == Ambiente.ParametriDAL.TipoRigaDefaultOmaggio).FirstOrDefault();

                    if (TipoRiga != null)
                        RigaOmaggio = TipoRiga.Codice;
                    else
                        RigaOmaggio = TipiRigaOmaggio[0].Codice;
                }
            }

            if (RigaOmaggio.Equals(string.Empty))
                throw new System.Exception(string.Format("Tipo Riga Omaggio non impostato per Causale {0}.", causaleDocumento));
            else
                return RigaOmaggio;
        }

        /// <summary>
        /// Filters all row types, whatever the causal, on FlagTipoMerce "I", "N" or "S". That is
        /// wider than GetTipoRigaOmaggio, which leaves out "N". An empty DAL list is returned as it
        /// is.
        /// </summary>
        public static List<TipoRiga> GetTipiRigaOmaggio(IAmbiente Ambiente)
        {
            List<TipoRiga> TipiRigaOmaggio = new List<TipoRiga>();
            TipiRigaOmaggio = Ambiente.DocumentoDAL.GetTipiRiga();

            if (TipiRigaOmaggio.Any())
                TipiRigaOmaggio = TipiRigaOmaggio.Where(x => x.FlagTipoMerce.Equals("I") || x.FlagTipoMerce.Equals("N") || x.FlagTipoMerce.Equals("S")).ToList();


            return TipiRigaOmaggio;
        }

        /// <summary>
        /// Passes TipoRiga to the DAL as a filter and reports whether any returned type has
        /// FlagTipoMerce "I", "N" or "S". An unknown row type gives an empty list and false.
        /// </summary>
        public static bool IsTipoRigaOmaggio(IAmbiente Ambiente, string causaleDocumento, string TipoRiga)
        {
            List<TipoRiga> TipiRiga = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(causaleDocumento, false, TipoRiga);
            return TipiRiga.Where(x => x.FlagTipoMerce.Equals("I") || x.FlagTipoMerce.Equals("N") || x.FlagTipoMerce.Equals("S")).ToList<TipoRiga>().Count > 0;
        }

        public static bool IsTipoRigaComodato(IAmbiente Ambiente, string TipoRiga)
        {
            // Ordinal, case-sensitive comparison against the configured loan row type; the
            // parameter must not be null.
            return Ambiente.ParametriDAL.TipoRigaDefaultComodato.Equals(TipoRiga);
        }

        [System.Obsolete("Dovresti usare direttamente Ambiente.ParametriDAL ...")]
        public static string GetTipoRigaOmaggio(IAmbiente Ambiente)
        {
            // Returns a fixed code whatever the Ambiente, unlike GetTipoRigaOmaggio(Ambiente,
            // causale), which reads the configuration.
            return "OCO";
        }

        [System.Obsolete("Method1 is deprecated, please use Method2 instead.")]
        public static string GetStatoBloccoPrelievoTestata(IAmbiente Ambiente)
        {
            return Ambiente.ParametriDAL.StatoTestataDefault;
        }

        [System.Obsolete("Method1 is deprecated, please use Method2 instead.")]
        public static string GetStatoTestataXGestioneBloccoSuRighe(IAmbiente Ambiente)
        {
            return Ambiente.ParametriDAL.BloccoPrelievoTestata;
        }

        /// <summary>
        /// Checks only CodiceArticoloCliente and CodiceEsterno. Each code has characters other than
        /// word characters, '*' and '#' removed and is upper-cased. Example: "ab-12" becomes
        /// "AB12", which contains the filter "b1" once upper-cased.
        /// </summary>
        public static bool IsFiltroInDatiAnagrafica(RigaOrdine riga, string filtro)
        {
            System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"[^*#\w]");
            // With commas, each term is trimmed and upper-cased, and any single match makes the
            // result true (OR). Terms are not stripped by the regex, so a term such as "A-1"
            // cannot match the stripped codes, and an empty term from a trailing comma matches any
            // non-empty code.
            if (filtro.Contains(","))
            {
                string[] split = filtro.Split(',');
                List<RigaOrdine> listaFiltata = new List<RigaOrdine>();
                int output = 0;
                foreach (string par in split)
                {
                    string p = par.Trim().ToUpper();
                    if ((!string.IsNullOrEmpty(riga.art.CodiceArticoloCliente) && (rex.Replace(riga.art.CodiceArticoloCliente, "").ToUpper().Contains(p))) || ((!string.IsNullOrEmpty(riga.art.CodiceEsterno) && rex.Replace(riga.art.CodiceEsterno, "").ToUpper().Contains(p))))
                        output = 1;
                }
                if (output > 0)
                    return true;
                else
                    return false;
            }
            else
            {
                // The single-term branch does not trim, so surrounding spaces in the filter
                // prevent any match.
                filtro = filtro.ToUpper();
                if ((!string.IsNullOrEmpty(riga.art.CodiceArticoloCliente) && (rex.Replace(riga.art.CodiceArticoloCliente, "").ToUpper().Contains(filtro))) || ((!string.IsNullOrEmpty(riga.art.CodiceEsterno) && rex.Replace(riga.art.CodiceEsterno, "").ToUpper().Contains(filtro))))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Same matching as GetListaRigheFiltrata, but also against Codice and Descrizione, with
        /// the result handed back through listaFiltata. IsORorAND false means AND and true means
        /// OR. Codice is used without a null check, so every article must have one.
        /// </summary>
        public static void GetListaRigheFiltrataPer(List<RigaOrdine> listaDaFiltrare, string filtro, ref List<RigaOrdine> listaFiltata, bool IsORorAND)
        {
            System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"[^*#\w]");
            if (filtro.Contains(","))
            {
                string[] split = filtro.Split(',');
                List<RigaOrdine> _listaFiltrata = new List<RigaOrdine>();

                if (!IsORorAND)
                {
                    foreach (string p in split)
                    {
                        filtro = p.Trim().ToUpper();
                        filtro = rex.Replace(filtro, "");
                        // AND mode: each term starts a new list built from the previous term's
                        // survivors, so after the loop only rows matching every term remain.
                        // Example: codes VITE10, VITE20, DADO10 with "vite,10": "VITE" keeps the
                        // first two, then "10" keeps VITE10.
                        listaFiltata = new List<RigaOrdine>();
                        foreach (RigaOrdine ro in listaDaFiltrare)
                            if (rex.Replace(ro.art.Codice, "").ToUpper().Contains(filtro) || (!string.IsNullOrEmpty(ro.art.Descrizione) && rex.Replace(ro.art.Descrizione, "").ToUpper().Contains(filtro)) || (!string.IsNullOrEmpty(ro.art.CodiceArticoloCliente) && rex.Replace(ro.art.CodiceArticoloCliente, "").ToUpper().Contains(filtro)) || (!string.IsNullOrEmpty(ro.art.CodiceEsterno) && rex.Replace(ro.art.CodiceEsterno, "").ToUpper().Contains(filtro)))
                                listaFiltata.Add(ro);
                        listaDaFiltrare = listaFiltata;
                    }
                }
                else
                {
                    // OR mode keeps rows matching any term. Terms are trimmed and upper-cased here
                    // but not regex-stripped as in AND mode, so "M-8" becomes "M8" under AND but
                    // stays "M-8" under OR and matches nothing.
                    listaFiltata = listaDaFiltrare.Where(r => split.Any(par => (rex.Replace(r.art.Codice, "").ToUpper().Contains(par.Trim().ToUpper())) || (!string.IsNullOrEmpty(r.art.Descrizione) && rex.Replace(r.art.Descrizione, "").ToUpper().Contains(par.Trim().ToUpper())) || (!string.IsNullOrEmpty(r.art.CodiceArticoloCliente) && rex.Replace(r.art.CodiceArticoloCliente, "").ToUpper().Contains(par.Trim().ToUpper())) || (!string.IsNullOrEmpty(r.art.CodiceEsterno) && rex.Replace(r.art.CodiceEsterno, "").ToUpper().Contains(par.Trim().ToUpper())))).ToList(); 
                }
            }
            else
            {
                // Without a comma, matches are appended to the list the caller passed, which is
                // not cleared first, so the caller must pass an empty list to get only this
                // filter's results. Spaces are removed by the regex, so no Trim is needed.
                filtro = filtro.ToUpper();
                filtro = rex.Replace(filtro, "");
                foreach (RigaOrdine ro in listaDaFiltrare)
                    if (rex.Replace(ro.art.Codice, "").ToUpper().Contains(filtro) || (!string.IsNullOrEmpty(ro.art.Descrizione) && rex.Replace(ro.art.Descrizione, "").ToUpper().Contains(filtro)) || (!string.IsNullOrEmpty(ro.art.CodiceArticoloCliente) && rex.Replace(ro.art.CodiceArticoloCliente, "").ToUpper().Contains(filtro)) || (!string.IsNullOrEmpty(ro.art.CodiceEsterno) && rex.Replace(ro.art.CodiceEsterno, "").ToUpper().Contains(filtro)))
                        listaFiltata.Add(ro);
            }
        }

        /// <summary>
        /// Same filter as GetListaRigheFiltrataPer, but it trims and upper-cases the whole filter
        /// first and always returns a new list, so nothing the caller holds is changed. An empty
        /// filter without commas matches every row, since every string contains "".
        /// </summary>
        public static List<RigaOrdine> GetListaRigheFiltrata(List<RigaOrdine> listaDaFiltrare, string filtro, bool IsORorAND)
        {
            filtro = filtro.Trim().ToUpper();
            List<RigaOrdine> listaFiltata = new List<RigaOrdine>();
            System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"[^*#\w]");
            if (filtro.Contains(","))
            {
                string[] split = filtro.Split(',');
                List<RigaOrdine> listaFiltrataPerAND = new List<RigaOrdine>();
                if (!IsORorAND)
                {
                    foreach (string p in split)
                    {
                        filtro = p.Trim().ToUpper();
                        filtro = rex.Replace(filtro, "");
                        // Resetting the list for each term and then filtering the previous
                        // survivors gives AND semantics; a term that matches nothing empties the
                        // result for all later terms.
                        listaFiltata = new List<RigaOrdine>();
                        foreach (RigaOrdine ro in listaDaFiltrare)
                            if (rex.Replace(ro.art.Codice, "").ToUpper().Contains(filtro) || (!string.IsNullOrEmpty(ro.art.Descrizione) && rex.Replace(ro.art.Descrizione, "").ToUpper().Contains(filtro)) || (!string.IsNullOrEmpty(ro.art.CodiceArticoloCliente) && rex.Replace(ro.art.CodiceArticoloCliente, "").ToUpper().Contains(filtro)) || (!string.IsNullOrEmpty(ro.art.CodiceEsterno) && rex.Replace(ro.art.CodiceEsterno, "").ToUpper().Contains(filtro)))
                                listaFiltata.Add(ro);
                        listaDaFiltrare = listaFiltata;
                    }
                }
                else
                {
                    listaFiltata = listaDaFiltrare.Where(r => split.Any(par => (rex.Replace(r.art.Codice, "").ToUpper().Contains(par.Trim().ToUpper())) || (!string.IsNullOrEmpty(r.art.Descrizione) && rex.Replace(r.art.Descrizione, "").ToUpper().Contains(par.Trim().ToUpper())) || (!string.IsNullOrEmpty(r.art.CodiceArticoloCliente) && rex.Replace(r.art.CodiceArticoloCliente, "").ToUpper().Contains(par.Trim().ToUpper())) || (!string.IsNullOrEmpty(r.art.CodiceEsterno) && rex.Replace(r.art.CodiceEsterno, "").ToUpper().Contains(par.Trim().ToUpper())))).ToList();
                }
            }
            else
            {
                // The filter is already upper-cased; stripping it here makes it comparable with
                // the stripped article fields.
                filtro = filtro.ToUpper();
                filtro = rex.Replace(filtro, "");
                foreach (RigaOrdine ro in listaDaFiltrare)
                    if (rex.Replace(ro.art.Codice, "").ToUpper().Contains(filtro) || (!string.IsNullOrEmpty(ro.art.Descrizione) && rex.Replace(ro.art.Descrizione, "").ToUpper().Contains(filtro)) || (!string.IsNullOrEmpty(ro.art.CodiceArticoloCliente) && rex.Replace(ro.art.CodiceArticoloCliente, "").ToUpper().Contains(filtro)) || (!string.IsNullOrEmpty(ro.art.CodiceEsterno) && rex.Replace(ro.art.CodiceEsterno, "").ToUpper().Contains(filtro)))
                        listaFiltata.Add(ro);
            }

            // In AND mode this is the list left after the last term; in the other branches it is
            // the list built above.
            return listaFiltata;
        }
    }
}

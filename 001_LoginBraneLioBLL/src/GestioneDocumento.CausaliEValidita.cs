/*
 * Picks document reasons (causali) for manual insertion and for each sales channel, and checks an
 * order for validity problems. The channel methods first look for a configured code and fall back
 * to a fixed code when the parameter is empty. The chosen code is then looked up among the reasons
 * of one document type. GetAnomalieDocumento loads an order header and its rows and runs three
 * validity checks, each of which reads today's date on its own. The last two methods turn a flat
 * list of ClienteRidotto rows into one Cliente per customer, and back into a single customer's
 * addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;

using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {

        /// <summary>
        /// Returns the reasons of type DOCUMENTO that the current user may use to insert a
        /// document, based on the user's role and internal code.
        /// </summary>
        public static List<CausaleDocumento> GetCausaliXInserimentoDoc(IAmbiente ambiente)
        {
            List<CausaleDocumento> lcd = new List<CausaleDocumento>();

            lcd = ambiente.DocumentoDAL.GetCausaliXInserimentoDoc(TipoDocumento.DOCUMENTO, ambiente.UtenteCorrente.Ruolo, ambiente.UtenteCorrente.CodiceInterno);
            // When no reason is set up for this user, the query is repeated with "0" as both role
            // and code. That second result is returned as it is, even if it is null or empty.
            if (lcd == null || lcd.Any() == false)
            {
                lcd = ambiente.DocumentoDAL.GetCausaliXInserimentoDoc(TipoDocumento.DOCUMENTO, "0", "0");
            }

            return lcd;
        }


        /// <summary>
        /// ritorna la causale documento corretta per i canali di vendita, null se non trovata
        ///  canali di vendita B2C (PB2C o PEBY per pagamento differito)
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <returns></returns>
        public static CausaleDocumento GetCausaleDocumentoPerCanale(IAmbiente Ambiente, string CodiceCanale, bool IsRichiestaFattura)
        {
            List<CausaleDocumento> Lst = new List<CausaleDocumento>();
            CausaleDocumento cd = new CausaleDocumento();


            // Reasons are always searched among the FATTURA type, whether or not an invoice is
            // requested. Only the chosen code changes.
            TipoDocumento xtd = TipoDocumento.FATTURA;
            string codiceCausale = null;

            // Without an invoice request, B2C, EBAY and MANOMANO each read their own parameter and
            // fall back to a fixed code. Any other channel leaves the code null.
            if (IsRichiestaFattura == false)
            {
                switch (CodiceCanale)
                {
                    case "B2C":
                        codiceCausale = Ambiente.ParametriDAL.CausaleDocumentoB2C;
                        if (string.IsNullOrEmpty(codiceCausale))
                        {
                            codiceCausale = "PB2C";
                        }
                        break;
                    case "EBAY":
                        codiceCausale = Ambiente.ParametriDAL.CausaleDocumentoEBAY;
                        if (string.IsNullOrEmpty(codiceCausale))
                        {
                            codiceCausale =  "PEBY";
                        }
                        break;
                    case "MANOMANO":
                        codiceCausale = GestioneParametri.CausaleDocumentoMANOMANO(Ambiente);
                        if (string.IsNullOrEmpty(codiceCausale))
                        {
                            codiceCausale = "PB2C";
                        }
                        break;
                }
            }
            else
            {
                // With an invoice request, only B2C gets a code. Every other channel keeps a null
                // code, so the lookup below returns null.
                switch (CodiceCanale)
                {
                    case "B2C":
                        codiceCausale = Ambiente.ParametriDAL.CausaleDocumentoB2CFattura;
                        if (string.IsNullOrEmpty(codiceCausale))
                        {
                            codiceCausale = "PEBY";
                        }
                        break;
                }
            }

            // The match is exact and case-sensitive. A null code matches nothing. Example: channel
            // EBAY, no invoice and an empty parameter give "PEBY", and the result is the first
            // FATTURA reason whose Codice is "PEBY", or null.
            var r = from x in Ambiente.DocumentoDAL.GetCausaliDocumenti(xtd)
                    where x.Codice.Equals(codiceCausale)
                    select x;
            return r.FirstOrDefault();
        }

        /// <summary>
        /// Esegue la stessa operazione eccetto che considera i documenti di tipo Ordine
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="CodiceCanale"></param>
        /// <param name="IsRichiestaFattura"></param>
        /// <returns></returns>
        public static CausaleDocumento GetCausaleDocumentoOrdinePerCanale(IAmbiente Ambiente, string CodiceCanale, bool IsRichiestaFattura)
        {
            List<CausaleDocumento> Lst = new List<CausaleDocumento>();
            CausaleDocumento cd = new CausaleDocumento();
            // For orders, the code depends only on the channel. All three channels fall back to
            // "OB2C", and any other channel yields a null code.
            TipoDocumento xtd = TipoDocumento.ORDINE;
            string codiceCausale = null;

            switch (CodiceCanale)
            {
                case "B2C":
                    codiceCausale = GestioneParametri.CausaleDocumentoOrdineB2C(Ambiente);
                    if (string.IsNullOrEmpty(codiceCausale))
                    {
                        codiceCausale = "OB2C";
                    }
                    break;
                case "EBAY":
                    codiceCausale = GestioneParametri.CausaleDocumentoOrdineEBAY(Ambiente);
                    if (string.IsNullOrEmpty(codiceCausale))
                    {
                        codiceCausale = "OB2C";
                    }
                    break;
                case "MANOMANO":
                    codiceCausale = GestioneParametri.CausaleDocumentoOrdineMANO_MANO(Ambiente);
                    if (string.IsNullOrEmpty(codiceCausale))
                    {
                        codiceCausale = "OB2C";
                    }
                    break;
            }

            // Same exact-match lookup as the invoice variant, but among ORDINE reasons. It returns
            // null when nothing matches.
            var r = from x in Ambiente.DocumentoDAL.GetCausaliDocumenti(xtd)
                    where x.Codice.Equals(codiceCausale)
                    select x;
            return r.FirstOrDefault();
        }

        /// <summary>
        /// Ritorna tutte le anomalie di un documento
        /// Controlla il contratto della testata, le promozioni e i listini delle righe
        /// </summary>
        /// <param name="Ambiente">Classe Singleton</param>
        /// <param name="IdElaborazione">Id Elaborazione</param>
        /// <param name="ProgressivoElaborazione">ProgressivoElaborazione</param>
        /// <returns>Ritorna oggetto AnomaliaDocumento</returns>
        public static AnomaliaDocumento GetAnomalieDocumento(IAmbiente Ambiente, int IdElaborazione, int ProgressivoElaborazione)
        {
            AnomaliaDocumento ad = new AnomaliaDocumento();
            ad.ListaRigheAnomale = new List<AnomaliaRigaDocumento>();

            // The header is loaded first because GetRighe needs it to fetch the rows.
            TestataOrdine to = GestioneDocumento.GetTestata(Ambiente, false, IdElaborazione, ProgressivoElaborazione, null, false);
            List<RigaOrdine> listaro = GestioneDocumento.GetRighe(Ambiente, to, false, null); //Preleviamo tutti gli articoli

            // The contract belongs to the header, so it is checked once per document rather than
            // once per row.
            ad.IsContrattoNonValido = IsContrattoTestataOrdineNonValido(Ambiente, to);

            foreach (RigaOrdine ro in listaro)
            {
                bool IsPromoNonValida = IsPromozioneRigaOrdineNonValida(Ambiente, to, ro);
                bool IsListinoNonValido = IsListinoRigaOrdineNonValida(Ambiente, to, ro);

                // Only rows with at least one problem are recorded. When every row is valid,
                // ListaRigheAnomale stays an empty list, not null.
                if (IsPromoNonValida || IsListinoNonValido)
                {
                    AnomaliaRigaDocumento ar = new AnomaliaRigaDocumento();
                    ar.IdRiga = ro.IdRiga;
                    ar.IsPromozioneNonValida = IsPromoNonValida;
                    ar.IsListinoNonValido = IsListinoNonValido;

                    ad.ListaRigheAnomale.Add(ar);
                }
            }
            return ad;
        }

        /// <summary>
        /// Returns false when no contract is applied. Returns true when the contract cannot be
        /// found, is outside its validity dates, or belongs to a different customer.
        /// </summary>
        public static bool IsContrattoTestataOrdineNonValido(IAmbiente Ambiente, TestataOrdine to)
        {
            //Controlliamo il contratto
            if (TestataContratto.IsIdValorizzato(to.ContrattoApplicato) == false)
            {
                return false;
            }

            TestataContratto tc = Ambiente.ListinoDAL.GetTestataContratto(to.ContrattoApplicato);
            //SE il contratto non esiste chiaramente non sono valide
            if (tc == null || Utility.IsCodiceValorizzato(tc.Id) == false)
            {
                return true;
            }

            // Only the date part of now is used, so validity is judged by whole days. A contract
            // ending today is still valid; one that ended yesterday is not.
            DateTime Data = DateTime.Now.Date;

            // A null end date means no upper limit. A null start date, checked next, means no
            // lower limit.
            if (tc.DataFineValidita != null &&
                Data > tc.DataFineValidita)
            {
                return true;
            }
            if (tc.DataInizioValidita != null &&
                tc.DataInizioValidita > Data)
            {
                return true;
            }
            // A contract that exists and is within its dates still counts as invalid if its
            // customer differs from the document's customer.
            if (to.ClienteDoc.CodiceInterno != tc.CodiceClienteInterno)
            {
                return true;
            }
            return false;
        }

        public static bool IsPromozioneRigaOrdineNonValida(IAmbiente Ambiente, TestataOrdine to, RigaOrdine ro)
        {
            //Controlliamo la Promozione
            if (Utility.IsCodiceValorizzato(ro.CodicePromozione) == false ||
                ro.IdRigaPromozione == null)
            {
                return false;
            }

            TestataPromozione tp = Ambiente.ListinoDAL.GetTestataPromozione(ro.CodicePromozione);
            DateTime Data = DateTime.Now.Date;

            //SE la promozione non esiste non è valida
            if (tp == null)
            {
                return true;
            }

            if (tp.DataFineValidita != null
                && Data > tp.DataFineValidita)
            {
                return true;
            }

            if (tp.DataInizioValidita != null
                && tp.DataInizioValidita > Data)
            {
                return true;
            }

            return false;
        }

        public static bool IsListinoRigaOrdineNonValida(IAmbiente Ambiente, TestataOrdine to, RigaOrdine ro)
        {

            //Controlliamo la bontà del listino
            DateTime Data = DateTime.Now.Date;

            // Flags the row only when a price list is recorded on its pricing and
            // GetRigaListinoCorrente returns 0 for the row's article, that list and today's date.
            // A row with no price list is never flagged.
            if (Listino.isValorizzato(ro.PrezzaturaImputata.ListinoUtilizzato)
                && Ambiente.ListinoDAL.GetRigaListinoCorrente(ro.art, ro.PrezzaturaImputata.ListinoUtilizzato, Data) == 0)
            {
                return true;
            }
            return false;
        }

        public static List<Cliente> GetListaClientiConDDT(List<ClienteRidotto> listaGrezza)
        {
            List<Cliente> lcl = new List<Cliente>();
            // Sorting by Descrizione happens before grouping, and groups keep the order in which
            // their first row appears. Customers therefore come out ordered by the Descrizione of
            // their first row. The key has five fields, so rows that differ in any of them form
            // separate customers.
            var gg = from h in listaGrezza  //Lista Clienti raggruppata per cliente
                     orderby h.Descrizione
                     group h by new { h.CodiceInterno, h.RagioneSociale, h.Cognome, h.Nome, h.Codice }
                         into g
                         select new
                         {
                             ClienteDoc = g.Key,
                             NrIndirizzi = g.Count(),
                             NrDoc = g.Sum(x => x.IndirizzoSelezionato.NumeroDocumenti) //Numero dei documenti disponibili
                         };

            foreach (var p in gg)
            {
                lcl.Add(new Cliente()
                {
                    CodiceInterno = p.ClienteDoc.CodiceInterno,
                    RagioneSociale = p.ClienteDoc.RagioneSociale,
                    Cognome = p.ClienteDoc.Cognome,
                    Nome = p.ClienteDoc.Nome,
                    Codice = p.ClienteDoc.Codice,
                    NumeroIndirizzi = p.NrIndirizzi,
                    NumeroDocumenti = p.NrDoc
                });
            }

            return lcl;
        }

        public static List<Indirizzo> GetListaIndirizziClienteConDDT(List<ClienteRidotto> listaGrezza, Cliente cli)
        {
            // Filters on CodiceInterno alone and keeps the input order. Duplicate addresses in the
            // input are returned as duplicates.
            return listaGrezza.Where(x => x.CodiceInterno == cli.CodiceInterno).Select(x => x.IndirizzoSelezionato).ToList();
        }
    }
}

/*
 * Supports order documents. It loads quotes awaiting acceptance and marks them as closed, sets an
 * availability-check code for an article, saves an order as a template, and rebuilds an order
 * header when the customer changes. Most of it dispatches line promotions to type-specific helpers
 * by TipoTestataPromozione: checking applicability, applying, removing, finding the gift article
 * and repricing a row. GetRigaPromozioneDaRigaOrdine builds the testata/riga pair of a
 * RigaPromozioneXVisualizzazione from an order row, and the dispatchers take that pair as input.
 * Behaviour is gated by flags read from ParametriDAL on the passed or current environment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Xml.Serialization;

namespace Login.BraneLio.BLL
{
	public partial class GestioneDocumento
    {
        
        /// <summary>
        /// Trasforma un preventivo in accettazione in ordine
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="pTipoDocumento"></param>
        /// <param name="CausaleDocumento"></param>
        /// <param name="AnnoDocumento"></param>
        /// <param name="NumeroDocumento"></param>
        /// <param name="CodiceInternoCliente"></param>
        /// <param name="DataRegistrazioneIniziale"></param>
        /// <param name="DataRegistrazioneFinale"></param>
        /// <param name="CodicePuntoVendita"></param>
        /// <returns></returns>
        public static List<TestataOrdine> GetListaPreventiviInAccettazione(
            IAmbiente Ambiente,
            TipoDocumento pTipoDocumento,
            string CausaleDocumento,
            int AnnoDocumento,
            int NumeroDocumento,
            string CodiceInternoCliente, DateTime? DataRegistrazioneIniziale, DateTime? DataRegistrazioneFinale
            , string  CodicePuntoVendita          
        )
        {
            List<TestataOrdine> lista = new List<TestataOrdine>();

            // The query is fixed to TipoDocumento.Preventivo and the "T" selector, whatever
            // pTipoDocumento holds. The other filters come from the caller: causale, year, number,
            // customer, registration date range and point of sale.
            lista = Ambiente.DocumentoDAL.GetListaTestateOrdini(true, TipoDocumento.Preventivo, "T", null, CausaleDocumento, AnnoDocumento, NumeroDocumento, 0,
                CodiceInternoCliente, DataRegistrazioneIniziale, DataRegistrazioneFinale, null, null, false,false,false,false,false,false,
                CodicePuntoVendita,null, null,null,null,null,null,null,null,null,null,null,null, false, false, null, null);

            // Loaded once, before the loop, so each header is matched against the same list of
            // causali without a new lookup per document.
            List<CausaleDocumento> listaCausali = GetCausaliXInserimentoDoc(Ambiente);

            for (int i = 0; i < lista.Count; i++)
            {
                TestataOrdine testataOrdine = lista[i];

                // A header whose definitive-document key is missing or has an empty causale is
                // never marked as coming from this application.
                if (testataOrdine.PkDocDefinitivo != null && !string.IsNullOrEmpty(testataOrdine.PkDocDefinitivo.CausaleDocumento))
                {
                    var causale = listaCausali.Where(x => x.Codice == testataOrdine.PkDocDefinitivo.CausaleDocumento).FirstOrDefault();
                    // True only when the definitive document's causale code equals the Codice of
                    // one of the causali returned by GetCausaliXInserimentoDoc. For example,
                    // causale "ORD" is true only if some entry has Codice "ORD".
                    testataOrdine.IsProvenienteDaBraneLio = (causale != null);
                }
                else
                    testataOrdine.IsProvenienteDaBraneLio = false;

                // Every returned header gets the same fixed state: in acceptance, closed, not
                // suspended, processing state "N", no cancelled or failed forwarding, and
                // forwarding phase 99. These values exist only in memory here; this method does
                // not save them.
                testataOrdine.IsInAccettazione = true;
                testataOrdine.IsOrdineChiuso = true;
                testataOrdine.IsOrdineSospeso = false;
                testataOrdine.StatoElaborazione = "N";
                // Forwarding start and end both use the current time. They are read by two
                // separate DateTime.Now calls, so they can differ by a few ticks.
                testataOrdine.InizioInoltro = DateTime.Now;
                testataOrdine.FineInoltro = DateTime.Now;
                testataOrdine.IsAnnullatoInoltro = false;
                testataOrdine.IsErroreInoltro = false;
                testataOrdine.StatoFaseInoltro = 99;
            }

            // An empty list comes back unchanged when the query finds no quotes.
            return lista;
        }



        /// <summary>
        /// Ritorna il codice puntovendita corrente se gestito
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        [Obsolete("Use GestioneLogistica.GetListaPVVisibili(IAmbiente Ambiente)")]
        public static string getPVxDisponibilita(TestataOrdine t)
        {
            string CodicePuntoVendita = "";

            // Uses the static current environment instead of a passed-in IAmbiente. When
            // point-of-sale management is off the result is always the empty string, so callers
            // cannot tell "no point of sale" from "feature disabled".
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePuntiVendita)
            {
                CodicePuntoVendita = t.CodicPuntoVendita;
            }
            else
                CodicePuntoVendita = "";

            return CodicePuntoVendita;
        }

        /// <summary>
        /// Restituisce il flag di controllo in base allo stato dell'articolo associato alla riga ordine e da come è stato valorizzato quello specifico parametro di sistema. Il metodo è da applicare solo quando la quantità impostata è maggiore di dsponibiltà
        /// </summary>
        /// <param name="art"></param>
        /// <param name="qtaDisponibile"></param>
        /// <param name="qtaImputata"></param>
        /// <returns></returns>
        public static int ControlloQuantitàInseritaxStatoArticolo(Articolo art, decimal qtaDisponibile, decimal qtaImputata)
        {
            // The article flags are only checked when the entered quantity is strictly greater
            // than availability. Equal quantities, such as 10 entered against 10 available, return
            // noControllo.
            if (qtaImputata > qtaDisponibile)
            {
                // Checks run in a fixed order and the first match wins. An article that is both
                // running out and new, with both checks enabled, returns
                // articoloInEsaurimentoScorta and never reaches the new-article branch.
                if (art.IsInEsaurimento && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloDispArtEsaurimentoScorta)
                {
                    return (int)ControlloQuantitaTipoArticoloImputato.articoloInEsaurimentoScorta;
                }
                else if (art.IsNuovo && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloDispArtNuovo)
                {
                    return (int)ControlloQuantitaTipoArticoloImputato.articoloNuovo;
                }
                else if (art.IsStagionale && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloDispArtStagionale)
                {
                    return (int)ControlloQuantitaTipoArticoloImputato.articoloStagionale;

                }
                else if (art.IsSuPrenotazione && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloDispArtPrenotazione)
                {
                    return (int)ControlloQuantitaTipoArticoloImputato.articoloXPrenotazione;
                }
                else if (art.IsNuovo && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloDispArtOutlet)
                {
                    return (int)ControlloQuantitaTipoArticoloImputato.articoloOutLet;
                }
                else
                {
                    // Reached when the quantity exceeds availability but no article state has its
                    // matching parameter enabled.
                    return (int)ControlloQuantitaTipoArticoloImputato.noControllo;
                }
            }
            else
            {
                return (int)ControlloQuantitaTipoArticoloImputato.noControllo;
            }
        }

        /// <summary>
        /// Metodo per il salvataggio del modello ordine
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="t"></param>
        public static void SalvaModello(IAmbiente Ambiente, TestataOrdine t, string nomeModelli)
        {
            // Sets the template flag on the caller's object before saving, so the in-memory header
            // also reflects the template state afterward.
            t.IsOrdineTemplate = true;

            string titoloModello = "";

            // A null or empty name is replaced with "Modello_" followed by today's date at
            // midnight. It is formatted with the current culture's default DateTime format, so the
            // text can differ between machines.
            if (string.IsNullOrEmpty(nomeModelli))
                titoloModello = "Modello_" + DateTime.Now.Date.ToLocalTime().ToString();
            else
                titoloModello = nomeModelli;

            t.TitoloTemplate = titoloModello;

            // Saves the whole header, not only the template fields, so any other pending changes
            // on t are written too.
            UpdateTestataOrdine(Ambiente, t);
        }

        /// <summary>
        /// Aggiorna il documento a seguito del cambio di cliente
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="testataOrdine"></param>
        /// <returns></returns>
        public static TestataOrdine AggiornaDocumentoPerCambioCliente(IAmbiente Ambiente, TestataOrdine testataOrdine, Cliente clienteSelezionato, bool aggiornaRighe)
        {
            // This assignment touches the caller's original object. Everything after it works on
            // the new header built from the customer data.
            testataOrdine.ClienteDoc = clienteSelezionato;

            // Builds a fresh header from the selected customer and the customer's selected
            // address, keeping only the document type from the old header.
            TestataOrdine to = GetTestataOrdineFromDatiCLiente(Ambiente, clienteSelezionato, clienteSelezionato.IndirizzoSelezionato, testataOrdine.TipoDoc);

            // Carries over the processing id, the progressive number and the definitive-document
            // key, so the rebuilt header stays tied to the same work session.
            to.IDElaborazione = testataOrdine.IDElaborazione;
            to.ProgressivoElaborazione = testataOrdine.ProgressivoElaborazione;
            to.PkDocDefinitivo = testataOrdine.PkDocDefinitivo;
            // The document number on the carried-over key is reset to 0.
            to.PkDocDefinitivo.NumeroDocumento = 0;

            // From here on the local variable points at the new header. Callers must use the
            // returned object, because the one they passed is not replaced.
            testataOrdine = to;
            testataOrdine.IsOrdineTemplate = false;

            //#1 Gestione della data di consegna del documento
            if (Ambiente.ParametriDAL.IsAbilitatoControlloDataConsegnaDocumento)
            {
                // DateTime.MinValue acts as the "not set" value. UpdateDataConsegna below still
                // stores it.
                testataOrdine.DataConsegna = DateTime.MinValue; //Obbliga l'utente ad inserire la data di consegna prima di inserire un articolo.
            }
            else
            {
                // A default of 0 days is treated as 1. With a parameter of 0 the first candidate
                // is tomorrow; with 3 it is three days from now. GetPrimoGiornoUtileXconsegna then
                // moves it to a valid day for the point of sale and delivery route.
                int GiorniPerDataConsegna = Ambiente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna == 0 ? 1 : Ambiente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna;
                // Reads GiroDiConsegna.Codice from the rebuilt header, so the customer data must
                // have filled in a delivery route.
                testataOrdine.DataConsegna = GestioneDocumento.GetPrimoGiornoUtileXconsegna(Ambiente, DateTime.Now.AddDays(GiorniPerDataConsegna), testataOrdine.CodicPuntoVendita, testataOrdine.GiroDiConsegna.Codice);
            }
            
            // Row repricing is optional. Without it, existing rows keep the prices computed for
            // the previous customer.
            if (aggiornaRighe)
                GestioneDocumento.AggiornaPrezzaturaRigheOrdine(Ambiente, testataOrdine);

            // Runs in both branches, so the new delivery date, or the MinValue placeholder, is
            // always stored after the customer change.
            UpdateDataConsegna(Ambiente, testataOrdine, testataOrdine.DataConsegna);

            return testataOrdine;
        }

        /// <summary>
        /// Free-carriage promotions are checked on the header's port code. All other types are
        /// checked by looking for a row that carries this promotion's code.
        /// </summary>
        public static bool IsPromozioneGiaApplicata(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp)
        {
            if (tp.TipoPromozione == TipoTestataPromozione.PortoFranco)
            {                
                string codicePortoFranco = Ambiente.ParametriDAL.CodicePortoFranco;
                // True when the document's port code equals the configured free-carriage code,
                // even if it was set by hand and not by a promotion.
                return to.CodicePorto == codicePortoFranco;
            }
            else
            {
                // Reloads the rows through GetRighe and matches only on promotion code. Any row
                // with this code counts, whatever its promotion row id.
                return GetRighe(Ambiente, to, false, null).Where(x => x.CodicePromozione == tp.Codice).Count() > 0;
            }            
        }

        /// <summary>
        /// A quick eligibility test. It asks whether the article is covered by this promotion row,
        /// without checking quantities or amounts.
        /// </summary>
        public static bool IsRigaPromozionePotenzialmenteApplicabileARigaOrdine(IAmbiente ambiente, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // An incomplete promotion pair is never applicable.
            if (rigaPromozione == null || rigaPromozione.testata == null || rigaPromozione.riga == null)
                return false;

            // GetRighePromozione receives a list with only this header, so the returned rows all
            // belong to this promotion and are filtered for the order row's article.
            var elencoTestate = new List<TestataPromozione>() { rigaPromozione.testata };
            var righePromo = GestioneListino.GetRighePromozione(ambiente, elencoTestate, rigaOrdine.art, false);
            // True only if the article's promotion rows include the exact row id. For example, it
            // is false when the article matches row 7 of the same promotion but the given row is
            // 5.
            return (righePromo != null) && righePromo.Any(i => i.IdRiga == rigaPromozione.riga.IdRiga);
        }

        /// <summary>
        /// Controlla se la promozione di riga passata come parametro può essere applicata alla riga ordine corrente
        /// </summary>
        /// <param name="rigaOrdine"></param>
        /// <param name="rigaPromoZioneXVisualizzAzione"></param>
        /// <returns></returns>
        public static bool IsRigaPromozioneApplicabileConRigaCorrente(
            IAmbiente ambiente, 
            TestataOrdine testataOrdine, 
            RigaOrdine rigaOrdine, 
            RigaPromozioneXVisualizzazione rigaPromozione, 
            List<RigaOrdine> listaRigheNonInseriteInCarrello = null)
        {
            
            // A missing testata or riga in the pair is a plain "not applicable", not an error.
            if (rigaPromozione == null || rigaPromozione.testata == null || rigaPromozione.riga == null)
                return false;

            // Some helpers fill these lists by ref. They are local, so their contents are
            // discarded and only the boolean result reaches the caller.
            List<RigaOrdine> listaRigheOmaggio = null;
            List<RigaOrdine> listaRigheSconto = null;

            // Dispatch uses the promotion row's type, not the header's type.
            switch (rigaPromozione.riga.TipoPromozione)
            {
                case TipoTestataPromozione.Scaglioni:
                    return IsPromozioneA_ScaglioneApplicabile(ambiente, rigaPromozione, rigaOrdine);

                case TipoTestataPromozione.QuantitàN3:
                    return IsPromozioneConRigaQuantitaM_NApplicabile(ambiente, rigaPromozione, rigaOrdine);

                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioInerente:
                    // Inerente and minimum-carton types are checked against the row's current
                    // entered quantity, passed explicitly.
                    return IsPromozioneRigaQtaCartoniOmaggioInerenteApplicabile(ambiente, testataOrdine, rigaOrdine, rigaPromozione, rigaOrdine.QuantitaImputata);

                case TipoTestataPromozione.RigaQuantitaCartoneSconto:
                    // listaRigheNonInseriteInCarrello is forwarded for types that also look at
                    // rows not yet in the cart. It defaults to null when the caller has none.
                    return IsPromozioneConRigaQuantitaCartoneScontoApplicabile(ambiente, testataOrdine, rigaPromozione, rigaOrdine, listaRigheNonInseriteInCarrello);

                case TipoTestataPromozione.RigaValoreImponibileSconto:
                    return IsPromozioneConRigaValoreMinimoScontoApplicabile(ambiente, testataOrdine, rigaOrdine, rigaPromozione, ref listaRigheOmaggio, ref listaRigheSconto, listaRigheNonInseriteInCarrello);
                
                case TipoTestataPromozione.RigaPrezzoNettoQuantitaMassimaCartoni:
                    return IsPromozioneConRigaPrezzoNettoQuantitaMassimaCartoniApplicabile(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
                
                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioEsterno:
                    return IsPromozioneConRigaQuantitaCartoniOmaggioEsternoApplicabile(ambiente, testataOrdine, rigaOrdine, rigaPromozione, ref listaRigheOmaggio, ref listaRigheSconto, listaRigheNonInseriteInCarrello);
                
                case TipoTestataPromozione.RigaPrezzoNettoQuantitaMinimaCartoni:                    
                    return IsPromozioneConRigaPrezzoNettoQuantitaMinimaCartoniApplicabile(ambiente, testataOrdine, rigaOrdine, rigaPromozione, rigaOrdine.QuantitaImputata);

                case TipoTestataPromozione.RigaPrezzoNettoImportoMinimoOrdineFamiglia:
                    return IsPromozioneConRigaPrezzoNettoImportoMinimoOrdineFamigliaApplicabile(ambiente, testataOrdine, rigaOrdine, rigaPromozione, ref listaRigheOmaggio, ref listaRigheSconto, listaRigheNonInseriteInCarrello);

                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile:
                    return IsPromozioneConRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile(ambiente, testataOrdine, rigaPromozione, rigaOrdine, listaRigheNonInseriteInCarrello);

                case TipoTestataPromozione.RigaQuantitaAssortimentoSconto:
                    // The helper's out values are declared only so the call compiles. Residual
                    // quantity, linked promotion code and discount are all dropped here.
                    int qtaResiduaAssortimentoSconto;
                    int codicePromoAssociata;
                    decimal scontoXAssortimentoSconto;
                    return IsPromozioneConRigaQuantitaAssortimentoScontoApplicabile(ambiente, testataOrdine, rigaPromozione, rigaOrdine, listaRigheNonInseriteInCarrello,out qtaResiduaAssortimentoSconto, out codicePromoAssociata, out scontoXAssortimentoSconto);
                
                // Types without a case here throw, for example PortoFranco or Automatico. Callers
                // must only pass line-level promotion types.
                default:
                    throw new Exception(string.Format("Metodo IsRigaPromozioneApplicabileConRigaCorrente non implementato per {0}", rigaPromozione.riga.TipoPromozione));
            }
        }

        /// <summary>
        /// Metodo per l'applicazione della promo di riga sulla testata in inserimento o variazione
        /// </summary>
        public static void GestisciPromozioneDiRiga(IAmbiente Ambiente, TestataOrdine testata, RigaOrdine riga, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // Nothing is applied for an incomplete promotion pair. No error is raised.
            if (rigaPromozione == null || rigaPromozione.testata == null || rigaPromozione.riga == null)
                return;

            // Each case hands the work to a type-specific helper that changes the header and row.
            // These include the gift types, carton or amount discounts and net-price limits.
            switch (rigaPromozione.riga.TipoPromozione)
            {
                case TipoTestataPromozione.QuantitàN3: //'OMAGGIO
                    GestisciRigaOmaggioDaRigaConPromozione(Ambiente, riga, testata, rigaPromozione);
                    break;

                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioInerente:
                    GestisciPromozioneRigaQuantitaCartoniOmaggioInerente(Ambiente, riga, testata, rigaPromozione);
                    break;   
                
                case TipoTestataPromozione.RigaQuantitaCartoneSconto:
                    GestisciPromozioneRigaQuantitaCartoneSconto(Ambiente, riga, testata, rigaPromozione);
                    break;

                case TipoTestataPromozione.RigaPrezzoNettoQuantitaMinimaCartoni:
                    GestisciPromozioneRigaPrezzoNettoQuantitaMinimaCartoni(Ambiente, riga, testata, rigaPromozione);
                    break;

                case TipoTestataPromozione.RigaValoreImponibileSconto:
                    GestisciPromozioneRigaValoreMinimoSconto(Ambiente, riga, testata, rigaPromozione);
                    break;
                
                case TipoTestataPromozione.RigaPrezzoNettoQuantitaMassimaCartoni:
                    GestisciPromozioneRigaPrezzoNettoQuantitaMassimaCartoni(Ambiente, riga, testata, rigaPromozione);
                    break;
                
                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioEsterno:
                    GestisciPromozioneRigaQuantitaCartoniOmaggioEsterno(Ambiente, riga, testata, rigaPromozione);
                    break;

                case TipoTestataPromozione.RigaPrezzoNettoImportoMinimoOrdineFamiglia:
                    // The family minimum-amount helper returns several values by ref. They start
                    // from neutral values here and are dropped after the call, so only its side
                    // effects on the order remain.
                    decimal importoMinimoOrdineFamiglia = 0;
                    bool quantitaAccumulate = false;
                    decimal importoNettoRigaPromozione = 0;
                    List<RigaOrdine> righeOmaggioAlternativo = null;

                    GestisciPromozioneRigaPrezzoNettoImportoMinimoOrdineFamiglia(Ambiente, riga, testata, rigaPromozione, ref importoMinimoOrdineFamiglia, ref quantitaAccumulate, ref importoNettoRigaPromozione, ref righeOmaggioAlternativo);                    
                    break;

                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile:
                    GestisciPromozioneRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile(Ambiente, riga, testata, rigaPromozione);
                    break;
                case TipoTestataPromozione.RigaQuantitaAssortimentoSconto:
                    GestisciPromozioneRigaQuantitaAssortimentoSconto(Ambiente, riga, testata, rigaPromozione);
                    break;
                // These types, and any type not listed including Scaglioni, leave the order
                // unchanged in this method.
                case TipoTestataPromozione.PortoFranco:
                    break;
                case TipoTestataPromozione.AutomaticoPrezzoNetto:
                    break;
                case TipoTestataPromozione.Automatico:
                    break;
                case TipoTestataPromozione.PromoIntestazioneDocCliente:
                    break;
                case TipoTestataPromozione.SpeseDiTrasportoSuFatturato:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Metodo che applica l'articolo omaggio dalla riga promozione specifica
        /// </summary>
        /// <param name="ambiente"></param>        
        /// <param name="rigaOrdine"></param>
        /// <param name="rigaPromozione"></param>
        /// <returns></returns>
        public static Articolo GetArticoloOmaggioFromPromozione(IAmbiente ambiente, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // Unlike the other dispatchers, this switch uses the promotion header's type, while
            // the error message prints the row's type.
            switch (rigaPromozione.testata.TipoPromozione)
            {
                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioInerente: //Per una spiegazione più approfondita vedi metodo GestisciPromozioneRigaQuantitaCartoniOmaggioInerente
                    // For inerente gifts, and for the M+N type below, the gift is the ordered
                    // article itself, reloaded by its internal code.
                    return ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(rigaOrdine.art.CodiceInterno);

                case TipoTestataPromozione.QuantitàN3:
                    return ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(rigaOrdine.art.CodiceInterno);

                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioEsterno:
                    // For external gifts the article is taken from the first Omaggio row of this
                    // promotion that has a valued article code and refers to the current promotion
                    // row id.
                    var omaggio = ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(rigaPromozione.testata.Codice).FirstOrDefault(i =>
                                   i.TipoRiga == TipoRigaPromozione.Omaggio &&
                                   Utility.IsCodiceValorizzato(i.CodiceInternoArticolo) &&
                                   i.IdRigaDiRiferimento == rigaPromozione.riga.IdRiga);

                    // Returns null when no such gift row exists, so callers must handle a missing
                    // gift article.
                    if (omaggio != null)
                        return ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(omaggio.CodiceInternoArticolo);
                    else
                        return null;
                // Calling this for a promotion type without a gift throws instead of returning
                // null.
                default:
                    throw new Exception(string.Format("Metodo GetArticoloOmaggio non deve essere chiamato per il tipo promozione {0}", rigaPromozione.riga.TipoPromozione));
            }
        }

        /// <summary>
        /// Elimina la promozione di riga per il documento corrente
        /// </summary>
        /// <param name="ambiente"></param>
        public static void EliminaPromozioneDiRiga(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine rigaOrdine)
        {
            
            // Returns quietly for an incomplete promotion pair, like the other dispatchers.
            if (rigaPromozione == null || rigaPromozione.testata == null || rigaPromozione.riga == null)
                return;

            // Types for which IsTipoPromozioneDiTestataODiRiga returns true are left untouched by
            // this row-level removal.
            if (TestataPromozione.IsTipoPromozioneDiTestataODiRiga(rigaPromozione.riga.TipoPromozione))
                return;

            List<RigaOrdine> righe = null;

            // Dispatches on the promotion row's type. Several branches reload the document rows
            // first, because their helpers must search other rows such as gift or discount rows.
            switch (rigaPromozione.riga.TipoPromozione)
            {
                case TipoTestataPromozione.Scaglioni:
                    EliminaPromozioneA_Scaglioni(ambiente, testataOrdine, rigaPromozione, rigaOrdine);
                    break;
                case TipoTestataPromozione.QuantitàN3: //'Elimina le righe omaggio a quantità
                    // The rows are fetched just before removal, so gift rows added since the rows
                    // were last loaded are included.
                    righe = GetRighe(ambiente, testataOrdine, false, null);
                    EliminaPromozioneDiRigaQuantitaOCartoniOmaggio(ambiente, testataOrdine, rigaOrdine, rigaPromozione, righe);
                    break;
                                    
                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioInerente:
                    //Elimina le righe omaggio inerenti
                    EliminaPromozioneRigaQuantitaCartoniOmaggioInerente(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
                    break;
                
                case TipoTestataPromozione.RigaQuantitaCartoneSconto:
                    // The cart-discount removal receives null for its last argument.
                    EliminaPromozioneDiRigaRigaQuantitaCartoneSconto(ambiente, testataOrdine,rigaOrdine, rigaPromozione,null);
                    break;
                
                case TipoTestataPromozione.RigaValoreImponibileSconto:
                    righe = GetRighe(ambiente, testataOrdine, false, null);
                    EliminaPromozioneDiRigaValoreMinimoSconto(ambiente, testataOrdine, rigaPromozione, righe);
                    break;
                
                case TipoTestataPromozione.RigaPrezzoNettoQuantitaMassimaCartoni:
                    righe = GetRighe(ambiente, testataOrdine, false, null);
                    EliminaPromozioneDiRigaPrezzoNettoQuantitaMassimaCartoni(ambiente, testataOrdine, rigaOrdine, rigaPromozione, righe);
                    break;

                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioEsterno:
                    EliminaPromozioneDiRigaQuantitaCartoniOmaggioEsterno(ambiente, testataOrdine, rigaPromozione);
                    break;

                case TipoTestataPromozione.RigaPrezzoNettoQuantitaMinimaCartoni:
                    // Removing a minimum-carton net price only needs to clear the promotion on
                    // this order row.
                    EliminaPromozioneSuRiga(ambiente, testataOrdine, rigaOrdine);
                    break;                

                case TipoTestataPromozione.RigaPrezzoNettoImportoMinimoOrdineFamiglia:
                    EliminaPromozioneDiRigaPrezzoNettoImportoMinimoOrdineFamiglia(ambiente, testataOrdine, rigaOrdine);
                    break;

                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile:
                    // This helper is keyed by promotion header and row id instead of by order row.
                    EliminaPromozioneRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(ambiente, testataOrdine, rigaPromozione.testata, rigaPromozione.riga.IdRiga);
                    break;
                case TipoTestataPromozione.RigaQuantitaAssortimentoSconto:
                    righe = GetRighe(ambiente, testataOrdine, false, null);
                    EliminaPromozioneRigaQuantitaAssortimentoSconto(ambiente, testataOrdine, rigaOrdine, rigaPromozione, righe);
                    break;
                // Types with no case here throw, so a new line-promotion type needs its own
                // removal branch.
                default:
                    throw new Exception(string.Format("Metodo IsRigaPromozioneApplicabileConRigaCorrente non implementato per {0}", rigaPromozione.riga.TipoPromozione));
            }
        }

        /// <summary>
        /// Rebuilds the promotion pair stored on an order row. It returns null unless every lookup
        /// succeeds.
        /// </summary>
        public static RigaPromozioneXVisualizzazione GetRigaPromozioneDaRigaOrdine(IAmbiente Ambiente, TestataOrdine to, RigaOrdine riga)
        {
            RigaPromozioneXVisualizzazione rigaPromozione = null;
            // With promotions disabled the result is always null, even if the row carries a
            // promotion code.
            if (Ambiente.ParametriDAL.IsAbilitataGestionePromozioni)
            {
                if (!string.IsNullOrEmpty(riga.CodicePromozione))
                {
                    // A row with a promotion code but no promotion row id gets null back. Only
                    // promotions stored at row level are rebuilt.
                    if (riga.IdRigaPromozione.HasValue) //la promo è diventata di riga, non importa il tipo di promo che stiamo caricando
                    {
                        rigaPromozione = new RigaPromozioneXVisualizzazione();

                        TestataPromozione tp = Ambiente.ListinoDAL.GetTestataPromozione(riga.CodicePromozione);

                        RigaPromozione rp = Ambiente.ListinoDAL.GetRigaPromozione(riga.CodicePromozione, riga.IdRigaPromozione);

                        // Both the header and the specific row must still exist in the price-list
                        // data.
                        if (tp != null && rp != null)
                        {
                            rigaPromozione.testata = tp;
                            rigaPromozione.riga = rp;
                        }
                        else
                        {
                            // A promotion deleted or changed since the row was saved yields null,
                            // so the half-filled object is not returned.
                            rigaPromozione = null;
                        }                        
                    }                    
                }
            }
            return rigaPromozione;
        }

        /// <summary>
        /// Ritorna il valore minimo di quantità da comprare per avere la promozione su riga presente
        /// </summary>
        /// <param name="rigaPromozione"></param>
        /// <returns></returns>
        public static decimal GetQuantitàMinimaCompatibileConPromozione(RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine ro)
        {
            // Only tiered (Scaglioni) and M+N promotions set a minimum quantity. Every other type
            // returns 0, meaning no minimum.
            if (rigaPromozione.riga.TipoPromozione == TipoTestataPromozione.Scaglioni)
            {
                return GetQuantitàMinimaCompatibileConPromoScaglioni(rigaPromozione);
            }
            else if (rigaPromozione.riga.TipoPromozione == TipoTestataPromozione.QuantitàN3)
            {
                return GetQuantitàMinimaCompatibileConPromoMPiùN(rigaPromozione);
            }
            else            
                return 0;
        }

        /// <summary>
        /// Controlla la prezzatura di riga per indicare se ha un omaggio
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="rigaOrdine"></param>
        /// <returns></returns>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozioneApplicata(IAmbiente ambiente,TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // Dispatches to the type-specific repricing helper, which returns the row to use.
            // Whether that is the same object or a copy is up to the helper.
            switch (rigaPromozione.riga.TipoPromozione)
            {
                case TipoTestataPromozione.QuantitàN3:                    
                    return GetPrezzaturaRigaOrdineConPromozioneMpiùN(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioInerente:
                    return GetPrezzaturaRigaOrdineConPromozioneRigaQuantitaCartoniOmaggioInterno(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
                case TipoTestataPromozione.RigaValoreImponibileSconto:
                    return GetPrezzaturaRigaOrdineConPromozioneValoreMinimoSconto(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioEsterno:
                    return GetPrezzaturaRigaOrdineConPromozionecartoniOmaggioEsterno(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
                
                case TipoTestataPromozione.RigaQuantitaCartoneSconto:
                    return GetPrezzaturaRigaOrdineConPromozioneRigaQuantitaCartoneSconto(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
                
                case TipoTestataPromozione.RigaPrezzoNettoQuantitaMassimaCartoni:
                    return GetPrezzaturaRigaOrdineConPromozionePrezzoNettoQuantitaMassimaCartoni(ambiente,testataOrdine,rigaOrdine,rigaPromozione);
                
                case TipoTestataPromozione.Scaglioni:
                    return GetPrezzaturaRigaOrdineConPromozioneA_Scaglioni(rigaOrdine, rigaPromozione);
                
                case TipoTestataPromozione.RigaPrezzoNettoQuantitaMinimaCartoni:
                    return GetPrezzaturaRigaOrdineConPromozionePrezzoNettoQuantitaMinimaCartoni(ambiente,testataOrdine,rigaOrdine,rigaPromozione);

                case TipoTestataPromozione.RigaPrezzoNettoImportoMinimoOrdineFamiglia:
                    return GetPrezzaturaRigaOrdineConPromozioneRigaPrezzoNettoImportoMinimoOrdineFamiglia(rigaOrdine,rigaPromozione);

                case TipoTestataPromozione.RigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile:
                    return GetPrezzaturaRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile(rigaOrdine, rigaPromozione);

                case TipoTestataPromozione.RigaQuantitaAssortimentoSconto:
                    return GetPrezzaturaRigaOrdineConPromozioneRigaQuantitaAssortimentoSconto(ambiente, testataOrdine, rigaOrdine, rigaPromozione, true);
                // These header-level and automatic types break out of the switch and return the
                // row as it was passed.
                case TipoTestataPromozione.PortoFranco:
                    break;
                case TipoTestataPromozione.AutomaticoPrezzoNetto:
                    break;
                case TipoTestataPromozione.Automatico:
                    break;
                case TipoTestataPromozione.PromoIntestazioneDocCliente:
                    break;
                case TipoTestataPromozione.SpeseDiTrasportoSuFatturato:
                    break;
                // Unknown types return the row unchanged instead of throwing, unlike the
                // applicability and removal dispatchers.
                default:
                    return rigaOrdine;
            }

            return rigaOrdine;
        }
    }
}

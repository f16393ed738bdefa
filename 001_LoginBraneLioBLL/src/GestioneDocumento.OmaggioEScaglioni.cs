/*
 * Decides whether an order line qualifies for its promotion, works out how much free merchandise
 * the promotion grants, and keeps the linked free-goods line and the main line's pricing and
 * commission in step. ControllaQuantitàConRigaPromozione and GetQuantitaOmaggioXPromozione both
 * branch on the promotion row's TipoPromozione and hand off to a check or quantity routine for
 * that type. GestisciRigaOmaggioDaRigaConPromozione runs an applicability check, then the
 * free-quantity calculation, then inserts, updates or deletes the free line through DocumentoDAL.
 * Several methods change the RigaOrdine they receive in place before it is saved.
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
        #region OMAGGIO X PROMOZIONE
        /// <summary>
        /// Returns true when the line has no promotion code. It returns false when no promotion
        /// rows come back for the article, or when the line's code and promotion row id do not
        /// match exactly one row. If the promotion header's validity window contains
        /// dataRiferimento, the result comes from the quantity check for the line's current
        /// QuantitaImputata. Outside the window the method returns true.
        /// </summary>
        public static bool ControlloValiditàRigaOrdineConRigaPromozione(IAmbiente Ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, DateTime dataRiferimento)
        {
            bool valReturn = true;
            // The code "0" is handled the same as an empty code, meaning the line has no
            // promotion.
            if (!string.IsNullOrEmpty(rigaOrdine.CodicePromozione) && !rigaOrdine.CodicePromozione.Equals("0"))
            {
                List<RigaPromozioneXVisualizzazione> listaRigaPromozione = GestioneListino.GetListaRighePromozione(Ambiente, testataOrdine, rigaOrdine.art, null, false);

                if (listaRigaPromozione.Count() == 0)
                {
                    return false;
                }

                // Both Codice and IdRiga must match. Requiring a count of exactly one means the
                // SingleOrDefault below finds a row and does not throw.
                if (listaRigaPromozione.Where(x => x.riga.Codice == rigaOrdine.CodicePromozione && x.riga.IdRiga == rigaOrdine.IdRigaPromozione).Count() != 1)
                {
                    return false;
                }

                RigaPromozioneXVisualizzazione rigaPromozioneNelCarrello = listaRigaPromozione.Where(x => x.riga.Codice == rigaOrdine.CodicePromozione && x.riga.IdRiga == rigaOrdine.IdRigaPromozione).SingleOrDefault();

                // Both ends of the validity window are inclusive.
                if (rigaPromozioneNelCarrello.testata.DataInizioValidita <= dataRiferimento && dataRiferimento <= rigaPromozioneNelCarrello.testata.DataFineValidita)
                {
                    return IsPromozioneRigaQtaCartoniOmaggioInerenteApplicabile(Ambiente, testataOrdine, rigaOrdine, rigaPromozioneNelCarrello, rigaOrdine.QuantitaImputata);
                }
                else
                {
                    return true;
                }

            }
            return valReturn;
        }

        /// <summary>
        /// Turns a promotion into a free quantity for its type. Any type without its own branch
        /// yields 0. The list of lines not yet in the cart is used only by the
        /// A_Scaglioni_Articoli_Associati branch.
        /// </summary>
        public static decimal GetQuantitaOmaggioXPromozione(IAmbiente ambiente, RigaOrdine rigaOrdine, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, List<RigaOrdine> ListaRigheNonInseriteInCarrello = null)
        {
            decimal qtaOmaggio = 0;

            switch (rigaPromozione.riga.TipoPromozione)
            {
                case TipoTestataPromozione.PERCENTUALE_MQ_DI_QQ:
                    qtaOmaggio = GetQuantitaOmaggioConRigaPromozioneMPiùN(ambiente, rigaOrdine, rigaPromozione);
                    break;

                case TipoTestataPromozione.SCONTO_COLLEGATO_A_QUANTITA:
                    qtaOmaggio = GetQuantitaOmaggioConPromoQtaCartoniOmaggioInerente(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
                    break;

                case TipoTestataPromozione.A_Scaglioni_Articoli_Associati:
                    qtaOmaggio = GetQuantitaOmaggioConPromoQuantitaCartoniOmaggioEsterno(ambiente, rigaOrdine, testataOrdine, rigaPromozione, ListaRigheNonInseriteInCarrello); // quantità cartoni
                    break;

                default:
                    break;
            }

            return qtaOmaggio;
        }

        /// <summary>
        /// Brings the free-goods line that belongs to riga and rigaPromozione into line with the
        /// current state. The free line is deleted if the promotion no longer applies or the
        /// computed free quantity is zero. It is updated in place if it already exists, and
        /// inserted as a copy of the main line otherwise. Afterwards the commission on the main
        /// line is recalculated.
        /// </summary>
        internal static void GestisciRigaOmaggioDaRigaConPromozione(IAmbiente Ambiente, RigaOrdine riga, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            bool esisteRigaOmaggio = false;

            // This one result drives both the delete step and the quantity step further down.
            bool isRigaPromozioneApplicabile = IsRigaPromozioneApplicabileConRigaCorrente(Ambiente, testata, riga, rigaPromozione);

            bool eliminaRigaOmaggio = false;
            if (!isRigaPromozioneApplicabile) eliminaRigaOmaggio = true;  // se la promozione non è più applicabile con la nuova riga, segnalo di eliminare l'eventuale RO relativa a questa RP

            bool isProvvigioneCalcolataSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            // The existing free line is found among the document's rows. It must point back to
            // riga through IdRigaDiRiferimento, carry the same promotion code and row id, and have
            // the free-goods line type. If several rows match, FirstOrDefault takes the first.
            List<RigaOrdine> righe = GetRighe(Ambiente, false, testata.IDElaborazione, testata.ProgressivoElaborazione, null, 0, false, null, default(bool?), 0, true);
            // Which line type counts as a free-goods line depends on the causale of the document's
            // definitive key.
            string tipoRigaOmaggio = GetTipoRigaOmaggio(Ambiente, testata.PkDocDefinitivo.CausaleDocumento); // recupera il tipo di riga omaggio
            RigaOrdine rigaOmaggio = righe.Where(x => x.IdRigaDiRiferimento == riga.IdRiga && x.CodicePromozione != null && x.IdRigaPromozione != null && x.TipoRiga == tipoRigaOmaggio && x.CodicePromozione == rigaPromozione.riga.Codice && x.IdRigaPromozione == rigaPromozione.riga.IdRiga).FirstOrDefault();

            // When the promotion no longer applies, the free-goods line is deleted. The main line
            // then loses its promotion code and its commission is recalculated below.
            if (eliminaRigaOmaggio && rigaOmaggio != null)
            {
                Ambiente.DocumentoDAL.DeleteRighe(testata.IsDefinitivoOProvvisorio, testata.IDElaborazione, testata.ProgressivoElaborazione, testata.PkDocDefinitivo, rigaOmaggio.IdRiga);
                rigaOmaggio = null;
            }

            if (isRigaPromozioneApplicabile)
            {
                // No list of pending lines is passed, so only lines already in the document are
                // taken into account.
                decimal qtaOmaggio = GetQuantitaOmaggioXPromozione(Ambiente, riga, testata, rigaPromozione, null);

                if (qtaOmaggio > 0)
                {
                    esisteRigaOmaggio = true;

                    // The existing free line is reused. Its discounts are cleared, its commission
                    // is emptied, it is tied again to the promotion and the main line, and it gets
                    // the new quantity before it is saved.
                    if (rigaOmaggio != null)
                    {
                        rigaOmaggio.TipoRiga = tipoRigaOmaggio;
                        rigaOmaggio.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                        rigaOmaggio.CodicePromozione = rigaPromozione.riga.Codice;
                        rigaOmaggio.IdRigaPromozione = rigaPromozione.riga.IdRiga;
                        rigaOmaggio.IsRigaOmaggio = true;
                        rigaOmaggio.Provvigione = new RigaProvvigioneXRigaOrdine();
                        rigaOmaggio.IdRigaDiRiferimento = riga.IdRiga;
                        rigaOmaggio.QuantitaImputata = qtaOmaggio;
                        Ambiente.DocumentoDAL.UpdateRiga(rigaOmaggio);
                    }
                    else
                    {
                        RigaOrdine rigaOmaggioNuova = new RigaOrdine();
                        // The new free line starts as a clone of the main line, so it keeps the
                        // main line's article and remaining fields. Only the type, discounts,
                        // link, flag, commission and quantity are overwritten.
                        rigaOmaggioNuova = riga.Clone() as RigaOrdine;
                        rigaOmaggioNuova.TipoRiga = tipoRigaOmaggio;
                        rigaOmaggioNuova.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                        rigaOmaggioNuova.IdRigaDiRiferimento = riga.IdRiga;
                        rigaOmaggioNuova.IsRigaOmaggio = true;
                        rigaOmaggioNuova.Provvigione = new RigaProvvigioneXRigaOrdine();
                        rigaOmaggioNuova.QuantitaImputata = qtaOmaggio;

                        int idRiga = 0;
                        // InsertRiga returns the new row id through the ref argument, and the id
                        // is copied onto the in-memory object.
                        Ambiente.DocumentoDAL.InsertRiga(rigaOmaggioNuova, ref idRiga);
                        rigaOmaggioNuova.IdRiga = idRiga;
                    }
                }
                else
                {
                    // The promotion applies but grants zero free units. Any existing free line is
                    // removed, and esisteRigaOmaggio stays false so the main line loses its
                    // promotion below.
                    if (rigaOmaggio != null)
                    {
                        Ambiente.DocumentoDAL.DeleteRighe(testata.IsDefinitivoOProvvisorio, testata.IDElaborazione, testata.ProgressivoElaborazione, testata.PkDocDefinitivo, rigaOmaggio.IdRiga);
                        esisteRigaOmaggio = false;
                    }
                }
            }



            // With no free line left, the main line's promotion code and id are cleared and the
            // line is saved. In the else branch the commission is recalculated only on the
            // in-memory riga, and no UpdateRiga call is made.
            if (!esisteRigaOmaggio)
            {
                riga.CodicePromozione = string.Empty;
                riga.IdRigaPromozione = null;
                riga.Provvigione = new RigaProvvigioneXRigaOrdine();
                // The commission starts empty. It is recomputed only when one of the two
                // commission parameters is on, and the "only when a promotion is present" flag is
                // passed through.
                if (isProvvigioneCalcolataSuRiga || isProvvigioneCalcolataSoloSePresentePromozione)
                    riga.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, testata, riga, isProvvigioneCalcolataSoloSePresentePromozione);  // se c'era identifico lo scaglione e se non c'è azzero la provvigione
                Ambiente.DocumentoDAL.UpdateRiga(riga);
            }
            else
            {
                riga.Provvigione = new RigaProvvigioneXRigaOrdine();
                if (isProvvigioneCalcolataSuRiga || isProvvigioneCalcolataSoloSePresentePromozione)
                    riga.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, testata, riga, isProvvigioneCalcolataSoloSePresentePromozione);  // se c'era identifico lo scaglione e se non c'è azzero la provvigione
            }
        }
        #endregion

        /// <summary>
        /// Controllo, se esiste, che la quantità inserita sia corretta per una pomozione associata alla riga dell'ordine.
        /// </summary>
        public static bool ControllaQuantitàConRigaPromozione(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine rigaOrdine, decimal quantitaInserita, List<RigaOrdine> listaRigheNonInseriteInCarrello = null)
        {
            List<RigaOrdine> righeOmaggioDaRiferimentoNonVisibili = null;
            List<RigaOrdine> righeSecondariaPromozioneIntegrata = null;
            // Working on a clone with the candidate quantity tests that quantity without changing
            // the caller's line.
            RigaOrdine ro = rigaOrdine.Clone() as RigaOrdine;
            ro.QuantitaImputata = quantitaInserita;

            int quantitaAssortimentoDifferenti;
            int quantitaAssortimentoArticoliObbligatori;
            decimal prezzoNettoDopoScontoAssortimento;

            switch (rigaPromozione.riga.TipoPromozione)
            {
                case TipoTestataPromozione.PERCENTUALE_MQ_DI_QQ:
                    return ControlloQuantitàConRigaPromozioneMPiùN(rigaPromozione, ro.QuantitaImputata);

                case TipoTestataPromozione.SCONTO_COLLEGATO_A_QUANTITA:
                    return IsPromozioneRigaQtaCartoniOmaggioInerenteApplicabile(ambiente, testataOrdine, ro, rigaPromozione, ro.QuantitaImputata);

                case TipoTestataPromozione.A_Scaglioni_Articoli_Associati:
                    return IsPromozioneConRigaQuantitaCartoniOmaggioEsternoApplicabile(ambiente, testataOrdine, ro, rigaPromozione, ref righeOmaggioDaRiferimentoNonVisibili, ref righeSecondariaPromozioneIntegrata, listaRigheNonInseriteInCarrello);

                case TipoTestataPromozione.Sconto_a_Valore_Minimo:
                    return IsPromozioneConRigaValoreMinimoScontoApplicabile(ambiente, testataOrdine, ro, rigaPromozione, ref righeOmaggioDaRiferimentoNonVisibili, ref righeSecondariaPromozioneIntegrata, listaRigheNonInseriteInCarrello);

                case TipoTestataPromozione.Sotto_A_SottoCartone_Secondaria_Cartone:
                    return IsPromozioneConRigaQuantitaCartoneScontoApplicabile(ambiente, testataOrdine, rigaPromozione, ro, listaRigheNonInseriteInCarrello);

                case TipoTestataPromozione.Prezzo_Netto_Max_Cartoni:
                    return IsPromozioneConRigaPrezzoNettoQuantitaMassimaCartoniApplicabile(ambiente, testataOrdine, ro, rigaPromozione, ro.QuantitaImputata);

                case TipoTestataPromozione.A_Scaglioni_Articoli_Associati_Flusso_A:
                    // (02/01/2019) anche con flusso A è sufficiente che la quantità inserita superi quella indicata nella testata della promo. 
                    // Il problema è applicare lo scaglione (ed il relativo omaggio) in funzione della quantità inserita
                    return ControlloQuantitàConRigaPromozione_A_Scaglione(rigaPromozione, ro.QuantitaImputata);

                case TipoTestataPromozione.Combo:
                    return IsPromozioneConRigaPrezzoNettoQuantitaMinimaCartoniApplicabile(ambiente, testataOrdine, ro, rigaPromozione, ro.QuantitaImputata);

                case TipoTestataPromozione.Prezzo_Netto_Multiplo_Di_X:
                    // This type accepts any positive quantity.
                    return ro.QuantitaImputata > 0;

                // This type always reports false here, as does any type not listed.
                case TipoTestataPromozione.Prezzo_Di_Assortimento:
                    return false;

                case TipoTestataPromozione.Sconto_Assortimento:

                    return IsPromozioneConRigaQuantitaAssortimentoScontoApplicabile(ambiente, testataOrdine, rigaPromozione, rigaOrdine, listaRigheNonInseriteInCarrello, out quantitaAssortimentoDifferenti, out quantitaAssortimentoArticoliObbligatori, out prezzoNettoDopoScontoAssortimento);

                default:
                    return false;
            }
        }


        #region PROMO: a_Scaglioni_Articoli_Associati

        /// <summary>
        /// Each promotion code that has a value becomes an equality filter and adds one to the
        /// criterion count. The article list is then read with one of two call shapes, chosen by
        /// that count.
        /// </summary>
        public static List<Articolo> GetListaArticoliOmaggiabiliDaRigaPromozione(IAmbiente Ambiente, RigaPromozione rp)
        {
            List<Articolo> l = new List<Articolo>();
            ParametroRicercaStringa tipo = null;
            ParametroRicercaStringa gruppo = null;
            ParametroRicercaStringa marca = null;
            ParametroRicercaStringa codiceInterno = null;
            int criterioRicercaProdotto = 0;

            if (Utility.IsCodiceValorizzato(rp.CodiceTipoArticolo))
            {
                tipo = new ParametroRicercaStringa(rp.CodiceTipoArticolo, TipoRicercaStringa.Uguale);
                criterioRicercaProdotto++;
            }

            if (Utility.IsCodiceValorizzato(rp.CodiceGruppoArticolo))
            {
                gruppo = new ParametroRicercaStringa(rp.CodiceGruppoArticolo, TipoRicercaStringa.Uguale);
                criterioRicercaProdotto++;
            }

            if (Utility.IsCodiceValorizzato(rp.CodiceMarca))
            {
                marca = new ParametroRicercaStringa(rp.CodiceMarca, TipoRicercaStringa.Uguale);
                criterioRicercaProdotto++;
            }


            if (Utility.IsCodiceValorizzato(rp.CodiceInternoArticolo))
            {
                codiceInterno = new ParametroRicercaStringa(rp.CodiceInternoArticolo, TipoRicercaStringa.Uguale);
                criterioRicercaProdotto++;
            }

            if (Utility.IsCodiceValorizzato(rp.CodiceCategoriaScontoVendita))
            {
                ParametroRicercaStringa categoria = new ParametroRicercaStringa(rp.CodiceCategoriaScontoVendita, TipoRicercaStringa.Uguale);
                criterioRicercaProdotto++;
            }

            // With more than one criterion the first call shape is used; with zero or one, the
            // second. Both pass the same codiceInterno, tipo, gruppo and marca filters, placed at
            // different argument positions.
            if (criterioRicercaProdotto > 1)
            {
                l = Ambiente.ArticoloDAL.GetListaArticolo(false, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, codiceInterno, null, null, null, tipo, null, gruppo, marca, null, null, null, null, null, null, null, null, null, null, false, null, null, true, false, false, null, null, null);
            }
            else
            {
                l = Ambiente.ArticoloDAL.GetListaArticolo(false, null, null, null, null, null, null, codiceInterno, null, null, null, tipo, null, gruppo, marca, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, false, null, null, true, false, false, null, null, null);
            }

            return l;
        }

        /// <summary>
        /// Se valorizzata la quantità minima di prodotto obbligatoria per far scattare la promzione.
        /// Ritorna 0 se N/D 
        /// </summary>
        internal static decimal GetQuantitàMinimaCompatibileConPromoScaglioni(RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // A null promotion gives 0, which callers read as "no minimum".
            if (rigaPromozione != null)
                return rigaPromozione.riga.QtaMinXInnescoPromozione;   // es. compro almeno 15 pezzi di XXX (articolo nascosto) mi regalano 1 scarpa scelta tra quelle in promozione
            else
                return 0;
        }

        /// <summary>
        ///  Ritorna TRUE se la quantità inserita fa parte di un scaglione; non considera la quantità oltre alla quale la promozione non è più applicabile.
        ///  Per uso web center
        /// </summary>
        internal static bool ControlloQuantitàConRigaPromozione_A_Scaglione(RigaPromozioneXVisualizzazione rigaPromozione, decimal qta)
        {
            if (qta > 0)
            {
                if (rigaPromozione.riga.QtaMAXXInnescoPromozione != 0)
                {
                    if (rigaPromozione.riga.QtaMinXInnescoPromozione <= qta && qta <= rigaPromozione.riga.QtaMAXXInnescoPromozione)
                        return true;
                    else
                        return false;
                }
                else
                {
                    if (rigaPromozione.riga.QtaMinXInnescoPromozione <= qta)
                        return true;
                    else
                        return false;
                }

            }
            else
                return false;

        }

        /// <summary>
        /// Works out the quantity to compare against the promotion limits. When the header totals
        /// by single colour and size, the quantity is the sum of each size/colour row's floored
        /// quantity; without those rows it is 0. When the parameter is set, each quantity is first
        /// divided by the default packaging's QtaXImballo (1 if none) and then floored. For
        /// example, rows of 7 and 5 with 6 per pack give 1 + 0 = 1, not 2.
        /// </summary>
        internal static bool IsPromozioneA_ScaglioneApplicabile(IAmbiente Ambiente, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine RigaOrdineCorrente)
        {
            bool isPromozioneApplicabile = false;
            decimal qta;
            if (rigaPromozione.testata.IsTotaleQtaSuSingoloColoreETaglia)
            {
                if (RigaOrdineCorrente.listaRigheTagliaColore == null)
                {
                    qta = 0;
                }
                else
                {
                    if (Ambiente.ParametriDAL.IsCalcoloApplicabilitaPromoSuQuantitaInserita)
                        qta = RigaOrdineCorrente.listaRigheTagliaColore.Sum(i => Math.Floor(i.QuantitaImputata / (GestioneArticolo.GetImballoDiDefault(Ambiente, RigaOrdineCorrente.art)?.QtaXImballo ?? 1M)));
                    else
                        qta = RigaOrdineCorrente.listaRigheTagliaColore.Sum(i => Math.Floor(i.QuantitaImputata));
                }
            }
            else
            {
                if (Ambiente.ParametriDAL.IsCalcoloApplicabilitaPromoSuQuantitaInserita)
                    qta = Math.Floor(RigaOrdineCorrente.QuantitaImputata / (GestioneArticolo.GetImballoDiDefault(Ambiente, RigaOrdineCorrente.art)?.QtaXImballo ?? 1M));
                else
                    qta = Math.Floor(RigaOrdineCorrente.QuantitaImputata);
            }

            // Under one whole unit or package the promotion never applies. A maximum of 0 leaves
            // the range open above.
            if (qta >= 1)
            {
                if (rigaPromozione.riga.QtaMAXXInnescoPromozione == 0)
                    isPromozioneApplicabile = (rigaPromozione.riga.QtaMinXInnescoPromozione <= qta);
                else
                    isPromozioneApplicabile = (rigaPromozione.riga.QtaMinXInnescoPromozione <= qta && qta <= rigaPromozione.riga.QtaMAXXInnescoPromozione);
            }
            else
                isPromozioneApplicabile = false;

            return isPromozioneApplicabile;
        }

        /// <summary>
        /// Marks the line with the promotion, sets the promotion's net price, and zeroes all six
        /// discounts so the net price is not discounted again. It changes and returns the same
        /// object.
        /// </summary>
        internal static RigaOrdine GetPrezzaturaRigaOrdineConPromozioneA_Scaglioni(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
            rigaOrdine.PrezzaturaImputata.PrezzoInValuta = rigaPromozione.riga.PrezzoNetto;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = 0;
            return rigaOrdine;
        }

        /// <summary>
        /// Removes a tiered promotion from the line. The imputed pricing is replaced by a clone of
        /// the standard pricing, the promotion and reference links are cleared, the commission is
        /// recomputed if enabled, and the row is saved.
        /// </summary>
        internal static void EliminaPromozioneA_Scaglioni(IAmbiente Ambiente, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine ro)
        {
            bool isProvvigioneCalcolataSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            ro.PrezzaturaImputata = ro.PrezzaturaStandard.Clone() as Prezzatura;
            ro.CodicePromozione = string.Empty;
            ro.IdRigaPromozione = null;
            ro.IdRigaDiRiferimento = null;
            ro.Provvigione = new RigaProvvigioneXRigaOrdine();
            if (isProvvigioneCalcolataSuRiga || isProvvigioneCalcolataSoloSePresentePromozione)
                ro.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, testata, ro, isProvvigioneCalcolataSoloSePresentePromozione);  // se c'era la promozione ed ora non c'è evidenzio lo scaglione a 0
            Ambiente.DocumentoDAL.UpdateRiga(ro);
        }

        #endregion PROMO: a_Scaglioni_Articoli_Associati

        #region PROMO: Prezzo_Netto_Multiplo_Di_X

        internal static decimal GetQuantitàMinimaCompatibileConPromoMPiùN(RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // A null promotion gives 0.
            if (rigaPromozione != null)
                return rigaPromozione.riga.QtaNecessaria;   // es. ogni "qtaMin" (10) pezzi di TIZIO mi sconti del 5% 
            else
                return 0;
        }

        /// <summary>
        /// Pricing is rebuilt from a clone of the standard pricing, so no earlier discounts carry
        /// over. Only the promotion's first three discounts are copied, and the fourth to sixth are
        /// zeroed.
        /// </summary>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozioneMpiùN(IAmbiente Ambiente, TestataOrdine to, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = rigaPromozione.riga.ScontoORicarica1;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = rigaPromozione.riga.ScontoORicarica2;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = rigaPromozione.riga.ScontoORicarica3;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = 0;
            rigaOrdine.Provvigione = new RigaProvvigioneXRigaOrdine();
            bool isProvvigioneCalcolataSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            if (isProvvigioneCalcolataSuRiga || isProvvigioneCalcolataSoloSePresentePromozione)
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, to, rigaOrdine, isProvvigioneCalcolataSoloSePresentePromozione); //la riga è passata in riferimento memory ma la provvigione della riga viene modificata solo dopo la riga sopra
            return rigaOrdine;
        }

        /// <summary>
        /// Needs a positive quantity and a non-zero QtaNecessaria no greater than qta. For example,
        /// with QtaNecessaria 10, a qta of 9 fails and a qta of 10 passes.
        /// </summary>
        public static bool ControlloQuantitàConRigaPromozioneMPiùN(RigaPromozioneXVisualizzazione rigaPromozione, decimal qta)
        {
            if (qta > 0)
            {
                if (rigaPromozione.riga.QtaNecessaria != 0)
                {
                    if (rigaPromozione.riga.QtaNecessaria <= qta)
                        return true;
                    else
                        return false;
                }
                return false;
            }
            else
                return false;

        }

        /// <summary>
        /// The free quantity is in proportion to the ordered quantity and is truncated to the
        /// decimals of the article's unit of measure. For example, 27 ordered with 2 free per 10
        /// gives 5.4, which becomes 5 with 0 decimals and stays 5.4 with 1 decimal. Any exception
        /// is caught and yields 0: a QtaNecessaria of 0 divides by zero, and a unit code found more
        /// than once makes SingleOrDefault throw.
        /// </summary>
        internal static decimal GetQuantitaOmaggioConRigaPromozioneMPiùN(IAmbiente Ambiente, RigaOrdine riga, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            decimal qtaOmaggioReturn;

            qtaOmaggioReturn = 0;

            try
            {
                qtaOmaggioReturn = riga.QuantitaImputata * rigaPromozione.riga.QtaOmaggio / rigaPromozione.riga.QtaNecessaria;

                decimal nrMoltiplicatore = 1;
                List<UnitaDiMisura> listaUdm = Ambiente.LogisticaDAL.GetUnitaDiMisura(null);

                // If the article's unit is not in the list, the multiplier stays 1 and the result
                // is truncated to a whole number.
                if (listaUdm.Where(x => x.Codice == riga.art.UM).Count() > 0)
                {
                    UnitaDiMisura udm = listaUdm.Where(x => x.Codice == riga.art.UM).SingleOrDefault();
                    nrMoltiplicatore = (decimal)Math.Pow(10, udm.NrDecimali);
                }

                // Scaling up, flooring and scaling back always rounds down, never up, at the
                // unit's precision.
                qtaOmaggioReturn = qtaOmaggioReturn * nrMoltiplicatore;
                qtaOmaggioReturn = Math.Floor(qtaOmaggioReturn);
                qtaOmaggioReturn = qtaOmaggioReturn / nrMoltiplicatore;
            }
            catch
            {
                qtaOmaggioReturn = 0;
            }

            return qtaOmaggioReturn;
        }

        /// <summary>
        /// Free-goods lines and text lines never qualify. Other lines qualify when their quantity
        /// reaches QtaNecessaria and QtaNecessaria is positive.
        /// </summary>
        internal static bool IsPromozioneConRigaQuantitaM_NApplicabile(IAmbiente Ambiente, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine RigaOrdineCorrente)
        {
            bool isPromozioneApplicabile = false;

            if (!RigaOrdineCorrente.IsRigaOmaggio && !RigaOrdineCorrente.IsRigaTesto)
            {
                isPromozioneApplicabile = RigaOrdineCorrente.QuantitaImputata >= rigaPromozione.riga.QtaNecessaria && rigaPromozione.riga.QtaNecessaria > 0;
            }

            return isPromozioneApplicabile;
        }
        #endregion
    }
}

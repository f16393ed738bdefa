/*
 * Applies, removes and evaluates several kinds of order-row promotions on a document: a net price
 * once a family's order value reaches a minimum, a net price above a minimum carton quantity, gift
 * cartons from an external quantity, and an assortment of distinct articles. The evaluation
 * methods build a working list of rows from the document, merge in clones of the row being edited
 * and of rows not yet in the cart, and compute totals without touching stored data. The Gestisci
 * and Elimina methods then write the promotion code, price or commission onto the row and persist
 * it through DocumentoDAL.UpdateRiga, or delete gift rows. For the family minimum-value promotion,
 * any existing promotion is stripped and saved before the best tier is searched again.
 */
using Login.BraneLio.Cerved.Entity;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Removes what a promotion added. Rows tagged with the promotion row's code are deleted
        /// outright when they are gift rows. Any other tagged row only has its promotion stripped
        /// through EliminaPromozioneSuRiga.
        /// </summary>
        internal static void EliminaPromozioneDiRigaQuantitaCartoniOmaggioEsterno(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // The gift row type depends on the causale of the final document key, so it is
            // resolved once before the loop.
            string tipoRigaOmaggio = GetTipoRigaOmaggio(ambiente, testataOrdine.PkDocDefinitivo.CausaleDocumento);
            // ToList fixes the set of matching rows before any delete or update is issued.
            foreach (RigaOrdine rigaOmaggio in GetRighe(ambiente, testataOrdine).Where(x => x.CodicePromozione == rigaPromozione.riga.Codice).ToList())
            {
                if (rigaOmaggio.TipoRiga == tipoRigaOmaggio)
                {
                    // Deletion is keyed by the definitive/provisional flag, the elaboration id and
                    // progressive, the final document key and the row id.
                    ambiente.DocumentoDAL.DeleteRighe(testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, rigaOmaggio.IdRiga);
                }
                else
                {
                    EliminaPromozioneSuRiga(ambiente, testataOrdine, rigaOmaggio);
                }
            }
         
        }

        /// <summary>
        /// Fills the carton counters for the external gift-carton promotion without saving
        /// anything. It builds a working row list, zeroes the four ref counters and lets
        /// GetDatiXCalcoloQuantitaOmaggio set them, then stores the gift quantity that call
        /// returns.
        /// </summary>
        public static void GetSituazioneCartoniXPromozioneXRigaQuantitaCartoniOmaggioEsterno(IAmbiente ambiente, RigaOrdine rigaOrdine, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, ref int NumeroCartoniInseriti, ref int NumeroCartoniNecessari, ref int NumeroCartoniRimanenti, List<RigaOrdine> listaRigheNonInseriteInCarrello, ref int NumeroCartoniOmaggio)
        {
            List<RigaOrdine> righe;
            // Without multi-promotion handling the whole document is evaluated, so the edited row
            // must be merged into it. With it, only a clone of the edited row is evaluated.
            if (!GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente))
            {
                righe = GetRighe(ambiente, testataOrdine);
                // A row with IdRiga 0 is not stored yet, so a clone is appended. A row already in
                // the list only receives the edited quantity, and its other fields stay as loaded.
                if (rigaOrdine.IdRiga == 0)
                {
                    RigaOrdine rigaOrdineTemp = rigaOrdine.Clone() as RigaOrdine;
                    righe.Add(rigaOrdineTemp);
                }
                else
                {
                    righe.FirstOrDefault(x => x.IdRiga == rigaOrdine.IdRiga).QuantitaImputata = rigaOrdine.QuantitaImputata;

                }

                // Rows not yet in the cart are cloned in so they count toward the cartons as if
                // already inserted.
                if (listaRigheNonInseriteInCarrello != null && listaRigheNonInseriteInCarrello.Any())
                {
                    foreach (var rigaNonInserita in listaRigheNonInseriteInCarrello)
                    {
                        RigaOrdine rigaOrdineTempNonInserita = rigaNonInserita.Clone() as RigaOrdine;
                        righe.Add(rigaOrdineTempNonInserita);
                    }
                }
            }
            else
            {
                // In multi-promotion mode the list holds just this clone, so other document rows
                // do not contribute to the counts.
                RigaOrdine rigaOrdineTemp = rigaOrdine.Clone() as RigaOrdine;
                List<RigaOrdine> listaRigheOrdine = new List<RigaOrdine>(); ;
                listaRigheOrdine.Add(rigaOrdineTemp);
                righe = listaRigheOrdine;
            }
            // These values are required by GetDatiXCalcoloQuantitaOmaggio but are not returned to
            // the caller.
            List<RigaOrdine> ListaRighePartecipantiAPromozione = null;
            int MultiploRichiesto = 0;
            bool IsPromoNecessitanziaDiVerificaXOmaggiNonApplicati = false;
            RigaPromozione rigaPromoOmaggioDaConsiderare = null;
            // The counters start at zero before the calculation fills them.
            NumeroCartoniInseriti = 0;
            NumeroCartoniNecessari = 0;
            NumeroCartoniRimanenti = 0;
            NumeroCartoniOmaggio = 0;
            decimal qtaOmaggio = GetDatiXCalcoloQuantitaOmaggio(ambiente, rigaOrdine, testataOrdine, rigaPromozione, righe, ref ListaRighePartecipantiAPromozione, ref MultiploRichiesto, ref IsPromoNecessitanziaDiVerificaXOmaggiNonApplicati, ref rigaPromoOmaggioDaConsiderare, ref NumeroCartoniInseriti, ref NumeroCartoniNecessari, ref NumeroCartoniRimanenti);
            // The cast truncates toward zero: a gift quantity of 2.7 becomes 2 cartons.
            NumeroCartoniOmaggio = (int)qtaOmaggio;
        
    }


        /// <summary>
        /// Checks the family minimum-value promotion for a row by delegating to
        /// GetDatiXRigaPrezzoNettoImportoMinimoOrdineFamiglia with fresh locals for the price list,
        /// value and commission. The promotion row is passed in already set, so the result is true
        /// exactly when the current row has a positive quantity. The ref lists are still rebuilt as
        /// side effects.
        /// </summary>
        public static bool IsPromozioneConRigaPrezzoNettoImportoMinimoOrdineFamigliaApplicabile(IAmbiente Ambiente, TestataOrdine to, RigaOrdine RigaOrdineCorrente, RigaPromozioneXVisualizzazione rigaPromozione, ref List<RigaOrdine> ListaRigheOrdineCompleta, ref List<RigaOrdine> ListaRighePartecipantiAPromozione, List<RigaOrdine> ListaRigheNonInseriteInCarrello)
        {
            // Left null so the callee falls back to the promotions base price list from the
            // parameters.
            Listino ListinoBase = null;
            decimal ValoreAttualeXPromozione = default(decimal);
            bool IsProvvigionePiena = false;
            decimal Provvigione = default(decimal);

            return GetDatiXRigaPrezzoNettoImportoMinimoOrdineFamiglia(Ambiente, to, RigaOrdineCorrente, ref ListaRigheOrdineCompleta, ListaRigheNonInseriteInCarrello, rigaPromozione.riga.Codice, ref ListinoBase, ref ValoreAttualeXPromozione, ref rigaPromozione, ref ListaRighePartecipantiAPromozione, ref IsProvvigionePiena, ref Provvigione);
        }

     

        /// <summary>
        /// Finds the best tier of a family minimum-value promotion for the row's article. Among the
        /// promotion rows for that article, it keeps only those with a net price at or above the
        /// row's displayed net price, and the lowest of them wins. Example: with tiers at 9.00,
        /// 10.50 and 12.00 and a row at 10.00, the 10.50 tier is chosen. With a row at 12.50 no
        /// tier qualifies and null is returned.
        /// </summary>
        public static RigaPromozioneXVisualizzazione GetRigaPromozioneScaglioneOttimaleXRigaPrezzoNettoImportoMinimoOrdineFamiglia(IAmbiente Ambiente, RigaOrdine rigaOrdine, string CodiceTestataPromozione)
        {
            RigaPromozioneXVisualizzazione rigaPromozione = null;
            TestataPromozione testataPromozione;

            // An empty code, an unknown header or a header of another promotion type all yield
            // null.
            if (string.IsNullOrEmpty(CodiceTestataPromozione)) { return null; }

            testataPromozione = Ambiente.ListinoDAL.GetTestataPromozione(CodiceTestataPromozione);
            if (testataPromozione == null || testataPromozione.TipoPromozione != TipoTestataPromozione.PrezzoNettoImportoMinimoOrdineFamiglia) { return null; }

            List<TestataPromozione> testatePromozione = new List<TestataPromozione>() { testataPromozione };
            // Rows are filtered again on the internal article code, so tiers returned for other
            // articles are discarded.
            RigaPromozione RigaOttimaleSuTestataRecuperata = GestioneListino.GetRighePromozione(Ambiente, testatePromozione, rigaOrdine.art).Where(x => x.CodiceInternoArticolo == rigaOrdine.art.CodiceInterno).ToList().Where(x => x.PrezzoNetto >= rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).OrderBy(x => x.PrezzoNetto).FirstOrDefault();

            if (RigaOttimaleSuTestataRecuperata != null)
            {
                rigaPromozione = new RigaPromozioneXVisualizzazione() { testata = testataPromozione, riga = RigaOttimaleSuTestataRecuperata };
            }

            return rigaPromozione;
        }

        /// <summary>
        /// Core evaluation for the family minimum-value promotion. It resolves the base price list,
        /// then picks or validates the promotion tier. It builds the complete row list with the
        /// current row and pending rows merged in, selects the participating rows and sums their
        /// value. Finally it derives the commission from the tier's minimum amount. Nothing is
        /// persisted: results come back through the ref parameters, and the return value tells
        /// whether the promotion applies to the current row.
        /// </summary>
        public static bool GetDatiXRigaPrezzoNettoImportoMinimoOrdineFamiglia(IAmbiente Ambiente, TestataOrdine to, RigaOrdine RigaOrdineCorrente, ref List<RigaOrdine> ListaRigheOrdineCompleta, List<RigaOrdine> ListaRigheNonInseriteInCarrello, string CodiceTestataPromozione, ref Listino ListinoBase, ref decimal ValoreAttualeXPromozione, ref RigaPromozioneXVisualizzazione rigaPromozioneApplicabile, ref List<RigaOrdine> ListaRighePartecipantiAPromozione, ref bool IsProvvigionePiena, ref decimal Provvigione)
        {
            // A caller-supplied price list is kept only if both its type and its code are filled.
            // Otherwise the promotions base list from the parameters is used.
            if (ListinoBase == null || !Utility.IsCodiceValorizzato(ListinoBase.Tipo) || !Utility.IsCodiceValorizzato(ListinoBase.Codice))
            {
                ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;
            }

            // Outputs are reset before the tier lookup. A false result from that lookup therefore
            // comes with zero value, an empty participant list and zero commission.
            ValoreAttualeXPromozione = default(decimal);
            ListaRighePartecipantiAPromozione = new List<RigaOrdine>();
            IsProvvigionePiena = false;
            Provvigione = default(decimal);

            bool IsPromozioneAggBlocchiApplicabileSuRiga = false;

            // A tier supplied by the caller is accepted, and the promotion applies only if the
            // current row has a positive quantity. Without a supplied tier, the optimal tier is
            // looked up, and if none is found the evaluation ends.
            if (rigaPromozioneApplicabile != null)
            {
                if (RigaOrdineCorrente.QuantitaImputata > 0)
                {
                    IsPromozioneAggBlocchiApplicabileSuRiga = true;
                }
            }
            else
            {
                rigaPromozioneApplicabile = GetRigaPromozioneScaglioneOttimaleXRigaPrezzoNettoImportoMinimoOrdineFamiglia(Ambiente, RigaOrdineCorrente, CodiceTestataPromozione);

                if (rigaPromozioneApplicabile == null) { return false; }

                IsPromozioneAggBlocchiApplicabileSuRiga = true;

            }

            #region 1) Gestione righe documento + righe non inserite nel carrello
            // Le RigheNonInseriteInCarrello devono esserci per esempio quando settiamo la promozione da settArticoli.
            // Non avendo quindi la riga nel documento, abbiamo la necessità di aggiungere l'articolo corrente come riga virtuale.

            if (ListaRigheOrdineCompleta == null || ListaRigheOrdineCompleta.Count == 0)
            {
                // Se le righe ordine non mi sono state passate le carico direttamente dal documento:
                ListaRigheOrdineCompleta = GetRighe(Ambiente, to);
            }

            // Se la testata corrente esiste nel documento devo sostituire la riga piuttosto che aggiungerla
            if (RigaOrdineCorrente != null)
            {
                // The current row is merged as a clone. A new row (IdRiga 0) is appended to the
                // caller's list itself, while a stored row replaces its saved version so its value
                // is not counted twice.
                RigaOrdine RigaOrdineTemp = RigaOrdineCorrente.Clone() as RigaOrdine;if (RigaOrdineCorrente.IdRiga == 0)
                {
                    ListaRigheOrdineCompleta.Add (RigaOrdineTemp);
                }
                else
                {
                    // Here a filtered copy is built, and it replaces the caller's list reference
                    // through the ref parameter.
                    ListaRigheOrdineCompleta = ListaRigheOrdineCompleta.Where(x => x.IdRiga != RigaOrdineCorrente.IdRiga).ToList();
                    ListaRigheOrdineCompleta.Add (RigaOrdineTemp);
                }
            }

            // Mancano le righe da inserire nel carrello quali X promo scaglioni da settArticoli:
            if (ListaRigheNonInseriteInCarrello != null && ListaRigheNonInseriteInCarrello.Count > 0)
            {
                // Se sono presenti righe alle non inserire le devo aggiungere altrimenti la promozione potrebbe non funzionare
                foreach(var rigaNonInserita in ListaRigheNonInseriteInCarrello)
                {
                    RigaOrdine rigaOrdineTempNonInserita = rigaNonInserita.Clone() as RigaOrdine;
                    ListaRigheOrdineCompleta.Add(rigaOrdineTempNonInserita);
                }
            }
            #endregion

            #region 2) Righe Partecipanti alla promozione e loro valore sulla base valutario di ingresso righe
            // Participants are filtered from the merged list, so the current row and pending rows
            // can count toward the minimum.
            ListaRighePartecipantiAPromozione = GetRighePromozionabiliXRigaPrezzoNettoImportoMinimoOrdineFamiglia(Ambiente, to, rigaPromozioneApplicabile, ListaRigheOrdineCompleta, ListinoBase);

            foreach (var rigaOrdineXPromo in ListaRighePartecipantiAPromozione)
            {
                decimal ValoreRiga = default(decimal);
                // Example: rows of 10 × 2.50 and 4 × 5.00 give 25.00 + 20.00 = 45.00. The running
                // total is rounded to the payment currency's decimals after each addition.
                ValoreRiga = rigaOrdineXPromo.QuantitaImputata * rigaOrdineXPromo.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
                ValoreAttualeXPromozione += ValoreRiga;
                ValoreAttualeXPromozione = Math.Round(ValoreAttualeXPromozione, to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
            }

            // Impostazione delle eventuali provvigioni di riga se necessario:
            IsProvvigionePiena = rigaPromozioneApplicabile.riga.AmmontareImportoMinimo > 0 && ValoreAttualeXPromozione >= rigaPromozioneApplicabile.riga.AmmontareImportoMinimo;
            // Full commission needs a positive minimum that the total reaches. With a minimum of
            // 40.00, a total of 45.00 gives ProvvigioneAgente; with a minimum of 0, the result is
            // always ProvvigioneAgenteLimitata.
            Provvigione = IsProvvigionePiena ? rigaPromozioneApplicabile.riga.ProvvigioneAgente : rigaPromozioneApplicabile.riga.ProvvigioneAgenteLimitata;
            #endregion

            // The result reflects only tier availability and the current quantity. Reaching the
            // minimum amount affects the commission, not this flag.
            return IsPromozioneAggBlocchiApplicabileSuRiga;
        }

        /// <summary>
        /// Every criterion filled on the promotion row must match the article: brand, sales
        /// discount category, article type and article group membership. Empty criteria are
        /// ignored, so a promotion row with none filled accepts any article. The group check is
        /// reached only after the other three pass, and it reads the article's groups from the data
        /// layer.
        /// </summary>
        internal static bool IsArticoloAppartenenteAFamigliaPromozione(IAmbiente Ambiente, RigaPromozione rigaPromozione, Articolo art)
        {
            if (Utility.IsCodiceValorizzato(rigaPromozione.CodiceMarca) && rigaPromozione.CodiceMarca != art.CodiceMarca)
            {
                return false;
            }
            if (Utility.IsCodiceValorizzato(rigaPromozione.CodiceCategoriaScontoVendita) && rigaPromozione.CodiceCategoriaScontoVendita != art.CodiceCategoriaScontoVendita)
            {
                return false;
            }
            if (Utility.IsCodiceValorizzato(rigaPromozione.CodiceTipoArticolo) && rigaPromozione.CodiceTipoArticolo != art.CodiceTipoArticolo)
            {
                return false;
            }
            if (Utility.IsCodiceValorizzato(rigaPromozione.CodiceGruppoArticolo) && !Ambiente.ArticoloDAL.GetListaGruppiXArticolo(art.CodiceInterno).Any(x => x.Codice == rigaPromozione.CodiceGruppoArticolo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps rows with a positive value (quantity times displayed net price) that are neither
        /// gift nor text rows and whose article belongs to the promotion family. A row with zero
        /// quantity or zero price never participates.
        /// </summary>
        internal static List<RigaOrdine> GetRighePromozionabiliXRigaPrezzoNettoImportoMinimoOrdineFamiglia(IAmbiente Ambiente, TestataOrdine to, RigaPromozioneXVisualizzazione rigaPromozioneXVisualizzazione, List<RigaOrdine> lro, Listino ListinoBase)
        {
            List<RigaOrdine> RighePromozionabili = new List<RigaOrdine>();

            foreach (RigaOrdine ro in lro)
            {
                bool RigaPromozionabile = false;

                if (ro.QuantitaImputata * ro.PrezzaturaImputata.PrezzoNettoXVisualizzazione > 0 
                    && !ro.IsRigaOmaggio
                    && !ro.IsRigaTesto)
                {
                    RigaPromozionabile = IsArticoloAppartenenteAFamigliaPromozione(Ambiente, rigaPromozioneXVisualizzazione.riga, ro.art);
                }

                if (RigaPromozionabile)
                {
                    RighePromozionabili.Add(ro);
                }
            }

            return RighePromozionabili;
        }

        /// <summary>
        /// Strips the promotion from a row and persists it. The promotion code and references are
        /// cleared and the commission is reset. If row commission or promotion-only commission is
        /// enabled in the parameters, the commission is recalculated from the commission tiers.
        /// </summary>
        internal static void EliminaPromozioneDiRigaPrezzoNettoImportoMinimoOrdineFamiglia(IAmbiente Ambiente, TestataOrdine testata, RigaOrdine rigaOrdine)
        {
            bool IsAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            bool IsCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            rigaOrdine.CodicePromozione = string.Empty;
            rigaOrdine.IdRigaPromozione = null;
            rigaOrdine.IdRigaDiRiferimento = null;
            // A blank commission object remains when neither parameter is enabled.
            rigaOrdine.Provvigione = new RigaProvvigioneXRigaOrdine();

            if (IsAbilitatoCalcoloProvvigioneSuRiga || IsCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente, testata, rigaOrdine, IsCalcolataSoloSePresentePromozione);
            }

            Ambiente.DocumentoDAL.UpdateRiga(rigaOrdine);
        }

        /// <summary>
        /// Re-applies the family minimum-value promotion to a row. The row is first stripped and
        /// saved without a promotion. Then the optimal tier of the given promotion header is
        /// searched again; if one is found and the row has a positive quantity, the tier's code,
        /// row id and commission are written and saved. The return value tells whether the
        /// promotion was applied, and when it is false the row stays saved without one.
        /// </summary>
        public static bool GestisciPromozioneRigaPrezzoNettoImportoMinimoOrdineFamiglia(IAmbiente Ambiente, RigaOrdine RigaOrdineCorrente, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione, ref decimal ValoreAttualeXPromozione, ref bool IsProvvigionePiena, ref decimal Provvigione, ref List<RigaOrdine> ListaRigheOrdineCompleta)
        {
            List<RigaOrdine> ListaRighePartecipantiAPromozione = null;
            bool IsAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            bool IsCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            // Prima di qualunque operazione, eliminiamo eventuali promozioni presenti sulla riga
            if (ListaRigheOrdineCompleta == null || ListaRigheOrdineCompleta.Count <= 0)
            {
                // Rows are loaded only when the caller passes none, so repeated calls can share
                // one list.
                ListaRigheOrdineCompleta = GetRighe(Ambiente, testata);
            }

            EliminaPromozioneDiRigaPrezzoNettoImportoMinimoOrdineFamiglia(Ambiente, testata, RigaOrdineCorrente);

            Listino ListinoBase = null;
            ValoreAttualeXPromozione = default(decimal);
            IsProvvigionePiena = false;
            Provvigione = default(decimal);
            // Passing a null tier makes GetDati look up the best tier of the header in
            // rigaPromozione instead of reusing the caller's tier row.
            RigaPromozioneXVisualizzazione rigaPromozioneApplicabile = null;

            Boolean IsPromozioneApplicabileSuRiga = GetDatiXRigaPrezzoNettoImportoMinimoOrdineFamiglia(Ambiente, testata, RigaOrdineCorrente, ref ListaRigheOrdineCompleta, null, rigaPromozione.testata.Codice, ref ListinoBase, ref ValoreAttualeXPromozione, ref rigaPromozioneApplicabile, ref ListaRighePartecipantiAPromozione, ref IsProvvigionePiena, ref Provvigione);

            if (IsPromozioneApplicabileSuRiga)
            {
                RigaOrdineCorrente.CodicePromozione = rigaPromozioneApplicabile.riga.Codice;
                RigaOrdineCorrente.IdRigaPromozione = rigaPromozioneApplicabile.riga.IdRiga;
                RigaOrdineCorrente.IdRigaDiRiferimento = null;
                RigaOrdineCorrente.Provvigione = new RigaProvvigioneXRigaOrdine();

                // Gestione provvigione su riga se necessario
                if (IsAbilitatoCalcoloProvvigioneSuRiga || IsCalcolataSoloSePresentePromozione)
                {
                    // The commission comes straight from the full or limited percentage computed
                    // by GetDati, not from the commission tiers used when the promotion is
                    // removed. The ids are zeroed and no maximum discount is set.
                    RigaProvvigioneXRigaOrdine ProvvigioneTemp = new RigaProvvigioneXRigaOrdine();
                    ProvvigioneTemp.IdTestata = 0;
                    ProvvigioneTemp.IdRiga = 0;
                    ProvvigioneTemp.PercentualeProvvigioneAgente = Provvigione;
                    ProvvigioneTemp.PercentualeScontoMaxScaglione = 0;
                    RigaOrdineCorrente.Provvigione = ProvvigioneTemp;
                }

                // The row is saved only when the promotion applies; otherwise the stripped state
                // saved earlier stands.
                Ambiente.DocumentoDAL.UpdateRiga(RigaOrdineCorrente);
            }

            return IsPromozioneApplicabileSuRiga;
        }

        /// <summary>
        /// Prices a row with a family minimum-value tier in memory. The imputed price restarts from
        /// a clone of the standard price, takes the tier's net price with all discounts zeroed, and
        /// is forced as net. The promotion code and row id are also set. The same instance is
        /// returned and nothing is saved.
        /// </summary>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozioneRigaPrezzoNettoImportoMinimoOrdineFamiglia(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            // Salvo prezzatura standard
            rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
            // Imposto codice promozione su riga
            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
            // Imposto prezzatura con promozione
            rigaOrdine.PrezzaturaImputata.PrezzoInValuta = rigaPromozione.riga.PrezzoNetto;
            rigaOrdine.PrezzaturaImputata.Prezzo = rigaOrdine.PrezzaturaImputata.PrezzoInValuta;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
            rigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = true;
            return rigaOrdine;
        }

        /// <summary>
        /// Re-evaluates every stored row that carries a promotion code and a nonzero promotion row
        /// id. Those whose promotion is of the family minimum-value type are re-applied and saved
        /// through GestisciPromozioneRigaPrezzoNettoImportoMinimoOrdineFamiglia.
        /// </summary>
        public static void AggiornaProvvigioneXPromozioneRigaPrezzoNettoImportoMinimoOrdineFamiglia(IAmbiente Ambiente, TestataOrdine testata)
        {
            var righe = GetRighe( Ambiente, testata);
            var listinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;
            foreach (RigaOrdine rigaOrdine in righe)
            {
                if (Utility.IsCodiceValorizzato(rigaOrdine.CodicePromozione))
                {
                    if (rigaOrdine.IdRigaPromozione.HasValue)
                    {
                        if (rigaOrdine.IdRigaPromozione.Value != 0)
                        {
                            RigaPromozioneXVisualizzazione rigaPromozione = GetRigaPromozioneDaRigaOrdine(Ambiente, testata, rigaOrdine);

                            if (rigaPromozione != null && rigaPromozione.riga != null && rigaPromozione.riga.TipoPromozione == TipoTestataPromozione.PrezzoNettoImportoMinimoOrdineFamiglia)
                            {
                                decimal ValoreAttualeXPromozione = default(decimal);
                                Boolean IsProvvigionePiena = false;
                                decimal Provvigione = default(decimal);
                                // The shared row list is passed by reference, so each
                                // re-application works on the list as left by the previous one.
                                GestioneDocumento.GestisciPromozioneRigaPrezzoNettoImportoMinimoOrdineFamiglia(Ambiente, rigaOrdine, testata, rigaPromozione, ref ValoreAttualeXPromozione, ref IsProvvigionePiena, ref Provvigione, ref righe);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A row qualifies when the promotion's minimum compatible quantity is positive and the
        /// given quantity is positive and at least that minimum. Example: with a minimum of 12, a
        /// quantity of 12 qualifies and 11 does not. A minimum of 0 never qualifies.
        /// </summary>
        public static bool IsPromozioneConRigaPrezzoNettoQuantitaMinimaCartoniApplicabile(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione, decimal quantitaImputata)
        {
            decimal QuantitaXPromo = GetQuantitàMinimaCompatibileConPromoQtaCartoni(ambiente, rigaPromozione, rigaOrdine);
            return QuantitaXPromo > 0 && quantitaImputata > 0 && quantitaImputata >= QuantitaXPromo;
        }

     
        /// <summary>
        /// Applies or removes the minimum-carton net-price promotion on a row, then resets the
        /// commission. If row commission or promotion-only commission is enabled, the commission is
        /// recalculated from the commission tiers, and the row is saved.
        /// </summary>
        public static void GestisciPromozioneRigaPrezzoNettoQuantitaMinimaCartoni(IAmbiente ambiente, RigaOrdine rigaOrdine, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            rigaOrdine = GetPrezzaturaRigaOrdineConPromozionePrezzoNettoQuantitaMinimaCartoni(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
            rigaOrdine.Provvigione = new RigaProvvigioneXRigaOrdine();

            bool IsCalcolataSoloSePresentePromozione = ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || IsCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, IsCalcolataSoloSePresentePromozione);
            }
            ambiente.DocumentoDAL.UpdateRiga(rigaOrdine);
        }


        /// <summary>
        /// Decides the row price for the minimum-carton promotion using the row's own imputed
        /// quantity. If the row qualifies and the header has a reference price list with a code,
        /// the price comes from that list at that quantity; otherwise it is the promotion row's net
        /// price. Either way discounts are zeroed and the net price is forced. If the row does not
        /// qualify, the standard price is restored from a clone and the promotion references are
        /// cleared. The same instance is returned without saving.
        /// </summary>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozionePrezzoNettoQuantitaMinimaCartoni(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            if (IsPromozioneConRigaPrezzoNettoQuantitaMinimaCartoniApplicabile(ambiente, testataOrdine, rigaOrdine, rigaPromozione, rigaOrdine.QuantitaImputata))
            {
                if (rigaPromozione.testata.ListinoDiRiferimento != null && !string.IsNullOrEmpty(rigaPromozione.testata.ListinoDiRiferimento.Codice))
                {
                    rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzaturaDaListino(ambiente, testataOrdine, rigaPromozione.testata.ListinoDiRiferimento, rigaOrdine.art, rigaOrdine.QuantitaImputata);
                    rigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                    rigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = true;
                }
                else
                {
                    rigaOrdine.PrezzaturaImputata.PrezzoInValuta = rigaPromozione.riga.PrezzoNetto;
                    rigaOrdine.PrezzaturaImputata.Prezzo = rigaOrdine.PrezzaturaImputata.PrezzoInValuta;
                    rigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                    rigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = true;
                }
                rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
                rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
            }
            else
            {
                rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                rigaOrdine.CodicePromozione = string.Empty;
                rigaOrdine.IdRigaPromozione = null;
            }
            return rigaOrdine;
        }

        #region Gestione righa quantità minima Art diversi

        /// <summary>
        /// True when the promotion requires a positive number of distinct articles and the counted
        /// ones reach it. Example: with 3 required, 3 or more counted qualifies and 2 does not. A
        /// header requiring 0 never qualifies, and the out values are filled for the caller in
        /// every case.
        /// </summary>
        public static bool IsPromozioneConRigaQuantitaAssortimentoScontoApplicabile(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine rigaOrdine, List<RigaOrdine> righeCoinvolteNonInserite, out int nrArticoliNecessari, out int nrArticoliInseriti, out decimal valoreTotale)
        {

            GetSituazioneRigaQuantitaAssortimentoSconto(ambiente, testataOrdine, rigaPromozione, rigaOrdine, righeCoinvolteNonInserite, out nrArticoliNecessari,
                out nrArticoliInseriti,
              out valoreTotale);
            // Se non ho raggiunto i requisiti non effettuo operazioni e continuo il ciclo:

            return nrArticoliNecessari > 0 && !(nrArticoliInseriti < nrArticoliNecessari);
        }


        /// <summary>
        /// For the assortment promotion, counts how many promotable rows hold at least one full
        /// carton and sums their value. It merges document rows with clones of pending rows and, if
        /// its article is not yet present, a clone of the current row. Each promotable row whose
        /// quantity covers a carton then adds one to the count and its quantity times displayed net
        /// price to the total.
        /// </summary>
        internal static void GetSituazioneRigaQuantitaAssortimentoSconto(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine rigaOrdine, List<RigaOrdine> righeCoinvolteNonInserite, out int nrArticoliNecessari, out int nrArticoliInseriti, out decimal valoreTotale)
        {
            // The required number of distinct articles comes from the promotion header.
            nrArticoliNecessari = rigaPromozione.testata.NrMinArticoliDiversi;
            nrArticoliInseriti = 0;
            valoreTotale = 0;

            #region recupero le righe del documento e le aggiunto eventuale riga corrente  se non è già contenuta o se  le righe non inserite
            List<RigaOrdine> righe = GetRighe(ambiente, testataOrdine);
            if (righeCoinvolteNonInserite != null && righeCoinvolteNonInserite.Any())
            {
                foreach (var rigaNonInserita in righeCoinvolteNonInserite)
                {
                    RigaOrdine rigaOrdineTempNonInserita = rigaNonInserita.Clone() as RigaOrdine;
                    righe.Add(rigaOrdineTempNonInserita);
                }
            }

            // The current row is added only when no row has the same article, so for an article
            // already present the existing row's quantity is what counts.
            if (rigaOrdine != null && !righe.Any(i => i.art.CodiceInterno == rigaOrdine.art.CodiceInterno))
            {
                RigaOrdine rigaOrdineTemp = rigaOrdine.Clone() as RigaOrdine;
                righe.Add(rigaOrdineTemp);
            }

            int tipoImballoCartone = ambiente.ParametriDAL.IdImballoDefinitoXScatola; // altrimenti sarebbe sempre multiplo (bottiglia)
            #endregion

            var righePromoXScaglione = GetRighePromozionabiliXRigaQuantitaAssortimentoSconto(ambiente, testataOrdine,
                                rigaPromozione, righe);
            // e' necessario recuperare le righe promozionabili sulla base delle condizioni di promozione.
            // 1 - articolo rientra in una delle sezioni definite dalla testata  (marca, categoria sconto, ecc)
            // 2 - la quantità è maggiore minima per la riga della promo
            if (righePromoXScaglione.Any())
            {
                foreach (var item in righePromoXScaglione)
                {
                    // Example: with 6 per carton, a quantity of 5 gives floor 0 and is not
                    // counted, while 13 gives floor 2 and counts once. A carton size of zero skips
                    // the row.
                    decimal qtaImballoCartone = GestioneArticolo.GetQtaXImballoCartone(ambiente, item.art, tipoImballoCartone);
                    if (qtaImballoCartone > 0 && Math.Floor(item.QuantitaImputata / qtaImballoCartone) > 0)
                    {
                        nrArticoliInseriti = nrArticoliInseriti + 1;
                        valoreTotale = valoreTotale + (item.QuantitaImputata * item.PrezzaturaImputata.PrezzoNettoXVisualizzazione);

                    }
                }
            }
        }
        #endregion


    }
}

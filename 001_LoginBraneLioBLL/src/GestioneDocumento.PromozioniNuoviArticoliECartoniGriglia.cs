/*
 * Implements two order promotions on the document's lines. The first is a header promotion: once
 * the lines for articles accepted by a per-customer lookup over a configured number of days reach
 * a minimum value, those lines are tagged with the promotion and a free gift line is added.
 * GetDatiXTestataValoreNuoviArticoliCompratiOmaggio gathers the candidate lines, their value and
 * the promotion row, and the check, apply and amounts entry points all go through it. Applying
 * always starts by undoing any earlier application, deleting the gift line and clearing the tags,
 * then reloads the lines, so it can be rerun when an order is edited. The second region filters
 * lines for a carton promotion tied to a discount grid and rewrites a line's pricing for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;

/// <summary>
/// Classe di gestione dei documenti
/// </summary>
namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        #region Promozioni di testata su nuovi articoli comprati

        /// <summary>
        /// Answers only whether the promotion applies; every other output of
        /// GetDatiXTestataValoreNuoviArticoliCompratiOmaggio (price list, value, participating
        /// lines, promotion row, day count) lands in locals and is dropped.
        /// </summary>
        internal static Boolean IsTestataValoreNuoviArticoliCompratiOmaggioApplicabile(Interface.IAmbiente Ambiente, TestataOrdine to, Entity.TestataPromozione tp, List<RigaOrdine> lro, ref Entity.RigaPromozione rigaPromozione)
        {
            Listino ListinoBase = null;

            decimal ValoreAttualeXPromozione = 0;

            List<RigaOrdine> ListaRighePartecipantiAPromozione = null;

            RigaPromozione RigaPromozioneXValoreNuoviArticoliCompratiOmaggio = null;

            int NrGG = 0;

            return GetDatiXTestataValoreNuoviArticoliCompratiOmaggio(Ambiente, to, ref lro, tp, ref ListinoBase, ref ValoreAttualeXPromozione, ref ListaRighePartecipantiAPromozione, ref RigaPromozioneXValoreNuoviArticoliCompratiOmaggio, ref NrGG);
        }


        internal static List<RigaOrdine> GetRighePromozionabiliXTestataValoreNuoviArticoliCompratiOmaggio(Interface.IAmbiente Ambiente, TestataOrdine to, Entity.TestataPromozione tp, List<RigaOrdine> lro, ref Listino ListinoBase, ref int NrGG)
        {
            List<RigaOrdine> ListaRigheCandidate = new List<RigaOrdine>();

            foreach (RigaOrdine r in lro)
            {
                //Inizio con il verificare se la riga partecipa gia a questa promo.............
                if (r.CodicePromozione == tp.Codice)
                {
                    // Lines already tagged with this promotion code are kept even when they are
                    // gift or text lines, so a check made before removal still sees the lines of
                    // an earlier application.
                    ListaRigheCandidate.Add(r);
                }
                else
                {

                    //Verifico che o non sia omaggio perche è una promo
                    if (r.IsRigaOmaggio == false        //Riga non omaggio
                            && r.IsRigaTesto == false)  //Riga non di testo
                    {
                        // Untagged lines and lines of other promotions qualify only if they are
                        // neither gift nor text lines, so a line tagged with another promotion can
                        // still end up here.
                        ListaRigheCandidate.Add(r);
                    }
                }
            }

            //Lista di codici prodotto da verificare...............
            List<String> ListaArticoliDaVerificare = ListaRigheCandidate.Select(x => x.art.CodiceInterno).Distinct().ToList();

            //Recupero il numero di GG dai parametri...
            NrGG = Ambiente.ParametriDAL.NrGGMAXXPerConsiderareArticoliNuoviInPromozione;

            //Recupero la lista delle righe candidabili per la promozione in base alla data del documento............
            List<String> ListaArticoliRealmentePababili = Ambiente.DocumentoDAL.GetArticoliNonInDDTDaNrGiorni(to.ClienteDoc.CodiceInterno, ListaArticoliDaVerificare, NrGG);

            // The DAL lookup receives the customer code, the distinct article codes and NrGG, and
            // only lines whose article code is in the returned list survive; e.g. candidates with
            // articles A, B, B and a returned list [B] keep both B lines and drop A.
            if ((ListaArticoliRealmentePababili != null) && (ListaArticoliRealmentePababili.Count > 0))
            {
                ListaRigheCandidate = ListaRigheCandidate.Where(x => ListaArticoliRealmentePababili.Any(y => y == x.art.CodiceInterno)).ToList();
            }
            else
            {
                // A null or empty lookup result leaves no candidate, so
                // GetDatiXTestataValoreNuoviArticoliCompratiOmaggio then reports the promotion as
                // not applicable.
                ListaRigheCandidate = new List<RigaOrdine>();
            }

            // Every candidate line, including a tagged gift line, has its r.art.CodiceInterno read
            // above, so each needs its article set.
            return ListaRigheCandidate;
        }

        /// <summary>
        /// Rebuilds the promotion from scratch: removal first, then the lines are reloaded with
        /// GetRighe so the deleted gift line and the cleared codes are not seen again, then
        /// tagging, then one new gift line.
        /// </summary>
        internal static void ApplicaPromozioneTestataValoreNuoviArticoliCompratiOmaggio(Interface.IAmbiente Ambiente, TestataOrdine to, Entity.TestataPromozione tp, List<RigaOrdine> lro)
        {
            /* Applico la provvigione per riga? */
            Boolean IsAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            Boolean IsProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            //Dato che questa operazione non va eseguita solo in sede di creazione ma anche dinante la modifica........
            //devo eliminare la promoz...

            EliminaPromozioneTestataValoreNuoviArticoliCompratiOmaggio(Ambiente, to, tp);

            List<RigaOrdine> ListaRigheOrdineCompleta = GetRighe(Ambiente, to, false);

            Listino ListinoBase = null;

            decimal ValoreAttualeXPromozione = 0;

            List<RigaOrdine> ListaRighePartecipantiAPromozione = null;

            RigaPromozione RigaPromozioneXValoreNuoviArticoliCompratiOmaggio = null;

            int NrGG = 0;

            // Nothing is tagged or inserted when the data step returns false, so after a failed
            // check the order stays as the removal step left it.
            if (GetDatiXTestataValoreNuoviArticoliCompratiOmaggio(Ambiente, to,
                                                                    ref ListaRigheOrdineCompleta,
                                                                    tp,
                                                                    ref ListinoBase,
                                                                    ref ValoreAttualeXPromozione,
                                                                    ref ListaRighePartecipantiAPromozione,
                                                                    ref RigaPromozioneXValoreNuoviArticoliCompratiOmaggio,
                                                                    ref NrGG))
            {
                //Procendo con associare una promozione a tutti gli articoli, associati ad un codice di promozione del listino scontiormaggi..

                foreach (RigaOrdine ro in ListaRighePartecipantiAPromozione)
                {
                    // Only lines without any promotion code are tagged; a line carrying another
                    // promotion's code was still counted toward the value but keeps its own code
                    // here.
                    if (string.IsNullOrEmpty(ro.CodicePromozione))
                    {
                        ro.CodicePromozione = tp.Codice;
                        ro.IdRigaPromozione = RigaPromozioneXValoreNuoviArticoliCompratiOmaggio.IdRiga;

                        // The commission is reset to an empty object first, so it stays empty when
                        // neither commission parameter is on; otherwise
                        // GetScaglioneProvvigioneRiga recomputes it with the new promotion code
                        // already on the line.
                        ro.Provvigione = new RigaProvvigioneXRigaOrdine();

                        if (IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
                        {
                            //Calcolo la provvigione per la riga, SE abilitato..............
                            ro.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, to, ro, IsProvvigioneCalcolataSoloSePresentePromozione);
                        }

                        // Each tagged line is persisted on its own through UpdateRiga.
                        Ambiente.DocumentoDAL.UpdateRiga(ro);
                    }
                }

                RigaOrdine rigaPromozione = new RigaOrdine();
                rigaPromozione = GetRigaOmaggioDaPromozioneTestataValoreNuoviArticoliCompratiOmaggio(Ambiente, to, tp);
                int IndexInCarrello = 0;
                // A null gift line means the promotion has no gift row with an article code; the
                // tags set above are then kept with no gift line.
                if (rigaPromozione != null)
                {
                    // IndexInCarrello is passed by reference, but its value is not read
                    // afterwards.
                    Ambiente.DocumentoDAL.InsertRiga(rigaPromozione, ref IndexInCarrello);
                }
            }
        }

        /// <summary>
        /// Undoes the apply step: gift-type lines of this promotion are deleted, and every other
        /// line tagged with it loses the code, the promotion row link and its commission, which is
        /// recomputed only if a commission parameter is on.
        /// </summary>
        public static void EliminaPromozioneTestataValoreNuoviArticoliCompratiOmaggio(Interface.IAmbiente Ambiente, TestataOrdine to, Entity.TestataPromozione tp)
        {
            /* Applico la provvigione per riga? */
            Boolean IsAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            Boolean IsProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            List<RigaOrdine> ListaRigheOrdineCompleta = GetRighe(Ambiente, to, false);
            List<RigaOrdine> ListaRigheOrdineDaResettare = ListaRigheOrdineCompleta.Where(x => x.CodicePromozione == tp.Codice).ToList();

            string TipoRigaOmaggio = string.Empty;
            try
            {
                // The gift line type depends on the definitive document's causale; any exception
                // thrown while resolving it, such as when to.PkDocDefinitivo is null, falls back
                // to the default gift type from parameters.
                TipoRigaOmaggio = GetTipoRigaOmaggio(Ambiente, to.PkDocDefinitivo.CausaleDocumento);
            }
            catch (Exception)
            {
                TipoRigaOmaggio = Ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
            }

            if (ListaRigheOrdineDaResettare != null && ListaRigheOrdineDaResettare.Count > 0)
            {
                foreach (RigaOrdine ro in ListaRigheOrdineDaResettare)
                {
                    // Lines are told apart by TipoRiga, not by IsRigaOmaggio; the gift line built
                    // by GetRigaOmaggioDaPromozioneTestataValoreNuoviArticoliCompratiOmaggio gets
                    // this same type, so it is deleted, while tagged lines of any other type are
                    // only reset.
                    if (ro.TipoRiga == TipoRigaOmaggio)
                    {
                        // Deletion is addressed by the document keys (provisional or definitive
                        // flag, elaboration id and progressive, definitive key) plus the line id.
                        Ambiente.DocumentoDAL.DeleteRighe(to.IsDefinitivoOProvvisorio, to.IDElaborazione, to.ProgressivoElaborazione, to.PkDocDefinitivo, ro.IdRiga);
                    }
                    else
                    {
                        ro.CodicePromozione = string.Empty;
                        ro.IdRigaPromozione = null;

                        ro.Provvigione = new RigaProvvigioneXRigaOrdine();

                        if (IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
                        {
                            //Calcolo la provvigione per la riga, SE abilitato..............
                            ro.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, to, ro, IsProvvigioneCalcolataSoloSePresentePromozione);
                        }

                        // Each reset line is persisted at once, before the next one is handled.
                        Ambiente.DocumentoDAL.UpdateRiga(ro);
                    }
                }
            }
        }

        /// <summary>
        /// Shared core of the check, apply and amounts methods: it loads the base price list, finds
        /// the promotion row, collects the participating lines, sums their value and compares it
        /// with the header minimum, returning every result through the ref parameters.
        /// </summary>
        public static Boolean GetDatiXTestataValoreNuoviArticoliCompratiOmaggio(Interface.IAmbiente Ambiente, TestataOrdine to, ref List<RigaOrdine> ListaRigheOrdineCompleta, Entity.TestataPromozione tp,
                                                                                ref Listino ListinoBase,
                                                                                ref decimal ValoreAttualeXPromozione,
                                                                                ref List<RigaOrdine> ListaRighePartecipantiAPromozione,
                                                                                ref RigaPromozione RigaPromozioneXValoreNuoviArticoliCompratiOmaggio,
                                                                                ref int NrGG)
        {
            Boolean Valito = false;
            // The value is zeroed first, so callers see 0 when the method leaves early.
            ValoreAttualeXPromozione = 0;

            ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;

            //Recupero la riga relativa all'importo miniimo...
            TestataPromozione[] ltpPromozioni_ = new TestataPromozione[] { tp };
            List<TestataPromozione> lst_TestataPromozione_ = new List<TestataPromozione>(ltpPromozioni_.ToList());

            // The promotion row is looked up with an article filter whose four codes are all "0",
            // and the first row returned stands for the whole header.
            Articolo ArticoloFilter = new Articolo() { CodiceInterno = "0", CodiceTipoArticolo = "0", CodiceMarca = "0", CodiceCategoriaScontoVendita = "0" };

            RigaPromozioneXValoreNuoviArticoliCompratiOmaggio = GestioneListino.GetRighePromozione(Ambiente, lst_TestataPromozione_, ArticoloFilter, false).FirstOrDefault();

            if (RigaPromozioneXValoreNuoviArticoliCompratiOmaggio == null)
            {
                // Without a promotion row the method stops before the participating-lines output
                // is set, so it keeps the caller's value, which is null in every caller shown.
                return false;
            }

            // This call also fills NrGG from parameters.
            ListaRighePartecipantiAPromozione = GetRighePromozionabiliXTestataValoreNuoviArticoliCompratiOmaggio(Ambiente, to, tp, ListaRigheOrdineCompleta, ref ListinoBase, ref NrGG);

            //Sommo il valore delle righe che partecipano alla promo...
            decimal tmp = 0;
            foreach (RigaOrdine ro in ListaRighePartecipantiAPromozione)
            {
                // Gift lines already tagged with this promotion are in the list but add nothing to
                // the value.
                if (ro.IsRigaOmaggio == false)
                {
                    // Each line adds quantity × imputed net price; e.g. lines of 3 × 12.50 and 2 ×
                    // 20.00 give 37.50 + 40.00 = 77.50.
                    tmp = ro.QuantitaImputata * ro.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
                    ValoreAttualeXPromozione += tmp;
                }
            }

            //Controllo se riesco a recuperare il valore necessario a raggiungere il minimo previsto...
            ValoreAttualeXPromozione = Math.Round(ValoreAttualeXPromozione, to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);

            // The sum is rounded to the payment currency's decimals with Math.Round's default
            // to-even rule, so with 2 decimals 10.125 becomes 10.12; then 77.50 against a minimum
            // of 100 fails and against 75 passes.
            if (ValoreAttualeXPromozione < tp.AmmontareImportoMinimo)
            {
                Valito = false;
            }
            else
            {
                //Verifico che vi siano dei prodotti candidati alla promozione...
                if (ListaRighePartecipantiAPromozione != null && ListaRighePartecipantiAPromozione.Count() > 0)
                {
                    // Reaching the minimum is not enough: with a minimum of 0 and no participating
                    // line, the value 0 passes the test but the result stays false.
                    Valito = true;
                }
            }

            return Valito;
        }

        /// <summary>
        /// Fills only the value: rp is set to null and the promotion row found by the data step
        /// goes into a local, so rp is still null on return.
        /// </summary>
        public static void GetImportiXTestataValoreNuoviArticoliCompratiOmaggio(Interface.IAmbiente Ambiente, TestataOrdine to, Entity.TestataPromozione tp, List<RigaOrdine> lro,
                                                                                ref decimal ValoreAttualeXPromozione,
                                                                                ref Entity.RigaPromozione rp)
        {
            Listino ListinoBase = null;

            ValoreAttualeXPromozione = 0;

            List<RigaOrdine> ListaRighePartecipantiAPromozione = null;

            RigaPromozione RigaPromozioneXValoreNuoviArticoliCompratiOmaggio = null;

            int NrGG = 0;

            rp = null;

            // The boolean result is dropped, so the value is returned even when the promotion does
            // not apply, and is 0 when the promotion has no row.
            GetDatiXTestataValoreNuoviArticoliCompratiOmaggio(Ambiente, to, ref lro, tp, ref ListinoBase, ref ValoreAttualeXPromozione, ref ListaRighePartecipantiAPromozione, ref RigaPromozioneXValoreNuoviArticoliCompratiOmaggio, ref NrGG);
        }

        /// <summary>
        /// Builds the gift line without saving it; returns null when the promotion has no row of
        /// type ArticoloOmaggio with an article code, and the caller then inserts nothing.
        /// </summary>
        public static RigaOrdine GetRigaOmaggioDaPromozioneTestataValoreNuoviArticoliCompratiOmaggio(Interface.IAmbiente Ambiente, TestataOrdine to, Entity.TestataPromozione tp)
        {
            string TipoRigaOmaggio = string.Empty;
            try
            {
                // Uses the same gift-type resolution and fallback as the removal method, so
                // removal can find this line by TipoRiga.
                TipoRigaOmaggio = GetTipoRigaOmaggio(Ambiente, to.PkDocDefinitivo.CausaleDocumento);
            }
            catch (Exception)
            {
                TipoRigaOmaggio = Ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
            }

            RigaOrdine ro = new RigaOrdine();

            //Reupero da DB il dettaglio tutto di RigaPromozione...
            RigaPromozione rp = Ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(tp.Codice).Where(x => x.TipoRiga == TipoRigaPromozione.ArticoloOmaggio && Utility.IsCodiceValorizzato(x.CodiceInternoArticolo)).FirstOrDefault();
            // When several rows qualify, only the first one returned by the DAL supplies the gift
            // article and quantity.
            if (rp == null)
            {
                return null;
            }
            if (rp != null)
            {
                ro.art = Ambiente.ArticoloDAL.GetArticoloFromCodiceInterno(rp.CodiceInternoArticolo);
            }

            // The line is rebuilt from the article, so the earlier new RigaOrdine only carries the
            // article across; rp is never null here.
            ro = PopolaRigaDaArticolo(Ambiente, ro.art, rp.QtaOmaggio, to);

            // The rebuilt line is attached to the order's elaboration id and progressive, and its
            // quantity is set again from the row's gift quantity.
            ro.IDElaborazione = to.IDElaborazione;
            ro.ProgressivoElaborazione = to.ProgressivoElaborazione;

            ro.QuantitaImputata = rp.QtaOmaggio;
            // IdRiga is 0 when the line reaches InsertRiga in the apply step.
            ro.IdRiga = 0;

            ro.CodicePromozione = tp.Codice;
            // IdRigaPromozione links the gift line to the promotion's gift row, not to the header
            // row used for tagging.
            ro.IdRigaPromozione = rp.IdRiga;

            ro.TipoRiga = TipoRigaOmaggio;

            // The gift line is priced at zero with all discounts cleared, and IsRigaOmaggio set to
            // true keeps it out of the value sums and candidate filters here.
            ro.PrezzaturaImputata.PrezzoInValuta = 0;
            ro.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();

            ro.IsRigaOmaggio = true;

            ro.Provvigione = new RigaProvvigioneXRigaOrdine();

            return ro;
        }
        #endregion

        #region Promozioni di riga su cartoni omaggio

        /// <summary>
        /// Works on clones of the lines, so the returned candidates are separate objects and edits
        /// to them do not reach lro.
        /// </summary>
        internal static List<RigaOrdine> GetRighePromozionabiliXRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(Interface.IAmbiente Ambiente, TestataOrdine to, RigaPromozioneXVisualizzazione rp, List<RigaOrdine> lro, Listino ListinoBase)
        {
            //Effettuo una copia delle righe dell'ordine per evitare eventulai errori nelle modifiche..
            List<RigaOrdine> ListaRigheCandidate = new List<RigaOrdine>();

            foreach (RigaOrdine riga in lro)
            {
                // A clone qualifies only if it is not a gift line, has no promotion code or this
                // row's Codice, and was priced from the base price list (none qualifies when that
                // list is not valorised). Its discount 1 must equal the standard one, discounts 3
                // to 6 must be zero, and IsRigaPromozionePotenzialmenteApplicabileARigaOrdine must
                // accept it.
                RigaOrdine r = (RigaOrdine)riga.Clone();

                //Verifico che o non sia omaggio perche è una promo
                if (r.IsRigaOmaggio == false)
                {
                    //Verifico che non partecipi a nessuna promo o che partecipi gia a questa.............
                    if ((Utility.IsCodiceValorizzato(r.CodicePromozione) == false) || (r.CodicePromozione == rp.riga.Codice))
                    {

                        //Verifico che il prezzo imputato sia quell del listino base se valorizzato
                        if ((Listino.isValorizzato(ListinoBase) && r.PrezzaturaImputata.ListinoUtilizzato == ListinoBase)
                            //Verifico che gli sconti esposti siano quelli previsto dalla promozione e che non ve ne siano altri
                            && (r.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == r.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1
                                && r.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0 && r.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0
                                && r.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0 && r.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0)
                            //Verifico che la riga dell'ordine sia candidabile per questa riga della promozione
                            && IsRigaPromozionePotenzialmenteApplicabileARigaOrdine(Ambiente, r, rp))
                        {
                            //Vale solo se SR<=MAXX

                            decimal differenzaColloA_sr = Math.Abs(r.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2);
                            // Discount 2 is compared by absolute value with the row's maximum:
                            // with a maximum of 10, a discount 2 of -8 passes and -12 fails, and a
                            // maximum of 0 lets through only lines whose discount 2 is 0.
                            if ((Math.Abs(rp.riga.ScontoMAXXInnescoPromozione) >= differenzaColloA_sr) || ((rp.riga.ScontoMinXInnescoPromozione == 0 && rp.riga.ScontoMAXXInnescoPromozione == 0) && differenzaColloA_sr == 0))
                            {
                                ListaRigheCandidate.Add(r);
                            }
                        }
                    }
                }
            }

            // The list may be empty; no order line is changed here.
            return ListaRigheCandidate;
        }

        /// <summary>
        /// Checks applicability through
        /// GetDatiXRigheOmaggioXRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti,
        /// passing the current line, the lines not yet in the cart and the promotion row's id.
        /// Returns true when any returned result has IsApplicabile set, and drops the list, price
        /// list and index outputs.
        /// </summary>
        public static Boolean IsPromozioneConRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile(Interface.IAmbiente Ambiente, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione,
                                                                                                                        RigaOrdine RigaOrdineCorrente, List<RigaOrdine> ListaRigheNonInseriteInCarrello)
        {
            //Recupero le lista delle righe con promozione associabile del documento................
            List<RigaOrdine> ListaRigheCandidate = null;
            Listino ListinoBase = null;

            //Parametro, mi restituisce il numero di riga nella promo corrispondente, che posso incrementare per passare alla riga di omaggio..........
            int IndexRigaPromozione = 0;

            return GetDatiXRigheOmaggioXRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaSconti(Ambiente, testata, rigaPromozione.testata,
                    ref ListinoBase, ref IndexRigaPromozione, ref ListaRigheCandidate, ListaRigheNonInseriteInCarrello,
                    rigaPromozione.riga.IdRiga, RigaOrdineCorrente).Where(x => x.IsApplicabile == true).Count() > 0;
        }

        /// <summary>
        /// Mutates and returns the same line: the promotion code ends up as the header code, and
        /// the imputed pricing becomes a copy of the standard pricing, with
        /// discount 2 taken from the promotion row.
        /// </summary>
        public static RigaOrdine GetPrezzaturaRigaQuantitaCartoniOmaggioInerenteConQtaMinimeXGrigliaScontiApplicabile(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;

            rigaOrdine.CodicePromozione = rigaPromozione.testata.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;

            //Aggiorno la prezzatura imputata a questa riga (che effettivamente ritiene lo sconto kit)
            rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
            // Only discount 2 changes, so discount 1 stays equal to the standard one, as the
            // candidate filter above requires.
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = rigaPromozione.riga.ScontoORicarica2;

            return rigaOrdine;
        }
        #endregion

    }
}

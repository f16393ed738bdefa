/*
 * Handles carton-based promotions on order rows: checking whether a "free cartons" promotion
 * applies, working out the free quantity, creating and removing the free child row linked to its
 * parent row through IdRigaDiRiferimento, and repricing rows for carton-discount promotions.
 * Quantities are counted in whole cartons, using the article's pieces per carton from
 * GestioneArticolo.GetQtaXImballoCartone with the box packaging id from the parameters, and are
 * then converted back to pieces. GestisciPromozioneRigaQuantitaCartoniOmaggioInerente first
 * removes any existing free child, folding its quantity back into the parent, and only then
 * computes and inserts a new one, so repeated calls do not stack free rows. Pricing takes the base
 * promotion price list when its code is non-empty and otherwise the standard document pricing.
 * Commission is rebuilt whenever the parameter flags allow it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Cerved;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {


        /// <summary>
        /// Returns the minimum piece quantity that triggers the promotion: the required cartons
        /// (QtaNecessaria) times the pieces per carton. For example, 3 cartons of 12 pieces gives
        /// 36. It returns 0 when there is no promotion row or the article has no positive carton
        /// size, so any quantity then meets the threshold.
        /// </summary>
        internal static decimal GetQuantitàMinimaCompatibileConPromoQtaCartoni(IAmbiente Ambiente,
            RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine ro)
        {
            decimal PezziPerCartone = 0;

            if (rigaPromozione != null)
            {
                int? IdImballoDefinitoXScatola = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;
                decimal QtaXImballoCartone = GestioneArticolo.GetQtaXImballoCartone(Ambiente, ro.art, IdImballoDefinitoXScatola);
                if (QtaXImballoCartone > 0)
                {
                    PezziPerCartone = rigaPromozione.riga.QtaNecessaria * QtaXImballoCartone;
                }
            }
            return PezziPerCartone;
        }

        /// <summary>
        /// Same calculation as the minimum, but uses QtaMAXXInnescoPromozione as the carton count.
        /// For example, 5 cartons of 12 pieces gives 60. It returns 0 when there is no promotion
        /// row or no carton size.
        /// </summary>
        internal static decimal GetQuantitàMassimaCompatibileConPromoQtaCartoni(IAmbiente Ambiente,
            RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine ro)
        {
            decimal PezziPerCartone = 0;

            if (rigaPromozione != null)
            {
                int? IdImballoDefinitoXScatola = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;
                decimal QtaXImballoCartone = GestioneArticolo.GetQtaXImballoCartone(Ambiente, ro.art, IdImballoDefinitoXScatola);
                if (QtaXImballoCartone > 0)
                {
                    PezziPerCartone = rigaPromozione.riga.QtaMAXXInnescoPromozione * QtaXImballoCartone;
                }
            }
            return PezziPerCartone;
        }

        /// <summary>
        /// Brings a row back to its non-promotional state and saves it through UpdateRiga. A null
        /// row is ignored.
        /// </summary>
        internal static void EliminaPromozioneSuRiga(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine)
        {

            if (rigaOrdine != null)
            {
                // The imputed price is rebuilt from the standard pricing, which drops any
                // promotional price and discounts.
                rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                rigaOrdine.CodicePromozione = string.Empty;
                rigaOrdine.IdRigaPromozione = null;
                rigaOrdine.IdRigaDiRiferimento = null;
                rigaOrdine.Provvigione = new RigaProvvigioneXRigaOrdine();

                // Here only IsAbilitatoCalcoloProvvigioneSuRiga enables the recalculation, while
                // the other methods in this file also accept
                // IsProvvigioneCalcolataSoloSePresentePromozione. When neither applies, the row
                // keeps the empty commission set just above.
                if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga)
                {
                    rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                }

                ambiente.DocumentoDAL.UpdateRiga(rigaOrdine);
            }
        }

        /// <summary>
        /// Elimina dalle righe documento la promozione inserita
        /// </summary>
        /// <param name="Ambiente">ambiente di lavoro/sessione</param>
        /// <param name="testata">documento interessato</param>
        /// <param name="rigaPromozione">promozione di riferimento</param>
        internal static void EliminaPromozioneDiRigaQuantitaOCartoniOmaggio(IAmbiente Ambiente, TestataOrdine testata, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione, List<RigaOrdine> lro)
        {
            // The free child is found through the parent row's id and promotion code, so a missing
            // row cannot be handled.
            if (rigaOrdine == null)
            {
                throw new Exception("Per questo tipo di promozione deve essere passata anche la riga");
            }


            // The free row type depends on the document's causal code, taken from the definitive
            // document key.
            string tipoRigaOmaggio = GetTipoRigaOmaggio(Ambiente, testata.PkDocDefinitivo.CausaleDocumento);
            // Searches the passed list lro, not the stored rows, for the free row that points to
            // this parent with the same promotion code and promotion row id. Only the first match
            // is taken.
            RigaOrdine omaggio = (from x in lro where x.IdRigaDiRiferimento == rigaOrdine.IdRiga && x.CodicePromozione == rigaOrdine.CodicePromozione && x.IdRigaPromozione == rigaOrdine.IdRigaPromozione && x.TipoRiga == tipoRigaOmaggio select x).ToList().FirstOrDefault();
            if (omaggio != null)
            {
                // Deletes the child by its IdRiga within the definitive or provisional document
                // chosen by the header flag.
                Ambiente.DocumentoDAL.DeleteRighe(testata.IsDefinitivoOProvvisorio, testata.IDElaborazione, testata.ProgressivoElaborazione, testata.PkDocDefinitivo, omaggio.IdRiga);
            }
            // The parent is reset only after the child lookup, because the lookup depends on the
            // parent's promotion code and promotion row id, which this call clears.
            EliminaPromozioneSuRiga(Ambiente, testata, rigaOrdine);
        }
        #region 12

        /// <summary>
        /// Decides whether the free-cartons promotion applies. Free rows and text rows never
        /// qualify. A new row (IdRiga 0) is checked on the entered quantity alone. An existing row
        /// also adds the quantity already stored under its id, unless the free goods are
        /// additional. For example, with a minimum of 36, stored 24 and entered 12 give 36, so the
        /// promotion applies.
        /// </summary>
        internal static bool IsPromozioneRigaQtaCartoniOmaggioInerenteApplicabile(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione, decimal quantitaInserita)
        {
            bool r = false;
            if (!rigaOrdine.IsRigaOmaggio && !rigaOrdine.IsRigaTesto)
            {
                decimal pezziPerCartone = GetQuantitàMinimaCompatibileConPromoQtaCartoni(ambiente, rigaPromozione, rigaOrdine);
                if (rigaOrdine.IdRiga == 0)
                {
                    r = quantitaInserita >= pezziPerCartone;
                }
                else
                {
                    decimal quantitaAttuale;
                    // When the free goods are added on top of the order, the stored quantity is
                    // ignored and only the entered quantity counts toward the threshold.
                    if (rigaPromozione.riga.IsQuantitaOmaggioAggiuntiva)
                    {
                        quantitaAttuale = 0;
                    }
                    else
                    {
                        // Reads the stored rows filtered on this row's id and sums their imputed
                        // quantities.
                        quantitaAttuale = ambiente.DocumentoDAL.GetRighe(false, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, null, -1, false, null, true, rigaOrdine.IdRiga).Sum(i => i.QuantitaImputata);
                    }
                    r = (quantitaInserita + quantitaAttuale) >= pezziPerCartone;
                }
            }
            return r;
        }

        /// <summary>
        /// Rebuilds the free child row of a parent row. It resolves the free row type, removes the
        /// old child, computes the free pieces, and then inserts the child and reprices and saves
        /// the parent.
        /// </summary>
        internal static void GestisciPromozioneRigaQuantitaCartoniOmaggioInerente(IAmbiente ambiente, RigaOrdine rigaOrdine, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromo)
        {
            string tipoRigaOmaggio;
            try
            {
                // If reading the causal code throws, the default free row type from the parameters
                // is used instead. An empty result after that stops the operation.
                tipoRigaOmaggio = GetTipoRigaOmaggio(ambiente, testataOrdine.PkDocDefinitivo.CausaleDocumento);
            }
            catch (Exception)
            {
                tipoRigaOmaggio = ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
                //non riesco a reperire il codice della causale documento
            }
            if (string.IsNullOrEmpty(tipoRigaOmaggio))
            {
                throw new Exception("Errore reperimento Tipo Riga Omaggio");
            }

            //eliminazione di un'eventuale riga figlia omaggio associata
            EliminaPromozioneRigaQuantitaCartoniOmaggioInerente(ambiente, testataOrdine, rigaOrdine, rigaPromo);

            //inserimento di una riga figlia omaggio associata
            decimal NroOmaggio = GetQuantitaOmaggioConPromoQtaCartoniOmaggioInerente(ambiente, testataOrdine, rigaOrdine, rigaPromo);
            // When the free goods are taken out of the ordered quantity, they must be strictly
            // fewer than that quantity. The old child's quantity has already been folded back into
            // QuantitaImputata by the removal above, so this compares against the full amount. For
            // example, 24 ordered with 24 free is rejected.
            if ((!rigaPromo.riga.IsQuantitaOmaggioAggiuntiva) && (NroOmaggio >= rigaOrdine.QuantitaImputata))
            {
                throw new InvalidOperationException("La quantità omaggio è superiore alla quantità totale");
            }
            // With zero free pieces no child is inserted, and the parent stays as the removal step
            // left it.
            if (NroOmaggio > 0)
            {
                // The child copies the parent, then gets the free row type, the free quantity, a
                // zero price, cleared discounts, the promotion references, a link to the parent id
                // and an empty commission.
                var rigafiglia = rigaOrdine.Clone() as RigaOrdine;
                rigafiglia.TipoRiga = tipoRigaOmaggio;
                rigafiglia.QuantitaImputata = NroOmaggio;
                rigafiglia.CodicePromozione = rigaPromo.riga.Codice;
                rigafiglia.IdRigaPromozione = rigaPromo.riga.IdRiga;
                rigafiglia.PrezzaturaImputata.PrezzoInValuta = 0;
                rigafiglia.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                rigafiglia.IsRigaOmaggio = true;
                rigafiglia.IdRigaDiRiferimento = rigaOrdine.IdRiga;
                rigafiglia.Provvigione = new RigaProvvigioneXRigaOrdine();

                int idRiga = 0;
                // InsertRiga returns the new row id by reference, and that id is stored on the
                // child.
                ambiente.DocumentoDAL.InsertRiga(rigafiglia, ref idRiga);
                rigafiglia.IdRiga = idRiga;

                if (!rigaPromo.riga.IsQuantitaOmaggioAggiuntiva)
                {
                    // Non-additional free goods are moved out of the parent. For example, 48
                    // ordered with 12 free leaves the parent at 36 and the child at 12, still 48
                    // in total.
                    rigaOrdine.QuantitaImputata -= NroOmaggio;
                }
                rigaOrdine.CodicePromozione = rigaPromo.riga.Codice;
                rigaOrdine.IdRigaPromozione = rigaPromo.riga.IdRiga;
                // The parent carries the promotion itself but no parent link.
                rigaOrdine.IdRigaDiRiferimento = null;

                // The parent is repriced on its reduced quantity: from the base promotion price
                // list when that list has a code, otherwise from the standard pricing with the
                // customer, payment, contract and header discounts.
                Listino listinoTer = ambiente.ParametriDAL.ListinoBaseXPromozioni;
                if (!string.IsNullOrEmpty(listinoTer.Codice))
                {
                    rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzaturaDaListino(ambiente, testataOrdine, listinoTer, rigaOrdine.art, rigaOrdine.QuantitaImputata);
                }
                else
                {
                    rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art,
                        testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, testataOrdine.PagamentoDoc, DateTime.Now,
                        rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, testataOrdine.ContrattoApplicato,
                        null, testataOrdine.GrigliaScontiTestata);
                }

                rigaOrdine.Provvigione = new RigaProvvigioneXRigaOrdine();

                bool IsProvvigioneCalcolataSoloSePresentePromozione = ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
                // Commission is recalculated when either parameter flag is set, and the
                // promotion-only flag is passed along.
                if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
                {
                    rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);
                }

                // The parent is saved only after the child exists, so the parent's new quantity
                // and price match the inserted free row.
                ambiente.DocumentoDAL.UpdateRiga(rigaOrdine);
            }
        }

        /// <summary>
        /// Computes the free quantity in pieces. Complete cartons are floor(quantity / carton
        /// size). If QtaNecessaria is positive and reached, a fixed promotion gives QtaOmaggio
        /// cartons, and otherwise QtaOmaggio cartons for each full group of required cartons. For
        /// example, 100 pieces at 12 per carton makes 8 cartons, and with 3 required and 1 free
        /// that is floor(8/3)=2 cartons, or 24 pieces. The result is 0 when the promotion does not
        /// apply or the carton size is not positive.
        /// </summary>
        internal static decimal GetQuantitaOmaggioConPromoQtaCartoniOmaggioInerente(IAmbiente Ambiente, TestataOrdine to, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            decimal qtaOmaggio = 0;

            // The row's current imputed quantity is passed as the entered quantity. For an
            // existing non-additional row, the stored quantity is added on top of it in the
            // applicability check.
            if (IsPromozioneRigaQtaCartoniOmaggioInerenteApplicabile(Ambiente, to, rigaOrdine, rigaPromozione, rigaOrdine.QuantitaImputata))
            {
                decimal QtaXImballoCartone = GestioneArticolo.GetQtaXImballoCartone(Ambiente, rigaOrdine.art,
                    Ambiente.ParametriDAL.IdImballoDefinitoXScatola);
                if (QtaXImballoCartone > 0)
                {
                    decimal ncompleti = Math.Floor(rigaOrdine.QuantitaImputata / QtaXImballoCartone);
                    decimal cartoniOmaggio;
                    if ((rigaPromozione.riga.QtaNecessaria > 0) && (ncompleti >= rigaPromozione.riga.QtaNecessaria))
                    {

                        if (rigaPromozione.riga.IsQuantitaOmaggioFissa)
                        {
                            cartoniOmaggio = rigaPromozione.riga.QtaOmaggio;
                        }
                        else
                        {
                            cartoniOmaggio = rigaPromozione.riga.QtaOmaggio * Math.Floor(ncompleti / rigaPromozione.riga.QtaNecessaria);
                        }
                    }
                    else
                    {
                        cartoniOmaggio = 0;
                    }
                    qtaOmaggio = cartoniOmaggio * QtaXImballoCartone;
                }
                else
                {
                    qtaOmaggio = 0;
                }
            }
            else
            {
                qtaOmaggio = 0;
            }
            return qtaOmaggio;
        }

        /// <summary>
        /// Returns the free child of a row: the stored rows read for this row's id that carry the
        /// same promotion code and are marked as free. It returns null when there are none.
        /// </summary>
        public static RigaOrdine GetFigliaOmaggioDaPromozione(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine)
        {
            RigaOrdine result;
            List<RigaOrdine> Righe = GetRighe(ambiente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione,
                       testataOrdine.PkDocDefinitivo, 0, false, null, true, rigaOrdine.IdRiga, true);
            if ((Righe != null) && Righe.Any())
            {
                Righe = (from i in Righe
                         where i.CodicePromozione == rigaOrdine.CodicePromozione && i.IsRigaOmaggio
                         select i).ToList();
                // SingleOrDefault throws if more than one free row matches, so at most one child
                // per parent and promotion is expected.
                result = Righe.Count > 0 ? Righe.SingleOrDefault() : null;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Removes every free child of the row that carries the same promotion code. For
        /// non-additional promotions, each child's quantity is added back to the parent before
        /// deletion. For example, parent 36 and child 12 give the parent back 48. The parent's
        /// promotion is also cleared, its commission rebuilt and the parent saved. For additional
        /// promotions the children are only deleted.
        /// </summary>
        public static void EliminaPromozioneRigaQuantitaCartoniOmaggioInerente(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            bool IsAbilitatoCalcoloProvvigioneSuRiga = ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            bool IsProvvigioneCalcolataSoloSePresentePromozione = ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            // ToList fixes the matching rows before the loop, so clearing the parent's promotion
            // code inside the loop does not change which children are deleted.
            var righe = (from i in GestioneDocumento.GetRighe(ambiente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione,
               testataOrdine.PkDocDefinitivo, 0, false, null, true, rigaOrdine.IdRiga, true)
                         where i.CodicePromozione == rigaOrdine.CodicePromozione && i.IsRigaOmaggio
                         select i).ToList();
            foreach (var r in righe)
            {
                if (!rigaPromozione.riga.IsQuantitaOmaggioAggiuntiva)
                {
                    rigaOrdine.QuantitaImputata += r.QuantitaImputata;
                    rigaOrdine.CodicePromozione = string.Empty;
                    rigaOrdine.IdRigaPromozione = null;
                    rigaOrdine.IdRigaDiRiferimento = null;
                    rigaOrdine.Provvigione = new RigaProvvigioneXRigaOrdine();
                    if (IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
                    {
                        rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);
                    }
                    ambiente.DocumentoDAL.UpdateRiga(rigaOrdine);
                }
                // Each child is deleted whether or not its quantity was returned to the parent.
                ambiente.DocumentoDAL.DeleteRighe(testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, r.IdRiga);
            }
        }

        /// <summary>
        /// Fills the display figures for the free-cartons promotion: complete cartons entered,
        /// cartons required, cartons still missing, free cartons and the net base price. For
        /// example, 30 pieces at 12 per carton is 2 entered, and with 3 required, 1 is remaining.
        /// With no positive carton size, the entered count is 0.
        /// </summary>
        public static void GetSituazioneCartoniXPromozioneXRigaQuantitaCartoniOmaggioInterno(IAmbiente ambiente, RigaOrdine rigaOrdine, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione,
           ref int NumeroCartoniInseriti, ref int NumeroCartoniNecessari, ref int NumeroCartoniRimanenti, ref decimal PrezzoNettoListinoBase, ref int NumeroCartoniOmaggio)
        {

            decimal QtaXImballoCartone = GestioneArticolo.GetQtaXImballoCartone(ambiente, rigaOrdine.art, ambiente.ParametriDAL.IdImballoDefinitoXScatola);
            decimal ncompleti = default(decimal);
            if (QtaXImballoCartone > 0)
            {
                ncompleti = Math.Floor(rigaOrdine.QuantitaImputata / QtaXImballoCartone);
            }

            NumeroCartoniInseriti = (int)ncompleti;
            // The decimal carton counts are truncated to int for display.
            NumeroCartoniNecessari = (int)rigaPromozione.riga.QtaNecessaria;
            NumeroCartoniRimanenti = Math.Max(NumeroCartoniNecessari - NumeroCartoniInseriti, 0);
            if ((NumeroCartoniInseriti > 0) && (NumeroCartoniInseriti >= NumeroCartoniNecessari))
            {
                if (rigaPromozione.riga.IsQuantitaOmaggioFissa)
                {
                    NumeroCartoniOmaggio = (int)rigaPromozione.riga.QtaOmaggio;
                }
                else
                {
                    // NumeroCartoniInseriti is divided as a decimal, then floored. For example, 7
                    // entered, 3 required and 2 free give 2 × floor(7/3) = 4.
                    NumeroCartoniOmaggio = rigaPromozione.riga.QtaNecessaria > 0 ? (int)(rigaPromozione.riga.QtaOmaggio * Math.Floor(NumeroCartoniInseriti / rigaPromozione.riga.QtaNecessaria)) : 0;
                }
            }
            else
            {
                // Below the threshold, the configured free cartons are still reported, showing
                // what the promotion would give.
                // GetQuantitaOmaggioConPromoQtaCartoniOmaggioInerente returns 0 in that case.
                NumeroCartoniOmaggio = (int)rigaPromozione.riga.QtaOmaggio;
            }
            Listino listinoTer = ambiente.ParametriDAL.ListinoBaseXPromozioni;
            Prezzatura prezzaturaListinoBase;
            if (!string.IsNullOrEmpty(listinoTer.Codice))
            {
                prezzaturaListinoBase = GestioneListino.GetPrezzaturaDaListino(ambiente, testataOrdine, listinoTer, rigaOrdine.art, rigaOrdine.QuantitaImputata);
            }
            else
            {
                prezzaturaListinoBase = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art,
                testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, testataOrdine.PagamentoDoc, DateTime.Now,
                rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, testataOrdine.ContrattoApplicato,
                null, testataOrdine.GrigliaScontiTestata);
            }
            // When no pricing is found, the displayed price is 0.
            PrezzoNettoListinoBase = prezzaturaListinoBase != null ? prezzaturaListinoBase.PrezzoNettoXVisualizzazione : 0;
        }

        /// <summary>
        /// Prices the row from the base promotion list or the standard pricing, stamps the
        /// promotion references and rebuilds the commission when allowed. It changes and returns
        /// the same row object and does not save it.
        /// </summary>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozioneRigaQuantitaCartoniOmaggioInterno(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            Listino listinoTer = ambiente.ParametriDAL.ListinoBaseXPromozioni;
            if (!string.IsNullOrEmpty(listinoTer.Codice))
            {
                rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzaturaDaListino(ambiente, testataOrdine, listinoTer, rigaOrdine.art, rigaOrdine.QuantitaImputata);
            }
            else
            {
                rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art,
                testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, testataOrdine.PagamentoDoc, DateTime.Now,
                rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, testataOrdine.ContrattoApplicato,
                null, testataOrdine.GrigliaScontiTestata);
            }
            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
            rigaOrdine.Provvigione = new RigaProvvigioneXRigaOrdine();
            bool IsProvvigioneCalcolataSoloSePresentePromozione = ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);
            }
            return rigaOrdine;
        }

        /// <summary>
        /// Builds the free rows for a header-level promotion from the data returned by
        /// GetDatiXRigheOmaggioXTestataQuantitaCartoniOmaggioInerente. Only entries with a positive
        /// free quantity are kept. Each kept original row has its QuantitaImputata overwritten with
        /// the free quantity. A null result gives an empty list.
        /// </summary>
        public static List<RigaOrdine> GetListaRigheOmaggioXTestataQuantitaCartoniOmaggioInerente(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp)
        {
            List<RigaOrdine> result = new List<RigaOrdine>();
            Listino listinoBase = null;

            int idImballoXscatola = 0, nrCartoniOmaggio = 0;
            RigaPromozione rp = null;

            // The helper also fills the price list, packaging id, free carton count and promotion
            // row by reference, but only the returned list is used here.
            var lroxomaggi = GetDatiXRigheOmaggioXTestataQuantitaCartoniOmaggioInerente(Ambiente, to, tp, ref listinoBase,
                ref idImballoXscatola,
                ref nrCartoniOmaggio,
                ref rp);

            if (lroxomaggi != null)
            {
                foreach (RigaOrdineXCalcoloOmaggio ro in lroxomaggi)
                {
                    if (ro.QuantitaOmaggio > 0)
                    {
                        ro.RigaOriginale.QuantitaImputata = ro.QuantitaOmaggio;
                        result.Add(ro.RigaOriginale);
                    }
                }
            }

            return result;
        }



        #region 13

        /// <summary>
        /// Prices a row for the carton-discount promotion, choosing the price list in this order.
        /// With the base-list parameter set, the base promotion list is used on a clone of the
        /// payment info with the promotional and personalised lists cleared. Otherwise, the
        /// promotion header's reference list is used when it has a code. Failing both, the
        /// document's own payment info is used. Only the first two pass the promotion row to
        /// GetPrezzatura, and none passes the contract.
        /// </summary>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozioneRigaQuantitaCartoneSconto(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            if (ambiente.ParametriDAL.IsUtilizzaListinoListinoBasePerPromoOListinoDocumento)
            {
                InfoPagamento infopagamento = testataOrdine.PagamentoDoc.Clone() as InfoPagamento;
                infopagamento.ListinoBase = ambiente.ParametriDAL.ListinoBaseXPromozioni;
                infopagamento.ListinoPromozionale = null;
                infopagamento.ListinoPersonalizzato = null;
                rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art,
                 testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, infopagamento, DateTime.Now,
                 rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, null, rigaPromozione, testataOrdine.GrigliaScontiTestata);
            }
            else if (rigaPromozione.testata.ListinoDiRiferimento != null && !string.IsNullOrEmpty(rigaPromozione.testata.ListinoDiRiferimento.Codice))
            {
                InfoPagamento infopagamento = testataOrdine.PagamentoDoc.Clone() as InfoPagamento;
                infopagamento.ListinoBase = rigaPromozione.testata.ListinoDiRiferimento;
                infopagamento.ListinoPromozionale = null;
                infopagamento.ListinoPersonalizzato = null;
                rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art,
                 testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, infopagamento, DateTime.Now,
                 rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, null, rigaPromozione, testataOrdine.GrigliaScontiTestata);
            }
            else
            {
                rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art,
                 testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, testataOrdine.PagamentoDoc, DateTime.Now,
                 rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, null, null, testataOrdine.GrigliaScontiTestata);
            }

            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
            // For these two company codes, each non-zero promotion discount overwrites slots 1 to
            // 3, and a zero keeps the list value. For example, promotion discounts of 10 and 0 set
            // slot 1 to 10 and leave slot 2 as priced. Other companies have non-zero discounts
            // appended with AccodaSconto.
            if (ambiente.CodiceSocietario == "ULL" || ambiente.CodiceSocietario == "LAMU")
            {
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = rigaPromozione.riga.ScontoORicarica1 != 0 ? rigaPromozione.riga.ScontoORicarica1 : rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1;
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = rigaPromozione.riga.ScontoORicarica2 != 0 ? rigaPromozione.riga.ScontoORicarica2 : rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2;
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = rigaPromozione.riga.ScontoORicarica3 != 0 ? rigaPromozione.riga.ScontoORicarica3 : rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3;
            }
            else
            {
                if (rigaPromozione.riga.ScontoORicarica1 != 0)
                {
                    rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica1);
                }

                if (rigaPromozione.riga.ScontoORicarica2 != 0)
                {
                    rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica2);
                }

                if (rigaPromozione.riga.ScontoORicarica3 != 0)
                {
                    rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica3);
                }
            }

            // Slots 4 to 6 are cleared after the promotion discounts are applied, whichever branch
            // ran.
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = 0;
            bool IsProvvigioneCalcolataSoloSePresentePromozione = ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);
            }

            return rigaOrdine;
        }

        /// <summary>
        /// Applies the carton-discount promotion. With multi-promotion enabled, only this row is
        /// processed. Otherwise all document rows are, plus this row when it is new (IdRiga 0), so
        /// no rows are left with a half-applied promotion. The existing promotion is removed from
        /// the list first. Then, if GetDatiXRigaQuantitaCartoneSconto returns true, each row it
        /// places in lroMOD is repriced and saved.
        /// </summary>
        internal static void GestisciPromozioneRigaQuantitaCartoneSconto(IAmbiente ambiente, RigaOrdine rigaOrdine, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            List<RigaOrdine> lro;
            if (GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente)) //nella multi promozione posso lasciare delle parti di promozione in sospeso
            {
                lro = new List<RigaOrdine>();
                lro.Add(rigaOrdine);
            }
            else //altrimenti devo elaborare il carrello completo perchè se calcolo il prezzo solo per quella riga, mi rimangono delle righe in promo sospese
            {
                lro = GetRighe(ambiente, testataOrdine, false);
                if (rigaOrdine.IdRiga == 0)
                {
                    lro.Add(rigaOrdine);
                }
            }

            // Removing the old promotion before recalculating keeps discounts from an earlier
            // application from carrying into the new prices.
            EliminaPromozioneDiRigaRigaQuantitaCartoneSconto(ambiente, testataOrdine, rigaOrdine, rigaPromozione, lro);
            Listino listinoBase = null;
            int idImballoXscatola = 0, nrCartoniDellaPromozione = 0;
            List<RigaOrdine> lroMOD = null;
            // lroMOD is filled only by this helper. When it returns false, no row is repriced or
            // saved.
            if (GetDatiXRigaQuantitaCartoneSconto(ambiente, testataOrdine, ref lro, rigaPromozione, ref listinoBase, ref idImballoXscatola, ref nrCartoniDellaPromozione, ref lroMOD))
            {
                foreach (RigaOrdine ro in lroMOD)
                {
                    RigaOrdine rioCompleta = GetPrezzaturaRigaOrdineConPromozioneApplicata(ambiente, testataOrdine, ro, rigaPromozione);
                    ambiente.DocumentoDAL.UpdateRiga(rioCompleta); //Update della singola riga o delle righe dell'ordine (se eliminata una riga potrebbe cambiare il calcolo dello sconto)
                }
            }
        }
        #endregion
        #endregion

    }
}

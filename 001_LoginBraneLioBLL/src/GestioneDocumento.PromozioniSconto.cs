/*
 * Decides whether order rows qualify for three kinds of promotion line (a discount tied to a
 * carton count, a discount tied to a minimum value, and a net price capped by carton quantity) and
 * applies, removes or reports on them. The carton methods build a working list of rows. It holds
 * the saved rows from GetRighe plus clones of the edited row and of rows not yet in the cart, or
 * only the edited row when multi-promotion handling is on. The value methods build a similar list
 * from the saved rows, re-pricing the edited row from the base price list. Filter methods pick the
 * rows a promotion can reach, and the GetDati methods total cartons or discounted value over them
 * and compare the total to the promotion's threshold. Status methods reuse those totals to report
 * what is still missing, while the Gestisci and Elimina methods write changed pricing back through
 * DocumentoDAL.UpdateRiga.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using Entity = Login.BraneLio.Entity;


namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        #region Promozione RigaQuantitaCartoneSconto
        /// <summary>
        /// Checks whether the carton-count promotion would be reached once the edited row and the
        /// rows not yet in the cart are counted. Only the boolean from
        /// GetDatiXRigaQuantitaCartoneSconto is returned, and the locals passed by ref are
        /// discarded.
        /// </summary>
        public static bool IsPromozioneConRigaQuantitaCartoneScontoApplicabile(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine rigaOrdine, List<Entity.RigaOrdine> listaRigheNonInseriteInCarrello)
        {
            List<Entity.RigaOrdine> listaRigheOrdine = null;
            // Without multi-promotion handling the promotion is judged over the whole order, so
            // the saved rows are loaded; with it, only the edited row is counted.
            if (!GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente))
            {
                listaRigheOrdine = GetRighe(ambiente, testataOrdine, false);
                // An IdRiga of 0 marks a row not yet saved, so it is appended as a clone; a saved
                // row instead has its stored copy's quantity overwritten with the edited quantity,
                // so it is not counted twice.
                if (rigaOrdine.IdRiga == 0)
                {
                    listaRigheOrdine.Add(rigaOrdine.Clone() as Entity.RigaOrdine);
                }
                else
                {
                    listaRigheOrdine.FirstOrDefault(x => x.IdRiga == rigaOrdine.IdRiga).QuantitaImputata = rigaOrdine.QuantitaImputata;
                }
                // Rows the user has chosen but not yet put in the cart are cloned in so they count
                // towards the carton total.
                if (listaRigheNonInseriteInCarrello != null && listaRigheNonInseriteInCarrello.Any())
                {
                    foreach (var item in listaRigheNonInseriteInCarrello)
                    {
                        listaRigheOrdine.Add(item.Clone() as Entity.RigaOrdine);
                    }
                }
            }
            else
            {
                // With multi-promotion handling the list is never empty here, so GetDati will not
                // reload the saved rows.
                listaRigheOrdine = new List<Entity.RigaOrdine>();
                listaRigheOrdine.Add(rigaOrdine.Clone() as Entity.RigaOrdine);
            }

            Listino listinoBase = null;
            int idImballoXscatola = 0;
            int nrCartoniDellaPromozione = 0;
            List<Entity.RigaOrdine> listaRigheOrdinePartecipanti = null;
            return GetDatiXRigaQuantitaCartoneSconto(ambiente, testataOrdine, ref listaRigheOrdine, rigaPromozione, ref listinoBase, ref idImballoXscatola, ref nrCartoniDellaPromozione, ref listaRigheOrdinePartecipanti);
        }

        /// <summary>
        /// Removes this carton promotion from rows. With multi-promotion handling only the given
        /// row is cleared and the method returns at once; otherwise every row carrying this
        /// promotion's code and line id is cleared.
        /// </summary>
        internal static void EliminaPromozioneDiRigaRigaQuantitaCartoneSconto(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione, List<RigaOrdine> listaRighe)
        {
            if (GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente))
            {
                EliminaPromozioneSuRiga(ambiente, testataOrdine, rigaOrdine);
                return;
            }

            // When the caller gives no rows, the saved rows are loaded. An unsaved row (IdRiga 0)
            // is appended as the instance passed in, not as a clone, so it is cleared as well.
            if (listaRighe == null || !listaRighe.Any())
            {
                listaRighe = GetRighe(ambiente, testataOrdine, false);
                if (rigaOrdine.IdRiga == 0)
                {
                    listaRighe.Add(rigaOrdine);
                }
            }

            // A row matches only when both the promotion code and the promotion line id are equal,
            // so rows promoted by another line of the same promotion are left alone.
            foreach (Entity.RigaOrdine item in listaRighe.Where(i => (i.CodicePromozione == rigaPromozione.riga.Codice && i.IdRigaPromozione == rigaPromozione.riga.IdRiga)))
            {
                EliminaPromozioneSuRiga(ambiente, testataOrdine, item);
            }
        }

        /// <summary>
        /// Filters the rows a carton promotion can reach. Gift rows, text rows and rows already
        /// promoted by a different promotion are skipped, and the rest are passed to
        /// IsRigaPromozionePotenzialmenteApplicabileARigaOrdine. Unlike the value variant, this
        /// leaves pricing untouched.
        /// </summary>
        internal static List<RigaOrdine> GetRighePromozionabiliXRigaQuantitaCartoneSconto(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, List<Entity.RigaOrdine> listaRighe)
        {
            List<RigaOrdine> res = new List<RigaOrdine>();
            foreach (RigaOrdine item in listaRighe)
            {
                bool applicabile = false;

                // A row counts as taken by another promotion only if it has a non-empty code that
                // differs from this one and also a line id that differs from this one. A row
                // carrying this promotion, or with no promotion, stays a candidate.
                bool isPromozionataSuAltraRigaPromo = !string.IsNullOrEmpty(item.CodicePromozione) && item.CodicePromozione != rigaPromozione.riga.Codice
                    && item.IdRigaPromozione.HasValue && item.IdRigaPromozione != rigaPromozione.riga.IdRiga;
                if (!item.IsRigaOmaggio && !item.IsRigaTesto && !isPromozionataSuAltraRigaPromo)
                {
                    applicabile = IsRigaPromozionePotenzialmenteApplicabileARigaOrdine(ambiente, item, rigaPromozione);
                }
                if (applicabile)
                {
                    res.Add(item);
                }
            }


            return res;
        }

        /// <summary>
        /// Core of the carton promotion. It returns through ref the base price list, the packaging
        /// id used as a carton and the total of full cartons with the rows that contribute them,
        /// and reports whether that total meets QtaNecessaria. The ref list of rows may be replaced
        /// by the saved rows when it arrives empty.
        /// </summary>
        internal static bool GetDatiXRigaQuantitaCartoneSconto(Login.BraneLio.Interface.IAmbiente ambiente, TestataOrdine testataOrdine, ref List<Entity.RigaOrdine> listaRigheOrdineCompleta, RigaPromozioneXVisualizzazione rigaPromozione, ref Entity.Listino listinoBase, ref int idImballoXscatola, ref int nrCartoniDellaPromozione, ref List<Entity.RigaOrdine> listaRighePartecipantiAPromozione)
        {
            listinoBase = ambiente.ParametriDAL.ListinoBaseXPromozioni;
            // A packaging id set on the promotion line wins; otherwise the default packaging id
            // for a box comes from the parameters.
            if (rigaPromozione.riga.IdImballoXAumentoQuantita > 0)
            {
                idImballoXscatola = rigaPromozione.riga.IdImballoXAumentoQuantita;
            }
            else
            {
                idImballoXscatola = ambiente.ParametriDAL.IdImballoDefinitoXScatola;
            }
            // The outputs are reset before the early exit below, so callers such as
            // GetSituazioneCartoniXRigaQuantitaCartoneSconto read 0 cartons when the required
            // quantity is negative.
            nrCartoniDellaPromozione = 0;
            listaRighePartecipantiAPromozione = new List<RigaOrdine>();

            bool promozioneApplicataConCartoniMancantiPerImballo = false;
            if (rigaPromozione.riga.QtaNecessaria < 0)
            {
                promozioneApplicataConCartoniMancantiPerImballo = false;
                return promozioneApplicataConCartoniMancantiPerImballo;
            }

            // The saved rows are loaded only without multi-promotion handling; with it, an empty
            // list stays as it arrived.
            if (listaRigheOrdineCompleta == null || !listaRigheOrdineCompleta.Any())
            {
                if (!GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente))
                {
                    listaRigheOrdineCompleta = GetRighe(ambiente, testataOrdine, false);
                }
            }

            List<Entity.RigaOrdine> listaRigheOrdineApplicabiliAPromo = GetRighePromozionabiliXRigaQuantitaCartoneSconto(ambiente, testataOrdine, rigaPromozione, listaRigheOrdineCompleta);            
            if (listaRigheOrdineApplicabiliAPromo.Any())
            {
                decimal qtaSfusa = 0;
                // Each row adds its whole cartons to the total and its remainder to the loose
                // quantity. Example: QtaNecessaria 3, row A with 25 units and 12 per carton gives
                // 2 cartons and 1 loose unit, row B with 12 units gives 1 carton and 0 loose, so
                // the total is 3 and the loose quantity is 1.
                foreach (var rigaOrdine in listaRigheOrdineApplicabiliAPromo)
                {
                    decimal qtaXCartonePerRiga = GestioneArticolo.GetQtaXImballoCartone(ambiente, rigaOrdine.art, idImballoXscatola);
                    // For this company code every unit counts as one carton, whatever the
                    // packaging says.
                    if(ambiente.CodiceSocietario == "ULL")
                    {
                        qtaXCartonePerRiga = 1;
                    }
                    // Articles with no units per carton for this packaging cannot form cartons and
                    // add neither cartons nor loose quantity.
                    if (qtaXCartonePerRiga <= 0)
                    {
                        continue;
                    }

                    decimal nrCartoniPresentiXArticolo = Math.Floor(rigaOrdine.QuantitaImputata / qtaXCartonePerRiga);
                    qtaSfusa += rigaOrdine.QuantitaImputata % qtaXCartonePerRiga;

                    // Only rows that make up at least one full carton join the participants, yet
                    // rows with no full carton still add their units to the loose quantity.
                    if (nrCartoniPresentiXArticolo > 0)
                    {
                        listaRighePartecipantiAPromozione.Add(rigaOrdine);
                        nrCartoniDellaPromozione += (int)nrCartoniPresentiXArticolo;
                    }
                }
                // The promotion needs at least one carton and at least QtaNecessaria cartons. In
                // the example, 3 cartons against 3 required passes this test.
                promozioneApplicataConCartoniMancantiPerImballo = nrCartoniDellaPromozione > 0 && nrCartoniDellaPromozione >= rigaPromozione.riga.QtaNecessaria;
                // Unless the promotion line allows topping up to a minimum quantity or packaging,
                // any loose unit disqualifies it; the example's 1 loose unit would make the result
                // false.
                if (!rigaPromozione.riga.IsAumentoQuantitaXQuantitaMinimaOImballo)
                {
                    promozioneApplicataConCartoniMancantiPerImballo = promozioneApplicataConCartoniMancantiPerImballo && qtaSfusa == 0;
                }
            }
            else
            {
                promozioneApplicataConCartoniMancantiPerImballo = false;
            }

            return promozioneApplicataConCartoniMancantiPerImballo;
        }

        /// <summary>
        /// Reports to the caller how many cartons the promotion needs, how many the order has and
        /// how many are missing. It counts the edited row and the rows not yet in the cart in the
        /// same way as the applicability check.
        /// </summary>
        public static void GetSituazioneCartoniXRigaQuantitaCartoneSconto(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine rigaOrdine, ref int NrCartoniNecessari, ref int NrCartoniAttuali, ref int NrCartoniMancanti, List<RigaOrdine> ListaRigheNonInseriteInCarrello)
        {

            List<Entity.RigaOrdine> listaRigheOrdine = null;
            if (!GestioneParametri.IsAbilitataGestioneMultiPromo(ambiente))
            {
                listaRigheOrdine = GetRighe(ambiente, testataOrdine, false);
                if (rigaOrdine.IdRiga == 0)
                {
                    listaRigheOrdine.Add(rigaOrdine.Clone() as Entity.RigaOrdine);
                }
                else
                {
                    // The saved copy of the edited row is replaced by a clone of the edited row,
                    // so its current quantity and pricing are counted once.
                    listaRigheOrdine.Remove(listaRigheOrdine.FirstOrDefault(i => i.IdRiga == rigaOrdine.IdRiga));
                    listaRigheOrdine.Add(rigaOrdine.Clone() as Entity.RigaOrdine);
                }
                if (ListaRigheNonInseriteInCarrello != null && ListaRigheNonInseriteInCarrello.Any())
                {
                    foreach (var item in ListaRigheNonInseriteInCarrello)
                    {
                        listaRigheOrdine.Add(item.Clone() as Entity.RigaOrdine);
                    }
                }
            }
            else
            {
                listaRigheOrdine = new List<Entity.RigaOrdine>();
                listaRigheOrdine.Add(rigaOrdine.Clone() as Entity.RigaOrdine);
            }

            Listino listinoBase = null;
            int idImballoXscatola = 0;
            List<Entity.RigaOrdine> listaRighePartecipanti = null;
            
            // NrCartoniAttuali is filled directly by GetDati as its carton total; the boolean it
            // returns is not used here.
            bool promozioneApplicabile = GetDatiXRigaQuantitaCartoneSconto(ambiente, testataOrdine, ref listaRigheOrdine, rigaPromozione, ref listinoBase, 
                ref idImballoXscatola, ref NrCartoniAttuali, ref listaRighePartecipanti);
            
            NrCartoniNecessari = (int)rigaPromozione.riga.QtaNecessaria;
            // Missing cartons never go below zero. Example: 5 needed with 3 present gives 2; 5
            // needed with 7 present gives 0.
            NrCartoniMancanti = Math.Max(NrCartoniNecessari - NrCartoniAttuali, 0);
        }
        #endregion

        #region Promozione RigaValoreMinimoSconto
        /// <summary>
        /// Applies the minimum-value promotion to the saved rows. It first clears this promotion
        /// from all rows, then works out the participants again with the edited row re-priced. If
        /// the minimum is met, each participant gets the standard pricing plus the promotion's
        /// three discounts, the promotion's code and line id, and a new commission, and is saved.
        /// </summary>
        internal static void GestisciPromozioneRigaValoreMinimoSconto(IAmbiente Ambiente, RigaOrdine rigaOrdine, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            List<Entity.RigaOrdine> listaRighePartecipanti = null;
            bool isAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            List<Entity.RigaOrdine> listaRighe = GetRighe(Ambiente, testata, false);
            // Clearing first gives the rows that held this promotion their standard pricing and
            // empty promotion fields back, so they are judged again as free rows instead of
            // keeping stale discounts.
            EliminaPromozioneDiRigaValoreMinimoSconto(Ambiente, testata, rigaPromozione, listaRighe);

            Listino listinoBase = null;
            decimal valoreAttualeXPromozione = 0;
            if (GetDatiXRigheValoreMinimoSconto(Ambiente, testata, ref listaRighe, rigaOrdine, rigaPromozione, ref listinoBase, ref valoreAttualeXPromozione, ref listaRighePartecipanti, null))
            {
                foreach (var ro in listaRighePartecipanti)
                {
                    // GetDati already appended the discounts to the participants' imputed pricing,
                    // so the pricing is rebuilt from the standard one to avoid applying the
                    // discounts twice.
                    ro.PrezzaturaImputata = ro.PrezzaturaStandard.Clone() as Entity.Prezzatura;
                    ro.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica1);
                    ro.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica2);
                    ro.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica3);
                    ro.CodicePromozione = rigaPromozione.riga.Codice;
                    ro.IdRigaPromozione = rigaPromozione.riga.IdRiga;
                    ro.IdRigaDiRiferimento = null;
                    ro.Provvigione = new RigaProvvigioneXRigaOrdine();
                    // A commission tier is worked out only if commission per row is enabled or
                    // commission applies only to promoted rows; otherwise the row keeps the empty
                    // commission set just above.
                    if (isAbilitatoCalcoloProvvigioneSuRiga || isProvvigioneCalcolataSoloSePresentePromozione)
                    {
                        ro.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, testata, ro, isProvvigioneCalcolataSoloSePresentePromozione);
                    }
                    Ambiente.DocumentoDAL.UpdateRiga(ro);
                }
            }
        }

        /// <summary>
        /// Prices a single row as if the minimum-value promotion applied, without checking the
        /// minimum and without saving. It rebuilds the imputed pricing from the standard one,
        /// appends the three promotion discounts and sets discount slots 4 to 6 to zero. The row
        /// passed in is changed and returned.
        /// </summary>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozioneValoreMinimoSconto(IAmbiente Ambiente, TestataOrdine to, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Entity.Prezzatura;
            rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
            rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica1);
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica2);
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica3);
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = 0;
            rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = 0;

            bool isAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            if (isAbilitatoCalcoloProvvigioneSuRiga || isProvvigioneCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, to, rigaOrdine, isProvvigioneCalcolataSoloSePresentePromozione);
            }

            return rigaOrdine;
        }

        /// <summary>
        /// Checks whether the minimum-value threshold is reached. It loads the saved rows when the
        /// ref list is empty and hands the rest to GetDatiXRigheValoreMinimoSconto, which also
        /// fills the participants list through ref.
        /// </summary>
        internal static bool IsPromozioneConRigaValoreMinimoScontoApplicabile(IAmbiente Ambiente, TestataOrdine to, RigaOrdine RigaOrdineCorrente
            , RigaPromozioneXVisualizzazione rigaPromozione, ref List<Entity.RigaOrdine> ListaRigheOrdineCompleta, ref List<Entity.RigaOrdine> ListaRighePartecipantiAPromozione
            , List<RigaOrdine> ListaRigheNonInseriteInCarrello)
        {
            if (ListaRigheOrdineCompleta == null || ListaRigheOrdineCompleta.Count == 0)
            {
                ListaRigheOrdineCompleta = GetRighe(Ambiente, to, false);
            }

            Listino ListinoBase = null;
            decimal ValoreAttualeXPromozione = 0;
            return GetDatiXRigheValoreMinimoSconto(Ambiente, to, ref ListaRigheOrdineCompleta, RigaOrdineCorrente, rigaPromozione, ref ListinoBase, ref ValoreAttualeXPromozione, ref ListaRighePartecipantiAPromozione, ListaRigheNonInseriteInCarrello);
        }

        /// <summary>
        /// Picks the rows that can count towards the minimum value. Rows already carrying this
        /// promotion are always included, and their imputed pricing is reset to standard so the
        /// discounts can be appended afresh. Other rows must be free of any promotion, not gift or
        /// text rows, carry no discount at all (global factor 1), have a positive value and pass
        /// the generic applicability check.
        /// </summary>
        internal static List<RigaOrdine> GetRighePromozionabiliXRigaValoreMinimoSconto(IAmbiente Ambiente, TestataOrdine to, RigaPromozioneXVisualizzazione rigaPromozione, List<Entity.RigaOrdine> lro, Listino ListinoBase)
        {
            List<RigaOrdine> righeApplicabilePromo = new List<RigaOrdine>();
            foreach (Entity.RigaOrdine ro in lro)
            {
                bool applicabile = false;
                if (ro.CodicePromozione == rigaPromozione.riga.Codice && ro.IdRigaPromozione == rigaPromozione.riga.IdRiga)
                {
                    ro.PrezzaturaImputata = ro.PrezzaturaStandard.Clone() as Entity.Prezzatura;
                    applicabile = true;
                }
                else
                {
                    if (!ro.IsRigaOmaggio && !ro.IsRigaTesto && string.IsNullOrEmpty(ro.CodicePromozione) && (ro.IdRigaPromozione == null || ro.IdRigaPromozione == 0))
                    {
                        if (ro.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale == 1)
                        {
                            // With a base price list configured, a row also must be priced from
                            // that list at its standard price; with none configured, only a
                            // positive value is required.
                            if ((Listino.isValorizzato(ListinoBase) && ro.PrezzaturaImputata.ListinoUtilizzato == ListinoBase &&
                                ro.PrezzaturaImputata.PrezzoInValuta == ro.PrezzaturaStandard.PrezzoInValuta && ro.QuantitaImputata * ro.PrezzaturaImputata.PrezzoNettoXVisualizzazione > 0) ||
                                (!Listino.isValorizzato(ListinoBase) && ro.QuantitaImputata * ro.PrezzaturaImputata.PrezzoNettoXVisualizzazione > 0))
                            {
                                if (IsRigaPromozionePotenzialmenteApplicabileARigaOrdine(Ambiente, ro, rigaPromozione))
                                {
                                    applicabile = true;
                                }
                            }
                        }
                    }
                }
                if (applicabile)
                {
                    righeApplicabilePromo.Add(ro);
                }
            }
            return righeApplicabilePromo;
        }

        /// <summary>
        /// Removes this promotion from every row in the list that carries its code and line id:
        /// standard pricing is restored, the promotion fields and reference row are cleared, the
        /// commission is worked out again where enabled, and the row is saved. ToList takes a
        /// snapshot before the rows are changed.
        /// </summary>
        internal static void EliminaPromozioneDiRigaValoreMinimoSconto(IAmbiente Ambiente, TestataOrdine testata, RigaPromozioneXVisualizzazione rigaPromozione, List<Entity.RigaOrdine> lro)
        {
            bool isAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
            bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;

            foreach (var ro in lro.Where(i => i.CodicePromozione == rigaPromozione.riga.Codice && i.IdRigaPromozione == rigaPromozione.riga.IdRiga).ToList())
            {
                ro.PrezzaturaImputata = ro.PrezzaturaStandard.Clone() as Entity.Prezzatura;
                ro.CodicePromozione = string.Empty;
                ro.IdRigaPromozione = null;
                ro.IdRigaDiRiferimento = null;
                ro.Provvigione = new RigaProvvigioneXRigaOrdine();
                if (isAbilitatoCalcoloProvvigioneSuRiga || isProvvigioneCalcolataSoloSePresentePromozione)
                {
                    ro.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, testata, ro, isProvvigioneCalcolataSoloSePresentePromozione);
                }
                Ambiente.DocumentoDAL.UpdateRiga(ro);
            }
        }

        /// <summary>
        /// Core of the minimum-value promotion. It builds the row list, appends the promotion's
        /// three discounts to each participant's imputed pricing and sums quantity times discounted
        /// net price. The participants' pricing is changed in place, which callers rely on or
        /// rebuild. It returns true only when the sum is positive and at least
        /// AmmontareImportoMinimo; a negative minimum returns false at once.
        /// </summary>
        internal static bool GetDatiXRigheValoreMinimoSconto(IAmbiente Ambiente, TestataOrdine to, ref List<Entity.RigaOrdine> ListaRigheOrdineCompleta, RigaOrdine RigaOrdineCorrente, RigaPromozioneXVisualizzazione rigaPromozione, ref Listino ListinoBase, ref decimal ValoreAttualeXPromozione, ref List<Entity.RigaOrdine> ListaRighePartecipantiAPromozione, List<RigaOrdine> ListaRigheNonInseriteInCarrello)
        {
            ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;
            ValoreAttualeXPromozione = 0;
            ListaRighePartecipantiAPromozione = new List<RigaOrdine>();

            bool soddisfaMinimoPromo = false;
            if (rigaPromozione.testata.AmmontareImportoMinimo < 0)
            {
                return false;
            }

            if (ListaRigheOrdineCompleta == null || ListaRigheOrdineCompleta.Count == 0)
            {
                ListaRigheOrdineCompleta = GetRighe(Ambiente, to, false);                
            }

            // The edited row is cloned and re-priced from the base list at its quantity with its
            // promotion fields cleared, so it competes as a free row. A saved row is first
            // filtered out of the list, so it is replaced rather than duplicated.
            if (RigaOrdineCorrente != null)
            {
                Entity.RigaOrdine rigaOrdine = RigaOrdineCorrente.Clone() as Entity.RigaOrdine;
                if (RigaOrdineCorrente.IdRiga == 0)
                {
                    Entity.Prezzatura prezzatura = GestioneListino.GetPrezzaturaDaListino(Ambiente, to, ListinoBase, rigaOrdine.art, rigaOrdine.QuantitaImputata);
                    rigaOrdine.PrezzaturaImputata = prezzatura;
                    rigaOrdine.CodicePromozione = string.Empty;
                    rigaOrdine.IdRigaPromozione = null;
                    ListaRigheOrdineCompleta.Add(rigaOrdine);
                }
                else
                {
                    ListaRigheOrdineCompleta = ListaRigheOrdineCompleta.Where(x => x.IdRiga != RigaOrdineCorrente.IdRiga).ToList();
                    Entity.Prezzatura prezzatura = GestioneListino.GetPrezzaturaDaListino(Ambiente, to, ListinoBase, rigaOrdine.art, rigaOrdine.QuantitaImputata);
                    rigaOrdine.PrezzaturaImputata = prezzatura;
                    rigaOrdine.CodicePromozione = string.Empty;
                    rigaOrdine.IdRigaPromozione = null;
                    ListaRigheOrdineCompleta.Add(rigaOrdine);
                }
            }

            if (ListaRigheNonInseriteInCarrello != null && ListaRigheNonInseriteInCarrello.Count > 0)
            {
                foreach (var item in ListaRigheNonInseriteInCarrello)
                {
                    RigaOrdine riga = item.Clone() as Entity.RigaOrdine;
                    ListaRigheOrdineCompleta.Add(riga);
                }
            }


            ListaRighePartecipantiAPromozione = GetRighePromozionabiliXRigaValoreMinimoSconto(Ambiente, to, rigaPromozione, ListaRigheOrdineCompleta, ListinoBase);

            // The result is set at each pass, so it holds the comparison for the running total
            // after the last participant; with no participants it stays false. Example: a minimum
            // of 100 and participants worth 60 and 50 after discount give 110, so the result is
            // true.
            foreach (var rigaOrdine in ListaRighePartecipantiAPromozione)
            {
                decimal tot = 0;
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica1);
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica2);
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.AccodaSconto(rigaPromozione.riga.ScontoORicarica3);
                tot = rigaOrdine.QuantitaImputata * rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
                ValoreAttualeXPromozione += tot;
                Math.Round(ValoreAttualeXPromozione, to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                soddisfaMinimoPromo = (ValoreAttualeXPromozione >= rigaPromozione.testata.AmmontareImportoMinimo) && (ValoreAttualeXPromozione > 0);
            }
            return soddisfaMinimoPromo;
        }

        /// <summary>
        /// Reports the minimum amount, the amounts missing after and before the promotion discount,
        /// and the minimum before discount. The missing amounts are rounded to the currency's
        /// decimals for values. The saved rows are always loaded here, so GetDati does not reload
        /// them.
        /// </summary>
        public static void GetSituazioneImportiXPromozioneXRigaQuantitaCartoneSconto(IAmbiente Ambiente, TestataOrdine to, RigaPromozioneXVisualizzazione rigaPromozione, RigaOrdine RigaOrdineCorrente, ref decimal ImportoNecessario, ref decimal ImportoAttualeScontato, ref decimal ImportoMancanteScontato, ref decimal ImportoMancanteNonScontato, List<RigaOrdine> ListaRigheNonInseriteInCarrello, ref decimal ImportoNecessarioNonScontato)
        {
            List<Entity.RigaOrdine> ListaRigheOrdineCompleta = GetRighe(Ambiente, to, false);
            List<Entity.RigaOrdine> ListaRigheOrdinePartecipanti = null;
            Listino l = null;
            decimal ValoreAttualeXPromozione = 0;
            GetDatiXRigheValoreMinimoSconto(Ambiente, to, ref ListaRigheOrdineCompleta, RigaOrdineCorrente, rigaPromozione, ref l, ref ValoreAttualeXPromozione, ref ListaRigheOrdinePartecipanti, ListaRigheNonInseriteInCarrello);
            ImportoNecessario = rigaPromozione.testata.AmmontareImportoMinimo;
            // A discount grid holding only the promotion's three discounts gives the global factor
            // used to turn discounted amounts into amounts before discount.
            GrigliaSconti gs = new GrigliaSconti();
            gs.ScontoORicarica1 = rigaPromozione.riga.ScontoORicarica1;
            gs.ScontoORicarica2 = rigaPromozione.riga.ScontoORicarica2;
            gs.ScontoORicarica3 = rigaPromozione.riga.ScontoORicarica3;

            // The amount before discount is found by dividing by the global factor, which is
            // skipped when the factor is zero. Example: a minimum of 100 with a factor of 0.8
            // gives 125.
            if (gs.ScontoORicaricaGlobale != 0)
            {
                ImportoNecessarioNonScontato = ImportoNecessario / gs.ScontoORicaricaGlobale;
            }
            else
            {
                ImportoNecessarioNonScontato = ImportoNecessario;
            }
            if (ValoreAttualeXPromozione >= ImportoNecessario)
            {
                ImportoMancanteScontato = 0;
                ImportoMancanteNonScontato = 0;
            }
            else
            {
                // Example: a minimum of 100 with a current discounted value of 70 leaves 30
                // missing, and with a factor of 0.8 that is 37.5 before discount, then rounded.
                ImportoMancanteScontato = ImportoNecessario - ValoreAttualeXPromozione;
                ImportoMancanteScontato = Math.Round(ImportoMancanteScontato, to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                if (gs.ScontoORicaricaGlobale != 0)
                {
                    ImportoMancanteNonScontato = ImportoMancanteScontato / gs.ScontoORicaricaGlobale;
                    ImportoMancanteNonScontato = Math.Round(ImportoMancanteNonScontato, to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                }
                else
                {
                    ImportoMancanteNonScontato = ImportoMancanteScontato;
                }
            }
        }
        #endregion Promozione RigaValoreMinimoSconto

        #region Promozione RigaPrezzoNettoQuantitaMassimaCartoni
        /// <summary>
        /// Checks the capped net-price promotion for a given quantity. The row qualifies when its
        /// imputed net price equals the standard one and the standard pricing has no discount, or
        /// when it already carries a promotion code (the &amp;&amp; pair binds before ||). The
        /// quantity must then be positive and no more than the largest quantity the promotion
        /// allows for this row, which must itself be positive. Example: a cap of 24 accepts 20 and
        /// rejects 30.
        /// </summary>
        public static bool IsPromozioneConRigaPrezzoNettoQuantitaMassimaCartoniApplicabile(IAmbiente Ambiente, TestataOrdine to, RigaOrdine RigaOrdineCorrente, RigaPromozioneXVisualizzazione rigaPromozione, decimal QuantitaImputata)
        {
            bool applicata = false;
            if (RigaOrdineCorrente.PrezzaturaImputata.PrezzoNettoXVisualizzazione == RigaOrdineCorrente.PrezzaturaStandard.PrezzoNettoXVisualizzazione
                && RigaOrdineCorrente.PrezzaturaStandard.ScontiORicariche.ScontoORicaricaGlobale == 1 
                || !string.IsNullOrEmpty(RigaOrdineCorrente.CodicePromozione))
            {
                decimal qtaMaxCompatibile = GetQuantitàMassimaCompatibileConPromoQtaCartoni(Ambiente, rigaPromozione, RigaOrdineCorrente);
                applicata = QuantitaImputata <= qtaMaxCompatibile && qtaMaxCompatibile > 0 && QuantitaImputata > 0;
            }
            return applicata;
        }

        /// <summary>
        /// Same check using the row's own imputed quantity.
        /// </summary>
        public static bool IsPromozioneConRigaPrezzoNettoQuantitaMassimaCartoniApplicabile(IAmbiente Ambiente, TestataOrdine to, RigaOrdine RigaOrdineCorrente, RigaPromozioneXVisualizzazione rigaPromozione) 
        {
            return IsPromozioneConRigaPrezzoNettoQuantitaMassimaCartoniApplicabile(Ambiente, to, RigaOrdineCorrente, rigaPromozione, RigaOrdineCorrente.QuantitaImputata);
        }
        #endregion
    }
}

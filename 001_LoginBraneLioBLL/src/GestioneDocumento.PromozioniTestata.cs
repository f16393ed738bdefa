/*
 * Works out order promotions for a document. One part handles the row-level quantity-assortment
 * discount promotion: it picks the eligible order rows, reprices them with the promotion's
 * discounts and removes the promotion again. The other part handles header promotions, where
 * apply, remove and applicability checks are sent by TipoPromozione to per-type methods. Rows are
 * read with GetRighe and saved through DocumentoDAL.UpdateRiga, and several methods change the
 * RigaOrdine objects they are given in place. GestisciPromozioneRigaQuantitaAssortimentoSconto
 * first clears the promotion from the affected rows, then reprices and saves each one, and saves
 * the triggering row last.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;


namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Returns the rows of righeCollection that can receive the promotion in rigaPromozione, in
        /// their original order; rows are only filtered, never changed.
        /// </summary>
        internal static List<RigaOrdine> GetRighePromozionabiliXRigaQuantitaAssortimentoSconto(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione, List<RigaOrdine> righeCollection)
        {
            // prendo tutte le righe che non sono omaggio e le righe che non contengono promozione o che una promozione che è in elenco con
            // codice promozione diverso da quella che sto applicando
            // ora analizzo righe
            List<RigaOrdine> righePromozionabili = new List<RigaOrdine>();
            // A row passes when it is not a gift row, not a text row, carries no promotion code or
            // the same code as rigaPromozione.riga, and ListinoDAL says its article can be
            // promoted under the promotion header's code.
            foreach (RigaOrdine ro in righeCollection)
            {
                //verifico se riga contiene già un assortimento con codice promo diversa dal passato  
                bool isRigaContenenteAssortimento = ((!string.IsNullOrEmpty(ro.CodicePromozione) && ro.CodicePromozione != rigaPromozione.riga.Codice));
                if (!ro.IsRigaOmaggio && !ro.IsRigaTesto && !isRigaContenenteAssortimento && ambiente.ListinoDAL.IsArticoloPotenzialmentePromozionabile(rigaPromozione.testata.Codice, ro.art.CodiceInterno))
                    righePromozionabili.Add(ro);
            }
            return righePromozionabili;
        }

        /// <summary>
        /// Reprices rigaOrdine in place and returns that same object. With isApplicaPromozione it
        /// also stamps the promotion code and row id and overlays the promotion's discounts.
        /// Commission is recomputed afterwards when either commission parameter is on.
        /// </summary>
        public static RigaOrdine GetPrezzaturaRigaOrdineConPromozioneRigaQuantitaAssortimentoSconto(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione, bool isApplicaPromozione = false)
        {
            //gestione listino della prezzatura
            if (ambiente.ParametriDAL.IsUtilizzaListinoListinoBasePerPromoOListinoDocumento)
            {
                // The base price list is overridden on the object returned by Clone, not on
                // testataOrdine.PagamentoDoc. Promotional and customer price lists are set to
                // null, so the pricing call receives only the promotion base list.
                InfoPagamento ipag = testataOrdine.PagamentoDoc.Clone() as InfoPagamento;
                ipag.ListinoBase = ambiente.ParametriDAL.ListinoBaseXPromozioni;
                ipag.ListinoPromozionale = null;
                ipag.ListinoPersonalizzato = null;
                rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art, testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, ipag, DateTime.Now, rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, null, rigaPromozione, testataOrdine.GrigliaScontiTestata);
            }
            else if (rigaPromozione.testata.ListinoDiRiferimento != null && Utility.IsCodiceValorizzato(rigaPromozione.testata.ListinoDiRiferimento.Codice))
            {
                // The second source is the reference price list of the promotion header, used only
                // when the parameter above is off and that list has a code.
                InfoPagamento ipag = testataOrdine.PagamentoDoc.Clone() as InfoPagamento;
                ipag.ListinoBase = rigaPromozione.testata.ListinoDiRiferimento;
                ipag.ListinoPromozionale = null;
                ipag.ListinoPersonalizzato = null;
                rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art, testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, ipag, DateTime.Now, rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, null, rigaPromozione, testataOrdine.GrigliaScontiTestata);
            }
            else
            {
                // With neither source, pricing uses the document's own payment info, and no
                // promotion row is passed to GetPrezzatura.
                rigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art, testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, testataOrdine.PagamentoDoc, DateTime.Now, rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, null, null, testataOrdine.GrigliaScontiTestata);
            }

            // scontoORicarica1
            if (isApplicaPromozione)
            {
                // The code and row id tie the order row to this promotion;
                // EliminaPromozioneRigaQuantitaAssortimentoSconto later selects rows by this code.
                rigaOrdine.CodicePromozione = rigaPromozione.riga.Codice;
                rigaOrdine.IdRigaPromozione = rigaPromozione.riga.IdRiga;
                // Discounts 1 to 3 are overwritten only when the promotion value is non-zero. For
                // example, a promotion with sconto1 10 and sconto2 0 sets ScontoORicarica1 to 10
                // and leaves ScontoORicarica2 as pricing returned it.
                if (rigaPromozione.riga.ScontoORicarica1 != 0)
                    rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = rigaPromozione.riga.ScontoORicarica1;
                if (rigaPromozione.riga.ScontoORicarica2 != 0)
                    rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = rigaPromozione.riga.ScontoORicarica2;
                if (rigaPromozione.riga.ScontoORicarica3 != 0)
                    rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = rigaPromozione.riga.ScontoORicarica3;
                // Discounts 4 to 6 are always reset to zero when the promotion is applied, so only
                // the promotion's first three values combine with the price.
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = 0;
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = 0;
                rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = 0;
            }
            // The "only with promotion" flag both enables the recalculation and is passed on, so
            // the commission tier is computed even when per-row commission is off.
            bool IsProvvigioneCalcolataSoloSePresentePromozione = ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || IsProvvigioneCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);
            }
            return rigaOrdine;
        }

        /// <summary>
        /// Applies the promotion to the rows whose articles are in
        /// rigaOrdine.ListaCodiciAssortimento, links each of them to rigaOrdine through
        /// IdRigaDiRiferimento, then reprices and saves rigaOrdine itself.
        /// </summary>
        internal static void GestisciPromozioneRigaQuantitaAssortimentoSconto(IAmbiente ambiente, RigaOrdine rigaOrdine, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            //prima verifico se esistono già righe con la stessa promozione. se esistono richiamo metodo che applica prezzatura per promo su quelle righe
            //cancello promozione

            List<RigaOrdine> righeOrdine = GestioneDocumento.GetRighe(ambiente, testataOrdine);
            // verifico se ha promozione su solo articoli promozionati applicabili alla template (invece che sul minimo ordine)
            List<RigaOrdine> righeArticoliApplicabili = new List<RigaOrdine>();
            // For each assortment code, the last row of the document with that article is taken,
            // and codes with no row are skipped. Earlier rows with the same article are left out,
            // and a code listed twice adds the same row twice.
            foreach (string codiceAssortimento in rigaOrdine.ListaCodiciAssortimento)
            {
                RigaOrdine rigaarticolo = righeOrdine.LastOrDefault(i => i.art.CodiceInterno == codiceAssortimento);
                if (rigaarticolo != null)
                    righeArticoliApplicabili.Add(rigaarticolo);
            }
            // From here on only the assortment rows are handled. If none matched, the removal call
            // below falls back to the rows that point to rigaOrdine.
            righeOrdine = righeArticoliApplicabili;
            // The promotion is cleared from these rows before they are repriced, so prices are
            // rebuilt from a reset state and not from earlier promotion discounts.
            EliminaPromozioneRigaQuantitaAssortimentoSconto(ambiente, testataOrdine, rigaOrdine, rigaPromozione, righeOrdine);
            foreach (RigaOrdine ro in righeOrdine)
            {
                RigaOrdine roApplicata = GetPrezzaturaRigaOrdineConPromozioneApplicata(ambiente, testataOrdine, ro, rigaPromozione);
                // IdRigaDiRiferimento records which row triggered the promotion; removal with an
                // empty list looks rows up by this link.
                roApplicata.IdRigaDiRiferimento = rigaOrdine.IdRiga;
                ambiente.DocumentoDAL.UpdateRiga(roApplicata);
            }
            // The triggering row is saved after the linked rows, and it gets no
            // IdRigaDiRiferimento of its own.
            RigaOrdine roOrdinale = GetPrezzaturaRigaOrdineConPromozioneApplicata(ambiente, testataOrdine, rigaOrdine, rigaPromozione);
            ambiente.DocumentoDAL.UpdateRiga(roOrdinale);
        }

        /// <summary>
        /// Removes the promotion of rigaPromozione from listaRighe, plus rigaOrdine where it
        /// applies, by calling EliminaPromozioneSuRiga on each row that carries that promotion
        /// code.
        /// </summary>
        public static void EliminaPromozioneRigaQuantitaAssortimentoSconto(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromozione, List<RigaOrdine> listaRighe)
        {
            //si cancella la scrittura della promozione + il risettaggio d 
            if (listaRighe == null || !listaRighe.Any())
            {
                // With no list, the rows linked to rigaOrdine through IdRigaDiRiferimento are
                // loaded. A row not yet saved (IdRiga 0) is added itself, because the loaded rows
                // cannot contain it.
                listaRighe = GestioneDocumento.GetRighe(ambiente, testataOrdine).Where(i => i.IdRigaDiRiferimento == rigaOrdine.IdRiga).ToList<RigaOrdine>();
                if (rigaOrdine.IdRiga == 0) listaRighe.Add(rigaOrdine);
            }
            else if (rigaOrdine != null && !listaRighe.Any(i => i.art.CodiceInterno == rigaOrdine.art.CodiceInterno)) listaRighe.Add(rigaOrdine);
            // si resettano tutte le promozioni e il calcolo delle prezzature delle righe contenenti tale promo
            foreach (RigaOrdine ro in listaRighe.Where(i => i.CodicePromozione == rigaPromozione.riga.Codice))
            {
                GestioneDocumento.EliminaPromozioneSuRiga(ambiente, testataOrdine, ro);
            }
        }

        /// <summary>
        /// Reads the internal article codes listed under the promotion header, then loads those
        /// articles from the database through GestioneArticolo.
        /// </summary>
        public static List<Articolo> GetArticoliXPromoRigaQuantitaAssortimentoSconto(IAmbiente ambiente, TestataOrdine testataOrdine, RigaPromozioneXVisualizzazione rigaPromozione)
        {
            List<string> listCodiciInterni = ambiente.ListinoDAL.GetCodiciInterniArticoliFromTestataPromozione(rigaPromozione.testata.Codice);
            return GestioneArticolo.GetListaArticoliDaDatabase(ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = listCodiciInterni }, true, false);
        }

        /// <summary>
        /// Builds one display entry per header promotion that is found, whether it applies or not,
        /// with IsApplicabile and the promotion row filled in by the type-specific check.
        /// </summary>
        public static List<RigaPromozioneXVisualizzazione> GetListaTestatePromozionePotenzialmenteApplicabili(IAmbiente Ambiente, TestataOrdine to, bool IsStandardOControlloMinimoOrdine)
        {
            List<RigaPromozioneXVisualizzazione> listaResultRighePromo = new List<RigaPromozioneXVisualizzazione>();
            // prendo tutte le testate promo di tipo testata
            List<TestataPromozione> listaTestatePromo = null;
            // True selects the standard header promotions, false selects the minimum-order
            // variant; if the lookup returns null, an empty list is returned.
            if (IsStandardOControlloMinimoOrdine)
                listaTestatePromo = GestioneListino.GetListaTestatePromozioneDiTipoTestata(Ambiente, to);
            else
                listaTestatePromo = GestioneListino.GetListaTestatePromozioneDiTipoTestata_MinimoOrdine(Ambiente, to);
            if (listaTestatePromo != null)
            {
                // The base price list, carton packaging id and document rows are read once and
                // shared by every header check in the loop.
                Listino listinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;
                int IdImballoXscatola = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;
                List<RigaOrdine> righeOrdine = GestioneDocumento.GetRighe(Ambiente, to);
                foreach (TestataPromozione tp in listaTestatePromo)
                {
                    // A new RigaPromozione is made for each header. Checks that do not assign the
                    // ref parameter therefore leave an empty row rather than one from an earlier
                    // header.
                    RigaPromozione rigaPromozione = new RigaPromozione();
                    RigaPromozioneXVisualizzazione rvis = new RigaPromozioneXVisualizzazione();
                    rvis.IsApplicabile = IsTestataPromozioneApplicabile(Ambiente, to, righeOrdine, tp, listinoBase, IdImballoXscatola, ref rigaPromozione);
                    rvis.testata = tp;
                    rvis.riga = rigaPromozione;
                    listaResultRighePromo.Add(rvis);
                }
            }
            return listaResultRighePromo;
        }
        /// <summary>
        /// Same construction as the method above, but restricted to header promotions on transport
        /// costs and document amount.
        /// </summary>
        public static List<RigaPromozioneXVisualizzazione> GetListaTestatePromozioneSpedizioniPotenzialmenteApplicabili(IAmbiente Ambiente, TestataOrdine to)
        {
            List<RigaPromozioneXVisualizzazione> listaResultRighePromo = new List<RigaPromozioneXVisualizzazione>();
            // prendo tutte le testate promo di tipo testata
            List<TestataPromozione> listaTestatePromo = GestioneListino.GetListaTestatePromozioneDiTipoTestata_SpeseDiTrasportoImportoDocumento(Ambiente, to);
            if (listaTestatePromo != null)
            {
                Listino listinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;
                int IdImballoXscatola = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;
                List<RigaOrdine> righeOrdine = GestioneDocumento.GetRighe(Ambiente, to);
                foreach (TestataPromozione tp in listaTestatePromo)
                {
                    RigaPromozione rigaPromozione = new RigaPromozione();
                    RigaPromozioneXVisualizzazione rvis = new RigaPromozioneXVisualizzazione();
                    rvis.IsApplicabile = IsTestataPromozioneApplicabile(Ambiente, to, righeOrdine, tp, listinoBase, IdImballoXscatola, ref rigaPromozione);
                    rvis.testata = tp;
                    rvis.riga = rigaPromozione;
                    listaResultRighePromo.Add(rvis);
                }
            }
            return listaResultRighePromo;
        }

        /// <summary>
        /// Loads the document rows and hands them to the apply method for the promotion type; any
        /// type without a case throws NotImplementedException.
        /// </summary>
        public static void ApplicaPromozioneTestata(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp)
        {

            List<RigaOrdine> lro = GetRighe(Ambiente, to);
            switch (tp.TipoPromozione)
            {
                case TipoTestataPromozione.i2PromoTestataQuantitaCartoniOmaggioInerente:
                    ApplicaPromozioneTestataQuantitaCartoniOmaggioInerente(Ambiente, to, tp, lro);
                    break;
                case TipoTestataPromozione.TestataXTypeImportoMinimoSconto:
                    ApplicaPromozioneTestataImportoMinimoSconto(Ambiente, to, tp, lro);
                    break;
                case TipoTestataPromozione.TestataXTypeScontoSpedizioneXPortoFranco:
                    ApplicaPromozioneTestataPortoFrancoSuMinimoOrdine(Ambiente, to, tp, lro);
                    break;
                case TipoTestataPromozione.i2PromoTestataValoreNuoviArticoliCompratiOmaggio:
                    ApplicaPromozioneTestataValoreNuoviArticoliCompratiOmaggio(Ambiente, to, tp, lro);
                    break;
                case TipoTestataPromozione.i2PromoTestataMinimoOrdineESpeseTrasportoXScontoMedio:
                    ApplicaPromozioneTestataMinimoOrdineESpeseTrasportoXScontoMedio(Ambiente, ref to, tp, lro);
                    break;
                case TipoTestataPromozione.i2PromoTestataMinimoOrdineSpeseDiTrasportoGGSpedizione:
                    ApplicaPromozioneTestataMinimoOrdineSpeseDiTrasportoGGSpedizione(Ambiente, ref to, tp, lro);
                    break;
                // The per-document-quantity shipping type shares the shipping-days handler.
                case TipoTestataPromozione.i2PromoTestataMinimoOrdineSpeseDiTrasportoSpedizioneXQtaDocumento:
                    ApplicaPromozioneTestataMinimoOrdineSpeseDiTrasportoGGSpedizione(Ambiente, ref to, tp, lro);
                    break;
                default:
                    throw new NotImplementedException("Tipo Promozione " + tp.TipoPromozione.ToString() + " non implementato.");
            }
        }

        /// <summary>
        /// Looks the promotion header up by code and calls the removal method for its type. The two
        /// shipping-days types and any other type without a case reach the default branch and
        /// throw.
        /// </summary>
        public static void EliminaPromozioneTestata(IAmbiente Ambiente, TestataOrdine to, string CodicePromozione)
        {
            TestataPromozione tp = Ambiente.ListinoDAL.GetTestataPromozione(CodicePromozione);
            switch (tp.TipoPromozione)
            {
                case TipoTestataPromozione.i2PromoTestataQuantitaCartoniOmaggioInerente:
                    EliminaPromozioneTestataQuantitaCartoniOmaggioInerente(Ambiente, to, tp);
                    break;

                case TipoTestataPromozione.TestataXTypeImportoMinimoSconto:
                    EliminaPromozioneTestataImportoMinimoSconto(Ambiente, to, tp);
                    break;
                case TipoTestataPromozione.TestataXTypeScontoSpedizioneXPortoFranco:
                    EliminaPromozioneTestataPortoFrancoSuMinimoOrdine(Ambiente, to, tp);
                    break;
                case TipoTestataPromozione.i2PromoTestataValoreNuoviArticoliCompratiOmaggio:
                    EliminaPromozioneTestataValoreNuoviArticoliCompratiOmaggio(Ambiente, to, tp);
                    break;
                case TipoTestataPromozione.i2PromoTestataMinimoOrdineESpeseTrasportoXScontoMedio:
                    EliminaPromozioneTestataMinimoOrdineESpeseTrasportoXScontoMedio(Ambiente, ref to, tp);
                    break;
                case TipoTestataPromozione.i2PromoTestataMinimoQuantitaArticoloXPromoRiga:
                    EliminaTestataMinimaQuantitaXApplicarePromozioneDiRiga(Ambiente, ref to, tp);
                    break;
                default:
                    throw new NotImplementedException("Tipo Promozione " + tp.TipoPromozione.ToString() + " non implementato.");
            }
        }

        /// <summary>
        /// Sends the applicability check to the method for the promotion type. The porto franco and
        /// average-discount checks do not receive rigaPromozione, so it keeps the value the caller
        /// passed in.
        /// </summary>
        public static bool IsTestataPromozioneApplicabile(IAmbiente Ambiente, TestataOrdine to, List<RigaOrdine> lro, TestataPromozione tp, Listino ListinoBase, int IdImballoXscatola, ref RigaPromozione rigaPromozione)
        {
            switch (tp.TipoPromozione)
            {
                case TipoTestataPromozione.i2PromoTestataQuantitaCartoniOmaggioInerente:
                    return IsTestataQuantitaCartoniOmaggioInerenteApplicabile(Ambiente, to, tp, lro, ListinoBase, IdImballoXscatola, ref rigaPromozione);
                case TipoTestataPromozione.TestataXTypeImportoMinimoSconto:
                    return IsTestataImportoMinimoScontoApplicabile(Ambiente, to, tp, lro, ref rigaPromozione);
                case TipoTestataPromozione.TestataXTypeScontoSpedizioneXPortoFranco:
                    return IsTestataPortoFrancoSuMinimoOrdineApplicabile(Ambiente, to, tp, lro);
                case TipoTestataPromozione.i2PromoTestataValoreNuoviArticoliCompratiOmaggio:
                    return IsTestataValoreNuoviArticoliCompratiOmaggioApplicabile(Ambiente, to, tp, lro, ref rigaPromozione);
                case TipoTestataPromozione.i2PromoTestataMinimoOrdineESpeseTrasportoXScontoMedio:
                    return IsTestataPromozioneTestataMinimoOrdineESpeseTrasportoXScontoMedioApplicabile(Ambiente, to, tp, lro);
                case TipoTestataPromozione.i2PromoTestataMinimoOrdineSpeseDiTrasportoGGSpedizione:
                    return IsTestataMinimoOrdineSpeseDiTrasportoGGSpedizioneApplicabile(Ambiente, to, tp, lro, ref rigaPromozione);
                case TipoTestataPromozione.i2PromoTestataMinimoOrdineSpeseDiTrasportoSpedizioneXQtaDocumento:
                    return IsTestataMinimoOrdineSpeseDiTrasportoGGSpedizioneApplicabile(Ambiente, to, tp, lro, ref rigaPromozione);
                case TipoTestataPromozione.i2PromoTestataMinimoQuantitaArticoloXPromoRiga:
                    // The quantity filled in by the minimum-quantity check is held in a local and
                    // dropped; only the boolean reaches the caller.
                    decimal qtaApplicazionePromo = 0;
                    return IsTestataMinimaQuantitaXApplicarePromozioneDiRigaApplicabile(Ambiente, to, tp, lro, ref rigaPromozione, ref qtaApplicazionePromo);
                default:
                    throw new NotImplementedException("Tipo Promozione " + tp.TipoPromozione.ToString() + " non implementato.");
            }
        }


        #region Testate Promo

        /// <summary>
        /// Quest'ultima promozione ha l'obbligo di specificare l'articolo su cui opera.
        /// Calcola il numero di cartoni acquistati di un particolare articolo e se questo
        /// numero è superiore o uguale a quanto indicato dalla promozione
        /// allora gli aggiunge un articolo omaggio
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="to"></param>
        /// <param name="tp"></param>
        /// <returns></returns>
        internal static bool IsTestataQuantitaCartoniOmaggioInerenteApplicabile(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro, Listino ListinoBase, int IdImballoXscatola, ref RigaPromozione rigaPromozione)
        {
            // Applicable only when the promotion has exactly one Qta-type row; with none or
            // several, the method returns false at once.
            bool risul = false;
            RigaPromozione riga = new RigaPromozione();
            List<RigaPromozione> ltop = Ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(tp.Codice).Where(x => x.TipoRiga == TipoRigaPromozione.Qta).ToList<RigaPromozione>();
            if (ltop.Count() != 1) return false;
            RigaPromozione rp = ltop.First();
            // rigaPromozione is handed back to the caller as soon as the single Qta row is found,
            // even when the carton count later falls short.
            rigaPromozione = rp;
            RigaPromozioneXVisualizzazione rpXv = new RigaPromozioneXVisualizzazione() { testata = tp, riga = rp };
            List<RigaOrdine> lroArticoliXpromo = GetRighePromozionabiliXTestataQuantitaCartoniOmaggioInerente(Ambiente, to, rpXv, lro, ListinoBase, IdImballoXscatola);
            if (lroArticoliXpromo != null)
            {
                int numeroCartoniArticoloScelto = 0;
                foreach (RigaOrdine roXpromo in lroArticoliXpromo)
                {
                    // Full cartons are counted per row as floor(quantity / pieces per carton). For
                    // example, 30 pieces with 12 per carton give 2 cartons. Articles with no
                    // carton size (0 or less) add nothing.
                    decimal Qta_x_Cartone = GestioneArticolo.GetQtaXImballoCartone(Ambiente, roXpromo.art, IdImballoXscatola);
                    decimal cartoniAcquistati = 0;
                    if (Qta_x_Cartone > 0)
                    {
                        cartoniAcquistati = Math.Floor(roXpromo.QuantitaImputata / Qta_x_Cartone);
                        numeroCartoniArticoloScelto = numeroCartoniArticoloScelto + (int)cartoniAcquistati;
                    }
                }
                // Cartons from all eligible rows are added up. For example, rows of 30 and 25
                // pieces at 12 per carton give 2 + 2 = 4, which meets a QtaNecessaria of 4.
                if (numeroCartoniArticoloScelto >= rp.QtaNecessaria)
                {
                    risul = true;
                }
            }
            return risul;
        }

        /// <summary>
        /// verifico se ci sono righe omogenee analizzando anche esistenza di promozioni
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static List<RigaOrdine> GetRighePromozionabiliXTestataQuantitaCartoniOmaggioInerente(IAmbiente Ambiente, TestataOrdine to, RigaPromozioneXVisualizzazione RigaPromozione, List<RigaOrdine> lro, Listino ListinoBase, int IdImballoXscatola, bool? IsRigheConTalePromozione = null)
        {
            List<RigaOrdine> listaRigaOrdine = new List<RigaOrdine>();           
            foreach (RigaOrdine ro in lro)
            {
                // Here promotion codes are compared with the header code (testata.Codice), not
                // with the row code used by the assortment methods above.
                if (ro.CodicePromozione == RigaPromozione.testata.Codice)
                {
                    ro.PrezzaturaImputata = ro.PrezzaturaStandard.Clone() as Prezzatura;
                }
                else if (ro.IsRigaOmaggio && ro.CodicePromozione != RigaPromozione.testata.Codice && ro.IdRigaPromozione != RigaPromozione.riga.IdRiga)
                {
                    continue;
                }
                // Text rows, and rows whose global discount-or-surcharge value differs from 1
                // after the reset above, are excluded.
                if (ro.IsRigaTesto || ro.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale != 1)
                {
                    continue;
                }

                //Verificare se l'articolo non abbia prezzature con diversi listini
                if (Listino.isValorizzato(ListinoBase) && (ro.PrezzaturaImputata.ListinoUtilizzato != ListinoBase || ro.PrezzaturaImputata.PrezzoInValuta != ro.PrezzaturaStandard.PrezzoInValuta))
                {
                    continue;
                }

                bool ro_promozionabile = false;
                if (IsRigheConTalePromozione == null)
                {
                    // A free row has no promotion code and a null or zero IdRigaPromozione; both
                    // must hold, so a row with only an IdRigaPromozione is not free.
                    if ((string.IsNullOrEmpty(ro.CodicePromozione) && (ro.IdRigaPromozione == null || ro.IdRigaPromozione == 0)) || ro.CodicePromozione == RigaPromozione.testata.Codice)
                        ro_promozionabile = true;
                } 
                else if (IsRigheConTalePromozione == true)
                {
                    if (ro.CodicePromozione == RigaPromozione.testata.Codice)
                        ro_promozionabile = true;
                } 
                else if (string.IsNullOrEmpty(ro.CodicePromozione) && (ro.IdRigaPromozione == null || ro.IdRigaPromozione == 0))
                {
                    ro_promozionabile = true;
                }
                // Rows that pass the mode test are still checked against the promotion row by
                // IsRigaPromozionePotenzialmenteApplicabileARigaOrdine before they are added.
                if (ro_promozionabile && IsRigaPromozionePotenzialmenteApplicabileARigaOrdine(Ambiente, ro, RigaPromozione))
                {
                    listaRigaOrdine.Add(ro);
                }
            }            
            return listaRigaOrdine;
        }
        #endregion
    }
}

/*
 * Works out shipping-cost tiers from promotions and agent commissions for order rows, and
 * refreshes stock figures on a row. The two shipping methods run the same steps: build the full
 * row list, drop free-gift rows and size/colour parent rows, sum the net value, and pick the
 * promotion tier whose range holds that value. A free-port order then zeroes the shipping cost.
 * For commissions, GetScaglioneProvvigioneRiga finds the row's promotion, chooses one of two
 * lookup strategies from a parameter, stores the result on the row, and only then calls
 * ValorizzaAmmontareProvvigione, which reads what was just stored. RefreshDatiDaListaSaldi sums
 * stock balances by warehouse-use code.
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
        /// Returns true only when the order's net value falls inside a tier of the promotion tp.
        /// The out values carry the tier, its shipping cost, all promotion rows, the net total and
        /// the minimum amount. Example with tiers [0,100) costing 10 and [100,200) costing 5: a net
        /// total of 150 picks the second tier, sets shipping to 5 and returns true. A total of 250
        /// matches no tier, so it returns false with shipping 0, while the minimum amount is still
        /// reported as 100.
        /// </summary>
        public static Boolean GetDatiXTestataMinimoOrdineSpeseDiTrasportoGGSpedizione(IAmbiente Ambiente, TestataOrdine to, ref List<RigaOrdine> ListaRigheOrdineCorrente, List<RigaOrdine> ListaRigheNonInseriteInCarrello,
                                    TestataPromozione tp, out RigaPromozione RigaPromozioneScaglione, out decimal AmmontareSpeseDiTrasporto, out List<RigaPromozione> ListaRighePromozione, out decimal totaleDocumento, out decimal ImportoMinimoRichiesto)
        {
            Boolean retval = false;
            RigaPromozioneScaglione = null;
            List<RigaOrdine> ListaRigheOrdineCompleta = null;
            AmmontareSpeseDiTrasporto = 0;
            // With no current list the rows are read from the stored order. Otherwise they are
            // copied into a new list, so the filtering below never changes the caller's list.
            if (ListaRigheOrdineCorrente == null)
            {
                ListaRigheOrdineCompleta = GetRighe(Ambiente, to);
            }
            else
            { 
                ListaRigheOrdineCompleta = new List<RigaOrdine>();
                foreach (RigaOrdine ro in ListaRigheOrdineCorrente)
                {
                    ListaRigheOrdineCompleta.Add(ro);
                }
            }

            #region Gestione righe non inserite nel carrello per sopperire al mancato aggiornamento del db
            //In casi di ricalcoli di promozioni ed inserimento rapido di varianti come taglie
            //le righe inserite non ancora salvate non vengono sommate 
            //per cui sopperiamo con l'inserimento di ListaRigheNonInseriteInCarrello
            //che conterrà le righe non ancora inserite all'interno dell aCollection a causa delle condizioni
            //di evento Keypress sulle textbox
            if (ListaRigheNonInseriteInCarrello != null)
            {
                // Unsaved rows are appended after the current ones, so a row present in both lists
                // is counted twice.
                foreach (RigaOrdine rigaNonInserita in ListaRigheNonInseriteInCarrello)
                {
                    ListaRigheOrdineCompleta.Add(rigaNonInserita);
                }
            }
            #endregion Gestione righe non inserite nel carrello per sopperire al mancato aggiornamento del db

            // Free-gift rows are excluded from every total and from the tier choice.
            ListaRigheOrdineCompleta = ListaRigheOrdineCompleta.Where(x => x.IsRigaOmaggio == false).ToList();

            // A parent row is a row with no reference of its own that at least one size/colour row
            // points to through IdRigaDiRiferimento. Parent rows without such children are kept.
            List<RigaOrdine> lrMammeConFiglie = ListaRigheOrdineCompleta.Where(x =>
                                                                    x.IdRigaDiRiferimento == null &&
                                                                    ListaRigheOrdineCompleta.Any(y => y.IdRigaDiRiferimento == x.IdRiga && y.IsRigaConTagliaOColore == true)
                                                                ).ToList();

            // Parents are removed by IdRiga, so the value is summed over the variant rows and not
            // over the parent as well.
            ListaRigheOrdineCompleta = ListaRigheOrdineCompleta.Where(x => !lrMammeConFiglie.Any(y => x.IdRiga == y.IdRiga)).ToList();

            decimal ValoreTotaleDocumentoIvato = ListaRigheOrdineCompleta.Sum(x => x.PrezzaturaStandard.PrezzoInValuta * x.QuantitaImputata);

            // The tier is chosen on this net amount: display net price times imputed quantity,
            // summed over the remaining rows. An empty list gives 0.
            decimal ValoreTotaleDocumentoNetto = ListaRigheOrdineCompleta.Sum(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione * x.QuantitaImputata);

            //SCAGLIONI PROMOZIONE SPESE DI TRASPORTO
            List<RigaPromozione> lrp = Ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(tp.Codice);

            // The lower bound is inclusive and the upper bound exclusive. If ranges overlap, the
            // first matching row in the returned order wins.
            RigaPromozione rp = lrp.Where(x => x.TipoRiga == TipoRigaPromozione.PercentualeDiScontoAmmontare
                                        && ValoreTotaleDocumentoNetto >= x.AmmontareImportoMinimo &&
                                        ValoreTotaleDocumentoNetto < x.AmmontareImportoMinimo_2).FirstOrDefault();


            // The reported minimum is the upper bound of the tier with the lowest lower bound,
            // i.e. the value that must be reached to leave the first tier.
            RigaPromozione rpMinimoRichiesto = lrp.Where(x => x.TipoRiga == TipoRigaPromozione.PercentualeDiScontoAmmontare).OrderBy(y => y.AmmontareImportoMinimo).FirstOrDefault();

            if (rp != null)
            {
                retval = true;
                AmmontareSpeseDiTrasporto = rp.AmmontareSpeseDiTrasporto;
            }

            // The minimum stays 0 when the promotion has no amount-based rows.
            ImportoMinimoRichiesto = 0;
            if (rpMinimoRichiesto != null)
            {
                ImportoMinimoRichiesto = rpMinimoRichiesto.AmmontareImportoMinimo_2;
            }


            #region GESTIONE PORTO FRANCO
            // The port list is read only when there is a cost to cancel. An order whose port code
            // matches no port keeps its shipping cost.
            if (AmmontareSpeseDiTrasporto > 0)
            {
                Porto porto = Ambiente.ListinoDAL.GetListaPorti().Where(x => x.Codice == to.CodicePorto).FirstOrDefault();

                if (porto != null)
                {
                    if (porto.IsPortoFranco)
                    {
                        AmmontareSpeseDiTrasporto = 0;
                    }
                }
            }
            #endregion GESTIONE PORTO FRANCO

            // The net total is returned even when no tier matched.
            totaleDocumento = ValoreTotaleDocumentoNetto;
            RigaPromozioneScaglione = rp;
            ListaRighePromozione = lrp;
            return retval;
        }
        
        /// <summary>
        /// Runs the same steps as GetDatiXTestataMinimoOrdineSpeseDiTrasportoGGSpedizione and
        /// returns the same values for the same input. A change to the tier rules has to be made in
        /// both methods to keep them in step.
        /// </summary>
        public static Boolean GetDatiXTestataSpeseDiTrasporto(IAmbiente Ambiente, TestataOrdine to, ref List<RigaOrdine> ListaRigheOrdineCorrente, List<RigaOrdine> ListaRigheNonInseriteInCarrello,
                                    TestataPromozione tp, out RigaPromozione RigaPromozioneScaglione, out decimal AmmontareSpeseDiTrasporto, out List<RigaPromozione> ListaRighePromozione, out decimal totaleDocumento, out decimal ImportoMinimoRichiesto)
        {
            Boolean retval = false;
            RigaPromozioneScaglione = null;
            List<RigaOrdine> ListaRigheOrdineCompleta = null;
            AmmontareSpeseDiTrasporto = 0;
            // A null current list means the rows are loaded from the stored order. A non-null list
            // is copied, so the filters below leave the caller's list as it was.
            if (ListaRigheOrdineCorrente == null)
            {
                ListaRigheOrdineCompleta = GetRighe(Ambiente, to);
            }
            else
            {
                ListaRigheOrdineCompleta = new List<RigaOrdine>();
                foreach (RigaOrdine ro in ListaRigheOrdineCorrente)
                {
                    ListaRigheOrdineCompleta.Add(ro);
                }
            }

            #region Gestione righe non inserite nel carrello per sopperire al mancato aggiornamento del db
            //In casi di ricalcoli di promozioni ed inserimento rapido di varianti come taglie
            //le righe inserite non ancora salvate non vengono sommate 
            //per cui sopperiamo con l'inserimento di ListaRigheNonInseriteInCarrello
            //che conterrà le righe non ancora inserite all'interno dell aCollection a causa delle condizioni
            //di evento Keypress sulle textbox
            if (ListaRigheNonInseriteInCarrello != null)
            {
                foreach (RigaOrdine rigaNonInserita in ListaRigheNonInseriteInCarrello)
                {
                    ListaRigheOrdineCompleta.Add(rigaNonInserita);
                }
            }
            #endregion Gestione righe non inserite nel carrello per sopperire al mancato aggiornamento del db

            // Free-gift rows add nothing to the shipping threshold.
            ListaRigheOrdineCompleta = ListaRigheOrdineCompleta.Where(x => x.IsRigaOmaggio == false).ToList();

            // Parent rows that own at least one size/colour child are collected here so they can
            // be dropped next, leaving only the variants in the sum.
            List<RigaOrdine> lrMammeConFiglie = ListaRigheOrdineCompleta.Where(x =>
                                                                    x.IdRigaDiRiferimento == null &&
                                                                    ListaRigheOrdineCompleta.Any(y => y.IdRigaDiRiferimento == x.IdRiga && y.IsRigaConTagliaOColore == true)
                                                                ).ToList();

            ListaRigheOrdineCompleta = ListaRigheOrdineCompleta.Where(x => !lrMammeConFiglie.Any(y => x.IdRiga == y.IdRiga)).ToList();

            decimal ValoreTotaleDocumentoIvato = ListaRigheOrdineCompleta.Sum(x => x.PrezzaturaStandard.PrezzoInValuta * x.QuantitaImputata);

            // Net total = sum of display net price × imputed quantity. For example, 2 × 30 + 1 ×
            // 45 gives 105.
            decimal ValoreTotaleDocumentoNetto = ListaRigheOrdineCompleta.Sum(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione * x.QuantitaImputata);

            //SCAGLIONI PROMOZIONE SPESE DI TRASPORTO
            List<RigaPromozione> lrp = Ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(tp.Codice);

            // Tier ranges are [AmmontareImportoMinimo, AmmontareImportoMinimo_2). A total exactly
            // equal to an upper bound belongs to the next tier.
            RigaPromozione rp = lrp.Where(x => x.TipoRiga == TipoRigaPromozione.PercentualeDiScontoAmmontare 
                                        && ValoreTotaleDocumentoNetto >= x.AmmontareImportoMinimo && 
                                        ValoreTotaleDocumentoNetto < x.AmmontareImportoMinimo_2).FirstOrDefault();


            // Only amount-based rows are considered. The minimum reported is the upper bound of
            // the lowest tier.
            RigaPromozione rpMinimoRichiesto = lrp.Where(x => x.TipoRiga == TipoRigaPromozione.PercentualeDiScontoAmmontare).OrderBy(y => y.AmmontareImportoMinimo).FirstOrDefault();

            if (rp != null)
            {
                retval = true;
                AmmontareSpeseDiTrasporto = rp.AmmontareSpeseDiTrasporto;
            }

            ImportoMinimoRichiesto = 0;
            if (rpMinimoRichiesto != null)
            {
                ImportoMinimoRichiesto = rpMinimoRichiesto.AmmontareImportoMinimo_2;
            }
           

            #region GESTIONE PORTO FRANCO
            // The free-port check runs only when the chosen tier carries a positive shipping cost.
            if (AmmontareSpeseDiTrasporto > 0)
            {
                Porto porto = Ambiente.ListinoDAL.GetListaPorti().Where(x => x.Codice == to.CodicePorto).FirstOrDefault();

                if (porto != null)
                {
                    if (porto.IsPortoFranco)
                    {
                        AmmontareSpeseDiTrasporto = 0;
                    }
                }
            }
            #endregion GESTIONE PORTO FRANCO

            totaleDocumento = ValoreTotaleDocumentoNetto;
            RigaPromozioneScaglione = rp;
            ListaRighePromozione = lrp;
            return retval;
        }

        /// <summary>
        /// A null row returns null and changes nothing. Otherwise the result is also written to
        /// Riga.Provvigione before ValorizzaAmmontareProvvigione runs, because that method reads
        /// the percentage from Riga.Provvigione.
        /// </summary>
        public static RigaProvvigioneXRigaOrdine GetScaglioneProvvigioneRiga(IAmbiente Ambiente, TestataOrdine testata, RigaOrdine Riga, Boolean IsProvvigioneCalcolataSoloSePresentePromozione)
        {
            RigaProvvigioneXRigaOrdine rpx = null;
            if (Riga != null)
            {
                RigaPromozioneXVisualizzazione rpxv = GetRigaPromozioneDaRigaOrdine(Ambiente, testata, Riga);
                
                // This parameter chooses between a lookup of commission records by discount
                // percentage and the promotion-first logic of GetRigaProvvigioneXRigaOrdine.
                if (Ambiente.ParametriDAL.IsCalcoloProvvigioniXTipoRecord == true)
                {
                    rpx = GetRigaProvvigioneXRigaOrdineXTipoRecord(Ambiente, testata, Riga, IsProvvigioneCalcolataSoloSePresentePromozione, rpxv);
                }
                else
                {
                    rpx = GetRigaProvvigioneXRigaOrdine(Ambiente, testata, Riga, IsProvvigioneCalcolataSoloSePresentePromozione, rpxv);
                }

                Riga.Provvigione = rpx;

                // Both strategies build a new object, so ValoreDefinitivo is normally filled in.
                // It stays 0 when the percentage is 0 or the row type is excluded.
                if (Riga.Provvigione != null)
                {
                    Riga.Provvigione.ValoreDefinitivo = ValorizzaAmmontareProvvigione(Ambiente, testata, Riga);
                }
            }
                       
            return rpx;
        }

        /// <summary>
        /// Always returns a new object. When no record matches, its percentages keep their default
        /// values.
        /// </summary>
        private static RigaProvvigioneXRigaOrdine GetRigaProvvigioneXRigaOrdineXTipoRecord(IAmbiente ambiente, TestataOrdine testata, RigaOrdine riga, bool isProvvigioneCalcolataSoloSePresentePromozione, RigaPromozioneXVisualizzazione promozione)
        {
            RigaProvvigioneXRigaOrdine retval = new RigaProvvigioneXRigaOrdine();

            Decimal PercentualeScontoRicarico;

            // A forced net price turns the net/standard ratio into a signed percentage. For
            // example, net 80 against standard 100 gives 0.8, and 0.8 × 100 − 100 gives −20. A
            // zero standard price would divide by zero, so it falls back to the global discount
            // factor.
            if (riga.PrezzaturaImputata.IsPrezzoNettoForzato && riga.PrezzaturaStandard.PrezzoInValuta != 0)
            {
                PercentualeScontoRicarico = riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione / riga.PrezzaturaStandard.PrezzoInValuta;
                PercentualeScontoRicarico = Math.Round(PercentualeScontoRicarico * 100 - 100, 6);
            }
            else 
            {
                // The global discount is a multiplier, so 0.9 becomes −10, a 10% discount, and
                // 1.05 becomes +5, a markup.
                PercentualeScontoRicarico = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;
                PercentualeScontoRicarico = Math.Round(PercentualeScontoRicarico * 100 - 100, 6);
            }

            // The order's pricing date is passed as both bounds of the validity window. The record
            // kept has the lowest IdOrdinamento, then the latest start date, then the earliest end
            // date.
            RecordDatiProvvigione recordFound = ambiente.DocumentoDAL.GetListaRecordDatiXProvvigione(testata.CodiceInternoAgente, PercentualeScontoRicarico, null,
                                                                                                            testata.ClienteDoc.CodiceInterno, testata.ClienteDoc.CategoriaProvvigionale,
                                                                                                            riga.PrezzaturaImputata.ListinoUtilizzato, riga.art.CodiceInterno, riga.art.CodiceCategoriaProvvigionale,
                                                                                                            testata.DataPrezzatura, testata.DataPrezzatura)
                                                                                                            .OrderBy(x => x.IdOrdinamento)
                                                                                                            .ThenByDescending(x => x.DataInizioUtilizzo)
                                                                                                            .ThenBy(x => x.DataFineUtilizzo)
                                                                                                            .ToList()
                                                                                                            .FirstOrDefault();

            if (recordFound != null)
            {
                //Ipotizando 2 righe di #IDOrdinamento e #IDTagOrdinamento diversi ma con stesso Sconto o Ricarico
                //nel momento in cui viene effettuata la ricerca è possibile ottenere un cache ambiguity tra le righe

                //Per cui vado a settare a "0" i campi IDRiga e IDTestata per evitare la sopradetta ambiguità
                retval.IdRiga = 0;
                // Zeroing IdTestata differs from how GetRigaProvvigioneXRigaOrdine uses that
                // field: there, IdTestata 0 after a DAL lookup means nothing was found.
                retval.IdTestata = 0;

                retval.PercentualeProvvigioneAgente = recordFound.ProvvigioneAgente;
                retval.PercentualeScontoMaxScaglione = recordFound.PercentualeScontoMaxScaglione;
            }
            
            return retval;
        }

        /// <summary>
        /// Without a promotion and with IsProvvigioneCalcolataSoloSePresentePromozione set, the
        /// object is returned with default percentages.
        /// </summary>
        private static RigaProvvigioneXRigaOrdine GetRigaProvvigioneXRigaOrdine(IAmbiente Ambiente, TestataOrdine testata, RigaOrdine Riga, Boolean IsProvvigioneCalcolataSoloSePresentePromozione, RigaPromozioneXVisualizzazione Promozione)
        {
            RigaProvvigioneXRigaOrdine rpx = new RigaProvvigioneXRigaOrdine();

            // A promotion always sets the commission and puts the maximum discount tier at 0.
            if (Promozione != null)
            {
                rpx.IdTestata = 0;
                rpx.IdRiga = 0;

                // For class-group promotions the percentage comes back through the last ref
                // argument of the family minimum-order calculation. The other ref values are local
                // and are discarded.
                if (Promozione.riga.TipoPromozione == TipoTestataPromozione.GRUPPO_DI_CLASSE)
                {
                    Listino listinoBasePromozioni = Ambiente.ParametriDAL.ListinoBaseXPromozioni;
                    decimal scontoRicaricoGlobalePromozione = 0;
                    List<RigaOrdine> righeInPerditaRiportate = new List<RigaOrdine>();
                    List<RigaOrdine> righeCalcolateInBasePerditaRiportata = new List<RigaOrdine>();
                    Boolean isPresentePerditaRiportata = false;
                    decimal PercentualeProvvigioneAgenteImputata = 0;

                    GetDatiXRigaPrezzoNettoImportoMinimoOrdineFamiglia(Ambiente, testata, Riga, ref righeInPerditaRiportate,
                                                                        null, Promozione.riga.Codice, ref listinoBasePromozioni,
                                                                        ref scontoRicaricoGlobalePromozione, ref Promozione,
                                                                        ref righeCalcolateInBasePerditaRiportata,
                                                                        ref isPresentePerditaRiportata, ref PercentualeProvvigioneAgenteImputata);

                    rpx.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteImputata;
                }
                else
                {
                    rpx.PercentualeProvvigioneAgente = Promozione.riga.ProvvigioneAgente;
                }
                rpx.PercentualeScontoMaxScaglione = 0.0M;
            }
            else if (IsProvvigioneCalcolataSoloSePresentePromozione == false)
            {
                // A commission already on the row's pricing takes priority over any lookup.
                if (Riga.PrezzaturaImputata.PercentualeProvvigioneAgente != 0.0M)
                {
                    rpx.PercentualeProvvigioneAgente = Riga.PrezzaturaImputata.PercentualeProvvigioneAgente;
                }
                else
                { 
                    decimal? PercentualeScontoRicarico = null;

                    // Same percentage conversion as in the record-based lookup. A 0.75 ratio gives
                    // −25.
                    if (Riga.PrezzaturaImputata.IsPrezzoNettoForzato && Riga.PrezzaturaStandard.PrezzoInValuta != 0)
                    {
                        PercentualeScontoRicarico = Riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione / Riga.PrezzaturaStandard.PrezzoInValuta;                        
                        PercentualeScontoRicarico = Math.Round((PercentualeScontoRicarico ?? 0) * 100 - 100, 6);
                    }
                    else
                    {
                        PercentualeScontoRicarico = Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;                        
                        PercentualeScontoRicarico = Math.Round((PercentualeScontoRicarico ?? 0) * 100 - 100, 6);
                    }
                    rpx = Ambiente.DocumentoDAL.GetRigaProvvigione(testata.CodiceInternoAgente, Riga.art.CodiceCategoriaProvvigionale, testata.DataPrezzatura, Riga.QuantitaImputata, PercentualeScontoRicarico);
                
                    // An IdTestata of 0 means the agent-specific lookup found nothing, so it is
                    // retried with agent code "0" and the same category, date, quantity and
                    // percentage.
                    if (rpx.IdTestata == 0)
                    {
                        rpx = Ambiente.DocumentoDAL.GetRigaProvvigione("0", Riga.art.CodiceCategoriaProvvigionale, testata.DataPrezzatura, Riga.QuantitaImputata, PercentualeScontoRicarico);
                    }
                }
            }
            return rpx;
        }

        /// <summary>
        /// Returns 0 for a null row, a missing or zero commission, or a row type whose
        /// FlagTipoMerce is not "O".
        /// </summary>
        public static decimal ValorizzaAmmontareProvvigione(IAmbiente Ambiente, TestataOrdine Testata, RigaOrdine Riga)
        {
            decimal retVal = 0.0M;
            if (Riga != null)
            {
                // Only the first row type returned for the document's cause and the row's type is
                // checked. An empty result would throw.
                TipoRiga tipoRigaXCausaleDoc = Ambiente.DocumentoDAL.GetTipiRigaXCausaleDocumento(Testata.PkDocDefinitivo.CausaleDocumento, false, Riga.TipoRiga)[0];
                //COIN-712 Se e` una riga di tipo spesa di trasporto, non devo calcolare alcuna provvigione
                if (Riga.Provvigione != null && Riga.Provvigione.PercentualeProvvigioneAgente != 0.0M &&
                    tipoRigaXCausaleDoc.FlagTipoMerce.Equals("O"))
                {
                    decimal PercentualeScontoRicarico = 0;

                    // Unlike the lookups, the factor is used here as a multiplier, not turned into
                    // a percentage.
                    if (Riga.PrezzaturaImputata.IsPrezzoNettoForzato && Riga.PrezzaturaStandard.PrezzoInValuta != 0)
                    {
                        PercentualeScontoRicarico = Riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione / Riga.PrezzaturaStandard.PrezzoInValuta;
                    }
                    else
                    {
                        PercentualeScontoRicarico = Riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;
                    }

                    // Rounding is applied at each step. The price is rounded to the currency's
                    // price decimals, then multiplied by quantity and factor and rounded to value
                    // decimals, then multiplied by the header's global factor and rounded again.
                    // For example, price 10, quantity 3, factor 0.8 and header factor 1 give 24.
                    // With a 5% commission this gives 24 × 0.05 = 1.20.
                    retVal = Math.Round(Math.Round(Math.Round( Riga.PrezzaturaImputata.Prezzo,
                                                               Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXPrezzo) * Riga.QuantitaImputata * PercentualeScontoRicarico,
                                                Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore) * Testata.GrigliaScontiTestata.ScontoORicaricaGlobale,
                                           Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                    //qui devo trasformare il valore finale in percentuale
                    retVal = Math.Round(retVal * (Riga.Provvigione.PercentualeProvvigioneAgente / 100), Testata.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Overwrites QuantitaInArrivo and Disponibilita on the row from the given balances. Empty
        /// balances give 0 for both.
        /// </summary>
        public static void RefreshDatiDaListaSaldi(IAmbiente ambiente, RigaOrdine rigaOrdine, List<Saldo> listaSaldi)
        {
            // Incoming quantity is the stock of every balance with use code "ACME", whatever the
            // point of sale.
            rigaOrdine.QuantitaInArrivo = listaSaldi.Where(x => x.CodiceUsoMagazzino.Equals("ACME")).Sum(s => s.ValoreGiacenza);

            List<string> listaPuntiVendita = GestioneLogistica.GetListaPVVisibili(ambiente).Select(i => i.Codice).ToList();
            // When at least one point of sale is visible, availability counts only "PRIN" balances
            // at those points of sale.
            if (listaPuntiVendita?.Any() == true)
            {
                rigaOrdine.Disponibilita = listaSaldi.Where(x => x.CodiceUsoMagazzino.Equals("PRIN") && listaPuntiVendita.Contains((x.CodicePuntoVendita))).Sum(s => s.ValoreDisponibilita);
            }
            else
            {
                // With no visible points of sale, every "PRIN" balance is counted.
                rigaOrdine.Disponibilita = listaSaldi.Where(x => x.CodiceUsoMagazzino.Equals("PRIN")).Sum(s => s.ValoreDisponibilita);
            }
        }
    }
}

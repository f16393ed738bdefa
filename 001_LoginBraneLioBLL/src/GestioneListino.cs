/*
 * Prices a sales line for an article and a customer by walking an ordered cascade of price lists
 * and discount sources, then layering VAT, contract, promotion, header and address discounts on
 * top of the result. Around that core sit static helpers for customer defaults (VAT, currency,
 * payment mode, price lists), contract and promotion lookups, maximum-discount and minimum-price
 * checks, and currency conversion. No state is kept between calls: each method reads data through
 * the IAmbiente it receives or through Ambiente.ambienteCorrente. GetPrezzatura is the hub, and
 * the packaging, promotion and reference-list helpers call back into it with adjusted payment
 * info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entity = Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    /// <summary>
    /// Holds only static methods and no fields, so results depend only on the arguments and on what
    /// the data-access objects return at call time.
    /// </summary>
    public class GestioneListino
    {
        /// <summary>
        /// Builds a Prezzatura step by step in prTrovata. Lists are tried in this order:
        /// promotional, personalized, the list linked to the customer's discounts (also with the
        /// reference discount category), the customer-article discount list, per-record pricing,
        /// the base list, then the super-base list from parameters. Apart from per-record pricing,
        /// the first accepted list with a positive PrezzoInValuta supplies the price and ends the
        /// list search. The grid and the agent commission are each kept from the first source
        /// offering them, so the three can come from different places. A list counts only when its
        /// currency code equals the payment's.
        /// </summary>
        public static Entity.Prezzatura GetPrezzatura(IAmbiente Ambiente, Entity.Articolo pArticolo, Entity.Cliente pCliente
                                                    , Entity.Indirizzo pIndirizzoSoggetto, Entity.InfoPagamento pInfoPagamentoCliente
                                                    , DateTime pDataPrezzatura, decimal pQuantita
                                                    , bool pIsValorizzaIVA
                                                    , Entity.IVA pTestataIVA, string IdContratto
                                                    , Entity.RigaPromozioneXVisualizzazione promo
                                                    , Entity.GrigliaSconti GrigliaScontiTestata)
        {
            // Read once here because the same code is tested again in the customer-article step,
            // where code "EQ" folds the discounts into the price.
            string CodiceInstallazione = Ambiente.UtilityDAL.GetCodiceInstallazione();
            // For installation "LM3110" the whole cascade is replaced by GetPrezzaturaMidenor,
            // which reads only the base list.
            if (CodiceInstallazione == "LM3110")
            {
                return GetPrezzaturaMidenor(Ambiente, pArticolo, pCliente, pIndirizzoSoggetto, pInfoPagamentoCliente, pDataPrezzatura, pQuantita, pIsValorizzaIVA, pTestataIVA, IdContratto, promo, GrigliaScontiTestata);
            }
            // A promotion of type ScontoAddizionaleMasterSlave_TestataSlave is treated as no
            // promotion, so the line goes through the full cascade. For any other promotion most
            // list steps are skipped, and the price can only come from per-record pricing or the
            // base list. promo.testata must not be null whenever promo is given.
            bool isPromo = (promo != null)
                         ? (promo.testata.TipoPromozione == Entity.TipoTestataPromozione.ScontoAddizionaleMasterSlave_TestataSlave ? false : true)
                         : false;
            // With a contract, the list and customer grids found by the cascade are not adopted.
            // Per-record pricing and the base-list fallback grid do not test this flag. The
            // contract's own grid then replaces the line grid, unless the line is a promotion.
            bool isContrattoApplicato = Entity.TestataContratto.IsIdValorizzato(IdContratto);
            //verifico se devo andare a prendermi dati dall'indirizzo di sede legale oppre da quello del doc.
            if (Ambiente.ParametriDAL.IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente)
            {
                // Overwrites the argument, so every later lookup (customer discounts, VAT, header
                // and address discounts, the commission override) uses the legal seat instead of
                // the document address. pCliente must not be null here.
                pIndirizzoSoggetto = pCliente.IndirizzoSedeLegale;
            }
            // Once true, later sources may still be queried, but they no longer replace
            // ScontiORicaricheTrovata.
            bool isScontiTrovati = false;
            // Same rule for the commission: the first source with a commission wins and later ones
            // are ignored.
            bool isVengiDaListinoXProvvigioni = false;
            bool isPrezzoTrovato = false;
            // Gates every later list step. It is set only when a list yields a positive
            // PrezzoInValuta or when per-record pricing reports a price.
            bool isValoreListinoTrovato = false;
            // True only when the price came from the promotional or personalized list. In zero-row
            // header mode such lines do not receive the customer's header discounts.
            bool isPrezzaturaSpeciale = false;

            // Accumulated grid and commission. They are copied into prTrovata whenever a step
            // accepts a price. The contract, promotion and header steps further down may still
            // replace or extend the grid.
            Entity.GrigliaSconti ScontiORicaricheTrovata = new Entity.GrigliaSconti();
            decimal PercentualeProvvigioneAgenteTrovata = 0;
            // Result object filled field by field. PrezzaturaBusinessOne writes into this same
            // instance rather than returning a new one.
            Entity.Prezzatura prTrovata = new Entity.Prezzatura();

            // Step 1, the promotional list: skipped in per-record mode and for promotion lines. A
            // list in another currency is ignored entirely, including its discounts and
            // commission.
            if (Ambiente.ParametriDAL.IsPrezzaturaConScontiXTipoRecord == false &&
                Entity.Listino.isValorizzato(pInfoPagamentoCliente.ListinoPromozionale) &&
                !isPromo)
            {
                // GetInfoListino returns IsTrovato false when the article has no current row in
                // the list for the date, so every step tests IsTrovato before reading other
                // fields.
                Entity.InfoListino pListinoPromo = GetInfoListino(Ambiente, pArticolo, pInfoPagamentoCliente.ListinoPromozionale, pDataPrezzatura, pQuantita);

                if (pListinoPromo.IsTrovato && pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pListinoPromo.ValutaListino.Codice)
                {
                    //Gestione sconti
                    if (pListinoPromo.ScontiORicariche.IsScontiValidi() && !isContrattoApplicato)
                    {
                        // The grid is adopted only when IsScontiValidi holds and no contract
                        // applies. An invalid grid leaves the search open for later sources.
                        isScontiTrovati = true;
                        ScontiORicaricheTrovata = pListinoPromo.ScontiORicariche;
                    }

                    //Gestione Provvigioni
                    if (pListinoPromo.PercentualeProvvigioneAgente != 0)
                    {
                        // The commission here counts when it is non-zero, negative values
                        // included. The customer-discount steps accept only a strictly positive
                        // pPag.
                        isVengiDaListinoXProvvigioni = true;
                        PercentualeProvvigioneAgenteTrovata = pListinoPromo.PercentualeProvvigioneAgente;
                    }
                    //gestione prezzo
                    if (pListinoPromo.PrezzoInValuta > 0)
                    {
                        // A list with discounts but a zero price still contributes those discounts
                        // and its commission, and the cascade goes on looking for a price. The
                        // same block of fields is copied in every step, so a new Prezzatura field
                        // has to be added to each copy. The commission and grid copied are the
                        // accumulated ones, not necessarily this list's.
                        prTrovata.ListinoUtilizzato = pInfoPagamentoCliente.ListinoPromozionale;
                        prTrovata.Prezzo = pListinoPromo.Prezzo;
                        prTrovata.PrezzoInValuta = pListinoPromo.PrezzoInValuta;
                        prTrovata.PrezzoInEuro = pListinoPromo.PrezzoInEuro;
                        prTrovata.QtaMoltiplicatorePrezzo = pListinoPromo.QtaMoltiplicatorePrezzo;
                        prTrovata.PrezzoXQtaMoltiplicata = pListinoPromo.PrezzoXQtaMoltiplicata;
                        prTrovata.IsPrezzoNetto = pListinoPromo.IsPrezzoNetto;
                        prTrovata.IsScontiBloccati = pListinoPromo.IsScontiBloccati;
                        prTrovata.ScontoMassimoListino = pListinoPromo.ScontoMassimoListino;

                        prTrovata.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteTrovata;
                        prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                        prTrovata.CodiceArticoloXRiferimentoListino = pListinoPromo.CodiceArticoloXRiferimentoListino;
                        prTrovata.PrezzoXArticoloRiferimentoListino = pListinoPromo.PrezzoXArticoloRiferimentoListino;
                        prTrovata.PrezzoInValutaXArticoloRiferimentoListino = pListinoPromo.PrezzoInValutaXArticoloRiferimentoListino;
                        prTrovata.PrezzoInEuroXArticoloRiferimentoListino = pListinoPromo.PrezzoInEuroXArticoloRiferimentoListino;
                        // Marks the price as found, which stops all later list steps, and as
                        // special, which later blocks the zero-row header discounts.
                        isValoreListinoTrovato = true;
                        isPrezzaturaSpeciale = true;
                    }
                }
            }

            // Step 2, the personalized list. Unlike step 1, it also runs in per-record mode,
            // before per-record pricing.
            if (!isValoreListinoTrovato &&
                !isPromo &&
                Entity.Listino.isValorizzato(pInfoPagamentoCliente.ListinoPersonalizzato))
            {
                // Same currency gate as step 1: a personalized list in another currency
                // contributes nothing.
                Entity.InfoListino pListinoPers = GetInfoListino(Ambiente, pArticolo, pInfoPagamentoCliente.ListinoPersonalizzato, pDataPrezzatura, pQuantita);

                if (pListinoPers.IsTrovato && pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pListinoPers.ValutaListino.Codice)
                {
                    //Gestione sconti
                    if (isScontiTrovati == false && !isContrattoApplicato)
                    {
                        if (pListinoPers.ScontiORicariche.IsScontiValidi())
                        {
                            // Only reached when no earlier source supplied a valid grid, so a
                            // promotional-list grid outranks this one.
                            isScontiTrovati = true;
                            ScontiORicaricheTrovata = pListinoPers.ScontiORicariche;
                        }
                    }

                    //Gestione Provvigioni
                    if (isVengiDaListinoXProvvigioni == false)
                    {
                        if (pListinoPers.PercentualeProvvigioneAgente != 0)
                        {
                            isVengiDaListinoXProvvigioni = true;
                            PercentualeProvvigioneAgenteTrovata = pListinoPers.PercentualeProvvigioneAgente;
                        }
                    }

                    //gestione prezzo
                    if (pListinoPers.PrezzoInValuta > 0)
                    {
                        prTrovata.ListinoUtilizzato = pInfoPagamentoCliente.ListinoPersonalizzato;
                        prTrovata.Prezzo = pListinoPers.Prezzo;

                        prTrovata.PrezzoInValuta = pListinoPers.PrezzoInValuta;
                        prTrovata.PrezzoInEuro = pListinoPers.PrezzoInEuro;
                        prTrovata.QtaMoltiplicatorePrezzo = pListinoPers.QtaMoltiplicatorePrezzo;
                        prTrovata.PrezzoXQtaMoltiplicata = pListinoPers.PrezzoXQtaMoltiplicata;
                        prTrovata.IsPrezzoNetto = pListinoPers.IsPrezzoNetto;
                        prTrovata.IsScontiBloccati = pListinoPers.IsScontiBloccati;
                        prTrovata.ScontoMassimoListino = pListinoPers.ScontoMassimoListino;

                        prTrovata.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteTrovata;
                        prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                        prTrovata.CodiceArticoloXRiferimentoListino = pListinoPers.CodiceArticoloXRiferimentoListino;
                        prTrovata.PrezzoXArticoloRiferimentoListino = pListinoPers.PrezzoXArticoloRiferimentoListino;
                        prTrovata.PrezzoInValutaXArticoloRiferimentoListino = pListinoPers.PrezzoInValutaXArticoloRiferimentoListino;
                        prTrovata.PrezzoInEuroXArticoloRiferimentoListino = pListinoPers.PrezzoInEuroXArticoloRiferimentoListino;
                        isValoreListinoTrovato = true;
                        isPrezzaturaSpeciale = true;
                    }
                }
            }

            // Step 3: customer discounts are looked up through GetScontiCliente by the article's
            // sale discount category and brand. A hit may return a grid, a commission and a linked
            // price list, each handled separately below.
            if (Ambiente.ParametriDAL.IsPrezzaturaConScontiXTipoRecord == false && isValoreListinoTrovato == false && !isPromo)
            {
                // Fresh holders for the ref outputs of GetScontiCliente: an empty grid, zero
                // commission and an empty list.
                Entity.GrigliaSconti pGS = new Entity.GrigliaSconti();
                decimal pPag = 0;
                Entity.Listino pLis = new Entity.Listino();

                if (GetScontiCliente(Ambiente, pArticolo.CodiceCategoriaScontoVendita, pArticolo.CodiceMarca, pCliente, pIndirizzoSoggetto, pDataPrezzatura, ref pGS, ref pPag, ref pLis))
                {

                    // As in the list steps, the grid is adopted only while no grid has been found
                    // and no contract applies.
                    if (isScontiTrovati == false && !isContrattoApplicato)
                    {
                        if (pGS.IsScontiValidi())
                        {
                            ScontiORicaricheTrovata = pGS;
                            isScontiTrovati = true;
                        }
                    }

                    if (isVengiDaListinoXProvvigioni == false)
                    {
                        // A commission from this source must be strictly positive.
                        if (pPag > 0)
                        {
                            PercentualeProvvigioneAgenteTrovata = pPag;
                            isVengiDaListinoXProvvigioni = true;
                        }
                    }

                    // The list returned with the customer discounts is priced like any other list,
                    // with the same currency check, and is recorded as the used list.
                    if (Entity.Listino.isValorizzato(pLis))
                    {
                        Entity.InfoListino pListinoCliente = GetInfoListino(Ambiente, pArticolo, pLis, pDataPrezzatura, pQuantita);

                        if (pListinoCliente.IsTrovato)
                        {
                            if (pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pListinoCliente.ValutaListino.Codice)
                            {
                                if (isScontiTrovati == false && !isContrattoApplicato)
                                {
                                    if (pListinoCliente.ScontiORicariche.IsScontiValidi())
                                    {
                                        isScontiTrovati = true;
                                        ScontiORicaricheTrovata = pListinoCliente.ScontiORicariche;
                                    }
                                }

                                if (isVengiDaListinoXProvvigioni == false)
                                {
                                    if (pListinoCliente.PercentualeProvvigioneAgente != 0)
                                    {
                                        isVengiDaListinoXProvvigioni = true;
                                        PercentualeProvvigioneAgenteTrovata = pListinoCliente.PercentualeProvvigioneAgente;
                                    }
                                }

                                if (pListinoCliente.PrezzoInValuta > 0)
                                {
                                    prTrovata.ListinoUtilizzato = pLis;
                                    prTrovata.Prezzo = pListinoCliente.Prezzo;

                                    prTrovata.PrezzoInValuta = pListinoCliente.PrezzoInValuta;
                                    prTrovata.PrezzoInEuro = pListinoCliente.PrezzoInEuro;
                                    prTrovata.QtaMoltiplicatorePrezzo = pListinoCliente.QtaMoltiplicatorePrezzo;
                                    prTrovata.PrezzoXQtaMoltiplicata = pListinoCliente.PrezzoXQtaMoltiplicata;
                                    prTrovata.IsPrezzoNetto = pListinoCliente.IsPrezzoNetto;
                                    prTrovata.IsScontiBloccati = pListinoCliente.IsScontiBloccati;
                                    prTrovata.ScontoMassimoListino = pListinoCliente.ScontoMassimoListino;

                                    prTrovata.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteTrovata;
                                    prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                                    prTrovata.CodiceArticoloXRiferimentoListino = pListinoCliente.CodiceArticoloXRiferimentoListino;
                                    prTrovata.PrezzoXArticoloRiferimentoListino = pListinoCliente.PrezzoXArticoloRiferimentoListino;
                                    prTrovata.PrezzoInValutaXArticoloRiferimentoListino = pListinoCliente.PrezzoInValutaXArticoloRiferimentoListino;
                                    prTrovata.PrezzoInEuroXArticoloRiferimentoListino = pListinoCliente.PrezzoInEuroXArticoloRiferimentoListino;
                                    isValoreListinoTrovato = true;
                                }
                            }
                        }
                    }

                    // Still inside step 3, and only when the discount lookup succeeded: if the
                    // linked list gave no price, the payment's base list is tried here. This early
                    // base-list attempt does not mark the pricing as special.
                    if (isValoreListinoTrovato == false && prTrovata.PrezzoInValuta == 0 && Entity.Listino.isValorizzato(pInfoPagamentoCliente.ListinoBase))
                    {
                        Entity.InfoListino pListino = GetInfoListino(Ambiente, pArticolo, pInfoPagamentoCliente.ListinoBase, pDataPrezzatura, pQuantita);
                        if (pListino.IsTrovato)
                        {
                            if (pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pListino.ValutaListino.Codice)
                            {
                                if (isScontiTrovati == false && !isContrattoApplicato)
                                {
                                    if (pListino.ScontiORicariche.IsScontiValidi())
                                    {
                                        isScontiTrovati = true;
                                        ScontiORicaricheTrovata = pListino.ScontiORicariche;
                                    }
                                }

                                if (isVengiDaListinoXProvvigioni == false)
                                {
                                    if (pListino.PercentualeProvvigioneAgente != 0)
                                    {
                                        isVengiDaListinoXProvvigioni = true;
                                        PercentualeProvvigioneAgenteTrovata = pListino.PercentualeProvvigioneAgente;
                                    }
                                }
                                //gestione prezzo
                                if (pListino.PrezzoInValuta > 0)
                                {
                                    prTrovata.ListinoUtilizzato = pInfoPagamentoCliente.ListinoBase;
                                    prTrovata.Prezzo = pListino.Prezzo;

                                    prTrovata.PrezzoInValuta = pListino.PrezzoInValuta;
                                    prTrovata.PrezzoInEuro = pListino.PrezzoInEuro;
                                    prTrovata.QtaMoltiplicatorePrezzo = pListino.QtaMoltiplicatorePrezzo;
                                    prTrovata.PrezzoXQtaMoltiplicata = pListino.PrezzoXQtaMoltiplicata;
                                    prTrovata.IsPrezzoNetto = pListino.IsPrezzoNetto;
                                    prTrovata.IsScontiBloccati = pListino.IsScontiBloccati;
                                    prTrovata.ScontoMassimoListino = pListino.ScontoMassimoListino;

                                    prTrovata.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteTrovata;
                                    prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                                    prTrovata.CodiceArticoloXRiferimentoListino = pListino.CodiceArticoloXRiferimentoListino;
                                    prTrovata.PrezzoXArticoloRiferimentoListino = pListino.PrezzoXArticoloRiferimentoListino;
                                    prTrovata.PrezzoInValutaXArticoloRiferimentoListino = pListino.PrezzoInValutaXArticoloRiferimentoListino;
                                    prTrovata.PrezzoInEuroXArticoloRiferimentoListino = pListino.PrezzoInEuroXArticoloRiferimentoListino;
                                    isValoreListinoTrovato = true;
                                }
                            }
                        }

                    }
                }
            }

            // Step 4 repeats step 3 with the reference sale discount category from
            // GetCategoriaScontoVenditaDiRiferimento, but without the base-list fallback.
            if (Ambiente.ParametriDAL.IsPrezzaturaConScontiXTipoRecord == false && isValoreListinoTrovato == false && !isPromo)
            {
                string pCodiceCategoriaScontoVenditaDiRiferimento = Ambiente.ListinoDAL.GetCategoriaScontoVenditaDiRiferimento(pArticolo.CodiceCategoriaScontoVendita);
                Entity.GrigliaSconti pGS = new Entity.GrigliaSconti();
                decimal pPag = 0;
                Entity.Listino pLis = new Entity.Listino();

                // The brand-only and generic attempts inside GetScontiCliente pass "0" as the
                // category, so they send the same queries as in step 3.
                if (GetScontiCliente(Ambiente, pCodiceCategoriaScontoVenditaDiRiferimento, pArticolo.CodiceMarca, pCliente, pIndirizzoSoggetto, pDataPrezzatura, ref pGS, ref pPag, ref pLis))
                {
                    if (isScontiTrovati == false && !isContrattoApplicato)
                    {
                        if (pGS.IsScontiValidi())
                        {
                            ScontiORicaricheTrovata = pGS;
                            isScontiTrovati = true;
                        }
                    }

                    if (isVengiDaListinoXProvvigioni == false)
                    {
                        if (pPag > 0)
                        {
                            PercentualeProvvigioneAgenteTrovata = pPag;
                            isVengiDaListinoXProvvigioni = true;
                        }
                    }

                    if (Entity.Listino.isValorizzato(pLis))
                    {
                        Entity.InfoListino pListinoCliente = GetInfoListino(Ambiente, pArticolo, pLis, pDataPrezzatura, pQuantita);

                        if (pListinoCliente.IsTrovato)
                        {
                            if (pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pListinoCliente.ValutaListino.Codice)
                            {
                                if (isScontiTrovati == false && !isContrattoApplicato)
                                {
                                    if (pListinoCliente.ScontiORicariche.IsScontiValidi())
                                    {
                                        isScontiTrovati = true;
                                        ScontiORicaricheTrovata = pListinoCliente.ScontiORicariche;
                                    }
                                }

                                if (isVengiDaListinoXProvvigioni == false)
                                {
                                    if (pListinoCliente.PercentualeProvvigioneAgente != 0)
                                    {
                                        isVengiDaListinoXProvvigioni = true;
                                        PercentualeProvvigioneAgenteTrovata = pListinoCliente.PercentualeProvvigioneAgente;
                                    }
                                }

                                if (pListinoCliente.PrezzoInValuta > 0)
                                {
                                    prTrovata.ListinoUtilizzato = pLis;
                                    prTrovata.Prezzo = pListinoCliente.Prezzo;

                                    prTrovata.PrezzoInValuta = pListinoCliente.PrezzoInValuta;
                                    prTrovata.PrezzoInEuro = pListinoCliente.PrezzoInEuro;
                                    prTrovata.QtaMoltiplicatorePrezzo = pListinoCliente.QtaMoltiplicatorePrezzo;
                                    prTrovata.PrezzoXQtaMoltiplicata = pListinoCliente.PrezzoXQtaMoltiplicata;
                                    prTrovata.IsPrezzoNetto = pListinoCliente.IsPrezzoNetto;
                                    prTrovata.IsScontiBloccati = pListinoCliente.IsScontiBloccati;
                                    prTrovata.ScontoMassimoListino = pListinoCliente.ScontoMassimoListino;

                                    prTrovata.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteTrovata;
                                    prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                                    prTrovata.CodiceArticoloXRiferimentoListino = pListinoCliente.CodiceArticoloXRiferimentoListino;
                                    prTrovata.PrezzoXArticoloRiferimentoListino = pListinoCliente.PrezzoXArticoloRiferimentoListino;
                                    prTrovata.PrezzoInValutaXArticoloRiferimentoListino = pListinoCliente.PrezzoInValutaXArticoloRiferimentoListino;
                                    prTrovata.PrezzoInEuroXArticoloRiferimentoListino = pListinoCliente.PrezzoInEuroXArticoloRiferimentoListino;

                                    isValoreListinoTrovato = true;
                                }
                            }
                        }
                    }
                }
            }

            // Step 5: discounts from GetScontiClienteArticolo, tried with three key pairs in
            // order. First the article category with the document address's customer category,
            // then the article category with the legal seat's customer category, then the
            // reference article category with the document address's customer category.
            if (Ambiente.ParametriDAL.IsPrezzaturaConScontiXTipoRecord == false && isValoreListinoTrovato == false && !isPromo)
            {
                bool isTrovato = false;
                Entity.GrigliaSconti pGS = new Entity.GrigliaSconti();
                decimal pPag = 0;
                Entity.Listino pLis = new Entity.Listino();

                // When the DAL returns true, it has filled pGS, pPag and pLis through the ref
                // parameters.
                isTrovato = Ambiente.ListinoDAL.GetScontiClienteArticolo(pArticolo.CodiceCategoriaScontoVendita, pIndirizzoSoggetto.CategoriaScontoCliente, ref pGS, ref pPag, ref pLis);

                if (isTrovato == false)
                {
                    isTrovato = Ambiente.ListinoDAL.GetScontiClienteArticolo(pArticolo.CodiceCategoriaScontoVendita, pCliente.IndirizzoSedeLegale.CategoriaScontoCliente, ref pGS, ref pPag, ref pLis);
                }

                if (isTrovato == false)
                {
                    string pCodiceCategoriaScontoVenditaDiRiferimento = Ambiente.ListinoDAL.GetCategoriaScontoVenditaDiRiferimento(pArticolo.CodiceCategoriaScontoVendita);
                    // The holders are reset before the third attempt, so it starts from empty
                    // values rather than from whatever the failed calls may have left in them.
                    pGS = new Entity.GrigliaSconti();
                    pPag = 0;
                    pLis = new Entity.Listino();
                    isTrovato = Ambiente.ListinoDAL.GetScontiClienteArticolo(pCodiceCategoriaScontoVenditaDiRiferimento, pIndirizzoSoggetto.CategoriaScontoCliente, ref pGS, ref pPag, ref pLis);
                }

                // Apart from the key lookup, this step handles the grid, the commission and the
                // linked list exactly like step 3.
                if (isTrovato)
                {
                    if (isScontiTrovati == false && !isContrattoApplicato)
                    {
                        if (pGS.IsScontiValidi())
                        {
                            ScontiORicaricheTrovata = pGS;
                            isScontiTrovati = true;
                        }
                    }

                    if (isVengiDaListinoXProvvigioni == false)
                    {
                        if (pPag > 0)
                        {
                            PercentualeProvvigioneAgenteTrovata = pPag;
                            isVengiDaListinoXProvvigioni = true;
                        }
                    }

                    if (Entity.Listino.isValorizzato(pLis))
                    {
                        Entity.InfoListino pListinoCliente = GetInfoListino(Ambiente, pArticolo, pLis, pDataPrezzatura, pQuantita);

                        if (pListinoCliente.IsTrovato)
                        {
                            if (pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pListinoCliente.ValutaListino.Codice)
                            {
                                if (isScontiTrovati == false && !isContrattoApplicato)
                                {
                                    if (pListinoCliente.ScontiORicariche.IsScontiValidi())
                                    {
                                        isScontiTrovati = true;
                                        ScontiORicaricheTrovata = pListinoCliente.ScontiORicariche;
                                    }
                                }

                                if (isVengiDaListinoXProvvigioni == false)
                                {
                                    if (pListinoCliente.PercentualeProvvigioneAgente != 0)
                                    {
                                        isVengiDaListinoXProvvigioni = true;
                                        PercentualeProvvigioneAgenteTrovata = pListinoCliente.PercentualeProvvigioneAgente;
                                    }
                                }

                                if (pListinoCliente.PrezzoInValuta > 0)
                                {
                                    prTrovata.ListinoUtilizzato = pLis;
                                    prTrovata.Prezzo = pListinoCliente.Prezzo;

                                    prTrovata.PrezzoInValuta = pListinoCliente.PrezzoInValuta;
                                    prTrovata.PrezzoInEuro = pListinoCliente.PrezzoInEuro;
                                    prTrovata.QtaMoltiplicatorePrezzo = pListinoCliente.QtaMoltiplicatorePrezzo;
                                    prTrovata.PrezzoXQtaMoltiplicata = pListinoCliente.PrezzoXQtaMoltiplicata;
                                    prTrovata.IsPrezzoNetto = pListinoCliente.IsPrezzoNetto;
                                    prTrovata.IsScontiBloccati = pListinoCliente.IsScontiBloccati;
                                    prTrovata.ScontoMassimoListino = pListinoCliente.ScontoMassimoListino;

                                    prTrovata.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteTrovata;
                                    prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                                    prTrovata.CodiceArticoloXRiferimentoListino = pListinoCliente.CodiceArticoloXRiferimentoListino;
                                    prTrovata.PrezzoXArticoloRiferimentoListino = pListinoCliente.PrezzoXArticoloRiferimentoListino;
                                    prTrovata.PrezzoInValutaXArticoloRiferimentoListino = pListinoCliente.PrezzoInValutaXArticoloRiferimentoListino;
                                    prTrovata.PrezzoInEuroXArticoloRiferimentoListino = pListinoCliente.PrezzoInEuroXArticoloRiferimentoListino;

                                    isValoreListinoTrovato = true;
                                    // For installation code "EQ" with a list of type "ACQU", the
                                    // grid is folded into the price. Prezzo, PrezzoInValuta and
                                    // PrezzoInEuro are multiplied by ScontoORicaricaGlobale, and
                                    // then all six slots are zeroed. Example: if
                                    // ScontoORicaricaGlobale is 0.9, a price of 100 becomes 90 and
                                    // the grid is left empty.
                                    if (CodiceInstallazione == "EQ" && pLis.Tipo == "ACQU")
                                    {
                                        prTrovata.Prezzo = prTrovata.Prezzo * (prTrovata.ScontiORicariche.ScontoORicaricaGlobale);
                                        prTrovata.PrezzoInValuta = prTrovata.PrezzoInValuta * (prTrovata.ScontiORicariche.ScontoORicaricaGlobale);
                                        prTrovata.PrezzoInEuro = prTrovata.PrezzoInEuro * (prTrovata.ScontiORicariche.ScontoORicaricaGlobale);

                                        prTrovata.ScontiORicariche.ScontoORicarica1 = 0;
                                        prTrovata.ScontiORicariche.ScontoORicarica2 = 0;
                                        prTrovata.ScontiORicariche.ScontoORicarica3 = 0;
                                        prTrovata.ScontiORicariche.ScontoORicarica4 = 0;
                                        prTrovata.ScontiORicariche.ScontoORicarica5 = 0;
                                        prTrovata.ScontiORicariche.ScontoORicarica6 = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Step 6, per-record pricing: runs only in per-record mode and only when the price
            // found so far is not net. It does not test isValoreListinoTrovato, so a record with
            // its own price, or with a priced list, overwrites a price already taken from the
            // personalized list. Its price flag is written into isValoreListinoTrovato, which then
            // skips the base and super-base lists.
            if (Ambiente.ParametriDAL.IsPrezzaturaConScontiXTipoRecord)
            {
                if (!prTrovata.IsPrezzoNetto /*si vuole tutto tipologico, prezzo netto compreso*/)
                {
                    PrezzaturaBusinessOne(Ambiente, pArticolo, pCliente, pIndirizzoSoggetto, pInfoPagamentoCliente, pDataPrezzatura, pQuantita
                                        , ref isScontiTrovati, ref isValoreListinoTrovato, ref ScontiORicaricheTrovata, prTrovata);
                    // PrezzaturaBusinessOne sets isScontiTrovati and the grid whenever a record
                    // exists. The record's grid therefore replaces the line grid even if an
                    // earlier list had supplied one.
                    if (isScontiTrovati)
                    {
                        prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                    }
                }
            }

            // Step 7, the payment's base list. It is the only list step without a promotion check,
            // so promotion lines get their price here. It also runs in per-record mode when step 6
            // found no price.
            if (isValoreListinoTrovato == false && Entity.Listino.isValorizzato(pInfoPagamentoCliente.ListinoBase))
            {
                Entity.InfoListino pListinoBase = GetInfoListino(Ambiente, pArticolo, pInfoPagamentoCliente.ListinoBase, pDataPrezzatura, pQuantita);
                if (pListinoBase.IsTrovato)
                {
                    if (pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pListinoBase.ValutaListino.Codice)
                    {
                        if (isScontiTrovati == false && !isContrattoApplicato)
                        {
                            if (pListinoBase.ScontiORicariche.IsScontiValidi())
                            {
                                isScontiTrovati = true;
                                ScontiORicaricheTrovata = pListinoBase.ScontiORicariche;
                            }
                        }

                        if (isVengiDaListinoXProvvigioni == false)
                        {
                            if (pListinoBase.PercentualeProvvigioneAgente != 0)
                            {
                                isVengiDaListinoXProvvigioni = true;
                                PercentualeProvvigioneAgenteTrovata = pListinoBase.PercentualeProvvigioneAgente;
                            }
                        }

                        if (pListinoBase.PrezzoInValuta > 0)
                        {
                            // When no grid has been found yet, a grid keyed by the article's sale
                            // category, the customer discount category and this base list is
                            // requested. This fallback does not test the contract flag.
                            if (isScontiTrovati == false)
                            {
                                Entity.GrigliaSconti mGrigliaSconti = new Entity.GrigliaSconti();
                                mGrigliaSconti = Ambiente.ListinoDAL.GetGrigliaSconti_CatVendArt_CatScoClie_Listini(pArticolo, pCliente, pIndirizzoSoggetto, pInfoPagamentoCliente.ListinoBase, pArticolo.CodiceCategoriaScontoVendita, pDataPrezzatura);
                                if (mGrigliaSconti.IsScontiValidi())
                                {
                                    isScontiTrovati = true;
                                    ScontiORicaricheTrovata = mGrigliaSconti;
                                }
                            }

                            // Recorded as the used list. AggiungiScontiAggiuntiviIndirizzoCliente
                            // later appends address discounts only when the used list equals this
                            // base list.
                            prTrovata.ListinoUtilizzato = pInfoPagamentoCliente.ListinoBase;
                            prTrovata.Prezzo = pListinoBase.Prezzo;

                            prTrovata.PrezzoInValuta = pListinoBase.PrezzoInValuta;
                            prTrovata.PrezzoInEuro = pListinoBase.PrezzoInEuro;
                            prTrovata.QtaMoltiplicatorePrezzo = pListinoBase.QtaMoltiplicatorePrezzo;
                            prTrovata.PrezzoXQtaMoltiplicata = pListinoBase.PrezzoXQtaMoltiplicata;
                            prTrovata.IsPrezzoNetto = pListinoBase.IsPrezzoNetto;
                            prTrovata.IsScontiBloccati = pListinoBase.IsScontiBloccati;
                            prTrovata.ScontoMassimoListino = pListinoBase.ScontoMassimoListino;

                            prTrovata.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteTrovata;
                            prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                            prTrovata.CodiceArticoloXRiferimentoListino = pListinoBase.CodiceArticoloXRiferimentoListino;
                            prTrovata.PrezzoXArticoloRiferimentoListino = pListinoBase.PrezzoXArticoloRiferimentoListino;
                            prTrovata.PrezzoInValutaXArticoloRiferimentoListino = pListinoBase.PrezzoInValutaXArticoloRiferimentoListino;
                            prTrovata.PrezzoInEuroXArticoloRiferimentoListino = pListinoBase.PrezzoInEuroXArticoloRiferimentoListino;

                            isValoreListinoTrovato = true;
                        }
                    }
                }
            }

            // Step 8, the last resort: the super-base list configured in
            // ParametriDAL.ListinoSuperBase, skipped for promotion lines. If this also fails,
            // prTrovata keeps the values of a freshly created Prezzatura and processing continues.
            if (isValoreListinoTrovato == false && !isPromo)
            {
                // This is a configured list, not one of the customer's, and it is read on every
                // call that gets this far.
                Entity.Listino pListPrezzoMin = Ambiente.ParametriDAL.ListinoSuperBase;
                if (Entity.Listino.isValorizzato(pListPrezzoMin))
                {
                    Entity.InfoListino prezzoOUTiva = GetInfoListino(Ambiente, pArticolo, pListPrezzoMin, pDataPrezzatura, pQuantita);
                    if (prezzoOUTiva.IsTrovato)
                    {
                        if (pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == prezzoOUTiva.ValutaListino.Codice)
                        {
                            if (isScontiTrovati == false && !isContrattoApplicato)
                            {
                                if (prezzoOUTiva.ScontiORicariche.IsScontiValidi())
                                {
                                    isScontiTrovati = true;
                                    ScontiORicaricheTrovata = prezzoOUTiva.ScontiORicariche;
                                }
                            }

                            if (isVengiDaListinoXProvvigioni == false)
                            {
                                if (prezzoOUTiva.PercentualeProvvigioneAgente != 0)
                                {
                                    isVengiDaListinoXProvvigioni = true;
                                    PercentualeProvvigioneAgenteTrovata = prezzoOUTiva.PercentualeProvvigioneAgente;
                                }
                            }
                            //gestione prezzo
                            if (prezzoOUTiva.PrezzoInValuta > 0)
                            {
                                prTrovata.ListinoUtilizzato = pListPrezzoMin;
                                prTrovata.Prezzo = prezzoOUTiva.Prezzo;
                                prTrovata.PrezzoInValuta = prezzoOUTiva.PrezzoInValuta;
                                prTrovata.PrezzoInEuro = prezzoOUTiva.PrezzoInEuro;
                                prTrovata.QtaMoltiplicatorePrezzo = prezzoOUTiva.QtaMoltiplicatorePrezzo;
                                prTrovata.PrezzoXQtaMoltiplicata = prezzoOUTiva.PrezzoXQtaMoltiplicata;
                                prTrovata.IsPrezzoNetto = prezzoOUTiva.IsPrezzoNetto;
                                prTrovata.IsScontiBloccati = prezzoOUTiva.IsScontiBloccati;
                                prTrovata.ScontoMassimoListino = prezzoOUTiva.ScontoMassimoListino;
                                prTrovata.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteTrovata;
                                prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                                prTrovata.CodiceArticoloXRiferimentoListino = prezzoOUTiva.CodiceArticoloXRiferimentoListino;
                                prTrovata.PrezzoXArticoloRiferimentoListino = prezzoOUTiva.PrezzoXArticoloRiferimentoListino;
                                prTrovata.PrezzoInValutaXArticoloRiferimentoListino = prezzoOUTiva.PrezzoInValutaXArticoloRiferimentoListino;
                                prTrovata.PrezzoInEuroXArticoloRiferimentoListino = prezzoOUTiva.PrezzoInEuroXArticoloRiferimentoListino;
                                isValoreListinoTrovato = true;
                                isPrezzaturaSpeciale = false;
                            }
                        }
                    }
                }
            }

            // Set unconditionally. Every accepted list had to match this currency code, so the
            // payment currency is the line currency.
            prTrovata.ValutaListino = pInfoPagamentoCliente.ValutaModalitaDiPagamento;

            // VAT source: the header VAT when given; otherwise GetIvaFromCliente on the document
            // address, or on the legal seat when the address is null. Without a customer, an empty
            // IVA goes to GetIVARiga. pCliente is dereferenced anyway further down, when the
            // address discounts are added.
            if (pIsValorizzaIVA)
            {
                Entity.IVA pIva = new Entity.IVA();
                Entity.Indirizzo pSedeLegale = pIndirizzoSoggetto;
                if (pTestataIVA == null)
                {
                    if (pCliente != null)
                    {
                        if (pIndirizzoSoggetto != null)
                        {
                            pSedeLegale = pIndirizzoSoggetto;
                        }
                        else
                        {
                            pSedeLegale = pCliente.IndirizzoSedeLegale;
                        }
                        pIva = GetIvaFromCliente(Ambiente, pCliente, pSedeLegale);
                    }
                    else
                    {
                        pSedeLegale = null;
                    }
                }
                else
                {
                    pIva = pTestataIVA;
                }

                // GetIVARiga can still replace this VAT with the article's own code.
                prTrovata.IVAdiRiga = GetIVARiga(Ambiente, pArticolo, pCliente, pSedeLegale, pDataPrezzatura, pIva);
            }

            // A contract replaces the entire grid with GetGrigliaScontiFromContratto, discarding
            // whatever the cascade collected. Promotion lines keep their grid.
            if (isContrattoApplicato && !isPromo)
            {
                prTrovata.ScontiORicariche = GetGrigliaScontiFromContratto(Ambiente, IdContratto, pDataPrezzatura, pArticolo);
            }
            #region GestionePromozioni
            // Promotions rewrite the result after the cascade. PromoAValore copies slots 1 to 3
            // from the promotion row and clears 4 to 6. SpecialeImportoFisso sets PrezzoInValuta
            // to the row's PrezzoNetto and clears all six slots, leaving Prezzo and PrezzoInEuro
            // as found. Other promotion types leave the cascade's result untouched here.
            if (isPromo)
            {
                Entity.TipoTestataPromozione tipoPromo = promo.testata.TipoPromozione;
                switch (tipoPromo)
                {
                    case Entity.TipoTestataPromozione.PromoAValore:
                        {
                            prTrovata.ScontiORicariche.ScontoORicarica1 = promo.riga.ScontoORicarica1;
                            prTrovata.ScontiORicariche.ScontoORicarica2 = promo.riga.ScontoORicarica2;
                            prTrovata.ScontiORicariche.ScontoORicarica3 = promo.riga.ScontoORicarica3;
                            prTrovata.ScontiORicariche.ScontoORicarica4 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica5 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica6 = 0;
                            break;
                        }
                    case Entity.TipoTestataPromozione.SpecialeImportoFisso:
                        {
                            prTrovata.PrezzoInValuta = promo.riga.PrezzoNetto;
                            prTrovata.ScontiORicariche.ScontoORicarica1 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica2 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica3 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica4 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica5 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica6 = 0;
                            break;
                        }

                    default:
                        break;
                }
            }

            #endregion

            // These parameters are read once. They select one of two header-discount modes below,
            // and the zero-row mode takes precedence when both are set.
            bool isRicercaSconto_X_Gruppi = Ambiente.ParametriDAL.IsRicercaGruppiArticoloXAzzeramentoSconti;
            bool isScontiDiTestataMessiSuRiga = Ambiente.ParametriDAL.IsScontiDiTestataMessiSuRiga;
            bool isScontiDiTestataMessiSuRigaSoloSeRigaA0 = Ambiente.ParametriDAL.IsScontiDiTestataMessiSuRigaSoloSeRigaA0;
            bool isArticoloInGruppoAzzeramentoSconti = false;

            // Articles in a discount-zeroing group lose their grid here. The group check guards
            // only the ordinary header-discount branch, not the zero-row one.
            if (isRicercaSconto_X_Gruppi)
            {
                // Group membership is looked up by the article's internal code.
                isArticoloInGruppoAzzeramentoSconti = Ambiente.ArticoloDAL.IsArticoloInGruppiXAzzeramentoSconti(pArticolo.CodiceInterno);
                if (isArticoloInGruppoAzzeramentoSconti)
                {
                    prTrovata.ScontiORicariche.AzzeraSconti();
                }
            }

            // Zero-row mode: the customer's header grid is put on the line only when the line grid
            // is not valid and the price did not come from the promotional or personalized list. A
            // valid line grid is left as it is.
            if (isScontiDiTestataMessiSuRigaSoloSeRigaA0)
            {
                if (!prTrovata.ScontiORicariche.IsScontiValidi() && ((!isPrezzoTrovato) && (!isPrezzaturaSpeciale)))
                {
                    // GetGrigliaScontiFromCliente takes the address grid when it is valid,
                    // otherwise the legal seat's grid.
                    Entity.GrigliaSconti mGrigliaScontiXScontoDiTestata = GetGrigliaScontiFromCliente(Ambiente, pCliente, pIndirizzoSoggetto);
                    prTrovata.ScontiORicariche = mGrigliaScontiXScontoDiTestata;
                }
            }
            else if (isScontiDiTestataMessiSuRiga && !isArticoloInGruppoAzzeramentoSconti)
            {
                // Ordinary mode: the result grid starts from the customer's header discounts, and
                // the line's six slots are handed to AccodaSconto after them, in slot order.
                // Example: a header grid holding 10 is passed the line's 5 after its own 10. The
                // merged grid replaces the line grid.
                Entity.GrigliaSconti mGrigliaScontiCli = GetGrigliaScontiFromCliente(Ambiente, pCliente, pIndirizzoSoggetto);

                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica1);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica2);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica3);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica4);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica5);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica6);
                prTrovata.ScontiORicariche = mGrigliaScontiCli;
            }
            // Adds the address's extra discounts. The method returns without any change unless the
            // used list is the payment's base list.
            AggiungiScontiAggiuntiviIndirizzoCliente(Ambiente, ref prTrovata, pCliente.CodiceInterno, pIndirizzoSoggetto.Codice, pInfoPagamentoCliente);

            // ristabilisco l'attuale descrizione del listino utilizzato
            prTrovata.ListinoUtilizzato.Descrizione = Ambiente.ListinoDAL.GetListino(prTrovata.ListinoUtilizzato.Tipo, prTrovata.ListinoUtilizzato.Codice)?.Descrizione;

            // For company code "LAMU", a positive commission on the address (after any legal-seat
            // substitution) overrides the commission from the cascade.
            if (Ambiente.CodiceSocietario == "LAMU" && pIndirizzoSoggetto.PercentualeProvvigioneAgente > 0)
            {
                prTrovata.PercentualeProvvigioneAgente = pIndirizzoSoggetto.PercentualeProvvigioneAgente;
            }

            return prTrovata;
        }

        /// <summary>
        /// Reduced pricing used for installation "LM3110": only the payment's base list is read,
        /// with its fallback grid when the list has none. Compared with GetPrezzatura, there is no
        /// contract step, no discount-zeroing group and no zero-row header mode. Header discounts
        /// are merged whenever IsScontiDiTestataMessiSuRiga is set, and a positive address
        /// commission always overrides. Without a base list, or with a currency mismatch, the
        /// Prezzatura keeps its initial values.
        /// </summary>
        public static Entity.Prezzatura GetPrezzaturaMidenor(IAmbiente Ambiente, Entity.Articolo pArticolo, Entity.Cliente pCliente
                                                    , Entity.Indirizzo pIndirizzoSoggetto, Entity.InfoPagamento pInfoPagamentoCliente
                                                    , DateTime pDataPrezzatura, decimal pQuantita
                                                    , bool pIsValorizzaIVA
                                                    , Entity.IVA pTestataIVA, string IdContratto
                                                    , Entity.RigaPromozioneXVisualizzazione promo
                                                    , Entity.GrigliaSconti GrigliaScontiTestata)
        {
            // Same promotion test as in GetPrezzatura. Here it only selects the promotion
            // overrides, since the base list is read for every line.
            bool isPromo = (promo != null)
                         ? (promo.testata.TipoPromozione == Entity.TipoTestataPromozione.ScontoAddizionaleMasterSlave_TestataSlave ? false : true)
                         : false;
            //verifico se devo andare a prendermi dati dall'indirizzo di sede legale oppre da quello del doc.
            if (Ambiente.ParametriDAL.IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente)
            {
                pIndirizzoSoggetto = pCliente.IndirizzoSedeLegale;
            }
            bool isScontiTrovati = false;
            bool isVengiDaListinoXProvvigioni = false;
            // Never changed, so the guard below depends only on the base list being valued.
            int tipoListino = 0;

            Entity.GrigliaSconti ScontiORicaricheTrovata = new Entity.GrigliaSconti();
            decimal PercentualeProvvigioneAgenteTrovata = 0;
            Entity.Prezzatura prTrovata = new Entity.Prezzatura();

            #region BaseCliente

            if (tipoListino == 0 && Entity.Listino.isValorizzato(pInfoPagamentoCliente.ListinoBase))
            {
                Entity.InfoListino pListinoBase = GetInfoListino(Ambiente, pArticolo, pInfoPagamentoCliente.ListinoBase, pDataPrezzatura, pQuantita);
                if (pListinoBase.IsTrovato)
                {
                    if (pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pListinoBase.ValutaListino.Codice)
                    {
                        // No contract flag here: a valid grid from the base list is taken
                        // directly.
                        if (isScontiTrovati == false)
                        {
                            if (pListinoBase.ScontiORicariche.IsScontiValidi())
                            {
                                isScontiTrovati = true;
                                ScontiORicaricheTrovata = pListinoBase.ScontiORicariche;
                            }
                        }

                        if (isVengiDaListinoXProvvigioni == false)
                        {
                            if (pListinoBase.PercentualeProvvigioneAgente != 0)
                            {
                                isVengiDaListinoXProvvigioni = true;
                                PercentualeProvvigioneAgenteTrovata = pListinoBase.PercentualeProvvigioneAgente;
                            }
                        }

                        if (pListinoBase.PrezzoInValuta > 0)
                        {
                            // Fallback grid by the article's sale category, the customer discount
                            // category and the base list, as in GetPrezzatura.
                            if (isScontiTrovati == false)
                            {
                                Entity.GrigliaSconti mGrigliaSconti = new Entity.GrigliaSconti();
                                mGrigliaSconti = Ambiente.ListinoDAL.GetGrigliaSconti_CatVendArt_CatScoClie_Listini(pArticolo, pCliente, pIndirizzoSoggetto, pInfoPagamentoCliente.ListinoBase, pArticolo.CodiceCategoriaScontoVendita, pDataPrezzatura);
                                if (mGrigliaSconti.IsScontiValidi())
                                {
                                    isScontiTrovati = true;
                                    ScontiORicaricheTrovata = mGrigliaSconti;
                                }
                            }

                            prTrovata.ListinoUtilizzato = pInfoPagamentoCliente.ListinoBase;
                            prTrovata.Prezzo = pListinoBase.Prezzo;

                            prTrovata.PrezzoInValuta = pListinoBase.PrezzoInValuta;
                            prTrovata.PrezzoInEuro = pListinoBase.PrezzoInEuro;
                            prTrovata.QtaMoltiplicatorePrezzo = pListinoBase.QtaMoltiplicatorePrezzo;
                            prTrovata.PrezzoXQtaMoltiplicata = pListinoBase.PrezzoXQtaMoltiplicata;
                            prTrovata.IsPrezzoNetto = pListinoBase.IsPrezzoNetto;
                            prTrovata.IsScontiBloccati = pListinoBase.IsScontiBloccati;
                            prTrovata.ScontoMassimoListino = pListinoBase.ScontoMassimoListino;

                            prTrovata.PercentualeProvvigioneAgente = PercentualeProvvigioneAgenteTrovata;
                            prTrovata.ScontiORicariche = ScontiORicaricheTrovata;
                            prTrovata.CodiceArticoloXRiferimentoListino = pListinoBase.CodiceArticoloXRiferimentoListino;
                            prTrovata.PrezzoXArticoloRiferimentoListino = pListinoBase.PrezzoXArticoloRiferimentoListino;
                            prTrovata.PrezzoInValutaXArticoloRiferimentoListino = pListinoBase.PrezzoInValutaXArticoloRiferimentoListino;
                            prTrovata.PrezzoInEuroXArticoloRiferimentoListino = pListinoBase.PrezzoInEuroXArticoloRiferimentoListino;
                        }
                    }
                }
            }
            #endregion

            // As in GetPrezzatura, the payment currency is the line currency.
            prTrovata.ValutaListino = pInfoPagamentoCliente.ValutaModalitaDiPagamento;

            if (pIsValorizzaIVA)
            {
                Entity.IVA pIva = new Entity.IVA();
                Entity.Indirizzo pSedeLegale = pIndirizzoSoggetto;
                if (pTestataIVA == null)
                {
                    if (pCliente != null)
                    {
                        if (pIndirizzoSoggetto != null)
                        {
                            pSedeLegale = pIndirizzoSoggetto;
                        }
                        else
                        {
                            pSedeLegale = pCliente.IndirizzoSedeLegale;
                        }
                        pIva = GetIvaFromCliente(Ambiente, pCliente, pSedeLegale);
                    }
                    else
                    {
                        pSedeLegale = null;
                    }
                }
                else
                {
                    pIva = pTestataIVA;
                }

                prTrovata.IVAdiRiga = GetIVARiga(Ambiente, pArticolo, pCliente, pSedeLegale, pDataPrezzatura, pIva);
            }

            #region GestionePromozioni
            if (isPromo)
            {
                Entity.TipoTestataPromozione tipoPromo = promo.testata.TipoPromozione;
                switch (tipoPromo)
                {
                    case Entity.TipoTestataPromozione.PromoAValore:
                        {
                            prTrovata.ScontiORicariche.ScontoORicarica1 = promo.riga.ScontoORicarica1;
                            prTrovata.ScontiORicariche.ScontoORicarica2 = promo.riga.ScontoORicarica2;
                            prTrovata.ScontiORicariche.ScontoORicarica3 = promo.riga.ScontoORicarica3;
                            prTrovata.ScontiORicariche.ScontoORicarica4 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica5 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica6 = 0;
                            break;
                        }
                    case Entity.TipoTestataPromozione.SpecialeImportoFisso:
                        {
                            prTrovata.PrezzoInValuta = promo.riga.PrezzoNetto;
                            prTrovata.ScontiORicariche.ScontoORicarica1 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica2 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica3 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica4 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica5 = 0;
                            prTrovata.ScontiORicariche.ScontoORicarica6 = 0;
                            break;
                        }

                    default:
                        break;
                }
            }

            #endregion

            bool isScontiDiTestataMessiSuRiga = Ambiente.ParametriDAL.IsScontiDiTestataMessiSuRiga;

            if (isScontiDiTestataMessiSuRiga)
            {
                // The header grid comes first, then the line's six slots are handed to
                // AccodaSconto, and the result replaces the line grid.
                Entity.GrigliaSconti mGrigliaScontiCli = GetGrigliaScontiFromCliente(Ambiente, pCliente, pIndirizzoSoggetto);

                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica1);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica2);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica3);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica4);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica5);
                mGrigliaScontiCli.AccodaSconto(prTrovata.ScontiORicariche.ScontoORicarica6);
                prTrovata.ScontiORicariche = mGrigliaScontiCli;
            }
            // Same address-discount rule as in GetPrezzatura: the used list must equal the
            // payment's base list.
            AggiungiScontiAggiuntiviIndirizzoCliente(Ambiente, ref prTrovata, pCliente.CodiceInterno, pIndirizzoSoggetto.Codice, pInfoPagamentoCliente);

            // ristabilisco l'attuale descrizione del listino utilizzato
            prTrovata.ListinoUtilizzato.Descrizione = Ambiente.ListinoDAL.GetListino(prTrovata.ListinoUtilizzato.Tipo, prTrovata.ListinoUtilizzato.Codice)?.Descrizione;

            // Unlike GetPrezzatura, this override is not limited to a company code.
            if (pIndirizzoSoggetto.PercentualeProvvigioneAgente > 0)
            {
                prTrovata.PercentualeProvvigioneAgente = pIndirizzoSoggetto.PercentualeProvvigioneAgente;
            }

            return prTrovata;
        }

        /// <summary>
        /// Finds per-record pricing data for a customer and an article without a record-type
        /// priority. Records arrive sorted by IdOrdinamento with the newest start date first, and
        /// only the first is used. Its grid is always adopted. A positive record price fills all
        /// three price fields; otherwise the record's own list is priced for the line quantity.
        /// Results flow back through the ref flags and by mutating pr.
        /// </summary>
        private static void PrezzaturaBusinessOneOLD(IAmbiente Ambiente, Entity.Articolo pArticolo, Entity.Cliente pCliente
                                                   , Entity.Indirizzo pIndirizzoSoggetto, Entity.InfoPagamento pInfoPagamentoCliente
                                                   , DateTime pDataPrezzatura, decimal pQuantita, ref bool isScontiTrovati
                                                   , ref bool isPrezzoTrovato, ref Entity.GrigliaSconti ScontiORicaricheTrovata, Entity.Prezzatura pr)
        {
            //Verifico se esiste un prezzo specifico per il cliente
            List<Entity.RecordDatiPrezzatura> listaRecordPrezzatura = GetListaRecordDatiXPrezzatura(Ambiente, pCliente.CodiceInterno, pCliente.CategoriaScontoCliente
                , pIndirizzoSoggetto.ListinoBase, pArticolo.CodiceInterno, pArticolo.CodiceCategoriaScontoVendita, pDataPrezzatura);

            // With no record, the flags and pr stay untouched, so the caller keeps its earlier
            // findings.
            if (listaRecordPrezzatura.Any() == false)
            {
                return;
            }

            Entity.RecordDatiPrezzatura rDatiPrezzatura = listaRecordPrezzatura[0];

            // Adopted even if the record's grid is empty, because isScontiTrovati is set without
            // checking IsScontiValidi.
            ScontiORicaricheTrovata = rDatiPrezzatura.Sconti;
            isScontiTrovati = true;

            // The record price goes into Prezzo, PrezzoInValuta and PrezzoInEuro alike, with no
            // currency conversion, and the used list is recorded as the code pair "0","0".
            if (rDatiPrezzatura.Prezzo > 0)
            {
                pr.Prezzo = rDatiPrezzatura.Prezzo;
                pr.PrezzoInValuta = pr.Prezzo;
                pr.PrezzoInEuro = pr.Prezzo;
                pr.ListinoUtilizzato = new Entity.Listino("0", "0");
                isPrezzoTrovato = true;
                return;
            }

            //dal test del prezzo non si capisce se il record del prezzo ha il listino,
            //dato che per prezzo minimo e percentuale c'e' un listino valorizzato pari a 0, questo discorso non funziona.
            if (Entity.Listino.isValorizzato(rDatiPrezzatura.ListinoXPrezzo))
            {
                //Verifico la valuta del Listino e soprattutto il prezzo che arriva utilizzando il listino e la quantità del rigo.
                Entity.InfoListino pr2Info = GetInfoListino(Ambiente, pArticolo, rDatiPrezzatura.ListinoXPrezzo, pDataPrezzatura, pQuantita);

                // The record's list only counts when the article has a current row there and its
                // currency matches the payment's; otherwise only the grid is returned.
                if (pr2Info.IsTrovato)
                {
                    if (pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pr2Info.ValutaListino.Codice)
                    {
                        pr.ListinoUtilizzato = rDatiPrezzatura.ListinoXPrezzo;
                        pr.Prezzo = pr2Info.Prezzo;
                        pr.PrezzoInValuta = pr2Info.PrezzoInValuta;
                        pr.PrezzoInEuro = pr2Info.PrezzoInEuro;
                        isPrezzoTrovato = true;
                    }
                }
            }
        }

        /// <summary>
        /// Per-record pricing with priority: record types come from GetListaPrioritaXTipoRecord and
        /// are tried in that order, and the first type with a matching record wins. The chosen
        /// record's grid is always returned. Its price is used directly when positive; otherwise
        /// its list is priced. GetPrezzatura passes isValoreListinoTrovato as isPrezzoTrovato, so a
        /// price found here ends the list cascade.
        /// </summary>
        private static void PrezzaturaBusinessOne(IAmbiente Ambiente, Entity.Articolo pArticolo, Entity.Cliente pCliente
                                                   , Entity.Indirizzo pIndirizzoSoggetto, Entity.InfoPagamento pInfoPagamentoCliente
                                                   , DateTime pDataPrezzatura, decimal pQuantita, ref bool isScontiTrovati
                                                   , ref bool isPrezzoTrovato, ref Entity.GrigliaSconti ScontiORicaricheTrovata, Entity.Prezzatura pr)
        {
            List<Entity.CoppiaValori> ltr = Ambiente.ListinoDAL.GetListaPrioritaXTipoRecord();
            Entity.RecordDatiPrezzatura rDatiPrezzatura = null;
            foreach (Entity.CoppiaValori coppia in ltr)
            {
                // Each Codice goes through Convert.ToInt32, so a non-numeric code throws
                // FormatException.
                rDatiPrezzatura = GetRecordDatiXPrezzaturaXTipoRecord(Ambiente, Convert.ToInt32(coppia.Codice), pCliente.CodiceInterno
                    , pCliente.CategoriaScontoCliente, pIndirizzoSoggetto.ListinoBase, pArticolo.CodiceInterno
                    , pArticolo.CodiceCategoriaScontoVendita, pDataPrezzatura);

                // The first hit stops the loop. If every type misses, rDatiPrezzatura stays null.
                if (rDatiPrezzatura != null)
                {
                    break;
                }
            }

            if (rDatiPrezzatura == null)
            {
                return;
            }

            // As in the unprioritized variant, the grid and isScontiTrovati are set without
            // checking IsScontiValidi.
            ScontiORicaricheTrovata = rDatiPrezzatura.Sconti;
            isScontiTrovati = true;

            // A positive record price is taken as it is for all three fields, and the used list
            // becomes "0","0". Address extra discounts are then added only if that pair equals the
            // payment's base list.
            if (rDatiPrezzatura.Prezzo > 0)
            {
                pr.Prezzo = rDatiPrezzatura.Prezzo;
                pr.PrezzoInValuta = pr.Prezzo;
                pr.PrezzoInEuro = pr.Prezzo;
                pr.ListinoUtilizzato = new Entity.Listino("0", "0");
                isPrezzoTrovato = true;
                return;
            }

            //dal test del prezzo non si capisce se il record del prezzo ha il listino,
            //dato che per prezzo minimo e percentuale c'e' un listino valorizzato pari a 0, questo discorso non funziona.
            if (Entity.Listino.isValorizzato(rDatiPrezzatura.ListinoXPrezzo))
            {
                //Verifico la valuta del Listino e soprattutto il prezzo che arriva utilizzando il listino e la quantità del rigo.
                Entity.InfoListino pr2Info = GetInfoListino(Ambiente, pArticolo, rDatiPrezzatura.ListinoXPrezzo, pDataPrezzatura, pQuantita);

                // Both conditions must hold. A list in another currency leaves the price unset and
                // isPrezzoTrovato unchanged.
                if (pr2Info.IsTrovato && pInfoPagamentoCliente.ValutaModalitaDiPagamento.Codice == pr2Info.ValutaListino.Codice)
                {
                    pr.ListinoUtilizzato = rDatiPrezzatura.ListinoXPrezzo;
                    pr.Prezzo = pr2Info.Prezzo;
                    pr.PrezzoInValuta = pr2Info.PrezzoInValuta;
                    pr.PrezzoInEuro = pr2Info.PrezzoInEuro;
                    isPrezzoTrovato = true;
                }
            }
        }

        /// <summary>
        /// Returns one record of the given type, or null. The pricing date is passed as both ends
        /// of the validity range. Among the matches, the one with the earliest start date wins,
        /// with ties broken by the earliest end date. Example: two valid records starting a month
        /// apart yield the earlier one.
        /// </summary>
        private static Entity.RecordDatiPrezzatura GetRecordDatiXPrezzaturaXTipoRecord(IAmbiente ambiente, int tipoRecord, string codiceInternoCliente, string categoriaScontoCliente, Entity.Listino listinoCliente, string codiceInternoArticolo, string categoriaDiScontoArticolo, DateTime dataPrezzatura)
        {
            return ambiente.ListinoDAL.GetListaRecordDatiXPrezzaturaXTipoRecord(tipoRecord, codiceInternoCliente, categoriaScontoCliente, listinoCliente, codiceInternoArticolo, categoriaDiScontoArticolo, dataPrezzatura, dataPrezzatura)
                .OrderBy(x => x.DataInizioUtilizzo).ThenBy(x => x.DataFineUtilizzo)
                .ToList().FirstOrDefault();
        }

        /// <summary>
        /// Returns all records of any type (the record type is passed as null), ordered by
        /// IdOrdinamento, then by latest start date, then by earliest end date. The caller takes
        /// the first.
        /// </summary>
        private static List<Entity.RecordDatiPrezzatura> GetListaRecordDatiXPrezzatura(IAmbiente ambiente, string codiceInternoCliente, string categoriaScontoCliente, Entity.Listino listinoCliente, string codiceInternoArticolo, string categoriaDiScontoArticolo, DateTime? dataPrezzatura)
        {
            return ambiente.ListinoDAL.GetListaRecordDatiXPrezzatura(null, codiceInternoCliente, categoriaScontoCliente, listinoCliente,
                                                                                    codiceInternoArticolo, categoriaDiScontoArticolo, dataPrezzatura, dataPrezzatura)
                .OrderBy(x => x.IdOrdinamento)
                .ThenByDescending(x => x.DataInizioUtilizzo)
                .ThenBy(x => x.DataFineUtilizzo)
                .ToList();
        }

        /// <summary>
        /// Appends the address's extra discounts to the line grid, reading only slots 1 and 2 of
        /// the address grid and skipping zeros. It acts only when the used list is the payment's
        /// base list, compared with ==. In zero-row header mode it also stops when the line grid
        /// already has a non-zero slot. pr is passed by ref but never reassigned; changes go
        /// through pr.ScontiORicariche.
        /// </summary>
        private static void AggiungiScontiAggiuntiviIndirizzoCliente(IAmbiente ambiente, ref Entity.Prezzatura pr, string codiceInternoCliente, string codiceIndirizzo, Entity.InfoPagamento infoPagamentoCliente)
        {
            #region Gestione Sconti Aggiunti Indirizzo cliente attivi
            if (pr != null && infoPagamentoCliente != null && pr.ListinoUtilizzato != null && infoPagamentoCliente.ListinoBase != null && pr.ListinoUtilizzato == infoPagamentoCliente.ListinoBase)
            {
                // A missing grid leaves nothing to append to.
                if (pr?.ScontiORicariche == null)
                    return;

                // Any non-zero slot means the line already carries discounts.
                if (pr?.ScontiORicariche.ScontoORicarica1 != 0
                    || pr?.ScontiORicariche.ScontoORicarica2 != 0
                    || pr?.ScontiORicariche.ScontoORicarica3 != 0
                    || pr?.ScontiORicariche.ScontoORicarica4 != 0
                    || pr?.ScontiORicariche.ScontoORicarica5 != 0
                    || pr?.ScontiORicariche.ScontoORicarica6 != 0)
                {
                    if (ambiente.ParametriDAL.IsScontiDiTestataMessiSuRigaSoloSeRigaA0)
                    {
                        return;
                    }
                }

                Entity.GrigliaSconti scontiXIndirizzoCliente = ambiente.ListinoDAL.GetScontiAggiuntiviXIndirizzoCliente(codiceInternoCliente, codiceIndirizzo);
                if (scontiXIndirizzoCliente.ScontoORicarica1 != decimal.Zero)
                    pr.ScontiORicariche.AccodaSconto(scontiXIndirizzoCliente.ScontoORicarica1);
                if (scontiXIndirizzoCliente.ScontoORicarica2 != decimal.Zero)
                    pr.ScontiORicariche.AccodaSconto(scontiXIndirizzoCliente.ScontoORicarica2);
            }
            #endregion
        }

        /// <summary>
        /// Dal codice listino passato come parametro ricaviamo il prezzo cercandolo nella lista
        /// delle validità per il prodotto selezionato.
        /// </summary>
        /// <param name="pArticolo"></param>
        /// <param name="pListino"></param>
        /// <param name="pDataPrezzatura"></param>
        /// <param name="pQuantita"></param>
        /// <returns></returns>
        public static Entity.InfoListino GetInfoListino(IAmbiente Ambiente, Entity.Articolo pArticolo, Entity.Listino pListino, DateTime pDataPrezzatura, decimal pQuantita)
        {
            Entity.InfoListino infoListino = new Entity.InfoListino();
            int ld_RigaListinoCorrente = Ambiente.ListinoDAL.GetRigaListinoCorrente(pArticolo, pListino, pDataPrezzatura);

            // A row number above zero means the article has a current row in the list for the
            // date, and that row is then read for the quantity. Otherwise a fresh InfoListino
            // comes back with IsTrovato false and every other field at its initial value, so
            // callers test IsTrovato first.
            if (ld_RigaListinoCorrente > 0)
            {
                infoListino = Ambiente.ListinoDAL.GetInfoRigaListino(pListino, ld_RigaListinoCorrente, pQuantita);
            }
            else
            {
                //lo segno come non trovato.
                infoListino.IsTrovato = false;
            }

            return infoListino;
        }

        public static Entity.Porto GetPortoFromListaPorti(IAmbiente Ambiente, string codice)
        {
            // Single throws InvalidOperationException when no port, or more than one port, has the
            // code, so callers must pass a code known to GetListaPorti.
            return Ambiente.ListinoDAL.GetListaPorti().Where(x => x.Codice == codice).Single();
        }

        /// <summary>
        /// Metodo che mi permette di capire quale sia l'iva di riferimento per il cliente. Da utilizzare almeno in vendita e in 
        /// acquisto.
        /// 
        /// Normalmente l'iva applicabile al cliente è la presente sulla sede legale. Però può capitare che ci sia un indirizzo con
        /// un fisco particolare e quindi con iva differente. Può essere anche una situazione di doppio-codice.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="pCliente"></param>
        /// <returns></returns>
        public static Entity.IVA GetIvaFromCliente(IAmbiente Ambiente, Entity.Cliente pCliente, Entity.Indirizzo pIndirizzoDoc)
        {
            string RilevaIVA;
            RilevaIVA = string.Empty;

            // A null address skips both code lookups, so the DAL is queried with the initial
            // RilevaIVA.
            if (pIndirizzoDoc != null)
            {
                // The address's VAT code wins when valued. Otherwise the legal seat's code is
                // used, which requires pCliente to be non-null.
                if (Entity.IVA.isCodiceIvaValorizzato(pIndirizzoDoc.CodiceIVA))
                {
                    RilevaIVA = pIndirizzoDoc.CodiceIVA;
                }
                else
                {
                    RilevaIVA = pCliente.IndirizzoSedeLegale.CodiceIVA;
                }
            }

            return Ambiente.ListinoDAL.GetIVAFromCodiceIVA(RilevaIVA);
        }

        /// <summary>
        /// Restituisce l'IVA di riferimento da utilizzare nelle righe dei documenti
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="pArticolo"></param>
        /// <param name="pCliente"></param>
        /// <param name="IVADiTestata"></param>
        /// <returns></returns>
        public static Entity.IVA GetIVARiga(IAmbiente Ambiente, Entity.Articolo pArticolo, Entity.Cliente pCliente, Entity.Indirizzo pIndirizzoSoggetto
                                            , DateTime pDataRegistrazione, Entity.IVA pIVADiTestata)
        {
            // Resolves the line VAT in two phases: first a code from the header VAT or the
            // address, then fallbacks to the legal seat and finally to the article's own VAT code.
            // The article's code wins in four cases. The first is when the VAT found is not
            // valued. The second is when the customer's intent-letter date is before today. The
            // third is when the original rate is non-zero and FlagAgevolazioneIVA is "N". The
            // fourth is when the address VAT date is set and earlier than the registration date.
            string RilevaIVA;
            DateTime DataIvaConsultata;
            DateTime DataIntenti;
            DateTime DataIviEsente;

            RilevaIVA = string.Empty;
            DataIvaConsultata = DateTime.MinValue;
            // MaxValue keeps the intent-letter test false when there is no customer.
            DataIntenti = DateTime.MaxValue;
            DataIviEsente = DateTime.MinValue;

            Entity.IVA iva = new Entity.IVA();
            Entity.IVA ivaAgevolata = new Entity.IVA();
            Entity.IVA ivaOriginale = new Entity.IVA();

            #region prima sezione
            // The header VAT is used when it is valued and the address is missing or has a
            // different code. When the address code equals the header code, the next branch yields
            // the same code but also picks up the address's VAT date, which the exemption-date
            // test below relies on.
            if (Entity.IVA.isIvaValorizzata(pIVADiTestata) &&
                (pIndirizzoSoggetto == null || (pIndirizzoSoggetto != null && pIndirizzoSoggetto.CodiceIVA != pIVADiTestata.Codice)))
            {
                RilevaIVA = pIVADiTestata.Codice;
                DataIvaConsultata = DateTime.MinValue;
            }
            else if (pIndirizzoSoggetto != null)
            {
                RilevaIVA = pIndirizzoSoggetto.CodiceIVA;
                DataIvaConsultata = pIndirizzoSoggetto.DataIVA.HasValue ? pIndirizzoSoggetto.DataIVA.Value : DateTime.MinValue;
            }
            #endregion

            #region seconda sezione

            // An unvalued code maps to GetIVAZero instead of a DAL lookup.
            if (Entity.IVA.isCodiceIvaValorizzato(RilevaIVA))
            {
                iva = Ambiente.ListinoDAL.GetIVAFromCodiceIVA(RilevaIVA);
            }
            else
            {
                iva = Entity.IVA.GetIVAZero();
            }

            // Snapshot of the VAT before the legal-seat fallback. Its Percentuale feeds the test
            // on FlagAgevolazioneIVA.
            ivaOriginale = iva.Clone() as Entity.IVA;

            // Keeps the header or address VAT date for the exemption test; the legal-seat fallback
            // below does not change it.
            DataIviEsente = DataIvaConsultata;

            if (Entity.IVA.isIvaValorizzata(iva) == false)
            {
                // The legal-seat fallback is skipped for installation "LM3110", so there an
                // unvalued VAT goes straight to the article's code.
                if (pCliente != null && Ambiente.UtilityDAL.GetCodiceInstallazione() != "LM3110")
                {
                    iva = Ambiente.ListinoDAL.GetIVAFromCodiceIVA(pCliente.IndirizzoSedeLegale.CodiceIVA);
                    DataIvaConsultata = pCliente.IndirizzoSedeLegale.DataIVA.HasValue ? pCliente.IndirizzoSedeLegale.DataIVA.Value : DateTime.MinValue;
                }
            }

            //La seguente parte è improntata alla gestione degli IVA complessi. Gestione Esenzioni Intenti.
            if (pCliente != null)
            {
                // The intent-letter date is requested for the registration year.
                DataIntenti = Ambiente.SoggettoDAL.GetDataLetteraIntenti(pCliente, pDataRegistrazione.Year);
            }

            // && binds tighter than ||, so the rate and flag pair forms one test, and each of the
            // four tests alone selects the article VAT. Example: a customer whose intent-letter
            // date is before today gets the article's VAT even when the address code is valued.
            if (Entity.IVA.isIvaValorizzata(iva) == false || DataIntenti < DateTime.Today ||
                    (ivaOriginale.Percentuale != 0 && pArticolo.FlagAgevolazioneIVA.Equals("N")
                    || (DataIviEsente != DateTime.MinValue && DataIviEsente < pDataRegistrazione)))
            {
                RilevaIVA = pArticolo.CodiceIVA;
                iva = Ambiente.ListinoDAL.GetIVAFromCodiceIVA(RilevaIVA);
            }
            #endregion
            return iva;
        }

        /// <summary>
        /// Returns the address currency when valued, otherwise the legal seat's, otherwise null, so
        /// callers must handle a null result. pIndirizzo must not be null.
        /// </summary>
        public static Entity.Valuta GetValutaFromCliente(IAmbiente Ambiente, Entity.Cliente pCliente, Entity.Indirizzo pIndirizzo)
        {
            Entity.Valuta result = null;
            if (Entity.Valuta.isValorizzato(pIndirizzo.CodiceValuta) == true)
            {
                result = Ambiente.ListinoDAL.GetValutaFromCodiceValuta(pIndirizzo.CodiceValuta);
            }
            else if (Entity.Valuta.isValorizzato(pCliente.IndirizzoSedeLegale.CodiceValuta) == true)
            {
                result = Ambiente.ListinoDAL.GetValutaFromCodiceValuta(pCliente.IndirizzoSedeLegale.CodiceValuta);
            }

            return result;
        }

        /// <summary>
        /// Returns the base, personalized and promotional lists, in that order. All three come from
        /// the address when any one of them is valued there; otherwise all three come from the
        /// legal seat, so the two sources are never mixed. Example: an address with only a
        /// personalized list also yields its unvalued base and promotional lists.
        /// </summary>
        public static Entity.Listino[] GetListiniFromCliente(IAmbiente Ambiente, Entity.Cliente pCliente, Entity.Indirizzo pIndirizzo)
        {
            Entity.Listino[] result = new Entity.Listino[3];

            if (Entity.Listino.isValorizzato(pIndirizzo.ListinoBase) == true || Entity.Listino.isValorizzato(pIndirizzo.ListinoPersonalizzato) == true || Entity.Listino.isValorizzato(pIndirizzo.ListinoPromozionale) == true)
            {
                result[0] = pIndirizzo.ListinoBase;
                result[1] = pIndirizzo.ListinoPersonalizzato;
                result[2] = pIndirizzo.ListinoPromozionale;
            }
            else
            {
                result[0] = pCliente.IndirizzoSedeLegale.ListinoBase;
                result[1] = pCliente.IndirizzoSedeLegale.ListinoPersonalizzato;
                result[2] = pCliente.IndirizzoSedeLegale.ListinoPromozionale;
            }

            return result;
        }

        /// <summary>
        /// funzione che mi restituisce la grigliaSconti del cliente.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="pCliente"></param>
        /// <param name="pIndirizzo"></param>
        /// <returns></returns>
        public static Entity.GrigliaSconti GetGrigliaScontiFromCliente(IAmbiente Ambiente, Entity.Cliente pCliente, Entity.Indirizzo pIndirizzo)
        {
            // Takes the whole six-slot grid from the address when valid, otherwise from the legal
            // seat when valid, otherwise an empty grid. Slots are never mixed between the two
            // sources.
            Entity.GrigliaSconti result = new Entity.GrigliaSconti();
            Entity.GrigliaSconti gsIndirizzo = new Entity.GrigliaSconti(pIndirizzo.ScontoORicarica1
                                      , pIndirizzo.ScontoORicarica2
                                      , pIndirizzo.ScontoORicarica3
                                      , pIndirizzo.ScontoORicarica4
                                      , pIndirizzo.ScontoORicarica5
                                      , pIndirizzo.ScontoORicarica6);

            if (gsIndirizzo.IsScontiValidi())
            {
                result = gsIndirizzo;
            }
            else
            {
                Entity.GrigliaSconti gsAnagrafica = new Entity.GrigliaSconti(pCliente.IndirizzoSedeLegale.ScontoORicarica1
                                          , pCliente.IndirizzoSedeLegale.ScontoORicarica2
                                          , pCliente.IndirizzoSedeLegale.ScontoORicarica3
                                          , pCliente.IndirizzoSedeLegale.ScontoORicarica4
                                          , pCliente.IndirizzoSedeLegale.ScontoORicarica5
                                          , pCliente.IndirizzoSedeLegale.ScontoORicarica6);
                if (gsAnagrafica.IsScontiValidi())
                {
                    result = gsAnagrafica;
                }
            }

            return result;
        }

        /// <summary>
        /// Info sui pagamenti consentiti al Cliente.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="pCliente"></param>
        /// <returns></returns>
        public static Entity.ModalitaPagamento GetModalitaPagamentoFromCliente(IAmbiente Ambiente, Entity.Cliente pCliente, Entity.Indirizzo pIndirizzoDoc)
        {
            // The payment mode code is the address's when valued, otherwise the legal seat's. A
            // null address keeps "0", which is still passed to the DAL.
            string codiceMododipagamento = "0";
            if (pIndirizzoDoc != null)
            {
                if (Entity.ModalitaPagamento.isValorizzato(pIndirizzoDoc.ModalitaDIPagamento))
                {
                    codiceMododipagamento = pIndirizzoDoc.ModalitaDIPagamento;
                }
                else
                {
                    codiceMododipagamento = pCliente.IndirizzoSedeLegale.ModalitaDIPagamento;
                }
            }

            return Ambiente.ListinoDAL.GetModalitaPagamentoFromCodice(codiceMododipagamento);
        }

        /// <summary>
        /// Metodo che restituisce la lista dei possibili Imballi disponibili per un'articolo.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="pArticolo"></param>
        /// <param name="pCliente"></param>
        /// <param name="pIndirizzoSoggetto"></param>
        /// <param name="pInfoPagamentoCliente"></param>
        /// <param name="pDataPrezzatura"></param>
        /// <param name="pQuantita"></param>
        /// <param name="pIsValorizzaIVA"></param>
        /// <param name="pTestataIVA"></param>
        /// <param name="IdContratto"></param>
        /// <param name="GrigliaScontiTestata"></param>
        /// <returns></returns>
        public static List<Entity.ImballiXArticolo> GetListaImballiXArticoloPrezzati(IAmbiente Ambiente, Entity.Articolo pArticolo, Entity.Cliente pCliente
                                                    , Entity.Indirizzo pIndirizzoSoggetto, Entity.InfoPagamento pInfoPagamentoCliente
                                                    , DateTime pDataPrezzatura, decimal pQuantita
                                                    , bool pIsValorizzaIVA
                                                    , Entity.IVA pTestataIVA, string IdContratto
                                                    , Entity.GrigliaSconti GrigliaScontiDiTestata)
        {
            // Every packaging of the article gets the same pricing, computed once for quantity 1
            // and with no promotion, whatever pQuantita is. PrezzaturaStandard points to that
            // single shared object for all packagings. PrezzaturaImputata receives a separate
            // clone per packaging, so editing one imputed pricing does not touch the others.
            List<Entity.ImballiXArticolo> listaImballiPrezzati = Ambiente.ArticoloDAL.GetListaImballiArticoloNonPrezzati(pArticolo);

            Entity.Prezzatura prezzatura = GetPrezzatura(Ambiente, pArticolo, pCliente
                                                    , pIndirizzoSoggetto, pInfoPagamentoCliente
                                                    , pDataPrezzatura, 1
                                                    , pIsValorizzaIVA
                                                    , pTestataIVA, IdContratto
                                                    , null
                                                    , GrigliaScontiDiTestata);

            int index;
            for (index = 0; index < listaImballiPrezzati.Count(); index++)
            {
                Entity.Prezzatura pr1 = new Entity.Prezzatura();
                pr1 = prezzatura.Clone() as Entity.Prezzatura;
                listaImballiPrezzati[index].PrezzaturaStandard = prezzatura;

                Entity.Prezzatura pr2 = new Entity.Prezzatura();

                pr2 = prezzatura.Clone() as Entity.Prezzatura;

                listaImballiPrezzati[index].PrezzaturaImputata = pr2;
            }

            return listaImballiPrezzati;
        }

        /// <summary>
        /// Convenience overload for an order line: the environment is Ambiente.ambienteCorrente,
        /// the date is DateTime.Now, VAT is valued, and header data come from the order. A null
        /// list becomes an empty one.
        /// </summary>
        public static List<Entity.ImballiXArticolo> GetListaImballiXArticoloPrezzati(Entity.RigaOrdine ro, Entity.TestataOrdine to)
        {
            List<Entity.ImballiXArticolo> result = GetListaImballiXArticoloPrezzati(Ambiente.ambienteCorrente, ro.art, to.ClienteDoc, to.IndirizzoDoc, to.PagamentoDoc, DateTime.Now, ro.QuantitaImputata, true, to.IVATestata, to.ContrattoApplicato, to.GrigliaScontiTestata);

            if (result == null)
            {
                result = new List<Entity.ImballiXArticolo>();
            }

            return result;
        }

        /// <summary>
        /// Prices the article in ParametriDAL.ListinoPerPrezziMinimi for quantity 1 at the given
        /// date. When that list is not valued, the result has IsTrovato false. No currency check is
        /// made here.
        /// </summary>
        public static Entity.InfoListino GetListinoXPrezzoMinimo(IAmbiente Ambiente, Entity.Articolo art, DateTime pDataPrezzatura, Entity.Valuta Val)
        {
            Entity.InfoListino pr = new Entity.InfoListino();

            pr.IsTrovato = false;

            Entity.Listino listinoBase = Ambiente.ParametriDAL.ListinoPerPrezziMinimi;

            if (Entity.Listino.isValorizzato(listinoBase))
            {
                pr = GetInfoListino(Ambiente, art, listinoBase, pDataPrezzatura, 1);
            }

            return pr;
        }

        /// <summary>
        /// The three list-type helpers differ only in the numeric range passed: 50 to 59 for base,
        /// 60 to 69 for personalized and 70 to 79 for promotional list types.
        /// </summary>
        public static List<Entity.CoppiaValori> GetListaTipiListinoBaseXInserimentoOrdine(IAmbiente Ambiente)
        {
            return Ambiente.ListinoDAL.GetListaTipiListino(Ambiente.CodiceFunzione, "0", "0", 50, 59);
        }

        public static List<Entity.CoppiaValori> GetListaTipiListinoPersonalizzatoXInserimentoOrdine(IAmbiente Ambiente)
        {
            return Ambiente.ListinoDAL.GetListaTipiListino(Ambiente.CodiceFunzione, "0", "0", 60, 69);
        }

        public static List<Entity.CoppiaValori> GetListaTipiListinoPromozionaleXInserimentoOrdine(IAmbiente Ambiente)
        {
            return Ambiente.ListinoDAL.GetListaTipiListino(Ambiente.CodiceFunzione, "0", "0", 70, 79);
        }

        /// <summary>
        /// Metodo utilizzato per la gestione della griglia sconti della testata del passaggio precedente.
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="pCliente"></param>
        /// <param name="pIndirizzoSoggetto"></param>
        /// <returns></returns>
        public static bool GetScontiCliente(IAmbiente Ambiente, string pCodiceCategoriaScontoVendita, string pMarcaArticolo, Entity.Cliente pCliente
                                           , Entity.Indirizzo pIndirizzoSoggetto, DateTime pDataPrezzatura, ref Entity.GrigliaSconti pGs
                                           , ref decimal pPag, ref Entity.Listino pLis)
        {
            // Fallback chain in which the first success wins. It tries customer discounts by
            // category, customer, address and date; then by category and brand on the address;
            // then by brand alone with category "0"; then with "0","0". Only the first query uses
            // the date, and the same ref holders pass through every attempt.
            bool bReturn = Ambiente.ListinoDAL.GetScontiCliente(pCodiceCategoriaScontoVendita, pCliente, pIndirizzoSoggetto
                                                                        , pDataPrezzatura, ref pGs, ref pPag, ref pLis);

            if (bReturn == false)
            {
                bReturn = Ambiente.ListinoDAL.GetScontiXMarcaIndirizzoCliente(pCodiceCategoriaScontoVendita, pMarcaArticolo, pCliente, pIndirizzoSoggetto
                                                                        , ref pGs, ref pPag, ref pLis);
                if (bReturn == false)
                {
                    bReturn = Ambiente.ListinoDAL.GetScontiXMarcaIndirizzoCliente("0", pMarcaArticolo, pCliente, pIndirizzoSoggetto
                                                                        , ref pGs, ref pPag, ref pLis);
                    if (bReturn == false)
                    {
                        bReturn = Ambiente.ListinoDAL.GetScontiXMarcaIndirizzoCliente("0", "0", pCliente, pIndirizzoSoggetto
                                                                        , ref pGs, ref pPag, ref pLis);
                    }
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Chooses the document's default base, personalized and promotional lists according to
        /// TipoLogicaUsoListini.
        /// </summary>
        public static Entity.Listino[] GetListiniDiDefaultXTestataDoc(IAmbiente Ambiente,
                                                                      Entity.Listino[] ListiniDaIndirizziCliente,
                                                                      string CodicePuntoVendita)
        {
            Entity.Listino[] result = new Entity.Listino[3];

            Entity.TipoLogicaListini tll = Ambiente.ParametriDAL.TipoLogicaUsoListini;

            switch (tll)
            {
                case Entity.TipoLogicaListini.PDV_INDIRIZZO:
                    // Returns the caller's array itself, not a copy.
                    result = ListiniDaIndirizziCliente;
                    break;
                // Company lists: for each use, the one with the lowest LivelloDiPreferenza. First
                // throws when a use has no list. The catch rethrows a plain Exception carrying
                // only the message, without the original attached as inner exception.
                case Entity.TipoLogicaListini.PDV_AZIENDALE:
                    {
                        try
                        {
                            result[0] = Ambiente.ListinoDAL.GetListiniAziendali(Entity.TipoUsoListino.VENDITA).OrderBy(x => x.LivelloDiPreferenza).First().Listino;
                            result[1] = Ambiente.ListinoDAL.GetListiniAziendali(Entity.TipoUsoListino.VENDITALISTINIPERSONALIZZATI).OrderBy(x => x.LivelloDiPreferenza).First().Listino;
                            result[2] = Ambiente.ListinoDAL.GetListiniAziendali(Entity.TipoUsoListino.LISTINOPROMOZIONALE).OrderBy(x => x.LivelloDiPreferenza).First().Listino;
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Errore recupero listini Aziendali " + ex.Message);
                        }

                    }
                    break;
                // Point-of-sale logic for every other setting: per use, the point of sale's list
                // with the lowest LivelloDiPreferenza, or null when it has none.
                default:
                    {
                        try
                        {
                            Entity.ListinoEsteso pVendita0 = Ambiente.ListinoDAL.GetListiniXPuntoVendita(Entity.TipoUsoListino.VENDITA, CodicePuntoVendita).OrderBy(x => x.LivelloDiPreferenza).FirstOrDefault();
                            Entity.ListinoEsteso pListPers1 = Ambiente.ListinoDAL.GetListiniXPuntoVendita(Entity.TipoUsoListino.VENDITALISTINIPERSONALIZZATI, CodicePuntoVendita).OrderBy(x => x.LivelloDiPreferenza).FirstOrDefault();
                            Entity.ListinoEsteso pPromo2 = Ambiente.ListinoDAL.GetListiniXPuntoVendita(Entity.TipoUsoListino.LISTINOPROMOZIONALE, CodicePuntoVendita).OrderBy(x => x.LivelloDiPreferenza).FirstOrDefault();

                            // PDV_UNA_SOLA_VOLTA ignores the customer's lists and takes the point
                            // of sale's, using "0","0" where none exists.
                            if (tll == Entity.TipoLogicaListini.PDV_UNA_SOLA_VOLTA)
                            {
                                result[0] = (pVendita0 == null) ? new Entity.Listino("0", "0") : pVendita0.Listino;
                                result[1] = (pListPers1 == null) ? new Entity.Listino("0", "0") : pListPers1.Listino;
                                result[2] = (pPromo2 == null) ? new Entity.Listino("0", "0") : pPromo2.Listino;
                            }
                            else
                            {
                                // se il listino del cliente è valido anche nel punto vendita gli si dà la precedenza.
                                if (Ambiente.ListinoDAL.GetListiniXPuntoVendita(Entity.TipoUsoListino.VENDITA, CodicePuntoVendita)
                                    .Where(y => y.Listino.Codice == ListiniDaIndirizziCliente[0].Codice && y.Listino.Tipo == ListiniDaIndirizziCliente[0].Tipo)
                                    .OrderBy(x => x.LivelloDiPreferenza).ToList().Count() > 0 && Ambiente.ParametriDAL.IsPrioritarioPVSuIndCliXListinoBase)
                                {
                                    // Otherwise each slot follows its own priority parameter. When
                                    // the parameter is on and the customer's list is among the
                                    // point of sale's lists, the customer's list is kept. When it
                                    // is on and the list is not there, the point of sale's top
                                    // list or "0","0" is used. When it is off, the customer's list
                                    // is used. Example: with the parameter on and a customer base
                                    // list not offered at the point of sale, the point of sale's
                                    // preferred base list is chosen. ListiniDaIndirizziCliente
                                    // needs three non-null entries here.
                                    result[0] = ListiniDaIndirizziCliente[0];
                                }
                                else
                                {
                                    result[0] = (Ambiente.ParametriDAL.IsPrioritarioPVSuIndCliXListinoBase) ? ((pVendita0 == null) ? new Entity.Listino("0", "0") : pVendita0.Listino) : ListiniDaIndirizziCliente[0];
                                }
                                if (Ambiente.ListinoDAL.GetListiniXPuntoVendita(Entity.TipoUsoListino.VENDITALISTINIPERSONALIZZATI, CodicePuntoVendita)
                                    .Where(y => y.Listino.Codice == ListiniDaIndirizziCliente[1].Codice && y.Listino.Tipo == ListiniDaIndirizziCliente[1].Tipo)
                                    .OrderBy(x => x.LivelloDiPreferenza).ToList().Count() > 0 && Ambiente.ParametriDAL.IsPrioritarioPVSuIndCliXListinoPers)
                                {
                                    result[1] = ListiniDaIndirizziCliente[1];
                                }
                                else
                                {
                                    result[1] = (Ambiente.ParametriDAL.IsPrioritarioPVSuIndCliXListinoPers) ? ((pListPers1 == null) ? new Entity.Listino("0", "0") : pListPers1.Listino) : ListiniDaIndirizziCliente[1];
                                }
                                if (Ambiente.ListinoDAL.GetListiniXPuntoVendita(Entity.TipoUsoListino.LISTINOPROMOZIONALE, CodicePuntoVendita)
                                    .Where(y => y.Listino.Codice == ListiniDaIndirizziCliente[2].Codice && y.Listino.Tipo == ListiniDaIndirizziCliente[2].Tipo)
                                    .OrderBy(x => x.LivelloDiPreferenza).ToList().Count() > 0 && Ambiente.ParametriDAL.IsPrioritarioPVSuIndCliXListinoProm)
                                {
                                    result[2] = ListiniDaIndirizziCliente[2];
                                }
                                else
                                {
                                    result[2] = (Ambiente.ParametriDAL.IsPrioritarioPVSuIndCliXListinoProm) ? ((pPromo2 == null) ? new Entity.Listino("0", "0") : pPromo2.Listino) : ListiniDaIndirizziCliente[2];
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // As in the company branch, failures are rethrown carrying only the
                            // point-of-sale code and the message.
                            throw new Exception("Errore recupero listini X Punto Vendita PV: " + CodicePuntoVendita + " " + ex.Message);
                        }

                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// metodo utilizzato x calcolo griglia sconti dal contratto
        /// </summary>
        /// <param name="pDataPrezzatura"></param>
        /// <param name="IdContratto"></param>
        /// <param name="pArticolo"></param>
        /// <returns></returns>
        public static Entity.GrigliaSconti GetGrigliaScontiFromContratto(IAmbiente Ambiente, string IdContratto, DateTime pDataPrezzatura, Entity.Articolo pArticolo)
        {
            // Builds the contract grid in two parts, and every value is appended with its sign
            // reversed, so a contract value of 10 is appended as -10. The first part is a base
            // discount: the first base-discount row matching the article by catalog, brand,
            // article type or type typology, or else the contract header's value when non-zero.
            // The second part is the contract's article rows; if there are none, the general,
            // brand and catalog rows are used, excluding any row identical to the chosen base row.
            Entity.GrigliaSconti gs = new Entity.GrigliaSconti();

            Entity.TestataContratto testataContratto = Ambiente.ListinoDAL.GetTestataContratto(IdContratto);

            List<Entity.RigaContratto> righeContratto = Ambiente.ListinoDAL.GetListaRigheContrattoXScontiBase(IdContratto, pDataPrezzatura);
            Entity.RigaContratto rigaContrattoXScontoBaseMYCONTR3 = null;

            List<Entity.RigaContrattoArticolo> righeContrArtXScontoBaseMYCONTR3;
            if (righeContratto != null && righeContratto.Count > 0)
            {
                string codiceTipologiaArticolo = Ambiente.ArticoloDAL.GetTipoTipologiaFromTipoArticolo(pArticolo.CodiceTipoArticolo);
                // Rows are checked in the order returned, and the first row matching in any of the
                // four ways wins, whichever kind it matches.
                foreach (var rc in righeContratto)
                {
                    if (rc.TipoRiga == Entity.TipoRigaContratto.CatalogoArticolo && rc.CodiceAmbito == pArticolo.CodiceCatalogo)
                    {
                        rigaContrattoXScontoBaseMYCONTR3 = rc;
                        break;
                    }
                    else if (rc.TipoRiga == Entity.TipoRigaContratto.Marca && rc.CodiceAmbito == pArticolo.CodiceMarca)
                    {
                        rigaContrattoXScontoBaseMYCONTR3 = rc;
                        break;
                    }
                    else if (rc.TipoRiga == Entity.TipoRigaContratto.TipoArticolo && rc.CodiceAmbito == pArticolo.CodiceTipoArticolo)
                    {
                        rigaContrattoXScontoBaseMYCONTR3 = rc;
                        break;
                    }
                    else if (rc.TipoRiga == Entity.TipoRigaContratto.TipoTipologiaArticolo && rc.CodiceAmbito == codiceTipologiaArticolo)
                    {
                        rigaContrattoXScontoBaseMYCONTR3 = rc;
                        break;
                    }
                }
            }

            if (rigaContrattoXScontoBaseMYCONTR3 != null)
            {
                // A matched row is appended even when its value is zero, while the header value is
                // appended only when non-zero.
                gs.AccodaSconto(-(rigaContrattoXScontoBaseMYCONTR3.RicaricaOSconto));
            }
            else if (testataContratto != null)
            {
                if (testataContratto.RicaricaOSconto != 0)
                {
                    gs.AccodaSconto(-(testataContratto.RicaricaOSconto));
                }
            }

            //gestisco la parte di ricerca x riga Articoli Contratto
            righeContrArtXScontoBaseMYCONTR3 = Ambiente.ListinoDAL.GetRigheContrattoArticolo(IdContratto, pDataPrezzatura.Date, Entity.TipoRigaContratto.ContrattoArticolo, pArticolo);

            // Article rows and the remaining row kinds are alternatives: when at least one article
            // row exists, the general, brand and catalog rows are not read.
            if (righeContrArtXScontoBaseMYCONTR3 != null && righeContrArtXScontoBaseMYCONTR3.Count > 0)
            {
                foreach (var rca in righeContrArtXScontoBaseMYCONTR3)
                {
                    if (rca != null)
                    {
                        if (rca.RicaricaOSconto != 0)
                        {
                            gs.AccodaSconto(-(rca.RicaricaOSconto));
                        }
                    }
                }
            }
            else
            {
                //se non esistono sconti con articolo contratto vado a verificare se gli stessi esistono sui restanti casi
                foreach (Entity.RigaContratto rc in GetRigheContratto(Ambiente, IdContratto, pDataPrezzatura, pArticolo, rigaContrattoXScontoBaseMYCONTR3))
                {
                    if (rc.RicaricaOSconto != 0)
                    {
                        gs.AccodaSconto(-(rc.RicaricaOSconto));
                    }
                }
            }

            return gs;
        }

        /// <summary>
        /// Restituisce la lista delle righe contratto da utilizzare con eslusiione di quelle presenti in riga passato
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="IdContratto"></param>
        /// <param name="pDataPrezzatura"></param>
        /// <param name="pArticolo"></param>
        /// <param name="rigaContrattoXScontoBaseMYCONTR3"></param>
        /// <returns></returns>
        public static List<Entity.RigaContratto> GetRigheContratto(IAmbiente Ambiente, string IdContratto, DateTime pDataPrezzatura, Entity.Articolo pArticolo, Entity.RigaContratto rigaContrattoXScontoBaseMYCONTR3)
        {
            // Gathers general rows, then brand rows for the article's brand, then catalog rows for
            // its catalog, all valid on the date's day. Any row with the same scope and type as
            // the chosen base row is dropped.
            List<Entity.RigaContratto> result = new List<Entity.RigaContratto>();
            List<Entity.RigaContratto> righeContratto = Ambiente.ListinoDAL.GetRigheContratto(IdContratto, pDataPrezzatura.Date, Entity.TipoRigaContratto.Generale, string.Empty);

            if (righeContratto != null && righeContratto.Count > 0)
            {
                foreach (var rc in righeContratto)
                {
                    if (isRigaContrattoDaAggiungere(rc, rigaContrattoXScontoBaseMYCONTR3))
                    {
                        result.Add(rc);
                    }
                }
            }

            List<Entity.RigaContratto> righeXMarca = Ambiente.ListinoDAL.GetRigheContratto(IdContratto, pDataPrezzatura.Date, Entity.TipoRigaContratto.Marca, pArticolo.CodiceMarca);

            if (righeXMarca != null && righeXMarca.Count > 0)
            {
                foreach (var rc in righeXMarca)
                {
                    if (isRigaContrattoDaAggiungere(rc, rigaContrattoXScontoBaseMYCONTR3))
                    {
                        result.Add(rc);
                    }
                }
            }

            List<Entity.RigaContratto> righeXCatalogo = Ambiente.ListinoDAL.GetRigheContratto(IdContratto, pDataPrezzatura.Date, Entity.TipoRigaContratto.CatalogoArticolo, pArticolo.CodiceCatalogo);
            if (righeXCatalogo != null && righeXCatalogo.Count > 0)
            {
                foreach (var rc in righeXCatalogo)
                {
                    if (isRigaContrattoDaAggiungere(rc, rigaContrattoXScontoBaseMYCONTR3))
                    {
                        result.Add(rc);
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// Returns false only for a row with the same CodiceAmbito and TipoRiga as the base row.
        /// With no base row, every row is added.
        /// </summary>
        public static bool isRigaContrattoDaAggiungere(Entity.RigaContratto rigaContrattoMYCONTR1, Entity.RigaContratto rigaContrattoMYCONTR3)
        {
            if (rigaContrattoMYCONTR3 == null)
            {
                return true;
            }

            if (rigaContrattoMYCONTR1.CodiceAmbito == rigaContrattoMYCONTR3.CodiceAmbito && rigaContrattoMYCONTR1.TipoRiga == rigaContrattoMYCONTR3.TipoRiga)
            {
                return false;
            }

            return true;
        }

        public static Entity.RigaContrattoArticolo GetRigaContrattoArticolo(IAmbiente Ambiente, Entity.Articolo pArticolo, DateTime pDataPrezzatura, string IdContratto)
        {
            Entity.RigaContrattoArticolo result = new Entity.RigaContrattoArticolo();


            return result;
        }

        /// <summary>
        /// For each contract header of the customer at the date, loads its base-discount rows, its
        /// rows and its article rows, which means three DAL calls per header.
        /// </summary>
        public static List<Entity.TestataContrattoXVisualizzazione> GetListaTestateContrattoXCliente(IAmbiente Ambiente, Entity.Cliente pCliente, DateTime? pDataPrezzatura)
        {
            List<Entity.TestataContrattoXVisualizzazione> ltcxv = new List<Entity.TestataContrattoXVisualizzazione>();

            List<Entity.TestataContratto> ltc = Ambiente.ListinoDAL.GetListaTestateContrattoXCliente(pCliente, pDataPrezzatura);

            foreach (Entity.TestataContratto tc in ltc)
            {
                Entity.TestataContrattoXVisualizzazione tcxv = new Entity.TestataContrattoXVisualizzazione();
                tcxv.Testata = tc;
                tcxv.ListaScontiBase = Ambiente.ListinoDAL.GetListaRigheContrattoXScontiBase(tc.Id, pDataPrezzatura);
                tcxv.ListaRigheContratto = Ambiente.ListinoDAL.GetListaRigheContratto(tc.Id, pDataPrezzatura);
                tcxv.ListaRigheContrattiArticolo = Ambiente.ListinoDAL.GetListaRigheContrattoArticoli(tc.Id, pDataPrezzatura);

                ltcxv.Add(tcxv);
            }

            return ltcxv;
        }

        /// <summary>
        /// The nullable flag selects the row sets: false, the default, reads parent rows only; true
        /// reads size-and-colour rows only; null reads both. Parent rows come first in the result,
        /// then size-and-colour rows, and the combined list passes through
        /// GetListaRighePromozioniConvertite.
        /// </summary>
        public static List<Entity.RigaPromozione> GetRighePromozione(IAmbiente Ambiente, List<Entity.TestataPromozione> ltp, Entity.Articolo art, bool? IsSoloArticoliTagliaEColoreOArticoliPadri = false)
        {
            List<Entity.RigaPromozione> result = new List<Entity.RigaPromozione>();

            List<Entity.RigaPromozione> righePromozione = null;
            List<Entity.RigaPromozione> righePromozioneTagliaEColore = null;

            //priorità di copia a toglia e colore rispetto a padri di promozione.
            if (IsSoloArticoliTagliaEColoreOArticoliPadri == false || IsSoloArticoliTagliaEColoreOArticoliPadri == null)
            {
                righePromozione = Ambiente.ListinoDAL.GetRighePromozione(ltp, art);
            }
            if (IsSoloArticoliTagliaEColoreOArticoliPadri == true || IsSoloArticoliTagliaEColoreOArticoliPadri == null)
            {
                righePromozioneTagliaEColore = Ambiente.ListinoDAL.GetRighePromozioneSoloTagliaEColore(ltp, art);
            }

            // A set excluded by the flag stays null. Null and empty sets add nothing.
            if (righePromozione != null && righePromozione.Any()) result.AddRange(righePromozione);
            if (righePromozioneTagliaEColore != null && righePromozioneTagliaEColore.Any()) result.AddRange(righePromozioneTagliaEColore);

            result = GetListaRighePromozioniConvertite(Ambiente, art, result);
            return result;
        }

        /// <summary>
        /// Converts quantities from units to packs when
        /// IsCalcoloApplicabilitaPromoSuQuantitaInserita is on and the article's default packaging
        /// holds more than one unit. Only AcquistaXEScontoSuT3ETOGRAPONeNeSconfeziono3oPiu and
        /// SpecialeImportoFisso rows are converted; other rows pass through unchanged. Without
        /// conversion, the original list object is returned.
        /// </summary>
        private static List<Entity.RigaPromozione> GetListaRighePromozioniConvertite(IAmbiente Ambiente, Entity.Articolo art, List<Entity.RigaPromozione> lrp)
        {

            if (Ambiente.ParametriDAL.IsCalcoloApplicabilitaPromoSuQuantitaInserita == false)
            {
                return lrp;
            }

            List<Entity.RigaPromozione> risp = new List<Entity.RigaPromozione>();
            // When there is no default packaging, the rows stay in units.
            Entity.ImballiXArticolo imballoDiDefault = GestioneArticolo.GetImballoDiDefault(Ambiente, art);

            if (imballoDiDefault != null && imballoDiDefault.QtaXImballo > 1)
            {
                for (int i = 0; i < lrp.Count; i++)
                {
                    Entity.RigaPromozione rp = lrp[i];
                    if (rp.TipoPromozione == Entity.TipoTestataPromozione.AcquistaXEScontoSuT3ETOGRAPONeNeSconfeziono3oPiu ||
                        rp.TipoPromozione == Entity.TipoTestataPromozione.SpecialeImportoFisso)
                    {
                        ConvertiRigaPromozioneXImballo(ref rp, imballoDiDefault.QtaXImballo);
                    }
                    risp.Add(rp);
                }
            }
            else
            {
                risp = lrp;
            }
            return risp;
        }

        /// <summary>
        /// Divides the three quantity thresholds by the units per pack and rounds down. Example
        /// with 12 units per pack: 25 needed becomes 2, a minimum of 24 becomes 2, and a maximum of
        /// 60 becomes 5. Conversion is all or nothing: if any positive threshold would round down
        /// to 0, as a minimum of 6 would, the row is left in units. The caller only passes packs
        /// larger than 1, so the divisor is never zero.
        /// </summary>
        private static void ConvertiRigaPromozioneXImballo(ref Entity.RigaPromozione rigaPromozione, decimal qtaXImballo)
        {
            decimal qtaCalcolataDaImballo = (Math.Floor
                (
                    rigaPromozione.QtaNecessaria / qtaXImballo
                ));

            decimal minCalcolataDaimballo = (Math.Floor
                (
                    rigaPromozione.QtaMinXInnescoPromozione / qtaXImballo
                ));

            decimal maxCalcolataDaimballo = (Math.Floor
                (
                    rigaPromozione.QtaMAXXInnescoPromozione / qtaXImballo
                ));

            // Zero thresholds may stay zero; only a positive one falling to zero aborts the
            // conversion.
            if (
                    ((qtaCalcolataDaImballo == 0) && (rigaPromozione.QtaNecessaria > 0))
                    ||
                    ((minCalcolataDaimballo == 0) && (rigaPromozione.QtaMinXInnescoPromozione > 0))
                    ||
                    ((maxCalcolataDaimballo == 0) && (rigaPromozione.QtaMAXXInnescoPromozione > 0))
                )
            {
                return;
            }
            rigaPromozione.QtaNecessaria = qtaCalcolataDaImballo;
            rigaPromozione.QtaMinXInnescoPromozione = minCalcolataDaimballo;
            rigaPromozione.QtaMAXXInnescoPromozione = maxCalcolataDaimballo;
        }

        /// <summary>
        /// The channel list is the default channel plus the literal "B2B" on MySQL databases, and
        /// otherwise the default channel plus the app channel. Codes that are not valued are
        /// dropped.
        /// </summary>
        public static void GetInfoXGestionePromozioniXCanale(IAmbiente Ambiente, out bool isAbilitatePromozioniXCanale, out List<string> listaCanali)
        {
            isAbilitatePromozioniXCanale = GestioneParametri.IsAbilitatePromozioniXCanale(Ambiente);
            if (Ambiente.DataBaseType == Entity.DBType.MySqlDatabase)
            {
                List<string> lstcanali = new List<string>();
                lstcanali.Add(Ambiente.ParametriDAL.ChannelIDDefault);
                lstcanali.Add("B2B");
                listaCanali = lstcanali.Where(a => Entity.Utility.IsCodiceValorizzato(a)).ToList();
            }
            else
            {
                List<string> lstcanali = new List<string>();
                lstcanali.Add(Ambiente.ParametriDAL.ChannelIDDefault);
                lstcanali.Add(Ambiente.ParametriDAL.ChannelIDApp);
                listaCanali = lstcanali.Where(a => Entity.Utility.IsCodiceValorizzato(a)).ToList();
            }
        }

        /// <summary>
        /// Lists the promotion rows visible for an article in an order. With a promotion code, only
        /// that header is read; otherwise every header for the order and its channels. Header-level
        /// and row-level promotion types and slave types are dropped, gift rows are kept only for
        /// the exact article, and each row is joined to its header by code. For
        /// FissaPrezzoListinoBase headers with a reference list, the row's PrezzoNetto is
        /// overwritten with the reference-list price for quantity 1.
        /// </summary>
        public static List<Entity.RigaPromozioneXVisualizzazione> GetListaRighePromozione(IAmbiente Ambiente, Entity.TestataOrdine to, Entity.Articolo art, string codicePromo, bool? IsSoloArticoliTagliaEColoreOArticoliPadri)
        {
            List<Entity.RigaPromozioneXVisualizzazione> lrpxv = null;
            List<Entity.TestataPromozione> ltp = new List<Entity.TestataPromozione>();
            if (!string.IsNullOrEmpty(codicePromo))
            {
                Entity.TestataPromozione testataPromozione = Ambiente.ListinoDAL.GetTestataPromozione(codicePromo);
                if (testataPromozione != null)
                {
                    ltp.Add(testataPromozione);
                }
            }
            else
            {
                bool isAbilitatePromozioniXCanale;
                List<string> listaCanali;

                GetInfoXGestionePromozioniXCanale(Ambiente, out isAbilitatePromozioniXCanale, out listaCanali);
                ltp = Ambiente.ListinoDAL.GetTestatePromozione(to, isAbilitatePromozioniXCanale, listaCanali);
            }

            //escludo promo che potrebbero far uscire casino se applicate impropriamente
            ltp = ltp.Where(x => !Entity.TestataPromozione.IsTipoPromozioneDiTestataODiRiga(x.TipoPromozione)).ToList();

            // The join yields one entry per row and header with equal Codice, so rows whose header
            // was filtered out disappear here.
            lrpxv = (from r in GetRighePromozione(Ambiente, ltp, art, IsSoloArticoliTagliaEColoreOArticoliPadri).Where(x => (x.TipoPromozione != Entity.TipoTestataPromozione.Omaggio || x.CodiceInternoArticolo == art.CodiceInterno))
                     join t in ltp on r.Codice equals t.Codice select new Entity.RigaPromozioneXVisualizzazione { testata = t, riga = r }).ToList();

            if (lrpxv == null) { lrpxv = new List<Entity.RigaPromozioneXVisualizzazione>(); }

            // Slave promotion rows are removed after the join, so they are dropped even when their
            // header passed the first filter.
            lrpxv = lrpxv.Where(x => x.riga.TipoPromozione != Entity.TipoTestataPromozione.ScontoAddizionaleMasterSlave_TestataSlave).ToList();
            foreach (Entity.RigaPromozioneXVisualizzazione riga in lrpxv)
            {
                if (riga.testata.TipoPromozione == Entity.TipoTestataPromozione.FissaPrezzoListinoBase &&
                    riga.testata.ListinoDiRiferimento != null &&
                    !string.IsNullOrEmpty(riga.testata.ListinoDiRiferimento.Codice))
                {
                    // The reference price comes from a full GetPrezzatura run with the order's
                    // contract and header grid, and only its PrezzoInValuta is copied into the
                    // row.
                    Entity.Prezzatura prezzaturaListinoDiRiferimento = GetPrezzaturaDaListino(Ambiente, to, riga.testata.ListinoDiRiferimento, art, 1);

                    prezzaturaListinoDiRiferimento.ScontiORicariche.AzzeraSconti();
                    riga.riga.PrezzoNetto = prezzaturaListinoDiRiferimento.PrezzoInValuta;
                }
            }

            return lrpxv;
        }

        /// <summary>
        /// Same as the code-based overload, but for headers already chosen by the caller; the rows
        /// are filtered the same way.
        /// </summary>
        public static List<Entity.RigaPromozioneXVisualizzazione> GetListaRighePromozione(IAmbiente Ambiente, List<Entity.TestataPromozione> ltp, Entity.TestataOrdine to, Entity.Articolo art, bool? IsSoloArticoliTagliaEColoreOArticoliPadri = false)
        {
            List<Entity.RigaPromozioneXVisualizzazione> lrpxv = null;

            //escludo promo che potrebbero far uscire casino se applicate impropriamente
            ltp = ltp.Where(x => !Entity.TestataPromozione.IsTipoPromozioneDiTestataODiRiga(x.TipoPromozione)).ToList();

            lrpxv = (from r in GetRighePromozione(Ambiente, ltp, art, IsSoloArticoliTagliaEColoreOArticoliPadri).Where(x => x.TipoPromozione != Entity.TipoTestataPromozione.Omaggio || x.CodiceInternoArticolo == art.CodiceInterno)
                     join t in ltp on r.Codice equals t.Codice
                     select new Entity.RigaPromozioneXVisualizzazione { testata = t, riga = r }).ToList();

            if (lrpxv == null) { lrpxv = new List<Entity.RigaPromozioneXVisualizzazione>(); }

            lrpxv = lrpxv.Where(x => x.riga.TipoPromozione != Entity.TipoTestataPromozione.ScontoAddizionaleMasterSlave_TestataSlave).ToList();
            foreach (Entity.RigaPromozioneXVisualizzazione riga in lrpxv)
            {
                if (riga.testata.TipoPromozione == Entity.TipoTestataPromozione.FissaPrezzoListinoBase &&
                    riga.testata.ListinoDiRiferimento != null &&
                    !string.IsNullOrEmpty(riga.testata.ListinoDiRiferimento.Codice))
                {
                    Entity.Prezzatura prezzaturaListinoDiRiferimento = GetPrezzaturaDaListino(Ambiente, to, riga.testata.ListinoDiRiferimento, art, 1);

                    prezzaturaListinoDiRiferimento.ScontiORicariche.AzzeraSconti();
                    riga.riga.PrezzoNetto = prezzaturaListinoDiRiferimento.PrezzoInValuta;
                }
            }
            return lrpxv;
        }

        /// <summary>
        /// Fills four outputs for a promotion with discount. The first is the standard pricing of
        /// the article for quantity 1, without contract or promotion. The second is a reference
        /// pricing from the header's reference list when it has one, with discounts zeroed and
        /// IsPrezzoNettoForzato set. Without a reference list, the reference pricing is the same
        /// object as the standard one. Net display prices are read only when the pricing has a used
        /// list.
        /// </summary>
        public static void GetPrezzoNettoPerPromoConSconto(IAmbiente Ambiente, Entity.RigaPromozioneXVisualizzazione rpxv, Entity.TestataOrdine to, Entity.Articolo art, ref decimal prezzoNettoPrezzaturaStandard, ref decimal prezzoNettoListinoDiRiferimento, ref Entity.Listino listinoDiRiferimentoUtilizzato, ref Entity.Prezzatura PrezzaturaListinoDiRiferimento)
        {
            Entity.Prezzatura prezzaturaStandard = null;

            // The outputs are reset first, so caller values never survive when a pricing has no
            // used list.
            listinoDiRiferimentoUtilizzato = new Entity.Listino();
            prezzoNettoListinoDiRiferimento = new decimal();
            prezzoNettoPrezzaturaStandard = new decimal();

            prezzaturaStandard = GetPrezzatura(Ambiente, art, to.ClienteDoc, to.IndirizzoDoc, to.PagamentoDoc, DateTime.Now, 1, true, to.IVATestata, null, null, to.GrigliaScontiTestata);

            if (rpxv.testata.ListinoDiRiferimento != null && !string.IsNullOrEmpty(rpxv.testata.ListinoDiRiferimento.Codice))
            {
                PrezzaturaListinoDiRiferimento = GetPrezzaturaDaListino(Ambiente, to, rpxv.testata.ListinoDiRiferimento, art, 1);
                PrezzaturaListinoDiRiferimento.ScontiORicariche.AzzeraSconti();
                PrezzaturaListinoDiRiferimento.IsPrezzoNettoForzato = true;
                listinoDiRiferimentoUtilizzato = rpxv.testata.ListinoDiRiferimento;
            }
            else
            {
                PrezzaturaListinoDiRiferimento = prezzaturaStandard;
                if (PrezzaturaListinoDiRiferimento != null && PrezzaturaListinoDiRiferimento.ListinoUtilizzato != null)
                {
                    listinoDiRiferimentoUtilizzato = PrezzaturaListinoDiRiferimento.ListinoUtilizzato;
                }
            }

            if (PrezzaturaListinoDiRiferimento != null && PrezzaturaListinoDiRiferimento.ListinoUtilizzato != null)
            {
                prezzoNettoListinoDiRiferimento = PrezzaturaListinoDiRiferimento.PrezzoNettoXVisualizzazione;
            }

            if (prezzaturaStandard != null && prezzaturaStandard.ListinoUtilizzato != null)
            {
                prezzoNettoPrezzaturaStandard = prezzaturaStandard.PrezzoNettoXVisualizzazione;
            }
        }

        /// <summary>
        /// Controllo se l'articolo potenzialmente è promozionabile
        /// senza entrare nel dettaglio.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="testataOrdine"></param>
        /// <param name="art"></param>
        /// <returns></returns>
        public static bool IsPromozionabile(Interface.IAmbiente ambiente, Entity.TestataOrdine testataOrdine, Entity.Articolo art, List<String> promozioniDisponibili, List<String> articoliInPromozioneDisponibili, bool? IsSoloArticoliTagliaEColoreOArticoliPadri = false)
        {
            // Quick check that loads no rows. Parent articles are checked when the flag is false
            // or null: with both lists given, by membership of the article code; with only
            // promotion codes, by the DAL check on those; otherwise by the DAL check on the order
            // and its channels. A positive answer returns at once. Size-and-colour articles are
            // checked only for a true or null flag, so the default false never reaches that check.
            bool isAbilitatePromozioniXCanale;
            List<string> listaCanali;

            GetInfoXGestionePromozioniXCanale(ambiente, out isAbilitatePromozioniXCanale, out listaCanali);

            bool ok = false;

            if (IsSoloArticoliTagliaEColoreOArticoliPadri == false || IsSoloArticoliTagliaEColoreOArticoliPadri == null)
            {
                if (promozioniDisponibili != null && promozioniDisponibili.Any())
                {
                    if (articoliInPromozioneDisponibili != null && articoliInPromozioneDisponibili.Any())
                    {
                        ok = articoliInPromozioneDisponibili.Any(i => i == art.CodiceInterno);
                    }
                    else
                    {
                        ok = ambiente.ListinoDAL.IsPromozionabile(promozioniDisponibili, art);
                    }
                }
                else
                {
                    ok = ambiente.ListinoDAL.IsPromozionabile(testataOrdine, art, isAbilitatePromozioniXCanale, listaCanali);
                }
            }
            if (ok == true)
            {
                return true;

            }

            if (IsSoloArticoliTagliaEColoreOArticoliPadri == true || IsSoloArticoliTagliaEColoreOArticoliPadri == null)
            {
                //priorità di copia a toglia e colore rispetto a padri di promozione.
                ok = ambiente.ListinoDAL.IsPromozionabileSoloTagliaEColore(testataOrdine, art, isAbilitatePromozioniXCanale, listaCanali);
            }
            return ok;
        }

        /// <summary>
        /// Variant parents are always counted through GetNrPromozioniAttivabiliXPadre, whatever the
        /// flag. Other articles are counted only when the flag is false or null, so true yields 0
        /// for them.
        /// </summary>
        public static int GetNrPromozioniAttivabili(IAmbiente ambiente, Entity.TestataOrdine testataOrdine, Entity.Articolo art, bool? IsSoloArticoliTagliaEColoreOArticoliPadri = false)
        {
            int nrReturn = 0;
            bool isAbilitatePromozioniXCanale;
            List<string> listaCanali;

            GetInfoXGestionePromozioniXCanale(ambiente, out isAbilitatePromozioniXCanale, out listaCanali);

            if (art.IsArticoloPadreVarianti() == false)
            {
                if (IsSoloArticoliTagliaEColoreOArticoliPadri == false || IsSoloArticoliTagliaEColoreOArticoliPadri == null)
                {
                    nrReturn = ambiente.ListinoDAL.GetNrPromozioniAttivabili(testataOrdine, art, isAbilitatePromozioniXCanale, listaCanali);
                }
            }
            else
            {
                //Gestioie padri-varianti.
                nrReturn = ambiente.ListinoDAL.GetNrPromozioniAttivabiliXPadre(testataOrdine, art, isAbilitatePromozioniXCanale, listaCanali);
            }
            return nrReturn;
        }

        /// <summary>
        /// Same rules as the order-based overload, with an explicit list of promotion codes instead
        /// of the order.
        /// </summary>
        public static int GetNrPromozioniAttivabili(IAmbiente ambiente, List<string> listaTestataPromo, Entity.Articolo art, bool? IsSoloArticoliTagliaEColoreOArticoliPadri = false)
        {
            int nrReturn = 0;
            bool isAbilitatePromozioniXCanale;
            List<string> listaCanali;

            GetInfoXGestionePromozioniXCanale(ambiente, out isAbilitatePromozioniXCanale, out listaCanali);

            if (art.IsArticoloPadreVarianti() == false)
            {
                if (IsSoloArticoliTagliaEColoreOArticoliPadri == false || IsSoloArticoliTagliaEColoreOArticoliPadri == null)
                {
                    nrReturn = ambiente.ListinoDAL.GetNrPromozioniAttivabili(listaTestataPromo, art);
                }
            }
            else
            {
                //Gestioie padri-varianti.
                nrReturn = ambiente.ListinoDAL.GetNrPromozioniAttivabiliXPadre(listaTestataPromo, art);
            }
            return nrReturn;
        }

        /// <summary>
        /// Keeps the header types ScontoStandard, ImportoDocumento,
        /// MaggiorazioneListinoBaseCliente, SconistaticaFinoASogliaImporto and
        /// ScontoImportoAssoluto.
        /// </summary>
        public static List<Entity.TestataPromozione> GetListaTestatePromozioneDiTipoTestata(IAmbiente Ambiente, Entity.TestataOrdine to)
        {
            bool isAbilitatePromozioniXCanale;
            List<string> listaCanali;

            GetInfoXGestionePromozioniXCanale(Ambiente, out isAbilitatePromozioniXCanale, out listaCanali);
            return Ambiente.ListinoDAL.GetTestatePromozione(to, isAbilitatePromozioniXCanale, listaCanali).Where(x => x.TipoPromozione == Entity.TipoTestataPromozione.ScontoStandard ||
                                                                                                                        x.TipoPromozione == Entity.TipoTestataPromozione.ImportoDocumento ||
                                                                                                                        x.TipoPromozione == Entity.TipoTestataPromozione.MaggiorazioneListinoBaseCliente ||
                                                                                                                        x.TipoPromozione == Entity.TipoTestataPromozione.SconistaticaFinoASogliaImporto ||
                                                                                                                        x.TipoPromozione == Entity.TipoTestataPromozione.ScontoImportoAssoluto).ToList();
        }

        /// <summary>
        /// Keeps only MinimoOrdine headers.
        /// </summary>
        public static List<Entity.TestataPromozione> GetListaTestatePromozioneDiTipoTestata_MinimoOrdine(IAmbiente Ambiente, Entity.TestataOrdine to)
        {
            bool isAbilitatePromozioniXCanale;
            List<string> listaCanali;

            GetInfoXGestionePromozioniXCanale(Ambiente, out isAbilitatePromozioniXCanale, out listaCanali);
            return Ambiente.ListinoDAL.GetTestatePromozione(to, isAbilitatePromozioniXCanale, listaCanali).Where(x => x.TipoPromozione == Entity.TipoTestataPromozione.MinimoOrdine).ToList();
        }

        /// <summary>
        /// Keeps only FabbisognoConPrelimComProgetto headers.
        /// </summary>
        public static List<Entity.TestataPromozione> GetListaTestatePromozioneDiTipoTestata_SpeseDiTrasportoImportoDocumentoCaratteristicheArticolo(IAmbiente Ambiente, Entity.TestataOrdine to)
        {
            bool isAbilitatePromozioniXCanale;
            List<string> listaCanali;

            GetInfoXGestionePromozioniXCanale(Ambiente, out isAbilitatePromozioniXCanale, out listaCanali);
            return Ambiente.ListinoDAL.GetTestatePromozione(to, isAbilitatePromozioniXCanale, listaCanali).Where(x => x.TipoPromozione == Entity.TipoTestataPromozione.FabbisognoConPrelimComProgetto).ToList();
        }

        /// <summary>
        /// Keeps SpesediTrasportoXImportoDocumento and
        /// FissaScontoOAddebitoSpesePerServiziOTrasportoPvoCorterisp headers.
        /// </summary>
        public static List<Entity.TestataPromozione> GetListaTestatePromozioneDiTipoTestata_SpeseDiTrasportoImportoDocumento(IAmbiente Ambiente, Entity.TestataOrdine to)
        {
            bool isAbilitatePromozioniXCanale;
            List<string> listaCanali;

            GetInfoXGestionePromozioniXCanale(Ambiente, out isAbilitatePromozioniXCanale, out listaCanali);
            return Ambiente.ListinoDAL.GetTestatePromozione(to, isAbilitatePromozioniXCanale, listaCanali).Where(x => x.TipoPromozione == Entity.TipoTestataPromozione.SpesediTrasportoXImportoDocumento ||
                                                                                                                      x.TipoPromozione == Entity.TipoTestataPromozione.FissaScontoOAddebitoSpesePerServiziOTrasportoPvoCorterisp).ToList();
        }

        /// <summary>
        /// Matches order lines to a promotion's extension rows with two filters. First, the line's
        /// article type must appear among the extension rows. Then the rows kept are those whose
        /// characteristic value equals any technical characteristic value of the line's article.
        /// The second filter compares values only, not article types, and lines with no match are
        /// left out.
        /// </summary>
        public static List<Entity.RigaPromozioneEstensione01XRigaOrdine> GetListaRigaPromozioneEstensione01FromRigheOrdine(IAmbiente Ambiente, string CodicePromozione, List<Entity.RigaOrdine> lro)
        {
            List<Entity.RigaPromozioneEstensione01> lrpec = Ambiente.ListinoDAL.GetRighePromozioneEstensione01FromCodiceTestata(CodicePromozione);

            List<Entity.RigaPromozioneEstensione01XRigaOrdine> righeOrdineConPromozione = new List<Entity.RigaPromozioneEstensione01XRigaOrdine>();

            foreach (Entity.RigaOrdine rigaOrdine in lro.Where(x => lrpec.Any(y => y.CodiceTipoArticolo == x.art.CodiceTipoArticolo)))
            {

                // One DAL call per order line that passes the article-type filter.
                List<Entity.CaratteristicaTecnica> lcaratTecn = Ambiente.ArticoloDAL.GetListaCaratteristicheTecnicheXArticolo(rigaOrdine.art.CodiceInterno);
                List<Entity.RigaPromozioneEstensione01> lrpecXAgg = lrpec.Where(prom => lcaratTecn.Any(cartec => cartec.Valore == prom.ValoreCaratteristicaTecnica)).ToList();
                if (lrpecXAgg != null && lrpecXAgg.Count > 0)
                {
                    Entity.RigaPromozioneEstensione01XRigaOrdine rigaOrdineConPromozione = new Entity.RigaPromozioneEstensione01XRigaOrdine
                    {
                        RigaOrd = rigaOrdine,
                        RighePromozioneEstensione01 = lrpecXAgg
                    };
                    righeOrdineConPromozione.Add(rigaOrdineConPromozione);
                }
            }

            return righeOrdineConPromozione;
        }

        /// <summary>
        /// The channel settings and the headers are read through Ambiente.ambienteCorrente, not
        /// through the ambiente argument.
        /// </summary>
        public static List<Entity.TestataPromozione> GetListaPromozioniPerCliente(Interface.IAmbiente ambiente, Entity.TestataOrdine testataOrdine)
        {
            List<Entity.TestataPromozione> listaTestatePromozione = new List<Entity.TestataPromozione>();

            bool isAbilitatePromozioniXCanale;
            List<string> listaCanali;

            GetInfoXGestionePromozioniXCanale(Ambiente.ambienteCorrente, out isAbilitatePromozioniXCanale, out listaCanali);
            listaTestatePromozione = Ambiente.ambienteCorrente.ListinoDAL.GetTestatePromozione(testataOrdine, isAbilitatePromozioniXCanale, listaCanali);

            return listaTestatePromozione;
        }

        /// <summary>
        /// Produces one pair per distinct type code, described by the first header of the group. A
        /// null code and an empty code form separate groups, and each yields the fixed "Promozioni
        /// senza tipo promozione" pair.
        /// </summary>
        public static List<Entity.CoppiaValori> GetListaTipiPromozioni(List<Entity.TestataPromozione> listaTestatePromozioni)
        {
            List<Entity.CoppiaValori> listaTipiPromo = new List<Entity.CoppiaValori>();
            listaTipiPromo = listaTestatePromozioni.GroupBy(x => x.CodiceTipoTipologiaPromozione)
                                                    .Select(g => string.IsNullOrEmpty(g.Key) ? new Entity.CoppiaValori(string.Empty, "Promozioni senza tipo promozione") : new Entity.CoppiaValori(g.Key, g.FirstOrDefault()?.DescrizioneTipoTipologiaPromozione))
                                                    .ToList();
            return listaTipiPromo;
        }

        /// <summary>
        /// Same grouping by family code. The description falls back to the first header's own
        /// Descrizione when its family description is empty.
        /// </summary>
        public static List<Entity.CoppiaValori> GetListaPadriPromozioni(List<Entity.TestataPromozione> listaTestatePromozioni)
        {
            List<Entity.CoppiaValori> listaPadri = new List<Entity.CoppiaValori>();

            listaPadri = listaTestatePromozioni.GroupBy(x => x.CodiceFamigliaPromozione)
                                                    .Select(g => string.IsNullOrEmpty(g.Key) ? new Entity.CoppiaValori(string.Empty, "Promozioni senza padre promozione") :
                                                                 new Entity.CoppiaValori(g.Key, (!string.IsNullOrEmpty(g.FirstOrDefault()?.DescrizioneFamigliaPromozione) ? g.FirstOrDefault()?.DescrizioneFamigliaPromozione : g.FirstOrDefault()?.Descrizione)))
                                                    .ToList();
            return listaPadri;
        }

        /// <summary>
        /// Exact match only: a null code and an empty code each match only themselves.
        /// </summary>
        public static List<Entity.TestataPromozione> GetListaPromozioniPerTipoTipologiaPromo(List<Entity.TestataPromozione> listaTestatePromozioni, string CodiceTipoTipologiaPromo)
        {
            List<Entity.TestataPromozione> listaPromDaTipoPromo = new List<Entity.TestataPromozione>();

            listaPromDaTipoPromo = listaTestatePromozioni.Where(x => x.CodiceTipoTipologiaPromozione == CodiceTipoTipologiaPromo).ToList();

            return listaPromDaTipoPromo;
        }

        /// <summary>
        /// Looks up the maximum discount through a fixed chain of up to 17 queries, and the first
        /// non-null result wins. User keys come first (article, article with the flag set, article
        /// type, sale category, commission category, the user alone). Then come customer keys, with
        /// one article-only query among them. Last come article attributes alone. If every query
        /// misses, the result is null, so callers must handle null. Ute, Cli and Art must not be
        /// null.
        /// </summary>
        public static Entity.GrigliaSconti GetScontoMassimo(Interface.IAmbiente Ambiente, Entity.Utente Ute, Entity.Cliente Cli, Entity.Articolo Art)
        {
            Entity.GrigliaSconti gsc = null;

            gsc = Ambiente.ListinoDAL.GetScontoMassimo(Ute.CodiceInterno, "0", Art.CodiceInterno, false, "0", "0", "0");

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo(Ute.CodiceInterno, "0", Art.CodiceInterno, true, "0", "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo(Ute.CodiceInterno, "0", "0", false, Art.CodiceTipoArticolo, "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo(Ute.CodiceInterno, "0", "0", false, "0", Art.CodiceCategoriaScontoVendita, "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo(Ute.CodiceInterno, "0", "0", false, "0", "0", Art.CodiceCategoriaProvvigionale);
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo(Ute.CodiceInterno, "0", "0", false, "0", "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", Cli.CodiceInterno, Art.CodiceInterno, false, "0", "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", "0", Art.CodiceInterno, false, "0", "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", Cli.CodiceInterno, Art.CodiceInterno, true, "0", "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", Cli.CodiceInterno, "0", false, Art.CodiceTipoArticolo, "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", Cli.CodiceInterno, "0", false, "0", Art.CodiceCategoriaScontoVendita, "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", Cli.CodiceInterno, "0", false, "0", "0", Art.CodiceCategoriaProvvigionale);
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", Cli.CodiceInterno, "0", false, "0", "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", "0", Art.CodiceInterno, true, "0", "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", "0", "0", false, Art.CodiceTipoArticolo, "0", "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", "0", "0", false, "0", Art.CodiceCategoriaScontoVendita, "0");
            }

            if (gsc == null)
            {
                gsc = Ambiente.ListinoDAL.GetScontoMassimo("0", "0", "0", false, "0", "0", Art.CodiceCategoriaProvvigionale);
            }

            return gsc;
        }

        /// <summary>
        /// Prices the article as if the given list were the customer's only list. It reloads the
        /// order's address and clones the payment info. For installation "LM3110", whose pricing
        /// reads only the base list, the list goes in the base slot; otherwise it goes in the
        /// promotional slot, the first list GetPrezzatura tries. The other slots get "0","0".
        /// Returns null when the list or the address record is absent.
        /// </summary>
        public static Entity.Prezzatura GetPrezzaturaDaListino(IAmbiente Ambiente, Entity.TestataOrdine to, Entity.Listino listinoDiRiferimento, Entity.Articolo art, decimal Qta)
        {
            Entity.Prezzatura prezzatura = null;

            Entity.Indirizzo indirizzoDaUsare = Ambiente.SoggettoDAL.GetListaIndirizziCliente(to.ClienteDoc.CodiceInterno, new Entity.ParametroRicercaStringa(to.IndirizzoDoc.Codice, Entity.TipoRicercaStringa.Uguale), false, null, null, null, null, null, null).FirstOrDefault();

            // Cloning keeps the order's own payment info unchanged.
            Entity.InfoPagamento IPagamenti = to.PagamentoDoc.Clone() as Entity.InfoPagamento;

            Entity.InfoListino infoListino = null;
            if (listinoDiRiferimento != null && indirizzoDaUsare != null)
            {
                if (Ambiente.UtilityDAL.GetCodiceInstallazione() == "LM3110")
                {
                    indirizzoDaUsare.ListinoBase = listinoDiRiferimento;

                    indirizzoDaUsare.ListinoPersonalizzato = new Entity.Listino("0", "0");
                    indirizzoDaUsare.ListinoPromozionale = new Entity.Listino("0", "0");

                    IPagamenti.ListinoBase = listinoDiRiferimento;
                    IPagamenti.ListinoPersonalizzato = new Entity.Listino("0", "0");
                    IPagamenti.ListinoPromozionale = new Entity.Listino("0", "0");

                    infoListino = GetInfoListino(Ambiente, art, IPagamenti.ListinoBase, to.DataPrezzatura, Qta);

                    // The payment currency is aligned to the list's currency, so the currency
                    // check inside GetPrezzatura accepts the list. The list info is read at the
                    // order's DataPrezzatura, while the pricing below runs at DateTime.Now.
                    if (infoListino != null)
                    {
                        IPagamenti.ValutaModalitaDiPagamento = infoListino.ValutaListino;
                    }
                }
                else
                {
                    indirizzoDaUsare.ListinoBase = new Entity.Listino("0", "0");
                    indirizzoDaUsare.ListinoPersonalizzato = new Entity.Listino("0", "0");
                    indirizzoDaUsare.ListinoPromozionale = listinoDiRiferimento;

                    IPagamenti.ListinoBase = new Entity.Listino("0", "0");
                    IPagamenti.ListinoPersonalizzato = new Entity.Listino("0", "0");
                    IPagamenti.ListinoPromozionale = listinoDiRiferimento;

                    infoListino = GetInfoListino(Ambiente, art, IPagamenti.ListinoPromozionale, to.DataPrezzatura, Qta);

                    if (infoListino != null)
                    {
                        IPagamenti.ValutaModalitaDiPagamento = infoListino.ValutaListino;
                    }
                }

                prezzatura = GetPrezzatura(Ambiente, art, to.ClienteDoc, to.IndirizzoDoc, IPagamenti, DateTime.Now, Qta, true, to.IVATestata, to.ContrattoApplicato, null, to.GrigliaScontiTestata);
            }

            return prezzatura;
        }

        /// <summary>
        /// Prices the article once for each non-null list, placed in the promotional slot, and
        /// keeps only results with a non-zero PrezzoInValuta. The payment currency is not aligned
        /// here, so a list in another currency is skipped by the promotional step and the price may
        /// come from a later cascade step. ListinoUtilizzato shows which list priced each result.
        /// </summary>
        public static List<Entity.Prezzatura> GetPrezzatureDaListaListini(IAmbiente Ambiente, Entity.TestataOrdine to, List<Entity.Listino> listini, Entity.Articolo art, decimal Qta)
        {
            List<Entity.Prezzatura> listaPrezzatureR = new List<Entity.Prezzatura>();

            foreach (Entity.Listino listinoDiRiferimento in listini)
            {
                if (listinoDiRiferimento != null)
                {
                    Entity.InfoPagamento IPagamenti = to.PagamentoDoc.Clone() as Entity.InfoPagamento;

                    IPagamenti.ListinoBase = new Entity.Listino("0", "0");
                    IPagamenti.ListinoPersonalizzato = new Entity.Listino("0", "0");
                    IPagamenti.ListinoPromozionale = listinoDiRiferimento;

                    Entity.Prezzatura pr = GetPrezzatura(Ambiente, art, to.ClienteDoc, to.IndirizzoDoc, IPagamenti, DateTime.Now, Qta, true, to.IVATestata, to.ContrattoApplicato, null, to.GrigliaScontiTestata);

                    if (pr.PrezzoInValuta != 0)
                    {
                        listaPrezzatureR.Add(pr);
                    }
                }
            }

            return listaPrezzatureR;
        }

        /// <summary>
        /// Returns null when there is no line or no promotion code. Otherwise it loads the parent
        /// rows of that promotion for the line's article and returns the one whose IdRiga equals
        /// the line's IdRigaPromozione, or null.
        /// </summary>
        public static Entity.RigaPromozioneXVisualizzazione GetRigaPromozioneFromIdPromozione(Interface.IAmbiente ambiente, Entity.TestataOrdine testataOrdine, Entity.RigaOrdine rigaOrdine)
        {
            if (rigaOrdine == null)
            {
                return null;
            }

            if (Entity.Utility.IsCodiceValorizzato(rigaOrdine.CodicePromozione) == false)
            {
                return null;
            }

            Entity.RigaPromozioneXVisualizzazione pRetRig = new Entity.RigaPromozioneXVisualizzazione();
            List<Entity.RigaPromozioneXVisualizzazione> lRpxv = GetListaRighePromozione(ambiente, testataOrdine, rigaOrdine.art, rigaOrdine.CodicePromozione, false);

            pRetRig = lRpxv.FirstOrDefault(p => p.riga.IdRiga == rigaOrdine.IdRigaPromozione);

            return pRetRig;
        }

        /// <summary>
        /// Converts an amount through the default currency. It divides by the departure rate,
        /// rounding to the default currency's value decimals, then multiplies by the arrival rate,
        /// rounding to the arrival currency's value decimals. Example: 100 with a departure rate of
        /// 2 gives 50, and an arrival rate of 1.5 then gives 75. Zero amounts and same-currency
        /// pairs return unchanged, and a zero departure rate throws DivideByZeroException.
        /// </summary>
        public static decimal ConvertiImporto(decimal importo, Entity.DatiXCambio datiXCambio)
        {
            if (importo == 0) return importo;

            if (datiXCambio.ValutaDiArrivo.Codice == datiXCambio.ValutaDiPartenza.Codice)
            {
                return importo;
            }

            decimal rislivello1;
            if (datiXCambio.ValutaDiDefault.Codice == datiXCambio.ValutaDiPartenza.Codice)
            {
                rislivello1 = importo;
            }
            else
            {
                rislivello1 = Math.Round(importo / datiXCambio.CambioValutaDiPartenzaRispettoAValutaDiDefault, datiXCambio.ValutaDiDefault.NumeroDecimaliXValore);
            }

            decimal riVale;
            if (datiXCambio.ValutaDiDefault.Codice == datiXCambio.ValutaDiArrivo.Codice)
            {
                riVale = rislivello1;
            }
            else
            {
                riVale = Math.Round((rislivello1 * datiXCambio.CambioValutaDiArrivoRispettoAValutaDiDefault), datiXCambio.ValutaDiArrivo.NumeroDecimaliXValore);
            }

            return riVale;
        }

        /// <summary>
        /// Price conversion runs the opposite way to ConvertiImporto: it multiplies by the
        /// departure rate, then divides by the arrival rate, rounding to price decimals. Example:
        /// 100 with a departure rate of 2 gives 200, and an arrival rate of 4 then gives 50. There
        /// is no zero short-circuit. A zero arrival rate throws DivideByZeroException when the
        /// arrival currency is not the default.
        /// </summary>
        public static decimal ConvertiPrezzo(decimal importo, Entity.DatiXCambio datiXCambio)
        {
            if (datiXCambio.ValutaDiArrivo.Codice == datiXCambio.ValutaDiPartenza.Codice)
            {
                return importo;
            }

            decimal rislivello1;
            if (datiXCambio.ValutaDiDefault.Codice == datiXCambio.ValutaDiPartenza.Codice)
            {
                rislivello1 = importo;
            }
            else
            {
                rislivello1 = Math.Round(importo * datiXCambio.CambioValutaDiPartenzaRispettoAValutaDiDefault, datiXCambio.ValutaDiDefault.NumeroDecimaliXPrezzo);
            }

            decimal riVale;
            if (datiXCambio.ValutaDiDefault.Codice == datiXCambio.ValutaDiArrivo.Codice)
            {
                riVale = rislivello1;
            }
            else
            {
                riVale = Math.Round((rislivello1 / datiXCambio.CambioValutaDiArrivoRispettoAValutaDiDefault), datiXCambio.ValutaDiArrivo.NumeroDecimaliXPrezzo);
            }

            return riVale;
        }

        /// <summary>
        /// Builds the conversion data. The default currency is the company currency of the current
        /// user. The departure currency falls back to the default when unvalued or equal to it, and
        /// the arrival currency is looked up unless it equals the default. Each rate is 1.0 for the
        /// default currency; otherwise it is the rate at the date (today when the date is null) or
        /// the theoretical rate.
        /// </summary>
        public static Entity.DatiXCambio GetDatiXCambioValuta(IAmbiente Ambiente, string codiceValutaDiPartenza, string codiceValutaArrivo, DateTime? DataCambio)
        {
            if (codiceValutaArrivo == null) throw new ArgumentNullException("codiceValutaArrivo");

            Entity.DatiXCambio result = new Entity.DatiXCambio();

            //verifico codice invariato solo se l'ultimo codice valuta è valorizzato.
            string codiceValutaDefault = Ambiente.AmministrazioneEStatisticheDAL.GetSocieta(Ambiente.UtenteCorrente.CodiceSocietario).CodiceValuta;

            result.ValutaDiDefault = Ambiente.ListinoDAL.GetValutaFromCodiceValuta(codiceValutaDefault);

            if (codiceValutaDiPartenza == codiceValutaDefault || Entity.Utility.IsCodiceValorizzato(codiceValutaDiPartenza) == false)
            {
                result.ValutaDiPartenza = result.ValutaDiDefault;
            }
            else
            {
                result.ValutaDiPartenza = Ambiente.ListinoDAL.GetValutaFromCodiceValuta(codiceValutaDiPartenza);
            }

            if (codiceValutaArrivo == codiceValutaDefault)
            {
                result.ValutaDiArrivo = result.ValutaDiDefault;
            }
            else
            {
                result.ValutaDiArrivo = Ambiente.ListinoDAL.GetValutaFromCodiceValuta(codiceValutaArrivo);
            }

            DateTime ld_DataCambio = DataCambio ?? System.DateTime.Today;

            if (result.ValutaDiPartenza.Codice == result.ValutaDiDefault.Codice)
            {
                result.CambioValutaDiPartenzaRispettoAValutaDiDefault = 1.0m;
            }
            else
            {
                result.CambioValutaDiPartenzaRispettoAValutaDiDefault = GetCambioAllaDataOCambioTeorico(Ambiente, result.ValutaDiPartenza, ld_DataCambio);
            }

            if (result.ValutaDiArrivo.Codice == result.ValutaDiDefault.Codice)
            {
                result.CambioValutaDiArrivoRispettoAValutaDiDefault = 1.0m;
            }
            else
            {
                result.CambioValutaDiArrivoRispettoAValutaDiDefault = GetCambioAllaDataOCambioTeorico(Ambiente, result.ValutaDiArrivo, ld_DataCambio);
            }

            return result;
        }

        public static decimal GetCambioAllaDataOCambioTeorico(IAmbiente Ambiente, Entity.Valuta valutaDaConvertire, DateTime dataCambio)
        {
            decimal risp;

            risp = Ambiente.ListinoDAL.GetCambio(valutaDaConvertire.Codice, dataCambio);

            // A zero from GetCambio is treated as no rate for the date, and the currency's
            // CambioTeorico is used instead.
            if (risp == 0)
            {
                risp = valutaDaConvertire.CambioTeorico;
            }

            return risp;
        }

        /// <summary>
        /// Only lines priced from a list other than the order's base list are checked. The minimum
        /// is the base-list price at the order's pricing date and line quantity, reduced by the
        /// absolute maximum-discount percentage. Example: a base price of 100 and a maximum of -20
        /// give 80, so a net display price of 75 returns true.
        /// </summary>
        public static bool IsPrezzoNettoInferioreAlMinimoDaListinoBase(IAmbiente ambiente, Entity.TestataOrdine testataOrdine, Entity.RigaOrdine rigaOrdine)
        {
            bool isPrezzoMinimo = false;

            if (rigaOrdine.PrezzaturaImputata.ListinoUtilizzato.Equals(testataOrdine.PagamentoDoc.ListinoBase) == false)
            {
                Entity.InfoListino pListinoBase = GetInfoListino(ambiente, rigaOrdine.art, testataOrdine.PagamentoDoc.ListinoBase, testataOrdine.DataPrezzatura, rigaOrdine.QuantitaImputata);
                decimal prezzoListinoBase = pListinoBase.PrezzoInValuta - (pListinoBase.PrezzoInValuta * Math.Abs(ambiente.ParametriDAL.GetPercentualeScontoMassimo)) / 100;

                isPrezzoMinimo = rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione < prezzoListinoBase;
            }

            return isPrezzoMinimo;
        }

        /// <summary>
        /// Returns false when the check is switched off. The line discount is derived from the
        /// forced net price or from the grid's ScontoORicaricaGlobale, as a percentage rounded to 6
        /// decimals. The limit is the standard pricing's ScontoMassimoListino when that check is
        /// enabled and the value is non-zero, otherwise GetPercentualeScontoMassimo. In total mode,
        /// the standard pricing's own discount is subtracted first.
        /// </summary>
        public static bool IsScontoSuperioreAlMassimoConsentito(IAmbiente ambiente, Entity.RigaOrdine rigaOrdine)
        {
            bool result = false;
            if (ambiente.ParametriDAL.IsAttivoControlloScontoMassimo)
            {
                decimal ScontoRiga;
                if (rigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato && rigaOrdine.PrezzaturaStandard.PrezzoInValuta != 0)
                {
                    // For a forced net price, the discount is the ratio to the standard price.
                    // Example: 80 over 100 gives -20. A zero standard price gives no ratio, so the
                    // line's own discounts are used below.
                    ScontoRiga = (rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione / rigaOrdine.PrezzaturaStandard.PrezzoInValuta);
                    ScontoRiga = Math.Round((ScontoRiga * 100 - 100), 6);
                }
                else
                {
                    // The global factor becomes a percentage: a factor of 0.75 gives 75 - 100 =
                    // -25.
                    ScontoRiga = rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale;
                    ScontoRiga = Math.Round((ScontoRiga * 100 - 100), 6);
                }

                // Total mode compares only the discount beyond the standard one. Example: a line
                // at -25, a standard at -10 and a limit of 20 give 25 - 10 = 15, which is within
                // the limit, so the result is false.
                if (ambiente.ParametriDAL.IsCalcolaBloccoScontoTotaleOImputato)
                {
                    if (GestioneParametri.IsAbilitatoControlloScontoMassimoDaListino(ambiente) && rigaOrdine.PrezzaturaStandard.ScontoMassimoListino != 0)
                    {
                        //il metodo ScontoORicaricaGlobalePercentuale() ritorna il risultato ovviamente negativo (es. -20.00000)
                        result = Math.Abs(ScontoRiga) - Math.Abs(rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicaricaGlobalePercentuale()) > Math.Abs(rigaOrdine.PrezzaturaStandard.ScontoMassimoListino);
                    }
                    else
                    {
                        result = (Math.Abs(ScontoRiga) - Math.Abs(rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicaricaGlobalePercentuale()) > Math.Abs(ambiente.ParametriDAL.GetPercentualeScontoMassimo));
                    }
                }
                else
                {
                    // Otherwise the full line discount counts: the same -25 against a limit of 20
                    // returns true.
                    if (GestioneParametri.IsAbilitatoControlloScontoMassimoDaListino(ambiente) && rigaOrdine.PrezzaturaStandard.ScontoMassimoListino != 0)
                    {
                        //il PrezzaturaStandard.ScontoMassimoListino ritorna il risultato ovviamente negativo (es. -20.00000)
                        result = Math.Abs(ScontoRiga) > Math.Abs(rigaOrdine.PrezzaturaStandard.ScontoMassimoListino);
                    }
                    else
                    {
                        result = Math.Abs(ScontoRiga) > Math.Abs(ambiente.ParametriDAL.GetPercentualeScontoMassimo);
                    }
                }
            }
            return result;
        }
    }
}

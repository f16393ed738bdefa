/*
 * Works out the minimum order amount and the shipping cost of an order from its promotions, and
 * replaces the generic default customer on orders with customer data taken from a linked support
 * ticket. The first method takes the promotion headers that may apply to the order, keeps the
 * shipping-type ones with codes "IMPMIN" and "SCMEMIOR", and runs the minimum-order check. It then
 * works out shipping either from an explicitly chosen shipping promotion code or, without one, by
 * a branch picked by the company code. Results come back through out parameters, and some branches
 * also write the shipping amount onto the order header and save it with UpdateTestataOrdine. The
 * second method changes the orders in the list in place, one at a time.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

#endregion

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Results come back through out parameters: whether the document total meets the minimum,
        /// the minimum amount, whether shipping is zero, the threshold for free shipping and the
        /// shipping total. testataOrdine is passed by ref because some branches set its shipping
        /// amount and save it. If no code is given and the company code is none of "BASE", "DETE"
        /// or "DEOD", the outputs keep their defaults: conforming true, shipping zero true,
        /// shipping total 0.
        /// </summary>
        public static void GetMinimoOrdineESpeseDiTrasportoDaPromozione(IAmbiente Ambiente,
            ref TestataOrdine testataOrdine, List<RigaOrdine> listaRigheOrdine,
            bool isApplicaSpeseDiTrasportoSePreviste, out bool IsTotaleDocumentoConforme,
            out decimal ImportoMinimoOrdine, out bool IsSpeseDiTrasportoAZero,
            out decimal ImportoMinimoOrdinePerSpeseTrasportoAZero, out decimal TotaleSpeseDiTrasporto,
            string CodicePromozioneSpedizione)
        {
            // The false argument is passed through unchanged. The two filtered lists below are
            // built from this one list, so both depend on the same set of candidate promotions.
            List<RigaPromozioneXVisualizzazione> listaTestatePromozionePotenzialmenteApplicabili =
                GetListaTestatePromozionePotenzialmenteApplicabili(Ambiente, testataOrdine, false);
            // Only a shipping-type promotion header whose code is exactly "IMPMIN" takes part in
            // the minimum-order check; where there are several, the first one is used.
            List<RigaPromozioneXVisualizzazione> listaTestatePromozione_MinimoOrdine =
                listaTestatePromozionePotenzialmenteApplicabili.Where(x =>
                    x.testata.TipoPromozione == TipoTestataPromozione.SpeseDiTrasportoDocumento &&
                    x.testata.Codice == "IMPMIN").ToList();
            // Headers with code "SCMEMIOR" are used only in the "BASE"/"DETE" branch, to get the
            // free-shipping threshold and the shipping total.
            List<RigaPromozioneXVisualizzazione> listaTestatePromozione_SpeseDiTrasportoXScontoMedio =
                listaTestatePromozionePotenzialmenteApplicabili.Where(x =>
                    x.testata.TipoPromozione == TipoTestataPromozione.SpeseDiTrasportoDocumento &&
                    x.testata.Codice == "SCMEMIOR").ToList();

            // Defaults to true, so an order with no "IMPMIN" promotion, or with the check switched
            // off, is reported as conforming.
            bool isTotaleDocumentoConforme = true;
            TestataPromozione testataPromozioneMinimoOrdine = new TestataPromozione();
            decimal speseSpedizioneRigheOrdine = 0;
            RigaPromozione rigaPromozioneConMinimo = new RigaPromozione();
            List<RigaPromozione> listaRighePromozioneConMinimo = new List<RigaPromozione>();
            decimal TotaleDaEcobonus = 0;
            decimal TotaleDaPagamento = 0;
            decimal MinimoOrdineD = 0;
            // Set here because it is an out parameter that only the "BASE"/"DETE" branch may
            // overwrite; every other path returns 0.
            ImportoMinimoOrdinePerSpeseTrasportoAZero = 0;
            // The minimum-order check always runs on non-MySQL databases, and on MySQL only when
            // the parameter flag enables it.
            if (Ambiente.DataBaseType != DBType.MYSQL || Ambiente.ParametriDAL.isAbilitatoControlloMinimoOrdineDaPromo)
            {
                if (listaTestatePromozione_MinimoOrdine != null &&
                    listaTestatePromozione_MinimoOrdine.Count() > 0)
                {
                    testataPromozioneMinimoOrdine = listaTestatePromozione_MinimoOrdine.FirstOrDefault().testata;
                    // The helper's boolean result decides conformity, and it also fills
                    // MinimoOrdineD and the totals that later branches may reuse or overwrite.
                    isTotaleDocumentoConforme = GetDatiXTestataMinimoOrdineESpeseTrasportoXScontoMedio(
                        Ambiente,
                        testataOrdine,
                        ref listaRigheOrdine,
                        null,
                        testataPromozioneMinimoOrdine,
                        out rigaPromozioneConMinimo, out speseSpedizioneRigheOrdine, out TotaleDaPagamento, out listaRighePromozioneConMinimo,
                        out TotaleDaEcobonus, out MinimoOrdineD);
                }
            }

            IsTotaleDocumentoConforme = isTotaleDocumentoConforme;
            // Copied now because MinimoOrdineD is overwritten by the second helper call below, so
            // the reported minimum always comes from the "IMPMIN" promotion.
            ImportoMinimoOrdine = MinimoOrdineD;
            IsSpeseDiTrasportoAZero = true;
            TotaleSpeseDiTrasporto = 0;
            // Se il codice della promozione delle spese di spedizioni NON è valorizzato
            // procedi con l'algoritmo precedente
            if (string.IsNullOrEmpty(CodicePromozioneSpedizione))
            {
                // The original algorithm is used for these two company codes; "DEOD" is handled in
                // its own block below.
                if (Ambiente.CodiceSocietario == "BASE"
                    || Ambiente.CodiceSocietario == "DETE"
                )
                {
                    bool isSpeseDiTrasportoAZero = true;
                    TestataPromozione testataPromozioneSpeseDiTrasportoXScontoMedio = new TestataPromozione();
                    if (listaTestatePromozione_SpeseDiTrasportoXScontoMedio != null &&
                        listaTestatePromozione_SpeseDiTrasportoXScontoMedio.Count() > 0)
                    {
                        List<RigaOrdine> listaRigheOrdineParziale = new List<RigaOrdine>();
                        listaRigheOrdineParziale = listaRigheOrdine;
                        testataPromozioneSpeseDiTrasportoXScontoMedio =
                            listaTestatePromozione_SpeseDiTrasportoXScontoMedio.FirstOrDefault().testata;

                        // The same helper is reused with the "SCMEMIOR" header; its return value
                        // is ignored here, and only the chosen promotion row and the totals are
                        // read.
                        GetDatiXTestataMinimoOrdineESpeseTrasportoXScontoMedio(
                            Ambiente,
                            testataOrdine,
                            ref listaRigheOrdineParziale,
                            null,
                            testataPromozioneSpeseDiTrasportoXScontoMedio,
                            out rigaPromozioneConMinimo, out speseSpedizioneRigheOrdine, out TotaleDaPagamento,
                            out listaRighePromozioneConMinimo,
                            out TotaleDaEcobonus, out MinimoOrdineD);

                        // A null row means no band of the promotion was selected, so shipping is
                        // reported as not zero and the free-shipping threshold stays 0.
                        if (rigaPromozioneConMinimo == null)
                        {
                            isSpeseDiTrasportoAZero = false;
                        }
                        else
                        {
                            // Recupero minimo ordine x spese di trasporto a zero...
                            ImportoMinimoOrdinePerSpeseTrasportoAZero =
                                rigaPromozioneConMinimo.AmmontareImportoMinimo_2;

                            if (rigaPromozioneConMinimo.AmmontareSpeseDiTrasporto > 0)
                            {
                                // Pertanto le spese di trasporto non sono a zero...
                                isSpeseDiTrasportoAZero = false;
                            }
                            else
                            {
                                // Confermo true
                                isSpeseDiTrasportoAZero = true;
                            }

                            // The promotion is applied to the order header only when the caller
                            // asks for it; otherwise the values are just reported.
                            if (isApplicaSpeseDiTrasportoSePreviste == true)
                            {
                                ApplicaPromozioneTestataMinimoOrdineESpeseTrasportoXScontoMedio(
                                    Ambiente, ref testataOrdine,
                                    testataPromozioneSpeseDiTrasportoXScontoMedio,
                                    listaRigheOrdine);
                            }
                        }
                    }

                    IsSpeseDiTrasportoAZero = isSpeseDiTrasportoAZero;
                    // TotaleDaPagamento comes from whichever helper call ran last, the "SCMEMIOR"
                    // one if it ran, otherwise the "IMPMIN" one, or stays 0 if neither ran.
                    TotaleSpeseDiTrasporto = TotaleDaPagamento;
                }

                if (Ambiente.CodiceSocietario == "DEOD")
                {
                    Ambiente.Logger.LogEvent(LevelMessage.PROBLEM, "XX",
                        "Ambiente.ExternalSchemaMySQL: " + Ambiente.ExternalSchemaMySQL);

                    List<TipoPagamentoECommercePerCliente>
                        listaTipoPagamentiECommercePerCliente =
                            Ambiente.SoggettoDAL.GetListaTipoPagamentoECommercePerCliente(
                                testataOrdine.ClienteDoc.CodiceInterno);
                    int idPagamento;
                    // When the external payment code is not a number, TryParse leaves idPagamento
                    // at 0, which then matches only a payment type with Id 0.
                    int.TryParse(testataOrdine.CodiceModalitaPagamentoEsterno, out idPagamento);
                    TipoPagamentoECommercePerCliente tipoPagamentoECommercePerCliente =
                        listaTipoPagamentiECommercePerCliente.Where(x => x.TipoPagamentoECommerce.Id == idPagamento)
                            .FirstOrDefault();
                    // If the order's payment type is not among the customer's e-commerce payment
                    // types, or it is flagged for contract shipping, shipping is set to 0 and
                    // saved, and the method returns at once.
                    if (tipoPagamentoECommercePerCliente == null ||
                        (tipoPagamentoECommercePerCliente != null &&
                         tipoPagamentoECommercePerCliente.IsSpeseDiTrasportoDaContratto))
                    {
                        //Calcolo spese di trasporto da contratto
                        TotaleSpeseDiTrasporto = 0;
                        testataOrdine.AmmontareSpeseDiTrasporto = TotaleSpeseDiTrasporto;

                        Ambiente.Logger.LogEvent(LevelMessage.PROBLEM, "XX",
                            string.Format("testataordine.pk: {0}", testataOrdine?.PkDocDefinitivo));

                        // Every return path in this "DEOD" block saves the order header, so the
                        // stored shipping amount always matches the one returned.
                        UpdateTestataOrdine(Ambiente, testataOrdine);

                        IsSpeseDiTrasportoAZero = TotaleSpeseDiTrasporto == 0 ? true : false;
                        return;
                    }
                    else
                    {
                        // Calcolo spese di trasporto da promozione di tipo DEOD scaglione valore documento
                        new TestataPromozione();
                        // FirstOrDefault can return null when no such promotion exists; shipping
                        // is then 0 and the order is saved at once.
                        TestataPromozione testataPromozioneSpeseDiTrasportoDaPromozioneXValore =
                            GestioneListino
                                .GetListaTestatePromozioneDiTipoTestata_SpeseDiTrasportoImportoDocumentoCaratteristicheArticolo(
                                    Ambiente, testataOrdine).FirstOrDefault();
                        if (testataPromozioneSpeseDiTrasportoDaPromozioneXValore == null)
                        {
                            TotaleSpeseDiTrasporto = 0;
                            testataOrdine.AmmontareSpeseDiTrasporto = TotaleSpeseDiTrasporto;
                            UpdateTestataOrdine(Ambiente, testataOrdine);
                            IsSpeseDiTrasportoAZero = true;
                            return;
                        }
                        // Each order row is matched to an extension row of the value-based
                        // promotion; the row with the highest shipping amount is taken below as
                        // the per-row candidate.
                        List<RigaPromozioneEstensione01XRigaOrdine>
                            listaRigaPromozioneEstensione01XRigaOrdine = GestioneListino
                                .GetListaRigaPromozioneEstensione01FromRigheOrdine(Ambiente,
                                    testataPromozioneSpeseDiTrasportoDaPromozioneXValore.Codice, listaRigheOrdine);
                        RigaPromozioneEstensione01XRigaOrdine rigaPromozioneEstensione01XRigaOrdineEletta = null;
                        if (listaRigaPromozioneEstensione01XRigaOrdine != null &&
                            listaRigaPromozioneEstensione01XRigaOrdine.Count() > 0)
                        {
                            rigaPromozioneEstensione01XRigaOrdineEletta = listaRigaPromozioneEstensione01XRigaOrdine
                                .OrderByDescending(x => x.RigaPromozioneEletta.AmmontareSpeseDiTrasporto)
                                .FirstOrDefault();
                        }

                        decimal speseDiTrasportoDaPromozione = 0;
                        decimal speseDiTrasportoDaPromozioneScaglioneValoreDocumento = 0;

                        if (rigaPromozioneEstensione01XRigaOrdineEletta != null)
                        {
                            speseDiTrasportoDaPromozione = rigaPromozioneEstensione01XRigaOrdineEletta
                                .RigaPromozioneEletta.AmmontareSpeseDiTrasporto;
                        }

                        // Elimino le righe omaggio
                        listaRigheOrdine =
                            listaRigheOrdine.Where(x => x.IsRigaOmaggio == false)
                                .ToList();

                        // Elimino le righe di taglia e colore
                        List<RigaOrdine>
                            lrMammeConFiglie = listaRigheOrdine.Where(
                                x => !x.IdRigaDiRiferimento.HasValue &&
                                     listaRigheOrdine.Any(
                                         y => y.IdRigaDiRiferimento == x.IdRiga && y.IsRigaConTagliaOColore == true))
                                .ToList();

                        // Parent rows with size or colour child rows are dropped so that their
                        // value is counted only through the child rows, which still carry
                        // IdRigaDiRiferimento; free rows were already removed above.
                        listaRigheOrdine =
                            listaRigheOrdine.Where(x => !lrMammeConFiglie.Any(y => x.IdRiga == y.IdRiga))
                                .ToList();

                        decimal TotaleOrdineLordo_Senza_Eco_SenzaPagamenti = listaRigheOrdine
                            .Sum(x => x.PrezzaturaStandard.PrezzoInValuta *
                                      x.QuantitaImputata);
                        // The net total, price shown net times quantity, is the value used to pick
                        // the promotion band below.
                        decimal ValoreTotaleDocumentoNetto = listaRigheOrdine
                            .Sum(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione *
                                      x.QuantitaImputata);

                        // A band matches when the net total is at least AmmontareImportoMinimo and
                        // below AmmontareImportoMinimo_2; for a net total of 150, a band of 100 to
                        // 200 matches, and one of 150 to 200 would also match, since its lower
                        // bound is included.
                        RigaPromozione rigaPromozioneXValore = Ambiente.ListinoDAL
                            .GetRighePromozioneFromCodiceTestata(
                                testataPromozioneSpeseDiTrasportoDaPromozioneXValore.Codice)
                            .Where(x =>
                                x.TipoRiga ==
                                TipoRigaPromozione.SpeseDiTrasportoDocumento
                                &&
                                ValoreTotaleDocumentoNetto >=
                                x.AmmontareImportoMinimo &&
                                ValoreTotaleDocumentoNetto <
                                x.AmmontareImportoMinimo_2)
                            .FirstOrDefault();
                        if (rigaPromozioneXValore != null)
                        {
                            if (rigaPromozioneXValore.AmmontareSpeseDiTrasporto == 0 &&
                                rigaPromozioneXValore.PercentualeSpeseDiTrasporto == 0)
                            {
                                speseDiTrasportoDaPromozioneScaglioneValoreDocumento = 0;
                            }

                            // A fixed amount takes priority over a percentage; for example, a band
                            // with amount 0 and percentage 5 on a net total of 200 gives 5 / 100 *
                            // 200 = 10.
                            if (rigaPromozioneXValore.AmmontareSpeseDiTrasporto > 0)
                            {
                                speseDiTrasportoDaPromozioneScaglioneValoreDocumento =
                                    rigaPromozioneXValore.AmmontareSpeseDiTrasporto;
                            }
                            else if (rigaPromozioneXValore.PercentualeSpeseDiTrasporto > 0)
                            {
                                speseDiTrasportoDaPromozioneScaglioneValoreDocumento =
                                    rigaPromozioneXValore.PercentualeSpeseDiTrasporto /
                                    100 * ValoreTotaleDocumentoNetto;
                            }
                        }

                        // Shipping is the larger of the per-row value and the band value; when
                        // they are equal the band value is used, which gives the same number.
                        if (speseDiTrasportoDaPromozione > speseDiTrasportoDaPromozioneScaglioneValoreDocumento)
                        {
                            TotaleSpeseDiTrasporto = speseDiTrasportoDaPromozione;
                        }
                        else
                        {
                            TotaleSpeseDiTrasporto = speseDiTrasportoDaPromozioneScaglioneValoreDocumento;
                        }
                    }

                    testataOrdine.AmmontareSpeseDiTrasporto = TotaleSpeseDiTrasporto;

                    UpdateTestataOrdine(Ambiente, testataOrdine);


                    IsSpeseDiTrasportoAZero = TotaleSpeseDiTrasporto == 0 ? true : false;
                    return;
                }
            }
            else
            {
                // A shipping code was given, so the company-code branches are skipped and the
                // chosen promotion is looked up among the shipping promotions.
                List<RigaPromozioneXVisualizzazione> listaTestatePromozioneSpedizioniPotenzialmenteApplicabili =
                    GetListaTestatePromozioneSpedizioniPotenzialmenteApplicabili(Ambiente, testataOrdine);

                bool isSpeseDiTrasportoAZero = true;
                TestataPromozione testataPromozioneSpeseSpedizioniSelezionate = null;
                // The code is compared with the promotion row's code, not the header's; if nothing
                // matches, the outputs keep their defaults (shipping zero true, total 0).
                if (listaTestatePromozioneSpedizioniPotenzialmenteApplicabili != null &&
                    listaTestatePromozioneSpedizioniPotenzialmenteApplicabili.Count() > 0 &&
                    listaTestatePromozioneSpedizioniPotenzialmenteApplicabili
                        .Where(x => x.riga.Codice == CodicePromozioneSpedizione).Count() > 0)
                {
                    RigaPromozioneXVisualizzazione RESelected =
                        listaTestatePromozioneSpedizioniPotenzialmenteApplicabili.FirstOrDefault(x =>
                            x.riga.Codice == CodicePromozioneSpedizione);
                    var riga = RESelected.riga;
                    testataPromozioneSpeseSpedizioniSelezionate = RESelected.testata;
                    // This call sets the shipping amount on the order header, which is then read
                    // back to fill the outputs.
                    ApplicaPromozioneTestataMinimoOrdineSpeseDiTrasportoGGSpedizione(
                        Ambiente,
                        ref testataOrdine,
                        testataPromozioneSpeseSpedizioniSelezionate,
                        listaRigheOrdine);
                    if (testataOrdine.AmmontareSpeseDiTrasporto > 0)
                    {
                        // Pertanto le spese di trasporto non sono a zero...
                        isSpeseDiTrasportoAZero = false;
                    }
                    else
                    {
                        // Confermo true
                        isSpeseDiTrasportoAZero = true;
                    }

                    IsSpeseDiTrasportoAZero = isSpeseDiTrasportoAZero;
                    TotaleSpeseDiTrasporto = testataOrdine.AmmontareSpeseDiTrasporto;
                }
            }
        }

        /// <summary>
        /// Changes each order in the list in place; the list itself is not reassigned.
        /// </summary>
        public static void RecuperaClientiDaTicketAllegatiATestateOrdine(IAmbiente Ambiente,
            ref List<TestataOrdine> lto)
        {
            if (lto != null)
            {
                Cliente clienteDefault = GestioneSoggetto.GetClienteDiDefault(Ambiente);
                // The "SchedaCliente" field template is loaded once and cloned for each order
                // below.
                List<FieldGUI> deepFields = Ambiente.UtilityDAL.GetFieldsOfGUI("SchedaCliente", null);
                // If the default customer is missing or has no code, no order is changed.
                if (clienteDefault != null && Login.BraneLio.Entity.Utility.IsCodiceValorizzato(clienteDefault.Codice))
                {
                    foreach (TestataOrdine t in lto)
                    {
                        try
                        {
                            // Only orders still assigned to the default customer and already
                            // holding a definitive key are looked up.
                            if (t.ClienteDoc == clienteDefault && t.PkDocDefinitivo != null)
                            {
                                // Takes the first ticket in the support-request and complaint area
                                // that is linked to the order's definitive key; with no such
                                // ticket the order is left as it is.
                                TestataTicket tt = Ambiente.TicketDAL.GetListaTestateTicket(true, null,
                                    AreaTicket.RichiesteAssistenza_Reclami, null, null, null, null, null, null, null,
                                    null, null, t.PkDocDefinitivo, null, null, null, null).FirstOrDefault();

                                if (tt != null)
                                {
                                    List<FieldGUI> info = new List<FieldGUI>();
                                    // The template fields are cloned so that filling them for one
                                    // order does not change the shared template used for the next
                                    // order.
                                    foreach (FieldGUI f in deepFields)
                                    {
                                        info.Add(f.Clone() as FieldGUI);
                                    }

                                    GestioneTicket.FillFieldGUIByTestataTicket(tt, ref info);
                                    // The customer is built from the field values filled in from
                                    // the ticket.
                                    Cliente c =
                                        GestioneUtility.GetEntityFromGenericData(null, typeof(Cliente), info, false) as
                                            Cliente;
                                    if (c != null)
                                    {
                                        // A customer built without a code gets "0" as both its
                                        // code and its internal code.
                                        if (string.IsNullOrEmpty(c.Codice))
                                        {
                                            c.Codice = "0";
                                            c.CodiceInterno = "0";
                                        }

                                        // The order's document address is also set to the new
                                        // customer's registered-office address.
                                        t.ClienteDoc = c;
                                        t.IndirizzoDoc = c.IndirizzoSedeLegale;
                                        t.ClienteDoc.IndirizzoSedeLegale = c.IndirizzoSedeLegale;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error on one order is written to its extended note and the loop
                            // moves on to the next order.
                            t.NotaEstesa = ex.Message + " " + ex.StackTrace;
                        }
                    }
                }
            }
        }
    }
}

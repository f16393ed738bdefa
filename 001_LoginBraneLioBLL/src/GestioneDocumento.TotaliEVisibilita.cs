/*
 * Computes the money totals of order and transport-document headers, and decides how availability,
 * its traffic-light image and the size/colour button are shown on an order row. Order totals are
 * built once per header: the DAL supplies header discounts, currency decimals, carriage and row
 * data, collection charges come from GetSpeseDiIncasso, and the results go into fixed-index
 * decimal arrays on the header. SetTotaliDDT does a simpler pass for transport documents, and
 * GetListaDDTXClienteIndirizzo runs it on every header it loads. The visibility methods read
 * parameters from ambiente.ParametriDAL and article states, and the first check that matches
 * decides the result.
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
        #region Calcolo Totali

        /// <summary>
        /// Fills the order header's total arrays in place. Every amount is rounded to the
        /// currency's value decimals at each step, and Math.Round uses banker's rounding by
        /// default, so the order of the roundings changes the last cent.
        /// </summary>
        public static void SetTotaliDocumento(IAmbiente ambiente, ref TestataOrdine testataOrdine)
        {
            // Totals are computed only once per header. Later calls return at once, so a caller
            // that changes rows or discounts must reset IsTotaliDocumentoCalcolati to get fresh
            // figures.
            if (!testataOrdine.IsTotaliDocumentoCalcolati)
            {
                testataOrdine.IsTotaliDocumentoCalcolati = true;

                // Indexes, as set below: 0 goods net, 1 IVA of goods, 2 = 0+1, 3 header discount
                // as a percent, 4 carriage, 5 carriage IVA, 6 = 4+5, 10 goods before any discount,
                // 11 goods after row discounts only, 12–14 collection charges, 15 payment discount
                // as a percent; 7–9 are the document totals. Index 16 is not written here and
                // keeps its zero.
                testataOrdine.TotaliDocumento = new decimal[17];

                // Each quantity array holds [0] net value, [1] its IVA, [2] their sum. All stay
                // zero unless the quantity section below runs.
                testataOrdine.TotaliDocumentoQuantitaSaldata = new decimal[3];
                testataOrdine.TotaliDocumentoQuantitaConsegnata = new decimal[3];
                testataOrdine.TotaliDocumentoQuantitaPrelevataNonSpedita = new decimal[3];
                testataOrdine.TotaliDocumentoQuantitaDaPrelevare = new decimal[3];
                testataOrdine.TotaliDocumentoQuantitaAssegnata = new decimal[3];
                // Reloads the header IVA from its code so its percentage is current for the
                // carriage IVA. IVATestata must already be non-null, since its Codice is read.
                testataOrdine.IVATestata = ambiente.ListinoDAL.GetIVAFromCodiceIVA(testataOrdine.IVATestata.Codice);

                #region Calcolo Totale Merce e Sconto Merce x Testata

                decimal importoSpePorto = 0;

                decimal importoRicaricaSpeseIncasso = 0;

                decimal totaleNettoSpeseDiIncasso = 0;
                decimal percentualeIvaSpeseIncasso = 0;
                decimal totaleIvaSpeseIncasso = 0;
                decimal totaleLordoSpeseIncasso = 0;

                Valuta valutaTessta = new Valuta();
                GrigliaSconti scontiTestata = new GrigliaSconti();

                #region GetInfoTestatXCalcoloTotali
                // The DAL fills the header discount grid, the currency (decimals for prices and
                // values), the carriage amount and a collection surcharge through the ref
                // arguments. The surcharge is not used further in this method.
                ambiente.DocumentoDAL.GetInfoTestatXCalcoloTotali(testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo,ref scontiTestata, ref valutaTessta, ref importoSpePorto, ref importoRicaricaSpeseIncasso);
                #endregion

                // Collection charges depend only on payment method, customer and address, not on
                // the rows, so they are fetched before the row loop.
                GetSpeseDiIncasso(ambiente, testataOrdine, out totaleNettoSpeseDiIncasso, out percentualeIvaSpeseIncasso, out totaleIvaSpeseIncasso, out totaleLordoSpeseIncasso);               

                #region Calcolo Prezzo Standard (LISTINO)

                decimal percentualeScontoPagamento = 0;
                // With the parameter off, the percentage stays 0 and the factor below is exactly
                // 1.
                if (GestioneParametri.IsAbilitatoCalacoloScontoPerModalitaPagamento(ambiente))
                {
                    // A missing payment or payment method falls back to the code "0" for the
                    // lookup.
                    string codiceModalitaPagamento = testataOrdine.PagamentoDoc?.InfoModalitaPagamento?.Codice ?? "0";

                    percentualeScontoPagamento = ambiente.ListinoDAL.GetPercentualeDiScontoPerModalitaPagamento(codiceModalitaPagamento);
                }
                // Turns the percentage into a multiplier: a DAL value of -2 gives (100 - 2) / 100
                // = 0.98, and a value of 0 gives 1.
                percentualeScontoPagamento = Math.Round((100 + percentualeScontoPagamento) / 100, 6);

                List<RigaAppoggio> righeAppoggio = ambiente.DocumentoDAL.GetListaRigheXCalcoloTotali(testataOrdine);

                // Only rows whose goods flag is "O" or "I" count. Both kinds add IVA, but only "O"
                // rows add to the net goods totals.
                var righeConSoloMerceOrzionaleOImprevisto = righeAppoggio.Where(y => y.TipoDiRiga.FlagTipoMerce.Equals("O") || y.TipoDiRiga.FlagTipoMerce.Equals("I"));
                // A parent row is a row with no reference row that at least one size/colour row
                // points to through IdRigaDiRiferimento.
                var righeMammeConFiglie = righeAppoggio.Where(x => (x.IdRigaDiRiferimento == null && righeAppoggio.Any(y => y.IdRigaDiRiferimento == x.IdRiga && y.IsRigaConTagliaOColore)));
                // Parent rows are left out, while their child rows still count if they pass the
                // O/I filter, so size/colour amounts come from the children. These queries are
                // lazy, so they run again in each foreach below.
                var righeDaSommareTrascurandoTaglia = righeConSoloMerceOrzionaleOImprevisto.Where(x => (righeMammeConFiglie.Any(y => x.IdRiga == y.IdRiga)) == false);

                // The header factor is shown as a percent: a factor of 0.9 gives (0.9 - 1) * 100 =
                // -10.
                testataOrdine.TotaliDocumento[3] = Math.Round((scontiTestata.ScontoORicaricaGlobale - 1) * 100, 3);

                foreach (RigaAppoggio risultato in righeDaSommareTrascurandoTaglia)
                {
                    // Worked row: price 10.456 with 2 price decimals becomes 10.46.
                    decimal prezzoRigaArrotondato = Math.Round(risultato.Prezzo, valutaTessta.NumeroDecimaliXPrezzo);

                    // Quantity 3 and row factor 0.9 give 28.242, which rounds to 28.24 with 2
                    // value decimals.
                    decimal importo = Math.Round(prezzoRigaArrotondato * risultato.Quantita * risultato.Sconti.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore);
                    // The header factor is applied and rounded before the payment factor. With
                    // 0.95 and 0.98: 28.24 * 0.95 = 26.828 → 26.83, then 26.83 * 0.98 = 26.2934 →
                    // 26.29.
                    decimal importoScontato = Math.Round(Math.Round(importo * scontiTestata.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore) * percentualeScontoPagamento, valutaTessta.NumeroDecimaliXValore);
                    if (risultato.TipoDiRiga.FlagTipoMerce.Equals("O"))
                    {
                        testataOrdine.TotaliDocumento[0] += importoScontato;
                        // Index 10 is the undiscounted value of "O" rows: 10.46 * 3 = 31.38 in the
                        // example.
                        testataOrdine.TotaliDocumento[10] = testataOrdine.TotaliDocumento[10] + Math.Round(prezzoRigaArrotondato * risultato.Quantita, valutaTessta.NumeroDecimaliXValore);

                        // Index 11 keeps the value after row discounts but before the header and
                        // payment factors, 28.24 in the example.
                        testataOrdine.TotaliDocumento[11] += importo;
                    }

                    //senza questo non sono calcolate le
                    //righe alias del fornitore e del cliente
                    //nel documento
                    if (risultato.TipoDiRiga.FlagTipoMerce.Equals("O") ||
                        risultato.TipoDiRiga.FlagTipoMerce.Equals("I"))
                    {
                        // IVA is rounded per row and then summed, so the total IVA can differ by
                        // cents from IVA on the summed net. In the example, 22% of 26.29 = 5.7838
                        // → 5.78.
                        testataOrdine.TotaliDocumento[1] += Math.Round(importoScontato * risultato.IvaRiga.Percentuale / 100, valutaTessta.NumeroDecimaliXValore);
                    }
                }

                // Index 2 is goods net plus IVA. "I" rows add to the IVA in index 1 but not to the
                // net in index 0.
                testataOrdine.TotaliDocumento[2] = testataOrdine.TotaliDocumento[0] + testataOrdine.TotaliDocumento[1];
                // Reports the payment factor back as a percent, so 0.98 becomes -2.
                testataOrdine.TotaliDocumento[15] = Math.Round((percentualeScontoPagamento - 1) * 100, 3);

                // The carriage net is stored even when zero; then its IVA in index 5 stays zero.
                testataOrdine.TotaliDocumento[4] = importoSpePorto;

                //Calcolo delle Spese Porto

                if (importoSpePorto != 0)
                {
                    // The header IVA takes priority. Only when it has no value is the IVA looked
                    // up through the header's carriage code.
                    if (IVA.isIvaValorizzata(testataOrdine.IVATestata))
                    {
                        testataOrdine.TotaliDocumento[5] = Math.Round(testataOrdine.TotaliDocumento[4] * testataOrdine.IVATestata.Percentuale / 100, valutaTessta.NumeroDecimaliXValore);
                    }
                    else
                    {
                        string codicePortoCorrente = testataOrdine.CodicePorto;
                        // The whole carriage list is loaded and searched by code. An unknown code,
                        // a missing IVA or an IVA code without a value leaves the carriage IVA at
                        // zero.
                        Porto portoCorrente = ambiente.ListinoDAL.GetListaPorti().FirstOrDefault(x => x.Codice == codicePortoCorrente);
                        if (portoCorrente != null)
                        {
                            IVA iva = ambiente.ListinoDAL.GetIVAFromCodiceIVA(portoCorrente.CodiceIVA);
                            if (iva != null)
                            {
                                if (IVA.isCodiceIvaValorizzato(iva.Codice))
                                    testataOrdine.TotaliDocumento[5] = Math.Round(testataOrdine.TotaliDocumento[4] * iva.Percentuale / 100, valutaTessta.NumeroDecimaliXValore);
                            }
                        }
                    }
                }


                // Carriage gross is its net plus IVA.
                testataOrdine.TotaliDocumento[6] = testataOrdine.TotaliDocumento[4] + testataOrdine.TotaliDocumento[5];

                //TotaliDocumento[12]: Netto Spese di Incasso
                //TotaliDocumento[13]: IVA Spese di Incasso
                //TotaliDocumento[14]: Lordo Spese di Incasso
                testataOrdine.TotaliDocumento[12] = totaleNettoSpeseDiIncasso;
                // The IVA amount comes from GetSpeseDiIncasso, already rounded to the payment
                // currency's value decimals.
                testataOrdine.TotaliDocumento[13] = totaleIvaSpeseIncasso;
                // Index 14 is recomputed from 12 and 13 rather than taken from the gross that
                // GetSpeseDiIncasso returns. The two match, since that method also adds net and
                // IVA.
                testataOrdine.TotaliDocumento[14] = testataOrdine.TotaliDocumento[12] + testataOrdine.TotaliDocumento[13];

                /* TotaliDocumento[7]: Totale Netto Documento (Totale merce + Spese Porto + Spese di Incasso) */
                testataOrdine.TotaliDocumento[7] = testataOrdine.TotaliDocumento[0] + testataOrdine.TotaliDocumento[4] + testataOrdine.TotaliDocumento[12];

                /* TotaliDocumento[8]: Totale IVA (Totale IVA merce + IVA Spese Porto + IVA Spese di Incasso) */
                testataOrdine.TotaliDocumento[8] = testataOrdine.TotaliDocumento[1] + testataOrdine.TotaliDocumento[5] + testataOrdine.TotaliDocumento[13];

                /* TotaliDocumento[9]: Totale Lordo Documento (Totale Lordo merce + Totale Lordo Spese Porto + Totale Lordo Spese di Incasso */
                testataOrdine.TotaliDocumento[9] = testataOrdine.TotaliDocumento[2] + testataOrdine.TotaliDocumento[6] + testataOrdine.TotaliDocumento[14];
                #endregion
                #endregion

                #region Calcolo QTA Saldata, Quantita Consegnata, Quantita Prel non Spedita, Quantita da Prel, Assegnata
                // Running totals for the five quantity views: settled, delivered, picked but not
                // shipped, still to pick, and assigned. Each has a net and an IVA part.
                decimal totaleQuantitaSaldata = 0;
                decimal totaleQuantitaSaldataIva = 0;
                decimal totaleQuantitaConsegnata = 0;
                decimal totaleQuantitaConsegnataIva = 0;
                decimal totaleQuantitaPrelevataNonSpedita = 0;
                decimal totaleQuantitaPrelevataNonSpeditaIva = 0;
                decimal totaleQuantitaDaPrelevare = 0;
                decimal totaleQuantitaDaPrelevareIva = 0;
                decimal totaleQuantitaAssegnata = 0;
                decimal totaleQuantitaAssegnataIva = 0;

                // These totals are filled only for definitive documents whose forwarded phase is
                // not NessunEC. Otherwise every quantity array is left as zeros.
                if ((testataOrdine.IsDefinitivoOProvvisorio == true) && (testataOrdine.FaseOrdineInoltrato != FaseTestataOrdine.NessunEC))
                {
                    // Uses the same O/I rows, minus parents, as the money totals. "O" and "I" rows
                    // both count in net and IVA here.
                    foreach (RigaAppoggio risultato in righeDaSommareTrascurandoTaglia)
                    {
                        // These values use the same price, row-factor and header-factor rounding
                        // as index 0, but apply no payment discount factor.
                        decimal prezzoRigaArrotondato = Math.Round(risultato.Prezzo, valutaTessta.NumeroDecimaliXPrezzo);

                        // Worked example: settled quantity 2, price 10.46, factors 0.9 and 0.95:
                        // 18.828 → 18.83, then 17.8885 → 17.89.
                        decimal totaleQuantitaSaldataRiga = Math.Round(Math.Round(prezzoRigaArrotondato * risultato.QuantitaSaldata * risultato.Sconti.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore) * scontiTestata.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore);
                        // IVA is rounded per row, as for the main totals.
                        decimal totaleQuantitaSaldataRigaIva = Math.Round(totaleQuantitaSaldataRiga * risultato.IvaRiga.Percentuale / 100, valutaTessta.NumeroDecimaliXValore);
                        totaleQuantitaSaldata = totaleQuantitaSaldata + totaleQuantitaSaldataRiga;
                        totaleQuantitaSaldataIva = totaleQuantitaSaldataIva + totaleQuantitaSaldataRigaIva;

                        decimal totaleQuantitaConsegnataRiga = Math.Round(Math.Round(prezzoRigaArrotondato * risultato.QuantitaBollettata * risultato.Sconti.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore) * scontiTestata.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore);
                        decimal totaleQuantitaConsegnataRigaIva = Math.Round(totaleQuantitaConsegnataRiga * risultato.IvaRiga.Percentuale / 100, valutaTessta.NumeroDecimaliXValore);
                        totaleQuantitaConsegnata = totaleQuantitaConsegnata + totaleQuantitaConsegnataRiga;
                        totaleQuantitaConsegnataIva = totaleQuantitaConsegnataIva + totaleQuantitaConsegnataRigaIva;

                        decimal totaleQuantitaPrelevataNonSpeditaRiga = Math.Round(Math.Round(prezzoRigaArrotondato * risultato.QuantitaPreparataMaNonSpedita * risultato.Sconti.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore) * scontiTestata.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore);
                        decimal totaleQuantitaPrelevataNonSpeditaRigaIva = Math.Round(totaleQuantitaPrelevataNonSpeditaRiga * risultato.IvaRiga.Percentuale / 100, valutaTessta.NumeroDecimaliXValore);
                        totaleQuantitaPrelevataNonSpedita = totaleQuantitaPrelevataNonSpedita + totaleQuantitaPrelevataNonSpeditaRiga;
                        totaleQuantitaPrelevataNonSpeditaIva = totaleQuantitaPrelevataNonSpeditaIva + totaleQuantitaPrelevataNonSpeditaRigaIva;

                        decimal totaleQuantitaDaPrelevareRiga = Math.Round(Math.Round(prezzoRigaArrotondato * risultato.QuantitaResiduaDaPreparare * risultato.Sconti.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore) * scontiTestata.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore);
                        decimal totaleQuantitaDaPrelevareRigaIva = Math.Round(totaleQuantitaDaPrelevareRiga * risultato.IvaRiga.Percentuale / 100, valutaTessta.NumeroDecimaliXValore);
                        totaleQuantitaDaPrelevare = totaleQuantitaDaPrelevare + totaleQuantitaDaPrelevareRiga;
                        totaleQuantitaDaPrelevareIva = totaleQuantitaDaPrelevareIva + totaleQuantitaDaPrelevareRigaIva;

                        decimal totaleQuantitaAssegnataRiga = Math.Round(Math.Round(prezzoRigaArrotondato * risultato.QuantitaAssegnata * risultato.Sconti.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore) * scontiTestata.ScontoORicaricaGlobale, valutaTessta.NumeroDecimaliXValore);
                        decimal totaleQuantitaAssegnataRigaIva = Math.Round(totaleQuantitaAssegnataRiga * risultato.IvaRiga.Percentuale / 100, valutaTessta.NumeroDecimaliXValore);
                        totaleQuantitaAssegnata = totaleQuantitaAssegnata + totaleQuantitaAssegnataRiga;
                        totaleQuantitaAssegnataIva = totaleQuantitaAssegnataIva + totaleQuantitaAssegnataRigaIva;
                    }
                }

                // Each array is written as [0] net, [1] IVA, [2] gross, including when all are
                // zero.
                testataOrdine.TotaliDocumentoQuantitaSaldata[0] = totaleQuantitaSaldata;
                testataOrdine.TotaliDocumentoQuantitaSaldata[1] = totaleQuantitaSaldataIva;
                testataOrdine.TotaliDocumentoQuantitaSaldata[2] = totaleQuantitaSaldata + totaleQuantitaSaldataIva;

                testataOrdine.TotaliDocumentoQuantitaConsegnata[0] = totaleQuantitaConsegnata;
                testataOrdine.TotaliDocumentoQuantitaConsegnata[1] = totaleQuantitaConsegnataIva;
                testataOrdine.TotaliDocumentoQuantitaConsegnata[2] = totaleQuantitaConsegnata + totaleQuantitaConsegnataIva;

                testataOrdine.TotaliDocumentoQuantitaPrelevataNonSpedita[0] = totaleQuantitaPrelevataNonSpedita;
                testataOrdine.TotaliDocumentoQuantitaPrelevataNonSpedita[1] = totaleQuantitaPrelevataNonSpeditaIva;
                testataOrdine.TotaliDocumentoQuantitaPrelevataNonSpedita[2] = totaleQuantitaPrelevataNonSpedita + totaleQuantitaPrelevataNonSpeditaIva;

                testataOrdine.TotaliDocumentoQuantitaDaPrelevare[0] = totaleQuantitaDaPrelevare;
                testataOrdine.TotaliDocumentoQuantitaDaPrelevare[1] = totaleQuantitaDaPrelevareIva;
                testataOrdine.TotaliDocumentoQuantitaDaPrelevare[2] = totaleQuantitaDaPrelevare + totaleQuantitaDaPrelevareIva;

                testataOrdine.TotaliDocumentoQuantitaAssegnata[0] = totaleQuantitaAssegnata;
                testataOrdine.TotaliDocumentoQuantitaAssegnata[1] = totaleQuantitaAssegnataIva;
                testataOrdine.TotaliDocumentoQuantitaAssegnata[2] = totaleQuantitaAssegnata + totaleQuantitaAssegnataIva;
                #endregion
            }
        }
        #endregion Calcolo Totali

        #region Calcolo Totali DDT

        /// <summary>
        /// Builds a five-entry total array for a transport document and replaces
        /// tes.TotaliDocumento with it. There is no once-only flag, so every call recomputes.
        /// Indexes: 0 net, 1 IVA, 2 = 0+1, 3 header discount percent, 4 value after row discounts.
        /// </summary>
        public static void SetTotaliDDT(IAmbiente Ambiente, ref TestataDocumento tes)
        {
            decimal[] totaliDDT = new decimal[5];
            // Header factor as a percent, as in SetTotaliDocumento: 0.95 gives -5.
            totaliDDT[3] = Math.Round((tes.GrigliaScontiTestata.ScontoORicaricaGlobale - 1) * 100, 3);

            // Unlike the order version, no discount grid or currency comes from the DAL. Both are
            // read from the header, so GrigliaScontiTestata and PagamentoDoc must be set.
            List<RigaAppoggio> lro = Ambiente.DocumentoDAL.GetListaRigheDDTXCalcoloTotali(tes);

            // Here a parent row is one with reference id 0 that has a size/colour child pointing
            // to it. ToList evaluates it once, before the three sums reuse it.
            var lrMammeConFiglie = lro.Where(x => (x.IdRigaDiRiferimento == 0 && lro.Any(y => y.IdRigaDiRiferimento == x.IdRiga && y.IsRigaConTagliaOColore))).ToList();

            // Only "O" rows are summed for transport documents. "I" rows add neither net nor IVA
            // here.
            IEnumerable<RigaAppoggio> lr = from righeDDT
                                             in lro
                                           where
                                             righeDDT.TipoDiRiga.FlagTipoMerce.Equals("O")
                                           select righeDDT;

            // Rimosso il controllo if (riga.StatoRiga.CancellatoImputato == false) 
            // perchè nel caso in cui una riga venga cancellata a livello di Riga 
            // non viene ricalcolato nessun totale dalla servizio di SalvaDDT e la generazione 
            // del report dei totali continua a usare il totale applicato dalla riga.

            Login.BraneLio.Entity.GrigliaSconti ScontiTestata = tes.GrigliaScontiTestata;
            // Decimals come from the payment method's currency, so ValutaModalitaDiPagamento must
            // be non-null.
            Login.BraneLio.Entity.Valuta ValutaTestata = tes.PagamentoDoc.ValutaModalitaDiPagamento;
            // Per row: price rounded to price decimals, times quantity and row factor, rounded,
            // times the header factor, rounded, then summed. No payment discount factor is
            // applied.
            totaliDDT[0] = (from risultato
                                   in lr.Where(x => (lrMammeConFiglie.Any(y => x.IdRiga == y.IdRiga)) == false)
                            select Math.Round(Math.Round(Math.Round(risultato.Prezzo, ValutaTestata.NumeroDecimaliXPrezzo) * risultato.Quantita * risultato.Sconti.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore)).Sum();

            // Repeats the index 0 row amount and takes its IVA rounded per row. The sum can differ
            // by cents from IVA on the index 0 total.
            totaliDDT[1] = (from risultato
                                   in lr.Where(x => (lrMammeConFiglie.Any(y => x.IdRiga == y.IdRiga)) == false)
                            select Math.Round(Math.Round(Math.Round(Math.Round(risultato.Prezzo, ValutaTestata.NumeroDecimaliXPrezzo) * risultato.Quantita * risultato.Sconti.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * ScontiTestata.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore) * risultato.IvaRiga.Percentuale / 100, ValutaTestata.NumeroDecimaliXValore)).Sum();

            // Gross is net plus IVA.
            totaliDDT[2] = totaliDDT[0] + totaliDDT[1];

            //Per mantenere la retrocompatibilta dei documenti , se la griglia dello sconto di riga non è compilata
            //l'importo dello sconto di riga è uguale al prezzo netto

            if (!GrigliaSconti.IsConValori(ScontiTestata))
            {
                // With no values in the header grid, index 4 copies the net total.
                totaliDDT[4] = totaliDDT[0];
            }
            else
            {
                // Otherwise, index 4 is the sum of row values after row discounts but before the
                // header factor.
                totaliDDT[4] = (from risultato
                                       in lr.Where(x => (lrMammeConFiglie.Any(y => x.IdRiga == y.IdRiga)) == false)
                                select Math.Round(Math.Round(risultato.Prezzo, ValutaTestata.NumeroDecimaliXPrezzo) * risultato.Quantita * risultato.Sconti.ScontoORicaricaGlobale, ValutaTestata.NumeroDecimaliXValore)).Sum();
            }

            tes.TotaliDocumento = totaliDDT;
        }

        /// <summary>
        /// Loads the transport documents of one customer and address, filtered by document type, an
        /// optional registration date range and the given agents. Totals are filled for each before
        /// the list is returned.
        /// </summary>
        public static List<TestataDocumento> GetListaDDTXClienteIndirizzo(
            IAmbiente Ambiente,
            TipoDocumento pTipoDocumento,
            DateTime? DataRegistrazioneIniziale,
            DateTime? DataRegistrazioneFinale,
            List<Agente> la, string CodiceInternoCliente,
            string CodiceIndirizzoCliente)
        {
            // The three trailing filters of the DAL call are passed as null.
            List<TestataDocumento> lst = Ambiente.DocumentoDAL.GetListaDDTXClienteIndirizzo(pTipoDocumento,
                DataRegistrazioneIniziale, DataRegistrazioneFinale, la,
                CodiceInternoCliente, CodiceIndirizzoCliente, null, null, null);

            // A null list is returned as is, with no totals computed.
            if (lst != null)
            {
                for (int i = 0; i < lst.Count; i++)
                {
                    TestataDocumento tes = lst[i];
                    // Passing a local through ref does not replace the list entry. The totals
                    // reach the caller only through the TotaliDocumento assignment on the header
                    // that tes refers to.
                    SetTotaliDDT(Ambiente, ref tes);
                }
            }

            return lst;
        }

        #endregion Calcolo Totali DDT

        /// <summary>
        /// Computes the collection charges for a document's payment method, customer and address,
        /// and returns net, IVA percent, IVA amount and gross through out parameters.
        /// </summary>
        public static void GetSpeseDiIncasso(
            IAmbiente Ambiente,
            TestataDocumento testaDocumento,
            out decimal TotaleNettoSpeseDiIncasso,
            out decimal PercentualeIvaSpeseIncasso,
            out decimal TotaleIvaSpeseIncasso,
            out decimal TotaleLordoSpeseIncasso)
        {
            // Out parameters must be set on every path, so all start at zero before the checks.
            TotaleNettoSpeseDiIncasso = 0;
            PercentualeIvaSpeseIncasso = 0;
            TotaleIvaSpeseIncasso = 0;
            TotaleLordoSpeseIncasso = 0;

            // A null document or payment method leaves every output at zero.
            if (testaDocumento != null && testaDocumento.PagamentoDoc?.InfoModalitaPagamento != null)
            {
                // The DAL returns an array with [0] the net charge and [1] the IVA percent.
                // ClienteDoc and IndirizzoDoc must be non-null here, since they are dereferenced.
                decimal[] totSpese = Ambiente.DocumentoDAL.GetSpeseDiIncasso(
                    testaDocumento.PagamentoDoc.InfoModalitaPagamento.Codice,
                    testaDocumento.ClienteDoc.CodiceInterno,
                    testaDocumento.IndirizzoDoc.Codice);

                TotaleNettoSpeseDiIncasso = totSpese[0];
                PercentualeIvaSpeseIncasso = totSpese[1];

                // Worked example: net 5.00 at 22% gives 1.10 with 2 value decimals, so the gross
                // is 6.10.
                TotaleIvaSpeseIncasso = Math.Round(TotaleNettoSpeseDiIncasso * PercentualeIvaSpeseIncasso / 100, testaDocumento.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);
                TotaleLordoSpeseIncasso = TotaleNettoSpeseDiIncasso + TotaleIvaSpeseIncasso;
            }
        }

        /// <summary>
        /// Dato un ordine ed una riga resistuisce la quantità minima di imballo accettato. Prendendo in
        /// considerazione anche il vincolo che l'articolo gestisca gli imballi
        /// </summary>
        public static decimal GetImballoMinimo(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            // Rows not handled in packs have a minimum of 1 unit. Otherwise the article's default
            // pack quantity is used.
            if (!rigaOrdine.IsGestitoAdImballi)
            {
                return 1;
            }
            else
            {
                return GestioneArticolo.GetQuantitàImballoDefault(ambiente, rigaOrdine.art);
            }
        }


        /// <summary>
        /// Reports whether the row's imputed pricing differs from the standard pricing. A gift row
        /// always returns false.
        /// </summary>
        public static bool IsScontoApplicatoDaRigaOrdine(RigaOrdine rigaOrdine)
        {
            if (rigaOrdine.IsRigaOmaggio)
                return false;

            // True if any of the six discount/surcharge slots or the price in currency differs.
            // Equal values in every slot and the same price give false.
            return rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 ||
                   rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 ||
                   rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 ||
                   rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 || rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 || rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 || rigaOrdine.PrezzaturaImputata.PrezzoInValuta != rigaOrdine.PrezzaturaStandard.PrezzoInValuta;
        }

        #region  GESTIONE TAGLIA COLORE
        /// <summary>
        /// A null row gives false. Otherwise the row's article must be non-null and handle colours
        /// or sizes.
        /// </summary>
        public static bool IsRigaGestitaTagliaColore(RigaOrdine rigaOrdine)
        {
            if (rigaOrdine == null)
                return false;

            //questo controllo è necessario perchè per quell'articolo possiamo generare DDT per riga
            //ma non possiamo aprire la riga con tagli/colori, quindi visivamente non posso mostrare 
            //il pulsante Taglia Colore

            return (rigaOrdine.art.IsGestitoAColori || rigaOrdine.art.IsGestitoATaglie);
        }

        #endregion  GESTIONE TAGLIA COLORE

        #region semaforo disponibilità
        /// <summary>
        /// Decides whether the availability traffic light is shown. The checks run in a fixed order
        /// and the first one that applies returns.
        /// </summary>
        public static bool IsVisibileSemaforoDisponibilita(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            if (rigaOrdine == null)
                return false;

            //se non abbiamo abilitato la visualizzazione della disponibilita numerica per gli articoli in prenotazione
            //e questo articolo ha la disponibilita a 0
            //non devo visualizzare lo status, solo se il parametro 'Visualizza Disponibilita Articoli in prenotazione'
            //non è abilitato
            if (!ambiente.ParametriDAL.IsVisibleNumeroInDisponibilita && rigaOrdine.art.IsSuPrenotazione)
            {
                // A reservation article with the numeric availability hidden follows only the
                // reservation parameter, before the hidden-availability and state checks below.
                return ambiente.ParametriDAL.IsVisualizzaDisponibiltaArticoliInPrenotazione;
            }

            //se il parametro isDisponibilitaNascosta è abilitata allora vuol dire che
            //vogliamo renedere il semaforo di dispnibilita visisbile o unvisible
            //leggendo il valore presente nella chache
            if (ambiente.ParametriDAL.isDisponibilitaNascosta)
            {
                // When availability can be hidden, the light needs both the global flag and the
                // per-row value kept in cache.
                return ambiente.ParametriDAL.IsSemaforoDisponibilitaVisibile && GestioneUtility.GetCacheVisualizzaDisponibilitaSuRiga(ambiente);
            }

            // The reservation state code is read through Ambiente.ambienteCorrente, not the
            // ambiente argument. A match hides the light.
            if (rigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInPrenotazione(Ambiente.ambienteCorrente))
                return false;
            else
                return ambiente.ParametriDAL.IsSemaforoDisponibilitaVisibile;
        }

        /// <summary>
        /// Picks the image file name for the availability light from the row's availability.
        /// </summary>
        public static string GetPathImageSemaforoDisponibilita(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            string edtImg = string.Empty;

            // This one installation code uses only two images: green with stock above zero, yellow
            // otherwise.
            if (ambiente.UtenteCorrente.CodiceInstallazione == "IF2808")
            {
                if (rigaOrdine.Disponibilita > 0) edtImg = "ball_green_300.png";
                else edtImg = "ball_yellow_72.png";
            }
            else if (rigaOrdine.Disponibilita > 0) edtImg = "ball_green_300.png";
            else if (ambiente.ParametriDAL.IsAbilitataGestionePuntiVendita && rigaOrdine.Disponibilita > 0)
                edtImg = "ball_blu_300.png";
            else if (ambiente.ParametriDAL.IsVisualizzaOrdiniFornitoreArticolo && ambiente.DocumentoDAL.GetRigheOrdiniFornitoreXArticolo(rigaOrdine.art.CodiceInterno, null, null).Count > 0)
                edtImg = "ball_yellow_72.png";
            else edtImg = "ball_red_300.png";

            return edtImg;
        }
        #endregion semaforo disponibilità

        #region  visibilità disponibilità

        /// <summary>
        /// Decides whether the availability figure is shown on an order row. The advanced-controls
        /// parameter switches between two separate rule sets.
        /// </summary>
        public static bool IsVisibileDisponibilitaRigaOrdine(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            if (ambiente.ParametriDAL.IsAbilitatiControlliAvanzatiDisponibilita)
            {
                // Active articles use a threshold based on the minimum pack. Other states below
                // get a fixed answer: phasing-out, seasonal and new give true, reservation and any
                // other state give false.
                if (rigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloAttivo(Ambiente.ambienteCorrente))
                {
                    // Consultation-only users always see availability for active articles.
                    if (ambiente.UtenteCorrente.TipoUtente == Login.BraneLio.Entity.TipoUtente.SoloConsultazione)
                        return true;
                    else
                        return rigaOrdine.Disponibilita <= GetImballoMinimo(ambiente, rigaOrdine) * ambiente.ParametriDAL.MoltiplicatorePerQuantitaDisponibile;

                }
                else if (rigaOrdine.art.IsInEsaurimento)
                {
                    return true;
                }
                else if (rigaOrdine.art.IsSuPrenotazione)
                {
                    return false;
                }
                else if (rigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloStagionale(Ambiente.ambienteCorrente))
                {
                    return true;
                }
                else if (rigaOrdine.art.IsNuovo)
                {
                    return true;
                }
                else
                    return false;
            }
            else
            {
                //ORDINE QUANTITA PIU' DISPONIBILITA
                if (ambiente.ParametriDAL.IsAbilitatoControlloQtaDisponibileConQtaImputata && rigaOrdine.QuantitaImputata > rigaOrdine.Disponibilita)
                {
                    return true;
                }
                else
                {
                    // These four state rules apply only when the numeric availability is hidden,
                    // and each returns its own state parameter. The first matching state wins, in
                    // the order phasing-out, new, reservation, seasonal.
                    if (!ambiente.ParametriDAL.IsVisibleNumeroInDisponibilita && rigaOrdine.art.IsInEsaurimento)
                        return ambiente.ParametriDAL.IsVisualizzaDisponibiltaArticoliInEsaurimento;

                    if (!ambiente.ParametriDAL.IsVisibleNumeroInDisponibilita && rigaOrdine.art.IsNuovo)
                        return ambiente.ParametriDAL.IsVisualizzaDisponibiltaArticoliNuovi;

                    if (!ambiente.ParametriDAL.IsVisibleNumeroInDisponibilita && rigaOrdine.art.IsSuPrenotazione)
                        return ambiente.ParametriDAL.IsVisualizzaDisponibiltaArticoliInPrenotazione;

                    if (!ambiente.ParametriDAL.IsVisibleNumeroInDisponibilita && rigaOrdine.art.IsStagionale)
                        return ambiente.ParametriDAL.IsVisualizzaDisponibiltaArticoliStagionali;

                    //se il parametro isDisponibilitaNascosta è abilitata allora vuol dire che
                    //vogliamo renedere la disponibilita visisbile o unvisible
                    //leggendo il valore presente nella chache
                    if (ambiente.ParametriDAL.isDisponibilitaNascosta)
                    {
                        // As with the light, hidden availability needs both the numeric flag and
                        // the cached per-row value.
                        return ambiente.ParametriDAL.IsVisibleNumeroInDisponibilita && GestioneUtility.GetCacheVisualizzaDisponibilitaSuRiga(ambiente);
                    }

                    return ambiente.ParametriDAL.IsVisibleNumeroInDisponibilita;
                }
            }
        }

        #endregion  visibilità disponibilità

        #region Visibilità pulsante Tglia Colore

        /// <summary>
        /// Decides whether the size/colour button used to change quantities is shown. A null row
        /// gives false.
        /// </summary>
        public static bool IsVisibileTagliaColore_CambioQuantita(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            if (rigaOrdine == null)
                return false;

            #region Articoli a varianti
            // With Lucene search on, a parent article of variants never shows the button.
            if (ambiente.ParametriDAL.IsAbilitataRicercaXMotoreLucene)
            {
                if (rigaOrdine.art.IsArticoloGestitoAVarianti)
                    if (rigaOrdine.art.IsArticoloPadreVarianti())
                        return false;
            }
            #endregion

            // Rows whose article has neither sizes nor colours never show it.
            if (!IsRigaGestitaTagliaColore(rigaOrdine))
                return false;
            // isnew is true only when loan-row handling is on and the row type is a loan type.
            // isComodato compares the article type with the configured loan article type.
            bool isnew = ambiente.ParametriDAL.IsAbilitaGestioneRigaInComodato && IsTipoRigaComodato(ambiente, rigaOrdine.TipoRiga);
            bool isComodato = ambiente.ParametriDAL.CodiceTipoArticoloComodato == rigaOrdine.art.CodiceTipoArticolo;

            // A zero net price hides the button unless the row is a gift, a loan row type or a
            // loan article type.
            if (rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0 && !rigaOrdine.IsRigaOmaggio && !isnew && !isComodato)
                return false;

            return true;
        }

        #endregion
    }
}

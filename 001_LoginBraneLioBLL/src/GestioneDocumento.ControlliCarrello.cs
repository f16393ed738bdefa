/*
 * Holds static checks and helpers used while building an order cart: whether a row's price or
 * discounts may be edited, whether the new-customer card applies and which ticket backs it, how
 * closing a document updates its header flags, which minimum-amount promotions apply, and whether
 * a row can be rebuilt from a previously sold row. Most decisions read switches from ParametriDAL
 * and the row's standard pricing, and data access goes through DAL objects, reached sometimes
 * through the ambiente argument and sometimes through Ambiente.ambienteCorrente. Other helpers
 * compute weight and volume totals, price-per-kilo conversions and the latest ordered row per
 * article. None of these methods reads or writes a field of the class.
 */
namespace Login.BraneLio.BLL {
    using Login.BraneLio.Entity;
    using Login.BraneLio.Interface;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class GestioneDocumento {

        /// <summary>
        /// Metodo che controlla se la riga è modificabile in fase di aggiunta al carrello in base ai seguenti parametri:
        /// -NrScontiVisibili: se 0, non si può modificare il prezzo
        /// -IsScontoXModificabile: vuol dire che dato uno sconto visibile, è abilitato alla modifica (non e'detto che visualizzato, perchè dipende anche da IsRigaComodato
        /// -Eventuale presenza di sconti con prezzatura standard: se presenti non puà essere modificato il prezzo
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="rigaOrdine"></param>
        /// <returns></returns>
        public static bool IsAbilitataModificaPrezzoNettoImputato(IAmbiente ambiente, RigaOrdine rigaOrdine) {
            // The result is true as soon as any one of the six discount slots qualifies. A slot
            // qualifies only if its position is within the visible count, the parameters mark it
            // editable, and standard pricing did not already fill it. So a visible count of 0
            // always yields false, and a count of 2 leaves only slots 1 and 2 able to qualify.
            int nrScontiVisibili = ambiente.ParametriDAL.NumeroScontiVisibili;
            // When this switch is on, all six flags below are false, so discounts coming from
            // standard pricing never block editing. Example: with the switch off and
            // ScontoORicarica1 = 10, slot 1 is not editable, but slot 2 can still make the result
            // true if it is visible and editable.
            bool isAbilitatoModificaScontoSettatoDaPrezzaturaStandard = GestioneParametri.IsAbilitataModifcaScontoSettatoDaPrezzaturaStandard(ambiente);

            bool isScontoProveniente1DaPrezzaturaStandard = !isAbilitatoModificaScontoSettatoDaPrezzaturaStandard
                && rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 != 0;
            bool isScontoProveniente2DaPrezzaturaStandard = !isAbilitatoModificaScontoSettatoDaPrezzaturaStandard
                && rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 != 0;
            bool isScontoProveniente3DaPrezzaturaStandard = !isAbilitatoModificaScontoSettatoDaPrezzaturaStandard
                && rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 != 0;
            bool isScontoProveniente4DaPrezzaturaStandard = !isAbilitatoModificaScontoSettatoDaPrezzaturaStandard
                && rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 != 0;
            bool isScontoProveniente5DaPrezzaturaStandard = !isAbilitatoModificaScontoSettatoDaPrezzaturaStandard
                && rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 != 0;
            bool isScontoProveniente6DaPrezzaturaStandard = !isAbilitatoModificaScontoSettatoDaPrezzaturaStandard
                && rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 != 0;

            // Slot N needs nrScontiVisibili > N-1, so the visible count works as a prefix: a count
            // of 3 checks slots 1 to 3 and ignores the editable flags of slots 4 to 6.
            bool isAbilitataModificaSconto1 = nrScontiVisibili > 0
                && ambiente.ParametriDAL.IsSconto1Modificabile
                && !isScontoProveniente1DaPrezzaturaStandard;
            bool isAbilitataModificaSconto2 = nrScontiVisibili > 1
                && ambiente.ParametriDAL.IsSconto2Modificabile
                && !isScontoProveniente2DaPrezzaturaStandard;
            bool isAbilitataModificaSconto3 = nrScontiVisibili > 2
                && ambiente.ParametriDAL.IsSconto3Modificabile
                && !isScontoProveniente3DaPrezzaturaStandard;
            bool isAbilitataModificaSconto4 = nrScontiVisibili > 3
                && ambiente.ParametriDAL.IsSconto4Modificabile
                && !isScontoProveniente4DaPrezzaturaStandard;
            bool isAbilitataModificaSconto5 = nrScontiVisibili > 4
                && ambiente.ParametriDAL.IsSconto5Modificabile
                && !isScontoProveniente5DaPrezzaturaStandard;
            bool isAbilitataModificaSconto6 = nrScontiVisibili > 5
                && ambiente.ParametriDAL.IsSconto6Modificabile
                && !isScontoProveniente6DaPrezzaturaStandard;


            return (isAbilitataModificaSconto1 || isAbilitataModificaSconto2 || isAbilitataModificaSconto3 || isAbilitataModificaSconto4 || isAbilitataModificaSconto5 || isAbilitataModificaSconto6);
        }

        public static bool IsAbilitatoNuovoCliente(IAmbiente ambiente, TestataOrdine testataOrdine) {
            // There are two paths. The standard path returns true without any ticket lookup when
            // the feature is on and the customer's Codice is among the default customers. The
            // specific-customer path matches on CodiceInterno instead and returns true only if a
            // customer ticket already exists for this document. That ticket lookup is given
            // Ambiente.ambienteCorrente, not the ambiente argument.
            bool isAbilitatoNuovoCliente = false;

            //gestione standard
            if (ambiente.ParametriDAL.IsAbilitatoNuovoCliente &&
                ambiente.ParametriDAL.ClientiDiDefault.Contains(testataOrdine.ClienteDoc.Codice))
                isAbilitatoNuovoCliente = true;
            else if (ambiente.ParametriDAL.IsAbilitataSchedaNuovoClienteSuClienteSpecifico &&
               testataOrdine.ClienteDoc.CodiceInterno == ambiente.ParametriDAL.CodiceInternoNuovoClienteSpecifico) {
                TestataTicket testataTicket = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, testataOrdine);
                if (testataTicket != null)
                    isAbilitatoNuovoCliente = true;
            }
            return isAbilitatoNuovoCliente;
        }

        public static bool IsToggledNuovoCliente(IAmbiente ambiente, TestataOrdine testataOrdine) {
            // Unlike IsAbilitatoNuovoCliente, both paths here require an existing ticket for the
            // document. The default-customer path also requires GetClienteDiDefault to return a
            // customer. As a result, a default-customer document with no ticket yet is enabled by
            // IsAbilitatoNuovoCliente but not toggled here.
            bool isSchedaNuovoCliente = false;
            Cliente cliente = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);

            bool isAbilitatoInserimentoCliente = (ambiente.ParametriDAL.IsAbilitatoNuovoCliente && cliente != null && ambiente.ParametriDAL.ClientiDiDefault.Contains(testataOrdine.ClienteDoc.Codice));
            bool isAbilitatoInserimentoClienteInLineaPersonalizzato = ambiente.ParametriDAL.IsAbilitataSchedaNuovoClienteSuClienteSpecifico &&
                testataOrdine.ClienteDoc.CodiceInterno == ambiente.ParametriDAL.CodiceInternoNuovoClienteSpecifico;
            if (isAbilitatoInserimentoCliente || isAbilitatoInserimentoClienteInLineaPersonalizzato) {
                TestataTicket testataTicket = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, testataOrdine);
                if (testataTicket != null)
                    isSchedaNuovoCliente = true;
            }
            return isSchedaNuovoCliente;
        }

        public static TestataTicket GetTicketClienteFromDocumento(IAmbiente ambiente, TestataOrdine testataOrdine) {
            // Returns null when neither path applies. Otherwise it returns the document's existing
            // customer ticket, or, if there is none, a new customer-card ticket. Unlike
            // IsToggledNuovoCliente, the default-customer path here does not depend on a default
            // customer existing.
            TestataTicket testataTicket = null;
            Cliente cliente = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);

            bool isAbilitatoInserimentoCliente = (ambiente.ParametriDAL.IsAbilitatoNuovoCliente && ambiente.ParametriDAL.ClientiDiDefault.Contains(testataOrdine.ClienteDoc.Codice));
            bool isAbilitatoInserimentoClienteInlineaPersonalizzato = ambiente.ParametriDAL.IsAbilitataSchedaNuovoClienteSuClienteSpecifico &&
                testataOrdine.ClienteDoc.CodiceInterno == ambiente.ParametriDAL.CodiceInternoNuovoClienteSpecifico;
            if (isAbilitatoInserimentoCliente || isAbilitatoInserimentoClienteInlineaPersonalizzato) {
                testataTicket = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, testataOrdine);

                if (testataTicket == null) {
                    testataTicket = GestioneTicket.GetNewTicket_SCHEDACLIENTE(Ambiente.ambienteCorrente);
                    // Links the newly created ticket to this document through the document's
                    // processing id.
                    testataTicket.IdElaborazioneDocTemporaneo = testataOrdine.IDElaborazione;
                }
            }
            return testataTicket;
        }


        public static bool IsRichiestaInfoOErroreDataChiusuraDocumento(IAmbiente ambiente, TestataOrdine testataOrdine) {
            // The result is true whenever the info request at closing is enabled, whatever the
            // document. Otherwise it is true only when the delivery-date check is on and
            // IsDataDiConsegnaDaValorizzare returns true. The ternary skips that call entirely
            // when the check is off.
            bool isRichiestaInfo = ambiente.ParametriDAL.IsAbilitataRichiestaInfoDocInChiusuraDoc;
            bool rilevaTicketPerErroreDataConsegna = ambiente.ParametriDAL.IsAbilitatoControlloDataConsegnaDocumento ?
                IsDataDiConsegnaDaValorizzare(ambiente, testataOrdine) : false;
            return isRichiestaInfo || rilevaTicketPerErroreDataConsegna;
        }

        public static void UpdateChiusuraAndSospensioneTestata(IAmbiente ambiente, TestataOrdine testataOrdine, bool isDocumentoDefinitivo) {
            // A definitive document is marked closed and its suspension flag is cleared. A
            // provisional one is marked not closed, and its suspension flag is left as it was.
            // Both calls identify the header by IDElaborazione and ProgressivoElaborazione.
            if (isDocumentoDefinitivo) {
                ambiente.DocumentoDAL.UpdateChiusaTestata(testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, true);
                ambiente.DocumentoDAL.SetSospensioneTestata(testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, false);
            }
            else {
                ambiente.DocumentoDAL.UpdateChiusaTestata(testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, false);
            }
        }

        public static List<RigaPromozioneXVisualizzazione> GetTestatePromozioniPerMinimoOrdine(IAmbiente ambiente, TestataOrdine testataOrdine) {
            // Both promotion methods load the same candidate list through
            // Ambiente.ambienteCorrente, with false as the third argument, and keep only
            // minimum-purchase-amount promotions. This one keeps those whose code is "IMPMIN"; the
            // PortoFranco variant keeps all the others, so together they split that promotion type
            // in two. A null list becomes an empty one.
            var listaTestatePromozioneGenerica = GetListaTestatePromozionePotenzialmenteApplicabili(Ambiente.ambienteCorrente,
                testataOrdine, false);
            if (listaTestatePromozioneGenerica == null)
                return new List<RigaPromozioneXVisualizzazione>();
            return listaTestatePromozioneGenerica.Where(x => x.testata.TipoPromozione == TipoTestataPromozione.AcquistoPerImportoMinimo
            && x.testata.Codice == "IMPMIN").ToList();
        }

        public static List<RigaPromozioneXVisualizzazione> GetTestatePromozioniPerMinimoOrdine_PortoFranco(IAmbiente ambiente,
            TestataOrdine testataOrdine) {
            // This is the complement of the filter above: same promotion type, but any code other
            // than "IMPMIN".
            var listaTestatePromozioneGenerica = GetListaTestatePromozionePotenzialmenteApplicabili(Ambiente.ambienteCorrente,
                testataOrdine, false);
            if (listaTestatePromozioneGenerica == null)
                return new List<RigaPromozioneXVisualizzazione>();
            return listaTestatePromozioneGenerica.Where(x => x.testata.TipoPromozione == TipoTestataPromozione.AcquistoPerImportoMinimo
            && x.testata.Codice != "IMPMIN").ToList();
        }

        public static IsAbilitatoCopiaRigaOrdineReturnValues IsAbilitatoCopiaRigaOrdineXUltimoVenduto(IAmbiente ambiente, RigaOrdine rigaOrdine,
            RigaVendutoXStatistica rigaDaCopiare, TestataOrdine testataOrdine, out RigaOrdine newRigaOrdine) {
            // Builds a candidate row from a previously sold row and reports the outcome through
            // the enum. Articles managed by sizes or colours are refused first, then rows already
            // tied to a promotion. Every refusal sets newRigaOrdine to null; the other outcomes
            // return the candidate.
            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori) {
                newRigaOrdine = null;
                return IsAbilitatoCopiaRigaOrdineReturnValues.Gestito_Taglie_Colori;
            }
            // A row counts as free of promotions only when its code is null or blank and its
            // promotion row id is null or 0. Anything else, such as id 5 with an empty code,
            // returns Gestito_Promozioni.
            if (!(String.IsNullOrWhiteSpace(rigaOrdine.CodicePromozione) && (rigaOrdine.IdRigaPromozione == null || rigaOrdine.IdRigaPromozione == 0))) {
                newRigaOrdine = null;
                return IsAbilitatoCopiaRigaOrdineReturnValues.Gestito_Promozioni;
            }
            // The two flags are combined at the end. The first means the quantity could not be
            // spread across packages while non-multiple quantities are disabled. The second means
            // the copied price fell below the minimum, so the current price was put back.
            bool isAbilitatoCreazioneNuovaRiga = false;
            bool isSKipControlloPrezzoMinimoInFaseInserimento = false;
            //se la nuova riga presenta anche la riga presa in input:
            //se sono con articoli gestiti ad imballi, vuol dire che gli esauriti sono stati aggiornati
            //nello screen di visualizzazione articoli.
            //quindi, al posto di caricare rigaDaCopiare, carico rigaDaCopiare + valore esistente
            RigaOrdine newRigaOrdinePrec = rigaOrdine.Clone() as RigaOrdine;
            // The clone takes the sold row's quantity. rigaOrdine itself is read again later to
            // restore the current price.
            newRigaOrdinePrec.QuantitaImputata = rigaDaCopiare.Quantita;
            if (newRigaOrdinePrec.IsGestitoAdImballi) {
                List<ImballiXArticolo> listaImballiDaSpalmare = ambiente.ArticoloDAL.GetListaImballiArticoloNonPrezzati(newRigaOrdinePrec.art);

                // The flag is set only when SpalmaQtaTraImballi returns false and the parameters
                // do not allow non-multiple quantities. Rows not managed by packages never set it.
                bool spalmaFinalPrecedente = SpalmaQtaTraImballi(ambiente, rigaDaCopiare.Quantita, ref listaImballiDaSpalmare);

                if (!spalmaFinalPrecedente && !ambiente.ParametriDAL.IsAbilitataQuantitaNonMultipla)
                    isAbilitatoCreazioneNuovaRiga = true;
            }

            // Both branches first turn the sold net price into a single equivalent discount on the
            // standard price, rounded to NrDecimaliPerSconti with banker's rounding. Example: sold
            // net 8 and standard price 10 give -(100 - 800/10) = -20, stored in slot 1 after all
            // other discounts are cleared. A standard price of 0 makes the decimal division throw.
            if (ambiente.ParametriDAL.IsCopiaPrezzoLordoSuRigaOrdineDaRigaVenduto) {
                //Il vecchio sconto era calcolato rispetto al prezzo di listino "variato" (se presente lo standard)
                //E quello che dobbiamo mettere qui è la differenza sul prezzo lordo tra i 2
                Decimal newSconto1Impostato = -(100 - (rigaDaCopiare.Prezzo.PrezzoNettoXVisualizzazione * 100) / newRigaOrdinePrec.PrezzaturaStandard.PrezzoInValuta);
                newSconto1Impostato = Math.Round(newSconto1Impostato, ambiente.ParametriDAL.NrDecimaliPerSconti,
                    MidpointRounding.ToEven);
                newRigaOrdinePrec.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                newRigaOrdinePrec.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = newSconto1Impostato;
                //Ora come ora, se questo parametro è settato, non mi permette di usare provvigione calcolata in base ai range:
                //perchè implicitamente non la calcola. Controllo nel campo seguente:
                if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione) {
                    newRigaOrdinePrec.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, newRigaOrdinePrec,
                        ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                    if (newRigaOrdinePrec.Provvigione.PercentualeProvvigioneAgente == 0m) {
                        newRigaOrdine = null;
                        return IsAbilitatoCopiaRigaOrdineReturnValues.Provvigione_0;
                    }
                    //Metto il prezzo del documento precedente
                    newRigaOrdinePrec.PrezzaturaImputata.PrezzoInValuta = rigaDaCopiare.Prezzo.PrezzoInValuta;
                    newRigaOrdinePrec.PrezzaturaImputata.ScontiORicariche = new GrigliaSconti(rigaDaCopiare.Prezzo.ScontiORicariche);
                    newRigaOrdinePrec.PrezzaturaImputata.IsPrezzoNettoForzato = rigaDaCopiare.Prezzo.IsPrezzoNettoForzato;
                }
            }
            else {
                //Il vecchio sconto era calcolato rispetto al prezzo di listino "variato" (se presente lo standard)
                //E quello che dobbiamo mettere qui è la differenza sul prezzo lordo tra i 2
                Decimal newSconto1Impostato = -(100 - (rigaDaCopiare.Prezzo.PrezzoNettoXVisualizzazione * 100) / newRigaOrdinePrec.PrezzaturaStandard.PrezzoInValuta);
                newSconto1Impostato = Math.Round(newSconto1Impostato, ambiente.ParametriDAL.NrDecimaliPerSconti,
                    MidpointRounding.ToEven);
                newRigaOrdinePrec.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                newRigaOrdinePrec.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = newSconto1Impostato;
            }

            // This repeats the gross-price copy for the case where the branch above calculated no
            // commission. When it did, the same source values are simply assigned again.
            if (ambiente.ParametriDAL.IsCopiaPrezzoLordoSuRigaOrdineDaRigaVenduto) {
                newRigaOrdinePrec.PrezzaturaImputata.PrezzoInValuta = rigaDaCopiare.Prezzo.PrezzoInValuta;
            }

            // When the gross price is copied, this replaces the discount grid set above with a copy
            // of the sold row's discounts; otherwise the derived first discount is kept.
            if (ambiente.ParametriDAL.IsCopiaPrezzoLordoSuRigaOrdineDaRigaVenduto)
                newRigaOrdinePrec.PrezzaturaImputata.ScontiORicariche = new GrigliaSconti(rigaDaCopiare.Prezzo.ScontiORicariche);

            // Commission is computed on the final pricing, whichever branch ran. A zero agent
            // percentage returns Provvigione_0 with no row. The last argument tells
            // GetScaglioneProvvigioneRiga whether commission applies only when a promotion is
            // present.
            if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione) {
                newRigaOrdinePrec.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, newRigaOrdinePrec,
                    ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                if (newRigaOrdinePrec.Provvigione.PercentualeProvvigioneAgente == 0m) {
                    newRigaOrdine = null;
                    return IsAbilitatoCopiaRigaOrdineReturnValues.Provvigione_0;
                }
            }
            // The minimum-price listing is loaded for the article at the header's pricing date and
            // in the payment currency. IsPrezzoInferioreAMinimoConsentito then checks the row
            // against it.
            newRigaOrdinePrec.InfoListinoXPrezzoMinimo = GestioneListino.GetListinoXPrezzoMinimo(
               ambiente,
               newRigaOrdinePrec.art,
               testataOrdine.DataPrezzatura,
               testataOrdine.PagamentoDoc.ValutaModalitaDiPagamento);

            //Vedo se la nuova riga è al minimo:
            if (newRigaOrdinePrec.IsPrezzoInferioreAMinimoConsentito(ambiente)) {
                //Questo controllo praticamente rimette il prezzo corrente sulla riga
                //Perchè, usando il vecchio bonus, avevo anche "copiato" il prezzo di granchio
                //In quanto è convertito considerino la valuta.
                newRigaOrdinePrec.PrezzaturaImputata.PrezzoInValuta = rigaOrdine.PrezzaturaImputata.PrezzoInValuta;
                newRigaOrdinePrec.PrezzaturaImputata.ScontiORicariche = new GrigliaSconti(
                    rigaOrdine.PrezzaturaImputata.ScontiORicariche);
                // From here on, the candidate carries the current row's price and discounts, not
                // the sold ones.
                isSKipControlloPrezzoMinimoInFaseInserimento = true;                
            }
            // Outcomes: both flags give Quantita_Non_Multipla_Nuovo_Prezzo_Al_Minimo with no row.
            // The quantity flag alone gives Quantita_Non_Multipla, the minimum flag alone gives
            // Nuovo_Prezzo_Al_Minimo, and neither gives No_Error; these three return the
            // candidate.
            if (isAbilitatoCreazioneNuovaRiga && isSKipControlloPrezzoMinimoInFaseInserimento) {
                newRigaOrdine = null;
                return IsAbilitatoCopiaRigaOrdineReturnValues.Quantita_Non_Multipla_Nuovo_Prezzo_Al_Minimo;
            }
            else {
                if (isAbilitatoCreazioneNuovaRiga && !isSKipControlloPrezzoMinimoInFaseInserimento) {
                    newRigaOrdine = newRigaOrdinePrec;
                    return IsAbilitatoCopiaRigaOrdineReturnValues.Quantita_Non_Multipla;
                }
                else if (!isAbilitatoCreazioneNuovaRiga && isSKipControlloPrezzoMinimoInFaseInserimento) {
                    newRigaOrdine = newRigaOrdinePrec;
                    return IsAbilitatoCopiaRigaOrdineReturnValues.Nuovo_Prezzo_Al_Minimo;
                }
                else {
                    newRigaOrdine = newRigaOrdinePrec;
                    return IsAbilitatoCopiaRigaOrdineReturnValues.No_Error;
                }
            }
        }


        public static bool? GetApplicabilitaScontiImballi(IAmbiente ambiente, TestataOrdine testataOrdine,
            RigaOrdine rigaOrdine) {
            // Returns true on any of: net price below the base-list minimum, a loan row, a
            // promotion row whose article has no sizes or colours and is not a package-less
            // decimal article, or a standard net price while the net-price block is on. Returns
            // false for non-promotion rows whose article uses sizes or colours or is package-less
            // with decimals. Otherwise returns null; for example, a plain promotion row on a
            // size-managed article gives null.
            bool isRigaPromozione = Utility.IsCodiceValorizzato(rigaOrdine.CodicePromozione);
            bool isNuovoClienteOrArticoloSenzaImballi = IsRigaOrdineSenzaImballiConQuantitaDecimali(ambiente,
                rigaOrdine);
            if (GestioneListino.IsPrezzoNettoInferioreAlMinimoDaListinoBase(ambiente, testataOrdine, rigaOrdine) ||
                rigaOrdine.IsRigaComodato ||
                ((isRigaPromozione && !rigaOrdine.art.IsGestitoATaglie && !rigaOrdine.art.IsGestitoAColori
                && !isNuovoClienteOrArticoloSenzaImballi) ||
                (rigaOrdine.PrezzaturaStandard.IsPrezzoNetto && ambiente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine))) {
                return true;
            }
            if (!isRigaPromozione &&
                ((rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
                || isNuovoClienteOrArticoloSenzaImballi)) {
                return false;
            }
            return null;
        }

        public static List<String> GetListaRiferimentiArticoliInCarrello(IAmbiente ambiente, TestataOrdine testataOrdine) {
            return ambiente.DocumentoDAL.GetListaRiferimentiArticoliCarrello(testataOrdine.IDElaborazione,
                testataOrdine.ProgressivoElaborazione);
        }

        public static bool IsRigaOrdineSenzaImballiConQuantitaDecimali(IAmbiente ambiente, RigaOrdine rigaOrdine) {
            // True only when the article has no sellable packages and its unit of measure allows
            // decimals. A unit that is not found counts as whole numbers, giving false. Example:
            // zero packages and a unit with NrDecimali 2 give true. The unit lookup goes through
            // Ambiente.ambienteCorrente.
            int nrImballiArticolo = GestioneArticolo.GetNrImballiVendibili(ambiente, rigaOrdine.art);
            UnitaDiMisura um = Ambiente.ambienteCorrente.LogisticaDAL.GetUnitaDiMisura(rigaOrdine.art.UM).FirstOrDefault();
            bool articoloConQuantitaDecimali = (um != null && um.NrDecimali > 0) ? true : false;
            return (nrImballiArticolo == 0 && articoloConQuantitaDecimali);
        }

        public static bool IsPrezzaturaMancanteRigaOrdine(IAmbiente ambiente, RigaOrdine rigaOrdine, TestataOrdine testataOrdine) {
            // A null row counts as missing pricing. Otherwise a zero displayed net price counts as
            // missing unless the row is a gift or the article is a variant parent. When adding
            // rows with missing pricing is enabled, proposals are exempt too. That switch is read
            // from Ambiente.ambienteCorrente.
            if (rigaOrdine == null)
                return true;
            if(Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataAggiuntaRigaOrdineConPrezzaturaMancante) {
                return rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0m &&
                    !rigaOrdine.IsRigaOmaggio &&
                    testataOrdine.TipoDoc != TipoDocumento.Proposta &&
                    !rigaOrdine.art.IsArticoloPadreVarianti();
            }
            else
                return rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0m &&
                    !rigaOrdine.IsRigaOmaggio &&
                    !rigaOrdine.art.IsArticoloPadreVarianti();
        }

        /// <summary>
        /// euroAlKilo
        /// </summary>
        /// <param name="articolo"></param>
        /// <param name="prezzoLordo"></param>
        /// <returns></returns>
        public static Decimal GetEuroKilo(Articolo articolo, Decimal prezzoLordo) {
            // Divides the gross price by the net weight QtaPeso and returns 0 unless both are
            // positive, so a zero weight never reaches the division. Example: 12 / 1.5 gives 8 per
            // kilo.
            Decimal eurokilo = Decimal.Zero;
            Decimal pesoNetto = articolo.QtaPeso;
            if (prezzoLordo > Decimal.Zero && pesoNetto > Decimal.Zero) {
                eurokilo = prezzoLordo / pesoNetto;
            }
            return eurokilo;
        }

        /// <summary>
        /// euroAlKilo
        /// </summary>
        /// <param name="articolo"></param>
        /// <param name="prezzoLordoOriginale"></param>
        /// <param name="eurokilo"></param>
        /// <returns></returns>
        public static Decimal GetPrezzoDaEuroKilo(Articolo articolo, Decimal prezzoLordoOriginale, Decimal eurokilo) {
            // This is the inverse of GetEuroKilo: price per kilo times QtaPeso. If either value is
            // not positive, the original price is returned unchanged. Example: 8 * 1.5 gives 12.
            Decimal prezzoLordo = prezzoLordoOriginale;
            if (eurokilo > Decimal.Zero && articolo.QtaPeso > Decimal.Zero) {
                prezzoLordo = eurokilo * articolo.QtaPeso;
            }
            return prezzoLordo;
        }

        public static void GetTotaliPesoEVolumeOrdine(IAmbiente ambiente, TestataOrdine to, ref String UMVolume, ref Decimal Volume,
            ref decimal VolumeStimato, ref String UMPeso, ref Decimal Peso, ref Decimal PesoStimato) {
            // The DAL result replaces this array; index 0 is weight and index 1 is volume. Here
            // the estimates equal the actual values, and the unit-of-measure refs are not
            // assigned.
            decimal[] volumeEPesoOrdine = new decimal[2];
            volumeEPesoOrdine = ambiente.DocumentoDAL.GetPesoEVolumeOrdine(to.IsDefinitivoOProvvisorio,
                to.IDElaborazione, to.ProgressivoElaborazione, to.PkDocDefinitivo, null, null, null);
            Peso = volumeEPesoOrdine[0];
            Volume = volumeEPesoOrdine[1];
            PesoStimato = Peso;
            VolumeStimato = Volume;
        }


        public static void GetTotaliPesoEVolumeOrdine1(IAmbiente ambiente, TestataOrdine to,
            List<RigaOrdine> lr, ref String UMVolume, ref Decimal Volume,
            ref Decimal VolumeStimato, ref String UMPeso, ref Decimal Peso,
            ref Decimal PesoStimato) {

            decimal[] pesoEVolumeImballiEArticolo = new decimal[2];

            // Adds to the Peso and Volume already held in the caller's refs rather than resetting
            // them, so their starting values end up in the totals. The unit-of-measure refs are
            // not assigned.
            foreach (var r in lr) {
                // Article weight is quantity times unit weight; for example, 25 * 0.5 gives 12.5.
                Decimal pesoLordoArticolo = r.QuantitaImputata * r.art.QtaPeso;

                // Package weight and volume count only when the default package holds something
                // other than one unit. A missing package, or a QtaXImballo that is not positive,
                // falls back to one unit per package with zero package weight and volume.
                ImballiXArticolo imballoDiDefault = GestioneArticolo.GetImballoDiDefault(ambiente, r.art);
                Decimal qtaXImballo = Decimal.One;
                Decimal pesoXImballo = 0m;
                Decimal volumeXImballo = 0m;
                if (imballoDiDefault != null && imballoDiDefault.QtaXImballo > 0m)
                    qtaXImballo = imballoDiDefault.QtaXImballo;

                if (imballoDiDefault != null && qtaXImballo != 1) {
                    pesoXImballo = imballoDiDefault.ValorePeso;
                    volumeXImballo = imballoDiDefault.ValoreVolume;
                }

                // Casting to int truncates, so 25 units with 12 per package gives 2 packages. The
                // remainder holds the leftover units, 1 in that example; with one unit per
                // package it is always zero.
                int nrImballi = (int)(r.QuantitaImputata / qtaXImballo);
                Decimal rest = 0m;
                if (qtaXImballo != 1)
                    rest = r.QuantitaImputata - nrImballi * qtaXImballo;

                // Each full package adds its own weight on top of the article weight. Leftover
                // units add only their article weight, which pesoLordoArticolo already includes.
                // Example: 2 packages weighing 1 each plus 12.5 gives 14.5.
                Decimal pesoImballi = nrImballi * pesoXImballo + pesoLordoArticolo;

                Peso += pesoImballi;

                // For the package path, 25 units with 12 per package, a package volume of 0.3 and
                // an article volume of 0.02 give 2 * 0.3 + 1 * 0.02 = 0.62.
                Decimal volumeImballi = 0m;
                //Se non ci sono Imballi valorizzati o se l'imballo è quello di default non specificato
                //il volume dell'articolo vale come volume righe;
                if (qtaXImballo == 1 || (imballoDiDefault != null && imballoDiDefault.CodiceImballo1 == "0"))
                    volumeImballi = r.QuantitaImputata * r.art.QtaVolume;
                else
                    volumeImballi = nrImballi * volumeXImballo + rest * r.art.QtaVolume;
                Volume = Volume + volumeImballi;
            }
            PesoStimato = Peso;
            // The estimated volume scales the total by PercentualeXVolumeStimato; for example, 10
            // with 20 gives 10 * 120 / 100 = 12. The estimated weight is not scaled.
            VolumeStimato = Volume * ((new Decimal(100) + ambiente.
                ParametriDAL.PercentualeXVolumeStimato) / new Decimal(100));
        }

        public static List<RigaProvvigioneDDT> GetRigheDDTFromRigaProvvigione(IAmbiente ambiente, ChiaveDocumento pKFattura, String codiceInternoAgente) {
            // Keeps only the DDT rows of type InDocumento for the given invoice key and agent.
            return ambiente.AmministrazioneEStatisticheDAL.GetRigheDDTFromRigaProvvigione(pKFattura, codiceInternoAgente)
                .Where(x => x.TipoVisualizzazione == TipoRigaProvvigioneDDT.InDocumento).ToList();
        }


        public static List<TestataOrdine> GetRiferimentiDocumentiAperti(IAmbiente ambiente) {
            // Every open document gets its blocking anomalies set against the same minimum order
            // amount, which is read once before the loop. A null or empty list is returned as is.
            List<TestataOrdine> listaDocCliente = ambiente.DocumentoDAL.GetRiferimentiDocumentiAperti();
            if (listaDocCliente != null && listaDocCliente.Any()) {
                Decimal importoMinimoOrdine = ambiente.ParametriDAL.ImportoMinimoOrdine;
                listaDocCliente.ForEach(doc => {
                    TestataOrdine testataOrdine = doc;
                    SetAnomalieXBloccoInoltro(ambiente, ref testataOrdine, importoMinimoOrdine);
                });
            }
            return listaDocCliente;
        }

        public static bool IsArticoloOrdinatoPrecedentemente(IAmbiente Ambiente, string codiceInternoCliente, Articolo art,
            ref RigaOrdineUltimoOrdinato rouo) {
            // The parameter named Ambiente takes precedence over the static class inside this
            // method, so Ambiente.DocumentoDAL is the argument's DAL. rouo is always replaced with
            // a new instance, and then with the first statistics row if any exist. Null articles
            // and variant parents skip the query and return false.
            bool isArticoloOrdinatoPrec = false;
            rouo = new RigaOrdineUltimoOrdinato();
            List<RigaOrdineUltimoOrdinato> listaStatisticheXCodiceArticolo = new List<RigaOrdineUltimoOrdinato>();
            
            if (art != null && !art.IsArticoloPadreVarianti()) {
                listaStatisticheXCodiceArticolo = Ambiente.DocumentoDAL.GetUltimoOrdinatoClienteXArticolo(codiceInternoCliente, 
                    art.CodiceInterno);
            }
            //Dovrebbe sempre entrare qui perchè il caricamento dipende da questa condizione.
            if (listaStatisticheXCodiceArticolo != null && listaStatisticheXCodiceArticolo.Count() > 0) {
                isArticoloOrdinatoPrec = true;
                rouo = listaStatisticheXCodiceArticolo.FirstOrDefault();
            }
            return isArticoloOrdinatoPrec;
        }

        public static List<RigaOrdineUltimoOrdinato> GetListaRigheUltimoOrdinato(IAmbiente ambiente, TestataOrdine testataOrdine,
            DateTime? dataRegistrazioneIniziale, DateTime? dataRegistrazioneFinale) {
            // Customer addresses come from Ambiente.ambienteCorrente, restricted to the document's
            // agent and excluding the generic address. The rows come from the ambiente argument.
            // For each article, the row with the latest DataRegistrazione is kept; for example,
            // three rows of one article give only the most recent. Rows with equal dates keep
            // their original order, so the first one wins.
            List<RigaOrdineUltimoOrdinato> listaRigheOrig = new List<RigaOrdineUltimoOrdinato>();
            ISoggettoDAL soggettoDAL = Ambiente.ambienteCorrente.SoggettoDAL;
            String codiceCliente = testataOrdine.ClienteDoc.CodiceInterno;
            Boolean includeIndirizzoGenerico = false;
            List<Agente> listaAgente = new List<Agente> {
                testataOrdine.AgenteDoc
            };
            List<String> listaCliente = soggettoDAL.GetListaIndirizziClienteSemplice(codiceCliente, null, includeIndirizzoGenerico,
                listaAgente, null, null, null, null, null).Select(i => i.Codice).ToList();
            return ambiente.DocumentoDAL.GetListaRigheUltimoOrdinato(testataOrdine.ClienteDoc.CodiceInterno, listaCliente,
                    dataRegistrazioneIniziale, dataRegistrazioneFinale).GroupBy(i => i.art_CodiceInterno).
                    Select(i => i.OrderByDescending(y => y.DataRegistrazione)).Select(i => i.FirstOrDefault())
                    .ToList();
        }
    }
}

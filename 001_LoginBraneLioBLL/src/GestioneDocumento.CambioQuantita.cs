/*
 * Decides, for an order line being edited, whether the plus, minus, variants and size/colour
 * quantity controls are shown and enabled, which warning a quantity change raises, and whether an
 * entered price or discount is accepted. The plus and minus visibility checks run the same
 * sequence of article, free-goods, article-state and price tests, and IsAbilitatoPiu and
 * IsAbilitatoMeno start from them. ControlloQuantitaInserita checks a new quantity against VAT,
 * article state, the line's promotion, stock and incoming supplier deliveries, and returns the
 * first problem it finds. RicalcolaPrezzaturaDaRigaOrdine and ControlloValorePrezzaturaInserito
 * rewrite the line's standard and imputed pricing, then recompute the agent commission when the
 * parameters ask for it.
 */
#region MyUsing
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Collections.Generic;
using System.Linq;
using System;
#endregion


namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        /// <summary>
        /// Decides whether the size/colour quantity control is enabled, and reads no environment
        /// setting. A line for an article used to code new articles needs a reference line. A line
        /// that is not free goods needs a non-zero displayed net price. Any line that passes both
        /// tests is enabled.
        /// </summary>
        public static bool IsAbilitatoTagliaColore_CambioQuantita(RigaOrdine rigaOrdine)
        {
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli && rigaOrdine.RigaNuovoArticoloRiferimento == null)
            {
                return false;
            }

            if (!rigaOrdine.IsRigaOmaggio && rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0m)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the warning for a line being added from a search in the size/colour flow. Both
        /// cases need an unsaved line (IdRiga 0) that is already marked as inserted. The phase-out
        /// test comes first, so a phase-out article at zero quantity gets CheckIncrementaArtEsaur
        /// rather than CheckDispArt0. The phase-out switch is read from Ambiente.ambienteCorrente,
        /// not from the ambiente argument.
        /// </summary>
        public static IsAbilitatoPiuReturnValues IsErroreTagliaColore_CambioQuantitaRicerca(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            if (rigaOrdine.IdRiga == 0 && rigaOrdine.IsInserted && rigaOrdine.art.IsInEsaurimento && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloDispArtEsaurimentoScorta)
            {
                return IsAbilitatoPiuReturnValues.CheckIncrementaArtEsaur;
            }
            else if (rigaOrdine.IdRiga == 0 && rigaOrdine.IsInserted && rigaOrdine.QuantitaImputata == 0)
            {
                return IsAbilitatoPiuReturnValues.CheckDispArt0;
            }

            return IsAbilitatoPiuReturnValues.IsOk;
        }

        /// <summary>
        /// Shared gate for showing the plus control. A null line is hidden, and the first test that
        /// matches returns false. isGestioneOmaggio lets free-goods lines through both the
        /// free-goods test and the missing-price test.
        /// </summary>
        public static bool IsVisibilePiu_CambioQuantita(IAmbiente ambiente, RigaOrdine rigaOrdine, bool isGestioneOmaggio = false)
        {
            if (rigaOrdine == null)
            {
                return false;
            }

            if (rigaOrdine.art.IsEsclusoDaRicerca || rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                return false;
            }

            // Free-goods lines stay hidden unless they are loan lines or the caller is managing
            // free goods. For example, a free, non-loan line with isGestioneOmaggio false returns
            // false.
            if (rigaOrdine.IsRigaOmaggio && !rigaOrdine.IsRigaComodato && !isGestioneOmaggio)
            {
                return false;
            }

            // Articles managed by size or by colour are hidden here whatever the later tests would
            // say.
            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
            {
                return false;
            }

            // The exception state code is read again from configuration through GestioneParametri
            // on every call.
            if (rigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInStatoEccezione(ambiente))
            {
                return false;
            }

            // This is the same condition as IsVisibleVarianti_CambioQuantita, so plus is hidden
            // exactly when the variants control is shown for a variant parent.
            if (ambiente.ParametriDAL.IsAbilitataRicercaXMotoreLucene && rigaOrdine.art.IsArticoloGestitoAVarianti && rigaOrdine.art.IsArticoloPadreVarianti())
            {
                return false;
            }

            // A zero displayed net price hides plus only when all three hold: the line is not free
            // goods, adding lines with missing prices is disabled, and free goods are not being
            // managed. For example, price 0 on a normal line with the setting off hides it, and
            // turning the setting on shows it.
            if (rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0m && !rigaOrdine.IsRigaOmaggio && !ambiente.ParametriDAL.IsAbilitataAggiuntaRigaOrdineConPrezzaturaMancante && !isGestioneOmaggio)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Enabling requires visibility first, with isGestioneOmaggio fixed to false. A free,
        /// non-loan line is therefore never enabled through this method, even when the free-goods
        /// screen shows it.
        /// </summary>
        public static bool IsAbilitatoPiu_CambioQuantita(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            if (!IsVisibilePiu_CambioQuantita(ambiente, rigaOrdine, isGestioneOmaggio: false))
            {
                return false;
            }

            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli && rigaOrdine.RigaNuovoArticoloRiferimento == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Warning for the plus control on a search line. Unlike the size/colour version, it has no
        /// IdRiga condition and tests zero quantity first, so a phase-out article at zero gets
        /// CheckDispArt0. It reads the phase-out switch from the ambiente it is given.
        /// </summary>
        public static IsAbilitatoPiuReturnValues IsErrorePiu_CambioQuantitaRicerca(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            if (rigaOrdine.IsInserted && rigaOrdine.QuantitaImputata == 0)
            {
                return IsAbilitatoPiuReturnValues.CheckDispArt0;
            }
            else if (rigaOrdine.IsInserted && rigaOrdine.art.IsInEsaurimento && ambiente.ParametriDAL.IsAbilitatoControlloDispArtEsaurimentoScorta)
            {
                return IsAbilitatoPiuReturnValues.CheckIncrementaArtEsaur;
            }

            return IsAbilitatoPiuReturnValues.IsOk;
        }

        /// <summary>
        /// Shown only when Lucene search is enabled and the article is a variant parent. That is
        /// exactly the case in which the plus and minus visibility checks return false.
        /// </summary>
        public static bool IsVisibleVarianti_CambioQuantita(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            return rigaOrdine != null && ambiente.ParametriDAL.IsAbilitataRicercaXMotoreLucene && rigaOrdine.art.IsArticoloGestitoAVarianti && rigaOrdine.art.IsArticoloPadreVarianti();
        }

        /// <summary>
        /// Same gate as the plus control, with quantity rules added. isGestioneAssortimento
        /// replaces the minimum-pack limit with a plain zero limit.
        /// </summary>
        public static bool IsVisibileMeno_CambioQuantita(IAmbiente ambiente, RigaOrdine rigaOrdine, bool isGestioneOmaggio = false, bool isGestioneAssortimento = false)
        {
            if (rigaOrdine == null)
            {
                return false;
            }

            if (rigaOrdine.art.IsEsclusoDaRicerca || rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                return false;
            }

            // A new line at zero quantity has nothing to decrease.
            if (rigaOrdine.IdRiga == 0 && rigaOrdine.QuantitaImputata == 0)
            {
                return false;
            }

            // On a saved line outside assortment management, minus is hidden once the quantity is
            // at or below the minimum pack from GetImballoMinimo. For example, with a minimum of
            // 6, a quantity of 6 hides it and 12 shows it. A new line (IdRiga 0) is not held to
            // this limit.
            if (!isGestioneAssortimento && rigaOrdine.IdRiga != 0 && rigaOrdine.QuantitaImputata <= GetImballoMinimo(ambiente, rigaOrdine))
            {
                return false;
            }

            // Under assortment management the minimum pack is ignored, and a saved line loses
            // minus only at zero.
            if (isGestioneAssortimento && rigaOrdine.IdRiga != 0 && rigaOrdine.QuantitaImputata == 0)
            {
                return false;
            }

            if (rigaOrdine.IsRigaOmaggio && !rigaOrdine.IsRigaComodato && !isGestioneOmaggio)
            {
                return false;
            }

            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
            {
                return false;
            }

            if (rigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInStatoEccezione(ambiente))
            {
                return false;
            }

            if (ambiente.ParametriDAL.IsAbilitataRicercaXMotoreLucene && rigaOrdine.art.IsArticoloGestitoAVarianti && rigaOrdine.art.IsArticoloPadreVarianti())
            {
                return false;
            }

            if (rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0m && !rigaOrdine.IsRigaOmaggio && !ambiente.ParametriDAL.IsAbilitataAggiuntaRigaOrdineConPrezzaturaMancante && !isGestioneOmaggio)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calls the visibility check with its defaults (no free-goods or assortment management).
        /// The minimum-pack limit therefore applies, and free non-loan lines are disabled.
        /// </summary>
        public static bool IsAbilitatoMeno_CambioQuantita(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            if (!IsVisibileMeno_CambioQuantita(ambiente, rigaOrdine))
            {
                return false;
            }

            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli && rigaOrdine.RigaNuovoArticoloRiferimento == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tells whether the line's article can take a promotion during search. A null line, or
        /// promotions disabled, gives false. Variant parents go to ListinoDAL.IsPadrePromozionabile
        /// with only the available promotion codes. Other articles go to
        /// GestioneListino.IsPromozionabile with the header, both lists and the filter flag passed
        /// through unchanged.
        /// </summary>
        public static bool IsRigaOrdinePromozionabileRicerca(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, List<string> promozioniDisponibili, List<string> articoliInPromozioneDisponibili, bool? IsSoloArticoliTagliaEColoreOArticoliPadri)
        {
            bool result;
            if (rigaOrdine == null)
            {
                result = false;
            }
            else if (!ambiente.ParametriDAL.IsAbilitataGestionePromozioni)
            {
                result = false;
            }
            else if (rigaOrdine.art.IsArticoloPadreVarianti())
            {
                result = ambiente.ListinoDAL.IsPadrePromozionabile(promozioniDisponibili, rigaOrdine.art);
            }
            else
            {
                result = GestioneListino.IsPromozionabile(ambiente, testataOrdine, rigaOrdine.art, promozioniDisponibili, articoliInPromozioneDisponibili, IsSoloArticoliTagliaEColoreOArticoliPadri);
            }

            return result;
        }

        /// <summary>
        /// Checks a new quantity and returns the first problem it finds, in this order: VAT code,
        /// article state, line promotion, stock, then incoming deliveries. Ok means every check
        /// passed. righeCoinvolte is only passed on to the promotion quantity check.
        /// </summary>
        public static ControlloQuantitaInseritaReturnValues ControlloQuantitaInserita(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, decimal nuovaQuantita, List<RigaOrdine> righeCoinvolte = null)
        {
            IVA iva;
            // The article's VAT code must be in the VAT list from ListinoDAL. If it is missing,
            // IvaNonPresente is returned before anything else is checked.
            if (!ambiente.ListinoDAL.GetListaIVA().TryGetValue(rigaOrdine.art.CodiceIVA, out iva))
            {
                return ControlloQuantitaInseritaReturnValues.IvaNonPresente;
            }

            // ControlloQuantitàInseritaxStatoArticolo reduces the article, stock and new quantity
            // to a code. 0 lets the remaining checks run, 1 to 5 map to the article-state results
            // below, and any other code is treated as stock not available.
            switch (ControlloQuantitàInseritaxStatoArticolo(rigaOrdine.art, rigaOrdine.Disponibilita, nuovaQuantita))
            {
                case 0:
                    {
                        string codicePromozione;
                        // The promotion check runs only when promotions are enabled and the line
                        // carries a promotion code.
                        if (ambiente.ParametriDAL.IsAbilitataGestionePromozioni && !string.IsNullOrEmpty(rigaOrdine.CodicePromozione))
                        {
                            int? idRigaPromozione = rigaOrdine.IdRigaPromozione;
                            // The line's promotion row id must be present, and the next test also
                            // requires it to be non-zero. A null or 0 id skips the promotion check
                            // entirely.
                            if ((idRigaPromozione.HasValue ? new int?(idRigaPromozione.GetValueOrDefault()) : null) != null)
                            {
                                codicePromozione = rigaOrdine.CodicePromozione;
                                idRigaPromozione = rigaOrdine.IdRigaPromozione;
                                int idRigaNulla = 0;
                                if (!((idRigaPromozione.GetValueOrDefault() == idRigaNulla) & idRigaPromozione.HasValue))
                                {
                                    // Rows of this promotion for the article. A null list skips
                                    // the check, and processing continues with the stock test.
                                    List<RigaPromozioneXVisualizzazione> listaRighePromozione = GestioneListino.GetListaRighePromozione(ambiente, testataOrdine, rigaOrdine.art, codicePromozione, false);
                                    if (listaRighePromozione != null)
                                    {
                                        // A row matches on the promotion code. For an MPGPromotion
                                        // header any row with that code is enough; otherwise its
                                        // IdRiga must equal the line's IdRigaPromozione.
                                        RigaPromozioneXVisualizzazione rigaPromozioneXVisualizzazione = listaRighePromozione.FirstOrDefault((RigaPromozioneXVisualizzazione x) => (x.riga.Codice == rigaOrdine.CodicePromozione) ? (x.testata.TipoPromozione == TipoTestataPromozione.MPGPromotion || x.riga.IdRiga == rigaOrdine.IdRigaPromozione.GetValueOrDefault()) : false);
                                        if (rigaPromozioneXVisualizzazione == null)
                                        {
                                            return ControlloQuantitaInseritaReturnValues.PromozioneNonPresente;
                                        }

                                        // The promotion row decides whether the new quantity meets
                                        // its minimum. A false result is reported as a quantity
                                        // below the promotion minimum.
                                        if (!ControllaQuantitàConRigaPromozione(Ambiente.ambienteCorrente, testataOrdine, rigaPromozioneXVisualizzazione, rigaOrdine, nuovaQuantita, righeCoinvolte))
                                        {
                                            return ControlloQuantitaInseritaReturnValues.QuantitaInferioreAlMinimoDellaPromozione;
                                        }
                                    }
                                }
                            }
                        }

                        // Stock check, used only when it is enabled and the new quantity exceeds
                        // availability. In blocking mode the change is rejected. Otherwise it
                        // warns only when the current quantity still fits, so crossing the limit
                        // warns once. For example, with availability 5, current 4 and new 6 it
                        // returns controlloQuantita; with current 6 and new 7 it returns Ok.
                        if (ambiente.ParametriDAL.IsAbilitatoControlloQtaDisponibileConQtaImputata && nuovaQuantita > rigaOrdine.Disponibilita)
                        {
                            if (ambiente.ParametriDAL.IsBloccoQtaImputataMaggioreQtaDisponibile)
                            {
                                return ControlloQuantitaInseritaReturnValues.giacenzaNonDisponibile;
                            }

                            if (rigaOrdine.QuantitaImputata <= rigaOrdine.Disponibilita)
                            {
                                return ControlloQuantitaInseritaReturnValues.controlloQuantita;
                            }

                            return ControlloQuantitaInseritaReturnValues.Ok;
                        }

                        // The incoming-goods checks are reached only when the stock check did not
                        // return, that is when it is disabled or the new quantity fits. Both
                        // switches come from Ambiente.ambienteCorrente.
                        if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloDataArrivoMerceXInserimentoInCarrello && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoArrivoMerce)
                        {
                            // With no stock, an article that is not in reservation state is judged
                            // by its earliest supplier order row, sorted by delivery date.
                            if (rigaOrdine.Disponibilita <= 0m && rigaOrdine.art.CodiceStatoArticolo != GestioneParametri.CodiceArticoloInPrenotazione(Ambiente.ambienteCorrente))
                            {
                                RigaOrdineFornitoreXarticolo rigaOrdineFornitoreXarticolo = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheOrdiniFornitoreXArticolo(rigaOrdine.art.CodiceInterno, null, null).OrderBy((RigaOrdineFornitoreXarticolo x) => x.DataConsegna).FirstOrDefault();
                                int numeroGiorniPerInserireArticoliConArrivoMerceNelCarrello = Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniPerInserireArticoliConArrivoMerceNelCarrello;
                                // The window ends N days after today. No supplier row, or a first
                                // delivery after the window, makes the line a preorder. For
                                // example, with N = 10 and delivery on today+15, it returns
                                // GestioneArticoloInPreordine.
                                if (rigaOrdineFornitoreXarticolo == null || rigaOrdineFornitoreXarticolo?.DataConsegna > DateTime.Now.Date.AddDays(numeroGiorniPerInserireArticoliConArrivoMerceNelCarrello))
                                {
                                    return ControlloQuantitaInseritaReturnValues.GestioneArticoloInPreordine;
                                }

                                DateTime? dataConsegna;
                                // A delivery before the window end and not before today gives
                                // GestioneArticoloInArrivo, but only if the line's current
                                // quantity is zero (for example, delivery today+3 and quantity 0).
                                // A past delivery, a delivery exactly on the window end, or a line
                                // that already holds a quantity falls through to Ok.
                                if ((dataConsegna = rigaOrdineFornitoreXarticolo?.DataConsegna) != null && dataConsegna < DateTime.Now.Date.AddDays(numeroGiorniPerInserireArticoliConArrivoMerceNelCarrello))
                                {
                                    dataConsegna = rigaOrdineFornitoreXarticolo?.DataConsegna;
                                    DateTime? dateTime = dataConsegna;
                                    DateTime now = DateTime.Now;
                                    if ((dateTime.HasValue ? (dateTime.GetValueOrDefault() >= now.Date ? new bool?(true) : new bool?(false)) : null) == true && rigaOrdine.QuantitaImputata == 0m)
                                    {
                                        return ControlloQuantitaInseritaReturnValues.GestioneArticoloInArrivo;
                                    }
                                }
                            }
                            else if (rigaOrdine.Disponibilita > 0m && nuovaQuantita > rigaOrdine.Disponibilita && rigaOrdine.art.CodiceStatoArticolo != GestioneParametri.CodiceArticoloInPrenotazione(Ambiente.ambienteCorrente))
                            {
                                // With some stock but not enough for the new quantity, the same
                                // earliest delivery decides. No supplier row, or a delivery beyond
                                // the window, gives giacenzaNonDisponibile.
                                RigaOrdineFornitoreXarticolo rigaOrdineFornitoreXarticolo = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheOrdiniFornitoreXArticolo(rigaOrdine.art.CodiceInterno, null, null).OrderBy((RigaOrdineFornitoreXarticolo x) => x.DataConsegna).FirstOrDefault();
                                int numeroGiorniPerInserireArticoliConArrivoMerceNelCarrello = Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniPerInserireArticoliConArrivoMerceNelCarrello;
                                if (rigaOrdineFornitoreXarticolo == null || rigaOrdineFornitoreXarticolo?.DataConsegna > DateTime.Now.Date.AddDays(numeroGiorniPerInserireArticoliConArrivoMerceNelCarrello))
                                {
                                    return ControlloQuantitaInseritaReturnValues.giacenzaNonDisponibile;
                                }

                                DateTime? dataConsegna;
                                // A delivery from today up to before the window end gives
                                // GestioneArticoloInArrivo whatever the line's current quantity. A
                                // past delivery, or one exactly on the window end, falls through
                                // to Ok.
                                if ((dataConsegna = rigaOrdineFornitoreXarticolo?.DataConsegna) != null && dataConsegna < DateTime.Now.Date.AddDays(numeroGiorniPerInserireArticoliConArrivoMerceNelCarrello))
                                {
                                    dataConsegna = rigaOrdineFornitoreXarticolo?.DataConsegna;
                                    DateTime? dateTime = dataConsegna;
                                    DateTime now = DateTime.Now;
                                    if ((dateTime.HasValue ? (dateTime.GetValueOrDefault() >= now.Date ? new bool?(true) : new bool?(false)) : null) == true)
                                    {
                                        return ControlloQuantitaInseritaReturnValues.GestioneArticoloInArrivo;
                                    }
                                }
                            }
                        }

                        return ControlloQuantitaInseritaReturnValues.Ok;
                    }
                // Codes 1 to 5 return their article-state result without running the promotion,
                // stock or delivery checks.
                case 1:
                    return ControlloQuantitaInseritaReturnValues.ArticoloNonPresente;
                case 2:
                    return ControlloQuantitaInseritaReturnValues.ArticoloSospeso;
                case 3:
                    return ControlloQuantitaInseritaReturnValues.ArticoloCessatoORegalo;
                case 4:
                    return ControlloQuantitaInseritaReturnValues.ArticoloInEsaurimento;
                case 5:
                    return ControlloQuantitaInseritaReturnValues.ArticoloInEccezione;
                default:
                    return ControlloQuantitaInseritaReturnValues.giacenzaNonDisponibile;
            }
        }

        /// <summary>
        /// Recomputes the line's pricing. When the line matches a promotion row,
        /// GetPrezzaturaRigaOrdineConPromozioneApplicata produces the result and the commission is
        /// not recalculated here, so callers should use the returned line. Otherwise the price
        /// comes from the price list and is written onto the line.
        /// </summary>
        public static RigaOrdine RicalcolaPrezzaturaDaRigaOrdine(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine)
        {
            RigaPromozioneXVisualizzazione rigaPromozioneDaRigaOrdine = GetRigaPromozioneDaRigaOrdine(ambiente, testataOrdine, rigaOrdine);
            Prezzatura prezzatura = null;
            if (rigaPromozioneDaRigaOrdine != null)
            {
                rigaOrdine = GetPrezzaturaRigaOrdineConPromozioneApplicata(ambiente, testataOrdine, rigaOrdine, rigaPromozioneDaRigaOrdine);
            }
            else
            {
                // Priced at the current imputed quantity and the current time, using the header's
                // customer, address, payment, VAT, contract and discount grid. The promotion
                // argument is null in this branch.
                prezzatura = GestioneListino.GetPrezzatura(ambiente, rigaOrdine.art, testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, testataOrdine.PagamentoDoc, DateTime.Now, rigaOrdine.QuantitaImputata, true, testataOrdine.IVATestata, testataOrdine.ContrattoApplicato, rigaPromozioneDaRigaOrdine, testataOrdine.GrigliaScontiTestata);
                // If the new price equals the stored standard, only the standard is replaced, so
                // manual edits to the imputed pricing survive. If it differs, the imputed pricing
                // is reset to a clone of the new standard and those edits are discarded.
                if (prezzatura.Equals(rigaOrdine.PrezzaturaStandard))
                {
                    rigaOrdine.PrezzaturaStandard = prezzatura;
                }
                else
                {
                    rigaOrdine.PrezzaturaStandard = prezzatura;
                    rigaOrdine.PrezzaturaImputata = prezzatura.Clone() as Prezzatura;
                }

                // The commission is recalculated when either per-line commission or promotion-only
                // commission is enabled. The promotion-only flag is also passed on to
                // GetScaglioneProvvigioneRiga.
                if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione)
                {
                    rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                }
            }

            return rigaOrdine;
        }

        /// <summary>
        /// Discount and pack editing is enabled for a non-null line that is free goods, has a
        /// non-zero displayed net price, or when lines with missing prices may be added.
        /// </summary>
        public static bool IsAbilitatoScontiAndImballi(IAmbiente ambiente, RigaOrdine rigaOrdine)
        {
            return rigaOrdine != null && (rigaOrdine.IsRigaOmaggio || !(rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0m) || ambiente.ParametriDAL.IsAbilitataAggiuntaRigaOrdineConPrezzaturaMancante);
        }

        /// <summary>
        /// Rejects a discount value below -99.999 or one with more than three decimal places.
        /// </summary>
        public static bool IsValoreScontoInseritoNonValido(decimal nuovoValore)
        {
            // The arguments are the low, middle and high 32-bit parts, the sign and the scale,
            // which gives -99999 × 10^-3 = -99.999.
            decimal valoreMinimo = new decimal(99999, 0, 0, isNegative: true, 3);
            // Bits 16 to 23 of the flags word from decimal.GetBits hold the scale, read here as
            // its third byte. The scale counts trailing zeros, so 1.500m (scale 3) passes and
            // 1.5000m (scale 4) fails, although the two values are equal.
            int numeroDecimali = BitConverter.GetBytes(decimal.GetBits(nuovoValore)[3])[2];
            return nuovoValore < valoreMinimo || numeroDecimali > 3;
        }

        /// <summary>
        /// Applies an entered price or discount to the imputed pricing, then checks it. The line is
        /// changed before the checks, so after a failure result it still holds the rejected value,
        /// and nothing here restores it. When commission calculation is on, an accepted value
        /// returns ProvvigioneCalcolata or ProvvigioneNonTrovata instead of Ok.
        /// </summary>
        public static ControlloValorePrezzaturaInseritoReturnValues ControlloValorePrezzaturaInserito(IAmbiente ambiente, TestataOrdine testataOrdine, RigaOrdine rigaOrdine, TipoModificaScontoEImballo tipoModificaSconto, decimal nuovoValore)
        {
            switch (tipoModificaSconto)
            {
                // A net price entry starts again from a clone of the standard pricing, sets the
                // entered value as a forced net price and clears every imputed discount.
                case TipoModificaScontoEImballo.ModificaPrezzoNettoEuro:
                    {
                        rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                        rigaOrdine.PrezzaturaImputata.PrezzoInValuta = nuovoValore;
                        rigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato = true;
                        rigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                        // The equivalent discount strips the standard line's stacked discounts off
                        // the standard price and compares it with the entered net price. Discounts
                        // are stored as negative percentages, so 100/(100+d) undoes each one. For
                        // example, with a standard price of 100, discount 1 at -10 and the others
                        // at 0, entering 81 gives 81/100 × 100/90 × 100 = 90, so the equivalent
                        // discount is 10.
                        // A zero standard price or a full standard discount leaves no base to
                        // compare with, so the equivalent discount is taken as 0 in that case.
                        bool isBaseNulla = rigaOrdine.PrezzaturaStandard.PrezzoInValuta == 0m || new[] { rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1, rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2, rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3, rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4, rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5, rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 }.Contains(-100m);
                        decimal scontoEquivalente = isBaseNulla ? 0m : 100m - rigaOrdine.PrezzaturaImputata.PrezzoInValuta / rigaOrdine.PrezzaturaStandard.PrezzoInValuta * (100m / (100m + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1)) * (100m / (100m + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2)) * (100m / (100m + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3)) * (100m / (100m + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4)) * (100m / (100m + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5)) * (100m / (100m + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6)) * 100m;
                        // The equivalent discount is compared with the maximum of each modifiable
                        // slot, and exceeding any one of them rejects the entry. For example, an
                        // equivalent of 10 with slot 1 modifiable at a maximum of 8 is rejected
                        // even if slot 2 allows 20.
                        if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto1Modificabile && scontoEquivalente > GestioneParametri.ScontoMassimoPossibilePrimoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }

                        if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto2Modificabile && scontoEquivalente > GestioneParametri.ScontoMassimoPossibileSecondoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }

                        if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto3Modificabile && scontoEquivalente > GestioneParametri.ScontoMassimoPossibileTerzoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }

                        if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto4Modificabile && scontoEquivalente > GestioneParametri.ScontoMassimoPossibileQuartoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }

                        if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto5Modificabile && scontoEquivalente > GestioneParametri.ScontoMassimoPossibileQuintoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }

                        if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto6Modificabile && scontoEquivalente > GestioneParametri.ScontoMassimoPossibileSestoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }

                        // When no slot is modifiable, a forced net price is rejected whatever
                        // value is entered.
                        if (!Ambiente.ambienteCorrente.ParametriDAL.IsSconto1Modificabile && !Ambiente.ambienteCorrente.ParametriDAL.IsSconto2Modificabile && !Ambiente.ambienteCorrente.ParametriDAL.IsSconto3Modificabile && !Ambiente.ambienteCorrente.ParametriDAL.IsSconto4Modificabile && !Ambiente.ambienteCorrente.ParametriDAL.IsSconto5Modificabile && !Ambiente.ambienteCorrente.ParametriDAL.IsSconto6Modificabile)
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }

                        break;
                    }
                // A gross price entry overwrites the imputed price and keeps the other imputed
                // fields. Discounts are cleared only under IsAzzeraScontiConModificaPrezzoLordo,
                // and the common checks below still run.
                case TipoModificaScontoEImballo.ModificaPrezzoLordoEuro:
                    rigaOrdine.PrezzaturaImputata.PrezzoInValuta = nuovoValore;
                    if (ambiente.ParametriDAL.IsAzzeraScontiConModificaPrezzoLordo)
                    {
                        rigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                    }

                    break;
                // Discounts are entered as positive percentages and stored as negative ones, so 15
                // is stored as -15. The maximum is checked after storing. When the slot is not
                // modifiable, the entry is ignored and only the common checks run on unchanged
                // pricing. Slots 2 to 6 follow the same pattern.
                case TipoModificaScontoEImballo.ModificaScontoPercentuale1:
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto1Modificabile)
                    {
                        rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = nuovoValore * -1m;
                        if (nuovoValore > GestioneParametri.ScontoMassimoPossibilePrimoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }
                    }

                    break;
                case TipoModificaScontoEImballo.ModificaScontoPercentuale2:
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto2Modificabile)
                    {
                        rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = nuovoValore * -1m;
                        if (nuovoValore > GestioneParametri.ScontoMassimoPossibileSecondoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }
                    }

                    break;
                case TipoModificaScontoEImballo.ModificaScontoPercentuale3:
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto3Modificabile)
                    {
                        rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = nuovoValore * -1m;
                        if (nuovoValore > GestioneParametri.ScontoMassimoPossibileTerzoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }
                    }

                    break;
                case TipoModificaScontoEImballo.ModificaScontoPercentuale4:
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto4Modificabile)
                    {
                        rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = nuovoValore * -1m;
                        if (nuovoValore > GestioneParametri.ScontoMassimoPossibileQuartoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }
                    }

                    break;
                case TipoModificaScontoEImballo.ModificaScontoPercentuale5:
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto5Modificabile)
                    {
                        rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = nuovoValore * -1m;
                        if (nuovoValore > GestioneParametri.ScontoMassimoPossibileQuintoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }
                    }

                    break;
                case TipoModificaScontoEImballo.ModificaScontoPercentuale6:
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsSconto6Modificabile)
                    {
                        rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = nuovoValore * -1m;
                        if (nuovoValore > GestioneParametri.ScontoMassimoPossibileSestoSconto(Ambiente.ambienteCorrente))
                        {
                            return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
                        }
                    }

                    break;
                case TipoModificaScontoEImballo.ModificaListinoPersonalizzato:
                    {
                        // The converted price uses the imputed price as it was before this edit,
                        // because it is computed before the imputed pricing is rebuilt. After the
                        // reset, the standard's other discount slots stay as they were cloned and
                        // only slot 1 is overwritten.
                        decimal prezzoDaEuroKilo = GetPrezzoDaEuroKilo(rigaOrdine.art, rigaOrdine.PrezzaturaImputata.PrezzoInValuta, nuovoValore);
                        // The personalised price becomes a single discount on slot 1, relative to
                        // the standard price. For example, a standard price of 10 and a converted
                        // price of 9 give -(100 - 90) = -10. It is rounded with banker's rounding
                        // to the configured number of decimals.
                        // A zero standard price gives no base for the discount, which is then 0.
                        decimal sconto = rigaOrdine.PrezzaturaStandard.PrezzoInValuta == 0m ? 0m : Math.Round(-(100m - prezzoDaEuroKilo * 100m / rigaOrdine.PrezzaturaStandard.PrezzoInValuta), Ambiente.ambienteCorrente.ParametriDAL.NrDecimaliPerSconti, MidpointRounding.ToEven);
                        rigaOrdine.PrezzaturaImputata = rigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                        rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = sconto;
                        break;
                    }
            }

            // Common checks, where the first failure wins: a net price below the line minimum
            // gives PrezzoNettoInferiore. A discount above the allowed maximum, or a net price
            // below the base price-list minimum, gives MinimoScontoSuperato.
            if (rigaOrdine.IsPrezzoNettoInferioreAlMinimoConsentito())
            {
                return ControlloValorePrezzaturaInseritoReturnValues.PrezzoNettoInferiore;
            }

            if (GestioneListino.IsScontoSuperioreAlMassimoConsentito(ambiente, rigaOrdine))
            {
                return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
            }

            if (GestioneListino.IsPrezzoNettoInferioreAlMinimoDaListinoBase(ambiente, testataOrdine, rigaOrdine))
            {
                return ControlloValorePrezzaturaInseritoReturnValues.MinimoScontoSuperato;
            }

            // With either commission setting on, the commission is recalculated, and an accepted
            // value never returns Ok.
            if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga || ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione)
            {
                rigaOrdine.Provvigione = GetScaglioneProvvigioneRiga(ambiente, testataOrdine, rigaOrdine, ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                // A discount counts as applied when the net price is forced or when IsScontiValidi
                // accepts the imputed discounts.
                bool isScontoApplicato = rigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato || rigaOrdine.PrezzaturaImputata.ScontiORicariche.IsScontiValidi();
                // For one specific company code with per-line commission, an applied discount
                // whose bracket gives an agent percentage of 0 returns ProvvigioneNonTrovata.
                // Every other case here returns ProvvigioneCalcolata.
                if (ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga && ambiente.CodiceSocietario == "Solvedor" && isScontoApplicato && rigaOrdine.Provvigione.PercentualeProvvigioneAgente == 0m)
                {
                    return ControlloValorePrezzaturaInseritoReturnValues.ProvvigioneNonTrovata;
                }

                return ControlloValorePrezzaturaInseritoReturnValues.ProvvigioneCalcolata;
            }

            // Reached only when neither commission setting is enabled and all the common checks
            // passed.
            return ControlloValorePrezzaturaInseritoReturnValues.Ok;
        }
    }
}

/*
 * Handles the buttons on each row of the article search list: plus, minus, discounts/packaging,
 * size/colour, variants, promotions, last ordered and goods arrival. Each handler first stores the
 * pressing row in SelectedItem, and every later check, popup and deferred command reads the row
 * from there. Quantity changes go through ModificaQuantita, while moving to other panels or to the
 * cart is done by MessagingCenter messages whose names end with ConversationId, so only the
 * matching conversation reacts. When a row may already be in the cart, the handler subscribes once
 * to the ResultGetListaRigheCarrelloByCodice reply before sending GetListaRigheCarrelloByCodice.
 * That reply opens a popup listing the existing cart rows, and the user's choice there decides
 * whether to edit a cart row or go on with the original action.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.ScontiAndImballi;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.RigaOrdineGiaInserita;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : ViewModelBase, IDisposable
    {
        #region Event Action

        /// <summary>
        /// Raises the row quantity by one minimum packaging step, e.g. quantity 0 with
        /// GetImballoMinimo 6 gives 6, then 12 on the next press. The two limit checks apply only
        /// when QuantitaImputata is 0, because only then does the press add a new row to the count.
        /// </summary>
        private void RigaOrdine_PiuPressed(RigaOrdineRicercaViewModel sender)
        {
            // Must be set first: the checks below and the popup commands built later all read
            // SelectedItem. The commands read it when they run, not the value it holds now.
            SelectedItem = sender;

            //Check se il cambio quantità è abilitato
            if (Login.BraneLio.BLL.GestioneDocumento.IsAbilitatoPiu_CambioQuantita(Login.BraneLio.Ambiente.ambienteCorrente, SelectedItem.RigaOrdine))
            {
                //Check limite max numero di item da inserire contemporaneamente in carrello 
                if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && NumeroItemDaInserireCarrello >= _numeroRigheMassimoXInserimentoContemporaneo)
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.LimiteRigheOrdineContempraneo"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                    return;
                }

                //Check limite max numero di righe in carrello
                if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && (NumeroRigheCarrello + NumeroItemDaInserireCarrello) >= _numeroRigheMassimeInCarrello)
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.LimiteRigheOrdineCarrello"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                    return;
                }

                //Check se il cambio quantità in ricerca = IsErrore
                Login.BraneLio.Entity.IsAbilitatoPiuReturnValues check = GestioneDocumento.IsErrorePiu_CambioQuantitaRicerca(Login.BraneLio.Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);

                // Only three outcomes are handled. Any other value of IsAbilitatoPiuReturnValues
                // leaves the quantity unchanged and shows nothing.
                switch (check)
                {
                    //Nessuna problematica
                    case Login.BraneLio.Entity.IsAbilitatoPiuReturnValues.Ok:

                        //Aperture promo diretta
                        if (_isAperturaPromoDiretta && SelectedItem.IsRigaPromozionabile)
                        {
                            MessagingCenter.Send<RigaOrdine>(SelectedItem.RigaOrdine, string.Format("OpenRicercaPromozioni_{0}", ConversationId));
                            return;
                        }

                        //Incremento contenuto
                        decimal quantita = SelectedItem.RigaOrdine.QuantitaImputata + Login.BraneLio.BLL.GestioneDocumento.GetImballoMinimo(Login.BraneLio.Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                        // ModificaQuantita applies the new total. The increment is computed from
                        // the current QuantitaImputata, not from a stored counter.
                        ModificaQuantita(SelectedItem.RigaOrdine, quantita);
                        RaisePropertyChanged(nameof(RigaOrdineRicercaViewModel.IsMenoVisible));
                        break;

                    //Check se la riga è già inserita nel carrello
                    case Login.BraneLio.Entity.IsAbilitatoPiuReturnValues.CheckRigaEsistenteCarrello:

                        // The handler is registered before the request is sent at the end of this
                        // case, so a reply delivered during that Send is not missed. The null
                        // source accepts the reply from any sender.
                        MessagingCenter.Subscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", ConversationId), (righe) =>
                        {
                            // Unsubscribing inside the handler makes it run once, so repeated
                            // presses do not pile up handlers that would each open a popup.
                            MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", ConversationId));

                            // The popup gets the cart rows that share this article's
                            // CodiceInterno.
                            RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);

                            PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                            rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());

                            // If the user picks an existing cart row to edit, its IdRiga is sent
                            // to the cart. Otherwise the press goes on exactly as in the Ok case:
                            // promo opening or one packaging step up.
                            rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();

                                if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
                                {
                                    MessagingCenter.Send<string>(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), string.Format("RicercaToCarrello_{0}", ConversationId));
                                }
                                else
                                {
                                    //Aperture promo diretta
                                    if (_isAperturaPromoDiretta && SelectedItem.IsRigaPromozionabile)
                                    {
                                        MessagingCenter.Send<RigaOrdine>(SelectedItem.RigaOrdine, string.Format("OpenRicercaPromozioni_{0}", ConversationId));
                                        // This return only ends the confirm command, not the outer
                                        // handler, which has already finished.
                                        return;
                                    }

                                    //Incremento contenuto
                                    decimal nuovaQuantita = SelectedItem.RigaOrdine.QuantitaImputata + Login.BraneLio.BLL.GestioneDocumento.GetImballoMinimo(Login.BraneLio.Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                                    ModificaQuantita(SelectedItem.RigaOrdine, nuovaQuantita);
                                    RaisePropertyChanged(nameof(RigaOrdineRicercaViewModel.IsMenoVisible));
                                }
                            });

                        }, null);

                        // This is the request that the subscription above waits for. The cart side
                        // is keyed by the article's internal code.
                        MessagingCenter.Send<string>(SelectedItem.RigaOrdine.art.CodiceInterno, string.Format("GetListaRigheCarrelloByCodice_{0}", ConversationId));
                        break;

                    //ERRORE
                    case Login.BraneLio.Entity.IsAbilitatoPiuReturnValues.CheckArticoloInEsaurimento:

                        // The article is running out and is already in the cart, so the quantity
                        // is left unchanged and only an alert is shown.
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.AttenzioneImpossibileInserireNelCarrello"), TranslateHelper.GetLabel("PopUpAlert.ArticoloInEsaurimentoGiaInseritoNelCarrello"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                        break;
                }
            }
        }

        /// <summary>
        /// Lowers the quantity by one minimum packaging step and never goes below zero, e.g. 4
        /// minus a step of 6 gives -2, which is clamped to 0. No cart limits are checked because
        /// lowering cannot add rows.
        /// </summary>
        private void RigaOrdine_MenoPressed(RigaOrdineRicercaViewModel sender)
        {
            SelectedItem = sender;

            //Check se il cambio quantità è abilitato
            if (Login.BraneLio.BLL.GestioneDocumento.IsAbilitatoMeno_CambioQuantita(Login.BraneLio.Ambiente.ambienteCorrente, SelectedItem.RigaOrdine))
            {
                //Decremento contenuto
                decimal quantita = SelectedItem.RigaOrdine.QuantitaImputata - Login.BraneLio.BLL.GestioneDocumento.GetImballoMinimo(Login.BraneLio.Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);

                if (quantita < 0)
                {
                    quantita = 0;
                }

                ModificaQuantita(SelectedItem.RigaOrdine, quantita);
                RaisePropertyChanged(nameof(RigaOrdineRicercaViewModel.IsMenoVisible));
            }
        }

        /// <summary>
        /// The flag chooses which tab the popup opens on: packaging when true, discounts when
        /// false. The guards run in order, then the cart limits, then the check for a row already
        /// in the cart. Only then is OpenPopUpScontiImballi called.
        /// </summary>
        private void RigaOrdine_ScontiImballiPressed(RigaOrdineRicercaViewModel sender, bool isApertoTabImballi)
        {
            SelectedItem = sender;

            #region Condizioni per non aprire pop up

            //Condizioni per non aprire pop up
            if (SelectedItem.RigaOrdine.art.CodiceStatoArticolo == Login.BraneLio.BLL.GestioneParametri.CodiceArticoloInStatoEccezione(Login.BraneLio.Ambiente.ambienteCorrente))
            {
                return;
            }

            //Condizioni per non aprire pop up (per i gestiti a taglia\colore scheda imballo è vuota) non mostro avvisi
            if (isApertoTabImballi)
            {
                // For colour- or size-managed articles, and for articles used to code new
                // articles, the packaging tab would be empty, so nothing opens.
                if (SelectedItem.RigaOrdine.art.IsGestitoAColori || SelectedItem.RigaOrdine.art.IsGestitoATaglie || SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
                {
                    return;
                }
            }

            //Condizioni per non aprire pop up
            if (!isApertoTabImballi)
            {
                // The discounts tab stays closed when the row has a net price and the parameters
                // block discounts on net-priced rows, or when the article is used to code new
                // articles.
                if ((SelectedItem.RigaOrdine.PrezzaturaImputata.IsPrezzoNetto && Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine)
                    ||
                    SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
                {
                    return;
                }
            }

            // A row that already carries a promotion code cannot have discounts changed, so the
            // user gets an alert instead. The packaging tab is still allowed.
            if (!isApertoTabImballi && Utility.IsCodiceValorizzato(SelectedItem.RigaOrdine.CodicePromozione))
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.MessaggioScontiBloccatiPerPromoInserita"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                return;
            }

            #endregion

            //Check limite max numero di item da inserire contemporaneamente in carrello 
            if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && NumeroItemDaInserireCarrello >= _numeroRigheMassimoXInserimentoContemporaneo)
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.LimiteRigheOrdineContempraneo"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                return;
            }

            //Check limite max numero di righe in carrello
            if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && (NumeroRigheCarrello + NumeroItemDaInserireCarrello) >= _numeroRigheMassimeInCarrello)
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.LimiteRigheOrdineCarrello"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                return;
            }

            //Controllo se l'item è già presente nel carrello
            //Check se la riga è già inserita nel carrello
            if (SelectedItem.RigaOrdine.IsInserted && SelectedItem.RigaOrdine.QuantitaImputata == 0)
            {

                // The subscribe-once and request pattern is the same as in RigaOrdine_PiuPressed,
                // but declining to edit a cart row opens the discounts/packaging popup.
                MessagingCenter.Subscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", ConversationId), (righe) =>
                {
                    MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", ConversationId));

                    RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);

                    PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                    rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());

                    rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
                        {
                            MessagingCenter.Send<string>(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), string.Format("RicercaToCarrello_{0}", ConversationId));
                        }
                        else
                        {
                            OpenPopUpScontiImballi(isApertoTabImballi);
                        }
                    });

                }, null);

                MessagingCenter.Send<string>(SelectedItem.RigaOrdine.art.CodiceInterno, string.Format("GetListaRigheCarrelloByCodice_{0}", ConversationId));
            }
            else
            {
                OpenPopUpScontiImballi(isApertoTabImballi);
            }
        }

        /// <summary>
        /// Picks one of three popups for SelectedItem: a plain numeric keypad for rows without
        /// packaging and with decimal quantities, a packaging keypad, or the full
        /// discounts/packaging popup. Each confirm writes its result back to the row.
        /// </summary>
        private void OpenPopUpScontiImballi(bool isApertoTabImballi)
        {
            //Articoli senza imballi con solo un contenuto possibile ecc... 1|""|false|48|0||IL|1|
            //Check se la riga è senza imballi ed è gestita con quantità decimali
            if (GestioneDocumento.IsRigaOrdineSenzaImballiConQuantitaDecimali(Login.BraneLio.Ambiente.ambienteCorrente, SelectedItem.RigaOrdine) & isApertoTabImballi)
            {
                //Se la riga è omaggiabile il dispositivo è un tablet e l'azienda permette di modificare l'omaggio (omaggio libero)
                //allora il pop up si apre cmq
                if (!SelectedItem.RigaOrdine.IsRigaOmaggio || (SelectedItem.RigaOrdine.IsRigaOmaggio && Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsOmaggioLibero))
                {
                    // The keypad starts from the current imputed quantity.
                    TastierinoPopUpViewModel tastierinoPopUp = new TastierinoPopUpViewModel(SelectedItem.RigaOrdine.QuantitaImputata, true, 400, 400);

                    PopUpManager.OpenPopUp(tastierinoPopUp);

                    tastierinoPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());

                    tastierinoPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        //Modifico la quantità
                        decimal quantita = tastierinoPopUp.NumberResult;

                        // The typed value replaces the quantity outright. The promotion message is
                        // sent only after the quantity is set, unlike the plus path, where promo
                        // opening replaces the increment.
                        ModificaQuantita(SelectedItem.RigaOrdine, quantita);

                        //Aperture promo diretta
                        if (_isAperturaPromoDiretta && SelectedItem.IsRigaPromozionabile)
                        {
                            MessagingCenter.Send<RigaOrdine>(SelectedItem.RigaOrdine, string.Format("OpenRicercaPromozioni_{0}", ConversationId));
                        }

                        RaisePropertyChanged(nameof(RigaOrdineRicercaViewModel.IsMenoVisible));
                    });

                    // Prevents the packaging keypad or full popup from opening on top of the
                    // numeric keypad.
                    return;
                }
            }

            // A null result means both discounts and packaging apply. True limits the popup to
            // discounts and false limits it to packaging.
            bool? applicabilita = GestioneDocumento.GetApplicabilitaScontiImballi(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine, SelectedItem.RigaOrdine);

            ScontiAndImballiViewModel.TypeScontiImballi scheda = applicabilita.HasValue
                ? (applicabilita.Value ? ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti : ScontiAndImballiViewModel.TypeScontiImballi.SoloImballi)
                : ScontiAndImballiViewModel.TypeScontiImballi.ScontiImballi;

            //Check apertura solo intestazione 
            if (isApertoTabImballi && scheda != ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti && GestioneParametri.IsAbilitatoUtilizzoTastierinoXImballi(Login.BraneLio.Ambiente.ambienteCorrente))
            {
                TastierinoXImballiPopUpViewModel tastierinoXImballiPopUp = new TastierinoXImballiPopUpViewModel(SelectedItem.RigaOrdine, 450, 450);

                PopUpManager.OpenPopUp(tastierinoXImballiPopUp);
                tastierinoXImballiPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());

                tastierinoXImballiPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    //Modifico la quantità
                    decimal quantita = tastierinoXImballiPopUp.InputNumber;

                    // InputNumber is applied as the new total quantity, not added to the current
                    // one.
                    ModificaQuantita(SelectedItem.RigaOrdine, quantita);
                    RaisePropertyChanged(nameof(RigaOrdineRicercaViewModel.IsMenoVisible));
                });

                return;
            }

            // The popup works on the result of Clone() rather than on the row itself. Closing
            // therefore leaves SelectedItem.RigaOrdine as it was, and only confirm writes back.
            ScontiAndImballiViewModel pop = new ScontiAndImballiViewModel(TestataOrdine, SelectedItem.RigaOrdine.Clone() as RigaOrdine, scheda, isApertoTabImballi, 750, 600);

            PopUpManager.OpenPopUp(pop);

            pop.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
            });

            pop.ConfirmCommand = new Command(() =>
            {
                //Mi prendo la riga manipolata dentro il pop up
                SelectedItem.RigaOrdine = pop.RigaOrdine;

                // Updates the add-to-cart button binding after the row object is replaced, so it
                // reflects the new row.
                RefreshBindingPulsanteAggiungiCarrello();

                PopUpManager.ClosePopUp();
            });
        }

        /// <summary>
        /// Uses the same cart limits and duplicate-row flow as the plus button. When allowed, it
        /// opens the size/colour search for the row instead of changing the quantity here.
        /// </summary>
        private void RigaOrdine_TagliaColorePressed(RigaOrdineRicercaViewModel sender)
        {
            SelectedItem = sender;

            // This enable check takes only the row, without the current environment that the plus
            // and minus checks receive.
            if (GestioneDocumento.IsAbilitatoTagliaColore_CambioQuantita(SelectedItem.RigaOrdine))
            {
                //Check limite max numero di item da inserire contemporaneamente in carrello 
                if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && NumeroItemDaInserireCarrello >= _numeroRigheMassimoXInserimentoContemporaneo)
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.LimiteRigheOrdineContempraneo"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                    return;
                }

                //Check limite max numero di righe in carrello
                if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && (NumeroRigheCarrello + NumeroItemDaInserireCarrello) >= _numeroRigheMassimeInCarrello)
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.LimiteRigheOrdineCarrello"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                    return;
                }

                //Check se il cambio quantità in ricerca = IsErrorePiu
                Login.BraneLio.Entity.IsAbilitatoPiuReturnValues check = GestioneDocumento.IsErroreTagliaColore_CambioQuantitaRicerca(Login.BraneLio.Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);

                // As in the plus handler, values other than the three listed do nothing.
                switch (check)
                {
                    //Nessuna problematica
                    case Login.BraneLio.Entity.IsAbilitatoPiuReturnValues.Ok:
                        MessagingCenter.Send(SelectedItem.RigaOrdine, string.Format("OpenRicercaTagliaColore_{0}", ConversationId));
                        break;

                    //Check se la riga è già inserita nel carrello
                    case Login.BraneLio.Entity.IsAbilitatoPiuReturnValues.CheckRigaEsistenteCarrello:

                        // Same subscribe-once and request pattern. Declining to edit an existing
                        // cart row opens the size/colour search.
                        MessagingCenter.Subscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", ConversationId), (righe) =>
                        {
                            MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", ConversationId));

                            RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);

                            PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                            rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());

                            rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();

                                if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
                                {
                                    MessagingCenter.Send<string>(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), string.Format("RicercaToCarrello_{0}", ConversationId));
                                }
                                else
                                {
                                    MessagingCenter.Send(SelectedItem.RigaOrdine, string.Format("OpenRicercaTagliaColore_{0}", ConversationId));
                                }
                            });

                        }, null);

                        MessagingCenter.Send<string>(SelectedItem.RigaOrdine.art.CodiceInterno, string.Format("GetListaRigheCarrelloByCodice_{0}", ConversationId));
                        break;

                    //ERRORE
                    case Login.BraneLio.Entity.IsAbilitatoPiuReturnValues.CheckArticoloInEsaurimento:
                        // Blocks the size/colour search for an article that is running out and
                        // already in the cart.
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.AttenzioneImpossibileInserireNelCarrello"), TranslateHelper.GetLabel("RicercaArticoli.ArticoloInEsaurimentoGiaInseritoNelCarrello"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                        break;
                }
            }
        }

        /// <summary>
        /// Only records the row and asks the variants panel of this conversation to open for it.
        /// </summary>
        private void OpenVariantiPanel(RigaOrdineRicercaViewModel rigaOrdineRicerca)
        {
            SelectedItem = rigaOrdineRicerca;

            MessagingCenter.Send(SelectedItem.RigaOrdine, string.Format("OpenPannelloVarianti_{0}", ConversationId));
        }

        /// <summary>
        /// Parent rows of variants go to the variants panel rather than to promotions. Rows with
        /// additional descriptions skip everything below and get no response.
        /// </summary>
        private void OpenPromozioniPanel(RigaOrdineRicercaViewModel rigaOrdineRicerca)
        {
            SelectedItem = rigaOrdineRicerca;

            if (SelectedItem.IsRigaPadreVarianti)
            {
                MessagingCenter.Send(SelectedItem.RigaOrdine, string.Format("OpenPannelloVariantiFromPromo_{0}", ConversationId));
                return;
            }

            if (!SelectedItem.RigaOrdine.IsRigaConDescrizioniAggiuntive)
            {
                //Controllo prezzatura mancante
                if (SelectedItem.IsPrezzaturaMancante)
                {
                    // This alert uses fixed Italian text instead of TranslateHelper labels.
                    PopUpManager.OpenAlertPopUp("Attenzione", "Promozione non applicabile perchè la riga selezionata ha la prezzatura mancante.", "Ok", 400, 250);
                    return;
                }

                //Controllo se la riga è già in Carrello
                bool isRigaModificata = SelectedItem.RigaOrdine.QuantitaImputata > 0 || SelectedItem.RigaOrdine.IsCambiatoPrezzoNetto || SelectedItem.RigaOrdine.IsCambiatoPrezzoLordo;

                // Only rows already in the cart and not modified here go through the duplicate-row
                // popup. All others open the promotion search directly.
                if (SelectedItem.RigaOrdine.IsInserted && !isRigaModificata)
                {
                    // Same subscribe-once and request pattern. Declining to edit an existing cart
                    // row opens the promotion search.
                    MessagingCenter.Subscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", ConversationId), (righe) =>
                    {
                        MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, string.Format("ResultGetListaRigheCarrelloByCodice_{0}", ConversationId));

                        RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);

                        PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                        rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());

                        rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();

                            if (rigaOrdineGiaInseritaPopUp.IsModificaRiga)
                            {
                                MessagingCenter.Send<string>(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), string.Format("RicercaToCarrello_{0}", ConversationId));
                            }
                            else
                            {
                                MessagingCenter.Send(SelectedItem.RigaOrdine, string.Format("OpenRicercaPromozioni_{0}", ConversationId));
                            }
                        });

                    }, null);

                    MessagingCenter.Send<string>(SelectedItem.RigaOrdine.art.CodiceInterno, string.Format("GetListaRigheCarrelloByCodice_{0}", ConversationId));
                }
                else
                {
                    MessagingCenter.Send(SelectedItem.RigaOrdine, string.Format("OpenRicercaPromozioni_{0}", ConversationId));
                }
            }
        }

        private void ShowUltimoOrdinato(RigaOrdineRicercaViewModel rigaOrdineRicerca)
        {
            SelectedItem = rigaOrdineRicerca;

            // The last-ordered service is called only when the parameter enables it. Otherwise the
            // press only changes SelectedItem.
            if (GestioneParametri.IsAbilitatoServiceUltimoOrdinato(Login.BraneLio.Ambiente.ambienteCorrente))
            {
                Utility_view.CallServiceUltimoOrdinato(TestataOrdine, SelectedItem.RigaOrdine);
            }
        }

        private void ShowArrivoMerce(RigaOrdineRicercaViewModel rigaOrdineRicerca)
        {
            SelectedItem = rigaOrdineRicerca;

            // Availability is refreshed only for rows whose availability is shown. Hidden rows
            // only update SelectedItem.
            if (SelectedItem.IsDisponibilitaVisible)
            {
                Utility_view.CallServiceAggiornamentoDisponibilita(SelectedItem.RigaOrdine, true, SelectedItem, null);
            }
        }

        #endregion
    }
}

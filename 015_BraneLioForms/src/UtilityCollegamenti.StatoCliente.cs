/*
 * Opens client-status screens from shortcut buttons and also prepares an all-documents view with
 * preset filters. Each public ApriCollegamentoAgente_* entry point follows the same path: it
 * highlights the calling button, then checks the menu's open functions and free slots. Depending
 * on the result it either opens the screen at once, asks to close and reopen an existing instance,
 * or asks which open functions of the same group to close first. The actual opening is done by a
 * private Apri*_Agente helper. That helper builds the viewmodel, resolves its view through
 * OldViewFactory and publishes it on MessagingCenter under "OpenFunctionFromCollegamenti" for
 * whatever subscriber hosts functions.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BraneLio.Forms.GestioneDocumenti.Documenti.Tutti;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        /// <summary>
        /// Builds the "all documents" function and preloads its filter panel from the given codes
        /// and date range, then publishes it like the other openers. The first filter argument is
        /// passed as null and a fixed 0 is passed among the trailing arguments. Unlike the public
        /// entry points, it performs no open-function or slot check before sending.
        /// </summary>
        static void ApriGestDocumenti_Agente(
            string codiceAgt,
            string codiceCli,
            string CodiceNazione,
            string CodiceRegione,
            string CodiceProvincia,
            string codiceZona,
            string codiceCategoriaStatistica,
            string codiceCategoriaAttivita,
            string codiceArt,
            string CodiceMarca,
            string CodiceTipoTipologia,
            string CodiceTipologia,
            string CodiceGruppo,
            string CodiceStato,
            DateTime? DataIniz,
            DateTime? DataFine)
        {
            // Group, Title and FunctionEnum identify the function to the menu; FunctionEnum is the
            // value the entry points below compare against in FunzioniAperte.
            var viewmodel = new FunctionDocumentiTuttiViewModel()
            {
                Group = TranslateHelper.GetLabel("LateralPanelView.Documenti"),
                Title = TranslateHelper.GetLabel("LateralPanelView.Tutti"),
                FunctionEnum = Login.BraneLio.Entity.IndicatoriFunzioniItemType.DocumentiTutti,
            };
            // Imposto i parametri precaricati di default
            viewmodel.PannelloParametriFiltro.SetParametri_AperturaDaCollegamenti(
                null,
                codiceCli,
                CodiceNazione,
                CodiceRegione,
                CodiceProvincia,
                codiceZona,
                codiceCategoriaStatistica,
                codiceCategoriaAttivita,
                codiceArt,
                CodiceMarca,
                CodiceTipologia,
                CodiceGruppo,
                CodiceStato,
                null,
                0,
                DataIniz,
                DataFine,
                null);
            // The view is looked up by the viewmodel's full type name as a string, so renaming or
            // moving the viewmodel class changes the key the factory receives.
            var view = MenuMvvm.OldViewFactory.GetViewFormTypeModel(viewmodel.GetType().ToString(), true);
            // The binding context is assigned before the message is sent, so the receiver gets a
            // view already wired to its viewmodel.
            view.BindingContext = viewmodel;
            // The string key must match the subscriber's key exactly; MessagingCenter delivers
            // nothing if no one is subscribed under "OpenFunctionFromCollegamenti".
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }

        #region STATO CLIENTE
        /// <summary>
        /// Entry point for the client-status shortcut. Being async void, it returns to the caller
        /// at its first await and any exception after that point cannot be caught by the caller.
        /// The agent code is handed unchanged to ApriStatoCliente_Agente on every path that opens
        /// the screen.
        /// </summary>
        public static async void ApriCollegamentoAgente_StatoCliente(SuperButton bRiferimento, string CodiceInternoAgente)
        {
            // The button is tinted while the request is handled and set back to white later; a
            // null button simply skips both steps.
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            //primo controllo -> Verifico se la funzione da aprire è gia aperta
            var function = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiStatoClienti);
            // Only one instance per FunctionEnum is looked for; FirstOrDefault returns the first
            // match, or null when none is open.
            if (function != null)
            {
                var title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                // The translated template receives the function label wrapped in single quotes, so
                // a label X appears in the message as 'X'.
                var message = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("LateralPanelView.StatoClienti") + "'");
                var calcel = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                var confirm = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                // The alert is opened before its commands are assigned; both assignments happen in
                // the same synchronous run, before control returns to the UI.
                var popup = new AlertPopUpViewModel(title, message, calcel, confirm, 250, 400);
                PopUpManager.OpenPopUp(popup);

                // Cancelling only closes the popup. In this branch the button colour is reset only
                // inside the confirm handler, so after a cancel it keeps the tint set above.
                popup.CloseCommand = new Command(PopUpManager.ClosePopUp);
                popup.ConfirmCommand = new Command(async () =>
                {
                    // The order is: close the alert, ask the host to close the existing instance,
                    // show the loading popup, wait, then open the new instance. This way, the new
                    // view is sent after the close request for the old one.
                    PopUpManager.ClosePopUp();

                    //Chiudo la funzione
                    MessagingCenter.Send(new CurrentModelMessage(function, true), "CloseFunction");
                    // The loading popup is shown after the close request is sent and stays up
                    // while the new view is built.
                    PopUpManager.OpenPopUpCaricamento("");
                    // The 200 ms pause lets the close request and the loading popup take effect
                    // before ApriStatoCliente_Agente runs.
                    await Task.Delay(200);
                    ApriStatoCliente_Agente(CodiceInternoAgente);

                    // Here the reset happens after the new instance has been requested, because
                    // this whole block runs only when the user confirms.
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            else
            {
                // No instance is open yet; the menu decides whether another function of this type
                // can be opened without closing others.
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiStatoClienti))
                {
                    // When a slot is free, the screen opens directly after the loading popup and
                    // the same 200 ms pause.
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriStatoCliente_Agente(CodiceInternoAgente);
                }
                else
                {
                    // No free slot: the open functions of the same group are collected so the user
                    // can choose which to close.
                    var GruppoFunzioniAperte = MenuView.MenuModel.GetFunzioniApertePerGruppo(Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiStatoClienti);

                    // The popup lists GruppoFunzioniAperte; each entry carries the
                    // IsSelectedForClosing flag that the confirm handler reads.
                    var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("LateralPanelView.StatoClienti"), GruppoFunzioniAperte, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                    // Cancelling closes the popup without closing any function or opening the
                    // screen.
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        // The loading popup is opened before the close message is sent, so it
                        // covers both the closing and the opening.
                        PopUpManager.ClosePopUp();

                        // E' un PopUp modale, ritarderò l'apertura del caricamento dopo aver chiuso il popup, questo per dare la
                        // sensazione all'utente che l'applicazione sia sempre stata veloce (grazie anche a questa animazione che impiega 200ms)
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);

                        //Chiudo le funzioni
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        // A second 200 ms pause separates the bulk close request from the open
                        // request, so the freed slots can be released before the new view arrives.
                        await Task.Delay(200);
                        ApriStatoCliente_Agente(CodiceInternoAgente);
                    });
                }

                // This reset runs right after either inner branch: after the direct open, or as
                // soon as the selection popup is shown, without waiting for the user's choice.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }

        /// <summary>
        /// Builds the client-status viewmodel with the client-status label used as both group and
        /// title. It resolves the view by type name, binds it and publishes it under the same key
        /// used by the other openers.
        /// </summary>
        static void ApriStatoCliente_Agente(string codice)
        {
            var viewmodel = new BraneLio.Forms.StatoEconomico.StatoCliente.StatoCliente.FunctionStatoClienteViewModel()
            {
                Group = TranslateHelper.GetLabel("LateralPanelView.StatoClienti"),
                Title = TranslateHelper.GetLabel("LateralPanelView.StatoClienti"),
                FunctionEnum = Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiStatoClienti,
            };
            var view = BraneLio.Forms.MenuMvvm.OldViewFactory.GetViewFormTypeModel(viewmodel.GetType().ToString(), true);
            view.BindingContext = viewmodel;
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }
        #endregion
        #region CLIENTI BLOCCATI
        /// <summary>
        /// Blocked-clients shortcut. The flow matches ApriCollegamentoAgente_StatoCliente step for
        /// step, using StatoClientiClientiBloccati for the lookup and slot check and the
        /// ClientiBloccati label in the popups.
        /// </summary>
        public static async void ApriCollegamentoAgente_ClientiBloccati(SuperButton bRiferimento, string CodiceInternoAgente)
        {
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            //primo controllo -> Verifico se la funzione da aprire è gia aperta
            var function = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiClientiBloccati);
            // An open blocked-clients instance triggers the close-and-reopen confirmation, with
            // the button reset only on confirm.
            if (function != null)
            {
                var title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                var message = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("LateralPanelView.ClientiBloccati") + "'");
                var calcel = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                var confirm = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                var popup = new AlertPopUpViewModel(title, message, calcel, confirm, 250, 400);
                PopUpManager.OpenPopUp(popup);

                popup.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // The steps run in this order: close the alert, request the close, show loading,
                // pause 200 ms, open, then reset the button colour.
                popup.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();

                    //Chiudo la funzione
                    MessagingCenter.Send(new CurrentModelMessage(function, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriClientiBloccati_Agente(CodiceInternoAgente);

                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            else
            {
                // The slot check uses the blocked-clients enum value; groups are resolved by the
                // menu from that value.
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiClientiBloccati))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriClientiBloccati_Agente(CodiceInternoAgente);
                }
                else
                {
                    var GruppoFunzioniAperte = MenuView.MenuModel.GetFunzioniApertePerGruppo(Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiClientiBloccati);

                    var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("LateralPanelView.ClientiBloccati"), GruppoFunzioniAperte, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    // Only the entries flagged IsSelectedForClosing are sent for closing. If none
                    // are flagged, an empty list is sent and the screen is still opened after the
                    // pauses.
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();

                        // E' un PopUp modale, ritarderò l'apertura del caricamento dopo aver chiuso il popup, questo per dare la
                        // sensazione all'utente che l'applicazione sia sempre stata veloce (grazie anche a questa animazione che impiega 200ms)
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);

                        //Chiudo le funzioni
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        await Task.Delay(200);
                        ApriClientiBloccati_Agente(CodiceInternoAgente);
                    });
                }

                // As in the client-status flow, this reset does not wait for the selection popup
                // to be confirmed.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }

        /// <summary>
        /// The group label is the client-status one while the title is the blocked-clients label,
        /// so this function is grouped with the other client-status screens.
        /// </summary>
        static void ApriClientiBloccati_Agente(string codice)
        {
            var viewmodel = new BraneLio.Forms.StatoEconomico.StatoCliente.ClientiBloccati.FunctionClientiBloccatiViewModel()
            {
                Group = TranslateHelper.GetLabel("LateralPanelView.StatoClienti"),
                Title = TranslateHelper.GetLabel("LateralPanelView.ClientiBloccati"),
                FunctionEnum = Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiClientiBloccati
            };
            var view = BraneLio.Forms.MenuMvvm.OldViewFactory.GetViewFormTypeModel(viewmodel.GetType().ToString(), true);
            view.BindingContext = viewmodel;
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }
        #endregion
        #region ESPOSIZIONE
        /// <summary>
        /// Exposure shortcut, with the same three-way flow keyed on StatoClientiEsposizione and the
        /// Esposizione label.
        /// </summary>
        public static async void ApriCollegamentoAgente_Esposizione(SuperButton bRiferimento, string CodiceInternoAgente)
        {
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            //primo controllo -> Verifico se la funzione da aprire è gia aperta
            var function = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiEsposizione);
            // A match means an exposure instance is already open, and the user is asked to replace
            // it.
            if (function != null)
            {
                var title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                var message = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("LateralPanelView.Esposizione") + "'");
                var calcel = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                var confirm = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                var popup = new AlertPopUpViewModel(title, message, calcel, confirm, 250, 400);
                PopUpManager.OpenPopUp(popup);

                popup.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // Confirming closes the single found instance through the "CloseFunction" message
                // and then reopens it after the 200 ms pause.
                popup.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();

                    //Chiudo la funzione
                    MessagingCenter.Send(new CurrentModelMessage(function, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriEsposizione_Agente(CodiceInternoAgente);

                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            else
            {
                // With a free slot the exposure screen opens directly after the loading popup.
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiEsposizione))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriEsposizione_Agente(CodiceInternoAgente);
                }
                else
                {
                    var GruppoFunzioniAperte = MenuView.MenuModel.GetFunzioniApertePerGruppo(Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiEsposizione);

                    var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("LateralPanelView.Esposizione"), GruppoFunzioniAperte, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    // Without a free slot, the user's selection is turned into a list of
                    // FunctionBase objects and sent under "CloseFunctionsOpenedByList" before the
                    // reopen.
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();

                        // E' un PopUp modale, ritarderò l'apertura del caricamento dopo aver chiuso il popup, questo per dare la
                        // sensazione all'utente che l'applicazione sia sempre stata veloce (grazie anche a questa animazione che impiega 200ms)
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);

                        //Chiudo le funzioni
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        await Task.Delay(200);
                        ApriEsposizione_Agente(CodiceInternoAgente);
                    });
                }

                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }

        /// <summary>
        /// Exposure viewmodel, grouped under the client-status label and titled with the
        /// Esposizione label.
        /// </summary>
        static void ApriEsposizione_Agente(string codice)
        {
            var viewmodel = new BraneLio.Forms.StatoEconomico.StatoCliente.EsposizioneCliente.FunctionEsposizioneViewModel()
            {
                Group = TranslateHelper.GetLabel("LateralPanelView.StatoClienti"),
                Title = TranslateHelper.GetLabel("LateralPanelView.Esposizione"),
                FunctionEnum = Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiEsposizione,
            };
            var view = BraneLio.Forms.MenuMvvm.OldViewFactory.GetViewFormTypeModel(viewmodel.GetType().ToString(), true);
            view.BindingContext = viewmodel;
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }
        #endregion
        #region CONSEGNATO
        /// <summary>
        /// Delivered-goods shortcut, with the same three-way flow keyed on StatoClientiConsegnato
        /// and the Consegnato label.
        /// </summary>
        public static async void ApriCollegamentoAgente_Consegnato(SuperButton bRiferimento, string CodiceInternoAgente)
        {
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            //primo controllo -> Verifico se la funzione da aprire è gia aperta
            var function = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiConsegnato);
            // An already open delivered-goods instance leads to the replace confirmation instead
            // of a second copy.
            if (function != null)
            {
                var title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                var message = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("LateralPanelView.Consegnato") + "'");
                var calcel = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                var confirm = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                var popup = new AlertPopUpViewModel(title, message, calcel, confirm, 250, 400);
                PopUpManager.OpenPopUp(popup);

                popup.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // The steps run in this order: close the alert, close the instance, show loading,
                // pause 200 ms, open, then reset the button colour.
                popup.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();

                    //Chiudo la funzione
                    MessagingCenter.Send(new CurrentModelMessage(function, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriConsegnato_Agente(CodiceInternoAgente);

                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            else
            {
                // The slot check for the delivered-goods type decides between opening now and
                // asking which functions to close.
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiConsegnato))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriConsegnato_Agente(CodiceInternoAgente);
                }
                else
                {
                    var GruppoFunzioniAperte = MenuView.MenuModel.GetFunzioniApertePerGruppo(Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiConsegnato);

                    var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("LateralPanelView.Consegnato"), GruppoFunzioniAperte, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    // Both pauses around the bulk close request mirror the other shortcuts. The
                    // second pause comes before ApriConsegnato_Agente is called.
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();

                        // E' un PopUp modale, ritarderò l'apertura del caricamento dopo aver chiuso il popup, questo per dare la
                        // sensazione all'utente che l'applicazione sia sempre stata veloce (grazie anche a questa animazione che impiega 200ms)
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);

                        //Chiudo le funzioni
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        await Task.Delay(200);
                        ApriConsegnato_Agente(CodiceInternoAgente);
                    });
                }

                // This reset runs once the direct open is requested or the selection popup is
                // shown.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }

        /// <summary>
        /// Delivered-goods viewmodel, grouped under the client-status label and titled with the
        /// Consegnato label. It is published under "OpenFunctionFromCollegamenti" like every other
        /// opener here.
        /// </summary>
        static void ApriConsegnato_Agente(string codice)
        {
            var viewmodel = new BraneLio.Forms.StatoEconomico.StatoCliente.Consegnato.FunctionConsegnatoViewModel()
            {
                Group = TranslateHelper.GetLabel("LateralPanelView.StatoClienti"),
                Title = TranslateHelper.GetLabel("LateralPanelView.Consegnato"),
                FunctionEnum = Login.BraneLio.Entity.IndicatoriFunzioniItemType.StatoClientiConsegnato,
            };
            var view = BraneLio.Forms.MenuMvvm.OldViewFactory.GetViewFormTypeModel(viewmodel.GetType().ToString(), true);
            view.BindingContext = viewmodel;
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }
        #endregion
    }
}

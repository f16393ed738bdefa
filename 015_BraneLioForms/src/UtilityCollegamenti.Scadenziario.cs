/*
 * Opens application functions from shortcut buttons: the Scadenziario and Incassi functions for an
 * agent, and a new document for a client. Each entry point highlights the pressed button, then
 * checks the menu model for an instance that is already open or for a free slot, and uses popups
 * to ask which functions to close before it builds the target view model. Views and models reach
 * the shell only through MessagingCenter messages keyed by strings ("CloseFunction",
 * "CloseFunctionsOpenedByList", "OpenFunctionFromCollegamenti", "OpenNewFunction"), so these keys
 * must match the subscribers. Document creation is a chain of steps: address choice, address block
 * check, document type choice, then view model creation, and each step continues from a popup
 * confirm command.
 */
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.MenuMvvm;
using static BraneLio.Forms.MenuMvvm.MenuView;
using BraneLio.Forms.OrdineMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.DestinazioniCliente;
using BraneLio.Forms.StatoEconomico.Scadenziario.Incassi;
using BraneLio.Forms.StatoEconomico.Scadenziario.Scadenziario;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        #region Scadenziario
        /// <summary>
        /// There are three outcomes. If a SCADENZIARIO function is already open, the user must
        /// confirm closing it. If no slot is free, the user picks which functions of the group to
        /// close. Otherwise the function opens straight away behind the loading popup.
        /// </summary>
        public static async void ApriCollegamentoAgente_Scadenziario(SuperButton bRiferimento, string CodiceInternoAgente)
        {
            if (bRiferimento != null)
            {
                // Highlights the button while the shortcut is handled; each path later sets it
                // back to White.
                bRiferimento.FillColor = Color.FromHex("00A9E4");
            }


            // Only the first open instance with this enum is found, so the confirm below closes
            // that single instance before the new one is opened.
            FunctionViewModelBase function = MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.SCADENZIARIO);

            if (function != null)
            {
                //chiusura della fuunzione se già aperta
                string TitleConfirPopUp = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                // The localized template gets the quoted function title as its only format
                // argument.
                string CloseText = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("LateralPanelView.Scadenzario") + "'");
                string RightConfirmTextPopUp = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string LeftConfirmTextPopUp = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(TitleConfirPopUp, CloseText, RightConfirmTextPopUp, LeftConfirmTextPopUp, 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                // Cancel only closes the alert, leaving the open function untouched.
                alertPopUp.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });
                alertPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();

                    // The close request goes out before the loading popup and the new view, so the
                    // shell receives the close message first.
                    MessagingCenter.Send(new CurrentModelMessage(function, true), "CloseFunction");//chiudo

                    PopUpManager.OpenPopUpCaricamento("");
                    //attedo pr creare effetto concreto
                    await Task.Delay(200);
                    // In this branch the button is reset only after the new view has been sent,
                    // inside the confirm handler.
                    ApriScadenzario_Agente(CodiceInternoAgente);

                    if (bRiferimento != null)
                    {
                        bRiferimento.FillColor = Color.White;
                    }
                });
            }
            else
            {
                //controllo se posso aprire o chiudo una funzione
                if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.SCADENZIARIO))
                {
                    //chiusura funzioni gruppo scadenziario
                    var listaFunzioneAperta = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.SCADENZIARIO);
                    // In this popup the user marks which open functions of the group to close; the
                    // confirm handler sends only the entries flagged IsSelectedForClosing.
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("LateralPanelView.Scadenzario"), listaFunzioneAperta, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        //messaggio di chiusura funzioni
                        PopUpManager.OpenPopUpCaricamento("");
                        // The first await lets the loading popup show before the close message is
                        // sent. The second gives the shell time to handle the closings before the
                        // new view is sent.
                        await Task.Delay(200);
                        //chiusura delle funzioni
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList
                            .Where(i => i.IsSelectedForClosing)
                            .Select(i => i.FunctionBase).ToList()
                            , "CloseFunctionsOpenedByList");

                        //attedo per chiudere tutte le funzioni e creare effetto concreto
                        await Task.Delay(200);

                        ApriScadenzario_Agente(CodiceInternoAgente);

                    });
                }
                else
                {
                    // A slot is free and no instance is open, so the function opens directly.
                    PopUpManager.OpenPopUpCaricamento("");
                    //attedo pr creare effetto concreto
                    await Task.Delay(200);
                    ApriScadenzario_Agente(CodiceInternoAgente);
                }
                // Runs after either inner branch. In the close-by-group branch it runs as soon as
                // the commands are assigned, without waiting for the user's choice. In the
                // free-slot branch it runs after the view has been sent.
                if (bRiferimento != null)
                {
                    bRiferimento.FillColor = Color.White;
                }
            }
        }
        /// <summary>
        /// Builds a fresh Scadenziario view model with group, title and enum, resolves its view,
        /// binds them and sends the bound view to the shell.
        /// </summary>
        private static void ApriScadenzario_Agente(string codice)
        {
            FunctionScadenziarioViewModel functionScadenziarioViewModel = new FunctionScadenziarioViewModel()
            {
                Group = TranslateHelper.GetLabel("LateralPanelView.StatoClienti"),
                Title = TranslateHelper.GetLabel("LateralPanelView.Scadenzario"),
                FunctionEnum = IndicatoriFunzioniItemType.SCADENZIARIO
            };
            // The view is looked up by the view model's full type name, so renaming or moving the
            // view model class changes the lookup key.
            ContentView contentView = OldViewFactory.GetViewFormTypeModel(functionScadenziarioViewModel.GetType().ToString(), true);
            // The binding is set before the view is sent, so the shell receives a view that is
            // already bound.
            contentView.BindingContext = functionScadenziarioViewModel;

            MessagingCenter.Send(new CurrentViewMessage(contentView), "OpenFunctionFromCollegamenti");

        }
        #endregion

        #region Incassi
        /// <summary>
        /// Follows the same three-way flow as the Scadenziario entry point, but for INCASSI_DATORE;
        /// the client and area codes are carried unchanged to ApriIncassi_Agente on every path that
        /// opens the function.
        /// </summary>
        public static async void ApriCollegamentoAgente_Incassi(SuperButton bRiferimento, string codiceInternoCliente, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita)
        {
            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.FromHex("00A9E4");
            }


            // Only the first open INCASSI_DATORE instance is found and offered for closing.
            FunctionViewModelBase function = MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.INCASSI_DATORE);

            if (function != null)
            {
                //chiusura della fuunzione se già aperta
                string TitleConfirPopUp = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                // The title in the message is the Incassi menu label, matching the title given to
                // the new view model.
                string CloseText = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("MenuView.Incassi") + "'");
                string RightConfirmTextPopUp = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string LeftConfirmTextPopUp = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(TitleConfirPopUp, CloseText, RightConfirmTextPopUp, LeftConfirmTextPopUp, 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                alertPopUp.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });
                alertPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();

                    // The close request for the existing instance is sent before the replacement
                    // is built.
                    MessagingCenter.Send(new CurrentModelMessage(function, true), "CloseFunction");//chiudo

                    PopUpManager.OpenPopUpCaricamento("");
                    //attedo pr creare effetto concreto
                    await Task.Delay(200);
                    ApriIncassi_Agente(codiceInternoCliente, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita);

                    if (bRiferimento != null)
                    {
                        bRiferimento.FillColor = Color.White;
                    }
                });
            }
            else
            {
                //controllo se posso aprire o chiudo una funzione
                if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.INCASSI_DATORE))
                {
                    //chiusura funzioni gruppo incassi
                    var listaFunzioneAperta = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.INCASSI_DATORE);
                    // The group popup lists the open functions of the INCASSI_DATORE group, and
                    // the user marks which ones to close.
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("MenuView.Incassi"), listaFunzioneAperta, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        //messaggio di chiusura funzioni
                        PopUpManager.OpenPopUpCaricamento("");
                        // As in the Scadenziario flow, the two delays separate the loading popup,
                        // the close message and the opening of the new view.
                        await Task.Delay(200);
                        //chiusura delle funzioni
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList
                            .Where(i => i.IsSelectedForClosing)
                            .Select(i => i.FunctionBase).ToList()
                            , "CloseFunctionsOpenedByList");

                        //attedo per chiudere tutte le funzioni e creare effetto concreto
                        await Task.Delay(200);

                        ApriIncassi_Agente(codiceInternoCliente, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita);

                    });
                }
                else
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    //attedo pr creare effetto concreto
                    await Task.Delay(200);
                    ApriIncassi_Agente(codiceInternoCliente, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita);
                }
                // In the close-by-group branch this reset runs right after the commands are
                // assigned, before the user confirms.
                if (bRiferimento != null)
                {
                    bRiferimento.FillColor = Color.White;
                }
            }
        }
        /// <summary>
        /// Builds the Incassi view model, seeds its filter panel and starts its initial search
        /// before the view exists, and only then resolves and binds the view.
        /// </summary>
        private static void ApriIncassi_Agente(string codiceCli, string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita)
        {

            FunctionIncassiViewModel functionIncassiViewModel = new FunctionIncassiViewModel()
            {
                Group = TranslateHelper.GetLabel("MenuView.StatoClienti"),
                Title = TranslateHelper.GetLabel("MenuView.Incassi"),
                FunctionEnum = IndicatoriFunzioniItemType.INCASSI_DATORE
            };
            // The filter panel is seeded with the client code as its first value and null for the
            // remaining six.
            functionIncassiViewModel.PannelloParametriFiltroViewModel.LoadParametriIniziali(codiceCli, null, null, null, null, null, null);

            // The search is started on the view model before the view is created and bound.
            functionIncassiViewModel.PannelloImpostazioni_Search();// => la prima view si chiamava search è più corretto chiamarla come fisso



            // The view is resolved from the view model's full type name, as in the Scadenziario
            // path.
            ContentView contentView = OldViewFactory.GetViewFormTypeModel(functionIncassiViewModel.GetType().ToString(), true);
            contentView.BindingContext = functionIncassiViewModel;

            // The view is sent already bound, under the same key the Scadenziario shortcut uses.
            MessagingCenter.Send(new CurrentViewMessage(contentView), "OpenFunctionFromCollegamenti");
        }
        #endregion

        /// <summary>
        /// Starts document creation only when the slot check for order entry succeeds. Its out
        /// value functionEnum is passed down the whole chain and ends up on the new order view
        /// model. When no slot is free, the method does nothing further.
        /// </summary>
        public static void ApriCollegamentoCliente_CreaDocumento(SuperButton bRiferimento, string CodiceInternoCliente)
        {
            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.FromHex("00A9E4");
            }


            // functionEnum is set by the slot check and is used later as the type of the function
            // that is opened.
            if (MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out IndicatoriFunzioniItemType functionEnum))
            {
                Cliente cliente = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(CodiceInternoCliente, false);

                // Reads the client's shipping addresses, passing the cached list of selected
                // agents. The count of this list decides whether to ask, apply directly or stop.
                var listaIndirizzi = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(
                        cliente.CodiceInterno,
                        
                        null,
                        true, 
                        GestioneUtility.GetListaAgentiSelezionatiCache(Login.BraneLio.Ambiente.ambienteCorrente),
                        null,
                        false);

                //controllo quanti indirizzi ha il cliente nonostante sia stato già selezionato non puo essere 0 ma da controllo  
                if (listaIndirizzi.Count > 1)
                {
                    // The popup gets the client from the clients cache, matched by internal code,
                    // rather than the cliente loaded above. The address confirmed in it is then
                    // applied to the loaded cliente.
                    DestinazioniClientePopUpViewModel destinazioniClientePopUp = new DestinazioniClientePopUpViewModel(CacheUtility.GetClientiCache(Login.BraneLio.Ambiente.ambienteCorrente).FirstOrDefault(x => x.CodiceInterno == CodiceInternoCliente), false, 700, 600);
                    PopUpManager.OpenPopUp(destinazioniClientePopUp);
                    destinazioniClientePopUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });
                    // The chosen address code is applied to the client before the block check,
                    // because the check reads that client.
                    destinazioniClientePopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        //imposto l'indirizzo di spesizione sul cliente, se non viene fatto non permette la creazione del documento


                        GestioneSoggetto.InizializzaClientePerOrdine(cliente, destinazioniClientePopUp.SelectedItem.Indirizzo.Codice);

                        ControlloDestinazioneSelezionata(cliente, functionEnum);
                    });
                }
                else if (listaIndirizzi.Count == 1)
                {
                    // With exactly one address, that address is applied without asking.
                    GestioneSoggetto.InizializzaClientePerOrdine(cliente, listaIndirizzi.First().Codice);
                    ControlloDestinazioneSelezionata(cliente, functionEnum);
                }
                else //error
                {
                    // With no address, the alert ends the flow and no document is started.
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("PopUpAlert.Attenzione"), TranslateHelper.GetLabel("PopUpAlert.NessunIndirizzoDiSpedizioneValido"), TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                }
            }
        }
        /// <summary>
        /// Branches on the client's address block state: Bloccato shows an alert and stops,
        /// RichiedConferma continues only if the user confirms, and Niente goes straight on to
        /// choosing the document type. A value with no case here leaves the switch with no action.
        /// </summary>
        private static void ControlloDestinazioneSelezionata(Cliente cliente, IndicatoriFunzioniItemType functionEnum)
        {
            //controllo sul blocco indirizzo spedizione
            BloccoIndirizzoCliente bloccoIndirizzo = GestioneSoggetto.ControllaBlocchoIndirizzo(cliente);

            switch (bloccoIndirizzo)
            {
                case BloccoIndirizzoCliente.Bloccato:
                    PopUpManager.OpenAlertPopUp(
                        TranslateHelper.GetLabel("SuperRicercaClientiView", "Attenzione"),
                        TranslateHelper.GetLabel("SuperRicercaClientiView", "NoProseguire"),
                        TranslateHelper.GetLabel("SuperRicercaClientiView", "Ok"),
                        400, 250);
                    break;
                case BloccoIndirizzoCliente.RichiedConferma:
                    /// conferma su continuare
                    var alertPopUp = new AlertPopUpViewModel(
                        TranslateHelper.GetLabel("PopUpAlert.Attenzione"),
                        TranslateHelper.GetLabel("SuperRicercaClientiView", "Continuare"),
                        TranslateHelper.GetLabel("SuperRicercaClientiView", "NO"),
                        TranslateHelper.GetLabel("SuperRicercaClientiView", "SI"),
                        250, 400);
                    PopUpManager.OpenPopUp(alertPopUp);
                    // Answering no only closes the popup, so the document flow stops there.
                    alertPopUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                    });
                    alertPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        //seleziono causale x creazione documento
                        GetCausaleDocumentoDaUtilizzare(cliente, functionEnum);
                    });
                    break;
                case BloccoIndirizzoCliente.Niente:
                    //seleziono causale x creazione documento
                    GetCausaleDocumentoDaUtilizzare(cliente, functionEnum);
                    break;
            }

        }
        /// <summary>
        /// Decides the CausaleDocumento for the new document. An empty list shows an error. A
        /// single entry, or a setup where choosing is disabled, selects one automatically.
        /// Otherwise the user chooses from a sorted list.
        /// </summary>
        private static void GetCausaleDocumentoDaUtilizzare(Cliente cliente, IndicatoriFunzioniItemType functionEnum)
        {
            var listaCausali = GestioneDocumento.GetCausaliXInserimentoDoc(Login.BraneLio.Ambiente.ambienteCorrente);

            // An empty list means no document can be started; the alert text here is literal, not
            // taken from TranslateHelper.
            if (listaCausali.Count == 0)
            {
                PopUpManager.OpenAlertPopUp("Attenzione", "Errore caricamento causali da database, controllare i dati sincronizzati", "OK", 400, 250);
            }
            else if (listaCausali.Count == 1 || !Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSceltaCausalePerCreazioneDocumento)
            {
                // With one type, or when choosing is disabled, the type flagged as default is
                // used. This picks the first flagged one, or the first type if none is flagged.
                CausaleDocumento causaleSelezionata = listaCausali.FirstOrDefault(i => i.IsUsataXDefault) ?? listaCausali.First();
                InitGestioneOrdineModel(cliente, causaleSelezionata, functionEnum);
            }
            else
            {
                //ordino per codice le causali x avere un ordine di scelta, metto in cima la causale usata x default
                listaCausali = listaCausali
                    .OrderByDescending(i => i.IsUsataXDefault)
                    .ThenBy(i => i.Codice)
                    .ToList();

                // Each pair keeps the code as its key and shows "code - description" as its label,
                // so code A with description X appears as "A - X".
                var elementi = listaCausali.Select(i => new CoppiaValori(i.Codice, i.Codice + " - " + i.Descrizione)).ToList();
                //giro per trovare il default
                SceltaCausaleDocumentoPopUpViewModel listaGenericaPopUp = new SceltaCausaleDocumentoPopUpViewModel(elementi, listaCausali.Where(i => i.IsUsataXDefault).FirstOrDefault());
                PopUpManager.OpenPopUp(listaGenericaPopUp);
                listaGenericaPopUp.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });
                listaGenericaPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    // The selected pair is matched back to its type by code; if codes repeat, the
                    // first match in the sorted list is used.
                    var causaleScelta = listaCausali.FirstOrDefault(i => i.Codice == listaGenericaPopUp.ItemSelezionato.Codice);
                    InitGestioneOrdineModel(cliente, causaleScelta, functionEnum);
                });
            }
        }


        /// <summary>
        /// Shows the loading popup and yields briefly so it can appear. It then builds the order
        /// view model for the client and chosen type, using the function enum from the slot check.
        /// </summary>
        private static async void InitGestioneOrdineModel(Cliente cliente, CausaleDocumento causaleDocumento, IndicatoriFunzioniItemType functionEnum)
        {
            PopUpManager.OpenPopUpCaricamento("");
            //attedo pr creare effetto concreto
            await Task.Delay(200);
            GestioneOrdineMvvmViewModel gestioneOrdineMvvmViewModel = new GestioneOrdineMvvmViewModel(cliente, causaleDocumento, false)
            {
                Group = TranslateHelper.GetLabel("MenuView.Carrello"),
                FunctionEnum = functionEnum
            };

            // Unlike the agent shortcuts, this sends the model itself rather than a bound view,
            // under "OpenNewFunction".
            MessagingCenter.Send(new CurrentModelMessage(gestioneOrdineMvvmViewModel), "OpenNewFunction");
        }
    }
}

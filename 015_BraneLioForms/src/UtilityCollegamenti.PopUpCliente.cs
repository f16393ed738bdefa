/*
 * Opens links from customer or article screens, either as full menu functions or as popups. For
 * Incassi and the article-sold statistics, a three-way check on the menu decides the path. If the
 * same function is already open, the user confirms closing it and it is reopened. If a slot is
 * free, it opens directly. Otherwise the user picks which open functions of the group to close.
 * Each popup link loads the Cliente by internal code through SoggettoDAL, opens a view model
 * through PopUpManager and wires its close command or event. A loading popup followed by a short
 * Task.Delay precedes the heavier openings.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.AnagraficaCliente;
using BraneLio.Forms.PopUpMvvm.EstrattoConto;
using BraneLio.Forms.StatisticheUtente.Venduto.StatArticolo;
using BraneLio.Forms.StatoEconomico.Scadenziario.Incassi;
using BraneLio.Forms.StatoEconomico.Scadenziario.Incassi.PopUp;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        #region gestione collegamenti da funzione
        /// <summary>
        /// Being async void, it returns control to its caller at the first await, and the caller
        /// can neither await it nor catch its exceptions. bRiferimento may be null, as when the
        /// scadenzario popup chains here, so every colour change is guarded.
        /// </summary>
        public static async void ApriCollegamentoCliente_Incassi(SuperButton bRiferimento, string CodiceInternoCliente)
        {
            // Highlights the pressed button while the link is processed; it is set back to White
            // later.
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            // FirstOrDefault yields null when no Incassi function is open, which selects the else
            // branch below.
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.Incassi);

            // An Incassi function is already open: the user must confirm before it is closed and a
            // new one is opened filtered on this customer.
            if(funzAgt != null)
            {
                string title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                // The translated message is a format string whose placeholder receives the quoted,
                // translated function name.
                string info = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), $"'{TranslateHelper.GetLabel("MenuView.Incassi")}'");
                string btn_annulla = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string btn_conferma = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                AlertPopUpViewModel alertPopUpVM = new AlertPopUpViewModel(title, info, btn_annulla, btn_conferma, 250, 400);

                PopUpManager.OpenPopUp(alertPopUpVM);


                alertPopUpVM.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // Only this confirm action resets the button colour in this branch, and it does so
                // after the new function has been opened.
                alertPopUpVM.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();

                    /// chiudo funz incassi aperta
                    MessagingCenter.Send(new CurrentModelMessage(funzAgt, true), "CloseFunction");

                    PopUpManager.OpenPopUpCaricamento("");
                    // Awaiting the delay yields to the UI loop so the loading popup can be drawn
                    // before ApriIncassi_Cliente runs on the same thread.
                    await Task.Delay(200);

                    /// apro incassi
                    ApriIncassi_Cliente(CodiceInternoCliente);
                    /// fine


                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            else
            {

                // No Incassi is open; the menu model decides whether there is still room to open
                // this function type.
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.Incassi))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);

                    /// apro incassi
                    ApriIncassi_Cliente(CodiceInternoCliente);
                    /// fine
                }
                else
                {

                    // No free slot: the open functions in the same group as Incassi are listed so
                    // the user can choose which to close to make room.
                    List<FunctionViewModelBase> lista = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.Incassi);

                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("MenuView.Incassi"), lista, 500, 450);

                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    // Sends only the entries marked IsSelectedForClosing. If none are marked, an
                    // empty list is sent and Incassi is still opened.
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);

                        /// chiudo le funz selezionate
                        MessagingCenter.Send(
                                    chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing)
                                                                              .Select(i => i.FunctionBase).ToList(),
                                    "CloseFunctionsOpenedByList");
                        /// fine

                        await Task.Delay(200);

                        /// apro incassi
                        ApriIncassi_Cliente(CodiceInternoCliente);
                        /// fine
                    });
                }

                // Runs as soon as the popups are shown, not when the user answers, because the
                // confirm lambdas above are only registered here.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }

        /// <summary>
        /// Builds a new Incassi function for one customer and hands its view to the menu by
        /// message. The filter panel is loaded with the customer code before the search runs, so
        /// the first search is already restricted to that customer.
        /// </summary>
        private static void ApriIncassi_Cliente(string codiceCli)
        {
            var vm = new FunctionIncassiViewModel();

            vm.Group = TranslateHelper.GetLabel("MenuView.StatoClienti");
            vm.Title = TranslateHelper.GetLabel("MenuView.Incassi");
            vm.FunctionEnum = IndicatoriFunzioniItemType.Incassi;

            // Must come before PannelloImpostazioni_Search, otherwise the search would run without
            // the customer filter.
            vm.PannelloParametriFiltroViewModel.LoadParametriIniziali(codiceCli, null);
            vm.PannelloImpostazioni_Search();

            // The view is resolved from the full type name of the view model, so the factory needs
            // an entry for FunctionIncassiViewModel.
            var funcV = OldViewFactory.GetViewFormTypeModel(vm.GetType().ToString(), true);

            // Binding the view model here means the view shows the results already loaded by the
            // search above.
            funcV.BindingContext = vm;

            // The bound view reaches whichever subscriber listens for
            // "OpenFunctionFromCollegamenti".
            MessagingCenter.Send(new CurrentViewMessage(funcV), "OpenFunctionFromCollegamenti");
        }


        /// <summary>
        /// Loads the customer and shows the state popup; only a close command is wired, so the
        /// popup has no confirm action.
        /// </summary>
        public static void ApriCollegamentoCliente_PopUpStatoClienteNuovaGestione(SuperButton bRiferimento, string CodiceInternoCliente)
        {
            Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(CodiceInternoCliente, false);

            StatoClientePopUpViewModel statoClientePopUpVM = new StatoClientePopUpViewModel(
                cliente,
                900, 600);

            PopUpManager.OpenPopUp(statoClientePopUpVM);

            statoClientePopUpVM.CloseCommand = new Command(PopUpManager.ClosePopUp);            
        }


        /// <summary>
        /// Unlike the command-based popups, this view model reports closing through its
        /// ClosePressed event, which is subscribed after the popup is opened.
        /// </summary>
        public static void ApriCollegamentoCliente_PopUpEsposizioneNuovaGestione(SuperButton bRiferimento, string CodiceInternoCliente)
        {
            Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(CodiceInternoCliente, false);

            EsposizioneClientePopUpViewModel esposizioneClientePopUpVM = new EsposizioneClientePopUpViewModel(
                cliente , 
                900,800);

            PopUpManager.OpenPopUp(esposizioneClientePopUpVM);

            esposizioneClientePopUpVM.ClosePressed += (sender, e) =>
            {
                PopUpManager.ClosePopUp();
            };
        }


        /// <summary>
        /// Uses the older popup style: a view built directly with an explicit 600 by 400 size
        /// request, opened with OpenOldPopUp and closed with the matching CloseOldPopUp.
        /// </summary>
        public static async void ApriCollegamentoCliente_ScontoPerCliente(SuperButton bRiferimento, string codiceInternoCliente)
        {
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            PopUpManager.OpenPopUpCaricamento("");
            // The delay lets the loading popup appear before the synchronous customer lookup.
            await Task.Delay(150);

            Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(codiceInternoCliente, false);

            if (bRiferimento != null)
                bRiferimento.FillColor = Color.White;

            PopUpScontiPerClienteView scontiPerClientePopUp = new PopUpScontiPerClienteView(cliente) { WidthRequest = 600 , HeightRequest = 400 };

            // The loading popup is closed before the old-style popup is shown, so the two are
            // never open together.
            PopUpManager.ClosePopUpCaricamento();

            PopUpManager.OpenOldPopUp(scontiPerClientePopUp);

            // Annulla is the only event wired, so cancelling is the only way this popup closes
            // through this code.
            scontiPerClientePopUp.Annulla += (s2, e2) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }

        /// <summary>
        /// Shows the customer's payment schedule. From there the user can jump to the Incassi
        /// function for the same customer.
        /// </summary>
        public static async void ApriCollegamentoCliente_ScadenzarioNew(SuperButton bRiferimento, string codiceInternoCliente)
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            var vm = new ScadenzarioClientePopUpViewModel(
                Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(codiceInternoCliente, false),
                800, 700);

            vm.CloseCommand = new Command(PopUpManager.ClosePopUp);

            // Closes the schedule popup first, then goes through the full Incassi link logic with
            // a null button, so any already open or slot-limited Incassi is handled the same way
            // as from a button.
            vm.OpenGestioneIncassiCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                ApriCollegamentoCliente_Incassi(null, codiceInternoCliente);
            });

            // The loading popup is closed before the schedule popup opens.
            PopUpManager.ClosePopUpCaricamento();

            PopUpManager.OpenPopUp(vm);
        }


        /// <summary>
        /// Besides the customer, the residual popup receives the address code, so the data can be
        /// narrowed to one delivery address. It is closed through the ClosePressed event.
        /// </summary>
        public static void ApriCollegamentoCliente_ResiduoNew(SuperButton bRiferimento, string codiceInternoCliente, string codiceIndirizzo)
        {
            ResiduoClientePopUpViewModel residuoPopUpVM = new ResiduoClientePopUpViewModel(
                Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(codiceInternoCliente, false),
                codiceIndirizzo,null,
                1050, 700);

            PopUpManager.OpenPopUp(residuoPopUpVM);

            residuoPopUpVM.ClosePressed += (sender, e) =>
            {
                PopUpManager.ClosePopUp();
            };
        }

        /// <summary>
        /// The three flags are passed straight to the view model to choose which customer data
        /// sections it shows. Confirm and close both just close the popup, so nothing is saved by
        /// this method itself.
        /// </summary>
        public static async void ApriCollegamentoCliente_PopUpAnagraficaCliente(string codiceInternoCliente, bool isAnagrafica, bool isContatti, bool isDestinazioni)
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(codiceInternoCliente, false);

            PopUpAnagraficaClienteViewModel popUpAnagraficaClienteVM = new PopUpAnagraficaClienteViewModel(cliente, isAnagrafica, isContatti, isDestinazioni);

            popUpAnagraficaClienteVM.CloseCommand = new Command(PopUpManager.ClosePopUp);

            popUpAnagraficaClienteVM.ConfirmCommand = new Command(PopUpManager.ClosePopUp);

            PopUpManager.ClosePopUpCaricamento();

            PopUpManager.OpenPopUp(popUpAnagraficaClienteVM);

        }


        /// <summary>
        /// Here the statement popup is opened before the loading popup is closed, and the button is
        /// reset only after both steps.
        /// </summary>
        public static async void ApriCollegamentoCliente_PopUpEstrattoConto(SuperButton bRiferimento, string codiceInternoCliente)
        {

            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(codiceInternoCliente, false);
          
            EstrattoContoPopUpViewModel residuoPopUpVM = new EstrattoContoPopUpViewModel(cliente, 1000, 800);

            PopUpManager.OpenPopUp(residuoPopUpVM);

            residuoPopUpVM.CloseCommand = new Command(PopUpManager.ClosePopUp);

            PopUpManager.ClosePopUpCaricamento();

            if (bRiferimento != null)
               bRiferimento.FillColor = Color.White;

        }
        public static void ApriCollegamentoCliente_PopUpConsegnato(SuperButton bRiferimento, string CodiceInternoCliente)
        {
        }
        /// <summary>
        /// Opens the payment-creation popup for a customer. The Cliente is loaded up front only to
        /// build the success message shown after confirmation.
        /// </summary>
        public static void ApriCollegamentoCliente_CreaIncasso(string codiceInternoCliente, Guid conversationId)
        {
            Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(codiceInternoCliente, false);

            // popUpPersonalizzato
            GestioneIncassoPopUpViewModel vm = new GestioneIncassoPopUpViewModel(codiceInternoCliente, 800, 700);
            PopUpManager.OpenPopUp(vm);
            vm.CloseCommand = new Command(PopUpManager.ClosePopUp);
            // On confirm the popup is closed, the settings/links page is told to close, and a
            // success alert names the customer by code and description.
            vm.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                // Appending conversationId to the message key means only the page subscribed with
                // that same id reacts.
                MessagingCenter.Send(string.Empty, string.Format("CloseSettingsAndLinks{0}", conversationId)); // chiudo la pagina impostazioni/collegamenti
                PopUpManager.OpenAlertPopUp("Creazione Incasso","Incasso creato con successo per il cliente\n"+cliente.Codice+" - "+cliente.Descrizione,"OK", 400, 250);
            });
        }
        #endregion

        #region stat articolo

        #region MENU - STATISTICHE

        /// <summary>
        /// Same three-way flow as the Incassi link, for the article-sold statistics. Every filter
        /// argument is passed through unchanged to ApriStatisticaVenduto_Articolo in all three
        /// paths.
        /// </summary>
        public static async void ApriCollegamentoArticolo_Venduto(
            SuperButton bRiferimento, List<Agente> listaAgenti, string codiceInternoCliente, 
            string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona,
            string codiceCategoriaStatistica, string codiceCategoriaAttivita, 
            string codiceInternoArticolo,
            DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, CoppiaValori tipoPeriodo, bool isDataConsegna)
        {

            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");


            // A null result means no article-sold statistic is open, so the slot check in the else
            // branch decides.
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticheArticoloVenduto);

            if (funzAgt != null)
            {
                string title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string info = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), $"'{TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoArticolo")}'");
                string btn_annulla = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string btn_conferma = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                AlertPopUpViewModel alertPopUpVM = new AlertPopUpViewModel(title, info, btn_annulla, btn_conferma, 250, 400);

                PopUpManager.OpenPopUp(alertPopUpVM);


                alertPopUpVM.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // Confirm closes the open statistic, shows the loading popup and rebuilds the
                // statistic with the new filters. In this branch the button colour is reset only
                // here.
                alertPopUpVM.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();

                    /// chiudo funz venduto articolo aperta
                    MessagingCenter.Send(new CurrentModelMessage(funzAgt, true), "CloseFunction");

                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);

                    /// apro venduto articolo
                    ApriStatisticaVenduto_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona,
                                                   codiceCategoriaStatistica, codiceCategoriaAttivita, codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);
                    /// fine


                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            else
            {

                // A free slot lets the statistic open at once, after the loading popup has had 200
                // ms to appear.
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticheArticoloVenduto))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);

                    /// apro venduto articolo
                    ApriStatisticaVenduto_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona,
                                                   codiceCategoriaStatistica, codiceCategoriaAttivita, codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);

                    /// fine
                }
                else
                {

                    List<FunctionViewModelBase> lista = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticheArticoloVenduto);

                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoArticolo"), lista, 500, 450);

                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    // The user's selection of functions to close is sent as a list, then a second
                    // delay separates the closing from the opening of the new statistic.
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);

                        /// chiudo le funz selezionate
                        MessagingCenter.Send(
                                    chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing)
                                                                              .Select(i => i.FunctionBase).ToList(),
                                    "CloseFunctionsOpenedByList");
                        /// fine

                        await Task.Delay(200);

                        /// apro venduto articolo
                        ApriStatisticaVenduto_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona,
                                                       codiceCategoriaStatistica, codiceCategoriaAttivita, codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);
                        /// fine
                    });
                }

                // As in the Incassi link, this reset runs immediately and does not wait for the
                // user's answer in the popups above.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;

            }
        }

        /// <summary>
        /// Builds the article-sold statistic function with the given customer, geography, category,
        /// article and period filters, loads its data and sends the bound view to the menu. The
        /// agent list parameter is accepted but not forwarded to the filter panel.
        /// </summary>
        private static void ApriStatisticaVenduto_Articolo(List<Agente> lAgenti, string codiceCli, 
                                                           string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona,
                                                           string codiceCategoriaStatistica, string codiceCategoriaAttivita, 
                                                           string codiceArt, DateTime? DataIniz, DateTime? DataFine, CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            var vm = new FunctionVendutoArticoloViewModel(true,false);

            vm.Group = TranslateHelper.GetLabel("FunctionLancioVenduto.Statistiche");
            vm.Title = TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoArticolo");
            vm.FunctionEnum = IndicatoriFunzioniItemType.StatisticheArticoloVenduto;

            // The two literal false values are positional, while isDataConsegna is passed by name;
            // the filters must be set before LoadDatiFunzione so the loaded data reflects them.
            vm.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona,
                                                            codiceCategoriaStatistica, codiceCategoriaAttivita, false, false, tipoPeriodo, DataIniz, DataFine, codiceArt, isDataConsegna:isDataConsegna);

            // The data is loaded before the view is created, so the view is bound to an already
            // populated model.
            vm.LoadDatiFunzione();

            var funcV = OldViewFactory.GetViewFormTypeModel(vm.GetType().ToString(), true);

            funcV.BindingContext = vm;

            // The same "OpenFunctionFromCollegamenti" message used for Incassi delivers this view
            // to its subscriber.
            MessagingCenter.Send(new CurrentViewMessage(funcV), "OpenFunctionFromCollegamenti");
        }

        #endregion


        #endregion
    }
}

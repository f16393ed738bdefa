/*
 * Opens one of three article statistics screens (margin, ordered and residual) from a link button,
 * and all three follow the same flow. Each public launcher highlights the pressed button and then
 * checks the shared open-function list in MenuView.MenuModel. If the same statistic is already
 * open, it asks the user to close that instance and reopen it. If no slot is free for a new
 * function, it asks which open functions of the group to close. Otherwise it opens the statistic
 * directly. The matching private helper builds the view model, loads the filter values and the
 * data, creates the view and hands it off with the "OpenFunctionFromCollegamenti" message. Close
 * messages are always sent before the open message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.StatisticheUtente.Venduto.StatArticolo;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        #region " Margine Articolo  "

        /// <summary>
        /// Because this is async void, callers cannot await it or catch its exceptions. Control
        /// returns to the caller only at the first await, which is reached only in the direct-open
        /// branch; both popup branches run to completion synchronously. A null button is allowed,
        /// and the colour changes are then skipped.
        /// </summary>
        public static async void ApriCollegamentoArticolo_Margine(SuperButton bRiferimento, List<Agente> listaAgenti, string codiceInternoCliente, string CodiceNazione, string CodiceRegione,
                                                                 string CodiceProvincia, string codiceZona,
                                                                 string codiceCategoriaStatistica, string codiceCategoriaAttivita,
                                                                 string codiceInternoArticolo,
                                                                 DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            // Highlights the link button while the launch is in progress. It is set back to white
            // once the statistic has been opened or a popup has been shown.
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");


            //VERIFICA SE LA FUNZIONE E' GIA' APERTA
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaMargineXArticolo);
            // FirstOrDefault stops at the first open function with this FunctionEnum, so only that
            // one instance is offered for closing.
            if (funzAgt != null)
            {
                string _title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string _text = String.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioMargine.MargineArticolo") + "'");
                string _btnNoText = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string _btnOkText = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                // The alert takes a cancel label and a confirm label. Cancel only closes the
                // popup, and nothing is opened.
                var alertPopUp = new AlertPopUpViewModel(_title, _text, _btnNoText, _btnOkText, 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                alertPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                // The confirm handler captures funzAgt and every filter argument, so it reopens
                // the statistic with the values this call received, not with the old instance's
                // filters.
                alertPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    // The old instance is closed before the new one is built, so the new view with
                    // the same FunctionEnum is sent only after the close request.
                    MessagingCenter.Send(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare
                    // This runs synchronously after the delay. The loading popup opened just
                    // before it is not closed here.
                    ApriStatisticaMargine_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                     codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);

                    // The button is reset inside the handler because the early return below skips
                    // the reset at the end of the method.
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
                // The return skips the slot check. Closing the old instance is taken to free the
                // place the new one needs.
                return;
            }


            // This is reached only when the statistic is not already open. It asks the menu model
            // whether another function of this type can be opened without closing others.
            if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticaMargineXArticolo))
            {
                //APRE UNA POPUP PER CHIUDERE LE FUNZIONI APERTE PER GRUPPO STANDARD
                List<FunctionViewModelBase> functionBaseList = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticaMargineXArticolo);
                // The popup lists the open functions of the same group, as returned by the menu
                // model, and the user marks which ones to close.
                var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioMargine.MargineArticolo"), functionBaseList, 500, 450);
                PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                // The order is: close the popup, show loading, wait, send the close request, wait
                // again, then open. The second delay gives the closed functions time to go before
                // the new view arrives.
                chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare

                    // Only entries flagged IsSelectedForClosing are sent. If the user marks none,
                    // an empty list is sent and the statistic is still opened afterwards.
                    MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                    await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare
                    ApriStatisticaMargine_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                        codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);
                });
            }
            else
            {
                //Apri la funzione
                PopUpManager.OpenPopUpCaricamento("");
                await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare

                // Direct path: a slot is free, so nothing needs closing and the helper runs right
                // after the loading popup has had time to show.
                ApriStatisticaMargine_Articolo(listaAgenti, codiceInternoCliente,
                CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona,
                codiceCategoriaStatistica, codiceCategoriaAttivita,
                codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);
            }

            // In the slot-popup branch this runs as soon as the popup is shown, before the user
            // answers, because that branch awaits nothing.
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.White;
        }

        /// <summary>
        /// This builds and publishes the margin-by-article screen. The function group, the title
        /// and the FunctionEnum are set here, and the open-function check in the launcher matches
        /// on that FunctionEnum. The lAgenti argument is accepted but not read.
        /// </summary>
        static void ApriStatisticaMargine_Articolo(List<Agente> lAgenti, string codiceCli, string CodiceNazione, string CodiceRegione,
                                                                string CodiceProvincia, string codiceZona,
                                                                string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt,
                                                                DateTime? DataIniz, DateTime? DataFine,
                                                                CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            // The margin statistic reuses the sold-by-article view model. The constructor flags
            // select its mode.
            var functionBase = new FunctionVendutoArticoloViewModel(false, true);
            functionBase.Group = TranslateHelper.GetLabel("FunctionLancioMargine.Statistiche");
            functionBase.Title = TranslateHelper.GetLabel("FunctionLancioMargine.MargineArticolo");
            functionBase.FunctionEnum = IndicatoriFunzioniItemType.StatisticaMargineXArticolo;
            // The caller's filters are placed in fixed argument positions. The two false flags and
            // the five null slots after the article code are passed as constants for every launch
            // from this file.
            functionBase.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione, CodiceProvincia,
                           codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, false, false,
                           tipoPeriodo, DataIniz, DataFine, codiceArt, null, null, null, null, null, isDataConsegna);
            // Data is loaded before the view exists, so the view gets a view model that is already
            // filled when BindingContext is set.
            functionBase.LoadDatiFunzione();
            // The view is looked up by the view model's full type name string. Renaming or moving
            // that class changes the key the factory receives.
            var view = OldViewFactory.GetViewFormTypeModel(functionBase.GetType().ToString(), true);
            view.BindingContext = functionBase;
            // The view is published through MessagingCenter. This helper does not add it to
            // MenuModel.FunzioniAperte itself.
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }
        #endregion

        #region " Ordinato per Articolo"

        /// <summary>
        /// This is the same launch flow as the margin link, keyed on StatisticaOrdinatoArticolo
        /// with its own labels, and it opens the ordered-by-article statistic.
        /// </summary>
        public static async void ApriCollegamentoArticolo_Ordinato(SuperButton bRiferimento, List<Agente> listaAgenti, string codiceInternoCliente, string CodiceNazione, string CodiceRegione,
                                                        string CodiceProvincia, string codiceZona,
                                                        string codiceCategoriaStatistica, string codiceCategoriaAttivita,
                                                        string codiceInternoArticolo,
                                                        DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            //VERIFICA SE LA FUNZIONE E' GIA' APERTA
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaOrdinatoArticolo);
            // An already open ordered-by-article instance is found by FunctionEnum alone, whatever
            // filters it was opened with.
            if (funzAgt != null)
            {
                string _title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string _text = String.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioOrdinato.StatisticaOrdinatoArticolo") + "'");
                string _btnNoText = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string _btnOkText = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                var alertPopUp = new AlertPopUpViewModel(_title, _text, _btnNoText, _btnOkText, 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                alertPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                alertPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    // Sending the close request before showing loading matches the margin flow, so
                    // the old instance is gone before the replacement is created.
                    MessagingCenter.Send(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare
                    ApriStatisticaOrdinato_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                     codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);

                    // The reset lives in the confirm handler because the return below ends the
                    // method before the final reset.
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
                return;
            }


            // When no slot is free, the user picks which functions of the group to close before
            // the ordered statistic opens.
            if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticaOrdinatoArticolo))
            {
                //APRE UNA POPUP PER CHIUDERE LE FUNZIONI APERTE PER GRUPPO STANDARD
                List<FunctionViewModelBase> functionBaseList = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticaOrdinatoArticolo);
                var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioOrdinato.StatisticaOrdinatoArticolo"), functionBaseList, 500, 450);
                PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare

                    // Only the functions the user ticked are closed. The open call below runs even
                    // if that list is empty.
                    MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                    await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare

                    ApriStatisticaOrdinato_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                        codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);                        
                });
            }
            else
            {
                //Apri la funzione
                PopUpManager.OpenPopUpCaricamento("");
                await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare

                ApriStatisticaOrdinato_Articolo(listaAgenti, codiceInternoCliente,
                CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona,
                codiceCategoriaStatistica, codiceCategoriaAttivita,
                codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);
            }

            // In the slot-popup branch this runs while the choice popup is still open.
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.White;
        }

        /// <summary>
        /// This builds and publishes the ordered-by-article screen. Setting FunctionEnum to
        /// StatisticaOrdinatoArticolo is what the launcher's duplicate check and slot check rely
        /// on.
        /// </summary>
        static void ApriStatisticaOrdinato_Articolo(List<Agente> lAgenti, string codiceCli, string CodiceNazione, string CodiceRegione,
                                                   string CodiceProvincia, string codiceZona,
                                                   string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt,
                                                   DateTime? DataIniz, DateTime? DataFine,
                                                   CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            // The view model is built with flags (true, false). The residual helper builds the
            // same class with (false, true), and these flags together with FunctionEnum are what
            // tell the two screens apart.
            var functionBase = new StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoArticolo.FunctionStatisticaOrdinatoArticoloViewModel(true, false);
            functionBase.Group = TranslateHelper.GetLabel("FunctionLancioOrdinato.Statistiche");
            functionBase.Title = TranslateHelper.GetLabel("FunctionLancioOrdinato.StatisticaOrdinatoArticolo");
            functionBase.FunctionEnum = IndicatoriFunzioniItemType.StatisticaOrdinatoArticolo;
            functionBase.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione, CodiceProvincia,
                           codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, false, false,
                           tipoPeriodo, DataIniz, DataFine, codiceArt, null, null, null, null, null, isDataConsegna);
            // The filters must be loaded before LoadDatiFunzione, because the data load follows
            // the filter panel's initial values.
            functionBase.LoadDatiFunzione();
            var view = OldViewFactory.GetViewFormTypeModel(functionBase.GetType().ToString(), true);
            view.BindingContext = functionBase;
            // The view is handed off with the same message the other helpers use, so the receiving
            // side treats every link-opened statistic alike.
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }
        #endregion

        #region " Statistica del residuo"

        /// <summary>
        /// This is the residual-by-article launcher, with the same three-way flow as the other two
        /// regions, keyed on StatisticaResiduoXArticolo.
        /// </summary>
        public static async void ApriCollegamentoArticolo_Residuo(SuperButton bRiferimento, List<Agente> listaAgenti, string codiceInternoCliente, string CodiceNazione, string CodiceRegione,
                                                  string CodiceProvincia, string codiceZona,
                                                  string codiceCategoriaStatistica, string codiceCategoriaAttivita,
                                                  string codiceInternoArticolo,
                                                  DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            //VERIFICA SE LA FUNZIONE E' GIA' APERTA
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaResiduoXArticolo);
            // The check uses the residual enum, so an open ordered statistic does not count as a
            // duplicate here, even though it shares the view model class.
            if (funzAgt != null)
            {
                string _title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string _text = String.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoArticolo") + "'");
                string _btnNoText = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string _btnOkText = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                var alertPopUp = new AlertPopUpViewModel(_title, _text, _btnNoText, _btnOkText, 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                alertPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                alertPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    MessagingCenter.Send(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare
                    ApriStatisticaResiduo_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                              codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);

                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
                return;
            }


            // Slot availability is asked for the residual function type, and the popup lists the
            // open functions of its group.
            if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticaResiduoXArticolo))
            {
                //APRE UNA POPUP PER CHIUDERE LE FUNZIONI APERTE PER GRUPPO STANDARD
                List<FunctionViewModelBase> functionBaseList = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticaResiduoXArticolo);
                var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoArticolo"), functionBaseList, 500, 450);
                PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare

                    MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                    await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare

                    ApriStatisticaResiduo_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                        codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);                        
                });
            }
            else
            {
                // Direct path: show loading, yield for the delay, then build and send the residual
                // screen.
                PopUpManager.OpenPopUpCaricamento("");
                await System.Threading.Tasks.Task.Delay(200); //Dare la possibilità agli oggetti della maschera di refreshare
                ApriStatisticaResiduo_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                       codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);
            }

            // In the slot-popup branch this runs immediately after the popup appears, since that
            // branch has no await.
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.White;
        }

        /// <summary>
        /// This builds and publishes the residual-by-article screen on the ordered-by-article view
        /// model class. Group, title and FunctionEnum come from the residual labels and enum, so
        /// the menu tracks it apart from the ordered screen.
        /// </summary>
        static void ApriStatisticaResiduo_Articolo(List<Agente> lAgenti, string codiceCli, string CodiceNazione, string CodiceRegione,
                                                   string CodiceProvincia, string codiceZona,
                                                   string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt,
                                                   DateTime? DataIniz, DateTime? DataFine,
                                                   CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            // Flags (false, true) are the inverse of the ordered helper's (true, false) on the
            // same class. Swapping them would open the other statistic under the residual title
            // and enum.
            var functionBase = new StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoArticolo.FunctionStatisticaOrdinatoArticoloViewModel(false, true);
            functionBase.Group = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.Statistiche");
            functionBase.Title = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoArticolo");
            functionBase.FunctionEnum = IndicatoriFunzioniItemType.StatisticaResiduoXArticolo;
            functionBase.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione, CodiceProvincia,
                           codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, false, false,
                           tipoPeriodo, DataIniz, DataFine, codiceArt, null, null, null, null, null, isDataConsegna);
            functionBase.LoadDatiFunzione();
            var view = OldViewFactory.GetViewFormTypeModel(functionBase.GetType().ToString(), true);
            view.BindingContext = functionBase;
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }
        #endregion
    }
}

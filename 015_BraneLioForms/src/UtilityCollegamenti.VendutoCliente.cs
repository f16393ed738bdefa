/*
 * Opens three client-linked screens from a shortcut button: the all-documents list, the client
 * sales statistic and the client margin statistic, each pre-filtered by client, article,
 * classification codes and period. Each public entry first tints the button, then takes one of
 * three paths: if a screen of the same kind is already open it asks to close it first; if the menu
 * has no free slot it lets the user pick open screens of that group to close; otherwise it opens
 * directly. Every path that opens ends in a private builder, which fills a view model, gets its
 * view from OldViewFactory and publishes it with the "OpenFunctionFromCollegamenti" message. Order
 * matters: close requests go out first, then come the loading popup and 200 ms pauses, and the
 * builder runs last. The documents entry also has a date check that blocks periods lying wholly
 * before a configured cutoff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.GestioneDocumenti.Documenti.Tutti;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.StatisticheUtente.Venduto.StatCliente;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;

using Xamarin.Forms;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        #region Metodi pubblici

        /// <summary>
        /// Entry point for the documents shortcut. Because it is async void, the caller gets
        /// control back at the first await and can neither await the outcome nor catch its
        /// exceptions. Every result is signalled only through popups and messages.
        /// </summary>
        public static async void ApriCollegamentoCliente_GestDocumenti(
            SuperButton bRiferimento,
            List<Agente> listaAgenti,
            string CodiceInternoCliente,
            string CodiceInternoArticolo,

            string CodiceMarca,
            string CodiceTipoTipologia,
            string CodiceTipologia,
            string CodiceGruppo,
            string CodiceStato,
            DateTime? DataInizioPeriodo,
            DateTime? DataFinePeriodo
            )
        {
            // Highlights the button while the request is handled. The confirm actions of the first
            // two popups set it back to white, and so does the code after the no-popup branches.
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");


            // Day count from the environment parameters that sets the cutoff date for the range
            // check below.
            int nrGiorniXDoc = Ambiente.ambienteCorrente.ParametriDAL.NrGiorniXDocCliente;
            // The period is blocked only when both ends are set and both fall on or before
            // midnight of today minus nrGiorniXDoc. Example with 30 days: the cutoff is 00:00
            // thirty days ago. A period ending 40 days ago shows the popup. A period ending 10
            // days ago, or one with a null end, goes on to open. An end at 10:00 on the cutoff day
            // is later than midnight, so it also passes.
            if (DataInizioPeriodo.HasValue && DataFinePeriodo.HasValue &&
                DataInizioPeriodo <= DateTime.Now.AddDays(-nrGiorniXDoc).Date &&
                DataFinePeriodo <= DateTime.Now.AddDays(-nrGiorniXDoc).Date
                )
            {
                string title = TranslateHelper.GetLabel("PopUpMessaggioView.titolo_msgRangeDataDoc");
                // The translated message gets two placeholder values, the cutoff date and today,
                // both formatted as dd/MM/yy.
                string text =
                    string.Format(TranslateHelper.GetLabel("PopUpMessaggioView.testo_msgRangeDataDoc"),
                                    (DateTime.Now.AddDays(-nrGiorniXDoc).ToString("dd/MM/yy")),
                                    (DateTime.Now.ToString("dd/MM/yy")));

                string confermaLabel = TranslateHelper.GetLabel("PopUpMessaggioView.conferma_msgRangeDataDoc");

                // Informational alert with only a confirm label. Neither of its commands opens the
                // documents screen.
                AlertPopUpViewModel alertModel = new AlertPopUpViewModel(title, text, confermaLabel, 250, 400);
                PopUpManager.OpenPopUp(alertModel);
                // Dismissing through this command closes the popup but leaves the button
                // highlighted. Only the confirm action below resets it.
                alertModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                alertModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            else
            {
                // Looks for an already open all-documents screen by its FunctionEnum. Only the
                // first match is used.
                FunctionViewModelBase function = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.Documenti_Documenti);
                if (function != null)
                {
                    string title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                    // The alert text places the documents label, wrapped in single quotes, into
                    // the translated already-open template.
                    string label = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), ("'" + TranslateHelper.GetLabel("LateralPanelView.Documenti") + "'"));
                    string close = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                    string confirm = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                    AlertPopUpViewModel alertModel = new AlertPopUpViewModel(title, label, close, confirm, 250, 400);
                    PopUpManager.OpenPopUp(alertModel);
                    alertModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    // On confirm the steps run in this order: close the popup, send the found
                    // screen to "CloseFunction" subscribers, show the loading popup, wait 200 ms,
                    // then build the new screen. Cancelling closes only the popup, so the old
                    // screen stays and the button keeps its highlight.
                    alertModel.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(function, true), "CloseFunction");
                        PopUpManager.OpenPopUpCaricamento("");
                        // Awaiting the delay hands control back to the UI loop. The close request
                        // and the loading popup can then be processed before the new view is
                        // built.
                        await Task.Delay(200);
                        ApriGestDocumenti_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo);
                        if (bRiferimento != null)
                            bRiferimento.FillColor = Color.White;
                    });
                }
                else
                {
                    // No documents screen is open, but the menu reports no free slot for this
                    // function type. The user is offered the open screens of the same group to
                    // close.
                    if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.Documenti_Documenti))
                    {
                        List<FunctionViewModelBase> functions = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.Documenti_Documenti);
                        // The popup is titled with the "Tutti" label and lists the screens the
                        // menu returns for the group. The confirm action later reads each entry's
                        // IsSelectedForClosing flag.
                        ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("LateralPanelView.Tutti"), functions, 500, 450);
                        PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                        chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        // Here the loading popup comes first. The FunctionBase objects of the
                        // selected entries are then sent as one list to
                        // "CloseFunctionsOpenedByList", with a 200 ms pause before and after. If
                        // nothing is selected, an empty list is sent and the builder still runs.
                        chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                        {
                            PopUpManager.ClosePopUp();
                            PopUpManager.OpenPopUpCaricamento("");
                            await Task.Delay(200);
                            MessagingCenter.Send<List<FunctionViewModelBase>>((chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase)).ToList(), "CloseFunctionsOpenedByList");
                            await Task.Delay(200);
                            ApriGestDocumenti_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo);
                        });
                    }
                    else
                    {
                        // A free slot exists and no documents screen is open, so the screen opens
                        // directly behind the loading popup.
                        PopUpManager.OpenPopUpCaricamento("");

                        await Task.Delay(200);
                        ApriGestDocumenti_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo);
                    }
                    // This runs right after the if/else above. In the no-slot case the popup has
                    // only been shown at this point, so the button turns white before the user
                    // answers.
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                }
            }
        }

        /// <summary>
        /// Builds and publishes a fresh all-documents screen from the client and article codes, the
        /// classification codes and the period. Unlike the two statistics builders, it does not
        /// call LoadDatiFunzione before creating the view.
        /// </summary>
        private static void ApriGestDocumenti_Cliente(
           List<Agente> listaAgenti,
           string codiceCli,
           string codiceArt,

           string CodiceMarca,
           string CodiceTipoTipologia,
           string CodiceTipologia,
           string CodiceGruppo,
           string CodiceStato,
           DateTime? DataIniz,
           DateTime? DataFine
        )
        {
            FunctionDocumentiTuttiViewModel function = new FunctionDocumentiTuttiViewModel()
            {
                Group = TranslateHelper.GetLabel("LateralPanelView.Documenti"),
                Title = TranslateHelper.GetLabel("LateralPanelView.Tutti"),
                FunctionEnum = IndicatoriFunzioniItemType.Documenti_Documenti,
            };

            // The arguments are positional. The client code goes in the second slot and the
            // article code in the ninth. Then come CodiceMarca, CodiceTipologia, CodiceGruppo,
            // CodiceStato, a null, a 0, the two period ends and a final null. Every other slot
            // gets null.
            function.PannelloParametriFiltro.SetParametri_AperturaDaCollegamenti(
                null,
                codiceCli,
                null,
                null,
                null,
                null,
                null,
                null,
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

            // The view is looked up by the view model's full type name and bound to that model. It
            // is then sent as a CurrentViewMessage under "OpenFunctionFromCollegamenti" to
            // whatever subscriber opens it.
            ContentView view = OldViewFactory.GetViewFormTypeModel(function.GetType().ToString(), true);
            view.BindingContext = function;
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }






        /// <summary>
        /// Entry point for the client sales statistic. It follows the same three-path flow as the
        /// documents entry, keyed on StatisticaVendutoXCliente, but has no date-range check.
        /// CodiceIndirizzo, tipoPeriodo, isDataConsegna and annoIniziale are forwarded unchanged;
        /// annoIniziale defaults to -1.
        /// </summary>
        public static async void ApriCollegamentoCliente_Venduto(
            SuperButton bRiferimento,
            List<Agente> listaAgenti,
            string CodiceInternoCliente,
            string CodiceInternoArticolo,

            string CodiceMarca,
            string CodiceTipoTipologia,
            string CodiceTipologia,
            string CodiceGruppo,
            string CodiceStato,
            DateTime? DataInizioPeriodo,
            DateTime? DataFinePeriodo,
            string CodiceIndirizzo,
            CoppiaValori tipoPeriodo,
            bool isDataConsegna,
            int annoIniziale = -1)
        {
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            // Only a screen whose FunctionEnum is StatisticaVendutoXCliente counts as already open
            // here. A margin screen does not match, even though it is built from the same model
            // class.
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaVendutoXCliente);
            if (funzAgt != null)
            {
                string title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string label = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), ("'" + TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoCliente") + "'"));
                string close = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string confirm = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                AlertPopUpViewModel alertModel = new AlertPopUpViewModel(title, label, close, confirm, 250, 400);
                PopUpManager.OpenPopUp(alertModel);
                alertModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // Confirm closes the open sales screen through "CloseFunction". It then rebuilds
                // the screen with the new filters after the loading popup and a 200 ms pause.
                alertModel.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriStatisticaVenduto(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna,annoIniziale);
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            else
            {
                // With no free slot, the group-close popup, titled with the sales label, lets the
                // user pick screens to close before the statistic opens.
                if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticaVendutoXCliente))
                {
                    List<FunctionViewModelBase> functions = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticaVendutoXCliente);
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoCliente"), functions, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);
                        // The selected screens are closed with a single message. The second 200 ms
                        // pause separates that close request from the build.
                        MessagingCenter.Send<List<FunctionViewModelBase>>((chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase)).ToList(), "CloseFunctionsOpenedByList");
                        await Task.Delay(200);
                        ApriStatisticaVenduto(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                    });
                }
                else
                {
                    PopUpManager.OpenPopUpCaricamento("");

                    await Task.Delay(200);
                    ApriStatisticaVenduto(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                }
                // As in the documents entry, this runs even while the group-close popup is still
                // waiting for an answer.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }

        /// <summary>
        /// Builds the sales statistic screen. The model is created with (true, false) and tagged
        /// StatisticaVendutoXCliente, which is the tag the sales entry looks up. Its filter panel
        /// is filled, its data is loaded, and its view is published.
        /// </summary>
        private static void ApriStatisticaVenduto(
           List<Agente> listaAgenti,
           string codiceCli,
           string codiceArt,

           string CodiceMarca,
           string CodiceTipoTipologia,
           string CodiceTipologia,
           string CodiceGruppo,
           string CodiceStato,
           DateTime? DataIniz,
           DateTime? DataFine,
           string CodiceIndirizzo,
           CoppiaValori tipoPeriodo,
           bool isDataConsegna,
           int annoIniziale
        )
        {
            FunctionVendutoClienteViewModel function = new FunctionVendutoClienteViewModel(true, false)
            {
                Group = TranslateHelper.GetLabel("FunctionLancioVenduto.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoCliente"),
                FunctionEnum = IndicatoriFunzioniItemType.StatisticaVendutoXCliente,
            };
            // The default annoIniziale of -1 means no year was given and becomes 0. Any other
            // value, 0 included, is passed through unchanged: -1 gives 0, while 3 gives 3.
            int anno = 0;
            if (annoIniziale != -1)
                anno = annoIniziale;
            // Positional call. The client code comes first, followed by six nulls and two false
            // flags. Then come tipoPeriodo, the two period ends, the article code, the five
            // classification codes (CodiceTipoTipologia included), isDataConsegna and the year.
            function.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, null, null, null, null, null, null, false, false, tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna,anno);
            // Called after the filter panel is filled and before the view is created and bound.
            function.LoadDatiFunzione();

            ContentView view = OldViewFactory.GetViewFormTypeModel(function.GetType().ToString(), true);
            view.BindingContext = function;
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }




        /// <summary>
        /// Entry point for the client margin statistic. Its flow and arguments match the sales
        /// entry, but it is keyed on LancioMargineCliente and uses the margin title in its popups.
        /// </summary>
        public static async void ApriCollegamentoCliente_Margine(
            SuperButton bRiferimento,
            List<Agente> listaAgenti,
            string CodiceInternoCliente,
            string CodiceInternoArticolo,

            string CodiceMarca,
            string CodiceTipoTipologia,
            string CodiceTipologia,
            string CodiceGruppo,
            string CodiceStato,
            DateTime? DataInizioPeriodo,
            DateTime? DataFinePeriodo,
            string CodiceIndirizzo,
            CoppiaValori tipoPeriodo,
            bool isDataConsegna,
            int annoIniziale = -1)
        {
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            // Only views with FunctionEnum LancioMargineCliente are matched. An open sales view of
            // the same model type is left alone.
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.LancioMargineCliente);
            if (funzAgt != null)
            {
                string title = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string label = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), ("'" + TranslateHelper.GetLabel("FunctionLancioMargine.MargineCliente") + "'"));
                string close = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string confirm = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                AlertPopUpViewModel alertModel = new AlertPopUpViewModel(title, label, close, confirm, 250, 400);
                PopUpManager.OpenPopUp(alertModel);
                alertModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // Confirm closes the open margin screen and rebuilds it with the new filters,
                // after the loading popup and a 200 ms pause.
                alertModel.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriStatisticaMargine_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            else
            {
                // With no free slot for LancioMargineCliente, the group's open screens are offered
                // for closing before the build.
                if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.LancioMargineCliente))
                {
                    List<FunctionViewModelBase> functions = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.LancioMargineCliente);
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioMargine.MargineCliente"), functions, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);
                        MessagingCenter.Send<List<FunctionViewModelBase>>((chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase)).ToList(), "CloseFunctionsOpenedByList");
                        await Task.Delay(200);
                        ApriStatisticaMargine_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                    });
                }
                else
                {
                    PopUpManager.OpenPopUpCaricamento("");

                    await Task.Delay(200);
                    ApriStatisticaMargine_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                }
                // As in the other entries, this is reached right after the group-close popup is
                // shown, before it is answered.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }


        /// <summary>
        /// Same as ApriStatisticaVenduto, except that the model is created with (false, true),
        /// takes the margin group and title labels and is tagged LancioMargineCliente. That tag is
        /// what the margin entry's open-screen lookup matches.
        /// </summary>
        private static void ApriStatisticaMargine_Cliente(
           List<Agente> listaAgenti,
           string codiceCli,
           string codiceArt,

           string CodiceMarca,
           string CodiceTipoTipologia,
           string CodiceTipologia,
           string CodiceGruppo,
           string CodiceStato,
           DateTime? DataIniz,
           DateTime? DataFine,
           string CodiceIndirizzo,
           CoppiaValori tipoPeriodo,
           bool isDataConsegna,
           int annoIniziale
        )
        {
            FunctionVendutoClienteViewModel function = new FunctionVendutoClienteViewModel(false, true)
            {
                Group = TranslateHelper.GetLabel("FunctionLancioMargine.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioMargine.MargineCliente"),
                FunctionEnum = IndicatoriFunzioniItemType.LancioMargineCliente,
            };
            // Same mapping as in the sales builder: the default -1 becomes year 0, and any other
            // value is passed through.
            int anno = 0;
            if (annoIniziale != -1)
                anno = annoIniziale;
            function.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, null, null, null, null, null, null, false, false, tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna, anno);
            function.LoadDatiFunzione();

            // The factory gets the same type name and flag as in the sales builder. The margin and
            // sales screens differ in the model bound to the view.
            ContentView view = OldViewFactory.GetViewFormTypeModel(function.GetType().ToString(), true);
            view.BindingContext = function;
            MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }






        #endregion
    }
}

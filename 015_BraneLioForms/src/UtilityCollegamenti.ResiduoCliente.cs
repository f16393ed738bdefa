/*
 * Handles taps on the client 'Ordinato', 'Residuo' and 'Saldato' links of the Collegamenti page by
 * opening the matching statistic function, pre-filtered on the client, article, classification,
 * period and year passed in. The three public entry points follow the same flow. They highlight
 * the optional button and look in MenuModel.FunzioniAperte for an open function of the same kind.
 * They then either ask to close that function, open directly when MenuModel reports a free slot,
 * or show a popup for choosing which functions of the group to close. Closing and opening are only
 * requested through MessagingCenter messages, so the subscribers to "CloseFunction",
 * "CloseFunctionsOpenedByList" and "OpenFunctionFromCollegamenti" do the actual work. The private
 * helpers build and load the view model, create its view and send it.
 */
using Login.BraneLio.Entity;
using BraneLio.Forms.MenuMvvm;
using static BraneLio.Forms.MenuMvvm.MenuView;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoCliente;
using BraneLio.Forms.StatisticheUtente.Saldato.StatSaldatoCliente;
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
        /// <summary>
        /// Funzione che viene eseguita alla pressione di 'Ordinato' dalla pagina Collegamenti
        /// </summary>
        /// <param name="bRiferimento">Bottone di riferimento eventuale (lo stesso che viene premuto), se non ce nè nessuno si passa null</param>
        public static async void ApriCollegamentoCliente_Ordinato(SuperButton bRiferimento, List<Agente> listaAgenti, string CodiceInternoCliente, string CodiceInternoArticolo, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo, string CodiceStato, DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, string CodiceIndirizzo, CoppiaValori tipoPeriodo, bool isDataConsegna, int annoIniziale = -1)
        {
            //Se ci sta il pulsante della funzione
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            //Controllo dove è aperta la funzione eventualmente
            FunctionViewModelBase funzAgt = null;
            // The search matches on FunctionEnum alone, so an open Ordinato Cliente filtered on a
            // different client still counts as open. If several instances matched, only the first
            // one found would be offered for closing.
            funzAgt = MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaOrdinatoCliente);
            //Se PRESENTE
            if (funzAgt != null)
            {
                string titleAlert = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                // The translated title, wrapped in single quotes, is the only argument given to
                // string.Format, so the label template may use {0} only. A {1} or higher
                // placeholder would make string.Format throw FormatException.
                string DescAlert = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioOrdinato.StatisticaOrdinatoCliente") + "'");
                string Cancel = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string Continua = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(titleAlert, DescAlert, Cancel, Continua, 250, 400);
                // The commands are assigned right after the popup is opened, in the same
                // synchronous run of this method.
                PopUpManager.OpenPopUp(alertPopUp);

                // Cancelling only closes the alert: the open function is left as it is, nothing
                // new is opened, and the highlight set above is not changed on this path.
                alertPopUp.CloseCommand = new Command((o) => PopUpManager.ClosePopUp());
                // The lambda captures funzAgt and every argument, so a later confirm closes the
                // function found at lookup time and opens with the original filter values.
                alertPopUp.ConfirmCommand = new Command(async (o) =>
                {
                    // Order matters here: the alert closes, then the close request for funzAgt is
                    // sent, and only then is the loading popup shown.
                    PopUpManager.ClosePopUp();
                    //Avviso al controllo che la funzione va chiusa
                    MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(funzAgt, true), "CloseFunction");

                    PopUpManager.OpenPopUpCaricamento("");
                    // The await yields to the UI loop so the loading popup can appear before the
                    // helper's synchronous loading and view creation run.
                    await Task.Delay(200);

                    //Apro la funzione
                    ApriStatisticaOrdinato_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                    // On this path the button goes back to white only after the function has been
                    // opened.
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            //Se NON presente
            else
            {
                //Verifico se c'è uno slot libero: 
                // -NO --->apro la pagina che me ne fa chiudere uno
                // -SI --->apro la pagina
                if (MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticaOrdinatoCliente))
                {
                    // With a free slot no choice is needed, so after the loading popup and the
                    // same 200 ms pause the function opens straight away.
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);

                    //Apro la funzione
                    ApriStatisticaOrdinato_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                }
                else
                {
                    // Collects the open functions in the same group as this kind; the popup below
                    // lets the user mark which of them to close.
                    List<FunctionViewModelBase> listFunction = MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticaOrdinatoCliente);
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioOrdinato.StatisticaOrdinatoCliente"), listFunction, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                    // Cancel only closes the choice popup, so no function is closed and nothing is
                    // opened.
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command((o) => PopUpManager.ClosePopUp());
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async (o) =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);
                        // Only entries marked IsSelectedForClosing are sent, unwrapped to their
                        // FunctionBase. If none are marked, an empty list is sent and the function
                        // below is still opened.
                        MessagingCenter.Send<List<FunctionViewModelBase>>(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        // This second pause sits between the close request and the open call, so
                        // the close message always goes out before the new function is created.
                        await Task.Delay(200);

                        ApriStatisticaOrdinato_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                    });
                }

                // The method does not await either popup, so this reset runs as soon as a branch
                // has set things up. In the no-slot case the button turns white while the choice
                // popup is still waiting for the user.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }

        //Metodo centralizzato perl'apertura della funzione di Ordinato Cliente
        private static void ApriStatisticaOrdinato_Cliente(List<Agente> listaAgenti, string codiceCli, string codiceArt, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo, string CodiceStato, DateTime? DataIniz, DateTime? DataFine, string CodiceIndirizzo, CoppiaValori tipoPeriodo, bool isDataConsegna, int annoIniziale)
        {
            // Ordinato and Residuo share FunctionStatisticaOrdinatoClienteViewModel, told apart by
            // the constructor flags (true, false) here and by FunctionEnum. That enum value is
            // what the public method's lookup in FunzioniAperte compares.
            FunctionStatisticaOrdinatoClienteViewModel funOrd = new FunctionStatisticaOrdinatoClienteViewModel(true, false) { Group = TranslateHelper.GetLabel("FunctionLancioOrdinato.Statistiche"), Title = TranslateHelper.GetLabel("FunctionLancioOrdinato.StatisticaOrdinatoCliente"), FunctionEnum = IndicatoriFunzioniItemType.StatisticaOrdinatoCliente };

            // -1, the default of annoIniziale, becomes 0 here. Any other value, 0 included, is
            // passed through unchanged, so passing 0 behaves the same as omitting the argument.
            int yearInt = 0;
            if (annoIniziale != -1)
                yearInt = annoIniziale;

            // The client code comes first. Six nulls and two false values fill filter slots this
            // link does not set. Then come the period type, the two dates, the article and
            // classification codes, the date flag and the year, in that order.
            funOrd.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, null, null, null, null, null, null, false, false, tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna, yearInt);

            // Loading runs after the filter panel has received its initial parameters, so the
            // first load already uses the client and period from the link.
            funOrd.LoadDatiFunzione();
            // The view is looked up by the view model's full type name. Ordinato and Residuo
            // therefore get the same view type, since both use the same class.
            var v = OldViewFactory.GetViewFormTypeModel(funOrd.GetType().ToString(), true);
            // The binding context is set before the message is sent, so the receiver gets a view
            // already bound to the loaded model.
            v.BindingContext = funOrd;
            // The view is only handed over as a message; showing it as an open function is left to
            // the "OpenFunctionFromCollegamenti" subscriber.
            MessagingCenter.Send<CurrentViewMessage>(new CurrentViewMessage(v), "OpenFunctionFromCollegamenti");
        }

        //======================================================================================================//

        /// <summary>
        /// Funzione che viene eseguita alla pressione di 'Residuo' dalla pagina Collegamenti
        /// </summary>
        /// <param name="bRiferimento">Bottone di riferimento eventuale (lo stesso che viene premuto), se non ce nè nessuno si passa null</param>
        public static async void ApriCollegamentoCliente_Residuo(SuperButton bRiferimento, List<Agente> listaAgenti, string CodiceInternoCliente, string CodiceInternoArticolo, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo, string CodiceStato, DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, string CodiceIndirizzo, CoppiaValori tipoPeriodo, bool isDataConsegna, int annoIniziale = -1)
        {
            //Se ci sta il pulsante della funzione
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            //Controllo dove è aperta la funzione eventualmente
            FunctionViewModelBase funzAgt = null;
            // Same flow as the Ordinato entry point, keyed on StatisticaResiduoCliente. The
            // lookup, slot check, group list and labels all use this kind, and
            // ApriStatisticaResiduo_Cliente is the helper that opens it.
            funzAgt = MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaResiduoCliente);
            //Se PRESENTE
            if (funzAgt != null)
            {
                string titleAlert = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                // The Residuo label supplies the quoted title inserted into the alert text.
                string DescAlert = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoCliente") + "'");
                string Cancel = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string Continua = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(titleAlert, DescAlert, Cancel, Continua, 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);

                // Cancel leaves the open Residuo function in place and leaves the button
                // highlighted.
                alertPopUp.CloseCommand = new Command((o) => PopUpManager.ClosePopUp());
                alertPopUp.ConfirmCommand = new Command(async (o) =>
                {
                    PopUpManager.ClosePopUp();
                    //Avviso al controllo che la funzione va chiusa
                    MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(funzAgt, true), "CloseFunction");

                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);

                    //Apro la funzione
                    ApriStatisticaResiduo_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                    // As in Ordinato, the button is reset only once the new function has been
                    // opened.
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            //Se NON presente
            else
            {
                //Verifico se c'è uno slot libero: 
                // -NO --->apro la pagina che me ne fa chiudere uno
                // -SI --->apro la pagina
                if (MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticaResiduoCliente))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);

                    //Apro la funzione
                    ApriStatisticaResiduo_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                }
                else
                {
                    // Lists the open functions grouped with StatisticaResiduoCliente for the user
                    // to choose from.
                    List<FunctionViewModelBase> listFunction = MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticaResiduoCliente);
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoCliente"), listFunction, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command((o) => PopUpManager.ClosePopUp());
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async (o) =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);
                        // Same selection rule as Ordinato: only marked entries are sent, and an
                        // empty selection still leads to opening the function.
                        MessagingCenter.Send<List<FunctionViewModelBase>>(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        await Task.Delay(200);

                        ApriStatisticaResiduo_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                    });
                }

                // Runs without waiting for the choice popup, as in the Ordinato method.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }

        //Metodo centralizzato perl'apertura della funzione di Residuo Cliente
        private static void ApriStatisticaResiduo_Cliente(List<Agente> listaAgenti, string codiceCli, string codiceArt, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo, string CodiceStato, DateTime? DataIniz, DateTime? DataFine, string CodiceIndirizzo, CoppiaValori tipoPeriodo, bool isDataConsegna, int annoIniziale)
        {
            // Same class as Ordinato with the flags swapped to (false, true). Because FunctionEnum
            // is StatisticaResiduoCliente, the Residuo lookup finds this instance separately from
            // an open Ordinato one.
            FunctionStatisticaOrdinatoClienteViewModel funOrd = new FunctionStatisticaOrdinatoClienteViewModel(false, true) { Group = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.Statistiche"), Title = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoCliente"), FunctionEnum = IndicatoriFunzioniItemType.StatisticaResiduoCliente };

            // -1 maps to 0, and every other year value is passed on as given.
            int yearInt = 0;
            if (annoIniziale != -1)
                yearInt = annoIniziale;

            funOrd.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, null, null, null, null, null, null, false, false, tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna, yearInt);
            // Loads with the parameters just set on the filter panel.
            funOrd.LoadDatiFunzione();
            var v = OldViewFactory.GetViewFormTypeModel(funOrd.GetType().ToString(), true);
            v.BindingContext = funOrd;
            // Sent with the same message key as the other two helpers, so one subscriber handles
            // all three kinds.
            MessagingCenter.Send<CurrentViewMessage>(new CurrentViewMessage(v), "OpenFunctionFromCollegamenti");
        }

        //======================================================================================================//

        /// <summary>
        /// Funzione che viene eseguita alla pressione di 'Saldato' dalla pagina Collegamenti
        /// </summary>
        /// <param name="bRiferimento">Bottone di riferimento eventuale (lo stesso che viene premuto), se non ce nè nessuno si passa null</param>
        public static async void ApriCollegamentoCliente_Saldato(SuperButton bRiferimento, List<Agente> listaAgenti, string CodiceInternoCliente, string CodiceInternoArticolo, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo, string CodiceStato, DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, string CodiceIndirizzo, CoppiaValori tipoPeriodo, bool isDataConsegna, int annoIniziale = -1)
        {
            //Se ci sta il pulsante della funzione
            if (bRiferimento != null)
                bRiferimento.FillColor = Color.FromHex("00A9E4");

            //Controllo dove è aperta la funzione eventualmente
            FunctionViewModelBase funzAgt = null;
            // Same flow again, keyed on SaldatoCliente, with ApriStatisticaSaldato_Cliente as the
            // helper that opens it.
            funzAgt = MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.SaldatoCliente);
            //Se PRESENTE
            if (funzAgt != null)
            {
                string titleAlert = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                // The Saldato label supplies the quoted title for the alert text.
                string DescAlert = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoCliente") + "'");
                string Cancel = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string Continua = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(titleAlert, DescAlert, Cancel, Continua, 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);

                alertPopUp.CloseCommand = new Command((o) => PopUpManager.ClosePopUp());
                alertPopUp.ConfirmCommand = new Command(async (o) =>
                {
                    PopUpManager.ClosePopUp();
                    //Avviso al controllo che la funzione va chiusa
                    MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(funzAgt, true), "CloseFunction");

                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);

                    //Apro la funzione
                    ApriStatisticaSaldato_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                    // The button is reset only after the Saldato function has been opened on this
                    // path.
                    if (bRiferimento != null)
                        bRiferimento.FillColor = Color.White;
                });
            }
            //Se NON presente
            else
            {
                //Verifico se c'è uno slot libero: 
                // -NO --->apro la pagina che me ne fa chiudere uno
                // -SI --->apro la pagina
                if (MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.SaldatoCliente))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);

                    //Apro la funzione
                    ApriStatisticaSaldato_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                }
                else
                {
                    // Lists the open functions grouped with SaldatoCliente for the user to choose
                    // from.
                    List<FunctionViewModelBase> listFunction = MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.SaldatoCliente);
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoCliente"), listFunction, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command((o) => PopUpManager.ClosePopUp());
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async (o) =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);
                        // Only marked entries are sent; with none marked the Saldato function is
                        // still opened below.
                        MessagingCenter.Send<List<FunctionViewModelBase>>(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        await Task.Delay(200);

                        ApriStatisticaSaldato_Cliente(listaAgenti, CodiceInternoCliente, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, CodiceIndirizzo, tipoPeriodo, isDataConsegna, annoIniziale);
                    });
                }

                // Runs right after either branch, without waiting for the choice popup.
                if (bRiferimento != null)
                    bRiferimento.FillColor = Color.White;
            }
        }

        //Metodo centralizzato perl'apertura della funzione di Saldato Cliente
        private static void ApriStatisticaSaldato_Cliente(List<Agente> listaAgenti, string codiceCli, string codiceArt, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo, string CodiceStato, DateTime? DataIniz, DateTime? DataFine, string CodiceIndirizzo, CoppiaValori tipoPeriodo, bool isDataConsegna, int annoIniziale)
        {
            // Saldato uses FunctionSaldatoClienteViewModel, built with no constructor arguments.
            // Its filter panel receives the same LoadParametriIniziali call as the other two
            // kinds.
            FunctionSaldatoClienteViewModel funOrd = new FunctionSaldatoClienteViewModel() { Group = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.Statistiche"), Title = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoCliente"), FunctionEnum = IndicatoriFunzioniItemType.SaldatoCliente };

            // -1 maps to 0, and every other year value is passed on unchanged.
            int yearInt = 0;
            if (annoIniziale != -1)
                yearInt = annoIniziale;

            funOrd.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, null, null, null, null, null, null, false, false, tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna, yearInt);

            funOrd.LoadDatiFunzione();
            // The view type is looked up from FunctionSaldatoClienteViewModel's full name, so it
            // differs from the one shared by Ordinato and Residuo.
            var v = OldViewFactory.GetViewFormTypeModel(funOrd.GetType().ToString(), true);
            v.BindingContext = funOrd;
            MessagingCenter.Send<CurrentViewMessage>(new CurrentViewMessage(v), "OpenFunctionFromCollegamenti");
        }
    }
}

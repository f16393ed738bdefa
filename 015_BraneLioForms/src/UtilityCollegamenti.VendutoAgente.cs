/*
 * Opens the agent sold, agent margin and agent ordered statistics as application functions from a
 * link button, carrying a full set of filter codes and a period into the new function. Each public
 * entry point tints the calling button and checks the menu model's open functions and free slots.
 * It then opens directly, asks to replace the instance already open, or asks which functions of
 * the same group to close first. The private builders create and load the view model, resolve its
 * view from the type name and post it. Opening and closing travel as MessagingCenter messages, so
 * their subscribers do the actual work.
 */
using System;
using System.Linq;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoAgente;
using BraneLio.Forms.StatisticheUtente.Venduto.StatAgente;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        #region Collegamenti Venduto Agente

        /// <summary>
        /// Entry point for the sold-per-agent link. Being async void, it cannot be awaited by
        /// callers, and an exception raised after its first await does not reach them. All codes,
        /// dates and the period pair are forwarded unchanged to ApriStatisticaVenduto_Agente, and
        /// none is checked for null here. The three branches below cover three cases: the function
        /// is already open, a slot is free, or the group has no free slot.
        /// </summary>
        public static async void ApriCollegamentoAgente_Venduto(SuperButton bRiferimento, string CodiceInternoAgente,
                                                                    string CodiceInternoCliente,
                                                                    string CodiceNazione, string CodiceRegione,
                                                                    string CodiceProvincia, string codiceZona,
                                                                    string codiceCategoriaStatistica,
                                                                    string codiceCategoriaAttivita,
                                                                    string CodiceInternoArticolo, string CodiceMarca,
                                                                    string CodiceTipoTipologia, string CodiceTipologia,
                                                                    string CodiceGruppo, string CodiceStato,
                                                                    DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo,
                                                                    Login.BraneLio.Entity.CoppiaValori tipoPeriodo)
        {
            // The button is tinted with a fixed hex color while the request is handled, and the
            // branches below set it back to white; a null button is skipped here and in every
            // later reset.
            if (bRiferimento != null) { bRiferimento.FillColor = Color.FromHex("00A9E4"); }

            // Matches open functions by enum value only. FirstOrDefault returns null when none is
            // open, so a non-null result means this statistic is already open and must be closed
            // before one with the new filters is opened.
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionVendutoAgente);
            if (funzAgt != null)
            {
                string titolo = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                // The localized message is a format string whose placeholder receives the function
                // title wrapped in single quotes, so a title X appears as 'X'.
                string messaggio = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoAgente") + "'");
                string testoAnnulla = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string testoConferma = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(titolo, messaggio, testoAnnulla, testoConferma, 250, 400);
                // The popup is shown before its commands are assigned; they are only invoked
                // later, when the user taps one of its buttons.
                PopUpManager.OpenPopUp(alertPopUp);
                alertPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // Confirm closes the alert and sends "CloseFunction" for the captured open
                // instance. Only after that does it show the loading popup and build the
                // replacement, so the close request always goes out before the new function
                // exists.
                alertPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    // The message carries the instance found above and true, and it is handled by
                    // whatever subscribes to the "CloseFunction" key.
                    MessagingCenter.Send(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    // The short pause yields to the UI loop so the loading popup can appear before
                    // the synchronous construction and data loading in the builder start.
                    await System.Threading.Tasks.Task.Delay(200);
                    ApriStatisticaVenduto_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato,
                                                              DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna: false);
                    // On this path the reset happens inside the confirm handler, after the new
                    // function has been built and posted.
                    if (bRiferimento != null) { bRiferimento.FillColor = Color.White; }
                });
            }
            else
            {
                // With no instance of this function open, the menu model decides whether the group
                // this enum belongs to still has room for another open function.
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionVendutoAgente))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    // Same pause as in the confirm handler, giving the loading popup a chance to
                    // render first.
                    await System.Threading.Tasks.Task.Delay(200);
                    ApriStatisticaVenduto_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato,
                                                              DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna: false);
                }
                else
                {
                    // With no free slot, the open functions of the same group are listed in a
                    // popup where the user marks which to close.
                    var funzioniAperteXGruppo = MenuView.MenuModel.GetFunzioniApertePerGruppo(Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionVendutoAgente);
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoAgente"), funzioniAperteXGruppo, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    // Confirm closes the selection popup and shows the loading popup, then sends
                    // the close request and opens the function, with a pause before each of those
                    // two steps.
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await System.Threading.Tasks.Task.Delay(200);
                        // Only entries flagged IsSelectedForClosing are sent, as a list of their
                        // FunctionBase objects. For example, three listed functions with two
                        // marked send a list of two. With none marked, an empty list is sent and
                        // the function is still opened below.
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        // The second pause separates the close request from the opening of the new
                        // function.
                        await System.Threading.Tasks.Task.Delay(200);
                        ApriStatisticaVenduto_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato,
                                                                  DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna: false);
                    });
                }
                // Reached as soon as the direct open finishes or the selection popup is shown,
                // because that popup's confirm handler runs later. On the selection path, the
                // button is therefore white again before the user confirms.
                if (bRiferimento != null) { bRiferimento.FillColor = Color.White; }
            }
        }

        /// <summary>
        /// Builds the sold-per-agent function and hands its view to the host. It is synchronous,
        /// and each caller shows a loading popup and pauses before calling it.
        /// </summary>
        private static void ApriStatisticaVenduto_Agente(string codiceAgt, string codiceCli,
                                                      string CodiceNazione, string CodiceRegione,
                                                      string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt, string CodiceMarca,
                                                      string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo, string CodiceStato,
                                                      DateTime? DataIniz, DateTime? DataFine, Login.BraneLio.Entity.CoppiaValori tipoPeriodo, bool isDataConsegna)

        {
            // The sold builder passes true, false, and the margin builder uses the same class with
            // false, true. Together with title, group and enum, these flags are what tell the two
            // statistics apart.
            FunctionVendutoAgenteViewModel funzVenduto = new FunctionVendutoAgenteViewModel(true, false);
            funzVenduto.Group = TranslateHelper.GetLabel("FunctionLancioVenduto.Statistiche");
            funzVenduto.Title = TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoAgente");
            // This value must match the enum searched in the entry point. Otherwise a later link
            // would not find this instance and would never offer to replace it.
            funzVenduto.FunctionEnum = Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionVendutoAgente;
            // The incoming codes become the filter panel's starting values. The panel opens with
            // no statistic by periods and no grid detail, at tab position 0, using the given
            // period pair and dates. The delivery-date flag is always false from the callers
            // shown.
            funzVenduto.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione,
                                                                                CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                                                                                isStatisticaDaPeriodi: false, isDettaglioDatatGriglia: false,
                                                                                tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia,
                                                                                CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna, positionTabVendutoMargine: 0);
            // Data is loaded before any view exists, so the view model is already populated when
            // it is bound below.
            funzVenduto.LoadDatiFunzione();

            // The view is resolved from the view model's full type name string, so renaming or
            // moving the class changes the key the factory receives.
            var contentviewToLoad = OldViewFactory.GetViewFormTypeModel(funzVenduto.GetType().ToString(), true);
            // Binding happens before sending, so the receiver of the message gets a view that is
            // already wired to its data.
            contentviewToLoad.BindingContext = funzVenduto;

            // Showing the view is left to the subscriber of "OpenFunctionFromCollegamenti"; this
            // method does not close the loading popup itself.
            MessagingCenter.Send(new CurrentViewMessage(contentviewToLoad), "OpenFunctionFromCollegamenti");
        }


        #endregion

        #region Collegamenti Margine Agente

        /// <summary>
        /// Margin-per-agent counterpart of the sold entry point. It makes the same three-way choice
        /// with the same message keys and delays, but matches on FunctionMargineAgente and uses the
        /// margin title in both popups.
        /// </summary>
        public static async void ApriCollegamentoAgente_Margine(SuperButton bRiferimento, string CodiceInternoAgente,
                                                                    string CodiceInternoCliente,
                                                                    string CodiceNazione, string CodiceRegione,
                                                                    string CodiceProvincia, string codiceZona,
                                                                    string codiceCategoriaStatistica,
                                                                    string codiceCategoriaAttivita,
                                                                    string CodiceInternoArticolo, string CodiceMarca,
                                                                    string CodiceTipoTipologia, string CodiceTipologia,
                                                                    string CodiceGruppo, string CodiceStato,
                                                                    DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo,
                                                                    Login.BraneLio.Entity.CoppiaValori tipoPeriodo)
        {
            if (bRiferimento != null) { bRiferimento.FillColor = Color.FromHex("00A9E4"); }

            // Only the margin enum is searched. An open sold-per-agent instance therefore never
            // triggers this replace prompt, even though both are built from the same view model
            // class.
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionMargineAgente);
            if (funzAgt != null)
            {
                string titolo = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string messaggio = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioMargine.MargineAgente") + "'");
                string testoAnnulla = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string testoConferma = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(titolo, messaggio, testoAnnulla, testoConferma, 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                alertPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // As in the sold path, the open margin instance is closed through "CloseFunction"
                // before the loading popup appears and the replacement is built.
                alertPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    MessagingCenter.Send(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200);
                    ApriStatisticaMargine_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato,
                                                                  DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna: false);
                    // The button is reset only after the replacement has been posted.
                    if (bRiferimento != null) { bRiferimento.FillColor = Color.White; }
                });
            }
            else
            {
                // Slot availability is checked against the margin enum, so the group considered is
                // the one the menu model assigns to that value.
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionMargineAgente))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200);
                    ApriStatisticaMargine_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato,
                                                                  DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna: false);
                }
                else
                {
                    var funzioniAperteXGruppo = MenuView.MenuModel.GetFunzioniApertePerGruppo(Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionMargineAgente);
                    // The selection popup is titled with the margin label and lists the open
                    // functions of the margin function's group.
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioMargine.MargineAgente"), funzioniAperteXGruppo, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await System.Threading.Tasks.Task.Delay(200);
                        // Sends the marked functions as one list, or an empty list when nothing is
                        // marked, followed by another pause before opening.
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        await System.Threading.Tasks.Task.Delay(200);
                        ApriStatisticaMargine_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato,
                                                                  DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna: false);
                    });
                }
                // As in the sold entry point, on the selection path this reset runs before the
                // user confirms.
                if (bRiferimento != null) { bRiferimento.FillColor = Color.White; }
            }
        }

        /// <summary>
        /// Builds the margin function from FunctionVendutoAgenteViewModel with the flags false,
        /// true and the margin group, title and enum. The filter setup and tab position 0 are the
        /// same as in the sold builder.
        /// </summary>
        private static void ApriStatisticaMargine_Agente(string codiceAgt, string codiceCli,
                                                      string CodiceNazione, string CodiceRegione,
                                                      string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt, string CodiceMarca,
                                                      string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo, string CodiceStato,
                                                      DateTime? DataIniz, DateTime? DataFine, Login.BraneLio.Entity.CoppiaValori tipoPeriodo, bool isDataConsegna)

        {
            FunctionVendutoAgenteViewModel funzVenduto = new FunctionVendutoAgenteViewModel(false, true);
            funzVenduto.Group = TranslateHelper.GetLabel("FunctionLancioMargine.Statistiche");
            funzVenduto.Title = TranslateHelper.GetLabel("FunctionLancioMargine.MargineAgente");
            // This enum is what ApriCollegamentoAgente_Margine searches for, and it keeps margin
            // and sold instances distinct in the open list.
            funzVenduto.FunctionEnum = Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionMargineAgente;
            funzVenduto.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione,
                                                                                CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                                                                                isStatisticaDaPeriodi: false, isDettaglioDatatGriglia: false,
                                                                                tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia,
                                                                                CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna, positionTabVendutoMargine: 0);
            // Loads data with the filters just set, before the view is resolved.
            funzVenduto.LoadDatiFunzione();

            // The type name matches the sold builder's, so both statistics resolve to the same
            // view and differ only in their bound view model.
            var contentviewToLoad = OldViewFactory.GetViewFormTypeModel(funzVenduto.GetType().ToString(), true);
            contentviewToLoad.BindingContext = funzVenduto;

            // Posted with the same message key as the other builders, so one subscriber opens all
            // three statistics.
            MessagingCenter.Send(new CurrentViewMessage(contentviewToLoad), "OpenFunctionFromCollegamenti");
        }

        #endregion

        #region Collegamenti Ordinato Agente

        /// <summary>
        /// Ordered-per-agent counterpart of the sold entry point. It matches on
        /// FunctionOrdinatoAgente, uses the ordered title in both popups and opens through
        /// ApriStatisticaOrdinato_Agente.
        /// </summary>
        public static async void ApriCollegamentoAgente_Ordinato(SuperButton bRiferimento, string CodiceInternoAgente,
                                                                    string CodiceInternoCliente,
                                                                    string CodiceNazione, string CodiceRegione,
                                                                    string CodiceProvincia, string codiceZona,
                                                                    string codiceCategoriaStatistica,
                                                                    string codiceCategoriaAttivita,
                                                                    string CodiceInternoArticolo, string CodiceMarca,
                                                                    string CodiceTipoTipologia, string CodiceTipologia,
                                                                    string CodiceGruppo, string CodiceStato,
                                                                    DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo,
                                                                    Login.BraneLio.Entity.CoppiaValori tipoPeriodo)
        {
            if (bRiferimento != null) { bRiferimento.FillColor = Color.FromHex("00A9E4"); }

            // Searches the open functions for the ordered enum; a non-null result leads to the
            // replace prompt below.
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionOrdinatoAgente);
            if (funzAgt != null)
            {
                string titolo = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string messaggio = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioOrdinato.StatisticaOrdinatoAgente") + "'");
                string testoAnnulla = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string testoConferma = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(titolo, messaggio, testoAnnulla, testoConferma, 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                alertPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // On confirm, the open ordered instance is closed first; then the loading popup,
                // the pause and the new function follow in that order.
                alertPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    MessagingCenter.Send(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200);
                    ApriStatisticaOrdinato_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato,
                                                                  DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna: false);
                    // The reset on this path waits until the replacement has been posted.
                    if (bRiferimento != null) { bRiferimento.FillColor = Color.White; }
                });
            }
            else
            {
                // The free-slot check uses the ordered enum, so the group considered is the one
                // the menu model assigns to that value.
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionOrdinatoAgente))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(200);
                    ApriStatisticaOrdinato_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato,
                                                                  DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna: false);
                }
                else
                {
                    var funzioniAperteXGruppo = MenuView.MenuModel.GetFunzioniApertePerGruppo(Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionOrdinatoAgente);
                    // The selection popup carries the ordered title and the same numeric arguments
                    // as the other two selection popups.
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioOrdinato.StatisticaOrdinatoAgente"), funzioniAperteXGruppo, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await System.Threading.Tasks.Task.Delay(200);
                        // Sends the marked functions, possibly none, as a single list of
                        // FunctionBase objects to "CloseFunctionsOpenedByList".
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        await System.Threading.Tasks.Task.Delay(200);
                        ApriStatisticaOrdinato_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato,
                                                                  DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna: false);
                    });
                }
                // On the selection path this reset runs as soon as the popup is shown, before the
                // user's confirmation.
                if (bRiferimento != null) { bRiferimento.FillColor = Color.White; }
            }
        }

        /// <summary>
        /// Builds the ordered-per-agent function from FunctionStatisticaOrdinatoAgenteViewModel
        /// with flags true, false. Its labels, enum and view type are separate from the sold and
        /// margin ones, but the filter call has the same shape.
        /// </summary>
        private static void ApriStatisticaOrdinato_Agente(string codiceAgt, string codiceCli,
                                                      string CodiceNazione, string CodiceRegione,
                                                      string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt, string CodiceMarca,
                                                      string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo, string CodiceStato,
                                                      DateTime? DataIniz, DateTime? DataFine, Login.BraneLio.Entity.CoppiaValori tipoPeriodo, bool isDataConsegna)

        {
            FunctionStatisticaOrdinatoAgenteViewModel funzOrdinato = new FunctionStatisticaOrdinatoAgenteViewModel(true, false);
            funzOrdinato.Group = TranslateHelper.GetLabel("FunctionLancioOrdinato.Statistiche");
            funzOrdinato.Title = TranslateHelper.GetLabel("FunctionLancioOrdinato.StatisticaOrdinatoAgente");
            // This is the value the ordered entry point matches on, so a later link finds this
            // instance and offers to replace it.
            funzOrdinato.FunctionEnum = Login.BraneLio.Entity.IndicatoriFunzioniItemType.FunctionOrdinatoAgente;
            // The filters start the same way as in the other builders: no statistic by periods, no
            // grid detail, tab position 0, and the delivery-date flag as passed, which is false
            // from the caller.
            funzOrdinato.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione,
                                                                                CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                                                                                isStatisticaDaPeriodi: false, isDettaglioDatatGriglia: false,
                                                                                tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia,
                                                                                CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna, positionTabVendutoMargine: 0);
            // Data is loaded before the view is resolved, so binding below shows an already
            // populated model.
            funzOrdinato.LoadDatiFunzione();

            // This type name differs from the sold and margin builders', so the factory receives a
            // different key for the ordered view.
            var contentviewToLoad = OldViewFactory.GetViewFormTypeModel(funzOrdinato.GetType().ToString(), true);
            contentviewToLoad.BindingContext = funzOrdinato;

            // Sent with the same "OpenFunctionFromCollegamenti" key, so its subscriber opens the
            // ordered view just as it opens the sold and margin views.
            MessagingCenter.Send(new CurrentViewMessage(contentviewToLoad), "OpenFunctionFromCollegamenti");
        }

        #endregion
    }
}

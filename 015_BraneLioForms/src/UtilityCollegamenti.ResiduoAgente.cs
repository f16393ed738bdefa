/*
 * Opens agent-level linked functions (residual statistics, settled statistics and document
 * history) from a caller's button, passing on a full set of filter codes and a period. Each public
 * entry point highlights the button and then checks the shared MenuView.MenuModel. If a function
 * of the same kind is already open, it asks the user to close it. If the group has no free slot,
 * it lets the user pick open functions to close. Otherwise it opens the function directly. Closing
 * and showing are requested through MessagingCenter messages, while the private builders create
 * the view model, load its filters and data, resolve a view by the model's type name and send it
 * on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoAgente;
using Login.BraneLio.Entity;
using BraneLio.Forms.StatisticheUtente.Saldato.StatSaldatoAgente;
using Login.BraneLio;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        #region Residuo Agente
        /// <summary>
        /// Entry point for the residual-statistics link. It is async void, so callers cannot await
        /// it: control returns to them at its first await or once a popup has been wired. Every
        /// filter argument is passed unchanged to ApriStatisticaResiduo_Agente, with isDataConsegna
        /// fixed to false.
        /// </summary>
        public static async void ApriCollegamentoAgente_Residuo(SuperButton bRiferimento, string CodiceInternoAgente, string CodiceInternoCliente, string CodiceNazione, string CodiceRegione, string CodiceProvincia,
        string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string CodiceInternoArticolo, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo,
        string CodiceStato, DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, CoppiaValori tipoPeriodo)
        {
            // Highlights the caller's button while the link is handled. With a null button, every
            // color change in this method is skipped.
            if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.FromHex("00A9E4");

            // Looks for an open residual-statistics function by its FunctionEnum. Only the first
            // match is taken, so only that instance is closed on confirm.
            var funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaResiduoAgente);
            if (funzAgt != null)
            {
                string titolo = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string messaggio = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoAgente")+"'");
                string txtNo = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string txtYes = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                // Two-button alert. CloseCommand only dismisses it, while ConfirmCommand closes
                // the existing function and opens a fresh one with the new filters.
                AlertPopUpViewModel viewPopUp = new AlertPopUpViewModel(titolo, messaggio, txtNo, txtYes, 250, 400);
                PopUpManager.OpenPopUp(viewPopUp);
                // Cancelling only closes the popup: nothing is opened, and this command leaves the
                // button highlighted.
                viewPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                viewPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    // The found instance is sent in a CloseFunction message before the new view
                    // model is built. The close itself is done by whoever receives that message.
                    MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento();
                    // The loading popup is shown first, and awaiting 200 ms returns control to the
                    // UI loop so it can appear before the builder loads data on this thread.
                    await Task.Delay(200);
                    ApriStatisticaResiduo_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                    CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, false);
                    // In this branch the button is reset only here, inside the confirm handler,
                    // because the else branch's reset below does not run for it.
                    if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.White;
                });
            }
            else
            {
                // No open instance exists, so the menu model is asked whether this function's
                // group still has a free slot for another open function.
                bool isDisp = MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticaResiduoAgente);
                if (!isDisp)
                {
                    // The group is full, so the popup lists the open functions of the same group
                    // and the user chooses which ones to close to make room.
                    var funzioniAperteXFunzioneDaAprire = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticaResiduoAgente);
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoAgente"), funzioniAperteXFunzioneDaAprire, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Xamarin.Forms.Command(PopUpManager.ClosePopUp);
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Xamarin.Forms.Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento();
                        await Task.Delay(200);
                        // Only entries marked IsSelectedForClosing are sent, as their FunctionBase
                        // objects, in a single CloseFunctionsOpenedByList message. If nothing is
                        // selected, an empty list goes out and the new function is still opened.
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        // A second 200 ms pause separates the close request from building and
                        // sending the new function.
                        await Task.Delay(200);
                        ApriStatisticaResiduo_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                        CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, false);
                    });
                }
                else
                {
                    // A slot is free, so the function opens straight away behind the loading
                    // popup.
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(200);
                    ApriStatisticaResiduo_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                    CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, false);
                }
                // Runs after both branches of the slot check. In the no-slot branch it follows
                // immediately after the selection popup is set up, so the button is reset before
                // the user confirms.
                if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.White;
            }
        }

        /// <summary>
        /// Builds and shows the residual statistics for an agent, using
        /// FunctionStatisticaOrdinatoAgenteViewModel with a residual-specific FunctionEnum, group
        /// and title.
        /// </summary>
        private static void ApriStatisticaResiduo_Agente(string codiceAgt, string codiceCli, string CodiceNazione, string CodiceRegione, string CodiceProvincia,
        string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia,
        string CodiceGruppo, string CodiceStato, DateTime? DataIniz, DateTime? DataFine, CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            // The FunctionEnum set here is the value the FunzioniAperte lookup in the entry point
            // matches, which is how a later link finds this function already open.
            var function = new FunctionStatisticaOrdinatoAgenteViewModel(false, true)
            {
                Group = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoAgente"),
                FunctionEnum = IndicatoriFunzioniItemType.StatisticaResiduoAgente
            };
            // Filters are loaded before LoadDatiFunzione, so the data load uses the link's codes,
            // period type and dates. The two false flags and the trailing 0 are the same for every
            // link in this class.
            function.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
            false, false, tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna, 0);
            function.LoadDatiFunzione();

            // The view is resolved from the model's full type name, not from the FunctionEnum, so
            // residual statistics get whatever view the factory maps to
            // FunctionStatisticaOrdinatoAgenteViewModel.
            ContentView contentVe = OldViewFactory.GetViewFormTypeModel(function.GetType().ToString(), true);
            contentVe.BindingContext = function;
            // The view, with its binding context already set, is handed to the receiver of
            // OpenFunctionFromCollegamenti, which does the actual showing.
            MessagingCenter.Send<CurrentViewMessage>(new CurrentViewMessage(contentVe), "OpenFunctionFromCollegamenti");
        }
        #endregion

        #region Saldato Agente
        /// <summary>
        /// Same flow as the residual entry point, but for settled statistics: the open check, the
        /// slot check and both popups key on StatisticaSaldatoAgente.
        /// </summary>
        public static async void ApriCollegamentoAgente_Saldato(SuperButton bRiferimento, string CodiceInternoAgente, string CodiceInternoCliente, string CodiceNazione, string CodiceRegione, string CodiceProvincia,
        string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string CodiceInternoArticolo, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia, string CodiceGruppo,
        string CodiceStato, DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, CoppiaValori tipoPeriodo)
        {
            if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.FromHex("00A9E4");

            // Only the first open settled-statistics function is found and offered for closing.
            var funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaSaldatoAgente);
            if (funzAgt != null)
            {
                string titolo = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string messaggio = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoAgente") +"'");
                string txtNo = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string txtYes = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                AlertPopUpViewModel viewPopUp = new AlertPopUpViewModel(titolo, messaggio, txtNo, txtYes, 250, 400);
                PopUpManager.OpenPopUp(viewPopUp);
                viewPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // On confirm, the old instance is closed by message, the loading popup is shown,
                // and after 200 ms the settled statistics are rebuilt with the new filters.
                viewPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(200);
                    ApriStatisticaSaldato_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                      CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, false);
                    // As in the residual link, this is the only reset of the button in the
                    // already-open branch.
                    if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.White;
                });
            }
            else
            {
                bool isDisp = MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticaSaldatoAgente);
                if (!isDisp)
                {
                    var funzioniAperteXFunzioneDaAprire = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticaSaldatoAgente);
                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoAgente"), funzioniAperteXFunzioneDaAprire, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Xamarin.Forms.Command(PopUpManager.ClosePopUp);
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Xamarin.Forms.Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento();
                        await Task.Delay(200);
                        // An empty selection still sends the message and then opens the settled
                        // statistics.
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                        await Task.Delay(200);
                        ApriStatisticaSaldato_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                          CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, false);
                    });
                }
                else
                {
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(200);
                    ApriStatisticaSaldato_Agente(CodiceInternoAgente, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
          CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, false);
                }
                // In the no-slot branch this runs as soon as the selection popup is wired, before
                // any choice is made.
                if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.White;
            }
        }

        /// <summary>
        /// Builder for settled statistics. It creates FunctionSaldatoAgenteViewModel with its
        /// parameterless constructor, then loads filters, loads data and sends the view in the same
        /// order as the residual builder.
        /// </summary>
        private static void ApriStatisticaSaldato_Agente(string codiceAgt, string codiceCli, string CodiceNazione, string CodiceRegione, string CodiceProvincia,
           string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia,
           string CodiceGruppo, string CodiceStato, DateTime? DataIniz, DateTime? DataFine, CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            // This FunctionEnum is what the entry point's FunzioniAperte lookup matches on.
            var function = new FunctionSaldatoAgenteViewModel
            {
                Group = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoAgente"),
                FunctionEnum = IndicatoriFunzioniItemType.StatisticaSaldatoAgente
            };
            // Filters go in before the data load. isDataConsegna arrives as false from every call
            // in this class.
            function.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
            false, false, tipoPeriodo, DataIniz, DataFine, codiceArt, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, isDataConsegna, 0);
            function.LoadDatiFunzione();

            // The view comes from FunctionSaldatoAgenteViewModel's type name and is bound to the
            // model before being sent for display.
            ContentView contentVe = OldViewFactory.GetViewFormTypeModel(function.GetType().ToString(), true);
            contentVe.BindingContext = function;
            MessagingCenter.Send<CurrentViewMessage>(new CurrentViewMessage(contentVe), "OpenFunctionFromCollegamenti");
        }
        #endregion

        #region GestDoc Agente
        /// <summary>
        /// Document-history link. Unlike the two statistics links, it takes no period type, and
        /// before any open check it refuses a period that lies wholly before the data window set by
        /// NrGiorniXDocCliente.
        /// </summary>
        public static async void ApriCollegamentoAgente_GestDocumenti(SuperButton bRiferimento, string CodiceInternoAgente, string CodiceInternoCliente, string nazioneS, string regioneS, string provinciaS,
            string zonaS, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string CodiceInternoArticolo, string CodiceMarca, string CodiceTipoTipologia, string CodiceTipologia,
            string CodiceGruppo, string CodiceStato, DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo)
        {
            if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.FromHex("00A9E4");

            //metto il check sulla data selezionata
            int numGiorniIndietroDatiDisponibili = Ambiente.ambienteCorrente.ParametriDAL.NrGiorniXDocCliente;
            // Both dates must be set, and both must fall on or before midnight of today minus N
            // days, for the period to be refused. With N = 30, a period ending 31 days ago is
            // refused, while one starting 40 days ago and ending 10 days ago passes because its
            // end is inside the window. If either date is null, the check is skipped.
            if (DataInizioPeriodo != null && DataFinePeriodo != null && DataInizioPeriodo <= DateTime.Now.AddDays(-numGiorniIndietroDatiDisponibili).Date && DataFinePeriodo <= DateTime.Now.AddDays(-numGiorniIndietroDatiDisponibili).Date)
            {
                string titolo = TranslateHelper.GetLabel("PopUpMessaggioView.titolo_msgRangeDataDoc");
                // The message shows the first available day and today as dd/MM/yy. Both are
                // recomputed from DateTime.Now, with the time of day dropped only by the format.
                string testo = string.Format(TranslateHelper.GetLabel("PopUpMessaggioView.testo_msgRangeDataDoc"), DateTime.Now.AddDays(-numGiorniIndietroDatiDisponibili).ToString("dd/MM/yy"), DateTime.Now.ToString("dd/MM/yy"));
                string txtSi = TranslateHelper.GetLabel("PopUpMessaggioView.conferma_msgRangeDataDoc");
                // Single-button notice. No function is opened in this branch, and only the confirm
                // command resets the button.
                AlertPopUpViewModel viewPopUp = new AlertPopUpViewModel(titolo, testo, txtSi, 250, 400);
                PopUpManager.OpenPopUp(viewPopUp);
                viewPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                viewPopUp.ConfirmCommand = new Command(() => {
                    PopUpManager.ClosePopUp();
                    if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.White;
                });
            }
            else
            {
                // The open check keys on ListaStoricoDocumentiA, and the alert names the function
                // through the LateralPanelView.Documenti label.
                var funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.ListaStoricoDocumentiA);
                if (funzAgt != null)
                {
                    string titolo = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                    string messaggio = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"), "'" + TranslateHelper.GetLabel("LateralPanelView.Documenti") + "'");
                    string txtNo = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                    string txtYes = TranslateHelper.GetLabel("PopUpAlert.Conferma");
                    AlertPopUpViewModel viewPopUp = new AlertPopUpViewModel(titolo, messaggio, txtNo, txtYes, 250, 400);
                    PopUpManager.OpenPopUp(viewPopUp);
                    viewPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    viewPopUp.ConfirmCommand = new Command(async () =>
                    {
                        //chiudo solo la funzione attiva della function dello storico
                        PopUpManager.ClosePopUp();
                        MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                        PopUpManager.OpenPopUpCaricamento();
                        // The pause lets the loading popup appear before ApriGestDocumenti_Agente
                        // runs with the new filters.
                        await Task.Delay(200);
                        ApriGestDocumenti_Agente(CodiceInternoAgente, CodiceInternoCliente, nazioneS, regioneS, provinciaS, zonaS, codiceCategoriaStatistica, codiceCategoriaAttivita,
                            CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo);
                        // As in the statistics links, the button is reset here only for this
                        // confirm path.
                        if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.White;
                    });
                }
                else
                {
                    // No document history is open, so the slot check decides between the selection
                    // popup and a direct open.
                    bool isDisp = MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.ListaStoricoDocumentiA);
                    if (!isDisp)
                    {
                        var funzioniAperteXFunzioneDaAprire = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.ListaStoricoDocumentiA);
                        // The selection popup's title uses the LateralPanelView.Tutti label
                        // instead of this function's own name.
                        ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(TranslateHelper.GetLabel("LateralPanelView.Tutti"), funzioniAperteXFunzioneDaAprire, 500, 450);
                        PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                        chiusuraFunzioniXGruppoPopUp.CloseCommand = new Xamarin.Forms.Command(PopUpManager.ClosePopUp);
                        chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Xamarin.Forms.Command(async () =>
                        {
                            PopUpManager.ClosePopUp();
                            PopUpManager.OpenPopUpCaricamento();
                            await Task.Delay(200);
                            // As in the statistics links, an empty selection still leads to
                            // opening the document list after the second pause.
                            MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                            await Task.Delay(200);
                            ApriGestDocumenti_Agente(CodiceInternoAgente, CodiceInternoCliente, nazioneS, regioneS, provinciaS, zonaS, codiceCategoriaStatistica, codiceCategoriaAttivita,
                              CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo);
                        });
                    }
                    else
                    {
                        // A slot is free, so the document list opens directly after the loading
                        // popup has had 200 ms to show.
                        PopUpManager.OpenPopUpCaricamento();
                        await Task.Delay(200);
                        ApriGestDocumenti_Agente(CodiceInternoAgente, CodiceInternoCliente, nazioneS, regioneS, provinciaS, zonaS, codiceCategoriaStatistica, codiceCategoriaAttivita,
                              CodiceInternoArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato, DataInizioPeriodo, DataFinePeriodo);
                    }
                    // In the no-slot branch, this reset runs right after the selection popup is
                    // set up and does not wait for the user's choice.
                    if (bRiferimento != null) bRiferimento.FillColor = Xamarin.Forms.Color.White;
                }
            }
        }
        #endregion
    }
}

/*
 * Opens the screens and popups reachable from an article's link buttons. The methods that open a
 * full function (the "saldato" article statistic and the all-documents list) first check the open
 * functions in MenuView.MenuModel. If a function of the same kind is already open, the user
 * confirms closing it. If no slot is free, the user picks which functions of the group to close.
 * Then a loading popup is shown, a short delay yields to the UI loop, and a private builder
 * creates the view model, sets its filters, builds the view and announces it through
 * MessagingCenter. The other methods look up the Articolo by its internal code and open a popup,
 * wiring its close command or event to PopUpManager.ClosePopUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Login.BraneLio;
using Login.BraneLio.Entity;

using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.AlternativiAccessori;
using BraneLio.Forms.CataloghiMvvm;
using BraneLio.Forms.StatisticheUtente.Saldato.StatSaldatoArticolo;
using BraneLio.Forms.GestioneDocumenti.Documenti.Tutti;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        #region STATISTICA SALDATO

        /// <summary>
        /// Callers cannot await this method because it is async void; it returns to them at the
        /// first await or once a confirmation popup is shown. It takes one of three branches:
        /// confirm closing the already-open statistic, choose functions to close when no slot is
        /// free, or open directly. Every filter argument is forwarded unchanged to
        /// ApriStatisticaSaldato_Articolo.
        /// </summary>
        public static async void ApriCollegamentoArticolo_Saldato(SuperButton bRiferimento, List<Agente> listaAgenti, string codiceInternoCliente, string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceInternoArticolo, DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo, CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            // The button is tinted while the link is being handled and set back to white in each
            // branch that opens the function.
            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.FromHex("00A9E4");
            }

            // FirstOrDefault returns null when no StatisticaSaldato_Articolo function is open,
            // which selects the else branch below.
            FunctionViewModelBase funzAgt = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaSaldato_Articolo);

            if (funzAgt != null)
            {
                string labelTitle = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                string labelContent = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"),
                    "\'" + TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoArticolo") + "\'");
                string labelAnnulla = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                string labelConferma = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                AlertPopUpViewModel popUp = new AlertPopUpViewModel(labelTitle, labelContent, labelAnnulla, labelConferma, 250, 400);

                PopUpManager.OpenPopUp(popUp);
                // Cancelling only closes the alert, so the open function is kept and the button
                // keeps the tint set at the start.
                popUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                popUp.ConfirmCommand = new Command(
                    async () => {
                        PopUpManager.ClosePopUp();

                        // The existing instance is closed by message before the new one is built,
                        // so only one function of this kind stays open through this path.
                        MessagingCenter.Send(new CurrentModelMessage(funzAgt, true), "CloseFunction");
                        PopUpManager.OpenPopUpCaricamento("");
                        // Awaiting the delay hands control back to the UI loop for 200 ms, so the
                        // loading popup and the close handlers get a turn before the synchronous
                        // build that follows.
                        await Task.Delay(200);

                        ApriStatisticaSaldato_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);
                        if (bRiferimento != null)
                        {
                            bRiferimento.FillColor = Color.White;
                        }
                    });
            }
            else
            {
                // This branch handles the case where no slot is free for this function type, so
                // the user must free one before the statistic can open.
                if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.StatisticaSaldato_Articolo))
                {
                    List<FunctionViewModelBase> listFunzioniGruppo = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.StatisticaSaldato_Articolo);

                    ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp =
                            new ChiusuraFunzioniXGruppoPopUpViewModel(
                                TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoArticolo"),
                                listFunzioniGruppo, 500, 450);

                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(
                        async () => {
                            PopUpManager.ClosePopUp();
                            PopUpManager.OpenPopUpCaricamento("");
                            await Task.Delay(200);

                            // Only entries the user ticked are closed. If none are ticked, an
                            // empty list is sent and the statistic still opens.
                            List<FunctionViewModelBase> listAllToClose =
                                chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList();

                            MessagingCenter.Send(listAllToClose, "CloseFunctionsOpenedByList");
                            // A second 200 ms yield separates the close message from the opening
                            // of the new function.
                            await Task.Delay(200);
                            ApriStatisticaSaldato_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);
                        });
                }
                else
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(200);
                    ApriStatisticaSaldato_Articolo(listaAgenti, codiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, codiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo, tipoPeriodo, isDataConsegna);
                }

                // In the no-slot branch this runs as soon as the selection popup is shown, before
                // the user confirms. In the free-slot branch it runs after the function has been
                // opened.
                if (bRiferimento != null)
                {
                    bRiferimento.FillColor = Color.White;
                }
            }
        }

        /// <summary>
        /// Builds the statistic view model, then loads its initial filter parameters by position.
        /// The two false flags, the run of nulls and the article code must keep the order
        /// LoadParametriIniziali expects. Data is loaded only after the filters are set, so the
        /// first load uses them.
        /// </summary>
        private static void ApriStatisticaSaldato_Articolo(List<Agente> lAgenti, string codiceCli, string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt, DateTime? DataIniz, DateTime? DataFine, CoppiaValori tipoPeriodo, bool isDataConsegna)
        {
            FunctionSaldatoArticoloViewModel funct = new FunctionSaldatoArticoloViewModel()
            {
                Group = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoArticolo"),
                FunctionEnum = IndicatoriFunzioniItemType.StatisticaSaldato_Articolo
            };

            funct.PannelloParametriFiltro.LoadParametriIniziali(codiceCli, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, false, false, tipoPeriodo, DataIniz, DataFine, codiceArt, null, null, null, null, null, isDataConsegna);
            funct.LoadDatiFunzione();

            // The view is resolved from the model's full type name, so a renamed or moved view
            // model type changes which view the factory finds.
            ContentView view = OldViewFactory.GetViewFormTypeModel(funct.GetType().ToString(), true);
            view.BindingContext = funct;

            // Whoever handles "OpenFunctionFromCollegamenti" is responsible for placing the view;
            // this method only builds it and sends it.
            MessagingCenter.Send<CurrentViewMessage>(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }

        #endregion


        #region GESTIONE DOCUMENTI

        /// <summary>
        /// Follows the same three-branch flow as the statistic link, targeting Documenti_Tutti. It
        /// first checks whether the requested period lies entirely before the allowed document
        /// window.
        /// </summary>
        public static async void ApriCollegamentoArticolo_GestDocumenti(SuperButton bRiferimento, List<Agente> listaAgenti, string CodiceInternoCliente, string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string CodiceInternoArticolo, DateTime? DataInizioPeriodo, DateTime? DataFinePeriodo)
        {
            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.FromHex("00A9E4");
            }

            // NrGiorniXDocCliente is the number of days back from today that documents may be
            // opened from this link.
            var nrGiorniXDocCliente = Ambiente.ambienteCorrente.ParametriDAL.NrGiorniXDocCliente;
            // The link is refused only when both dates are present and both fall on or before
            // midnight N days ago. With N = 30, a period ending at midnight exactly 30 days ago is
            // refused, while one ending 29 days ago passes even if it starts earlier. A null date
            // skips the check.
            if (DataInizioPeriodo != null && DataFinePeriodo != null && DataInizioPeriodo <= DateTime.Now.AddDays(-nrGiorniXDocCliente).Date && DataFinePeriodo <= DateTime.Now.AddDays(-nrGiorniXDocCliente).Date)
            {
                //Messaggio dell'avviso che va oltre i giorni consentiti
                var titoloMessaggio = TranslateHelper.GetLabel("PopUpMessaggioView.titolo_msgRangeDataDoc");
                // The message shows the oldest allowed date and today in dd/MM/yy form, filling
                // the two placeholders of the translated text.
                var testoMessaggio = string.Format(TranslateHelper.GetLabel("PopUpMessaggioView.testo_msgRangeDataDoc"), DateTime.Now.AddDays(-nrGiorniXDocCliente).ToString("dd/MM/yy"), DateTime.Now.ToString("dd/MM/yy"));
                var btnConfermaMessaggio = TranslateHelper.GetLabel("PopUpMessaggioView.conferma_msgRangeDataDoc");
                // This overload takes a single button label, so the alert only offers a
                // confirmation.
                AlertPopUpViewModel PopUpAlertStampaPdf = new AlertPopUpViewModel(titoloMessaggio, testoMessaggio, btnConfermaMessaggio, 250, 400);
                PopUpManager.OpenPopUp(PopUpAlertStampaPdf);

                // Closing through CloseCommand leaves the button tinted; only ConfirmCommand sets
                // it back to white.
                PopUpAlertStampaPdf.CloseCommand = new Command(() => { PopUpManager.ClosePopUp(); });
                PopUpAlertStampaPdf.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    if (bRiferimento != null)
                    {
                        bRiferimento.FillColor = Color.White;
                    }
                });
            }
            else
            {
                // FirstOrDefault returns null when no Documenti_Tutti function is open.
                FunctionViewModelBase function = MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.Documenti_Tutti);

                if (function != null)
                {
                    string labelTitle = TranslateHelper.GetLabel("PopUpAlert.Attenzione");
                    string labelContent = string.Format(TranslateHelper.GetLabel("PopUpAlert.LaFunzioneRisultaAperta"),
                        "\'" + TranslateHelper.GetLabel("LateralPanelView.Documenti") + "\'");

                    string labelAnnulla = TranslateHelper.GetLabel("PopUpAlert.Annulla");
                    string labelConferma = TranslateHelper.GetLabel("PopUpAlert.Conferma");

                    AlertPopUpViewModel popUp = new AlertPopUpViewModel(labelTitle, labelContent, labelAnnulla, labelConferma, 250, 400);

                    PopUpManager.OpenPopUp(popUp);
                    popUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    popUp.ConfirmCommand = new Command(
                        async () =>
                        {
                            PopUpManager.ClosePopUp();

                            // Closes the already-open documents function before the new one is
                            // built, as in the statistic path.
                            MessagingCenter.Send(new CurrentModelMessage(function, true), "CloseFunction");
                            PopUpManager.OpenPopUpCaricamento("");
                            // Yields for 200 ms so the loading popup and the close handling run
                            // before the synchronous build.
                            await Task.Delay(200);

                            ApriGestDocumenti_Articolo(listaAgenti, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo);
                            if (bRiferimento != null)
                            {
                                bRiferimento.FillColor = Color.White;
                            }
                        });
                }
                else
                {
                    // No free slot for Documenti_Tutti, so the user chooses which functions of the
                    // group to close.
                    if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.Documenti_Tutti))
                    {
                        List<FunctionViewModelBase> listFunzioniGruppo = MenuView.MenuModel.GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType.Documenti_Tutti);

                        ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp =
                                new ChiusuraFunzioniXGruppoPopUpViewModel(
                                    TranslateHelper.GetLabel("LateralPanelView.Tutti"),
                                    listFunzioniGruppo, 500, 450);

                        PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                        chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                        chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(
                            async () => {
                                PopUpManager.ClosePopUp();
                                PopUpManager.OpenPopUpCaricamento("");
                                await Task.Delay(200);

                                // Only ticked entries are closed. An empty selection still leads
                                // to opening the documents function.
                                List<FunctionViewModelBase> listAllToClose =
                                    chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList();

                                MessagingCenter.Send(listAllToClose, "CloseFunctionsOpenedByList");
                                // A second 200 ms yield separates the close message from the
                                // opening of the new function.
                                await Task.Delay(200);
                                ApriGestDocumenti_Articolo(listaAgenti, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo);
                            });
                    }
                    else
                    {
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);
                        ApriGestDocumenti_Articolo(listaAgenti, CodiceInternoCliente, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita, CodiceInternoArticolo, DataInizioPeriodo, DataFinePeriodo);
                    }

                    // This also runs right after the selection popup is shown in the no-slot
                    // branch, before the user confirms.
                    if (bRiferimento != null)
                    {
                        bRiferimento.FillColor = Color.White;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the all-documents view model and applies the link's filters through
        /// SetParametri_AperturaDaCollegamenti. Unlike the statistic path, no data-loading call is
        /// made here before the view is built.
        /// </summary>
        private static void ApriGestDocumenti_Articolo(List<Agente> listaAgenti, string codiceCli, string CodiceNazione, string CodiceRegione, string CodiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, string codiceArt, DateTime? DataIniz, DateTime? DataFine)
        {
            FunctionDocumentiTuttiViewModel function = new FunctionDocumentiTuttiViewModel()
            {
                Group = TranslateHelper.GetLabel("LateralPanelView.Documenti"),
                Title = TranslateHelper.GetLabel("LateralPanelView.Tutti"),
                FunctionEnum = IndicatoriFunzioniItemType.Documenti_Tutti
            };

            // Arguments are positional: the leading null, the article code in tenth place, the
            // nulls, the 0 and the two dates must keep this order.
            function.PannelloParametriFiltro.SetParametri_AperturaDaCollegamenti(null, codiceCli, CodiceNazione, CodiceRegione, CodiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita,
                codiceArt, null, null, null, null, null, 0, DataIniz, DataFine);

            // The view is resolved from the model's full type name, then bound to the model and
            // sent under the same message key as the statistic.
            ContentView view = OldViewFactory.GetViewFormTypeModel(function.GetType().ToString(), true);
            view.BindingContext = function;

            MessagingCenter.Send<CurrentViewMessage>(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");
        }

        #endregion


        #region Catalogo

        /// <summary>
        /// Opens the catalogue with the article preselected as the searched item. It does no
        /// already-open or slot check, and sends the model under "OpenNewFunction" instead of
        /// building the view itself.
        /// </summary>
        public static void ApriCollegamentoArticolo_NewCatalogo(string codiceInternoArticolo)
        {
            Articolo art = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(codiceInternoArticolo);

            FunctionCatalogoViewModel function = new FunctionCatalogoViewModel()
            {
                Group = TranslateHelper.GetLabel("LateralPanelView.Libreria"),
                Title = TranslateHelper.GetLabel("LateralPanelView.Cataloghi"),
                FunctionEnum = IndicatoriFunzioniItemType.Cataloghi
            };

            // The article is set before the message is sent, so the receiver gets a model that
            // already holds the search.
            function.CatalogoContentViewModel.SetArticoloRicercato(art);

            MessagingCenter.Send<CurrentModelMessage>(new CurrentModelMessage(function), "OpenNewFunction");
        }
        #endregion


        #region POP UP ARRIVO MERCI NEW
        /// <summary>
        /// Builds a temporary order line from the article and passes it to the availability update
        /// service, which chooses the initial tab from isDefaultTabSaldi. The button argument is
        /// not used.
        /// </summary>
        public static void ApriCollegamentoArticolo_PopUpArrivoMerciNew(SuperButton bRiferimento, string CodiceInternoArticolo, bool isDefaultTabSaldi)
        {
            Articolo art = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(CodiceInternoArticolo);
            RigaOrdine rigaDoc = new RigaOrdine();
            var allListini = Ambiente.ambienteCorrente.ParametriDAL.ListiniAbilitatiLogin.Intersect(art.Listini).ToList();

            // The line is passed by ref, so the helper may fill or replace rigaDoc; it is
            // populated from the article through PopolaRigaDaArticolo_NoPrezzatura, with 0 and two
            // nulls for its remaining arguments.
            Login.BraneLio.BLL.GestioneDocumento.PopolaRigaDaArticolo_NoPrezzatura(Ambiente.ambienteCorrente, ref rigaDoc, art, 0, null, null);
            Utility_view.CallServiceAggiornamentoDisponibilita(rigaDoc, isDefaultTabSaldi);
        }
        #endregion

        #region POP UP CARATTERISTICHE TECNICHE NEW
        
        /// <summary>
        /// Opens the technical-characteristics popup for the article at 1000 by 650, closed through
        /// its CloseCommand.
        /// </summary>
        public static void ApriCollegamentoArticolo_PopUpCaratTecnicheNew(SuperButton bRiferimento, string CodiceInternoArticolo)
        {

            Articolo art = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(CodiceInternoArticolo);
            CaratteristicheTecnichePopUpViewModel function = new CaratteristicheTecnichePopUpViewModel(art, 1000, 650);

            PopUpManager.OpenPopUp(function);
            function.CloseCommand = new Command(() => PopUpManager.ClosePopUp());

        }
        #endregion


        #region POP UP SCHEDA ARTICOLO
        /// <summary>
        /// Opens the article sheet popup at 800 by 700. This popup signals closing through its
        /// ClosePressed event rather than a command.
        /// </summary>
        public static void ApriCollegamentoArticolo_PopUpSchedaArticolNew(SuperButton bRiferimento, string codiceInternoArticolo)
        {
            Articolo art = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(codiceInternoArticolo);
            SchedaArticoloPopUpViewModel function = new SchedaArticoloPopUpViewModel(art, 800, 700);

            PopUpManager.OpenPopUp(function);
            function.ClosePressed += (s2, e2) => PopUpManager.ClosePopUp();
        }
        #endregion

        #region POP UP IMBALLO NEW
        /// <summary>
        /// Opens the packaging popup at 500 by 700, closed through its ClosePressed event.
        /// </summary>
        public static void ApriCollegamentoArticolo_PopUpImballoNew(SuperButton bRiferimento, string CodiceInternoArticolo)
        {
            Articolo art = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(CodiceInternoArticolo);
            ImballiPopUpViewModel function = new ImballiPopUpViewModel(art, 500, 700);

            PopUpManager.OpenPopUp(function);
            function.ClosePressed += (s2, e2) => PopUpManager.ClosePopUp();
        }
        #endregion


        #region POPUP RESIDUO CLIENTE NEW
        
        /// <summary>
        /// Loads both the customer and the article by internal code and opens the customer residual
        /// popup for them and the given address code.
        /// </summary>
        public static void ApriCollegamentoArticolo_ResiduoNew(SuperButton bRiferimento, string codiceInternoCliente, string codiceIndirizzo, string CodiceInternoArticolo)
        {
            Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(codiceInternoCliente);
            Articolo art = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(CodiceInternoArticolo);

            ResiduoClientePopUpViewModel function = new ResiduoClientePopUpViewModel(cliente, codiceIndirizzo, art, 1050, 700);

            PopUpManager.OpenPopUp(function);
            function.ClosePressed += (sender, e) => PopUpManager.ClosePopUp();
        }
        #endregion

        #region Immagine 3D
        public async static void ApriCollegamentoArticolo_Immagine3D(SuperButton bRiferimento, string CodiceInternoArticolo)
        {
        }
        #endregion

        #region Documento Tec
        /// <summary>
        /// Opens the technical-document popup by article code instead of an Articolo. Its title is
        /// the label found under the "PulsantiCollegamenti" section with idField as the key.
        /// </summary>
        public static void ApriCollegamentoArticolo_DocumentoTecnico(string CodiceInternoArticolo, TipoDocumento tipoDocumento, string idField)
        {
            DocumentoTecnicoPopUpViewModel function = new DocumentoTecnicoPopUpViewModel(CodiceInternoArticolo, tipoDocumento, TranslateHelper.GetLabel("PulsantiCollegamenti", idField), 500, 500);

            PopUpManager.OpenPopUp(function);
            function.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
        }
        #endregion


        #region COPIA STRATO
        /// <summary>
        /// Uses the old popup system: the button is tinted while a loading popup shows for 150 ms,
        /// then the loading popup is closed before the copy-layer view opens with OpenOldPopUp. The
        /// two handlers decide what happens to the controller afterwards.
        /// </summary>
        public static async void ApriCollegamentoArticolo_PopUpCopiaStrato(SuperButton bRiferimento, MescoleView controller, DistintaBase mescolaSelezionata)
        {
            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.FromHex("00A9E4");
            }

            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.White;
            }

            var PopUpCopiaStrato = new PopUpCopiaStratoView(mescolaSelezionata)
            {
                WidthRequest = 400,
                HeightRequest = 250,
            };

            PopUpManager.ClosePopUpCaricamento();
            PopUpManager.OpenOldPopUp(PopUpCopiaStrato);

            // Cancelling closes the popup and also the controller's side panels.
            PopUpCopiaStrato.Annulla += (s, e) =>
            {
                PopUpManager.CloseOldPopUp();
                controller.ChiudiContentLaterali(null, null);
            };

            // On confirmation the chosen target layer is read from the sender and applied to the
            // controller before the popup closes; the side panels are left open in this case.
            PopUpCopiaStrato.Conferma += (s, e) =>
            {
                PopUpCopiaStratoView popup = s as PopUpCopiaStratoView;

                controller.AggiornaSingoloStrati(popup.stratoDiArrivo);
               
               PopUpManager.CloseOldPopUp();
            };

        }
    



        #endregion

        #region COSTO ALTERNATIVO
        /// <summary>
        /// Follows the same old-popup sequence as the copy-layer link, for entering an alternative
        /// cost for the selected component of the selected mix.
        /// </summary>
        public static async void ApriCollegamentoArticolo_PopUpInserimentoCostoAlternativo(SuperButton bRiferimento, MescoleView controller, DistintaBase mescolaSelezionata, LegameFiglioPadreInDistintaBase componenteSelezionato)
        {

            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.FromHex("00A9E4");
            }

            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            if (bRiferimento != null)
            {
                bRiferimento.FillColor = Color.White;
            }

            var PopUpInserimetoCostoAlternativato = new PopUpInserimentoCostoAlternativoView(mescolaSelezionata, componenteSelezionato)
            {
                WidthRequest = 400,
                HeightRequest = 255,
            };

            PopUpManager.ClosePopUpCaricamento();
            PopUpManager.OpenOldPopUp(PopUpInserimetoCostoAlternativato);

            // Cancelling closes the popup and the controller's side panels without reloading
            // anything.
            PopUpInserimetoCostoAlternativato.Annulla += (s, e) =>
            {
                PopUpManager.CloseOldPopUp();
                controller.ChiudiContentLaterali(null, null);
            };

            // On confirmation the selected layer view is reloaded first, then the mix data is
            // refreshed from it, then the side panels and the popup are closed, in that order.
            PopUpInserimetoCostoAlternativato.Conferma += (s, e) =>
            {
                controller.stratoViewSelezionato.LoadData();
                controller.AggiornaDatiMescola();
                controller.ChiudiContentLaterali(null, null);
                PopUpManager.CloseOldPopUp();

                
            };

        }


        /// <summary>
        /// Opens the alternative-costs popup for an article the caller already holds, using the
        /// view model's default size, closed through ClosePressed.
        /// </summary>
        public static void ApriCollegamentoArticolo_CostiAlternativi(Articolo articoloSel)
        {
            PopUpCostiAlternativiViewModel function = new PopUpCostiAlternativiViewModel(articoloSel);

            PopUpManager.OpenPopUp(function);
            function.ClosePressed += (s2, e2) => PopUpManager.ClosePopUp();
        }
        #endregion

        #region ACCESSORI - ALTERNATIVI

        /// <summary>
        /// Opens the alternatives/accessories popup at 600 by 575; mode selects which relation of
        /// the article the popup lists.
        /// </summary>
        private static void OpenPopUpAlternativiAccessori(Articolo articoloSelezionato, IsAlternativoOrAccessorioOrArticoloDiCuiAccessorio mode)
        {
            AlternativiAccessoriPopUpViewModel function = new AlternativiAccessoriPopUpViewModel(articoloSelezionato, mode, 600, 575);

            PopUpManager.OpenPopUp(function);
            function.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
        }

        #endregion

    }
}

/*
 * Shows the interventions not yet forwarded, lets the user tick rows, and acts on the ticked set
 * through a popup that can delete them after a confirmation, reopen a single one for editing, or
 * send the sendable ones through a sync popup. The constructor sets the model as binding context,
 * builds the management button bound to the model's visibility flag, then loads the list. Row
 * actions reach the view through Command, which either updates the button's visibility or opens an
 * error popup for that row. The three flags are recomputed on every button click, and the delete
 * and send paths reload the list once their popups close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DLToolkit.Forms.Controls;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using AmbienteCorrente = Login.BraneLio.Ambiente;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.Garmeza.AssitecTest;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public partial class ListaInterventiNonInoltratiView : ContentView, IIdentity, IResponderView
    {
        /// <summary>
        /// Built with a reference to this view and used as the binding context, so the XAML
        /// bindings and the management button's visibility both read from it.
        /// </summary>
        public ListaInterventiNonInoltratiModel model;
        SuperButton sbGestione;

        /// <summary>
        /// Passed on to the management tab view when a ticked intervention is opened for editing.
        /// </summary>
        public Guid ConversationId;
        /// <summary>
        /// Recomputed on each management click, just before the action popup is built; the popup
        /// receives this flag and isModificaIntervento.
        /// </summary>
        public bool isTuttiGliInterventiSpedibili;
        public bool isMultiSelezione;
        public bool isModificaIntervento;
        public string MyMBId
        {
            get
            {
                return "ListaInterventiNonInoltratiView";
            }
        }

        public event EventHandler interventoSelezionatoEvent;

        /// <summary>
        /// The model must exist before it becomes the binding context, and LoadData runs last,
        /// after the button is already placed in the view.
        /// </summary>
        public ListaInterventiNonInoltratiView(Guid conversationId)
        {
            InitializeComponent();
            ConversationId = conversationId;
            model = new ListaInterventiNonInoltratiModel(this);
            BindingContext = model;

            sbGestione = new SuperButton(1) { Stroke = Color.Black, StrokeThickness = 1, CornerRadius = 15, Margin = 0 };
            sbGestione.FillColor = Color.FromHex("FFFFFF");
            sbGestione.Text1 = TranslateHelper.GetLabel(this, "Gestione");
            sbGestione.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            // Visibility follows the model's IsBottoneGesioneVisibile, which Command_CheckClicked
            // sets from the current ticks.
            sbGestione.SetBinding(SuperButton.IsVisibleProperty, "IsBottoneGesioneVisibile");
            sbGestione.Clicked += sbGestione_Clicked;
            bottoneGestione.Content = sbGestione;

            model.LoadData();
        }

        void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
        private async void Handle_FlowItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }

        /// <summary>
        /// Collects the ticked rows and returns without a popup if there are none. For example, two
        /// ticked rows where one is not sendable give isMultiSelezione true,
        /// isTuttiGliInterventiSpedibili false and isModificaIntervento false. The handlers are
        /// attached after the popup opens and run only when the popup raises its events.
        /// </summary>
        public void sbGestione_Clicked(object sender, System.EventArgs e)
        {
            //ottengo la lista degli interventi selezionati
            var listaSelezionati = model.ListViewItemsFilter
                    .Where(x => x.IsInterventoSelezionato)
                    .ToList();
            if (listaSelezionati.Count() == 0)
            {
                return;
            }
            // True when more than one row is ticked at the moment of the click.
            isMultiSelezione = listaSelezionati.Count() > 1;
            listaSelezionati = model.ListViewItemsFilter.Where(x => x.IsInterventoSelezionato).ToList();
            isTuttiGliInterventiSpedibili = listaSelezionati.All(i => i.interventoXVisualizzazione.Intervento.IsSpedibile); //tutti gli interventi devono essere spedibili(quindi definitivi e autoconsistenti)!!!
                                                                                                                            //se è selezionato solo 1 intervento ed,questo , è editabile, è visibile il tasto per modificarlo
            if (listaSelezionati.Count() == 1)
            {
                // With exactly one ticked row, editing is offered only if that intervention is
                // editable; any other count leaves it off.
                if (listaSelezionati.Any(x => x.interventoXVisualizzazione.Intervento.IsEditabile))
                {
                    this.isModificaIntervento = true;
                }
                else
                {
                    this.isModificaIntervento = false;
                }
            }
            else
            {
                this.isModificaIntervento = false;
            }



            PopUpAzioniMultiselezioneInterventiView popup = new PopUpAzioniMultiselezioneInterventiView(false, this.isModificaIntervento, this.isTuttiGliInterventiSpedibili, false)
            {
                WidthRequest = 400d,
                HeightRequest = 400d
            };
            PopUpManager.OpenOldPopUp(popup);
            popup.Chiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };
            // The action popup is closed before the confirmation popup opens, so only one of them
            // is open at a time.
            popup.EliminaIntervento += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();

                //Azioni specifiche view
                String titolo = "Attenzione!";
                String testo = "I dati inseriti per gli interventi selezionati verranno cancellati definitivamente. Procedere?";
                String primoBottone = "Conferma";
                String secondoBottone = "Annulla";
                PopUpMessaggioView popUpConferma = new PopUpMessaggioView(false, titolo, testo, primoBottone, secondoBottone)
                {
                    WidthRequest = 450d,
                    HeightRequest = 250d
                };
                PopUpManager.OpenOldPopUp(popUpConferma);
                popUpConferma.model.bChiudi_Visible = true;
                // The ticked rows are read again when the user confirms instead of reusing
                // listaSelezionati. Each intervention is deleted by its IdElaborazione and
                // ProgressivoElaborazione, and the list is then reloaded so deleted rows
                // disappear.
                popUpConferma.Conferma += (sender2, e2) =>
                {
                    //ciclo lista intevrventi selezionati
                    foreach (var item in model.ListViewItemsFilter.Where(x => x.IsInterventoSelezionato))
                    {
                        GestioneAssistenzaTecnica.DeleteInterventoAssTec(AmbienteCorrente.ambienteCorrente,
                                                                          item.interventoXVisualizzazione.Intervento.IdElaborazione,
                                                                          item.interventoXVisualizzazione.Intervento.ProgressivoElaborazione);
                    }
                    PopUpManager.CloseOldPopUp();
                    model.LoadData(); //ricarico lista interventi non inoltrati
                };
                popUpConferma.Annulla += (sender2, e2) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            };
            // Takes the first row of the list captured at the click, which is the single ticked
            // row when editing was offered.
            popup.ModificaIntervento += async (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                //Azioni specifiche view
                InterventoAssTec intervento = listaSelezionati.FirstOrDefault().interventoXVisualizzazione.Intervento;
                // The loading popup is opened first, and the two short delays give it time to
                // render before the synchronous work below.
                PopUpManager.OpenPopUpCaricamento("");
                await System.Threading.Tasks.Task.Delay(200);//per far visualizzare la view

                await System.Threading.Tasks.Task.Delay(50);//per far visualizzare la view
                if (intervento.IsEditabile && intervento.IsDefinitivoOProvvisorio)//se in provv oppure in def, lo rendo autoconsistente(ovvero rileggo da API)
                {
                    // Editable interventions that are provisional or definitive are saved first;
                    // the ref argument lets the call replace the local intervento.
                    GestioneAssistenzaTecnica.InsertOrUpdateIntervento(AmbienteCorrente.ambienteCorrente, ref intervento);
                }
                // Marks the intervention as re-editable by its record Id before the editing view
                // is built.
                GestioneAssistenzaTecnica.SetRieditabileIntervento(AmbienteCorrente.ambienteCorrente, intervento.PKRecord.Id);//metto l'intervento tra quelli rieditabili!
                GestioneInterventiAssiTecTabView gestioneView = new GestioneInterventiAssiTecTabView(ConversationId, intervento);

                // Resolved without caching, so each opening gets its own view model instance,
                // which is then labelled with the group, the intervention Id and the
                // new-intervention function type.
                FunctionViewModelBase functionContent =
                    (FunctionViewModelBase)SimpleIoc.Default.GetInstanceWithoutCaching(Type.GetType("BraneLio.Forms.Garmeza.AssitecTest.FunctionGestioneInterventoViewModel"));
                functionContent.Group = TranslateHelper.GetLabel("LateralPanelView.Interventi");
                functionContent.Title = intervento.PKRecord.Id;
                functionContent.FunctionEnum = IndicatoriFunzioniItemType.NuovoIntervento;
                // The view comes from the factory keyed by the view model's full type name, and it
                // receives the management tab as content only if it is the expected view type.
                ContentView currentView =OldViewFactory.GetViewFormTypeModel(typeof(FunctionGestioneInterventoViewModel).FullName, true);
                currentView.BindingContext = functionContent;
                if (currentView is FunctionGestioneInterventoView functionView && gestioneView != null)
                {
                    functionView.SetContent(gestioneView);
                }
                // This is the same object as functionContent, so the intervention and the call
                // read from the tab view are set on the model that the view is bound to.
                FunctionGestioneInterventoViewModel functionModel = currentView.BindingContext as FunctionGestioneInterventoViewModel;
                if (functionModel != null)
                {
                    functionModel.InterventoAssTec = intervento;
                    functionModel.ChiamataAssTec = gestioneView.chiamata;
                }
                // Hands the composed view to whatever subscribes to "OpenFunctionFromCollegamenti"
                // through MessagingCenter, which is expected to display it.
                Xamarin.Forms.MessagingCenter.Send<CurrentViewMessage>(new CurrentViewMessage(currentView), "OpenFunctionFromCollegamenti");
            };

            // The sync view is built from the service base address plus "Service/", the current
            // user and the INOLTRAINTERVENTI caller.
            popup.InviaIntervento += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                //Azioni specifiche view

                SincronizzazioneView candidatoVw = new SincronizzazioneView(AmbienteCorrente.ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/",
                                                                                AmbienteCorrente.ambienteCorrente.UtenteCorrente,
                                                                                SincronizzazioneView.CALLER.INOLTRAINTERVENTI,
                                                                                false, true)
                {
                    WidthRequest = 550,
                    HeightRequest = 535
                };
                //riempio interventi da inviare
                List<InterventoAssTec> listaInterventiDaInoltrare = listaSelezionati.Where(x => x.interventoXVisualizzazione.Intervento.IsSpedibile == true).Select(y => y.interventoXVisualizzazione.Intervento).ToList();
                // Only sendable interventions among the captured selection are converted for
                // exchange. For example, three ticked rows with two sendable send two.
                candidatoVw.listaInterventiDaInoltrare = GestioneAssistenzaTecnica.GetListaInterventiExchangeFromListaInterventi(AmbienteCorrente.ambienteCorrente, listaInterventiDaInoltrare);
                PopUpManager.OpenOldPopUp(candidatoVw);
                // Closing the sync popup reloads the list, so forwarded interventions drop out of
                // it.
                candidatoVw.closed += (sender2, e2) =>
                {
                    PopUpManager.CloseOldPopUp();
                    model.LoadData(); //ricarico lista interventi non inoltrati
                };
            };

        }
        #region Commands
        /// <summary>
        /// Ignores any parameter that is not a row cell model, and ignores command names it does
        /// not recognise.
        /// </summary>
        public void Command(object Sender,String Command, object Parameter)
        {
            if (!(Parameter is InterventoNonInoltratoCellModel item ))
            {
                return;
            }
            switch (Command)
            {
                //click su check
                case "CheckSelezionato":
                    Command_CheckClicked(item);
                    break;
                case "ApriMessaggioBlocco":
                    Command_ApriMessaggioErroreInvio(item);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Both branches assign the flag the value it already holds, so the tick stays as the row
        /// set it. The button is shown while at least one filtered row is ticked and hidden once
        /// none are.
        /// </summary>
        public void Command_CheckClicked(InterventoNonInoltratoCellModel interventoSelezionato)
        {
            if (interventoSelezionato.IsInterventoSelezionato)
            {
                interventoSelezionato.IsInterventoSelezionato = true;
            }
            else
            {
                interventoSelezionato.IsInterventoSelezionato = false;
            }
            if(model.ListViewItemsFilter.Where(x=>x.IsInterventoSelezionato).Count() != 0)
            {
                //se ci sono interventi selezionati, visualizzo il tasto per la gestione
                model.IsBottoneGesioneVisibile = true;
            }
            else//non ci sono interventi selezionati, quindi non visualizzo il tasto per la gestione
            {
                model.IsBottoneGesioneVisibile = false;
            }
        }
        /// <summary>
        /// Opens a popup built from the row's display object, and that popup closes itself when it
        /// raises eventoChiudi.
        /// </summary>
        public void Command_ApriMessaggioErroreInvio(InterventoNonInoltratoCellModel intervento)
        {
            Garmeza.InterventiNonInoltrati.PopUpMessaggioErroreInoltroInterventoView popup = new Garmeza.InterventiNonInoltrati.PopUpMessaggioErroreInoltroInterventoView(intervento.interventoXVisualizzazione)
            {
                WidthRequest = 400d,
                HeightRequest = 400d
            };
            PopUpManager.OpenOldPopUp(popup);
            popup.eventoChiudi += (sender2, e2) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }

        #endregion
    }

}

/*
 * Shows a list of intervention items bound to a ListaInterventiInoltratiModel and lets the user
 * act on one ticked item through a "Gestione" button. Cell commands arrive through Command, and
 * Command_CheckClicked shows the button only while exactly one item in the filtered list is
 * ticked. Clicking the button opens an action popup. From there the user can open the intervention
 * in a management function view, which is broadcast through MessagingCenter, or send it through a
 * SincronizzazioneView popup that reloads the list when it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.MenuMvvm;
using Login.BraneLio.BLL;
using GalaSoft.MvvmLight.Ioc;
using BraneLio.Forms.Garmeza.AssitecTest;
using Device = Xamarin.Forms.Device;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaInterventiInoltratiView : ContentView, IIdentity, IResponderView
    {
        public string MyMBId => nameof(ListaInterventiInoltratiView);
        /// <summary>
        /// Built with this view as its argument and used as the BindingContext, so the button's
        /// visibility binding resolves against it.
        /// </summary>
        public ListaInterventiInoltratiModel model;
        public event EventHandler interventoSelezionatoEvent;
        /// <summary>
        /// Set on every tap and passed as the sender of interventoSelezionatoEvent; the local of
        /// the same name in sbGestione_Clicked hides it there.
        /// </summary>
        public InterventoNonInoltratoCellModel interventoSelezionato;

        SuperButton sbGestione;
        public Guid ConversationId;
        /// <summary>
        /// Set to true only when exactly one item is ticked, passed as the last popup argument, and
        /// never reset to false.
        /// </summary>
        public bool isInterventoInoltrato = false;

        public ListaInterventiInoltratiView(Guid conversationId)
        {
            InitializeComponent();
            ConversationId = conversationId;
            model = new ListaInterventiInoltratiModel(this);
            BindingContext = model;

            sbGestione = new SuperButton(1) { Stroke = Color.Black, StrokeThickness = 1, CornerRadius = 15, Margin = 0 };
            sbGestione.FillColor = Color.FromHex("FFFFFF");
            sbGestione.Text1 = TranslateHelper.GetLabel(this, "Gestione");
            sbGestione.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            // Command_CheckClicked drives this visibility by setting IsBottoneGesioneVisibile on
            // the model.
            sbGestione.SetBinding(SuperButton.IsVisibleProperty, "IsBottoneGesioneVisibile");
            sbGestione.Clicked += sbGestione_Clicked;
            bottoneGestione.Content = sbGestione;

            // Data is loaded only after the model, binding and button are in place.
            model.LoadData();
        }
      
        public void sbGestione_Clicked(object sender, EventArgs e)
        {
            // Counts ticked items in the filtered list; with 0 or 2 ticked the method returns
            // before any popup opens.
            int nInterventiSelezionati = model.ListViewItemsFilter.Where(x => x.IsInterventoSelezionato == true).Count();
            if (nInterventiSelezionati == 0)
                return;
            if (nInterventiSelezionati > 1)
                return;
            if (nInterventiSelezionati == 1)
            {
                isInterventoInoltrato = true;
            }
            //inoltro da inoltrati
            //assumo che solo un intervento sia selezionato

            List<InterventoNonInoltratoCellModel> listaSelezionati = model.ListViewItemsFilter.Where(x => x.IsInterventoSelezionato == true).ToList();

            InterventoNonInoltratoCellModel interventoSelezionato = listaSelezionati.FirstOrDefault();
            var popUp = new PopUpAzioniMultiselezioneInterventiView(false,false,false, isInterventoInoltrato) { WidthRequest = 400, HeightRequest = 400 };

            // A new popup is built on every click, so its handlers are attached to a fresh
            // instance each time.
            PopUpManager.OpenOldPopUp(popUp);
            popUp.Chiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };
            popUp.ApriIntervento += async (sender1, e1) =>
            {
                // The action popup is closed before the loading popup is shown.
                PopUpManager.CloseOldPopUp();
                PopUpManager.OpenPopUpCaricamento("");
                Task.Delay(200);
                //visualizzo intervento

                var Intervento = listaSelezionati.FirstOrDefault().interventoXVisualizzazione.Intervento;
                GestioneInterventiAssiTecTabView content = new GestioneInterventiAssiTecTabView(ConversationId, Intervento);

                // The view model is resolved by type name without caching, so each opening gets
                // its own instance.
                var varModel = (FunctionViewModelBase)SimpleIoc.Default.GetInstanceWithoutCaching(Type.GetType("BraneLio.Forms.Garmeza.AssitecTest.FunctionGestioneInterventoViewModel"));
                varModel.Group = TranslateHelper.GetLabel("LateralPanelView.Interventi");
                varModel.Title = Intervento.PKRecord.Id;
                varModel.FunctionEnum = IndicatoriFunzioniItemType.GestioneIntervento;
                // The view comes from the factory using the same type name, and its BindingContext
                // is then set to varModel, so the cast below yields that same instance.
                ContentView view = OldViewFactory.GetViewFormTypeModel("BraneLio.Forms.Garmeza.AssitecTest.FunctionGestioneInterventoViewModel", true);
                view.BindingContext = varModel;

                (view as FunctionGestioneInterventoView)?.SetContent(content);
                var gestioneModel = view.BindingContext as FunctionGestioneInterventoViewModel;
                if (gestioneModel != null)
                {
                    gestioneModel.InterventoAssTec = Intervento;
                    gestioneModel.ChiamataAssTec = content.chiamata;
                }

                // The assembled view is handed to whatever subscribes to
                // "OpenFunctionFromCollegamenti".
                MessagingCenter.Send(new CurrentViewMessage(view), "OpenFunctionFromCollegamenti");

            };
            popUp.InviaIntervento += (sender2, e2) =>
            {
                //inoltro
                PopUpManager.CloseOldPopUp();
                // The service URL is the environment's host base address followed by "Service/".
                SincronizzazioneView sinc = new SincronizzazioneView(Ambiente.ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/",
                Ambiente.ambienteCorrente.UtenteCorrente, SincronizzazioneView.CALLER.INOLTRAINTERVENTI, false, true) { WidthRequest = 550, HeightRequest = 535 };

                // Only items still ticked in the captured list are converted into the exchange
                // list to send.
                var listaInterventi = listaSelezionati.Where(x => x.IsInterventoSelezionato == true).Select(y => y.interventoXVisualizzazione.Intervento).ToList();
                sinc.listaInterventiDaInoltrare = GestioneAssistenzaTecnica.GetListaInterventiExchangeFromListaInterventi(Ambiente.ambienteCorrente, listaInterventi);
                PopUpManager.OpenOldPopUp(sinc);
                sinc.closed += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                    // The list is reloaded after the sync popup closes so it reflects the result.
                    model.LoadData();
                };
            };

        }

        /// <summary>
        /// Command_CheckClicked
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
            // The button is shown only for exactly one ticked item, matching the guard in
            // sbGestione_Clicked; for example, ticking a second item hides it again.
            if (model.ListViewItemsFilter.Where(x => x.IsInterventoSelezionato == true).Count() == 1)
            {
                model.IsBottoneGesioneVisibile = true;
            }
            else
            {
                model.IsBottoneGesioneVisibile = false;
            }
        }
        #region events
        void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            interventoSelezionato = e.Item as InterventoNonInoltratoCellModel;
            // Subscribers receive the tapped item as the sender and null event arguments; the
            // event is raised only when at least one handler is attached.
            if (this.interventoSelezionatoEvent != null)
            {
                this.interventoSelezionatoEvent(interventoSelezionato, null);
            }
        }
        async void Handle_FlowItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }
        public void Command(object Sender, string Command, object Parameter)
        {
            // Parameters that are not cell models are ignored, and only the "CheckSelezionato"
            // command has an effect.
            InterventoNonInoltratoCellModel inter = Parameter as InterventoNonInoltratoCellModel;
            if (inter == null)
                return;
            if (Command == "CheckSelezionato")
            {
                Command_CheckClicked(inter);
            }
        }

        #endregion
    }
}

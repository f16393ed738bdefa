/*
 * Shows a list of ChiamataAssiTecModel calls bound to a ListaChiamateAssiTecModel and opens the
 * management screen for the chosen one. Attaching the view to a parent loads the data, and tapping
 * an item stores it in chiamataSelezionata, shows the management button only for single-intervento
 * calls and raises chiamataSelezionataEvent. Clicking the button reads chiamataSelezionata, so a
 * call must be tapped first. The click may save the call's intervento, then wraps a
 * GestioneInterventiAssiTecTabView in a function view and sends it through MessagingCenter.
 */
#pragma warning disable SA1200 // Using directives must be placed correctly
using System;
using System.Threading.Tasks;
using DLToolkit.Forms.Controls;
using GalaSoft.MvvmLight.Ioc;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.Garmeza.AssitecTest;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning restore SA1200 // Using directives must be placed correctly

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaChiamateAssiTecView : ContentView, IIdentity
    {
        /// <summary>
        /// Set by ItemSelected and Handle_FlowItemTapped and read by BtGestione_Clicked; it stays
        /// null until one of the tap handlers runs.
        /// </summary>
        public ChiamataAssiTecModel chiamataSelezionata;
        public ListaChiamateAssiTecModel model;
        public bool IsVerticale;
        /// <summary>
        /// Passed on to every GestioneInterventiAssiTecTabView the management button opens.
        /// </summary>
        public readonly Guid ConversationId;

        public ListaChiamateAssiTecView(Guid conversationId)
        {
            this.InitializeComponent();
            ConversationId = conversationId;
            model = new ListaChiamateAssiTecModel(this);
            BindingContext = model;
            // The text is copied once from model.btGestione, while visibility stays bound to
            // btGestione_isVisible through the BindingContext the button inherits once it is
            // placed in bottoneGestione.
            var sbGestione = new SuperButton(1) { Stroke = Color.Black, StrokeThickness = 1, CornerRadius = 15, Margin = 0 };
            sbGestione.FillColor = Color.FromHex("FFFFFF");
            sbGestione.Text1 = model.btGestione;
            sbGestione.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            sbGestione.SetBinding(SuperButton.IsVisibleProperty, "btGestione_isVisible");
            sbGestione.Clicked += BtGestione_Clicked;
            bottoneGestione.Content = sbGestione;
        }

        public event EventHandler chiamataSelezionataEvent;

        public string MyMBId => "ListaChiamateAssiTecView";

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Do not remove this load data;
            this.model.LoadData();
        }

        private void MasterRotation(object sender, EventArgs e)
        {
            // Each call flips the flag, and isOrizzontale always holds its opposite. Starting from
            // false, the flag becomes true, isOrizzontale becomes false and the favourites are
            // hidden.
            this.IsVerticale = !this.IsVerticale;
            this.model.isOrizzontale = !this.IsVerticale;

            if (this.IsVerticale)
            {
                this.model.isPreferitiVisibile = false;
                return;
            }

            if (!this.IsVerticale)
            {
                this.model.isPreferitiVisibile = true;
            }
        }

        private void ItemSelected(object sender, ItemTappedEventArgs e)
        {
            this.chiamataSelezionata = sender as ChiamataAssiTecModel;
            // Clears the flag on every filtered item, so only one call ends up marked as selected.
            foreach (ChiamataAssiTecModel item in this.model.ListViewItemsFilter)
            {
                item.isSelezionato = false;
            }

            // The sender is either the call model itself or the SuperListView, whose SelectedItem
            // then supplies the call.
            if (sender is ChiamataAssiTecModel)
            {
                this.chiamataSelezionata = sender as ChiamataAssiTecModel;
            }
            else
            {
                this.chiamataSelezionata = (sender as SuperListView).SelectedItem as ChiamataAssiTecModel;
            }

            this.chiamataSelezionata.isSelezionato = true;
        }

        private async void BtGestione_Clicked(object sender, EventArgs e)
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            // Waits 200 ms after the loading popup is opened before any saving or view building
            // starts.
            await Task.Delay(200);
            if (chiamataSelezionata.intervento.IsEditabile)
            {
                InterventoAssTec intervento = new InterventoAssTec();

                // The new instance is replaced at once. It is passed by ref so
                // InsertOrUpdateIntervento can swap it, and the result is written back to the
                // call.
                intervento = chiamataSelezionata.intervento;
                if (intervento.IsDefinitivoOProvvisorio)
                {
                    GestioneAssistenzaTecnica.InsertOrUpdateIntervento(Ambiente.ambienteCorrente, ref intervento);
                }

                chiamataSelezionata.intervento = intervento;
            }

            GestioneInterventiAssiTecTabView view = new GestioneInterventiAssiTecTabView(this.ConversationId, chiamataSelezionata.intervento);

            // The view model is resolved without caching, so each click gets a fresh instance
            // whose group, title and function type are set here.
            var data = (FunctionViewModelBase)SimpleIoc.Default.GetInstanceWithoutCaching(Type.GetType(typeof(FunctionGestioneInterventoViewModel).FullName));
            data.Group = TranslateHelper.GetLabel("LateralPanelView.Interventi");
            data.Title = chiamataSelezionata.intervento.PKRecord.Id;
            data.FunctionEnum = IndicatoriFunzioniItemType.Assitec_NuovaOrdine;
            ContentView contentView = OldViewFactory.GetViewFormTypeModel(typeof(FunctionGestioneInterventoViewModel).FullName, true);
            contentView.BindingContext = data;
            // SetContent only runs when the factory returns a FunctionGestioneInterventoView.
            if (contentView is FunctionGestioneInterventoView functionAssistecView)
            {
                functionAssistecView.SetContent(view);
            }

            if (contentView.BindingContext is FunctionGestioneInterventoViewModel viewFunctionGestioneIntereventoViewModel)
            {
                viewFunctionGestioneIntereventoViewModel.InterventoAssTec = chiamataSelezionata.intervento;
                // Links the view model to the call exposed by the new tab view.
                viewFunctionGestioneIntereventoViewModel.ChiamataAssTec = view.chiamata;
            }

            // Subscribers to "OpenFunctionFromCollegamenti" receive the built view and open it.
            MessagingCenter.Send(new CurrentViewMessage(contentView), "OpenFunctionFromCollegamenti");
        }

        private void Handle_FlowItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }

        private void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            this.chiamataSelezionata = e.Item as ChiamataAssiTecModel;
            // The management button is shown only when isSingoloIntervento is true and hidden in
            // every other case.
            if (this.chiamataSelezionata.isSingoloIntervento == true)
            {
                this.model.btGestione_isVisible = true;
            }
            else
            {
                this.model.btGestione_isVisible = false;
            }

            // Listeners receive the selected call as the sender and null as the event arguments.
            if (this.chiamataSelezionataEvent != null)
            {
                this.chiamataSelezionataEvent(this.chiamataSelezionata, null);
            }
        }
    }
}

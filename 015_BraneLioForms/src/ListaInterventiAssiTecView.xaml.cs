/*
 * Shows a list of technical-assistance interventions, remembers which one the user picked, and
 * from that pick opens either a note-editing popup or a management screen. Tapping or selecting a
 * row stores the row's cell model in interventoSelezionato and sets model.btGestione_isVisible,
 * which shows the management button. Pressing that button may save the intervention first, then
 * builds the management screen and hands it on through MessagingCenter. The note popup writes the
 * edited note to both the entity and the cell model before saving and closing.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaInterventiAssiTecView : ContentView, IIdentity
    {
        /// <summary>
        /// Set by the tap and selection handlers and read by the management button handler, which
        /// does nothing while it is still null.
        /// </summary>
        public InterventoAssiTecCellModel interventoSelezionato;
        public ListaInterventiAssiTecModel model;

        public bool IsVerticale;
        public readonly Guid ConversationId;
        public string MyMBId => "ListaInterventiAssiTecView";

        public event EventHandler interventoSelezionatoEvent;

        public ListaInterventiAssiTecView(Guid conversationId)
        {
            InitializeComponent();
            ConversationId = conversationId;
            model = new ListaInterventiAssiTecModel(this);
            BindingContext = model;
            // The management button is built in code, and its visibility is bound to
            // btGestione_isVisible on the model.
            var sbGestione = new SuperButton(1) { Stroke = Color.Black, StrokeThickness = 1, CornerRadius = 15, Margin = 0 };
            sbGestione.FillColor = Color.FromHex("FFFFFF");
            sbGestione.Text1 = model.btGestione;
            sbGestione.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            sbGestione.SetBinding(SuperButton.IsVisibleProperty, "btGestione_isVisible");
            sbGestione.Clicked += __ToDoItemCell_MasterMinusTap;
            bottoneGestione.Content = sbGestione;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
        }

        void MasterRotation(object sender, System.EventArgs e)
        {
            // Each call flips the orientation. IsVerticale starts false, so the first call gives
            // vertical, isOrizzontale false and hidden favourites.
            IsVerticale = !IsVerticale;
            model.isOrizzontale = !IsVerticale;
            if (IsVerticale == true)
            {
                model.isPreferitiVisibile = false;
            }
            else if (IsVerticale == false)
            {
                model.isPreferitiVisibile = true;
            }
        }
        void ItemSelected(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            interventoSelezionato = sender as InterventoAssiTecCellModel;
            // Every filtered row is cleared first, so at most one row stays marked as selected.
            foreach (InterventoAssiTecCellModel listItemSelctionResetting in model.ListViewItemsFilter)
            {
                listItemSelctionResetting.isSelezionato = false;
            }
            // The sender can be the cell model itself or the list view, and for the list view its
            // SelectedItem is used.
            if (sender is InterventoAssiTecCellModel)
            {
                interventoSelezionato = sender as InterventoAssiTecCellModel;
            }
            else
            {
                interventoSelezionato = (sender as SuperListView).SelectedItem as InterventoAssiTecCellModel;
            }
            interventoSelezionato.isSelezionato = true;
            model.btGestione_isVisible = true;
        }

        private void Handle_FlowItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = e.Item as InterventoAssiTecCellModel;
        }
        private void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            interventoSelezionato = e.Item as InterventoAssiTecCellModel;

            model.btGestione_isVisible = true;
            // Listeners receive the selected cell model as sender, with null event args.
            interventoSelezionatoEvent?.Invoke(interventoSelezionato, null);
        }

        public void Command_modificaNotaXLavorazione(InterventoAssiTecCellModel interventoSelezionato)
        {
            // The popup opens only for editable interventions.
            if (!interventoSelezionato.intervento.IsEditabile) return;

            PopUpNotaXInterventoView pnev = new PopUpNotaXInterventoView
            (interventoSelezionato.intervento, false, false, false, true) { WidthRequest = 500, HeightRequest = 300 };
            UtilityMvvm.PopUp.PopUpManager.OpenOldPopUp(pnev);


            pnev.model.lbTitoloNota = "Nota lavorazione";
            pnev.Annulla += (sender1, e1) =>
            {
                UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
            };
            pnev.Conferma += (sender1, e1) =>
            {
                Login.BraneLio.Entity.InterventoAssTec intervento = new Login.BraneLio.Entity.InterventoAssTec();
                // The new instance is replaced by the cell's own entity, so the note is set on
                // that same object before it is passed by ref to be saved.
                intervento = interventoSelezionato.intervento;
                intervento.NotaXLavorazione = pnev.model.NotaIntervento;
                // The cell model is updated too, so the row shows the new note.
                interventoSelezionato.NotaXLavorazione = pnev.model.NotaIntervento;

                Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateIntervento(Login.BraneLio.Ambiente.ambienteCorrente, ref intervento);

                UtilityMvvm.PopUp.PopUpManager.CloseOldPopUp();
            };
        }

        async void __ToDoItemCell_MasterMinusTap(object sender, EventArgs e)
        {
            // Nothing happens until a row has been chosen.
            if (interventoSelezionato == null) return;
            UtilityMvvm.PopUp.PopUpManager.OpenPopUpCaricamento("");

            // The handler waits 200 ms after opening the loading popup before doing the work that
            // follows.
            await Task.Delay(200);

            if (interventoSelezionato.intervento.IsEditabile)
            {
                Login.BraneLio.Entity.InterventoAssTec intervento = new Login.BraneLio.Entity.InterventoAssTec();
                intervento = interventoSelezionato.intervento;
                // The intervention is saved only when IsDefinitivoOProvvisorio is true. The entity
                // left in the ref variable is then written back to the cell.
                if (intervento.IsDefinitivoOProvvisorio) Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateIntervento(Login.BraneLio.Ambiente.ambienteCorrente, ref intervento);
                interventoSelezionato.intervento = intervento;
            }

            GestioneInterventiAssiTecTabView tab = new GestioneInterventiAssiTecTabView(ConversationId, interventoSelezionato.intervento);

            // The view model is resolved by type name without caching, so each press gets a fresh
            // instance.
            UtilityMvvm.FunctionViewModelBase model = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstanceWithoutCaching(Type.GetType("BraneLio.Forms.Garmeza.AssitecTest.FunctionGestioneInterventoViewModel")) as UtilityMvvm.FunctionViewModelBase;
            model.Group = TranslateHelper.GetLabel("LateralPanelView.Interventi");
            model.Title = interventoSelezionato.intervento.PKRecord.Id;
            model.FunctionEnum = Login.BraneLio.Entity.IndicatoriFunzioniItemType.InterventoAssTec;

            // The factory builds the view for the same view-model type name, and the resolved
            // model becomes its BindingContext.
            ContentView contentView = BraneLio.Forms.MenuMvvm.OldViewFactory.GetViewFormTypeModel("BraneLio.Forms.Garmeza.AssitecTest.FunctionGestioneInterventoViewModel", true) as ContentView;
            contentView.BindingContext = model;
            var view = contentView as BraneLio.Forms.Garmeza.AssitecTest.FunctionGestioneInterventoView;
            if (view != null) view.SetContent(tab);

            // The BindingContext set just above is read back so the intervention and the tab's
            // call can be handed to the view model.
            var vm = contentView.BindingContext as BraneLio.Forms.Garmeza.AssitecTest.FunctionGestioneInterventoViewModel;
            if (vm != null)
            {
                vm.InterventoAssTec = interventoSelezionato.intervento;
                vm.ChiamataAssTec = tab.chiamata;
            }

            // The finished view is sent under the "OpenFunctionFromCollegamenti" key for whichever
            // subscriber shows it.
            MessagingCenter.Send(new BraneLio.Forms.MenuMvvm.CurrentViewMessage(contentView), "OpenFunctionFromCollegamenti");
        }
    }
}

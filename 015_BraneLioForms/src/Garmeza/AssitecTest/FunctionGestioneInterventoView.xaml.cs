/*
 * Shows a GestioneInterventiAssiTecTabView inside this view and turns its close requests into a
 * "CloseFunction" message. Closing from the bottom panel first asks for confirmation in an alert
 * popup. The tab view's ChiusuraGestioneIntervento event closes right away and also asks for the
 * intervention list to reload.
 */
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.Garmeza.AssitecTest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FunctionGestioneInterventoView : ContentView
    {
        public FunctionGestioneInterventoView()
        {
            InitializeComponent();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Parent is null on detach, so the loading popup is closed only when the view is
            // attached.
            if (Parent != null)
            {
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        public void SetContent(GestioneInterventiAssiTecTabView gestInterventi)
        {
            VisualizedContent.Content = gestInterventi;

            gestInterventi.BottomPanel.closePressed += (s, e) =>
            {
                var viewModel = new AlertPopUpViewModel("MsgChiusura", true, true, 250, 400);

                PopUpManager.OpenPopUp(viewModel);
           
                // Cancel only dismisses the alert; nothing is sent.
                viewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                viewModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    // If BindingContext is not a FunctionViewModelBase, the message carries null.
                    MessagingCenter.Send(new CurrentModelMessage(BindingContext as UtilityMvvm.FunctionViewModelBase), "CloseFunction");
                });
            };

            gestInterventi.ChiusuraGestioneIntervento += (s, e) =>
            {
                MessagingCenter.Send(new CurrentModelMessage(BindingContext as UtilityMvvm.FunctionViewModelBase), "CloseFunction");
                MessagingCenter.Send(string.Empty, "ReloadListaInterventi");
            };
        }
    }
}

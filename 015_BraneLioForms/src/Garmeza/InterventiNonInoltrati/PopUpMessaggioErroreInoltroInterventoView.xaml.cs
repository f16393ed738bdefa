/*
 * Builds a popup view whose view model, also its binding context, takes its message data from the
 * given InterventoXVisualizzazione, plus a close button created in code. Clicking the button only
 * raises eventoChiudi, so closing the popup is up to the subscriber.
 */
using System;
using Login.BraneLio.Entity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.Garmeza.InterventiNonInoltrati
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpMessaggioErroreInoltroInterventoView : Xamarin.Forms.ContentView, IIdentity
    {
        public PopUpMessaggioErroreInoltroInterventoViewModel model;
        private InterventoXVisualizzazione _interventoXVisualizzazione;
        /// <summary>
        /// Fixed identifier required by IIdentity, the same for every instance.
        /// </summary>
        public string MyMBId
        {
            get
            {
                return "PopUpMessaggioErroreInoltroInterventoView";
            }
        }
        public PopUpMessaggioErroreInoltroInterventoView(InterventoXVisualizzazione interventoXVisualizzazione)
        {
            InitializeComponent();
            _interventoXVisualizzazione = interventoXVisualizzazione;
            // The view model gets a reference back to this view.
            model = new PopUpMessaggioErroreInoltroInterventoViewModel(this);
            this.BindingContext = model;

            // Runs after the view model has become the binding context.
            model.SetDatoMessaggio(_interventoXVisualizzazione);


            SuperButton bottoneChiudi1 = new SuperButton(1);
            bottoneChiudi1.Stroke = Color.Black;
            bottoneChiudi1.StrokeThickness = 1;
            bottoneChiudi1.CornerRadius = 15;
            bottoneChiudi1.Padding = 0;
            bottoneChiudi1.Margin = new Thickness(0, 5, 0, 0);
            bottoneChiudi1.Text1 = "Chiudi";
            bottoneChiudi1.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            bottoneChiudi1.IsVisible = true;
            bottoneChiudi1.FillColor = Color.FromHex("FFFFFF");
            // The code-built button becomes the content of the bottoneChiudi element declared in
            // XAML.
            bottoneChiudi.Content = bottoneChiudi1;


            // The event is raised with null sender and arguments. With no subscriber, a click does
            // nothing.
            bottoneChiudi1.Clicked += (sender, e) =>
            {
                if (eventoChiudi != null)
                {
                    eventoChiudi(null, null);
                }
            };

        }

        public event EventHandler eventoChiudi;

    }
}

/*
 * A popup content view that loads its compiled XAML, applies its identity, and relays its close
 * and confirm clicks to subscribers as the Chiudi and Conferma events.
 */
using System;
using RalsaZa;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.Garmeza
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpInoltroInterventiView : ContentView, IIdentity
    {
        SuperButton buttonChiudi;
        SuperButton buttonConferma;
        SuperButton buttonAnnulla;

        public PopUpInoltroInterventiView()
        {
            InitializeComponent();

            #region IdentityModifier

            ((IIdentity)this).ApplyIdentity();

            #endregion
        }

        /// <summary>
        /// A fixed identifier, the same for every instance of this view.
        /// </summary>
        public string MyMBId => "PopUpInoltroInterventiView";

        public event EventHandler Conferma;
        public event EventHandler Chiudi;

        public void eventoChiudiClicked(object sender, EventArgs e)
        {
            // With no subscribers the event is null, and invoking it would throw.
            if (Chiudi != null)
            {
                // The original sender is forwarded, so subscribers receive the clicked control
                // rather than this view.
                Chiudi(sender, e);
            }

        }
        public void eventoConfermaClicked(object sender, EventArgs e)
        {
            if (Conferma != null)
            {
                // Same relay as Chiudi, with the same null guard.
                Conferma(sender, e);
            }
         
        }
    }
}

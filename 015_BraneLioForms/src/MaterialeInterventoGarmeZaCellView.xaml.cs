/*
 * Turns taps on a single material row into named commands sent to the responder view that
 * Utility_view.GetCurrentResponderView finds for this cell. Each handler reads the row's model
 * from BindingContext and passes it with a command string: "SelezionataCella", "QuantitaClicked",
 * "QuantitaResoClicked", "EliminaRiga", "QuantitaNonConformeClicked" or "QuantitaGuastoClicked".
 * Some handlers also set flags on that model. The order differs: the delete-mode toggles send the
 * command first and then change isModalitaCancellazione, while the quantity handlers set
 * isSelezionato before sending.
 */
using MR.Gestures;
using MaterialeInterventoGarmeZaModel = BraneLio.Forms.MaterialeInterventoAssiTecModel;
using Login.BraneLio.Entity;
using System;
using Login.BraneLio.Lucene.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaterialeInterventoGarmeZaCellView : ContentView, IIdentity
    {
        public RigaMateriale rigaMateriale;
        /// <summary>
        /// Fixed identifier for the IIdentity contract, so every instance of this cell reports the
        /// same value.
        /// </summary>
        public string MyMBId => "MaterialeInterventoGarmeZaCellView";

        public MaterialeInterventoGarmeZaModel model { get; set; }

        public event EventHandler SelettoreRigaPressed;

         public MaterialeInterventoGarmeZaCellView()
         {
             // Builds the XAML-compiled layout; it must run before any element declared there is
             // used.
             InitializeComponent();
         }

        private void ModalitaCancella(object sender, EventArgs e)
        {
            // BindingContext must be a MaterialeInterventoGarmeZaModel. Otherwise the model is
            // null, and setting the flag throws after the command has already been sent.
            MaterialeInterventoGarmeZaModel materialeCorrente = BindingContext as MaterialeInterventoGarmeZaModel;
            Utility_view.GetCurrentResponderView(this).Command(this, "SelezionataCella", materialeCorrente);
            materialeCorrente.isModalitaCancellazione = true;
        }

        private void ModalitaNormale(object sender, EventArgs e)
        {
            // Mirror of ModalitaCancella: the command goes out first, then delete mode is switched
            // off, so the receiver still sees the previous flag value.
            MaterialeInterventoGarmeZaModel materialeCorrente = BindingContext as MaterialeInterventoGarmeZaModel;
            Utility_view.GetCurrentResponderView(this).Command(this, "SelezionataCella", materialeCorrente);
            materialeCorrente.isModalitaCancellazione = false;
        }

        private void CellaSelezionata_Touch(object sender, EventArgs e)
        {
                // Plain selection: the model is forwarded as is, with no flags changed.
                MaterialeInterventoGarmeZaModel materialeCorrente = BindingContext as MaterialeInterventoGarmeZaModel;
                Utility_view.GetCurrentResponderView(this).Command(this, "SelezionataCella", materialeCorrente);
        }

        private void QuantitaClicked(object sender, EventArgs e)
        {
            MaterialeInterventoGarmeZaModel materialeCorrente = BindingContext as MaterialeInterventoGarmeZaModel;
            // Setting isSelezionato before the command means the receiver already sees this row as
            // selected when it handles "QuantitaClicked".
            materialeCorrente.isSelezionato = true;
            Utility_view.GetCurrentResponderView(this).Command(this, "QuantitaClicked", materialeCorrente);
        }

        private void QuantitaResoClicked(object sender, EventArgs e)
        {
            MaterialeInterventoGarmeZaModel materialeCorrente = BindingContext as MaterialeInterventoGarmeZaModel;
            // Same order as QuantitaClicked, with only the command name changed.
            materialeCorrente.isSelezionato = true;
            Utility_view.GetCurrentResponderView(this).Command(this, "QuantitaResoClicked", materialeCorrente);
        }

        public void EliminaRiga(object sender, EventArgs e)
        {
            // The model is forwarded unchanged, with no selection flag set.
            MaterialeInterventoGarmeZaModel materialeCorrente = BindingContext as MaterialeInterventoGarmeZaModel;
            Utility_view.GetCurrentResponderView(this).Command(this, "EliminaRiga", materialeCorrente);
        }
        
        public void QuantitaNonConformeClicked(object sender, EventArgs e)
        {
            MaterialeInterventoGarmeZaModel materialeCorrente = BindingContext as MaterialeInterventoGarmeZaModel;
            // The row is marked selected before the command is dispatched.
            materialeCorrente.isSelezionato = true;
            Utility_view.GetCurrentResponderView(this).Command(this, "QuantitaNonConformeClicked", materialeCorrente);
        }
        
        public void QuantitaGuastoClicked(object sender, EventArgs e)
        {
            MaterialeInterventoGarmeZaModel materialeCorrente = BindingContext as MaterialeInterventoGarmeZaModel;
            // The row is marked selected before the command is dispatched, as in the other
            // quantity handlers.
            materialeCorrente.isSelezionato = true;
            Utility_view.GetCurrentResponderView(this).Command(this, "QuantitaGuastoClicked", materialeCorrente);
        }
    }
}

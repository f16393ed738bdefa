/*
 * A cell view that turns taps into commands: each handler reads its BindingContext as a
 * GestioneOreCellModel and passes it, with a string key, to the responder view found by
 * Utility_view.GetCurrentResponderView. Three handlers send "SelezionataCella", and two of them
 * also switch isModalitaCancellazione.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BraneLio.Forms
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GestioneOreCellView : ContentView, IIdentity
	{
		public string MyMBId { get { return "GestioneOreCellView"; } }
		public GestioneOreCellView()
		{
			InitializeComponent();
		}
		void ModalitaCancella(object sender, System.EventArgs e)
		{
			// If the BindingContext is not a GestioneOreCellModel, CurrentModel is null and the
			// flag assignment after the Command call throws.
			GestioneOreCellModel CurrentModel = BindingContext as GestioneOreCellModel;
			Utility_view.GetCurrentResponderView(this).Command(this, "SelezionataCella", CurrentModel);
			CurrentModel.isModalitaCancellazione = true;
		}
		void ModalitaNormale(object sender, System.EventArgs e)
		{
			GestioneOreCellModel CurrentModel = BindingContext as GestioneOreCellModel;
			Utility_view.GetCurrentResponderView(this).Command(this, "SelezionataCella", CurrentModel);
			CurrentModel.isModalitaCancellazione = false;
		}
		void CellaSelezionata_Touch(object sender, System.EventArgs e)
		{
			GestioneOreCellModel CurrentModel = BindingContext as GestioneOreCellModel;
			Utility_view.GetCurrentResponderView(this).Command(this, "SelezionataCella", CurrentModel);
		}
		void QuantitaClicked(object sender, System.EventArgs e)
		{
			GestioneOreCellModel CurrentModel = BindingContext as GestioneOreCellModel;
			// The flag is set before the command, so the responder already sees this row as
			// selected when it handles "QuantitaClicked".
			CurrentModel.isSelezionato = true;
			Utility_view.GetCurrentResponderView(this).Command(this, "QuantitaClicked", CurrentModel);
		}
		public void EliminaRiga(object sender, System.EventArgs e)
		{
			GestioneOreCellModel CurrentModel = BindingContext as GestioneOreCellModel;
			Utility_view.GetCurrentResponderView(this).Command(this, "EliminaRiga", CurrentModel);
		}
	}
}

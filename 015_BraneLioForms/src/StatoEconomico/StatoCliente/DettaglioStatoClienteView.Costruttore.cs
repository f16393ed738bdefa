/*
 * Builds this content view's controls from its XAML markup whenever an instance is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
	public partial class DettaglioStatoClienteView : ContentView
	{
		public DettaglioStatoClienteView ()
		{
			InitializeComponent ();
		}
	}
}

/*
 * Sets the ListView's item template in code, so that each row gets a new transparent detail view
 * wrapped in a custom view cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
	public partial class DettaglioDestinazioniClienteView : ContentView
	{
		public DettaglioDestinazioniClienteView ()
		{
			InitializeComponent ();

			this.ListView.ItemTemplate = new DataTemplate(()=>
			{
				CellDettaglioDestinazioniView cell = new CellDettaglioDestinazioniView();
				var cellWrapper = new CustomViewCell();
				// Gives each wrapper its own name scope, separate from this view's.
				Xamarin.Forms.Internals.NameScope.SetNameScope(cellWrapper, new Xamarin.Forms.Internals.NameScope());
				cell.BackgroundColor = Color.Transparent;
				cellWrapper.View = cell;
				return cellWrapper;
			});
		}
	}
}

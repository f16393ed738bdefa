/*
 * Sets up the view's layout, then gives its list a template that builds each row as a custom cell
 * wrapping a transparent document cell view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati
{
	public partial class ListaDocumentiInoltratiView : ContentView
	{
		public ListaDocumentiInoltratiView ()
		{
			InitializeComponent ();
			ListView.ItemTemplate = new DataTemplate(CreaCellaDocumento);
		}

		private static object CreaCellaDocumento()
		{
			// The template calls this factory for each cell it creates, so every row gets its own
			// new cell and view.
			return new CustomViewCell
			{
				View = new CellDocumentiInoltratiView { BackgroundColor = Color.Transparent }
			};
		}
	}
}

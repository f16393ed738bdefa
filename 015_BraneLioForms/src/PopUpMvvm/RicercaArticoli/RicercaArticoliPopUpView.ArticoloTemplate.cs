using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.PopUpMvvm.RicercaArticoli
{
	public partial class RicercaArticoliPopUpView : ContentView
	{
		// Item template for the article list: each row is a custom cell hosting the article view.
		private static DataTemplate CreateArticoloTemplate ()
		{
			return new DataTemplate (() =>
			{
				var articolo = new CellRicercaArticoloView ();
				var cell = new CustomViewCell ();
				// Each row gets its own name scope, so names registered inside one cell never
				// clash with other rows or the page.
				NameScope.SetNameScope (cell, new NameScope ());
				cell.View = articolo;
				return cell;
			});
		}
	}
}

/*
 * Gives the view's ListView an item template that wraps a statistics cell in a custom view cell
 * and colours its background from each item's IsSelectedAll flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato {
	public partial class ListaStatisticaOrdinatoClienteFullScreenView : ContentView {
		public ListaStatisticaOrdinatoClienteFullScreenView () {
			InitializeComponent ();
            ListView.ItemTemplate = new DataTemplate(() =>
            {
                CellaStatisticaOrdinatoClienteFullScrennView cell = new CellaStatisticaOrdinatoClienteFullScrennView();
                // Runs for each created cell, fetching the converter from Resources each time.
                cell.SetBinding(BackgroundColorProperty, new Binding("IsSelectedAll", converter: ( Resources["BoolToTransparentOrLightGray"] as IValueConverter )));
                return new BraneLio.Forms.CustomRenderer.CustomViewCell
                {
                    View = cell,
                };

            });
        }
	}
}

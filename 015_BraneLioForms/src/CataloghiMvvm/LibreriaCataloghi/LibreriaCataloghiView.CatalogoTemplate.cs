/*
 * Builds in code the cell template for a catalog list. Each cell is a two-row grid with a fitted
 * image above a centred code label, and its background follows the item's IsSelected value through
 * a converter. Single and double taps go to two different commands on the item. The converter is
 * looked up first in the view's resources, then in the application's.
 */
using Login.BraneLio.Entity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.CataloghiMvvm.LibreriaCataloghi
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LibreriaCataloghiView : ContentView
	{
		public LibreriaCataloghiView ()
		{
			InitializeComponent ();
        }

		/// <summary>
		/// The factory lambda runs for each cell created, so every cell gets its own grid,
		/// recognizers and bindings to that cell's item.
		/// </summary>
		private DataTemplate CreateCatalogoTemplate()
		{
			return new DataTemplate(
				() =>
				{
					Grid viewCellContainer = new Grid()
					{
						Padding = new Thickness(2),
					};
					viewCellContainer.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsSelected", BindingMode.Default, FindConverter("BoolToGrayOrDADADA")));
					var tapGestureRecognizer = new TapGestureRecognizer();
					tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TapCommand"));
					tapGestureRecognizer.NumberOfTapsRequired = 1;
					viewCellContainer.GestureRecognizers.Add(tapGestureRecognizer);
					var doubleTapGestureRecognizer = new TapGestureRecognizer();
					doubleTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DoubleTapCommand"));
					doubleTapGestureRecognizer.NumberOfTapsRequired = 2;
					viewCellContainer.GestureRecognizers.Add(doubleTapGestureRecognizer);

					// Fixed row heights of 170 and 30, plus 2 units of padding on each side, make
					// every cell 204 units tall.
					viewCellContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(170) });
					viewCellContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
					var image = new Image();
					image.SetValue(Grid.RowProperty, 0);
					image.SetBinding(Image.SourceProperty, "ImageCatalogo");
					image.Aspect = Aspect.AspectFit;
					image.BackgroundColor = Color.White;
					image.HorizontalOptions = LayoutOptions.Center;
					image.VerticalOptions = LayoutOptions.Center;

					viewCellContainer.Children.Add(image);

					var label = new Label { };
					label.SetValue(Grid.RowProperty, 1);
					// This path goes through the item's CatalogoArticoli. If that is null, the
					// label shows no text.
					label.SetBinding(Label.TextProperty, new Binding("CatalogoArticoli.Codice"));
					label.TextColor = Color.White;
					label.VerticalTextAlignment = TextAlignment.Center;
					label.HorizontalTextAlignment = TextAlignment.Center;

					viewCellContainer.Children.Add(label);

					return viewCellContainer;
				});
		}

		/// <summary>
		/// Local resources take precedence over the application's. A resource found under the key
		/// that is not an IValueConverter returns null at once, without falling through to the
		/// application lookup.
		/// </summary>
		private IValueConverter FindConverter(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
				return value as IValueConverter;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as IValueConverter;
			return null;
		}
    }
}

/*
 * Builds one list row for the pop-up view's data template and loads the view's XAML at run time.
 * LoadDataTemplate makes a grid with a bound label, two bound buttons and a thin separator line,
 * and wraps it in a CustomViewCell. Its bindings have no source set, so they resolve against the
 * cell's BindingContext. FindStyle looks up label styles, first in the elements in parentValues,
 * then in root, then in the application's resources, so those fields should be set before a row is
 * built.
 */
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.PopUpMvvm.ArrivoMerce
{
    public partial class ArrivoMercePopUpView : ContentView
    {
        private void __InitComponentRuntime ()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::BraneLio.Forms.PopUpMvvm.ArrivoMerce.ArrivoMercePopUpView));
		}
		private sealed class ArrivoRowTemplate
		{
			internal object[] parentValues;
			internal global::BraneLio.Forms.PopUpMvvm.ArrivoMerce.ArrivoMercePopUpView root;
			public ArrivoRowTemplate()
			{
			}
			internal object LoadDataTemplate()
			{
				// The first column is a fixed 15-unit spacer, and the rest is split 50:30:20. For
				// example, a 365-unit width leaves 350, which gives 175, 105 and 70.
				var grid = new Grid { Padding = new Thickness(0, 5, 0, 0) };
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
				// Row 0 is the 30-unit content line, and row 1 is the 1-unit separator.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

				var puntoVenditaLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
				Grid.SetRow(puntoVenditaLabel, 0);
				Grid.SetColumn(puntoVenditaLabel, 1);
				puntoVenditaLabel.SetBinding(Label.TextProperty, "PuntoVendita");
				// If no source holds the key, or the value found is not a Style, the label's Style
				// is set to null.
				puntoVenditaLabel.Style = FindStyle("labelNera12B");
				grid.Children.Add(puntoVenditaLabel);

				// InputTransparent lets touches pass to the cell instead of the button.
				var lottoButton = new Button
				{
					InputTransparent = true,
					FontSize = 12,
					BackgroundColor = Color.White,
					BorderColor = Color.Gray
				};
				Grid.SetRow(lottoButton, 0);
				Grid.SetColumn(lottoButton, 2);
				lottoButton.SetBinding(Button.TextProperty, "Lotto");
				lottoButton.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleLotto");
				grid.Children.Add(lottoButton);

				var quantitaButton = new Button
				{
					InputTransparent = true,
					FontSize = 12,
					BackgroundColor = Color.White,
					BorderColor = Color.Gray
				};
				Grid.SetRow(quantitaButton, 0);
				Grid.SetColumn(quantitaButton, 3);
				quantitaButton.SetBinding(Button.TextProperty, "Quantita");
				grid.Children.Add(quantitaButton);

				var separator = new BoxView { Color = Color.Black };
				Grid.SetRow(separator, 1);
				Grid.SetColumn(separator, 0);
				// The separator spans all four columns, spacer included.
				Grid.SetColumnSpan(separator, 4);
				grid.Children.Add(separator);

				return new CustomViewCell { View = grid };
			}
			private Style FindStyle(string key)
			{
				object value;
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						var element = parent as VisualElement;
						// The first element holding the key ends the search, even if its value is
						// not a Style.
						if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
							return value as Style;
					}
				}
				if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
					return value as Style;
				if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
					return value as Style;
				return null;
			}
		}
		private sealed partial class ArrivoSecondTemplate
		{
			internal object[] parentValues;
			internal global::BraneLio.Forms.PopUpMvvm.ArrivoMerce.ArrivoMercePopUpView root;
			public ArrivoSecondTemplate()
			{
			}
		}
	}
}

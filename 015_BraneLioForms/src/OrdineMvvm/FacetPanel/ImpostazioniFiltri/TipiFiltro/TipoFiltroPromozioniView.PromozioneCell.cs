/*
 * Builds in code the list cell for one promotion row: a grid holding a checkbox, a code label, a
 * description label and a separator line, each bound to properties of the cell's binding context.
 * A tap anywhere on the grid runs the context's ToggledAbilitatoCommand, while the checkbox only
 * shows IsAbilitatoValue. Converters and the style are fetched through FindResource, which checks
 * this view's resources before the application's.
 */
using BraneLio.Forms.CustomView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm.FacetPanel.ImpostazioniFiltri.TipiFiltro
{
	public partial class TipoFiltroPromozioniView : ContentView
	{
		private ViewCell CreatePromozioneCell()
		{
			var grid = new Grid
			{
				Padding = new Thickness(0, 5, 0, 0),
				MinimumHeightRequest = 35
			};
			grid.SetBinding(VisualElement.BackgroundColorProperty,
				new Binding("IsSelected", converter: (IValueConverter)FindResource("BoolToTransparentOrLightGray")));

			// The gesture is on the whole grid, so tapping anywhere in the row runs the command.
			var tap = new TapGestureRecognizer();
			tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggledAbilitatoCommand"));
			grid.GestureRecognizers.Add(tap);

			// The fixed columns of 15 and 30 are laid out first, and the five star columns split
			// what remains in the ratio 15:18:31:18:18, which sums to 100; at a width of 445 that
			// leaves 400, giving 60, 72, 124, 72 and 72.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(31, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

			// The row heights are 20 for the code, Auto for the description and 1 for the
			// separator line.
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

			var checkBox = new CheckBoxCustom
			{
				InputTransparent = true,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HeightRequest = 25,
				WidthRequest = 25
			};
			Grid.SetRow(checkBox, 0);
			Grid.SetColumn(checkBox, 1);
			// Spanning both text rows centres the checkbox beside the code and the description
			// together.
			Grid.SetRowSpan(checkBox, 2);
			checkBox.SetBinding(CheckBoxCustom.IsAbilitatoProperty, new Binding("IsAbilitatoValue"));
			grid.Children.Add(checkBox);

			var codiceLabel = new Label
			{
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(codiceLabel, 0);
			Grid.SetColumn(codiceLabel, 2);
			// Columns 2 to 5 are used, leaving the last 30-wide column empty.
			Grid.SetColumnSpan(codiceLabel, 4);
			codiceLabel.SetBinding(Label.TextProperty, new Binding("CoppiaValori.Codice"));
			codiceLabel.Style = (Style)FindResource("labelNera12B(T)");
			grid.Children.Add(codiceLabel);

			var descrizioneLabel = new Label();
			Grid.SetRow(descrizioneLabel, 1);
			Grid.SetColumn(descrizioneLabel, 2);
			Grid.SetColumnSpan(descrizioneLabel, 4);
			descrizioneLabel.SetBinding(Label.TextProperty, new Binding("CoppiaValori.Descrizione"));
			descrizioneLabel.SetBinding(Label.TextColorProperty,
				new Binding("IsGruppoNonAssegnato", converter: (IValueConverter)FindResource("BoolToBlackOrRed")));
			descrizioneLabel.VerticalTextAlignment = TextAlignment.Center;
			descrizioneLabel.FontSize = 12;
			descrizioneLabel.FontAttributes = FontAttributes.Bold;
			grid.Children.Add(descrizioneLabel);

			var separator = new BoxView
			{
				Color = Color.Black
			};
			Grid.SetRow(separator, 2);
			Grid.SetColumn(separator, 0);
			// All seven columns are spanned, so the 1-high row draws a line across the full cell.
			Grid.SetColumnSpan(separator, 7);
			grid.Children.Add(separator);

			return new ViewCell { View = grid };
		}

		private object FindResource(string key)
		{
			// Resources may be null on this view, so it is checked before the lookup; a key
			// missing here falls through to the application dictionary.
			if (Resources != null && Resources.TryGetValue(key, out object value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}

/*
 * Builds in code the list cell for one promotion: a grid of six columns and three rows holding a
 * checkbox, the code, the description, start and end dates and a separator line, all bound to the
 * cell's binding context. A tap anywhere on the row runs the item's ToggledAbilitatoCommand, while
 * the checkbox takes no input and only shows IsAbilitatoValue. The style and the converter are
 * found by key, first up the owner's Parent chain and then in the application resources.
 */
using BraneLio.Forms.CustomView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm.FacetPanel.ImpostazioniFiltri.TipiFiltro
{
    public partial class TipoFiltroPromozioniView : ContentView
    {
        private sealed class PromozioneCellTemplate
        {
            /// <summary>
            /// Starting point for TrovaRisorsa's walk up the Parent chain, so the resources found
            /// depend on where this element sits in the tree when a cell is built.
            /// </summary>
            private readonly Element owner;

            internal PromozioneCellTemplate(Element owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Creates a fresh ViewCell on every call with nothing cached, so each row gets its own
            /// controls and bindings.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0, 5, 0, 0),
                    MinimumHeightRequest = 35
                };
                // The row background follows the item's IsSelected through the converter found
                // under that key.
                grid.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelected", converter: (IValueConverter)TrovaRisorsa("BoolToTransparentOrLightGray")));

                // The tap is attached to the whole grid; the checkbox below is InputTransparent,
                // so taps on it fall through to this recognizer too.
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, "ToggledAbilitatoCommand");
                grid.GestureRecognizers.Add(tap);

                // Column 0 is a fixed 15-unit margin, and the other five share the rest at
                // 15:18:31:18:18 out of 100 stars. For example, a 415-unit width leaves 400, so
                // column 3 gets 124.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(31, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });

                // Row 0 is a fixed 20 units for the code and dates, row 1 grows to fit the
                // description, and row 2 is the 1-unit separator.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                var check = new CheckBoxCustom
                {
                    InputTransparent = true,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 25,
                    WidthRequest = 25
                };
                Grid.SetRow(check, 0);
                Grid.SetColumn(check, 1);
                // Spans rows 0 and 1 so the box is centred beside both the code and the
                // description.
                Grid.SetRowSpan(check, 2);
                check.SetBinding(CheckBoxCustom.IsAbilitatoProperty, "IsAbilitatoValue");
                grid.Children.Add(check);

                var codice = new Label { VerticalTextAlignment = TextAlignment.Center };
                Grid.SetRow(codice, 0);
                Grid.SetColumn(codice, 2);
                // Spans columns 2 and 3 only, leaving columns 4 and 5 free for the two dates in
                // the same row.
                Grid.SetColumnSpan(codice, 2);
                codice.SetBinding(Label.TextProperty, "TestataPromozione.Codice");
                codice.Style = (Style)TrovaRisorsa("labelNera12B(T)");
                grid.Children.Add(codice);

                var descrizione = new Label { VerticalTextAlignment = TextAlignment.Center };
                Grid.SetRow(descrizione, 1);
                Grid.SetColumn(descrizione, 2);
                // Spans columns 2 to 5 because row 1 has no dates, so the description can use the
                // full width.
                Grid.SetColumnSpan(descrizione, 4);
                descrizione.SetBinding(Label.TextProperty, "TestataPromozione.Descrizione");
                descrizione.Style = (Style)TrovaRisorsa("labelNera12B(T)");
                grid.Children.Add(descrizione);

                var dataInizio = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 12,
                    TextColor = Color.Black
                };
                Grid.SetRow(dataInizio, 0);
                Grid.SetColumn(dataInizio, 4);
                dataInizio.SetBinding(Label.TextProperty,
                    new Binding("TestataPromozione.DataInizioValidita", stringFormat: "{0:dd/MM/yyyy}"));
                grid.Children.Add(dataInizio);

                var dataFine = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 12,
                    TextColor = Color.Black
                };
                Grid.SetRow(dataFine, 0);
                Grid.SetColumn(dataFine, 5);
                dataFine.SetBinding(Label.TextProperty,
                    new Binding("TestataPromozione.DataFineValidita", stringFormat: "{0:dd/MM/yyyy}"));
                grid.Children.Add(dataFine);

                var separatore = new BoxView { Color = Color.Black };
                Grid.SetRow(separatore, 2);
                Grid.SetColumn(separatore, 0);
                // Covers all six columns, including margin column 0, so the line crosses the full
                // row.
                Grid.SetColumnSpan(separatore, 6);
                grid.Children.Add(separatore);

                return new ViewCell { View = grid };
            }

            private object TrovaRisorsa(string key)
            {
                // Checks the nearest element first, so a key defined closer to the owner wins over
                // the same key further up or in the application.
                for (Element element = owner; element != null; element = element.Parent)
                {
                    if (element is VisualElement visual && visual.Resources != null
                        && visual.Resources.TryGetValue(key, out var value))
                        return value;
                }

                if (Application.Current?.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out var risorsa))
                    return risorsa;

                // Returns null when no dictionary has the key, so the callers' casts give a null
                // style or converter.
                return null;
            }
        }
    }
}

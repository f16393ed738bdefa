/*
 * Builds a list cell in code that shows an item's code, description, variant descriptions and unit
 * of measure in a three-column grid, with a thin separator row at the bottom. LoadDataTemplate
 * puts the cell together and returns it as object. CreateVarianteLabel makes each variant label.
 * FindResource looks up styles and the converter, first on the visual elements in parentValues and
 * then in the application resources. parentValues should be set before LoadDataTemplate runs; if
 * it is null, only application resources are searched.
 */
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.PopUpMvvm.RicercaArticoli
{
    public partial class RicercaArticoliPopUpView : ContentView
    {
        private sealed partial class VariantiTemplate
        {
            /// <summary>
            /// Searched in array order by FindResource: the first VisualElement whose Resources
            /// holds the key wins, and entries that are not VisualElements are skipped.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();

                var grid = new Grid
                {
                    Padding = new Thickness(0, 5, 0, 0)
                };
                // Star widths split the space 10:85:5, so a 200-unit-wide cell gets columns of 20,
                // 170 and 10. Row 0 is fixed at 30, row 1 sizes to the description, and row 2 is
                // one unit high for the separator.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(85, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                var codiceLabel = new Label
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("labelNera12B(T)")
                };
                Grid.SetRow(codiceLabel, 0);
                Grid.SetColumn(codiceLabel, 0);
                codiceLabel.SetBinding(Label.TextProperty, "Articolo.Codice");
                grid.Children.Add(codiceLabel);

                var descrizioneLabel = new Label
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("labelNera12(T)")
                };
                Grid.SetRow(descrizioneLabel, 1);
                Grid.SetColumn(descrizioneLabel, 0);
                // Spanning columns 0 and 1 gives the description 95 of the 100 stars, leaving the
                // narrow third column empty in this row.
                Grid.SetColumnSpan(descrizioneLabel, 2);
                descrizioneLabel.SetBinding(Label.TextProperty, "Articolo.Descrizione");
                grid.Children.Add(descrizioneLabel);

                // This grid and quattroVariantiGrid sit in the same cell (row 0, column 1) and
                // overlap, so only their IsVisible bindings decide what shows there.
                var treVariantiGrid = new Grid();
                Grid.SetRow(treVariantiGrid, 0);
                Grid.SetColumn(treVariantiGrid, 1);
                // If the converter key is not found, FindResource returns null, the cast yields a
                // null converter and the binding uses the raw flag.
                treVariantiGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsVisibleQuartaVariante", converter: (IValueConverter)FindResource("BoolToNotBool")));
                treVariantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                treVariantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                treVariantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                treVariantiGrid.Children.Add(CreateVarianteLabel("DescrizionePrimaVariante", 0));
                treVariantiGrid.Children.Add(CreateVarianteLabel("DescrizioneSecondaVariante", 1));
                treVariantiGrid.Children.Add(CreateVarianteLabel("DescrizioneTerzaVariante", 2));
                grid.Children.Add(treVariantiGrid);

                var quattroVariantiGrid = new Grid();
                Grid.SetRow(quattroVariantiGrid, 0);
                Grid.SetColumn(quattroVariantiGrid, 1);
                // Bound to the flag directly, while the three-column grid goes through
                // BoolToNotBool.
                quattroVariantiGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleQuartaVariante");
                quattroVariantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                quattroVariantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                quattroVariantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                quattroVariantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                quattroVariantiGrid.Children.Add(CreateVarianteLabel("DescrizionePrimaVariante", 0));
                quattroVariantiGrid.Children.Add(CreateVarianteLabel("DescrizioneSecondaVariante", 1));
                quattroVariantiGrid.Children.Add(CreateVarianteLabel("DescrizioneTerzaVariante", 2));
                quattroVariantiGrid.Children.Add(CreateVarianteLabel("DescrizioneQuartaVariante", 3));
                grid.Children.Add(quattroVariantiGrid);

                // InputTransparent lets touches pass through to the cell. The button only serves
                // as a bordered, end-aligned box, 30 units wide, for the unit text.
                var umButton = new Button
                {
                    InputTransparent = true,
                    FontSize = 10,
                    BackgroundColor = Color.White,
                    BorderColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 30
                };
                Grid.SetRow(umButton, 0);
                Grid.SetColumn(umButton, 2);
                umButton.SetBinding(Button.TextProperty, "Articolo.UM");
                grid.Children.Add(umButton);

                var separatore = new BoxView
                {
                    Color = Color.Black
                };
                // Fills the one-unit row across all three columns to draw a line under each item.
                Grid.SetRow(separatore, 2);
                Grid.SetColumn(separatore, 0);
                Grid.SetColumnSpan(separatore, 3);
                grid.Children.Add(separatore);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// Sets only the column. The row stays at its default of 0, which is the only row in
            /// either variant grid. Text wraps and is centred inside the 30-unit-high row.
            /// </summary>
            private Label CreateVarianteLabel(string path, int column)
            {
                var label = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("labelNera12(T)")
                };
                Grid.SetColumn(label, column);
                label.SetBinding(Label.TextProperty, path);
                return label;
            }

            /// <summary>
            /// Returns null when the key exists nowhere. The casts at the call sites then give a
            /// null Style or converter rather than throwing.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                            return value;
                    }
                }

                object appValue = null;
                // The TryGetValue result is ignored, because appValue stays null on failure or
                // when there is no current application or resource dictionary.
                Application.Current?.Resources?.TryGetValue(key, out appValue);
                return appValue;
            }
        }
    }
}

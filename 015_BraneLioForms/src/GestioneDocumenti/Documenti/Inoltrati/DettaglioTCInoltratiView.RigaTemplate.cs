/*
 * Builds the list cell for one forwarded order line as a Xamarin.Forms grid. Each control binds to
 * a path on the cell's binding context. The line's code and description sit on top, with ordered,
 * settled, delivered, residual and fulfillable values and quantities below, and a one-unit
 * separator at the bottom. `LoadDataTemplate` builds the whole layout through three small helpers.
 * Styles and converters come from `FindResource`, which looks first in the elements held in
 * `parentValues` and then in the application's resources.
 */
using Xamarin.Forms;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati
{
    public partial class DettaglioTCInoltratiView : ContentView
    {
        private sealed partial class RigaTemplate
        {
            /// <summary>
            /// Elements whose `Resources` are searched in array order before the application's. May
            /// be null, in which case only application resources are used.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call returns a new `CustomViewCell` with its own grid and controls, so no
            /// controls are shared between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();

                var grid = new Grid
                {
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(0, 5, 0, 0)
                };

                // Column 0 has a fixed width of 15. The remaining width is split among eleven star
                // columns totalling 95 stars. For a 205-wide row, the other 190 is shared, so
                // column 1 (12*) gets 24 and column 10 (3*) gets 6.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });

                // Rows 0–1 hold the two title lines and rows 2–3 hold values and quantities. Row
                // 4, at height 1, is only the separator line.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                AddTitleLabel(grid, 0, "RigaOrdine.art.Codice");
                AddTitleLabel(grid, 1, "RigaOrdine.art.Descrizione");

                // The reference spans columns 0 and 1, so it covers both the fixed column and the
                // 12-star column.
                var riferimentoButton = AddStatisticButton(grid, 2, 0, "LabelRiferimentoTC");
                Grid.SetColumnSpan(riferimentoButton, 2);

                AddStatisticButton(grid, 2, 2, "RigaOrdine.IdRiga");
                AddStatisticButton(grid, 2, 3, "RigaOrdine.art.UM");

                // Unlike the statistic buttons, this button is not input-transparent, so taps
                // reach the bound `PrezzoNettoClicked` command.
                var prezzoNettoButton = new Button();
                Grid.SetRow(prezzoNettoButton, 2);
                Grid.SetColumn(prezzoNettoButton, 4);
                prezzoNettoButton.SetBinding(Button.TextProperty, "RigaOrdine.PrezzaturaImputata.PrezzoNettoFormatted");
                prezzoNettoButton.SetBinding(Button.CommandProperty, "PrezzoNettoClicked");
                // The style is not a fixed resource. It is recomputed by the converter from the
                // bound numeric value whenever that value changes.
                prezzoNettoButton.SetBinding(VisualElement.StyleProperty,
                    new Binding("RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione",
                        converter: (IValueConverter)FindResource("NumberToStyleInoltrati")));
                grid.Children.Add(prezzoNettoButton);

                // Column 5 holds row captions: the row-2 caption is for values and the row-3
                // caption is for quantities, matching the pairs in columns 6–9 and 11.
                AddTranslatedLabel(grid, 2, 5, "ListaArticoliDocumento.Valore");
                AddTranslatedLabel(grid, 3, 5, "ListaArticoliDocumento.Quantita");

                AddStatisticButton(grid, 2, 6, "ValoreOrdinato");
                AddStatisticButton(grid, 3, 6, "RigaOrdine.QuantitaImputata");
                AddStatisticButton(grid, 2, 7, "ValoreSaldato");
                AddStatisticButton(grid, 3, 7, "RigaOrdine.QuantitaSaldata");
                AddStatisticButton(grid, 2, 8, "ValoreConsegnato");
                AddStatisticButton(grid, 3, 8, "RigaOrdine.QuantitaBollettata");
                AddStatisticButton(grid, 2, 9, "ValoreResiduo");
                AddStatisticButton(grid, 3, 9, "RigaOrdine.QuantitaResidua");

                // Input-transparent like the statistic buttons, so a tap on the image passes
                // through to the cell.
                var evadibilitaImage = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    InputTransparent = true
                };
                Grid.SetRow(evadibilitaImage, 2);
                Grid.SetColumn(evadibilitaImage, 10);
                evadibilitaImage.SetBinding(Image.SourceProperty, "ImageSourceEvadibilita");
                grid.Children.Add(evadibilitaImage);

                AddStatisticButton(grid, 2, 11, "ValoreEvadibile");
                AddStatisticButton(grid, 3, 11, "RigaOrdine.QuantitaEvadibile");

                // Added last, so it draws above any earlier children; its 12-column span covers
                // the full row width.
                var separator = new BoxView { Color = Color.Black };
                Grid.SetRow(separator, 4);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 12);
                grid.Children.Add(separator);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// Spans all 12 columns, so a long code or description is not squeezed into column 0's
            /// fixed 15-unit width.
            /// </summary>
            private void AddTitleLabel(Grid grid, int row, string path)
            {
                var label = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("labelNera12B(T)")
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                Grid.SetColumnSpan(label, 12);
                label.SetBinding(Label.TextProperty, path);
                grid.Children.Add(label);
            }

            /// <summary>
            /// Binds to the whole context (`.`), so the label text is whatever the converter
            /// returns for the item and `translationKey`, not a property of the item.
            /// </summary>
            private void AddTranslatedLabel(Grid grid, int row, int column, string translationKey)
            {
                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("labelNera12(T)")
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                // The key goes in as the converter parameter, so all caption labels can share one
                // converter and differ only by key.
                label.SetBinding(Label.TextProperty,
                    new Binding(".",
                        converter: (IValueConverter)FindResource("TranslateConverter"),
                        converterParameter: translationKey));
                grid.Children.Add(label);
            }

            /// <summary>
            /// Returned so callers can adjust placement further, as the reference button does with
            /// its column span.
            /// </summary>
            private Button AddStatisticButton(Grid grid, int row, int column, string path)
            {
                // `InputTransparent` lets taps pass through to the cell instead of being consumed
                // by a read-only display button.
                var button = new Button
                {
                    InputTransparent = true,
                    Style = (Style)FindResource("buttonStatistiche2")
                };
                Grid.SetRow(button, row);
                Grid.SetColumn(button, column);
                button.SetBinding(Button.TextProperty, path);
                grid.Children.Add(button);
                return button;
            }

            /// <summary>
            /// Returns the first match found, so a key in an earlier `parentValues` element hides
            /// the same key in later elements and in the application. Returns null if no dictionary
            /// has the key; callers cast that null straight into `Style` or `IValueConverter`.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Entries that are not `VisualElement`s, or that have no `Resources`, are
                        // skipped rather than ending the search.
                        if (parent is VisualElement element
                            && element.Resources != null
                            && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                // Fallback when `parentValues` is null or none of its elements hold the key.
                if (Application.Current != null
                    && Application.Current.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                return null;
            }
        }
    }
}

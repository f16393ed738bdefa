/*
 * Builds the list cell for a residual document row: a root grid whose single row holds three
 * overlapping subgrids. Each subgrid is shown only while its bound flag (IsSaldatoVisibile,
 * IsSaldatoInvisibile or IsEvadibileInvisibile) is true. The subgrids share the same header labels
 * and differ in which value columns they add. Every binding path is relative to the cell's binding
 * context. Styles and converters come from FindResource, which searches parentValues and then the
 * application resources, so parentValues must be set before LoadDataTemplate runs.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.StatoEconomico.Residuo.ResiduoArticolo
{
    public partial class ListaResiduoDocumentiView : ContentView
    {
        private sealed partial class ResiduoDocumentoTemplate
        {
            /// <summary>
            /// Elements searched in array order for resources; entries that are not VisualElement
            /// are skipped, and a null array makes FindResource throw on the foreach.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call builds a new, independent cell tree and returns it typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();

                var grid = new Grid();
                // Tints the whole row from IsSelected through the converter resource; a missing
                // key throws KeyNotFoundException here.
                grid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("BoolToTransparentOrLightGray")));
                grid.Padding = new Thickness(0);
                grid.Margin = new Thickness(0);
                // One Auto row; CreateGrid puts every subgrid in row 0, so they stack on one
                // another and only the visibility bindings decide what is seen.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Twelve columns: column 0 is a fixed 15-unit gutter and the rest share the width
                // by star weight. Labels start at column 2 and span 9 columns (2 to 10), values
                // fill columns 2 to 11, and the narrow 3* column 10 holds the image.
                var saldatoVisibileGrid = CreateGrid("IsSaldatoVisibile", "15", "8*", "11*", "8*", "14*", "11*", "9*", "9*", "9*", "9*", "3*", "9*");
                AddLabel(saldatoVisibileGrid, 0, 1, 1, "TestataOrdine.ClienteDoc.Codice", "labelNera12B(T)");
                AddLabel(saldatoVisibileGrid, 0, 2, 9, "TestataOrdine.ClienteDoc.Descrizione", "labelNera12B(T)");
                AddLabel(saldatoVisibileGrid, 1, 2, 9, "TestataOrdine.IndirizzoDoc.IndirizzoCompleto", "labelNera12(T)");
                // Formats the date as two-digit day, two-digit month and four-digit year separated
                // by slashes.
                AddButton(saldatoVisibileGrid, 2, "TestataOrdine.DataRegistrazione", "{0:dd/MM/yyyy}");
                AddButton(saldatoVisibileGrid, 3, "TestataOrdine.AgenteDoc.Codice", null);
                AddButton(saldatoVisibileGrid, 4, "LabelRiferimentoDocumento", null);
                AddButton(saldatoVisibileGrid, 5, "TestataOrdine.DataConsegna", "{0:dd/MM/yyyy}");
                // "#,0.00" groups thousands and keeps two decimals, so 1234.5 shows as 1,234.50
                // with the current culture's separators.
                AddButton(saldatoVisibileGrid, 6, "ValoreOrdinato", "{0:#,0.00}");
                AddButton(saldatoVisibileGrid, 7, "ValoreSaldato", "{0:#,0.00}");
                AddButton(saldatoVisibileGrid, 8, "ValoreConsegnato", "{0:#,0.00}");
                AddResiduoButton(saldatoVisibileGrid, 9);
                AddImage(saldatoVisibileGrid, 10);
                AddButton(saldatoVisibileGrid, 11, "ValoreEvadibile", "{0:#,0.00}");
                AddSeparator(saldatoVisibileGrid, 12);
                grid.Children.Add(saldatoVisibileGrid);

                // Eleven columns with no ValoreSaldato value, so ValoreConsegnato and every later
                // cell move one column left; the separator spans all 11.
                var saldatoInvisibileGrid = CreateGrid("IsSaldatoInvisibile", "15", "9*", "12*", "9*", "15*", "12*", "10*", "10*", "10*", "3*", "10*");
                AddLabel(saldatoInvisibileGrid, 0, 1, 1, "TestataOrdine.ClienteDoc.Codice", "labelNera12B(T)");
                AddLabel(saldatoInvisibileGrid, 0, 2, 9, "TestataOrdine.ClienteDoc.Descrizione", "labelNera12B(T)");
                AddLabel(saldatoInvisibileGrid, 1, 2, 9, "TestataOrdine.IndirizzoDoc.IndirizzoCompleto", "labelNera12(T)");
                AddButton(saldatoInvisibileGrid, 2, "TestataOrdine.DataRegistrazione", "{0:dd/MM/yyyy}");
                AddButton(saldatoInvisibileGrid, 3, "TestataOrdine.AgenteDoc.Codice", null);
                AddButton(saldatoInvisibileGrid, 4, "LabelRiferimentoDocumento", null);
                AddButton(saldatoInvisibileGrid, 5, "TestataOrdine.DataConsegna", "{0:dd/MM/yyyy}");
                AddButton(saldatoInvisibileGrid, 6, "ValoreOrdinato", "{0:#,0.00}");
                AddButton(saldatoInvisibileGrid, 7, "ValoreConsegnato", "{0:#,0.00}");
                AddResiduoButton(saldatoInvisibileGrid, 8);
                AddImage(saldatoInvisibileGrid, 9);
                AddButton(saldatoInvisibileGrid, 10, "ValoreEvadibile", "{0:#,0.00}");
                AddSeparator(saldatoInvisibileGrid, 11);
                grid.Children.Add(saldatoInvisibileGrid);

                // Ten columns with neither image nor ValoreEvadibile; labels span 8 columns (2 to
                // 9) so they end at the last column.
                var evadibileInvisibileGrid = CreateGrid("IsEvadibileInvisibile", "15", "9*", "12*", "9*", "15*", "11*", "11*", "11*", "11*", "11*");
                AddLabel(evadibileInvisibileGrid, 0, 1, 1, "TestataOrdine.ClienteDoc.Codice", "labelNera12B(T)");
                AddLabel(evadibileInvisibileGrid, 0, 2, 8, "TestataOrdine.ClienteDoc.Descrizione", "labelNera12B(T)");
                AddLabel(evadibileInvisibileGrid, 1, 2, 8, "TestataOrdine.IndirizzoDoc.IndirizzoCompleto", "labelNera12(T)");
                AddButton(evadibileInvisibileGrid, 2, "TestataOrdine.DataRegistrazione", "{0:dd/MM/yyyy}");
                AddButton(evadibileInvisibileGrid, 3, "TestataOrdine.AgenteDoc.Codice", null);
                AddButton(evadibileInvisibileGrid, 4, "LabelRiferimentoDocumento", null);
                AddButton(evadibileInvisibileGrid, 5, "TestataOrdine.DataConsegna", "{0:dd/MM/yyyy}");
                AddButton(evadibileInvisibileGrid, 6, "ValoreOrdinato", "{0:#,0.00}");
                AddButton(evadibileInvisibileGrid, 7, "ValoreSaldato", "{0:#,0.00}");
                AddButton(evadibileInvisibileGrid, 8, "ValoreConsegnato", "{0:#,0.00}");
                AddResiduoButton(evadibileInvisibileGrid, 9);
                AddSeparator(evadibileInvisibileGrid, 10);
                grid.Children.Add(evadibileInvisibileGrid);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// The GridLengthTypeConverter turns "15" into an absolute length of 15 and "8*" into a
            /// star weight of 8; an unparsable string throws. The four rows are 15 and 15 for the
            /// two label lines, 30 for the value row and 1 for the separator.
            /// </summary>
            private static Grid CreateGrid(string visibilityPath, params string[] columnWidths)
            {
                var grid = new Grid();
                Grid.SetRow(grid, 0);
                grid.Padding = new Thickness(0, 5, 0, 0);
                grid.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
                var lengthConverter = new GridLengthTypeConverter();
                foreach (var width in columnWidths)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)lengthConverter.ConvertFromInvariantString(width) });
                foreach (var height in new[] { "15", "15", "30", "1" })
                    grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)lengthConverter.ConvertFromInvariantString(height) });
                return grid;
            }

            /// <summary>
            /// The span is set only above 1 because 1 is already the default. A style key that is
            /// not found throws, and a resource that is not a Style fails the cast.
            /// </summary>
            private void AddLabel(Grid grid, int row, int column, int columnSpan, string path, string styleKey)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                if (columnSpan > 1)
                    Grid.SetColumnSpan(label, columnSpan);
                label.SetBinding(Label.TextProperty, new Binding(path));
                label.VerticalTextAlignment = TextAlignment.Center;
                label.Style = (Style)FindResource(styleKey);
                grid.Children.Add(label);
            }

            /// <summary>
            /// All value buttons sit in row 2. InputTransparent lets touches pass through, so the
            /// button only displays text and does not handle input itself. A null stringFormat
            /// shows the bound value without formatting.
            /// </summary>
            private void AddButton(Grid grid, int column, string path, string stringFormat)
            {
                var button = new Button();
                Grid.SetRow(button, 2);
                Grid.SetColumn(button, column);
                button.SetBinding(Button.TextProperty, new Binding(path, stringFormat: stringFormat));
                button.InputTransparent = true;
                button.Style = (Style)FindResource("buttonStatistiche2");
                grid.Children.Add(button);
            }

            /// <summary>
            /// Unlike the plain buttons, both background and text color follow IsSelected through
            /// two converters, so this cell restyles itself when the row's selection changes.
            /// </summary>
            private void AddResiduoButton(Grid grid, int column)
            {
                var button = new Button();
                Grid.SetRow(button, 2);
                Grid.SetColumn(button, column);
                button.SetBinding(Button.TextProperty, new Binding("ValoreResiduo", stringFormat: "{0:#,0.00}"));
                button.InputTransparent = true;
                button.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("BoolToWhiteOr00A9E4")));
                button.SetBinding(Button.TextColorProperty, new Binding("IsSelected", converter: (IValueConverter)FindResource("BoolToBlackOrWhite")));
                button.FontSize = 12;
                button.FontAttributes = FontAttributes.Bold;
                // Set through SetValue on the bindable property rather than through a property
                // setter.
                button.SetValue(Button.BorderRadiusProperty, 5);
                button.BorderWidth = 1;
                button.BorderColor = Color.Black;
                grid.Children.Add(button);
            }

            /// <summary>
            /// Static because it needs no resource lookup; the picture comes from
            /// SourceImageEvadibilita and is fitted without cropping.
            /// </summary>
            private static void AddImage(Grid grid, int column)
            {
                var image = new Image();
                Grid.SetRow(image, 2);
                Grid.SetColumn(image, column);
                image.SetBinding(Image.SourceProperty, new Binding("SourceImageEvadibilita"));
                image.Aspect = Aspect.AspectFit;
                image.HorizontalOptions = LayoutOptions.Center;
                grid.Children.Add(image);
            }

            /// <summary>
            /// Callers pass their grid's column count, so the one-unit line in row 3 runs under the
            /// full row width.
            /// </summary>
            private static void AddSeparator(Grid grid, int columnSpan)
            {
                var separator = new BoxView();
                Grid.SetRow(separator, 3);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, columnSpan);
                separator.Color = Color.Black;
                grid.Children.Add(separator);
            }

            /// <summary>
            /// The first match wins, so an earlier element in parentValues overrides later ones and
            /// the application dictionary. Elements with null Resources are skipped. The value is
            /// returned untyped and each caller casts it.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                // No fallback value: a key missing everywhere stops the whole template build.
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}

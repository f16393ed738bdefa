/*
 * Builds in code the cell template for the list items of LibreriaCataloghiView. LoadDataTemplate
 * wraps a row grid in a CustomViewCell. The row grid carries single- and double-tap commands and
 * holds two layouts stacked on top of each other: one is shown when IsGestioneVarianti is true,
 * the other when it is false. The static and instance helpers create rows, star columns, labels,
 * the image button and the image, each already placed in its grid cell and bound to the row item's
 * properties. Styles and converters come from FindResource, so every key used here must resolve
 * when the template is loaded.
 */
namespace BraneLio.Forms.CataloghiMvvm.LibreriaCataloghi {
    using Xamarin.Forms;
    using BraneLio.Forms.CustomRenderer;

    public partial class LibreriaCataloghiView : Xamarin.Forms.ContentView {
        
        private sealed partial class DettaglioTemplate {
            
            /// <summary>
            /// Returns a new cell each time it is called. All bindings have no explicit source, so
            /// they resolve against the cell's BindingContext, which is the row item.
            /// </summary>
            internal object LoadDataTemplate() {
                CustomViewCell customViewCell = new CustomViewCell();
                // Gives each generated cell a name scope of its own, separate from the other
                // cells.
                Xamarin.Forms.Internals.NameScope.SetNameScope(customViewCell, new Xamarin.Forms.Internals.NameScope());

                Grid rowGrid = new Grid();
                rowGrid.BackgroundColor = Color.Transparent;
                // Both recognizers sit on the outer grid, so a tap anywhere on the row that is not
                // taken by the image button reaches them.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TapCommand"));
                rowGrid.GestureRecognizers.Add(tapGestureRecognizer);
                TapGestureRecognizer doubleTapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
                doubleTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DoubleTapCommand"));
                rowGrid.GestureRecognizers.Add(doubleTapGestureRecognizer);

                // Layout used when IsGestioneVarianti is true; it has an extra column for the
                // parent variant code.
                Grid variantGrid = new Grid();
                variantGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGestioneVarianti"));
                AddRows(variantGrid);
                // The seven star weights add up to 100, so each weight is a percentage of the row
                // width. For example, image column 6 gets 10/100 of the width.
                AddColumns(variantGrid, 10, 20, 10, 10, 20, 20, 10);

                Label variantIdLabel = CreateLabel(0, 0, 2, "CatalogoArticoli.ID", "labelNera12B(T)");
                variantIdLabel.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
                variantIdLabel.LineBreakMode = LineBreakMode.TailTruncation;
                variantIdLabel.VerticalTextAlignment = TextAlignment.Center;
                variantGrid.Children.Add(variantIdLabel);

                Label variantCodiceLabel = CreateLabel(1, 0, 2, "CatalogoArticoli.Codice", "labelNera12(T)");
                variantCodiceLabel.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
                variantCodiceLabel.LineBreakMode = LineBreakMode.TailTruncation;
                variantGrid.Children.Add(variantCodiceLabel);

                Label variantPaginaLabel = CreateLabel(0, 2, 1, "NumeroPagina", "labelNera12(T)");
                variantPaginaLabel.VerticalTextAlignment = TextAlignment.Center;
                variantPaginaLabel.HorizontalTextAlignment = TextAlignment.Center;
                variantGrid.Children.Add(variantPaginaLabel);

                Label variantPadreLabel = CreateLabel(0, 3, 1, "CodicePadreVarianti", "labelNera12B(T)");
                variantPadreLabel.LineBreakMode = LineBreakMode.TailTruncation;
                variantPadreLabel.VerticalTextAlignment = TextAlignment.Center;
                variantPadreLabel.HorizontalTextAlignment = TextAlignment.Center;
                variantGrid.Children.Add(variantPadreLabel);

                // The child code (row 0) and the description (row 1) share columns 4–5 and appear
                // only when IsLinkArticolo is true. When it is false, the context label added
                // below fills row 1 of the same columns instead.
                Label variantFiglioLabel = CreateLabel(0, 4, 2, "CodiceFiglioVarianti", "labelNera12B(T)");
                variantFiglioLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                variantFiglioLabel.LineBreakMode = LineBreakMode.TailTruncation;
                variantFiglioLabel.VerticalTextAlignment = TextAlignment.Center;
                variantGrid.Children.Add(variantFiglioLabel);

                Label variantDescrizioneLabel = CreateLabel(1, 4, 2, "PaginaCatologo.rifLink.DescrizioneArticolo", "labelNera12(T)");
                variantDescrizioneLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                variantDescrizioneLabel.LineBreakMode = LineBreakMode.WordWrap;
                variantGrid.Children.Add(variantDescrizioneLabel);

                // The button is added before the image, so the image is drawn on top. The image is
                // input-transparent, so taps still reach the button underneath it.
                variantGrid.Children.Add(CreateImageButton(6));
                variantGrid.Children.Add(CreateImage(6));

                // Context text sits in columns 4–5, the same cells as the hidden link details.
                variantGrid.Children.Add(CreateContextLabel(4));

                // Thin line in row 2, whose height is 1 unit, spanning all seven columns as a row
                // divider.
                BoxView variantSeparator = new BoxView { Color = Color.Black };
                Grid.SetRow(variantSeparator, 2);
                Grid.SetColumn(variantSeparator, 0);
                Grid.SetColumnSpan(variantSeparator, 7);
                variantGrid.Children.Add(variantSeparator);
                // Neither inner grid is given a row or column, so both occupy cell 0,0 of rowGrid
                // and overlap. Only their opposite IsVisible bindings keep one of them showing at
                // a time.
                rowGrid.Children.Add(variantGrid);

                Grid plainGrid = new Grid();
                // BoolToNotBool inverts IsGestioneVarianti, making this layout visible exactly
                // when the variant layout is hidden.
                plainGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGestioneVarianti", converter: (IValueConverter)FindResource("BoolToNotBool")));
                AddRows(plainGrid);
                // Six weights, also adding up to 100. Here the article code in column 3 spans 30 +
                // 20 = 50% of the row.
                AddColumns(plainGrid, 10, 20, 10, 30, 20, 10);

                Label plainIdLabel = CreateLabel(0, 0, 2, "CatalogoArticoli.ID", "labelNera12B(T)");
                plainIdLabel.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
                plainIdLabel.LineBreakMode = LineBreakMode.TailTruncation;
                plainIdLabel.VerticalTextAlignment = TextAlignment.Center;
                plainGrid.Children.Add(plainIdLabel);

                Label plainCodiceLabel = CreateLabel(1, 0, 2, "CatalogoArticoli.Codice", "labelNera12(T)");
                plainCodiceLabel.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
                plainCodiceLabel.LineBreakMode = LineBreakMode.TailTruncation;
                plainGrid.Children.Add(plainCodiceLabel);

                Label plainPaginaLabel = CreateLabel(0, 2, 1, "NumeroPagina", "labelNera12(T)");
                plainPaginaLabel.VerticalTextAlignment = TextAlignment.Center;
                plainPaginaLabel.HorizontalTextAlignment = TextAlignment.Center;
                plainGrid.Children.Add(plainPaginaLabel);

                // Unlike the variant layout, column 3 shows the linked article code itself rather
                // than the parent and child variant codes.
                Label plainArticoloLabel = CreateLabel(0, 3, 2, "PaginaCatologo.rifLink.CodiceArticolo", "labelNera12B(T)");
                plainArticoloLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                plainArticoloLabel.LineBreakMode = LineBreakMode.TailTruncation;
                plainArticoloLabel.VerticalTextAlignment = TextAlignment.Center;
                plainGrid.Children.Add(plainArticoloLabel);

                Label plainDescrizioneLabel = CreateLabel(1, 3, 2, "PaginaCatologo.rifLink.DescrizioneArticolo", "labelNera12(T)");
                plainDescrizioneLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                plainDescrizioneLabel.LineBreakMode = LineBreakMode.WordWrap;
                plainGrid.Children.Add(plainDescrizioneLabel);

                // Column 5 is the last one in this six-column layout, matching column 6 in the
                // variant layout.
                plainGrid.Children.Add(CreateImageButton(5));
                plainGrid.Children.Add(CreateImage(5));

                // Context text spans columns 3–4, taking the place of the article code and
                // description when IsLinkArticolo is false.
                plainGrid.Children.Add(CreateContextLabel(3));

                BoxView plainSeparator = new BoxView { Color = Color.Black };
                Grid.SetRow(plainSeparator, 2);
                Grid.SetColumn(plainSeparator, 0);
                // Spans all six columns of this layout, one fewer than the variant separator.
                Grid.SetColumnSpan(plainSeparator, 6);
                plainGrid.Children.Add(plainSeparator);
                rowGrid.Children.Add(plainGrid);

                customViewCell.View = rowGrid;
                return customViewCell;
            }

            /// <summary>
            /// Both layouts use the same three rows: a fixed 15-unit header line, a content line
            /// sized to fit its text, and a 1-unit line reserved for the separator.
            /// </summary>
            private static void AddRows(Grid grid) {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            }

            /// <summary>
            /// Adds one star-sized column per weight, in argument order. With no weights, no
            /// columns are defined.
            /// </summary>
            private static void AddColumns(Grid grid, params double[] stars) {
                foreach (double star in stars) {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(star, GridUnitType.Star) });
                }
            }

            /// <summary>
            /// Places a label in a grid cell, binds its text to textPath, and applies the style
            /// stored under styleKey. A resource under that key that is not a Style makes the cast
            /// throw.
            /// </summary>
            private Label CreateLabel(int row, int column, int columnSpan, string textPath, string styleKey) {
                Label label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                // A span of 1 is already the default, so the attached property is set only for
                // wider labels.
                if (columnSpan > 1)
                    Grid.SetColumnSpan(label, columnSpan);
                label.SetBinding(Label.TextProperty, new Binding(textPath));
                label.Style = (Style)FindResource(styleKey);
                return label;
            }

            /// <summary>
            /// Builds the row-1 label that shows the page's contextual text. It is visible only
            /// when IsLinkArticolo is false, the reverse of the link details. It sets its font size
            /// directly instead of using a style.
            /// </summary>
            private Label CreateContextLabel(int column) {
                Label label = new Label();
                Grid.SetRow(label, 1);
                Grid.SetColumn(label, column);
                Grid.SetColumnSpan(label, 2);
                label.SetBinding(Label.TextProperty, new Binding("PaginaCatologo.TestoContestuale"));
                label.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo", converter: (IValueConverter)FindResource("BoolToNotBool")));
                label.LineBreakMode = LineBreakMode.WordWrap;
                label.FontSize = 12.0;
                return label;
            }

            /// <summary>
            /// Builds a transparent, borderless button over rows 0–1 of the given column that runs
            /// ShowImageCommand. It is visible only for linked articles.
            /// </summary>
            private static Button CreateImageButton(int column) {
                Button button = new Button();
                Grid.SetRow(button, 0);
                Grid.SetColumn(button, column);
                Grid.SetRowSpan(button, 2);
                button.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                button.SetBinding(Button.CommandProperty, new Binding("ShowImageCommand"));
                button.SetValue(Button.BorderRadiusProperty, 0);
                button.BorderWidth = 0.0;
                button.BackgroundColor = Color.Transparent;
                button.BorderColor = Color.Transparent;
                return button;
            }

            /// <summary>
            /// Builds the article thumbnail for the same cell as the button: 60 units tall,
            /// aspect-fit and centered, shown only for linked articles.
            /// </summary>
            private static Image CreateImage(int column) {
                Image image = new Image();
                Grid.SetRow(image, 0);
                Grid.SetColumn(image, column);
                Grid.SetRowSpan(image, 2);
                image.SetBinding(Image.SourceProperty, new Binding("ImageArticolo"));
                image.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                image.InputTransparent = true;
                image.Aspect = Aspect.AspectFit;
                image.HeightRequest = 60.0;
                image.HorizontalOptions = LayoutOptions.Center;
                image.VerticalOptions = LayoutOptions.Center;
                return image;
            }

            /// <summary>
            /// Checks each entry of parentValues in order. Entries that are not VisualElements, or
            /// that have no Resources, are skipped. The first dictionary containing the key wins.
            /// </summary>
            private object FindResource(string key) {
                foreach (object parent in parentValues) {
                    VisualElement element = parent as VisualElement;
                    object value;
                    if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
                        return value;
                }
                // If no element in parentValues holds the key, the lookup falls back to the
                // application-wide resource dictionary.
                return Application.Current.Resources[key];
            }
        }
    }
}

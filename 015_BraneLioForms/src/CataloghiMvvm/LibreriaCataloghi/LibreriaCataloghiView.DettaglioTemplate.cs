namespace BraneLio.Forms.CataloghiMvvm.LibreriaCataloghi {
    using Xamarin.Forms;
    using BraneLio.Forms.CustomRenderer;

    public partial class LibreriaCataloghiView : Xamarin.Forms.ContentView {
        
        private sealed partial class miledex {
            
            internal object LoadDataTemplate() {
                CustomViewCell customViewCell = new CustomViewCell();
                // Each cell gets its own name scope, so names registered inside one row are not
                // looked up in another row's scope.
                Xamarin.Forms.Internals.NameScope.SetNameScope(customViewCell, new Xamarin.Forms.Internals.NameScope());

                Grid grid2 = new Grid();
                grid2.BackgroundColor = Color.Transparent;
                // Both tap recognizers sit on the outer grid, so single and double taps anywhere
                // in the row reach the row's commands. The image is the exception, because the
                // button above it takes the tap.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("TapCommand"));
                grid2.GestureRecognizers.Add(tapGestureRecognizer);
                TapGestureRecognizer tapGestureRecognizer0 = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
                tapGestureRecognizer0.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DoubleTapCommand"));
                grid2.GestureRecognizers.Add(tapGestureRecognizer0);

                Grid grid1 = new Grid();
                // The grids for the two modes are stacked in the same cell of the outer grid. This
                // grid binds IsGestioneVarianti directly and the other binds it through
                // BoolToNotBool, so exactly one of them is shown.
                grid1.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGestioneVarianti"));
                AddRows(grid1);
                // The star widths add up to 100, so each one works as a percentage of the row
                // width. For example, column 4 gets 20/100 of the width.
                AddColumns(grid1, 10, 20, 10, 10, 20, 20, 10);

                Label lbl0 = CreateLabel(0, 0, 2, "CatalogoArticoli.ID", "labelNera12B(T)");
                lbl0.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
                lbl0.LineBreakMode = LineBreakMode.TailTruncation;
                lbl0.VerticalTextAlignment = TextAlignment.Center;
                grid1.Children.Add(lbl0);

                Label lbl1 = CreateLabel(1, 0, 2, "CatalogoArticoli.Codice", "labelNera12(T)");
                lbl1.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
                lbl1.LineBreakMode = LineBreakMode.TailTruncation;
                grid1.Children.Add(lbl1);

                Label lbl2 = CreateLabel(0, 2, 1, "NumeroPagina", "labelNera12(T)");
                lbl2.VerticalTextAlignment = TextAlignment.Center;
                lbl2.HorizontalTextAlignment = TextAlignment.Center;
                grid1.Children.Add(lbl2);

                Label lbl3 = CreateLabel(0, 3, 1, "CodicePadreVarianti", "labelNera12B(T)");
                lbl3.LineBreakMode = LineBreakMode.TailTruncation;
                lbl3.VerticalTextAlignment = TextAlignment.Center;
                lbl3.HorizontalTextAlignment = TextAlignment.Center;
                grid1.Children.Add(lbl3);

                Label lbl4 = CreateLabel(0, 4, 2, "CodiceFiglioVarianti", "labelNera12B(T)");
                // The child code and the description below it appear only for linked articles.
                // Otherwise the context label fills the same columns.
                lbl4.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                lbl4.LineBreakMode = LineBreakMode.TailTruncation;
                lbl4.VerticalTextAlignment = TextAlignment.Center;
                grid1.Children.Add(lbl4);

                Label lbl5 = CreateLabel(1, 4, 2, "PaginaCatologo.rifLink.DescrizioneArticolo", "labelNera12(T)");
                lbl5.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                lbl5.LineBreakMode = LineBreakMode.WordWrap;
                grid1.Children.Add(lbl5);

                // The button is added before the image, so the image draws on top of it. The image
                // is input-transparent, so a tap on the picture passes through to the button and
                // runs ShowImageCommand.
                grid1.Children.Add(CreateImageButton(6));
                grid1.Children.Add(CreateImage(6));

                // The context label starts at the same column as the article labels and spans two
                // columns. It is shown only when IsLinkArticolo is false, so it never overlaps
                // them.
                Label lbl6 = CreateContextLabel(4);
                grid1.Children.Add(lbl6);

                BoxView box0 = new BoxView { Color = Color.Black };
                Grid.SetRow(box0, 2);
                Grid.SetColumn(box0, 0);
                // The separator spans all 7 columns of this grid. It sits in the 1-unit-high third
                // row.
                Grid.SetColumnSpan(box0, 7);
                grid1.Children.Add(box0);
                grid2.Children.Add(grid1);

                Grid grid0 = new Grid();
                // This is the inverse of the variant grid's visibility. It depends on the
                // BoolToNotBool resource being reachable from FindResource.
                grid0.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGestioneVarianti", converter: (IValueConverter)FindResource("BoolToNotBool")));
                AddRows(grid0);
                // These widths also add up to 100, but with one column fewer, because this mode
                // has no variant parent code column.
                AddColumns(grid0, 10, 20, 10, 30, 20, 10);

                Label lbl7 = CreateLabel(0, 0, 2, "CatalogoArticoli.ID", "labelNera12B(T)");
                lbl7.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
                lbl7.LineBreakMode = LineBreakMode.TailTruncation;
                lbl7.VerticalTextAlignment = TextAlignment.Center;
                grid0.Children.Add(lbl7);

                Label lbl8 = CreateLabel(1, 0, 2, "CatalogoArticoli.Codice", "labelNera12(T)");
                lbl8.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);
                lbl8.LineBreakMode = LineBreakMode.TailTruncation;
                grid0.Children.Add(lbl8);

                Label lbl9 = CreateLabel(0, 2, 1, "NumeroPagina", "labelNera12(T)");
                lbl9.VerticalTextAlignment = TextAlignment.Center;
                lbl9.HorizontalTextAlignment = TextAlignment.Center;
                grid0.Children.Add(lbl9);

                // In this mode the article code takes columns 3 and 4, where the variant grid
                // shows the parent and child codes.
                Label lbl10 = CreateLabel(0, 3, 2, "PaginaCatologo.rifLink.CodiceArticolo", "labelNera12B(T)");
                lbl10.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                lbl10.LineBreakMode = LineBreakMode.TailTruncation;
                lbl10.VerticalTextAlignment = TextAlignment.Center;
                grid0.Children.Add(lbl10);

                Label lbl11 = CreateLabel(1, 3, 2, "PaginaCatologo.rifLink.DescrizioneArticolo", "labelNera12(T)");
                lbl11.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                lbl11.LineBreakMode = LineBreakMode.WordWrap;
                grid0.Children.Add(lbl11);

                grid0.Children.Add(CreateImageButton(5));
                grid0.Children.Add(CreateImage(5));

                Label lbl12 = CreateContextLabel(3);
                grid0.Children.Add(lbl12);

                BoxView box1 = new BoxView { Color = Color.Black };
                Grid.SetRow(box1, 2);
                Grid.SetColumn(box1, 0);
                // The span matches the 6 columns defined for this grid.
                Grid.SetColumnSpan(box1, 6);
                grid0.Children.Add(box1);
                grid2.Children.Add(grid0);

                customViewCell.View = grid2;
                return customViewCell;
            }

            private static void AddRows(Grid grid) {
                // The rows are a fixed 15-unit header line, an auto-sized detail line and a 1-unit
                // separator line. The column indexes used by the helpers assume this row order.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            }

            private static void AddColumns(Grid grid, params double[] stars) {
                foreach (double star in stars) {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(star, GridUnitType.Star) });
                }
            }

            private Label CreateLabel(int row, int column, int columnSpan, string textPath, string styleKey) {
                Label label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, column);
                // A span of 1 is the grid default, so it is set only when wider.
                if (columnSpan > 1)
                    Grid.SetColumnSpan(label, columnSpan);
                label.SetBinding(Label.TextProperty, new Binding(textPath));
                // Styles are resolved when the template is built, not on every binding update.
                label.Style = (Style)FindResource(styleKey);
                return label;
            }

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

            private static Button CreateImageButton(int column) {
                Button button = new Button();
                Grid.SetRow(button, 0);
                Grid.SetColumn(button, column);
                // The button and the image span the header and detail rows, so the image area
                // covers the full height of the row's text.
                Grid.SetRowSpan(button, 2);
                button.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                button.SetBinding(Button.CommandProperty, new Binding("ShowImageCommand"));
                button.SetValue(Button.BorderRadiusProperty, 0);
                button.BorderWidth = 0.0;
                button.BackgroundColor = Color.Transparent;
                button.BorderColor = Color.Transparent;
                return button;
            }

            private static Image CreateImage(int column) {
                Image image = new Image();
                Grid.SetRow(image, 0);
                Grid.SetColumn(image, column);
                Grid.SetRowSpan(image, 2);
                image.SetBinding(Image.SourceProperty, new Binding("ImageArticolo"));
                image.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLinkArticolo"));
                image.InputTransparent = true;
                image.Aspect = Aspect.AspectFit;
                // The fixed height, combined with AspectFit, keeps the picture's proportions. The
                // auto-sized detail row can grow to fit it.
                image.HeightRequest = 60.0;
                image.HorizontalOptions = LayoutOptions.Center;
                image.VerticalOptions = LayoutOptions.Center;
                return image;
            }

            /// <summary>
            /// The parents in parentValues are searched in order, and the first dictionary that
            /// holds the key wins. When no parent has the key, the application dictionary is used.
            /// Its indexer throws if the key is also missing there.
            /// </summary>
            private object FindResource(string key) {
                foreach (object parent in parentValues) {
                    VisualElement element = parent as VisualElement;
                    object value;
                    if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
                        return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}

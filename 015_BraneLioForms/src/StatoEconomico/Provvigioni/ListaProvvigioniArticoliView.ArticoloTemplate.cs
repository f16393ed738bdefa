/*
 * Builds the list-cell template for one article row of a commission list: an eleven-column,
 * four-row grid holding a tappable image, code and description labels, nine bound value buttons
 * and a black separator. Every control binds by path against the cell's binding context, so the
 * item placed in each cell supplies all values. CreateValueButton and FindStyle are helpers called
 * while a cell is built, and FindStyle checks this view's resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.StatoEconomico.Provvigioni
{
    public partial class ListaProvvigioniArticoliView : Xamarin.Forms.ContentView
    {
        #region CONSTRUCTOR

        #endregion

        #region TEMPLATE
        private DataTemplate CreateArticoloTemplate()
        {
            // The factory lambda runs each time the list creates a cell, so every cell gets its
            // own grid and controls rather than sharing them.
            return new DataTemplate(() =>
            {
                var cell = new CustomViewCell();

                var grid = new Grid { BackgroundColor = Color.Transparent };
                // The first column is a fixed 15 units; the other ten split the leftover width by
                // star weight, which totals 100, so the 10-star column gets a tenth and each
                // 11-star column gets 11 percent.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(11, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(11, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(11, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(11, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(11, GridUnitType.Star) });
                // Two 15-unit text rows, a 30-unit row for the value buttons, and a 1-unit row
                // that holds only the separator.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                var imageGrid = new Grid();
                Grid.SetRow(imageGrid, 0);
                Grid.SetColumn(imageGrid, 0);
                Grid.SetRowSpan(imageGrid, 3);
                // The image area covers rows 0 to 2 and columns 0 and 1, the fixed column plus the
                // 10-star one.
                Grid.SetColumnSpan(imageGrid, 2);

                // InputTransparent lets taps pass through to the button added after the image,
                // which sits on top of it in the inner grid.
                var image = new Image { Aspect = Aspect.AspectFit, InputTransparent = true };
                image.SetBinding(Image.SourceProperty, "ImageArticolo");
                imageGrid.Children.Add(image);

                // A borderless transparent button over the image makes the whole image area
                // tappable, firing the item's ShowImgArticolo command.
                var imageButton = new Button
                {
                    BorderWidth = 0d,
                    BorderColor = Color.Transparent,
                    BackgroundColor = Color.Transparent
                };
                imageButton.SetBinding(Button.CommandProperty, "ShowImgArticolo");
                imageGrid.Children.Add(imageButton);
                grid.Children.Add(imageGrid);

                var codiceLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
                Grid.SetRow(codiceLabel, 0);
                Grid.SetColumn(codiceLabel, 2);
                // Spanning columns 2 to 10 lines the text up over the value buttons in row 2.
                Grid.SetColumnSpan(codiceLabel, 9);
                codiceLabel.SetBinding(Label.TextProperty, "RigaProvvigioneDDT.CodiceArticolo");
                codiceLabel.Style = FindStyle("labelNera12B(T)");
                grid.Children.Add(codiceLabel);

                var descrizioneLabel = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                Grid.SetRow(descrizioneLabel, 1);
                Grid.SetColumn(descrizioneLabel, 2);
                Grid.SetColumnSpan(descrizioneLabel, 9);
                descrizioneLabel.SetBinding(Label.TextProperty, "RigaProvvigioneDDT.DescrizioneArticolo");
                descrizioneLabel.Style = FindStyle("labelNera12B(T)");
                grid.Children.Add(descrizioneLabel);

                // Each call puts one button in row 2 at the given column; "{0:#,0}" shows grouped
                // whole numbers, "{0:#,0.00}" adds two decimals, and a null format shows the
                // value's plain text.
                grid.Children.Add(CreateValueButton(2, "RigaProvvigioneDDT.PKRigaDDT.NumeroRiga", "{0:#,0}"));
                grid.Children.Add(CreateValueButton(3, "RigaProvvigioneDDT.UMArticolo", null));
                grid.Children.Add(CreateValueButton(4, "RigaProvvigioneDDT.Quantita", "{0:#,0}"));
                grid.Children.Add(CreateValueButton(5, "RigaProvvigioneDDT.PrezzoLordo", "{0:#,0.00}"));
                grid.Children.Add(CreateValueButton(6, "RigaProvvigioneDDT.Sconti.GrigliaScontiAsString", null));
                grid.Children.Add(CreateValueButton(7, "RigaProvvigioneDDT.PrezzoNetto", "{0:#,0.00}"));
                grid.Children.Add(CreateValueButton(8, "RigaProvvigioneDDT.ImportoNetto", "{0:#,0.00}"));
                grid.Children.Add(CreateValueButton(9, "RigaProvvigioneDDT.Percentuale", "{0:#,0.00}"));
                grid.Children.Add(CreateValueButton(10, "RigaProvvigioneDDT.Provvigione", "{0:#,0.00}"));

                var separator = new BoxView { Color = Color.Black };
                // Fills the 1-unit bottom row across all eleven columns.
                Grid.SetRow(separator, 3);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 11);
                grid.Children.Add(separator);

                cell.View = grid;
                return cell;
            });
        }

        private Button CreateValueButton(int column, string path, string stringFormat)
        {
            // InputTransparent makes these buttons display-only, so taps fall through to the cell.
            var button = new Button { InputTransparent = true };
            Grid.SetRow(button, 2);
            Grid.SetColumn(button, column);
            button.SetBinding(Button.TextProperty, new Binding(path, stringFormat: stringFormat));
            // If no style is found, FindStyle returns null and the button gets no explicit style.
            button.Style = FindStyle("buttonStatistiche2");
            return button;
        }

        private Style FindStyle(string key)
        {
            object value;
            // A resource found here that is not a Style yields null at once, without trying the
            // application resources.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }

        #endregion
    }
}

/*
 * Builds in code the template for one row of the ListaSegnalazioniView list: a CustomViewCell
 * holding a grid of seven columns and three rows, whose children bind to properties of the row's
 * data item. An alert button and image show only for flagged items. Labels show the title and
 * class, and badge-style buttons show dates and status. Converters are fetched by key through
 * FindStaticResource, which searches the elements in parentValues before the application
 * resources, so those elements must be set before LoadDataTemplate runs if they supply converters.
 */
using System;
using Xamarin.Forms;
using BraneLio.Forms.CustomRenderer;
using Grid = Xamarin.Forms.Grid;

namespace BraneLio.Forms.Segnalazioni
{
    public partial class ListaSegnalazioniView : ContentView
    {
        private sealed partial class SegnalazioneTemplate
        {
            /// <summary>
            /// Elements searched in array order for resource keys. When this is null, the search
            /// goes straight to the application resources.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Each call builds a new cell with its own element tree. All bindings use paths
            /// relative to the cell's binding context, so they resolve against whichever item the
            /// cell shows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new CustomViewCell();

                // The star columns share the width left after the fixed 15-unit column in the
                // ratio 1:54:5:20:20:1, 101 stars in all. For example, a row 116 units wide leaves
                // 101 units, so each star gets one unit. The rows hold the title (15), the details
                // (25) and a one-unit separator line.
                var grid = new Grid
                {
                    Padding = new Thickness(0, 5, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(15) },
                        new ColumnDefinition { Width = new GridLength(54, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(15) },
                        new RowDefinition { Height = new GridLength(25) },
                        new RowDefinition { Height = new GridLength(1) }
                    }
                };

                // The alert area sits in the 5-star column of the details row. Binding visibility
                // on this container hides its button and its image together.
                var alertGrid = new Grid();
                Grid.SetRow(alertGrid, 1);
                Grid.SetColumn(alertGrid, 3);
                alertGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAnomalia"));

                // The borderless transparent button gives the tappable area and runs the item's
                // own command.
                var alertButton = new Button();
                alertButton.SetBinding(Button.CommandProperty, new Binding("OpenDettaglioAlertCommand"));
                alertButton.SetValue(Button.BorderRadiusProperty, 0);
                alertButton.BorderWidth = 0d;
                alertButton.BackgroundColor = Color.Transparent;
                alertButton.BorderColor = Color.Transparent;
                alertGrid.Children.Add(alertButton);

                // The image is added after the button, so it draws on top of it. Marking it
                // InputTransparent lets taps pass through to the button underneath.
                var alertImage = new Image
                {
                    Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("warning_red_128.png"),
                    InputTransparent = true,
                    Aspect = Aspect.AspectFit
                };
                alertGrid.Children.Add(alertImage);
                grid.Children.Add(alertGrid);

                // Spanning columns 1 to 5 leaves the two 1-star edge columns empty as margins.
                var titleLabel = new Label();
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 1);
                Grid.SetColumnSpan(titleLabel, 5);
                titleLabel.SetBinding(Label.TextProperty, new Binding("Titolo"));
                titleLabel.FontSize = 12;
                titleLabel.FontAttributes = FontAttributes.Bold;
                titleLabel.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(titleLabel);

                var classLabel = new Label();
                Grid.SetRow(classLabel, 1);
                Grid.SetColumn(classLabel, 1);
                Grid.SetColumnSpan(classLabel, 2);
                classLabel.SetBinding(Label.TextProperty, new Binding("ObjClassInstance.ObjClass.Label"));
                classLabel.FontSize = 12;
                classLabel.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(classLabel);

                // InputTransparent makes this button a styled badge only. The format string shows
                // day/month/year with a 24-hour time.
                var insertDateButton = new Button();
                Grid.SetRow(insertDateButton, 1);
                Grid.SetColumn(insertDateButton, 4);
                insertDateButton.SetBinding(Button.TextProperty, new Binding("ObjClassInstance.InsertDate", stringFormat: "{0:dd/MM/yyyy HH:mm}"));
                insertDateButton.InputTransparent = true;
                insertDateButton.FontSize = 10;
                insertDateButton.CornerRadius = 5;
                insertDateButton.TextColor = Color.Black;
                insertDateButton.BackgroundColor = new Color(0.9411764740943909, 0.9411764740943909, 0.9411764740943909, 1d);
                insertDateButton.BorderColor = Color.Gray;
                grid.Children.Add(insertDateButton);

                // This button shares column 5 of the details row with toSendButton. Which of them
                // shows depends on IsDefinitivoOProvvisorio: this one binds to the flag directly,
                // the other binds through the BoolToNotBool converter.
                var lastOperationButton = new Button();
                Grid.SetRow(lastOperationButton, 1);
                Grid.SetColumn(lastOperationButton, 5);
                lastOperationButton.SetBinding(Button.TextProperty, new Binding("ObjClassInstance.LastOperation", stringFormat: "{0:dd/MM/yyyy HH:mm}"));
                lastOperationButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ObjClassInstance.IsDefinitivoOProvvisorio"));
                lastOperationButton.InputTransparent = true;
                lastOperationButton.FontSize = 10;
                lastOperationButton.CornerRadius = 5;
                lastOperationButton.TextColor = Color.Black;
                lastOperationButton.BackgroundColor = new Color(0.9411764740943909, 0.9411764740943909, 0.9411764740943909, 1d);
                lastOperationButton.BorderColor = Color.Gray;
                grid.Children.Add(lastOperationButton);

                var toSendButton = new Button();
                Grid.SetRow(toSendButton, 1);
                Grid.SetColumn(toSendButton, 5);
                // The text comes from TranslateConverter, which receives the flag together with
                // the key passed as the converter parameter. If the converter key is missing,
                // FindStaticResource throws here and no cell is built.
                toSendButton.SetBinding(Button.TextProperty, new Binding("ObjClassInstance.IsDefinitivoOProvvisorio",
                    converter: (IValueConverter)FindStaticResource("TranslateConverter"),
                    converterParameter: "ListaSegnalazioni.DaInviare"));
                toSendButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ObjClassInstance.IsDefinitivoOProvvisorio",
                    converter: (IValueConverter)FindStaticResource("BoolToNotBool")));
                toSendButton.InputTransparent = true;
                toSendButton.FontSize = 12;
                toSendButton.FontAttributes = FontAttributes.Bold;
                toSendButton.CornerRadius = 5;
                toSendButton.TextColor = Color.White;
                toSendButton.BackgroundColor = Color.Red;
                toSendButton.BorderColor = Color.Gray;
                grid.Children.Add(toSendButton);

                // The separator fills the one-unit third row across all seven columns, drawing a
                // line under each entry.
                var separator = new BoxView();
                Grid.SetRow(separator, 2);
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 7);
                separator.Color = Color.Black;
                grid.Children.Add(separator);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// The first match wins, so element resources shadow application resources with the
            /// same key. Parents that are not VisualElement are skipped.
            /// </summary>
            private object FindStaticResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                // A missing key is an error rather than a null result, so the template fails while
                // being built and not later inside a binding.
                throw new InvalidOperationException($"StaticResource not found for key {key}");
            }
        }
    }
}

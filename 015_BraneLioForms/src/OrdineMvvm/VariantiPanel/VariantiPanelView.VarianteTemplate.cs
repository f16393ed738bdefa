/*
 * Builds the item templates for the variants panel. One template shows a variant's code and
 * description side by side, bound to the Codice and Descrizione properties of each item. The other
 * wraps a fixed view in a cell, presumably for when there are no variants.
 */
using Xamarin.Forms;

using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.OrdineMvvm.VariantiPanel
{
    public partial class VariantiPanelView : ContentView
    {
        private DataTemplate CreateVarianteTemplate()
        {
            // The factory runs each time the template is instantiated, so every item gets its own
            // pair of labels.
            return new DataTemplate(() =>
            {
                var codiceLabel = new Label();
                Grid.SetRow(codiceLabel, 0);
                Grid.SetColumn(codiceLabel, 0);
                codiceLabel.SetBinding(Label.TextProperty, "Codice");
                // SetDynamicResource looks the style up by key and reapplies it whenever that
                // resource changes.
                codiceLabel.SetDynamicResource(VisualElement.StyleProperty, "labelNera12B(T)");

                var descrizioneLabel = new Label();
                Grid.SetRow(descrizioneLabel, 0);
                Grid.SetColumn(descrizioneLabel, 1);
                descrizioneLabel.SetBinding(Label.TextProperty, "Descrizione");
                descrizioneLabel.SetDynamicResource(VisualElement.StyleProperty, "labelNera12(T)");

                // The code column is fixed at 150 units and the description takes the remaining
                // width. The single row sizes to the taller label.
                return new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(){ Width = 150},
                        new ColumnDefinition() {Width = new GridLength(1, GridUnitType.Star)}
                    },

                    RowDefinitions =
                    {
                        new RowDefinition() { Height = GridLength.Auto}
                    },

                    Children =
                    {
                        codiceLabel,
                        descrizioneLabel
                    }
                };
            });
        }

        private DataTemplate CreateZeroVariantiTemplate()
        {
            return new DataTemplate(() =>
            {
                // Unlike the grid template, this one returns a cell, and its transparent
                // background lets the container's colour show through.
                var ccc = new CustomViewCell()
                {
                    View = new CellVarianti.CellZeroVariantiView()
                    {
                        BackgroundColor = Color.Transparent,
                    }
                };

                return ccc;
            });
        }
    }
}

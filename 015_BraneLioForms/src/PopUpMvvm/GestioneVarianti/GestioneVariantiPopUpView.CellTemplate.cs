/*
 * Builds the cell templates for the variants popup: one is built in code and shows a bound
 * description above a one-unit black separator, the other creates a CellFiltroVariantiView for
 * each item. Label styles are looked up by key in the view's own resources first, then in the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BraneLio.Forms.CustomView;
using BraneLio.Forms.UtilityMvvm.PopUp;

namespace BraneLio.Forms.PopUpMvvm.GestioneVarianti 
{
    public partial class GestioneVariantiPopUpView : ContentView
    {
        private DataTemplate CreateDescrizioneCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                // The 30-unit row holds the label and the 1-unit row draws the separator line
                // under it.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

                var descrizione = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = FindStyle("labelNera12B(T)")
                };
                // The path is resolved against each item's binding context, so items need a
                // Descrizione property.
                descrizione.SetBinding(Label.TextProperty, "Descrizione");
                Grid.SetRow(descrizione, 0);
                grid.Children.Add(descrizione);

                var separatore = new BoxView { Color = Color.Black };
                Grid.SetRow(separatore, 1);
                grid.Children.Add(separatore);

                return new ViewCell { View = grid };
            });
        }

        private DataTemplate CreateFiltroVariantiCellTemplate()
        {
            return new DataTemplate(typeof(CellFiltroVariantiView));
        }

        private Style FindStyle(string key)
        {
            object value;
            // View resources take priority; if the key is found but holds no Style, the result is
            // null and the application resources are never searched.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            // A null result leaves the label with its default style.
            return null;
        }
    }
}

/*
 * Builds the row template for the list and finds a named resource by walking up from ListView
 * through its parents to the application. Each row wraps a CellStatisticaAgentiView in a
 * CustomViewCell, and its background is bound to IsSelectedAll through a converter found by that
 * lookup.
 */
using BraneLio.Forms.StatisticheUtente.Venduto;
using System;
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
    public partial class ListaStatisticaAgentiView : ContentView
    {

        private DataTemplate CreaTemplateCella()
        {
            // The factory runs once for each cell created, so every row gets its own view and
            // binding.
            return new DataTemplate(() =>
            {
                var cella = new CellStatisticaAgentiView();
                // If the key is not found, the lookup returns null and the binding has no
                // converter.
                var binding = new Binding("IsSelectedAll")
                {
                    Converter = TrovaRisorsa("BoolToTransparentOrLightGray") as IValueConverter
                };
                cella.SetBinding(VisualElement.BackgroundColorProperty, binding);

                var viewCell = new CustomViewCell();
                viewCell.View = cella;
                return viewCell;
            });
        }

        private object TrovaRisorsa(string chiave)
        {
            Element elemento = ListView;
            // The nearest ancestor holding the key wins, so a resource on ListView shadows one on
            // its page.
            while (elemento != null)
            {
                var visual = elemento as VisualElement;
                if (visual != null && visual.Resources != null && visual.Resources.TryGetValue(chiave, out object valore))
                    return valore;
                elemento = elemento.Parent;
            }

            // Application resources are checked only after no ancestor had the key.
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(chiave, out object risorsa))
                return risorsa;

            return null;
        }
    }
}

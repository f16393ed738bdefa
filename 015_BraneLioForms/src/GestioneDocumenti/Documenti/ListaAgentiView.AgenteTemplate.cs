/*
 * Supplies the agent row template: each row wraps a CellAgenteView in a CustomViewCell, with its
 * background bound to IsSelectedAll through a converter found by resource key along the parent
 * chain, then in the application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.GestioneDocumenti.Documenti
{
    public partial class ListaAgentiView : ContentView
    {
        private DataTemplate CreateAgenteTemplate()
        {
            return new DataTemplate(() =>
            {
                var agente = new CellAgenteView();
                // The converter lookup runs each time a row is created, not once per template.
                agente.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelectedAll", converter: FindConverter("BoolToTransparentOrLightGray")));
                return new CustomViewCell { View = agente };
            });
        }

        private IValueConverter FindConverter(string key)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                // The first key match ends the search, and a value that is not a converter gives
                // null.
                if (element is VisualElement visual && visual.Resources != null
                    && visual.Resources.TryGetValue(key, out var value))
                    return value as IValueConverter;
            }

            if (Application.Current?.Resources != null
                && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue as IValueConverter;

            return null;
        }
    }
}

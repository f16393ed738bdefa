/*
 * Builds the agent list's item template: each row is a CellAgenteView whose background follows
 * IsSelectedAll through a converter found in this view's resources first, then the application's.
 */
using Xamarin.Forms;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.StatoEconomico.Scadenziario
{
    public partial class ListaAgentiView
    {
        private DataTemplate CreateAgenteItemTemplate()
        {
            // The factory runs for each cell the list creates, so the converter lookup repeats per
            // cell.
            return new DataTemplate(() =>
            {
                var cellAgente = new CellAgenteView();
                cellAgente.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelectedAll", converter: FindConverter("BoolToTransparentOrLightGray")));
                return new CustomViewCell { View = cellAgente };
            });
        }

        /// <summary>
        /// Returns null if the key is absent from both dictionaries or the resource is not an
        /// IValueConverter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}

/*
 * Builds the list's row template in code once the XAML has loaded: each row wraps a statistics
 * cell whose background follows the row's IsSelectedAll flag through a converter, found by
 * searching resources from the list upward, then in the application.
 */
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
    public partial class ListaStatisticaClientiFullView : ContentView
    {
        public ListaStatisticaClientiFullView()
        {
            InitializeComponent();
            // This needs ListView, which is created by InitializeComponent, so it must come after
            // that call.
            ListView.ItemTemplate = CreateItemTemplate();
        }

        private DataTemplate CreateItemTemplate()
        {
            // The factory runs for every row created, so the resource lookup repeats per cell.
            return new DataTemplate(() =>
            {
                var cellView = new CellStatisticaClientiFullView();
                cellView.SetBinding(
                    VisualElement.BackgroundColorProperty,
                    new Binding("IsSelectedAll", converter: FindResource("BoolToTransparentOrLightGray") as IValueConverter));

                return new CustomViewCell
                {
                    View = cellView
                };
            });
        }

        private object FindResource(string key)
        {
            // The search climbs Parent links, and the first dictionary holding the key wins, so
            // nearer resources shadow outer ones.
            Element element = ListView;
            while (element != null)
            {
                if (element is VisualElement visualElement
                    && visualElement.Resources != null
                    && visualElement.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                element = element.Parent;
            }

            if (Application.Current?.Resources != null
                && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            return null;
        }
    }
}

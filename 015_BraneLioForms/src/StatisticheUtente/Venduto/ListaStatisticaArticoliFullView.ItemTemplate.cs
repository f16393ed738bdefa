/*
 * Gives each list row a CellStatisticaArticoliFullView inside a CustomViewCell, with the row
 * background bound to IsSelectedAll. The converter for that binding is looked up first in this
 * view's resources and then in the application's.
 */
using Xamarin.Essentials;
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
    public partial class ListaStatisticaArticoliFullView : ContentView
    {
        public ListaStatisticaArticoliFullView()
        {
            InitializeComponent();
            // Set after InitializeComponent, which builds the XAML elements, including ListView.
            ListView.ItemTemplate = CreateItemTemplate();
        }

        private DataTemplate CreateItemTemplate()
        {
            // The factory runs once per row it creates, so each row gets its own cell and binding.
            return new DataTemplate(() =>
            {
                var cellView = new CellStatisticaArticoliFullView();
                cellView.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelectedAll", converter: FindConverter("BoolToTransparentOrLightGray")));

                var viewCell = new CustomViewCell();
                viewCell.View = cellView;
                return viewCell;
            });
        }

        private IValueConverter FindConverter(string key)
        {
            object resource;
            // A local resource wins over an application resource with the same key. If neither has
            // the key, or the resource is not an IValueConverter, this returns null and the
            // binding has no converter.
            if (Resources != null && Resources.TryGetValue(key, out resource))
                return resource as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out resource))
                return resource as IValueConverter;
            return null;
        }
    }
}

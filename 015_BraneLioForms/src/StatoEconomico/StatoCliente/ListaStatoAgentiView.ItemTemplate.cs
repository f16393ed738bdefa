/*
 * Builds the list's row template in code once the XAML has loaded: each row is a
 * CellStatoAgentiView inside a CustomViewCell, with its background bound to IsSelectedAll through
 * a converter found by key.
 */
using BraneLio.Forms.UtilityMvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
    public partial class ListaStatoAgentiView : ContentView
    {
        public ListaStatoAgentiView()
        {
            InitializeComponent();

            // ListView exists only after InitializeComponent, so the template must be assigned
            // here.
            if (ListView != null)
                ListView.ItemTemplate = CreateItemTemplate();
        }

        private DataTemplate CreateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var cellView = new CellStatoAgentiView();
                // When neither dictionary has the key, the converter is null and the value passes
                // through unconverted.
                cellView.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelectedAll", converter: FindResource("BoolToTransparentOrLightGray") as IValueConverter));

                return new CustomViewCell
                {
                    View = cellView
                };
            });
        }

        private object FindResource(string key)
        {
            // The view's own resources win, and the application dictionary is searched only when
            // the key is missing here.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}

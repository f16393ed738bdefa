/*
 * Builds the client list's row template in code. Each row is a CellClienteView wrapped in a
 * CustomViewCell, and its background is bound to IsSelectedAll through a converter found by key.
 * That key lookup starts at this view, climbs the parent chain, then falls back to application
 * resources.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.GestioneDocumenti.Documenti
{
    [DesignTimeVisible(false)]
    public partial class ListaClientiView : ContentView
    {
        public ListaClientiView()
        {
            InitializeComponent();
            this.lstClienti.ItemTemplate = new DataTemplate(() =>
            {
                CellClienteView view = new CellClienteView();
                // The converter lookup runs inside the template factory, so it happens each time a
                // row is created.
                view.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsSelectedAll", converter: (IValueConverter)FindStaticResource("BoolToTransparentOrLightGray")));
                ViewCell cell = new CustomViewCell()
                {
                    View = view
                };
                return cell;
            });
        }

        private object FindStaticResource(string key)
        {
            Element element = this;
            while (element != null)
            {
                // The nearest ancestor that defines the key wins.
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out object value))
                    return value;
                element = element.Parent;
            }
            // Application resources are checked only after the whole parent chain misses; null
            // means the key exists nowhere.
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                return appValue;
            return null;
        }
    }
}

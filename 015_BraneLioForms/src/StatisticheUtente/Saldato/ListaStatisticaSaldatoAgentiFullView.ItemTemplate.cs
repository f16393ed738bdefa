/*
 * Builds each list row: a cell whose background follows the row's IsSelectedAll value through a
 * converter, wrapped in a custom view cell. The converter is found by key, searching from this
 * view up through its parents and then the application's resources.
 */
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.Saldato {
    public partial class ListaStatisticaSaldatoAgentiFullView : ContentView {

        private object LoadDataTemplate ()
        {
            var cella = new CellaListaSatisticaSaldatoAgentiFullView ();
            // If the key is found nowhere, the cast yields null and the binding applies no
            // converter.
            cella.SetBinding (VisualElement.BackgroundColorProperty, new Binding ("IsSelectedAll", converter: (IValueConverter)FindResource ("BoolToTransparentOrLightGray")));
            var root = new CustomViewCell ();
            root.View = cella;
            return root;
        }

        private object FindResource (string key)
        {
            Element element = this;
            // The first match wins, so a closer element's resources shadow outer ones.
            while (element != null) {
                var visual = element as VisualElement;
                if (visual != null && visual.Resources != null && visual.Resources.TryGetValue (key, out object value))
                    return value;
                element = element.Parent;
            }
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out object appValue))
                return appValue;
            // Reached when neither the parent chain nor the application holds the key.
            return null;
        }
    }
}

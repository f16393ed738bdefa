/*
 * Gives each list row a cell view whose background follows the item's IsSelectedAll flag through a
 * converter, which is looked up by key in resources from the list up through its parents, then the
 * application.
 */
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato
{
    public partial class ListaStatisticaOrdinatoAgenteFullScreenView : ContentView
    {
        public ListaStatisticaOrdinatoAgenteFullScreenView()
        {
            InitializeComponent();

            // The factory runs for every cell created, so the converter lookup repeats each time.
            ListView.ItemTemplate = new DataTemplate(() =>
            {
                var cella = new CellaStatisticaOrdinatoAgenteFullScreenView();
                cella.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelectedAll", converter: FindConverter("BoolToTransparentOrLightGray")));

                return new CustomViewCell
                {
                    View = cella
                };
            });
        }

        private IValueConverter FindConverter(string key)
        {
            // The nearest element holding the key wins; if that value is not a converter, null is
            // returned without searching further.
            for (Element element = ListView; element != null; element = element.Parent)
            {
                if (element is VisualElement visual
                    && visual.Resources != null
                    && visual.Resources.TryGetValue(key, out object value))
                {
                    return value as IValueConverter;
                }
            }

            if (Application.Current != null
                && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out object appValue))
            {
                return appValue as IValueConverter;
            }

            // With no match, the binding gets no converter.
            return null;
        }
    }
}

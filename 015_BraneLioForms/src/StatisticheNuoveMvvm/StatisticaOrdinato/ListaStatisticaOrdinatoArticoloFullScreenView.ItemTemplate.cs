/*
 * Builds the row template for a list view: each row is a
 * CellaStatisticaOrdinatoArticoloFullScreenView wrapped in a CustomViewCell, with its background
 * bound to the item's IsSelectedAll through a converter found by key in resources.
 */
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.UtilityMvvm;
using GalaSoft.MvvmLight.Messaging;
using Plugin.FilePicker;
using BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato;

namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato
{
    public partial class ListaStatisticaOrdinatoArticoloFullScreenView : ContentView
    {
        public ListaStatisticaOrdinatoArticoloFullScreenView()
        {
            InitializeComponent();
            // The DataTemplate calls CreateItemCell for every row it realizes, so rows never share
            // a cell instance.
            ListView.ItemTemplate = new DataTemplate(CreateItemCell);
        }

        private ListView ListView;

        private class ItemTemplateLoader
        {
            internal object[] parentValues;
            internal ListaStatisticaOrdinatoArticoloFullScreenView root;
            /// <summary>
            /// Delegates to the root view, so a loader builds the same cell as the template.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateItemCell();
        }

        private object CreateItemCell()
        {
            var cella = new CellaStatisticaOrdinatoArticoloFullScreenView();
            cella.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("IsSelectedAll", converter: FindConverter("BoolToTransparentOrLightGray")));
            return new CustomViewCell { View = cella };
        }

        private IValueConverter FindConverter(string key)
        {
            object value;
            // The view's own resources are searched first, so a key defined here wins over the
            // application-wide one; null comes back if neither has the key or the entry isn't a
            // converter.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}

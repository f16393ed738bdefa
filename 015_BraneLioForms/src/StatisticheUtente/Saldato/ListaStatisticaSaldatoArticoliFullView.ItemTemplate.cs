/*
 * Builds the list's row template, wrapping each CellaListaStatisticaSaldatoArticoliFullView in a
 * CustomViewCell whose background follows the row item's IsSelectedAll through a converter. The
 * converter is looked up by key, first in this view's and its ancestors' resources, then in the
 * application's.
 */
using System;
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Saldato
{
    public partial class ListaStatisticaSaldatoArticoliFullView : ContentView
    {
        private DataTemplate CreaItemTemplate()
        {
            // The factory runs for each row created, so the converter search repeats per row
            // against the parent chain at that moment.
            return new DataTemplate(() =>
            {
                var cella = new CellaListaStatisticaSaldatoArticoliFullView();
                // With no Source set, the path resolves against each cell's BindingContext, the
                // row item.
                var binding = new Binding("IsSelectedAll")
                {
                    Converter = TrovaConverter("BoolToTransparentOrLightGray")
                };
                cella.SetBinding(VisualElement.BackgroundColorProperty, binding);

                var cell = new CustomViewCell();
                cell.View = cella;
                return cell;
            });
        }

        private IValueConverter TrovaConverter(string key)
        {
            Element element = this;
            while (element != null)
            {
                var visual = element as VisualElement;
                object value;
                // The nearest ancestor defining the key wins, and a non-converter value there
                // yields null without searching further up.
                if (visual != null && visual.Resources != null && visual.Resources.TryGetValue(key, out value))
                    return value as IValueConverter;
                element = element.Parent;
            }

            object appValue;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out appValue))
                return appValue as IValueConverter;

            // Without a match the binding is left with no converter.
            return null;
        }
    }
}

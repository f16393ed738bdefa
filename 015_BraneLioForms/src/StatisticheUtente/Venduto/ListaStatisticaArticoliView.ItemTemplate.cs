/*
 * Gives the view's list a row template whose background follows each item's IsSelectedAll flag,
 * converted through a resource-defined converter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Venduto
 {
	public partial class ListaStatisticaArticoliView : ContentView
    {
		public ListaStatisticaArticoliView ()
		{
			InitializeComponent ();

            // The factory runs once for each row the list creates, so the converter lookup repeats
            // per row and happens after InitializeComponent has loaded the view's resources.
            ListView.ItemTemplate = new DataTemplate(() =>
            {
                var cell = new CellStatisticaArticoliView();
                cell.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelectedAll", converter: FindConverter("BoolToTransparentOrLightGray")));

                return new BraneLio.Forms.CustomRenderer.CustomViewCell
                {
                    View = cell
                };
            });
        }

        /// <summary>
        /// Searches the view's own resources before the application's, and returns null when the
        /// key is missing or the value isn't an IValueConverter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}

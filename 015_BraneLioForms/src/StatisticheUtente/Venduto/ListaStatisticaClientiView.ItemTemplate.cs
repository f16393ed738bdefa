/*
 * Builds the list's item template in code, giving each row a cell whose background follows its
 * IsSelectedAll value through a converter found by key in the list's, this view's or the
 * application's resources.
 */
using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using BraneLio.Forms.CustomView;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
	public partial class ListaStatisticaClientiView : ContentView
	{
		private const string SelectedBackgroundConverterKey = "BoolToTransparentOrLightGray";

		public ListaStatisticaClientiView ()
		{
			InitializeComponent ();
			// Must follow InitializeComponent, which creates ListView, whose resources the
			// converter lookup reads.
			ListView.ItemTemplate = CreateItemTemplate ();
		}

		private DataTemplate CreateItemTemplate ()
		{
			// Looked up once for all rows; if nothing matches or it isn't a converter, the binding
			// applies IsSelectedAll unconverted.
			var converter = FindResource (SelectedBackgroundConverterKey) as IValueConverter;

			return new DataTemplate (() =>
			{
				var cellView = new CellStatisticaClientiView ();
				cellView.SetBinding (VisualElement.BackgroundColorProperty, new Binding ("IsSelectedAll", converter: converter));

				return new CustomViewCell
				{
					View = cellView
				};
			});
		}

		/// <summary>
		/// The nearest scope wins, and null comes back when no dictionary holds the key.
		/// </summary>
		private object FindResource (string key)
		{
			object value;

			if (ListView != null && ListView.Resources != null && ListView.Resources.TryGetValue (key, out value))
				return value;

			if (Resources != null && Resources.TryGetValue (key, out value))
				return value;

			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
				return value;

			return null;
		}
	}
}

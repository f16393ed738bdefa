/*
 * Builds the item template for the agent statistics list, where each item is a custom cell
 * wrapping a statistics cell view whose background follows the bound IsSelectedAll value. The
 * converter for that binding is found by key, first in this view and its parents, then in the
 * application resources.
 */
using DLToolkit.Forms.Controls;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using GalaSoft.MvvmLight.Messaging;

using BraneLio.Forms.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
	public partial class ListaStatisticaAgentiFullView : ContentView
	{
		private DataTemplate CreateItemTemplate()
		{
			// The factory runs for each cell created, so each cell gets its own view and binding.
			return new DataTemplate(() =>
			{
				var cellView = new CellStatisticaAgentiFullView();
				// If the key is not found, the converter is null and the raw value is bound.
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
			// The nearest ancestor that holds the key wins.
			for (Element element = this; element != null; element = element.Parent)
			{
				var visual = element as VisualElement;
				if (visual?.Resources != null && visual.Resources.TryGetValue(key, out var value))
					return value;
			}

			var appResources = Application.Current?.Resources;
			if (appResources != null && appResources.TryGetValue(key, out var appValue))
				return appValue;

			return null;
		}
	}
}

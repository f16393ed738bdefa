/*
 * Builds a DataTemplate whose cells each wrap a CellArticoloInoltratiView with a transparent
 * background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati
{
    public partial class ListaArticoliInoltratiView : ContentView
    {
        private static DataTemplate CreateArticoloTemplate()
        {
            // The factory lambda runs for each cell the list creates, so rows never share a view
            // instance.
            return new DataTemplate(() =>
            {
                var cell = new CustomViewCell();
                cell.View = new CellArticoloInoltratiView
                {
                    BackgroundColor = Color.Transparent
                };
                return cell;
            });
        }
    }
}

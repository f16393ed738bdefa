/*
 * Sets the list's item template so each row is a custom cell holding a transparent document view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.NonInoltrati
{
    public partial class ListaDocumentiNonInoltratiView : ContentView
    {
        private void InitItemTemplate()
        {
            // The factory runs once per cell the list creates, so no two rows share a view
            // instance.
            ListView.ItemTemplate = new DataTemplate(() =>
            {
                var cell = new CustomViewCell();
                cell.View = new CellDocumentoNonInoltratiView
                {
                    BackgroundColor = Color.Transparent
                };
                return cell;
            });
        }
    }
}

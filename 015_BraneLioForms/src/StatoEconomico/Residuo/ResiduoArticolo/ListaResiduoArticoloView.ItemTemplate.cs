/*
 * Assigns the list's row template in code after loading the XAML, so each row is a CustomViewCell
 * wrapping a transparent CellResiduoArticoliView.
 */
using MR.Gestures;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.StatoEconomico.Residuo.ResiduoArticolo
{
    public partial class ListaResiduoArticoloView : ContentView
    {
        public ListaResiduoArticoloView()
        {
			InitializeComponent();
			// ListView exists only after InitializeComponent, so this assignment must come after
			// it.
			ListView.ItemTemplate = CreaTemplateResiduoArticolo();
        }

        private Xamarin.Forms.DataTemplate CreaTemplateResiduoArticolo()
        {
            // The lambda runs for every cell the list creates, so rows never share view instances.
            return new Xamarin.Forms.DataTemplate(() =>
            {
                var cellaResiduo = new CellResiduoArticoliView();
                cellaResiduo.BackgroundColor = Color.Transparent;

                var viewCell = new CustomViewCell();
                viewCell.View = cellaResiduo;
                return viewCell;
            });
        }
	}
}

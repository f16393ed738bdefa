/*
 * Loads the view's markup, then gives its list an item template whose cells are built with the
 * list and this view as parent values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatoEconomico.Residuo.ResiduoArticolo
{
    public partial class ListaResiduoDocumentiView : ContentView
    {
        public ListaResiduoDocumentiView()
        {
            InitializeComponent();
            // LoadDataTemplate is passed as the factory, so it runs for each cell created, sharing
            // one template instance and its parent values.
            ListView.ItemTemplate = new DataTemplate(new ResiduoDocumentoTemplate { parentValues = new object[] { ListView, this } }.LoadDataTemplate);
        }
    }
}

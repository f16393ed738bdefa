/*
 * Builds the view's content in code: a list bound to the binding context's
 * ListaDatiAmministrativiCliente items and, two-way, to ItemSelezionato, with each row drawn by a
 * transparent CellClientiView inside a CustomViewCell.
 */
using DLToolkit.Forms.Controls;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
    public partial class ListaClientiView : ContentView
    {
        private ListView ListView;

        public ListaClientiView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ListView = new ListView
            {
                ItemTemplate = new DataTemplate(CreateClienteCell)
            };
            ListView.SetBinding(ListView.ItemsSourceProperty, "ListaDatiAmministrativiCliente");
            ListView.SetBinding(ListView.SelectedItemProperty, "ItemSelezionato", BindingMode.TwoWay);
            ListView.PropertyChanged += ListView_PropertyChanged;
            Content = ListView;
        }

        /// <summary>
        /// The DataTemplate calls this for each cell it creates, so every row gets its own view
        /// instance.
        /// </summary>
        private object CreateClienteCell()
        {
            CellClientiView cellView = new CellClientiView
            {
                BackgroundColor = Color.Transparent
            };
            CustomViewCell cell = new CustomViewCell
            {
                View = cellView
            };
            return cell;
        }
    }
}

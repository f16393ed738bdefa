/*
 * A Xamarin.Forms content view whose layout is loaded from its XAML markup on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Saldato
{
    public partial class ListaStatisticaSaldatoClientiFullView : ContentView
    {
        public ListaStatisticaSaldatoClientiFullView()
        {
            // Elements named in the XAML stay null until this call completes.
            InitializeComponent();
        }
    }
}

/*
 * Content view whose layout is loaded from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Saldato
{    
    public partial class ListaStatisticaSaldatoArticoliFullView : ContentView
	{
      
		public ListaStatisticaSaldatoArticoliFullView ()
		{
			// Named XAML elements stay null until this call runs.
			InitializeComponent ();
		}
	}
}

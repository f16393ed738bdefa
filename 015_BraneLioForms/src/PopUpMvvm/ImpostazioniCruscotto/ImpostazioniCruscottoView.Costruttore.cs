/*
 * Constructs ImpostazioniCruscottoView from its XAML layout, which XamlCompilation compiles at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.PopUpMvvm.ImpostazioniCruscotto
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImpostazioniCruscottoView : ContentView
	{
		public ImpostazioniCruscottoView()
		{
			// Builds the XAML-defined content; named elements stay null until this call runs.
			InitializeComponent();
		}
	}
}

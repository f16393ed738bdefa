/*
 * Code-behind for a content view whose XAML is compiled at build time, adding only the markup
 * loading.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Login.BraneLio.Entity;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioTCInoltratiView : ContentView
    {
        public DettaglioTCInoltratiView()
        {
            // Builds the view's elements from the XAML; any code touching named elements must run
            // after this call.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML-compiled ContentView whose constructor only loads its markup, so all
 * layout lives in the XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioTagliaEColoreDocumentiNonInoltratiView : ContentView
    {
        public DettaglioTagliaEColoreDocumentiNonInoltratiView()
        {
            // Builds the controls from the compiled XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}

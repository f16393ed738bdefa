/*
 * Xamarin.Forms content view whose layout comes from its paired XAML, compiled at build time.
 */
namespace BraneLio.Forms.GestioneDocumenti.Documenti.DDT {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DettaglioTCDDTView : global::Xamarin.Forms.ContentView {
        public DettaglioTCDDTView() {
            // Builds the XAML-defined content; nothing from the XAML exists until this runs.
            this.InitializeComponent();
        }
    }
}

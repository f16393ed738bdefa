using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioTCInoltratiView : ContentView
    {
        public DettaglioTCInoltratiView()
        {
            // Builds the declared layout; named elements stay null until this runs.
            InitializeComponent();
            ListaTC.ItemTemplate = new DataTemplate(new cdt { parentValues = new object[] { ListaTC, this } }.LoadDataTemplate);
        }
    }
}

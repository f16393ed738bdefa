using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.PopUpMvvm.ArrivoMerce
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArrivoMercePopUpView : ContentView
    {
        public ArrivoMercePopUpView()
        {
            // Builds the XAML layout; named elements declared there stay null until this runs.
            InitializeComponent();
            // The stock rows are laid out by the row template of this view's other part.
            ListViewDisponibilita.ItemTemplate = new DataTemplate(() => new ArrivoRowTemplate { root = this }.LoadDataTemplate());
        }
    }
}

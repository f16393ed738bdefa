/*
 * Builds this view's content at runtime by parsing the XAML tied to its type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm.ImpostazioniOrdine
{
    public partial class PannelloImpostazioniPopUpView : ContentView
    {
        private void __InitComponentRuntime()
        {
            // Runtime XAML parsing fills this instance with the elements the markup declares.
            this.LoadFromXaml(typeof(PannelloImpostazioniPopUpView));
        }
    }
}

/*
 * Loads the view's XAML at runtime, binds the named ListView, and supplies a row template that
 * puts a transparent CellIncassoView inside a CustomViewCell.
 */
using BraneLio.Forms.CustomRenderer;
namespace BraneLio.Forms.StatoEconomico.Scadenziario.Incassi
{
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;


    [XamlFilePath("StatoEconomico\\Scadenziario\\Incassi\\ListaIncassiView.xaml")]
    public partial class ListaIncassiView : ContentView
    {
        private void __InitComponentRuntime() {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ListaIncassiView));
            // The lookup needs the tree built by LoadFromXaml, so it must run after the load.
            this.ListView = Xamarin.Forms.NameScopeExtensions.FindByName<ListView>(this, "ListView");
        }

        private DataTemplate CreateIncassoItemTemplate() {
            return new DataTemplate(() => {
                var incassoView = new CellIncassoView();
                var viewCell = new CustomViewCell();
                // Each row gets its own name scope, so names inside one cell don't clash with
                // those in other rows.
                NameScope.SetNameScope(viewCell, new NameScope());
                incassoView.BackgroundColor = Color.Transparent;
                viewCell.View = incassoView;
                return viewCell;
            });
        }
    }
}

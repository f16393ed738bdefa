using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BraneLio.Forms.StatoEconomico.Residuo
{
    [XamlFilePath("StatoEconomico\\Residuo\\DettaglioDocumentoView.xaml")]
    public partial class DettaglioDocumentoView : ContentView
    {
		[GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		ListView ListView;
		
       private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(DettaglioDocumentoView));
			this.ListView = this.FindByName<ListView>("ListView");
        }
    }
}

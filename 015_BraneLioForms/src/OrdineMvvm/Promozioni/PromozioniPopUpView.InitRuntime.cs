using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm.Promozioni {
	[XamlFilePath ("OrdineMvvm\\Promozioni\\PromozioniPopUpView.xaml")]
	public partial class PromozioniPopUpView : ContentView {
		[GeneratedCode ("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private ListView ListaElementi;

		private void __InitComponentRuntime () {
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof (PromozioniPopUpView));
			ListaElementi = this.FindByName<ListView> ("ListaElementi");

		}
	}
}

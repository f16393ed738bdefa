#pragma warning disable CS0108 // Il membro nasconde il membro ereditato. È disponibile solo un'aggiunta di parola chiave nuova.
#pragma warning disable CS0108 // Il membro nasconde il membro ereditato. È disponibile solo un'aggiunta di parola chiave nuova.
#pragma warning disable CS0108 // Il membro nasconde il membro ereditato. È disponibile solo un'aggiunta di parola chiave nuova.
#pragma warning disable CS0108 // Il membro nasconde il membro ereditato. È disponibile solo un'aggiunta di parola chiave nuova.
#pragma warning disable CS0108 // Il membro nasconde il membro ereditato. È disponibile solo un'aggiunta di parola chiave nuova.
#pragma warning disable CS0108 // Il membro nasconde il membro ereditato. È disponibile solo un'aggiunta di parola chiave nuova.
namespace BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati
{
	using System.Runtime.CompilerServices;
	public partial class DettaglioTCInoltratiView : global::Xamarin.Forms.ContentView
	{
		/// <summary>
		/// Nothing declared in the view's markup exists on this instance until this method has run.
		/// </summary>
		private void __InitComponentRuntime()
		{
			// The type argument lets Xamarin.Forms find the XAML belonging to this view, and the
			// parsed elements are applied to this same instance.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati.DettaglioTCInoltratiView));
		}
	}
}

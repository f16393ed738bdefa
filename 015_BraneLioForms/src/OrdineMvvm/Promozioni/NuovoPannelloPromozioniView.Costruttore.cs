using BraneLio.Forms.OrdineMvvm.Promozioni.CellPromozioni;
using BraneLio.Forms.UtilityMvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm.Promozioni
{ 
	public partial class NuovoPannelloPromozioniView : ContentView
	{

		#region COSTRUTTORE
		#endregion
	}
}

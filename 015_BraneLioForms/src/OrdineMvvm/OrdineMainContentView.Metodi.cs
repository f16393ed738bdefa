using Xamarin.Forms;

using GalaSoft.MvvmLight.Command;

using Plugin.Media;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca;
using AiForms.Layouts;
using BraneLio.Forms.UtilityMvvm;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class OrdineMainContentView : ContentView
    {
        #region METODI
        #endregion
    }
}

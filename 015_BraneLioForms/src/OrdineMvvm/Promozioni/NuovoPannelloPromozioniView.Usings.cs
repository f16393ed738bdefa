using System.Xml.Serialization;
using DLToolkit.Forms.Controls;
using RalsaZa;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm.Promozioni
{
    public partial class NuovoPannelloPromozioniView : ContentView
    {
    }
}

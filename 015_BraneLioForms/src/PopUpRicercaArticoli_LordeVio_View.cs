using System;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public class PopUpRicercaArticoli_LordeVio_View : ContentView
    {
        public event EventHandler eventoOk;
        public event EventHandler eventoChiudi;

        string codiceArticoloSelezionato;

        public PopUpRicercaArticoli_LordeVio_View()
        {
            var ricerca = new TabGestioneRicercaArticoli_Jolly_View { VerticalOptions = LayoutOptions.FillAndExpand };
            ricerca.SetCollegamentiVisibili += (s, e) => codiceArticoloSelezionato = (string)s;

            var btChiudi = new Button { Text = "Chiudi" };
            btChiudi.Clicked += (s, e) => eventoChiudi?.Invoke(this, EventArgs.Empty);

            var btOk = new Button { Text = "Ok" };
            btOk.Clicked += (s, e) => { if (codiceArticoloSelezionato != null) eventoOk?.Invoke(codiceArticoloSelezionato, EventArgs.Empty); };

            Content = new StackLayout
            {
                Padding = 10,
                Children = { ricerca, new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { btChiudi, btOk } } }
            };
        }
    }
}

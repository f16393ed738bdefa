/*
 * Builds in code a white four-column grid inside a scroll view: yearly sales amounts and
 * percentages at the top, then a block of customer details. Every label binds to the inherited
 * BindingContext. Captions use the application-wide "TranslateConverter" with a resource key, and
 * each amount is tappable through a command bound by name on that same context. Rows 3, 6 and 8
 * stay empty as spacers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
    /// <summary>
    /// Visualizza il venduto per anno del cliente, le percentuali di montante e di incremento
    /// e il residuo cliente.
    /// Permette anche la visione del cliente, dell'indirizzo, del pagamento, della banca, del porto,
    /// degli sconti e dell'agente.
    /// </summary>
    public partial class ListaRubricaStatoClienteView : ContentView
    {
        private static readonly Color ColoreIntestazione = Color.FromHex("#F0F0F0");
        private static readonly Color ColoreImporto = Color.FromHex("#00A9E4");

        public ListaRubricaStatoClienteView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The grid has exactly 17 rows, so any row index passed to the helpers must stay below 17.
        /// Star widths 14:12:12:12 give the caption column 14/50 of the width left after spacing.
        /// </summary>
        private void InitializeComponent()
        {
            var griglia = new Grid
            {
                ColumnSpacing = 10,
                Padding = new Thickness(10),
                BackgroundColor = Color.White
            };

            griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14, GridUnitType.Star) });
            griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12, GridUnitType.Star) });
            griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12, GridUnitType.Star) });
            griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12, GridUnitType.Star) });

            GridLength[] altezzeRighe =
            {
                new GridLength(30), GridLength.Auto, GridLength.Auto, new GridLength(10),
                GridLength.Auto, GridLength.Auto, new GridLength(25), GridLength.Auto,
                new GridLength(25), new GridLength(30), GridLength.Auto, GridLength.Auto,
                GridLength.Auto, GridLength.Auto, GridLength.Auto, GridLength.Auto, GridLength.Auto
            };
            foreach (var altezza in altezzeRighe)
            {
                griglia.RowDefinitions.Add(new RowDefinition { Height = altezza });
            }

            // Intestazione con gli anni
            var intestazionePeriodo = CreaIntestazione();
            intestazionePeriodo.SetBinding(Label.TextProperty, CreaTraduzione("ListaRubricaStatoCliente.VendutoPeriodo"));
            griglia.Children.Add(intestazionePeriodo, 0, 0);
            AggiungiAnno(griglia, 1, "DataAnnoCorrente");
            AggiungiAnno(griglia, 2, "DataAnnoPrecedente");
            AggiungiAnno(griglia, 3, "Data2nniPrecedente");

            // Venduto alla data odierna
            AggiungiTitolo(griglia, 1, "ListaRubricaStatoCliente.DataOdierna");
            AggiungiImporto(griglia, 1, 1, "DatiAmministrativiCliente.FatturatoTotaleAC", "ShowVendutoCommand_DataCorrente");
            AggiungiImporto(griglia, 1, 2, "DatiAmministrativiCliente.FatturatoTotaleAPAdOggi", "ShowVendutoCommand_DataPrecedente");
            AggiungiImporto(griglia, 1, 3, "DatiAmministrativiCliente.FatturatoTotaleA2PAdOggi", "ShowVendutoCommand_DataTerzoAnno");

            AggiungiTitolo(griglia, 2, "ListaRubricaStatoCliente.PercIncremento");
            AggiungiImporto(griglia, 2, 1, "PercentualeMontanteAC", "ShowVendutoCommand_DataCorrente");
            AggiungiImporto(griglia, 2, 2, "PercentualeMontanteAP", "ShowVendutoCommand_DataPrecedente");

            // Venduto dell'intero anno
            AggiungiTitolo(griglia, 4, "ListaRubricaStatoCliente.Anno");
            AggiungiImporto(griglia, 4, 1, "DatiAmministrativiCliente.FatturatoTotaleAC", "ShowVendutoCommand_AnnoCorrente");
            AggiungiImporto(griglia, 4, 2, "DatiAmministrativiCliente.FatturatoTotaleAP", "ShowVendutoCommand_AnnoPrecedente");
            AggiungiImporto(griglia, 4, 3, "DatiAmministrativiCliente.FatturatoTotaleA2P", "ShowVendutoCommand_AnnoTerzoAnno");

            AggiungiTitolo(griglia, 5, "ListaRubricaStatoCliente.PercIncremento");
            AggiungiImporto(griglia, 5, 1, "PercentualeIncrementoAC", "ShowVendutoCommand_AnnoCorrente");
            AggiungiImporto(griglia, 5, 2, "PercentualeIncrementoAP", "ShowVendutoCommand_AnnoPrecedente");

            // Residuo
            AggiungiTitolo(griglia, 7, "ListaRubricaStatoCliente.ResiduoDaEvadere");
            AggiungiImporto(griglia, 7, 1, "ResiduoCliente", "ShowResiduoCommand");

            // Dati cliente
            var intestazioneDatiCliente = CreaIntestazione();
            intestazioneDatiCliente.Text = "Dati cliente ";
            griglia.Children.Add(intestazioneDatiCliente, 0, 4, 9, 10);

            AggiungiTitolo(griglia, 10, "ListaRubricaStatoCliente.Cliente", true);
            AggiungiDato(griglia, 10, 3, "Cliente");
            AggiungiTitolo(griglia, 11, "ListaRubricaStatoCliente.Indirizzo", true);
            AggiungiDato(griglia, 11, 3, "IndirizzoSelezionato");
            AggiungiTitolo(griglia, 12, "ListaRubricaStatoCliente.Pagamento", true);
            AggiungiDato(griglia, 12, 2, "Pagamento");
            AggiungiTitolo(griglia, 13, "ListaRubricaStatoCliente.Banca", true);
            AggiungiDato(griglia, 13, 2, "Banca");
            AggiungiTitolo(griglia, 14, "ListaRubricaStatoCliente.Porto", true);
            AggiungiDato(griglia, 14, 2, "Porto");
            AggiungiTitolo(griglia, 15, "ListaRubricaStatoCliente.Sconti", true);
            AggiungiDato(griglia, 15, 2, "Sconti");
            AggiungiTitolo(griglia, 16, "ListaRubricaStatoCliente.Agente", true);
            AggiungiDato(griglia, 16, 2, "Agente");

            var scorrimento = new ScrollView { Content = griglia };
            Grid.SetRow(scorrimento, 1);
            Grid.SetColumn(scorrimento, 1);
            Content = scorrimento;
        }

        private static object CercaRisorsa(string chiave)
        {
            // The key must exist in the application resources before the view is built.
            return Application.Current.Resources[chiave];
        }

        private static Binding CreaTraduzione(string chiave)
        {
            // The path "." passes the whole context to the converter, so the text comes from the
            // key in the parameter, not from the data.
            return new Binding(".",
                converter: (IValueConverter)CercaRisorsa("TranslateConverter"),
                converterParameter: chiave);
        }

        private static Label CreaIntestazione()
        {
            return new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = ColoreIntestazione,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold
            };
        }

        private static void AggiungiAnno(Grid griglia, int colonna, string percorso)
        {
            var label = CreaIntestazione();
            // "{0:yyyy}" shows only the four-digit year of the bound date.
            label.SetBinding(Label.TextProperty, new Binding(percorso, stringFormat: "{0:yyyy}"));
            griglia.Children.Add(label, colonna, 0);
        }

        private static void AggiungiTitolo(Grid griglia, int riga, string chiave, bool allineaInizio = false)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, CreaTraduzione(chiave));
            if (allineaInizio)
            {
                label.HorizontalTextAlignment = TextAlignment.Start;
            }
            label.VerticalTextAlignment = TextAlignment.Center;
            label.Style = (Style)CercaRisorsa("labelNera12(T)");
            griglia.Children.Add(label, 0, riga);
        }

        private static void AggiungiImporto(Grid griglia, int riga, int colonna, string percorso, string comando)
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                TextColor = ColoreImporto
            };
            // For example, 1234.5 shows as "1,234.50", with separators from the current culture.
            label.SetBinding(Label.TextProperty, new Binding(percorso, stringFormat: "{0:#,0.00}"));

            var tocco = new TapGestureRecognizer();
            // The string path binds the command to the property of that name on the inherited
            // context.
            tocco.SetBinding(TapGestureRecognizer.CommandProperty, comando);
            label.GestureRecognizers.Add(tocco);

            griglia.Children.Add(label, colonna, riga);
        }

        private static void AggiungiDato(Grid griglia, int riga, int colonneOccupate, string percorso)
        {
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, percorso);
            label.Style = (Style)CercaRisorsa("labelNera12(T)");
            // The span ends before column 1 + colonneOccupate, so 3 covers columns 1–3 and 2
            // covers columns 1–2.
            griglia.Children.Add(label, 1, 1 + colonneOccupate, riga, riga + 1);
        }
    }
}

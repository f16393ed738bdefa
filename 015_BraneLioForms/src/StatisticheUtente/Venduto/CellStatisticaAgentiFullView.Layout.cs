/*
 * Builds, in code, a cell that shows one agent's sales statistics: a sales grid and a margin grid
 * share one container cell, and each shows only when the bound IsVenduto or IsMargine flag allows.
 * Inside the sales grid, two layouts are toggled by IsQuantitaVisibile, the second through the
 * BoolToNotBool converter. Every layout is a three-row agent grid holding header labels, per-year
 * value buttons with overlaid percentage views, and a separator. Styles and converters come from
 * Application.Current.Resources, so those keys must exist before the view is constructed.
 */
using BraneLio.Forms.CustomView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CellStatisticaAgentiFullView : ContentView
    {
        public CellStatisticaAgentiFullView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Children added without Grid.SetRow or Grid.SetColumn land in row 0, column 0. That is
        /// why the sales and margin grids, and the two sales layouts, sit on top of each other and
        /// depend on visibility alone.
        /// </summary>
        private void InitializeComponent()
        {
            var contenitore = new Grid { Padding = new Thickness(0d, 5d, 0d, 0d) };

            var grigliaVenduto = new Grid();
            grigliaVenduto.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVenduto"));

            // Venduto con quantità
            var grigliaConQuantita = CreaGrigliaAgente(29, 27, 17, 27);
            grigliaConQuantita.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsQuantitaVisibile"));
            AggiungiIntestazione(grigliaConQuantita, 3);
            grigliaConQuantita.Children.Add(CreaGrigliaValori(2, "ValoreVendutoAnnoCorrente", "ValoreVendutoAnnoPrecedente", "ValoreVendutoTerzoAnno"));

            var percentualiConQuantita = CreaGrigliaUguale(0, 3, 2);
            percentualiConQuantita.InputTransparent = true;
            percentualiConQuantita.Children.Add(CreaPercentuale(0, "PercentualeVendutoAnnoCorrente", "IsVisualizzazioneAnnoCorrente", false));
            percentualiConQuantita.Children.Add(CreaPercentuale(1, "PercentualeVendutoAnnoPrecedente", "IsVisualizzazioneAnnoPrecedente", true));
            grigliaConQuantita.Children.Add(percentualiConQuantita);

            grigliaConQuantita.Children.Add(CreaGrigliaValori(4, "QuantitaAnnoCorrente", "QuantitaAnnoPrecedente", "QuantitaTerzoAnno"));

            var unitaDiMisura = CreaGrigliaUguale(1, 4, 3);
            unitaDiMisura.Children.Add(CreaUnitaDiMisura(0, "IsVisualizzazioneAnnoCorrente"));
            unitaDiMisura.Children.Add(CreaUnitaDiMisura(1, "IsVisualizzazioneAnnoPrecedente"));
            unitaDiMisura.Children.Add(CreaUnitaDiMisura(2, "IsVisualizzazioneTerzoAnno"));
            grigliaConQuantita.Children.Add(unitaDiMisura);

            grigliaConQuantita.Children.Add(CreaSeparatore(5));
            grigliaVenduto.Children.Add(grigliaConQuantita);

            // Venduto senza quantità
            var grigliaSenzaQuantita = CreaGrigliaAgente(50, 30, 20);
            grigliaSenzaQuantita.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsQuantitaVisibile", converter: Risorsa<IValueConverter>("BoolToNotBool")));
            AggiungiIntestazione(grigliaSenzaQuantita, 3);
            grigliaSenzaQuantita.Children.Add(CreaGrigliaValori(2, "ValoreVendutoAnnoCorrente", "ValoreVendutoAnnoPrecedente", "ValoreVendutoTerzoAnno"));

            var percentualiSenzaQuantita = CreaGrigliaUguale(0, 3, 2);
            percentualiSenzaQuantita.InputTransparent = true;
            percentualiSenzaQuantita.Children.Add(CreaPercentuale(0, "PercentualeVendutoAnnoCorrente", "IsVisualizzazioneAnnoCorrente", false));
            percentualiSenzaQuantita.Children.Add(CreaPercentuale(1, "PercentualeVendutoAnnoPrecedente", "IsVisualizzazioneAnnoPrecedente", true));
            grigliaSenzaQuantita.Children.Add(percentualiSenzaQuantita);

            grigliaSenzaQuantita.Children.Add(CreaSeparatore(4));
            grigliaVenduto.Children.Add(grigliaSenzaQuantita);

            contenitore.Children.Add(grigliaVenduto);

            // Margine
            var grigliaMargine = CreaGrigliaAgente(19, 27, 27, 27);
            grigliaMargine.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMargine"));
            AggiungiIntestazione(grigliaMargine, 4);
            grigliaMargine.Children.Add(CreaGrigliaValori(2, "ValoreMargineAnnoCorrente", "ValoreMargineAnnoPrecedente", "ValoreMargineTerzoAnno"));

            var percentualiMargine = CreaGrigliaUguale(0, 3, 3);
            percentualiMargine.InputTransparent = true;
            percentualiMargine.Children.Add(CreaPercentuale(0, "PercentualeMargineAnnoCorrente", "IsVisualizzazioneAnnoCorrente", false));
            percentualiMargine.Children.Add(CreaPercentuale(1, "PercentualeMargineAnnoPrecedente", "IsVisualizzazioneAnnoPrecedente", false));
            percentualiMargine.Children.Add(CreaPercentuale(2, "PercentualeMargineTerzoAnno", "IsVisualizzazioneTerzoAnno", true));
            grigliaMargine.Children.Add(percentualiMargine);

            grigliaMargine.Children.Add(CreaGrigliaValori(4, "ValoreVendutoAnnoCorrente", "ValoreVendutoAnnoPrecedente", "ValoreVendutoTerzoAnno"));

            grigliaMargine.Children.Add(CreaSeparatore(5));
            contenitore.Children.Add(grigliaMargine);

            Content = contenitore;
        }

        private static T Risorsa<T>(string chiave)
        {
            // A missing key or a resource of another type makes the cast, and so the whole
            // constructor, throw.
            return (T)Application.Current.Resources[chiave];
        }

        private static Grid CreaGrigliaAgente(params double[] pesiColonne)
        {
            var griglia = new Grid();
            // Column 0 is a fixed 15 units and the weights become star columns. For example, (29,
            // 27, 17, 27) gives five columns, with the remaining width split 29:27:17:27.
            griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
            foreach (var peso in pesiColonne)
            {
                griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(peso, GridUnitType.Star) });
            }
            // Row 0 (20) holds the agent code, row 1 (15) the description, and row 2 (1) the
            // separator line. Value and percentage grids only set row 0, so they do not extend
            // into row 1.
            griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
            griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            return griglia;
        }

        private static Grid CreaGrigliaUguale(int riga, int colonna, int numeroColonne)
        {
            var griglia = new Grid();
            // The returned grid carries its own row and column, so the caller can add it straight
            // into a parent grid.
            Grid.SetRow(griglia, riga);
            Grid.SetColumn(griglia, colonna);
            for (int i = 0; i < numeroColonne; i++)
            {
                griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
            return griglia;
        }

        private static void AggiungiIntestazione(Grid griglia, int spanDescrizione)
        {
            var codice = new Label
            {
                Margin = new Thickness(2d, 0d, 0d, 0d),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                Style = Risorsa<Style>("labelNera12B(T)")
            };
            Grid.SetRow(codice, 0);
            Grid.SetColumn(codice, 0);
            // The code spans columns 0 and 1, while the description starts at column 1, so the
            // fixed 15-unit column acts as an indent for the second line.
            Grid.SetColumnSpan(codice, 2);
            codice.SetBinding(Label.TextProperty, new Binding("StatisticaVenduto.CodiceAgente"));
            griglia.Children.Add(codice);

            var descrizione = new Label
            {
                Margin = new Thickness(2d, 0d, 0d, 0d),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                Style = Risorsa<Style>("labelNera12(T)")
            };
            Grid.SetRow(descrizione, 1);
            Grid.SetColumn(descrizione, 1);
            Grid.SetColumnSpan(descrizione, spanDescrizione);
            descrizione.SetBinding(Label.TextProperty, new Binding("StatisticaVenduto.DescrizioneAgente"));
            griglia.Children.Add(descrizione);
        }

        private static Grid CreaGrigliaValori(int colonna, string annoCorrente, string annoPrecedente, string terzoAnno)
        {
            var griglia = CreaGrigliaUguale(0, colonna, 3);
            // InputTransparent on a layout cascades to its children by default, so these buttons
            // do not take taps.
            griglia.InputTransparent = true;
            griglia.Children.Add(CreaPulsanteValore(0, annoCorrente, "IsVisualizzazioneAnnoCorrente", false));
            griglia.Children.Add(CreaPulsanteValore(1, annoPrecedente, "IsVisualizzazioneAnnoPrecedente", false));
            griglia.Children.Add(CreaPulsanteValore(2, terzoAnno, "IsVisualizzazioneTerzoAnno", true));
            return griglia;
        }

        private static Button CreaPulsanteValore(int colonna, string valore, string selezione, bool soloTerzoAnno)
        {
            var pulsante = new Button
            {
                BackgroundColor = Color.White,
                CornerRadius = 5
            };
            Grid.SetColumn(pulsante, colonna);
            pulsante.SetBinding(Button.TextProperty,
                new Binding(valore, converter: Risorsa<IValueConverter>("CustomStringFilter")));
            // Only the third-year cell hides through IsAbilitatoTerzoAnno; the other years stay in
            // place.
            if (soloTerzoAnno)
            {
                pulsante.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAbilitatoTerzoAnno"));
            }
            // The selection flag picks the button style through a converter, marking the year
            // currently shown.
            pulsante.SetBinding(VisualElement.StyleProperty,
                new Binding(selezione, converter: Risorsa<IValueConverter>("BoolToStyleSelezionatoStatistiche")));
            return pulsante;
        }

        private static ButtonPercStatisticaView CreaPercentuale(int colonna, string valore, string selezione, bool soloTerzoAnno)
        {
            var percentuale = new ButtonPercStatisticaView();
            Grid.SetColumn(percentuale, colonna);
            percentuale.SetBinding(ButtonPercStatisticaView.ValorePercentualeProperty, new Binding(valore));
            // The same selection flag that styles the value buttons drives the colour box of the
            // percentage view.
            percentuale.SetBinding(ButtonPercStatisticaView.IsVisibleBoxColorProperty, new Binding(selezione));
            if (soloTerzoAnno)
            {
                percentuale.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAbilitatoTerzoAnno"));
            }
            return percentuale;
        }

        private static Label CreaUnitaDiMisura(int colonna, string selezione)
        {
            var etichetta = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Risorsa<Style>("labelNera12(T)")
            };
            Grid.SetColumn(etichetta, colonna);
            etichetta.SetBinding(Label.TextProperty, new Binding("UnitaDiMisura"));
            // The unit label appears only under the year whose selection flag is true.
            etichetta.SetBinding(VisualElement.IsVisibleProperty, new Binding(selezione));
            return etichetta;
        }

        private static BoxView CreaSeparatore(int span)
        {
            var separatore = new BoxView { Color = Color.Black };
            Grid.SetRow(separatore, 2);
            Grid.SetColumn(separatore, 0);
            // The span must equal the grid's column count: 5 for the quantity and margin layouts
            // (15 plus four star columns) and 4 for the layout without quantity.
            Grid.SetColumnSpan(separatore, span);
            return separatore;
        }
    }
}

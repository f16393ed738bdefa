/*
 * Builds in code the row view for one forwarded order line as two alternative grids, one with an
 * extra "saldato" column and one without, whose visibility both hang on IsSaldatoVisibile. Both
 * grids get the same left block from AggiungiParteComune and the same right block from
 * AggiungiColonneFinali. Only the starting column of the right block and the span of the text rows
 * differ. Text, images and visibility come from bindings on the cell's binding context, and styles
 * and converters are fetched from application resources through Risorsa.
 */
using Xamarin.Forms;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati
{
    public partial class CellArticoloInoltratiView : ContentView
    {
        /// <summary>
        /// FormatoValore turns 1234.5 into 1,234.50 and FormatoQuantita turns 1234 into 1,234,
        /// using the current culture's separators.
        /// </summary>
        private const string FormatoValore = "{0:#,0.00}";
        private const string FormatoQuantita = "{0:#,0}";
        /// <summary>
        /// Style keys are looked up in application resources, and a missing key leaves the view
        /// with a null style.
        /// </summary>
        private const string StileBottone = "buttonStatistiche2";
        private const string StileEtichettaGrassetto = "labelNera12B(T)";
        private const string StileEtichetta = "labelNera12(T)";

        public CellArticoloInoltratiView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both grids are always added, and their visibility bindings decide which one shows.
        /// </summary>
        private void InitializeComponent()
        {
            var contenitore = new StackLayout { Padding = new Thickness(0) };
            contenitore.Children.Add(CreaGrigliaSaldato());
            contenitore.Children.Add(CreaGrigliaNonSaldato());
            Content = contenitore;
        }

        private static Grid CreaGrigliaSaldato()
        {
            // There are 13 columns: a fixed 15 first, then star weights that sum to 100, so each
            // star is a percent of the width left over. Column 8 holds the saldato values, which
            // is why the final block starts at 9.
            var griglia = CreaGriglia("15", "10*", "4*", "8*", "5*", "10*", "10*", "10*", "10*", "10*", "10*", "3*", "10*");
            griglia.SetBinding(VisualElement.IsVisibleProperty, "IsSaldatoVisibile");

            // A span of 11 makes code and description run from column 2 through the last column,
            // 12.
            AggiungiParteComune(griglia, 11);

            var valoreSaldato = CreaBottoneStatistica("ValoreSaldato", 2, 8, FormatoValore);
            valoreSaldato.SetBinding(VisualElement.IsVisibleProperty, "IsSaldatoVisibile");
            griglia.Children.Add(valoreSaldato);

            var quantitaSaldata = CreaBottoneStatistica("RigaOrdine.QuantitaSaldata", 3, 8, FormatoQuantita);
            quantitaSaldata.SetBinding(VisualElement.IsVisibleProperty, "IsSaldatoVisibile");
            griglia.Children.Add(quantitaSaldata);

            AggiungiColonneFinali(griglia, 9);
            return griglia;
        }

        private static Grid CreaGrigliaNonSaldato()
        {
            // There are 12 star and fixed columns, with stars again summing to 100. Without the
            // saldato column, text spans columns 2 to 11 and the final block starts at 8.
            var griglia = CreaGriglia("15", "11*", "5*", "8*", "6*", "11*", "11*", "11*", "11*", "11*", "4*", "11*");
            // Bound to the same flag as the saldato grid, but through the BoolToNotBool converter.
            griglia.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSaldatoVisibile", converter: Risorsa<IValueConverter>("BoolToNotBool")));

            AggiungiParteComune(griglia, 10);
            AggiungiColonneFinali(griglia, 8);
            return griglia;
        }

        /// <summary>
        /// GridLengthTypeConverter reads "15" as an absolute width and "10*" as a star weight. Rows
        /// 0 and 1 hold code and description, rows 2 and 3 hold values and quantities, and the
        /// 1-unit row 4 holds the separator line.
        /// </summary>
        private static Grid CreaGriglia(params string[] larghezze)
        {
            var griglia = new Grid { Padding = new Thickness(0, 5, 0, 0) };
            var convertitore = new GridLengthTypeConverter();
            foreach (var larghezza in larghezze)
            {
                griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)convertitore.ConvertFromInvariantString(larghezza) });
            }
            foreach (var altezza in new[] { "15", "15", "20", "20", "1" })
            {
                griglia.RowDefinitions.Add(new RowDefinition { Height = (GridLength)convertitore.ConvertFromInvariantString(altezza) });
            }
            return griglia;
        }

        /// <summary>
        /// Fills columns 0 to 7 only, so callers place their own cells from column 8 on.
        /// </summary>
        private static void AggiungiParteComune(Grid griglia, int spanTesto)
        {
            griglia.Children.Add(CreaCellaImmagine());

            var codice = CreaEtichetta(StileEtichettaGrassetto, 0, 2, spanTesto);
            codice.SetBinding(Label.TextProperty, "RigaOrdine.art.Codice");
            griglia.Children.Add(codice);

            var descrizione = CreaEtichetta(StileEtichettaGrassetto, 1, 2, spanTesto);
            descrizione.SetBinding(Label.TextProperty, "RigaOrdine.art.Descrizione");
            griglia.Children.Add(descrizione);

            griglia.Children.Add(CreaBottoneStatistica("RigaOrdine.IdRiga", 2, 3));
            griglia.Children.Add(CreaBottoneStatistica("RigaOrdine.art.UM", 2, 4));
            griglia.Children.Add(CreaBottonePrezzo());

            // The label sits at row 3 over columns 3 and 4, and the date at column 5 below the
            // price button. Both hide together on IsVisibileDataConsegnaRiga.
            var etichettaConsegna = CreaEtichetta(StileEtichettaGrassetto, 3, 3, 2);
            etichettaConsegna.SetBinding(VisualElement.IsVisibleProperty, "IsVisibileDataConsegnaRiga");
            etichettaConsegna.SetBinding(Label.TextProperty, Traduzione("CellArticoloInoltrati.DataConsegna"));
            griglia.Children.Add(etichettaConsegna);

            var dataConsegna = CreaBottoneStatistica("RigaOrdine.DataConsegna", 3, 5, "{0:dd/MM/yyyy}");
            dataConsegna.SetBinding(VisualElement.IsVisibleProperty, "IsVisibileDataConsegnaRiga");
            griglia.Children.Add(dataConsegna);

            // Row captions at column 6 label row 2 as values and row 3 as quantities, and every
            // statistic pair after them follows that layout.
            griglia.Children.Add(CreaEtichettaTraduzione("CellArticoloInoltrati.Valore", 2, 6));
            griglia.Children.Add(CreaEtichettaTraduzione("CellArticoloInoltrati.Quantita", 3, 6));

            griglia.Children.Add(CreaBottoneStatistica("ValoreOrdinato", 2, 7, FormatoValore));
            griglia.Children.Add(CreaBottoneStatistica("RigaOrdine.QuantitaImputata", 3, 7, FormatoQuantita));
        }

        /// <summary>
        /// Uses columns primaColonna to primaColonna+3. The separator starts at column 0 and spans
        /// primaColonna+4 columns, so it covers the whole grid: 9+4=13 for the saldato grid and
        /// 8+4=12 for the other.
        /// </summary>
        private static void AggiungiColonneFinali(Grid griglia, int primaColonna)
        {
            griglia.Children.Add(CreaBottoneStatistica("ValoreConsegnato", 2, primaColonna, FormatoValore));
            griglia.Children.Add(CreaBottoneStatistica("RigaOrdine.QuantitaBollettata", 3, primaColonna, FormatoQuantita));
            griglia.Children.Add(CreaBottoneStatistica("ValoreResiduo", 2, primaColonna + 1, FormatoValore));
            griglia.Children.Add(CreaBottoneStatistica("RigaOrdine.QuantitaResidua", 3, primaColonna + 1, FormatoQuantita));

            // This image sits only in row 2 and ignores input, so it is display-only like the
            // statistic buttons.
            var evadibilita = Posiziona(new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                InputTransparent = true
            }, 2, primaColonna + 2);
            evadibilita.SetBinding(Image.SourceProperty, "ImageSourceEvadibilita");
            griglia.Children.Add(evadibilita);

            griglia.Children.Add(CreaBottoneStatistica("ValoreEvadibile", 2, primaColonna + 3, FormatoValore));
            griglia.Children.Add(CreaBottoneStatistica("RigaOrdine.QuantitaEvadibile", 3, primaColonna + 3, FormatoQuantita));

            griglia.Children.Add(Posiziona(new BoxView { Color = Color.Black }, 4, 0, primaColonna + 4));
        }

        /// <summary>
        /// Spans columns 0 and 1 over rows 0 to 3. The button is added first and the image lies on
        /// top with InputTransparent, so a tap on the picture reaches the button and runs
        /// ShowImgArticolo.
        /// </summary>
        private static Grid CreaCellaImmagine()
        {
            var cella = Posiziona(new Grid(), 0, 0, 2);
            Grid.SetRowSpan(cella, 4);

            var bottone = new Button
            {
                BorderWidth = 0,
                BorderColor = Color.Transparent,
                BackgroundColor = Color.Transparent
            };
            bottone.SetBinding(Button.CommandProperty, "ShowImgArticolo");
            cella.Children.Add(bottone);

            var immagine = new Image { Aspect = Aspect.AspectFit, InputTransparent = true };
            immagine.SetBinding(Image.SourceProperty, new Binding("RigaOrdine.art", converter: Risorsa<IValueConverter>("ArticoloToImageArticolo")));
            cella.Children.Add(immagine);

            return cella;
        }

        /// <summary>
        /// Unlike the statistic buttons, this one at row 2, column 5 takes taps. Its style comes
        /// from a converter on PrezzoNettoXVisualizzazione instead of a fixed resource.
        /// </summary>
        private static Button CreaBottonePrezzo()
        {
            var bottone = Posiziona(new Button(), 2, 5);
            bottone.SetBinding(Button.TextProperty, "RigaOrdine.PrezzaturaImputata.PrezzoNettoFormatted");
            bottone.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPrezzaturaPerSingolaFiglia", converter: Risorsa<IValueConverter>("BoolToNotBool")));
            bottone.SetBinding(Button.CommandProperty, "PrezzoNettoClicked");
            bottone.SetBinding(VisualElement.StyleProperty, new Binding("RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione", converter: Risorsa<IValueConverter>("NumberToStyleInoltrati")));
            return bottone;
        }

        /// <summary>
        /// Statistic buttons are InputTransparent and show a bound value only. A null formato
        /// leaves the value unformatted.
        /// </summary>
        private static Button CreaBottoneStatistica(string percorso, int riga, int colonna, string formato = null)
        {
            var bottone = Posiziona(new Button { InputTransparent = true, Style = Risorsa<Style>(StileBottone) }, riga, colonna);
            bottone.SetBinding(Button.TextProperty, new Binding(percorso, stringFormat: formato));
            return bottone;
        }

        private static Label CreaEtichetta(string stile, int riga, int colonna, int spanColonne = 1)
        {
            return Posiziona(new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = Risorsa<Style>(stile)
            }, riga, colonna, spanColonne);
        }

        private static Label CreaEtichettaTraduzione(string chiave, int riga, int colonna)
        {
            var etichetta = CreaEtichetta(StileEtichetta, riga, colonna);
            etichetta.HorizontalTextAlignment = TextAlignment.Center;
            etichetta.SetBinding(Label.TextProperty, Traduzione(chiave));
            return etichetta;
        }

        /// <summary>
        /// Binds to the context itself and passes the key as the converter parameter, so the label
        /// text is whatever TranslateConverter returns for that key.
        /// </summary>
        private static Binding Traduzione(string chiave)
        {
            return new Binding(".", converter: Risorsa<IValueConverter>("TranslateConverter"), converterParameter: chiave);
        }

        /// <summary>
        /// Returns the same view with its type kept, so calls can be chained. The span is set only
        /// above 1 because 1 is the Grid default.
        /// </summary>
        private static T Posiziona<T>(T vista, int riga, int colonna, int spanColonne = 1) where T : View
        {
            Grid.SetRow(vista, riga);
            Grid.SetColumn(vista, colonna);
            if (spanColonne > 1)
            {
                Grid.SetColumnSpan(vista, spanColonne);
            }
            return vista;
        }

        /// <summary>
        /// Gives null when there is no current Application, no resource dictionary, no such key, or
        /// a value of another type. Callers then get a null style or converter instead of an
        /// exception.
        /// </summary>
        private static T Risorsa<T>(string chiave) where T : class
        {
            object valore = null;
            Application.Current?.Resources?.TryGetValue(chiave, out valore);
            return valore as T;
        }
    }
}

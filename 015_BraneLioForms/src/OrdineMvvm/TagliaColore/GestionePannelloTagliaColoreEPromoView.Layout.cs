/*
 * Builds the view's visual tree in code rather than markup: an outer grid of four rows holding a
 * tab strip, an order-line summary, two alternative detail panels and a bottom button bar. Each
 * Crea method builds one region, sets its own grid cell, and returns it, so the order in which
 * children are added only decides drawing order. Every displayed value, visibility flag and
 * command comes from a binding to a string path, resolved against the BindingContext the view
 * inherits. Styles and converters are looked up in Application.Current.Resources while the tree is
 * built, so those keys must already be registered when InitializeComponent runs.
 */
using BraneLio.Forms.CustomView;
using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.UtilityMvvm.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm.TagliaColore
{
    public partial class GestionePannelloTagliaColoreEPromoView: ContentView
    {
        /// <summary>
        /// Shared binding path for the flag that drives the gross price, the discount button and
        /// their captions (all hidden through BoolToNotBool) and the net price background colour;
        /// keeping it in one constant keeps those bindings in step.
        /// </summary>
        private const string PathPrezzoNettoForzato = "RigaOrdineAppoggio.PrezzaturaImputata.IsPrezzoNettoForzato";

        /// <summary>
        /// Row heights are 40 units for the tabs, Auto for the order line, Star for the panels,
        /// which take all leftover height, and Auto for the buttons. Five children go into four
        /// rows because both panels sit in row 2; which one shows depends only on their IsActive
        /// bindings.
        /// </summary>
        private void InitializeComponent()
        {
            var grid = new Grid { RowSpacing = 0 };
            grid.RowDefinitions.Add(Riga(new GridLength(40)));
            grid.RowDefinitions.Add(Riga(GridLength.Auto));
            grid.RowDefinitions.Add(Riga(GridLength.Star));
            grid.RowDefinitions.Add(Riga(GridLength.Auto));

            grid.Children.Add(CreaTabs());
            grid.Children.Add(CreaRigaOrdine());
            grid.Children.Add(CreaPannelloTagliaColore());
            grid.Children.Add(CreaPannelloPromozioni());
            grid.Children.Add(CreaPulsanti());

            Content = grid;
        }

        /// <summary>
        /// The three star columns are in proportion 1:8:1, so the tab stack placed in the middle
        /// column gets 8/10 of the width with a tenth of margin on each side.
        /// </summary>
        private static View CreaTabs()
        {
            var tabs = new Grid { Padding = new Thickness(0), Margin = new Thickness(0, 5, 0, 0) };
            Grid.SetRow(tabs, 0);
            tabs.ColumnDefinitions.Add(Colonna(1));
            tabs.ColumnDefinitions.Add(Colonna(8));
            tabs.ColumnDefinitions.Add(Colonna(1));

            var stack = Posiziona(new StackLayout { Orientation = StackOrientation.Horizontal }, 0, 1);
            stack.Children.Add(CreaTab("IsActivePannelloTagliaEColore", "IsVisibileGestioneTagliaEColore", "PannelloTagliaColore.TagliaColore", "ShowPannelloTagliaEColore"));
            stack.Children.Add(CreaTab("IsActivePannelloPromozioni", "IsAttivaPromoSuRiga", "PannelloTagliaColore.Promozioni", "ShowPannelloPromozioni"));

            tabs.Children.Add(stack);
            return tabs;
        }

        /// <summary>
        /// All four bindings are path strings on the inherited context. Every tab asks for the same
        /// oversized width with FillAndExpand, so within the horizontal stack no tab is sized by
        /// its own text. The caption comes from the translation converter with the key as
        /// parameter.
        /// </summary>
        private static TabButtonView CreaTab(string isActivePath, string isVisiblePath, string testo, string commandPath)
        {
            var tab = new TabButtonView { HorizontalOptions = LayoutOptions.FillAndExpand, WidthRequest = 9999 };
            tab.SetBinding(TabButtonView.IsActiveProperty, isActivePath);
            tab.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);
            tab.SetBinding(TabButtonView.TextProperty, Traduci(testo));
            tab.SetBinding(TabButtonView.ButtonTapCommandProperty, commandPath);
            return tab;
        }

        /// <summary>
        /// Order-line summary in outer row 1. Its background comes from a converter on the selected
        /// promotion, and a tap anywhere on it runs SelectingRigaOrdine. The column stars 0.15,
        /// 0.56 and 0.29 add up to 1, so they read as percentages of the width.
        /// </summary>
        private static View CreaRigaOrdine()
        {
            var riga = new Grid { RowSpacing = 0, Margin = new Thickness(0, 5, 0, 0) };
            Grid.SetRow(riga, 1);
            riga.SetBinding(VisualElement.BackgroundColorProperty, Converti("PannelloPromozioni.PromoSelected", "ObjectToGrayOrWhite"));

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectingRigaOrdine");
            riga.GestureRecognizers.Add(tap);

            riga.RowDefinitions.Add(Riga(GridLength.Auto));
            riga.RowDefinitions.Add(Riga(GridLength.Auto));
            riga.ColumnDefinitions.Add(Colonna(0.15));
            riga.ColumnDefinitions.Add(Colonna(0.56));
            riga.ColumnDefinitions.Add(Colonna(0.29));

            // The image fills column 0 across both rows and the article data spans columns 1 and 2
            // of row 0. In row 1, the prices take column 1 and both quantity grids share column 2.
            riga.Children.Add(CreaImmagineArticolo());
            riga.Children.Add(CreaDatiArticolo());
            riga.Children.Add(CreaPrezzi());
            riga.Children.Add(CreaQuantitaTagliaColore());
            // Both quantity grids sit in the same cell; their visibility is bound to the same
            // path, the promotion variant through BoolToNotBool.
            riga.Children.Add(CreaQuantitaPromozioni());
            return riga;
        }

        private static View CreaImmagineArticolo()
        {
            // The transparent button goes in first and the image on top of it; because the image
            // is InputTransparent, taps on the picture reach the button and its ShowImgArticolo
            // command.
            var contenitore = Posiziona(new Grid { RowSpacing = 0, HeightRequest = 30 }, 0, 0);
            Grid.SetRowSpan(contenitore, 2);

            var pulsante = new Button { BorderWidth = 0, BorderColor = Color.Transparent, BackgroundColor = Color.Transparent };
            pulsante.SetBinding(Button.CommandProperty, "ShowImgArticolo");
            contenitore.Children.Add(pulsante);

            var immagine = new Image { Aspect = Aspect.AspectFit, InputTransparent = true };
            immagine.SetBinding(Image.SourceProperty, Converti("RigaOrdineAppoggio.art", "ArticoloToImageArticolo"));
            contenitore.Children.Add(immagine);

            return contenitore;
        }

        private static View CreaDatiArticolo()
        {
            // Placed at row 0, column 1 with span 2, so it covers 0.56 + 0.29 of the order line.
            // Its six column stars add up to 1. Row 0 is a fixed 25 units for code and
            // description; row 1 holds promo badge, unit, indicator image and availability.
            var dati = Posiziona(new Grid(), 0, 1, 2);
            dati.ColumnDefinitions.Add(Colonna(0.45));
            dati.ColumnDefinitions.Add(Colonna(0.23));
            dati.ColumnDefinitions.Add(Colonna(0.06));
            dati.ColumnDefinitions.Add(Colonna(0.02));
            dati.ColumnDefinitions.Add(Colonna(0.16));
            dati.ColumnDefinitions.Add(Colonna(0.08));
            dati.RowDefinitions.Add(Riga(new GridLength(25)));
            dati.RowDefinitions.Add(Riga(GridLength.Auto));

            var codice = Posiziona(new Label { VerticalTextAlignment = TextAlignment.Center, Style = Risorsa<Style>("labelNera12B(T)") }, 0, 0);
            codice.SetBinding(Label.TextProperty, "RigaOrdineAppoggio.art.Codice");
            dati.Children.Add(codice);

            var descrizione = Posiziona(new Label { VerticalTextAlignment = TextAlignment.Center, Style = Risorsa<Style>("labelNera12B(T)") }, 1, 0, 6);
            descrizione.SetBinding(Label.TextProperty, "RigaOrdineAppoggio.art.Descrizione");
            dati.Children.Add(descrizione);

            // InputTransparent turns this button into a display-only badge; text, visibility and
            // style all come from the context.
            var promo = Posiziona(new Button { InputTransparent = true }, 0, 1);
            promo.SetBinding(Button.TextProperty, "TestoPromo");
            promo.SetBinding(VisualElement.IsVisibleProperty, "IsAttivaPromoSuRiga");
            promo.SetBinding(VisualElement.StyleProperty, "StylePromo");
            dati.Children.Add(promo);

            var unitaMisura = Posiziona(new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Style = Risorsa<Style>("labelNera12(T)")
            }, 0, 2);
            unitaMisura.SetBinding(Label.TextProperty, "RigaOrdineAppoggio.art.UM");
            dati.Children.Add(unitaMisura);

            var semaforo = Posiziona(new Image { Aspect = Aspect.AspectFit }, 0, 3);
            semaforo.SetBinding(Image.SourceProperty, "ImmagineDisponibilita");
            semaforo.SetBinding(VisualElement.IsVisibleProperty, "IsSemaforoDisponibilitaVisible");
            dati.Children.Add(semaforo);

            var disponibilita = Posiziona(new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Risorsa<Style>("labelNera12(T)")
            }, 0, 4);
            // The format "#,0" groups thousands and drops decimals, using the current culture's
            // separators; for example 12345.6 is shown as 12,346 with a comma separator.
            disponibilita.SetBinding(Label.TextProperty, new Binding("RigaOrdineAppoggio.Disponibilita", stringFormat: "{0:#,0}"));
            disponibilita.SetBinding(VisualElement.IsVisibleProperty, "IsDisponibilitaVisible");
            dati.Children.Add(disponibilita);

            return dati;
        }

        /// <summary>
        /// Four equal star columns, each a 23-unit value row above a 15-unit caption row. In order:
        /// gross price, discounts, net price and line value. Only the first two, and their
        /// captions, have visibility bindings; the net price and line value stay visible.
        /// </summary>
        private static View CreaPrezzi()
        {
            var prezzi = Posiziona(new Grid { RowSpacing = 0 }, 1, 1);
            for (int i = 0; i < 4; i++)
            {
                prezzi.ColumnDefinitions.Add(Colonna(1));
            }
            prezzi.RowDefinitions.Add(Riga(new GridLength(23)));
            prezzi.RowDefinitions.Add(Riga(new GridLength(15)));

            var prezzoLordo = Posiziona(new Button
            {
                InputTransparent = true,
                FontSize = 10,
                BorderRadius = 0,
                BackgroundColor = Color.White,
                BorderColor = Color.Gray
            }, 0, 0);
            prezzoLordo.SetBinding(Button.TextProperty, "RigaOrdineAppoggio.PrezzaturaImputata.PrezzoInValutaFormatted");
            prezzoLordo.SetBinding(VisualElement.IsVisibleProperty, Converti(PathPrezzoNettoForzato, "BoolToNotBool"));
            prezzi.Children.Add(prezzoLordo);

            prezzi.Children.Add(CreaEtichettaPrezzo(0, "RigaOrdineView.lbPrezzoLordo", true));

            // Unlike the other price buttons this one takes input and runs ChangeScontiCommand;
            // its style is picked by a converter on IsScontoAttivo.
            var sconti = Posiziona(new Button(), 0, 1);
            sconti.SetBinding(Button.TextProperty, "RigaOrdineAppoggio.PrezzaturaImputata.ScontiORicariche.GrigliaScontiAsString");
            sconti.SetBinding(VisualElement.IsVisibleProperty, Converti(PathPrezzoNettoForzato, "BoolToNotBool"));
            sconti.SetBinding(Button.CommandProperty, "ChangeScontiCommand");
            sconti.SetBinding(VisualElement.StyleProperty, Converti("IsScontoAttivo", "BoolToStyleScontoAttivo"));
            prezzi.Children.Add(sconti);

            prezzi.Children.Add(CreaEtichettaPrezzo(1, "RigaOrdineView.lbSconti", true));

            var prezzoNetto = Posiziona(new Button
            {
                InputTransparent = true,
                FontSize = 10,
                BorderRadius = 0,
                BorderColor = Color.Gray
            }, 0, 2);
            prezzoNetto.SetBinding(Button.TextProperty, "RigaOrdineAppoggio.PrezzaturaImputata.PrezzoNettoFormatted");
            prezzoNetto.SetBinding(VisualElement.BackgroundColorProperty, Converti(PathPrezzoNettoForzato, "BoolToF0F0F0OrYellow"));
            prezzi.Children.Add(prezzoNetto);

            prezzi.Children.Add(CreaEtichettaPrezzo(2, "RigaOrdineView.lbPrezzoNetto", false));

            var valoreRiga = Posiziona(new Button
            {
                InputTransparent = true,
                FontSize = 10,
                BorderRadius = 0,
                BackgroundColor = Color.White,
                BorderColor = Color.Gray
            }, 0, 3);
            // The format "#,0.00" always shows two decimals with grouping; 1234.5 becomes 1,234.50
            // with a comma separator.
            valoreRiga.SetBinding(Button.TextProperty, new Binding("ValoreRiga", stringFormat: "{0:#,0.00}"));
            prezzi.Children.Add(valoreRiga);

            prezzi.Children.Add(CreaEtichettaPrezzo(3, "RigaOrdineView.lbValoreRiga", false));

            return prezzi;
        }

        /// <summary>
        /// Puts a caption in row 1 under the value of the same column. When the flag is set, it
        /// gets the same visibility binding as the gross and discount buttons, so caption and value
        /// hide together.
        /// </summary>
        private static Label CreaEtichettaPrezzo(int column, string testo, bool nascostaSePrezzoForzato)
        {
            var etichetta = Posiziona(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Risorsa<Style>("labelStatistica10NB")
            }, 1, column);
            etichetta.SetBinding(Label.TextProperty, Traduci(testo));
            if (nascostaSePrezzoForzato)
            {
                etichetta.SetBinding(VisualElement.IsVisibleProperty, Converti(PathPrezzoNettoForzato, "BoolToNotBool"));
            }
            return etichetta;
        }

        /// <summary>
        /// Variant shown when size/colour management is visible: only the middle quantity button is
        /// added and no command is bound to it, so it only displays the quantity with a style
        /// chosen from its value.
        /// </summary>
        private static View CreaQuantitaTagliaColore()
        {
            var quantita = CreaGrigliaQuantita();
            quantita.SetBinding(VisualElement.IsVisibleProperty, "IsVisibileGestioneTagliaEColore");

            var pulsante = Posiziona(new Button(), 0, 1);
            pulsante.SetBinding(Button.TextProperty, "QuantitaImputata");
            pulsante.SetBinding(VisualElement.StyleProperty, Converti("RigaOrdineAppoggio.QuantitaImputata", "NumberToStyleCarrello"));
            quantita.Children.Add(pulsante);

            quantita.Children.Add(CreaEtichettaQuantita());
            return quantita;
        }

        /// <summary>
        /// Variant shown otherwise, through BoolToNotBool on the same path: minus in column 0 and
        /// plus in column 2, each with its own visibility path, and a middle button that runs
        /// ImballiCommand.
        /// </summary>
        private static View CreaQuantitaPromozioni()
        {
            var quantita = CreaGrigliaQuantita();
            quantita.SetBinding(VisualElement.IsVisibleProperty, Converti("IsVisibileGestioneTagliaEColore", "BoolToNotBool"));

            quantita.Children.Add(CreaPulsanteImmagine(0, "PannelloPromozioni.IsMenoVisible", "Meno", "minus_black_128.png"));
            quantita.Children.Add(CreaPulsanteImmagine(2, "PannelloPromozioni.IsPiuVisible", "Piu", "plus_black_128.png"));

            var pulsante = Posiziona(new Button(), 0, 1);
            pulsante.SetBinding(Button.TextProperty, "QuantitaImputata");
            pulsante.SetBinding(Button.CommandProperty, "ImballiCommand");
            pulsante.SetBinding(VisualElement.StyleProperty, Converti("RigaOrdineAppoggio.QuantitaImputata", "NumberToStyleCarrello"));
            quantita.Children.Add(pulsante);

            quantita.Children.Add(CreaEtichettaQuantita());
            return quantita;
        }

        /// <summary>
        /// Both variants start from this grid at row 1, column 2 of the order line. The
        /// 0.27/0.46/0.27 columns frame the quantity between the two image buttons, and its 23- and
        /// 15-unit rows match the prices grid, so values and captions line up across the row.
        /// </summary>
        private static Grid CreaGrigliaQuantita()
        {
            var quantita = Posiziona(new Grid(), 1, 2);
            quantita.ColumnDefinitions.Add(Colonna(0.27));
            quantita.ColumnDefinitions.Add(Colonna(0.46));
            quantita.ColumnDefinitions.Add(Colonna(0.27));
            quantita.RowDefinitions.Add(Riga(new GridLength(23)));
            quantita.RowDefinitions.Add(Riga(new GridLength(15)));
            return quantita;
        }

        private static Label CreaEtichettaQuantita()
        {
            // Spans all three columns of row 1; its style is chosen by a converter on the
            // article's IsStatoArticoloEccezione.
            var etichetta = Posiziona(new Label { HorizontalTextAlignment = TextAlignment.Center }, 1, 0, 3);
            etichetta.SetBinding(Label.TextProperty, "LabelQuantita");
            etichetta.SetBinding(VisualElement.StyleProperty, Converti("RigaOrdineAppoggio.art.IsStatoArticoloEccezione", "BoolToStyleLabelQuantita"));
            return etichetta;
        }

        /// <summary>
        /// Uses the same layering as the article image: a transparent command button under an
        /// input-transparent image loaded by file name, so tapping the icon runs the command.
        /// Visibility is bound on the container, so button and icon hide together.
        /// </summary>
        private static View CreaPulsanteImmagine(int column, string isVisiblePath, string commandPath, string immagine)
        {
            var contenitore = Posiziona(new Grid(), 0, column);
            contenitore.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);

            var pulsante = new Button { BorderWidth = 0, BorderColor = Color.Transparent, BackgroundColor = Color.Transparent };
            pulsante.SetBinding(Button.CommandProperty, commandPath);
            contenitore.Children.Add(pulsante);

            contenitore.Children.Add(new Image
            {
                Source = ImageSource.FromFile(immagine),
                Aspect = Aspect.AspectFit,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(5)
            });

            return contenitore;
        }

        /// <summary>
        /// Both panels use this pattern: a margined container in outer row 2 whose visibility
        /// follows the tab's IsActive flag. The inner view's BindingContext is bound to a property
        /// of the outer context, so the panel binds against that sub-object and not against this
        /// view's context.
        /// </summary>
        private static View CreaPannelloTagliaColore()
        {
            var contenitore = new ContentView { Margin = new Thickness(10, 10, 10, 5) };
            Grid.SetRow(contenitore, 2);
            contenitore.SetBinding(VisualElement.IsVisibleProperty, "IsActivePannelloTagliaEColore");

            var pannello = new PannelloTagliaColoreView();
            pannello.SetBinding(BindableObject.BindingContextProperty, "PannelloTagliaEColore");
            contenitore.Content = pannello;
            return contenitore;
        }

        private static View CreaPannelloPromozioni()
        {
            var contenitore = new ContentView { Margin = new Thickness(10, 10, 10, 5) };
            Grid.SetRow(contenitore, 2);
            contenitore.SetBinding(VisualElement.IsVisibleProperty, "IsActivePannelloPromozioni");

            var pannello = new PannelloPromozioniView();
            pannello.SetBinding(BindableObject.BindingContextProperty, "PannelloPromozioni");
            contenitore.Content = pannello;
            return contenitore;
        }

        /// <summary>
        /// Seven star columns in proportion 1:3:2:2:2:3:1, 14 parts in all: exit sits in column 1
        /// and the confirm buttons in column 5, each 3/14 of the width, with equal gaps at the
        /// edges. Row 0 is one unit high and holds a black BoxView across all seven columns as a
        /// separator line.
        /// </summary>
        private static View CreaPulsanti()
        {
            var pulsanti = new Grid();
            Grid.SetRow(pulsanti, 3);
            pulsanti.ColumnDefinitions.Add(Colonna(1));
            pulsanti.ColumnDefinitions.Add(Colonna(3));
            pulsanti.ColumnDefinitions.Add(Colonna(2));
            pulsanti.ColumnDefinitions.Add(Colonna(2));
            pulsanti.ColumnDefinitions.Add(Colonna(2));
            pulsanti.ColumnDefinitions.Add(Colonna(3));
            pulsanti.ColumnDefinitions.Add(Colonna(1));
            pulsanti.RowDefinitions.Add(Riga(new GridLength(1)));
            pulsanti.RowDefinitions.Add(Riga(new GridLength(35)));

            pulsanti.Children.Add(CreaPulsanteAzione(1, "PannelloTagliaColoreView.lExit", "Close", "IsAnnullaButtonAlert"));

            // Confirm and add-to-cart share column 5, caption and command; their visibility
            // bindings decide which one is shown. In both, the behavior's alert flag is bound to
            // the same path as the visibility.
            var conferma = CreaPulsanteAzione(5, "PannelloTagliaColoreView.Conferma", "Confirm", "IsConfermaVisible");
            conferma.SetBinding(VisualElement.IsVisibleProperty, "IsConfermaVisible");
            pulsanti.Children.Add(conferma);

            var aggiungi = CreaPulsanteAzione(5, "PannelloTagliaColoreView.Conferma", "Confirm", "IsAggiungiAlCarrelloVisible");
            aggiungi.SetBinding(VisualElement.IsVisibleProperty, "IsAggiungiAlCarrelloVisible");
            pulsanti.Children.Add(aggiungi);

            pulsanti.Children.Add(Posiziona(new BoxView { Color = Color.Black }, 0, 0, 7));

            return pulsanti;
        }

        /// <summary>
        /// Creates a bold button in row 1 with a translated caption and a bound command, then
        /// attaches an IntermittatoreBehavior whose IsAlert follows alertPath and whose ColorOn and
        /// ColorOff are fixed here.
        /// </summary>
        private static Button CreaPulsanteAzione(int column, string testo, string commandPath, string alertPath)
        {
            var pulsante = Posiziona(new Button
            {
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                TextColor = Color.FromRgb(9, 61, 107),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            }, 1, column);
            pulsante.SetBinding(Button.TextProperty, Traduci(testo));
            pulsante.SetBinding(Button.CommandProperty, commandPath);

            var intermittatore = new IntermittatoreBehavior();
            intermittatore.SetBinding(IntermittatoreBehavior.IsAlertProperty, alertPath);
            intermittatore.SetValue(IntermittatoreBehavior.ColorOnProperty, Color.FromRgb(0, 169, 228));
            intermittatore.SetValue(IntermittatoreBehavior.ColorOffProperty, Color.White);
            pulsante.Behaviors.Add(intermittatore);

            return pulsante;
        }

        /// <summary>
        /// Star widths are relative to the grid's other star columns: with 1, 8 and 1 the columns
        /// get 10%, 80% and 10% of the width.
        /// </summary>
        private static ColumnDefinition Colonna(double stelle)
        {
            return new ColumnDefinition { Width = new GridLength(stelle, GridUnitType.Star) };
        }

        private static RowDefinition Riga(GridLength altezza)
        {
            return new RowDefinition { Height = altezza };
        }

        /// <summary>
        /// Sets row, column and span on a single element and returns it with its own type, so it
        /// can wrap a constructor inline and still be used for SetBinding. The span defaults to 1.
        /// </summary>
        private static T Posiziona<T>(T view, int row, int column, int columnSpan = 1) where T : BindableObject
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            Grid.SetColumnSpan(view, columnSpan);
            return view;
        }

        /// <summary>
        /// Reads the application-wide dictionary and casts directly, so a missing key or a resource
        /// of another type throws instead of yielding a default.
        /// </summary>
        private static T Risorsa<T>(string chiave)
        {
            return (T)Application.Current.Resources[chiave];
        }

        private static Binding Traduci(string chiave)
        {
            // The path "." binds to the whole context, so the converter receives the context
            // object and uses the key passed as its parameter to produce the text.
            return new Binding(".", converter: Risorsa<IValueConverter>("TranslateConverter"), converterParameter: chiave);
        }

        /// <summary>
        /// The converter is looked up by key at build time and no parameter is passed.
        /// </summary>
        private static Binding Converti(string path, string converterKey)
        {
            return new Binding(path, converter: Risorsa<IValueConverter>(converterKey));
        }
    }
}

/*
 * Lays out one row of per-month values for up to three years: each year is a tappable value
 * button, with a percentage view placed after a value. The constructor binds controls created by
 * InitializeComponent to binding paths that the caller supplies. The nested DatiMensiliTemplate
 * builds the same kind of row entirely in code, using fixed paths and two alternative grids, and
 * IsAbilitatoTerzoAnno decides which grid is visible. Selection flags set the button colours
 * through converters, and a separator line under the row shows only while IsNotLastRow is true.
 */
using System;
using BraneLio.Forms.CustomView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Venduto
{
    public partial class ListaDatiMensiliView : ContentView
    {



        /// <summary>
        /// Every string argument is a binding path resolved against the BindingContext, not a
        /// displayed value. InitializeComponent must run first, because the SetBinding calls below
        /// need the controls it creates.
        /// </summary>
        public ListaDatiMensiliView(string LabelRiferimentoMeseBinding, string ValoreAnnoCorrenteBinding, string ValoreAnnoCorrenteCommandBinding, string IsSelectedAnnoCorrenteBinding, string ValorePercentualeAnnoCorrenteBinding, string ValoreAnnoPrecedenteBinding, string ValoreAnnoPrecedenteCommandBinding, string IsSelectedAnnoPrecedenteBinding,
                                    string ValorePercentualeAnnoPrecedenteBinding, string ValoreTerzoAnnoBinding, string ValoreTerzoAnnoCommandBinding, string IsSelectedTerzoAnnoBinding, string IsAbilitatoTerzoAnnoBinding, string IsNotLastRowBinding)
        {
            InitializeComponent();
            // Any exception thrown while setting these bindings is caught and ignored, so every
            // binding after the failing one is skipped without notice.
            try
            {
                this.LabelRiferimentoMese.SetBinding(Label.TextProperty, LabelRiferimentoMeseBinding);

                this.ValorePercentualeAnnoCorrente.SetBinding(ButtonPercStatisticaView.ValorePercentualeProperty, ValorePercentualeAnnoCorrenteBinding);
                this.ButtonValoreAnnoCorrente.SetBinding(Button.TextProperty, ValoreAnnoCorrenteBinding);
                this.ButtonValoreAnnoCorrente.SetBinding(Button.CommandProperty, ValoreAnnoCorrenteCommandBinding);
                // Background and text colour follow the same selection flag one-way, so the
                // button's look tracks the flag and nothing is written back to the source.
                this.ButtonValoreAnnoCorrente.SetBinding(VisualElement.BackgroundColorProperty, new Binding(IsSelectedAnnoCorrenteBinding, BindingMode.OneWay, new BoolToWhiteOr00A9E4()));
                this.ButtonValoreAnnoCorrente.SetBinding(Button.TextColorProperty, new Binding(IsSelectedAnnoCorrenteBinding, BindingMode.OneWay, new BoolToBlackOrWhite()));

                this.ValorePercentualeAnnoPrecedente.SetBinding(ButtonPercStatisticaView.ValorePercentualeProperty, ValorePercentualeAnnoPrecedenteBinding);
                this.ButtonValoreAnnoPrecedente.SetBinding(Button.TextProperty, ValoreAnnoPrecedenteBinding);
                this.ButtonValoreAnnoPrecedente.SetBinding(Button.CommandProperty, ValoreAnnoPrecedenteCommandBinding);
                this.ButtonValoreAnnoPrecedente.SetBinding(VisualElement.BackgroundColorProperty, new Binding(IsSelectedAnnoPrecedenteBinding, BindingMode.OneWay, new BoolToWhiteOr00A9E4()));
                this.ButtonValoreAnnoPrecedente.SetBinding(Button.TextColorProperty, new Binding(IsSelectedAnnoPrecedenteBinding, BindingMode.OneWay, new BoolToBlackOrWhite()));

                this.ValorePercentualeAnnoTerzo.SetBinding(ButtonPercStatisticaView.ValorePercentualeProperty, ValorePercentualeAnnoPrecedenteBinding);
                this.ButtonValoreAnnoTerzo.SetBinding(Button.TextProperty, ValoreTerzoAnnoBinding);
                this.ButtonValoreAnnoTerzo.SetBinding(Button.CommandProperty, ValoreTerzoAnnoCommandBinding);
                this.ButtonValoreAnnoTerzo.SetBinding(VisualElement.BackgroundColorProperty, new Binding(IsSelectedTerzoAnnoBinding, BindingMode.OneWay, new BoolToWhiteOr00A9E4()));
                this.ButtonValoreAnnoTerzo.SetBinding(Button.TextColorProperty, new Binding(IsSelectedTerzoAnnoBinding, BindingMode.OneWay, new BoolToBlackOrWhite()));

                // The separator under the row is bound directly to the flag, with no converter, so
                // the line shows only while the row is not the last one.
                this.StackLayoutPrimoSeparatore.SetBinding(VisualElement.IsVisibleProperty, IsNotLastRowBinding);
            }
            catch (Exception)
            {
            }

            // This call sits outside the try block, so an exception here reaches the caller. This
            // one flag shows or hides the whole third-year grid.
            this.GridTerzoAnno.SetBinding(VisualElement.IsVisibleProperty, IsAbilitatoTerzoAnnoBinding);
        }

        /// <summary>
        /// Builds a monthly row in code with fixed property names. Converters are looked up by
        /// resource key instead of being created directly, which is why the instance keeps an owner
        /// element.
        /// </summary>
        private sealed class DatiMensiliTemplate
        {
            /// <summary>
            /// Adds group separators and drops decimals, so 1234567.8 becomes 1,234,568 under an
            /// English culture. The separator character follows the current culture.
            /// </summary>
            private const string FormatoValore = "{0:#,0}";
            private const double DimensioneTesto = 10d;

            /// <summary>
            /// Starting point of the converter lookup. Its Parent chain is read at the moment a
            /// converter is needed, so only ancestors attached by then are searched.
            /// </summary>
            private readonly Element proprietario;

            internal DatiMensiliTemplate(Element proprietario)
            {
                this.proprietario = proprietario;
            }

            /// <summary>
            /// Returns a new Grid on each call. Its bindings set no explicit source, so they
            /// resolve against the BindingContext that each created row inherits. Both inner grids
            /// are always built, and visibility alone decides which one shows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var griglia = new Grid { Padding = new Thickness(0d, 5d, 0d, 0d) };

                // Layout used when the third year is not enabled
                var grigliaDueAnni = new Grid();
                // The flag is inverted through BoolToNotBool. If that key is not found, the
                // converter is null and the bool passes through unchanged, so this grid would then
                // show together with the three-year grid.
                grigliaDueAnni.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAbilitatoTerzoAnno", BindingMode.Default, TrovaConvertitore("BoolToNotBool")));
                // The star weights add up to 100. On a 300-unit width the month column gets 54,
                // each value column 90 and the percentage column 66.
                AggiungiColonne(grigliaDueAnni, 18, 30, 22, 30);
                AggiungiRighe(grigliaDueAnni);
                AggiungiFiglio(grigliaDueAnni, CreaEtichettaMese(), 0);
                AggiungiFiglio(grigliaDueAnni, CreaPulsanteValore("ValoreAnnoCorrente", "ValoreAnnoCorrenteCommand", "IsSelectedAnnoCorrente"), 1);
                AggiungiFiglio(grigliaDueAnni, CreaPercentuale("ValorePercentualeAnnoCorrente"), 2);
                AggiungiFiglio(grigliaDueAnni, CreaPulsanteValore("ValoreAnnoPrecedente", "ValoreAnnoPrecedenteCommand", "IsSelectedAnnoPrecedente"), 3);
                AggiungiSeparatore(grigliaDueAnni, 4);
                griglia.Children.Add(grigliaDueAnni);

                // Layout used when the third year is enabled
                var grigliaTreAnni = new Grid();
                grigliaTreAnni.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAbilitatoTerzoAnno"));
                // These weights also add up to 100. The month column drops to 7 parts, leaving 19
                // for each value and 18 for each percentage.
                AggiungiColonne(grigliaTreAnni, 7, 19, 18, 19, 18, 19);
                AggiungiRighe(grigliaTreAnni);
                AggiungiFiglio(grigliaTreAnni, CreaEtichettaMese(), 0);
                AggiungiFiglio(grigliaTreAnni, CreaPulsanteValore("ValoreAnnoCorrente", "ValoreAnnoCorrenteCommand", "IsSelectedAnnoCorrente"), 1);
                AggiungiFiglio(grigliaTreAnni, CreaPercentuale("ValorePercentualeAnnoCorrente"), 2);
                AggiungiFiglio(grigliaTreAnni, CreaPulsanteValore("ValoreAnnoPrecedente", "ValoreAnnoPrecedenteCommand", "IsSelectedAnnoPrecedente"), 3);
                AggiungiFiglio(grigliaTreAnni, CreaPercentuale("ValorePercentualeAnnoPrecedente"), 4);
                AggiungiFiglio(grigliaTreAnni, CreaPulsanteValore("ValoreTerzoAnno", "ValoreTerzoAnnoCommand", "IsSelectedTerzoAnno"), 5);
                AggiungiSeparatore(grigliaTreAnni, 6);
                griglia.Children.Add(grigliaTreAnni);

                return griglia;
            }

            /// <summary>
            /// Each width is a star weight, so it is proportional to the others rather than an
            /// absolute size.
            /// </summary>
            private static void AggiungiColonne(Grid griglia, params double[] larghezze)
            {
                foreach (var larghezza in larghezze)
                {
                    griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(larghezza, GridUnitType.Star) });
                }
            }

            /// <summary>
            /// Row 0 holds the content and takes all remaining height. Row 1 is a fixed 1-unit
            /// strip that holds only the separator line.
            /// </summary>
            private static void AggiungiRighe(Grid griglia)
            {
                griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });
            }

            /// <summary>
            /// All content goes in row 0, which keeps the separator row free for the line.
            /// </summary>
            private static void AggiungiFiglio(Grid griglia, View figlio, int colonna)
            {
                Grid.SetRow(figlio, 0);
                Grid.SetColumn(figlio, colonna);
                griglia.Children.Add(figlio);
            }

            /// <summary>
            /// colonne is a column span, not an index. Callers pass the grid's full column count,
            /// so the line runs across the whole width.
            /// </summary>
            private static void AggiungiSeparatore(Grid griglia, int colonne)
            {
                var separatore = new BoxView { Color = Color.Black };
                Grid.SetRow(separatore, 1);
                Grid.SetColumn(separatore, 0);
                Grid.SetColumnSpan(separatore, colonne);
                separatore.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotLastRow"));
                griglia.Children.Add(separatore);
            }

            private static Label CreaEtichettaMese()
            {
                var etichetta = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    FontSize = DimensioneTesto,
                    FontAttributes = FontAttributes.Bold
                };
                etichetta.SetBinding(Label.TextProperty, new Binding("LabelRiferimentoMese"));
                return etichetta;
            }

            /// <summary>
            /// Unlike its sibling helpers, this method is an instance method, because the colour
            /// converters come from TrovaConvertitore. The value text passes through FormatoValore,
            /// and one selection flag feeds both the background and the text colour.
            /// </summary>
            private Button CreaPulsanteValore(string percorsoValore, string percorsoComando, string percorsoSelezione)
            {
                var pulsante = new Button
                {
                    FontSize = DimensioneTesto,
                    BorderColor = Color.Transparent
                };
                pulsante.SetBinding(Button.TextProperty, new Binding(percorsoValore, BindingMode.Default, null, null, FormatoValore));
                pulsante.SetBinding(Button.CommandProperty, new Binding(percorsoComando));
                pulsante.SetBinding(VisualElement.BackgroundColorProperty, new Binding(percorsoSelezione, BindingMode.Default, TrovaConvertitore("BoolToWhiteOr00A9E4")));
                pulsante.SetBinding(Button.TextColorProperty, new Binding(percorsoSelezione, BindingMode.Default, TrovaConvertitore("BoolToBlackOrWhite")));
                return pulsante;
            }

            private static ButtonPercStatisticaView CreaPercentuale(string percorsoPercentuale)
            {
                var percentuale = new ButtonPercStatisticaView();
                percentuale.SetBinding(ButtonPercStatisticaView.ValorePercentualeProperty, new Binding(percorsoPercentuale));
                return percentuale;
            }

            /// <summary>
            /// Walks up the Parent chain from proprietario and checks each VisualElement's
            /// resources for the key. The first element holding the key ends the search, and if
            /// that value is not an IValueConverter the result is null. Otherwise the lookup falls
            /// back to Application.Current resources, and then to null, which leaves the binding
            /// with no converter.
            /// </summary>
            private IValueConverter TrovaConvertitore(string chiave)
            {
                object valore;
                for (var elemento = proprietario; elemento != null; elemento = elemento.Parent)
                {
                    var visuale = elemento as VisualElement;
                    if (visuale != null && visuale.Resources != null && visuale.Resources.TryGetValue(chiave, out valore))
                    {
                        return valore as IValueConverter;
                    }
                }

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(chiave, out valore))
                {
                    return valore as IValueConverter;
                }

                return null;
            }
        }
    }
}

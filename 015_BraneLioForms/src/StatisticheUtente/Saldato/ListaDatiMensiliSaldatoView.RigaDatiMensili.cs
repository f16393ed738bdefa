/*
 * Builds in code one data row made of a container grid holding two overlapping grids, one with two
 * year columns and one with three. Only one of the two is shown at a time, chosen by the bound
 * IsAbilitatoTerzoAnno flag. Each grid gets a month label, value buttons whose text, command and
 * colours bind to per-year properties, percentage views between the buttons, and a one-unit
 * separator line below. Converters are looked up by resource key, first in the view's own
 * resources and then in the application's. Every binding path is relative, so the row reads its
 * data from its BindingContext.
 */
using BraneLio.Forms.CustomView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.StatisticheUtente.Saldato
{
    public partial class ListaDatiMensiliSaldatoView : ContentView
    {
        /// <summary>
        /// Composite format that shows the value as an integer with culture group separators and no
        /// decimals, so 1234.6 shows as "1,235" under an English culture.
        /// </summary>
        private const string FormatoValore = "{0:#,0}";

        /// <summary>
        /// Neither child grid is given a row or column, so both sit in the container's single cell;
        /// the opposite IsVisible bindings keep only one of them on screen.
        /// </summary>
        private View CreaRigaDatiMensili()
        {
            var contenitore = new Grid
            {
                Padding = new Thickness(0, 5, 0, 0)
            };

            // Riga con due anni (terzo anno non abilitato)
            var grigliaDueAnni = new Grid();
            // The inverting converter makes this grid the opposite of the three-year grid; if the
            // key is not found, TrovaConverter returns null and the flag is bound without
            // conversion.
            grigliaDueAnni.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsAbilitatoTerzoAnno", converter: TrovaConverter("BoolToNotBool")));
            // Star weights 18+30+22+30 add up to 100, so the month label takes 18% of the width.
            grigliaDueAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            grigliaDueAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            grigliaDueAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(22, GridUnitType.Star) });
            grigliaDueAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            grigliaDueAnni.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // A fixed one-unit second row holds only the separator line added below.
            grigliaDueAnni.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            grigliaDueAnni.Children.Add(CreaLabelMese(), 0, 0);
            grigliaDueAnni.Children.Add(CreaBottoneValore("ValoreAnnoCorrente", "ValoreAnnoCorrenteCommand", "IsSelectedAnnoCorrente"), 1, 0);
            grigliaDueAnni.Children.Add(CreaPercentuale("ValorePercentualeAnnoCorrente"), 2, 0);
            grigliaDueAnni.Children.Add(CreaBottoneValore("ValoreAnnoPrecedente", "ValoreAnnoPrecedenteCommand", "IsSelectedAnnoPrecedente"), 3, 0);
            // Passing 4 makes the separator span all four columns of this grid.
            AggiungiSeparatore(grigliaDueAnni, 4);

            contenitore.Children.Add(grigliaDueAnni);

            // Riga con tre anni
            var grigliaTreAnni = new Grid();
            grigliaTreAnni.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAbilitatoTerzoAnno"));
            // Weights 7+19+18+19+18+19 also add up to 100; the month column shrinks to 7% to make
            // room for the third year.
            grigliaTreAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            grigliaTreAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(19, GridUnitType.Star) });
            grigliaTreAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            grigliaTreAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(19, GridUnitType.Star) });
            grigliaTreAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            grigliaTreAnni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(19, GridUnitType.Star) });
            grigliaTreAnni.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grigliaTreAnni.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            grigliaTreAnni.Children.Add(CreaLabelMese(), 0, 0);
            grigliaTreAnni.Children.Add(CreaBottoneValore("ValoreAnnoCorrente", "ValoreAnnoCorrenteCommand", "IsSelectedAnnoCorrente"), 1, 0);
            grigliaTreAnni.Children.Add(CreaPercentuale("ValorePercentualeAnnoCorrente"), 2, 0);
            grigliaTreAnni.Children.Add(CreaBottoneValore("ValoreAnnoPrecedente", "ValoreAnnoPrecedenteCommand", "IsSelectedAnnoPrecedente"), 3, 0);
            // Only the three-year layout shows a second percentage, placed between the previous
            // year and the third year.
            grigliaTreAnni.Children.Add(CreaPercentuale("ValorePercentualeAnnoPrecedente"), 4, 0);
            grigliaTreAnni.Children.Add(CreaBottoneValore("ValoreTerzoAnno", "ValoreTerzoAnnoCommand", "IsSelectedTerzoAnno"), 5, 0);
            AggiungiSeparatore(grigliaTreAnni, 6);

            contenitore.Children.Add(grigliaTreAnni);

            return contenitore;
        }

        private static Label CreaLabelMese()
        {
            var label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = 10,
                FontAttributes = FontAttributes.Bold
            };
            label.SetBinding(Label.TextProperty, new Binding("LabelRiferimentoMese"));
            return label;
        }

        /// <summary>
        /// The three binding paths let one builder serve the current, previous and third year
        /// buttons alike.
        /// </summary>
        private Button CreaBottoneValore(string percorsoValore, string percorsoComando, string percorsoSelezione)
        {
            var bottone = new Button
            {
                FontSize = 10,
                BorderColor = Color.Transparent
            };
            bottone.SetBinding(Button.TextProperty, new Binding(percorsoValore, stringFormat: FormatoValore));
            bottone.SetBinding(Button.CommandProperty, new Binding(percorsoComando));
            // Background and text colour both follow the same selection flag, each through its own
            // converter key, so the two colours change together.
            bottone.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding(percorsoSelezione, converter: TrovaConverter("BoolToWhiteOr00A9E4")));
            bottone.SetBinding(Button.TextColorProperty,
                new Binding(percorsoSelezione, converter: TrovaConverter("BoolToBlackOrWhite")));
            return bottone;
        }

        private static ButtonPercStatisticaView CreaPercentuale(string percorsoPercentuale)
        {
            var percentuale = new ButtonPercStatisticaView();
            percentuale.SetBinding(ButtonPercStatisticaView.ValorePercentualeProperty, new Binding(percorsoPercentuale));
            return percentuale;
        }

        /// <summary>
        /// The separator goes in row 1 starting at column 0, spanning colonne columns, and shows
        /// only while IsNotLastRow is true.
        /// </summary>
        private static void AggiungiSeparatore(Grid griglia, int colonne)
        {
            var separatore = new BoxView
            {
                Color = Color.Black
            };
            separatore.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotLastRow"));
            Grid.SetRow(separatore, 1);
            Grid.SetColumn(separatore, 0);
            Grid.SetColumnSpan(separatore, colonne);
            griglia.Children.Add(separatore);
        }

        private IValueConverter TrovaConverter(string chiave)
        {
            // The view's own resources are checked first; a resource found under the key that is
            // not an IValueConverter yields null through the as cast.
            if (Resources != null && Resources.TryGetValue(chiave, out var risorsa))
                return risorsa as IValueConverter;
            // When Application.Current is null, the null-conditional access skips this lookup and
            // the method returns null.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(chiave, out risorsa))
                return risorsa as IValueConverter;
            return null;
        }
    }
}

/*
 * Builds in code the view for one row of a monthly statistics list: a container grid holding a
 * two-year layout and a three-year layout, both bound to the same row data. The three-year grid
 * binds its visibility to IsAbilitatoTerzoAnno directly, and the two-year grid binds it through
 * the BoolToNotBool converter. Both layouts are assembled from shared helpers for star columns, a
 * content row with a separator row below, the month label, value buttons and percentage views.
 * Converters are looked up by key, first in the resources of the elements in parentValues and then
 * in the application resources.
 */
using BraneLio.Forms.CustomView;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato
{
	public partial class ListaDatiMensiliOrdinatoView : ContentView
	{
		private sealed partial class DatiMensiliTemplate
		{
			internal object LoadDataTemplate()
			{
				Grid contenitore = new Grid { Padding = new Thickness(0, 5, 0, 0) };

				Grid grigliaDueAnni = new Grid();
				grigliaDueAnni.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAbilitatoTerzoAnno", converter: GetConverter("BoolToNotBool")));
				// The weights add up to 100, so each works as a percentage of the width: the month
				// label gets 18 of 100 and each value button 30.
				AddColumns(grigliaDueAnni, 18, 30, 22, 30);
				AddRows(grigliaDueAnni);
				grigliaDueAnni.Children.Add(CreateMonthLabel(), 0, 0);
				grigliaDueAnni.Children.Add(CreateValueButton("ValoreAnnoCorrente", "ValoreAnnoCorrenteCommand", "IsSelectedAnnoCorrente"), 1, 0);
				grigliaDueAnni.Children.Add(CreatePercentage("ValorePercentualeAnnoCorrente"), 2, 0);
				grigliaDueAnni.Children.Add(CreateValueButton("ValoreAnnoPrecedente", "ValoreAnnoPrecedenteCommand", "IsSelectedAnnoPrecedente"), 3, 0);
				// Four matches the four columns added above, so the separator spans the whole row.
				AddSeparator(grigliaDueAnni, 4);
				contenitore.Children.Add(grigliaDueAnni);

				Grid grigliaTreAnni = new Grid();
				grigliaTreAnni.SetBinding(VisualElement.IsVisibleProperty, "IsAbilitatoTerzoAnno");
				// These weights also add up to 100, and the month column shrinks to 7 to make room
				// for two more columns.
				AddColumns(grigliaTreAnni, 7, 19, 18, 19, 18, 19);
				AddRows(grigliaTreAnni);
				grigliaTreAnni.Children.Add(CreateMonthLabel(), 0, 0);
				grigliaTreAnni.Children.Add(CreateValueButton("ValoreAnnoCorrente", "ValoreAnnoCorrenteCommand", "IsSelectedAnnoCorrente"), 1, 0);
				grigliaTreAnni.Children.Add(CreatePercentage("ValorePercentualeAnnoCorrente"), 2, 0);
				grigliaTreAnni.Children.Add(CreateValueButton("ValoreAnnoPrecedente", "ValoreAnnoPrecedenteCommand", "IsSelectedAnnoPrecedente"), 3, 0);
				grigliaTreAnni.Children.Add(CreatePercentage("ValorePercentualeAnnoPrecedente"), 4, 0);
				grigliaTreAnni.Children.Add(CreateValueButton("ValoreTerzoAnno", "ValoreTerzoAnnoCommand", "IsSelectedTerzoAnno"), 5, 0);
				AddSeparator(grigliaTreAnni, 6);
				contenitore.Children.Add(grigliaTreAnni);

				return contenitore;
			}

			private static void AddColumns(Grid griglia, params double[] larghezze)
			{
				foreach (double larghezza in larghezze)
				{
					griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(larghezza, GridUnitType.Star) });
				}
			}

			private static void AddRows(Grid griglia)
			{
				griglia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				// The second row is one unit tall and holds only the separator line placed by
				// AddSeparator.
				griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
			}

			private static Label CreateMonthLabel()
			{
				Label etichetta = new Label
				{
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					TextColor = Color.Black,
					FontSize = 10,
					FontAttributes = FontAttributes.Bold
				};
				etichetta.SetBinding(Label.TextProperty, "LabelRiferimentoMese");
				return etichetta;
			}

			private Button CreateValueButton(string percorsoValore, string percorsoComando, string percorsoSelezione)
			{
				Button pulsante = new Button
				{
					FontSize = 10,
					BorderColor = Color.Transparent
				};
				// The format shows a whole number with group separators, so 12345.6 becomes
				// "12,346" under an English culture.
				pulsante.SetBinding(Button.TextProperty, new Binding(percorsoValore, stringFormat: "{0:#,0}"));
				pulsante.SetBinding(Button.CommandProperty, percorsoComando);
				// Background and text colour both read the same selection path, so a selected
				// value is drawn with the colours for true.
				pulsante.SetBinding(VisualElement.BackgroundColorProperty, new Binding(percorsoSelezione, converter: GetConverter("BoolToWhiteOr00A9E4")));
				pulsante.SetBinding(Button.TextColorProperty, new Binding(percorsoSelezione, converter: GetConverter("BoolToBlackOrWhite")));
				return pulsante;
			}

			private static ButtonPercStatisticaView CreatePercentage(string percorso)
			{
				ButtonPercStatisticaView percentuale = new ButtonPercStatisticaView();
				percentuale.SetBinding(ButtonPercStatisticaView.ValorePercentualeProperty, percorso);
				return percentuale;
			}

			private static void AddSeparator(Grid griglia, int colonne)
			{
				BoxView separatore = new BoxView { Color = Color.Black };
				// The separator is hidden when IsNotLastRow is false, so the last row has no line
				// under it.
				separatore.SetBinding(VisualElement.IsVisibleProperty, "IsNotLastRow");
				// Row 1 is the one-unit row from AddRows, and the column span comes from the
				// caller so the line crosses every column.
				Grid.SetRow(separatore, 1);
				Grid.SetColumn(separatore, 0);
				Grid.SetColumnSpan(separatore, colonne);
				griglia.Children.Add(separatore);
			}

			private IValueConverter GetConverter(string chiave)
			{
				// The first element in parentValues whose resources hold the key wins, so a local
				// converter overrides an application one with the same key.
				if (parentValues != null)
				{
					foreach (object genitore in parentValues)
					{
						VisualElement elemento = genitore as VisualElement;
						object valore;
						if (elemento != null && elemento.Resources != null && elemento.Resources.TryGetValue(chiave, out valore))
						{
							return (IValueConverter)valore;
						}
					}
				}
				// When no parent has the key, the application dictionary is indexed directly, and
				// a missing key or a value that is not a converter fails here.
				return (IValueConverter)Application.Current.Resources[chiave];
			}
		}
	}
}

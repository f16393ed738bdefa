/*
 * Builds the customer filter panel in code: a framed grid with eleven auto-height rows holding an
 * alert, a customer filter, destination, nation, region, province, zone, two category filters and
 * two on/off options. Filter rows come from CreaFiltro, which combines a switch, a translated
 * caption and a tappable value label, all bound by path to the binding context. Option rows come
 * from CreaOpzione. Converters and styles are read from the application resources through Risorsa,
 * so those keys must exist before the view is constructed. Several rows bind IsVisible to context
 * flags, so which rows appear is decided by the binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.CustomRenderer;

namespace BraneLio.Forms.StatoEconomico.PannelloFiltro
{
	public partial class ParametriFiltroClienteView : ContentView
	{
		public ParametriFiltroClienteView ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Each child is placed in rows 0 to 10 of the outer grid in the same order its eleven row
		/// definitions were added. The finished frame becomes the view's Content.
		/// </summary>
		private void InitializeComponent()
		{
			var frame = new FrameExtended();
			frame.SetValue(FrameExtended.RealBackgroundColorProperty, new Color(0.9411764740943909, 0.9411764740943909, 0.9411764740943909, 1d));
			frame.SetValue(FrameExtended.BorderColorProperty, Color.Black);

			var griglia = new Grid { Margin = new Thickness(10), RowSpacing = 0 };
			for (int i = 0; i < 11; i++)
				griglia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// Avviso
			var grigliaAvviso = new Grid { Margin = new Thickness(0, 10) };
			grigliaAvviso.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleAlert");
			var avviso = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = Color.Red,
				FontSize = 14,
				FontAttributes = FontAttributes.Bold
			};
			avviso.SetBinding(Label.TextProperty, Traduzione("ParametriFiltroClienteStatoEconomico.MessaggioAlertFiltroClienti"));
			grigliaAvviso.Children.Add(avviso);
			griglia.Children.Add(grigliaAvviso, 0, 0);

			// Cliente
			var grigliaCliente = CreaGrigliaFiltro();
			grigliaCliente.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grigliaCliente.Children.Add(CreaSwitch("IsToggledCliente", null), 0, 0);
			grigliaCliente.Children.Add(CreaEtichetta("ParametriFiltroClienteStatoEconomico.Cliente"), 1, 0);
			grigliaCliente.Children.Add(CreaValore("LabelCodiceCliente", "IsToggledCliente", "SelectClienteCommand"), 2, 0);
			var descrizioneCliente = CreaValore("LabelDescrizioneCliente", "IsToggledCliente", "SelectClienteCommand");
			descrizioneCliente.SetBinding(VisualElement.IsVisibleProperty, new Binding("Cliente", converter: Risorsa<IValueConverter>("ObjectToBoolConverter")));
			grigliaCliente.Children.Add(descrizioneCliente, 2, 1);
			griglia.Children.Add(grigliaCliente, 0, 1);

			// Destinazione
			var grigliaDestinazione = CreaFiltro("ParametriFiltroClienteStatoEconomico.Destinazione", "IsToggledDestinazione", "IsActiveDestinazioneSelection", "LabelIndirizzo", "SelectIndirizzoCommand");
			grigliaDestinazione.SetBinding(VisualElement.IsVisibleProperty, new Binding("Cliente", converter: Risorsa<IValueConverter>("ObjectToBoolConverter")));
			griglia.Children.Add(grigliaDestinazione, 0, 2);

			// Nazione, regione, provincia
			griglia.Children.Add(CreaFiltro("ParametriFiltroClienteStatoEconomico.Nazione", "IsToggledNazione", "IsActiveNazioneSelection", "LabelNazione", "SelectNazioneCommand"), 0, 3);
			griglia.Children.Add(CreaFiltro("ParametriFiltroClienteStatoEconomico.Regione", "IsToggledRegione", "IsActiveRegioneSelection", "LabelRegione", "SelectRegioneCommand"), 0, 4);
			griglia.Children.Add(CreaFiltro("ParametriFiltroClienteStatoEconomico.Provincia", "IsToggledProvincia", "IsActiveProvinciaSelection", "LabelProvincia", "SelectProvinciaCommand"), 0, 5);

			// Zona
			var grigliaZona = CreaFiltro("ParametriFiltroClienteStatoEconomico.Zona", "IsToggledZona", "IsActiveZonaSelection", "LabelZona", "SelectZonaCommand");
			grigliaZona.SetBinding(VisualElement.IsVisibleProperty, "IsAbilitatoFiltroZona");
			griglia.Children.Add(grigliaZona, 0, 6);

			// Categoria statistica
			var grigliaCategoriaStatistica = CreaFiltro("ParametriFiltroClienteStatoEconomico.CategoriaStatistica", "IsToggledCategoriaStatistica", "IsActiveCategoriaStatisticaSelection", "LabelCategoriaStatistica", "SelectCategoriaStatisticaCommand");
			grigliaCategoriaStatistica.SetBinding(VisualElement.IsVisibleProperty, "IsAbilitatoFiltroCanaleCommerciale");
			griglia.Children.Add(grigliaCategoriaStatistica, 0, 7);

			// Categoria attività
			var grigliaCategoriaAttivita = CreaFiltro("ParametriFiltroClienteStatoEconomico.CategoriaAttivita", "IsToggledCategoriaAttivita", "IsActiveCategoriaAttivitaSelection", "LabelCategoriaAttivita", "SelectCategoriaAttivitaCommand");
			grigliaCategoriaAttivita.SetBinding(VisualElement.IsVisibleProperty, "IsAbilitatoFiltroCanaleCommerciale");
			griglia.Children.Add(grigliaCategoriaAttivita, 0, 8);

			// Fuori fido, scaduto
			griglia.Children.Add(CreaOpzione("IsVisibleFuoriFido", "IsToggledFuoriFido", "LabelFuoriFido"), 0, 9);
			griglia.Children.Add(CreaOpzione("IsVisibleScaduto", "IsToggledScaduto", "LabelScaduto"), 0, 10);

			frame.Content = griglia;
			Content = frame;
		}

		private static T Risorsa<T>(string chiave)
		{
			// Throws if the key is missing from the application resources or the resource is not a
			// T.
			return (T)Application.Current.Resources[chiave];
		}

		private static Binding Traduzione(string chiave)
		{
			// Binds to the whole binding context and lets TranslateConverter look up the text by
			// key, so the label follows the context rather than a property.
			return new Binding(".", converter: Risorsa<IValueConverter>("TranslateConverter"), converterParameter: chiave);
		}

		private static Grid CreaGrigliaFiltro()
		{
			var griglia = new Grid { Margin = new Thickness(0, 10) };
			// Star widths 3:5:12 give switch, caption and value 15%, 25% and 60% of the row.
			griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
			griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
			griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12, GridUnitType.Star) });
			// The first row is fixed at 30; the customer filter adds an Auto second row for the
			// description under the code.
			griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			return griglia;
		}

		private static Switch CreaSwitch(string percorsoToggled, string percorsoVisibile)
		{
			var interruttore = new Switch { HorizontalOptions = LayoutOptions.End };
			interruttore.SetBinding(Switch.IsToggledProperty, percorsoToggled);
			// A null path leaves the switch always visible; filters pass their IsActive path so
			// the switch hides when that selection is unavailable.
			if (percorsoVisibile != null)
				interruttore.SetBinding(VisualElement.IsVisibleProperty, percorsoVisibile);
			return interruttore;
		}

		private static Label CreaEtichetta(string chiaveTraduzione)
		{
			var etichetta = new Label
			{
				VerticalTextAlignment = TextAlignment.Center,
				Style = Risorsa<Style>("labelNera12(T)")
			};
			etichetta.SetBinding(Label.TextProperty, Traduzione(chiaveTraduzione));
			return etichetta;
		}

		/// <summary>
		/// The value label shows the bound text, truncated at the tail, and carries the tap that
		/// runs the filter's select command.
		/// </summary>
		private static Label CreaValore(string percorsoTesto, string percorsoToggled, string percorsoComando)
		{
			var valore = new Label
			{
				LineBreakMode = LineBreakMode.TailTruncation,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14,
				FontAttributes = FontAttributes.Bold
			};
			valore.SetBinding(Label.TextProperty, percorsoTesto);
			// While the filter switch is off the value label ignores taps, so its select command
			// can only run once the filter is toggled on.
			valore.SetBinding(VisualElement.InputTransparentProperty, new Binding(percorsoToggled, converter: Risorsa<IValueConverter>("BoolToNotBool")));
			// The tap command is resolved from the binding context by path, so each filter's value
			// runs its own Select...Command.
			var tocco = new TapGestureRecognizer();
			tocco.SetBinding(TapGestureRecognizer.CommandProperty, percorsoComando);
			valore.GestureRecognizers.Add(tocco);
			return valore;
		}

		/// <summary>
		/// The same toggled path drives both the switch state and the value label's tap gating, so
		/// the switch is what unlocks selection.
		/// </summary>
		private static Grid CreaFiltro(string chiaveTraduzione, string percorsoToggled, string percorsoAttivo, string percorsoTesto, string percorsoComando)
		{
			var griglia = CreaGrigliaFiltro();
			griglia.Children.Add(CreaSwitch(percorsoToggled, percorsoAttivo), 0, 0);
			griglia.Children.Add(CreaEtichetta(chiaveTraduzione), 1, 0);
			griglia.Children.Add(CreaValore(percorsoTesto, percorsoToggled, percorsoComando), 2, 0);
			return griglia;
		}

		private static Grid CreaOpzione(string percorsoVisibile, string percorsoToggled, string percorsoTesto)
		{
			var griglia = CreaGrigliaFiltro();
			// For options the whole row hides through this binding, and the switch gets no
			// visibility path of its own.
			griglia.SetBinding(VisualElement.IsVisibleProperty, percorsoVisibile);
			griglia.Children.Add(CreaSwitch(percorsoToggled, null), 0, 0);
			// This label has no gesture, and InputTransparent lets taps pass through it.
			var etichetta = new Label
			{
				InputTransparent = true,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14,
				FontAttributes = FontAttributes.Bold
			};
			etichetta.SetBinding(Label.TextProperty, percorsoTesto);
			// The text spans columns 1 and 2 (column 1, span 2), so the option label gets the
			// width that filters split between caption and value.
			griglia.Children.Add(etichetta, 1, 3, 0, 1);
			return griglia;
		}
	}
}

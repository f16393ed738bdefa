/*
 * Builds a two-column layout entirely in code, with every control bound by property-name strings
 * to the inherited BindingContext. The left column lists ListaTipiSegnalazioni, and the right
 * column shows a sortable ListView of ListaSegnalazioni with a loading panel, command buttons and
 * a filter switch. Texts, converters and styles are looked up by key in
 * Application.Current.Resources, so those keys must be present before construction.
 */
using AiForms.Layouts;
using BraneLio.Forms.CustomView;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using BraneLio.Forms.UtilityMvvm.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.Segnalazioni
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListaSegnalazioniView : ContentView
	{
		private static readonly Color ColoreTestoPulsante = Color.FromHex("#093D6B");
		/// <summary>
		/// Keeps a reference to the right-column ListView, assigned while the tree is built.
		/// </summary>
		private ListView RefillableSegnalazioniListView;

		public ListaSegnalazioniView()
		{
			InitializeComponent();
		}


		private void InitializeComponent()
		{
			var grigliaPrincipale = new Grid { ColumnSpacing = 20d };
			grigliaPrincipale.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
			grigliaPrincipale.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });

			// Colonna sinistra: tipi di segnalazione
			var grigliaTipi = new Grid { Margin = new Thickness(10d, 0d, 10d, 10d) };
			Grid.SetColumn(grigliaTipi, 0);
			grigliaTipi.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
			grigliaTipi.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var intestazioneTipi = new Button
			{
				InputTransparent = true,
				BackgroundColor = Color.FromHex("#00A9E4"),
				TextColor = ColoreTestoPulsante,
				FontSize = 12d,
				FontAttributes = FontAttributes.Bold,
				BorderColor = Color.Black,
				CornerRadius = 5
			};
			Grid.SetRow(intestazioneTipi, 0);
			intestazioneTipi.SetBinding(Button.TextProperty, Traduzione("ListaSegnalazioni.Segnalazioni"));
			grigliaTipi.Children.Add(intestazioneTipi);

			var scrollTipi = new ScrollView
			{
				Orientation = ScrollOrientation.Vertical,
				Margin = new Thickness(10d)
			};
			Grid.SetRow(scrollTipi, 1);
			var listaTipi = new RepeatableStack();
			Grid.SetRow(listaTipi, 1);
			listaTipi.SetBinding(RepeatableStack.ItemsSourceProperty, new Binding("ListaTipiSegnalazioni"));
			listaTipi.SetValue(RepeatableStack.ItemTemplateProperty, CreateTipoSegnalazioneTemplate());
			scrollTipi.Content = listaTipi;
			grigliaTipi.Children.Add(scrollTipi);
			grigliaPrincipale.Children.Add(grigliaTipi);

			// Colonna destra: elenco segnalazioni
			var grigliaSegnalazioni = new Grid();
			Grid.SetColumn(grigliaSegnalazioni, 1);
			grigliaSegnalazioni.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grigliaSegnalazioni.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grigliaSegnalazioni.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grigliaSegnalazioni.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

			var grigliaOrdinamento = new Grid();
			Grid.SetRow(grigliaOrdinamento, 0);
			grigliaOrdinamento.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grigliaOrdinamento.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
			grigliaOrdinamento.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(54, GridUnitType.Star) });
			grigliaOrdinamento.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
			grigliaOrdinamento.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
			grigliaOrdinamento.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
			grigliaOrdinamento.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			var immagineOrdinamento = new Image
			{
				Aspect = Aspect.AspectFit,
				HeightRequest = 15d,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			Grid.SetColumn(immagineOrdinamento, 1);
			immagineOrdinamento.SetBinding(Image.SourceProperty, new Binding("IsOrdinamentoCrescente", converter: (IValueConverter)Risorsa("BoolToImageOrdinamento")));
			grigliaOrdinamento.Children.Add(immagineOrdinamento);

			var ordinaSegnalazione = CreaPulsanteOrdinamento("ListaSegnalazioni.Segnalazione", "OrderBySegnalazioneCommand", "1");
			Grid.SetColumn(ordinaSegnalazione, 2);
			Grid.SetColumnSpan(ordinaSegnalazione, 2);
			grigliaOrdinamento.Children.Add(ordinaSegnalazione);

			var ordinaDataCreazione = CreaPulsanteOrdinamento("ListaSegnalazioni.DataCreazione", "OrderByDataCreazioneCommand", "2");
			Grid.SetColumn(ordinaDataCreazione, 4);
			grigliaOrdinamento.Children.Add(ordinaDataCreazione);

			var ordinaDataInvio = CreaPulsanteOrdinamento("ListaSegnalazioni.DataInvio", "OrderByDataInvioCommand", "3");
			Grid.SetColumn(ordinaDataInvio, 5);
			grigliaOrdinamento.Children.Add(ordinaDataInvio);
			grigliaSegnalazioni.Children.Add(grigliaOrdinamento);

			var contenitoreLista = new ContentView { BackgroundColor = Color.White };
			Grid.SetRow(contenitoreLista, 1);
			var listaSegnalazioni = new ListView(ListViewCachingStrategy.RecycleElement)
			{
				SeparatorVisibility = SeparatorVisibility.None,
				HasUnevenRows = true,
				BackgroundColor = Color.Transparent
			};
			listaSegnalazioni.SetBinding(ListView.ItemsSourceProperty, new Binding("ListaSegnalazioni"));
			listaSegnalazioni.SetBinding(ListView.SelectedItemProperty, new Binding("ItemSelected", BindingMode.TwoWay));
			listaSegnalazioni.ItemTemplate = new DataTemplate(new SegnalazioneTemplate().LoadDataTemplate);
			contenitoreLista.Content = listaSegnalazioni;
			RefillableSegnalazioniListView = listaSegnalazioni;
			grigliaSegnalazioni.Children.Add(contenitoreLista);

			var pannelloCaricamento = new PannelloCaricamentoLista();
			Grid.SetRow(pannelloCaricamento, 1);
			pannelloCaricamento.SetBinding(PannelloCaricamentoLista.StatoPannelloProperty, new Binding("StatoPannello"));
			pannelloCaricamento.SetBinding(PannelloCaricamentoLista.LabelCaricamentoProperty, Traduzione("PannelloCaricamentoLista.CaricamentoInCorso"));
			pannelloCaricamento.SetBinding(PannelloCaricamentoLista.LabelNessunElementoProperty, Traduzione("ListaSegnalazioni.NessunaSegnalazione"));
			grigliaSegnalazioni.Children.Add(pannelloCaricamento);

			var grigliaAzioni = new Grid();
			Grid.SetRow(grigliaAzioni, 2);
			grigliaAzioni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
			grigliaAzioni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
			grigliaAzioni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
			grigliaAzioni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
			grigliaAzioni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
			grigliaAzioni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
			grigliaAzioni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

			var modifica = CreaPulsanteAzione("ListaSegnalazioni.Modifica", "IsVisibleModificaSegnalazione", "ModificaSegnalazioneCommand", Color.Yellow);
			Grid.SetColumn(modifica, 0);
			grigliaAzioni.Children.Add(modifica);

			var annulla = CreaPulsanteAzione("ListaSegnalazioni.Annulla", "IsVisibleAnnullaSegnalazione", "AnnullaSegnalazioneCommand", Color.White);
			Grid.SetColumn(annulla, 0);
			grigliaAzioni.Children.Add(annulla);

			var elimina = CreaPulsanteAzione("ListaSegnalazioni.Elimina", "IsVisibleEliminaSegnalazione", "EliminaSegnalazioneCommand", Color.White);
			Grid.SetColumn(elimina, 1);
			grigliaAzioni.Children.Add(elimina);

			var visualizza = CreaPulsanteAzione("ListaSegnalazioni.Visualizza", "IsVisibleVisualizzaSegnalazione", "VisualizzaSegnalazioneCommand", Color.White);
			Grid.SetColumn(visualizza, 3);
			grigliaAzioni.Children.Add(visualizza);

			var nuova = CreaPulsanteAzione("ListaSegnalazioni.Nuovo", "IsVisibleNuovaSegnalazione", "NuovaSegnalazioneCommand", Color.FromHex("#00A4E9"));
			Grid.SetColumn(nuova, 5);
			grigliaAzioni.Children.Add(nuova);
			grigliaSegnalazioni.Children.Add(grigliaAzioni);

			var grigliaInvio = new Grid();
			Grid.SetRow(grigliaInvio, 3);
			grigliaInvio.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star) });
			grigliaInvio.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });

			var grigliaFiltro = new Grid { ColumnSpacing = 0d };
			Grid.SetColumn(grigliaFiltro, 0);
			grigliaFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });
			grigliaFiltro.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var soloNonInoltrati = new Xamarin.Forms.Switch { HorizontalOptions = LayoutOptions.EndAndExpand };
			Grid.SetColumn(soloNonInoltrati, 0);
			soloNonInoltrati.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, new Binding("IsToggledSoloNonInoltrati"));
			var comportamentoToggled = new EventToCommandBehavior();
			comportamentoToggled.SetValue(EventToCommandBehavior.EventNameProperty, "Toggled");
			comportamentoToggled.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("SetSoloNonInoltratiCommand"));
			soloNonInoltrati.Behaviors.Add(comportamentoToggled);
			grigliaFiltro.Children.Add(soloNonInoltrati);

			var etichettaFiltro = new Label { VerticalTextAlignment = TextAlignment.Center };
			Grid.SetColumn(etichettaFiltro, 1);
			etichettaFiltro.SetBinding(Label.TextProperty, Traduzione("ListaSegnalazioni.VisualizzaSoloSegnalazioniNonInoltrate"));
			etichettaFiltro.Style = (Style)Risorsa("labelNera12B(T)");
			grigliaFiltro.Children.Add(etichettaFiltro);
			grigliaInvio.Children.Add(grigliaFiltro);

			var invio = CreaPulsanteAzione("ListaSegnalazioni.InvioSegnalazioni", "IsVisibleInvioSegnalazioni", "InvioSegnalazioniCommand", Color.White);
			Grid.SetColumn(invio, 1);
			grigliaInvio.Children.Add(invio);
			grigliaSegnalazioni.Children.Add(grigliaInvio);
			grigliaPrincipale.Children.Add(grigliaSegnalazioni);

			Content = grigliaPrincipale;
		}

		private static object Risorsa(string chiave)
		{
			return Application.Current.Resources[chiave];
		}

		private static Binding Traduzione(string chiave)
		{
			// Path "." hands the whole BindingContext to TranslateConverter, with the key as
			// parameter.
			return new Binding(".", converter: (IValueConverter)Risorsa("TranslateConverter"), converterParameter: chiave);
		}

		private static Button CreaPulsanteOrdinamento(string chiaveTesto, string comando, string tipoOrdinamento)
		{
			var pulsante = new Button
			{
				TextColor = Color.Black,
				FontSize = 12d,
				FontAttributes = FontAttributes.Bold,
				BorderColor = Color.Black,
				CornerRadius = 5
			};
			pulsante.SetBinding(Button.TextProperty, Traduzione(chiaveTesto));
			pulsante.SetBinding(Button.CommandProperty, new Binding(comando));
			// OrderColorConverter compares TipoOrdinamento with this button's "1", "2" or "3" to
			// choose its background.
			pulsante.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TipoOrdinamento", converter: (IValueConverter)Risorsa("OrderColorConverter"), converterParameter: tipoOrdinamento));
			return pulsante;
		}

		private static Button CreaPulsanteAzione(string chiaveTesto, string visibilita, string comando, Color coloreSfondo)
		{
			var pulsante = new Button
			{
				FontSize = 12d,
				FontAttributes = FontAttributes.Bold,
				TextColor = ColoreTestoPulsante,
				BackgroundColor = coloreSfondo,
				BorderColor = Color.Black,
				CornerRadius = 5
			};
			pulsante.SetBinding(Button.TextProperty, Traduzione(chiaveTesto));
			pulsante.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilita));
			pulsante.SetBinding(Button.CommandProperty, new Binding(comando));
			return pulsante;
		}
	}
}

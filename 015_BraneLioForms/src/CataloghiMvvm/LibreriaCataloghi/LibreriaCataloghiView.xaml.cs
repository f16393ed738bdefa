/*
 * Builds the view's layout in code: a filter bar, a wrap layout of catalog preview cards, a detail
 * list with a sort header, a loading overlay and a footer with a view switch and totals. When the
 * XAML resource or a runtime XAML provider is available, it hands off to runtime XAML loading and
 * builds nothing itself. Otherwise it creates each element, binds it to view-model paths resolved
 * through the inherited BindingContext, and attaches the finished tree at the very end. One
 * view-model flag, IsActiveDettaglio, decides which middle section is shown, and the footer switch
 * writes to that same flag.
 */
using BraneLio.Forms.CustomRenderer;
using BraneLio.Forms.UtilityMvvm.Behaviors;
using System.Reflection;
using Xamarin.Forms;

namespace BraneLio.Forms.CataloghiMvvm.LibreriaCataloghi
{
	public partial class LibreriaCataloghiView : ContentView
	{
		private void InitializeComponent ()
		{
			// The query names this assembly, the XAML path and the instance, so the resource
			// loader can tell whether it has content for this exact view.
			var resourceQuery = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery
			{
				AssemblyName = typeof(LibreriaCataloghiView).GetTypeInfo().Assembly.GetName(),
				ResourcePath = "CataloghiMvvm/LibreriaCataloghi/LibreriaCataloghiView.xaml",
				Instance = this
			};
			// When either provider supplies XAML, the runtime parser builds the tree and the rest
			// of this method is skipped.
			if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(resourceQuery))
			{
				__InitComponentRuntime();
				return;
			}
			if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(GetType()) != null)
			{
				__InitComponentRuntime();
				return;
			}

			// Resolves a resource by key, checking the view's own Resources first and then the
			// application-wide dictionary. A key found in neither place is not handled here, and a
			// value of the wrong type fails at the cast.
			T StaticResource<T>(string key)
			{
				if (Resources != null && Resources.TryGetValue(key, out var localValue))
					return (T)localValue;
				return (T)Application.Current.Resources[key];
			}

			// Star lengths share the space left over in proportion to their values. For example,
			// 0.35 out of a column total of 1.0 takes 35% of that width.
			GridLength Star(double value) => new GridLength(value, GridUnitType.Star);

			// Sets the attached row and column before adding the view, so the grid positions it on
			// the first layout pass.
			void Place(Grid grid, View view, int row, int column)
			{
				Grid.SetRow(view, row);
				Grid.SetColumn(view, column);
				grid.Children.Add(view);
			}

			// These two entries are created before the name scope so they can be registered under
			// the names that FindByName lookups use.
			var filtroCatalogo = new Entry();
			var filtroArticolo = new Entry();

			// Reuses an existing scope if one is attached; otherwise it creates one. StyleId is
			// filled only when still null, so a value already set is kept.
			var nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new global::Xamarin.Forms.Internals.NameScope();
			global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("FiltroCatalogo", filtroCatalogo);
			if (filtroCatalogo.StyleId == null)
				filtroCatalogo.StyleId = "FiltroCatalogo";
			nameScope.RegisterName("FiltroArticolo", filtroArticolo);
			if (filtroArticolo.StyleId == null)
				filtroArticolo.StyleId = "FiltroArticolo";
			FiltroCatalogo = filtroCatalogo;
			FiltroArticolo = filtroArticolo;

			// All resources are resolved once, before the helpers below capture them.
			var translate = StaticResource<IValueConverter>("TranslateConverter");
			var labelStyle = StaticResource<Style>("labelNera12B(T)");
			var stringToBool = StaticResource<IValueConverter>("StringToBool");
			var boolToNotBool = StaticResource<IValueConverter>("BoolToNotBool");
			var buttonStyle = StaticResource<Style>("buttonStatistiche");

			// The binding path "." passes the whole BindingContext to the translate converter,
			// with the key as the parameter. The displayed text is whatever the converter returns
			// for that key.
			Binding Translated(string key) => new Binding(".", converter: translate, converterParameter: key);
			// Returns a fresh Binding on each call, so every element gets its own instance showing
			// the inverse of IsActiveDettaglio.
			Binding NotDetail() => new Binding("IsActiveDettaglio", converter: boolToNotBool);

			// Makes a filter entry edit its criteria property in both directions and run
			// SearchCommand when the entry raises Completed, which happens when the user confirms
			// the input.
			void ConfigureFilter(Entry entry, string criteriaPath, string placeholderKey)
			{
				entry.SetBinding(Entry.TextProperty, criteriaPath, BindingMode.TwoWay);
				entry.SetBinding(Entry.PlaceholderProperty, Translated(placeholderKey));
				entry.BackgroundColor = Color.White;
				entry.HorizontalTextAlignment = TextAlignment.Center;
				entry.Keyboard = Keyboard.Plain;
				var searchBehavior = new EventToCommandBehavior();
				searchBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Completed");
				searchBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "SearchCommand");
				entry.Behaviors.Add(searchBehavior);
			}

			// Builds a borderless, transparent "clear" button. Its visibility comes from the
			// StringToBool converter applied to the same criteria text that its entry edits.
			Button ClearButton(string textKey, string criteriaPath, string commandPath)
			{
				var button = new Button
				{
					BackgroundColor = Color.Transparent,
					TextColor = Color.FromRgb(0, 169, 228),
					BorderWidth = 0
				};
				button.SetBinding(Button.TextProperty, Translated(textKey));
				button.SetBinding(VisualElement.IsVisibleProperty, new Binding(criteriaPath, converter: stringToBool));
				button.SetBinding(Button.CommandProperty, commandPath);
				button.SetValue(Button.BorderRadiusProperty, 0);
				return button;
			}

			// Each sort header button gets a translated caption and its own command, with the
			// shared statistics style.
			Button SortButton(string textKey, string commandPath)
			{
				var button = new Button();
				button.SetBinding(Button.TextProperty, Translated(textKey));
				button.SetBinding(Button.CommandProperty, commandPath);
				button.Style = buttonStyle;
				return button;
			}

			// Builds a read-only total box. InputTransparent lets taps pass through, so it shows a
			// bound value without acting as a button.
			Button TotalButton(string textPath, Binding visibility)
			{
				var button = new Button
				{
					InputTransparent = true,
					FontSize = 12,
					BackgroundColor = Color.White,
					BorderColor = Color.Gray
				};
				button.SetBinding(Button.TextProperty, textPath);
				button.SetBinding(VisualElement.IsVisibleProperty, visibility);
				return button;
			}

			// Builds a small caption under a total, with the same visibility binding as the total
			// above it.
			Label Caption(string textKey, Binding visibility)
			{
				var label = new Label
				{
					HorizontalTextAlignment = TextAlignment.Center,
					FontSize = 10
				};
				label.SetBinding(Label.TextProperty, Translated(textKey));
				label.SetBinding(VisualElement.IsVisibleProperty, visibility);
				return label;
			}

			var frame = new FrameExtended
			{
				Padding = new Thickness(10),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			frame.SetValue(FrameExtended.RealBackgroundColorProperty, Color.FromRgb(240, 240, 240));
			frame.SetValue(FrameExtended.BorderColorProperty, Color.Black);

			// Rows: 0 holds the filters (sized to content), 1 is a fixed 30-unit sort header, 2
			// takes the remaining height, and 3 is the footer.
			var mainGrid = new Grid();
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// Filters
			var filterGrid = new Grid { Margin = new Thickness(10) };
			Grid.SetRow(filterGrid, 0);
			filterGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleFiltro");
			filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			filterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
			// The columns sum to 1.0: each entry gets 35%, each clear button 10%, and column 2
			// stays empty as a 10% gap between the two filter groups.
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.35) });
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.10) });
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.10) });
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.35) });
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.10) });

			var catalogoLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
			catalogoLabel.SetBinding(Label.TextProperty, Translated("LibreriaCataloghi.Catalogo"));
			catalogoLabel.Style = labelStyle;
			Place(filterGrid, catalogoLabel, 0, 0);

			// The catalog filter goes in row 1 under its label in row 0, and its clear button sits
			// in the next column.
			ConfigureFilter(filtroCatalogo, "CatalogoCriteria", "PreviewCatalogoCell.FiltroCatalogo");
			Place(filterGrid, filtroCatalogo, 1, 0);
			Place(filterGrid, ClearButton("LibreriaCataloghi.Pulisci", "CatalogoCriteria", "ClearCommand_Catalogo"), 1, 1);

			var articoloLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
			articoloLabel.SetBinding(Label.TextProperty, Translated("LibreriaCataloghi.Articolo"));
			articoloLabel.Style = labelStyle;
			Place(filterGrid, articoloLabel, 0, 3);

			ConfigureFilter(filtroArticolo, "ArticoloCriteria", "PreviewCatalogoCell.FiltroArticolo");
			Place(filterGrid, filtroArticolo, 1, 3);
			Place(filterGrid, ClearButton("LibreriaCataloghi.PulisciArt", "ArticoloCriteria", "ClearCommand_Articolo"), 1, 4);

			mainGrid.Children.Add(filterGrid);

			// Preview cards
			var previewScroll = new ScrollView
			{
				Margin = new Thickness(10),
				BackgroundColor = Color.Gray
			};
			// Spanning rows 1 and 2 lets the card area use both the header row and the body row
			// while the detail view is off.
			Grid.SetRow(previewScroll, 1);
			Grid.SetRowSpan(previewScroll, 2);
			previewScroll.SetBinding(VisualElement.IsVisibleProperty, NotDetail());

			// Cards wrap into three uniform columns spaced 10 apart. IsSquare is false, so card
			// height is not forced to equal width.
			var previewLayout = new global::AiForms.Layouts.RepeatableWrapLayout();
			previewLayout.SetBinding(global::AiForms.Layouts.RepeatableWrapLayout.ItemsSourceProperty, "PreviewCataloghi");
			previewLayout.SetValue(global::AiForms.Layouts.WrapLayout.SpacingProperty, 10.0);
			previewLayout.SetValue(global::AiForms.Layouts.WrapLayout.IsSquareProperty, false);
			previewLayout.SetValue(global::AiForms.Layouts.WrapLayout.UniformColumnsProperty, 3);

			var previewTemplate = new DataTemplate();
			// The template has no fixed content. Its LoadTemplate delegate calls the loader, which
			// receives the ancestors from the template up to this view, innermost first.
			var previewTemplateLoader = new PreviewTemplate
			{
				parentValues = new object[] { previewTemplate, previewLayout, previewScroll, mainGrid, frame, this },
				root = this
			};
			((global::Xamarin.Forms.Internals.IDataTemplate)previewTemplate).LoadTemplate = previewTemplateLoader.LoadDataTemplate;
			previewLayout.SetValue(global::AiForms.Layouts.RepeatableWrapLayout.ItemTemplateProperty, previewTemplate);

			previewScroll.Content = previewLayout;
			mainGrid.Children.Add(previewScroll);

			// Sort header of the detail list
			var sortGrid = new Grid();
			Grid.SetRow(sortGrid, 1);
			// The sort header and the detail list show only when IsActiveDettaglio is true. The
			// card area uses the inverse, so only one of the two occupies rows 1–2 at a time.
			sortGrid.SetBinding(VisualElement.IsVisibleProperty, "IsActiveDettaglio");

			var variantSortGrid = new Grid();
			variantSortGrid.SetBinding(VisualElement.IsVisibleProperty, "IsGestioneVarianti");
			// The weights total 100, so each value is a percentage. The Descrizione header spans
			// columns 5 and 6, taking 20 + 10 = 30%.
			variantSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(10) });
			variantSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(20) });
			variantSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(10) });
			variantSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(10) });
			variantSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(20) });
			variantSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(20) });
			variantSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(10) });

			Place(variantSortGrid, SortButton("LibreriaCataloghi.ID", "OrderByIdCommand"), 0, 0);
			Place(variantSortGrid, SortButton("LibreriaCataloghi.Catalogo", "OrderByCatalogoCommand"), 0, 1);
			Place(variantSortGrid, SortButton("LibreriaCataloghi.Pagina", "OrderByPaginaCommand"), 0, 2);
			// Unlike the other headers, this caption is a fixed string rather than a translated
			// key, and it is sorted through OrderByFiguraCommand.
			var padreButton = new Button { Text = "Padre" };
			padreButton.SetBinding(Button.CommandProperty, "OrderByFiguraCommand");
			padreButton.Style = buttonStyle;
			Place(variantSortGrid, padreButton, 0, 3);
			Place(variantSortGrid, SortButton("LibreriaCataloghi.Articolo", "OrderByArticoloCommand"), 0, 4);
			var variantDescrizioneButton = SortButton("LibreriaCataloghi.Descrizione", "OrderByDescrizioneCommand");
			Grid.SetColumnSpan(variantDescrizioneButton, 2);
			Place(variantSortGrid, variantDescrizioneButton, 0, 5);
			sortGrid.Children.Add(variantSortGrid);

			var plainSortGrid = new Grid();
			// The layout without variants drops the Padre column; here Descrizione spans columns 4
			// and 5, again 20 + 10 = 30%.
			plainSortGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGestioneVarianti", converter: boolToNotBool));
			plainSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(10) });
			plainSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(20) });
			plainSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(10) });
			plainSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(30) });
			plainSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(20) });
			plainSortGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(10) });

			Place(plainSortGrid, SortButton("LibreriaCataloghi.ID", "OrderByIdCommand"), 0, 0);
			Place(plainSortGrid, SortButton("LibreriaCataloghi.Catalogo", "OrderByCatalogoCommand"), 0, 1);
			Place(plainSortGrid, SortButton("LibreriaCataloghi.Pagina", "OrderByPaginaCommand"), 0, 2);
			Place(plainSortGrid, SortButton("LibreriaCataloghi.Articolo", "OrderByArticoloCommand"), 0, 3);
			var plainDescrizioneButton = SortButton("LibreriaCataloghi.Descrizione", "OrderByDescrizioneCommand");
			Grid.SetColumnSpan(plainDescrizioneButton, 2);
			Place(plainSortGrid, plainDescrizioneButton, 0, 4);
			sortGrid.Children.Add(plainSortGrid);

			mainGrid.Children.Add(sortGrid);

			// Detail list
			var detailContainer = new ContentView
			{
				BackgroundColor = Color.White,
				Margin = new Thickness(5)
			};
			Grid.SetRow(detailContainer, 2);
			detailContainer.SetBinding(VisualElement.IsVisibleProperty, "IsActiveDettaglio");

			// RecycleElement reuses cells while scrolling, so cell content must follow its
			// BindingContext and not hold per-item state. HasUnevenRows lets each row take its own
			// height.
			var detailList = new ListView(ListViewCachingStrategy.RecycleElement)
			{
				BackgroundColor = Color.Transparent,
				HasUnevenRows = true,
				SeparatorVisibility = SeparatorVisibility.None
			};
			detailList.SetBinding(ListView.ItemsSourceProperty, "DettaglioCataloghi");
			// Two-way binding means a tap on a row writes SelectedCatalogo, and setting
			// SelectedCatalogo in the view model highlights the row.
			detailList.SetBinding(ListView.SelectedItemProperty, "SelectedCatalogo", BindingMode.TwoWay);

			var detailTemplate = new DataTemplate();
			var detailTemplateLoader = new DettaglioTemplate
			{
				parentValues = new object[] { detailTemplate, detailList, detailContainer, mainGrid, frame, this },
				root = this
			};
			((global::Xamarin.Forms.Internals.IDataTemplate)detailTemplate).LoadTemplate = detailTemplateLoader.LoadDataTemplate;
			detailList.ItemTemplate = detailTemplate;

			detailContainer.Content = detailList;
			mainGrid.Children.Add(detailContainer);

			// Loading panel
			var loadingPanel = new Grid
			{
				RowSpacing = 10,
				BackgroundColor = Color.White
			};
			// The panel is added to the grid after the card area and the detail list, so it draws
			// above both rows it shares with them whenever IsOpenPannelloCaricamento is true.
			Grid.SetRow(loadingPanel, 1);
			Grid.SetRowSpan(loadingPanel, 2);
			loadingPanel.SetBinding(VisualElement.IsVisibleProperty, "IsOpenPannelloCaricamento");
			// The star rows above and below the two auto rows split the spare height evenly, which
			// centers the message and the spinner vertically.
			loadingPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			loadingPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			loadingPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			loadingPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var indicatorLabel = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				FontSize = 18
			};
			Grid.SetRow(indicatorLabel, 1);
			indicatorLabel.SetBinding(Label.TextProperty, "LabelIndicatore");
			loadingPanel.Children.Add(indicatorLabel);

			var activityIndicator = new ActivityIndicator { Scale = 1.5 };
			Grid.SetRow(activityIndicator, 2);
			activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
			loadingPanel.Children.Add(activityIndicator);

			mainGrid.Children.Add(loadingPanel);

			// Footer with view switch and totals
			var footerGrid = new Grid();
			Grid.SetRow(footerGrid, 3);
			footerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// The footer weights also sum to 1.0, for example 0.18 for the view-mode label next to
			// the switch.
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.10) });
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.18) });
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.15) });
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.15) });
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.15) });
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.17) });
			footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = Star(0.10) });

			var detailSwitch = new Switch
			{
				WidthRequest = 50,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRowSpan(detailSwitch, 2);
			// Switch.IsToggled binds two-way by default, so flipping the switch writes
			// IsActiveDettaglio. That swaps the middle sections and the footer totals.
			detailSwitch.SetBinding(Switch.IsToggledProperty, "IsActiveDettaglio");
			Place(footerGrid, detailSwitch, 0, 0);

			var viewModeLabel = new Label
			{
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 10
			};
			Grid.SetRowSpan(viewModeLabel, 2);
			viewModeLabel.SetBinding(Label.TextProperty, "LabelTipoVisualizzazione");
			Place(footerGrid, viewModeLabel, 0, 1);

			// With the detail view off, cell (0,3) shows the catalog total. With it on, the same
			// cell shows the article total placed below, because the two have opposite visibility.
			Place(footerGrid, TotalButton("LabelTotaleCataloghi", NotDetail()), 0, 3);
			Place(footerGrid, Caption("LibreriaCataloghi.Cataloghi", NotDetail()), 1, 3);

			// In the detail view, columns 2 to 4 show catalog, article and text-row totals, each
			// above its caption.
			Place(footerGrid, TotalButton("LabelTotaleCataloghi", new Binding("IsActiveDettaglio")), 0, 2);
			Place(footerGrid, Caption("LibreriaCataloghi.Cataloghi", new Binding("IsActiveDettaglio")), 1, 2);

			Place(footerGrid, TotalButton("LabelTotaleArticoli", new Binding("IsActiveDettaglio")), 0, 3);
			Place(footerGrid, Caption("LibreriaCataloghi.Articoli", new Binding("IsActiveDettaglio")), 1, 3);

			Place(footerGrid, TotalButton("LabelTotaleTesti", new Binding("IsActiveDettaglio")), 0, 4);
			Place(footerGrid, Caption("LibreriaCataloghi.RigheTesto", new Binding("IsActiveDettaglio")), 1, 4);

			mainGrid.Children.Add(footerGrid);

			// The finished tree is attached only at the end, after every binding and template has
			// been set up.
			frame.Content = mainGrid;
			Content = frame;
		}
	}
}

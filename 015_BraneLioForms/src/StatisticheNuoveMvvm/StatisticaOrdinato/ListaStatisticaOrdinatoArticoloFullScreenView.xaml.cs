/*
 * Builds, in code, a full-screen statistics view of ordered items with four stacked parts: a
 * filter bar, a sortable column header, a recycled list with a loading overlay, and a totals row.
 * Every value comes from a binding path resolved against the view's BindingContext. The header and
 * totals grids share the six-column layout from AddStatisticsColumns, so their cells sit over the
 * same list-width proportions. Captions come from TranslateConverter with a key or from
 * year-formatted bindings. Converters and styles are read from Application.Current.Resources while
 * the view is being built, so those keys must already be registered at that point.
 */
using System;
using BraneLio.Forms.CustomView;
using BraneLio.Forms.UtilityMvvm.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
namespace BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaStatisticaOrdinatoArticoloFullScreenView : ContentView
    {

        /// <summary>
        /// Rows are Auto for the filter bar, Auto for the header, Star so the list takes the
        /// remaining height, and 30 units for the totals. The loading panel shares row 2 with the
        /// list and is added after it, so it is drawn on top of the list while StatoPannello shows
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            var mainGrid = new Grid
            {
                Margin = new Thickness(10),
                BackgroundColor = Color.FromHex("#F0F0F0")
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

            mainGrid.Children.Add(CreateFilterGrid());

            var headerGrid = CreateHeaderGrid();
            Grid.SetRow(headerGrid, 1);
            mainGrid.Children.Add(headerGrid);

            var listContainer = CreateListContainer(mainGrid);
            Grid.SetRow(listContainer, 2);
            mainGrid.Children.Add(listContainer);

            var loadingPanel = new PannelloCaricamentoLista();
            Grid.SetRow(loadingPanel, 2);
            loadingPanel.SetBinding(PannelloCaricamentoLista.StatoPannelloProperty, "StatoPannello");
            loadingPanel.SetBinding(PannelloCaricamentoLista.LabelCaricamentoProperty, TranslateBinding("PannelloCaricamentoLista.CaricamentoInCorso"));
            loadingPanel.SetBinding(PannelloCaricamentoLista.LabelNessunElementoProperty, TranslateBinding("PannelloCaricamentoLista.NessunArticoloTrovato"));
            mainGrid.Children.Add(loadingPanel);

            var totalsGrid = CreateTotalsGrid();
            Grid.SetRow(totalsGrid, 3);
            mainGrid.Children.Add(totalsGrid);

            Content = mainGrid;
        }

        /// <summary>
        /// Star widths 40/20/40 leave the middle column empty as a gap. The search frame stays in
        /// column 0 by default and the filter-type button goes in column 2, all in one row 30 units
        /// high.
        /// </summary>
        private static Grid CreateFilterGrid()
        {
            var filterGrid = new Grid { Margin = new Thickness(5) };
            filterGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisibileFiltro");
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

            var searchGrid = new Grid();
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var searchEntry = new Entry
            {
                FontSize = 12,
                BackgroundColor = Color.Transparent,
                HorizontalTextAlignment = TextAlignment.Center,
                Keyboard = Keyboard.Plain
            };
            searchEntry.SetBinding(Entry.PlaceholderProperty, TranslateBinding("ListaStatisticaArticoli.FiltroCodiceDescrizione"));
            // TwoWay sends typed text to TextFilter. It also lets a view-model change, such as the
            // one made by ClearManualFilterCommand, reset the entry.
            searchEntry.SetBinding(Entry.TextProperty, new Binding("TextFilter", BindingMode.TwoWay));
            // Search runs only when the Entry raises Completed, through SearchCommand, and not on
            // each keystroke.
            var completedBehavior = new EventToCommandBehavior();
            completedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Completed");
            completedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "SearchCommand");
            searchEntry.Behaviors.Add(completedBehavior);
            searchGrid.Children.Add(searchEntry);

            var clearButton = new Button
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromHex("#093D6B"),
                CornerRadius = 0,
                BorderColor = Color.Transparent,
                WidthRequest = 75,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(Button.TextProperty, TranslateBinding("ListaStatisticaArticoli.Pulisci"));
            // The clear button's visibility is derived from TextFilter through the StringToBool
            // converter, so the converter decides for which strings it appears.
            clearButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("TextFilter", converter: GetResource<IValueConverter>("StringToBool")));
            clearButton.SetBinding(Button.CommandProperty, "ClearManualFilterCommand");
            searchGrid.Children.Add(clearButton);

            var searchFrame = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                HasShadow = false,
                BorderColor = Color.Black,
                BackgroundColor = Color.FromHex("#FFF170"),
                Content = searchGrid
            };
            filterGrid.Children.Add(searchFrame);

            var filterTypeButton = new Button
            {
                BorderColor = Color.Black,
                TextColor = Color.FromHex("#093D6B"),
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.FromHex("#FFF170")
            };
            Grid.SetColumn(filterTypeButton, 2);
            // The caption of the filter-type selector is bound directly to
            // LabelFilterSpecificValues, with no translation key.
            filterTypeButton.SetBinding(Button.TextProperty, "LabelFilterSpecificValues");
            filterTypeButton.SetBinding(Button.CommandProperty, "OpenSelettoreTipoFiltroCommand");
            filterGrid.Children.Add(filterTypeButton);

            return filterGrid;
        }

        /// <summary>
        /// Column 0 (15 units) holds the sort-direction image. Columns 1–2 hold code and
        /// description, column 3 the three yearly values, column 4 the two yearly percentages, and
        /// column 5 the three yearly quantities. Each group is a nested grid with a caption row and
        /// a row of sort buttons.
        /// </summary>
        private static Grid CreateHeaderGrid()
        {
            var headerGrid = new Grid();
            AddStatisticsColumns(headerGrid);

            var orderImage = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // The image source is chosen by BoolToImageOrdinamento from IsOrdinamentoCrescente, so
            // the arrow follows the sort direction held by the view model.
            orderImage.SetBinding(Image.SourceProperty, new Binding("IsOrdinamentoCrescente", converter: GetResource<IValueConverter>("BoolToImageOrdinamento")));
            headerGrid.Children.Add(orderImage);

            var itemGrid = new Grid();
            Grid.SetColumn(itemGrid, 1);
            Grid.SetColumnSpan(itemGrid, 2);
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45, GridUnitType.Star) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(55, GridUnitType.Star) });
            AddHeaderRows(itemGrid);
            var itemHeader = CreateHeaderButton(TranslateBinding("ListaStatisticaAgenti.Articolo"));
            Grid.SetColumnSpan(itemHeader, 2);
            itemGrid.Children.Add(itemHeader);
            // The last argument is the sort code that the colour converter compares with
            // TipoOrdinamentoFiltro. The codes used here are 1, 2 and 5 through 12, and each must
            // match the value the view model stores when that column is sorted.
            AddOrderButton(itemGrid, 0, TranslateBinding("ListaStatisticaArticoli.Codice"), "CodiceArticoloOrderCommand", "1");
            AddOrderButton(itemGrid, 1, TranslateBinding("ListaStatisticaArticoli.Descrizione"), "DescrizioneArticoloOrderCommand", "2");
            headerGrid.Children.Add(itemGrid);

            var valueGrid = new Grid();
            Grid.SetColumn(valueGrid, 3);
            AddStarColumns(valueGrid, 3);
            AddHeaderRows(valueGrid);
            // The value and percentage captions are bound to view-model labels rather than
            // translation keys, so the view model can change them at run time.
            var valueHeader = CreateHeaderButton(new Binding("LabelOrderByValore"));
            Grid.SetColumnSpan(valueHeader, 3);
            valueGrid.Children.Add(valueHeader);
            // YearBinding shows only the year of each reference value. For example, a DateTime in
            // 2024 is shown as "2024".
            AddOrderButton(valueGrid, 0, YearBinding("RiferimentoAnnoCorrente"), "ValoreOrdinatoCorrenteOrderCommand", "5");
            AddOrderButton(valueGrid, 1, YearBinding("RiferimentoAnnoPrecedente"), "ValoreOrdinatoPrecedenteOrderCommand", "6");
            AddOrderButton(valueGrid, 2, YearBinding("RiferimentoTerzoAnno"), "ValoreOrdinatoTerzoAnnoOrderCommand", "7");
            headerGrid.Children.Add(valueGrid);

            var percentageGrid = new Grid();
            Grid.SetColumn(percentageGrid, 4);
            AddStarColumns(percentageGrid, 2);
            AddHeaderRows(percentageGrid);
            var percentageHeader = CreateHeaderButton(new Binding("LabelOrderByPercentuale"));
            Grid.SetColumnSpan(percentageHeader, 2);
            percentageGrid.Children.Add(percentageHeader);
            AddOrderButton(percentageGrid, 0, YearBinding("RiferimentoAnnoCorrente"), "PercentualeOrdinatoCorrenteOrderCommand", "8");
            AddOrderButton(percentageGrid, 1, YearBinding("RiferimentoAnnoPrecedente"), "PercentualeOrdinatoPrecedenteOrderCommand", "9");
            headerGrid.Children.Add(percentageGrid);

            var quantityGrid = new Grid();
            Grid.SetColumn(quantityGrid, 5);
            AddStarColumns(quantityGrid, 3);
            AddHeaderRows(quantityGrid);
            var quantityHeader = CreateHeaderButton(TranslateBinding("ListaStatisticaOrdinatoArticolo.Quantita"));
            Grid.SetColumnSpan(quantityHeader, 3);
            quantityGrid.Children.Add(quantityHeader);
            AddOrderButton(quantityGrid, 0, YearBinding("RiferimentoAnnoCorrente"), "QuantitaCorrenteOrderCommand", "10");
            AddOrderButton(quantityGrid, 1, YearBinding("RiferimentoAnnoPrecedente"), "QuantitaPrecedenteOrderCommand", "11");
            AddOrderButton(quantityGrid, 2, YearBinding("RiferimentoTerzoAnno"), "QuantitaTerzoAnnoOrderCommand", "12");
            headerGrid.Children.Add(quantityGrid);

            return headerGrid;
        }

        /// <summary>
        /// This method is not static because it registers the list in this view's name scope,
        /// assigns ListView and hands this view to the template loader.
        /// </summary>
        private ContentView CreateListContainer(Grid mainGrid)
        {
            var listContainer = new ContentView { BackgroundColor = Color.White };

            // RecycleElement reuses cells as rows scroll, so each cell must take its whole state
            // from its bound item. HasUnevenRows lets every row size to its own template.
            var listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "ListView",
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent
            };
            // The existing name scope is reused when there is one, so other named elements stay
            // findable. NameScope.RegisterName rejects a name already present, so building this
            // list twice in one scope would fail.
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("ListView", listView);
            ListView = listView;

            listView.SetBinding(ListView.ItemsSourceProperty, "ListaStatistichePerArticolo");
            // TwoWay lets a tap set ItemSelezionato and lets the view model clear or change the
            // selection.
            listView.SetBinding(ListView.SelectedItemProperty, new Binding("ItemSelezionato", BindingMode.TwoWay));

            // ItemAppearing is turned into NextPageCommand, with the event args reshaped by
            // ItemApparingArgsConverter. This is how later pages are requested while the user
            // scrolls.
            var itemAppearingBehavior = new EventToCommandBehavior();
            itemAppearingBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "ItemAppearing");
            itemAppearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NextPageCommand");
            itemAppearingBehavior.Converter = GetResource<IValueConverter>("ItemApparingArgsConverter");
            listView.Behaviors.Add(itemAppearingBehavior);

            // The DataTemplate calls LoadDataTemplate only when a cell is created. The loader's
            // parentValues and root are therefore filled in before ItemTemplate is assigned, and
            // they include the template itself, the list, its container, the main grid and this
            // view.
            var itemTemplateLoader = new ItemTemplateLoader();
            var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.parentValues = new object[] { itemTemplate, listView, listContainer, mainGrid, this };
            itemTemplateLoader.root = this;
            listView.ItemTemplate = itemTemplate;

            listContainer.Content = listView;
            return listContainer;
        }

        /// <summary>
        /// It uses the same six columns as the header, so the totals sit under their captions.
        /// Column 0 and the quantity column 5 get no totals.
        /// </summary>
        private static Grid CreateTotalsGrid()
        {
            var totalsGrid = new Grid();
            AddStatisticsColumns(totalsGrid);

            var itemCountLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("labelStatistiche3")
            };
            Grid.SetColumn(itemCountLabel, 1);
            Grid.SetColumnSpan(itemCountLabel, 2);
            itemCountLabel.SetBinding(Label.TextProperty, "TotaleArticoli");
            totalsGrid.Children.Add(itemCountLabel);

            var valueTotalsGrid = new Grid();
            Grid.SetColumn(valueTotalsGrid, 3);
            AddStarColumns(valueTotalsGrid, 3);
            valueTotalsGrid.Children.Add(CreateTotalLabel(0, "TotaleOrdinatoCorrente"));
            valueTotalsGrid.Children.Add(CreateTotalLabel(1, "TotaleOrdinatoPrecedente"));
            var thirdYearValueLabel = CreateTotalLabel(2, "TotaleOrdinatoTerzoAnno");
            // The third-year value total is hidden when IsAbilitatoTerzoAnno is false.
            thirdYearValueLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAbilitatoTerzoAnno");
            valueTotalsGrid.Children.Add(thirdYearValueLabel);
            totalsGrid.Children.Add(valueTotalsGrid);

            var percentageTotalsGrid = new Grid();
            Grid.SetColumn(percentageTotalsGrid, 4);
            AddStarColumns(percentageTotalsGrid, 2);
            percentageTotalsGrid.Children.Add(CreateTotalLabel(0, "TotalePercentualeOrdinatoCorrente"));
            var previousPercentageLabel = CreateTotalLabel(1, "TotalePercentualeOrdinatoPrecedente");
            // The previous-year percentage total is bound to the same IsAbilitatoTerzoAnno flag as
            // the third-year value.
            previousPercentageLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAbilitatoTerzoAnno");
            percentageTotalsGrid.Children.Add(previousPercentageLabel);
            totalsGrid.Children.Add(percentageTotalsGrid);

            return totalsGrid;
        }

        /// <summary>
        /// Fifteen fixed units come first, and the five star columns split the rest 12:21:25:17:25,
        /// which sums to 100. For example, at a width of 415 the remaining 400 gives columns of 48,
        /// 84, 100, 68 and 100.
        /// </summary>
        private static void AddStatisticsColumns(Grid grid)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(21, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(17, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
        }

        /// <summary>
        /// Adds count equal-width star columns. A count of zero or less adds none.
        /// </summary>
        private static void AddStarColumns(Grid grid, int count)
        {
            for (int i = 0; i < count; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
        }

        /// <summary>
        /// Row 0 (15 units) holds the group caption and row 1 (30 units) holds the sort buttons,
        /// which AddOrderButton places with SetRow(button, 1).
        /// </summary>
        private static void AddHeaderRows(Grid grid)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
        }

        /// <summary>
        /// InputTransparent makes the caption button a bordered label only: taps pass through it
        /// and it runs no command.
        /// </summary>
        private static Button CreateHeaderButton(BindingBase textBinding)
        {
            var button = new Button
            {
                InputTransparent = true,
                BackgroundColor = Color.White,
                TextColor = Color.Black,
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 5,
                BorderWidth = 1,
                BorderColor = Color.Black
            };
            button.SetBinding(Button.TextProperty, textBinding);
            return button;
        }

        /// <summary>
        /// Each sort button runs its own command, and its background colour is recomputed whenever
        /// TipoOrdinamentoFiltro changes. The converter receives the current sort code together
        /// with this button's code.
        /// </summary>
        private static void AddOrderButton(Grid grid, int column, BindingBase textBinding, string commandPath, string tipoOrdinamento)
        {
            var button = new Button
            {
                TextColor = Color.Black,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 5,
                BorderWidth = 1,
                BorderColor = Color.Black
            };
            Grid.SetRow(button, 1);
            Grid.SetColumn(button, column);
            button.SetBinding(Button.TextProperty, textBinding);
            button.SetBinding(Button.CommandProperty, commandPath);
            button.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TipoOrdinamentoFiltro", converter: GetResource<IValueConverter>("OrderAndFilterColorConverter"), converterParameter: tipoOrdinamento));
            grid.Children.Add(button);
        }

        private static Label CreateTotalLabel(int column, string path)
        {
            var label = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = GetResource<Style>("labelStatistiche3")
            };
            Grid.SetColumn(label, column);
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Binds to the whole BindingContext with path "." and passes the key as converter
        /// parameter. TranslateConverter produces the text, and it is re-evaluated when the
        /// BindingContext changes.
        /// </summary>
        private static Binding TranslateBinding(string key)
        {
            return new Binding(".", converter: GetResource<IValueConverter>("TranslateConverter"), converterParameter: key);
        }

        private static Binding YearBinding(string path)
        {
            return new Binding(path, stringFormat: "{0:yyyy}");
        }

        /// <summary>
        /// Uses a direct indexer and cast. A missing key makes the ResourceDictionary indexer
        /// throw, a resource of another type causes an InvalidCastException, and both happen while
        /// the view is being built.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }
    }
}

/*
 * Builds the variant-management popup's visual tree in code. The main grid has four rows: a
 * header, a two-tab strip, two column frames stacked in the same row, and a bottom bar. All
 * bindings use path strings against the view's BindingContext. Several paths are built from a
 * column name, for example "IsSelectedTerzaVariante" or "SelectTerzaColonnaCommand", so the view
 * model must expose one such member for each of Prima, Seconda, Terza and Quarta. Item templates
 * are produced by loader factories, which receive the template together with its surrounding
 * containers. Styles and converters are read from Application.Current.Resources, so those keys
 * must be registered before InitializeComponent runs.
 */
using AiForms.Layouts;
using BraneLio.Forms.CustomView;
using BraneLio.Forms.PopUpMvvm.GestioneVarianti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ImageButton = BraneLio.Forms.CustomView.ImageButton;

namespace BraneLio.Forms.PopUpMvvm.GestioneVarianti
{
    public partial class GestioneVariantiPopUpView : ContentView
    {
        /// <summary>
        /// Shared fill for every column grid made by CreateColumnGrid, in both the selection frame
        /// and the filter frame.
        /// </summary>
        private static readonly Color ColumnBackgroundColor = Color.FromHex("#F0F0F0");

        /// <summary>
        /// Main rows: header (Auto), tabs (35), frames (Star) and bottom bar (Auto). Each frame
        /// gets four columns in a horizontal stack, and the Quarta column is shown only while
        /// IsAbilitataQuartaVariante is true. The loaders passed in ignore their argument array and
        /// return CreateContent of a freshly built cell template. The bottom bar shows
        /// TotaleVarianti formatted with "{0:#,0}", so 12345 appears as "12,345" with the culture's
        /// group separator. IsConfermaVisible drives both the confirm button's visibility and its
        /// alert state.
        /// </summary>
        private void InitializeComponent()
        {
            var mainGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                RowSpacing = 0,
                BackgroundColor = Color.White
            };
            mainGrid.SetBinding(HeightRequestProperty, "HeightRequest");
            mainGrid.SetBinding(WidthRequestProperty, "WidthRequest");
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            mainGrid.Children.Add(CreateHeader());
            mainGrid.Children.Add(CreateTabs());

            var selezioneFrame = CreateFrame("IsActiveTabSelezione");
            var selezioneStack = new StackLayout { Spacing = 10, Orientation = StackOrientation.Horizontal };
            selezioneStack.Children.Add(CreateSelezioneColumn("Prima",
                values => CreateDescrizioneCellTemplate().CreateContent,
                selezioneStack, selezioneFrame, mainGrid));
            selezioneStack.Children.Add(CreateSelezioneColumn("Seconda",
                values => CreateDescrizioneCellTemplate().CreateContent,
                selezioneStack, selezioneFrame, mainGrid));
            selezioneStack.Children.Add(CreateSelezioneColumn("Terza",
                values => CreateDescrizioneCellTemplate().CreateContent,
                selezioneStack, selezioneFrame, mainGrid));
            var quartaSelezione = CreateSelezioneColumn("Quarta",
                values => CreateDescrizioneCellTemplate().CreateContent,
                selezioneStack, selezioneFrame, mainGrid);
            quartaSelezione.SetBinding(IsVisibleProperty, "IsAbilitataQuartaVariante");
            selezioneStack.Children.Add(quartaSelezione);
            selezioneFrame.Content = selezioneStack;
            mainGrid.Children.Add(selezioneFrame);

            var filtroFrame = CreateFrame("IsActiveTabFiltro");
            var filtroStack = new StackLayout { Spacing = 10, Orientation = StackOrientation.Horizontal };
            filtroStack.Children.Add(CreateFiltroColumn("Prima",
                values => CreateFiltroVariantiCellTemplate().CreateContent,
                filtroStack, filtroFrame, mainGrid));
            filtroStack.Children.Add(CreateFiltroColumn("Seconda",
                values => CreateFiltroVariantiCellTemplate().CreateContent,
                filtroStack, filtroFrame, mainGrid));
            filtroStack.Children.Add(CreateFiltroColumn("Terza",
                values => CreateFiltroVariantiCellTemplate().CreateContent,
                filtroStack, filtroFrame, mainGrid));
            var quartaFiltro = CreateFiltroColumn("Quarta",
                values => CreateFiltroVariantiCellTemplate().CreateContent,
                filtroStack, filtroFrame, mainGrid);
            quartaFiltro.SetBinding(IsVisibleProperty, "IsAbilitataQuartaVariante");
            filtroStack.Children.Add(quartaFiltro);
            filtroFrame.Content = filtroStack;
            mainGrid.Children.Add(filtroFrame);

            var bottomBar = new BottomBarPopUpView();
            Grid.SetRow(bottomBar, 3);
            bottomBar.SetBinding(BottomBarPopUpView.LabelTotaliTextProperty, new Binding("TotaleVarianti", stringFormat: "{0:#,0}"));
            bottomBar.SetBinding(BottomBarPopUpView.IsConfermaVisibleProperty, "IsConfermaVisible");
            bottomBar.SetBinding(BottomBarPopUpView.IsAlertConfermaProperty, "IsConfermaVisible");
            bottomBar.SetBinding(BottomBarPopUpView.ChiudiTextProperty, TranslateBinding("PopOverFooterView.lbChiudi"));
            bottomBar.SetBinding(BottomBarPopUpView.ConfermaTextProperty, TranslateBinding("PopOverFooterView.lbConferma"));
            bottomBar.SetBinding(BottomBarPopUpView.ChiudiCommandProperty, "CloseCommand");
            bottomBar.SetBinding(BottomBarPopUpView.ConfermaCommandProperty, "ConfirmCommand");
            mainGrid.Children.Add(bottomBar);

            Content = mainGrid;
        }

        private Grid CreateHeader()
        {
            var headerGrid = new Grid
            {
                RowSpacing = 0,
                Style = GetResource<Style>("backgroundHeaderAndFooterPopUp")
            };
            // Star weights 5:18:54:18:5 add up to 100, so the title gets 54% of the width and each
            // side cell gets 18%.
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(54, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            // A 40-unit row for the content, then a 1-unit row that holds no child added here.
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

            var titoloLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(titoloLabel, 0);
            Grid.SetColumn(titoloLabel, 2);
            titoloLabel.SetBinding(Label.TextProperty, TranslateBinding("GestioneVariantiPopUp.GestioneVarianti"));
            titoloLabel.Style = GetResource<Style>("labelTitoloPopUp");
            headerGrid.Children.Add(titoloLabel);

            // Shares cell (0,3) with the clear-filter button, so the two overlap; their own
            // IsVisible bindings decide which one shows. This group appears only on the selection
            // tab.
            var variantiGrid = new Grid { HorizontalOptions = LayoutOptions.End };
            Grid.SetRow(variantiGrid, 0);
            Grid.SetColumn(variantiGrid, 3);
            variantiGrid.SetBinding(IsVisibleProperty, "IsActiveTabSelezione");
            // Two fixed 25-unit columns hold the 25-unit buttons on either side of an auto-sized
            // label.
            variantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            variantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            variantiGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            // A 25-unit middle row between two star rows keeps the buttons and label vertically
            // centred.
            variantiGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            variantiGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            variantiGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var removeColumnButton = new ImageButton { HeightRequest = 25, WidthRequest = 25 };
            Grid.SetRow(removeColumnButton, 1);
            Grid.SetColumn(removeColumnButton, 0);
            // Enabled only while the fourth column is enabled, so removing applies only when the
            // Quarta column exists.
            removeColumnButton.SetBinding(ImageButton.IsAbilitatoProperty, "IsAbilitataQuartaVariante");
            removeColumnButton.SetBinding(ImageButton.TapCommandProperty, "RemoveColumnCommand");
            removeColumnButton.SetValue(ImageButton.EnabledSourceProperty, "minus_black_128.png");
            removeColumnButton.SetValue(ImageButton.DisabledSourceProperty, "minus_gray_128.png");
            variantiGrid.Children.Add(removeColumnButton);

            var addColumnButton = new ImageButton { HeightRequest = 25, WidthRequest = 25 };
            Grid.SetRow(addColumnButton, 1);
            Grid.SetColumn(addColumnButton, 2);
            // Uses the same flag as the remove button, passed through the BoolToNotBool converter.
            addColumnButton.SetBinding(ImageButton.IsAbilitatoProperty,
                new Binding("IsAbilitataQuartaVariante", converter: GetResource<IValueConverter>("BoolToNotBool")));
            addColumnButton.SetBinding(ImageButton.TapCommandProperty, "AddColumnCommand");
            addColumnButton.SetValue(ImageButton.EnabledSourceProperty, "plus_black_128.png");
            addColumnButton.SetValue(ImageButton.DisabledSourceProperty, "plus_gray_128.png");
            variantiGrid.Children.Add(addColumnButton);

            var variantiLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(variantiLabel, 1);
            Grid.SetColumn(variantiLabel, 1);
            variantiLabel.SetBinding(Label.TextProperty, TranslateBinding("GestioneVariantiPopUp.Varianti"));
            variantiLabel.Style = GetResource<Style>("labelNera14(T)");
            variantiGrid.Children.Add(variantiLabel);

            headerGrid.Children.Add(variantiGrid);

            // Occupies the same cell as the add/remove group; IsVisibleClearFilters alone controls
            // whether it shows.
            var clearFilterButton = new Button
            {
                Margin = new Thickness(5),
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                TextColor = Color.FromHex("#093D6B"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(clearFilterButton, 0);
            Grid.SetColumn(clearFilterButton, 3);
            clearFilterButton.SetBinding(Button.TextProperty, TranslateBinding("GestioneVariantiPopUp.PulisciFiltro"));
            clearFilterButton.SetBinding(IsVisibleProperty, "IsVisibleClearFilters");
            clearFilterButton.SetBinding(Button.CommandProperty, "ClearFilterCommand");
            headerGrid.Children.Add(clearFilterButton);

            return headerGrid;
        }

        /// <summary>
        /// Placed in main row 1. The 1:8:1 star columns centre a tab strip that is 80% of the
        /// width.
        /// </summary>
        private Grid CreateTabs()
        {
            var tabsGrid = new Grid { Margin = new Thickness(0, 5, 0, 0) };
            Grid.SetRow(tabsGrid, 1);
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var tabsStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetColumn(tabsStack, 1);

            // Both tabs expand and ask for the same oversized width, so the stack sizes them alike
            // rather than by the length of their text.
            var selezioneTab = new TabButtonView { HorizontalOptions = LayoutOptions.FillAndExpand, WidthRequest = 9999 };
            selezioneTab.SetBinding(TabButtonView.TextProperty, TranslateBinding("GestioneVariantiPopUp.Selezione"));
            selezioneTab.SetBinding(TabButtonView.IsActiveProperty, "IsActiveTabSelezione");
            selezioneTab.SetBinding(TabButtonView.ButtonTapCommandProperty, "SetTabSelezioneCommand");
            tabsStack.Children.Add(selezioneTab);

            var filtroTab = new TabButtonView { HorizontalOptions = LayoutOptions.FillAndExpand, WidthRequest = 9999 };
            filtroTab.SetBinding(TabButtonView.TextProperty, TranslateBinding("GestioneVariantiPopUp.Filtro"));
            filtroTab.SetBinding(TabButtonView.IsActiveProperty, "IsActiveTabFiltro");
            filtroTab.SetBinding(TabButtonView.ButtonTapCommandProperty, "SetTabFiltroCommand");
            tabsStack.Children.Add(filtroTab);

            tabsGrid.Children.Add(tabsStack);
            return tabsGrid;
        }

        /// <summary>
        /// Both frames are put in main row 2, so only the visibility path separates them. If both
        /// flags were true, the frames would overlap.
        /// </summary>
        private static Frame CreateFrame(string isVisiblePath)
        {
            var frame = new Frame
            {
                BackgroundColor = Color.Gray,
                BorderColor = Color.Black,
                Padding = new Thickness(10),
                Margin = new Thickness(10)
            };
            Grid.SetRow(frame, 2);
            frame.SetBinding(IsVisibleProperty, isVisiblePath);
            return frame;
        }

        /// <summary>
        /// Paths are built from the column name. For example, "Seconda" gives
        /// IsSelectedSecondaVariante, SecondaVariante.Descrizione and SelectSecondaColonnaCommand.
        /// The move buttons sit in the Auto columns on either side of the tab.
        /// </summary>
        private Grid CreateSelezioneColumn(string variante, Func<object[], Func<object>> createTemplateLoader, StackLayout stack, Frame frame, Grid mainGrid)
        {
            var columnGrid = CreateColumnGrid();

            var headerGrid = new Grid { Margin = new Thickness(0, 5) };
            Grid.SetRow(headerGrid, 0);
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var varianteTab = new TabButtonView();
            Grid.SetColumn(varianteTab, 1);
            varianteTab.SetBinding(TabButtonView.IsActiveProperty, "IsSelected" + variante + "Variante");
            varianteTab.SetBinding(TabButtonView.TextProperty, variante + "Variante.Descrizione");
            varianteTab.SetBinding(TabButtonView.ButtonTapCommandProperty, "Select" + variante + "ColonnaCommand");
            headerGrid.Children.Add(varianteTab);

            headerGrid.Children.Add(CreateSpostamentoButton(0, variante, "IsAbilitatoSpostamentoSinistra", "SwitchVarianteSinistraCommand", "caretleft"));
            headerGrid.Children.Add(CreateSpostamentoButton(2, variante, "IsAbilitatoSpostamentoDestra", "SwitchVarianteDestraCommand", "caretright"));

            columnGrid.Children.Add(headerGrid);

            // The items source and selected-item paths are fixed rather than built from the column
            // name. All four lists therefore show the same collection and share one selection, and
            // only the selected column's list is visible.
            var variantiList = new ListView
            {
                Margin = new Thickness(5),
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = false
            };
            Grid.SetRow(variantiList, 1);
            variantiList.SetBinding(ListView.ItemsSourceProperty, "ListaVariabiliSelezionabili");
            variantiList.SetBinding(ListView.SelectedItemProperty, "SelectedVariante");
            variantiList.SetBinding(IsVisibleProperty, "IsSelected" + variante + "Variante");

            // The template is created before its loader so that it can be passed to the factory.
            // Array order: template, list, column grid, stack, frame, main grid, view.
            var itemTemplate = new DataTemplate();
            ((IDataTemplate)itemTemplate).LoadTemplate = createTemplateLoader(
                new object[] { itemTemplate, variantiList, columnGrid, stack, frame, mainGrid, this });
            variantiList.ItemTemplate = itemTemplate;
            columnGrid.Children.Add(variantiList);

            return columnGrid;
        }

        /// <summary>
        /// Image names are built from the prefix: "caretleft" gives caretleft_black_320.png when
        /// enabled and caretleft_gray_320.png when disabled. The enable flag and the command are
        /// the same for every column; only visibility follows the column's selection.
        /// </summary>
        private static ImageButton CreateSpostamentoButton(int column, string variante, string isAbilitatoPath, string commandPath, string imagePrefix)
        {
            var button = new ImageButton
            {
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 35,
                WidthRequest = 35
            };
            Grid.SetColumn(button, column);
            button.SetBinding(ImageButton.IsAbilitatoProperty, isAbilitatoPath);
            button.SetBinding(IsVisibleProperty, "IsSelected" + variante + "Variante");
            button.SetBinding(ImageButton.TapCommandProperty, commandPath);
            button.SetValue(ImageButton.EnabledSourceProperty, imagePrefix + "_black_320.png");
            button.SetValue(ImageButton.DisabledSourceProperty, imagePrefix + "_gray_320.png");
            return button;
        }

        /// <summary>
        /// Like the selection column but without move buttons. The tab fills row 0 directly, and
        /// the values scroll in row 1.
        /// </summary>
        private Grid CreateFiltroColumn(string variante, Func<object[], Func<object>> createTemplateLoader, StackLayout stack, Frame frame, Grid mainGrid)
        {
            var columnGrid = CreateColumnGrid();

            var varianteTab = new TabButtonView { Margin = new Thickness(5) };
            Grid.SetRow(varianteTab, 0);
            varianteTab.SetBinding(TabButtonView.IsActiveProperty, "IsSelected" + variante + "Variante");
            varianteTab.SetBinding(TabButtonView.TextProperty, variante + "Variante.Descrizione");
            varianteTab.SetBinding(TabButtonView.ButtonTapCommandProperty, "Select" + variante + "ColonnaCommand");
            columnGrid.Children.Add(varianteTab);

            var valoriScroll = new ScrollView { Margin = new Thickness(5) };
            Grid.SetRow(valoriScroll, 1);

            var valoriStack = new RepeatableStack();
            // Each column reads its own collection, for example "TerzaVarianteValueCollection".
            // This list is not hidden when the column is unselected.
            valoriStack.SetBinding(RepeatableStack.ItemsSourceProperty, variante + "VarianteValueCollection");

            // This array has the ScrollView at index 2, so every element from the column grid
            // onward sits one position later than in the selection array.
            var itemTemplate = new DataTemplate();
            ((IDataTemplate)itemTemplate).LoadTemplate = createTemplateLoader(
                new object[] { itemTemplate, valoriStack, valoriScroll, columnGrid, stack, frame, mainGrid, this });
            valoriStack.SetValue(RepeatableStack.ItemTemplateProperty, itemTemplate);

            valoriScroll.Content = valoriStack;
            columnGrid.Children.Add(valoriScroll);

            return columnGrid;
        }

        /// <summary>
        /// A fixed 75-unit header row and a star body row. The 9999 width request gives every
        /// column the same oversized request, so the horizontal stack treats the columns alike.
        /// </summary>
        private static Grid CreateColumnGrid()
        {
            var columnGrid = new Grid
            {
                BackgroundColor = ColumnBackgroundColor,
                WidthRequest = 9999
            };
            columnGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(75) });
            columnGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            return columnGrid;
        }

        /// <summary>
        /// Binds to the whole BindingContext (".") and passes the key as converter parameter. The
        /// TranslateConverter resource turns the key into text, for example
        /// "PopOverFooterView.lbChiudi" for the close label.
        /// </summary>
        private static Binding TranslateBinding(string key)
        {
            return new Binding(".", converter: GetResource<IValueConverter>("TranslateConverter"), converterParameter: key);
        }

        /// <summary>
        /// A direct indexer and cast: a missing key throws KeyNotFoundException, and a value of
        /// another type throws InvalidCastException.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }
    }
}

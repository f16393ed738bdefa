/*
 * Builds the gift popup's view tree in code, binding every value and command to the inherited
 * BindingContext and pulling styles and converters from application resources.
 */
using BraneLio.Forms.CustomRenderer;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Behaviors;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.PopUpMvvm
{
    public partial class OmaggioArticoloPopUpView : ContentView
    {
        /// <summary>
        /// Looks up an application-wide resource by key and casts it to T.
        /// </summary>
        private static T Resource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private static Binding Translate(string key)
        {
            // Binds to the whole BindingContext; the translate converter gets the text key as its
            // parameter.
            return new Binding(".", converter: Resource<IValueConverter>("TranslateConverter"), converterParameter: key);
        }

        /// <summary>
        /// The gift grid and the description grid share content row 1, shown by opposite values of
        /// IsSoloDescrizioneAggiuntiva.
        /// </summary>
        private void InitializeComponent()
        {
            var rootGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                RowSpacing = 0,
                BackgroundColor = Color.White
            };
            rootGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("HeightRequest"));
            rootGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding("WidthRequest"));
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var topBar = new TopBarPopUpView();
            Grid.SetRow(topBar, 0);
            topBar.SetBinding(TopBarPopUpView.TitleTextProperty, new Binding("TitlePopUp"));
            rootGrid.Children.Add(topBar);

            var scrollView = new ScrollView { Margin = new Thickness(10) };
            Grid.SetRow(scrollView, 1);

            var contentGrid = new Grid();
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Article header
            var headerGrid = new Grid { Margin = new Thickness(0), RowSpacing = 0 };
            Grid.SetRow(headerGrid, 0);
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.65, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.35, GridUnitType.Star) });

            var articleGrid = new Grid();
            Grid.SetRow(articleGrid, 0);
            Grid.SetColumn(articleGrid, 0);
            Grid.SetColumnSpan(articleGrid, 2);
            articleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.51, GridUnitType.Star) });
            articleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.17, GridUnitType.Star) });
            articleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.06, GridUnitType.Star) });
            articleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.02, GridUnitType.Star) });
            articleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.16, GridUnitType.Star) });
            articleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.08, GridUnitType.Star) });
            articleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            articleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });

            var codeLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            Grid.SetRow(codeLabel, 0);
            Grid.SetColumn(codeLabel, 0);
            codeLabel.SetBinding(Label.TextProperty, new Binding("RigaOrdine.art.Codice"));
            codeLabel.Style = Resource<Style>("labelNera12B(T)");
            articleGrid.Children.Add(codeLabel);

            var descriptionLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            Grid.SetRow(descriptionLabel, 1);
            Grid.SetColumn(descriptionLabel, 0);
            Grid.SetColumnSpan(descriptionLabel, 6);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("RigaOrdine.art.Descrizione"));
            descriptionLabel.Style = Resource<Style>("labelNera12B(T)");
            articleGrid.Children.Add(descriptionLabel);

            var unitLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(unitLabel, 0);
            Grid.SetColumn(unitLabel, 2);
            unitLabel.SetBinding(Label.TextProperty, new Binding("RigaOrdine.art.UM"));
            unitLabel.Style = Resource<Style>("labelNera12(T)");
            articleGrid.Children.Add(unitLabel);

            var availabilityImage = new Image { Aspect = Aspect.AspectFit };
            Grid.SetRow(availabilityImage, 0);
            Grid.SetColumn(availabilityImage, 3);
            availabilityImage.SetBinding(Image.SourceProperty, new Binding("ImmagineDisponibilita"));
            availabilityImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSemaforoDisponibilitaVisible"));
            articleGrid.Children.Add(availabilityImage);

            var availabilityLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(availabilityLabel, 0);
            Grid.SetColumn(availabilityLabel, 4);
            availabilityLabel.SetBinding(Label.TextProperty, new Binding("RigaOrdine.Disponibilita"));
            availabilityLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDisponibilitaVisible"));
            availabilityLabel.Style = Resource<Style>("labelNera12(T)");
            articleGrid.Children.Add(availabilityLabel);

            var promoButton = new Button { BorderWidth = 0 };
            Grid.SetRow(promoButton, 0);
            Grid.SetColumn(promoButton, 1);
            promoButton.SetBinding(Button.TextProperty, Translate("OmaggioArticoloPopUp.Promo"));
            promoButton.SetBinding(Button.CommandProperty, new Binding("SetPromo"));
            promoButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRigaPromozionabile"));
            promoButton.Style = Resource<Style>("buttonNoBorder(Rosso12B)");
            articleGrid.Children.Add(promoButton);

            headerGrid.Children.Add(articleGrid);

            // Prices
            var priceGrid = new Grid { RowSpacing = 0, Margin = new Thickness(0, 5) };
            Grid.SetRow(priceGrid, 1);
            Grid.SetColumn(priceGrid, 0);
            priceGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(23) });
            priceGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });

            var grossPriceButton = new Button
            {
                InputTransparent = true,
                FontSize = 10,
                BorderRadius = 0,
                BackgroundColor = Color.White,
                BorderColor = Color.Gray
            };
            Grid.SetRow(grossPriceButton, 0);
            Grid.SetColumn(grossPriceButton, 0);
            grossPriceButton.SetBinding(Button.TextProperty, new Binding("RigaOrdine.PrezzaturaImputata.PrezzoInValutaFormatted"));
            priceGrid.Children.Add(grossPriceButton);

            var grossPriceLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            Grid.SetRow(grossPriceLabel, 1);
            Grid.SetColumn(grossPriceLabel, 0);
            grossPriceLabel.SetBinding(Label.TextProperty, Translate("OmaggioArticoloPopUp.PrezzoLordo"));
            grossPriceLabel.Style = Resource<Style>("labelStatistica10NB");
            priceGrid.Children.Add(grossPriceLabel);

            var discountsButton = new Button();
            Grid.SetRow(discountsButton, 0);
            Grid.SetColumn(discountsButton, 1);
            discountsButton.SetBinding(Button.TextProperty, new Binding("RigaOrdine.PrezzaturaImputata.ScontiORicariche.GrigliaScontiAsString"));
            discountsButton.SetBinding(Button.CommandProperty, new Binding("ScontiCommand"));
            discountsButton.SetBinding(VisualElement.StyleProperty, new Binding("IsScontoAttivo", converter: Resource<IValueConverter>("BoolToStyleScontoAttivo")));
            priceGrid.Children.Add(discountsButton);

            var discountsLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            Grid.SetRow(discountsLabel, 1);
            Grid.SetColumn(discountsLabel, 1);
            discountsLabel.SetBinding(Label.TextProperty, Translate("OmaggioArticoloPopUp.Sconti"));
            discountsLabel.Style = Resource<Style>("labelStatistica10NB");
            priceGrid.Children.Add(discountsLabel);

            var netPriceButton = new Button
            {
                InputTransparent = true,
                FontSize = 10,
                BorderRadius = 0,
                BackgroundColor = Color.White,
                BorderColor = Color.Gray
            };
            Grid.SetRow(netPriceButton, 0);
            Grid.SetColumn(netPriceButton, 2);
            netPriceButton.SetBinding(Button.TextProperty, new Binding("RigaOrdine.PrezzaturaImputata.PrezzoNettoFormatted"));
            priceGrid.Children.Add(netPriceButton);

            var netPriceLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            Grid.SetRow(netPriceLabel, 1);
            Grid.SetColumn(netPriceLabel, 2);
            netPriceLabel.SetBinding(Label.TextProperty, Translate("OmaggioArticoloPopUp.PrezzoNetto"));
            netPriceLabel.Style = Resource<Style>("labelStatistica10NB");
            priceGrid.Children.Add(netPriceLabel);

            var lineValueButton = new Button
            {
                InputTransparent = true,
                FontSize = 10,
                BorderRadius = 0,
                BackgroundColor = Color.White,
                BorderColor = Color.Gray
            };
            Grid.SetRow(lineValueButton, 0);
            Grid.SetColumn(lineValueButton, 3);
            lineValueButton.SetBinding(Button.TextProperty, new Binding("ValoreRiga", stringFormat: "{0:N2}"));
            priceGrid.Children.Add(lineValueButton);

            var lineValueLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            Grid.SetRow(lineValueLabel, 1);
            Grid.SetColumn(lineValueLabel, 3);
            lineValueLabel.SetBinding(Label.TextProperty, Translate("OmaggioArticoloPopUp.ValoreRiga"));
            lineValueLabel.Style = Resource<Style>("labelStatistica10NB");
            priceGrid.Children.Add(lineValueLabel);

            headerGrid.Children.Add(priceGrid);

            // Quantity
            var quantityGrid = new Grid { Margin = new Thickness(0, 5) };
            Grid.SetRow(quantityGrid, 1);
            Grid.SetColumn(quantityGrid, 1);

            var editableQuantityGrid = new Grid { Padding = new Thickness(0), Margin = new Thickness(0) };
            editableQuantityGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOmaggioApplicato", converter: Resource<IValueConverter>("BoolToNotBool")));

            var quantityControlsGrid = new Grid();
            quantityControlsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPrezzaturaMancante", converter: Resource<IValueConverter>("BoolToNotBool")));
            quantityControlsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.27, GridUnitType.Star) });
            quantityControlsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.46, GridUnitType.Star) });
            quantityControlsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.27, GridUnitType.Star) });
            quantityControlsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(23) });
            quantityControlsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });

            var minusGrid = new Grid();
            Grid.SetRow(minusGrid, 0);
            Grid.SetColumn(minusGrid, 0);
            minusGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMenoVisible"));
            var minusButton = new Button
            {
                BorderWidth = 0,
                BorderColor = Color.Transparent,
                BackgroundColor = Color.Transparent
            };
            minusButton.SetBinding(Button.CommandProperty, new Binding("Meno"));
            minusGrid.Children.Add(minusButton);
            minusGrid.Children.Add(new Image
            {
                Source = "minus_black_128.png",
                Aspect = Aspect.AspectFit,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(5)
            });
            quantityControlsGrid.Children.Add(minusGrid);

            var plusGrid = new Grid();
            Grid.SetRow(plusGrid, 0);
            Grid.SetColumn(plusGrid, 2);
            plusGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPiuVisible"));
            var plusButton = new Button
            {
                BorderWidth = 0,
                BorderColor = Color.Transparent,
                BackgroundColor = Color.Transparent
            };
            plusButton.SetBinding(Button.CommandProperty, new Binding("Piu"));
            plusGrid.Children.Add(plusButton);
            plusGrid.Children.Add(new Image
            {
                Source = "plus_black_128.png",
                Aspect = Aspect.AspectFit,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(5)
            });
            quantityControlsGrid.Children.Add(plusGrid);

            var sizeColorGrid = new Grid();
            Grid.SetRow(sizeColorGrid, 0);
            Grid.SetColumn(sizeColorGrid, 2);
            Grid.SetRowSpan(sizeColorGrid, 2);
            sizeColorGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRigaOrdineGestioneTagliaColore"));
            var sizeColorButton = new Button
            {
                BorderWidth = 0,
                BorderColor = Color.Transparent,
                BackgroundColor = Color.Transparent
            };
            sizeColorButton.SetBinding(Button.CommandProperty, new Binding("TagliaColore"));
            sizeColorGrid.Children.Add(sizeColorButton);
            sizeColorGrid.Children.Add(new Image
            {
                Source = "tagliacolore_color_214.png",
                Aspect = Aspect.AspectFit,
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.Center
            });
            quantityControlsGrid.Children.Add(sizeColorGrid);

            var quantityButton = new Button();
            Grid.SetRow(quantityButton, 0);
            Grid.SetColumn(quantityButton, 1);
            quantityButton.SetBinding(Button.TextProperty, new Binding("RigaOrdine.QuantitaImputata"));
            quantityButton.SetBinding(Button.CommandProperty, new Binding("ImballiCommand"));
            quantityButton.Style = Resource<Style>("buttonBorderAzzText14NB(T)");
            quantityControlsGrid.Children.Add(quantityButton);

            var quantityLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            Grid.SetRow(quantityLabel, 1);
            Grid.SetColumn(quantityLabel, 0);
            Grid.SetColumnSpan(quantityLabel, 3);
            quantityLabel.SetBinding(Label.TextProperty, new Binding("LabelQuantita"));
            quantityLabel.SetBinding(VisualElement.StyleProperty, new Binding("IsStatoArticoloEccezione", converter: Resource<IValueConverter>("BoolToStyleLabelQuantita")));
            quantityControlsGrid.Children.Add(quantityLabel);

            editableQuantityGrid.Children.Add(quantityControlsGrid);

            var missingPriceLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            missingPriceLabel.SetBinding(Label.TextProperty, Translate("OmaggioArticoloPopUp.MancaPrezzatura"));
            missingPriceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPrezzaturaMancante"));
            missingPriceLabel.Style = Resource<Style>("labelRossaPiccola");
            editableQuantityGrid.Children.Add(missingPriceLabel);

            quantityGrid.Children.Add(editableQuantityGrid);

            var giftBadgeButton = new Button
            {
                Text = "Omaggio",
                VerticalOptions = LayoutOptions.Start,
                InputTransparent = true
            };
            giftBadgeButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOmaggioApplicato"));
            giftBadgeButton.Style = Resource<Style>("buttonBorderRossoBackgroundRosso(Bianco12B)");
            quantityGrid.Children.Add(giftBadgeButton);

            headerGrid.Children.Add(quantityGrid);
            contentGrid.Children.Add(headerGrid);

            // Gift section
            var giftGrid = new Grid();
            Grid.SetRow(giftGrid, 1);
            giftGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSoloDescrizioneAggiuntiva", converter: Resource<IValueConverter>("BoolToNotBool")));
            giftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            giftGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            giftGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var giftFrame = new FrameExtended();
            Grid.SetRow(giftFrame, 0);
            giftFrame.SetValue(FrameExtended.BorderColorProperty, Color.Black);
            giftFrame.SetValue(FrameExtended.RealBackgroundColorProperty, Color.White);

            var giftFrameGrid = new Grid
            {
                Padding = new Thickness(10, 20, 10, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            giftFrameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.05, GridUnitType.Star) });
            giftFrameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.15, GridUnitType.Star) });
            giftFrameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.40, GridUnitType.Star) });
            giftFrameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.10, GridUnitType.Star) });
            giftFrameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.30, GridUnitType.Star) });
            giftFrameGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            var giftSwitch = new Switch();
            Grid.SetRow(giftSwitch, 0);
            Grid.SetColumn(giftSwitch, 1);
            giftSwitch.SetBinding(Switch.IsToggledProperty, new Binding("IsOmaggioApplicato", BindingMode.TwoWay));
            giftFrameGrid.Children.Add(giftSwitch);

            var giftLabel = new Label { VerticalOptions = LayoutOptions.CenterAndExpand };
            Grid.SetRow(giftLabel, 0);
            Grid.SetColumn(giftLabel, 2);
            giftLabel.SetBinding(Label.TextProperty, new Binding("LabelOmaggioApplicato"));
            giftLabel.Style = Resource<Style>("labelNera12B(T)");
            giftFrameGrid.Children.Add(giftLabel);

            var giftQuantityGrid = new Grid();
            Grid.SetRow(giftQuantityGrid, 0);
            Grid.SetColumn(giftQuantityGrid, 4);
            giftQuantityGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOmaggioApplicato"));
            giftQuantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            giftQuantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            giftQuantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            giftQuantityGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            giftQuantityGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15) });

            var giftMinusButton = new Button
            {
                CornerRadius = 0,
                BorderWidth = 0,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 50
            };
            Grid.SetRow(giftMinusButton, 0);
            Grid.SetColumn(giftMinusButton, 0);
            giftMinusButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMenoVisible"));
            giftMinusButton.SetBinding(Button.CommandProperty, new Binding("Meno"));
            giftQuantityGrid.Children.Add(giftMinusButton);

            var giftMinusImage = new Image
            {
                Source = "minus_black_128.png",
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                InputTransparent = true
            };
            Grid.SetRow(giftMinusImage, 0);
            Grid.SetColumn(giftMinusImage, 0);
            giftMinusImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMenoVisible"));
            giftQuantityGrid.Children.Add(giftMinusImage);

            var giftQuantityButton = new Button
            {
                CornerRadius = 5,
                FontSize = 14
            };
            Grid.SetRow(giftQuantityButton, 0);
            Grid.SetColumn(giftQuantityButton, 1);
            giftQuantityButton.SetBinding(Button.TextProperty, new Binding("RigaOrdine.QuantitaImputata"));
            giftQuantityButton.SetBinding(Button.BorderWidthProperty, new Binding("RigaOrdine.QuantitaImputata", converter: Resource<IValueConverter>("NumberTo1Or4")));
            giftQuantityButton.SetBinding(Button.BorderColorProperty, new Binding("RigaOrdine.QuantitaImputata", converter: Resource<IValueConverter>("NumberToBlackOr00A9E4")));
            giftQuantityGrid.Children.Add(giftQuantityButton);

            var giftQuantityLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
            Grid.SetRow(giftQuantityLabel, 1);
            Grid.SetColumn(giftQuantityLabel, 1);
            giftQuantityLabel.SetBinding(Label.TextProperty, new Binding("LabelQuantita"));
            giftQuantityLabel.SetBinding(VisualElement.StyleProperty, new Binding("IsStatoArticoloEccezione", converter: Resource<IValueConverter>("BoolToStyleLabelQuantita")));
            giftQuantityGrid.Children.Add(giftQuantityLabel);

            var giftPlusButton = new Button
            {
                CornerRadius = 0,
                BorderWidth = 0,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 50
            };
            Grid.SetRow(giftPlusButton, 0);
            Grid.SetColumn(giftPlusButton, 2);
            giftPlusButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPiuVisible"));
            giftPlusButton.SetBinding(Button.CommandProperty, new Binding("Piu"));
            giftQuantityGrid.Children.Add(giftPlusButton);

            var giftPlusImage = new Image
            {
                Source = "plus_black_128.png",
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                InputTransparent = true
            };
            Grid.SetRow(giftPlusImage, 0);
            Grid.SetColumn(giftPlusImage, 2);
            giftPlusImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPiuVisible"));
            giftQuantityGrid.Children.Add(giftPlusImage);

            giftFrameGrid.Children.Add(giftQuantityGrid);
            giftFrame.Content = giftFrameGrid;
            giftGrid.Children.Add(giftFrame);

            var reasonLabel = new Label();
            Grid.SetRow(reasonLabel, 1);
            reasonLabel.SetBinding(Label.TextProperty, Translate("OmaggioArticoloPopUp.MotivoDellOmaggio"));
            reasonLabel.Style = Resource<Style>("labelNera12B(T)");
            giftGrid.Children.Add(reasonLabel);

            var reasonFrame = new FrameExtended { HeightRequest = 100 };
            Grid.SetRow(reasonFrame, 2);
            reasonFrame.SetValue(FrameExtended.BorderColorProperty, Color.Black);
            reasonFrame.SetValue(FrameExtended.RealBackgroundColorProperty, Color.White);

            var reasonEditor = new Editor { TextColor = Color.Black };
            reasonEditor.SetBinding(Editor.TextProperty, new Binding("DescrizioneAggiuntive", BindingMode.TwoWay));
            reasonEditor.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsOmaggioApplicato"));
            var reasonValidation = new EditorValidationBehavior();
            reasonValidation.SetValue(EditorValidationBehavior.MaxStringLenghtProperty, 250);
            reasonValidation.SetValue(EditorValidationBehavior.IsNumericValidationProperty, false);
            reasonEditor.Behaviors.Add(reasonValidation);
            reasonFrame.Content = reasonEditor;
            giftGrid.Children.Add(reasonFrame);

            contentGrid.Children.Add(giftGrid);

            // Additional description only
            var descriptionGrid = new Grid();
            Grid.SetRow(descriptionGrid, 1);
            descriptionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSoloDescrizioneAggiuntiva"));
            descriptionGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            descriptionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var additionalDescriptionLabel = new Label();
            Grid.SetRow(additionalDescriptionLabel, 0);
            additionalDescriptionLabel.SetBinding(Label.TextProperty, Translate("OmaggioArticoloPopUp.DescrizioneAggiuntiva"));
            additionalDescriptionLabel.Style = Resource<Style>("labelNera12B(T)");
            descriptionGrid.Children.Add(additionalDescriptionLabel);

            var descriptionFrame = new FrameExtended { HeightRequest = 100 };
            Grid.SetRow(descriptionFrame, 1);
            descriptionFrame.SetValue(FrameExtended.BorderColorProperty, Color.Black);
            descriptionFrame.SetValue(FrameExtended.RealBackgroundColorProperty, Color.White);

            var descriptionEditor = new Editor { TextColor = Color.Black };
            descriptionEditor.SetBinding(Editor.TextProperty, new Binding("DescrizioneAggiuntive", BindingMode.TwoWay));
            descriptionEditor.SetBinding(VisualElement.IsEnabledProperty, new Binding("RigaOrdine.QuantitaImputata", converter: Resource<IValueConverter>("IsGreaterThan0")));
            var descriptionValidation = new EditorValidationBehavior();
            descriptionValidation.SetValue(EditorValidationBehavior.MaxStringLenghtProperty, 250);
            descriptionValidation.SetValue(EditorValidationBehavior.IsNumericValidationProperty, false);
            descriptionEditor.Behaviors.Add(descriptionValidation);
            descriptionFrame.Content = descriptionEditor;
            descriptionGrid.Children.Add(descriptionFrame);

            contentGrid.Children.Add(descriptionGrid);

            scrollView.Content = contentGrid;
            rootGrid.Children.Add(scrollView);

            var bottomBar = new BottomBarPopUpView();
            Grid.SetRow(bottomBar, 2);
            bottomBar.SetBinding(BottomBarPopUpView.IsConfermaVisibleProperty, new Binding("IsConfermaVisible"));
            bottomBar.SetBinding(BottomBarPopUpView.ChiudiTextProperty, Translate("OmaggioArticoloPopUp.Chiudi"));
            bottomBar.SetBinding(BottomBarPopUpView.ChiudiCommandProperty, new Binding("CloseCommand"));
            bottomBar.SetBinding(BottomBarPopUpView.ConfermaTextProperty, new Binding("LabelConferma"));
            bottomBar.SetBinding(BottomBarPopUpView.ConfermaCommandProperty, new Binding("ConfirmCommand"));
            rootGrid.Children.Add(bottomBar);

            Content = rootGrid;
        }
    }
}

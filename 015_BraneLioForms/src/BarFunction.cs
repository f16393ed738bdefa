/*
 * Builds one entry of a lateral menu bar as a horizontal StackLayout and keeps its look in step
 * with the shared lateral panel. The MainFunction constructor makes a header button inside two
 * rounded borders, plus a side panel with one button for each visible sub-function. The Function
 * constructor makes a single compact button and a description grid filled from the function's
 * texts. The stato setter sets child visibility and button text from panel state read through
 * MasterContent.GetMasterContent.lateralPanel and LateralPanel.statoPreferitoAperto. The Set*Color
 * methods restyle the borders, and the click handlers change panel selection and state, then call
 * RebuilColorMainFunction and SetScroll.
 */
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    /// <summary>
    /// Which members are filled depends on the constructor used, so callers must not assume that
    /// button, roundedcontrolmb, content1, content2 or ListMyMBButtons are present on every
    /// instance.
    /// </summary>
    public class BarFunction : StackLayout
    {
        //Non  visibile
        public bool _ledOn = false;
        public bool _ledOn2 = false;
        /// <summary>
        /// Holds the value stato had before its most recent assignment, including assignments that
        /// leave the value unchanged.
        /// </summary>
        public int statoPrecedente { get; set; }
        public int stato
        {
            get
            {
                return _stato;
            }
            set
            {
                // The old value is saved before the overwrite, so statoPrecedente always lags
                // stato by exactly one assignment.
                statoPrecedente = _stato;
                _stato = value;
                if (content2 != null)
                {
                    // The side panel shows only when this bar is maximized and either it is the
                    // panel's selected bar or the panel's statoMenuAperto flag is set; any other
                    // state hides it.
                    content2.IsVisible = (stato == (int)LeftBarState.LeftBarMax && MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected == this)
                        || (stato == (int)LeftBarState.LeftBarMax && MasterContent.GetMasterContent.lateralPanel.statoMenuAperto);
                }
                if (content1 != null)
                {
                    // The loop starts at index 1, so child 0 is never toggled; in the MainFunction
                    // constructor that child is the header border rb, which therefore stays
                    // visible.
                    for (int i = 1; i < content1.Children.Count; i++)
                    {
                        content1.Children[i].IsVisible = stato == (int)LeftBarState.LeftBarNormal || (stato == (int)LeftBarState.LeftBarMax && !MasterContent.GetMasterContent.lateralPanel.statoMenuAperto);
                    }
                }
                if (content2 != null)
                {
                    // In the MainFunction constructor content2 holds only contentMF at index 0, so
                    // the loop body does not run unless more children are added later.
                    for (int i = 1; i < content2.Children.Count; i++)
                    {
                        content2.Children[i].IsVisible = stato == (int)LeftBarState.LeftBarNormal || (stato == (int)LeftBarState.LeftBarMax && !MasterContent.GetMasterContent.lateralPanel.statoMenuAperto);
                    }
                }
                // button stays null on instances built with the parameterless constructor, which
                // is why the check is needed.
                if (button != null)
                {
                    button.ShowText = value == 2 || LateralPanel.statoPreferitoAperto;
                }
                // ListMyMBButtons is created only by the MainFunction constructor, so
                // Function-built and placeholder instances skip this block.
                if (ListMyMBButtons != null && ListMyMBButtons.Count > 0)
                {
                    foreach (MyMButton b in ListMyMBButtons)
                    {
                        b.ShowText = value == 2 || LateralPanel.statoPreferitoAperto;
                    }
                }
            }
        }
        /// <summary>
        /// Requires roundedcontrol, roundedcontrolmb and button to be set, which happens only with
        /// the MainFunction constructor; the same precondition holds for SetMainColorVuoto and
        /// SetMainColorNonVuoto.
        /// </summary>
        public void SetMainColorMenuAperto()
        {
            roundedcontrol.BackgroundColor = Color.Transparent;
            roundedcontrol.BorderLineColor = Color.FromHex("5");
            roundedcontrol.BorderSize = 0;
            roundedcontrol.FillBorder = true;
            button.lbTitle.FontAttributes = FontAttributes.None;

            roundedcontrolmb.BackgroundColor = Color.Black;
            roundedcontrolmb.BorderLineColor = Color.FromHex("555555");
            roundedcontrolmb.BorderSize = 5;
            roundedcontrolmb.FillBorder = true;
        }
     
        /// <summary>
        /// Differs from SetMainColorNonVuoto in roundedcontrol's background and in both border
        /// sizes, 0 and 5 here against 4 and 4 there.
        /// </summary>
        public void SetMainColorVuoto()
        {
            roundedcontrol.BackgroundColor = Color.Black;
            roundedcontrol.BorderLineColor = Color.FromHex("555555");
            roundedcontrol.BorderSize = 0;
            roundedcontrol.FillBorder = true;
            button.lbTitle.FontAttributes = FontAttributes.None;



            roundedcontrolmb.BackgroundColor = Color.Black;
            roundedcontrolmb.BorderLineColor = Color.FromHex("555555");
            roundedcontrolmb.BorderSize = 5;
            roundedcontrolmb.FillBorder = true;
        }

        public void SetMainColorNonVuoto()
        {
            roundedcontrol.BackgroundColor = Color.FromHex("AAAAAA");
            roundedcontrol.BorderLineColor = Color.FromHex("555555");
            roundedcontrol.BorderSize = 4;
            roundedcontrol.FillBorder = true;
            button.lbTitle.FontAttributes = FontAttributes.None;



            roundedcontrolmb.BackgroundColor = Color.Black;
            roundedcontrolmb.BorderLineColor = Color.FromHex("555555");
            roundedcontrolmb.BorderSize = 4;
            roundedcontrolmb.FillBorder = true;
        }
        /// <summary>
        /// Touches only roundedcontrol and button, so unlike the three methods above it also works
        /// on instances built from a Function.
        /// </summary>
        public void SetMainColorAttivo()
        {
            roundedcontrol.BackgroundColor = Color.FromHex("AAAAAA");
            roundedcontrol.BorderLineColor = Color.FromHex("555555");
            roundedcontrol.BorderSize = 5;
            roundedcontrol.FillBorder = true;
            button.lbTitle.FontAttributes = FontAttributes.None;
        }
        /// <summary>
        /// SetColorFunctionOpen and SetColorFunctionNonOpen differ only in the background color;
        /// both make the title bold, while the SetMainColor methods reset it to normal.
        /// </summary>
        public void SetColorFunctionOpen()
        {
            roundedcontrol.BackgroundColor = Color.FromHex("00A9E4");
            roundedcontrol.BorderLineColor = Color.FromHex("555555");
            roundedcontrol.BorderSize = 4;
            roundedcontrol.FillBorder = true;
            button.lbTitle.FontAttributes = FontAttributes.Bold;
        }
        public void SetColorFunctionNonOpen()
        {
            roundedcontrol.BackgroundColor = Color.FromHex("AAAAAA");
            roundedcontrol.BorderLineColor = Color.FromHex("555555");
            roundedcontrol.BorderSize = 4;
            roundedcontrol.FillBorder = true;
            button.lbTitle.FontAttributes = FontAttributes.Bold;
        }

        //Visibile
        public bool LedOn
        {
            get
            {
                return _ledOn;
            }
            set
            {
                _ledOn = value;
            }
        }
        public bool LedOn2
        {
            get
            {
                return _ledOn2;
            }
            set
            {
                _ledOn2 = value;
            }
        }
        public MainFunction mainFunction { get; set; }
        public Function function { get; set; }
        public RoundedBorderControl roundedcontrol { get; set; }
        public System.Collections.Generic.List<MyMButton> ListMyMBButtons { get; set; }
        public MyMButton button { get; set; }
        public CircleLabel badgeOpenedFunction { get; set; }
        public RoundedBorderControl roundedcontrolmb { get; set; }
        public StackLayout content2 { get; set; }
        public StackLayout content1 { get; set; }
        public StackLayout contentMF { get; set; }
        /// <summary>
        /// Starts in the maximized state; assigning this public field directly bypasses every
        /// visibility and text update done by the stato setter.
        /// </summary>
        public int _stato = (int)LeftBarState.LeftBarMax;
        public Color ledColor = Color.FromRgb(0, 0, 0);
        public Color led2Color = Color.FromRgb(0, 0, 0);

        /// <summary>
        /// Placeholder instance with an empty MainFunction and three empty layouts; it adds nothing
        /// to Children and creates no button or borders, so GetHeight returns HeightLatBar for it.
        /// </summary>
        public BarFunction()
        {
            mainFunction = new MainFunction();
            content1 = new StackLayout();
            content2 = new StackLayout();
            contentMF = new StackLayout();
        }

        #region barFunction
        public BarFunction(MainFunction mainFunction)
        {
            this.mainFunction = mainFunction;
            // The capacity of 20 is only a preallocation; the list grows when more visible
            // sub-functions exist.
            ListMyMBButtons = new System.Collections.Generic.List<MyMButton>(20);
            //initUI
            RoundedBorderControl rb = new RoundedBorderControl()
            {
                BorderSize = 2,
                BorderLineColor = Color.FromHex("00A9E4"),
                CornerRadius = 15,
                OffSet = 3
            };
            rb.VerticalOptions = LayoutOptions.FillAndExpand;
            rb.MinimumHeightRequest = MasterContent.HeightLatBar;
            rb.HeightRequest = MasterContent.HeightLatBar;
            rb.Margin = new Thickness(MasterContent.WidthLatBarGap, 6, MasterContent.WidthLatBarGap, 2); //needed for small size lateral bar

            // The header button acts as a toggle: a second click on the selected, maximized bar
            // collapses it, and a click on any other bar selects and maximizes that one.
            button = new MyMButton(mainFunction.Text, mainFunction.icon,
                new System.Action(() =>
                {
                    // The bar of the last opened function is looked up before any state changes,
                    // because the collapse branch hands selection back to it.
                    var barFunctionOpened = MasterContent.GetMasterContent.lateralPanel.GetBarFunctionById(MasterContent.GetMasterContent.lateralPanel.LastFunctionBarSelectedOpenedFunction);

                    if (MasterContent.GetMasterContent.lateralPanel.stato == (int)LeftBarState.LeftBarMax && MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected == this)
                    {
                        MasterContent.GetMasterContent.lateralPanel.statoMenuAperto = false;
                        // When collapsing, the panel drops to Normal if the favourites panel is
                        // open and to Hidden otherwise.
                        MasterContent.GetMasterContent.lateralPanel.stato = LateralPanel.statoPreferitoAperto ? (int)LeftBarState.LeftBarNormal : (int)LeftBarState.LeftBarHidden;
                      
                        MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected = barFunctionOpened;
                    }
                    else
                    {
                        // The selection is set before the panel state changes, so state logic that
                        // reads BarFuncionSelected already sees this bar.
                        MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected = this;
                        MasterContent.GetMasterContent.lateralPanel.statoMenuAperto = false;
                        MasterContent.GetMasterContent.lateralPanel.stato = (int)LeftBarState.LeftBarMax;


                    }

                    // Both branches end by recoloring the main functions and resetting the scroll.
                    MasterContent.GetMasterContent.lateralPanel.RebuilColorMainFunction();
                    MasterContent.GetMasterContent.lateralPanel.SetScroll();



                }));




            button.BackgroundColor = Color.Transparent;

            // A badge is always created, so badgeOpenedFunction is never null, but it is placed in
            // the layout only when menu compaction is active; that branch replaces it with a fresh
            // instance.
            badgeOpenedFunction = new CircleLabel();
            if (MasterContent.GetMasterContent.IsAttivaCompattazioneMenu)
            {
                badgeOpenedFunction = new CircleLabel();
                badgeOpenedFunction.WidthRequest = 15;
                badgeOpenedFunction.HeightRequest = 15;
                badgeOpenedFunction.Text = "0";

                var content = new AbsoluteLayout()
                {
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.FillAndExpand,

                };

                AbsoluteLayout.SetLayoutFlags(button, AbsoluteLayoutFlags.None);
                // With flags None the bounds are in absolute units: the button sits at the origin,
                // WidthLatBarNormal - 30 wide and HeightLatBar tall.
                AbsoluteLayout.SetLayoutBounds(button, new Rectangle(0, 00, MasterContent.WidthLatBarNormal - 30, MasterContent.HeightLatBar));

                AbsoluteLayout.SetLayoutFlags(badgeOpenedFunction, AbsoluteLayoutFlags.None);
                // The 30 by 30 badge is placed at x 75 and y -8, so it overlaps the button's upper
                // area and reaches 8 units above the layout's top edge.
                AbsoluteLayout.SetLayoutBounds(badgeOpenedFunction, new Rectangle(75, -8, 30, 30));

                content.Children.Add(button);
                content.Children.Add(badgeOpenedFunction);

                rb.Content = content;
                // Both branches end by storing the header border as roundedcontrolmb, which the
                // SetMainColor methods restyle.
                roundedcontrolmb = rb;
            }
            else{

                var content = new AbsoluteLayout()
                {
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.FillAndExpand,

                };

                AbsoluteLayout.SetLayoutFlags(button, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(button, new Rectangle(0, 00, MasterContent.WidthLatBarNormal - 30, MasterContent.HeightLatBar));

                content.Children.Add(button);

                rb.Content = content;
                roundedcontrolmb = rb;
            }
            // Links the MainFunction back to its header button so other code can reach it.
            mainFunction.mymbButton = button;

            RoundedBorderControl rbContent2 = new RoundedBorderControl()
            {
                BackgroundColor = Color.Black,
                BorderSize = 0,
                BorderLineColor = Color.FromHex("00A9E4"),
                CornerRadius = 20,
                OffSet = 3
            };
            rbContent2.VerticalOptions = LayoutOptions.FillAndExpand;
            // The width is the normal bar width minus a gap on each side, for example 100 - 2 × 5
            // = 90, and the minimum height equals that width, so the box is at least square.
            rbContent2.WidthRequest = MasterContent.WidthLatBarNormal - (MasterContent.WidthLatBarGap * 2);
            rbContent2.MinimumHeightRequest = rbContent2.WidthRequest;
            rbContent2.Margin = new Thickness(MasterContent.WidthLatBarGap, 0, MasterContent.WidthLatBarGap, 0);
            roundedcontrol = rbContent2;

            Orientation = StackOrientation.Horizontal;
            Padding = 0;
            Spacing = 0;
            MinimumHeightRequest = MasterContent.HeightLatBar;

            // content1 becomes the content of rbContent2 and holds rb as child 0, so
            // roundedcontrol wraps roundedcontrolmb.
            content1 = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,

            };
            content1.Padding = 0;
            content1.Spacing = 0;
            content1.WidthRequest = MasterContent.WidthLatBarNormal;
            content1.MinimumHeightRequest = MasterContent.HeightLatBar;
            // This assignment replaces the Padding of 0 set two lines earlier; the same happens
            // for content2 below.
            content1.Padding = new Thickness(0, 3, 0, 5);

            content1.Children.Add(rb);

            rbContent2.Content = content1;
            // Because the outer layout is horizontal, content2 appears to the right of rbContent2
            // as the sub-function panel.
            content2 = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgba(70, 70, 70, 220),

            };
            content2.Padding = 0;
            content2.Spacing = 0;
            content2.WidthRequest = MasterContent.WidthLatBarNormal;
            content2.MinimumHeightRequest = MasterContent.HeightLatBar;
            content2.Padding = new Thickness(0, 3, 0, 5);


            contentMF = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,

            };
            contentMF.Padding = 0;
            contentMF.Spacing = 0;
            contentMF.HeightRequest = MasterContent.HeightLatBar;
            contentMF.MinimumHeightRequest = MasterContent.HeightLatBar;


            // Only functions with isVisible set get buttons; ToList takes a snapshot, so flags
            // changed later do not add or remove buttons.
            foreach (var fun in mainFunction.listFunction.Where(x => x.isVisible).ToList())
            {
                MyMButton mymbFunction = new MyMButton(fun.Text, fun.icon, fun.CustomAction);
                mymbFunction.WidthRequest = MasterContent.WidthLatBarNormal;
                mymbFunction.HeightRequest = (MasterContent.HeightLatBar - 20);
                // Each iteration clears the panel's selection when the panel exists; the null
                // check lets the bar be built before lateralPanel is assigned.
                if (MasterContent.GetMasterContent.lateralPanel != null)
                {
                    MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected = null;
                }
                // Each Function gets a reference to its own button, and the same button goes into
                // ListMyMBButtons so that the stato setter can switch its text.
                fun.mymbButton = mymbFunction;
                ListMyMBButtons.Add(mymbFunction);
                contentMF.Children.Add(mymbFunction);
            }
            content2.Children.Add(contentMF);


            // The order of children fixes the layout: the bordered header first, then the
            // sub-function panel.
            Children.Add(rbContent2);
            Children.Add(content2);
        }
        #endregion

        #region function
        /// <summary>
        /// Builds a compact entry for a single Function: roundedcontrol holds the button directly,
        /// nothing is added to Children, and content1, content2 and roundedcontrolmb stay null.
        /// </summary>
        public BarFunction(Function f)
        {
            this.function = f;
            RoundedBorderControl rb = new RoundedBorderControl()
            {
                BorderSize = 2,
                BorderLineColor = Color.FromHex("00A9E4"),
                CornerRadius = 15,
                OffSet = 3
            };
            rb.VerticalOptions = LayoutOptions.FillAndExpand;
            rb.MinimumHeightRequest = MasterContent.HeightLatBar - 30;
            rb.HeightRequest = MasterContent.HeightLatBar - 30;
            rb.Margin = new Thickness(MasterContent.WidthLatBarGap, 2, MasterContent.WidthLatBarGap, 2); //needed for small size lateral bar


            button = new MyMButton(f.Text, f.icon,
                new System.Action(() =>
                {
                    // The panel's scroll position is stored in LateralPanel.Lasty before the
                    // function opens.
                    LateralPanel.Lasty = MasterContent.GetMasterContent.lateralPanel.sv.ScrollY;
                    // The function is opened with its own ContentViewStackStart, then the panel's
                    // selection is cleared, followed by the same recolor and rescroll as the
                    // header button.
                    this.function.OpenFunction(this.function.ContentViewStackStart);
                    MasterContent.GetMasterContent.lateralPanel.statoMenuAperto = false;
                    if (MasterContent.GetMasterContent.lateralPanel != null)
                    {
                        MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected = null;
                    }
                    MasterContent.GetMasterContent.lateralPanel.RebuilColorMainFunction();
                    MasterContent.GetMasterContent.lateralPanel.SetScroll();

                }));
            button.BackgroundColor = Color.Transparent;
            button.MinimumHeightRequest = MasterContent.HeightLatBar - 30;
            // A fixed width of 60 with CenterAndExpand keeps the button centered inside its
            // border.
            button.WidthRequest = 60;
            button.HorizontalOptions = LayoutOptions.CenterAndExpand;


            rb.Content = button;
            roundedcontrol = rb;
            BuildGridDesc(rb);
        }
        #endregion

        /// <summary>
        /// Builds ContentDesc as a separate grid with five labels; it is assigned here but not
        /// added to this layout's children.
        /// </summary>
        private void BuildGridDesc(RoundedBorderControl rb)
        {
            Grid grid = new Grid { RowSpacing = 1 };
            // The row weights 40, 25, 25 and 0 split the height in the ratio 40:25:25, so the last
            // row gets no space; with a row height of 90, rows get 40, 25, 25 and 0.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Star) });
            // Column 0 has a fixed width of 100, and the rest is split 70:30; at a width of 300,
            // the columns get 100, 140 and 60.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            ContentDesc = grid;
            ContentDesc.MinimumHeightRequest = MasterContent.HeightLatBar - 20;
            ContentDesc.HeightRequest = MasterContent.HeightLatBar - 20;
            ContentDesc.Margin = new Thickness(MasterContent.WidthLatBarGap, 2, MasterContent.WidthLatBarGap, 2); //needed for small size lateral bar

            labelDescription = new Label();
            labelDescription.TextColor = Xamarin.Forms.Color.White;
            labelDescription.FontSize = 12;
            labelDescription.Text = "";

            labelDescription2 = new Label();
            labelDescription2.TextColor = Xamarin.Forms.Color.White;
            labelDescription2.FontSize = 12;
            labelDescription2.LineBreakMode = LineBreakMode.TailTruncation;
            labelDescription2.Text = "";

            labelDescriptionR = new Label();
            labelDescriptionR.TextColor = Xamarin.Forms.Color.White;
            labelDescriptionR.FontSize = 12;
            labelDescriptionR.HorizontalTextAlignment = TextAlignment.End;
            labelDescriptionR.Text = "";

            labelDescriptionR2 = new Label();
            labelDescriptionR2.TextColor = Xamarin.Forms.Color.White;
            labelDescriptionR2.FontSize = 12;
            labelDescriptionR2.HorizontalTextAlignment = TextAlignment.End;
            labelDescriptionR2.Text = "";

            labelCodice = new Label();
            labelCodice.TextColor = Xamarin.Forms.Color.White;
            labelCodice.FontSize = 12;
            labelCodice.Text = "";

            // Children.Add takes column then row: the code goes in column 0, the two descriptions
            // in column 1, and the right-aligned pair in column 2, all in rows 1 and 2, while row
            // 0 stays empty.
            ContentDesc.Children.Add(labelCodice, 0, 1);
            ContentDesc.Children.Add(labelDescription, 1, 1);
            ContentDesc.Children.Add(labelDescription2, 1, 2);
            ContentDesc.Children.Add(labelDescriptionR, 2, 1);
            ContentDesc.Children.Add(labelDescriptionR2, 2, 2);
            // The labels are filled at once so they show the function's current texts.
            updateGridDesc();
        }

        /// <summary>
        /// Copies the function's texts into the labels; call it again after those texts change. It
        /// does nothing when function or ContentDesc is null, as on MainFunction-built instances.
        /// </summary>
        public void updateGridDesc()
        {
            if (function != null && ContentDesc != null)
            {
                labelCodice.Text = function.TextCodice;
                labelDescription.Text = function.TextDescription;
                labelDescription2.Text = function.TextDescription2;
                labelDescriptionR.Text = function.TextDescriptionR;
                labelDescriptionR2.Text = function.TextDescriptionR2;
            }
        }
        public Label labelCodice { get; set; }
        public Label labelDescription { get; set; }
        public Label labelDescription2 { get; set; }
        public Label labelDescriptionR { get; set; }
        public Label labelDescriptionR2 { get; set; }
        public Grid ContentDesc { get; set; }

        /// <summary>
        /// Returns the small width only for the Hidden state and the normal width for every other
        /// state; the layout parameter is not used.
        /// </summary>
        public static double GetWidth(RelativeLayout p, int stato)
        {
            if (stato == (int)LeftBarState.LeftBarHidden)
                return MasterContent.WidthLatBarSmall;
            else
                return MasterContent.WidthLatBarNormal;


        }
        /// <summary>
        /// Each constructor normally sets function or mainFunction, so the horizontal-bar height is
        /// returned only if both are null, for example when a null Function was passed; function
        /// takes priority when both are set.
        /// </summary>
        public double GetHeight()
        {
            if (function == null && mainFunction == null)
                return MasterContent.HeightHorizontalBar;
            else if (function != null)
                return MasterContent.HeightLatBarFun;
            else
                return MasterContent.HeightLatBar;
        }

    }
}

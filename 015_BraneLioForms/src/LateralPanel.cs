/*
 * Builds and drives a side panel laid out as a RelativeLayout. It holds a scrolling stack of
 * BarFunction rows, one per main function, with a dashboard button on top, a menu toggle at the
 * bottom, and top and bottom bars shown only in the max state. The integer stato picks hidden,
 * normal or max width; its setter pushes the value to every row, toggles the filler and bars, and
 * animates the panel bounds. OpenCloseMenu flips statoMenuAperto, picks the next stato and shows
 * or hides open-function items, then RebuilColorMainFunction repaints buttons, badges and rows.
 * Draw must run first, since it creates the controls and lists the other members use.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using BraneLio.Forms.PopUpMvvm;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;

namespace BraneLio.Forms
{
    /// <summary>
    /// MyMBId returns a fixed identity string, so every instance reports the same id.
    /// </summary>
    public class LateralPanel : RelativeLayout, IIdentity
    {
        /// <summary>
        /// Static, so the value is shared by every panel instance; it starts true, so
        /// GetHeightBottomBar initially returns the full HeightHorizontalBar.
        /// </summary>
        private static bool _statoPreferitoAperto = true;

        /// <summary>
        /// Replaced on every Draw; Draw detaches Scrolled from the previous ScrollView before
        /// creating a new one, so the old view no longer writes the scroll position.
        /// </summary>
        public ScrollView sv;
        private ContentViewStack contentXDashboard;
        /// <summary>
        /// rbd frames the dashboard button and rbm the menu button; RebuilColorMainFunction swaps
        /// their backgrounds to show which of the two views is active.
        /// </summary>
        public RoundedBorderControl rbd, rbm;

        /// <summary>
        /// The constructor, OpenCloseMenu and ScrollToFunction write this field directly, which
        /// bypasses the zero check in Lasty, so those are the only ways the stored offset returns
        /// to zero.
        /// </summary>
        public static double _lasty = 0;

        /// <summary>
        /// Shared scroll offset that SetScroll reapplies on iOS.
        /// </summary>
        public static double Lasty {
            get
            {
                return _lasty;
            }

            set
            {
                // A zero is ignored: a Scrolled event with ScrollY 0 leaves the last non-zero
                // offset, say 120, in place.
                if (value != 0)
                    _lasty = value;
            }
        }

        public string MyMBId => "LateralPanelView";

        /// <summary>
        /// Raised with a null sender and null arguments.
        /// </summary>
        public static event EventHandler eventoStatoPreferitoApertoChanged;

        public static bool statoPreferitoAperto
        {
            get
            {
                return _statoPreferitoAperto;
            }
            // The event fires on every assignment, including one that repeats the current value.
            set
            {
                _statoPreferitoAperto = value;
                eventoStatoPreferitoApertoChanged?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Recreated empty by Draw and filled by BuildMenu and AddBarFunctionOpen; the stato setter
        /// walks it, so assigning stato before Draw has run throws.
        /// </summary>
        public List<BarFunction> listBarFunction { get; set; }

        public MyMButton btFit { get; set; }
        public BottomBar botBar { get; set; }
        public MyMButton btMenu { get; set; }
        public MyMButton btDashBoard { get; set; }
        public TopBar2 topBar { get; set; }
        public Image imgUp { get; set; }
        public Image imgDown { get; set; }

        public StackLayout sl { get; set; }
        /// <summary>
        /// Static and replaced on each Draw; the stato setter reaches it through the class, so it
        /// always refers to the most recently drawn panel.
        /// </summary>
        public static BoxView boxfiller { get; set; }

        /// <summary>
        /// Holds the IdMainFunction of the selected main bar when it has open functions in compact
        /// mode; the dashboard button resets it to an empty string.
        /// </summary>
        public string LastFunctionBarSelectedWithOpenedFunction { get; set; }
        /// <summary>
        /// Holds the IdMainFunction whose open function is the content currently shown; its badge
        /// gets the highlight colour in compact mode.
        /// </summary>
        public string LastFunctionBarSelectedOpenedFunction { get; set; }

        /// <summary>
        /// App.OpenFullMenuOnStart sets the first state: when true the menu starts open and the
        /// panel starts at max width.
        /// </summary>
        public bool statoMenuAperto = App.OpenFullMenuOnStart;
        public int statoPrecedente = App.OpenFullMenuOnStart ? (int)LeftBarState.LeftBarMax : (int)LeftBarState.LeftBarNormal;
        public int _stato = App.OpenFullMenuOnStart ? (int)LeftBarState.LeftBarMax : (int)LeftBarState.LeftBarNormal;

        /// <summary>
        /// Setter order matters: the new value is stored before LayoutTo runs, because GetWidth
        /// reads stato to size the animation.
        /// </summary>
        public int stato
        {
            get
            {
                return _stato;
            }
            set
            {
                // Nothing is compared first, so assigning the same state twice makes
                // statoPrecedente equal the current state and repeats the animation.
                statoPrecedente = _stato;
                _stato = value;
                foreach (var i in listBarFunction)
                    i.stato = value;
                // The filler row to the right of the icon strip is shown only when the panel is at
                // max and the full menu is open, not when max is kept for a selected bar.
                LateralPanel.boxfiller.IsVisible = value == (int)LeftBarState.LeftBarMax && statoMenuAperto;
                // Animates over 100 ms to GetWidth by GetHeight; for example, going to normal
                // shrinks the width to WidthLatBarNormal.
                this.LayoutTo(new Rectangle(0, 0, GetWidth(), GetHeight()), 100, Easing.CubicInOut);
                // topBar and botBar are created in Draw, so they may be null if Draw has not
                // reached them.
                if (topBar != null)
                    topBar.IsVisible = stato == (int)LeftBarState.LeftBarMax;
                if (botBar != null)
                    botBar.IsVisible = stato == (int)LeftBarState.LeftBarMax;

            }
        }


        BarFunction _BarFunctionSelected { get; set; }
        /// <summary>
        /// Every assignment repaints through RebuilColorMainFunction, including null, which the
        /// dashboard button uses to clear the selection.
        /// </summary>
        public BarFunction BarFuncionSelected
        {
            get
            {
                return _BarFunctionSelected;
            }
            set
            {
                _BarFunctionSelected = value;
                RebuilColorMainFunction();
            }

        }

        /// <summary>
        /// The constraints built in Draw call this on each layout pass, so a change of
        /// statoPreferitoAperto shows on the next relayout of rbm, botBar and sv.
        /// </summary>
        public static double GetHeightBottomBar()
        {
            if (statoPreferitoAperto)
                return MasterContent.HeightHorizontalBar;
            else
                return MasterContent.HeightHorizontalBarSmall;
        }

        /// <summary>
        /// Resets the shared scroll offset so a new panel does not reuse an older panel's position,
        /// then builds the whole control tree.
        /// </summary>
        public LateralPanel()
        {
            this.BackgroundColor = Color.FromRgba(220, 220, 220, 200);
            _lasty = 0;
            Draw();
        }

        /// <summary>
        /// Only functions with a parent bar are handled. The panel reached through MasterContent,
        /// not necessarily this instance, is searched.
        /// </summary>
        public void ScrollToFunction(Function f)
        {
            if (f != null)
            {
                double YT = 0;
                BarFunction selection = null;
                if (f.barFunctionParent != null)
                {
                    // Adds the heights of BarFunction rows down to and including the parent's main
                    // bar; other children, such as the filler row, are not counted.
                    foreach (var g in MasterContent.GetMasterContent.lateralPanel.sl.Children)
                    {
                        if (g is BarFunction bf)
                        {
                            if (bf.mainFunction != null && bf.mainFunction.IdMainFunction.Equals(f.barFunctionParent.mainFunction.IdMainFunction))
                            {
                                YT = YT + bf.Height;
                                selection = bf;
                                break;
                            }
                            else
                                YT = YT + bf.Height;
                        }
                    }
                    // When no matching row exists, selection stays null and nothing scrolls.
                    if (selection != null)
                    {
                        // Centres the row in the ScrollView. Example: rows of 60, 60 and 60 with
                        // the match third give 180; if HeightLatBar is 50 that leaves 130; with a
                        // ScrollView 200 high, 130 exceeds 100, so the offset becomes 30. Smaller
                        // values scroll to the top.
                        YT = YT - MasterContent.HeightLatBar;
                        if (YT > MasterContent.GetMasterContent.lateralPanel.sv.Height / 2)
                        {
                            _lasty = YT - MasterContent.GetMasterContent.lateralPanel.sv.Height / 2;
                            SetScroll();
                        }
                        else
                        {
                            _lasty = 0;
                            SetScroll();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Clears the saved offset and, on iOS, jumps to the top without animation; the returned
        /// task is not awaited.
        /// </summary>
        public void OpenCloseMenu()
        {
            _lasty = 0;
            if (Device.OS == TargetPlatform.iOS && sv != null)
            {
                sv.ScrollToAsync(0, 0, false);
            }
            // The flip decides the branch below: opening always goes to max; closing keeps max
            // while a bar is selected, otherwise uses normal or hidden according to
            // statoPreferitoAperto.
            statoMenuAperto = !statoMenuAperto;
            MasterContent.GetMasterContent.lateralPanel.topBar.IsVisible = stato != (int)LeftBarState.LeftBarHidden;
            MasterContent.GetMasterContent.lateralPanel.topBar.HeightRequest = 0;
            if (statoMenuAperto == true)
                stato = (int)LeftBarState.LeftBarMax;
            else
            {
                if (BarFuncionSelected == null)
                {
                    if (statoPreferitoAperto)
                        stato = (int)LeftBarState.LeftBarNormal;
                    else
                        stato = (int)LeftBarState.LeftBarHidden;
                }
                else
                    stato = (int)LeftBarState.LeftBarMax;
            }

            // In each main bar the first child of content1 and content2 is kept. Children from
            // index 1 on, the items added by AddBarFunctionOpen, show only while the menu is
            // closed. For example, with three children, indices 1 and 2 are toggled.
            foreach (var bf in listBarFunction)
            {
                if (bf.content1 != null)
                    for (int t = 1; t < bf.content1.Children.Count; t++)
                        bf.content1.Children[t].IsVisible = !statoMenuAperto;
                if (bf.content2 != null)
                    for (int t = 1; t < bf.content2.Children.Count; t++)
                        bf.content2.Children[t].IsVisible = !statoMenuAperto;
            }
            // MasterContent updates first, so the repaint that follows sees its new state.
            MasterContent.GetMasterContent.UpdateState();
            RebuilColorMainFunction();
        }

        /// <summary>
        /// Removal is delegated to the Function itself.
        /// </summary>
        public void RemoveFunctionOpened(Function f)
        {
            f.RemoveFunction();
        }

        /// <summary>
        /// Closes every open function through ManagerFunction; nothing in the panel is changed
        /// directly here.
        /// </summary>
        public void RemoveAllFunctionOpened()
        {
            ManagerFunction.GetManagerFunction.RemoveAllFunction();
        }


        /// <summary>
        /// Rebuilds the whole panel and can be called again: Children is cleared and every control
        /// is recreated. Later children are drawn above earlier ones, so the caret images and the
        /// two bars sit over the ScrollView.
        /// </summary>
        public void Draw()
        {
            try
            {
                if (sv != null)
                    sv.Scrolled -= Scrolled;

                Login.BraneLio.Ambiente.ambienteCorrente.Platform.ManagerMemory("");


                Children.Clear();
                // A black strip as wide as GetWidthBar and as tall as the panel forms the
                // background of the icon column.
                Children.Add(new BoxView() { BackgroundColor = Color.Black },
                            Constraint.Constant(0),
                            Constraint.Constant(0),
                            Constraint.RelativeToParent((parent) => { return GetWidthBar(); }),
                            Constraint.RelativeToParent((parent) => { return parent.Height; })
                            );
                // rbd is created even when App.ShowDashBoardIcon is false, because
                // RebuilColorMainFunction sets its colour in either case.
                rbd = new RoundedBorderControl();
                rbd.BackgroundColor = Color.FromHex("00A9E4");
                rbd.BorderLineColor = Color.FromHex("555555");
                rbd.BorderSize = 4;
                rbd.FillBorder = true;
                rbd.OffSet = 3;
                rbd.CornerRadius = 15;
                rbd.Margin = new Thickness(MasterContent.WidthLatBarGap, 1, MasterContent.WidthLatBarGap, 1);
                // Sets statoMenuAperto to true so that the toggle in OpenCloseMenu flips it to
                // false. With the selection already cleared, that yields normal or hidden width,
                // with the main content hidden and the intro shown.
                btDashBoard = new MyMButton("", "dashboard_white_128.png", delegate
                  {
                      MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected = null;
                      MasterContent.GetMasterContent.myMBContent.IsVisible = false;
                      statoMenuAperto = true;
                      MasterContent.GetMasterContent.lateralPanel.LastFunctionBarSelectedOpenedFunction = "";
                      MasterContent.GetMasterContent.lateralPanel.LastFunctionBarSelectedWithOpenedFunction = "";
                      OpenCloseMenu();
                      if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCruscotto == true)
                      {
                          MasterContent.GetMasterContent.intro.IsVisible = true;
                      }
                      else
                      {
                          MasterContent.GetMasterContent.intro.IsVisible = true;
                      }
                  })
                {
                    BackgroundColor = Color.Transparent,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                rbd.Content = btDashBoard;
                // Placed in the top row, HeightHorizontalBarSmall high and as wide as the icon
                // strip.
                if (App.ShowDashBoardIcon)
                    Children.Add(rbd, Constraint.Constant(0), Constraint.Constant(0),
                                                        Constraint.RelativeToParent((p) => { return GetWidthBar(); }),
                                                                  Constraint.Constant(MasterContent.HeightHorizontalBarSmall));

                rbm = new RoundedBorderControl();
                rbm.BackgroundColor = Color.FromHex("000000");
                rbm.BorderLineColor = Color.FromHex("555555");
                rbm.BorderSize = 4;
                rbm.FillBorder = true;
                rbm.OffSet = 3;
                rbm.CornerRadius = 15;
                rbm.Margin = new Thickness(MasterContent.WidthLatBarGap, 1, MasterContent.WidthLatBarGap, 1);
                btMenu = new MyMButton("", "menugrid_white_128.png", delegate { OpenCloseMenu(); }) { BackgroundColor = Color.Transparent, Padding = 0, VerticalOptions = LayoutOptions.CenterAndExpand };
                rbm.Content = btMenu;

                // The menu button sits where the bottom bar begins, at parent height minus
                // GetHeightBottomBar.
                Children.Add(rbm, Constraint.Constant(0), Constraint.RelativeToParent((p) => { return p.Height - GetHeightBottomBar(); }),
                                                     Constraint.RelativeToParent((p) => { return GetWidthBar(); }),
                                                      Constraint.Constant(MasterContent.HeightHorizontalBarSmall));
                // Only the title is left visible on the top bar; the stato setter shows the bar
                // only at max width.
                topBar = new TopBar2(null) { BackgroundColor = Color.Black };
                topBar.BackButton.IsVisible = false;
                topBar.RightButton.IsVisible = false;
                topBar.NextButton.IsVisible = false;
                topBar.LeftButton.IsVisible = false;
                topBar.LabelTitle.Text = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.DescrizioneCodiceInstallazione;
                btFit = new MyMButton("", "menugrid_white_128.png", delegate
                {
                })
                { BackgroundColor = Color.Black };
                // Starts with every button disabled except close.
                botBar = new BottomBar(null) { BackgroundColor = Color.Black };
                botBar.LoadData("");
                botBar.isChiudiFunzioneVisibile = true;
                botBar.SetAllDisabled();
                botBar.closePressed += (sender, e) =>
                {

                    // Captured when close is pressed. With the full menu open, confirming closes
                    // every function. With a selected bar, it closes only that main function's
                    // open functions. With neither, the generic message appears and confirming
                    // removes nothing.
                    bool isAllFunction = (MasterContent.GetMasterContent.lateralPanel.stato == (int)LeftBarState.LeftBarMax && statoMenuAperto);
                    BarFunction bf = MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected;
                    AlertPopUpViewModel avm;
                    if (!isAllFunction && bf != null)
                    {
                        string title = TranslateHelper.GetLabel(this, "Attenzione");
                        // The message combines translated fragments with the selected main
                        // function's Text.
                        string message = TranslateHelper.GetLabel(this, "ProcedendoConLOperazioneTutteLeFunzioniDel") + bf.mainFunction.Text + TranslateHelper.GetLabel(this, "SarannoChiuse");
                        avm = new AlertPopUpViewModel(title, message, TranslateHelper.GetLabel(this, "Chiudi"), TranslateHelper.GetLabel(this, "Continua"), 250, 400);
                    }
                    else
                    {
                        avm = new AlertPopUpViewModel("MsgChiudiFunzioni", true, true, 250, 400);

                    }
                    PopUpManager.OpenPopUp(avm);
                    avm.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    avm.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        if (isAllFunction)
                        {
                            ManagerFunction.GetManagerFunction.RemoveAllFunction();
                        }
                        else
                        {
                            if (bf != null)
                            {
                                ManagerFunction.GetManagerFunction.RemoveMainFunction(bf.mainFunction);

                            }
                        }
                    });
                };

                // Scrolled records the offset and updates the caret images.
                sv = new ScrollView();
                sv.Scrolled += Scrolled;
                sl = new StackLayout() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = 0, Spacing = 0 };
                listBarFunction = new List<BarFunction>();
                // BuildMenu fills sl before the filler row is appended, so the filler row starts
                // last and AddBarFunctionOpen inserts new bars above it.
                BuildMenu();
                var fillMenu = new StackLayout() { Spacing = 0, Padding = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                // This box continues the black icon column down into the empty area at normal
                // width.
                fillMenu.Children.Add(new BoxView()
                {
                    WidthRequest = MasterContent.WidthLatBarNormal,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Black
                });

                // Replaced on each Draw, and visible until the stato setter first runs.
                boxfiller = new BoxView(){ HorizontalOptions = LayoutOptions.FillAndExpand,
                          VerticalOptions = LayoutOptions.FillAndExpand,
                          BackgroundColor = Color.FromRgba(70, 70, 70, 220) };
                
                fillMenu.Children.Add(boxfiller);
                sl.Children.Add(fillMenu);
                sv.Content = sl;
                // The ScrollView starts below the top row and is GetWidth wide, so it spans the
                // full width at max. Its height is what is left after the top row and the bottom
                // bar.
                Children.Add(sv, Constraint.Constant(0), Constraint.Constant(0 + MasterContent.HeightHorizontalBarSmall),
                             Constraint.RelativeToParent((parent) => { return GetWidth(); }),
                             Constraint.RelativeToParent((parent) => { return parent.Height - MasterContent.HeightHorizontalBarSmall - GetHeightBottomBar(); }));
                imgUp = new Image();
                imgUp.Source = ImageSource.FromFile("caretup_black_320.png");
                imgUp.Aspect = Aspect.AspectFit;
                imgUp.HeightRequest = 10;
                imgUp.WidthRequest = 10;
                imgUp.VerticalOptions = LayoutOptions.CenterAndExpand;
                // The caret images sit at the top-left and bottom-left of the list and start
                // hidden; SetFreccette shows them, and only on iOS.
                Children.Add(imgUp, Constraint.Constant(0), Constraint.Constant(0 + MasterContent.HeightHorizontalBarSmall), Constraint.Constant(10), Constraint.Constant(10));
                imgDown = new Image();
                imgDown.Source = ImageSource.FromFile("caretdown_black_320.png");
                imgDown.Aspect = Aspect.AspectFit;
                imgDown.HeightRequest = 10;
                imgDown.WidthRequest = 10;
                imgDown.VerticalOptions = LayoutOptions.CenterAndExpand;
                // Placed by the full HeightHorizontalBar, whatever GetHeightBottomBar returns.
                Children.Add(imgDown, Constraint.Constant(0), Constraint.RelativeToParent((p) => { return p.Height - 10 - MasterContent.HeightHorizontalBar; }), Constraint.Constant(10), Constraint.Constant(10));
                imgUp.IsVisible = false;
                imgDown.IsVisible = false;
                // The bottom bar fills the width to the right of the icon strip, with the same top
                // and height as rbm.
                Children.Add(botBar,
                                                 Constraint.RelativeToParent((p) => { return GetWidthBar(); }),
                                                 Constraint.RelativeToParent((p) => { return p.Height - GetHeightBottomBar(); }),
                                                 Constraint.RelativeToParent((p) => { return p.Width - GetWidthBar(); }),
                                                 Constraint.RelativeToParent((p) => { return GetHeightBottomBar(); }));
                Children.Add(topBar, Constraint.RelativeToParent((p) => { return GetWidthBar(); }), Constraint.RelativeToParent((p) => { return 0; }),
                                    Constraint.RelativeToParent((p) => { return p.Width - GetWidthBar(); }), Constraint.RelativeToParent((p) => { return MasterContent.HeightHorizontalBarSmall; }));
                // Paints the initial colours once all controls exist.
                RebuilColorMainFunction();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Keeps a main function if it is not marked isNascondiSeVuoto or if it has open functions;
        /// ToList copies the result before the loop adds anything.
        /// </summary>
        public void BuildMenu()
        {
            foreach (var i in ManagerFunction.GetManagerFunction.listMainFunction.Where(x => x.isNascondiSeVuoto == false || x.listFunctionOpened.Count != 0).ToList())
            {
                // A main function with an empty id gets a bar built without it.
                if (string.IsNullOrEmpty(i.IdMainFunction))
                {
                    i.barFunction = new BarFunction();
                }
                else
                    i.barFunction = new BarFunction(i);
                i.barFunction.VerticalOptions = LayoutOptions.Start;
                listBarFunction.Add(i.barFunction);
                sl.Children.Add(i.barFunction);
                // Each main bar is already in listBarFunction and sl at this point, so
                // AddBarFunctionOpen only adds the function items.
                if (i.listFunctionOpened != null)
                    if (i.listFunctionOpened.Count > 0)
                        foreach (var j in i.listFunctionOpened)
                            AddBarFunctionOpen(i, j);

            }
        }


        /// <summary>
        /// Creates the main bar if needed and adds it to listBarFunction and sl only when absent,
        /// so a repeated call does not duplicate it.
        /// </summary>
        public void AddBarFunctionOpen(MainFunction mf, Function f)
        {
            if (mf.barFunction == null)
            {
                mf.barFunction = new BarFunction(mf);
                mf.barFunction.VerticalOptions = LayoutOptions.Start;
            }
            if (!listBarFunction.Contains(mf.barFunction))
                listBarFunction.Add(mf.barFunction);
            if (!sl.Children.Contains(mf.barFunction))
            {
                // A newly shown bar goes to the top of the list, except "Ordini", which goes
                // second. Index 1 is valid after Draw because sl then holds at least the filler
                // row.
                if (mf.IdMainFunction == "Ordini") // All'apertura mettiamo in seconda posizione la funzione Ordini
                {
                    sl.Children.Insert(1, mf.barFunction);
                }
                else
                {
                    sl.Children.Insert(0, mf.barFunction);
                }
            }

            // Links the Function to its own bar and its parent bar; RemoveBarFunctionOpen and
            // ScrollToFunction rely on both links.
            BarFunction bf = new BarFunction(f);
            bf.VerticalOptions = LayoutOptions.Start;
            f.barFunction = bf;
            f.barFunctionParent = mf.barFunction;
            // The items go after each content's first child, the range OpenCloseMenu toggles by
            // menu state.
            mf.barFunction.content1.Children.Add(bf.roundedcontrol);
            mf.barFunction.content2.Children.Add(bf.ContentDesc);

        }

        /// <summary>
        /// Reverses AddBarFunctionOpen; f must still hold barFunction, barFunctionParent and
        /// MainFunctionParent.
        /// </summary>
        public void RemoveBarFunctionOpen(Function f)
        {
            f.barFunctionParent.content1.Children.Remove(f.barFunction.roundedcontrol);
            f.barFunctionParent.content2.Children.Remove(f.barFunction.ContentDesc);
            f.MainFunctionParent.listFunctionOpened.Remove(f);
            // The main bar leaves sl only when it is marked isNascondiSeVuoto and has no visible
            // functions and no open ones. It stays in listBarFunction, so AddBarFunctionOpen can
            // put it back.
            if (sl.Children.Contains(f.MainFunctionParent.barFunction) && f.MainFunctionParent.isNascondiSeVuoto == true)
            {
                if (f.MainFunctionParent.listFunction.Where(x => x.isVisible).ToList().Count == 0 &&
                    f.MainFunctionParent.listFunctionOpened.Count == 0
                    )
                {
                    sl.Children.Remove(f.MainFunctionParent.barFunction);
                }
            }
        }



        public void Scrolled(object sender, ScrolledEventArgs e)
        {
            // Goes through Lasty, so reaching the top (ScrollY 0) keeps the previous offset.
            Lasty = e.ScrollY;
            SetFreccette(e.ScrollY);
        }

        /// <summary>
        /// Applies only on iOS, and arrow visibility is recomputed on each call. Elsewhere both
        /// images are always hidden.
        /// </summary>
        private void SetFreccette(double y)
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                // Up shows once scrolled at least 10.
                if (imgUp != null)
                    imgUp.IsVisible = y >= 10;
                // Down shows while the visible bottom is more than 50 above the content end.
                // Example: with a ScrollView 400 high and content 1000 high, y 500 gives 900 <
                // 950, so it shows; y 560 gives 960, so it hides.
                if (imgDown != null)
                    imgDown.IsVisible = sv.Height + y < sl.Height - 50;
            }
            else
            {
                imgUp.IsVisible = false;
                imgDown.IsVisible = false;
            }
        }

        /// <summary>
        /// Panel width: WidthLatBarSmall when hidden, WidthLatBarNormal when normal, and the full
        /// MasterContent width for max or any other value.
        /// </summary>
        public double GetWidth()
        {
            if (stato == (int)LeftBarState.LeftBarHidden)
                return MasterContent.WidthLatBarSmall;
            else if (stato == (int)LeftBarState.LeftBarNormal)
                return MasterContent.WidthLatBarNormal;
            else
                return MasterContent.GetMasterContent.Width;

        }

        /// <summary>
        /// Icon strip width: WidthLatBarSmall when hidden and WidthLatBarNormal in every other
        /// state, so at max the strip keeps its normal width while the panel spans the screen.
        /// </summary>
        public double GetWidthBar()
        {
            return stato == (int)LeftBarState.LeftBarHidden ? MasterContent.WidthLatBarSmall : stato == (int)LeftBarState.LeftBarNormal ? MasterContent.WidthLatBarNormal : MasterContent.WidthLatBarNormal;
        }

        public double GetHeight()
        {
            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
            // 20 is removed on iOS only.
            return MasterContent.GetMasterContent.Height - Device.OnPlatform(20, 0, 0);
        }

        public void AddLayout(RelativeLayout parent)
        {
            // The constraints call GetWidth and GetHeight on every layout pass, so the panel
            // follows stato when the parent lays out again.
            parent.Children.Add(this,
                Constraint.Constant(0),
                Constraint.Constant(0),
                Constraint.RelativeToParent((RelativeLayout p) =>
                {
                    return GetWidth();
                }),
                Constraint.RelativeToParent((RelativeLayout p) =>
                {
                    return GetHeight();
                })
                );
        }

        /// <summary>
        /// Waits 200 ms on a pool thread, then moves to the main thread to touch the views. Lasty
        /// is read only then, so a value set during the wait wins. Only iOS scrolls.
        /// </summary>
        public void SetScroll()
        {
            Task.Delay(200).ContinueWith((t) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        sv.ScrollToAsync(0, Lasty, false);
                        SetFreccette(Lasty);

                    }

                });
            }
            );
        }



        /// <summary>
        /// Linear search that returns the first bar whose main function has this id, or null; bars
        /// without a main function are skipped.
        /// </summary>
        public BarFunction GetBarFunctionById(string id)
        {
            foreach (var f in listBarFunction)
            {
                if (f.mainFunction != null && f.mainFunction.IdMainFunction == id)
                    return f;
            }
            return null;
        }

        /// <summary>
        /// Has two modes keyed on statoMenuAperto. With the menu closed, buttons, badges and
        /// open-function rows follow the selection and the visible content. With it open,
        /// everything is reset to the empty look.
        /// </summary>
        public void RebuilColorMainFunction()
        {
            Login.BraneLio.Ambiente.ambienteCorrente.Platform.ManagerMemory("");
            if (statoMenuAperto == false)
            {
                if (MasterContent.GetMasterContent.myMBContent != null && MasterContent.GetMasterContent.lateralPanel != null)
                {
                    // The dashboard button is highlighted while the main content is hidden, and
                    // dark while a function's content is shown.
                    if (MasterContent.GetMasterContent.myMBContent.IsVisible == false)
                        MasterContent.GetMasterContent.lateralPanel.rbd.BackgroundColor = Color.FromHex("00A9E4");
                    else
                        MasterContent.GetMasterContent.lateralPanel.rbd.BackgroundColor = Color.FromHex("000000");
                }

                if (MasterContent.GetMasterContent.lateralPanel != null)
                    MasterContent.GetMasterContent.lateralPanel.rbm.BackgroundColor = Color.FromHex("000000");
                foreach (var i in listBarFunction)
                {
                    if (i.mainFunction != null)
                    {
                        // Bars with open functions get the non-empty colour; in compact mode their
                        // badge shows the count of open functions.
                        if (i.mainFunction.listFunctionOpened.Count > 0)
                        {
                            i.SetMainColorNonVuoto();
                            if (MasterContent.GetMasterContent.IsAttivaCompattazioneMenu == true && i.badgeOpenedFunction != null)
                            {
                                i.badgeOpenedFunction.Text = i.mainFunction.listFunctionOpened.Count.ToString();
                                if (i.mainFunction.IdMainFunction == LastFunctionBarSelectedOpenedFunction)
                                    i.badgeOpenedFunction.ChangeColor(0, 169, 228);
                                else
                                    i.badgeOpenedFunction.ChangeColor(170, 170, 170);

                                // Badges are shown whenever a bar is selected, and their
                                // visibility is left unchanged when none is. The selected bar,
                                // matched by Text rather than id, also records its id as the last
                                // selection with open functions.
                                if (MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected != null && MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected.mainFunction.Text != i.mainFunction.Text)
                                {
                                    i.badgeOpenedFunction.IsVisible = true;
                                }
                                else if (MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected != null && MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected.mainFunction.Text == i.mainFunction.Text)
                                {
                                    i.badgeOpenedFunction.IsVisible = true;
                                    MasterContent.GetMasterContent.lateralPanel.LastFunctionBarSelectedWithOpenedFunction = i.mainFunction.IdMainFunction;
                                }
                            }

                        }
                        else
                        {
                            i.SetMainColorVuoto();
                            if (MasterContent.GetMasterContent.IsAttivaCompattazioneMenu == true)
                            {
                                if (i.badgeOpenedFunction != null)
                                    i.badgeOpenedFunction.IsVisible = false;
                            }
                        }

                        // In compact mode only the selected bar's open rows are coloured; the
                        // other bars hide their open rows.
                        if (MasterContent.GetMasterContent.IsAttivaCompattazioneMenu == true)
                        {
                            if (MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected != null && MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected.mainFunction != null)
                            {
                                if (MasterContent.GetMasterContent.lateralPanel.BarFuncionSelected.mainFunction.Text == i.mainFunction.Text)
                                {
                                    foreach (var j in i.mainFunction.listFunctionOpened)
                                    {
                                        // Finds the Function that owns the current content view.
                                        // The same call repeats for each open function and gives
                                        // the same result each time.
                                        var f = ManagerFunction.GetManagerFunction.GetFunctionFromContentViewStart(MasterContent.GetMasterContent.CurrentContentViewStack);
                                        // A row counts as open only if it belongs to that Function
                                        // and the main content is visible; its parent bar is then
                                        // marked active.
                                        if (f != null && f == j.barFunction.function && MasterContent.GetMasterContent.myMBContent != null && MasterContent.GetMasterContent.myMBContent.IsVisible == true)
                                        {
                                            f.barFunction.SetColorFunctionOpen();
                                            f.barFunctionParent.SetMainColorAttivo();
                                            MasterContent.GetMasterContent.lateralPanel.LastFunctionBarSelectedOpenedFunction = i.mainFunction.IdMainFunction;
                                        }
                                        else
                                        {
                                            j.barFunction.SetColorFunctionNonOpen();
                                        }

                                    }
                                }
                                else
                                {
                                    foreach (var j in i.mainFunction.listFunctionOpened)
                                    {
                                        j.barFunction.roundedcontrol.IsVisible = false;
                                    }
                                }
                            }
                            else
                            {
                                // With no selection, open rows stay unhidden only under the bar
                                // recorded in LastFunctionBarSelectedWithOpenedFunction, which is
                                // marked active; every other open row is hidden.
                                foreach (var j in i.mainFunction.listFunctionOpened)
                                {
                                    if (j.MainFunctionParent.IdMainFunction == MasterContent.GetMasterContent.lateralPanel.LastFunctionBarSelectedWithOpenedFunction)
                                    {
                                        j.barFunctionParent.SetMainColorAttivo();
                                    }
                                    else
                                    {
                                        j.barFunction.roundedcontrol.IsVisible = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Outside compact mode every bar's open rows stay visible, and each is
                            // coloured open or not open by the same current-content test.
                            foreach (var j in i.mainFunction.listFunctionOpened)
                            {
                                var f = ManagerFunction.GetManagerFunction.GetFunctionFromContentViewStart(MasterContent.GetMasterContent.CurrentContentViewStack);
                                if (f != null && f == j.barFunction.function && MasterContent.GetMasterContent.myMBContent != null && MasterContent.GetMasterContent.myMBContent.IsVisible == true)
                                {
                                    f.barFunction.SetColorFunctionOpen();
                                    f.barFunctionParent.SetMainColorAttivo();
                                }
                                else
                                {
                                    j.barFunction.SetColorFunctionNonOpen();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With the full menu open, the menu button takes the highlight and the dashboard
                // button goes dark.
                if (MasterContent.GetMasterContent.lateralPanel != null)
                {
                    MasterContent.GetMasterContent.lateralPanel.rbd.BackgroundColor = Color.FromHex("000000");
                    MasterContent.GetMasterContent.lateralPanel.rbm.BackgroundColor = Color.FromHex("00A9E4");
                }
                // Every bar is reset to the empty colour and its badge is hidden, whatever
                // functions are open.
                foreach (var i in listBarFunction)
                {
                    i.SetMainColorVuoto();
                    i.badgeOpenedFunction.IsVisible = false;
                }

            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public class BaseLayout : ContentView
    {
        public string IdContent { get; set; }
        private bool _HideTopBottomBar;
        public bool HideTopBottomBar
        {
            get { return _HideTopBottomBar; }
            set
            {
                _HideTopBottomBar = value;
                TopPanel.IsVisible = !value;
                BottomPanel.IsVisible = !value;
            }

        }
        public bool ShowFog; //Se true mostra il velo appena apro un pannello

        public bool isOpenPopupSuMasterContent;

        public bool HideRightPanel { get; set; } //Se true non mostra più il Right Pannel
        public bool LateralPanelForeverUP { get; set; } //Se true mette semple il pannello in left a display
        public bool RightPanelForeverUP { get; set; } //Se true mette semple il pannello in right a display

        public event EventHandler FogClicked; //Evento quando cliccano sul grigio che c'è dietro ai pannelli

        public RelativeLayout baseView { get; set; } //la RelativeLayout che contiene tutta la roba dentro al BaseLayout

        public TopBar3 TopPanel { get; set; }

        public BottomBar BottomPanel { get; set; }

        private ContentView _contentPanel; //la pagina che abbiamo aperto
        private ContentView _lateralPanel; //il pannello di sinistra (mostra il bordo etc)
        public ContentView _rightPanel { get; set; } //il pannello di Destra (mostra il bordo etc)
        public StackLayout boxFog { get; set; } //il velo grigio che compare quando apro il pannello di sinistra o destra

        public BaseLayoutContentPopup LastPopup { get; set; }
        public ContentViewStack GetContentViewStack
        {
            get
            {
                return FindContentViewStack(this);
            }
        }
        /// <summary>
        /// Walks up the parent chain and returns the nearest ContentViewStack, or null once it runs
        /// past the root.
        /// </summary>
        public static ContentViewStack FindContentViewStack(View contentView)
        {
            if (contentView == null)
                return null;
            if (contentView is ContentViewStack)
                return contentView as ContentViewStack;
            return FindContentViewStack(contentView.ParentView as View);
        }
        public static BaseLayout FindBaseLayout(View f)
        {
            if (f == null)
                return null;
            if (f is BaseLayout)
                return f as BaseLayout;
            return FindBaseLayout(f.ParentView as View);
        }
        public Function FindFunctionOpened()
        {
            return ManagerFunction.GetManagerFunction.GetFunctionFromContentViewStart(FindContentViewStack(this));
        }

        /// <summary>
        /// The default popup size is 400 x 400.
        /// </summary>
        public Popup OpenPopup(ContentView contentView)
        {
            return OpenPopup(contentView, 400, 400);
        }
        public Popup OpenPopup(ContentView contentView, double WidthRequest, double HeightRequest)
        {
            // When this flag is set, the popup is shown by the master content rather than by this
            // layout, and LastPopup is not changed.
            if (isOpenPopupSuMasterContent)
            {
                return MasterContent.GetMasterContent.OpenPopup(contentView, WidthRequest, HeightRequest);
            }
            BaseLayoutContentPopup p = new BaseLayoutContentPopup(this, contentView, WidthRequest, HeightRequest);
            LastPopup = p;
            return p;
        }

        /// <summary>
        /// Whether the left panel is open comes only from its IsVisible value. There is no separate
        /// flag for it.
        /// </summary>
        private bool _isPanelLateralOpen { get { return _lateralPanel.IsVisible; } }
        private bool isPanelRightOpen { get; set; }

        public bool onlyBar { get; set; }
        /// <summary>
        /// On Windows every method here skips animations and size changes.
        /// </summary>
        public bool noLayout
        {
            get => Device.OS == TargetPlatform.Windows;
        }

        /// <summary>
        /// OnlyBar mode builds just the bars and takes baseView from the master content. The side
        /// panels and fog are never created, so the panel methods check onlyBar first.
        /// </summary>
        public BaseLayout() : this(false) { }
        public BaseLayout(bool OnlyBar)
        {
            if (OnlyBar)
            {
                onlyBar = true;
                BackgroundColor = Color.White;
                TopPanel = new TopBar3(this);
                TopPanel.RightButton.IsVisible = true;
                TopPanel.LeftButton.IsVisible = true;
                BottomPanel = new BottomBar(this);
                _contentPanel = new ContentView(); //lo creo
                baseView = MasterContent.GetMasterContent.baseLayout;
                return;
            }
            BackgroundColor = Color.White;
            TopPanel = new TopBar3(this);
            BottomPanel = new BottomBar(this);

            _contentPanel = new ContentView(); //lo creo
            _lateralPanel = new ContentView(); //pannello a sinistra
            _rightPanel = new ContentView(); //pannello a destra
            _lateralPanel.IsVisible = false; //lo nascondo di default
            _rightPanel.IsVisible = false; //lo nascondo di default


            boxFog = new StackLayout
            {
                BackgroundColor = Color.FromRgba(50, 50, 50, 220)
            };
            TapGestureRecognizer tgr = new TapGestureRecognizer();
            tgr.Tapped += (s, e) =>
            {
                FogClicked?.Invoke(null, null);
            };
            boxFog.GestureRecognizers.Add(tgr);

            //base view con i pannelli e contentview
            var n = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };


            baseView = n;

            //la base view un sottoview di contentlayout
            Content = baseView;

            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            //imposto la grandezza del left panel e dell'altro pannello

            if (Xamarin.Forms.Application.Current.Resources != null)
            {
                if (Xamarin.Forms.Application.Current.Resources.ContainsKey("LateralPanel"))
                {
                    _lateralPanel.Style = Xamarin.Forms.Application.Current.Resources["LateralPanel"] as Style;
                    _rightPanel.Style = Xamarin.Forms.Application.Current.Resources["LateralPanel"] as Style;
                }
            }

            LateralPanel.eventoStatoPreferitoApertoChanged += (object sender, EventArgs e) =>
            {

            };
            // The right bar button switches the right panel between open and closed.
            TopPanel.rightPressed += (object sender, EventArgs e) =>
            {
                if (!isPanelRightOpen == true)
                {
                    ShowRightPanel();
                }
                else
                {
                    CloseRightPanel();
                }
            };
            // Every size change first sets default widths, then lays out again, because the panel
            // geometry depends on the current size.
            SizeChanged += (object sender, EventArgs e) =>
            {
                SetWidthPanelsDefault();


                OnRotationScreen(null, null); //appena ho grandezza mi aggiorna i panelli

            };
        }
        public void SetFogToTransparent(bool isFogTransparent)
        {
            if (!noLayout)
            {
                if (isFogTransparent == true)
                    boxFog.BackgroundColor = Color.Transparent;
                else
                    boxFog.BackgroundColor = Color.FromRgba(50, 50, 50, 220);
            }
        }
        public async Task<bool> resetSize(double left, double width)
        {
            if (!noLayout)
            {
                await this.LayoutTo(new Rectangle(
               left, //left
               baseView.Bounds.Top, //top
               width, //width
               baseView.Bounds.Height), 0);//height 
            }
            return true;

        }
        public async Task<bool> refreshSize(double width, double height)
        {
            if (!noLayout)
            {
                await this.LayoutTo(new Rectangle(
               0, //left
               0, //top
               width, //width
               height), 0);//height 
            }
            return true;

        }

        /// <summary>
        /// Grows the content by 1 and then shrinks it by 1 to force a new layout pass. This runs on
        /// the main thread because it changes views.
        /// </summary>
        public void RefreshContent()
        {
            if (!noLayout)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.BraneLioContent.LayoutTo(new Rectangle() { X = BraneLioContent.X, Y = BraneLioContent.Y, Width = BraneLioContent.Width + 1, Height = BraneLioContent.Height + 1 }, 0);
                    this.BraneLioContent.LayoutTo(new Rectangle() { X = BraneLioContent.X, Y = BraneLioContent.Y, Width = BraneLioContent.Width - 1, Height = BraneLioContent.Height - 1 }, 0);

                });
            }
        }
        /// <summary>
        /// Content width in landscape: the full parent width minus the open left panel, else minus
        /// the right panel unless it is pinned. Example: parent 900, left panel 300 open, result
        /// 600.
        /// </summary>
        private double _WidthBraneLioContent(View Parent)
        {
            if (DeviceInfo.IsOrientationPortrait() || LateralPanelForeverUP == true)
            {
                return Parent.Width;
            }
            if (_isPanelLateralOpen == true)
                return Parent.Width - _WidthPanel;

            return Parent.Width - (RightPanelForeverUP == false ? WidthRightPanel : 0);
        }

        /// <summary>
        /// Stays in step with _WidthBraneLioContent: content is shifted right by the left panel's
        /// width only when that width was also taken from the content.
        /// </summary>
        private double _LeftBraneLioContent(View Parent)
        {
            if (DeviceInfo.IsOrientationPortrait() || LateralPanelForeverUP == true)
            {
                return 0;
            }
            if (_isPanelLateralOpen == true)
                return _WidthPanel;

            return 0;
        }

        private double _Height(View Parent)
        {
            if (HideTopBottomBar)
            {
                return Parent.Height;
            }
            return Parent.Height - (MasterContent.HeightHorizontalBarSmall + LateralPanel.GetHeightBottomBar());
        }

        private double _Top(View Parent)
        {
            if (HideTopBottomBar)
            {
                return 0;
            }
            return MasterContent.HeightHorizontalBarSmall;
        }

        /// <summary>
        /// Portrait parks the right panel just off screen (left = parent width) unless it is
        /// pinned. Example: parent 900, panel 300, pinned gives left 600.
        /// </summary>
        private double _LeftRightPanel(View Parent)
        {
            if (DeviceInfo.IsOrientationPortrait())
            {
                if (RightPanelForeverUP == false)
                {
                    return Parent.Width;
                }
                else
                {
                    return Parent.Width - WidthRightPanel;
                }
            }



            //orizontale
            if (_isPanelLateralOpen == true )
            {
                if (LateralPanelForeverUP == false)
                {
                    return Parent.Width;
                }
            }
            return Parent.Width - WidthRightPanel;
        }
        private double _WidthPanel { get; set; }
        public double WidthPanel
        {
            get
            {
                return _WidthPanel; //larghezza pannello sinistra
            }
            set
            {
                if (_WidthPanel != value)
                {
                    _WidthPanel = value;
                }
            }
        }

        private double _WidthRightPanel { get; set; }
        public double WidthRightPanel
        {
            get
            {
                // Reports 0 when the panel is hidden, or pinned but closed, so content width and
                // right panel position both ignore it.
                if (HideRightPanel || (RightPanelForeverUP == true && isPanelRightOpen == false))
                {
                    return 0;
                }
                return _WidthRightPanel; //larghezza pannello destra
            }
            set
            {
                if (_WidthRightPanel != value)
                {
                    _WidthRightPanel = value;
                }
            }
        }

        /// <summary>
        /// Only fills widths still at 0, so a width set by the caller survives rotations and
        /// resizes. The default is a third of the master content's height in portrait and of its
        /// width in landscape, e.g. 1200 / 3 = 400.
        /// </summary>
        private void SetWidthPanelsDefault()
        {
            //imposto la grandezza del left panel e dell'altro pannello
            if ( _WidthPanel==0)

                WidthPanel = DeviceInfo.IsOrientationPortrait()
                    ? MasterContent.GetMasterContent.Height / 3
                    : MasterContent.GetMasterContent.Width / 3;

            if ( _WidthRightPanel==0)
                WidthRightPanel = DeviceInfo.IsOrientationPortrait()
                    ? MasterContent.GetMasterContent.Height / 3
                    : MasterContent.GetMasterContent.Width / 3;

        }

        public virtual void HaveContentViewStack(ContentViewStack cvs)
        {

        }

        public virtual void HaveFunction(Function f)
        {

        }

        /// <summary>
        /// Panels are laid out only when this view gets a parent. The Contains checks keep the bars
        /// from being added twice if the parent is set more than once.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            if (onlyBar == false)
            {
                MasterContent m = MasterContent.GetMasterContent;
                if (m != null)
                {
                    m.RotationScreen += OnRotationScreen;
                }

                SetWidthPanelsDefault();

                // The right panel is visible from the start unless it is hidden. Its width and
                // position then decide whether it is on screen.
                _rightPanel.IsVisible = !HideRightPanel;

                //aggiungo la top bar e bottom bar se non nascosti

                if (HideTopBottomBar == false)
                {
                    //aggiungo la top solo se non c'è già presente
                    if (!baseView.Children.Contains(TopPanel))
                        baseView.Children.Add(TopPanel, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.Constant(MasterContent.HeightHorizontalBarSmall));

                    //aggiungo la bottom solo se non c'è già presente
                    if (!baseView.Children.Contains(BottomPanel))
                        baseView.Children.Add(BottomPanel, Constraint.Constant(0), Constraint.RelativeToParent(p => p.Height - LateralPanel.GetHeightBottomBar()), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => LateralPanel.GetHeightBottomBar()));
                }
            }
        }

        /// <summary>
        /// Animates content, left panel and right panel one after another, 250 ms each, to the
        /// positions the helper methods work out. Called with null arguments on resize and when a
        /// panel opens or closes.
        /// </summary>
        public async void OnRotationScreen(object sender, EventArgs e)
        {
            if (!noLayout)
            {
                await _contentPanel.LayoutTo(new Rectangle(
            _LeftBraneLioContent(baseView), //left
            _Top(baseView), //top
            _WidthBraneLioContent(baseView), //width
            _Height(baseView)), 250);//height 

                await _lateralPanel.LayoutTo(new Rectangle(
                0, //left
                _Top(baseView), //top
                _WidthPanel, //width
                _Height(baseView)), 250);//height 
                                         //rightpanel cambia solo se shownella view attuale
                if (HideRightPanel == false)
                {
                    await _rightPanel.LayoutTo(new Rectangle(
                    _LeftRightPanel(baseView), //left
                    _Top(baseView), //top
                    WidthRightPanel, //width
                    _Height(baseView)), 250);//height //height can be customized
                }
            }
        }
        public View BraneLioContent
        {
            get { return _contentPanel.Content; }
            // Removes the previous page before setting the new one and then adds _contentPanel and
            // boxFog again. The fog is added after the content, so it lies over it and can take
            // taps.
            set
            {
                if ( onlyBar == false)
                {
                    if (_contentPanel.Content != null)
                    {
                        baseView.Children.Remove(_contentPanel.Content);
                    }

                    _contentPanel.Content = value; //imposto la pagina che è quella visibile

                    //setto la posizione del contentPage

                    baseView.Children.Add(_contentPanel, Constraint.RelativeToParent(p => _LeftBraneLioContent(p)), Constraint.RelativeToParent(p => _Top(p)), Constraint.RelativeToParent(p => _WidthBraneLioContent(p)), Constraint.RelativeToParent(p => _Height(p)));

                    //aggiungo il Fog opaco
                    baseView.Children.Add(boxFog, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));

                    //nascondo il fog perchè il pannello inizialmente non parte visibile
                    boxFog.IsVisible = (ShowFog == true && _isPanelLateralOpen == true ? true : false);

                    //se la contentview è un sottoview di baseview devo modifcare la altezza che altrimenti non rispetta come grandezza quelle di sotto irizontale
                    this.HeightRequest = 0;

                    this.ForceLayout();

                }
                else
                {
                    _contentPanel.Content = value; //imposto la pagina che è quella visibile
                }
            }
        }

        /// <summary>
        /// Same pattern as BraneLioContent: the left panel is pinned to x = 0 and its width is read
        /// from _WidthPanel every time the layout is measured.
        /// </summary>
        public View LateralContent
        {
            get { return _lateralPanel.Content;  }
            set {
                if (onlyBar == false)
                {
                    if (_lateralPanel.Content != null)
                    {
                        baseView.Children.Remove(_lateralPanel.Content);
                    }


                    _lateralPanel.Content = value; //imposto la pagina che è quella visibile

                    //setto la posizione del contentPage

                    baseView.Children.Add(_lateralPanel, Constraint.Constant(0), Constraint.RelativeToParent(p => _Top(p)), Constraint.RelativeToParent(p => _WidthPanel), Constraint.RelativeToParent(p => _Height(p)));
                }
            }
            }

        /// <summary>
        /// The right panel's position and width are constraint lambdas, so later changes to
        /// WidthRightPanel apply on the next layout.
        /// </summary>
        public View RightContent
        {
            get { return _rightPanel.Content; }
            set
            {
                if (onlyBar == false)
                {
                    if (_rightPanel.Content != null)
                    {
                        baseView.Children.Remove(_rightPanel.Content);
                    }

                    _rightPanel.Content = value; //imposto la pagina che è quella visibile

                    //setto la posizione del contentPage

                    baseView.Children.Add(_rightPanel, Constraint.RelativeToParent(p => _LeftRightPanel(p)), Constraint.RelativeToParent(p => _Top(p)), Constraint.RelativeToParent(p => WidthRightPanel), Constraint.RelativeToParent(p => _Height(p)));
                }
            }
        }

        public async Task<bool> ShowLateralPanel()
        {
            if (onlyBar == false)
            {
                boxFog.IsVisible = ShowFog; //se true mostro il fog opaco alle spalle del pannello di sinistra se false lo nascondo

                _lateralPanel.IsVisible = true; //mostro il pannello di sinistra

                if (!noLayout)
                {
                    //sto attento ai layout in caso cambi grandezza
                    OnRotationScreen(null, null);

                    //funzioni per farlo apparire

                    return await _lateralPanel.FadeTo(1, 250);
                }
            }
            return true;
        }
        /// <summary>
        /// The fog stays only when it is enabled and the right panel is open.
        /// </summary>
        public async Task<bool> CloseLateralPanel()
        {
            if (onlyBar == false)
            {
                boxFog.IsVisible = (ShowFog == true && isPanelRightOpen == true ? true : false);

                _lateralPanel.IsVisible = false; //nascondo il pannello di sinistra

                if (!noLayout)
                {
                    OnRotationScreen(null, null);

                    return await _lateralPanel.FadeTo(1, 250);
                }
            }
            return true;
        }
        /// <summary>
        /// Opens only when the left panel is closed and the right panel is pinned or the screen is
        /// portrait. In every other case it does nothing and returns true.
        /// </summary>
        public async Task<bool> ShowRightPanel()
        {
            if (onlyBar == false)
            {
                if ((RightPanelForeverUP == true && _isPanelLateralOpen == false) || (DeviceInfo.IsOrientationPortrait() && _isPanelLateralOpen == false))
                {
                    if (HideRightPanel == false)
                    {
                        isPanelRightOpen = true;

                        boxFog.IsVisible = ShowFog; //se true mostro il fog opaco alle spalle del pannello di destra se false lo nascondo

                        _rightPanel.IsVisible = true; //mostro il pannello di destra

                        if (!noLayout)
                        {
                            // Slides in from the right edge of this view, so the panel ends up
                            // flush with it.
                            await _rightPanel.LayoutTo(new Rectangle(
                           this.Width - WidthRightPanel, //left
                           _Top(baseView), //top
                           WidthRightPanel, //width
                           _Height(baseView)), 250);//height 


                            return await _rightPanel.FadeTo(1, 250);
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// The fog stays only when it is enabled and the left panel is open.
        /// </summary>
        public async Task<bool> CloseRightPanel()
        {
            if (onlyBar == false)
            {
                if (RightPanelForeverUP == true || DeviceInfo.IsOrientationPortrait())
                {
                    boxFog.IsVisible = (ShowFog == true && _isPanelLateralOpen == true ? true : false);

                    isPanelRightOpen = false;

                    _rightPanel.IsVisible = false; //nascondo il pannello destro

                    if (!noLayout)
                    {
                        // Moves the panel to just past the right edge, so it sits off screen while
                        // hidden.
                        await _rightPanel.LayoutTo(new Rectangle(
                       this.Width, //left
                       _Top(baseView), //top
                       WidthRightPanel, //width
                       _Height(baseView)), 250);//height

                        return await _rightPanel.FadeTo(1, 250);
                    }
                }
            }
            return true;
        }
        public bool isRightPanelOpen { get; set; }
        public bool isLateralPanelOpen { get; set; }

        /// <summary>
        /// Closes the other side first and then updates the captions on FirstBaseLayout's top bar.
        /// The isRightPanelOpen and isLateralPanelOpen flags are kept apart from the real
        /// visibility.
        /// </summary>
        public async void OpenRightPanel(BaseLayout FirstBaseLayout)
        {
            if (onlyBar == false)
            {
                if (isRightPanelOpen == false)
                {
                    // Called without await: the left panel's close runs alongside the right
                    // panel's open.
                    CloseLateralPanel();
                    FirstBaseLayout.TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
                    isLateralPanelOpen = false;
                    FirstBaseLayout.TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "Collegamenti>");
                    await ShowRightPanel();
                    isRightPanelOpen = true;
                }
                else
                {
                    FirstBaseLayout.TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");
                    await CloseRightPanel();
                    isRightPanelOpen = false;
                }
            }
        }
        /// <summary>
        /// The mirror of OpenRightPanel for the left side. Here the flag is set before the panel is
        /// shown.
        /// </summary>
        public async void OpenLateralPanel(BaseLayout FirstBaseLayout)
        {
            if (onlyBar == false)
            {
                if (isLateralPanelOpen == false)
                {
                    CloseRightPanel();
                    FirstBaseLayout.TopPanel.rightButtonText = TranslateHelper.GetLabel(this, "<Collegamenti");
                    isRightPanelOpen = false;
                    FirstBaseLayout.TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "<Impostazioni");
                    isLateralPanelOpen = true;
                    await ShowLateralPanel();
                }
                else
                {
                    FirstBaseLayout.TopPanel.leftButtonText = TranslateHelper.GetLabel(this, "Impostazioni>");
                    isLateralPanelOpen = false;
                    await CloseLateralPanel();
                }
            }
        }



        /// <summary>
        /// Wraps a page in a layout with the top bar buttons hidden, both side panels pinned and
        /// the right panel hidden.
        /// </summary>
        public static BaseLayout MakeItWithBaseLayout(ContentView cv, string Title)
        {
            BaseLayout bs = SetWithBaseLayout(new BaseLayout()
            {
                TopPanel = { backButtonText = TranslateHelper.GetLabel(cv, "Indietro") }
            });
            bs.HideRightPanel = true;
            bs.TopPanel.LabelTitle.Text = Title;
            bs.BraneLioContent = cv;
            return bs;
        }
        public static BaseLayout SetWithBaseLayout(BaseLayout bs)
        {
            bs.TopPanel.isVisibleBackButton = false;
            bs.TopPanel.isVisibleLeftButton = false;
            bs.TopPanel.isVisibleNextButton = false;
            bs.TopPanel.isVisibleRightButton = false;

            bs.LateralPanelForeverUP = true;
            bs.RightPanelForeverUP = true;
            return bs;
        }
        public ContentView AddContentViewFullScreen(ContentView cv)
        {
            this.baseView.Children.Add(cv, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));
            return cv;
        }
        public void RemoveContentView(ContentView cv)
        {
            if (this.baseView.Children.Contains(cv))
            {
                this.baseView.Children.Remove(cv);
            }
        }
    }
}

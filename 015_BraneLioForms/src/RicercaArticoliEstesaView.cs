using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm.RicercaArticoli;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public partial class RicercaArticoliEstesaView : ContentView, IIdentity
    {
        /// <summary>
        /// Shared state for the whole view: it becomes the BindingContext after the layout is
        /// built, and every selection setter below writes the chosen code into it.
        /// </summary>
        public RicercaArticoliEstesaModel model;

        /// <summary>
        /// Raised with this view as sender and null args, both when an entry's Completed fires and
        /// when the footer's Cerca button is pressed. In the simple layout there is no footer, so
        /// only the entries can raise it.
        /// </summary>
        public event EventHandler eventoCerca;

        /// <summary>
        /// Raised after model.pulisciParametri has already run, so listeners read the cleared
        /// parameters.
        /// </summary>
        public event EventHandler eventoPulisciParametri;

        /// <summary>
        /// Each switch field is assigned only when CreaBlocco builds the matching row. Rows absent
        /// from the field list leave their field null, which is why RinfrescaSuperswitch checks
        /// each one for null.
        /// </summary>
        public SuperSwitch sMarca;
        public SuperSwitch sTipoTipologia;
        public SuperSwitch sTipologia;
        public SuperSwitch sGruppo;
        public SuperSwitch sStato;
        public SuperSwitch sCStoccaggio;
        public SuperSwitch sVendutoCliente;
        public SuperSwitch sArticoliXCataloghi;
        public SuperSwitch swCodArticolo;
        public SuperSwitch swPromozione;
        /// <summary>
        /// Created fresh by each CreaBlocco call. grid is the outer grid that every row builder
        /// adds into at the item's column and row.
        /// </summary>
        public ScrollView scrollView;
        public StackLayout stackLayout;
        public Grid grid;

        private MarcaArticolo _MarcaS;
        /// <summary>
        /// Selection setters share one pattern: store the value, copy its Codice into the model (or
        /// string.Empty when null), then raise the matching event with the value as sender and null
        /// args. For example, a brand with Codice "X1" sets model.codiceMarca to "X1", and null
        /// clears it to "".
        /// </summary>
        public MarcaArticolo MarcaS
        {
            get { return _MarcaS; }
            set
            {
                _MarcaS = value;
                model.codiceMarca = (value != null) ? value.Codice : string.Empty;

                MarcaSelected?.Invoke(value, null);
            }
        }

        private TipoTipologiaArticolo _TipologiaS;
        /// <summary>
        /// Holds the tipo-tipologia choice. ApriPopUpSelezioneTipo also passes it to
        /// GetListaTipiArticolo, so it shapes the list the Tipologia popup shows.
        /// </summary>
        public TipoTipologiaArticolo TipologiaS
        {
            get { return _TipologiaS; }
            set
            {
                _TipologiaS = value;
                model.codiceTipoTipologia = (value != null) ? value.Codice : string.Empty;

                TipoTipologiaSelected?.Invoke(value, null);
            }
        }

        private TipoArticolo _TipoS;
        public TipoArticolo TipoS
        {
            get { return _TipoS; }
            set
            {
                _TipoS = value;
                model.codiceTipologia = (value != null) ? value.Codice : string.Empty;

                TipoSelected?.Invoke(value, null);
            }
        }

        private GruppoArticolo _GruppoS;
        public GruppoArticolo GruppoS
        {
            get { return _GruppoS; }
            set
            {
                _GruppoS = value;
                model.codiceGruppo = (value != null) ? value.Codice : string.Empty;

                GruppoSelected?.Invoke(value, null);
            }
        }

        private StatoArticolo _StatoS;
        public StatoArticolo StatoS
        {
            get { return _StatoS; }
            set
            {
                _StatoS = value;
                model.codiceStato = (value != null) ? value.Codice : string.Empty;

                StatoSelected?.Invoke(value, null);
            }
        }

        private CoppiaValori _CategoriaStoccaggioS;
        /// <summary>
        /// For storage category, sales period and catalogue, the stored value is the popup's
        /// CoppiaValori itself. For catalogues its Codice is the catalogue ID as a string, so that
        /// ID is what reaches model.codiceArticoliCataloghi.
        /// </summary>
        public CoppiaValori CategoriaStoccaggioS
        {
            get { return _CategoriaStoccaggioS; }
            set
            {
                _CategoriaStoccaggioS = value;
                model.codiceCStoccaggio = (value != null) ? value.Codice : string.Empty;

                CategoriaStoccaggioSelected?.Invoke(value, null);
            }
        }

        private CoppiaValori _VendutoClienteS;
        public CoppiaValori VendutoClienteS
        {
            get { return _VendutoClienteS; }
            set
            {
                _VendutoClienteS = value;
                model.codiceVendutoCliente = (value != null) ? value.Codice : string.Empty;

                VendutoClienteSelected?.Invoke(value, null);
            }
        }

        private CoppiaValori _ArticoliCataloghiS;
        public CoppiaValori ArticoliCataloghiS
        {
            get { return _ArticoliCataloghiS; }
            set
            {
                _ArticoliCataloghiS = value;
                model.codiceArticoliCataloghi = (value != null) ? value.Codice : string.Empty;

                ArticoliCataloghiSelected?.Invoke(value, null);
            }
        }

        private CoppiaValori _TipoPromozioneSel;
        /// <summary>
        /// Unlike the other selections, this setter and ArticoloSel write no code into the model.
        /// They only store the value and raise their event.
        /// </summary>
        public CoppiaValori TipoPromozioneSel
        {
            get { return _TipoPromozioneSel; }
            set
            {
                _TipoPromozioneSel = value;
                PromozioneSelected?.Invoke(value, null);
            }
        }

        private Articolo _ArticoloSel;
        public Articolo ArticoloSel
        {
            get { return _ArticoloSel; }
            set
            {
                _ArticoloSel = value;
                CodiceArticoloSelected?.Invoke(value, null);
            }
        }

        /// <summary>
        /// Selection events carry the new value (possibly null) as sender, not this view, so
        /// handlers must cast sender to the matching entity type.
        /// </summary>
        public event EventHandler MarcaSelected;
        public event EventHandler TipoTipologiaSelected;
        public event EventHandler TipoSelected;
        public event EventHandler GruppoSelected;
        public event EventHandler StatoSelected;
        public event EventHandler CategoriaStoccaggioSelected;
        public event EventHandler VendutoClienteSelected;
        public event EventHandler ArticoliCataloghiSelected;
        public event EventHandler PromozioneSelected;
        public event EventHandler CodiceArticoloSelected;

        /// <summary>
        /// Criterion options: Codice is a numeric string and Descrizione is a TipoRicercaStringa
        /// member name. The popup's OK handler parses Codice with int.Parse and casts it to that
        /// enum, so each code must be the integer value of the member named in its Descrizione.
        /// </summary>
        private List<CoppiaValori> listaTipiRicerca;
        /// <summary>
        /// Keyboard options. Descrizione ("Numerica"/"Alfanumerica") is the text stored in the
        /// cache and later decoded by GetKeyboardFromString, and Codice is the key into
        /// dicTastiere.
        /// </summary>
        private List<CoppiaValori> listaTipiTastiera;
        /// <summary>
        /// Cache of per-field settings, keyed "criterio_" + field id or "tastiera_" + field id. It
        /// is loaded in the constructor, changed and saved in MostraPopOverCriteri, and read by the
        /// two GetString...FromIdFiled helpers.
        /// </summary>
        private Dictionary<string, string> dicRicercaEstesaArticolo;
        private Dictionary<string, Keyboard> dicTastiere;
        /// <summary>
        /// Maps each entry's IdField to its MyEntry. It uses Add, so two Entry fields with the same
        /// IdField in one build throw ArgumentException.
        /// </summary>
        private Dictionary<string, MyEntry> dizXFocus;
        /// <summary>
        /// Makes OnParentSet build the layout only on the first parent change, so re-parenting does
        /// not duplicate rows or handlers.
        /// </summary>
        private bool isFirstTime = true;
        /// <summary>
        /// Must be set before the view gets a parent: CreaBlocco reads it to choose between the GUI
        /// field list for "RicercaArticoliEstesa" and the local fallback list.
        /// </summary>
        public string IDForm { get; set; }

        /// <summary>
        /// Also read by CreaBlocco, so it must be set before parenting. When true, spacing and
        /// padding are tighter and no footer with Pulisci/Cerca is added.
        /// </summary>
        public bool isRicercaEstesaSemplice { get; set; }
        private CoppiaValori cvMarca;
        private CoppiaValori cvTipologia;
        private CoppiaValori cvTipo;
        private CoppiaValori cvGruppo;
        private CoppiaValori cvStato;

        /// <summary>
        /// The model must exist before LoadUserDefaultRicercaArticolo, which writes cached criteria
        /// and keyboards into it. The option lists are built here too, before any popup can open.
        /// </summary>
        public RicercaArticoliEstesaView()
        {
            dizXFocus = new Dictionary<string, MyEntry>();
            model = new RicercaArticoliEstesaModel(this);
            LoadUserDefaultRicercaArticolo();
            BuildListaTipiRicerca();
            BuildListaTastiere();
            BuildDizionarioTastiera();
        }


        public string MyMBId => "RicercaArticoliEstesaView";

        public void CreaBlocco()
        {
            List<FieldGUI> listaCampiGUI = null;
            // For the extended-search form, the stored field list is extended with rows 6 and 7
            // (sales period and catalogues), and for company code "BASE" also with row 8. That row
            // carries field id "Linea" but is built as a storage-category selector.
            if (IDForm == "RicercaArticoliEstesa")
            {
                listaCampiGUI = GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, IDForm);
                FieldGUI fieldGUI = new FieldGUI();
                fieldGUI.IdForm = "RicercaArticoliEstesa";
                fieldGUI.IdField = "VendutoCliente";
                fieldGUI.IsAttivo = true;
                fieldGUI.Tipo = TipoCampoGui.SelettoreVendutoClientePeriodo;
                fieldGUI.IdRiga = 6;
                listaCampiGUI.Add(fieldGUI);

                FieldGUI fieldGUI2 = new FieldGUI();
                fieldGUI2.IdForm = "RicercaArticoliEstesa";
                fieldGUI2.IdField = "ArticoliXCataloghi";
                fieldGUI2.IsAttivo = true;
                fieldGUI2.Tipo = TipoCampoGui.SelettoreArticoliXCataloghi;
                fieldGUI2.IdRiga = 7;
                listaCampiGUI.Add(fieldGUI2);

                if (Ambiente.ambienteCorrente.CodiceSocietario == "BASE")
                {
                    FieldGUI fieldGUI3 = new FieldGUI();
                    fieldGUI3.IdForm = "RicercaArticoliEstesa";
                    fieldGUI3.IdField = "Linea";
                    fieldGUI3.IsAttivo = true;
                    fieldGUI3.Tipo = TipoCampoGui.SelettoreCategoriaStoccaggio;
                    fieldGUI3.IdRiga = 8;
                    listaCampiGUI.Add(fieldGUI3);
                }
            }
            else
            {
                // Any other form id gets the locally built list from getFieldDaCancellare instead.
                listaCampiGUI = getFieldDaCancellare();
            }

            scrollView = new ScrollView();
            stackLayout = new StackLayout();
            if (isRicercaEstesaSemplice)
            {
                scrollView.Padding = new Thickness(0, 0, 0, 100);

                stackLayout.Spacing = 0;
                stackLayout.Padding = new Thickness(0, 0, 0, 0);

                grid = new Grid
                {
                    RowSpacing = 0,
                    Padding = new Thickness(10,0,0,0),
                };
            }
            else
            {
                grid = new Grid
                {
                    RowSpacing = 10,
                    Padding = new Thickness(10, 30, 10, 30),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
            }


            if (listaCampiGUI.Count > 0)
            {
                // With MaxColumn fixed at 0, the outer grid gets exactly one column, so every
                // item's IdColonna is expected to be 0.
                var MaxColumn = 0;

                for (int i = 0; i <= MaxColumn; i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                }

                // Row count comes from the highest IdRiga, and rows are numbered from 0. If the
                // top row is 8, the loop adds 9 auto-height rows, 0 through 8, even where some
                // indices have no item.
                var MaxRow = listaCampiGUI.OrderByDescending(x => x.IdRiga).FirstOrDefault().IdRiga;

                for (int i = 0; i <= MaxRow; i++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }

                foreach (var item in listaCampiGUI)
                {
                    // Types without a case here produce no row and no switch, and the matching
                    // switch field stays null.
                    switch (item.Tipo)
                    {
                        case TipoCampoGui.Entry:
                            AddRicercaCell(item);
                            break;
                        case TipoCampoGui.LabelSeparatore:
                            AddSeparartore(item);
                            break;
                        case TipoCampoGui.SelettoreCampiRicerca:
                            AddCellSelector(item);
                            break;
                        case TipoCampoGui.SelettoreMarcaArticolo:
                            AddRigaSelettoreMarca(item);
                            break;
                        case TipoCampoGui.SelettoreTipoTipologiaArticolo:
                            AddRigaSelettoreTipoTipologia(item);
                            break;
                        case TipoCampoGui.SelettoreTipologiaArticolo:
                            AddRigaSelettoreTipologia(item);
                            break;
                        case TipoCampoGui.SelettoreGruppoArticolo:
                            AddRigaSelettoreGruppo(item);
                            break;
                        case TipoCampoGui.SelettoreStatoArticolo:
                            AddRigaSelettoreStato(item);
                            break;
                        case TipoCampoGui.SelettoreCategoriaStoccaggio:
                            AddRigaSelettoreCategoriaStoccaggio(item);
                            break;
                        case TipoCampoGui.SelettoreVendutoClientePeriodo:
                            AddRigaSelettoreVendutoClientePeriodo(item);
                            break;
                        case TipoCampoGui.SelettoreArticoliXCataloghi:
                            AddRigaSelettoreArticoliXCataloghi(item);
                            break;
                        case TipoCampoGui.SelettoreArticolo:
                            AddRigaSelettoreArticolo(item);
                            break;
                    }
                }

            }

            // The grid is wrapped in the ScrollView first, and the footer is added to the
            // StackLayout after it, so the buttons sit below the scrolling area instead of
            // scrolling with it.
            scrollView.Content = grid;

            stackLayout.Children.Add(scrollView);

            if (!isRicercaEstesaSemplice)
            {
                AddFooter();
            }
            
            Content = stackLayout;
        }

        /// <summary>
        /// Building is deferred until the view has a parent, so that callers can set IDForm and
        /// isRicercaEstesaSemplice after construction. BindingContext is assigned only after
        /// CreaBlocco, so the freshly created controls pick up the model's values in one pass.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (isFirstTime)
            {
                CreaBlocco();
                isFirstTime = false;
                this.BindingContext = model;
            }
        }

        /// <summary>
        /// Adds a plain bold label, titled with the translated IdField, as a section heading at the
        /// item's column and row.
        /// </summary>
        public void AddSeparartore(FieldGUI item)
        {
            var label = new LabelExt
            {
                Text = TranslateHelper.GetLabel(this, item.IdField),
                HeightRequest = 28,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            label.Style = StyleHelper.GetStileFromCodice("labelNera14B(T)");
            grid.Children.Add(label, item.IdColonna, item.IdRiga);
        }

        /// <summary>
        /// Builds a two-column row: a switch spanning both inner rows on the left, and a title with
        /// a status label on the right. The switch's click handler only sets the status label back
        /// to the translated "Tutto" text.
        /// </summary>
        public void AddCellSelector(FieldGUI item)
        {
            Grid grid = new Grid
            {
                Padding = new Thickness(10, 2, 10, 2)
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(22, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(78, GridUnitType.Absolute) });

            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });

            LabelExt lTitolo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(this, item.IdField),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            lTitolo.Style = null;
            grid.Children.Add(lTitolo, 1, 0);

            LabelExt lSelezioneRicerca = new LabelExt
            {
                Text = TranslateHelper.GetLabel(this, "Tutto"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            lSelezioneRicerca.Style = null;
            grid.Children.Add(lSelezioneRicerca, 1, 1);

            SuperSwitch swCampoRicerca = new SuperSwitch
            {
                ColorBKOff = Color.FromHex("DDDDDD"),
                ColorBKOn = Color.FromHex("00A9E4"),
                SizeWidth = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            swCampoRicerca.Clicked += ((sender, e) =>
            {
                lSelezioneRicerca.Text = TranslateHelper.GetLabel(this, "Tutto");
            });
            // The five-argument Add spans column 0 up to column 1 and row 0 up to row 2, so the
            // switch covers both 50-unit rows.
            grid.Children.Add(swCampoRicerca, 0, 1, 0, 2);


            this.grid.Children.Add(grid, item.IdColonna, item.IdRiga);
        }

        /// <summary>
        /// Shared builder for every selector row. The switch's IsToggled and the description
        /// label's Text bind to the model properties named by the two path strings, so those
        /// strings must match the model's property names exactly, including case. The built switch
        /// is returned, and callers store it in the field that their Clicked handler reads.
        /// </summary>
        private SuperSwitch AddRigaSelettore(FieldGUI item, string pathIsToggled, string pathDescrizione, EventHandler clicked, EventHandler toggled)
        {
            Grid grid = new Grid
            {
                Padding = new Thickness(10, 2, 10, 2)
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(22, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(78, GridUnitType.Absolute) });

            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });

            LabelExt lTitolo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(this, item.IdField),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            grid.Children.Add(lTitolo, 1, 0);

            LabelExt lDescrizione = new LabelExt
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            lDescrizione.SetBinding(Label.TextProperty, pathDescrizione);
            grid.Children.Add(lDescrizione, 1, 1);

            SuperSwitch swSelettore = new SuperSwitch
            {
                ColorBKOff = Color.FromHex("DDDDDD"),
                ColorBKOn = Color.FromHex("00A9E4"),
                SizeWidth = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            // Two-way sync happens through this binding: code that sets model.X_Istoggled flips
            // the switch, and the user flipping it updates the model.
            swSelettore.SetBinding(Switch.IsToggledProperty, pathIsToggled);
            swSelettore.Clicked += clicked;
            // Clicked and Toggled fire separately. The Clicked handlers reopen the popup whenever
            // the switch is already on, to change the value. The Toggled handlers open it only
            // when switching on with no selection, and clear the selection when switching off.
            swSelettore.Toggled += (s, e) => toggled(s, e);
            grid.Children.Add(swSelettore, 0, 1, 0, 2);

            this.grid.Children.Add(grid, item.IdColonna, item.IdRiga);
            return swSelettore;
        }

        /// <summary>
        /// The AddRigaSelettore... methods differ only in the binding paths, handler pair and
        /// switch field they fill.
        /// </summary>
        public void AddRigaSelettoreMarca(FieldGUI item)
        {
            sMarca = AddRigaSelettore(item, "Marca_Istoggled", "lDescMarca_Text", OnMarcaClicked, OnMarcaToggled);
        }

        public void AddRigaSelettoreTipoTipologia(FieldGUI item)
        {
            sTipoTipologia = AddRigaSelettore(item, "TipoTipologia_Istoggled", "lDescTipoTipologia_Text", OnTipoTipologiaClicked, OnTipoTipologiaToggled);
        }

        public void AddRigaSelettoreTipologia(FieldGUI item)
        {
            sTipologia = AddRigaSelettore(item, "Tipologia_Istoggled", "lDescTipologia_Text", OnTipologiaClicked, OnTipologiaToggled);
        }

        public void AddRigaSelettoreGruppo(FieldGUI item)
        {
            sGruppo = AddRigaSelettore(item, "Gruppo_Istoggled", "lDescGruppo_Text", OnGruppoClicked, OnGruppoToggled);
        }

        public void AddRigaSelettoreStato(FieldGUI item)
        {
            sStato = AddRigaSelettore(item, "Stato_Istoggled", "lDescStato_Text", OnStatoClicked, OnStatoToggled);
        }

        public void AddRigaSelettoreCategoriaStoccaggio(FieldGUI item)
        {
            sCStoccaggio = AddRigaSelettore(item, "CStoccaggio_Istoggled", "lDescCStoccaggio_Text", OnCStoccaggioClicked, OnCStoccaggioToggled);
        }

        public void AddRigaSelettoreVendutoClientePeriodo(FieldGUI item)
        {
            sVendutoCliente = AddRigaSelettore(item, "VendutoCliente_isToggled", "lDescVendutoCliente_Text", OnVendutoClienteClicked, OnVendutoClienteToggled);
        }

        public void AddRigaSelettoreArticoliXCataloghi(FieldGUI item)
        {
            sArticoliXCataloghi = AddRigaSelettore(item, "ArticoliCataloghi_isToggled", "lDescArticoliCataloghi_Text", OnArticoliXCataloghiClicked, OnArticoliXCataloghiToggled);
        }

        public void AddRigaSelettoreArticolo(FieldGUI item)
        {
            swCodArticolo = AddRigaSelettore(item, "CodiceArticolo_IsToggled", "lDescrCodArticolo_Text", OnCodArticoloClicked, OnCodArticoloToggled);
        }

        /// <summary>
        /// Builds a text-search row: a criterion button, the entry and a clear button in columns of
        /// 22, 66 and 12. All bindings are derived from IdField: for "codiceArticolo" the entry
        /// binds Text to codiceArticolo, Keyboard to tastiera_codiceArticolo and IsFocused to
        /// focus_codiceArticolo, and the button text binds to criterio_codiceArticolo.
        /// </summary>
        public void AddRicercaCell(FieldGUI item)
        {
            Grid grid = new Grid
            {
                Padding = new Thickness(10, 2, 10, 2)
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(22, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(66, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12, GridUnitType.Absolute) });

            grid.RowDefinitions.Add(new RowDefinition { Height = 32 });

            MyEntry entryParametro = new MyEntry
            {
                Placeholder = TranslateHelper.GetLabel(this, item.IdField),
                FontSize = 14,
            };
            entryParametro.SetBinding(Entry.TextProperty, item.IdField);
            entryParametro.SetBinding(Entry.KeyboardProperty, "tastiera_" + item.IdField);
            entryParametro.SetBinding(Entry.IsFocusedProperty, "focus_" + item.IdField);

            // Pressing the keyboard's return key runs the search directly, the same as the
            // footer's Cerca button.
            entryParametro.Completed += (sender, e) =>
            {
                eventoCerca?.Invoke(this, null);
            };

            ButtonExt buttonPopOver = new ButtonExt();
            buttonPopOver.SetBinding(Button.TextProperty, "criterio_" + item.IdField);
            buttonPopOver.Style = StyleHelper.GetStileFromCodice("bCriterio");

            // Opens the criterion/keyboard popup for this field. The field id is captured by the
            // closure, so each button edits only its own cache keys.
            buttonPopOver.Clicked += (sender, b) =>
            {
                MostraPopOverCriteri(item.IdField, entryParametro);
            };


            ButtonExt bPulisci = new ButtonExt()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            bPulisci.SetBinding(Button.TextProperty, "bPulisci");
            bPulisci.Style = StyleHelper.GetStileFromCodice("buttonFiltroStatistiche");

            grid.Children.Add(buttonPopOver, 0, 0);
            grid.Children.Add(entryParametro, 1, 0);
            grid.Children.Add(bPulisci, 2, 0);
            this.grid.Children.Add(grid, item.IdColonna, item.IdRiga);
            dizXFocus.Add(item.IdField, entryParametro);
        }

        /// <summary>
        /// Footer with Pulisci in column 0 and Cerca in column 2, separated by a 10-unit gap
        /// column. Each button's visibility is bound to a model flag. It is only built for the
        /// non-simple layout.
        /// </summary>
        public void AddFooter()
        {
            Grid footer = new Grid
            {
                Padding = new Thickness(10, 9, 10, 9),
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = StyleHelper.GetStileFromCodice("gridFooterRicercaClientiEstesaView")
            };

            footer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45, GridUnitType.Absolute) });
            footer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
            footer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45, GridUnitType.Absolute) });

            footer.RowDefinitions.Add(new RowDefinition { Height = 50 });

            ButtonExt bPulisciParametri = new ButtonExt()
            {
                Style = StyleHelper.GetStileFromCodice("buttonPulisci"),
                Text = TranslateHelper.GetLabel(this, "Pulisci")
            };
            bPulisciParametri.SetBinding(Button.IsVisibleProperty, "isBottonePulisciVisibile");
            bPulisciParametri.Clicked += Pulisci_Clicked;

            ButtonExt bCerca = new ButtonExt
            {
                Style = StyleHelper.GetStileFromCodice("buttonCerca"),
                Text = TranslateHelper.GetLabel(this, "Cerca")
            };
            bCerca.SetBinding(Button.IsVisibleProperty, "isBottoneCercaVisibile");
            bCerca.Clicked += (sender, e) =>
            {
                eventoCerca?.Invoke(this, null);
            };

            footer.Children.Add(bPulisciParametri, 0, 0);
            footer.Children.Add(bCerca, 2, 0);

            stackLayout.Children.Add(footer);
        }

        /// <summary>
        /// Clears the model before raising the event, so subscribers that re-run the search see the
        /// emptied parameters.
        /// </summary>
        public void Pulisci_Clicked(object sender, EventArgs e)
        {
            model.pulisciParametri();
            eventoPulisciParametri?.Invoke(this, null);
        }

        /// <summary>
        /// Lists all brands as code/description pairs and opens them in a 400x400 popup. The
        /// popup's sender is the chosen pair.
        /// </summary>
        private void ApriPopUpSelezioneMarca()
        {
            var coppie = new List<CoppiaValori>();

            var marche = Ambiente.ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo();
            foreach (var item in marche)
            {
                coppie.Add(new CoppiaValori(item.Codice, item.Descrizione));
            }
            var pop = new PopUpGenericoView(TranslateHelper.GetLabel(this, "Marca"), cvMarca, coppie);
            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 400, 400);
            pop.eventoOk += (senderP, eP) =>
            {
                // The description is set from the pair, but MarcaS is looked up by Codice in the
                // same brand list, so the stored entity is the data layer's object. If no code
                // matches, MarcaS becomes null.
                model.lDescMarca_Text = (senderP as CoppiaValori).Descrizione;
                MarcaS = marche.FirstOrDefault(x => x.Codice == (senderP as CoppiaValori).Codice);
                popup.Close();
            };
            // Closing while the description still equals the default text means nothing was
            // chosen, so both the model flag and the switch are turned off. This keeps a switch
            // from staying on with no brand.
            pop.eventoChiudi += (senderP, eP) =>
            {
                if (model.lDescMarca_Text == model.defaultTextMarca)
                {
                    model.Marca_Istoggled = false;
                    sMarca.isOn = false;
                }
                popup.Close();
            };
        }

        /// <summary>
        /// Same flow as the brand popup, over tipo-tipologia entries. It sets TipologiaS, which
        /// later filters the Tipologia list.
        /// </summary>
        private void ApriPopUpSelezioneTipologia()
        {
            var coppie = new List<CoppiaValori>();

            var tipiTipologia = Ambiente.ambienteCorrente.ArticoloDAL.GetListaTipiTipologiaArticolo();
            foreach (var item in tipiTipologia)
            {
                coppie.Add(new CoppiaValori(item.Codice, item.Descrizione));
            }
            var pop = new PopUpGenericoView(TranslateHelper.GetLabel(this, "TipoTipologia"),new CoppiaValori(), coppie);
            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 400, 400);
            pop.eventoOk += (senderP, eP) =>
            {
                model.lDescTipoTipologia_Text = (senderP as CoppiaValori).Descrizione;
                TipologiaS = tipiTipologia.FirstOrDefault(x => x.Codice == (senderP as CoppiaValori).Codice);
                popup.Close();
            };
            pop.eventoChiudi += (senderP, eP) =>
            {
                if (model.lDescTipoTipologia_Text == model.defaultTextTipoTipologia)
                {
                    model.TipoTipologia_Istoggled = false;
                    sTipoTipologia.isOn = false;
                }
                popup.Close();
            };
        }

        /// <summary>
        /// The list depends on the current TipologiaS. Choosing a tipo-tipologia first narrows the
        /// types offered, and without one, null is passed to GetListaTipiArticolo.
        /// </summary>
        private void ApriPopUpSelezioneTipo()
        {
            var coppie = new List<CoppiaValori>();

            var tipi = Ambiente.ambienteCorrente.ArticoloDAL.GetListaTipiArticolo(TipologiaS);
            foreach (var item in tipi)
            {
                coppie.Add(new CoppiaValori(item.Codice, item.Descrizione));
            }
            var pop = new PopUpGenericoView(TranslateHelper.GetLabel(this, "Tipologia"),new CoppiaValori(), coppie);
            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 400, 400);
            pop.eventoOk += (senderP, eP) =>
            {
                model.lDescTipologia_Text = (senderP as CoppiaValori).Descrizione;
                TipoS = tipi.FirstOrDefault(x => x.Codice == (senderP as CoppiaValori).Codice);
                popup.Close();
            };
            pop.eventoChiudi += (senderP, eP) =>
            {
                if (model.lDescTipologia_Text == model.defaultTextTipologia)
                {
                    model.Tipologia_Istoggled = false;
                    sTipologia.isOn = false;
                }
                popup.Close();
            };
        }

        private void ApriPopUpSelezioneGruppo()
        {
            var coppie = new List<CoppiaValori>();

            // Only groups flagged IsUsatoXRicercaMyMB are offered, and the selection is matched
            // against this filtered list.
            var gruppi = Ambiente.ambienteCorrente.ArticoloDAL.GetListaGruppiArticolo().Where(x=>x.IsUsatoXRicercaMyMB).ToList();
            foreach (var item in gruppi)
            {
                coppie.Add(new CoppiaValori(item.Codice, item.Descrizione));
            }
            var pop = new PopUpGenericoView(TranslateHelper.GetLabel(this, "Gruppo"),new CoppiaValori(), coppie);
            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 400, 400);
            pop.eventoOk += (senderP, eP) =>
            {
                model.lDescGruppo_Text = (senderP as CoppiaValori).Descrizione;
                GruppoS = gruppi.Where(x=> x.Codice == (senderP as CoppiaValori).Codice).FirstOrDefault();
                popup.Close();
            };
            pop.eventoChiudi += (senderP, eP) =>
            {
                if (model.lDescGruppo_Text == model.defaultTextGruppo)
                {
                    model.Gruppo_Istoggled = false;
                    sGruppo.isOn = false;
                }
                popup.Close();
            };
        }

        private void ApriPopUpSelezioneStato()
        {
            var coppie = new List<CoppiaValori>();

            var stati = Ambiente.ambienteCorrente.ArticoloDAL.GetListaStatiArticolo();
            foreach (var item in stati)
            {
                coppie.Add(new CoppiaValori(item.Codice, item.Descrizione));
            }
            var pop = new PopUpGenericoView(TranslateHelper.GetLabel(this, "Stato"),new CoppiaValori(), coppie);
            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 400, 400);
            pop.eventoOk += (senderP, eP) =>
            {
                model.lDescStato_Text = (senderP as CoppiaValori).Descrizione;
                StatoS = stati.Where(x=>x.Codice == (senderP as CoppiaValori).Codice).FirstOrDefault();
                popup.Close();
            };
            pop.eventoChiudi += (senderP, eP) =>
            {
                if (model.lDescStato_Text == model.defaultTextStato)
                {
                    model.Stato_Istoggled = false;
                    sStato.isOn = false;
                }
                popup.Close();
            };
        }

        /// <summary>
        /// Storage categories already arrive as CoppiaValori, so no conversion loop is needed, and
        /// the chosen pair is stored directly as the selection.
        /// </summary>
        private void ApriPopUpSelezioneCategoriaStoccaggio()
        {
            var coppie = Ambiente.ambienteCorrente.LogisticaDAL.GetCategorieDiStoccaggio(string.Empty);

            var pop = new PopUpGenericoView(TranslateHelper.GetLabel(this, "CStoccaggio"), new CoppiaValori(), coppie);
            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 400, 400);
            pop.eventoOk += (senderP, eP) =>
            {
                model.lDescCStoccaggio_Text = (senderP as CoppiaValori).Descrizione;

                CategoriaStoccaggioS = (senderP as CoppiaValori);
                popup.Close();
            };
            pop.eventoChiudi += (senderP, eP) =>
            {
                if (model.lDescCStoccaggio_Text == model.defaultTextCStoccaggio)
                {
                    model.CStoccaggio_Istoggled = false;
                    sCStoccaggio.isOn = false;
                }
                popup.Close();
            };
        }

        /// <summary>
        /// Options grow with the configured maximum number of months. O and S are offered for any
        /// value, then M above 0, T above 2, 6 above 5, 12 above 11 and 24 above 21. For example, a
        /// value of 6 gives O, S, M, T and 6, and a value of 0 gives only O and S.
        /// </summary>
        private void ApriPopUpSelezioneVendutoClientePeriodo()
        {
            var mesiIntervalloRicercaOrdini = Ambiente.ambienteCorrente.ParametriDAL.NumeroMassimoMesiIntervalloRicercaOrdini;
            var coppie = new List<CoppiaValori>();
            coppie.Add(new CoppiaValori("O", "Ultimo Ordine"));
            coppie.Add(new CoppiaValori("S", "Ultima Settimana"));
            if (mesiIntervalloRicercaOrdini > 0)
            {
                coppie.Add(new CoppiaValori("M", "Ultimo Mese"));
            }
            if(mesiIntervalloRicercaOrdini > 2)
            {
                coppie.Add(new CoppiaValori("T", "Ultimo Trimestre"));
            }
            if (mesiIntervalloRicercaOrdini > 5)
            {
                coppie.Add(new CoppiaValori("6", "Ultimo Semestre"));
            }
            if (mesiIntervalloRicercaOrdini > 11)
            {
                coppie.Add(new CoppiaValori("12", "Ultimi 12 Mesi"));
            }
            if (mesiIntervalloRicercaOrdini > 21)
            {
                coppie.Add(new CoppiaValori("24", "Ultimi 24 Mesi"));
            }

            // The popup title here is a fixed string rather than going through TranslateHelper,
            // and the option texts above are fixed as well.
            var pop = new PopUpGenericoView("Venduto Cliente per periodo", new CoppiaValori(), coppie);
            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 400, 400);
            pop.eventoOk += (senderP, eP) =>
            {
                model.lDescVendutoCliente_Text = (senderP as CoppiaValori).Descrizione;

                VendutoClienteS = (senderP as CoppiaValori);
                popup.Close();
            };
            pop.eventoChiudi += (senderP, eP) =>
            {
                if (model.lDescVendutoCliente_Text == model.defaultTextVendutoCliente)
                {
                    model.VendutoCliente_isToggled = false;
                    sVendutoCliente.isOn = false;
                }
                popup.Close();
            };
        }

        private void ApriPopUpSelezioneArticoliXCataloghi()
        {
            var coppie = new List<CoppiaValori>();
            
            // Each pair uses the catalogue's ID as Codice and the catalogue's Codice as
            // Descrizione, so the description label shows the catalogue code while the ID is what
            // gets stored.
            var cataloghi = Ambiente.ambienteCorrente.ArticoloDAL.GetListaCataloghiArticoli(60, -1);
            foreach (var item in cataloghi)
            {
                coppie.Add(new CoppiaValori(item.ID.ToString(), item.Codice));
            }

            var pop = new PopUpGenericoView("Cataloghi", new CoppiaValori(), coppie);
            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 400, 400);
            pop.eventoOk += (senderP, eP) =>
            {
                model.lDescArticoliCataloghi_Text = (senderP as CoppiaValori).Descrizione;

                ArticoliCataloghiS = (senderP as CoppiaValori);
                popup.Close();
            };
            pop.eventoChiudi += (senderP, eP) =>
            {
                if (model.lDescArticoliCataloghi_Text == model.defaultTextArticoliCataloghi)
                {
                    model.ArticoliCataloghi_isToggled = false;
                    sArticoliXCataloghi.isOn = false;
                }
                popup.Close();
            };
        }

        /// <summary>
        /// Offers three promotion options, "0", "1" and "2", with "0" (Tutte) preselected, in a
        /// 450x450 popup.
        /// </summary>
        private void SelezionePromozioniArticoli()
        {
            CoppiaValori cvDef = new CoppiaValori("0", TranslateHelper.GetLabel(this, "Tutte"));
            var coppie = new List<CoppiaValori>();
            coppie.Add(cvDef);
            coppie.Add(new CoppiaValori("1", TranslateHelper.GetLabel(this, "Attive")));
            coppie.Add(new CoppiaValori("2", TranslateHelper.GetLabel(this, "Disattive")));

            var pop = new PopUpGenericoView(TranslateHelper.GetLabel(this, "RicercaArticoli"), cvDef, coppie);

            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 450, 450);
            pop.eventoOk += (senderP, eP) =>
            {
                cvDef = (senderP as CoppiaValori);
                // Choosing "2" still stores the choice in TipoPromozioneSel but leaves the
                // description at model.defaultPromozione. That is the same value the close handler
                // treats as nothing chosen.
                if (cvDef.Codice.Equals("2"))
                {
                    TipoPromozioneSel = cvDef;
                    model.lDescrPromozione_Text = model.defaultPromozione;
                }
                else
                {
                    TipoPromozioneSel = cvDef;
                    model.lDescrPromozione_Text = cvDef.Descrizione;
                }
                popup.Close();
            };
            pop.eventoChiudi += (senderP, eP) =>
            {
                if (model.lDescrPromozione_Text == model.defaultPromozione)
                {
                    model.PromozioneArt_IsToggled = false;
                    swPromozione.isOn = false;
                }
                popup.Close();
            };
        }

        /// <summary>
        /// Asks each switch that exists to redraw from its state. Null checks are needed because
        /// only the rows present in the field list created their switch.
        /// </summary>
        public void RinfrescaSuperswitch()
        {
            if (sMarca != null)
            {
                sMarca.Refresh();
            }

            if(swCodArticolo != null)
            {
                swCodArticolo.Refresh();
            }
            
            if (sTipologia != null)
            {
                sTipologia.Refresh();
            }

            if (sTipoTipologia != null)
            {
                sTipoTipologia.Refresh();
            }

            if (swPromozione != null)
            {
                swPromozione.Refresh();
            }

            if(sGruppo != null)
            {
                sGruppo.Refresh();
            }

            if (sStato != null)
            {
                sStato.Refresh();
            }

            if (sCStoccaggio != null)
            {
                sCStoccaggio.Refresh();
            }

            if (sVendutoCliente != null)
            {
                sVendutoCliente.Refresh();
            }

            if (sArticoliXCataloghi != null)
            {
                sArticoliXCataloghi.Refresh();
            }       
        }

        /// <summary>
        /// Opens the article search popup through PopUpManager instead of BaseLayout. The commands
        /// are assigned after opening and are only invoked later on user action.
        /// </summary>
        private void SelezionaArticolo()
        {
            RicercaArticoliPopUpViewModel ricercaArticoli = new RicercaArticoliPopUpViewModel(750, 700);
            PopUpManager.OpenPopUp(ricercaArticoli);

            ricercaArticoli.CloseCommand = new Command(PopUpManager.ClosePopUp);
            ricercaArticoli.ConfirmCommand = new Command(() =>
            {
                // The popup is closed before reading its selection. The selected article is
                // dereferenced right after, so confirming assumes an article was picked.
                PopUpManager.ClosePopUp();
                ArticoloSel = ricercaArticoli.ArticoloSelezionato;
                model.lDescrCodArticolo_Text = ArticoloSel.Codice;
                model.DescrioneArticolo = ArticoloSel.Descrizione.ToString();

            });

        }

        /// <summary>
        /// Codes and enum names must stay paired as described for listaTipiRicerca, because cached
        /// criteria are stored as enum names and matched back by Descrizione.
        /// </summary>
        public void BuildListaTipiRicerca()
        {
            listaTipiRicerca = new List<CoppiaValori>();
            listaTipiRicerca.Add(new CoppiaValori("2", TipoRicercaStringa.Contengono.ToString()));
            listaTipiRicerca.Add(new CoppiaValori("0", TipoRicercaStringa.Inizino.ToString()));
            listaTipiRicerca.Add(new CoppiaValori("1", TipoRicercaStringa.Finiscano.ToString()));
            listaTipiRicerca.Add(new CoppiaValori("3", TipoRicercaStringa.Uguale.ToString()));
        }

        public void BuildListaTastiere()
        {
            listaTipiTastiera = new List<CoppiaValori>();
            listaTipiTastiera.Add(new CoppiaValori("0", "Numerica"));
            listaTipiTastiera.Add(new CoppiaValori("1", "Alfanumerica"));
        }

        /// <summary>
        /// Maps keyboard option codes to Keyboard instances for changes made in the popup: "0"
        /// gives Keyboard.Numeric and "1" gives Keyboard.Text. Values reloaded from the cache
        /// instead go through GetKeyboardFromString, which returns Keyboard.Default for
        /// "Alfanumerica".
        /// </summary>
        public void BuildDizionarioTastiera()
        {
            dicTastiere = new Dictionary<string, Keyboard>();
            var KEY_APPREV_PLAIN = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
            // This assignment replaces the keyboard created on the line above, so "1" ends up
            // mapped to Keyboard.Text.
            KEY_APPREV_PLAIN = Keyboard.Text;
            dicTastiere.Add("0", Keyboard.Numeric);
            dicTastiere.Add("1", KEY_APPREV_PLAIN);
        }


        /// <summary>
        /// Seeds the model with each text field's saved criterion and keyboard. A missing key
        /// leaves the out string null. For keyboards, that null falls through to Keyboard.Default.
        /// </summary>
        public void LoadUserDefaultRicercaArticolo()
        {
            // The dictionary is kept in a field rather than a local, because MostraPopOverCriteri
            // changes this same instance and saves it back.
            dicRicercaEstesaArticolo = GestioneUtility.GetCacheRicecaEstesaArticolo(Ambiente.ambienteCorrente);

            dicRicercaEstesaArticolo.TryGetValue("criterio_ricercaEstesaArticolo", out string criterio_ricercaEstesaArticolo);
            model.TipoRicerca_ricercaEstesaArticolo = GestioneUtility.GetTipoRicercaStringaFromString(criterio_ricercaEstesaArticolo);

            dicRicercaEstesaArticolo.TryGetValue("criterio_codiceArticolo", out string criterio_codiceArticolo);
            model.TipoRicerca_codiceArticolo = GestioneUtility.GetTipoRicercaStringaFromString(criterio_codiceArticolo);

            dicRicercaEstesaArticolo.TryGetValue("criterio_descrizioneArticolo", out string criterio_descrizioneArticolo);
            model.TipoRicerca_descrizioneArticolo = GestioneUtility.GetTipoRicercaStringaFromString(criterio_descrizioneArticolo);

            dicRicercaEstesaArticolo.TryGetValue("tastiera_ricercaEstesaArticolo", out string tastiera_ricercaEstesaArticolo);
            model.tastiera_ricercaEstesaArticolo = GetKeyboardFromString(tastiera_ricercaEstesaArticolo);

            dicRicercaEstesaArticolo.TryGetValue("tastiera_codiceArticolo", out string tastiera_codiceArticolo);
            model.tastiera_codiceArticolo = GetKeyboardFromString(tastiera_codiceArticolo);

            dicRicercaEstesaArticolo.TryGetValue("tastiera_descrizioneArticolo", out string tastiera_descrizioneArticolo);
            model.tastiera_descrizioneArticolo = GetKeyboardFromString(tastiera_descrizioneArticolo);

            dicRicercaEstesaArticolo.TryGetValue("criterio_codiceArticoloCliente", out string criterio_codiceArticoloCliente);
            model.TipoRicerca_codiceArticoloCliente = GestioneUtility.GetTipoRicercaStringaFromString(criterio_codiceArticoloCliente);

            dicRicercaEstesaArticolo.TryGetValue("tastiera_codiceArticoloCliente", out string tastiera_codiceArticoloCliente);
            model.tastiera_codiceArticoloCliente = GetKeyboardFromString(tastiera_codiceArticoloCliente);

            dicRicercaEstesaArticolo.TryGetValue("criterio_codiceArticoloFornitore", out string criterio_codiceArticoloFornitore);
            model.TipoRicerca_codiceArticoloFornitore = GestioneUtility.GetTipoRicercaStringaFromString(criterio_codiceArticoloFornitore);

            dicRicercaEstesaArticolo.TryGetValue("tastiera_codiceArticoloFornitore", out string tastiera_codiceArticoloFornitore);
            model.tastiera_codiceArticoloFornitore = GetKeyboardFromString(tastiera_codiceArticoloFornitore);

            dicRicercaEstesaArticolo.TryGetValue("criterio_codiceArticoloInterno", out string criterio_codiceArticoloInterno);
            model.TipoRicerca_codiceArticoloInterno = GestioneUtility.GetTipoRicercaStringaFromString(criterio_codiceArticoloInterno);

            dicRicercaEstesaArticolo.TryGetValue("tastiera_codiceArticoloInterno", out string tastiera_codiceArticoloInterno);
            model.tastiera_codiceArticoloInterno = GetKeyboardFromString(tastiera_codiceArticoloInterno);

            dicRicercaEstesaArticolo.TryGetValue("criterio_barcodeArticolo", out string criterio_barcodeArticolo);
            model.TipoRicerca_barcodeArticolo = GestioneUtility.GetTipoRicercaStringaFromString(criterio_barcodeArticolo);

            dicRicercaEstesaArticolo.TryGetValue("tastiera_barcodeArticolo", out string tastiera_barcodeArticolo);
            model.tastiera_barcodeArticolo = GetKeyboardFromString(tastiera_barcodeArticolo);

        }

        /// <summary>
        /// Decodes the keyboard names stored in the cache. "Numerica" gives Keyboard.Numeric, and
        /// "Alfanumerica", null or any other text gives Keyboard.Default.
        /// </summary>
        public static Keyboard GetKeyboardFromString(string codiceKeyboard)
        {
            switch (codiceKeyboard)
            {
                case "Numerica":
                    return Keyboard.Numeric;
                case "Alfanumerica":
                    return Keyboard.Default;
                default:
                    return Keyboard.Default;
            }
        }

        /// <summary>
        /// Opens a two-list popup for one text field: keyboard on one side, search criterion on the
        /// other. Each list is preselected from the cached values for that field. NomePopUp is the
        /// field's IdField, so it also builds the cache keys.
        /// </summary>
        public void MostraPopOverCriteri(string NomePopUp, MyEntry entry)
        {
            var keyboard = GetStringKeyboardFromIdFiled(NomePopUp);

            // With no saved keyboard for this field, keyboard is null, no description matches, and
            // cp_tastiera_df is null, so the popup opens with no keyboard preselected. The same
            // holds for cp_criterio_df and the criterion.
            var cp_tastiera_df = listaTipiTastiera.Where(x => x.Descrizione == keyboard).SingleOrDefault();

            var tiporicerca = GetStringTipoRicercaStringaFromIdFiled(NomePopUp);


            var cp_criterio_df = listaTipiRicerca.Where(x => x.Descrizione == tiporicerca).SingleOrDefault();

            // Translated copies are built for display only. The originals in listaTipiTastiera and
            // listaTipiRicerca keep untranslated descriptions, which is what cache values are
            // matched against, so the preselection is carried over by Codice.
            var coppieProvvTastiere = new List<CoppiaValori>();
            foreach (var item in listaTipiTastiera)
            {
                var temp = new CoppiaValori();
                temp.Codice = item.Codice;
                temp.Descrizione = TranslateHelper.GetLabel(this, item.Descrizione);
                coppieProvvTastiere.Add(temp);
            }
            var cpProvTastiere = coppieProvvTastiere.FirstOrDefault(x => x.Codice == cp_tastiera_df?.Codice);

            var coppieProvvCriteri = new List<CoppiaValori>();
            foreach (var item in listaTipiRicerca)
            {
                var temp = new CoppiaValori();
                temp.Codice = item.Codice;
                temp.Descrizione = TranslateHelper.GetLabel(this, item.Descrizione);
                coppieProvvCriteri.Add(temp);
            }
            var cpProvCriteri = coppieProvvCriteri.FirstOrDefault(x => x.Codice == cp_criterio_df?.Codice);


            var pop = new PopUpGenericoDoppiaListaView(TranslateHelper.GetLabel(this, NomePopUp), TranslateHelper.GetLabel(this, "Tastiera"), cpProvTastiere, coppieProvvTastiere, TranslateHelper.GetLabel(this, "Criterio"), cpProvCriteri, coppieProvvCriteri);
            var popup = BaseLayout.FindBaseLayout(this).OpenPopup(pop, 400, 400);

            pop.eventoOk += (senderP, eP) =>
            {
                // ItemSelected1 is the keyboard list and ItemSelected2 the criterion list,
                // following the order of the constructor arguments. Either can be null if nothing
                // was picked, and then that setting is left untouched.
                var cv_tastiera = pop.model.ItemSelected1;
                var cv_criteriotmp = pop.model.ItemSelected2;

                if (cv_criteriotmp != null)
                {
                    // The criterion is stored as the enum member name. For example, code "3"
                    // becomes the name of TipoRicercaStringa value 3, and that name is what
                    // LoadUserDefaultRicercaArticolo and the preselection read back.
                    string codiceRicerca = ((TipoRicercaStringa)int.Parse(cv_criteriotmp.Codice)).ToString();
                    var key = "criterio_" + pop.model.idField;
                    // Remove followed by Add overwrites any earlier value for the key, since Add
                    // alone throws on an existing key.
                    if (dicRicercaEstesaArticolo.ContainsKey(key))
                    {
                        dicRicercaEstesaArticolo.Remove(key);
                    }
                    dicRicercaEstesaArticolo.Add(key, codiceRicerca);
                }

                if (cv_tastiera != null)
                {
                    // The keyboard is stored by its untranslated description. For example, code
                    // "0" is saved as "Numerica", the text GetKeyboardFromString decodes on the
                    // next load.
                    var codiceKeyboard = listaTipiTastiera.Where(x => x.Codice == cv_tastiera.Codice).SingleOrDefault().Descrizione;
                    var key = "tastiera_" + pop.model.idField;
                    if (dicRicercaEstesaArticolo.ContainsKey(key))
                    {
                        dicRicercaEstesaArticolo.Remove(key);
                    }
                    dicRicercaEstesaArticolo.Add(key, codiceKeyboard);
                }

                // The cache is saved on every OK, even when neither list had a selection, in which
                // case the unchanged dictionary is written back.
                GestioneUtility.SaveCacheRicecaEstesaArticolo(Ambiente.ambienteCorrente, dicRicercaEstesaArticolo);

                // The model property to update is found by comparing pop.model.idField with each
                // field name's translated label. If none matches, only the cache changes, and the
                // model picks the new settings up at the next LoadUserDefaultRicercaArticolo.
                if (pop.model.idField == TranslateHelper.GetLabel(this, "CodiceArticolo"))
                {
                    if (cv_criteriotmp != null)
                    {
                        model.TipoRicerca_codiceArticolo = ((TipoRicercaStringa)int.Parse(cv_criteriotmp.Codice));
                    }
                    if (cv_tastiera != null)
                    {
                        // A code missing from dicTastiere leaves the out value null, and that null
                        // is assigned to the model keyboard.
                        dicTastiere.TryGetValue(cv_tastiera.Codice, out Keyboard tastiera);
                        model.tastiera_codiceArticolo = tastiera;
                    }
                }
                else if (pop.model.idField == TranslateHelper.GetLabel(this, "descrizioneArticolo"))
                {
                    if (cv_criteriotmp != null)
                    {
                        model.TipoRicerca_descrizioneArticolo = ((TipoRicercaStringa)int.Parse(cv_criteriotmp.Codice));
                    }
                    if (cv_tastiera != null)
                    {
                        dicTastiere.TryGetValue(cv_tastiera.Codice, out Keyboard tastiera);
                        model.tastiera_descrizioneArticolo = tastiera;
                    }
                }

                else if (pop.model.idField == TranslateHelper.GetLabel(this, "ricercaEstesaArticolo"))
                {
                    if (cv_criteriotmp != null)
                    {
                        model.TipoRicerca_ricercaEstesaArticolo = ((TipoRicercaStringa)int.Parse(cv_criteriotmp.Codice));
                    }
                    if (cv_tastiera != null)
                    {
                        dicTastiere.TryGetValue(cv_tastiera.Codice, out Keyboard tastiera);
                        model.tastiera_ricercaEstesaArticolo = tastiera;
                    }
                }

                else if (pop.model.idField == TranslateHelper.GetLabel(this, "codiceArticoloCliente"))
                {
                    if (cv_criteriotmp != null)
                    {
                        model.TipoRicerca_codiceArticoloCliente = ((TipoRicercaStringa)int.Parse(cv_criteriotmp.Codice));
                    }
                    if (cv_tastiera != null)
                    {
                        dicTastiere.TryGetValue(cv_tastiera.Codice, out Keyboard tastiera);
                        model.tastiera_codiceArticoloCliente = tastiera;
                    }
                }

                else if (pop.model.idField == TranslateHelper.GetLabel(this, "codiceArticoloFornitore"))
                {
                    if (cv_criteriotmp != null)
                    {
                        model.TipoRicerca_codiceArticoloFornitore = ((TipoRicercaStringa)int.Parse(cv_criteriotmp.Codice));
                    }
                    if (cv_tastiera != null)
                    {
                        dicTastiere.TryGetValue(cv_tastiera.Codice, out Keyboard tastiera);
                        model.tastiera_codiceArticoloFornitore = tastiera;
                    }
                }

                else if (pop.model.idField == TranslateHelper.GetLabel(this, "codiceArticoloInterno"))
                {
                    if (cv_criteriotmp != null)
                    {
                        model.TipoRicerca_codiceArticoloInterno = ((TipoRicercaStringa)int.Parse(cv_criteriotmp.Codice));
                    }
                    if (cv_tastiera != null)
                    {
                        dicTastiere.TryGetValue(cv_tastiera.Codice, out Keyboard tastiera);
                        model.tastiera_codiceArticoloInterno = tastiera;
                    }
                }

                else if (pop.model.idField == TranslateHelper.GetLabel(this, "barcodeArticolo"))
                {
                    if (cv_criteriotmp != null)
                    {
                        model.TipoRicerca_barcodeArticolo = ((TipoRicercaStringa)int.Parse(cv_criteriotmp.Codice));
                    }
                    if (cv_tastiera != null)
                    {
                        dicTastiere.TryGetValue(cv_tastiera.Codice, out Keyboard tastiera);
                        model.tastiera_barcodeArticolo = tastiera;
                    }
                }

                popup.Close();
            };

            pop.eventoChiudi += (senderP, eP) =>
            {
                popup.Close();
            };
        }

        /// <summary>
        /// A Where/SingleOrDefault on the dictionary returns a default KeyValuePair when the key is
        /// absent, so the result is null rather than an exception. Dictionary keys are unique, so
        /// Single never sees two matches.
        /// </summary>
        public string GetStringKeyboardFromIdFiled(string idField)
        {
            return dicRicercaEstesaArticolo.Where(x => x.Key == "tastiera_" + idField).SingleOrDefault().Value;
        }

        public string GetStringTipoRicercaStringaFromIdFiled(string idField)
        {
            return dicRicercaEstesaArticolo.Where(x => x.Key == "criterio_" + idField).SingleOrDefault().Value;
        }

        /// <summary>
        /// Presets selections from a caller. Each non-null argument sets the selection property,
        /// turns the model switch flag on and shows its description. Null arguments leave the
        /// current state as it is.
        /// </summary>
        public void SetParametriEsterni(MarcaArticolo marca, TipoTipologiaArticolo tipologia, TipoArticolo tipo, GruppoArticolo gruppo, 
            StatoArticolo stato, CoppiaValori categoriaStoccaggio, CoppiaValori vendutoCliente, CoppiaValori articoliCataloghi, CoppiaValori promozione, Articolo articolo)
        {
            if (marca != null)
            {
                // The selection is set before the toggle flag. If the bound switch raises Toggled
                // as a result, the handler sees a non-null selection and does not open the popup.
                MarcaS = marca;
                model.Marca_Istoggled = true;
                model.lDescMarca_Text = marca.Descrizione;
            }
            if (tipologia != null)
            {
                TipologiaS = tipologia;
                model.TipoTipologia_Istoggled = true;
                model.lDescTipoTipologia_Text = tipologia.Descrizione;
            }
            if (tipo != null)
            {
                TipoS = tipo;
                model.Tipologia_Istoggled = true;
                model.lDescTipologia_Text = tipo.Descrizione;
            }
            if (gruppo != null)
            {
                GruppoS = gruppo;
                model.Gruppo_Istoggled = true;
                model.lDescGruppo_Text = gruppo.Descrizione;
            }
            if (stato != null)
            {
                StatoS = stato;
                model.Stato_Istoggled = true;
                model.lDescStato_Text = stato.Descrizione;
            }
            if (categoriaStoccaggio != null)
            {
                CategoriaStoccaggioS = categoriaStoccaggio;
                model.CStoccaggio_Istoggled = true;
                model.lDescCStoccaggio_Text = categoriaStoccaggio.Descrizione;
            }
            if (vendutoCliente != null)
            {
                VendutoClienteS = vendutoCliente;
                model.VendutoCliente_isToggled = true;
                model.lDescVendutoCliente_Text = vendutoCliente.Descrizione;
            }
            if (articoliCataloghi != null)
            {
                ArticoliCataloghiS = articoliCataloghi;
                model.ArticoliCataloghi_isToggled = true;
                model.lDescArticoliCataloghi_Text = articoliCataloghi.Descrizione;
            }
            if(promozione != null)
            {
                TipoPromozioneSel = promozione;
                model.PromozioneArt_IsToggled = true;
                model.lDescrPromozione_Text = promozione.Descrizione;
            }
            if (articolo != null)
            {
                ArticoloSel = articolo;
                model.CodiceArticolo_IsToggled = true;
                model.lDescrCodArticolo_Text = articolo.Codice;
                // The article's description is also copied into the model, so the row shows both
                // code and description.
                model.DescrioneArticolo = ArticoloSel.Descrizione.ToString();               
            }
        }

        #region Metodi Privati
        /// <summary>
        /// Fallback layout for forms without a stored field list: one selector row per type, all in
        /// column 0, with IdRiga equal to the position in the list. For "ImpostazioniDocumenti"
        /// with company code "BASE", the rows run from article (row 0), through brand 1 to state 5,
        /// to storage category 6. Otherwise brand takes row 0 and state row 4.
        /// </summary>
        private List<FieldGUI> getFieldDaCancellare()
        {
            List<FieldGUI> listaCampi = new List<FieldGUI>();

            List<TipoCampoGui> listaTipiCampiDaCancellare = new List<TipoCampoGui>(new TipoCampoGui[]
                    {
                        TipoCampoGui.SelettoreMarcaArticolo,
                        TipoCampoGui.SelettoreTipoTipologiaArticolo,
                        TipoCampoGui.SelettoreTipologiaArticolo,
                        TipoCampoGui.SelettoreGruppoArticolo,
                        TipoCampoGui.SelettoreStatoArticolo
                    });
            if (IDForm == "ImpostazioniDocumenti")
            {
                // Inserted at the front, so the article selector takes row 0 and every other row
                // shifts down by one.
                listaTipiCampiDaCancellare.Insert(0, TipoCampoGui.SelettoreArticolo);
            }
            if (Ambiente.ambienteCorrente.CodiceSocietario == "BASE")
            {
                listaTipiCampiDaCancellare.Add(TipoCampoGui.SelettoreCategoriaStoccaggio);
            }
            for (int i = 0; i < listaTipiCampiDaCancellare.Count; i++)
            {
                FieldGUI fieldGUI = new FieldGUI
                {
                    Tipo = listaTipiCampiDaCancellare[i],
                    IdColonna = 0,
                    IdRiga = i
                };
                listaCampi.Add(fieldGUI);
            }

            return listaCampi;
        }

        /// <summary>
        /// A tap on a switch that is already on reopens the brand list so the choice can be
        /// changed. A tap on a switch that is off does nothing here, and Toggled handles the change
        /// instead.
        /// </summary>
        private void OnMarcaClicked(object sender, EventArgs e)
        {
            if (sMarca.isOn)
            {
                ApriPopUpSelezioneMarca();
            }
        }

        /// <summary>
        /// The brand handler reads the bound model flag, while the other Toggled handlers read
        /// their switch's isOn. The binding keeps both in step. Turning the switch on opens the
        /// picker only if no brand is set yet. Turning it off resets the description and clears
        /// MarcaS, which also empties model.codiceMarca.
        /// </summary>
        private void OnMarcaToggled(object sender, EventArgs e)
        {
            if (model.Marca_Istoggled)
            {
                if (MarcaS == null)
                {
                    ApriPopUpSelezioneMarca();
                }
            }
            else
            {
                model.lDescMarca_Text = model.defaultTextMarca;
                MarcaS = null;
            }

        }

        private void OnTipoTipologiaClicked(object sender, EventArgs e)
        {
            if (sTipoTipologia.isOn)
            {
                ApriPopUpSelezioneTipologia();
            }
        }


        /// <summary>
        /// Turning this switch off also clears TipologiaS, so the next Tipologia popup receives
        /// null instead of the earlier tipo-tipologia.
        /// </summary>
        private void OnTipoTipologiaToggled(object sender, EventArgs e)
        {
            if (sTipoTipologia.isOn)
            {
                if (TipologiaS == null)
                {
                    ApriPopUpSelezioneTipologia();
                }
            }
            else
            {
                model.lDescTipoTipologia_Text = model.defaultTextTipoTipologia;
                TipologiaS = null;
            }

        }

        private void OnTipologiaClicked(object sender, EventArgs e)
        {
            if (sTipologia.isOn)
            {
                ApriPopUpSelezioneTipo();
            }
        }

        /// <summary>
        /// Clears TipoS, and through its setter model.codiceTipologia, when the switch is turned
        /// off.
        /// </summary>
        private void OnTipologiaToggled(object sender, EventArgs e)
        {
            if (sTipologia.isOn)
            {
                if (TipoS == null)
                {
                    ApriPopUpSelezioneTipo();
                }
            }
            else
            {
                model.lDescTipologia_Text = model.defaultTextTipologia;
                TipoS = null;
            }

        }

        private void OnGruppoClicked(object sender, EventArgs e)
        {
            if (sGruppo.isOn)
            {
                ApriPopUpSelezioneGruppo();
            }
        }

        /// <summary>
        /// Turning off resets the group description and clears GruppoS. Turning on opens the
        /// filtered group list only if no group is set.
        /// </summary>
        private void OnGruppoToggled(object sender, EventArgs e)
        {
            if (sGruppo.isOn)
            {
                if (GruppoS == null)
                {
                    ApriPopUpSelezioneGruppo();
                }
            }
            else
            {
                model.lDescGruppo_Text = model.defaultTextGruppo;
                GruppoS = null;
            }

        }

        private void OnStatoClicked(object sender, EventArgs e)
        {
            if (sStato.isOn)
            {
                ApriPopUpSelezioneStato();
            }
        }

        /// <summary>
        /// Same on/off handling for the article state selection.
        /// </summary>
        private void OnStatoToggled(object sender, EventArgs e)
        {
            if (sStato.isOn)
            {
                if (StatoS == null)
                {
                    ApriPopUpSelezioneStato();
                }
            }
            else
            {
                model.lDescStato_Text = model.defaultTextStato;
                StatoS = null;
            }
        }

        private void OnCStoccaggioClicked(object sender, EventArgs e)
        {
            if (sCStoccaggio.isOn)
            {
                ApriPopUpSelezioneCategoriaStoccaggio();
            }
        }

        /// <summary>
        /// Turning off clears the stored storage-category pair and its code in the model.
        /// </summary>
        private void OnCStoccaggioToggled(object sender, EventArgs e)
        {
            if (sCStoccaggio.isOn)
            {
                if (CategoriaStoccaggioS == null)
                {
                    ApriPopUpSelezioneCategoriaStoccaggio();
                }
            }
            else
            {
                model.lDescCStoccaggio_Text = model.defaultTextCStoccaggio;
                CategoriaStoccaggioS = null;
            }
        }

        private void OnVendutoClienteClicked(object sender, EventArgs e)
        {
            if (sVendutoCliente.isOn)
            {
                ApriPopUpSelezioneVendutoClientePeriodo();
            }
        }

        /// <summary>
        /// Turning off clears the chosen sales period. Turning on with none chosen opens the period
        /// list, whose options depend on the configured month limit.
        /// </summary>
        private void OnVendutoClienteToggled(object sender, EventArgs e)
        {
            if (sVendutoCliente.isOn)
            {
                if (VendutoClienteS == null)
                {
                    ApriPopUpSelezioneVendutoClientePeriodo();
                }
            }
            else
            {
                model.lDescVendutoCliente_Text = model.defaultTextVendutoCliente;
                VendutoClienteS = null;
            }
        }

        private void OnArticoliXCataloghiClicked(object sender, EventArgs e)
        {
            if (sArticoliXCataloghi.isOn)
            {
                ApriPopUpSelezioneArticoliXCataloghi();
            }
        }

        /// <summary>
        /// Turning off clears the catalogue selection and so the catalogue ID held in the model.
        /// </summary>
        private void OnArticoliXCataloghiToggled(object sender, EventArgs e)
        {
            if (sArticoliXCataloghi.isOn)
            {
                if (ArticoliCataloghiS == null)
                {
                    ApriPopUpSelezioneArticoliXCataloghi();
                }
            }
            else
            {
                model.lDescArticoliCataloghi_Text = model.defaultTextArticoliCataloghi;
                ArticoliCataloghiS = null;
            }
        }

        /// <summary>
        /// Reads swPromozione, which none of the row builders in this class assign, so the switch
        /// must be created elsewhere before this handler can run.
        /// </summary>
        private void OnPromozioneClicked(object sender, EventArgs e)
        {
            if (swPromozione.isOn)
            {
                SelezionePromozioniArticoli();
            }
        }

        /// <summary>
        /// Turning on with no promotion chosen opens the three-option list. Turning off resets the
        /// description and clears TipoPromozioneSel.
        /// </summary>
        private void OnPromozioneToggled(object sender, EventArgs e)
        {
            if (model.PromozioneArt_IsToggled)
            {
                if (TipoPromozioneSel == null)
                {
                    SelezionePromozioniArticoli();
                }
            }
            else
            {
                model.lDescrPromozione_Text = model.defaultPromozione;
                TipoPromozioneSel = null;
            }
        }

        private void OnCodArticoloClicked(object sender, EventArgs e)
        {
            if (swCodArticolo.isOn)
            {
                SelezionaArticolo();
            }
        }

        /// <summary>
        /// Turning off clears the article code text, the article description and ArticoloSel.
        /// Turning on with no article opens the article search popup.
        /// </summary>
        private void OnCodArticoloToggled(object sender, EventArgs e)
        {
            if (model.CodiceArticolo_IsToggled)
            {
                if (ArticoloSel == null)
                {
                    SelezionaArticolo();
                }
            }
            else
            {
                model.lDescrCodArticolo_Text = model.defaultCodArticolo;
                model.DescrioneArticolo = null;
                ArticoloSel = null;
            }

        }
        #endregion
    }
}

/*
 * Builds a scrollable panel of document search filters in code: document number, registration-date
 * period, an optional expiry-date period and an optional notice on how far back documents can be
 * searched. The chosen values live in fields whose setters raise change events for whoever hosts
 * the panel. The constructor reads the day limit, creates the bound model, builds the rows, then
 * loads the preset period lists and the default dates. Buttons and switches open popups (list
 * pickers, calendars, messages) through the enclosing BaseLayout, and each OK handler writes both
 * the selected value and the matching dd/MM/yyyy button text to the model. SetDatiModel restores a
 * saved filter by matching its dates against the same presets the period popup computes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalaSoft.MvvmLight.Ioc;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    public partial class ParametriFiltroDocumentiView : ContentView, IIdentity
    {
        /// <summary>
        /// Public switch read and written by the causale handlers: the label tap only opens the
        /// picker while it is on, and closing the picker turns it off, so it has to be assigned
        /// before those handlers run.
        /// </summary>
        public SuperSwitch swCausale;
        public SuperSwitch swStatoDocumento;
        /// <summary>
        /// Document type given to the constructor; in the layout used for every company code but
        /// one, the value 1 leaves out the registration period row.
        /// </summary>
        public int _tipologiaDocumento;
        private string _CausaleSel;
        private int? _AnnoSel;
        /// <summary>
        /// Zero stands for no number filter; the entry handler writes 0 whenever the entry is
        /// emptied.
        /// </summary>
        private int _NumeroSel;
        /// <summary>
        /// Start and end of the registration period; the button texts in the model mirror them in
        /// dd/MM/yyyy.
        /// </summary>
        private DateTime _DaDataSel;
        private DateTime _ADataSel;
        /// <summary>
        /// Days of history available, read once in the constructor; it decides which preset periods
        /// are offered (thresholds 30, 60, 90, 180, 365) and the start date printed in the notice
        /// row.
        /// </summary>
        private int NrGiorniXDocCliente;
        private ParametriFiltroDocumentiModel _model;
        /// <summary>
        /// Registration presets as code/label pairs: 0 for a free range, 6 for today, and 1 to 5
        /// for growing month ranges; filled by CaricamentoDatiBasePeriodo.
        /// </summary>
        private List<CoppiaValori> listaTipiPeriodo;
        /// <summary>
        /// Same presets for the expiry date plus code 7, which clears the expiry range.
        /// </summary>
        private List<CoppiaValori> listaTipiPeriodoScadenza;
        /// <summary>
        /// Nullable because preset 7 sets both expiry bounds to null, meaning no expiry filter.
        /// </summary>
        private DateTime? _DaDataScadenzaSel;
        private DateTime? _ADataScadenzaSel;
        /// <summary>
        /// When true, AddPageBody appends the red notice row in either layout.
        /// </summary>
        private bool IsAggiuniMessaggioData;

        /// <summary>
        /// Order matters: NrGiorniXDocCliente is read before AddPageBody because the notice row
        /// formats it, and the model is created before the rows because they read model labels. No
        /// handler can be attached before the constructor returns, so the setters called here raise
        /// no events.
        /// </summary>
        public ParametriFiltroDocumentiView(bool _IsAggiuniMessaggioData, int TipologiaDocumento)
        {
            _tipologiaDocumento = TipologiaDocumento;
            IsAggiuniMessaggioData = _IsAggiuniMessaggioData;
            NrGiorniXDocCliente = ambienteCorrente.ParametriDAL.NrGiorniXDocCliente;

            model = new ParametriFiltroDocumentiModel(this);
            // Vertical scrolling lets the stacked rows exceed the screen height.
            ScrollView s = new ScrollView { Orientation = ScrollOrientation.Vertical };
            s.Padding = new Thickness(5, 10, 5, 10);
            s.Content = AddPageBody();
            Content = s;
            // Every SetBinding in the rows resolves against this model instance.
            BindingContext = model;

            // Zero is the no-year value, the same one SelezioneAnno writes when its default entry
            // is chosen.
            AnnoSel = 0;

            CaricamentoDatiBasePeriodo();
            CaricamentoDatiBasePeriodoScadenza();
            // Shows the expiry grid, whose IsVisible is bound to this property; that grid is only
            // built in one of the two layouts.
            model.IsGridScadenzaVisibile = true;
        }

        public ParametriFiltroDocumentiModel model { get => _model; set { _model = value; } }

        /// <summary>
        /// Fixed identifier this view reports through IIdentity.
        /// </summary>
        public string MyMBId
        {
            get
            {
                return "ParametriFiltroDocumenti";
            }
        }

        /// <summary>
        /// Each selection event is raised by its property setter with the new value as sender and
        /// null EventArgs, so handlers read the value by casting sender; a setter raises even when
        /// the value does not change.
        /// </summary>
        public event EventHandler CausaleSelected;

        public event EventHandler AnnoSelected;

        public event EventHandler NumeroSelected;

        public event EventHandler DaDataSelected;

        public event EventHandler ADataSelected;

        public event EventHandler DaDataScadenzaSelected;

        public event EventHandler ADataScadenzaSelected;

        public string CausaleSel
        {
            get
            {
                return this._CausaleSel;
            }
            set
            {
                this._CausaleSel = value;
                // The null check skips raising when nobody subscribed; every setter below follows
                // the same pattern.
                if (this.CausaleSelected != null)
                    this.CausaleSelected(value, null);
            }
        }

        public int? AnnoSel
        {
            get
            {
                return this._AnnoSel;
            }
            set
            {
                this._AnnoSel = value;
                if (this.AnnoSelected != null)
                    this.AnnoSelected(value, null);
            }
        }

        public int NumeroSel
        {
            get
            {
                return this._NumeroSel;
            }
            set
            {
                this._NumeroSel = value;
                if (this.NumeroSelected != null)
                    this.NumeroSelected(value, null);
            }
        }

        public DateTime DaDataSel
        {
            get
            {
                return this._DaDataSel;
            }
            set
            {
                this._DaDataSel = value;
                if (this.DaDataSelected != null)
                    this.DaDataSelected(value, null);
            }
        }

        public DateTime ADataSel
        {
            get
            {
                return this._ADataSel;
            }
            set
            {
                this._ADataSel = value;
                if (this.ADataSelected != null)
                    this.ADataSelected(value, null);
            }
        }

        public DateTime? DaDataScadenzaSel
        {
            get
            {
                return this._DaDataScadenzaSel;
            }
            set
            {
                this._DaDataScadenzaSel = value;
                if (this.DaDataScadenzaSelected != null)
                    this.DaDataScadenzaSelected(value, null);
            }
        }

        public DateTime? ADataScadenzaSel
        {
            get
            {
                return this._ADataScadenzaSel;
            }
            set
            {
                this._ADataScadenzaSel = value;
                if (this.ADataScadenzaSelected != null)
                    this.ADataScadenzaSelected(value, null);
            }
        }


        bool isFirst = true;

        /// <summary>
        /// Compone il body della pagina
        /// </summary>
        private StackLayout AddPageBody()
        {
            // Spacing 0 packs the rows together; each row brings its own padding.
            StackLayout sl = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            sl.Padding = 0;
            // One specific company code gets number, registration period and expiry period with no
            // causale row; every other code gets causale, number and, unless _tipologiaDocumento
            // is 1, the registration period.
            if (ambienteCorrente.CodiceSocietario == "SYDENIX")
            {
                sl.Children.Add(RigaParametroNumero());
                sl.Children.Add(RigaPeriodo());
                sl.Children.Add(RigaPeriodoDataDiScadenza());

                // In both branches the notice row, when requested, is the last row.
                if (IsAggiuniMessaggioData == true)
                {
                    sl.Children.Add(RigaMessaggioPeriodo());
                }
            }
            else
            {
                sl.Children.Add(RigaParametroCausale());
                sl.Children.Add(RigaParametroNumero());
                if (_tipologiaDocumento != 1)
                {
                    sl.Children.Add(RigaPeriodo());
                }
               if (IsAggiuniMessaggioData == true)
                {
                    sl.Children.Add(RigaMessaggioPeriodo());
                }
            }
            return sl;
        }

        /// <summary>
        /// Label Descr parametro + entry
        /// </summary>
        public Grid RigaParametroNumero()
        {
            // The label text comes from model.lNumero, so the model must already exist when this
            // row is built.
            LabelExt lParametro = new LabelExt
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = model.lNumero,
                Style = StyleHelper.GetStileFromCodice("labelNera14(T)")
            };
            // The numeric keyboard only limits what the on-screen keyboard offers; the TextChanged
            // handler below still checks whatever text reaches the entry.
            MyEntry enCodiceNumero = new MyEntry
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Keyboard = Keyboard.Numeric,
                WidthRequest = 150
            };
            // The entry text is bound to model.enCodiceNumero; SetDatiModel writes that property
            // to refill the entry from a saved filter.
            enCodiceNumero.SetBinding(Entry.TextProperty, "enCodiceNumero");
            Grid gr = new Grid
            {
                Padding = new Thickness(5, 5, 0, 0),
                ColumnSpacing = 15,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Star widths 18:20:62 split the row; the label spans the first two columns (38
            // percent) and the entry sits in the third.
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(62, GridUnitType.Star) });
            gr.RowDefinitions.Add(new RowDefinition { Height = 30 });
            // The second row, 15 high, stays empty and acts as bottom spacing.
            gr.RowDefinitions.Add(new RowDefinition { Height = 15 });
            gr.Children.Add(lParametro, 0, 0);
            Grid.SetColumnSpan(lParametro, 2);
            gr.Children.Add(enCodiceNumero, 2, 0);

            // Keeps NumeroSel in step with the entry: empty text means 0, text that is not an
            // integer is rolled back, valid text is stored.
            enCodiceNumero.TextChanged += (sender, e) =>
            {
                // quando c'è qualcosa nell'entry e si cambia la casella da ricerca veloce non bisogna azzerare il campo
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    // Clearing the entry resets the filter to 0 and stops here, since an empty
                    // string would fail the parse below.
                    NumeroSel = 0;
                    return;
                }

                int number;
                // int.TryParse rejects letters, decimals and values outside the int range; typing
                // "12a" after "12" puts "12" back and leaves NumeroSel at 12. Writing Text raises
                // TextChanged again with the old text, which then parses.
                if (!int.TryParse(e.NewTextValue, out number))
                {
                    enCodiceNumero.Text = e.OldTextValue;

                    return;
                }

                enCodiceNumero.Text = e.NewTextValue;
                // A leading minus parses, so "-5" stores -5.
                NumeroSel = number;
            };
            return gr;
        }

        /// <summary>
        ///Layout di tipo griglia dove mi restituisce la riga Periodo
        /// </summary>
        private Grid RigaPeriodo()
        {
            Grid gr = new Grid
            {
                Padding = new Thickness(8, 0, 0, 5),
                ColumnSpacing = 15,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Star widths 18:20:10:52: the title spans columns 0 and 1 and the period button
            // columns 2 and 3 in row 0; rows 1 and 2 place the start and end labels in column 2
            // and their date buttons in column 3.
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(52, GridUnitType.Star) });
            gr.RowDefinitions.Add(new RowDefinition { Height = 30 });
            gr.RowDefinitions.Add(new RowDefinition { Height = 30 });
            gr.RowDefinitions.Add(new RowDefinition { Height = 30 });
            LabelExt lPeriodo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(this, "PeriodoDataRegistrazione"),
                Style = StyleHelper.GetStileFromCodice("labelNera14(T)"),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            ButtonExt bPeriodo = new ButtonExt
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = StyleHelper.GetStileFromCodice("buttonFiltroStatistiche")
            };
            // The button shows the name of the current preset through the model.
            bPeriodo.SetBinding(Button.TextProperty, "bPeriodo_text");
            bPeriodo.Clicked += SelezionePeriodo;

            LabelExt lDataInizio = new LabelExt
            {
                Style = StyleHelper.GetStileFromCodice("labelNera14B(T)"),
                Text = TranslateHelper.GetLabel(this, "lPeriodo_Inizio"),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            ButtonExt bDataInizio = new ButtonExt
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 150,
                Style = StyleHelper.GetStileFromCodice("buttonFiltroStatistiche")
            };
            bDataInizio.SetBinding(Button.TextProperty, "bDataInizio_Text");
            // Enabled state of the date buttons comes from the model; nothing in this view sets
            // it.
            bDataInizio.SetBinding(Button.IsEnabledProperty, "bDataInizio_IsEnable");
            // Start and end buttons open calendars that refuse a start after the end or an end
            // before the start.
            bDataInizio.Clicked += MostraPopUpDataInizio;

            LabelExt lDataFine = new LabelExt
            {
                Style = StyleHelper.GetStileFromCodice("labelNera14B(T)"),
                Text = TranslateHelper.GetLabel(this, "lPeriodo_Fine"),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            ButtonExt bDataFine = new ButtonExt
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 150,
                Style = StyleHelper.GetStileFromCodice("buttonFiltroStatistiche")
            };
            bDataFine.SetBinding(Button.TextProperty, "bDataFine_Text");
            bDataFine.SetBinding(Button.IsEnabledProperty, "bDataFine_IsEnable");
            bDataFine.Clicked += MostraPopUpDataFine;

            gr.Children.Add(lPeriodo, 0, 0);
            Grid.SetColumnSpan(lPeriodo, 2);
            gr.Children.Add(bPeriodo, 2, 0);
            Grid.SetColumnSpan(bPeriodo, 2);
            gr.Children.Add(lDataInizio, 2, 1);
            gr.Children.Add(bDataInizio, 3, 1);
            gr.Children.Add(lDataFine, 2, 2);
            gr.Children.Add(bDataFine, 3, 2);
            return gr;
        }

        /// <summary>
        ///Layout di tipo griglia dove mi restituisce la riga Periodo della Data di scadenza
        /// </summary>
        private Grid RigaPeriodoDataDiScadenza()
        {
            Grid gr = new Grid
            {
                Padding = new Thickness(8, 0, 0, 5),
                ColumnSpacing = 15,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Same four-column, three-row grid as RigaPeriodo, for the expiry range.
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(52, GridUnitType.Star) });
            gr.RowDefinitions.Add(new RowDefinition { Height = 30 });
            gr.RowDefinitions.Add(new RowDefinition { Height = 30 });
            gr.RowDefinitions.Add(new RowDefinition { Height = 30 });
            // The whole expiry grid follows IsGridScadenzaVisibile, which the constructor sets to
            // true.
            gr.SetBinding(Grid.IsVisibleProperty, "IsGridScadenzaVisibile");

            LabelExt lPeriodo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(this, "PeriodoDataScadenza"),
                Style = StyleHelper.GetStileFromCodice("labelNera14(T)"),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            ButtonExt bPeriodo = new ButtonExt
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Style = StyleHelper.GetStileFromCodice("buttonFiltroStatistiche")
            };
            bPeriodo.SetBinding(Button.TextProperty, "bPeriodoScadenza_text");
            bPeriodo.Clicked += SelezionePeriodoDataScadenza;

            LabelExt lDataInizio = new LabelExt
            {
                Style = StyleHelper.GetStileFromCodice("labelNera14B(T)"),
                Text = TranslateHelper.GetLabel(this, "lPeriodo_Inizio"),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The start and end labels and buttons all bind to isVisibileDaDataAData; preset 7
            // sets it false, hiding the empty range instead of showing blank buttons.
            lDataInizio.SetBinding(Grid.IsVisibleProperty, "isVisibileDaDataAData");

            ButtonExt bDataInizio = new ButtonExt
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 150,
                Style = StyleHelper.GetStileFromCodice("buttonFiltroStatistiche")
            };
            bDataInizio.SetBinding(Button.TextProperty, "bDataInizioScadenza_Text");
            bDataInizio.SetBinding(Button.IsEnabledProperty, "bDataInizioScadenza_IsEnable");
            bDataInizio.SetBinding(Grid.IsVisibleProperty, "isVisibileDaDataAData");

            // The start calendar here does no check against the end; only the end calendar
            // compares.
            bDataInizio.Clicked += MostraPopUpDataInizioDataScadenza;

            LabelExt lDataFine = new LabelExt
            {
                Style = StyleHelper.GetStileFromCodice("labelNera14B(T)"),
                Text = TranslateHelper.GetLabel(this, "lPeriodo_Fine"),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            lDataFine.SetBinding(Grid.IsVisibleProperty, "isVisibileDaDataAData");
            ButtonExt bDataFine = new ButtonExt
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 150,
                Style = StyleHelper.GetStileFromCodice("buttonFiltroStatistiche")
            };
            bDataFine.SetBinding(Button.TextProperty, "bDataFineScadenza_Text");
            bDataFine.SetBinding(Button.IsEnabledProperty, "bDataFineScadenza_IsEnable");
            bDataFine.SetBinding(Grid.IsVisibleProperty, "isVisibileDaDataAData");

            bDataFine.Clicked += MostraPopUpDataFineDataScadenza;

            gr.Children.Add(lPeriodo, 0, 0);
            Grid.SetColumnSpan(lPeriodo, 2);
            gr.Children.Add(bPeriodo, 2, 0);
            Grid.SetColumnSpan(bPeriodo, 2);
            gr.Children.Add(lDataInizio, 2, 1);
            gr.Children.Add(bDataInizio, 3, 1);
            gr.Children.Add(lDataFine, 2, 2);
            gr.Children.Add(bDataFine, 3, 2);
            return gr;
        }

        /// <summary>
        /// Messaggio ricerca data
        /// </summary>
        private Grid RigaMessaggioPeriodo()
        {
            LabelExt lMessaggio = new LabelExt
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Start,
                Text = TranslateHelper.GetLabel(this, "Attenzione"),
                TextColor = Color.Red,
                Style = StyleHelper.GetStileFromCodice("labelNera14(T)")
            };
            // The dates are computed once, when the row is built: start is today minus
            // NrGiorniXDocCliente days, end is today, both dd/MM/yy. With 90 days the text runs
            // from 90 days ago to today, and it stays as built for as long as the view is open.
            LabelExt lMessaggio2 = new LabelExt
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                Text = String.Format("Per motivi di parametrizzazione aziendale sono disponibili solamente documenti emessi dal {0} al {1}",
                                        DateTime.Now.AddDays(-NrGiorniXDocCliente).ToString("dd/MM/yy"),
                                        DateTime.Now.ToString("dd/MM/yy")),
                TextColor = Color.Red,
                Style = StyleHelper.GetStileFromCodice("labelNera14(T)")
            };
            Grid gr = new Grid
            {
                Padding = new Thickness(5, 5, 0, 0),
                ColumnSpacing = 15,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Three star columns 18:20:62: the red "Attenzione" label takes column 0 and the
            // message spans columns 1 and 2 in a single 45-high row.
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(18, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(62, GridUnitType.Star) });
            gr.RowDefinitions.Add(new RowDefinition { Height = 45 });
            gr.Children.Add(lMessaggio, 0, 0);
            gr.Children.Add(lMessaggio2, 1, 0);
            Grid.SetColumnSpan(lMessaggio2, 2);
            return gr;
        }

        #region Impostazioni di default dei campi della pagina


        /// <summary>
        /// Imposta i campi data per il valore di default in questo caso sono settati dal primo giorno del mese precedente al giorno corrente
        /// </summary>
        private void CaricamentoDatiBasePeriodo()
        {
            // Codes 0 and 6 are always offered; 1 from 30 days up, 2 from 60, 3 from 90, 4 from
            // 180, 5 from 365. With NrGiorniXDocCliente 100 the list holds 0, 6, 1, 2, 3 in that
            // order.
            listaTipiPeriodo = new List<CoppiaValori>();
            listaTipiPeriodo.Add(new CoppiaValori("0", TranslateHelper.GetLabel(this, "DaDataAData")));
            listaTipiPeriodo.Add(new CoppiaValori("6", TranslateHelper.GetLabel(this, "Oggi")));
            if (NrGiorniXDocCliente >= 30)
                listaTipiPeriodo.Add(new CoppiaValori("1", TranslateHelper.GetLabel(this, "MESE")));
            if (NrGiorniXDocCliente >= 60)
                listaTipiPeriodo.Add(new CoppiaValori("2", TranslateHelper.GetLabel(this, "2MESI")));
            if (NrGiorniXDocCliente >= 90)
                listaTipiPeriodo.Add(new CoppiaValori("3", TranslateHelper.GetLabel(this, "3MESI")));
            if (NrGiorniXDocCliente >= 180)
                listaTipiPeriodo.Add(new CoppiaValori("4", TranslateHelper.GetLabel(this, "6MESI")));
            if (NrGiorniXDocCliente >= 365)
                listaTipiPeriodo.Add(new CoppiaValori("5", TranslateHelper.GetLabel(this, "12MESI")));

            // Seleziona di default il campo "2 mesi"
            model.TipoPeriodoSel = listaTipiPeriodo.Where(x => x.Codice == "2").FirstOrDefault() ?? listaTipiPeriodo.Where(x => x.Codice == "0").FirstOrDefault();

            // The default range runs from day 1 of the previous month to now, the start preset 2
            // computes, though the end keeps the time of day. On day 15 of a month the start is
            // day 1 of the month before. With fewer than 60 days the fallback selects preset 0 but
            // these dates stay the same.
            var meseDaSettare = DateTime.Now.AddMonths(-1);
            DaDataSel = new DateTime(meseDaSettare.Year, meseDaSettare.Month, 1);
            // Each button text is written right after its field because the calendar handlers
            // parse the texts back.
            model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
            ADataSel = DateTime.Now;
            model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
        }


        /// <summary>
        /// Imposta i campi data di scadenza per il valore di default in questo caso sono settati a dal giorno corrente 
        /// </summary>
        private void CaricamentoDatiBasePeriodoScadenza()
        {
            // Same thresholds as the registration list; code 7 is added whenever the day count is
            // not negative.
            listaTipiPeriodoScadenza = new List<CoppiaValori>();
            listaTipiPeriodoScadenza.Add(new CoppiaValori("0", TranslateHelper.GetLabel(this, "DaDataAData")));
            listaTipiPeriodoScadenza.Add(new CoppiaValori("6", TranslateHelper.GetLabel(this, "Oggi")));
            if (NrGiorniXDocCliente >= 30)
                listaTipiPeriodoScadenza.Add(new CoppiaValori("1", TranslateHelper.GetLabel(this, "MESE")));
            if (NrGiorniXDocCliente >= 60)
                listaTipiPeriodoScadenza.Add(new CoppiaValori("2", TranslateHelper.GetLabel(this, "2MESI")));
            if (NrGiorniXDocCliente >= 90)
                listaTipiPeriodoScadenza.Add(new CoppiaValori("3", TranslateHelper.GetLabel(this, "3MESI")));
            if (NrGiorniXDocCliente >= 180)
                listaTipiPeriodoScadenza.Add(new CoppiaValori("4", TranslateHelper.GetLabel(this, "6MESI")));
            if (NrGiorniXDocCliente >= 365)
                listaTipiPeriodoScadenza.Add(new CoppiaValori("5", TranslateHelper.GetLabel(this, "12MESI")));
            if (NrGiorniXDocCliente >= 0)
                listaTipiPeriodoScadenza.Add(new CoppiaValori("7", TranslateHelper.GetLabel(this, "NessunPeriodo")));

            // The default expiry preset is 7, no expiry filter; FirstOrDefault gives null only if
            // 7 was left out by a negative day count.
            model.TipoPeriodoSelScad = listaTipiPeriodoScadenza.Where(x => x.Codice == "7").FirstOrDefault();

            // The start field is set to now and both expiry button texts show today's date.
            DaDataScadenzaSel = (DateTime.Now);
            model.bDataInizioScadenza_Text = String.Format("{0:dd/MM/yyyy}", DaDataScadenzaSel);

            DaDataScadenzaSel = (DateTime.Now);
            model.bDataFineScadenza_Text = String.Format("{0:dd/MM/yyyy}", DaDataScadenzaSel);
        }


        /// <summary>
        /// Mostra le causalili e permette di selezionarle
        /// </summary>
        private void SelezioneCausale()
        {

            // Causali of all document types, labelled "code description" but keyed by code alone.
            List<CoppiaValori> listaCoppiaCausali = new List<CoppiaValori>();
            foreach (CausaleDocumento item in ambienteCorrente.DocumentoDAL.GetCausaliDocumenti(TipoDocumento.Tutti))
            {
                listaCoppiaCausali.Add(new CoppiaValori(item.Codice, item.Codice + " " + item.Descrizione));
            }
            PopUpGenericoView view = new PopUpGenericoView(TranslateHelper.GetLabel(this, "CausaliDocumento"), null, listaCoppiaCausali);
            // OpenPopup returns the handle the OK and close handlers use to dismiss the 450 by 450
            // picker.
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(view, 450, 450);
            view.eventoOk += (senderP, eP) =>
            {
                // Choosing the entry whose code equals model.defaultAnno.Codice clears the causale
                // filter, shows the all-causali label and turns the model switch flag off.
                if ((senderP as CoppiaValori).Codice.Equals(model.defaultAnno.Codice))
                {
                    // con tutte le causali
                    CausaleSel = null;
                    model.lDescrCausale_Text = TranslateHelper.GetLabel(this, "TutteLeCausali");
                    model.Causale_IsToggled = false;
                }
                else
                {
                    // Any other choice is looked up again in the list by code; the code becomes
                    // both the filter value and the label text, so the label shows no description.
                    CausaleSel = listaCoppiaCausali.Where(x => x.Codice == (senderP as CoppiaValori).Codice).FirstOrDefault().Codice;
                    model.lDescrCausale_Text = listaCoppiaCausali.Where(x => x.Codice == (senderP as CoppiaValori).Codice).FirstOrDefault().Codice;
                }
                pop.Close();
            };
            // Closing without a choice always turns swCausale off, while Causale_IsToggled is
            // reset only if the label still holds the default causale description.
            view.eventoChiudi += (senderP, eP) =>
            {
                // quando si chiude la finestra senza aver selezionato nulla mantengo il default per il toggle anno e per il lablel
                if (model.lDescrCausale_Text == model.defaultCausale.Descrizione)
                {
                    model.Causale_IsToggled = false;
                }
                pop.Close();
                swCausale.isOn = false;
            };
        }

        /// <summary>
        /// Both branches open the state popup; the first time it also marks
        /// swSelTipoPeriodo_IsToggled as on.
        /// </summary>
        private void swStatoDocumentoClicked(object sender, EventArgs e)
        {
            if (model.swSelTipoPeriodo_IsToggled == false)
            {
                ShowPopUpSatatoDocumento(null, null);
                model.swSelTipoPeriodo_IsToggled = true;
            }
            else if (model.swSelTipoPeriodo_IsToggled == true)
            {
                ShowPopUpSatatoDocumento(null, null);
            }
        }

        private void ShowPopUpSatatoDocumento(object sender, EventArgs e)
        {
            // Prepara la lista di coppiaValori da passare al popup
            var coppiaValoriTutti = new CoppiaValori("T", TranslateHelper.GetLabel(this, "Tutti"));
            // State codes offered: A, D, E and T, each with a translated label.
            List<CoppiaValori> listaA = new List<CoppiaValori>();
            listaA.Add(coppiaValoriTutti);
            listaA.Add(new CoppiaValori("A", TranslateHelper.GetLabel(this, "InAccettazione")));
            listaA.Add(new CoppiaValori("D", TranslateHelper.GetLabel(this, "DaEvadere")));
            listaA.Add(new CoppiaValori("E", TranslateHelper.GetLabel(this, "Evasi")));
            listaA.Add(new CoppiaValori("T", TranslateHelper.GetLabel(this, "Tutti")));
            CoppiaValori cpSelezione;
            // When a code has been confirmed before, the entry with that code is preselected in
            // the popup.
            if (model.CodiceFiltroSelezionato != null)
            {
                cpSelezione = listaA.Where(x => x.Codice == model.CodiceFiltroSelezionato).FirstOrDefault();
            }
            else // ancora non ho effettuato nessuna modifica, prendo la voce di default
            {
                cpSelezione = listaA.Where(x => x.Codice == "0").FirstOrDefault();
            }

            // passa al popup il valore selezionato
            PopUpGenericoView view = new PopUpGenericoView(TranslateHelper.GetLabel(this, "StatoChiamata"), cpSelezione, listaA);
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(view, 400, 400);
            view.eventoOk += (senderP, eP) =>
            {
                // The confirmed code and description are stored on the model, which the next
                // opening uses for preselection; the switch below updates the state label only for
                // the codes it lists and leaves it unchanged for any other.
                model.CodiceFiltroSelezionato = (senderP as CoppiaValori).Codice;
                model.DescrizioneFiltroSelezionato = (senderP as CoppiaValori).Descrizione;
                switch (model.CodiceFiltroSelezionato)
                {
                    case "A":
                        model.lDescStatoDocumento_Text = TranslateHelper.GetLabel(this, "InAccettazione");
                        break;
                    case "C":
                        model.lDescStatoDocumento_Text = TranslateHelper.GetLabel(this, "DaEvadere");
                        break;
                    case "X":
                        model.lDescStatoDocumento_Text = TranslateHelper.GetLabel(this, "Evasi");
                        break;
                    case "S":
                        model.lDescStatoDocumento_Text = TranslateHelper.GetLabel(this, "Tutti");
                        break;
                }
                pop.Close();
            };
            view.eventoChiudi += (senderP, eP) =>
            {
                // Closing sets StatoDocumento_IsToggled off only when the stored code is T; any
                // other code, including null before any choice, turns it on.
                if (model.CodiceFiltroSelezionato == "T")
                {
                    model.StatoDocumento_IsToggled = false;
                }
                else
                {
                    model.StatoDocumento_IsToggled = true;
                }
                pop.Close();
            };
        }

        /// <summary>
        /// Mostra gli anni e permette di selezionarli
        /// </summary>
        private void SelezioneAnno()
        {
            // Offers the current year and the two before it, each with the year string as both
            // code and label.
            List<CoppiaValori> listaAnni = new List<CoppiaValori>();
            string annoCorrente = DateTime.Now.Year.ToString();
            string annoPrecedente = DateTime.Now.AddYears(-1).Year.ToString();
            string anno2Precedente = DateTime.Now.AddYears(-2).Year.ToString();

            listaAnni.Add(new CoppiaValori(annoCorrente, annoCorrente));
            listaAnni.Add(new CoppiaValori(annoPrecedente, annoPrecedente));
            listaAnni.Add(new CoppiaValori(anno2Precedente, anno2Precedente));

            PopUpGenericoView view = new PopUpGenericoView(TranslateHelper.GetLabel(this, "Anni"), null, listaAnni);
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(view, 450, 450);
            view.eventoOk += (senderP, eP) =>
            {
                // The default entry clears the year filter to 0, shows the current year on the
                // label and turns the year switch off.
                if ((senderP as CoppiaValori).Codice.Equals(model.defaultAnno.Codice))
                {
                    // con tutti gli anni
                    AnnoSel = 0;
                    model.lDescrAnno_Text = annoCorrente;
                    model.Anno_IsToggled = false;
                }
                else
                {
                    // Any other choice is a four-digit year string, so int.Parse gets a valid
                    // number.
                    AnnoSel = int.Parse(listaAnni.Where(x => x.Codice == (senderP as CoppiaValori).Codice).FirstOrDefault().Codice);
                    model.lDescrAnno_Text = listaAnni.Where(x => x.Codice == (senderP as CoppiaValori).Descrizione).FirstOrDefault().Codice;
                }
                pop.Close();
            };
            view.eventoChiudi += (senderP, eP) =>
            {
                // quando si chiude la finestra senza aver selezionato nulla mantengo il default per il toggle anno e per il lablel
                if (model.lDescrAnno_Text == model.defaultAnno.Descrizione)
                {
                    model.Anno_IsToggled = false;
                }
                pop.Close();
            };
        }

        private void SelezionePeriodo(object sender, EventArgs e)
        {
            // Preselects the current preset; model.TipoPeriodoSel has to be non-null here because
            // its Codice is read.
            CoppiaValori scelta = listaTipiPeriodo.Where(x => x.Codice == model.TipoPeriodoSel.Codice).FirstOrDefault();
            PopUpGenericoView view = new PopUpGenericoView(TranslateHelper.GetLabel(this, "TipoPeriodo"), scelta, listaTipiPeriodo);
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(view, 450, 450);

            view.eventoOk += (senderP, eP) =>
            {
                CoppiaValori valoreScelto = senderP as CoppiaValori;
                model.TipoPeriodoSel = valoreScelto;
                // giorni is today's day minus 1, so AddDays(-giorni) lands on day 1 of the current
                // month and AddMonths keeps day 1. On day 15: preset 1 starts on day 1 of this
                // month, 2 one month earlier, 3 two, 4 five, 5 eleven; each ends today at
                // midnight.
                int giorni = DateTime.Now.Day - 1;
                switch (model.TipoPeriodoSel.Codice)
                {
                    // Preset 0 resets to 1 January of the current year through today; single days
                    // are then changed with the calendar buttons.
                    case "0":
                        DaDataSel = new DateTime(DateTime.Now.Year, 1, 1);
                        ADataSel = DateTime.Now.Date;
                        break;
                    case "1":
                        DaDataSel = DateTime.Now.AddDays(-giorni).Date;
                        ADataSel = DateTime.Now.Date;
                        break;
                    case "2":
                        DaDataSel = DateTime.Now.AddDays(-giorni).AddMonths(-1).Date;
                        ADataSel = DateTime.Now.Date;
                        break;
                    case "3":
                        DaDataSel = DateTime.Now.AddDays(-giorni).AddMonths(-2).Date;
                        ADataSel = DateTime.Now.Date;
                        break;
                    case "4":
                        DaDataSel = DateTime.Now.AddDays(-giorni).AddMonths(-5).Date;
                        ADataSel = DateTime.Now.Date;
                        break;
                    case "5":
                        DaDataSel = DateTime.Now.AddDays(-giorni).AddMonths(-11).Date;
                        ADataSel = DateTime.Now.Date;
                        break;
                    // Preset 6 starts yesterday and ends today.
                    case "6":
                        DaDataSel = DateTime.Now.AddDays(-1).Date;
                        ADataSel = DateTime.Now.Date;
                        break;
                }
                // The button texts are written in dd/MM/yyyy. The calendar handlers later read
                // them back with ParseExact, so the date fields and the texts must stay in
                // step.
                model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                pop.Close();
            };
            // Cancelling only closes the picker; the previous preset and dates stay as they were.
            view.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }


        /// <summary>
        /// Mostra il calendario e permette di selezionare la data di inizio
        /// </summary>
        public void MostraPopUpDataInizio(object sender, EventArgs e)
        {
            // The calendar opens on the current start date.
            PopUpCalendario pu = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataInizio"), DaDataSel, false);
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(pu, 650, 580);
            // The chosen day arrives as sender. It is compared with the end text, not ADataSel;
            // String.Format and ParseExact both use the current culture, so the '/' in the pattern
            // becomes the same separator on both sides. A start equal to the end is accepted.
            pu.ClickedOk += (senderP, eP) =>
            {
                // l'app non accetta una data di inizio maggiore rispetto alla data di fine ricerca
                if ((DateTime)senderP > DateTime.ParseExact(model.bDataFine_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    // A refused date opens a message popup and returns without closing the
                    // calendar, so another day can be picked; the message closes on Conferma.
                    PopUpMessaggioView messaggio = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    var mess = BaseLayout.FindBaseLayout(this).OpenPopup(messaggio, 450, 250);
                    messaggio.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }
                // An accepted date updates the field, which raises DaDataSelected, and the text
                // before the calendar closes.
                DaDataSel = (DateTime)senderP;
                model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                pop.Close();
            };
            pu.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Mostra il calendario e permette di selezionare la data di fine
        /// </summary>
        public void MostraPopUpDataFine(object sender, EventArgs e)
        {
            // This calendar opens on today, not on the current end date.
            PopUpCalendario pu = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataFine"), DateTime.Now, false);
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(pu, 650, 580);
            // The end is checked against the parsed start text; an end equal to the start is
            // accepted.
            pu.ClickedOk += (senderP, eP) =>
            {
                // l'app non accetta una data di fine minore rispetto alla data di inizio ricerca
                if ((DateTime)senderP < DateTime.ParseExact(model.bDataInizio_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    // Same refusal flow as the start calendar: message popup, calendar left open.
                    PopUpMessaggioView messaggio = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    var mess = BaseLayout.FindBaseLayout(this).OpenPopup(messaggio, 450, 250);
                    messaggio.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }
                // The accepted end raises ADataSelected through the setter, then the text is
                // rewritten for later comparisons.
                ADataSel = ((DateTime)senderP);
                model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                pop.Close();
            };
            pu.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Mostra le periodo di data di scadenza e permette di selezionarli
        /// </summary>
        private void SelezionePeriodoDataScadenza(object sender, EventArgs e)
        {
            // Works like SelezionePeriodo on the expiry list, with the extra preset 7.
            CoppiaValori scelta = listaTipiPeriodoScadenza.Where(x => x.Codice == model.TipoPeriodoSelScad.Codice).FirstOrDefault();
            PopUpGenericoView view = new PopUpGenericoView(TranslateHelper.GetLabel(this, "TipoPeriodo"), scelta, listaTipiPeriodoScadenza);
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(view, 450, 450);

            view.eventoOk += (senderP, eP) =>
            {
                CoppiaValori valoreScelto = senderP as CoppiaValori;
                model.TipoPeriodoSelScad = valoreScelto;
                // Same day arithmetic as the registration presets: each bound starts on day 1 of a
                // month and ends today at midnight.
                int giorni = DateTime.Now.Day - 1;
                switch (model.TipoPeriodoSelScad.Codice)
                {
                    case "0":
                        DaDataScadenzaSel = new DateTime(DateTime.Now.Year, 1, 1);
                        ADataScadenzaSel = DateTime.Now.Date;
                        break;
                    case "1":
                        DaDataScadenzaSel = DateTime.Now.AddDays(-giorni).Date;
                        ADataScadenzaSel = DateTime.Now.Date;
                        break;
                    case "2":
                        DaDataScadenzaSel = DateTime.Now.AddDays(-giorni).AddMonths(-1).Date;
                        ADataScadenzaSel = DateTime.Now.Date;
                        break;
                    case "3":
                        DaDataScadenzaSel = DateTime.Now.AddDays(-giorni).AddMonths(-2).Date;
                        ADataScadenzaSel = DateTime.Now.Date;
                        break;
                    case "4":
                        DaDataScadenzaSel = DateTime.Now.AddDays(-giorni).AddMonths(-5).Date;
                        ADataScadenzaSel = DateTime.Now.Date;
                        break;
                    case "5":
                        DaDataScadenzaSel = DateTime.Now.AddDays(-giorni).AddMonths(-11).Date;
                        ADataScadenzaSel = DateTime.Now.Date;
                        break;
                    case "6":
                        DaDataScadenzaSel = DateTime.Now.AddDays(-1).Date;
                        ADataScadenzaSel = DateTime.Now.Date;
                        break;
                    // Preset 7 nulls both bounds; String.Format renders null as an empty string,
                    // so both expiry texts below become empty.
                    case "7":
                        DaDataScadenzaSel = null;
                        ADataScadenzaSel = null;
                        break;
                }
                // Hides the start and end labels and buttons for preset 7 and shows them for any
                // other preset.
                if (model.TipoPeriodoSelScad.Codice == "7")
                {
                    model.isVisibileDaDataAData = false;
                }
                else
                {
                    model.isVisibileDaDataAData = true;
                }
                model.bDataInizioScadenza_Text = String.Format("{0:dd/MM/yyyy}", DaDataScadenzaSel);
                model.bDataFineScadenza_Text = String.Format("{0:dd/MM/yyyy}", ADataScadenzaSel);
                pop.Close();
            };
            view.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Mostra il calendario e permette di selezionare la data di inizio di scadenza
        /// </summary>
        public void MostraPopUpDataInizioDataScadenza(object sender, EventArgs e)
        {
            // The expiry start is taken as chosen, without comparison with the end; the calendar
            // opens on today.
            PopUpCalendario pu = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataInizio"), DateTime.Now, false);
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(pu, 650, 580);
            pu.ClickedOk += (senderP, eP) =>
            {
                DaDataScadenzaSel = ((DateTime)senderP);
                model.bDataInizioScadenza_Text = String.Format("{0:dd/MM/yyyy}", DaDataScadenzaSel);
                pop.Close();
            };
            pu.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Mostra il calendario e permette di selezionare la data di fine di scadenza
        /// </summary>
        public void MostraPopUpDataFineDataScadenza(object sender, EventArgs e)
        {
            PopUpCalendario pu = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataFine"), DateTime.Now, false);
            var pop = BaseLayout.FindBaseLayout(this).OpenPopup(pu, 650, 580);
            // The expiry end is checked against the parsed expiry start text; equal dates are
            // accepted.
            pu.ClickedOk += (senderP, eP) =>
            {
                // l'app non accetta una data di fine minore rispetto alla data di inizio ricerca
                if ((DateTime)senderP < DateTime.ParseExact(model.bDataInizioScadenza_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    // A refused end opens the message and leaves the calendar open for another
                    // choice.
                    PopUpMessaggioView messaggio = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    var mess = BaseLayout.FindBaseLayout(this).OpenPopup(messaggio, 450, 250);
                    messaggio.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }
                // The accepted end raises ADataScadenzaSelected and its text is rewritten.
                ADataScadenzaSel = ((DateTime)senderP);
                model.bDataFineScadenza_Text = String.Format("{0:dd/MM/yyyy}", ADataScadenzaSel);
                pop.Close();
            };
            pu.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Metodo che permette di impostare i dati in modo preciso
        /// </summary>
        public void SetDatiModel(GestioneImpostazioniModel modelRif)
        {

            // The causale is restored only when the saved value is not null; the label shows the
            // code and the switch flag is set on.
            if (modelRif.CausaleSel != null)
            {
                CausaleSel = modelRif.CausaleSel;
                model.Causale_IsToggled = true;
                model.lDescrCausale_Text = CausaleSel;
            }
            if (modelRif.NumeroSel.HasValue)
            {
                // Writing model.enCodiceNumero updates the bound entry, whose TextChanged handler
                // parses the text again and sets NumeroSel to the same value.
                NumeroSel = modelRif.NumeroSel.Value;
                model.enCodiceNumero = NumeroSel.ToString();
            }

            // The presets are recomputed here with the same formulas as SelezionePeriodo so a
            // saved range can be recognised.
            int giorni = DateTime.Now.Day - 1;
            DateTime DataInizioAnno = new DateTime(DateTime.Now.Year, 1, 1);
            // If either saved date is null the period is left as the constructor set it.
            if (modelRif.DaData != null && modelRif.AData != null)
            {
                // Checked in order and the first match wins; every preset needs AData to equal
                // today at midnight, so an end with a time of day or another day falls to the last
                // branch. On day 15, a saved range from day 1 of last month to today selects
                // preset 2.
                if (modelRif.DaData == DataInizioAnno && modelRif.AData == DateTime.Now.Date)
                {
                    // FirstOrDefault yields null when that code was left out of listaTipiPeriodo
                    // because of NrGiorniXDocCliente.
                    model.TipoPeriodoSel = listaTipiPeriodo.Where(x => x.Codice == "0").FirstOrDefault();
                    DaDataSel = modelRif.DaData.Value;
                    ADataSel = modelRif.AData.Value;
                    model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                    model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                }
                else if (modelRif.DaData == DateTime.Now.AddDays(-giorni).Date && modelRif.AData == DateTime.Now.Date)
                {
                    model.TipoPeriodoSel = listaTipiPeriodo.Where(x => x.Codice == "1").FirstOrDefault();
                    DaDataSel = DateTime.Now.AddDays(-giorni).Date;
                    ADataSel = DateTime.Now.Date;
                    model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                    model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                }
                else if (modelRif.DaData == DateTime.Now.AddDays(-giorni).AddMonths(-1).Date && modelRif.AData == DateTime.Now.Date)
                {
                    model.TipoPeriodoSel = listaTipiPeriodo.Where(x => x.Codice == "2").FirstOrDefault();
                    DaDataSel = DateTime.Now.AddDays(-giorni).AddMonths(-1).Date;
                    ADataSel = DateTime.Now.Date;
                    model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                    model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                }
                else if (modelRif.DaData == DateTime.Now.AddDays(-giorni).AddMonths(-2).Date && modelRif.AData == DateTime.Now.Date)
                {
                    model.TipoPeriodoSel = listaTipiPeriodo.Where(x => x.Codice == "3").FirstOrDefault();
                    DaDataSel = DateTime.Now.AddDays(-giorni).AddMonths(-2).Date;
                    ADataSel = DateTime.Now.Date;
                    model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                    model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                }
                else if (modelRif.DaData == DateTime.Now.AddDays(-giorni).AddMonths(-5).Date && modelRif.AData == DateTime.Now.Date)
                {
                    model.TipoPeriodoSel = listaTipiPeriodo.Where(x => x.Codice == "4").FirstOrDefault();
                    DaDataSel = DateTime.Now.AddDays(-giorni).AddMonths(-5).Date;
                    ADataSel = DateTime.Now.Date;
                    model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                    model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                }
                else if (modelRif.DaData == DateTime.Now.AddDays(-giorni).AddMonths(-11).Date && modelRif.AData == DateTime.Now.Date)
                {
                    model.TipoPeriodoSel = listaTipiPeriodo.Where(x => x.Codice == "5").FirstOrDefault();
                    DaDataSel = DateTime.Now.AddDays(-giorni).AddMonths(-11).Date;
                    ADataSel = DateTime.Now.Date;
                    model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                    model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                }
                else if (modelRif.DaData == DateTime.Now.Date && modelRif.AData == DateTime.Now.Date)
                {
                    // A saved range from today to today selects preset 6 and sets the start to
                    // yesterday, the same dates preset 6 produces in SelezionePeriodo.
                    model.TipoPeriodoSel = listaTipiPeriodo.Where(x => x.Codice == "6").FirstOrDefault();
                    DaDataSel = DateTime.Now.AddDays(-1).Date;
                    ADataSel = DateTime.Now.Date;
                    model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                    model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                }
                else
                {
                    // Any other range is kept exactly as saved under preset 0, the free range.
                    model.TipoPeriodoSel = listaTipiPeriodo.Where(x => x.Codice == "0").FirstOrDefault();
                    DaDataSel = modelRif.DaData.Value;
                    ADataSel = modelRif.AData.Value;
                    model.bDataInizio_Text = String.Format("{0:dd/MM/yyyy}", DaDataSel);
                    model.bDataFine_Text = String.Format("{0:dd/MM/yyyy}", ADataSel);
                }
            }
        }

        #endregion

        #region EVENT MyFrame

        /// <summary>
        /// Tapping the causale label reopens the picker only while swCausale is on.
        /// </summary>
        private void lDescrCausaleTapped(object s, EventArgs e)
        {
            if (swCausale.isOn == true)
            {
                SelezioneCausale();
            }
        }
        /// <summary>
        /// Branches on model.Causale_IsToggled: on with no causale chosen opens the picker, on with
        /// a causale does nothing, off clears the filter and restores the default label.
        /// </summary>
        private void swCausaleClicked(object sender, EventArgs e)
        {
            //Toggle on
            if (model.Causale_IsToggled)
            {
                // se di default non ho nessun valore nel campo causale
                if (CausaleSel == null)
                {
                    SelezioneCausale();
                }
            }
            //Toggle off
            else
            {
                // Imposto la causale su null
                CausaleSel = null;
                // Imposto il label come il valore di default
                model.lDescrCausale_Text = model.defaultCausale.Descrizione;
            }
        }

        #endregion
    }
}

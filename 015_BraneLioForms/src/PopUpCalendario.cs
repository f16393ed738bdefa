/*
 * Shows a pop-up date picker: a header, a swipeable calendar area, a summary of the chosen day,
 * and a footer with confirm and close buttons. The top bar's three buttons switch the central area
 * between the month calendar, a twelve-month panel and a sixteen-year panel. The central area is
 * hosted in a GestureFrame whose swipes move by one month, or by sixteen years while the year
 * panel is open. DataPartenza fixes the month or year range on screen, while _currentSelected
 * holds the chosen day, so scrolling changes the view without changing the selection. Confirm
 * parses the day back out of the summary text and raises ClickedOk with that date, and close
 * raises ClickedChiudi. When a delivery-day entity is loaded, each new selection is checked
 * against the customer's enabled weekdays, and confirm is hidden on days that fail the check.
 */
namespace BraneLio.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Login.BraneLio;
    using Login.BraneLio.BLL;
    using Login.BraneLio.Entity;

    using RalsaZa;

    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// The pop up calendario.
    /// </summary>
    public class PopUpCalendario : ContentView, IIdentity
    {
        #region Private Fields
        #region Elementi grafici
        /// <summary>
        /// <see cref="cvG" /> ContentView che contiene la griglia del calendario o la lista degli anni.
        /// </summary>
        private ContentView cvG;

        /// <summary>
        /// <see cref="stack" /> .
        /// </summary>
        private StackLayout stack;

        /// <summary>
        /// <see cref="barraBasso" /> .
        /// </summary>
        private StackLayout barraBasso;

        /// <summary>
        /// <see cref="barraAlta" /> .
        /// </summary>
        private StackLayout barraAlta;

        /// <summary>
        /// <see cref="gf" /> .
        /// </summary>
        private GestureFrame gf;

        /// <summary>
        /// <see cref="popH" /> .
        /// </summary>
        private PopOverHeaderView popH;

        /// <summary>
        /// <see cref="popF" /> .
        /// </summary>
        private PopOverFooterView popF;
        #endregion

        #region Gestione Stato
        /// <summary>
        /// <see cref="isScrollDisable" /> flag per lo scroll della gestureframe per lo scroll mesi - giorni.
        /// </summary>
        private bool isScrollDisable;

        /// <summary>
        /// <see cref="isScrollAnni" /> flag per lo scroll della gestureframe per lo scroll anni.
        /// </summary>
        private bool isScrollAnni;

        /// <summary>
        /// <see cref="isPressedOggi" /> flag per la pressione del bottone oggi.
        /// </summary>
        private bool isPressedOggi;

        /// <summary>
        /// <see cref="isPrecPressMese" /> flag per la pressione del mese precedentemente cliccato.
        /// </summary>
        private bool isPrecPressMese;

        /// <summary>
        /// <see cref="isPannelloMesiOpen" /> flag per apertura pannello dei mesi.
        /// </summary>
        private bool isPannelloMesiOpen;

        /// <summary>
        /// <see cref="isPannelloAnniOpen" /> flag per apertura pannello degli anni.
        /// </summary>
        private bool isPannelloAnniOpen;

        /// <summary>
        /// <see cref="giornoSelPrec" /> bottone dell'ultimo giorno selezionato.
        /// </summary>
        private ButtonExt giornoSelPrec;

        /// <summary>
        /// <see cref="Oggi" /> bottone Oggi.
        /// </summary>
        private ButtonExt Oggi;

        /// <summary>
        /// <see cref="Mese" /> bottone Mese corrente.
        /// </summary>
        private ButtonExt Mese;

        /// <summary>
        /// <see cref="Anno" /> bottone Anno corrente.
        /// </summary>
        private ButtonExt Anno;

        /// <summary>
        /// <see cref="_PrevBSel" /> bottone precedentemente selezionato.
        /// </summary>
        private ButtonExt _PrevBSel;
        #endregion

        #region Oggetti C#
        /// <summary>
        /// <see cref="_curSel" /> oggetto della data corrente.
        /// </summary>
        private DateTime _curSel;

        /// <summary>
        /// <see cref="_oldSelected" /> oggetto della vecchia data selezionata.
        /// </summary>
        private DateTime _oldSelected;

        /// <summary>
        /// <see cref="dtprimogiroutile" />  oggetto della data dell'utimo giro selezionato.
        /// </summary>
        private DateTime dtprimogiroutile;

        /// <summary>
        /// <see cref="dizMesi" /> dizionario contenente i nomi dei mesi di default.
        /// </summary>
        private Dictionary<int, string> dizMesi;

        /// <summary>
        /// <see cref="Style_CellaNonSelezionataMese" /> stile bottone mese.
        /// </summary>
        private Style Style_CellaNonSelezionataMese;
        #endregion

        #region Variabili
        /// <summary>
        /// <see cref="DataPartenza" /> la prima data del calendario.
        /// </summary>
        private DateTime DataPartenza;

        /// <summary>
        /// <see cref="ControlloNegativi" /> abilita date negative.
        /// </summary>
        private bool ControlloNegativi;

        /// <summary>
        /// <see cref="ControlloGGConsegna" /> abilita i controlli dei giorni di consegna.
        /// </summary>
        private bool ControlloGGConsegna;

        /// <summary>
        /// <see cref="NomePopUp" /> nome del popup.
        /// </summary>
        private string NomePopUp;

        /// <summary>
        /// <see cref="ggs" /> entity dei giorni di consegna di un cliente.
        /// </summary>
        public GiorniSettimanaAbilitati ggs;

        /// <summary>
        /// <see cref="testata" /> entity per la comunicazione tra le due data.
        /// </summary>
        public TestataOrdine testata;

        /// <summary>
        /// <see cref="isAttivoControllGiorniGiroConsegna" /> controlla se deve rispondere a costo giorni giro consegna.
        /// </summary>
        public bool isAttivoControllGiorniGiroConsegna;
        #endregion
        #endregion

        #region Style
        /// <summary>
        /// <see cref="Style_CellaNonSelezionata" /> Stile Cella Non Selezionata.
        /// </summary>
        private Style Style_CellaNonSelezionata = Application.Current.Resources["Style_CellaNonSelezionata"] as Style;

        /// <summary>
        /// <see cref="Style_CellaSelezionata" /> Stile Cella Selezionata.
        /// </summary>
        private Style Style_CellaSelezionata = Application.Current.Resources["Style_CellaSelezionata"] as Style;
        #endregion

        #region Properties
        /// <summary>
        /// Gets MyMBId.
        /// </summary>
        public string MyMBId
        {
            get
            {
                // A fixed identifier returned for the IIdentity contract; every instance reports
                // the same value.
                return "PopUpCalendario";
            }
        }

        /// <summary>
        /// Gets or sets the _currentselected.
        /// </summary>
        private DateTime _currentSelected
        {
            get
            {
                return _curSel;
            }
            
            set
            {
                // Checkgiro runs before the field is stored, so every assignment re-evaluates the
                // delivery-day check. That check writes to model and popF, so this setter must not
                // run before OnParentSet has created both (when ggs is not null).
                Checkgiro(value);
                _curSel = value;
            }
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        public PopUpCalendarioModel model { get; set; }
        #endregion

        #region Event
        /// <summary>
        /// evento click bottone ok.
        /// </summary>
        public event EventHandler ClickedOk;

        /// <summary>
        /// evento click bottone chiudi.
        /// </summary>
        public event EventHandler ClickedChiudi;
        #endregion

        #region COSTRUTTORE e ON-EVENT
        /// <summary>
        /// Initializes a new instance of the <see cref="PopUpCalendario" /> class.
        /// </summary>
        /// <param name="nomePopUp">Nome per titolo del popup.</param>
        /// <param name="dataPartenza">Valore della data di partenza.</param>
        /// <param name="controlloNegativi">Abilita le date negative sul calendario.</param>
        /// <param name="isAttivoControllGiorniGiroConsegna">tenere attivo o disattivo il controllo dei giri sul datepicker.</param>
        /// <param name="testata">Testata Order.</param>
        public PopUpCalendario(string nomePopUp, DateTime dataPartenza, bool controlloNegativi, bool isAttivoControllGiorniGiroConsegna, TestataOrdine testata)
        {
            // testata must be assigned before InizioSettaggi, because that method only loads the
            // delivery days and moves the start date when testata is not null.
            this.testata = testata;
            this.InizioSettaggi(dataPartenza, controlloNegativi, isAttivoControllGiorniGiroConsegna);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PopUpCalendario" /> class.
        /// </summary>
        /// <param name="nomePopUp">Nome per titolo del popup.</param>
        /// <param name="dataPartenza">Valore della data di partenza.</param>
        /// <param name="controlloNegativi">Abilita le date negative sul calendario.</param>
        public PopUpCalendario(string nomePopUp, DateTime dataPartenza, bool controlloNegativi = false)
        {
            // Without a TestataOrdine, ggs stays null, so Checkgiro never changes the note or the
            // confirm button for this instance.
            this.InizioSettaggi(dataPartenza, controlloNegativi, false);
        }
        #endregion

        #region Securities

        /// <summary>
        /// on parent BL set
        /// </summary>
        protected override void OnParentSet()
        {
            // The whole visual tree, the model and the month dictionary are rebuilt each time the
            // parent is set. Any state held in the previous model or controls is therefore
            // replaced, while DataPartenza and the flags set in InizioSettaggi carry over.
            base.OnParentSet();

            // The month dictionary must exist before any IntToMese or MeseToInt call, including
            // the ones just below and those made inside CreatePage.
            this.CreazioneDizMesi();
            this.model = new PopUpCalendarioModel(this);

            this.model.bMeseData_Text = this.IntToMese(this.DataPartenza);
            this.model.bAnnoData_Text = this.DataPartenza.Year.ToString();
            // The summary has the form "weekday day month year", joined by single spaces. The
            // confirm handler depends on this layout when it splits the text back into a date, so
            // any change here must also be made there.
            this.model.lGiornoSel_Text = this.GiornoSettimanaToLingua(this.DataPartenza.DayOfWeek.ToString()) + " " + this.DataPartenza.Day.ToString() + " " + this.IntToMese(this.DataPartenza) + " " + this.model.bAnnoData_Text;

            // Set after the initial texts so the bindings created in CreatePage read the
            // already-filled values.
            this.BindingContext = this.model;

            StackLayout layout = new StackLayout();

            this.popH = new PopOverHeaderView
                          {
                              VerticalOptions = LayoutOptions.Start,
                          };

            // The header title is the translated label looked up in InizioSettaggi, not the
            // nomePopUp argument.
            this.popH.Titolo = this.NomePopUp;
            this.popH.isPulisciButtonVisible = false;
            this.popH.isChiudiButtonVisible = false;

            this.popF = new PopOverFooterView
                          {
                              VerticalOptions = LayoutOptions.End
                          };

            this.popF.isConfermaButtonVisible = true;
            this.popF.isChiudiButtonVisible = true;
            
            // Footer close forwards to ClickedChiudi with null sender and args.
            this.popF.eventoChiudi +=(sender, e) =>
                               {
                                   this.ClickedChiudi(null, null);
                               };

            // Rebuilds the date from the summary label. Splitting "<weekday> 15 <month> <year>" on
            // spaces gives index 1 = "15" as the day, index 2 as the month name resolved by
            // MeseToInt, and index 3 as the year. A summary that does not follow this four-word
            // form makes the parse or the DateTime constructor throw.
            this.popF.eventoConferma += (sender, e) =>
                               {
                                  // 'dd mese yyyy' formato stringa presa dalla label
                                  DateTime _dt = new DateTime(int.Parse(this.model.lGiornoSel_Text.Split(' ')[3]), this.MeseToInt(this.model.lGiornoSel_Text.Split(' ')[2]), int.Parse(this.model.lGiornoSel_Text.Split(' ')[1]));
                                  // The confirmed DateTime is passed as the event sender, not
                                  // through the EventArgs.
                                  this.ClickedOk(_dt, null);
                               };

            // CreatePage needs popF and model to already exist, because it assigns
            // _currentSelected, whose setter may update both.
            StackLayout stackFinale = this.CreatePage();

            layout.Children.Add(this.popH);
            layout.Children.Add(stackFinale);
            layout.Children.Add(this.popF);
            this.Content = layout;
        }

        /// <summary>
        /// Inizio impossto tutte le variabili e inizializzo le oggetti
        /// </summary>
        /// <param name="dataPartenza">la data di partenza del componente</param>
        /// <param name="controlloNegativi">controllo del componente</param>
        /// <param name="isAttivoControllGiorniGiroConsegna">abilito i controlli del giorno di consegna</param>
        private void InizioSettaggi(DateTime dataPartenza, bool controlloNegativi, bool isAttivoControllGiorniGiroConsegna)
        {
            // Called only from the constructors, so it runs before OnParentSet. It must not touch
            // model, popF or any control, because none of them exist yet.
            this.DataPartenza = dataPartenza;
            this.ControlloNegativi = controlloNegativi;
            this.ControlloGGConsegna = isAttivoControllGiorniGiroConsegna;

            this.isAttivoControllGiorniGiroConsegna = isAttivoControllGiorniGiroConsegna;

            // The title comes from the translation helper, keyed by this control.
            this.NomePopUp = TranslateHelper.GetLabel(this, "NomePopUp");

            // setto inziale variabili globali
            this.isPannelloMesiOpen = false;
            this.isPannelloAnniOpen = false;
            this.isPrecPressMese = false;
            this.isScrollAnni = false;
            this.isPressedOggi = false;
            this.isScrollDisable = false;
            this._PrevBSel = new ButtonExt();
            // Falls back to the normal unselected cell style when the application defines no
            // month-specific style. This way Mese and the restore paths that use
            // Style_CellaNonSelezionataMese always receive a style from the resources.
            if (Application.Current.Resources.Keys.Contains("Style_CellaNonSelezionataMese"))
            {
                this.Style_CellaNonSelezionataMese = Application.Current.Resources["Style_CellaNonSelezionataMese"] as Style;
            }
            else
            {
                this.Style_CellaNonSelezionataMese = Application.Current.Resources["Style_CellaNonSelezionata"] as Style;
            }

            // Inizzializzazione DATA di partenza
            if (this.isAttivoControllGiorniGiroConsegna && this.testata != null)
            {
                // Loads which weekdays are enabled for this store and delivery route. Checkgiro
                // and the calendar grid read it later.
                this.ggs = GestioneLogistica.GetGiorniXGiro(Ambiente.ambienteCorrente, this.testata.CodicPuntoVendita, this.testata.GiroDiConsegna.Codice);
                int giorni = Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna;
                // A configured value of 0 is replaced by 1. With 0 the search starts tomorrow;
                // with 3 it starts three days from today.
                int addGiorni = giorni != 0 ? giorni : 1;
                var data = DateTime.Today.AddDays(addGiorni).ToLocalTime();
                // The start date becomes the first useful delivery day on or after that offset
                // date, as returned by the document logic. It overrides the dataPartenza passed to
                // the constructor.
                this.DataPartenza = GestioneDocumento.GetPrimoGiornoUtileXconsegna(Ambiente.ambienteCorrente, data, this.testata.CodicPuntoVendita, this.testata.GiroDiConsegna.Codice).ToLocalTime();
            }
        }
        #endregion
        #region COMPONENTS LAYOUT

        /// <summary>
        /// The createpage.
        /// </summary>
        /// <returns>The <see cref="StackLayout" />.</returns>
        private StackLayout CreatePage()
        {
            // Grafica
            this.stack = new StackLayout
                         {
                             HorizontalOptions = LayoutOptions.FillAndExpand,
                             VerticalOptions = LayoutOptions.FillAndExpand
                         };

            // ---barra alta
            this.barraAlta = new StackLayout
                             {
                                 Padding = new Thickness(50, 0, 50, 0),
                                 Orientation = StackOrientation.Horizontal,
                                 HorizontalOptions = LayoutOptions.FillAndExpand,
                                 VerticalOptions = LayoutOptions.Start
                             };

            // Grigli bottoni Oggi - Mese - Anno
            // Prima griglia : Oggi Mese Anno
            this.Oggi = new ButtonExt
                      {
                          HorizontalOptions = LayoutOptions.StartAndExpand,
                          VerticalOptions = LayoutOptions.CenterAndExpand,
                          WidthRequest = 100
                      };

            // The text comes from the model through binding. Style, bold and size 20 are the
            // resting look that the roll and day-click handlers restore when they clear the Oggi
            // highlight.
            this.Oggi.SetBinding(Button.TextProperty, "bOggi_Text");
            this.Oggi.Style = this.Style_CellaNonSelezionata;
            this.Oggi.FontAttributes = FontAttributes.Bold;
            this.Oggi.FontSize = 20;
            // Each of the three top buttons has its own handler. They share _PrevBSel to track
            // which one is currently highlighted.
            this.Oggi.Clicked += this.GiornoCorrente_Clicked;

            this.Mese = new ButtonExt
                      {
                          HorizontalOptions = LayoutOptions.CenterAndExpand,
                          VerticalOptions = LayoutOptions.CenterAndExpand,
                          WidthRequest = 100
                      };

            // Mese gets the month-specific style rather than the generic unselected one. The
            // handlers use isPrecPressMese to know which style to restore when the highlight moves
            // away from it.
            this.Mese.SetBinding(Button.TextProperty, "bMeseData_Text");
            this.Mese.Style = this.Style_CellaNonSelezionataMese;
            this.Mese.Clicked += this.GrigliaMese_Clicked;

            this.Anno = new ButtonExt
                      {
                          HorizontalOptions = LayoutOptions.EndAndExpand,
                          VerticalOptions = LayoutOptions.CenterAndExpand,
                          WidthRequest = 100
                      };

            this.Anno.SetBinding(Button.TextProperty, "bAnnoData_Text");
            this.Anno.Style = this.Style_CellaNonSelezionata;
            this.Anno.Clicked += this.GrigliaAnno_Clicked;

            this.barraAlta.Children.Add(this.Oggi);
            this.barraAlta.Children.Add(this.Mese);
            this.barraAlta.Children.Add(this.Anno);

            // ------barra bassa
            this.barraBasso = new StackLayout
                              {
                                  HeightRequest = 45,
                                  HorizontalOptions = LayoutOptions.CenterAndExpand,
                                  VerticalOptions = LayoutOptions.End,
                                  Orientation = StackOrientation.Vertical
                              };

            // Label giorno selezionato
            var lGiornoSel = new Label
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center
                        };

            // Shows the summary text that the confirm handler later parses.
            lGiornoSel.SetBinding(Label.TextProperty, "lGiornoSel_Text");
            object style_lGiornoSel = null;

            // TryGetValue leaves the label unstyled when the application defines no such resource,
            // instead of failing.
            Application.Current.Resources.TryGetValue("Style_lGiornoSel", out style_lGiornoSel);
            if (style_lGiornoSel != null)
            {
                lGiornoSel.Style = (Style)style_lGiornoSel;
            }

            // Label annotazioni se data non selezionabile
            var lNoteAnomalie = new Label
                             {
                                 VerticalOptions = LayoutOptions.FillAndExpand,
                                 HorizontalTextAlignment = TextAlignment.Center,
                                 VerticalTextAlignment = TextAlignment.Center
                             };

            // Shows the anomaly note. Its visibility is toggled by CheckDaTe and Checkgiro
            // whenever the selected day becomes or stops being acceptable.
            lNoteAnomalie.SetBinding(Label.TextProperty, "lNoteAnomalie_Text");
            lNoteAnomalie.SetBinding(Label.IsVisibleProperty, "lNoteAnomalie_Visible");
            object style_lNoteAnomalie = null;

            Application.Current.Resources.TryGetValue("Style_lNoteAnomalie", out style_lNoteAnomalie);
            if (style_lNoteAnomalie != null)
            {
                lNoteAnomalie.Style = (Style)style_lNoteAnomalie;
            }

            this.barraBasso.Children.Add(lGiornoSel);
            this.barraBasso.Children.Add(lNoteAnomalie);

            // --gf
            this.gf = new GestureFrame
                      {
                          HorizontalOptions = LayoutOptions.FillAndExpand,
                          VerticalOptions = LayoutOptions.FillAndExpand
                      };

            // Assigning through the property runs Checkgiro on the start date, so confirm is
            // already hidden when the first-shown day is not an enabled delivery weekday.
            this._currentSelected = this.DataPartenza;
            // cvG keeps the current month calendar. The panel handlers put it back into gf when a
            // panel is closed without a choice.
            this.cvG = this.GetCalendar(this.DataPartenza);

            this.gf.Content = this.cvG;
            // Swipe handling is shared across modes: isScrollDisable blocks all four directions
            // while the month panel is open, and isScrollAnni sends them to the sixteen-year rolls
            // instead of the one-month rolls. Down and right go back; up and left go forward.
            this.gf.SwipeDown += (s, e) =>
                                 {
                                     if (this.isScrollDisable)
                                     {
                                         return;
                                     }

                                     if (!this.isScrollAnni)
                                     {
                                         this.RollPrevV();
                                     }
                                     else
                                     {
                                         this.RollPrevAnnoV();
                                     }
                                 };

            this.gf.SwipeRight += (s, e) =>
                                  {
                                      if (this.isScrollDisable)
                                      {
                                          return;
                                      }

                                      if (!this.isScrollAnni)
                                      {
                                          this.RollPrevH();
                                      }
                                      else
                                      {
                                          this.RollPrevAnnoH();
                                      }
                                  };

            this.gf.SwipeTop += (s, e) =>
                                {
                                    if (this.isScrollDisable)
                                    {
                                        return;
                                    }

                                    if (!this.isScrollAnni)
                                    {
                                        this.RollNextV();
                                    }
                                    else
                                    {
                                        this.RollNextAnnoV();
                                    }
                                };

            this.gf.SwipeLeft += (s, e) =>
                                 {
                                     if (this.isScrollDisable)
                                     {
                                         return;
                                     }

                                     if (!this.isScrollAnni)
                                     {
                                         this.RollNextH();
                                     }
                                     else
                                     {
                                         this.RollNextAnnoH();
                                     }
                                 };
            
            this.stack.Children.Add(this.barraAlta);
            this.stack.Children.Add(this.gf);
            this.stack.Children.Add(this.barraBasso);

            return this.stack;
        }
        #endregion

        #region Fuctions iniettate agli eventi del bottoni bottoni
        /// <summary>
        /// Funzione che ha come evento di scroll laterale.
        /// </summary>
        public void RollNextH()
        {
            // Shrinks the current calendar's width to zero over 150 ms, then builds the next
            // month. The continuation can run off the UI thread, so all view and model changes are
            // posted to the main thread.
            this.cvG.Content.LayoutTo(new Rectangle(0, 0, 0, this.cvG.Content.Height), 150, Easing.Linear).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Only the displayed month moves; _currentSelected is unchanged and is passed
                    // to the new grid by GetCalendar.
                    this.DataPartenza = this.DataPartenza.AddMonths(1);

                    this.model.bMeseData_Text = this.IntToMese(this.DataPartenza);
                    this.model.bAnnoData_Text = this.DataPartenza.Year.ToString();
                    
                    // Leaving the month shown by the Oggi button clears its highlight. _PrevBSel
                    // is replaced with a fresh button that matches none of the three top buttons,
                    // so the next top-button click is treated as a new selection.
                    if (this.isPressedOggi)
                    {
                        this.isPressedOggi = false;
                        this.Oggi.Style = this.Style_CellaNonSelezionata;
                        this.Oggi.FontAttributes = FontAttributes.Bold;
                        this.Oggi.FontSize = 20;
                        this._PrevBSel = new ButtonExt();
                    }

                    // A new calendar replaces cvG and is grown back to full size with the same 150
                    // ms linear animation.
                    this.cvG = this.GetCalendar(this.DataPartenza);
                    this.gf.Content = this.cvG;

                    this.cvG.Content.LayoutTo(new Rectangle(0, 0, this.cvG.Content.Width, this.cvG.Content.Height), 150, Easing.Linear);
                });
            });
        }

        /// <summary>
        /// Funzione che ha come evento di scroll verticale.
        /// </summary>
        public void RollNextV()
        {
            // Same as RollNextH but collapses the height instead of the width before advancing one
            // month.
            this.cvG.Content.LayoutTo(new Rectangle(0, 0, this.cvG.Content.Width, 0), 150, Easing.Linear).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.DataPartenza = this.DataPartenza.AddMonths(1);

                    this.model.bMeseData_Text = this.IntToMese(this.DataPartenza);
                    this.model.bAnnoData_Text = this.DataPartenza.Year.ToString();
                    
                    if (this.isPressedOggi)
                    {
                        this.isPressedOggi = false;
                        this.Oggi.Style = this.Style_CellaNonSelezionata;
                        this.Oggi.FontAttributes = FontAttributes.Bold;
                        this.Oggi.FontSize = 20;
                        this._PrevBSel = new ButtonExt();
                    }

                    this.cvG = this.GetCalendar(this.DataPartenza);
                    this.gf.Content = this.cvG;

                    this.cvG.Content.LayoutTo(new Rectangle(0, 0, this.cvG.Content.Width, this.cvG.Content.Height), 150, Easing.Linear);
                });
            });
        }

        /// <summary>
        /// Funzione che ha come evento di scroll laterale prev.
        /// </summary>
        public void RollPrevH()
        {
             // When ControlloNegativi is on, going back is blocked once the anchor date is not
             // after the current moment. For example, with the anchor on day 15 and today on day
             // 20 of the same month, 15 <= 20, so nothing happens.
             if (this.ControlloNegativi && this.DataPartenza <= DateTime.Now)
            {
             return;
            }

             this.cvG.Content.LayoutTo(new Rectangle(this.cvG.Content.Width, 0, 0, this.cvG.Content.Height), 150, Easing.Linear).ContinueWith(t =>
             {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // AddMonths clamps the day to the target month's length, so an anchor on day
                    // 31 lands on the last day of a shorter month.
                    this.DataPartenza = this.DataPartenza.AddMonths(-1);

                    this.model.bMeseData_Text = this.IntToMese(this.DataPartenza);
                    this.model.bAnnoData_Text = this.DataPartenza.Year.ToString();
 
                    if (this.isPressedOggi)
                    {
                        this.isPressedOggi = false;
                        this.Oggi.Style = this.Style_CellaNonSelezionata;
                        this.Oggi.FontAttributes = FontAttributes.Bold;
                        this.Oggi.FontSize = 20;
                        this._PrevBSel = new ButtonExt();
                    }

                    this.cvG = this.GetCalendar(this.DataPartenza);
                    this.gf.Content = this.cvG;

                    this.cvG.Content.LayoutTo(new Rectangle(0, 0, this.cvG.Content.Width, this.cvG.Content.Height), 150, Easing.Linear);
                });
             });
        }

        /// <summary>
        /// Funzione che ha come evento di scroll verticale prev.
        /// </summary>
        public void RollPrevV()
        {
            // Vertical version of RollPrevH, with the same guard against moving into past months.
            if (this.ControlloNegativi && this.DataPartenza <= DateTime.Now)
            {
                return;
            }
            
            this.cvG.Content.LayoutTo(new Rectangle(0, this.cvG.Content.Height, this.cvG.Content.Width, 0), 150, Easing.Linear).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.DataPartenza = this.DataPartenza.AddMonths(-1);

                    this.model.bMeseData_Text = this.IntToMese(this.DataPartenza);
                    this.model.bAnnoData_Text = this.DataPartenza.Year.ToString();
                    
                    if (this.isPressedOggi)
                    {
                        this.isPressedOggi = false;
                        this.Oggi.Style = this.Style_CellaNonSelezionata;
                        this.Oggi.FontAttributes = FontAttributes.Bold;
                        this.Oggi.FontSize = 20;
                        this._PrevBSel = new ButtonExt();
                    }

                    this.cvG = this.GetCalendar(this.DataPartenza);
                    this.gf.Content = this.cvG;

                    this.cvG.Content.LayoutTo(new Rectangle(0, 0, this.cvG.Content.Width, this.cvG.Content.Height), 150, Easing.Linear);
                });
            });
        }

        /// <summary>
        /// Funzione che ha come evento di scroll laterale anni.
        /// </summary>
        public void RollNextAnnoH()
        {
            // Year mode: gf.Content is the year grid itself, not cvG, so this animates and
            // replaces gf.Content directly.
            this.gf.Content.LayoutTo(new Rectangle(0, this.gf.Content.Y, 1, this.gf.Content.Height), 150, Easing.Linear).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Sixteen matches the button count of CreaGrigliaAnni, so each roll shows the
                    // next full page of years. DataPartenza is changed here; GrigliaAnno_Clicked
                    // restores it from _oldSelected when the panel is closed without a choice.
                    this.DataPartenza = this.DataPartenza.AddYears(16);

                    this.gf.Content = this.CreaGrigliaAnni(this.DataPartenza);
                    this.gf.Content.LayoutTo(new Rectangle(this.gf.Content.X, this.gf.Content.Y, this.gf.Content.Width, this.gf.Content.Height), 150, Easing.Linear);
                });
            });
        }

        /// <summary>
        /// Funzione che ha come evento di scroll verticale anni.
        /// </summary>
        public void RollNextAnnoV()
        {
            this.gf.Content.LayoutTo(new Rectangle(this.gf.Content.X, -(this.gf.Content.Y / 2), this.gf.Content.Width, -(this.gf.Content.Y / 2)), 150, Easing.Linear).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.DataPartenza = this.DataPartenza.AddYears(16);

                    this.gf.Content = this.CreaGrigliaAnni(this.DataPartenza);
                    this.gf.Content.LayoutTo(new Rectangle(this.gf.Content.X, this.gf.Content.Y, this.gf.Content.Width, this.gf.Content.Height), 150, Easing.Linear);
                });
            });
        }

        /// <summary>
        /// Funzione che ha come evento di scroll laterale prev anni.
        /// </summary>
        public void RollPrevAnnoH()
        {
            // With ControlloNegativi on, year pages cannot move back once the anchor year is the
            // current year or earlier.
            if (this.ControlloNegativi)
            {
                if (this.DataPartenza.Year <= DateTime.Now.Year)
                {
                    return;
                }
            }

            this.gf.Content.LayoutTo(new Rectangle(this.gf.Content.Width, this.gf.Content.Y, this.gf.Content.X + (this.gf.Content.X / 2), this.gf.Content.Height), 150, Easing.Linear).ContinueWith(t =>
             {
                 Device.BeginInvokeOnMainThread(() =>
                 {
                     // Moves the anchor back one page of sixteen years and rebuilds the grid
                     // around it.
                     this.DataPartenza = this.DataPartenza.AddYears(-16);

                     this.gf.Content = this.CreaGrigliaAnni(this.DataPartenza);
                     this.gf.Content.LayoutTo(new Rectangle(this.gf.Content.X, this.gf.Content.Y, this.gf.Content.Width, this.gf.Content.Height), 150, Easing.Linear);
                 });
             });
        }

        /// <summary>
        /// Funzione che ha come evento di scroll verticale prev anni.
        /// </summary>
        public void RollPrevAnnoV()
        {
            if (this.ControlloNegativi)
            {
                if (this.DataPartenza.Year <= DateTime.Now.Year)
                {
                    return;
                }
            }

            // Vertical back roll for years, with the same guard and the same sixteen-year step as
            // RollPrevAnnoH.
            this.gf.Content.LayoutTo(new Rectangle(this.gf.Content.X, this.gf.Content.Height - (this.gf.Content.Y * 2), this.gf.Content.Width, 0 - this.gf.Content.Height), 150, Easing.Linear).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.DataPartenza = this.DataPartenza.AddYears(-16);

                    this.gf.Content = this.CreaGrigliaAnni(this.DataPartenza);
                    this.gf.Content.LayoutTo(new Rectangle(this.gf.Content.X, this.gf.Content.Y, this.gf.Content.Width, this.gf.Content.Height), 150, Easing.Linear);
                });
            });
        }

        // questo methodo e' chiamato pure dalla GestureFrame
        /// <summary>
        /// Genero componente calendario.
        /// </summary>
        /// <param name="dt">oggetto DataTime per il punto di partenza del calendario.</param>
        /// <returns>The <see cref="ContentView" />.</returns>
        public ContentView GetCalendar(DateTime dt)
        {
            // Resets the top bar to its calendar height. The panel builders raise it to 88, so
            // every return to a calendar passes through here, or sets 44 directly.
            this.barraAlta.HeightRequest = 44;

            var ctv = new ContentView();
            var stack = new StackLayout();

            // The grid receives the anchor month, the current selection and both control flags,
            // plus ggs, which is null when delivery days were not loaded.
            var grid = new GridCalendarioCustom(dt, this._currentSelected, this.ControlloNegativi, this.ControlloGGConsegna, this.ggs);
            
            // Each new grid gets its own subscriptions. GiornoSelezionato handles a plain day
            // click, while ButtonGS reaches C_ButtonGS, which keeps the year and month of the
            // current selection.
            grid.GiornoSelezionato += this.C_GiornoSelezionato;
            grid.ButtonGS += this.C_ButtonGS;

            stack.Children.Add(grid);
            ctv.Content = stack;

            return ctv;
        }

        /// <summary>
        /// Seleziono un giorno precedente
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Evento</param>
        private void C_ButtonGS(object sender, EventArgs e)
        {
            // gestisco il giorno precedentemente selezionato
            if (this.giornoSelPrec == null)
            {
                // On the first event giornoSelPrec is only seeded. It is overwritten at the end
                // either way.
                this.giornoSelPrec = sender as ButtonExt;
            }

            // CheckDaTe runs first. If the setter below runs and ggs is loaded, Checkgiro then
            // overwrites the note and confirm state.
            this.CheckDaTe(sender);

            if (this.ControlloNegativi)
            {
                // The selection changes only under ControlloNegativi and only when the clicked day
                // number differs. The new date keeps the year and month of the current selection,
                // not those on screen.
                if ((sender as ButtonExt).Text != this._currentSelected.Day.ToString())
                {
                    this._currentSelected = new DateTime(this._currentSelected.Year, this._currentSelected.Month, int.Parse((sender as ButtonExt).Text));
                }
            }

            // The year in the summary comes from bAnnoData_Text, the displayed year, rather than
            // from _currentSelected.
            this.model.lGiornoSel_Text = this.GiornoSettimanaToLingua(this._currentSelected.DayOfWeek.ToString()) + " " + this._currentSelected.Day.ToString() + " " + this.IntToMese(this._currentSelected) + " " + this.model.bAnnoData_Text;

            // salvo il giorno precedente
            this.giornoSelPrec = sender as ButtonExt;
        }

        /// <summary>
        /// Click nuova data
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Evento</param>
        private void C_GiornoSelezionato(object sender, EventArgs e)
        {
            // gestisco il giorno precedentemente selezionato
            if (this.giornoSelPrec != null)
            {
                // Clears the background of the previously clicked day unless it is the same button
                // clicked again.
                if (this.giornoSelPrec != (sender as ButtonExt))
                {
                    this.giornoSelPrec.BackgroundColor = Color.Transparent;
                }
            }

            // Gray-bordered days set the note and hide confirm. Checkgiro, run by the setter on
            // the next line, overrides this when ggs is loaded.
            this.CheckDaTe(sender);

            // The date is built from the displayed year and month texts plus the clicked button's
            // day number. Button text that is not a valid day for that month makes the parse or
            // the constructor throw.
            this._currentSelected = new DateTime(int.Parse(this.model.bAnnoData_Text), this.MeseToInt(this.model.bMeseData_Text), int.Parse((sender as ButtonExt).Text));

            // Picking any day other than today removes the Oggi highlight. Picking today keeps it.
            if (this._currentSelected.Date != DateTime.Now.Date)
            {
                if (this.isPressedOggi)
                {
                    this.isPressedOggi = false;
                    
                    this.Oggi.Style = this.Style_CellaNonSelezionata;
                    this.Oggi.FontAttributes = FontAttributes.Bold;
                    this.Oggi.FontSize = 20;
                    this._PrevBSel = new ButtonExt();
                }
            }
            
            // Refreshes the summary that the confirm handler later parses.
            this.model.lGiornoSel_Text = this.GiornoSettimanaToLingua(this._currentSelected.DayOfWeek.ToString()) + " " + this._currentSelected.Day.ToString() + " " + this.IntToMese(this._currentSelected) + " " + this.model.bAnnoData_Text;

            // salvo il giorno precedente
            this.giornoSelPrec = sender as ButtonExt;
        }

        /// <summary>
        /// controllo tra le due date
        /// </summary>
        /// <param name="sender">mittente</param>
        private void CheckDaTe(object sender)
        {
            // A gray border is how the calendar and panel builders mark a day or cell that cannot
            // be chosen. This is the only test made here.
            if ((sender as ButtonExt).BorderColor != Color.Gray)
            {
                this.model.lNoteAnomalie_Visible = false;
                this.popF.isConfermaButtonVisible = true;
            }
            else
            {
                this.model.lNoteAnomalie_Visible = true;
                this.popF.isConfermaButtonVisible = false;
            }
        }

        /// <summary>
        /// controllo giorni di consegna
        /// </summary>
        /// <param name="dateselected">giorno selezionato</param>
        private void Checkgiro(DateTime dateselected)
        {
            // DayOfWeek counts Sunday as 0, so IsAbilitato1..6 map to Monday..Saturday and
            // IsAbilitato7 maps to Sunday.
            int numbdate = (int)dateselected.DayOfWeek;

            if (this.ggs != null)
            {
                // Any disabled weekday shows the note and hides confirm, and an enabled one
                // restores both. With ggs null the previous state stays untouched.
                if ((!this.ggs.IsAbilitato1 && numbdate == 1) ||
                (!this.ggs.IsAbilitato2 && numbdate == 2) ||
                (!this.ggs.IsAbilitato3 && numbdate == 3) ||
                (!this.ggs.IsAbilitato4 && numbdate == 4) ||
                (!this.ggs.IsAbilitato5 && numbdate == 5) ||
                (!this.ggs.IsAbilitato6 && numbdate == 6) ||
                (!this.ggs.IsAbilitato7 && numbdate == 0))
                {
                    this.model.lNoteAnomalie_Visible = true;
                    this.popF.isConfermaButtonVisible = false;
                }
                else
                {
                    this.model.lNoteAnomalie_Visible = false;
                    this.popF.isConfermaButtonVisible = true;
                }
            }
        }

        /// <summary>
        /// Click button riportare la data odierna
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Evento</param>
        private void GiornoCorrente_Clicked(object sender, EventArgs e)
        {
            // Clicking Oggi while it is already highlighted does nothing.
            if (this._PrevBSel != (sender as ButtonExt))
            {
                // Restores whichever top button was highlighted, using the month style if that
                // button was Mese.
                this._PrevBSel.Style = this.isPrecPressMese ? this.Style_CellaNonSelezionataMese : this.Style_CellaNonSelezionata;
                // Both branches evaluate to false, so the flag is always cleared here.
                this.isPrecPressMese = this.isPrecPressMese ? !true : !true;
                (sender as ButtonExt).Style = this.Style_CellaSelezionata;
                this._PrevBSel = sender as ButtonExt;

                this.isPannelloAnniOpen = false;
                this.isPannelloMesiOpen = false;
                this.isPressedOggi = true;

                // DateTime.Now keeps the time of day. The summary and grid only use its date
                // parts, and the confirm parse drops the time.
                this.DataPartenza = DateTime.Now;
                this._currentSelected = this.DataPartenza;
                
                this.model.bMeseData_Text = this.IntToMese(this.DataPartenza);
                this.model.bAnnoData_Text = this.DataPartenza.Year.ToString();

                this.cvG = this.GetCalendar(this.DataPartenza);
                this.model.lGiornoSel_Text = this.GiornoSettimanaToLingua(this.DataPartenza.DayOfWeek.ToString()) + " " + this.DataPartenza.Day.ToString() + " " + this.IntToMese(this.DataPartenza) + " " + this.model.bAnnoData_Text;
                this.gf.Content = this.cvG;

                // Closes any panel mode, so swipes go back to one-month rolls.
                this.isScrollDisable = false;
                this.isScrollAnni = false;
            }
        }

        /// <summary>
        /// Click button pannello mesi
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Evento</param>
        private void GrigliaMese_Clicked(object sender, EventArgs e)
        {
            // A second click on Mese clears its highlight. Otherwise the previous top button is
            // reset to the generic style and Mese becomes the highlighted one.
            if (this._PrevBSel == (sender as ButtonExt))
            {
                this.isPrecPressMese = false;
                this._PrevBSel.Style = this.Style_CellaNonSelezionataMese;
                this._PrevBSel = new ButtonExt();
            }
            else
            {
                this.isPrecPressMese = true;
                this._PrevBSel.Style = this.Style_CellaNonSelezionata;
                (sender as ButtonExt).Style = this.Style_CellaSelezionata;
                this._PrevBSel = sender as ButtonExt;
            }

            // The month panel toggles. While it is open, swipes are blocked and confirm is hidden,
            // so no date can be confirmed from the panel.
            if (!this.isPannelloMesiOpen)
            {
                this.gf.Content = this.CreaGrigliaMesi();
                this.isPannelloMesiOpen = true;
                this.isScrollDisable = true;
                this.popF.isConfermaButtonVisible = false;
            }
            else
            {
                // Closing without a choice puts back the cached calendar. Confirm returns only
                // when no anomaly note is showing.
                this.barraAlta.HeightRequest = 44;
                this.isPrecPressMese = false;
                this.gf.Content = this.cvG;
                this.isPannelloMesiOpen = false;
                this.isScrollDisable = false;

                // Keeps confirm hidden if the selected day failed CheckDaTe or Checkgiro.
                if (this.model.lNoteAnomalie_Visible == false)
                {
                    this.popF.isConfermaButtonVisible = true;
                }
            }

            this.isScrollAnni = false;
            this.isPannelloAnniOpen = false;
        }

        /// <summary>
        /// Click button pannello anni
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Evento</param>
        private void GrigliaAnno_Clicked(object sender, EventArgs e)
        {
            // Same highlight toggle as GrigliaMese_Clicked, but this one also honours the month
            // style when the highlight leaves Mese.
            if (this._PrevBSel == (sender as ButtonExt))
            {
                (sender as ButtonExt).Style = this.Style_CellaNonSelezionata;
                this._PrevBSel = new ButtonExt();
            }
            else
            {
                this._PrevBSel.Style = this.isPrecPressMese ? this.Style_CellaNonSelezionataMese : this.Style_CellaNonSelezionata;
                this.isPrecPressMese = this.isPrecPressMese ? !true : !true;

                (sender as ButtonExt).Style = this.Style_CellaSelezionata;
                this._PrevBSel = sender as ButtonExt;
            }

            // gestecisco il cambio del stile in base del isPrecMese
            if (!this.isPannelloAnniOpen)
            {
                // The year rolls move DataPartenza, so the anchor is saved here and restored if
                // the panel is closed without picking a year.
                this._oldSelected = this.DataPartenza;

                this.gf.Content = this.CreaGrigliaAnni(this.DataPartenza);
                this.isPannelloAnniOpen = true;

                // Unlike the month panel, swiping stays on but is routed to the sixteen-year
                // rolls.
                this.isScrollDisable = false;
                this.isScrollAnni = true;
                this.popF.isConfermaButtonVisible = false;
            }
            else
            {
                this.barraAlta.HeightRequest = 44;
                // Restores the anchor saved on opening and shows the cached calendar again, so
                // years browsed in the panel are discarded.
                this.DataPartenza = this._oldSelected;
                this.gf.Content = this.cvG;

                this.isPannelloAnniOpen = false;
                this.isScrollDisable = false;
                this.isScrollAnni = false;

                if (this.model.lNoteAnomalie_Visible == false)
                {
                    this.popF.isConfermaButtonVisible = true;
                }
            }
            
            this.isPannelloMesiOpen = false;
        }
        #endregion

        #region Componenti Anni - Mesi
        /// <summary>
        /// Componente con un griglia di 12 bottoni abbinati ai Mesi dell'anno
        /// </summary>
        /// <returns>Grid grafico</returns>
        private Grid CreaGrigliaMesi()
        {
            // Raises the top bar to 88 while a panel is shown. GetCalendar and the close paths set
            // it back to 44.
            this.barraAlta.HeightRequest = 88;

            var mesi = new Grid
                           {
                               HorizontalOptions = LayoutOptions.Center,
                               VerticalOptions = LayoutOptions.CenterAndExpand,
                               Padding = new Thickness(15, 15, 15, 15),
                               ColumnSpacing = 20,
                               RowSpacing = 20
                           };

            // A layout of three equal columns and four 60-unit rows holds the twelve months.
            for (int i = 0; i < 3; i++)
            {
                mesi.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
            }

            for (int i = 0; i < 4; i++)
            {
                mesi.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            }

            // Each label is the first three characters of the translated month name, built from
            // month i + 1 of the current year.
            for (int i = 0; i < 12; i++)
            {
                var b = new ButtonExt
                            {
                                WidthRequest = 100,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.Center,
                                Text = this.IntToMese(new DateTime(DateTime.Now.Year, i + 1, 1)).Substring(0, 3)
                            };

                // Months before the current month are disabled and gray-bordered only when
                // ControlloNegativi is on and the displayed year is the current year.
                if (this.ControlloNegativi)
                {
                    if (int.Parse(this.model.bAnnoData_Text) == DateTime.Now.Year)
                    {
                        if (this.MeseToInt(b.Text) < DateTime.Now.Month)
                        {
                            b.IsEnabled = false;
                            b.BorderColor = Color.Gray;
                        }
                    }
                }

                // Highlights the cell whose abbreviation appears in the displayed month name.
                if (this.model.bMeseData_Text.Contains(b.Text))
                {
                    b.BackgroundColor = Color.FromHex("F2FCFF");
                }

                b.Clicked += this.Mese_Clicked;

                // Index i goes to column i % 3 and row i / 3. For example, i = 7 lands in column
                // 1, row 2.
                mesi.Children.Add(b, i % 3, i / 3);
            }

            return mesi;
        }

        /// <summary>
        /// Click button pannello mesi
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Evento</param>
        private void Mese_Clicked(object sender, EventArgs e)
        {
            (sender as ButtonExt).BackgroundColor = Color.FromHex("F2FCFF");
            // Picking a month clears the Mese highlight. The fresh _PrevBSel matches no top
            // button.
            this.Mese.Style = this.Style_CellaNonSelezionata;
            this._PrevBSel = new ButtonExt();

            // The anchor and selection move to day 15 of the chosen month, which exists in every
            // month, in the displayed year. MeseToInt resolves the three-letter label back to its
            // number.
            this.DataPartenza = new DateTime(int.Parse(this.model.bAnnoData_Text), this.MeseToInt((sender as ButtonExt).Text), 15);
            this._currentSelected = this.DataPartenza;
            this.model.bMeseData_Text = this.IntToMese(this.DataPartenza);
            this.cvG = this.GetCalendar(this.DataPartenza);

            this.model.lGiornoSel_Text = this.GiornoSettimanaToLingua(this.DataPartenza.DayOfWeek.ToString()) + " " + this.DataPartenza.Day.ToString() + " " + this.IntToMese(this.DataPartenza) + " " + this.model.bAnnoData_Text;
            this.gf.Content = this.cvG;

            this.isPannelloMesiOpen = false;
            this.isScrollDisable = false;
        }

        /// <summary>
        /// Componente con un griglia di 16 bottoni abbinati ai Anni
        /// </summary>
        /// <param name="data">Data riferimento centrale</param>
        /// <returns>Grid grafico</returns>
        private Grid CreaGrigliaAnni(DateTime data)
        {
            this.barraAlta.HeightRequest = 88;

            var anni = new Grid
                           {
                               HorizontalOptions = LayoutOptions.Center,
                               VerticalOptions = LayoutOptions.CenterAndExpand,
                               Padding = new Thickness(15, 15, 15, 15),
                               ColumnSpacing = 20,
                               RowSpacing = 20
                           };

            for (int i = 0; i < 4; i++)
            {
                anni.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
            }

            for (int i = 0; i < 4; i++)
            {
                anni.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            }

            // The page starts eight years before the anchor and covers sixteen years, so anchor
            // year Y shows Y-8 through Y+7.
            int firstYear;
            firstYear = -8;

            if (this.ControlloNegativi)
            {
                // With ControlloNegativi the page starts one year back, showing Y-1 through Y+14.
                // Years before the current one are then disabled below.
                firstYear = -1;
            }

            for (int i = 0; i < 16; i++)
            {
                var b = new ButtonExt
                            {
                                WidthRequest = 75,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                HorizontalOptions = LayoutOptions.Center,
                                Text = data.AddYears(firstYear).Year.ToString()
                            };

                if (this.ControlloNegativi)
                {
                    if (int.Parse(b.Text) < DateTime.Now.Year)
                    {
                        b.IsEnabled = false;
                        b.BorderColor = Color.Gray;
                    }
                }

                if (this.model.bAnnoData_Text.Equals(b.Text))
                {
                    b.BackgroundColor = Color.FromHex("F2FCFF");
                }

                b.Clicked += this.Anno_Clicked;

                // Four columns: index i goes to column i % 4 and row i / 4, and firstYear advances
                // one year per button.
                anni.Children.Add(b, i % 4, i / 4);
                
                firstYear++;
            }

            return anni;
        }

        /// <summary>
        /// Click button pannello anni
        /// </summary>
        /// <param name="sender">Mittente</param>
        /// <param name="e">Evento</param>
        private void Anno_Clicked(object sender, EventArgs e)
        {
            (sender as ButtonExt).BackgroundColor = Color.FromHex("F2FCFF");
            this.Anno.Style = this.Style_CellaNonSelezionata;
            this._PrevBSel = new ButtonExt();

            // The chosen year becomes the displayed year. The anchor moves to day 15 of the
            // displayed month in that year, and the selection follows it.
            this.model.bAnnoData_Text = (sender as ButtonExt).Text;
            this.DataPartenza = new DateTime(int.Parse(this.model.bAnnoData_Text), this.MeseToInt(this.model.bMeseData_Text), 15);
            this._currentSelected = this.DataPartenza;
            this.cvG = this.GetCalendar(this.DataPartenza);
            this.gf.Content = this.cvG;

            this.isPannelloAnniOpen = false;
            this.isScrollDisable = false;
            this.isScrollAnni = false;
        }
        #endregion

        #region Mesi come si chiamano                    
        /// <summary>
        /// Creazione del dizionare dei mesi, indice e il suo nome
        /// </summary>
        private void CreazioneDizMesi()
        {
            // Keys 1 to 12 map to translated month names. IntToMese and MeseToInt both depend on
            // this dictionary being filled first.
            this.dizMesi = new Dictionary<int, string>();

            // Inserisco i mesi
            this.dizMesi.Add(1, TranslateHelper.GetLabel(this, "Gennaio"));
            this.dizMesi.Add(2, TranslateHelper.GetLabel(this, "Febbraio"));
            this.dizMesi.Add(3, TranslateHelper.GetLabel(this, "Marzo"));
            this.dizMesi.Add(4, TranslateHelper.GetLabel(this, "Aprile"));
            this.dizMesi.Add(5, TranslateHelper.GetLabel(this, "Maggio"));
            this.dizMesi.Add(6, TranslateHelper.GetLabel(this, "Giugno"));
            this.dizMesi.Add(7, TranslateHelper.GetLabel(this, "Luglio"));
            this.dizMesi.Add(8, TranslateHelper.GetLabel(this, "Agosto"));
            this.dizMesi.Add(9, TranslateHelper.GetLabel(this, "Settembre"));
            this.dizMesi.Add(10, TranslateHelper.GetLabel(this, "Ottobre"));
            this.dizMesi.Add(11, TranslateHelper.GetLabel(this, "Novembre"));
            this.dizMesi.Add(12, TranslateHelper.GetLabel(this, "Dicembre"));
        }

        /// <summary>
        /// Ritorna il mese corrispondente al valore int inserito
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>Torna il mese in base dell'int inserito</returns>
        private string IntToMese(DateTime data)
        {
            // Looks up the month number directly. It requires CreazioneDizMesi to have run.
            return this.dizMesi[data.Month];
        }

        /// <summary>
        /// Ritorna il mese corrispondente al valore int inserito
        /// </summary>
        /// <param name="mese">value Mese</param>
        /// <returns>Torna l'int corrisponte al mese</returns>
        private int MeseToInt(string mese)
        {
            // Matching uses only the first three lowercase characters, so both full names and the
            // panel's abbreviations resolve. Input shorter than three characters makes Substring
            // throw, and no matching name makes First throw.
            string confronto = mese.Substring(0, 3).ToLower();
            return this.dizMesi.Where(x => x.Value.ToLower().Contains(confronto)).ToList().First().Key;
        }

        /// <summary>
        /// giorno della settimana
        /// </summary>
        /// <param name="giorno">giorno</param>
        /// <returns>Torna il giorno tradotto</returns>
        private string GiornoSettimanaToLingua(string giorno)
        {
            // Expects the English DayOfWeek name produced by ToString and returns its translated
            // label.
            switch (giorno.ToLower())
            {
                case "monday":
                    return TranslateHelper.GetLabel(this, "Lunedi");
                case "tuesday":
                    return TranslateHelper.GetLabel(this, "Martedi");
                case "wednesday":
                    return TranslateHelper.GetLabel(this, "Mercoledi");
                case "thursday":
                    return TranslateHelper.GetLabel(this, "Giovedi");
                case "friday":
                    return TranslateHelper.GetLabel(this, "Venerdi");
                case "saturday":
                    return TranslateHelper.GetLabel(this, "Sabato");
                case "sunday":
                    return TranslateHelper.GetLabel(this, "Domenica");
                // Any other text gives an empty weekday, which still leaves the summary with its
                // spaces.
                default:
                    return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Unlike the footer handler, this raises ClickedChiudi only when there are subscribers.
        /// </summary>
        public void CloseRicercaCliente() => this.ClickedChiudi?.Invoke(null, null);
    }
}

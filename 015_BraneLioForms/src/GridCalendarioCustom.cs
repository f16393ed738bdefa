/*
 * Renders one month as a Monday-first calendar view: a header row of translated weekday labels
 * over six week rows of day buttons, built when the view gets a parent. Days of the reference
 * month can be tapped unless the past-day check or GestioneDocumento.IsGiornoUtilePerGiro blocks
 * them, while filler days from the neighbouring months are disabled. A preselected date is
 * highlighted during the build and announced through ButtonGS. Later taps move the highlight and
 * raise GiornoSelezionato with the tapped button as sender. The _ButtonSelected field carries the
 * current highlight from the build to the click handler.
 */
using System;
using Xamarin.Forms;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;

using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms
{
    public class GridCalendarioCustom : ContentView,IIdentity
    {
        /// <summary>
        /// Fixed identifier for the IIdentity interface; this instance is passed to
        /// TranslateHelper.GetLabel for each weekday label.
        /// </summary>
        public string MyMBId { get { return "GridCalendarioCustom"; } }

        /// <summary>
        /// Button currently highlighted; it starts as a detached button outside the grid, so a
        /// first tap with no preselection restyles this placeholder rather than a visible cell.
        /// </summary>
        ButtonExt _ButtonSelected = new ButtonExt();
        private Style Style_buttonCalendario = Xamarin.Forms.Application.Current.Resources["Xamarin.Forms.Button"] as Style;
        /// <summary>
        /// Any date inside the month to show; only its year and month are used, and the weekday
        /// lookup reduces it to the 1st.
        /// </summary>
        private DateTime DataRiferimentoMese;
        /// <summary>
        /// Preselected date; the build may move it forward while skipping past days, so after
        /// CreaBlocco it can differ from the constructor argument.
        /// </summary>
        private DateTime _currentSelected;
        private bool isNegativi;
        private bool isGiorniPerGiro;
        GiorniSettimanaAbilitati ggsa;

        /// <summary>
        /// controlloNegativi disables today and earlier days; controlloGGxGiro together with a
        /// non-null ggsa enables only days accepted by GestioneDocumento.IsGiornoUtilePerGiro.
        /// </summary>
        public GridCalendarioCustom (DateTime data,DateTime dtSel, bool controlloNegativi, bool controlloGGxGiro, GiorniSettimanaAbilitati ggsa)
        {
            DataRiferimentoMese = data;
            _currentSelected = dtSel;
            isNegativi = controlloNegativi;
            isGiorniPerGiro = controlloGGxGiro;
            this.ggsa = ggsa;
        }

        /// <summary>
        /// The whole grid is rebuilt and Content replaced each time the parent changes, using
        /// _currentSelected as it stands, possibly already advanced by an earlier build.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            CreaBlocco();
        }
              

        /// <summary>
        /// Raised on a tap and sent the tapped button as sender with null EventArgs; ButtonGS below
        /// is raised during the build for the preselected button in the same way.
        /// </summary>
        public event EventHandler GiornoSelezionato;
        public event EventHandler ButtonGS;

        private void CreaBlocco()
        {
            // Equal star weights give seven equal columns and seven equal rows: row 0 holds the
            // weekday labels and rows 1-6 hold the day buttons.
            Grid pGrid = new Grid();
            pGrid.Padding = new Thickness(15, 0, 15, 0);
            pGrid.ColumnSpacing = 20;
            pGrid.RowSpacing = 20;

            for (int i = 0; i < 7; i++)
            {
                pGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(15, GridUnitType.Star)
                });


            }
            for (int i = 0; i < 7; i++)
            {
                pGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(15, GridUnitType.Star)
                });


            }
            // Labels run from Monday to Sunday, matching PrimoDayOfWeek's 1-7 numbering so that
            // column 0 is Monday.
            LabelExt pLabel = new LabelExt
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = TranslateHelper.GetLabel(this, "Lu")

            };

            pGrid.Children.Add(pLabel, 0, 0);

            pLabel = new LabelExt
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = TranslateHelper.GetLabel(this, "M")
            };

            pGrid.Children.Add(pLabel, 1, 0);

            pLabel = new LabelExt
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = TranslateHelper.GetLabel(this, "Me")
            };

            pGrid.Children.Add(pLabel, 2, 0);

            pLabel = new LabelExt
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = TranslateHelper.GetLabel(this, "G")
            };

            pGrid.Children.Add(pLabel, 3, 0);

            pLabel = new LabelExt
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = TranslateHelper.GetLabel(this, "V")
            };

            pGrid.Children.Add(pLabel, 4, 0);

            pLabel = new LabelExt
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = TranslateHelper.GetLabel(this, "S")
            };

            pGrid.Children.Add(pLabel, 5, 0);

            pLabel = new LabelExt
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = TranslateHelper.GetLabel(this, "D")
            };

            pGrid.Children.Add(pLabel, 6, 0);


            int NumeroGiorniMesePrecedente = 0;

            int numGiorno = 1;
            // This is the 1-based cell index (1..42) of the month's 1st, and gg_massimi is one
            // past the cell of its last day. For a 31-day month starting on Wednesday these are 3
            // and 34, so days 1-31 fill cells 3-33.
            NumeroGiorniMesePrecedente = PrimoDayOfWeek(DataRiferimentoMese);
            int gg_massimi = MaxDayMonth(DataRiferimentoMese) + NumeroGiorniMesePrecedente;
            // The previous-month filler starts at prevDays - first + 2, so the first-1 filler
            // cells end on that month's last day; with a 30-day previous month and first = 3,
            // cells 1-2 show 29 and 30.
            int numGiornoMesePrecedente = (MaxDayMonth(DataRiferimentoMese.AddMonths(-1)) - NumeroGiorniMesePrecedente) + 2;
            int numGiornoMeseSuccessivo = 1;

            // 42 cells are six weeks, enough for any month's layout.
            for (int i = 1; i < 43; i++)
            {               
                ButtonExt pButton = new ButtonExt
                {
                    WidthRequest = 50,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center

                };

                object modeStyle = null; 
                // The style is looked up for each button; when the key is absent, modeStyle stays
                // null and the button keeps its default style.
                Xamarin.Forms.Application.Current.Resources.TryGetValue("Style_buttonCalendario", out modeStyle);
                  if (modeStyle != null)  
                   pButton.Style = (Style)modeStyle;

                // Every cell gets the handler, but filler and blocked cells are disabled, so they
                // do not raise Clicked.
                pButton.Clicked += Giorno_Clicked;

                if ((i >= NumeroGiorniMesePrecedente && i < gg_massimi) )
                {
                    pButton.Text = numGiorno.ToString();
                    bool isFlag = true;
                    // giorno is midnight of that day, so with isNegativi the test DateTime.Now >=
                    // giorno blocks today as well as earlier days.
                    DateTime giorno = new DateTime(DataRiferimentoMese.Year, DataRiferimentoMese.Month, numGiorno);
                    // chiamo solo se è true e se è stata passata l'oggetto con i gg della settimana abilitati
                    if (isGiorniPerGiro && ggsa != null)
                    {
                        isFlag = GestioneDocumento.IsGiornoUtilePerGiro(giorno, ggsa);
                    }


                    // Cell numbers divisible by 7 fall in column 6, the Sunday column, which is
                    // greyed but stays enabled unless the next check blocks it.
                    if (i % 7 == 0)
                    {
                        pButton.TextColor = Color.Gray;
                        pButton.BorderColor = Color.Gray;
                    }
                    // controllo gg negativi e giorni non utili per il giro
                    if ((isNegativi && DateTime.Now>=giorno) || isFlag==false)
                    {
                        pButton.BorderColor = Color.Transparent;
                        pButton.IsEnabled = false;
                    }
                    

                    // The match is made on the day number, and only when the preselected date
                    // falls in the month and year of this grid.
                    if (pButton.Text == _currentSelected.Day.ToString()
                        && _currentSelected.Year == DataRiferimentoMese.Year
                        && _currentSelected.Month == DataRiferimentoMese.Month)
                    {
                        // In the current or an earlier month, a preselected day below today's day
                        // number is not highlighted. Instead _currentSelected moves one day on, so
                        // the next cell matches again, and this repeats until the day reaches
                        // today's number. Example: today the 15th, preselected the 10th of this
                        // month: cells 10-14 advance it and day 15 is highlighted. If the walk
                        // passes the month's end, the month test fails and no cell is highlighted.
                        bool isSaltato = false;
                        if(_currentSelected.Day < DateTime.Now.Day)
                        {
                            if (DataRiferimentoMese.Year < DateTime.Now.Year
                                || (DataRiferimentoMese.Year == DateTime.Now.Year && DataRiferimentoMese.Month <= DateTime.Now.Month))
                            {
                                _currentSelected = _currentSelected.AddDays(1);
                                isSaltato = true;
                            }                            
                        }

                        if (!isSaltato)
                        {
                            pButton.BackgroundColor = Color.FromHex("F2FCFF");
                            pButton.FontSize = 24;
                            pButton.BorderColor = Color.FromHex("00A9E4");
                            // Recorded so that the first tap can clear this highlight.
                            _ButtonSelected = pButton;
                            if (ButtonGS != null)
                            {
                                ButtonGS(pButton, null);
                            }
                        }

                       
                    }
                    // numGiorno advances only on in-month cells, so it tracks the day number
                    // independently of i.
                    numGiorno++;
                }
                else if (i >= gg_massimi)
                {
                    pButton.Text = numGiornoMeseSuccessivo.ToString();
                    pButton.BorderColor = Color.Transparent;
                    pButton.IsEnabled = false;
                    // Cells 36-42 form the sixth week row. When the month ends by cell 35
                    // (gg_massimi <= 36), that row holds only next-month filler and is hidden;
                    // otherwise its filler cells stay visible after the last day.
                    if ((i >= 36 && gg_massimi <= 36))
                        pButton.IsVisible = false;
                    else
                        pButton.IsVisible = true;

                    numGiornoMeseSuccessivo++;
                }
                else if (i < NumeroGiorniMesePrecedente)
                {
                    pButton.Text = numGiornoMesePrecedente.ToString();
                    pButton.IsEnabled = false;
                    pButton.BorderColor = Color.Transparent;
                    numGiornoMesePrecedente++;
                }
               

                
                // Cell i goes to column (i-1)%7 and row (i-1)/7+1, where the +1 skips the header;
                // cell 8 lands in column 0, row 2.
                pGrid.Children.Add(pButton, (i - 1) % 7, (i - 1) / 7 + 1);
            }

            Content = pGrid;      

        }


        /// <summary>
        /// The tapped button is highlighted first, and the previous one is restyled only if it is a
        /// different button. Tapping the highlighted day again keeps it highlighted and still
        /// raises GiornoSelezionato.
        /// </summary>
        private void Giorno_Clicked(object sender, EventArgs e)
        {
            ButtonExt button = sender as ButtonExt;

            

            button.BackgroundColor = Color.FromHex("F2FCFF");
            button.FontSize = 24;
            button.BorderColor = Color.FromHex("00A9E4");
            

            if (button != _ButtonSelected)
            {
                // The previous highlight gets a transparent background, a 16-point font and a blue
                // border, whatever its border colour was before.
                _ButtonSelected.BackgroundColor = Color.Transparent;
                _ButtonSelected.FontSize = 16;
                _ButtonSelected.BorderColor = Color.FromHex("00A9E4");
                _ButtonSelected = button;
            }
            if (GiornoSelezionato != null)
            {
                GiornoSelezionato(button, null);
            }
        }


        /// <summary>
        /// DaysInMonth accounts for leap years, so a leap-year February gives 29.
        /// </summary>
        private int MaxDayMonth(DateTime data)
        {
            return DateTime.DaysInMonth(data.Year, data.Month);
        }

        /// <summary>
        /// Returns the 1-based column of the month's first day in a Monday-first week, Monday 1
        /// through Sunday 7.
        /// </summary>
        private int PrimoDayOfWeek(DateTime data)
        {
            // Subtracting Day-1 days moves to the 1st of the same month; for the 17th this is
            // AddDays(-16).
            DateTime realData = data.AddDays(-data.Day + 1);

            switch (realData.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return 1;
                    
                case DayOfWeek.Tuesday:
                    return 2;
                    
                case DayOfWeek.Wednesday:
                    return 3;
                    
                case DayOfWeek.Thursday:
                    return 4;
                    
                case DayOfWeek.Friday:
                    return 5;
                    
                case DayOfWeek.Saturday:
                    return 6;
                    
                case DayOfWeek.Sunday:
                    return 7;
                    
                default:
                    return 0;
                    
            }


        }

    }
}

/*
 * Lets the user enter the costs of an intervention (kilometres, trip and work times, and the start
 * and end dates) through a series of popups, and writes each result into the bound model. The
 * constructor stores its context, creates NuovoPopUpInserimentoCostiModel as the BindingContext,
 * builds the Chiudi and Conferma buttons into their XAML placeholders, and then asks the model to
 * load the intervention data. Each click handler opens a child popup with
 * PopUpManager.OpenOldPopUp and subscribes to that popup's events, and those events close it with
 * CloseOldPopUp. Times come from PopUpInserimentoOreView hour and minute pickers and are stored as
 * short-time strings. Dates come from PopUpCalendario and are checked against the other end of the
 * range before they are stored.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BraneLio.Forms.UtilityMvvm;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;


namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NuovoPopUpInserimentoCostiView : ContentView, IIdentity
    {
        public InterventoAssTec intervento;
        public bool isListaOre;
        /// <summary>
        /// Stored by the constructor. isListaOre is copied into the model's IsGridaDataOraVisibile.
        /// </summary>
        public bool isModifica;
        public int idRigaSelezionata;
        private RigaCosto rigaCosto;
        private ElementoComplessoCosti elementoComplessoCosti;

        /// <summary>
        /// Fixed identifier that this view exposes through IIdentity. It is the same string for
        /// every instance.
        /// </summary>
        public string MyMBId => "NuovoPopUpInserimentoCostiView";

        /// <summary>
        /// Backing fields for DaDataSel and ADataSel. They hold the dates picked in the calendars,
        /// while the model keeps only their dd/MM/yyyy text.
        /// </summary>
        private DateTime _DaDataSel;
        private DateTime _ADataSel;

        /// <summary>
        /// Both the Chiudi and the Conferma buttons raise eventoChiudi with a null sender and null
        /// args, so the owner cannot tell the two apart from the arguments. Nothing in this view
        /// invokes eventoOk.
        /// </summary>
        public event EventHandler eventoChiudi;
        public event EventHandler eventoOk;

        public NuovoPopUpInserimentoCostiModel model { get; set; }

        public event EventHandler DaDataSelected;
        public event EventHandler ADataSelected;

        /// <summary>
        /// Setting the value raises DaDataSelected, passing the new DateTime boxed as the sender
        /// and null as the EventArgs. Subscribers must cast the sender to read the date.
        /// </summary>
        public DateTime DaDataSel
        {
            get { return _DaDataSel; }
            set
            {
                _DaDataSel = value;
                DaDataSelected?.Invoke(value, null);
            }
        }

        /// <summary>
        /// Works like DaDataSel, but raises ADataSelected for the end date.
        /// </summary>
        public DateTime ADataSel
        {
            get { return _ADataSel; }
            set
            {
                _ADataSel = value;
                ADataSelected?.Invoke(value, null);
            }
        }

        public NuovoPopUpInserimentoCostiView(InterventoAssTec intervento, bool isListaOre, RigaCosto rigaCosto, bool isModifica, int idRigaSelezionata, ElementoComplessoCosti elementoComplessoCosti)
        {
            // Must run first, because bottoneChiudi and bottoneConferma are created by the
            // compiled XAML and would be null before this call.
            InitializeComponent();
            this.isListaOre = isListaOre;
            this.rigaCosto = rigaCosto;
            this.isModifica = isModifica;
            this.idRigaSelezionata = idRigaSelezionata;
            this.intervento = intervento;
            this.elementoComplessoCosti = elementoComplessoCosti;
            // The model receives this view, the intervention and the complex cost element.
            // Assigning it as BindingContext is what connects the XAML bindings to its properties.
            this.model = new NuovoPopUpInserimentoCostiModel(this, intervento, elementoComplessoCosti);
            this.BindingContext = model;
            // The date/time grid is shown only when the view was opened with isListaOre set.
            this.model.IsGridaDataOraVisibile = this.isListaOre;

            /////Bottone Chiudi
            SuperButton chiudiButton = new SuperButton(SuperButton.ButtonShape.Capsule);
            chiudiButton.Stroke = Color.Black;
            chiudiButton.StrokeThickness = 1;
            chiudiButton.CornerRadius = 15;
            chiudiButton.Padding = 0;
            chiudiButton.Margin = new Thickness(0, 5, 0, 0);
            chiudiButton.Text1 = "Chiudi";
            chiudiButton.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            chiudiButton.IsVisible = true;
            chiudiButton.FillColor = Color.FromHex("FFFFFF");
            // The capsule button is placed inside the XAML container instead of being declared in
            // XAML. Its style is looked up by code through StyleHelper.
            bottoneChiudi.Content = chiudiButton;
            chiudiButton.Clicked += (object sender, EventArgs e) =>
            {
                // Closing is left to the owner: the view only raises the event and does not remove
                // itself from PopUpManager.
                this.eventoChiudi?.Invoke(null, null);
            };

            /////Bottone Conferma
            SuperButton confermaButton = new SuperButton(SuperButton.ButtonShape.Capsule);
            confermaButton.Stroke = Color.Black;
            confermaButton.StrokeThickness = 1;
            confermaButton.CornerRadius = 15;
            confermaButton.Padding = 0;
            confermaButton.Margin = new Thickness(0, 5, 0, 0);
            confermaButton.FillColor = Color.White;
            confermaButton.Text1 = "Conferma";
            confermaButton.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            // Only the confirm button sets FillColorAlert. Otherwise it is styled like the close
            // button.
            confermaButton.FillColorAlert = Color.FromHex("00A9E4");
            bottoneConferma.Content = confermaButton;

            // A named method is used instead of a lambda. It still only raises eventoChiudi.
            confermaButton.Clicked += ConfermaClicked;

            // Runs last, after the model is bound and both buttons exist.
            this.model.SetDatiIntervento();

        }



        /// <summary>
        /// Same effect as the Chiudi button: eventoChiudi is raised with null arguments.
        /// </summary>
        public void ConfermaClicked(object sender, EventArgs e)
        {
            this.eventoChiudi?.Invoke(null, null);
        }

        /// <summary>
        /// Opens a 500x500 numeric keypad starting at "0". The confirmed text becomes the model's
        /// Chilometri.
        /// </summary>
        public void Chilometri_Clicked(object sender, EventArgs e)
        {

            PopUpTastierinoNumericoView ammontareOre = new PopUpTastierinoNumericoView("0", true,false)
            {
                WidthRequest = 500,
                HeightRequest = 500
            };
            PopUpManager.OpenOldPopUp(ammontareOre);
            /// Evento ok ammontare ore
            ammontareOre.Conferma += (sender1, e1) =>
            {
                var s = sender1 as string;
                decimal ammontareOre1;

                // Text that is not a decimal is ignored and the keypad stays open, so the user can
                // correct the entry or close it.
                if (!decimal.TryParse(s, out ammontareOre1))
                {
                    return;
                }

                // The value goes back through decimal.ToString, so the stored text follows the
                // current culture. For example, "120" is stored as "120".
                this.model.Chilometri = ammontareOre1.ToString();


                // Only a valid entry closes the keypad.
                PopUpManager.CloseOldPopUp();
                return;

            };
        }
        /// <summary>
        /// The three trip handlers open PopUpInserimentoOreView with the flags (false, false,
        /// true). The morning and afternoon handlers pass other flag combinations.
        /// </summary>
        public void InizioViaggioAndata_Clicked(object sender, EventArgs e)
        {
            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false,false,true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };
            PopUpManager.OpenOldPopUp(piov);
            piov.eventoOk += (sender1, e1) =>
            {
                // ItemSelected1 and ItemSelected2 are the hour and minute picker selections. Their
                // Descrizione text is used as the number.
                var orePicker = piov.model.ItemSelected1;
                var minutiPicker = piov.model.ItemSelected2;
                string ore;
                string minuti;
                // A picker with no selection counts as 0, so confirming with nothing chosen gives
                // midnight.
                if (orePicker != null)
                {
                    ore = orePicker.Descrizione;
                }
                else
                {
                    ore = "0";
                }


                if (minutiPicker != null)
                {
                    minuti = minutiPicker.Descrizione;
                }
                else
                {
                    minuti = "0";
                }

                // The time is anchored to today's date, with seconds set to zero. For example,
                // hour "9" and minute "5" give 09:05 today. int.Parse throws if Descrizione is not
                // an integer, and the DateTime constructor throws if the hour is outside 0-23 or
                // the minute outside 0-59.
                DateTime orario = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(ore), int.Parse(minuti),0);

                // The "t" format is the current culture's short time pattern. Under a 24-hour
                // culture, 09:05 becomes "09:05".
                this.model.InizioViaggioAndata = orario.ToString("t");

                // Both strings are parsed back with DateTime.Parse, which places a bare time on
                // today's date, so this compares time of day only. FineViaggioAndata must hold
                // parseable text when this line is reached. A start equal to the end is accepted.
                if (DateTime.Parse(model.InizioViaggioAndata) > DateTime.Parse(model.FineViaggioAndata))
                {
                    PopUpMessaggioErroreView pmev = new PopUpMessaggioErroreView()
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pmev);
                    // The message text is set after the popup has been opened.
                    pmev.model.lbMessaggio = "Intervallo ore non valido"; 
                    pmev.eventoChiudi += (sender3, e3) =>
                    {
                        PopUpManager.CloseOldPopUp();
                    };
                }

                PopUpManager.CloseOldPopUp();
                return;
            };
            // Cancelling the picker closes it and leaves the model unchanged.
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }

        /// <summary>
        /// Requires a trip-out start time before an end time can be chosen. Both null and that
        /// default date text count as "not set".
        /// </summary>
        public void FineViaggioAndata_Clicked(object sender, EventArgs e)
        {
            if (model.InizioViaggioAndata == null || model.InizioViaggioAndata == "01/01/0001 00:00:00")
            {
                PopUpMessaggioErroreView pmev1 = new PopUpMessaggioErroreView()
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };
                PopUpManager.OpenOldPopUp(pmev1);
                pmev1.model.lbMessaggio = "Inserire data inizio viaggio andata!!";
                pmev1.eventoChiudi += (sender3, e3) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
                // Returning here means the time picker is never opened.
                return;
            }
            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false, false,true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };
            PopUpManager.OpenOldPopUp(piov);
            piov.eventoOk += (sender1, e1) =>
            {
                var orePicker = piov.model.ItemSelected1;
                var minutiPicker = piov.model.ItemSelected2;
                string ore;
                string minuti;
                if (orePicker != null)
                {
                    ore = orePicker.Descrizione;
                }
                else
                {
                    ore = "0";
                }


                if (minutiPicker != null)
                {
                    minuti = minutiPicker.Descrizione;
                }
                else
                {
                    minuti = "0";
                }

                // Same hour and minute construction as the start handler: missing selections
                // become 0, and non-numeric text or out-of-range values throw.
                DateTime orario = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(ore), int.Parse(minuti), 0);

                this.model.FineViaggioAndata = orario.ToString("t");
                // This check is the mirror of the one in the start handler: an end strictly
                // earlier than the start is flagged, and equal times pass. Example: a start of
                // "10:30" with an end of "09:15" shows "Intervallo ore non valido".
                if (DateTime.Parse(model.FineViaggioAndata) < DateTime.Parse(model.InizioViaggioAndata))
                {
                    PopUpMessaggioErroreView pmev = new PopUpMessaggioErroreView()
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pmev);
                    pmev.model.lbMessaggio = "Intervallo ore non valido";
                    pmev.eventoChiudi += (sender3, e3) =>
                    {
                        PopUpManager.CloseOldPopUp();
                    };
                }

                PopUpManager.CloseOldPopUp();
                return;
            };
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }

        /// <summary>
        /// Sets the return-trip start time. It does not compare it with the return end time or with
        /// the outbound times.
        /// </summary>
        public void InizioViaggioRitorno_Clicked(object sender, EventArgs e)
        {
            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false, false,true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };
            PopUpManager.OpenOldPopUp(piov);
            piov.eventoOk += (sender1, e1) =>
            {
                var orePicker = piov.model.ItemSelected1;
                var minutiPicker = piov.model.ItemSelected2;
                string ore;
                string minuti;
                if (orePicker != null)
                {
                    ore = orePicker.Descrizione;
                }
                else
                {
                    ore = "0";
                }


                if (minutiPicker != null)
                {
                    minuti = minutiPicker.Descrizione;
                }
                else
                {
                    minuti = "0";
                }
                DateTime orario = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(ore), int.Parse(minuti), 0);

                // Stored as short-time text, for example "17:45" under a 24-hour culture.
                this.model.InizioViaggioRitorno = orario.ToString("t");
                PopUpManager.CloseOldPopUp();
                return;
            };
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }

        /// <summary>
        /// Sets the return-trip end time with the same picker flags and no interval check.
        /// </summary>
        public void FineViaggioRitorno_Clicked(object sender, EventArgs e)
        {
            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false, false, true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };
            PopUpManager.OpenOldPopUp(piov);
            piov.eventoOk += (sender1, e1) =>
            {
                var orePicker = piov.model.ItemSelected1;
                var minutiPicker = piov.model.ItemSelected2;
                string ore;
                string minuti;
                if (orePicker != null)
                {
                    ore = orePicker.Descrizione;
                }
                else
                {
                    ore = "0";
                }


                if (minutiPicker != null)
                {
                    minuti = minutiPicker.Descrizione;
                }
                else
                {
                    minuti = "0";
                }

                DateTime orario = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(ore), int.Parse(minuti), 0);

                this.model.FineViaggioRitorno = orario.ToString("t");
                PopUpManager.CloseOldPopUp();
                return;
            };
            piov.eventoChiudi += (sender1, e1) =>
             {
                 PopUpManager.CloseOldPopUp();
                 return;
             };
        }

        /// <summary>
        /// Morning work times open the picker with (true, false, false), and neither morning
        /// handler checks start against end.
        /// </summary>
        public void InizioLavoroMattina_Clicked(object sender, EventArgs e)
        {
            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(true, false,false)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };
            PopUpManager.OpenOldPopUp(piov);
            piov.eventoOk += (sender1, e1) =>
            {
                var orePicker = piov.model.ItemSelected1;
                var minutiPicker = piov.model.ItemSelected2;
                string ore;
                string minuti;
                if (orePicker != null)
                {
                    ore = orePicker.Descrizione;
                }
                else
                {
                    ore = "0";
                }


                if (minutiPicker != null)
                {
                    minuti = minutiPicker.Descrizione;
                }
                else
                {
                    minuti = "0";
                }

                DateTime orario = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(ore), int.Parse(minuti), 0);

                // The morning start is stored as short-time text of today's date with the chosen
                // hour and minute.
                this.model.InizioLavoroMattina = orario.ToString("t");
                PopUpManager.CloseOldPopUp();
                return;
            };
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }

        /// <summary>
        /// Mirrors InizioLavoroMattina_Clicked but writes FineLavoroMattina.
        /// </summary>
        public void FineLavoroMattina_Clicked(object sender, EventArgs e)
        {
            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(true, false,false)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };
            PopUpManager.OpenOldPopUp(piov);
            piov.eventoOk += (sender1, e1) =>
            {
                var orePicker = piov.model.ItemSelected1;
                var minutiPicker = piov.model.ItemSelected2;
                string ore;
                string minuti;
                if (orePicker != null)
                {
                    ore = orePicker.Descrizione;
                }
                else
                {
                    ore = "0";
                }


                if (minutiPicker != null)
                {
                    minuti = minutiPicker.Descrizione;
                }
                else
                {
                    minuti = "0";
                }

                DateTime orario = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(ore), int.Parse(minuti), 0);

                this.model.FineLavoroMattina = orario.ToString("t");
                PopUpManager.CloseOldPopUp();
                return;
            };
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }

        /// <summary>
        /// Afternoon work times open the picker with (false, true, false), and neither afternoon
        /// handler validates the interval.
        /// </summary>
        public void InizioLavoroPomeriggio_Clicked(object sender, EventArgs e)
        {
            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false, true,false)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };
            PopUpManager.OpenOldPopUp(piov);
            piov.eventoOk += (sender1, e1) =>
            {
                var orePicker = piov.model.ItemSelected1;
                var minutiPicker = piov.model.ItemSelected2;
                string ore;
                string minuti;
                if (orePicker != null)
                {
                    ore = orePicker.Descrizione;
                }
                else
                {
                    ore = "0";
                }


                if (minutiPicker != null)
                {
                    minuti = minutiPicker.Descrizione;
                }
                else
                {
                    minuti = "0";
                }
                DateTime orario = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(ore), int.Parse(minuti), 0);

                // The stored value is short-time text. For example, hour "14" and minute "0" give
                // "14:00" under a 24-hour culture.
                this.model.InizioLavoroPomeriggio = orario.ToString("t");
                PopUpManager.CloseOldPopUp();
                return;
            };
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }

        /// <summary>
        /// Mirrors InizioLavoroPomeriggio_Clicked but writes FineLavoroPomeriggio.
        /// </summary>
        public void FineLavoroPomeriggio_Clicked(object sender, EventArgs e)
        {
            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false, true,false)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };
            PopUpManager.OpenOldPopUp(piov);
            piov.eventoOk += (sender1, e1) =>
            {
                var orePicker = piov.model.ItemSelected1;
                var minutiPicker = piov.model.ItemSelected2;
                string ore;
                string minuti;
                if (orePicker != null)
                {
                    ore = orePicker.Descrizione;
                }
                else
                {
                    ore = "0";
                }


                if (minutiPicker != null)
                {
                    minuti = minutiPicker.Descrizione;
                }
                else
                {
                    minuti = "0";
                }

                DateTime orario = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(ore), int.Parse(minuti), 0);

                this.model.FineLavoroPomeriggio = orario.ToString("t");
                PopUpManager.CloseOldPopUp();
                return;
            };
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }
        //eventi interruttori
        public void SwitchPranzo_Clicked(object sender, EventArgs e)
        {
            if (this.model.IsPranzoON)
            {

            }
            else
            {
                
            }
        }
        public void SwitchCena_Clicked(object sender, EventArgs e)
        {
            if (this.model.IsCenaON)
            {

            }
            else
            {

            }
        }
        public void SwitchPernotto_Clicked(object sender, EventArgs e)
        {
            if (this.model.IsPernottoON)
            {

            }
            else
            {

            }
        }
        public void SwitchVolo_Clicked(object sender, EventArgs e)
        {
            if (this.model.IsVoloON)
            {

            }
            else
            {

            }
        }
        public void SwitchNoleggio_Clicked(object sender, EventArgs e)
        {
            if (this.model.IsNoleggioON)
            {

            }
            else
            {

            }
        }
        public void SwitchVarie_Clicked(object sender, EventArgs e)
        {
            if (this.model.IsVarieON)
            {

            }
            else
            {

            }
        }



        /// <summary>
        /// Opens a 650x580 calendar titled "Data inizio". It is initialised with the intervention's
        /// planned start date, read from the model's intervento.
        /// </summary>
        public void DataInseritaInizioInt_Clicked(object sender, EventArgs e)
        {
            PopUpCalendario pc = new PopUpCalendario("Data inizio", model.intervento.DataInzizioPianificazione, false)
            {

                WidthRequest = 650,
                HeightRequest = 580
            };
            PopUpManager.OpenOldPopUp(pc);
            // Evento ok calendario selezione data 
            pc.ClickedOk += (senderP, eP) =>
            {
                // The current end date is text in the model and is parsed with DateTime.Parse, so
                // it must hold a date string when this runs. Only a start strictly after the end
                // is rejected. For example, with the end on the 10th, picking the 12th is refused
                // and picking the 10th is accepted.
                if ((DateTime)senderP > DateTime.Parse(this.model.DataInseritaFineInt))
                {
                    // The message popup is created from the code "ErroreSelDataDoc". Confirming it
                    // closes only the message.
                    PopUpMessaggioView pmv1 = new PopUpMessaggioView(false, "ErroreSelDataDoc")
                    {
                        WidthRequest = 450,
                        HeightRequest = 250,

                    };
                    PopUpManager.OpenOldPopUp(pmv1);
                    pmv1.Conferma += (sender3, e3) =>
                    {
                        /// chiude il messaggio popup
                        PopUpManager.CloseOldPopUp();
                        return;
                    };
                    // Leaves the calendar open without storing anything, so the user can pick
                    // another date.
                    return;
                }

                // Going through the property raises DaDataSelected before the model text is
                // updated.
                this.DaDataSel = (DateTime)senderP;
                // Stored as dd/MM/yyyy. That same text is later read back by DateTime.Parse in the
                // end-date check.
                this.model.DataInseritaInizioInt = string.Format("{0:dd/MM/yyyy}", this.DaDataSel);
                /// chiude il popup
                PopUpManager.CloseOldPopUp();
                return;
            };
            pc.ClickedChiudi += (senderP, eP) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }

        /// <summary>
        /// Opens the calendar titled "Data fine", initialised with the intervention's planned end
        /// date.
        /// </summary>
        public void DataInseritaFineInt_Clicked(object sender, EventArgs e)
        {
            PopUpCalendario pc = new PopUpCalendario("Data fine", model.intervento.DataFinePianificazione, false)
            {

                WidthRequest = 650,
                HeightRequest = 580
            };

            PopUpManager.OpenOldPopUp(pc);
            // Evento ok calendario selezione data 
            pc.ClickedOk += (senderP, eP) =>
            {
                // The reverse check: an end date strictly before the stored start date is refused,
                // and a date equal to the start is allowed. DataInseritaInizioInt must already
                // hold parseable text.
                if ((DateTime)senderP < DateTime.Parse(this.model.DataInseritaInizioInt))
                {
                    PopUpMessaggioView pmv1 = new PopUpMessaggioView(false, "ErroreSelDataDoc")
                    {
                        WidthRequest = 450,
                        HeightRequest = 250,

                    };
                    PopUpManager.OpenOldPopUp(pmv1);
                    pmv1.Conferma += (sender3, e3) =>
                    {
                        /// chiude il messaggio popup
                        PopUpManager.CloseOldPopUp();
                        return;
                    };
                    return;
                }

                // Raises ADataSelected, then stores the end date as dd/MM/yyyy text.
                this.ADataSel = (DateTime)senderP;
                this.model.DataInseritaFineInt = string.Format("{0:dd/MM/yyyy}", ADataSel);
                /// chiude il popup
                PopUpManager.CloseOldPopUp();
                return;
            };
            pc.ClickedChiudi += (senderP, eP) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }



    }

}

/*
 * Builds a search-filter panel for calls: a planning date range, machine code, serial number, a
 * customer and a call status. The constructor creates the model, makes it the BindingContext, and
 * stacks six label-or-switch/value rows built by CreaGrigliaImpostazioi. Every control binds to a
 * model property by name, and the event handlers change only the model, never the controls. Date,
 * customer and status values are picked through popups, and their OK handlers write both the raw
 * value and its display text into the model. Pulisci restores the defaults. Cerca raises
 * CercaClicked so an owner can run the search with the model's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PannelloImpostazioniAssiTecView : ContentView, IIdentity
    {
        /// <summary>
        /// Holds the list GetFieldsOfGUI returns for this panel. It is passed to
        /// CreaGrigliaImpostazioi, which builds the same six fixed rows whatever the list contains.
        /// </summary>
        List<FieldGUI> lCampiDinamici;

        /// <summary>
        /// Set by the customer popup's confirm command. Its CodiceInterno is used to load the full
        /// customer into model.ClienteSel.
        /// </summary>
        public ClienteRidotto clienteRid;

        SuperSwitch switchSelezionePeriodo;
        /// <summary>
        /// The date buttons' text is bound to bDataInizio_Text and bDataFine_Text. To change what
        /// they show, update those model strings, not the buttons.
        /// </summary>
        LabelExt lPeriodoInizio_Text;
        ButtonExt bDataInizio;
        LabelExt lPeriodoFine_Text;
        ButtonExt bDataFine;
        SuperSwitch switchCodiceMacchina;
        /// <summary>
        /// Entry.Text binds two-way by default in Xamarin.Forms, so typing here updates
        /// model.IdMacchina directly.
        /// </summary>
        Entry CodiceMacchina_Text;
        LabelExt codiceMacchina;
        SuperSwitch switchMatricolaMacchina;
        /// <summary>
        /// Bound the same way to model.MatricolaMacchina, so typed text reaches the model without
        /// any handler.
        /// </summary>
        Entry MatricolaMacchina_Text;
        LabelExt matricolaMacchina;
        /// <summary>
        /// Bound to switchRicercaClienteIsOn. Its Clicked handler decides what to do by reading
        /// that model flag, not the control.
        /// </summary>
        SuperSwitch switchRicercaCliente;
        ButtonExt RicercaCliente_Text;
        /// <summary>
        /// Bound to swStatoChiamataIsOn. The button beside it shows model.StatoChiamata and opens
        /// the same status popup the switch does.
        /// </summary>
        SuperSwitch switchStatoChiamata;
        ButtonExt StatoChiamata_Text;

        /// <summary>
        /// Implements IIdentity with a constant. The same string is also the lookup key for this
        /// panel's field list.
        /// </summary>
        public string MyMBId
        {
            get
            {
                return "PannelloImpAssiTecView";
            }
        }

        public event EventHandler CercaPressed;
        /// <summary>
        /// Created in the constructor with a reference back to this view. All string binding paths
        /// in this class resolve against it.
        /// </summary>
        public PannelloImpostazioniAssiTecModel model { get; set; }
                       
        /// <summary>
        /// Raised by ButtonCerca_Clicked with this view as sender and null EventArgs, so
        /// subscribers must not read e.
        /// </summary>
        public event EventHandler CercaClicked;
        
        /// <summary>
        /// The order matters. The model and BindingContext come first so the controls added later
        /// inherit the context. The grid must exist before the buttons can fire handlers.
        /// SetDataDefault runs last to fill the date texts that the already-bound buttons display.
        /// </summary>
        public PannelloImpostazioniAssiTecView()
        {
            InitializeComponent();

            // Controls created afterwards inherit this BindingContext once they join the view
            // tree, so paths such as "IdMacchina" bind to this instance.
            this.model = new PannelloImpostazioniAssiTecModel(this);
            BindingContext = this.model;

            // The field list is looked up by MyMBId, so changing that id changes which fields
            // this panel receives.
            lCampiDinamici = Login.BraneLio.Ambiente.ambienteCorrente.UtilityDAL.GetFieldsOfGUI(this.MyMBId, null);

            // This is the same "all customers" text that Pulisci and the customer switch restore
            // when no customer is chosen.
            this.model.ClienteSelezionato = TranslateHelper.GetLabel(this, "TuttiIClienti");
            // ImpostazioniGrid is declared in the XAML. It receives the StackLayout holding the
            // six filter rows.
            this.ImpostazioniGrid.Content = this.CreaGrigliaImpostazioi(this.lCampiDinamici);

            // The Pulisci and Cerca buttons share one frame: black 1-unit stroke, corner radius
            // 15, height 50. Each is placed into its own XAML host view, bottonePulisci or
            // bottoneCerca.
            var bottonePuliscii = new SuperButton(1)
            {
                Stroke = Color.Black,
                StrokeThickness = 1,
                CornerRadius = 15,
                HeightRequest = 50
            };

            var bottoneP = bottonePuliscii;
            bottoneP.Text1 = TranslateHelper.GetLabel(this, "Pulisci");
            bottoneP.FillColor = Color.White;
            bottoneP.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            bottoneP.IsVisible = true;
            bottonePulisci.Content = bottoneP;
            bottoneP.Clicked += this.ButtonPulisci_Clicked;

            var bottoneCercaa = new SuperButton(1)
            {
                Stroke = Color.Black,
                StrokeThickness = 1,
                CornerRadius = 15,
                HeightRequest = 50
            };

            var bottoneC = bottoneCercaa;
            bottoneC.FillColor = Color.White;
            bottoneC.Text1 = TranslateHelper.GetLabel(this, "Cerca");
            bottoneC.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            // Of the two buttons, only Cerca sets FillColorAlert.
            bottoneC.FillColorAlert = Color.FromHex("00A9E4");
            bottoneCerca.Content = bottoneC;
            bottoneC.Clicked += this.ButtonCerca_Clicked;

            // Sets the range from 60 days before today to 30 days after, a 90-day window.
            this.SetDataDefault();
        }

        /// <summary>
        /// Creates every row control, binds it to the model by property name, and attaches its
        /// handler. The rows are then stacked with no spacing in a fixed order: start date, end
        /// date, machine code, serial, customer, status. Calling it again creates new controls and
        /// overwrites the fields that point to the old ones.
        /// </summary>
        public View CreaGrigliaImpostazioi(List<FieldGUI> campi)
        {
            lPeriodoInizio_Text = new LabelExt { Text = TranslateHelper.GetLabel(this, "DataInizioPianificazione"), VerticalTextAlignment = TextAlignment.Center };
            bDataInizio = new ButtonExt();
            bDataInizio.SetBinding(Button.TextProperty, "bDataInizio_Text");
            bDataInizio.Clicked += SelezioneDataInizioPianificazione;
            lPeriodoFine_Text = new LabelExt { Text = TranslateHelper.GetLabel(this, "DataFinePianificazione"), VerticalTextAlignment = TextAlignment.Center };
            bDataFine = new ButtonExt();
            bDataFine.SetBinding(Button.TextProperty, "bDataFine_Text");
            bDataFine.Clicked += SelezioneDataFinePianificazione;
            codiceMacchina = new LabelExt { Text = TranslateHelper.GetLabel(this, "CodiceMacchina"), VerticalTextAlignment = TextAlignment.Center };
            CodiceMacchina_Text = new Entry();
            CodiceMacchina_Text.SetBinding(Entry.TextProperty, "IdMacchina");
            matricolaMacchina = new LabelExt { Text = TranslateHelper.GetLabel(this, "MatricolaMacchina"), VerticalTextAlignment = TextAlignment.Center };
            MatricolaMacchina_Text = new Entry();
            MatricolaMacchina_Text.SetBinding(Entry.TextProperty, "MatricolaMacchina");
            switchRicercaCliente = new SuperSwitch();
            switchRicercaCliente.SetBinding(Switch.IsToggledProperty, "switchRicercaClienteIsOn");
            switchRicercaCliente.Clicked += swRicercaClienteClicked;
            RicercaCliente_Text = new ButtonExt();
            RicercaCliente_Text.SetBinding(Button.TextProperty, "ClienteSelezionato");
            RicercaCliente_Text.Clicked += OpenRicercaCliente;
            switchStatoChiamata = new SuperSwitch();
            switchStatoChiamata.SetBinding(Switch.IsToggledProperty, "swStatoChiamataIsOn");
            switchStatoChiamata.Clicked += swStatoChiamataClicked;
            StatoChiamata_Text = new ButtonExt();
            StatoChiamata_Text.SetBinding(Button.TextProperty, "StatoChiamata");
            StatoChiamata_Text.Clicked += ShowPopUpSatatoChiamata;

            var griglia = new StackLayout { Spacing = 0 };
            griglia.Children.Add(CreaGrigliaDataInizioPianificazione(lPeriodoInizio_Text, bDataInizio));
            griglia.Children.Add(CreaGrigliaDataFinePianificazione(lPeriodoFine_Text, bDataFine));
            griglia.Children.Add(CreaGrigliaCodiceMacchina(codiceMacchina, CodiceMacchina_Text));
            griglia.Children.Add(CreaGrigliaMarticolaMacchina(matricolaMacchina, MatricolaMacchina_Text));
            griglia.Children.Add(CreaGrigliaRicercaCliente(switchRicercaCliente, RicercaCliente_Text));
            griglia.Children.Add(CreaGrigliaStatoChiamata(switchStatoChiamata, StatoChiamata_Text));
            return griglia;
        }

        /// <summary>
        /// Each row is a 35/65 star split with one 32-unit-high row and 10/2 padding. At a width of
        /// 400, the 380 units left after padding divide into 133 and 247.
        /// </summary>
        public Grid CreaGrigliaDataInizioPianificazione(LabelExt lPeriodoInizio_Text, ButtonExt bDataInizio)
        {
            var grigliaDataInizio = new Grid
            {
                Padding = new Thickness(10, 2, 10, 2),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grigliaDataInizio.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
            grigliaDataInizio.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
            grigliaDataInizio.RowDefinitions.Add(new RowDefinition { Height = 32 });

            grigliaDataInizio.Children.Add(lPeriodoInizio_Text, 0, 0);
            grigliaDataInizio.Children.Add(bDataInizio, 1, 0);

            return grigliaDataInizio;
        }

        /// <summary>
        /// Same layout as the start-date row, with the end-date label on the left and the button on
        /// the right.
        /// </summary>
        public Grid CreaGrigliaDataFinePianificazione(LabelExt lPeriodoFine_Text, ButtonExt bDataFine)
        {
            var grigliaDataFine = new Grid
            {
                Padding = new Thickness(10, 2, 10, 2),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grigliaDataFine.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
            grigliaDataFine.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
            grigliaDataFine.RowDefinitions.Add(new RowDefinition { Height = 32 });

            grigliaDataFine.Children.Add(lPeriodoFine_Text, 0, 0);
            grigliaDataFine.Children.Add(bDataFine, 1, 0);

            return grigliaDataFine;
        }

        /// <summary>
        /// Same two-column layout. The left label names the field and the right Entry holds the
        /// machine code bound to IdMacchina.
        /// </summary>
        public Grid CreaGrigliaCodiceMacchina(LabelExt codiceMacchina, Entry CodiceMacchina_Text)
        {
            var grigliaCodMac = new Grid
            {
                Padding = new Thickness(10, 2, 10, 2),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grigliaCodMac.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
            grigliaCodMac.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
            grigliaCodMac.RowDefinitions.Add(new RowDefinition { Height = 32 });

            grigliaCodMac.Children.Add(codiceMacchina, 0, 0);
            grigliaCodMac.Children.Add(CodiceMacchina_Text, 1, 0);

            return grigliaCodMac;
        }

        /// <summary>
        /// Same layout again, with the serial-number Entry in the wider right column.
        /// </summary>
        public Grid CreaGrigliaMarticolaMacchina(LabelExt matricolaMacchina, Entry MatricolaMacchina_Text)
        {
            var grigliaMatrMac = new Grid
            {
                Padding = new Thickness(10, 2, 10, 2),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grigliaMatrMac.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
            grigliaMatrMac.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
            grigliaMatrMac.RowDefinitions.Add(new RowDefinition { Height = 32 });

            grigliaMatrMac.Children.Add(matricolaMacchina, 0, 0);
            grigliaMatrMac.Children.Add(MatricolaMacchina_Text, 1, 0);

            return grigliaMatrMac;
        }

        /// <summary>
        /// The left column holds a switch instead of a label. Turning it off clears the customer,
        /// and the right button shows the chosen customer and reopens the search.
        /// </summary>
        public Grid CreaGrigliaRicercaCliente(SuperSwitch switchRicercaCliente, ButtonExt RicercaCliente_Text)
        {
            var grigliaRC = new Grid
            {
                Padding = new Thickness(10, 2, 10, 2),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grigliaRC.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
            grigliaRC.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
            grigliaRC.RowDefinitions.Add(new RowDefinition { Height = 32 });

            grigliaRC.Children.Add(switchRicercaCliente, 0, 0);
            grigliaRC.Children.Add(RicercaCliente_Text, 1, 0);

            return grigliaRC;
        }

        /// <summary>
        /// Same pattern as the customer row. The switch and the button both lead to the status
        /// popup, and the button's text is model.StatoChiamata.
        /// </summary>
        public Grid CreaGrigliaStatoChiamata(SuperSwitch switchStatoChiamata, ButtonExt StatoChiamata_Text)
        {
            var grigliaSC = new Grid
            {
                Padding = new Thickness(10, 2, 10, 2),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grigliaSC.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35, GridUnitType.Star) });
            grigliaSC.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) });
            grigliaSC.RowDefinitions.Add(new RowDefinition { Height = 32 });

            grigliaSC.Children.Add(switchStatoChiamata, 0, 0);
            grigliaSC.Children.Add(StatoChiamata_Text, 1, 0);

            return grigliaSC;
        }

        #region Eventi

        /// <summary>
        /// Puts every filter back to its start state: customer off and cleared, machine fields
        /// null, status switch off with code "A", and the dates back to the default window.
        /// </summary>
        public void ButtonPulisci_Clicked(object sender, EventArgs e)
        {
            this.model.switchRicercaClienteIsOn = false;
            this.model.ClienteSelezionato = TranslateHelper.GetLabel(this, "TuttiIClienti");
            this.model.ClienteSel = null;
            this.model.MatricolaMacchina = null;
            this.model.IdMacchina = null;
            this.model.swStatoChiamataIsOn = false;
            this.model.StatoChiamata = TranslateHelper.GetLabel(this, "ChiamateAperte");
            this.model.CodiceFiltroSelezionato = "A";
            this.SetDataDefault();
        }

        /// <summary>
        /// Nothing happens when no handler is subscribed. The search itself is left to whoever
        /// handles CercaClicked.
        /// </summary>
        public void ButtonCerca_Clicked(object sender, EventArgs e)
        {
            if (this.CercaClicked != null)
            {
                this.CercaClicked(this, null);
            }
        }

        /// <summary>
        /// The calendar always opens on today, not on the date already chosen. Each click creates a
        /// new popup with its own handlers. On OK, the sender is the picked DateTime. It is stored
        /// as DaDataSelected and also formatted with dd/MM/yyyy for the button text.
        /// </summary>
        public void SelezioneDataInizioPianificazione(object sender, EventArgs e)
        {
            var datePop = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataInizioPianificazione"), DateTime.Now, false)
            {
                WidthRequest = 650,
                HeightRequest = 580
            };

            PopUpManager.OpenOldPopUp(datePop);
            datePop.ClickedOk += (senderP, eP) =>
            {
                this.model.DaDataSelected = (DateTime)senderP;
                this.model.bDataInizio_Text = string.Format("{0:dd/MM/yyyy}", this.model.DaDataSelected);
                PopUpManager.CloseOldPopUp();
            };
            datePop.ClickedChiudi += (senderP, eP) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }

        /// <summary>
        /// The end-date version of the start-date picker. It writes ADataSelected and
        /// bDataFine_Text instead.
        /// </summary>
        public void SelezioneDataFinePianificazione(object sender, EventArgs e)
        {
            var datePop = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataFinePianificazione"), DateTime.Now, false)
            {
                WidthRequest = 650,
                HeightRequest = 580
            };

            PopUpManager.OpenOldPopUp(datePop);
            datePop.ClickedOk += (senderP, eP) =>
            {
                this.model.ADataSelected = (DateTime)senderP;
                this.model.bDataFine_Text = string.Format("{0:dd/MM/yyyy}", this.model.ADataSelected);
                PopUpManager.CloseOldPopUp();
            };
            datePop.ClickedChiudi += (senderP, eP) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }

        /// <summary>
        /// When the model flag reads false, the customer filter is cleared and the label returns to
        /// "all customers". When it reads true, the search popup opens.
        /// </summary>
        void swRicercaClienteClicked(object sender, EventArgs e)
        {
            if (!this.model.switchRicercaClienteIsOn)
            {
                this.model.switchRicercaClienteIsOn = false;
                this.model.ClienteSel = null;
                this.model.ClienteSelezionato = TranslateHelper.GetLabel(this, "TuttiIClienti");
            }
            else if (this.model.switchRicercaClienteIsOn)
            {
                this.OpenRicercaCliente(null, null);
            }
        }

        /// <summary>
        /// The search popup is 650 by 600. Closing it without confirming sets the switch from
        /// whether a customer is already chosen, so an earlier choice stays active. Confirming with
        /// no customer in the selected item does nothing and leaves the popup open. Otherwise the
        /// full customer is loaded by CodiceInterno and shown as code and description joined by a
        /// space, so Codice X and Descrizione Y read "X Y".
        /// </summary>
        public void OpenRicercaCliente(object sender, EventArgs e)
        {
            var modelRicerca = new BraneLio.Forms.PopUpMvvm.RicercaClienti.RicercaClientiPopUpViewModel(650, 600);
            
            PopUpManager.OpenPopUp(modelRicerca);
            modelRicerca.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (this.model.ClienteSel != null)
                {
                    this.model.switchRicercaClienteIsOn = true;
                }
                else
                {
                    this.model.switchRicercaClienteIsOn = false;
                }
            });
            modelRicerca.ConfirmCommand = new Command(() =>
            {
                this.clienteRid = modelRicerca.ItemSelezionato.Cliente;
                if (this.clienteRid != null)
                {
                    this.model.ClienteSel = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(this.clienteRid.CodiceInterno, false);
                    this.model.ClienteSelezionato = (this.model.ClienteSel.Codice + " " + this.model.ClienteSel.Descrizione).ToString();
                    this.model.switchRicercaClienteIsOn = true;
                    PopUpManager.ClosePopUp();
                }
            });
        }

        /// <summary>
        /// Both branches open the status popup. When the switch was off, it is also turned on right
        /// away, before the user answers. The popup's close handler may turn it off again.
        /// </summary>
        void swStatoChiamataClicked(object sender, EventArgs e)
        {
            if (!this.model.swStatoChiamataIsOn)
            {
                this.ShowPopUpSatatoChiamata(null, null);
                this.model.swStatoChiamataIsOn = true;
            }
            else if (this.model.swStatoChiamataIsOn)
            {
                this.ShowPopUpSatatoChiamata(null, null);
            }
        }

        /// <summary>
        /// Offers five status codes and an empty code that stands for all calls. The popup opens on
        /// the current filter code, or on "A" when none is set. sel is captured when the popup
        /// opens, so the close handler judges by that initial choice and not by anything picked in
        /// between.
        /// </summary>
        void ShowPopUpSatatoChiamata(Object sender, EventArgs e)
        {
            var aperta = new CoppiaValori("A", TranslateHelper.GetLabel(this, "ChiamataAperta"));
            var sw = new List<CoppiaValori>();
            sw.Add(aperta);
            sw.Add(new CoppiaValori("C", TranslateHelper.GetLabel(this, "ChiamataChiusa")));
            sw.Add(new CoppiaValori("X", TranslateHelper.GetLabel(this, "ChiamataCancellata")));
            sw.Add(new CoppiaValori("S", TranslateHelper.GetLabel(this, "ChiamataSospesa")));
            sw.Add(new CoppiaValori("N", TranslateHelper.GetLabel(this, "ChiamataInPreparazione")));
            sw.Add(new CoppiaValori(string.Empty, TranslateHelper.GetLabel(this, "TutteLeChiamate")));

            CoppiaValori sel;
            if (this.model.CodiceFiltroSelezionato != null)
            {
                sel = sw.Where(x => x.Codice == this.model.CodiceFiltroSelezionato).FirstOrDefault();
            }
            else
            {
                sel = sw.Where(x => x.Codice == "A").FirstOrDefault();
            }

            PopUpGenericoView popstato = new PopUpGenericoView(TranslateHelper.GetLabel(this, "StatoIntervento"), sel, sw);
            // The popup is hosted by the BaseLayout found from this view, at 400 by 400. The
            // returned Popup is the handle both handlers use to close it.
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popstato, 400, 400);

            popstato.eventoOk += (senderP, eP) =>
            {
                // The chosen pair's code and description go into the model. The switch below sets
                // the label shown on the status button. A code outside the six known ones leaves
                // StatoChiamata unchanged.
                this.model.CodiceFiltroSelezionato = (senderP as CoppiaValori).Codice;
                this.model.DescrizioneFiltroSelezionato = (senderP as CoppiaValori).Descrizione;
                switch (this.model.CodiceFiltroSelezionato)
                {
                    case "A":
                        this.model.StatoChiamata = TranslateHelper.GetLabel(this, "ChiamataAperta");
                        break;
                    case "C":
                        this.model.StatoChiamata = TranslateHelper.GetLabel(this, "ChiamataChiusa");
                        break;
                    case "X":
                        this.model.StatoChiamata = TranslateHelper.GetLabel(this, "ChiamataCancellata");
                        break;
                    case "S":
                        this.model.StatoChiamata = TranslateHelper.GetLabel(this, "ChiamataSospesa");
                        break;
                    case "N":
                        this.model.StatoChiamata = TranslateHelper.GetLabel(this, "ChiamataInPreparazione");
                        break;
                    case "":
                        this.model.StatoChiamata = TranslateHelper.GetLabel(this, "TutteLeChiamate");
                        break;

                    default:
                        break;
                }
                pop.Close();
            };
            // Cancelling turns the switch off only if the popup opened on "A". Any other starting
            // code keeps the status filter on.
            popstato.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
                if (sel.Codice == "A")
                {
                    this.model.swStatoChiamataIsOn = false;
                }
                else
                {
                    this.model.swStatoChiamataIsOn = true;
                }
            };
        }

        #endregion
        /// <summary>
        /// Each text uses only the date part, but DaDataSelected and ADataSelected keep the current
        /// time of day. Both formats use the same pattern, which keeps the comparison in
        /// SetBottoneCercaVisibile consistent.
        /// </summary>
        public void SetDataDefault()
        {
            this.model.bDataInizio_Text = DateTime.Now.AddDays(-60).Date.ToString("dd/MM/yyyy");
            this.model.bDataFine_Text = DateTime.Now.AddDays(30).Date.ToString("dd/MM/yyyy");
            this.model.DaDataSelected = DateTime.Now.AddDays(-60);
            this.model.ADataSelected = DateTime.Now.AddDays(30);
        }

        /// <summary>
        /// Hides Cerca only when every filter is still at its default: both date texts equal
        /// freshly computed defaults, both machine fields are null or empty, and both switches are
        /// off. The defaults are recomputed from the current clock, so once the day changes after
        /// SetDataDefault, the dates no longer match and the button shows. Typing a single
        /// character into the machine code also makes it visible.
        /// </summary>
        public void SetBottoneCercaVisibile()
        {
            if (this.model.bDataInizio_Text == DateTime.Now.AddDays(-60).Date.ToString("dd/MM/yyyy") &&
                this.model.bDataFine_Text == DateTime.Now.AddDays(30).Date.ToString("dd/MM/yyyy") &&
                string.IsNullOrEmpty(this.model.IdMacchina) &&
                string.IsNullOrEmpty(this.model.MatricolaMacchina) &&
                !this.model.switchRicercaClienteIsOn &&
                !this.model.swStatoChiamataIsOn)
            {
                this.model.bCerca_isVisible = false;
            }
            else
            {
                this.model.bCerca_isVisible = true;
            }
        }
    }
}

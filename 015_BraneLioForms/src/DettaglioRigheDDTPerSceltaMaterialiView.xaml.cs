/*
 * Lets the user pick material rows for an InterventoAssTec and set per-row quantities on the rows
 * of the model's ListViewItemsFilter list, which the view binds to. Column header buttons set a
 * signed sort code in TipoOrdinamento, and Ordinamento rebuilds that list in the chosen order.
 * Cell commands arrive through Command, which first makes the row the single selected one and then
 * opens a numeric keypad popup. The keypad's Conferma handler checks the typed value against
 * QuantitaUtilizzabile and writes one quantity field. After each edit, the number of rows with a
 * non-zero value in the edited field goes to the host through SetBottoneConfermaVisibile, and the
 * select-all switch marks or unmarks every row in bulk and notifies the host through its own pair
 * of events.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;


namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioRigheDDTPerSceltaMaterialiView : ContentView, IIdentity, IResponderView
    {
        /// <summary>
        /// Proprietà di identificazione
        /// </summary>
        public String MyMBId
        {
            // Constant identifier returned for every instance; it is the class name written as a
            // literal, so renaming the class does not change it.
            get { return "DettaglioRigheDDTPerSceltaMaterialiView"; }
        }

        /// <summary>
        /// Set as BindingContext in the constructor; every handler reads and replaces rows through
        /// its ListViewItemsFilter, so it must exist before any event or command runs.
        /// </summary>
        public DettaglioRigheDDTPerSceltaMaterialiModel model { get; set; }

        public event EventHandler rigaDDTChecked;
        /// <summary>
        /// Raised by Handle_FlowItemTapped with the tapped row as sender and null arguments.
        /// </summary>
        public event EventHandler rigaDDTSelezionato;
        public bool isQuantitaPerGuasto = false;
        /// <summary>
        /// Direction of the current sort. It starts false, so the sort the constructor applies is
        /// descending. It is kept when the user switches to another column and flipped only when
        /// the same column button is pressed again.
        /// </summary>
        public bool isOrdineCrescente;
        public event EventHandler ApriPopUpQuantita;
        /// <summary>
        /// Raised with the count of rows that have a non-zero value in the field just edited,
        /// passed as the sender, and null arguments.
        /// </summary>
        public event EventHandler SetBottoneConfermaVisibile;
        public event EventHandler SelezionaTuttiIMateriali;
        public event EventHandler DeselezionaTuttiIMateriali;
        /// <summary>
        /// Row currently highlighted; set by SetMaterialeSelezionato and ItemSelected, and written
        /// by the keypad handlers when a typed value exceeds the usable quantity.
        /// </summary>
        public DettaglioRigheDDTPerSceltaMaterialiCellModel rigaDDTSelezionata;
        public RigaMateriale rm;
        public InterventoAssTec intervento;
        /// <summary>
        /// Starts as a detached ButtonExt so the first header click has a non-null previous button
        /// to compare with and reset to white.
        /// </summary>
        private ButtonExt bPrevTipoOrdineSelected = new ButtonExt();
        private DettaglioRigheDDTPerSceltaMaterialiCellModel rigaDDT;
        /// <summary>
        /// Signed sort code read by Ordinamento. The absolute value picks the column (1 Codice, 2
        /// Descrizione, 3 UM, 4 QtaRiga, 5 QuantitaUtilizzabile, 6 QuantitaReso, 7
        /// QuantitaNonConforme, 8 QuantitaGuasto), and a positive sign means ascending.
        /// </summary>
        private int TipoOrdinamento = 1;

        public DettaglioRigheDDTPerSceltaMaterialiView(InterventoAssTec intervento)
        {
            // InitializeComponent must run first so the named Codice button exists before it is
            // passed to CodiceClicked below.
            InitializeComponent();
            this.intervento = intervento;
           
            // The model receives this view and the intervention, and it is built before
            // BindingContext is set so bindings resolve against a ready model.
            model = new DettaglioRigheDDTPerSceltaMaterialiModel(this, intervento);
            BindingContext = model;

            TipoOrdinamento = 1;
            // Applies the initial sort. bPrevTipoOrdineSelected is still the detached button, so
            // Codice gets the highlight, isOrdineCrescente stays false and TipoOrdinamento becomes
            // -1. The list therefore opens sorted by Codice descending, and the value assigned
            // just above is overwritten.
            CodiceClicked(this.Codice, null);
        }


        #region EVENTI
        private void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The as cast yields null when the tapped item is not a row model, and listeners then
            // receive that null as sender.
            rigaDDT = e.Item as DettaglioRigheDDTPerSceltaMaterialiCellModel;

            if (rigaDDTSelezionato != null)
                rigaDDTSelezionato(rigaDDT, null);
        }

        /// <summary>
        /// Makes one row the only selected one in the filtered list; SetMaterialeSelezionato calls
        /// it directly with the row itself as sender and null arguments.
        /// </summary>
        private void ItemSelected(object sender, ItemTappedEventArgs e)
        {
            rigaDDTSelezionata = sender as DettaglioRigheDDTPerSceltaMaterialiCellModel;
                                  
            // Clearing every row first leaves at most one row among the filtered rows with
            // isSelezionato true.
            foreach (var item in model.ListViewItemsFilter)
            {
                item.isSelezionato = false;
            }

            rigaDDTSelezionata.isSelezionato = true;

            // The type test takes the row when it is the sender, and otherwise the SelectedItem of
            // a SuperListView sender.
            if (sender is DettaglioRigheDDTPerSceltaMaterialiCellModel)
            {
                rigaDDTSelezionata = sender as DettaglioRigheDDTPerSceltaMaterialiCellModel;
            }
            else
            {
                rigaDDTSelezionata = (sender as SuperListView).SelectedItem as DettaglioRigheDDTPerSceltaMaterialiCellModel;
            }
        }

        private async void Handle_FlowItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            
        }
        #endregion



        #region ORDINAMENTI
        /// <summary>
        /// Every header handler follows the same steps. A different button moves the highlight to
        /// itself and keeps the current direction, while the same button pressed again flips the
        /// direction; then the signed code is set and the list is sorted again. Example: from
        /// Codice descending (-1), pressing Codice gives 1, and pressing Descrizione next gives 2,
        /// still ascending.
        /// </summary>
        public void CodiceClicked(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != (sender as ButtonExt))
            {
                // Only the two affected buttons are recoloured: the previous one back to white
                // (FFFFFF) and the new one to grey (C0C0C0).
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = (sender as ButtonExt);
            }
            else
                isOrdineCrescente = !isOrdineCrescente;

            TipoOrdinamento = isOrdineCrescente ? 1 : -1;

            Ordinamento();
        }

        public void DescrizioneClicked(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = (sender as ButtonExt);
            }
            else
                isOrdineCrescente = !isOrdineCrescente;

            TipoOrdinamento = isOrdineCrescente ? 2 : -2;

            Ordinamento();
        }

        public void UMClicked(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = (sender as ButtonExt);
            }
            else
                isOrdineCrescente = !isOrdineCrescente;

            TipoOrdinamento = isOrdineCrescente ? 3 : -3;

            Ordinamento();
        }

        public void QtaRigaClicked(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = (sender as ButtonExt);
            }
            else
                isOrdineCrescente = !isOrdineCrescente;

            TipoOrdinamento = isOrdineCrescente ? 4 : -4;

            Ordinamento();
        }

        public void QtaUtilizzataClicked(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = (sender as ButtonExt);
            }
            else
                isOrdineCrescente = !isOrdineCrescente;

            TipoOrdinamento = isOrdineCrescente ? 5 : -5;

            Ordinamento();
        }

        public void QtaResoClicked(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = (sender as ButtonExt);
            }
            else
                isOrdineCrescente = !isOrdineCrescente;

            TipoOrdinamento = isOrdineCrescente ? 6 : -6;

            Ordinamento();
        }

        public void QtaNonConformeClicked(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = (sender as ButtonExt);
            }
            else
                isOrdineCrescente = !isOrdineCrescente;

            TipoOrdinamento = isOrdineCrescente ? 7 : -7;

            Ordinamento();
        }

        public void QtaGuastoClicked(object sender, EventArgs e)
        {
            if (bPrevTipoOrdineSelected != (sender as ButtonExt))
            {
                bPrevTipoOrdineSelected.BackgroundColor = Color.FromHex("FFFFFF");
                (sender as ButtonExt).BackgroundColor = Color.FromHex("C0C0C0");
                bPrevTipoOrdineSelected = (sender as ButtonExt);
            }
            else
                isOrdineCrescente = !isOrdineCrescente;

            TipoOrdinamento = isOrdineCrescente ? 8 : -8;

            Ordinamento();
        }


        /// <summary>
        /// Replaces ListViewItemsFilter with a newly built list in the order given by
        /// TipoOrdinamento rather than sorting in place. OrderBy and OrderByDescending are stable,
        /// so rows with equal keys keep their previous relative order and an earlier sort acts as a
        /// tiebreaker. A code that matches no case leaves the list unchanged.
        /// </summary>
        public void Ordinamento()
        {
            switch (TipoOrdinamento)
            {

            case 1:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.Codice).ToList();
                break;

            case 2:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.Descrizione).ToList();
                break;

            case 3:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.UM).ToList();
                break;

            case 4:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.QtaRiga).ToList();
                break;

            case 5:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.QuantitaUtilizzabile).ToList();
                break;

            case 6:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.QuantitaReso).ToList();
                break;

            case 7:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.QuantitaNonConforme).ToList();
                break;

            case 8:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderBy(x => x.QuantitaGuasto).ToList();
                break;

            case -1:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.Codice).ToList();
                break;

            case -2:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.Descrizione).ToList();
                break;

            case -3:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.UM).ToList();
                break;

            case -4:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.QtaRiga).ToList();
                break;

            case -5:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.QuantitaUtilizzabile).ToList();
                break;

            case -6:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.QuantitaReso).ToList();
                break;

            case -7:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.QuantitaNonConforme).ToList();
                break;

            case -8:
                 model.ListViewItemsFilter = model.ListViewItemsFilter.OrderByDescending(x => x.QuantitaGuasto).ToList();
                break;
            }
        }
        #endregion

        #region COMANDI
        /// <summary>
        /// COMANDO
        /// </summary>
        public void Command(Object Sender, String Command, Object Parameter)
        {
            // Dispatches cell commands by name. A Parameter that is null or not a row model ends
            // the call, and an unknown command name reaches default and does nothing.
            var rigaMateriale = Parameter as DettaglioRigheDDTPerSceltaMaterialiCellModel;

            if (rigaMateriale == null) return;

            switch (Command)
            {
                case "SelezionataCella":
                    Command_cellaIsChecked(rigaMateriale);
                    break;
                    
                // The row must be selected before the popup opens. The keypad handler's over-limit
                // branch writes through rigaDDTSelezionata, which Command_selezionataCella sets to
                // this same row.
                case "ApriPopUpQuantita":
                    Command_selezionataCella(rigaMateriale);
                    Command_ApriPopUpQuantita(rigaMateriale);
                    break;

                case "ApriPopUpQuantitaReso":
                    Command_selezionataCella(rigaMateriale);
                    Command_ApriPopUpQuantitaReso(rigaMateriale);
                    break;

                case "ApriPopUpQuantitaNonConforme":
                    Command_selezionataCella(rigaMateriale);
                    Command_ApriPopUpQuantitaNonConforme(rigaMateriale);
                    break;

                case "ApriPopUpQuantitaGuasto":
                    Command_selezionataCella(rigaMateriale);
                    Command_ApriPopUpQuantitaGuasto(rigaMateriale);
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region GESTIONE LISTVIEW
        /// <summary>
        /// Deselects the other rows through the model, marks this one and stores it as
        /// rigaDDTSelezionata; SetMaterialeSelezionato then runs ItemSelected, which clears and
        /// re-marks the filtered rows once more.
        /// </summary>
        public void Command_selezionataCella(DettaglioRigheDDTPerSceltaMaterialiCellModel rigaMaterialeSelezionata)
        {
            model.DeselezionaTuttiTranneElemento(rigaMaterialeSelezionata);
            rigaMaterialeSelezionata.isSelezionato = true;
            SetMaterialeSelezionato(rigaMaterialeSelezionata);
        }

        /// <summary>
        /// Marking a row takes its whole usable quantity, unmarking it none. The number of rows with a non-zero
        /// QtaRiga is passed as the event sender, so the listener can decide whether to show the
        /// confirm button.
        /// </summary>
        public void Command_cellaIsChecked(DettaglioRigheDDTPerSceltaMaterialiCellModel rigaMaterialeSelezionata)
        {
            rigaMaterialeSelezionata.QtaRiga = rigaMaterialeSelezionata.isMaterialeDDTChecked ? rigaMaterialeSelezionata.QuantitaUtilizzabile : 0;

            // The count covers ListViewItemsFilter only; with QtaRiga values 2, 0 and 5 the count
            // sent is 2.
            int numeroMaterialiSelezionati = model.ListViewItemsFilter.Where(x => x.QtaRiga != 0).Count();

            if (SetBottoneConfermaVisibile != null)
                SetBottoneConfermaVisibile(numeroMaterialiSelezionati, null);
        }

        public void Command_ApriPopUpQuantita(DettaglioRigheDDTPerSceltaMaterialiCellModel rigaMaterialeSelezionata)
        {
            // The keypad opens pre-filled with the row's usable quantity in its default string
            // form.
            PopUpTastierinoNumericoView ptnv = new PopUpTastierinoNumericoView(rigaMaterialeSelezionata.QuantitaUtilizzabile.ToString(), true, false)
            {
                WidthRequest = 400,
                HeightRequest = 400
            };

            PopUpManager.OpenOldPopUp(ptnv);

            // The handler is attached after the popup opens and captures the row passed in, so
            // each keypad updates only that row.
            ptnv.Conferma += delegate (object sender, EventArgs e)
            {
                decimal nuovaQuantita;
                // The confirmed text arrives as the sender string and is parsed with the current
                // culture. Text that does not parse returns at once, which leaves the keypad open
                // and changes nothing.
                if (!decimal.TryParse(sender as string, out nuovaQuantita))
                    return;

                // A value equal to the usable quantity is accepted: with QuantitaUtilizzabile 10,
                // typing 10 stores 10, while typing 12 takes this branch.
                if (nuovaQuantita > rigaMaterialeSelezionata.QuantitaUtilizzabile)
                {
                    PopUpMessaggioErroreView pme = new PopUpMessaggioErroreView()
                    {
                        WidthRequest = 300,
                        HeightRequest = 300
                    };

                    PopUpManager.OpenOldPopUp(pme);

                    pme.model.lbMessaggio = "La quantità inserita è maggiore della quantità disponibile.";
                    // The rejected value is not stored; the row's QtaRiga is set to the full
                    // usable quantity instead, 10 in the example above.
                    rigaDDTSelezionata.QtaRiga = rigaMaterialeSelezionata.QuantitaUtilizzabile;

                    // The error popup closes itself when its close event fires.
                    pme.eventoChiudi += delegate
                    {
                        PopUpManager.CloseOldPopUp();
                    };
                }
                else
                {
                    // A valid value is stored and the row is marked checked even when the value is
                    // 0, then the keypad closes.
                    rigaMaterialeSelezionata.QtaRiga = nuovaQuantita;
                    rigaMaterialeSelezionata.isMaterialeDDTChecked = true;
                    PopUpManager.CloseOldPopUp();
                }

                // The count runs on both branches, so the host is notified after an accepted value
                // and after the replaced one.
                int numeroMaterialiSelezionati = model.ListViewItemsFilter.Where(x => x.QtaRiga != 0).Count();

                if (SetBottoneConfermaVisibile != null)
                    SetBottoneConfermaVisibile(numeroMaterialiSelezionati, null);
            }; 
        }

        /// <summary>
        /// Same flow as Command_ApriPopUpQuantita, but it writes QuantitaReso; the bound is still
        /// QuantitaUtilizzabile.
        /// </summary>
        public void Command_ApriPopUpQuantitaReso(DettaglioRigheDDTPerSceltaMaterialiCellModel rigaMaterialeSelezionata)
        {
            PopUpTastierinoNumericoView ptnv = new PopUpTastierinoNumericoView(rigaMaterialeSelezionata.QuantitaUtilizzabile.ToString(), true, false)
            {
                WidthRequest = 400,
                HeightRequest = 400
            };

            PopUpManager.OpenOldPopUp(ptnv);

            ptnv.Conferma += delegate (object sender, EventArgs e)
            {
                decimal nuovaQuantita;
                if (!decimal.TryParse(sender as string, out nuovaQuantita))
                    return;

                if (nuovaQuantita > rigaMaterialeSelezionata.QuantitaUtilizzabile)
                {
                    PopUpMessaggioErroreView pme = new PopUpMessaggioErroreView()
                    {
                        WidthRequest = 300,
                        HeightRequest = 300
                    };

                    PopUpManager.OpenOldPopUp(pme);

                    pme.model.lbMessaggio = "La quantità inserita è maggiore della quantità disponibile.";
                    // As in the QtaRiga case, a too-large value is replaced by the whole usable
                    // quantity, here in QuantitaReso.
                    rigaDDTSelezionata.QuantitaReso = rigaMaterialeSelezionata.QuantitaUtilizzabile;

                    pme.eventoChiudi += delegate
                    {
                        PopUpManager.CloseOldPopUp();
                    };
                }
                else
                {
                    rigaMaterialeSelezionata.QuantitaReso = nuovaQuantita;
                    rigaMaterialeSelezionata.isMaterialeDDTChecked = true;
                    PopUpManager.CloseOldPopUp();
                }

                // Only rows with a non-zero QuantitaReso are counted, so the number sent to the
                // host reflects this column alone and not QtaRiga.
                int numeroMaterialiSelezionati = model.ListViewItemsFilter.Where(x => x.QuantitaReso != 0).Count();

                if (SetBottoneConfermaVisibile != null)
                    SetBottoneConfermaVisibile(numeroMaterialiSelezionati, null);
            };
        }

        /// <summary>
        /// Same flow again, writing QuantitaNonConforme and bounded by QuantitaUtilizzabile.
        /// </summary>
        public void Command_ApriPopUpQuantitaNonConforme(DettaglioRigheDDTPerSceltaMaterialiCellModel rigaMaterialeSelezionata)
        {
            PopUpTastierinoNumericoView ptnv = new PopUpTastierinoNumericoView(rigaMaterialeSelezionata.QuantitaUtilizzabile.ToString(), true, false)
            {
                WidthRequest = 400,
                HeightRequest = 400
            };

            PopUpManager.OpenOldPopUp(ptnv);

            ptnv.Conferma += delegate (object sender, EventArgs e)
            {
                decimal nuovaQuantita;
                if (!decimal.TryParse(sender as string, out nuovaQuantita))
                    return;

                if (nuovaQuantita > rigaMaterialeSelezionata.QuantitaUtilizzabile)
                {
                    PopUpMessaggioErroreView pme = new PopUpMessaggioErroreView()
                    {
                        WidthRequest = 300,
                        HeightRequest = 300
                    };

                    PopUpManager.OpenOldPopUp(pme);

                    pme.model.lbMessaggio = "La quantità inserita è maggiore della quantità disponibile.";
                    rigaDDTSelezionata.QuantitaNonConforme = rigaMaterialeSelezionata.QuantitaUtilizzabile;

                    pme.eventoChiudi += delegate
                    {
                        PopUpManager.CloseOldPopUp();
                    };
                }
                else
                {
                    rigaMaterialeSelezionata.QuantitaNonConforme = nuovaQuantita;
                    rigaMaterialeSelezionata.isMaterialeDDTChecked = true;
                    PopUpManager.CloseOldPopUp();
                }

                // Only non-zero QuantitaNonConforme rows are counted for the host.
                int numeroMaterialiSelezionati = model.ListViewItemsFilter.Where(x => x.QuantitaNonConforme != 0).Count();

                if (SetBottoneConfermaVisibile != null)
                    SetBottoneConfermaVisibile(numeroMaterialiSelezionati, null);
            };
        }

        /// <summary>
        /// Same flow again, writing QuantitaGuasto and bounded by QuantitaUtilizzabile.
        /// </summary>
        public void Command_ApriPopUpQuantitaGuasto(DettaglioRigheDDTPerSceltaMaterialiCellModel rigaMaterialeSelezionata)
        {
            PopUpTastierinoNumericoView ptnv = new PopUpTastierinoNumericoView(rigaMaterialeSelezionata.QuantitaUtilizzabile.ToString(), true, false)
            {
                WidthRequest = 400,
                HeightRequest = 400
            };

            PopUpManager.OpenOldPopUp(ptnv);

            ptnv.Conferma += delegate (object sender, EventArgs e)
            {
                decimal nuovaQuantita;
                if (!decimal.TryParse(sender as string, out nuovaQuantita))
                    return;

                if (nuovaQuantita > rigaMaterialeSelezionata.QuantitaUtilizzabile)
                {
                    PopUpMessaggioErroreView pme = new PopUpMessaggioErroreView()
                    {
                        WidthRequest = 300,
                        HeightRequest = 300
                    };

                    PopUpManager.OpenOldPopUp(pme);

                    pme.model.lbMessaggio = "La quantità inserita è maggiore della quantità disponibile.";
                    rigaDDTSelezionata.QuantitaGuasto = rigaMaterialeSelezionata.QuantitaUtilizzabile;

                    pme.eventoChiudi += delegate
                    {
                        PopUpManager.CloseOldPopUp();
                    };
                }
                else
                {
                    rigaMaterialeSelezionata.QuantitaGuasto = nuovaQuantita;
                    rigaMaterialeSelezionata.isMaterialeDDTChecked = true;
                    PopUpManager.CloseOldPopUp();
                }

                // Only non-zero QuantitaGuasto rows are counted for the host.
                int numeroMaterialiSelezionati = model.ListViewItemsFilter.Where(x => x.QuantitaGuasto != 0).Count();

                if (SetBottoneConfermaVisibile != null)
                    SetBottoneConfermaVisibile(numeroMaterialiSelezionati, null);
                    
            };
        }
        #endregion

        #region METODI DI UTILITA
        /// <summary>
        /// Stores the row as rigaDDTSelezionata and then updates the isSelezionato flags through
        /// ItemSelected, passing the row as sender so the type test there picks it directly.
        /// </summary>
        public void SetMaterialeSelezionato(DettaglioRigheDDTPerSceltaMaterialiCellModel materiale)
        {
            rigaDDTSelezionata = materiale;

            ItemSelected(materiale, null);
        }
        #endregion

        /// <summary>
        /// Handles the select-all switch, reading its state from the sender, which must be a
        /// SuperSwitch.
        /// </summary>
        public void swSelezionaTuttiIMateriali_Clicked(object sender, EventArgs e)
        {
            if ((sender as SuperSwitch).isOn)
            {
                model.isSelezionaTuttiIMaterialiOn = true;
                model.lbSwitchSelezionaTuttiIMateriali = "Tutti le righe materiale selezionate";

                // Host listeners are notified before the rows are changed.
                SelezionaTuttiIMateriali(null, null);
                // Each filtered row is selected, its checkbox is hidden and its QtaRiga is set to
                // the whole usable quantity, the same value a manual check gives through
                // Command_cellaIsChecked.
                foreach (var item in model.ListViewItemsFilter)
                {
                    item.isSelezionato = true;
                    item.isCheckVisibile = false;
                    item.QtaRiga = item.QuantitaUtilizzabile;
                }
            }
            else
            {
                if (model.isSelezionaTuttiIMaterialiOn)
                    return;
                
                model.isSelezionaTuttiIMaterialiOn = false;
                model.lbSwitchSelezionaTuttiIMateriali = "Seleziona tutte le righe materiale";
                DeselezionaTuttiIMateriali(null, null);
                // Turning the switch off shows the checkboxes again and clears isSelezionato, but
                // QtaRiga values set while the switch was on stay as they are.
                foreach (var item in model.ListViewItemsFilter)
                {
                    item.isCheckVisibile = true;
                    item.isSelezionato = false;
                }
            }
        }
    }
}

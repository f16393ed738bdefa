/*
 * Runs the cost-entry screen for one technical-assistance intervention. A GestioneCostiModel built
 * from the intervention and a cost row is the binding context, and each list row is a
 * NuovaGesioneCostiCellModel holding one day's times, kilometres and expense values, plus a
 * parallel set of Attesa fields. Command receives an action name with the row as parameter; most
 * actions first select the row, storing it in the rigaCostoSelezionata field, because the popup
 * callbacks that follow write through that field when the user confirms. Saving walks every listed
 * row, stops on any row that has a start time without an end time, copies each row's values into
 * the RigaCosto entries of its ElementoComplessoCosti by TipoRecord, and then persists the model's
 * list through GestioneAssistenzaTecnica. The DaDataSel..ADataSel range blocks saving while any
 * row lies outside it, and the calendar pickers can edit that range only after a save has set
 * isCheckDateValoriInserite.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestioneCostiView : ContentView, IIdentity, IResponderView
    {
        /// <summary>
        /// Builds the model and binding context from the two arguments, seeds the date range from
        /// the model's label strings, creates the Salva button and keeps the range pickers locked
        /// until the first save. DatePrevisteIniziale and DatePrevisteFinale must parse under the
        /// current culture, or DateTime.Parse throws before the view is usable.
        /// </summary>
        public GestioneCostiView(InterventoAssTec intervento, RigaCosto rigaCosto)
        {         
            InitializeComponent();

            this.intervento = intervento;
            this.rigaCosto = rigaCosto;
            // The model must exist before the date range is seeded below, because the seeding
            // reads the model's two label strings.
            model = new GestioneCostiModel(this, intervento, rigaCosto);
            this.BindingContext = model;

            // No handler can be attached to DaDataSelected or ADataSelected before the constructor
            // returns, so these two setter calls only store the values; the events they raise have
            // no listeners yet.
            DaDataSel = DateTime.Parse(model.DatePrevisteIniziale);
            ADataSel = DateTime.Parse(model.DatePrevisteFinale);

            // The Salva button is built in code and placed into the bottoneSalva container
            // declared in the XAML; its Clicked event runs Salva_Clicked, the save path that also
            // shows a success popup.
            sbSalva = new SuperButton(1)
            {
                Stroke = Color.Black,
                StrokeThickness = 1,
                CornerRadius = 15,
                Margin = 0,
                WidthRequest = 190,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            sbSalva.FillColor = Color.FromHex("FFFFFF");
            sbSalva.FillColorAlert = Color.FromHex("00A9E4");
            sbSalva.Text1 = "Salva";
            // The binding path resolves against the model once the button inherits the
            // BindingContext through bottoneSalva, so its visibility follows isSalvaVisibile,
            // which SetSalvaVisibile sets from IsEditabile a few lines below.
            sbSalva.SetBinding(IsVisibleProperty, "isSalvaVisibile");
            sbSalva.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            bottoneSalva.Content = sbSalva;
            sbSalva.Clicked += Salva_Clicked;

            // SetColoreBottone recomputes isListaCostiVuota from the rows already in
            // ListViewItemsFilter; SetSalvaVisibile then hides Salva when the intervention cannot
            // be edited.
            SetColoreBottone();
            SetSalvaVisibile();

            // While this is false, DataInseritaInizioInt_Clicked and DataInseritaFineInt_Clicked
            // return at once; each save handler that persists sets it back to true, so the range
            // can be edited only after a save.
            model.isCheckDateValoriInserite = false;

            // Handle_FlowItemTapped raises this event with the tapped row as sender. The handler
            // stores the row and passes it to ItemSelezionatoLista, which stores it again and
            // turns on the edit controls, so after a tap the field points at the tapped row.
            rigaCostoSelezionata_Event += (sender, e) =>
            {

                // A sender that is not a NuovaGesioneCostiCellModel yields null here, and
                // ItemSelezionatoLista then changes nothing.
                rigaCostoSelezionata = sender as NuovaGesioneCostiCellModel;

                ItemSelezionatoLista(rigaCostoSelezionata, null);

            };

        }

        /// <summary>
        /// IIdentity member that returns a constant, so every instance of this view reports the
        /// same identity string.
        /// </summary>
        public string MyMBId
        {
            get { return "GestioneCostiView"; }
        }

        /// <summary>
        /// Backing value for DaDataSel; it is written only through the property, so every change
        /// raises DaDataSelected.
        /// </summary>
        DateTime _DaDataSel;
        /// <summary>
        /// Start of the selected range. The save handlers refuse to run while any row is dated
        /// before it, and Cerca_Clicked replaces a default value with the intervention's planned
        /// start.
        /// </summary>
        public DateTime DaDataSel
        {
            get { return _DaDataSel; }
            set
            {
                _DaDataSel = value;
                // The new DateTime travels as the sender, with null event arguments, so listeners
                // cast the sender to read the date.
                DaDataSelected?.Invoke(value, null);

            }
        }

        DateTime _ADataSel;
        /// <summary>
        /// End of the selected range; rows dated after it block saving. Like DaDataSel, its setter
        /// passes the new value as the sender of ADataSelected.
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

        DateTime _dataSelezionata;
        /// <summary>
        /// Single date picked in CheckData_Clicked; the setter raises dataSelected with the value
        /// as sender, before that method updates its label.
        /// </summary>
        public DateTime dataSelezionata
        {
            get { return _dataSelezionata; }
            set
            {
                _dataSelezionata = value;
                dataSelected?.Invoke(value, null);
            }

        }
        /// <summary>
        /// Raised by Handle_FlowItemTapped with the tapped row as sender; the constructor attaches
        /// the handler that keeps rigaCostoSelezionata and the edit controls in step with the tap.
        /// </summary>
        public event EventHandler rigaCostoSelezionata_Event;
        public event EventHandler DaDataSelected;
        public event EventHandler ADataSelected;
        public event EventHandler dataSelected;

        /// <summary>
        /// Row shared by the Command_ handlers. Command_selezionataCella points it at the row
        /// before each handler that opens a popup, and the popup callbacks read and write it when
        /// the user confirms rather than when the popup opens, so a selection change in between
        /// redirects the write.
        /// </summary>
        public NuovaGesioneCostiCellModel rigaCostoSelezionata;

        /// <summary>
        /// Intervention held for the view's lifetime: each editing handler reads its IsEditabile,
        /// and the two range pickers write their modified planning dates onto this same object
        /// before persisting it.
        /// </summary>
        InterventoAssTec intervento;
        RigaCosto rigaCosto;
        SuperButton sbSalva;
        SuperButton sbModifica;
        SuperButton sbAnnulla;

        /// <summary>
        /// Binding context and data source: ListViewItemsFilter supplies the rows that are checked,
        /// copied and scanned here, and listaElementiComplessoCosti is the list handed to
        /// GestioneAssistenzaTecnica when saving.
        /// </summary>
        public GestioneCostiModel model;

        /// <summary>
        /// Written only by SetColoreBottone; after a scan it holds the verdict for the last row
        /// examined, true when that row had none of the checked values.
        /// </summary>
        public bool isListaCostiVuota = false;

        // The row that stopped the last Salva2_Clicked, null when it saved.
        private NuovaGesioneCostiCellModel rigaNonSalvata;

        #region MetodiCerca

        /// <summary>
        /// Reloads the rows for the selected range. A range end still at its default value falls
        /// back to the intervention's planned date before SetDatiListaCosti runs, and a false
        /// result means cost rows exist outside the new range. Being async void, as an event
        /// handler, it hands any exception after the await to the synchronization context instead
        /// of to a caller.
        /// </summary>
        public async void Cerca_Clicked(object sender, EventArgs e)
        {
            PopUpManager.OpenPopUpCaricamento("");
            // The 200 ms await hands control back to the UI loop, so the loading popup can appear
            // before the synchronous reload below keeps the thread busy.
            await System.Threading.Tasks.Task.Delay(200);

            // The parsed literal is the first day of year one whether the culture reads the day or
            // the month first, which is default(DateTime); the test therefore catches a range end
            // that still holds the default value.
            if (DaDataSel == DateTime.Parse("01/01/0001 00:00:00"))
            {
                DaDataSel = model.intervento.DataInzizioPianificazione;
            }
            if (ADataSel == DateTime.Parse("01/01/0001 00:00:00"))
            {
                ADataSel = model.intervento.DataFinePianificazione;
            }
            // The third argument is passed as true; the boolean result is checked only after the
            // loading popup has been closed, so the warning never appears on top of it.
            bool c = model.SetDatiListaCosti(DaDataSel, ADataSel, true);

            PopUpManager.ClosePopUpCaricamento();
            if (!c)
            {
                // Shown when SetDatiListaCosti returned false; the text tells the user to delete
                // the rows dated outside the new range before changing it.
                PopUpManager.OpenAlertPopUp("Attenzione!", "Impossibile modificare l'intervallo di date in quanto esistono ancora costi al di fuori del nuovo intervallo selezionato. E' necessatio procedere con l'eliminazione delle righe riferite a date al di fuori del nuovo intervallo.", "Ok", 400, 250);
            }

        }
        #endregion
        #region PopUpCornice

        /// <summary>
        /// Error popup used by the save handlers when a row has a start time but no end time; its
        /// message is set on the popup's model after opening, and its close event is the only way
        /// it is dismissed here.
        /// </summary>
        public void OpenPopUpErroreInserimentoDati()
        {
            PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
            {
                WidthRequest = 300,
                HeightRequest = 300,
            };

            PopUpManager.OpenOldPopUp(pp);
            pp.model.lbMessaggio = "Inserire orario di fine per poter salvare il record.";

            pp.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Save path that differs from Salva_Clicked only in what follows the write: it shows no
        /// success popup and does not rewrite the range labels. The range guard, end-time check and
        /// copy rules are the same as in Salva_Clicked and, apart from the guard, in
        /// Salva2_Clicked, so a change to those rules must be made in all three.
        /// </summary>
        public void Salva_ClickedDaChiusuraIntervento(object sender, EventArgs e)
        {
            // Range guard: with the range running from day 3 to day 10 of a month, a row dated day
            // 11 makes Any return true, nothing is copied and the alert in the else branch appears
            // instead.
            if (!model.ListViewItemsFilter.Any(x => x.ElementoComplessoCosti.Data < DaDataSel || x.ElementoComplessoCosti.Data > ADataSel))
            {
                // The loop variable shadows the rigaCostoSelezionata field, so everything in the
                // loop works on each listed row in turn, not on the selected one.
                foreach (var rigaCostoSelezionata in model.ListViewItemsFilter)
                {
                    // Eight start/end pairs are tested, four normal and four Attesa; a pair with a
                    // start and no end stops the save at this row. Rows already copied earlier in
                    // the loop keep their copied values in memory, but the return skips the write
                    // below. A pair with an end and no start passes this test.
                    if ((rigaCostoSelezionata.InizioLavoroMattina != null && rigaCostoSelezionata.FineLavoroMattina == null)
                        || (rigaCostoSelezionata.InizioViaggioAndata != null && rigaCostoSelezionata.FineViaggioAndata == null)
                        || (rigaCostoSelezionata.InizioViaggioRitorno != null && rigaCostoSelezionata.FineViaggioRitorno == null)
                        || (rigaCostoSelezionata.InizioLavoroPomeriggio != null && rigaCostoSelezionata.FineLavoroPomeriggio == null)
                        || (rigaCostoSelezionata.InizioLavoroMattinaAttesa != null && rigaCostoSelezionata.FineLavoroMattinaAttesa == null)
                        || (rigaCostoSelezionata.InizioViaggioAndataAttesa != null && rigaCostoSelezionata.FineViaggioAndataAttesa == null)
                        || (rigaCostoSelezionata.InizioViaggioRitornoAttesa != null && rigaCostoSelezionata.FineViaggioRitornoAttesa == null)
                        || (rigaCostoSelezionata.InizioLavoroPomeriggioAttesa != null && rigaCostoSelezionata.FineLavoroPomeriggioAttesa == null))
                    {
                        OpenPopUpErroreInserimentoDati();
                        return;
                    }

                    // Each cost kind is looked up by TipoRecord in the row's RigheCosti;
                    // SetSelezionato receives the on/off flag and Valore the amount. A
                    // switched-off item is stored with whatever amount the cell model holds, which
                    // the switch handlers set to null when the switch goes off.
                    RigaCosto cena = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_CENA");
                    {
                        cena.SetSelezionato(rigaCostoSelezionata.IsCenaON);
                        cena.Valore = rigaCostoSelezionata.ValCena;
                    }

                    RigaCosto pranzo = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_PRANZO");
                    {
                        pranzo.SetSelezionato(rigaCostoSelezionata.IsPranzoON);
                        pranzo.Valore = rigaCostoSelezionata.ValPranzo;
                    }

                    RigaCosto pernotto = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_PERNOTTO");
                    {
                        pernotto.SetSelezionato(rigaCostoSelezionata.IsPernottoON);
                        pernotto.Valore = rigaCostoSelezionata.ValPernotto;
                    }

                    RigaCosto volo = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_VOLO");
                    {
                        volo.SetSelezionato(rigaCostoSelezionata.IsVoloON);
                        volo.Valore = rigaCostoSelezionata.ValVolo;
                    }

                    RigaCosto noleggio = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_NOLEGGIO");
                    {
                        noleggio.SetSelezionato(rigaCostoSelezionata.IsNoleggioON);
                        noleggio.Valore = rigaCostoSelezionata.ValNoleggio;
                    }

                    RigaCosto varie = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_VARIE");
                    {
                        varie.SetSelezionato(rigaCostoSelezionata.IsVarieON);
                        varie.Valore = rigaCostoSelezionata.ValVarie;
                    }

                    // The TIPO_ORE entry takes all eight normal times, start and end of outward
                    // travel, return travel, morning work and afternoon work, copied as nullable
                    // values so a cleared pair is stored as two nulls.
                    RigaCosto orari = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_ORE");
                    {
                        orari.OraViaggioAndataInizio = rigaCostoSelezionata.InizioViaggioAndata;
                        orari.OraViaggioAndataFine = rigaCostoSelezionata.FineViaggioAndata;
                        orari.OraViaggioRitornoInizio = rigaCostoSelezionata.InizioViaggioRitorno;
                        orari.OraViaggioRitornoFine = rigaCostoSelezionata.FineViaggioRitorno;
                        orari.OraLavoroMattinaInizio = rigaCostoSelezionata.InizioLavoroMattina;
                        orari.OraLavoroMattinaFine = rigaCostoSelezionata.FineLavoroMattina;
                        orari.OraLavoroPomeriggioInizio = rigaCostoSelezionata.InizioLavoroPomeriggio;
                        orari.OraLavoroPomeriggioFine = rigaCostoSelezionata.FineLavoroPomeriggio;
                    }
                    // Kilometres go into Qta of the TIPO_KM entry rather than into Valore.
                    RigaCosto km = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_KM");
                    {
                        km.Qta = rigaCostoSelezionata.Chilometri;
                    }

                    // Called once per row, and each call rescans every listed row, so
                    // isListaCostiVuota reflects the rows' values as they stand at that moment.
                    SetColoreBottone();

                    #region ATTESA
                    // Attesa values are copied only when the element carries a RigheCostiAttesa
                    // list; when that list is null the cell model's Attesa values are not stored,
                    // though the end-time check above still examined them.
                    if (rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa != null)
                    {
                        RigaCosto cenaAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_CENA");
                        {
                            cenaAttesa.SetSelezionato(rigaCostoSelezionata.IsCenaONAttesa);
                            cenaAttesa.Valore = rigaCostoSelezionata.ValCenaAttesa;
                        }

                        RigaCosto pranzoAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_PRANZO");
                        {
                            pranzoAttesa.SetSelezionato(rigaCostoSelezionata.IsPranzoONAttesa);
                            pranzoAttesa.Valore = rigaCostoSelezionata.ValPranzoAttesa;
                        }

                        RigaCosto pernottoAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_PERNOTTO");
                        {
                            pernottoAttesa.SetSelezionato(rigaCostoSelezionata.IsPernottoONAttesa);
                            pernottoAttesa.Valore = rigaCostoSelezionata.ValPernottoAttesa;
                        }

                        RigaCosto voloAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_VOLO");
                        {
                            voloAttesa.SetSelezionato(rigaCostoSelezionata.IsVoloONAttesa);
                            voloAttesa.Valore = rigaCostoSelezionata.ValVoloAttesa;
                        }

                        RigaCosto noleggioAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_NOLEGGIO");
                        {
                            noleggioAttesa.SetSelezionato(rigaCostoSelezionata.IsNoleggioONAttesa);
                            noleggioAttesa.Valore = rigaCostoSelezionata.ValNoleggioAttesa;
                        }

                        RigaCosto varieAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_VARIE");
                        {
                            varieAttesa.SetSelezionato(rigaCostoSelezionata.IsVarieONAttesa);
                            varieAttesa.Valore = rigaCostoSelezionata.ValVarieAttesa;
                        }

                        RigaCosto oreAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_ORE");
                        {
                            oreAttesa.OraViaggioAndataInizio = rigaCostoSelezionata.InizioViaggioAndataAttesa;
                            oreAttesa.OraViaggioAndataFine = rigaCostoSelezionata.FineViaggioAndataAttesa;
                            oreAttesa.OraViaggioRitornoInizio = rigaCostoSelezionata.InizioViaggioRitornoAttesa;
                            oreAttesa.OraViaggioRitornoFine = rigaCostoSelezionata.FineViaggioRitornoAttesa;
                            oreAttesa.OraLavoroMattinaInizio = rigaCostoSelezionata.InizioLavoroMattinaAttesa;
                            oreAttesa.OraLavoroMattinaFine = rigaCostoSelezionata.FineLavoroMattinaAttesa;
                            oreAttesa.OraLavoroPomeriggioInizio = rigaCostoSelezionata.InizioLavoroPomeriggioAttesa;
                            oreAttesa.OraLavoroPomeriggioFine = rigaCostoSelezionata.FineLavoroPomeriggioAttesa;
                        }
                        RigaCosto kmAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_KM");
                        {
                            kmAttesa.Qta = rigaCostoSelezionata.ChilometriAttesa;
                        }
                    }
                    #endregion
                }

                // Persists model.listaElementiComplessoCosti together with the intervention's
                // record id and its two elaborazione values; this runs only when no row failed the
                // end-time check.
                GestioneAssistenzaTecnica.SetListaElementiComplessiCostiNuova(Ambiente.ambienteCorrente, model.listaElementiComplessoCosti, model.intervento.PKRecord.Id, model.intervento.IdElaborazione, model.intervento.ProgressivoElaborazione);
                model.IsCercaVisibile = true;
                // Unlocks the range pickers and shows Cerca; ReloadRighe(true) then asks the model
                // to reload its rows after the write.
                model.isCheckDateValoriInserite = true;
                model.ReloadRighe(true); ;
            }
            else
            {
                // Reached when the range guard finds a row outside DaDataSel..ADataSel; nothing
                // has been copied or written at this point.
                PopUpManager.OpenAlertPopUp("Attenzione!", "Impossibile salvare i dati dei costi in quanto esistono record al di fuori dell'intervallo di date impostato. E' necessatio procedere con l'eliminazione dei record riferiti a date al di fuori dell'intervallo impostato.", "Ok", 400, 250);
            }

        }

        /// <summary>
        /// Main save behind the Salva button: range guard, per-row end-time check, copy into the
        /// RigaCosto entries, persistence and reload, then a success popup and range labels rebuilt
        /// from the selected dates. The labels are rewritten after the reload, from DaDataSel and
        /// ADataSel rather than from whatever the reload left in them.
        /// </summary>
        public void Salva_Clicked(object sender, EventArgs e)
        {
            // Both bounds are inclusive: a row dated exactly DaDataSel or exactly ADataSel passes,
            // since only strictly earlier or strictly later dates trip the guard.
            if (!model.ListViewItemsFilter.Any(x => x.ElementoComplessoCosti.Data < DaDataSel || x.ElementoComplessoCosti.Data > ADataSel))
            {
                // Same per-row walk as in Salva_ClickedDaChiusuraIntervento; the first row failing
                // the pair check ends the method with only the error popup open.
                foreach (var rigaCostoSelezionata in model.ListViewItemsFilter)
                {
                    // InizioLavoroMattina at 08:00 with FineLavoroMattina null fails this test; a
                    // pair with both ends null, or both ends set, passes.
                    if ((rigaCostoSelezionata.InizioLavoroMattina != null && rigaCostoSelezionata.FineLavoroMattina == null)
                        || (rigaCostoSelezionata.InizioViaggioAndata != null && rigaCostoSelezionata.FineViaggioAndata == null)
                        || (rigaCostoSelezionata.InizioViaggioRitorno != null && rigaCostoSelezionata.FineViaggioRitorno == null)
                        || (rigaCostoSelezionata.InizioLavoroPomeriggio != null && rigaCostoSelezionata.FineLavoroPomeriggio == null)
                        || (rigaCostoSelezionata.InizioLavoroMattinaAttesa != null && rigaCostoSelezionata.FineLavoroMattinaAttesa == null)
                        || (rigaCostoSelezionata.InizioViaggioAndataAttesa != null && rigaCostoSelezionata.FineViaggioAndataAttesa == null)
                        || (rigaCostoSelezionata.InizioViaggioRitornoAttesa != null && rigaCostoSelezionata.FineViaggioRitornoAttesa == null)
                        || (rigaCostoSelezionata.InizioLavoroPomeriggioAttesa != null && rigaCostoSelezionata.FineLavoroPomeriggioAttesa == null))
                    {
                        OpenPopUpErroreInserimentoDati();
                        return;
                    }

                    // Meal, lodging, flight, rental and miscellaneous entries are filled one by
                    // one from the matching flag and amount on the cell model; the braces after
                    // each lookup only group its two assignments.
                    RigaCosto cena = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_CENA");
                    {
                        cena.SetSelezionato(rigaCostoSelezionata.IsCenaON);
                        cena.Valore = rigaCostoSelezionata.ValCena;
                    }

                    RigaCosto pranzo = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_PRANZO");
                    {
                        pranzo.SetSelezionato(rigaCostoSelezionata.IsPranzoON);
                        pranzo.Valore = rigaCostoSelezionata.ValPranzo;
                    }

                    RigaCosto pernotto = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_PERNOTTO");
                    {
                        pernotto.SetSelezionato(rigaCostoSelezionata.IsPernottoON);
                        pernotto.Valore = rigaCostoSelezionata.ValPernotto;
                    }

                    RigaCosto volo = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_VOLO");
                    {
                        volo.SetSelezionato(rigaCostoSelezionata.IsVoloON);
                        volo.Valore = rigaCostoSelezionata.ValVolo;
                    }

                    RigaCosto noleggio = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_NOLEGGIO");
                    {
                        noleggio.SetSelezionato(rigaCostoSelezionata.IsNoleggioON);
                        noleggio.Valore = rigaCostoSelezionata.ValNoleggio;
                    }

                    RigaCosto varie = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_VARIE");
                    {
                        varie.SetSelezionato(rigaCostoSelezionata.IsVarieON);
                        varie.Valore = rigaCostoSelezionata.ValVarie;
                    }

                    // All eight normal times go into TIPO_ORE, so emptying a pair with a Pulisci
                    // command and saving stores both of its ends as null.
                    RigaCosto orari = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_ORE");
                    {
                        orari.OraViaggioAndataInizio = rigaCostoSelezionata.InizioViaggioAndata;
                        orari.OraViaggioAndataFine = rigaCostoSelezionata.FineViaggioAndata;
                        orari.OraViaggioRitornoInizio = rigaCostoSelezionata.InizioViaggioRitorno;
                        orari.OraViaggioRitornoFine = rigaCostoSelezionata.FineViaggioRitorno;
                        orari.OraLavoroMattinaInizio = rigaCostoSelezionata.InizioLavoroMattina;
                        orari.OraLavoroMattinaFine = rigaCostoSelezionata.FineLavoroMattina;
                        orari.OraLavoroPomeriggioInizio = rigaCostoSelezionata.InizioLavoroPomeriggio;
                        orari.OraLavoroPomeriggioFine = rigaCostoSelezionata.FineLavoroPomeriggio;
                    }
                    // Kilometres go into TIPO_KM's Qta, the quantity field, not into its amount.
                    RigaCosto km = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_KM");
                    {
                        km.Qta = rigaCostoSelezionata.Chilometri;
                    }

                    // Rescans all rows on each iteration, keeping isListaCostiVuota current as the
                    // copying proceeds.
                    SetColoreBottone();

                    #region ATTESA
                    // The Attesa side uses the same mapping, drawing on the cell model's Attesa
                    // fields and the RigheCostiAttesa list, and is skipped when that list is null.
                    if (rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa != null)
                    {
                        RigaCosto cenaAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_CENA");
                        {
                            cenaAttesa.SetSelezionato(rigaCostoSelezionata.IsCenaONAttesa);
                            cenaAttesa.Valore = rigaCostoSelezionata.ValCenaAttesa;
                        }

                        RigaCosto pranzoAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_PRANZO");
                        {
                            pranzoAttesa.SetSelezionato(rigaCostoSelezionata.IsPranzoONAttesa);
                            pranzoAttesa.Valore = rigaCostoSelezionata.ValPranzoAttesa;
                        }

                        RigaCosto pernottoAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_PERNOTTO");
                        {
                            pernottoAttesa.SetSelezionato(rigaCostoSelezionata.IsPernottoONAttesa);
                            pernottoAttesa.Valore = rigaCostoSelezionata.ValPernottoAttesa;
                        }

                        RigaCosto voloAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_VOLO");
                        {
                            voloAttesa.SetSelezionato(rigaCostoSelezionata.IsVoloONAttesa);
                            voloAttesa.Valore = rigaCostoSelezionata.ValVoloAttesa;
                        }

                        RigaCosto noleggioAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_NOLEGGIO");
                        {
                            noleggioAttesa.SetSelezionato(rigaCostoSelezionata.IsNoleggioONAttesa);
                            noleggioAttesa.Valore = rigaCostoSelezionata.ValNoleggioAttesa;
                        }

                        RigaCosto varieAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_VARIE");
                        {
                            varieAttesa.SetSelezionato(rigaCostoSelezionata.IsVarieONAttesa);
                            varieAttesa.Valore = rigaCostoSelezionata.ValVarieAttesa;
                        }

                        RigaCosto oreAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_ORE");
                        {
                            oreAttesa.OraViaggioAndataInizio = rigaCostoSelezionata.InizioViaggioAndataAttesa;
                            oreAttesa.OraViaggioAndataFine = rigaCostoSelezionata.FineViaggioAndataAttesa;
                            oreAttesa.OraViaggioRitornoInizio = rigaCostoSelezionata.InizioViaggioRitornoAttesa;
                            oreAttesa.OraViaggioRitornoFine = rigaCostoSelezionata.FineViaggioRitornoAttesa;
                            oreAttesa.OraLavoroMattinaInizio = rigaCostoSelezionata.InizioLavoroMattinaAttesa;
                            oreAttesa.OraLavoroMattinaFine = rigaCostoSelezionata.FineLavoroMattinaAttesa;
                            oreAttesa.OraLavoroPomeriggioInizio = rigaCostoSelezionata.InizioLavoroPomeriggioAttesa;
                            oreAttesa.OraLavoroPomeriggioFine = rigaCostoSelezionata.FineLavoroPomeriggioAttesa;
                        }
                        RigaCosto kmAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_KM");
                        {
                            kmAttesa.Qta = rigaCostoSelezionata.ChilometriAttesa;
                        }
                    }
                    #endregion
                }

                // Written only after every listed row passed the end-time check; the same call
                // with the same intervention keys appears in the other two save handlers.
                GestioneAssistenzaTecnica.SetListaElementiComplessiCostiNuova(Ambiente.ambienteCorrente, model.listaElementiComplessoCosti, model.intervento.PKRecord.Id, model.intervento.IdElaborazione, model.intervento.ProgressivoElaborazione);
                model.IsCercaVisibile = true;
                model.isCheckDateValoriInserite = true;
                // The model reloads its rows before the success popup opens and before the range
                // labels are rewritten.
                model.ReloadRighe(true); ;


                // The success message reuses the error-popup view with a different text; it stays
                // open until the user closes it.
                PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };

                PopUpManager.OpenOldPopUp(pp);
                pp.model.lbMessaggio = "Salvataggio riuscito con successo";

                // The labels are rebuilt from the selected date range in short date format, the
                // culture's "d". The Parse calls elsewhere read them back with the same culture.
                model.DatePrevisteIniziale = DaDataSel.ToString("d");
                model.DatePrevisteFinale = ADataSel.ToString("d");

                {
                    // The extra braces only scope the subscription; closing the success popup does
                    // nothing beyond dismissing it.
                    pp.eventoChiudi += (sender1, e1) =>
                    {
                        PopUpManager.CloseOldPopUp();
                    };
                }
            }
            else
            {
                // Reached when any row lies outside the selected range; no row values have been
                // copied and nothing is persisted.
                PopUpManager.OpenAlertPopUp("Attenzione!", "Impossibile salvare i dati dei costi in quanto esistono record al di fuori dell'intervallo di date impostato. E' necessatio procedere con l'eliminazione dei record riferiti a date al di fuori dell'intervallo impostato.", "Ok", 400, 250);
            }

        }
        /// <summary>
        /// Save run before a row is deleted: no range guard, no reload and no popup other than the
        /// end-time error. It records the blocking row in rigaNonSalvata, or clears it after a
        /// successful write, so the delete commands can decide whether to proceed.
        /// </summary>
        public void Salva2_Clicked(object sender, EventArgs e)
        {
            // As in the other save handlers, the loop variable shadows the field of the same name.
            foreach (var rigaCostoSelezionata in model.ListViewItemsFilter)
            {
                if ((rigaCostoSelezionata.InizioLavoroMattina != null && rigaCostoSelezionata.FineLavoroMattina == null)
                    || (rigaCostoSelezionata.InizioViaggioAndata != null && rigaCostoSelezionata.FineViaggioAndata == null)
                    || (rigaCostoSelezionata.InizioViaggioRitorno != null && rigaCostoSelezionata.FineViaggioRitorno == null)
                    || (rigaCostoSelezionata.InizioLavoroPomeriggio != null && rigaCostoSelezionata.FineLavoroPomeriggio == null)
                    || (rigaCostoSelezionata.InizioLavoroMattinaAttesa != null && rigaCostoSelezionata.FineLavoroMattinaAttesa == null)
                    || (rigaCostoSelezionata.InizioViaggioAndataAttesa != null && rigaCostoSelezionata.FineViaggioAndataAttesa == null)
                    || (rigaCostoSelezionata.InizioViaggioRitornoAttesa != null && rigaCostoSelezionata.FineViaggioRitornoAttesa == null)
                    || (rigaCostoSelezionata.InizioLavoroPomeriggioAttesa != null && rigaCostoSelezionata.FineLavoroPomeriggioAttesa == null))
                {
                    OpenPopUpErroreInserimentoDati();
                    // Recording the row lets the delete commands still go ahead when the row that
                    // blocked the save is the row being deleted.
                    rigaNonSalvata = rigaCostoSelezionata;
                    return;
                }

                // Copy rules match Salva_Clicked: flag into SetSelezionato and amount into Valore,
                // one TipoRecord at a time.
                RigaCosto cena = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_CENA");
                {
                    cena.SetSelezionato(rigaCostoSelezionata.IsCenaON);
                    cena.Valore = rigaCostoSelezionata.ValCena;
                }

                RigaCosto pranzo = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_PRANZO");
                {
                    pranzo.SetSelezionato(rigaCostoSelezionata.IsPranzoON);
                    pranzo.Valore = rigaCostoSelezionata.ValPranzo;
                }

                RigaCosto pernotto = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_PERNOTTO");
                {
                    pernotto.SetSelezionato(rigaCostoSelezionata.IsPernottoON);
                    pernotto.Valore = rigaCostoSelezionata.ValPernotto;
                }

                RigaCosto volo = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_VOLO");
                {
                    volo.SetSelezionato(rigaCostoSelezionata.IsVoloON);
                    volo.Valore = rigaCostoSelezionata.ValVolo;
                }

                RigaCosto noleggio = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_NOLEGGIO");
                {
                    noleggio.SetSelezionato(rigaCostoSelezionata.IsNoleggioON);
                    noleggio.Valore = rigaCostoSelezionata.ValNoleggio;
                }

                RigaCosto varie = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_VARIE");
                {
                    varie.SetSelezionato(rigaCostoSelezionata.IsVarieON);
                    varie.Valore = rigaCostoSelezionata.ValVarie;
                }

                // The eight normal times go into TIPO_ORE exactly as in the other save paths.
                RigaCosto orari = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_ORE");
                {
                    orari.OraViaggioAndataInizio = rigaCostoSelezionata.InizioViaggioAndata;
                    orari.OraViaggioAndataFine = rigaCostoSelezionata.FineViaggioAndata;
                    orari.OraViaggioRitornoInizio = rigaCostoSelezionata.InizioViaggioRitorno;
                    orari.OraViaggioRitornoFine = rigaCostoSelezionata.FineViaggioRitorno;
                    orari.OraLavoroMattinaInizio = rigaCostoSelezionata.InizioLavoroMattina;
                    orari.OraLavoroMattinaFine = rigaCostoSelezionata.FineLavoroMattina;
                    orari.OraLavoroPomeriggioInizio = rigaCostoSelezionata.InizioLavoroPomeriggio;
                    orari.OraLavoroPomeriggioFine = rigaCostoSelezionata.FineLavoroPomeriggio;
                }
                RigaCosto km = rigaCostoSelezionata.ElementoComplessoCosti.RigheCosti.FirstOrDefault(x => x.TipoRecord == "TIPO_KM");
                {
                    km.Qta = rigaCostoSelezionata.Chilometri;
                }

                // Rescans all rows each iteration so isListaCostiVuota follows the values as they
                // are copied.
                SetColoreBottone();

                #region ATTESA
                // The Attesa copy happens only when the element carries a RigheCostiAttesa list.
                if (rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa != null)
                {
                    RigaCosto cenaAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_CENA");
                    {
                        cenaAttesa.SetSelezionato(rigaCostoSelezionata.IsCenaONAttesa);
                        cenaAttesa.Valore = rigaCostoSelezionata.ValCenaAttesa;
                    }

                    RigaCosto pranzoAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_PRANZO");
                    {
                        pranzoAttesa.SetSelezionato(rigaCostoSelezionata.IsPranzoONAttesa);
                        pranzoAttesa.Valore = rigaCostoSelezionata.ValPranzoAttesa;
                    }

                    RigaCosto pernottoAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_PERNOTTO");
                    {
                        pernottoAttesa.SetSelezionato(rigaCostoSelezionata.IsPernottoONAttesa);
                        pernottoAttesa.Valore = rigaCostoSelezionata.ValPernottoAttesa;
                    }

                    RigaCosto voloAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_VOLO");
                    {
                        voloAttesa.SetSelezionato(rigaCostoSelezionata.IsVoloONAttesa);
                        voloAttesa.Valore = rigaCostoSelezionata.ValVoloAttesa;
                    }

                    RigaCosto noleggioAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_NOLEGGIO");
                    {
                        noleggioAttesa.SetSelezionato(rigaCostoSelezionata.IsNoleggioONAttesa);
                        noleggioAttesa.Valore = rigaCostoSelezionata.ValNoleggioAttesa;
                    }

                    RigaCosto varieAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_VARIE");
                    {
                        varieAttesa.SetSelezionato(rigaCostoSelezionata.IsVarieONAttesa);
                        varieAttesa.Valore = rigaCostoSelezionata.ValVarieAttesa;
                    }

                    RigaCosto oreAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_ORE");
                    {
                        oreAttesa.OraViaggioAndataInizio = rigaCostoSelezionata.InizioViaggioAndataAttesa;
                        oreAttesa.OraViaggioAndataFine = rigaCostoSelezionata.FineViaggioAndataAttesa;
                        oreAttesa.OraViaggioRitornoInizio = rigaCostoSelezionata.InizioViaggioRitornoAttesa;
                        oreAttesa.OraViaggioRitornoFine = rigaCostoSelezionata.FineViaggioRitornoAttesa;
                        oreAttesa.OraLavoroMattinaInizio = rigaCostoSelezionata.InizioLavoroMattinaAttesa;
                        oreAttesa.OraLavoroMattinaFine = rigaCostoSelezionata.FineLavoroMattinaAttesa;
                        oreAttesa.OraLavoroPomeriggioInizio = rigaCostoSelezionata.InizioLavoroPomeriggioAttesa;
                        oreAttesa.OraLavoroPomeriggioFine = rigaCostoSelezionata.FineLavoroPomeriggioAttesa;
                    }
                    RigaCosto kmAttesa = rigaCostoSelezionata.ElementoComplessoCosti.RigheCostiAttesa.FirstOrDefault(x => x.TipoRecord == "TIPO_KM");
                    {
                        kmAttesa.Qta = rigaCostoSelezionata.ChilometriAttesa;
                    }
                }
                #endregion
            }
            // With an empty ListViewItemsFilter the loop does nothing, no row can block, and the
            // write still runs.
            GestioneAssistenzaTecnica.SetListaElementiComplessiCostiNuova(Ambiente.ambienteCorrente, model.listaElementiComplessoCosti, model.intervento.PKRecord.Id, model.intervento.IdElaborazione, model.intervento.ProgressivoElaborazione);
            // Cleared only after the write, so a run that stopped at a row leaves that row
            // recorded for the caller.
            rigaNonSalvata = null;
        }

        /// <summary>
        /// Tap handler for the list: stores the tapped item, which becomes null when it is not a
        /// NuovaGesioneCostiCellModel, then raises rigaCostoSelezionata_Event with it as sender.
        /// </summary>
        private void Handle_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            rigaCostoSelezionata = e.Item as NuovaGesioneCostiCellModel;
            // Skips raising when nothing is subscribed; the constructor's subscription means this
            // view always has a handler attached.
            if (rigaCostoSelezionata_Event != null)
            {
                rigaCostoSelezionata_Event(rigaCostoSelezionata, null);
            }

        }
        /// <summary>
        /// Stores the row and shows the edit controls through isModificaVisibile. Any other sender,
        /// including null, leaves both the field and the flag unchanged.
        /// </summary>
        public void ItemSelezionatoLista(object sender, EventArgs e)
        {
            if (sender is NuovaGesioneCostiCellModel)
            {
                rigaCostoSelezionata = sender as NuovaGesioneCostiCellModel;

                model.isModificaVisibile = true;

            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Entry point for row actions: Parameter must be a NuovaGesioneCostiCellModel or the call
        /// returns at once. Each case that opens a popup, toggles a value or deletes first calls
        /// Command_selezionataCella, because those handlers go through the rigaCostoSelezionata
        /// field; the Pulisci cases skip selection and act only on the parameter. A command name
        /// not listed matches no case and does nothing.
        /// </summary>
        public void Command(object Sender, string Command, object Parameter)
        {
            var costo = Parameter as NuovaGesioneCostiCellModel;

            if (costo == null)
            {
                return;
            }

            switch (Command)
            {
                // EliminaRiga and EliminaRigaAttesa differ only in the flag their handlers pass to
                // model.EliminaRiga.
                case "EliminaRiga":
                    Command_selezionataCella(costo);
                    Command_eliminaRiga(costo);
                    break;

                // Clearing commands work directly on the parameter and leave the current selection
                // and the edit controls as they were.
                case "PulisciOrariViaggioAndata":
                    Command_pulisciOrariViaggioAndata(costo);
                    break;

                case "PulisciOrariViaggioRitorno":
                    Command_pulisciOrariViaggioRitorno(costo);
                    break;

                case "PulisciOrariLavoroMattina":
                    Command_pulisciOrariLavoroMattina(costo);
                    break;

                case "PulisciOrariLavoroPomeriggio":
                    Command_pulisciOrariLavoroPomeriggio(costo);
                    break;

                case "SelezionataCella":
                    Command_selezionataCella(costo);
                    break;

                // Kilometre entry depends on the selection made first, since the keypad callback
                // writes through the field, not through the parameter.
                case "InserimentoChilometri":
                    Command_selezionataCella(costo);
                    Command_inserimentoChilometri(costo);
                    break;

                // Times come in start/end pairs for outward travel, return travel, morning work
                // and afternoon work; each end handler refuses to open its picker until its start
                // is set.
                case "InizioViaggioAndata":
                    Command_selezionataCella(costo);
                    Command_inserimentoInizioViaggioAndata(costo);
                    break;

                case "FineViaggioAndata":
                    Command_selezionataCella(costo);
                    Command_inserimentoFineViaggioAndata(costo);
                    break;

                case "InizioViaggioRitorno":
                    Command_selezionataCella(costo);
                    Command_inserimentoInizioViaggioRitorno(costo);
                    break;

                case "FineViaggioRitorno":
                    Command_selezionataCella(costo);
                    Command_inserimentoFineViaggioRitorno(costo);
                    break;

                case "InizioLavoroMattina":
                    Command_selezionataCella(costo);
                    Command_inserimentoInizioLavoroMattina(costo);
                    break;

                case "FineLavoroMattina":
                    Command_selezionataCella(costo);
                    Command_inserimentoFineLavoroMattina(costo);
                    break;

                case "InizioLavoroPomeriggio":
                    Command_selezionataCella(costo);
                    Command_inserimentoInizioLavoroPomeriggio(costo);
                    break;

                case "FineLavoroPomeriggio":
                    Command_selezionataCella(costo);
                    Command_inserimentoFineLavoroPomeriggio(costo);
                    break;

                // Switch cases cover lunch, dinner, lodging, flight, rental and miscellaneous
                // items; only flight, rental and miscellaneous ask for an amount when switched on.
                case "InserimentoPranzo":
                    Command_selezionataCella(costo);
                    Command_SwitchPranzo_Clicked(costo);
                    break;

                case "InserimentoCena":
                    Command_selezionataCella(costo);
                    Command_SwitchCena_Clicked(costo);
                    break;

                case "InserimentoPernotto":
                    Command_selezionataCella(costo);
                    Command_SwitchPernotto_Clicked(costo);
                    break;

                case "InserimentoVolo":
                    Command_selezionataCella(costo);
                    Command_SwitchVolo_Clicked(costo);
                    break;

                case "InserimentoNoleggio":
                    Command_selezionataCella(costo);
                    Command_SwitchNoleggio_Clicked(costo);
                    break;

                case "InserimentoVarie":
                    Command_selezionataCella(costo);
                    Command_SwitchVarie_Clicked(costo);
                    break;

                // The Attesa cases mirror the cases above one for one, working on the Attesa
                // fields of the same row.
                case "EliminaRigaAttesa":
                    Command_selezionataCella(costo);
                    Command_eliminaRigaAttesa(costo);
                    break;

                case "PulisciOrariViaggioAndataAttesa":
                    Command_pulisciOrariViaggioAndataAttesa(costo);
                    break;

                case "PulisciOrariViaggioRitornoAttesa":
                    Command_pulisciOrariViaggioRitornoAttesa(costo);
                    break;

                case "PulisciOrariLavoroMattinaAttesa":
                    Command_pulisciOrariLavoroMattinaAttesa(costo);
                    break;

                case "PulisciOrariLavoroPomeriggioAttesa":
                    Command_pulisciOrariLavoroPomeriggioAttesa(costo);
                    break;

                case "InserimentoChilometriAttesa":
                    Command_selezionataCella(costo);
                    Command_inserimentoChilometriAttesa(costo);
                    break;

                case "InizioViaggioAndataAttesa":
                    Command_selezionataCella(costo);
                    Command_inserimentoInizioViaggioAndataAttesa(costo);
                    break;

                case "FineViaggioAndataAttesa":
                    Command_selezionataCella(costo);
                    Command_inserimentoFineViaggioAndataAttesa(costo);
                    break;

                case "InizioViaggioRitornoAttesa":
                    Command_selezionataCella(costo);
                    Command_inserimentoInizioViaggioRitornoAttesa(costo);
                    break;

                case "FineViaggioRitornoAttesa":
                    Command_selezionataCella(costo);
                    Command_inserimentoFineViaggioRitornoAttesa(costo);
                    break;

                case "InizioLavoroMattinaAttesa":
                    Command_selezionataCella(costo);
                    Command_inserimentoInizioLavoroMattinaAttesa(costo);
                    break;

                case "FineLavoroMattinaAttesa":
                    Command_selezionataCella(costo);
                    Command_inserimentoFineLavoroMattinaAttesa(costo);
                    break;

                case "InizioLavoroPomeriggioAttesa":
                    Command_selezionataCella(costo);
                    Command_inserimentoInizioLavoroPomeriggioAttesa(costo);
                    break;

                case "FineLavoroPomeriggioAttesa":
                    Command_selezionataCella(costo);
                    Command_inserimentoFineLavoroPomeriggioAttesa(costo);
                    break;

                case "InserimentoPranzoAttesa":
                    Command_selezionataCella(costo);
                    Command_SwitchPranzoAttesa_Clicked(costo);
                    break;

                case "InserimentoCenaAttesa":
                    Command_selezionataCella(costo);
                    Command_SwitchCenaAttesa_Clicked(costo);
                    break;

                case "InserimentoPernottoAttesa":
                    Command_selezionataCella(costo);
                    Command_SwitchPernottoAttesa_Clicked(costo);
                    break;

                case "InserimentoVoloAttesa":
                    Command_selezionataCella(costo);
                    Command_SwitchVoloAttesa_Clicked(costo);
                    break;

                case "InserimentoNoleggioAttesa":
                    Command_selezionataCella(costo);
                    Command_SwitchNoleggioAttesa_Clicked(costo);
                    break;

                case "InserimentoVarieAttesa":
                    Command_selezionataCella(costo);
                    Command_SwitchVarieAttesa_Clicked(costo);
                    break;
            }
        }
        /// <summary>
        /// Deletes a normal row after first saving every row through Salva2_Clicked, so pending
        /// edits of the other rows are written before the list changes. Returns without deleting
        /// when the intervention is not editable.
        /// </summary>
        public void Command_eliminaRiga(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // Null arguments are passed because Salva2_Clicked reads neither its sender nor its
            // event arguments.
            Salva2_Clicked(null, null);
            // A row left half-filled stops the delete, unless it is the row being deleted.
            if (rigaNonSalvata != null && rigaNonSalvata != rigaCostoSelezionata)
            {
                return;
            }
            // false targets the normal side of the row; Command_eliminaRigaAttesa passes true for
            // the Attesa side.
            model.EliminaRiga(rigaCostoSelezionata, false);
        }
        /// <summary>
        /// Clears the outward-travel pair and its labels together. Clearing only the end would
        /// leave a start without an end, and every save handler would then stop on this row.
        /// </summary>
        public void Command_pulisciOrariViaggioAndata(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            rigaCostoSelezionata.InizioViaggioAndata = null;
            rigaCostoSelezionata.InizioViaggioAndataString = "";
            rigaCostoSelezionata.FineViaggioAndata = null;
            rigaCostoSelezionata.FineViaggioAndataString = "";
        }
        /// <summary>
        /// Clears the return-travel pair. The label strings are reset as well as the values,
        /// because SetColoreBottone judges rows from the strings, not from the DateTime values.
        /// </summary>
        public void Command_pulisciOrariViaggioRitorno(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            rigaCostoSelezionata.InizioViaggioRitorno = null;
            rigaCostoSelezionata.InizioViaggioRitornoString = "";
            rigaCostoSelezionata.FineViaggioRitorno = null;
            rigaCostoSelezionata.FineViaggioRitornoString = "";
        }
        /// <summary>
        /// Clears the morning-work pair, both values and both labels, so the pair can no longer
        /// block saving.
        /// </summary>
        public void Command_pulisciOrariLavoroMattina(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            rigaCostoSelezionata.InizioLavoroMattina = null;
            rigaCostoSelezionata.InizioLavoroMattinaString = "";
            rigaCostoSelezionata.FineLavoroMattina = null;
            rigaCostoSelezionata.FineLavoroMattinaString = "";
        }
        /// <summary>
        /// Clears the afternoon-work pair; emptying its labels also removes them from
        /// SetColoreBottone's two groups.
        /// </summary>
        public void Command_pulisciOrariLavoroPomeriggio(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            rigaCostoSelezionata.InizioLavoroPomeriggio = null;
            rigaCostoSelezionata.InizioLavoroPomeriggioString = "";
            rigaCostoSelezionata.FineLavoroPomeriggio = null;
            rigaCostoSelezionata.FineLavoroPomeriggioString = "";
        }

        /// <summary>
        /// Makes the row the only selected one, stores it in the field through
        /// SetMaterialeSelezionato, then sets isModificaVisibile from the row's deletion mode. That
        /// last step must stay after SetMaterialeSelezionato, because ItemSelezionatoLista turns
        /// isModificaVisibile on and would otherwise override the deletion-mode case.
        /// </summary>
        public void Command_selezionataCella(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            // The model deselects every other row first, so at most one row is marked selected
            // when this method returns.
            model.DeselezionaTuttiTranneElemento(rigaCostoSelezionata);
            rigaCostoSelezionata.isSelezionato = true;

            SetMaterialeSelezionato(rigaCostoSelezionata);

            // A row in deletion mode hides the edit controls; any other row shows them.
            if (rigaCostoSelezionata.isModalitaCancellazione)
            {
                model.isModificaVisibile = false;
                return;
            }
            else
            {
                model.isModificaVisibile = true;
                return;
            }
        }
        /// <summary>
        /// Sets the field directly and again through ItemSelezionatoLista; the second call also
        /// turns isModificaVisibile on.
        /// </summary>
        public void SetMaterialeSelezionato(NuovaGesioneCostiCellModel costo)
        {
            rigaCostoSelezionata = costo;
            ItemSelezionatoLista(costo, null);
        }
        /// <summary>
        /// Opens a numeric keypad that starts at 0; the typed text arrives as the sender of
        /// Conferma.
        /// </summary>
        public void Command_inserimentoChilometri(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpTastierinoNumericoView popUpT = new PopUpTastierinoNumericoView("0", true, false)
            {
                WidthRequest = 500,
                HeightRequest = 500
            };
            PopUpManager.OpenOldPopUp(popUpT);

            popUpT.Conferma += (sender1, e1) =>
            {

                // TryParse follows the current culture, so the decimal separator must be the
                // culture's. Text that does not parse leaves the keypad open and the value
                // unchanged, since the close call sits inside the success branch; typing 12 sets
                // Chilometri to 12 and closes it.
                if (decimal.TryParse(sender1 as string, out decimal qta))
                {
                    // Written through the field, which Command_selezionataCella pointed at this
                    // row before the keypad opened.
                    this.rigaCostoSelezionata.Chilometri = qta;
                    PopUpManager.CloseOldPopUp();
                }
            };
        }
        /// <summary>
        /// Picks the outward-travel start. The picked hour and minute are combined with the row's
        /// ElementoComplessoCosti.Data and stored at once; a failed check only opens an error
        /// popup, and the stored values are undone when the user closes it.
        /// </summary>
        public void Command_inserimentoInizioViaggioAndata(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(ivaOre: true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };

            PopUpManager.OpenOldPopUp(piov);

            piov.eventoOk += (sender1, e1) =>
            {
                // The picker is closed before its selections are read and before any error popup
                // below is opened.
                PopUpManager.CloseOldPopUp();
                // ItemSelected1 supplies the hour and ItemSelected2 the minute through their
                // Descrizione text, as the DateTime constructor below shows; a missing selection
                // counts as 0.
                var ore = piov.model.ItemSelected1;
                var minuti = piov.model.ItemSelected2;
                string x = null;
                string y = null;
                if (ore != null)
                {
                    x = ore.Descrizione;
                }
                else
                {
                    x = "0";
                }
                if (minuti != null)
                {
                    y = minuti.Descrizione;
                }
                else
                {
                    y = "0";
                }
                // Date parts come from the row's day and seconds are zero: hour 8 and minute 30
                // give 08:30:00 on that day, so comparisons with the row's other pairs compare
                // times within the same day.
                DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                this.rigaCostoSelezionata.InizioViaggioAndata = d;
                // The value is turned into text and parsed back under the current culture, then
                // formatted as HH:mm, so 08:30 becomes "08:30" and 14:05 becomes "14:05".
                this.rigaCostoSelezionata.InizioViaggioAndataString = DateTime.Parse(this.rigaCostoSelezionata.InizioViaggioAndata.ToString()).ToString("HH:mm");
                // Controllo ore fine e inizio
                if (this.rigaCostoSelezionata.InizioViaggioAndata > this.rigaCostoSelezionata.FineViaggioAndata && this.rigaCostoSelezionata.FineViaggioAndata != null)
                {
                    // Reached when the new start falls after an existing end; a lifted comparison
                    // with a null end is false, so an empty end never triggers it. With the end at
                    // 09:00, a new start of 09:15 opens this popup.
                    PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp);
                    pp.model.lbMessaggio = "Intervallo ore non valido";

                    // Closing the error clears both ends of the pair, not only the new start, so
                    // the pair has to be entered again from its start.
                    pp.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioViaggioAndata = null;
                        this.rigaCostoSelezionata.InizioViaggioAndataString = "";
                        this.rigaCostoSelezionata.FineViaggioAndata = null;
                        this.rigaCostoSelezionata.FineViaggioAndataString = "";

                        PopUpManager.CloseOldPopUp();
                    };

                }

            };

            // Cancelling the picker closes it and leaves the row untouched.
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };

        }
        /// <summary>
        /// Picks the outward-travel end. While the start is unset it only shows a message;
        /// otherwise it opens the same picker as the start handler.
        /// </summary>
        public void Command_inserimentoFineViaggioAndata(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // Reads the field, which Command_selezionataCella pointed at this row; besides a null
            // start, a label equal to the literal text also counts as unset.
            if (this.rigaCostoSelezionata.InizioViaggioAndata == null || this.rigaCostoSelezionata.InizioViaggioAndataString == "01/01/0001 00:00:00")
            {
                PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };
                PopUpManager.OpenOldPopUp(pp);
                pp.model.lbMessaggio = "Inserire ora inizio viaggio andata!!";

                pp.eventoChiudi += (sender3, e3) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }
            else
            {
                // The picker is built with the same argument as the outward-travel start, so both
                // ends of the pair come from the same kind of picker.
                PopUpInserimentoOreView piov = new PopUpInserimentoOreView(ivaOre: true)
                {
                    WidthRequest = 450,
                    HeightRequest = 450,
                };

                PopUpManager.OpenOldPopUp(piov);

                piov.eventoOk += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                    var ore = piov.model.ItemSelected1;
                    var minuti = piov.model.ItemSelected2;
                    string x = null;
                    string y = null;
                    if (ore != null)
                    {
                        x = ore.Descrizione;
                    }
                    else
                    {
                        x = "0";
                    }
                    if (minuti != null)
                    {
                        y = minuti.Descrizione;
                    }
                    else
                    {
                        y = "0";
                    }
                    // Built on the parameter's day, the same day the start used; through Command
                    // the parameter and the field are the same row.
                    DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                    this.rigaCostoSelezionata.FineViaggioAndata = d;
                    this.rigaCostoSelezionata.FineViaggioAndataString = DateTime.Parse(this.rigaCostoSelezionata.FineViaggioAndata.ToString()).ToString("HH:mm");
                    // Controllo ore fine e inizio
                    if (this.rigaCostoSelezionata.InizioViaggioAndata > this.rigaCostoSelezionata.FineViaggioAndata && this.rigaCostoSelezionata.FineViaggioAndata != null)
                    {

                        // Fires when the stored start is later than the new end, such as a start
                        // of 09:00 with an end of 08:45. Equal times pass.
                        PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                        {
                            WidthRequest = 300,
                            HeightRequest = 300,
                        };
                        PopUpManager.OpenOldPopUp(pp);
                        pp.model.lbMessaggio = "Intervallo ore non valido";

                        // Closing the error clears only the end, keeping the start the user
                        // already entered.
                        pp.eventoChiudi += (sender3, e3) =>
                        {

                            this.rigaCostoSelezionata.FineViaggioAndata = null;
                            this.rigaCostoSelezionata.FineViaggioAndataString = "";

                            PopUpManager.CloseOldPopUp();
                        };

                    }

                };

                // Cancelling leaves the existing end and its label as they were.
                piov.eventoChiudi += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }

        }
        /// <summary>
        /// Picks the return-travel start and checks it against its own end and against the
        /// afternoon work end. Both checks test the same stored value, so both popups can open
        /// together, and closing either one empties the whole return pair.
        /// </summary>
        public void Command_inserimentoInizioViaggioRitorno(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(ivaOre: true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };

            PopUpManager.OpenOldPopUp(piov);

            piov.eventoOk += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                var ore = piov.model.ItemSelected1;
                var minuti = piov.model.ItemSelected2;
                string x = null;
                string y = null;
                if (ore != null)
                {
                    x = ore.Descrizione;
                }
                else
                {
                    x = "0";
                }
                if (minuti != null)
                {
                    y = minuti.Descrizione;
                }
                else
                {
                    y = "0";
                }
                // Same construction as for every time in this view: the row's day plus the picked
                // hour and minute.
                DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                this.rigaCostoSelezionata.InizioViaggioRitorno = d;
                this.rigaCostoSelezionata.InizioViaggioRitornoString = DateTime.Parse(this.rigaCostoSelezionata.InizioViaggioRitorno.ToString()).ToString("HH:mm");
                // Controllo ore fine e inizio
                if (this.rigaCostoSelezionata.InizioViaggioRitorno > this.rigaCostoSelezionata.FineViaggioRitorno && this.rigaCostoSelezionata.FineViaggioRitorno != null)
                {
                    // Opens when the new return start falls after an existing return end.
                    PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp);
                    pp.model.lbMessaggio = "Intervallo ore non valido";

                    pp.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioViaggioRitorno = null;
                        this.rigaCostoSelezionata.InizioViaggioRitornoString = "";
                        this.rigaCostoSelezionata.FineViaggioRitorno = null;
                        this.rigaCostoSelezionata.FineViaggioRitornoString = "";

                        PopUpManager.CloseOldPopUp();
                    };

                }

                // Controllo ore inizio viaggio ritorno e FINE lavoro pomeriggio
                if (this.rigaCostoSelezionata.InizioViaggioRitorno < this.rigaCostoSelezionata.FineLavoroPomeriggio && this.rigaCostoSelezionata.FineLavoroPomeriggio != null)
                {
                    // With FineLavoroPomeriggio at 17:00, a return start of 16:30 opens this popup
                    // because 16:30 < 17:00; a null afternoon end never does.
                    PopUpMessaggioErroreView pp1 = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp1);
                    pp1.model.lbMessaggio = "Intervallo ore non valido, inizio viaggio di ritorno minore dell'orario di fine lavoro.";

                    // This handler clears the same four members as the first check, so the outcome
                    // is the same whichever popup the user closes first.
                    pp1.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioViaggioRitorno = null;
                        this.rigaCostoSelezionata.InizioViaggioRitornoString = "";
                        this.rigaCostoSelezionata.FineViaggioRitorno = null;
                        this.rigaCostoSelezionata.FineViaggioRitornoString = "";

                        PopUpManager.CloseOldPopUp();
                    };

                }

            };

            // Cancel closes the picker without any change to the row.
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };

        }
        /// <summary>
        /// Picks the return-travel end; needs the return start, then checks only that the end is
        /// not earlier than it.
        /// </summary>
        public void Command_inserimentoFineViaggioRitorno(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // Same precondition as the other end handlers: no return start, no picker, only a
            // message.
            if (this.rigaCostoSelezionata.InizioViaggioRitorno == null || this.rigaCostoSelezionata.InizioViaggioRitornoString == "01/01/0001 00:00:00")
            {
                PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };
                PopUpManager.OpenOldPopUp(pp);
                pp.model.lbMessaggio = "Inserire ora inizio viaggio ritorno!!";

                pp.eventoChiudi += (sender3, e3) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }
            else
            {
                PopUpInserimentoOreView piov = new PopUpInserimentoOreView(ivaOre: true)
                {
                    WidthRequest = 450,
                    HeightRequest = 450,
                };

                PopUpManager.OpenOldPopUp(piov);

                piov.eventoOk += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                    var ore = piov.model.ItemSelected1;
                    var minuti = piov.model.ItemSelected2;
                    string x = null;
                    string y = null;
                    if (ore != null)
                    {
                        x = ore.Descrizione;
                    }
                    else
                    {
                        x = "0";
                    }
                    if (minuti != null)
                    {
                        y = minuti.Descrizione;
                    }
                    else
                    {
                        y = "0";
                    }
                    // The end shares the start's day, so the comparison below compares times of
                    // day.
                    DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                    this.rigaCostoSelezionata.FineViaggioRitorno = d;
                    this.rigaCostoSelezionata.FineViaggioRitornoString = DateTime.Parse(this.rigaCostoSelezionata.FineViaggioRitorno.ToString()).ToString("HH:mm");
                    // Controllo ore fine e inizio
                    if (this.rigaCostoSelezionata.FineViaggioRitorno < this.rigaCostoSelezionata.InizioViaggioRitorno && this.rigaCostoSelezionata.InizioViaggioRitorno != null)
                    {

                        // The test is written as end < start, the same condition the
                        // outward-travel end writes as start > end; equal times pass.
                        PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                        {
                            WidthRequest = 300,
                            HeightRequest = 300,
                        };
                        PopUpManager.OpenOldPopUp(pp);
                        pp.model.lbMessaggio = "Intervallo ore non valido";

                        // Only the return end is cleared when the popup closes.
                        pp.eventoChiudi += (sender3, e3) =>
                        {

                            this.rigaCostoSelezionata.FineViaggioRitorno = null;
                            this.rigaCostoSelezionata.FineViaggioRitornoString = "";

                            PopUpManager.CloseOldPopUp();
                        };

                    }

                };

                piov.eventoChiudi += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }

        }
        /// <summary>
        /// Picks the morning work start and checks it against its own end and against the
        /// outward-travel end. The picker takes (true, false, false), the same arguments the
        /// morning end uses.
        /// </summary>
        public void Command_inserimentoInizioLavoroMattina(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(true, false, false)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };

            PopUpManager.OpenOldPopUp(piov);

            piov.eventoOk += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                var ore = piov.model.ItemSelected1;
                var minuti = piov.model.ItemSelected2;
                string x = null;
                string y = null;
                if (ore != null)
                {
                    x = ore.Descrizione;
                }
                else
                {
                    x = "0";
                }
                if (minuti != null)
                {
                    y = minuti.Descrizione;
                }
                else
                {
                    y = "0";
                }
                // Hour and minute are combined with the row's day, so 07:45 becomes that day at
                // 07:45:00.
                DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                this.rigaCostoSelezionata.InizioLavoroMattina = d;
                this.rigaCostoSelezionata.InizioLavoroMattinaString = DateTime.Parse(this.rigaCostoSelezionata.InizioLavoroMattina.ToString()).ToString("HH:mm");
                // Controllo ore fine e inizio
                if (this.rigaCostoSelezionata.InizioLavoroMattina > this.rigaCostoSelezionata.FineLavoroMattina && this.rigaCostoSelezionata.FineLavoroMattina != null)
                {


                    // Opens when the new morning start falls after an existing morning end.
                    PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp);
                    pp.model.lbMessaggio = "Intervallo ore non valido";

                    // Closing empties both morning values and both labels.
                    pp.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioLavoroMattina = null;
                        this.rigaCostoSelezionata.InizioLavoroMattinaString = "";
                        this.rigaCostoSelezionata.FineLavoroMattina = null;
                        this.rigaCostoSelezionata.FineLavoroMattinaString = "";

                        PopUpManager.CloseOldPopUp();
                    };

                }

                // Controllo ore inizio lavoro mattina e fine viaggio andata
                if (this.rigaCostoSelezionata.InizioLavoroMattina < this.rigaCostoSelezionata.FineViaggioAndata && this.rigaCostoSelezionata.FineViaggioAndata != null)
                {
                    // With FineViaggioAndata at 08:45, a work start of 08:30 trips this check; the
                    // message says work starts before travel ends.
                    PopUpMessaggioErroreView pp1 = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp1);
                    pp1.model.lbMessaggio = "Intervallo ore non valido, inizio orario lavoro minore dell'orario di fine viaggio.";

                    // As with the first check, both morning values and labels are emptied on
                    // close.
                    pp1.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioLavoroMattina = null;
                        this.rigaCostoSelezionata.InizioLavoroMattinaString = "";
                        this.rigaCostoSelezionata.FineLavoroMattina = null;
                        this.rigaCostoSelezionata.FineLavoroMattinaString = "";

                        PopUpManager.CloseOldPopUp();
                    };

                }

            };

            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }
        /// <summary>
        /// Picks the morning work end; needs the morning start first.
        /// </summary>
        public void Command_inserimentoFineLavoroMattina(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // The start is read from the field, the row Command selected before calling this
            // handler.
            if (this.rigaCostoSelezionata.InizioLavoroMattina == null || this.rigaCostoSelezionata.InizioLavoroMattinaString == "01/01/0001 00:00:00")
            {
                PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };
                PopUpManager.OpenOldPopUp(pp);
                pp.model.lbMessaggio = "Inserire ora inizio lavoro mattina!!";

                pp.eventoChiudi += (sender3, e3) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }
            else
            {
                // Same picker arguments as the morning start.
                PopUpInserimentoOreView piov = new PopUpInserimentoOreView(true, false, false)
                {
                    WidthRequest = 450,
                    HeightRequest = 450,
                };

                PopUpManager.OpenOldPopUp(piov);

                piov.eventoOk += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                    var ore = piov.model.ItemSelected1;
                    var minuti = piov.model.ItemSelected2;
                    string x = null;
                    string y = null;
                    if (ore != null)
                    {
                        x = ore.Descrizione;
                    }
                    else
                    {
                        x = "0";
                    }
                    if (minuti != null)
                    {
                        y = minuti.Descrizione;
                    }
                    else
                    {
                        y = "0";
                    }
                    // The end is placed on the row's day like every other time here.
                    DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                    this.rigaCostoSelezionata.FineLavoroMattina = d;
                    this.rigaCostoSelezionata.FineLavoroMattinaString = DateTime.Parse(this.rigaCostoSelezionata.FineLavoroMattina.ToString()).ToString("HH:mm");
                    // Controllo ore fine e inizio
                    if (this.rigaCostoSelezionata.FineLavoroMattina < this.rigaCostoSelezionata.InizioLavoroMattina && this.rigaCostoSelezionata.InizioLavoroMattina != null)
                    {

                        // Fires when the new end is earlier than the stored start, such as a start
                        // of 09:00 with an end of 08:00.
                        PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                        {
                            WidthRequest = 300,
                            HeightRequest = 300,
                        };
                        PopUpManager.OpenOldPopUp(pp);
                        pp.model.lbMessaggio = "Intervallo ore non valido";

                        // Only the morning end is cleared; the start stays.
                        pp.eventoChiudi += (sender3, e3) =>
                        {

                            this.rigaCostoSelezionata.FineLavoroMattina = null;
                            this.rigaCostoSelezionata.FineLavoroMattinaString = "";

                            PopUpManager.CloseOldPopUp();
                        };

                    }
                };

                piov.eventoChiudi += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }

        }
        /// <summary>
        /// Picks the afternoon work start and checks it against its own end and against the morning
        /// end. The picker takes (false, true), the same arguments the afternoon end uses.
        /// </summary>
        public void Command_inserimentoInizioLavoroPomeriggio(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false, true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };

            PopUpManager.OpenOldPopUp(piov);

            piov.eventoOk += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                var ore = piov.model.ItemSelected1;
                var minuti = piov.model.ItemSelected2;
                string x = null;
                string y = null;
                if (ore != null)
                {
                    x = ore.Descrizione;
                }
                else
                {
                    x = "0";
                }
                if (minuti != null)
                {
                    y = minuti.Descrizione;
                }
                else
                {
                    y = "0";
                }
                // The chosen hour and minute land on the row's day with zero seconds.
                DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                this.rigaCostoSelezionata.InizioLavoroPomeriggio = d;
                this.rigaCostoSelezionata.InizioLavoroPomeriggioString = DateTime.Parse(this.rigaCostoSelezionata.InizioLavoroPomeriggio.ToString()).ToString("HH:mm");
                // Controllo ore fine e inizio
                if (this.rigaCostoSelezionata.InizioLavoroPomeriggio > this.rigaCostoSelezionata.FineLavoroPomeriggio && this.rigaCostoSelezionata.FineLavoroPomeriggio != null)
                {
                    // Opens when the new afternoon start falls after an existing afternoon end.
                    PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp);
                    pp.model.lbMessaggio = "Intervallo ore non valido";

                    pp.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioLavoroPomeriggio = null;
                        this.rigaCostoSelezionata.InizioLavoroPomeriggioString = "";
                        this.rigaCostoSelezionata.FineLavoroPomeriggio = null;
                        this.rigaCostoSelezionata.FineLavoroPomeriggioString = "";

                        PopUpManager.CloseOldPopUp();
                    };

                }

                // Controllo ore inizio lavoro pomeriggio e fine lavoro della mattina
                if (this.rigaCostoSelezionata.InizioLavoroPomeriggio < this.rigaCostoSelezionata.FineLavoroMattina && this.rigaCostoSelezionata.FineLavoroMattina != null)
                {
                    // With the morning end at 12:30, an afternoon start of 12:00 gives 12:00 <
                    // 12:30 and opens this popup; on close both afternoon values and their labels
                    // are emptied.
                    PopUpMessaggioErroreView pp1 = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp1);
                    pp1.model.lbMessaggio = "Intervallo ore non valido, inizio orario lavoro pomeriggio minore della fine dell'orario di lavoro della mattina.";

                    pp1.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioLavoroPomeriggio = null;
                        this.rigaCostoSelezionata.InizioLavoroPomeriggioString = "";
                        this.rigaCostoSelezionata.FineLavoroPomeriggio = null;
                        this.rigaCostoSelezionata.FineLavoroPomeriggioString = "";

                        PopUpManager.CloseOldPopUp();
                    };

                }


            };

            // Cancelling leaves the afternoon pair unchanged.
            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };

        }
        /// <summary>
        /// Picks the afternoon work end; needs the afternoon start first.
        /// </summary>
        public void Command_inserimentoFineLavoroPomeriggio(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // No afternoon start means no picker, only the message popup.
            if (this.rigaCostoSelezionata.InizioLavoroPomeriggio == null || this.rigaCostoSelezionata.InizioLavoroPomeriggioString == "01/01/0001 00:00:00")
            {
                PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };
                PopUpManager.OpenOldPopUp(pp);
                pp.model.lbMessaggio = "Inserire ora inizio lavoro pomeriggio!!";

                pp.eventoChiudi += (sender3, e3) =>
                {

                    PopUpManager.CloseOldPopUp();
                };
            }
            else
            {
                PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false, true)
                {
                    WidthRequest = 450,
                    HeightRequest = 450,
                };

                PopUpManager.OpenOldPopUp(piov);

                piov.eventoOk += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                    var ore = piov.model.ItemSelected1;
                    var minuti = piov.model.ItemSelected2;
                    string x = null;
                    string y = null;
                    if (ore != null)
                    {
                        x = ore.Descrizione;
                    }
                    else
                    {
                        x = "0";
                    }
                    if (minuti != null)
                    {
                        y = minuti.Descrizione;
                    }
                    else
                    {
                        y = "0";
                    }
                    // The end sits on the same day as the start, so the check below compares times
                    // of day.
                    DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                    this.rigaCostoSelezionata.FineLavoroPomeriggio = d;
                    this.rigaCostoSelezionata.FineLavoroPomeriggioString = DateTime.Parse(this.rigaCostoSelezionata.FineLavoroPomeriggio.ToString()).ToString("HH:mm");
                    // Controllo ore fine e inizio
                    if (this.rigaCostoSelezionata.FineLavoroPomeriggio < this.rigaCostoSelezionata.InizioLavoroPomeriggio && this.rigaCostoSelezionata.InizioLavoroPomeriggio != null)
                    {


                        // Fires when the new end is earlier than the stored afternoon start; equal
                        // times pass.
                        PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                        {
                            WidthRequest = 300,
                            HeightRequest = 300,
                        };
                        PopUpManager.OpenOldPopUp(pp);
                        pp.model.lbMessaggio = "Intervallo ore non valido";

                        // Only the afternoon end is cleared.
                        pp.eventoChiudi += (sender3, e3) =>
                        {

                            this.rigaCostoSelezionata.FineLavoroPomeriggio = null;
                            this.rigaCostoSelezionata.FineLavoroPomeriggioString = "";

                            PopUpManager.CloseOldPopUp();
                        };

                    }

                };

                piov.eventoChiudi += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }

        }
        /// <summary>
        /// Acts on the lunch flag as it stands on the row when called: while it is on, it stays on
        /// and the amount is kept; when it is off, the amount is set to null, so the next save
        /// stores null in TIPO_PRANZO's Valore. Lunch has no amount popup.
        /// </summary>
        public void Command_SwitchPranzo_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsPranzoON)
            {
                rigaCostoSelezionata.IsPranzoON = true;
            }
            else
            {
                rigaCostoSelezionata.IsPranzoON = false;
                // Cleared through the field rather than the parameter; when called through Command
                // both refer to the same row, because selection comes first.
                this.rigaCostoSelezionata.ValPranzo = null;
            }
        }
        /// <summary>
        /// Dinner switch with the lunch rule: off clears ValCena, on keeps it, and no amount popup
        /// opens.
        /// </summary>
        public void Command_SwitchCena_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsCenaON)
            {
                rigaCostoSelezionata.IsCenaON = true;
            }
            else
            {
                rigaCostoSelezionata.IsCenaON = false;
                this.rigaCostoSelezionata.ValCena = null;
            }
        }
        /// <summary>
        /// Lodging switch with the same rule: off clears ValPernotto, on keeps whatever amount is
        /// there.
        /// </summary>
        public void Command_SwitchPernotto_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsPernottoON)
            {
                rigaCostoSelezionata.IsPernottoON = true;
            }
            else
            {
                rigaCostoSelezionata.IsPernottoON = false;
                this.rigaCostoSelezionata.ValPernotto = null;
            }
        }
        /// <summary>
        /// Flight switch: when on, opens the keypad prefilled with the current ValVolo; when off,
        /// clears the amount. A keypad entry that does not parse leaves the popup open and the flag
        /// on.
        /// </summary>
        public void Command_SwitchVolo_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsVoloON)
            {
                rigaCostoSelezionata.IsVoloON = true;
                // The decimal? value is turned into text for the prefill in the current culture's
                // number format.
                var k = (decimal?)this.rigaCostoSelezionata.ValVolo;
                PopUpTastierinoNumericoView popUpT = new PopUpTastierinoNumericoView(k.ToString(), true, false)
                {
                    WidthRequest = 500,
                    HeightRequest = 500
                };
                PopUpManager.OpenOldPopUp(popUpT);

                popUpT.Conferma += (sender1, e1) =>
                {
                    // The confirmed text is parsed with the current culture; only a successful
                    // parse stores the amount and closes the keypad.
                    if (decimal.TryParse(sender1 as string, out decimal qta))
                    {
                        this.rigaCostoSelezionata.ValVolo = qta;
                        PopUpManager.CloseOldPopUp();
                    }
                };
            }
            else
            {
                rigaCostoSelezionata.IsVoloON = false;
                this.rigaCostoSelezionata.ValVolo = null;
            }
        }
        /// <summary>
        /// Rental switch; same flow as the flight switch, working on ValNoleggio.
        /// </summary>
        public void Command_SwitchNoleggio_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsNoleggioON)
            {
                rigaCostoSelezionata.IsNoleggioON = true;
                var k = (decimal?)this.rigaCostoSelezionata.ValNoleggio;
                // The keypad starts from the current rental amount, so confirming without typing
                // keeps it.
                PopUpTastierinoNumericoView popUpT = new PopUpTastierinoNumericoView(k.ToString(), true, false)
                {
                    WidthRequest = 500,
                    HeightRequest = 500
                };
                PopUpManager.OpenOldPopUp(popUpT);

                popUpT.Conferma += (sender1, e1) =>
                {
                    if (decimal.TryParse(sender1 as string, out decimal qta))
                    {
                        this.rigaCostoSelezionata.ValNoleggio = qta;
                        PopUpManager.CloseOldPopUp();
                    }
                };
            }
            else
            {
                rigaCostoSelezionata.IsNoleggioON = false;
                this.rigaCostoSelezionata.ValNoleggio = null;
            }
        }
        /// <summary>
        /// Miscellaneous switch; same flow as the flight switch, working on ValVarie.
        /// </summary>
        public void Command_SwitchVarie_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsVarieON)
            {
                rigaCostoSelezionata.IsVarieON = true;
                var k = (decimal?)this.rigaCostoSelezionata.ValVarie;
                PopUpTastierinoNumericoView popUpT = new PopUpTastierinoNumericoView(k.ToString(), true, false)
                {
                    WidthRequest = 500,
                    HeightRequest = 500
                };
                PopUpManager.OpenOldPopUp(popUpT);

                popUpT.Conferma += (sender1, e1) =>
                {
                    // A parsed amount is written through the field and the keypad closes; any
                    // other text keeps the keypad open.
                    if (decimal.TryParse(sender1 as string, out decimal qta))
                    {
                        this.rigaCostoSelezionata.ValVarie = qta;
                        PopUpManager.CloseOldPopUp();
                    }
                };
            }
            else
            {
                rigaCostoSelezionata.IsVarieON = false;
                this.rigaCostoSelezionata.ValVarie = null;
            }
        }

        /// <summary>
        /// Attesa counterpart of Command_eliminaRiga: saves every row, Attesa values included, then
        /// removes the row with the Attesa flag set.
        /// </summary>
        public void Command_eliminaRigaAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // The save runs first, so edits to the other rows are written before the list changes.
            Salva2_Clicked(null, null);
            // A row left half-filled stops the delete, unless it is the row being deleted.
            if (rigaNonSalvata != null && rigaNonSalvata != rigaCostoSelezionata)
            {
                return;
            }
            // true targets the Attesa side of the row.
            model.EliminaRiga(rigaCostoSelezionata, true);
        }
        /// <summary>
        /// Clears the Attesa outward-travel pair and its labels, so the pair can no longer block
        /// saving.
        /// </summary>
        public void Command_pulisciOrariViaggioAndataAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            rigaCostoSelezionata.InizioViaggioAndataAttesa = null;
            rigaCostoSelezionata.InizioViaggioAndataAttesaString = string.Empty;
            rigaCostoSelezionata.FineViaggioAndataAttesa = null;
            rigaCostoSelezionata.FineViaggioAndataAttesaString = string.Empty;
        }
        /// <summary>
        /// Clears the Attesa return-travel pair, values and labels together.
        /// </summary>
        public void Command_pulisciOrariViaggioRitornoAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            rigaCostoSelezionata.InizioViaggioRitornoAttesa = null;
            rigaCostoSelezionata.InizioViaggioRitornoAttesaString = string.Empty;
            rigaCostoSelezionata.FineViaggioRitornoAttesa = null;
            rigaCostoSelezionata.FineViaggioRitornoAttesaString = string.Empty;
        }
        /// <summary>
        /// Clears the Attesa morning pair.
        /// </summary>
        public void Command_pulisciOrariLavoroMattinaAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            rigaCostoSelezionata.InizioLavoroMattinaAttesa = null;
            rigaCostoSelezionata.InizioLavoroMattinaAttesaString = string.Empty;
            rigaCostoSelezionata.FineLavoroMattinaAttesa = null;
            rigaCostoSelezionata.FineLavoroMattinaAttesaString = string.Empty;
        }
        /// <summary>
        /// Clears the Attesa afternoon pair, emptying its label strings as well.
        /// </summary>
        public void Command_pulisciOrariLavoroPomeriggioAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            rigaCostoSelezionata.InizioLavoroPomeriggioAttesa = null;
            rigaCostoSelezionata.InizioLavoroPomeriggioAttesaString = string.Empty;
            rigaCostoSelezionata.FineLavoroPomeriggioAttesa = null;
            rigaCostoSelezionata.FineLavoroPomeriggioAttesaString = string.Empty;
        }
        /// <summary>
        /// Keypad entry for the Attesa kilometres; starts at 0 and, like the normal entry, closes
        /// only on a parsable value.
        /// </summary>
        public void Command_inserimentoChilometriAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpTastierinoNumericoView popUpT = new PopUpTastierinoNumericoView("0", true, false)
            {
                WidthRequest = 500,
                HeightRequest = 500
            };
            PopUpManager.OpenOldPopUp(popUpT);

            popUpT.Conferma += (sender1, e1) =>
            {

                if (decimal.TryParse(sender1 as string, out decimal qta))
                {
                    // Stored through the field, so the value lands on the row Command selected
                    // before the keypad opened.
                    this.rigaCostoSelezionata.ChilometriAttesa = qta;
                    PopUpManager.CloseOldPopUp();

                }
            };
        }
        /// <summary>
        /// Attesa outward-travel start; same steps as the normal outward start, and checked only
        /// against the Attesa outward end.
        /// </summary>
        public void Command_inserimentoInizioViaggioAndataAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(ivaOre: true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };

            PopUpManager.OpenOldPopUp(piov);

            piov.eventoOk += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                var ore = piov.model.ItemSelected1;
                var minuti = piov.model.ItemSelected2;
                string x = null;
                string y = null;
                if (ore != null)
                {
                    x = ore.Descrizione;
                }
                else
                {
                    x = "0";
                }
                if (minuti != null)
                {
                    y = minuti.Descrizione;
                }
                else
                {
                    y = "0";
                }
                // The Attesa time is built on the same row day as the normal times.
                DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                this.rigaCostoSelezionata.InizioViaggioAndataAttesa = d;
                // Formatted as HH:mm through the same culture round trip the normal labels use.
                this.rigaCostoSelezionata.InizioViaggioAndataAttesaString = DateTime.Parse(this.rigaCostoSelezionata.InizioViaggioAndataAttesa.ToString()).ToString("HH:mm");
                // Controllo ore fine e inizio
                if (this.rigaCostoSelezionata.InizioViaggioAndataAttesa > this.rigaCostoSelezionata.FineViaggioAndataAttesa && this.rigaCostoSelezionata.FineViaggioAndataAttesa != null)
                {
                    // Opens when the new start falls after an existing Attesa outward end; a null
                    // end never triggers it.
                    PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp);
                    pp.model.lbMessaggio = "Intervallo ore non valido";

                    // Closing clears the whole Attesa outward pair, both values and both labels.
                    pp.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioViaggioAndataAttesa = null;
                        this.rigaCostoSelezionata.InizioViaggioAndataAttesaString = string.Empty;
                        this.rigaCostoSelezionata.FineViaggioAndataAttesa = null;
                        this.rigaCostoSelezionata.FineViaggioAndataAttesaString = string.Empty;

                        PopUpManager.CloseOldPopUp();
                    };

                }

            };

            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };

        }
        /// <summary>
        /// Attesa outward-travel end; refuses while the Attesa outward start is unset.
        /// </summary>
        public void Command_inserimentoFineViaggioAndataAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // Besides a null start, a label equal to the literal text also counts as unset.
            if (this.rigaCostoSelezionata.InizioViaggioAndataAttesa == null || this.rigaCostoSelezionata.InizioViaggioAndataAttesaString == "01/01/0001 00:00:00")
            {
                PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };
                PopUpManager.OpenOldPopUp(pp);
                pp.model.lbMessaggio = "Inserire ora inizio viaggio andata!!";

                pp.eventoChiudi += (sender3, e3) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }
            else
            {
                PopUpInserimentoOreView piov = new PopUpInserimentoOreView(ivaOre: true)
                {
                    WidthRequest = 450,
                    HeightRequest = 450,
                };

                PopUpManager.OpenOldPopUp(piov);

                piov.eventoOk += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                    var ore = piov.model.ItemSelected1;
                    var minuti = piov.model.ItemSelected2;
                    string x = null;
                    string y = null;
                    if (ore != null)
                    {
                        x = ore.Descrizione;
                    }
                    else
                    {
                        x = "0";
                    }
                    if (minuti != null)
                    {
                        y = minuti.Descrizione;
                    }
                    else
                    {
                        y = "0";
                    }
                    // The end shares the start's day, so the check compares times of day.
                    DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                    this.rigaCostoSelezionata.FineViaggioAndataAttesa = d;
                    this.rigaCostoSelezionata.FineViaggioAndataAttesaString = DateTime.Parse(this.rigaCostoSelezionata.FineViaggioAndataAttesa.ToString()).ToString("HH:mm");
                    // Controllo ore fine e inizio
                    if (this.rigaCostoSelezionata.InizioViaggioAndataAttesa > this.rigaCostoSelezionata.FineViaggioAndataAttesa && this.rigaCostoSelezionata.FineViaggioAndataAttesa != null)
                    {

                        // Fires when the stored start is later than the new end; equal times pass.
                        PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                        {
                            WidthRequest = 300,
                            HeightRequest = 300,
                        };
                        PopUpManager.OpenOldPopUp(pp);
                        pp.model.lbMessaggio = "Intervallo ore non valido";

                        // Only the Attesa outward end is cleared.
                        pp.eventoChiudi += (sender3, e3) =>
                        {

                            this.rigaCostoSelezionata.FineViaggioAndataAttesa = null;
                            this.rigaCostoSelezionata.FineViaggioAndataAttesaString = string.Empty;

                            PopUpManager.CloseOldPopUp();
                        };

                    }

                };

                piov.eventoChiudi += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }

        }
        /// <summary>
        /// Attesa return-travel start, checked against the Attesa return end and against the Attesa
        /// afternoon end; both popups can open for one entry.
        /// </summary>
        public void Command_inserimentoInizioViaggioRitornoAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(ivaOre: true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };

            PopUpManager.OpenOldPopUp(piov);

            piov.eventoOk += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                var ore = piov.model.ItemSelected1;
                var minuti = piov.model.ItemSelected2;
                string x = null;
                string y = null;
                if (ore != null)
                {
                    x = ore.Descrizione;
                }
                else
                {
                    x = "0";
                }
                if (minuti != null)
                {
                    y = minuti.Descrizione;
                }
                else
                {
                    y = "0";
                }
                // Same day-plus-picked-time construction as everywhere in this view.
                DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                this.rigaCostoSelezionata.InizioViaggioRitornoAttesa = d;
                this.rigaCostoSelezionata.InizioViaggioRitornoAttesaString = DateTime.Parse(this.rigaCostoSelezionata.InizioViaggioRitornoAttesa.ToString()).ToString("HH:mm");
                // Controllo ore fine e inizio
                if (this.rigaCostoSelezionata.InizioViaggioRitornoAttesa > this.rigaCostoSelezionata.FineViaggioRitornoAttesa && this.rigaCostoSelezionata.FineViaggioRitornoAttesa != null)
                {
                    // Opens when the new return start falls after an existing Attesa return end.
                    PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp);
                    pp.model.lbMessaggio = "Intervallo ore non valido";

                    pp.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioViaggioRitornoAttesa = null;
                        this.rigaCostoSelezionata.InizioViaggioRitornoAttesaString = string.Empty;
                        this.rigaCostoSelezionata.FineViaggioRitornoAttesa = null;
                        this.rigaCostoSelezionata.FineViaggioRitornoAttesaString = string.Empty;

                        PopUpManager.CloseOldPopUp();
                    };

                }

                // Controllo ore inizio viaggio ritorno e FINE lavoro pomeriggio
                if (this.rigaCostoSelezionata.InizioViaggioRitornoAttesa < this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa && this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa != null)
                {
                    // With FineLavoroPomeriggioAttesa at 17:00, a return start of 16:30 trips this
                    // check; the Attesa times are compared only with other Attesa times.
                    PopUpMessaggioErroreView pp1 = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp1);
                    pp1.model.lbMessaggio = "Intervallo ore non valido, inizio viaggio di ritorno minore dell'orario di fine lavoro.";

                    // Clears the whole Attesa return pair, the same members the first check
                    // clears.
                    pp1.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioViaggioRitornoAttesa = null;
                        this.rigaCostoSelezionata.InizioViaggioRitornoAttesaString = string.Empty;
                        this.rigaCostoSelezionata.FineViaggioRitornoAttesa = null;
                        this.rigaCostoSelezionata.FineViaggioRitornoAttesaString = string.Empty;

                        PopUpManager.CloseOldPopUp();
                    };

                }

            };

            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };

        }
        /// <summary>
        /// Attesa return-travel end; needs the Attesa return start first.
        /// </summary>
        public void Command_inserimentoFineViaggioRitornoAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // No Attesa return start means only the message popup opens.
            if (this.rigaCostoSelezionata.InizioViaggioRitornoAttesa == null || this.rigaCostoSelezionata.InizioViaggioRitornoAttesaString == "01/01/0001 00:00:00")
            {
                PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };
                PopUpManager.OpenOldPopUp(pp);
                pp.model.lbMessaggio = "Inserire ora inizio viaggio ritorno!!";

                pp.eventoChiudi += (sender3, e3) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }
            else
            {
                PopUpInserimentoOreView piov = new PopUpInserimentoOreView(ivaOre: true)
                {
                    WidthRequest = 450,
                    HeightRequest = 450,
                };

                PopUpManager.OpenOldPopUp(piov);

                piov.eventoOk += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                    var ore = piov.model.ItemSelected1;
                    var minuti = piov.model.ItemSelected2;
                    string x = null;
                    string y = null;
                    if (ore != null)
                    {
                        x = ore.Descrizione;
                    }
                    else
                    {
                        x = "0";
                    }
                    if (minuti != null)
                    {
                        y = minuti.Descrizione;
                    }
                    else
                    {
                        y = "0";
                    }
                    // Placed on the row's day so the end compares with the start by time of day.
                    DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                    this.rigaCostoSelezionata.FineViaggioRitornoAttesa = d;
                    this.rigaCostoSelezionata.FineViaggioRitornoAttesaString = DateTime.Parse(this.rigaCostoSelezionata.FineViaggioRitornoAttesa.ToString()).ToString("HH:mm");
                    // Controllo ore fine e inizio
                    if (this.rigaCostoSelezionata.FineViaggioRitornoAttesa < this.rigaCostoSelezionata.InizioViaggioRitornoAttesa && this.rigaCostoSelezionata.InizioViaggioRitornoAttesa != null)
                    {

                        // Fires when the new end is earlier than the stored start; equal times
                        // pass.
                        PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                        {
                            WidthRequest = 300,
                            HeightRequest = 300,
                        };
                        PopUpManager.OpenOldPopUp(pp);
                        pp.model.lbMessaggio = "Intervallo ore non valido";

                        // Only the Attesa return end is cleared.
                        pp.eventoChiudi += (sender3, e3) =>
                        {

                            this.rigaCostoSelezionata.FineViaggioRitornoAttesa = null;
                            this.rigaCostoSelezionata.FineViaggioRitornoAttesaString = string.Empty;

                            PopUpManager.CloseOldPopUp();
                        };

                    }

                };

                piov.eventoChiudi += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }

        }
        /// <summary>
        /// Attesa morning start, checked against its own end and against the Attesa outward end,
        /// with the same picker arguments as the normal morning start.
        /// </summary>
        public void Command_inserimentoInizioLavoroMattinaAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(true, false, false)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };

            PopUpManager.OpenOldPopUp(piov);

            piov.eventoOk += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                var ore = piov.model.ItemSelected1;
                var minuti = piov.model.ItemSelected2;
                string x = null;
                string y = null;
                if (ore != null)
                {
                    x = ore.Descrizione;
                }
                else
                {
                    x = "0";
                }
                if (minuti != null)
                {
                    y = minuti.Descrizione;
                }
                else
                {
                    y = "0";
                }
                // The morning hour and minute are combined with the row's day.
                DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                this.rigaCostoSelezionata.InizioLavoroMattinaAttesa = d;
                this.rigaCostoSelezionata.InizioLavoroMattinaAttesaString = DateTime.Parse(this.rigaCostoSelezionata.InizioLavoroMattinaAttesa.ToString()).ToString("HH:mm");
                // Controllo ore fine e inizio
                if (this.rigaCostoSelezionata.InizioLavoroMattinaAttesa > this.rigaCostoSelezionata.FineLavoroMattinaAttesa && this.rigaCostoSelezionata.FineLavoroMattinaAttesa != null)
                {


                    // Opens when the new start falls after an existing Attesa morning end.
                    PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp);
                    pp.model.lbMessaggio = "Intervallo ore non valido";

                    pp.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioLavoroMattinaAttesa = null;
                        this.rigaCostoSelezionata.InizioLavoroMattinaAttesaString = string.Empty;
                        this.rigaCostoSelezionata.FineLavoroMattinaAttesa = null;
                        this.rigaCostoSelezionata.FineLavoroMattinaAttesaString = string.Empty;

                        PopUpManager.CloseOldPopUp();
                    };

                }

                // Controllo ore inizio lavoro mattina e fine viaggio andata
                if (this.rigaCostoSelezionata.InizioLavoroMattinaAttesa < this.rigaCostoSelezionata.FineViaggioAndataAttesa && this.rigaCostoSelezionata.FineViaggioAndataAttesa != null)
                {
                    // With FineViaggioAndataAttesa at 08:45, a start of 08:30 trips this check.
                    PopUpMessaggioErroreView pp1 = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp1);
                    pp1.model.lbMessaggio = "Intervallo ore non valido, inizio orario lavoro minore dell'orario di fine viaggio.";

                    // Closing empties the Attesa morning pair.
                    pp1.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioLavoroMattinaAttesa = null;
                        this.rigaCostoSelezionata.InizioLavoroMattinaAttesaString = string.Empty;
                        this.rigaCostoSelezionata.FineLavoroMattinaAttesa = null;
                        this.rigaCostoSelezionata.FineLavoroMattinaAttesaString = string.Empty;

                        PopUpManager.CloseOldPopUp();
                    };

                }

            };

            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }
        /// <summary>
        /// Attesa morning end; needs the Attesa morning start.
        /// </summary>
        public void Command_inserimentoFineLavoroMattinaAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // The start is read from the field the selection step set.
            if (this.rigaCostoSelezionata.InizioLavoroMattinaAttesa == null || this.rigaCostoSelezionata.InizioLavoroMattinaAttesaString == "01/01/0001 00:00:00")
            {
                PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };
                PopUpManager.OpenOldPopUp(pp);
                pp.model.lbMessaggio = "Inserire ora inizio lavoro mattina!!";

                pp.eventoChiudi += (sender3, e3) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }
            else
            {
                PopUpInserimentoOreView piov = new PopUpInserimentoOreView(true, false, false)
                {
                    WidthRequest = 450,
                    HeightRequest = 450,
                };

                PopUpManager.OpenOldPopUp(piov);

                piov.eventoOk += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                    var ore = piov.model.ItemSelected1;
                    var minuti = piov.model.ItemSelected2;
                    string x = null;
                    string y = null;
                    if (ore != null)
                    {
                        x = ore.Descrizione;
                    }
                    else
                    {
                        x = "0";
                    }
                    if (minuti != null)
                    {
                        y = minuti.Descrizione;
                    }
                    else
                    {
                        y = "0";
                    }
                    // The end sits on the row's day like the start.
                    DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                    this.rigaCostoSelezionata.FineLavoroMattinaAttesa = d;
                    this.rigaCostoSelezionata.FineLavoroMattinaAttesaString = DateTime.Parse(this.rigaCostoSelezionata.FineLavoroMattinaAttesa.ToString()).ToString("HH:mm");
                    // Controllo ore fine e inizio
                    if (this.rigaCostoSelezionata.FineLavoroMattinaAttesa < this.rigaCostoSelezionata.InizioLavoroMattinaAttesa && this.rigaCostoSelezionata.InizioLavoroMattinaAttesa != null)
                    {

                        // Fires when the new end is earlier than the Attesa morning start.
                        PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                        {
                            WidthRequest = 300,
                            HeightRequest = 300,
                        };
                        PopUpManager.OpenOldPopUp(pp);
                        pp.model.lbMessaggio = "Intervallo ore non valido";

                        // Only the Attesa morning end is cleared.
                        pp.eventoChiudi += (sender3, e3) =>
                        {

                            this.rigaCostoSelezionata.FineLavoroMattinaAttesa = null;
                            this.rigaCostoSelezionata.FineLavoroMattinaAttesaString = string.Empty;

                            PopUpManager.CloseOldPopUp();
                        };

                    }
                };

                piov.eventoChiudi += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }

        }
        /// <summary>
        /// Attesa afternoon start, checked against its own end and against the Attesa morning end.
        /// </summary>
        public void Command_inserimentoInizioLavoroPomeriggioAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false, true)
            {
                WidthRequest = 450,
                HeightRequest = 450,
            };

            PopUpManager.OpenOldPopUp(piov);

            piov.eventoOk += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                var ore = piov.model.ItemSelected1;
                var minuti = piov.model.ItemSelected2;
                string x = null;
                string y = null;
                if (ore != null)
                {
                    x = ore.Descrizione;
                }
                else
                {
                    x = "0";
                }
                if (minuti != null)
                {
                    y = minuti.Descrizione;
                }
                else
                {
                    y = "0";
                }
                // The afternoon time is built on the row's day with zero seconds.
                DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesa = d;
                this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesaString = DateTime.Parse(this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesa.ToString()).ToString("HH:mm");
                // Controllo ore fine e inizio
                if (this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesa > this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa && this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa != null)
                {
                    // Opens when the new start falls after an existing Attesa afternoon end.
                    PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp);
                    pp.model.lbMessaggio = "Intervallo ore non valido";

                    pp.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesa = null;
                        this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesaString = string.Empty;
                        this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa = null;
                        this.rigaCostoSelezionata.FineLavoroPomeriggioAttesaString = string.Empty;

                        PopUpManager.CloseOldPopUp();
                    };

                }

                // Controllo ore inizio lavoro pomeriggio e fine lavoro della mattina
                if (this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesa < this.rigaCostoSelezionata.FineLavoroMattinaAttesa && this.rigaCostoSelezionata.FineLavoroMattinaAttesa != null)
                {
                    // With the Attesa morning end at 12:30, a start of 12:00 opens this popup; on
                    // close the whole Attesa afternoon pair is emptied.
                    PopUpMessaggioErroreView pp1 = new PopUpMessaggioErroreView
                    {
                        WidthRequest = 300,
                        HeightRequest = 300,
                    };
                    PopUpManager.OpenOldPopUp(pp1);
                    pp1.model.lbMessaggio = "Intervallo ore non valido, inizio orario lavoro pomeriggio minore della fine dell'orario di lavoro della mattina.";

                    pp1.eventoChiudi += (sender3, e3) =>
                    {
                        this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesa = null;
                        this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesaString = string.Empty;
                        this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa = null;
                        this.rigaCostoSelezionata.FineLavoroPomeriggioAttesaString = string.Empty;

                        PopUpManager.CloseOldPopUp();
                    };

                }


            };

            piov.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };

        }
        /// <summary>
        /// Attesa afternoon end; needs the Attesa afternoon start.
        /// </summary>
        public void Command_inserimentoFineLavoroPomeriggioAttesa(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            // No Attesa afternoon start, no picker.
            if (this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesa == null || this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesaString == "01/01/0001 00:00:00")
            {
                PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                {
                    WidthRequest = 300,
                    HeightRequest = 300,
                };
                PopUpManager.OpenOldPopUp(pp);
                pp.model.lbMessaggio = "Inserire ora inizio lavoro pomeriggio!!";

                pp.eventoChiudi += (sender3, e3) =>
                {

                    PopUpManager.CloseOldPopUp();
                };
            }
            else
            {
                PopUpInserimentoOreView piov = new PopUpInserimentoOreView(false, true)
                {
                    WidthRequest = 450,
                    HeightRequest = 450,
                };

                PopUpManager.OpenOldPopUp(piov);

                piov.eventoOk += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                    var ore = piov.model.ItemSelected1;
                    var minuti = piov.model.ItemSelected2;
                    string x = null;
                    string y = null;
                    if (ore != null)
                    {
                        x = ore.Descrizione;
                    }
                    else
                    {
                        x = "0";
                    }
                    if (minuti != null)
                    {
                        y = minuti.Descrizione;
                    }
                    else
                    {
                        y = "0";
                    }
                    // The end shares the start's day.
                    DateTime d = new DateTime(rigaCostoSelezionata.ElementoComplessoCosti.Data.Year, rigaCostoSelezionata.ElementoComplessoCosti.Data.Month, rigaCostoSelezionata.ElementoComplessoCosti.Data.Day, int.Parse(x), int.Parse(y), 0);
                    this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa = d;
                    this.rigaCostoSelezionata.FineLavoroPomeriggioAttesaString = DateTime.Parse(this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa.ToString()).ToString("HH:mm");
                    // Controllo ore fine e inizio
                    if (this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa < this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesa && this.rigaCostoSelezionata.InizioLavoroPomeriggioAttesa != null)
                    {


                        // Fires when the new end is earlier than the stored Attesa afternoon
                        // start.
                        PopUpMessaggioErroreView pp = new PopUpMessaggioErroreView
                        {
                            WidthRequest = 300,
                            HeightRequest = 300,
                        };
                        PopUpManager.OpenOldPopUp(pp);
                        pp.model.lbMessaggio = "Intervallo ore non valido";

                        // Only the Attesa afternoon end is cleared.
                        pp.eventoChiudi += (sender3, e3) =>
                        {

                            this.rigaCostoSelezionata.FineLavoroPomeriggioAttesa = null;
                            this.rigaCostoSelezionata.FineLavoroPomeriggioAttesaString = string.Empty;

                            PopUpManager.CloseOldPopUp();
                        };

                    }

                };

                piov.eventoChiudi += (sender1, e1) =>
                {
                    PopUpManager.CloseOldPopUp();
                };
            }


        }
        /// <summary>
        /// Attesa lunch switch: on keeps the amount, off clears ValPranzoAttesa; no amount popup.
        /// </summary>
        public void Command_SwitchPranzoAttesa_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsPranzoONAttesa)
            {
                rigaCostoSelezionata.IsPranzoONAttesa = true;
            }
            else
            {
                rigaCostoSelezionata.IsPranzoONAttesa = false;
                this.rigaCostoSelezionata.ValPranzoAttesa = null;
            }
        }
        /// <summary>
        /// Attesa dinner switch; off clears ValCenaAttesa through the field.
        /// </summary>
        public void Command_SwitchCenaAttesa_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsCenaONAttesa)
            {
                rigaCostoSelezionata.IsCenaONAttesa = true;
            }
            else
            {
                rigaCostoSelezionata.IsCenaONAttesa = false;
                this.rigaCostoSelezionata.ValCenaAttesa = null;
            }
        }
        /// <summary>
        /// Attesa lodging switch; off clears ValPernottoAttesa.
        /// </summary>
        public void Command_SwitchPernottoAttesa_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsPernottoONAttesa)
            {
                rigaCostoSelezionata.IsPernottoONAttesa = true;
            }
            else
            {
                rigaCostoSelezionata.IsPernottoONAttesa = false;
                this.rigaCostoSelezionata.ValPernottoAttesa = null;
            }
        }
        /// <summary>
        /// Attesa flight switch: on opens the keypad prefilled with ValVoloAttesa, off clears it.
        /// </summary>
        public void Command_SwitchVoloAttesa_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsVoloONAttesa)
            {
                rigaCostoSelezionata.IsVoloONAttesa = true;

                var k = (decimal?)this.rigaCostoSelezionata.ValVoloAttesa;
                PopUpTastierinoNumericoView popUpT = new PopUpTastierinoNumericoView(k.ToString(), true, false)
                {
                    WidthRequest = 500,
                    HeightRequest = 500
                };
                PopUpManager.OpenOldPopUp(popUpT);

                popUpT.Conferma += (sender1, e1) =>
                {
                    // Only a value that parses under the current culture is stored and closes the
                    // keypad.
                    if (decimal.TryParse(sender1 as string, out decimal qta))
                    {
                        this.rigaCostoSelezionata.ValVoloAttesa = qta;
                        PopUpManager.CloseOldPopUp();

                    }
                };
            }
            else
            {
                rigaCostoSelezionata.IsVoloONAttesa = false;
                this.rigaCostoSelezionata.ValVoloAttesa = null;
            }
        }
        /// <summary>
        /// Attesa rental switch; same flow as the Attesa flight switch, working on
        /// ValNoleggioAttesa.
        /// </summary>
        public void Command_SwitchNoleggioAttesa_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsNoleggioONAttesa)
            {
                rigaCostoSelezionata.IsNoleggioONAttesa = true;

                var k = (decimal?)this.rigaCostoSelezionata.ValNoleggioAttesa;
                PopUpTastierinoNumericoView popUpT = new PopUpTastierinoNumericoView(k.ToString(), true, false)
                {
                    WidthRequest = 500,
                    HeightRequest = 500
                };
                PopUpManager.OpenOldPopUp(popUpT);

                popUpT.Conferma += (sender1, e1) =>
                {
                    if (decimal.TryParse(sender1 as string, out decimal qta))
                    {
                        this.rigaCostoSelezionata.ValNoleggioAttesa = qta;
                        PopUpManager.CloseOldPopUp();
                    }
                };
            }
            else
            {
                rigaCostoSelezionata.IsNoleggioONAttesa = false;
                this.rigaCostoSelezionata.ValNoleggioAttesa = null;
            }
        }
        /// <summary>
        /// Attesa miscellaneous switch; same flow, working on ValVarieAttesa.
        /// </summary>
        public void Command_SwitchVarieAttesa_Clicked(NuovaGesioneCostiCellModel rigaCostoSelezionata)
        {
            if (!intervento.IsEditabile)
            {
                return;
            }

            if (rigaCostoSelezionata.IsVarieONAttesa)
            {
                rigaCostoSelezionata.IsVarieONAttesa = true;

                var k = (decimal?)this.rigaCostoSelezionata.ValVarieAttesa;
                PopUpTastierinoNumericoView popUpT = new PopUpTastierinoNumericoView(k.ToString(), true, false)
                {
                    WidthRequest = 500,
                    HeightRequest = 500
                };
                PopUpManager.OpenOldPopUp(popUpT);

                popUpT.Conferma += (sender1, e1) =>
                {
                    if (decimal.TryParse(sender1 as string, out decimal qta))
                    {
                        this.rigaCostoSelezionata.ValVarieAttesa = qta;
                        PopUpManager.CloseOldPopUp();
                    }
                };
            }
            else
            {
                rigaCostoSelezionata.IsVarieONAttesa = false;
                this.rigaCostoSelezionata.ValVarieAttesa = null;
            }
        }

        #endregion
        #region Eventi

        /// <summary>
        /// Edits the start of the range through a calendar opened at the planned start date, and
        /// only after a save has unlocked the pickers. An accepted date updates DaDataSel, the
        /// start label and the intervention's DataInizioPianificazioneModificata, which is then
        /// written through InsertOrUpdateIntervento.
        /// </summary>
        public void DataInseritaInizioInt_Clicked(object sender, EventArgs e)
        {
            if (!model.isCheckDateValoriInserite)
            {
                return;
            }

            PopUpCalendario popUp = new PopUpCalendario("Data inizio", model.intervento.DataInzizioPianificazione, false)
            {
                WidthRequest = 650,
                HeightRequest = 580
            };

            PopUpManager.OpenOldPopUp(popUp);

            popUp.ClickedOk += delegate (object senderP, EventArgs eP)
            {
                // The end label is parsed under the current culture. A start later than that end
                // opens a message popup and returns before the calendar's close call, so the
                // calendar is not closed on this path.
                if ((DateTime)senderP > DateTime.Parse(model.DatePrevisteFinale))
                {
                    PopUpMessaggioView pp = new PopUpMessaggioView(false, "ErroreSelDataDoc")
                    {
                        WidthRequest = 450,
                        HeightRequest = 250,
                    };

                    PopUpManager.OpenOldPopUp(pp);

                    pp.Conferma += (sender3, e3) =>
                    {
                        PopUpManager.CloseOldPopUp();
                    };

                    return;
                }

                // The setter raises DaDataSelected with the new date before the label is
                // rewritten.
                DaDataSel = (DateTime)senderP;
                // In a custom format the slashes become the culture's date separator, and the
                // later DateTime.Parse calls read the label back under that same culture.
                model.DatePrevisteIniziale = string.Format("{0:dd/MM/yyyy}", DaDataSel);

                // The new object is replaced at once by the view's intervento reference, so the
                // modified date lands on the intervention this view holds.
                // InsertOrUpdateIntervento receives that reference by ref, and any replacement it
                // makes changes only the local variable.
                InterventoAssTec intervAssTec = new InterventoAssTec();
                intervAssTec = intervento;
                intervAssTec.DataInizioPianificazioneModificata = DaDataSel;

                GestioneAssistenzaTecnica.InsertOrUpdateIntervento(Ambiente.ambienteCorrente, ref intervAssTec);



                // The calendar closes only after the write.
                PopUpManager.CloseOldPopUp();

            };

            popUp.ClickedChiudi += delegate (object senderP, EventArgs eP)
            {
                PopUpManager.CloseOldPopUp();
            };

        }
        /// <summary>
        /// Edits the end of the range: the date must not be before the start label and must have
        /// the same month number as the start. An accepted date updates ADataSel, the end label and
        /// DataFinePianificazioneModificata before the write.
        /// </summary>
        public void DataInseritaFineInt_Clicked(object sender, EventArgs e)
        {
            if (!model.isCheckDateValoriInserite)
            {
                return;
            }

            PopUpCalendario popUp = new PopUpCalendario("Data fine", model.intervento.DataFinePianificazione, false)
            {
                WidthRequest = 650,
                HeightRequest = 580
            };

            PopUpManager.OpenOldPopUp(popUp);

            popUp.ClickedOk += delegate (object senderP, EventArgs eP)
            {
                // An end earlier than the parsed start label is refused with a message popup, and
                // the calendar stays open.
                if ((DateTime)senderP < DateTime.Parse(model.DatePrevisteIniziale))
                {
                    PopUpMessaggioView pp = new PopUpMessaggioView(false, "ErroreSelDataDoc")
                    {
                        WidthRequest = 450,
                        HeightRequest = 250,
                    };

                    PopUpManager.OpenOldPopUp(pp);

                    pp.Conferma += (sender3, e3) =>
                    {
                        PopUpManager.CloseOldPopUp();
                    };

                    return;
                }

                // Only the Month components are compared: a start in month 3 with an end in month
                // 4 is refused with the message about the following month.
                if (((DateTime)senderP).Month != DateTime.Parse(model.DatePrevisteIniziale).Month)
                {
                    PopUpMessaggioView pp = new PopUpMessaggioView(false, "Attenzione", "Impossibile inserire la data di fine intervento nel mese successivo.", "Ok", "Ok")
                    {
                        WidthRequest = 450,
                        HeightRequest = 250,
                    };

                    PopUpManager.OpenOldPopUp(pp);

                    pp.Conferma += (sender3, e3) =>
                    {
                        PopUpManager.CloseOldPopUp();
                    };

                    return;
                }

                // ADataSelected fires with the new date before the label is rewritten.
                ADataSel = (DateTime)senderP;
                model.DatePrevisteFinale = string.Format("{0:dd/MM/yyyy}", ADataSel);

                InterventoAssTec intervAssTec = new InterventoAssTec();
                intervAssTec = intervento;
                // As in the start handler, the modified end date is set on the view's intervention
                // before the write.
                intervAssTec.DataFinePianificazioneModificata = ADataSel;

                GestioneAssistenzaTecnica.InsertOrUpdateIntervento(Ambiente.ambienteCorrente, ref intervAssTec);



                PopUpManager.CloseOldPopUp();
            };

            popUp.ClickedChiudi += delegate (object senderP, EventArgs eP)
            {
                PopUpManager.CloseOldPopUp();
            };
        }
        /// <summary>
        /// Leaves isCheckDateValoriInserite as it is and copies it into IsCercaVisibile, so true
        /// shows Cerca and false hides it; the button text is "Modifica date" in both cases.
        /// </summary>
        public void CheckDateInserite_Clicked(object sender, EventArgs e)
        {
            if (model.isCheckDateValoriInserite)
            {
                model.isCheckDateValoriInserite = true;
                model.IsCercaVisibile = true;
                model.checkDateText = "Modifica date";

            }
            else
            {
                if (!model.isCheckDateValoriInserite)
                {
                    model.isCheckDateValoriInserite = false;
                    model.IsCercaVisibile = false;
                    model.checkDateText = "Modifica date";

                }
            }
        }
        /// <summary>
        /// When isCheckData is on, opens a calendar at today's date and shows the picked date in
        /// lbAbilitaSelezioneData; when off, empties that label. dataSelezionata changes only when
        /// the calendar is confirmed.
        /// </summary>
        public void CheckData_Clicked(object sender, EventArgs e)
        {
            if (model.isCheckData)
            {
                model.isCheckData = true;

                PopUpCalendario popUp = new PopUpCalendario("Selezionare data", DateTime.Today, false)
                {
                    WidthRequest = 650,
                    HeightRequest = 580
                };

                PopUpManager.OpenOldPopUp(popUp);

                popUp.ClickedOk += delegate (object senderP, EventArgs eP)
                {
                    // The setter raises dataSelected with the picked date before the label is
                    // updated.
                    dataSelezionata = (DateTime)senderP;
                    // Formatted dd/MM/yyyy with the culture's date separator, like the range
                    // labels.
                    model.lbAbilitaSelezioneData = string.Format("{0:dd/MM/yyyy}", dataSelezionata);

                    PopUpManager.CloseOldPopUp();
                };

                popUp.ClickedChiudi += delegate (object senderP, EventArgs eP)
                {
                    PopUpManager.CloseOldPopUp();
                };
            }
            else
            {
                if (!model.isCheckData)
                {
                    model.isCheckData = false;
                    model.lbAbilitaSelezioneData = string.Empty;
                }
            }
        }

        #endregion
        #region ColoreBottone

        /// <summary>
        /// Recomputes isListaCostiVuota by scanning every listed row. Each row overwrites the flag,
        /// so the value left is the verdict for the last row, and an empty list leaves the flag as
        /// it was.
        /// </summary>
        public void SetColoreBottone()
        {
            foreach (var item in model.ListViewItemsFilter)
            {
                // A row counts as filled when the first group holds and an outward end, afternoon
                // start or afternoon end label is also present. In the first group && binds
                // tighter than ||, pairing each != 0 with its != null; for a null amount the
                // lifted != 0 is true, so the null test excludes it. Only Chilometri at 5 gives
                // false for the second group, so the flag is set true; an afternoon start of
                // "14:00" satisfies both groups, so it is set false.
                if ((item.Chilometri != null ||
                    item.ValPranzo != 0 && item.ValPranzo != null ||
                    item.ValVolo != 0 && item.ValVolo != null ||
                    item.ValCena != 0 && item.ValCena != null ||
                    item.ValVarie != 0 && item.ValVarie != null ||
                    item.ValPernotto != 0 && item.ValPernotto != null ||
                    item.ValNoleggio != 0 && item.ValNoleggio != null ||
                    !string.IsNullOrEmpty(item.InizioLavoroMattinaString) ||
                    !string.IsNullOrEmpty(item.FineLavoroMattinaString) ||
                    !string.IsNullOrEmpty(item.InizioLavoroPomeriggioString) ||
                    !string.IsNullOrEmpty(item.FineLavoroPomeriggioString) ||
                    !string.IsNullOrEmpty(item.InizioViaggioAndataString)) &&
                    (!string.IsNullOrEmpty(item.FineViaggioAndataString) ||
                    !string.IsNullOrEmpty(item.InizioLavoroPomeriggioString) ||
                    !string.IsNullOrEmpty(item.FineLavoroPomeriggioString)))
                {
                    isListaCostiVuota = false;
                }
                else
                {
                    isListaCostiVuota = true;
                }

            }
        }

        #endregion
        #region SalvaVis
        /// <summary>
        /// Copies IsEditabile into isSalvaVisibile, which the Salva button's IsVisible is bound to,
        /// so a non-editable intervention has no visible save button.
        /// </summary>
        public void SetSalvaVisibile()
        {

            if (!intervento.IsEditabile)
            {
                model.isSalvaVisibile = false;
            }
            else
            {
                model.isSalvaVisibile = true;
            }
        }
        #endregion
    }
}

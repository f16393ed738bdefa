/*
 * Builds a scrolling filter panel with four date ranges, Documenti, Scadenza, Maturazione and
 * Liquidazione. Each range is kept both as nullable DateTime properties on the view and as
 * dd/MM/yyyy text on the bound model. Each range has a preset loader run once from the
 * constructor, a period-type picker that turns a CoppiaValori code into start and end dates, two
 * calendar pickers that refuse a start after the end or an end before the start, and a switch
 * handler that enables the range or clears it to null. Every setter of the eight date properties
 * raises its own event. The single listaTipiPeriodo field is rebuilt by every loader, and the
 * pickers match the model's selection against it by code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DLToolkit.Forms.Controls;
using Xamarin.Forms;
using Login.BraneLio;
using Login.BraneLio.Entity;
namespace BraneLio.Forms
{
    public partial class PeriodoFiltroProvvigioniView: ContentView,IIdentity
    {
        /// <summary>
        /// Returns a fixed literal for the IIdentity contract; renaming the class does not change
        /// it.
        /// </summary>
        public string MyMBId { get { return "PeriodoFiltroProvvigioniView"; } }
        /// <summary>
        /// Created in the constructor with a reference back to this view and then set as the
        /// BindingContext. It holds the selected period types, the date texts and the switch and
        /// enable flags, while the raw dates live in the properties below.
        /// </summary>
        public PeriodoFiltroProvvigioniModel model { get; set; }
        DateTime? _DaDataSelDocumenti;
        public event EventHandler DaDataSelectedDocumenti;
        /// <summary>
        /// Start of the Documenti range; it becomes null when its switch is turned off. The setter
        /// raises DaDataSelectedDocumenti on every assignment, even when the value is unchanged or
        /// null. It passes the new value boxed as the sender and null as EventArgs, so handlers
        /// must cast sender to DateTime? rather than read e.
        /// </summary>
        public DateTime? DaDataSelDocumenti
        {
            get { return _DaDataSelDocumenti; }
            set
            {
                _DaDataSelDocumenti = value;
                // The null check skips raising when nothing is subscribed, because invoking a null
                // delegate would throw.
                if (DaDataSelectedDocumenti != null)
                    DaDataSelectedDocumenti(value, null);
            }
        }
        DateTime? _ADataSelDocumenti;
        public event EventHandler ADataSelectedDocumenti;
        /// <summary>
        /// End of the Documenti range, raised the same way as the start. The preset codes set it to
        /// today's date at midnight; otherwise the end calendar sets it.
        /// </summary>
        public DateTime? ADataSelDocumenti
        {
            get { return _ADataSelDocumenti; }
            set
            {
                _ADataSelDocumenti = value;
                if (ADataSelectedDocumenti != null)
                    ADataSelectedDocumenti(value, null);
            }
        }

        /// <summary>
        /// The Scadenza, Maturazione and Liquidazione pairs below follow the same pattern: a
        /// backing field, an event, and a setter that raises the event with the value as sender on
        /// each assignment.
        /// </summary>
        DateTime? _DaDataSelScadenza;
        public event EventHandler DaDataSelectedScadenza;
        public DateTime? DaDataSelScadenza
        {
            get { return _DaDataSelScadenza; }
            set
            {
                _DaDataSelScadenza = value;
                if (DaDataSelectedScadenza != null)
                    DaDataSelectedScadenza(value, null);
            }
        }
        DateTime? _ADataSelScadenza;
        public event EventHandler ADataSelectedScadenza;
        /// <summary>
        /// The loader presets this to DateTime.Now including the time of day, unlike the Documenti
        /// end; only its dd/MM/yyyy text drops the time.
        /// </summary>
        public DateTime? ADataSelScadenza
        {
            get { return _ADataSelScadenza; }
            set
            {
                _ADataSelScadenza = value;
                if (ADataSelectedScadenza != null)
                    ADataSelectedScadenza(value, null);
            }
        }

        DateTime? _DaDataSelMaturazione;
        public event EventHandler DaDataSelectedMaturazione;
        public DateTime? DaDataSelMaturazione
        {
            get { return _DaDataSelMaturazione; }
            set
            {
                _DaDataSelMaturazione = value;
                if (DaDataSelectedMaturazione != null)
                    DaDataSelectedMaturazione(value, null);
            }
        }
        DateTime? _ADataSelMaturazione;
        public event EventHandler ADataSelectedMaturazione;
        /// <summary>
        /// Preset like ADataSelScadenza to DateTime.Now with its time; the period codes and the
        /// calendar later replace it.
        /// </summary>
        public DateTime? ADataSelMaturazione
        {
            get { return _ADataSelMaturazione; }
            set
            {
                _ADataSelMaturazione = value;
                if (ADataSelectedMaturazione != null)
                    ADataSelectedMaturazione(value, null);
            }
        }

        DateTime? _DaDataSelLiquidazione;
        public event EventHandler DaDataSelectedLiquidazione;
        public DateTime? DaDataSelLiquidazione
        {
            get { return _DaDataSelLiquidazione; }
            set
            {
                _DaDataSelLiquidazione = value;
                if (DaDataSelectedLiquidazione != null)
                    DaDataSelectedLiquidazione(value, null);
            }
        }
        DateTime? _ADataSelLiquidazione;
        public event EventHandler ADataSelectedLiquidazione;
        /// <summary>
        /// Same preset and raising rules as the other end dates; it is cleared to null by
        /// swDataLiquidazione_Cliked.
        /// </summary>
        public DateTime? ADataSelLiquidazione
        {
            get { return _ADataSelLiquidazione; }
            set
            {
                _ADataSelLiquidazione = value;
                if (ADataSelectedLiquidazione != null)
                    ADataSelectedLiquidazione(value, null);
            }
        }

        /// <summary>
        /// Day span read once from the environment parameters in the constructor. Each loader
        /// offers a longer period type only when the span reaches 30, 60, 90, 180 or 365.
        /// </summary>
        private Int32 NrGiorniXDocCliente;
        /// <summary>
        /// Shared by all four sections and replaced by each loader, so after construction it holds
        /// the list built by the Liquidazione loader. Every loader builds the same codes from the
        /// same NrGiorniXDocCliente, so the pickers still find the entry for any section's current
        /// code.
        /// </summary>
        List<CoppiaValori> listaTipiPeriodo;

        /// <summary>
        /// Order matters here. The day span must be read and the model created before the loaders
        /// run, because the loaders branch on the span and write to the model. The body is built
        /// and the binding context set before the loaders, so the presets are written to a model
        /// that is already bound.
        /// </summary>
        public PeriodoFiltroProvvigioniView()
        {
            NrGiorniXDocCliente = Ambiente.ambienteCorrente.ParametriDAL.NrGiorniXDocCliente;
            model = new PeriodoFiltroProvvigioniModel(this);

            ScrollView contentpage = new ScrollView()
            {
                Orientation = ScrollOrientation.Vertical,
                Padding=new Thickness(5,10,5,10)
            };
            // AddPageBody stacks the four range rows vertically inside a vertical ScrollView.
            contentpage.Content = AddPageBody();
            this.Content = contentpage;
            this.BindingContext = model;

            // Each loader replaces listaTipiPeriodo; Liquidazione runs last, so the pickers use
            // its list.
            CaricamentoDatiBasePeriodoDocumenti();
            CaricamentoDatiBasePeriodoScadenza();
            CaricamentoDatiBasePeriodoMaturazione();
            CaricamentoDatiBasePeriodoLiquidazione();

        }

        /// <summary>
        /// Stacks the four range rows in a fixed order with no spacing or padding; the outer
        /// ScrollView supplies the padding.
        /// </summary>
        private StackLayout AddPageBody()
        {
            StackLayout innerStack = new StackLayout() { Orientation = StackOrientation.Vertical,Spacing=0,Padding=0 };
            innerStack.Children.Add( RigaPeriodoDocumenti() );
            innerStack.Children.Add( RigaPeriodoScadenza() );
            innerStack.Children.Add( RigaPeriodoMaturazione() );
            innerStack.Children.Add( RigaPeriodoLiquidazione() );
            return innerStack;
        }

        #region DATE DOCUMENTO

        /// <summary>
        /// Builds the period-type list and presets the Documenti range to 1 January of the current
        /// year through today, with code "0", the switch on and the picker enabled. Codes "0" and
        /// "6" are always present, and "1" to "5" are added in that order as the span reaches 30,
        /// 60, 90, 180 and 365. A span of 90 gives 0, 6, 1, 2, 3; a span under 30 gives only 0, 6.
        /// </summary>
        private void CaricamentoDatiBasePeriodoDocumenti()
        {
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

            // Set before the texts below are formatted from them: the start is the first day of
            // the year at midnight, and the end is today's date without time.
            DaDataSelDocumenti = new DateTime(DateTime.Now.Year,1,1);
            ADataSelDocumenti = DateTime.Now.Date;

            // Code "0" is added unconditionally above, so this lookup never yields null.
            model.TipoPeriodoSelDocumenti = listaTipiPeriodo.Where(x => x.Codice == "0").FirstOrDefault();
            // String.Format takes "/" as the current culture's date separator, and the calendar
            // pickers parse the text back with ParseExact under the same culture, so the round
            // trip stays consistent.
            model.bDataInizioDocumenti_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelDocumenti);
            model.bDataFineDocumenti_Text = String.Format("{0:dd/MM/yyyy}", ADataSelDocumenti);

            // Unlike the other three sections, Documenti starts switched on, so its range is
            // active from the first display.
            model.DataDocumentoIsToggled = true;
            model.bPeriodoDocumentoEnable = true;
        }

        /// <summary>
        /// Opens the period-type picker with the current code preselected. The initial entry is
        /// looked up by Codice rather than by reference, because the Documenti selection came from
        /// an earlier list instance than the one listaTipiPeriodo now holds.
        /// </summary>
        private void SelezionePeriodoDocumenti(object sender, EventArgs e)
        {
            CoppiaValori coppiaIniziale = listaTipiPeriodo.Where(x => x.Codice == model.TipoPeriodoSelDocumenti.Codice).FirstOrDefault();
            PopUpGenericoView popUpStatoOrdine = new PopUpGenericoView(TranslateHelper.GetLabel(this, "TipoPeriodo"), coppiaIniziale, listaTipiPeriodo);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpStatoOrdine, 450, 450);
            // On OK the chosen pair becomes the model's selection and both dates are recomputed
            // from its code. The popup closes only after both texts have been rewritten.
            popUpStatoOrdine.eventoOk += (senderP, eP) =>
            {
                CoppiaValori CoppiaRitornata = senderP as CoppiaValori;
                model.TipoPeriodoSelDocumenti = CoppiaRitornata;
                // Day of month minus one; subtracting it from today lands on the first of the
                // current month. For example, on the 20th oggi is 19 and AddDays(-19) gives the
                // 1st.
                Int32 oggi = DateTime.Now.Day - 1;
                switch (model.TipoPeriodoSelDocumenti.Codice)
                {
                    // Code "0" runs from 1 January of the current year to today, the same range as
                    // the preset.
                    case "0":
                        DaDataSelDocumenti = new DateTime(DateTime.Now.Year, 1,1);
                        ADataSelDocumenti = DateTime.Now.Date;
                        break;
                    // Code "1" runs from the first of the current month to today. On the 1st, oggi
                    // is 0, so the start is today itself.
                    case "1":
                        DaDataSelDocumenti = DateTime.Now.AddDays(-oggi).Date;
                        ADataSelDocumenti = DateTime.Now.Date;
                        break;
                    // Days are removed before months, so the date is already the 1st when
                    // AddMonths runs and no month-length clamping can shift it. For example, on 20
                    // May, "2" gives 1 April, "3" gives 1 March, "4" gives 1 December and "5"
                    // gives 1 June of the previous year.
                    case "2":
                        DaDataSelDocumenti = DateTime.Now.AddDays(-oggi).AddMonths(-1).Date;
                        ADataSelDocumenti = DateTime.Now.Date;
                        break;
                    case "3":
                        DaDataSelDocumenti = DateTime.Now.AddDays(-oggi).AddMonths(-2).Date;
                        ADataSelDocumenti = DateTime.Now.Date;
                        break;
                    case "4":
                        DaDataSelDocumenti = DateTime.Now.AddDays(-oggi).AddMonths(-5).Date;
                        ADataSelDocumenti = DateTime.Now.Date;
                        break;
                    case "5":
                        DaDataSelDocumenti = DateTime.Now.AddDays(-oggi).AddMonths(-11).Date;
                        ADataSelDocumenti = DateTime.Now.Date;
                        break;
                    // Code "6" ignores oggi and starts one day before today.
                    case "6":
                        DaDataSelDocumenti = DateTime.Now.AddDays(-1).Date;
                        ADataSelDocumenti = DateTime.Now.Date;
                        break;
                    // An unknown code leaves both dates as they were; the texts below are still
                    // rewritten from them.
                    default:
                        break;
                }
                model.bDataInizioDocumenti_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelDocumenti);
                model.bDataFineDocumenti_Text = String.Format("{0:dd/MM/yyyy}", ADataSelDocumenti);

                pop.Close();
            };
            popUpStatoOrdine.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Opens the calendar seeded with the current start. It does nothing while the start is
        /// null, which is the case after the switch handler cleared it, until a period type is
        /// chosen again.
        /// </summary>
        public void MostraPopUpDataInizioDocumenti(object sender, EventArgs e)
        {
            string title = TranslateHelper.GetLabel(this, "DataInizio");
            if (DaDataSelDocumenti == null)
                return;
            PopUpCalendario popUpCalDataIni = new PopUpCalendario(title, DaDataSelDocumenti.Value, false);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpCalDataIni, 650, 580);
            popUpCalDataIni.ClickedOk += (senderP, eP) =>
            {
                // The picked start is checked against the end as shown in the model text, not
                // against ADataSelDocumenti. Equal dates pass, since the test is strictly greater.
                if ((DateTime)senderP > DateTime.ParseExact(model.bDataFineDocumenti_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    // For a start after the end, a message popup opens and the handler returns
                    // without closing the calendar, so the user can pick another date. Confirming
                    // closes only the message.
                    PopUpMessaggioView popUp = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(popUp, 450, 250);
                    popUp.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }

                // The setter raises DaDataSelectedDocumenti before the text is updated and the
                // calendar closed.
                DaDataSelDocumenti = (DateTime)senderP;
                model.bDataInizioDocumenti_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelDocumenti);
                pop.Close();
            };
            popUpCalDataIni.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Unlike the start picker, this has no null check and always opens the calendar on today
        /// rather than on the current end.
        /// </summary>
        public void MostraPopUpDataFineDocumenti(object sender, EventArgs e)
        {
            PopUpCalendario popUpCalDataFine = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataFine"), DateTime.Now, false);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpCalDataFine, 650, 580);
            popUpCalDataFine.ClickedOk += (senderP, eP) =>
            {
                // Mirror of the start check: an end strictly before the start text is refused and
                // the calendar stays open, while an end equal to the start is accepted.
                if ((DateTime)senderP < DateTime.ParseExact(model.bDataInizioDocumenti_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    PopUpMessaggioView popUp = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(popUp, 450, 250);
                    popUp.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }

                ADataSelDocumenti = (DateTime)senderP;
                model.bDataFineDocumenti_Text = String.Format("{0:dd/MM/yyyy}", ADataSelDocumenti);
                pop.Close();
            };
            popUpCalDataFine.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        #endregion


        #region DATE SCADENZA
        /// <summary>
        /// Builds the same list as the Documenti loader into the shared field. The preset differs:
        /// it runs from the first of the previous month to now, with the switch off and the picker
        /// disabled.
        /// </summary>
        private void CaricamentoDatiBasePeriodoScadenza()
        {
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


            // "2" is only added from 60 days up; below that the preset falls back to "0", since
            // the model's setter reads the value at once.
            model.TipoPeriodoSelScadenza = listaTipiPeriodo.Where(x => x.Codice == "2").FirstOrDefault() ?? listaTipiPeriodo.Where(x => x.Codice == "0").FirstOrDefault();
            // The month is read after going back one month, so the year follows too. On 10 January
            // the shift gives 10 December of the previous year, and the start becomes 1 December
            // of that year.
            DateTime dataAppo = DateTime.Now;
            dataAppo = dataAppo.AddMonths(-1);
            DaDataSelScadenza = new DateTime(dataAppo.Year, dataAppo.Month, 1);
            model.bDataInizioScadenza_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelScadenza);
            // DateTime.Now keeps the time of day in the property; only the text below is cut to
            // the date.
            ADataSelScadenza = DateTime.Now;
            model.bDataFineScadenza_Text = String.Format("{0:dd/MM/yyyy}", ADataSelScadenza);

            // The dates stay set even though the switch starts off; only swDataScadenza_Cliked
            // clears them to null.
            model.DataScadenzaIsToggled = false;
            model.bPeriodoScadenzaEnable = false;
        }

        /// <summary>
        /// Same flow as the Documenti picker, but it writes the Scadenza selection, dates and
        /// texts. The initial entry is again found by code in the shared list.
        /// </summary>
        private void SelezionePeriodoScadenza(object sender, EventArgs e)
        {
            CoppiaValori coppiaIniziale = listaTipiPeriodo.Where(x => x.Codice == model.TipoPeriodoSelScadenza.Codice).FirstOrDefault();
            PopUpGenericoView popUpStatoOrdine = new PopUpGenericoView(TranslateHelper.GetLabel(this, "TipoPeriodo"), coppiaIniziale, listaTipiPeriodo);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpStatoOrdine, 450, 450);
            popUpStatoOrdine.eventoOk += (senderP, eP) =>
            {
                CoppiaValori CoppiaRitornata = senderP as CoppiaValori;
                model.TipoPeriodoSelScadenza = CoppiaRitornata;
                // Same first-of-month offset as in the Documenti picker; it is computed once,
                // before the switch.
                Int32 oggi = DateTime.Now.Day - 1;
                switch (model.TipoPeriodoSelScadenza.Codice)
                {
                    case "0":
                        DaDataSelScadenza = new DateTime(DateTime.Now.Year, 1,1);
                        ADataSelScadenza = DateTime.Now.Date;
                        break;
                    case "1":
                        DaDataSelScadenza = DateTime.Now.AddDays(-oggi).Date;
                        ADataSelScadenza = DateTime.Now.Date;
                        break;
                    // Code "2" is also this section's usual preset. Its start matches the preset
                    // start, the first of the previous month, but here the end is today at
                    // midnight instead of now with its time.
                    case "2":
                        DaDataSelScadenza = DateTime.Now.AddDays(-oggi).AddMonths(-1).Date;
                        ADataSelScadenza = DateTime.Now.Date;
                        break;
                    case "3":
                        DaDataSelScadenza = DateTime.Now.AddDays(-oggi).AddMonths(-2).Date;
                        ADataSelScadenza = DateTime.Now.Date;
                        break;
                    case "4":
                        DaDataSelScadenza = DateTime.Now.AddDays(-oggi).AddMonths(-5).Date;
                        ADataSelScadenza = DateTime.Now.Date;
                        break;
                    case "5":
                        DaDataSelScadenza = DateTime.Now.AddDays(-oggi).AddMonths(-11).Date;
                        ADataSelScadenza = DateTime.Now.Date;
                        break;
                    case "6":
                        DaDataSelScadenza = DateTime.Now.AddDays(-1).Date;
                        ADataSelScadenza = DateTime.Now.Date;
                        break;
                    default:
                        break;
                }
                model.bDataInizioScadenza_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelScadenza);
                model.bDataFineScadenza_Text = String.Format("{0:dd/MM/yyyy}", ADataSelScadenza);

                pop.Close();
            };
            popUpStatoOrdine.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Does not check the switch or the enable flag itself; it returns early only when the
        /// start is null, which happens after the switch was turned off.
        /// </summary>
        public void MostraPopUpDataInizioScadenza(object sender, EventArgs e)
        {
            string title = TranslateHelper.GetLabel(this, "DataInizio");
            if (DaDataSelScadenza == null)
                return;
            PopUpCalendario popUpCalDataIni = new PopUpCalendario(title, DaDataSelScadenza.Value, false);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpCalDataIni, 650, 580);
            popUpCalDataIni.ClickedOk += (senderP, eP) =>
            {
                // Compared with the end text; because that text holds only the date, an end preset
                // to now with a time still parses to midnight of today.
                if ((DateTime)senderP > DateTime.ParseExact(model.bDataFineScadenza_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    // Same message key as the Documenti pickers. The calendar stays open and
                    // DaDataSelScadenza keeps its value.
                    PopUpMessaggioView popUp = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(popUp, 450, 250);
                    popUp.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }

                DaDataSelScadenza = (DateTime)senderP;
                model.bDataInizioScadenza_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelScadenza);
                pop.Close();
            };
            popUpCalDataIni.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Opens on today, not on the current end, and validates against the start text like the
        /// Documenti end picker.
        /// </summary>
        public void MostraPopUpDataFineScadenza(object sender, EventArgs e)
        {
            PopUpCalendario popUpCalDataFine = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataFine"), DateTime.Now, false);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpCalDataFine, 650, 580);
            popUpCalDataFine.ClickedOk += (senderP, eP) =>
            {
                if ((DateTime)senderP < DateTime.ParseExact(model.bDataInizioScadenza_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    PopUpMessaggioView popUp = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(popUp, 450, 250);
                    popUp.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }

                // Replaces the time-bearing preset with the calendar's value, and the setter
                // raises ADataSelectedScadenza.
                ADataSelScadenza = (DateTime)senderP;
                model.bDataFineScadenza_Text = String.Format("{0:dd/MM/yyyy}", ADataSelScadenza);
                pop.Close();
            };
            popUpCalDataFine.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }
        #endregion


        #region DATE MATURAZIONE
        /// <summary>
        /// Builds the same codes and applies the same preset as Scadenza: code "2" when the span
        /// allows it, otherwise "0", from the first of the previous month to now, with the switch
        /// off.
        /// </summary>
        private void CaricamentoDatiBasePeriodoMaturazione()
        {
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


            // With fewer than 60 days configured "2" is absent from the list, and "0" is taken.
            model.TipoPeriodoSelMaturazione = listaTipiPeriodo.Where(x => x.Codice == "2").FirstOrDefault() ?? listaTipiPeriodo.Where(x => x.Codice == "0").FirstOrDefault();
            // Same year-safe month shift as in Scadenza: the day is fixed to 1 only after going
            // back one month.
            DateTime dataAppo = DateTime.Now;
            dataAppo = dataAppo.AddMonths(-1);
            DaDataSelMaturazione = new DateTime(dataAppo.Year, dataAppo.Month, 1);
            model.bDataInizioMaturazione_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelMaturazione);
            ADataSelMaturazione = DateTime.Now;
            model.bDataFineMaturazione_Text = String.Format("{0:dd/MM/yyyy}", ADataSelMaturazione);

            // The switch and picker start off; the filled dates remain until the switch handler
            // nulls them.
            model.DataMaturazioneIsToggled = false;
            model.bPeriodoMaturazioneEnable = false;
        }

        /// <summary>
        /// Same flow as the other period pickers, writing the Maturazione selection and dates. On
        /// eventoChiudi the popup closes and nothing is changed.
        /// </summary>
        private void SelezionePeriodoMaturazione(object sender, EventArgs e)
        {
            CoppiaValori coppiaIniziale = listaTipiPeriodo.Where(x => x.Codice == model.TipoPeriodoSelMaturazione.Codice).FirstOrDefault();
            PopUpGenericoView popUpStatoOrdine = new PopUpGenericoView(TranslateHelper.GetLabel(this, "TipoPeriodo"), coppiaIniziale, listaTipiPeriodo);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpStatoOrdine, 450, 450);
            popUpStatoOrdine.eventoOk += (senderP, eP) =>
            {
                CoppiaValori CoppiaRitornata = senderP as CoppiaValori;
                model.TipoPeriodoSelMaturazione = CoppiaRitornata;
                Int32 oggi = DateTime.Now.Day - 1;
                switch (model.TipoPeriodoSelMaturazione.Codice)
                {
                    case "0":
                        DaDataSelMaturazione = new DateTime(DateTime.Now.Year, 1,1);
                        ADataSelMaturazione = DateTime.Now.Date;
                        break;
                    case "1":
                        DaDataSelMaturazione = DateTime.Now.AddDays(-oggi).Date;
                        ADataSelMaturazione = DateTime.Now.Date;
                        break;
                    case "2":
                        // Subtracting the days first matters at month ends. On 31 May this case
                        // gives 1 April, whereas going back a month first would give 30 April and
                        // then 31 March after the day shift.
                        DaDataSelMaturazione = DateTime.Now.AddDays(-oggi).AddMonths(-1).Date;
                        ADataSelMaturazione = DateTime.Now.Date;
                        break;
                    case "3":
                        DaDataSelMaturazione = DateTime.Now.AddDays(-oggi).AddMonths(-2).Date;
                        ADataSelMaturazione = DateTime.Now.Date;
                        break;
                    case "4":
                        DaDataSelMaturazione = DateTime.Now.AddDays(-oggi).AddMonths(-5).Date;
                        ADataSelMaturazione = DateTime.Now.Date;
                        break;
                    case "5":
                        DaDataSelMaturazione = DateTime.Now.AddDays(-oggi).AddMonths(-11).Date;
                        ADataSelMaturazione = DateTime.Now.Date;
                        break;
                    case "6":
                        // Like the other sections, "6" yields a two-day range, from yesterday to
                        // today.
                        DaDataSelMaturazione = DateTime.Now.AddDays(-1).Date;
                        ADataSelMaturazione = DateTime.Now.Date;
                        break;
                    default:
                        break;
                }
                model.bDataInizioMaturazione_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelMaturazione);
                model.bDataFineMaturazione_Text = String.Format("{0:dd/MM/yyyy}", ADataSelMaturazione);

                pop.Close();
            };
            popUpStatoOrdine.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Start calendar for Maturazione, seeded with the current start; it returns without a
        /// popup when the start is null.
        /// </summary>
        public void MostraPopUpDataInizioMaturazione(object sender, EventArgs e)
        {
            string title = TranslateHelper.GetLabel(this, "DataInizio");
            if (DaDataSelMaturazione == null)
                return;
            PopUpCalendario popUpCalDataIni = new PopUpCalendario(title, DaDataSelMaturazione.Value, false);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpCalDataIni, 650, 580);
            popUpCalDataIni.ClickedOk += (senderP, eP) =>
            {
                // Refuses a start after the end shown in the text; the refusal leaves the calendar
                // open and the property unchanged.
                if ((DateTime)senderP > DateTime.ParseExact(model.bDataFineMaturazione_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    PopUpMessaggioView popUp = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(popUp, 450, 250);
                    popUp.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }

                DaDataSelMaturazione = (DateTime)senderP;
                model.bDataInizioMaturazione_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelMaturazione);
                pop.Close();
            };
            popUpCalDataIni.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// End calendar for Maturazione; it opens on today and checks only against the start text.
        /// </summary>
        public void MostraPopUpDataFineMaturazione(object sender, EventArgs e)
        {
            PopUpCalendario popUpCalDataFine = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataFine"), DateTime.Now, false);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpCalDataFine, 650, 580);
            popUpCalDataFine.ClickedOk += (senderP, eP) =>
            {
                // Equal start and end are allowed, so a single-day range can be picked.
                if ((DateTime)senderP < DateTime.ParseExact(model.bDataInizioMaturazione_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    PopUpMessaggioView popUp = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(popUp, 450, 250);
                    popUp.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }

                ADataSelMaturazione = (DateTime)senderP;
                model.bDataFineMaturazione_Text = String.Format("{0:dd/MM/yyyy}", ADataSelMaturazione);
                pop.Close();
            };
            popUpCalDataFine.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }
        #endregion


        #region DATE LIQUIDAZIONE
        /// <summary>
        /// Runs last of the four loaders, so the list it builds stays in listaTipiPeriodo for every
        /// period picker afterwards. Its preset matches Scadenza and Maturazione.
        /// </summary>
        private void CaricamentoDatiBasePeriodoLiquidazione()
        {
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


            // With fewer than 60 days configured "2" is absent from the list, and "0" is taken.
            model.TipoPeriodoSelLiquidazione = listaTipiPeriodo.Where(x => x.Codice == "2").FirstOrDefault() ?? listaTipiPeriodo.Where(x => x.Codice == "0").FirstOrDefault();
            // Starts at the first of the previous month, after the one-month shift; the end below
            // is now, with its time.
            DateTime dataAppo = DateTime.Now;
            dataAppo = dataAppo.AddMonths(-1);
            DaDataSelLiquidazione = new DateTime(dataAppo.Year, dataAppo.Month, 1);
            model.bDataInizioLiquidazione_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelLiquidazione);
            ADataSelLiquidazione = DateTime.Now;
            model.bDataFineLiquidazione_Text = String.Format("{0:dd/MM/yyyy}", ADataSelLiquidazione);

            model.DataLiquidazioneIsToggled = false;
            model.bPeriodoLiquidazioneEnable = false;
        }

        /// <summary>
        /// Same flow as the other pickers; here coppiaIniziale is found in the very list the
        /// Liquidazione selection was taken from.
        /// </summary>
        private void SelezionePeriodoLiquidazione(object sender, EventArgs e)
        {
            CoppiaValori coppiaIniziale = listaTipiPeriodo.Where(x => x.Codice == model.TipoPeriodoSelLiquidazione.Codice).FirstOrDefault();
            PopUpGenericoView popUpStatoOrdine = new PopUpGenericoView(TranslateHelper.GetLabel(this, "TipoPeriodo"), coppiaIniziale, listaTipiPeriodo);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpStatoOrdine, 450, 450);
            popUpStatoOrdine.eventoOk += (senderP, eP) =>
            {
                CoppiaValori CoppiaRitornata = senderP as CoppiaValori;
                model.TipoPeriodoSelLiquidazione = CoppiaRitornata;
                // For example, on the 15th, code "5" moves to the 1st and then 11 months back,
                // covering the current month and the 11 before it.
                Int32 oggi = DateTime.Now.Day - 1;
                switch (model.TipoPeriodoSelLiquidazione.Codice)
                {
                    case "0":
                        DaDataSelLiquidazione = new DateTime(DateTime.Now.Year, 1,1);
                        ADataSelLiquidazione = DateTime.Now.Date;
                        break;
                    case "1":
                        DaDataSelLiquidazione = DateTime.Now.AddDays(-oggi).Date;
                        ADataSelLiquidazione = DateTime.Now.Date;
                        break;
                    case "2":
                        DaDataSelLiquidazione = DateTime.Now.AddDays(-oggi).AddMonths(-1).Date;
                        ADataSelLiquidazione = DateTime.Now.Date;
                        break;
                    case "3":
                        DaDataSelLiquidazione = DateTime.Now.AddDays(-oggi).AddMonths(-2).Date;
                        ADataSelLiquidazione = DateTime.Now.Date;
                        break;
                    case "4":
                        DaDataSelLiquidazione = DateTime.Now.AddDays(-oggi).AddMonths(-5).Date;
                        ADataSelLiquidazione = DateTime.Now.Date;
                        break;
                    case "5":
                        DaDataSelLiquidazione = DateTime.Now.AddDays(-oggi).AddMonths(-11).Date;
                        ADataSelLiquidazione = DateTime.Now.Date;
                        break;
                    case "6":
                        DaDataSelLiquidazione = DateTime.Now.AddDays(-1).Date;
                        ADataSelLiquidazione = DateTime.Now.Date;
                        break;
                    default:
                        break;
                }
                model.bDataInizioLiquidazione_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelLiquidazione);
                model.bDataFineLiquidazione_Text = String.Format("{0:dd/MM/yyyy}", ADataSelLiquidazione);

                pop.Close();
            };
            popUpStatoOrdine.eventoChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// Start calendar for Liquidazione; a null start, left by the switch handler, makes it
        /// return before any popup opens.
        /// </summary>
        public void MostraPopUpDataInizioLiquidazione(object sender, EventArgs e)
        {
            string title = TranslateHelper.GetLabel(this, "DataInizio");
            if (DaDataSelLiquidazione == null)
                return;
            PopUpCalendario popUpCalDataIni = new PopUpCalendario(title, DaDataSelLiquidazione.Value, false);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpCalDataIni, 650, 580);
            popUpCalDataIni.ClickedOk += (senderP, eP) =>
            {
                // Only the date text of the end takes part in the check, so its time of day plays
                // no role.
                if ((DateTime)senderP > DateTime.ParseExact(model.bDataFineLiquidazione_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    PopUpMessaggioView popUp = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(popUp, 450, 250);
                    popUp.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }

                DaDataSelLiquidazione = (DateTime)senderP;
                model.bDataInizioLiquidazione_Text = String.Format("{0:dd/MM/yyyy}", DaDataSelLiquidazione);
                pop.Close();
            };
            popUpCalDataIni.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }

        /// <summary>
        /// End calendar for Liquidazione; it always opens on today and needs no current end value.
        /// </summary>
        public void MostraPopUpDataFineLiquidazione(object sender, EventArgs e)
        {
            PopUpCalendario popUpCalDataFine = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataFine"), DateTime.Now, false);
            Popup pop = BaseLayout.FindBaseLayout(this).OpenPopup(popUpCalDataFine, 650, 580);
            popUpCalDataFine.ClickedOk += (senderP, eP) =>
            {
                // An end before the start text is refused with the shared message, and the
                // calendar stays open for another pick.
                if ((DateTime)senderP < DateTime.ParseExact(model.bDataInizioLiquidazione_Text, "dd/MM/yyyy", CultureInfo.CurrentCulture))
                {
                    PopUpMessaggioView popUp = new PopUpMessaggioView(false, "ErroreSelDataDoc");
                    Popup mess = BaseLayout.FindBaseLayout(this).OpenPopup(popUp, 450, 250);
                    popUp.Conferma += (sender3, e3) =>
                    {
                        mess.Close();
                    };
                    return;
                }

                ADataSelLiquidazione = (DateTime)senderP;
                model.bDataFineLiquidazione_Text = String.Format("{0:dd/MM/yyyy}", ADataSelLiquidazione);
                pop.Close();
            };
            popUpCalDataFine.ClickedChiudi += (senderP, eP) =>
            {
                pop.Close();
            };
        }


        #endregion

        /// <summary>
        /// Reads the model's toggle flag, so the flag must already hold the switch's new state when
        /// this runs. Turning the switch on only re-enables the picker and does not restore the
        /// dates. Turning it off disables the picker and nulls both dates, raising both events with
        /// a null sender, while the date texts keep their last values.
        /// </summary>
        public void swDataDocumento_Cliked(object sender, EventArgs e)
        {
            if (model.DataDocumentoIsToggled)
            {
                model.bPeriodoDocumentoEnable = true;
            }
            else
            {
                model.bPeriodoDocumentoEnable = false;
                // The start is cleared first, so a listener on DaDataSelectedDocumenti still sees
                // the old end in ADataSelDocumenti.
                DaDataSelDocumenti = null;
                ADataSelDocumenti = null;
            }
        }

        /// <summary>
        /// Same rule for Scadenza. After the switch is turned back on, the start stays null, and
        /// its calendar will not open, until a period type is chosen.
        /// </summary>
        public void swDataScadenza_Cliked(object sender, EventArgs e)
        {
            if (model.DataScadenzaIsToggled)
            {
                model.bPeriodoScadenzaEnable = true;
            }
            else
            {
                model.bPeriodoScadenzaEnable = false;
                DaDataSelScadenza = null;
                ADataSelScadenza = null;
            }
        }

        /// <summary>
        /// Same rule for Maturazione; each call raises both Maturazione events when the switch is
        /// off, even if the dates were already null.
        /// </summary>
        public void swDataMaturazione_Cliked(object sender, EventArgs e)
        {
            if (model.DataMaturazioneIsToggled)
            {
                model.bPeriodoMaturazioneEnable = true;
            }
            else
            {
                model.bPeriodoMaturazioneEnable = false;
                DaDataSelMaturazione = null;
                ADataSelMaturazione = null;
            }
        }

        /// <summary>
        /// Same rule for Liquidazione; turning the switch on leaves any null dates in place until a
        /// period type or the end calendar sets them.
        /// </summary>
        public void swDataLiquidazione_Cliked(object sender, EventArgs e)
        {
            if (model.DataLiquidazioneIsToggled)
            {
                model.bPeriodoLiquidazioneEnable = true;
            }
            else
            {
                model.bPeriodoLiquidazioneEnable = false;
                DaDataSelLiquidazione = null;
                ADataSelLiquidazione = null;
            }
        }
    }
}

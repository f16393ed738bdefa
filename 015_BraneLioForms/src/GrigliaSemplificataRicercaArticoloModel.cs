/*
 * Backs a simplified article search grid by running article queries and turning each result into
 * an order-row model that the view can bind to. A search first shows a single "loading"
 * placeholder row. It then runs the query, replaces the list with one RigaOrdineModel per article
 * and picks the cell template to use. Clearing the filter shows a single "awaiting input"
 * placeholder instead. In the promo article selector mode, the constructor loads at once, and
 * every filter load ends by summing the cartons chosen against the promo's gift quantity. That sum
 * colours the counter label and shows or hides the plus button on every row. Bound properties
 * raise PropertyChanged, and work started on the background task reaches them through
 * Device.BeginInvokeOnMainThread.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using MR.Gestures;
using Plugin.FilePicker;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static BraneLio.Forms.SuperListView;

namespace BraneLio.Forms
{
    public class GrigliaSemplificataRicercaArticoloModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The view that owns this model; its MyMBId and the view itself are handed to every
        /// RigaOrdineModel created here, including the placeholder rows.
        /// </summary>
        private GrigliaSemplificataRicercaArticoloView controller;
        public List<RigaOrdineModel> ListaArticoli { get; set; }
        public ObservableCollection<RigaOrdineModel> ListViewItemsFilter { get; set; }
        bool isVisualizzaFotoEDisponibilita;
        List<Articolo> listaArticoliApp;
        RigaPromozioneCellModel _rigaPromozione;
        /// <summary>
        /// Supplies two things when set: the article type code that restricts filter searches, and
        /// the QtaOmaggio target that the carton counter is checked against. Either use is skipped
        /// when it, or the nested row it needs, is null.
        /// </summary>
        public RigaPromozioneCellModel rigaPromozione
        {
            get { return _rigaPromozione; }
            set
            {
                _rigaPromozione = value;
                OnPropertyChanged("rigaPromozione");
            }
        }
        /// <summary>
        /// Drives the mode-dependent behaviour. SelettoreArticoliXPromo loads on construction and
        /// keeps the carton counter. TestoArticoliEBarCodeEdIdInterno ignores filter texts shorter
        /// than 3 characters.
        /// </summary>
        PopUpRicercaArticoliSemplificataView.TipoVisualizzazione tipoVisualizzazione;
        public GrigliaSemplificataRicercaArticoloModel(GrigliaSemplificataRicercaArticoloView controller, PopUpRicercaArticoliSemplificataView.TipoVisualizzazione tipoVisualizzazione, RigaPromozioneCellModel rigaPromozione, bool isVisualizzaFotoEDisponibilita)
        {
            this.controller = controller;
            this.rigaPromozione = rigaPromozione;
            this.isVisualizzaFotoEDisponibilita = isVisualizzaFotoEDisponibilita;
            this.tipoVisualizzazione = tipoVisualizzazione;
            this.ListViewItemsFilter = new ObservableCollection<RigaOrdineModel>();

            // In promo selector mode the grid is filled right away with an unfiltered search, and
            // the carton total label is made visible. Other modes start with whatever the view
            // sets until a filter is applied.
            if (tipoVisualizzazione == PopUpRicercaArticoliSemplificataView.TipoVisualizzazione.SelettoreArticoliXPromo)
            {
                LoadDataDaFiltro(null);
                isVisibileLabelCartoniTotali = true;
            }
            // Default template. The load started above runs on a background task and, when it
            // completes, sets CellType again from isVisualizzaFotoEDisponibilita, or to the
            // awaiting-input cell on error.
            CellType = typeof(RigaOrdineSemplificataView);
            numRow = 0;
            numCol = 1;
        }

        /// <summary>
        /// Recomputes the "chosen of allowed" carton counter, and only in promo selector mode with
        /// a promo row attached. Each row contributes QuantitaImputata / imballoMinimo. For
        /// example, rows with 12 and 6 pieces and an imballoMinimo of 6 give 2 + 1 = 3 cartons;
        /// with QtaOmaggio 4 the label reads "3 di 4".
        /// </summary>
        public void SetLabelCartiniTotali()
        {
            if (tipoVisualizzazione == PopUpRicercaArticoliSemplificataView.TipoVisualizzazione.SelettoreArticoliXPromo && rigaPromozione != null && rigaPromozione.rigaOrdineXRigaPromozione != null)
            {
                decimal sommaCartini = new decimal();
                foreach (RigaOrdineModel item in ListViewItemsFilter)
                {
                    // Rows with zero or negative quantity add nothing to the sum.
                    if (item.rigaOrdine.QuantitaImputata > 0)
                    {
                        sommaCartini += item.rigaOrdine.QuantitaImputata / item.imballoMinimo;
                    }
                }
                labelCartiniTotali = sommaCartini.ToString() + " di " + rigaPromozione.rigaOrdineXRigaPromozione.QtaOmaggio.ToString();
                // An exact match turns the label green and hides every plus button, so no more can
                // be added. Over the target turns it red and leaves the buttons as they are. Under
                // the target turns it red and shows the buttons again. In the example above, 3 <
                // 4, so the label is red and the buttons are on.
                if (sommaCartini == rigaPromozione.rigaOrdineXRigaPromozione.QtaOmaggio)
                {
                    ColorLabelCartiniTotali = Color.Green;
                    DisattivaTuttiIPiù();
                }
                else if (sommaCartini > rigaPromozione.rigaOrdineXRigaPromozione.QtaOmaggio)
                {
                    ColorLabelCartiniTotali = Color.Red;
                }
                else if (sommaCartini < rigaPromozione.rigaOrdineXRigaPromozione.QtaOmaggio)
                {
                    ColorLabelCartiniTotali = Color.Red;
                    AttivaTuttiIPiù();
                }
            }
        }

        private List<RigaOrdineModel> _ListViewItemsFilter_;
        /// <summary>
        /// Plain list of the rows for the latest state (results or a single placeholder). Each
        /// rebuild copies it into a fresh ListViewItemsFilter.
        /// </summary>
        public List<RigaOrdineModel> ListViewItemsFilter_
        {
            get { return _ListViewItemsFilter_; }
            set
            {
                _ListViewItemsFilter_ = value;
                OnPropertyChanged("ListViewItemsFilter_");
            }
        }

        private int _numRow;
        /// <summary>
        /// Set to 0 by the constructor together with numCol = 1; nothing else in this class changes
        /// them.
        /// </summary>
        public int numRow
        {
            get { return _numRow; }
            set
            {
                _numRow = value;
                OnPropertyChanged("numRow");
            }
        }

        private bool _isVisibileLabelCartoniTotali;
        public bool isVisibileLabelCartoniTotali
        {
            get { return _isVisibileLabelCartoniTotali; }
            set
            {
                _isVisibileLabelCartoniTotali = value;
                OnPropertyChanged("isVisibileLabelCartoniTotali");
            }
        }

        private Color _ColorLabelCartiniTotali;
        public Color ColorLabelCartiniTotali
        {
            get { return _ColorLabelCartiniTotali; }
            set
            {
                _ColorLabelCartiniTotali = value;
                OnPropertyChanged("ColorLabelCartiniTotali");
            }
        }

        private int _numCol;
        public int numCol
        {
            get { return _numCol; }
            set
            {
                _numCol = value;
                OnPropertyChanged("numCol");
            }
        }

        private Type _CellType;
        public Type CellType
        {
            get { return _CellType; }
            set
            {
                _CellType = value;
                OnPropertyChanged("CellType");
            }
        }

        private string _textFilter;
        public string textFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                OnPropertyChanged("textFilter");
            }
        }

        private string _labelTotali;
        public string labelTotali
        {
            get { return _labelTotali; }
            set
            {
                _labelTotali = value;
                OnPropertyChanged("labelTotali");
            }
        }

        private string _labelCartiniTotali;
        public string labelCartiniTotali
        {
            get { return _labelCartiniTotali; }
            set
            {
                _labelCartiniTotali = value;
                OnPropertyChanged("labelCartiniTotali");
            }
        }
        /// <summary>
        /// Text search entry point. It returns at once and does the query on a background task, so
        /// callers must not expect the list to be updated when it returns.
        /// </summary>
        public void LoadDataDaFiltro(string filtro)
        {
            // Only a non-null text under 3 characters in the text/barcode/internal-id mode is
            // ignored. A null filter, such as the one passed by the constructor, always goes
            // ahead.
            if (filtro != null && filtro.Length < 3 && tipoVisualizzazione == PopUpRicercaArticoliSemplificataView.TipoVisualizzazione.TestoArticoliEBarCodeEdIdInterno)
            {
                ///se non premo il button cerco ed ho meno di 3 caratteri mi fermo, altrimenti nn viene fatta la ricerca nn premendo il tasto cerca ma rifacendo la query
                return;
            }
            // The same text and match mode are used for both the code and the description
            // criteria.
            ParametroRicercaStringa codice = new ParametroRicercaStringa(filtro, TipoRicercaStringa.InizioPiuFinePiuContenuto);
            ParametroRicercaStringa descrizione = new ParametroRicercaStringa(filtro, TipoRicercaStringa.InizioPiuFinePiuContenuto);
            ParametroRicercaStringa tipoArticolo = null;
            // With a promo row attached, results are restricted to that promo row's article type
            // code.
            if (rigaPromozione != null)
            {
                tipoArticolo = new ParametroRicercaStringa(rigaPromozione.RigaPromo.riga.CodiceTipoArticolo, TipoRicercaStringa.EseguiRicerca);
            }

            //questo non deve bloccare la app per cui ho fatto new task....system.factory.start ...
            Task.Factory.StartNew(() =>
            {
                //La select si può fare in asyncrono in quanto crea una nuova istanza del contesto...
                //per cui posso fare una select anche se la collection corrente è in add....
                try
                {
                    // Positional call. tipoArticolo lands in codiceTipoArticolo, the text lands in
                    // the codiceOR and descrizioneOR slots, and the last argument sets
                    // isRicercaVeloce. The venduto and catalogue slots are null, so no article
                    // code list is fetched on this path.
                    LoadDataDaRicercaAvanzata(null, null, null, null, null, null, null, null, null, null, tipoArticolo, null, null, null, null, null, null, null,
                    codice, null, null, null, null, null, descrizione, null, null, null, null, null, null, null, null, true);

                }
                catch (MyMbTooManyRowsException ex)
                {
                    // Too many matching rows leaves the grid on the awaiting-input template, so
                    // the user can narrow the text.
                    Device.BeginInvokeOnMainThread(() => CellType = SuperListView.GetTypeSuperListViewCell(TipiCellaXSuperListView.AttesaInput));

                }
                catch (Exception)
                {
                    // Any other search error also switches to the awaiting-input template.
                    Device.BeginInvokeOnMainThread(() => CellType = SuperListView.GetTypeSuperListViewCell(TipiCellaXSuperListView.AttesaInput));
                }
                // Posted after the list update queued inside LoadDataDaRicercaAvanzata. On a main
                // thread that runs posts in order, the counter therefore sums the newly loaded
                // rows. It is still posted when the search throws.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (tipoVisualizzazione == PopUpRicercaArticoliSemplificataView.TipoVisualizzazione.SelettoreArticoliXPromo)
                    {
                        SetLabelCartiniTotali();
                    }
                });
            });
        }
        List<Articolo> la = new List<Articolo>();
        /// <summary>
        /// Runs the article query on the calling thread, which is the background task when reached
        /// from LoadDataDaFiltro. All UI-facing changes are posted to the main thread.
        /// </summary>
        public void LoadDataDaRicercaAvanzata(ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloCliente, ParametroRicercaStringa descrizioneArticoloCliente, ParametroRicercaStringa codiceClienteInterno, ParametroRicercaStringa codiceArticoloFornitore, ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione, ParametroRicercaStringa codiceStatoArticolo, ParametroRicercaStringa codiceCategoriaGestione, ParametroRicercaStringa codiceTipoArticolo, ParametroRicercaStringa CodiceEsteso, ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca, ParametroRicercaStringa codiceCategoriaDiStoccaggio, ParametroRicercaStringa codiceVendutoCliente, ParametroRicercaStringa codiceArticoliCataloghi, ParametroRicercaStringa descrizioneXRicerca, ParametroRicercaStringa codiceOR, ParametroRicercaStringa codiceArticoloClienteOR, ParametroRicercaStringa descrizioneArticoloClienteOR, ParametroRicercaStringa codiceArticoloFornitoreOR, ParametroRicercaStringa barcodeOR, ParametroRicercaStringa codiceInternoOR, ParametroRicercaStringa descrizioneOR, ParametroRicercaStringa codiceStatoArticoloOR, ParametroRicercaStringa codiceCategoriaGestioneOR, ParametroRicercaStringa codiceTipoArticoloOR, ParametroRicercaStringa CodiceEstesoOR, ParametroRicercaStringa codiceGruppoOR, ParametroRicercaStringa codiceMarcaOR, ParametroRicercaStringa codiceCategoriaDiStoccaggioOR, ParametroRicercaStringa descrizioneXRicercaOR, bool isRicercaVeloce)
        {
            la = new List<Articolo>();
            List<string> azzeccati = null;
            // When a venduto-cliente or catalogue criterion is given, the involved article codes
            // are fetched first and passed to the query as azzeccati. Otherwise azzeccati stays
            // null.
            if (codiceVendutoCliente != null || codiceArticoliCataloghi != null)
            {
                //prendiamo gli articoli coinvolti per il venduto cliente e i cataloghi
                azzeccati = GestioneArticolo.GetListaArticoliCoinvolti(Ambiente.ambienteCorrente, null, codiceVendutoCliente, codiceArticoliCataloghi, false);
            }

            bool isPrendoIDNorm = true;
            // Posted before the query starts, so the loading placeholder can appear while
            // GetListaArticolo blocks this thread.
            Device.BeginInvokeOnMainThread(CaricamentoInCorso);
            la = Ambiente.ambienteCorrente.ArticoloDAL.GetListaArticolo(
            isPrendoIDNorm, codice, codiceArticoloCliente, descrizioneArticoloCliente, codiceClienteInterno, codiceArticoloFornitore,
            barcode, codiceInterno, descrizione, codiceStatoArticolo, codiceCategoriaGestione, codiceTipoArticolo, CodiceEsteso, codiceGruppo,
            codiceMarca, codiceCategoriaDiStoccaggio, descrizioneXRicerca, codiceOR, codiceArticoloClienteOR, descrizioneArticoloClienteOR,
            codiceArticoloFornitoreOR, barcodeOR, codiceInternoOR, descrizioneOR, codiceStatoArticoloOR,
            codiceCategoriaGestioneOR, codiceTipoArticoloOR, CodiceEstesoOR, codiceGruppoOR, codiceMarcaOR, codiceCategoriaDiStoccaggioOR,
            descrizioneXRicercaOR, null, azzeccati, null, null, null, null, null, null, false, null, null, true, false, false, null, null, null);

            ListaArticoli = new List<RigaOrdineModel>();

            List<RigaOrdine> ListaRigheOrdineX_La_AnteprimaManutenzioneOrdCliente = new List<RigaOrdine>();

            // Gives each row a display id in result order. For example, three articles get 0, 1
            // and 2, with the counter incremented after each assignment.
            int idPerVisualizzazione = 0;
            List<RigaOrdineModel> righeCaricate = new List<RigaOrdineModel>();
            foreach (Articolo posizioneArticolo in la)
            {
                RigaOrdine rigaOrdine = new RigaOrdine();
                rigaOrdine.art = posizioneArticolo;
                rigaOrdine.idOrdPerVisualizzazione = idPerVisualizzazione;
                rigaOrdine.isPrezzaturaGiaCalcolata = false;
                idPerVisualizzazione = idPerVisualizzazione + 1;

                ListaRigheOrdineX_La_AnteprimaManutenzioneOrdCliente.Add(rigaOrdine);
                // Each row is built with an empty TestataOrdine and isPrezzaturaGiaCalcolata false
                // on its RigaOrdine, and is marked as a simplified-search order row.
                RigaOrdineModel rigaOrdineModel = new RigaOrdineModel(controller.MyMBId, controller, null, false);
                rigaOrdineModel.isRicercaSemplificata = true;
                rigaOrdineModel.TipoRigaXRicercaArticoli = TipiRigaXRicercaArticoli.TipoRigaOrdine;
                rigaOrdineModel.rigaOrdine = rigaOrdine;
                rigaOrdineModel.TestataOrdineCorrente = new TestataOrdine();
                righeCaricate.Add(rigaOrdineModel);
            }

            // The bound values are set on the main thread, since this method can run on a
            // background task.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The template follows isVisualizzaFotoEDisponibilita, so the same rows can use
                // either cell view.
                ListViewItemsFilter_ = righeCaricate;
                // The flag picks the cell template. With photos and availability, rows use
                // RigaOrdineSemplificataView; without them, rows use RigaOrdineSYRAVIAView.
                if (isVisualizzaFotoEDisponibilita)
                {
                    CellType = typeof(RigaOrdineSemplificataView);
                }
                else
                {
                    CellType = typeof(RigaOrdineSYRAVIAView);
                }
            
                // ListViewItemsFilter has no notifying setter. A new collection is built and
                // PropertyChanged is raised by hand so bindings pick up the replaced instance.
                ListViewItemsFilter = new ObservableCollection<RigaOrdineModel>(ListViewItemsFilter_);
                OnPropertyChanged("ListViewItemsFilter");

                // Formats the row count with group separators for the current culture. For
                // example, 1234 rows show "1,234" in en-US and "1.234" in it-IT.
                labelTotali = ListViewItemsFilter.Count().ToString("N0", CultureInfo.CurrentCulture);
            });
        }

        /// <summary>
        /// Selection is compared by reference. Passing null, or a row not in the list, clears the
        /// selection on every row.
        /// </summary>
        public void DeselezionaTuttiTranneElemento(RigaOrdineModel elementoEscluso)
        {
            foreach (RigaOrdineModel item in ListViewItemsFilter)
            {
                if (item != elementoEscluso)
                {
                    item.isSelezionato = false;
                }

            }
        }

        /// <summary>
        /// Resets the grid to a single row flagged isInserireIParametri, shown with the
        /// awaiting-input template. Because that placeholder is in the list, labelTotali becomes
        /// "1".
        /// </summary>
        public void PulisciFiltro()
        {
            textFilter = "";
            ListViewItemsFilter_ = new List<RigaOrdineModel>();
            ListViewItemsFilter_.Add(new RigaOrdineModel(controller.MyMBId, controller, null, false) { isInserireIParametri = true });
            CellType = SuperListView.GetTypeSuperListViewCell(SuperListView.TipiCellaXSuperListView.AttesaInput);

            ListViewItemsFilter = new ObservableCollection<RigaOrdineModel>(ListViewItemsFilter_);
            OnPropertyChanged("ListViewItemsFilter");

            labelTotali = ListViewItemsFilter.Count().ToString("N0", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Shows one row flagged isLoading with the processing template. It is also used as a
        /// delegate posted to the main thread. labelTotali is left unchanged until the results
        /// arrive.
        /// </summary>
        public void CaricamentoInCorso()
        {
            ListViewItemsFilter_ = new List<RigaOrdineModel>();
            ListViewItemsFilter_.Add(new RigaOrdineModel(controller.MyMBId, controller, null, false) { isLoading = true });
            CellType = SuperListView.GetTypeSuperListViewCell(SuperListView.TipiCellaXSuperListView.Elaborazione);

            ListViewItemsFilter = new ObservableCollection<RigaOrdineModel>(ListViewItemsFilter_);
            OnPropertyChanged("ListViewItemsFilter");
        }

        /// <summary>
        /// Hides the plus button on every current row. Each row is refreshed individually, then the
        /// list property is raised.
        /// </summary>
        public void DisattivaTuttiIPiù()
        {
            foreach (var item in ListViewItemsFilter)
            {
                item.isImgPlusForzatoNonVisiblie = true;
                item.DataRefresh();
            }
            OnPropertyChanged("ListViewItemsFilter");
        }

        /// <summary>
        /// Counterpart of DisattivaTuttiIPiù: the plus button becomes visible again on every
        /// current row.
        /// </summary>
        public void AttivaTuttiIPiù()
        {
            foreach (var item in ListViewItemsFilter)
            {
                item.isImgPlusForzatoNonVisiblie = false;
                item.DataRefresh();
            }
            OnPropertyChanged("ListViewItemsFilter");
        }

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setters in this class pass their property name explicitly. A call without an argument
        /// takes the caller's member name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion.
    }
}

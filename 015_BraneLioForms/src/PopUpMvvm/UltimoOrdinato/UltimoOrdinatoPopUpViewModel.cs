/*
 * Backs a popup that lists the order rows passed to it, alongside text and availability details
 * for the article of one given order row, with a destination filter and column sorting. The
 * constructor loads the article details, then the customer's addresses, then wraps each incoming
 * row in a cell view model; the addresses must come first because each cell is built with its
 * address text. UltimoOrdinatoCompleteCollection is the master list in the current sort order,
 * each cell carrying its own IsVisible flag, while ListaUltimoOrdinato is the bound list holding
 * only the visible cells. Filtering, toggling the address display and sorting all clear the bound
 * list, show the loading state, wait 150 ms, refill it from the master list and then set
 * StatoPannello from whether anything is shown.
 */
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.PopUpMvvm.UltimoOrdinato
{
    public class UltimoOrdinatoPopUpViewModel : PopUpBaseViewModel
    {
        /// <summary>
        /// Master list of every row cell, hidden ones included. The sort methods replace this field
        /// with a new sorted list, so any outside reference to the old list keeps the old order.
        /// </summary>
        public List<CellUltimoOrdinatoViewModel> UltimoOrdinatoCompleteCollection = new List<CellUltimoOrdinatoViewModel>();

        private readonly TestataOrdine _testataOrdine;
        public string Title { get; private set; }
        public Command ShowImageArticoloCommand { get; private set; }
        public RigaOrdine RigaOrdine { get; private set; }
        public string DescrizioneArticolo { get; private set; }
        public string ImmagineDisponibilita { get; private set; }
        public bool IsSemaforoDisponibilitaVisible { get; private set; }
        public bool IsDisponibilitaVisible { get; private set; }

        /// <summary>
        /// Builds the article text from its extended properties and reads the availability
        /// traffic-light image and visibility flags for RigaOrdine. RigaOrdine must already be
        /// assigned, which the constructor does before calling this.
        /// </summary>
        private void LoadInfoArticolo()
        {
            var list = GestioneProprietaEstese.GetListProprietaEsteseArticolo(Ambiente.ambienteCorrente, RigaOrdine.art, true, true);

            // Keeps only properties whose Valore1 is one of the two keys and strips anything
            // matching the lazy pattern <.*?>, one tag at a time; for example "<b>Vite</b> M6"
            // becomes "Vite M6". The surviving values are joined with newlines.
            DescrizioneArticolo = string.Join("\n", list.Where(i => i.Valore1 == "title_frontend" || i.Valore1 == "short_description")
                .Select(i => System.Text.RegularExpressions.Regex.Replace(i.Valore2, "<.*?>", string.Empty)));

            ImmagineDisponibilita = GestioneDocumento.GetPathImageSemaforoDisponibilita(Ambiente.ambienteCorrente, RigaOrdine);
            IsSemaforoDisponibilitaVisible = GestioneDocumento.IsVisibileSemaforoDisponibilita(Ambiente.ambienteCorrente, RigaOrdine);
            IsDisponibilitaVisible = GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(Ambiente.ambienteCorrente, RigaOrdine);
        }

        private ObservableCollection<CellUltimoOrdinatoViewModel> _listaUltimoOrdinato = new ObservableCollection<CellUltimoOrdinatoViewModel>();
        public ObservableCollection<CellUltimoOrdinatoViewModel> ListaUltimoOrdinato
        {
            get => _listaUltimoOrdinato;
            set => Set(ref _listaUltimoOrdinato, value);
        }

        private CellUltimoOrdinatoViewModel _selectedItem;
        public CellUltimoOrdinatoViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        private StatePanel _statoPannello;
        public StatePanel StatoPannello
        {
            get => _statoPannello;
            set => Set(ref _statoPannello, value);
        }

        private string _totaleRighe;
        public string TotaleRighe
        {
            get => _totaleRighe;
            set => Set(ref _totaleRighe, value);
        }

        /// <summary>
        /// Runs once from the constructor while ListaUltimoOrdinato is still empty, so on non-iOS
        /// the rows are added to an empty collection.
        /// </summary>
        private void LoadRigheUltimoOrdinato(List<RigaOrdineConInfo> ultimoOrdinatoCollection)
        {
            StatoPannello = StatePanel.Caricamento;

            if (ultimoOrdinatoCollection != null && ultimoOrdinatoCollection.Any())
            {
                // Rows are added newest first, parsing DataRegistrazioneDoc with
                // Convert.ToDateTime. This matches the initial TipoOrdinamento of -1, date
                // descending.
                foreach (var riga in ultimoOrdinatoCollection.OrderByDescending(i => Convert.ToDateTime(i.DataRegistrazioneDoc)))
                {
                    // Needs _indirizziClienteCollection loaded; if it were null, FirstOrDefault
                    // would throw. A row whose CodiceIndirizzo matches no address gets a null
                    // address string.
                    var indirizzoCol = _indirizziClienteCollection.FirstOrDefault(i => i.Codice == riga.CodiceIndirizzo)?.ToString();
                    var cell = new CellUltimoOrdinatoViewModel(riga, indirizzoCol);
                    UltimoOrdinatoCompleteCollection.Add(cell);
                }

                // The destination filter is offered only when rows span at least two address
                // codes; for example codes A, A, B give 2 distinct codes, so it is shown, while A,
                // A give 1, so it is hidden.
                IsVisibleFiltroDestinazione = UltimoOrdinatoCompleteCollection.Select(i => i.RigaOrdineConInfo.CodiceIndirizzo).Distinct().Count() > 1;

                // On iOS the bound property is replaced with a new collection through Set. On
                // other platforms the cells are added one by one to the existing collection.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ListaUltimoOrdinato = new ObservableCollection<CellUltimoOrdinatoViewModel>(UltimoOrdinatoCompleteCollection);
                }
                else
                {
                    UltimoOrdinatoCompleteCollection.ForEach(i => ListaUltimoOrdinato.Add(i));
                }
            }

            // This runs even when the input is null or empty, so in that case the panel ends in
            // NessunElemento and the count reads "0 righe".
            StatoPannello = ListaUltimoOrdinato.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            SetTotale();
        }

        /// <summary>
        /// Builds the row-count label. Group separators in "#,0" follow the current culture.
        /// </summary>
        private void SetTotale()
        {
            int totale = UltimoOrdinatoCompleteCollection.Count;
            int visibili = UltimoOrdinatoCompleteCollection.Count(i => i.IsVisible);

            // With a destination chosen it shows visible over total; for example 3 visible of 1500
            // reads "3 / 1,500 righe" under a culture that groups with commas. With no filter it
            // shows only the total, using the singular for exactly one row.
            if(FiltroDestinazione != ETICHETTA_FILTRO_DESTINAZIONE_NON_APPLICATO)
            {
                TotaleRighe = visibili.ToString("#,0") + " / " + totale.ToString("#,0") + " righe";
            }
            else
            {
                TotaleRighe = totale == 1 ? "1 riga" : totale.ToString("#,0") + " righe";
            }
        }

        #region FiltroDestinazione

        /// <summary>
        /// Label meaning "no filter". It is the default of FiltroDestinazione and both the code and
        /// the description of the first entry in the filter picker, so choosing that entry resets
        /// the filter.
        /// </summary>
        const string ETICHETTA_FILTRO_DESTINAZIONE_NON_APPLICATO = "Tutte";
        public Command SetFiltroDestinazioneCommand { get; private set; }

        private bool _isToggledVisualizzazioneDestinazioni;
        /// <summary>
        /// Changing the toggle also raises a change notification for IsVisibleFiltroDestinazione
        /// and rebuilds the list through SetVisibilitaIndirizzo; setting the same value does
        /// nothing.
        /// </summary>
        public bool IsToggledVisualizzazioneDestinazioni
        {
            get => _isToggledVisualizzazioneDestinazioni;
            set
            {
                if (_isToggledVisualizzazioneDestinazioni != value)
                {
                    _isToggledVisualizzazioneDestinazioni = value;
                    RaisePropertyChanged(nameof(IsToggledVisualizzazioneDestinazioni));
                    RaisePropertyChanged(nameof(IsVisibleFiltroDestinazione));

                    SetVisibilitaIndirizzo();
                }
            }
        }

        private string _filtroDestinazione = ETICHETTA_FILTRO_DESTINAZIONE_NON_APPLICATO;
        /// <summary>
        /// Holds the description of the chosen address, not its code; SetTotale compares it against
        /// the no-filter label.
        /// </summary>
        public string FiltroDestinazione
        {
            get => _filtroDestinazione;
            set => Set(ref _filtroDestinazione, value);
        }

        private bool _isVisibleFiltroDestinazione;
        public bool IsVisibleFiltroDestinazione
        {
            get => _isVisibleFiltroDestinazione;
            set => Set(ref _isVisibleFiltroDestinazione, value);
        }

        private List<Indirizzo> _indirizziClienteCollection;
        /// <summary>
        /// Loads the addresses of the order's customer, restricted to the cached list of selected
        /// agents. It reads _testataOrdine, so the constructor assigns that field first.
        /// </summary>
        private void LoadIndirizziCliente()
        {
            var listaAgenti = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

            _indirizziClienteCollection = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(
                _testataOrdine.ClienteDoc.CodiceInterno,
                AgentiCoinvolti: listaAgenti);
        }

        /// <summary>
        /// Pushes the toggle value into IsVisibleIndirizzo of every cell, then refills the bound
        /// list from the cells whose IsVisible is true. Being async void, it returns to the
        /// property setter at the first await, before the list is refilled.
        /// </summary>
        private async void SetVisibilitaIndirizzo()
        {
            SelectedItem = null;
            ListaUltimoOrdinato.Clear();
            StatoPannello = StatePanel.Caricamento;
            await Task.Delay(150);

            // Applied to every cell in the master list, not only the visible ones, so the display
            // state survives later filtering and sorting.
            UltimoOrdinatoCompleteCollection.ForEach(i => i.IsVisibleIndirizzo = IsToggledVisualizzazioneDestinazioni);

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaUltimoOrdinato = new ObservableCollection<CellUltimoOrdinatoViewModel>(UltimoOrdinatoCompleteCollection.Where(i => i.IsVisible).ToList());
            }
            else
            {
                UltimoOrdinatoCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaUltimoOrdinato.Add(i));
            }

            StatoPannello = ListaUltimoOrdinato.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
            SetTotale();
        }

        /// <summary>
        /// Opens a picker with one entry per customer address used by at least one row, ordered by
        /// code, after the no-filter entry.
        /// </summary>
        private void SetFiltroDestinazione()
        {
            var list = _indirizziClienteCollection
                .Where(i => UltimoOrdinatoCompleteCollection.Any(y => y.RigaOrdineConInfo.CodiceIndirizzo == i.Codice))
                .Select(i => new CoppiaValori(i.Codice, i.ToString())).OrderBy(i => i.Codice).ToList();
            list.Insert(0, new CoppiaValori(ETICHETTA_FILTRO_DESTINAZIONE_NON_APPLICATO, ETICHETTA_FILTRO_DESTINAZIONE_NON_APPLICATO));

            var listaGenericaPopUp = new ListaGenericaPopUpViewModel("Filtro Destinazione", list, width: 450, height: 500);
            PopUpManager.OpenPopUp(listaGenericaPopUp);

            // The close and confirm commands are assigned after the popup has been opened.
            listaGenericaPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            listaGenericaPopUp.ConfirmCommand = new Command(async () =>
            {
                PopUpManager.ClosePopUp();

                // Clears the selection and the bound list before the 150 ms wait so the loading
                // state shows while the list is rebuilt.
                FiltroDestinazione = listaGenericaPopUp.ItemSelezionato.Descrizione;
                SelectedItem = null;
                ListaUltimoOrdinato.Clear();
                StatoPannello = StatePanel.Caricamento;
                await Task.Delay(150);

                // A specific address makes each cell visible only if its CodiceIndirizzo equals
                // the chosen code; the no-filter entry makes every cell visible again. This
                // overwrites any earlier filter, so filters do not stack.
                if (FiltroDestinazione != ETICHETTA_FILTRO_DESTINAZIONE_NON_APPLICATO)
                {
                    UltimoOrdinatoCompleteCollection.ForEach(i => i.IsVisible = i.RigaOrdineConInfo.CodiceIndirizzo == listaGenericaPopUp.ItemSelezionato.Codice);
                }
                else
                {
                    UltimoOrdinatoCompleteCollection.ForEach(i => i.IsVisible = true);
                }

                if (Device.RuntimePlatform == Device.iOS)
                {
                    ListaUltimoOrdinato = new ObservableCollection<CellUltimoOrdinatoViewModel>(UltimoOrdinatoCompleteCollection.Where(i => i.IsVisible).ToList());
                }
                else
                {
                    UltimoOrdinatoCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaUltimoOrdinato.Add(i));
                }

                StatoPannello = ListaUltimoOrdinato.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

                SetTotale();

            });
        }

        #endregion

        #region Ordinamento

        /// <summary>
        /// Encodes both the sort column and its direction: the absolute value is the column id from
        /// 1 to 9 and a negative sign means descending. The initial -1 stands for date descending,
        /// matching the order rows get when first loaded.
        /// </summary>
        private int _tipoOrdinamento = -1;
        public int TipoOrdinamento
        {
            get => _tipoOrdinamento;
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged(nameof(TipoOrdinamento));
            }
        }

        /// <summary>
        /// Starts false, which agrees with the negative initial TipoOrdinamento.
        /// </summary>
        private bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente
        {
            get => _isOrdinamentoCrescente;
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged(nameof(IsOrdinamentoCrescente));
            }
        }

        #region Command

        public Command OrderByDataCommand { get; private set; }
        public Command OrderByCausaleCommand { get; private set; }
        public Command OrderByNumeroRigaCommand { get; private set; }
        public Command OrderByTipoRigaCommand { get; private set; }
        public Command OrderByPrezzoNettoCommand { get; private set; }
        public Command OrderByOrdinatoCommand { get; private set; }
        public Command OrderBySaldatoCommand { get; private set; }
        public Command OrderByConsegnatoCommand { get; private set; }
        public Command OrderByResiduoCommand { get; private set; }

        #endregion

        #region Method

        /// <summary>
        /// Each sort method follows the same pattern: update the sort state, replace the master
        /// list with a sorted copy in the chosen direction, then rebuild the bound list. Cells keep
        /// their IsVisible flags, so the active filter still applies.
        /// </summary>
        private void OrderByData()
        {
            SetNewOrderType(1);
            UltimoOrdinatoCompleteCollection = IsOrdinamentoCrescente ? UltimoOrdinatoCompleteCollection.OrderBy(i => i.DataRegistrazione).ToList() : UltimoOrdinatoCompleteCollection.OrderByDescending(i => i.DataRegistrazione).ToList();
            OrderListaByParametro();
        }

        private void OrderByCausale()
        {
            SetNewOrderType(2);
            UltimoOrdinatoCompleteCollection = IsOrdinamentoCrescente ? UltimoOrdinatoCompleteCollection.OrderBy(i => i.RigaOrdineConInfo.PkDoc.CausaleDocumento).ToList() : UltimoOrdinatoCompleteCollection.OrderByDescending(i => i.RigaOrdineConInfo.PkDoc.CausaleDocumento).ToList();
            OrderListaByParametro();
        }

        private void OrderByNumeroRiga()
        {
            SetNewOrderType(3);
            // Sorts by document number and then by row id within a document, both in the same
            // direction.
            UltimoOrdinatoCompleteCollection = IsOrdinamentoCrescente ? UltimoOrdinatoCompleteCollection.OrderBy(i => i.RigaOrdineConInfo.PkDoc.NumeroDocumento).ThenBy(i => i.RigaOrdineConInfo.IdRiga).ToList() : UltimoOrdinatoCompleteCollection.OrderByDescending(i => i.RigaOrdineConInfo.PkDoc.NumeroDocumento).ThenByDescending(i => i.RigaOrdineConInfo.IdRiga).ToList();
            OrderListaByParametro();
        }

        private void OrderByTipoRiga()
        {
            SetNewOrderType(4);
            UltimoOrdinatoCompleteCollection = IsOrdinamentoCrescente ? UltimoOrdinatoCompleteCollection.OrderBy(i => i.RigaOrdineConInfo.TipoRiga).ToList() : UltimoOrdinatoCompleteCollection.OrderByDescending(i => i.RigaOrdineConInfo.TipoRiga).ToList();
            OrderListaByParametro();
        }

        private void OrderByPrezzoNetto()
        {
            SetNewOrderType(5);
            UltimoOrdinatoCompleteCollection = IsOrdinamentoCrescente ? UltimoOrdinatoCompleteCollection.OrderBy(i => i.RigaOrdineConInfo.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList() : UltimoOrdinatoCompleteCollection.OrderByDescending(i => i.RigaOrdineConInfo.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToList();
            OrderListaByParametro();
        }

        private void OrderByOrdinato()
        {
            SetNewOrderType(6);
            UltimoOrdinatoCompleteCollection = IsOrdinamentoCrescente ? UltimoOrdinatoCompleteCollection.OrderBy(i => i.RigaOrdineConInfo.Quantita).ToList() : UltimoOrdinatoCompleteCollection.OrderByDescending(i => i.RigaOrdineConInfo.Quantita).ToList();
            OrderListaByParametro();
        }

        private void OrderBySaldato()
        {
            SetNewOrderType(7);
            UltimoOrdinatoCompleteCollection = IsOrdinamentoCrescente ? UltimoOrdinatoCompleteCollection.OrderBy(i => i.RigaOrdineConInfo.QuantitaSaldata).ToList() : UltimoOrdinatoCompleteCollection.OrderByDescending(i => i.RigaOrdineConInfo.QuantitaSaldata).ToList();
            OrderListaByParametro();
        }

        private void OrderByConsegnato()
        {
            SetNewOrderType(8);
            UltimoOrdinatoCompleteCollection = IsOrdinamentoCrescente ? UltimoOrdinatoCompleteCollection.OrderBy(i => i.RigaOrdineConInfo.QuantitaBollettata).ToList() : UltimoOrdinatoCompleteCollection.OrderByDescending(i => i.RigaOrdineConInfo.QuantitaBollettata).ToList();
            OrderListaByParametro();
        }

        private void OrderByResiduo()
        {
            SetNewOrderType(9);
            UltimoOrdinatoCompleteCollection = IsOrdinamentoCrescente ? UltimoOrdinatoCompleteCollection.OrderBy(i => i.RigaOrdineConInfo.QuantitaResidua).ToList() : UltimoOrdinatoCompleteCollection.OrderByDescending(i => i.RigaOrdineConInfo.QuantitaResidua).ToList();
            OrderListaByParametro();
        }

        #region Helper

        /// <summary>
        /// Clicking the current column flips its direction: with TipoOrdinamento 1 and ascending,
        /// it becomes -1 and descending. Clicking a different column keeps the current direction:
        /// while descending, choosing column 2 gives -2. The very first click on date therefore
        /// sorts ascending, because -1 already means date. It returns true only when the column
        /// changed.
        /// </summary>
        private bool SetNewOrderType(int idOrdinamento)
        {
            bool isNewParameter;

            if (Math.Abs(TipoOrdinamento) == idOrdinamento)
            {
                TipoOrdinamento = TipoOrdinamento * -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
                isNewParameter = false;
            }
            else
            {
                TipoOrdinamento = IsOrdinamentoCrescente ? idOrdinamento : idOrdinamento * -1;
                isNewParameter = true;
            }

            return isNewParameter;
        }

        /// <summary>
        /// Rebuilds the bound list from the visible cells in the new master order. It does not call
        /// SetTotale, because reordering changes neither the total nor the visible count. Being
        /// async void, callers return before the list is refilled.
        /// </summary>
        private async void OrderListaByParametro()
        {
            SelectedItem = null;
            ListaUltimoOrdinato.Clear();
            StatoPannello = StatePanel.Caricamento;
            await Task.Delay(150);

            if (Device.RuntimePlatform == Device.iOS)
            {
                ListaUltimoOrdinato = new ObservableCollection<CellUltimoOrdinatoViewModel>(UltimoOrdinatoCompleteCollection.Where(i => i.IsVisible).ToList());
            }
            else
            {
                UltimoOrdinatoCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaUltimoOrdinato.Add(i));
            }

            StatoPannello = ListaUltimoOrdinato.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;


        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// The width and height default to 900 by 650 for the popup size.
        /// </summary>
        public UltimoOrdinatoPopUpViewModel(TestataOrdine testataOrdine, RigaOrdine rigaOrdine, List<RigaOrdineConInfo> ultimoOrdinatoCollection, int width = 900, int height = 650)
        {
            _testataOrdine = testataOrdine;
            RigaOrdine = rigaOrdine;
            HeightRequest = height;
            WidthRequest = width;
            // The title covers the span from January 1 of the year two years before the current
            // year to today, with the date formatted as dd/MM/yyyy.
            Title = "Ordinato dal " + new DateTime(DateTime.Now.AddYears(-2).Year, 1, 1).ToString("dd/MM/yyyy") + " a Oggi";

            // The order of these calls matters: article info needs RigaOrdine, and the row load
            // needs the address list loaded in the call before it.
            LoadInfoArticolo();
            LoadIndirizziCliente();
            LoadRigheUltimoOrdinato(ultimoOrdinatoCollection);

            // Opens the media popup for the article of RigaOrdine at 700 by 500.
            ShowImageArticoloCommand = new Command(() => PopUpManager.OpenFileMultimedialePopUp(RigaOrdine.art, 700, 500));

            OrderByDataCommand = new Command(OrderByData);
            OrderByCausaleCommand = new Command(OrderByCausale);
            OrderByNumeroRigaCommand = new Command(OrderByNumeroRiga);
            OrderByTipoRigaCommand = new Command(OrderByTipoRiga);
            OrderByPrezzoNettoCommand = new Command(OrderByPrezzoNetto);
            OrderByOrdinatoCommand = new Command(OrderByOrdinato);
            OrderBySaldatoCommand = new Command(OrderBySaldato);
            OrderByConsegnatoCommand = new Command(OrderByConsegnato);
            OrderByResiduoCommand = new Command(OrderByResiduo);

            SetFiltroDestinazioneCommand = new Command(SetFiltroDestinazione);
        }
    }
}

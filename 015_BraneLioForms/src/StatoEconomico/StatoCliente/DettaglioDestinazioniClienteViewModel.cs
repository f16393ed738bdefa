/*
 * Loads the per-address administrative details of one customer into a full list and mirrors the
 * visible part of it into an observable list that the page binds to. Text filtering and sorting
 * never reload data: filtering sets each item's IsVisible flag, and sorting reorders the full
 * list. Each rebuild opens the loading popup, sets the panel to loading, clears the bound list,
 * waits 150 ms, refills it from the full list, then sets the panel state from the visible count.
 * LoadDettaglioDestinazioni has to run before filtering or sorting has anything to work on.
 * Dispose empties and nulls both lists and all commands.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Collections.ObjectModel;

using static Login.BraneLio.Ambiente;
using Login.BraneLio.Entity;
using System.Text.RegularExpressions;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.BLL;
using GalaSoft.MvvmLight;

namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
    public class DettaglioDestinazioniClienteViewModel: ViewModelBase, IDisposable
    {
        /// <summary>
        /// Public copy of the isConsegnato constructor flag; the same value is stored in
        /// _isConsegnato and passed to every cell and to the customer header model.
        /// </summary>
        public bool IsGestioneConsegnato { get; private set; }
        readonly bool _isEsposizione;
        readonly bool _isFuoriFido;
        readonly bool _isConsegnato;
        /// <summary>
        /// Set to true only in OrderListaByParametro, just before the previous selection is
        /// restored; nothing in this class sets it back.
        /// </summary>
        public bool IsRefreshing;

        #region public partial property

        /// <summary>
        /// Holds every loaded item. The IsVisible flags of its items keep the current filter
        /// result, and the sort methods replace it with a reordered list.
        /// </summary>
        public List<CellDettaglioDestinazioniViewModel> DettaglioDestinazioniCompleteCollection { get; set; }
        /// <summary>
        /// Holds only the visible items of the full list, in the same order.
        /// </summary>
        public ObservableCollection<CellDettaglioDestinazioniViewModel> ListaDettaglioDestinazioni { get; set; }

        private CellDettaglioDestinazioniViewModel _itemSelezionato;
        public CellDettaglioDestinazioniViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                // Raises the change notification only when the selection really changes.
                if (_itemSelezionato != value)
                {
                    _itemSelezionato = value;
                    RaisePropertyChanged("ItemSelezionato");
                }
            }
        }

        #endregion

        #region Filtro

        public Command Search { get; set; }
        public Command Clear { get; set; }

        bool _isVisibileFiltro;
        public bool IsVisibileFiltro
        {
            get { return _isVisibileFiltro; }
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged("IsVisibileFiltro");
            }
        }

        string _textFilter;
        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                RaisePropertyChanged("TextFilter");
            }
        }

        /// <summary>
        /// A cell stays visible only if every token from listaFiltro is found in its address
        /// description or in its agent code. Both fields are cleaned with rex and uppercased first.
        /// The tokens themselves are not uppercased here. For example, with tokens A and B, a cell
        /// whose description contains A and whose agent code contains B stays visible, and a cell
        /// with B in neither field is hidden.
        /// </summary>
        async void SearchFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            ItemSelezionato = null;

            ClearListaDettaglioDestinazioni();

            // Yields to the UI before the list is rebuilt, so the loading state and the emptied
            // list can be shown first.
            await Task.Delay(150);

            Regex rex;
            var listaFiltro = GestioneUtility.GetSplitFilterStandard(TextFilter, out rex);

            // Every flag is reset first because &= can only narrow, so a previous filter must not
            // carry over.
            DettaglioDestinazioniCompleteCollection.ForEach(i => { i.IsVisible = true; });

            foreach (var cellDettaglioDestinazioni in DettaglioDestinazioniCompleteCollection)
                listaFiltro.ForEach(i => { cellDettaglioDestinazioni.IsVisible &= rex.Replace(cellDettaglioDestinazioni.DettaglioDatiAmministrativi.IndirizzoClienteEsteso.Descrizione, "").ToUpper().Contains(i) || rex.Replace(cellDettaglioDestinazioni.DettaglioDatiAmministrativi.CodiceAgente, "").ToUpper().Contains(i); });

            // Items are added in the order of the full list, so the current sort is kept.
            DettaglioDestinazioniCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDettaglioDestinazioni.Add(i));

            SetTotali();

            // Shows the empty-result state when the filter hides every item.
            StatoPannello = DettaglioDestinazioniCompleteCollection.Count(i => i.IsVisible) > 0 ? CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Clears the filter text and makes every item visible again, then rebuilds the list in its
        /// current sorted order.
        /// </summary>
        async void ClearFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            ItemSelezionato = null;
            TextFilter = string.Empty;

            ClearListaDettaglioDestinazioni();

            await Task.Delay(150);

            DettaglioDestinazioniCompleteCollection.ForEach(i => { i.IsVisible = true; });

            DettaglioDestinazioniCompleteCollection.ForEach(i => ListaDettaglioDestinazioni.Add(i));

            SetTotali();

            StatoPannello = DettaglioDestinazioniCompleteCollection.Count > 0 ? CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Ordinamento

        /// <summary>
        /// The absolute value picks the sort key: 1 agent, 2 block, 3 current-year sales, 4
        /// previous-year sales. The sign gives the direction. It starts at 0, meaning no sort has
        /// been chosen yet.
        /// </summary>
        public int TipoOrdinamento
        {
            get { return _tipoOrdinamento; }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged("TipoOrdinamento");
            }
        }
        int _tipoOrdinamento;
        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged("IsOrdinamentoCrescente");
            }
        }
        /// <summary>
        /// One direction flag is shared by all four sort keys.
        /// </summary>
        bool _isOrdinamentoCrescente = true;

        public Command OrdinamentoAgente { get; set; }
        public Command OrdinamentoBloccoCliente { get; set; }

        public Command OrdinamentoVendutoAC { get; set; }
        public Command OrdinamentoVendutoAP { get; set; }

        public DateTime DateAnnoCorrente { get; private set; }
        public DateTime DateAnnoPrecedente { get; private set; }

        /// <summary>
        /// Pressing the same key again flips both the sign and the direction. Choosing a different
        /// key keeps the current direction. Example: TipoOrdinamento is 1, ascending; pressing
        /// again gives -1, descending; then pressing the block sort gives -2, still descending.
        /// </summary>
        void OrderByAgente()
        {
            if (Math.Abs(TipoOrdinamento) == 1)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 1 : -1;

            // OrderBy is stable, so items with the same agent code keep their earlier relative
            // order.
            if (IsOrdinamentoCrescente)
                DettaglioDestinazioniCompleteCollection = DettaglioDestinazioniCompleteCollection.OrderBy(i => i.DettaglioDatiAmministrativi.CodiceAgente).ToList();
            else
                DettaglioDestinazioniCompleteCollection = DettaglioDestinazioniCompleteCollection.OrderByDescending(i => i.DettaglioDatiAmministrativi.CodiceAgente).ToList();
            OrderListaByParametro();
        }

        /// <summary>
        /// The key is true when the address has either block set. Ascending order puts unblocked
        /// addresses (false) first.
        /// </summary>
        void OrderByBloccoCliente()
        {
            if (Math.Abs(TipoOrdinamento) == 2)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 2 : -2;

            if (IsOrdinamentoCrescente)
                DettaglioDestinazioniCompleteCollection = DettaglioDestinazioniCompleteCollection.OrderBy(i => i.Indirizzo.IsBloccoFido || i.Indirizzo.IsBloccoOrdini).ToList();
            else
                DettaglioDestinazioniCompleteCollection = DettaglioDestinazioniCompleteCollection.OrderByDescending(i => i.Indirizzo.IsBloccoFido || i.Indirizzo.IsBloccoOrdini).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts by FatturatoTotaleAC and uses the same toggle rule with code 3.
        /// </summary>
        void OrderByVendutoAnnoCorrente()
        {
            if (Math.Abs(TipoOrdinamento) == 3)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 3 : -3;

            if (IsOrdinamentoCrescente)
                DettaglioDestinazioniCompleteCollection = DettaglioDestinazioniCompleteCollection.OrderBy(i => i.DettaglioDatiAmministrativi.FatturatoTotaleAC).ToList();
            else
                DettaglioDestinazioniCompleteCollection = DettaglioDestinazioniCompleteCollection.OrderByDescending(i => i.DettaglioDatiAmministrativi.FatturatoTotaleAC).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Sorts by FatturatoTotaleAP and uses the same toggle rule with code 4.
        /// </summary>
        void OrderByVendutoAnnoPrecedente()
        {
            if (Math.Abs(TipoOrdinamento) == 4)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
                TipoOrdinamento = IsOrdinamentoCrescente ? 4 : -4;

            if (IsOrdinamentoCrescente)
                DettaglioDestinazioniCompleteCollection = DettaglioDestinazioniCompleteCollection.OrderBy(i => i.DettaglioDatiAmministrativi.FatturatoTotaleAP).ToList();
            else
                DettaglioDestinazioniCompleteCollection = DettaglioDestinazioniCompleteCollection.OrderByDescending(i => i.DettaglioDatiAmministrativi.FatturatoTotaleAP).ToList();

            OrderListaByParametro();
        }

        /// <summary>
        /// Called without await by the sort methods after the full list has been reordered. The
        /// visible set does not change here, so SetTotali is not called again.
        /// </summary>
        async void OrderListaByParametro()
        {
            // The selected code is captured before ItemSelezionato is cleared a few lines below.
            // If the item is now hidden, FirstOrDefault leaves the selection null.
            var codiceSelezionato = ItemSelezionato?.DettaglioDatiAmministrativi.CodiceIndirizzoCliente;
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            ItemSelezionato = null;

            ClearListaDettaglioDestinazioni();

            await Task.Delay(150);

            DettaglioDestinazioniCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaDettaglioDestinazioni.Add(i));

            if (!string.IsNullOrEmpty(codiceSelezionato))
            {
                IsRefreshing = true;
                ItemSelezionato = ListaDettaglioDestinazioni.FirstOrDefault(i => i.DettaglioDatiAmministrativi.CodiceIndirizzoCliente == codiceSelezionato);
            }
            StatoPannello = DettaglioDestinazioniCompleteCollection.Count(i => i.IsVisible) > 0 ? CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        CellClientiViewModel _riferimentoClienteModel;
        public CellClientiViewModel RiferimentoClienteModel
        {
            get { return _riferimentoClienteModel; }
            set
            {
                _riferimentoClienteModel = value;
                RaisePropertyChanged("RiferimentoClienteModel");
            }
        }

        CustomView.PannelloCaricamentoLista.StatePanel _statoPannello;
        public CustomView.PannelloCaricamentoLista.StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged("StatoPannello");
            }
        }

        /// <summary>
        /// Only creates empty lists and the commands; the data arrives through
        /// LoadDettaglioDestinazioni.
        /// </summary>
        public DettaglioDestinazioniClienteViewModel(bool isEsposizione, bool isFuoriFido, bool isConsegnato)
        {
            _isEsposizione = isEsposizione;
            _isFuoriFido = isFuoriFido;
            _isConsegnato = IsGestioneConsegnato = isConsegnato;
            DettaglioDestinazioniCompleteCollection = new List<CellDettaglioDestinazioniViewModel>();
            ListaDettaglioDestinazioni = new ObservableCollection<CellDettaglioDestinazioniViewModel>();
            Search = new Command(SearchFilter);
            Clear = new Command(ClearFilter);
            OrdinamentoAgente = new Command(OrderByAgente);
            OrdinamentoBloccoCliente = new Command(OrderByBloccoCliente);
            OrdinamentoVendutoAC = new Command(OrderByVendutoAnnoCorrente);
            OrdinamentoVendutoAP = new Command(OrderByVendutoAnnoPrecedente);
        }

        #region Constructors

        /// <summary>
        /// Builds the customer header model, then resets the selection and the filter text, empties
        /// both lists and replaces the full list with new cells. TipoOrdinamento and
        /// IsOrdinamentoCrescente are left as they are. The new list keeps the order returned by
        /// GestioneAmministrazioneEStatistiche.
        /// </summary>
        public async void LoadDettaglioDestinazioni(DatiAmministrativiCliente datiAmministrativiCliente)
        {
            RiferimentoClienteModel = new CellClientiViewModel(datiAmministrativiCliente, _isEsposizione, _isFuoriFido, _isConsegnato);

            RiferimentoClienteModel.OpenMessaggioBloccoInserimento = new Command(() =>
            {
                // Looks up the customer in the cache by its internal code; FirstOrDefault passes
                // null when no customer matches.
                var popUp = new MessaggioBloccoClientePopUpViewModel(CacheUtility.GetClientiCache(ambienteCorrente, false).FirstOrDefault(x => x.CodiceInterno == RiferimentoClienteModel.DatiAmministrativiCliente.CodiceInternoCliente), 550, 450);
                PopUpManager.OpenPopUp(popUp);
                // The close command is assigned right after the popup is opened, and it closes the
                // popup through PopUpManager.
                popUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            });

            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;

            ItemSelezionato = null;
            TextFilter = string.Empty;
            ClearDettaglioDestinazioniCompleteCollection();
            ClearListaDettaglioDestinazioni();

            await Task.Delay(150);

            DettaglioDestinazioniCompleteCollection = GestioneAmministrazioneEStatistiche.GetListaDettaglioDatiAmministrativiCliente(ambienteCorrente, datiAmministrativiCliente).Select(i => new CellDettaglioDestinazioniViewModel(i, _isConsegnato)).ToList();
            // Every new cell is added to the bound list, whatever its IsVisible value.
            DettaglioDestinazioniCompleteCollection.ForEach(i => ListaDettaglioDestinazioni.Add(i));

            SetTotali();

            // Uses the total count, since no filter applies right after loading.
            StatoPannello = DettaglioDestinazioniCompleteCollection.Count > 0 ? CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione : CustomView.PannelloCaricamentoLista.StatePanel.NessunElemento;
            PopUpManager.ClosePopUpCaricamento();
        }

        public string TotaleAgenti
        {
            get { return _totaleAgenti; }
            set { _totaleAgenti = value; RaisePropertyChanged("TotaleAgenti"); }
        }
        string _totaleAgenti;

        /// <summary>
        /// Counts distinct agent codes among the visible items only. Example: visible codes A, A, B
        /// give 2, shown with the plural label. The format "##,0" adds group separators and prints
        /// 0 when nothing is visible, which also takes the plural label.
        /// </summary>
        void SetTotali()
        {
            var totaleAgenti = DettaglioDestinazioniCompleteCollection.Where(i => i.IsVisible).GroupBy(i => i.DettaglioDatiAmministrativi.CodiceAgente).Count();

            if (totaleAgenti == 1)
                TotaleAgenti = "1 " + TranslateHelper.GetLabel("DettaglioDestinazioniCliente.agente");
            else
                TotaleAgenti = totaleAgenti.ToString("##,0") + " " + TranslateHelper.GetLabel("DettaglioDestinazioniCliente.agenti");
        }

        #endregion

        /// <summary>
        /// The clear helpers check for null, so a second call does nothing harmful. The commands
        /// are nulled but not the other properties.
        /// </summary>
        public void Dispose()
        {
            if (ListaDettaglioDestinazioni != null)
            {
                ClearListaDettaglioDestinazioni();
                ListaDettaglioDestinazioni = null;
            }

            if (DettaglioDestinazioniCompleteCollection != null)
            {
                ClearDettaglioDestinazioniCompleteCollection();
                DettaglioDestinazioniCompleteCollection = null;
            }

            Search = null;
            Clear = null;

            OrdinamentoAgente = null;
            OrdinamentoBloccoCliente = null;
            OrdinamentoVendutoAC = null;
            OrdinamentoVendutoAP = null;
        }

        /// <summary>
        /// The null check lets this run after Dispose has set the bound list to null.
        /// </summary>
        void ClearListaDettaglioDestinazioni()
        {
            if (ListaDettaglioDestinazioni != null)
            {
                ListaDettaglioDestinazioni.Clear();
            }
        }

        /// <summary>
        /// Empties the list in place before it is replaced or nulled; guarded against null like the
        /// bound-list helper.
        /// </summary>
        void ClearDettaglioDestinazioniCompleteCollection()
        {
            if (DettaglioDestinazioniCompleteCollection != null)
            {
                DettaglioDestinazioniCompleteCollection.Clear();
            }
        }
    }
}

/*
 * Loads a customer's delivery addresses once, optionally narrowed by nation, region and province
 * codes, and exposes them to a popup as a bindable list of cell view models with a result-count
 * label. The loaded list stays in memory as the source for text filtering, so search and clear
 * rebuild the visible collection without querying again. Both commands bump one shared version
 * counter, wait briefly and drop their work if a newer call started meanwhile, so only the latest
 * call fills the list. Confirmation is offered only when the popup is editable and a row is
 * selected.
 */
using GalaSoft.MvvmLight;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.DestinazioniCliente;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.Entity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Login.BraneLio.BLL;
using Login.BraneLio;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.PopUpMvvm.DestinazioniCliente
{
    public class DestinazioniClientePopUpViewModel : PopUpBaseViewModel
    {
        /// <summary>
        /// Bound collection that the filter methods clear and refill in place; the instance itself
        /// is never replaced.
        /// </summary>
        public ObservableCollection<CellDestinazioniClienteViewModel> IndirizziCliente { get; set; } = new ObservableCollection<CellDestinazioniClienteViewModel>();

        #region Localizzazione
        private string _labelConfermaText = TranslateHelper.GetLabel("PopOverFooterView.lbConferma");
        public string LabelConfermaText
        {
            get { return _labelConfermaText; }
            set { Set(ref _labelConfermaText, value); }
        }
        #endregion

        /// <summary>
        /// Leaves the three location codes null, so the address query is not narrowed by location.
        /// ClienteRidotto must be set before PrepareListaIndirizzi, which reads its CodiceInterno.
        /// </summary>
        public DestinazioniClientePopUpViewModel(ClienteRidotto clienteRidotto, bool isSolaLettura, int width = 700, int height = 600)
        {
            ClienteRidotto = clienteRidotto;
            _isSolaLettura = isSolaLettura;
            HeightRequest = height;
            WidthRequest = width;
            PrepareListaIndirizzi();

            ShowFiltroCommand = new Command(() => { IsVisibleFiltro = !IsVisibleFiltro; });
            SearchCommand = new Command(ApplyFilter);
            ClearCommand = new Command(ClearFilter);
        }

        /// <summary>
        /// The location codes are assigned before PrepareListaIndirizzi because it reads them; any
        /// code passed as null adds no condition for that level.
        /// </summary>
        public DestinazioniClientePopUpViewModel(ClienteRidotto clienteRidotto, string codiceNazione, string codiceRegione, string codiceProvincia, bool isSolaLettura, int width = 700, int height = 600)
        {
            ClienteRidotto = clienteRidotto;
            _isSolaLettura = isSolaLettura;
            _codiceNazione = codiceNazione;
            _codiceRegione = codiceRegione;
            _codiceProvincia = codiceProvincia;
            HeightRequest = height;
            WidthRequest = width;
            PrepareListaIndirizzi();

            ShowFiltroCommand = new Command(() => { IsVisibleFiltro = !IsVisibleFiltro; });
            SearchCommand = new Command(ApplyFilter);
            ClearCommand = new Command(ClearFilter);
        }

        #region Properties

        private readonly bool _isSolaLettura = false;
        private readonly string _codiceNazione = null;
        private readonly string _codiceRegione = null;
        private readonly string _codiceProvincia = null;
        /// <summary>
        /// Full result of the initial query, kept as the source for both ApplyFilter and
        /// ClearFilter; it is not modified after loading.
        /// </summary>
        private List<Indirizzo> _listaIndirizziOriginale;

        private ClienteRidotto _clienteRidotto;
        public ClienteRidotto ClienteRidotto
        {
            get { return _clienteRidotto; }
            set { _clienteRidotto = value; RaisePropertyChanged(() => ClienteRidotto); }
        }

        private CellDestinazioniClienteViewModel _selectedItem;
        public CellDestinazioniClienteViewModel SelectedItem
        {
            get { return _selectedItem; } 
            set
            {
                // Assigning the same item raises nothing; IsConfermaVisibile is notified as well
                // because it is computed from SelectedItem.
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    RaisePropertyChanged(() => IsConfermaVisibile);
                }
            }
        }

        private string _labelTotali;
        public string LabelTotali
        {
            get { return _labelTotali; }
            set { _labelTotali = value; RaisePropertyChanged(() => LabelTotali); }
        }

        /// <summary>
        /// For example, with _isSolaLettura true this stays false whatever row is selected.
        /// </summary>
        public bool IsConfermaVisibile => !_isSolaLettura && SelectedItem != null;

        #endregion

        #region Methods

        private void PrepareListaIndirizzi()
        {
            //Preparo i parametri di ricerca per il solo cliente
            ParametroRicercaStringa ricercaCodiceNazione = (_codiceNazione != null ? new ParametroRicercaStringa(_codiceNazione, TipoRicercaStringa.ValoreUguale) : null);
            ParametroRicercaStringa ricercaCodiceRegione = (_codiceRegione != null ? new ParametroRicercaStringa(_codiceRegione, TipoRicercaStringa.ValoreUguale) : null);
            ParametroRicercaStringa ricercaCodiceProvincia = (_codiceProvincia != null ? new ParametroRicercaStringa(_codiceProvincia, TipoRicercaStringa.ValoreUguale) : null);

            // Runs synchronously inside the constructor, so the popup's list is fully populated
            // before the view model is returned.
            _listaIndirizziOriginale = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(ClienteRidotto.CodiceInterno, null, true, GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente), null,false, ricercaCodiceNazione, ricercaCodiceRegione, ricercaCodiceProvincia);

            foreach (Indirizzo ind in _listaIndirizziOriginale)
            {
                IndirizziCliente.Add(new CellDestinazioniClienteViewModel(ind));
            }

            //Calcolo righe totali
            if (IndirizziCliente.Count == 1)
            {
                // The singular label is used only when exactly one address is found; zero and
                // several both use the plural label.
                LabelTotali = string.Format("{0} {1}", IndirizziCliente.Count, TranslateHelper.GetLabel("DestinazioniClientePopUp.Risultato"));
            }
            else
            {
                LabelTotali = string.Format("{0} {1}", IndirizziCliente.Count, TranslateHelper.GetLabel("DestinazioniClientePopUp.Risultati"));
            }
        }

        // Filtro
        public Command SearchCommand { private set; get; }
        public Command ClearCommand { private set; get; }
        public Command ShowFiltroCommand { private set; get; }

        private bool _isVisibleFiltro;
        public bool IsVisibleFiltro { set { _isVisibleFiltro = value; RaisePropertyChanged(() => IsVisibleFiltro); } get { return _isVisibleFiltro; } }

        private string _searchCriteria;
        public string SearchCriteria { set { _searchCriteria = value; RaisePropertyChanged(() => SearchCriteria); } get { return _searchCriteria; } }

        private StatePanel _statePanel;
        public StatePanel StatePanel { set { _statePanel = value; RaisePropertyChanged(() => StatePanel); } get { return _statePanel; } }

        /// <summary>
        /// Shared by ApplyFilter and ClearFilter; each call takes the incremented value as its own
        /// ticket.
        /// </summary>
        private int _filterVersion;

        private async void ApplyFilter()
        {
            SelectedItem = null;
            // Trace: two quick searches take versions 1 and 2; after the delay the first sees
            // _filterVersion 2, not 1, and returns, leaving only the second to rebuild the list.
            int version = ++_filterVersion;
            // The list is emptied and the loading state shown before the delay, so stale rows are
            // not visible while waiting.
            IndirizziCliente.Clear();
            StatePanel = StatePanel.Caricamento;
            await Task.Delay(150);
            if (version != _filterVersion)
                return;

            // Returns the search terms and a regex whose matches are removed from each field
            // before comparison.
            var split = GestioneUtility.GetSplitFilterStandard(SearchCriteria, out Regex rex);

            foreach (Indirizzo item in _listaIndirizziOriginale)
            {
                bool isContained = true;
                // A row is kept only if every term appears, after the regex removal and
                // upper-casing, in at least one of the code, the description or the full address.
                // For example, terms ROMA and VIA need both to be found, each in any of the three
                // fields. With no terms, isContained stays true and every row is kept.
                split.ForEach(i => isContained &= rex.Replace(item.Codice, "").ToUpper().Contains(i) || rex.Replace(item.Descrizione, "").ToUpper().Contains(i) || rex.Replace(item.IndirizzoCompleto, "").ToUpper().Contains(i));
                if (isContained)
                {
                    IndirizziCliente.Add(new CellDestinazioniClienteViewModel(item));
                }
            }

            //Calcolo righe totali
            LabelTotali = string.Format("{0} {1}", IndirizziCliente.Count, TranslateHelper.GetLabel("ElencoDestinazioneClienteView.Risultati"));
            // Switches the panel to the list, or to the empty state when no address matched.
            StatePanel = IndirizziCliente.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        private async void ClearFilter()
        {
            // The criteria are cleared first, so the search box is emptied at once, even if this
            // call is later superseded.
            SearchCriteria = string.Empty;
            // Uses the same counter as ApplyFilter, so a search still waiting on its delay is
            // abandoned once this call runs.
            int version = ++_filterVersion;
            SelectedItem = null;
            IndirizziCliente.Clear();
            StatePanel = StatePanel.Caricamento;
            await Task.Delay(150);
            if (version != _filterVersion)
                return;

            //Evita di ricaricare nuovamente la lista e mostra direttamente la lista filtrata presente in memoria.
            foreach (Indirizzo item in _listaIndirizziOriginale)
            {
                // Refills from the in-memory list, so every address of the initial query comes
                // back without a new query.
                IndirizziCliente.Add(new CellDestinazioniClienteViewModel(item));
            }

            //Calcolo righe totali
            LabelTotali = string.Format("{0} {1}", IndirizziCliente.Count, TranslateHelper.GetLabel("ElencoDestinazioneClienteView.Risultati"));
            // Shows the empty state when the initial query itself returned no addresses.
            StatePanel = IndirizziCliente.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        #endregion
    }
}

/*
 * Backs an article-search popup that finds articles through either a quick "starts with" filter
 * or, when settings enable it, an indexed searcher created in the constructor, and shows the
 * results as numbered cells. Both search paths reset the paging state, switch the list panel to
 * loading, wait briefly, store the full result in _articoliFiltrati and build cells from it. On
 * iOS every result becomes a cell at once; on other platforms 30 cells are added per page and
 * NextPage appends more as the user scrolls. Selecting a variant parent shows a second tab that
 * loads its child variants with up to four characteristic columns. ArticoloSelezionato holds the
 * pick from either tab and is null while a variant parent is selected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using StatePanel = BraneLio.Forms.CustomView.PannelloCaricamentoLista.StatePanel;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.Lucene.Utility;
using Login.BraneLio.Lucene.Client;

namespace BraneLio.Forms.PopUpMvvm.RicercaArticoli
{
    public class RicercaArticoliPopUpViewModel : UtilityMvvm.PopUp.PopUpBaseViewModel
    {
        /// <summary>
        /// Loaded only when brand labels are enabled and otherwise stays null;
        /// GetCellRicercaArticoli reads it only under the same flag.
        /// </summary>
        private readonly List<MarcaArticolo> _listaMarcheArticolo;
        private bool _isActiveLista = true;
        private Articolo _articoloSelezionato;
        /// <summary>
        /// Number of cells added per page off iOS; NextPage also uses it to work out its trigger
        /// index and how many results to skip.
        /// </summary>
        private readonly int _pageSize = 30;
        private bool _isActiveVarianti;
        private bool _isAlertVarianti;
        private bool _isVisibleVarianti;

        /// <summary>
        /// Read once at construction, with "1" meaning enabled. When true, SearchIndicizzata sets
        /// IsEscludiRicercaInCodiceArticolo on the "contains" parameter.
        /// </summary>
        public bool IsAbilitataRicercaVeloceConFiltroTreCampi { get; private set; } = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsAbilitataRicercaVeloceConFiltroTreCampi") == "1";
        /// <summary>
        /// Zero-based index of the last page appended to ArticoliCollection. Every search and clear
        /// resets it to 0.
        /// </summary>
        private int _page;
        /// <summary>
        /// Running position given to each new cell, pre-incremented so the first cell gets 1. It is
        /// reset at each search but keeps counting across NextPage appends, so the first cell of
        /// the second page gets 31.
        /// </summary>
        private int _contatorePosizione;
        /// <summary>
        /// Full result of the last search. It is null before any search and after a clear, which
        /// makes TotalArticoli report 0. NextPage takes its later pages from this list.
        /// </summary>
        private List<Articolo> _articoliFiltrati;
        /// <summary>
        /// Created only when IsActiveRicercaIndicizzata is true, otherwise null; the indexed
        /// commands that use it are created under the same condition.
        /// </summary>
        private LuceneArticoliSearcher _luceneArticoliSearcher;
        private ObservableCollection<CellRicercaArticoloViewModel> _articoliCollection = new ObservableCollection<CellRicercaArticoloViewModel>();
        private CellRicercaArticoloViewModel _itemSelectedLista;
        private string _filtroVeloceDAL;
        private string _inizia_SearchCriteria;
        private string _contiene_SearchCriteria;
        private StatePanel _statoPannelloLista = StatePanel.InserisciParametri;
        /// <summary>
        /// Read once from the parameters and passed to every cell to choose whether external code
        /// and description are shown.
        /// </summary>
        private readonly bool _isVisibleCodiceDescrizioneEsterne = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoCodiceDescrizioneEsterna;

        /// <summary>
        /// Controls both loading the brand list in the constructor and the brand lookup for each
        /// cell.
        /// </summary>
        private readonly bool _isVisibleMarcaArticolo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataLabelMarcaPerArticolo;

        //Varianti
        public ObservableCollection<CellVariantiArticoloViewModel> FigliVariantiCollection { get; private set; } = new ObservableCollection<CellVariantiArticoloViewModel>();
        /// <summary>
        /// Selected row in the variants tab; its setter copies the row's article into
        /// ArticoloSelezionato.
        /// </summary>
        private CellVariantiArticoloViewModel _itemSelectedVariante;
        private StatePanel _statoPannelloVarianti;
        private string _primaVariante;
        private string _secondaVariante;
        private string _terzaVariante;
        private string _quartaVariante;

        /// <summary>
        /// PrepareRicercaIndicizzataVeloce runs before the other commands are built.
        /// SearchIndicizzataCommand and ClearIndicizzataCommand therefore exist only when indexed
        /// search is enabled and stay null otherwise.
        /// </summary>
        public RicercaArticoliPopUpViewModel(int width = 750, int height = 700)
        {
            HeightRequest = height;
            WidthRequest = width;

            PrepareRicercaIndicizzataVeloce();
            if (_isVisibleMarcaArticolo)
            {
                _listaMarcheArticolo = Ambiente.ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo();
            }

            ShowListaArticoliCommand = new Command(ShowListaArticoli);
            ShowDettaglioVariantiCommand = new Command(ShowDettaglioVarianti);
            ClearFilterCommand = new Command(ClearFilter);
            SearchFilterCommand = new Command(SearchFilter);
            // On iOS NextPageCommand stays null, because both search methods put every result into
            // the collection there and no paging is needed.
            if (Device.RuntimePlatform != Device.iOS) NextPageCommand = new Command<CellRicercaArticoloViewModel>(NextPage);
        }

        public Articolo ArticoloSelezionato
        {
            get => _articoloSelezionato;
            set
            {
                _articoloSelezionato = value;
                RaisePropertyChanged(nameof(ArticoloSelezionato));
            }
        }

        public Command ShowListaArticoliCommand { get; private set; }
        public Command ShowDettaglioVariantiCommand { get; private set; }

        public bool IsActiveLista
        {
            get => _isActiveLista;
            set
            {
                _isActiveLista = value;
                RaisePropertyChanged(nameof(IsActiveLista));
            }
        }

        public bool IsActiveVarianti
        {
            get => _isActiveVarianti;
            set
            {
                _isActiveVarianti = value;
                RaisePropertyChanged(nameof(IsActiveVarianti));
            }
        }

        public bool IsAlertVarianti
        {
            get => _isAlertVarianti;
            set
            {
                _isAlertVarianti = value;
                RaisePropertyChanged(nameof(IsAlertVarianti));
            }
        }

        public bool IsVisibleVarianti
        {
            get => _isVisibleVarianti;
            set
            {
                _isVisibleVarianti = value;
                RaisePropertyChanged(nameof(IsVisibleVarianti));
            }
        }

        /// <summary>
        /// Switches tabs only when the list tab is not already active, which keeps IsActiveLista
        /// and IsActiveVarianti opposite to each other.
        /// </summary>
        private void ShowListaArticoli()
        {
            if (!IsActiveLista)
            {
                IsActiveLista = true;
                IsActiveVarianti = false;
            }
        }

        /// <summary>
        /// Requires ItemSelectedLista to be non-null, since its article code is dereferenced.
        /// Children are loaded only when the tab switches, not while the variants tab is already
        /// active.
        /// </summary>
        private void ShowDettaglioVarianti()
        {
            if (!IsActiveVarianti)
            {
                IsActiveLista = false;
                IsActiveVarianti = true;
                IsAlertVarianti = false;

                // LoadVariantiFiglio is async void and is not awaited, so this method returns
                // while the variants are still loading.
                LoadVariantiFiglio(ItemSelectedLista.Articolo.CodiceInterno);
            }
        }

        public Command SearchFilterCommand { get; private set; }
        public Command ClearFilterCommand { get; private set; }
        public Command SearchIndicizzataCommand { get; private set; }
        public Command ClearIndicizzataCommand { get; private set; }
        /// <summary>
        /// Null on iOS; see the constructor.
        /// </summary>
        public Command<CellRicercaArticoloViewModel> NextPageCommand { get; private set; }

        /// <summary>
        /// The setter is used on iOS to replace the whole collection and notify the view. Other
        /// platforms change the existing collection in place, and its own change events update the
        /// view.
        /// </summary>
        public ObservableCollection<CellRicercaArticoloViewModel> ArticoliCollection
        {
            get => _articoliCollection;
            set
            {
                _articoliCollection = value;
                RaisePropertyChanged("ArticoliCollection");
            }
        }

        public CellRicercaArticoloViewModel ItemSelectedLista
        {
            get => _itemSelectedLista;
            set
            {
                // The equality check stops a repeated assignment of the same cell from toggling
                // IsAlertVarianti or raising events again.
                if (_itemSelectedLista != value)
                {
                    _itemSelectedLista = value;
                    RaisePropertyChanged("ItemSelectedLista");

                    // A null selection hides the variants tab button.
                    IsVisibleVarianti = _itemSelectedLista != null ? _itemSelectedLista.IsArticoloPadreVarianti : false;
                    // Becomes true only if it was false and the new item is a variant parent. For
                    // example, picking two variant parents in a row sets it to true, then back to
                    // false, unless ShowDettaglioVarianti cleared it in between.
                    IsAlertVarianti = !IsAlertVarianti && IsVisibleVarianti ? true : false;

                    // Only plain articles become the selection. A variant parent clears
                    // ArticoloSelezionato, so the user must choose a child in the variants tab.
                    if (_itemSelectedLista != null && !_itemSelectedLista.IsArticoloPadreVarianti)
                    {
                        ArticoloSelezionato = _itemSelectedLista.Articolo;
                    }
                    else
                    {
                        ArticoloSelezionato = null;
                    }
                }
            }
        }

        /// <summary>
        /// Set once in PrepareRicercaIndicizzataVeloce and never changed afterwards.
        /// </summary>
        public bool IsActiveRicercaIndicizzata { get; private set; }

        public Keyboard KeyboardInizia_SearchCriteria
        {
            get
            {
                // The setting is read on every get: "1" gives an alphanumeric keyboard and any
                // other value a numeric one.
                if (GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveTastieraAlfanumericaFiltroIniziaVeloce") == "1") return Keyboard.Plain;
                return Keyboard.Numeric;
            }
        }

        public Keyboard KeyboardContiene_SearchCriteria
        {
            get
            {
                // Same rule as the "starts with" keyboard, using its own setting for the
                // "contains" field.
                if (GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveTastieraAlfanumericaFiltroContieneVeloce") == "1") return Keyboard.Plain;
                return Keyboard.Numeric;
            }
        }

        public string FiltroVeloceDAL
        {
            get => _filtroVeloceDAL;
            set
            {
                _filtroVeloceDAL = value;
                RaisePropertyChanged("FiltroVeloceDAL");
            }
        }

        public string Inizia_SearchCriteria
        {
            get => _inizia_SearchCriteria;
            set
            {
                _inizia_SearchCriteria = value;
                RaisePropertyChanged("Inizia_SearchCriteria");
            }
        }

        public string Contiene_SearchCriteria
        {
            get => _contiene_SearchCriteria;
            set
            {
                _contiene_SearchCriteria = value;
                RaisePropertyChanged("Contiene_SearchCriteria");
            }
        }

        public StatePanel StatoPannelloLista
        {
            get => _statoPannelloLista;
            set
            {
                _statoPannelloLista = value;
                RaisePropertyChanged("StatoPannelloLista");
            }
        }

        /// <summary>
        /// Counts all results, not only the loaded cells. With 95 results off iOS, 30 cells are
        /// shown while this reports 95. It is not notified automatically, so each search and clear
        /// raises it by hand.
        /// </summary>
        public int TotalArticoli => _articoliFiltrati?.Count ?? 0;

        private void PrepareRicercaIndicizzataVeloce()
        {
            // Indexed search needs both the engine parameter and the indexes enabled for quick
            // search.
            IsActiveRicercaIndicizzata = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaXMotoreLucene
                && GestioneParametri.IsAbilitatiIndiciLuceneRicercaVeloce(Ambiente.ambienteCorrente);

            // apertura della ricerca indicizzata 
            if (IsActiveRicercaIndicizzata)
            {
                // The hierarchical parameter selects the Gerarchica search type; otherwise
                // TipoTipologiaETipologia is used.
                BraneLioLuceneDefaults.TipoRicerca tipo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica ? BraneLioLuceneDefaults.TipoRicerca.Gerarchica : BraneLioLuceneDefaults.TipoRicerca.TipoTipologiaETipologia;

                // The property list stored for the "APP"/"product"/"RicercaArticoli" key is passed
                // unchanged to the searcher.
                List<Property> properties = Ambiente.ambienteCorrente.SupervisorDAL.GetPropertyList("APP", "product", "RicercaArticoli");
                var currentSavedPropertyList = properties;

                bool isAbilitataGestioneProprietaEstese = GestioneParametri.IsAbilitataGestioneProprietaEsteseInIndicizzazione(Ambiente.ambienteCorrente);
                bool? isSolaVeduta = false;
                _luceneArticoliSearcher = new LuceneArticoliSearcher(
                    Ambiente.ambienteCorrente
                    , tipo
                    , currentSavedPropertyList
                    , isAbilitataGestioneProprietaEstese
                    , isSolaVeduta);

                // Initialize is called once here, before either indexed command can run.
                _luceneArticoliSearcher.Initialize();

                SearchIndicizzataCommand = new Command(SearchIndicizzata);
                ClearIndicizzataCommand = new Command(ClearIndicizzata);
            }
        }

        /// <summary>
        /// Async void command handler: all state is reset before the await, so a second call
        /// restarts numbering and paging from zero.
        /// </summary>
        private async void SearchFilter()
        {
            _page = 0;
            _contatorePosizione = 0;
            // Clearing the selection through the property also hides the variants button and
            // clears ArticoloSelezionato.
            ItemSelectedLista = null;
            StatoPannelloLista = StatePanel.Caricamento;
            // The short delay lets the loading state show before the synchronous query below
            // blocks the thread.
            await Task.Delay(150);
            ArticoliCollection.Clear();

            // A null filter is sent as an empty string, and matching is "starts with" (Iniziante).
            List<Articolo> list = GestioneArticolo
                .GetListaArticoliVeloce(
                    Ambiente.ambienteCorrente,
                    FiltroVeloceDAL ?? string.Empty,
                    TipoRicercaVeloce.Iniziante,
                    null,
                    Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese,
                    "APP",
                    Ambiente.ambienteCorrente.UtenteCorrente.userCulture);

            // Passed by ref so the call can replace or change the list, depending on whether
            // listing with variant parents is enabled.
            GestioneArticolo.ModificaListaXPadriVarianti(
                Ambiente.ambienteCorrente,
                ref list,
                GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveListingConPadriVarianti") == "1");

            // Keeps a copy of the list, so later paging reads a list this class alone holds.
            _articoliFiltrati = list.ToList();

            if (Device.RuntimePlatform == Device.iOS)
            {
                ArticoliCollection = new ObservableCollection<CellRicercaArticoloViewModel>(_articoliFiltrati.Select(i => GetCellRicercaArticoli(i)));
            }
            else
            {
                // Adds only the first page (results 0 to 29); NextPage appends the rest.
                _articoliFiltrati.Take(_pageSize).ForEach(i =>
                {
                    ArticoliCollection.Add(GetCellRicercaArticoli(i));
                });
            }

            // TotalArticoli is raised before the state is picked, so the count shown matches the
            // new list.
            RaisePropertyChanged(nameof(TotalArticoli));
            // No results shows the empty panel instead of the list.
            StatoPannelloLista = TotalArticoli > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Returns the panel to the parameter-entry state. Setting _articoliFiltrati to null makes
        /// TotalArticoli 0 and leaves NextPage with nothing to page.
        /// </summary>
        private void ClearFilter()
        {
            _page = 0;
            _contatorePosizione = 0;
            ItemSelectedLista = null;
            FiltroVeloceDAL = string.Empty;
            StatoPannelloLista = StatePanel.InserisciParametri;
            _articoliFiltrati = null;
            ArticoliCollection.Clear();
            RaisePropertyChanged(nameof(TotalArticoli));
        }

        /// <summary>
        /// Reachable only when indexed search is enabled, because its command is created only then.
        /// It uses the same reset, delay and cell-building steps as SearchFilter.
        /// </summary>
        private async void SearchIndicizzata()
        {
            _page = 0;
            _contatorePosizione = 0;
            ItemSelectedLista = null;
            StatoPannelloLista = StatePanel.Caricamento;
            await Task.Delay(150);
            ArticoliCollection.Clear();
            // Clears the searcher before adding this search's parameters, so criteria from an
            // earlier search are not carried over.
            _luceneArticoliSearcher.Clear();

            List<ParametroRicercaLucene> listParametriRicerca = new List<ParametroRicercaLucene>();

            // Blank text adds no parameter. The "starts with" parameter has every field flag set
            // to false and is limited to the article code through
            // IsAbilitataSoloRicercaInCodiceArticolo.
            if (!string.IsNullOrWhiteSpace(Inizia_SearchCriteria))
            {
                var par = new ParametroRicercaLucene(Inizia_SearchCriteria
                    , TipoRicercaStringa.IniziaCon
                    , isToBoost: false
                    , isAbilitataRicercaInCampiTipologici: false
                    , isAbilitataRicercaInCampiGerarchici: false
                    , isAbilitataRicercaInCampiCaratteristicaTecnica: false
                    , isAbilitataRicercaInCampoCodiceInterno: false
                    , isAbilitataRicercaInCampiCodiceFornitore: false
                    , isAbilitataRicercaInCampiDescrizione: false
                    , isAbilitataRicercaInCampiDescrizioneAggiuntive: false
                    , isAbilitataRicercaXTitleFrontend: false
                    , isAbilitataRicercaXShortDescription: false
                    , isAbilitataRicercaXLongDescription: false
                    , isAbilitataRicercaXSynonymous: false
                    , isAbilitataRicercaXModel: false
                    , isAbilitataRicercaXBrand: false
                    , isRicercaCodicePerContiene: true);
                par.IsAbilitataSoloRicercaInCodiceArticolo = true;

                listParametriRicerca.Add(par);
            }

            if (!string.IsNullOrWhiteSpace(Contiene_SearchCriteria))
            {
                // Type fields are searched only in non-hierarchical mode, and group fields (below)
                // only in hierarchical mode, so at most one of the two can be true.
                bool isActiveRicercaLucentiXTipologia = !Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica
                    && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXTipologia") == "1";

                bool isActiveRicercaLucentiXGruppo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica
                   && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXGruppo") == "1";

                bool isActiveRicercaLucentiXCT = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXCT") == "1";

                bool isActiveRicercaArticoloPerOarti = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaArticoloPerOarti;

                bool isActiveRicercaLucentiXCodiceFornitore = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXCodiceFornitore") == "1";

                bool isActiveRicercaLucentiXDescrizione = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXDescrizione") == "1";

                bool isActiveRicercaLucentiXDescrizioniAggiuntive = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXDescrizioniAggiuntive") == "1";

                bool isActiveRicercaLucentiXTitleFrontend = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXTitleFrontend") == "1";

                bool isActiveRicercaLucentiXShortDescription = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXShortDescription") == "1";

                bool isActiveRicercaLucentiXLongDescription = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXLongDescription") == "1";

                bool isActiveRicercaLucentiXSynonymous = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXSynonymous") == "1";

                bool isActiveRicercaLucentiXModel = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXModel") == "1";

                bool isActiveRicercaLucentiXBrand = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXBrand") == "1";

                // Each field group of the "contains" parameter follows its own setting, with "1"
                // meaning enabled.
                var par = new ParametroRicercaLucene(Contiene_SearchCriteria
                    , TipoRicercaStringa.Contiene
                    , isToBoost: false
                    , isAbilitataRicercaInCampiTipologici: isActiveRicercaLucentiXTipologia
                    , isAbilitataRicercaInCampiGerarchici: isActiveRicercaLucentiXGruppo
                    , isAbilitataRicercaInCampiCaratteristicaTecnica: isActiveRicercaLucentiXCT
                    , isAbilitataRicercaInCampoCodiceInterno: isActiveRicercaArticoloPerOarti
                    , isAbilitataRicercaInCampiCodiceFornitore: isActiveRicercaLucentiXCodiceFornitore
                    , isAbilitataRicercaInCampiDescrizione: isActiveRicercaLucentiXDescrizione
                    , isAbilitataRicercaInCampiDescrizioneAggiuntive: isActiveRicercaLucentiXDescrizioniAggiuntive
                    , isAbilitataRicercaXTitleFrontend: isActiveRicercaLucentiXTitleFrontend
                    , isAbilitataRicercaXShortDescription: isActiveRicercaLucentiXShortDescription
                    , isAbilitataRicercaXLongDescription: isActiveRicercaLucentiXLongDescription
                    , isAbilitataRicercaXSynonymous: isActiveRicercaLucentiXSynonymous
                    , isAbilitataRicercaXModel: isActiveRicercaLucentiXModel
                    , isAbilitataRicercaXBrand: isActiveRicercaLucentiXBrand
                    , isRicercaCodicePerContiene: true);
                par.IsEscludiRicercaInCodiceArticolo = IsAbilitataRicercaVeloceConFiltroTreCampi;
                listParametriRicerca.Add(par);
            }

            // Weighted ordering uses the V2 call. Synonyms are used only when both the setting and
            // the parameter check allow them. With both criteria blank, an empty parameter list is
            // still passed.
            if (GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveOrdinamentoPesato") == "1")
            {
                _luceneArticoliSearcher.AddRiceraToFacetingV2(listParametriRicerca
                , null
                , null
                , null
                , null
                , GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveRicercaSinonimi") == "1"
                 && GestioneParametri.IsAbilitatoUtilizzoRicercaXSinonimi(Ambiente.ambienteCorrente));
            }
            else
            {
                _luceneArticoliSearcher.AddRiceraToFaceting(listParametriRicerca);
            }

            // da metodi che usano il faceting questo metodo serve sempre sempre
            _luceneArticoliSearcher.GetFacetingLivelloOrListCT(0);

            // Reads the articles from the faceting state built by the calls above, so those calls
            // must run first. NumeroRigheMassimeInCarrello from the parameters is passed as the
            // argument.
            List<Articolo> list = _luceneArticoliSearcher.GetListaArticoloXRicercaAvanzataFromCurrentFaceting(Ambiente.ambienteCorrente.ParametriDAL.NumeroRigheMassimeInCarrello);

            GestioneArticolo.ModificaListaXPadriVarianti(
                Ambiente.ambienteCorrente,
                ref list,
                GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "IsActiveListingConPadriVarianti") == "1");

            _articoliFiltrati = list.ToList();

            // Same split as in SearchFilter: all cells on iOS, the first 30 elsewhere.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ArticoliCollection = new ObservableCollection<CellRicercaArticoloViewModel>(_articoliFiltrati.Select(i => GetCellRicercaArticoli(i)));
            }
            else
            {
                _articoliFiltrati.Take(_pageSize).ForEach(i =>
                {
                    ArticoliCollection.Add(GetCellRicercaArticoli(i));
                });
            }

            RaisePropertyChanged(nameof(TotalArticoli));
            StatoPannelloLista = TotalArticoli > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        /// <summary>
        /// Clears both indexed criteria and the results, returning to the parameter-entry state.
        /// </summary>
        private void ClearIndicizzata()
        {
            _page = 0;
            _contatorePosizione = 0;
            ItemSelectedLista = null;
            Inizia_SearchCriteria = string.Empty;
            Contiene_SearchCriteria = string.Empty;
            StatoPannelloLista = StatePanel.InserisciParametri;
            _articoliFiltrati = null;
            ArticoliCollection.Clear();
            RaisePropertyChanged(nameof(TotalArticoli));
        }

        private async void NextPage(CellRicercaArticoloViewModel cellaRicerca)
        {
            // Runs when the cell shown is exactly five before the end of the loaded pages: index
            // 25 on page 0 and 55 on page 1. With 95 results, index 25 adds results 30 to 59,
            // index 55 adds 60 to 89, and index 85 adds 90 to 94.
            if (ArticoliCollection.IndexOf(cellaRicerca) == ((_page + 1) * _pageSize) - 5)
            {
                _page++;
                await Task.Delay(150);
                // Skip and Take past the end return nothing, so once the list runs out no further
                // cells are added.
                _articoliFiltrati.Skip(_page * _pageSize).Take(_pageSize).ForEach(i =>
                {
                    ArticoliCollection.Add(GetCellRicercaArticoli(i));
                });
            }
        }

        //Varianti

        public bool IsVisibleQuartaVariante { get; private set; }

        public CellVariantiArticoloViewModel ItemSelectedVariante
        {
            get => _itemSelectedVariante;
            set
            {
                // Like the list selection, the check avoids redundant notifications. Here any
                // non-null variant becomes the selected article.
                if (_itemSelectedVariante != value)
                {
                    _itemSelectedVariante = value;
                    RaisePropertyChanged("ItemSelectedVariante");

                    if (_itemSelectedVariante != null)
                    {
                        ArticoloSelezionato = _itemSelectedVariante.Articolo;
                    }
                    else
                    {
                        ArticoloSelezionato = null;
                    }
                }
            }
        }

        public StatePanel StatoPannelloVarianti
        {
            get => _statoPannelloVarianti;
            set
            {
                _statoPannelloVarianti = value;
                RaisePropertyChanged("StatoPannelloVarianti");
            }
        }

        public string PrimaVariante
        {
            get => _primaVariante;
            set
            {
                _primaVariante = value;
                RaisePropertyChanged(nameof(PrimaVariante));
            }
        }

        public string SecondaVariante
        {
            get => _secondaVariante;
            set
            {
                _secondaVariante = value;
                RaisePropertyChanged(nameof(SecondaVariante));
            }
        }

        public string TerzaVariante
        {
            get => _terzaVariante;
            set
            {
                _terzaVariante = value;
                RaisePropertyChanged(nameof(TerzaVariante));
            }
        }

        public string QuartaVariante
        {
            get => _quartaVariante;
            set
            {
                _quartaVariante = value;
                RaisePropertyChanged(nameof(QuartaVariante));
            }
        }

        /// <summary>
        /// Async void, started from ShowDettaglioVarianti. It clears the previous selection and
        /// rows before loading the children of the given parent code.
        /// </summary>
        private async void LoadVariantiFiglio(string codiceInternoPadre)
        {
            ItemSelectedVariante = null;
            StatoPannelloVarianti = StatePanel.Caricamento;
            // Lets the loading state show before the synchronous data calls.
            await Task.Delay(150);
            FigliVariantiCollection.Clear();

            List<CaratteristicaTecnica> listCaratteristicheTecnicheArticoloPadre = Ambiente.ambienteCorrente.ArticoloDAL.GetListaCaratteristicheTecnicheXArticolo(codiceInternoPadre);

            // The parent's first four technical characteristics give the column headers. Missing
            // positions become null through ElementAtOrDefault and the null-conditional.
            PrimaVariante = listCaratteristicheTecnicheArticoloPadre.ElementAtOrDefault(0)?.Descrizione;
            SecondaVariante = listCaratteristicheTecnicheArticoloPadre.ElementAtOrDefault(1)?.Descrizione;
            TerzaVariante = listCaratteristicheTecnicheArticoloPadre.ElementAtOrDefault(2)?.Descrizione;
            QuartaVariante = listCaratteristicheTecnicheArticoloPadre.ElementAtOrDefault(3)?.Descrizione;
            // True when the parent has four or more characteristics. The auto-property does not
            // notify on its own, so the next line raises the change.
            IsVisibleQuartaVariante = listCaratteristicheTecnicheArticoloPadre.Count > 3;
            RaisePropertyChanged(nameof(IsVisibleQuartaVariante));

            List<string> listCodiciVariantiFigli = Ambiente.ambienteCorrente.ArticoloDAL.GetListaCodiciVariantiFigliFromCodicePadre(codiceInternoPadre);
            // With no child codes the advanced search is skipped and an empty list is used.
            List<Articolo> listVariantiFigli = !listCodiciVariantiFigli.Any() ? new List<Articolo>() :
                GestioneArticolo.GetListaArticoliAvanzata(
                    Ambiente.ambienteCorrente,
                    new ParametriXRicercaArticolo { ListaCodiciInterniArticolo = listCodiciVariantiFigli },
                    Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese,
                    "APP",
                    Ambiente.ambienteCorrente.UserCulture);

            foreach (Articolo articoloFiglio in listVariantiFigli)
            {
                // Each child's values are taken by position, so column N matches the parent header
                // at position N only if both lists use the same order. This makes one data call
                // per child.
                List<CaratteristicaTecnica> listCaratteristicheTecnicheArticoloFiglio = Ambiente.ambienteCorrente.ArticoloDAL.GetListaCaratteristicheTecnicheXArticolo(articoloFiglio.CodiceInterno);
                string varianteCaratteristicaTecnica1 = listCaratteristicheTecnicheArticoloFiglio.ElementAtOrDefault(0)?.ValoreXVisualizzazione;
                string varianteCaratteristicaTecnica2 = listCaratteristicheTecnicheArticoloFiglio.ElementAtOrDefault(1)?.ValoreXVisualizzazione;
                string varianteCaratteristicaTecnica3 = listCaratteristicheTecnicheArticoloFiglio.ElementAtOrDefault(2)?.ValoreXVisualizzazione;
                string varianteCaratteristicaTecnica4 = listCaratteristicheTecnicheArticoloFiglio.ElementAtOrDefault(3)?.ValoreXVisualizzazione;

                FigliVariantiCollection.Add(new CellVariantiArticoloViewModel(
                    articoloFiglio,
                    varianteCaratteristicaTecnica1,
                    varianteCaratteristicaTecnica2,
                    varianteCaratteristicaTecnica3,
                    varianteCaratteristicaTecnica4,
                    IsVisibleQuartaVariante));
            }

            // Shows the empty panel when the parent has no child variants.
            StatoPannelloVarianti = FigliVariantiCollection.Any() ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        private CellRicercaArticoloViewModel GetCellRicercaArticoli(Articolo articolo)
        {
            string marcaArticolo = null;
            if (_isVisibleMarcaArticolo)
            {
                // Looks up the brand by code; an unknown code leaves the label null.
                var marcaEfaunesima = _listaMarcheArticolo.Find(i => i.Codice == articolo.CodiceMarca);
                marcaArticolo = marcaEfaunesima?.Descrizione;
            }

            // The pre-increment gives each new cell the next position number, shared by all pages
            // of the current search.
            CellRicercaArticoloViewModel cellRicercaArticolo = new CellRicercaArticoloViewModel(articolo, marcaArticolo, _isVisibleCodiceDescrizioneEsterne, ++_contatorePosizione);

            // Both commands capture this cell, so a tap on a row acts on that row even when it is
            // not the current selection.
            cellRicercaArticolo.ShowImageCommand = new Command(() => ShowImage(cellRicercaArticolo));
            cellRicercaArticolo.OpenVariantiCommand = new Command(() => OpenVarianti(cellRicercaArticolo));
            return cellRicercaArticolo;
        }

        private void ShowImage(CellRicercaArticoloViewModel cellRicercaArticolo)
        {
            // The row is selected first so the image popup opens for ItemSelectedLista, at 700 by
            // 500.
            ItemSelectedLista = cellRicercaArticolo;
            PopUpManager.OpenFileMultimedialePopUp(ItemSelectedLista.Articolo, 700, 500);
        }

        private void OpenVarianti(CellRicercaArticoloViewModel cellRicercaArticolo)
        {
            // Selecting first sets ItemSelectedLista, which ShowDettaglioVarianti needs in order
            // to read the parent code.
            ItemSelectedLista = cellRicercaArticolo;
            ShowDettaglioVarianti();
        }
    }
}

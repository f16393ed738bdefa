/*
 * Drives a faceted article-search panel. The user types "starts with" and "contains" criteria, or
 * drills down through facet levels, and each action edits `_filtersCollection` and `SelectedLevel`
 * and pushes the filters to the Lucene searcher. `LoadFacetLevel`, or `LoadCTForced`, then queries
 * the searcher and rebuilds `FacetTreeCollection`, the breadcrumb, counts and button labels.
 * `SearchFilter` tries a barcode lookup before building Lucene search parameters, and the settings
 * panel adds code lists that go with every query. Results and panel closing go out as
 * MessagingCenter messages whose names end with the conversation id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using Login.BraneLio.Lucene.Client;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BLL = Login.BraneLio.BLL;
using Entity = Login.BraneLio.Entity;

namespace BraneLio.Forms.OrdineMvvm.FacetPanel
{
    /// <summary>
    /// Implements IDisposable so the owner can drop the commands, the settings-panel view model and
    /// the bound collections when the panel goes away.
    /// </summary>
    public class FacetPanelViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Raised by ClearFilter with both sender and event args set to null, so handlers must not
        /// depend on either argument.
        /// </summary>
        public event EventHandler<EventArgs> SetFocusCriterioRicerca;

        #region Fields

        /// <summary>
        /// Supplied by the constructor and never replaced. It keeps the faceting state: the search
        /// added through AddRiceraToFaceting, the filters pushed through AddFiltersToFaceting, and
        /// Clear to wipe both.
        /// </summary>
        LuceneArticoliSearcher _luceneArticoliSearcher;

        /// <summary>
        /// Ordered list of the chosen facets, with level facets added on drill-down and
        /// technical-feature facets toggled in and out. SelectLevel trims it with
        /// Take(SelectedLevel), which relies on the level facets sitting at the front in the order
        /// they were chosen.
        /// </summary>
        List<Login.BraneLio.Lucene.Utility.FacetEntity> _filtersCollection = new List<Login.BraneLio.Lucene.Utility.FacetEntity>();

        /// <summary>
        /// Appended to every MessagingCenter message name sent or subscribed here, so only
        /// listeners using the same id receive these messages.
        /// </summary>
        readonly Guid _conversationId;

        /// <summary>
        /// This and the two values below are read once from the current environment at
        /// construction; SetParemetriImpostazioniOrdine does not refresh them.
        /// </summary>
        readonly bool _isAbilitataRicercaArticoloPerOarti = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaArticoloPerOarti;

        /// <summary>
        /// Upper limit on the article count: LoadArticoli refuses to load above it, and
        /// IsAlertConferma is only set when the count is at or below it.
        /// </summary>
        readonly int _numeroMassimoArticoliInRicerca = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.NumeroMassimoArticoliInRicerca;
        /// <summary>
        /// Column count passed to every CellCategoriaViewModel built by LoadFacetLevel and
        /// LoadCTForced.
        /// </summary>
        readonly int _numberColumnsFacet = BLL.GestioneParametri.NumeroColonnePannelloFacet(Login.BraneLio.Ambiente.ambienteCorrente);

        /// <summary>
        /// True after a backward move through SelectLevel, false after a forward drill-down or a
        /// new search. LoadFacetLevel checks it so that a back move landing on a single level facet
        /// steps back again instead of auto-selecting that facet and drilling straight forward.
        /// </summary>
        bool _isPreviousLevel = false;

        bool _isVisibleMessagioCT = false;

        bool _isVisibleResetSelection = false;

        string _inizia_SearchCriteria;
        string _contiene_SearchCriteria;
        string _finisce_SearchCriteria;

        int _marginFilterInizia;
        int _marginFilterContiene;
        int _marginFilterFinisce;

        /// <summary>
        /// True when either the Inizia or the Contiene criterion is non-empty after SearchFilter;
        /// Finisce is not part of the test.
        /// </summary>
        bool _isFiltroA3CampiApplicato = false;

        /// <summary>
        /// Zero means the top level with no level facet chosen; SelectFacet adds one per level
        /// facet and SelectLevel sets it from the breadcrumb position.
        /// </summary>
        int _selectedLevel = 0;

        /// <summary>
        /// Reflects the last group built by the rebuild loop: true when the shown groups are
        /// navigation levels, false when they are technical-feature facets.
        /// </summary>
        bool _isLevelFilter = false;

        bool _isExpandedAll = false;

        /// <summary>
        /// Public field without change notification; it only feeds the IsAlertConferma calculation,
        /// so setting it refreshes nothing on screen.
        /// </summary>
        public bool IsLoadedArticoli = false;

        /// <summary>
        /// Snapshot of the technical-feature facets, taken when the last filter was a level facet.
        /// Later rebuilds only refresh its NrItems, and it drives group collapsing and the
        /// multi-select popup.
        /// </summary>
        List<Login.BraneLio.Lucene.Utility.FacetEntity> _listFacetCT;

        string _totaleFacet;

        /// <summary>
        /// This and the next three lists hold the codes chosen in the settings panel. They are null
        /// after any reset, are filled by SearchFiltriPanelImpostazioni, and are passed unchanged
        /// to every searcher query.
        /// </summary>
        List<string> _listaCodiciPromozione;

        List<string> _listaCodiciStatoArticolo;

        List<string> _listaCodiciCategoriaStatistica;

        List<string> _listaCodiciMarca;

        /// <summary>
        /// Shows or hides the settings panel; the constructor's commands and the reset paths toggle
        /// it.
        /// </summary>
        bool _isVisiblePanelImpostazioniFiltri = false;

        bool _isFiltroImpostazioniApplicato = false;

        string _infoFiltriApplicati;

        bool _isVisibleConferma;

        bool _isVisiblePulisci;

        bool _isAlertConferma;

        string _labelCercaButton;

        bool _isVisibleMessageCerca;

        string _labelMessageCerca;

        #endregion

        #region Proprieta

        /// <summary>
        /// Each flag here is true only when the order-settings code returns exactly "1". Tipologia
        /// needs hierarchical Lucene search off and Gruppo needs it on, so at most one of the two
        /// can be true.
        /// </summary>
        private bool _isActiveRicercaLucentiXTipologia = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica == false && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXTipologia") == "1";
        private bool _isActiveRicercaLucentiXGruppo = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXGruppo") == "1";
        private bool _isActiveRicercaLucentiXCT = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXCT") == "1";
        private bool _isActiveRicercaLucentiXBarcode = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXBarcode") == "1";
        private bool _isActiveRicercaLucentiXCodiceFornitore = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXCodiceFornitore") == "1";
        private bool _isActiveRicercaLucentiXDescrizione = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXDescrizione") == "1";

        /// <summary>
        /// When indexed-field filter management is disabled these seven flags default to true, so
        /// Contiene searches all those fields. Otherwise each follows its own setting.
        /// </summary>
        private bool _isActiveRicercaLucentiXDescrizioniAggiuntive = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXDescrizioniAggiuntive") == "1" : true;
        private bool _isActiveRicercaLucentiXTitleFrontend = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXTitleFrontend") == "1" : true;
        private bool _isActiveRicercaLucentiXShortDescription = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXShortDescription") == "1" : true;
        private bool _isActiveRicercaLucentiXLongDescription = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXLongDescription") == "1" : true;
        private bool _isActiveRicercaLucentiXSynonymous = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXSynonymous") == "1" : true;
        private bool _isActiveRicercaLucentiXModel = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXModel") == "1" : true;
        private bool _isActiveRicercaLucentiXBrand = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXBrand") == "1" : true;
        /// <summary>
        /// Backing field for IsVisibleGroupXNonAssociati; SetParemetriImpostazioniOrdine refreshes
        /// it through the property so bindings are notified.
        /// </summary>
        private bool _isVisibleGroupXNonAssociati = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsVisibleArticoliNonAssociati") == "1";
        private bool _isVisibleCodiceLungo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsVisibleCodiceLungo") == "1";
        private bool _isActiveOrdinamentoPesato = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveOrdinamentoPesato") == "1";
        /// <summary>
        /// Synonym search needs both the order setting and the global synonym parameter; it only
        /// reaches the searcher through the weighted-ordering call in SearchFilter.
        /// </summary>
        private bool _isActiveRicercaSinonimi = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaSinonimi") == "1" && BLL.GestioneParametri.IsAbilitatoUtilizzoRicercaXSinonimi(Login.BraneLio.Ambiente.ambienteCorrente);
        private bool _isActiveRicercheAlternative = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaAlternativa") == "1";
        private bool _isAbilitataRicercaIndicizzataConFiltroTreCampi = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsAbilitataRicercaIndicizzataConFiltroTreCampi") == "1";
        /// <summary>
        /// These two flags pick the keyboard for the Inizia and Contiene fields; the keyboard
        /// properties read them on every get.
        /// </summary>
        private bool _isActiveTastieraAlfanumericaFiltroIniziaIndicizzata = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveTastieraAlfanumericaFiltroIniziaIndicizzata") == "1";
        private bool _isActiveTastieraAlfanumericaFiltroContieneIndicizzata = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveTastieraAlfanumericaFiltroContieneIndicizzata") == "1";

        #region Flag Ricerca Lucene

        /// <summary>
        /// When false, LoadFacetLevel and LoadCTForced remove the non-associated facet, but only at
        /// level 0 with both text criteria blank.
        /// </summary>
        public bool IsVisibleGroupXNonAssociati
        {
            get
            {
                return _isVisibleGroupXNonAssociati;
            }
            set 
            {
                // Notifies only on an actual change, unlike most setters in this class, which
                // raise on every assignment.
                if (_isVisibleGroupXNonAssociati != value)
                {
                    _isVisibleGroupXNonAssociati = value;
                    RaisePropertyChanged("IsVisibleGroupXNonAssociati");
                }
            }
        }

        #endregion

        /// <summary>
        /// Breadcrumb of the chosen level facets. LoadPathLivelliFromFilters rebuilds it from
        /// _filtersCollection, and PreviousLevel reads its count and IsLast flags.
        /// </summary>
        public ObservableCollection<CellLevelPathViewModel> PathLevels { get; set; } = new ObservableCollection<CellLevelPathViewModel>();

        public bool IsVisibleMessagioCT
        {
            get { return _isVisibleMessagioCT; }
            set
            {
                // Raises the notification on every assignment, even when the value is unchanged.
                _isVisibleMessagioCT = value;
                RaisePropertyChanged("IsVisibleMessagioCT");
            }
        }

        /// <summary>
        /// Commando usato per cambiare tipo di ricerca se attiva
        /// </summary>
        public Xamarin.Forms.Command ChangeSearchType { get; set; }

        /// <summary>
        /// Commando usato per resettare la selezione dei livelli
        /// </summary>
        public Xamarin.Forms.Command ResetSelezioneCommand { get; private set; }

        /// <summary>
        /// Shown while any group is highlighted; SelectingCellFacet recomputes it, and the reset
        /// and reload paths force it to false.
        /// </summary>
        public bool IsVisibleResetSelection
        {
            get { return _isVisibleResetSelection; }
            set
            {
                _isVisibleResetSelection = value;
                RaisePropertyChanged("IsVisibleResetSelection");
            }
        }

        /// <summary>
        /// One CellCategoriaViewModel per facet field name; LoadFacetLevel and LoadCTForced clear
        /// and rebuild it on every call.
        /// </summary>
        public ObservableCollection<CellCategoriaViewModel> FacetTreeCollection { get; set; } = new ObservableCollection<CellCategoriaViewModel>();

        /// <summary>
        /// Reset selezione
        /// </summary>
        private void ResetSelezione()
        {
            // Clears only the group highlight; the chosen filters and the searcher state are left
            // untouched.
            FacetTreeCollection.ForEach(i =>
            {
                i.IsSelectedCell = false;
            });

            IsVisibleResetSelection = false;
        }

        /// <summary>
        /// Commando usato per effettuare la ricerca
        /// </summary>
        public Xamarin.Forms.Command SearchCommand { get; private set; }

        /// <summary>
        /// Commando usato per effettuare la pulizia della ricerca
        /// </summary>
        public Xamarin.Forms.Command ClearCommand { get; private set; }

        #region Flag ricerca indicizzata con filtro su 3 campi
        public bool IsAbilitataRicercaIndicizzataConFiltroTreCampi
        {
            get { return _isAbilitataRicercaIndicizzataConFiltroTreCampi; }
            set
            {
                _isAbilitataRicercaIndicizzataConFiltroTreCampi = value;
                RaisePropertyChanged("IsAbilitataRicercaIndicizzataConFiltroTreCampi");
            }
        }

        #endregion

        #region Ricerca Filtri

        /// <summary>
        /// Each text setter also drives its margin: 2 when the text has visible characters, 0 for
        /// null, empty or whitespace, so "  " gives 0.
        /// </summary>
        public string Inizia_SearchCriteria
        {
            get { return _inizia_SearchCriteria; }
            set
            {
                _inizia_SearchCriteria = value;
                RaisePropertyChanged("Inizia_SearchCriteria");
                // Whitespace-only counts as blank here, while SearchFilter's
                // IsFiltroA3CampiApplicato test uses IsNullOrEmpty and treats "  " as applied.
                MarginFilterInizia = string.IsNullOrWhiteSpace(_inizia_SearchCriteria) ? 0 : 2;
            }
        }

        public string Contiene_SearchCriteria
        {
            get { return _contiene_SearchCriteria; }
            set
            {
                _contiene_SearchCriteria = value;
                RaisePropertyChanged("Contiene_SearchCriteria");
                MarginFilterContiene = string.IsNullOrWhiteSpace(_contiene_SearchCriteria) ? 0 : 2;
            }
        }

        public string Finisce_SearchCriteria
        {
            get { return _finisce_SearchCriteria; }
            set
            {
                _finisce_SearchCriteria = value;
                RaisePropertyChanged("Finisce_SearchCriteria");
                MarginFilterFinisce = string.IsNullOrWhiteSpace(_finisce_SearchCriteria) ? 0 : 2;
            }
        }

        public int MarginFilterInizia
        {
            get
            {
                return _marginFilterInizia;
            }
            set
            {
                _marginFilterInizia = value;
                RaisePropertyChanged("MarginFilterInizia");
            }
        }

        public int MarginFilterContiene
        {
            get
            {
                return _marginFilterContiene;
            }
            set
            {
                _marginFilterContiene = value;
                RaisePropertyChanged("MarginFilterContiene");
            }
        }

        public int MarginFilterFinisce
        {
            get
            {
                return _marginFilterFinisce;
            }
            set
            {
                _marginFilterFinisce = value;
                RaisePropertyChanged("MarginFilterFinisce");
            }
        }

        /// <summary>
        /// Notifies only on change and then recomputes IsVisiblePulisci, which is also recomputed
        /// by SelectedLevel and IsFiltroImpostazioniApplicato.
        /// </summary>
        public bool IsFiltroA3CampiApplicato
        {
            get { return _isFiltroA3CampiApplicato; }
            set
            {
                if (_isFiltroA3CampiApplicato != value)
                {
                    _isFiltroA3CampiApplicato = value;
                    RaisePropertyChanged("IsFiltroA3CampiApplicato");
                    // Clear is shown when a level is chosen, a text filter is applied or a
                    // settings filter is active; all three setters run the same expression so it
                    // stays current.
                    IsVisiblePulisci = SelectedLevel != 0 || IsFiltroA3CampiApplicato || IsFiltroImpostazioniApplicato;
                }
            }
        }

        /// <summary>
        /// Numeric keyboard unless the alphanumeric setting is on. It is getter-only, so
        /// SetParemetriImpostazioniOrdine raises its notification by hand.
        /// </summary>
        public Keyboard KeyboardInizia_SearchCriteria
        {
            get
            {
                if (_isActiveTastieraAlfanumericaFiltroIniziaIndicizzata == false)
                {
                    return Keyboard.Numeric;
                }

                return Keyboard.Plain;
            }
        }

        public Keyboard KeyboardContiene_SearchCriteria
        {
            get
            {
                if (_isActiveTastieraAlfanumericaFiltroContieneIndicizzata == false)
                {
                    return Keyboard.Numeric;
                }

                return Keyboard.Plain;
            }
        }

        /// <summary>
        /// Funzione per iniziare una ricerca dalla barra di ricerca
        /// </summary>
        private void SearchFilter()
        {
            // Resets the drill-down first, with level 0, no filters, an empty searcher and no
            // breadcrumb, so every text search starts from the top.
            SelectedLevel = 0;
            _isPreviousLevel = false;
            _filtersCollection = new List<Login.BraneLio.Lucene.Utility.FacetEntity>();
            _luceneArticoliSearcher.Clear();
            ClearPathLevels();

            // Only Inizia and Contiene are tested; Finisce is never used in the search.
            IsFiltroA3CampiApplicato = !string.IsNullOrEmpty(Inizia_SearchCriteria) || !string.IsNullOrEmpty(Contiene_SearchCriteria);

            List<Entity.Articolo> listaArticoli = null;
            var lista = new List<string> { Inizia_SearchCriteria, Contiene_SearchCriteria };
            //Provo ad effettuare la ricerca per barcode se è valorizzata una sola stringa di ricerca
            if (_isActiveRicercaLucentiXBarcode)
            {
                // Barcode lookup runs only when exactly one of the two criteria is non-blank. For
                // example, Inizia "8001" with Contiene empty gives "8001", while both filled gives
                // null and skips the lookup.
                var criterioRicercaBarcode = lista.Where(i => !string.IsNullOrWhiteSpace(i)).Count() == 1 ? lista.Where(i => !string.IsNullOrWhiteSpace(i)).First() : null;

                if (criterioRicercaBarcode != null)
                {
                    // Built with TipoRicercaStringa.EscludiDaConfigurazione and handed to the BLL
                    // barcode lookup, which returns the matching articles.
                    var parametroRicercaBarcode = new Entity.ParametroRicercaStringa(criterioRicercaBarcode, Entity.TipoRicercaStringa.EscludiDaConfigurazione);
                    listaArticoli = BLL.GestioneArticolo.GetListaArticoloFromRicercaBarcode(Login.BraneLio.Ambiente.ambienteCorrente, parametroRicercaBarcode);
                }
            }
            //Ho trovato un articolo con ricerca barcode e carico la lista nel picking
            if (listaArticoli != null && listaArticoli.Any())
            {
                // A barcode hit skips faceting entirely: the articles go to the listeners and the
                // panel state is cleared. Because LoadFacetLevel is not called, the facet tree is
                // cleared here directly.
                MessagingCenter.Send(listaArticoli, string.Format("LoadArticoliLuceneFromBarcode_{0}", _conversationId));

                SelectedLevel = 0;
                _isPreviousLevel = false;
                ClearFacetTreeCollection();
                IsVisibleResetSelection = false;
                _filtersCollection = new List<Login.BraneLio.Lucene.Utility.FacetEntity>();
                _luceneArticoliSearcher.Clear();
                ClearPathLevels();
                return;
            }
            //Non ho trovato nessun articolo proseguo con la ricerca
            var parametriRicercaLucene = new List<Entity.ParametroRicercaLucene>();

            // The Inizia criterion uses LikePrimoCarattere and is limited to the article code; all
            // the positional field flags are passed false except the final one.
            if (!string.IsNullOrWhiteSpace(Inizia_SearchCriteria))
            {
                var ricercaIniziaCriteria = new Entity.ParametroRicercaLucene(Inizia_SearchCriteria, Entity.TipoRicercaStringa.LikePrimoCarattere, false,
                false, false, false, false, false, false, false, false, false, false, false, false, false, true);
                // Limits this parameter to the article code, on top of the false field flags
                // passed to the constructor.
                ricercaIniziaCriteria.IsAbilitataSoloRicercaInCodiceArticolo = true;

                parametriRicercaLucene.Add(ricercaIniziaCriteria);
            }

            if (!string.IsNullOrWhiteSpace(Contiene_SearchCriteria))
            {
                // The Contiene criterion uses Like over the fields enabled by the settings flags.
                // The positional order of these booleans must match the ParametroRicercaLucene
                // constructor, because swapping two silently changes which field is searched.
                var ricercaContieneCriteria = new Entity.ParametroRicercaLucene(Contiene_SearchCriteria, Entity.TipoRicercaStringa.Like, false,
                _isActiveRicercaLucentiXTipologia, _isActiveRicercaLucentiXGruppo, _isActiveRicercaLucentiXCT, _isAbilitataRicercaArticoloPerOarti, _isActiveRicercaLucentiXCodiceFornitore, _isActiveRicercaLucentiXDescrizione,
                _isActiveRicercaLucentiXDescrizioniAggiuntive, _isActiveRicercaLucentiXTitleFrontend, _isActiveRicercaLucentiXShortDescription, _isActiveRicercaLucentiXLongDescription, _isActiveRicercaLucentiXSynonymous, _isActiveRicercaLucentiXModel, _isActiveRicercaLucentiXBrand, true);

                // With three-field filtering enabled, Contiene skips the article code, leaving
                // code matching to the Inizia criterion.
                ricercaContieneCriteria.IsEscludiRicercaInCodiceArticolo = IsAbilitataRicercaIndicizzataConFiltroTreCampi;

                parametriRicercaLucene.Add(ricercaContieneCriteria);
            }

            // Weighted ordering picks the V2 call, which is the only path that also passes the
            // synonym flag; both calls pass the settings-panel code lists.
            if (_isActiveOrdinamentoPesato)
            {
                _luceneArticoliSearcher.AddRiceraToFacetingV2(parametriRicercaLucene, _listaCodiciPromozione, _listaCodiciStatoArticolo, _listaCodiciCategoriaStatistica, _listaCodiciMarca, _isActiveRicercaSinonimi);
            }
            else
            {
                _luceneArticoliSearcher.AddRiceraToFaceting(parametriRicercaLucene, _listaCodiciPromozione, _listaCodiciStatoArticolo, _listaCodiciCategoriaStatistica, _listaCodiciMarca);
            }

            // Loads the top-level facets for the search just registered; SelectedLevel is 0 and
            // the filter list is empty at this point.
            LoadFacetLevel();
        }

        /// <summary>
        /// Funzione per fare la pulizia dei campi di ricerca
        /// </summary>
        public void ClearFilter()
        {
            // Setting the text through the properties also resets the three margins to 0. The
            // settings-panel code lists are kept; callers that want a full reset null them before
            // calling this.
            Inizia_SearchCriteria = string.Empty;
            Contiene_SearchCriteria = string.Empty;
            Finisce_SearchCriteria = string.Empty;

            // Set explicitly because the text setters do not touch it; this also recomputes
            // IsVisiblePulisci.
            IsFiltroA3CampiApplicato = false;

            // Tells other listeners on this conversation to clear their own extended criteria,
            // then asks the view to refocus the search field.
            MessagingCenter.Send(string.Empty, string.Format("ExtendedClear_{0}", _conversationId));
            SetFocusCriterioRicerca?.Invoke(null, null);
            SelectedLevel = 0;
            _isPreviousLevel = false;
            ClearFacetTreeCollection();
            IsVisibleResetSelection = false;
            _filtersCollection = new List<Login.BraneLio.Lucene.Utility.FacetEntity>();
            _luceneArticoliSearcher.Clear();
            ClearPathLevels();

            // Reloads level 0 without any text search, so the panel shows the unfiltered top
            // facets instead of staying empty.
            LoadFacetLevel();
        }

        /// <summary>
        /// Commando usato per tornare al livello precedente nella ricerca
        /// </summary>
        public Xamarin.Forms.Command PreviousLevelCommand { get; private set; }

        /// <summary>
        /// Commando usato per espandere tutti i gruppi della cerca
        /// </summary>
        public Xamarin.Forms.Command ExpandAllGroupCommand { get; private set; }

        /// <summary>
        /// Always notifies, and also notifies the getter-only IsVisibleLoadForcedCT and
        /// IsVisibleNavigationBar, which depend on it.
        /// </summary>
        public int SelectedLevel
        {
            get
            {
                return _selectedLevel;
            }
            set
            {
                _selectedLevel = value;
                RaisePropertyChanged("SelectedLevel");
                RaisePropertyChanged("IsVisibleLoadForcedCT");
                RaisePropertyChanged("IsVisibleNavigationBar");
                // Same expression as in the other two filter setters, so the Clear button follows
                // every level change.
                IsVisiblePulisci = SelectedLevel != 0 || IsFiltroA3CampiApplicato || IsFiltroImpostazioniApplicato;
            }
        }

        public bool IsLevelFilter
        {
            get
            {
                return _isLevelFilter;
            }
            set
            {
                _isLevelFilter = value;
                RaisePropertyChanged("IsLevelFilter");
                RaisePropertyChanged("IsVisibleLoadForcedCT");
            }
        }

        public bool IsExpandedAll
        {
            get
            {
                return _isExpandedAll;
            }
            set
            {
                _isExpandedAll = value;
                RaisePropertyChanged("IsExpandedAll");
            }
        }

        /// <summary>
        /// Flag visibilità del pulsante carica CT forzato
        /// </summary>
        public bool IsVisibleLoadForcedCT
        {
            get
            {
                // Needs a level above 0, level groups on screen, and the global forced-loading
                // parameter.
                return SelectedLevel != 0 && IsLevelFilter && Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoCaricamentoForzatoCaratteristiche;
            }
        }

        /// <summary>
        /// Flag viibilità della barra di navigazione dei livelli
        /// </summary>
        public bool IsVisibleNavigationBar
        {
            // At level 0 the bar still shows when a settings-filter summary exists, because
            // InfoFiltriApplicati also raises this notification.
            get { return SelectedLevel != 0 || string.IsNullOrEmpty(InfoFiltriApplicati) == false; }
        }

        /// <summary>
        /// Rebuilds the breadcrumb from scratch, one cell per level facet in _filtersCollection
        /// order; technical-feature filters are skipped.
        /// </summary>
        private void LoadPathLivelliFromFilters()
        {
            ClearPathLevels();

            // Each lambda captures its own loop variable (C# 5 and later foreach semantics), so
            // tapping a cell returns to that cell's level.
            foreach (var levelFilters in _filtersCollection.Where(i => i.IsLevelFilter))
            {
                var cellPath = new CellLevelPathViewModel(levelFilters);

                cellPath.SelectLevelCommand = new Command(() =>
                {
                    SelectLevel(levelFilters);
                });

                PathLevels.Add(cellPath);
            }

            // Marks the final cell; PreviousLevel uses IsLast to find the cell before it.
            if (PathLevels.Count != 0)
            {
                PathLevels.LastOrDefault().IsLast = true;
            }

        }

        /// <summary>
        /// Moves back to a chosen breadcrumb level and reloads its facets.
        /// </summary>
        private void SelectLevel(Login.BraneLio.Lucene.Utility.FacetEntity facetEntity)
        {
            // The level is the cell's position plus one. For example, with three cells, tapping
            // the second gives index 1, so SelectedLevel becomes 2 and the filters are cut to
            // their first two entries, which also drops any technical-feature filters after them.
            SelectedLevel = PathLevels.IndexOf(PathLevels.FirstOrDefault(i => i.FacetEntity == facetEntity)) + 1;
            _isPreviousLevel = true;
            // Take keeps the first SelectedLevel entries, so this only lines up with the
            // breadcrumb while the level facets lead the list.
            _filtersCollection = _filtersCollection.Take(SelectedLevel).ToList();
            _luceneArticoliSearcher.AddFiltersToFaceting(_filtersCollection);
            LoadPathLivelliFromFilters();
            LoadFacetLevel();
        }

        /// <summary>
        /// Torno al livello precedente nella ricerca
        /// </summary>
        private void PreviousLevel()
        {
            // With two or more cells it returns to the cell before the last. With exactly one it
            // goes back to level 0, rerunning the text search when criteria exist or clearing
            // otherwise. With no cells it does nothing.
            if (PathLevels.Count > 1)
            {
                // The only cell with IsLast true is the last one, so this picks the one just
                // before it.
                var facetEntity = PathLevels.LastOrDefault(i => i.IsLast == false)?.FacetEntity;

                if (facetEntity != null)
                {
                    SelectLevel(facetEntity);
                }
            }
            else if (PathLevels.Count == 1)
            {
                // Tests with IsNullOrEmpty, so whitespace-only criteria rerun SearchFilter rather
                // than ClearFilter.
                if (string.IsNullOrEmpty(Inizia_SearchCriteria) == false || string.IsNullOrEmpty(Contiene_SearchCriteria) == false)
                {
                    SearchFilter();
                }
                else
                {
                    ClearFilter();
                }
            }
        }

        /// <summary>
        /// Espando tutti i gruppi della ricerca
        /// </summary>
        private void ExpandAllGroup()
        {
            // Toggles the flag and stores it in the cache as "1" or "0" under the same key the
            // constructor reads, so the choice survives a new panel.
            IsExpandedAll = !IsExpandedAll;
            BLL.GestioneUtility.InsertOrUpdateCache(Login.BraneLio.Ambiente.ambienteCorrente, "IsExpandedAllGroupCT", new Dictionary<string, string>() { { "IsExpandedAllGroupCT", IsExpandedAll ? "1" : "0" } });

            // Pushes the new state to every existing group; groups built later receive
            // IsExpandedAll through their constructor.
            FacetTreeCollection.ForEach(i =>
            {
                i.IsExpandedAll = IsExpandedAll;
            });
        }

        #endregion

        /// <summary>
        /// Holds an already formatted count: the number of values in the first group for level
        /// views, or the number of groups for technical-feature views.
        /// </summary>
        public string TotaleFacet
        {
            get { return _totaleFacet; }
            set
            {
                _totaleFacet = value;
                RaisePropertyChanged("TotaleFacet");
            }
        }

        #endregion

        /// <summary>
        /// Wires every command, builds the settings panel and subscribes to the full-reset message.
        /// No facets are loaded here; the first load comes from a search, a clear or a reset.
        /// </summary>
        public FacetPanelViewModel(Login.BraneLio.Lucene.Client.LuceneArticoliSearcher luceneArticoliSearcher, Entity.TestataOrdine testataOrdine, Guid conversationId)
        {
            _luceneArticoliSearcher = luceneArticoliSearcher;
            _conversationId = conversationId;

            // Restores the saved expand-all choice, but only when a cache entry exists; it reads
            // the value of the first entry.
            var parametriLucene = BLL.GestioneUtility.GetCache(Login.BraneLio.Ambiente.ambienteCorrente, "IsExpandedAllGroupCT");

            if (parametriLucene != null)
            {
                IsExpandedAll = parametriLucene.FirstOrDefault().Value == "1";
            }

            // The settings panel's commands call back into this view model: confirm applies the
            // chosen codes and reruns the search, and clear empties them and reruns it.
            PanelImpostazioniFiltri = new ImpostazioniFiltri.PanelImpostazioniFiltriViewModel(testataOrdine)
            {
                ClosePanelCommand = new Command(() => IsVisiblePanelImpostazioniFiltri = false),
                ConfimPanelCommand = new Command(SearchFiltriPanelImpostazioni),
                ClearPanelCommand = new Command(PulisciFiltriPanelImpostazioni)
            };

            // Each command below calls a private method of this class.
            ResetSelezioneCommand = new Command(ResetSelezione);

            SearchCommand = new Command(SearchFilter);

            ClearCommand = new Command(ClearFilter);

            PreviousLevelCommand = new Command(PreviousLevel);

            ExpandAllGroupCommand = new Command(ExpandAllGroup);

            LoadArticoliCommand = new Command(LoadArticoli);

            // Closing broadcasts CloseAllPannels for this conversation and does not change any
            // search state here.
            CloseFacetPanelCommand = new Command(() => MessagingCenter.Send(string.Empty, string.Format("CloseAllPannels_{0}", _conversationId)));
            ClearFacetPanelCommand = new Command(ClearFacetPanel);

            // On ResetAllFieldRicercaLucene it hides and empties the settings panel, drops the
            // code lists and summary, then runs ClearFilter so the text criteria and the
            // drill-down reset as well.
            MessagingCenter.Subscribe<string>(this, string.Format("ResetAllFieldRicercaLucene_{0}", _conversationId), (msg) =>
            {
                IsVisiblePanelImpostazioniFiltri = false;
                PanelImpostazioniFiltri.PulisciFiltri();

                _listaCodiciPromozione = null;
                _listaCodiciStatoArticolo = null;
                _listaCodiciCategoriaStatistica = null;
                _listaCodiciMarca = null;
                IsFiltroImpostazioniApplicato = false;
                InfoFiltriApplicati = string.Empty;

                ClearFilter();
            });

            LoadCTForcedCommand = new Command(LoadCTForced);

            ShowImpostazioniFiltriCommand = new Command(() => IsVisiblePanelImpostazioniFiltri = true);
        }

        /// <summary>
        /// Funzione di caricamento dei facet di ricerca
        /// </summary>
        public async void LoadFacetLevel()
        {
            // Before clearing, it records which groups had chosen values and which group was
            // highlighted; the rebuild sorts those groups first and restores the highlight by
            // field name.
            var selectedGroups = FacetTreeCollection.Where(i => i.FieldValuesCollection.Any(y => _filtersCollection.Contains(y.FacetEntity))).Select(i => i.FacetPadre.FieldName).ToList();

            // Only the field name of this old group is used later, so the highlight survives even
            // though the group objects are rebuilt.
            var selectedGroupFacet = FacetTreeCollection.FirstOrDefault(i => i.IsSelectedCell);

            // Clears the tree before the query, so while the loading popup is open the view shows
            // no stale groups.
            ClearFacetTreeCollection();

            IsVisibleResetSelection = false;

            IsVisibleMessagioCT = false;

            LabelCercaButton = "Cerca";

            // The loading popup opens, then the 150 ms delay yields the UI thread so the popup can
            // appear before the synchronous searcher call blocks it.
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            // Given the current level and filters, the searcher returns either the next level's
            // facets or the technical-feature list, told apart by each entity's IsLevelFilter.
            var faceting = _luceneArticoliSearcher.GetFacetingLivelloOrListCT(SelectedLevel, _filtersCollection, _listaCodiciPromozione, _listaCodiciStatoArticolo, _listaCodiciCategoriaStatistica, _listaCodiciMarca);

            // Hides the non-associated facet only at the unfiltered top level and only when the
            // setting is off.
            if (IsVisibleGroupXNonAssociati == false && SelectedLevel == 0 && string.IsNullOrWhiteSpace(Inizia_SearchCriteria) && string.IsNullOrWhiteSpace(Contiene_SearchCriteria))
            {
                faceting.Remove(faceting.FirstOrDefault(i => i.IsFacetXNonAssociati));
            }

            // An empty result splits two ways. In non-hierarchical mode beyond level 1 it is
            // treated as a leaf: totals are computed and articles are loaded. Otherwise an alert
            // offers a reset at level 0, or a step back at deeper levels.
            if (faceting.Count == 0)
            {
                PopUpManager.ClosePopUpCaricamento();

                // In this leaf branch the tree is already empty, so without level filters
                // GetNumberItemsFilterSelected sums nothing; the count comes from the last
                // filter's NrItems when that filter is a level facet.
                if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica == false && SelectedLevel > 1)
                {
                    var nrTotaleFacet = GetNumberItemsFilterSelected();
                    IsVisibleConferma = nrTotaleFacet > 0;
                    // Example: with the maximum at 500, articles not yet loaded and 320 counted
                    // items, the alert flag is true; with 800 items it is false.
                    IsAlertConferma = IsLoadedArticoli == false && IsVisibleConferma && nrTotaleFacet <= _numeroMassimoArticoliInRicerca;
                    IsVisibleMessageCerca = IsVisibleConferma && SelectedLevel == 0;
                    LabelMessageCerca = string.Format("Totale Articoli {0}", nrTotaleFacet.ToString("#,0"));
                    LabelCercaButton = string.Format("Cerca ({0})", nrTotaleFacet.ToString("#,0"));
                    // The tree is empty here, so TotaleFacet ends up "0" either way.
                    TotaleFacet = IsLevelFilter ? FacetTreeCollection.FirstOrDefault()?.FieldValuesCollection.Count.ToString("#,0") ?? "0" : FacetTreeCollection.Count.ToString("#,0");
                    IsVisibleMessagioCT = true;
                    LoadArticoli();
                }
                else
                {
                    // Alert sized 250 by 400; the reset and back actions run only after the user
                    // confirms.
                    var alertPopUpViewModel = new PopUpMvvm.AlertPopUpViewModel(TranslateHelper.GetLabel("PopUpAlert.Attenzione"), TranslateHelper.GetLabel("PannelloCaricamento.NessunArticoloTrovato"), TranslateHelper.GetLabel("PopUpAlert.Ok"), 250, 400);
                    PopUpManager.OpenPopUp(alertPopUpViewModel);
                    alertPopUpViewModel.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        // At level 0 there is nothing to step back to, so the same full reset as
                        // ClearFacetPanel runs; deeper levels move back one breadcrumb step.
                        if (SelectedLevel == 0)
                        {
                            IsVisiblePanelImpostazioniFiltri = false;
                            PanelImpostazioniFiltri.PulisciFiltri();

                            _listaCodiciPromozione = null;
                            _listaCodiciStatoArticolo = null;
                            _listaCodiciCategoriaStatistica = null;
                            _listaCodiciMarca = null;
                            IsFiltroImpostazioniApplicato = false;
                            InfoFiltriApplicati = string.Empty;

                            ClearFilter();
                        }
                        else
                        {
                            PreviousLevel();
                        }
                    });
                }
            }
            else
            {
                // A lone level facet after a back move triggers another PreviousLevel, so a level
                // with a single choice is skipped in both directions.
                if (faceting.Count == 1 && faceting.FirstOrDefault()?.IsLevelFilter == true && _isPreviousLevel)
                {
                    PreviousLevel();
                }
                else if (faceting.Count == 1 && faceting.FirstOrDefault()?.IsLevelFilter == true)
                {
                    // A lone level facet otherwise selects itself. That drills one level deeper
                    // and reruns LoadFacetLevel, so a chain of single-choice levels is passed
                    // through automatically.
                    SelectFacet(faceting.FirstOrDefault());
                }
                else
                {

                    // When the groups are technical features, the snapshot is replaced if the last
                    // filter is a level facet (first view after drilling) and otherwise only has
                    // its counts refreshed.
                    if (faceting.FirstOrDefault().IsLevelFilter == false)
                    {
                        LoadRiferimentiTotaliCT(faceting, _filtersCollection.LastOrDefault()?.IsLevelFilter ?? false);
                    }


                    // Group order: non-associated facets last, then groups that already had chosen
                    // values, then "Marca", then alphabetical by field name.
                    var listFacetField = faceting.OrderBy(i => i.IsFacetXNonAssociati).ThenByDescending(i => selectedGroups.Any(y => y == i.FieldName)).ThenByDescending(i => i.FieldName == "Marca").ThenBy(i => i.FieldName).Select(i => i.FieldName).Distinct();

                    foreach (var item in listFacetField)
                    {
                        var fieldName = item;

                        var facetCollection = new List<CellFacetViewModel>();

                        // Values in a group are sorted with the non-associated facet last, then by
                        // value, and each becomes a cell through CreateCellFacet.
                        faceting.Where(i => i.FieldName == fieldName).OrderBy(i => i.IsFacetXNonAssociati).ThenBy(i => i.FieldValue).ForEach(i => facetCollection.Add(CreateCellFacet(i)));

                        // Overwritten on each pass, so after the loop it reflects the last group
                        // built.
                        IsLevelFilter = faceting.Where(i => i.FieldName == fieldName).OrderBy(i => i.IsFacetXNonAssociati).ThenBy(i => i.FieldValue).First().IsLevelFilter;

                        // Technical-feature groups start collapsed when the snapshot holds more
                        // than one value for the field. For example, a field with three snapshot
                        // entries gives collapsed, and one with a single entry gives expanded.
                        bool isCollapsed = (IsLevelFilter == false && _listFacetCT.Count(i => i.FieldName == fieldName) > 1);

                        // Declared before assignment so the command lambdas in the initializer can
                        // capture the group being built.
                        CellCategoriaViewModel cellGroup = null;
                        cellGroup = new CellCategoriaViewModel(facetCollection, IsExpandedAll, isCollapsed, _numberColumnsFacet)
                        {
                            SelectingCellCommand = new Command(() =>
                            {
                                SelectingCellFacet(cellGroup);
                            }),

                            OpenMultipleSelectionCommand = new Command(() =>
                            {
                                OpenMultipleSelection(cellGroup);
                            }),
                        };

                        // Restores the earlier highlight by matching field names, because the
                        // group objects are new.
                        if (fieldName == selectedGroupFacet?.FacetPadre?.FieldName)
                        {
                            cellGroup.IsSelectedCell = true;
                            cellGroup.IsVisibleListingFacet = true;
                        }

                        FacetTreeCollection.Add(cellGroup);
                    }

                    // Totals come from GetNumberItemsFilterSelected and feed the confirm button,
                    // the alert flag, the level-0 message and the "Cerca (n)" label, formatted
                    // with thousands separators, for example "Cerca (1,250)" under an
                    // invariant-style culture.
                    var nrTotaleFacet = GetNumberItemsFilterSelected();
                    IsVisibleConferma = nrTotaleFacet > 0;
                    // True only while articles are not yet loaded, at least one item is counted
                    // and the count is within the maximum; LoadArticoli reads this flag to choose
                    // between sending articles and just closing panels.
                    IsAlertConferma = IsLoadedArticoli == false && IsVisibleConferma && nrTotaleFacet <= _numeroMassimoArticoliInRicerca;
                    IsVisibleMessageCerca = IsVisibleConferma && SelectedLevel == 0;
                    LabelMessageCerca = string.Format("Totale Articoli {0}", nrTotaleFacet.ToString("#,0"));
                    LabelCercaButton = string.Format("Cerca ({0})", nrTotaleFacet.ToString("#,0"));
                    TotaleFacet = IsLevelFilter ? FacetTreeCollection.FirstOrDefault()?.FieldValuesCollection.Count.ToString("#,0") ?? "0" : FacetTreeCollection.Count.ToString("#,0");
                    PopUpManager.ClosePopUpCaricamento();

                    // In technical-feature views, articles load at once when exactly one article
                    // is counted, or when there is a single group holding a single value.
                    if (IsLevelFilter == false)
                    {
                        // The count is a float, so the comparison with 1 is exact only because
                        // NrItems values are whole numbers converted to float.
                        if (nrTotaleFacet == 1 ||
                        (FacetTreeCollection.Count == 1 && FacetTreeCollection.FirstOrDefault()?.FieldValuesCollection.Count == 1))
                        {
                            LoadArticoli();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recupero i flag del riferimento totale per C/T
        /// per mantenere la selezione dei facet relativi
        /// </summary>
        /// <param name="listaFacet"></param>
        /// <param name="isPassaggio"></param>
        private void LoadRiferimentiTotaliCT(List<Login.BraneLio.Lucene.Utility.FacetEntity> listaFacet, bool isPassaggio)
        {
            // When the last filter is a level facet, the snapshot becomes the incoming list
            // itself.
            if (isPassaggio)
            {
                _listFacetCT = listaFacet;
            }
            else
            {
                _listFacetCT.ForEach(i =>
                {
                    // Otherwise each snapshot entry takes NrItems from the matching incoming facet
                    // (matched with ==), or 0 when absent, so values missing from the new result
                    // stay listed with a zero count.
                    i.NrItems = listaFacet.FirstOrDefault(y => y == i)?.NrItems ?? 0;
                });
            }
        }

        /// <summary>
        /// Creazione dei facet
        /// </summary>
        /// <param name="facetEntity"></param>
        private CellFacetViewModel CreateCellFacet(Login.BraneLio.Lucene.Utility.FacetEntity facetEntity)
        {
            // A cell starts selected when its entity is already among the chosen filters (compared
            // with ==).
            bool isSelected = _filtersCollection.Any(i => i == facetEntity);

            CellFacetViewModel cellFacet = new CellFacetViewModel(facetEntity, isSelected);

            // The tap shows the selection effect, waits 50 ms so it can render, then calls
            // SelectFacet, which reloads the whole tree.
            cellFacet.SelectFacetCommand = new Command(async () =>
            {
                cellFacet.SetEffettoSelezione();
                await Task.Delay(50);
                SelectFacet(cellFacet.FacetEntity);
            });

            return cellFacet;

        }

        /// <summary>
        /// Selezione del facet
        /// </summary>
        private void SelectFacet(Login.BraneLio.Lucene.Utility.FacetEntity facetEntity)
        {
            // A level facet drills down: it is appended, the level rises and the breadcrumb is
            // rebuilt. Any other facet toggles in or out of the filters. Both paths push the full
            // list to the searcher and reload.
            if (facetEntity.IsLevelFilter)
            {
                SelectedLevel++;
                _isPreviousLevel = false;

                _filtersCollection.Add(facetEntity);
                _luceneArticoliSearcher.AddFiltersToFaceting(_filtersCollection);

                LoadPathLivelliFromFilters();
            }
            else
            {
                // Contains and Remove use the entity's equality, so a facet matching a chosen one
                // is removed even if it is a different instance.
                if (_filtersCollection.Contains(facetEntity))
                {
                    _filtersCollection.Remove(facetEntity);

                    _luceneArticoliSearcher.AddFiltersToFaceting(_filtersCollection);
                }
                else
                {
                    _filtersCollection.Add(facetEntity);
                    _luceneArticoliSearcher.AddFiltersToFaceting(_filtersCollection);
                }

            }

            LoadFacetLevel();
        }

        /// <summary>
        /// Keeps at most one technical-feature group highlighted: tapping the highlighted group
        /// clears it, and tapping another moves the highlight. Taps on level groups change nothing
        /// but the reset-button visibility.
        /// </summary>
        private void SelectingCellFacet(CellCategoriaViewModel cellGroup)
        {
            if (cellGroup.FacetPadre.IsLevelFilter == false)
            {
                if (cellGroup.IsSelectedCell)
                {
                    cellGroup.IsSelectedCell = false;
                }
                else
                {
                    // Clears the previous highlight before setting the new one, so only one group
                    // stays highlighted.
                    var oldSelection = FacetTreeCollection.FirstOrDefault(i => i.IsSelectedCell);

                    if (oldSelection != null)
                    {
                        oldSelection.IsSelectedCell = false;
                    }

                    cellGroup.IsSelectedCell = true;
                }
            }

            // Recomputed after every tap, so the reset button follows the highlight state.
            IsVisibleResetSelection = FacetTreeCollection.Any(i => i.IsSelectedCell);
        }

        /// <summary>
        /// Highlights the group, then opens a multi-select popup over all snapshot values for that
        /// field, but only when there is more than one value.
        /// </summary>
        private void OpenMultipleSelection(CellCategoriaViewModel cellGroup)
        {
            //Seleziono gruppo e deseleziono altri se presenti
            SelectingCellFacet(cellGroup);

            // Values come from the snapshot rather than the displayed cells, so the popup offers
            // values whose count is now zero.
            var facetCollection = _listFacetCT.Where(i => i.FieldName == cellGroup.FacetPadre.FieldName).ToList();

            // A field with a single value opens no popup; tapping the cell itself toggles it.
            if (facetCollection.Count > 1)
            {
                //Recupero valori selezionati per C/T
                var selectedFacetValues = _filtersCollection.Where(i => i.FieldName == cellGroup.FacetPadre.FieldName).Select(i => i.FieldValue).ToList();
                // Carico il popup di multi selezione per il gruppo C/T, calcolo l'altezza del popup
                // Divido in gruppo di 3 le facetCollection e moltiplico il risultato per 60
                // Sommo il risultato con l'altezza di base che è 400
                int height;
                // Rows are the value count divided by 3. Examples: 12 values give 4 rows and
                // height 400; 14 give 4.67, ceiling 5, so 460; 24 give 8, so 640; 25 give 8.33 and
                // hit the 700 cap.
                decimal number = decimal.Divide(facetCollection.Count, 3);
                // Heights only range from 400 to 700; the popup width is fixed at 900.
                if (number <= 4)
                {
                    height = 400;
                }
                else if (number > 4 && number <= 8)
                {
                    // Ceiling rounds a partial row up, so 13 values (4.33 rows) already count as 5
                    // rows and give 460.
                    height = 400 + (60 * (decimal.ToInt16(decimal.Ceiling(number)) - 4));
                }
                else
                {
                    // Any value count above 24 uses the fixed 700 height.
                    height = 700;
                }
                // The popup receives the field name, the snapshot values and the currently chosen
                // values, so it opens with the existing choices marked.
                var facetSelectionPopUp = new PopUpMvvm.FacetSelectionPopUpViewModel(cellGroup.FacetPadre.FieldName, facetCollection, selectedFacetValues, 900, height);

                PopUpManager.OpenPopUp(facetSelectionPopUp);
                // Closing without confirming changes no filters.
                facetSelectionPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                facetSelectionPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    //Aggiorno CT facet lista popup aggiungendo o rimuovendo
                    foreach (var cellFacet in cellGroup.FieldValuesCollection)
                    {
                        // Each displayed cell takes its state from the popup, and cells missing
                        // from the popup count as unselected. Only values shown in the tree are
                        // added or removed; filters for other snapshot values are left as they
                        // were.
                        cellFacet.IsSelectedFacet = facetSelectionPopUp.FacetCollection.FirstOrDefault(i => i.FacetEntity == cellFacet.FacetEntity)?.IsSelectedFacet ?? false;
                        if (cellFacet.IsSelectedFacet)
                        {
                            if (!_filtersCollection.Contains(cellFacet.FacetEntity))
                            {
                                _filtersCollection.Add(cellFacet.FacetEntity);
                            }
                        }
                        else
                        {
                            _filtersCollection.Remove(cellFacet.FacetEntity);
                        }
                    }
                    // The edited list goes to the searcher once after the loop, then the tree
                    // reloads with the new counts.
                    _luceneArticoliSearcher.AddFiltersToFaceting(_filtersCollection);

                    LoadFacetLevel();
                });
            }
        }

        /// <summary>
        /// Calcolo il nr di facet selezionati
        /// </summary>
        /// <returns></returns>
        public float GetNumberItemsFilterSelected()
        {
            // Three cases. With no filters it sums every displayed value. When the last filter is
            // a level facet it returns that facet's count. Otherwise it sums the selected values
            // in the group marked IsSelectedGroup.
            float number = 0;

            if (_filtersCollection.Any())
            {
                // Only the last filter matters: after drilling and then ticking features, the
                // feature branch applies.
                var filter = _filtersCollection.LastOrDefault();

                if (filter.IsLevelFilter)
                {
                    number = filter.NrItems;
                }
                else
                {
                    // Example: selected values of 40 and 15 in the selected group give 55; when no
                    // group is marked selected the result is 0.
                    number = FacetTreeCollection.FirstOrDefault(i => i.IsSelectedGroup)?.FieldValuesCollection.Where(i => i.IsSelectedFacet).Sum(i => i.FacetEntity.NrItems) ?? 0;
                }

            }
            else
            {
                // Example: two groups holding values of 10 and 5, and 3, give 18.
                number = FacetTreeCollection.Sum(i => i.FieldValuesCollection.Sum(y => y.FacetEntity.NrItems));
            }

            return number;
        }

        /// <summary>
        /// Commando per forzare il caricamento delle famglie di caratteristiche tecniche
        /// </summary>
        public Xamarin.Forms.Command LoadCTForcedCommand { get; private set; }

        /// <summary>
        /// Carico famiglie di CT per il livello corrente
        /// </summary>
        private async void LoadCTForced()
        {
            // Mirrors LoadFacetLevel but asks for the technical-feature families of the current
            // filters whatever the level; unlike LoadFacetLevel it has no leaf branch and does not
            // reset IsVisibleMessagioCT.
            var selectedGroups = FacetTreeCollection.Where(i => i.FieldValuesCollection.Any(y => _filtersCollection.Contains(y.FacetEntity))).Select(i => i.FacetPadre.FieldName).ToList();

            var selectedGroupFacet = FacetTreeCollection.FirstOrDefault(i => i.IsSelectedCell);

            ClearFacetTreeCollection();

            IsVisibleResetSelection = false;

            LabelCercaButton = "Cerca";

            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            // Only the filters are passed, without the settings-panel code lists that
            // LoadFacetLevel sends.
            var faceting = _luceneArticoliSearcher.GetFacetListCaratteristicheTecniche(_filtersCollection);

            if (IsVisibleGroupXNonAssociati == false && SelectedLevel == 0 && string.IsNullOrWhiteSpace(Inizia_SearchCriteria) && string.IsNullOrWhiteSpace(Contiene_SearchCriteria))
            {
                faceting.Remove(faceting.FirstOrDefault(i => i.IsFacetXNonAssociati));
            }

            // An empty result always shows the alert, then resets at level 0 or steps back deeper,
            // as LoadFacetLevel does in its non-leaf case.
            if (faceting.Count == 0)
            {
                PopUpManager.ClosePopUpCaricamento();

                var alertPopUpViewModel = new PopUpMvvm.AlertPopUpViewModel(TranslateHelper.GetLabel("PopUpAlert.Attenzione"), TranslateHelper.GetLabel("PannelloCaricamento.NessunArticoloTrovato"), TranslateHelper.GetLabel("PopUpAlert.Ok"), 250, 400);
                PopUpManager.OpenPopUp(alertPopUpViewModel);
                alertPopUpViewModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    if (SelectedLevel == 0)
                    {
                        IsVisiblePanelImpostazioniFiltri = false;
                        PanelImpostazioniFiltri.PulisciFiltri();

                        _listaCodiciPromozione = null;
                        _listaCodiciStatoArticolo = null;
                        _listaCodiciCategoriaStatistica = null;
                        _listaCodiciMarca = null;
                        IsFiltroImpostazioniApplicato = false;
                        InfoFiltriApplicati = string.Empty;

                        ClearFilter();
                    }
                    else
                    {
                        PreviousLevel();
                    }
                });
            }
            else
            {
                // The same single-level-facet handling as LoadFacetLevel: step back again after a
                // back move, otherwise auto-select, which reloads through LoadFacetLevel.
                if (faceting.Count == 1 && faceting.FirstOrDefault()?.IsLevelFilter == true && _isPreviousLevel)
                {
                    PreviousLevel();
                }
                else if (faceting.Count == 1 && faceting.FirstOrDefault()?.IsLevelFilter == true)
                {
                    SelectFacet(faceting.FirstOrDefault());
                }
                else
                {
                    // Updates the snapshot with the same rule as LoadFacetLevel, so later
                    // collapsing and multi-select use these families.
                    if (!faceting.FirstOrDefault().IsLevelFilter)
                    {
                        LoadRiferimentiTotaliCT(faceting, _filtersCollection.LastOrDefault()?.IsLevelFilter ?? false);
                    }

                    var listFacetField = faceting.OrderBy(i => i.IsFacetXNonAssociati).ThenByDescending(i => selectedGroups.Any(y => y == i.FieldName)).ThenByDescending(i => i.FieldName == "Marca").ThenBy(i => i.FieldName).Select(i => i.FieldName).Distinct();

                    foreach (var item in listFacetField)
                    {
                        var fieldName = item;

                        var facetCollection = new List<CellFacetViewModel>();

                        faceting.Where(i => i.FieldName == fieldName).OrderBy(i => i.IsFacetXNonAssociati).ThenBy(i => i.FieldValue).ForEach(i => facetCollection.Add(CreateCellFacet(i)));

                        IsLevelFilter = faceting.Where(i => i.FieldName == fieldName).OrderBy(i => i.IsFacetXNonAssociati).ThenBy(i => i.FieldValue).First().IsLevelFilter;

                        // The same collapse rule: a technical-feature group starts collapsed when
                        // the snapshot has more than one value for its field.
                        bool isCollapsed = (IsLevelFilter == false && _listFacetCT.Count(i => i.FieldName == fieldName) > 1);
                        CellCategoriaViewModel cellGroup = null;
                        cellGroup = new CellCategoriaViewModel(facetCollection, IsExpandedAll, isCollapsed, _numberColumnsFacet)
                        {
                            SelectingCellCommand = new Command(() =>
                            {
                                SelectingCellFacet(cellGroup);
                            }),

                            OpenMultipleSelectionCommand = new Command(() =>
                            {
                                OpenMultipleSelection(cellGroup);
                            }),
                        };

                        if (fieldName == selectedGroupFacet?.FacetPadre.FieldName)
                        {
                            cellGroup.IsSelectedCell = true;
                            cellGroup.IsVisibleListingFacet = true;
                        }

                        FacetTreeCollection.Add(cellGroup);
                    }

                    // The same totals and label updates as the rebuild in LoadFacetLevel.
                    var nrTotaleFacet = GetNumberItemsFilterSelected();
                    IsVisibleConferma = nrTotaleFacet > 0;
                    IsAlertConferma = IsLoadedArticoli == false && IsVisibleConferma && nrTotaleFacet <= _numeroMassimoArticoliInRicerca;
                    IsVisibleMessageCerca = IsVisibleConferma && SelectedLevel == 0;
                    LabelMessageCerca = string.Format("Totale Articoli {0}", nrTotaleFacet.ToString("#,0"));
                    LabelCercaButton = string.Format("Cerca ({0})", nrTotaleFacet.ToString("#,0"));
                    TotaleFacet = IsLevelFilter ? FacetTreeCollection.FirstOrDefault()?.FieldValuesCollection.Count.ToString("#,0") ?? "0" : FacetTreeCollection.Count.ToString("#,0");

                    PopUpManager.ClosePopUpCaricamento();

                    if (IsLevelFilter == false)
                    {
                        // Recomputes the count rather than reusing nrTotaleFacet; nothing in
                        // between changes the result.
                        if (GetNumberItemsFilterSelected() == 1 ||
                        (FacetTreeCollection.Count == 1 && FacetTreeCollection.FirstOrDefault()?.FieldValuesCollection.Count == 1))
                        {
                            LoadArticoli();
                        }
                    }
                }
            }
        }
        #region Pannello Impostazioni Filtri

        /// <summary>
        /// Opens the settings panel; the constructor sets it to show the panel without running any
        /// search.
        /// </summary>
        public Xamarin.Forms.Command ShowImpostazioniFiltriCommand { get; private set; }

        public ImpostazioniFiltri.PanelImpostazioniFiltriViewModel PanelImpostazioniFiltri { get; private set; }

        /// <summary>
        /// Raises the notification on every assignment; the close, confirm and reset paths all set
        /// it to false.
        /// </summary>
        public bool IsVisiblePanelImpostazioniFiltri
        {
            get { return _isVisiblePanelImpostazioniFiltri; }
            set
            {
                _isVisiblePanelImpostazioniFiltri = value;
                RaisePropertyChanged("IsVisiblePanelImpostazioniFiltri");
            }
        }

        /// <summary>
        /// Notifies only on change and recomputes IsVisiblePulisci like the other two filter
        /// setters.
        /// </summary>
        public bool IsFiltroImpostazioniApplicato
        {
            get { return _isFiltroImpostazioniApplicato; }
            set
            {
                if (_isFiltroImpostazioniApplicato != value)
                {
                    _isFiltroImpostazioniApplicato = value;
                    RaisePropertyChanged("IsFiltroImpostazioniApplicato");
                    IsVisiblePulisci = SelectedLevel != 0 || IsFiltroA3CampiApplicato || IsFiltroImpostazioniApplicato;
                }
            }
        }

        /// <summary>
        /// Also notifies IsVisibleNavigationBar, because that bar stays visible at level 0 while
        /// this summary is non-empty.
        /// </summary>
        public string InfoFiltriApplicati
        {
            get { return _infoFiltriApplicati; }
            set
            {
                _infoFiltriApplicati = value;
                RaisePropertyChanged("InfoFiltriApplicati");
                RaisePropertyChanged("IsVisibleNavigationBar");
            }
        }

        /// <summary>
        /// Getter-only constant label.
        /// </summary>
        public string LabelImpostazioniFiltri
        {
            // One letter per line, so the label reads vertically.
            get { return "F\nI\nL\nT\nR\nO"; }
        }

        /// <summary>
        /// Applies the settings panel: it collects the codes of the enabled entries, sets the
        /// applied flag and summary, then reruns SearchFilter so every later query carries these
        /// lists.
        /// </summary>
        private void SearchFiltriPanelImpostazioni()
        {
            IsVisiblePanelImpostazioniFiltri = false;

            // Marks the panel's filter as active before the code lists are read from it.
            PanelImpostazioniFiltri.IsActiveFiltro = true;

            // Promotion codes come from the panel's own method; the other three lists keep entries
            // whose IsAbilitatoValue is true.
            _listaCodiciPromozione = PanelImpostazioniFiltri.TipoFiltroPromozioni.GetCodiciPromozioniSelezionati();

            _listaCodiciStatoArticolo = PanelImpostazioniFiltri.TipoFiltroStatoArticolo.ListaStatiArticolo.Where(i => i.IsAbilitatoValue).Select(i => i.CoppiaValori.Codice).ToList();

            _listaCodiciCategoriaStatistica = PanelImpostazioniFiltri.TipoFiltroCategoria.ListaCategorie.Where(i => i.IsAbilitatoValue).Select(i => i.CoppiaValori.Codice).ToList();

            _listaCodiciMarca = PanelImpostazioniFiltri.TipoFiltroMarca.ListaMarche.Where(i => i.IsAbilitatoValue).Select(i => i.CoppiaValori.Codice).ToList();

            // Applied when any of the four lists is non-empty; the null checks cover a promotion
            // method that may return null.
            IsFiltroImpostazioniApplicato = (_listaCodiciPromozione?.Any() ?? false) ||
                                            (_listaCodiciStatoArticolo?.Any() ?? false) ||
                                            (_listaCodiciCategoriaStatistica?.Any() ?? false) ||
                                            (_listaCodiciMarca?.Any() ?? false);

            // The summary is built in a fixed order with " / " between parts. For example, Stato
            // and Marca chosen give "Stato / Marca"; only Categoria gives "Categoria Statistica".
            InfoFiltriApplicati = string.Empty;

            if (_listaCodiciPromozione?.Any() ?? false)
            {
                InfoFiltriApplicati += "Promozioni";
            }

            if (_listaCodiciStatoArticolo?.Any() ?? false)
            {
                if (string.IsNullOrEmpty(InfoFiltriApplicati) == false)
                {
                    InfoFiltriApplicati += " / Stato";
                }
                else
                {
                    InfoFiltriApplicati += "Stato";
                }
            }

            if (_listaCodiciCategoriaStatistica?.Any() ?? false)
            {
                if (string.IsNullOrEmpty(InfoFiltriApplicati) == false)
                {
                    InfoFiltriApplicati += " / Categoria Statistica";
                }
                else
                {
                    InfoFiltriApplicati += "Categoria Statistica";
                }
            }

            if (_listaCodiciMarca?.Any() ?? false)
            {
                if (string.IsNullOrEmpty(InfoFiltriApplicati) == false)
                {
                    InfoFiltriApplicati += " / Marca";
                }
                else
                {
                    InfoFiltriApplicati += "Marca";
                }
            }

            // Reruns the text search, so the drill-down restarts at level 0 with the new code
            // lists.
            SearchFilter();
        }

        /// <summary>
        /// Empties the settings filters but keeps the typed criteria, then reruns the search with
        /// them.
        /// </summary>
        private void PulisciFiltriPanelImpostazioni()
        {
            PanelImpostazioniFiltri.PulisciFiltri();
            _listaCodiciPromozione = null;
            _listaCodiciStatoArticolo = null;
            _listaCodiciCategoriaStatistica = null;
            _listaCodiciMarca = null;
            IsFiltroImpostazioniApplicato = false;
            InfoFiltriApplicati = string.Empty;

            // SearchFilter resets the level and filters, so any drill-down is lost here as well.
            SearchFilter();
        }

        #endregion

        #region Load Articoli

        /// <summary>
        /// Commando usato per caricare gli articoli corrispondenti ai livelli selezionati per la ricerca
        /// </summary>
        public Xamarin.Forms.Command LoadArticoliCommand { get; private set; }

        /// <summary>
        /// These two commands have public setters, unlike most commands in this class.
        /// </summary>
        public Xamarin.Forms.Command CloseFacetPanelCommand { get; set; }

        /// <summary>
        /// Runs ClearFacetPanel, which clears both the settings filters and the text criteria.
        /// </summary>
        public Xamarin.Forms.Command ClearFacetPanelCommand { get; set; }

        /// <summary>
        /// Flag di visibiltià del pulsante conferma per caricare gli articoli corrispondenti ai livelli selezionati per la ricerca
        /// </summary>
        public bool IsVisibleConferma
        {
            get { return _isVisibleConferma; }
            set
            {
                _isVisibleConferma = value;
                RaisePropertyChanged("IsVisibleConferma");
            }
        }

        /// <summary>
        /// Flag per mostrare il pulsante rimuovi filtri quando applicati
        /// </summary>
        public bool IsVisiblePulisci
        {
            get { return _isVisiblePulisci; }
            set
            {
                _isVisiblePulisci = value;
                RaisePropertyChanged("IsVisiblePulisci");
            }
        }

        /// <summary>
        /// Flag per mostrare l'alert di caricamento
        /// </summary>
        public bool IsAlertConferma
        {
            get { return _isAlertConferma; }
            set
            {
                _isAlertConferma = value;
                RaisePropertyChanged("IsAlertConferma");
            }
        }

        public string LabelCercaButton
        {
            get { return _labelCercaButton; }
            set
            {
                _labelCercaButton = value;
                RaisePropertyChanged("LabelCercaButton");
            }
        }

        public bool IsVisibleMessageCerca
        {
            get { return _isVisibleMessageCerca; }
            set
            {
                _isVisibleMessageCerca = value;
                RaisePropertyChanged("IsVisibleMessageCerca");
            }
        }

        public string LabelMessageCerca
        {
            get { return _labelMessageCerca; }
            set
            {
                _labelMessageCerca = value;
                RaisePropertyChanged("LabelMessageCerca");
            }
        }

        /// <summary>
        /// Funzione per caricare gli articoli corrispondenti ai livelli selezionati per la ricerca
        /// </summary>
        private void LoadArticoli()
        {
            // Above the maximum it shows a "too generic" alert. Within it, a pending alert flag
            // sends the articles of the current faceting and clears the flag; otherwise it only
            // broadcasts CloseAllPannels.
            if (GetNumberItemsFilterSelected() <= _numeroMassimoArticoliInRicerca)
            {
                // Clearing the flag before sending means a second call without a new
                // LoadFacetLevel only closes panels instead of sending the articles again.
                if (IsAlertConferma)
                {
                    IsAlertConferma = false;
                    MessagingCenter.Send(_luceneArticoliSearcher.GetListaArticoloXRicercaAvanzataFromCurrentFaceting(), string.Format("LoadArticoliLuceneFromFacet_{0}", _conversationId));
                }
                else
                {
                    // Reached when the articles were already loaded or nothing was counted, so the
                    // panels close without sending a list.
                    MessagingCenter.Send(string.Empty, string.Format("CloseAllPannels_{0}", _conversationId));
                }
            }
            else
            {
                // The alert reads the maximum straight from the environment parameters rather than
                // from the cached field.
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("PopUpAlert.Attenzione"), string.Format("{0} \n {1} {2} {3} \n {4}", TranslateHelper.GetLabel("PopUpAlert.RicercaTroppoGenerica"), TranslateHelper.GetLabel("PopUpAlert.SuperatoIlNumeroMassimoDi"),Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.NumeroMassimoArticoliInRicerca, TranslateHelper.GetLabel("PopUpAlert.Risultati"), TranslateHelper.GetLabel("PopUpAlert.ModificareIParametriDIRicercaPerRestringereIlRisultato")), TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
            }
        }

        /// <summary>
        /// Full reset: empties the settings filters, drops the code lists and summary, then
        /// ClearFilter clears the text and drill-down and reloads level 0.
        /// </summary>
        private void ClearFacetPanel()
        {
            PanelImpostazioniFiltri.PulisciFiltri();
            _listaCodiciPromozione = null;
            _listaCodiciStatoArticolo = null;
            _listaCodiciCategoriaStatistica = null;
            _listaCodiciMarca = null;
            IsFiltroImpostazioniApplicato = false;
            InfoFiltriApplicati = string.Empty;

            ClearFilter();
        }

        #endregion

        /// <summary>
        /// Re-reads the order settings using the same expressions as the field initializers; call
        /// it after those settings change so the next search uses them.
        /// </summary>
        public void SetParemetriImpostazioniOrdine()
        {
            _isActiveRicercaLucentiXTipologia = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica == false && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXTipologia") == "1";
            _isActiveRicercaLucentiXGruppo = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXGruppo") == "1";
            _isActiveRicercaLucentiXCT = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXCT") == "1";
            _isActiveRicercaLucentiXBarcode = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXBarcode") == "1";
            _isActiveRicercaLucentiXCodiceFornitore = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXCodiceFornitore") == "1";
            _isActiveRicercaLucentiXDescrizione= GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXDescrizione") == "1";

            _isActiveRicercaLucentiXDescrizioniAggiuntive = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXDescrizioniAggiuntive") == "1" : true;
            _isActiveRicercaLucentiXTitleFrontend = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXTitleFrontend") == "1" : true;
            _isActiveRicercaLucentiXShortDescription = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXShortDescription") == "1" : true;
            _isActiveRicercaLucentiXLongDescription = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXLongDescription") == "1" : true;
            _isActiveRicercaLucentiXSynonymous = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXSynonymous") == "1" : true;
            _isActiveRicercaLucentiXModel = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXModel") == "1" : true;
            _isActiveRicercaLucentiXBrand = BLL.GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Login.BraneLio.Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaLucentiXBrand") == "1" : true;
            
            // Set through the properties, like IsAbilitataRicercaIndicizzataConFiltroTreCampi
            // below, so bound views are notified.
            IsVisibleGroupXNonAssociati = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsVisibleArticoliNonAssociati") == "1";
            _isVisibleCodiceLungo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsVisibleCodiceLungo") == "1";
            _isActiveOrdinamentoPesato = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveOrdinamentoPesato") == "1";
            _isActiveRicercaSinonimi = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaSinonimi") == "1" && BLL.GestioneParametri.IsAbilitatoUtilizzoRicercaXSinonimi(Login.BraneLio.Ambiente.ambienteCorrente);
            _isActiveRicercheAlternative = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveRicercaAlternativa") == "1";

            // Unlike IsVisibleGroupXNonAssociati, this setter notifies on every assignment.
            IsAbilitataRicercaIndicizzataConFiltroTreCampi = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsAbilitataRicercaIndicizzataConFiltroTreCampi") == "1";
            _isActiveTastieraAlfanumericaFiltroIniziaIndicizzata = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveTastieraAlfanumericaFiltroIniziaIndicizzata") == "1";
            _isActiveTastieraAlfanumericaFiltroContieneIndicizzata = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Login.BraneLio.Ambiente.ambienteCorrente, "IsActiveTastieraAlfanumericaFiltroContieneIndicizzata") == "1";

            // The keyboard properties are getter-only, so their notifications are raised by hand
            // after the flags change.
            RaisePropertyChanged("KeyboardInizia_SearchCriteria");
            RaisePropertyChanged("KeyboardContiene_SearchCriteria");
        }

        /// <summary>
        /// Nulls the commands and the settings panel, and empties then nulls both collections.
        /// After this the Clear helpers become no-ops because of their null checks.
        /// </summary>
        public void Dispose()
        {
            ChangeSearchType = null;
            ResetSelezioneCommand = null;
            SearchCommand = null;
            ClearCommand = null;
            PreviousLevelCommand = null;
            ExpandAllGroupCommand = null;
            LoadCTForcedCommand = null;
            ShowImpostazioniFiltriCommand = null;

            // The settings panel is disposed before its reference is dropped.
            PanelImpostazioniFiltri?.Dispose();
            PanelImpostazioniFiltri = null;

            LoadArticoliCommand = null;

            CloseFacetPanelCommand = null;
            ClearFacetPanelCommand = null;

            // Cleared before nulling so anything still bound sees an empty collection first.
            if (PathLevels != null)
            {
                ClearPathLevels();
                PathLevels = null;
            }

            if (FacetTreeCollection != null)
            {
                ClearFacetTreeCollection();
                FacetTreeCollection = null;
            }
        }

        /// <summary>
        /// Both Clear helpers check for null because Dispose sets the collections to null and later
        /// calls must not throw.
        /// </summary>
        private void ClearPathLevels()
        {
            if (PathLevels != null)
            {
                PathLevels.Clear();
            }
        }

        /// <summary>
        /// Every rebuild path in this class empties the tree through this helper.
        /// </summary>
        private void ClearFacetTreeCollection()
        {
            if (FacetTreeCollection != null)
            {
                FacetTreeCollection.Clear();
            }
        }
    }
}

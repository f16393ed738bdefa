/*
 * Backs the article search screen for one order, from quick and extended search through result
 * display to adding rows to the cart. Each instance reads its behaviour switches from the order
 * settings once, as it is created. The constructor takes the order header, the available
 * promotions and a conversation id. It then builds the last-ordered lookup, the links panel and
 * the fast indexed search, and wires its commands. Every MessagingCenter key it subscribes to
 * embeds ConversationId, so each open search reacts only to messages for its own conversation. The
 * selection property and the reset and barcode flows then act on the shared Results collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using BraneLio.Forms.PopUpMvvm;
using Login.BraneLio.Lucene.Client;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaEstesa;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.UtilityMvvm.PopUp;
using static Login.BraneLio.Ambiente;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using static Login.BraneLio.Entity.NodoListaFieldGUI;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : ViewModelBase, IDisposable
    {
        #region "DECLARING"

        //Model
        public readonly Dictionary<string, RigaOrdineUltimoOrdinato> UltimoOrdinatoCollection = new Dictionary<string, RigaOrdineUltimoOrdinato>();

        #region ListaArticoli exception
        /// <summary>
        /// Assigned straight from the constructor's promotion list, with no copy or filtering here.
        /// </summary>
        public List<TestataPromozioneRidotta> _promozioniDisponibili;
        public List<string> _articoliInPromozioneDisponibili;
        #endregion

        #region Paginazione
        private readonly int _pageSize = 30;
        #endregion

        #region Ricerca Veloce/Estesa

        /// <summary>
        /// When true, ResetRicerca clears the search at once, even if quantities are pending. It
        /// then skips the confirmation popup it would otherwise show.
        /// </summary>
        public bool IsSaltaControlloPulizia;
        /// <summary>
        /// Computed once in the constructor from the client code of the order header. Replacing
        /// TestataOrdine later does not update it.
        /// </summary>
        private readonly bool _isClienteDefault;
        private TestataOrdine _testataOrdine;
        /// <summary>
        /// Embedded in every message key this instance subscribes to, and in the focus message it
        /// sends. Two searches open with different ids therefore never receive each other's
        /// messages.
        /// </summary>
        public readonly Guid ConversationId;

        /// <summary>
        /// Left null when the brand-label parameter is disabled. Any reader must handle null as
        /// well as an empty list.
        /// </summary>
        private List<MarcaArticolo> _listaMarcheArticolo;

        /// <summary>
        /// Starts as an empty collection, so bindings never see null before the first search.
        /// </summary>
        private ObservableCollection<RigaOrdineRicercaViewModel> _results = new ObservableCollection<RigaOrdineRicercaViewModel>();
        public ObservableCollection<RigaOrdineRicercaViewModel> Results
        {
            get { return _results; }
            // Raises "Results" because replacing the whole instance raises no collection events.
            // Adding to or removing from the current instance is announced by the
            // ObservableCollection itself.
            set
            {
                _results = value;
                base.RaisePropertyChanged("Results");
            }
        }

        public Command InserimentoMultiploCommand { get; set; }

        /// <summary>
        /// Plain auto-property that raises no change notification, so bindings do not refresh when
        /// it is assigned.
        /// </summary>
        public int NumeroRigheCarrello { get; set; }

        public TestataOrdine TestataOrdine
        {
            get { return _testataOrdine; }
            // Raises "TestataOrdine" so bound views refresh. The constructor assigns through this
            // property rather than the field.
            set
            {
                _testataOrdine = value;
                base.RaisePropertyChanged("TestataOrdine");
            }
        }

        /// <summary>
        /// Field initializers like this one run before the constructor body, once per instance. A
        /// flag is true only when the stored setting equals the exact string "1". Any other value,
        /// including null or "true", gives false. Settings changed later do not affect an instance
        /// already built.
        /// </summary>
        private bool _isAbilitataRicercaVeloceConFiltroTreCampi = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsAbilitataRicercaVeloceConFiltroTreCampi") == "1";
        private bool _isActiveTastieraAlfanumericaFiltroIniziaVeloce = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveTastieraAlfanumericaFiltroIniziaVeloce") == "1";
        private bool _isActiveTastieraAlfanumericaFiltroContieneVeloce = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveTastieraAlfanumericaFiltroContieneVeloce") == "1";
        public bool IsPuliziaAggiuntaCarrello = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "AbilitataPuliziaAggiunta") == "1";
        private List<string> _riferimentiArticoliInCarrello;
        private bool _abilitataRicercaXUltimiOrdini = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "AbilitataRicercaOrdiniCliente") == "1";

        #region Parametri ricerca estesa
        private RigaOrdineRicercaViewModel _selectedItem;

        private bool _isActiveListingConPadriVarianti = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveListingConPadriVarianti") == "1";
        public bool IsActiveOrdinamentoPesato = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveOrdinamentoPesato") == "1";
        /// <summary>
        /// Needs both the order setting and the global permission for synonym search. Either one
        /// being off disables synonym search.
        /// </summary>
        private bool _isActiveRicercaSinonimi = (GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaSinonimi") == "1") && GestioneParametri.IsAbilitatoUtilizzoRicercaXSinonimi(ambienteCorrente);
        private bool _isActiveRicercheAlternative = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaAlternativa") == "1";
        private bool _isActiveUnitaDiPrezzo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsVisualizzaUnitaDiPrezzo") == "1";
        private bool _isVisualizzaLordo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsVisualizzaPrezzoLordoXUnitaPrezzo") == "1";
        private bool _isVisualizzaNetto = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsVisualizzaPrezzoNettoXUnitaPrezzo") == "1";
        private bool _isAggiuntaImballoMinimo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "AbilitatoImballoMinimo") == "1";
        private bool _isAggiuntaAutomatica = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "AbilitatoAggiuntaAutomatica") == "1";
        /// <summary>
        /// This flag and the next both depend on the hierarchical Lucene parameter. Search by type
        /// can be on only when hierarchy is off, and search by group only when it is on. So at most
        /// one of the two is ever true.
        /// </summary>
        private bool _isActiveRicercaLucentiXTipologia = !ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXTipologia") == "1";
        private bool _isActiveRicercaLucentiXGruppo = ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXGruppo") == "1";
        private bool _isActiveRicercaLucentiXCT = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXCT") == "1";
        private bool _isActiveRicercaLucentiXBarcode = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXBarcode") == "1";
        private bool _isActiveRicercaLucentiXCodiceFornitore = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXCodiceFornitore") == "1";
        private bool _isActiveRicercaLucentiXDescrizione = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXDescrizione") == "1";
        /// <summary>
        /// This flag and the five after it are forced true whenever field-filter management is
        /// disabled. Example: with filter management off and the setting "0", the flag is still
        /// true. Only with filter management on does the setting decide.
        /// </summary>
        private bool _isActiveRicercaLucentiXDescrizioniAggiuntive = !GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(ambienteCorrente) || GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXDescrizioniAggiuntive") == "1";
        private bool _isActiveRicercaLucentiXTitleFrontend = !GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(ambienteCorrente) || GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXTitleFrontend") == "1";
        private bool _isActiveRicercaLucentiXShortDescription = !GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(ambienteCorrente) || GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXShortDescription") == "1";
        private bool _isActiveRicercaLucentiXLongDescription = !GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(ambienteCorrente) || GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXLongDescription") == "1";
        private bool _isActiveRicercaLucentiXSynonymous = !GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(ambienteCorrente) || GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXSynonymous") == "1";
        private bool _isActiveRicercaLucentiXModel = !GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(ambienteCorrente) || GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXModel") == "1";
        private bool _isActiveRicercaLucentiXBrand = !GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(ambienteCorrente) || GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsActiveRicercaLucentiXBrand") == "1";
        private bool _isVisibleArticoliNonAssociati = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsVisibleArticoliNonAssociati") == "1";
        private bool _isVisibleCodiceLungo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "IsVisibleCodiceLungo") == "1";
        private bool _isAperturaPromoDiretta = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "AbilitatoPromo") == "1";
        private bool _isAggiuntaPromoDiretta = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(ambienteCorrente, "AggiuntaAutomaticaPromo") == "1";
        /// <summary>
        /// These readonly values are copied from ParametriDAL when the instance is built and are
        /// not re-read afterwards.
        /// </summary>
        private readonly bool _isAbilitataGestionePromozioni = ambienteCorrente.ParametriDAL.IsAbilitataGestionePromozioni;
        private readonly bool _isAbilitataVisualizzazioneUnitaDiPrezzo = ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneUnitaDiPrezzo;
        private readonly bool _isAbilitataRicercaArticoloPerOarti = ambienteCorrente.ParametriDAL.IsAbilitataRicercaArticoloPerOarti;
        private readonly int _numeroRigheMassimoXInserimentoContemporaneo = ambienteCorrente.ParametriDAL.NumeroRigheMassimoXInserimentoContemporaneo;
        private readonly int _numeroRigheMassimeInCarrello = ambienteCorrente.ParametriDAL.NumeroRigheMassimeInCarrello;
        #endregion

        private int _page;
        public List<Articolo> _articoliNonSostituitiXRicerca;
        public List<Articolo> _resultItems;
        /// <summary>
        /// Public flag that code outside this file can set. It marks the current search as a
        /// barcode search.
        /// </summary>
        public bool IsRicercaXBarcode;

        private int _countPosizione;
        private string _labelResultCount;

        public int NumeroItemDaInserireCarrello;
        #endregion

        #endregion

        /// <summary>
        /// Order matters here. TestataOrdine must be set before the client checks, which read
        /// ClienteDoc.Codice and would throw on a null header. ConversationId must be set before
        /// any subscription, because every message key is built from it.
        /// </summary>
        public RicercaArticoliViewModel(TestataOrdine testataOrdine, List<TestataPromozioneRidotta> promozioniDisponibili, List<string> articoliInPromozioneDisponibili, bool isOrdineDiReso, Guid conversationId)
        {
            TestataOrdine = testataOrdine;
            _promozioniDisponibili = promozioniDisponibili;
            _articoliInPromozioneDisponibili = articoliInPromozioneDisponibili;
            ConversationId = conversationId;
            IsOrdineDiReso = isOrdineDiReso;

            _isClienteDefault = GestioneSoggetto.IsClienteDiDefault(TestataOrdine.ClienteDoc.Codice);

            // True only if all three hold: a generic new-article code is configured, the
            // offer-document causale equals the causale of the order's definitive document, and
            // the client is not the default one.
            IsAbilitatoNuovoArticolo = !string.IsNullOrEmpty(ambienteCorrente.ParametriDAL.CodiceGenericoArticoloNuovo)
                && ambienteCorrente.ParametriDAL.CausaleDocumentoDiOfferta == TestataOrdine.PkDocDefinitivo.CausaleDocumento
                && !GestioneSoggetto.IsClienteDiDefault(TestataOrdine.ClienteDoc.Codice);

            _listaMarcheArticolo = ambienteCorrente.ParametriDAL.IsAbilitataLabelMarcaPerArticolo ? ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo() : null;

            SetDefaultTipoTastiera();

            // When this parameter is off, UltimoOrdinatoCollection keeps the empty dictionary from
            // its initializer. When it is on, the field is reassigned, which a readonly field
            // allows only inside a constructor.
            if (GestioneParametri.IsRicercaUltimiOrdiniSuTabellaUltimiArticoliOrdinati(ambienteCorrente))
            {
                List<RigaOrdineUltimoOrdinato> righeUltimoOrdinato = GestioneDocumento.GetListaRigheUltimoOrdinato(ambienteCorrente, TestataOrdine, null, null);

                // Rows are grouped by GetChiaveUltimoOrdinato. Each group then becomes one entry,
                // whose key and value come from the two other helpers. If the lookup returns null,
                // the null-conditional makes the whole dictionary null, replacing the empty one.
                UltimoOrdinatoCollection = righeUltimoOrdinato?
                    .GroupBy(GetChiaveUltimoOrdinato)
                    .ToDictionary(GetChiaveGruppoUltimoOrdinato, GetRigaGruppoUltimoOrdinato);
            }

            // The two panels are built with the same arguments except the category: Reso for
            // return orders, RicercaArticolo otherwise.
            if (IsOrdineDiReso)
            {
                CollegamentiModel = new PannelloCollegamentiArticoloViewModel(TestataOrdine.AgenteDoc, TestataOrdine.ClienteDoc, null, null, TipoCollegamenti.Articolo, TipoCategoria.Reso, TipoCategoriaDocumenti.Nessuna, true, ConversationId);
            }
            else
            {
                CollegamentiModel = new PannelloCollegamentiArticoloViewModel(TestataOrdine.AgenteDoc, TestataOrdine.ClienteDoc, null, null, TipoCollegamenti.Articolo, TipoCategoria.RicercaArticolo, TipoCategoriaDocumenti.Nessuna, true, ConversationId);
            }

            // The panel starts in the parameter-entry state, before any search has run.
            StatoPannello = StatePanel.InserisciParametri;

            PrepareRicercaIndicizzataVeloce();
            LoadSortTypeArticolo();

            Search = new Command(SearchCommandMethod);
            Clear = new Command(ClearCommandMethod);

            // Extended-search results and extended clears come back through these
            // conversation-scoped keys rather than through direct calls.
            MessagingCenter.Subscribe<ExtendedSearchResultsMessage>(this, $"ExtendedSearch_{ConversationId}", OnExtendedSearchResultsReceived);
            MessagingCenter.Subscribe<string>(this, $"ExtendedClear_{ConversationId}", EventHandler_ChangeKeyboard);

            // Only one paging command is created. On UWP, NextPageXUWP receives the appearing row,
            // through a context object holding this view model. On every other platform, NextPage
            // loads more results, and NextPageXUWP is left unassigned.
            if (Device.RuntimePlatform == Device.UWP)
            {
                NextPageXUWP = new Command<RigaOrdineRicercaViewModel>(new CaricamentoPaginaContext { viewModel = this }.OnItemAppearing);
            }
            else
            {
                NextPage = new Command(CaricaAltriRisultati);
            }

            ChangeParametroRicercaVeloce = new Command(ApriSelezioneTipoRicercaVeloce);
            ShowRicercaEstesa = new Command(MostraRicercaEstesa);

            MessagingCenter.Subscribe<string>(this, $"ControlloQuantitaRisultati{ConversationId}", InviaControlloQuantitaRisultati);

            // Bindings consult CanAggiungiCarrello to enable the add-to-cart control.
            AddToCart = new Command(AggiungiRigheAlCarrello, CanAggiungiCarrello);

            MessagingCenter.Subscribe<string>(this, $"OpenPopUpUltimoVendutoRicercaArticolo_{ConversationId}", ApriPopUpUltimoVenduto);

            InserimentoMultiploCommand = new Command(ApriInserimentoMassivo);

            MessagingCenter.Subscribe<string>(this, $"OpenPopUpOmaggioRicerca_{ConversationId}", ApriPopUpOmaggio);
            MessagingCenter.Subscribe<string>(this, $"OpenPopUpDescrAggiuntiveRicerca_{ConversationId}", ApriPopUpDescrizioniAggiuntive);
            MessagingCenter.Subscribe<string>(this, $"OpenPopUpArrivoMerciRicerca_{ConversationId}", ApriArrivoMerci);
            MessagingCenter.Subscribe<string>(this, $"TipoRigaOrdineSelezionato_{ConversationId}", CambiaTipoRigaOrdine);

            ChangeKeyboardCommand = new Command(ChangeKeyboard);

            MessagingCenter.Subscribe<string>(this, $"UpdateRiferimentoNumeroRigheCarrello_{ConversationId}", AggiornaNumeroRigheCarrello);

            AddRicercaXUltimiOrdiniCommand = new Command(AddRicercaXUltimiOrdini);
            RemoveRicercaXUltimiOrdiniCommand = new Command(RemoveRicercaXUltimiOrdini);
            NuovoArticoloCommand = new Command(AddNuovoArticolo);

            MessagingCenter.Subscribe<List<Articolo>>(this, $"LoadArticoliLuceneFromBarcode_{ConversationId}", OnArticoliDaBarcode);
            MessagingCenter.Subscribe<List<Articolo>>(this, $"LoadArticoliLuceneFromFacet_{ConversationId}", OnArticoliDaFacet);
            MessagingCenter.Subscribe<string>(this, $"GetListaArticoliFiltrataXCaricamentoVarianti_{ConversationId}", InviaArticoliNonSostituiti);
            // Uses the constructor parameter rather than the field, which holds the same value.
            // This key has no underscore before the id, unlike most other keys here, so senders
            // must match it exactly.
            MessagingCenter.Subscribe<List<RigaDDTConInfo>>(this, $"SettaQuantitaUltimoVendutoSuReso{conversationId}", AggiungiNoteDaRigheDDT);

            SetOrdinamentoRicercaCommand = new Command(SetOrdinamentoRicerca);
        }

        #region "PROPERTY"

        #region Selezione
        /// <summary>
        /// Setting the same item again does nothing. Otherwise the old item's IsSelected is
        /// cleared, the new item is stored and announced, and the links panel receives its article,
        /// or null when the selection is cleared. Only then is the new item flagged.
        /// CollegamentiModel must already exist, which the constructor guarantees.
        /// </summary>
        public RigaOrdineRicercaViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (_selectedItem != value)
                {
                    if (_selectedItem != null)
                    {
                        _selectedItem.IsSelected = false;
                    }

                    _selectedItem = value;

                    base.RaisePropertyChanged("SelectedItem");

                    CollegamentiModel.Articolo = _selectedItem?.RigaOrdine.art;

                    if (_selectedItem != null)
                    {
                        _selectedItem.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation only when unsaved quantities could be lost: the add-to-cart
        /// control is visible and IsSaltaControlloPulizia is false. Cancel just closes the popup.
        /// Confirm closes it and then resets. In every other case the reset runs immediately, with
        /// no popup.
        /// </summary>
        public void ResetRicerca()
        {
            if (IsVisibleAddCarrello && !IsSaltaControlloPulizia)
            {
                string message = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" + TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");
                var page = new BraneLio.Forms.PopUpMvvm.AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), message, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);

                // The popup is opened before its commands are assigned. Its handlers run only
                // later, on user input.
                PopUpManager.OpenPopUp(page);

                //Close Popup
                page.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                //Conferma Popup
                page.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    ResetRicercaCommandMethod();
                });
            }
            else
            {
                ResetRicercaCommandMethod();
            }
        }
        #endregion

        #region Ricerca
        /// <summary>
        /// Reacts to a barcode search that returned exactly one result, after a 200 ms wait. Being
        /// async void, the caller cannot await it and does not see its exceptions. If no result has
        /// a non-blank barcode, or the count differs from one, nothing happens, and the search text
        /// is kept.
        /// </summary>
        private async void SetRicercaBarcode()
        {
            await Task.Delay(200);

            if (ResultCount == 1)
            {
                if (Results.Any(i => !String.IsNullOrWhiteSpace(i.RigaOrdine.art.CodiceBarcode)))
                {
                    #region Coda Messaggi
                    RigaOrdineRicercaViewModel firstResult = Results.FirstOrDefault();

                    // With auto-add or minimum-pack enabled, the single result gets one plus
                    // press, but only if it is not missing its price. A result without pricing is
                    // never auto-incremented.
                    if (_isAggiuntaImballoMinimo || _isAggiuntaAutomatica)
                    {
                        if (!firstResult.IsPrezzaturaMancante)
                        {
                            RigaOrdine_PiuPressed(firstResult);
                        }
                    }

                    // Example: auto-add is on and the plus press left QuantitaImputata at 2, so
                    // the cart command runs. With the quantity still 0, nothing is added. The
                    // null-conditional skips the call if AddToCart is unset.
                    if (_isAggiuntaAutomatica && firstResult.RigaOrdine.QuantitaImputata != 0)
                    {
                        AddToCart?.Execute(null);
                    }
                    #endregion

                    // Clearing the text and re-focusing the filter field readies the screen for
                    // the next scan.
                    SearchCriteria = string.Empty;

                    MessagingCenter.Send(string.Empty, $"FocusFiltroRicercaArticolo{ConversationId}");
                }
            }
        }

        public Command Search { get; set; }
        public Command Clear { get; set; }
        public Command ChangeParametroRicercaVeloce { get; set; }

        private string _searchCriteria;
        public string SearchCriteria
        {
            get
            {
                return _searchCriteria;
            }
            // Also raises IsVisiblePulisci, which is derived from this text and would otherwise go
            // stale in the view.
            set
            {
                _searchCriteria = value;

                base.RaisePropertyChanged("SearchCriteria");
                base.RaisePropertyChanged("IsVisiblePulisci");
            }
        }

        private TipoRicercaVeloce _tipoRicercaVeloce;
        public TipoRicercaVeloce TipoRicercaVeloce
        {
            get
            {
                return _tipoRicercaVeloce;
            }
            // Also raises LabelTipoRicercaVeloce, since that label is computed from this value.
            set
            {
                _tipoRicercaVeloce = value;

                base.RaisePropertyChanged("TipoRicercaVeloce");
                base.RaisePropertyChanged("LabelTipoRicercaVeloce");
            }
        }

        /// <summary>
        /// Whitespace counts as empty. Example: a criteria of "   " hides the clear button.
        /// </summary>
        public bool IsVisiblePulisci
        {
            get
            {
                return !String.IsNullOrWhiteSpace(SearchCriteria);
            }
        }

        public string LabelTipoRicercaVeloce
        {
            get
            {
                return TipoRicercaVeloceToString(TipoRicercaVeloce);
            }
        }

        /// <summary>
        /// Maps three search types to localized labels. Any other value gives an empty string, so
        /// its label is blank.
        /// </summary>
        private string TipoRicercaVeloceToString(TipoRicercaVeloce tipo)
        {
            switch (tipo)
            {
                case Login.BraneLio.Entity.TipoRicercaVeloce.Tutto:
                    return TranslateHelper.GetLabel("RicercaArticoli.Tutto");

                case Login.BraneLio.Entity.TipoRicercaVeloce.CodiceDescrizione:
                    return TranslateHelper.GetLabel("RicercaArticoli.CodiceDescrizione");

                case Login.BraneLio.Entity.TipoRicercaVeloce.Barcode:
                    return TranslateHelper.GetLabel("RicercaArticoli.Barcode");

                default:
                    return string.Empty;
            }
        }

        private TipoRicercaArticolo _tipoRicercaArticolo;

        public Command ShowRicercaEstesa { get; set; }

        private PannelloCollegamentiArticoloViewModel _collegamentiModel;

        /// <summary>
        /// Starts as the string "1" until a row type is chosen through the conversation-scoped
        /// message.
        /// </summary>
        private string _tipoRigaOrdineSelezionata = "1";
        #endregion

        private StatePanel _statoPannello;

        private TipoTastiera _tastiera;

        #region Promo

        /// <summary>
        /// Public field with no change notification, so views bound to it are not refreshed when it
        /// is assigned.
        /// </summary>
        public RigaOrdine RigaOrdineSelezionataXCollegamento;

        #endregion

        #region Ricerca Ordini
        private bool _isRicercaXUltimiOrdini;
        private string _labelCodiceRicercaXUltimiOrdini;
        private string _labelDescrizioneRicercaXUltimiOrdini;
        private string _labelRiferimentoUltimiOrdini;
        #endregion

        #region Nuovo Articolo
        private bool _isAbilitatoNuovoArticolo;
        #endregion

        #region RicercaArticoliLucene

        private Login.BraneLio.Lucene.Client.LuceneArticoliSearcher _luceneArticoliSearcher;

        /// <summary>
        /// Three separate criteria texts, one for each of the begins, contains and ends filters of
        /// the indexed search.
        /// </summary>
        private string _inizia_SearchCriteria;
        private string _contiene_SearchCriteria;
        private string _finisce_SearchCriteria;

        private int _marginFilterInizia;
        private int _marginFilterContiene;
        private int _marginFilterFinisce;

        private bool _isOrdineDiReso;
        #endregion

        #region Ordinamento
        /// <summary>
        /// Public field with no change notification. The constructor calls LoadSortTypeArticolo
        /// before any command exists.
        /// </summary>
        public TipoOrdinamentoArticoli SortTypeArticolo;

        private string _iconTypeOrdinamento;
        #endregion

        #endregion
    }
}

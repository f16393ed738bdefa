/*
 * Builds the view model behind an order-editing screen for a single customer. It prepares a new
 * order header or reopens an existing one. When enabled, it looks up the promotions that apply to
 * the customer and the article codes they cover through a Lucene faceted search. It then creates
 * the header, search, cart and search-type child models, which all share that header and those
 * promotion lists. Coordination with the views and child models runs mostly through
 * MessagingCenter messages whose names carry FunctionId, while child property changes come back
 * through handlers that re-raise this model's derived properties.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Client;
using Login.BraneLio.Lucene.Utility;
using BraneLio.Forms.OrdineMvvm.AlternativiAccessori;
using BraneLio.Forms.OrdineMvvm.LateralPanels;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaCatalogo;
using BraneLio.Forms.OrdineMvvm.TagliaColore;
using BraneLio.Forms.OrdineMvvm.VariantiPanel;
using BraneLio.Forms.UtilityMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        #region Define Variables
        /// <summary>
        /// A readonly field initializer, so the parameter is read once per instance; later
        /// parameter changes are not seen by this instance.
        /// </summary>
        private readonly string CodiceCategoriaStatisticaArticoliPremiati = GestioneParametri.CodiceCategoriaStatisticaArticoliPremiati(Ambiente.ambienteCorrente);
        protected Cliente cliente;
        /// <summary>
        /// Set by both constructors from GestioneSoggetto.IsClienteDiDefault before CreaModel runs,
        /// which reads it to choose the screen title.
        /// </summary>
        public bool IsClienteModello = false;
        /// <summary>
        /// Null until CreaModel loads it with GestioneDocumento.GetTotaliDocumento; it is reloaded
        /// each time this instance receives the UpdateTotaliDocumento message.
        /// </summary>
        private decimal[] _totaliDocumento = null;
        string unitaDiMisuraVolume;
        decimal volumeTotale;
        decimal volumeStimato;
        string unitaDiMisuraPeso;
        decimal pesoTotale;
        decimal pesoStimato;

        /// <summary>
        /// Getter-only auto-property, so the parameter value is captured once when the instance is
        /// created.
        /// </summary>
        public bool IsAbilitataDataConsegnaSingolaRiga { get; } = Ambiente.ambienteCorrente.ParametriDAL.IsAttivaGestioneDataConsegnaSuSingolaRiga;
        /// <summary>
        /// Holds the same text as LabelDataConsegna when CreaModel runs and whenever an
        /// OpenPopUpDataConsegna message arrives, in dd/MM/yyyy form.
        /// </summary>
        public string DataConsegnaOriginal;
        /// <summary>
        /// Set to true by the ShowingContratti message and passed to
        /// TestataModel.SetCarrelloContratto when a SetNewContratto message arrives.
        /// </summary>
        bool _isVisualizedContratti = false;

        /// <summary>
        /// Holds the TipoRigaOrdine from the last date-popup message; the value "Testata" makes the
        /// delivery-date label show the header date instead of the date carried by the message.
        /// </summary>
        string _tipoRigaOrdineSelezionata;

        /// <summary>
        /// Rappresenta l'identificativo nellela lista del TabbedUnit.Content.BindingContext dove è presente la ViewFunzione in lavorazione
        /// </summary>
        public string IDForm;
        /// <summary>
        /// Stays null unless both Lucene search and promotion handling are enabled, and it is
        /// passed as-is to the search, cart, cart-preview and catalogue models.
        /// </summary>
        private List<TestataPromozioneRidotta> _promozioniDisponibili;
        /// <summary>
        /// Filled only when at least one promotion was found; otherwise it stays null, and the
        /// child models receive null.
        /// </summary>
        private List<string> _articoliInPromozioneDisponibili;

        private bool _isVisibleContentPdf;
        /// <summary>
        /// Created lazily the first time the search-type model reports IsVisibleRicecaCatalogo,
        /// then reused for later changes.
        /// </summary>
        private RicercaCatalogoViewModel _ricercaCatalogoViewModel;
        private bool _isVisibleContentXSchedaCliente;
        private ContentView _contentXSchedaCliente;
        private bool _isIconaResetSelezioneVisibile;
        private VariantiPanelViewModel _variantiPanelViewModel;
        private bool _isOpenPanelVarianti;
        private PannelloMultiPromoViewModel _promozioniPanelViewModel;
        private bool _isOpenPanelPromozioni;
        private bool _isIconaOrdinamentoVisibile;
        private bool _isActivePreferitiRicerca = true;
        private bool _isActiveNoteCarrello = true;

        #endregion
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="cliente"></param>
        /// <param name="causalePerCreazione"></param>
        public GestioneOrdineMvvmViewModel(Cliente cliente, CausaleDocumento causalePerCreazione, bool isOrdineDiReso)
        {
            // Assigned before CreaModel, because CreaModel passes IsOrdineDiReso to every child
            // model it creates.
            IsOrdineDiReso = isOrdineDiReso;
            this.cliente = cliente;
            IsClienteModello = GestioneSoggetto.IsClienteDiDefault(cliente.Codice);
            // A new order starts from a header built from the customer and the creation reason
            // code; CreaModel then uses that header to build all child models.
            TestataOrdine = PrepereTestataOrdine(cliente, causalePerCreazione);
            CreaModel();
        }
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="TestataOrdine"></param>
        public GestioneOrdineMvvmViewModel(TestataOrdine testataOrdine, bool isOrdineDiReso)
        {
            // Reopens an existing order, so the header comes from the caller and the customer is
            // taken from the header instead of being passed in.
            IsOrdineDiReso = isOrdineDiReso;
            TestataOrdine = testataOrdine;
            // Makes the customer's selected address match the document address before the customer
            // object is shared with the header model.
            TestataOrdine.ClienteDoc.IndirizzoSelezionato = TestataOrdine.IndirizzoDoc;
            cliente = TestataOrdine.ClienteDoc;
            IsClienteModello = GestioneSoggetto.IsClienteDiDefault(cliente.Codice);
            IsUltimoVendutoResoVisibile = IsOrdineDiReso && IsActiveCart && CarrelloModel.SelectedItem != null;
            // Runs before CreaModel so that the reopening setup is finished before the child
            // models read the header.
            PrepareRiaperturaDocumento();
            CreaModel();
        }

        /// <summary>
        /// Imposta i model dei viewPoint gestiti con la gerarchia 
        /// </summary>
        protected void CreaModel()
        {
            // A default customer gets the generic articles title instead of whatever title was set
            // before.
            if (IsClienteModello)
            {
                Title = TranslateHelper.GetLabel("GestioneOrdineMvvm.Articoli");
            }

            IsVisibilePDFListino = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazionePDFOrdine_Listino;
            BraneLioLuceneDefaults.TipoRicerca tipoRicerca;

            // Promotions are looked up only when both the Lucene search and promotion handling are
            // enabled; if either is off, both promotion fields stay null.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaXMotoreLucene
                && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePromozioni)
            {
                // Reduces each promotion to its code, description and type, which is all that the
                // child models receive.
                _promozioniDisponibili = GestioneListino.GetListaPromozioniPerCliente(Ambiente.ambienteCorrente, TestataOrdine)
                    .Select(i => new TestataPromozioneRidotta(i.Codice, i.Descrizione, i.TipoPromozione))
                    .ToList();

                // The null-conditional check means an empty or null list skips the Lucene search
                // entirely.
                if (_promozioniDisponibili?.Any() == true)
                {
                    // Hierarchical search is used when it is enabled by parameter; otherwise the
                    // type-and-typology mode is used.
                    tipoRicerca = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica ?
                        BraneLioLuceneDefaults.TipoRicerca.Gerarchica
                        : BraneLioLuceneDefaults.TipoRicerca.TipoTipologiaETipologia;

                    var searcher = new LuceneArticoliSearcher(
                        Ambiente.ambienteCorrente,
                        tipoRicerca,
                        null,
                        false,
                        false);

                    // Initialize runs before the faceting call, because the searcher is queried
                    // right after it is built.
                    searcher.Initialize();
                    // Faceting at level 0 where the promotion codes are the only non-null filter,
                    // which narrows the current faceting to the promoted articles.
                    searcher.GetFacetingLivelloOrListCT(0, null, _promozioniDisponibili.Select(i => i.CodicePromozione).ToList(), null, null, null);

                    // Reads the result of the faceting call just above, so this line must stay
                    // after it; only the internal article codes are kept.
                    _articoliInPromozioneDisponibili = searcher.GetListaArticoloXRicercaAvanzataFromCurrentFaceting(null).Select(i => i.CodiceInterno).ToList();
                }
            }

            RaisePropertyChanged("IndirizzoSelezionato");
            // The title is the customer code and description joined by " - ", for example "C001 -
            // Example"; the AggiornaTitoloFunzione message rebuilds it the same way from a new
            // header.
            TitleFunction = TestataOrdine.ClienteDoc.Codice + " - " + TestataOrdine.ClienteDoc.Descrizione;
            // The header, search and cart models all receive the same TestataOrdine instance and
            // the same promotion lists, so changes made to the header by one model are visible to
            // the others.
            TestataModel = new TestataOrdineViewModel(cliente, TestataOrdine, IsOrdineDiReso, FunctionId);
            RicercaModel = new RicercaArticoliViewModel(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili, IsOrdineDiReso, FunctionId);
            // This handler is attached right after the model is built and before any later step of
            // CreaModel changes the model's properties.
            RicercaModel.PropertyChanged += RicercaOrdinatoriModel_PropertyChanged;
            CarrelloModel = new CarrelloArticoliViewModel(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili, IsOrdineDiReso, FunctionId);
            CarrelloModel.PropertyChanged += CarrelloModel_PropertyChanged;

            // The default search type comes from a cache, and it drives the label, the search-type
            // model, the search model and whether the left panel opens.
            var tipoRicercaCache = GestioneUtility.GetCache_TipoRicercaArticoliDefault(Ambiente.ambienteCorrente);
            if (tipoRicercaCache == TipoRicercaArticolo.RicercaIndicizzata)
            {
                // Indexed search uses a fixed label key; every other type builds the key from the
                // enum name, for example RicercaVeloce gives "GestioneOrdineMvvm.RicercaVeloce".
                LabelTipoRicerca = TranslateHelper.GetLabel($"GestioneOrdineMvvm.RicercaIndicizzata");
            }
            else
            {
                LabelTipoRicerca = TranslateHelper.GetLabel($"GestioneOrdineMvvm.{tipoRicercaCache}");
            }
            SelezioneTipoModel = new SelezioneTipoRicercaViewModel(TestataOrdine.ClienteDoc, TestataOrdine, tipoRicercaCache == TipoRicercaArticolo.RicercaVeloce, FunctionId);
            SelezioneTipoModel.PropertyChanged += SelezioneTipoModel_PropertyChanged;
            // Sent before this instance subscribes to the same message further down, so it reaches
            // only subscribers already registered; this instance loads its own totals directly a
            // few steps later.
            MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");

            // The cart is loaded first so that TotalCartCount is known: an empty cart opens on the
            // search tab, and a non-empty one opens on the cart tab.
            CarrelloModel.CaricaListaCompletaCarrello(true);
            if (CarrelloModel.TotalCartCount == 0)
            {
                RicercaModel.IsDefaultTab = true;
                IsActiveSearch = true;
            }
            else
            {
                RicercaModel.IsDefaultTab = false;
                IsActiveCart = true;
            }

            // The label and the original value start equal; both use the dd/MM/yyyy form of the
            // header delivery date.
            LabelDataConsegna = DataConsegnaOriginal = TestataOrdine.DataConsegna.ToString("dd/MM/yyyy");

            RefreshSwitchNote();
            IsNuovoClienteToggled = GestioneDocumento.IsToggledNuovoCliente(Ambiente.ambienteCorrente, TestataOrdine);
            // The document is identified by its definitive-or-provisional flag, processing id,
            // processing sequence and definitive key, all taken from the header.
            _totaliDocumento = GestioneDocumento.GetTotaliDocumento(Ambiente.ambienteCorrente,
                        TestataOrdine.IsDefinitivoOProvvisorio,
                        TestataOrdine.IDElaborazione,
                        TestataOrdine.ProgressivoElaborazione,
                        TestataOrdine.PkDocDefinitivo);
            GetTotaleVolumeDocumento();
            // Set only after the search-type model is built; SetRicercaApertaFromTipo then opens
            // the panel that matches the cached type.
            RicercaModel.TipoRicercaArticolo = tipoRicercaCache;
            SelezioneTipoModel.SetRicercaApertaFromTipo(tipoRicercaCache);

            if (tipoRicercaCache == TipoRicercaArticolo.RicercaIndicizzata)
            {
                // With indexed search the Lucene filter is cleared at startup.
                SelezioneTipoModel.RicercaLuceneViewModel.ClearFilter();
            }

            // The left panel opens only for quick or indexed search, and only when the search tab
            // is active.
            IsOpenLeft = (RicercaModel.TipoRicercaArticolo == TipoRicercaArticolo.RicercaVeloce || RicercaModel.TipoRicercaArticolo == TipoRicercaArticolo.RicercaIndicizzata) && IsActiveSearch;
            IsIconaOrdinamentoVisibile = IsActiveSearch && RicercaModel.IsEnabledOrdinamentoArticoli;
            // Every subscription below is keyed by FunctionId, so a message reaches this instance
            // only when it is sent under the same FunctionId.
            MessagingCenter.Subscribe<string>(this, $"CloseSettingsAndLinks{FunctionId}",
                    delegate (string sender)
                    {
                        CloseSettingsAndLinks();
                    });
            MessagingCenter.Subscribe<TestataOrdine>(this, $"AggiornaTitoloFunzione{FunctionId}",
                delegate (TestataOrdine sender)
                {
                    TitleFunction = sender.ClienteDoc.Codice + " - " + sender.ClienteDoc.Descrizione;
                });

            MessagingCenter.Subscribe<string>(this, $"ManageLoadAlternativiAccessoriArticolo_{FunctionId}",
                delegate (string sender)
                {
                    PrepareForPanelAlternativiAccessori(sender);
                });

            ShowHeader = new Command(ShowHeaderPanel);
            ShowSearch = new Command(ShowSearchPanel);
            ShowCart = new Command(ShowCartPanel);
            // The change-search-type command and the new-customer command at ClickNuovoCliente
            // share the same CanExecuteChangeSearchType predicate.
            ChangeSearchType = new Command(ChangeSearchTypePanel, canExecute: () => CanExecuteChangeSearchType);

            MessagingCenter.Subscribe<string>(this, $"CloseAllPannels_{FunctionId}",
                delegate (string sender)
                {
                    CloseSettingsAndLinks();
                });
            MessagingCenter.Subscribe<string>(this, $"ShowTabRicercaArticolo_{FunctionId}",
                delegate (string sender)
                {
                    // Switches to search only when the cart is both empty and currently the active
                    // tab; otherwise the message has no effect.
                    if (CarrelloModel.TotalCartCount == 0 && IsActiveCart)
                    {
                        RicercaModel.IsDefaultTab = true;
                        IsActiveSearch = true;
                    }
                });
            MessagingCenter.Subscribe<string>(this, $"ShowRicercaVeloce_{FunctionId}",
                delegate (string sender)
                {
                    IsOpenLeft = true;
                    IsVisibleLeftButtonTopPanel = true;
                });
            MessagingCenter.Subscribe<string>(this, $"ShowRicercaEstesa_{FunctionId}",
                delegate (string sender)
                {
                    IsOpenLeft = true;
                    IsVisibleLeftButtonTopPanel = true;
                    // Preferences are reset before the focus request, so the first sub-filter gets
                    // focus on a cleared form.
                    SelezioneTipoModel.RicercaEstesaViewModel.ResetPreference();
                    MessagingCenter.Send(string.Empty, $"SetFocusPrimoSubFiltro_{FunctionId}");
                });
            MessagingCenter.Subscribe<string>(this, $"ShowRicercaCatalogo_{FunctionId}",
                delegate (string sender)
                {
                    // Opens the catalogue search through the search-type model, which in turn
                    // raises IsVisibleRicecaCatalogo and triggers
                    // SelezioneTipoModel_PropertyChanged.
                    SelezioneTipoModel.ShowRicercaCatalogoCommandExecuted();
                    IsOpenLeft = true;
                    IsVisibleLeftButtonTopPanel = true;
                    CloseFiltroVisibilitaArticoli();
                });
            MessagingCenter.Subscribe<string>(this, $"ShowRicercaLucene_{FunctionId}",
                delegate (string sender)
                {
                    IsOpenLeft = true;
                    IsVisibleLeftButtonTopPanel = true;
                });

            // Funzionalità di fullscreen
            FullScreenCommand = new Command(ShowFullScreenPanel);
            ShowCarrellino = new Command(ShowCarrellinoPanel);
            ShowPreferitiRicerca = new Command(ShowPreferitiRicercaPanel);
            ShowNoteCarrello = new Command(ShowNoteCarrelloPanel);
            ShowPreferitiCarrello = new Command(ShowPreferitiCarrelloPanel);
            GoToRigaCarrello = new Command(GoToRigaCarrelloPanel);
            ShowImageSelected = new Command(ShowImageSelectedCarrelloPanel);
            NotaRiferimentoCliente = new Command(NotaRiferimentoClienteExecuted);
            ShowNotaRiferimentoCliente = new Command(ShowNotaRiferimentoClienteExecuted);
            NotaInterna = new Command(NotaInternaExecuted);
            ShowNotaInterna = new Command(ShowNotaInternaExecuted);
            NotaEstesa = new Command(NotaEstesaExecuted);
            ShowNotaEstesa = new Command(ShowNotaEstesaExecuted);
            DataConsegna = new Command(DataConsegnaExecuted);
            ShowDataConsegna = new Command(ShowDataConsegnaExecuted);
            ClickNuovoCliente = new Command(NuovoClienteExecuted, () => CanExecuteChangeSearchType);
            ShowNuovoCliente = new Command(ShowNuovoClienteExecuted);
            ShowUltimoVendutoXReso = new Command(ShowUltimoVendutoXResoExecuted);
            ChangeVisualizzaDataConsegnaCommand = new Command(ChangeVisualizzaDataConsegna);
            MessagingCenter.Subscribe<ResultValueMessage>(this, $"UpdateTestata_{FunctionId}",
                delegate (ResultValueMessage message)
                {
                    // Only the customer reference of the shared header is updated from the message
                    // text.
                    TestataOrdine.RiferimentoCliente = message.Message;
                });
            MessagingCenter.Subscribe<string>(this, $"RicercaToCarrello_{FunctionId}",
                delegate (string sender)
                {
                    SelectRigaCarrelloAndScrollTo(sender);
                });
            MessagingCenter.Subscribe<string>(this, $"UpdateTotaliDocumento_{FunctionId}",
                delegate (string sender)
                {
                    // Reloads totals with the same document keys used in CreaModel, then raises
                    // Imponibile, Iva and Totale so that bindings read the new values.
                    _totaliDocumento = GestioneDocumento.GetTotaliDocumento(Ambiente.ambienteCorrente,
                        TestataOrdine.IsDefinitivoOProvvisorio,
                        TestataOrdine.IDElaborazione,
                        TestataOrdine.ProgressivoElaborazione,
                        TestataOrdine.PkDocDefinitivo);
                    GetTotaleVolumeDocumento();
                    RaisePropertyChanged("Imponibile");
                    RaisePropertyChanged("Iva");
                    RaisePropertyChanged("Totale");
                });

            MessagingCenter.Subscribe<string>(this, $"SelectCellaRicerca_{FunctionId}",
                delegate (string sender)
                {
                    // Selecting a search cell clears the cart selection and favorites selection,
                    // so only one list keeps a selection at a time.
                    CarrelloModel.SelectedItem = null;
                    CarrelloModel.PreferitiSelected = null;

                    // The header visibility is copied unless the search view is the full-screen
                    // target and IndiceNuovaRigaInFullScreenFocus is non-zero; for example, with
                    // search in full screen and index 0 it is still copied.
                    if (FullScreenFocusTarget != TranslateHelper.GetLabel("FullScreenView.Ricerca")
                    || IndiceNuovaRigaInFullScreenFocus == 0)
                        CarrelloModel.TopheaderVisible = RicercaModel.TopheaderVisible;
                });

            MessagingCenter.Subscribe<string>(this, $"SelectCellaCarrello_{FunctionId}",
                delegate (string sender)
                {
                    // Mirror of the search-cell handler: the search selection is cleared, and the
                    // header visibility is copied unless the cart is the full-screen target.
                    RicercaModel.SelectedItem = null;
                    if (FullScreenFocusTarget != TranslateHelper.GetLabel("FullScreenView.Carrello"))
                        RicercaModel.TopheaderVisible = CarrelloModel.TopheaderVisible;
                });

            MessagingCenter.Subscribe<object>(this, $"ShowingContratti_{FunctionId}",
                delegate (object sender)
                {
                    _isVisualizedContratti = true;
                });

            MessagingCenter.Subscribe<string>(this, $"SetNewContratto_{FunctionId}",
                delegate (string sender)
                {
                    TestataModel.SetCarrelloContratto(_isVisualizedContratti);
                });

            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenRicercaTagliaColore_{FunctionId}",
                delegate (RigaOrdine sender)
                {
                    // These five open requests all run ContattaSviluppatoreCommand; when that
                    // command is null, the null-conditional call does nothing.
                    ContattaSviluppatoreCommand?.Execute(null);
                });
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenCarrelloTagliaColore_{FunctionId}",
                delegate (RigaOrdine sender)
                {
                    ContattaSviluppatoreCommand?.Execute(null);
                });
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenRicercaPromozioni_{FunctionId}",
                delegate (RigaOrdine sender)
                {
                    ContattaSviluppatoreCommand?.Execute(null);
                });
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenCarrelloPromozioni_{FunctionId}",
                delegate (RigaOrdine sender)
                {
                    ContattaSviluppatoreCommand?.Execute(null);
                });
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenCarrelloPromozioniAssortimento_{FunctionId}",
                delegate (RigaOrdine sender)
                {
                    ContattaSviluppatoreCommand?.Execute(null);
                });

            MessagingCenter.Subscribe<string>(this, $"CloseDocument_{FunctionId}",
                delegate (string sender)
                {
                    // The sender becomes IDForm before the close command runs. The command is
                    // assigned just below, which works because the delegate reads the property
                    // only when a message arrives.
                    IDForm = sender;
                    ChiusuraDocumentoCommand.Execute(null);
                });

            ChiusuraDocumentoCommand = new Command(delegate ()
            {
                // Search preferences are saved first, even if the check below then refuses to
                // leave the order.
                MessagingCenter.Send(string.Empty, "SavePreferenzeRicerca");

                if (IsAllowUscitaFromOrdineIfHaveRigheInPreferiti())
                    ChiusuraDocumento_ClienteModello();
            });

            ShowPDFCommand = new Command(ShowPDFExecute);

            ShowImpostazioniCommand = new Command(ShowImpostazioniOrdine);

            ChiamataWebCommand = new Command(ChiamataWeb);

            // Closes whichever contact panel is open, checking the cart's panel before the
            // search's. Independently of that, it switches back from catalogue search to quick
            // search.
            TopPanelLeftCommand = new Command(delegate ()
            {
                if (CarrelloModel.IsTopPanelContattoClienteVisible)
                {
                    CarrelloModel.IsTopPanelContattoClienteVisible = false;
                    IsVisibleLeftButtonTopPanel = false;
                    IsVisibleRightButtonTopPanel = false;
                }
                else if (RicercaModel.IsTopPanelContattoClienteVisible)
                {
                    RicercaModel.IsTopPanelContattoClienteVisible = false;
                    IsVisibleLeftButtonTopPanel = false;
                    IsVisibleRightButtonTopPanel = false;
                }

                if (IsOpenRicercaCatalogo)
                {
                    SelezioneTipoModel.ShowRicercaVeloceCommandExecuted();
                }
            });

            TopPanelRightCommand = new Command(delegate ()
            {
                // Same contact-panel handling as the left button; the right button has an extra
                // branch only when neither panel is open.
                if (CarrelloModel.IsTopPanelContattoClienteVisible)
                {
                    CarrelloModel.IsTopPanelContattoClienteVisible = false;
                    IsVisibleLeftButtonTopPanel = false;
                    IsVisibleRightButtonTopPanel = false;
                }
                else if (RicercaModel.IsTopPanelContattoClienteVisible)
                {
                    RicercaModel.IsTopPanelContattoClienteVisible = false;
                    IsVisibleLeftButtonTopPanel = false;
                    IsVisibleRightButtonTopPanel = false;
                }
                else
                {
                    // When no contact panel is open, the right button toggles the catalogue link
                    // visibility with the catalogue search open and links available, the links panel otherwise.
                    if (IsOpenRicercaCatalogo
                        && RicercaCatalogoViewModel != null
                        && RicercaCatalogoViewModel.IsVisibleCollegamenti)
                    {
                        IsVisibleRightButtonTopPanel = true;
                        RicercaCatalogoViewModel.VpnVisibilitaCollegamento = !RicercaCatalogoViewModel.VpnVisibilitaCollegamento;
                    }
                    else
                        IsOpenRight = !IsOpenRight;
                }
            });

            MessagingCenter.Subscribe<OpenPopupDateMessage>(this, $"openPopUpDate_{FunctionId}",
                delegate (OpenPopupDateMessage sender)
                {
                    _tipoRigaOrdineSelezionata = sender.TipoRigaOrdine;

                    // The placeholder "  -  " is replaced with today's date so that the popup
                    // opens with a valid date.
                    if (LabelDataConsegna == "  -  ")
                        LabelDataConsegna = DateTime.Now.ToString("dd/MM/yyyy");
                });

            MessagingCenter.Subscribe<OpenPopUpDataConsegnaMessage>(this, $"OpenPopUpDataConsegna_{FunctionId}",
                delegate (OpenPopUpDataConsegnaMessage sender)
                {
                    if (sender != null)
                    {
                        _tipoRigaOrdineSelezionata = sender.TipoRigaOrdine;
                        // For "Testata" the label shows the header delivery date; for any other
                        // row type it shows the date carried by the message.
                        LabelDataConsegna = _tipoRigaOrdineSelezionata == "Testata" ? TestataOrdine.DataConsegna.ToString("dd/MM/yyyy") : sender.DataConsegna.ToString("dd/MM/yyyy");
                        DataConsegnaOriginal = LabelDataConsegna;
                    }
                });

            MessagingCenter.Subscribe<string>(this, $"PropertyChangingFull_{FunctionId}",
                delegate (string sender)
                {
                    // Copies header visibility from the view named in the message to the other
                    // view, then closes both field-chooser panels.
                    if (sender == TranslateHelper.GetLabel("FullScreenView.Ricerca"))
                        CarrelloModel.TopheaderVisible = RicercaModel.TopheaderVisible;
                    else
                        RicercaModel.TopheaderVisible = CarrelloModel.TopheaderVisible;

                    if (RicercaModel.IsOpenCampiVisualizzabili)
                    {
                        RicercaModel.IsOpenCampiVisualizzabili = false;
                    }

                    if (CarrelloModel.IsOpenCampiVisualizzabili)
                    {
                        CarrelloModel.IsOpenCampiVisualizzabili = false;
                    }
                });
            ResetSelezioneCommand = new Command(ResetSelezione);

            MessagingCenter.Subscribe<string>(this, $"AzzeraRisultatiRicercaArticolo_{FunctionId}",
                delegate (string sender)
                {
                    // The search header is reset to the current order header before the results
                    // are cleared.
                    RicercaModel.TestataRicercaArticoli = TestataOrdine;
                    RicercaModel.RemoveAllResult();
                    // After RemoveAllResult, an empty list shows the empty message.
                    RicercaModel.EmptyMessageVisible = RicercaModel.ListResult.Count == 0 ? true : false;

                });

            MessagingCenter.Subscribe<List<RigaOrdineCarrelloViewModel>>(this, $"CaricamentoCarrellino_{FunctionId}",
               delegate (List<RigaOrdineCarrelloViewModel> sender)
               {
                   // A null list leaves the preview cart untouched; otherwise it is cleared and
                   // rebuilt in the order of the list.
                   if (sender == null)
                       return;
                   CarrelloModel.CarrellinoItems.Clear();
                   foreach (var item in sender)
                   {
                       // Items are skipped by their runtime type name, so only objects whose class
                       // is named exactly ScontoViewModel are left out.
                       if (item.GetType().Name == "ScontoViewModel")
                           continue;

                       CarrelloModel.CarrellinoItems.Add(new CellCarrellinoViewModel(item.RigaOrdine, _promozioniDisponibili));
                   }

                   // Runs after the rebuild so that the check marks apply to the new preview
                   // items.
                   SetSpuntaCarrellinoFromCarrello();
               });

            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenPannelloVarianti_{FunctionId}",
            delegate (RigaOrdine sender)
            {
                // The boolean tells the variants panel whether the request came from a promotion
                // (true) or from a plain search row (false).
                OpenVariantiPanelRicerca(sender, false);
            });
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenPannelloVariantiFromPromo_{FunctionId}",
            delegate (RigaOrdine sender)
            {
                OpenVariantiPanelRicerca(sender, true);
            });
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenPannelloVariantiCarrello_{FunctionId}",
            delegate (RigaOrdine sender)
            {
                OpenVariantiPanelCarrello(sender);
            });
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenPromozioniXVarianti_{FunctionId}",
            delegate (RigaOrdine sender)
            {
                OpenPromozioniXVarianti(sender);
            });

            // The search model's new-customer command is replaced here, after the search model was
            // built in CreaModel.
            RicercaModel.SceltaNuovoClienteCommand = new Command(SelezioneClienteModello);

            MessagingCenter.Subscribe<string>(this, $"ClosePanelVarianti{FunctionId}",
            delegate (string sender)
            {
                IsOpenPanelVarianti = false;
            });
            ClosePanelVariantiCommand = new Command(delegate ()
            {
                // Closes through the message rather than by setting the flag, so every subscriber
                // to ClosePanelVarianti for this FunctionId reacts, including the handler above.
                MessagingCenter.Send(string.Empty, $"ClosePanelVarianti{FunctionId}");
            });
            ClosePanelAlternativiAccessoriCommand = new Command(delegate ()
            {
                IsOpenAlternativiAccessori = false;
            });
            ClosePanelPromozioniCommand = new Command(delegate ()
            {
                IsOpenPanelPromozioni = false;
            });
            ClosePanelRicercaTagliaColoreCommand = new Command(delegate ()
            {
                IsOpenTagliaColore = false;
                // The search-side old panel is marked as not initialized when the panel closes, so
                // that it is set up again on its next use.
                OldPanelTCePromoRicerca.IsInitialized = false;
            });
            ClosePanelCarrelloTagliaColoreCommand = new Command(delegate ()
            {
                IsOpenTagliaColore = false;
                // Same as the search-side close, but it resets the cart-side old panel.
                OldPanelTCePromoCarrello.IsInitialized = false;
            });
            // Bound to the method of the CarrelloModel instance that exists at this point; if
            // CarrelloModel is replaced later, the command still calls the first instance.
            SetVisibilitaFiltroCommand = new Command(CarrelloModel.SetVisibilityFilterBar);

            MessagingCenter.Subscribe<RigaOrdine>(this, $"CheckChiusuraRicalcoloPannelloVarianti_{FunctionId}",
            delegate (RigaOrdine sender)
            {
                ManageCheckChiusuraPannelloVarianti(sender);
            });
            MessagingCenter.Subscribe<RigaOrdine>(this, $"CheckChiusuraRicalcoloPannelloPromozioni_{FunctionId}",
            delegate (RigaOrdine sender)
            {
                ManageCheckChiusuraPannelloPromozioni(sender);
            });

            MessagingCenter.Subscribe<Articolo>(this, $"LoadRicercaXCatalogo{FunctionId}",
                delegate (Articolo art)
                {
                    // IsVisibleContentXSchedaCliente is true only while the catalogue is opened
                    // and loaded for the article, and it is turned off again at the end.
                    ShowImpostazioniOrdine();
                    IsVisibleContentXSchedaCliente = true;
                    SelezioneTipoModel.ShowRicercaCatalogoCommandExecuted();
                    RicercaCatalogoViewModel.CanCloseVie = true;
                    RicercaCatalogoViewModel.IsXCatalogoVisible = false;
                    CloseSettingsAndLinks();
                    IsOpenLeft = false;
                    // The catalogue model gets the current cart model before loading, so that the
                    // loaded article works against this order's cart.
                    RicercaCatalogoViewModel.CarrelloArticoliViewModel = CarrelloModel;
                    RicercaCatalogoViewModel.LoadRicercaXCatalogo(art);
                    CloseFiltroVisibilitaArticoli();
                    IsVisibleContentXSchedaCliente = false;
                });
        }

        public Command SetVisibilitaFiltroCommand { get; private set; }

        public Command ClosePanelVariantiCommand { get; private set; }

        public Command ClosePanelAlternativiAccessoriCommand { get; private set; }

        public Command ClosePanelRicercaTagliaColoreCommand { get; private set; }

        public Command ClosePanelCarrelloTagliaColoreCommand { get; private set; }

        public bool IsOrdineDiReso { get; private set; }

        /// <summary>
        /// An expression-bodied property, so the parameter is read again on every access.
        /// </summary>
        private bool IsVisualizzaSoloArticoliPremiati => GestioneParametri.IsVisualizzaSoloArticoliPremiati(Ambiente.ambienteCorrente);

        private void SelezioneTipoModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The property name is matched exactly as spelled here. The catalogue model is built
            // only on the first notification; later notifications reuse it and raise the link
            // properties again.
            if (e.PropertyName == "IsVisibleRicecaCatalogo")
            {
                if (RicercaCatalogoViewModel is null)
                {
                    RicercaCatalogoViewModel = new RicercaCatalogoViewModel(TestataOrdine, CarrelloModel, _promozioniDisponibili, _articoliInPromozioneDisponibili, FunctionId);
                    RicercaCatalogoViewModel.PropertyChanged += RicercaCatalogoViewModel_PropertyChanged;
                }

                // Sent after the catalogue model exists, so the view that opens can bind to it.
                MessagingCenter.Send(string.Empty, $"OpenRicercaCatalogoView_{FunctionId}");

                RaisePropertyChanged("IsOpenRicercaCatalogo");
                RaisePropertyChanged("IsCollegamentiArticoloRicerca");
                RaisePropertyChanged("IsCollegamentiArticoloCatalogoLibreria");
                RaisePropertyChanged("IsCollegamentiArticoloCatalogoVisualizzatore");
                RaisePropertyChanged("IsCollegamentiArticoloCatalogoDesiderato");
                SetVisibilitaResetSelezione();
            }
        }

        private void RicercaCatalogoViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisibleCollegamenti")
            {
                // The right top button is shown only when the catalogue links are visible and the
                // catalogue search is open.
                IsVisibleRightButtonTopPanel = RicercaCatalogoViewModel.IsVisibleCollegamenti && IsOpenRicercaCatalogo;
            }
            else if (e.PropertyName == "IsActiveLibreria"
                || e.PropertyName == "IsActiveVisualizzatore"
                || e.PropertyName == "IsActiveDesiderato"
                )
            {
                // A change to any of the three active flags re-raises all four link properties,
                // because each of them may depend on these flags.
                RaisePropertyChanged("IsCollegamentiArticoloRicerca");
                RaisePropertyChanged("IsCollegamentiArticoloCatalogoLibreria");
                RaisePropertyChanged("IsCollegamentiArticoloCatalogoVisualizzatore");
                RaisePropertyChanged("IsCollegamentiArticoloCatalogoDesiderato");
            }
        }

        public Command ShowPDFCommand { get; set; }

        public Command ShowPDFListinoCommand { get; set; }

    }
}

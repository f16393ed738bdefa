/*
 * Backs a wish-list screen. It loads articles received through a link into a list of order-row
 * view models, all tied to one order header, and lets the user change quantities, discounts and
 * packaging, size and colour, variants and promotions on each row. The constructor resolves the
 * header first. If none is passed, it builds and inserts a suspended order for the default
 * customer. After that, LoadListaDesiderato fills or merges ItemsDesiderato. SelectedItem is
 * shared state: every row command sets it before acting, and it drives the article shown in
 * CollegamentiViewModel. Other panels are reached through MessagingCenter messages whose names end
 * in _functionId, and promotion results leave through the externally assigned
 * AddPromoToCartCommand. Dispose undoes the constructor's subscription and clears all references.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using BraneLio.Forms.OrdineMvvm.LateralPanels;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.TagliaColore;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.RigaOrdineGiaInserita;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using static BraneLio.Forms.OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel;
using static BraneLio.Forms.UtilityMvvm.Collegamenti.PannelloCollegamentiArticoloViewModel;
using static BraneLio.Forms.UtilityMvvm.Collegamenti.PannelloCollegamentiMultipliViewModel;
using static Login.BraneLio.Entity.NodoListaFieldGUI;
using BraneLio.Forms.CataloghiMvvm.LateralPanels;
using Xamarin.Essentials;

namespace BraneLio.Forms.CataloghiMvvm.Desiderato
{
    /// <summary>
    /// Each row command, popup callback and panel event handler is wired here. Quantity changes
    /// always pass through ModificaQuantita, which validates them before they are stored.
    /// </summary>
    public class DesideratoViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Suffix appended to every MessagingCenter message name sent or subscribed here. Only
        /// senders and receivers built with the same id exchange these messages.
        /// </summary>
        readonly Guid _functionId;
        /// <summary>
        /// Loaded once in the constructor. CreaRigaOrdine looks up each row's brand description in
        /// it by CodiceMarca.
        /// </summary>
        readonly List<MarcaArticolo> _listaMarcheArticolo;
        /// <summary>
        /// Backing field for SelectedItem. The setter keeps the IsSelected flag true on this row
        /// only.
        /// </summary>
        RigaOrdineRicercaViewModel _selectedItem;
        DesideratoLateralViewModel _desideratoLateralViewModel;
        /// <summary>
        /// This list and the next are kept only to be handed to each new row's
        /// LoadPromozioneRigaOrdine.
        /// </summary>
        readonly List<TestataPromozioneRidotta> _promozioniDisponibili;
        readonly List<string> _articoliInPromozioneDisponibili;
        /// <summary>
        /// The same instance is shared with DesideratoLateralViewModel, so article changes made
        /// here are visible in the lateral panel.
        /// </summary>
        PannelloCollegamentiArticoloViewModel _collegamentiViewModel;


        /// <summary>
        /// These three fields are set together by SetState_IsCaricamentoDati and
        /// SetState_IsListaVuota to drive the loading or empty-list overlay.
        /// </summary>
        bool _isOpenPannelloCaricamento;
        bool _isLoading;
        string _labelIndicatore;
        /// <summary>
        /// Holds the open size/colour/promotion panel when per-size-or-colour pricing is enabled.
        /// It is null while no panel is open.
        /// </summary>
        NuovoGestioneTagliaColoreEPromozioniViewModel _tagliaColoreRicercaModel;
        /// <summary>
        /// Da usare quando <see cref="ParametriAbilitatiBLL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore" /> è disabilitato.
        /// </summary>
        GestionePannelloTagliaColoreEPromoViewModel _oldPanelTCePromoRicerca;

        /// <summary>
        /// Riga ordine selezionata per diplay di prezzi nei collegamenti ViewModel.
        /// </summary>
        public RigaOrdine RigaOrdineSelezionataXCollegamento;

        /// <summary>
        /// Reads the setting again on every access rather than caching it. It is true only when the
        /// stored code is exactly "1". When true, pressing plus on a promotable row opens the
        /// promotion panel instead of adding a pack.
        /// </summary>
        public bool IsAperturaPromoDiretta
        {
            get
            {
                return (GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, ParametriPaginaOrdini.AbilitatoPromo.ToString()) == "1");
            }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so these display settings are read
        /// once per instance. They are passed unchanged to every row in CreaRigaOrdine.
        /// </summary>
        readonly bool _isVisibleCodiceLungo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, ParametriPaginaOrdini.IsVisibleCodiceLungo.ToString()) == "1";
        readonly bool _isActiveUnitaDiPrezzo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, ParametriPaginaOrdini.IsVisualizzaUnitaDiPrezzo.ToString()) == "1";
        readonly bool _isVisualizzaLordo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, ParametriPaginaOrdini.IsVisualizzaPrezzoLordoXUnitaPrezzo.ToString()) == "1";
        readonly bool _isVisualizzaNetto = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, ParametriPaginaOrdini.IsVisualizzaPrezzoNettoXUnitaPrezzo.ToString()) == "1";
        /// <summary>
        /// Comes from the data-layer parameters, unlike the four flags above, which come from the
        /// order-page settings.
        /// </summary>
        readonly bool _isAbilitataVisualizzazioneUnitaDiPrezzo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneUnitaDiPrezzo;


        #region Constructor

        /// <summary>
        /// 
        /// Questo ctor si aspetta che <see cref="ItemsExtensions.RigaOrdine.PromozioniApplicate"/> siano già completamente pre-caricate.
        /// </summary>
        /// <param name="testataOrdine"></param>
        /// <param name="promozioniDisponibili">Lista delle promozioni di <see cref="GestionePromozioniBLL.GetPromozioniDisponibili(Ambiente, TestataOrdine.CaratterizzazioneSoggetto)"/>.</param>
        /// <param name="articoliInPromozioneDisponibili">Lista dei codici degli articoli in promozione di <see cref="GestionePromozioniBLL.GetCodiciArticoliInPromo(Ambiente)"/>.</param>
        /// <param name="functionId"></param>
        /// <param name="isRicercaInserimentoOrdine"></param>
        public DesideratoViewModel(TestataOrdine testataOrdine, List<TestataPromozioneRidotta> promozioniDisponibili, List<string> articoliInPromozioneDisponibili, Guid functionId, bool isRicercaInserimentoOrdine)
        {
            // _functionId must be set before the links panel, the lateral panel and the message
            // subscription below are created, because all of them use it.
            _promozioniDisponibili = promozioniDisponibili;
            _articoliInPromozioneDisponibili = articoliInPromozioneDisponibili;
            _functionId = functionId;

            // Must run before any row is built, because CreaRigaOrdine and every validation call
            // use TestataOrdine. A null argument causes a database insert here.
            PrepereTestataOrdine(testataOrdine);

            _listaMarcheArticolo = Ambiente.ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo();
            // Starts with no article and shows price lists only. The SelectedItem setter later
            // fills in the article.
            CollegamentiViewModel = new PannelloCollegamentiArticoloViewModel(null, null, null, null, TipoCollegamenti.SoloListini, TipoCategoria.Pulsantiera, TipoCategoriaDocumenti.Riga, true, _functionId);

            // The lateral panel's ItemsCarrellino is read later to set IsInserted and to list cart
            // rows in the already-inserted popups.
            DesideratoLateralViewModel = new DesideratoLateralViewModel(CollegamentiViewModel, _functionId);

            // Stays subscribed until Dispose. This class sends the message itself from the plus
            // handler, from OpenPromozioniPanel and from the already-inserted popups. When
            // isRicercaInserimentoOrdine is true, the handler ignores every message.
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenRicercaPromozioni_{_functionId}", (rigaOrdine) =>
            {
                if (!isRicercaInserimentoOrdine)
                {
                    // Involved rows are the other rows with a positive quantity and a different
                    // article code. For example, with A at 2, B at 0 and C at 1, a request for C
                    // passes only [A]. isDaPromo is true on this path.
                    OpenPannelloTagliaColorePromozioneXRicerca(rigaOrdine, ItemsDesiderato.Where(r => r.RigaOrdine.QuantitaImputata > 0
                                                                                       && r.RigaOrdine.art.CodiceInterno != rigaOrdine.art.CodiceInterno).Select(r => r.RigaOrdine).ToList(), false, true);
                }
            });
        }

        /// <summary>
        /// Neither command is assigned in this class. Dispose sets both to null.
        /// </summary>
        public Command ClearDesideratoCommand { get; set; }
        public Command AddToCartCommand { get; set; }

        #endregion Constructor

        #region Binding Properties
        public RigaOrdineRicercaViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // The equality guard means reassigning the same row raises no notification and
                // does not touch the links panel.
                if (_selectedItem != value)
                {
                    // The previous row is deselected before the field changes, so at most one row
                    // keeps IsSelected set.
                    if (_selectedItem != null)
                        _selectedItem.IsSelected = false;
                    _selectedItem = value;

                    RaisePropertyChanged("SelectedItem");

                    // A null selection clears the article in the links panel. Dispose relies on
                    // this, so CollegamentiViewModel must still exist when SelectedItem is set.
                    CollegamentiViewModel.Articolo = _selectedItem?.RigaOrdine.art;

                    if (_selectedItem != null)
                        _selectedItem.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Settable because Dispose replaces it with null after clearing it.
        /// </summary>
        public ObservableCollection<RigaOrdineRicercaViewModel> ItemsDesiderato { get; set; } = new ObservableCollection<RigaOrdineRicercaViewModel>();

        public PannelloCollegamentiArticoloViewModel CollegamentiViewModel
        {
            get { return _collegamentiViewModel; }
            set
            {
                _collegamentiViewModel = value;
                RaisePropertyChanged("CollegamentiViewModel");
            }
        }

        public DesideratoLateralViewModel DesideratoLateralViewModel
        {
            get { return _desideratoLateralViewModel; }
            set
            {
                _desideratoLateralViewModel = value;
                RaisePropertyChanged("DesideratoLateralViewModel");
            }
        }

        /// <summary>
        /// This property and the next two are computed and raise no notification themselves. Code
        /// that changes rows or quantities raises their names by hand. For example, quantities 3, 0
        /// and 1 give IsVisibleAddCarrello true and a label ending in "(2)".
        /// </summary>
        public int ResultCount => ItemsDesiderato.Count;

        public bool IsVisibleAddCarrello => ItemsDesiderato.Any(r => r.RigaOrdine.QuantitaImputata > 0);

        public string AggiungiAlCarrello => $"{TranslateHelper.GetLabel("Desiderato.AggiungiAlCarrello")} ({ItemsDesiderato.Count(r => r.RigaOrdine.QuantitaImputata > 0)})";

        public TestataOrdine TestataOrdine { get; set; }

        /// <summary>
        /// With a null argument, builds a complete order header for the default customer and
        /// persists it. Otherwise it adopts the given header unchanged.
        /// </summary>
        private void PrepereTestataOrdine(TestataOrdine testataOrdine)
        {
            if (testataOrdine == null)
            {
                Cliente cliente = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);
                // The legal-seat address becomes the selected address used to build the header.
                cliente.IndirizzoSelezionato = cliente.IndirizzoSedeLegale;
                TestataOrdine = GestioneDocumento.GetTestataOrdineFromDatiCLiente(Ambiente.ambienteCorrente, cliente, cliente.IndirizzoSelezionato, TipoDocumento.Ordine);

                // When the delivery-date check is enabled, the date is left at DateTime.MinValue
                // instead of being computed.
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloDataConsegnaDocumento)
                {
                    TestataOrdine.DataConsegna = DateTime.MinValue;
                }
                else
                {
                    int numeroGiorniDefault = Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna;
                    // A configured value of 0 is treated as 1. For example, 0 gives today plus 1
                    // and 3 gives today plus 3. The result is then passed to
                    // GetPrimoGiornoUtileXconsegna with the outlet and delivery-route codes to get
                    // the first usable day.
                    int numeroGiorniPerLaConsegna = numeroGiorniDefault == 0 ? 1 : numeroGiorniDefault;

                    TestataOrdine.DataConsegna = GestioneDocumento.GetPrimoGiornoUtileXconsegna(Ambiente.ambienteCorrente,
                        DateTime.Now.AddDays(numeroGiorniPerLaConsegna),
                        TestataOrdine.CodicPuntoVendita,
                        TestataOrdine.GiroDiConsegna.Codice);
                }

                TestataOrdine.PkDocDefinitivo = new ChiaveDocumento();     // va inizializzata
                TestataOrdine.TipoDoc = TipoDocumento.Ordine;
                // Takes the first reason marked as default, or the first reason if none is marked.
                var causali = GestioneDocumento.GetCausaliXInserimentoDoc(Ambiente.ambienteCorrente);
                CausaleDocumento causale = causali.FirstOrDefault(x => x.IsUsataXDefault) ?? causali.FirstOrDefault();
                // The chosen reason code goes on the key object created just above.
                TestataOrdine.PkDocDefinitivo.CausaleDocumento = causale.Codice;
                TestataOrdine.StatoDiTestata = Ambiente.ambienteCorrente.ParametriDAL.StatoTestataDefault;
                // The new header is flagged as a suspended order.
                TestataOrdine.IsOrdineSospeso = true;

                // Se utente loggato è l'agente....
                if (Ambiente.ambienteCorrente.UtenteCorrente.TipoUtente != TipoUtente.Cliente
                    && Ambiente.ambienteCorrente.UtenteCorrente.Agente != null)
                    TestataOrdine.CodiceInternoAgente = Ambiente.ambienteCorrente.UtenteCorrente.Agente.CodiceInterno;

                // InsertTestataOrdine returns the processing id by ref. Copying it onto the header
                // lets every new row created in LoadListaDesiderato carry the same id.
                int idElaborazione = 0;
                GestioneDocumento.InsertTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine, ref idElaborazione);
                TestataOrdine.IDElaborazione = idElaborazione;
            }
            else
            {
                TestataOrdine = testataOrdine;
            }
        }

        /// <summary>
        /// Being async void, it returns to the caller at the first await, so callers cannot wait
        /// for the list to be filled. Articles already in the list are reused, new ones are
        /// created, and the rest of the old list is appended after them.
        /// </summary>
        public async void LoadListaDesiderato(List<Articolo> articoliInLink)
        {
            // The count popup appears only for more than one article. It is not awaited, so
            // loading continues behind it.
            if (articoliInLink.Count > 1)
            {
                FormattedString messaggio = new FormattedString();
                messaggio.Spans.Add(new Span
                {
                    Text = $"{articoliInLink.Count} {TranslateHelper.GetLabel("Desiderato.Articoli")}",
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold
                });
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("Desiderato.ArticoliPresentiNelLink"), messaggio, "Ok", 250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                // The confirm action is attached after the popup opens and only closes it.
                alertPopUp.ConfirmCommand = new Command(PopUpManager.ClosePopUp);
            }
            SetState_IsCaricamentoDati(true);

            List<RigaOrdine> tempRighe = new List<RigaOrdine>();


            // The catalogue query and row population run on a background task. tempRighe is filled
            // only there and is read after the await.
            await Task.Factory.StartNew(() =>
            {
                // Read on each load, so a change to this setting applies to the next link.
                bool isAbilitatoListingConPadriVarianti =
                                GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, ParametriPaginaOrdini.IsActiveListingConPadriVarianti.ToString()) == "1";

                // Only the link's article codes are sent. Articles missing from the catalogue are
                // not returned, which can leave tempRighe empty.
                foreach (Articolo articolo in GestioneArticolo.GetListaArticoloXCatalogo(Ambiente.ambienteCorrente,
                    articoliInLink.Select(i => i.CodiceInterno).ToList(), isAbilitatoListingConPadriVarianti))
                {
                    // An article already in the list keeps its existing RigaOrdine, so its
                    // quantity and edits survive reloading the same link.
                    if (ItemsDesiderato.Any(i => i.RigaOrdine.art.CodiceInterno == articolo.CodiceInterno))
                        tempRighe.Add(ItemsDesiderato.FirstOrDefault(i => i.RigaOrdine.art.CodiceInterno == articolo.CodiceInterno).RigaOrdine);
                    else
                    {
                        RigaOrdine rigaOrdine = new RigaOrdine();
                        // New rows are populated with quantity 1 against the current header.
                        GestioneDocumento.PopolaRigaDaArticolo(Ambiente.ambienteCorrente, ref rigaOrdine, articolo, 1, TestataOrdine);
                        rigaOrdine.IDElaborazione = TestataOrdine.IDElaborazione;
                        rigaOrdine.ProgressivoElaborazione = TestataOrdine.ProgressivoElaborazione;
                        // IsInserted is true only when the lateral cart holds a row with the same
                        // article code. Comparing to true turns a null cart into false.
                        rigaOrdine.IsInserted = DesideratoLateralViewModel.ItemsCarrellino?.Any(i => i.RigaOrdine.art.CodiceInterno == rigaOrdine.art.CodiceInterno) == true;
                        tempRighe.Add(rigaOrdine);
                    }
                }

            });

            if (tempRighe.Any())
            {
                // New or reused rows come first, followed by previous rows the link did not
                // mention. For example, an existing list [X, Y] and a link [Y, Z] give [Y, Z, X].
                tempRighe = tempRighe.Concat(ItemsDesiderato.Where(i => !tempRighe.Any(y => y.art.CodiceInterno == i.RigaOrdine.art.CodiceInterno)).Select(i => i.RigaOrdine)).ToList();
                // Every wrapper is rebuilt, so promotion state, pricing flags and 1-based
                // positions are recomputed for all rows.
                ClearItemsDesiderato();

                int i = 0;
                foreach (var rigaOrdine in tempRighe)
                {
                    i++;
                    ItemsDesiderato.Add(CreaRigaOrdine(rigaOrdine, i));
                }
                // Raised manually because these properties are computed from ItemsDesiderato.
                RaisePropertyChanged("ResultCount");
                RaisePropertyChanged("IsVisibleAddCarrello");
                RaisePropertyChanged("AggiungiAlCarrello");
            }
            else
            {
                // When the link yields no articles, the current list is left untouched and only
                // this alert is shown.
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Desiderato.Attenzione"),
                                            TranslateHelper.GetLabel("Desiderato.ArticoloNonDisponibileNelCatalogoSelezionato"),
                                            TranslateHelper.GetLabel("Desiderato.Ok"), 400, 250);
            }

            // A short pause before the overlay state changes.
            await Task.Delay(150);

            // If rows exist, the overlay is hidden. Otherwise it stays open with the no-results
            // label.
            if (ItemsDesiderato.Any())
            {
                SetState_IsCaricamentoDati(false);
            }
            else
            {
                SetState_IsListaVuota();
            }
            // The first row becomes selected and loads its article into the links panel. An empty
            // list clears it.
            SelectedItem = ItemsDesiderato.FirstOrDefault();

            // A variant parent opens the variant panel at once through the OpenPannelloVarianti
            // message.
            if (SelectedItem != null && SelectedItem.IsRigaPadreVarianti)
            {
                OpenVariantiPanel(SelectedItem);
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        public bool IsOpenPannelloCaricamento
        {
            get { return _isOpenPannelloCaricamento; }
            set
            {
                _isOpenPannelloCaricamento = value;
                RaisePropertyChanged("IsOpenPannelloCaricamento");
            }
        }

        public string LabelIndicatore
        {
            get { return _labelIndicatore; }
            set
            {
                _labelIndicatore = value;
                RaisePropertyChanged("LabelIndicatore");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opening shows the spinner and the loading label. Closing hides the panel and empties the
        /// label.
        /// </summary>
        private void SetState_IsCaricamentoDati(bool isCaricamento)
        {
            if (isCaricamento)
            {
                IsOpenPannelloCaricamento = true;
                IsLoading = true;
                LabelIndicatore = TranslateHelper.GetLabel("Desiderato.CaricamentoInCorso");
            }
            else
            {
                IsOpenPannelloCaricamento = false;
                IsLoading = false;
                LabelIndicatore = string.Empty;
            }
        }

        /// <summary>
        /// The panel stays open without a spinner and shows the no-results label instead of a list.
        /// </summary>
        private void SetState_IsListaVuota()
        {
            IsOpenPannelloCaricamento = true;
            IsLoading = false;
            LabelIndicatore = TranslateHelper.GetLabel("Desiderato.NessunRisultatoTrovato");
        }

        /// <summary>
        /// countPosizione is the 1-based position shown for the row. A variant parent never counts
        /// as missing pricing. Instead, it is checked for whether its children's prices are
        /// uniform, using the list of child codes.
        /// </summary>
        RigaOrdineRicercaViewModel CreaRigaOrdine(RigaOrdine rigaOrdine, int countPosizione)
        {
            bool isPadreConVarianti = rigaOrdine.art.IsArticoloPadreVarianti();
            bool isPrezzaturaMancante;

            bool isPrezzaturaVariantiOmogenea = false;
            int numeroVarianti = 0;
            if (isPadreConVarianti)
            {
                List<string> listaCodiciVariantiFigli = Ambiente.ambienteCorrente.ArticoloDAL.GetListaCodiciVariantiFigliFromCodicePadre(rigaOrdine.art.CodiceInterno);
                isPrezzaturaVariantiOmogenea = GestioneArticolo.IsPrezzaturaFigliVariantiOmogenea(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine, listaCodiciVariantiFigli);
                // The variant count passed to the row is always 0 here.
                numeroVarianti = 0;
                isPrezzaturaMancante = false;
            }
            else
            {
                // Only single articles are checked for missing pricing against the header.
                isPrezzaturaMancante = GestioneDocumento.IsPrezzaturaMancanteRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, TestataOrdine);
            }


            // Null when the brand list is null or no brand matches the article's code.
            var marcaDescrizione = _listaMarcheArticolo?.Find(m => m.Codice == rigaOrdine.art.CodiceMarca)?.Descrizione;
            var rigaRicerca = new RigaOrdineRicercaViewModel(rigaOrdine, isPrezzaturaMancante, marcaDescrizione, _isVisibleCodiceLungo, isPrezzaturaVariantiOmogenea, numeroVarianti, false, _functionId, countPosizione, null);
            // Promotions are resolved after construction, using the header and the lists received
            // by the constructor.
            rigaRicerca.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili);

            // Price-unit display uses the four flags read at construction.
            rigaRicerca.LoadUnitaPrezzo(_isActiveUnitaDiPrezzo, _isAbilitataVisualizzazioneUnitaDiPrezzo, _isVisualizzaLordo, _isVisualizzaNetto);

            // Each command captures its own row view model. Every handler first makes that row the
            // SelectedItem, then works through SelectedItem.
            rigaRicerca.PiuCommand = new Command(() => RigaOrdine_PiuPressed(rigaRicerca));
            rigaRicerca.MenoCommand = new Command(() => RigaOrdine_MenoPressed(rigaRicerca));
            rigaRicerca.ScontiCommand = new Command(() => RigaOrdine_ScontiImballiPressed(rigaRicerca, false));
            rigaRicerca.ImballiCommand = new Command(() => RigaOrdine_ScontiImballiPressed(rigaRicerca, true));
            rigaRicerca.TagliaColoreCommand = new Command(() => RigaOrdine_TagliaColorePressed(rigaRicerca));
            rigaRicerca.OpenVariantiCommand = new Command(() => OpenVariantiPanel(rigaRicerca));
            rigaRicerca.SetPromoCommand = new Command(() => OpenPromozioniPanel(rigaRicerca));
            rigaRicerca.ShowArrivoMerceCommand = new Command(() => ShowArrivoMerce(rigaRicerca));

            return rigaRicerca;
        }

        /// <summary>
        /// Two checks run in turn: whether plus is allowed at all, then a search-specific result
        /// code. Codes not handled below do nothing.
        /// </summary>
        void RigaOrdine_PiuPressed(RigaOrdineRicercaViewModel sender)
        {
            SelectedItem = sender;
            if (GestioneDocumento.IsAbilitatoPiu_CambioQuantita(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine))
            {
                switch (GestioneDocumento.IsErrorePiu_CambioQuantitaRicerca(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine))
                {
                    default:
                        break;

                    // The row is not in the cart yet. Either the promotion panel opens, or one
                    // minimum pack is added. For example, quantity 2 with a minimum pack of 6
                    // proposes 8, which ModificaQuantita may still reject.
                    case IsAbilitatoPiuReturnValues.NonMessoACarrello:
                        if (IsAperturaPromoDiretta && SelectedItem.IsRigaPromozionabile)
                        {
                            MessagingCenter.Send(SelectedItem.RigaOrdine, $"OpenRicercaPromozioni_{_functionId}");
                        }
                        else
                        {
                            decimal dummy = SelectedItem.RigaOrdine.QuantitaImputata + GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                            ModificaQuantita(SelectedItem.RigaOrdine, dummy);
                            RaisePropertyChanged("IsMenoVisible");
                        }
                        break;

                    // The article is already in the cart. The popup lists the lateral cart's rows
                    // for that article code.
                    case IsAbilitatoPiuReturnValues.GiaPresenteInCarrello:
                        var rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(
                            DesideratoLateralViewModel.ItemsCarrellino.Where(i => i.RigaOrdine.art.CodiceInterno == SelectedItem.RigaOrdine.art.CodiceInterno).
                                Select(i => i.RigaOrdine).ToList(), 800, 600);
                        PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);


                        rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            // A true IsModificaRiga sends the chosen cart row's id as a string, so
                            // the cart opens it for editing. Otherwise the same path as a row not
                            // yet in the cart runs.
                            if (rigaOrdineGiaInseritaPopUp.IsModificaRiga == true)
                            {
                                MessagingCenter.Send(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), $"RicercaToCarrello_{_functionId}");
                            }
                            else
                            {
                                if (IsAperturaPromoDiretta && SelectedItem.IsRigaPromozionabile)
                                {
                                    MessagingCenter.Send(SelectedItem.RigaOrdine, $"OpenRicercaPromozioni_{_functionId}");
                                }
                                else
                                {
                                    decimal dummy = SelectedItem.RigaOrdine.QuantitaImputata + GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                                    ModificaQuantita(SelectedItem.RigaOrdine, dummy);
                                    RaisePropertyChanged("IsMenoVisible");
                                }
                            }
                        });
                        break;

                    // An article that is running out and is already in the cart only triggers this
                    // alert, and nothing is changed.
                    case IsAbilitatoPiuReturnValues.EsaurimentoGiaInserito:
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Desiderato.Attenzione"),
                                                    TranslateHelper.GetLabel("Desiderato.ImpossibileInserireNelCarrello"),
                                                    TranslateHelper.GetLabel("Desiderato.ArticoloInEsaurimentoGiaInseritoNelCarrello"),
                                                    TranslateHelper.GetLabel("Desiderato.Ok"), 400, 250);

                        break;
                }
            }
        }

        /// <summary>
        /// Subtracts one minimum pack. For example, 8 minus 6 proposes 2. ModificaQuantita decides
        /// whether the new value is accepted.
        /// </summary>
        void RigaOrdine_MenoPressed(RigaOrdineRicercaViewModel sender)
        {
            SelectedItem = sender;
            if (GestioneDocumento.IsAbilitatoMeno_CambioQuantita(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine))
            {
                decimal dummy = SelectedItem.RigaOrdine.QuantitaImputata - GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                ModificaQuantita(SelectedItem.RigaOrdine, dummy);
                RaisePropertyChanged("IsMenoVisible");
            }
        }

        /// <summary>
        /// Several early exits decide whether anything opens. Then either a numeric keypad
        /// (packaging tab only) or the discounts-and-packaging popup opens.
        /// </summary>
        void RigaOrdine_ScontiImballiPressed(RigaOrdineRicercaViewModel sender, bool isApertoTabImballi)
        {
            SelectedItem = sender;
            // Articles in the configured exception state open nothing.
            if (SelectedItem.RigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInStatoEccezione(Ambiente.ambienteCorrente))
                return;

            // The packaging tab never opens for articles managed by colour or size, or used to
            // code new articles.
            if (isApertoTabImballi && (SelectedItem.RigaOrdine.art.IsGestitoAColori || SelectedItem.RigaOrdine.art.IsGestitoATaglie || SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli))
                return;

            // The discounts tab stays closed for net-priced rows when the blocking parameter is
            // set, and for articles used to code new articles.
            if (!isApertoTabImballi && ((SelectedItem.RigaOrdine.PrezzaturaImputata.IsPrezzoNetto && Ambiente.ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine) || SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli))
                return;

            // A row that already carries a promotion code gets an alert instead of the discounts
            // tab.
            if (!isApertoTabImballi && Login.BraneLio.Entity.Utility.IsCodiceValorizzato(SelectedItem.RigaOrdine.CodicePromozione))
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Desiderato.Attenzione"),
                                            TranslateHelper.GetLabel("Desiderato.MessaggioScontiBloccatiPerPromoInserita"),
                                            TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                return;
            }

            bool? typeScontiImballi = GestioneDocumento.GetApplicabilitaScontiImballi(Ambiente.ambienteCorrente, TestataOrdine, SelectedItem.RigaOrdine);
            // null maps to ScontiImballi, true to SoloSconti, false to SoloImballi.
            TypeScontiImballi tipo = typeScontiImballi.HasValue ? (typeScontiImballi.Value ? TypeScontiImballi.SoloSconti : TypeScontiImballi.SoloImballi) : TypeScontiImballi.ScontiImballi;

            // The keypad replaces the packaging popup only for the packaging tab, only when the
            // type is not SoloSconti, and only when the parameter enables it. The typed number
            // becomes the proposed quantity directly.
            if (isApertoTabImballi && tipo != TypeScontiImballi.SoloSconti && GestioneParametri.IsAbilitatoUtilizzoTastierinoXImballi(Ambiente.ambienteCorrente))
            {
                TastierinoXImballiPopUpViewModel tastierinoXImballiPopUp = new TastierinoXImballiPopUpViewModel(SelectedItem.RigaOrdine, 450, 450);
                PopUpManager.OpenPopUp(tastierinoXImballiPopUp);
                tastierinoXImballiPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                tastierinoXImballiPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    decimal dummy = tastierinoXImballiPopUp.InputNumber;
                    ModificaQuantita(SelectedItem.RigaOrdine, dummy);
                    RaisePropertyChanged("IsMenoVisible");
                });
            }
            else
            {
                // The popup edits a clone, so closing it leaves the row as it was. Confirming
                // replaces the row's RigaOrdine with the edited copy.
                var pop = new OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel(TestataOrdine, SelectedItem.RigaOrdine.Clone() as RigaOrdine, tipo, isApertoTabImballi, 750, 600);
                PopUpManager.OpenPopUp(pop);

                pop.CloseCommand = new Command(PopUpManager.ClosePopUp);
                pop.ConfirmCommand = new Command(() =>
                {
                    // The edited copy bypasses ModificaQuantita, so the cart counters are
                    // refreshed by hand.
                    SelectedItem.RigaOrdine = pop.RigaOrdine;

                    RaisePropertyChanged("AggiungiAlCarrello");
                    RaisePropertyChanged("IsVisibleAddCarrello");
                    PopUpManager.ClosePopUp();
                });
            }
        }

        /// <summary>
        /// Mirrors the plus handler with size/colour checks. A row not yet in the cart always opens
        /// the size/colour panel, with isDaPromo false.
        /// </summary>
        void RigaOrdine_TagliaColorePressed(RigaOrdineRicercaViewModel sender)
        {
            SelectedItem = sender;
            if (GestioneDocumento.IsAbilitatoTagliaColore_CambioQuantita(SelectedItem.RigaOrdine))
            {
                switch (GestioneDocumento.IsErroreTagliaColore_CambioQuantitaRicerca(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine))
                {
                    default:
                        break;

                    case IsAbilitatoPiuReturnValues.NonMessoACarrello:
                        OpenPannelloTagliaColorePromozioneXRicerca(SelectedItem.RigaOrdine, ItemsDesiderato.Where(r => r.RigaOrdine.QuantitaImputata > 0
                        && r.RigaOrdine.art.CodiceInterno != SelectedItem.RigaOrdine.art.CodiceInterno).Select(r => r.RigaOrdine).ToList(), false, false);
                        break;

                    case IsAbilitatoPiuReturnValues.GiaPresenteInCarrello:
                        var rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(
                            DesideratoLateralViewModel.ItemsCarrellino.Where(i => i.RigaOrdine.art.CodiceInterno == SelectedItem.RigaOrdine.art.CodiceInterno).
                                Select(i => i.RigaOrdine).ToList(), 800, 600);
                        PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);


                        rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            if (rigaOrdineGiaInseritaPopUp.IsModificaRiga == true)
                            {
                                MessagingCenter.Send(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), $"RicercaToCarrello_{_functionId}");
                            }
                            else
                            {
                                OpenPannelloTagliaColorePromozioneXRicerca(SelectedItem.RigaOrdine, ItemsDesiderato.Where(r => r.RigaOrdine.QuantitaImputata > 0
                        && r.RigaOrdine.art.CodiceInterno != SelectedItem.RigaOrdine.art.CodiceInterno).Select(r => r.RigaOrdine).ToList(), false, false);
                            }
                        });
                        break;

                    case IsAbilitatoPiuReturnValues.EsaurimentoGiaInserito:
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("Desiderato.Attenzione"),
                                                    TranslateHelper.GetLabel("Desiderato.ImpossibileInserireNelCarrello"),
                                                    TranslateHelper.GetLabel("Desiderato.ArticoloInEsaurimentoGiaInseritoNelCarrello"),
                                                    TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);

                        break;
                }
            }
        }

        /// <summary>
        /// Only sends the request. Whichever listener shares _functionId opens the panel.
        /// </summary>
        void OpenVariantiPanel(RigaOrdineRicercaViewModel rigaOrdineRicerca)
        {
            SelectedItem = rigaOrdineRicerca;
            MessagingCenter.Send(SelectedItem.RigaOrdine, $"OpenPannelloVarianti_{_functionId}");
        }

        /// <summary>
        /// A variant parent goes to the variant panel in promotion mode. Rows with extra
        /// descriptions do nothing. Rows with missing pricing get an alert. Other rows go either
        /// straight to the promotion panel or first through the cart rows.
        /// </summary>
        void OpenPromozioniPanel(RigaOrdineRicercaViewModel rigaOrdineRicerca)
        {
            SelectedItem = rigaOrdineRicerca;
            if (SelectedItem.IsRigaPadreVarianti)
            {
                MessagingCenter.Send(SelectedItem.RigaOrdine, $"OpenPannelloVariantiFromPromo_{_functionId}");
            }
            else if (!SelectedItem.RigaOrdine.IsRigaConDescrizioniAggiuntive)
            {
                if (SelectedItem.IsPrezzaturaMancante)
                {
                    PopUpManager.OpenAlertPopUp("Attenzione", "Promozione non applicabile perchè la riga selezionata ha la prezzatura mancante.",
                                                "Ok", 400, 250);
                }
                else
                {
                    // A direct promotion counts as applicable when the row has a quantity or a
                    // changed net or gross price.
                    bool isPromoDirettaAppllicabile = SelectedItem.RigaOrdine.QuantitaImputata > 0 || SelectedItem.RigaOrdine.IsCambiatoPrezzoNetto || SelectedItem.RigaOrdine.IsCambiatoPrezzoLordo;

                    // For a row already in the cart with nothing changed, the cart is asked for
                    // its rows with the same code. The reply handler is subscribed before the
                    // request is sent and unsubscribes on its first reply, so each request opens
                    // one popup.
                    if (SelectedItem.RigaOrdine.IsInserted && !isPromoDirettaAppllicabile)
                    {
                        MessagingCenter.Subscribe<List<RigaOrdine>>(this, $"ResultGetListaRigheCarrelloByCodice_{_functionId}", (righe) =>
                        {
                            MessagingCenter.Unsubscribe<List<RigaOrdine>>(this, $"ResultGetListaRigheCarrelloByCodice_{_functionId}");
                            RigaOrdineGiaInseritaPopUpViewModel rigaOrdineGiaInseritaPopUp = new RigaOrdineGiaInseritaPopUpViewModel(righe, 800, 600);
                            PopUpManager.OpenPopUp(rigaOrdineGiaInseritaPopUp);

                            rigaOrdineGiaInseritaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                            rigaOrdineGiaInseritaPopUp.ConfirmCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();
                                if (rigaOrdineGiaInseritaPopUp.IsModificaRiga == true)
                                {
                                    MessagingCenter.Send(rigaOrdineGiaInseritaPopUp.ItemSelezionato.IdRiga.ToString(), $"RicercaToCarrello_{_functionId}");
                                }
                                else
                                {
                                    MessagingCenter.Send(SelectedItem.RigaOrdine, $"OpenRicercaPromozioni_{_functionId}");
                                }
                            });
                        });
                        // The reply is expected on the matching
                        // ResultGetListaRigheCarrelloByCodice message.
                        MessagingCenter.Send(SelectedItem.RigaOrdine.art.CodiceInterno, $"GetListaRigheCarrelloByCodice_{_functionId}");
                    }
                    else
                    {
                        MessagingCenter.Send(SelectedItem.RigaOrdine, $"OpenRicercaPromozioni_{_functionId}");
                    }
                }
            }
        }

        /// <summary>
        /// The availability service is called only when the row shows availability. It receives
        /// both the RigaOrdine and its view model.
        /// </summary>
        void ShowArrivoMerce(RigaOrdineRicercaViewModel rigaOrdineRicerca)
        {
            SelectedItem = rigaOrdineRicerca;
            if (SelectedItem.IsDisponibilitaVisible)
            {
                Utility_view.CallServiceAggiornamentoDisponibilita(SelectedItem.RigaOrdine, true, SelectedItem);
            }
        }

        /// <summary>
        /// Método per la modifica della quantita di righe ordine per il LOGIN XAMARIN
        /// </summary>
        /// <param name="rigaOrdine"></param>
        /// <param name="dummy"></param>
        void ModificaQuantita(RigaOrdine rigaOrdine, decimal dummy)
        {
            string title = string.Empty;
            string message = string.Empty;

            switch (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine, dummy))
            {
                case ControlloQuantitaInseritaReturnValues.Corretto:
                    // Storing the quantity, recalculating the pricing and refreshing the row's
                    // display must run in this order so the row shows the new price.
                    rigaOrdine.QuantitaImputata = dummy;

                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);
                    SelectedItem.LoadPrezzaturaRigaOrdine();
                    SelectedItem.LoadVisibilitaDisegnoGrafico();

                    RaisePropertyChanged("AggiungiAlCarrello");
                    RaisePropertyChanged("IsVisibleAddCarrello");
                    return; // Non mostra alcun messaggio

                // The quantity is still stored and priced, then a warning alert follows.
                case ControlloQuantitaInseritaReturnValues.QuantitaNonDisponibile:
                    rigaOrdine.QuantitaImputata = dummy;

                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);
                    SelectedItem.LoadPrezzaturaRigaOrdine();
                    SelectedItem.LoadVisibilitaDisegnoGrafico();

                    RaisePropertyChanged("AggiungiAlCarrello");
                    RaisePropertyChanged("IsVisibleAddCarrello");
                    title = TranslateHelper.GetLabel("Desiderato.Attenzione");
                    message = TranslateHelper.GetLabel("Desiderato.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                // From here on, every case leaves the quantity as it was and only sets the alert
                // text.
                case ControlloQuantitaInseritaReturnValues.QuantitaDiversaRispettoPromo:
                    title = TranslateHelper.GetLabel("Desiderato.Attenzione");
                    message = TranslateHelper.GetLabel("Desiderato.LaQuantitaInseritaNonECompatibileConLaPromoSel");
                    break;

                case ControlloQuantitaInseritaReturnValues.PromzioneAnomala:
                    title = TranslateHelper.GetLabel("Desiderato.Attenzione");
                    message = TranslateHelper.GetLabel("Desiderato.LaPromPresentaAnomalie");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloInEsaurimentoScorteMaggioreDistinta:
                    title = TranslateHelper.GetLabel("Desiderato.ArticoloInEsaurimentoScorta");
                    message = TranslateHelper.GetLabel("Desiderato.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloNuovoMaggioreQuantitaDistinta:
                    title = TranslateHelper.GetLabel("Desiderato.ArticoloNuovo");
                    message = TranslateHelper.GetLabel("Desiderato.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloStagionaleMaggioreQuantitaDistinta:
                    title = TranslateHelper.GetLabel("Desiderato.ArticoloStagionale");
                    message = TranslateHelper.GetLabel("Desiderato.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloSuPrenotazioneMaggioreQuantitaDistinta:
                    title = TranslateHelper.GetLabel("Desiderato.ArticoloSuPrenotazione");
                    message = TranslateHelper.GetLabel("Desiderato.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.QuantitaDistinta:
                    title = TranslateHelper.GetLabel("Desiderato.Attenzione");
                    message = TranslateHelper.GetLabel("Desiderato.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.IVANonPresenteInAnagrafica:
                    title = "Attenzione! Impossibile Inserire Nel Carrello";
                    message = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
            }

            // Reached by every result except Corretto. A result missing from the switch opens the
            // alert with empty title and message.
            PopUpManager.OpenAlertPopUp(title, message, TranslateHelper.GetLabel("Desiderato.Ok"), 400, 250);
        }
        #endregion

        #region Promozioni
        /// <summary>
        /// The parameter picks between the two panel implementations. Both put the links panel into
        /// promotion mode and revert it on every close or confirm. On confirm,
        /// AddPromoToCartCommand receives the row copy, the applied promotion, and the involved
        /// rows for FLUSSI or XBUY promotions or an empty list otherwise.
        /// </summary>
        private async void OpenPannelloTagliaColorePromozioneXRicerca(RigaOrdine rigaOrdine, List<RigaOrdine> listRigheCoinvolte, bool isAggiuntaPromoDiretta, bool isDaPromo)
        {
            if (Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
            {
                // The loading popup covers panel construction and is closed once the handlers are
                // attached.
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                CollegamentiViewModel.SetCollegamentiPannelloPromozione();
                TagliaColoreRicercaModel = new NuovoGestioneTagliaColoreEPromozioniViewModel(TestataOrdine, rigaOrdine, listRigheCoinvolte, true, isAggiuntaPromoDiretta, isDaPromo, _functionId);
                if (TagliaColoreRicercaModel.PannelloPromozioni != null)
                {
                    // The promotion picked in the panel is mirrored into the links panel.
                    TagliaColoreRicercaModel.PannelloPromozioni.PromozioneSelected += (s, e) =>
                    {
                        CollegamentiViewModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                    };
                }

                TagliaColoreRicercaModel.ClosePressed += (s, e) =>
                {
                    TagliaColoreRicercaModel = null;
                    CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                };
                TagliaColoreRicercaModel.ConfirmPressed += (s, e) =>
                {
                    if (TagliaColoreRicercaModel.PannelloPromozioni != null)
                    {
                        // Only FLUSSI and XBUY promotions carry the involved rows. Any other
                        // promotion, or a null promotion, gets an empty list.
                        if (TagliaColoreRicercaModel.PannelloPromozioni.PromoApplicata != null
                            && (TagliaColoreRicercaModel.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.FLUSSI
                            || TagliaColoreRicercaModel.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.XBUY))
                            AddPromoToCartCommand?.Execute(new object[] { TagliaColoreRicercaModel.RigaOrdineClone, TagliaColoreRicercaModel.PannelloPromozioni.PromoApplicata, listRigheCoinvolte });
                        else
                            AddPromoToCartCommand?.Execute(new object[] { TagliaColoreRicercaModel.RigaOrdineClone, TagliaColoreRicercaModel.PannelloPromozioni.PromoApplicata, new List<RigaOrdine>() });
                    }
                    else
                        AddPromoToCartCommand?.Execute(new object[] { TagliaColoreRicercaModel.RigaOrdineClone, null, new List<RigaOrdine>() });
                    // Clearing the property removes the panel, and the links panel leaves
                    // promotion mode.
                    TagliaColoreRicercaModel = null;
                    CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                };
                PopUpManager.ClosePopUpCaricamento();
            }
            else
            {
                CollegamentiViewModel.SetCollegamentiPannelloPromozione();
                OldPanelTCePromoRicerca = new GestionePannelloTagliaColoreEPromoViewModel(TestataOrdine, rigaOrdine, listRigheCoinvolte, true, isAggiuntaPromoDiretta, isDaPromo, _functionId);
                // The old panel mirrors its selected promotion into the links panel in the same
                // way.
                OldPanelTCePromoRicerca.PannelloPromozioni.PromozioneSelected += (s, e) =>
                {
                    CollegamentiViewModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                };

                OldPanelTCePromoRicerca.ClosePressed += (s, e) =>
                {
                    OldPanelTCePromoRicerca = null;
                    CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                };

                OldPanelTCePromoRicerca.ConfirmPressed += (s, e) =>
                {
                    // Without an applied promotion, the panel's working row replaces the selected
                    // row locally instead of going to the cart.
                    if (OldPanelTCePromoRicerca.PannelloPromozioni.IsPromozioneApplicata)
                    {
                        if (OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata != null
                        && (OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.FLUSSI
                            || OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.XBUY))
                            AddPromoToCartCommand?.Execute(new object[] { OldPanelTCePromoRicerca.RigaOrdineAppoggio, OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata, listRigheCoinvolte });
                        else
                            AddPromoToCartCommand?.Execute(new object[] { OldPanelTCePromoRicerca.RigaOrdineAppoggio, OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata, new List<RigaOrdine>() });

                    }
                    else
                    {
                        SelectedItem.RigaOrdine = OldPanelTCePromoRicerca.RigaOrdineAppoggio;

                        RaisePropertyChanged("AggiungiAlCarrello");
                        RaisePropertyChanged("IsVisibleAddCarrello");
                    }
                    OldPanelTCePromoRicerca = null;
                    CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                };

                // Adding to the cart follows the same rules as confirming, including replacing the
                // local row when no promotion is applied.
                OldPanelTCePromoRicerca.AggiungiAlCarrelloPressed += (s, e) =>
                {
                    if (OldPanelTCePromoRicerca.PannelloPromozioni.IsPromozioneApplicata)
                    {
                        if (OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata != null
                        && (OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.FLUSSI
                            || OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.XBUY))
                            AddPromoToCartCommand?.Execute(new object[] { OldPanelTCePromoRicerca.RigaOrdineAppoggio, OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata, listRigheCoinvolte });
                        else
                            AddPromoToCartCommand?.Execute(new object[] { OldPanelTCePromoRicerca.RigaOrdineAppoggio, OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata, new List<RigaOrdine>() });

                    }
                    else
                    {
                        SelectedItem.RigaOrdine = OldPanelTCePromoRicerca.RigaOrdineAppoggio;
                        RaisePropertyChanged("AggiungiAlCarrello");
                        RaisePropertyChanged("IsVisibleAddCarrello");
                    }
                    OldPanelTCePromoRicerca = null;
                    CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                };
            }
        }


        /// <summary>
        /// Aggiunta promo dalla maschera ricerca.
        /// </summary>
        public Command AddPromoToCartCommand { get; set; }
        /// <summary>
        /// Setting this to null closes the new panel. Every close and confirm handler does so.
        /// </summary>
        public NuovoGestioneTagliaColoreEPromozioniViewModel TagliaColoreRicercaModel
        {
            get { return _tagliaColoreRicercaModel; }
            set
            {
                _tagliaColoreRicercaModel = value;
                RaisePropertyChanged("TagliaColoreRicercaModel");
            }
        }
        /// <summary>
        /// Setting this to null closes the older panel. Its handlers do so after each close or
        /// confirm.
        /// </summary>
        public GestionePannelloTagliaColoreEPromoViewModel OldPanelTCePromoRicerca
        {
            get { return _oldPanelTCePromoRicerca; }
            set
            {
                _oldPanelTCePromoRicerca = value;
                RaisePropertyChanged("OldPanelTCePromoRicerca");
            }
        }

        #endregion Pannello Promozioni

        /// <summary>
        /// Lets an outside caller show a row's article and prices in the links panel without
        /// changing SelectedItem. A null row clears the article.
        /// </summary>
        public void SetRigaOrdineCollegamentoEsterno(RigaOrdine rigaOrdine)
        {
            RigaOrdineSelezionataXCollegamento = rigaOrdine;
            CollegamentiViewModel.Articolo = rigaOrdine?.art;
        }

        /// <summary>
        /// Proposes a quantity of zero through the usual validation, so the alerts in
        /// ModificaQuantita still apply.
        /// </summary>
        public void PulisciQuantitaRigaSelezionata()
        {
            if (SelectedItem != null)
            {
                decimal dummy = decimal.Zero;
                ModificaQuantita(SelectedItem.RigaOrdine, dummy);
                RaisePropertyChanged("IsMenoVisible");
            }
        }

        #region Dispose

        /// <summary>
        /// SelectedItem is cleared before CollegamentiViewModel, because its setter writes the
        /// article into the links panel. The lateral panel is disposed before its reference is
        /// dropped.
        /// </summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<RigaOrdine>(this, $"OpenRicercaPromozioni_{_functionId}");

            DesideratoLateralViewModel?.Dispose();
            DesideratoLateralViewModel = null;

            TagliaColoreRicercaModel = null;
            OldPanelTCePromoRicerca = null;

            ClearDesideratoCommand = null;

            AddToCartCommand = null;

            SelectedItem = null;
            TestataOrdine = null;
            AddPromoToCartCommand = null;
            RigaOrdineSelezionataXCollegamento = null;
            CollegamentiViewModel = null;
            // The collection is emptied before being dropped, so bound views receive the removal
            // notifications.
            if (ItemsDesiderato != null)
            {
                ClearItemsDesiderato();
                ItemsDesiderato = null;
            }
        }

        /// <summary>
        /// Null-safe, because Dispose may set ItemsDesiderato to null.
        /// </summary>
        void ClearItemsDesiderato()
        {
            if (ItemsDesiderato != null)
            {
                ItemsDesiderato.Clear();
            }
        }
        #endregion
    }
}

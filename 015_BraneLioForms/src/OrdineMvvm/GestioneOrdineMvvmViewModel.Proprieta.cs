/*
 * Holds the bindable state of an order screen with three sections (header, search, cart), two
 * mutually exclusive side panels, totals, and size/colour and alternatives panels. Setters store a
 * value, raise change notifications for the computed properties that read it, and often call
 * SetVisibilitaResetSelezione and update the top-panel buttons. Opening one side panel closes the
 * other, and the right one recomputes which section's links panel shows. Size/colour and
 * alternatives panels send a MessagingCenter message keyed by FunctionId when they open. Two
 * methods either create and insert a new order header or reopen an existing one, and both set
 * LabelCausaleDocumento.
 */
using Login.BraneLio;
using System;
using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.TagliaColore;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.OrdineMvvm.LateralPanels;
using Login.BraneLio.BLL;
using Xamarin.Forms;
using BraneLio.Forms.OrdineMvvm.AlternativiAccessori;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        public Command ShowImpostazioniCommand { get; set; }
        public Command ChiusuraDocumentoCommand { get; set; }
        public Command TopPanelLeftCommand { get; set; }
        public Command TopPanelRightCommand { get; set; }

        /// <summary>
        /// Read from the environment parameters on every access and never notified here, so a
        /// binding only sees a change when it reads the value again.
        /// </summary>
        public bool IsAbilitatoImpostazioni => Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePromozioni;

        private string _titleFunction;
        /// <summary>
        /// Raises a change notification on every assignment, even when the value is the same.
        /// </summary>
        public string TitleFunction
        {
            get => _titleFunction;
            set
            {
                _titleFunction = value;
                RaisePropertyChanged(nameof(TitleFunction));
            }
        }

        private bool _hideTopBottomBar;
        /// <summary>
        /// Notifies only on a real change, so bindings aren't refreshed when the same value is set
        /// again.
        /// </summary>
        public bool HideTopBottomBar
        {
            get => this._hideTopBottomBar;
            set
            {
                if (this._hideTopBottomBar != value)
                {
                    this._hideTopBottomBar = value;
                    this.RaisePropertyChanged(nameof(HideTopBottomBar));
                }
            }
        }

        public Command ShowHeader { get; set; }
        public Command ShowSearch { get; set; }
        public Command ShowCart { get; set; }
        public Command ChangeSearchType { get; set; }
        public Command SearchRicercaEstesa { get; set; }
        public Command FiltroExtendedCommand { get; set; }

        public Command FullScreenCommand { get; set; }

        private bool _isActiveHeader = true;
        /// <summary>
        /// Starts true, so the header is the active section at first. On activation the left top
        /// button is hidden and the right one is shown only while contracts are not being
        /// visualized. Setting false leaves the buttons as they are, for the newly active section
        /// to set.
        /// </summary>
        public bool IsActiveHeader
        {
            get => _isActiveHeader;
            set
            {
                _isActiveHeader = value;
                RaisePropertyChanged(nameof(IsActiveHeader));
                
                if (_isActiveHeader)
                {
                    this.IsVisibleLeftButtonTopPanel = false;
                    this.IsVisibleRightButtonTopPanel = !_isVisualizedContratti;
                    this.SetVisibilitaResetSelezione();
                }
            }
        }

        private bool _isActiveSearch;
        /// <summary>
        /// Also notifies the catalogue and links flags and HideLateralPanel, because they read this
        /// value. When activated, the right top button is shown only if the search has a selected
        /// item, so RicercaModel must already be assigned.
        /// </summary>
        public bool IsActiveSearch
        {
            get => _isActiveSearch;
            set
            {
                _isActiveSearch = value;
                RaisePropertyChanged(nameof(IsActiveSearch));
                RaisePropertyChanged(nameof(IsOpenRicercaCatalogo));
                RaisePropertyChanged(nameof(IsCollegamentiArticoloRicerca));
                RaisePropertyChanged(nameof(IsCollegamentiArticoloCatalogoLibreria));
                RaisePropertyChanged(nameof(IsCollegamentiArticoloCatalogoVisualizzatore));
                RaisePropertyChanged(nameof(IsCollegamentiArticoloCatalogoDesiderato));
                RaisePropertyChanged(nameof(HideLateralPanel));
                this.SetVisibilitaResetSelezione();

                if (_isActiveSearch)
                {
                    this.IsVisibleLeftButtonTopPanel = true;
                    this.IsVisibleRightButtonTopPanel = RicercaModel.SelectedItem != null;
                }
            }
        }

        private bool _isActiveCart;
        /// <summary>
        /// When activated, the right top button follows the cart's selected item, so CarrelloModel
        /// must be assigned before this becomes true.
        /// </summary>
        public bool IsActiveCart
        {
            get => _isActiveCart;
            set
            {
                _isActiveCart = value;
                RaisePropertyChanged(nameof(IsActiveCart));
                RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
                this.SetVisibilitaResetSelezione();

                if (_isActiveCart)
                {
                    this.IsVisibleLeftButtonTopPanel = false;
                    this.IsVisibleRightButtonTopPanel = CarrelloModel.SelectedItem != null;
                }
            }
        }

        private bool _isOpenLeft;
        /// <summary>
        /// Opening the left panel closes the right one through its setter, which also recomputes
        /// the three links flags as false. The recursion ends because IsOpenRight = false never
        /// touches IsOpenLeft. The label notification lets the button text flip direction.
        /// </summary>
        public bool IsOpenLeft
        {
            get => _isOpenLeft;
            set
            {
                _isOpenLeft = value;
                if (_isOpenLeft)
                {
                    //Chiudo il menu a destra...
                    IsOpenRight = false;
                }
                RaisePropertyChanged(nameof(IsOpenLeft));
                RaisePropertyChanged(nameof(this.LabelLeftButtonTopPanel));
            }
        }

        private bool _isOpenRight;
        /// <summary>
        /// Each links flag is true only when the right panel is open and its own section is active.
        /// For example, open with the search active gives Search true and Header and Cart false.
        /// The flags are computed only here, so a later change of section doesn't update them until
        /// this is set again.
        /// </summary>
        public bool IsOpenRight
        {
            get => _isOpenRight;
            set
            {
                _isOpenRight = value;
                if (_isOpenRight)
                {
                    //Chiudo il menu a sinistra...
                    IsOpenLeft = false;
                }

                // The flags are updated before IsOpenRight is notified, so views reacting to
                // IsOpenRight already see the new panel flags.
                this.IsVisiblePannelloCollegamentiHeader = IsOpenRight && this.IsActiveHeader;
                this.IsVisiblePannelloCollegamentiSearch = IsOpenRight && this.IsActiveSearch;
                this.IsVisiblePannelloCollegamentiCart = IsOpenRight && this.IsActiveCart;

                RaisePropertyChanged(nameof(IsOpenRight));
                RaisePropertyChanged(nameof(this.LabelRightButtonTopPanel));
            }
        }

        private bool _isVisiblePannelloCollegamentiHeader;
        public bool IsVisiblePannelloCollegamentiHeader
        {
            get => this._isVisiblePannelloCollegamentiHeader;
            set
            {
                if (this._isVisiblePannelloCollegamentiHeader != value)
                {
                    this._isVisiblePannelloCollegamentiHeader = value;
                    this.RaisePropertyChanged(nameof(IsVisiblePannelloCollegamentiHeader));
                }
            }
        }

        private bool _isVisiblePannelloCollegamentiSearch;
        /// <summary>
        /// Notifies the four IsCollegamentiArticolo* flags on a real change, because each one reads
        /// this value.
        /// </summary>
        public bool IsVisiblePannelloCollegamentiSearch
        {
            get => this._isVisiblePannelloCollegamentiSearch;
            set
            {
                if (this._isVisiblePannelloCollegamentiSearch != value)
                {
                    this._isVisiblePannelloCollegamentiSearch = value;
                    this.RaisePropertyChanged(nameof(IsVisiblePannelloCollegamentiSearch));
                    this.RaisePropertyChanged(nameof(IsCollegamentiArticoloRicerca));
                    this.RaisePropertyChanged(nameof(IsCollegamentiArticoloCatalogoLibreria));
                    this.RaisePropertyChanged(nameof(IsCollegamentiArticoloCatalogoVisualizzatore));
                    this.RaisePropertyChanged(nameof(IsCollegamentiArticoloCatalogoDesiderato));
                }
            }
        }

        private bool _isVisiblePannelloCollegamentiCart;
        public bool IsVisiblePannelloCollegamentiCart
        {
            get => this._isVisiblePannelloCollegamentiCart;
            set
            {
                if (this._isVisiblePannelloCollegamentiCart != value)
                {
                    this._isVisiblePannelloCollegamentiCart = value;
                    this.RaisePropertyChanged(nameof(IsVisiblePannelloCollegamentiCart));
                }
            }
        }

        /// <summary>
        /// Shows plain article links when the search links panel is visible and the catalogue
        /// search is not open. The next three flags cover the open catalogue, one for each active
        /// catalogue mode.
        /// </summary>
        public bool IsCollegamentiArticoloRicerca => this.IsVisiblePannelloCollegamentiSearch && !this.IsOpenRicercaCatalogo;

        /// <summary>
        /// Reads RicercaCatalogoViewModel, so it must be non-null whenever the search links panel
        /// is visible and the catalogue is open.
        /// </summary>
        public bool IsCollegamentiArticoloCatalogoLibreria => this.IsVisiblePannelloCollegamentiSearch && this.IsOpenRicercaCatalogo && this.RicercaCatalogoViewModel.IsActiveLibreria;

        public bool IsCollegamentiArticoloCatalogoVisualizzatore => this.IsVisiblePannelloCollegamentiSearch && this.IsOpenRicercaCatalogo && this.RicercaCatalogoViewModel.IsActiveVisualizzatore;

        public bool IsCollegamentiArticoloCatalogoDesiderato => this.IsVisiblePannelloCollegamentiSearch && this.IsOpenRicercaCatalogo && this.RicercaCatalogoViewModel.IsActiveDesiderato;

        private TestataOrdineViewModel _testataModel;
        public TestataOrdineViewModel TestataModel
        {
            get => _testataModel;
            set
            {
                _testataModel = value;
                RaisePropertyChanged(nameof(TestataModel));
            }
        }

        private RicercaArticoliViewModel _ricercaModel;
        public RicercaArticoliViewModel RicercaModel
        {
            get => _ricercaModel;
            set
            {
                _ricercaModel = value;
                RaisePropertyChanged(nameof(RicercaModel));
            }
        }

        private CarrelloArticoliViewModel _carrelloModel;
        public CarrelloArticoliViewModel CarrelloModel
        {
            get => _carrelloModel;
            set
            {
                _carrelloModel = value;
                RaisePropertyChanged(nameof(CarrelloModel));
            }
        }

        private SelezioneTipoRicercaViewModel _selezioneTipoModel;
        public SelezioneTipoRicercaViewModel SelezioneTipoModel
        {
            get => _selezioneTipoModel;
            set
            {
                _selezioneTipoModel = value;
                RaisePropertyChanged(nameof(SelezioneTipoModel));
            }
        }

        private string _labelTipoRicerca;
        public string LabelTipoRicerca
        {
            get => _labelTipoRicerca;
            set
            {
                _labelTipoRicerca = value;
                RaisePropertyChanged(nameof(LabelTipoRicerca));
            }
        }

        public Cliente Cliente => cliente;

        private TestataOrdine _testataOrdine;
        public TestataOrdine TestataOrdine
        {
            get => this._testataOrdine;
            set
            {
                this._testataOrdine = value;
                this.RaisePropertyChanged(nameof(TestataOrdine));
            }
        }

        public bool IsVisibleHeader => !IsClienteModello;
        /// <summary>
        /// Reads CarrelloModel on every access, so it fails if the cart model is not assigned yet.
        /// Nothing here notifies it when the count changes.
        /// </summary>
        public bool IsVisibleCart => CarrelloModel.TotalCartCount > 0;

        /// <summary>
        /// A cliente modello keeps the base title. Otherwise the title is the header's
        /// IDElaborazione as text, for example 1532 gives "1532", or empty when there is no header
        /// yet.
        /// </summary>
        public override string Title => IsClienteModello ? base.Title : (TestataOrdine != null ? $"{TestataOrdine.IDElaborazione}" : string.Empty);

        public string Testata_Text1 => IsOrdineDiReso ? "Testata - Richiesta reso" : "Testata";

        /// <summary>
        /// "#,0" groups thousands with the current culture's separator and drops decimals. A count
        /// of 1234 becomes "1,234" or "1.234", followed by a space and the translated label.
        /// </summary>
        public string NumberArticoli => CarrelloModel.TotalCartCount.ToString("#,0") + " " + TranslateHelper.GetLabel("GestioneOrdineMvvm.Articoli");

        /// <summary>
        /// Positions 0, 1 and 2 of _totaliDocumento hold taxable amount, VAT and total, so the
        /// array needs at least three elements before these are read.
        /// </summary>
        public decimal Imponibile => _totaliDocumento[0];
        public decimal Iva => _totaliDocumento[1];
        public decimal Totale => _totaliDocumento[2];
        public bool IsVisibleVolumeTotale => Ambiente.ambienteCorrente.ParametriDAL.IsVisibileVolumeInTotaleOrdine;

        private decimal _volumeTotale;
        public decimal VolumeTotale
        {
            get => _volumeTotale;
            set
            {
                _volumeTotale = value;
                this.RaisePropertyChanged("VolumeTotale");
            }
        }

        /// <summary>
        /// When the lateral panel is hidden, the header and search content span both grid columns,
        /// taking the freed column.
        /// </summary>
        public int TestataColumnSpan => this.HideLateralPanel ? 2 : 1;
        public int RicercaColumnSpan => this.HideLateralPanel ? 2 : 1;
        /// <summary>
        /// True when contracts are shown in the header section, or when the selected row type is
        /// "4" in the search section. It is re-notified by the IsActiveSearch setter.
        /// </summary>
        public bool HideLateralPanel => (this._isVisualizedContratti && this.IsActiveHeader) || (this._tipoRigaOrdineSelezionata == "4" && this.IsActiveSearch);

        /// <summary>
        /// Needs a selected address on the client and is formatted as "code - full address".
        /// </summary>
        public string IndirizzoSelezionato => this.Cliente.IndirizzoSelezionato.Codice + " - " + this.Cliente.IndirizzoSelezionato.IndirizzoCompleto;
        /// <summary>
        /// Needs TestataOrdine and its AgenteDoc to be non-null when the binding reads it.
        /// </summary>
        public string AgenteSelezionato => TranslateHelper.GetLabel("GestioneOrdineMvvm.Agente") + " " + this.TestataOrdine.AgenteDoc.Codice;

        private bool _isVisibleLeftButtonTopPanel;
        /// <summary>
        /// Notifies on every assignment. The section setters above drive it.
        /// </summary>
        public bool IsVisibleLeftButtonTopPanel
        {
            get => this._isVisibleLeftButtonTopPanel;
            set
            {
                this._isVisibleLeftButtonTopPanel = value;
                this.RaisePropertyChanged("IsVisibleLeftButtonTopPanel");
            }
        }

        private bool _isVisibleRightButtonTopPanel;
        public bool IsVisibleRightButtonTopPanel
        {
            get => this._isVisibleRightButtonTopPanel;
            set
            {
                this._isVisibleRightButtonTopPanel = value;
                this.RaisePropertyChanged("IsVisibleRightButtonTopPanel");
            }
        }

        /// <summary>
        /// The label key switches with the panel state and is refreshed because the IsOpenLeft
        /// setter notifies this property. LabelRightButtonTopPanel works the same way through
        /// IsOpenRight.
        /// </summary>
        public string LabelLeftButtonTopPanel => this.IsOpenLeft ? TranslateHelper.GetLabel("GestioneOrdineMvvm.<Impostazioni") : TranslateHelper.GetLabel("GestioneOrdineMvvm.Impostazioni>");
        public string LabelRightButtonTopPanel => this.IsOpenRight ? TranslateHelper.GetLabel("GestioneOrdineMvvm.Collegamenti>") : TranslateHelper.GetLabel("GestioneOrdineMvvm.<Collegamenti");

        /// <summary>
        /// The PDF bottom bar is active only when the cart holds at least one article.
        /// </summary>
        public bool IsActivePdfBottomBar => this.CarrelloModel.TotalCartCount > 0;

        #region ImpostazioniPanel


        public Command ShowCarrellino { get; set; }
        public Command ShowPreferitiRicerca { get; set; }
        public Command GoToRigaCarrello { get; set; }
        public Command ShowImageSelected { get; set; }
        public Command ShowNoteCarrello { get; set; }
        public Command ShowPreferitiCarrello { get; set; }
        public Command NotaRiferimentoCliente { get; set; }
        public Command NotaInterna { get; set; }
        public Command NotaEstesa { get; set; }
        public Command ClickNuovoCliente { get; set; }
        public Command DataConsegna { get; set; }
        public Command ClickPdfListino { get; set; }
        public Command ClickVendutoXReso { get; set; }
        public Command ShowNotaRiferimentoCliente { get; set; }
        public Command ShowNotaInterna { get; set; }
        public Command ShowNotaEstesa { get; set; }
        public Command ShowDataConsegna { get; set; }
        public Command ShowNuovoCliente { get; set; }
        public Command ShowUltimoVendutoXReso { get; set; }

        private bool _isActiveCarrellino;
        public bool IsActiveCarrellino
        {
            get => _isActiveCarrellino;
            set
            {
                _isActiveCarrellino = value;
                RaisePropertyChanged(nameof(IsActiveCarrellino));
            }
        }
        
        public bool IsActivePreferitiRicerca
        {
            get => _isActivePreferitiRicerca;
            set
            {
                _isActivePreferitiRicerca = value;
                RaisePropertyChanged(nameof(IsActivePreferitiRicerca));
            }
        }

        public bool IsActiveNoteCarrello
        {
            get => _isActiveNoteCarrello;
            set
            {
                _isActiveNoteCarrello = value;
                RaisePropertyChanged(nameof(IsActiveNoteCarrello));
            }
        }

        private bool _isActivePreferitiCarrello;
        public bool IsActivePreferitiCarrello
        {
            get => _isActivePreferitiCarrello;
            set
            {
                _isActivePreferitiCarrello = value;
                RaisePropertyChanged(nameof(IsActivePreferitiCarrello));
            }
        }

        private CellCarrellinoViewModel _itemCarrellinoSelected;
        /// <summary>
        /// The reference check skips notifications when the same instance is selected again. On a
        /// change it also notifies LabelIdRiga and IsVisibleFotoCarrellino, which both read the
        /// selection.
        /// </summary>
        public CellCarrellinoViewModel ItemCarrellinoSelected
        {
            get => _itemCarrellinoSelected;
            set
            {
                if (ReferenceEquals(this._itemCarrellinoSelected, value) == false)
                {
                    this._itemCarrellinoSelected = value;
                    this.RaisePropertyChanged(nameof(ItemCarrellinoSelected));
                    this.RaisePropertyChanged(nameof(this.LabelIdRiga));
                    this.RaisePropertyChanged(nameof(this.IsVisibleFotoCarrellino));
                }
            }
        }

        /// <summary>
        /// The short-circuit means no selected item gives false without reading RigaOrdine.
        /// Otherwise it needs a mini-format media entry for the row's article.
        /// </summary>
        public bool IsVisibleFotoCarrellino => this.ItemCarrellinoSelected != null && Utility_view.IsMediaArticoloDisponibile(this.ItemCarrellinoSelected.RigaOrdine.art, MediaFormat.Mini);

        private string _labelDataConsegna;
        public string LabelDataConsegna
        {
            get => _labelDataConsegna;
            set
            {
                _labelDataConsegna = value;
                RaisePropertyChanged(nameof(LabelDataConsegna));
            }
        }

        private bool _isNotaRifClienteToggled;
        public bool IsNotaRifClienteToggled
        {
            get => _isNotaRifClienteToggled;
            set
            {
                _isNotaRifClienteToggled = value;
                RaisePropertyChanged(nameof(IsNotaRifClienteToggled));
            }
        }

        private bool _isNotaInternaToggled;
        public bool IsNotaInternaToggled
        {
            get => _isNotaInternaToggled;
            set
            {
                _isNotaInternaToggled = value;
                RaisePropertyChanged(nameof(IsNotaInternaToggled));
            }
        }

        private bool _isNotaEsternaToggled;
        public bool IsNotaEsternaToggled
        {
            get => _isNotaEsternaToggled;
            set
            {
                _isNotaEsternaToggled = value;
                RaisePropertyChanged(nameof(IsNotaEsternaToggled));
            }
        }

        private bool _isDataConsegnaToggled;
        public bool IsDataConsegnaToggled
        {
            get => _isDataConsegnaToggled;
            set
            {
                _isDataConsegnaToggled = value;
                RaisePropertyChanged(nameof(IsDataConsegnaToggled));
            }
        }

        private bool _isNuovoClienteToggled;
        public bool IsNuovoClienteToggled
        {
            get => _isNuovoClienteToggled;
            set
            {
                _isNuovoClienteToggled = value;
                RaisePropertyChanged(nameof(IsNuovoClienteToggled));
            }
        }

        private bool _isVendutoXResoToggled;
        public bool IsVendutoXResoToggled
        {
            get => _isVendutoXResoToggled;
            set
            {
                _isVendutoXResoToggled = value;
                RaisePropertyChanged(nameof(IsVendutoXResoToggled));
            }
        }

        private bool _isStampaPDFListinoToggled;
        public bool IsStampaPDFListinoToggled
        {
            get => _isStampaPDFListinoToggled;
            set
            {
                _isStampaPDFListinoToggled = value;
                RaisePropertyChanged(nameof(IsStampaPDFListinoToggled));
            }
        }

        private bool _isVisibilePDFListino;
        public bool IsVisibilePDFListino
        {
            get => _isVisibilePDFListino;
            set
            {
                _isVisibilePDFListino = value;
                RaisePropertyChanged(nameof(IsVisibilePDFListino));
            }
        }

        public bool IsNotaRiferimentoClienteVisible => Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataNotaRiferimentoCliente;
        public bool IsNotaEsternaVisible => Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataNotaEsternaTestataOrdine;
        /// <summary>
        /// Asks GestioneDocumento on each read, using the current header.
        /// </summary>
        public bool IsNuovoClienteVisible => GestioneDocumento.IsAbilitatoNuovoCliente(Ambiente.ambienteCorrente, this.TestataOrdine);

        private bool _isUltimoVendutoResoVisibile;
        public bool IsUltimoVendutoResoVisibile
        {
            get => _isUltimoVendutoResoVisibile;
            set
            {
                _isUltimoVendutoResoVisibile = value;
                RaisePropertyChanged(nameof(IsUltimoVendutoResoVisibile));
            }
        }

        /// <summary>
        /// With no item selected, the null-conditional leaves only the translated label and a
        /// trailing space. With IdRiga 3 it gives the label followed by " 3".
        /// </summary>
        public string LabelIdRiga => $"{TranslateHelper.GetLabel("GestioneOrdineMvvm.Riga")} {this.ItemCarrellinoSelected?.RigaOrdine.IdRiga}";
        #endregion

        #region CartComand

        public Command ChangeVisualizzaDataConsegnaCommand { get; private set; }
        private bool _isVisualizzaDataConsegnaSingolaRiga;
        public bool IsVisualizzaDataConsegnaSingolaRiga
        {
            get => _isVisualizzaDataConsegnaSingolaRiga;
            set
            {
                _isVisualizzaDataConsegnaSingolaRiga = value;
                RaisePropertyChanged(nameof(IsVisualizzaDataConsegnaSingolaRiga));
            }
        }

        /// <summary>
        /// Passes the current flag to the cart, so the binding must have updated
        /// IsVisualizzaDataConsegnaSingolaRiga before the command runs.
        /// </summary>
        private void ChangeVisualizzaDataConsegna() =>
            this.CarrelloModel.ChangeVisualizzazioneDataConsegna(IsVisualizzaDataConsegnaSingolaRiga);

        #endregion

        private GestionePannelloTagliaColoreEPromoViewModel _oldPanelTCePromoRicerca;
        /// <summary>
        /// On a new instance, notifies the open state, refreshes whether ChangeSearchType can
        /// execute (null-conditional, so it is safe before the command exists) and updates reset
        /// visibility. If the panel now counts as open, it sends a message whose name includes
        /// FunctionId, so only the view of this function instance reacts. The sender is
        /// string.Empty, so subscribers must use string as the sender type.
        /// </summary>
        public GestionePannelloTagliaColoreEPromoViewModel OldPanelTCePromoRicerca
        {
            get => this._oldPanelTCePromoRicerca;
            set
            {
                if (ReferenceEquals(this._oldPanelTCePromoRicerca, value) == false)
                {
                    this._oldPanelTCePromoRicerca = value;
                    this.RaisePropertyChanged(nameof(OldPanelTCePromoRicerca));
                    this.RaisePropertyChanged(nameof(this.IsOpenPanelRicercaTagliaColore));
                    this.ChangeSearchType?.ChangeCanExecute();
                    this.SetVisibilitaResetSelezione();

                    if (this.IsOpenPanelRicercaTagliaColore)
                    {
                        MessagingCenter.Send(string.Empty, $"OpenPanelTagliaColoreRicercaView_{this.FunctionId}");
                    }
                }
            }
        }

        private GestionePannelloTagliaColoreEPromoViewModel _oldPanelTCePromoCarrello;
        /// <summary>
        /// The cart counterpart of the search panel above. It doesn't touch ChangeSearchType, and
        /// it sends the cart-specific message when open.
        /// </summary>
        public GestionePannelloTagliaColoreEPromoViewModel OldPanelTCePromoCarrello
        {
            get => this._oldPanelTCePromoCarrello;
            set
            {
                if (ReferenceEquals(this._oldPanelTCePromoCarrello, value) == false)
                {
                    this._oldPanelTCePromoCarrello = value;
                    this.RaisePropertyChanged(nameof(OldPanelTCePromoCarrello));
                    this.RaisePropertyChanged(nameof(this.IsOpenPanelCarrelloTagliaColore));
                    this.SetVisibilitaResetSelezione();

                    if (this.IsOpenPanelCarrelloTagliaColore)
                    {
                        MessagingCenter.Send(string.Empty, $"OpenPanelTagliaColoreCarrelloView_{this.FunctionId}");
                    }
                }
            }
        }

        private NuovoGestioneTagliaColoreEPromozioniViewModel _tagliaColoreRicercaModel;
        /// <summary>
        /// Same flow as OldPanelTCePromoRicerca, but ChangeSearchType is called without a null
        /// check, so that command must be assigned before this model changes.
        /// </summary>
        public NuovoGestioneTagliaColoreEPromozioniViewModel TagliaColoreRicercaModel
        {
            get => _tagliaColoreRicercaModel;
            set
            {
                if (ReferenceEquals(_tagliaColoreRicercaModel, value) == false)
                {
                    _tagliaColoreRicercaModel = value;
                    RaisePropertyChanged(nameof(TagliaColoreRicercaModel));
                    RaisePropertyChanged(nameof(IsOpenPanelRicercaTagliaColore));

                    this.ChangeSearchType.ChangeCanExecute();
                    this.SetVisibilitaResetSelezione();

                    if (this.IsOpenPanelRicercaTagliaColore)
                    {
                        MessagingCenter.Send(string.Empty, $"OpenPanelTagliaColoreRicercaView_{this.FunctionId}");
                    }
                }
            }
        }

        private NuovoGestioneTagliaColoreEPromozioniViewModel _tagliaColoreCarrelloModel;
        /// <summary>
        /// Cart size/colour model. Either this or OldPanelTCePromoCarrello being non-null makes the
        /// cart panel count as open.
        /// </summary>
        public NuovoGestioneTagliaColoreEPromozioniViewModel TagliaColoreCarrelloModel
        {
            get => _tagliaColoreCarrelloModel;
            set
            {
                if (ReferenceEquals(_tagliaColoreCarrelloModel, value) == false)
                {
                    _tagliaColoreCarrelloModel = value;
                    RaisePropertyChanged(nameof(TagliaColoreCarrelloModel));
                    RaisePropertyChanged(nameof(IsOpenPanelCarrelloTagliaColore));

                    this.SetVisibilitaResetSelezione();

                    if (this.IsOpenPanelCarrelloTagliaColore)
                    {
                        MessagingCenter.Send(string.Empty, $"OpenPanelTagliaColoreCarrelloView_{this.FunctionId}");
                    }
                }
            }
        }
        /// <summary>
        /// Open when the search section is active and either the new or the old size/colour model
        /// is present.
        /// </summary>
        public bool IsOpenPanelRicercaTagliaColore => this.IsActiveSearch && ((this.TagliaColoreRicercaModel != null) || (this.OldPanelTCePromoRicerca != null));
        public bool IsOpenPanelCarrelloTagliaColore
        {
            get
            {
                // In catalogue full-screen the cart-active condition is dropped. For example, with
                // the cart inactive and a cart model set, this gives false normally but true in
                // full-screen.
                if (RicercaCatalogoViewModel.IsFullScreen == false)
                    return this.IsActiveCart && ((TagliaColoreCarrelloModel != null) || (this.OldPanelTCePromoCarrello != null));
                else
                    return TagliaColoreCarrelloModel != null || this.OldPanelTCePromoCarrello != null;
            }
        }

        private PannelloAlternativiAccessoriViewModel _alternativiAccessoriModel;
        /// <summary>
        /// Like the size/colour models, it notifies its open state, refreshes ChangeSearchType
        /// (with no null check) and sends a FunctionId-specific message when open. It doesn't call
        /// SetVisibilitaResetSelezione.
        /// </summary>
        public PannelloAlternativiAccessoriViewModel AlternativiAccessoriModel
        {
            get => _alternativiAccessoriModel;
            set
            {
                if (ReferenceEquals(_alternativiAccessoriModel, value) == false)
                {
                    _alternativiAccessoriModel = value;
                    RaisePropertyChanged(nameof(AlternativiAccessoriModel));
                    RaisePropertyChanged(nameof(IsOpenPanelAlternativiAccessori));

                    this.ChangeSearchType.ChangeCanExecute();
                    if (this.IsOpenPanelAlternativiAccessori)
                    {
                        MessagingCenter.Send(string.Empty, $"OpenPanelAlternativiAccessoriView_{this.FunctionId}");
                    }
                }
            }
        }

        /// <summary>
        /// Open only while the search section is active and a model is assigned.
        /// </summary>
        public bool IsOpenPanelAlternativiAccessori => this.AlternativiAccessoriModel != null && IsActiveSearch;

        protected TestataOrdine PrepereTestataOrdine(Cliente cliente, CausaleDocumento causalePerCreazione)
        {
            // Builds the header from the client and its selected address for the causale's
            // document type, which must be non-null. The steps below fill in the remaining fields
            // before the insert.
            TestataOrdine testataWrap = GestioneDocumento.GetTestataOrdineFromDatiCLiente(Ambiente.ambienteCorrente, cliente, cliente.IndirizzoSelezionato, causalePerCreazione.TipoDoc);
            // With the delivery-date check enabled, the date is set to DateTime.MinValue instead
            // of a computed default.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloDataConsegnaDocumento)
                testataWrap.DataConsegna = DateTime.MinValue;
            else
            {
                int numeriGiorniDataConsegnaDefault = Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna;
                // A default of 0 days becomes 1. For example, a parameter of 3 gives today plus 3,
                // which GetPrimoGiornoUtileXconsegna then moves to the first valid day for the
                // point of sale and delivery round. GiroDiConsegna must be non-null.
                int numeriGiorniDaAggiungere = numeriGiorniDataConsegnaDefault != 0 ? numeriGiorniDataConsegnaDefault : 1;
                testataWrap.DataConsegna = GestioneDocumento.GetPrimoGiornoUtileXconsegna(Ambiente.ambienteCorrente, DateTime.Now.AddDays(numeriGiorniDaAggiungere), testataWrap.CodicPuntoVendita, testataWrap.GiroDiConsegna.Codice);
            }
            // The key object is created before the causale code is written into it. Otherwise the
            // next assignment would dereference null.
            testataWrap.PkDocDefinitivo = new ChiaveDocumento();
            testataWrap.TipoDoc = causalePerCreazione.TipoDoc;
            testataWrap.PkDocDefinitivo.CausaleDocumento = causalePerCreazione.Codice;
            testataWrap.StatoDiTestata = Ambiente.ambienteCorrente.ParametriDAL.StatoTestataDefault;
            testataWrap.IsOrdineSospeso = true;

            // The internal agent code is set only for a cliente modello, and only when the current
            // user is not of type Cliente and has an agent.
            if (IsClienteModello)
            {
                if (Ambiente.ambienteCorrente.UtenteCorrente.TipoUtente != TipoUtente.Cliente && Ambiente.ambienteCorrente.UtenteCorrente.Agente != null)
                    testataWrap.CodiceInternoAgente = Ambiente.ambienteCorrente.UtenteCorrente.Agente.CodiceInterno;
            }

            // The insert fills idDocumento by ref. It is copied into IDElaborazione, which Title
            // then shows.
            int idDocumento = 0;
            GestioneDocumento.InsertTestataOrdine(Ambiente.ambienteCorrente, testataWrap, ref idDocumento);
            testataWrap.IDElaborazione = idDocumento;

            // Return orders get the causale code with three spaces and "RESO" appended. For
            // example "ORD" becomes "ORD   RESO".
            if (IsOrdineDiReso)
                this.LabelCausaleDocumento = testataWrap.PkDocDefinitivo.CausaleDocumento + "   RESO";
            else
                this.LabelCausaleDocumento = testataWrap.PkDocDefinitivo.CausaleDocumento;
            return testataWrap;
        }

        private void PrepareRiaperturaDocumento()
        {
            // Marks the existing header as suspended in storage by its IDElaborazione and
            // ProgressivoElaborazione, then sets the in-memory flag to match. TestataOrdine must
            // be non-null. The label follows the same return-order rule as PrepereTestataOrdine.
            Ambiente.ambienteCorrente.DocumentoDAL.SetSospensioneTestata(TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione, true);
            TestataOrdine.IsOrdineSospeso = true;
            if (IsOrdineDiReso)
                this.LabelCausaleDocumento = TestataOrdine.PkDocDefinitivo.CausaleDocumento + "   RESO";
            else
                this.LabelCausaleDocumento = TestataOrdine.PkDocDefinitivo.CausaleDocumento;
        }
    }
}

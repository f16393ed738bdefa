/*
 * Backs a popup that configures the PDF print of an order. It tracks which of three sections
 * (order, offer, alternative print) is active, holds the display toggles for each section, and
 * holds two independent language choices. The constructor combines environment parameters from
 * ambienteCorrente.ParametriDAL with the caller's flags to decide which sections are visible,
 * active or locked, then restores the toggles from the print cache and preselects the user's
 * culture in both language lists. Each toggle setter writes its value back to that cache. Both
 * language pickers open a generic list popup through PopUpManager.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm.ChiusuraDocumento
{
    public class ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel : PopUpBaseViewModel
    {
        private bool _isVisibilePDFOrdine;

        private bool _isVisualizzaOfferta;

        private bool _isNonVisualizzaOfferta;

        /// <summary>
        /// Starts true, so the order section is active on opening unless the constructor switches
        /// to the offer section or a show command picks another section.
        /// </summary>
        private bool _isActivePDFOrdine = true;

        private bool _isActivePDFOfferta;

        private bool _isVisualizzaPDFConFoto;

        private bool _isVisualizzaSoloNetto;

        private bool _isVisualizzaBarcode;

        private bool _isStampaSoloResiduo;

        private bool _isVisibilePDFListino;

        private bool _isVisualizzaPDFOffertaConFoto;

        private bool _isVisualizzaSoloNettoPDFOfferta;

        private bool _isVisualizzaBarcodePDFOfferta;

        /// <summary>
        /// Together with _isActivePDFOrdine and _isActivePDFOfferta, this works as a tab selection:
        /// each show command sets one of the three flags true and the other two false.
        /// </summary>
        public bool _isActiveNuovaStampaPDF;

        public bool _isVisibleNuovaStampaPDF;

        /// <summary>
        /// Mirrors the parameter that disables the price-display choice. When it is true, the
        /// constructor fixes net or gross display from the document address instead of leaving it
        /// to the user.
        /// </summary>
        private bool _isAttivaParametrizzazioneVisualizzaPrezzoNettoNonModificabile;

        private bool _isVisualizzaSoloNettoNonModificabile;

        private bool _isVisualizzaLordoScontiNettoNonModificabile;

        private List<Lingua> _listaLingue;

        public CoppiaValori CoppiaValoriDefault;

        private List<CoppiaValori> _listaLingueCV;

        public bool _isAbilitataSceltaLingua;

        public bool _isVisibleSceltaLingua;

        public string _linguaSelezionata;

        public string _linguaSelezionataCV;

        private List<Lingua> _listaLingueOrdine;

        public CoppiaValori CoppiaValoriDefaultOrdine;

        private List<CoppiaValori> _listaLingueCVOrdine;

        public bool _isVisibleSceltaLinguaOrdine;

        public string _linguaSelezionataOrdine;

        public string _linguaSelezionataCVOrdine;

        public bool _isAbilitataSceltaLinguaOrdine;

        public bool IsAlert { get; set; } = true;

        public bool IsAttivaParametrizzazioneVisualizzaPrezzoNetto { get; set; }

        public bool IsAttivaParametrizzazioneVisualizzaBarcode { get; set; }

        public bool IsDisattivaSceltaVisualizzazionePrezzoLordoScontiNetto { get; set; }

        public bool IsStampaConsegnato { get; set; }

        public bool IsStampaSaldato { get; set; }

        public bool IsStampaResiduo { get; set; }

        public bool IsStampaEvadibile { get; set; }

        public bool IsOrdineRichiestaDiReso { get; set; }

        /// <summary>
        /// indirizzoDocumento is dereferenced only when price display is locked. width and height
        /// default to 650 by 500 and are passed to the base popup size.
        /// </summary>
        public ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel(bool isStampaOrdine, bool isStampaListino, Indirizzo indirizzoDocumento, bool isOrdineRichiestaDiReso, bool isStampaConsegnato = false, bool isStampaSaldato = false, bool isStampaResiduo = false, bool isStampaEvadibile = false, int width = 650, int height = 500)
        {
            WidthRequest = width;
            HeightRequest = height;
            IsOrdineRichiestaDiReso = isOrdineRichiestaDiReso;
            // The language selectors are shown only when multilanguage is enabled in the
            // environment parameters.
            IsVisibleSceltaLingua = ambienteCorrente.ParametriDAL.IsAbilitatoMultilingua;
            // The net-price choice is offered only when net-only printing is allowed and price
            // choice is not disabled. For example, allowed=true with disabled=true gives false.
            IsAttivaParametrizzazioneVisualizzaPrezzoNetto = ambienteCorrente.ParametriDAL.IsAbilitatoRichiestaStampaSoloPrezzoNetto && !ambienteCorrente.ParametriDAL.IsDisabilitaSceltaVisualizzazionePrezziSuStampaPDF;
            IsAttivaParametrizzazioneVisualizzaPrezzoNettoNonModificabile = ambienteCorrente.ParametriDAL.IsDisabilitaSceltaVisualizzazionePrezziSuStampaPDF;
            IsAttivaParametrizzazioneVisualizzaBarcode = ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneCodiceABarreSuPdf;
            // The listino section needs both the environment switch and the caller's
            // isStampaListino. Using & on two bools gives the same result as &&, but always
            // evaluates both operands.
            IsVisibilePDFListino = ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazionePDFOrdine_Listino & isStampaListino;
            IsVisibilePDFOrdine = isStampaOrdine;
            IsStampaConsegnato = isStampaConsegnato;
            IsStampaSaldato = isStampaSaldato;
            IsStampaResiduo = isStampaResiduo;
            IsStampaEvadibile = isStampaEvadibile;
            // Return requests never get the net-price choice. Other orders recompute the same
            // expression used above, so the earlier assignment only matters when this branch runs.
            if (IsOrdineRichiestaDiReso)
            {
                IsAttivaParametrizzazioneVisualizzaPrezzoNetto = false;
            }
            else
            {
                IsAttivaParametrizzazioneVisualizzaPrezzoNetto = ambienteCorrente.ParametriDAL.IsAbilitatoRichiestaStampaSoloPrezzoNetto && !ambienteCorrente.ParametriDAL.IsDisabilitaSceltaVisualizzazionePrezziSuStampaPDF;
            }
            // When price display is locked, the address decides it. FlagPrezziNettiInFattura "N"
            // shows gross, discounts and net. Any other value, including null, shows net only.
            // IsVisualizzaSoloNetto goes through its setter, so the forced value is also cached
            // under the key that LoadConfigurazioneStampaListino reads back a few lines later.
            if (IsAttivaParametrizzazioneVisualizzaPrezzoNettoNonModificabile)
            {
                if (indirizzoDocumento.FlagPrezziNettiInFattura == "N")
                {
                    IsVisualizzaLordoScontiNettoNonModificabile = true;
                    IsVisualizzaSoloNettoNonModificabile = false;
                    IsVisualizzaSoloNetto = false;
                }
                else
                {
                    IsVisualizzaLordoScontiNettoNonModificabile = false;
                    IsVisualizzaSoloNettoNonModificabile = true;
                    IsVisualizzaSoloNetto = true;
                }
            }
            // If the alternative print section is visible, it replaces the order section: the
            // order section is hidden and deactivated, and the alternative section becomes active.
            if (IsVisibleNuovaStampaPDF)
            {
                IsVisibilePDFOrdine = false;
                IsActivePDFOrdine = false;
                IsActiveNuovaStampaPDF = true;
            }
            // When only the listino section is visible, the offer section is activated, so the
            // popup does not open on the hidden order section.
            if (IsVisibilePDFListino && !IsVisibilePDFOrdine)
            {
                IsActivePDFOfferta = true;
                IsActivePDFOrdine = false;
            }
            // Overwrites the six toggle backing fields with cached values after the locked-price
            // branch has run. The net-only value forced above therefore survives only through the
            // cache key it was saved under.
            LoadConfigurazioneStampaListino();
            // Each of the three commands selects one section by setting its flag true and clearing
            // the other two. This keeps exactly one section active after any command runs.
            ShowPDFOrdine = new Command(delegate ()
            {
                IsActivePDFOrdine = true;
                IsActivePDFOfferta = false;
                IsActiveNuovaStampaPDF = false;
            });
            ShowPDFOfferta = new Command(delegate ()
            {
                IsActivePDFOrdine = false;
                IsActivePDFOfferta = true;
                IsActiveNuovaStampaPDF = false;
            });
            ShowPdfOrdinePeltetec = new Command(delegate ()
            {
                IsActiveNuovaStampaPDF = true;
                IsActivePDFOfferta = false;
                IsActivePDFOrdine = false;
            });
            // The lists must be loaded before SetLinguaSelezionata and SetLinguaSelezionataOrdine
            // run, because both iterate them. The select commands are wired last.
            CaricaListaLingue();
            CaricaListaLingueOrdine();
            SetLinguaSelezionata();
            SelectLinguaCommand = new Command(SceltaLingua);
            SetLinguaSelezionataOrdine();
            SelectLinguaOrdineCommand = new Command(SceltaLinguaOrdine);
        }

        public Command ShowPDFOrdine { get; set; }

        public Command ShowPDFOfferta { get; set; }

        public bool IsVisibilePDFOrdine
        {
            get
            {
                return _isVisibilePDFOrdine;
            }
            set
            {
                _isVisibilePDFOrdine = value;
                RaisePropertyChanged("IsVisibilePDFOrdine");
            }
        }

        public bool IsVisualizzaOfferta
        {
            get
            {
                return _isVisualizzaOfferta;
            }
            set
            {
                _isVisualizzaOfferta = value;
                RaisePropertyChanged("IsVisualizzaOfferta");
            }
        }

        public bool IsNonVisualizzaOfferta
        {
            get
            {
                return _isNonVisualizzaOfferta;
            }
            set
            {
                _isNonVisualizzaOfferta = value;
                RaisePropertyChanged("IsNonVisualizzaOfferta");
            }
        }

        public bool IsActivePDFOrdine
        {
            get
            {
                return _isActivePDFOrdine;
            }
            set
            {
                _isActivePDFOrdine = value;
                RaisePropertyChanged("IsActivePDFOrdine");
            }
        }

        public bool IsActivePDFOfferta
        {
            get
            {
                return _isActivePDFOfferta;
            }
            set
            {
                _isActivePDFOfferta = value;
                RaisePropertyChanged("IsActivePDFOfferta");
            }
        }

        public bool IsVisualizzaPDFConFoto
        {
            get
            {
                return _isVisualizzaPDFConFoto;
            }
            set
            {
                _isVisualizzaPDFConFoto = value;
                RaisePropertyChanged("IsVisualizzaPDFConFoto");
                // Each toggle setter saves its value as "1" or "0" under a fixed key. The
                // order-section keys differ from the property names (here
                // IsVisualizzaPDFOrdineConFoto), and LoadConfigurazioneStampaListino must read the
                // same keys or the saved choices are lost.
                GestioneUtility.SaveCacheStampaPDFListino(ambienteCorrente, "IsVisualizzaPDFOrdineConFoto", value ? "1" : "0");
            }
        }

        public bool IsVisualizzaSoloNetto
        {
            get
            {
                return _isVisualizzaSoloNetto;
            }
            set
            {
                _isVisualizzaSoloNetto = value;
                RaisePropertyChanged("IsVisualizzaSoloNetto");
                // This setter is also called by the constructor when price display is locked. That
                // call overwrites the user's cached net-only preference with the address-derived
                // value.
                GestioneUtility.SaveCacheStampaPDFListino(ambienteCorrente, "IsVisualizzaSoloNettoPDFOrdine", value ? "1" : "0");
            }
        }

        public bool IsVisualizzaBarcode
        {
            get
            {
                return _isVisualizzaBarcode;
            }
            set
            {
                _isVisualizzaBarcode = value;
                RaisePropertyChanged("IsVisualizzaBarcode");
                GestioneUtility.SaveCacheStampaPDFListino(ambienteCorrente, "IsVisualizzaBarcodePDFOrdine", value ? "1" : "0");
            }
        }

        public bool IsVisibilePDFListino
        {
            get
            {
                return _isVisibilePDFListino;
            }
            set
            {
                _isVisibilePDFListino = value;
                RaisePropertyChanged("IsVisibilePDFListino");
            }
        }

        public bool IsVisualizzaPDFOffertaConFoto
        {
            get
            {
                return _isVisualizzaPDFOffertaConFoto;
            }
            set
            {
                _isVisualizzaPDFOffertaConFoto = value;
                RaisePropertyChanged("IsVisualizzaPDFOffertaConFoto");
                GestioneUtility.SaveCacheStampaPDFListino(ambienteCorrente, "IsVisualizzaPDFOffertaConFoto", value ? "1" : "0");
            }
        }

        public bool IsVisualizzaSoloNettoPDFOfferta
        {
            get
            {
                return _isVisualizzaSoloNettoPDFOfferta;
            }
            set
            {
                _isVisualizzaSoloNettoPDFOfferta = value;
                RaisePropertyChanged("IsVisualizzaSoloNettoPDFOfferta");
                GestioneUtility.SaveCacheStampaPDFListino(ambienteCorrente, "IsVisualizzaSoloNettoPDFOfferta", value ? "1" : "0");
            }
        }

        public bool IsVisualizzaBarcodePDFOfferta
        {
            get
            {
                return _isVisualizzaBarcodePDFOfferta;
            }
            set
            {
                _isVisualizzaBarcodePDFOfferta = value;
                RaisePropertyChanged("IsVisualizzaBarcodePDFOfferta");
                GestioneUtility.SaveCacheStampaPDFListino(ambienteCorrente, "IsVisualizzaBarcodePDFOfferta", value ? "1" : "0");
            }
        }

        /// <summary>
        /// The show commands and the constructor set this flag. It is the third of the mutually
        /// exclusive section flags.
        /// </summary>
        public bool IsActiveNuovaStampaPDF
        {
            get
            {
                return _isActiveNuovaStampaPDF;
            }
            set
            {
                _isActiveNuovaStampaPDF = value;
                RaisePropertyChanged("IsActiveNuovaStampaPDF");
            }
        }

        public bool IsVisibleNuovaStampaPDF
        {
            get
            {
                return _isVisibleNuovaStampaPDF;
            }
            set
            {
                _isVisibleNuovaStampaPDF = value;
                RaisePropertyChanged("IsVisibleNuovaStampaPDF");
            }
        }

        public Command ShowPdfOrdinePeltetec { get; set; }

        /// <summary>
        /// Assigns backing fields directly, so loading raises no PropertyChanged and does not write
        /// the values back to the cache. Any cached value other than "1", including a missing one,
        /// reads as false.
        /// </summary>
        public void LoadConfigurazioneStampaListino()
        {
            _isVisualizzaPDFOffertaConFoto = GestioneUtility.GetTipoFromCodice_PDFListino(ambienteCorrente, "IsVisualizzaPDFOffertaConFoto") == "1";
            _isVisualizzaSoloNettoPDFOfferta = GestioneUtility.GetTipoFromCodice_PDFListino(ambienteCorrente, "IsVisualizzaSoloNettoPDFOfferta") == "1";
            _isVisualizzaBarcodePDFOfferta = GestioneUtility.GetTipoFromCodice_PDFListino(ambienteCorrente, "IsVisualizzaBarcodePDFOfferta") == "1";
            _isVisualizzaPDFConFoto = GestioneUtility.GetTipoFromCodice_PDFListino(ambienteCorrente, "IsVisualizzaPDFOrdineConFoto") == "1";
            _isVisualizzaSoloNetto = GestioneUtility.GetTipoFromCodice_PDFListino(ambienteCorrente, "IsVisualizzaSoloNettoPDFOrdine") == "1";
            _isVisualizzaBarcode = GestioneUtility.GetTipoFromCodice_PDFListino(ambienteCorrente, "IsVisualizzaBarcodePDFOrdine") == "1";
        }

        public bool IsAttivaParametrizzazioneVisualizzaPrezzoNettoNonModificabile
        {
            get
            {
                return _isAttivaParametrizzazioneVisualizzaPrezzoNettoNonModificabile;
            }
            set
            {
                _isAttivaParametrizzazioneVisualizzaPrezzoNettoNonModificabile = value;
                RaisePropertyChanged("IsAttivaParametrizzazioneVisualizzaPrezzoNettoNonModificabile");
            }
        }

        public bool IsVisualizzaSoloNettoNonModificabile
        {
            get
            {
                return _isVisualizzaSoloNettoNonModificabile;
            }
            set
            {
                _isVisualizzaSoloNettoNonModificabile = value;
                RaisePropertyChanged("IsVisualizzaSoloNettoNonModificabile");
            }
        }

        public bool IsVisualizzaLordoScontiNettoNonModificabile
        {
            get
            {
                return _isVisualizzaLordoScontiNettoNonModificabile;
            }
            set
            {
                _isVisualizzaLordoScontiNettoNonModificabile = value;
                RaisePropertyChanged("IsVisualizzaLordoScontiNettoNonModificabile");
            }
        }

        public Command SelectLinguaCommand { get; set; }

        public List<Lingua> ListaLingue
        {
            get
            {
                return _listaLingue;
            }
            set
            {
                _listaLingue = value;
                RaisePropertyChanged("ListaLingue");
            }
        }

        public List<CoppiaValori> ListaLingueCV
        {
            get
            {
                return _listaLingueCV;
            }
            set
            {
                _listaLingueCV = value;
                RaisePropertyChanged("ListaLingueCV");
            }
        }

        public bool IsAbilitataSceltaLingua
        {
            get
            {
                return _isAbilitataSceltaLingua;
            }
            set
            {
                // The equality guard stops a repeated assignment of the same value from reopening
                // the picker. Turning the option off reverts to the description matching the
                // user's culture, or to null if no code matches. Turning it on opens the picker
                // immediately.
                if (_isAbilitataSceltaLingua != value)
                {
                    _isAbilitataSceltaLingua = value;
                    RaisePropertyChanged("IsAbilitataSceltaLingua");
                    if (!_isAbilitataSceltaLingua)
                    {
                        // Only the description is reset here. LinguaSelezionataCV keeps whatever
                        // code was last confirmed in the picker.
                        LinguaSelezionata = ListaLingueCV.Where((CoppiaValori i) => i.Codice == ambienteCorrente.UtenteCorrente.userCulture).FirstOrDefault()?.Descrizione;
                    }
                    else
                    {
                        SceltaLingua();
                    }
                }
            }
        }

        public bool IsVisibleSceltaLingua
        {
            get
            {
                return _isVisibleSceltaLingua;
            }
            set
            {
                _isVisibleSceltaLingua = value;
                RaisePropertyChanged("IsVisibleSceltaLingua");
            }
        }

        public string LinguaSelezionata
        {
            get
            {
                return _linguaSelezionata;
            }
            set
            {
                _linguaSelezionata = value;
                RaisePropertyChanged("LinguaSelezionata");
            }
        }

        public string LinguaSelezionataCV
        {
            get
            {
                return _linguaSelezionataCV;
            }
            set
            {
                _linguaSelezionataCV = value;
                RaisePropertyChanged("LinguaSelezionataCV");
            }
        }

        /// <summary>
        /// Builds one code and description pair per language for the picker. ListaLingueCV is
        /// assigned before it is filled, so the items added afterwards raise no further change
        /// notification for the list.
        /// </summary>
        private void CaricaListaLingue()
        {
            ListaLingue = ambienteCorrente.UtilityDAL.GetListaLingue();
            ListaLingueCV = new List<CoppiaValori>();
            foreach (Lingua item in ListaLingue)
            {
                ListaLingueCV.Add(new CoppiaValori(item.Codice, item.Descrizione));
            }
        }

        private void SceltaLingua()
        {
            // Items are sorted by code, and the entry matching the user's culture is preselected.
            // FirstOrDefault yields null when no code matches. The title is a fixed English
            // string, unlike the translated label used by the order variant.
            ListaGenericaPopUpViewModel listaGenericaPopUpLingue = new ListaGenericaPopUpViewModel("Select language", ListaLingueCV.OrderBy((CoppiaValori i) => i.Codice).ToList(), ListaLingueCV.Where((CoppiaValori i) => i.Codice == ambienteCorrente.UtenteCorrente.userCulture).FirstOrDefault(), 450, 500);
            PopUpManager.OpenPopUp(listaGenericaPopUpLingue);
            // Close only dismisses the popup, so cancelling leaves both the code and the
            // description of the previous selection unchanged.
            listaGenericaPopUpLingue.CloseCommand = new Command(PopUpManager.ClosePopUp);
            // Confirm copies both the code and the description of the chosen item before closing.
            // This keeps LinguaSelezionataCV and LinguaSelezionata in step.
            listaGenericaPopUpLingue.ConfirmCommand = new Command(delegate ()
            {
                LinguaSelezionataCV = listaGenericaPopUpLingue.ItemSelezionato.Codice;
                LinguaSelezionata = listaGenericaPopUpLingue.ItemSelezionato.Descrizione;
                PopUpManager.ClosePopUp();
            });
        }

        private void SetLinguaSelezionata()
        {
            // Scans every language without stopping early, so if codes repeat, the last match
            // wins. With no match, LinguaSelezionata stays null. Only the description is set; the
            // code property stays unset until the picker confirms.
            foreach (Lingua item in ListaLingue)
            {
                if (item.Codice == ambienteCorrente.UtenteCorrente.userCulture)
                {
                    LinguaSelezionata = item.Descrizione;
                }
            }
        }

        public Command SelectLinguaOrdineCommand { get; set; }

        public List<Lingua> ListaLingueOrdine
        {
            get
            {
                return _listaLingueOrdine;
            }
            set
            {
                _listaLingueOrdine = value;
                RaisePropertyChanged("ListaLingueOrdine");
            }
        }

        public List<CoppiaValori> ListaLingueCVOrdine
        {
            get
            {
                return _listaLingueCVOrdine;
            }
            set
            {
                _listaLingueCVOrdine = value;
                RaisePropertyChanged("ListaLingueCVOrdine");
            }
        }

        public bool IsVisibleSceltaLinguaOrdine
        {
            get
            {
                return _isVisibleSceltaLinguaOrdine;
            }
            set
            {
                _isVisibleSceltaLinguaOrdine = value;
                RaisePropertyChanged("IsVisibleSceltaLinguaOrdine");
            }
        }

        public string LinguaSelezionataOrdine
        {
            get
            {
                return _linguaSelezionataOrdine;
            }
            set
            {
                _linguaSelezionataOrdine = value;
                RaisePropertyChanged("LinguaSelezionataOrdine");
            }
        }

        public string LinguaSelezionataCVOrdine
        {
            get
            {
                return _linguaSelezionataCVOrdine;
            }
            set
            {
                _linguaSelezionataCVOrdine = value;
                RaisePropertyChanged("LinguaSelezionataCVOrdine");
            }
        }

        public bool IsAbilitataSceltaLinguaOrdine
        {
            get
            {
                return _isAbilitataSceltaLinguaOrdine;
            }
            set
            {
                // Same guard and behaviour as IsAbilitataSceltaLingua, but it works on the order
                // lists and properties, so the two language choices never affect each other.
                if (_isAbilitataSceltaLinguaOrdine != value)
                {
                    _isAbilitataSceltaLinguaOrdine = value;
                    RaisePropertyChanged("IsAbilitataSceltaLinguaOrdine");
                    if (!_isAbilitataSceltaLinguaOrdine)
                    {
                        // Falls back to the user's culture description from ListaLingueCVOrdine,
                        // or null when that list has no matching code.
                        LinguaSelezionataOrdine = ListaLingueCVOrdine.Where((CoppiaValori i) => i.Codice == ambienteCorrente.UtenteCorrente.userCulture).FirstOrDefault()?.Descrizione;
                    }
                    else
                    {
                        SceltaLinguaOrdine();
                    }
                }
            }
        }

        private void CaricaListaLingueOrdine()
        {
            // Fetches its own list through a second GetListaLingue call rather than reusing
            // ListaLingue. The order-language lists and selection are therefore held separately
            // from the other language choice.
            ListaLingueOrdine = ambienteCorrente.UtilityDAL.GetListaLingue();
            ListaLingueCVOrdine = new List<CoppiaValori>();
            foreach (Lingua item in ListaLingueOrdine)
            {
                ListaLingueCVOrdine.Add(new CoppiaValori(item.Codice, item.Descrizione));
            }
        }

        private void SetLinguaSelezionataOrdine()
        {
            // Like SetLinguaSelezionata: the last matching code wins, and with no match
            // LinguaSelezionataOrdine stays null.
            foreach (Lingua item in ListaLingueOrdine)
            {
                if (item.Codice == ambienteCorrente.UtenteCorrente.userCulture)
                {
                    LinguaSelezionataOrdine = item.Descrizione;
                }
            }
        }

        private void SceltaLinguaOrdine()
        {
            // Same picker setup as SceltaLingua: sorted by code with the user's culture
            // preselected. The title here comes from a translation key.
            ListaGenericaPopUpViewModel listaGenericaPopUpLingue = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ConfigurazioneStampaOrdinePDFMvvmPopUp.SelezioneLingua"), ListaLingueCVOrdine.OrderBy((CoppiaValori i) => i.Codice).ToList(), ListaLingueCVOrdine.Where((CoppiaValori i) => i.Codice == ambienteCorrente.UtenteCorrente.userCulture).FirstOrDefault(), 450, 500);
            PopUpManager.OpenPopUp(listaGenericaPopUpLingue);
            listaGenericaPopUpLingue.CloseCommand = new Command(PopUpManager.ClosePopUp);
            // Confirm writes the code and the description into the order-language properties only,
            // then closes the popup.
            listaGenericaPopUpLingue.ConfirmCommand = new Command(delegate ()
            {
                LinguaSelezionataCVOrdine = listaGenericaPopUpLingue.ItemSelezionato.Codice;
                LinguaSelezionataOrdine = listaGenericaPopUpLingue.ItemSelezionato.Descrizione;
                PopUpManager.ClosePopUp();
            });
        }
    }
}

/*
 * View model for one order line shown in a Xamarin.Forms cell. It wraps a RigaOrdine (or, for
 * brand lookup only, an ArticoloRidotto) and exposes bindable display properties that raise
 * PropertyChanged. DataRefresh recomputes every display property from the line, and
 * ModificaDataRefresh recomputes only the parts a quantity change can affect. The plus and minus
 * handlers move one of four quantities by the packaging step, validate it with
 * controlloQuantitaInserita and write it through the EseguiModificaQuantita methods, which reprice
 * and refresh. Promotion state is kept in rigaPromoSelezionata and shared by
 * Set_PromozioneApplicata, ApplicaPromozioneSelezionata and ApplicaPrezzaturaStandard. Nearly
 * every refresh step reads rigaOrdine, its art and ambienteCorrente.ParametriDAL, so rigaOrdine
 * and TestataOrdineCorrente must be assigned before any refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using Xamarin.Forms;
using Ambiente = Login.BraneLio.Ambiente;
using static Login.BraneLio.Ambiente;

namespace BraneLio.Forms
{
    /// <summary>
    /// Bindable model for one order-line cell. The public bool and string properties back XAML
    /// bindings; the Set_ methods fill them from rigaOrdine. Dispose only releases references and
    /// does not detach PropertyChanged subscribers.
    /// </summary>
    public class RigaOrdineModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Brand list searched by SetMarca to turn a brand code into its description; when null,
        /// SetMarca leaves lbMarca unchanged.
        /// </summary>
        public List<MarcaArticolo>  lm;
        /// <summary>
        /// Read by SetMarcaVisibile: when false the brand label is hidden and no lookup in lm is
        /// done.
        /// </summary>
        public bool                 IsAbilitataLabelMarcaPerArticolo;
        /// <summary>
        /// Used by SetMarca only when rigaOrdine is null, so a cell can show a brand before an
        /// order line exists.
        /// </summary>
        public ArticoloRidotto      articoloRidotto { get; set; }
        /// <summary>
        /// Order header passed to every pricing and promotion call (Set_Promozioni, isRigaOmaggio,
        /// RicalcolaPrezzatura, ApplicaPrezzaturaStandard); those members dereference it, so it
        /// must be set before a refresh or a quantity change.
        /// </summary>
        public TestataOrdine        TestataOrdineCorrente { get; set; }
        /// <summary>
        /// Filled lazily by CaricaListaPromozioni and searched by controlloQuantitaInserita for the
        /// promotion row matching the line's promotion code and row id.
        /// </summary>
        public List<RigaPromozioneXVisualizzazione> listaPromozioni { get; set; }
        /// <summary>
        /// View from which Utility_view finds the responder that receives the
        /// "ApriPopUpRigheInserite" command; Dispose sets it to null, after which the plus handlers
        /// can no longer open that popup.
        /// </summary>
        public ContentView          controller;
        /// <summary>
        /// Key handed to TranslateHelper.GetLabel for every translated caption this model returns.
        /// </summary>
        string _IDView = string.Empty;

        private bool _isRicercaSemplificata;
        private string _tipoDescrizioneAggiuntivaDESCRIZIONE_text;
        private string _tipoDescrizioneAggiuntivaOMAGGIO_text;
        private bool _isVisibilePrezzoLordo;
        private Style _StyleBottoneSconto;
        private bool _isVisibileSconti;
        private bool _isVisibilePrezzoNetto;
        private bool _isVisibileOmaggio;
        private bool _isPresenteListinoPromozionale;
        private string _DescrizioneAggiuntiva_text;
        private string _DescrizioneAggiuntivaOMAGGIO_text;
        private string _DescrizioneAggiuntivaDESCRIZIONE_text;
        private bool _isRigaConDescrizioneAggiuntiva;
        private bool _IsRigaConDescrizioneAggiuntiva_OMAGGIO;
        private bool _IsRigaConDescrizioneAggiuntiva_DESCRIZIONE;
        private bool _isIconFotoVisibile;
        private bool _isModalitaCancellazione;
        private bool _isModalitaSelezioneMultipla;
        private bool _isSelezionatoDaSelezioneMultipla;
        private bool _isNessunRisultato;
        private bool _isInserireIParametri;
        private bool _isLoading;
        private bool _isRisultatoValido;
        /// <summary>
        /// Public field behind rigaOrdine; writing it directly skips the PropertyChanged
        /// notification that the property setter raises.
        /// </summary>
        public RigaOrdine _rigaOrdine;
        private bool _IsRigaPromozionabile;
        private bool _IsRigaConPromozioneApplicata;
        private bool _IsRigaSenzaPromozioneApplicata;
        private bool _IsRigaConPromoOmaggio;
        private bool _IsRigaConPromoOmaggioEsterno;
        private Style _stilePromo;
        private string _bVediPromo_Text;
        private bool _isDisponibilitaVisible;
        private bool _isDisponibilitaVisible1;
        private bool _isSemaforoDisponibilitaVisible;
        private RigaOrdineModel _ItemSelected;
        private bool _isVisibileMarcaArticolo;
        private bool _isQuantitaVisibile;
        private bool _isMancaPrezVisibile;
        public bool _isCellaNormale;
        public bool _isCellaAlternativiAccessori;
        public string _CodiceArticoloPadreXAlternativiAccessori;
        public bool _isFirstRow;
        public bool _isLastRow;
        private string _codiceArticoloOmaggio;
        private string _descrizioneArticoloOmaggio;
        private string _lbDisponibilita;
        private string _lbArticoloOmaggio;
        private string _quantitaOmaggio;
        private string _lbMarca;
        private List<RigaPromozioneCellModel> _listaRighePromozioniCellModel;
        private ImageSource _imgSemaforo_source;
        private ImageSource _imgPlus_source;
        private ImageSource _imgMinus_source;
        private ImageSource _isFotoEsistente;
        private bool _isImgPlusVisiblie;
        /// <summary>
        /// When true, Set_quantita keeps the plus icon hidden even for articles that would normally
        /// show it.
        /// </summary>
        private bool _isImgPlusForzatoNonVisiblie;
        private bool _isImgMinusVisiblie;
        private bool _isImgMinusVisiblieReso;
        private bool _isImgMinusVisibleNonConforme;
        private bool _isImgMinusVisibleGuasto;
        private bool _isImgTagliaColoreVisiblie;
        private bool _isImgFotoVisibile;
        private FormattedString _formattedTextCodice;
        private FormattedString _formattedText;
        public string _enQuantita;
        private string _btSconto_Text;
        private bool _isEnSconto1Visible;
        private string _enSc1;
        private bool _isEnSconto2Visible;
        private string _enSc2;
        private bool _isEnSconto3Visible;
        private string _enSc3;
        private bool _isEnSconto4Visible;
        private string _enSc4;
        private bool _isEnSconto5Visible;
        private string _enSc5;
        private bool _isEnSconto6Visible;
        private string _enSc6;
        private string _enValoreRiga;
        private string _enPrezzoNetto;
        private string _enPrezzoLordo;
        private bool _isEnQuantitaEnable;
        public string _TestataOrdine;
        private ImageSource _foto;
        public string _enNumeroRiga;
        private string _lbNumeroRiga;
        private string _enQuantitaReso;
        private string _enQuantitaNonConforme;
        private string _enQuantitaGuasto;
        private string _lbQuantita;
        public string _TotaleAlternativeAccessori;
        public string _IntestazioneAlternativiAccessori;
        public bool _isSelezionato;
        private bool _isSelezionataRigaPromozionabile;
        public Style _StyleEntryQta;
        public Style _StyleEntryQtaReso;
        public Style _StyleEntryQtaNonConforme;
        public Style _StyleEntryQtaGuasto;
        public Style _StyleLabelQta;
        private RigaPromozioneXVisualizzazione _rigaPromoSelezionata;
        private bool _applicaPromozioni_isToggled;
        private bool _applicaPromozioni_isEnable;

        /// <summary>
        /// Stores the view key, controller, brand list and brand-label flag, then sets visibility
        /// defaults that DataRefresh later recomputes from the line.
        /// </summary>
        public RigaOrdineModel(string IDView, ContentView controller, List<MarcaArticolo> lm, bool IsAbilitataLabelMarcaPerArticolo)
        {
            _IDView                             = IDView;
            this.controller                     = controller;
            this.lm                             = lm;
            this.IsAbilitataLabelMarcaPerArticolo = IsAbilitataLabelMarcaPerArticolo;
            // Initial quantity-label style; Set_StatoArticolo replaces it with a red or black
            // style depending on the article's exception state.
            StyleLabelQta                       = StyleHelper.GetStileFromCodice("labelRossaPiccola");
            // Prices and discounts start visible and the gift block hidden; SetOmaggio overwrites
            // all four flags from rigaOrdine.IsRigaOmaggio.
            isVisibilePrezzoLordo               = true;
            isVisibileSconti                    = true;
            isVisibilePrezzoNetto               = true;
            isVisibileOmaggio                   = false;

            // Both additional-description blocks start hidden; only SetDescrizioneAggiuntiva turns
            // them on.
            IsRigaConDescrizioneAggiuntiva_OMAGGIO              = false; 
            IsRigaConDescrizioneAggiuntiva_DESCRIZIONE          = false;

            // The command's action ignores its integer key and does nothing, so a binding to
            // ButtonCommand executes without effect.
            ButtonCommand                       = new Command<int>((key) => {});
           
        }

        /// <summary>
        /// When true, zero-price lines can still be changed by most plus and minus handlers, the
        /// missing-price state in Set_quantita is not applied, and the EseguiModificaQuantita
        /// methods skip RicalcolaPrezzatura.
        /// </summary>
        public bool isRicercaSemplificata
        {
            get { return _isRicercaSemplificata;}
            set { _isRicercaSemplificata = value; OnPropertyChanged("isRicercaSemplificata"); }
        }
        /// <summary>
        /// Plain auto property; changing it raises no PropertyChanged, so bound views see only the
        /// value present when they read it.
        /// </summary>
        public Int32 AltenativiAccessoriDiCuiAccessori { get; set; }
        #region "Bindable props"

        public string tipoDescrizioneAggiuntivaDESCRIZIONE_text
        {
            get { return _tipoDescrizioneAggiuntivaDESCRIZIONE_text; }
            set { _tipoDescrizioneAggiuntivaDESCRIZIONE_text = value; OnPropertyChanged("tipoDescrizioneAggiuntivaDESCRIZIONE_text"); } 
        }

        public string tipoDescrizioneAggiuntivaOMAGGIO_text
        {
            get { return _tipoDescrizioneAggiuntivaOMAGGIO_text; }
            set { _tipoDescrizioneAggiuntivaOMAGGIO_text = value; OnPropertyChanged("tipoDescrizioneAggiuntivaOMAGGIO_text"); } 
        }

        public bool isVisibilePrezzoLordo
        {
            get { return _isVisibilePrezzoLordo;}
            set { _isVisibilePrezzoLordo = value; OnPropertyChanged("isVisibilePrezzoLordo"); }
        }
        public Style StyleBottoneSconto
        {
            get { return _StyleBottoneSconto; }
            set { _StyleBottoneSconto = value; OnPropertyChanged("StyleBottoneSconto"); }
        }
        public bool isVisibileSconti
        {
            get { return _isVisibileSconti;}
            set { _isVisibileSconti = value; OnPropertyChanged("isVisibileSconti"); }
        }
        public bool isVisibilePrezzoNetto
        {
            get { return _isVisibilePrezzoNetto;}
            set { _isVisibilePrezzoNetto = value; OnPropertyChanged("isVisibilePrezzoNetto"); }
        }
        public bool isVisibileOmaggio
        {
            get { return _isVisibileOmaggio;}
            set { _isVisibileOmaggio = value; OnPropertyChanged("isVisibileOmaggio"); }
        }

        public bool isPresenteListinoPromozionale
        {
            get { return _isPresenteListinoPromozionale;}
            set { _isPresenteListinoPromozionale = value; OnPropertyChanged("isPresenteListinoPromozionale"); }
        }

        public string DescrizioneAggiuntiva_text
        {
            get { return _DescrizioneAggiuntiva_text;}
            set { _DescrizioneAggiuntiva_text = value; OnPropertyChanged("DescrizioneAggiuntiva_text"); }
        }
        public string DescrizioneAggiuntivaOMAGGIO_text
        {
            get { return _DescrizioneAggiuntivaOMAGGIO_text;}
            set { _DescrizioneAggiuntivaOMAGGIO_text = value; OnPropertyChanged("DescrizioneAggiuntivaOMAGGIO_text"); }
        }
        public string DescrizioneAggiuntivaDESCRIZIONE_text
        {
            get { return _DescrizioneAggiuntivaDESCRIZIONE_text;}
            set { _DescrizioneAggiuntivaDESCRIZIONE_text = value; OnPropertyChanged("DescrizioneAggiuntivaDESCRIZIONE_text"); }
        }
        public bool isRigaConDescrizioneAggiuntiva
        {
            get { return _isRigaConDescrizioneAggiuntiva;}
            set { _isRigaConDescrizioneAggiuntiva = value; OnPropertyChanged("isRigaConDescrizioneAggiuntiva"); }
        }

        public bool IsRigaConDescrizioneAggiuntiva_OMAGGIO
        {
            get { return _IsRigaConDescrizioneAggiuntiva_OMAGGIO; }
            set { _IsRigaConDescrizioneAggiuntiva_OMAGGIO = value; OnPropertyChanged("IsRigaConDescrizioneAggiuntiva_OMAGGIO"); }
        }

        public bool IsRigaConDescrizioneAggiuntiva_DESCRIZIONE
        {
            get { return _IsRigaConDescrizioneAggiuntiva_DESCRIZIONE; }
            set { _IsRigaConDescrizioneAggiuntiva_DESCRIZIONE = value; OnPropertyChanged("IsRigaConDescrizioneAggiuntiva_DESCRIZIONE"); }
        }

        public bool isIconFotoVisibile
        {
            get { return _isIconFotoVisibile;}
            set { _isIconFotoVisibile = value; OnPropertyChanged("isIconFotoVisibile"); }
        }
        public bool isModalitaCancellazione
        {
            get { return _isModalitaCancellazione;}
            set { _isModalitaCancellazione = value; OnPropertyChanged("isModalitaCancellazione"); }
        }
        public bool isModalitaSelezioneMultipla
        {
            get { return _isModalitaSelezioneMultipla;}
            set { _isModalitaSelezioneMultipla = value; OnPropertyChanged("isModalitaSelezioneMultipla"); }
        }
        public bool isSelezionatoDaSelezioneMultipla
        {
            get { return _isSelezionatoDaSelezioneMultipla;}
            set { _isSelezionatoDaSelezioneMultipla = value; OnPropertyChanged("isSelezionatoDaSelezioneMultipla"); }
        }

        /// <summary>
        /// Setting this flag also writes the same value into isRisultatoValido, whose getter
        /// returns its negation.
        /// </summary>
        public bool isNessunRisultato
        {
            get { return _isNessunRisultato;}
            set { _isNessunRisultato = value; isRisultatoValido = _isNessunRisultato; OnPropertyChanged("isNessunRisultato"); }
        }

        /// <summary>
        /// Same coupling as isNessunRisultato: the value is copied into isRisultatoValido.
        /// </summary>
        public bool isInserireIParametri
        {
            get { return _isInserireIParametri;}
            set { _isInserireIParametri = value; isRisultatoValido = _isInserireIParametri; OnPropertyChanged("isInserireIParametri"); }
        }

        /// <summary>
        /// Same coupling: the value is copied into isRisultatoValido, so the last of the three
        /// flags assigned decides it.
        /// </summary>
        public bool isLoading
        {
            get { return _isLoading;}
            set { _isLoading = value; isRisultatoValido = _isLoading; OnPropertyChanged("isLoading"); }
        }

        /// <summary>
        /// The getter returns the inverse of the stored value. Example: isLoading = true stores
        /// true and isRisultatoValido reads false; a later isLoading = false stores false and it
        /// reads true, whatever isNessunRisultato holds.
        /// </summary>
        public bool isRisultatoValido
        {
            get { return !_isRisultatoValido;}
            set { _isRisultatoValido = value; OnPropertyChanged("isRisultatoValido"); }
        }

        /// <summary>
        /// Assigning a new line notifies only "rigaOrdine"; the derived display properties stay
        /// stale until DataRefresh runs.
        /// </summary>
        public RigaOrdine rigaOrdine
        {
            get { return _rigaOrdine;}
            set { _rigaOrdine = value; OnPropertyChanged("rigaOrdine"); }
        }

        public bool IsRigaPromozionabile
        {
            get { return _IsRigaPromozionabile; }
            set { _IsRigaPromozionabile = value; OnPropertyChanged("IsRigaPromozionabile"); }
        }

        /// <summary>
        /// The setter keeps IsRigaSenzaPromozioneApplicata equal to the negation of this flag, so
        /// both can be bound to opposite controls.
        /// </summary>
        public bool IsRigaConPromozioneApplicata
        {
            get
            {
                return _IsRigaConPromozioneApplicata;
            }
            set
            {
                 _IsRigaConPromozioneApplicata = value;
                IsRigaSenzaPromozioneApplicata = !_IsRigaConPromozioneApplicata;
                OnPropertyChanged("IsRigaConPromozioneApplicata");
            }
        }

        public bool IsRigaSenzaPromozioneApplicata
        {
            get { return _IsRigaSenzaPromozioneApplicata; }
            set { _IsRigaSenzaPromozioneApplicata = value; OnPropertyChanged("IsRigaSenzaPromozioneApplicata"); }
        }

        public bool IsRigaConPromoOmaggio
        {
            get { return _IsRigaConPromoOmaggio; }
            set { _IsRigaConPromoOmaggio = value; OnPropertyChanged("IsRigaConPromoOmaggio"); }
        }

        public bool IsRigaConPromoOmaggioEsterno
        {
            get { return _IsRigaConPromoOmaggioEsterno; }
            set { _IsRigaConPromoOmaggioEsterno = value; OnPropertyChanged("IsRigaConPromoOmaggioEsterno"); }
        }

        public Style stilePromo
        {
            get { return _stilePromo; }
            set { _stilePromo = value; OnPropertyChanged("stilePromo"); }
        }

        public string bVediPromo_Text
        {
            get { return _bVediPromo_Text;}
            set { _bVediPromo_Text = value; OnPropertyChanged("bVediPromo_Text"); }
        }
        public bool isDisponibilitaVisible
        {
            get { return _isDisponibilitaVisible;}
            set { _isDisponibilitaVisible = value; OnPropertyChanged("isDisponibilitaVisible"); }
        }
        public bool isDisponibilitaVisible1
        {
            get { return _isDisponibilitaVisible1; }
            set { _isDisponibilitaVisible1 = value; OnPropertyChanged("isDisponibilitaVisible1"); }
        }
        public bool isSemaforoDisponibilitaVisible
        {
            get { return _isSemaforoDisponibilitaVisible; }
            set { _isSemaforoDisponibilitaVisible = value; OnPropertyChanged("isSemaforoDisponibilitaVisible"); }
        }

        public RigaOrdineModel objItemSelected
        {
            get { return _ItemSelected; }
            set
            {
                _ItemSelected = value;
                OnPropertyChanged("objItemSelected");
            }
        }
        public bool isVisibileMarcaArticolo
        {
            get { return _isVisibileMarcaArticolo;}
            set { _isVisibileMarcaArticolo = value; OnPropertyChanged("isVisibileMarcaArticolo"); }
        }
        public bool isQuantitaVisibile
        {
            get { return _isQuantitaVisibile; }
            set { _isQuantitaVisibile = value; OnPropertyChanged("isQuantitaVisibile"); }
        }
        public bool isMancaPrezVisibile
        {
            get { return _isMancaPrezVisibile; }
            set { _isMancaPrezVisibile = value; OnPropertyChanged("isMancaPrezVisibile"); }
        }
        #endregion

        #region "NON Bindable prop
        /// <summary>
        /// Fills lbMarca from lm. rigaOrdine takes precedence over articoloRidotto; a null brand
        /// code or no matching brand gives an empty label. SingleOrDefault throws if lm holds two
        /// brands with the same code. When lm is null, or both sources are null, lbMarca keeps its
        /// previous value.
        /// </summary>
        public void SetMarca()
        {
            if (lm != null) {
                if (rigaOrdine != null) {
                    if (rigaOrdine.art.CodiceMarca == null)
                    {
                        lbMarca = "";
                        return;
                    }
                    MarcaArticolo m = lm.Where(x => x.Codice.Equals(rigaOrdine.art.CodiceMarca)).SingleOrDefault();
                    if (m != null)
                        lbMarca = m.Descrizione;
                    else
                        lbMarca = "";
                } else if (articoloRidotto != null) {
                    if (articoloRidotto.CodiceMarca == null)
                    {
                        lbMarca = "";
                        return;
                    }
                    MarcaArticolo m = lm.Where(x => x.Codice.Equals(articoloRidotto.CodiceMarca)).SingleOrDefault();
                    if (m != null)
                        lbMarca = m.Descrizione;
                    else
                        lbMarca = "";
                }


            }
        }

        /// <summary>
        /// Shows the brand label and fills it only when IsAbilitataLabelMarcaPerArticolo is set;
        /// when hidden, lbMarca is left as it was.
        /// </summary>
        public void SetMarcaVisibile()
        {

            if (IsAbilitataLabelMarcaPerArticolo)
            {
                isVisibileMarcaArticolo = true;
                SetMarca();
            }
            else
                isVisibileMarcaArticolo = false;
           
        }
        /// <summary>
        /// Derived from isCellaAlternativiAccessori on every read; it has no setter and raises no
        /// notification of its own.
        /// </summary>
        public bool isCellaNormale {
            get { return !(isCellaAlternativiAccessori); }
        }
        public bool isCellaAlternativiAccessori
        {
            get { return _isCellaAlternativiAccessori; }
            set { _isCellaAlternativiAccessori = value; OnPropertyChanged("isCellaAlternativiAccessori"); }
        }

        /// <summary>
        /// Returns the article code of the current line until a value is assigned; assigning null
        /// restores that fallback. The fallback reads rigaOrdine.art, so it needs a line.
        /// </summary>
        public string CodiceArticoloPadreXAlternativiAccessori
        {
            get {
                if (_CodiceArticoloPadreXAlternativiAccessori == null)
                    return this.rigaOrdine.art.Codice;
                else
                    return _CodiceArticoloPadreXAlternativiAccessori; }
            set { _CodiceArticoloPadreXAlternativiAccessori = value; OnPropertyChanged("CodiceArticoloPadreXAlternativiAccessori"); }
        }

        public bool isFirstRow
        {
            get { return _isFirstRow; }
            set { _isFirstRow = value; OnPropertyChanged("isFirstRow"); }
        }

        public bool isLastRow
        {
            get { return _isLastRow; }
            set { _isLastRow = value; OnPropertyChanged("isLastRow"); }
        }

        /// <summary>
        /// Full recompute of the cell. Order matters: Set_quantita and Set_Prezzatura run before
        /// SetOmaggio, because SetOmaggio overwrites the prices, discounts and plus/minus
        /// visibility that they set for gift lines. Assigning enNumeroRiga also rebuilds
        /// lbNumeroRiga.
        /// </summary>
        public void DataRefresh()
        {
            SetMarcaVisibile();
            enNumeroRiga = rigaOrdine.IdRiga.ToString();
            Set_imgSemaforo();
            Set_quantita();
            Set_Prezzatura();
            Set_Promozioni();
            Set_Disponibilita();
            Set_StatoArticolo();
            Set_StylePromo();
            SetOmaggio();
            SetColoreButtonSconti();
            SetListinoVisibile();
        }
        /// <summary>
        /// Lighter recompute used after a quantity change: brand, row number, traffic light,
        /// availability, article state and the promotional-price flag are not touched.
        /// </summary>
        public void ModificaDataRefresh()
        {
            Set_quantita();
            Set_Prezzatura();
            Set_Promozioni();
            Set_StylePromo();
            SetOmaggio();
            SetColoreButtonSconti();
        }
         /// <summary>
         /// Mirrors rigaOrdine.IsPrezzoDaListinoPromozionale into the bindable flag.
         /// </summary>
         public void SetListinoVisibile()
        {
            if (rigaOrdine.IsPrezzoDaListinoPromozionale)
            {
                isPresenteListinoPromozionale = true;
            }
            else
            {
                isPresenteListinoPromozionale = false;
            }
        }
        /// <summary>
        /// Builds the two additional-description texts by concatenating entries by type with no
        /// separator, e.g. two "O" entries "A" and "B" give "AB". Entries of any other type are
        /// ignored. When the line has no descriptions, the texts and flags keep their previous
        /// values. No refresh method calls this; callers invoke it themselves.
        /// </summary>
        public void SetDescrizioneAggiuntiva()
        {
            string    DescrizioneAggiuntivaDESCRIZIONE = "";
            string    DescrizioneAggiuntivaOMAGGIO     = "";

            if (rigaOrdine.IsRigaConDescrizioniAggiuntive && rigaOrdine.DescrizioniAggiuntive != null)
            {

                foreach (var item in rigaOrdine.DescrizioniAggiuntive)
                {
                    if (item.TipoDescrizioneAggiuntiva == "O") //Omaggio
                        DescrizioneAggiuntivaOMAGGIO += item.Descrizione;
                    else if (item.TipoDescrizioneAggiuntiva == "D") //Descrizione
                        DescrizioneAggiuntivaDESCRIZIONE += item.Descrizione;
                }

                DescrizioneAggiuntivaOMAGGIO_text         = DescrizioneAggiuntivaOMAGGIO;
                // Each block is shown only when its concatenated text is non-empty, so a type
                // present with empty descriptions stays hidden.
                IsRigaConDescrizioneAggiuntiva_OMAGGIO    = !String.IsNullOrEmpty(DescrizioneAggiuntivaOMAGGIO);
                
                DescrizioneAggiuntivaDESCRIZIONE_text     = DescrizioneAggiuntivaDESCRIZIONE;
                IsRigaConDescrizioneAggiuntiva_DESCRIZIONE= !String.IsNullOrEmpty(DescrizioneAggiuntivaDESCRIZIONE);
            }
            
            // Captions are set on every call with fixed Italian text, not through TranslateHelper.
            tipoDescrizioneAggiuntivaDESCRIZIONE_text = "Descrizione Aggiuntiva";
            tipoDescrizioneAggiuntivaOMAGGIO_text     = "Motivo dell'omaggio";
        }
        /// <summary>
        /// Adjusts the price area for gift and loan lines. The gift test here uses
        /// rigaOrdine.IsRigaOmaggio, not the isRigaOmaggio property, which asks GestioneDocumento
        /// using the document's causal code. Lines that are neither keep prices and discounts
        /// visible.
        /// </summary>
        public void SetOmaggio()
        {
            isVisibilePrezzoLordo           = !rigaOrdine.IsRigaOmaggio;
            isVisibileSconti                = !rigaOrdine.IsRigaOmaggio;
            isVisibilePrezzoNetto           = true;
            isVisibileOmaggio               = rigaOrdine.IsRigaOmaggio;

            // For a gift line that is not on loan, prices and discounts are taken from
            // PrezzaturaStandard, not the imputed pricing, replacing what Set_Prezzatura wrote.
            if (rigaOrdine.IsRigaOmaggio && !isRigaComodato)
            {
                // Fixed two-decimal format, e.g. 12.5 becomes "12.50" (with a comma in an Italian
                // culture), unlike Set_Prezzatura, which uses the currency's price decimals.
                string format                   = "F" + 2.ToString();
                enPrezzoNetto                   = rigaOrdine.PrezzaturaStandard.PrezzoNettoXVisualizzazione.ToString(format, CultureInfo.CurrentCulture);
                enPrezzoLordo                   = rigaOrdine.PrezzaturaStandard.PrezzoInValuta.ToString(format, CultureInfo.CurrentCulture);

                string enSc1_s                  = "0";
                string enSc2_s                  = "0";
                string enSc3_s                  = "0";
                string enSc4_s                  = "0";
                string enSc5_s                  = "0";
                string enSc6_s                  = "0";

                // A zero discount becomes an empty string and slots 2–6 get a leading space.
                // Example: 10, 0, 5, 0, 0, 0 gives "10", "", " 5", "", "", ""; in btSconto_Text
                // the empty slots still add their separating spaces, giving "10   5" followed by
                // trailing spaces.
                enSc1_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 == 0 ? "" : rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1.ToString();
                enSc2_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2.ToString();
                enSc3_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3.ToString();
                enSc4_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4.ToString();
                enSc5_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5.ToString();
                enSc6_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6.ToString();
                enSc1                           = enSc1_s;
                enSc2                           = enSc2_s;
                enSc3                           = enSc3_s;
                enSc4                           = enSc4_s;
                enSc5                           = enSc5_s;
                enSc6                           = enSc6_s;
                btSconto_Text                   = enSc1_s + " " + enSc2_s + " " + enSc3_s + " " + enSc4_s + " " + enSc5_s + " " + enSc6_s;


                // All plus and minus icons are hidden so a gift line's quantities cannot be
                // changed from the cell.
                isImgPlusVisiblie               = false;
                isImgMinusVisiblie              = false;

                isImgMinusVisiblieReso          = false;
                isImgMinusVisibleNonConforme    = false;
                isImgMinusVisibleGuasto         = false;
            }
            else if (isRigaComodato)
            {
                // A loan line hides every price block, including the net price that the start of
                // the method had just made visible.
                isVisibilePrezzoLordo        = false;
                isVisibileSconti             = false;
                isVisibilePrezzoNetto        = false;
                isVisibileOmaggio            = false;
                
            }
        }

        /// <summary>
        /// Picks the quantity caption and its style from the article's exception state. With an
        /// exception and a non-empty state code, the translated label for that code is shown in
        /// red; otherwise the standard "lbQuantita" label is used. The red style follows only the
        /// flag, even when the code is empty.
        /// </summary>
        public void Set_StatoArticolo()
        {
            bool flg = rigaOrdine.art.IsStatoArticoloEccezione;
            if (flg == true)
            {
                string cod_stato = rigaOrdine.art.GetStatoEccezioneArticolo(null);
                if (!string.IsNullOrEmpty(cod_stato))
                {
                    lbQuantita = TranslateHelper.GetLabel(_IDView, cod_stato);
                }
                else
                    lbQuantita = TranslateHelper.GetLabel(_IDView, "lbQuantita");
            }
            else
                lbQuantita = TranslateHelper.GetLabel(_IDView, "lbQuantita");

            StyleLabelQta = flg == true? StyleHelper.GetStileFromCodice("labelRossaPiccola") : StyleHelper.GetStileFromCodice("labelNera12(T)");         
        }

        /// <summary>
        /// Decides whether the availability number and the traffic light are shown. Each later rule
        /// overwrites isDisponibilitaVisible, so the order of the blocks sets precedence, and the
        /// final block can only hide what the earlier ones showed.
        /// </summary>
        public void Set_Disponibilita()
        {
            isSemaforoDisponibilitaVisible         = ambienteCorrente.ParametriDAL.IsSemaforoDisponibilitaVisibile;
            // Availability as an integer with group separators, e.g. 1234.6 becomes "1,235" in an
            // English culture.
            lbDisponibilita                        = rigaOrdine.Disponibilita.ToString("N0", CultureInfo.CurrentCulture);
            isDisponibilitaVisible1                = ambienteCorrente.ParametriDAL.IsVisibleNumeroInDisponibilita;
            // The starting value equals the global setting; the rules below adjust it.
            isDisponibilitaVisible                 = this.isDisponibilitaVisible1;
            // When the check of ordered quantity against availability is on, an imputed quantity
            // above availability forces the number visible, e.g. 12 ordered with 10 available.
            if (ambienteCorrente.ParametriDAL.IsAbilitatoControlloQtaDisponibileConQtaImputata == true)
            {
                if (rigaOrdine.QuantitaImputata > rigaOrdine.Disponibilita)
                {
                    isDisponibilitaVisible = true;
                }
            }
            // The following four blocks apply only when the number is hidden by default, and each
            // overwrites the previous result. An article that is both new and seasonal ends with
            // the seasonal setting, and any of them can undo the forced visibility set just above.
            if (ambienteCorrente.ParametriDAL.IsVisibleNumeroInDisponibilita == false)
            {
                if (rigaOrdine.art.IsInEsaurimento == true)
                {
                    isDisponibilitaVisible = ambienteCorrente.ParametriDAL.IsVisualizzaDisponibiltaArticoliInEsaurimento;
                }
            }
            if (ambienteCorrente.ParametriDAL.IsVisibleNumeroInDisponibilita == false)
            {
                if (rigaOrdine.art.IsNuovo == true)
                {
                    isDisponibilitaVisible = ambienteCorrente.ParametriDAL.IsVisualizzaDisponibiltaArticoliNuovi;
                }
            }
            if (ambienteCorrente.ParametriDAL.IsVisibleNumeroInDisponibilita == false)
            {
                if (rigaOrdine.art.IsSuPrenotazione == true)
                {
                    // Pre-order articles are the only case where the same setting also governs the
                    // traffic light.
                    isDisponibilitaVisible = ambienteCorrente.ParametriDAL.IsVisualizzaDisponibiltaArticoliInPrenotazione;
                    isSemaforoDisponibilitaVisible = ambienteCorrente.ParametriDAL.IsVisualizzaDisponibiltaArticoliInPrenotazione;
                }
            }
            if (ambienteCorrente.ParametriDAL.IsVisibleNumeroInDisponibilita == false)
            {
                if (rigaOrdine.art.IsStagionale == true)
                {
                    isDisponibilitaVisible = ambienteCorrente.ParametriDAL.IsVisualizzaDisponibiltaArticoliStagionali;
                }
            }

            // When availability is configured as hidden, both flags are ANDed with the cached
            // per-user choice, so this step can hide but never show.
            if (ambienteCorrente.ParametriDAL.isDisponibilitaNascosta == true)
            {
                bool isVisibileDaCache      = GestioneUtility.GetCacheVisualizzaDisponibilitaSuRiga(Ambiente.ambienteCorrente);
                isDisponibilitaVisible      = isDisponibilitaVisible & isVisibileDaCache;
                isSemaforoDisponibilitaVisible = isSemaforoDisponibilitaVisible & isVisibileDaCache;

            }
        }

        /// <summary>
        /// With promotion management on, computes whether the line can take a promotion and
        /// refreshes the applied-promotion display. With it off, only IsRigaPromozionabile is
        /// cleared; the other promotion flags keep their values.
        /// </summary>
        public void Set_Promozioni()
        {
            if (ambienteCorrente.ParametriDAL.IsAbilitataGestionePromozioni)
            {
                bVediPromo_Text = TranslateHelper.GetLabel(_IDView, "bVediPromo_Text");

                bool IsPromoCaricataDaGestioneListino;
                List<String> _codiciPromozioniGestite;
                // Both out values come from the channel configuration and are passed on unchanged
                // to IsPromozionabile.
                GestioneListino.GetInfoXGestionePromozioniXCanale(Ambiente.ambienteCorrente, out IsPromoCaricataDaGestioneListino, out _codiciPromozioniGestite);
                IsRigaPromozionabile = Ambiente.ambienteCorrente.ListinoDAL.IsPromozionabile(TestataOrdineCorrente, rigaOrdine.art, IsPromoCaricataDaGestioneListino, _codiciPromozioniGestite);
                Set_PromozioneApplicata();
            }
            else
                IsRigaPromozionabile = false;
        }

        public string codiceArticoloOmaggio
        {
            get { return _codiceArticoloOmaggio; }
            set { _codiceArticoloOmaggio = value; OnPropertyChanged("codiceArticoloOmaggio"); }
        }

        public string descrizioneArticoloOmaggio
        {
            get { return _descrizioneArticoloOmaggio; }
            set { _descrizioneArticoloOmaggio = value; OnPropertyChanged("descrizioneArticoloOmaggio"); }
        }

        public string lbDisponibilita
        {
            get { return _lbDisponibilita;}
            set { _lbDisponibilita = value; OnPropertyChanged("lbDisponibilita"); }
        }
        public string lbArticoloOmaggio
        {
            get { return _lbArticoloOmaggio;}
            set { _lbArticoloOmaggio = value; OnPropertyChanged("lbArticoloOmaggio"); }
        }
        public string quantitaOmaggio
        {
            get { return _quantitaOmaggio;}
            set { _quantitaOmaggio = value; OnPropertyChanged("quantitaOmaggio"); }
        }
        public string lbMarca
        {
            get {
                return _lbMarca;
            }
            set {
                _lbMarca = value;
                OnPropertyChanged("lbMarca");
            }
        }
        /// <summary>
        /// Fills the applied-promotion and gift display. A promotion counts as applied only when
        /// the promotion code is valued and IdRigaPromozione is not null; otherwise all promotion
        /// and gift flags and texts are reset.
        /// </summary>
        public void Set_PromozioneApplicata()
        {
            if (Utility.IsCodiceValorizzato(rigaOrdine.CodicePromozione))
            {
                if (rigaOrdine.IdRigaPromozione != null)
                {
                    IsRigaConPromozioneApplicata = true;
                    // The promotion row is cached in rigaPromoSelezionata and fetched only when
                    // absent; ApplicaPrezzaturaStandard clears it and ApplicaPromozioneSelezionata
                    // replaces it.
                    if (rigaPromoSelezionata == null)
                        rigaPromoSelezionata = GestioneDocumento.GetRigaPromozioneDaRigaOrdine(ambienteCorrente, TestataOrdineCorrente, rigaOrdine);
                    // These three promotion types are handled as gift-style promotions; every
                    // other type clears the gift fields.
                    if (rigaPromoSelezionata.testata.TipoPromozione == TipoTestataPromozione.OMAGGIO || rigaPromoSelezionata.testata.TipoPromozione == TipoTestataPromozione.BONUS || rigaPromoSelezionata.testata.TipoPromozione == TipoTestataPromozione.OMAGGIO_MERCE)
                    {
                        IsRigaConPromoOmaggio   = true;
                        var articolo_omaggio    = GestioneDocumento.GetArticoloOmaggioFromPromozione(Ambiente.ambienteCorrente, rigaOrdine, rigaPromoSelezionata);
                        // A missing gift article, or one equal to the line's own article, shows no
                        // external gift article. Note that descrizioneArticoloOmaggio is only
                        // cleared here; the else branch writes the description into
                        // lbArticoloOmaggio.
                        if (articolo_omaggio == null || articolo_omaggio.CodiceInterno == rigaOrdine.art.CodiceInterno)
                        {
                            codiceArticoloOmaggio   = "";
                            descrizioneArticoloOmaggio = "";
                            lbArticoloOmaggio        = "";
                            IsRigaConPromoOmaggioEsterno = false;
                        }
                        else
                        {
                            codiceArticoloOmaggio   = articolo_omaggio.Codice;
                            lbArticoloOmaggio       = articolo_omaggio.Descrizione;
                            IsRigaConPromoOmaggioEsterno = true;
                        }
                        Decimal QtaOmaggio = 0;
                        // For a saved line (IdRiga not 0) the gift quantity is read from its child
                        // gift line and stays 0 when there is none; for a new line it is computed
                        // from the promotion.
                        if (rigaOrdine.IdRiga != 0)
                        {
                            var rigaFiglia = GestioneDocumento.GetFigliaOmaggioDaPromozione(ambienteCorrente, TestataOrdineCorrente, rigaOrdine);
                            if (rigaFiglia != null)
                                QtaOmaggio = rigaFiglia.QuantitaImputata;
                        }
                        else
                            QtaOmaggio = GestioneDocumento.GetQuantitaOmaggioXPromozione(ambienteCorrente, rigaOrdine, TestataOrdineCorrente, rigaPromoSelezionata);
                        // Shown through Format1Cifre whatever the article's unit decimals.
                        quantitaOmaggio = Login.BraneLio.Share.Format.Format1Cifre(QtaOmaggio);
                    }
                    else
                    {
                        IsRigaConPromoOmaggio   = false;
                        IsRigaConPromoOmaggioEsterno = false;
                        lbArticoloOmaggio        = "";
                        quantitaOmaggio = "";
                    }

                }
                else
                {
                    IsRigaConPromoOmaggio = false;
                    IsRigaConPromozioneApplicata = false;
                    IsRigaConPromoOmaggioEsterno = false;
                    lbArticoloOmaggio = "";
                    quantitaOmaggio = "";
                }
            }
            else
            {
                IsRigaConPromoOmaggio = false;
                IsRigaConPromozioneApplicata = false;
                IsRigaConPromoOmaggioEsterno = false;
                lbArticoloOmaggio = "";
                quantitaOmaggio = "";


            }


        }
        /// <summary>
        /// The promotion button uses a filled red style while the row is selected for promotions
        /// and a borderless red-text style otherwise.
        /// </summary>
        public void Set_StylePromo()
        {
             var Stylestring = isSelezionataRigaPromozionabile ? "buttonBorderRossoBackgroundRosso(Bianco12B)" : "buttonNoBorder(Rosso12B)";
             stilePromo = StyleHelper.GetStileFromCodice(Stylestring);
        }
        private List<RigaPromozioneCellModel> listaRighePromozioniCellModel
        {
            get { return _listaRighePromozioniCellModel; }
            set { _listaRighePromozioniCellModel = value;OnPropertyChanged("listaRighePromozioniCellModel"); }
        }
        /// <summary>
        /// Reloads the promotion rows for the line's article under the current header, replacing
        /// any earlier list.
        /// </summary>
        public void CaricaListaPromozioni()
        {
            listaPromozioni = GestioneListino.GetListaRighePromozione(ambienteCorrente, TestataOrdineCorrente, rigaOrdine.art, null, false);
        }
        public void SetFoto()
        {
        }

        /// <summary>
        /// Chooses the availability traffic light. Positive availability gives green. Otherwise
        /// red, which becomes yellow when supplier-order rows exist for the article (if that
        /// setting is on) and then blue when the point-of-sale availability is positive (if that
        /// setting is on). Blue is checked last, so it wins over yellow.
        /// </summary>
        public void Set_imgSemaforo()
        {
            string _nameImgBall;
            if (rigaOrdine.Disponibilita > 0)
            {
                _nameImgBall = "ball_green_300.png";
            }
            else
            {
                _nameImgBall = "ball_red_300.png";//rosso
                if (ambienteCorrente.ParametriDAL.IsVisualizzaOrdiniFornitoreArticolo)
                {
                    List<Login.BraneLio.Entity.RigaOrdineFornitoreXarticolo> lr = ambienteCorrente.DocumentoDAL.GetRigheOrdiniFornitoreXArticolo(rigaOrdine.art.CodiceInterno, null, null);
                    // Only the row count decides yellow; a supplier row with quantity 0 still
                    // counts.
                    int total_row = lr.Count();
                    Decimal total_qta = (from o in lr.AsEnumerable() select o.Quantita).Sum();
                    if (total_row > 0)
                        _nameImgBall = "ball_yellow_72.png"; //giallo
                }
                if (ambienteCorrente.ParametriDAL.IsAbilitataGestionePuntiVendita)
                {
                    Decimal disp = GestioneArticolo.GetDisponibilita(ambienteCorrente, rigaOrdine.art.CodiceInterno, null, null, null);
                    if (disp > 0)
                        _nameImgBall = "ball_blu_300.png"; //blu
                }
            }
            imgSemaforo_source          = ImageSource.FromFile(_nameImgBall);
        }

        /// <summary>
        /// Sets quantity texts, entry styles and icon visibility. The final missing-price block
        /// runs last and can override everything set before it.
        /// </summary>
        public void Set_quantita()
        {

            isQuantitaVisibile = true;
            isMancaPrezVisibile = false;

            // Lines managed by packaging cannot be typed into, so their quantity changes only by
            // imballoMinimo steps through the plus and minus handlers.
            isEnQuantitaEnable  = !rigaOrdine.IsGestitoAdImballi;

            isImgPlusVisiblie = !isImgPlusForzatoNonVisiblie;

            if (rigaOrdine.art.IsGestitoAColori || rigaOrdine.art.IsGestitoATaglie)
            {
                // isMancaPrezVisibile was just set to false, so the size/colour icon is shown
                // here; the plus icon is hidden because those articles go through the size/colour
                // flow.
                isImgTagliaColoreVisiblie       = !isMancaPrezVisibile;
                isImgPlusVisiblie               = false;
            }
            else
            {
                isImgPlusVisiblie               = !isImgPlusForzatoNonVisiblie;
                isImgTagliaColoreVisiblie       = false;
            }
            imgMinus_source                     = ImageSource.FromFile("minus_black_128.png");

            // The number format follows the article's unit decimals, e.g. NrDecimaliXUM 2 gives
            // "F2" and 3.5 shows as "3.50".
            string format                       = "F" + rigaOrdine.art.NrDecimaliXUM.ToString();

            enQuantita                          = rigaOrdine.QuantitaImputata.ToString(format, CultureInfo.CurrentCulture);

            // The three extra entries map to line fields as follows: Reso to QuantitaAssegnata,
            // NonConforme to QuantitaInArrivo, Guasto to QuantitaPreparataMaNonSpedita. The plus
            // and minus handlers use the same pairs.
            enQuantitaReso                      = rigaOrdine.QuantitaAssegnata.ToString(format, CultureInfo.CurrentCulture);
            enQuantitaNonConforme               = rigaOrdine.QuantitaInArrivo.ToString(format, CultureInfo.CurrentCulture);
            enQuantitaGuasto                    = rigaOrdine.QuantitaPreparataMaNonSpedita.ToString(format, CultureInfo.CurrentCulture);

            // A positive quantity gets the second style only on platforms other than Android;
            // Android and zero quantities share the grey style. The three blocks below repeat the
            // rule for the other quantities.
            if (rigaOrdine.QuantitaAssegnata > 0)
            {
                if (Device.OS == TargetPlatform.Android)
                    StyleEntryQtaReso               = StyleHelper.GetStileFromCodice("buttonBorderNeroText12Nero(Grigio)");
                else
                    StyleEntryQtaReso               = StyleHelper.GetStileFromCodice("buttonBorderAzzText14NB(T)");
            }
            else
            {
                StyleEntryQtaReso               = StyleHelper.GetStileFromCodice("buttonBorderNeroText12Nero(Grigio)");
            }

            if (rigaOrdine.QuantitaImputata > 0)
            {
                if (Device.OS == TargetPlatform.Android)
                    StyleEntryQta                   = StyleHelper.GetStileFromCodice("buttonBorderNeroText12Nero(Grigio)");
                else
                    StyleEntryQta                   = StyleHelper.GetStileFromCodice("buttonBorderAzzText14NB(T)");
            }
            else
            {
                StyleEntryQta                   = StyleHelper.GetStileFromCodice("buttonBorderNeroText12Nero(Grigio)");
            }

            if (rigaOrdine.QuantitaInArrivo > 0)
            {
                if (Device.OS == TargetPlatform.Android)
                    StyleEntryQtaNonConforme        = StyleHelper.GetStileFromCodice("buttonBorderNeroText12Nero(Grigio)");
                else
                    StyleEntryQtaNonConforme        = StyleHelper.GetStileFromCodice("buttonBorderAzzText14NB(T)");
            }
            else
            {
                StyleEntryQtaNonConforme        = StyleHelper.GetStileFromCodice("buttonBorderNeroText12Nero(Grigio)");
            }

            if (rigaOrdine.QuantitaPreparataMaNonSpedita > 0)
            {
                if (Device.OS == TargetPlatform.Android)
                    StyleEntryQtaGuasto             = StyleHelper.GetStileFromCodice("buttonBorderNeroText12Nero(Grigio)");
                else
                    StyleEntryQtaGuasto             = StyleHelper.GetStileFromCodice("buttonBorderAzzText14NB(T)");
            }
            else
            {
                StyleEntryQtaGuasto             = StyleHelper.GetStileFromCodice("buttonBorderNeroText12Nero(Grigio)");
            }

            // Minus visibility depends on the packaging step and on whether the line is saved; see
            // Set_MinusVisibile.
            Set_MinusVisibile();




            // A line counts as a service line when its article type equals the configured loan
            // article type code.
            bool IsRigaServizio = ambienteCorrente.ParametriDAL.CodiceTipoArticoloComodato == rigaOrdine.art.CodiceTipoArticolo;
            // A zero net price on a line that is not a gift, loan or service line, outside
            // simplified search, locks every quantity control and shows the missing-price label
            // instead of the quantity.
            if (rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0 && !rigaOrdine.IsRigaOmaggio && !isRigaComodato && !IsRigaServizio && !isRicercaSemplificata) {
                isEnQuantitaEnable = false;
                isImgMinusVisiblie = false;
                isImgMinusVisiblieReso = false;
                isImgMinusVisibleNonConforme = false;
                isImgMinusVisibleGuasto = false;
                isImgPlusVisiblie = false;
                isQuantitaVisibile = false;
                isMancaPrezVisibile = true;
                isImgTagliaColoreVisiblie = !isMancaPrezVisibile;
            }
        }

        /// <summary>
        /// Fills discount texts and formatted prices from the imputed pricing. The six discount
        /// entries are made visible without condition.
        /// </summary>
        public void Set_Prezzatura()
        {
            isEnSconto1Visible = true;
            isEnSconto2Visible = true;
            isEnSconto3Visible = true;
            isEnSconto4Visible = true;
            isEnSconto5Visible = true;
            isEnSconto6Visible = true;

            // If both the imputed and the standard discount sets are null, each slot keeps "0" and
            // btSconto_Text becomes "0 0 0 0 0 0".
            string enSc1_s = "0";
            string enSc2_s = "0";
            string enSc3_s = "0";
            string enSc4_s = "0";
            string enSc5_s = "0";
            string enSc6_s = "0";
            // The imputed discounts take precedence; the standard ones are used only when the
            // imputed set is null.
            if (rigaOrdine.PrezzaturaImputata.ScontiORicariche != null)
            {
                enSc1_s                       = rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0 ? "" : rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
                enSc2_s                       = rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0 ? "" : " " + rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();
                enSc3_s                       = rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0 ? "" : " " + rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();
                enSc4_s                       = rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0 ? "" : " " + rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();
                enSc5_s                       = rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0 ? "" : " " + rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();
                enSc6_s                       = rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0 ? "" : " " + rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();
            }
            else
            {
                if (rigaOrdine.PrezzaturaStandard.ScontiORicariche != null)
                {
                    enSc1_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 == 0 ? "" : rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1.ToString();
                    enSc2_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2.ToString();
                    enSc3_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3.ToString();
                    enSc4_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4.ToString();
                    enSc5_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5.ToString();
                    enSc6_s                       = rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 == 0 ? "" : " " + rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6.ToString();
                }
            }
            enSc1 = enSc1_s;
            enSc2 = enSc2_s;
            enSc3 = enSc3_s;
            enSc4 = enSc4_s;
            enSc5 = enSc5_s;
            enSc6 = enSc6_s;

            // Unit prices are formatted with the listing currency's price decimals, e.g. 2
            // decimals gives "F2".
            string formatPrezzo                 = "F" + rigaOrdine.PrezzaturaImputata.ValutaListino.NumeroDecimaliXPrezzo.ToString();
            string formatvalore                 = "F" + rigaOrdine.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore.ToString();

            // Line value is quantity times imputed net price, with two decimals and group
            // separators, e.g. 100 × 12.5 gives "1,250.00" in an English culture and "1.250,00" in
            // an Italian one.
            enValoreRiga                        = (rigaOrdine.QuantitaImputata * rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString("N2", CultureInfo.CurrentCulture);
            enPrezzoLordo                       = rigaOrdine.PrezzaturaImputata.PrezzoInValuta.ToString(formatPrezzo, CultureInfo.CurrentCulture);
            enPrezzoNetto                       = rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(formatPrezzo, CultureInfo.CurrentCulture);
            btSconto_Text                       = enSc1_s + " " + enSc2_s + " " + enSc3_s + " " + enSc4_s + 
                                                  " "+ enSc5_s +  " " + enSc6_s;
        }

        public ImageSource imgSemaforo_source
        {
            get { return _imgSemaforo_source;}
            set { _imgSemaforo_source = value; OnPropertyChanged("imgSemaforo_source"); }
        }

        /// <summary>
        /// A new ImageSource is created from the file on every read.
        /// </summary>
        public ImageSource imgCarrello_source
        {
            get {
                return ImageSource.FromFile("carrello_color_100.png");
            }
        }

        public ImageSource imgDiscount
        {
            get
            {
                return ImageSource.FromFile("discount_orange_512.png");
            }
        }

        public ImageSource imgPlus_source
        {
            get { return _imgPlus_source;}
            set { _imgPlus_source = value; OnPropertyChanged("imgPlus_source"); }
        }
        public ImageSource imgMinus_source
        {
            get { return _imgMinus_source;}
            set { _imgMinus_source = value; OnPropertyChanged("imgMinus_source"); }
        }

        public ImageSource isFotoEsistente
        {
            get { return _isFotoEsistente; }
            set { _isFotoEsistente = value; OnPropertyChanged("isFotoEsistente"); }
        }

        public bool isImgPlusVisiblie
        {
            get { return _isImgPlusVisiblie;}
            set { _isImgPlusVisiblie = value; OnPropertyChanged("isImgPlusVisiblie"); }
        }

        public bool isImgPlusForzatoNonVisiblie
        {
            get { return _isImgPlusForzatoNonVisiblie; }
            set { _isImgPlusForzatoNonVisiblie = value; OnPropertyChanged("isImgPlusForzatoNonVisiblie"); }
        }

        public bool isImgMinusVisiblie
        {
            get { return _isImgMinusVisiblie;}
            set { _isImgMinusVisiblie = value; OnPropertyChanged("isImgMinusVisiblie"); }
        }

        public bool isImgMinusVisiblieReso
        {
            get { return _isImgMinusVisiblieReso;}
            set { _isImgMinusVisiblieReso = value; OnPropertyChanged("isImgMinusVisiblieReso"); }
        }

        public bool isImgMinusVisibleNonConforme
        {
            get { return _isImgMinusVisibleNonConforme; }
            set { _isImgMinusVisibleNonConforme = value; OnPropertyChanged("isImgMinusVisibleNonConforme"); }
        }

        public bool isImgMinusVisibleGuasto
        {
            get { return _isImgMinusVisibleGuasto; }
            set { _isImgMinusVisibleGuasto = value; OnPropertyChanged("isImgMinusVisibleGuasto"); }
        }

        public bool isImgTagliaColoreVisiblie
        {
            get { return _isImgTagliaColoreVisiblie;}
            set { _isImgTagliaColoreVisiblie = value; OnPropertyChanged("isImgTagliaColoreVisiblie"); }
        }
        /// <summary>
        /// The getter ignores the stored field: the photo icon shows for normal cells, and for
        /// alternative/accessory cells only while isSelezionato is true. isSelezionato raises this
        /// property's notification for that reason.
        /// </summary>
        public bool isImgFotoVisibile
        {
            get { return !(isCellaAlternativiAccessori) || isSelezionato; }
            set { _isImgFotoVisibile = value; OnPropertyChanged("isImgFotoVisibile"); }
        }

        public FormattedString formattedTextCodice
        {
            get { return _formattedTextCodice; }
            set { _formattedTextCodice = value; OnPropertyChanged("formattedTextCodice"); }
        }

        /// <summary>
        /// Builds the code text with the filter highlighted in bold black on yellow at size 12; a
        /// null filter is treated as empty. It returns without changes when there is no line or no
        /// code.
        /// </summary>
        public void SetCodiceEvidenziato(String filtro)
        {
            if (rigaOrdine == null || rigaOrdine.art.Codice == null)
                return;
            if (filtro == null) filtro = String.Empty;
            formattedTextCodice = BraneLio.Forms.Utility_view.SetFormattedString(filtro, rigaOrdine.art.Codice, 12, FontAttributes.Bold, Color.Black, Color.Yellow);
        }
        public FormattedString formattedText
        {
            get { return _formattedText; }
            set { _formattedText = value; OnPropertyChanged("formattedText"); }
        }

        /// <summary>
        /// Same highlighting as SetCodiceEvidenziato, applied to the article description.
        /// </summary>
        public void SetTextEvidenziato(String filtro)
        {
            if (rigaOrdine == null || rigaOrdine.art.Descrizione == null)
                return;
            if (filtro == null) filtro = String.Empty;
            formattedText = BraneLio.Forms.Utility_view.SetFormattedString(filtro, rigaOrdine.art.Descrizione, 12, FontAttributes.Bold, Color.Black, Color.Yellow);
        }

        /// <summary>
        /// Size/colour articles never show minus icons. For a saved line a minus icon appears only
        /// when the quantity exceeds one packaging step, so it cannot be lowered below one step;
        /// for a new line any positive quantity shows it. Example with step 6: saved quantity 6
        /// hides it, 12 shows it.
        /// </summary>
        public void Set_MinusVisibile()
        {
            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
            {
                isImgMinusVisiblie              = false;
                isImgMinusVisiblieReso          = false;
                isImgMinusVisibleNonConforme    = false;
                isImgMinusVisibleGuasto         = false;
            }
            else
            {
                Decimal imballoMinimo = this.imballoMinimo;

                if (rigaOrdine.IdRiga != 0)
                {
                    isImgMinusVisiblie              = rigaOrdine.QuantitaImputata <= imballoMinimo ? false : true;
                    isImgMinusVisiblieReso          = rigaOrdine.QuantitaAssegnata <= imballoMinimo ? false : true;
                    isImgMinusVisibleNonConforme    = rigaOrdine.QuantitaInArrivo <= imballoMinimo ? false : true;
                    isImgMinusVisibleGuasto         = rigaOrdine.QuantitaPreparataMaNonSpedita <= imballoMinimo ? false : true;
                }

                else
                {
                    isImgMinusVisiblie              = rigaOrdine.QuantitaImputata <= 0 ? false : true;
                    isImgMinusVisiblieReso          = rigaOrdine.QuantitaAssegnata <= 0 ? false : true;
                    isImgMinusVisibleNonConforme    = rigaOrdine.QuantitaInArrivo <= 0 ? false : true;
                    isImgMinusVisibleGuasto         = rigaOrdine.QuantitaPreparataMaNonSpedita <= 0 ? false : true;
                }
            }

        }
 
        public string enQuantita
        {
            get { return _enQuantita;}
            set { _enQuantita = value; OnPropertyChanged("enQuantita"); }
        }
        public string btSconto_Text
        {
            get { return _btSconto_Text;}
            set { _btSconto_Text = value; OnPropertyChanged("btSconto_Text"); }
        }
        public bool isEnSconto1Visible
        {
            get { return _isEnSconto1Visible;}
            set { _isEnSconto1Visible = value; OnPropertyChanged("isEnSconto1Visible"); }
        }
        public string enSc1
        {
            get { return _enSc1;}
            set { _enSc1 = value; OnPropertyChanged("enSc1"); }
        }
        public bool isEnSconto2Visible
        {
            get { return _isEnSconto2Visible;}
            set { _isEnSconto2Visible = value; OnPropertyChanged("isEnSconto2Visible"); }
        }
        public string enSc2
        {
            get { return _enSc2;}
            set { _enSc2 = value; OnPropertyChanged("enSc2"); }
        }
        public bool isEnSconto3Visible
        {
            get { return _isEnSconto3Visible;}
            set { _isEnSconto3Visible = value; OnPropertyChanged("isEnSconto3Visible"); }
        }
        public string enSc3
        {
            get { return _enSc3;}
            set { _enSc3 = value; OnPropertyChanged("enSc3"); }
        }
        public bool isEnSconto4Visible
        {
            get { return _isEnSconto4Visible;}
            set { _isEnSconto4Visible = value; OnPropertyChanged("isEnSconto4Visible"); }
        }
        public string enSc4
        {
            get { return _enSc4;}
            set { _enSc4 = value; OnPropertyChanged("enSc4"); }
        }
        public bool isEnSconto5Visible
        {
            get { return _isEnSconto5Visible;}
            set { _isEnSconto5Visible = value; OnPropertyChanged("isEnSconto5Visible"); }
        }
        public string enSc5
        {
            get { return _enSc5;}
            set { _enSc5 = value; OnPropertyChanged("enSc5"); }
        }
        public bool isEnSconto6Visible
        {
            get { return _isEnSconto6Visible;}
            set { _isEnSconto6Visible = value; OnPropertyChanged("isEnSconto6Visible"); }
        }
        public string enSc6
        {
            get { return _enSc6;}
            set { _enSc6 = value; OnPropertyChanged("enSc6"); }
        }
        public string enValoreRiga
        {
            get { return _enValoreRiga;}
            set { _enValoreRiga = value; OnPropertyChanged("enValoreRiga"); }
        }
        public string enPrezzoNetto
        {
            get { return _enPrezzoNetto;}
            set { _enPrezzoNetto = value; OnPropertyChanged("enPrezzoNetto"); }
        }
        public string enPrezzoLordo
        {
            get { return _enPrezzoLordo;}
            set { _enPrezzoLordo = value; OnPropertyChanged("enPrezzoLordo"); }
        }
        public bool isEnQuantitaEnable
        {
            get { return _isEnQuantitaEnable;}
            set { _isEnQuantitaEnable = value; OnPropertyChanged("isEnQuantitaEnable"); }
        }
        public string TestataOrdine
        {
            get { return _TestataOrdine;}
            set { _TestataOrdine = value; OnPropertyChanged("TestataOrdine"); }
        }
        public ImageSource foto
        {
            get { return _foto; }
            set { _foto = value; OnPropertyChanged("foto"); }
        }
        /// <summary>
        /// Setting the row number also rebuilds lbNumeroRiga as the translated caption, a space and
        /// the number.
        /// </summary>
        public string enNumeroRiga
        {
            get { return _enNumeroRiga;}
            set {
                _enNumeroRiga = value;
                lbNumeroRiga = TranslateHelper.GetLabel(_IDView, "lbNumeroRiga") + " " + value; 
                OnPropertyChanged("enNumeroRiga"); }
        }
        public string lbNumeroRiga
        {
            get { return _lbNumeroRiga; }
            set { _lbNumeroRiga = value; OnPropertyChanged("lbNumeroRiga"); }
        }

        public string enQuantitaReso
        {
            get { return _enQuantitaReso;}
            set { _enQuantitaReso = value; OnPropertyChanged("enQuantitaReso"); }
        }

        public string enQuantitaNonConforme
        {
            get { return _enQuantitaNonConforme; }
            set { _enQuantitaNonConforme = value; OnPropertyChanged("enQuantitaNonConforme"); }
        }

        public string enQuantitaGuasto
        {
            get { return _enQuantitaGuasto; }
            set { _enQuantitaGuasto = value; OnPropertyChanged("enQuantitaGuasto"); }
        }

        /// <summary>
        /// These caption properties look up their translation on every read and never raise
        /// PropertyChanged.
        /// </summary>
        public string lbPromo
        {
            get
            {
                return TranslateHelper.GetLabel(_IDView, "lbPromo");
            }
        }

        public string lbPrezzoLordo
        {
            get
            {
                return TranslateHelper.GetLabel(_IDView, "lbPrezzoLordo");
            }
        }

        public string lbSconti
        {
            get
            {
                return TranslateHelper.GetLabel(_IDView, "lbSconti");
            }
        }

        public string lbPrezzoNetto
        {
            get
            {
                return TranslateHelper.GetLabel(_IDView, "lbPrezzoNetto");
            }
        }

        public string lbValoreRiga
        {
            get
            {
                return TranslateHelper.GetLabel(_IDView, "lbValoreRiga");
            }
        }

        public string NessunRisultato
        {
            get { return TranslateHelper.GetLabel(_IDView, "NessunRisultato"); }
        }

        public string RicercaInCorso
        {
            get { return TranslateHelper.GetLabel(_IDView, "RicercaInCorso"); }
        }

        public string Omaggio
        {
            get { return TranslateHelper.GetLabel(_IDView, "Omaggio"); }
        }

        public string PromozioneApplicata
        {
            get { return TranslateHelper.GetLabel(_IDView, "PromozioneApplicata"); }
        }

        public string Descrizione
        {
            get { return TranslateHelper.GetLabel(_IDView, "Descrizione"); }
        }
        public string Ricercagliarticoli
        {
            get { return TranslateHelper.GetLabel(_IDView, "Ricercagliarticoli"); }
        }
        public string lbProva
        {
            get { return TranslateHelper.GetLabel(_IDView, "lbProva"); }
        }

        public string lbQuantita
        {
            get { return _lbQuantita; }
            set { _lbQuantita = value; OnPropertyChanged("lbQuantita"); }
        }
        /// <summary>
        /// Auto properties with no notification; TipoGestioneRiga drives isAvvisaSeGiaNelCarrello.
        /// </summary>
        public TipiRigaXRicercaArticoli TipoRigaXRicercaArticoli { get; set; }
        /// <summary>
        /// tipo riga 0 = ricerca articoli 1 = carrello - 2 = dettaglio articolo
        /// </summary>
        public int TipoGestioneRiga { get; set; }
        /// <summary>
        /// True only for article-search rows (TipoGestioneRiga 0); those rows warn about or
        /// redirect lines already in the cart.
        /// </summary>
        public bool isAvvisaSeGiaNelCarrello
        {
            get { return (TipoGestioneRiga == 0); }
        }
        /// <summary>
        /// True when a search row's line is already in the cart, the article is running out and the
        /// setting for that check is on; the plus handlers then refuse a new line (IdRiga 0) with
        /// an alert.
        /// </summary>
        public bool isArtEsaurimentoScortaGiaNelCarrello
        {
            get
            {
                if (rigaOrdine.IsInserted && isAvvisaSeGiaNelCarrello && rigaOrdine.art.IsInEsaurimento && ambienteCorrente.ParametriDAL.IsAbilitatoControlloDispArtEsaurimentoScorta)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Uses isRigaOmaggio, so it needs TestataOrdineCorrente and its PkDocDefinitivo to be set.
        /// </summary>
        public bool isPrezzoZeroNonOmaggio
        {
            get { return !isRigaOmaggio && rigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0; }
        }

        /// <summary>
        /// The gift test is delegated to GestioneDocumento using the document's causal code and the
        /// line's row type, and may differ from rigaOrdine.IsRigaOmaggio used by SetOmaggio.
        /// </summary>
        public bool isRigaOmaggio
        {
            get
            {
                return GestioneDocumento.IsTipoRigaOmaggio(ambienteCorrente, TestataOrdineCorrente.PkDocDefinitivo.CausaleDocumento, rigaOrdine.TipoRiga);
            }
        }

        /// <summary>
        /// Returns false when there is no line or loan management is off; otherwise the row type
        /// decides.
        /// </summary>
        public bool isRigaComodato
        {
            get
            {
                return (rigaOrdine != null ? (ambienteCorrente.ParametriDAL.IsAbilitaGestioneRigaInComodato && GestioneDocumento.IsTipoRigaComodato(ambienteCorrente, rigaOrdine.TipoRiga)) : false);
            }
        }

        public String lbTitle_Text
        {
            get{ return TranslateHelper.GetLabel(_IDView, "Descrizione"); }
        }
        public String TotaleAlternativeAccessori
        {
            get { return _TotaleAlternativeAccessori; }
            set { _TotaleAlternativeAccessori = value; OnPropertyChanged("TotaleAlternativeAccessori"); }
        }
        public String IntestazioneAlternativiAccessori
        {
            get { return _IntestazioneAlternativiAccessori; }
            set { _IntestazioneAlternativiAccessori = value; OnPropertyChanged("IntestazioneAlternativiAccessori"); }
        }
        /// <summary>
        /// Raises isImgFotoVisibile as well, because that getter reads this flag.
        /// </summary>
        public bool isSelezionato
        {
            get { return _isSelezionato; }
            set { _isSelezionato = value; OnPropertyChanged("isImgFotoVisibile"); OnPropertyChanged("isSelezionato"); }
        }

        /// <summary>
        /// Selecting the row reloads listaPromozioni before notifying; deselecting leaves the
        /// loaded list in place.
        /// </summary>
        public bool isSelezionataRigaPromozionabile
        {
            get { return _isSelezionataRigaPromozionabile; }
            set { _isSelezionataRigaPromozionabile = value;
                if (_isSelezionataRigaPromozionabile)
                    CaricaListaPromozioni();
                OnPropertyChanged("isSelezionataRigaPromozionabile"); }
        }
        public Style StyleEntryQta
        {
            get { return _StyleEntryQta; }
            set { _StyleEntryQta = value; OnPropertyChanged("StyleEntryQta"); }
        }
        public Style StyleEntryQtaReso
        {
            get { return _StyleEntryQtaReso; }
            set { _StyleEntryQtaReso = value; OnPropertyChanged("StyleEntryQtaReso"); }
        }
        public Style StyleEntryQtaNonConforme
        {
            get { return _StyleEntryQtaNonConforme; }
            set { _StyleEntryQtaNonConforme = value; OnPropertyChanged("StyleEntryQtaNonConforme"); }
        }

        public Style StyleEntryQtaGuasto
        {
            get { return _StyleEntryQtaGuasto; }
            set { _StyleEntryQtaGuasto = value; OnPropertyChanged("StyleEntryQtaGuasto"); }
        }
        public Style StyleLabelQta
        {
            get { return _StyleLabelQta; }
            set { _StyleLabelQta = value; OnPropertyChanged("StyleLabelQta"); }
        }
        #endregion
        #region "INotifyPropertyChanged - IDisposable"
        /// <summary>
        /// The setter is protected, so only this class and subclasses replace the command built in
        /// the constructor.
        /// </summary>
        public ICommand ButtonCommand { get; protected set; }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local before the null test, so a subscriber removed between test
        /// and call cannot cause a null invocation. Every call site in this class passes the name
        /// explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Applies the same guards as the plus handlers, then acts only when a search row's line is
        /// already in the cart with zero quantity, by asking the responder view to open the
        /// inserted-lines popup. It is async void, so callers cannot await it or observe its
        /// exceptions.
        /// </summary>
        public async void tagliaColoreClicked()
        {
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                if (rigaOrdine.RigaNuovoArticoloRiferimento == null)
                    return;
            }

            if (isArtEsaurimentoScortaGiaNelCarrello && rigaOrdine.IdRiga == 0)
            {
                await MasterContent.GetMasterContent.DisplayAlert(TranslateHelper.GetLabel(_IDView, "Attenzioneimpossibileinserirenelcarrello"), TranslateHelper.GetLabel(_IDView, "Articoloinesaurimentoscortagiainseritonelcarrello"), TranslateHelper.GetLabel(_IDView, "Ok"));
                return;
            }

            if (isPrezzoZeroNonOmaggio)
                return;

            if (rigaOrdine.IsInserted && isAvvisaSeGiaNelCarrello && rigaOrdine.QuantitaImputata == 0)
            {
                Utility_view.GetCurrentResponderView(this.controller).Command(this, "ApriPopUpRigheInserite", null);
            }
        }
        /// <summary>
        /// Adds one packaging step to QuantitaImputata. Guards in order: placeholder without
        /// reference, running-out article already in cart, zero-price non-gift line (loan lines and
        /// simplified search pass), size/colour articles, and in-cart lines with zero quantity,
        /// which open the popup instead. Example: step 6, quantity 12 becomes 18, then validated.
        /// </summary>
        public async void piuCliked()
        {
            // The row is marked selected before any guard, so even a refused click selects it.
            isSelezionato = true;
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                if (rigaOrdine.RigaNuovoArticoloRiferimento == null)
                    return;
            }
            if (isArtEsaurimentoScortaGiaNelCarrello && rigaOrdine.IdRiga == 0)
            {
                await MasterContent.GetMasterContent.DisplayAlert(TranslateHelper.GetLabel(_IDView, "Attenzioneimpossibileinserirenelcarrello"), TranslateHelper.GetLabel(_IDView, "Articoloinesaurimentoscortagiainseritonelcarrello"), TranslateHelper.GetLabel(_IDView, "Ok"));
                return;
            }
            if (!isRigaComodato && (isPrezzoZeroNonOmaggio && !isRicercaSemplificata))
                return;
            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
                return;

            if (rigaOrdine.IsInserted && isAvvisaSeGiaNelCarrello && rigaOrdine.QuantitaImputata == 0)
            {
                Utility_view.GetCurrentResponderView(this.controller).Command(this, "ApriPopUpRigheInserite", null);
                
                return;
            }

            Decimal quantità;
            Decimal imballoMinimo = this.imballoMinimo;
            quantità = rigaOrdine.QuantitaImputata + imballoMinimo;

            // Any non-zero code from the check aborts without changes; the check has already shown
            // its alert when it had one.
            if (controlloQuantitaInserita(quantità) > 0) { return; }
            EseguiModificaQuantita(quantità);
        }


        /// <summary>
        /// Same flow as piuCliked applied to QuantitaAssegnata. Unlike piuCliked, a loan line with
        /// zero price is not exempt here, and the in-cart test still reads QuantitaImputata.
        /// </summary>
        public async void piuClikedReso()
        {
            isSelezionato = true;
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                if (rigaOrdine.RigaNuovoArticoloRiferimento == null)
                    return;
            }
            if (isArtEsaurimentoScortaGiaNelCarrello && rigaOrdine.IdRiga == 0)
            {
                await MasterContent.GetMasterContent.DisplayAlert(TranslateHelper.GetLabel(_IDView, "Attenzioneimpossibileinserirenelcarrello"), TranslateHelper.GetLabel(_IDView, "Articoloinesaurimentoscortagiainseritonelcarrello"), TranslateHelper.GetLabel(_IDView, "Ok"));
                return;
            }
            if (isPrezzoZeroNonOmaggio && !isRicercaSemplificata)  return;
            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori) return;

            if (rigaOrdine.IsInserted && isAvvisaSeGiaNelCarrello && rigaOrdine.QuantitaImputata == 0)
            {
                Utility_view.GetCurrentResponderView(this.controller).Command(this, "ApriPopUpRigheInserite", null);
                return;
            }

            Decimal quantità;
            Decimal imballoMinimo = this.imballoMinimo;
            quantità = rigaOrdine.QuantitaAssegnata + imballoMinimo;

            if (controlloQuantitaInserita(quantità) > 0) { return; }
            EseguiModificaQuantitaReso(quantità);
        }
        /// <summary>
        /// Same flow as piuClikedReso applied to QuantitaInArrivo.
        /// </summary>
        public async void piuNonConformeCliked()
        {
            isSelezionato = true;
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                if (rigaOrdine.RigaNuovoArticoloRiferimento == null)
                    return;
            }
            if (isArtEsaurimentoScortaGiaNelCarrello && rigaOrdine.IdRiga == 0)
            {
                await MasterContent.GetMasterContent.DisplayAlert(TranslateHelper.GetLabel(_IDView, "Attenzioneimpossibileinserirenelcarrello"), TranslateHelper.GetLabel(_IDView, "Articoloinesaurimentoscortagiainseritonelcarrello"), TranslateHelper.GetLabel(_IDView, "Ok"));
                return;
            }
            if (isPrezzoZeroNonOmaggio && !isRicercaSemplificata) return;
            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori) return;

            if (rigaOrdine.IsInserted && isAvvisaSeGiaNelCarrello && rigaOrdine.QuantitaImputata == 0)
            {
                Utility_view.GetCurrentResponderView(this.controller).Command(this, "ApriPopUpRigheInserite", null);
                return;
            }

            Decimal quantità;
            Decimal imballoMinimo = this.imballoMinimo;
            quantità = rigaOrdine.QuantitaInArrivo + imballoMinimo;

            if (controlloQuantitaInserita(quantità) > 0) { return; }
            EseguiModificaQuantitaNonConforme(quantità);
        }
        /// <summary>
        /// Same flow as piuClikedReso applied to QuantitaPreparataMaNonSpedita.
        /// </summary>
        public async void piuGuastoCliked()
        {
            isSelezionato = true;
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                if (rigaOrdine.RigaNuovoArticoloRiferimento == null)
                    return;
            }
            if (isArtEsaurimentoScortaGiaNelCarrello && rigaOrdine.IdRiga == 0)
            {
                await MasterContent.GetMasterContent.DisplayAlert(TranslateHelper.GetLabel(_IDView, "Attenzioneimpossibileinserirenelcarrello"), TranslateHelper.GetLabel(_IDView, "Articoloinesaurimentoscortagiainseritonelcarrello"), TranslateHelper.GetLabel(_IDView, "Ok"));
                return;
            }
            if (isPrezzoZeroNonOmaggio && !isRicercaSemplificata) return;
            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori) return;

            if (rigaOrdine.IsInserted && isAvvisaSeGiaNelCarrello && rigaOrdine.QuantitaImputata == 0)
            {
                Utility_view.GetCurrentResponderView(this.controller).Command(this, "ApriPopUpRigheInserite", null);
                return;
            }

            Decimal quantità;
            Decimal imballoMinimo = this.imballoMinimo;
            quantità = rigaOrdine.QuantitaPreparataMaNonSpedita + imballoMinimo;

            if (controlloQuantitaInserita(quantità) > 0) { return; }
            EseguiModificaQuantitaGuasto(quantità);
        }
      
        async void OnAlertYesNoClicked(object sender, EventArgs e)
        {
            bool answer = await MasterContent.GetMasterContent.DisplayAlert("Question?", "Would you like to play a game", "Yes", "No");
        }

        /// <summary>
        /// Subtracts one packaging step from QuantitaImputata. It returns false when a guard blocks
        /// it or validation fails, and true when the change is applied. For size/colour articles it
        /// returns true without changing anything. It shows no running-out alert and no in-cart
        /// popup.
        /// </summary>
        public bool menoCliked()
        {
            isSelezionato = true;
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                if (rigaOrdine.RigaNuovoArticoloRiferimento == null)
                    return false;
            }

            if (!isRigaComodato && (isPrezzoZeroNonOmaggio  && !isRicercaSemplificata))
                return false;

            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
                return true;

            Decimal quantità;
            Decimal imballoMinimo = this.imballoMinimo;
            // A quantity below one step drops to 0 instead of going negative, e.g. step 6:
            // quantity 4 becomes 0, quantity 10 becomes 4.
            if (rigaOrdine.QuantitaImputata < imballoMinimo) quantità = 0;
            else
                quantità = rigaOrdine.QuantitaImputata - imballoMinimo;

            if (controlloQuantitaInserita(quantità) > 0) { return false; }
            EseguiModificaQuantita(quantità);
            return true;
        }

        /// <summary>
        /// Same flow as menoCliked applied to QuantitaAssegnata, without the loan-line exemption on
        /// the zero-price guard.
        /// </summary>
        public bool menoClikedReso()
        {
            isSelezionato = true;
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                if (rigaOrdine.RigaNuovoArticoloRiferimento == null)
                    return false;
            }

            if (isPrezzoZeroNonOmaggio && !isRicercaSemplificata) return false;

            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori) return true;

            Decimal quantità;
            Decimal imballoMinimo = this.imballoMinimo;

            if (rigaOrdine.QuantitaAssegnata < imballoMinimo) quantità = 0;
            else
                quantità = rigaOrdine.QuantitaAssegnata - imballoMinimo;

            if (controlloQuantitaInserita(quantità) > 0) { return false; }
            EseguiModificaQuantitaReso(quantità);
            return true;
        }

        /// <summary>
        /// Same flow as menoClikedReso applied to QuantitaInArrivo; this handler does not set
        /// isSelezionato.
        /// </summary>
        public bool menoNonConformeCliked()
        {
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                if (rigaOrdine.RigaNuovoArticoloRiferimento == null)
                    return false;
            }

            if (isPrezzoZeroNonOmaggio && !isRicercaSemplificata) return false;

            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori) return true;

            Decimal quantità;
            Decimal imballoMinimo = this.imballoMinimo;

            if (rigaOrdine.QuantitaInArrivo < imballoMinimo) quantità = 0;
            else
                quantità = rigaOrdine.QuantitaInArrivo - imballoMinimo;

            if (controlloQuantitaInserita(quantità) > 0) { return false; }
            EseguiModificaQuantitaNonConforme(quantità);
            return true;
        }

        /// <summary>
        /// Same flow as menoNonConformeCliked applied to QuantitaPreparataMaNonSpedita.
        /// </summary>
        public bool menoGuastoCliked()
        {
            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                if (rigaOrdine.RigaNuovoArticoloRiferimento == null)
                    return false;
            }

            if (isPrezzoZeroNonOmaggio && !isRicercaSemplificata) return false;

            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori) return true;

            Decimal quantità;
            Decimal imballoMinimo = this.imballoMinimo;

            if (rigaOrdine.QuantitaPreparataMaNonSpedita < imballoMinimo) quantità = 0;
            else
                quantità = rigaOrdine.QuantitaPreparataMaNonSpedita - imballoMinimo;

            if (controlloQuantitaInserita(quantità) > 0) { return false; }
            EseguiModificaQuantitaGuasto(quantità);
            return true;
        }

        /// <summary>
        /// Highlights the discount button yellow when any of the six discounts or the list price
        /// differs between standard and imputed pricing; otherwise it uses the grey style. Both
        /// discount sets are dereferenced, so neither may be null here.
        /// </summary>
        public void SetColoreButtonSconti()
        {
            if (rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 ||
               rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 ||
               rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 ||
               rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 ||
               rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 ||
               rigaOrdine.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6 != rigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 ||
               rigaOrdine.PrezzaturaImputata.PrezzoInValuta != rigaOrdine.PrezzaturaStandard.PrezzoInValuta
               )
            {
                StyleBottoneSconto = StyleHelper.GetStileFromCodice("buttonBordoNero(BackgroundGiallo)9");
            }
            else
            {
                StyleBottoneSconto = StyleHelper.GetStileFromCodice("buttonBorderNeroText9Nero(Grigio)");
            }

        }
        /// <summary>
        /// Drops references to the header, article, promotion list, brand list and view. rigaOrdine
        /// and PropertyChanged subscribers are kept; members that read TestataOrdineCorrente or
        /// controller fail after this call.
        /// </summary>
        public void Dispose()
        {
            this.articoloRidotto        = null;
            this.TestataOrdineCorrente  = null;
            this.listaPromozioni        = null;
            this.lm                     = null;
            this.controller             = null;
        }
        #region "NON Bindable prop"

        public string lbPromozione
        {
            get { return TranslateHelper.GetLabel(_IDView, "lbPromozione"); }
        }

        public string lbMancaPrezzatura
        {
            get { return TranslateHelper.GetLabel(_IDView, "lbMancaPrezzatura"); }
        }

        public string lbOmaggio
        {
            get { return TranslateHelper.GetLabel(_IDView, "lbOmaggio"); }
        }

        public string lbElimina
        {
            get { return TranslateHelper.GetLabel(_IDView, "lbElimina"); }
        }

        public string lbInserireIParametriDiRicerca
        {
            get { return TranslateHelper.GetLabel(_IDView, "lbInserireIParametriDiRicerca"); }
        }

        public string lbNessunRisultato
        {
            get { return TranslateHelper.GetLabel(_IDView, "lbNessunRisultato"); }
        }

        public string lbRicercaInCorso
        {
            get { return TranslateHelper.GetLabel(_IDView, "lbRicercaInCorso"); }
        }

        /// <summary>
        /// The remove icon is shown only when running on Windows.
        /// </summary>
        public bool isImgRemoveVisible
        {
            get { return Device.OS == TargetPlatform.Windows;  }
        }
        #endregion
    
        #region "Calcoli"
        /// <summary>
        /// The step used by plus, minus and Set_MinusVisibile: 1 for ordinary lines, the article's
        /// default package quantity for lines managed by packaging.
        /// </summary>
        public Decimal imballoMinimo
        {
            get
            {
                Decimal ImballoMinimo = 1;
                if (rigaOrdine.IsGestitoAdImballi)
                {
                    ImballoMinimo = GestioneArticolo.GetQuantitàImballoDefault(Ambiente.ambienteCorrente, rigaOrdine.art);
                }
                return ImballoMinimo;
            }
        }

        /// <summary>
        /// Validates a proposed quantity. Returns 0 when accepted; 1 when it exceeds availability
        /// with that check on (no alert); 1–4 from the article-state check, with an alert titled by
        /// state; 5 when the line's promotion row is missing or rejects the quantity. Callers treat
        /// any non-zero value as a refusal.
        /// </summary>
        public int controlloQuantitaInserita(decimal qta)
        {
            int TipoErrore = 0;
            if (ambienteCorrente.ParametriDAL.IsAbilitatoControlloQtaDisponibileConQtaImputata == true)
            {
                // Returns at once without an alert, so a plus click beyond availability is ignored
                // silently.
                if (qta > rigaOrdine.Disponibilita) return 1;
            }

            bool Inserimento = true;
            string titolo = "";
            TipoErrore = GestioneDocumento.ControlloQuantitàInseritaxStatoArticolo(rigaOrdine.art, rigaOrdine.Disponibilita, qta);
            if (TipoErrore > 0)
            {
                switch (TipoErrore)
                {
                    case 1:
                        titolo = TranslateHelper.GetLabel(_IDView, "Articoloinesaurimentoscorta");
                        break;
                    case 2:
                        titolo = TranslateHelper.GetLabel(_IDView, "ArticoloNuovo");
                        break;
                    case 3:
                        titolo = TranslateHelper.GetLabel(_IDView, "ArticoloStagionale");
                        break;
                    case 4:
                        titolo = TranslateHelper.GetLabel(_IDView, "ArticoloSuPrenotazione");
                        break;
                }
               
                // The alert is not awaited, so the method returns its code while the dialog is
                // still open.
                MasterContent.GetMasterContent.DisplayAlert(titolo, TranslateHelper.GetLabel(_IDView, "Laquantitainseritaemaggioredelladisponibilita"), TranslateHelper.GetLabel(_IDView, "Ok"));
                Inserimento = false;
            }

            // The promotion check runs only when the state check passed and the line carries a
            // promotion code and a non-zero promotion row id.
            if (Inserimento && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePromozioni && !String.IsNullOrEmpty(rigaOrdine.CodicePromozione) && rigaOrdine.IdRigaPromozione != null && rigaOrdine.IdRigaPromozione != 0)
            {
                if(rigaOrdine.IdRigaPromozione != null)
                {
                    // Loads the promotion list on first need; if it is still null afterwards, the
                    // promotion check is skipped and the earlier result is returned.
                    if (listaPromozioni == null)
                        CaricaListaPromozioni();

                    if (listaPromozioni != null)
                    {
                        // Matches code and row id; SingleOrDefault throws if the list holds two
                        // rows with the same pair.
                        var RigaSelezionata = listaPromozioni.Where(x => x.riga.Codice == rigaOrdine.CodicePromozione && x.riga.IdRiga == rigaOrdine.IdRigaPromozione).SingleOrDefault();
                        if (RigaSelezionata == null)
                        {
                            MasterContent.GetMasterContent.DisplayAlert(TranslateHelper.GetLabel(_IDView, "Attenzione"), TranslateHelper.GetLabel(_IDView, "Lapromozionepresentadelleanomalie"), TranslateHelper.GetLabel(_IDView, "Ok"));
                            return 5;
                        }
                        // The promotion's quantity rule is checked against the proposed quantity,
                        // not the current one.
                        if (Login.BraneLio.BLL.GestioneDocumento.ControllaQuantitàConRigaPromozione(Ambiente.ambienteCorrente, this.TestataOrdineCorrente, RigaSelezionata, rigaOrdine, qta))
                        {
                            Inserimento = true;
                        }
                        else
                        {
                            Inserimento = false;
                            MasterContent.GetMasterContent.DisplayAlert(TranslateHelper.GetLabel(_IDView, "Attenzione"), TranslateHelper.GetLabel(_IDView, "Laquantitainseritanonecompatibileconlapromozioneselezionata"), TranslateHelper.GetLabel(_IDView, "Ok"));
                            TipoErrore = 5;
                        }
                    }
                }
            }
            return TipoErrore;
        }
        /// <summary>
        /// Marks the line modified and stores the new quantity, reprices unless in simplified
        /// search, then runs ModificaDataRefresh so texts, icons and promotion display follow the
        /// new value.
        /// </summary>
        public void EseguiModificaQuantita(decimal qta)
        {
            rigaOrdine.isRigaOrdineModificata = true;
            rigaOrdine.QuantitaImputata = qta;
            if(!isRicercaSemplificata)
                RicalcolaPrezzatura(qta);

            ModificaDataRefresh();
        }
        public void EseguiModificaQuantitaReso(decimal qta)
        {
            rigaOrdine.isRigaOrdineModificata = true;
            rigaOrdine.QuantitaAssegnata = qta;
            // RicalcolaPrezzatura receives the changed returned quantity, not QuantitaImputata;
            // the two methods below do the same with their quantities.
            if (!isRicercaSemplificata)
                RicalcolaPrezzatura(qta);

            ModificaDataRefresh();
        }
        public void EseguiModificaQuantitaNonConforme(decimal qta)
        {
            rigaOrdine.isRigaOrdineModificata = true;
            rigaOrdine.QuantitaInArrivo = qta;
            if (!isRicercaSemplificata)
                RicalcolaPrezzatura(qta);

            ModificaDataRefresh();
        }
        public void EseguiModificaQuantitaGuasto(decimal qta)
        {
            rigaOrdine.isRigaOrdineModificata = true;
            rigaOrdine.QuantitaPreparataMaNonSpedita = qta;
            if (!isRicercaSemplificata)
                RicalcolaPrezzatura(qta);

            ModificaDataRefresh();
        }

        /// <summary>
        /// Removes the line's promotion, clears the cached promotion row and the line's promotion
        /// code and row id, then reprices the current QuantitaImputata with no promotion and runs a
        /// full DataRefresh.
        /// </summary>
        public void ApplicaPrezzaturaStandard()
        {
            Login.BraneLio.BLL.GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this.TestataOrdineCorrente, rigaPromoSelezionata, rigaOrdine);
            rigaPromoSelezionata = null;
            rigaOrdine.CodicePromozione = null;
            rigaOrdine.IdRigaPromozione = null;
            // Pricing is computed at the current time from the header's customer, address,
            // payment, VAT, contract and discount grid; the result becomes the imputed pricing,
            // and PrezzaturaStandard is left as it was.
            var _prezzatura             = Login.BraneLio.BLL.GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, rigaOrdine.art, this.TestataOrdineCorrente.ClienteDoc, this.TestataOrdineCorrente.IndirizzoDoc, this.TestataOrdineCorrente.PagamentoDoc, System.DateTime.Now, rigaOrdine.QuantitaImputata, true, this.TestataOrdineCorrente.IVATestata, TestataOrdineCorrente.ContrattoApplicato, null, this.TestataOrdineCorrente.GrigliaScontiTestata);
            rigaOrdine.PrezzaturaImputata   = _prezzatura;
                // Commission is recomputed here whatever IsAbilitatoCalcoloProvvigioneSuRiga
                // holds, unlike in RicalcolaPrezzatura.
                Boolean IsProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
                rigaOrdine.Provvigione = Login.BraneLio.BLL.GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente.ambienteCorrente, this.TestataOrdineCorrente, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);

            this.DataRefresh();
        }

        public RigaPromozioneXVisualizzazione rigaPromoSelezionata
        {
            get { return _rigaPromoSelezionata; }
            set { _rigaPromoSelezionata = value; OnPropertyChanged("rigaPromoSelezionata"); }
        }


        public Boolean applicaPromozioni_isToggled
        {
            get { return _applicaPromozioni_isToggled; }
            set
            {
                _applicaPromozioni_isToggled = value; OnPropertyChanged("applicaPromozioni_isToggled");
            }
        }

        public Boolean applicaPromozioni_isEnable
        {
            get { return _applicaPromozioni_isEnable; }
            set { _applicaPromozioni_isEnable = value; OnPropertyChanged("applicaPromozioni_isEnable"); }
        }

        /// <summary>
        /// Applies the given promotion only while the toggle is on: the promotion previously cached
        /// on the model is removed first, then the new one is stored and the line is replaced by
        /// the repriced line the helper returns. The parameter shares the property's name, hence
        /// the explicit this.
        /// </summary>
        public void ApplicaPromozioneSelezionata(RigaPromozioneXVisualizzazione rigaPromoSelezionata)
        {
            if (applicaPromozioni_isToggled == true)
            {
                Login.BraneLio.BLL.GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this.TestataOrdineCorrente, this.rigaPromoSelezionata, rigaOrdine);

                this.rigaPromoSelezionata = rigaPromoSelezionata;

                // rigaOrdine is reassigned, so the model from here on works on the object the
                // helper returned.
                rigaOrdine = Login.BraneLio.BLL.GestioneDocumento.GetPrezzaturaRigaOrdineConPromozioneApplicata(Ambiente.ambienteCorrente, this.TestataOrdineCorrente, this.rigaOrdine, this.rigaPromoSelezionata);

                this.DataRefresh();
            }
        }

        public void AttivaDisattivaPromozione()
        {
        }

        /// <summary>
        /// Reprices the line for quantity qta, using the promotion row looked up afresh (the local
        /// shadows the cached property). If the result equals the current standard pricing, only
        /// the standard pricing and, when either commission setting is on, the commission are
        /// updated. Otherwise both standard and imputed pricing are replaced, dropping any imputed
        /// values that differed.
        /// </summary>
        public void RicalcolaPrezzatura(decimal qta)
        {
            var rigaPromoSelezionata    = Login.BraneLio.BLL.GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, this.TestataOrdineCorrente, rigaOrdine);
            var prezzatura              = Login.BraneLio.BLL.GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, rigaOrdine.art, this.TestataOrdineCorrente.ClienteDoc, this.TestataOrdineCorrente.IndirizzoDoc, this.TestataOrdineCorrente.PagamentoDoc, System.DateTime.Now, qta, true, this.TestataOrdineCorrente.IVATestata, TestataOrdineCorrente.ContrattoApplicato, rigaPromoSelezionata, this.TestataOrdineCorrente.GrigliaScontiTestata);
            if (prezzatura.Equals(rigaOrdine.PrezzaturaStandard))
            {
                rigaOrdine.PrezzaturaStandard                   = prezzatura;
                bool IsProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
                // A single | evaluates both settings; commission is recomputed when either is
                // true.
                if ( Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga | IsProvvigioneCalcolataSoloSePresentePromozione)
                    rigaOrdine.Provvigione = Login.BraneLio.BLL.GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente.ambienteCorrente, this.TestataOrdineCorrente, rigaOrdine, IsProvvigioneCalcolataSoloSePresentePromozione);
            }
            else
            {
                rigaOrdine.PrezzaturaStandard = prezzatura;
                // The imputed pricing gets a clone, so later edits to it do not change the
                // standard object.
                rigaOrdine.PrezzaturaImputata = prezzatura.Clone() as Prezzatura;
            }
        }
    }

    #endregion
}

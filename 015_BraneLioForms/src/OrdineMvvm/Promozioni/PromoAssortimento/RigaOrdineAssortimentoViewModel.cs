/*
 * Builds the display state for one order line in an assortment promotion. The constructor reads
 * article, availability and price-list data from the RigaOrdine once, then calls
 * RefreshDatiRigaOrdine. RefreshDatiRigaOrdine recomputes prices, the line value and the
 * visibility of the quantity buttons through notifying setters, so bound views update. Calling it
 * again refreshes only those values; properties set in the constructor stay as first computed. The
 * class never assigns its Command properties itself, and Dispose clears them together with the
 * order line reference.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using System;
using Xamarin.Forms;
using static Login.BraneLio.Ambiente;

namespace BraneLio.Forms.OrdineMvvm.Promozioni.PromoAssortimento
{
    public class RigaOrdineAssortimentoViewModel : ViewModelBase, IDisposable
    {
        #region Variables

        /// <summary>
        /// Backing fields for the properties below; writing them through those setters is what
        /// raises PropertyChanged, and assigning a field directly would leave bindings stale.
        /// </summary>
        private string _prezzoLordo;
        private string _scontiApplicati;
        private string _prezzoNetto;
        private decimal _valoreRiga;
        private bool _isVisibleInfoRigaDaAnagraficaPromo;
        private bool _isDiminuzioneQuantitaVisible;
        private bool _isAumentoQuantitaVisible;
        private bool _isSelected;

        #endregion
        #region properties

        /// <summary>
        /// Plain auto-property: setting it raises no change notification, so a bound view only sees
        /// the value it held when binding was set up.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        #endregion

        #region Proprieta'

        #region public property

        public Command ShowImgArticoloCommand { get; set; }
        public Command ShowArrivoMerceCommand { get; set; }
        public Command DiminuzioneQuantitaCommand { get; set; }
        public Command AumentoQuantitaCommand { get; set; }
        public RigaOrdine RigaOrdine { get; private set; }
        public string MarcaArticolo { get; private set; }
        public bool IsPrezzaturaMancante { get; private set; }
        public bool IsRigaDaAnagraficaPromo { get; private set; }
        public string CodiceFigura { get; private set; }
        public bool IsVisibleMarcaArticolo { get; private set; }
        public string DescrizioniArticolo { get; private set; }
        public string LabelQuantita { get; private set; }
        public bool IsStatoArticoloEccezione { get; private set; }
        public string ImmagineDisponibilita { get; private set; }
        public bool IsSemaforoDisponibilitaVisible { get; private set; }
        public bool IsDisponibilitaVisible { get; private set; }
        public string InfoListino { get; private set; }

        public bool IsListinoStandard { get; private set; }

        public string PrezzoLordo
        {
            get => _prezzoLordo;
            set
            {
                _prezzoLordo = value;
                RaisePropertyChanged(nameof(PrezzoLordo));
            }
        }

        public string ScontiApplicati
        {
            get => _scontiApplicati;
            set
            {
                _scontiApplicati = value;
                RaisePropertyChanged(nameof(ScontiApplicati));
            }
        }

        public string PrezzoNetto
        {
            get => _prezzoNetto;
            set
            {
                _prezzoNetto = value;
                RaisePropertyChanged(nameof(PrezzoNetto));
            }
        }

        public decimal ValoreRiga
        {
            get => _valoreRiga;
            set
            {
                _valoreRiga = value;
                RaisePropertyChanged(nameof(ValoreRiga));
            }
        }

        public bool IsVisibleInfoRigaDaAnagraficaPromo
        {
            get => _isVisibleInfoRigaDaAnagraficaPromo;
            set
            {
                _isVisibleInfoRigaDaAnagraficaPromo = value;
                RaisePropertyChanged(nameof(IsVisibleInfoRigaDaAnagraficaPromo));
            }
        }

        public bool IsDiminuzioneQuantitaVisible
        {
            get => _isDiminuzioneQuantitaVisible;
            set
            {
                _isDiminuzioneQuantitaVisible = value;
                RaisePropertyChanged(nameof(IsDiminuzioneQuantitaVisible));
            }
        }

        public bool IsAumentoQuantitaVisible
        {
            get => _isAumentoQuantitaVisible;
            set
            {
                _isAumentoQuantitaVisible = value;
                RaisePropertyChanged(nameof(IsAumentoQuantitaVisible));
            }
        }
        /// <summary>
        /// Raises notifications only on a real change. It also notifies
        /// IsVisibleIconServiceDisponibilita, which is derived from this flag and has no setter of
        /// its own to signal with.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                    RaisePropertyChanged(nameof(IsVisibleIconServiceDisponibilita));
                }
            }
        }

        /// <summary>
        /// Evaluated on every read: true only when the environment parameter enables balance
        /// refresh and the row is selected.
        /// </summary>
        public bool IsVisibleIconServiceDisponibilita { get => ambienteCorrente.ParametriDAL.IsAbilitatoControlloRefreschSaldi && IsSelected; }

        #endregion

        #endregion

        #region Costruttori

        public RigaOrdineAssortimentoViewModel(RigaOrdine rigaOrdine, string descrizioneMarca, bool isPrezzaturaMancante, bool isRigaDaAnagraficaPromo)
        {
            this.RigaOrdine = rigaOrdine;
            this.MarcaArticolo = descrizioneMarca;
            this.IsPrezzaturaMancante = isPrezzaturaMancante;
            this.IsRigaDaAnagraficaPromo = isRigaDaAnagraficaPromo;

            // An article that is a variant child shows the shared variant reference code instead
            // of its own code.
            this.CodiceFigura = RigaOrdine.art.IsArticoloFiglioVarianti() ? RigaOrdine.art.CodiceRiferimentoXVarianti : RigaOrdine.art.Codice;
            this.IsVisibleMarcaArticolo = ambienteCorrente.ParametriDAL.IsAbilitataLabelMarcaPerArticolo;
            // Besides returning the label, this call sets IsStatoArticoloEccezione.
            this.LabelQuantita = GetLabelQuantitaByStato();
            this.DescrizioniArticolo = GestioneProprietaEstese.GetProprietaEsteseArticolo(ambienteCorrente, RigaOrdine.art, true, true);
            this.ImmagineDisponibilita = GestioneDocumento.GetPathImageSemaforoDisponibilita(ambienteCorrente, RigaOrdine);
            this.IsSemaforoDisponibilitaVisible = GestioneDocumento.IsVisibileSemaforoDisponibilita(ambienteCorrente, RigaOrdine);
            this.IsDisponibilitaVisible = GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(ambienteCorrente, RigaOrdine);
            this.InfoListino = RigaOrdine.PrezzaturaImputata.ListinoUtilizzato.ToString();
            // True when the price list used for the imputed pricing is the same one as in the
            // standard pricing.
            IsListinoStandard = RigaOrdine.PrezzaturaStandard.ListinoUtilizzato == RigaOrdine.PrezzaturaImputata.ListinoUtilizzato;
            // Runs last because it reads RigaOrdine and IsRigaDaAnagraficaPromo, which are
            // assigned above.
            RefreshDatiRigaOrdine();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the current quantity and imputed pricing of RigaOrdine, so it must not be called
        /// after Dispose has set RigaOrdine to null.
        /// </summary>
        public void RefreshDatiRigaOrdine()
        {
            var isImballoMinimo = GestioneDocumento.GetImballoMinimo(ambienteCorrente, RigaOrdine) == RigaOrdine.QuantitaImputata;
            this.PrezzoLordo = RigaOrdine.PrezzaturaImputata.PrezzoInValutaFormatted;
            this.ScontiApplicati = RigaOrdine.PrezzaturaImputata.ScontiORicariche.GrigliaScontiAsString; //SCONTI
            this.PrezzoNetto = RigaOrdine.PrezzaturaImputata.PrezzoNettoFormatted;
            // Example: quantity 3 with a display net price of 2.50 gives a ValoreRiga of 7.50.
            this.ValoreRiga = RigaOrdine.QuantitaImputata * RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
            // This value is used only by the branch for rows that do not come from the promotion
            // registry.
            var isVisibleDiminuzioneQuantita = GestioneDocumento.IsVisibileMeno_CambioQuantita(ambienteCorrente, RigaOrdine, false, true);
            this.IsAumentoQuantitaVisible = GestioneDocumento.IsVisibilePiu_CambioQuantita(ambienteCorrente, RigaOrdine, false);
            // Promotion-registry rows show the info line while the quantity is at or below the
            // minimum pack, and hide the minus button in that state. With a minimum pack of 6, a
            // quantity of 6 shows the info and hides minus. A quantity of 12 hides the info, and
            // minus then depends on IsVisibileMeno_CambioQuantita.
            if (this.IsRigaDaAnagraficaPromo)
            {
                this.IsVisibleInfoRigaDaAnagraficaPromo = RigaOrdine.QuantitaImputata <= GestioneDocumento.GetImballoMinimo(ambienteCorrente, RigaOrdine);
                this.IsDiminuzioneQuantitaVisible = !this.IsVisibleInfoRigaDaAnagraficaPromo && GestioneDocumento.IsVisibileMeno_CambioQuantita(ambienteCorrente, RigaOrdine, false, true);
            }
            else
            {
                // Other rows never show the promotion info, and the minus button follows the
                // general rule directly.
                this.IsVisibleInfoRigaDaAnagraficaPromo = false;
                this.IsDiminuzioneQuantitaVisible = isVisibleDiminuzioneQuantita;
            }
        }

        /// <summary>
        /// Builds a translation key from the prefix "GrigliaArticoliView." and the article's
        /// exception state name. It falls back to the "lbQuantita" key when the article is not in
        /// an exception state or the state string is null or empty.
        /// </summary>
        private string GetLabelQuantitaByStato()
        {
            // Side effect: the property is set here rather than in the constructor, so it is only
            // valid after this method has run.
            this.IsStatoArticoloEccezione = RigaOrdine.art.IsStatoArticoloEccezione;
            if (IsStatoArticoloEccezione)
            {
                var statoEccezione = RigaOrdine.art.GetStatoEccezioneArticolo(null);
                if (!string.IsNullOrEmpty(statoEccezione))
                    return TranslateHelper.GetLabel("GrigliaArticoliView"
                                                    + "."
                                                    + statoEccezione);
                else
                    return TranslateHelper.GetLabel("GrigliaArticoliView"
                                                    + "."
                                                    + "lbQuantita");
            }
            else
                return TranslateHelper.GetLabel("GrigliaArticoliView"
                                                + "."
                                                + "lbQuantita");
        }

        /// <summary>
        /// Drops references to the commands and the order line. Members that read RigaOrdine, such
        /// as RefreshDatiRigaOrdine, must not be used afterwards.
        /// </summary>
        public void Dispose()
        {
            this.ShowImgArticoloCommand = null;
            this.DiminuzioneQuantitaCommand = null;
            this.AumentoQuantitaCommand = null;
            this.RigaOrdine = null;
        }

        #endregion
    }
}

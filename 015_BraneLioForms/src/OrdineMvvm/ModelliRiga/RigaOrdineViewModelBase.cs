/*
 * Wraps one order line (RigaOrdine) for display in a Xamarin.Forms list, turning the line, its
 * article and the current environment's parameters into bindable flags, labels and amounts.
 * Assigning RigaOrdine, which the constructor does first, recomputes pricing through
 * LoadPrezzaturaRigaOrdine and then raises change notifications for the computed visibility
 * properties through LoadVisibilitaDisegnoGrafico. The constructor then fills the variant flags,
 * the quantity label, the note, availability and the extended descriptions. Promotion state stays
 * false until a caller invokes LoadPromozioneRigaOrdine with the order header and the promotion
 * lists. Selection requests go to other views as MessagingCenter messages whose names end with
 * ConversationId, and Dispose drops the command references.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
namespace BraneLio.Forms.OrdineMvvm.ModelliRiga
{
    public class RigaOrdineViewModelBase : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        #region Proprieta private
        /// <summary>
        /// Appended to every MessagingCenter message name this class sends, so only subscribers
        /// listening with the same id receive its selection requests.
        /// </summary>
        public readonly Guid ConversationId;
        /// <summary>
        /// Read only by GetLabelQuantitaByStato, which passes it to the article to pick its
        /// exception state; because it is readonly, the label always reflects the value given at
        /// construction.
        /// </summary>
        private readonly string _codiceOrdinamento = null;
        private RigaOrdine _rigaOrdine = null;
        private bool _isVisibilePrezzatura = true;
        private bool _isVisibilePrezzaturaRigaPadreVarianti = false;
        private bool _isOrdineDireso = false;
        private string _noteDiRiga = null;
        private bool _isStatoArticoloEccezione = false;
        private bool _isUMArticoloDisponibile = false;
        private string _immagineDisponibilita = null;
        private bool _isSemaforoDisponibilitaVisible = false;
        private bool _isDisponibilitaVisible = false;
        private bool _isRigaPromozionabile = false;
        private bool _isVisibleSetPromo = false;
        private bool _isScontoAttivo = false;
        private bool _isPrezzoNettoInserito = false;
        private bool _isPrezzoNettoModificabile = false;
        private bool _isRigaOmaggio = false;
        private decimal _valoreRiga = decimal.Zero;
        private decimal _valoreNettoUnitaPrezzo = decimal.Zero;
        private string _etichettaPrezzoLordo = null;
        private bool _isPrezzaturaPerSingolaTagliaColore = false;
        /// <summary>
        /// Running total over the taglia-colore sub-lines; LoadPrezzaturaRigaOrdine resets it to
        /// zero and rebuilds it on every call.
        /// </summary>
        private decimal _valoreRigaPrezzaturaSingolaTagliaColore = decimal.Zero;
        private bool _isMenoVisible = false;
        private bool _isPiuVisible = false;
        private bool _isSelected = false;
        #endregion
        /// <summary>
        /// Plain auto-property: setting it raises no PropertyChanged, so a view already bound to it
        /// will not see a later change.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// Every step below reads this.RigaOrdine or its art, so both the line and its article must
        /// be non-null; a null article throws a NullReferenceException on the first read.
        /// </summary>
        public RigaOrdineViewModelBase(RigaOrdine rigaOrdine, string descrizioneMarca, bool isOrdineDiReso, string codiceOrdinamento, Guid conversationId)
        {
            // The setter runs LoadPrezzaturaRigaOrdine before the lines below set
            // IsRigaOrdineGestioneTagliaColore and before any promotion load, so on this first
            // pass both of those values still read false.
            this.RigaOrdine = rigaOrdine;
            this.ConversationId = conversationId;
            this.MarcaArticolo = descrizioneMarca;
            this.IsOrdineDireso = isOrdineDiReso;
            this._codiceOrdinamento = codiceOrdinamento;
            this.IsVisibleMarcaArticolo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataLabelMarcaPerArticolo;
            this.IsCodiceDescrizioneEsterneVisible = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoCodiceDescrizioneEsterna;
            this.IsRigaOrdineGestioneTagliaColore = GestioneDocumento.IsVisibileTagliaColore_CambioQuantita(Ambiente.ambienteCorrente, this.RigaOrdine);
            this.IsRigaOrdineGestioneVarianti = GestioneDocumento.IsVisibleVarianti_CambioQuantita(Ambiente.ambienteCorrente, this.RigaOrdine);
            // A parent-variants line needs variant handling enabled for this line and an article
            // that is itself a variants parent. Example: a parent on a normal order shows the
            // parent-variants pricing and hides the normal pricing; on a return order both are
            // hidden.
            this.IsRigaPadreVarianti = this.IsRigaOrdineGestioneVarianti && this.RigaOrdine.art.IsArticoloPadreVarianti();
            this.IsVisibilePrezzaturaRigaPadreVarianti = this.IsRigaPadreVarianti && !this.IsOrdineDireso;
            this.IsVisibilePrezzatura = !this.IsRigaPadreVarianti && !this.IsOrdineDireso;
            // Variant children display CodiceRiferimentoXVarianti and every other article displays
            // its own Codice; for a variants parent the code is hidden altogether by the next
            // line.
            this.CodiceFigura = this.RigaOrdine.art.IsArticoloFiglioVarianti() ? this.RigaOrdine.art.CodiceRiferimentoXVarianti : this.RigaOrdine.art.Codice;
            this.IsVisibleCodiceArticolo = !this.RigaOrdine.art.IsArticoloPadreVarianti();

            // GetLabelQuantitaByStato also sets IsStatoArticoloEccezione as a side effect, so that
            // flag is ready before any binding reads it.
            LabelQuantita = GetLabelQuantitaByStato();
            // Goes through the NoteDiRiga setter rather than the field, so the missing-note error
            // is notified again using the line's real note.
            NoteDiRiga = RigaOrdine.Nota;
            LoadInfoDisponibilitaArticolo();
            LoadDescrizioniEstese();
            // Before opening the multimedia popup, the command asks the owning list to select this
            // cell. A line with IdRiga 0 is selected in the search list by its article code; any
            // other line is selected in the cart by its id.
            ShowImgArticoloCommand = new Command(() =>
            {
                SendSelezionaCella(RigaOrdine.IdRiga == 0);
                PopUpManager.OpenFileMultimedialePopUp(this.RigaOrdine.art, 700, 500);
            });
        }
        #region Proprieta pubbliche

        /// <summary>
        /// Each assignment recomputes pricing, including reassigning the same object. Pricing is
        /// loaded before LoadVisibilitaDisegnoGrafico so that the computed visibility properties
        /// read the new IsPrezzoNettoInserito and per-taglia values when their notifications fire.
        /// </summary>
        public RigaOrdine RigaOrdine
        {
            get
            {
                return _rigaOrdine;
            }
            set
            {
                _rigaOrdine = value;
                RaisePropertyChanged(() => this.RigaOrdine);
                RaisePropertyChanged(() => this.IsVisibleErroreMancanzaNote);
                LoadPrezzaturaRigaOrdine();
                LoadVisibilitaDisegnoGrafico();
            }
        }
        /// <summary>
        /// A computed property raises no notification of its own; the IsSelected setter raises this
        /// one, which also depends on an environment parameter.
        /// </summary>
        public bool IsVisibleIconServiceUltimoOrdinato => GestioneParametri.IsAbilitatoServiceUltimoOrdinato(Ambiente.ambienteCorrente) && IsSelected;
        /// <summary>
        /// Of these commands, only ShowImgArticoloCommand is created in this class. The others stay
        /// null unless assigned from outside it, and Dispose clears them.
        /// </summary>
        public Command ShowImgArticoloCommand { get; set; }
        public Command SetPromoCommand { get; set; }
        public Command ScontiCommand { get; set; }
        public Command MenoCommand { get; set; }
        public Command PiuCommand { get; set; }
        public Command TagliaColoreCommand { get; set; }
        public Command OpenVariantiCommand { get; set; }
        public Command ImballiCommand { get; set; }
        public Command ShowArrivoMerceCommand { get; set; }
        public string MarcaArticolo { get; set; }
        public bool IsVisibleMarcaArticolo { get; private set; }
        public bool IsCodiceDescrizioneEsterneVisible { get; private set; }
        public string LabelQuantita { get; private set; }
        /// <summary>
        /// Only derived classes can set this, and setting it raises nothing. The quantity and
        /// missing-price visibility properties that read it refresh only when
        /// LoadVisibilitaDisegnoGrafico runs afterwards.
        /// </summary>
        public bool IsPrezzaturaMancante { get; protected set; }
        public bool IsRigaOrdineGestioneTagliaColore { get; private set; }
        public bool IsRigaOrdineGestioneVarianti { get; private set; }
        public bool IsRigaPadreVarianti { get; private set; }
        public string CodiceFigura { get; private set; }
        public bool IsVisibleCodiceArticolo { get; private set; }
        public string DescrizioniArticolo { get; protected set; }
        public bool IsVisibilePrezzatura
        {
            get
            {
                return _isVisibilePrezzatura;
            }
            set
            {
                _isVisibilePrezzatura = value;
                RaisePropertyChanged(() => this.IsVisibilePrezzatura);
            }
        }
        public bool IsVisibilePrezzaturaRigaPadreVarianti
        {
            get
            {
                return _isVisibilePrezzaturaRigaPadreVarianti;
            }
            set
            {
                _isVisibilePrezzaturaRigaPadreVarianti = value;
                RaisePropertyChanged(() => this.IsVisibilePrezzaturaRigaPadreVarianti);
            }
        }
        public bool IsOrdineDireso
        {
            get
            {
                return _isOrdineDireso;
            }
            set
            {
                _isOrdineDireso = value;
                RaisePropertyChanged(() => this.IsOrdineDireso);
            }
        }
        public string NoteDiRiga
        {
            get
            {
                return _noteDiRiga;
            }
            set
            {
                _noteDiRiga = value;
                RaisePropertyChanged(() => this.NoteDiRiga);
                RaisePropertyChanged(() => this.IsVisibleErroreMancanzaNote);
            }
        }
        public bool IsStatoArticoloEccezione
        {
            get
            {
                return _isStatoArticoloEccezione;
            }
            set
            {
                _isStatoArticoloEccezione = value;
                RaisePropertyChanged(() => this.IsStatoArticoloEccezione);
            }
        }
        #endregion
        #region Metodi protetti virtuali
        /// <summary>
        /// The constructor calls this virtual method, so an override runs before the derived
        /// constructor body, while the derived class's own fields are still unassigned.
        /// DescrizioniArticolo raises no notification, so bindings see whatever is stored here at
        /// construction.
        /// </summary>
        protected virtual void LoadDescrizioniEstese()
        {
            this.DescrizioniArticolo = GestioneProprietaEstese.GetProprietaEsteseArticolo(Ambiente.ambienteCorrente, this.RigaOrdine.art, true, true);
        }
        #endregion
        #region Proprieta pubbliche
        public bool IsUMArticoloDisponibile
        {
            get
            {
                return _isUMArticoloDisponibile;
            }
            set
            {
                _isUMArticoloDisponibile = value;
                RaisePropertyChanged(() => this.IsUMArticoloDisponibile);
            }
        }
        public string ImmagineDisponibilita
        {
            get
            {
                return _immagineDisponibilita;
            }
            set
            {
                _immagineDisponibilita = value;
                RaisePropertyChanged(() => this.ImmagineDisponibilita);
            }
        }
        public bool IsSemaforoDisponibilitaVisible
        {
            get
            {
                return _isSemaforoDisponibilitaVisible;
            }
            set
            {
                _isSemaforoDisponibilitaVisible = value;
                RaisePropertyChanged(() => this.IsSemaforoDisponibilitaVisible);
            }
        }
        public bool IsDisponibilitaVisible
        {
            get
            {
                return _isDisponibilitaVisible;
            }
            set
            {
                _isDisponibilitaVisible = value;
                RaisePropertyChanged(() => this.IsDisponibilitaVisible);
            }
        }
        /// <summary>
        /// Shown only when the environment enables saldi refresh, the article is not a variants
        /// parent, and the row is selected; the IsSelected setter raises its change.
        /// </summary>
        public bool IsVisibleIconServiceDisponibilita => Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoControlloRefreschSaldi && !this.RigaOrdine.art.IsArticoloPadreVarianti() && IsSelected;
        /// <summary>
        /// IsUMArticoloDisponibile is assigned first because the last two lines read it. Both the
        /// semaphore and the availability text stay hidden for any article whose unit of measure is
        /// not set, whatever the other checks return.
        /// </summary>
        public void LoadInfoDisponibilitaArticolo()
        {
            IsUMArticoloDisponibile = Login.BraneLio.Entity.Utility.IsCodiceValorizzato(this.RigaOrdine.art.UM);
            ImmagineDisponibilita = GestioneDocumento.GetPathImageSemaforoDisponibilita(Ambiente.ambienteCorrente, this.RigaOrdine);
            IsSemaforoDisponibilitaVisible = GestioneDocumento.IsVisibileSemaforoDisponibilita(ambiente: Ambiente.ambienteCorrente, rigaOrdine: this.RigaOrdine) && this.IsUMArticoloDisponibile;
            IsDisponibilitaVisible = GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(ambiente: Ambiente.ambienteCorrente, rigaOrdine: this.RigaOrdine) && this.IsUMArticoloDisponibile;
        }
        public bool IsRigaPromozionabile
        {
            get
            {
                return _isRigaPromozionabile;
            }
            set
            {
                _isRigaPromozionabile = value;
                RaisePropertyChanged(() => this.IsRigaPromozionabile);
            }
        }
        public bool IsVisibleSetPromo
        {
            get
            {
                return _isVisibleSetPromo;
            }
            set
            {
                _isVisibleSetPromo = value;
                RaisePropertyChanged(() => this.IsVisibleSetPromo);
            }
        }
        /// <summary>
        /// The promotion list is reduced to its codes, and a null list passes null. On a return
        /// order the &amp;&amp; short-circuits, so the promotion check is not even called and the
        /// line is never promotable. The set-promo button then uses the same rule as
        /// LoadPrezzaturaRigaOrdine. Example: IsRigaOmaggio true with IsRigaComodato false hides
        /// the button even when the line is promotable.
        /// </summary>
        public virtual void LoadPromozioneRigaOrdine(TestataOrdine testataOrdine, List<TestataPromozioneRidotta> promozioniDisponibili,
                List<string> articoliInPromozioneDisponibili)
        {
            var promoCodice = promozioniDisponibili != null ? promozioniDisponibili.Select(i => i.CodicePromozione).ToList() : null;
            IsRigaPromozionabile = !this.IsOrdineDireso && GestioneDocumento.IsRigaOrdinePromozionabileRicerca(ambiente: Ambiente.ambienteCorrente, testataOrdine: testataOrdine,
            rigaOrdine: this.RigaOrdine, promozioniDisponibili: promoCodice, articoliInPromozioneDisponibili: articoliInPromozioneDisponibili, IsSoloArticoliTagliaEColoreOArticoliPadri: false);
            IsVisibleSetPromo = (!this.RigaOrdine.IsRigaOmaggio || (this.RigaOrdine.IsRigaOmaggio && this.RigaOrdine.IsRigaComodato)) && this.IsRigaPromozionabile;
        }
        public bool IsScontoAttivo
        {
            get
            {
                return _isScontoAttivo;
            }
            set
            {
                _isScontoAttivo = value;
                RaisePropertyChanged(() => this.IsScontoAttivo);
            }
        }
        public bool IsPrezzoNettoInserito
        {
            get
            {
                return _isPrezzoNettoInserito;
            }
            set
            {
                _isPrezzoNettoInserito = value;
                RaisePropertyChanged(() => this.IsPrezzoNettoInserito);
            }
        }
        public bool IsPrezzoNettoModificabile
        {
            get
            {
                return _isPrezzoNettoModificabile;
            }
            set
            {
                _isPrezzoNettoModificabile = value;
                RaisePropertyChanged(() => this.IsPrezzoNettoModificabile);
            }
        }
        public bool IsRigaOmaggio
        {
            get
            {
                return _isRigaOmaggio;
            }
            set
            {
                _isRigaOmaggio = value;
                RaisePropertyChanged(() => this.IsRigaOmaggio);
            }
        }
        public decimal ValoreRiga
        {
            get
            {
                return _valoreRiga;
            }
            set
            {
                _valoreRiga = value;
                RaisePropertyChanged(() => this.ValoreRiga);
            }
        }
        public decimal ValoreNettoUnitaPrezzo
        {
            get
            {
                return _valoreNettoUnitaPrezzo;
            }
            set
            {
                _valoreNettoUnitaPrezzo = value;
                RaisePropertyChanged(() => this.ValoreNettoUnitaPrezzo);
            }
        }
        public string EtichettaPrezzoLordo
        {
            get
            {
                return _etichettaPrezzoLordo;
            }
            set
            {
                _etichettaPrezzoLordo = value;
                RaisePropertyChanged(() => this.EtichettaPrezzoLordo);
            }
        }
        public bool IsPrezzaturaPerSingolaTagliaColore
        {
            get
            {
                return _isPrezzaturaPerSingolaTagliaColore;
            }
            set
            {
                _isPrezzaturaPerSingolaTagliaColore = value;
                RaisePropertyChanged(() => this.IsPrezzaturaPerSingolaTagliaColore);
            }
        }
        public decimal ValoreRigaPrezzaturaSingolaTagliaColore
        {
            get
            {
                return _valoreRigaPrezzaturaSingolaTagliaColore;
            }
            set
            {
                _valoreRigaPrezzaturaSingolaTagliaColore = value;
                RaisePropertyChanged(() => this.ValoreRigaPrezzaturaSingolaTagliaColore);
            }
        }
        public bool IsMenoVisible
        {
            get
            {
                return _isMenoVisible;
            }
            set
            {
                _isMenoVisible = value;
                RaisePropertyChanged(() => this.IsMenoVisible);
            }
        }
        public bool IsPiuVisible
        {
            get
            {
                return _isPiuVisible;
            }
            set
            {
                _isPiuVisible = value;
                RaisePropertyChanged(() => this.IsPiuVisible);
            }
        }
        /// <summary>
        /// Rebuilds every pricing property from the line's PrezzaturaImputata, and each assignment
        /// raises its own notification. IsVisibleSetPromo reuses the last IsRigaPromozionabile, so
        /// it stays false until LoadPromozioneRigaOrdine has run at least once.
        /// </summary>
        public void LoadPrezzaturaRigaOrdine()
        {
            IsVisibleSetPromo = (!RigaOrdine.IsRigaOmaggio || (this.RigaOrdine.IsRigaOmaggio && this.RigaOrdine.IsRigaComodato)) && this.IsRigaPromozionabile;
            IsScontoAttivo = GestioneDocumento.IsScontoApplicatoDaRigaOrdine(this.RigaOrdine);
            // A net price counts as entered when it is forced, or when it is a plain net price and
            // the parameter blocking discounts on net prices is on. Being editable requires the
            // forced case plus its own parameter.
            IsPrezzoNettoInserito = ((RigaOrdine.PrezzaturaImputata.IsPrezzoNetto && Ambiente.ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine)
                    || RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato);
            IsPrezzoNettoModificabile = Ambiente.ambienteCorrente.ParametriDAL.IsPrezzoNettoModificabile && RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato;
            IsRigaOmaggio = !RigaOrdine.IsRigaComodato && RigaOrdine.IsRigaOmaggio;
            // Line total is quantity times the display net price. Example: 3 × 2.50 = 7.50.
            ValoreRiga = RigaOrdine.QuantitaImputata * RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
            // Net price for one pricing unit. Example: QtaMoltiplicatorePrezzo 100 × 0.12 = 12.00.
            ValoreNettoUnitaPrezzo = RigaOrdine.PrezzaturaImputata.QtaMoltiplicatorePrezzo * RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
            // Through string interpolation, a null ListinoUtilizzato yields an empty label rather
            // than null.
            EtichettaPrezzoLordo = GestioneParametri.IsVisualizzaListinoSuEtichettaLordo(ambiente: Ambiente.ambienteCorrente)
                ? $"{RigaOrdine.PrezzaturaImputata.ListinoUtilizzato}" : TranslateHelper.GetLabel("RigaOrdineRicerca.PrezzoLordo");
            IsMenoVisible = GestioneDocumento.IsVisibileMeno_CambioQuantita(ambiente: Ambiente.ambienteCorrente,
                rigaOrdine: this.RigaOrdine);
            IsPiuVisible = GestioneDocumento.IsVisibilePiu_CambioQuantita(ambiente: Ambiente.ambienteCorrente, rigaOrdine: this.RigaOrdine);
            // Per-taglia-colore pricing is switched on in either of two ways: directly, when the
            // parameter is on and the line uses taglia-colore handling, or by the fallback below.
            IsPrezzaturaPerSingolaTagliaColore = Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaSuSingolaTagliaOColore && IsRigaOrdineGestioneTagliaColore;
            if (!IsPrezzaturaPerSingolaTagliaColore && this.RigaOrdine.listaRigheTagliaColore != null)
            {
                IsPrezzaturaPerSingolaTagliaColore = Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore
                    && this.RigaOrdine.listaRigheTagliaColore.Any(i => i.PrezzaturaImputata.PrezzoNettoXVisualizzazione != RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione);
            }
            // The reset is required because this method runs on every RigaOrdine assignment and
            // the loop adds with +=; without it, totals would accumulate across calls.
            this.ValoreRigaPrezzaturaSingolaTagliaColore = decimal.Zero;
            if (IsPrezzaturaPerSingolaTagliaColore && this.RigaOrdine.listaRigheTagliaColore != null)
            {
                // Each += goes through the setter, so PropertyChanged fires once per sub-line.
                // Example: 2 × 10.00 plus 1 × 12.00 gives 32.00. The total stays zero when the
                // flag is off or the list is null.
                this.RigaOrdine.listaRigheTagliaColore.ForEach(item =>
                {
                    this.ValoreRigaPrezzaturaSingolaTagliaColore += (item.QuantitaImputata * item.PrezzaturaImputata.PrezzoNettoXVisualizzazione);
                });
            }
        }
        /// <summary>
        /// These computed properties are evaluated on each read, with no caching; bindings re-read
        /// them only when LoadVisibilitaDisegnoGrafico raises their names. Gross price and
        /// discounts are hidden for entered net prices, per-taglia pricing, IsRigaOmaggio,
        /// IsRigaComodato or articles used for coding new ones. The label variants are also hidden
        /// for promotional-list prices.
        /// </summary>
        public bool IsPrezzoLordoVisible => !IsPrezzoNettoInserito && !IsPrezzaturaPerSingolaTagliaColore && !this.RigaOrdine.IsRigaOmaggio
            && !this.RigaOrdine.IsRigaComodato && !RigaOrdine.art.IsUsatoXCodificaNuoviArticoli;
        public bool IsEtichettaPrezzoLordoVisible => !IsPrezzoNettoInserito && !IsPrezzaturaPerSingolaTagliaColore && !this.RigaOrdine.IsRigaOmaggio
            && !this.RigaOrdine.IsRigaComodato && !this.RigaOrdine.IsPrezzoDaListinoPromozionale && !RigaOrdine.art.IsUsatoXCodificaNuoviArticoli;
        public bool IsScontiVisible => !IsPrezzoNettoInserito && !IsPrezzaturaPerSingolaTagliaColore && !this.RigaOrdine.IsRigaOmaggio
            && !this.RigaOrdine.IsRigaComodato && !RigaOrdine.art.IsUsatoXCodificaNuoviArticoli;
        public bool IsEtichettaScontiVisible => !IsPrezzoNettoInserito && !IsPrezzaturaPerSingolaTagliaColore && !this.RigaOrdine.IsRigaOmaggio
            && !this.RigaOrdine.IsRigaComodato && !this.RigaOrdine.IsPrezzoDaListinoPromozionale && !RigaOrdine.art.IsUsatoXCodificaNuoviArticoli;
        public bool IsPrezzoNettoVisible => !IsPrezzaturaPerSingolaTagliaColore && (!this.RigaOrdine.IsRigaOmaggio || (this.RigaOrdine.IsRigaOmaggio && this.RigaOrdine.IsRigaComodato));
        /// <summary>
        /// This property and IsValoreRigaSingolaTCVisible share every condition except
        /// IsPrezzaturaPerSingolaTagliaColore, which one negates, so at most one of the two total
        /// displays is visible at a time.
        /// </summary>
        public bool IsValoreRigaVisible => !IsPrezzaturaPerSingolaTagliaColore && (!this.RigaOrdine.IsRigaOmaggio || (this.RigaOrdine.IsRigaOmaggio && this.RigaOrdine.IsRigaComodato))
            && !RigaOrdine.art.IsEsclusoDaRicerca;
        public bool IsValoreRigaSingolaTCVisible => IsPrezzaturaPerSingolaTagliaColore && (!this.RigaOrdine.IsRigaOmaggio || (this.RigaOrdine.IsRigaOmaggio && this.RigaOrdine.IsRigaComodato))
            && !RigaOrdine.art.IsEsclusoDaRicerca;
        public bool IsPrezzoDaListinoPromo => this.RigaOrdine.IsPrezzoDaListinoPromozionale && (!this.RigaOrdine.IsRigaOmaggio || (this.RigaOrdine.IsRigaOmaggio && this.RigaOrdine.IsRigaComodato));
        /// <summary>
        /// Each quantity button needs its flag from LoadPrezzaturaRigaOrdine, an existing price, an
        /// article not excluded from search, and an article not used for coding new ones.
        /// </summary>
        public bool IsDiminuzioneQuantitaVisible => this.IsMenoVisible && !this.IsPrezzaturaMancante && !RigaOrdine.art.IsEsclusoDaRicerca && !RigaOrdine.art.IsUsatoXCodificaNuoviArticoli;
        public bool IsAumentoQuantitaVisible => this.IsPiuVisible && !this.IsPrezzaturaMancante && !RigaOrdine.art.IsEsclusoDaRicerca && !RigaOrdine.art.IsUsatoXCodificaNuoviArticoli;
        public bool IsGestioneQuantitaTCVisible => IsRigaOrdineGestioneTagliaColore && !this.IsPrezzaturaMancante && !RigaOrdine.art.IsEsclusoDaRicerca && !RigaOrdine.art.IsUsatoXCodificaNuoviArticoli;
        /// <summary>
        /// Quantity is shown for non-excluded articles that have a price; an article used for
        /// coding new ones shows it even when its price is missing.
        /// </summary>
        public bool IsQuantitaImputataVisible => (!RigaOrdine.art.IsEsclusoDaRicerca) && (!IsPrezzaturaMancante || RigaOrdine.art.IsUsatoXCodificaNuoviArticoli);
        public bool IsLabelPrezzaturaMancanteVisible => this.IsPrezzaturaMancante && !RigaOrdine.art.IsEsclusoDaRicerca;
        public bool IsVisibleRiferimentoOmaggioLateralView => this.RigaOrdine.IsRigaOmaggio && !RigaOrdine.IsRigaComodato;
        /// <summary>
        /// Only raises names; it computes nothing. It covers the computed properties above, except
        /// the two service-icon properties, which IsSelected notifies. Run it again after changing
        /// IsPrezzaturaMancante or anything these properties read.
        /// </summary>
        public void LoadVisibilitaDisegnoGrafico()
        {
            RaisePropertyChanged(() => this.IsPrezzoLordoVisible);
            RaisePropertyChanged(() => this.IsEtichettaPrezzoLordoVisible);
            RaisePropertyChanged(() => this.IsScontiVisible);

            RaisePropertyChanged(() => this.IsEtichettaScontiVisible);
            RaisePropertyChanged(() => this.IsPrezzoNettoVisible);
            RaisePropertyChanged(() => this.IsValoreRigaVisible);

            RaisePropertyChanged(() => this.IsValoreRigaSingolaTCVisible);
            RaisePropertyChanged(() => this.IsPrezzoDaListinoPromo);
            RaisePropertyChanged(() => this.IsDiminuzioneQuantitaVisible);

            RaisePropertyChanged(() => this.IsAumentoQuantitaVisible);
            RaisePropertyChanged(() => this.IsGestioneQuantitaTCVisible);
            RaisePropertyChanged(() => this.IsQuantitaImputataVisible);

            RaisePropertyChanged(() => this.IsLabelPrezzaturaMancanteVisible);
            RaisePropertyChanged(() => this.IsVisibleRiferimentoOmaggioLateralView);
        }
        #endregion
        #region Proprieta pubbliche
        public bool IsRigaPrincipalePerAlternativiAccessori { get; set; }
        /// <summary>
        /// The equality guard means setting the same value raises nothing; a real change also
        /// notifies the two icon properties computed from selection.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => this.IsSelected);
                    RaisePropertyChanged(() => this.IsVisibleIconServiceDisponibilita);
                    RaisePropertyChanged(() => this.IsVisibleIconServiceUltimoOrdinato);
                }
            }
        }
        #endregion
        #region Methodi private
        /// <summary>
        /// Returns an empty string unless the article is in an exception state and reports a
        /// non-empty state text; in that case it returns the translated label stored under
        /// "RigaOrdineBase." followed by that text.
        /// </summary>
        private string GetLabelQuantitaByStato()
        {
            IsStatoArticoloEccezione = this.RigaOrdine.art.IsStatoArticoloEccezione;
            var toReturn = "";
            if (IsStatoArticoloEccezione)
            {
                var statoStr = this.RigaOrdine.art.GetStatoEccezioneArticolo(this._codiceOrdinamento);
                if (!string.IsNullOrEmpty(statoStr))
                {
                    toReturn = TranslateHelper.GetLabel("RigaOrdineBase." + statoStr);
                }
                else
                {
                    toReturn = string.Empty;
                }

            }
            else
            {
                toReturn = string.Empty;
            }
            return toReturn;
        }
        #endregion
        #region Metodi protetti da classi derivate
        /// <summary>
        /// The message sender is a string, either the article's CodiceInterno or the line id
        /// converted with ToString(). A subscriber must therefore register for string senders under
        /// the matching name and ConversationId.
        /// </summary>
        protected void SendSelezionaCella(bool isSelezionaInRicerca)
        {
            if (isSelezionaInRicerca)
            {
                MessagingCenter.Send(RigaOrdine.art.CodiceInterno, $"SelectCellaRicerca_{ConversationId}");
            }
            else
            {
                MessagingCenter.Send(RigaOrdine.IdRiga.ToString(), $"SelectCellaCarrello_{ConversationId}");
            }            
        }
        #endregion
        #region Proprieta pubbliche da classi derivate
        /// <summary>
        /// On a return order, this error shows until the line has additional descriptions or a
        /// non-empty note.
        /// </summary>
        public bool IsVisibleErroreMancanzaNote => this.IsOrdineDireso && !this.RigaOrdine.IsRigaConDescrizioniAggiuntive && string.IsNullOrEmpty(this.NoteDiRiga);
        /// <summary>
        /// Reads RigaOrdine.Nota rather than NoteDiRiga, and nothing here raises its change, so it
        /// follows the entity's note and is refreshed only when a binding reads it again.
        /// </summary>
        public bool IsNotaResoInserita => this.IsOrdineDireso && (this.RigaOrdine.IsRigaConDescrizioniAggiuntive || !string.IsNullOrEmpty(this.RigaOrdine.Nota));
        #endregion
        /// <summary>
        /// Only drops references, namely the listed commands and DescrizioniArticolo; RigaOrdine is
        /// left in place. Because the method is virtual, derived classes can extend it.
        /// </summary>
        public virtual void Dispose()
        {
            this.ShowImgArticoloCommand = null;
            this.SetPromoCommand = null;
            this.ScontiCommand = null;
            this.MenoCommand = null;
            this.PiuCommand = null;
            this.TagliaColoreCommand = null;
            this.OpenVariantiCommand = null;
            this.ImballiCommand = null;
            DescrizioniArticolo = null;
        }
    }
}

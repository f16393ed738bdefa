/*
 * Backs one cell that shows an order row either against a single promotion or, when no promotion
 * is passed, as a plain row. The constructor picks the loading path, and both paths work on the
 * result of Clone() rather than on the row passed in. Plus and minus buttons, numeric pads, the
 * discounts/packs popup and direct entry all compute a target quantity and hand it to
 * ModificaQuantita. ModificaQuantita validates the quantity, stores it, recalculates the pricing
 * and refreshes the bound display properties, or shows an alert. In promotion mode, the quantity
 * methods also apply the promotion once the quantity allows it, remove it when the quantity drops
 * too low, and update the shown gift quantity.
 */
namespace BraneLio.Forms.OrdineMvvm.Promozioni.CellMultiPromo
{
    using System;
    using System.Collections.Generic;
    using GalaSoft.MvvmLight;
    using Login.BraneLio;
    using Login.BraneLio.BLL;
    using Login.BraneLio.Entity;
    using BraneLio.Forms.OrdineMvvm.ScontiAndImballi;
    using BraneLio.Forms.PopUpMvvm;
    using BraneLio.Forms.UtilityMvvm.PopUp;
    using Xamarin.Forms;

    public class CellMultiPromoViewModel : ViewModelBase, IDisposable
    {
        #region DICHIARAZIONI

        /// <summary>
        /// Shown until a promotion step computes a gift quantity; it uses the same text form as the
        /// later "#,0.##" values.
        /// </summary>
        private string _quantitaArticoloOmaggio = "0";

        /// <summary>
        /// Fixed in the constructor: it is true exactly when no promotion row is passed.
        /// RefreshDatiRigaOrdine recomputes the discount and net-price flags only in this mode.
        /// </summary>
        public bool IsGestioneRigaAnagrafica;

        public bool IsGestionePromoAssortimento;

        /// <summary>
        /// Quantity of one pack. The anagrafica plus and minus buttons add or subtract it directly,
        /// and the promotion methods multiply QuantitaNecessaria by it. It is set once by whichever
        /// Load method runs.
        /// </summary>
        protected decimal ImballoArticolo;

        #endregion

        /// <summary>
        /// TestataOrdine is assigned first because both Load methods pass it to
        /// RicalcolaPrezzaturaDaRigaOrdine; setting it afterwards would recalculate against a null
        /// header.
        /// </summary>
        public CellMultiPromoViewModel(RigaPromozioneXVisualizzazione rigaPromo, RigaOrdine rigaOrdine, TestataOrdine testataOrdine)
        {
            this.TestataOrdine = testataOrdine;
            this.IsGestioneRigaAnagrafica = rigaPromo == null;
            if (this.IsGestioneRigaAnagrafica)
            {
                this.LoadDatiRigaSenzaPromo(rigaOrdine);
            }
            else
            {
                this.LoadDatiRigaConPromo(rigaOrdine, rigaPromo);
            }
        }

        public TestataOrdine TestataOrdine { get; set; }

        /// <summary>
        /// The promotion counts as applied only when the row's promotion code and its promotion row
        /// id both match this promotion row; a match on the code alone is not enough.
        /// </summary>
        private void LoadDatiRigaConPromo(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione rigaPromo)
        {
            // Verifico se la promo già è applicata nella riga
            this.IsApplicata = (rigaOrdine.CodicePromozione == rigaPromo.riga.Codice) && (rigaOrdine.IdRigaPromozione == rigaPromo.riga.IdRiga);

            // When the promotion is not yet applied, the cell starts from zero quantity with the
            // standard pricing copied back into the imputed pricing, then recalculated. The cell
            // therefore shows the plain price until the promotion becomes applicable.
            if (!this.IsApplicata)
            {
                this.RigaOrdine = rigaOrdine.Clone() as RigaOrdine;
                this.RigaOrdine.QuantitaImputata = decimal.Zero;
                this.RigaOrdine.PrezzaturaImputata = this.RigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine);
            }
            else
            {
                this.RigaOrdine = rigaOrdine.Clone() as RigaOrdine;
            }

            // The promotion path takes the article's default pack quantity, while
            // LoadDatiRigaSenzaPromo uses the row's minimum pack. This makes the step size depend
            // on the mode.
            this.ImballoArticolo = GestioneArticolo.GetQuantitàImballoDefault(Ambiente.ambienteCorrente, this.RigaOrdine.art);

            // The text is the pack quantity followed by the unit of measure, e.g. 6 and "PZ" give
            // "6 PZ".
            this.ImballoRigaOrdine = string.Format("{0} {1}", this.ImballoArticolo, this.RigaOrdine.art.UM);

            this.RigaPromo = rigaPromo;

            // The promotion code is a bold span and the description a normal span after "  -  ",
            // both black at size 12, so they read as one line.
            this.LabelInfoPromozione = new FormattedString();
            this.LabelInfoPromozione.Spans.Add(new Span { Text = this.RigaPromo.testata.Codice, TextColor = Color.Black, FontSize = 12, FontAttributes = FontAttributes.Bold });
            this.LabelInfoPromozione.Spans.Add(new Span { Text = "  -  " + this.RigaPromo.testata.Descrizione, TextColor = Color.Black, FontSize = 12, FontAttributes = FontAttributes.None });

            // DataFineValidita may be missing; the date part of the label is then left empty.
            this.LabelInfoFineValidita = TranslateHelper.GetLabel("CellPromozioni.FineValidita") + "    " + this.RigaPromo.testata.DataFineValidita?.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// A row that already carries a promotion code is cloned and fully detached from it. IdRiga
        /// 0 marks the clone as a new row, the promotion code and id are cleared, and quantity and
        /// pricing are reset as in the promotion path. A row without a code is cloned unchanged.
        /// </summary>
        private void LoadDatiRigaSenzaPromo(RigaOrdine rigaOrdine)
        {
            if (Utility.IsCodiceValorizzato(rigaOrdine.CodicePromozione))
            {
                this.RigaOrdine = rigaOrdine.Clone() as RigaOrdine;
                this.RigaOrdine.IdRiga = 0;
                this.RigaOrdine.CodicePromozione = string.Empty;
                this.RigaOrdine.IdRigaPromozione = null;
                this.RigaOrdine.QuantitaImputata = decimal.Zero;
                this.RigaOrdine.PrezzaturaImputata = this.RigaOrdine.PrezzaturaStandard.Clone() as Prezzatura;
                GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine);
            }
            else
            {
                this.RigaOrdine = rigaOrdine.Clone() as RigaOrdine;
            }

            // Here the step is the row's minimum pack, not the article default used in promotion
            // mode.
            this.ImballoArticolo = GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, this.RigaOrdine);

            this.ImballoRigaOrdine = string.Format("{0} {1}", this.ImballoArticolo, this.RigaOrdine.art.UM);
        }

        public Command ChangeScontiCommand { get; set; }

        public Command ChangeImballiCommand { get; set; }

        public Command DiminuzioneQuantitaCommand { get; set; }

        public Command AumentoQuantitaCommand { get; set; }

        public Command OpenAssortimentoCommand { get; set; }

        public Command ShowTastierinoCommand { get; set; }

        public RigaOrdine RigaOrdine { get; set; }

        public FormattedString LabelInfoRigaOrdine { get; protected set; }

        public string ImballoRigaOrdine { get; private set; }

        public string PrezzoLordo { get; protected set; }

        public string Sconti { get; protected set; }

        public string PrezzoNetto { get; protected set; }

        public string ValoreRiga
        {
            get
            {
                return this._valoreRiga;
            }

            set
            {
                this._valoreRiga = value;
                this.RaisePropertyChanged("ValoreRiga");
            }
        }
        private string _valoreRiga;

        public string ValoreTotale
        {
            get
            {
                return this._valoreTotale;
            }

            set
            {
                this._valoreTotale = value;
                this.RaisePropertyChanged("ValoreTotale");
            }
        }
        private string _valoreTotale;

        public bool IsScontoAttivo
        {
            get
            {
                return this._isScontoAttivo;
            }

            set
            {
                this._isScontoAttivo = value;
                this.RaisePropertyChanged("IsScontoAttivo");
            }
        }
        private bool _isScontoAttivo;

        public bool IsPrezzoNettoInserito
        {
            get
            {
                return this._isPrezzoNettoInserito;
            }

            set
            {
                this._isPrezzoNettoInserito = value;
                this.RaisePropertyChanged("IsPrezzoNettoInserito");
            }
        }
        private bool _isPrezzoNettoInserito;

        public bool IsDiminuzioneQuantitaVisible
        {
            get
            {
                return this._isDiminuzioneQuantitaVisible;
            }

            set
            {
                this._isDiminuzioneQuantitaVisible = value;
                this.RaisePropertyChanged("IsDiminuzioneQuantitaVisible");
            }
        }
        private bool _isDiminuzioneQuantitaVisible;

        public bool IsAumentoQuantitaVisible
        {
            get
            {
                return this._isAumentoQuantitaVisible;
            }

            set
            {
                this._isAumentoQuantitaVisible = value;
                this.RaisePropertyChanged("IsAumentoQuantitaVisible");
            }
        }
        private bool _isAumentoQuantitaVisible;

        /// <summary>
        /// Routes a tap to one of three editors. A free numeric pad is used for rows without packs
        /// that allow decimal quantities. A pack pad is used when the packs tab is requested and
        /// the parameter enables it. Otherwise the full discounts/packs popup opens. Articles in
        /// the exception state are skipped entirely, as the existing comment says.
        /// </summary>
        public void OpenScontiImballi(bool isApriTabImballi)
        {
            if (this.RigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInStatoEccezione(Ambiente.ambienteCorrente))
            {
                return; // Solo l'elenco articoli gestisce questo caso!!!
            }

            // The free pad applies only when the packs tab is requested. A gift row reaches it
            // only if the gift-free parameter is on; otherwise execution falls through to the
            // pack-based editors below.
            if ((GestioneDocumento.IsRigaOrdineSenzaImballiConQuantitaDecimali(Ambiente.ambienteCorrente, this.RigaOrdine)) && isApriTabImballi)
            {
                if (!this.RigaOrdine.IsRigaOmaggio || (this.RigaOrdine.IsRigaOmaggio && Ambiente.ambienteCorrente.ParametriDAL.IsOmaggioLibero))
                {
                    TastierinoPopUpViewModel tastierinoPopUp = new TastierinoPopUpViewModel(this.RigaOrdine.QuantitaImputata, true, 400, 400);
                    PopUpManager.OpenPopUp(tastierinoPopUp);
                    tastierinoPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    // On confirm the popup is closed first, then the entered number goes through
                    // ModificaQuantita. QtaModificataInPopUp fires in every case, even when
                    // ModificaQuantita only showed an alert and left the quantity unchanged.
                    tastierinoPopUp.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            decimal newQuantity = tastierinoPopUp.NumberResult;
                            this.ModificaQuantita(newQuantity);
                            this.QtaModificataInPopUp?.Invoke(null, null);
                        });
                    return;
                }
            }

            // Null applicability means both discounts and packs are available. True limits the
            // editor to discounts only, and false to packs only.
            bool? applicabilitaScontiImballi = GestioneDocumento.GetApplicabilitaScontiImballi(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine);
            ScontiAndImballiViewModel.TypeScontiImballi scontiAvailable = applicabilitaScontiImballi.HasValue
                                    ? (applicabilitaScontiImballi.Value ? ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti : ScontiAndImballiViewModel.TypeScontiImballi.SoloImballi)
                                    : ScontiAndImballiViewModel.TypeScontiImballi.ScontiImballi;

            // The pack pad needs all three conditions: the packs tab was requested, packs are
            // allowed (anything but SoloSconti), and the parameter enables the pad for packs.
            if ((isApriTabImballi) && (scontiAvailable != ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti) && (GestioneParametri.IsAbilitatoUtilizzoTastierinoXImballi(Ambiente.ambienteCorrente)))
            {
                TastierinoXImballiPopUpViewModel tastierinoXImballiPopUp = new TastierinoXImballiPopUpViewModel(this.RigaOrdine, 450, 450);
                PopUpManager.OpenPopUp(tastierinoXImballiPopUp);

                tastierinoXImballiPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                tastierinoXImballiPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    decimal newQuantity = tastierinoXImballiPopUp.InputNumber;
                    this.ModificaQuantita(newQuantity);
                    this.QtaModificataInPopUp?.Invoke(null, null);
                });
            }
            else
            {
                // The popup edits a clone, so cancelling through CloseCommand leaves this cell's
                // row untouched.
                ScontiAndImballiViewModel pop = new ScontiAndImballiViewModel(this.TestataOrdine, this.RigaOrdine.Clone() as RigaOrdine, scontiAvailable, isApriTabImballi, 750, 600);

                PopUpManager.OpenPopUp(pop);
                pop.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                pop.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    // The popup's pricing is copied before the quantity is applied, so the
                    // validation and recalculation in ModificaQuantita start from the pricing
                    // chosen in the popup.
                    this.RigaOrdine.PrezzaturaImputata = pop.RigaOrdine.PrezzaturaImputata;
                    this.ModificaQuantita(pop.RigaOrdine.QuantitaImputata);
                    this.QtaModificataInPopUp?.Invoke(null, null);
                });
            }
        }

        /// <summary>
        /// Subtracts one pack with no lower bound here; e.g. 12 with a pack of 6 gives 6. Whether 0
        /// or a negative value is accepted is left to ControlloQuantitaInserita inside
        /// ModificaQuantita.
        /// </summary>
        public void SetDiminuzioneXAnagrafica()
        {
            var newQty = this.RigaOrdine.QuantitaImputata - this.ImballoArticolo;
            this.ModificaQuantita(newQty);
        }

        public void SetAumentoXAnagrafica()
        {
            var newQty = this.RigaOrdine.QuantitaImputata + this.ImballoArticolo;
            this.ModificaQuantita(newQty);
        }

        /// <summary>
        /// Recomputes everything the cell binds to after a quantity or pricing change.
        /// ModificaQuantita calls it, and the promotion methods call it again after applying a
        /// promotion.
        /// </summary>
        public void RefreshDatiRigaOrdine()
        {
            if (this.IsGestioneRigaAnagrafica)
            {
                this.IsScontoAttivo = GestioneDocumento.IsScontoApplicatoDaRigaOrdine(this.RigaOrdine);
                // Net price counts as entered in two cases. The first is a net price while the
                // parameter blocking discounts on net-price rows is on. The second is a forced net
                // price while net prices are editable.
                this.IsPrezzoNettoInserito = (((this.RigaOrdine.PrezzaturaImputata.IsPrezzoNetto) && Ambiente.ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine)
                                           || ((Ambiente.ambienteCorrente.ParametriDAL.IsPrezzoNettoModificabile) && (this.RigaOrdine.PrezzaturaImputata.IsPrezzoNettoForzato)));
            }

            // Row value is quantity times net display price, e.g. 3 × 2.50 = "7.50". Thousands and
            // decimal separators follow the current culture.
            this.ValoreRiga = (this.RigaOrdine.QuantitaImputata * this.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString("#,0.00");

            this.IsDiminuzioneQuantitaVisible = GestioneDocumento.IsVisibileMeno_CambioQuantita(Ambiente.ambienteCorrente
                                                                                    , this.RigaOrdine
                                                                                    , false
                                                                                    , false);

            bool visibileQtaSuPiu = GestioneDocumento.IsVisibilePiu_CambioQuantita(Ambiente.ambienteCorrente
                                                                                 , this.RigaOrdine
                                                                                 , false);

            // Plus is hidden on an applied promotion whose quantity is fixed. When RigaPromo is
            // null (anagrafica mode), the ?? false makes the row count as not fixed, so only the
            // GestioneDocumento check decides.
            this.IsAumentoQuantitaVisible = visibileQtaSuPiu && (!this.IsApplicata || !(this.RigaPromo?.riga.IsQuantitaPromozioneFissa ?? false));
        }

        public RigaPromozioneXVisualizzazione RigaPromo { get; set; }

        public FormattedString LabelInfoPromozione { get; private set; }

        public string LabelInfoFineValidita { get; private set; }

        public bool IsApplicata
        {
            get
            {
                return this._isApplicata;
            }

            // LabelIsApplicata is computed from this value, so its change is raised here too;
            // otherwise a bound label would keep the old text.
            set
            {
                this._isApplicata = value;
                this.RaisePropertyChanged("IsApplicata");
                this.RaisePropertyChanged("LabelIsApplicata");
            }
        }
        private bool _isApplicata;

        public string LabelIsApplicata
        {
            get
            {
                // Fixed Italian text that does not go through TranslateHelper, unlike the other
                // labels.
                return this.IsApplicata ? "Applicata" : "Non Applicata";
            }
        }

        /// <summary>
        /// Number of packs the promotion requires. Promotion steps multiply it by ImballoArticolo,
        /// and the removal checks compare the new quantity against it.
        /// </summary>
        protected decimal QuantitaNecessaria;

        protected decimal QuantitaOmaggio;

        protected decimal QuantitaMassima;

        public string ArticoliNecessari
        {
            get
            {
                return this._articoliNecessari;
            }

            set
            {
                this._articoliNecessari = value;
                this.RaisePropertyChanged("ArticoliNecessari");
            }
        }
        private string _articoliNecessari;

        public string ArticoliInseriti
        {
            get
            {
                return this._articoliInseriti;
            }

            set
            {
                this._articoliInseriti = value;
                this.RaisePropertyChanged("ArticoliInseriti");
            }
        }
        private string _articoliInseriti;

        public string ArticoliOmaggio
        {
            get
            {
                return this._articoliOmaggio;
            }

            set
            {
                this._articoliOmaggio = value;
                this.RaisePropertyChanged("ArticoliOmaggio");
            }
        }
        private string _articoliOmaggio;

        public string ArticoliMassimi
        {
            get
            {
                return this._articoliMassimi;
            }

            set
            {
                this._articoliMassimi = value;
                this.RaisePropertyChanged("ArticoliMassimi");
            }
        }
        private string _articoliMassimi;

        public string ArticoliDiversiNecessari
        {
            get
            {
                return this._articoliDiversiNecessari;
            }

            set
            {
                this._articoliDiversiNecessari = value;
                this.RaisePropertyChanged("ArticoliDiversiNecessari");
            }
        }
        private string _articoliDiversiNecessari;

        public string ArticoliDiversiInseriti
        {
            get
            {
                return this._articoliDiversiInseriti;
            }

            set
            {
                this._articoliDiversiInseriti = value;
                this.RaisePropertyChanged("ArticoliDiversiInseriti");
            }
        }
        private string _articoliDiversiInseriti;

        /// <summary>
        /// Only acts on an applied promotion; otherwise nothing changes. It computes a lower
        /// quantity, removes the promotion if the result falls below QuantitaNecessaria, applies
        /// the quantity, then refreshes the gift quantity for gift-type promotions.
        /// </summary>
        public void SetDiminuzioneXPromozione()
        {
            if (this.IsApplicata)
            {
                decimal newQuantity;

                // Questo è solo un controllo di sicurezza
                if (this.RigaOrdine.QuantitaImputata <= this.QuantitaNecessaria * this.ImballoArticolo)
                {
                    newQuantity = 0;
                }
                else
                {
                    // Either a whole promotion block is removed, or a single pack of the
                    // promotion's chosen packaging is removed (the row's minimum pack when
                    // IdImballoXAumentoQuantita is 0). E.g. 36 with a block of 18 gives 18 in the
                    // first case, and 36 with a pack of 6 gives 30 in the second.
                    if (this.RigaPromo.riga.IsAumentoQuantitaXQuantitaMinimaOImballo)
                    {
                        newQuantity = this.RigaOrdine.QuantitaImputata - (this.QuantitaNecessaria * this.ImballoArticolo);
                    }
                    else
                    {
                        decimal imballoRiduzioneQta;
                        if (this.RigaPromo.riga.IdImballoXAumentoQuantita != 0)
                        {
                            imballoRiduzioneQta = GestioneArticolo.GetQtaXImballoCartone(Ambiente.ambienteCorrente, this.RigaOrdine.art, this.RigaPromo.riga.IdImballoXAumentoQuantita);
                        }
                        else
                        {
                            imballoRiduzioneQta = GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, this.RigaOrdine);
                        }

                        newQuantity = this.RigaOrdine.QuantitaImputata - imballoRiduzioneQta;
                    }
                }

                // Falling below QuantitaNecessaria removes the promotion from the order and clears
                // the row's promotion code and id. IsApplicata becomes false and the quantity is
                // forced to 0, so the row never keeps a partial promotion quantity.
                if (newQuantity < this.QuantitaNecessaria)
                {
                    GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaPromo, this.RigaOrdine);

                    this.RigaOrdine.CodicePromozione = null;
                    this.RigaOrdine.IdRigaPromozione = null;

                    this.IsApplicata = false;
                    newQuantity = 0;
                }

                this.ModificaQuantita(newQuantity);

                // A saved row (IdRiga not 0) reads the quantity of its gift child row, or 0 when
                // none is found. An unsaved row asks GestioneDocumento to compute it from the
                // promotion. "#,0.##" shows 2 as "2" and 1.5 as "1.5".
                if ((this.RigaPromo.testata.TipoPromozione == TipoTestataPromozione.MultiOmaggio) || (this.RigaPromo.testata.TipoPromozione == TipoTestataPromozione.OmaggioUnico))
                {
                    if (this.RigaOrdine.IdRiga != 0)
                    {
                        decimal qtaOmaggioActual = GestioneDocumento.GetFigliaOmaggioDaPromozione(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine)?.QuantitaImputata ?? decimal.Zero;
                        this.QuantitaArticoloOmaggio = qtaOmaggioActual.ToString("#,0.##");
                    }
                    else
                    {
                        this.QuantitaArticoloOmaggio = GestioneDocumento.GetQuantitaOmaggioXPromozione(Ambiente.ambienteCorrente, this.RigaOrdine, this.TestataOrdine, this.RigaPromo, null).ToString("#,0.##");
                    }
                }

                if (this.RigaPromo.testata.TipoPromozione == TipoTestataPromozione.SconticoXQuantita)
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Raises the quantity. Then, if the promotion was not applied and the new quantity makes
        /// it applicable, it swaps in the row returned with promotion pricing, and finally
        /// refreshes the gift quantity.
        /// </summary>
        public void SetAumentoXPromozione()
        {
            decimal newQuantity;
            // Before the promotion is applied, each step adds a whole block so one tap can reach
            // the required amount; e.g. 0 + 3 × 6 = 18. After application, the same rule holds
            // when the promotion's flag asks for block steps; otherwise one pack of the chosen
            // packaging is added.
            if ((!this.IsApplicata) || (this.RigaPromo.riga.IsAumentoQuantitaXQuantitaMinimaOImballo))
            {
                newQuantity = this.RigaOrdine.QuantitaImputata + (this.QuantitaNecessaria * this.ImballoArticolo);
            }
            else
            {
                decimal imballoAumentoQta;
                if (this.RigaPromo.riga.IdImballoXAumentoQuantita != 0)
                {
                    imballoAumentoQta = GestioneArticolo.GetQtaXImballoCartone(Ambiente.ambienteCorrente, this.RigaOrdine.art, this.RigaPromo.riga.IdImballoXAumentoQuantita);
                }
                else
                {
                    imballoAumentoQta = GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, this.RigaOrdine);
                }

                newQuantity = this.RigaOrdine.QuantitaImputata + imballoAumentoQta;
            }

            this.ModificaQuantita(newQuantity);

            // Verifico se posso applicare la promo.
            if ((!this.IsApplicata) && (GestioneDocumento.IsRigaPromozioneApplicabileConRigaCorrente(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine, this.RigaPromo, null)))
            {
                // RigaOrdine is replaced by the row the call returns. RefreshDatiRigaOrdine must
                // run again because the refresh inside ModificaQuantita ran while IsApplicata was
                // still false, so plus visibility had not yet applied the fixed-quantity rule.
                this.RigaOrdine = GestioneDocumento.GetPrezzaturaRigaOrdineConPromozioneApplicata(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine, this.RigaPromo);
                this.IsApplicata = true;
                this.RefreshDatiRigaOrdine();
            }

            if ((this.RigaPromo.testata.TipoPromozione == TipoTestataPromozione.MultiOmaggio) || (this.RigaPromo.testata.TipoPromozione == TipoTestataPromozione.OmaggioUnico))
            {
                if (this.RigaOrdine.IdRiga != 0)
                {
                    decimal qtaOmaggioActual = GestioneDocumento.GetFigliaOmaggioDaPromozione(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine)?.QuantitaImputata ?? decimal.Zero;
                    this.QuantitaArticoloOmaggio = qtaOmaggioActual.ToString("#,0.##");
                }
                else
                {
                    this.QuantitaArticoloOmaggio = GestioneDocumento.GetQuantitaOmaggioXPromozione(Ambiente.ambienteCorrente, this.RigaOrdine, this.TestataOrdine, this.RigaPromo, null).ToString("#,0.##");
                }
            }

            if (this.RigaPromo.testata.TipoPromozione == TipoTestataPromozione.SconticoXQuantita)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Direct entry. The typed quantity is rounded down to a multiple of the current step, the
        /// promotion is removed or applied to match the result, and the gift quantity is refreshed.
        /// </summary>
        public void SetNewQuantity(decimal quantity)
        {
            decimal newQuantity = 0;
            if ((!this.IsApplicata) || (this.RigaPromo.riga.IsAumentoQuantitaXQuantitaMinimaOImballo))
            {
                // Truncates to whole blocks; e.g. 40 with block 3 × 6 = 18 gives 40 − 4 = 36. The
                // step must not be 0, because decimal % 0 throws DivideByZeroException.
                newQuantity = quantity - (quantity % (this.QuantitaNecessaria * this.ImballoArticolo));
            }
            else
            {
                decimal imballoAumentoQta;
                if (this.RigaPromo.riga.IdImballoXAumentoQuantita != 0)
                {
                    imballoAumentoQta = GestioneArticolo.GetQtaXImballoCartone(Ambiente.ambienteCorrente, this.RigaOrdine.art, this.RigaPromo.riga.IdImballoXAumentoQuantita);
                }
                else
                {
                    imballoAumentoQta = GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, this.RigaOrdine);
                }

                // Same truncation using one pack of the chosen packaging; e.g. 40 with a pack of
                // 12 gives 36.
                newQuantity = quantity - (quantity % imballoAumentoQta);
            }

            // This branch calls EliminaPromozioneDiRiga whether or not IsApplicata is true, then
            // stores 0 as the quantity.
            if (newQuantity < this.QuantitaNecessaria)
            {
                GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaPromo, this.RigaOrdine);

                this.RigaOrdine.CodicePromozione = null;
                this.RigaOrdine.IdRigaPromozione = null;

                this.IsApplicata = false;
                newQuantity = 0;
                this.ModificaQuantita(newQuantity);
            }
            else
            {
                this.ModificaQuantita(newQuantity);

                // Same application step as in SetAumentoXPromozione, and it is reached only when
                // the rounded quantity meets QuantitaNecessaria.
                if ((!this.IsApplicata) && (GestioneDocumento.IsRigaPromozioneApplicabileConRigaCorrente(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine, this.RigaPromo, null)))
                {
                    this.RigaOrdine = GestioneDocumento.GetPrezzaturaRigaOrdineConPromozioneApplicata(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine, this.RigaPromo);
                    this.IsApplicata = true;
                    this.RefreshDatiRigaOrdine();
                }
            }

            if ((this.RigaPromo.testata.TipoPromozione == TipoTestataPromozione.MultiOmaggio) || (this.RigaPromo.testata.TipoPromozione == TipoTestataPromozione.OmaggioUnico))
            {
                if (this.RigaOrdine.IdRiga != 0)
                {
                    decimal qtaOmaggioActual = GestioneDocumento.GetFigliaOmaggioDaPromozione(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine)?.QuantitaImputata ?? decimal.Zero;
                    this.QuantitaArticoloOmaggio = qtaOmaggioActual.ToString("#,0.##");
                }
                else
                {
                    this.QuantitaArticoloOmaggio = GestioneDocumento.GetQuantitaOmaggioXPromozione(Ambiente.ambienteCorrente, this.RigaOrdine, this.TestataOrdine, this.RigaPromo, null).ToString("#,0.##");
                }
            }

            if (this.RigaPromo.testata.TipoPromozione == TipoTestataPromozione.SconticoXQuantita)
            {
                throw new NotImplementedException();
            }
        }

        public Command ShowImageOmaggioCommand { get; protected set; }

        public Articolo ArticoloOmaggio { get; protected set; }

        public string QuantitaArticoloOmaggio
        {
            get
            {
                return this._quantitaArticoloOmaggio;
            }

            set
            {
                this._quantitaArticoloOmaggio = value;
                this.RaisePropertyChanged("QuantitaArticoloOmaggio");
            }
        }

        public bool IsVisibleProvvigione
        {
            get
            {
                return this._isVisibleProvvigione;
            }

            set
            {
                this._isVisibleProvvigione = value;
                this.RaisePropertyChanged("IsVisibleProvvigione");
            }
        }
        private bool _isVisibleProvvigione;

        public decimal ValoreProvvigione
        {
            get
            {
                return this._valoreProvvigione;
            }

            set
            {
                this._valoreProvvigione = value;
                this.RaisePropertyChanged("ValoreProvvigione");
            }
        }
        private decimal _valoreProvvigione;

        /// <summary>
        /// Commission is quantity × net display price × percentage / 100, e.g. 10 × 4.00 × 5 / 100
        /// = 2.00. It is zero when the promotion has no commission or is not applied. RigaPromo is
        /// dereferenced without a null check, so this is for promotion mode only.
        /// </summary>
        public void LoadValoriProvvigione()
        {
            this.ValoreProvvigione = ((this.RigaPromo.riga.ProvvigioneAgente != decimal.Zero) && (this.IsApplicata)) ?
                                     this.RigaOrdine.QuantitaImputata * this.RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione * this.RigaPromo.riga.ProvvigioneAgente / 100 : decimal.Zero;
        }

        /// <summary>
        /// Rows involved in an assortment. Dispose clears the list before dropping it.
        /// </summary>
        public List<RigaOrdine> RigheCoinvolteXAssortimento;

        /// <summary>
        /// Raised with null sender and null args after any popup confirmation, once the new
        /// quantity has been processed.
        /// </summary>
        public event EventHandler<EventArgs> QtaModificataInPopUp;

        /// <summary>
        /// Central quantity path. ControlloQuantitaInserita decides the outcome. Ok stores the
        /// quantity, recalculates pricing, refreshes and returns without an alert. Quantity above
        /// availability is stored the same way and then warned about. Every other listed result
        /// leaves the row unchanged and only explains why.
        /// </summary>
        private void ModificaQuantita(decimal nuovaQuantita)
        {
            string labelErrore = string.Empty;
            string labelMotivoErrore = string.Empty;

            switch (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine, nuovaQuantita, null))
            {
                case ControlloQuantitaInseritaReturnValues.Ok:
                    this.RigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine);
                    this.RefreshDatiRigaOrdine();
                    return;

                case ControlloQuantitaInseritaReturnValues.QtaInseritaMaggioreDellaDisponibilita:
                    // Same steps as the Ok case, then break instead of return, so the availability
                    // warning is shown after the row is updated.
                    this.RigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, this.TestataOrdine, this.RigaOrdine);
                    this.RefreshDatiRigaOrdine();

                    labelErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    labelMotivoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.NonCompatibileConPromozione:
                    labelErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    labelMotivoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.LaQuantitaInseritaNonECompatibileConLaPromoSel");
                    break;

                case ControlloQuantitaInseritaReturnValues.AnomaliaInPromozione:
                    labelErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    labelMotivoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Lapromozionepresentaanomalie");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloEsaurimentoScorta:
                    labelErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Articoloinesaurimentoscorta");
                    labelMotivoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloNuovo:
                    labelErrore = TranslateHelper.GetLabel("GrigliaArticoliView.ArticoloNuovo");
                    labelMotivoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloStagionale:
                    labelErrore = TranslateHelper.GetLabel("GrigliaArticoliView.ArticoloStagionale");
                    labelMotivoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ArticoloSuPrenotazione:
                    labelErrore = TranslateHelper.GetLabel("GrigliaArticoliView.ArticoloSuPrenotazione");
                    labelMotivoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.AllertoDisponibilitaSufficiente:
                    labelErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Attenzione");
                    labelMotivoErrore = TranslateHelper.GetLabel("GrigliaArticoliView.Laquantitainseritaemaggioredelladisponibilita");
                    break;

                // This message uses fixed Italian text instead of a translated label.
                case ControlloQuantitaInseritaReturnValues.ArticoloSenzaIVAnelDatabase:
                    labelErrore = "Attenzione! Impossibile Inserire Nel Carrello";
                    labelMotivoErrore = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
            }

            // Reached by every result except Ok. The alert opens at 400 × 250 with the translated
            // Ok button.
            PopUpManager.OpenAlertPopUp(labelErrore, labelMotivoErrore, TranslateHelper.GetLabel("GrigliaArticoliView.Ok"), 400, 250);
        }

        /// <summary>
        /// Drops the references to the row, promotion, labels and commands, and clears the
        /// assortment list. Any method that reads RigaOrdine or RigaPromo afterwards fails, so the
        /// instance must not be used after Dispose.
        /// </summary>
        public void Dispose()
        {
            this.TestataOrdine = null;
            this.ChangeScontiCommand = null;
            this.ChangeImballiCommand = null;
            this.DiminuzioneQuantitaCommand = null;
            this.AumentoQuantitaCommand = null;
            this.OpenAssortimentoCommand = null;
            this.ShowTastierinoCommand = null;
            this.RigaOrdine = null;
            this.LabelInfoRigaOrdine = null;
            this.RigaPromo = null;
            this.LabelInfoPromozione = null;
            this.ShowImageOmaggioCommand = null;
            this.ArticoloOmaggio = null;
            if (this.RigheCoinvolteXAssortimento != null)
            {
                this.RigheCoinvolteXAssortimento.Clear();
                this.RigheCoinvolteXAssortimento = null;
            }
        }
    }

}

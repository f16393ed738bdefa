/*
 * Builds the data behind a panel that shows one article and the promotions that apply to it, so
 * the user can set quantities per promotion and open an assortment sub-panel. There are two ways
 * in: a single order row, or rows already in the cart plus candidate assortment rows. Both
 * constructors create the AssortimentoViewModel, load the article and availability info, fill
 * ListaPromozioni with one or more plain (no-promotion) cells followed by one cell per promotion,
 * and then work out whether the confirm button shows. Every cell command is routed back here: the
 * handler records the cell in ItemSelezionato, lets the cell change itself, and rechecks confirm
 * visibility. CloseCommand and ConfirmCommand are assigned by the owner, which must also call
 * Dispose.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.Promozioni.CellMultiPromo;
using BraneLio.Forms.OrdineMvvm.Promozioni.PromoAssortimento;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm.Promozioni
{
    /// <summary>
    /// Owns the cells in ListaPromozioni and the assortment panel, and Dispose releases both, so
    /// whoever creates this view model must dispose it when the panel closes.
    /// </summary>
    public class PannelloMultiPromoViewModel : ViewModelBase, IDisposable
    {
        #region fields

        /// <summary>
        /// True only when built by the cart constructor; it is read only when choosing the confirm
        /// button label.
        /// </summary>
        private readonly bool _isFromCarrello;
        /// <summary>
        /// Kept only to be passed on to the AssortimentoViewModel.
        /// </summary>
        private readonly Guid _functionId;

        private bool _isActivePromozioni;
        private bool _isActiveAssortimento;
        private bool _isVisiblePromozioni;
        private bool _isVisibleAssortimento;
        private string _labelAssortimento;
        private CellMultiPromoViewModel _itemSelezionato;
        private string _totalePromozioni;
        private string _labelConferma;
        private bool _isVisibleConferma;

        #endregion fields

        #region properties

        /// <summary>
        /// Plain cells come first, then promotion cells in the order GetListaRighePromozione
        /// returns them. Dispose sets this to null.
        /// </summary>
        public ObservableCollection<CellMultiPromoViewModel> ListaPromozioni { get; set; } = new ObservableCollection<CellMultiPromoViewModel>();

        #endregion properties

        #region constructors

        /// <summary>
        /// Single-row entry point: the panel is opened for one order row and always starts on the
        /// promotions tab.
        /// </summary>
        public PannelloMultiPromoViewModel(TestataOrdine testataOrdine, RigaOrdine rigaOrdine, Guid functionId)
        {
            this.TestataOrdine = testataOrdine;
            this._functionId = functionId;
            this._isFromCarrello = false;

            // Passes false, false where the cart constructor passes true and its isAssortimento
            // argument.
            this.PanelAssortimento = new AssortimentoViewModel(this.TestataOrdine, false, false, this._functionId)
            {
                CloseAssortimentoCommand = new Command(this.CloseAssortimento),
                ClearAssortimentoCommand = new Command(this.ClearAssortimento)
            };

            // Quantity changes made inside the assortment panel must also re-evaluate the confirm
            // button, so the panel's event is forwarded to the same check the cells use.
            this.PanelAssortimento.RigheCoinvolteModificate += (s, e) => this.ControlloConfermaVisibility();

            this.LoadArticolo(rigaOrdine);
            this.LoadListaPromozioni(rigaOrdine);

            // Must run after the list is loaded, because it scans ListaPromozioni; on an empty
            // list it would hide the button.
            this.ControlloConfermaVisibility();

            // Chained assignment: the visible and active flags of each tab are set together, so
            // exactly one tab is shown and selected.
            this.IsVisiblePromozioni = this.IsActivePromozioni = true;
            this.IsVisibleAssortimento = this.IsActiveAssortimento = false;

            this.ShowTabPromozioniCommand = new Command(this.ShowTabPromozioni);
            this.ShowTabAssortimentoCommand = new Command(this.ShowTabAssortimento);
            // Flips the assortment panel's filter flag, so each execution shows or hides it in
            // turn.
            this.SetVisibilitaFiltroCommand = new Command(() =>
            {
                this.PanelAssortimento.IsVisibleFiltro = !this.PanelAssortimento.IsVisibleFiltro;
            });
        }

        /// <summary>
        /// Cart entry point: righeCarrello holds every cart row for the article, and
        /// righeAssortimento holds rows that can join an assortment promotion.
        /// </summary>
        public PannelloMultiPromoViewModel(TestataOrdine testataOrdine, List<RigaOrdine> righeCarrello, List<RigaOrdine> righeAssortimento, bool isAssortimento, Guid functionId)
        {
            this.TestataOrdine = testataOrdine;
            this._functionId = functionId;
            this._isFromCarrello = true;

            this.PanelAssortimento = new AssortimentoViewModel(this.TestataOrdine, true, isAssortimento, this._functionId)
            {
                CloseAssortimentoCommand = new Command(this.CloseAssortimento),
                ClearAssortimentoCommand = new Command(this.ClearAssortimento)
            };

            this.PanelAssortimento.RigheCoinvolteModificate += (s, e) => this.ControlloConfermaVisibility();

            // The first cart row supplies the article. An empty righeCarrello gives null here, and
            // LoadArticolo reads rigaOrdine.art, so at least one row is required.
            RigaOrdine rigaOrdine = righeCarrello.FirstOrDefault();

            // Must run before LoadListaPromozioni, which builds rows from this.Articolo and looks
            // up promotions by it.
            this.LoadArticolo(rigaOrdine);
            this.LoadListaPromozioni(righeCarrello, righeAssortimento);

            this.ControlloConfermaVisibility();

            if (isAssortimento)
            {
                this.IsVisiblePromozioni = this.IsActivePromozioni = false;
                this.IsVisibleAssortimento = this.IsActiveAssortimento = true;

                // Opening straight on the assortment tab: this finds the first assortment
                // promotion cell whose promotion code equals the first cart row's CodicePromozione
                // and runs its OpenAssortimentoCommand, which reaches OpenAssortimento. If no cell
                // matches, the null-conditional calls do nothing.
                this.ListaPromozioni.FirstOrDefault(i => (i.IsGestionePromoAssortimento && i.RigaPromo.riga.Codice == rigaOrdine.CodicePromozione))?.OpenAssortimentoCommand?.Execute(null);
            }
            else
            {
                this.IsVisiblePromozioni = this.IsActivePromozioni = true;
                this.IsVisibleAssortimento = this.IsActiveAssortimento = false;
            }

            this.ShowTabPromozioniCommand = new Command(this.ShowTabPromozioni);
            this.ShowTabAssortimentoCommand = new Command(this.ShowTabAssortimento);
            this.SetVisibilitaFiltroCommand = new Command(() =>
            {
                this.PanelAssortimento.IsVisibleFiltro = !this.PanelAssortimento.IsVisibleFiltro;
            });
        }

        #endregion constructors

        #region testataOrdine

        /// <summary>
        /// The same order header is handed to every cell and to the assortment panel. Dispose sets
        /// it to null.
        /// </summary>
        public TestataOrdine TestataOrdine { get; private set; }

        #endregion testataOrdine

        #region tabs row control

        public Command ShowTabPromozioniCommand { get; private set; }
        public Command ShowTabAssortimentoCommand { get; private set; }
        public Command SetVisibilitaFiltroCommand { get; private set; }

        /// <summary>
        /// The IsActive flags mark the selected tab, and the ShowTab methods keep exactly one of
        /// the two true. Like the other setters in this class without a comparison, it raises
        /// PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsActivePromozioni
        {
            get => this._isActivePromozioni;
            set
            {
                this._isActivePromozioni = value;
                RaisePropertyChanged("IsActivePromozioni");
            }
        }
        public bool IsActiveAssortimento
        {
            get => this._isActiveAssortimento;
            set
            {
                this._isActiveAssortimento = value;
                RaisePropertyChanged("IsActiveAssortimento");
            }
        }

        public bool IsVisiblePromozioni
        {
            get => this._isVisiblePromozioni;
            set
            {
                this._isVisiblePromozioni = value;
                RaisePropertyChanged("IsVisiblePromozioni");
            }
        }

        /// <summary>
        /// Set true by OpenAssortimento and false by CloseAssortimento, so the assortment tab is
        /// visible only while an assortment is loaded.
        /// </summary>
        public bool IsVisibleAssortimento
        {
            get => this._isVisibleAssortimento;
            set
            {
                this._isVisibleAssortimento = value;
                RaisePropertyChanged("IsVisibleAssortimento");
            }
        }

        /// <summary>
        /// Filled by OpenAssortimento with "Assortimento " followed by the promotion header code.
        /// </summary>
        public string LabelAssortimento
        {
            get => this._labelAssortimento;
            set
            {
                this._labelAssortimento = value;
                RaisePropertyChanged("LabelAssortimento");
            }
        }

        /// <summary>
        /// The guard skips the notifications when the tab is already selected. Otherwise it swaps
        /// both flags.
        /// </summary>
        private void ShowTabPromozioni()
        {
            if (!this.IsActivePromozioni)
            {
                this.IsActivePromozioni = true;
                this.IsActiveAssortimento = false;
            }
        }

        private void ShowTabAssortimento()
        {
            if (!this.IsActiveAssortimento)
            {
                this.IsActivePromozioni = false;
                this.IsActiveAssortimento = true;
            }
        }

        #endregion

        #region image and row info

        public Command ShowImageCommand { get; private set; }
        public Command ShowArrivoMerceCommand { get; set; }
        public Articolo Articolo { get; private set; }
        public string DescrizioniArticolo { get; private set; }
        public string ImmagineDisponibilita { get; private set; }
        public bool IsSemaforoDisponibilitaVisible { get; private set; }
        public decimal Disponibilita { get; private set; }
        public bool IsDisponibilitaVisible { get; private set; }

        /// <summary>
        /// Reads everything from the given row, once. The article and availability properties below
        /// have private setters and raise no change notification, so they reflect the row as it was
        /// at construction.
        /// </summary>
        private void LoadArticolo(RigaOrdine rigaOrdine)
        {
            this.Articolo = rigaOrdine.art;

            // DESCRIZIONI ARTICOLO
            this.DescrizioniArticolo = GestioneProprietaEstese.GetProprietaEsteseArticolo(Ambiente.ambienteCorrente, this.Articolo, true, true);

            // DISPONIBILITA
            this.ImmagineDisponibilita = GestioneDocumento.GetPathImageSemaforoDisponibilita(Ambiente.ambienteCorrente, rigaOrdine);
            this.IsSemaforoDisponibilitaVisible = GestioneDocumento.IsVisibileSemaforoDisponibilita(Ambiente.ambienteCorrente, rigaOrdine);
            this.Disponibilita = rigaOrdine.Disponibilita;
            this.IsDisponibilitaVisible = GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine);

            // Each execution opens a new popup on the current Articolo.
            this.ShowImageCommand = new Command(() => PopUpManager.OpenFileMultimedialePopUp(this.Articolo, 700, 500));
            //verify availability is visible and if yes re-call service in order to update row
            this.ShowArrivoMerceCommand = new Command(() =>
            {
                // The check runs again at click time on the captured row, so the service is called
                // only if availability is still visible.
                if (GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine))
                {
                    Utility_view.CallServiceAggiornamentoDisponibilita(rigaOrdine, true, null, null);
                }
            });
        }

        #endregion image and row info

        #region promotions list

        #region popup control

        /// <summary>
        /// Every cell action writes the cell here before delegating to it, so later handlers such
        /// as ClearAssortimento know which cell is involved. It notifies only on a real change.
        /// CloseAssortimento resets it to null.
        /// </summary>
        public CellMultiPromoViewModel ItemSelezionato
        {
            get { return _itemSelezionato; }
            set
            {
                if (this._itemSelezionato != value)
                {
                    this._itemSelezionato = value;
                    RaisePropertyChanged("ItemSelezionato");
                }
            }
        }

        #endregion popup control

        /// <summary>
        /// Builds one plain cell for the row, then one cell per promotion row of the article. Types
        /// with no matching cell class come back null and are skipped after their alert.
        /// </summary>
        private void LoadListaPromozioni(RigaOrdine rigaOrdine)
        {
            // CELLA ARTICOLO PER QUANTITA' IMPUTATA
            CellRigaOrdineNoPromoViewModel cellRigaOrdine = new CellRigaOrdineNoPromoViewModel(rigaOrdine, this.TestataOrdine);
            cellRigaOrdine.ChangeScontiCommand = new Command(() => this.ChangeSconti(cellRigaOrdine));
            cellRigaOrdine.ChangeImballiCommand = new Command(() => this.ChangeImballi(cellRigaOrdine));
            cellRigaOrdine.DiminuzioneQuantitaCommand = new Command(() => this.DiminuzioneQuantita(cellRigaOrdine));
            cellRigaOrdine.AumentoQuantitaCommand = new Command(() => this.AumentoQuantita(cellRigaOrdine));

            // Quantities typed in the cell's own popup must also update the confirm button.
            cellRigaOrdine.QtaModificataInPopUp += (s, e) => this.ControlloConfermaVisibility();

            this.ListaPromozioni.Add(cellRigaOrdine);

            // CELLE DELLE PROMOZIONI INSERITE
            foreach (RigaPromozioneXVisualizzazione rigaPromo in GestioneListino.GetListaRighePromozione(Ambiente.ambienteCorrente, this.TestataOrdine, rigaOrdine.art, null, false))
            {
                CellMultiPromoViewModel promo = this.GetCellaPromozioneFromTipoPromozione(rigaPromo, rigaOrdine, null);
                if (promo == null)
                {
                    continue;
                }
                promo.DiminuzioneQuantitaCommand = new Command(() => this.DiminuzioneQuantita(promo));
                promo.AumentoQuantitaCommand = new Command(() => this.AumentoQuantita(promo));
                promo.OpenAssortimentoCommand = new Command(() => this.OpenAssortimento(promo));
                promo.ShowTastierinoCommand = new Command(() => this.ShowTastierino(promo));

                this.ListaPromozioni.Add(promo);
            }

            // The count includes the plain cell. For example, 1 plain cell and 3 promotions give
            // "4", and 1234 cells would give "1,234" in a culture whose group separator is a
            // comma.
            this.TotalePromozioni = this.ListaPromozioni.Count.ToString("#,0");
        }

        /// <summary>
        /// Cart version: cart rows are split into plain rows and rows already bound to a promotion,
        /// and each promotion is shown either with its cart rows or with a blank template row.
        /// </summary>
        private void LoadListaPromozioni(List<RigaOrdine> righeCollection, List<RigaOrdine> righeAssortimento)
        {
            // A row counts as plain when it has a blank promotion code and an IdRigaPromozione
            // that is null or 0.
            List<RigaOrdine> righeSenzaPromozione = righeCollection.Where(i => (string.IsNullOrWhiteSpace(i.CodicePromozione) && ((i.IdRigaPromozione == null) || (i.IdRigaPromozione == 0)))).ToList();
            // When every cart row belongs to a promotion, a fresh row is built from the article
            // and stamped with the header's elaboration id and progressive, so the list always
            // starts with at least one plain cell.
            if (!righeSenzaPromozione.Any())
            {
                RigaOrdine rigaAnagrafica = new RigaOrdine();
                GestioneDocumento.PopolaRigaDaArticolo(Ambiente.ambienteCorrente, ref rigaAnagrafica, this.Articolo, 0, this.TestataOrdine);
                rigaAnagrafica.IDElaborazione = this.TestataOrdine.IDElaborazione;
                rigaAnagrafica.ProgressivoElaborazione = this.TestataOrdine.ProgressivoElaborazione;
                righeSenzaPromozione.Add(rigaAnagrafica);
            }


            foreach (RigaOrdine rigaOrdine in righeSenzaPromozione)
            {
                // CELLA ARTICOLO PER QUANTITA' IMPUTATA
                CellRigaOrdineNoPromoViewModel cellRigaOrdine = new CellRigaOrdineNoPromoViewModel(rigaOrdine, this.TestataOrdine);
                cellRigaOrdine.ChangeScontiCommand = new Command(() => this.ChangeSconti(cellRigaOrdine));
                cellRigaOrdine.ChangeImballiCommand = new Command(() => this.ChangeImballi(cellRigaOrdine));
                cellRigaOrdine.DiminuzioneQuantitaCommand = new Command(() => this.DiminuzioneQuantita(cellRigaOrdine));
                cellRigaOrdine.AumentoQuantitaCommand = new Command(() => this.AumentoQuantita(cellRigaOrdine));

                cellRigaOrdine.QtaModificataInPopUp += (s, e) => this.ControlloConfermaVisibility();

                this.ListaPromozioni.Add(cellRigaOrdine);
            }

            // Template for promotions with no matching cart row. This single instance is passed to
            // every such promotion cell below.
            RigaOrdine rigaAnagraficaPromo = new RigaOrdine();
            GestioneDocumento.PopolaRigaDaArticolo(Ambiente.ambienteCorrente, ref rigaAnagraficaPromo, this.Articolo, 0, this.TestataOrdine);
            rigaAnagraficaPromo.IDElaborazione = this.TestataOrdine.IDElaborazione;
            rigaAnagraficaPromo.ProgressivoElaborazione = this.TestataOrdine.ProgressivoElaborazione;

            // CELLE DELLE PROMOZIONI INSERITE
            List<RigaPromozioneXVisualizzazione> righePromo = GestioneListino.GetListaRighePromozione(Ambiente.ambienteCorrente, this.TestataOrdine, this.Articolo, null, false);
            foreach (RigaPromozioneXVisualizzazione rigaPromo in righePromo)
            {
                // A cart row belongs to this promotion only if both the code and the promotion row
                // id match, so one promotion can produce several cells when several cart rows
                // match.
                IEnumerable<RigaOrdine> righeCollect = righeCollection.Where(i => (i.CodicePromozione == rigaPromo.riga.Codice
                                                                                                    && i.IdRigaPromozione == rigaPromo.riga.IdRiga));
                if (righeCollect != null && righeCollect.Any())
                {
                    foreach (RigaOrdine rigaPromozione in righeCollect)
                    {
                        // Only cells built from real cart rows receive righeAssortimento.
                        // Template-based cells get null.
                        CellMultiPromoViewModel promo = this.GetCellaPromozioneFromTipoPromozione(rigaPromo, rigaPromozione, righeAssortimento);
                        if (promo == null)
                        {
                            continue;
                        }
                        promo.DiminuzioneQuantitaCommand = new Command(() => this.DiminuzioneQuantita(promo));
                        promo.AumentoQuantitaCommand = new Command(() => this.AumentoQuantita(promo));
                        promo.OpenAssortimentoCommand = new Command(() => this.OpenAssortimento(promo));
                        promo.ShowTastierinoCommand = new Command(() => this.ShowTastierino(promo));

                        this.ListaPromozioni.Add(promo);
                    }
                }
                else
                {
                    // No cart row for this promotion yet, so the cell starts from the shared
                    // template row.
                    CellMultiPromoViewModel promo = this.GetCellaPromozioneFromTipoPromozione(rigaPromo, rigaAnagraficaPromo, null);
                    if (promo == null)
                    {
                        continue;
                    }
                    promo.DiminuzioneQuantitaCommand = new Command(() => this.DiminuzioneQuantita(promo));
                    promo.AumentoQuantitaCommand = new Command(() => this.AumentoQuantita(promo));
                    promo.OpenAssortimentoCommand = new Command(() => this.OpenAssortimento(promo));
                    promo.ShowTastierinoCommand = new Command(() => this.ShowTastierino(promo));

                    this.ListaPromozioni.Add(promo);
                }
            }

            this.TotalePromozioni = this.ListaPromozioni.Count.ToString("#,0");
        }

        /// <summary>
        /// Maps the promotion header type to its cell class. Any other type shows an alert and
        /// returns null, which both callers skip.
        /// </summary>
        private CellMultiPromoViewModel GetCellaPromozioneFromTipoPromozione(RigaPromozioneXVisualizzazione rigaPromo, RigaOrdine rigaOrdine, List<RigaOrdine> righeAssortimento)
        {
            CellMultiPromoViewModel promo = null;

            switch (rigaPromo.testata.TipoPromozione)
            {
                case TipoTestataPromozione.ScontoMerce_RichiestoXQta_XTotAcquisti:
                    promo = new CellScontoQtaCartoniViewModel(rigaPromo, rigaOrdine, this.TestataOrdine);
                    break;

                case TipoTestataPromozione.PrezzoMerce_RichiestoXQta_XTotAcquisti:
                    promo = new CellPrezzoNettoQtaMinViewModel(rigaPromo, rigaOrdine, this.TestataOrdine);
                    break;

                case TipoTestataPromozione.OmaggioEsternoCartoni_RichiestoXTotAcquisti:
                    promo = new CellCartoniOmaggioEsternoQtaCartoniViewModel(rigaPromo, rigaOrdine, this.TestataOrdine);
                    break;

                case TipoTestataPromozione.OmaggioInternoCartoni_RichiestoXTotAcquisti:
                    promo = new CellCartoniOmaggioInternoQtaCartoniViewModel(rigaPromo, rigaOrdine, this.TestataOrdine);
                    break;

                case TipoTestataPromozione.ScontoMerce_RichiestoXQta_XTotAcquisti_PerAssortimento:
                    // Drops rows of the same article (compared by CodiceInterno) from the
                    // assortment candidates. ToList builds a new list, so the caller's list is not
                    // changed, and a null list stays null.
                    righeAssortimento = righeAssortimento?.Where(i => (i.art.CodiceInterno != rigaOrdine.art.CodiceInterno)).ToList();

                    promo = new CellScontoQtaAssortimentoViewModel(rigaPromo, rigaOrdine, righeAssortimento, this.TestataOrdine);
                    break;

                default:
                    // Raised once per unsupported promotion row, so several rows of one
                    // unsupported type show several alerts in a row.
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("PopUpAlert.Attenzione"), $"{TranslateHelper.GetLabel("PopUpAlert.IlTipoDiPromozione")} {rigaPromo.testata.TipoPromozione} {TranslateHelper.GetLabel("PopUpAlert.NonEStatoImplementato")}", TranslateHelper.GetLabel("PopUpAlert.Ok"));
                    break;
            }

            return promo;
        }

        #region click on cell buttons

        /// <summary>
        /// The same cell method opens both popups; the flag is false for discounts here and true
        /// for packaging in ChangeImballi.
        /// </summary>
        private void ChangeSconti(CellMultiPromoViewModel cellaRigaOrdine)
        {
            this.ItemSelezionato = cellaRigaOrdine;
            cellaRigaOrdine.OpenScontiImballi(false);
        }

        private void ChangeImballi(CellMultiPromoViewModel cellaRigaOrdine)
        {
            this.ItemSelezionato = cellaRigaOrdine;
            cellaRigaOrdine.OpenScontiImballi(true);
        }

        /// <summary>
        /// Plain cells (IsGestioneRigaAnagrafica) and promotion cells use different decrement
        /// methods. The confirm button is rechecked afterwards, because the change can bring every
        /// quantity to zero.
        /// </summary>
        private void DiminuzioneQuantita(CellMultiPromoViewModel cellaPromo)
        {
            this.ItemSelezionato = cellaPromo;

            if (cellaPromo.IsGestioneRigaAnagrafica)
            {
                cellaPromo.SetDiminuzioneXAnagrafica();
            }
            else
            {
                cellaPromo.SetDiminuzioneXPromozione();
            }

            this.ControlloConfermaVisibility();
        }

        /// <summary>
        /// Mirrors DiminuzioneQuantita. After an increment the confirm check can switch the button
        /// on.
        /// </summary>
        private void AumentoQuantita(CellMultiPromoViewModel cellaPromo)
        {
            this.ItemSelezionato = cellaPromo;

            if (cellaPromo.IsGestioneRigaAnagrafica)
            {
                cellaPromo.SetAumentoXAnagrafica();
            }
            else
            {
                cellaPromo.SetAumentoXPromozione();
            }

            this.ControlloConfermaVisibility();
        }

        /// <summary>
        /// Every promotion cell gets this command, but the cast yields null for anything other than
        /// CellScontoQtaAssortimentoViewModel, and that null is what LoadAssortimento receives.
        /// </summary>
        private void OpenAssortimento(CellMultiPromoViewModel cellaPromo)
        {
            this.ItemSelezionato = cellaPromo;

            this.IsVisibleAssortimento = true;
            this.PanelAssortimento.LoadAssortimento(cellaPromo as CellScontoQtaAssortimentoViewModel);
            this.LabelAssortimento = "Assortimento " + cellaPromo.RigaPromo.testata.Codice;

            // Runs after IsVisibleAssortimento is set, so the tab is shown and then selected.
            ShowTabAssortimento();
        }

        /// <summary>
        /// Picks the packaging keypad when the parameter enables it, seeded with the selected
        /// cell's order row; otherwise a generic keypad starting at 0. Either way the confirm
        /// handler closes the popup, applies the number to the captured cell and rechecks the
        /// confirm button.
        /// </summary>
        private void ShowTastierino(CellMultiPromoViewModel cellaPromo)
        {
            this.ItemSelezionato = cellaPromo;

            if (GestioneParametri.IsAbilitatoUtilizzoTastierinoXImballi(Ambiente.ambienteCorrente))
            {
                TastierinoXImballiPopUpViewModel tastierinoPopUp = new TastierinoXImballiPopUpViewModel(this.ItemSelezionato.RigaOrdine, 450, 450);
                PopUpManager.OpenPopUp(tastierinoPopUp);

                // The commands are assigned after OpenPopUp, on the same instance that was opened.
                tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                tastierinoPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    decimal qta = tastierinoPopUp.InputNumber;
                    cellaPromo.SetNewQuantity(qta);

                    this.ControlloConfermaVisibility();
                });
            }
            else
            {
                TastierinoPopUpViewModel tastierinoPopUp = new TastierinoPopUpViewModel(0, false, 400, 400);
                PopUpManager.OpenPopUp(tastierinoPopUp);

                tastierinoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                tastierinoPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    decimal qta = tastierinoPopUp.NumberResult;
                    cellaPromo.SetNewQuantity(qta);

                    this.ControlloConfermaVisibility();
                });
            }
        }

        #endregion click on cell buttons

        #endregion promotions list

        #region assortimento management

        #region panel assortimento

        public AssortimentoViewModel PanelAssortimento { get; private set; }

        /// <summary>
        /// Clears the data only when the selected cell is an assortment cell. This must happen
        /// before CloseAssortimento, which sets ItemSelezionato to null.
        /// </summary>
        private void ClearAssortimento()
        {
            (this.ItemSelezionato as CellScontoQtaAssortimentoViewModel)?.ClearDatiPromozione();
            this.CloseAssortimento();
        }

        /// <summary>
        /// Returns to the promotions tab and forgets the selection, hiding the assortment tab.
        /// </summary>
        private void CloseAssortimento()
        {
            this.ItemSelezionato = null;
            this.IsVisibleAssortimento = false;
            this.ShowTabPromozioni();
        }

        #endregion panel assortimento

        #endregion assortimento management

        #region bottom buttons

        /// <summary>
        /// Not assigned in this class; the owner sets these two commands.
        /// </summary>
        public Command CloseCommand { get; set; }

        public Command ConfirmCommand { get; set; }

        public string TotalePromozioni
        {
            get => this._totalePromozioni;
            set
            {
                this._totalePromozioni = value;
                RaisePropertyChanged("TotalePromozioni");
            }
        }

        public string LabelConferma
        {
            get => this._labelConferma;
            set
            {
                this._labelConferma = value;
                RaisePropertyChanged("LabelConferma");
            }
        }

        public bool IsVisibleConferma
        {
            get { return this._isVisibleConferma; }
            set { this._isVisibleConferma = value; RaisePropertyChanged("IsVisibleConferma"); }
        }

        /// <summary>
        /// An assortment cell counts when IsApplicata is true, and any other cell counts when its
        /// row's QuantitaImputata is above 0. For example, a plain cell at 0 and a discount cell at
        /// 2 make the button visible; all zero hides it. The label depends only on _isFromCarrello.
        /// </summary>
        private void ControlloConfermaVisibility()
        {
            this.IsVisibleConferma = this.ListaPromozioni.Any(i => (i.IsGestionePromoAssortimento ? i.IsApplicata : (i.RigaOrdine.QuantitaImputata > 0)));

            if (this._isFromCarrello)
            {
                this.LabelConferma = TranslateHelper.GetLabel("BottomBarPopUp.Conferma");
            }
            else
            {
                this.LabelConferma = TranslateHelper.GetLabel("GrigliaArticoliView.AggiungiAlCarrello");
            }
        }

        #endregion

        #region interface IDisposable

        /// <summary>
        /// Drops references, disposes the selected cell, the assortment panel and each cell, then
        /// empties and nulls the list. ToArray takes a snapshot first, so the collection is not
        /// being enumerated while it is cleared.
        /// </summary>
        public void Dispose()
        {
            TestataOrdine = null;
            this.ShowTabPromozioniCommand = null;
            this.ShowTabAssortimentoCommand = null;
            this.SetVisibilitaFiltroCommand = null;
            this.ShowImageCommand = null;
            this.Articolo = null;

            this.ItemSelezionato?.Dispose();
            this.ItemSelezionato = null;

            this.PanelAssortimento?.Dispose();
            this.PanelAssortimento = null;
            this.CloseCommand = null;
            this.ConfirmCommand = null;

            if (this.ListaPromozioni != null)
            {
                foreach (CellMultiPromoViewModel item in this.ListaPromozioni?.ToArray())
                {
                    item?.Dispose();
                }

                this.ListaPromozioni.Clear();
                this.ListaPromozioni = null;
            }
        }

        #endregion interface IDisposable
    }
}

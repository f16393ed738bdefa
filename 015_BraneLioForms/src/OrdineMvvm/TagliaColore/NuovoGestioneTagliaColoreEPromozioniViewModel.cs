/*
 * Drives an editing dialog for one order row, split into a size/colour panel and a promotions
 * panel that both work on a clone of the row. The constructor clones the row, builds whichever
 * panels the article and the promotion check call for, picks the active panel and only then sets
 * the confirm state, which reads the active panel, so that order matters. The panels report
 * changes through events that recompute whether Confirm is shown, and switching tabs refreshes the
 * panel coming into view. Confirm folds the size/colour quantities into the clone and raises
 * ConfirmPressed, while Close only raises ClosePressed.
 */
using System;
using System.Linq;

using GalaSoft.MvvmLight;

using Login.BraneLio;
using Login.BraneLio.Entity;

using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;
using Login.BraneLio.BLL;

using Xamarin.Forms.Internals;

namespace BraneLio.Forms.OrdineMvvm.TagliaColore
{
    public class NuovoGestioneTagliaColoreEPromozioniViewModel : ViewModelBase
    {
        private readonly TestataOrdine _testataOrdine;
        /// <summary>
        /// Only read once, to produce RigaOrdineClone; this class and the panels it builds work on
        /// the clone instead.
        /// </summary>
        private readonly RigaOrdine _rigaOrdineOriginal;
        /// <summary>
        /// The conversation id given to the constructor, passed on to the promotions panel and to
        /// every row view model built by AddRigaOrdine.
        /// </summary>
        private readonly Guid _functionId;

        #region EVENTI

        /// <summary>
        /// Raised with a null sender and null arguments, so handlers must not rely on either.
        /// </summary>
        public event EventHandler<EventArgs> ClosePressed;

        /// <summary>
        /// Raised after the confirm command has written the size/colour rows into RigaOrdineClone;
        /// sender and arguments are null here as well.
        /// </summary>
        public event EventHandler<EventArgs> ConfirmPressed;

        #endregion

        #region COSTRUTTORE

        public NuovoGestioneTagliaColoreEPromozioniViewModel(TestataOrdine testataOrdine, RigaOrdine rigaOrdine, System.Collections.Generic.List<RigaOrdine> listaRigheRicerca, bool isGestioneRicerca, bool isAggiuntaPromoDiretta, bool isDaPromo, Guid conversationId)
        {
            _testataOrdine = testataOrdine;
            _rigaOrdineOriginal = rigaOrdine;
            _functionId = conversationId;

            // Everything below binds to this clone, and it is the row that the confirm command
            // fills in.
            RigaOrdineClone = _rigaOrdineOriginal.Clone() as RigaOrdine;

            LoadDatiPannello(listaRigheRicerca, isGestioneRicerca, isAggiuntaPromoDiretta, isDaPromo);

            // Must follow LoadDatiPannello, because it reads the active-panel flag and the panel
            // view models that it creates.
            SetVisibilitaConferma();

            ShowPannelloTagliaColoreCommand = new Xamarin.Forms.Command(ShowPannelloTagliaColore);
            ShowPannelloPromozioniCommand = new Xamarin.Forms.Command(ShowPannelloPromozioni);

            CloseCommand = new Xamarin.Forms.Command(() => { ClosePressed?.Invoke(null, null); } );
            ConfirmCommand = new Xamarin.Forms.Command(() => 
            {
                if (RigaOrdineClone.art.IsGestitoATaglie || RigaOrdineClone.art.IsGestitoAColori)
                {
                    // The list is replaced rather than appended to, so confirming twice does not
                    // add the same rows twice.
                    RigaOrdineClone.listaRigheTagliaColore = new System.Collections.Generic.List<RigaOrdine>();
                    // Only cells with a positive quantity are kept; for example cells holding 2, 0
                    // and 3 give a list of two rows.
                    PannelloTagliaColore.ListaTaglieColori.Where(i => i.RigaOrdine.QuantitaImputata > 0).ForEach(i =>
                    {
                        RigaOrdineClone.listaRigheTagliaColore.Add(i.RigaOrdine);
                    });
                    // Continuing the example, the clone's quantity becomes 2 + 3 = 5, the sum of
                    // the kept rows.
                    RigaOrdineClone.QuantitaImputata = RigaOrdineClone.listaRigheTagliaColore.Sum((i) => i.QuantitaImputata);
                }

                ConfirmPressed?.Invoke(null, null);
            } );
        }

        #endregion

        #region PROPRIETA


        public RigaOrdine RigaOrdineClone { get; private set; }

        #region COMMAND

        public Xamarin.Forms.Command ShowPannelloTagliaColoreCommand { get; private set; }
        public Xamarin.Forms.Command ShowPannelloPromozioniCommand { get; private set; }

        #endregion

        #region STATO

        private bool _isActivePannelloTagliaColore;
        public bool IsActivePannelloTagliaColore
        {
            get
            {
                return _isActivePannelloTagliaColore;
            }

            set
            {
                _isActivePannelloTagliaColore = value;
                RaisePropertyChanged(nameof(IsActivePannelloTagliaColore));
            }
        }


        private bool _isActivePannelloPromozioni;
        public bool IsActivePannelloPromozioni
        {
            get
            {
                return _isActivePannelloPromozioni;
            }

            set
            {
                _isActivePannelloPromozioni = value;
                RaisePropertyChanged(nameof(IsActivePannelloPromozioni));
            }
        }

        #endregion

        #region VISIBILITA

        private bool _isVisibilePannelloTagliaColore;
        public bool IsVisibilePannelloTagliaColore
        {
            get
            {
                return _isVisibilePannelloTagliaColore;
            }

            set
            {
                _isVisibilePannelloTagliaColore = value;
                RaisePropertyChanged(nameof(IsVisibilePannelloTagliaColore));
            }
        }

        private bool _isVisibilePannelloPromozioni;
        public bool IsVisibilePannelloPromozioni
        {
            get
            {
                return _isVisibilePannelloPromozioni;
            }

            set
            {
                _isVisibilePannelloPromozioni = value;
                RaisePropertyChanged(nameof(IsVisibilePannelloPromozioni));
            }
        }

        #endregion


        #endregion


        #region METODI

        #region METODI - COMMAND

        /// <summary>
        /// Does nothing if this tab is already active, so repeated taps do not redo the refresh
        /// below.
        /// </summary>
        private void ShowPannelloTagliaColore() 
        {
            if (IsActivePannelloTagliaColore)
                return;

            IsActivePannelloTagliaColore = true;
            IsActivePannelloPromozioni = false;
            // The selected cell's promotion status and background colour are recomputed, since the
            // promotions tab may have changed its quantity or promotion.
            if (PannelloTagliaColore.TagliaColoreSelezionata != null)
            { 
                PannelloTagliaColore.TagliaColoreSelezionata.TipoStatoPromozione = PannelloTagliaColore.GetApplicabilitaPromo(PannelloTagliaColore.TagliaColoreSelezionata.RigaOrdine);
                PannelloTagliaColore.TagliaColoreSelezionata.SetRiferimentoBackgroundColorSconti();
            }
            // Refreshes the quantity of the selected cells, then each row's value reference, then
            // the overall row value from those references.
            PannelloTagliaColore.SetSelectedCellsQuantity();
            PannelloTagliaColore.ListaTaglieColori.ForEach(i => { i.SetRiferimentoValoreRiga(); });
            PannelloTagliaColore.SetValoreRiga();
        }

        /// <summary>
        /// Does nothing if this tab is already active.
        /// </summary>
        private void ShowPannelloPromozioni() 
        {
            if (IsActivePannelloPromozioni)
                return;

            IsActivePannelloTagliaColore = false;
            IsActivePannelloPromozioni = true;
            // The promotions panel remembers the size and colour it last loaded; a different
            // selection needs a full reload of its promotions.
            if (PannelloTagliaColore.TagliaColoreSelezionata?.RigaOrdine.CodiceTaglia != PannelloPromozioni.RiferimentoTagliaSelezionata || 
                PannelloTagliaColore.TagliaColoreSelezionata?.RigaOrdine.CodiceColore != PannelloPromozioni.RiferimentoColoreSelezionato)
            {
                PannelloPromozioni.LoadPromozioniRigaOrdine(PannelloTagliaColore.TagliaColoreSelezionata.RigaOrdine);
            }
            else 
            {
                // Same size and colour as last time, so only the figures that depend on quantity
                // are refreshed.
                PannelloPromozioni.AggiornaDatiDopoCambioQuantity();
            }
        }
         
        #endregion

        #region METODI - PANNELLO TARGLIA COLORE

        public NuovoPannelloTagliaColoreViewModel PannelloTagliaColore { get; private set; }

        private void PannelloTagliaColore_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of selected size/colour cell affects the tab visibility; other
            // property changes are ignored.
            if (e.PropertyName == nameof(PannelloTagliaColore.TagliaColoreSelezionata))
            { 
                // The promotions tab is shown only with a selected cell whose promotion status is
                // not Applicabile; no selection hides it.
                IsVisibilePannelloPromozioni = PannelloTagliaColore.TagliaColoreSelezionata != null && PannelloTagliaColore.TagliaColoreSelezionata.TipoStatoPromozione != TipoStatoPromozione.Applicabile;
            }
        }
        
        /// <summary>
        /// Raised by the size/colour panel when its quantities change, so Confirm can appear or
        /// disappear.
        /// </summary>
        private void PannelloTagliaColore_AggiornaVisibilitaConferma(object sender, System.EventArgs e)
        { 
            SetVisibilitaConferma();   
        }

        #endregion

        #region METODI - PANNELLO PROMOZIONI

        public NuovoPannelloPromozioniViewModel PannelloPromozioni { get; private set; }

        /// <summary>
        /// Same role for the promotions panel; the new value carried by the arguments is not used
        /// here.
        /// </summary>
        private void PannelloPromozioni_AggiornaVisibilitaConferma(object sender, NewValueEventArgs e)
        {
            SetVisibilitaConferma();
        }

        #endregion
        #endregion


        #region COMMAND - TOP

        public Xamarin.Forms.Command CloseCommand { get; private set; }
        public Xamarin.Forms.Command ConfirmCommand { get; private set; }

        private bool _isAlertClose;
        public bool IsAlertClose
        { 
            get { return _isAlertClose; }
            set { _isAlertClose = value; RaisePropertyChanged(nameof(IsAlertClose)); }
        }

        private bool _isVisibleConfirm;
        public bool IsVisibleConfirm
        { 
            get { return _isVisibleConfirm; }
            set { _isVisibleConfirm = value; RaisePropertyChanged(nameof(IsVisibleConfirm)); }
        }

        #region METODI

        private void SetVisibilitaConferma()
        { 
            // With the size/colour panel active, Confirm needs at least one cell with a positive
            // quantity, e.g. quantities 0 and 0 hide it and 0 and 1 show it.
            if (IsActivePannelloTagliaColore)
            {
                IsVisibleConfirm = PannelloTagliaColore.ListaTaglieColori.Any(i=>i.RigaOrdine.QuantitaImputata > 0);
            } 
            else 
            {
                // Otherwise the promotions panel's row alone decides, by its quantity being above
                // zero.
                IsVisibleConfirm = PannelloPromozioni.RigaOrdine.QuantitaImputata > 0;
            }
            // The close alert flag is always the opposite of Confirm's visibility.
            IsAlertClose = !IsVisibleConfirm;
        }

        #endregion
        #endregion

        private void LoadDatiPannello(System.Collections.Generic.List<RigaOrdine> righeRicercaCollection, bool isGestioneRicerca, bool isAggiuntaPromoDiretta, bool isDaPromo)
        { 
            // True when the article is handled by sizes, by colours or by both; this decides which
            // panels exist.
            bool isGestitoTaglieColori = RigaOrdineClone.art.IsGestitoATaglie || RigaOrdineClone.art.IsGestitoAColori;
            // The promotion check runs on the clone; its result decides whether the promotions
            // panel is built and is also passed to the size/colour panel.
            bool isRigaOrdinePromozionabileRicerca = GestioneDocumento.IsRigaOrdinePromozionabileRicerca(Ambiente.ambienteCorrente, _testataOrdine, RigaOrdineClone, null, null, false);
            if (isGestitoTaglieColori)
            {
                PannelloTagliaColore = new NuovoPannelloTagliaColoreViewModel(_testataOrdine, RigaOrdineClone, isRigaOrdinePromozionabileRicerca);
                PannelloTagliaColore.PropertyChanged += PannelloTagliaColore_PropertyChanged;
                PannelloTagliaColore.AggiornaVisibilitaConferma += PannelloTagliaColore_AggiornaVisibilitaConferma;
            }
            if (isRigaOrdinePromozionabileRicerca) 
            {
                PannelloPromozioni = new NuovoPannelloPromozioniViewModel(_testataOrdine, righeRicercaCollection, isGestioneRicerca, isAggiuntaPromoDiretta, _functionId);
                PannelloPromozioni.AggiornaVisibilitaConferma += PannelloPromozioni_AggiornaVisibilitaConferma;
                // With sizes or colours, promotions are loaded later, for the selected cell, when
                // ShowPannelloPromozioni runs; otherwise they are loaded now for the whole row.
                if (!isGestitoTaglieColori)
                { 
                    PannelloPromozioni.LoadPromozioniRigaOrdine(RigaOrdineClone); 
                }
            }

            // The promotions panel opens first on an article without sizes or colours, since
            // there is no size/colour panel; otherwise the size/colour panel starts active.
            // Exactly one of the two is active.
            IsActivePannelloPromozioni = !isGestitoTaglieColori;
            IsActivePannelloTagliaColore = !IsActivePannelloPromozioni;

            IsVisibilePannelloTagliaColore = isGestitoTaglieColori;
            // At start the promotions tab shows only for a promotable article without sizes or
            // colours; with sizes or colours it is later toggled by the selection handler.
            IsVisibilePannelloPromozioni = isRigaOrdinePromozionabileRicerca && !isGestitoTaglieColori;
        }

        public System.Collections.ObjectModel.ObservableCollection<ModelliRiga.RigaOrdineRicercaViewModel> RigheOrdineList { get; } = new System.Collections.ObjectModel.ObservableCollection<ModelliRiga.RigaOrdineRicercaViewModel>();

        public bool IsAccessoriValorizzabili { get; set; }

        /// <summary>
        /// Wraps the row with fixed settings and this dialog's conversation id, and appends it to
        /// the bound list.
        /// </summary>
        public void AddRigaOrdine(RigaOrdine rigaOrdine) => RigheOrdineList.Add(new ModelliRiga.RigaOrdineRicercaViewModel(rigaOrdine, false, null, false, false, 0, false, _functionId));
    }
}

/*
 * Shows one order row next to one list of related articles (alternatives, accessories, articles of
 * an accessory, kits, suggested, equipment or spare parts) and lets the user set quantities on
 * them before confirming. The constructor wraps a clone of the given row as the principal cell.
 * LoadDati then fills only the list picked by the first true flag, building each cell through
 * CreaCellaGraficaRigaOrdine, which wires its buttons back to this class. The IsActive flags work
 * as a tab selector kept by the Show methods, and SetObjectSelected routes every tap either to the
 * principal row or to the active tab's SelectedItem, raising ArticoloSelected. Quantity edits go
 * through ModificaQuantita, which validates, reprices and refreshes the confirm button; Close and
 * Confirm are only forwarded as events.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.ScontiAndImballi;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;
using Login.BraneLio.BLL;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using static Login.BraneLio.Ambiente;

namespace BraneLio.Forms.OrdineMvvm.AlternativiAccessori
{
    /// <summary>
    /// Implements IDisposable because it owns the principal cell and every list cell it creates.
    /// After Dispose the principal, the selections and the list properties are all null, so the
    /// instance is not meant to serve bindings or commands again.
    /// </summary>
    public class PannelloAlternativiAccessoriViewModel : ViewModelBase, IDisposable
    {
        #region Private

        /// <summary>
        /// Given to every cell and embedded in the MessagingCenter message name for the size/colour
        /// search, so subscribers listening under a different id do not react to this panel.
        /// </summary>
        private readonly Guid _conversationId;
        /// <summary>
        /// Order header shared by every lookup, pricing and validation call in this class; rows
        /// built for the lists copy its IDElaborazione and ProgressivoElaborazione.
        /// </summary>
        private readonly TestataOrdine _testataOrdine;
        /// <summary>
        /// Brand list read once in the constructor; CreaCellaGraficaRigaOrdine searches it by
        /// CodiceMarca for each cell's brand description.
        /// </summary>
        private readonly List<MarcaArticolo> _marcheArticolo;
        /// <summary>
        /// This list and the next are only handed, with the header, to each cell's
        /// LoadPromozioneRigaOrdine.
        /// </summary>
        private readonly List<TestataPromozioneRidotta> _promozioniDisponibili;
        private readonly List<string> _articoliInPromozioneDisponibili;
        /// <summary>
        /// Cell wrapping the clone of the row the panel was opened for. Every LoadLista method
        /// reads the article code from it, and SetConfirmVisibility counts it as one more row.
        /// </summary>
        private RigaOrdineRicercaViewModel _rigaOrdineSelezionata;

        /// <summary>
        /// Tab flags. Each Show method sets exactly one of them true and the other six false, and
        /// SetObjectSelected checks them in this order to pick which SelectedItem receives a tapped
        /// cell.
        /// </summary>
        private bool _isActiveAlternativi;
        private bool _isActiveAccessori;
        private bool _isActiveArticoliAccessorio;
        private bool _isActiveKit;
        private bool _isActiveConsigliati;
        private bool _isActiveAttrezzature;
        private bool _isActiveRicambi;

        /// <summary>
        /// Current selection per tab. Each setter clears IsSelected on the previous cell and sets
        /// it on the new one, so a cell's own highlight follows these fields.
        /// </summary>
        private RigaOrdineRicercaViewModel _selectedItemAlternativi;
        private RigaOrdineRicercaViewModel _selectedItemAccessori;
        private RigaOrdineRicercaViewModel _selectedItemArticoliAccessorio;
        private RigaOrdineRicercaViewModel _selectedItemKit;
        private RigaOrdineRicercaViewModel _selectedItemConsigliati;
        private RigaOrdineRicercaViewModel _selectedItemAttrezzature;
        private RigaOrdineRicercaViewModel _selectedItemRicambi;

        /// <summary>
        /// Count label for the active tab, written only by the Show methods from the list count at
        /// the moment of switching.
        /// </summary>
        private string _totaleArticoli;
        /// <summary>
        /// Confirm button text, rebuilt by SetConfirmVisibility from the translated label and the
        /// number of rows with a positive quantity.
        /// </summary>
        private string _labelAggiungi;

        /// <summary>
        /// True only when the principal cell exists and at least one row, in any list or the
        /// principal, has a positive quantity.
        /// </summary>
        private bool _isVisibleConferma;

        #endregion

        #region Event
        /// <summary>
        /// This event and ConfirmPressed are raised with a null sender and null arguments by
        /// CloseCommand and ConfirmCommand; the subscriber does the actual closing or adding.
        /// </summary>
        public event EventHandler<EventArgs> ClosePressed;
        public event EventHandler<EventArgs> ConfirmPressed;
        /// <summary>
        /// Carries the article of the newly selected row. IsSelectedRigaOriginal raises it whenever
        /// it is set to true, and each SelectedItem setter raises it when given a new non-null
        /// cell.
        /// </summary>
        public event EventHandler<NewValueEventArgs> ArticoloSelected;

        #endregion

        #region Constructor

        /// <summary>
        /// Only the first true list flag matters, in the order alternatives, accessories, articles
        /// of an accessory, kit, suggested, equipment, spare parts. LoadDati is async void and
        /// awaits a delay, so the constructor returns before the list is filled; bindings first see
        /// empty lists and are updated later through property-change notifications.
        /// </summary>
        public PannelloAlternativiAccessoriViewModel(TestataOrdine testataOrdine, RigaOrdine rigaOrdine, List<TestataPromozioneRidotta> promozioniDisponibili, List<string> articoliInPromozioneDisponibili, bool isAlternativi, bool isAccessori, bool isArticoliAccessorio, bool isKit, bool isConsigliati, bool isAttrezzature, bool isRicambi, Guid conversationId)
        {
            _testataOrdine = testataOrdine;
            _promozioniDisponibili = promozioniDisponibili;
            _articoliInPromozioneDisponibili = articoliInPromozioneDisponibili;
            _conversationId = conversationId;
            // Loaded before the first CreaCellaGraficaRigaOrdine call below, which needs it to
            // resolve the brand description.
            _marcheArticolo = ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo();
            // The principal cell wraps the result of Clone rather than the argument itself; the
            // `as` cast gives null if Clone returns another type, and the next line would then
            // fail.
            RigaOrdineSelezionata = CreaCellaGraficaRigaOrdine(rigaOrdine.Clone() as RigaOrdine);
            // SetObjectSelected reads this flag to tell the principal row from list rows, so it
            // must be set before any tap or Show call.
            RigaOrdineSelezionata.IsRigaPrincipalePerAlternativiAccessori = true;
            // Must follow the two lines above, because every LoadLista method reads the article
            // code through RigaOrdineSelezionata.
            LoadDati(isAlternativi, isAccessori, isArticoliAccessorio, isKit, isConsigliati, isAttrezzature, isRicambi);
        }

        #endregion



        #region Property
        /// <summary>
        /// Starts true, so the principal row counts as selected before the user taps anything.
        /// </summary>
        private bool _isSelectedRigaOriginal = true;

        /// <summary>
        /// The seven collections are bound by the view. The LoadLista methods only append to them,
        /// and Dispose empties them and sets them to null.
        /// </summary>
        public ObservableCollection<RigaOrdineRicercaViewModel> ListaAlternativi { get; set; } = new ObservableCollection<RigaOrdineRicercaViewModel>();

        public ObservableCollection<RigaOrdineRicercaViewModel> ListaAccessori { get; set; } = new ObservableCollection<RigaOrdineRicercaViewModel>();

        public ObservableCollection<RigaOrdineRicercaViewModel> ListaArticoliAccessorio { get; set; } = new ObservableCollection<RigaOrdineRicercaViewModel>();

        public ObservableCollection<RigaOrdineRicercaViewModel> ListaKit { get; set; } = new ObservableCollection<RigaOrdineRicercaViewModel>();

        public ObservableCollection<RigaOrdineRicercaViewModel> ListaConsigliati { get; set; } = new ObservableCollection<RigaOrdineRicercaViewModel>();

        public ObservableCollection<RigaOrdineRicercaViewModel> ListaAttrezzature { get; set; } = new ObservableCollection<RigaOrdineRicercaViewModel>();

        public ObservableCollection<RigaOrdineRicercaViewModel> ListaRicambi { get; set; } = new ObservableCollection<RigaOrdineRicercaViewModel>();

        /// <summary>
        /// A new Command is built on every read. Running it routes the principal cell through
        /// SetObjectSelected, which also clears every list selection.
        /// </summary>
        public Command SelectedRigaOriginal
        {
            get
            {
                return new Command(() =>
                {
                    SetObjectSelected(RigaOrdineSelezionata);
                });
            }
        }

        public RigaOrdineRicercaViewModel RigaOrdineSelezionata
        {
            get => _rigaOrdineSelezionata;
            set => Set(ref _rigaOrdineSelezionata, value);
        }

        /// <summary>
        /// The setter raises the change even when the value does not change, and raises
        /// ArticoloSelected on every assignment of true, including repeated ones from
        /// SetObjectSelected. With a null principal cell the event carries null.
        /// </summary>
        public bool IsSelectedRigaOriginal
        {
            get { return _isSelectedRigaOriginal; }
            set
            {
                _isSelectedRigaOriginal = value;
                RaisePropertyChanged();
                if (value)
                    ArticoloSelected?.Invoke(this, new NewValueEventArgs(RigaOrdineSelezionata?.RigaOrdine.art));
            }
        }

        /// <summary>
        /// Each Show command getter returns a new Command bound to the matching private Show
        /// method.
        /// </summary>
        public Command ShowAlternativiCommand
        {
            get
            {
                return new Command(ShowAlternativi);
            }
        }

        public Command ShowAccessoriCommand
        {
            get
            {
                return new Command(ShowAccessori);
            }
        }

        public Command ShowArticoliAccessorioCommand
        {
            get
            {
                return new Command(ShowArticoliAccessorio);
            }
        }

        public Command ShowKitCommand
        {
            get
            {
                return new Command(ShowKit);
            }
        }

        public Command ShowConsigliatiCommand
        {
            get
            {
                return new Command(ShowConsigliati);
            }
        }

        public Command ShowAttrezzatureCommand
        {
            get
            {
                return new Command(ShowAttrezzature);
            }
        }

        public Command ShowRicambiCommand
        {
            get
            {
                return new Command(ShowRicambi);
            }
        }

        /// <summary>
        /// The check limits the extra IsVisibleAlternativi notification to real changes; that
        /// property has no setter and depends on this flag and on the list having items.
        /// </summary>
        public bool IsActiveAlternativi
        {
            get => _isActiveAlternativi;
            set
            {
                if (_isActiveAlternativi != value)
                {
                    Set(ref _isActiveAlternativi, value);
                    RaisePropertyChanged("IsVisibleAlternativi");
                }
            }
        }

        /// <summary>
        /// Same pattern as IsActiveAlternativi, refreshing IsVisibleAccessori.
        /// </summary>
        public bool IsActiveAccessori
        {
            get => _isActiveAccessori;
            set
            {
                if (_isActiveAccessori != value)
                {
                    Set(ref _isActiveAccessori, value);
                    RaisePropertyChanged("IsVisibleAccessori");
                }
            }
        }

        /// <summary>
        /// Notifies IsVisibleArticoliAccessori, which is the actual name of the visibility property
        /// and differs from this flag's suffix; a rename must keep the two in step.
        /// </summary>
        public bool IsActiveArticoliAccessorio
        {
            get => _isActiveArticoliAccessorio;
            set
            {
                if (_isActiveArticoliAccessorio != value)
                {
                    Set(ref _isActiveArticoliAccessorio, value);
                    RaisePropertyChanged("IsVisibleArticoliAccessori");
                }
            }
        }

        /// <summary>
        /// Same pattern as IsActiveAlternativi, refreshing IsVisibleKit.
        /// </summary>
        public bool IsActiveKit
        {
            get => _isActiveKit;
            set
            {
                if (_isActiveKit != value)
                {
                    Set(ref _isActiveKit, value);
                    RaisePropertyChanged("IsVisibleKit");
                }
            }
        }

        /// <summary>
        /// Same pattern as IsActiveAlternativi, refreshing IsVisibleConsigliati.
        /// </summary>
        public bool IsActiveConsigliati
        {
            get => _isActiveConsigliati;
            set
            {
                if (_isActiveConsigliati != value)
                {
                    Set(ref _isActiveConsigliati, value);
                    RaisePropertyChanged("IsVisibleConsigliati");
                }
            }
        }

        /// <summary>
        /// Same pattern as IsActiveAlternativi, refreshing IsVisibleAttrezzature.
        /// </summary>
        public bool IsActiveAttrezzature
        {
            get => _isActiveAttrezzature;
            set
            {
                if (_isActiveAttrezzature != value)
                {
                    Set(ref _isActiveAttrezzature, value);
                    RaisePropertyChanged("IsVisibleAttrezzature");
                }
            }
        }

        /// <summary>
        /// Same pattern as IsActiveAlternativi, refreshing IsVisibleRicambi.
        /// </summary>
        public bool IsActiveRicambi
        {
            get => _isActiveRicambi;
            set
            {
                if (_isActiveRicambi != value)
                {
                    Set(ref _isActiveRicambi, value);
                    RaisePropertyChanged("IsVisibleRicambi");
                }
            }
        }

        /// <summary>
        /// Does nothing if this tab is already active, so tapping it again keeps the label and the
        /// current selection. Otherwise it makes this the only active flag, writes the count label
        /// from this list and moves the selection back to the principal row.
        /// </summary>
        private void ShowAlternativi()
        {
            if (!IsActiveAlternativi)
            {
                IsActiveAlternativi = true;
                IsActiveAccessori = false;
                IsActiveArticoliAccessorio = false;
                IsActiveKit = false;
                IsActiveConsigliati = false;
                IsActiveAttrezzature = false;
                IsActiveRicambi = false;
                var recordCount = ListaAlternativi.Count();
                // The singular form is chosen only for exactly one row. Zero falls into the plural
                // branch and gives "0 articoli"; 1234 gives "1,234 articoli" with the current
                // culture's group separator.
                TotaleArticoli = recordCount == 1
                    ? $"1 articolo"
                    : $"{recordCount:#,0} articoli";
                // Selection returns to the principal row because the previous tab's selected cell
                // is not in this list; SetObjectSelected then clears every list selection.
                SetObjectSelected(RigaOrdineSelezionata);
            }
        }

        /// <summary>
        /// Same steps as ShowAlternativi, for ListaAccessori.
        /// </summary>
        private void ShowAccessori()
        {
            if (!IsActiveAccessori)
            {
                IsActiveAlternativi = false;
                IsActiveAccessori = true;
                IsActiveArticoliAccessorio = false;
                IsActiveKit = false;
                IsActiveConsigliati = false;
                IsActiveAttrezzature = false;
                IsActiveRicambi = false;
                var recordCount = ListaAccessori.Count();
                TotaleArticoli = recordCount == 1
                    ? $"1 articolo"
                    : $"{recordCount:#,0} articoli";
                SetObjectSelected(RigaOrdineSelezionata);
            }
        }

        /// <summary>
        /// Same steps as ShowAlternativi, for ListaArticoliAccessorio.
        /// </summary>
        private void ShowArticoliAccessorio()
        {
            if (!IsActiveArticoliAccessorio)
            {
                IsActiveAlternativi = false;
                IsActiveAccessori = false;
                IsActiveArticoliAccessorio = true;
                IsActiveKit = false;
                IsActiveConsigliati = false;
                IsActiveAttrezzature = false;
                IsActiveRicambi = false;
                var recordCount = ListaArticoliAccessorio.Count();
                TotaleArticoli = recordCount == 1
                    ? $"1 articolo"
                    : $"{recordCount:#,0} articoli";
                SetObjectSelected(RigaOrdineSelezionata);
            }
        }

        /// <summary>
        /// Same steps as ShowAlternativi, for ListaKit.
        /// </summary>
        private void ShowKit()
        {
            if (!IsActiveKit)
            {
                IsActiveAlternativi = false;
                IsActiveAccessori = false;
                IsActiveArticoliAccessorio = false;
                IsActiveKit = true;
                IsActiveConsigliati = false;
                IsActiveAttrezzature = false;
                IsActiveRicambi = false;
                var recordCount = ListaKit.Count();
                TotaleArticoli = recordCount == 1
                    ? $"1 articolo"
                    : $"{recordCount:#,0} articoli";
                SetObjectSelected(RigaOrdineSelezionata);
            }
        }

        /// <summary>
        /// Same steps as ShowAlternativi, for ListaConsigliati.
        /// </summary>
        private void ShowConsigliati()
        {
            if (!IsActiveConsigliati)
            {
                IsActiveAlternativi = false;
                IsActiveAccessori = false;
                IsActiveArticoliAccessorio = false;
                IsActiveKit = false;
                IsActiveConsigliati = true;
                IsActiveAttrezzature = false;
                IsActiveRicambi = false;
                var recordCount = ListaConsigliati.Count();
                TotaleArticoli = recordCount == 1
                    ? $"1 articolo"
                    : $"{recordCount:#,0} articoli";
                SetObjectSelected(RigaOrdineSelezionata);
            }
        }

        /// <summary>
        /// Same steps as ShowAlternativi, for ListaAttrezzature.
        /// </summary>
        private void ShowAttrezzature()
        {
            if (!IsActiveAttrezzature)
            {
                IsActiveAlternativi = false;
                IsActiveAccessori = false;
                IsActiveArticoliAccessorio = false;
                IsActiveKit = false;
                IsActiveConsigliati = false;
                IsActiveAttrezzature = true;
                IsActiveRicambi = false;
                var recordCount = ListaAttrezzature.Count();
                TotaleArticoli = recordCount == 1
                    ? $"1 articolo"
                    : $"{recordCount:#,0} articoli";
                SetObjectSelected(RigaOrdineSelezionata);
            }
        }

        /// <summary>
        /// Same steps as ShowAlternativi, for ListaRicambi.
        /// </summary>
        private void ShowRicambi()
        {
            if (!IsActiveRicambi)
            {
                IsActiveAlternativi = false;
                IsActiveAccessori = false;
                IsActiveArticoliAccessorio = false;
                IsActiveKit = false;
                IsActiveConsigliati = false;
                IsActiveAttrezzature = false;
                IsActiveRicambi = true;
                var recordCount = ListaRicambi.Count();
                TotaleArticoli = recordCount == 1
                    ? $"1 articolo"
                    : $"{recordCount:#,0} articoli";
                SetObjectSelected(RigaOrdineSelezionata);
            }
        }

        #region Alternativi

        /// <summary>
        /// Setting null only deselects the old cell and raises no ArticoloSelected;
        /// SetObjectSelected uses this to clear the tab. A new non-null cell is highlighted and
        /// passed to SetObjectSelected, which sets IsSelectedRigaOriginal to false and assigns this
        /// same cell back, a no-op thanks to the inequality check; then ArticoloSelected reports
        /// the cell's article.
        /// </summary>
        public RigaOrdineRicercaViewModel SelectedItemAlternativi
        {
            get
            {
                return _selectedItemAlternativi;
            }
            set
            {
                if (_selectedItemAlternativi != value)
                {
                    if (_selectedItemAlternativi != null)
                    {
                        _selectedItemAlternativi.IsSelected = false;
                    }
                    _selectedItemAlternativi = value;
                    RaisePropertyChanged();
                    if (_selectedItemAlternativi != null)
                    {
                        _selectedItemAlternativi.IsSelected = true;
                        SetObjectSelected(_selectedItemAlternativi);
                        ArticoloSelected?.Invoke(this, new NewValueEventArgs(_selectedItemAlternativi.RigaOrdine.art));
                    }
                }
            }
        }

        /// <summary>
        /// Hidden when the list is empty even if its tab is active: with zero alternatives the
        /// active tab shows only the "0 articoli" label.
        /// </summary>
        public bool IsVisibleAlternativi
        {
            get { return ListaAlternativi.Any() && IsActiveAlternativi; }
        }

        /// <summary>
        /// Appends without clearing, so a second call would duplicate the rows; LoadDati calls it
        /// at most once. Each returned article becomes a new RigaOrdine filled by
        /// PopolaRigaDaArticolo with the value 1 and the header, then wrapped by
        /// CreaCellaGraficaRigaOrdine.
        /// </summary>
        private void LoadListaAlternativi()
        {
            var alternativi = GestioneArticolo.GetListaAlternativiXArticolo(ambienteCorrente, RigaOrdineSelezionata.RigaOrdine.art.CodiceInterno, _testataOrdine);

            foreach (var art in alternativi)
            {
                var rigaOrdine = new RigaOrdine();
                // The row is passed by ref, so the called method may replace the instance; the key
                // assignments and the wrapping below use whatever it leaves in rigaOrdine.
                GestioneDocumento.PopolaRigaDaArticolo(ambienteCorrente, ref rigaOrdine, art.art, 1, _testataOrdine);
                // Aggiungo le chiavi dell'ordine
                rigaOrdine.IDElaborazione = _testataOrdine.IDElaborazione;
                // The keys are written after PopolaRigaDaArticolo, so they override any key values
                // that call may have set on the row.
                rigaOrdine.ProgressivoElaborazione = _testataOrdine.ProgressivoElaborazione;

                var elemento = CreaCellaGraficaRigaOrdine(rigaOrdine);
                ListaAlternativi.Add(elemento);
            }
            // Needed because IsVisibleAlternativi depends on the list contents and has no setter
            // to raise its own change.
            RaisePropertyChanged("IsVisibleAlternativi");
        }

        #endregion

        #region Accessori

        /// <summary>
        /// Same selection rules as SelectedItemAlternativi, for the accessories tab.
        /// </summary>
        public RigaOrdineRicercaViewModel SelectedItemAccessori
        {
            get
            {
                return _selectedItemAccessori;
            }
            set
            {
                if (_selectedItemAccessori != value)
                {
                    if (_selectedItemAccessori != null)
                    {
                        _selectedItemAccessori.IsSelected = false;
                    }
                    _selectedItemAccessori = value;
                    RaisePropertyChanged();
                    if (_selectedItemAccessori != null)
                    {
                        _selectedItemAccessori.IsSelected = true;
                        SetObjectSelected(_selectedItemAccessori);
                        ArticoloSelected?.Invoke(this, new NewValueEventArgs(_selectedItemAccessori.RigaOrdine.art));
                    }
                }
            }
        }

        /// <summary>
        /// Visible only with at least one accessory and its tab active.
        /// </summary>
        public bool IsVisibleAccessori
        {
            get { return ListaAccessori.Any() && IsActiveAccessori; }
        }

        /// <summary>
        /// Same construction as LoadListaAlternativi, from GetListaAccessoriXArticolo; appends to
        /// ListaAccessori and refreshes its visibility.
        /// </summary>
        private void LoadListaAccessori()
        {
            var accessori = GestioneArticolo.GetListaAccessoriXArticolo(ambienteCorrente, RigaOrdineSelezionata.RigaOrdine.art.CodiceInterno, _testataOrdine);

            foreach (var art in accessori)
            {
                var rigaOrdine = new RigaOrdine();
                GestioneDocumento.PopolaRigaDaArticolo(ambienteCorrente, ref rigaOrdine, art.art, 1, _testataOrdine);
                // Aggiungo le chiavi dell'ordine
                rigaOrdine.IDElaborazione = _testataOrdine.IDElaborazione;
                rigaOrdine.ProgressivoElaborazione = _testataOrdine.ProgressivoElaborazione;

                var elemento = CreaCellaGraficaRigaOrdine(rigaOrdine);
                ListaAccessori.Add(elemento);
            }
            RaisePropertyChanged("IsVisibleAccessori");
        }

        #endregion

        #region ArticoliAccessorio

        /// <summary>
        /// Same selection rules as SelectedItemAlternativi, for ListaArticoliAccessorio.
        /// </summary>
        public RigaOrdineRicercaViewModel SelectedItemArticoliAccessorio
        {
            get
            {
                return _selectedItemArticoliAccessorio;
            }
            set
            {
                if (_selectedItemArticoliAccessorio != value)
                {
                    if (_selectedItemArticoliAccessorio != null)
                    {
                        _selectedItemArticoliAccessorio.IsSelected = false;
                    }
                    _selectedItemArticoliAccessorio = value;
                    RaisePropertyChanged();
                    if (_selectedItemArticoliAccessorio != null)
                    {
                        _selectedItemArticoliAccessorio.IsSelected = true;
                        SetObjectSelected(_selectedItemArticoliAccessorio);
                        ArticoloSelected?.Invoke(this, new NewValueEventArgs(_selectedItemArticoliAccessorio.RigaOrdine.art));
                    }
                }
            }
        }

        public bool IsVisibleArticoliAccessori
        {
            get { return ListaArticoliAccessorio.Any() && IsActiveArticoliAccessorio; }
        }

        /// <summary>
        /// Same construction as LoadListaAlternativi, from GetListaArticoliXAccessorio, refreshing
        /// IsVisibleArticoliAccessori.
        /// </summary>
        private void LoadListaArticoliAccessorio()
        {
            var articoliAccessorio = GestioneArticolo.GetListaArticoliXAccessorio(ambienteCorrente, RigaOrdineSelezionata.RigaOrdine.art.CodiceInterno, _testataOrdine);

            foreach (var art in articoliAccessorio)
            {
                var rigaOrdine = new RigaOrdine();
                GestioneDocumento.PopolaRigaDaArticolo(ambienteCorrente, ref rigaOrdine, art.art, 1, _testataOrdine);
                // Aggiungo le chiavi dell'ordine
                rigaOrdine.IDElaborazione = _testataOrdine.IDElaborazione;
                rigaOrdine.ProgressivoElaborazione = _testataOrdine.ProgressivoElaborazione;

                var elemento = CreaCellaGraficaRigaOrdine(rigaOrdine);
                ListaArticoliAccessorio.Add(elemento);
            }
            RaisePropertyChanged("IsVisibleArticoliAccessori");
        }


        #endregion

        #region Kit

        /// <summary>
        /// Same selection rules as SelectedItemAlternativi, for the kit tab.
        /// </summary>
        public RigaOrdineRicercaViewModel SelectedItemKit
        {
            get
            {
                return _selectedItemKit;
            }
            set
            {
                if (_selectedItemKit != value)
                {
                    if (_selectedItemKit != null)
                    {
                        _selectedItemKit.IsSelected = false;
                    }
                    _selectedItemKit = value;
                    RaisePropertyChanged();
                    if (_selectedItemKit != null)
                    {
                        _selectedItemKit.IsSelected = true;
                        SetObjectSelected(_selectedItemKit);
                        ArticoloSelected?.Invoke(this, new NewValueEventArgs(_selectedItemKit.RigaOrdine.art));
                    }
                }
            }
        }

        public bool IsVisibleKit
        {
            get { return ListaKit.Any() && IsActiveKit; }
        }

        /// <summary>
        /// Same construction as LoadListaAlternativi, from GetListaKitXArticolo, refreshing
        /// IsVisibleKit.
        /// </summary>
        private void LoadListaKit()
        {
            var lstKit = GestioneArticolo.GetListaKitXArticolo(ambienteCorrente, RigaOrdineSelezionata.RigaOrdine.art.CodiceInterno, _testataOrdine);

            foreach (var art in lstKit)
            {
                var rigaOrdine = new RigaOrdine();
                GestioneDocumento.PopolaRigaDaArticolo(ambienteCorrente, ref rigaOrdine, art.art, 1, _testataOrdine);
                // Aggiungo le chiavi dell'ordine
                rigaOrdine.IDElaborazione = _testataOrdine.IDElaborazione;
                rigaOrdine.ProgressivoElaborazione = _testataOrdine.ProgressivoElaborazione;

                var elemento = CreaCellaGraficaRigaOrdine(rigaOrdine);
                ListaKit.Add(elemento);
            }
            RaisePropertyChanged("IsVisibleKit");
        }

        #endregion

        #region Consigliati

        /// <summary>
        /// Same selection rules as SelectedItemAlternativi, for the suggested tab.
        /// </summary>
        public RigaOrdineRicercaViewModel SelectedItemConsigliati
        {
            get
            {
                return _selectedItemConsigliati;
            }
            set
            {
                if (_selectedItemConsigliati != value)
                {
                    if (_selectedItemConsigliati != null)
                    {
                        _selectedItemConsigliati.IsSelected = false;
                    }
                    _selectedItemConsigliati = value;
                    RaisePropertyChanged();
                    if (_selectedItemConsigliati != null)
                    {
                        _selectedItemConsigliati.IsSelected = true;
                        SetObjectSelected(_selectedItemConsigliati);
                        ArticoloSelected?.Invoke(this, new NewValueEventArgs(_selectedItemConsigliati.RigaOrdine.art));
                    }
                }
            }
        }

        public bool IsVisibleConsigliati
        {
            get { return ListaConsigliati.Any() && IsActiveConsigliati; }
        }

        /// <summary>
        /// Same construction as LoadListaAlternativi, from GetListaConsigliatiXArticolo, refreshing
        /// IsVisibleConsigliati.
        /// </summary>
        private void LoadListaConsigliati()
        {
            var lstConsigliati = GestioneArticolo.GetListaConsigliatiXArticolo(ambienteCorrente, RigaOrdineSelezionata.RigaOrdine.art.CodiceInterno, _testataOrdine);

            foreach (var art in lstConsigliati)
            {
                var rigaOrdine = new RigaOrdine();
                GestioneDocumento.PopolaRigaDaArticolo(ambienteCorrente, ref rigaOrdine, art.art, 1, _testataOrdine);
                // Aggiungo le chiavi dell'ordine
                rigaOrdine.IDElaborazione = _testataOrdine.IDElaborazione;
                rigaOrdine.ProgressivoElaborazione = _testataOrdine.ProgressivoElaborazione;

                var elemento = CreaCellaGraficaRigaOrdine(rigaOrdine);
                ListaConsigliati.Add(elemento);
            }
            RaisePropertyChanged("IsVisibleConsigliati");
        }

        #endregion

        #region Attrezzature

        /// <summary>
        /// Same selection rules as SelectedItemAlternativi, for the equipment tab.
        /// </summary>
        public RigaOrdineRicercaViewModel SelectedItemAttrezzature
        {
            get
            {
                return _selectedItemAttrezzature;
            }
            set
            {
                if (_selectedItemAttrezzature != value)
                {
                    if (_selectedItemAttrezzature != null)
                    {
                        _selectedItemAttrezzature.IsSelected = false;
                    }
                    _selectedItemAttrezzature = value;
                    RaisePropertyChanged();
                    if (_selectedItemAttrezzature != null)
                    {
                        _selectedItemAttrezzature.IsSelected = true;
                        SetObjectSelected(_selectedItemAttrezzature);
                        ArticoloSelected?.Invoke(this, new NewValueEventArgs(_selectedItemAttrezzature.RigaOrdine.art));
                    }
                }
            }
        }

        public bool IsVisibleAttrezzature
        {
            get { return ListaAttrezzature.Any() && IsActiveAttrezzature; }
        }

        /// <summary>
        /// Same construction as LoadListaAlternativi, from GetListaAttrezzatureXArticolo,
        /// refreshing IsVisibleAttrezzature.
        /// </summary>
        private void LoadListaAttrezzature()
        {
            var lstAttrezzature = GestioneArticolo.GetListaAttrezzatureXArticolo(ambienteCorrente, RigaOrdineSelezionata.RigaOrdine.art.CodiceInterno, _testataOrdine);

            foreach (var art in lstAttrezzature)
            {
                var rigaOrdine = new RigaOrdine();
                GestioneDocumento.PopolaRigaDaArticolo(ambienteCorrente, ref rigaOrdine, art.art, 1, _testataOrdine);
                // Aggiungo le chiavi dell'ordine
                rigaOrdine.IDElaborazione = _testataOrdine.IDElaborazione;
                rigaOrdine.ProgressivoElaborazione = _testataOrdine.ProgressivoElaborazione;

                var elemento = CreaCellaGraficaRigaOrdine(rigaOrdine);
                ListaAttrezzature.Add(elemento);
            }
            RaisePropertyChanged("IsVisibleAttrezzature");
        }

        #endregion

        #region Ricambi

        /// <summary>
        /// Same selection rules as SelectedItemAlternativi, for the spare-parts tab.
        /// </summary>
        public RigaOrdineRicercaViewModel SelectedItemRicambi
        {
            get
            {
                return _selectedItemRicambi;
            }
            set
            {
                if (_selectedItemRicambi != value)
                {
                    if (_selectedItemRicambi != null)
                    {
                        _selectedItemRicambi.IsSelected = false;
                    }
                    _selectedItemRicambi = value;
                    RaisePropertyChanged();
                    if (_selectedItemRicambi != null)
                    {
                        _selectedItemRicambi.IsSelected = true;
                        SetObjectSelected(_selectedItemRicambi);
                        ArticoloSelected?.Invoke(this, new NewValueEventArgs(_selectedItemRicambi.RigaOrdine.art));
                    }
                }
            }
        }

        public bool IsVisibleRicambi
        {
            get { return ListaRicambi.Any() && IsActiveRicambi; }
        }

        /// <summary>
        /// Same construction as LoadListaAlternativi, from GetListaRicambiXArticolo, refreshing
        /// IsVisibleRicambi.
        /// </summary>
        private void LoadListaRicambi()
        {
            var lstRicambi = GestioneArticolo.GetListaRicambiXArticolo(ambienteCorrente, RigaOrdineSelezionata.RigaOrdine.art.CodiceInterno, _testataOrdine);

            foreach (var art in lstRicambi)
            {
                var rigaOrdine = new RigaOrdine();
                GestioneDocumento.PopolaRigaDaArticolo(ambienteCorrente, ref rigaOrdine, art.art, 1, _testataOrdine);
                // Aggiungo le chiavi dell'ordine
                rigaOrdine.IDElaborazione = _testataOrdine.IDElaborazione;
                rigaOrdine.ProgressivoElaborazione = _testataOrdine.ProgressivoElaborazione;

                var elemento = CreaCellaGraficaRigaOrdine(rigaOrdine);
                ListaRicambi.Add(elemento);
            }
            RaisePropertyChanged("IsVisibleRicambi");
        }

        #endregion


        /// <summary>
        /// Only raises ClosePressed; this class neither closes a popup nor discards rows here,
        /// leaving both to the subscriber.
        /// </summary>
        public Command CloseCommand
        {
            get
            {
                return new Command(() =>
                {
                    ClosePressed?.Invoke(null, null);
                });
            }
        }

        /// <summary>
        /// Only raises ConfirmPressed; reading which rows have a positive quantity and adding them
        /// to the order is left to the subscriber.
        /// </summary>
        public Command ConfirmCommand
        {
            get
            {
                return new Command(() =>
                {
                    ConfirmPressed?.Invoke(null, null);
                });
            }
        }

        public string TotaleArticoli
        {
            get => _totaleArticoli;
            set => Set(ref _totaleArticoli, value);
        }

        public string LabelAggiungi
        {
            get => _labelAggiungi;
            set => Set(ref _labelAggiungi, value);
        }

        public bool IsVisibleConferma
        {
            get => _isVisibleConferma;
            set => Set(ref _isVisibleConferma, value);
        }

        /// <summary>
        /// Counts rows with QuantitaImputata above zero across the principal and all seven lists,
        /// not only the active tab. Example: principal at 2, two alternatives at 1 and one at 0
        /// give 3, so the label becomes the translated text followed by " (3)" and the button
        /// shows. Called after loading, after each applied quantity change and after the discount
        /// popup's confirm.
        /// </summary>
        private void SetConfirmVisibility()
        {
            // The principal row adds at most 1, whatever its quantity; a null principal adds 0.
            var countSelected = (RigaOrdineSelezionata != null && RigaOrdineSelezionata.RigaOrdine.QuantitaImputata > 0 ? 1 : 0);
            countSelected += ListaAlternativi.Count(r => r.RigaOrdine.QuantitaImputata > 0);
            countSelected += ListaAccessori.Count(r => r.RigaOrdine.QuantitaImputata > 0);
            countSelected += ListaArticoliAccessorio.Count(r => r.RigaOrdine.QuantitaImputata > 0);
            countSelected += ListaKit.Count(r => r.RigaOrdine.QuantitaImputata > 0);
            countSelected += ListaConsigliati.Count(r => r.RigaOrdine.QuantitaImputata > 0);
            countSelected += ListaAttrezzature.Count(r => r.RigaOrdine.QuantitaImputata > 0);
            countSelected += ListaRicambi.Count(r => r.RigaOrdine.QuantitaImputata > 0);

            // The #,0 format groups thousands in the current culture, so 1500 selected rows would
            // read "(1,500)" with the local separator.
            LabelAggiungi = $"{TranslateHelper.GetLabel("PannelloAlternativiAccessori.AggiungiAlCarrello")} ({countSelected:#,0})";
            // The null check matters on its own, because the lists can still give a non-zero count
            // when the principal cell is missing.
            IsVisibleConferma = RigaOrdineSelezionata != null && countSelected != 0;
        }
        #endregion

        #region Load

        /// <summary>
        /// Opens the loading popup and yields for 100 ms so it can appear before the synchronous
        /// lookups block the calling thread. Only the first true flag, in the order below, is
        /// loaded and shown; the other lists stay empty for the life of the panel, and with every
        /// flag false no tab becomes active and TotaleArticoli stays unset.
        /// </summary>
        private async void LoadDati(bool isAlternativi, bool isAccessori, bool isArticoliAccessorio, bool isKit, bool isConsigliati, bool isAttrezzature, bool isRicambi)
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(100);

            if (isAlternativi)
            {
                LoadListaAlternativi();
                ShowAlternativi();
            }
            else if (isAccessori)
            {
                LoadListaAccessori();
                ShowAccessori();
            }
            else if (isArticoliAccessorio)
            {
                LoadListaArticoliAccessorio();
                ShowArticoliAccessorio();
            }
            else if (isKit)
            {
                LoadListaKit();
                ShowKit();
            }
            else if (isConsigliati)
            {
                LoadListaConsigliati();
                ShowConsigliati();
            }
            else if (isAttrezzature)
            {
                LoadListaAttrezzature();
                ShowAttrezzature();
            }
            else if (isRicambi)
            {
                LoadListaRicambi();
                ShowRicambi();
            }
            // Runs even when no flag matched, so the confirm label and button reflect the
            // principal row alone in that case.
            SetConfirmVisibility();
            // Closes the popup only after every synchronous load finished; an exception in a
            // lookup would skip this line.
            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Builds the cell for one row: checks whether its pricing is missing, resolves the brand
        /// description, loads promotions, then wires each cell button to a handler of this class.
        /// Each lambda captures the cell itself, so the handler knows which row was tapped. The
        /// principal cell is built here too and gets the same handlers.
        /// </summary>
        private RigaOrdineRicercaViewModel CreaCellaGraficaRigaOrdine(RigaOrdine rigaOrdine)
        {
            var isErroreCalcoloPrezzaturaRicerca = GestioneDocumento.IsPrezzaturaMancanteRigaOrdine(ambienteCorrente, rigaOrdine, _testataOrdine);
            // Find returns null when no brand has this code, and ?. then yields a null description
            // instead of throwing.
            var descrizioneMarca = _marcheArticolo.Find(m => m.Codice == rigaOrdine.art.CodiceMarca)?.Descrizione;

            var cellaGrafica = new RigaOrdineRicercaViewModel(rigaOrdine, isErroreCalcoloPrezzaturaRicerca, descrizioneMarca, false, false, 0, false, _conversationId);
            // Promotions are loaded before the commands are assigned, so the cell's promotion
            // state is ready when it is shown.
            cellaGrafica.LoadPromozioneRigaOrdine(_testataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili);

            cellaGrafica.PiuCommand = new Command(() =>
            {
                RigaOrdine_PiuPressed(cellaGrafica);
            });

            cellaGrafica.MenoCommand = new Command(() =>
            {
                RigaOrdine_MenoPressed(cellaGrafica);
            });

            cellaGrafica.ScontiCommand = new Command(() =>
            {
                RigaOrdine_ScontiImballiPressed(cellaGrafica, false);
            });

            cellaGrafica.ImballiCommand = new Command(() =>
            {
                RigaOrdine_ScontiImballiPressed(cellaGrafica, true);
            });

            cellaGrafica.TagliaColoreCommand = new Command(() =>
            {
                RigaOrdine_TagliaColorePressed(cellaGrafica);
            });

            cellaGrafica.ShowArrivoMerceCommand = new Command(() =>
            {
                ShowArrivoMerce(cellaGrafica);
            });

            return cellaGrafica;
        }
        /// <summary>
        /// Selects the tapped cell first, so even a refused increase moves the selection to it.
        /// When plus is allowed, Abilitato adds one minimum package, e.g. quantity 2 with a minimum
        /// package of 6 asks for 8, which ModificaQuantita may still refuse; the promo case only
        /// shows an alert, and other results do nothing.
        /// </summary>
        private void RigaOrdine_PiuPressed(RigaOrdineRicercaViewModel sender)
        {
            var cellaRigaOrdine = sender;
            SetObjectSelected(cellaRigaOrdine);
            if (GestioneDocumento.IsAbilitatoPiu_CambioQuantita(ambienteCorrente, cellaRigaOrdine.RigaOrdine))
            {
                switch (GestioneDocumento.IsErrorePiu_CambioQuantitaRicerca(ambienteCorrente, cellaRigaOrdine.RigaOrdine))
                {
                    case IsAbilitatoPiuReturnValues.Abilitato:
                        var newQta = cellaRigaOrdine.RigaOrdine.QuantitaImputata + GestioneDocumento.GetImballoMinimo(ambienteCorrente, cellaRigaOrdine.RigaOrdine);
                        ModificaQuantita(cellaRigaOrdine, cellaRigaOrdine.RigaOrdine, newQta);
                        RaisePropertyChanged("IsMenoVisible");
                        break;
                    case IsAbilitatoPiuReturnValues.ArticoloInPromoNoncumulabileAlMinimoGiaInserito:
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("PannelloAlternativiAccessori.AttenzioneImpossibileInserireNelCarrello"), TranslateHelper.GetLabel("PannelloAlternativiAccessori.ArticoloInEsaurimentoGiaInseritoNelCarrello"), TranslateHelper.GetLabel("PannelloAlternativiAccessori.Ok"), 400, 250);
                        break;
                }
            }
        }

        /// <summary>
        /// Subtracts one minimum package, e.g. 8 with a package of 6 asks for 2. Whether a step may
        /// reach zero or below is decided by IsAbilitatoMeno_CambioQuantita and then by
        /// ControlloQuantitaInserita inside ModificaQuantita.
        /// </summary>
        private void RigaOrdine_MenoPressed(RigaOrdineRicercaViewModel sender)
        {
            var cellaRigaOrdine = sender;
            SetObjectSelected(cellaRigaOrdine);
            if (GestioneDocumento.IsAbilitatoMeno_CambioQuantita(ambienteCorrente, cellaRigaOrdine.RigaOrdine))
            {
                var newQta = cellaRigaOrdine.RigaOrdine.QuantitaImputata - GestioneDocumento.GetImballoMinimo(ambienteCorrente, cellaRigaOrdine.RigaOrdine);
                ModificaQuantita(cellaRigaOrdine, cellaRigaOrdine.RigaOrdine, newQta);
                RaisePropertyChanged("IsMenoVisible");
            }
        }

        /// <summary>
        /// Opens the discount editor or, with isApertoTabImballi, the packaging one. The tapped
        /// cell is selected first, then a chain of early returns skips rows where the requested
        /// editor does not apply, before choosing between the full popup and the packaging keypad.
        /// </summary>
        private void RigaOrdine_ScontiImballiPressed(RigaOrdineRicercaViewModel sender, bool isApertoTabImballi)
        {
            var cellaRigaOrdine = sender;
            SetObjectSelected(cellaRigaOrdine);
            // Rows whose article state equals the exception-state parameter get neither editor;
            // the tap only selects them.
            if (cellaRigaOrdine.RigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInStatoEccezione(ambienteCorrente))
                return;

            if (isApertoTabImballi)
            {
                // Packaging is not editable here for articles flagged for colours, sizes or
                // new-article coding.
                if (cellaRigaOrdine.RigaOrdine.art.IsGestitoAColori || cellaRigaOrdine.RigaOrdine.art.IsGestitoATaglie || cellaRigaOrdine.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
                    return;
            }
            else
            {
                // Discounts are refused for net-priced rows while the parameter blocks them, and
                // for rows of new-article coding articles.
                if ((cellaRigaOrdine.RigaOrdine.PrezzaturaImputata.IsPrezzoNetto && ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine) ||
                    cellaRigaOrdine.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
                    return;
            }

            // A promotion code blocks only the discount editor, with an alert; the packaging path
            // is still reachable for the same row.
            if (!isApertoTabImballi && Login.BraneLio.Entity.Utility.IsCodiceValorizzato(cellaRigaOrdine.RigaOrdine.CodicePromozione))
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("PannelloAlternativiAccessori.Attenzione"), TranslateHelper.GetLabel("PannelloAlternativiAccessori.MessaggioScontiBloccatiPerPromoInserita"), TranslateHelper.GetLabel("PannelloAlternativiAccessori.Ok"), 400, 250);
                return;
            }

            var isAbilitatoScontiImballi = GestioneDocumento.GetApplicabilitaScontiImballi(ambienteCorrente, _testataOrdine, cellaRigaOrdine.RigaOrdine);

            // Maps the nullable result: null gives Nessuno, true gives ScontiImballi, false gives
            // SoloSconti.
            var type = isAbilitatoScontiImballi == null
                ? ScontiAndImballiViewModel.TypeScontiImballi.Nessuno
                : isAbilitatoScontiImballi.Value
                    ? ScontiAndImballiViewModel.TypeScontiImballi.ScontiImballi
                    : ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti;

            // The keypad is used only when packaging was asked for, the type is not SoloSconti and
            // the keypad parameter is on. Example: packaging tapped, type ScontiImballi, parameter
            // on opens the keypad; the same tap with type SoloSconti opens the full popup.
            if (!isApertoTabImballi || type == ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti || !GestioneParametri.IsAbilitatoUtilizzoTastierinoXImballi(ambienteCorrente))
            {
                // The popup receives a clone of the row; the cell's row is swapped for
                // pop.RigaOrdine only in the confirm handler below, and the close handler only
                // dismisses the popup.
                var pop = new ScontiAndImballiViewModel(_testataOrdine, cellaRigaOrdine.RigaOrdine.Clone() as RigaOrdine, type, isApertoTabImballi, 750, 600);
                PopUpManager.OpenPopUp(pop);

                pop.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                pop.ConfirmCommand = new Command(() =>
                {
                    // Unlike the plus, minus and keypad paths, this replacement does not pass
                    // through ModificaQuantita; only the confirm count is refreshed.
                    cellaRigaOrdine.RigaOrdine = pop.RigaOrdine;
                    SetConfirmVisibility();
                    PopUpManager.ClosePopUp();
                });
            }
            else
            {
                // The keypad receives the cell's current row, and its number is applied through
                // ModificaQuantita, so it is validated like the plus and minus buttons.
                var tastierinoXImballiPopUp = new TastierinoXImballiPopUpViewModel(cellaRigaOrdine.RigaOrdine, 450, 450);
                PopUpManager.OpenPopUp(tastierinoXImballiPopUp);

                tastierinoXImballiPopUp.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                tastierinoXImballiPopUp.ConfirmCommand = new Command(() =>
                {
                    // The keypad is closed first, then the typed number is read, validated and
                    // applied, so any alert from ModificaQuantita opens after it.
                    PopUpManager.ClosePopUp();
                    var value = tastierinoXImballiPopUp.InputNumber;
                    ModificaQuantita(cellaRigaOrdine, cellaRigaOrdine.RigaOrdine, value);
                    RaisePropertyChanged("IsMenoVisible");
                });
            }
        }

        /// <summary>
        /// Selects the tapped cell, then, when the size/colour checks allow it, hands the row to
        /// the size/colour search through MessagingCenter instead of changing the quantity here;
        /// the promo case shows an alert and other results do nothing.
        /// </summary>
        private void RigaOrdine_TagliaColorePressed(RigaOrdineRicercaViewModel sender)
        {
            var cellaRigaOrdine = sender;
            SetObjectSelected(cellaRigaOrdine);
            if (GestioneDocumento.IsAbilitatoTagliaColore_CambioQuantita(cellaRigaOrdine.RigaOrdine))
            {
                switch (GestioneDocumento.IsErroreTagliaColore_CambioQuantitaRicerca(ambienteCorrente, cellaRigaOrdine.RigaOrdine))
                {
                    case IsAbilitatoPiuReturnValues.Abilitato:
                        // The message name ends with the conversation id, e.g.
                        // "OpenRicercaTagliaColore_" followed by the Guid, keeping panels of
                        // different conversations apart.
                        MessagingCenter.Send(cellaRigaOrdine.RigaOrdine, $"OpenRicercaTagliaColore_{_conversationId}");
                        break;
                    case IsAbilitatoPiuReturnValues.ArticoloInPromoNoncumulabileAlMinimoGiaInserito:
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("PannelloAlternativiAccessori.AttenzioneImpossibileInserireNelCarrello"), TranslateHelper.GetLabel("PannelloAlternativiAccessori.ArticoloInEsaurimentoGiaInseritoNelCarrello"), TranslateHelper.GetLabel("PannelloAlternativiAccessori.Ok"), 400, 250);
                        break;
                }
            }
        }

        /// <summary>
        /// Always selects the cell; the availability refresh is requested only when the cell
        /// currently shows availability.
        /// </summary>
        private void ShowArrivoMerce(RigaOrdineRicercaViewModel rigaOrdineRicerca)
        {
            SetObjectSelected(rigaOrdineRicerca);
            if (rigaOrdineRicerca.IsDisponibilitaVisible)
                Utility_view.CallServiceAggiornamentoDisponibilita(rigaOrdineRicerca.RigaOrdine, true);
        }

        /// <summary>
        /// Validates the requested quantity against the header and the row. OK stores it,
        /// recomputes pricing, refreshes the cell's prices and drawing visibility, updates the
        /// confirm count and returns without an alert. The over-availability result applies the
        /// same steps and then shows a warning. Every other listed result leaves the row untouched
        /// and only shows its title and message.
        /// </summary>
        private void ModificaQuantita(RigaOrdineRicercaViewModel rigaOrdineRicercaViewModel, RigaOrdine rigaOrdine, decimal nuovaQuantita)
        {
            var message = string.Empty;
            var title = string.Empty;
            switch (GestioneDocumento.ControlloQuantitaInserita(ambienteCorrente, _testataOrdine, rigaOrdine, nuovaQuantita))
            {
                case ControlloQuantitaInseritaReturnValues.OK:
                    // The quantity must be stored before repricing, because
                    // RicalcolaPrezzaturaDaRigaOrdine works from the row and the cell reloads its
                    // prices from that row right after.
                    rigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(ambienteCorrente, _testataOrdine, rigaOrdine);
                    rigaOrdineRicercaViewModel.LoadPrezzaturaRigaOrdine();
                    rigaOrdineRicercaViewModel.LoadVisibilitaDisegnoGrafico();
                    SetConfirmVisibility();
                    return;
                // The quantity is accepted even though it exceeds availability; the alert after
                // the switch only warns.
                case ControlloQuantitaInseritaReturnValues.InseritaQtaMaggioreDispButtoCarrello:
                    rigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(ambienteCorrente, _testataOrdine, rigaOrdine);
                    rigaOrdineRicercaViewModel.LoadPrezzaturaRigaOrdine();
                    rigaOrdineRicercaViewModel.LoadVisibilitaDisegnoGrafico();
                    SetConfirmVisibility();
                    title = TranslateHelper.GetLabel("PannelloAlternativiAccessori.Attenzione");
                    message = TranslateHelper.GetLabel("PannelloAlternativiAccessori.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.SchedaPrenotaNonCompatibileConSchedaCommerciale:
                    title = TranslateHelper.GetLabel("PannelloAlternativiAccessori.Attenzione");
                    message = TranslateHelper.GetLabel("PannelloAlternativiAccessori.LaQuantitaInseritaNonECompatibileConLaPromoSel");
                    break;
                case ControlloQuantitaInseritaReturnValues.PromoConAnomalie:
                    title = TranslateHelper.GetLabel("PannelloAlternativiAccessori.Attenzione");
                    message = TranslateHelper.GetLabel("PannelloAlternativiAccessori.LaPromozionePresentaAnomalie");
                    break;
                case ControlloQuantitaInseritaReturnValues.QtaImputateMinoreDellaDisponibilitaMinimaArticoloEsaurimento:
                    title = TranslateHelper.GetLabel("PannelloAlternativiAccessori.Articoloinesaurimentoscorta");
                    message = TranslateHelper.GetLabel("PannelloAlternativiAccessori.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.QtaImputateMinoreDellaDisponibilitaMinimaArticoloNuovo:
                    title = TranslateHelper.GetLabel("PannelloAlternativiAccessori.ArticoloNuovo");
                    message = TranslateHelper.GetLabel("PannelloAlternativiAccessori.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.QtaImputateMinoreDellaDisponibilitaMinimaArticoloStagionale:
                    title = TranslateHelper.GetLabel("PannelloAlternativiAccessori.ArticoloStagionale");
                    message = TranslateHelper.GetLabel("PannelloAlternativiAccessori.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.QtaImputateMinoreDellaDisponibilitaMinimaArticoloSuPrenotazione:
                    title = TranslateHelper.GetLabel("PannelloAlternativiAccessori.ArticoloSuPrenotazione");
                    message = TranslateHelper.GetLabel("PannelloAlternativiAccessori.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.QtaImputateMinoreDellaDisponibilitaMinima:
                    title = TranslateHelper.GetLabel("PannelloAlternativiAccessori.Attenzione");
                    message = TranslateHelper.GetLabel("PannelloAlternativiAccessori.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloSenzaIVA:
                    // This case uses literal text instead of TranslateHelper labels, so it is not
                    // translated like the others.
                    title = "Attenzione! Impossibile Inserire Nel Carrello";
                    message = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
            }
            // Reached by every result except OK. A result not listed in the switch also arrives
            // here, with title and message as they were set before the switch.
            PopUpManager.OpenAlertPopUp(title, message, TranslateHelper.GetLabel("PannelloAlternativiAccessori.Ok"), 400, 250);
        }

        /// <summary>
        /// If the cell is the principal row, IsSelectedRigaOriginal becomes true, raising
        /// ArticoloSelected, and all seven list selections are cleared through their setters, which
        /// unflag the old cells. Otherwise IsSelectedRigaOriginal becomes false and the cell is
        /// assigned to one tab's selection, picked by the checks in the order below. That setter
        /// calls back here, but the second pass assigns the same cell and does nothing more.
        /// </summary>
        private void SetObjectSelected(RigaOrdineRicercaViewModel cellaGrafica)
        {
            IsSelectedRigaOriginal = cellaGrafica.IsRigaPrincipalePerAlternativiAccessori;
            if (IsSelectedRigaOriginal)
            {
                SelectedItemAlternativi = null;
                SelectedItemAccessori = null;
                SelectedItemArticoliAccessorio = null;
                SelectedItemKit = null;
                SelectedItemConsigliati = null;
                SelectedItemAttrezzature = null;
                SelectedItemRicambi = null;
                return;
            }

            if (IsActiveAlternativi)
                SelectedItemAlternativi = cellaGrafica;
            else if (IsActiveAccessori)
                SelectedItemAccessori = cellaGrafica;
            else if (IsActiveArticoliAccessorio)
                SelectedItemArticoliAccessorio = cellaGrafica;
            else if (IsActiveKit)
                SelectedItemKit = cellaGrafica;
            else if (IsActiveConsigliati)
                SelectedItemConsigliati = cellaGrafica;
            else if (IsVisibleAttrezzature)
                SelectedItemAttrezzature = cellaGrafica;
            else if (IsActiveRicambi)
                SelectedItemRicambi = cellaGrafica;
        }

        /// <summary>
        /// Disposes the principal cell, then the selected cells, then every cell in each list.
        /// Nulling through the setters raises property changes; after this the list properties are
        /// null, so bindings or commands that read them later meet null.
        /// </summary>
        public void Dispose()
        {
            RigaOrdineSelezionata?.Dispose();
            RigaOrdineSelezionata = null;

            SelectedItemAlternativi?.Dispose();
            SelectedItemAlternativi = null;
            SelectedItemAccessori?.Dispose();
            SelectedItemAccessori = null;
            SelectedItemArticoliAccessorio?.Dispose();
            SelectedItemArticoliAccessorio = null;
            SelectedItemKit?.Dispose();
            SelectedItemKit = null;
            SelectedItemConsigliati?.Dispose();
            SelectedItemConsigliati = null;
            SelectedItemAttrezzature?.Dispose();
            SelectedItemAttrezzature = null;
            SelectedItemRicambi?.Dispose();
            SelectedItemRicambi = null;

            if (ListaAlternativi != null)
            {
                // Iterates over a snapshot, so the loop is unaffected if a disposal changes the
                // collection; Clear then empties it before the property is nulled.
                foreach (var item in ListaAlternativi.ToArray())
                    item?.Dispose();
                ListaAlternativi.Clear();
                ListaAlternativi = null;
            }

            if (ListaAccessori != null)
            {
                foreach (var item in ListaAccessori.ToArray())
                    item?.Dispose();
                ListaAccessori.Clear();
                ListaAccessori = null;
            }

            if (ListaArticoliAccessorio != null)
            {
                foreach (var item in ListaArticoliAccessorio.ToArray())
                    item?.Dispose();
                ListaArticoliAccessorio.Clear();
                ListaArticoliAccessorio = null;
            }

            if (ListaKit != null)
            {
                foreach (var item in ListaKit.ToArray())
                    item?.Dispose();
                ListaKit.Clear();
                ListaKit = null;
            }

            if (ListaConsigliati != null)
            {
                foreach (var item in ListaConsigliati.ToArray())
                    item?.Dispose();
                ListaConsigliati.Clear();
                ListaConsigliati = null;
            }

            if (ListaAttrezzature != null)
            {
                foreach (var item in ListaAttrezzature.ToArray())
                    item?.Dispose();
                ListaAttrezzature.Clear();
                ListaAttrezzature = null;
            }

            if (ListaRicambi != null)
            {
                foreach (var item in ListaRicambi.ToArray())
                    item?.Dispose();
                ListaRicambi.Clear();
                ListaRicambi = null;
            }
        }
        #endregion
    }
}

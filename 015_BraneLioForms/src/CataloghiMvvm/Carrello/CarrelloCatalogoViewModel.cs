/*
 * Backs a cart page for one order header. It loads the header's rows from the database, wraps each
 * in a RigaOrdineCarrelloViewModel, and keeps two lists: DatabaseCartItems holds every row, and
 * FilteredCartItems holds the rows the view shows. Search and clear mark rows through IsVisible
 * and then refill FilteredCartItems, all at once on iOS and in pages of _pageSize elsewhere, with
 * NextPageFilter appending pages as the list scrolls. Row commands go through ModificaQuantita or
 * SalvaRigaOrdineSuDatabase, which write through GestioneDocumento and broadcast
 * UpdateTotaliDocumento. Other screens reach this model through MessagingCenter messages suffixed
 * with FunctionId, and multi-row editing works on rows whose IsRowChecked is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.CataloghiMvvm.Carrello
{
    /// <summary>
    /// Implements IDisposable so the owner can release the side panel, commands and row lists. It
    /// holds an order header, the promotions available to it, and a FunctionId that scopes every
    /// MessagingCenter message it sends or subscribes to.
    /// </summary>
    public class CarrelloCatalogoViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Brand list loaded once in the constructor. CreaRigaOrdine looks up each row's brand
        /// description here by code, and gets null when no code matches.
        /// </summary>
        private readonly List<MarcaArticolo> _listaMarcheArticolo;
        /// <summary>
        /// Passed in by the caller and handed unchanged to each row's LoadPromozioneRigaOrdine.
        /// That happens both when rows are built and after a quantity change.
        /// </summary>
        private readonly List<TestataPromozioneRidotta> _promozioniDisponibili;
        /// <summary>
        /// Promoted article codes. Like the promotion list, they are only forwarded to each row's
        /// LoadPromozioneRigaOrdine.
        /// </summary>
        private readonly List<string> _articoliInPromozioneDisponibili;

        /// <summary>
        /// Appended to each MessagingCenter message name, so that several open catalogue functions
        /// don't receive one another's messages.
        /// </summary>
        public Guid FunctionId
        {
            get;
            private set;
        }

        /// <summary>
        /// Bound to closing the page. ClosePagina only sends a message, so the actual close is left
        /// to whoever subscribes to it.
        /// </summary>
        public Command CloseDocument
        {
            get;
            set;
        }

        private TestataOrdine _testataOrdine;

        /// <summary>
        /// Every row of the order as built by CaricaListaCarrello, highest IdRiga first. Search,
        /// selection and multi-row editing all read from this list. It is null until the first load
        /// finishes.
        /// </summary>
        public List<RigaOrdineCarrelloViewModel> DatabaseCartItems
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as an empty collection so the view can bind to it before any load. Non-iOS
        /// platforms append to this same instance page by page, while iOS replaces it through the
        /// setter.
        /// </summary>
        private ObservableCollection<RigaOrdineCarrelloViewModel> _filtered = new ObservableCollection<RigaOrdineCarrelloViewModel>();

        /// <summary>
        /// The rows the view shows, taken from DatabaseCartItems where IsVisible is set. The setter
        /// raises a change because iOS swaps in a whole new collection instead of adding to this
        /// one.
        /// </summary>
        public ObservableCollection<RigaOrdineCarrelloViewModel> FilteredCartItems
        {
            get
            {
                return _filtered;
            }

            set
            {
                _filtered = value;
                RaisePropertyChanged("FilteredCartItems");
            }
        }

        public TestataOrdine TestataOrdine
        {
            get
            {
                return _testataOrdine;
            }

            set
            {
                _testataOrdine = value;
                RaisePropertyChanged("TestataOrdine");
            }
        }

        private RigaOrdineCarrelloViewModel _selectedItem;

        /// <summary>
        /// Moves the IsSelected flag from the old row to the new one and points
        /// CollegamentiViewModel at the new row's article, or at null when cleared. It also hides
        /// the delete button on every other row, so at most the selected row can show it.
        /// Reassigning the same row does nothing.
        /// </summary>
        public RigaOrdineCarrelloViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }

            set
            {
                if (_selectedItem != value)
                {
                    if (_selectedItem != null)
                    {
                        _selectedItem.IsSelected = false;
                    }

                    _selectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                    CollegamentiViewModel.Articolo = _selectedItem?.RigaOrdine.art;
                    if (_selectedItem != null)
                    {
                        _selectedItem.IsSelected = true;
                    }

                    // DatabaseCartItems is null before the first load and after Dispose, so the
                    // delete-button reset is skipped then.
                    if (DatabaseCartItems != null)
                    {
                        DatabaseCartItems.Where(i => i != _selectedItem).ForEach(i =>
                        {
                            i.IsEliminaVisible = false;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Drives both the busy indicator and CanSearch, so the Search command is disabled while a
        /// load or search is running.
        /// </summary>
        private bool _isBusy;

        /// <summary>
        /// Number of rows added to FilteredCartItems per page on non-iOS platforms. It is also the
        /// step used by NextPageFilterClicked and SetRigaSelezionata.
        /// </summary>
        private readonly int _pageSize = 30;

        private string _searchCriteria = string.Empty;

        private PannelloCollegamentiArticoloViewModel _collegamentiViewModel;

        private BraneLio.Forms.CataloghiMvvm.LateralPanels.CarrelloLateralViewModel _carrelloLateralViewModel;

        private bool _isGestioneMultipla;

        private bool _isSelezionaTutti;

        /// <summary>
        /// Zero-based index of the last page loaded into FilteredCartItems. It is reset to 0
        /// whenever the visible list is rebuilt from scratch.
        /// </summary>
        private int _pageFilteredCart;

        /// <summary>
        /// Number of rows read from the database by the last load.
        /// </summary>
        private int _totalCartCount;

        /// <summary>
        /// Number of rows currently marked IsVisible, counted over the full list and not only over
        /// the loaded pages.
        /// </summary>
        private int _filteredCartCount;

        /// <summary>
        /// Newer TagliaColore and promotion panel, created only when
        /// IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore is on. It is reset to null when
        /// the panel is closed or confirmed.
        /// </summary>
        private BraneLio.Forms.OrdineMvvm.TagliaColore.NuovoGestioneTagliaColoreEPromozioniViewModel _tagliaColoreRicercaModel;

        /// <summary>
        /// Older TagliaColore and promotion panel, used when that parameter is off. It is likewise
        /// reset to null on close or confirm.
        /// </summary>
        private BraneLio.Forms.OrdineMvvm.TagliaColore.GestionePannelloTagliaColoreEPromoViewModel _oldPanelTCePromoRicerca;

        /// <summary>
        /// Builds the links panel first because the side cart panel receives it, then wires
        /// commands and subscribes to three messages scoped by FunctionId. Rows are not loaded
        /// here: CaricaListaCarrello must run before search, selection or multi-row commands touch
        /// DatabaseCartItems.
        /// </summary>
        public CarrelloCatalogoViewModel(TestataOrdine testataOrdine, List<TestataPromozioneRidotta> promozioniDisponibili, List<string> articoliInPromozioneDisponibili, Guid functionId)
        {
            TestataOrdine = testataOrdine;
            _promozioniDisponibili = promozioniDisponibili;
            _articoliInPromozioneDisponibili = articoliInPromozioneDisponibili;
            FunctionId = functionId;

            // Read once and kept for the life of the model; brand changes made later are not
            // picked up.
            _listaMarcheArticolo = Ambiente.ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo();

            // Collegamenti
            CollegamentiViewModel = new PannelloCollegamentiArticoloViewModel(
                null,
                null,
                null,
                null,
                NodoListaFieldGUI.TipoCollegamenti.Promozioni,
                NodoListaFieldGUI.TipoCategoria.ArticoliSostitutivi,
                NodoListaFieldGUI.TipoCategoriaDocumenti.Generica,
                true,
                FunctionId);

            // Il carrellino
            CarrelloLateralViewModel = new BraneLio.Forms.CataloghiMvvm.LateralPanels.CarrelloLateralViewModel(CollegamentiViewModel, TestataOrdine, FunctionId);

            // Funzionamento pagina
            CloseDocument = new Command(() => ClosePagina());
            // Another screen can ask for a row to be selected by sending its IdRiga as a string.
            // SetRigaSelezionata compares it with IdRiga.ToString().
            MessagingCenter.Subscribe<string>(this, string.Format("SetRigaSelezionataDaRicerca_{0}", FunctionId), (idRiga) => SetRigaSelezionata(idRiga));
            // CanSearch reads IsBusy. ChangeCanExecute is called after a load and from the
            // SearchCriteria setter so the button state follows.
            Search = new Command(() => SearchClicked(), () => CanSearch());
            Clear = new Command(() => ClearFilterClicked());
            SetModificaMultipla = new Command(() => SetModificaMultiplaValue());
            SelezionaTutti = new Command(() => SetSelezionaTuttiValue());
            ShowGestione = new Command(() => ShowGestioneClicked());
            // iOS receives the whole filtered list at once, so the incremental paging command is
            // only created on other platforms. It stays null on iOS.
            if (Device.RuntimePlatform != "iOS")
            {
                NextPageFilter = new Command<RigaOrdineCarrelloViewModel>(item => NextPageFilterClicked(item));
            }

            // Both promotion and TagliaColore requests from row cells arrive as messages carrying
            // the RigaOrdine, and end in the same panel method with different flags.
            MessagingCenter.Subscribe<RigaOrdine>(this, string.Format("OpenCarrelloPromozioni_{0}", FunctionId), (rigaOrdine) => OpenPannelloPromozioniCarrello(rigaOrdine));
            MessagingCenter.Subscribe<RigaOrdine>(this, string.Format("OpenCarrelloTagliaColore_{0}", FunctionId), (rigaOrdine) => OpenPannelloTagliaColoreCarrello(rigaOrdine));
        }

        /// <summary>
        /// Reloads every row from the database and rebuilds both lists. The row query runs on a
        /// worker thread, and wrapping rows in view models runs on a second task. The UI collection
        /// is filled on the main thread in the continuation, which also clears IsBusy. Because the
        /// method is async void, callers get control back at the first await, before the lists are
        /// rebuilt.
        /// </summary>
        public async void CaricaListaCarrello()
        {
            IsBusy = true;
            // Paging is reset and the visible list emptied before loading, so old and new rows are
            // never shown together.
            _pageFilteredCart = 0;
            ClearFilteredCartItems();

            List<RigaOrdine> lDb = new List<RigaOrdine>();
            // Only points of sale visible in the current environment are passed to the row query,
            // by code.
            var lCodiciPV = GestioneLogistica.GetListaPVVisibili(Ambiente.ambienteCorrente).Select(i => i.Codice).ToList();

            await Task.Run(() =>
            {
                lDb = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, TestataOrdine.IsDefinitivoOProvvisorio, TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione, TestataOrdine.PkDocDefinitivo, 0, false, lCodiciPV, false, 0, true, null, null);
            });

            // Both counters are set to the raw row count before any view models or filters are
            // applied.
            TotalCartCount = FilteredCartCount = lDb.Count;

            Task.Factory.StartNew(() =>
            {
                // Descending IdRiga puts the most recently inserted rows first. Each row is
                // wrapped by CreaRigaOrdine, which also attaches its commands.
                return DatabaseCartItems = lDb.OrderByDescending(i => i.IdRiga).Select(i => CreaRigaOrdine(i)).ToList();
            }
                               ).ContinueWith(t =>
                {
                    // FilteredCartItems is bound to the UI, so it is changed only on the main
                    // thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                    // On iOS all visible rows go into a new collection assigned through the
                    // setter. Elsewhere only the first _pageSize visible rows are appended: with
                    // 75 rows, 30 appear now and the rest arrive through NextPageFilter.
                    if (Device.RuntimePlatform == "iOS")
                    {
                            // Popolamento interfaccia, necessario farlo per gli Item presenti nel DataBase
                            var tempCarrello = new ObservableCollection<RigaOrdineCarrelloViewModel>();
                            DatabaseCartItems.Where(i => i.IsVisible).ForEach(i =>
                            {
                                tempCarrello.Add(i);
                            });

                            FilteredCartItems = tempCarrello;
                        }
                    else
                    {
                            // Popolamento interfaccia, necessario farlo per gli Item presenti nel DataBase
                            DatabaseCartItems.Where(i => i.IsVisible).Take(_pageSize).ForEach(i =>
                            {
                                FilteredCartItems.Add(i);
                            });
                        }

                    // The side cart panel is told about the rows only when there are some, so an
                    // empty cart sends no CaricamentoCarrellino message.
                    if (DatabaseCartItems?.Any() == true)
                        {
                            MessagingCenter.Send(DatabaseCartItems, string.Format("CaricamentoCarrellino_{0}", FunctionId));
                        }

                        IsBusy = false;
                        // Re-evaluates the commands now that IsBusy is false, which enables Search
                        // again.
                        Search.ChangeCanExecute();
                        Clear.ChangeCanExecute();
                    });
                });
        }

        /// <summary>
        /// Reloads the rows and asks for the document totals to be recomputed. The totals message
        /// goes out straight away, without waiting for the reload started by CaricaListaCarrello to
        /// finish.
        /// </summary>
        public void RicaricaListaPerCambioPromozione()
        {
            CaricaListaCarrello();

            MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", FunctionId));
        }

        public Command Search
        {
            get;
            set;
        }

        public Command Clear
        {
            get;
            set;
        }

        /// <summary>
        /// Every change re-evaluates Search's CanExecute. The null-conditional call covers times
        /// when Search has not been created yet or has been cleared by Dispose.
        /// </summary>
        public string SearchCriteria
        {
            get
            {
                return _searchCriteria;
            }

            set
            {
                _searchCriteria = value;
                RaisePropertyChanged("SearchCriteria");
                Search?.ChangeCanExecute();
            }
        }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }

            set
            {
                _isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Wraps one database row in a row view model. It looks up the brand description, loads the
        /// row's promotion state, and binds each row command to a handler here that first makes
        /// that row the SelectedItem. New rows take the current IsGestioneMultipla value, so they
        /// match the active multi-edit mode.
        /// </summary>
        private RigaOrdineCarrelloViewModel CreaRigaOrdine(RigaOrdine rigaOrdine)
        {
            var marcaArticolo = _listaMarcheArticolo.Find(m => m.Codice == rigaOrdine.art.CodiceMarca)?.Descrizione;
            var rigaOrdineRicerca = new RigaOrdineCarrelloViewModel(rigaOrdine, marcaArticolo, IsGestioneMultipla, false, false, FunctionId);
            rigaOrdineRicerca.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili);
            rigaOrdineRicerca.PiuCommand = new Command(() => RigaOrdine_PiuClicked(rigaOrdineRicerca)); // PiuCommand
            rigaOrdineRicerca.MenoCommand = new Command(() => RigaOrdine_MenoClicked(rigaOrdineRicerca)); // MenoCommand
            rigaOrdineRicerca.EliminaCommand = new Command(() => RigaOrdine_EliminaClicked(rigaOrdineRicerca)); // EliminaCommand
            rigaOrdineRicerca.ScontiCommand = new Command(() => RigaOrdine_ScontiImballiPressed(rigaOrdineRicerca, false)); // ScontiCommand
            rigaOrdineRicerca.ImballiCommand = new Command(() => RigaOrdine_ScontiImballiPressed(rigaOrdineRicerca, true)); // ImballiCommand
            rigaOrdineRicerca.ShowArrivoMerceCommand = new Command(() => ShowArrivoMerce(rigaOrdineRicerca));

            // Only on Android does a tap on the cell set SelectedItem through this command; other
            // platforms don't get it.
            if (Device.RuntimePlatform == "Android")
            {
                rigaOrdineRicerca.TapCellaRigaOrdine = new Command(() =>
                {
                    SelectedItem = rigaOrdineRicerca;
                }); // TapRigaOrdine
            }

            return rigaOrdineRicerca;
        }

        /// <summary>
        /// Raises the quantity by one minimum packaging unit from
        /// GestioneDocumento.GetImballoMinimo: 12 plus a minimum of 6 asks ModificaQuantita for 18.
        /// Nothing changes when the plus action is disabled for the row or its article has
        /// IsUsatoXCodificaNuoviArticoli set.
        /// </summary>
        private void RigaOrdine_PiuClicked(RigaOrdineCarrelloViewModel sender)
        {
            // Selection comes first because ModificaQuantita refreshes SelectedItem, not the row
            // it is given.
            SelectedItem = sender;

            // L'articolo può essere aggiunto se non è bloccata la possibilità di cambiare la quantità e, nel caso di articolo sostituito a fronte di un obsoleto, è attiva la distinta
            if (GestioneDocumento.IsAbilitatoPiu_CambioQuantita(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine) && !SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                var quantitaImputataSommata = SelectedItem.RigaOrdine.QuantitaImputata + GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                ModificaQuantita(SelectedItem.RigaOrdine, quantitaImputataSommata);
            }
        }

        /// <summary>
        /// Mirror of the plus handler: it subtracts one minimum packaging unit, so 18 minus a
        /// minimum of 6 asks for 12. ModificaQuantita's check then decides whether the new value is
        /// accepted.
        /// </summary>
        private void RigaOrdine_MenoClicked(RigaOrdineCarrelloViewModel sender)
        {
            SelectedItem = sender;

            // L'articolo può essere aggiunto se non è bloccata la possibilità di cambiare la quantità e, nel caso di articolo sostituito a fronte di un obsoleto, è attiva la distinta
            if (GestioneDocumento.IsAbilitatoMeno_CambioQuantita(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine) && !SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                var quantitaImputataSommata = SelectedItem.RigaOrdine.QuantitaImputata - GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                ModificaQuantita(SelectedItem.RigaOrdine, quantitaImputataSommata);
            }
        }

        /// <summary>
        /// Deletes one row. It detaches the row's promotion first, then removes the row record,
        /// then reloads the cart and refreshes the totals.
        /// </summary>
        private async void RigaOrdine_EliminaClicked(RigaOrdineCarrelloViewModel sender)
        {
            SelectedItem = sender;
            var rigaOrdine = SelectedItem.RigaOrdine;

            // The short delay lets the loading popup appear before the database work runs on the
            // current thread.
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(200);

            // The promotion row that GestioneDocumento finds for this order line is removed before
            // the line itself.
            GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, TestataOrdine, GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine), rigaOrdine);
            GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, rigaOrdine.IDElaborazione, rigaOrdine.ProgressivoElaborazione, rigaOrdine.IdRiga);

            // Selection is cleared before the reload because the selected view model is about to
            // be replaced.
            SelectedItem = null;
            CaricaListaCarrello();

            MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", FunctionId));

            // The loading popup closes as soon as the reload has started, not when it completes.
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Opens the discounts or packaging editor for a row; isApertoTabImballi picks the
        /// packaging tab. It returns without a message for articles in the exception state, for
        /// packaging on articles handled by colour, size or IsUsatoXCodificaNuoviArticoli, and for
        /// discounts on net-priced rows when that block is on. Discounts on a row with a promotion
        /// code show an alert instead.
        /// </summary>
        private void RigaOrdine_ScontiImballiPressed(RigaOrdineCarrelloViewModel sender, bool isApertoTabImballi)
        {
            SelectedItem = sender;

            if (SelectedItem.RigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInStatoEccezione(Ambiente.ambienteCorrente))
            {
                return;
            }

            if (isApertoTabImballi)
            {
                if (SelectedItem.RigaOrdine.art.IsGestitoAColori || SelectedItem.RigaOrdine.art.IsGestitoATaglie || SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
                {
                    return;
                }
            }

            if (!isApertoTabImballi)
            {
                if ((SelectedItem.RigaOrdine.PrezzaturaImputata.IsPrezzoNetto && Ambiente.ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine) || SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
                {
                    return;
                }
            }

            if (!isApertoTabImballi && Login.BraneLio.Entity.Utility.IsCodiceValorizzato(SelectedItem.RigaOrdine.CodicePromozione))
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("CarrelloCatalogo.Attenzione"), TranslateHelper.GetLabel("CarrelloCatalogo.MessaggioScontiBloccatiPerPromoInserita"), TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                return;
            }

            var applicabilitaScontiImballi = GestioneDocumento.GetApplicabilitaScontiImballi(Ambiente.ambienteCorrente, TestataOrdine, SelectedItem.RigaOrdine);
            // A null result allows both tabs, true allows only discounts, and false allows only
            // packaging.
            OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel.TypeScontiImballi type = applicabilitaScontiImballi == null ? OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel.TypeScontiImballi.ScontiImballi : applicabilitaScontiImballi.Value ? OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti : OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel.TypeScontiImballi.SoloImballi;
            // For packaging with the keypad parameter enabled, a numeric keypad replaces the full
            // editor. Its value goes through ModificaQuantita as the new quantity, with the same
            // checks as plus and minus. When type is SoloSconti, the full editor opens even for
            // the packaging tab.
            if (isApertoTabImballi && type != OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti && GestioneParametri.IsAbilitatoUtilizzoTastierinoXImballi(Ambiente.ambienteCorrente))
            {
                BraneLio.Forms.PopUpMvvm.TastierinoXImballiPopUpViewModel tastierinoXImballiPopUp = new BraneLio.Forms.PopUpMvvm.TastierinoXImballiPopUpViewModel(SelectedItem.RigaOrdine, 450, 450);
                PopUpManager.OpenPopUp(tastierinoXImballiPopUp);
                tastierinoXImballiPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                tastierinoXImballiPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    var number = tastierinoXImballiPopUp.InputNumber;
                    ModificaQuantita(SelectedItem.RigaOrdine, number);
                    RaisePropertyChanged("IsMenoVisible");
                });
            }
            else
            {
                // The editor works on a clone, so cancelling leaves the row untouched. On confirm
                // the edited clone replaces the row in the view model and is saved, and a message
                // asks the list to resize that cell.
                OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel scontiAndImballiView = new OrdineMvvm.ScontiAndImballi.ScontiAndImballiViewModel(TestataOrdine, SelectedItem.RigaOrdine.Clone() as RigaOrdine, type, isApertoTabImballi, 750, 600);
                PopUpManager.OpenPopUp(scontiAndImballiView);
                scontiAndImballiView.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                scontiAndImballiView.ConfirmCommand = new Command(() =>
                {
                    SelectedItem.RigaOrdine = scontiAndImballiView.RigaOrdine;
                    SalvaRigaOrdineSuDatabase(scontiAndImballiView.RigaOrdine, null);
                    MessagingCenter.Send(SelectedItem as RigaOrdineViewModelBase, string.Format("ForceUpdateCellSize_{0}", FunctionId));
                    PopUpManager.ClosePopUp();
                });
            }
        }

        /// <summary>
        /// Selects the row and, only when its availability area is visible, requests a fresh
        /// availability update for it.
        /// </summary>
        private void ShowArrivoMerce(RigaOrdineCarrelloViewModel rigaOrdineRicerca)
        {
            SelectedItem = rigaOrdineRicerca;

            if (SelectedItem.IsDisponibilitaVisible)
            {
                Utility_view.CallServiceAggiornamentoDisponibilita(SelectedItem.RigaOrdine, true, SelectedItem, null);
            }
        }

        /// <summary>
        /// Validates the requested quantity with ControlloQuantitaInserita and acts on the result.
        /// OK stores the quantity, recalculates pricing, refreshes the selected row and saves
        /// without a popup. QuantitaInseritaMaggioreDiDisponibilita saves the same way but then
        /// warns. The other listed results leave the quantity unchanged and only warn. It refreshes
        /// SelectedItem, so every caller selects the row first.
        /// </summary>
        private void ModificaQuantita(RigaOrdine rigaOrdine, decimal dummy)
        {
            string warningTitle = string.Empty;
            string warningMessage = string.Empty;
            switch (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine, dummy))
            {
                case ControlloQuantitaInseritaReturnValues.OK:
                    // Pricing is recalculated from the new quantity before the view model reloads
                    // price, drawing visibility and promotion, and only then is the row saved.
                    rigaOrdine.QuantitaImputata = dummy;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);
                    SelectedItem.LoadPrezzaturaRigaOrdine();
                    SelectedItem.LoadVisibilitaDisegnoGrafico();
                    SelectedItem.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili);
                    SalvaRigaOrdineSuDatabase(rigaOrdine, null);
                    return;
                // Accepted even though it exceeds availability; the alert after the switch tells
                // the user.
                case ControlloQuantitaInseritaReturnValues.QuantitaInseritaMaggioreDiDisponibilita:
                    rigaOrdine.QuantitaImputata = dummy;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);
                    SelectedItem.LoadPrezzaturaRigaOrdine();
                    SelectedItem.LoadVisibilitaDisegnoGrafico();
                    SelectedItem.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili);
                    SalvaRigaOrdineSuDatabase(rigaOrdine, null);
                    warningTitle = TranslateHelper.GetLabel("CarrelloCatalogo.Attenzione");
                    warningMessage = TranslateHelper.GetLabel("CarrelloCatalogo.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                // From here on nothing is saved: the row keeps its old quantity and only the alert
                // is shown.
                case ControlloQuantitaInseritaReturnValues.QuantitaInseritaNonCompatibileConPromozione:
                    warningTitle = TranslateHelper.GetLabel("CarrelloCatalogo.Attenzione");
                    warningMessage = TranslateHelper.GetLabel("CarrelloCatalogo.LaQuantitaInseritaNonECompatibileConLaPromoSel");
                    break;
                case ControlloQuantitaInseritaReturnValues.PromozioneConAnomalie:
                    warningTitle = TranslateHelper.GetLabel("CarrelloCatalogo.Attenzione");
                    warningMessage = TranslateHelper.GetLabel("CarrelloCatalogo.LaPromoPresentaAnomalie");
                    break;
                case ControlloQuantitaInseritaReturnValues.QuantitaInseritaMaggioreDiAffidabilita:
                    warningTitle = TranslateHelper.GetLabel("CarrelloCatalogo.ArticoloInEsaurimentoScorta");
                    warningMessage = TranslateHelper.GetLabel("CarrelloCatalogo.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.QuantitaInseritaMaggioreDiAffidabilitaIltreNuovoArrivo:
                    warningTitle = TranslateHelper.GetLabel("CarrelloCatalogo.ArticoloNuovo");
                    warningMessage = TranslateHelper.GetLabel("CarrelloCatalogo.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloStagionale:
                    warningTitle = TranslateHelper.GetLabel("CarrelloArticoliView.ArticoloStagionale");
                    warningMessage = TranslateHelper.GetLabel("CarrelloArticoliView.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloSuPrenotazione:
                    warningTitle = TranslateHelper.GetLabel("CarrelloCatalogo.ArticoloSuPrenotazione");
                    warningMessage = TranslateHelper.GetLabel("CarrelloCatalogo.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.QuantitaInseritaNonValida:
                    warningTitle = TranslateHelper.GetLabel("CarrelloCatalogo.Attenzione");
                    warningMessage = TranslateHelper.GetLabel("CarrelloCatalogo.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;
            }

            PopUpManager.OpenAlertPopUp(warningTitle, warningMessage, TranslateHelper.GetLabel("CarrelloCatalogo.Ok"), 400, 250);
        }

        /// <summary>
        /// Writes one row through InsertOrUpdateRigaOrdine and then asks for the totals to be
        /// refreshed. With no promotion passed but a promotion code on the row, the promotion
        /// already attached to the cart row with the same IdRiga is used. For size or colour
        /// articles with a non-zero quantity and no sub-rows, the sub-rows are read from the
        /// database first so they are saved with the row.
        /// </summary>
        public void SalvaRigaOrdineSuDatabase(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione promoApplicata)
        {
            if ((promoApplicata == null) && (!string.IsNullOrWhiteSpace(rigaOrdine.CodicePromozione)))
            {
                promoApplicata = DatabaseCartItems.FirstOrDefault(r => r.RigaOrdine.IdRiga == rigaOrdine.IdRiga)?.PromoApplicata;
            }

            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
            {
                if (rigaOrdine.listaRigheTagliaColore == null || !rigaOrdine.listaRigheTagliaColore.Any())
                {
                    if (rigaOrdine.QuantitaImputata != 0)
                    {
                        rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);
                    }
                }
            }

            // The id is passed by reference, so a row saved for the first time gets the IdRiga
            // assigned by the save.
            var id = rigaOrdine.IdRiga;
            GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, TestataOrdine, ref id, promoApplicata, false);
            rigaOrdine.IdRiga = id;

            MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", FunctionId));
        }

        #region CLOSE PAGE

        /// <summary>
        /// Unlike the other message names, this one has no underscore before FunctionId, so
        /// subscribers must use exactly this form.
        /// </summary>
        private void ClosePagina()
        {
            MessagingCenter.Send(string.Empty, string.Format("CloseFunctionCatalogo{0}", FunctionId));
        }

        #endregion

        #region CARRELLINO : SETTING

        public PannelloCollegamentiArticoloViewModel CollegamentiViewModel
        {
            get
            {
                return _collegamentiViewModel;
            }

            set
            {
                _collegamentiViewModel = value;
                RaisePropertyChanged("CollegamentiViewModel");
            }
        }

        public BraneLio.Forms.CataloghiMvvm.LateralPanels.CarrelloLateralViewModel CarrelloLateralViewModel
        {
            get
            {
                return _carrelloLateralViewModel;
            }

            set
            {
                _carrelloLateralViewModel = value;
                RaisePropertyChanged("CarrelloLateralViewModel");
            }
        }

        /// <summary>
        /// Selects the row with the given IdRiga and makes sure it is loaded into FilteredCartItems
        /// before GoToRiga asks the view to scroll to it. If the current search hides the row, the
        /// search is cleared and every row made visible. Visible rows are then loaded up to the end
        /// of the page that holds the row.
        /// </summary>
        private void SetRigaSelezionata(string idRiga)
        {
            // Matching is on the string form of IdRiga, as sent with the
            // SetRigaSelezionataDaRicerca message.
            RigaOrdineCarrelloViewModel selectedItemRicerca = DatabaseCartItems.FirstOrDefault(c => c.RigaOrdine.IdRiga.ToString() == idRiga);

            if (!FilteredCartItems.Contains(selectedItemRicerca))
            {
                // A row that is still IsVisible only needs more pages loaded; a hidden row needs
                // the search reset first.
                if (!selectedItemRicerca.IsVisible)
                {
                    _pageFilteredCart = 0;
                    SearchCriteria = string.Empty;
                    ClearFilteredCartItems();
                    DatabaseCartItems.ForEach(i =>
                    {
                        i.IsVisible = true;
                    });

                    FilteredCartCount = DatabaseCartItems.Count(i => i.IsVisible);
                }

                // One-based position of the row among the visible rows.
                int indexRow = (DatabaseCartItems.Where(i => i.IsVisible).IndexOf(selectedItemRicerca)) + 1;

                // Rounds indexRow up to the next multiple of _pageSize. With pages of 30, row 45
                // gives 45 + 15 = 60, while row 60 stays 60.
                int fino = indexRow + (indexRow % _pageSize != 0 ? _pageSize - (indexRow % _pageSize) : 0);

                // Appends the rows after those already loaded up to that boundary. With page 0
                // loaded and a boundary of 60, rows 30 to 59 are added.
                int giaCaricate = FilteredCartItems.Count;
                DatabaseCartItems.Where(i => i.IsVisible).Skip(giaCaricate).Take(fino - giaCaricate).ForEach(i =>
                {
                    FilteredCartItems.Add(i);
                });
                // Records the last loaded page: a boundary of 60 gives page 1, so the next
                // NextPageFilter load starts at row 60.
                _pageFilteredCart = (fino / _pageSize) - 1;
            }

            SelectedItem = selectedItemRicerca;
            // Sent after the selection is set, so the view can scroll to the row now marked as
            // selected.
            MessagingCenter.Send(string.Empty, string.Format("GoToRiga_{0}", FunctionId));
        }

        /// <summary>
        /// Filters rows by SearchCriteria. Each term from GetSplitFilterStandard must match the
        /// article code, description, customer article code or external code, after the regex
        /// strips characters and the text is upper-cased. A row stays visible only if every term
        /// matches one of those fields. Matching runs on a worker task, and the visible list is
        /// rebuilt afterwards.
        /// </summary>
        private async void SearchClicked()
        {
            IsBusy = true;

            _pageFilteredCart = 0;

            ClearFilteredCartItems();
            SelectedItem = null;
            // Every row starts visible so the terms can only narrow the set. The & keeps a row
            // hidden once any earlier term has failed.
            DatabaseCartItems.ForEach(i =>
            {
                i.IsVisible = true;
            });

            await Task.Factory.StartNew(() =>
            {
                Regex regexSplitFilter;
                var stringTocheck = GestioneUtility.GetSplitFilterStandard(SearchCriteria, out regexSplitFilter);
                foreach (string s in stringTocheck)
                {
                    foreach (RigaOrdineCarrelloViewModel i in DatabaseCartItems)
                    {
                        // An empty description, customer code or external code counts as no match
                        // for that field; the article code is always tested.
                        i.IsVisible = (i.IsVisible &
                                       (regexSplitFilter.Replace(i.RigaOrdine.art.Codice, "")
                                                        .ToUpper()
                                                        .Contains(s) ||
                                       (!string.IsNullOrEmpty(i.RigaOrdine.art.Descrizione) &&
                                        regexSplitFilter.Replace(i.RigaOrdine.art.Descrizione, "")
                                                        .ToUpper()
                                                        .Contains(s)) ||
                                       (!string.IsNullOrEmpty(i.RigaOrdine.art.CodiceArticoloCliente) &&
                                        regexSplitFilter.Replace(i.RigaOrdine.art.CodiceArticoloCliente, "")
                                                        .ToUpper()
                                                        .Contains(s)) ||
                                       (!string.IsNullOrEmpty(i.RigaOrdine.art.CodiceEsterno) &&
                                        regexSplitFilter.Replace(i.RigaOrdine.art.CodiceEsterno, "")
                                                        .ToUpper()
                                                        .Contains(s))));
                    }
                }
            });

            // Counted before the UI list is filled, so the counter reflects every match and not
            // only the first page.
            FilteredCartCount = DatabaseCartItems.Count(i => i.IsVisible);

            // Same platform split as after loading: the whole result on iOS, the first page
            // elsewhere.
            if (Device.RuntimePlatform == "iOS")
            {
                var temp = new ObservableCollection<RigaOrdineCarrelloViewModel>();
                DatabaseCartItems.Where(i => i.IsVisible).ForEach(i =>
                {
                    temp.Add(i);
                });

                FilteredCartItems = temp;
            }
            else
            {
                DatabaseCartItems.Where(i => i.IsVisible).Take(_pageSize).ForEach(i =>
                {
                    FilteredCartItems.Add(i);
                });
            }

            IsBusy = false;
        }

        /// <summary>
        /// Search is enabled only while no load or search is in progress.
        /// </summary>
        private bool CanSearch()
        {
            return !IsBusy;
        }

        /// <summary>
        /// Empties the criteria, shows every row again and rebuilds the first page. It runs
        /// synchronously, so IsBusy is true only for the length of this call.
        /// </summary>
        private void ClearFilterClicked()
        {
            IsBusy = true;
            _pageFilteredCart = 0;
            SearchCriteria = string.Empty;
            ClearFilteredCartItems();
            SelectedItem = null;
            DatabaseCartItems.ForEach(i =>
            {
                i.IsVisible = true;
            });

            FilteredCartCount = DatabaseCartItems.Count(i => i.IsVisible);

            if (Device.RuntimePlatform == "iOS")
            {
                var temp = new ObservableCollection<RigaOrdineCarrelloViewModel>();
                DatabaseCartItems.Where(i => i.IsVisible).ForEach(i =>
                {
                    temp.Add(i);
                });

                FilteredCartItems = temp;
            }
            else
            {
                DatabaseCartItems.Where(i => i.IsVisible).Take(_pageSize).ForEach(i =>
                {
                    FilteredCartItems.Add(i);
                });
            }

            IsBusy = false;
        }

        #endregion

        #region Carrello : Gestione

        public Command SetModificaMultipla
        {
            get;
            set;
        }

        public Command SelezionaTutti
        {
            get;
            set;
        }

        public Command ShowGestione
        {
            get;
            set;
        }

        /// <summary>
        /// Turning multi-row editing on or off pushes the mode to every row and unchecks all rows,
        /// so a new mode never starts with leftover checks. It also refreshes
        /// IsVisibleModificaMultipla, which depends on it. It walks DatabaseCartItems, so the rows
        /// must already be loaded.
        /// </summary>
        public bool IsGestioneMultipla
        {
            get
            {
                return _isGestioneMultipla;
            }

            set
            {
                _isGestioneMultipla = value;
                RaisePropertyChanged("IsGestioneMultipla");
                RaisePropertyChanged("IsVisibleModificaMultipla");
                foreach (var i in DatabaseCartItems)
                {
                    i.IsActiveModificaMultipla = value;
                    i.IsRowChecked = false;
                }
            }
        }

        /// <summary>
        /// Checks or unchecks every row, including rows hidden by the current search, and refreshes
        /// the button label.
        /// </summary>
        public bool IsSelezionaTutti
        {
            get
            {
                return _isSelezionaTutti;
            }

            set
            {
                _isSelezionaTutti = value;
                RaisePropertyChanged("IsSelezionaTutti");
                RaisePropertyChanged("LabelSelezionaTutti");

                DatabaseCartItems.ForEach(r => r.IsRowChecked = value);
            }
        }

        /// <summary>
        /// Shows the select-all text while nothing is globally selected, and the deselect-all text
        /// otherwise.
        /// </summary>
        public string LabelSelezionaTutti
        {
            get
            {
                if (!IsSelezionaTutti)
                {
                    return TranslateHelper.GetLabel("CarrelloCatalogo.SelezionaTutti");
                }

                return TranslateHelper.GetLabel("CarrelloCatalogo.DeselezionaTutti");
            }
        }

        /// <summary>
        /// The multi-edit button appears only when IsAbilitataModificaScontiMassiva is on and
        /// multi-edit is not already active.
        /// </summary>
        public bool IsVisibleModificaMultipla
        {
            get
            {
                return Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataModificaScontiMassiva && !IsGestioneMultipla;
            }
        }

        private void SetModificaMultiplaValue()
        {
            IsGestioneMultipla = !IsGestioneMultipla;
        }

        private void SetSelezionaTuttiValue()
        {
            IsSelezionaTutti = !IsSelezionaTutti;
        }

        #endregion

        #region PopUp raggruppamenti
        /// <summary>
        /// Opens the multi-row popup for the checked rows, and does nothing when none are checked.
        /// The popup is told whether more than one row is checked and whether any cart row, checked
        /// or not, has a promotion code. Its delete and discount events act on the checked rows and
        /// end with a reload and a totals refresh.
        /// </summary>
        private void ShowGestioneClicked()
        {
            if (!DatabaseCartItems.Any(r => r.IsRowChecked))
            {
                return;
            }

            BraneLio.Forms.PopUpMvvm.ModificaMultiplaRigheCarrelloPopUpViewModel modificaMultiplaView = new BraneLio.Forms.PopUpMvvm.ModificaMultiplaRigheCarrelloPopUpViewModel(DatabaseCartItems.Count(r => r.IsRowChecked) > 1, DatabaseCartItems.Any(r => !string.IsNullOrWhiteSpace(r.RigaOrdine.CodicePromozione)), 400, 400);
            PopUpManager.OpenPopUp(modificaMultiplaView);

            modificaMultiplaView.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            modificaMultiplaView.EliminaPressed += (s, e) =>
            {
                PopUpManager.ClosePopUp();
                // Each checked row loses its promotion before being deleted, in the same order as
                // the single-row delete.
                foreach (var i in DatabaseCartItems.Where(r => r.IsRowChecked))
                {
                    GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, TestataOrdine, GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, i.RigaOrdine), i.RigaOrdine);
                    GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, i.RigaOrdine.IDElaborazione, i.RigaOrdine.ProgressivoElaborazione, i.RigaOrdine.IdRiga);
                }

                if (DatabaseCartItems.Any(r => !r.IsRowChecked))
                {
                    // Se ho righe non selezionate, deseleziono l'opzione di selezione di tutti, mantenendo la gestione multipla
                    IsSelezionaTutti = false;
                }
                else
                {
                    // Se non ho righe non selezionate, cancello tutto e chiudo la gestione multipla
                    IsGestioneMultipla = false;
                }

                SelectedItem = null;
                CaricaListaCarrello();

                MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", FunctionId));
            };

            // Four modes, chosen by the popup's toggles: replace all six discounts, replace only
            // the sixth, remove promotions, or restore standard pricing. Gift rows are always
            // skipped. Rows with a promotion code are skipped except when removing promotions.
            modificaMultiplaView.ModificaScontiPressed += (s, e) =>
            {
                PopUpManager.ClosePopUp();
                if (modificaMultiplaView.IsToggledModificaSconti && modificaMultiplaView.IsSostituisciSconto)
                {
                    foreach (var i in DatabaseCartItems.Where(r => r.IsRowChecked && !r.RigaOrdine.IsRigaOmaggio && string.IsNullOrEmpty(r.RigaOrdine.CodicePromozione)))
                    {
                        // decimal.Parse follows the current culture, so the popup's strings must
                        // use that culture's number format.
                        i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = decimal.Parse(modificaMultiplaView.PrimoSconto);
                        i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = decimal.Parse(modificaMultiplaView.SecondoSconto);
                        i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = decimal.Parse(modificaMultiplaView.TerzoSconto);
                        i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = decimal.Parse(modificaMultiplaView.QuartoSconto);
                        i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = decimal.Parse(modificaMultiplaView.QuintoSconto);
                        i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = decimal.Parse(modificaMultiplaView.SestoSconto);
                    }
                }
                else if (modificaMultiplaView.IsToggledModificaSconti && !modificaMultiplaView.IsSostituisciSconto)
                {
                    foreach (RigaOrdineCarrelloViewModel i in DatabaseCartItems.Where(r => r.IsRowChecked && !r.RigaOrdine.IsRigaOmaggio && string.IsNullOrEmpty(r.RigaOrdine.CodicePromozione)))
                    {
                        // Only the sixth discount is replaced; the first five keep their current
                        // values.
                        i.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = decimal.Parse(modificaMultiplaView.SestoSconto);
                    }
                }
                else if (!modificaMultiplaView.IsToggledModificaSconti && modificaMultiplaView.IsDeletePromo)
                {
                    foreach (var i in DatabaseCartItems.Where(r => r.IsRowChecked && !r.RigaOrdine.IsRigaOmaggio))
                    {
                        // For checked rows that carry a promotion, the promotion is removed and
                        // pricing and commission are recomputed from the price list.
                        if (!string.IsNullOrEmpty(i.RigaOrdine.CodicePromozione))
                        {
                            GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, TestataOrdine, GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, i.RigaOrdine), i.RigaOrdine);
                            i.RigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, i.RigaOrdine.art, _testataOrdine.ClienteDoc, _testataOrdine.IndirizzoDoc, _testataOrdine.PagamentoDoc, DateTime.Now, i.RigaOrdine.QuantitaImputata, true, _testataOrdine.IVATestata, TestataOrdine.ContrattoApplicato, null, _testataOrdine.GrigliaScontiTestata);
                            i.RigaOrdine.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente.ambienteCorrente, _testataOrdine, i.RigaOrdine, Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                        }

                        i.RigaOrdine.PrezzaturaImputata = i.RigaOrdine.PrezzaturaStandard;
                    }
                }
                else
                {
                    foreach (RigaOrdineCarrelloViewModel i in DatabaseCartItems.Where(r => r.IsRowChecked && !r.RigaOrdine.IsRigaOmaggio && string.IsNullOrEmpty(r.RigaOrdine.CodicePromozione)))
                    {
                        // non uso il metodo RipristinaPrezzaturaStandard della rigaOrdine perchè ritiene essere lo scontoORicarica.imballo il valore di partenza, dal quale indicare le modifiche
                        // dunque non togliebbe le modifiche apportate tramite lo screen sconti e imballi
                        i.RigaOrdine.PrezzaturaImputata = i.RigaOrdine.PrezzaturaStandard;
                    }
                }

                // A single alert covers all rows priced below the allowed minimum; those rows are
                // left out of the save below.
                if (DatabaseCartItems.Any(r => r.RigaOrdine.IsPrezzoInferioreAMinimoConsentito(Ambiente.ambienteCorrente) && !r.RigaOrdine.IsRigaOmaggio))
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("CarrelloCatalogo.Attenzione"), TranslateHelper.GetLabel("CarrelloCatalogo.AlcuneRigheNonRispettanoLoScontoMinimoATaliRigheNonVerrannoApplicateLeModifiche"), TranslateHelper.GetLabel("CarrelloCatalogo.Ok"), 400, 250);
                }

                // Every non-gift cart row at or above the minimum price is saved. The exception is
                // when IsRicercaGruppiArticoloXAzzeramentoSconti is on and
                // IsArticoloInGruppiXAzzeramentoSconti returns true for the article.
                foreach (RigaOrdineCarrelloViewModel i in DatabaseCartItems.Where(r => !r.RigaOrdine.IsPrezzoInferioreAMinimoConsentito(Ambiente.ambienteCorrente) && !r.RigaOrdine.IsRigaOmaggio))
                {
                    if (!Ambiente.ambienteCorrente.ParametriDAL.IsRicercaGruppiArticoloXAzzeramentoSconti || !Ambiente.ambienteCorrente.ArticoloDAL.IsArticoloInGruppiXAzzeramentoSconti(i.RigaOrdine.art.CodiceInterno))
                    {
                        var id = i.RigaOrdine.IdRiga;
                        GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, i.RigaOrdine, TestataOrdine, ref id);
                    }
                }

                // Unchecks all rows but leaves multi-row editing active.
                IsSelezionaTutti = false;

                // The reload replaces every row view model, so the selection is dropped first.
                SelectedItem = null;
                CaricaListaCarrello();

                MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", FunctionId));
            };
        }
        #endregion

        #region Carrello : Paginazione

        public Command<RigaOrdineCarrelloViewModel> NextPageFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Called as rows appear. When a row sits five before the end of the loaded pages, the next
        /// page is appended. With pages of 30 and page 0 loaded, visible index 25 loads rows 30 to
        /// 59, and page 1 then waits for index 55.
        /// </summary>
        private async void NextPageFilterClicked(RigaOrdineCarrelloViewModel item)
        {
            if (DatabaseCartItems.Where(i => i.IsVisible).IndexOf(item) == ((_pageFilteredCart + 1) * _pageSize) - 5)
            {
                // The page counter moves before the delay, so a repeat call for the same row
                // during the delay no longer matches the trigger index.
                _pageFilteredCart++;
                await Task.Delay(150);

                DatabaseCartItems.Where(i => i.IsVisible).Skip(_pageFilteredCart * _pageSize).Take(_pageSize).ForEach(i =>
                {
                    FilteredCartItems.Add(i);
                });
            }
        }

        #endregion

        /// <summary>
        /// Bound to the view. It is set only by CaricaListaCarrello, so it ignores search.
        /// </summary>
        public Int32 TotalCartCount
        {
            get
            {
                return _totalCartCount;
            }

            set
            {
                _totalCartCount = value;
                RaisePropertyChanged("TotalCartCount");
            }
        }

        /// <summary>
        /// Bound to the view. It is recomputed after each load, search, clear and forced
        /// reselection.
        /// </summary>
        public Int32 FilteredCartCount
        {
            get
            {
                return _filteredCartCount;
            }

            set
            {
                _filteredCartCount = value;
                RaisePropertyChanged("FilteredCartCount");
            }
        }

        public Command AddPromoToCartCommand
        {
            get;
            set;
        }

        public BraneLio.Forms.OrdineMvvm.TagliaColore.NuovoGestioneTagliaColoreEPromozioniViewModel TagliaColoreCarrelloModel
        {
            get
            {
                return _tagliaColoreRicercaModel;
            }

            set
            {
                _tagliaColoreRicercaModel = value;
                RaisePropertyChanged("TagliaColoreCarrelloModel");
            }
        }

        public BraneLio.Forms.OrdineMvvm.TagliaColore.GestionePannelloTagliaColoreEPromoViewModel OldPanelTCePromoRicerca
        {
            get
            {
                return _oldPanelTCePromoRicerca;
            }

            set
            {
                _oldPanelTCePromoRicerca = value;
                RaisePropertyChanged("OldPanelTCePromoRicerca");
            }
        }

        /// <summary>
        /// Opens the TagliaColore and promotion panel for a row, loading its sub-rows first when
        /// none are present. IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore picks
        /// TagliaColoreCarrelloModel or OldPanelTCePromoRicerca. In both cases the links panel
        /// shows promotion links while open, follows the promotion picked, and drops those links on
        /// close or confirm.
        /// </summary>
        private async void OpenPannelloTagliaColorePromozioneXCarrello(RigaOrdine rigaOrdine, bool isAggiuntaPromoDiretta, bool isDaPromo)
        {
            if (rigaOrdine.listaRigheTagliaColore == null || rigaOrdine.listaRigheTagliaColore.Count == 0)
            {
                rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);
            }

            if (Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
            {
                // The loading popup is shown only for the newer panel, and the short delay gives
                // it time to appear.
                PopUpManager.OpenPopUpCaricamento("");

                // Solo per far apparire il popup di caricamento
                await Task.Delay(150);

                // Collegamenti
                CollegamentiViewModel.SetCollegamentiPannelloPromozione();

                // isAggiuntaPromoDiretta is false from both callers here; isDaPromo is true only
                // when the request came from the promotions message.
                TagliaColoreCarrelloModel = new OrdineMvvm.TagliaColore.NuovoGestioneTagliaColoreEPromozioniViewModel(_testataOrdine, rigaOrdine, null, false, isAggiuntaPromoDiretta, isDaPromo, FunctionId);
                // The new panel's PannelloPromozioni can be null, so the selection handler is
                // attached only when it exists.
                if (TagliaColoreCarrelloModel.PannelloPromozioni != null)
                {
                    TagliaColoreCarrelloModel.PannelloPromozioni.PromozioneSelected += (s, e) =>
                    {
                        CollegamentiViewModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                    };
                }

                TagliaColoreCarrelloModel.ClosePressed += (s, e) =>
                {
                    TagliaColoreCarrelloModel = null;

                    // Collegamenti
                    CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                };

                // On confirm the edited clone replaces the selected row's data, is saved, and the
                // cart is reloaded with a totals refresh. It writes into SelectedItem, so a row
                // must be selected when the panel is confirmed.
                TagliaColoreCarrelloModel.ConfirmPressed += (s, e) =>
                {
                    SelectedItem.RigaOrdine = TagliaColoreCarrelloModel.RigaOrdineClone;
                    SalvaRigaOrdineSuDatabase(TagliaColoreCarrelloModel.RigaOrdineClone, null);
                    RicaricaListaPerCambioPromozione();
                    TagliaColoreCarrelloModel = null;

                    // Collegamenti
                    CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                };

                // Closes only the loading popup; the panel stays open until its own close or
                // confirm event.
                PopUpManager.ClosePopUpCaricamento();
            }
            else
            {
                // Collegamenti
                CollegamentiViewModel.SetCollegamentiPannelloPromozione();

                OldPanelTCePromoRicerca = new OrdineMvvm.TagliaColore.GestionePannelloTagliaColoreEPromoViewModel(_testataOrdine, rigaOrdine, null, false, isAggiuntaPromoDiretta, isDaPromo, FunctionId);
                OldPanelTCePromoRicerca.PannelloPromozioni.PromozioneSelected += (s, e) =>
                {
                    CollegamentiViewModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                };

                OldPanelTCePromoRicerca.ClosePressed += (s, e) =>
                {
                    OldPanelTCePromoRicerca = null;

                    // Collegamenti
                    CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                };

                OldPanelTCePromoRicerca.ConfirmPressed += (s, e) =>
                {
                    SelectedItem.RigaOrdine = OldPanelTCePromoRicerca.RigaOrdineAppoggio;
                    SalvaRigaOrdineSuDatabase(OldPanelTCePromoRicerca.RigaOrdineAppoggio, null);
                    // The old panel reloads the cart only when the promotion code or promotion row
                    // differs from _CodicePromo or _RigaPromo; otherwise saving is enough.
                    if (OldPanelTCePromoRicerca.PannelloTagliaEColore.RigaOrdine.CodicePromozione != OldPanelTCePromoRicerca.PannelloTagliaEColore._CodicePromo ||
                        OldPanelTCePromoRicerca.PannelloTagliaEColore.RigaOrdine.IdRigaPromozione != OldPanelTCePromoRicerca.PannelloTagliaEColore._RigaPromo)
                    {
                        RicaricaListaPerCambioPromozione();
                    }

                    OldPanelTCePromoRicerca = null;

                    // Collegamenti
                    CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                };
            }
        }

        /// <summary>
        /// Row chosen for the links panel from outside this model, set together with
        /// CollegamentiViewModel.Articolo by SetRigaOrdineCollegamentoEsterno.
        /// </summary>
        public RigaOrdine RigaOrdineSelezionataXCollegamento;

        public void SetRigaOrdineCollegamentoEsterno(RigaOrdine rigaOrdine)
        {
            RigaOrdineSelezionataXCollegamento = rigaOrdine;
            // A null row clears the article shown in the links panel.
            CollegamentiViewModel.Articolo = rigaOrdine?.art;
        }

        /// <summary>
        /// With multi-promotion handling enabled, the request goes out as an
        /// OpenCarrelloMultiPromozioni message for another handler. Otherwise the local panel opens
        /// in promotion mode.
        /// </summary>
        private void OpenPannelloPromozioniCarrello(RigaOrdine rigaOrdine)
        {
            if (GestioneParametri.IsAbilitataGestioneMultiPromo(Ambiente.ambienteCorrente))
            {
                MessagingCenter.Send(rigaOrdine, string.Format("OpenCarrelloMultiPromozioni_{0}", FunctionId));
            }
            else
            {
                OpenPannelloTagliaColorePromozioneXCarrello(rigaOrdine, false, true);
            }
        }

        private void OpenPannelloTagliaColoreCarrello(RigaOrdine rigaOrdine)
        {
            OpenPannelloTagliaColorePromozioneXCarrello(rigaOrdine, false, false);
        }

        #region Salvataggio di riga ordine su database

        /// <summary>
        /// Deletes each given row after removing its promotion, in the same order as the single
        /// delete. It neither reloads the cart nor refreshes totals, leaving both to the caller.
        /// </summary>
        public void DeleteListaRigaOrdineSuDatabase(List<RigaOrdine> listaRighe)
        {
            foreach (var rigaOrdine in listaRighe)
            {
                var rigaPromozione = GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);
                GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, TestataOrdine, rigaPromozione, rigaOrdine);

                GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, rigaOrdine.IDElaborazione, rigaOrdine.ProgressivoElaborazione, rigaOrdine.IdRiga);
            }
        }

        /// <summary>
        /// Saves a list of rows with their promotions, using the same promotion lookup and sub-row
        /// loading as SalvaRigaOrdineSuDatabase. A row with sub-rows whose promotion has
        /// IsTotaleQtaSuSingoloColoreETaglia is split by
        /// InsertRigaOrdineConTotaleQtaSuSingoloColoreETaglia. Other rows are written directly,
        /// passing id == 0 as the last argument. One totals message follows the whole list.
        /// </summary>
        public void SaveListaRigaOrdineSuDatabase(List<Tuple<RigaOrdine, RigaPromozioneXVisualizzazione>> listaRighe)
        {
            foreach (var tupla in listaRighe)
            {
                var rigaOrdine = tupla.Item1;
                var promoApplicata = tupla.Item2;

                if ((promoApplicata == null) && (!string.IsNullOrWhiteSpace(rigaOrdine.CodicePromozione)))
                {
                    promoApplicata = DatabaseCartItems.FirstOrDefault(r => r.RigaOrdine.IdRiga == rigaOrdine.IdRiga)?.PromoApplicata;
                }

                if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
                {
                    if (rigaOrdine.listaRigheTagliaColore == null || !rigaOrdine.listaRigheTagliaColore.Any())
                    {
                        if (rigaOrdine.QuantitaImputata != 0)
                        {
                            rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);
                        }
                    }
                }

                if (rigaOrdine.listaRigheTagliaColore != null && promoApplicata != null && promoApplicata.testata.IsTotaleQtaSuSingoloColoreETaglia)
                {
                    InsertRigaOrdineConTotaleQtaSuSingoloColoreETaglia(rigaOrdine, promoApplicata);
                }
                else
                {
                    var id = rigaOrdine.IdRiga;
                    GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, TestataOrdine, ref id, promoApplicata, id == 0);
                    // Copies back the id assigned by the save, so a newly inserted row knows its
                    // IdRiga.
                    rigaOrdine.IdRiga = id;
                }
            }

            MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", FunctionId));
        }

        /// <summary>
        /// Splits a row so the promotion applies only to whole packaging multiples of each
        /// TagliaColore sub-row. Each sub-row's quantity is divided by the default package size:
        /// the multiple goes into a promoted total row and the remainder into a row without
        /// promotion priced from the list. The original row is deleted, and each new row is
        /// inserted only when its total is above zero.
        /// </summary>
        private void InsertRigaOrdineConTotaleQtaSuSingoloColoreETaglia(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione promoApplicata)
        {
            // Creo la riga per quella totale e la riga per i pezzi avanzati
            var rigaOrdineMultiploTotale = rigaOrdine.Clone() as RigaOrdine;
            // Both clones start with empty sub-row lists, which the loop below fills.
            rigaOrdineMultiploTotale.listaRigheTagliaColore = new List<RigaOrdine>();
            var rigaOrdineAvanzata = rigaOrdine.Clone() as RigaOrdine;
            rigaOrdineAvanzata.listaRigheTagliaColore = new List<RigaOrdine>();

            // Elimino la promo di riga su rigaOrdineAvanzata prima di clonarla nelle righeTagliaColore
            GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, _testataOrdine, promoApplicata, rigaOrdineAvanzata);
            // Codes are cleared after EliminaPromozioneDiRiga, so the remainder row is saved
            // without any promotion reference.
            rigaOrdineAvanzata.CodicePromozione = null;
            rigaOrdineAvanzata.IdRigaPromozione = null;
            rigaOrdineAvanzata.PrezzaturaImputata = GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, rigaOrdineAvanzata.art, _testataOrdine.ClienteDoc, _testataOrdine.IndirizzoDoc, _testataOrdine.PagamentoDoc, DateTime.Now, rigaOrdineAvanzata.QuantitaImputata, true, _testataOrdine.IVATestata, _testataOrdine.ContrattoApplicato, null, _testataOrdine.GrigliaScontiTestata);
            rigaOrdineAvanzata.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente.ambienteCorrente, _testataOrdine, rigaOrdineAvanzata, Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);

            // Without a default package the size is 1, so every piece counts as a multiple and no
            // remainder row is created.
            var numeroPezziMultiplo = GestioneArticolo.GetImballoDiDefault(Ambiente.ambienteCorrente, rigaOrdine.art)?.QtaXImballo ?? 1;
            foreach (var rigaTagliaColore in rigaOrdine.listaRigheTagliaColore)
            {
                // For example, 17 pieces with a package of 6 give quantitaMultiplo 2, stored as
                // 12, and quantitaAvanzata 5.
                var quantitaMultiplo = Math.Floor(rigaTagliaColore.QuantitaImputata / numeroPezziMultiplo);
                var quantitaAvanzata = Math.Floor(rigaTagliaColore.QuantitaImputata % numeroPezziMultiplo);
                if (quantitaMultiplo > 0)
                {
                    var rigaTagliaColoreClone = rigaTagliaColore.Clone() as RigaOrdine;
                    // IdRiga 0 makes each clone a new sub-row instead of an update of the
                    // original.
                    rigaTagliaColoreClone.IdRiga = 0;
                    rigaTagliaColoreClone.QuantitaImputata = quantitaMultiplo * numeroPezziMultiplo;
                    rigaOrdineMultiploTotale.listaRigheTagliaColore.Add(rigaTagliaColoreClone);
                }

                if (quantitaAvanzata > 0)
                {
                    var rigaTagliaColoreAvanzataClone = rigaTagliaColore.Clone() as RigaOrdine;
                    rigaTagliaColoreAvanzataClone.IdRiga = 0;

                    // Elimino la promo di riga su rigaTagliaColoreAvanzataClone prima di clonarla nelle righeTagliaColore
                    GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, _testataOrdine, promoApplicata, rigaTagliaColoreAvanzataClone);
                    // The remainder sub-row loses its promotion and gets list pricing and
                    // commission, like rigaOrdineAvanzata.
                    rigaTagliaColoreAvanzataClone.CodicePromozione = null;
                    rigaTagliaColoreAvanzataClone.IdRigaPromozione = null;
                    rigaTagliaColoreAvanzataClone.PrezzaturaImputata = GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, rigaTagliaColoreAvanzataClone.art, _testataOrdine.ClienteDoc, _testataOrdine.IndirizzoDoc, _testataOrdine.PagamentoDoc, DateTime.Now, rigaTagliaColoreAvanzataClone.QuantitaImputata, true, _testataOrdine.IVATestata, _testataOrdine.ContrattoApplicato, null, _testataOrdine.GrigliaScontiTestata);
                    rigaTagliaColoreAvanzataClone.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente.ambienteCorrente, _testataOrdine, rigaTagliaColoreAvanzataClone, Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                    rigaTagliaColoreAvanzataClone.QuantitaImputata = quantitaAvanzata;
                    rigaOrdineAvanzata.listaRigheTagliaColore.Add(rigaTagliaColoreAvanzataClone);
                }
            }

            // Elimino la riga in carrello
            GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, TestataOrdine, GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine), rigaOrdine);
            GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, rigaOrdine.IDElaborazione, rigaOrdine.ProgressivoElaborazione, rigaOrdine.IdRiga);

            // Salvo le righe
            rigaOrdineMultiploTotale.QuantitaImputata = rigaOrdineMultiploTotale.listaRigheTagliaColore.Sum(i => i.QuantitaImputata);
            if (rigaOrdineMultiploTotale.QuantitaImputata > 0)
            {
                int id = 0;
                // id starts at 0 and the last argument is true. Only the multiple row is passed
                // the promotion.
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdineMultiploTotale, TestataOrdine, ref id, promoApplicata, true);
            }

            rigaOrdineAvanzata.QuantitaImputata = rigaOrdineAvanzata.listaRigheTagliaColore.Sum(i => i.QuantitaImputata);
            if (rigaOrdineAvanzata.QuantitaImputata > 0)
            {
                int id = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdineAvanzata, TestataOrdine, ref id, null, true);
            }
        }

        /// <summary>
        /// Saves rows with any promotion code and promotion row reference cleared, loading sub-rows
        /// as the other save methods do. Each row is passed no promotion, and one totals message is
        /// sent at the end.
        /// </summary>
        public void SaveListaRigaOrdineSuDatabaseNoPromo(List<RigaOrdine> listaRighe)
        {
            foreach (var rigaOrdine in listaRighe)
            {
                if (!string.IsNullOrWhiteSpace(rigaOrdine.CodicePromozione))
                {
                    rigaOrdine.CodicePromozione = null;
                    rigaOrdine.IdRigaPromozione = null;
                }

                if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
                {
                    if (rigaOrdine.listaRigheTagliaColore == null || !rigaOrdine.listaRigheTagliaColore.Any())
                    {
                        if (rigaOrdine.QuantitaImputata != 0)
                        {
                            rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);
                        }
                    }
                }

                var id = rigaOrdine.IdRiga;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, TestataOrdine, ref id, null, id == 0);
                rigaOrdine.IdRiga = id;
            }

            MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", FunctionId));
        }
        #endregion

        /// <summary>
        /// Disposes the side cart panel and sets commands, panels and the header to null so
        /// bindings drop their references. It then empties both row lists before releasing them.
        /// </summary>
        public void Dispose()
        {
            CarrelloLateralViewModel?.Dispose();
            CarrelloLateralViewModel = null;
            CloseDocument = null;
            TestataOrdine = null;
            SelectedItem = null;
            Search = null;
            Clear = null;
            SetModificaMultipla = null;
            SelezionaTutti = null;
            ShowGestione = null;
            NextPageFilter = null;
            AddPromoToCartCommand = null;
            RigaOrdineSelezionataXCollegamento = null;
            CollegamentiViewModel = null;
            TagliaColoreCarrelloModel = null;
            OldPanelTCePromoRicerca = null;

            if (DatabaseCartItems != null)
            {
                // The list is emptied before the reference is dropped.
                ClearDatabaseCartItems();
                DatabaseCartItems = null;
            }

            if (FilteredCartItems != null)
            {
                ClearFilteredCartItems();
                FilteredCartItems = null;
            }
        }

        #region MEMORY : Funzioni per liberare la memoria occupata dai modelli

        /// <summary>
        /// DatabaseCartItems is null before the first load and after Dispose, hence the check.
        /// </summary>
        private void ClearDatabaseCartItems()
        {
            if (DatabaseCartItems != null)
            {
                DatabaseCartItems.Clear();
            }
        }

        /// <summary>
        /// FilteredCartItems starts non-null but is set to null by Dispose, hence the check.
        /// </summary>
        private void ClearFilteredCartItems()
        {
            if (FilteredCartItems != null)
            {
                FilteredCartItems.Clear();
            }
        }

        #endregion
    }
}

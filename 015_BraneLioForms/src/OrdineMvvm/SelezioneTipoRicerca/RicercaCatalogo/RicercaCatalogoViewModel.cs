/*
 * Runs a catalogue search screen with four mutually exclusive tabs: Libreria, Visualizzatore,
 * Desiderato and Carrello. It builds the Libreria, Visualizzatore and Desiderato child view models
 * and takes the Carrello one from the caller. Their PropertyChanged events and commands are wired
 * back here, so the active tab, the Collegamenti panel and the selected catalogue label stay in
 * step. Tab changes go through the Show* commands; leaving while
 * DesideratoViewModel.IsVisibleAddCarrello is true asks for confirmation first, unless
 * IsSaltaControllo is set. MessagingCenter messages keyed by FunctionId bring in cell taps,
 * article search requests and cart resets.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;
using BraneLio.Forms.CataloghiMvvm.Desiderato;
using BraneLio.Forms.CataloghiMvvm.LibreriaCataloghi;
using BraneLio.Forms.CataloghiMvvm.VisualizzatoreCatalogo;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaCatalogo
{
    public class RicercaCatalogoViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Passed to every child view model constructor and appended to every message name this
        /// instance sends or subscribes to, apart from the unscoped full-screen broadcast.
        /// </summary>
        public readonly Guid FunctionId;
        /// <summary>
        /// These two lists are only handed on to the DesideratoViewModel constructor; this class
        /// never reads them otherwise.
        /// </summary>
        private readonly List<TestataPromozioneRidotta> _promozioniDisponibili;
        private readonly List<string> _articoliInPromozioneDisponibili;

        /// <summary>
        /// After any Show*CommandMethod, exactly one of the four IsActive flags is true; each
        /// switch sets all four in one step.
        /// </summary>
        private bool _isActiveVisualizzatore;
        private bool _isActiveDesiderato;
        private bool _isVisibleDesiderato;
        private bool _isActiveCarrello;
        private bool _isVisibleCollegamenti;
        private bool _isOpenCollegamenti;
        /// <summary>
        /// When true, the next Libreria, Visualizzatore or Carrello switch skips the confirmation
        /// popup, and that switch resets it to false; ShowDesiderato leaves it untouched.
        /// </summary>
        public bool IsSaltaControllo = false;
        private bool _isFullScreen;

        /// <summary>
        /// Starts as a "select a catalogue" prompt, becomes the "load catalogue" prompt when a cell
        /// is selected, and becomes the catalogue code once the Visualizzatore opens.
        /// </summary>
        private string _labelCatalogoSelected = TranslateHelper.GetLabel("RicercaCatalogo.SelezionareUnCatalogo");
        /// <summary>
        /// Stays true from a cell selection until ShowVisualizzatoreCommandMethod clears it.
        /// </summary>
        private bool _isAlertTabCatalogo = true;
        /// <summary>
        /// The screen starts on the Libreria tab, so ShowLibreria begins disabled by its
        /// CanExecute.
        /// </summary>
        private bool _isActiveLibreria = true;

        public Command FullScreenCommand { get; set; }
        public Command ShowFiltroCommand { get; set; }

        public LibreriaCataloghiViewModel LibreriaCataloghiViewModel { get; set; }
        public VisualizzatoreCatalogoViewModel VisualizzatoreCatalogoViewModel { get; set; }
        public DesideratoViewModel DesideratoViewModel { get; set; }
        public CarrelloArticoliViewModel CarrelloArticoliViewModel { get; set; }

        public string LabelCatalogoSelected
        {
            get { return _labelCatalogoSelected; }
            set
            {
                _labelCatalogoSelected = value;
                RaisePropertyChanged("LabelCatalogoSelected");
            }
        }

        public bool IsAlertTabCatalogo
        {
            get { return _isAlertTabCatalogo; }
            set
            {
                _isAlertTabCatalogo = value;
                RaisePropertyChanged("IsAlertTabCatalogo");
            }
        }

        public Command ShowLibreria { get; set; }
        public Command ShowVisualizzatore { get; set; }
        public Command ShowDesiderato { get; set; }
        public Command ShowCarrello { get; set; }

        public bool IsActiveLibreria
        {
            get { return _isActiveLibreria; }
            set
            {
                _isActiveLibreria = value;
                RaisePropertyChanged("IsActiveLibreria");
            }
        }

        public bool IsActiveVisualizzatore
        {
            get { return _isActiveVisualizzatore; }
            set
            {
                _isActiveVisualizzatore = value;
                RaisePropertyChanged("IsActiveVisualizzatore");
            }
        }

        public bool IsActiveDesiderato
        {
            get { return _isActiveDesiderato; }
            set
            {
                _isActiveDesiderato = value;
                RaisePropertyChanged("IsActiveDesiderato");
            }
        }

        public bool IsVisibleDesiderato
        {
            get { return _isVisibleDesiderato; }
            set
            {
                _isVisibleDesiderato = value;
                RaisePropertyChanged("IsVisibleDesiderato");
            }
        }

        /// <summary>
        /// Computed with no backing field, so every change of IsActiveLibreria or
        /// IsActiveVisualizzatore must be followed by RaisePropertyChanged("IsVisibleFiltro"), as
        /// each tab switch does.
        /// </summary>
        public bool IsVisibleFiltro => IsActiveLibreria || IsActiveVisualizzatore;

        public bool IsActiveCarrello
        {
            get { return _isActiveCarrello; }
            set
            {
                _isActiveCarrello = value;
                RaisePropertyChanged("IsActiveCarrello");
            }
        }

        public Command RightCommand { get; set; }

        public bool IsOpenCollegamenti
        {
            get { return _isOpenCollegamenti; }
            set
            {
                // LabelCollegamenti is also raised because its text is derived from this flag.
                _isOpenCollegamenti = value;
                RaisePropertyChanged("IsOpenCollegamenti");
                RaisePropertyChanged("LabelCollegamenti");
            }
        }

        public bool IsVisibleCollegamenti
        {
            get { return _isVisibleCollegamenti; }
            set
            {
                _isVisibleCollegamenti = value;
                RaisePropertyChanged("IsVisibleCollegamenti");
            }
        }

        /// <summary>
        /// Alias of IsOpenCollegamenti; writing it goes through that setter and its notifications.
        /// </summary>
        public bool VpnVisibilitaCollegamento
        {
            get { return IsOpenCollegamenti; }
            set { IsOpenCollegamenti = value; }
        }

        public bool CanCloseVie { get; set; }

        public bool IsXCatalogoVisible { get; set; }

        /// <summary>
        /// Open picks the "Collegamenti&gt;" key and closed picks "&lt;Collegamenti".
        /// </summary>
        public string LabelCollegamenti => TranslateHelper.GetLabel("RicercaCatalogo", IsOpenCollegamenti ? "Collegamenti>" : "<Collegamenti");

        #region CONSTRUCTOR

        public RicercaCatalogoViewModel(TestataOrdine testataOrdine, CarrelloArticoliViewModel carrelloArticoliViewModel, List<TestataPromozioneRidotta> promozioniDisponibili, List<string> articoliInPromozioneDisponibili, Guid functionId)
        {
            _promozioniDisponibili = promozioniDisponibili;
            _articoliInPromozioneDisponibili = articoliInPromozioneDisponibili;
            FunctionId = functionId;

            #region CarrelloArticoliViewModel

            CarrelloArticoliViewModel = carrelloArticoliViewModel;

            // NumberArticoli and IsVisibleCarrello are derived from TotalCartCount, so they are
            // re-raised here. When the count drops to 0, the screen tries to return to the
            // Visualizzatore.
            CarrelloArticoliViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "TotalCartCount")
                {
                    if (CarrelloArticoliViewModel.TotalCartCount == 0)
                    {
                        // The null-conditional covers a notification arriving before this command
                        // is created further down the constructor, or after Dispose has nulled it.
                        ShowVisualizzatore?.Execute(null);
                    }
                    RaisePropertyChanged("NumberArticoli");
                    RaisePropertyChanged("IsVisibleCarrello");
                }
            };

            #endregion

            #region LibreriaCataloghiViewModel

            LibreriaCataloghiViewModel = new LibreriaCataloghiViewModel(FunctionId);

            #endregion

            #region VisualizzatoreCatalogoViewModel

            // Articles of a link chosen in the viewer go to CaricaLinkArticolo, which opens them
            // in the Desiderato tab.
            VisualizzatoreCatalogoViewModel = new VisualizzatoreCatalogoViewModel(FunctionId)
            {
                LinkArticoliCommand = new Command<List<Articolo>>(CaricaLinkArticolo)
            };

            VisualizzatoreCatalogoViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "SelectedLink" || e.PropertyName == "IsVisibleFiltro")
                {
                    // All three must hold. For example, on the Visualizzatore tab with a link
                    // selected but the viewer's filter panel open, Collegamenti stays hidden.
                    IsVisibleCollegamenti = IsActiveVisualizzatore && VisualizzatoreCatalogoViewModel.SelectedLink != null && !VisualizzatoreCatalogoViewModel.IsVisibleFiltro;
                }
            };

            #endregion
            #region DesideratoViewModel

            // The add-to-cart and clear commands of the Desiderato are handled by this class,
            // because they must also move the tabs and notify the rest of the document.
            DesideratoViewModel = new DesideratoViewModel(testataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili, FunctionId, true)
            {
                ClearDesideratoCommand = new Command(Desiderato_ClearDesiderato),
                AddToCartCommand = new Command(Desiderato_AddToCart),
                AddPromoToCartCommand = new Command<object[]>(Desiderato_AddPromoToCart),
            };

            DesideratoViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "SelectedItem")
                {
                    // Only on the Desiderato tab does a selection there control the Collegamenti
                    // panel.
                    IsVisibleCollegamenti = IsActiveDesiderato && DesideratoViewModel.SelectedItem != null;
                }
            };

            #endregion

            #region COMMAND

            // With pending Desiderato quantities, a popup asks first: Confirm closes it and
            // switches, Annulla only closes it and the tab stays. CanExecute is false while
            // Libreria is already active; each switch calls ChangeCanExecute to refresh it.
            ShowLibreria = new Command(() =>
            {
                if (!IsSaltaControllo && DesideratoViewModel.IsVisibleAddCarrello)
                {
                    IsSaltaControllo = false;

                    string body = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" + TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");

                    var alert = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), body, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);
                    PopUpManager.OpenPopUp(alert);
                    alert.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    alert.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        ShowLibreriaCommandMethod();
                    });
                }
                else
                {
                    IsSaltaControllo = false;
                    ShowLibreriaCommandMethod();
                }
            },
            () => !IsActiveLibreria);

            ShowVisualizzatore = new Command(() =>
            {
                // Returning here is required because ShowVisualizzatoreCommandMethod reads
                // NuovoCatalogoSelected.Codice, which would throw on null. Callers such as the
                // cart handler and ClearDesiderato therefore leave the tab unchanged when no
                // catalogue is chosen.
                if (VisualizzatoreCatalogoViewModel.NuovoCatalogoSelected == null)
                {
                    return;
                }
                if (!IsSaltaControllo && DesideratoViewModel.IsVisibleAddCarrello)
                {
                    IsSaltaControllo = false;

                    string body = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" + TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");

                    var alert = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), body, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);
                    PopUpManager.OpenPopUp(alert);
                    alert.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    alert.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        ShowVisualizzatoreCommandMethod();
                    });
                }
                else
                {
                    IsSaltaControllo = false;
                    ShowVisualizzatoreCommandMethod();
                }
            },
            () => !IsActiveVisualizzatore);

            // Switches at once, without checking IsVisibleAddCarrello.
            ShowDesiderato = new Command(() =>
            {
                IsActiveDesiderato = true;
                IsActiveLibreria = IsActiveVisualizzatore = IsActiveCarrello = false;
                ShowLibreria?.ChangeCanExecute();
                ShowVisualizzatore?.ChangeCanExecute();
                ShowDesiderato?.ChangeCanExecute();
                ShowCarrello?.ChangeCanExecute();
                RaisePropertyChanged("IsVisibleFiltro");
                // Collegamenti is shown only when a Desiderato item is selected.
                IsVisibleCollegamenti = DesideratoViewModel.SelectedItem != null;
            },
            () => !IsActiveDesiderato);

            ShowCarrello = new Command(() =>
            {
                if (!IsSaltaControllo && DesideratoViewModel.IsVisibleAddCarrello)
                {
                    IsSaltaControllo = false;

                    string body = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" + TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");

                    var alert = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), body, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);
                    PopUpManager.OpenPopUp(alert);
                    alert.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    alert.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        ShowCarrelloCommandMethod();
                    });
                }
                else
                {
                    IsSaltaControllo = false;
                    ShowCarrelloCommandMethod();
                }
            },
            () => !IsActiveCarrello);

            // Toggles the filter of whichever of Libreria or Visualizzatore is active and does
            // nothing on the other two tabs, where IsVisibleFiltro is false. The Visualizzatore
            // handler above reacts to its IsVisibleFiltro notification.
            ShowFiltroCommand = new Command(() =>
            {
                if (IsActiveLibreria)
                {
                    LibreriaCataloghiViewModel.IsVisibleFiltro = !LibreriaCataloghiViewModel.IsVisibleFiltro;
                }
                else if (IsActiveVisualizzatore)
                {
                    VisualizzatoreCatalogoViewModel.IsVisibleFiltro = !VisualizzatoreCatalogoViewModel.IsVisibleFiltro;
                }
            });

            // The new state is sent as the strings "True" or "False" twice: once on a message
            // scoped by FunctionId and once on an unscoped menu message. The setter also refreshes
            // IsVisibleCarrello.
            FullScreenCommand = new Command(() =>
            {
                IsFullScreen = !IsFullScreen;
                MessagingCenter.Send(IsFullScreen.ToString(), $"PropertyChangingFull_{FunctionId}");
                MessagingCenter.Send(IsFullScreen.ToString(), "SetMenuFullScreenMode");
            });

            #endregion

            #region MESSAGE

            // Subscriptions carry the FunctionId suffix so that several instances of this screen
            // do not react to each other's taps. They are tied to this instance as subscriber, and
            // Dispose unsubscribes them.
            MessagingCenter.Subscribe<PreviewCatalogoCellViewModel>(this, $"OpenCatalogoTap_{FunctionId}", Libreria_SelectedPreview);
            // A double tap applies the selection itself only on Android; elsewhere it opens the
            // Visualizzatore with whatever the single-tap message already selected.
            MessagingCenter.Subscribe<PreviewCatalogoCellViewModel>(this, $"OpenCatalogoDoubleTap_{FunctionId}", (previewCell) =>
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    Libreria_SelectedPreview(previewCell);
                }
                ShowVisualizzatore?.Execute(null);
            });

            MessagingCenter.Subscribe<DettaglioCatalogoCellViewModel>(this, $"OpenCatalogoTap_{FunctionId}", Libreria_SelectedDettaglio);
            MessagingCenter.Subscribe<DettaglioCatalogoCellViewModel>(this, $"OpenCatalogoDoubleTap_{FunctionId}", (dettaglioCell) =>
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    Libreria_SelectedDettaglio(dettaglioCell);
                }
                ShowVisualizzatore?.Execute(null);
            });

            // Shows the loading popup, asks listeners to reset defaults, filters the Libreria by
            // the article and then picks the tab, with a 200 ms pause before and after the filter.
            // The constructor parameter functionId used below holds the same value as FunctionId.
            MessagingCenter.Subscribe<Articolo>(this, $"OpenRicercaCatalogo_{FunctionId}", async (articolo) =>
            {
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(200);
                MessagingCenter.Send(string.Empty, $"SetRicercaCatalogoDefault_{functionId}");
                await LibreriaCataloghiViewModel.SetFiltroArticoli(articolo);
                await Task.Delay(200);

                // With exactly one matching catalogue detail, it is selected and the
                // Visualizzatore opens. With zero or several matches, the Libreria tab is shown so
                // the user can choose.
                if (LibreriaCataloghiViewModel.DettaglioCataloghi.Count() == 1)
                {
                    Libreria_SelectedDettaglio(LibreriaCataloghiViewModel.DettaglioCataloghi.FirstOrDefault());
                    ShowVisualizzatore?.Execute(null);
                }
                else
                {
                    // Every other tab is deactivated and all Show* commands are re-evaluated.
                    IsActiveLibreria = true;
                    IsActiveVisualizzatore = IsActiveDesiderato = IsActiveCarrello = false;
                    ShowLibreria?.ChangeCanExecute();
                    ShowVisualizzatore?.ChangeCanExecute();
                    ShowDesiderato?.ChangeCanExecute();
                    ShowCarrello?.ChangeCanExecute();
                    RaisePropertyChanged("IsVisibleFiltro");
                }

                // In both branches the Libreria filter panel ends up open before the loading popup
                // closes.
                LibreriaCataloghiViewModel.IsVisibleFiltro = true;
                PopUpManager.ClosePopUpCaricamento();
            });

            // This message name has no underscore before the id, unlike the others, so senders
            // must use the same form.
            MessagingCenter.Subscribe<string>(this, $"ResetRicercaCarrello{functionId}", (msg) =>
            {
                Desiderato_ClearDesiderato();
                ShowLibreria?.Execute(null);
            });
            #endregion
        }

        #endregion

        /// <summary>
        /// Clears the detail selection and marks as selected only the preview whose catalogue ID
        /// matches. For example, with previews of IDs 1, 2 and 3 and ID 2 tapped, only 2 is
        /// selected. The viewer gets the catalogue with a null page. A null argument deselects
        /// every preview.
        /// </summary>
        private void Libreria_SelectedPreview(PreviewCatalogoCellViewModel selectedPreview)
        {
            LibreriaCataloghiViewModel.SelectedCatalogo = null;
            if (selectedPreview != null)
            {
                LibreriaCataloghiViewModel.PreviewCataloghi.ForEach(i => i.IsSelected = selectedPreview?.CatalogoArticoli.ID == i.CatalogoArticoli.ID);
                VisualizzatoreCatalogoViewModel.SetCatalogoSelected(selectedPreview.CatalogoArticoli, null);
                LabelCatalogoSelected = TranslateHelper.GetLabel("RicercaCatalogo.CaricaCatalogo");
                IsAlertTabCatalogo = true;
            }
            else
            {
                LibreriaCataloghiViewModel.PreviewCataloghi.ForEach(i => i.IsSelected = false);
            }
        }

        /// <summary>
        /// Preview and detail selections are exclusive, so all previews are deselected first.
        /// Unlike a preview, a detail passes its page to the viewer, and Collegamenti appears only
        /// on the Libreria tab when that page has a rifLink.
        /// </summary>
        private void Libreria_SelectedDettaglio(DettaglioCatalogoCellViewModel selectedDettaglio)
        {
            LibreriaCataloghiViewModel.PreviewCataloghi.ForEach(i => i.IsSelected = false);

            if (selectedDettaglio != null)
            {
                LibreriaCataloghiViewModel.SelectedCatalogo = selectedDettaglio;
                VisualizzatoreCatalogoViewModel.SetCatalogoSelected(selectedDettaglio.CatalogoArticoli, selectedDettaglio.PaginaCatologo);
                LabelCatalogoSelected = TranslateHelper.GetLabel("RicercaCatalogo.CaricaCatalogo");
                IsAlertTabCatalogo = true;
                IsVisibleCollegamenti = IsActiveLibreria && selectedDettaglio.PaginaCatologo?.rifLink != null;
            }
            else
            {
                LibreriaCataloghiViewModel.SelectedCatalogo = null;
                IsVisibleCollegamenti = false;
            }
        }

        /// <summary>
        /// The tab is made visible and activated before the articles are loaded into it.
        /// </summary>
        private void CaricaLinkArticolo(List<Articolo> articoliInLink)
        {
            IsVisibleDesiderato = true;
            ShowDesiderato?.Execute(null);
            DesideratoViewModel.LoadListaDesiderato(articoliInLink);
        }

        /// <summary>
        /// Hides the Desiderato tab and tries to switch to the Visualizzatore before emptying the
        /// items and the selection. With IsSaltaControllo false and pending quantities, that switch
        /// shows the confirmation popup first.
        /// </summary>
        public void Desiderato_ClearDesiderato()
        {
            IsVisibleDesiderato = false;
            ShowVisualizzatore?.Execute(null);
            DesideratoViewModel.ItemsDesiderato.Clear();
            DesideratoViewModel.SelectedItem = null;
        }

        private void Desiderato_AddToCart()
        {
            // Only rows with QuantitaImputata above 0 are written. For example, items with
            // quantities 0, 3 and 2 produce two inserts. rowNr starts at 0 for each row and is
            // passed by ref; its output is not used here.
            List<RigaOrdine> righeOrdine = DesideratoViewModel.ItemsDesiderato.Where(i => i.RigaOrdine.QuantitaImputata > 0).Select(u => u.RigaOrdine).ToList();
            foreach (var item in righeOrdine)
            {
                int rowNr = 0;
                Login.BraneLio.BLL.GestioneDocumento.InsertOrUpdateRigaOrdine(Login.BraneLio.Ambiente.ambienteCorrente, item, DesideratoViewModel.TestataOrdine, ref rowNr);
            }

            // After the rows are written, listeners scoped to this FunctionId are told to refresh
            // the document totals and the cart.
            MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");
            MessagingCenter.Send(string.Empty, $"AddCarrello_{FunctionId}");
            // Set before clearing, so the Visualizzatore switch inside Desiderato_ClearDesiderato
            // skips the confirmation popup.
            IsSaltaControllo = true;
            Desiderato_ClearDesiderato();
        }

        /// <summary>
        /// The array must hold a RigaOrdine at index 0 and a RigaPromozioneXVisualizzazione at
        /// index 1. A shorter array throws IndexOutOfRangeException, and other types throw
        /// InvalidCastException. The row is written with insert: false.
        /// </summary>
        private void Desiderato_AddPromoToCart(object[] obj)
        {
            int rowNr = 0;
            Login.BraneLio.BLL.GestioneDocumento.InsertOrUpdateRigaOrdine(Login.BraneLio.Ambiente.ambienteCorrente, (RigaOrdine)obj[0], DesideratoViewModel.TestataOrdine, ref rowNr, (RigaPromozioneXVisualizzazione)obj[1], insert: false);
            MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");
            MessagingCenter.Send(string.Empty, $"AddCarrello_{FunctionId}");
            IsSaltaControllo = true;
            Desiderato_ClearDesiderato();
        }

        /// <summary>
        /// Expects at least three values, in this order: imponibile, IVA, total; a shorter array
        /// throws IndexOutOfRangeException.
        /// </summary>
        public void Desiderato_SetTotaleDocumento(decimal[] totaliDocumento)
        {
            DesideratoViewModel.DesideratoLateralViewModel.Imponibile = totaliDocumento[0];
            DesideratoViewModel.DesideratoLateralViewModel.Iva = totaliDocumento[1];
            DesideratoViewModel.DesideratoLateralViewModel.Totale = totaliDocumento[2];
        }

        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            set
            {
                _isFullScreen = value;
                RaisePropertyChanged("IsFullScreen");
                RaisePropertyChanged("IsVisibleCarrello");
            }
        }

        #region NavbarCatalogo

        /// <summary>
        /// The navbar cart appears only in full screen with at least one article. It is re-raised
        /// both by the IsFullScreen setter and by the cart's TotalCartCount handler.
        /// </summary>
        public bool IsVisibleCarrello => IsFullScreen && CarrelloArticoliViewModel.TotalCartCount > 0;

        /// <summary>
        /// For example, with 3 articles in the cart this gives "3 " followed by the translated
        /// label.
        /// </summary>
        public string NumberArticoli => $"{CarrelloArticoliViewModel.TotalCartCount} {TranslateHelper.GetLabel("RicercaCatalogo.Articoli")}";

        #endregion

        /// <summary>
        /// Goes through MessagingCenter rather than calling the handler directly, so the async
        /// handler subscribed in the constructor runs and any other subscriber to that name is
        /// reached too.
        /// </summary>
        public void LoadRicercaXCatalogo(Articolo articolo)
        {
            MessagingCenter.Send(articolo, $"OpenRicercaCatalogo_{FunctionId}");
        }

        /// <summary>
        /// Acts only on the Desiderato tab. A null article falls back to the selected item's art,
        /// and it ends up null if nothing is selected either.
        /// </summary>
        public void SetCollegamentoEsterno(Articolo articolo)
        {
            if (IsActiveDesiderato)
            {
                DesideratoViewModel.CollegamentiViewModel.Articolo = articolo ?? DesideratoViewModel.SelectedItem?.RigaOrdine.art;
            }
        }

        /// <summary>
        /// If the viewer has a catalogue, its code, search criteria and filter items are copied
        /// back into the Libreria filter, so the Libreria reflects what was being viewed.
        /// Collegamenti then follows the rifLink of the Libreria's selected detail page.
        /// </summary>
        private void ShowLibreriaCommandMethod()
        {
            IsActiveLibreria = true;
            IsActiveVisualizzatore = IsActiveDesiderato = IsActiveCarrello = false;
            ShowLibreria?.ChangeCanExecute();
            ShowVisualizzatore?.ChangeCanExecute();
            ShowDesiderato?.ChangeCanExecute();
            ShowCarrello?.ChangeCanExecute();
            RaisePropertyChanged("IsVisibleFiltro");
            if (VisualizzatoreCatalogoViewModel.Catalogo != null)
            {
                LibreriaCataloghiViewModel.SetFiltroArticoli(VisualizzatoreCatalogoViewModel.Catalogo.Codice, VisualizzatoreCatalogoViewModel.SearchCriteria, VisualizzatoreCatalogoViewModel.ItemsFiltro.ToList());
            }
            IsVisibleCollegamenti = LibreriaCataloghiViewModel.SelectedCatalogo?.PaginaCatologo?.rifLink != null; 
        }

        /// <summary>
        /// Only reached after ShowVisualizzatore has checked NuovoCatalogoSelected for null. The
        /// viewer loads the catalogue data first and then takes the Libreria criteria and details,
        /// the reverse of the copy in ShowLibreriaCommandMethod.
        /// </summary>
        private void ShowVisualizzatoreCommandMethod()
        {
            IsActiveVisualizzatore = true;
            IsActiveLibreria = IsActiveDesiderato = IsActiveCarrello = false;
            ShowLibreria?.ChangeCanExecute();
            ShowVisualizzatore?.ChangeCanExecute();
            ShowDesiderato?.ChangeCanExecute();
            ShowCarrello?.ChangeCanExecute();
            RaisePropertyChanged("IsVisibleFiltro");
            LabelCatalogoSelected = VisualizzatoreCatalogoViewModel.NuovoCatalogoSelected.Codice;
            IsAlertTabCatalogo = false;
            VisualizzatoreCatalogoViewModel.LoadDatiFromCatalogo();
            VisualizzatoreCatalogoViewModel.SetFiltroArticoli(LibreriaCataloghiViewModel.ArticoloCriteria, LibreriaCataloghiViewModel.DettaglioCataloghi.ToList());
            IsVisibleCollegamenti = VisualizzatoreCatalogoViewModel.SelectedLink != null && !VisualizzatoreCatalogoViewModel.IsVisibleFiltro;
        }

        private void ShowCarrelloCommandMethod()
        {
            IsActiveCarrello = true;
            IsActiveLibreria = IsActiveVisualizzatore = IsActiveDesiderato = false;
            ShowLibreria?.ChangeCanExecute();
            ShowVisualizzatore?.ChangeCanExecute();
            ShowDesiderato?.ChangeCanExecute();
            ShowCarrello?.ChangeCanExecute();
            RaisePropertyChanged("IsVisibleFiltro");
            // The Carrello tab always hides Collegamenti.
            IsVisibleCollegamenti = false;
        }

        /// <summary>
        /// Removes the same six type and name pairs subscribed in the constructor. It then disposes
        /// every child view model, including the Carrello one supplied by the caller, and nulls the
        /// commands so later ?.Execute and ?.ChangeCanExecute calls do nothing.
        /// </summary>
        public void Dispose()
        {
            MessagingCenter.Unsubscribe<PreviewCatalogoCellViewModel>(this, $"OpenCatalogoTap_{FunctionId}");
            MessagingCenter.Unsubscribe<PreviewCatalogoCellViewModel>(this, $"OpenCatalogoDoubleTap_{FunctionId}");
            MessagingCenter.Unsubscribe<DettaglioCatalogoCellViewModel>(this, $"OpenCatalogoTap_{FunctionId}");
            MessagingCenter.Unsubscribe<DettaglioCatalogoCellViewModel>(this, $"OpenCatalogoDoubleTap_{FunctionId}");
            MessagingCenter.Unsubscribe<Articolo>(this, $"OpenRicercaCatalogo_{FunctionId}");
            MessagingCenter.Unsubscribe<string>(this, $"ResetRicercaCarrello{FunctionId}");
            LibreriaCataloghiViewModel?.Dispose();
            LibreriaCataloghiViewModel = null;
            VisualizzatoreCatalogoViewModel?.Dispose();
            VisualizzatoreCatalogoViewModel = null;
            DesideratoViewModel?.Dispose();
            DesideratoViewModel = null;
            CarrelloArticoliViewModel?.Dispose();
            CarrelloArticoliViewModel = null;
            FullScreenCommand = null;
            ShowFiltroCommand = null;
            ShowLibreria = null;
            ShowVisualizzatore = null;
            ShowDesiderato = null;
            ShowCarrello = null;
            RightCommand = null;

        }
    }
}

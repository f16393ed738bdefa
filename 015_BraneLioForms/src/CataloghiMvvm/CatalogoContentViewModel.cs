/*
 * Runs a four-tab catalogue screen: a library of catalogues, a catalogue viewer, a wish list
 * (Desiderato) and a cart (Carrello). It owns one view model per tab and wires their commands and
 * PropertyChanged events. It also switches the active tab so that one IsActive flag is set and
 * each Show command's CanExecute is refreshed. Leaving the wish list while it holds quantities not
 * yet added to the cart raises a confirmation popup, unless IsSaltaControllo is set. Other views
 * reach it through MessagingCenter keys suffixed with FunctionId, which open the variants and
 * multi-promotion side panels. Rows are saved through GestioneDocumento, and the
 * UpdateTotaliDocumento message then recomputes the totals shown in both side summaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.OrdineMvvm.Promozioni.CellMultiPromo;
using BraneLio.Forms.OrdineMvvm.Promozioni.PromoAssortimento;
using BraneLio.Forms.OrdineMvvm.VariantiPanel;
using BraneLio.Forms.OrdineMvvm.VariantiPanel.CellVarianti;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Login.BraneLio.BLL;
using BraneLio.Forms.CataloghiMvvm.Carrello;
using BraneLio.Forms.CataloghiMvvm.Desiderato;
using BraneLio.Forms.CataloghiMvvm.LibreriaCataloghi;
using BraneLio.Forms.CataloghiMvvm.VisualizzatoreCatalogo;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.CataloghiMvvm
{
    /// <summary>
    /// Coordinator for the catalogue screen. On Dispose it releases the four tab view models and
    /// any open side panel it created.
    /// </summary>
    public class CatalogoContentViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Appended to every MessagingCenter key used here and passed to every child view model.
        /// Messages from one screen instance therefore reach only its own children and views.
        /// </summary>
        public readonly Guid FunctionId;

        /// <summary>
        /// One-shot flag that lets the next tab switch skip the unsaved-quantity prompt. It is set
        /// to true right after rows are written to the order. Each Show command that checks it
        /// resets it to false, so it covers only one switch.
        /// </summary>
        public bool IsSaltaControllo;

        /// <summary>
        /// The child view models are built first because the commands and handlers below reference
        /// them. DesideratoViewModel is built before CarrelloCatalogoViewModel because the cart
        /// takes the wish list's TestataOrdine, so both work on the same order header.
        /// </summary>
        public CatalogoContentViewModel(Guid functionId)
        {
            FunctionId = functionId;

            LibreriaCataloghiViewModel = new LibreriaCataloghiViewModel(FunctionId);

            VisualizzatoreCatalogoViewModel = new VisualizzatoreCatalogoViewModel(FunctionId);
            // The viewer invokes this with the articles behind a tapped link. CaricaLinkArticolo
            // moves to the wish list and loads them.
            VisualizzatoreCatalogoViewModel.LinkArticoliCommand = new Command<List<Articolo>>(CaricaLinkArticolo);
            VisualizzatoreCatalogoViewModel.PropertyChanged += (s, e) =>
            {
                // The Collegamenti button is recomputed when the viewer's selected link or filter
                // visibility changes. It shows only while the viewer is the active tab, a link is
                // selected and the filter is hidden. For example, opening the filter with a link
                // selected sets it to false.
                if (e.PropertyName == nameof(VisualizzatoreCatalogoViewModel.SelectedLink) || e.PropertyName == nameof(VisualizzatoreCatalogoViewModel.IsVisibleFiltro))
                {
                    IsVisibleCollegamenti = IsActiveVisualizzatore && VisualizzatoreCatalogoViewModel.SelectedLink != null && VisualizzatoreCatalogoViewModel.IsVisibleFiltro == false;
                }
            };

            // The wish list's clear and add-to-cart commands are replaced here, so saving rows and
            // changing tabs are handled by this class.
            DesideratoViewModel = new DesideratoViewModel(null, null,null,FunctionId, false);
            DesideratoViewModel.ClearDesideratoCommand = new Command(Desiderato_ClearDesiderato);
            DesideratoViewModel.AddToCartCommand = new Command(Desiderato_AddToCart);
            DesideratoViewModel.AddPromoToCartCommand = new Command<object[]>(Desiderato_AddPromoToCart);
            DesideratoViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(DesideratoViewModel.SelectedItem))
                {
                    IsVisibleCollegamenti = IsActiveDesiderato && DesideratoViewModel.SelectedItem != null;
                }
            };

            // Built on the wish list's TestataOrdine, so rows saved from the wish list appear when
            // the cart reloads.
            CarrelloCatalogoViewModel = new CarrelloCatalogoViewModel(DesideratoViewModel.TestataOrdine, null, null, FunctionId);
            CarrelloCatalogoViewModel.PropertyChanged += (sender, e) =>
            {
                // When the cart count drops to 0, the screen falls back to the viewer tab, hides
                // the cart button and switches the side panel to favourites. Any other count shows
                // the cart button and the small cart panel. NumberArticoli is raised in both cases
                // because its text embeds the count.
                if(e.PropertyName == nameof(CarrelloCatalogoViewModel.TotalCartCount))
                {
                    if(CarrelloCatalogoViewModel.TotalCartCount == 0)
                    {
                        ShowVisualizzatore?.Execute(null);
                        IsVisibleCarrello = false;
                        DesideratoViewModel.DesideratoLateralViewModel.ShowPreferitiCommand?.Execute(null);
                    }
                    else
                    {
                        IsVisibleCarrello = true;
                        DesideratoViewModel.DesideratoLateralViewModel.ShowCarrellinoCommand?.Execute(null);
                    }

                    RaisePropertyChanged(nameof(NumberArticoli));
                }
                else if (e.PropertyName == nameof(CarrelloCatalogoViewModel.SelectedItem))
                {
                    IsVisibleCollegamenti = IsActiveCarrello && CarrelloCatalogoViewModel.SelectedItem != null;
                }
            };
            
            // Can execute only while the library is not active, so its own tab button is disabled.
            // CanExecute is re-evaluated only when the tab methods call ChangeCanExecute.
            ShowLibreria = new Command(() =>
            {
                // A prompt is needed when the wish list holds quantities not yet added to the
                // cart. Confirm closes the popup and switches tab, while Cancel only closes the
                // popup and leaves the tab and quantities unchanged. The commands are attached
                // after OpenPopUp, on the same view model instance.
                if (!IsSaltaControllo && DesideratoViewModel.IsVisibleAddCarrello)
                {
                    IsSaltaControllo = false;
                    var message = $"{TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello")} \n{TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate")}";
                    var alertVm = new AlertPopUpViewModel($"{TranslateHelper.GetLabel("RicercaArticoli.Attenzione!")}", message, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);

                    PopUpManager.OpenPopUp(alertVm);

                    alertVm.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    alertVm.ConfirmCommand = new Command(() =>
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
            }, () => !IsActiveLibreria);

            // Same prompt pattern as ShowLibreria, guarded by !IsActiveVisualizzatore.
            ShowVisualizzatore = new Command(() =>
            {
                // Without a newly selected catalogue there is nothing to show. The guard also
                // keeps ShowVisualizzatoreCommandMethod from reading Codice on a null catalogue.
                // Callers that use this to leave a tab, such as Desiderato_ClearDesiderato, stay
                // on their current tab in that case.
                if(VisualizzatoreCatalogoViewModel.NuovoCatalogoSelected == null)
                {
                    return;
                }
                if (!IsSaltaControllo && DesideratoViewModel.IsVisibleAddCarrello)
                {
                    IsSaltaControllo = false;
                    var message = $"{TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello")} \n{TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate")}";
                    var alertVm = new AlertPopUpViewModel($"{TranslateHelper.GetLabel("RicercaArticoli.Attenzione!")}", message, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);

                    PopUpManager.OpenPopUp(alertVm);

                    alertVm.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    alertVm.ConfirmCommand = new Command(() =>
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
            }, () => !IsActiveVisualizzatore);

            // No prompt here, because this moves to the wish list itself, where the pending
            // quantities are kept.
            ShowDesiderato = new Command(() =>
            {
                ShowDesideratoCommandMethod();
            }, () => !IsActiveDesiderato);
 
            // Same confirmation as the other tab switches. A confirmed switch to the cart discards
            // nothing by itself, as only ShowCarrelloCommandMethod runs.
            ShowCarrello = new Command(() =>
            {
                if (!IsSaltaControllo && DesideratoViewModel.IsVisibleAddCarrello)
                {
                    IsSaltaControllo = false;
                    var message = $"{TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello")} \n{TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate")}";
                    var alertVm = new AlertPopUpViewModel($"{TranslateHelper.GetLabel("RicercaArticoli.Attenzione!")}", message, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);

                    PopUpManager.OpenPopUp(alertVm);

                    alertVm.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    alertVm.ConfirmCommand = new Command(() =>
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
            }, () => !IsActiveCarrello);

            // Toggles the filter of the library or the viewer, whichever is active. On the wish
            // list or cart tab it does nothing, which matches IsVisibleFiltro being false there.
            ShowFiltroCommand = new Command(() =>
            {
                if(IsActiveLibreria)
                {
                    LibreriaCataloghiViewModel.IsVisibleFiltro = !LibreriaCataloghiViewModel.IsVisibleFiltro;
                }
                else if(IsActiveVisualizzatore)
                {
                    VisualizzatoreCatalogoViewModel.IsVisibleFiltro = !VisualizzatoreCatalogoViewModel.IsVisibleFiltro;
                }
            });

            // Toggles the links panel and shows only the pane for the active tab. For example,
            // with the cart active and the panel closed, one press sets IsOpenCollegamenti and
            // only IsVisibilePannelloCollegamentiCarrello to true. Pane flags are computed only
            // here and are not updated by a later tab change.
            RightCommand = new Command(() =>
            {
                IsOpenCollegamenti = !IsOpenCollegamenti;
                IsVisibilePannelloCollegamentiLibreria = IsOpenCollegamenti && IsActiveLibreria;
                IsVisibilePannelloCollegamentiVisualizzatore = IsOpenCollegamenti && IsActiveVisualizzatore;
                IsVisibilePannelloCollegamentiDesiderato = IsOpenCollegamenti && IsActiveDesiderato;
                IsVisibilePannelloCollegamentiCarrello = IsOpenCollegamenti && IsActiveCarrello;
            });

            // External request to close the links panel. It clears the open flag and all four pane
            // flags whatever tab is active.
            MessagingCenter.Subscribe<string>(this, $"CloseSettingsAndLinks{FunctionId}", msg =>
            {
                IsOpenCollegamenti = false;
                IsVisibilePannelloCollegamentiLibreria = false;
                IsVisibilePannelloCollegamentiVisualizzatore = false;
                IsVisibilePannelloCollegamentiDesiderato = false;
                IsVisibilePannelloCollegamentiCarrello = false;
            });

            // Recomputes the totals of the document identified by the wish-list header's
            // elaboration fields. Indexes 0, 1 and 2 are copied into Imponibile, Iva and Totale of
            // both side summaries, so the wish list and cart always show the same figures. It is
            // sent after every batch of row writes in this class.
            MessagingCenter.Subscribe<string>(this, $"UpdateTotaliDocumento_{FunctionId}", msg =>
            {
                var totali = GestioneDocumento.GetTotaliDocumento(Ambiente.ambienteCorrente, DesideratoViewModel.TestataOrdine.IsDefinitivoOProvvisorio, DesideratoViewModel.TestataOrdine.IDElaborazione, DesideratoViewModel.TestataOrdine.ProgressivoElaborazione, DesideratoViewModel.TestataOrdine.PkDocDefinitivo);
                DesideratoViewModel.DesideratoLateralViewModel.Imponibile = totali[0];
                DesideratoViewModel.DesideratoLateralViewModel.Iva = totali[1];
                DesideratoViewModel.DesideratoLateralViewModel.Totale = totali[2];

                CarrelloCatalogoViewModel.CarrelloLateralViewModel.Imponibile = totali[0];
                CarrelloCatalogoViewModel.CarrelloLateralViewModel.Iva = totali[1];
                CarrelloCatalogoViewModel.CarrelloLateralViewModel.Totale = totali[2];
            });

            // The payload is a row id. The cart tab is requested first and the id is then
            // forwarded so the cart can select that row. The forward is sent immediately, even
            // when the switch is waiting on the confirmation popup.
            MessagingCenter.Subscribe<string>(this, $"RicercaToCarrello_{FunctionId}", (idRiga) =>
            {
                ShowCarrello?.Execute(null);                
                MessagingCenter.Send(idRiga, $"SetRigaSelezionataDaRicerca_{FunctionId}");
            });

            // A single tap on a preview cell selects that catalogue. The cast picks the Action
            // overload so the method group binds to the generic Subscribe.
            MessagingCenter.Subscribe<PreviewCatalogoCellViewModel>(this, $"OpenCatalogoTap_{FunctionId}", (Action<PreviewCatalogoCellViewModel>) Libreria_SelectedPreview);

            // On Android the selection is applied here before opening the viewer. On other
            // platforms the viewer opens with whatever catalogue an earlier message already
            // selected. ShowVisualizzatore returns early if none is selected.
            MessagingCenter.Subscribe<PreviewCatalogoCellViewModel>(this, $"OpenCatalogoDoubleTap_{FunctionId}", (previewCell) =>
            {
                if(Device.RuntimePlatform == "Android")
                    Libreria_SelectedPreview(previewCell);

                ShowVisualizzatore?.Execute(null);
            });
            
            // Same key as the preview subscription, but typed on DettaglioCatalogoCellViewModel.
            // MessagingCenter matches on the sender type, so preview and detail cells reach
            // different handlers.
            MessagingCenter.Subscribe<DettaglioCatalogoCellViewModel>(this, $"OpenCatalogoTap_{FunctionId}", (Action<DettaglioCatalogoCellViewModel>)Libreria_SelectedDettaglio);

            MessagingCenter.Subscribe<DettaglioCatalogoCellViewModel>(this, $"OpenCatalogoDoubleTap_{FunctionId}", (dettaglioCell) =>
            {
                if(Device.RuntimePlatform == "Android")
                    Libreria_SelectedDettaglio(dettaglioCell);

                ShowVisualizzatore?.Execute(null);
            });

            // The two variants-panel messages differ only in the isFromPromo flag handed to the
            // panel.
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenPannelloVarianti_{FunctionId}", rigaOrdine =>
            {
                OpenVariantiPanelRicerca(rigaOrdine, false);
            });

            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenPannelloVariantiFromPromo_{FunctionId}", rigaOrdine =>
            {
                OpenVariantiPanelRicerca(rigaOrdine, true);
            });

            // Multi-promotion panel for a wish-list row, with no supplementary rows to save
            // alongside.
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenRicercaMultiPromozioni_{FunctionId}", rigaOrdine =>
            {
                OpenPromozioniPanelRicerca(rigaOrdine, null);
            });

            // Multi-promotion panel for a cart row, opened in normal (non-assortment) mode.
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenCarrelloMultiPromozioni_{FunctionId}", rigaOrdine =>
            {
                OpenPromozioniPanelCarrello(rigaOrdine, false);
            });

            // Promotion panel opened from inside the variants panel, which must be open because
            // its variant list is read.
            MessagingCenter.Subscribe<RigaOrdine>(this, $"OpenPromozioniXVarianti_{FunctionId}", rigaOrdine =>
            {
                OpenPromozioniXVarianti(rigaOrdine);
            });

            // Closing from outside goes through the panel's own CloseCommand, so the
            // unsaved-quantity prompt still applies. It does nothing when no panel is open.
            ClosePanelVariantiCommand = new Command(() =>
            {
                VariantiPanelViewModel?.CloseCommand?.Execute(null);
            });

            ClosePanelPromozioniCommand = new Command(() =>
            {
                PromozioniPanelViewModel?.CloseCommand?.Execute(null);
            });
        }

        #region --- Commmands Top ---
        public Command FullScreenCommand { get; set; }
        public Command ShowFiltroCommand { get; set; }
        #endregion

        #region --- ViewModel ---
        public LibreriaCataloghiViewModel LibreriaCataloghiViewModel { get; set; }
        public VisualizzatoreCatalogoViewModel VisualizzatoreCatalogoViewModel { get; set; }
        public DesideratoViewModel DesideratoViewModel { get; set; }
        public CarrelloCatalogoViewModel CarrelloCatalogoViewModel { get; set; }
        #endregion

        #region --- Alert Tab Catalogo ---

        /// <summary>
        /// Starts as a prompt to pick a catalogue. It changes to the load label when a catalogue is
        /// picked, and to the catalogue code once the viewer tab opens.
        /// </summary>
        private string _labelCatalogoSelected = TranslateHelper.GetLabel("CatalogoContent.SelezionareUnCatalogo");
        public string LabelCatalogoSelected
        {
            get => _labelCatalogoSelected;
            set
            {
                _labelCatalogoSelected = value;
                RaisePropertyChanged(nameof(LabelCatalogoSelected));
            }
        }
        /// <summary>
        /// True while a picked catalogue has not yet been opened in the viewer.
        /// ShowVisualizzatoreCommandMethod clears it and the selection handlers set it again.
        /// </summary>
        private bool _isAlertTabCatalogo = true;
        public bool IsAlertTabCatalogo
        {
            get => _isAlertTabCatalogo;
            set
            {
                _isAlertTabCatalogo = value;
                RaisePropertyChanged(nameof(IsAlertTabCatalogo));
            }
        }
        #endregion

        #region --- Commands Bottom ---
        public Command ShowLibreria { get; set; }

        public Command ShowVisualizzatore { get; set; }

        public Command ShowDesiderato { get; set; }

        public Command ShowCarrello { get; set; }

        /// <summary>
        /// The library is the starting tab. These setters only raise their own change, so a tab
        /// switch must also call ChangeCanExecute on the Show commands and raise IsVisibleFiltro,
        /// as the tab methods do.
        /// </summary>
        private bool _isActiveLibreria = true;
        public bool IsActiveLibreria
        {
            get => _isActiveLibreria;
            set
            {
                _isActiveLibreria = value;
                RaisePropertyChanged(nameof(IsActiveLibreria));
            }
        }
        private bool _isActiveVisualizzatore;
        public bool IsActiveVisualizzatore
        {
            get => _isActiveVisualizzatore;
            set
            {
                _isActiveVisualizzatore = value;
                RaisePropertyChanged(nameof(IsActiveVisualizzatore));
            }
        }
        private bool _isActiveDesiderato;
        public bool IsActiveDesiderato
        {
            get => _isActiveDesiderato;
            set
            {
                _isActiveDesiderato = value;
                RaisePropertyChanged(nameof(IsActiveDesiderato));
            }
        }
        private bool _isActiveCarrello;
        public bool IsActiveCarrello
        {
            get => _isActiveCarrello;
            set
            {
                _isActiveCarrello = value;
                RaisePropertyChanged(nameof(IsActiveCarrello));
            }
        }
        #endregion

        #region --- Right Menu ---
        /// <summary>
        /// Set true when link articles are loaded into the wish list and false when the wish list
        /// is cleared.
        /// </summary>
        private bool _isVisibleDesiderato;
        public bool IsVisibleDesiderato
        {
            get => _isVisibleDesiderato;
            set
            {
                _isVisibleDesiderato = value;
                RaisePropertyChanged(nameof(IsVisibleDesiderato));
            }
        }
        /// <summary>
        /// Driven by the cart's TotalCartCount: false at 0, true otherwise.
        /// </summary>
        private bool _isVisibleCarrello;
        public bool IsVisibleCarrello
        {
            get => _isVisibleCarrello;
            set
            {
                _isVisibleCarrello = value;
                RaisePropertyChanged(nameof(IsVisibleCarrello));
            }
        }
        /// <summary>
        /// Computed from the tab flags with no backing field, so code that flips those flags must
        /// raise this name itself.
        /// </summary>
        public bool IsVisibleFiltro
        {
            get => IsActiveLibreria || IsActiveVisualizzatore;
        }
        public Command RightCommand { get; set; }

        /// <summary>
        /// Also raises LabelCollegamenti, whose arrow text depends on this flag.
        /// </summary>
        private bool _isOpenCollegamenti;
        public bool IsOpenCollegamenti
        {
            get => _isOpenCollegamenti;
            set
            {
                _isOpenCollegamenti = value;
                RaisePropertyChanged(nameof(IsOpenCollegamenti));
                RaisePropertyChanged(nameof(LabelCollegamenti));
            }
        }
        /// <summary>
        /// Set from the active tab's selection: a viewer link with the filter hidden, a selected
        /// wish-list or cart item, or a library page with a link.
        /// </summary>
        private bool _isVisibleCollegamenti;
        public bool IsVisibleCollegamenti
        {
            get => _isVisibleCollegamenti;
            set
            {
                _isVisibleCollegamenti = value;
                RaisePropertyChanged(nameof(IsVisibleCollegamenti));
            }
        }
        /// <summary>
        /// Picks the label key by state: the arrow points right when the panel is open and left
        /// when it is closed.
        /// </summary>
        public string LabelCollegamenti
        {
            get => TranslateHelper.GetLabel("CatalogoContent", IsOpenCollegamenti ? "Collegamenti>" : "<Collegamenti");
        }

        /// <summary>
        /// Unlike the other setters, the four pane flags raise PropertyChanged only on a real
        /// change. RightCommand and the close message can therefore assign them freely.
        /// </summary>
        private bool _isVisibilePannelloCollegamentiLibreria;
        public bool IsVisibilePannelloCollegamentiLibreria
        {
            get => _isVisibilePannelloCollegamentiLibreria;
            set
            {
                if (_isVisibilePannelloCollegamentiLibreria != value)
                {
                    _isVisibilePannelloCollegamentiLibreria = value;
                    RaisePropertyChanged(nameof(IsVisibilePannelloCollegamentiLibreria));
                }
            }
        }

        private bool _isVisibilePannelloCollegamentiVisualizzatore;
        public bool IsVisibilePannelloCollegamentiVisualizzatore
        {
            get => _isVisibilePannelloCollegamentiVisualizzatore;
            set
            {
                if (_isVisibilePannelloCollegamentiVisualizzatore != value)
                {
                    _isVisibilePannelloCollegamentiVisualizzatore = value;
                    RaisePropertyChanged(nameof(IsVisibilePannelloCollegamentiVisualizzatore));
                }
            }
        }

        private bool _isVisibilePannelloCollegamentiDesiderato;
        public bool IsVisibilePannelloCollegamentiDesiderato
        {
            get => _isVisibilePannelloCollegamentiDesiderato;
            set
            {
                if (_isVisibilePannelloCollegamentiDesiderato != value)
                {
                    _isVisibilePannelloCollegamentiDesiderato = value;
                    RaisePropertyChanged(nameof(IsVisibilePannelloCollegamentiDesiderato));
                }
            }
        }

        private bool _isVisibilePannelloCollegamentiCarrello;
        public bool IsVisibilePannelloCollegamentiCarrello
        {
            get => _isVisibilePannelloCollegamentiCarrello;
            set
            {
                if (_isVisibilePannelloCollegamentiCarrello != value)
                {
                    _isVisibilePannelloCollegamentiCarrello = value;
                    RaisePropertyChanged(nameof(IsVisibilePannelloCollegamentiCarrello));
                }
            }
        }
        #endregion

        #region --- Methods ---
        /// <summary>
        /// Clears any detail selection first so only one kind of catalogue selection exists. The
        /// preview whose catalogue ID matches is flagged selected and all others are unflagged. For
        /// example, previews with IDs 1, 2 and 3 and a tap on 2 give false, true, false. The viewer
        /// then gets the catalogue with no page. A null argument only unflags all previews and
        /// leaves the viewer unchanged.
        /// </summary>
        private void Libreria_SelectedPreview(PreviewCatalogoCellViewModel selectedPreview)
        {
            LibreriaCataloghiViewModel.SelectedCatalogo = null;

            if (selectedPreview != null)
            {
                LibreriaCataloghiViewModel.PreviewCataloghi.ForEach(i => i.IsSelected = selectedPreview?.CatalogoArticoli.ID == i.CatalogoArticoli.ID);
                VisualizzatoreCatalogoViewModel.SetCatalogoSelected(selectedPreview.CatalogoArticoli, null);

                LabelCatalogoSelected = TranslateHelper.GetLabel("CatalogoContent.CaricaCatalogo");
                IsAlertTabCatalogo = true;
            }
            else
            {
                LibreriaCataloghiViewModel.PreviewCataloghi.ForEach(i => i.IsSelected = false);
            }
        }

        /// <summary>
        /// Mirror of the preview handler: previews are unflagged and the detail becomes
        /// SelectedCatalogo. The viewer gets both the catalogue and its page. Collegamenti is shown
        /// only on the library tab when that page carries a link reference.
        /// </summary>
        private void Libreria_SelectedDettaglio(DettaglioCatalogoCellViewModel selectedDettaglio)
        {
            LibreriaCataloghiViewModel.PreviewCataloghi.ForEach(i => i.IsSelected = false);

            if (selectedDettaglio != null)
            {
                LibreriaCataloghiViewModel.SelectedCatalogo = selectedDettaglio;
                VisualizzatoreCatalogoViewModel.SetCatalogoSelected(selectedDettaglio.CatalogoArticoli, selectedDettaglio.PaginaCatologo);

                LabelCatalogoSelected = TranslateHelper.GetLabel("CatalogoContent.CaricaCatalogo");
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
        /// IsVisibleDesiderato is raised before switching so the wish-list tab is shown. The
        /// articles are loaded after the switch.
        /// </summary>
        private void CaricaLinkArticolo(List<Articolo> articoliInLink)
        {
            IsVisibleDesiderato = true;
            ShowDesiderato?.Execute(null);

            DesideratoViewModel.LoadListaDesiderato(articoliInLink);
        }

        /// <summary>
        /// The tab switch runs before the items are cleared, so IsVisibleAddCarrello may still be
        /// true. Callers that have just saved rows set IsSaltaControllo first so no prompt appears.
        /// Without a selected catalogue the switch returns early and the wish list stays active,
        /// but empty.
        /// </summary>
        private void Desiderato_ClearDesiderato()
        {
            IsVisibleDesiderato = false;
            ShowVisualizzatore?.Execute(null);

            DesideratoViewModel.ItemsDesiderato.Clear();
            DesideratoViewModel.SelectedItem = null;
        }

        /// <summary>
        /// Only rows with a positive imputed quantity are written. For example, items with
        /// quantities 2, 0 and 5 give two writes. The id returned through ref is not used, so each
        /// write starts from 0. Totals are then refreshed, the next prompt is skipped, the cart is
        /// reloaded and the wish list is cleared.
        /// </summary>
        private void Desiderato_AddToCart()
        {
            var righeConQta = DesideratoViewModel.ItemsDesiderato.Where(i => i.RigaOrdine.QuantitaImputata > 0).Select(u => u.RigaOrdine).ToList();
            foreach (var item in righeConQta)
            {
                int idRiga = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, item, DesideratoViewModel.TestataOrdine, ref idRiga);
            }
            MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");
            IsSaltaControllo = true;
            CarrelloCatalogoViewModel.CaricaListaCarrello();
            Desiderato_ClearDesiderato();
        }

        /// <summary>
        /// Expected layout: [0] the main RigaOrdine, [1] its RigaPromozioneXVisualizzazione, and
        /// optionally [2] a List&lt;RigaOrdine&gt; of extra rows. With three elements the extra
        /// rows are written first, without a promotion. With any other length only the main row is
        /// written.
        /// </summary>
        private void Desiderato_AddPromoToCart(object[] parametri)
        {
            if(parametri.Length == 3)
            {
                ////gestione lista mulpromo
                var listaSupplementari = (List<RigaOrdine>)parametri[2];
                foreach(var rigaSupplementare in listaSupplementari)
                {
                    int idRigaTemp = 0;
                    GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaSupplementare, DesideratoViewModel.TestataOrdine, ref idRigaTemp);
                }
            }

            // The main row is written together with its promotion row.
            int idRiga = 0;
            //Gestione riga principale
            GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, (RigaOrdine)parametri[0], DesideratoViewModel.TestataOrdine, ref idRiga, (RigaPromozioneXVisualizzazione)parametri[1], false);

            MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");
            IsSaltaControllo = true;
            CarrelloCatalogoViewModel.CaricaListaCarrello();
            Desiderato_ClearDesiderato();
        }

        /// <summary>
        /// For example, a cart count of 4 gives "4 " followed by the translated articles label. It
        /// is refreshed whenever TotalCartCount changes.
        /// </summary>
        public string NumberArticoli
        {
            get
            {
                return $"{CarrelloCatalogoViewModel.TotalCartCount} {TranslateHelper.GetLabel("CatalogoContent", "Articoli")}";
            }
        }

        /// <summary>
        /// Filters the library by the searched article. If exactly one catalogue detail matches, it
        /// is selected and the viewer opens on it. With zero or several matches the library tab is
        /// made active so the user can choose. The library filter is shown in both cases.
        /// </summary>
        public async void SetArticoloRicercato(Articolo articolo)
        {
            await LibreriaCataloghiViewModel.SetFiltroArticoli(articolo);

            if (LibreriaCataloghiViewModel.DettaglioCataloghi.Count() == 1)
            {
                Libreria_SelectedDettaglio(LibreriaCataloghiViewModel.DettaglioCataloghi.FirstOrDefault());
                ShowVisualizzatore?.Execute(null);
            }
            else
            {
                IsActiveLibreria = true;
                IsActiveVisualizzatore = IsActiveDesiderato = false;
                ShowLibreria?.ChangeCanExecute();
                ShowVisualizzatore?.ChangeCanExecute();
                ShowDesiderato?.ChangeCanExecute();

                RaisePropertyChanged(nameof(IsVisibleFiltro));
            }

            LibreriaCataloghiViewModel.IsVisibleFiltro = true;
        }
        #endregion


        #region Pannello Varianti

        /// <summary>
        /// Command per la chiusura del Pannello Varianti
        /// </summary>
        public Command ClosePanelVariantiCommand { get; private set; }

        /// <summary>
        /// Null when no variants panel is open. Each open replaces it with a new panel, and
        /// CloseVariantiPanel disposes it.
        /// </summary>
        private VariantiPanelViewModel _variantiPanelViewModel;
        /// <summary>
        /// View Model del Pannello Varianti
        /// </summary>
        public VariantiPanelViewModel VariantiPanelViewModel
        {
            get => _variantiPanelViewModel;
            set { _variantiPanelViewModel = value; RaisePropertyChanged(nameof(VariantiPanelViewModel)); }
        }

        /// <summary>
        /// Set before the open message is sent and cleared on close. ClosePromozioniPanel reads it
        /// to decide which list to reset.
        /// </summary>
        private bool _isOpenPanelVarianti = false;
        /// <summary>
        /// Indica se il panel a destra è aperto o chiuso
        /// </summary>
        public bool IsOpenPanelVarianti
        {
            get => _isOpenPanelVarianti;
            set
            {
                _isOpenPanelVarianti = value;
                RaisePropertyChanged(nameof(IsOpenPanelVarianti));
            }
        }

        /// <summary>
        /// Builds the panel on the wish-list order header for the given parent row. Closing with
        /// unconfirmed quantities (IsVisibleConferma) asks first. Either close path points the
        /// wish-list links back at the selected item's article and removes the external row link
        /// before CloseVariantiPanel runs.
        /// </summary>
        private void OpenVariantiPanelRicerca(RigaOrdine rigaPadre, bool isFromPromo)
        {
            VariantiPanelViewModel = new VariantiPanelViewModel(DesideratoViewModel.TestataOrdine, rigaPadre, null, null, null, isFromPromo, false, null, false, FunctionId)
            {
                CloseCommand = new Command(() =>
                {
                    if (VariantiPanelViewModel.IsVisibleConferma)
                    {
                        var message = $"{TranslateHelper.GetLabel("GestioneOrdine.LeQuantitaNonAggiunteAlCarrello")} \n{TranslateHelper.GetLabel("GestioneOrdine.VerrannoEliminate")}";
                        var alertVm = new AlertPopUpViewModel($"{TranslateHelper.GetLabel("GestioneOrdine.Attenzione!")}", message, TranslateHelper.GetLabel("GestioneOrdine.Annulla"), TranslateHelper.GetLabel("GestioneOrdine.Conferma"), 250, 400);

                        PopUpManager.OpenPopUp(alertVm);

                        alertVm.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        alertVm.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            DesideratoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                            DesideratoViewModel.CollegamentiViewModel.Articolo = DesideratoViewModel.SelectedItem?.RigaOrdine.art;
                            CloseVariantiPanel();
                        });
                    }
                    else
                    {
                        DesideratoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                        DesideratoViewModel.CollegamentiViewModel.Articolo = DesideratoViewModel.SelectedItem?.RigaOrdine.art;
                        CloseVariantiPanel();
                    }
                }),

                ConfirmCommand = new Command(ConfirmVariantiPanel)
            };

            // Keeps the wish-list links panel on the row chosen in the variants panel. With no
            // selection it falls back to the parent row. If the panel property has already been
            // cleared, the links return to the wish list's own selected item.
            VariantiPanelViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(VariantiPanelViewModel.SelectedItem))
                {
                    if (VariantiPanelViewModel == null)
                    {
                        DesideratoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                        DesideratoViewModel.CollegamentiViewModel.Articolo = DesideratoViewModel.SelectedItem?.RigaOrdine.art;
                    }
                    else
                    {
                        if (VariantiPanelViewModel?.SelectedItem != null)
                            DesideratoViewModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.SelectedItem.RigaOrdine);
                        else
                            DesideratoViewModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.RigaPadre);
                    }
                }                
            };
            // The flag is set before the message so the view that opens the panel already sees it
            // as open.
            IsOpenPanelVarianti = true;
            MessagingCenter.Send(string.Empty, $"OpenPanelVariantiView_{FunctionId}");
        }

        /// <summary>
        /// Builds a parent row from the article named by the child's CodiceRiferimentoXVarianti,
        /// with quantity 1, on the cart header, and copies the elaboration ids. The cart rows
        /// sharing that reference are passed as saved children. For example, cart rows A1 and A2
        /// with reference R and B1 with reference S give A1 and A2 for child A1.
        /// </summary>
        private void OpenVariantiPanelCarrello(RigaOrdine rigaFiglia)
        {
            var articoloPadre = GestioneArticolo.GetArticolo(Ambiente.ambienteCorrente, rigaFiglia.art.CodiceRiferimentoXVarianti);
            var rigaPadre = new RigaOrdine();
            GestioneDocumento.PopolaRigaDaArticolo(Ambiente.ambienteCorrente, ref rigaPadre, articoloPadre, 1, CarrelloCatalogoViewModel.TestataOrdine);

            rigaPadre.IDElaborazione = CarrelloCatalogoViewModel.TestataOrdine.IDElaborazione;
            rigaPadre.ProgressivoElaborazione = CarrelloCatalogoViewModel.TestataOrdine.ProgressivoElaborazione;

            var listaFigliSalvati = CarrelloCatalogoViewModel.DatabaseCartItems.Where(i => i.RigaOrdine.art.CodiceRiferimentoXVarianti == rigaFiglia.art.CodiceRiferimentoXVarianti).Select(i => i.RigaOrdine).ToList();
            VariantiPanelViewModel = new VariantiPanelViewModel(CarrelloCatalogoViewModel.TestataOrdine, rigaPadre, listaFigliSalvati, null, null, rigaFiglia.art.CodiceInterno, FunctionId)
            {
                CloseCommand = new Command(() =>
                {
                    if (VariantiPanelViewModel.IsVisibleConferma)
                    {
                        var message = $"{TranslateHelper.GetLabel("GestioneOrdine.LeQuantitaNonAggiunteAlCarrello")} \n{TranslateHelper.GetLabel("GestioneOrdine.VerrannoEliminate")}";
                        var alertVm = new AlertPopUpViewModel($"{TranslateHelper.GetLabel("GestioneOrdine.Attenzione!")}", message, TranslateHelper.GetLabel("GestioneOrdine.Annulla"), TranslateHelper.GetLabel("GestioneOrdine.Conferma"), 250, 400);

                        PopUpManager.OpenPopUp(alertVm);

                        alertVm.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        alertVm.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();

                            CarrelloCatalogoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                            CarrelloCatalogoViewModel.CollegamentiViewModel.Articolo = CarrelloCatalogoViewModel.SelectedItem?.RigaOrdine.art;
                            CloseVariantiPanel();
                        });
                    }
                    else
                    {
                        CarrelloCatalogoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                        CarrelloCatalogoViewModel.CollegamentiViewModel.Articolo = CarrelloCatalogoViewModel.SelectedItem?.RigaOrdine.art;
                        CloseVariantiPanel();
                    }
                }),
                ConfirmCommand = new Command(ConfirmVariantiPanelCarrello)
            };

            // Same link tracking as the wish-list version, but on the cart's links panel.
            VariantiPanelViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(VariantiPanelViewModel.SelectedItem))
                {
                    if (VariantiPanelViewModel == null)
                    {
                        CarrelloCatalogoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                        CarrelloCatalogoViewModel.CollegamentiViewModel.Articolo = CarrelloCatalogoViewModel.SelectedItem?.RigaOrdine.art;
                    }
                    else
                    {
                        if (VariantiPanelViewModel?.SelectedItem != null)
                            CarrelloCatalogoViewModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.SelectedItem.RigaOrdine);
                        else
                            CarrelloCatalogoViewModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.RigaPadre);
                    }
                }
            };
            IsOpenPanelVarianti = true;
            MessagingCenter.Send(string.Empty, $"OpenPanelVariantiView_{FunctionId}");
        }

        /// <summary>
        /// Collects the other variants in the open panel that have a quantity, excluding this row's
        /// own article. They become supplementary rows saved alongside on confirm. The panel opens
        /// only when multi-promotion management is enabled; otherwise nothing happens.
        /// </summary>
        private void OpenPromozioniXVarianti(RigaOrdine rigaOrdine)
        {
            var listaVarianti = VariantiPanelViewModel.ListaVarianti.Where(i => i.RigaOrdine.QuantitaImputata > 0 && i.RigaOrdine.art.CodiceInterno != rigaOrdine.art.CodiceInterno).Select(i => i.RigaOrdine).ToList();
            if(GestioneParametri.IsAbilitataGestioneMultiPromo(Ambiente.ambienteCorrente))
            {
                OpenPromozioniPanelRicerca(rigaOrdine, listaVarianti);
            }
        }

        /// <summary>
        /// Comando per chiudere il Pannello Varianti
        /// </summary>
        private void CloseVariantiPanel()
        {
            // The panel is disposed and cleared before the close message, so the view closes on a
            // null panel. The links of the wish list (if active) or the cart are then reset to
            // that list's selected item, and the promotion links are removed.
            VariantiPanelViewModel?.Dispose();
            VariantiPanelViewModel = null;
            MessagingCenter.Send(string.Empty, $"ClosePanelVariantiView_{FunctionId}");
            IsOpenPanelVarianti = false;

            if(IsActiveDesiderato)
            {
                DesideratoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                DesideratoViewModel.CollegamentiViewModel.Articolo = DesideratoViewModel.SelectedItem?.RigaOrdine.art;
                DesideratoViewModel.CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
            }
            else
            {
                CarrelloCatalogoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                CarrelloCatalogoViewModel.CollegamentiViewModel.Articolo = CarrelloCatalogoViewModel.SelectedItem?.RigaOrdine.art;
                CarrelloCatalogoViewModel.CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
            }
        }

        /// <summary>
        /// Comando per confermare il Pannello Varianti
        /// </summary>
        private void ConfirmVariantiPanel()
        {
            // Rows with a quantity are written to the wish-list header, the same header the cart
            // uses, then the add-to-cart sequence follows. Desiderato_ClearDesiderato runs before
            // CloseVariantiPanel. When a catalogue is selected it has already switched to the
            // viewer, so CloseVariantiPanel then resets the cart's links.
            var righeVarianti = VariantiPanelViewModel.VariantiCompleteCollection.Where(i => i.RigaOrdine.QuantitaImputata > 0).Select(i => i.RigaOrdine).ToList();
            foreach (var item in righeVarianti)
            {
                int idRiga = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, item, DesideratoViewModel.TestataOrdine, ref idRiga);
            }
            MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");
            IsSaltaControllo = true;
            CarrelloCatalogoViewModel.CaricaListaCarrello();
            Desiderato_ClearDesiderato();
            CloseVariantiPanel();
        }

        private void ConfirmVariantiPanelCarrello()
        {

        }

        #endregion

        #region Pannello MultiPromo

        /// <summary>
        /// Command per la chiusura del Pannello MultiPromo
        /// </summary>
        public Command ClosePanelPromozioniCommand { get; private set; }

        /// <summary>
        /// Null when no multi-promotion panel is open. It is disposed and cleared by
        /// ClosePromozioniPanel.
        /// </summary>
        private PannelloMultiPromoViewModel _promozioniPanelViewModel;
        /// <summary>
        /// View Model del Pannello MultiPromo
        /// </summary>
        public PannelloMultiPromoViewModel PromozioniPanelViewModel
        {
            get => _promozioniPanelViewModel;
            set { _promozioniPanelViewModel = value; RaisePropertyChanged(nameof(PromozioniPanelViewModel)); }
        }

        private bool _isOpenPanelPromozioni = false;
        /// <summary>
        /// Indica se il Pannello MultiPromo a destra è aperto o chiuso
        /// </summary>
        public bool IsOpenPanelPromozioni
        {
            get => _isOpenPanelPromozioni;
            set
            {
                _isOpenPanelPromozioni = value;
                RaisePropertyChanged(nameof(IsOpenPanelPromozioni));
            }
        }

        /// <summary>
        /// righeSupplementari is captured by the confirm lambda and saved with the promotion rows.
        /// It is null when opened from a plain wish-list row. Closing after a confirmed discard
        /// passes true so the listing quantity is cleared.
        /// </summary>
        private void OpenPromozioniPanelRicerca(RigaOrdine rigaOrdine, List<RigaOrdine> righeSupplementari)
        {
            PromozioniPanelViewModel = new PannelloMultiPromoViewModel(DesideratoViewModel.TestataOrdine, rigaOrdine, FunctionId)
            {
                CloseCommand = new Command(() =>
                {
                    if (PromozioniPanelViewModel.IsVisibleConferma)
                    {
                        var message = $"{TranslateHelper.GetLabel("GestioneOrdine.LeQuantitaNonAggiunteAlCarrello")} \n{TranslateHelper.GetLabel("GestioneOrdine.VerrannoEliminate")}";
                        var alertVm = new AlertPopUpViewModel($"{TranslateHelper.GetLabel("GestioneOrdine.Attenzione!")}", message, TranslateHelper.GetLabel("GestioneOrdine.Annulla"), TranslateHelper.GetLabel("GestioneOrdine.Conferma"), 250, 400);

                        PopUpManager.OpenPopUp(alertVm);

                        alertVm.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        alertVm.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            ClosePromozioniPanel(true);
                        });
                    }
                    else
                    {
                        ClosePromozioniPanel(false);
                    }
                }),

                ConfirmCommand = new Command(() => 
                {
                    ConfirmPromozioniPanelRicerca(righeSupplementari);
                })
            };

            // When the panel selects an item that carries a promotion row, the wish-list links
            // switch to promotion mode for that row. With no promotion row, or once the panel is
            // gone, promotion links are removed.
            PromozioniPanelViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(PromozioniPanelViewModel.ItemSelezionato))
                {
                    if (PromozioniPanelViewModel == null || PromozioniPanelViewModel.ItemSelezionato?.RigaPromo == null)
                    {
                        DesideratoViewModel.CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                    }
                    else
                    {
                        DesideratoViewModel.CollegamentiViewModel.SetCollegamentiPannelloPromozione();
                        DesideratoViewModel.CollegamentiViewModel.RigaPromozione = PromozioniPanelViewModel.ItemSelezionato.RigaPromo;
                    }
                }
            };
            IsOpenPanelPromozioni = true;
            MessagingCenter.Send(string.Empty, $"OpenPanelPromozioniView_{FunctionId}");
        }

        /// <summary>
        /// Gathers the cart rows whose article matches the given row's article. The assortment rows
        /// are taken from the first cart item with the same internal code, or null if there is
        /// none. The assortment sub-panel's delete and confirm commands are wired to this class.
        /// </summary>
        private void OpenPromozioniPanelCarrello(RigaOrdine rigaOrdine, bool isAssortimento)
        {
            var righeRicerca = CarrelloCatalogoViewModel.DatabaseCartItems.Where(i => i.RigaOrdine.art == rigaOrdine.art).Select(i => i.RigaOrdine).ToList();
            var righeAssortimento = CarrelloCatalogoViewModel.DatabaseCartItems.FirstOrDefault(i => i.RigaOrdine.art.CodiceInterno == rigaOrdine.art.CodiceInterno)?.RigheAssortimento;
            PromozioniPanelViewModel = new PannelloMultiPromoViewModel(CarrelloCatalogoViewModel.TestataOrdine, righeRicerca, righeAssortimento, isAssortimento, FunctionId)
            {
                CloseCommand = new Command(() =>
                {
                    if (PromozioniPanelViewModel.IsVisibleConferma)
                    {
                        var message = $"{TranslateHelper.GetLabel("GestioneOrdine.LeQuantitaNonAggiunteAlCarrello")} \n{TranslateHelper.GetLabel("GestioneOrdine.VerrannoEliminate")}";
                        var alertVm = new AlertPopUpViewModel($"{TranslateHelper.GetLabel("GestioneOrdine.Attenzione!")}", message, TranslateHelper.GetLabel("GestioneOrdine.Annulla"), TranslateHelper.GetLabel("GestioneOrdine.Conferma"), 250, 400);

                        PopUpManager.OpenPopUp(alertVm);

                        alertVm.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        alertVm.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            ClosePromozioniPanel(true);
                        });
                    }
                    else
                    {
                        ClosePromozioniPanel(false);
                    }
                }),

                ConfirmCommand = new Command(ConfirmPromozioniPanelCarrello)
            };

            PromozioniPanelViewModel.PanelAssortimento.DeleteAssortimentoCommand = new Command(DeleteAssortimentoPanelPormozioni);

            PromozioniPanelViewModel.PanelAssortimento.ConfirmAssortimentoCommand = new Command(ConfirmAssortimentoPanelPormozioni);

            PromozioniPanelViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(PromozioniPanelViewModel.ItemSelezionato))
                {
                    if (PromozioniPanelViewModel == null || PromozioniPanelViewModel.ItemSelezionato?.RigaPromo == null)
                    {
                        CarrelloCatalogoViewModel.CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                    }
                    else
                    {
                        CarrelloCatalogoViewModel.CollegamentiViewModel.SetCollegamentiPannelloPromozione();
                        CarrelloCatalogoViewModel.CollegamentiViewModel.RigaPromozione = PromozioniPanelViewModel.ItemSelezionato.RigaPromo;
                    }
                }
            };
            IsOpenPanelPromozioni = true;
            MessagingCenter.Send(string.Empty, $"OpenPanelPromozioniView_{FunctionId}");
        }

        /// <summary>
        /// Comando per chiudere il Pannello MultiPromo
        /// </summary>
        private void ClosePromozioniPanel(bool isPulisciQtaListing)
        {
            // Read before the panel is disposed and cleared. It is true when the row without a
            // promotion, the main row, has a quantity of 0.
            var isDisponibile = PromozioniPanelViewModel.ListaPromozioni.FirstOrDefault(i => i.RigaPromo == null).RigaOrdine.QuantitaImputata == 0;
            PromozioniPanelViewModel?.Dispose();
            PromozioniPanelViewModel = null;
            MessagingCenter.Send(string.Empty, $"ClosePanelPromozioniView_{FunctionId}");
            IsOpenPanelPromozioni = false;

            // On the wish-list tab the selected row of the variants panel, or of the wish list
            // when that panel is closed, loses its quantity in two cases. The first is when the
            // caller asks for it. The second is when the main row ended at 0 while the selected
            // row still has a quantity. The links then return to that row's article.
            if(IsActiveDesiderato)
            {
                if (IsOpenPanelVarianti)
                {
                    if(isPulisciQtaListing || (isDisponibile && VariantiPanelViewModel?.SelectedItem?.RigaOrdine.QuantitaImputata != 0))
                        VariantiPanelViewModel?.PulisciQuantitaRigaSelezionata();

                    DesideratoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                    DesideratoViewModel.CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                    DesideratoViewModel.CollegamentiViewModel.Articolo = VariantiPanelViewModel?.SelectedItem?.RigaOrdine.art;
                }
                else
                {
                    if (isPulisciQtaListing || (isDisponibile && DesideratoViewModel.SelectedItem?.RigaOrdine.QuantitaImputata != 0))
                        DesideratoViewModel.PulisciQuantitaRigaSelezionata();

                    DesideratoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                    DesideratoViewModel.CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                    DesideratoViewModel.CollegamentiViewModel.Articolo = DesideratoViewModel.SelectedItem?.RigaOrdine.art;
                }
            }
            else
            {
                // On the cart side the variants path is taken when that panel is open, or when the
                // main row ended at 0 while a selected variant still has a quantity. The quantity
                // is cleared there only when isPulisciQtaListing is true. Otherwise the cart links
                // return to the cart's selected item.
                if (IsOpenPanelVarianti || (isDisponibile && VariantiPanelViewModel?.SelectedItem?.RigaOrdine.QuantitaImputata != 0))
                {
                    if (isPulisciQtaListing)
                        VariantiPanelViewModel?.PulisciQuantitaRigaSelezionata();

                    CarrelloCatalogoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                    CarrelloCatalogoViewModel.CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                    CarrelloCatalogoViewModel.CollegamentiViewModel.Articolo = VariantiPanelViewModel?.SelectedItem?.RigaOrdine.art;
                }
                else
                {
                    CarrelloCatalogoViewModel.SetRigaOrdineCollegamentoEsterno(null);
                    CarrelloCatalogoViewModel.CollegamentiViewModel.DeleteCollegamentiPannelloPromozione();
                    CarrelloCatalogoViewModel.CollegamentiViewModel.Articolo = CarrelloCatalogoViewModel.SelectedItem?.RigaOrdine.art;
                }
            }
        }

        /// <summary>
        /// Comando per confermare il MultiPromo
        /// </summary>
        private void ConfirmPromozioniPanelRicerca(List<RigaOrdine> righeSupplementari)
        {
            // A null argument becomes an empty list, while a list passed in is extended in place.
            // The main row (no promotion) is added when it has a quantity. Assortment rows are
            // added with their promotion code and id removed, so they are saved as plain rows.
            var listaSupplementari = righeSupplementari ?? new List<RigaOrdine>();
            var rigaPrincipale = PromozioniPanelViewModel.ListaPromozioni.FirstOrDefault(i => i.RigaPromo == null);
            if(rigaPrincipale != null && rigaPrincipale.RigaOrdine.QuantitaImputata > 0)
                listaSupplementari.Add(rigaPrincipale.RigaOrdine);

            var righeAssortimento = PromozioniPanelViewModel.ListaPromozioni.Where(i => i.IsGestionePromoAssortimento && i.RigheCoinvolteXAssortimento != null).SelectMany(i => i.RigheCoinvolteXAssortimento);
            if(righeAssortimento != null && righeAssortimento.Any())
            {
                foreach (var riga in righeAssortimento)
                {
                    riga.CodicePromozione = null;
                    riga.IdRigaPromozione = null;
                    listaSupplementari.Add(riga);
                }
            }

            // When any promotion is applied, each applied row is written with its promotion and
            // the supplementary rows follow without one. For example, one applied promotion, a
            // main row of 3 and two variants give one promotional write and three plain ones.
            // Otherwise only the supplementary rows are written. Both paths then refresh totals,
            // skip the next prompt, reload the cart and clear the wish list.
            if(PromozioniPanelViewModel.ListaPromozioni.Any(i => i.IsApplicata))
            {
                var righePromozioni = PromozioniPanelViewModel.ListaPromozioni.Where(i => i.IsApplicata).Select(i => new Tuple<RigaOrdine, RigaPromozioneXVisualizzazione>(i.RigaOrdine, i.RigaPromo)).ToList();
                if (righePromozioni != null && righePromozioni.Any())
                {
                    foreach (var item in righePromozioni)
                    {
                        int idRiga = 0;
                        GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, item.Item1, DesideratoViewModel.TestataOrdine, ref idRiga, item.Item2);
                    }
                }

                if (listaSupplementari != null && listaSupplementari.Any())
                {
                    foreach (var item in listaSupplementari)
                    {
                        int idRiga = 0;
                        GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, item, DesideratoViewModel.TestataOrdine, ref idRiga);
                    }
                }

                MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");
                IsSaltaControllo = true;
                CarrelloCatalogoViewModel.CaricaListaCarrello();
                Desiderato_ClearDesiderato();
            }
            else
            {
                if (listaSupplementari != null && listaSupplementari.Any())
                {
                    foreach (var item in listaSupplementari)
                    {
                        int idRiga = 0;
                        GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, item, DesideratoViewModel.TestataOrdine, ref idRiga);
                    }
                }

                MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");
                IsSaltaControllo = true;
                CarrelloCatalogoViewModel.CaricaListaCarrello();
                Desiderato_ClearDesiderato();
            }
            // Closes without clearing quantities, then closes the variants panel too if it was the
            // source.
            ClosePromozioniPanel(false);
            if (IsOpenPanelVarianti)
                CloseVariantiPanel();
        }

        /// <summary>
        /// Rows already stored (IdRiga not 0) whose quantity is now 0 are deleted first. Assortment
        /// rows on promotions with a quantity are saved with their promotion removed. Every row
        /// with a quantity is then saved with its promotion, and the cart reloads.
        /// </summary>
        private void ConfirmPromozioniPanelCarrello()
        {
            var righeDaElimin = PromozioniPanelViewModel.ListaPromozioni.Where(i => i.RigaOrdine.IdRiga != 0 && i.RigaOrdine.QuantitaImputata == 0).Select(i => i.RigaOrdine).ToList();
            CarrelloCatalogoViewModel.DeleteListaRigaOrdineSuDatabase(righeDaElimin);

            var righeAssortimentoDaSalvare = PromozioniPanelViewModel.ListaPromozioni.Where(i => i.RigaOrdine.QuantitaImputata > 0 && i.IsGestionePromoAssortimento && i.RigheCoinvolteXAssortimento != null).SelectMany(i => i.RigheCoinvolteXAssortimento).Select(i => new Tuple<RigaOrdine, RigaPromozioneXVisualizzazione>(i, null)).ToList();
            foreach (var item in righeAssortimentoDaSalvare)
            {
                item.Item1.CodicePromozione = null;
                item.Item1.IdRigaPromozione = null;
            }            
            CarrelloCatalogoViewModel.SaveListaRigaOrdineSuDatabase(righeAssortimentoDaSalvare);
            
            var righeDaSalvare = PromozioniPanelViewModel.ListaPromozioni.Where(i => i.RigaOrdine.QuantitaImputata > 0).Select(i => new Tuple<RigaOrdine, RigaPromozioneXVisualizzazione>(i.RigaOrdine, i.RigaPromo)).ToList();
            CarrelloCatalogoViewModel.SaveListaRigaOrdineSuDatabase(righeDaSalvare);

            CarrelloCatalogoViewModel.RicaricaListaPerCambioPromozione();
            ClosePromozioniPanel(false);
        }

        /// <summary>
        /// After confirmation, deletes the rows involved in the selected assortment promotion
        /// together with its own row, then reloads the cart and closes the panel.
        /// </summary>
        private void DeleteAssortimentoPanelPormozioni()
        {
            var alertVm = new AlertPopUpViewModel("Attenzione!", "La promozione verrà eliminata insieme a tutte le righe coinvolte presenti sul carrello", "Annulla", "Conferma", 250, 400);

            PopUpManager.OpenPopUp(alertVm);

            alertVm.CloseCommand = new Command(PopUpManager.ClosePopUp);
            alertVm.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                var righeDaElimin = PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigheCoinvolteXAssortimento;
                righeDaElimin.Add(PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigaOrdine);
                CarrelloCatalogoViewModel.DeleteListaRigaOrdineSuDatabase(righeDaElimin);
                CarrelloCatalogoViewModel.RicaricaListaPerCambioPromozione();
                ClosePromozioniPanel(false);
            });
        }

        /// <summary>
        /// If the selected assortment promotion still applies, stored rows set to 0 are deleted.
        /// The involved articles' internal codes are recorded on the main row, the involved rows
        /// are saved without a promotion and the main row is saved with it. If the promotion no
        /// longer applies, a confirmation leads to deleting the zeroed rows, all involved rows and
        /// the main row.
        /// </summary>
        private void ConfirmAssortimentoPanelPormozioni()
        {
            if (PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.IsApplicata)
            {
                var righeDaElimin = PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.Where(i => i.RigaOrdine.IdRiga != 0 && i.RigaOrdine.QuantitaImputata == 0).Select(i => i.RigaOrdine).ToList();
                if(righeDaElimin.Any())
                    CarrelloCatalogoViewModel.DeleteListaRigaOrdineSuDatabase(righeDaElimin);

                var rigaPrincipale = PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigaOrdine;
                var righeCoivolte = PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigheCoinvolteXAssortimento;
                rigaPrincipale.ListaCodiciAssortimento = righeCoivolte.Select(i => i.art.CodiceInterno).ToList();
                CarrelloCatalogoViewModel.SaveListaRigaOrdineSuDatabaseNoPromo(righeCoivolte);
                CarrelloCatalogoViewModel.SalvaRigaOrdineSuDatabase(rigaPrincipale, PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigaPromo);
                CarrelloCatalogoViewModel.RicaricaListaPerCambioPromozione();
                ClosePromozioniPanel(false);
            }
            else
            {
                var alertVm = new AlertPopUpViewModel("Attenzione!", "La promozione non risulta più applicabile, proseguendo verranno eliminate le righe coinvolte", "Annulla", "Conferma", 250, 400);

                PopUpManager.OpenPopUp(alertVm);

                alertVm.CloseCommand = new Command(PopUpManager.ClosePopUp);
                alertVm.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    var righeDaElimin = PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.Where(i => i.RigaOrdine.IdRiga != 0 && i.RigaOrdine.QuantitaImputata == 0).Select(i => i.RigaOrdine).ToList();
                    if (righeDaElimin.Any())
                        CarrelloCatalogoViewModel.DeleteListaRigaOrdineSuDatabase(righeDaElimin);

                    var righeCoivolte = PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigheCoinvolteXAssortimento;
                    righeCoivolte.Add(PromozioniPanelViewModel.PanelAssortimento.CellAssortimentoSelezionata.RigaOrdine);
                    CarrelloCatalogoViewModel.DeleteListaRigaOrdineSuDatabase(righeCoivolte);
                    CarrelloCatalogoViewModel.RicaricaListaPerCambioPromozione();
                    ClosePromozioniPanel(false);
                });
            }
        }
        #endregion

        #region --- Cambio Tab ---
        /// <summary>
        /// Sets the library as the one active tab and refreshes every Show command. The viewer's
        /// catalogue code, search criteria and filter items are carried back to the library, so the
        /// filter survives the switch. Collegamenti shows only if the selected library page has a
        /// link reference.
        /// </summary>
        private void ShowLibreriaCommandMethod()
        {
            IsActiveLibreria = true;
            IsActiveVisualizzatore = IsActiveDesiderato = IsActiveCarrello = false;
            ShowLibreria?.ChangeCanExecute();
            ShowVisualizzatore?.ChangeCanExecute();
            ShowDesiderato?.ChangeCanExecute();
            ShowCarrello?.ChangeCanExecute();

            RaisePropertyChanged(nameof(IsVisibleFiltro));

            if (VisualizzatoreCatalogoViewModel.Catalogo != null)
            {
                LibreriaCataloghiViewModel.SetFiltroArticoli(VisualizzatoreCatalogoViewModel.Catalogo.Codice, VisualizzatoreCatalogoViewModel.SearchCriteria, VisualizzatoreCatalogoViewModel.ItemsFiltro.ToList());
            }

            IsVisibleCollegamenti = LibreriaCataloghiViewModel.SelectedCatalogo?.PaginaCatologo?.rifLink != null;
        }

        /// <summary>
        /// Callers reach this only with NuovoCatalogoSelected set, which ShowVisualizzatore checks.
        /// The catalogue's data is loaded before the library's article criteria and matching
        /// details are applied as the viewer filter.
        /// </summary>
        private void ShowVisualizzatoreCommandMethod()
        {
            IsActiveVisualizzatore = true;
            IsActiveLibreria = IsActiveDesiderato = IsActiveCarrello = false;
            ShowLibreria?.ChangeCanExecute();
            ShowVisualizzatore?.ChangeCanExecute();
            ShowDesiderato?.ChangeCanExecute();
            ShowCarrello?.ChangeCanExecute();

            RaisePropertyChanged(nameof(IsVisibleFiltro));

            LabelCatalogoSelected = VisualizzatoreCatalogoViewModel.NuovoCatalogoSelected.Codice;
            IsAlertTabCatalogo = false;

            VisualizzatoreCatalogoViewModel.LoadDatiFromCatalogo();
            VisualizzatoreCatalogoViewModel.SetFiltroArticoli(LibreriaCataloghiViewModel.ArticoloCriteria, LibreriaCataloghiViewModel.DettaglioCataloghi.ToList());

            IsVisibleCollegamenti = VisualizzatoreCatalogoViewModel.SelectedLink != null && !VisualizzatoreCatalogoViewModel.IsVisibleFiltro;
        }

        /// <summary>
        /// Collegamenti follows the wish list's selected item; it is not tied to
        /// IsVisibleDesiderato.
        /// </summary>
        private void ShowDesideratoCommandMethod()
        {
            IsActiveDesiderato = true;
            IsActiveLibreria = IsActiveVisualizzatore = IsActiveCarrello = false;
            ShowLibreria?.ChangeCanExecute();
            ShowVisualizzatore?.ChangeCanExecute();
            ShowDesiderato?.ChangeCanExecute();
            ShowCarrello?.ChangeCanExecute();

            RaisePropertyChanged(nameof(IsVisibleFiltro));

            IsVisibleCollegamenti = DesideratoViewModel.SelectedItem != null;
        }

        /// <summary>
        /// Collegamenti follows the cart's selected item.
        /// </summary>
        private void ShowCarrelloCommandMethod()
        {
            IsActiveCarrello = true;
            IsActiveLibreria = IsActiveVisualizzatore = IsActiveDesiderato = false;
            ShowLibreria?.ChangeCanExecute();
            ShowVisualizzatore?.ChangeCanExecute();
            ShowDesiderato?.ChangeCanExecute();
            ShowCarrello?.ChangeCanExecute();

            RaisePropertyChanged(nameof(IsVisibleFiltro));

            IsVisibleCollegamenti = CarrelloCatalogoViewModel.SelectedItem != null;
        }
        #endregion

        /// <summary>
        /// Each child and side panel is disposed and set to null. The panel close messages are sent
        /// so their views close too. The commands are nulled so bound controls hold no reference to
        /// this instance.
        /// </summary>
        public void Dispose()
        {
            LibreriaCataloghiViewModel?.Dispose();
            LibreriaCataloghiViewModel = null;

            VisualizzatoreCatalogoViewModel?.Dispose();
            VisualizzatoreCatalogoViewModel = null;

            DesideratoViewModel?.Dispose();
            DesideratoViewModel = null;

            CarrelloCatalogoViewModel?.Dispose();
            CarrelloCatalogoViewModel = null;

            VariantiPanelViewModel?.Dispose();
            VariantiPanelViewModel = null;
            MessagingCenter.Send(string.Empty, $"ClosePanelVariantiView_{FunctionId}");

            PromozioniPanelViewModel?.Dispose();
            PromozioniPanelViewModel = null;
            MessagingCenter.Send(string.Empty, $"ClosePanelPromozioniView_{FunctionId}");

            FullScreenCommand = null;
            ShowFiltroCommand = null;
            ShowLibreria = null;
            ShowVisualizzatore = null;
            ShowDesiderato = null;
            ShowCarrello = null;
            RightCommand = null;
            ClosePanelVariantiCommand = null;
            ClosePanelPromozioniCommand = null;
        }
    }
}

/*
 * Opens and closes the side panels of the order screen: the size, colour and promotion panel for
 * cart rows, and the variants panel for search and cart. Each panel is built as a child view
 * model. Its events are wired to lambdas that copy the current choice into the CollegamentiModel
 * of the search or cart model, then save or add rows. On close or confirm, each lambda nulls the
 * panel property and deletes the promotion links. Which promotion panel gets built depends on two
 * settings, checked in order: multi-promo wins, then per-size-or-colour pricing picks the newer
 * panel, else the older one is used. Opening the variants panel raises IsOpenPanelVarianti, hides
 * the left top button and sends a MessagingCenter message carrying FunctionId; CloseVariantiPanel
 * undoes all of that and clears the external links.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.TagliaColore;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.CustomEventArgs;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaCatalogo;
using BraneLio.Forms.OrdineMvvm.VariantiPanel;
using BraneLio.Forms.OrdineMvvm.VariantiPanel.CellVarianti;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca;
using System.Runtime.CompilerServices;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        #region Pannelli laterali  

        #region Pannelli laterali taglia colore promo e postino

        /// <summary>
        /// Opens the promotion panel for a cart row and stores it on this view model. The method is
        /// async void, so callers cannot await it; it returns at the first await while the panel is
        /// still unbuilt.
        /// </summary>
        private async void OpenPannelloTagliaColorePromozioneXCarrello(RigaOrdine rigaOrdine, bool isAggiuntaPromoDiretta, bool isDaPromo)
        {
            // Multi-promo is checked first and takes precedence over the per-size-or-colour
            // setting, so with both enabled only the multi-promo panel opens and no loading popup
            // is shown.
            if (GestioneParametri.IsAbilitataGestioneMultiPromo(Ambiente.ambienteCorrente))
            {
                this.OpenPromozioniPanelCarrello(rigaOrdine, false);
            }
            else if (Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
            {
                PopUpManager.OpenPopUpCaricamento("");
                // The await returns control to the UI loop for 150 ms, so the loading popup can be
                // drawn before the panel is constructed. The popup is closed again at the end of
                // this branch.
                await Task.Delay(150);

                //Salvo i riferimenti di promo e applicazione e scarti per poter ricostruire il pannello taglia e colore
                //In modo errato rispetto alla promo ma corretto per correttezza della logica
                CarrelloModel.CollegamentiModel.SetCollegamentiPannelloPromozione();

                // The newer panel may have no promotions sub-panel, so PromozioneSelected is
                // subscribed only after a null check. A selected promotion is copied into the cart
                // links as a RigaPromozioneXVisualizzazione, or null if the value has another
                // type.
                TagliaColoreCarrelloModel = new NuovoGestioneTagliaColoreEPromozioniViewModel(TestataOrdine, rigaOrdine, null, false, isAggiuntaPromoDiretta, isDaPromo, FunctionId);
                if (TagliaColoreCarrelloModel.PannelloPromozioni != null)
                {
                    TagliaColoreCarrelloModel.PannelloPromozioni.PromozioneSelected += delegate (object s, NewValueEventArgs e)
                    {
                        CarrelloModel.CollegamentiModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                    };
                }
                // Closing discards the panel and removes the promotion links set just above,
                // leaving the cart row untouched.
                TagliaColoreCarrelloModel.ClosePressed += delegate (object s, EventArgs e)
                {
                    TagliaColoreCarrelloModel = null;
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                };
                TagliaColoreCarrelloModel.ConfirmPressed += delegate (object s, EventArgs e)
                {
                    // On confirm, the panel's cloned row replaces the row of the selected cart
                    // item and is saved with a null promotion. The list is reloaded only after the
                    // save, then the panel and links are cleared as on close.
                    CarrelloModel.SelectedItem.RigaOrdine = TagliaColoreCarrelloModel.RigaOrdineClone;
                    CarrelloModel.SalvaRigaOrdineSuDatabase(TagliaColoreCarrelloModel.RigaOrdineClone, null);
                    CarrelloModel.RicaricaListaPerCambioPromozione();

                    TagliaColoreCarrelloModel = null;
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                };
                PopUpManager.ClosePopUpCaricamento();
            }
            else
            {
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                //Salvo i riferimenti di promo e applicazione e scarti per poter ricostruire il pannello taglia e colore
                //In modo errato rispetto alla promo ma corretto per correttezza della logica
                CarrelloModel.CollegamentiModel.SetCollegamentiPannelloPromozione();

                // The older panel's PannelloPromozioni is subscribed without a null check, unlike
                // the newer panel above.
                OldPanelTCePromoCarrello = new GestionePannelloTagliaColoreEPromoViewModel(TestataOrdine, rigaOrdine, null, false, isAggiuntaPromoDiretta, isDaPromo, FunctionId);
                OldPanelTCePromoCarrello.PannelloPromozioni.PromozioneSelected += delegate (object s, NewValueEventArgs e)
                {
                    CarrelloModel.CollegamentiModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                };
                OldPanelTCePromoCarrello.ClosePressed += delegate (object s, EventArgs e)
                {
                    OldPanelTCePromoCarrello = null;
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                };
                OldPanelTCePromoCarrello.ConfirmPressed += delegate (object s, EventArgs e)
                {
                    // The older panel saves its working row RigaOrdineAppoggio together with the
                    // applied promotion, or null when there is no promotions sub-panel. Unlike the
                    // newer path, it does not write the row back to SelectedItem.
                    CarrelloModel.SalvaRigaOrdineSuDatabase(OldPanelTCePromoCarrello.RigaOrdineAppoggio, OldPanelTCePromoCarrello.PannelloPromozioni?.PromoApplicata);
                    CarrelloModel.RicaricaListaPerCambioPromozione();
                    OldPanelTCePromoCarrello = null;
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                };
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Same three-way choice as the cart method above, but both panel kinds are stored on
        /// CarrelloModel (TagliaColoreViewModel and OldPanelTCePromoCarrello) instead of on this
        /// view model. Every handler reads and clears those CarrelloModel properties.
        /// </summary>
        private async void OpenPannelloTagliaColorePromozioneXCarrelloCatalogo(RigaOrdine rigaOrdine, bool isAggiuntaPromoDiretta, bool isDaPromo)
        {
            if (GestioneParametri.IsAbilitataGestioneMultiPromo(Ambiente.ambienteCorrente))
            {
                this.OpenPromozioniPanelCarrello(rigaOrdine, false);
            }
            else if (Ambiente.ambienteCorrente.ParametriDAL.IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore)
            {
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                //Salvo i riferimenti di promo e applicazione e scarti per poter ricostruire il pannello taglia e colore
                //In modo errato rispetto alla promo ma corretto per correttezza della logica
                CarrelloModel.CollegamentiModel.SetCollegamentiPannelloPromozione();

                // The newer panel is built with no supplementary rows (null) and false for the
                // fourth argument, the same as in the cart method.
                CarrelloModel.TagliaColoreViewModel = new NuovoGestioneTagliaColoreEPromozioniViewModel(TestataOrdine, rigaOrdine, null, false, isAggiuntaPromoDiretta, isDaPromo, FunctionId);
                if (CarrelloModel.TagliaColoreViewModel.PannelloPromozioni != null)
                {
                    CarrelloModel.TagliaColoreViewModel.PannelloPromozioni.PromozioneSelected += delegate (object s, NewValueEventArgs e)
                    {
                        CarrelloModel.CollegamentiModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                    };
                }
                CarrelloModel.TagliaColoreViewModel.ClosePressed += delegate (object s, EventArgs e)
                {
                    CarrelloModel.TagliaColoreViewModel = null;
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                };
                CarrelloModel.TagliaColoreViewModel.ConfirmPressed += delegate (object s, EventArgs e)
                {
                    CarrelloModel.SelectedItem.RigaOrdine = CarrelloModel.TagliaColoreViewModel.RigaOrdineClone;
                    CarrelloModel.SalvaRigaOrdineSuDatabase(CarrelloModel.TagliaColoreViewModel.RigaOrdineClone, null);
                    CarrelloModel.RicaricaListaPerCambioPromozione();

                    CarrelloModel.TagliaColoreViewModel = null;
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                };
                PopUpManager.ClosePopUpCaricamento();
            }
            else
            {
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                //Salvo i riferimenti di promo e applicazione e scarti per poter ricostruire il pannello taglia e colore
                //In modo errato rispetto alla promo ma corretto per correttezza della logica
                CarrelloModel.CollegamentiModel.SetCollegamentiPannelloPromozione();

                // The older panel here is also created with null supplementary rows; its handlers
                // below differ from the cart method in how the confirmed row is taken.
                CarrelloModel.OldPanelTCePromoCarrello = new GestionePannelloTagliaColoreEPromoViewModel(TestataOrdine, rigaOrdine, null, false, isAggiuntaPromoDiretta, isDaPromo, FunctionId);
                CarrelloModel.OldPanelTCePromoCarrello.PannelloPromozioni.PromozioneSelected += delegate (object s, NewValueEventArgs e)
                {
                    CarrelloModel.CollegamentiModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                };
                CarrelloModel.OldPanelTCePromoCarrello.ClosePressed += delegate (object s, EventArgs e)
                {
                    CarrelloModel.OldPanelTCePromoCarrello = null;
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                };
                CarrelloModel.OldPanelTCePromoCarrello.ConfirmPressed += delegate (object s, EventArgs e)
                {
                    // On confirm, the row is read from the size-and-colour sub-panel's RigaOrdine
                    // rather than from RigaOrdineAppoggio. It is assigned to the selected cart
                    // item and saved with a null promotion, and RicaricaListaPerCambioPromozione
                    // is not called on this path.
                    CarrelloModel.SelectedItem.RigaOrdine = CarrelloModel.OldPanelTCePromoCarrello.PannelloTagliaEColore.RigaOrdine;
                    CarrelloModel.SalvaRigaOrdineSuDatabase(CarrelloModel.OldPanelTCePromoCarrello.PannelloTagliaEColore.RigaOrdine, null);
                    CarrelloModel.OldPanelTCePromoCarrello = null;
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                };
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        #endregion

        #region Pannello variazioni / alternativi

        /// <summary>
        /// The setter is private, so the command can only be assigned from inside this view model.
        /// </summary>
        public Command ResetSelezioneCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Indica se l'icona reset selezione è visibile
        /// </summary>
        public bool IsIconaResetSelezioneVisibile
        {
            // Kept up to date by SetVisibilitaResetSelezione, which recomputes it from the active
            // tab and the open panels.
            get
            {
                return _isIconaResetSelezioneVisibile;
            }
            set
            {
                _isIconaResetSelezioneVisibile = value;
                RaisePropertyChanged("IsIconaResetSelezioneVisibile");
            }
        }

        /// <summary>
        /// The icon is shown only when the active tab has a selected item and none of the panels
        /// that cover it is open. For example, with search active, an item selected and the
        /// catalogue open, the result is false.
        /// </summary>
        private void SetVisibilitaResetSelezione()
        {
            if (IsActiveSearch)
            {
                // Search checks three panels (size-colour search, alternatives-accessories,
                // catalogue); the cart check below looks at only two.
                IsIconaResetSelezioneVisibile = (RicercaModel != null && RicercaModel.SelectedItem != null && !this.IsOpenPanelRicercaTagliaColore && !this.IsOpenPanelAlternativiAccessori && !this.IsOpenRicercaCatalogo);
            }
            else if (IsActiveCart)
            {
                IsIconaResetSelezioneVisibile = (CarrelloModel != null && CarrelloModel.SelectedItem != null && !this.IsOpenPanelCarrelloTagliaColore && !this.IsOpenPanelAlternativiAccessori);
            }
            else
            {
                // When neither search nor cart is active, the icon is always hidden.
                IsIconaResetSelezioneVisibile = false;
            }
        }

        /// <summary>
        /// Clears the selection of whichever tab is active; with neither active, nothing changes.
        /// </summary>
        private void ResetSelezione()
        {
            if (IsActiveSearch)
            {
                this.RicercaModel.SelectedItem = null;
            }
            else if (IsActiveCart)
            {
                this.CarrelloModel.SelectedItem = null;
            }
        }

        public VariantiPanelViewModel VariantiPanelViewModel
        {
            get
            {
                return _variantiPanelViewModel;
            }
            set
            {
                _variantiPanelViewModel = value;
                RaisePropertyChanged("VariantiPanelViewModel");
            }
        }

        /// <summary>
        /// The notification fires only on a real change. IsActiveChiamataWebBottomBar is raised
        /// too, so bindings that depend on the panel state are re-read.
        /// </summary>
        public bool IsOpenPanelVarianti
        {
            get
            {
                return _isOpenPanelVarianti;
            }
            set
            {
                if (_isOpenPanelVarianti != value)
                {
                    _isOpenPanelVarianti = value;
                    RaisePropertyChanged("IsOpenPanelVarianti");
                    RaisePropertyChanged("IsActiveChiamataWebBottomBar");
                }
            }
        }

        /// <summary>
        /// Opens the variants panel for a search result. The passed row becomes the parent; the
        /// last-ordered values, the promotions and the return-order flag go to the panel. The
        /// panel's selection is mirrored into the search or catalogue links while it stays open.
        /// </summary>
        private void OpenVariantiPanelRicerca(RigaOrdine rigaPadre, bool isFromPromo)
        {
            //Gestione parametro di ordinamento tra tutte le varianti
            string columnSort = RicercaModel.IsEnabledOrdinamentoArticoli ? ((int)RicercaModel.SortTypeArticolo).ToString() : null;

            // columnSort is the integer value of SortTypeArticolo as a string when article
            // ordering is enabled, for example "2" for an enum value of 2, and null otherwise. The
            // last-ordered values are copied into a new list at this moment.
            VariantiPanelViewModel = new VariantiPanelViewModel(TestataOrdine, rigaPadre,
                                                                                _promozioniDisponibili, _articoliInPromozioneDisponibili,
                                                                                RicercaModel.UltimoOrdinatoCollection.Select(i => i.Value).ToList(), 
                                                                                isFromPromo, this.IsOrdineDiReso,
                                                                                columnSort, RicercaModel.IsRicercaXBarcode, FunctionId)
            {
                CloseCommand = new Command(() =>
                {
                    // When IsVisibleConferma is set, closing goes through an alert; otherwise the
                    // panel closes straight away.
                    if (this.VariantiPanelViewModel.IsVisibleConferma)
                    {
                        //Richiedo conferma poiché l'utente ha gia aggiunto delle righe al carrello
                        string message = $"{TranslateHelper.GetLabel("GestioneOrdine.LeQuantitaNonAggiunteAlCarrello")} \n" +
                                                                        $"{TranslateHelper.GetLabel("GestioneOrdine.VerrannoEliminate")}";

                        var alertPopUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdine.Attenzione!"),
                                                                                                   message,
                                                                                                   TranslateHelper.GetLabel("GestioneOrdine.Annulla"),
                                                                                                   TranslateHelper.GetLabel("GestioneOrdine.Conferma"),
                                                                                                  250, 400);
                        PopUpManager.OpenPopUp(alertPopUpViewModel);

                        // The commands are assigned after the popup is opened. Cancel closes only
                        // the alert and leaves the variants panel open.
                        alertPopUpViewModel.CloseCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                        });

                        alertPopUpViewModel.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            // In catalogue mode only the catalogue link is cleared. Otherwise the
                            // search link is reset and Articolo goes back to the article of the
                            // selected search item, or null when nothing is selected.
                            if (IsOpenRicercaCatalogo)
                            {
                                RicercaCatalogoViewModel.SetCollegamentoEsterno(null);
                            }
                            else
                            {
                                RicercaModel.SetRigaOrdineCollegamentoEsterno(null);
                                RicercaModel.CollegamentiModel.Articolo = RicercaModel.SelectedItem?.RigaOrdine.art;
                            }
                            this.CloseVariantiPanel();
                        });
                    }
                    else
                    {
                        if (IsOpenRicercaCatalogo)
                        {
                            RicercaCatalogoViewModel.SetCollegamentoEsterno(null);
                        }
                        else
                        {
                            RicercaModel.SetRigaOrdineCollegamentoEsterno(null);
                            RicercaModel.CollegamentiModel.Articolo = RicercaModel.SelectedItem?.RigaOrdine.art;
                        }
                        this.CloseVariantiPanel();
                    }
                }),
                ConfirmCommand = new Command(ConfirmVariantiPanel)
            };
            // Keeps the external link in step with the variant selection. A selected variant links
            // its row (or its article in the catalogue); no selection links the parent row; a
            // missing panel resets the links as on close.
            VariantiPanelViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedItem" && this.RicercaModel != null)
                {
                    // The panel property can already be null when the event arrives, so the links
                    // are reset instead of reading the panel.
                    if (this.VariantiPanelViewModel == null)
                    {
                        if (IsOpenRicercaCatalogo)
                        {
                            RicercaCatalogoViewModel.SetCollegamentoEsterno(null);
                        }
                        else
                        {
                            RicercaModel.SetRigaOrdineCollegamentoEsterno(null);
                            RicercaModel.CollegamentiModel.Articolo = RicercaModel.SelectedItem?.RigaOrdine.art;
                        }
                    }
                    else if (this.VariantiPanelViewModel?.SelectedItem != null)
                    {
                        if (IsOpenRicercaCatalogo)
                        {
                            RicercaCatalogoViewModel.SetCollegamentoEsterno(VariantiPanelViewModel.SelectedItem.RigaOrdine.art);
                        }
                        else
                        {
                            RicercaModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.SelectedItem.RigaOrdine);
                        }
                    }
                    else
                    {
                        // With the catalogue open but no parent row, control falls to the else
                        // branch, which hands the search model that null parent row.
                        if (IsOpenRicercaCatalogo && VariantiPanelViewModel?.RigaPadre != null)
                        {
                            RicercaCatalogoViewModel.SetCollegamentoEsterno(VariantiPanelViewModel.RigaPadre.art);
                        }
                        else
                        {
                            RicercaModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.RigaPadre);
                        }
                    }

                    // Raised on each SelectedItem change so the bottom bar re-reads its state; the
                    // cart version of this handler does not raise it.
                    RaisePropertyChanged("IsActiveChiamataWebBottomBar");
                }
            };

            // The message name ends with FunctionId, so it matches only subscriptions registered
            // under that exact name.
            this.IsOpenPanelVarianti = true;
            this.IsVisibleLeftButtonTopPanel = false;
            MessagingCenter.Send<string>("", $"OpenPanelVariantiView_{FunctionId}");
        }

        /// <summary>
        /// Opens the variants panel from a cart row. The parent row is rebuilt from the article
        /// named by the child's CodiceRiferimentoXVarianti, filled with quantity 1 and the order's
        /// processing identifiers. The child's internal code is passed so the panel can locate it.
        /// </summary>
        private void OpenVariantiPanelCarrello(RigaOrdine rigaFiglia)
        {
            var variante = GestioneArticolo.GetArticolo(Ambiente.ambienteCorrente, rigaFiglia.art.CodiceRiferimentoXVarianti);
            var rigaPadre = new RigaOrdine();

            // The row is passed by ref, so the method can fill or replace the local rigaPadre
            // before the processing fields are set on it.
            GestioneDocumento.PopolaRigaDaArticolo(Ambiente.ambienteCorrente, ref rigaPadre, variante, 1, TestataOrdine);

            rigaPadre.IDElaborazione = this.TestataOrdine.IDElaborazione;
            rigaPadre.ProgressivoElaborazione = this.TestataOrdine.ProgressivoElaborazione;

            //Elimino dalla collezione delle righe l'articolo padre, in modo tale da non stampare un doppione nella variante panel
            List<RigaOrdine> righeDiffCarrelloDaPadre = CarrelloModel.DatabaseRowCollection.Where(i => i.art.CodiceInterno != rigaPadre.art?.CodiceInterno).ToList();

            // Cart rows whose internal code equals the parent's are excluded from the list passed
            // in. If the parent has no article, the comparison is against null.
            VariantiPanelViewModel = new VariantiPanelViewModel(TestataOrdine, rigaPadre, righeDiffCarrelloDaPadre,
                _promozioniDisponibili, _articoliInPromozioneDisponibili, rigaFiglia.art.CodiceInterno, FunctionId)
            {
                CloseCommand = new Command(() =>
                {
                    this.CloseVariantiPanel();
                }),
                ConfirmCommand = new Command(ConfirmVariantiPanelCarrello)
            };
            // Unlike the search version, this handler does not check a model for null and always
            // works on CarrelloModel.
            VariantiPanelViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "SelectedItem")
                {
                    //Carrello o Catalogo
                    if (this.VariantiPanelViewModel == null)
                    {
                        CarrelloModel.SetRigaOrdineCollegamentoEsterno(null);
                        CarrelloModel.CollegamentiModel.Articolo = CarrelloModel.SelectedItem?.RigaOrdine.art;
                    }
                    else if (this.VariantiPanelViewModel?.SelectedItem != null)
                    {
                        //Setto la riga selezionata sulla griglia del carrello perchè
                        //potrebbe esserci poi un cambio prezzo dopo aver modificato più elementi
                        CarrelloModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.SelectedItem.RigaOrdine);
                    }
                    else
                    {
                        CarrelloModel.SetRigaOrdineCollegamentoEsterno(VariantiPanelViewModel.RigaPadre);
                    }
                }
            };

            this.IsOpenPanelVarianti = true;
            this.IsVisibleLeftButtonTopPanel = false;
            MessagingCenter.Send<string>("", $"OpenPanelVariantiView_{FunctionId}");
        }

        /// <summary>
        /// Opens promotions for a row chosen in the variants panel. Supplementary rows are the
        /// other variants with a positive quantity. For example, with A=2, B=0, C=1 and the row A,
        /// they are [C].
        /// </summary>
        private async void OpenPromozioniXVarianti(RigaOrdine rigaOrdine)
        {
            var righeSupplementari = VariantiPanelViewModel.ListaVarianti.Where(i => i.RigaOrdine.QuantitaImputata > 0 &&
                                                                                  i.RigaOrdine.art.CodiceInterno != rigaOrdine.art.CodiceInterno)
                                                                        .Select(i => i.RigaOrdine)
                                                                        .ToList();


            // With multi-promo, the search promotions panel is opened with those rows, whether
            // search or cart is active.
            if (GestioneParametri.IsAbilitataGestioneMultiPromo(Ambiente.ambienteCorrente))
            {
                this.OpenPromozioniPanelRicerca(rigaOrdine, righeSupplementari);
            }
            else
            {
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                if (IsActiveSearch)
                {
                    RicercaModel.CollegamentiModel.SetCollegamentiPannelloPromozione();

                    // The search panel gets the supplementary rows and the flags true, false,
                    // true; the cart branch below passes null rows and false, false, true.
                    OldPanelTCePromoRicerca = new GestionePannelloTagliaColoreEPromoViewModel(TestataOrdine, rigaOrdine, righeSupplementari, true, false, true, FunctionId);
                    OldPanelTCePromoRicerca.PannelloPromozioni.PromozioneSelected += delegate (object s, NewValueEventArgs e)
                    {
                        RicercaModel.CollegamentiModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                    };
                    OldPanelTCePromoRicerca.ClosePressed += delegate (object s, EventArgs e)
                    {
                        OldPanelTCePromoRicerca = null;
                        RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    };
                    OldPanelTCePromoRicerca.ConfirmPressed += delegate (object s, EventArgs e)
                    {
                        // The variants panel is closed first. Supplementary rows go to the cart
                        // only for the two in-row promotion types, gift or discount on a document
                        // row; any other applied promotion is added with an empty list.
                        this.CloseVariantiPanel();
                        if (OldPanelTCePromoRicerca.PannelloPromozioni.IsPromozioneApplicata)
                        {
                            if (OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata != null && (OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.UN_OMAGGIO_IN_RIGA_DI_DOCUMENTO
                                 || OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.UN_SCONTO_IN_RIGA_DI_DOCUMENTO))
                            {
                                RicercaModel.AddRigaPromozioneAlCarrello(OldPanelTCePromoRicerca.RigaOrdineAppoggio, OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata, righeSupplementari);
                            }
                            else
                            {
                                RicercaModel.AddRigaPromozioneAlCarrello(OldPanelTCePromoRicerca.RigaOrdineAppoggio, OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata, new List<RigaOrdine>());
                            }
                        }
                        else
                        {
                            //Questa riconferma serve nel caso in cui giro su più promo ma alla fine l’utente non ne sceglie nessuna ma vuole comunque aggiungere 
                            //l’articolo al carrello.
                            RicercaModel.SelectedItem.RigaOrdine = OldPanelTCePromoRicerca.RigaOrdineAppoggio;
                        }

                        // Refreshes the add-to-cart button after the selected row may have
                        // changed, then drops the panel and its promotion links.
                        RicercaModel.RefreshBindingPulsanteAggiungiCarrello();
                        OldPanelTCePromoRicerca = null;
                        RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    };
                    // Adding to cart from the panel runs exactly the same steps as confirming.
                    OldPanelTCePromoRicerca.AggiungiAlCarrelloPressed += delegate (object s, EventArgs e)
                    {
                        this.CloseVariantiPanel();
                        if (OldPanelTCePromoRicerca.PannelloPromozioni.IsPromozioneApplicata)
                        {
                            if (OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata != null && (OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.UN_OMAGGIO_IN_RIGA_DI_DOCUMENTO
                                 || OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata.testata.TipoPromozione == TipoTestataPromozione.UN_SCONTO_IN_RIGA_DI_DOCUMENTO))
                            {
                                RicercaModel.AddRigaPromozioneAlCarrello(OldPanelTCePromoRicerca.RigaOrdineAppoggio, OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata, righeSupplementari);
                            }
                            else
                            {
                                RicercaModel.AddRigaPromozioneAlCarrello(OldPanelTCePromoRicerca.RigaOrdineAppoggio, OldPanelTCePromoRicerca.PannelloPromozioni.PromoApplicata, new List<RigaOrdine>());
                            }
                        }
                        else
                        {
                            //Questa riconferma serve nel caso in cui giro su più promo ma alla fine l’utente non ne sceglie nessuna ma vuole comunque aggiungere 
                            //l’articolo al carrello.
                            RicercaModel.SelectedItem.RigaOrdine = OldPanelTCePromoRicerca.RigaOrdineAppoggio;
                        }

                        RicercaModel.RefreshBindingPulsanteAggiungiCarrello();
                        OldPanelTCePromoRicerca = null;
                        RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    };
                }
                else
                {
                    // The cart branch subscribes no AggiungiAlCarrelloPressed handler. On confirm
                    // it saves the working row with the applied promotion and reloads the list.
                    CarrelloModel.CollegamentiModel.SetCollegamentiPannelloPromozione();

                    OldPanelTCePromoCarrello = new GestionePannelloTagliaColoreEPromoViewModel(TestataOrdine, rigaOrdine, null, false, false, true, FunctionId);
                    OldPanelTCePromoCarrello.PannelloPromozioni.PromozioneSelected += delegate (object s, NewValueEventArgs e)
                    {
                        CarrelloModel.CollegamentiModel.RigaPromozione = e.NewValue as RigaPromozioneXVisualizzazione;
                    };
                    OldPanelTCePromoCarrello.ClosePressed += delegate (object s, EventArgs e)
                    {
                        OldPanelTCePromoCarrello = null;
                        CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    };
                    OldPanelTCePromoCarrello.ConfirmPressed += delegate (object s, EventArgs e)
                    {
                        this.CloseVariantiPanel();
                        CarrelloModel.SalvaRigaOrdineSuDatabase(OldPanelTCePromoCarrello.RigaOrdineAppoggio, OldPanelTCePromoCarrello.PannelloPromozioni?.PromoApplicata);
                        CarrelloModel.RicaricaListaPerCambioPromozione();
                        OldPanelTCePromoCarrello = null;
                        CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    };
                }
                // Closes the loading popup for both non-multi-promo branches once the handlers are
                // wired.
                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Disposes the panel before nulling the property and sending the close message. The left
        /// top button is shown again only when search is active. The links of the active tab are
        /// then reset; in catalogue mode the promotion links are not deleted.
        /// </summary>
        private void CloseVariantiPanel()
        {
            this.VariantiPanelViewModel?.Dispose();
            this.VariantiPanelViewModel = null;
            MessagingCenter.Send<string>("", $"ClosePanelVariantiView_{FunctionId}");
            this.IsOpenPanelVarianti = false;
            this.IsVisibleLeftButtonTopPanel = this.IsActiveSearch;

            if (IsActiveSearch)
            {
                if (IsOpenRicercaCatalogo)
                {
                    RicercaCatalogoViewModel.SetCollegamentoEsterno(null);
                }
                else
                {
                    RicercaModel.SetRigaOrdineCollegamentoEsterno(null);
                    RicercaModel.CollegamentiModel.Articolo = RicercaModel.SelectedItem?.RigaOrdine.art;
                    RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                }
            }
            else
            {
                //Setto la riga selezionata a null poichè se è stato chiuso il pannello variazioni di uno stesso articolo (ricerca) 
                //e si aggiunge al carrello e poi si ritorna nel pannello variazioni viene visualizzata ancora la riga con (pz - 15)
                //perchè la riga selezionata rimane quella di prima, cioè un articolo con (pz - 15)
                CarrelloModel.SetRigaOrdineCollegamentoEsterno(null);
                CarrelloModel.CollegamentiModel.Articolo = CarrelloModel.SelectedItem?.RigaOrdine.art;
                CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
            }
        }

        /// <summary>
        /// The rows are collected before CloseVariantiPanel runs, because closing disposes the
        /// panel and sets VariantiPanelViewModel to null. Only rows with a positive quantity are
        /// added. For example, quantities 0, 3 and 1 add two rows.
        /// </summary>
        private void ConfirmVariantiPanel()
        {
            var righe = VariantiPanelViewModel.VariantiCompleteCollection.Where(i => i.RigaOrdine.QuantitaImputata > 0)
                                                                                     .Select(i => i.RigaOrdine)
                                                                                     .ToList();
            RicercaModel.AddListaRigheAlCarrello(righe);
            CloseVariantiPanel();
            RicercaModel.RefreshPannelloDopoAggiuntaCarrello();
            // After a catalogue search, the wish list is cleared once the rows are in the cart.
            if (RicercaModel.TipoRicercaArticolo == TipoRicercaArticolo.Catalogo)
            {
                RicercaCatalogoViewModel.Desiderato_ClearDesiderato();
            }
        }
        #endregion
        #endregion
    }
}

/*
 * Controls which panels of the order-entry screen are shown and active, and passes changes in the
 * search and cart models on to this view model's bindings. Tab changes go through SetTabAttivo,
 * which sets the header, search and cart flags together and then re-raises the properties that the
 * bars derive from them. When a note or delivery-date switch is turned on, it opens its editing
 * popup. When it is turned off, the header values are cleared or restored and saved with
 * GestioneDocumento.UpdateTestataOrdine. The PropertyChanged handlers on RicercaModel and
 * CarrelloModel pass selection, count and filter changes on as notifications for this view model's
 * own properties. Work for other pages is requested through MessagingCenter keys that end in
 * FunctionId, so only listeners registered with the same FunctionId receive it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.ChiusuraDocumento;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel
    {
        public Command ContattaSviluppatoreCommand { get; set; }

        public string FullScreenFocusTarget { get; set; }

        public int IndiceNuovaRigaInFullScreenFocus { get; set; }

        /// <summary>
        /// Switching the search type is allowed only while no taglia-colore search model, old
        /// TC/promo search panel or alternativi/accessori model exists, so a search panel that is
        /// already open can't be swapped out from under the user.
        /// </summary>
        private bool CanExecuteChangeSearchType => TagliaColoreRicercaModel == null && OldPanelTCePromoRicerca == null && AlternativiAccessoriModel == null;

        /// <summary>
        /// Reading gives the panel's open state. Writing false closes the panel through its model's
        /// CloseCommand. Writing true does nothing, so this can only close the panel.
        /// </summary>
        private bool IsOpenAlternativiAccessori
        {
            get => IsOpenPanelAlternativiAccessori;
            set { if (!value) AlternativiAccessoriModel?.CloseCommand?.Execute(null); }
        }

        /// <summary>
        /// True when either the search or the cart taglia-colore panel is open. Writing false
        /// closes both, and the null-conditional calls skip any model that doesn't exist. Writing
        /// true has no effect.
        /// </summary>
        private bool IsOpenTagliaColore
        {
            get => IsOpenPanelRicercaTagliaColore || IsOpenPanelCarrelloTagliaColore;
            set
            {
                if (value) return;
                TagliaColoreRicercaModel?.CloseCommand?.Execute(null);
                TagliaColoreCarrelloModel?.CloseCommand?.Execute(null);
            }
        }

        /// <summary>
        /// Sets all three tab flags in one call so that exactly the requested combination is
        /// active. It then refreshes the values derived from them. For example, the sort icon is
        /// visible only on the search tab and only when the search model allows article sorting.
        /// </summary>
        private void SetTabAttivo(bool header, bool search, bool cart)
        {
            IsActiveHeader = header;
            IsActiveSearch = search;
            IsActiveCart = cart;
            IsOpenRight = IsOpenRight;
            IsIconaOrdinamentoVisibile = IsActiveSearch && RicercaModel.IsEnabledOrdinamentoArticoli;
            RaisePropertyChanged(nameof(HideLateralPanel));
            RaisePropertyChanged(nameof(IsActiveChiamataWebBottomBar));
        }

        private void ShowHeaderPanel() => SetTabAttivo(true, false, false);

        private void ShowSearchPanel() => SetTabAttivo(false, true, false);

        /// <summary>
        /// idRiga comes in as an object from command parameters. The "as string" cast turns any
        /// non-string value, including null, into null before the cart graphics are loaded.
        /// </summary>
        private void ShowCartPanel(object idRiga)
        {
            SetTabAttivo(false, false, true);
            CarrelloModel.LoadDatiGraficiCarrello(idRiga as string);
        }

        /// <summary>
        /// Makes sure the search tab is active before the left panel is toggled, so the search-type
        /// choices always open over the search results.
        /// </summary>
        private void ChangeSearchTypePanel()
        {
            if (!IsActiveSearch)
                ShowSearchPanel();
            IsOpenLeft = !IsOpenLeft;
        }

        private void CloseSettingsAndLinks()
        {
            IsOpenLeft = false;
            IsOpenRight = false;
        }

        private void CloseFiltroVisibilitaArticoli()
        {
            if (CarrelloModel.IsVisibileFiltro)
                CarrelloModel.IsVisibileFiltro = false;
        }

        /// <summary>
        /// Flips the full-screen state and always closes both side panels, so neither stays open
        /// over the enlarged view.
        /// </summary>
        private void ShowFullScreenPanel()
        {
            HideTopBottomBar = !HideTopBottomBar;
            CloseSettingsAndLinks();
        }

        /// <summary>
        /// The carrellino and preferiti-ricerca views are mutually exclusive; each Show method here
        /// sets one flag and clears its partner.
        /// </summary>
        private void ShowCarrellinoPanel()
        {
            IsActiveCarrellino = true;
            IsActivePreferitiRicerca = false;
        }

        private void ShowPreferitiRicercaPanel()
        {
            IsActiveCarrellino = false;
            IsActivePreferitiRicerca = true;
        }

        private void ShowNoteCarrelloPanel()
        {
            IsActiveNoteCarrello = true;
            IsActivePreferitiCarrello = false;
        }

        private void ShowPreferitiCarrelloPanel()
        {
            IsActiveNoteCarrello = false;
            IsActivePreferitiCarrello = true;
        }

        /// <summary>
        /// Does nothing when no carrellino item is selected. Otherwise it selects the matching cart
        /// row by its IdRiga, converted to a string.
        /// </summary>
        private void GoToRigaCarrelloPanel()
        {
            if (ItemCarrellinoSelected != null)
                SelectRigaCarrelloAndScrollTo(ItemCarrellinoSelected.RigaOrdine.IdRiga.ToString());
        }

        /// <summary>
        /// Syncs the carrellino selection to the row whose IdRiga equals the IdRiga of the cart's
        /// current selection. When the cart has nothing selected, the right-hand side of the
        /// comparison is null.
        /// </summary>
        private void SetSpuntaCarrellinoFromCarrello() =>
            ItemCarrellinoSelected = CarrelloModel.CarrellinoItems.FirstOrDefault(i => i.RigaOrdine.IdRiga == CarrelloModel.SelectedItem?.RigaOrdine.IdRiga);

        private void ManageCheckChiusuraPannelloVarianti(RigaOrdine rigaOrdine)
        {
            if (IsOpenPanelVarianti)
                CloseVariantiPanel();
        }

        private void ManageCheckChiusuraPannelloPromozioni(RigaOrdine rigaOrdine)
        {
            if (IsOpenPanelPromozioni)
                ClosePromozioniPanel(false);
        }

        /// <summary>
        /// The multimedia popup opens only when the carrellino photo view is visible, and it shows
        /// the article of the selected carrellino row.
        /// </summary>
        private void ShowImageSelectedCarrelloPanel()
        {
            if (IsVisibleFotoCarrellino)
                PopUpManager.OpenFileMultimedialePopUp(ItemCarrellinoSelected.RigaOrdine.art);
        }

        /// <summary>
        /// Shared by the three header-note switches. Turning a switch on just runs apriNota.
        /// Turning it off asks for confirmation first. On confirm, svuotaNota clears the header
        /// fields and the header is saved. Both confirm and cancel call RefreshSwitchNote; on
        /// cancel the header is left as it was.
        /// </summary>
        private void SwitchNota(bool isToggled, ICommand apriNota, Action svuotaNota)
        {
            if (isToggled)
            {
                apriNota.Execute(null);
                return;
            }

            AlertPopUpViewModel pop = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.MessaggioEliminazioneNoteInserite"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Annulla"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Conferma"), 250, 400);
            PopUpManager.OpenPopUp(pop);
            // The popup's handlers are attached right after it opens. Each one closes the popup
            // before doing anything else.
            pop.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                svuotaNota();
                GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                RefreshSwitchNote();
            });
            pop.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                RefreshSwitchNote();
            });
        }

        /// <summary>
        /// Clearing the customer-reference note resets three header fields together: the customer
        /// order id goes to 0, and its suffix and NotaDoc go to empty.
        /// </summary>
        private void NotaRiferimentoClienteExecuted() => SwitchNota(IsNotaRifClienteToggled, NotaTestataPopUpCmd, () =>
        {
            TestataOrdine.IdOrdineXCliente = 0;
            TestataOrdine.SuffissoOrdineXcliente = string.Empty;
            TestataOrdine.NotaDoc = string.Empty;
        });

        /// <summary>
        /// The Show variants only reopen the editor while the switch is on. They never change the
        /// header.
        /// </summary>
        private void ShowNotaRiferimentoClienteExecuted()
        {
            if (IsNotaRifClienteToggled)
                NotaTestataPopUpCmd.Execute(null);
        }

        private void NotaInternaExecuted() => SwitchNota(IsNotaInternaToggled, NotaInternaPopUpCmd, () => TestataOrdine.NotaEstesa = string.Empty);

        private void ShowNotaInternaExecuted()
        {
            if (IsNotaInternaToggled)
                NotaInternaPopUpCmd.Execute(null);
        }

        private void NotaEstesaExecuted() => SwitchNota(IsNotaEsternaToggled, NotaEsternaPopUpCmd, () => TestataOrdine.NotaDiTestataXRighe = string.Empty);

        private void ShowNotaEstesaExecuted()
        {
            if (IsNotaEsternaToggled)
                NotaEsternaPopUpCmd.Execute(null);
        }

        /// <summary>
        /// With the switch on, the delivery-date popup opens. With it off, the header date goes
        /// back to DataConsegnaOriginal, which is parsed strictly as day/month/four-digit year with
        /// slashes; any other shape throws FormatException. The header is then saved, and the cart
        /// and label are updated with the same value.
        /// </summary>
        private void DataConsegnaExecuted()
        {
            if (IsDataConsegnaToggled)
            {
                ShowDataConsegnaExecuted();
                return;
            }

            TestataOrdine.DataConsegna = DateTime.ParseExact(DataConsegnaOriginal, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
            CarrelloModel.SetDataConsegnaTestata();
            LabelDataConsegna = DataConsegnaOriginal;
        }

        private void ShowDataConsegnaExecuted()
        {
            // The message carries "Testata" as the row type so the receiver knows the date belongs
            // to the order header and not to a single row. The key ends in FunctionId so only this
            // order's subscriber receives it.
            if (IsDataConsegnaToggled)
                MessagingCenter.Send(new OpenPopUpDataConsegnaMessage { DataConsegna = TestataOrdine.DataConsegna, TipoRigaOrdine = "Testata" }, $"OpenPopUpDataConsegna_{FunctionId}");
        }

        private void NuovoClienteExecuted()
        {
            if (IsNuovoClienteToggled)
                ShowNuovoClienteExecuted();
        }

        private void ShowNuovoClienteExecuted()
        {
            // When the document has no customer ticket, customer selection starts instead of the
            // new-customer form.
            var datiCliente = GestioneDocumento.GetTicketClienteFromDocumento(Ambiente.ambienteCorrente, TestataOrdine);
            if (datiCliente == null)
            {
                SelezioneClienteModelloInChiusura();
                return;
            }

            // IDForm falls back to "SchedaCliente" when empty, and the fallback is stored in the
            // property, so later calls reuse it.
            if (string.IsNullOrEmpty(IDForm))
                IDForm = "SchedaCliente";
            MessagingCenter.Send(new OpenSchedaNuovoCLienteMessage { CampiNuovoCliente = Utility_view.CaricaDettaglioNuovoCliente(datiCliente.IdElaborazione, IDForm), IdElaborazioneNuovoCliente = datiCliente.IdElaborazione }, $"OpenSchedaNuovoCliente_{FunctionId}");
        }

        private void ShowUltimoVendutoXResoExecuted()
        {
            // The last-sold toggle applies only to return orders that have a cart row selected.
            if (IsOrdineDiReso && CarrelloModel.SelectedItem != null)
                ToggleIsVendutoUltimo();
        }

        private bool IsAllowUscitaFromOrdineIfHaveRigheInPreferiti() => true;

        /// <summary>
        /// The checks run in order. First there must be a header and at least one cart row. Next, a
        /// return order must not have any row without additional descriptions. Only then does PDF
        /// generation start, through one of two routes.
        /// </summary>
        private void ShowPDFExecute()
        {
            if (TestataOrdine == null || !CarrelloModel.DatabaseRowCollection.Any())
                return;

            // For example, a return order with three rows, one of which has
            // IsRigaConDescrizioniAggiuntive false, shows the alert and produces no PDF.
            if (IsOrdineDiReso && CarrelloModel.DatabaseRowCollection.Any(i => !i.IsRigaConDescrizioniAggiuntive))
            {
                PopUpManager.OpenAlertPopUp("Attenzione!", "Non è possibile creare il PDF perché sono presenti delle righe di reso senza nota.", "OK", 400, 250);
                return;
            }

            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF)
            {
                // The generator returns a path without an extension, relative to the environment's
                // base directory. ".pdf" is added to it, and the result is combined with that base
                // directory before opening.
                string percorsoPdf = Utility_view.GenerazioneTestataPerPDF(TestataOrdine, false, false, false, false, false, false, false, false, false, false, null, null, IsOrdineDiReso, false, false, false, false);
                AperturaPdfDocumento(System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, percorsoPdf + ".pdf"), true);
                return;
            }

            // The document counts as a photographic offer when its definitive causale matches the
            // configured one. The popup then receives the two opposite flags,
            // !isOffertaFotografica and isOffertaFotografica, so exactly one of them is true.
            bool isOffertaFotografica = GestioneParametri.CausaleDocumentoOffertaFotografica(Ambiente.ambienteCorrente) == TestataOrdine.PkDocDefinitivo.CausaleDocumento;
            var configurazionePDF = new ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel(!isOffertaFotografica, isOffertaFotografica, TestataOrdine.IndirizzoDoc, IsOrdineDiReso, false, false, false, false);
            PopUpManager.OpenPopUp(configurazionePDF);
            configurazionePDF.CloseCommand = new Command(PopUpManager.ClosePopUp);
            configurazionePDF.ConfirmCommand = new Command(() => AperturaPdfOrdineSalvato(TestataOrdine, configurazionePDF));
        }

        /// <summary>
        /// The right top-panel button follows the search selection only while the search tab is
        /// active. The bottom-bar and reset-selection visibility are refreshed whichever tab is
        /// showing.
        /// </summary>
        private void RicercaOrdinatoriModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RicercaModel.SelectedItem))
            {
                if (IsActiveSearch)
                    IsVisibleRightButtonTopPanel = RicercaModel.SelectedItem != null;
                RaisePropertyChanged(nameof(IsActiveChiamataWebBottomBar));
                SetVisibilitaResetSelezione();
            }
        }

        /// <summary>
        /// Routes cart model changes to dependent properties. A change in the count refreshes the
        /// article number, the cart visibility and the PDF button. A change in selection updates
        /// the right button (only on the cart tab) and the reset state. A change in the filter's
        /// visibility refreshes the filter background.
        /// </summary>
        private void CarrelloModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CarrelloModel.TotalCartCount))
            {
                RaisePropertyChanged(nameof(NumberArticoli));
                RaisePropertyChanged(nameof(IsVisibleCart));
                RaisePropertyChanged(nameof(IsActivePdfBottomBar));
            }
            else if (e.PropertyName == nameof(CarrelloModel.SelectedItem))
            {
                if (IsActiveCart)
                    IsVisibleRightButtonTopPanel = CarrelloModel.SelectedItem != null;
                RaisePropertyChanged(nameof(IsActiveChiamataWebBottomBar));
                SetVisibilitaResetSelezione();
            }
            else if (e.PropertyName == nameof(CarrelloModel.IsVisibileFiltro))
            {
                RaisePropertyChanged(nameof(IsVisibleSfontoFiltro));
            }
        }

        private Command<ModelliRiga.RigaOrdineCarrelloViewModel> _cartSizeGridCommand, _cartSizeGridCatalogCommand;

        private EventTrigger _showCartSizeGridTrigger, _showCartSizeGridCatalogTrigger;

        private Page _destRigaCard;

        /// <summary>
        /// Resolves to whatever page is the application's main page at the moment it is read.
        /// </summary>
        private Page BackPage => Application.Current.MainPage;

        public bool IsMinimumSizeGridRicercaRow { get; set; }

        /// <summary>
        /// Raising PropertyChanged for the whole child model makes bindings that depend on it
        /// re-read it, which is how both height refreshes are triggered.
        /// </summary>
        private void SetHeightRicercaModelXPAndamento() => RaisePropertyChanged(nameof(RicercaModel));

        private void SetHeightCartModelXPAndamento() => RaisePropertyChanged(nameof(CarrelloModel));

        private void RefreshSwitchRicalcolaPrezzi() => TestataModel.RaisePropertyChanged(nameof(TestataModel.LabelHeaderContratti));

        private void RefreshSwitchSocket() => TestataModel.RaisePropertyChanged(nameof(TestataModel.Indirizzo));

        public Command RicercaRestartCommand { get; set; }
        public Command RicercaLanciaCommand { get; set; }
        public Command UscitaTastiDigitaliPromoCommand { get; set; }
        public Command UscitaCommand { get; set; }
        public Command FullScreenSearchCommand { get; set; }
        public Command FullScreenCartCommand { get; set; }
        public Command FullScreenDetailCommand { get; set; }
        public Command AllClick_Search { get; set; }
        public Command FaviteClick_Search { get; set; }
        public Command FilterClick_Search { get; set; }
        public Command NewsClick_Search { get; set; }
        public Command RandomClick_Search { get; set; }
        public Command ShowCatalogoRicerca { get; set; }
        public Command ShowCatalogoCarrello { get; set; }
        public Command TempiCommand { get; set; }
        public Command CloseSearchCommand { get; set; }
        public Command CloseCartCommand { get; set; }
        public Command OpenTipoRicercaCommand { get; set; }
        public Command CartelloClienteCommand { get; set; }
        public Command AlertScontiCommand { get; set; }
        public Command PrintCommand { get; set; }
        public Command PhotoCommmand { get; set; }
        public Command AccessoriGenericiCommand { get; set; }
        public Command SummaryCommand { get; set; }
        public Command UltimiVenutiCommand { get; set; }
        public Command TornaIndietroChiamataWebCommand { get; set; }
        public Command RechiamaCatalogo { get; set; }
        public Command RicercaCatalogoClosedCommand { get; set; }
        public bool IsInRicercaCatalogo { get; set; }

        private void OpenCatalogoCarrello() => RicercaCatalogoViewModel?.ShowCarrello?.Execute(null);

        /// <summary>
        /// Closing search moves to the cart tab with no row to focus. Closing the cart moves to the
        /// search tab. In both cases the top and bottom bars are hidden or shown according to
        /// isFullScreen.
        /// </summary>
        private void CloseSearch(bool isFullScreen)
        {
            HideTopBottomBar = isFullScreen;
            ShowCartPanel(null);
        }

        private void CloseCart(bool isFullScreen)
        {
            HideTopBottomBar = isFullScreen;
            ShowSearchPanel();
        }

        private void OpenCartelloCliente() => CarrelloModel.IsTopPanelContattoClienteVisible = true;

        private void ShowAlertSconti() => PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("CarrelloArticoli.Attenzione"), TranslateHelper.GetLabel("CarrelloArticoli.MessaggioScontiBloccatiPerPromoInserita"), TranslateHelper.GetLabel("CarrelloArticoli.Ok"), 400, 250);

        private void ShowPdfToggle() => RaisePropertyChanged(nameof(IsActivePdfBottomBar));

        private void ShowFotoToggle() => RaisePropertyChanged(nameof(IsVisibleFotoCarrellino));

        private void SetCommandBarForLuceneSearch() => IsIconaOrdinamentoVisibile = IsActiveSearch && RicercaModel.IsEnabledOrdinamentoArticoli;

        private bool IsAskToCloseAfterAddRiga { get; set; }

        /// <summary>
        /// Totals are not computed here. Their recalculation is requested through a message keyed
        /// with FunctionId.
        /// </summary>
        private void Calcolo_TotaliDocumento(bool aggiornaVista = true) => MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");

        private string LabelHeaderContratti { get; set; }

        private System.Collections.Generic.List<ModelliRiga.RigaOrdineCarrelloViewModel> NewCartItemsForRemove { get; } = new System.Collections.Generic.List<ModelliRiga.RigaOrdineCarrelloViewModel>();

        private void LoadTestataOrdine() => TestataOrdine = TestataModel.TestataOrdine;

        private void LoadConfigurazioneStampePDF(string codiceCliente) => RaisePropertyChanged(nameof(IsActivePdfBottomBar));

        /// <summary>
        /// Both background loads send the same reload message, so reloading customer information
        /// and reloading delivery data lead to the same refresh of the document information.
        /// </summary>
        private void CaricaInformazioniClienteInBackground(object sender) => MessagingCenter.Send(string.Empty, $"ReloadInfoDocumento_{FunctionId}");

        private void CaricaDatiDaConsegnareInBackground(object sender) => MessagingCenter.Send(string.Empty, $"ReloadInfoDocumento_{FunctionId}");

        private void LoadGridOrdiniPromozioni() => CarrelloModel.CaricaDatiDatabase();

        /// <summary>
        /// Selects the search result whose article has the same CodiceInterno as the given article.
        /// When none matches, the selection is set to null.
        /// </summary>
        private void SelectedArticoloRicercaTagliaColore(Articolo articolo) => RicercaModel.SelectedItem = RicercaModel.ListResult.FirstOrDefault(r => r.RigaOrdine.art.CodiceInterno == articolo.CodiceInterno);

        /// <summary>
        /// Only opening the RicercaTagliaColore panel does anything. It builds a new taglia-colore
        /// model from the current search selection and from every row in the search results, so a
        /// search row must be selected.
        /// </summary>
        private void GestioneCassaPanel(Utility.CassaPanels panel, bool isOpen)
        {
            if (panel == Utility.CassaPanels.RicercaTagliaColore && isOpen)
                TagliaColoreRicercaModel = new TagliaColore.NuovoGestioneTagliaColoreEPromozioniViewModel(TestataOrdine, RicercaModel.SelectedItem.RigaOrdine, RicercaModel.ListResult.Select(r => r.RigaOrdine).ToList(), true, false, false, FunctionId);
        }

        /// <summary>
        /// The row is deleted by its processing id, progressive number and row id. The cart is
        /// reloaded only when requested, so a caller can delete several rows and reload once at the
        /// end.
        /// </summary>
        private void RemoveRigaOrdineCarrello(RigaOrdine rigaOrdine, bool isRicaricaCarrello)
        {
            GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, rigaOrdine.IDElaborazione, rigaOrdine.ProgressivoElaborazione, rigaOrdine.IdRiga);
            if (isRicaricaCarrello)
                CarrelloModel.CaricaDatiDatabase();
        }

        /// <summary>
        /// After the default rows are saved, the cart is always reloaded from the database to show
        /// what was stored.
        /// </summary>
        private void Instance_SalvaRigheOrdine_Default(object sender, bool isAggiornaTotali)
        {
            GestioneDocumento.SalvaRigheOrdine_Default(Ambiente.ambienteCorrente, TestataOrdine, null, isAggiornaTotali);
            CarrelloModel.CaricaDatiDatabase();
        }

        /// <summary>
        /// Returns false when the message has no article model. Otherwise it adds the model to the
        /// search results, passes it to the third level without extra options and returns true.
        /// Null is never returned here.
        /// </summary>
        private bool? RicercaArticolo_SecondoLivello(MessageResult results)
        {
            if (results.DatiArticoloModel == null)
                return false;
            RicercaModel.ListResult.Add(results.DatiArticoloModel);
            RicercaArticolo_TerzoLivello(results, false, null);
            return true;
        }

        private void SelectedRigheOrdineInPromozione_SecondoLivello(System.Collections.Generic.List<RigaOrdine> righeOrdine, TestataPromozioneRidotta selectedPromozione, string idPromozione, Promozioni.PromozioniView promozioniView)
        {
            // An explicit idPromozione takes precedence. When it is null, the code of the selected
            // promotion is written to every row instead.
            righeOrdine.ForEach(r => r.CodicePromozione = idPromozione ?? selectedPromozione.CodicePromozione);
            // Totals are recalculated only when the rows are saved successfully.
            if (GestioneDocumento.SalvaRigheOrdineDaCarrello(Ambiente.ambienteCorrente, TestataOrdine, false, righeOrdine, null, true))
                Calcolo_TotaliDocumento();
        }

        private void LoadPromozioneTestataOrdine() => CarrelloModel.RicaricaListaPerCambioPromozione();
    }
}

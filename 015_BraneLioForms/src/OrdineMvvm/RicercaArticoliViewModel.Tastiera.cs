/*
 * Handles quantity entry, keyboard choice and search settings for the article search screen, and
 * routes the choices made in popups back into its own state. Quantity edits go through the
 * document quantity check, which decides whether the row is updated and repriced and which alert,
 * if any, is shown. The keyboard type and the order settings are read from stored settings and
 * saved back through GestioneUtility, and the Tastiera setter also refreshes the bound
 * TipoKeyboard. Actions that replace the result list first ask the user to confirm when quantities
 * are still waiting to go into the cart. The dependent properties are then raised so bindings
 * reread them.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using BraneLio.Forms.PopUpMvvm;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Validates a new quantity for a row and applies it only for the outcomes that accept it.
        /// Only QuantitaConDecimali returns early with no alert. Every case that breaks, and the
        /// default, reaches the alert at the end, and the default shows it with empty title and
        /// message.
        /// </summary>
        private void ModificaQuantita(RigaOrdine rigaOrdine, decimal nuovaQuantita)
        {
            // Both strings start empty so every path reaches the alert with a defined value, even
            // when a case sets neither.
            string title = string.Empty;
            string message = string.Empty;
            // The check gets the current environment, the order header, the row and the proposed
            // quantity, and the last argument is passed as null. The outcome alone picks the
            // branch.
            switch (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine, nuovaQuantita, null))
            {
                case ControlloQuantitaInseritaReturnValues.QuantitaConDecimali:
                    // Accepted without warning: the quantity is stored and the row is repriced
                    // before the selected row view model reloads its price and drawing visibility,
                    // so those reloads read the new values.
                    rigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);

                    (SelectedItem as ModelliRiga.RigaOrdineViewModelBase).LoadPrezzaturaRigaOrdine();
                    (SelectedItem as ModelliRiga.RigaOrdineViewModelBase).LoadVisibilitaDisegnoGrafico();

                    // Refreshes the add-to-cart button binding, since its state depends on the
                    // quantities now held by the rows.
                    RefreshBindingPulsanteAggiungiCarrello();
                    return;

                case ControlloQuantitaInseritaReturnValues.ErroreArticoloBloccatoInVendita:
                    // This outcome still applies the quantity and repricing exactly like the
                    // accepted case, and then also sets an alert.
                    rigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);

                    (SelectedItem as ModelliRiga.RigaOrdineViewModelBase).LoadPrezzaturaRigaOrdine();
                    (SelectedItem as ModelliRiga.RigaOrdineViewModelBase).LoadVisibilitaDisegnoGrafico();

                    RefreshBindingPulsanteAggiungiCarrello();
                    // The alert text for this outcome is the over-availability message, not a
                    // blocked-in-sale message.
                    title = TranslateHelper.GetLabel("RicercaArticoli.Attenzione");
                    message = TranslateHelper.GetLabel("RicercaArticoli.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                // Here the quantity is not stored: the row keeps its previous QuantitaImputata and
                // only the alert is prepared.
                case ControlloQuantitaInseritaReturnValues.ErroreMinimoVendibileNonRaggiunto:
                    title = TranslateHelper.GetLabel("RicercaArticoli.Attenzione");
                    message = TranslateHelper.GetLabel("RicercaArticoli.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                // A warning that still accepts the quantity: the title and message are set first,
                // then the row is updated and repriced, and the alert opens after the switch.
                case ControlloQuantitaInseritaReturnValues.WarningArticoloBloccatoInVendita:
                    title = TranslateHelper.GetLabel("RicercaArticoli.Attenzione");
                    message = TranslateHelper.GetLabel("RicercaArticoli.LArticoloPuoEssereInseritoMaRitarderaLaSpedizioneDellInteroOrdine");
                    rigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);

                    (SelectedItem as ModelliRiga.RigaOrdineViewModelBase).LoadPrezzaturaRigaOrdine();
                    (SelectedItem as ModelliRiga.RigaOrdineViewModelBase).LoadVisibilitaDisegnoGrafico();

                    RefreshBindingPulsanteAggiungiCarrello();
                    break;

                // From here on, each warning or error case only prepares alert text and leaves the
                // row's quantity and price unchanged.
                case ControlloQuantitaInseritaReturnValues.WarningArticoloInEsaurimento:
                    title = TranslateHelper.GetLabel("RicercaArticoli.ArticoloInEsaurimentoscorta");
                    message = TranslateHelper.GetLabel("RicercaArticoli.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ErroreVendutoSottoScortaInPromo:
                    title = TranslateHelper.GetLabel("RicercaArticoli.Attenzione");
                    message = TranslateHelper.GetLabel("RicercaArticoli.LaPromoSelPresentaAnomalie");
                    break;

                case ControlloQuantitaInseritaReturnValues.WarningArticoloInEsaurimentoArticoloMadre:
                    title = TranslateHelper.GetLabel("RicercaArticoli.ArticoloInEsaurimentoScorta");
                    message = TranslateHelper.GetLabel("RicercaArticoli.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.WarningArticoloNuovoArticoloMadre:
                    title = TranslateHelper.GetLabel("RicercaArticoli.ArticoloNuovo");
                    message = TranslateHelper.GetLabel("RicercaArticoli.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.WarningArticoloOutlet:
                    title = TranslateHelper.GetLabel("RicercaArticoli.ArticoloOutlet");
                    message = TranslateHelper.GetLabel("RicercaArticoli.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.WarningArticoloStagionale:
                    title = TranslateHelper.GetLabel("RicercaArticoli.ArticoloStagionale");
                    message = TranslateHelper.GetLabel("RicercaArticoli.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.WarningArticoloSuPrenotazione:
                    title = TranslateHelper.GetLabel("RicercaArticoli.ArticoloSuPrenotazione");
                    message = TranslateHelper.GetLabel("RicercaArticoli.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                case ControlloQuantitaInseritaReturnValues.ErroreRaggiuntoMaxVendibile:
                    title = TranslateHelper.GetLabel("RicercaArticoli.Attenzione");
                    message = TranslateHelper.GetLabel("RicercaArticoli.QuantitaInseritaMaggioreDellaDisponibilita");
                    break;

                // Unlike the other cases, this title and message are literal Italian strings and
                // do not go through TranslateHelper.
                case ControlloQuantitaInseritaReturnValues.ErroreIvaInAssenteInAnagrafica:
                    title = "Attenzione! Impossibile Inserire Nel Carrello";
                    message = $"L'IVA associata all'articolo non è presente in anagrafica";
                    break;
                default:
                    break;
            }

            // Opens a 400 by 250 alert with a single Ok button for every case that broke out of
            // the switch.
            PopUpManager.OpenAlertPopUp(title, message, TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
        }

        /// <summary>
        /// Loading state of the result panel. The setter raises the change on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public StatePanel StatoPannello
        {
            get => _statoPannello;
            set
            {
                _statoPannello = value;
                RaisePropertyChanged(nameof(StatoPannello));
            }
        }
        public Command ChangeKeyboardCommand { get; set; }

        /// <summary>
        /// Keyboard choice for the search field. Raising TipoKeyboard as well is needed, because
        /// that property is computed from this one and has no change notification of its own.
        /// </summary>
        public TipoTastiera Tastiera
        {
            get => _tastiera;
            set
            {
                _tastiera = value;
                RaisePropertyChanged(nameof(Tastiera));
                RaisePropertyChanged(nameof(TipoKeyboard));
            }
        }

        /// <summary>
        /// Maps the choice to a Xamarin keyboard by comparing enum names as strings. Numerica gives
        /// Keyboard.Numeric, and every other value, Alfanumerica included, gives Keyboard.Plain.
        /// </summary>
        public Keyboard TipoKeyboard
        {
            get
            {
                if (Tastiera.ToString() == TipoTastiera.Numerica.ToString())
                {
                    return Keyboard.Numeric;
                }
                else
                {
                    return Keyboard.Plain;
                }

            }
        }

        /// <summary>
        /// Lets the user pick the search keyboard from a list popup, then saves the choice and
        /// applies it.
        /// </summary>
        private void ChangeKeyboard()
        {
            // The list codes are the enum names, so they can be matched against the stored setting
            // and parsed back into TipoTastiera.
            var collection = new List<CoppiaValori>
            {
                new CoppiaValori(TipoTastiera.Numerica.ToString(), TranslateHelper.GetLabel("RicercaArticoli.TastieraNumerica")),
                new CoppiaValori(TipoTastiera.Alfanumerica.ToString(), TranslateHelper.GetLabel("RicercaArticoli.TastieraAlfanumerica"))
            };
            // Preselects the entry whose code equals the value stored for the "FiltroArticolo"
            // field. If no entry matches, Find returns null and the popup opens with no default
            // item.
            var itemDefault = collection.Find(e => e.Codice == GestioneUtility.GetTastieraFromField_RicercaEstesaArticolo(Ambiente.ambienteCorrente, "FiltroArticolo"));
            var listaGenericaPopUp = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Tastiera"), collection, itemDefault, 450, 500);
            PopUpManager.OpenPopUp(listaGenericaPopUp);
            // The close and confirm commands are assigned to the popup view model after it has
            // been opened.
            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                // With no selected item, the choice falls back to Alfanumerica rather than keeping
                // the current keyboard.
                TipoTastiera valoreInserito = TipoTastiera.Alfanumerica;
                if (listaGenericaPopUp.ItemSelezionato != null)
                {
                    valoreInserito = GestioneUtility.GetTastieraFromString_RicercaEstesaArticolo(listaGenericaPopUp.ItemSelezionato.Codice);
                }

                // Saves the keyboard for the "FiltroArticolo" field together with the INIZIA
                // string criterion, so the next SetDefaultTipoTastiera call reads this choice.
                GestioneUtility.SaveCambioTipoTastieraOrCriterioXRicercaArticolo(Ambiente.ambienteCorrente, "FiltroArticolo", TipoRicercaStringa.INIZIA, valoreInserito);

                // Assigning through the property raises both Tastiera and TipoKeyboard, so the
                // entry's keyboard changes right away. Clearing afterwards empties the search
                // started with the old keyboard. The null-conditional call skips the clear when
                // Clear is not set.
                Tastiera = valoreInserito;
                Clear?.Execute(null);
            });
        }

        /// <summary>
        /// Loads the saved keyboard for "FiltroArticolo" and applies it through the property
        /// setter, so the bound keyboard is notified too.
        /// </summary>
        private void SetDefaultTipoTastiera()
        {
            var valore = GestioneUtility.GetTastieraFromField_RicercaEstesaArticolo(Ambiente.ambienteCorrente, "FiltroArticolo");
            Tastiera = GestioneUtility.GetTastieraFromString_RicercaEstesaArticolo(valore);
        }

        public bool IsDefaultTab { get; set; }

        /// <summary>
        /// Stores the row for an external link and copies its article into CollegamentiModel. A
        /// null row sets the article to null instead of throwing.
        /// </summary>
        public void SetRigaOrdineCollegamentoEsterno(RigaOrdine rigaOrdine)
        {
            RigaOrdineSelezionataXCollegamento = rigaOrdine;
            CollegamentiModel.Articolo = rigaOrdine?.art;
        }

        /// <summary>
        /// Reloads every order setting flag from the environment and then resets the active search
        /// UI. A flag is true only when its stored code equals exactly "1".
        /// </summary>
        public void SetParemetriImpostazioniOrdine()
        {
            // The public properties here raise their own change notifications, while the private
            // fields are assigned with no notification.
            IsAbilitataRicercaVeloceConFiltroTreCampi = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsAbilitataRicercaVeloceConFiltroTreCampi)) == "1";
            _isActiveTastieraAlfanumericaFiltroIniziaVeloce = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveTastieraAlfanumericaFiltroIniziaVeloce)) == "1";
            _isActiveTastieraAlfanumericaFiltroContieneVeloce = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveTastieraAlfanumericaFiltroContieneVeloce)) == "1";
            IsPuliziaAggiuntaCarrello = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.AbilitataPuliziaAggiunta)) == "1";
            AbilitataRicercaXUltimiOrdini = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.AbilitataRicercaOrdiniCliente)) == "1";
            // These three flags need _isAbilitataVisualizzazioneUnitaDiPrezzo to be set before
            // this method runs. When it is false, && skips the settings lookup and the flag stays
            // false.
            _isActiveUnitaDiPrezzo = _isAbilitataVisualizzazioneUnitaDiPrezzo && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsVisualizzaUnitaDiPrezzo)) == "1";
            _isVisualizzaLordo = _isAbilitataVisualizzazioneUnitaDiPrezzo && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsVisualizzaPrezzoLordoXUnitaPrezzo)) == "1";
            _isVisualizzaNetto = _isAbilitataVisualizzazioneUnitaDiPrezzo && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsVisualizzaPrezzoNettoXUnitaPrezzo)) == "1";
            _isActiveListingConPadriVarianti = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveListingConPadriVarianti)) == "1";
            IsActiveOrdinamentoPesato = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveOrdinamentoPesato)) == "1";
            // Synonym search needs both the order setting and the environment-level permission.
            _isActiveRicercaSinonimi = (GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaSinonimi)) == "1")
                && GestioneParametri.IsAbilitatoUtilizzoRicercaXSinonimi(Ambiente.ambienteCorrente);
            _isActiveRicercheAlternative = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaAlternativa)) == "1";
            _isAggiuntaImballoMinimo = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.AbilitatoImballoMinimo)) == "1";
            // Automatic add depends on the minimum-pack flag assigned on the line above, so these
            // two assignments must stay in this order.
            _isAggiuntaAutomatica = _isAggiuntaImballoMinimo && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.AbilitatoAggiuntaAutomatica)) == "1";
            // Search by type and search by group are gated on opposite values of
            // IsAbilitataRicercaLuceneGerarchica, so at most one of the two can be true.
            _isActiveRicercaLucentiXTipologia = !Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXTipologia)) == "1";
            _isActiveRicercaLucentiXGruppo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXGruppo)) == "1";
            _isActiveRicercaLucentiXCT = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXCT)) == "1";
            _isActiveRicercaLucentiXBarcode = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXBarcode)) == "1";
            _isActiveRicercaLucentiXCodiceFornitore = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXCodiceFornitore)) == "1";
            _isActiveRicercaLucentiXDescrizione = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXDescrizione)) == "1";
            // When filter management for indexed fields is off, this field and the next six
            // default to true without reading their settings. When it is on, each one follows its
            // own "1" setting.
            _isActiveRicercaLucentiXDescrizioniAggiuntive = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXDescrizioniAggiuntive)) == "1" : true;
            _isActiveRicercaLucentiXTitleFrontend = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXTitleFrontend)) == "1" : true;
            _isActiveRicercaLucentiXShortDescription = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXShortDescription)) == "1" : true;
            _isActiveRicercaLucentiXLongDescription = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXLongDescription)) == "1" : true;
            _isActiveRicercaLucentiXSynonymous = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXSynonymous)) == "1" : true;
            _isActiveRicercaLucentiXModel = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXModel)) == "1" : true;
            _isActiveRicercaLucentiXBrand = GestioneParametri.IsAbilitataGestioneFiltriCampiRicercaIndicizzata(Ambiente.ambienteCorrente) ? GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsActiveRicercaLucentiXBrand)) == "1" : true;
            _isVisibleArticoliNonAssociati = GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsVisibleArticoliNonAssociati)) == "1";
            // Long-code visibility needs both the environment permission and the order setting.
            _isVisibleCodiceLungo = GestioneParametri.IsAbilitataVisualizzazioneCodiceLungo(Ambiente.ambienteCorrente) && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.IsVisibleCodiceLungo)) == "1";
            // Both promo flags need _isAbilitataGestionePromozioni to be set before this method
            // runs.
            _isAperturaPromoDiretta = _isAbilitataGestionePromozioni && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.AbilitatoPromo)) == "1";
            _isAggiuntaPromoDiretta = _isAbilitataGestionePromozioni && GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, nameof(Login.BraneLio.Ambiente.ambienteCorrente.ParametriAmbiente.AggiuntaAutomaticaPromo)) == "1";

            // The keyboard criteria properties are raised explicitly because they depend on the
            // private keyboard fields set above, which have no notification of their own.
            RaisePropertyChanged(nameof(KeyboardInizia_SearchCriteria));
            RaisePropertyChanged(nameof(KeyboardContiene_SearchCriteria));

            // Resets the search matching the current mode, so results built with the old settings
            // do not remain. Modes not listed here are left untouched.
            if (TipoRicercaArticolo == TipoRicercaArticolo.RicercaEstesa)
            {
                // In extended search, the indexed variant has its own clear routine and the
                // standard variant uses the Clear command.
                if (IsActiveRicercaIndicizzata)
                {
                    ClearVeloceIndicizzata();
                }
                else
                {
                    Clear?.Execute(null);
                }
            }
            else if (TipoRicercaArticolo == TipoRicercaArticolo.RicercaEstesaCatalogoProprio)
            {
                // Shows the extended search panel, then broadcasts a reset keyed by ConversationId
                // so only the views subscribed for this conversation clear their fields.
                ShowRicercaEstesa.Execute(null);
                MessagingCenter.Send(string.Empty, $"ResetAllFieldRicercaEstesa_{ConversationId}");
            }
            else if (TipoRicercaArticolo == TipoRicercaArticolo.RicercaLucene)
            {
                ShowRicercaEstesa.Execute(null);
                MessagingCenter.Send(string.Empty, $"ResetAllFieldRicercaLucene_{ConversationId}");
            }
        }

        public Command AddRicercaXUltimiOrdiniCommand { get; private set; }
        public Command RemoveRicercaXUltimiOrdiniCommand { get; private set; }

        /// <summary>
        /// Order-history search switch. The setter raises only IsVisibleUltimoOrdinatoVeloce, the
        /// value the bindings depend on.
        /// </summary>
        public bool AbilitataRicercaXUltimiOrdini
        {
            get => _abilitataRicercaXUltimiOrdini;
            set
            {
                _abilitataRicercaXUltimiOrdini = value;
                RaisePropertyChanged(nameof(IsVisibleUltimoOrdinatoVeloce));
            }
        }
        /// <summary>
        /// Shown only when the feature is on and the order customer is not the default customer. It
        /// reads TestataOrdine.ClienteDoc.Codice, so the header and its customer must be set before
        /// this binding is evaluated.
        /// </summary>
        public bool IsVisibleUltimoOrdinatoVeloce => AbilitataRicercaXUltimiOrdini && !GestioneSoggetto.IsClienteDiDefault(TestataOrdine.ClienteDoc.Codice);

        /// <summary>
        /// New-customer entry is shown only when order history is hidden, the environment allows
        /// choosing a new customer, and more than one customer form model per country exists.
        /// </summary>
        public bool IsVisibileNuovoCliente => !IsVisibleUltimoOrdinatoVeloce && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSceltaNuovoCliente
    && GestioneSoggetto.GetInfoFormClienteModelloXNazioni(Ambiente.ambienteCorrente).Count() > 1;

        /// <summary>
        /// Marks that the list shows order-history results. The setter also raises
        /// IsEnabledOrdinamentoArticoli, which depends on this flag.
        /// </summary>
        public bool IsRicercaXUltimiOrdini
        {
            get => _isRicercaXUltimiOrdini;
            set
            {
                _isRicercaXUltimiOrdini = value;
                RaisePropertyChanged(nameof(IsRicercaXUltimiOrdini));
                RaisePropertyChanged(nameof(IsEnabledOrdinamentoArticoli));
            }
        }

        /// <summary>
        /// These two labels use MvvmLight's Set, which raises the change only when the value
        /// actually differs.
        /// </summary>
        public string LabelCodiceRicercaXUltimiOrdini
        {
            get => _labelCodiceRicercaXUltimiOrdini;
            set => Set(ref _labelCodiceRicercaXUltimiOrdini, value);
        }
        public string LabelDescrizioneRicercaXUltimiOrdini
        {
            get => _labelDescrizioneRicercaXUltimiOrdini;
            set => Set(ref _labelDescrizioneRicercaXUltimiOrdini, value);
        }
        /// <summary>
        /// This label is raised on every assignment, even when the value is unchanged.
        /// </summary>
        public string LabelRiferimentoUltimiOrdini
        {
            get => _labelRiferimentoUltimiOrdini;
            set
            {
                _labelRiferimentoUltimiOrdini = value;
                RaisePropertyChanged(nameof(LabelRiferimentoUltimiOrdini));
            }
        }

        /// <summary>
        /// Switches the list to order-history search. When rows have quantities not yet in the cart
        /// and the cleanup check is not skipped, the user must confirm first, because loading new
        /// results discards those quantities. Cancel only closes the popup and changes nothing.
        /// </summary>
        private void AddRicercaXUltimiOrdini()
        {
            if (IsVisibleAddCarrello && !IsSaltaControlloPulizia)
            {
                var bodyString = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" +
                                 TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");

                var popUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), bodyString, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), height: 250, width: 400);
                PopUpManager.OpenPopUp(popUp);
                popUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                popUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    RicercaXUltimiOrdiniCommandMethod();
                });
            }
            else
            {
                RicercaXUltimiOrdiniCommandMethod();
            }
        }

        /// <summary>
        /// Leaves order-history mode: clears the flag and the reference label, then empties the
        /// results with the clear matching the search engine in use.
        /// </summary>
        private void RemoveRicercaXUltimiOrdini()
        {
            IsRicercaXUltimiOrdini = false;
            LabelRiferimentoUltimiOrdini = string.Empty;
            if (IsActiveRicercaIndicizzata)
            {
                ClearVeloceIndicizzata();
            }
            else
            {
                Clear?.Execute(null);
            }
        }

        public Command NuovoArticoloCommand { get; private set; }

        public bool IsAbilitatoNuovoArticolo
        {
            get => _isAbilitatoNuovoArticolo;
            set
            {
                _isAbilitatoNuovoArticolo = value;
                RaisePropertyChanged(nameof(IsAbilitatoNuovoArticolo));
            }
        }

        /// <summary>
        /// Opens the new-article popup with no starting values and a zero quantity. On confirm it
        /// builds an article from the typed code and description and loads it as if it came from a
        /// barcode scan.
        /// </summary>
        private void AddNuovoArticolo()
        {
            var nuovoArticoloPopUp = new NuovoArticoloPopUpViewModel(null, decimal.Zero, null, 550, 550);
            PopUpManager.OpenPopUp(nuovoArticoloPopUp);
            nuovoArticoloPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            nuovoArticoloPopUp.ConfirmCommand = new Command(async () =>
            {
                    PopUpManager.ClosePopUp();
                // The loading popup opened here is closed at the start of LoadArticoliFromBarcode,
                // so every path through that method removes it.
                PopUpManager.OpenPopUpCaricamento(TranslateHelper.GetLabel("LoadingPopUp.Sync.PleaseWait"));
                // The short delay gives the loading popup time to render before LoadArticoliFromBarcode runs
                // on the UI thread.
                await Task.Delay(80);

                // The article built here carries only the code and the description taken from the
                // popup.
                Articolo articolo = new Articolo()
                    {Codice = nuovoArticoloPopUp.LabelCodice, Descrizione = nuovoArticoloPopUp.LabelDescrizione};
                
                LoadArticoliFromBarcode(new List<Articolo> { articolo });
            });
        }

        /// <summary>
        /// Loads scanned or created articles into the list. The caller's loading popup is closed
        /// first so a confirmation popup does not open underneath it. The confirmation appears only
        /// when pending quantities would be lost.
        /// </summary>
        private void LoadArticoliFromBarcode(List<Articolo> articoliCollection)
        {
            PopUpManager.ClosePopUpCaricamento();
            if (IsVisibleAddCarrello && !this.IsSaltaControlloPulizia)
            {

                var bodyString = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" +
                   TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");


                var popUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), bodyString, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), height: 250, width: 400);
                PopUpManager.OpenPopUp(popUp);
                popUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                popUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    LoadArticoliFromBarcodeCommandMethod(articoliCollection);
                });
            }
            else
            {
                LoadArticoliFromBarcodeCommandMethod(articoliCollection);
            }
        }

        /// <summary>
        /// Same confirm-then-load sequence as LoadArticoliFromBarcode, but it hands the articles to
        /// the facet loader, so results from a facet selection also protect quantities not yet in
        /// the cart.
        /// </summary>
        private void LoadArticoliFromFacet(List<Articolo> articoliCollection)
        {
            PopUpManager.ClosePopUpCaricamento();
            if (IsVisibleAddCarrello && !this.IsSaltaControlloPulizia)
            {

                var bodyString = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" +
                   TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");


                var popUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), bodyString, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), height: 250, width: 400);
                PopUpManager.OpenPopUp(popUp);
                popUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                popUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    LoadArticoliFromFacetCommandMethod(articoliCollection);
                });
            }
            else
            {
                LoadArticoliFromFacetCommandMethod(articoliCollection);
            }
        }

        public Command SceltaNuovoClienteCommand { get; set; }

        /// <summary>
        /// Decides which clear routine the reset paths call: ClearVeloceIndicizzata when true, the
        /// Clear command otherwise.
        /// </summary>
        public bool IsActiveRicercaIndicizzata { get; private set; }

        public Command SearchVeloceIndicizzataCommand { get; private set; }

        public Command ClearVeloceIndicizzataCommand { get; private set; }

        /// <summary>
        /// Set from the order settings in SetParemetriImpostazioniOrdine. The setter raises the
        /// change on every assignment.
        /// </summary>
        public bool IsAbilitataRicercaVeloceConFiltroTreCampi
        {
            get => _isAbilitataRicercaVeloceConFiltroTreCampi;
            set
            {
                _isAbilitataRicercaVeloceConFiltroTreCampi = value;
                RaisePropertyChanged(nameof(IsAbilitataRicercaVeloceConFiltroTreCampi));
            }
        }
    }
}

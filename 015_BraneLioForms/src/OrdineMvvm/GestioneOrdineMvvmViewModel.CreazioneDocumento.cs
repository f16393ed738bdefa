/*
 * Provides helper methods of the order view model, the flow that moves the open document to
 * another customer, and the first step of closing the cart. The customer change is a chain of
 * pop-ups. LancioCreazioneDocumento may ask for a destination and then always asks whether to keep
 * prices. GetCausaleDocumentoDaUtilizzare then picks a causale, directly or through a choice
 * pop-up. LoadDatiXAperturaCollegamento rewrites and saves the header and sends a message to
 * switch the open function to a new view model. Each next step runs in a pop-up's ConfirmCommand,
 * so the chain moves on only when the user confirms and ends on close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Xamarin.Forms;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using System.ComponentModel;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaCatalogo;
using BraneLio.Forms.GestioneDocumenti;
using BraneLio.Forms.PopUpMvvm.DestinazioniCliente;
using Plugin.Media.Abstractions;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.MenuMvvm;
using Xamarin.Essentials;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        #region Metodi Utilità

        /// <summary>
        /// Reads the lines of the given header, identified by its IDElaborazione and
        /// ProgressivoElaborazione. The codes of the PV list for the current environment are passed
        /// as the list argument, and all other positional arguments are fixed constants. The list
        /// from GetRighe is returned as is.
        /// </summary>
        private List<RigaOrdine> LoadRigaOrdine(TestataOrdine testataOrdine)
        {
            // Only the Codice of each visible PV is kept, because GetRighe receives plain codes.
            List<string> listaCodiciPVAttivi =
                GestioneLogistica.GetListaPVVisibili(Login.BraneLio.Ambiente.ambienteCorrente).Select(i => i.Codice).ToList();
            var righeOrdinatePerVariante = GestioneDocumento.GetRighe(Login.BraneLio.Ambiente.ambienteCorrente, false, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, null, 0, false, listaCodiciPVAttivi, false, 0, true);
            return righeOrdinatePerVariante;
        }

        /// <summary>
        /// Metodo per lanciare su tutto lo schermo un pop up di messaggio di errore
        /// </summary>
        /// <param name="titolo">Titolo del Pop Up di Messaggio</param>
        /// <param name="contenuto">Contenuto del Pop Up di Messaggio</param>
        private void ThrowMessaggioErrore(string titolo, string contenuto)
        {
            // Nothing is thrown here; the method only opens an alert with the localized Ok label,
            // so the caller goes on running after it returns.
            PopUpManager.OpenAlertPopUp(titolo, contenuto, TranslateHelper.GetLabel("GestioneOrdineMvvm.Ok"));
        }

        /// <summary>
        /// Metodo utilizzato dalla somma dei due carrelli.
        /// Apre il carrello e lo evidenzia e scroll to nella rispettiva riga
        /// </summary>
        /// <param name="idRiga"></param>
        public void SelectRigaCarrelloAndScrollTo(string idRiga)
        {
            // In full-screen catalog search, the cart is opened through the search view model's
            // own command. The row id then goes out on a MessagingCenter key suffixed with
            // FunctionId, so only the receiver for this function instance reacts. If ShowCarrello
            // is null, the message is still sent.
            if (RicercaCatalogoViewModel.IsFullScreen)
            {
                RicercaCatalogoViewModel.ShowCarrello?.Execute(null);
                MessagingCenter.Send(idRiga, $"SetRigaSelezionataDaRicerca_{FunctionId}");
            }
            else
            {
                // Outside full screen, ShowCart receives the row id as its command parameter and
                // handles the selection itself.
                ShowCart.Execute(idRiga);
            }

        }

        /// <summary>
        /// Metodo per la modifica degli switch delle note
        /// </summary>
        public void RefreshSwitchNote()
        {
            //Note
            IsNotaRifClienteToggled = !string.IsNullOrEmpty(TestataOrdine.NotaDoc) ||
                                      !string.IsNullOrEmpty(TestataOrdine.SuffissoOrdineXcliente) ||
                                      TestataOrdine.IdOrdineXCliente != 0;

            // Each note toggle follows whether its header field holds text, so setting a field to
            // null or empty turns its switch off on the next refresh.
            IsNotaInternaToggled = !string.IsNullOrEmpty(TestataOrdine.NotaEstesa);
            //Note Esterne
            IsNotaEsternaToggled = !string.IsNullOrEmpty(TestataOrdine.NotaDiTestataXRighe);

            //Data Di Consegna
            IsDataConsegnaToggled = TestataOrdine.DataConsegna.ToString("dd/MM/yyyy") != DataConsegnaOriginal;
        }

        /// <summary>
        /// Metodo per Modificare la quantità riga
        /// </summary>
        /// <param name="rigaOrdine"></param>
        /// <param name="nuovaQuantita"></param>
        public void ModificaQuantita(RigaOrdine rigaOrdine, decimal nuovaQuantita)
        {
            // Only the cases that break set these two values. A check result with no matching case
            // leaves both empty and still reaches the alert below.
            var title = string.Empty;
            var content = string.Empty;

            // The check result decides whether the new quantity is written to the row at all, and
            // which message explains it.
            switch (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, _testataOrdine, rigaOrdine, nuovaQuantita))
            {
                // Accepted without a message: the quantity is stored, pricing is recalculated from
                // the row, and the return skips the alert.
                case ControlloQuantitaInseritaReturnValues.InserisciDummy:
                    rigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);
                    return;
                // Accepted with a warning: the row is updated and repriced as above, and the alert
                // tells the user the quantity exceeds availability.
                case ControlloQuantitaInseritaReturnValues.InserisciConAllert:
                    rigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);
                    title = TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione");
                    content = TranslateHelper.GetLabel("GestioneOrdineMvvm.QuantitaInseritaMaggioreDellaDisp");
                    break;
                // From this case on, the row keeps its old quantity and is not repriced; only the
                // alert explains the refusal.
                case ControlloQuantitaInseritaReturnValues.ArticoloPromoniActiveIncompatibile:
                    title = TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione");
                    content = TranslateHelper.GetLabel("GestioneOrdineMvvm.LaQuantitaInseritaNonECOmpatibileConLaPromoSelDIsattPromPerInserireNuovaQuant");
                    break;
                case ControlloQuantitaInseritaReturnValues.ConAnomaliePromoSenzaConferma:
                    title = TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione");
                    content = TranslateHelper.GetLabel("GestioneOrdineMvvm.LaPromoPresentaAnomalie");
                    break;
                case ControlloQuantitaInseritaReturnValues.ErroreQuantita_EsaurimentoScorte:
                    title = TranslateHelper.GetLabel("GestioneOrdineMvvm.ArticoloEsaurimentoScorta");
                    content = TranslateHelper.GetLabel("GestioneOrdineMvvm.QuantitaInseritaMaggioreDellaDisp");
                    break;
                case ControlloQuantitaInseritaReturnValues.ErroreQuantita_ArticoloNuovo:
                    title = TranslateHelper.GetLabel("GestioneOrdineMvvm.ArticoloNuovo");
                    content = TranslateHelper.GetLabel("GrigliaArticoliView.QuantitaInseritaMaggioreDellaDisp");
                    break;
                case ControlloQuantitaInseritaReturnValues.ErroreQuantita_ArticoloStagionale:
                    title = TranslateHelper.GetLabel("GestioneOrdineMvvm.ArticoloStagionale");
                    content = TranslateHelper.GetLabel("GestioneOrdineMvvm.QuantitaInseritaMaggioreDellaDisp");
                    break;
                case ControlloQuantitaInseritaReturnValues.ErroreQuantita_ArticoloSuPrenotazione:
                    title = TranslateHelper.GetLabel("GestioneOrdineMvvm.ArticoloSuPrenotazione");
                    content = TranslateHelper.GetLabel("GestioneOrdineMvvm.QuantitaInseritaMaggioreDellaDisp");
                    break;
                case ControlloQuantitaInseritaReturnValues.ErroreQuantita_Generico:
                    title = TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione");
                    content = TranslateHelper.GetLabel("GestioneOrdineMvvm.QuantitaInseritaMaggioreDellaDisp");
                    break;
                // These two texts are fixed Italian strings, not labels read through
                // TranslateHelper.
                case ControlloQuantitaInseritaReturnValues.IvaArticoloErronea:
                    title = "Attenzione! Impossibile Inserire Nel Carrello";
                    content = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
            }
            // This is the single alert for every case that breaks out of the switch.
            PopUpManager.OpenAlertPopUp(title, content, TranslateHelper.GetLabel("GestioneOrdineMvvm.Ok"));
        }
        #endregion

        #region Visualizza Note in Un Editor

        /// <summary>
        /// The setter raises the change notification on every assignment, even when the value does
        /// not change.
        /// </summary>
        public bool IsVisibleContentPdf
        {
            get { return _isVisibleContentPdf; }
            set
            {
                _isVisibleContentPdf = value;
                RaisePropertyChanged(nameof(IsVisibleContentPdf));
            }
        }
        #endregion

        #region Metodi per la creazione di un documento del cliente non presente nel database

        #region LANCIO
        /// <summary>
        /// Metodo per lanciare la procedura di creazione del documento.
        /// 1)Nel caso in cui il cliente abbia più di una destinazione verrà aperto un pop up con le varie destinazioni,
        /// poi viene chiesto se ricalcolare la prezzatura e richiamato il metodo GetCausaleDocumentoDaUtilizzare
        /// 2)LoadDatiXAperturaCollegamento
        /// </summary>
        /// <param name="clienteRidotto"></param>
        /// <param name="functionEnum"></param>
        private void LancioCreazioneDocumento(ClienteRidotto clienteRidotto, IndicatoriFunzioniItemType functionEnum)
        {
            // Only the number of addresses matters here. With more than one, the user must pick a
            // destination. With zero or one, the flow goes straight to the pricing question.
            var destinazioniDelCliente = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteRidotto.CodiceInterno).Count;

            if (destinazioniDelCliente > 1)
            {
                var destinazioniClientePopUpViewModel = new DestinazioniClientePopUpViewModel(clienteRidotto,false ,700, 600);
                PopUpManager.OpenPopUp(destinazioniClientePopUpViewModel);

                // Closing the destination pop-up ends the whole flow, and the document is left
                // unchanged.
                destinazioniClientePopUpViewModel.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                // On confirm, the destination pop-up is closed before the pricing question opens.
                // The selected destination is read later, inside the nested command.
                destinazioniClientePopUpViewModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    
                    RicalcoloPrezzaturaPopUpViewModel ricalcoloPrezzaturaPopUpViewModel = new RicalcoloPrezzaturaPopUpViewModel(400,300);
                    PopUpManager.OpenPopUp(ricalcoloPrezzaturaPopUpViewModel);

                    ricalcoloPrezzaturaPopUpViewModel.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });

                    // aggiornaRighe is the inverse of IsMantieniPrezzatura. If the user keeps
                    // prices (true), the lines are not updated (false). Otherwise they are
                    // repriced when the customer changes.
                    ricalcoloPrezzaturaPopUpViewModel.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        // The short delay keeps the loading pop-up on screen briefly before it is
                        // closed and the causale step starts.
                        await Task.Delay(150);
                        bool aggiornaRighe = false;
                        if (ricalcoloPrezzaturaPopUpViewModel.IsMantieniPrezzatura)
                        {
                            aggiornaRighe = false;
                        }
                        else
                        {
                            aggiornaRighe = true;
                        }
                        PopUpManager.ClosePopUpCaricamento();
                        // The address code passed on is the destination chosen in the first
                        // pop-up, not the customer's default address.
                        GetCausaleDocumentoDaUtilizzare(clienteRidotto, destinazioniClientePopUpViewModel.SelectedItem.Indirizzo.Codice, aggiornaRighe, functionEnum);
                    });
                });
            }
            else
            {
                // Branch without a destination choice: the customer's own CodiceIndirizzo is
                // passed on below. A ClosePopUp call comes before the pricing question opens.
                PopUpManager.ClosePopUp();

                RicalcoloPrezzaturaPopUpViewModel ricalcoloPrezzaturaPopUpViewModel = new RicalcoloPrezzaturaPopUpViewModel(400,300);
                PopUpManager.OpenPopUp(ricalcoloPrezzaturaPopUpViewModel);

                ricalcoloPrezzaturaPopUpViewModel.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                // Same pricing handling as the multi-destination branch. Keeping prices gives
                // aggiornaRighe false, and any other answer gives true.
                ricalcoloPrezzaturaPopUpViewModel.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(150);
                    bool aggiornaRighe = false;
                    if (ricalcoloPrezzaturaPopUpViewModel.IsMantieniPrezzatura)
                    {
                        aggiornaRighe = false;
                    }
                    else
                    {
                        aggiornaRighe = true;
                    }
                    PopUpManager.ClosePopUpCaricamento();
                    GetCausaleDocumentoDaUtilizzare(clienteRidotto, clienteRidotto.CodiceIndirizzo, aggiornaRighe, functionEnum);
                });
            }
        }
        /// <summary>
        /// Metodo per ottenere la causale di documento da utilizzare
        /// </summary>
        /// <param name="cliente"></param>
        /// <param name="codiceIndirizzo"></param>
        public void GetCausaleDocumentoDaUtilizzare(Cliente cliente, string codiceIndirizzo)
        {
            // This overload works on the current TestataOrdine. The choice pop-up opens only when
            // there are at least two causali and choosing is enabled. With zero or one, it just
            // sends the focus message.
            var causali = GestioneDocumento.GetCausaliXInserimentoDoc(Ambiente.ambienteCorrente);
            if (causali.Count > 1 && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSceltaCausalePerCreazioneDocumento)
            {
                // The default causale comes first, and the others follow by code. For example,
                // default B with A and C gives the order B, A, C.
                causali = causali.OrderByDescending(i => i.IsUsataXDefault).ThenBy(i => i.Codice).ToList();

                var valoriPopup = causali.Select(i => new CoppiaValori(i.Codice, i.Codice + " - " + i.Descrizione)).ToList();
                // The causale flagged as default is preselected. If none is flagged, null is
                // passed.
                var listaGenericaPopUp = new SceltaCausaleDocumentoPopUpViewModel(valoriPopup, causali.Where(i => i.IsUsataXDefault).FirstOrDefault());
                PopUpManager.OpenPopUp(listaGenericaPopUp);

                // Closing still sends the focus message, so the article search filter gets focus
                // back whether or not a causale was chosen.
                listaGenericaPopUp.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    MessagingCenter.Send(string.Empty, $"FocusFiltroRicercaArticolo{FunctionId}");
                });

                listaGenericaPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    CausaleDocumento causale = causali.FirstOrDefault(i => i.Codice == listaGenericaPopUp.ItemSelezionato.Codice);
                    // The chosen code is written into the header's PkDocDefinitivo and saved right
                    // away. The new-article check below then reads the updated value.
                    TestataOrdine.PkDocDefinitivo.CausaleDocumento = causale.Codice;
                    GestioneDocumento.UpdateTestataOrdine(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine);

                    // New articles are enabled only when a generic new-article code is set and the
                    // chosen causale is the configured offer causale. An empty generic code always
                    // gives false.
                    RicercaModel.IsAbilitatoNuovoArticolo = (!string.IsNullOrEmpty(Ambiente.ambienteCorrente.ParametriDAL.CodiceGenericoArticoloNuovo) && Ambiente.ambienteCorrente.ParametriDAL.CausaleDocumentoDiOfferta == TestataOrdine.PkDocDefinitivo.CausaleDocumento);

                    MessagingCenter.Send(string.Empty, $"FocusFiltroRicercaArticolo{FunctionId}");
                });
            }
            else
            {
                MessagingCenter.Send(string.Empty, $"FocusFiltroRicercaArticolo{FunctionId}");
            }
        }

        /// <summary>
        /// Metodo per ottenere la causale di documento da utilizzare
        /// </summary>
        /// <param name="clienteSelezionato"></param>
        /// <param name="functionEnum"></param>
        /// <param name="codiceIndirizzo"></param>
        /// <param name="aggiornaRighe"></param>
        private void GetCausaleDocumentoDaUtilizzare(ClienteRidotto clienteSelezionato, string codiceIndirizzo, bool aggiornaRighe, IndicatoriFunzioniItemType functionEnum)
        {
            // With no causali, the user gets an alert asking to check synchronized data, and the
            // flow stops before the document is touched.
            var causali = GestioneDocumento.GetCausaliXInserimentoDoc(Ambiente.ambienteCorrente);
            if (causali.Count == 0)
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.ErroreCaricamentoCausaliControllareDatiSync"), TranslateHelper.GetLabel("GestioneOrdineMvvm.OK"));
                return;
            }
            // With a single reason, or when choosing a reason is disabled, the reason flagged as
            // default is used; if none is flagged, the first reason in the list is used.
            if (causali.Count == 1 || !Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSceltaCausalePerCreazioneDocumento)
            {
                CausaleDocumento causale = causali.FirstOrDefault(i => i.IsUsataXDefault) ?? causali.First();
                LoadDatiXAperturaCollegamento(clienteSelezionato, codiceIndirizzo, causale, aggiornaRighe, functionEnum);
            }
            else
            {
                // Same ordering as the public overload: the default causale leads the list, and
                // the rest follow by code.
                causali = causali.OrderByDescending(i => i.IsUsataXDefault).ThenBy(i => i.Codice).ToList();

                var valoriPopup = causali.Select(i => new CoppiaValori(i.Codice, i.Codice + " - " + i.Descrizione)).ToList();
                var listaGenericaPopUp = new SceltaCausaleDocumentoPopUpViewModel(valoriPopup, causali.Where(i => i.IsUsataXDefault).FirstOrDefault());
                PopUpManager.OpenPopUp(listaGenericaPopUp);

                // Closing the causale choice ends the chain, and no header is created for the
                // customer.
                listaGenericaPopUp.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                listaGenericaPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    // The causale is found again by the code of the selected pop-up item and
                    // passed on to build the new document.
                    CausaleDocumento causale = causali.FirstOrDefault(i => i.Codice == listaGenericaPopUp.ItemSelezionato.Codice);
                    LoadDatiXAperturaCollegamento(clienteSelezionato, codiceIndirizzo, causale, aggiornaRighe, functionEnum);
                });
            }
        }

        /// <summary>
        /// Metodo dove ci vengono passati il cliente e la causale da utilizzare per la crezione del documento
        /// e richiamiamo la lettura dei dati e l'apertura del documento
        /// </summary>
        /// <param name="clienteSelezionato"></param>
        /// <param name="codiceIndirizzo"></param>
        /// <param name="causale"></param>
        /// <param name="aggiornaRighe"></param>
        /// <param name="functionEnum"></param>
        private  void LoadDatiXAperturaCollegamento(ClienteRidotto clienteSelezionato, string codiceIndirizzo, CausaleDocumento causale, bool aggiornaRighe, IndicatoriFunzioniItemType functionEnum)
        {
            // Only the listed identity fields are copied from ClienteRidotto into a fresh Cliente;
            // every other property keeps its default value.
            Cliente cliente = new Cliente() { Codice = clienteSelezionato.Codice, CodiceInterno = clienteSelezionato.CodiceInterno, Nome = clienteSelezionato.Nome, Cognome = clienteSelezionato.Cognome, RagioneSociale = clienteSelezionato.RagioneSociale, PartitaIVA = clienteSelezionato.PartitaIVA, CodiceFiscale = clienteSelezionato.CodiceFiscale };
            // The address is read by the customer's internal code and the chosen address code. Its
            // CodiceInternoAgente is then used to load the agent attached to that address.
            Indirizzo indirizzo = Ambiente.ambienteCorrente.SoggettoDAL.GetIndirizzoCliente(cliente.CodiceInterno, codiceIndirizzo, false);
            Agente agente = Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(indirizzo.CodiceInternoAgente);
            indirizzo.AgenteXIndirizzo = agente;

            cliente.IndirizzoSelezionato = indirizzo;

            // The current header is rebuilt for the new customer, and the price choice is passed
            // through as aggiornaRighe. The causale code and TipoDoc are set on the returned
            // header before it is saved, so both are stored together.
            TestataOrdine nuovaTestata = Login.BraneLio.BLL.GestioneDocumento.AggiornaDocumentoPerCambioCliente(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine, cliente, aggiornaRighe);
            nuovaTestata.PkDocDefinitivo.CausaleDocumento = causale.Codice;
            nuovaTestata.TipoDoc = causale.TipoDoc;

            GestioneDocumento.UpdateTestataOrdine(Login.BraneLio.Ambiente.ambienteCorrente, nuovaTestata);

            string titolo = TranslateHelper.GetLabel("GestioneOrdineMvvm.DocumentoCreatoCorrettamente");
            string contenuto = TranslateHelper.GetLabel("GestioneOrdineMvvm.DocumentoCreatoCorrettamentePerIlCli") + " " + cliente.Codice + " - " + cliente.Descrizione;
            string labelBottone = TranslateHelper.GetLabel("GestioneOrdineMvvm.Continua");

            var alertPopUp = new AlertPopUpViewModel(titolo, contenuto, labelBottone, 250, 400);
            PopUpManager.OpenPopUp(alertPopUp);

            // After the success alert is confirmed, the loading pop-up opens and the code waits
            // briefly. If the catalog search is open in full screen, its FullScreenCommand is run
            // before the switch.
            alertPopUp.ConfirmCommand = new Command(async () =>
            {
                PopUpManager.ClosePopUp();
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(200);

                if (IsOpenRicercaCatalogo)
                {
                    if (RicercaCatalogoViewModel.IsFullScreen)
                    {
                        RicercaCatalogoViewModel.FullScreenCommand?.Execute(null);
                    }
                }

                // A new view model is built on the updated header and keeps the current
                // IsOrdineDiReso value, the cart group label and the given function type. It is
                // sent with this instance as the second argument on the SwitchOpenedFunctionModel
                // key.
                MessagingCenter.Send(new CurrentModelMessage(new GestioneOrdineMvvmViewModel(nuovaTestata, IsOrdineDiReso)
                {
                    Group = TranslateHelper.GetLabel("MenuView.Carrello"),
                    FunctionEnum = functionEnum
                }, this), "SwitchOpenedFunctionModel");

            });
        }
        #endregion
        #endregion

        #region #### METODI PER LA CHIUSURA CARRELLO ####

        #region PRIMO LIVELLO
        /// <summary>
        /// Metodo per il controllo delle promozioni e vedere quali possono essere selezionate infine
        /// richiama il metodo ChiusuraDocumento_SecondoLivello
        /// </summary>
        public void ChiusuraDocumento_PrimoLivello()
        {
            #region PROMOZIONI

            // With promotion handling disabled, the flow jumps straight to the fourth level and
            // skips the second.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePromozioni)
            {

                // Minimum-order promotions for the header are read first. They matter only when
                // the minimum-order control parameter is also enabled.
                var listaPromoMinimo = GestioneDocumento.GetTestatePromozioniPerMinimoOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                // Both the control flag and at least one promotion are needed. Otherwise the close
                // goes on to the second level without a check.
                if ((Ambiente.ambienteCorrente.ParametriDAL.isAbilitatoControlloMinimoOrdineDaPromo)&&(listaPromoMinimo.Any()))
                {
                    var minimoPromozionato = new RigaPromozione();
                    List<RigaPromozione> valoreScontoXigliaDaTerzi = new List<RigaPromozione>();
                    decimal speseDiTrasportoEsenti = 0;
                    decimal speseScontateXMinimoOrdinePromo = 0;
                    decimal sommaScontoMedioRigheMinimoOrdine = 0;
                    // The flag starts as true. If the calculation below does not run, the order
                    // counts as satisfying the minimum.
                    var IsMinimoOrdineSoddisfatto = true;

                    if (listaPromoMinimo.Any())
                    {
                        // Only the header of the first promotion in the list goes into the
                        // calculation; any further promotions are not passed.
                        TestataPromozione testataPromozioneAScaglioni = listaPromoMinimo.FirstOrDefault()?.testata;

                        // The cart rows are copied into a new list and passed by ref. Any change
                        // the callee makes to that list is not written back to CarrelloModel here.
                        var righeOrdine = CarrelloModel.DatabaseRowCollection.ToList();
                        // The same variable is passed as out for both of the last two arguments,
                        // so whichever write the callee makes last is the value shown in the
                        // minimum-order pop-up.
                        IsMinimoOrdineSoddisfatto = GestioneDocumento.GetDatiXTestataMinimoOrdineESpeseTrasportoXScontoMedio(Ambiente.ambienteCorrente, TestataOrdine, ref righeOrdine, null, testataPromozioneAScaglioni, out minimoPromozionato, out speseDiTrasportoEsenti, out sommaScontoMedioRigheMinimoOrdine, out valoreScontoXigliaDaTerzi, out speseScontateXMinimoOrdinePromo, out speseScontateXMinimoOrdinePromo);
                    }
                    // When the minimum is met, the second level runs at once, with no pop-up.
                    if (IsMinimoOrdineSoddisfatto)
                    {
                        ChiusuraDocumento_SecondoLivello();
                    }
                    else
                    {
                        // The pop-up shows the values from the calculation: exempt transport
                        // costs, discounted costs, summed average discount and the discounts from
                        // third parties.
                        var popUpMinimoOrdine = new MinimoOrdinePopUpViewModel(speseDiTrasportoEsenti,speseScontateXMinimoOrdinePromo,sommaScontoMedioRigheMinimoOrdine,valoreScontoXigliaDaTerzi, 500, 500);
                        
                        PopUpManager.OpenPopUp(popUpMinimoOrdine);
                        // Closing the minimum-order pop-up stops the close, and the header is left
                        // unchanged.
                        popUpMinimoOrdine.CloseCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                        });


                        popUpMinimoOrdine.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            #region Comanda FinalFinished
                            // Confirming despite the unmet minimum marks the header with the
                            // ANIMPMIN anomaly code and a localized description. It is saved
                            // before the second level runs, so the following levels work on the
                            // marked header.
                            TestataOrdine.CodiceAnomaliaDocumento = "ANIMPMIN";
                            TestataOrdine.DescrizioneAnomaliaDocumento = TranslateHelper.GetLabel("GestioneOrdineMvvm.MinimoOrdineNonConforme");
                            GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                            ChiusuraDocumento_SecondoLivello();
                            #endregion

                        });
                        
                    }
                }
                else
                {
                    // Promotions are enabled, but there is no minimum-order control or promotion,
                    // so the close goes on to the second level.
                    ChiusuraDocumento_SecondoLivello();
                }
            }
            else
            {
               // Without promotion handling, the close skips the promotion check and continues at
               // the fourth level.
               ChiusuraDocumento_QuartoLivello();
            }
            #endregion
        }

        #endregion
        #endregion
    }
}

/*
 * Order-screen handlers that react to a customer change, an article search result, a variant
 * toggle, a promotion choice, a history document or a payment change. Each one updates the header
 * in TestataModel.TestataOrdine, the cart in CarrelloModel, or the size/color cart panel and
 * promotion assortment panel, then persists through GestioneDocumento. Many steps continue inside
 * popup Close/Confirm commands, closed events or OpenDocument handlers, so a method often returns
 * before its visible effect happens. Popups opened with OpenOldPopUp are paired with a Pop on
 * PopUpManager.StackPopUp when they close. After saving, MessagingCenter messages whose keys end
 * in _FunctionId tell this function instance's listeners to refresh row details, cart rows and
 * document totals.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Cerved;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Client;
using Login.BraneLio.Lucene.Utility;
using BraneLio.Forms.MenuMvvm;
using BraneLio.Forms.OrdineMvvm.ChiusuraDocumento;
using BraneLio.Forms.OrdineMvvm.Contratti;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.OrdineMvvm.VariantiPanel.CellVarianti;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.RicercaClienti;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Utility = Login.BraneLio.Entity.Utility;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {

        #region MessagingCenter

        #region ChiusuraDocumento

        #region Helper
        /// <summary>
        /// Closes the old-style popup first and then asks PopUpManager to show its popup, so the
        /// two are not stacked. Sender and event args are not read.
        /// </summary>
        private void _opendPopUpDate(object sender, EventArgs e)
        {
            PopUpManager.CloseOldPopUp();
            PopUpManager.ShowPopUp();
        }
        #endregion

        #endregion

        #region ChangeTestata

        /// <summary>
        /// Rebuilds header-dependent state after the customer changes, in this order: the PDF print
        /// setup for the customer code, the cart from the database, two background loads, the
        /// default agent, the default destination, and finally the header reload.
        /// </summary>
        private void ChangeTestata_PrimoLivello()
        {
            // With no customer document, the PDF print configuration is left as it was.
            if (TestataModel.TestataOrdine.ClienteDoc != null)
                LoadConfigurazioneStampePDF(TestataModel.TestataOrdine.ClienteDoc.Codice);
            // The cart is reloaded from the database before the background loads start, and both
            // background loads are passed a null argument.
            CarrelloModel.CaricaDatiDatabase();
            CaricaInformazioniClienteInBackground(null);
            CaricaDatiDaConsegnareInBackground(null);
            // The agent starts as an empty Agente object, not null, so it is selected unless a
            // lookup below replaces it.
            Agente agenteDefault = new Agente();
            // The else binds to the inner if. The seat's agent is used only when the customer has
            // no agent of its own. When the setting is off, agenteDefault stays the new empty
            // Agente and that empty agent gets selected.
            if (AppSettings.AbilitaDefaultAgenteXCambioCliente)
                if (TestataModel.TestataOrdine.ClienteDoc != null && TestataModel.TestataOrdine.ClienteDoc.IndirizzoSedeLegale?.AgenteXIndirizzo != null)
                    agenteDefault = TestataModel.Agenti.Where(x => x.CodiceInterno.Equals(TestataModel.TestataOrdine.ClienteDoc.IndirizzoSedeLegale.AgenteXIndirizzo.CodiceInterno)).FirstOrDefault();
                else if (TestataModel.TestataOrdine.ClienteDoc != null && TestataModel.TestataOrdine.ClienteDoc.IndirizzoSelezionato != null)
                    agenteDefault = TestataModel.Agenti.Where(x => x.CodiceInterno.Equals(TestataModel.TestataOrdine.ClienteDoc.IndirizzoSelezionato.CodiceInternoAgente)).FirstOrDefault();
            // A lookup that finds no agent with the requested CodiceInterno returns null from
            // FirstOrDefault, and then the currently selected agent is kept.
            if (agenteDefault != null)
                TestataModel.SelectedAgente = agenteDefault;

            // When ClienteDoc is null, both addresses stay new empty Indirizzo objects, and that
            // empty destination is selected below.
            Indirizzo sedeDefault = new Indirizzo();
            Indirizzo sedeCliente = new Indirizzo();
            if (TestataModel.TestataOrdine.ClienteDoc != null)
            {
                // The key is the Codice of the customer's selected address. If there is no
                // selected address, the ?. operator makes the key null.
                sedeCliente = TestataModel.DestinazioneMerci.Where(x => x.Codice.Equals(TestataModel.TestataOrdine.ClienteDoc.IndirizzoSelezionato?.Codice)).FirstOrDefault();
                sedeDefault = TestataModel.DestinazioneMerci.Where(x => x.Codice.Equals(TestataModel.TestataOrdine.ClienteDoc.IndirizzoSelezionato?.Codice)).FirstOrDefault();
            }
            // Both queries use the same key, so sedeCliente wins whenever it is non-null. A null
            // result from both leaves SelectedSede unchanged.
            if (sedeCliente != null)
                sedeDefault = sedeCliente;
            if (sedeDefault != null)
                TestataModel.SelectedSede = sedeDefault;

            LoadTestataOrdine();
            // The header is reloaded first so the customer description reflects the new selection. An
            // empty description clears the return-order flag.
            if (string.IsNullOrEmpty(TestataOrdine.ClienteDoc?.Descrizione))
                IsOrdineDiReso = false;

        }

        #endregion

        #region Testata Ordine

        /// <summary>
        /// Same close-then-show sequence as _opendPopUpDate. Neither argument is used.
        /// </summary>
        private void InizializzazioneDataOrdine_SecondoLivelloRiga(object sender, EventArgs e)
        {
            PopUpManager.CloseOldPopUp();
            PopUpManager.ShowPopUp();
        }

        #endregion

        #region Ricerca Articolo

        private void AggiungiRigaRapida_SecondoLivello(TestataOrdine testata, ref MessageResult result)
        {
        }

        /// <summary>
        /// Dispatches a search result on results.OggettoRicerca. Settings modes open
        /// ImpostaDatiArticoliOrdineView. Panel modes add results.SelezionaRigaOrdine to the
        /// size/color cart, or SelezionaRigaOrdineAssortimento to the promotion assortment, without
        /// duplicates. The default path reselects an article already listed in the search results
        /// or opens the popup. valoreRicerca is forwarded only on the default path.
        /// </summary>
        private void RicercaArticolo_TerzoLivello(MessageResult results, bool? isOpenPanelDescrizioni, string valoreRicerca)
        {

            //isOpenPanelDescrizioni -> false => NASCONDO IL PANEL DESCRIZIONI ANCHE SE IL PARAMETRO È ABILITATO
            //isOpenPanelDescrizioni ->  null => NASCONDO IL PANEL DESCRIZIONI ANCHE SE IL PARAMETRO È ABILITATO => SOLO PER ALTERNATIVI E ACCESSORI CHE DEVONO ANCORA ESSERE INSERITI

            switch (results.OggettoRicerca)
            {
                case Utility.RICERCA_ARTICOLO_COMPLETA_INSERIMENTO_RAPIDO:
                case Utility.RICERCA_ARTICOLO_IN_MODALITA_ELENCO_TOUCH:
                case Utility.RICERCA_ARTICOLO_IN_MODALITA_LISTA_TAGLIE:
                case Utility.RICERCA_ARTICOLO_IN_MODALITA_MULTITAGLIA:
                case Utility.RICERCA_ARTICOLO_IN_MODALITA_MULTITAGLIE:
                    // The popup is built from the row's header, the environment parameters, the
                    // search mode and the causal of the definitive document key. Articolo and
                    // StampaPrezzoBase are set in the initializer.
                    ImpostaDatiArticoliOrdineView impostaDatiArticoliOrdine = new ImpostaDatiArticoliOrdineView(Ambiente.ambienteCorrente, results.DatiArticoloModel.RigaOrdine.TestataOrdine, Ambiente.ambienteCorrente.ParametriDAL, results.OggettoRicerca, TestataModel.TestataOrdine.PkDocDefinitivo.CausaleDocumento)
                    { Articolo = results.DatiArticoloModel.RigaOrdine.art, StampaPrezzoBase = TestataModel.TestataOrdine.IsPrezzoBase };
                    PopUpManager.OpenOldPopUp(impostaDatiArticoliOrdine);
                    // Each opened settings popup gets one Pop on closed, which keeps
                    // PopUpManager.StackPopUp in step with the popups on screen.
                    impostaDatiArticoliOrdine.closed += (s, e) =>
                    {
                        PopUpManager.StackPopUp.Pop();
                    };
                    break;

                // Taglia/colore mode. With the cart panel open, the row is first added by IdRiga,
                // then the retromargin and article-code rules below apply. With it closed, the
                // settings popup opens instead.
                case Utility.RICERCA_ARTICOLO_IN_MODALITA_TAGLIA_COLORE:

                    //SELEZIONA_RIGA_ORDINE E SELEZIONA_RIGA_ORDINE_ASSORTIMENTO NON VENGONO MAI UTILIZZATI ANCHE IN IPHONE_TAB
                    if (IsOpenPanelCarrelloTagliaColore)
                    {
                        // Rows are matched by IdRiga, so the same row is not added to a panel
                        // twice.
                        if (TagliaColoreCarrelloModel.RigheOrdineList.FirstOrDefault(i => i.RigaOrdine.IdRiga.Equals(results.SelezionaRigaOrdine.IdRiga)) == null)
                            TagliaColoreCarrelloModel.AddRigaOrdine(results.SelezionaRigaOrdine);
                    }

                    // The assortment panel receives the separate SelezionaRigaOrdineAssortimento
                    // row and uses the same IdRiga duplicate check.
                    if (IsOpenPanelPromozioni)
                    {
                        if (PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.FirstOrDefault(i => i.RigaOrdine.IdRiga.Equals(results.SelezionaRigaOrdineAssortimento.IdRiga)) == null)
                            PromozioniPanelViewModel.PanelAssortimento.AddRigaOrdine(results.SelezionaRigaOrdineAssortimento);
                    }

                    //SE RICERCO DAL PANEL CARRELLO FACCIO QUESTI CONTROLLI
                    if (IsOpenPanelCarrelloTagliaColore
                        && TagliaColoreCarrelloModel.RigheOrdineList != null
                        && TagliaColoreCarrelloModel.RigheOrdineList.Count > 0)
                    {

                        // True only when every panel row has PercSconto3 set: FirstOrDefault looks
                        // for a row with null PercSconto3, and the flag is true when none exists.
                        // Example: discounts 5 and 10 give true, while 5 and null give false. The
                        // Count > 0 guard keeps an empty list from reaching this.
                        bool inserimentoConRetromargine = TagliaColoreCarrelloModel.RigheOrdineList.FirstOrDefault(x => x.RigaOrdine.PercSconto3 == null) == null;

                        //SE INSERIMENTO CONTROBLOCCO -> RESET RETROMARGINI
                        if (inserimentoConRetromargine && Ambiente.ambienteCorrente.ParametriDAL.InserimentoConControBlocco && Ambiente.ambienteCorrente.ParametriDAL.AbilitaInserimentoConControBloccoUtenti)
                            TagliaColoreCarrelloModel.RigheOrdineList.ToList().ForEach(x => x.RigaOrdine.PercSconto3 = null);

                        // Rows are matched by article code here, not by IdRiga. A second row for
                        // an article already in the panel is not added; that article is selected
                        // again instead.
                        if (TagliaColoreCarrelloModel.RigheOrdineList.FirstOrDefault(i => i.RigaOrdine.art.CodiceInterno.Equals(results.SelezionaRigaOrdine.art.CodiceInterno)) == null)
                        {
                            // After adding, if the panel holds more rows than
                            // NumeroRigheInPanelTagliaColore, the oldest row gets its retromargin
                            // searched and one row is dropped. Example: limit 10, 11 rows, so one
                            // is searched and the list returns to 10.
                            TagliaColoreCarrelloModel.AddRigaOrdine(results.SelezionaRigaOrdine);
                            //SE INSERIMENTO C/B -> ESEGUO LA RICERCA RETROMARGINE (ordino per inserimento - SE HISTORY, NON ESISTE IDRIGA, INDICHERÀ SEMPRE IL MASSIMO RETROMARGINE)
                            if (inserimentoConRetromargine &&
                                TagliaColoreCarrelloModel.RigheOrdineList.Count > Ambiente.ambienteCorrente.ParametriDAL.NumeroRigheInPanelTagliaColore)
                            {
                                // Ordering by IdRiga picks the lowest id. The next line fetches
                                // the first panel row with that article code, and its RigaOrdine
                                // is passed by ref so RicercaRetromargine can update or replace
                                // the reference.
                                RigaOrdineRicercaViewModel rigaItemOrdinata = TagliaColoreCarrelloModel.RigheOrdineList.OrderBy(x => x.RigaOrdine.IdRiga).ToList().FirstOrDefault();
                                RigaOrdine rigaOrdine = TagliaColoreCarrelloModel.RigheOrdineList.FirstOrDefault(x => x.RigaOrdine.art.CodiceInterno.Equals(rigaItemOrdinata.RigaOrdine.art.CodiceInterno)).RigaOrdine;
                                GestioneDocumento.RicercaRetromargine(Ambiente.ambienteCorrente, ref rigaOrdine);
                                // Removal is by position, index 0 of the list, not by the row
                                // found above.
                                TagliaColoreCarrelloModel.RigheOrdineList.RemoveAt(0);
                            }
                            else
                            {
                                // Under the limit, or with retromargin mode off, only the newly
                                // selected row is searched.
                                RigaOrdine rigaOrdine = results.SelezionaRigaOrdine;
                                GestioneDocumento.RicercaRetromargine(Ambiente.ambienteCorrente, ref rigaOrdine);
                            }
                        }
                        else
                        {
                            SelectedArticoloRicercaTagliaColore(results.SelezionaRigaOrdine.art);
                        }
                    }
                    else
                    {
                        // With no filled cart panel, the settings popup opens with PrimaVolta set,
                        // and IsFromVariantiTaglieColore mirrors whether the size/color search
                        // panel is open.
                        ImpostaDatiArticoliOrdineView impostaDatiArticoli = new ImpostaDatiArticoliOrdineView(Ambiente.ambienteCorrente, results.DatiArticoloModel.RigaOrdine.TestataOrdine, Ambiente.ambienteCorrente.ParametriDAL, results.OggettoRicerca, TestataModel.TestataOrdine.PkDocDefinitivo.CausaleDocumento)
                        { Articolo = results.DatiArticoloModel.RigaOrdine.art, PrimaVolta = true, StampaPrezzoBase = TestataModel.TestataOrdine.IsPrezzoBase };
                        impostaDatiArticoli.IsFromVariantiTaglieColore = IsOpenPanelRicercaTagliaColore;
                        PopUpManager.OpenOldPopUp(impostaDatiArticoli);
                        impostaDatiArticoli.closed += (s, e) =>
                        {
                            PopUpManager.StackPopUp.Pop();
                        };

                    }
                    break;

                // Planogram mode adds to the size/color cart list whatever the open-panel flags
                // are, skipping a row whose IdRiga is already there.
                case Utility.RICERCA_ARTICOLO_IN_MODALITA_PLANOGRAMMA:

                    if (TagliaColoreCarrelloModel.RigheOrdineList.FirstOrDefault(i => i.RigaOrdine.IdRiga.Equals(results.SelezionaRigaOrdine.IdRiga)) == null)
                        TagliaColoreCarrelloModel.AddRigaOrdine(results.SelezionaRigaOrdine);

                    break;

                // Touch size-class mode follows the same IdRiga rule as planogram mode.
                case Utility.RICERCA_ARTICOLO_IN_MODALITA_CLASSE_TAGLIE_ON_TOUCH:

                    if (TagliaColoreCarrelloModel.RigheOrdineList.FirstOrDefault(i => i.RigaOrdine.IdRiga.Equals(results.SelezionaRigaOrdine.IdRiga)) == null)
                        TagliaColoreCarrelloModel.AddRigaOrdine(results.SelezionaRigaOrdine);

                    break;

                //ACCESSORI 
                //PER ALTERNATIVI SOSTITUIBILI GESTITI IN: SelectedAlternativo_RicercaTagliaColore
                case Utility.RICERCA_ARTICOLO_ACCESSORIO_MULTI_TAGLIE:

                    // Accessory rows get a view that skips the default data loading and runs in
                    // quick-insert mode.
                    ImpostaDatiArticoliOrdineView newView = new ImpostaDatiArticoliOrdineView(Ambiente.ambienteCorrente, results.DatiArticoloModel.RigaOrdine.TestataOrdine, Ambiente.ambienteCorrente.ParametriDAL, results.OggettoRicerca, TestataModel.TestataOrdine.PkDocDefinitivo.CausaleDocumento)
                    {
                        CaricaDatiImpostazioneArticolo = false,
                        Articolo = results.DatiArticoloModel.RigaOrdine.art,
                        StampaPrezzoBase = TestataModel.TestataOrdine.IsPrezzoBase,
                        InserimentoArticoliRapidi = true
                    };

                    // Only a true isOpenPanelDescrizioni shows the popup. false and null both
                    // reach SetControlli(false) on a view that is never opened.
                    if (isOpenPanelDescrizioni.HasValue && isOpenPanelDescrizioni.Value)
                    {
                        PopUpManager.OpenOldPopUp(newView);
                        newView.closed += (s, e) =>
                        {
                            PopUpManager.StackPopUp.Pop();

                            //SE NON ESISTE IL PANEL CARRELLO IL PANEL SI DEVE CHIUDERE
                            if (!IsOpenPanelCarrelloTagliaColore)
                            {
                                // Closing the popup with no cart panel also closes the
                                // alternatives/accessories panel.
                                IsOpenAlternativiAccessori = false;
                            }
                        };
                    }
                    else
                        newView.SetControlli(false);
                    //AGGIUNGO RIGA AL CARRELLO TAGLIA COLORE

                    if (isOpenPanelDescrizioni.HasValue && isOpenPanelDescrizioni.Value)
                    {
                        // With the cart panel open, the row is added by IdRiga. Otherwise the
                        // size/color search panel is opened if it is not already open, accessories
                        // become valuable, and the user is asked later whether to close it.
                        if (IsOpenPanelCarrelloTagliaColore)
                        {
                            if (TagliaColoreCarrelloModel.RigheOrdineList.FirstOrDefault(i => i.RigaOrdine.IdRiga.Equals(results.SelezionaRigaOrdine.IdRiga)) == null)
                                TagliaColoreCarrelloModel.AddRigaOrdine(results.SelezionaRigaOrdine);
                        }
                        else
                        {
                            if (!IsOpenPanelRicercaTagliaColore)
                            {
                                //SETTO L'ARTICOLO AL PANEL RICERCA TAGLIA COLORE
                                GestioneCassaPanel(Utility.CassaPanels.RicercaTagliaColore, true);

                                TagliaColoreRicercaModel.IsAccessoriValorizzabili = true;
                                //CHIEDO ALL'UTENTE DI CHIUDERE O MENO IL PANEL
                                IsAskToCloseAfterAddRiga = true;
                            }
                        }
                    }


                    break;

                case Utility.RICERCA_ARTICOLO_ALTERNATIVO_MULTI_TAGLIE:

                    break;

                case Utility.RICERCA_ARTICOLO_CORRELATO_IN_MULTI_TAGLIE:

                    break;

                // Promo-article mode feeds only the assortment panel, with the same IdRiga
                // duplicate check.
                case Utility.RICERCA_ARTICOLO_ARTICOLI_PROMO:

                    if (PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.FirstOrDefault(i => i.RigaOrdine.IdRiga.Equals(results.SelezionaRigaOrdineAssortimento.IdRiga)) == null)
                        PromozioniPanelViewModel.PanelAssortimento.AddRigaOrdine(results.SelezionaRigaOrdineAssortimento);

                    break;

                #region Ricerca Normale & Catalogo Multi Color
                default:

                    // With InserimentoArticoliTestPerTrack set, the search result is not used and
                    // only the cart panel is shown, with a null argument.
                    if (Ambiente.ambienteCorrente.ParametriDAL.InserimentoArticoliTestPerTrack)
                        ShowCartPanel(null);
                    else
                    {
                        // An article already in RicercaModel.ListResult, matched by CodiceInterno,
                        // is reselected rather than opened again in the popup.
                        RigaOrdineRicercaViewModel rigaOrdineViewNewItem =
                            RicercaModel.ListResult.Where(x => x.RigaOrdine.art.CodiceInterno.Equals(results.SelezionaRigaOrdine.art.CodiceInterno)).FirstOrDefault();
                        if (rigaOrdineViewNewItem != null)
                            SelectedArticoloRicercaTagliaColore(results.SelezionaRigaOrdine.art);
                        else
                        {
                            // Same popup as the settings modes, plus the search text in
                            // ValoreRicerca.
                            ImpostaDatiArticoliOrdineView impostaDatiArticoloMultiColore = new ImpostaDatiArticoliOrdineView(Ambiente.ambienteCorrente, results.DatiArticoloModel.RigaOrdine.TestataOrdine, Ambiente.ambienteCorrente.ParametriDAL, results.OggettoRicerca, TestataModel.TestataOrdine.PkDocDefinitivo.CausaleDocumento)
                            { Articolo = results.DatiArticoloModel.RigaOrdine.art, ValoreRicerca = valoreRicerca, StampaPrezzoBase = TestataModel.TestataOrdine.IsPrezzoBase };
                            impostaDatiArticoloMultiColore.IsFromVariantiTaglieColore = IsOpenPanelRicercaTagliaColore;
                            if (impostaDatiArticoloMultiColore.CaricaDatiImpostazioneArticolo && results.OggettoRicerca.Equals(Utility.RICERCA_ARTICOLO_COMPLETA_INSERIMENTO_RAPIDO))
                                impostaDatiArticoloMultiColore.InserimentoArticoliRapidi = true;
                            PopUpManager.OpenOldPopUp(impostaDatiArticoloMultiColore);
                            impostaDatiArticoloMultiColore.closed += (s, e) =>
                            {
                                PopUpManager.StackPopUp.Pop();
                            };
                        }
                    }

                    break;
                    #endregion
            }

        }

        #endregion

        #region Nuovo Cliente Inserimento Rapido

        /// <summary>
        /// Loads the seat information for the chosen customer code through GestioneDocumento first,
        /// then passes the same code to the header model's selection handler.
        /// </summary>
        private void RicercaClienti_TerzoLivello(string clienteSelezionato)
        {
            GestioneDocumento.LoadInfoSedeGpOfCliente(Ambiente.ambienteCorrente, clienteSelezionato);
            TestataModel.ClienteSelezionatoInRicerca(clienteSelezionato);
        }

        #endregion

        #region Selezione Cliente

        /// <summary>
        /// Confirms a customer change. Only a null RiferimentoContatto is handled; any other value
        /// leaves the switch without action. Without blocking promotions, a confirmation starts a
        /// new document. With them, the blocking-promotion popup drives recalculation, saving of
        /// the passed row and notifications, or closing the function.
        /// </summary>
        private void SelezioneClienteModello_TerzoLivello(RigaOrdine rigaOrdineListDaRipristinareNelCarrello)
        {
            // Holds the combined outcome of the blocking-promotion recalculations.
            bool result;
            switch (rigaOrdineListDaRipristinareNelCarrello.RiferimentoContatto)
            {
                //PRIMA PASSATA => SE CAMBIO CLIENTE
                case null:
                    //CALCOLO LE PROMOZIONI BLOCCANTI => il metodo RefreshPromoBloccanti(...) popola la lista PromozioniBloccanti del model principale
                    int promozioniBloccanti = GestioneDocumento.RefreshPromoBloccanti(Ambiente.ambienteCorrente, TestataModel.TestataOrdine);
                    // RefreshPromoBloccanti returns the number of blocking promotions. Zero leads
                    // to a plain confirm dialog.
                    if (promozioniBloccanti == 0)
                    {
                        AlertPopUpViewModel alert = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.ModificaCliente"), TranslateHelper.GetLabel("GestioneOrdineMvvm.ConfermareModificaCliente"), null, TranslateHelper.GetLabel("GestioneOrdineMvvm.Ok"), true, true, PopUpManager.HEIGHT_POPUP, PopUpManager.WIDTH_POPUP);
                        PopUpManager.OpenPopUp(alert);
                        alert.CloseCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                        });

                        alert.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();

                            //VERIFICO SE E' STATA APPLICATA UNA PROMO NEL DOCUMENTO
                            if (Ambiente.ambienteCorrente.AbilitaCambioClienteConPromoApplicata || TestataModel.TestataOrdine.IdPromozioneTestata == null)
                            {
                                IndicatoriFunzioniItemType functionEnum;
                                // IsDisponibileSlotPerAperturaInserimentoOrdine returns the
                                // function type through functionEnum. No free slot means nothing
                                // is launched.
                                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out functionEnum))
                                {
                                    // The customer is taken from the client cache by
                                    // CodiceInterno, and FirstOrDefault gives null if it is not
                                    // cached.
                                    LancioCreazioneDocumento(CacheUtility.GetClientiCache(Ambiente.ambienteCorrente).FirstOrDefault(c => c.CodiceInterno == TestataModel.TestataOrdine.ClienteDoc.CodiceInterno), functionEnum);
                                }
                            }
                            else
                            {
                                AlertPopUpViewModel alertFinale = new AlertPopUpViewModel(TranslateHelper.GetLabel("LabelAttenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.ModificaClienteConPromoApplicataInTestata"), TranslateHelper.GetLabel("GestioneCarrello.Ok"), 200, 350);
                                PopUpManager.OpenPopUp(alertFinale);
                                alertFinale.CloseCommand = new Xamarin.Forms.Command(() =>
                                {
                                    PopUpManager.ClosePopUp();
                                });

                                alertFinale.ConfirmCommand = new Command(() =>
                                {
                                    PopUpManager.ClosePopUp();

                                    //Se promo è diversa allora inserisco un nuovo documento
                                    IndicatoriFunzioniItemType functionEnum;
                                    if (MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out functionEnum))
                                    {
                                        LancioCreazioneDocumento(CacheUtility.GetClientiCache(Ambiente.ambienteCorrente).FirstOrDefault(c => c.CodiceInterno == TestataModel.TestataOrdine.ClienteDoc.CodiceInterno), functionEnum);
                                    }
                                });

                            }
                        });
                        // The break ends the case once the dialog is open. The user's answer is
                        // handled later in its commands.
                        break;
                    }

                    //SE ESISTONO PROMO BLOCCANTI
                    PromozioniBloccantiView promoPopUpCambioCliente = new PromozioniBloccantiView(TestataOrdine.PromozioneBloccanteCambioCliente = true)
                    {
                        CustomTitle = TranslateHelper.GetLabel("GestioneOrdine.LabelPromozioniBloccanti")
                    };
                    PopUpManager.OpenPopUp(promoPopUpCambioCliente);
                    promoPopUpCambioCliente.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });

                    promoPopUpCambioCliente.ConfirmCommand = new Command(() =>
                    {
                        // On confirm, the popup closes first. The ConfermatoCambioCliente flag
                        // then decides between asking again and applying the change.
                        PopUpManager.ClosePopUp();
                        //SE E' STATO CONFERMATO IL CAMBIO CLIENTE, MA PRECEDENTEMENTE SELEZIONATO IL PULSANTE ANNULLA
                        if (!promoPopUpCambioCliente.ConfermatoCambioCliente)
                        {
                            // A yes answer marks the popup confirmed, clears its promotion list
                            // and reruns this method. RiferimentoContatto is not changed, so the
                            // run enters the null case again and opens a fresh popup.
                            AlertPopUpViewModel alert = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.ModificaCliente"), TranslateHelper.GetLabel("GestioneOrdineMvvm.ModificareCliente"), TranslateHelper.GetLabel("LabelSi"), TranslateHelper.GetLabel("LabelNo"), true, true, PopUpManager.HEIGHT_POPUP, PopUpManager.WIDTH_POPUP);
                            PopUpManager.OpenPopUp(alert);
                            alert.CloseCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();
                            });

                            alert.ConfirmCommand = new Command(() =>
                            {
                                PopUpManager.ClosePopUp();
                                promoPopUpCambioCliente.ConfermatoCambioCliente = true;
                                promoPopUpCambioCliente.PromozioniBloccanti = null;

                                //Se l'utente annulla ritornerò a ChangeClients
                                //Rieseguo altrimenti
                                SelezioneClienteModello_TerzoLivello(rigaOrdineListDaRipristinareNelCarrello);
                            });

                            // Returning here keeps the change below from running until the user
                            // answers the question.
                            return;
                        }

                        //SE E' STATO CONFERMATO IL CAMBIO CLIENTE, MA PRECEDENTEMENTE NON SELEZIONATO IL PULSANTE ANNULLA
                        //SE HA CONFERMATO CAMBIO CLIENTE CHIMANDO IL METODO SelezioneClienteModello_TerzoLivello() CON IL VALORE promoPopUpCambioCliente.ConfermatoCambioCliente = true, il 
                        //metodo chiama un aggiornamento statico per ogni promo bloccante
                        GestioneDocumento.ChangeCliente(Login.BraneLio.Ambiente.ambienteCorrente, TestataModel.TestataOrdine);
                        TestataOrdine.PromozioniBloccanti = null;

                        // result starts true and is ANDed with each recalculation. &= does not
                        // short-circuit, so every promotion is still recalculated after a failure.
                        // Example: true, false, true gives false.
                        result = true;
                        foreach (var y in rigaOrdineListDaRipristinareNelCarrello.PromozioniBloccanteApplicata)
                        {
                            result &= GestioneDocumento.RicalcolaPromozioneBloccante(Login.BraneLio.Ambiente.ambienteCorrente, TestataModel.TestataOrdine, y);
                        }

                        // The applied list is replaced with a new empty list before it is filled
                        // again from the refreshed header list.
                        rigaOrdineListDaRipristinareNelCarrello.PromozioniBloccanteApplicata = new List<PromozioneBloccante>();

                        if (result)
                        {
                            //PRIMA DI CHIAMARE IL REFRESH SULLO STATO DELLE PROMO BLOCCANTI PER OGNI RIGA 
                            //BISOGNA CHIAMARE IL METODO GestioneDocumento.ChangeCliente() PERCHÈ AL SUO INTERNO IMPOSTA LA PROMO BLOCCANTE.APPLICATA = FALSE
                            //PER PERMETTERE IL RICALCOLO
                            GestioneDocumento.RefreshPromoBloccanti(Ambiente.ambienteCorrente, TestataModel.TestataOrdine);
                            // The header's list was set to null above, so this step relies on
                            // RefreshPromoBloccanti having filled it again.
                            TestataModel.TestataOrdine.PromozioniBloccanti.ForEach(i => rigaOrdineListDaRipristinareNelCarrello.PromozioniBloccanteApplicata.Add(i));

                            // The single passed row is saved. Only a successful save reloads the
                            // cart and sends the three refresh messages.
                            if (GestioneDocumento.SalvaRigheOrdineDaCarrello(Ambiente.ambienteCorrente, TestataModel.TestataOrdine, false, new List<RigaOrdine> { rigaOrdineListDaRipristinareNelCarrello }, false, false))
                            {
                                CarrelloModel.RicaricaListaPerCambioPromozione();

                                // The _FunctionId suffix makes only this function instance's
                                // subscribers react.
                                Xamarin.Forms.MessagingCenter.Send<string>(string.Empty, $"{Utility.MESSAGE_CENTER_MODIFICA_DETTAGLI_RIGA_ORDINE_CARRELLO}_{FunctionId}");
                                Xamarin.Forms.MessagingCenter.Send<string>(string.Empty, $"{Utility.MESSAGE_CENTER_UPDATE_TOTALI_DOCUMENTO}_{FunctionId}");
                                Xamarin.Forms.MessagingCenter.Send<string>(string.Empty, $"{Utility.MESSAGE_CENTER_PERCENTUALE_SCONTO_GLOBALE}_{FunctionId}");
                            }
                        }
                        else
                        {
                            // If any recalculation failed, the row is removed from the cart, every
                            // popup type is closed and the function itself is closed.
                            RemoveRigaOrdineCarrello(rigaOrdineListDaRipristinareNelCarrello, true);
                            PopUpManager.CloseAllTypePopups();
                            CloseFunction();
                        }
                    });

                    break;
            }
        }

        #region Helper

        /// <summary>
        /// Wires the commands of an alert created by the caller. Closing it only refreshes blocking
        /// promotions. Confirming opens a second alert. Either button of the second alert refreshes
        /// blocking promotions, and its confirm also removes the applied contract and reprices the
        /// whole document.
        /// </summary>
        private void RitornoOCaricamentoRichiest_SecondoLivello(AlertPopUpViewModel alert, RigaOrdine rigaOrdineListDaRipristinareNelCarrello)
        {
            alert.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                GestioneDocumento.RefreshPromoBloccanti(Ambiente.ambienteCorrente, TestataModel.TestataOrdine);
            });

            alert.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                AlertPopUpViewModel alertFinale = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestionePromoMvvm.TrattamentiMancanti"), TranslateHelper.GetLabel("GestionePromoMvvm.ComportamentoPromoDisattivato"), TranslateHelper.GetLabel("GestioneCarrello.Ok"), 200, 400);
                PopUpManager.OpenPopUp(alertFinale);
                alertFinale.CloseCommand = new Xamarin.Forms.Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    GestioneDocumento.RefreshPromoBloccanti(Ambiente.ambienteCorrente, TestataModel.TestataOrdine);
                });

                alertFinale.ConfirmCommand = new Command(() =>
                {

                    PopUpManager.ClosePopUp();
                    GestioneDocumento.RefreshPromoBloccanti(Ambiente.ambienteCorrente, TestataModel.TestataOrdine);

                    // The contract is cleared on both the header and the contracts model before
                    // the header is saved, so the saved header carries no contract.
                    TestataOrdine.ContrattoApplicato = null;
                    TestataModel.ContrattiModel.SelectedContract = null;

                    GestioneDocumento.UpdateTestataOrdine(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine);
                    // Row prices are updated after the header save, so they use the header without
                    // a contract.
                    GestioneDocumento.AggiornaPrezzaturaRigheOrdine(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine);
                    // The label shows the payment description when CoppiaValori.IsNullOrEmpty is
                    // false. Otherwise it shows the payment code as text, or null when there is no
                    // payment.
                    LabelHeaderContratti = !CoppiaValori.IsNullOrEmpty(TestataOrdine.DescrizionePagamento) ? TestataOrdine.DescrizionePagamento.Descrizione : TestataOrdine.DescrizionePagamento?.Codice?.ToString();
                    TestataModel.ContrattiModel.ListaContratti.ForEach(c => c.IsSelected = false);

                    // If the search model has no Clear command, ?. skips the call.
                    RicercaModel.Clear?.Execute(null);

                    // For each persisted cart item, prices are reloaded only when
                    // RicalcolaPrezzaturaDaRigaOrdine returns a non-null result. Drawing
                    // visibility and the row promotion are reloaded for every item.
                    foreach (var item in CarrelloModel.DatabaseCartItems)
                    {
                        if (GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataModel.TestataOrdine, item.RigaOrdine) != null)
                            item.LoadPrezzaturaRigaOrdine();
                        item.LoadVisibilitaDisegnoGrafico();
                        item.LoadPromozioneRigaOrdine(TestataModel.TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili);
                    }
                    MessagingCenter.Send(string.Empty, $"{Utility.MESSAGE_CENTER_UPDATE_TOTALI_DOCUMENTO}_{FunctionId}");
                    // After the totals message, ContrattoApplicato ends as an empty string rather
                    // than null.
                    TestataOrdine.ContrattoApplicato = "";
                });
            });
        }

        #endregion

        #endregion

        #region Selezione Variante

        #region Panel Carrello_TagliaColore e PanelPromoAssortimento
        /// <summary>
        /// Saves the rows of the active panel: the size/color cart rows when that panel is open,
        /// otherwise the promotion assortment rows. On success, that panel is closed and prints,
        /// promotion grid and cart are reloaded.
        /// </summary>
        private void SelectedCellTagliaColorePromoAssortimento_TerzoLivello()
        {
            bool result = GestioneDocumento.SalvaRigheOrdineDaCarrello(Ambiente.ambienteCorrente, TestataModel.TestataOrdine, false, IsOpenPanelCarrelloTagliaColore ? TagliaColoreCarrelloModel.RigheOrdineList.Select(i => i.RigaOrdine).ToList() : PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.Select(i => i.RigaOrdine).ToList(), null, true);

            // The size/color list is cleared whatever the save result, even when the assortment
            // panel was the source.
            TagliaColoreCarrelloModel.RigheOrdineList.Clear();

            if (result)
            {
                if (IsOpenPanelCarrelloTagliaColore)
                    ClosePanelCarrelloTagliaColoreCommand?.Execute(null);
                else
                    PromozioniPanelViewModel.PanelAssortimento.CloseAssortimentoCommand?.Execute(null);

                // A null customer code is passed when the document has no customer.
                LoadConfigurazioneStampePDF(TestataModel.TestataOrdine.ClienteDoc != null ? TestataModel.TestataOrdine.ClienteDoc.Codice : null);
                LoadGridOrdiniPromozioni();

                CarrelloModel.RicaricaListaPerCambioPromozione();
            }
        }
        #endregion

        #region Panel Modifica Ordine
        /// <summary>
        /// Reacts to a variant cell toggle. It hides or shows the matching persisted cart row and
        /// saves or updates as each case needs. If the row is shown again it adds a new variant row
        /// under it, then recomputes totals and, with a real payment contract, reprices.
        /// </summary>
        private void SelectedVariante_PrimoLivello(CellVariantiViewModel selected)
        {
            // Nothing happens without a customer, or when the variant's article code equals the
            // customer's CodiceInterno.
            if (TestataOrdine.ClienteDoc == null ||
                selected.RigaOrdine.art.CodiceInterno.Equals(TestataOrdine.ClienteDoc.CodiceInterno))
                return;

            //IL try-catch E' INUTILE QUA, LA FUNZIONE SalvaRigheOrdine_Default(...) HA GIÀ UN SUO trt-cacth, HO PROVATO A SIMULARE UN ERRORE
            //MA NON VIENE MAI LANCIATA NESSUNA EXCEPTION

            //QUANDO SI AGGIUNGE/RIMUOVE UNA RIGA IL METODO SULLE RIGHE DEL CARRELLO DA EFFETTUARE E'
            //UPDATE CARTITEMS -> E NON IL METODO AddCarrello(...) QUI IMPLEMENTATO PER POTER SALVARE A DB
            // COSI FUNZIONA PER SCENDITA_CAMBIACLIENTE, MAX_OPZIONI, MAX_INSERIBILE e MODIFICAFORZATA

            try
            {
                RigaOrdineCarrelloViewModel rigaOrdineViewSelectedAppoggio = null;
                foreach (RigaOrdineCarrelloViewModel variante in CarrelloModel.DatabaseCartItems)
                {
                    // Only the first persisted row with the same IdRiga is handled, because of
                    // the break below.
                    if (variante.RigaOrdine.IdRiga.Equals(selected.RigaOrdine.IdRiga) &&
                       !variante.RigaOrdine.art.CodiceInterno.Equals(TestataOrdine.ClienteDoc.CodiceInterno))
                    {
                        // A deselected cell hides the row. Example: IsSelected false gives
                        // RigaOrdineNonVisibile true.
                        variante.RigaOrdineNonVisibile = !selected.IsSelected;

                        //LA RIMOZIONE di scendita cambiacliente VIENE ESEGUITA AL CLICK SULLA CELL
                        if (variante.RigaOrdineNonVisibile.Value && !selected.IsSelected &&
                           variante.RigaOrdine.CodiceCausaleRigaOrigine.Equals(Utility.CODICE_CAUSALE_RIGA_ORIGINE_SCENDITA_CAMBIACLIENTE))
                            Instance_SalvaRigheOrdine_Default(null, false);
                        else if (!variante.RigaOrdineNonVisibile.Value && IsOrdineDiReso)
                        {
                            // In a return order, showing a row hides every filtered row whose
                            // IdRigaDiRiferimento points to it, then saves.
                            CarrelloModel.FilteredCartItems.Where(x => x.RigaOrdine.IdRigaDiRiferimento != null &&
                                                                  x.RigaOrdine.IdRigaDiRiferimento.Equals(variante.RigaOrdine.IdRiga)).ToList().ForEach(i => i.RigaOrdineNonVisibile = true);
                            Instance_SalvaRigheOrdine_Default(null, false);
                        }
                        else if (!variante.RigaOrdineNonVisibile.Value)
                        {
                            rigaOrdineViewSelectedAppoggio = variante;
                            // Rows are written only when no item in that row's own cart model is
                            // hidden. The update list keeps rows whose flag is null or false.
                            if (variante.CarrelloModel.CartItems.Where(x => x.RigaOrdineNonVisibile.HasValue && x.RigaOrdineNonVisibile.Value).ToList().Count() == 0)
                                GestioneDocumento.AggiornaRigheOrdineDaCarrello(Ambiente.ambienteCorrente, variante.CarrelloModel.CartItems.Where(x => !x.RigaOrdineNonVisibile.HasValue || (x.RigaOrdineNonVisibile.HasValue && !x.RigaOrdineNonVisibile.Value)).Select(x => x.RigaOrdine).ToList(), true, TestataOrdine);
                        }
                        break;
                    }
                }


                //rigaOrdineViewSelectedAppoggio != null -> succede quando seleziono una variante al di fuori della riga cambiacliente
                //quindi inserisco la variante
                if (rigaOrdineViewSelectedAppoggio != null && TestataModel != null && TestataModel.TestataOrdine.ClienteDoc != null)
                {
                    RigaOrdine nuovaRigaOrdine = new RigaOrdine();
                    nuovaRigaOrdine.Cliente = TestataModel.TestataOrdine.ClienteDoc;
                    nuovaRigaOrdine.TestataOrdine = TestataModel.TestataOrdine;
                    nuovaRigaOrdine.DescrizioneArticolo = selected.RigaOrdine.DescrizioneArticolo;
                    nuovaRigaOrdine.art = selected.RigaOrdine.art;
                    nuovaRigaOrdine.CodiceInternoArticoloDiRiferimento = selected.RigaOrdine.CodiceInternoArticoloDiRiferimento;
                    // Goods are loaded unless the order is a pre-distribution order.
                    nuovaRigaOrdine.CaricoMerce = !TestataOrdine.IsOrdinePreDistribuzione;
                    // The default row is built from the parent row's RigaVariante and the selected
                    // article code.
                    GestioneDocumento.AddCarrelloRigheOrdinePartenzaDefault(Ambiente.ambienteCorrente, nuovaRigaOrdine, TestataOrdine, rigaOrdineViewSelectedAppoggio.RigaOrdine.RigaVariante, nuovaRigaOrdine.art.CodiceInterno);
                    // The child list is created on first use, so the Add below never meets null.
                    if (rigaOrdineViewSelectedAppoggio.RigaOrdine.listaRigheTagliaColore == null)
                        rigaOrdineViewSelectedAppoggio.RigaOrdine.listaRigheTagliaColore = new List<RigaOrdine>();
                    rigaOrdineViewSelectedAppoggio.RigaOrdine.listaRigheTagliaColore.Add(nuovaRigaOrdine);
                    LoadConfigurazioneStampePDF(TestataModel.TestataOrdine.ClienteDoc.Codice);

                    // Hidden rows are first copied into NewCartItemsForRemove and then removed
                    // from FilteredCartItems. Each pass builds a ToList() copy so the removal does not
                    // change the sequence being enumerated.
                    CarrelloModel.FilteredCartItems.Where(x => x.RigaOrdineNonVisibile != null && x.RigaOrdineNonVisibile.HasValue && x.RigaOrdineNonVisibile.Value).ToList().ForEach(j => NewCartItemsForRemove.Add(j));
                    CarrelloModel.FilteredCartItems.Where(x => x.RigaOrdineNonVisibile != null && x.RigaOrdineNonVisibile.HasValue && x.RigaOrdineNonVisibile.Value).ToList().ForEach(j => CarrelloModel.FilteredCartItems.Remove(j));

                }

                // Totals are recomputed with the false argument whether or not a row was added.
                Calcolo_TotaliDocumento(false);

                //SE ESISTE UN CONTRATTO, BISOGNA RICALCOLARE LA PRAZZATURA
                if (TestataOrdine.TipoDoc != TipoDocumento.VenditePreventivo && !CoppiaValori.IsNullOrEmpty(TestataOrdine.DescrizionePagamento) && !String.IsNullOrEmpty(TestataOrdine.DescrizionePagamento.Codice) &&
                      !"VUOTO".Equals(TestataOrdine.DescrizionePagamento.Codice.ToUpper()))
                    GestioneDocumento.SalvaRigheOrdine_Default(Ambiente.ambienteCorrente, TestataModel.TestataOrdine, null, false);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Opens the history popup for lastOrdine. The work happens when it raises
        /// OpenDetailDocument with a document and a state string.
        /// </summary>
        private void ImpostaInCassa_SecondoLivello(TestataOrdine lastOrdine)
        {
            BraneLio.Forms.PopUpMvvm.History.SelectDocumentHistoryPopUpViewModel select = new PopUpMvvm.History.SelectDocumentHistoryPopUpViewModel(lastOrdine);
            PopUpManager.OpenPopUpHistory(select);
            select.OpenDetailDocument += (document, state) =>
            {
                PopUpManager.CloseAllTypePopups();
                // OpenDocument returns the stored rows and fills dettagli with the quick registry
                // data used further down.
                List<RigaOrdine> righe = GestioneDocumento.OpenDocument(Ambiente.ambienteCorrente, document.IDElaborazione, document.ProgressivoElaborazione, out AnagraficaRapida dettagli, true);
                // Successiva comes from the document, or else from the customer's last customer
                // order.
                TestataOrdine.Successiva = document.Successiva != null ? document.Successiva : GestioneDocumento.GetLastOrderFromClienteAndTipoDocumento(Ambiente.ambienteCorrente, TestataModel.TestataOrdine.ClienteDoc, TipoDocumento.OrdineCliente);
                if (righe != null && righe.Count > 0)
                {
                    // document is replaced by each return value: look-at cleanup, then TipoSaldoOrdine
                    // fallback, then the promotion check, then the header save.
                    document = GestioneDocumento.CleanLookAtRighe(Ambiente.ambienteCorrente, document, righe);
                    // A missing TipoSaldoOrdine on the document is taken from the current header.
                    document.TipoSaldoOrdine = document.TipoSaldoOrdine != null ? document.TipoSaldoOrdine : TestataOrdine.TipoSaldoOrdine;
                    document = GestioneDocumento.CheckPromoApplicateOnTestata(Ambiente.ambienteCorrente, document, righe);
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, document);

                    //Update totali & promo
                    GestioneDocumento.RefreshPromoBloccanti(Ambiente.ambienteCorrente, TestataOrdine);
                    GestioneDocumento.LoadCliente(Ambiente.ambienteCorrente, TestataOrdine);
                    GestioneDocumento.RicalcolaImportiDocumento(Ambiente.ambienteCorrente, TestataOrdine, righe);
                    LoadTestataOrdine();
                    LoadPromozioneTestataOrdine();
                    // State "TESTATA" or "Modifica" saves every history row. Any other state
                    // copies only the row matching the selected cart item's article.
                    if (state == "TESTATA" || state == "Modifica")
                    {
                        GestioneDocumento.SalvaRigheOrdineDaCarrello(Ambiente.ambienteCorrente, TestataOrdine, false, righe, true, true);
                    }
                    else
                    {
                        // The first history row with the selected cart item's article code is
                        // taken. A match is required, because copia is used right away.
                        RigaOrdine copia = righe.FirstOrDefault(x => x.art.CodiceInterno.Equals(CarrelloModel.SelectedItem.RigaOrdine.art.CodiceInterno));
                        // The generated id takes the database IdRiga, so the copy is identified by
                        // the stored row.
                        copia.IdRigaGenerato = copia.IdRiga.ToString();

                        // When the row's article code equals the customer's CodiceInterno, the row
                        // carries customer registry data. Anagr, the name and the address fields
                        // from dettagli go into the header, which is saved. If
                        // CaricaInformazioniCliente succeeds, customer info is also reloaded in
                        // the background.
                        if (TestataOrdine.ClienteDoc.CodiceInterno == copia.art.CodiceInterno)
                        {
                            TestataOrdine.Anagr = copia.KeyLookAtRiga;
                            TestataOrdine.ClienteDoc.RagioneSociale = !string.IsNullOrEmpty(copia.DescrizioneArticolo) ? copia.DescrizioneArticolo : copia.art.Descrizione;
                            TestataOrdine.ClienteDoc.InizializzaDatiAnagrafica(dettagli.Ragsoc, dettagli.Indirizzo, dettagli.Cap, dettagli.Localita, dettagli.Prov, dettagli.Stato, dettagli.PartitaIva, dettagli.CodiceFiscale, dettagli.Telefono, TestataOrdine.DataRegistrazione);
                            TestataOrdine.ClienteDoc.IndirizzoSedeLegale.EMailAddress = dettagli.Email1;
                            TestataOrdine.ClienteDoc.EmailPEC = dettagli.Email2;
                            GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                            if (GestioneDocumento.CaricaInformazioniCliente(Ambiente.ambienteCorrente, TestataModel.TestataOrdine))
                                CaricaInformazioniClienteInBackground(null);
                        }
                        // The row's price lock follows the document's PrezzoSuRigaBloccato.
                        copia.LookAtModello.SetStatoPrezzoRigaOrdine(document.PrezzoSuRigaBloccato);
                        // The new cart view model gets its own CarrelloViewModel that holds only
                        // itself. It is added to the filtered list, selected and scrolled to by
                        // IdRiga.
                        RigaOrdineCarrelloViewModel model = new RigaOrdineCarrelloViewModel(copia, null, false, false, IsOrdineDiReso, FunctionId);
                        model.CarrelloModel = new CarrelloViewModel();
                        model.CarrelloModel.CartItems.Add(model);
                        CarrelloModel.FilteredCartItems.Add(model);
                        CarrelloModel.SelectedItem = model;
                        SelectRigaCarrelloAndScrollTo(copia.IdRiga.ToString());
                    }
                }
                else
                {
                    // When no rows come back, only an alert is shown, and both of its buttons just
                    // close it.
                    AlertPopUpViewModel alert = new AlertPopUpViewModel("Attenzione", "Non è stato possibile recuperare il documento storico", TranslateHelper.GetLabel("GestioneCarrello.Ok"), 300, 400);
                    PopUpManager.OpenPopUp(alert);
                    alert.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });
                    alert.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });
                }
            };
        }

        /// <summary>
        /// Saves the visible rows of the selected item's own cart with the header price lock.
        /// Success reloads stock and delivery code, takes the row in charge, clears the contract
        /// and, unless isAutoContratto has a value, sends three messages. Failure recomputes
        /// totals, sends the messages and shows a warning.
        /// </summary>
        private void ModificaFormaPagamentoRigaOrdine_Secondo_Livello(CoppiaValori selectedPagamento, bool? isAutoContratto)
        {
            //SE IL METODO PER SALVARE HA ESITO NEGATIVO NON INIZIALIZZATE IN BACKGROUND
            if (GestioneDocumento.AggiornaRigheOrdineDaCarrello(Ambiente.ambienteCorrente, CarrelloModel.SelectedItem.CarrelloModel.CartItems.Where(x => !x.RigaOrdineNonVisibile.HasValue || (x.RigaOrdineNonVisibile.HasValue && !x.RigaOrdineNonVisibile.Value)).Select(x => x.RigaOrdine).ToList(), TestataOrdine.PrezzoSuRigaBloccato, TestataOrdine))
            {
                // Stock is loaded for the selected row's article with the false flag before the
                // first delivery code is opened.
                GestioneDocumento.LoadGiacenzeArticoli(Ambiente.ambienteCorrente, CarrelloModel.SelectedItem.RigaOrdine.art, false);
                CarrelloModel.OpenFirstCodiceConsegna();

                if (GestioneDocumento.PresaInCaricoRigaOrdine(Ambiente.ambienteCorrente, TestataModel.TestataOrdine, CarrelloModel.SelectedItem.RigaOrdine))
                {
                    LoadConfigurazioneStampePDF(TestataModel.TestataOrdine.ClienteDoc != null ? TestataModel.TestataOrdine.ClienteDoc.Codice : string.Empty);
                    TestataOrdine.ContrattoApplicato = null;
                    // When isAutoContratto has a value, no messages are sent on this path.
                    if (isAutoContratto != null)
                    {
                    }
                    else
                    {
                        // Messages go out in order: the row detail with the row itself, then the
                        // cart rows, then the totals.
                        MessagingCenter.Send(CarrelloModel.SelectedItem.RigaOrdine, $"{Utility.MESSAGE_CENTER_MODIFICA_DETTAGLI_RIGA_ORDINE}_{FunctionId}");
                        MessagingCenter.Send(string.Empty, $"{Utility.MESSAGE_CENTER_MODIFICA_DETTAGLI_RIGA_ORDINE_CARRELLO}_{FunctionId}");
                        MessagingCenter.Send(string.Empty, $"{Utility.MESSAGE_CENTER_UPDATE_TOTALI_DOCUMENTO}_{FunctionId}");
                    }
                }
            }
            else
            {
                Calcolo_TotaliDocumento();
                MessagingCenter.Send(CarrelloModel.SelectedItem.RigaOrdine, $"{Utility.MESSAGE_CENTER_MODIFICA_DETTAGLI_RIGA_ORDINE}_{FunctionId}");
                MessagingCenter.Send(string.Empty, $"{Utility.MESSAGE_CENTER_MODIFICA_DETTAGLI_RIGA_ORDINE_CARRELLO}_{FunctionId}");
                MessagingCenter.Send(string.Empty, $"{Utility.MESSAGE_CENTER_UPDATE_TOTALI_DOCUMENTO}_{FunctionId}");
                Utility_view.ShowMessageAlert($"Impossibile caricare le promozioni dello sconto calcolato in cassa\nRimossa la promozione associata alla prezzatura selezionata", "GestioneOrdineMvvm.Attenzione");
            }
        }
        #endregion

        #endregion

        #region Ricerca Tavolozza

        /// <summary>
        /// Toggles an article in the active panel. If the article is present by code, every row
        /// with it is removed. If it is absent, a fresh row is built for the current header and
        /// added. The size/color cart panel takes priority over the assortment panel.
        /// </summary>
        private void RigheOrdineSelected_RicercaPromoAssortimento_SecondoLivello(RigaOrdine currentArticolo)
        {
            //SE il codice prodotto è accessorio, alternativo o correlato non lo aggiungo nel panel
            if (!String.IsNullOrEmpty(currentArticolo.CodiceCausaleRigaOrigine))
                return;

            if (IsOpenPanelCarrelloTagliaColore)
            {
                // ToList copies the matches first, so removing from the list does not change the
                // sequence being enumerated.
                if (TagliaColoreCarrelloModel.RigheOrdineList != null && TagliaColoreCarrelloModel.RigheOrdineList.FirstOrDefault(x => x.RigaOrdine.art.CodiceInterno.Equals(currentArticolo.art.CodiceInterno)) != null)
                    TagliaColoreCarrelloModel.RigheOrdineList.Where(x => x.RigaOrdine.art.CodiceInterno.Equals(currentArticolo.art.CodiceInterno)).ToList().ForEach(x => TagliaColoreCarrelloModel.RigheOrdineList.Remove(x));
                else
                {
                    RigaOrdine rigaOrdineNuova = new RigaOrdine();
                    rigaOrdineNuova.TestataOrdine = TestataModel.TestataOrdine;
                    // The new row is initialized with the default third discount, the
                    // environment's PDR unit price and the zero-quantity setting for new articles.
                    rigaOrdineNuova.InizializzazioneImpostaDatiArticoliOrdineView(currentArticolo.art, currentArticolo.art.Codice,
                          currentArticolo.DescrizioneArticolo, TestataModel.TestataOrdine.PkDocDefinitivo.CausaleDocumento, Ambiente.ambienteCorrente.ParametriDAL.PercSconto3Default, Ambiente.ambienteCorrente.PrezzoUnitarioRigaOrdinePDR
                          , null, Ambiente.ambienteCorrente.ParametriDAL.RigheOrdiniNuovoArticoliConQtaZero);
                    TagliaColoreCarrelloModel.AddRigaOrdine(rigaOrdineNuova);
                }
            }
            else
            {
                // Same toggle rule for the assortment list, with the same ToList copy before
                // removal.
                if (PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento != null && PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.FirstOrDefault(x => x.RigaOrdine.art.CodiceInterno.Equals(currentArticolo.art.CodiceInterno)) != null)
                    PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.Where(x => x.RigaOrdine.art.CodiceInterno.Equals(currentArticolo.art.CodiceInterno)).ToList().ForEach(x => PromozioniPanelViewModel.PanelAssortimento.ListaRigheAssortimento.Remove(x));
                else
                {
                    RigaOrdine rigaOrdineNuova = new RigaOrdine();
                    rigaOrdineNuova.TestataOrdine = TestataModel.TestataOrdine;
                    rigaOrdineNuova.InizializzazioneImpostaDatiArticoliOrdineView(currentArticolo.art, currentArticolo.art.Codice,
                          currentArticolo.DescrizioneArticolo, TestataModel.TestataOrdine.PkDocDefinitivo.CausaleDocumento, Ambiente.ambienteCorrente.ParametriDAL.PercSconto3Default, Ambiente.ambienteCorrente.PrezzoUnitarioRigaOrdinePDR
                          , null, Ambiente.ambienteCorrente.ParametriDAL.RigheOrdiniNuovoArticoliConQtaZero);
                    PromozioniPanelViewModel.PanelAssortimento.AddRigaOrdine(rigaOrdineNuova);
                }
            }
        }
        #endregion

        #region Selezione Promo da VisualizzaPromozioniArticoli
        /// <summary>
        /// With idRigaOrdine, the promotion is tied to that cart row. Without it, the first article
        /// of selected.RigheOrdine is wrapped as a normal search result and inserted through
        /// RicercaArticolo_SecondoLivello, after which the promotion is applied to the inserted
        /// row.
        /// </summary>
        private void SelectedPromozioneVisualizzazionePrezzi_QuartoLivello(RigaPromozioneXVisualizzazione selected, string idPromozione, string idRigaOrdine)
        {
            // Starts true so the later .Value reads have a value on every path.
            bool? result = true;
            MessageResult res = new MessageResult();

            if (!string.IsNullOrEmpty(idRigaOrdine))
            {
                // IdRiga is compared as text with idRigaOrdine. A matching cart row is required,
                // because its RigaOrdine is read right away.
                RigaOrdineCarrelloViewModel rigaItemSelezionata = CarrelloModel.FilteredCartItems.Where(i => i.RigaOrdine.IdRiga.ToString().Equals(idRigaOrdine)).FirstOrDefault();
                selected.RigaOrdineDaAssociare = rigaItemSelezionata.RigaOrdine;
            }
            else
            {
                RigaOrdineRicercaViewModel rigaItemSelezionata = RicercaModel.ListResult.Where(i => i.RigaOrdine!= null && i.RigaOrdine.art.CodiceInterno.Equals(selected.RigheOrdine[0].art.CodiceInterno)).FirstOrDefault();
                // The copy shares the same RigaOrdine object and uses the cart model for
                // appearance. It becomes a one-element result list.
                RigaOrdineRicercaViewModel copia = new RigaOrdineRicercaViewModel(selected.RigheOrdine[0], false, null, false, false, 0, IsOrdineDiReso, FunctionId);
                copia.RigaOrdine = selected.RigheOrdine[0];
                copia.NewAppearenceModel = CarrelloModel;
                res = new MessageResult(copia, selected.RigheOrdine[0], new List<RigaOrdineRicercaViewModel>(new List<RigaOrdineRicercaViewModel>() { copia }), Utility.RICERCA_ARTICOLO_NORMALE);
            }

            if (!string.IsNullOrEmpty(idPromozione))
            {
                // The promotion is used only if it is in _promozioniDisponibili with a non-empty
                // behaviour id that, after Trim, is not the header-promotion id.
                TestataPromozioneRidotta promoAttiva = _promozioniDisponibili.FirstOrDefault(p => p.CodicePromozione.Equals(idPromozione));
                if (promoAttiva != null &&
                    !string.IsNullOrEmpty(promoAttiva.IdComportamento) &&
                    !promoAttiva.IdComportamento.Trim().Equals(Utility.ID_COMPORTAMENTO_PROMO_TESTA)
                   )
                {
                    result = RicercaArticolo_SecondoLivello(res);
                    if (result.Value)
                    {
                        // The last row of RicercaModel.ListResult is taken as the one just
                        // inserted.
                        RigaOrdine rigaOrdine = RicercaModel.ListResult.LastOrDefault().RigaOrdine as RigaOrdine;
                        GestioneDocumento.GestisciPromozioneDiRiga(Ambiente.ambienteCorrente, TestataModel.TestataOrdine, rigaOrdine, selected);
                        Calcolo_TotaliDocumento();
                    }
                }
            }
            else
            {
                // Without a promotion id, the row is inserted first and the default promotion is
                // checked afterwards.
                result = RicercaArticolo_SecondoLivello(res);

                if (string.IsNullOrEmpty(idRigaOrdine))
                {
                    if (result.Value)
                    {
                        RigaOrdine rigaOrdine = RicercaModel.ListResult.LastOrDefault().RigaOrdine as RigaOrdine;
                        if (rigaOrdine != null)
                        {
                            // Keeps the promotions whose PromozioniArticoli is non-null and
                            // contains the inserted row's article code.
                            List<TestataPromozioneRidotta> promoPerRigaDisponibili = _promozioniDisponibili.Where(z => z.PromozioniArticoli != null && z.PromozioniArticoli.Contains(rigaOrdine.art.CodiceInterno)).ToList();
                            List<TestataPromozioneRidotta> promoPerOrdine = new List<TestataPromozioneRidotta>();
                            // Add may insert null when no promotion has the default behaviour. The
                            // FirstOrDefault check below then fails, and the promotion is not
                            // applied.
                            promoPerOrdine.Add(promoPerRigaDisponibili.Where(x => x.IdComportamento.Trim().Equals(Utility.ID_COMPORTAMENTO_PROMO_DEFAULT)).FirstOrDefault());
                            if (promoPerOrdine.FirstOrDefault() != null)
                            {
                                GestioneDocumento.GestisciPromozioneDiRiga(Ambiente.ambienteCorrente, TestataModel.TestataOrdine, rigaOrdine, selected);
                                Calcolo_TotaliDocumento();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Selezione Promo Da PromozioniView

        /// <summary>
        /// A promotion with articles whose selected item applies it goes straight to the second
        /// level. Otherwise, no promotion, or a non-blocking promotion or a blocking one not yet
        /// applied without NomeAzione, shows "not activable". Example: a blocking promotion
        /// already applied, or any promotion with a NomeAzione, reaches the second level.
        /// </summary>
        private void SelectedRigheOrdineInPromozione_PrimoLivello(List<RigaOrdine> righeOrdine, TestataPromozioneRidotta selectedPromozione, string idPromozione, PromozioniView applicaStoricoPromozioni)
        {
            // A SECONDO LIVELLO GESTISCO SELECTED - APPLICA PROMO O STORICO PROMO //

            //Nel metodo non viene fatto il controllo della riuscita dell'inserimento delle righe ricercate (eventuale)
            if (selectedPromozione != null && selectedPromozione.PromozioniArticoli?.Trim().Length > 0 && applicaStoricoPromozioni.ItemSelezionato.IsApplicaPromo)
                SelectedRigheOrdineInPromozione_SecondoLivello(righeOrdine, selectedPromozione, idPromozione, applicaStoricoPromozioni);//STORICO PROMO //
            else
            {
                //SE LA PROMO PROPOSTA NON E ATTIVABILE DALL'UTENTE (PROMO GIÀ APPLICATA IN DOCUMENTO) 
                if ((selectedPromozione?.Bloccante != true ||
                      (selectedPromozione.Bloccante && !TestataOrdine.PromozioniBloccanti.Any(x => x.IDPromozione.Equals(selectedPromozione.CodicePromozione) && x.Applicata)))
                    && String.IsNullOrEmpty(selectedPromozione?.NomeAzione))
                {

                    // Both commands only close the alert, so the document is left unchanged.
                    AlertPopUpViewModel alert = new AlertPopUpViewModel("Attenzione", "Promozione non attivabile",
                                   null, TranslateHelper.GetLabel("LabelSi"), true, true, 200, 350);

                    PopUpManager.OpenPopUp(alert);


                    alert.CloseCommand = new Xamarin.Forms.Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });

                    alert.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });
                }
                //SE LA PROMO È ATTIVABILE DALL'UTENTE
                else
                    SelectedRigheOrdineInPromozione_SecondoLivello(righeOrdine, selectedPromozione, idPromozione, applicaStoricoPromozioni);//STORICO PROMO //
            }
        }
        #endregion

        #endregion
    }
}

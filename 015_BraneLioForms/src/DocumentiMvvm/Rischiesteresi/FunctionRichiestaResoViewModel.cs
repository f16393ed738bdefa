/*
 * Drives a screen for return-request documents with two tabs: a document tab, which holds two
 * lists of return documents, one provisional and one definitive, and an article tab, which shows
 * the lines of the selected document. The constructor builds the child list view models first and
 * then hooks their ItemSelected events. Selecting a document rewrites the tab header texts and
 * styles and gives the document to the links panel. Articles are loaded only when the article tab
 * is opened. MessagingCenter subscriptions keyed by FunctionId or ConversationId handle editing,
 * duplicating, deleting and moving documents between the two lists. Duplication runs as a chain of
 * popups: client, then destination, then address block, then causale, then repricing, and the last
 * step opens the new order.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato;
using BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm;
using BraneLio.Forms.GestioneDocumenti;
using BraneLio.Forms.MenuMvvm;
using static BraneLio.Forms.MenuMvvm.MenuView;
using BraneLio.Forms.OrdineMvvm;
using BraneLio.Forms.OrdineMvvm.ChiusuraDocumento;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.DestinazioniCliente;
using BraneLio.Forms.PopUpMvvm.RicercaClienti;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Login.BraneLio.Ambiente;
using static BraneLio.Forms.TranslateHelper;
using static BraneLio.Forms.StyleHelper;
using static Login.BraneLio.Entity.NodoListaFieldGUI;

namespace BraneLio.Forms.DocumentiMvvm.Rischiesteresi
{
    /// <summary>
    /// Every piece of screen state lives in properties that raise change notifications. The
    /// constructor's lambdas are the only places that write them, apart from the field initializers
    /// below.
    /// </summary>
    public class FunctionRichiestaResoViewModel : FunctionViewModelBase, IDisposable
    {
        /// <summary>
        /// The order of steps matters here. The child view models must exist before their
        /// ItemSelected events can be subscribed and before the commands that read them are
        /// created. ConversationId and the other field initializers have already run before this
        /// body starts, so they can be used here.
        /// </summary>
        public FunctionRichiestaResoViewModel()
        {
            // Runs first, so the request for open document headers is sent as soon as the view
            // model is created.
            ClearDocumentiVuoti();

            // Both links panels start with no client, article or document. Each receives this
            // instance's ConversationId, and the close subscription below uses the same Guid. The
            // document and article are assigned later, when the user selects items.
            PannelloCollegamentiArticolo = new PannelloCollegamentiArticoloViewModel(null, null, null, null, TipoCollegamenti.Archivio, TipoCategoria.Menu, TipoCategoriaDocumenti.None, true, ConversationId);
            PannelloCollegamentiDocumento = new PannelloCollegamentiDocumentoViewModel(null, null, null, null, TipoCollegamenti.Documento, TipoCategoria.Menu, TipoCategoriaDocumenti.Provvisorio, true, ConversationId);
            // The same FunctionId is the suffix of every per-function message name this
            // constructor subscribes to, such as EliminaDocumenti and SpostaInDefinitivi.
            TabListaDocumentiRichiestaResi = new TabListaDocumentiRichistaResoViewModel(FunctionId);
            TabListaArticoliNonInoltrati = new TabListaArticoliNonInoltratiMvvmViewModel(true, FunctionId);

            // ShowListaDocumenti and ShowListaArtcoli always set IsActiveTabDocumento and
            // IsActiveTabArticolo to opposite values. CollegamentiOpen and OpenFiltro use these
            // flags to decide which panel or filter to act on.
            ShowListaDocumenti = new Command(() =>
            {
                IsActiveTabDocumento = true;
                IsActiveTabArticolo = false;
            });
            ShowListaArtcoli = new Command(() =>
            {
                IsActiveTabDocumento = false;
                IsActiveTabArticolo = true;

                // Takes its first value from the article selection as it stands before any reload.
                // The branches further down may overwrite it.
                IsBottoneCollegamentiVisibile = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato != null;

                // Articles are reloaded only when the active sub-list has a selection whose
                // IDElaborazione differs from the document already loaded. For example, if
                // document 42 is loaded and 42 is still selected, the current list is kept. If 43
                // is selected, the lines of 43 are loaded.
                if (TabListaDocumentiRichiestaResi.IsActiveTabResiProvvisori && TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato != null && TabListaArticoliNonInoltrati.ListaArticoli.IdDocumentoSelezionato != TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato?.TestataOrdine.IDElaborazione)
                {
                    TabListaArticoliNonInoltrati.ListaArticoli.CaricaListaArticoliDaDocumenti(TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato.TestataOrdine);
                }
                else if (TabListaDocumentiRichiestaResi.IsActiveTabResiDefinitivi && TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato != null && TabListaArticoliNonInoltrati.ListaArticoli.IdDocumentoSelezionato != TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato?.TestataOrdine.IDElaborazione)
                {
                    TabListaArticoliNonInoltrati.ListaArticoli.CaricaListaArticoliDaDocumenti(TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato.TestataOrdine);
                }

                // Runs after the possible reload and refreshes the article header with the same
                // steps as the article ItemSelected handler. Whether this branch or the reset
                // branch runs depends on whether an article is selected.
                if (TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato != null)
                {
                    // The lookup by CodiceInterno must return an article, because Codice and
                    // Descrizione are read from it without a null check.
                    Articolo articolo = ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.CodiceInterno);
                    IsVisibileTabArticolo = true;
                    TabArt_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Articoli");
                    TabArt_Text2 = articolo.Codice;
                    TabArt_Text3 = articolo.Descrizione;
                    StileLabelArt2 = GetStileFromCodice("labelNera12B(T)");
                    StileLabelArt3 = GetStileFromCodice("labelNera12B(T)");
                    // The client comes from the document panel. The null-conditional operator
                    // yields null when no document has been set on that panel.
                    PannelloCollegamentiArticolo.Cliente = PannelloCollegamentiDocumento.Documento?.ClienteDoc;
                    PannelloCollegamentiArticolo.Articolo = articolo;
                    IsBottoneCollegamentiVisibile = true;

                    // The size-and-colour area and the article list get the same value. For
                    // example, an article managed by colours but not sizes gives true, and one
                    // managed by neither gives false.
                    TabListaArticoliNonInoltrati.IsVisibileTagliaEColore = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoAColori || TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoATaglie;
                    TabListaArticoliNonInoltrati.IsVisibileListaArticoli = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoAColori || TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoATaglie;
                }
                else
                {
                    // With no article selected, the header shows a prompt in the labelRossaPiccola
                    // style. The links button is hidden, and the CanExecute delegate of
                    // CollegamentiOpen returns this same flag.
                    TabArt_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Articoli");
                    TabArt_Text2 = string.Empty;
                    TabArt_Text3 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareArticolo");
                    StileLabelArt3 = GetStileFromCodice("labelRossaPiccola");
                    IsBottoneCollegamentiVisibile = false;
                }
            });
            // Handles selection in the provisional list. A null selection resets the document
            // header to its prompt, hides the article tab and the links button, and stops there.
            TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelected += (sender, e) =>
            {
                if (TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato == null)
                {
                    //Resetto titolo tab
                    TabDoc_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = GetStileFromCodice("labelRossaPiccola");
                    IsVisibileTabArticolo = false;
                    IsBottoneCollegamentiVisibile = false;
                    return;
                }

                // These two flags record which list the current selection came from. The
                // definitive handler sets them the other way round.
                _isProvvisori = true;
                _isDefinitivo = false;

                // Clears the definitive list's selection so that at most one document is selected
                // across both lists. This happens before the header texts are written, so if
                // clearing fires the other list's handler, its reset is overwritten by the values
                // set below.
                TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato = null;

                // Aggiorno i contenuti della barra delle tab documento e articolo
                TabDoc_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Provvisorio");
                // Needs DataOraUltimoAggiornamento to have a value, because .Value is read without
                // a check. For example, an IDElaborazione of 57 gives "57 - " followed by the
                // timestamp in dd-MM-yyyy HH:mm format.
                TabDoc_Text3 = $"{TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato.TestataOrdine.IDElaborazione} - {TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato.TestataOrdine.DataOraUltimoAggiornamento.Value.ToString("dd-MM-yyyy HH:mm")}";
                StileLabelDoc3 = GetStileFromCodice("labelNera12(T)");

                // Resetto il numero dei documenti e articoli
                IsVisibileTabArticolo = true;

                // The article header now asks the user to load the articles. The lines are not
                // fetched here; ShowListaArtcoli fetches them when the article tab is opened.
                TabArt_Text1 = string.Empty;
                TabArt_Text2 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.CaricaArticoli");
                TabArt_Text3 = string.Empty;
                StileLabelArt2 = GetStileFromCodice("labelRossa15B(T)");
                IsBottoneCollegamentiVisibile = true;
                // The document panel gets the header and its ClienteDoc. ShowListaArtcoli and the
                // article handler later copy this ClienteDoc into the article panel.
                PannelloCollegamentiDocumento.Documento = TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato.TestataOrdine;
                PannelloCollegamentiDocumento.Cliente = TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato.TestataOrdine.ClienteDoc;

                // Turns on the PDF bottom bar once a document is selected; ShowPDFCommand acts on
                // that document.
                IsActivePdfBottomBar = true;
            };
            // Mirrors the provisional handler for the definitive list, including the
            // null-selection reset and the clearing of the other list's selection.
            TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelected += (sender, newArgs) =>
            {
                if (TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato == null)
                {
                    //Resetto titoli tab
                    TabDoc_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = GetStileFromCodice("labelRossaPiccola");
                    IsVisibileTabArticolo = false;
                    IsBottoneCollegamentiVisibile = false;
                    return;
                }

                // Aggiorno i campi dei valori, in base al documento selezionato
                _isDefinitivo = true;
                _isProvvisori = false;

                TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato = null;

                // Aggiorno i titoli delle tab documento e articolo
                TabDoc_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                // Left empty on purpose, unlike the provisional handler, which writes the
                // Provvisorio label. That difference is what tells the two kinds of document apart
                // in the header.
                TabDoc_Text2 = "";
                TabDoc_Text3 = $"{TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato.TestataOrdine.IDElaborazione} - {TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato.TestataOrdine.DataOraUltimoAggiornamento.Value.ToString("dd-MM-yyyy HH:mm")}";
                StileLabelDoc3 = GetStileFromCodice("labelNera12(T)");

                // Resetto i conteggi degli articoli
                IsBottoneCollegamentiVisibile = true;
                IsVisibileTabArticolo = true;
                TabArt_Text1 = string.Empty;
                TabArt_Text2 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.CaricaArticoli");
                TabArt_Text3 = string.Empty;
                StileLabelArt2 = GetStileFromCodice("labelRossa15B(T)");
                IsBottoneCollegamentiVisibile = true;
                PannelloCollegamentiDocumento.Documento = TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato.TestataOrdine;
                PannelloCollegamentiDocumento.Cliente = TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato.TestataOrdine.ClienteDoc;

                IsActivePdfBottomBar = true;
            };
            // Runs when the user picks a line in the article list. It keeps the article header and
            // the article links panel in step with the selection.
            TabListaArticoliNonInoltrati.ListaArticoli.ItemSelected += (sender, args) =>
            {
                if (TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato != null)
                {
                    // The article is reloaded from storage by the CodiceInterno of the selected
                    // order line. Its Codice and Descrizione fill the header.
                    Articolo articolo = ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.CodiceInterno);

                    // Aggiungo la voce di Tab e aggiorno il suo contenuto col codice articolo
                    IsVisibileTabArticolo = true;
                    TabArt_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Articoli");
                    TabArt_Text2 = articolo.Codice;
                    TabArt_Text3 = articolo.Descrizione;
                    StileLabelArt2 = GetStileFromCodice("labelNera12B(T)");
                    StileLabelArt3 = GetStileFromCodice("labelNera12B(T)");
                    PannelloCollegamentiArticolo.Cliente = PannelloCollegamentiDocumento.Documento?.ClienteDoc;
                    PannelloCollegamentiArticolo.Articolo = articolo;
                    IsBottoneCollegamentiVisibile = true;
                    // Al cambio dell'articolo scelto, resetto la visibilità dell'area taglia e colore
                    TabListaArticoliNonInoltrati.IsVisibileTagliaEColore = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoAColori || TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoATaglie;
                    TabListaArticoliNonInoltrati.IsVisibileListaArticoli = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoAColori || TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoATaglie;
                }
                else
                {
                    //Resetto valori tab articoli
                    TabArt_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Articoli");
                    TabArt_Text2 = string.Empty;
                    TabArt_Text3 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareArticolo");
                    StileLabelArt3 = GetStileFromCodice("labelRossaPiccola");
                    IsBottoneCollegamentiVisibile = false;
                }
            };
            // Toggles the links panel and swaps the label key between its "<Collegamenti" and
            // "Collegamenti>" forms. The second argument is CanExecute, which takes its value from
            // IsBottoneCollegamentiVisibile.
            CollegamentiOpen = new Command(() =>
            {
                if (IsVisibilePannelloCollegamenti)
                {
                    IsVisibilePannelloCollegamenti = false;
                    Collegamenti = GetLabel("GestioneDocumentiUltimiModificatiMvvm.<Collegamenti");
                }
                else
                {
                    IsVisibilePannelloCollegamenti = true;
                    Collegamenti = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Collegamenti>");
                }

                // Only the sub-panel that matches the active tab is shown. For example, opening
                // the panel while the document tab is active sets the document panel to true and
                // the article panel to false. Closing the panel sets both to false.
                IsVisibilePannelloCollegamentiDocumento = IsVisibilePannelloCollegamenti && IsActiveTabDocumento;
                IsVisibilePannelloCollegamentiArticolo = IsVisibilePannelloCollegamenti && IsActiveTabArticolo;
            }, () => IsBottoneCollegamentiVisibile);

            // Metodo di sottoscrizione chiusura pannello dei collegamenti
            MessagingCenter.Subscribe<string>(this, $"CloseSettingsAndLinks{ConversationId}", (msg) =>
            {
                // Hides the panel and both sub-panels and restores the closed label. Only messages
                // carrying this instance's ConversationId reach this handler.
                IsVisibilePannelloCollegamenti = false;
                Collegamenti = GetLabel("GestioneDocumentiUltimiModificatiMvvm.<Collegamenti");
                IsVisibilePannelloCollegamentiDocumento = false;
                IsVisibilePannelloCollegamentiArticolo = false;
            });

            // Responds to a per-function close request by invoking CloseFunction, with no
            // confirmation popup.
            MessagingCenter.Subscribe<string>(this, $"ChiudiUltimiModificati{FunctionId}", (msg) =>
            {
                CloseFunction();
            });
            OpenFiltro = new Command(() =>
            {
                // The filter toggled depends on the active tab: the document tab's filter when
                // IsActiveTabDocumento is true, and the article list's filter otherwise.
                if (IsActiveTabDocumento)
                {
                    TabListaDocumentiRichiestaResi.IsVisibileFiltro = !TabListaDocumentiRichiestaResi.IsVisibileFiltro;
                }
                else
                {
                    TabListaArticoliNonInoltrati.ListaArticoli.IsVisibileFiltro = !TabListaArticoliNonInoltrati.ListaArticoli.IsVisibileFiltro;
                }
            });
            // Opens a return document for editing. It stops early when no slot is free to open an
            // order-entry function. It then reloads the header with its client, fills in missing
            // pricing data, records the last-modified time and switches to the order view.
            MessagingCenter.Subscribe<TestataOrdine>(this, $"ModificaDocumentoNonInoltrato{FunctionId}", async (testataOrdine) =>
            {
                // The out value functionEnum is given to the order view model created at the end
                // of this handler.
                if (!MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out IndicatoriFunzioniItemType functionEnum))
                    return;

                // The await lets the UI thread show the loading popup before the synchronous data
                // calls below run.
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                // Ricavo la testata ordine con il cliente
                TestataOrdine testataOrdineConCliente = GestioneDocumento.GetTestata(ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo);
                // Runs only when the reloaded header has no base price list. The three price lists
                // from a header built from the client's data for TipoDocumento.Resi are then
                // copied into both the message's header and the reloaded one.
                if (!Listino.isValorizzato(testataOrdineConCliente.PagamentoDoc.ListinoBase))
                {
                    TestataOrdine testOrd = GestioneDocumento.GetTestataOrdineFromDatiCLiente(ambienteCorrente, testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, TipoDocumento.Resi);
                    testataOrdine.PagamentoDoc.ListinoBase = testOrd.PagamentoDoc.ListinoBase;
                    testataOrdine.PagamentoDoc.ListinoPromozionale = testOrd.PagamentoDoc.ListinoPromozionale;
                    testataOrdine.PagamentoDoc.ListinoPersonalizzato = testOrd.PagamentoDoc.ListinoPersonalizzato;
                    testataOrdineConCliente.PagamentoDoc.ListinoBase = testOrd.PagamentoDoc.ListinoBase;
                    testataOrdineConCliente.PagamentoDoc.ListinoPromozionale = testOrd.PagamentoDoc.ListinoPromozionale;
                    testataOrdineConCliente.PagamentoDoc.ListinoPersonalizzato = testOrd.PagamentoDoc.ListinoPersonalizzato;
                    // The VAT code is checked on the reloaded header, but both copies receive the
                    // client-derived VAT.
                    if (string.IsNullOrEmpty(testataOrdineConCliente.IVATestata.Codice))
                    {
                        testataOrdineConCliente.IVATestata = testOrd.IVATestata;
                        testataOrdine.IVATestata = testOrd.IVATestata;
                    }
                    // DateTime.MinValue stands for an unset date here. The delivery date is taken
                    // from the client-derived header only in that case.
                    if (testataOrdine.DataConsegna == DateTime.MinValue)
                    {
                        testataOrdineConCliente.DataConsegna = testOrd.DataConsegna;
                        testataOrdine.DataConsegna = testOrd.DataConsegna;
                    }
                    if (testataOrdine.DataPrezzatura == DateTime.MinValue)
                    {
                        // The pricing date falls back to the registration date with its time part
                        // removed.
                        testataOrdineConCliente.DataPrezzatura = testataOrdine.DataRegistrazione.Date;
                        testataOrdine.DataPrezzatura = testataOrdine.DataRegistrazione.Date;
                    }
                    if (string.IsNullOrEmpty(testataOrdine.StatoElaborazione))
                    {
                        // An empty processing status is replaced by "N" on both copies.
                        testataOrdineConCliente.StatoElaborazione = "N";
                        testataOrdine.StatoElaborazione = "N";
                    }
                    // Only the reloaded header is written back here. testataOrdine, which received
                    // the same values, is the object passed to UpdateDataUltimaModifica next.
                    GestioneDocumento.UpdateTestataOrdine(ambienteCorrente, testataOrdineConCliente);
                }

                // Prima di aprire l'ordine, aggiorno data ultima modifica del documento, così che il documento si possa trovare velocemente nella lista dei documenti inseriti
                GestioneDocumento.UpdateDataUltimaModifica(ambienteCorrente, testataOrdine);

                if (testataOrdine == null) { return; }

                // The edit view uses the reloaded header, not the one from the message. It is sent
                // as the new current function model, under the Carrello group label.
                MessagingCenter.Send(new CurrentModelMessage(new GestioneOrdineMvvmViewModel(testataOrdineConCliente, true) { Group = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Carrello"), FunctionEnum = functionEnum }, this), "SwitchOpenedFunctionModel");
            });

            // Starts the duplication popup chain for the header received in the message.
            MessagingCenter.Subscribe<TestataOrdine>(this, $"DuplicaDocumento{FunctionId}", testaOrdine =>
            {
                DuplicaDocumentoSelezionato(testaOrdine);
            });
            // Asks for confirmation first. The list is deleted only when the user presses
            // Conferma, and Annulla just closes the popup.
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, $"EliminaDocumenti{FunctionId}", listaTestate =>
            {
                AlertPopUpViewModel popUpView = new AlertPopUpViewModel("Attenzione!", "I documenti di reso selezionati verranno eliminati definitivamente", "Annulla", "Conferma", 250, 400);

                PopUpManager.OpenPopUp(popUpView);
                popUpView.CloseCommand = new Command(PopUpManager.ClosePopUp);
                popUpView.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();

                    PopUpManager.OpenPopUpCaricamento("");
                    await Task.Delay(150);

                    // Each document is deleted by its IDElaborazione and ProgressivoElaborazione.
                    // An empty list deletes nothing, but the tabs are still reset and the list is
                    // still reloaded.
                    foreach (TestataOrdine testata in listaTestate)
                    {
                        GestioneDocumento.DeleteDocumento(ambienteCorrente, testata.IDElaborazione, testata.ProgressivoElaborazione);
                    }

                    // After deletion the screen returns to the document tab, hides the article tab
                    // and restores the "select a document" prompt, because the deleted document
                    // may have been the selected one.
                    IsActiveTabDocumento = true;
                    IsVisibileTabArticolo = false;
                    IsActiveTabArticolo = false;
                    TabDoc_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = GetStileFromCodice("labelRossaPiccola");
                    // Reloads the documents so the deleted ones leave the lists before the loading
                    // popup closes.
                    TabListaDocumentiRichiestaResi.CaricaListaDocumentiInoltratiDaCliente();

                    PopUpManager.ClosePopUpCaricamento();
                });
            });
            // Moves documents to the definitive list by marking each header closed and not
            // suspended. The screen then switches to the definitive sub-tab so the moved documents
            // are in view.
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, $"SpostaInDefinitivi{FunctionId}", async listaTestate =>
            {
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                foreach (TestataOrdine testata in listaTestate)
                {
                    ambienteCorrente.DocumentoDAL.UpdateChiusaTestata(testata.IDElaborazione, testata.ProgressivoElaborazione, true);
                    ambienteCorrente.DocumentoDAL.SetSospensioneTestata(testata.IDElaborazione, testata.ProgressivoElaborazione, false);
                }

                // The sub-tab flags are set before the reload, so the reload happens with the
                // definitive list already active.
                TabListaDocumentiRichiestaResi.IsActiveTabResiProvvisori = false;
                TabListaDocumentiRichiestaResi.IsActiveTabResiDefinitivi = true;

                IsActiveTabDocumento = true;
                IsVisibileTabArticolo = false;
                IsActiveTabArticolo = false;
                TabDoc_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = string.Empty;
                TabDoc_Text3 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                StileLabelDoc3 = GetStileFromCodice("labelRossaPiccola");
                TabListaDocumentiRichiestaResi.CaricaListaDocumentiInoltratiDaCliente();

                PopUpManager.ClosePopUpCaricamento();
            });
            // Mirrors SpostaInDefinitivi. The only difference is that UpdateChiusaTestata is given
            // false, and the provisional sub-tab is made active.
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, $"SpostaInProvvisori{FunctionId}", async listaTestate =>
            {
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                foreach (TestataOrdine testata in listaTestate)
                {
                    ambienteCorrente.DocumentoDAL.UpdateChiusaTestata(testata.IDElaborazione, testata.ProgressivoElaborazione, false);
                    ambienteCorrente.DocumentoDAL.SetSospensioneTestata(testata.IDElaborazione, testata.ProgressivoElaborazione, false);
                }

                TabListaDocumentiRichiestaResi.IsActiveTabResiProvvisori = true;
                TabListaDocumentiRichiestaResi.IsActiveTabResiDefinitivi = false;

                IsActiveTabDocumento = true;
                IsVisibileTabArticolo = false;
                IsActiveTabArticolo = false;
                TabDoc_Text1 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = string.Empty;
                TabDoc_Text3 = GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                StileLabelDoc3 = GetStileFromCodice("labelRossaPiccola");
                TabListaDocumentiRichiestaResi.CaricaListaDocumentiInoltratiDaCliente();

                PopUpManager.ClosePopUpCaricamento();
            });
            // Builds the PDF of the selected return document and opens it in the attachment
            // viewer, with a mail recipient already set.
            ShowPDFCommand = new Command(() =>
            {
                // Leaves when neither list has a selection.
                if (TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato == null && TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato == null) return;

                TestataOrdine testatOrdine = null;
                // The header is taken from the active sub-tab, not from whichever list has a
                // selection. If the active sub-list has nothing selected, testatOrdine stays null
                // and the command returns at the next check.
                if (TabListaDocumentiRichiestaResi.IsActiveTabResiProvvisori)
                {
                    testatOrdine = TabListaDocumentiRichiestaResi.ListaDocumentiRichiesteResoProvvisorie.ItemSelezionato?.TestataOrdine;
                }
                else if (TabListaDocumentiRichiestaResi.IsActiveTabResiDefinitivi)
                {
                    testatOrdine = TabListaDocumentiRichiestaResi.ListaDocumentiRichiestaResoDefinitive.ItemSelezionato?.TestataOrdine;
                }
                if (testatOrdine == null) return;

                // The codes of the visible points of sale are passed to GetRighe, which uses them
                // to select the document lines.
                List<string> listaPVVisibile = GestioneLogistica.GetListaPVVisibili(ambienteCorrente).Select(i => i.Codice).ToList();

                // Prima di aprire il pdf, controllo che ci siano note in tutti i documenti
                if (GestioneDocumento.GetRighe(ambienteCorrente, false, testatOrdine.IDElaborazione, testatOrdine.ProgressivoElaborazione, null, 0, false, listaPVVisibile, false, 0, true).Any(i => i.IsRigaConDescrizioniAggiuntive == false))
                {
                    // One line whose IsRigaConDescrizioniAggiuntive is false is enough to block
                    // the PDF. For example, a document with five lines where one has no note gets
                    // this alert.
                    PopUpManager.OpenAlertPopUp("Attenzione!", "Non è possibile creare il PDF perché sono presenti delle righe di reso senza nota.", "OK", 400, 250);
                    return;
                }

                // With the new-PDF parameter on, the PDF is generated at once with fixed options.
                // With it off, a configuration popup collects the options first.
                if (ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF)
                {
                    // GenerazioneTestataPerPDF returns a bare name. The full path is that name
                    // combined with baseDirectory and ".pdf".
                    string nomeFile = Utility_view.GenerazioneTestataPerPDF(testatOrdine, false, false, false, false, false, false, false, false, false, false, null, null, true, false, false, false, false);
                    nomeFile = Path.Combine(ambienteCorrente.baseDirectory, nomeFile + ".pdf");

                    // A missing mail address becomes an empty string, so the recipient array
                    // always holds one non-null element.
                    string mailOrderRicesta = GestioneParametri.IndirizzoMailXInvioRichiestaReso(ambienteCorrente) ?? string.Empty;
                    // The same text, built from DataRegistrazione, the client's Codice and its
                    // RagioneSociale, is passed both to the viewer constructor and to
                    // SetRiferimentiMail.
                    string nomeFileMail = $"MYMB RESI - {testatOrdine.DataRegistrazione} - {testatOrdine.ClienteDoc.Codice}: {testatOrdine.ClienteDoc.RagioneSociale}";

                    VisualizzatoreAllegatoViewModel allegatoViewModel = new VisualizzatoreAllegatoViewModel(nomeFileMail, nomeFile);

                    allegatoViewModel.SetRiferimentiMail(new string[] { mailOrderRicesta }, null, nomeFileMail, string.Empty);

                    // The attachment viewer opens through the "openAllegatoBacheca" message, not
                    // by direct navigation.
                    MessagingCenter.Send(allegatoViewModel, "openAllegatoBacheca");
                }
                else
                {
                    // A document whose causale equals the configured offer causale opens the popup
                    // with the offer option on and the order option off. Any other document gets
                    // the reverse.
                    bool isOffertaFotografica = GestioneParametri.CausaleDocumentoOffertaFotografica(ambienteCorrente) == testatOrdine.PkDocDefinitivo.CausaleDocumento;

                    ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel configurazionePDF = new ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel(!isOffertaFotografica, isOffertaFotografica, testatOrdine.IndirizzoDoc, true, false, false, false, false);
                    PopUpManager.OpenPopUp(configurazionePDF);

                    configurazionePDF.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        // The options come from the popup's choices. isOrdineDiReso is always true
                        // here, and the residual, delivered, paid and evadible printouts are
                        // always off.
                        string nomeFile = Utility_view.GenerazioneTestataPerPDF(testatOrdine,
                            isMostraSoloNetto: configurazionePDF.IsVisualizzaSoloNetto,
                            isStampaPDFOrdine: configurazionePDF.IsActivePDFOrdine,
                            isConFoto: configurazionePDF.IsVisualizzaPDFConFoto,
                            isVisualizzaBarcode: configurazionePDF.IsVisualizzaBarcode,

                            isStampaPDFOfferta: configurazionePDF.IsActivePDFOfferta,
                            isConFotoPDFOfferta: configurazionePDF.IsVisualizzaPDFOffertaConFoto,
                            isMostraSoloNettoPDFOfferta: configurazionePDF.IsVisualizzaSoloNettoPDFOfferta,
                            isVisualizzaBarcodePDFOfferta: configurazionePDF.IsVisualizzaBarcodePDFOfferta,

                            codiceLingua: configurazionePDF.LinguaSelezionataCV,
                            codiceLinguaOrdine: configurazionePDF.LinguaSelezionataCVOrdine,
                            stampaResiduo: false, isInoltrato: false, isOrdineDiReso: true, IsStampaConsegnato: false, IsStampaSaldato: false, IsStampaResiduo: false, IsStampaEvadibile: false);

                        nomeFile = Path.Combine(ambienteCorrente.baseDirectory, nomeFile + ".pdf");

                        string mailOrderRicesta = GestioneParametri.IndirizzoMailXInvioRichiestaReso(ambienteCorrente) ?? string.Empty;
                        string nomeFileMail = $"MYMB RESI - {testatOrdine.DataRegistrazione} - {testatOrdine.ClienteDoc.Codice}: {testatOrdine.ClienteDoc.RagioneSociale}";

                        VisualizzatoreAllegatoViewModel allegatoViewModel = new VisualizzatoreAllegatoViewModel(nomeFileMail, nomeFile);

                        allegatoViewModel.SetRiferimentiMail(new string[] { mailOrderRicesta }, null, nomeFileMail, string.Empty);

                        MessagingCenter.Send(allegatoViewModel, "openAllegatoBacheca");
                    });
                    configurazionePDF.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });
                }
            });

            // Asks for confirmation with localized labels. Chiudi only closes the popup, and
            // Conferma closes it and then invokes CloseFunction.
            CloseFunction = new Command(() =>
            {
                AlertPopUpViewModel alertPopUpViewModel = new AlertPopUpViewModel(GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.ProcedendoConOperazioneLaFunzioneVerraChiusa"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.Chiudi"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.Conferma"), 250, 400);

                PopUpManager.OpenPopUp(alertPopUpViewModel);
                alertPopUpViewModel.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });
                alertPopUpViewModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    CloseFunction();
                });
            });
        }

        /// <summary>
        /// These initial texts are shown until the first selection. After that, every write uses
        /// GetLabel.
        /// </summary>
        string tabDoc_Text1 = "Documenti";
        public string TabDoc_Text1
        {
            get { return tabDoc_Text1; }
            set
            {
                tabDoc_Text1 = value;
                RaisePropertyChanged(nameof(TabDoc_Text1));
            }
        }
        string _tabDoc_Text2;
        public string TabDoc_Text2
        {
            get { return _tabDoc_Text2; }
            set
            {
                _tabDoc_Text2 = value;
                RaisePropertyChanged(nameof(TabDoc_Text2));
            }
        }
        string tabDoc_Text3 = "Selezionare documento";
        public string TabDoc_Text3
        {
            get { return tabDoc_Text3; }
            set
            {
                tabDoc_Text3 = value;
                RaisePropertyChanged(nameof(TabDoc_Text3));
            }
        }
        Style _stileLabelDoc2;
        /// <summary>
        /// Starts with the same style that the null-selection reset applies, so the initial header
        /// looks like the reset state.
        /// </summary>
        Style _stileLabelDoc3 = GetStileFromCodice("labelRossaPiccola");
        public Style StileLabelDoc3
        {
            get { return _stileLabelDoc3; }
            set
            {
                _stileLabelDoc3 = value;
                RaisePropertyChanged(nameof(StileLabelDoc3));
            }
        }
        /// <summary>
        /// Starts as true, so the document tab is the one shown when the screen opens.
        /// </summary>
        bool isActiveTabDocumento = true;
        public bool IsActiveTabDocumento
        {
            get { return isActiveTabDocumento; }
            set
            {
                isActiveTabDocumento = value;
                RaisePropertyChanged(nameof(IsActiveTabDocumento));
            }
        }
        /// <summary>
        /// Provides both the provisional and the definitive document lists. Every document
        /// ItemSelected handler and message handler reads its selections and sub-tab flags.
        /// </summary>
        TabListaDocumentiRichistaResoViewModel _tabListaDocumentiRichiestaResi;
        public TabListaDocumentiRichistaResoViewModel TabListaDocumentiRichiestaResi
        {
            get { return _tabListaDocumentiRichiestaResi; }
            set
            {
                _tabListaDocumentiRichiestaResi = value;
                RaisePropertyChanged(nameof(TabListaDocumentiRichiestaResi));
            }
        }
        PannelloCollegamentiDocumentoViewModel _pannelloCollegamentiDocumento;
        public PannelloCollegamentiDocumentoViewModel PannelloCollegamentiDocumento
        {
            get { return _pannelloCollegamentiDocumento; }
            set
            {
                _pannelloCollegamentiDocumento = value;
                RaisePropertyChanged(nameof(PannelloCollegamentiDocumento));
            }
        }
        string tabArt_Text1 = "rticoli";
        public string TabArt_Text1
        {
            get { return tabArt_Text1; }
            set
            {
                tabArt_Text1 = value;
                RaisePropertyChanged(nameof(TabArt_Text1));
            }
        }
        string tabArt_Text2;
        public string TabArt_Text2
        {
            get { return tabArt_Text2; }
            set
            {
                tabArt_Text2 = value;
                RaisePropertyChanged(nameof(TabArt_Text2));
            }
        }
        string tabArt_Text3;
        public string TabArt_Text3
        {
            get { return tabArt_Text3; }
            set
            {
                tabArt_Text3 = value;
                RaisePropertyChanged(nameof(TabArt_Text3));
            }
        }
        Style _stileLabelArt2;
        public Style StileLabelArt2
        {
            get { return _stileLabelArt2; }
            set
            {
                _stileLabelArt2 = value;
                RaisePropertyChanged(nameof(StileLabelArt2));
            }
        }
        Style _stileLabelArt3;
        public Style StileLabelArt3
        {
            get { return _stileLabelArt3; }
            set
            {
                _stileLabelArt3 = value;
                RaisePropertyChanged(nameof(StileLabelArt3));
            }
        }
        bool isActiveTabArticolo;
        public bool IsActiveTabArticolo
        {
            get { return isActiveTabArticolo; }
            set
            {
                isActiveTabArticolo = value;
                RaisePropertyChanged(nameof(IsActiveTabArticolo));
            }
        }
        bool isVisibileTabArticolo;
        public bool IsVisibileTabArticolo
        {
            get { return isVisibileTabArticolo; }
            set
            {
                isVisibileTabArticolo = value;
                RaisePropertyChanged(nameof(IsVisibileTabArticolo));
            }
        }
        /// <summary>
        /// Holds the article list that ShowListaArtcoli fills from the selected document and that
        /// the article ItemSelected handler watches.
        /// </summary>
        TabListaArticoliNonInoltratiMvvmViewModel _tabListaArticoliNonInoltrati;
        public TabListaArticoliNonInoltratiMvvmViewModel TabListaArticoliNonInoltrati
        {
            get { return _tabListaArticoliNonInoltrati; }
            set
            {
                _tabListaArticoliNonInoltrati = value;
                RaisePropertyChanged(nameof(TabListaArticoliNonInoltrati));
            }
        }
        ListaArticoliNonInoltratiMvvmViewModel _listaArticoliNonInoltrati;
        PannelloCollegamentiArticoloViewModel _pannelloCollegamentiArticolo;
        public PannelloCollegamentiArticoloViewModel PannelloCollegamentiArticolo
        {
            get { return _pannelloCollegamentiArticolo; }
            set
            {
                _pannelloCollegamentiArticolo = value;
                RaisePropertyChanged(nameof(PannelloCollegamentiArticolo));
            }
        }
        /// <summary>
        /// Starts with the closed form of the label, which matches the panel's initial hidden
        /// state.
        /// </summary>
        string _collegamenti = GetLabel("GestioneDocumentiUltimiModificatiMvvm.<Collegamenti");
        public string Collegamenti
        {
            get { return _collegamenti; }
            set
            {
                _collegamenti = value;
                RaisePropertyChanged(nameof(Collegamenti));
            }
        }
        /// <summary>
        /// Feeds the CanExecute of CollegamentiOpen. The selection handlers set it to true when a
        /// document or article is selected and to false when the selection is cleared.
        /// </summary>
        bool _isBottoneCollegamentiVisibile;
        public bool IsBottoneCollegamentiVisibile
        {
            get { return _isBottoneCollegamentiVisibile; }
            set
            {
                _isBottoneCollegamentiVisibile = value;
                RaisePropertyChanged(nameof(IsBottoneCollegamentiVisibile));
            }
        }
        /// <summary>
        /// The master flag toggled by CollegamentiOpen. Each sub-panel flag is derived from this
        /// one together with the active tab.
        /// </summary>
        bool _isVisibilePannelloCollegamenti;
        public bool IsVisibilePannelloCollegamenti
        {
            get { return _isVisibilePannelloCollegamenti; }
            set
            {
                _isVisibilePannelloCollegamenti = value;
                RaisePropertyChanged(nameof(IsVisibilePannelloCollegamenti));
            }
        }
        /// <summary>
        /// Set to true by both document handlers when a document is selected. It gates the bottom
        /// bar that offers the PDF.
        /// </summary>
        bool _isActivePdfBottomBar;
        public bool IsActivePdfBottomBar
        {
            get { return _isActivePdfBottomBar; }
            set
            {
                _isActivePdfBottomBar = value;
                RaisePropertyChanged(nameof(IsActivePdfBottomBar));
            }
        }
        bool _isVisibilePannelloCollegamentiDocumento;
        public bool IsVisibilePannelloCollegamentiDocumento
        {
            get { return _isVisibilePannelloCollegamentiDocumento; }
            // Unlike the other properties, this one and the next raise PropertyChanged only when
            // the value actually changes.
            set { if (_isVisibilePannelloCollegamentiDocumento != value) { _isVisibilePannelloCollegamentiDocumento = value; RaisePropertyChanged(nameof(IsVisibilePannelloCollegamentiDocumento)); } }
        }
        bool _isVisibilePannelloCollegamentiArticolo;
        public bool IsVisibilePannelloCollegamentiArticolo
        {
            get { return _isVisibilePannelloCollegamentiArticolo; }
            set { if (_isVisibilePannelloCollegamentiArticolo != value) { _isVisibilePannelloCollegamentiArticolo = value; RaisePropertyChanged(nameof(IsVisibilePannelloCollegamentiArticolo)); } }
        }
        /// <summary>
        /// A new Guid per instance, so the CloseSettingsAndLinks message reaches only this screen's
        /// handler and panels. Being a field initializer, it is set before the constructor passes
        /// it to the panels.
        /// </summary>
        public readonly Guid ConversationId = Guid.NewGuid();

        private bool _isVisibilePannelloParametriDiLancio = true;
        bool _isProvvisori;
        bool _isDefinitivo;
        /// <summary>
        /// Every command is assigned in the constructor, and Dispose sets them all back to null.
        /// </summary>
        public Command ShowListaDocumenti { get; set; }
        public Command ShowListaArtcoli { get; set; }
        public Command OpenFiltro { get; set; }
        public Command CollegamentiOpen { get; set; }
        public Command CloseFunction { get; set; }

        public Command ShowPDFCommand { get; set; }

        /// <summary>
        /// First step of duplication. The user picks a target client, restricted to the cached
        /// selected agents. The client's shipping addresses then decide whether a destination popup
        /// is needed.
        /// </summary>
        private void DuplicaDocumentoSelezionato(TestataOrdine testataOrdine)
        {
            List<Agente> agentiSelectedCollection = GestioneUtility.GetListaAgentiSelezionatiCache(ambienteCorrente);

            RicercaClientiPopUpViewModel ricercaClientiPopUp = new RicercaClientiPopUpViewModel(agentiSelectedCollection, null, null, null, 650, 600);
            PopUpManager.OpenPopUp(ricercaClientiPopUp);
            ricercaClientiPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            ricercaClientiPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // The client is reloaded by CodiceInterno. Its address list is filtered with the
                // same agent list that was given to the search popup.
                Cliente clienteSelezionato = ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(ricercaClientiPopUp.ItemSelezionato.Cliente.CodiceInterno, false);
                List<Indirizzo> listIndirizziCliente = ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteSelezionato.CodiceInterno, AgentiCoinvolti: agentiSelectedCollection);

                // The address count picks the path. With three addresses the user chooses one in a
                // popup. With exactly one, that address is used without a popup. With none, an
                // alert is shown and duplication stops.
                if (listIndirizziCliente.Count > 1)
                {
                    DestinazioniClientePopUpViewModel destinazioniClientePopUp = new DestinazioniClientePopUpViewModel(ricercaClientiPopUp.ItemSelezionato.Cliente, false, 700, 600);

                    //lista delle destinazioni del cliente costruzione da db
                    PopUpManager.OpenPopUp(destinazioniClientePopUp);
                    destinazioniClientePopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    destinazioniClientePopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        // The client must be initialised with the chosen address code before the
                        // block check, because the later steps read the client's selected address.
                        GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, destinazioniClientePopUp.SelectedItem.Indirizzo.Codice);
                        DuplicazioneOrdine_ControlloDestinazione(testataOrdine, clienteSelezionato);
                    });
                }
                else if (listIndirizziCliente.Count == 1)
                {
                    GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, listIndirizziCliente.First().Codice);
                    DuplicazioneOrdine_ControlloDestinazione(testataOrdine, clienteSelezionato);
                }
                else
                {
                    PopUpManager.OpenAlertPopUp(GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.NessunIndirizzoDiSpedizioneValido"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.Ok"), 400, 250);
                }
            });
        }

        /// <summary>
        /// Checks the address block. An alert-only block stops duplication, a warning asks whether
        /// to continue, and Nessuno goes straight on. Enum values not listed do nothing, since the
        /// switch has no default.
        /// </summary>
        private void DuplicazioneOrdine_ControlloDestinazione(TestataOrdine testataOrdine, Cliente cliente)
        {
            switch (GestioneSoggetto.ControllaBlocchoIndirizzo(cliente))
            {
                case BloccoIndirizzoCliente.AlertBloccato_AllowAlert:
                    PopUpManager.OpenAlertPopUp(GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.NoProseguire"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.Ok"), 400, 250);
                    break;

                case BloccoIndirizzoCliente.Avviso_AskForContinue:
                    AlertPopUpViewModel yesNoPopUpCliente = new AlertPopUpViewModel(GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.Continuare"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.No"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.Si"), 250, 400);
                    PopUpManager.OpenPopUp(yesNoPopUpCliente);
                    yesNoPopUpCliente.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    yesNoPopUpCliente.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        GetCausaleDocumentoDaUtilizzare(testataOrdine, cliente);
                    });
                    break;

                case BloccoIndirizzoCliente.Nessuno:
                    GetCausaleDocumentoDaUtilizzare(testataOrdine, cliente);
                    break;
            }
        }

        /// <summary>
        /// Decides the causale for the copy. When causale choice is disabled, or exactly one
        /// causale exists, the document's own causale is kept and false is passed on. Only a choice
        /// made in the popup passes true.
        /// </summary>
        private void GetCausaleDocumentoDaUtilizzare(TestataOrdine testataOrdine, Cliente cliente)
        {
            if (ambienteCorrente.ParametriDAL.IsAbilitataSceltaCausalePerCreazioneDocumento)
            {
                List<CausaleDocumento> listaCausali = GestioneDocumento.GetCausaliXInserimentoDoc(ambienteCorrente);
                // An empty causale list means the data has not been loaded, so an alert is shown
                // and duplication stops.
                if (listaCausali.Count == 0)
                {
                    PopUpManager.OpenAlertPopUp(GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.ErroreCaricamentoCausaliDaDBControllareDatiSync"), GetLabel("GestioneDocumentiUltimiModificatiMvvm.Ok"), 400, 250);
                    return;
                }
                if (listaCausali.Count == 1)
                {
                    DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente, false);
                    return;
                }
                // Default causali come first, then the rest by code. For example, codes B
                // (default), A and C are shown as B, A, C, with B preselected in the popup.
                listaCausali = listaCausali.OrderByDescending(i => i.IsUsataXDefault).ThenBy(i => i.Codice).ToList();
                List<CoppiaValori> listaValoriCausali = listaCausali.Select(i => new CoppiaValori(i.Codice, i.Codice + " - " + i.Descrizione)).ToList();
                SceltaCausaleDocumentoPopUpViewModel listaGenericaPopUp = new SceltaCausaleDocumentoPopUpViewModel(listaValoriCausali, listaCausali.Where(i => i.IsUsataXDefault).FirstOrDefault());

                PopUpManager.OpenPopUp(listaGenericaPopUp);
                listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                listaGenericaPopUp.ConfirmCommand = new Command(() => 
                {
                    PopUpManager.ClosePopUp();
                    // The chosen causale overwrites the causale and TipoDoc of the header passed
                    // in, and the next step duplicates that modified header.
                    CausaleDocumento causaleScelta = listaCausali.FirstOrDefault(i => i.Codice == listaGenericaPopUp.ItemSelezionato.Codice);
                    testataOrdine.PkDocDefinitivo.CausaleDocumento = causaleScelta.Codice;
                    testataOrdine.TipoDoc = causaleScelta.TipoDoc;
                    DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente, true);
                });
            }
            else
            {
                DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente, false);
            }
        }

        /// <summary>
        /// Last step of duplication. It checks again for a free order slot, asks whether to keep
        /// the existing pricing, then duplicates and opens the new order.
        /// </summary>
        private void DuplicazioneOrdine_RicalcolaPrezzatura(TestataOrdine testataOrdine, Cliente cliente, bool isCopiaCausaleDaDocumento)
        {
            if (!MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out IndicatoriFunzioniItemType functionEnum)) return;

            RicalcoloPrezzaturaPopUpViewModel messaggioRicalcoloPrezzatura = new RicalcoloPrezzaturaPopUpViewModel(400, 300);
            PopUpManager.OpenPopUp(messaggioRicalcoloPrezzatura);

            messaggioRicalcoloPrezzatura.CloseCommand = new Command(PopUpManager.ClosePopUp);
            messaggioRicalcoloPrezzatura.ConfirmCommand = new Command(async () =>
            {
                PopUpManager.ClosePopUp();
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                // Passo il cliente alla duplica, come 4° param. passo false x effettuare il ripristino dell'IVA del documento duplicato
                int idDocNuovo = GestioneDocumento.DuplicaOrdine(ambienteCorrente, testataOrdine, cliente, cliente.IndirizzoSelezionato, false, false, false, true, messaggioRicalcoloPrezzatura.IsMantieniPrezzatura, isCopiaCausaleDaDocumento);
                // DuplicaOrdine returns the new document's IDElaborazione. Its header is reloaded
                // with progressivo 1 and opened in the order view.
                MessagingCenter.Send(new CurrentModelMessage(new GestioneOrdineMvvmViewModel(GestioneDocumento.GetTestata(ambienteCorrente, false, idDocNuovo, 1), true) { Group = GetLabel("GestioneDocumentiUltimiModificatiMvvm.Carrello"), FunctionEnum = functionEnum }, this), "SwitchOpenedFunctionModel");
            });
        }

        /// <summary>
        /// Asks for the headers of open documents and passes the reply to
        /// PulisciDocumentiSenzaRighe.
        /// </summary>
        private void ClearDocumentiVuoti()
        {
            // attivo il mess in ingresso 
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti", (testate) =>
            {
                // The handler unsubscribes after its first reply, so the clean-up runs at most
                // once per request.
                Utility_view.PulisciDocumentiSenzaRighe(testate);
                MessagingCenter.Unsubscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti");
            });
            // The request goes out only after the subscription exists. MessagingCenter.Send
            // delivers synchronously, so an immediate reply is not missed.
            MessagingCenter.Send<string>(string.Empty, "GetTestateDocumentiAperti");
        }
        /// <summary>
        /// Disposes the two tab view models and clears the panels and commands, so bindings drop
        /// their references to them.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                TabListaDocumentiRichiestaResi?.Dispose();
                TabListaDocumentiRichiestaResi = null;

                TabListaArticoliNonInoltrati?.Dispose();
                TabListaArticoliNonInoltrati = null;

                PannelloCollegamentiDocumento = null;
                PannelloCollegamentiArticolo = null;

                ShowListaDocumenti = null;
                ShowListaArtcoli = null;
                OpenFiltro = null;
                CollegamentiOpen = null;
                CloseFunction = null;
                ShowPDFCommand = null;
            }
            catch
            { }
        }
        /// <summary>
        /// Exposes the same parameter that ShowPDFCommand reads to choose between direct generation
        /// and the configuration popup.
        /// </summary>
        public bool IsAbilitataStampaPDF2 => ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF;
    }
}

/*
 * Commands and message handlers for the order-management view model. They react to header switches
 * (internal note, external note, delivery date, new-customer card), open size/colour/promotion
 * panels for search, cart or catalogue rows, apply contracts and reprice rows, refresh totals, and
 * push catalogue drill-down pages. Almost every command is built on first read with ?? and cached
 * in its private field, so bindings keep one instance. All of them share TestataOrdine: each
 * header edit changes it and then persists it through GestioneDocumento.UpdateTestataOrdine.
 * Popups are opened through PopUpManager before their ConfirmCommand and CloseCommand are
 * assigned, and results reach the page through MessagingCenter keys suffixed with FunctionId.
 */
using Login.BraneLio;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BraneLio.Forms.DocumentiMvvm;
using System.Threading.Tasks;
using System.Linq;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.Contratti;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        private Command<object> messageVisualizzaContratti;
        private Command<string> messageContrattoSelezionato;
        /// <summary>
        /// Backing fields for the lazily built commands below; each stays null until its property
        /// is first read, and MessageOpenSelectRow's getter overwrites its field on every read.
        /// </summary>
        private Command commandSwitchNoteInterna, commandOpenNotaInterna, commandSwitchNoteEsterna, commandOpenNotaEsterna, commandSwitchDataConsegna, commandOpenDataConsegna, commandSwitchSelectedRegistry, commandOpenSelectedRegistry, commandOpenSizeGrid, commandTryOpenSizeGrid, commandOpenSizeRightCarrello, commandSwitchRicalcolaPrezzi, commandAggiornaTotali, commandUltimoVenduto, commandRicalcolaPrezziDaContratti, commandChangeSocket, commandScrollToRiga;
        private Command<string> messageSelectedtCartRow, messageSelectRicercaRow, messageSelectedRowCarrello;
        private Command<ResultValueMessage> messageAggiornaTotali, messageApriSelezioneTipoDiGiacenza, messageOpenSelectRow;

        /// <summary>
        /// Switcha il colore della nota interna (rosso se la nota non esiste)
        /// </summary>
        /// <value>The command switch note interna.</value>
        public Command CommandSwitchNoteInterna
        {
            // Runs after the switch has already flipped, so IsNotaInternaToggled holds the new
            // state: turned on opens the note editor seeded with NotaEstesa, turned off asks for
            // confirmation before erasing the note.
            get => commandSwitchNoteInterna ?? (commandSwitchNoteInterna = new Command(() =>
            {
                if (IsNotaInternaToggled)
                {
                    NotaInternaPopUpViewModel pop = new NotaInternaPopUpViewModel(TestataOrdine.NotaEstesa, 600, 400);
                    PopUpManager.OpenPopUp(pop);
                    pop.ConfirmCommand = new Command(() =>
                    {
                        // The edited text replaces NotaEstesa and the whole header is saved before
                        // the switch is refreshed; the popup closes last.
                        TestataOrdine.NotaEstesa = pop.NotaInternaText;

                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        RefreshSwitchNote();

                        PopUpManager.ClosePopUp();

                    });

                    // Cancelling leaves the stored note as it was but still calls
                    // RefreshSwitchNote, so the switch is recalculated whichever way the editor is
                    // left.
                    pop.CloseCommand = new Command(() =>
                    {
                        RefreshSwitchNote();

                        PopUpManager.ClosePopUp();
                    });
                }
                else
                {
                    AlertPopUpViewModel pop = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.MessaggioEliminazioneNoteInserite"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Annulla"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Conferma"), 250, 400);
                    PopUpManager.OpenPopUp(pop);
                    // Confirming the deletion empties NotaEstesa and saves the header; the switch
                    // stays off and RefreshSwitchNote is not called on this path.
                    pop.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        TestataOrdine.NotaEstesa = string.Empty;

                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                    });

                    // Cancelling the deletion turns the switch back on, undoing the user's toggle
                    // while the note stays intact.
                    pop.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        IsNotaInternaToggled = true;
                    });

                }
            }));
        }

        /// <summary>
        /// Apre la nota interna se la toggled e switcha il colore
        /// </summary>
        /// <value>The command open nota interna.</value>
        public Command CommandOpenNotaInterna
        {
            // Opens the same editor as the switch does, but only while the switch is on; when it
            // is off the tap does nothing.
            get => commandOpenNotaInterna ?? (commandOpenNotaInterna = new Command(() =>
            {
                if (!IsNotaInternaToggled)
                    return;

                NotaInternaPopUpViewModel pop = new NotaInternaPopUpViewModel(TestataOrdine.NotaEstesa, 600, 400);
                PopUpManager.OpenPopUp(pop);
                // Confirm and cancel behave as in CommandSwitchNoteInterna: save NotaEstesa and
                // then refresh, or only refresh.
                pop.ConfirmCommand = new Command(() =>
                {
                    TestataOrdine.NotaEstesa = pop.NotaInternaText;
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                    RefreshSwitchNote();

                    PopUpManager.ClosePopUp();

                });

                pop.CloseCommand = new Command(() =>
                {
                    RefreshSwitchNote();

                    PopUpManager.ClosePopUp();
                });
            }));
        }


        /// <summary>
        /// Switcha il colore della nota esterna (rosso se la nota non esiste)
        /// </summary>
        /// <value>The command switch note esterna.</value>
        public Command CommandSwitchNoteEsterna
        {
            // Mirror of CommandSwitchNoteInterna for the external note, which is stored in
            // NotaDiTestataXRighe and edited through NotaEsternaPopUpViewModel.
            get => commandSwitchNoteEsterna ?? (commandSwitchNoteEsterna = new Command(() =>
            {
                if (IsNotaEsternaToggled)
                {
                    NotaEsternaPopUpViewModel pop = new NotaEsternaPopUpViewModel(TestataOrdine.NotaDiTestataXRighe, 600, 400);
                    PopUpManager.OpenPopUp(pop);
                    pop.ConfirmCommand = new Command(() =>
                    {
                        TestataOrdine.NotaDiTestataXRighe = pop.NotaEsternaText;

                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        RefreshSwitchNote();

                        PopUpManager.ClosePopUp();

                    });

                    pop.CloseCommand = new Command(() =>
                    {
                        RefreshSwitchNote();

                        PopUpManager.ClosePopUp();
                    });
                }
                else
                {
                    AlertPopUpViewModel pop = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.MessaggioEliminazioneNoteInserite"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Annulla"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Conferma"), 250, 400);
                    PopUpManager.OpenPopUp(pop);
                    // As for the internal note, confirming erases NotaDiTestataXRighe and saves
                    // without a refresh, while cancelling turns IsNotaEsternaToggled back on.
                    pop.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        TestataOrdine.NotaDiTestataXRighe = string.Empty;
                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                    });

                    pop.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        IsNotaEsternaToggled = true;
                    });

                }
            }));
        }


        /// <summary>
        /// Apri la nota esterna se la toggled e switcha il colore
        /// </summary>
        /// <value>The command open nota esterna.</value>
        public Command CommandOpenNotaEsterna
        {
            // Guarded like CommandOpenNotaInterna: it reopens the external note only while its
            // switch is on.
            get => commandOpenNotaEsterna ?? (commandOpenNotaEsterna = new Command(() =>
            {
                if (!IsNotaEsternaToggled)
                    return;

                NotaEsternaPopUpViewModel pop = new NotaEsternaPopUpViewModel(TestataOrdine.NotaDiTestataXRighe, 600, 400);
                PopUpManager.OpenPopUp(pop);
                pop.ConfirmCommand = new Command(() =>
                {
                    TestataOrdine.NotaDiTestataXRighe = pop.NotaEsternaText;
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                    RefreshSwitchNote();

                    PopUpManager.ClosePopUp();

                });

                pop.CloseCommand = new Command(() =>
                {
                    RefreshSwitchNote();
                    PopUpManager.ClosePopUp();
                });
            }));
        }


        /// <summary>
        /// Switcha il colore della data di consegna (rosso se la data non esiste)
        /// </summary>
        /// <value>The command switch data consegna.</value>
        public Command CommandSwitchDataConsegna
        {
            // Turned on, it computes a proposed delivery date and asks the page to open its
            // picker. Turned off, it offers to restore the original date.
            get => commandSwitchDataConsegna ?? (commandSwitchDataConsegna = new Command(() =>
            {
                if (IsDataConsegnaToggled)
                {
                    // A zero default-days parameter is treated as one day: with 0 the start date
                    // is now plus one day, with 3 it is now plus three days. That start date goes
                    // to GetPrimoGiornoUtileXconsegna with the point-of-sale code and the delivery
                    // round code, and its result is what gets sent.
                    var NumeroGiorni = Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna == 0 ? 1 : Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna;
                    var dataConsegna = GestioneDocumento.GetPrimoGiornoUtileXconsegna(Ambiente.ambienteCorrente, DateTime.Now.AddDays(NumeroGiorni), TestataOrdine.CodicPuntoVendita, TestataOrdine.GiroDiConsegna.Codice);

                    // The key carries FunctionId, so only a subscriber registered for this
                    // function instance receives the request.
                    MessagingCenter.Send(new OpenPopUpDataConsegnaMessage { DataConsegna = dataConsegna }, $"OpenPopUpDataConsegna_{FunctionId}");
                }
                else
                {
                    AlertPopUpViewModel pop = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.MessaggioEliminazioneDataInserita"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Annulla"), TranslateHelper.GetLabel("PopUpAlert.Conferma"), 250, 400);
                    PopUpManager.OpenPopUp(pop);
                    // Confirming does not clear the date. It restores the value parsed from
                    // DataConsegnaOriginal, saves the header, pushes the date to the cart through
                    // SetDataConsegnaTestata and rewrites the label.
                    pop.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        // DateTime.Parse uses the current culture and throws when
                        // DataConsegnaOriginal is null or not a recognisable date.
                        var originalDateTime = DateTime.Parse(DataConsegnaOriginal);

                        TestataOrdine.DataConsegna = originalDateTime;

                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        CarrelloModel.SetDataConsegnaTestata();

                        // Two-digit day and month and four-digit year; the '/' in a custom format
                        // string is replaced by the current culture's date separator.
                        LabelDataConsegna = TestataOrdine.DataConsegna.ToString("dd/MM/yyyy");

                        // The restored date is also broadcast as a ResultValueMessage on the
                        // DataPartenza key for this function.
                        MessagingCenter.Send(new ResultValueMessage { Value = TestataOrdine.DataConsegna }, $"DataPartenza_{FunctionId}");


                    });

                    // Cancelling turns the switch back on, so the date stays as it was.
                    pop.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        IsDataConsegnaToggled = true;
                    });

                }
            }));
        }


        /// <summary>
        /// Apri il pannello di inserimento della data di consegna se la toggled e switcha il colore
        /// </summary>
        /// <value>The command open data consegna.</value>
        public Command CommandOpenDataConsegna
        {
            // Same date computation and message as the switch's on branch, run only while
            // IsDataConsegnaToggled is true.
            get => commandOpenDataConsegna  ?? (commandOpenDataConsegna = new Command(() =>
            {
                if (!IsDataConsegnaToggled)
                    return;

                var NumeroGiorni = Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna == 0 ? 1 : Ambiente.ambienteCorrente.ParametriDAL.NumeroGiorniDefaultPerDataDiConsegna;
                var dataConsegna = GestioneDocumento.GetPrimoGiornoUtileXconsegna(Ambiente.ambienteCorrente, DateTime.Now.AddDays(NumeroGiorni), TestataOrdine.CodicPuntoVendita, TestataOrdine.GiroDiConsegna.Codice);

                MessagingCenter.Send(new OpenPopUpDataConsegnaMessage { DataConsegna = dataConsegna }, $"OpenPopUpDataConsegna_{FunctionId}");
            }));
        }

        /// <summary>
        /// Switcha il colore della scheda cliente nuovo (blu se il cliente è definitivo altrimenti è grigio)
        /// </summary>
        /// <value>The command switch selected registry.</value>
        public Command CommandSwitchSelectedRegistry
        {
            // The Command is built with a CanExecute of IsNuovoClienteToggled, which bound
            // controls query; Execute itself does not check it. When the new-customer area is
            // hidden the toggle is forced off. When it is visible and toggled, the customer ticket
            // for the document is looked up and the card is opened by message.
            get => commandSwitchSelectedRegistry  ?? (commandSwitchSelectedRegistry = new Command(() =>
            {
                if (IsNuovoClienteVisible)
                {
                    if (IsNuovoClienteToggled)
                    {
                        // When no ticket comes back, nothing is opened and no message is sent.
                        var datiCliente = GestioneDocumento.GetTicketClienteFromDocumento(Ambiente.ambienteCorrente, TestataOrdine);

                        if (datiCliente != null)
                        {
                            var idElaborazioneNuovoCliente = datiCliente.IdElaborazione;

                            // An IDForm already set is kept; only an empty or null one falls back
                            // to the default form name, whereas CommandOpenSelectedRegistry always
                            // reassigns it.
                            if (string.IsNullOrEmpty(IDForm))
                                IDForm = "SchedaCliente";

                            var CampiNuovoCliente = Utility_view.CaricaDettaglioNuovoCliente(idElaborazioneNuovoCliente, IDForm);

                            MessagingCenter.Send(new OpenSchedaNuovoCLienteMessage { CampiNuovoCliente = CampiNuovoCliente, IdElaborazioneNuovoCliente = idElaborazioneNuovoCliente }, $"OpenSchedaNuovoCliente_{FunctionId}");
                        }
                    }
                    else
                    {
                        IsNuovoClienteToggled = true;
                    }
                }
                else
                {
                    IsNuovoClienteToggled = false;
                }
            }, () => IsNuovoClienteToggled));
        }

        /// <summary>
        /// Apri la scheda nuovo cliente se la toggled e switcha il colore
        /// </summary>
        /// <value>The command open selected registry.</value>
        public Command CommandOpenSelectedRegistry
        {
            // Runs only while the new-customer area is visible and its switch is on.
            get => commandOpenSelectedRegistry ?? (commandOpenSelectedRegistry = new Command(() =>
            {
                if (!IsNuovoClienteVisible || !IsNuovoClienteToggled)
                    return;

                var datiCliente = GestioneDocumento.GetTicketClienteFromDocumento(Ambiente.ambienteCorrente, TestataOrdine);

                if (datiCliente != null)
                {
                    var idElaborazioneNuovoCliente = datiCliente.IdElaborazione;

                    // With foreign-model choice enabled, the form name comes from the first entry
                    // whose CodiceCliente equals the document customer's code, so such an entry
                    // must exist; otherwise the default form name is used.
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSceltaClienteModelloEstero)
                    {
                        var form = GestioneSoggetto.GetInfoFormClienteModelloXNazioni(Ambiente.ambienteCorrente).Where(i => i.CodiceCliente == TestataOrdine.ClienteDoc.Codice).FirstOrDefault();
                        IDForm = form.NomeForm;
                    }
                    else
                    { 
                        IDForm = "SchedaCliente";
                    }

                    var CampiNuovoCliente = Utility_view.CaricaDettaglioNuovoCliente(idElaborazioneNuovoCliente, IDForm);

                    MessagingCenter.Send(new OpenSchedaNuovoCLienteMessage { CampiNuovoCliente = CampiNuovoCliente, IdElaborazioneNuovoCliente = idElaborazioneNuovoCliente }, $"OpenSchedaNuovoCliente_{FunctionId}");
                }
            }));
        }

        /// <summary>
        /// ReaSize del ricerca modello
        /// </summary>
        /// <value>The command open size grid.</value>
        public Command CommandOpenSizeGrid
        {
            // Chooses the grid by the open panel: the cart first, then the catalogue search, and
            // otherwise the left-hand search results.
            get => commandOpenSizeGrid ?? (commandOpenSizeGrid = new Command(() =>
            {
                if (IsActiveCart)
                {
                    // The row command is created once and kept in _cartSizeGridCommand; given a
                    // cart row view model, it opens the size/colour/promotion panel for that row's
                    // RigaOrdine. Firing the lazily created _showCartSizeGridTrigger raises its
                    // event for whatever listens to it.
                    var commandOpenSizeGrid = _cartSizeGridCommand ?? (_cartSizeGridCommand = new Command<RigaOrdineCarrelloViewModel>((c) => {

                        OpenPannelloTagliaColorePromozioneXCarrello(c.RigaOrdine, false, true);

                    }));

                    var triggerCartSizeGrid = _showCartSizeGridTrigger ?? (_showCartSizeGridTrigger = new EventTrigger());

                    triggerCartSizeGrid.Fire();

                }
                else if (IsOpenRicercaCatalogo)
                {

                    // Catalogue counterpart of the cart branch, with its own cached command and
                    // trigger, opening the catalogue variant of the panel.
                    var commandOpenSizeGridCatalog = _cartSizeGridCatalogCommand ?? (_cartSizeGridCatalogCommand = new Command<RigaOrdineCarrelloViewModel>((c) => {

                        OpenPannelloTagliaColorePromozioneXCarrelloCatalogo(c.RigaOrdine, false, true);

                    }));

                    var triggerCartSizeGridCatalog = _showCartSizeGridCatalogTrigger ?? (_showCartSizeGridCatalogTrigger = new EventTrigger());

                    triggerCartSizeGridCatalog.Fire();
                }
                else
                {
                    // The search grid opens only for a selected item that already has a quantity.
                    // The other rows passed on are those with a positive quantity, excluding any
                    // row for the selected article.
                    if (RicercaModel.SelectedItem.RigaOrdine.QuantitaImputata != 0)
                    {
                        var lstRigheTagliaColoreDaPassare = RicercaModel.Results.Where(r => r.RigaOrdine.QuantitaImputata > 0 && r.RigaOrdine.art.CodiceInterno != RicercaModel.SelectedItem.RigaOrdine.art.CodiceInterno)
                                                                                        .Select(r => r.RigaOrdine).ToList();

                        // The trailing false and true are the same flags that every panel-opening
                        // call in this file passes.
                        OpenPannelloTagliaColorePromozioneXRicerca(RicercaModel.SelectedItem.RigaOrdine, lstRigheTagliaColoreDaPassare, false, true);
                    }
                }
            }));
        }

        /// <summary>
        /// Verifica se puoi aprire l'editing del grid riga
        /// </summary>
        /// <value>The command try open size grid.</value>
        public Command CommandTryOpenSizeGrid
        {
            // Built as Command<RigaOrdine> and exposed as Command, so its parameter must be a
            // RigaOrdine. The two limits apply only to a row with no quantity yet; a row that
            // already has a quantity always reopens its grid.
            get => commandTryOpenSizeGrid ?? (commandTryOpenSizeGrid = new Command<RigaOrdine>((rigaOrdine) =>
            {
                // Simultaneous-entry limit, counted over the search rows that have a positive
                // quantity. With a limit of 5 and five such rows, a sixth row with no quantity is
                // refused with an alert.
                if (rigaOrdine.QuantitaImputata == 0 && RicercaModel.Results.Count(r => r.RigaOrdine.QuantitaImputata > 0) >= Ambiente.ambienteCorrente.ParametriDAL.NumeroRigheMassimoXInserimentoContemporaneo)

                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.LimiteRigheOrdineContempraneo"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Ok"), 400, 250);
                    return;
                }

                // Cart limit: cart row count plus the search rows in progress. With 18 cart rows,
                // 2 search rows and a limit of 20, 18 + 2 = 20 reaches the limit and the row is
                // refused. The simultaneous check runs first, so when both limits are hit only its
                // alert appears.
                if (rigaOrdine.QuantitaImputata == 0 && RicercaModel.NumeroRigheCarrello + RicercaModel.Results.Count(r => r.RigaOrdine.QuantitaImputata > 0) >= Ambiente.ambienteCorrente.ParametriDAL.NumeroRigheMassimeInCarrello)
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.LimiteRigheOrdineCarrello"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Ok"), 400, 250);
                    return;
                }

                // The other search rows with a quantity are passed along with the chosen row,
                // leaving out every row that shares its internal article code.
                var lstRigheTagliaColoreDaPassare = RicercaModel.Results.Where(r => r.RigaOrdine.QuantitaImputata > 0 && r.RigaOrdine.art.CodiceInterno != rigaOrdine.art.CodiceInterno)
                                                               .Select(r => r.RigaOrdine).ToList();

                OpenPannelloTagliaColorePromozioneXRicerca(rigaOrdine, lstRigheTagliaColoreDaPassare, false, true);
            }));
        }

        /// <summary>
        /// Apre l'editing dalla riga carrello
        /// </summary>
        /// <value>The command open size right carrello.</value>
        public Command CommandOpenSizeRightCarrello
        {
            // When the row's size/colour list is null or empty, it is loaded from the document
            // DAL, filtered by the row's IdRiga; a list already loaded is reused.
            get => commandOpenSizeRightCarrello ?? (commandOpenSizeRightCarrello = new Command<RigaOrdine>(rigaOrdine =>
            {
                if (rigaOrdine.listaRigheTagliaColore == null || rigaOrdine.listaRigheTagliaColore.Count == 0)
                {
                    rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);
                }

                // The catalogue variant of the panel is used while the catalogue search is open,
                // the cart variant otherwise.
                if (IsOpenRicercaCatalogo)
                {
                    OpenPannelloTagliaColorePromozioneXCarrelloCatalogo(rigaOrdine, false, true);
                }
                else
                {
                    OpenPannelloTagliaColorePromozioneXCarrello(rigaOrdine, false, true);
                }
            }));
        }

        /// <summary>
        /// Command switc attiva/disattiva il ricalcolo dei prezzi dai contratti
        /// </summary>
        /// <value>The command switch ricalcola prezzi.</value>
        public Command CommandSwitchRicalcolaPrezzi
        {
            // Refreshes the switch and closes the current popup, then shows an attention popup.
            // DefaultActionTask is only handed to OpenAttentionContinuePopUp here; none of its
            // steps run inside this command itself.
            get => commandSwitchRicalcolaPrezzi ?? (commandSwitchRicalcolaPrezzi = new Command(() =>
            {
                Action DefaultActionTask = () =>
                {
                    // The last contract in ListaContratti becomes the applied one, and Last throws
                    // if the list is empty. SelectedContract is cleared while the id is kept.
                    TestataModel.ContrattiModel.SelectedIDContract = TestataModel.ContrattiModel.ListaContratti.Last().Contratto.Id;


                    TestataModel.ContrattiModel.SelectedContract = null;

                    TestataOrdine.ContrattoApplicato = TestataModel.ContrattiModel.SelectedIDContract;

                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                    // The header, carrying the new contract id, is saved before the order rows are
                    // repriced.
                    GestioneDocumento.AggiornaPrezzaturaRigheOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                    // Only the selected search row reloads its prices, so
                    // RicercaModel.SelectedItem must be set. The search is then cleared through
                    // its Clear command, which is skipped when null.
                    RicercaModel.SelectedItem.LoadPrezzaturaRigaOrdine();


                    RaisePropertyChanged("LabelHeaderContratti");

                    // Only the contract whose id matches is flagged as selected; all the others
                    // are unflagged.
                    TestataModel.ContrattiModel.ListaContratti.ForEach(c =>
                    {
                        c.IsSelected = c.Contratto.Id == TestataModel.ContrattiModel.SelectedIDContract;
                    });

                    RicercaModel.Clear?.Execute(null);

                };

                RefreshSwitchRicalcolaPrezzi();

                PopUpManager.ClosePopUp();

                PopUpManager.OpenAttentionContinuePopUp(DefaultActionTask, null, TranslateHelper.GetLabel("GestioneOrdineMvvm.SonoPresentiArticoliNelCarrelloRicalcoloPrezzContinuare"));
            }));
        }

        /// <summary>
        /// Aggiorna la visualizzazione dei totali
        /// </summary>
        /// <value>The command aggiorna totali.</value>
        public Command CommandAggiornaTotali
        {
            // Built as Command<string>, its argument is ignored, and MessageAggiornaTotali runs it
            // with null. Totals are read again for the document's definitive or provisional state
            // and its processing ids, then cached in _totaliDocumento.
            get => commandAggiornaTotali ?? (commandAggiornaTotali = new Command<string>(msg =>
            {
                _totaliDocumento = GestioneDocumento.GetTotaliDocumento(Ambiente.ambienteCorrente, TestataOrdine.IsDefinitivoOProvvisorio,
                                                                        TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione, TestataOrdine.PkDocDefinitivo);

                // The catalogue view model, when one exists, gets the same totals object.
                if(RicercaCatalogoViewModel != null)
                {
                    RicercaCatalogoViewModel.Desiderato_SetTotaleDocumento(_totaliDocumento);
                }

                // Volume is recalculated before the change notifications, so bindings on
                // Imponibile, Iva, Totale and VolumeTotale read the fresh values.
                GetTotaleVolumeDocumento();
                RaisePropertyChanged("Imponibile");
                RaisePropertyChanged("Iva");
                RaisePropertyChanged("Totale");
                RaisePropertyChanged("VolumeTotale");

            }));
        }

        /// <summary>
        /// //Aggiunge la riga in ricerca dopo venduto per reso
        /// </summary>
        /// <value>The command ultimo venduto.</value>
        public Command CommandUltimoVenduto
        {
            // Acts only with the cart active and a cart row selected; otherwise it does nothing.
            // The popup gets that row, the search model's header and FunctionId.
            get => commandUltimoVenduto ?? (commandUltimoVenduto = new Command(() =>
            {
                if (IsActiveCart && CarrelloModel.SelectedItem != null)
                {
                    var UltimoVendutoPerRichiestaReso = new DocumentiMvvm.Rischiesteresi.UltimoVendutoPerRichiestaResoPopUpViewModel(CarrelloModel.SelectedItem.RigaOrdine, RicercaModel.TestataOrdine, FunctionId, 800, 700);

                    PopUpManager.OpenPopUp(UltimoVendutoPerRichiestaReso);

                    UltimoVendutoPerRichiestaReso.CloseCommand = new Command(PopUpManager.ClosePopUp);

                    // On confirm the popup closes, the sold-for-return switch turns off and the
                    // quantities in ListaArticoliDaRedere are applied to the cart; cancel only
                    // closes.
                    UltimoVendutoPerRichiestaReso.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        IsVendutoXResoToggled = false;
                        CarrelloModel.SettaQuantitaUltimoVendutoSuResoCarrello(UltimoVendutoPerRichiestaReso.ListaArticoliDaRedere);
                    });
                }
            }));
        }


        /// <summary>
        /// Ricalcolo dei prezzi al cambio del contratto
        /// </summary>
        /// <value>The command ricalcola prezzi da contratti.</value>
        public Command CommandRicalcolaPrezziDaContratti
        {
            // The whole sequence runs in a task started with Task.Factory.StartNew, so the command
            // returns at once. message.Value must hold the contract id as a string. The selected
            // search row is inserted and its stock released, and the contract is applied only when
            // the release returns true.
            get => commandRicalcolaPrezziDaContratti ?? (commandRicalcolaPrezziDaContratti = new Command<ResultValueMessage>(message =>
            {
                Task.Factory.StartNew(() =>
                {
                    RigaOrdine rigaOrdineToMove = RicercaModel.SelectedItem.RigaOrdine;

                    // The row gets its IdRiga from InsertRigaOrdine before stock is released, so
                    // the row that is repriced and saved below carries the new id.
                    int idNuovaRiga = 0;
                    GestioneDocumento.InsertRigaOrdine(Ambiente.ambienteCorrente, rigaOrdineToMove, TestataOrdine, ref idNuovaRiga);
                    rigaOrdineToMove.IdRiga = idNuovaRiga;

                    // The last argument negates IsNonImpegnaDisponibilita, so it is true when the
                    // row does commit availability.
                    bool result = GestioneDocumento.LiberaGiacenzaPerDocumento(Cliente, rigaOrdineToMove.QuantitaAssegnata,
                                                                                rigaOrdineToMove.QuantitaInArrivo, !rigaOrdineToMove.IsNonImpegnaDisponibilita);

                    // On success the header is saved with the new contract, all order rows are
                    // repriced, then this row is repriced and saved, in that order. Only after
                    // that does its view model reload prices, graphics visibility and promotions.
                    if (result == true)
                    {
                        TestataOrdine.ContrattoApplicato = (string)message.Value;

                        GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        GestioneDocumento.AggiornaPrezzaturaRigheOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                        GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdineToMove);

                        GestioneDocumento.UpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdineToMove, TestataOrdine);

                        RicercaModel.SelectedItem.LoadPrezzaturaRigaOrdine();
                        RicercaModel.SelectedItem.LoadVisibilitaDisegnoGrafico();
                        RicercaModel.SelectedItem.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili);

                        RaisePropertyChanged("LabelHeaderContratti");

                        // The selection flags follow message.Value, the same id just saved on the
                        // header.
                        TestataModel.ContrattiModel.ListaContratti.ForEach(c =>
                        {
                            c.IsSelected = c.Contratto.Id == (string)message.Value;
                        });

                        // Blocks this task's thread for 200 ms before the search is cleared; the
                        // delay is waited on synchronously, not awaited.
                        Task.Delay(200).Wait();

                        RicercaModel.Clear?.Execute(null);

                        // Totals are refreshed by sending an empty string on this function's
                        // UpdateTotaliDocumento key.
                        MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");
                    }
                    else if (result == false)
                    {
                        // A false result sends the proxy-initialisation error text on the ErroreWS
                        // key, and no contract change is made.
                        MessagingCenter.Send(TranslateHelper.GetLabel("GestioneOrdineMvvm.ErroreInizializzazioneProxy"), $"ErroreWS_{FunctionId}");
                    }

                }).ContinueWith((e) =>
                {
                    // The continuation runs whether the task succeeded or failed. Only a faulted
                    // task reports, sending the message of the AggregateException's inner
                    // exception on the GenericException key.
                    if (e.IsFaulted)
                    {
                        MessagingCenter.Send(e.Exception.InnerException.Message, $"GenericException_{FunctionId}");
                        return;
                    }
                });

            }));
        }


        /// <summary>
        /// Command change all the row of the clientSocket(TestataDocumento)
        /// </summary>
        /// <value>The command ricalcola prezzi.</value>
        public Command CommandChangeSocket
        {
            // Asks for confirmation before moving the document to the shipper's address and
            // repricing.
            get => commandChangeSocket ?? (commandChangeSocket = new Command(() =>
            {
                // Defined first but only handed to the info popup at the end of the confirm
                // branch: it clears the transport subject and carrier models, refreshes the socket
                // switch and closes the popup.
                Action OnCompleteTaskAction = () =>
                {
                    TestataModel.SoggettoTrasportoModel.Trasporto = null;
                    TestataModel.VettoriModel.Vettore = null;

                    RefreshSwitchSocket();
                    PopUpManager.ClosePopUp();
                };

                AlertPopUpViewModel pop = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.ChangeSocketHeader"), TranslateHelper.GetLabel("GestioneOrdineMvvm.ChangeSocketMessage"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Annulla"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Conferma"), 250, 400);
                PopUpManager.OpenPopUp(pop);
                pop.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    // The address code becomes the shipper's internal code, the delivery round is
                    // recomputed for it and the carrier code is emptied, all before the header is
                    // saved once.
                    TestataOrdine.IndirizzoDoc.Codice = TestataOrdine.IndirizzoDoc.CodiceInternoSpedizioniere;
                    GestioneDocumento.SetGiroDiConsegnaXDocumento(Ambiente.ambienteCorrente, TestataOrdine);
                    TestataOrdine.VettoreDoc.Codice = string.Empty;

                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
                    // Only the first row returned is repriced from the price lists and saved.
                    RigaOrdine riga = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, TestataOrdine).FirstOrDefault();                    
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, riga);
                    GestioneDocumento.UpdateRigaOrdine(Ambiente.ambienteCorrente, riga, TestataOrdine);

                    // Clears the selected contract entry before the closing info popup is shown.
                    TestataModel.ContrattiModel.SelectedContract = null;

                    PopUpManager.OpenInfoPopUp(OnCompleteTaskAction, TranslateHelper.GetLabel("GestioneOrdineMvvm.MessaggioModificaSoggettoTrasporto"));
                });
            }));
        }

        /// <summary>
        /// Command che scrolla alla riga del catalogo ordini selezionata
        /// </summary>
        /// <value>The command scroll to riga.</value>
        public Command CommandScrollToRiga
        {
            // Takes the first entry of FlagCatOModeOrdine, and First throws if there is none. Its
            // TipoDocumento, Report, TipoPeriodoRicerca and GruppoEvasione values feed a catalogue
            // view model for the selected cart row, so CarrelloModel.SelectedItem must be set.
            get => commandScrollToRiga ?? (commandScrollToRiga = new Command(() =>
            {
                FlagViewCatoModeOrdine ordine = TestataOrdine.FlagCatOModeOrdine.First();

                var vmCatalogo = new CatalogoOrdineViewModelPage(TestataOrdine.TipoDoc, CarrelloModel.SelectedItem.RigaOrdine, TestataOrdine, TypeCatalog.Ordine, ordine.TipoDocumento, FunctionId, false, ordine.Report, ordine.TipoPeriodoRicerca, ordine.GruppoEvasione, ordine.DescGruppoEvasione);

                // The drill-down page is kept in _destRigaCard.
                _destRigaCard = new DrillDownPage(vmCatalogo);

                // PushAsync is not awaited, so the command returns before navigation completes.
                BackPage.Navigation.PushAsync(_destRigaCard);
            }));
        }

        /// <summary>
        /// Messaggio per aggiornare i totali
        /// </summary>
        /// <value> The message aggiorna totali.</value>
        public Command<ResultValueMessage> MessageAggiornaTotali
        {
            // message.Value is cast to bool: true recalculates totals, false does nothing, and a
            // non-bool value throws InvalidCastException.
            get => messageAggiornaTotali ?? (messageAggiornaTotali = new Command<ResultValueMessage>(message =>
            {
                if ((bool)message.Value)
                    CommandAggiornaTotali.Execute(null);
            }));
        }

        /// <summary>
        /// Messaggio per selezionare una riga del carrello
        /// </summary>
        /// <value>The message selected cart row .</value>
        public Command<string> MessageSelectedCartRow
        {
            // The id string is passed unchanged to SelectRigaCarrelloAndScrollTo, which does the
            // selecting and scrolling.
            get => messageSelectedtCartRow ?? (messageSelectedtCartRow = new Command<string>(idRiga =>
            {
                SelectRigaCarrelloAndScrollTo(idRiga);
            }));
        }

        /// <summary>
        /// Messaggio che aggiorna la selezione nel pannello left dopo una ricerca da pannello catalogo
        /// </summary>
        /// <value>The message selected ricerca row.</value>
        public Command<string> MessageSelectRicercaRow
        {
            get => messageSelectRicercaRow ?? (messageSelectRicercaRow = new Command<string>(codiceArticoloInterno =>
            {
                // The first search result with a matching internal article code becomes selected;
                // with no match SelectedItem becomes null and the selection is cleared.
                RicercaModel.SelectedItem = RicercaModel.Results.FirstOrDefault(c => c.RigaOrdine.art.CodiceInterno == codiceArticoloInterno);
            }));
        }

        /// <summary>
        /// Messaggio per selezionare una riga ricerca
        /// </summary>
        /// <value> The message selected righe carrello.</value>
        public Command<string> MessageSelectedRowCarrello
        {
            get => messageSelectedRowCarrello ?? (messageSelectedRowCarrello = new Command<string>(idRiga =>
            {
                // idRiga is parsed as int for every item compared, so a non-numeric string throws
                // FormatException; with no match SelectedItem becomes null.
                CarrelloModel.SelectedItem = CarrelloModel.DatabaseCartItems.FirstOrDefault(c => c.RigaOrdine.IdRiga == int.Parse(idRiga));
            }));
        }

        /// <summary>
        /// Messaggio che mostra o nasconde il pannello dei contratti
        /// </summary>
        /// <value>The message visualizza contratti.</value>
        public Command<object> MessageVisualizzaContratti
        {
            get => messageVisualizzaContratti ?? (messageVisualizzaContratti = new Command<object>(isContratti =>
            {
                // The parameter must box a bool. The right top-panel button shows only while
                // contracts are hidden, and HideLateralPanel and TestataColumnSpan are raised so
                // their bindings re-read them after the flag changes.
                _isVisualizedContratti = (bool)isContratti;
                IsVisibleRightButtonTopPanel = !_isVisualizedContratti;
                RaisePropertyChanged("HideLateralPanel");
                RaisePropertyChanged("TestataColumnSpan");
            }));
        }

        /// <summary>
        /// Applica il contratto selezionato al documento, chiedendo conferma se il carrello contiene articoli
        /// </summary>
        /// <value>The message contratto selezionato.</value>
        public Command<string> MessageContrattoSelezionato
        {
            get => messageContrattoSelezionato ?? (messageContrattoSelezionato = new Command<string>(idContratto =>
            {
                // Saves the chosen contract id on the header, reprices the order rows, refreshes
                // the contract label, clears SelectedContract, flags only that contract and clears
                // the search.
                Action applicaContratto = () =>
                {
                    TestataOrdine.ContrattoApplicato = idContratto;

                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                    GestioneDocumento.AggiornaPrezzaturaRigheOrdine(Ambiente.ambienteCorrente, TestataOrdine);

                    TestataModel.RaisePropertyChanged("LabelHeaderContratti");

                    TestataModel.ContrattiModel.SelectedContract = null;

                    TestataModel.ContrattiModel.ListaContratti.ForEach(c =>
                    {
                        c.IsSelected = c.Contratto.Id == idContratto;
                    });

                    RicercaModel.Clear?.Execute(null);
                };

                // With cart rows present the user must agree first, and answering no only closes
                // the popup, leaving the contract unchanged. The return stops applicaContratto
                // from running before that answer.
                if (CarrelloModel.DatabaseRowCollection.Any())
                {
                    AlertPopUpViewModel pop = new AlertPopUpViewModel(TranslateHelper.GetLabel("GestioneOrdineMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneOrdineMvvm.SonoPresentiArticoliNelCarrelloRicalcoloPrezzContinuare"), TranslateHelper.GetLabel("GestioneOrdineMvvm.No"), TranslateHelper.GetLabel("GestioneOrdineMvvm.Si"), 250, 400);
                    PopUpManager.OpenPopUp(pop);
                    pop.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });

                    pop.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        applicaContratto();

                        // After the contract is applied, each cart row is repriced and its view
                        // model reloads prices, graphics visibility and promotions; totals are
                        // then refreshed by message. With an empty cart the contract is applied
                        // directly and neither step happens.
                        foreach (var rigaCarrello in CarrelloModel.DatabaseCartItems)
                        {
                            GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaCarrello.RigaOrdine);
                            rigaCarrello.LoadPrezzaturaRigaOrdine();
                            rigaCarrello.LoadVisibilitaDisegnoGrafico();
                            rigaCarrello.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, _articoliInPromozioneDisponibili);
                        }

                        MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{FunctionId}");
                    });
                    return;
                }

                applicaContratto();
            }));
        }


        /// <summary>
        /// These plain settable commands have no behaviour in this file; whatever is assigned to
        /// them is what runs when they are executed.
        /// </summary>
        public Command<ResultValueMessage> MessageOpenSizeColorPromotionPanel { get; set; }

        public Command<ResultValueMessage> MessageOpenContratti { get; set; }

        public Command<object> MessageOpenCarrelloClicked { get; set; }

        public Command<ResultValueMessage> MessageOpenSchedaCliente { get; set; }
        public Command<ResultValueMessage> MessageOpenFinestraDataConsegna { get; set; }
        public Command<ResultValueMessage> MessageOpenFinestraDataPartenza { get; set; }

        public Command<object> MessageCallDocumentListRow { get; set; }

        public Command<object> MessageConfirmClientSocketChanged { get; set; }
        public Command<object> MessageOpenFinestraGiriDiConsegne { get; set; }

        public Command<object> MessageConfirmSuggestedType { get; set; }

        /// <summary>
        /// Messaggio gestito dalla pagina del controllo quantità negativo (GestioneOrdineMvvmPage)
        /// </summary>
        /// <value>The message apri selezione tipo di giacenza.</value>
        public Command<ResultValueMessage> MessageApriSelezioneTipoDiGiacenza 
        { 
            // message.Value must be a string holding the marker "idIndexProducts:". For example,
            // "row idIndexProducts:42" splits into "row " and "42", and index 1 parses to 42.
            // Without the marker there is no second piece and the indexing throws.
            get => messageApriSelezioneTipoDiGiacenza ?? (messageApriSelezioneTipoDiGiacenza =new Command<ResultValueMessage>(message=>{

                var prendiIndice = System.Text.RegularExpressions.Regex.Split((string)message.Value, "idIndexProducts:");

                double idProduct = double.Parse(prendiIndice[1].ToString());

                // The search row whose IdRiga equals the parsed number, with the int compared as a
                // double, becomes ProdottoPadre; it is null when none matches.
                MessagingCenter.Send(new TipoGiacenzaMessage
                {
                    ProdottoPadre = RicercaModel.Results.Where(r => r.RigaOrdine.IdRiga == idProduct).FirstOrDefault()

                }, $"ApriPopUpTipoGiacenza_{FunctionId}");
            }));
        }

        /// <summary>
        /// message.Value must be a DocumentoGrid. For the search grid the minimum-size flag is
        /// cleared before the height is recomputed; any other grid value recomputes the cart height
        /// instead.
        /// </summary>
        public void MessageAjustPanelSizeGrid(ResultValueMessage message)
        {
            if ((DocumentoGrid)message.Value == DocumentoGrid.Ricerca)
            {
                IsMinimumSizeGridRicercaRow = false;
                SetHeightRicercaModelXPAndamento();
            }
            else
            {
                SetHeightCartModelXPAndamento();
            }

            //Messaggio che aggiorna il modello taglia/colore/promo (viene chiamato anche per il modello dettaglio per usare la stessa chiamata nella doppia cattura dalla videata dettagli)
            MessagingCenter.Send(new UpdateRigheTagliaColoreMessage((DocumentoGrid)message.Value, _promozioniDisponibili), $"GetResultValuesForRiga_{FunctionId}");
        }

        /// <summary>
        /// Messaggio che carica in base al tipo la funzione selezionata
        /// </summary>
        /// <value>The message open select row.</value>
        public Command<ResultValueMessage> MessageOpenSelectRow
        {
            // Unlike the other commands, this getter builds a new Command on every read and
            // overwrites messageOpenSelectRow, so each read returns a distinct instance.
            get
            {
                return messageOpenSelectRow = new Command<ResultValueMessage>(message =>
                {

                    var funzione = TestataOrdine.FlagCatOModeOrdine.First();

                    // The message is cast to DrillDownMessage to get its RigaOrdine, so any other
                    // ResultValueMessage throws InvalidCastException. It is built as in
                    // CommandScrollToRiga, except that the row comes from the message and the
                    // pushed page is not stored.
                    var vmCatalogo = new CatalogoOrdineViewModelPage(TestataOrdine.TipoDoc, ((DrillDownMessage)message).RigaOrdine, TestataOrdine,
                    TypeCatalog.Ordine, funzione.TipoDocumento, FunctionId, false, funzione.Report, funzione.TipoPeriodoRicerca, funzione.GruppoEvasione, funzione.DescGruppoEvasione);

                    var destVM = new DrillDownPage(vmCatalogo);

                    BackPage.Navigation.PushAsync(destVM);
                });
            }
        }
    }
}

/*
 * Handles the side panels of the order-entry screen. It confirms the variants panel into the cart,
 * chooses the form for a new customer, reads the document's total volume and shows the
 * order-settings popup. It also opens and closes the multi-promotion panel, either from search or
 * from the cart. Opening that panel builds a PannelloMultiPromoViewModel, wires its close and
 * confirm commands, and listens for ItemSelezionato changes so the search or cart link model
 * follows the row picked in the panel. It then sets IsOpenPanelPromozioni and sends a
 * MessagingCenter message tagged with FunctionId. ClosePromozioniPanel undoes this and decides,
 * from IsActiveSearch and IsOpenPanelVarianti, whose quantities and links to reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.ImpostazioniOrdine;
using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class GestioneOrdineMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        #region Variants20200617

        /// <summary>
        /// Conferma il pannello varianti ed inserisce le righe individuate all'interno del carrello
        /// </summary>
        private void ConfirmVariantiPanelCarrello()
        {
            // Only variant rows with an entered quantity above zero go on; rows left at zero are
            // dropped from both the save and the add steps below.
            List<RigaOrdine> righe =
                VariantiPanelViewModel.VariantiCompleteCollection.Where(i => i.RigaOrdine.QuantitaImputata > 0).Select(i => i.RigaOrdine).ToList<RigaOrdine>();

            // Rows already inserted are saved one by one, with null as the second argument, while
            // new rows are added to the cart together in a single call below.
            foreach (RigaOrdine riga in righe.Where(i => i.IsInserted))
            {
                CarrelloModel.SalvaRigaOrdineSuDatabase(riga, null);
            }

            RicercaModel.AddListaRigheAlCarrello(righe.Where(i => !i.IsInserted).ToList());

            // The reload runs after both the saves and the additions, so it sees every row this
            // confirmation touched.
            CarrelloModel.RicaricaListaPerCambioPromozione();

            // The panel is closed last, after the cart has been updated from its rows.
            this.CloseVariantiPanel();
        }
        #endregion


        #region Metodi
        /// <summary>
        /// Picks the form for a new customer from the number of model-customer forms. With zero it
        /// uses "SchedaCliente", with one it uses that form's NomeForm, and with more it lets the
        /// user choose in a popup. Unlike SelezioneClienteModelloInChiusura, it never sends the
        /// message that opens the customer sheet.
        /// </summary>
        public void SelezioneClienteModello()
        {
            List<InfoFormSchedaCliente> clientiModello = GestioneSoggetto.GetInfoFormClienteModelloXNazioni(Ambiente.ambienteCorrente);
            if (clientiModello.Count == 0)
            {
                IDForm = "SchedaCliente";
            }
            else if (clientiModello.Count == 1)
            {
                IDForm = clientiModello.FirstOrDefault().NomeForm;
            }
            else
            {
                // The popup receives the list and the current IDForm, so the current form can be
                // shown as the starting choice.
                SceltaNuovoClientePopUpViewModel sceltaNuovoCliente = new SceltaNuovoClientePopUpViewModel(clientiModello, IDForm);
                PopUpManager.OpenPopUp(sceltaNuovoCliente);
                sceltaNuovoCliente.CloseCommand = new Command(() =>
                {
                    // Closing the popup leaves IDForm, the title and the document unchanged.
                    PopUpManager.ClosePopUp();
                });

                sceltaNuovoCliente.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    // IDForm is set only after the popup has closed, and only when the user
                    // confirms.
                    IDForm = sceltaNuovoCliente.ClienteSelezionato.NomeForm;    //inizializzo l'id del form che si riferisce al nuovo cliente
                    InfoFormSchedaCliente client = sceltaNuovoCliente.ClienteSelezionato;
                    TitleFunction = sceltaNuovoCliente.ClienteSelezionato.Descrizione;

                    // The customer is reloaded by code from the data layer and not taken from the
                    // popup item, because the document update needs a full Cliente.
                    Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodice(client.CodiceCliente, true);

                    // Passes true here, where the closing variant passes false. The returned
                    // header is what gets persisted; the TestataOrdine property itself is not
                    // reassigned in this method.
                    TestataOrdine testata = GestioneDocumento.AggiornaDocumentoPerCambioCliente(Ambiente.ambienteCorrente, TestataOrdine, cliente, true);
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, testata);

                    // Lets bindings re-read IsNuovoClienteVisible after the customer on the
                    // document has changed.
                    RaisePropertyChanged("IsNuovoClienteVisible");
                });
            }
        }

        /// <summary>
        /// Same three-way choice as SelezioneClienteModello, but each path ends by sending
        /// OpenSchedaNuovoCliente. In the popup path that happens only on confirm, so cancelling
        /// the popup opens no sheet.
        /// </summary>
        public void SelezioneClienteModelloInChiusura()
        {
            List<InfoFormSchedaCliente> clientiModello = GestioneSoggetto.GetInfoFormClienteModelloXNazioni(Ambiente.ambienteCorrente);
            if (clientiModello.Count == 0)
            {
                IDForm = "SchedaCliente";    //inizializzo l'id del form che si riferisce al nuovo cliente
                // The message carries the GUI fields of the chosen form and an
                // IdElaborazioneNuovoCliente of 0. Its tag includes FunctionId, so only
                // subscribers of this function instance receive it.
                MessagingCenter.Send(new OpenSchedaNuovoCLienteMessage() { CampiNuovoCliente = GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, IDForm, true), IdElaborazioneNuovoCliente = 0 }, $"OpenSchedaNuovoCliente_{FunctionId}");
            }
            else if (clientiModello.Count == 1)
            {
                IDForm = clientiModello.FirstOrDefault().NomeForm;    //inizializzo l'id del form che si riferisce al nuovo cliente
                MessagingCenter.Send(new OpenSchedaNuovoCLienteMessage() { CampiNuovoCliente = GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, IDForm, true), IdElaborazioneNuovoCliente = 0 }, $"OpenSchedaNuovoCliente_{FunctionId}");
            }
            else
            {
                SceltaNuovoClientePopUpViewModel sceltaNuovoCliente = new SceltaNuovoClientePopUpViewModel(clientiModello, IDForm);
                PopUpManager.OpenPopUp(sceltaNuovoCliente);
                sceltaNuovoCliente.CloseCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                });

                sceltaNuovoCliente.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    IDForm = sceltaNuovoCliente.ClienteSelezionato.NomeForm;    //inizializzo l'id del form che si riferisce al nuovo cliente
                    InfoFormSchedaCliente client = sceltaNuovoCliente.ClienteSelezionato;
                    TitleFunction = sceltaNuovoCliente.ClienteSelezionato.Descrizione;

                    Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodice(client.CodiceCliente, true);

                    // Here the document is updated with false, not the true used by
                    // SelezioneClienteModello.
                    TestataOrdine testata = GestioneDocumento.AggiornaDocumentoPerCambioCliente(Ambiente.ambienteCorrente, TestataOrdine, cliente, false);
                    GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, testata);

                    RaisePropertyChanged("IsNuovoClienteVisible");
                    // The fields are read after IDForm has been set from the selection, so the
                    // sheet opens on the chosen form.
                    MessagingCenter.Send(new OpenSchedaNuovoCLienteMessage() { CampiNuovoCliente = GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, IDForm, true), IdElaborazioneNuovoCliente = 0 }, $"OpenSchedaNuovoCliente_{FunctionId}");
                });
            }
        }

        private void GetTotaleVolumeDocumento()
        {
            // Fills the unit, total and estimated values for both volume and weight through ref
            // into backing fields.
            GestioneDocumento.GetTotaliPesoEVolumeOrdine(Ambiente.ambienteCorrente, TestataOrdine, ref unitaDiMisuraVolume, ref volumeTotale, ref volumeStimato,
                ref unitaDiMisuraPeso, ref pesoTotale, ref pesoStimato);

            // Only the volume total goes back through its property; the weight values stay in
            // their fields.
            VolumeTotale = volumeTotale;

        }

        private void ShowImpostazioniOrdine()
        {
            // The two numbers are the popup size handed to the popup view model.
            PannelloImpostazioniPopUpViewModel sceltaCaratteristiche = new
                PannelloImpostazioniPopUpViewModel(750, 500);

            PopUpManager.OpenPopUp(sceltaCaratteristiche);

            sceltaCaratteristiche.CloseCommand = new Command(() =>
            {
                // Settings are applied only when the popup closes, as there is no separate confirm
                // command.
                PopUpManager.ClosePopUp();
                //aggionramento parametri in ricerca e carrello
                RicercaModel.SetParemetriImpostazioniOrdine();
                CarrelloModel.SetParemetriImpostazioniOrdine();

                // The Lucene search model gets the new settings only when Lucene search is
                // enabled.
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaXMotoreLucene)
                {
                    SelezioneTipoModel.RicercaLuceneViewModel.SetParemetriImpostazioniOrdine();
                }

                // Every side panel is closed so none keeps showing data built with the old
                // settings. The null-conditional call skips any command that was never created.
                ClosePanelVariantiCommand?.Execute(null);
                ClosePanelAlternativiAccessoriCommand?.Execute(null);
                ClosePanelPromozioniCommand?.Execute(null);
                ClosePanelRicercaTagliaColoreCommand?.Execute(null);
                ClosePanelCarrelloTagliaColoreCommand?.Execute(null);
            });
        }

        #endregion

        #region método per PannelloMultiPromo

        /// <summary>
        /// Comando per chiusura pannello promozione da pdd
        /// </summary>
        public Command ClosePanelPromozioniCommand { get; private set; }

        /// <summary>
        /// Setting this raises PropertyChanged; the close path sets it to null after disposing the
        /// panel.
        /// </summary>
        public PannelloMultiPromoViewModel PromozioniPanelViewModel
        {
            get { return _promozioniPanelViewModel; }
            set { _promozioniPanelViewModel = value; RaisePropertyChanged("PromozioniPanelViewModel"); }
        }

        public bool IsOpenPanelPromozioni
        {
            get { return _isOpenPanelPromozioni; }
            set { _isOpenPanelPromozioni = value; RaisePropertyChanged("IsOpenPanelPromozioni"); }
        }
        /// <summary>
        /// Opens the promotion panel for a row found in search. righeSupplementari is captured here
        /// and passed to the confirm step.
        /// </summary>
        private void OpenPromozioniPanelRicerca(RigaOrdine rigaOrdine, List<RigaOrdine> righeSupplementari)
        {
            PromozioniPanelViewModel = new PannelloMultiPromoViewModel(TestataOrdine, rigaOrdine, FunctionId)
            {
                CloseCommand = new Command(() =>
                {
                    // IsVisibleConferma marks entered quantities that were not yet confirmed. The
                    // user is asked before losing them: Conferma closes the panel with quantities
                    // cleared, while Annulla closes only the alert and leaves the panel open.
                    if (PromozioniPanelViewModel.IsVisibleConferma)
                    {
                        string messaggio = TranslateHelper.GetLabel("GestioneOrdine.LeQuantitaNonAggiunteAlCarrello") + " \n" +
                           TranslateHelper.GetLabel("GestioneOrdine.VerrannoEliminate");

                        AlertPopUpViewModel alertSalvaDocumento = new AlertPopUpViewModel(
                            TranslateHelper.GetLabel("GestioneOrdine.Attenzione!"),
                            messaggio,
                            TranslateHelper.GetLabel("GestioneOrdine.Annulla"),
                            TranslateHelper.GetLabel("GestioneOrdine.Conferma"), 250, 400);

                        PopUpManager.OpenPopUp(alertSalvaDocumento);
                        alertSalvaDocumento.CloseCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                        });

                        alertSalvaDocumento.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            this.ClosePromozioniPanel(true);
                        });
                    }
                    else
                    {
                        // With nothing pending, the panel closes without forcing a clear of the
                        // listing quantity.
                        this.ClosePromozioniPanel(false);
                    }
                }),

                ConfirmCommand = new Command(() =>
                {
                    this.ConfirmPromozioniPanelRicerca(righeSupplementari);
                }),
            };

            // Keeps the search link model in step with the row picked in the panel, in four cases.
            // With no panel, promo links and the external row are cleared and the article returns
            // to the search selection. With no item, the article is reset and promo links removed.
            // With an item that has no RigaPromo, its row becomes the external row without promo
            // links. Otherwise promo links are enabled and RigaPromozione is set.
            PromozioniPanelViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "ItemSelezionato")
                {
                    // The handler reads the property and not the sender, so it has to cope with
                    // the panel having been set to null.
                    if (PromozioniPanelViewModel == null)
                    {
                        this.RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                        this.RicercaModel.SetRigaOrdineCollegamentoEsterno(null);
                        this.RicercaModel.CollegamentiModel.Articolo = this.RicercaModel.SelectedItem?.RigaOrdine.art;
                    }
                    else if (PromozioniPanelViewModel.ItemSelezionato == null)
                    {
                        this.RicercaModel.CollegamentiModel.Articolo = this.RicercaModel.SelectedItem?.RigaOrdine.art;
                        this.RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    }
                    else if (PromozioniPanelViewModel.ItemSelezionato?.RigaPromo == null)
                    {
                        this.RicercaModel.SetRigaOrdineCollegamentoEsterno(PromozioniPanelViewModel.ItemSelezionato.RigaOrdine);
                        this.RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    }
                    else
                    {
                        this.RicercaModel.SetRigaOrdineCollegamentoEsterno(PromozioniPanelViewModel.ItemSelezionato.RigaOrdine);
                        this.RicercaModel.CollegamentiModel.SetCollegamentiPannelloPromozione();
                        this.RicercaModel.CollegamentiModel.RigaPromozione = PromozioniPanelViewModel.ItemSelezionato.RigaPromo;
                    }
                }
            };

            // The left top-panel button is hidden while the panel is open; ClosePromozioniPanel
            // brings it back only when search is active.
            IsOpenPanelPromozioni = true;
            IsVisibleLeftButtonTopPanel = false;
            MessagingCenter.Send<string>(string.Empty, $"OpenPanelPromozioniView_{FunctionId}");
        }

        /// <summary>
        /// Opens the promotion panel from the cart. It gathers every cart row whose art equals the
        /// given row's art, compared with ==.
        /// </summary>
        private void OpenPromozioniPanelCarrello(RigaOrdine rigaOrdine, bool isAssortimento)
        {
            //recupero delle righe di carrello con lo stesso articolo
            var righeListaCarrello = CarrelloModel.DatabaseRowCollection.Where(i => i.art == rigaOrdine.art).ToList();

            // Takes the assortment rows of the first cart item with the same CodiceInterno, or
            // null when no such item exists.
            var righeAssortimentoCarrello =
                CarrelloModel.DatabaseCartItems.FirstOrDefault(i => i.RigaOrdine.art.CodiceInterno == rigaOrdine.art.CodiceInterno)?.RigheAssortimento;

            PromozioniPanelViewModel = new PannelloMultiPromoViewModel(TestataOrdine, righeListaCarrello, righeAssortimentoCarrello, isAssortimento, FunctionId)
            {
                CloseCommand = new Command(() =>
                {
                    if (PromozioniPanelViewModel.IsVisibleConferma)
                    {
                        string messaggio = TranslateHelper.GetLabel("GestioneOrdine.LeQuantitaNonAggiunteAlCarrello") + " \n" +
                        TranslateHelper.GetLabel("GestioneOrdine.VerrannoEliminate");

                        AlertPopUpViewModel alertSalvaDocumento = new AlertPopUpViewModel(
                            TranslateHelper.GetLabel("GestioneOrdine.Attenzione!"),
                            messaggio,
                            TranslateHelper.GetLabel("GestioneOrdine.Annulla"),
                            TranslateHelper.GetLabel("GestioneOrdine.Conferma"), 250, 400);

                        PopUpManager.OpenPopUp(alertSalvaDocumento);
                        alertSalvaDocumento.CloseCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                        });

                        alertSalvaDocumento.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            this.ClosePromozioniPanel(true);
                        });
                    }
                    else
                    {
                        this.ClosePromozioniPanel(false);
                    }
                }),

                ConfirmCommand = new Command(this.ConfirmPromozioniPanelCarrello),
            };

            // The assortment commands are set after construction, on the panel's PanelAssortimento
            // sub-model.
            PromozioniPanelViewModel.PanelAssortimento.DeleteAssortimentoCommand = new Command(() =>
            {
                this.DeleteAssortimentoPanelPormozioni();

            });

            PromozioniPanelViewModel.PanelAssortimento.ConfirmAssortimentoCommand = new Command(() =>
            {
                this.ConfirmAssortimentoPanelPormozioni();

            });

            PromozioniPanelViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "ItemSelezionato")
                {
                    // Unlike the search handler, a missing panel and a missing item share one
                    // branch here, and both clear the external row as well.
                    if (PromozioniPanelViewModel == null || PromozioniPanelViewModel.ItemSelezionato == null)
                    {
                        this.CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                        this.CarrelloModel.SetRigaOrdineCollegamentoEsterno(null);
                        this.CarrelloModel.CollegamentiModel.Articolo = this.CarrelloModel.SelectedItem?.RigaOrdine.art;
                    }
                    else if (PromozioniPanelViewModel.ItemSelezionato?.RigaPromo == null)
                    {
                        this.CarrelloModel.SetRigaOrdineCollegamentoEsterno(PromozioniPanelViewModel.ItemSelezionato.RigaOrdine);
                        this.CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    }
                    else
                    {
                        this.CarrelloModel.SetRigaOrdineCollegamentoEsterno(PromozioniPanelViewModel.ItemSelezionato.RigaOrdine);
                        this.CarrelloModel.CollegamentiModel.SetCollegamentiPannelloPromozione();
                        this.CarrelloModel.CollegamentiModel.RigaPromozione = PromozioniPanelViewModel.ItemSelezionato.RigaPromo;
                    }
                }
            };

            IsOpenPanelPromozioni = true;
            IsVisibleLeftButtonTopPanel = false;
            MessagingCenter.Send<string>(string.Empty, $"OpenPanelPromozioniView_{FunctionId}");
        }

        /// <summary>
        /// Closes the promotion panel. isPulisciQtaListing forces the selected listing quantity to
        /// be cleared, as the close alert's Conferma does.
        /// </summary>
        private void ClosePromozioniPanel(bool isPulisciQtaListing)
        {
            // The background row, the one without a RigaPromo, is read before the panel is
            // disposed and nulled below. The code dereferences it without a null check, so it
            // expects such a row in the list.
            var rigaSfondo = PromozioniPanelViewModel.ListaPromozioni.FirstOrDefault(i => i.RigaPromo == null);
            // For example, a background row with QuantitaImputata 0 sets isPulisciRigaSfondo to
            // true, which can clear the selected row's quantity below even when
            // isPulisciQtaListing is false.
            bool isPulisciRigaSfondo = rigaSfondo.RigaOrdine.QuantitaImputata == 0;

            PromozioniPanelViewModel?.Dispose();
            PromozioniPanelViewModel = null;

            // Tells the view, through the FunctionId-tagged message, to close the panel, matching
            // the open message.
            MessagingCenter.Send<string>(string.Empty, $"ClosePanelPromozioniView_{FunctionId}");
            IsOpenPanelPromozioni = false;
            IsVisibleLeftButtonTopPanel = IsActiveSearch;
            if (IsActiveSearch)
            {
                if (IsOpenPanelVarianti)
                {
                    // In search with variants open, for example a background row at 0 and a
                    // selected variant at 3, the selected variant's quantity is cleared. With no
                    // selected item, null != 0 is true, so the clear still runs whenever
                    // isPulisciRigaSfondo is set.
                    if (isPulisciQtaListing || (isPulisciRigaSfondo && VariantiPanelViewModel.SelectedItem?.RigaOrdine.QuantitaImputata != 0))
                    {
                        this.VariantiPanelViewModel.PulisciQuantitaRigaSelezionata();
                    }

                    // The search links always go back to the selected variant's article with no
                    // external row and no promo links, whether or not quantities were cleared.
                    RicercaModel.SetRigaOrdineCollegamentoEsterno(null);
                    RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    RicercaModel.CollegamentiModel.Articolo = VariantiPanelViewModel.SelectedItem?.RigaOrdine.art;
                }
                else
                {
                    // Same rule as the variants case, applied to the search list's selected row.
                    if (isPulisciQtaListing || (isPulisciRigaSfondo && this.RicercaModel.SelectedItem?.RigaOrdine.QuantitaImputata != 0))
                    {
                        RicercaModel.PulisciQuantitaRigaSelezionata();
                    }

                    RicercaModel.SetRigaOrdineCollegamentoEsterno(null);
                    RicercaModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    RicercaModel.CollegamentiModel.Articolo = RicercaModel.SelectedItem?.RigaOrdine.art;
                }
            }
            else
            {
                // On the cart side, this branch runs when variants are open, or when the
                // background row is empty and the selected variant has a non-zero quantity. A
                // missing variants panel or selection counts as 0 through ??.
                if (IsOpenPanelVarianti || (isPulisciRigaSfondo && (VariantiPanelViewModel?.SelectedItem?.RigaOrdine.QuantitaImputata ?? 0) != 0))
                {
                    // On the cart side, quantities are cleared only when the caller asks; the
                    // empty background row alone never clears them.
                    if (isPulisciQtaListing)
                    {
                        this.VariantiPanelViewModel.PulisciQuantitaRigaSelezionata();
                    }

                    CarrelloModel.SetRigaOrdineCollegamentoEsterno(null);
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    CarrelloModel.CollegamentiModel.Articolo = VariantiPanelViewModel?.SelectedItem?.RigaOrdine.art;
                }
                else
                {
                    // Without variants, the cart links return to the cart's own selected item.
                    CarrelloModel.SetRigaOrdineCollegamentoEsterno(null);
                    CarrelloModel.CollegamentiModel.DeleteCollegamentiPannelloPromozione();
                    CarrelloModel.CollegamentiModel.Articolo = CarrelloModel.SelectedItem?.RigaOrdine.art;
                }
            }
        }

        #endregion
    }
}

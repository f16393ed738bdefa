/*
 * Handles the actions of the article search screen: loading more result pages, opening popups
 * (quick search type, last sold, gift, extra descriptions, bulk insert), adding rows to the cart
 * and answering messages from other panels. The full search result is kept in _resultItems, while
 * Results holds only the rows built so far, a page of _pageSize rows at a time, and _page tracks
 * the last page loaded. Every MessagingCenter message name ends with ConversationId, so only the
 * panels of the same conversation exchange them. Popups are opened through PopUpManager first, and
 * their close and confirm commands are then attached to the popup view model.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Utility;
using MR.Gestures;
using BraneLio.Forms.OrdineMvvm.InserimentoMassivo;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        #region Methods

        /// <summary>
        /// Appends the next page of rows to Results. The guard only passes when the last page
        /// loaded was full and more items remain. With _pageSize 20, _page 0, 20 rows shown and 45
        /// items: _page becomes 1, items 20 to 39 are added (40 rows). Next call: _page 2, 5 more
        /// rows (45). After that, 45 differs from (2+1)*20 = 60, so nothing more is loaded.
        /// </summary>
        private async void CaricaAltriRisultati()
        {
            if (_resultItems == null)
            {
                return;
            }

            if (Results.Count == (_page + 1) * _pageSize && Results.Count() < _resultItems.Count())
            {
                this._page++;

                PopUpManager.OpenPopUpCaricamento("");

                // The short delay lets the loading popup appear before the rows are built.
                // _resultItems is checked again afterwards because it can be cleared while the
                // method is suspended.
                await Task.Delay(300);

                if (_resultItems == null)
                {
                    PopUpManager.ClosePopUpCaricamento();
                    return;
                }

                // Skip and Take are deferred, so CreaRigaOrdine only runs when the
                // ObservableCollection constructor below enumerates the concatenation.
                IEnumerable<RigaOrdineRicercaViewModel> paginatedCollection = _resultItems.Skip(_page * _pageSize).Take(_pageSize).Select((i) =>
                {
                    return CreaRigaOrdine(i);
                });

                IEnumerable<RigaOrdineRicercaViewModel> concatColl = Results.ToList().Concat(paginatedCollection);

                // Results is replaced with a new collection holding the old rows followed by the
                // new page, not appended to in place.
                Results = new ObservableCollection<RigaOrdineRicercaViewModel>(concatColl);

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Offers three quick search types. Each choice's code is the enum's integer value written
        /// as text, and its label comes from TipoRicercaVeloceToString.
        /// </summary>
        private void ApriSelezioneTipoRicercaVeloce()
        {
            List<CoppiaValori> tipiRicercaVeloce = new List<CoppiaValori>()
            {
                new CoppiaValori(((int)TipoRicercaVeloce.Codice).ToString(), TipoRicercaVeloceToString(TipoRicercaVeloce.Codice)),
                new CoppiaValori(((int)TipoRicercaVeloce.Descrizione).ToString(), TipoRicercaVeloceToString(TipoRicercaVeloce.Descrizione)),
                new CoppiaValori(((int)TipoRicercaVeloce.CodiceABarre).ToString(), TipoRicercaVeloceToString(TipoRicercaVeloce.CodiceABarre))
            };

            var listaGenericaPopUp = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.SelezioneTipoRicercaVeloce"), tipiRicercaVeloce, null, 450, 500);

            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
            });

            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                // Parses the integer text built above back into the enum. Clear then resets the
                // current search so it restarts with the new type.
                TipoRicercaVeloce = (TipoRicercaVeloce)int.Parse(listaGenericaPopUp.ItemSelezionato.Codice);
                Clear?.Execute(null);
            });
        }

        /// <summary>
        /// Asks for the extended search panel matching TipoRicercaArticolo. If rows have quantities
        /// not yet added to the cart and the warning is not suppressed, a confirm popup comes
        /// first. Values of TipoRicercaArticolo other than the two handled send no message.
        /// </summary>
        private void MostraRicercaEstesa()
        {
            if (IsVisibleAddCarrello && !IsSaltaControlloPulizia)
            {
                string messaggio = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" + TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");

                var alertPopUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), messaggio, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);

                PopUpManager.OpenPopUp(alertPopUp);

                alertPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                alertPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    // Once confirmed, IsSaltaControlloPulizia suppresses the warning on later
                    // calls.
                    IsSaltaControlloPulizia = true;

                    switch (TipoRicercaArticolo)
                    {
                        case TipoRicercaArticolo.Ricerca:
                            MessagingCenter.Send<string>(string.Empty, string.Format("ShowRicercaEstesa_{0}", ConversationId));
                            break;
                        case TipoRicercaArticolo.CatalogoIndicizzato:
                            MessagingCenter.Send<string>(string.Empty, string.Format("ShowRicercaLucene_{0}", ConversationId));
                            break;
                    }
                });

                // Returns here so the panel message is sent only from the confirm command, not
                // right away.
                return;
            }

            switch (TipoRicercaArticolo)
            {
                case TipoRicercaArticolo.Ricerca:
                    MessagingCenter.Send<string>(string.Empty, string.Format("ShowRicercaEstesa_{0}", ConversationId));
                    break;
                case TipoRicercaArticolo.CatalogoIndicizzato:
                    MessagingCenter.Send<string>(string.Empty, string.Format("ShowRicercaLucene_{0}", ConversationId));
                    break;
            }
        }

        private void InviaControlloQuantitaRisultati(string msg)
        {
            // Replies with the text of a bool, "True" when the search has any results and "False"
            // otherwise. The incoming msg is not read.
            MessagingCenter.Send<string>((ResultCount != 0).ToString(), string.Format("ResultControlloQuantitaRisultati{0}", ConversationId));
        }

        private void AggiungiRigheAlCarrello()
        {
            // Only rows with a positive imputed quantity are passed, and rows that are variant
            // parents are left out.
            AddListaRigheAlCarrello(Results.Where((r) =>
            {
                return r.RigaOrdine.QuantitaImputata > 0 && !r.IsRigaPadreVarianti;
            }).Select((r) =>
            {
                return r.RigaOrdine;
            }).ToList());

            // When IsPuliziaAggiuntaCarrello is set, the extended search panel of the current
            // search type is shown and all its fields are reset after the rows are added.
            if (IsPuliziaAggiuntaCarrello)
            {
                if (TipoRicercaArticolo == TipoRicercaArticolo.Ricerca)
                {
                    ShowRicercaEstesa.Execute(null);

                    MessagingCenter.Send<string>(string.Empty, string.Format("ResetAllFieldRicercaEstesa_{0}", ConversationId));
                }
                else if (TipoRicercaArticolo == TipoRicercaArticolo.CatalogoIndicizzato)
                {
                    ShowRicercaEstesa.Execute(null);

                    MessagingCenter.Send<string>(string.Empty, string.Format("ResetAllFieldRicercaLucene_{0}", ConversationId));
                }
            }
        }

        private bool CanAggiungiCarrello()
        {
            return IsVisibleAddCarrello;
        }

        /// <summary>
        /// Opens the last-sold popup for the selected row. A variant parent row is handed to the
        /// variants panel through a message instead.
        /// </summary>
        private void ApriPopUpUltimoVenduto(string msg)
        {
            MessagingCenter.Send<string>(string.Empty, string.Format("CloseAllPannels_{0}", ConversationId));

            if (SelectedItem.IsRigaPadreVarianti)
            {
                MessagingCenter.Send<string>(string.Empty, string.Format("OpenUltimoVendutoFigliaVarianti_{0}", ConversationId));
                return;
            }

            // Both limits only apply to a row with no quantity yet, since only such a row adds a
            // new line. With a limit of 10 and NumeroItemDaInserireCarrello already 10, the alert
            // shows. A row that already has a quantity is let through.
            if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && NumeroItemDaInserireCarrello >= _numeroRigheMassimoXInserimentoContemporaneo)
            {
                PopUpManager.OpenAlertPopUp(
                TranslateHelper.GetLabel("PopUpAlert.Attenzione"),
                TranslateHelper.GetLabel("PopUpAlert.LimiteRigheOrdineContempraneo"),
                TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                return;
            }

            // Cart limit: with 95 rows in the cart, 5 pending and a maximum of 100, 95 + 5 >= 100,
            // so the alert shows.
            if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && NumeroRigheCarrello + NumeroItemDaInserireCarrello >= _numeroRigheMassimeInCarrello)
            {
                PopUpManager.OpenAlertPopUp(
                TranslateHelper.GetLabel("PopUpAlert.Attenzione"),
                TranslateHelper.GetLabel("PopUpAlert.LimiteRigheOrdineCarrello"),
                TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                return;
            }

            var popupViewModel = new UltimoVendutoPopUpViewModel(SelectedItem.RigaOrdine, TestataOrdine);

            PopUpManager.OpenPopUp(popupViewModel);

            popupViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);

            // On confirm, the row's RigaOrdine is replaced with the popup's copied row, and the
            // add-to-cart button binding is refreshed to reflect the new quantity.
            popupViewModel.ConfirmPressed += ((s, e) =>
            {
                PopUpManager.ClosePopUp();
                SelectedItem.RigaOrdine = popupViewModel.RigaOrdineCopiata;
                RefreshBindingPulsanteAggiungiCarrello();
            });
        }

        /// <summary>
        /// Builds row view models for every search result, not only the pages shown, and opens the
        /// bulk insert popup with them. On confirm it filters the rows by the popup's checkboxes,
        /// assigns quantities when insertable rows are kept, and shows the outcome as the new
        /// Results.
        /// </summary>
        private async void ApriInserimentoMassivo()
        {
            if (_resultItems == null)
            {
                return;
            }

            PopUpManager.OpenPopUpCaricamento("");

            // The delay gives the loading popup time to render before all rows are created.
            await Task.Delay(150);

            List<RigaOrdineRicercaViewModel> righeMassiveCollection = _resultItems.Select((i) =>
            {
                return CreaRigaOrdine(i);
            }).ToList();

            var inserimentoMassivoPopUp = new InserimentoMassivoPopUpViewModel(righeMassiveCollection, NumeroRigheCarrello, 500, 400);

            PopUpManager.OpenPopUp(inserimentoMassivoPopUp);

            inserimentoMassivoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            inserimentoMassivoPopUp.ConfirmCommand = new Command(async () =>
            {
                PopUpManager.ClosePopUp();

                PopUpManager.OpenPopUpCaricamento("");

                await Task.Delay(150);

                // Each filter applies only when its category has rows and its checkbox is
                // unchecked. Unchecking "in cart" removes rows already inserted.
                if (inserimentoMassivoPopUp.NumberArticoliInCarrello != 0 && !inserimentoMassivoPopUp.IsCheckedInCarrello)
                {
                    righeMassiveCollection = righeMassiveCollection.Where((i) =>
                    {
                        return !i.RigaOrdine.IsInserted;
                    }).ToList();
                }

                // Rows that cannot change quantity are dropped, but variant parents are kept so
                // the next filter can decide about them.
                if (inserimentoMassivoPopUp.NumberArticoliSenzaPrezzatura != 0 && !inserimentoMassivoPopUp.IsCheckedSenzaPrezzatura)
                {
                    righeMassiveCollection = righeMassiveCollection.Where((i) =>
                    {
                        return GestioneDocumento.IsAbilitatoPiu_CambioQuantita(Ambiente.ambienteCorrente, i.RigaOrdine) || i.RigaOrdine.art.IsArticoloPadreVarianti();
                    }).ToList();
                }

                // Removes variant parent rows.
                if (inserimentoMassivoPopUp.NumberArticoliPadreVarianti != 0 && !inserimentoMassivoPopUp.IsCheckedPadreVarianti)
                {
                    righeMassiveCollection = righeMassiveCollection.Where((i) =>
                    {
                        return !i.RigaOrdine.art.IsArticoloPadreVarianti();
                    }).ToList();
                }

                // If insertable rows are unchecked, only rows already inserted or not allowed to
                // change quantity are kept, and no quantity is assigned. Otherwise the loop below
                // fills in quantities.
                if (inserimentoMassivoPopUp.NumberArticoliInseribili != 0 && !inserimentoMassivoPopUp.IsCheckedInseribili)
                {
                    righeMassiveCollection = righeMassiveCollection.Where((i) =>
                    {
                        return i.RigaOrdine.IsInserted || !GestioneDocumento.IsAbilitatoPiu_CambioQuantita(Ambiente.ambienteCorrente, i.RigaOrdine);
                    }).ToList();
                }
                else
                {
                    foreach (RigaOrdineRicercaViewModel rigaRicerca in righeMassiveCollection)
                    {
                        var rigaOrdine = rigaRicerca.RigaOrdine;

                        // The count of rows with a positive quantity is recomputed on each pass,
                        // so it grows as quantities are assigned. With a limit of 10, the first
                        // zero-quantity row reached after 10 assignments stops the loop, and later
                        // rows keep zero.
                        if (rigaOrdine.QuantitaImputata == 0 && righeMassiveCollection.Count((r) => { return r.RigaOrdine.QuantitaImputata > 0; }) >= _numeroRigheMassimoXInserimentoContemporaneo)
                        {
                            break;
                        }

                        if (rigaOrdine.QuantitaImputata == 0 && NumeroRigheCarrello + righeMassiveCollection.Count((r) => { return r.RigaOrdine.QuantitaImputata > 0; }) >= _numeroRigheMassimeInCarrello)
                        {
                            break;
                        }

                        if (!rigaOrdine.IsInserted && GestioneDocumento.IsAbilitatoPiu_CambioQuantita(Ambiente.ambienteCorrente, rigaOrdine))
                        {
                            // The quantity is the minimum pack times the popup's number: a pack of
                            // 6 and a number of 2 gives 12. Pricing is then recalculated for the
                            // new quantity.
                            rigaOrdine.QuantitaImputata = GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, rigaOrdine) * (decimal)inserimentoMassivoPopUp.QuantityNumber;

                            GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);

                            rigaRicerca.RigaOrdine = rigaOrdine;
                        }
                    }
                }

                // The total is read before ClearResults runs.
                int totaleArticoli = _resultItems.Count();

                ClearResults();

                // Sets _page past the shown rows so CaricaAltriRisultati stops loading. With 38
                // rows and _pageSize 20, _page is 2 and (2+1)*20 = 60 does not equal 38. Since
                // (count / size + 2) * size is always greater than count, no further page loads.
                _page = righeMassiveCollection.Count() / _pageSize + 1;

                Results = new ObservableCollection<RigaOrdineRicercaViewModel>(righeMassiveCollection);

                RefreshBindingPulsanteAggiungiCarrello();

                // When filtering removed rows, the label shows shown/total, for example "38/45".
                // The "#,0" format adds the culture's group separator.
                if (righeMassiveCollection.Count != totaleArticoli)
                {
                    LabelResultCount = righeMassiveCollection.Count.ToString("#,0") + "/" + totaleArticoli.ToString("#,0");
                }

                PopUpManager.ClosePopUpCaricamento();
            });

            // Closes the loading popup opened above. The confirm command opens and closes its own
            // loading popup.
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Opens the gift popup for the selected row. Unlike the last-sold popup, only the cart row
        /// limit is checked here.
        /// </summary>
        private void ApriPopUpOmaggio(string msg)
        {
            MessagingCenter.Send<string>(string.Empty, string.Format("CloseAllPannels_{0}", ConversationId));

            if (SelectedItem.IsRigaPadreVarianti)
            {
                MessagingCenter.Send<string>(string.Empty, string.Format("OpenPopUpOmaggioFigliaVarianti_{0}", ConversationId));
                return;
            }

            if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && NumeroRigheCarrello + NumeroItemDaInserireCarrello >= _numeroRigheMassimeInCarrello)
            {
                PopUpManager.OpenAlertPopUp(
                TranslateHelper.GetLabel("PopUpAlert.Attenzione"),
                TranslateHelper.GetLabel("PopUpAlert.LimiteRigheOrdineCarrello"),
                TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                return;
            }

            // The context object holds this view model and the popup, and its ConfermaOmaggio
            // method handles the confirm.
            var conferma = new OmaggioAggiuntaContext();
            conferma.viewModel = this;
            conferma.omaggioArticoloPopUp = new OmaggioArticoloPopUpViewModel(TestataOrdine, SelectedItem.RigaOrdine, false, 650, 450);

            PopUpManager.OpenPopUp(conferma.omaggioArticoloPopUp);

            conferma.omaggioArticoloPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            conferma.omaggioArticoloPopUp.ConfirmCommand = new Command(conferma.ConfermaOmaggio);
        }

        /// <summary>
        /// Opens the same popup type as the gift action, but passes true as the third argument and
        /// uses OmaggioModificaContext for the confirm. It also checks only the cart limit.
        /// </summary>
        private void ApriPopUpDescrizioniAggiuntive(string msg)
        {
            MessagingCenter.Send<string>(string.Empty, string.Format("CloseAllPannels_{0}", ConversationId));

            if (SelectedItem.IsRigaPadreVarianti)
            {
                MessagingCenter.Send<string>(string.Empty, string.Format("OpenPopUpDescrAggiuntiveFigliaVarianti_{0}", ConversationId));
                return;
            }

            if (SelectedItem.RigaOrdine.QuantitaImputata == 0 && NumeroRigheCarrello + NumeroItemDaInserireCarrello >= _numeroRigheMassimeInCarrello)
            {
                PopUpManager.OpenAlertPopUp(
                TranslateHelper.GetLabel("PopUpAlert.Attenzione"),
                TranslateHelper.GetLabel("PopUpAlert.LimiteRigheOrdineCarrello"),
                TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                return;
            }

            var conferma = new OmaggioModificaContext();
            conferma.viewModel = this;
            conferma.omaggioArticoloPopUp = new OmaggioArticoloPopUpViewModel(TestataOrdine, SelectedItem.RigaOrdine, true, 650, 450);

            PopUpManager.OpenPopUp(conferma.omaggioArticoloPopUp);

            conferma.omaggioArticoloPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            conferma.omaggioArticoloPopUp.ConfirmCommand = new Command(conferma.ConfermaOmaggio);
        }

        /// <summary>
        /// The argument is text. It is compared to bool.TrueString ("True") for the service call,
        /// and forwarded unchanged to the variants panel for variant parent rows.
        /// </summary>
        private void ApriArrivoMerci(string isDefaultTabSaldi)
        {
            MessagingCenter.Send<string>(string.Empty, string.Format("CloseAllPannels_{0}", ConversationId));

            if (SelectedItem.IsRigaPadreVarianti)
            {
                MessagingCenter.Send<string>(isDefaultTabSaldi, string.Format("OpenPopUpArrivoMerciFigliaVarianti_{0}", ConversationId));
                return;
            }

            Utility_view.CallServiceAggiornamentoDisponibilita(SelectedItem.RigaOrdine, isDefaultTabSaldi == bool.TrueString, SelectedItem, null);
        }

        /// <summary>
        /// Stores the chosen row type, then clears the indexed quick search when it is active, or
        /// runs Clear otherwise.
        /// </summary>
        private void CambiaTipoRigaOrdine(string TipoRigaOrdine)
        {
            _tipoRigaOrdineSelezionata = TipoRigaOrdine;

            if (IsActiveRicercaIndicizzata)
            {
                ClearVeloceIndicizzata();
                return;
            }

            Clear?.Execute(null);
        }

        private void AggiornaNumeroRigheCarrello(string nRigheCarrello)
        {
            // int.Parse throws if the message text is not a whole number.
            NumeroRigheCarrello = int.Parse(nRigheCarrello);
        }

        private void OnArticoliDaBarcode(List<Login.BraneLio.Entity.Articolo> articoliCollection)
        {
            LoadArticoliFromBarcode(articoliCollection);
        }

        private void OnArticoliDaFacet(List<Login.BraneLio.Entity.Articolo> articoliCollection)
        {
            LoadArticoliFromFacet(articoliCollection);
        }

        private void InviaArticoliNonSostituiti(string msg)
        {
            // Replies with an empty list when no list has been stored, so the receiver never gets
            // null.
            MessagingCenter.Send<List<Login.BraneLio.Entity.Articolo>>(_articoliNonSostituitiXRicerca ?? new List<Login.BraneLio.Entity.Articolo>(), string.Format("SetListaArticoliFiltrataXCaricamentoVarianti_{0}", ConversationId));
        }

        /// <summary>
        /// Rebuilds the selected row's note with one line per DDT row, as "date - PkDoc -
        /// quantity"; an empty list leaves the note empty. The row is then saved and the document
        /// totals, cart and variants panel are notified.
        /// </summary>
        private void AggiungiNoteDaRigheDDT(List<RigaDDTConInfo> listaArticoliDaRedere)
        {
            SelectedItem.RigaOrdine.Nota = string.Empty;

            foreach (RigaDDTConInfo rigaDDT in listaArticoliDaRedere)
            {
                SelectedItem.RigaOrdine.Nota = SelectedItem.RigaOrdine.Nota + rigaDDT.DataRegistrazione.ToString() + " - " + rigaDDT.PkDoc + " - " + rigaDDT.Quantita.ToString() + "\n";
                SelectedItem.NoteDiRiga = SelectedItem.RigaOrdine.Nota;
            }

            PopUpManager.ClosePopUp();

            // A row with no quantity gets 1 before it is saved.
            if (SelectedItem.RigaOrdine.QuantitaImputata == 0)
            {
                SelectedItem.RigaOrdine.QuantitaImputata = 1;
            }

            int idRiga = SelectedItem.RigaOrdine.IdRiga;

            // idRiga is passed by reference, so the save can write back the row id.
            GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine, TestataOrdine, ref idRiga, null, true);

            MessagingCenter.Send<string>(string.Empty, string.Format("UpdateTotaliDocumento_{0}", ConversationId));
            MessagingCenter.Send<string>(string.Empty, string.Format("AddCarrello_{0}", ConversationId));
            MessagingCenter.Send<string>(string.Empty, string.Format("ClosePanelVarianti{0}", ConversationId));

            // Set after the row reaches the cart, so later extended-search requests do not show
            // the unsaved-quantities warning.
            IsSaltaControlloPulizia = true;

            RefreshListaAggiuntaCarrello();
        }

        /// <summary>
        /// Besides closing the popup, resets the panel state to no element. The search filter gets
        /// focus again only when TipoRicercaArticolo holds the enum's default value.
        /// </summary>
        private void ChiudiPopUpEResettaPannello()
        {
            PopUpManager.ClosePopUp();

            StatoPannello = StatePanel.NessunElemento;

            if (TipoRicercaArticolo == default(TipoRicercaArticolo))
            {
                MessagingCenter.Send<string>(string.Empty, string.Format("FocusFiltroRicercaArticolo{0}", ConversationId));
            }
        }

        /// <summary>
        /// Closes the popup and, only for the default TipoRicercaArticolo, sends the message that
        /// puts focus back on the search filter.
        /// </summary>
        private void ChiudiPopUpEFocusFiltro()
        {
            PopUpManager.ClosePopUp();

            if (TipoRicercaArticolo == default(TipoRicercaArticolo))
            {
                MessagingCenter.Send<string>(string.Empty, string.Format("FocusFiltroRicercaArticolo{0}", ConversationId));
            }
        }

        /// <summary>
        /// Same steps as ChiudiPopUpEFocusFiltro: close the popup, then refocus the filter only for
        /// the default search type.
        /// </summary>
        private void ChiudiPopUpAlertEFocusFiltro()
        {
            PopUpManager.ClosePopUp();

            if (TipoRicercaArticolo == default(TipoRicercaArticolo))
            {
                MessagingCenter.Send<string>(string.Empty, string.Format("FocusFiltroRicercaArticolo{0}", ConversationId));
            }
        }

        #endregion
    }
}

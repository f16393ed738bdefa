/*
 * Turns three kinds of article-search outcome into this view model's result list: an
 * extended-search message whose filters are queried here through GestioneArticolo, a ready list
 * from the collection-centre flow, and a ready list from the plain search. Each handler follows
 * the same order. It shows the loading state, resets paging, closes the open panels and waits 150
 * ms. It then clears the old results and selection, keeps the unsubstituted list, replaces variant
 * articles by their parents, stores the outcome in _resultItems, reloads the cart references for
 * TestataOrdine and builds rows for the first page only. The row count then decides the final
 * state: the list shown, the variants panel opened for a lone parent with one child, or the
 * extended search form reopened with a not-found alert.
 */
using DLToolkit.Forms.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.CustomView;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaEstesa;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : ViewModelBase, IDisposable
    {


        /// <summary>
        /// Handles the extended search form's message. Unlike the two list handlers it runs the
        /// query itself, so it can end in MyMbTooManyRowsException, which is caught and sent back
        /// to the form. Being async void, it cannot be awaited by the sender, and exceptions of any
        /// other type are not caught here.
        /// </summary>
        private async void ExecuteExtendedSearchResultsMessage(ExtendedSearchResultsMessage message)
        {
            this.StatoPannello = StatePanel.Caricamento; //al comando per poi aggiornare se le condizioni lo permettono;  


            // Paging restarts at page 0 and position 0 for the new result set.
            _page = 0;
            _countPosizione = 0;
            // Marks the results as not coming from a barcode lookup; the collection-centre handler
            // sets this to true instead.
            IsRicercaXBarcode = false;
            // Asks the view to close every open panel on the conversation-specific channel; the
            // ConversationId suffix keeps other instances of the page from reacting.
            MessagingCenter.Send(string.Empty, $"CloseAllPannels_{ConversationId}");
            // The short wait lets the panels finish closing before the list is cleared and
            // rebuilt.
            await Task.Delay(150);
            IsRicercaXUltimiOrdini = false;
            LabelRiferimentoUltimiOrdini = string.Empty;
            this.ClearResults();
            SelectedItem = null;

            List<Articolo> articoliCollection = new List<Articolo>();
            try
            {
                // Starts empty so that, when neither the sold-to-customer nor the catalogue filter
                // is set, the query below receives an empty code list.
                var listaCodiciInterni = new List<string>();
                if (message.VendutoCliente != null || message.ArticoliXCatalogo != null)
                {
                    // Resolves the internal codes of the articles matching the sold-to-customer
                    // and catalogue filters for the current order header.
                    listaCodiciInterni = Login.BraneLio.BLL.GestioneArticolo.GetListaArticoliCoinvolti(
                   Ambiente.ambienteCorrente,
                   TestataOrdine,
                   message.VendutoCliente,
                   message.ArticoliXCatalogo,
                   false);
                }

                // When one of those two filters is set but matches no article, the result is set
                // to empty and GetListaArticoliAvanzata is not called at all.
                if (!listaCodiciInterni.Any() && (message.VendutoCliente != null || message.ArticoliXCatalogo != null))
                {
                    articoliCollection = new List<Login.BraneLio.Entity.Articolo>();
                }
                else
                {
                    // Copies each form field into the query parameters.
                    // IsArticoliInseribiliInOrdine is true when no sold-to-customer filter is set,
                    // and null when one is.
                    var p = new ParametriXRicercaArticolo()
                    {
                        Codice = message.CodiceArticolo,
                        CodiceArticoloCliente = message.CodiceArticoloCliente,
                        CodiceArticoloFornitore = message.CodiceArticoloFornitore,
                        Barcode = message.BarcodeArticolo,
                        //E' stato scelto di utilizzare il Codice Interno come Codice Modello. Utilizzando il campo Codice Modello nelle fetch persiste un problema sul valore null che non reperisce i dati anche se il campo è compilato correttamente.
                        CodiceInterno = message.CodiceArticoloInterno,
                        Descrizione = message.DescrizioneArticolo,
                        CodiceStatoArticolo = message.Stato,
                        CodiceTipoArticolo = message.Tipologia,
                        CodiceGruppo = message.Gruppo,
                        CodiceMarca = message.Marca,
                        CodiceCategoriaDiStoccaggio = message.CategoriaStoccaggio,
                        ListaCodiciInterniArticolo = listaCodiciInterni,
                        IsArticoliInseribiliInOrdine = message.VendutoCliente == null ? true : (bool?)null,

                    };

                    // Runs the query with the extended-properties flag, the fixed source label
                    // "APP" and the user's culture; like the other calls in this try block it can
                    // end in MyMbTooManyRowsException, handled below.
                    articoliCollection = Login.BraneLio.BLL.GestioneArticolo.GetListaArticoliAvanzata(
                        Ambiente.ambienteCorrente,
                        p,
                        Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese,
                        "APP",
                        Ambiente.ambienteCorrente.UtenteCorrente.userCulture);
                }

                #region Gestione Padri Varianti
                Clear_articoliNonSostituitiXRicerca();
                // ToList makes a separate copy, so the articles as found, before variant parents
                // replace them, stay in _articoliNonSostituitiXRicerca whatever the by-ref call
                // below does to articoliCollection.
                _articoliNonSostituitiXRicerca = articoliCollection.ToList();
                Login.BraneLio.BLL.GestioneArticolo.ModificaListaXPadriVarianti(Ambiente.ambienteCorrente, ref articoliCollection, _isActiveListingConPadriVarianti); // Restituisce la lista modificata dove al posto degli articoli con padri varianti viene inserito il padre variante. Se l'articolo non ha padri le varianti il parametro resta invariato (oltre ad alcune proprietà di cui modificabili).
                #endregion

                Clear_resultItems();
                // Another copy, taken after the variant substitution: _resultItems holds the full
                // result list, of which only the first page becomes rows below.
                this._resultItems = articoliCollection.ToList();

                Clear_riferimentiArticoliInCarrello();
                // Cart references for the current order are reloaded with every search, before any
                // row is created.
                this._riferimentiArticoliInCarrello = Login.BraneLio.BLL.GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, this.TestataOrdine);
            }
            catch (MyMbTooManyRowsException ex)
            {
                // The alert is queued on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopUpManager.OpenAlertPopUp(
                                 TranslateHelper.GetLabel("RicercaArticoli.Attenzione"),
                        $"{ TranslateHelper.GetLabel("RicercaArticoli.RicercaTroppoGenerica")} \n {TranslateHelper.GetLabel("RicercaArticoli.SuperatoIlNumeroMassimoDi")} {Ambiente.ambienteCorrente.ParametriDAL.NumeroMassimoArticoliInRicerca} { TranslateHelper.GetLabel("RicercaArticoli.Risultati")} \n {TranslateHelper.GetLabel("RicercaArticoli.ModificareIParametriDIRicercaPerRestringereIlRisultato")}",
                             TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);

                });

                // As when nothing is found, the old results are dropped and the extended search
                // form is reopened so the parameters can be narrowed; the empty-result alert is not shown.
                Clear_resultItems();
                // The label is refreshed here because the return below skips the label update that
                // follows row creation.
                LabelResultCount = ResultCount.ToString("#,0");
                this.StatoPannello = StatePanel.InserisciParametri;
                ShowRicercaEstesa?.Execute(null);
                return;
            }

            // iOS builds the first page in a separate list, swaps in a new ObservableCollection
            // and asks the view to scroll back to the top; other platforms add the rows one by one
            // to the existing Results instance.
            if (Device.RuntimePlatform == Device.iOS)
            {
                List<RigaOrdineRicercaViewModel> collectionRighe = new List<RigaOrdineRicercaViewModel>();
                // Only the first _pageSize articles become rows: with _pageSize 20 and 55 articles
                // found, 20 rows are built here. If _resultItems is null, the fallback empty list
                // yields no rows.
                foreach (Articolo articolo in this._resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    collectionRighe.Add(CreaRigaOrdine(articolo));
                }
                this.Results = new ObservableCollection<RigaOrdineRicercaViewModel>(collectionRighe);
                MessagingCenter.Send(string.Empty, $"ScrollToStartCollectionView{ConversationId}");
            }
            else
            {
                foreach (Articolo articolo in this._resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    this.Results.Add(CreaRigaOrdine(articolo));
                }
            }
            // Re-evaluates whether the Clear command can run now that the results have changed,
            // then notifies bindings of ResultCount.
            this.Clear?.ChangeCanExecute();
            this.RaisePropertyChanged("ResultCount");

            // Formatted with the current culture's group separator and no decimals: 1234 shows as
            // 1,234 under an English culture.
            LabelResultCount = ResultCount.ToString("#,0");

            RefreshBindingPulsanteAggiungiCarrello();


            // A non-zero count shows the list and closes the panels again; zero puts the panel
            // back to parameter entry, shows the not-found alert and reopens the extended search
            // form.
            if (ResultCount != 0)
            {
                this.StatoPannello = StatePanel.Visualizzazione;

                MessagingCenter.Send(string.Empty, $"CloseAllPannels_{ConversationId}");

                // A single result that is a variant parent with exactly one child opens the
                // variants panel straight away; any other single result is left in the list.
                if (ResultCount == 1)
                {
                    var rigaOrdine = this.Results.FirstOrDefault();

                    if (rigaOrdine.IsRigaPadreVarianti && rigaOrdine.NumeroFigliInerenti == 1)
                    {
                        OpenVariantiPanel(rigaOrdine);
                    }

                }
            }
            else
            {
                this.StatoPannello = StatePanel.InserisciParametri;

                PopUpManager.OpenAlertPopUp(
                TranslateHelper.GetLabel("RicercaArticoli.Attenzione"),
                TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"),
                TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);

                ShowRicercaEstesa?.Execute(null);
            }
        }
        /// <summary>
        /// Handles a list already found by the collection-centre flow. No query runs here, so there
        /// is no too-many-rows branch. The results count as a barcode search, and a loading popup
        /// stays open until the count is known.
        /// </summary>
        private async void ExecuteListaArticoliCentroRaccoltaMessage(List<Articolo> articoliCollection)
        {
            this.StatoPannello = StatePanel.Caricamento; //al comando per poi aggiornare se le condizioni lo permettono;  


            _page = 0;
            _countPosizione = 0;
            IsRicercaXBarcode = true;
            MessagingCenter.Send(string.Empty, $"CloseAllPannels_{ConversationId}");

            // The loading popup opened here is closed in both branches at the end of the method.
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150); //ottengo così la reale chiusura dei pannelli aperti (valore ottimale 150 msec.)

            IsRicercaXUltimiOrdini = false;
            LabelRiferimentoUltimiOrdini = string.Empty;

            this.ClearResults();
            SelectedItem = null;

            #region Gestione Padri Varianti
            Clear_articoliNonSostituitiXRicerca();
            _articoliNonSostituitiXRicerca = articoliCollection.ToList();
            Login.BraneLio.BLL.GestioneArticolo.ModificaListaXPadriVarianti(Ambiente.ambienteCorrente, ref articoliCollection, _isActiveListingConPadriVarianti); // Restituisce la lista modificata dove al posto degli articoli con padri varianti viene inserito il padre variante. Se l'articolo non ha padri le varianti il parametro resta invariato (oltre ad alcune proprietà di cui modificabili).
            #endregion

            Clear_resultItems();
            this._resultItems = articoliCollection.ToList();

            Clear_riferimentiArticoliInCarrello();
            this._riferimentiArticoliInCarrello = Login.BraneLio.BLL.GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, this.TestataOrdine);


            // Same first-page build as in the extended search handler.
            if (Device.RuntimePlatform == Device.iOS)
            {
                List<RigaOrdineRicercaViewModel> collectionRighe = new List<RigaOrdineRicercaViewModel>();
                foreach (Articolo articolo in this._resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    collectionRighe.Add(CreaRigaOrdine(articolo));
                }
                this.Results = new ObservableCollection<RigaOrdineRicercaViewModel>(collectionRighe);
                MessagingCenter.Send(string.Empty, $"ScrollToStartCollectionView{ConversationId}");
            }
            else
            {
                foreach (Articolo articolo in this._resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    this.Results.Add(CreaRigaOrdine(articolo));
                }
            }
            this.Clear?.ChangeCanExecute();
            this.RaisePropertyChanged("ResultCount");

            LabelResultCount = ResultCount.ToString("#,0");

            RefreshBindingPulsanteAggiungiCarrello();


            if (ResultCount != 0)
            {
                this.StatoPannello = StatePanel.Visualizzazione;

                PopUpManager.ClosePopUpCaricamento();

                if (ResultCount == 1)
                {
                    RigaOrdineRicercaViewModel rigaOrdine = this.Results.FirstOrDefault();

                    // For a single result: a variant parent with one child opens the variants
                    // panel, and a variant parent with several children is left as is. Any other
                    // article gets its PiuCommand run when _isAggiuntaImballoMinimo is set.
                    if (rigaOrdine.IsRigaPadreVarianti)
                    {
                        if (rigaOrdine.NumeroFigliInerenti == 1)
                        {
                            OpenVariantiPanel(rigaOrdine);
                        }
                    }
                    else if (this._isAggiuntaImballoMinimo)
                    {
                        rigaOrdine.PiuCommand?.Execute(null);

                        //aggiunta automatica dell'articolo al carrello se il prodotto ha l'imballo minimo consentito abilitato.
                        if (this._isAggiuntaAutomatica)
                        {
                            // AddToCart sits inside the _isAggiuntaImballoMinimo branch, so
                            // _isAggiuntaAutomatica alone never adds anything; it runs after
                            // PiuCommand on the same single row.
                            this.AddToCart?.Execute(null);
                        }
                    }

                }
            }
            else
            {
                this.StatoPannello = StatePanel.InserisciParametri;

                PopUpManager.ClosePopUpCaricamento();

                // The extended search form is reopened first, then the not-found alert is opened.
                ShowRicercaEstesa?.Execute(null);
                AlertPopUpViewModel alertPopUp = new AlertPopUpViewModel(
                    TranslateHelper.GetLabel("RicercaArticoli.Attenzione"),
                    TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"),
                    TranslateHelper.GetLabel("RicercaArticoli.Ok"),
                    250, 400);
                PopUpManager.OpenPopUp(alertPopUp);
                // The confirm handler is assigned after the popup opens. Pressing OK closes the
                // popup and, only for a code search, sends the message that puts focus back in the
                // article filter.
                alertPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    if (this.TipoRicercaArticolo == TipoRicercaArticolo.Codice)
                    {
                        MessagingCenter.Send(string.Empty, $"FocusFiltroRicercaArticolo{ConversationId}");

                    }
                });
            }
        }
        /// <summary>
        /// Handles a list from the plain article search. It follows the collection-centre flow,
        /// except that the results are not marked as a barcode search, the list is sorted, and a
        /// single result is never added to the cart automatically.
        /// </summary>
        private async void ExecuteListaArticoliRicercaMessage(List<Articolo> articoliCollection)
        {
            this.StatoPannello = StatePanel.Caricamento;


            _page = 0;
            _countPosizione = 0;
            IsRicercaXBarcode = false;
            MessagingCenter.Send(string.Empty, $"CloseAllPannels_{ConversationId}");

            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150); //ottengo così la reale chiusura dei pannelli aperti (valore ottimale 150 msec.)

            IsRicercaXUltimiOrdini = false;
            LabelRiferimentoUltimiOrdini = string.Empty;

            this.ClearResults();
            SelectedItem = null;

            #region Gestione Padri Varianti
            Clear_articoliNonSostituitiXRicerca();
            _articoliNonSostituitiXRicerca = articoliCollection.ToList();
            Login.BraneLio.BLL.GestioneArticolo.ModificaListaXPadriVarianti(Ambiente.ambienteCorrente, ref articoliCollection, _isActiveListingConPadriVarianti);
            #endregion

            // Sorting runs after the variant substitution, so parents take the position
            // GetListaArticoliOrdinati gives them among the other articles; the unsubstituted copy
            // kept above stays in its original order.
            articoliCollection = GetListaArticoliOrdinati(articoliCollection);
            Clear_resultItems();
            this._resultItems = articoliCollection.ToList();

            Clear_riferimentiArticoliInCarrello();
            this._riferimentiArticoliInCarrello = Login.BraneLio.BLL.GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, this.TestataOrdine);

            if (Device.RuntimePlatform == Device.iOS)
            {
                List<RigaOrdineRicercaViewModel> righeTrovate = new List<RigaOrdineRicercaViewModel>();
                foreach (Articolo articolo in this._resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    righeTrovate.Add(CreaRigaOrdine(articolo));
                }
                this.Results = new ObservableCollection<RigaOrdineRicercaViewModel>(righeTrovate);

                MessagingCenter.Send(string.Empty, $"ScrollToStartCollectionView{ConversationId}");
            }
            else
            {
                foreach (Articolo articolo in this._resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    this.Results.Add(CreaRigaOrdine(articolo));
                }
            }

            this.Clear?.ChangeCanExecute();
            this.RaisePropertyChanged("ResultCount");

            LabelResultCount = ResultCount.ToString("#,0");
            RefreshBindingPulsanteAggiungiCarrello();

            // Zero results end here with the not-found flow; the return skips the switch to
            // display mode below.
            if (ResultCount == 0)
            {
                this.StatoPannello = StatePanel.InserisciParametri;

                PopUpManager.ClosePopUpCaricamento();
                ShowRicercaEstesa?.Execute(null);
                AlertPopUpViewModel avvisoNessunArticolo = new AlertPopUpViewModel(
                    TranslateHelper.GetLabel("RicercaArticoli.Attenzione"),
                    TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"),
                    TranslateHelper.GetLabel("RicercaArticoli.Ok"),
                    250, 400);
                PopUpManager.OpenPopUp(avvisoNessunArticolo);
                avvisoNessunArticolo.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    if (this.TipoRicercaArticolo == TipoRicercaArticolo.Codice)
                    {
                        MessagingCenter.Send(string.Empty, $"FocusFiltroRicercaArticolo{ConversationId}");
                    }
                });
                return;
            }

            this.StatoPannello = StatePanel.Visualizzazione;
            PopUpManager.ClosePopUpCaricamento();

            // As in the extended search, only a variant parent with exactly one child is opened
            // automatically.
            if (ResultCount == 1)
            {
                RigaOrdineRicercaViewModel unicaRiga = this.Results.FirstOrDefault();

                if (unicaRiga.IsRigaPadreVarianti && unicaRiga.NumeroFigliInerenti == 1)
                {
                    OpenVariantiPanel(unicaRiga);
                }
            }
        }
    }
}

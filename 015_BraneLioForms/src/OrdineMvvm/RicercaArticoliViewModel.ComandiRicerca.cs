/*
 * Runs the article searches of the order screen and turns their results into rows on screen. The
 * searches are indexed text filters, the DAL filter or last-orders list, extended properties, a
 * barcode list and a facet list. Each load path follows the same steps: it closes the keyboard
 * through MessagingCenter, sets the panel to loading, and resets _page, _countPosizione and the
 * old results. It then runs the query in a background task and passes the list through
 * GetListaArticoliOrdinati when the standard cart is enabled. Finally it builds rows for the first
 * _pageSize articles only and chooses between the "not found" popup and the display state.
 * _resultItems keeps the full list while Results holds the displayed rows. The chosen sort type is
 * stored in the cache and reapplied to _resultItems without a new query.
 * PrepareRicercaIndicizzataVeloce must run before the indexed search or its clear, because it
 * creates _luceneArticoliSearcher and both commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Client;
using Login.BraneLio.Lucene.Utility;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using Xamarin.Forms;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaEstesa;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// The setter notifies the change and also derives MarginFilterInizia: 2 when the text has
        /// any non-whitespace character, 0 for null, empty or whitespace-only text. For example
        /// "ab" gives 2 and "   " gives 0.
        /// </summary>
        public string Inizia_SearchCriteria
        {
            get => _inizia_SearchCriteria;
            set
            {
                _inizia_SearchCriteria = value;
                RaisePropertyChanged("Inizia_SearchCriteria");
                MarginFilterInizia = string.IsNullOrWhiteSpace(_inizia_SearchCriteria) ? 0 : 2;
            }
        }

        /// <summary>
        /// Follows the same pattern as the "inizia" filter: MarginFilterContiene becomes 2 once
        /// this filter holds real text and goes back to 0 when it is emptied.
        /// </summary>
        public string Contiene_SearchCriteria
        {
            get => _contiene_SearchCriteria;
            set
            {
                _contiene_SearchCriteria = value;
                RaisePropertyChanged("Contiene_SearchCriteria");
                MarginFilterContiene = string.IsNullOrWhiteSpace(_contiene_SearchCriteria) ? 0 : 2;
            }
        }

        /// <summary>
        /// Follows the same pattern for the "finisce" filter. ClearVeloceIndicizzataCommandMethod
        /// empties all three filters, which also brings all three margins back to 0.
        /// </summary>
        public string Finisce_SearchCriteria
        {
            get => _finisce_SearchCriteria;
            set
            {
                _finisce_SearchCriteria = value;
                RaisePropertyChanged("Finisce_SearchCriteria");
                MarginFilterFinisce = string.IsNullOrWhiteSpace(_finisce_SearchCriteria) ? 0 : 2;
            }
        }

        /// <summary>
        /// In the shown code only the Inizia_SearchCriteria setter writes this value, and it writes
        /// only 0 or 2. Each margin setter raises its own notification so the bound view can
        /// update.
        /// </summary>
        public int MarginFilterInizia
        {
            get => _marginFilterInizia;
            set
            {
                _marginFilterInizia = value;
                RaisePropertyChanged("MarginFilterInizia");
            }
        }

        public int MarginFilterContiene
        {
            get => _marginFilterContiene;
            set
            {
                _marginFilterContiene = value;
                RaisePropertyChanged("MarginFilterContiene");
            }
        }

        public int MarginFilterFinisce
        {
            get => _marginFilterFinisce;
            set
            {
                _marginFilterFinisce = value;
                RaisePropertyChanged("MarginFilterFinisce");
            }
        }

        /// <summary>
        /// Returns the Plain keyboard when the alphanumeric flag for the "inizia" filter is active
        /// and the Numeric keyboard otherwise. The getter raises no notification, so a view sees a
        /// new keyboard only when a change to this property is notified.
        /// </summary>
        public Keyboard KeyboardInizia_SearchCriteria
        {
            get
            {
                return _isActiveTastieraAlfanumericaFiltroIniziaVeloce ? Keyboard.Plain : Keyboard.Numeric;
            }
        }

        /// <summary>
        /// Uses the same rule with the "contiene" flag. The "finisce" filter has no keyboard
        /// property of this kind.
        /// </summary>
        public Keyboard KeyboardContiene_SearchCriteria
        {
            get
            {
                return _isActiveTastieraAlfanumericaFiltroContieneVeloce ? Keyboard.Plain : Keyboard.Numeric;
            }
        }

        /// <summary>
        /// Prepara chiamate e metodi per la ricerca indicizzata
        /// </summary>
        private void PrepareRicercaIndicizzataVeloce()
        {
            // The indexed search is active only when both the DAL parameter and the Lucene
            // quick-search index flag are true. When it is false, no searcher is built and neither
            // indexed command is assigned here.
            IsActiveRicercaIndicizzata = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaXMotoreLucene && GestioneParametri.IsAbilitatiIndiciLuceneRicercaVeloce(Ambiente.ambienteCorrente);
            if (IsActiveRicercaIndicizzata)
            {
                // Selects the hierarchical search type when that parameter is on, and
                // TipoTipologiaETipologia in every other case.
                BraneLioLuceneDefaults.TipoRicerca tipoRicerca = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica ? BraneLioLuceneDefaults.TipoRicerca.Gerarchica : BraneLioLuceneDefaults.TipoRicerca.TipoTipologiaETipologia;

                // The property list is read with the keys "APP", "product" and "RicercaArticoli"
                // and passed unchanged to the searcher.
                List<Property> properties = Ambiente.ambienteCorrente.SupervisorDAL.GetPropertyList("APP", "product", "RicercaArticoli");

                bool abilitataProprietaEstese = GestioneParametri.IsAbilitataGestioneProprietaEsteseInIndicizzazione(Ambiente.ambienteCorrente);

                // Initialize is called right after construction, so the searcher is initialized
                // before the commands that call Search and Clear on it exist.
                _luceneArticoliSearcher = new LuceneArticoliSearcher(Ambiente.ambienteCorrente, tipoRicerca, properties, abilitataProprietaEstese, false);
                _luceneArticoliSearcher.Initialize();

                // These two commands are assigned only inside this branch, so they exist only when
                // the indexed search is active.
                SearchVeloceIndicizzataCommand = new Command(SearchVeloceIndicizzata);
                ClearVeloceIndicizzataCommand = new Command(ClearVeloceIndicizzata);
            }
        }

        /// <summary>
        /// Esegue la ricerca indicizzata
        /// </summary>
        private async void SearchVeloceIndicizzata()
        {
            // -- lost focus per chiudere tastiera
            MessagingCenter.Send(string.Empty, string.Format("LostFocusFiltroRicercaArticolo{0}", ConversationId));

            // Resets state for a new search: the panel shows loading, paging restarts at zero, and
            // the barcode and last-orders modes are switched off with their label emptied.
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;
            _page = 0;
            _countPosizione = 0;
            IsRicercaXBarcode = false;
            IsRicercaXUltimiOrdini = false;
            LabelRiferimentoUltimiOrdini = string.Empty;

            // Clears the displayed rows, the full result list and the last-orders list before
            // querying, so no row from a previous search survives into this one.
            ClearResults();
            Clear_resultItems();
            Clear_articoliNonSostituitiXRicerca();
            SelectedItem = null;

            var tempResultItems = new List<Articolo>();
            // The Lucene search and the optional reordering run on a background task. The await
            // returns here only after tempResultItems holds the final list.
            await Task.Factory.StartNew(() =>
            {
                // Passes all three filters to the searcher at once, so "inizia", "contiene" and
                // "finisce" can be combined in one query.
                tempResultItems = _luceneArticoliSearcher.Search(Inizia_SearchCriteria, Contiene_SearchCriteria, Finisce_SearchCriteria);
                tempResultItems = XElementHelper.GetCopyOfObject(tempResultItems);
                // The list goes through GetListaArticoliOrdinati only when the standard cart is
                // enabled; otherwise the searcher's order is kept.
                tempResultItems = GestioneParametri.IsAbilitataCarrelloStandard(Ambiente.ambienteCorrente) ? GetListaArticoliOrdinati(tempResultItems) : tempResultItems;
            });

            // Stores the full list after the await. Only the first _pageSize articles become rows
            // below, so _resultItems can hold more articles than Results.
            _resultItems = tempResultItems;

            // On iOS the rows are built in a local list and Results is replaced by a new
            // collection, followed by a message asking the view to scroll to the start. On other
            // platforms the rows are added one by one to the existing Results collection.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var innerResults = new List<RigaOrdineRicercaViewModel>();
                // A null _resultItems yields an empty sequence. Take caps the rows: with _pageSize
                // 20 and 55 articles found, 20 rows are created.
                foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    innerResults.Add(CreaRigaOrdine(articolo));
                }

                Results = new ObservableCollection<RigaOrdineRicercaViewModel>(innerResults);
                MessagingCenter.Send(string.Empty, string.Format("ScrollToStartCollectionView{0}", ConversationId));

            }
            else
            {
                foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    Results.Add(CreaRigaOrdine(articolo));
                }
            }


            // ResultCount is notified explicitly, and the label formats it with group separators
            // from the current culture, for example 1234 becomes "1,234" in an English culture.
            RaisePropertyChanged("ResultCount");
            LabelResultCount = ResultCount.ToString("#,0");

            RefreshBindingPulsanteAggiungiCarrello();

            // With no results the panel goes back to the parameter-entry state and an alert
            // reports that no article was found.
            if (ResultCount == 0)
            {
                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.InserisciParametri;
                var popUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 250, width: 400);
                PopUpManager.OpenPopUp(popUpViewModel);
                popUpViewModel.ConfirmCommand = new Command(SearchCommandMethod);
            }
            else
            {
                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione;

                // SetRicercaBarcode runs only when at least one result exists.
                SetRicercaBarcode();

                //Se è presente un solo articolo
                //ed è di tipo padre con variante
                //apre la variante
                if (ResultCount == 1)
                {
                    // When exactly one result is a variant parent with exactly one child, the
                    // variant panel opens directly instead of waiting for the user to open it.
                    var firstItem = Results.FirstOrDefault();
                    if (firstItem.IsRigaPadreVarianti && firstItem.NumeroFigliInerenti == 1)
                    {
                        OpenVariantiPanel(firstItem);
                    }
                }
            }
        }

        /// <summary>
        /// Pulisce ricerca veloce
        /// </summary>
        private void ClearVeloceIndicizzata()
        {
            // When the add-to-cart button is visible and the skip flag is false, clearing first
            // asks for confirmation, warning that quantities not yet added to the cart will be
            // deleted. Otherwise the clear happens at once.
            if (IsVisibleAddCarrello && !IsSaltaControlloPulizia)
            {
                string messageText = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" + TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");
                AlertPopUpViewModel alertPopUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), messageText, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);
                PopUpManager.OpenPopUp(alertPopUpViewModel);

                // Cancel only closes the popup and leaves filters and results untouched.
                alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                alertPopUpViewModel.ConfirmCommand = new Command(() =>
                {
                    // Confirm closes the popup before clearing, so the reset runs with no dialog
                    // open.
                    PopUpManager.ClosePopUp();
                    ClearVeloceIndicizzataCommandMethod();
                });
            }
            else
                ClearVeloceIndicizzataCommandMethod();
        }

        /// <summary>
        /// Controlla se ci sono filtri riempiti
        /// Crea il listato degli articoli da ricercare
        /// </summary>
        private async void SearchCommandMethod()
        {
            // -------- Messaging Center for Fix Leak Keyboard -----------
            // -- lost focus per chiudere tastiera
            MessagingCenter.Send(string.Empty, string.Format("LostFocusFiltroRicercaArticolo{0}", ConversationId));

            // Unlike the indexed search, this path keeps IsRicercaXUltimiOrdini and
            // _articoliNonSostituitiXRicerca, because the query below reads them to choose the
            // source of the articles.
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;
            _page = 0;
            _countPosizione = 0;
            IsRicercaXBarcode = false;
            ClearResults();
            Clear_resultItems();
            SelectedItem = null;

            var tempResultItems = new List<Articolo>();
            await Task.Factory.StartNew(() =>
            {
                // When searching by last orders, the articoli come from the last-orders list kept
                // in _articoliNonSostituitiXRicerca, and a null list counts as an empty result. Otherwise the text filters
                // and IsOrdineDiReso drive the DAL query: without the indexed search the one filter on screen (SearchCriteria) is the "contiene".
                tempResultItems = IsRicercaXUltimiOrdini ? _articoliNonSostituitiXRicerca ?? new List<Articolo>() : Ambiente.ambienteCorrente.ArticoloDAL.GetArticoliChe(Inizia_SearchCriteria, IsActiveRicercaIndicizzata ? Contiene_SearchCriteria : SearchCriteria, Finisce_SearchCriteria, IsOrdineDiReso);
                tempResultItems = XElementHelper.GetCopyOfObject(tempResultItems);
                tempResultItems = GestioneParametri.IsAbilitataCarrelloStandard(Ambiente.ambienteCorrente) ? GetListaArticoliOrdinati(tempResultItems) : tempResultItems;
                // This path assigns _resultItems inside the background task, so the field already
                // holds the new list when the await returns.
                _resultItems = tempResultItems;
            });

            if (Device.RuntimePlatform == Device.iOS)
            {
                var innerResults = new List<RigaOrdineRicercaViewModel>();
                foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    innerResults.Add(CreaRigaOrdine(articolo));
                }

                Results = new ObservableCollection<RigaOrdineRicercaViewModel>(innerResults);
                MessagingCenter.Send(string.Empty, string.Format("ScrollToStartCollectionView{0}", ConversationId));

            }
            else
            {
                foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    Results.Add(CreaRigaOrdine(articolo));
                }
            }
            
            // The count, label, cart button and panel state are updated in the same order as in
            // the indexed search.
            RaisePropertyChanged("ResultCount");
            LabelResultCount = ResultCount.ToString("#,0");
            RefreshBindingPulsanteAggiungiCarrello();
            if (ResultCount == 0)
            {
                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.InserisciParametri;
                var popUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 250, width: 400);
                PopUpManager.OpenPopUp(popUpViewModel);

                // Here confirming the alert only closes the popup.
                popUpViewModel.ConfirmCommand = new Command(PopUpManager.ClosePopUp);
            }
            else
            {
                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione;

                SetRicercaBarcode();

                //Se è presente un solo articolo
                //ed è di tipo padre con variante
                //apre la variante
                if (ResultCount == 1)
                {
                    var firstItem = Results.FirstOrDefault();
                    if (firstItem.IsRigaPadreVarianti && firstItem.NumeroFigliInerenti == 1)
                    {
                        OpenVariantiPanel(firstItem);
                    }
                }
            }
        }

        /// <summary>
        /// Azzera l'intera Pagina
        /// </summary>
        private void ClearCommandMethod()
        {
            // Fully resets the page used by the single-filter search: paging, barcode and
            // last-orders modes, the last-orders list, and the SearchCriteria text. The three
            // indexed filters are left untouched.
            _page = 0;
            _countPosizione = 0;
            IsRicercaXBarcode = false;
            IsRicercaXUltimiOrdini = false;
            LabelRiferimentoUltimiOrdini = string.Empty;

            SearchCriteria = string.Empty;

            Clear_resultItems();
            Clear_articoliNonSostituitiXRicerca();
            SelectedItem = null;
            ClearResults();

            RaisePropertyChanged("ResultCount");
            LabelResultCount = ResultCount.ToString("#,0");

            RefreshBindingPulsanteAggiungiCarrello();

            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.InserisciParametri;
            // The filter field regains focus only when the search type is Codice.
            if (TipoRicercaArticolo == TipoRicercaArticolo.Codice)
                MessagingCenter.Send(string.Empty, string.Format("FocusFiltroRicercaArticolo{0}", ConversationId));

        }

        /// <summary>
        /// Ricerca estesa dell'articolo, crea la lista dei risultati
        /// </summary>
        /// <param name="message"></param>
        private async void ExtendedSearchCommandMethod(ExtendedSearchResultsMessage message)
        {
            // -------- Messaging Center for Fix Leak Keyboard -----------
            // -- lost focus per chiudere tastiera
            MessagingCenter.Send(string.Empty, string.Format("LostFocusFiltroRicercaArticolo{0}", ConversationId));
            // Shows the loading state before checking the message. The search itself runs only
            // when the message carries extended properties.
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;
            _page = 0;
            _countPosizione = 0;
            // -- Controllo per vedere se sono state ricevute le proprietà estese
            // -- dalla ricerca estesa
            if (message.ExtendedProperties != null)
            {
                IsRicercaXBarcode = false;
                IsRicercaXUltimiOrdini = false;
                LabelRiferimentoUltimiOrdini = string.Empty;

                ClearResults();
                Clear_resultItems();
                Clear_articoliNonSostituitiXRicerca();
                // -------- Messaging Center for Fix Leak Keyboard -----------
                // -- lost focus per chiudere tastiera
                MessagingCenter.Send(string.Empty, string.Format("LostFocusFiltroRicercaArticolo{0}", ConversationId));
                SelectedItem = null;

                var tempResultItems = new List<Articolo>();
                await Task.Factory.StartNew(() =>
                {
                    foreach (var item in message.ExtendedProperties)
                    {
                        // Only properties with IndiceCampo below 35 are turned into
                        // ExtendedSearchProperty entries. For example, index 34 is added and index
                        // 35 is skipped. The entries go into the environment-wide
                        // ParametriExtendedSearch list.
                        if (item.IndiceCampo < 35)
                        {
                            var extendedSearchProperty = new ExtendedSearchProperty(item.IndiceCampo, item.NomeColonna, item.NomeVisualizzato, item.Valore, item.IsEstesa);
                            Ambiente.ambienteCorrente.ParametriExtendedSearch.ExtendedSearchResultsProps.Add(extendedSearchProperty);
                        }
                    }

                    // Queries the DAL with all three text filters and IsOrdineDiReso, whether or
                    // not the indexed search is active.
                    tempResultItems = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoliChe(Inizia_SearchCriteria, Contiene_SearchCriteria, Finisce_SearchCriteria, IsOrdineDiReso);
                    tempResultItems = XElementHelper.GetCopyOfObject(tempResultItems);
                    tempResultItems = GestioneParametri.IsAbilitataCarrelloStandard(Ambiente.ambienteCorrente) ? GetListaArticoliOrdinati(tempResultItems) : tempResultItems;
                });
                _resultItems = tempResultItems;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    var innerResults = new List<RigaOrdineRicercaViewModel>();
                    foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                    {
                        innerResults.Add(CreaRigaOrdine(articolo));
                    }

                    Results = new ObservableCollection<RigaOrdineRicercaViewModel>(innerResults);
                    MessagingCenter.Send(string.Empty, string.Format("ScrollToStartCollectionView{0}", ConversationId));

                }
                else
                {
                    foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                    {
                        Results.Add(CreaRigaOrdine(articolo));
                    }
                }

                RaisePropertyChanged("ResultCount");
                LabelResultCount = ResultCount.ToString("#,0");
                RefreshBindingPulsanteAggiungiCarrello();
                if (ResultCount == 0)
                {
                    StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.InserisciParametri;
                    var popUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 250, width: 425);
                    PopUpManager.OpenPopUp(popUpViewModel);
                }
                else
                {
                    StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione;
                    SetRicercaBarcode();

                    //Se è presente un solo articolo
                    //ed è di tipo padre con variante
                    //apre la variante
                    if (ResultCount == 1)
                    {
                        var firstItem = Results.FirstOrDefault();
                        if (firstItem.IsRigaPadreVarianti && firstItem.NumeroFigliInerenti == 1)
                        {
                            OpenVariantiPanel(firstItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ripulisce il listato degli articoli caricati in precedenza
        /// </summary>
        private void ResetRicercaCommandMethod()
        {
            // When the last-orders search is enabled, the reset is handed entirely to
            // RemoveRicercaXUltimiOrdini and none of the steps below run.
            if (AbilitataRicercaXUltimiOrdini)
            {
                RemoveRicercaXUltimiOrdini();
                return;
            }

            // Otherwise the results and the last-orders list are cleared while the filter text
            // stays as it is. The filter gets focus regardless of the search type.
            _page = 0;
            _countPosizione = 0;
            IsRicercaXBarcode = false;
            Clear_resultItems();
            Clear_articoliNonSostituitiXRicerca();
            SelectedItem = null;
            ClearResults();
            RaisePropertyChanged("ResultCount");
            LabelResultCount = ResultCount.ToString("#,0");
            RefreshBindingPulsanteAggiungiCarrello();
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.InserisciParametri;
            MessagingCenter.Send(string.Empty, string.Format("FocusFiltroRicercaArticolo{0}", ConversationId));
        }

        /// <summary>
        /// Carica e cerca una lista articoli da barcode
        /// </summary>
        /// <param name="articoliCollection"></param>
        private async void LoadArticoliFromBarcodeCommandMethod(List<Articolo> articoliCollection)
        {

            // The barcode path sends no keyboard-closing message, and it does not reset the
            // last-orders mode before loading.
            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;
            _page = 0;
            _countPosizione = 0;

            ClearResults();
            Clear_resultItems();
            SelectedItem = null;

            var tempResultItems = new List<Articolo>();
            await Task.Factory.StartNew(() =>
            {
                // The DAL resolves the given article collection through GetArticoliFromBarcode.
                // Copying and optional reordering follow the same steps as the other paths.
                tempResultItems = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoliFromBarcode(articoliCollection);
                tempResultItems = XElementHelper.GetCopyOfObject(tempResultItems);
                tempResultItems = GestioneParametri.IsAbilitataCarrelloStandard(Ambiente.ambienteCorrente) ? GetListaArticoliOrdinati(tempResultItems) : tempResultItems;
            });

            _resultItems = tempResultItems;


            if (Device.RuntimePlatform == Device.iOS)
            {
                var innerResults = new List<RigaOrdineRicercaViewModel>();
                foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    innerResults.Add(CreaRigaOrdine(articolo));
                }

                Results = new ObservableCollection<RigaOrdineRicercaViewModel>(innerResults);
                MessagingCenter.Send(string.Empty, string.Format("ScrollToStartCollectionView{0}", ConversationId));

            }
            else
            {
                foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    Results.Add(CreaRigaOrdine(articolo));
                }
            }
            RaisePropertyChanged("ResultCount");
            LabelResultCount = ResultCount.ToString("#,0");
            RefreshBindingPulsanteAggiungiCarrello();

            if (ResultCount == 0)
            {
                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.InserisciParametri;
                var popUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 250, width: 400);
                PopUpManager.OpenPopUp(popUpViewModel);
            }
            else
            {
                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione;

                SetRicercaBarcode();
                // ------ Controllo Barcode Prodotti ------
                var barcodeProdotti = SearchCriteria.ToList();
                bool barcodeProdotto = false;
                // The pattern is exactly 12 characters with '2' at positions 0 and 2 and '0' at
                // positions 7 to 11. For example, "202123400000" matches, and positions 3 to 6
                // give the code "1234".
                if (barcodeProdotti != null && barcodeProdotti.Count == 12)
                {
                    if (barcodeProdotti[0] == '2' && barcodeProdotti[2] == '2' && barcodeProdotti[7] == '0' && barcodeProdotti[8] == '0' && barcodeProdotti[9] == '0' && barcodeProdotti[10] == '0' && barcodeProdotti[11] == '0')
                    {
                        barcodeProdotto = true;
                        var codiceArticolo = string.Concat(barcodeProdotti[3], barcodeProdotti[4], barcodeProdotti[5], barcodeProdotti[6]);
                        // MoveToFront brings the rows whose article Codice equals the extracted
                        // code to the top. Results is replaced, and both the collection and the
                        // order page are asked to scroll to the start.
                        Results = new ObservableCollection<RigaOrdineRicercaViewModel>(Results.MoveToFront(a => a.RigaOrdine.art.Codice.Equals(codiceArticolo)));
                        MessagingCenter.Send(string.Empty, string.Format("ScrollToStartCollectionView{0}", ConversationId));
                        MessagingCenter.Send(string.Empty, string.Format("ScrollToStartOrderPage{0}", ConversationId));
                    }
                }
                // ------- Fine Controllo -----------

                //Se è presente un solo articolo
                //ed è di tipo padre con variante
                //apre la variante
                if (ResultCount == 1 && !barcodeProdotto)
                {
                    var firstItem = Results.FirstOrDefault();
                    if (firstItem.IsRigaPadreVarianti && firstItem.NumeroFigliInerenti == 1)
                    {
                        OpenVariantiPanel(firstItem);
                    }
                }
            }
        }

        /// <summary>
        /// Carica e cerca una lista articoli da filtro facette
        /// </summary>
        /// <param name="articoliCollection"></param>
        private async void LoadArticoliFromFacetCommandMethod(List<Articolo> articoliCollection)
        {

            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;
            _page = 0;
            _countPosizione = 0;

            ClearResults();
            Clear_resultItems();
            SelectedItem = null;

            var tempResultItems = new List<Articolo>();
            await Task.Factory.StartNew(() =>
            {
                // The facet path differs from the barcode path only in its DAL call,
                // GetArticoliByStrutturaProprietaEsteseFacette, and in having no barcode pattern
                // check.
                tempResultItems = Ambiente.ambienteCorrente.ArticoloDAL.GetArticoliByStrutturaProprietaEsteseFacette(articoliCollection);
                tempResultItems = XElementHelper.GetCopyOfObject(tempResultItems);
                tempResultItems = GestioneParametri.IsAbilitataCarrelloStandard(Ambiente.ambienteCorrente) ? GetListaArticoliOrdinati(tempResultItems) : tempResultItems;
            });

            _resultItems = tempResultItems;

            if (Device.RuntimePlatform == Device.iOS)
            {
                var innerResults = new List<RigaOrdineRicercaViewModel>();
                foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    innerResults.Add(CreaRigaOrdine(articolo));
                }

                Results = new ObservableCollection<RigaOrdineRicercaViewModel>(innerResults);
                MessagingCenter.Send(string.Empty, string.Format("ScrollToStartCollectionView{0}", ConversationId));

            }
            else
            {
                foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                {
                    Results.Add(CreaRigaOrdine(articolo));
                }
            }
            RaisePropertyChanged("ResultCount");
            LabelResultCount = ResultCount.ToString("#,0");
            RefreshBindingPulsanteAggiungiCarrello();

            if (ResultCount == 0)
            {
                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.InserisciParametri;
                var popUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"), TranslateHelper.GetLabel("RicercaArticoli.Ok"), 250, width: 400);
                PopUpManager.OpenPopUp(popUpViewModel);
            }
            else
            {
                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione;

                SetRicercaBarcode();

                //Se è presente un solo articolo
                //ed è di tipo padre con variante
                //apre la variante
                if (ResultCount == 1)
                {
                    var firstItem = Results.FirstOrDefault();
                    if (firstItem.IsRigaPadreVarianti && firstItem.NumeroFigliInerenti == 1)
                    {
                        OpenVariantiPanel(firstItem);
                    }
                }
            }
        }

        /// <summary>
        /// Azzera la ricerca veloce indicizzata e i filtri
        /// </summary>
        private void ClearVeloceIndicizzataCommandMethod()
        {
            // Resets the indexed-search page: paging, modes and the label are cleared, and all
            // three filters are emptied, which also sets their margins back to 0.
            _page = 0;
            _countPosizione = 0;
            IsRicercaXBarcode = false;
            IsRicercaXUltimiOrdini = false;
            LabelRiferimentoUltimiOrdini = string.Empty;

            Inizia_SearchCriteria = string.Empty;
            Contiene_SearchCriteria = string.Empty;
            Finisce_SearchCriteria = string.Empty;

            Clear_resultItems();
            Clear_articoliNonSostituitiXRicerca();
            SelectedItem = null;
            ClearResults();
            // Also clears the Lucene searcher. In the shown calls this method is reached only
            // through ClearVeloceIndicizzata, whose command exists only after
            // PrepareRicercaIndicizzataVeloce has created the searcher.
            _luceneArticoliSearcher.Clear();

            RaisePropertyChanged("ResultCount");
            LabelResultCount = ResultCount.ToString("#,0");

            RefreshBindingPulsanteAggiungiCarrello();

            StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.InserisciParametri;
            // The filter field regains focus only when the search type is Codice, as in
            // ClearCommandMethod.
            if (TipoRicercaArticolo == TipoRicercaArticolo.Codice)
                MessagingCenter.Send(string.Empty, string.Format("FocusFiltroRicercaArticolo{0}", ConversationId));
        }

        /// <summary>
        /// Metodo Az. .VM. - Funzione Veloce u.v. C2 "Pulisci campo/Svuota" Ripristino quantità a zero
        /// </summary>
        public void PulisciQuantitaRigaSelezionata()
        {
            // Without a selected row nothing happens. Otherwise the row's quantity is set to 0
            // through ModificaQuantita and IsMenoVisible is notified so the view reevaluates it.
            if (SelectedItem != null)
            {
                ModificaQuantita(SelectedItem.RigaOrdine, 0m);
                RaisePropertyChanged("IsMenoVisible");
            }
        }

        /// <summary>
        /// The value is passed as the last argument of GetArticoliChe in the DAL and extended
        /// searches.
        /// </summary>
        public bool IsOrdineDiReso
        {
            get => _isOrdineDiReso;
            set
            {
                _isOrdineDiReso = value;
                RaisePropertyChanged("IsOrdineDiReso");
            }
        }

        public Command SetOrdinamentoRicercaCommand { get; private set; }

        public string IconTypeOrdinamento
        {
            get => _iconTypeOrdinamento;
            set => Set(ref _iconTypeOrdinamento, value);
        }

        public bool IsEnabledOrdinamentoArticoli
        {
            get
            {
                // Sorting is enabled only for a non-default customer, a search type other than
                // Barcode, an active indexed search and no last-orders mode. The getter raises no
                // notification of its own.
                return !_isClienteDefault && TipoRicercaArticolo != TipoRicercaArticolo.Barcode && IsActiveRicercaIndicizzata && !IsRicercaXUltimiOrdini;
            }
        }

        /// <summary>
        /// Carica dalla cache il tipo di ordinamento degli articoli e la relativa icona
        /// </summary>
        private void LoadSortTypeArticolo()
        {
            // Reads the sort type stored under the cache key "SortTypeArticolo".
            // SetOrdinamentoRicerca writes the enum name there.
            string sortTypeSalvato = GestioneUtility.GetStringValueFromCache(Ambiente.ambienteCorrente, "SortTypeArticolo");
            // A missing or empty cache value, or one that Enum.TryParse cannot parse, falls back
            // to Pesato. For example "Promozionabile" restores that member, and "xyz" gives
            // Pesato.
            if (!string.IsNullOrEmpty(sortTypeSalvato))
            {
                if (!Enum.TryParse(sortTypeSalvato, out SortTypeArticolo))
                    SortTypeArticolo = TipoOrdinamentoArticoli.Pesato;
            }
            else
                SortTypeArticolo = TipoOrdinamentoArticoli.Pesato;

            // Maps each sort type to its icon; any unlisted value falls back to the same icon as
            // UltimoOrdinato. The same mapping is repeated in the confirm handler of
            // SetOrdinamentoRicerca, so a change must be made in both places.
            switch (SortTypeArticolo)
            {
                case TipoOrdinamentoArticoli.Pesato:
                    IconTypeOrdinamento = "balance_black_75.png";
                    break;
                case TipoOrdinamentoArticoli.UltimoOrdinato:
                    IconTypeOrdinamento = "sort_black_75.png";
                    break;
                case TipoOrdinamentoArticoli.Promozionabile:
                    IconTypeOrdinamento = "promo_black_76.png";
                    break;
                case TipoOrdinamentoArticoli.ProssimoInserimento:
                    IconTypeOrdinamento = "megaphone_black_576.png";
                    break;
                case TipoOrdinamentoArticoli.ArticoloNuovo:
                    IconTypeOrdinamento = "new_black_491.png";
                    break;
                case TipoOrdinamentoArticoli.EsaurimentoScorta:
                    IconTypeOrdinamento = "hourglass_black_512.png";
                    break;
                default:
                    IconTypeOrdinamento = "sort_black_75.png";
                    break;
            }
        }

        /// <summary>
        /// Apre la scelta dell'ordinamento dei risultati e riordina gli articoli caricati
        /// </summary>
        private void SetOrdinamentoRicerca()
        {
            // Each option's Codice is the string form of the enum's integer value and
            // CodiceDiRiferimento is its icon. The codes "0" to "5" are parsed back into the enum
            // on confirm.
            var ordinamenti = new List<CoppiaValori>
            {
                new CoppiaValori("0", "Pesato") { CodiceDiRiferimento = "balance_black_75.png", IsNormalState = false, IsSpecialState = false, IsIconState = true },
                new CoppiaValori("1", "Data Ultimo Ordinato + Pesato") { CodiceDiRiferimento = "sort_black_75.png", IsNormalState = false, IsSpecialState = false, IsIconState = true },
                new CoppiaValori("2", "Promozionabile + Pesato") { CodiceDiRiferimento = "promo_black_76.png", IsNormalState = false, IsSpecialState = false, IsIconState = true },
                new CoppiaValori("3", "Prossimo Inserimento + Pesato") { CodiceDiRiferimento = "megaphone_black_576.png", IsNormalState = false, IsSpecialState = false, IsIconState = true },
                new CoppiaValori("4", "Articolo Nuovo + Pesato") { CodiceDiRiferimento = "new_black_491.png", IsNormalState = false, IsSpecialState = false, IsIconState = true },
                new CoppiaValori("5", "Esaurimento Scorta + Pesato") { CodiceDiRiferimento = "hourglass_black_512.png", IsNormalState = false, IsSpecialState = false, IsIconState = true }
            };

            // Preselects the option whose code equals the current sort type's integer value; when
            // none matches, null is passed as the current choice.
            var ordinamentoCorrente = ordinamenti.FirstOrDefault(i => i.Codice == ((int)SortTypeArticolo).ToString());

            var listaGenericaPopUp = new ListaGenericaPopUpViewModel("Ordinamento Risultati Ricerca", ordinamenti, ordinamentoCorrente, 450, 500);
            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            listaGenericaPopUp.ConfirmCommand = new Command(async () =>
            {
                PopUpManager.ClosePopUp();

                // Parses the chosen code and casts it to the enum, so "2" becomes
                // (TipoOrdinamentoArticoli)2. The cast relies on the enum's numeric values
                // matching the codes in the list.
                SortTypeArticolo = (TipoOrdinamentoArticoli)int.Parse(listaGenericaPopUp.ItemSelezionato.Codice);
                switch (SortTypeArticolo)
                {
                    case TipoOrdinamentoArticoli.Pesato:
                        IconTypeOrdinamento = "balance_black_75.png";
                        break;
                    case TipoOrdinamentoArticoli.UltimoOrdinato:
                        IconTypeOrdinamento = "sort_black_75.png";
                        break;
                    case TipoOrdinamentoArticoli.Promozionabile:
                        IconTypeOrdinamento = "promo_black_76.png";
                        break;
                    case TipoOrdinamentoArticoli.ProssimoInserimento:
                        IconTypeOrdinamento = "megaphone_black_576.png";
                        break;
                    case TipoOrdinamentoArticoli.ArticoloNuovo:
                        IconTypeOrdinamento = "new_black_491.png";
                        break;
                    case TipoOrdinamentoArticoli.EsaurimentoScorta:
                        IconTypeOrdinamento = "hourglass_black_512.png";
                        break;
                    default:
                        IconTypeOrdinamento = "sort_black_75.png";
                        break;
                }

                // Saves the enum name, which LoadSortTypeArticolo reads back with Enum.TryParse
                // the next time.
                GestioneUtility.InsertOrUpdateCache(Ambiente.ambienteCorrente, "SortTypeArticolo", SortTypeArticolo.ToString());

                // With no loaded results, only the choice and its icon are saved and nothing is
                // reordered.
                if (!(_resultItems?.Any() ?? false))
                    return;

                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Caricamento;
                _page = 0;
                _countPosizione = 0;

                // Opens the loading popup and waits 150 ms before the reordering, which then runs
                // on this thread rather than in a background task.
                PopUpManager.OpenPopUpCaricamento("");
                await Task.Delay(150);

                ClearResults();
                SelectedItem = null;

                // Reorders the full list already in memory without querying again. Unlike the
                // search paths, this call does not depend on the standard-cart flag.
                _resultItems = GetListaArticoliOrdinati(_resultItems);

                if (Device.RuntimePlatform == Device.iOS)
                {
                    var innerResults = new List<RigaOrdineRicercaViewModel>();
                    foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                    {
                        innerResults.Add(CreaRigaOrdine(articolo));
                    }

                    Results = new ObservableCollection<RigaOrdineRicercaViewModel>(innerResults);
                    MessagingCenter.Send(string.Empty, string.Format("ScrollToStartCollectionView{0}", ConversationId));
                }
                else
                {
                    foreach (var articolo in _resultItems?.Take(_pageSize) ?? new List<Articolo>())
                    {
                        Results.Add(CreaRigaOrdine(articolo));
                    }
                }

                // Asks the Clear command, if it exists, to reevaluate whether it can execute now
                // that the rows have been rebuilt.
                Clear?.ChangeCanExecute();
                RaisePropertyChanged("ResultCount");
                LabelResultCount = ResultCount.ToString("#,0");
                RefreshBindingPulsanteAggiungiCarrello();

                StatoPannello = CustomView.PannelloCaricamentoLista.StatePanel.Visualizzazione;
                // The loading popup is closed only after the rows, the count and the panel state
                // are all updated.
                PopUpManager.ClosePopUpCaricamento();

                //Se è presente un solo articolo
                //ed è di tipo padre con variante
                //apre la variante
                if (ResultCount == 1)
                {
                    // The variant check repeats here, so a reordered single result that is a
                    // parent with one child still opens its variant panel.
                    var firstItem = Results.FirstOrDefault();
                    if (firstItem.IsRigaPadreVarianti && firstItem.NumeroFigliInerenti == 1)
                    {
                        OpenVariantiPanel(firstItem);
                    }
                }
            });
        }
    }
}

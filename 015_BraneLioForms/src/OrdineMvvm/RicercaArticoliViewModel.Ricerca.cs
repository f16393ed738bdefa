/*
 * Runs the article searches of the order screen's search view model and pushes the results into
 * the view. OnSearchArticoli queries the shared Lucene searcher (_luceneArticoliSearcher) with the
 * two criteria fields, or first tries an exact barcode lookup. When nothing is found, it can run
 * alternative queries and let the user pick one from a popup. OnSearchArticoliVeloce runs the fast
 * search on a background thread and stores the raw list, the variant-adjusted list and the cart
 * references in view model fields. Both methods open a loading popup first and, for RicercaSigla
 * searches, signal focus changes through MessagingCenter messages keyed by ConversationId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.CustomView;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.Lucene.Utility;
using Xamarin.Forms;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using static BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaEstesa.ExtendedSearchResultsMessage;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        #region Metodi

        /// <summary>
        /// Ricerca gli articoli
        /// </summary>
        public async void OnSearchArticoli()
        {
            // The loading popup is opened before any work starts. Within this method it is closed
            // explicitly only on the alternative-search path, just before the selection or alert
            // popup opens.
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            // Yields to the UI loop for 150 ms so the loading popup can render. Everything after
            // this await runs on the same thread with no further awaits, so the searches below
            // block until they finish.
            await Task.Delay(150);
            // Resets the shared searcher so the faceting state of a previous search does not carry
            // into this one.
            _luceneArticoliSearcher.Clear();

            List<Articolo> articoliFromBarcode = null;
            // Collects both criteria so the barcode branch can count how many are filled in.
            var valoriDiRicerca = new List<string>() { this.Inizia_SearchCriteria, this.Contiene_SearchCriteria };

            // The barcode lookup is tried only when its feature flag is on; otherwise the method
            // goes straight to the Lucene query.
            if (_isActiveRicercaLucentiXBarcode)
            {
                // Requires exactly one non-blank criterion. For example, Inizia "8001234" with an
                // empty Contiene gives a count of 1, so "8001234" is looked up with an equality
                // match; if both fields are filled, no barcode lookup happens.
                if (valoriDiRicerca.Where(i => !string.IsNullOrWhiteSpace(i)).Count() == 1)
                {
                    ParametroRicercaStringa parametroRicercaStringa = new ParametroRicercaStringa(valoriDiRicerca.Where(i => !string.IsNullOrWhiteSpace(i)).First(), TipoRicercaStringa.Uguale);
                    articoliFromBarcode = GestioneArticolo.GetListaArticoloFromRicercaBarcode(Ambiente.ambienteCorrente, parametroRicercaStringa);
                }
            }               

            // Only the first barcode hit's internal code drives the faceting query, while
            // LoadArticoliFromBarcode receives the whole barcode list.
            if (articoliFromBarcode != null && articoliFromBarcode.Any()) // Risultato dalla ricerca esatta
            {
                List<ParametroRicercaLucene> parametriDiRicerca = new List<ParametroRicercaLucene>()
                {
                    new ParametroRicercaLucene(articoliFromBarcode.FirstOrDefault().CodiceInterno, TipoRicercaStringa.Uguale, isToBoost: false,
                                                            isAbilitataRicercaInCampiTipologici: _isActiveRicercaLucentiXTipologia, isAbilitataRicercaInCampiGerarchici: _isActiveRicercaLucentiXGruppo,
                                                            isAbilitataRicercaInCampiCaratteristicaTecnica: _isActiveRicercaLucentiXCT,
                                                            isAbilitataRicercaInCampoCodiceInterno: _isAbilitataRicercaArticoloPerOarti,
                                                            isAbilitataRicercaInCampiCodiceFornitore: _isActiveRicercaLucentiXCodiceFornitore,
                                                            isAbilitataRicercaInCampiDescrizione: _isActiveRicercaLucentiXDescrizione,
                                                            isAbilitataRicercaInCampiDescrizioneAggiuntive: _isActiveRicercaLucentiXDescrizioniAggiuntive,
                                                            isAbilitataRicercaXTitleFrontend: _isActiveRicercaLucentiXTitleFrontend,
                                                            isAbilitataRicercaXShortDescription: _isActiveRicercaLucentiXShortDescription,
                                                            isAbilitataRicercaXLongDescription: _isActiveRicercaLucentiXLongDescription,
                                                            isAbilitataRicercaXSynonymous: _isActiveRicercaLucentiXSynonymous,
                                                            isAbilitataRicercaXModel: _isActiveRicercaLucentiXModel,
                                                            isAbilitataRicercaXBrand: _isActiveRicercaLucentiXBrand,
                                                            isRicercaCodicePerContiene: true)
                };

                // The four null arguments are the same in every call in this method; only the
                // parameter list changes.
                _luceneArticoliSearcher.AddRiceraToFaceting(parametriDiRicerca, null, null, null, null);
                // Faceting is computed after the query is added and before any list is read. The
                // same order is kept in all three query paths below.
                _luceneArticoliSearcher.GetFacetingLivelloOrListCT();
                this.LoadArticoliFromBarcode(articoliFromBarcode);
            }
            else
            {
                // Holds zero, one or two parameters, depending on which criteria are non-blank.
                // When both are blank, the list stays empty and is still passed to the searcher.
                List<ParametroRicercaLucene> parametriDiRicerca = new List<ParametroRicercaLucene>();

                // Aggiunta del parametro per la ricerca nel campo sigla
                if (!string.IsNullOrWhiteSpace(this.Inizia_SearchCriteria))
                {
                    // Inizia is a starts-with match confined to the article code field.
                    ParametroRicercaLucene parametroRicercaSigla = new ParametroRicercaLucene(this.Inizia_SearchCriteria, TipoRicercaStringa.Inizia, false) { IsAbilitataSoloRicercaInCodiceArticolo = true };
                    parametriDiRicerca.Add(parametroRicercaSigla);
                }

                // Aggiunta del parametro per la ricerca nei campi descrizione, ....
                if (!string.IsNullOrWhiteSpace(this.Contiene_SearchCriteria))
                {
                    // Contiene is a contains match. The individual _isActiveRicercaLucentiX...
                    // flags choose which field groups it searches.
                    ParametroRicercaLucene parametroRicercaDescrizione = new ParametroRicercaLucene(this.Contiene_SearchCriteria, TipoRicercaStringa.Contiene, isToBoost: false,
                                                                                                  isAbilitataRicercaInCampiTipologici: _isActiveRicercaLucentiXTipologia, isAbilitataRicercaInCampiGerarchici: _isActiveRicercaLucentiXGruppo,
                                                                                                  isAbilitataRicercaInCampiCaratteristicaTecnica: _isActiveRicercaLucentiXCT,
                                                                                                  isAbilitataRicercaInCampoCodiceInterno: _isAbilitataRicercaArticoloPerOarti,
                                                                                                  isAbilitataRicercaInCampiCodiceFornitore: _isActiveRicercaLucentiXCodiceFornitore,
                                                                                                  isAbilitataRicercaInCampiDescrizione: _isActiveRicercaLucentiXDescrizione,
                                                                                                  isAbilitataRicercaInCampiDescrizioneAggiuntive: _isActiveRicercaLucentiXDescrizioniAggiuntive,
                                                                                                  isAbilitataRicercaXTitleFrontend: _isActiveRicercaLucentiXTitleFrontend,
                                                                                                  isAbilitataRicercaXShortDescription: _isActiveRicercaLucentiXShortDescription,
                                                                                                  isAbilitataRicercaXLongDescription: _isActiveRicercaLucentiXLongDescription,
                                                                                                  isAbilitataRicercaXSynonymous: _isActiveRicercaLucentiXSynonymous,
                                                                                                  isAbilitataRicercaXModel: _isActiveRicercaLucentiXModel,
                                                                                                  isAbilitataRicercaXBrand: _isActiveRicercaLucentiXBrand);

                    // The code-field exclusion for the Contiene term follows the three-field fast
                    // filter setting. With that setting on, the code field is searched only
                    // through Inizia.
                    parametroRicercaDescrizione.IsEscludiRicercaInCodiceArticolo = this.IsAbilitataRicercaVeloceConFiltroTreCampi;
                    parametriDiRicerca.Add(parametroRicercaDescrizione);
                }

                // Weighted ordering selects the V2 call, which also receives the synonyms flag;
                // otherwise the plain faceting call is used.
                if (this.IsActiveOrdinamentoPesato)
                {
                    _luceneArticoliSearcher.AddRiceraToFacetingV2(parametriDiRicerca, null, null, null, null, this._isActiveRicercaSinonimi);
                }
                else
                {
                    _luceneArticoliSearcher.AddRiceraToFaceting(parametriDiRicerca, null, null, null, null);
                }

                _luceneArticoliSearcher.GetFacetingLivelloOrListCT();

                // Reads the matching articles, capped by _numeroRigheMassimeInCarrello. The result
                // may be null or empty, and both cases are checked below.
                List<Articolo> tempresultItems = _luceneArticoliSearcher.GetListaArticoloXRicercaAvanzataFromCurrentFaceting(_numeroRigheMassimeInCarrello);

                // Ricerche Alternative
                if (this._isActiveRicercheAlternative)
                {
                    // Controllo se ho trovato pochi articoli ( minori di 1)
                    if (tempresultItems == null || !tempresultItems.Any())
                    {
                        // Only Contiene is parsed here; Inizia is passed unparsed to the
                        // combination builder next.
                        var parametroRicercaString = _luceneArticoliSearcher.GetvaloreParserizzatoFromStringaRicerca(this.Contiene_SearchCriteria);
                        
                        // Ricerca : Inizia
                        var paramertriPerRicercheAlternative = Utility_view.GetCombinationFromText(this.Inizia_SearchCriteria, parametroRicercaString);

                        if (paramertriPerRicercheAlternative != null && paramertriPerRicercheAlternative.Any())
                        {
                            // Keyed by the pair (code prefix, description remainder), and only
                            // combinations with results are stored.
                            Dictionary<Tuple<string, string>, List<Articolo>> ricercheAlternative = new Dictionary<Tuple<string, string>, List<Articolo>>();

                            foreach (var item in paramertriPerRicercheAlternative)
                            {
                                string siglaPerRicercheAlternative;
                                string parserizzatoPerRicercheAlternative;

                                // When a candidate contains the Inizia text, that text becomes the
                                // code prefix and is stripped from the description. For example,
                                // Inizia "AB" and item "AB vite" give sigla "AB" and remainder "
                                // vite"; otherwise the whole item is searched as description.
                                if (!string.IsNullOrWhiteSpace(this.Inizia_SearchCriteria) && item.Contains(this.Inizia_SearchCriteria))
                                {
                                    siglaPerRicercheAlternative = this.Inizia_SearchCriteria;
                                    // Replace removes every occurrence of the Inizia text, not
                                    // just a leading one.
                                    parserizzatoPerRicercheAlternative = item.Replace(this.Inizia_SearchCriteria, string.Empty);
                                }
                                else
                                {
                                    siglaPerRicercheAlternative = string.Empty;
                                    parserizzatoPerRicercheAlternative = item;
                                }

                                // Cleared before each candidate so each query runs alone, not on
                                // top of the previous candidate's faceting state.
                                _luceneArticoliSearcher.Clear();
                                var parametriDiRicercaPerRicercheAlternative = new List<ParametroRicercaLucene>();

                                // Aggiunta del parametro per la ricerca nel campo sigla
                                if (!string.IsNullOrWhiteSpace(siglaPerRicercheAlternative))
                                {
                                    // Mirrors the main query: the code part is a starts-with match
                                    // limited to the article code field.
                                    ParametroRicercaLucene parametroRicercaSigla = new ParametroRicercaLucene(siglaPerRicercheAlternative, TipoRicercaStringa.Inizia, false) { IsAbilitataSoloRicercaInCodiceArticolo = true };
                                    parametriDiRicercaPerRicercheAlternative.Add(parametroRicercaSigla);
                                }

                                // Aggiunta del parametro per la ricerca nei campi descrizione, ....
                                if (!string.IsNullOrWhiteSpace(parserizzatoPerRicercheAlternative))
                                {
                                    // Built with exactly the same field flags as the main Contiene
                                    // parameter, so alternatives search the same fields.
                                    ParametroRicercaLucene parametroRicercaDescrizione = new ParametroRicercaLucene(parserizzatoPerRicercheAlternative, TipoRicercaStringa.Contiene, isToBoost: false,
                                                                                                                  isAbilitataRicercaInCampiTipologici: _isActiveRicercaLucentiXTipologia, isAbilitataRicercaInCampiGerarchici: _isActiveRicercaLucentiXGruppo,
                                                                                                                  isAbilitataRicercaInCampiCaratteristicaTecnica: _isActiveRicercaLucentiXCT,
                                                                                                                  isAbilitataRicercaInCampoCodiceInterno: _isAbilitataRicercaArticoloPerOarti,
                                                                                                                  isAbilitataRicercaInCampiCodiceFornitore: _isActiveRicercaLucentiXCodiceFornitore,
                                                                                                                  isAbilitataRicercaInCampiDescrizione: _isActiveRicercaLucentiXDescrizione,
                                                                                                                  isAbilitataRicercaInCampiDescrizioneAggiuntive: _isActiveRicercaLucentiXDescrizioniAggiuntive,
                                                                                                                  isAbilitataRicercaXTitleFrontend: _isActiveRicercaLucentiXTitleFrontend,
                                                                                                                  isAbilitataRicercaXShortDescription: _isActiveRicercaLucentiXShortDescription,
                                                                                                                  isAbilitataRicercaXLongDescription: _isActiveRicercaLucentiXLongDescription,
                                                                                                                  isAbilitataRicercaXSynonymous: _isActiveRicercaLucentiXSynonymous,
                                                                                                                  isAbilitataRicercaXModel: _isActiveRicercaLucentiXModel,
                                                                                                                  isAbilitataRicercaXBrand: _isActiveRicercaLucentiXBrand);

                                    // Same code-field exclusion rule as the main query.
                                    parametroRicercaDescrizione.IsEscludiRicercaInCodiceArticolo = this.IsAbilitataRicercaVeloceConFiltroTreCampi;
                                    parametriDiRicercaPerRicercheAlternative.Add(parametroRicercaDescrizione);
                                }

                                // The V2 or plain faceting call is chosen by the same
                                // weighted-ordering rule as the main query.
                                if (this.IsActiveOrdinamentoPesato)
                                {
                                    _luceneArticoliSearcher.AddRiceraToFacetingV2(parametriDiRicercaPerRicercheAlternative, null, null, null, null, this._isActiveRicercaSinonimi);
                                }
                                else
                                {
                                    _luceneArticoliSearcher.AddRiceraToFaceting(parametriDiRicercaPerRicercheAlternative, null, null, null, null);
                                }


                                // Faceting is computed before the list is read, as in the main
                                // query.
                                _luceneArticoliSearcher.GetFacetingLivelloOrListCT();

                                // Each candidate is capped at the same row limit as the main
                                // query.
                                var tempresultete = _luceneArticoliSearcher.GetListaArticoloXRicercaAvanzataFromCurrentFaceting(_numeroRigheMassimeInCarrello);
                                // In this method, the variant-parent adjustment is applied only to
                                // alternative results. Main and barcode results are loaded without
                                // it here.
                                GestioneArticolo.ModificaListaXPadriVarianti(Ambiente.ambienteCorrente, ref tempresultete, this._isActiveListingConPadriVarianti);

                                // Candidates with no results are dropped, so the popup lists only
                                // combinations that found something.
                                if (tempresultete != null && tempresultete.Any())
                                {
                                    ricercheAlternative.Add(new Tuple<string, string>(siglaPerRicercheAlternative, parserizzatoPerRicercheAlternative), tempresultete);
                                }
                            }

                            // Closes the loading popup before either the selection popup or the
                            // alert opens.
                            PopUpManager.ClosePopUpCaricamento();

                            // A non-empty dictionary opens the selection popup; an empty one means
                            // no candidate matched and leads to the alert branch.
                            if (ricercheAlternative != null && ricercheAlternative.Any())
                            {
                                // Captures the view model as a local for use by the confirm
                                // command below.
                                RicercaArticoliViewModel viewModel = this;
                                // The header text is the first three tokens of the parsed string
                                // split on spaces and commas. For example, "vite, dado zincato"
                                // splits into "vite", "", "dado", "zincato", so Take(3) joins to
                                // "vite  dado", because the empty token between comma and space
                                // counts.
                                var gestioneSubTextPopUp = new RicercheAlternativePopUpViewModel(this.Inizia_SearchCriteria, String.Join(" ", parametroRicercaString.Split(new char[] { ' ', ',' }).Take(3)), ricercheAlternative, 550, 550);
                                PopUpManager.OpenPopUp(gestioneSubTextPopUp);

                                // Both commands are assigned after the popup is opened and run
                                // later, only when the user responds.
                                gestioneSubTextPopUp.CloseCommand = new Command(() =>
                                {
                                    PopUpManager.ClosePopUp();
                                    // Cancelling sets the panel to NessunElemento and does not
                                    // load any results.
                                    this.StatoPannello = StatePanel.NessunElemento;
                                    if (this.TipoRicercaArticolo == TipoRicercaArticolo.RicercaSigla)
                                    {
                                        // The message name embeds ConversationId. For example, an
                                        // id of 7 gives "FocusFiltroRicercaArticolo7", so only the
                                        // subscriber listening for that name reacts.
                                        MessagingCenter.Send<string>(string.Empty, string.Format("FocusFiltroRicercaArticolo{0}", this.ConversationId));
                                    }
                                });

                                gestioneSubTextPopUp.ConfirmCommand = new Command(() =>
                                {
                                    PopUpManager.ClosePopUp();
                                    var selectedItem = gestioneSubTextPopUp.SelectedItem;

                                    // The chosen code prefix replaces Inizia only when the
                                    // three-field filter is on. Contiene is always replaced with
                                    // the chosen description.
                                    if (viewModel.IsAbilitataRicercaVeloceConFiltroTreCampi)
                                    {
                                        viewModel.Inizia_SearchCriteria = selectedItem.QueryStringCodice;
                                    }

                                    viewModel.Contiene_SearchCriteria = selectedItem.QueryStringDescrizione;
                                    // Loads the articles already fetched for the chosen
                                    // combination, without running a new search.
                                    viewModel.LoadArticoliFromFacet(selectedItem.ArticoliCollection);
                                });
                            }
                            else
                            {
                                // No combination matched, so the panel goes back to its input
                                // state and the extended search command runs if it is set.
                                this.StatoPannello = StatePanel.InserisciParametri;
                                this.ShowRicercaEstesa?.Execute(null);

                                // The numbers passed to the popup constructor are kept as given.
                                var popUp = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"), TranslateHelper.GetLabel("RicercaArticoli.NessunArticoloTrovato"),
                                                                    TranslateHelper.GetLabel("RicercaArticoli.Ok"), 250, 400);

                                PopUpManager.OpenPopUp(popUp);
                                // Confirming only closes the alert and, for RicercaSigla, returns
                                // focus to the filter field.
                                popUp.ConfirmCommand = new Command(() =>
                                {
                                    PopUpManager.ClosePopUp();
                                    if (this.TipoRicercaArticolo == TipoRicercaArticolo.RicercaSigla)
                                    {
                                        MessagingCenter.Send<string>(string.Empty, string.Format("FocusFiltroRicercaArticolo{0}", this.ConversationId));
                                    }
                                });
                            }
                        }
                        else
                        {
                            // No candidate strings were produced, so the empty main result is
                            // loaded as is.
                            _luceneArticoliSearcher.Clear();
                            this.LoadArticoliFromFacet(tempresultItems);
                        }
                    }
                    else
                    {
                        // Reached when the main query returned results while alternative searches
                        // are on.
                        _luceneArticoliSearcher.Clear();
                        this.LoadArticoliFromFacet(tempresultItems);
                    }
                }
                else
                {
                    // Reached when alternative searches are off, whatever the main query returned.
                    _luceneArticoliSearcher.Clear();
                    this.LoadArticoliFromFacet(tempresultItems);
                }                    
            }


            // This runs right after the branches above, before any popup is answered. So for
            // RicercaSigla the lost-focus message goes out first, and a popup's focus message may
            // follow later.
            if (this.TipoRicercaArticolo == TipoRicercaArticolo.RicercaSigla)
            {
                MessagingCenter.Send<string>(string.Empty, string.Format("LostFocusFiltroRicercaArticolo{0}", this.ConversationId));
            }
        }

        /// <summary>
        /// Runs the fast search with the configured search type instead of Lucene. It stores
        /// results in fields and does not call the load methods used by OnSearchArticoli.
        /// </summary>
        public async void OnSearchArticoliVeloce()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            // Gives the loading popup 150 ms to appear; the heavy work then runs off the UI thread
            // in Task.Run.
            await Task.Delay(150);

            List<Articolo> tempResultItems = null;
            // The lambda writes view model fields from a background thread. The method resumes
            // only after the lambda completes.
            await Task.Run(() =>
            {
                try
                {
                    // The channel is fixed to "APP" and the locale comes from the current user's
                    // culture. Channel handling follows the extended-properties parameter.
                    tempResultItems = GestioneArticolo.GetListaArticoliVeloce(Ambiente.ambienteCorrente, this.SearchCriteria, this.TipoRicercaVeloce, isArticoliInseribiliInOrdine: true,
                                                                                                  isGestioneCanali: Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese, channelId: "APP",
                                                                                                  localeId: Ambiente.ambienteCorrente.UtenteCorrente.userCulture);

                    // The previous snapshot is cleared and replaced only after the search
                    // succeeds. If the search throws, the fields below keep their earlier values.
                    this.Clear_articoliNonSostituitiXRicerca();
                    // ToList makes a new list, so the ref replacement on the next line does not
                    // change this pre-variant snapshot.
                    this._articoliNonSostituitiXRicerca = tempResultItems.ToList();

                    // The ref call may replace tempResultItems, so _resultItems is copied from the
                    // adjusted list afterwards.
                    GestioneArticolo.ModificaListaXPadriVarianti(Ambiente.ambienteCorrente, ref tempResultItems, this._isActiveListingConPadriVarianti);
                    this._resultItems = tempResultItems.ToList();

                    // Cart references are refreshed from TestataOrdine after every successful
                    // search.
                    this.Clear_riferimentiArticoliInCarrello();
                    this._riferimentiArticoliInCarrello = GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, this.TestataOrdine);
                }
                catch (MyMbTooManyRowsException)
                {
                    // The alert is queued to the main thread because this code runs inside
                    // Task.Run.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("RicercaArticoli.Attenzione"),
                                                    string.Format("{0} \n {1} {2} {3} \n {4}", TranslateHelper.GetLabel("RicercaArticoli.RicercaTroppoGenerica"),
                                                    TranslateHelper.GetLabel("RicercaArticoli.SuperatoIlNumeroMassimoDi"), Ambiente.ambienteCorrente.ParametriDAL.NumeroMassimoArticoliInRicerca,
                                                    TranslateHelper.GetLabel("RicercaArticoli.Risultati"), TranslateHelper.GetLabel("RicercaArticoli.ModificareIParametriDIRicercaPerRestringereIlRisultato")),
                                                    TranslateHelper.GetLabel("RicercaArticoli.Ok"), 400, 250);
                    });
                }
            });

            // Runs on both the success and the too-many-rows path. It closes a popup with
            // ClosePopUp rather than ClosePopUpCaricamento and, for RicercaSigla, sends the focus
            // message back to the filter.
            Device.BeginInvokeOnMainThread(() =>
            {
                PopUpManager.ClosePopUp();
                if (this.TipoRicercaArticolo == TipoRicercaArticolo.RicercaSigla)
                {
                    MessagingCenter.Send<string>(string.Empty, string.Format("FocusFiltroRicercaArticolo{0}", this.ConversationId));
                }
            });
        }

        #endregion
    }
}

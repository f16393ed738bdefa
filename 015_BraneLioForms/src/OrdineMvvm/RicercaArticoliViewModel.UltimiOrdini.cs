/*
 * Builds article lists from recent order history and narrows them with optional code or
 * description filters and an availability check. Article codes come either from the order history
 * for the current order header or from a warehouse load service, and the result depends on the
 * flags passed. When a text filter is present, the codes are matched against the Lucene searcher
 * or passed to a database query. The surviving articles may then be filtered by comparing
 * availability with zero or with settled quantities from UltimoOrdinatoCollection. Dispose
 * releases commands and collections, and the code-behind handlers ask for confirmation before a
 * search or clear that would discard quantities not yet added to the cart.
 */
using GalaSoft.MvvmLight.Command;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Client;
using Login.BraneLio.Lucene.Utility;
using Login.BraneLio.Share;
using BraneLio.Forms.OrdineMvvm;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaEstesa;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {

        #region Public

        #region Ricerca Ultimi Ordini

        /// <summary>
        /// Works in three stages: collect candidate internal codes, turn them into Articolo
        /// entities (optionally narrowed by the text filters), then optionally refresh settled
        /// quantities and filter by availability according to codiceFiltroValoreSelezionato.
        /// </summary>
        public async Task<List<Login.BraneLio.Entity.Articolo>> GetArticoliUltimiOrdini(
        string filtroCodice,
        string filtroDescrizione,
        string codicePeriodoSelezionato,
        string codiceFiltroValoreSelezionato,
        bool isEstraiOrdinato,
        bool isEstraiSaldato,
        bool isEstraiCaricoMagazzino)
        {
            List<string> listaCodiciArticoliXCollection;
            // Ordered or settled extraction reads codes from order history for TestataOrdine and
            // the period. Any other flag combination, including isEstraiCaricoMagazzino, calls the
            // warehouse load service with the period and the filter value.
            if (isEstraiOrdinato || isEstraiSaldato)
            {
                listaCodiciArticoliXCollection = GestioneArticolo.GetCodiciArticoliPerUltimiOrdiniCliente(Login.BraneLio.Ambiente.ambienteCorrente, TestataOrdine, codicePeriodoSelezionato, isEstraiSaldato);
            }
            else
            {
                listaCodiciArticoliXCollection = await Utility_view.TryCallServiceCaricoMagazzino(codicePeriodoSelezionato, codiceFiltroValoreSelezionato);
            }

            List<Articolo> articoliXCollection;
            // A null or empty code list gives an empty result, which also skips the availability
            // stage below because it needs a non-empty list.
            if (listaCodiciArticoliXCollection != null && listaCodiciArticoliXCollection.Any())
            {
                // The code filter is tested with IsNullOrWhiteSpace but the description with
                // IsNullOrEmpty, so a description of only spaces enters this branch. In the
                // indexed path it then adds no description parameter, because that path checks it
                // with IsNullOrWhiteSpace.
                if (!string.IsNullOrWhiteSpace(filtroCodice) || !string.IsNullOrEmpty(filtroDescrizione))
                {
                    if (IsActiveRicercaIndicizzata)
                    {
                        // The searcher is a class field that Dispose also clears, so it is reset
                        // here before this query's parameters are added.
                        _luceneArticoliSearcher.Clear();

                        var parametriRicercaRiduzioneCollection = new List<ParametroRicercaLucene>();

                        if (!string.IsNullOrWhiteSpace(filtroCodice))
                        {
                            // The code filter is an equality match limited to the article code
                            // field.
                            var p = new ParametroRicercaLucene(filtroCodice, TipoRicercaStringa.Uguaglianza);
                            p.IsAbilitataSoloRicercaInCodiceArticolo = true;
                            parametriRicercaRiduzioneCollection.Add(p);
                        }

                        if (!string.IsNullOrWhiteSpace(filtroDescrizione))
                        {
                            var p = new ParametroRicercaLucene(filtroDescrizione, TipoRicercaStringa.LikePerParola, false, _isActiveRicercaLucentiXTipologia, _isActiveRicercaLucentiXGruppo, _isActiveRicercaLucentiXCT, _isAbilitataRicercaArticoloPerOarti, _isActiveRicercaLucentiXCodiceFornitore, _isActiveRicercaLucentiXDescrizione, _isActiveRicercaLucentiXDescrizioniAggiuntive, _isActiveRicercaLucentiXTitleFrontend, _isActiveRicercaLucentiXShortDescription, _isActiveRicercaLucentiXLongDescription, _isActiveRicercaLucentiXSynonymous, _isActiveRicercaLucentiXModel, _isActiveRicercaLucentiXBrand);
                            // With the three-field quick search enabled, the description term is
                            // not matched against the article code.
                            p.IsEscludiRicercaInCodiceArticolo = IsAbilitataRicercaVeloceConFiltroTreCampi;
                            parametriRicercaRiduzioneCollection.Add(p);
                        }

                        // Weighted ordering uses the V2 faceting call, which also receives the
                        // synonym flag; the four extra arguments are passed as null.
                        if (IsActiveOrdinamentoPesato)
                        {
                            _luceneArticoliSearcher.AddRiceraToFacetingV2(parametriRicercaRiduzioneCollection, null, null, null, null, _isActiveRicercaSinonimi);
                        }
                        else
                        {
                            _luceneArticoliSearcher.AddRiceraToFaceting(parametriRicercaRiduzioneCollection);
                        }

                        _luceneArticoliSearcher.GetFacetingLivelloOrListCT(0);

                        // The index result is capped at _numeroRigheMassimeInCarrello, so matches
                        // beyond that cap never reach the intersection below.
                        var articoliResult = _luceneArticoliSearcher.GetListaArticoloXRicercaAvanzataFromCurrentFaceting(_numeroRigheMassimeInCarrello);

                        // Ordinary articles contribute their CodiceInterno. A variant parent is
                        // replaced by the codes of its child variants, which are looked up from
                        // the parent's Codice.
                        var listaCodiciArticoliXRicerca = articoliResult.Where(i => !i.IsArticoloPadreVarianti()).Select(i => i.CodiceInterno).ToList();

                        foreach (var articolo in articoliResult.Where(i => i.IsArticoloPadreVarianti()))
                        {
                            listaCodiciArticoliXRicerca.AddRange(Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetListaCodiciVariantiFigliFromCodicePadre(articolo.Codice));
                        }

                        // Keeps only codes present both in the order history and in the search
                        // result; Intersect also drops duplicates. Example: history {A,B,C} and
                        // search {B,C,D} give {B,C}.
                        var intersectCollection = listaCodiciArticoliXCollection.Intersect(listaCodiciArticoliXRicerca).ToList();
                        if (intersectCollection != null && intersectCollection.Any())
                        {
                            var parametriRicerca = new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = intersectCollection };
                            articoliXCollection = GestioneArticolo.GetListaArticoliAvanzata(Login.BraneLio.Ambiente.ambienteCorrente, parametriRicerca, Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese, "APP", Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.userCulture);
                        }
                        else
                        {
                            articoliXCollection = new List<Articolo>();
                        }
                    }
                    else
                    {
                        // Removes every character except word characters, '*', '#' and ','. After
                        // the Trim(',') below, " AB-12, " becomes "AB12," and then "AB12".
                        var regex = new Regex(@"[^*#\w,]");
                        // The database path restricts the query to the history codes and adds the
                        // code and description as OR conditions. The internal-code condition is
                        // added only when article search by that field is enabled.
                        var parametriRicerca = new ParametriXRicercaArticolo()
                        {
                            ListaCodiciInterniArticolo = listaCodiciArticoliXCollection,
                            CodiceOR = (!string.IsNullOrEmpty(filtroCodice)) ? new ParametroRicercaStringa(regex.Replace(filtroCodice, "").Trim(','), TipoRicercaStringa.LikePerParola) : null,
                            DescrizioneOR = (!string.IsNullOrEmpty(filtroDescrizione)) ? new ParametroRicercaStringa(filtroDescrizione, TipoRicercaStringa.LikePerParola) : null,
                            CodiceInternoOR = (_isAbilitataRicercaArticoloPerOarti && !string.IsNullOrEmpty(filtroCodice)) ? new ParametroRicercaStringa(regex.Replace(filtroCodice, "").Trim(','), TipoRicercaStringa.LikePerParola) : null
                        };

                        articoliXCollection = GestioneArticolo.GetListaArticoliAvanzata(Login.BraneLio.Ambiente.ambienteCorrente, parametriRicerca, Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese, "APP", Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.userCulture);
                    }
                }
                else
                {
                    // With no text filter, every article in the history code list is loaded.
                    var parametriRicerca = new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = listaCodiciArticoliXCollection };
                    articoliXCollection = GestioneArticolo.GetListaArticoliAvanzata(Login.BraneLio.Ambiente.ambienteCorrente, parametriRicerca, Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese, "APP", Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.userCulture);
                }
            }
            else
            {
                articoliXCollection = new List<Articolo>();
            }

            if (articoliXCollection?.Any() == true)
            {
                if (isEstraiSaldato)
                {
                    // When the first item of the returned tuple is true, its second item is shown
                    // to the user in an alert. In either case the list continues to the filtering
                    // below.
                    var resultAggiornaArticoloSaldo = await Utility_view.TryCallServiceSaldoArticoli(articoliXCollection);
                    if (resultAggiornaArticoloSaldo.Item1)
                    {
                        PopUpManager.OpenAlertPopUp("Aggiornamento Disponibilità", resultAggiornaArticoloSaldo.Item2, "OK", 400, 250);
                    }
                }

                // "0" leaves the list unfiltered. The ordered and settled branches accept only "1"
                // or "2" and throw on anything else.
                if (codiceFiltroValoreSelezionato != "0")
                {
                    // Availability is computed over the visible point-of-sale codes, so the same
                    // list is reused for every article.
                    var listaCodiciPV = GestioneLogistica.GetListaPVVisibili(Login.BraneLio.Ambiente.ambienteCorrente).Select(i => i.Codice).ToList();
                    // Ordered is checked before settled, so if both flags are set the ordered
                    // rules apply.
                    if (isEstraiOrdinato)
                    {
                        // The Select is lazy, so GetDisponibilita runs once per article only when
                        // the chosen branch calls ToList.
                        var articoliXCollectionWithQuantitaDispo = articoliXCollection.Select(articolo =>
                        {
                            var disponibilita = GestioneArticolo.GetDisponibilita(Login.BraneLio.Ambiente.ambienteCorrente, articolo.CodiceInterno, null, null, listaCodiciPV);
                            return (articolo, disponibilita);
                        });

                        if (codiceFiltroValoreSelezionato == "1")
                        {
                            // "1" keeps articles with availability above zero and "2" keeps those
                            // at exactly zero. A negative availability is dropped by both.
                            articoliXCollection = articoliXCollectionWithQuantitaDispo
                                .Where(i => i.disponibilita > 0)
                                .Select(i => i.articolo).ToList();
                        }
                        else if (codiceFiltroValoreSelezionato == "2")
                        {
                            articoliXCollection = articoliXCollectionWithQuantitaDispo
                                .Where(i => i.disponibilita == 0)
                                .Select(i => i.articolo).ToList();
                        }
                        else
                        {
                            // This throws only after the articles have been loaded and any settled
                            // quantities refreshed.
                            throw new ArgumentOutOfRangeException(nameof(codiceFiltroValoreSelezionato));
                        }
                    }
                    else if (isEstraiSaldato)
                    {
                        // The inner join keeps only articles whose CodiceInterno matches a key in
                        // UltimoOrdinatoCollection with a non-zero QuantitaSaldata. Other articles
                        // are dropped whether the code is "1" or "2".
                        var articoliXCollectionWithQuantitaSaldata = articoliXCollection
                            .Join(UltimoOrdinatoCollection.Where(i => i.Value.QuantitaSaldata != 0),
                            articolo => articolo.CodiceInterno,
                            rigaSaldato => rigaSaldato.Key,
                            (articolo, rigaSaldato) =>
                            {
                                var disponibilita = GestioneArticolo.GetDisponibilita(Login.BraneLio.Ambiente.ambienteCorrente, articolo.CodiceInterno, null, null, listaCodiciPV);
                                var quantitaSaldata = rigaSaldato.Value.QuantitaSaldata;
                                return (articolo, disponibilita, quantitaSaldata);
                            });

                        if (codiceFiltroValoreSelezionato == "1")
                        {
                            // An article is kept when availability covers the settled quantity.
                            // Example: availability 5 and settled 3 keep the article under "1",
                            // while availability 2 and settled 3 keep it only under "2".
                            articoliXCollection = articoliXCollectionWithQuantitaSaldata.Where(i => i.disponibilita >= i.quantitaSaldata).Select(i => i.articolo).ToList();
                        }
                        else if (codiceFiltroValoreSelezionato == "2")
                        {
                            articoliXCollection = articoliXCollectionWithQuantitaSaldata.Where(i => i.disponibilita < i.quantitaSaldata).Select(i => i.articolo).ToList();
                        }
                        else
                        {
                            throw new ArgumentOutOfRangeException(nameof(codiceFiltroValoreSelezionato));
                        }
                    }
                    else if (isEstraiCaricoMagazzino)
                    {
                        // For warehouse load, only "2" filters, keeping joined articles whose
                        // availability is at least the settled quantity. Any other value leaves
                        // the list unchanged and nothing is thrown.
                        if (codiceFiltroValoreSelezionato == "2")
                        {
                            articoliXCollection = articoliXCollection
                                .Join(UltimoOrdinatoCollection.Where(i => i.Value.QuantitaSaldata != 0),
                                articolo => articolo.CodiceInterno,
                                rigaSaldato => rigaSaldato.Key,
                                (articolo, rigaSaldato) =>
                                {
                                    var disponibilita = GestioneArticolo.GetDisponibilita(Login.BraneLio.Ambiente.ambienteCorrente, articolo.CodiceInterno, null, null, listaCodiciPV);
                                    var quantitaSaldata = rigaSaldato.Value.QuantitaSaldata;
                                    return (articolo, disponibilita, quantitaSaldata);
                                }).Where(i => i.disponibilita >= i.quantitaSaldata).Select(i => i.articolo).ToList();
                        }
                    }
                }
            }

            return articoliXCollection;
        }

        #endregion Ricerca Ultimi Ordini

        #endregion Public

        #region IDisposable

        /// <summary>
        /// Sets the bound commands and models to null, disposes SelectedItem before dropping it,
        /// and clears the shared searcher. Each owned collection is emptied before its field is set
        /// to null.
        /// </summary>
        public void Dispose()
        {


            InserimentoMultiploCommand = null;

            TestataOrdine = null;

            SelectedItem?.Dispose(); SelectedItem = null;

            Search = null;

            Clear = null;

            ChangeParametroRicercaVeloce = null;

            ShowRicercaEstesa = null;

            CollegamentiModel = null;

            NextPage = null;

            AddToCart = null;

            ChangeKeyboardCommand = null;

            RigaOrdineSelezionataXCollegamento = null;

            AddRicercaXUltimiOrdiniCommand = null;

            RemoveRicercaXUltimiOrdiniCommand = null;

            NuovoArticoloCommand = null;

            SceltaNuovoClienteCommand = null;

            SearchVeloceIndicizzataCommand = null;

            ClearVeloceIndicizzataCommand = null;

            _luceneArticoliSearcher?.Clear();

            if (Results != null)
            {
                // Rows are disposed and removed before the property is nulled. AddToResults
                // expects Results to be non-null, which no longer holds after this.
                ClearResults();
                Results = null;
            }

            if (_listaMarcheArticolo != null)
            {
                Clear_listaMarcheArticolo();
                _listaMarcheArticolo = null;
            }

            if (_riferimentiArticoliInCarrello != null)
            {
                Clear_riferimentiArticoliInCarrello();
                _riferimentiArticoliInCarrello = null;
            }

            if (_articoliNonSostituitiXRicerca != null)
            {
                Clear_articoliNonSostituitiXRicerca();
                _articoliNonSostituitiXRicerca = null;
            }

            // This helper only sets the field to null and does not empty its contents.
            if (_resultItems != null)
            {
                Clear_resultItems();
            }

        }

        private void ClearResults()
        {
            if (Results != null)
            {
                // Iterates a ToArray copy so the loop does not run over Results itself while items
                // are disposed; null entries are skipped.
                foreach (var i in Results.ToArray())
                {
                    i?.Dispose();
                }

                Results.Clear();
            }
        }

        private void Clear_listaMarcheArticolo()
        {
            if (_listaMarcheArticolo != null)
            {
                _listaMarcheArticolo.Clear();
            }
        }

        private void Clear_riferimentiArticoliInCarrello()
        {
            if (_riferimentiArticoliInCarrello != null)
            {
                _riferimentiArticoliInCarrello.Clear();
            }
        }

        private void Clear_articoliNonSostituitiXRicerca()
        {
            if (_articoliNonSostituitiXRicerca != null)
            {
                _articoliNonSostituitiXRicerca.Clear();
            }
        }

        private void Clear_resultItems()
        {
            if (_resultItems != null)
            {
                _resultItems = null;
            }
        }

        #endregion IDisposable

        #region Chiamate dal code behind

        private void OnSearchCommandExecute()
        {
            // With cart entry visible and the cleanup check not skipped, the search runs only from
            // the popup's confirm command, and cancel just closes the popup. The return stops the
            // immediate search.
            if (IsVisibleAddCarrello && !IsSaltaControlloPulizia)
            {
                var msg = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" + TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");
                var popUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), msg, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);
                PopUpManager.OpenPopUp(popUpViewModel);
                popUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                popUpViewModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    SearchCommandMethod();
                });
                return;
            }

            SearchCommandMethod();
        }

        private void OnClearCommandExecute()
        {
            // Same confirmation rule as search: pending quantities are discarded only after the
            // user confirms.
            if (IsVisibleAddCarrello && !IsSaltaControlloPulizia)
            {
                var msg = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" + TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");
                var popUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), msg, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);
                PopUpManager.OpenPopUp(popUpViewModel);
                popUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                popUpViewModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    ClearCommandMethod();
                });
                return;
            }

            ClearCommandMethod();
        }

        private void OnExtendedSearchResultsReceived(ExtendedSearchResultsMessage message)
        {
            if (IsVisibleAddCarrello && !IsSaltaControlloPulizia)
            {
                var msg = TranslateHelper.GetLabel("RicercaArticoli.LeQuantitaNonAggiunteAlCarrello") + " \n" + TranslateHelper.GetLabel("RicercaArticoli.VerrannoEliminate");
                var popUpViewModel = new AlertPopUpViewModel(TranslateHelper.GetLabel("RicercaArticoli.Attenzione!"), msg, TranslateHelper.GetLabel("RicercaArticoli.Annulla"), TranslateHelper.GetLabel("RicercaArticoli.Conferma"), 250, 400);
                PopUpManager.OpenPopUp(popUpViewModel);
                popUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                // The lambda captures the received message, so the confirmed run applies the same
                // extended results.
                popUpViewModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    ExtendedSearchCommandMethod(message);
                });
                return;
            }

            ExtendedSearchCommandMethod(message);
        }

        /// <summary>
        /// Any keyboard change resets the search; the message content is ignored.
        /// </summary>
        private void EventHandler_ChangeKeyboard(string message)
        {
            ResetRicerca();
        }

        private RigaOrdineRicercaViewModel ToRigaOrdineRicerca(Login.BraneLio.Entity.Articolo articolo)
        {
            // Delegates row construction to CreaRigaOrdine.
            return CreaRigaOrdine(articolo);
        }

        private void AddToResults(RigaOrdineRicercaViewModel rigaOrdine)
        {
            Results.Add(rigaOrdine);
        }

        #endregion Chiamate dal code behind
    }
}

/*
 * Sorts the article search results by the sort type chosen in the view model, and runs the "last
 * orders" article search from a popup. GetListaArticoliOrdinati does the sorting. For every sort
 * type except Pesato it moves matching articles to the top and shows an alert when none match.
 * CheckIfOrdinamentoPossibile uses the same tests but neither sorts nor alerts. Both depend on
 * GetDataRegistrazioneUltimoOrdinato, which reads UltimoOrdinatoCollection and uses
 * DateTime.MinValue to mean "never ordered". The popup's confirm command reads the chosen section,
 * sets the search labels, closes the popup and then starts the search.
 */
namespace BraneLio.Forms.OrdineMvvm
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Xamarin.Forms;

    using Login.BraneLio;
    using Login.BraneLio.Entity;
    using Login.BraneLio.Interface;
    using Login.BraneLio.BLL;
    using Login.BraneLio.ClientService;
    using Login.BraneLio.Cerved;
#region Enumerator


#endregion Enumerator

#region Resource
#endregion

#region Extension
    using Login.BraneLio.Lucene.Utility;
#endregion

#region ExceptionMessageText
    using PopUpManagerr = BraneLio.Forms.UtilityMvvm.PopUp.PopUpManager;
#endregion

#region SearchBar
#endregion SearchBar

    public partial class RicercaArticoliViewModel : ViewModelBase, IDisposable
    {

        #region Method

        /// <summary>
        /// Returns the articles ordered by SortTypeArticolo. For every type except Pesato, the
        /// matching articles come first and Score descending breaks ties. LINQ ordering is stable,
        /// so articles equal on both keys keep their input order. When nothing matches, an alert is
        /// shown but the sorted list is still returned, so the caller always gets a result. An
        /// empty input also triggers the alert for those types. The input list itself comes back
        /// when sorting is disabled or the type is unknown; every other path returns a new list.
        /// </summary>
        private List<Articolo> GetListaArticoliOrdinati(List<Articolo> articoloCollection)
        {
            #region PRECONDIZIONE

            // With sorting switched off the search order is left exactly as received.
            if (!IsEnabledOrdinamentoArticoli) return articoloCollection;

            #endregion PRECONDIZIONE

            switch (SortTypeArticolo)
            {
                case TipoOrdinamentoArticoli.Pesato:
                    // Highest Score first; for example, scores 3, 9, 5 come back as 9, 5, 3.
                    return articoloCollection.OrderByDescending(i => i.Score).ToList();
                case TipoOrdinamentoArticoli.UltimoOrdinato:
                    // This projection is lazy: both the sort and the Any check below enumerate it,
                    // so each article's date is looked up once for each of them.
                    var tupleUltimoOrdinato = articoloCollection.Select(i => new Tuple<Articolo,DateTime>(i,GetDataRegistrazioneUltimoOrdinato(i)));
                    // Most recent order first. Articles never ordered carry DateTime.MinValue, so
                    // they sink to the bottom and are ordered among themselves by Score.
                    var listaOrdinatoUltimoOrdinato = tupleUltimoOrdinato.OrderByDescending(i => i.Item2).ThenByDescending(i => i.Item1.Score).Select(i => i.Item1).ToList();
                    // If every date is MinValue, the result is effectively plain Score order,
                    // which is why the user is warned.
                    if (tupleUltimoOrdinato.Any(i => i.Item2 != DateTime.MinValue))
                        return listaOrdinatoUltimoOrdinato;
                    PopUpManagerr.OpenAlertPopUp("Attenzione", "Il risultato non contiene articoli con ultimo ordinato", "Ok", 400, 250);
                    return listaOrdinatoUltimoOrdinato;
                case TipoOrdinamentoArticoli.Promozionabile:
                    // Pairs each article with whether it can be promoted within the current order
                    // header. The list of promotion codes is rebuilt for every article and is null
                    // when _promozioniDisponibili is null. The query is lazy, so the Any check
                    // below evaluates it again.
                    var tuplePromozionabile = articoloCollection.Select(i => new Tuple<Articolo, bool>(i, GestioneArticolo.IsArticoloPromozionabile(Ambiente.ambienteCorrente, 
                                                                                                                                            TestataOrdine,
                                                                                                                                            i,
                                                                                                                                            _promozioniDisponibili?.Select(y => y.CodicePromozione).ToList(),
                                                                                                                                            _articoliInPromozioneDisponibili)));
                    // Descending order on a bool puts true before false, so promotable articles
                    // lead.
                    var listaOrdinataPromozionabile = tuplePromozionabile.OrderByDescending(i => i.Item2).ThenByDescending(i => i.Item1.Score).Select(i => i.Item1).ToList();
                    if (tuplePromozionabile.Any(i => i.Item2))
                        return listaOrdinataPromozionabile;
                    PopUpManagerr.OpenAlertPopUp("Attenzione", "Il risultato non contiene articoli promozionabili", "Ok", 400, 250);
                    return listaOrdinataPromozionabile;
                case TipoOrdinamentoArticoli.ProssimoInserimento:
                    // Articles flagged IsSuPrenotazione come first, each group ordered by Score.
                    var listaOrdinata = articoloCollection.OrderByDescending(i => i.IsSuPrenotazione).ThenByDescending(i => i.Score).ToList();
                    if (articoloCollection.Any(i => i.IsSuPrenotazione))
                        return listaOrdinata;
                    // The alert text is a FormattedString so the name of the missing status can be
                    // shown larger and bold.
                    PopUpManagerr.OpenAlertPopUp("Attenzione", new FormattedString() {
                        Spans =
                        {
                            new Span()
                            {
                                Text = "Il risultato non contiene articoli con stato :\n",
                                FontSize = 14,
                            },
                            new Span()
                            {
                                Text = "Prossimo Inserimento",
                                FontSize = 16,
                                FontAttributes = FontAttributes.Bold
                            }
                        }
                    }, "Ok", 400, 250);
                    return listaOrdinata;
                case TipoOrdinamentoArticoli.ArticoloNuovo:
                     // New articles come first, each group ordered by Score.
                     var listaOrdinataNuovo = articoloCollection.OrderByDescending(i => i.IsNuovo).ThenByDescending(i => i.Score).ToList();
                    if (articoloCollection.Any(i => i.IsNuovo))
                        return listaOrdinataNuovo;
                    PopUpManagerr.OpenAlertPopUp("Attenzione", new FormattedString()
                    {
                        Spans =
                        {
                            new Span()
                            {
                                Text = "Il risultato non contiene articoli con stato :\n",
                                FontSize = 14,
                            },
                            new Span()
                            {
                                Text = "Articolo Nuovo",
                                FontSize = 16,
                                FontAttributes = FontAttributes.Bold
                            }
                        }
                    }, "Ok", 400, 250);
                    return listaOrdinataNuovo;
                case TipoOrdinamentoArticoli.EsaurimentoScorta:
                    // Articles whose stock is running out come first, each group ordered by Score.
                    var listaOrdinataDisp = articoloCollection.OrderByDescending(i => i.IsInEsaurimento).ThenByDescending(i => i.Score).ToList();
                    if (articoloCollection.Any(i => i.IsInEsaurimento))
                        return listaOrdinataDisp;
                    PopUpManagerr.OpenAlertPopUp("Attenzione", new FormattedString()
                    {
                        Spans =
                        {
                            new Span()
                            {
                                Text = "Il risultato non contiene articoli con stato :\n",
                                FontSize = 14,
                            },
                            new Span()
                            {
                                Text = "Esaurimento Scorta",
                                FontSize = 16,
                                FontAttributes = FontAttributes.Bold
                            }
                        }
                    }, "Ok", 400, 250);
                    return listaOrdinataDisp;
                // Any other sort type leaves the list untouched and shows no alert.
                default:
                    return articoloCollection;
            }
        }

        /// <summary>
        /// Reports whether the current sort type would find at least one matching article. It uses
        /// the same tests as GetListaArticoliOrdinati but neither sorts nor shows alerts. Pesato
        /// and any other unlisted type always count as possible. For an empty list, every filtering
        /// type returns false.
        /// </summary>
        private bool CheckIfOrdinamentoPossibile(List<Articolo> articoloCollection)
        {
            switch (SortTypeArticolo)
            {
                case TipoOrdinamentoArticoli.UltimoOrdinato:
                    // MinValue is the "never ordered" marker, so any other date counts as a
                    // previous order.
                    return articoloCollection.Any(i => GetDataRegistrazioneUltimoOrdinato(i) != DateTime.MinValue);
                case TipoOrdinamentoArticoli.Promozionabile:
                    return articoloCollection.Any(i => GestioneArticolo.IsArticoloPromozionabile(Ambiente.ambienteCorrente,
                                                                                                 TestataOrdine,
                                                                                                 i,
                                                                                                 _promozioniDisponibili?.Select(y => y.CodicePromozione).ToList(),
                                                                                                 _articoliInPromozioneDisponibili));
                case TipoOrdinamentoArticoli.ProssimoInserimento:
                    return articoloCollection.Any(i => i.IsSuPrenotazione);
                case TipoOrdinamentoArticoli.ArticoloNuovo:
                    return articoloCollection.Any(i => i.IsNuovo);
                case TipoOrdinamentoArticoli.EsaurimentoScorta:
                    return articoloCollection.Any(i => i.IsInEsaurimento);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns the registration date of the article's latest order, or DateTime.MinValue when
        /// UltimoOrdinatoCollection holds none.
        /// </summary>
        private DateTime GetDataRegistrazioneUltimoOrdinato(Articolo articolo)
        {
            #region Dati Locali

            DateTime dataRegistrazione;

            #endregion Dati Locali
            // For a variant parent, every row whose CodicePadreVarianti equals the parent's Codice
            // is considered and the newest date wins. For example, variants ordered on the 3rd and
            // the 10th give the 10th. Other articles are looked up directly by CodiceInterno.
            if (articolo.IsArticoloPadreVarianti())
            {
                var collezione = UltimoOrdinatoCollection.Values.Where(y => y.CodicePadreVarianti == articolo.Codice);
                // The Any guard is needed because Max throws on an empty sequence.
                dataRegistrazione = collezione.Any() ? collezione.Max(y => y.DataRegistrazione) : DateTime.MinValue;
            }
            else
                dataRegistrazione = UltimoOrdinatoCollection.TryGetValue(articolo.CodiceInterno, out var rigaOrdine) ? rigaOrdine.DataRegistrazione : DateTime.MinValue;

            return dataRegistrazione;
        }

        #region RicercaXUltimiOrdini

        /// <summary>
        /// Opens the last-orders search popup and then wires up its close and confirm commands. The
        /// search itself only runs when confirm is pressed.
        /// </summary>
        private void RicercaXUltimiOrdiniCommandMethod()
        {
            #region PopUp

            var ricercaUltimiOrdiniPopUp = new PopUpMvvm.RicercaUltimoOrdinato.RicercaUltimiOrdiniPopUpViewModel(650, 550);
            PopUpManagerr.OpenPopUp(ricercaUltimiOrdiniPopUp);

            #endregion PopUp

            #region Command

            // Close only dismisses the popup; labels, flags and results stay as they were.
            ricercaUltimiOrdiniPopUp.CloseCommand = new Command(PopUpManagerr.ClosePopUp);
            // Confirm sets IsRicercaXUltimiOrdini and reads the code and description filters. It
            // then takes the period and value filter from the active section, updates the labels,
            // closes the popup and starts the search.
            ricercaUltimiOrdiniPopUp.ConfirmCommand = new Command(() =>
            {
                //Label
                IsRicercaXUltimiOrdini = true;
                var filtroCodice = ricercaUltimiOrdiniPopUp.CodeStringFilter;
                var filtroDescrizione = ricercaUltimiOrdiniPopUp.DescriptionStringFilter;

                //Ordinato
                var isActiveOrdinato = ricercaUltimiOrdiniPopUp.IsActiveOrdinato;
                var isActiveSaldato = ricercaUltimiOrdiniPopUp.IsActiveSaldato;
                var isActiveCaricoMagazzino = ricercaUltimiOrdiniPopUp.IsActiveCaricoMagazzino;

                // Only one section supplies the period and value filter. They are checked in the
                // order Ordinato, Saldato, CaricoMagazzino, so the first active one wins. If none
                // is active, the handler throws NotImplementedException before any label or search
                // is touched.
                CoppiaValori periodoSelezionato;
                CoppiaValori filtroValoreSelezionato;

                //Label
                if (isActiveOrdinato)
                {
                    periodoSelezionato = ricercaUltimiOrdiniPopUp.PeriodoOrdinatoSelezionato;
                    filtroValoreSelezionato= ricercaUltimiOrdiniPopUp.FiltroValoreOrdinatoSelezionato;

                    // The label joins the section name with the descriptions of the chosen period
                    // and value, for example "Ordinato - <period> - <value>".
                    LabelRiferimentoUltimiOrdini = $"Ordinato - {periodoSelezionato.Descrizione} - {filtroValoreSelezionato.Descrizione}";
                }
                else if (isActiveSaldato)
                {
                    periodoSelezionato = ricercaUltimiOrdiniPopUp.PeriodoSaldatoSelezionato;
                    filtroValoreSelezionato = ricercaUltimiOrdiniPopUp.FiltroValoreSaldatoSelezionato;

                    // The Saldato section is labelled "Inevaso", not "Saldato".
                    LabelRiferimentoUltimiOrdini = $"Inevaso - {periodoSelezionato.Descrizione} - {filtroValoreSelezionato.Descrizione}";
                }
                else if (isActiveCaricoMagazzino)
                {
                    periodoSelezionato = ricercaUltimiOrdiniPopUp.PeriodoCaricoMagazzinoSelezionato;
                    filtroValoreSelezionato = ricercaUltimiOrdiniPopUp.FiltroValoreCaricoMagazzinoSelezionato;

                    LabelRiferimentoUltimiOrdini = $"Carico Magazzino - {periodoSelezionato.Descrizione} - {filtroValoreSelezionato.Descrizione}";
                }
                else throw new NotImplementedException();

                // The code and description filters are shown exactly as typed, even when empty.
                LabelCodiceRicercaXUltimiOrdini = filtroCodice;
                LabelDescrizioneRicercaXUltimiOrdini = filtroDescrizione;

                // The popup is closed before the search starts, so the search never runs behind an
                // open dialog.
                PopUpManagerr.ClosePopUp();

                // Only the codes of the chosen period and value filter are passed, together with
                // all three section flags.
                this.SearchArticoliXUltimiOrdini(filtroCodice, filtroDescrizione, periodoSelezionato.Codice, filtroValoreSelezionato.Codice, isActiveOrdinato, isActiveSaldato, isActiveCaricoMagazzino);
            });
            #endregion Command
        }

        /// <summary>
        /// Declared async void, but nothing inside is awaited, so it behaves as an ordinary
        /// synchronous call that starts the search.
        /// </summary>
        private async void SearchArticoliXUltimiOrdini(string filtroCodice, string filtroDescrizione, string codicePeriodoSelezionato, string codiceFiltroValoreSelezionato,bool isEstraiOrdinato, bool isEstraiSaldato, bool isEstraiCaricoMagazzino)
        {
            #region Start Page Container

            // The returned call is not awaited, so this method returns as soon as
            // GetArticoliDaDocumentoVenditaAsync yields.
            GetArticoliDaDocumentoVenditaAsync(filtroCodice,
                                                                                        filtroDescrizione,
                                                                                        codicePeriodoSelezionato,
                                                                                        codiceFiltroValoreSelezionato,
                                                                                        isEstraiOrdinato,
                                                                                        isEstraiSaldato,
                                                                                        isEstraiCaricoMagazzino);
            #endregion Start Page Container
        }

        #endregion RicercaXUltimiOrdini

        #endregion Method
    }
}

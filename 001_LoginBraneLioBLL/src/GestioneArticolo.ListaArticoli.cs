/*
 * Searches, filters and post-processes lists of articles. The database search hands every search
 * criterion to the article data layer. The in-memory filter splits a filter string that contains a
 * comma into upper-cased terms, and keeps an article only if every term matches its code, its
 * description, its internal code when enabled, or one of its selected extended property values.
 * Extended properties are fetched in one batch call per list and assigned to each article in
 * parallel, and they can override descriptions. Substitute handling replaces articles in place
 * with substitutes found through the database search.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

#endregion

namespace Login.BraneLio.BLL
{
    public partial class GestioneArticolo
    {
        #region Metodi Privati

        /// <summary>
        /// Passes each field of parametriXRicerca by position to ArticoloDAL.GetListaArticolo,
        /// together with the flags and the optional channel, locale and property filters. Many
        /// arguments are same-typed strings, so the order must match the data layer signature
        /// exactly: a swap would still compile but would search the wrong columns.
        /// </summary>
        internal static List<Articolo> GetListaArticoliDaDatabase(IAmbiente ambiente, ParametriXRicercaArticolo parametriXRicerca,
            bool isEvitaControlloLimite, bool isGestioneCanali, string channelId = null, string localeId = null, List<SearchProperty> listaPropertyToSearch = null)
        {
            return ambiente.ArticoloDAL.GetListaArticolo(
                isEvitaControlloLimite, parametriXRicerca.Codice, parametriXRicerca.CodiceArticoloCliente,
                parametriXRicerca.DescrizioneArticoloCliente, parametriXRicerca.CodiceInternoCliente,
                parametriXRicerca.CodiceArticoloFornitore, parametriXRicerca.Barcode, parametriXRicerca.CodiceInterno,
                parametriXRicerca.Descrizione, parametriXRicerca.CodiceStatoArticolo,
                parametriXRicerca.CodiceCategoriaGestione, parametriXRicerca.CodiceTipoArticolo,
                parametriXRicerca.CodiceEsteso, parametriXRicerca.CodiceGruppo, parametriXRicerca.CodiceMarca,
                parametriXRicerca.CodiceCategoriaDiStoccaggio, parametriXRicerca.DescrizioneXRicerca,
                parametriXRicerca.CodiceOR, parametriXRicerca.CodiceArticoloClienteOR,
                parametriXRicerca.DescrizioneArticoloClienteOR, parametriXRicerca.CodiceArticoloFornitoreOR,
                parametriXRicerca.BarcodeOR, parametriXRicerca.CodiceInternoOR, parametriXRicerca.DescrizioneOR,
                parametriXRicerca.CodiceStatoArticoloOR, parametriXRicerca.CodiceCategoriaGestioneOR,
                parametriXRicerca.CodiceTipoArticoloOR, parametriXRicerca.CodiceEstesoOR,
                parametriXRicerca.CodiceGruppoOR, parametriXRicerca.CodiceMarcaOR,
                parametriXRicerca.CodiceCategoriaDiStoccaggioOR, parametriXRicerca.DescrizioneXRicercaOR,
                parametriXRicerca.ListaCodiciArticolo, parametriXRicerca.ListaCodiciInterniArticolo,
                parametriXRicerca.ListiniInCuiCercare, parametriXRicerca.DataPrezzaturaListino,
                parametriXRicerca.DaCodiceArticolo, parametriXRicerca.ACodiceArticolo,
                parametriXRicerca.DaCodiceInternoArticolo, parametriXRicerca.ACodiceInternoArticolo,
                parametriXRicerca.IsSoloArticoliPotenzialmenteInPromozione,
                parametriXRicerca.CodiceInternoClienteXPromozione,
                parametriXRicerca.CodiceIndirizzoClienteXPromozione, parametriXRicerca.IsArticoliInseribiliInOrdine,
                parametriXRicerca.IsArticoloDaAnagraficaProvvisori, isGestioneCanali, channelId, localeId, listaPropertyToSearch);
        }

        /// <summary>
        /// Builds one SearchProperty per Property, copying its ids and giving every entry the same
        /// search string, match type and OR/AND flag. An empty input gives an empty list.
        /// </summary>
        private static List<SearchProperty> GetSearchPropertyListFromPropertyList(List<Property> propertyList, string stringToSearch, TipoRicercaStringa tipoRicercaStringa, bool IsORorAND)
        {
            return propertyList.Select(x => new SearchProperty
            {
                PropertyId = x.PropertyId,
                FieldId = x.FieldId,
                StringValue = stringToSearch,
                TipoRicerca = tipoRicercaStringa,
                IsORorAND = IsORorAND
            }).ToList();
        }

        #endregion

        #region MetodiPubblici

        /// <summary>
        /// Filitrare la lista degli articoli passati in ingresso in base al filtro passato. Il filtro rappresenta la stringa da cercare all' interno dei campi di ricerca
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="listaDaFiltrare"></param>
        /// <param name="filtro"></param>
        /// <param name="parametriXRicerca"></param>
        /// <param name="isAttivaGestioneCanale"></param>
        /// <param name="listaPropertyToSearch"></param>
        /// <returns></returns>
        public static List<Articolo> GetListaArticoliFiltrataPer(IAmbiente ambiente, List<Articolo> listaDaFiltrare, string filtro, ParametriXRicercaArticolo parametriXRicerca, bool isAttivaGestioneCanale, List<Property> listaPropertyToSearch)
        {
            // Filtering runs only when the filter contains a comma; otherwise the same list
            // instance is returned unfiltered. For example, "ABC" returns listaDaFiltrare as is,
            // while "ABC,DEF" filters by both terms. A null filter throws here.
            if (filtro.Contains(","))
            {
                var listaFiltrata = new List<Articolo>();
                // Matches any character other than *, #, a word character or a comma, so the
                // Replace strips spaces and punctuation. For example, "ab c, d-e" becomes
                // "abc,de", then "ABC,DE", then ["ABC","DE"]. The same regex is also handed to
                // each IsStringRegEx call.
                var rex = new Regex(@"[^*#\w,]");
                var filtroList = rex.Replace(filtro, "")
                    .ToUpper()
                    .Split(',')
                    .ToList();

                // Read once before the loop; when it is false, internal codes never count as a
                // match.
                var isAbilitataRicercaArticoloPerOarti = ambiente.ParametriDAL.IsAbilitataRicercaArticoloPerOarti;

                foreach (var articolo in listaDaFiltrare)
                {
                    // Terms combine with AND: the article is kept only if each term matches at
                    // least one field. Starting from true lets the first failing term decide.
                    var isArticoloToInsert = true;
                    foreach (var filtroItem in filtroList)
                    {
                        // Each field check receives its own OR flag from parametriXRicerca; how
                        // that flag changes the match is decided inside Utility.IsStringRegEx.
                        isArticoloToInsert = isArticoloToInsert 
                            && (Utility.IsStringRegEx(articolo.Codice, filtroItem, rex, parametriXRicerca.CodiceOR) //Filtro Per Codice
                                || Utility.IsStringRegEx(articolo.Descrizione, filtroItem, rex, parametriXRicerca.DescrizioneOR) //Filtro Per Descrizione
                                || (isAbilitataRicercaArticoloPerOarti && Utility.IsStringRegEx(articolo.CodiceInterno, filtroItem, rex, parametriXRicerca.CodiceInternoOR))); //Filtro Per Codice Interno

                        // Fallback used only when channel handling is on and the term matched no
                        // standard field. The term is still satisfied if the StringValue of any of
                        // the article's extended properties whose Property is in
                        // listaPropertyToSearch matches. This relies on ListaProprietaEstese being
                        // filled beforehand, for example by SetExtendedPropertiesArticoli.
                        if(isAttivaGestioneCanale && listaPropertyToSearch != null
                            && !isArticoloToInsert //Verifico se ancora l'articolo non è entratro nella lista di insertimento
                            && articolo.ListaProprietaEstese != null && articolo.ListaProprietaEstese.Any() //Verifico se l'articolo attuale ha delle proprietà
                            && articolo.ListaProprietaEstese.Where(x => listaPropertyToSearch.Any(y => y.PropertyId == x.Property)) //Filtro la Lista delle proprietà dell'articolo per quelle presenti nella lista passata in ingresso
                                .Any(dp => Utility.IsStringRegEx(dp.StringValue, filtroItem, rex))) //Verifico se per una di queste proprietà c'è un un match sul stringValue
                        {
                            isArticoloToInsert = true;
                        }

                        // Stops at the first unmatched term, since later terms cannot bring the
                        // article back.
                        if (!isArticoloToInsert)
                            break;
                    }

                    if(isArticoloToInsert)
                        listaFiltrata.Add(articolo);
                }

                return listaFiltrata;
            }

            return listaDaFiltrare;
        }

        /// <summary>
        /// Loads extended property values for all articles with a single call, keyed by internal
        /// code, for the "product" entity. The property whose FieldId is "TARTI" supplies a
        /// description override. Properties with no FieldId become each article's
        /// ListaProprietaEstese, sorted by Sorting. The list itself is never reassigned; only its
        /// elements change.
        /// </summary>
        public static void SetExtendedPropertiesArticoli(IAmbiente ambiente, string channelId, string localeId, ref List<Articolo> listaArticoli, List<Property> propertyList)
        {
            // An empty list returns before any data layer call; a null list throws here.
            if (listaArticoli.Count == 0)
                return;

            var propertyDescrizione = propertyList.FirstOrDefault(x => x.FieldId == "TARTI");
            // Only properties without a FieldId count as extended; those with a FieldId map to
            // standard article fields.
            var extendedProperties = propertyList.Where(i => string.IsNullOrEmpty(i.FieldId)).ToList();
            var codiciArticolo = listaArticoli.Select(x => x.CodiceInterno).ToList();
            var listExtendedProperties = ambiente.SupervisorDAL.GetExtendedPropertiesFromEntityCodes(channelId, "product", localeId, codiciArticolo);

            // Each iteration writes only to its own article, and the shared collections are only
            // read.
            Parallel.ForEach(listaArticoli, articolo =>
            {
                // Articles with no matching values get an empty list rather than null, which keeps
                // the Any check in the filter valid.
                articolo.ListaProprietaEstese = listExtendedProperties.Where(x => x.EntityCode == articolo.CodiceInterno && extendedProperties.Any(y => y.PropertyId == x.Property))
                    .OrderBy(x => x.Sorting)
                    .ToList();

                if (propertyDescrizione != null)
                {
                    // Takes the first value found for the description property. A missing or empty
                    // value keeps the existing description.
                    var descrizione =
                        listExtendedProperties.FirstOrDefault(
                            x =>
                                x.EntityCode == articolo.CodiceInterno && propertyDescrizione.PropertyId == x.Property)?.StringValue;

                    if (!string.IsNullOrEmpty(descrizione))
                        articolo.Descrizione = descrizione;
                }
            });
        }

        /// <summary>
        /// Returns true if the article has at least one value for a property without a FieldId
        /// among those listed for "RicercaArticoli" on the channel and entity. The property list is
        /// read through Ambiente.ambienteCorrente, while the values are read through the ambiente
        /// argument.
        /// </summary>
        public static bool IsPresentiExtendedPropertiesNonSostitutive(IAmbiente ambiente, Articolo articolo, string channelId, string entityId, string localeId)
        {
            var extendedPropertyList = Ambiente.ambienteCorrente.SupervisorDAL.GetPropertyList(channelId, entityId, "RicercaArticoli", null);
            extendedPropertyList = extendedPropertyList.Where(i => string.IsNullOrEmpty(i.FieldId)).ToList();

            return ambiente.SupervisorDAL.GetExtendedPropertiesFromEntityCodes(channelId, entityId, localeId, new List<string>() { articolo.CodiceInterno })
                    .Any(i => extendedPropertyList.Any(y => y.PropertyId == i.Property));
        }

        /// <summary>
        /// Replaces each article whose substitute internal code is set and differs from its own
        /// with the substitute article, at the same index, and records the original on the
        /// substitute. The list length never changes.
        /// </summary>
        public static void ModificaListaXSostituenti(IAmbiente ambiente, ref List<Articolo> listaArticoli)
        {
            if (listaArticoli == null || !listaArticoli.Any())
                return;

            // Captures each position so the order is kept. The query is deferred and is enumerated
            // again by Any and by GroupBy.
            var articoliConSostituto = listaArticoli.Select((articolo, index) => new { articolo, index })
                       .Where(i => Utility.IsCodiceValorizzato(i.articolo.CodiceArticoloInternoSostitutivo)
                        && i.articolo.CodiceInterno != i.articolo.CodiceArticoloInternoSostitutivo);

            //Aggiungo Gli indici mantenedo l'ordinamento
            if (articoliConSostituto.Any())
            {
                // Keeps only the first article for each substitute code. If the articles at
                // indexes 1 and 4 both name substitute "X", only index 1 is replaced and index 4
                // keeps its original article.
                var listaArticoliDaCercare = articoliConSostituto
                                .GroupBy(x => x.articolo.CodiceArticoloInternoSostitutivo)
                                .Select(g => g.First()).ToList();

                var listaCodiciInterni = listaArticoliDaCercare.Select(x => x.articolo.CodiceArticoloInternoSostitutivo).ToList();
                // Fetches all substitutes at once by internal code, without the limit check and
                // without channel handling.
                var listaArticoliSostituti = GetListaArticoliDaDatabase(ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = listaCodiciInterni },
                    true, false, null, null, null);

                var listaArticoliNew = new List<ArticoloConIndex>();
                foreach (var item in listaArticoliDaCercare)
                {
                    // A substitute that is not found leaves the original article in its place.
                    var articoloSostituto = listaArticoliSostituti.FirstOrDefault(x => x.CodiceInterno == item.articolo.CodiceArticoloInternoSostitutivo);
                    if (articoloSostituto != null)
                    {
                        var articoloRidotto = new ArticoloRidotto
                        {
                            CodiceInterno = item.articolo.CodiceInterno,
                            Codice = item.articolo.Codice,
                            Descrizione = item.articolo.Descrizione
                        };
                        // Stores a reduced copy of the original (internal code, code and
                        // description) on the fetched substitute object.
                        articoloSostituto.ArticoloSostituitoOriginale = articoloRidotto;
                        listaArticoliNew.Add(new ArticoloConIndex(articoloSostituto, item.index));
                    }
                }

                // Assignment happens only after all lookups, so the indexes captured from the
                // original list still point at the right slots.
                foreach (var articoloConIndex in listaArticoliNew)
                {
                    listaArticoli[articoloConIndex.Index] = articoloConIndex.Art;
                }
            }
        }
        #endregion
    }
}

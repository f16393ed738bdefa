/*
 * Collapses or expands variant-related articles in a search result and loads accessory rows for an
 * article. ModificaListaXPadriVarianti rewrites the caller's list through its ref parameter. In
 * grouped mode, variant children are folded into their parent, and a parent with a single child is
 * swapped for that child. In ungrouped mode, each parent is expanded into its children.
 * GetListaArticoloXCatalogo loads articles by internal code, then runs the substitute pass before
 * the variant pass. GetListaAccessoriXArticolo loads an article's accessories and turns them into
 * numbered order rows.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneArticolo
    {
        /// <summary>
        /// Replaces listaArticoli with a new deduplicated list sorted by Score. The list stays
        /// unchanged when it is null or empty, or when there are no variant articles to handle.
        /// </summary>
        public static void ModificaListaXPadriVarianti(IAmbiente ambiente, ref List<Articolo> listaArticoli, Boolean isAbilitataRicercaRaggruppata)
        {
            if (listaArticoli == null || !listaArticoli.Any())
            {
                return;
            }

            if (isAbilitataRicercaRaggruppata)
            {
                // listaFigli holds variant children, which are collapsed toward their parent.
                // listaFigliSingoli holds parents that have exactly one child, which are replaced
                // by that child.
                var listaFigli = listaArticoli.Where(i => i.IsArticoloFiglioVarianti()).ToList();
                var listaFigliSingoli = listaArticoli.Where(i => i.IsArticoloPadreVarianti() && i.NumeroArticoliFigli == 1).ToList();

                if (listaFigli.Any() || listaFigliSingoli.Any())
                {
                    // Working map keyed by CodiceInterno, keeping the first article for each
                    // duplicated code. Each replacement is made on this map, and the final list is
                    // built from its values.
                    var hasSostituti = listaArticoli.GroupBy(i => i.CodiceInterno).Select(g => new { codiceInterno = g.Key, articolo = g.First() }).ToDictionary(i => i.codiceInterno, i => i.articolo);

                    if (listaFigli.Any())
                    {
                        // Loads every distinct parent code in one query, so parents missing from
                        // the current result can still stand in for their children.
                        List<string> listaCodiciRferimenti = listaFigli.Select(x => x.CodiceRiferimentoXVarianti).Distinct().ToList();
                        List<Articolo> ListaArticoloRiferimentiVarianti = GetListaArticoliDaDatabase(ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = listaCodiciRferimenti }, true, false);
                        var hasListaRiferimentiVarianti = ListaArticoloRiferimentiVarianti.GroupBy(i => i.CodiceInterno).Select(g => new { codiceInterno = g.Key, articolo = g.First() }).ToDictionary(i => i.codiceInterno, i => i.articolo);

                        foreach (var item in listaFigli)
                        {
                            // If the parent is already in the result, it takes the higher score
                            // and the child is dropped. For example, a parent at 5 and a child at
                            // 8 leave only the parent, now at 8.
                            if (hasSostituti.ContainsKey(item.CodiceRiferimentoXVarianti))
                            {
                                var articoloRiferimento = hasSostituti[item.CodiceRiferimentoXVarianti];
                                articoloRiferimento.Score = Math.Max(articoloRiferimento.Score, item.Score);
                                hasSostituti.Remove(item.CodiceInterno);
                            }
                            else
                            {
                                if (hasListaRiferimentiVarianti.TryGetValue(item.CodiceRiferimentoXVarianti, out Articolo articoloRiferimento))
                                {
                                    // A parent not in the result replaces the child only when its
                                    // child count is not 1. It is flagged as a substitute, takes
                                    // the child's score and is stored under the child's key, so
                                    // the child's entry is overwritten.
                                    if (articoloRiferimento.NumeroArticoliFigli != 1)
                                    {
                                        articoloRiferimento.IsSostituenteVarianti = true;
                                        articoloRiferimento.Score = item.Score;
                                        hasSostituti[item.CodiceInterno] = articoloRiferimento;
                                    }
                                }
                            }
                        }
                    }

                    if (listaFigliSingoli.Any())
                    {
                        // Pairs each single-child parent code with the first child code the DAL
                        // returns for it. A parent with no children gets a null value.
                        List<KeyValuePair<string, string>> listaRiferimenti = listaFigliSingoli.Select(i => new KeyValuePair<string, string>(i.CodiceInterno, ambiente.ArticoloDAL.GetListaCodiciVariantiFigliFromCodicePadre(i.CodiceInterno).FirstOrDefault())).ToList();
                        List<Articolo> listaArticoloFigli = GetListaArticoliDaDatabase(ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = listaRiferimenti.Select(i => i.Value).ToList() }, true, false);
                        // Joins these pairs to the loaded child articles and keeps one child per
                        // parent code. Parents whose child was not found drop out of the join and
                        // stay as they are.
                        var dictionaryArticoloFigli = listaRiferimenti.Join(listaArticoloFigli, coppiaCodici => coppiaCodici.Value, articolo => articolo.CodiceInterno, (x, y) => new { codicePadre = x.Key, articoloFiglio = y }).GroupBy(i => i.codicePadre).Select(g => g.First()).ToDictionary(i => i.codicePadre, i => i.articoloFiglio);

                        foreach (var item in listaFigliSingoli)
                        {
                            if (dictionaryArticoloFigli.TryGetValue(item.CodiceInterno, out Articolo articoloSottostante))
                            {
                                articoloSottostante.Score = item.Score;
                                // The child takes the parent's score and overwrites the parent's
                                // entry, so the parent leaves the result.
                                hasSostituti[item.CodiceInterno] = articoloSottostante;
                            }
                        }
                    }

                    // Several keys can point to the same article, as when a parent stands in for
                    // more than one child, so the values are regrouped by CodiceInterno. They are
                    // sorted by Score descending, then by CodiceRiferimentoXVarianti, then by
                    // Codice.
                    listaArticoli = hasSostituti.Values.Select(i => i).GroupBy(i => i.CodiceInterno).Select(i => i.First()).OrderByDescending(i => i.Score).ThenBy(i => i.CodiceRiferimentoXVarianti).ThenBy(i => i.Codice).ToList();
                }
            }
            else
            {
                var listaPadriVarianti = listaArticoli.Where(i => i.IsArticoloPadreVarianti()).ToList();

                if (listaPadriVarianti.Any())
                {
                    var hasListaArticoli = listaArticoli.GroupBy(i => i.CodiceInterno).Select(g => new { codiceInterno = g.Key, articolo = g.First() }).ToDictionary(i => i.codiceInterno, i => i.articolo);
                    // Collects the distinct child codes of all parents, loads them in one query,
                    // and groups the children by their parent code for lookup.
                    var listaFigli = listaPadriVarianti.SelectMany(x => ambiente.ArticoloDAL.GetListaCodiciVariantiFigliFromCodicePadre(x.CodiceInterno)).Distinct().ToList();
                    var ListaArticoliFigli = GetListaArticoliDaDatabase(ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = listaFigli }, true, false);
                    var hasListaArticoliFigli = ListaArticoliFigli.GroupBy(i => i.CodiceRiferimentoXVarianti).Select(g => new { codicePadre = g.Key, articoli = g.ToList() }).ToDictionary(i => i.codicePadre, i => i.articoli);

                    foreach (var item in listaPadriVarianti)
                    {
                        if (hasListaArticoliFigli.TryGetValue(item.CodiceInterno, out List<Articolo> listaArticoliFigli))
                        {
                            foreach (var figlio in listaArticoliFigli)
                            {
                                // A child already in the result keeps the higher of its own score
                                // and its parent's. A child not yet present is added with the
                                // parent's score.
                                if (hasListaArticoli.ContainsKey(figlio.CodiceInterno))
                                {
                                    var articoloSostituito = hasListaArticoli[figlio.CodiceInterno];
                                    articoloSostituito.Score = Math.Max(item.Score, articoloSostituito.Score);
                                }
                                else
                                {
                                    figlio.Score = item.Score;
                                    hasListaArticoli.Add(figlio.CodiceInterno, figlio);
                                }
                            }

                            // The parent is removed only when children were found for it.
                            // Otherwise it stays in the list.
                            hasListaArticoli.Remove(item.CodiceInterno);
                        }
                    }

                    // Same deduplication and ordering as the grouped branch: Score descending,
                    // then CodiceRiferimentoXVarianti, then Codice.
                    listaArticoli = hasListaArticoli.Values.Select(i => i).GroupBy(i => i.CodiceInterno).Select(i => i.First()).OrderByDescending(i => i.Score).ThenBy(i => i.CodiceRiferimentoXVarianti).ThenBy(i => i.Codice).ToList();
                }
            }
        }

        public static List<Articolo> GetListaArticoloXCatalogo(IAmbiente ambiente, List<String> codiciInterni,Boolean isAbilitataRicercaRaggruppata)
        {
            List<Articolo> listaArticoliTemp = GetListaArticoliDaDatabase(ambiente, new ParametriXRicercaArticolo() { ListaCodiciInterniArticolo = codiciInterni }, true, false);
            // The substitute pass runs before the variant pass, so the variant pass works on the
            // list the substitute pass produced.
            ModificaListaXSostituenti(ambiente, ref listaArticoliTemp);
            ModificaListaXPadriVarianti(ambiente, ref listaArticoliTemp, isAbilitataRicercaRaggruppata);

            return listaArticoliTemp;
        }

        public static List<RigaOrdine> GetListaAccessoriXArticolo(IAmbiente Ambiente, String CodiceInternoArticolo, TestataOrdine pTestata = null)
        {
            var listaRigheRiferimenti = new List<RigaOrdine>();
            // Fetches the accessory links for the article. Each link carries the referenced
            // article in ArtRiferito, which holds at least its CodiceInterno.
            var listaArticoliFigliRif = Ambiente.ArticoloDAL.GetListaArticoliFromAccessoriXArticolo(CodiceInternoArticolo, String.Empty);
            var listaCodInterni = listaArticoliFigliRif.Select(x => x.ArtRiferito.CodiceInterno).ToList <String>();
            // The main article's own code is added so that it is loaded in the same query as its
            // accessories.
            listaCodInterni.Add(CodiceInternoArticolo);
            var listaFullArt = Ambiente.ArticoloDAL.GetListaArticolo(false,
                null, null, null, null, null,
                null, null, null, null, null,
                null, null, null, null, null,
                null, null, null, null, null,
                null, null, null, null, null,
                null, null, null, null, null,
                null,
                null, listaCodInterni, null, null,
                null, null, null, null, false, null, null,
                true, false, false, null, null, null);
            // Full record of the main article. It is null if the query did not return it, and is
            // then set as ArtDiRieferimento on every link.
            var artFull = listaFullArt.Where(x => x.CodiceInterno == CodiceInternoArticolo).FirstOrDefault();

            foreach (var artRif in listaArticoliFigliRif)
            {
                artRif.ArtDiRieferimento = artFull;
                // Replaces the link's referenced article with the fully loaded record. Links whose
                // record was not returned end up with a null ArtRiferito and produce no row.
                artRif.ArtRiferito = listaFullArt.Where(x => x.CodiceInterno == artRif.ArtRiferito.CodiceInterno).FirstOrDefault();
                if (artRif.ArtRiferito != null)
                {
                    var n = new RigaOrdine();
                    n.art = artRif.ArtRiferito;
                    // Each row is numbered by its position among the rows already added, so the
                    // numbers run 0, 1, 2 without gaps even when links are skipped.
                    n.idOrdPerVisualizzazione = listaRigheRiferimenti.Count();
                    listaRigheRiferimenti.Add(n);
                }
            }

            return listaRigheRiferimenti;
        }

    }
}

/*
 * Searches articles by code prefix, by a contained term and by a code suffix, and reloads full
 * article records for a list of articles already found, keeping the caller's order. Both paths end
 * in GetListaArticoli, which fills one fixed argument list for GetListaArticolo, so only the
 * prefix, the contained term, the internal-code list and the insertable flag ever change. The
 * suffix test and the extended search filters run in memory on the list the query returns, each
 * one narrowing it further.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Login.BraneLio.Entity;

namespace Login.BraneLio.DAL.SQLite
{
    public partial class ArticoloDAL
    {
        /// <summary>
        /// "Contiene" looks in the code or in the description; a return order also finds articles that cannot be ordered.
        /// The extended search filters (column of the article record, value it contains) are applied to the result.
        /// </summary>
        public List<Articolo> GetArticoliChe(string inizia, string contiene, string finisce, bool isOrdineDiReso = false)
        {
            // The same term goes into two argument slots; a blank or whitespace term sends null to
            // both, so no contains criterion is applied.
            ParametroRicercaStringa contieneCodice = string.IsNullOrWhiteSpace(contiene) ? null : new ParametroRicercaStringa(contiene, TipoRicercaStringa.Contiene);
            ParametroRicercaStringa contieneDescrizione = string.IsNullOrWhiteSpace(contiene) ? null : new ParametroRicercaStringa(contiene, TipoRicercaStringa.Contiene);
            // A blank prefix is sent as null. The last argument is null for a return order and
            // true otherwise, so a normal search keeps only articles that can be ordered.
            List<Articolo> articoli = GetListaArticoli(string.IsNullOrWhiteSpace(inizia) ? null : new ParametroRicercaStringa(inizia, TipoRicercaStringa.IniziaCon),
                contieneCodice, contieneDescrizione, null, isOrdineDiReso ? (bool?)null : true);
            // The suffix test ignores case and drops articles with a null code: finisce "x" keeps
            // "ABX" and "abx" but not "XAB".
            if (!string.IsNullOrWhiteSpace(finisce))
                articoli = articoli.Where(a => a.Codice != null && a.Codice.EndsWith(finisce, StringComparison.OrdinalIgnoreCase)).ToList();
            // A null holder or null list means no extra filtering. Each filter narrows what the
            // previous one left, so an article must match every filter.
            foreach (ExtendedSearchProperty filtro in Ambiente.ParametriExtendedSearch?.ExtendedSearchResultsProps ?? new List<ExtendedSearchProperty>())
            {
                // A column matches the first Articolo property whose PropertyWrapper name equals
                // NomeColonna. An unknown column or an empty value skips that filter rather than
                // emptying the list.
                PropertyInfo proprieta = typeof(Articolo).GetProperties().FirstOrDefault(p => p.GetCustomAttribute<PropertyWrapper>()?.Name == filtro.NomeColonna);
                // A null property value becomes an empty string, which never contains the
                // non-empty value, so such articles are dropped.
                if (proprieta != null && !string.IsNullOrEmpty(filtro.Valore))
                    articoli = articoli.Where(a => Convert.ToString(proprieta.GetValue(a))?.IndexOf(filtro.Valore, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            }
            return articoli;
        }

        public List<Articolo> GetArticoliFromBarcode(List<Articolo> articoli)
        {
            return GetArticoliCompleti(articoli);
        }

        public List<Articolo> GetArticoliByStrutturaProprietaEsteseFacette(List<Articolo> articoli)
        {
            return GetArticoliCompleti(articoli);
        }

        private List<Articolo> GetArticoliCompleti(List<Articolo> articoli)
        {
            // Null input is treated as an empty list, and an empty list returns at once without
            // running a query.
            List<string> codiciInterni = (articoli ?? new List<Articolo>()).Select(a => a.CodiceInterno).ToList();
            if (!codiciInterni.Any())
                return new List<Articolo>();
            // Sorting by position in codiciInterni restores the input order: codes [C, A] return
            // C's record before A's. With duplicate codes, the first position counts.
            return GetListaArticoli(null, null, null, codiciInterni, null).OrderBy(a => codiciInterni.IndexOf(a.CodiceInterno)).ToList();
        }

        private List<Articolo> GetListaArticoli(ParametroRicercaStringa codice, ParametroRicercaStringa codiceOR, ParametroRicercaStringa descrizioneOR, List<string> codiciInterni, bool? isArticoliInseribiliInOrdine)
        {
            return GetListaArticolo(true,
                codice, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
                codiceOR, null, null, null, null, null, descrizioneOR, null, null, null, null, null, null, null, null,
                null, codiciInterni, null, null,
                null, null, null, null, false, null, null,
                isArticoliInseribiliInOrdine, false, false, null, null, null);
        }
    }
}

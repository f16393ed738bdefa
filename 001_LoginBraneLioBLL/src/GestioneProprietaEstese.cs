/*
 * Builds the display text of an article's extended properties from two lazily filled static
 * caches, each loaded under its own lock and reloaded when its public refresh flag is set.
 * GetListProprietaEsteseArticolo gathers the article's properties from the first cache, which is
 * keyed by entity code. It then fills clones of the GUI fields that the second cache holds for the
 * article's kind (variant parent, variant child or normal), keeping only fields that got a value.
 * When the related parameter is on, it appends a packaging and category line.
 * GetProprietaEsteseArticolo flattens those pairs into newline-separated text with markup tags
 * removed.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Login.BraneLio.BLL
{
    public class GestioneProprietaEstese
    {
        /// <summary>
        /// Each cache has its own lock, so loading one never waits on a load of the other.
        /// </summary>
        private static readonly object _firstLockCache = new object();
        private static readonly object _secondLockCache = new object();

        private static Dictionary<string, List<DataPropertyBase>> _cacheExtendedProperty;
        /// <summary>
        /// Setting this to true makes the next LoadCacheExtendedProperty call rebuild the cache;
        /// the load resets it to false.
        /// </summary>
        public static bool DoRefreshCacheExtendedProperty;


        private static Dictionary<TipoCellaVisualizzazione, List<FieldGUI>> _cacheTipoCellaVisualizzazione;
        /// <summary>
        /// Setting this to true makes the next LoadCacheTipoCellaVisualizzazione call rebuild the
        /// cache; the load resets it to false.
        /// </summary>
        public static bool DoRefreshCacheTipoCellaVisualizzazione;


        public static void LoadCacheExtendedProperty(IAmbiente ambiente)
        {
            lock (_firstLockCache)
            {
                if (_cacheExtendedProperty == null || DoRefreshCacheExtendedProperty)
                {
                    // The flag is cleared before the query runs, so if the query throws, the old
                    // cache is kept until the flag is set again; a null cache is retried on the
                    // next call.
                    DoRefreshCacheExtendedProperty = false;
                    // Properties are grouped by EntityCode, and each group is sorted by Sorting,
                    // so a lookup by article code returns that article's properties already in
                    // order.
                    _cacheExtendedProperty = ambiente.SupervisorDAL.GetExtendedDataPropertiesBase("APP",
                                                                                                    "product",
                                                                                                    ambiente.UtenteCorrente.userCulture,
                                                                                                    "RicercaArticoli")
                                                                                        .GroupBy(x => x.EntityCode)
                                                                                        .ToDictionary(x => x.Key,
                                                                                                        x => x.OrderBy(y => y.Sorting).ToList());
                }
            }
        }

        public static void LoadCacheTipoCellaVisualizzazione(IAmbiente ambiente)
        {
            lock (_secondLockCache)
            {
                if (_cacheTipoCellaVisualizzazione == null || DoRefreshCacheTipoCellaVisualizzazione)
                {
                    DoRefreshCacheTipoCellaVisualizzazione = false;

                    //Svuoto la cache precedente se esiste
                    _cacheTipoCellaVisualizzazione?.Clear(); // equivalent to _cacheTipoCellaVisualizzazione.Clear(); only if _cacheTipoCellaVisualizzazione != null

                    // A new dictionary is built and filled with one entry per enum value, so after
                    // a successful load, lookups for any of the three kinds find a list.
                    _cacheTipoCellaVisualizzazione = new Dictionary<TipoCellaVisualizzazione, List<FieldGUI>>();

                    foreach (TipoCellaVisualizzazione tipoCellaVisualizzazione in Enum.GetValues(typeof(TipoCellaVisualizzazione)))
                    {
                        // The enum member's name, for example "Art_Padre", is the key passed to
                        // GetFieldsOfGUI, so renaming a member changes which fields are loaded.
                        List<FieldGUI> fieldGUIs = GestioneUtility.GetFieldsOfGUI(ambiente, tipoCellaVisualizzazione.ToString());
                        _cacheTipoCellaVisualizzazione.Add(tipoCellaVisualizzazione, fieldGUIs);
                    }

                }
            }
        }


        private static TipoCellaVisualizzazione GetTipoCellaVisualizzazioneFromArticolo(Articolo articolo)
        {
            TipoCellaVisualizzazione tipoCellaVisualizzazione;

            // The parent check comes first, so an article that passes both variant checks is
            // treated as Art_Padre.
            if (articolo.IsArticoloPadreVarianti())
                tipoCellaVisualizzazione = TipoCellaVisualizzazione.Art_Padre;
            else if (articolo.IsArticoloFiglioVarianti())
                tipoCellaVisualizzazione = TipoCellaVisualizzazione.Art_Figlio;
            else
                tipoCellaVisualizzazione = TipoCellaVisualizzazione.Art_Normale;

            return tipoCellaVisualizzazione;
        }


        public static string GetProprietaEsteseArticolo(IAmbiente ambiente, Articolo articolo,
                                                        bool isLoadPropertyArticoloAssociato, bool isLoadInfoImballo)
        {
            List<CoppiaStringhe> listProprietaEstese = GetListProprietaEsteseArticolo(ambiente,
                                                                                    articolo,
                                                                                    isLoadPropertyArticoloAssociato,
                                                                                    isLoadInfoImballo);


            string proprietaEstese = string.Empty;
            foreach (CoppiaStringhe propEstese in listProprietaEstese)
            {
                // The lazy pattern removes each tag on its own; for example, "<b>Rosso</b>" and
                // "XL" give "Rosso\nXL". An empty value leaves the text empty, so the next value
                // gets no leading newline.
                proprietaEstese += !string.IsNullOrEmpty(proprietaEstese) ? "\n" + Regex.Replace(propEstese.Valore2, "<.*?>", string.Empty) : Regex.Replace(propEstese.Valore2, "<.*?>", string.Empty);
            }

            return proprietaEstese;
        }

        public static List<CoppiaStringhe> GetListProprietaEsteseArticolo(IAmbiente ambiente, Articolo articolo,
                                                                            bool isLoadPropertyArticoloAssociato = true, bool isLoadInfoImballo = true)
        {
            List<CoppiaStringhe> listCoppiaStringhe = new List<CoppiaStringhe>();

            // When extended properties are disabled, the result is a single pair with the article
            // description instead of the cached fields.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneProprietaEstese)
            {
                List<DataPropertyBase> listDataPropertyBase = GetDataPropertiesFromCodiceInternoArticolo(ambiente, articolo.CodiceInterno);

                // A variant child's own properties come first and its parent's follow, so fields
                // without an entity filter take the child's value when both have the same
                // property.
                if (isLoadPropertyArticoloAssociato && articolo.IsArticoloFiglioVarianti())
                {
                    //Carico le proprietà anche del padre
                    listDataPropertyBase = listDataPropertyBase
                                            .Concat(GetDataPropertiesFromCodiceInternoArticolo(ambiente, articolo.CodiceRiferimentoXVarianti))
                                            .ToList();
                }

                TipoCellaVisualizzazione tipoCellaVisualizzazione = GetTipoCellaVisualizzazioneFromArticolo(articolo);

                // Only fields that received a value survive; they are ordered by IdRiga and turned
                // into Label/Value pairs.
                listCoppiaStringhe = GetDataPropertiesFromTipoCellaVisualizzazione(ambiente, articolo, tipoCellaVisualizzazione, listDataPropertyBase)
                                        .OrderBy(i => i.IdRiga)
                                        .Select(i => new CoppiaStringhe(i.Label, i.Value))
                                        .ToList();
            }
            else
            {
                CoppiaStringhe descrizioneProdotto = new CoppiaStringhe("Gestionale", articolo.Descrizione);
                listCoppiaStringhe.Add(descrizioneProdotto);
            }

            if (isLoadInfoImballo)
            {
                // Variant parents never get the packaging line, even when isLoadInfoImballo is
                // true.
                if (GestioneParametri.IsAbilitataVisualizzazioneCategoriaArticolo(Ambiente.ambienteCorrente) &&
                    !articolo.IsArticoloPadreVarianti())
                {
                    string infoImballi = string.Empty;
                    List<ImballiXArticolo> listImballi = Ambiente.ambienteCorrente.ArticoloDAL.GetListaImballiArticoloNonPrezzati(articolo);
                    if (listImballi != null && listImballi.Any())
                    {
                        // At most the first three packagings are used, prefixed by position. For
                        // example, quantities 6, 24, 144 and 500 give "MV 6  /  CF 24  /  IM 144
                        // /  ", and the fourth is ignored.
                        foreach (ImballiXArticolo iman in listImballi.Take(3))
                        {
                            if (listImballi.IndexOf(iman) == 0)
                                infoImballi += string.Format("MV {0}  /  ", iman.QtaXImballo);
                            else if (listImballi.IndexOf(iman) == 1)
                                infoImballi += string.Format("CF {0}  /  ", iman.QtaXImballo);
                            else if (listImballi.IndexOf(iman) == 2)
                                infoImballi += string.Format("IM {0}  /  ", iman.QtaXImballo);
                        }
                    }

                    bool isVisualizzaSoloArticoliPremiati = GestioneParametri.IsVisualizzaSoloArticoliPremiati(Ambiente.ambienteCorrente);
                    string codiceFilterPremiati = GestioneParametri.CodiceCategoriaStatisticaArticoliPremiati(Ambiente.ambienteCorrente);
                    // In premiated-only mode, the category is shown only when it equals the
                    // premiated code. Otherwise a matching code is shown in parentheses, such as "
                    // (P1)", and any other code as " Categoria X".
                    if (isVisualizzaSoloArticoliPremiati)
                    {
                        if (articolo.CodiceCategoriaStatistica == codiceFilterPremiati)
                            infoImballi += "  (" + articolo.CodiceCategoriaStatistica + ")";
                    }
                    else
                    {
                        infoImballi += articolo.CodiceCategoriaStatistica == codiceFilterPremiati ? "  (" + articolo.CodiceCategoriaStatistica + ")"
                                                                                                   : " Categoria " + articolo.CodiceCategoriaStatistica;
                    }

                    // The "Imballi" pair is added even when no packaging or category text was
                    // produced, with an empty value in that case.
                    CoppiaStringhe imballi = new CoppiaStringhe("Imballi", infoImballi);
                    listCoppiaStringhe.Add(imballi);
                }
            }

            return listCoppiaStringhe;
        }

        public static List<DataPropertyBase> GetDataPropertiesFromCodiceInternoArticolo(IAmbiente ambiente, string codiceInterno)
        {
            LoadCacheExtendedProperty(ambiente);

            List<DataPropertyBase> listDataPropertyBase = null;
            // An unknown code or a null cache leaves the out value null, and the caller then gets
            // a new empty list, never null.
            _cacheExtendedProperty?.TryGetValue(codiceInterno, out listDataPropertyBase);

            return listDataPropertyBase ?? new List<DataPropertyBase>();
        }

        /// <summary>
        /// Funzione utilizzata per cercare la prima proprietà estesa corrispondente alla label del field
        /// </summary>
        private static List<FieldGUI> GetDataPropertiesFromTipoCellaVisualizzazione(IAmbiente ambiente,
                                                                                    Articolo articolo,
                                                                                    TipoCellaVisualizzazione tipoCellaVisualizzazione,
                                                                                    List<DataPropertyBase> listDataPropertyBase)
        {
            List<FieldGUI> listDataPropertyBaseGestionali = new List<FieldGUI>();

            LoadCacheTipoCellaVisualizzazione(ambiente);

            List<FieldGUI> listaFieldGUI = null;
            // A null cache counts as a miss, so the method returns an empty list instead of
            // throwing.
            if (_cacheTipoCellaVisualizzazione?.TryGetValue(tipoCellaVisualizzazione, out listaFieldGUI) ?? false)
            {
                foreach (FieldGUI item in listaFieldGUI)
                {
                    // The cached field is cloned so that setting Value never changes the shared
                    // cache entry used by later calls.
                    FieldGUI newItem = item.Clone() as FieldGUI;
                    string value;
                    // Parent-variant fields match only properties whose entity is the parent code,
                    // child-variant fields match only the article's own code, and other fields
                    // take the first property with the same label, from either entity.
                    if (item.Tipo == TipoCampoGui.ProprietaEstesaArticoloPadreVarianti)
                    {
                        DataPropertyBase prop = listDataPropertyBase?.FirstOrDefault(i => i.Property == item.Label
                                                                                        && i.EntityCode == articolo.CodiceRiferimentoXVarianti);
                        value = prop?.StringValue;
                    }
                    else if (item.Tipo == TipoCampoGui.ProprietaEstesaArticoloFiglioVarianti)
                    {
                        DataPropertyBase prop = listDataPropertyBase?.FirstOrDefault(i => i.Property == item.Label
                                                                                        && i.EntityCode == articolo.CodiceInterno);
                        value = prop?.StringValue;
                    }
                    else
                    {
                        DataPropertyBase prop = listDataPropertyBase?.FirstOrDefault(i => i.Property == item.Label);
                        value = prop?.StringValue;
                    }

                    // Fields whose property is missing or has an empty value are left out of the
                    // result.
                    if (!string.IsNullOrEmpty(value))
                    {
                        newItem.Value = value;

                        listDataPropertyBaseGestionali.Add(newItem);
                    }
                }
            }

            return listDataPropertyBaseGestionali;
        }

        /// <summary>
        /// The member names are used as lookup keys for GetFieldsOfGUI, and the members are chosen
        /// by GetTipoCellaVisualizzazioneFromArticolo.
        /// </summary>
        private enum TipoCellaVisualizzazione
        {
            Art_Padre,
            Art_Figlio,
            Art_Normale
        }
    }
}

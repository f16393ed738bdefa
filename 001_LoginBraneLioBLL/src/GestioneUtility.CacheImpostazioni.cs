/*
 * Builds a populated entity from a flat list of FieldGUI name/value pairs through reflection, and
 * reads and writes user settings kept as string dictionaries in a cache under fixed record names.
 * GetEntityFromGenericData sorts the fields into plain properties, indexed array elements and
 * dotted sub-entity paths. It fills the first two kinds directly and recurses once for each
 * sub-entity, with that sub-entity's prefix removed. Most save methods fetch a record's whole
 * dictionary, add or replace one key and store the whole dictionary again, while the period
 * records are replaced by a one-entry dictionary. Some getters fall back to a hard-coded default
 * table without storing it, while others write their defaults into the cache on the first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Interface;
using Login.BraneLio.Entity;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Login.BraneLio.Cerved.Entity;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Login.BraneLio.BLL {
    public partial class GestioneUtility {
        #region Generico
        /// <summary>
        /// Creates an instance of tpEntity and fills it from IdField paths such as "Sconto",
        /// "Codici[2]" or "Cliente.Indirizzo.Cap", turning each Value into the property's type with
        /// ParseObjectStringByPropertyType. Array fields are handled first, then plain fields, then
        /// sub-entities, so a sub-entity assignment overwrites a plain field of the same name. For
        /// example, fields "Cliente" and "Cliente.Nome" both set Cliente, and the recursive result
        /// is assigned last.
        /// </summary>
        public static object GetEntityFromGenericData(object oPadre, Type tpEntity, List<FieldGUI> lf, bool IsRiferimentoCampoOrIdField) 
        {
            /// BLOCCO INVERTI
            List<FieldGUI> lstfTemp = null;
            // When the flag is set, the lookup uses each field's RiferimentoCampo instead of its
            // IdField. The swap is done on the objects returned by Clone, not on the objects in
            // lf.
            if (IsRiferimentoCampoOrIdField)
            {
                lstfTemp = new List<FieldGUI>();
                foreach (FieldGUI Field in lf)
                {
                    lstfTemp.Add(Field.Clone() as FieldGUI);
                }
                foreach (FieldGUI Field in lstfTemp)
                {
                    string sTemp = Field.IdField;
                    Field.IdField = Field.RiferimentoCampo;
                    Field.RiferimentoCampo = sTemp;
                }
            }
            else
            {
                // Here the caller's FieldGUI objects are used as they are. The prefix trimming
                // further down therefore rewrites their IdField in place. For example, after the
                // call a field "Cliente.Nome" reads "Nome".
                lstfTemp = lf;
            }
            // Needs a type that Activator can build without arguments; otherwise this throws and
            // no fields are applied.
            object oRetValue = Activator.CreateInstance(tpEntity);
            // rexXArray matches a trailing index such as "[3]" in "Codici[3]". rexIndiciArray
            // matches the first run of digits anywhere in the IdField, and that run is read as the
            // element index.
            Regex rexXArray = new Regex(@"\[[0-9]+\]$");
            Regex rexIndiciArray = new Regex(@"[0-9]+");
            // Groups dotted fields by their first segment, with any trailing index in it replaced
            // by "[]". For example, "Cliente.Nome" and "Cliente.Cap" form the group "Cliente", and
            // each group later becomes one recursive call.
            var LSottoEntita = lstfTemp.Where(x => x.IdField.Contains(".")).GroupBy(x => { return rexXArray.Replace(x.IdField.Split('.')[0], "[]"); }).Select(g => new { NomeSottoEntita = g.Key, ListaElementi = g.ToList() }).ToList();
            // The test includes the dot, so with a group "Cli" a top-level field "Cliente" stays
            // in this list and is set.
            List<FieldGUI> lPrimoLivello = lstfTemp.Where(x => (!LSottoEntita.Any(y => x.IdField.StartsWith(y.NomeSottoEntita + ".")))).ToList();
            // From the first-level fields, those ending in an index are grouped by the bare name.
            // For example, "Codici[0]" and "Codici[4]" form the group "Codici".
            var lpa = lPrimoLivello.Where(x => rexXArray.IsMatch(x.IdField)).GroupBy(x => { return rexXArray.Replace(x.IdField, string.Empty); }).Select(g => new { NomeArray = g.Key, ListaElementi = g.ToList() }).ToList();
            List<FieldGUI> lRiferiteAdArray = lPrimoLivello.Where(x => rexXArray.IsMatch(x.IdField)).ToList();
            // Removes the indexed fields from the plain list by IdField, so the scalar loop never
            // looks up a name such as "Codici[0]".
            lPrimoLivello = lPrimoLivello.Where(x => !lRiferiteAdArray.Any(y => y.IdField == x.IdField)).ToList();
            foreach (var oArray in lpa)
            {
                Array oArrayTarget = null;
                // GetDeclaredProperty returns null for an unknown or inherited name. In that case
                // the type stays null and the array group is skipped.
                var PropInfoTemp = GetPropertyInfoClever(tpEntity, oArray.NomeArray);
                Type tpArrayTemp = PropInfoTemp != null ? PropInfoTemp.PropertyType : null;
                // Only properties whose type is a CLR array are filled, so a group that maps to a
                // List or to a non-collection property is skipped.
                if (tpArrayTemp != null && tpArrayTemp.IsArray)
                {
                    Type tpProp = tpArrayTemp.GetElementType();
                    // Reads the array the constructor may already have allocated. If one exists it
                    // is reused at its current length, and an index past its end makes SetValue
                    // throw, which skips only that element.
                    oArrayTarget = (Array)PropInfoTemp.GetValue(oRetValue, null);
                    if (oArrayTarget == null)
                    {
                        // Sizes a new array as the highest index plus one. For example, indices 0
                        // and 4 give a length of 5, and slots 1 to 3 keep the element type's
                        // default. An index too long for Int32 makes Convert.ToInt32 throw here,
                        // outside the try.
                        int iTemp = oArray.ListaElementi.Select(y => { return Convert.ToInt32((rexIndiciArray.Match(y.IdField)).Value); }).Max();
                        try
                        {
                            // If the element type cannot be used to create an array, the whole
                            // group is skipped through continue on the outer loop.
                            oArrayTarget = Array.CreateInstance(tpProp, iTemp + 1);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                    if (oArrayTarget != null && tpProp != null)
                    {
                        foreach (FieldGUI oField in oArray.ListaElementi)
                        {
                            // Any failure on a single element, such as a parse error or a type
                            // mismatch, skips only that element.
                            try
                            {
                                int iIndice = Convert.ToInt32((rexIndiciArray.Match(oField.IdField)).Value);
                                object oValore = ParseObjectStringByPropertyType(tpProp, oField.Value);
                                // A null parse result leaves the slot at its default instead of
                                // writing null into it.
                                if (oValore != null) oArrayTarget.SetValue(oValore, iIndice);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                        // The array is written back even when some of its elements failed.
                        PropInfoTemp.SetValue(oRetValue, oArrayTarget, null);
                    }
                }
            }
            // Plain fields are matched to a declared property by their exact IdField. An unknown
            // name, or a value that parses to null, leaves the property as the constructor set it.
            foreach (FieldGUI oField in lPrimoLivello)
            {
                var PropInfoTemp = GetPropertyInfoClever(tpEntity, oField.IdField);
                object oValoreTemp = null;
                if (PropInfoTemp != null)
                {
                    oValoreTemp = ParseObjectStringByPropertyType(PropInfoTemp.PropertyType, oField.Value);
                }
                // PropInfoTemp cannot be null here, because oValoreTemp is only non-null when the
                // property was found.
                if (oValoreTemp != null) PropInfoTemp.SetValue(oRetValue, oValoreTemp, null);
            }

            foreach (var oSottoEntita in LSottoEntita)
            {
                string sNomeSottoEntita = oSottoEntita.NomeSottoEntita;
                var PropInfoTemp = GetPropertyInfoClever(tpEntity, sNomeSottoEntita);
                // A group with no matching declared property is dropped along with all its dotted
                // fields.
                if (PropInfoTemp == null) continue;
                Type tpTemp = PropInfoTemp.PropertyType;
                // The length plus one also removes the dot. For example, the group "Cliente" turns
                // "Cliente.Indirizzo.Cap" into "Indirizzo.Cap", which the recursive call groups
                // again under "Indirizzo".
                int iLunghNomeEntita = (sNomeSottoEntita.Length + 1);
                foreach (FieldGUI oField in oSottoEntita.ListaElementi)
                {
                    oField.IdField = oField.IdField.Remove(0, iLunghNomeEntita);
                }
                // Recurses with false so the fields are not swapped a second time. A new instance
                // of the property type is created, replacing any instance the constructor had set.
                object oTemp = GetEntityFromGenericData(oRetValue, tpTemp, oSottoEntita.ListaElementi, false);
                PropInfoTemp.SetValue(oRetValue, oTemp, null);
            }
            return oRetValue;
        }

        /// <summary>
        /// Matching is case-sensitive and looks only at properties declared on tp itself.
        /// </summary>
        public static PropertyInfo GetPropertyInfoClever(Type tp, string nome)
        {
            return tp.GetTypeInfo().GetDeclaredProperty(nome);
        }
        #endregion

        #region Impostazioni Stampa Listini
        /// <summary>
        /// Looks up the stored value first and then the default table. If the code is missing from
        /// both, TryGetValue leaves null, not the initial empty string. For example,
        /// "IsStampaResiduoPDFOrdine" not yet saved returns "0".
        /// </summary>
        public static string GetTipoFromCodice_PDFListino(IAmbiente ambiente, string codice)
        {
            string sRetValue = string.Empty;
            if (!GetCacheImpostazioniStampaPDFListino(ambiente).TryGetValue(codice, out sRetValue))
            {
                var lstDefault = GetImpostazioniPDFListinoDefault();
                lstDefault.TryGetValue(codice, out sRetValue);
            }
            return sRetValue;
        }

        /// <summary>
        /// Because the whole dictionary is written back, it holds only values that were saved
        /// explicitly, never the defaults.
        /// </summary>
        public static void SaveCacheStampaPDFListino(IAmbiente ambiente, string codice, string valore)
        {
            Dictionary<string, string> lista = GetCacheImpostazioniStampaPDFListino(ambiente);
            if (!lista.ContainsKey(codice)) lista.Add(codice, valore); else lista[codice] = valore;
            InsertOrUpdateCache(ambiente, "ImpostazioniStampaPDFListino", lista);
        }

        /// <summary>
        /// When the permanent record is absent, an empty dictionary is returned and nothing is
        /// written to the cache.
        /// </summary>
        public static Dictionary<string, string> GetCacheImpostazioniStampaPDFListino(IAmbiente ambiente)
        {
            Dictionary<string, string> listRetValue = null;
            if (RecordMyCache.IsValorizato(GetRecordCache(ambiente, "ImpostazioniStampaPDFListino", TipoRecordCache.Permanente)))
            {
                listRetValue = GetCache(ambiente, "ImpostazioniStampaPDFListino");
            }
            else
            {
                listRetValue = new Dictionary<string, string>();
            }
            return listRetValue;
        }

        /// <summary>
        /// Builds a new dictionary on every call, so changes a caller makes to it do not affect
        /// later calls.
        /// </summary>
        public static Dictionary<string, string> GetImpostazioniPDFListinoDefault()
        {
            Dictionary<string, string> retValue = new Dictionary<string, string>();
            retValue.Add("IsVisualizzaPDFOffertaConFoto", "0");
            retValue.Add("IsVisualizzaSoloNettoPDFOfferta", "1");
            retValue.Add("IsVisualizzaBarcodePDFOfferta", "1");
            retValue.Add("IsVisualizzaPDFOrdineConFoto", "1");
            retValue.Add("IsVisualizzaSoloNettoPDFOrdine", "0");
            retValue.Add("IsVisualizzaBarcodePDFOrdine", "1");
            retValue.Add("IsStampaResiduoPDFOrdine", "0");
            retValue.Add("IsStampaConsegnatoPDFOrdine", "1");
            retValue.Add("IsStampaSaldatoPDFOrdine", "1");
            retValue.Add("IsStampaEvadibilePDFOrdine", "1");
            return retValue;
        }
        #endregion

        #region Impostazioni Ordine
        /// <summary>
        /// Same pattern as the PDF settings: an absent record gives an empty dictionary, and
        /// defaults are applied only by GetTipoFromCodice_ImpostazioniOrdine.
        /// </summary>
        public static Dictionary<string, string> GetCacheImpostazioniOrdine(IAmbiente ambiente)
        {
            Dictionary<string, string> listRetValue = null;
            if (RecordMyCache.IsValorizato(GetRecordCache(ambiente, "ImpostazioniInserimentoOrdine", TipoRecordCache.Permanente)))
            {
                listRetValue = GetCache(ambiente, "ImpostazioniInserimentoOrdine");
            }
            else
            {
                listRetValue = new Dictionary<string, string>();
            }
            return listRetValue;
        }

        public static void SaveCacheImpostazioniOrdine(IAmbiente ambiente, string codice, string valore)
        {
            Dictionary<string, string> lista = GetCacheImpostazioniOrdine(ambiente);
            if (!lista.ContainsKey(codice)) lista.Add(codice, valore); else lista[codice] = valore;
            InsertOrUpdateCache(ambiente, "ImpostazioniInserimentoOrdine", lista);
        }

        /// <summary>
        /// The values are "0"/"1" flags, except NumeroRigheXCarrellino, which holds a count as
        /// text.
        /// </summary>
        public static Dictionary<string, string> GetImpostazioniOrdineDefault()
        {
            Dictionary<string, string> retValue = new Dictionary<string, string>();
            retValue.Add("IsAbilitataRicercaVeloceConFiltroTreCampi", "0");
            retValue.Add("IsActiveTastieraNumericaFiltroIniziaVeloce", "0");
            retValue.Add("IsActiveTastieraAlfanumericaFiltroIniziaVeloce", "1");
            retValue.Add("IsActiveTastieraNumericaFiltroContieneVeloce", "0");
            retValue.Add("IsActiveTastieraAlfanumericaFiltroContieneVeloce", "1");
            retValue.Add("IsAbilitataRicercaIndicizzataConFiltroTreCampi", "0");
            retValue.Add("IsActiveTastieraNumericaFiltroIniziaIndicizzata", "0");
            retValue.Add("IsActiveTastieraAlfanumericaFiltroIniziaIndicizzata", "1");
            retValue.Add("IsActiveTastieraNumericaFiltroContieneIndicizzata", "0");
            retValue.Add("IsActiveTastieraAlfanumericaFiltroContieneIndicizzata", "1");
            retValue.Add("AbilitataPuliziaAggiunta", "1");
            retValue.Add("AbilitataRicercaOrdiniCliente", "1");
            retValue.Add("IsActiveOrdinamentoPesato", "1");
            retValue.Add("IsActiveRicercaSinonimi", "0");
            retValue.Add("IsVisualizzaUnitaDiPrezzo", "0");
            retValue.Add("IsVisualizzaPrezzoLordoXUnitaPrezzo", "1");
            retValue.Add("IsVisualizzaPrezzoNettoXUnitaPrezzo", "1");
            retValue.Add("AbilitatoImballoMinimo", "0");
            retValue.Add("AbilitatoAggiuntaAutomatica", "0");
            retValue.Add("IsActiveRicercaCodiceXContiene", "1");
            // These two entries depend on the static Ambiente.ambienteCorrente, not on an
            // IAmbiente argument, and are always opposite. When hierarchical Lucene search is
            // enabled, XTipologia is "0" and XGruppo is "1".
            retValue.Add("IsActiveRicercaLucentiXTipologia", Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica ? "0" : "1");
            retValue.Add("IsActiveRicercaLucentiXGruppo", Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataRicercaLuceneGerarchica ? "1" : "0");
            retValue.Add("IsActiveRicercaLucentiXCT", "1");
            retValue.Add("IsActiveRicercaLucentiXBarcode", "1");
            retValue.Add("IsActiveRicercaLucentiXCodiceFornitore", "1");
            retValue.Add("IsActiveRicercaLucentiXDescrizione", "1");
            retValue.Add("IsActiveRicercaLucentiXDescrizioniAggiuntive", "1");
            retValue.Add("IsActiveRicercaLucentiXTitleFrontend", "1");
            retValue.Add("IsActiveRicercaLucentiXShortDescription", "1");
            retValue.Add("IsActiveRicercaLucentiXLongDescription", "1");
            retValue.Add("IsActiveRicercaLucentiXSynonymous", "1");
            retValue.Add("IsActiveRicercaLucentiXModel", "1");
            retValue.Add("IsActiveRicercaLucentiXBrand", "1");
            retValue.Add("IsVisibleArticoliNonAssociati", "1");
            retValue.Add("IsVisibleCodiceLungo", "0");
            retValue.Add("AbilitatoPromo", "0");
            retValue.Add("AggiuntaAutomaticaPromo", "0");
            retValue.Add("NumeroRigheXCarrellino", "10");
            retValue.Add("IsActiveListingConPadriVarianti", "1");
            retValue.Add("IsActiveRicercaAlternativa", "1");
            return retValue;
        }

        /// <summary>
        /// Rebuilds the full default table on every cache miss, and returns null when the code is
        /// in neither dictionary.
        /// </summary>
        public static string GetTipoFromCodice_ImpostazioniOrdine(IAmbiente ambiente, string codice)
        {
            string sRetValue = string.Empty;
            if (!GetCacheImpostazioniOrdine(ambiente).TryGetValue(codice, out sRetValue))
            {
                GetImpostazioniOrdineDefault().TryGetValue(codice, out sRetValue);
            }
            return sRetValue;
        }
        #endregion

        #region Impostazioni Cataloghi
        /// <summary>
        /// On the first read the two defaults are written to the cache, so later reads and saves
        /// start from them. There is no separate default table for this record.
        /// </summary>
        public static Dictionary<string,string> GetCacheImpostazioniCataloghi(IAmbiente ambiente)
        {
            Dictionary<string, string> listRetValue = null;
            if (!RecordMyCache.IsValorizato(GetRecordCache(ambiente, "ImpostazioniCataloghi", TipoRecordCache.Permanente)))
            {
                listRetValue = new Dictionary<string, string>();
                listRetValue.Add("DoppioTapLink", "S");
                listRetValue.Add("ColoreLink", "Red");
                InsertOrUpdateCache(ambiente, "ImpostazioniCataloghi", listRetValue);
            }
            else
            {
                listRetValue = GetCache(ambiente, "ImpostazioniCataloghi");
            }
            return listRetValue;
        }

        public static void SaveCacheImpostazioniCataloghi(IAmbiente ambiente, string codice, string valore)
        {
            Dictionary<string, string> lista = GetCacheImpostazioniCataloghi(ambiente);
            if(!lista.ContainsKey(codice)) lista.Add(codice, valore); else lista[codice] = valore;
            InsertOrUpdateCache(ambiente, "ImpostazioniCataloghi", lista);
        }

        /// <summary>
        /// A code that is not stored returns null, because TryGetValue replaces the initial empty
        /// string.
        /// </summary>
        public static string GetTipoFromCodice_ImpostazioniCataloghi(IAmbiente ambiente, string codice)
        {
            string sRetValue = string.Empty;
            GetCacheImpostazioniCataloghi(ambiente).TryGetValue(codice, out sRetValue);
            return sRetValue;
        }
        #endregion

        #region Pannello Taglia/Colore
        /// <summary>
        /// Seeds and stores three "0" flags on the first read, following the same pattern as the
        /// catalogue settings.
        /// </summary>
        public static Dictionary<string, string> GetCachePannelloTagliaColore(IAmbiente ambiente)
        {
            Dictionary<string, string> listRetValue = null;
            if (!RecordMyCache.IsValorizato(GetRecordCache(ambiente, "CachePannelloTagliaColore", TipoRecordCache.Permanente)))
            {
                listRetValue = new Dictionary<string, string>();
                listRetValue.Add("IsActiveListino", "0");
                listRetValue.Add("IsActiveSconti", "0");
                listRetValue.Add("IsActiveDisponibilita", "0");
                InsertOrUpdateCache(ambiente, "CachePannelloTagliaColore", listRetValue);
            }
            else
            {
                listRetValue = GetCache(ambiente, "CachePannelloTagliaColore");
            }
            return listRetValue;
        }

        public static void SaveCachePannelloTagliaColore(IAmbiente ambiente, string codice, string valore)
        {
            Dictionary<string, string> lista = GetCachePannelloTagliaColore(ambiente);
            if (!lista.ContainsKey(codice)) lista.Add(codice, valore); else lista[codice] = valore;
            InsertOrUpdateCache(ambiente, "CachePannelloTagliaColore", lista);
        }

        public static string GetTipoFromCodice_PannelloTagliaColore(IAmbiente ambiente, string codice)
        {
            string sRetValue = string.Empty;
            GetCachePannelloTagliaColore(ambiente).TryGetValue(codice, out sRetValue);
            return sRetValue;
        }
        #endregion

        #region Tipo Ricerca Articoli Preferito
        /// <summary>
        /// Maps a UI field name to the stored article search type; "RicercaLucene" corresponds to
        /// SuperVeloce. Any other name returns false.
        /// </summary>
        public static bool IsTipoRicercaArticoloPreferito(IAmbiente ambiente, string field)
        {
            TipoRicercaArticolo TipoRicercaCorrente = GetCache_TipoRicercaArticoliDefault(ambiente);
            switch (field)
            {
                case "RicercaVeloce":
                    return TipoRicercaCorrente == TipoRicercaArticolo.Veloce;
                case "RicercaAvanzata":
                    return TipoRicercaCorrente == TipoRicercaArticolo.Avanzata;

                case "Catalogo":
                    return TipoRicercaCorrente == TipoRicercaArticolo.Catalogo;

                case "RicercaLucene":
                    return TipoRicercaCorrente == TipoRicercaArticolo.SuperVeloce;
            }
            return false;
        }

        /// <summary>
        /// An unknown field name saves nothing, so the stored preference stays unchanged.
        /// </summary>
        public static void SaveTipoRicercaArticoloPreferito(IAmbiente ambiente, string field)
        {
            switch (field)
            {
                case "RicercaVeloce":
                    SetCache_TipoRicercaArticoliDefault(ambiente, TipoRicercaArticolo.Veloce);
                    break;
                case "RicercaAvanzata":
                    SetCache_TipoRicercaArticoliDefault(ambiente, TipoRicercaArticolo.Avanzata);
                    break;
                case "Catalogo":
                    SetCache_TipoRicercaArticoliDefault(ambiente, TipoRicercaArticolo.Catalogo);
                    break;
                case "RicercaLucene":
                    SetCache_TipoRicercaArticoliDefault(ambiente, TipoRicercaArticolo.SuperVeloce);
                    break;
            }
        }
        #endregion

        #region Ricerca Estesa Articoli
        /// <summary>
        /// Criteria and keyboard choices share one dictionary, told apart by the "criterio_" and
        /// "tastiera_" key prefixes. A missing key returns null.
        /// </summary>
        public static string GetCriterioFromField_RicercaEstesaArticolo(IAmbiente ambiente, string idField)
        {
            string sRetValue = string.Empty;
            GetCacheRicecaEstesaArticolo(ambiente).TryGetValue("criterio_" + idField, out sRetValue);
            return sRetValue;
        }

        /// <summary>
        /// Compares with the enum names using ordinal equality. Anything else, including null or
        /// "inizia" in lower case, becomes Contiene.
        /// </summary>
        public static TipoRicercaStringa GetCriterioFromString_RicercaEstesaArticolo(string codiceCriterio)
        {
            if (codiceCriterio == TipoRicercaStringa.Uguale.ToString()) return TipoRicercaStringa.Uguale;
            else if (codiceCriterio == TipoRicercaStringa.Inizia.ToString()) return TipoRicercaStringa.Inizia;
            else if (codiceCriterio == TipoRicercaStringa.Contiene.ToString()) return TipoRicercaStringa.Contiene;
            else if (codiceCriterio == TipoRicercaStringa.Multimpla.ToString()) return TipoRicercaStringa.Multimpla;
            else
                return TipoRicercaStringa.Contiene;
        }

        public static string GetTastieraFromField_RicercaEstesaArticolo(IAmbiente ambiente, string idField)
        {
            string sRetValue = string.Empty;
            GetCacheRicecaEstesaArticolo(ambiente).TryGetValue("tastiera_" + idField, out sRetValue);
            return sRetValue;
        }

        /// <summary>
        /// Any value other than the exact name Numerica, including null, gives Alfanumerica.
        /// </summary>
        public static TipoTastiera GetTastieraFromString_RicercaEstesaArticolo(string codiceTastiera)
        {
            if (codiceTastiera == TipoTastiera.Numerica.ToString()) return TipoTastiera.Numerica;
            else return TipoTastiera.Alfanumerica;
        }

        /// <summary>
        /// Both keys for the field are updated in one save. For example, idField "Codice" writes
        /// "criterio_Codice" and "tastiera_Codice".
        /// </summary>
        public static void SaveCambioTipoTastieraOrCriterioXRicercaArticolo(IAmbiente ambiente, string idField, TipoRicercaStringa tipoCriterio, TipoTastiera tipoTastiera)
        {
            Dictionary<string, string> lista = GetCacheRicecaEstesaArticolo(ambiente);
            string sChiave = "criterio_" + idField;
            if (!lista.ContainsKey(sChiave)) lista.Add(sChiave, tipoCriterio.ToString()); else lista[sChiave] = tipoCriterio.ToString();
            sChiave = "tastiera_" + idField;
            if (!lista.ContainsKey(sChiave)) lista.Add(sChiave, tipoTastiera.ToString()); else lista[sChiave] = tipoTastiera.ToString();
            SaveCacheRicecaEstesaArticolo(ambiente, lista);
        }
        #endregion

        #region Ultimi Ordini Clienti
        /// <summary>
        /// Seeds and stores the pair "6" / "Ultimo semestre" on the first read. Returns the first
        /// stored pair as a CoppiaValori, or null if the stored dictionary is empty.
        /// </summary>
        public static CoppiaValori GetCache_TipoPeriodoUltimiOrdini(IAmbiente ambiente)
        {
            Dictionary<string, string> dict = null;
            if (!RecordMyCache.IsValorizato(GetRecordCache(ambiente, "CacheTipoPeriodoUltimiOrdini", TipoRecordCache.Permanente)))
            {
                dict = new Dictionary<string, string>() { { "6", "Ultimo semestre" }};
                InsertOrUpdateCache(ambiente, "CacheTipoPeriodoUltimiOrdini", dict);
            }
            else
            {
                dict = GetCache(ambiente, "CacheTipoPeriodoUltimiOrdini");
            }

            return dict.Select(i => new CoppiaValori(i.Key, i.Value)).FirstOrDefault();
        }

        /// <summary>
        /// Replaces the whole record with a one-entry dictionary, so the getter always finds a
        /// single pair. A null Codice makes the Dictionary initializer throw.
        /// </summary>
        public static void SaveCache_TipoPeriodoUltimiOrdini(IAmbiente ambiente, CoppiaValori coppiaValori)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>() { { coppiaValori.Codice, coppiaValori.Descrizione } };
            InsertOrUpdateCache(ambiente, "CacheTipoPeriodoUltimiOrdini", dict);
        }
        #endregion

        #region Ultimo Saldato
        /// <summary>
        /// Same seed-and-read pattern as the last-orders period, kept under its own record name so
        /// the two periods are stored separately.
        /// </summary>
        public static CoppiaValori GetCache_TipoPeriodoUltimoSaldato(IAmbiente ambiente)
        {
            Dictionary<string, string> dict = null;
            if (!RecordMyCache.IsValorizato(GetRecordCache(ambiente, "CacheTipoPeriodoUltimoSaldato", TipoRecordCache.Permanente)))
            {
                dict = new Dictionary<string,string>() { { "6", "Ultimo semestre" } };
                InsertOrUpdateCache(ambiente, "CacheTipoPeriodoUltimoSaldato", dict);
            }
            else
            {
                dict = GetCache(ambiente, "CacheTipoPeriodoUltimoSaldato");
            }

            return dict.Select(i => new CoppiaValori(i.Key, i.Value)).FirstOrDefault();
        }

        public static void SaveCache_TipoPeriodoUltimoSaldato(IAmbiente ambiente, CoppiaValori coppiaValori)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>() { { coppiaValori.Codice, coppiaValori.Descrizione } };
            InsertOrUpdateCache(ambiente, "CacheTipoPeriodoUltimoSaldato", dict);
        }
        #endregion
        
        #region Tipo Ricerca Clienti Preferito
        /// <summary>
        /// Only two client search types exist; any other field name returns false.
        /// </summary>
        public static bool IsTipoRicercaClientePreferito(IAmbiente ambiente, string field)
        {
            TipoRicercaCliente TipoRicercaCorrente = GetCache_TipoRicercaClientiDefault(ambiente);
            switch (field)
            {
                case "RicercaVeloce":
                    return TipoRicercaCorrente == TipoRicercaCliente.Veloce;
                case "RicercaAvanzata":
                    return TipoRicercaCorrente == TipoRicercaCliente.Avanzata;
            }
            return false;
        }

        /// <summary>
        /// An unknown field name saves nothing.
        /// </summary>
        public static void SaveTipoRicercaClientePreferito(IAmbiente ambiente, string field)
        {
            switch (field)
            {
                case "RicercaVeloce":
                    SetCache_TipoRicercaClientiDefault(ambiente, TipoRicercaCliente.Veloce);
                    break;
                case "RicercaAvanzata":
                    SetCache_TipoRicercaClientiDefault(ambiente, TipoRicercaCliente.Avanzata);
                    break;
            }
        }
        #endregion

        #region Ricerca Estesa Clienti
        /// <summary>
        /// Uses the same "criterio_"/"tastiera_" key scheme as the article search, in the client
        /// dictionary.
        /// </summary>
        public static string GetCriterioFromField_RicercaEstesaCliente(IAmbiente ambiente, string idField)
        {
            string sRetValue = string.Empty;
            GetCacheRicecaEstesaCliente(ambiente).TryGetValue("criterio_" + idField, out sRetValue);
            return sRetValue;
        }

        /// <summary>
        /// Same mapping as the article version: an unmatched or null code falls back to Contiene.
        /// </summary>
        public static TipoRicercaStringa GetCriterioFromString_RicercaEstesaCliente(string codiceCriterio)
        {
            if (codiceCriterio == TipoRicercaStringa.Uguale.ToString()) return TipoRicercaStringa.Uguale;
            else if (codiceCriterio == TipoRicercaStringa.Inizia.ToString()) return TipoRicercaStringa.Inizia;
            else if (codiceCriterio == TipoRicercaStringa.Contiene.ToString()) return TipoRicercaStringa.Contiene;
            else if (codiceCriterio == TipoRicercaStringa.Multimpla.ToString()) return TipoRicercaStringa.Multimpla;
            else
                return TipoRicercaStringa.Contiene;
        }

        public static string GetTastieraFromField_RicercaEstesaCliente(IAmbiente ambiente, string idField)
        {
            string sRetValue = string.Empty;
            GetCacheRicecaEstesaCliente(ambiente).TryGetValue("tastiera_" + idField, out sRetValue);
            return sRetValue;
        }
        #endregion
    }
}

/*
 * Keeps per-environment statistics, home-ordering and dashboard preferences in an application
 * cache, and also syncs the function list and reads sync times. Preferences are stored as string
 * dictionaries through GetRecordCache, GetCache and InsertOrUpdateCache. Each statistics
 * preference uses its own cache key. Its getter writes a default when the record has no value and
 * otherwise reads the stored dictionary, then parses the first key. Its setter overwrites the
 * record with a one-entry dictionary whose key carries the value. The dashboard pair stores one
 * entry per slot, keyed by position, and falls back to a generated 32-slot layout.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneUtility
    {
        #region Preferiti Statistica

        #region StatisticaMarginePeriodo

        /// <summary>
        /// Returns the stored default statistic type for the margin view. The value lives in the
        /// key of the first dictionary entry, not in its value.
        /// </summary>
        public static int GetCache_TipoStatisticaMargineDefault(IAmbiente Ambiente)
        {
            Dictionary<string, string> dicPosizioneSel = null;
            
            // On first use nothing is stored, so the default is written here and is then also the
            // value returned.
            if (!RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoStatisticaMargineDefault", TipoRecordCache.CacheApp)))
            {
                dicPosizioneSel = new Dictionary<string, string>();
                // The returned value comes only from the key "0", so the first call yields 0. The
                // AGENTE name placed in the value is never read back by the getter.
                dicPosizioneSel.Add("0", TipoStatistica.AGENTE.ToString("g"));
                InsertOrUpdateCache(Ambiente, "TipoStatisticaMargineDefault", dicPosizioneSel);
            }
            else
            {
                // If the stored dictionary were empty, FirstOrDefault would give a null Key and
                // int.Parse below would throw ArgumentNullException.
                dicPosizioneSel = GetCache(Ambiente, "TipoStatisticaMargineDefault");
            }

            // Restituisce presente nel DB
            return int.Parse(dicPosizioneSel.FirstOrDefault().Key);
        }

        /// <summary>
        /// Overwrites the whole record with a single entry, for example tipoStatistica 3 gives
        /// {"3": ""}. This is the shape the getter parses.
        /// </summary>
        public static void SetCache_TipoStatisticaMargineDefault(IAmbiente Ambiente, int tipoStatistica)
        {
            // Valorizza la cache 
            Dictionary<string, string> dicPosizioneSel = new Dictionary<string, string>();
            dicPosizioneSel.Add(tipoStatistica.ToString(), string.Empty);
            InsertOrUpdateCache(Ambiente, "TipoStatisticaMargineDefault", dicPosizioneSel);
        }


        /// <summary>
        /// Same read-or-seed pattern as the statistic type getter, but the key holds the integer of
        /// a period enum. The default is SETTIMANA, stored as its numeric value.
        /// </summary>
        public static TipoPeriodoImpostazioniStatistica GetCache_TipoPeriodoImpostazioniStatisticaOrdinatoDefault(IAmbiente Ambiente)
        {
            Dictionary<string, string> dicPosizioneSel = null;

            if (!RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoPeriodoImpostazioniStatisticaOrdinatoDefault", TipoRecordCache.CacheApp)))
            {
                dicPosizioneSel = new Dictionary<string, string>();
                // The enum is cast to int before ToString, so the key is numeric and the cast back
                // in the return line succeeds. Storing the name would make int.Parse throw.
                dicPosizioneSel.Add(((int)TipoPeriodoImpostazioniStatistica.SETTIMANA).ToString(), string.Empty);
                InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaOrdinatoDefault", dicPosizioneSel);
            }
            else
            {
                dicPosizioneSel = GetCache(Ambiente, "TipoPeriodoImpostazioniStatisticaOrdinatoDefault");
            }

            // Restituisce presente nel DB
            return (TipoPeriodoImpostazioniStatistica)int.Parse(dicPosizioneSel.FirstOrDefault().Key);
        }

        /// <summary>
        /// Writes the period as its integer, for example MESE becomes its number as a string with
        /// an empty value. This replaces any previous entry.
        /// </summary>
        public static void SetCache_TipoPeriodoImpostazioniStatisticaOrdinatoDefault(IAmbiente Ambiente, TipoPeriodoImpostazioniStatistica tipoPeriodo)
        {
            // Valorizza la cache 
            Dictionary<string, string> dicPosizioneSel = new Dictionary<string, string>();
            dicPosizioneSel.Add(((int)tipoPeriodo).ToString(), string.Empty);
            InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaOrdinatoDefault", dicPosizioneSel);
        }

        /// <summary>
        /// Maps a UI field code to a period: "0" to OGGI, "1" to SETTIMANA, "2" to MESE. Any other
        /// string, null included, matches no case and leaves the cache unchanged.
        /// </summary>
        public static void SaveTipoPeriodoImpostazioniStaticaPreferitoStatisticaOrdinato(IAmbiente ambiente, string field)
        {
            switch (field)
            {
                case "0":
                    GestioneUtility.SetCache_TipoPeriodoImpostazioniStatisticaOrdinatoDefault(ambiente, TipoPeriodoImpostazioniStatistica.OGGI);
                    break;
                case "1":
                    GestioneUtility.SetCache_TipoPeriodoImpostazioniStatisticaOrdinatoDefault(ambiente, TipoPeriodoImpostazioniStatistica.SETTIMANA);
                    break;
                case "2":
                    GestioneUtility.SetCache_TipoPeriodoImpostazioniStatisticaOrdinatoDefault(ambiente, TipoPeriodoImpostazioniStatistica.MESE);
                    break;
            }
        }

        #endregion

        #region StatisticaOrdinato

        /// <summary>
        /// Same pattern as the margin statistic getter, under its own cache key. A first call seeds
        /// key "0" and returns 0.
        /// </summary>
        public static int GetCache_TipoStatisticaOrdinatoDefault(IAmbiente Ambiente)
        {
            Dictionary<string, string> dicPosizioneSel = null;

            if (!RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoStatisticaOrdinatoDefault", TipoRecordCache.CacheApp)))
            {
                dicPosizioneSel = new Dictionary<string, string>();
                dicPosizioneSel.Add("0", TipoStatistica.AGENTE.ToString("g"));
                InsertOrUpdateCache(Ambiente, "TipoStatisticaOrdinatoDefault", dicPosizioneSel);
            }
            else
            {
                dicPosizioneSel = GetCache(Ambiente, "TipoStatisticaOrdinatoDefault");
            }

            // Restituisce presente nel DB
            return int.Parse(dicPosizioneSel.FirstOrDefault().Key);
        }

        /// <summary>
        /// One-entry overwrite with the statistic number as key, read back by
        /// GetCache_TipoStatisticaOrdinatoDefault.
        /// </summary>
        public static void SetCache_TipoStatisticaOrdinatoDefault(IAmbiente Ambiente, int tipoStatistica)
        {
            // Valorizza la cache 
            Dictionary<string, string> dicPosizioneSel = new Dictionary<string, string>();
            dicPosizioneSel.Add(tipoStatistica.ToString(), string.Empty);
            InsertOrUpdateCache(Ambiente, "TipoStatisticaOrdinatoDefault", dicPosizioneSel);
        }

        /// <summary>
        /// Period default for the residual view: seeded with SETTIMANA's integer when the record is
        /// empty, otherwise parsed from the first stored key.
        /// </summary>
        public static TipoPeriodoImpostazioniStatistica GetCache_TipoPeriodoImpostazioniStatisticaResiduoDefault(IAmbiente Ambiente)
        {
            Dictionary<string, string> dicPosizioneSel = null;

            if (!RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoPeriodoImpostazioniStatisticaResiduoDefault", TipoRecordCache.CacheApp)))
            {
                dicPosizioneSel = new Dictionary<string, string>();
                dicPosizioneSel.Add(((int)TipoPeriodoImpostazioniStatistica.SETTIMANA).ToString(), string.Empty);
                InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaResiduoDefault", dicPosizioneSel);
            }
            else
            {
                dicPosizioneSel = GetCache(Ambiente, "TipoPeriodoImpostazioniStatisticaResiduoDefault");
            }

            // Restituisce presente nel DB
            return (TipoPeriodoImpostazioniStatistica)int.Parse(dicPosizioneSel.FirstOrDefault().Key);
        }

        /// <summary>
        /// Stores the period's integer as the only key, replacing whatever was cached under this
        /// name.
        /// </summary>
        public static void SetCache_TipoPeriodoImpostazioniStatisticaResiduoDefault(IAmbiente Ambiente, TipoPeriodoImpostazioniStatistica tipoPeriodo)
        {
            // Valorizza la cache 
            Dictionary<string, string> dicPosizioneSel = new Dictionary<string, string>();
            dicPosizioneSel.Add(((int)tipoPeriodo).ToString(), string.Empty);
            InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaResiduoDefault", dicPosizioneSel);
        }

        /// <summary>
        /// Same "0"/"1"/"2" mapping as the ordered-period saver, writing the residual-period key.
        /// Unknown codes write nothing.
        /// </summary>
        public static void SaveTipoPeriodoImpostazioniStaticaPreferitoStatisticaResiduo(IAmbiente ambiente, string field)
        {
            switch (field)
            {
                case "0":
                    GestioneUtility.SetCache_TipoPeriodoImpostazioniStatisticaResiduoDefault(ambiente, TipoPeriodoImpostazioniStatistica.OGGI);
                    break;
                case "1":
                    GestioneUtility.SetCache_TipoPeriodoImpostazioniStatisticaResiduoDefault(ambiente, TipoPeriodoImpostazioniStatistica.SETTIMANA);
                    break;
                case "2":
                    GestioneUtility.SetCache_TipoPeriodoImpostazioniStatisticaResiduoDefault(ambiente, TipoPeriodoImpostazioniStatistica.MESE);
                    break;
            }
        }

        #endregion

        #region StatisticaResiduo

        /// <summary>
        /// Read-or-seed getter for the residual statistic type. Only the first key is parsed, and a
        /// first call returns 0.
        /// </summary>
        public static int GetCache_TipoStatisticaResiduoDefault(IAmbiente Ambiente)
        {
            Dictionary<string, string> dicPosizioneSel = null;

            if (!RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoStatisticaResiduoDefault", TipoRecordCache.CacheApp)))
            {
                dicPosizioneSel = new Dictionary<string, string>();
                dicPosizioneSel.Add("0", TipoStatistica.AGENTE.ToString("g"));
                InsertOrUpdateCache(Ambiente, "TipoStatisticaResiduoDefault", dicPosizioneSel);
            }
            else
            {
                dicPosizioneSel = GetCache(Ambiente, "TipoStatisticaResiduoDefault");
            }

            // Restituisce presente nel DB
            return int.Parse(dicPosizioneSel.FirstOrDefault().Key);
        }

        /// <summary>
        /// Overwrites the residual statistic record with {tipoStatistica: ""}.
        /// </summary>
        public static void SetCache_TipoStatisticaResiduoDefault(IAmbiente Ambiente, int tipoStatistica)
        {
            // Valorizza la cache 
            Dictionary<string, string> dicPosizioneSel = new Dictionary<string, string>();
            dicPosizioneSel.Add(tipoStatistica.ToString(), string.Empty);
            InsertOrUpdateCache(Ambiente, "TipoStatisticaResiduoDefault", dicPosizioneSel);
        }

        /// <summary>
        /// Read-or-seed getter for the settled-view period, seeded with SETTIMANA as an integer
        /// key.
        /// </summary>
        public static TipoPeriodoImpostazioniStatistica GetCache_TipoPeriodoImpostazioniStatisticaSaldatoDefault(IAmbiente Ambiente)
        {
            Dictionary<string, string> dicPosizioneSel = null;

            if (!RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoPeriodoImpostazioniStatisticaSaldatoDefault", TipoRecordCache.CacheApp)))
            {
                dicPosizioneSel = new Dictionary<string, string>();
                dicPosizioneSel.Add(((int)TipoPeriodoImpostazioniStatistica.SETTIMANA).ToString(), string.Empty);
                InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaSaldatoDefault", dicPosizioneSel);
            }
            else
            {
                dicPosizioneSel = GetCache(Ambiente, "TipoPeriodoImpostazioniStatisticaSaldatoDefault");
            }

            // Restituisce presente nel DB
            return (TipoPeriodoImpostazioniStatistica)int.Parse(dicPosizioneSel.FirstOrDefault().Key);
        }

        /// <summary>
        /// Stores the settled-view period as its integer key.
        /// </summary>
        public static void SetCache_TipoPeriodoImpostazioniStatisticaSaldatoDefault(IAmbiente Ambiente, TipoPeriodoImpostazioniStatistica tipoPeriodo)
        {
            // Valorizza la cache 
            Dictionary<string, string> dicPosizioneSel = new Dictionary<string, string>();
            dicPosizioneSel.Add(((int)tipoPeriodo).ToString(), string.Empty);
            InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaSaldatoDefault", dicPosizioneSel);
        }

        /// <summary>
        /// Maps "0", "1" and "2" to OGGI, SETTIMANA and MESE for the settled-view period. Other
        /// codes are ignored.
        /// </summary>
        public static void SaveTipoPeriodoImpostazioniStaticaPreferitoStatisticaSaldato(IAmbiente ambiente, string field)
        {
            switch (field)
            {
                case "0":
                    GestioneUtility.SetCache_TipoPeriodoImpostazioniStatisticaSaldatoDefault(ambiente, TipoPeriodoImpostazioniStatistica.OGGI);
                    break;
                case "1":
                    GestioneUtility.SetCache_TipoPeriodoImpostazioniStatisticaSaldatoDefault(ambiente, TipoPeriodoImpostazioniStatistica.SETTIMANA);
                    break;
                case "2":
                    GestioneUtility.SetCache_TipoPeriodoImpostazioniStatisticaSaldatoDefault(ambiente, TipoPeriodoImpostazioniStatistica.MESE);
                    break;
            }
        }

        /// <summary>
        /// Read-or-seed getter for the settled statistic type. It seeds key "0" and returns its
        /// parsed key.
        /// </summary>
        public static int GetCache_TipoStatisticaSaldatoDefault(IAmbiente Ambiente)
        {
            Dictionary<string, string> dicPosizioneSel = null;

            if (!RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoStatisticaSaldatoDefault", TipoRecordCache.CacheApp)))
            {
                dicPosizioneSel = new Dictionary<string, string>();
                dicPosizioneSel.Add("0", TipoStatistica.AGENTE.ToString("g"));
                InsertOrUpdateCache(Ambiente, "TipoStatisticaSaldatoDefault", dicPosizioneSel);
            }
            else
            {
                dicPosizioneSel = GetCache(Ambiente, "TipoStatisticaSaldatoDefault");
            }

            // Restituisce presente nel DB
            return int.Parse(dicPosizioneSel.FirstOrDefault().Key);
        }

        /// <summary>
        /// Overwrites the settled statistic record with a single key holding the number.
        /// </summary>
        public static void SetCache_TipoStatisticaSaldatoDefault(IAmbiente Ambiente, int tipoStatistica)
        {
            // Valorizza la cache 
            Dictionary<string, string> dicPosizioneSel = new Dictionary<string, string>();
            dicPosizioneSel.Add(tipoStatistica.ToString(), string.Empty);
            InsertOrUpdateCache(Ambiente, "TipoStatisticaSaldatoDefault", dicPosizioneSel);
        }

        #endregion

        #region Home

        /// <summary>
        /// Returns the saved button order for a form, or null when nothing is cached, so callers
        /// must handle null. The cache key is "Lista" plus the form id, for example "Home" gives
        /// "ListaHome".
        /// </summary>
        public static Dictionary<string, int> GetListaCacheOrdinamentoCollegamenti(IAmbiente Ambiente, string chiaveIDForm)
        {
            Dictionary<string, int> dicBarra = null;
            string chiaveCacheOrdinamento = "Lista"+chiaveIDForm;
            
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, chiaveCacheOrdinamento, TipoRecordCache.CacheApp)))
            {
                dicBarra = new Dictionary<string, int>();

                foreach (KeyValuePair<string, string> var in GetCache(Ambiente, chiaveCacheOrdinamento))
                {
                    // Each stored value must be an integer string. A non-numeric value makes
                    // int.Parse throw, and no partial result is returned.
                    dicBarra.Add(var.Key, int.Parse(var.Value));
                }
            }

            return dicBarra;
        }

        /// <summary>
        /// Converts each order to a string and replaces the whole cached list for the form, for
        /// example {"btnA": 3} is stored as {"btnA": "3"}. Always returns true.
        /// </summary>
        public static bool SaveListaCacheOrdinamentoPreferiti(IAmbiente Ambiente, Dictionary<string, int> listaCodiciPulsanti, string chiaveIDForm)
        {
            string chiaveCacheOrdinamento = "Lista"+chiaveIDForm;
            Dictionary<string, string> dicOrderInsert = new Dictionary<string, string>();

            foreach (KeyValuePair<string, int> var in listaCodiciPulsanti)
            {
                dicOrderInsert.Add(var.Key, var.Value.ToString());
            }
            
            InsertOrUpdateCache(Ambiente, chiaveCacheOrdinamento, dicOrderInsert);
            return true;
        }

        #endregion

        #region Generic

        /// <summary>
        /// Replaces all records of one cache type with the given list. Deleting first means records
        /// left out of ListaRecord do not survive.
        /// </summary>
        public static void SetListaRecordCache(IAmbiente Ambiente, TipoRecordCache tr, List<RecordMyCache> ListaRecord)
        {
            Ambiente.UtilityDAL.GetListaRecordCache(null, tr);
            // Must run before the inserts, otherwise the records just written for this type would
            // be removed too.
            Ambiente.UtilityDAL.DeleteRecordCache(null, tr);

            foreach (RecordMyCache rm in ListaRecord)
            {
                Ambiente.UtilityDAL.SetRecordCache(rm);
            }
        }

        #endregion

        #region Cruscotto

        /// <summary>
        /// Metodo per la lettura dlla cache
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <returns></returns>
        public static List<CruscottoItem> GetCache_ItemsCruscotto(IAmbiente Ambiente)
        {
            // Istanzio
            List<CruscottoItem> rdcReturn = null;

            // The dashboard layout is cached as entries keyed by slot number, with the item type
            // name as value. When nothing is cached, defaults are returned without being written.
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, TipoImpostazioniCruscotto.ItemsCruscotto.ToString(), TipoRecordCache.CacheApp)))
            {
                // A key that is not an integer or a value that is not an enum name throws inside
                // the query. The catch then replaces the stored layout with the defaults.
                try
                {
                    // Interpreto la cache
                    rdcReturn = (from i in GetCache(Ambiente, TipoImpostazioniCruscotto.ItemsCruscotto.ToString())
                                 select new CruscottoItem((IndicatoriFunzioniItemType)Enum.Parse(typeof(IndicatoriFunzioniItemType), i.Value), int.Parse(i.Key))).ToList();
                }
                catch (Exception) {
                    // Writing the defaults back means the next read parses successfully instead of
                    // failing again.
                    rdcReturn = GetCache_DefaultItemsCruscotto();
                    SetCache_ItemsCruscotto(Ambiente, rdcReturn);
                }
            }
            else
            {
                rdcReturn = GetCache_DefaultItemsCruscotto();
            }

            return rdcReturn;
        }

        /// <summary>
        /// Builds the default layout: nine named items at slots 0–7 and 15, then every remaining
        /// slot from 0 to 31 filled with Vuoto. The result always has 32 items, one per slot.
        /// </summary>
        public static List<CruscottoItem> GetCache_DefaultItemsCruscotto()
        {
            List<CruscottoItem> rl = new List<CruscottoItem>() {
                new CruscottoItem(IndicatoriFunzioniItemType.IncassiVsPagamenti,0), 
                new CruscottoItem(IndicatoriFunzioniItemType.DocumentiEmessi,1), 
                new CruscottoItem(IndicatoriFunzioniItemType.SuogestioniVsListino,2),
                new CruscottoItem(IndicatoriFunzioniItemType.DocumentiTop,3),
                new CruscottoItem(IndicatoriFunzioniItemType.MessaggiStatus,4), 
                new CruscottoItem(IndicatoriFunzioniItemType.VsMesePrecendete,5), 
                new CruscottoItem(IndicatoriFunzioniItemType.MargineLordo,6), 
                new CruscottoItem(IndicatoriFunzioniItemType.Pendenze,7), 
                new CruscottoItem(IndicatoriFunzioniItemType.NotifichePush,15)
            };

            // For example, slots 8–14 and 16–31 have no item here and each receives a Vuoto entry.
            // Slots 0–7 and 15 are skipped.
            for (int i = 0; i < 32; i++) {
                if (!rl.Any(y => y.IdOrdinamento == i)) {
                    rl.Add(new CruscottoItem(IndicatoriFunzioniItemType.Vuoto, i));
                }
            }

            return rl;
        }   

        /// <summary>
        /// Metodo per il salvataggio delle comande preferite nella cache
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="newCollection"></param>
        public static void SetCache_ItemsCruscotto(IAmbiente Ambiente, List<CruscottoItem> newCollection)
        {
            // Salvataggio in cache
            InsertOrUpdateCache(Ambiente, TipoImpostazioniCruscotto.ItemsCruscotto.ToString(), newCollection.ToDictionary(i => i.IdOrdinamento.ToString(), i => i.ItemType.ToString()));
        }

        /// <summary>
        /// Goes through GetCache_ItemsCruscotto, so a missing cache answers from the defaults. An
        /// unreadable cache is reset before the check.
        /// </summary>
        public static bool IsItemCruscottoInCache(IAmbiente ambiente, IndicatoriFunzioniItemType itemType)
        {
            return GetCache_ItemsCruscotto(ambiente).Any(i => i.ItemType == itemType);
        }
        #endregion
        #endregion

        /// <summary>
        /// Aligns the stored functions with ListaFunzioniSH by Codice. Stored functions absent from
        /// the list are deleted, new ones are inserted and matching ones are updated.
        /// </summary>
        public static void SincronizzaFunzioni(IAmbiente Ambiente, List<Funzione> ListaFunzioniSH)
        {

            List<Funzione> ListaFunzioniCliente = Ambiente.UtilityDAL.GetListaFunzioni(null);
            
            // For example, stored {A, B} against a list {B, C} deletes A, inserts C and updates B.
            List<Funzione> ListaFunzioniDaRimuovere = ListaFunzioniCliente.Where(fc => ListaFunzioniSH.Any(fsh=>fsh.Codice==fc.Codice)==false).ToList();
            List<Funzione> ListaFunzioniDaAggiungere = ListaFunzioniSH.Where(fsh => ListaFunzioniCliente.Any(fc => fc.Codice == fsh.Codice) == false).ToList();
            // Updates use the incoming object, so the list's fields replace the stored ones for
            // every shared code.
            List<Funzione> ListaFunzioniDaModificare = ListaFunzioniSH.Where(fsh => ListaFunzioniCliente.Any(fc => fc.Codice == fsh.Codice)).ToList();
        
            foreach(Funzione f in ListaFunzioniDaRimuovere)
            {
                Ambiente.UtilityDAL.DeleteFunzione(f.Codice);
            }

            foreach (Funzione f in ListaFunzioniDaAggiungere)
            {
                Ambiente.UtilityDAL.InsertFunzione(f);
            }

            foreach (Funzione f in ListaFunzioniDaModificare)
            {
                Ambiente.UtilityDAL.UpdateFunzione(f);
            }
            


        }

        #region SINCRONIZZAZIONE
        /// <summary>
        /// Returns the Inizio of the first event the DAL returns for this event type, error flag
        /// and current user, or null when there is none.
        /// </summary>
        public static DateTime? GetUltimaSincronizzazione(IAmbiente Ambiente,TipoEvento TpEvento,bool IsInErrore)
        {
            DateTime? Data = null;
            Sincronizzazione Ev = Ambiente.UtilityDAL.GetListaEventiSincronizzazione(TpEvento, IsInErrore, null, null, null, Ambiente.UtenteCorrente.Codice, null, null, null, null, null, true).FirstOrDefault();
            if (Ev != null)
            {
                Data = Ev.Inizio;
            }

            return Data;
        }

        /// <summary>
        /// Legge l'ultima sicronizzaione valida 
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="TpEvento"></param>
        /// <param name="IsInErrore"></param>
        /// <returns></returns>
        public static DateTime? GetUltimaSincronizzazioneValida(IAmbiente Ambiente, TipoEvento TpEvento, bool IsInErrore)
        {
            // Same query as GetUltimaSincronizzazione, but it also handles a null list before
            // taking the first event's start time.
            List<Sincronizzazione> listaSincronizzazioni = Ambiente.UtilityDAL.GetListaEventiSincronizzazione(TpEvento, IsInErrore, null, null, null, Ambiente.UtenteCorrente.Codice, null, null, null, null, null, true);
            if(listaSincronizzazioni == null || listaSincronizzazioni.Count == 0)
            {
                return null;
            }

            return listaSincronizzazioni.First().Inizio;
        }
        #endregion

        /// <summary>
        /// Restituisce il valore ottengo in base al tipo
        /// </summary>
        /// <param name="tp"></param>
        /// <param name="obj_str"></param>
        /// <returns></returns>
        public static object ParseObjectStringByPropertyType(Type tp,string obj_str)
        {
            // Converts a string to string, int, DateTime? or decimal. Any other type, int?
            // included, returns null. The Parse calls use the current culture and throw on
            // malformed text.
            object ret = null;

            if(tp == typeof(string))
            {
                ret = obj_str;
            }
            else if (tp == typeof(int))
            {
                ret = Int32.Parse(obj_str);
            }
            else if (tp == typeof(DateTime?))
            {
                // A null string stays null for DateTime?. For int and decimal, a null string makes
                // Parse throw.
                ret = obj_str != null ? (DateTime?)DateTime.Parse(obj_str) : null;
            }
            else if (tp == typeof(decimal))
            {
                ret = decimal.Parse(obj_str);
            }

            return ret;
        }

        /// <summary>
        /// Only string inputs are converted through the string overload. Any other object comes
        /// back as its ToString text whatever tp is, for example int 5 with tp int returns "5", and
        /// null returns null.
        /// </summary>
        public static object ParseObjectStringByPropertyType(Type tp, object obj)
        { 
            if(obj != null && (obj.GetType() == typeof(string) || obj.GetType() == typeof(String)))
            {
                return ParseObjectStringByPropertyType(tp, obj.ToString());
            } 

            return (obj==null)?null:obj.ToString();
        }
    }
}

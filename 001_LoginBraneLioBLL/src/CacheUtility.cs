/*
 * Keeps static lists of agents, reduced clients and reduced articles, each loaded from the
 * environment's data layer on first request or when a refresh is asked for. Each getter checks the
 * list before taking a lock and again inside it, so only one caller reloads. Callers always get a
 * new List copy. InitCache clears everything so the next get of each list reloads it.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
	public class CacheUtility
	{
		#region Cache Label

		public static Dictionary<string, string> LabelDictionary = new Dictionary<string, string>();
        public static Dictionary<string, string> LabelDictionaryTemp = new Dictionary<string, string>();
        /// <summary>
        /// Replaces both label dictionaries with new empty ones and nulls the three lists; because
        /// a null list counts as missing, the next call to each getter reloads from the data layer.
        /// </summary>
        public static void InitCache()
		{
			LabelDictionary = new Dictionary<string, string>();
            LabelDictionaryTemp = new Dictionary<string, string>();
            listaCacheClientiRidotti = null;
			listaCacheArticoliRittotti = null;
			listaCacheAgenti = null;


			oLockCacheListaClienti = new object();
			oLockCacheListaArticoli = new object();
			oLockCacheListaAgenti = new object();
		}
		#endregion


		#region ListeInCache
		static List<ClienteRidotto> listaCacheClientiRidotti;
		static List<ArticoloRidotto> listaCacheArticoliRittotti;
		static List<Agente> listaCacheAgenti;

		static object oLockCacheListaClienti;
		static object oLockCacheListaArticoli;
		static object oLockCacheListaAgenti;

		/// <summary>
		/// Reloads when the list is null, empty or doRefresh is true, so a load that returns no
		/// agents is attempted again on every later call.
		/// </summary>
		public static List<Agente> GetAgenteCache(IAmbiente ambiente, bool doRefresh = false)
		{
			if ((listaCacheAgenti == null || listaCacheAgenti.Count == 0) || doRefresh)
			{
				lock (oLockCacheListaClienti)
				{
					if ((listaCacheAgenti == null || listaCacheAgenti.Count == 0) || doRefresh)
					{
						try
						{
							listaCacheAgenti = GestioneSoggetto.GetListaAgentiPiattaXutente(ambiente);
						}
						catch (Exception ex)
						{
							// A failed load keeps whatever was cached before; only a list that was
							// never loaded becomes empty, and the next call tries to fill it
							// again.
							if (listaCacheAgenti == null)
								listaCacheAgenti = new List<Agente>();
						}
					}
					// ToList builds a new list on each call, so callers can add or remove items
					// without changing the cached list.
					return listaCacheAgenti.ToList();
				}
			}
			else
			{
				return listaCacheAgenti.ToList();
			}
		}

		public static List<ClienteRidotto> GetClientiCache(IAmbiente ambiente, bool doRefresh = false)
		{
			if ((listaCacheClientiRidotti == null || listaCacheClientiRidotti.Count == 0) || doRefresh)
			{
				lock (oLockCacheListaClienti)
				{
					if ((listaCacheClientiRidotti == null || listaCacheClientiRidotti.Count == 0) || doRefresh)
					{
						try
						{
							listaCacheClientiRidotti = ambiente.SoggettoDAL.GetAnagraficaClientiRidottiXCache();
						}
						catch (Exception ex)
						{
							// As with agents and articles, a failed load keeps the previously cached
							// clients; an empty list is used only if nothing was loaded before.
							if (listaCacheClientiRidotti == null)
								listaCacheClientiRidotti = new List<ClienteRidotto>();
						}
					}
					return listaCacheClientiRidotti.ToList();
				}
			}
			else
			{
				return listaCacheClientiRidotti.ToList();
			}
		}

		public static List<ArticoloRidotto> GetArticoliCache(IAmbiente ambiente, bool doRefresh = false)
		{
			if ((listaCacheArticoliRittotti == null || listaCacheArticoliRittotti.Count == 0) || doRefresh)
			{
				lock (oLockCacheListaArticoli)
				{
					if ((listaCacheArticoliRittotti == null || listaCacheArticoliRittotti.Count == 0) || doRefresh)
					{
						try
						{
							listaCacheArticoliRittotti = ambiente.ArticoloDAL.GetListaArticoliRidotti();
						}
						catch (Exception ex)
						{
							if (listaCacheArticoliRittotti == null)
								listaCacheArticoliRittotti = new List<ArticoloRidotto>();
						}
					}
					return listaCacheArticoliRittotti.ToList();
				}
			}
			else
			{
				return listaCacheArticoliRittotti.ToList();
			}
		}

		/// <summary>
		/// Looks the record up by IdRec and updates it if found, otherwise inserts it, always
		/// through Ambiente.ambienteCorrente rather than a passed environment.
		/// </summary>
		public static void InsertOrUpdateMyDbInfo(MyDbInfo dbInfo)
		{

			if (Ambiente.ambienteCorrente.UtilityDAL.GetDbInfo(dbInfo.IdRec) != null)
			{
				Ambiente.ambienteCorrente.UtilityDAL.UpdateDbInfo(dbInfo);
			}
			else
			{
				Ambiente.ambienteCorrente.UtilityDAL.InsertDbInfo(dbInfo);
			}
		}

		#endregion

	}
}

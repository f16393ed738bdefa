/*
 * Reads and writes display and search preferences as string-to-string dictionaries stored under
 * fixed record keys through GetRecordCache, GetCache and InsertOrUpdateCache. Most getters follow
 * one pattern. If RecordMyCache.IsValorizato reports the record for their key as unset, they build
 * a default dictionary, pass it to InsertOrUpdateCache under that same key and return it;
 * otherwise they return what GetCache yields for the key. Scalar settings are stored as a
 * one-entry dictionary whose key holds the value and whose value is usually empty, and they are
 * read back from the first entry's key. A getter and its save method must use the identical key
 * literal, or each works on a different record.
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
        #region VisualizzaDisponibilitaSuRiga

        /// <summary>
        /// Reads the current dictionary first, which also seeds the default "SI" entry when no
        /// record exists, so a first call sends two writes to InsertOrUpdateCache. Other entries
        /// already in the dictionary are kept, and only the flag entry is replaced.
        /// </summary>
        public static void SaveCacheVisualizzaDisponibilitaSuRiga(IAmbiente Ambiente, bool isVisualizzaDipsonibilita)
        {
            Dictionary<String, String> dicTranscodifica = GetCacheVisualizzaDisponibilitaSuRigaD(Ambiente);
            // Dictionary.Add throws on an existing key, so the old entry is removed before the new
            // one is added below.
            if (dicTranscodifica.ContainsKey("VisualizzaDisponibilitaSuRiga") == true)
                dicTranscodifica.Remove("VisualizzaDisponibilitaSuRiga");

            // The flag is stored as text: true becomes "SI" and false becomes "NO".
            String valore = null;
            if (isVisualizzaDipsonibilita)
                valore = "SI";
            else
                valore = "NO";

            dicTranscodifica.Add("VisualizzaDisponibilitaSuRiga", valore);
            GestioneUtility.SaveCacheVisualizzaDisponibilitaSuRigaD(Ambiente, dicTranscodifica);
        }
        /// <summary>
        /// Returns the stored dictionary for "VisualizzaDisponibilitaSuRiga". When the record is
        /// unset, it builds a one-entry dictionary with the value "SI", persists it and returns it,
        /// so the flag starts as "SI".
        /// </summary>
        public static Dictionary<String, String> GetCacheVisualizzaDisponibilitaSuRigaD(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica = new Dictionary<string, string>();
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "VisualizzaDisponibilitaSuRiga")) == false)
            {
                dicTranscodifica.Add("VisualizzaDisponibilitaSuRiga", "SI");
                InsertOrUpdateCache(Ambiente, "VisualizzaDisponibilitaSuRiga", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "VisualizzaDisponibilitaSuRiga");

            return dicTranscodifica;
        }
        /// <summary>
        /// Writes the dictionary as given under the key the getter reads. It always returns true,
        /// so the result carries no outcome from InsertOrUpdateCache.
        /// </summary>
        public static bool SaveCacheVisualizzaDisponibilitaSuRigaD(IAmbiente Ambiente, Dictionary<String, String> dic)
        {
            InsertOrUpdateCache(Ambiente, "VisualizzaDisponibilitaSuRiga", dic);
            return true;
        }

        #endregion

        #region Cliente

        /// <summary>
        /// Returns the extended client search settings. When unset, each of eight fields gets a
        /// criterio_ entry of "Inizia" and a tastiera_ entry of "Alfanumerica", sixteen entries in
        /// all, which are persisted before being returned.
        /// </summary>
        public static Dictionary<String, String> GetCacheRicecaEstesaCliente(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicRicercaEstesaCliente;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "RicercaEstesaCliente")) == false)
            {
                dicRicercaEstesaCliente = new Dictionary<string, string>()
                    {   
                        { "criterio_ricercaEstesaCliente", "Inizia"}, { "tastiera_ricercaEstesaCliente","Alfanumerica"},
                        { "criterio_descrizioneCliente", "Inizia"}, { "tastiera_descrizioneCliente","Alfanumerica"},
                        { "criterio_codiceCliente", "Inizia"}, { "tastiera_codiceCliente","Alfanumerica"},
                        { "criterio_partitaIVACliente", "Inizia"}, { "tastiera_partitaIVACliente","Alfanumerica"},
                        { "criterio_codiceFiscaleCliente", "Inizia"}, { "tastiera_codiceFiscaleCliente","Alfanumerica"},
                        { "criterio_indirizzoCliente", "Inizia"}, { "tastiera_indirizzoCliente","Alfanumerica"},
                        { "criterio_cittaCliente", "Inizia"}, { "tastiera_cittaCliente","Alfanumerica"},
                        { "criterio_capCliente", "Inizia"},{ "tastiera_capCliente","Alfanumerica"}
                    };
                InsertOrUpdateCache(Ambiente, "RicercaEstesaCliente", dicRicercaEstesaCliente);
            }
            else
                dicRicercaEstesaCliente = GetCache(Ambiente, "RicercaEstesaCliente");

            return dicRicercaEstesaCliente;
        }
        /// <summary>
        /// Sends the dictionary to InsertOrUpdateCache under "RicercaEstesaCliente", the same key
        /// GetCacheRicecaEstesaCliente reads.
        /// </summary>
        public static bool SaveCacheRicercaEstesaCliente(IAmbiente Ambiente, Dictionary<String, String> dic)
        {
            InsertOrUpdateCache(Ambiente, "RicercaEstesaCliente", dic);
            return true;
        }

        #endregion

        #region Articolo 

        /// <summary>
        /// Follows the client search pattern, but under the key literal "RicecaEstesaArticolo",
        /// which SaveCacheRicecaEstesaArticolo also uses. The defaults are "Contiene" and
        /// "Alfanumerica" for seven fields, plus a default_parametroArticolo entry with an empty
        /// value, fifteen entries in all.
        /// </summary>
        public static Dictionary<String, String> GetCacheRicecaEstesaArticolo(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicRicercaEstesaCliente;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "RicecaEstesaArticolo")) == false)
            {
                dicRicercaEstesaCliente = new Dictionary<string, string>()
                    {   
                        { "criterio_ricercaEstesaArticolo", "Contiene"}, { "tastiera_ricercaEstesaArticolo","Alfanumerica"},
                        { "criterio_descrizioneArticolo", "Contiene"}, { "tastiera_descrizioneArticolo","Alfanumerica"},
                        { "criterio_codiceArticolo", "Contiene"}, { "tastiera_codiceArticolo","Alfanumerica"},
                        { "criterio_codiceArticoloCliente", "Contiene"}, { "tastiera_codiceArticoloCliente","Alfanumerica"},
                        { "criterio_codiceArticoloFornitore", "Contiene"}, { "tastiera_codiceArticoloFornitore","Alfanumerica"},
                        { "criterio_codiceArticoloInterno", "Contiene"}, { "tastiera_codiceArticoloInterno","Alfanumerica"},
                        { "criterio_barcodeArticolo", "Contiene"}, { "tastiera_barcodeArticolo","Alfanumerica"},
                        { "default_parametroArticolo", ""}
                    };
                InsertOrUpdateCache(Ambiente, "RicecaEstesaArticolo", dicRicercaEstesaCliente);
            }
            else
                dicRicercaEstesaCliente = GetCache(Ambiente, "RicecaEstesaArticolo");

            return dicRicercaEstesaCliente;
        }
        public static bool SaveCacheRicecaEstesaArticolo(IAmbiente Ambiente, Dictionary<String, String> dic)
        {
            InsertOrUpdateCache(Ambiente, "RicecaEstesaArticolo", dic);
            return true;
        }

        /// <summary>
        /// Settings for a single article filter field. On first read it seeds two entries:
        /// criterio_FiltroArticolo set to "Contiene" and tastiera_FiltroArticolo set to
        /// "Alfanumerica".
        /// </summary>
        public static Dictionary<String, String> GetCacheFiltroArticolo(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicFiltroArticolo;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "FiltroArticolo")) == false)
            {
                dicFiltroArticolo = new Dictionary<string, string>()
                    {   
                        { "criterio_FiltroArticolo", "Contiene"}, { "tastiera_FiltroArticolo","Alfanumerica"}
                    };
                InsertOrUpdateCache(Ambiente, "FiltroArticolo", dicFiltroArticolo);
            }
            else
                dicFiltroArticolo = GetCache(Ambiente, "FiltroArticolo");

            return dicFiltroArticolo;
        }
        public static bool SaveCacheFiltroArticolo(IAmbiente Ambiente, Dictionary<String, String> dic)
        {
            InsertOrUpdateCache(Ambiente, "FiltroArticolo", dic);
            return true;
        }

        #endregion

        #region Agente

        /// <summary>
        /// Returns a map from agent code to "S" or "N". When no record exists, each agent returned
        /// by SoggettoDAL.GetListaAgenti for Ambiente.UtenteCorrente is marked "S" and the map is
        /// saved, so on first use every listed agent counts as selected.
        /// </summary>
        public static Dictionary<String, String> GetCacheListaAgentiSelezionati(IAmbiente Ambiente)
        {
            RecordMyCache rec = GetRecordCache(Ambiente, "ListaAgentiSelezionati");
            Dictionary<String, String> dicRicercaEstesaListaAgenti = new Dictionary<string, string>();
            if (RecordMyCache.IsValorizato(rec) == false)
            {
                // Agent codes must be distinct here, because Dictionary.Add throws on a repeated
                // key.
                foreach (Agente ag in Ambiente.SoggettoDAL.GetListaAgenti(String.Empty, Ambiente.UtenteCorrente, true, null, null, null, null))
                    dicRicercaEstesaListaAgenti.Add(ag.Codice, "S");

                GestioneUtility.SaveCacheListaAgentiSelezionati(Ambiente, dicRicercaEstesaListaAgenti);
            }
            else
                dicRicercaEstesaListaAgenti = GetCache(Ambiente, "ListaAgentiSelezionati");
            return dicRicercaEstesaListaAgenti;
        }

        public static bool SaveCacheListaAgentiSelezionati(IAmbiente Ambiente, Dictionary<String, String> dic)
        {
            InsertOrUpdateCache(Ambiente, "ListaAgentiSelezionati", dic);
            return true;
        }

        /// <summary>
        /// Returns null when no cached entry is "N", which covers both a map where every agent is
        /// "S" and an empty map. Callers must therefore handle null separately from an empty list.
        /// </summary>
        public static List<Agente> GetListaAgentiSelezionatiCache(IAmbiente Ambiente)
        {
            Dictionary<String, String> cacheAgentiSelezionati = GestioneUtility.GetCacheListaAgentiSelezionati(Ambiente);
            if (cacheAgentiSelezionati.Any(i => i.Value == "N"))
            {
                // Keeps only agents whose code maps to "S". For example, the cache {A1:S, A2:N}
                // yields a list holding only the agent with code A1. An agent returned here but
                // absent from the cache matches no entry and is dropped.
                return GestioneSoggetto.GetListaAgentiPiattaXutente(Ambiente).
                                        Where(x => cacheAgentiSelezionati.Any(y => y.Key == x.Codice && y.Value == "S")).
                                        ToList();
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the whole map from listaAgentiTotale: each agent becomes "S" if
        /// listaAgentiSelezionati contains it and "N" otherwise. Agents that are in the selected
        /// list but not in the total list are not recorded, and duplicate codes in the total list
        /// make Add throw.
        /// </summary>
        public static bool SaveListaAgentiSelezionatiCache(IAmbiente Ambiente, List<Agente> listaAgentiSelezionati, List<Agente> listaAgentiTotale)
        {
            Dictionary<String, String> cacheAgentiSelezionati = new Dictionary<string, string>();
            foreach (Agente ag in listaAgentiTotale)
            {
                String stato = "N";
                // List.Contains matches through Agente's Equals, so the comparison is by reference
                // unless Agente overrides it.
                if (listaAgentiSelezionati.Contains(ag) == true)
                    stato = "S";
                cacheAgentiSelezionati.Add(ag.Codice, stato);
            }

            GestioneUtility.SaveCacheListaAgentiSelezionati(Ambiente, cacheAgentiSelezionati);
            return true;
        }
  
        #endregion

        #region Preferiti - Collegamenti

        /// <summary>
        /// The column count is kept as the key of a one-entry dictionary, seeded as "2" on first
        /// read, so int.Parse returns 2. The stored record must keep at least one entry with a
        /// numeric key, because FirstOrDefault on an empty dictionary yields a null key and
        /// int.Parse then throws.
        /// </summary>
        public static int GetNumeroColonneCollegamentiCache(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "NumeroColonneCollegamenti")) == false)
            {
                dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { "2", String.Empty }
                    };
                InsertOrUpdateCache(Ambiente, "NumeroColonneCollegamenti", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "NumeroColonneCollegamenti");

            return int.Parse(dicTranscodifica.FirstOrDefault().Key);
        }
        /// <summary>
        /// Writes a fresh one-entry dictionary, for example 3 becomes {"3": ""}, so the getter's
        /// FirstOrDefault has only one entry to pick from.
        /// </summary>
        public static bool SaveNumeroColonneCollegamentiCache(IAmbiente Ambiente, int NumeroColonna)
        {
            Dictionary<String, String> dicTranscodifica = new Dictionary<string, string>()
            {   
                { NumeroColonna.ToString(), String.Empty }
            };

            InsertOrUpdateCache(Ambiente, "NumeroColonneCollegamenti", dicTranscodifica);
            return true;
        }

        /// <summary>
        /// Reads the record "isVisualizzaAttivi", which is seeded as "False" on first read.
        /// Boolean.Parse ignores case and accepts the "True" and "False" text that Boolean.ToString
        /// produces in SaveTipoVisualizzazioneCollegamenti.
        /// </summary>
        public static Boolean isVisualizzaCollegamentiSoloAttivi(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "isVisualizzaAttivi")) == false)
            {
                dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { "False", String.Empty }
                    };
                InsertOrUpdateCache(Ambiente, "isVisualizzaAttivi", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "isVisualizzaAttivi");

            return Boolean.Parse(dicTranscodifica.FirstOrDefault().Key);
        }

        public static Boolean SaveTipoVisualizzazioneCollegamenti(IAmbiente Ambiente, Boolean isVisualizza)
        {
            Dictionary<String, String> dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { isVisualizza.ToString(), String.Empty }
                    };
            InsertOrUpdateCache(Ambiente, "isVisualizzaAttivi", dicTranscodifica);
            return true;
        }

        /// <summary>
        /// Chooses the key from two flags, and the client flag wins when both are true. With both
        /// flags false, the key "StringaCheNonDovrebbeCaricareNulla" is looked up. Unlike the other
        /// getters, nothing is seeded here: a missing record gives a new empty dictionary and
        /// nothing is written.
        /// </summary>
        public static Dictionary<String, String> GetListaPreferitiCache(IAmbiente Ambiente, Boolean isPreferitiCliente, Boolean isPreferitiArticolo)
        {
            Dictionary<String, String> dicTranscodifica;

            String chiave = String.Empty;
            if (isPreferitiCliente)
                chiave = "ListaPreferitiCliente";
            else if (isPreferitiArticolo)
                chiave = "ListaPreferitiArticolo";
            else chiave = "StringaCheNonDovrebbeCaricareNulla";

            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, chiave)) == false)
                dicTranscodifica = new Dictionary<string, string>();

            else
                dicTranscodifica = GetCache(Ambiente, chiave);

            return dicTranscodifica;
        }
        /// <summary>
        /// Unlike the flag overload, this delegates to the specific getters, which seed and persist
        /// their defaults on first read. Any other TipoCollegamenti value returns an empty
        /// dictionary without touching the cache.
        /// </summary>
        public static Dictionary<String, String> GetListaPreferitiCache(IAmbiente Ambiente, NodoListaFieldGUI.TipoCollegamenti tipoCollegamenti)
        {
            switch (tipoCollegamenti)
            {
                case NodoListaFieldGUI.TipoCollegamenti.Cliente:
                    return GetListaPreferitiClienteCache(Ambiente);
                case NodoListaFieldGUI.TipoCollegamenti.Articolo:
                    return GetListaPreferitiArticoloCache(Ambiente);
                default:
                    return new Dictionary<string, string>();
            }

            
        }

        /// <summary>
        /// On first read it seeds three client button codes, bDestinazioni, bStatoCliente and
        /// bResiduo, mapped to the strings "1", "2" and "3".
        /// </summary>
        public static Dictionary<String, String> GetListaPreferitiClienteCache(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "ListaPreferitiCliente")) == false)
            {
                dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { "bDestinazioni", "1" },
                        { "bStatoCliente", "2" },
                        { "bResiduo", "3" }
                    };
                InsertOrUpdateCache(Ambiente, "ListaPreferitiCliente", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "ListaPreferitiCliente");

            return dicTranscodifica;
        }
        public static Boolean SaveListaPreferitiClienteCache(IAmbiente Ambiente, Dictionary<String, String> listaCodiciPulsanti)
        {
            InsertOrUpdateCache(Ambiente, "ListaPreferitiCliente", listaCodiciPulsanti);
            return true;
        }

        /// <summary>
        /// On first read it seeds four article button codes mapped to "0" through "3". bResiduo
        /// appears in both the client and article defaults, but the two lists are kept under
        /// separate keys.
        /// </summary>
        public static Dictionary<String, String> GetListaPreferitiArticoloCache(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "ListaPreferitiArticolo")) == false)
            {
                dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { "bSchedaArticolo", "0" },
                        { "bArticoliInArrivo", "1" },
                        { "bUltimoVenduto", "2" },
                        { "bResiduo", "3" }
                    };
                InsertOrUpdateCache(Ambiente, "ListaPreferitiArticolo", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "ListaPreferitiArticolo");

            return dicTranscodifica;
        }
        public static Boolean SaveListaPreferitiArticoloCache(IAmbiente Ambiente, Dictionary<String, String> listaCodiciPulsanti)
        {
            InsertOrUpdateCache(Ambiente, "ListaPreferitiArticolo", listaCodiciPulsanti);
            return true;
        }

        #endregion

        #region Ricerca Articoli

        #region Tipo ricerca articolo

        /// <summary>
        /// Reads the stored search type from "RicercaArticoliDefault", which is seeded as 0 on
        /// first read. A stored SchedaPiatta value is returned as TipoRicercaArticolo.Default, but
        /// the record itself is left unchanged, so the remapping happens on every read.
        /// </summary>
        public static int GetRicercaArticoliDefaultCache(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "RicercaArticoliDefault")) == false)
            {
                dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { "0", String.Empty }
                    };
                InsertOrUpdateCache(Ambiente, "RicercaArticoliDefault", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "RicercaArticoliDefault");

            int tipoRicercaArticoli = int.Parse(dicTranscodifica.FirstOrDefault().Key);
            if (tipoRicercaArticoli == (int)TipoRicercaArticolo.SchedaPiatta)
                tipoRicercaArticoli = (int)TipoRicercaArticolo.Default;
            return tipoRicercaArticoli;
        }
        public static bool SaveRicercaArticoliDefaultCache(IAmbiente Ambiente, int tipoRicercaArticolo)
        {
            Dictionary<String, String> dicTranscodifica = new Dictionary<string, string>()
            {   
                { tipoRicercaArticolo.ToString(), String.Empty }
            };

            InsertOrUpdateCache(Ambiente, "RicercaArticoliDefault", dicTranscodifica);
            return true;
        }

        /// <summary>
        /// Separate from GetRicercaArticoliDefaultCache: this uses the key
        /// "TipoRicercaArticoliDefault", seeds TipoRicercaArticolo.Default and does not remap
        /// SchedaPiatta. The enum is stored as the integer text of its underlying value.
        /// </summary>
        public static TipoRicercaArticolo GetCache_TipoRicercaArticoliDefault(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoRicercaArticoliDefault")) == false)
            {
                dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { ((int)TipoRicercaArticolo.Default).ToString(), String.Empty }
                    };
                InsertOrUpdateCache(Ambiente, "TipoRicercaArticoliDefault", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "TipoRicercaArticoliDefault"); 

            // Casting a parsed int to the enum does not check that a matching member exists, so
            // any stored number comes back without error.
            return (TipoRicercaArticolo)int.Parse(dicTranscodifica.FirstOrDefault().Key);
        }
        public static void SetCache_TipoRicercaArticoliDefault(IAmbiente Ambiente, TipoRicercaArticolo tipoRicerca)
        {
            Dictionary<String, String> dicTranscodifica = new Dictionary<string, string>()
            {   
                { ((int)tipoRicerca).ToString(), String.Empty }
            };
            InsertOrUpdateCache(Ambiente, "TipoRicercaArticoliDefault", dicTranscodifica);           
        }

        #endregion

        #region Tipo Ricerca Cliente

        /// <summary>
        /// Uses the same integer-text scheme for the client search type, under
        /// "TipoRicercaClientiDefault" and seeded with TipoRicercaCliente.Default.
        /// </summary>
        public static TipoRicercaCliente GetCache_TipoRicercaClientiDefault(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoRicercaClientiDefault")) == false)
            {
                dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { ((int)TipoRicercaCliente.Default).ToString(), String.Empty }
                    };
                InsertOrUpdateCache(Ambiente, "TipoRicercaClientiDefault", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "TipoRicercaClientiDefault");

            return (TipoRicercaCliente)int.Parse(dicTranscodifica.FirstOrDefault().Key);
        }
        public static void SetCache_TipoRicercaClientiDefault(IAmbiente Ambiente, TipoRicercaCliente tipoRicerca)
        {
            Dictionary<String, String> dicTranscodifica = new Dictionary<string, string>()
            {   
                { ((int)tipoRicerca).ToString(), String.Empty }
            };
            InsertOrUpdateCache(Ambiente, "TipoRicercaClientiDefault", dicTranscodifica);
        }

        #endregion

        #region Statistiche Venduto

        /// <summary>
        /// The sales statistics period, stored as the member's integer text and seeded with
        /// MesePrecedenteTuttoIlMese on first read.
        /// </summary>
        public static TipoPeriodoImpostazioniStatistica GetCache_TipoPeriodoImpostazioniStatisticaVendutoDefault(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoPeriodoImpostazioniStatisticaVendutoDefault")) == false)
            {
                dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { ((int)TipoPeriodoImpostazioniStatistica.MesePrecedenteTuttoIlMese).ToString(), String.Empty }
                    };
                InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaVendutoDefault", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "TipoPeriodoImpostazioniStatisticaVendutoDefault");

            return (TipoPeriodoImpostazioniStatistica)int.Parse(dicTranscodifica.FirstOrDefault().Key);
        }
        public static void SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(IAmbiente Ambiente, TipoPeriodoImpostazioniStatistica tipoPeriodo)
        {
            Dictionary<String, String> dicTranscodifica = new Dictionary<string, string>()
            {   
                { ((int)tipoPeriodo).ToString(), String.Empty }
            };
            InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaVendutoDefault", dicTranscodifica);
        }

        /// <summary>
        /// Maps the strings "0" to "8" onto period members in a fixed order; for example, "4" saves
        /// Bimestre. Any other string, including null, falls to default and saves nothing.
        /// </summary>
        public static void SaveTipoPeriodoImpostazioniStaticaPreferitoStatisticaVenduto(IAmbiente ambiente, String field)
        {
            switch (field)
            {
                case "0":
                    SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(ambiente, TipoPeriodoImpostazioniStatistica.MeseCorrente);
                    break;
                case "1":
                    SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(ambiente, TipoPeriodoImpostazioniStatistica.MesePrecedenteTuttoIlMese);
                    break;
                case "2":
                    SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(ambiente, TipoPeriodoImpostazioniStatistica.MensileDal1);
                    break;
                case "3":
                    SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(ambiente, TipoPeriodoImpostazioniStatistica.InsoluteCommerciali);
                    break;
                case "4":
                    SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(ambiente, TipoPeriodoImpostazioniStatistica.Bimestre);
                    break;
                case "5":
                    SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(ambiente, TipoPeriodoImpostazioniStatistica.Trimestre);
                    break;
                case "6":
                    SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(ambiente, TipoPeriodoImpostazioniStatistica.Quadrimestre);
                    break;
                case "7":
                    SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(ambiente, TipoPeriodoImpostazioniStatistica.Semestre);
                    break;
                case "8":
                    SetCache_TipoPeriodoImpostazioniStatisticaVendutoDefaultt(ambiente, TipoPeriodoImpostazioniStatistica.Annuale);
                    break;
                default:
                    break;
            }
        }

        #region Tipo venduto

        /// <summary>
        /// The seeded default depends on GestioneSoggetto.IsMultiAgenteXUtente: true seeds {"0":
        /// "AGENTE"} and false seeds {"1": "CLIENTE"}. Only the key is parsed, so the label in the
        /// value is not read here.
        /// </summary>
        public static int GetCache_TipoStatisticaVendutoDefault(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoStatisticaVendutoDefault")) == false)
            {
                if(GestioneSoggetto.IsMultiAgenteXUtente(Ambiente))
                    dicTranscodifica = new Dictionary<string, string>(){ { "0", "AGENTE" } };                   
                else 
                    dicTranscodifica = new Dictionary<string, string>(){ { "1", "CLIENTE" } };
                   
                InsertOrUpdateCache(Ambiente, "TipoStatisticaVendutoDefault", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "TipoStatisticaVendutoDefault");

            return int.Parse(dicTranscodifica.FirstOrDefault().Key);
        }
        /// <summary>
        /// Stores an empty value next to the number, so after a save the value no longer holds the
        /// label that the seeded default carried.
        /// </summary>
        public static void SetCache_TipoStatisticaVendutoDefault(IAmbiente Ambiente, int tipoStatistica)
        {
            Dictionary<String, String> dicTranscodifica = new Dictionary<string, string>(){ { tipoStatistica.ToString(), String.Empty } };

            InsertOrUpdateCache(Ambiente, "TipoStatisticaVendutoDefault", dicTranscodifica);
        }
                
        #endregion

        #endregion

        #region Statistiche Margine

        /// <summary>
        /// The margin statistics period is kept under its own key, independent of the sales period,
        /// and seeded with MesePrecedenteTuttoIlMese.
        /// </summary>
        public static TipoPeriodoImpostazioniStatistica GetCache_TipoPeriodoImpostazioniStatisticaMargineDefault(IAmbiente Ambiente)
        {
            Dictionary<String, String> dicTranscodifica;
            if (RecordMyCache.IsValorizato(GetRecordCache(Ambiente, "TipoPeriodoImpostazioniStatisticaMargineDefault")) == false)
            {
                dicTranscodifica = new Dictionary<string, string>()
                    {   
                        { ((int)TipoPeriodoImpostazioniStatistica.MesePrecedenteTuttoIlMese).ToString(), String.Empty }
                    };
                InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaMargineDefault", dicTranscodifica);
            }
            else
                dicTranscodifica = GetCache(Ambiente, "TipoPeriodoImpostazioniStatisticaMargineDefault");

            return (TipoPeriodoImpostazioniStatistica)int.Parse(dicTranscodifica.FirstOrDefault().Key);
        }
        public static void SetCache_TipoPeriodoImpostazioniStatisticaMargineDefault(IAmbiente Ambiente, TipoPeriodoImpostazioniStatistica tipoPeriodo)
        {
            Dictionary<String, String> dicTranscodifica = new Dictionary<string, string>()
            {   
                { ((int)tipoPeriodo).ToString(), String.Empty }
            };
            InsertOrUpdateCache(Ambiente, "TipoPeriodoImpostazioniStatisticaMargineDefault", dicTranscodifica);
        }

        /// <summary>
        /// Maps only "0", "1" and "2", to MeseCorrente, MesePrecedenteTuttoIlMese and MensileDal1,
        /// in the same order as the first three cases of the sales version. Any other string writes
        /// nothing, so the stored period stays as it was.
        /// </summary>
        public static void SaveTipoPeriodoImpostazioniStaticaPreferitoStatisticaMargine(IAmbiente ambiente, String field)
        {
            switch (field)
            {
                case "0":
                    SetCache_TipoPeriodoImpostazioniStatisticaMargineDefault(ambiente, TipoPeriodoImpostazioniStatistica.MeseCorrente);
                    break;
                case "1":
                    SetCache_TipoPeriodoImpostazioniStatisticaMargineDefault(ambiente, TipoPeriodoImpostazioniStatistica.MesePrecedenteTuttoIlMese);
                    break;
                case "2":
                    SetCache_TipoPeriodoImpostazioniStatisticaMargineDefault(ambiente, TipoPeriodoImpostazioniStatistica.MensileDal1);
                    break;
                default:
                    break;
            }
        }
              
        #endregion

        #endregion
    }
}

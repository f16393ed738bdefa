using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Cerved;
using Login.BraneLio.Interface;
using System.Collections;
using System.Xml.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneUtility
    {
        /// <summary>
        /// restituisce La Lista Dei Fiedls che ci sono su una GUI se il campo è stato configurato su MyCache
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <returns></returns>
        public static List<FieldGUI> GetFieldsOfGUI(IAmbiente Ambiente, string IdGUI)
        {
            return GetFieldsOfGUI(Ambiente, IdGUI, false);
        }

        public static List<FieldGUI> GetFieldsOfGUI(IAmbiente Ambiente, string IdGUI,bool IsForzaRicercaInProfiliUtente)
        {
            List<FieldGUI> Lista = new List<FieldGUI>();
            if (!IsForzaRicercaInProfiliUtente)
            {
                List<FieldGUI> listaNonFiltrata =  Ambiente.UtilityDAL.GetFieldsOfGUI(IdGUI, null);
                if (listaNonFiltrata != null && listaNonFiltrata.Count > 0)
                {
                    foreach (FieldGUI item in listaNonFiltrata)
                    {
                        // A profile entry for the field replaces the default. It is kept only when
                        // active, and the GUI description is copied onto it. With no profile
                        // entry, the unfiltered field is used unchanged.
                        FieldGUI temp = GestioneParametri.GetProfiloUtenteFieldGUI(Ambiente, item.IdForm, item.IdField, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno);
                        if (temp != null)
                        {
                            if (temp.IsAttivo)
                            {
                                temp.Descrizione = item.Descrizione;
                                Lista.Add(temp);
                            }
                        }
                        else
                            Lista.Add(item);
                    }
                }
            }
            else
            {
                // In forced mode the list comes only from the user-profile configuration, so
                // fields with no profile record do not appear.
                Lista = GetListaFieldsOfGUIFromProfiloUtente(Ambiente, IdGUI);
            }

            return Lista;
        }

        /// <summary>
        /// Prendi La Lista Dei Fields Di Una GUI Dalla Conf Dei Permessi
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="IdGUI"></param>
        /// <returns></returns>
        public static List<FieldGUI> GetListaFieldsOfGUIFromProfiloUtente(IAmbiente Ambiente, string IdGUI)
        {
            bool IsRecordTrovato = false;
            string Ruolo = string.Empty, Utente = string.Empty;
            List<FieldGUI> ListaFields = new List<FieldGUI>();

            // Profile lookup goes from most to least specific, and the first pair with any records
            // wins: (role, user), ("0", user), (role, "0"), then ("0", "0"). A user-specific entry
            // therefore beats a role-only one. With no match at any level, the result is an empty
            // list.
            if (Ambiente.UtilityDAL.GetProfiloUtenteIdFieldsOfGUI(IdGUI, Ambiente.UtenteCorrente.Ruolo, Ambiente.UtenteCorrente.CodiceInterno).Count > 0)
            {
                IsRecordTrovato = true;
                Ruolo = Ambiente.UtenteCorrente.Ruolo;
                Utente = Ambiente.UtenteCorrente.CodiceInterno;
            }

            if (!IsRecordTrovato && Ambiente.UtilityDAL.GetProfiloUtenteIdFieldsOfGUI(IdGUI, "0", Ambiente.UtenteCorrente.CodiceInterno).Count > 0)
            {
                IsRecordTrovato = true;
                Ruolo = "0";
                Utente = Ambiente.UtenteCorrente.CodiceInterno;
            }

            if (!IsRecordTrovato && Ambiente.UtilityDAL.GetProfiloUtenteIdFieldsOfGUI(IdGUI, Ambiente.UtenteCorrente.Ruolo, "0").Count > 0)
            {
                IsRecordTrovato = true;
                Ruolo = Ambiente.UtenteCorrente.Ruolo;
                Utente = "0";
            }

            if (!IsRecordTrovato && Ambiente.UtilityDAL.GetProfiloUtenteIdFieldsOfGUI(IdGUI, "0", "0").Count > 0)
            {
                IsRecordTrovato = true;
                Ruolo = "0";
                Utente = "0";
            }

            // The fields are read only for the pair chosen above, never merged across levels.
            if (IsRecordTrovato)
            {
                ListaFields = Ambiente.UtilityDAL.GetProfiloUtenteFieldsGUI(IdGUI, Ruolo, Utente);
            }

            return ListaFields;
        }

        /// <summary>
        /// Cancella Un Campo dalla GUI
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="IdForm"></param>
        /// <param name="IdField"></param>
        public static void DeleteFieldOfGUI(IAmbiente Ambiente, string IdForm, string IdField)
        {
            FieldGUI Field = new FieldGUI();
            Field.IdForm = IdForm;
            Field.IdField = IdField;
            Ambiente.UtilityDAL.DeleteFieldOfGUI(Field);
        }

        /// <summary>
        /// Aggionra LA Struttura Delle GUI Secondo La Situazione Del Supervisor
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="ListaCentralizzata"></param>
        public static void AggiornaFieldsOfGUISupervisor(IAmbiente Ambiente, List<FieldGUI> ListaCentralizzata)
        {
            List<FieldGUI> ListaCliente = Ambiente.UtilityDAL.GetFieldsOfGUI(string.Empty, string.Empty);

            // Sync runs in three passes keyed on the pair IdForm + IdField: insert central fields
            // missing locally, update those present on both sides, then delete local fields absent
            // centrally. Each filter is materialised with ToList before the DAL writes, so the
            // loops never enumerate a query over data they are changing.
            foreach (FieldGUI field in ListaCentralizzata.Where(x=>!ListaCliente.Any(y=> x.IdForm == y.IdForm && x.IdField == y.IdField)).ToList())
            {
                // A failing insert is logged with its form, field and type code, and the loop
                // moves on. The other fields are still synced.
                try
                {
                    Ambiente.UtilityDAL.InsertFieldOfGUI(field);
                }
                catch (Exception ex)
                {
                    string TipoCampoGUIString = string.IsNullOrEmpty(field.TipoCampoGUIString) ? "NULL" : field.TipoCampoGUIString;
                    Ambiente.Logger.LogEvent(LevelMessage.Errore, "Errore Insert FieldGUI " + field.IdForm + " - "+field.IdField + " - " + TipoCampoGUIString, ex);
                }
            }

            foreach (FieldGUI field in ListaCentralizzata.Where(x=> ListaCliente.Any(y=> x.IdForm == y.IdForm && x.IdField == y.IdField)).ToList())
            {
                try
                {
                    Ambiente.UtilityDAL.UpdateFieldOfGUI(field);
                }
                catch (Exception ex)
                {
                    string TipoCampoGUIString = string.IsNullOrEmpty(field.TipoCampoGUIString) ? "NULL" : field.TipoCampoGUIString;
                    Ambiente.Logger.LogEvent(LevelMessage.Errore, "Errore Update FieldGUI " + field.IdForm + " - " + field.IdField + " - " + TipoCampoGUIString, ex);
                }
            }

            // Deletes are not wrapped in try/catch, so a failure here leaves this method and stops
            // the remaining deletions.
            foreach (FieldGUI field in ListaCliente.Where(x=> !ListaCentralizzata.Any(y=> x.IdForm == y.IdForm && x.IdField == y.IdField)).ToList())
            {
                Ambiente.UtilityDAL.DeleteFieldOfGUI(field);
            }
        }

        /// <summary>
        /// Prende in Input una lista di Field la scompone e la restituisce organizzata in una struttura gerarchica (madre - figlia)
        /// </summary>
        /// <param name="lGrezza"></param>
        /// <returns></returns>
        public static List<NodoListaFieldGUI> OrganizzaFieldOfGui(List<FieldGUI> lGrezza)
        {
            List<NodoListaFieldGUI> l = new List<NodoListaFieldGUI>();

            //Trasformazione Tabelle
            //Nel Caso In cui Le Tabelle Siano Configurate Non con il TIPO_FIELD Ma con Stringa_Tipo_Field bisogna cercare i campi con Stringa_Tipo_field = /Var o Var Forzata a Tipo 6;
            if (lGrezza != null && lGrezza.Count > 0 && lGrezza.Count(x => string.IsNullOrEmpty(x.TipoCampoGUIString)) == 0)
            {
                // Each row-index field becomes a parent node. Its children are the row fields
                // sharing its RiferimentoCampo, ordered by IdRiga. For example, an index with
                // RiferimentoCampo "T1" collects every row field with "T1".
                List<FieldGUI> FiledVarFantoccioTabella = lGrezza.Where(x => x.TipoCampoGUIString == FieldGUI.GetCodiceFromTipo(TipoCampoGui.IndiceRiga)).OrderBy(x => x.IdRiga).ToList();
                foreach (FieldGUI fVarTabella in FiledVarFantoccioTabella)
                {
                    //Elenco Riga della Tabella
                    List<FieldGUI> listaRighe = lGrezza.Where(x => x.TipoCampoGUIString == FieldGUI.GetCodiceFromTipo(TipoCampoGui.Riga) && x.RiferimentoCampo == fVarTabella.RiferimentoCampo).OrderBy(x => x.IdRiga).ToList();
                    NodoListaFieldGUI nodo = new NodoListaFieldGUI();
                    nodo.ParentField = fVarTabella;
                    nodo.ChildFields = listaRighe;
                    l.Add(nodo);
                }
                return l;

            }
            else
            {
                //Old Method
                if (lGrezza == null)
                    return l;
                List<FieldGUI> FiledVarFantoccioTabella = lGrezza.Where(x => x.Tipo == TipoCampoGui.IndiceRiga).OrderBy(x => x.IdRiga).ToList();
                foreach (FieldGUI fVarTabella in FiledVarFantoccioTabella)
                {
                    //Elenco Riga della Tabella: every field of the index's reference that is not an index itself
                    // (the links that GetListaNodiCollegamenti adds are Bool, those read from GEFIEXFO keep their code's type)
                    List<FieldGUI> listaRighe = lGrezza.Where(x => x.Tipo != TipoCampoGui.IndiceRiga && x.RiferimentoCampo == fVarTabella.RiferimentoCampo).OrderBy(x => x.IdRiga).ToList();
                    NodoListaFieldGUI nodo = new NodoListaFieldGUI();
                    nodo.ParentField = fVarTabella;
                    nodo.ChildFields = listaRighe;
                    l.Add(nodo);
                }
                return l;
            }
        }

        /// <summary>
        /// Prendi la lista a dizionario di una lingua
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="CodiceLingua"></param>
        /// <returns></returns>
        public static IDictionary GetLabels(IAmbiente Ambiente, string CodiceLingua)
        {
            return Ambiente.UtilityDAL.GetLabels(CodiceLingua);
        }

        /// <summary>
        /// Restituisci al lista delle label che hanno un codice lingua di base (ES. it, en, fr). Bisogno Ricordarsi sempre di fare un override delle labels quando si cambia il codice lingua
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="CodiceLingua"></param>
        /// <returns></returns>
        public static IDictionary GetLabelsDiBase(IAmbiente Ambiente, string CodiceLingua)
        {
            return Ambiente.UtilityDAL.GetLabelsDiBase(CodiceLingua);
        }

        /// <summary>
        /// Metodi che cerca prima il codice inziero poi ripetutamete cornicia la variabile
        /// </summary>
        /// <param name="CodiceLabel"></param>
        /// <param name="LabelDictionary"></param>
        /// <returns></returns>
        public static string GetLabel(IAmbiente Ambiente, string CodiceLabel, IDictionary LabelDictionary, bool IsRicercaAncheInParents = false)
        {
            string Separatore = ".";
            char Splitter = '.';
            string Descrizione = string.Empty;
            bool Trovato = false;

            // cerco la chiave esattamente come viene passata alla funzione
            try
            {
                Descrizione = (string)LabelDictionary[CodiceLabel];
                if (!string.IsNullOrEmpty(Descrizione)) Trovato = true;
            }
            catch (KeyNotFoundException)
            {
                //non faccio niente
            }

            // se non l'ho trovata e il codice contiene il separatore e IsRicercaAncheInParents è true, 
            if (!Trovato && CodiceLabel.Contains(Separatore) && IsRicercaAncheInParents)
            {
                // scompongo la stringa in parti
                string[] arr = CodiceLabel.Split(Splitter);
                int max = arr.Count();

                // eseguo un ciclo in cui tutte le volte tolgo una parte dalla stringa e ricerco la chiave nel dictionary
                for (int i = 0; i < max - 1; i++)
                {
                    string readKey = string.Empty;
                    for (int j = i + 1; j <= max - 1; j++)
                    {
                        if (readKey == string.Empty)
                        {
                            readKey = arr[j];
                        }
                        else
                        {
                            readKey = readKey + Separatore + arr[j];
                        }
                    }

                    try
                    {
                        Descrizione = (string)LabelDictionary[readKey];
                        if (!string.IsNullOrEmpty(Descrizione))
                        {
                            Trovato = true;
                            break;
                        }
                    }
                    catch (KeyNotFoundException)
                    {
                        //non faccio niente
                    }
                }
            }

            // se non ho trovato nulla, ritorno vuoto
            if (!Trovato) Descrizione = string.Empty;

            return Descrizione;
        }

        /// <summary>
        /// Setta la Label click dell'him passata con quella nuova
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="IdLabel"></param>
        /// <param name="CodiceLingua"></param>
        /// <param name="ValorePersonalizzato"></param>
        /// <returns></returns>
        public bool SetLabelPersonalizzata(IAmbiente Ambiente, int IdLabel,  string CodiceLingua, string ValorePersonalizzato)
        {
            bool AggiornataCorrettamente = false;
            // An existing row for this language only has its custom value updated. The method then
            // returns false; true is returned only when a new row is inserted.
            MyMBLabel l = Ambiente.UtilityDAL.GetLabels(IdLabel, null, CodiceLingua , null , null).FirstOrDefault();
            if (l != null)
            {
                l.ValorePersonalizzato = ValorePersonalizzato;
                Ambiente.UtilityDAL.UpdateLabel(l);
            }
            else
            {
                // If this language has no row, the label's row from any language is reused as a
                // template. It is inserted for this language with an empty base value, keeping
                // only the custom text.
                l = Ambiente.UtilityDAL.GetLabels(IdLabel,null, null,null,null).FirstOrDefault();
                if (l != null)
                {
                    l.Lingua = CodiceLingua;
                    l.Valore = string.Empty;
                    l.ValorePersonalizzato = ValorePersonalizzato;
                    Ambiente.UtilityDAL.InsertLabel(l);
                    AggiornataCorrettamente = true;
                }
                else
                    throw new Exception("Label con IdLabel = "+IdLabel.ToString()+"Non trovata per nessuna lingua");
            }
            return AggiornataCorrettamente;
        }
        
        /// <summary>
        /// Aggionra LA Struttura Delle Labels Secondo La Situazione Del Supervisor
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="ListaLabelsCentralizzata"></param>
        public static void AggiornaLabelsSupervisor(IAmbiente Ambiente, List<MyMBLabel> ListaLabelsCentralizzata)
        {
            List<MyMBLabel> ListaLabelsSupervisor = Ambiente.UtilityDAL.GetLabels(null, null, null, null, null);
            List<MyMBLabel> ListaLabelsRiprisitnate = new List<MyMBLabel>();
            List<MyMBLabel> ListaLabelsSpazzatura = new List<MyMBLabel>();
            try
            {
                // faccio una copia di supporto per identificare  le label modificate
                foreach (MyMBLabel l in ListaLabelsSupervisor)
                {
                    MyMBLabel lNuovaCopia = l.Clone() as MyMBLabel;
                    ListaLabelsRiprisitnate.Add(lNuovaCopia);

                }

                List<MyMBLabel> ListaConLabelsPersonalizzate = ListaLabelsSupervisor.Where(x => x.IsPersonalizzata).ToList();
                if (ListaConLabelsPersonalizzate.Count > 0)
                {
                    foreach (MyMBLabel l in ListaConLabelsPersonalizzate)
                    {
                        MyMBLabel templCentralizzata = ListaLabelsCentralizzata.Where(x => x.IdLabel == l.IdLabel && x.Lingua == l.Lingua).FirstOrDefault();
                        if (templCentralizzata != null)
                        {
                            // faccio una copia di supporto per identificare  le label modificate
                            MyMBLabel templCentralizzataCopia = templCentralizzata.Clone() as MyMBLabel;
                            templCentralizzataCopia.ValorePersonalizzato = l.ValorePersonalizzato;

                            //Faccio un controllo Preliminare Con l'attuale lingua
                            MyMBLabel templCentralizzataAttuale = Ambiente.UtilityDAL.GetLabels(templCentralizzataCopia.IdLabel, null, templCentralizzataCopia.Lingua, null, null).FirstOrDefault();
                            if (templCentralizzataAttuale != null)
                            {
                                // A non-empty custom value already stored for this id and language
                                // takes precedence over the one from the list read at the start.
                                // That row is kept aside so its value can be reapplied after the
                                // insert and delete passes.
                                if (!string.IsNullOrEmpty(templCentralizzataAttuale.ValorePersonalizzato))
                                    templCentralizzataCopia.ValorePersonalizzato = templCentralizzataAttuale.ValorePersonalizzato;
                                ListaLabelsSpazzatura.Add(templCentralizzataAttuale);
                                Ambiente.UtilityDAL.DeleteLabel(templCentralizzataAttuale.IdLabel, templCentralizzataAttuale.Lingua);
                            }

                            Ambiente.UtilityDAL.DeleteLabel(l.IdLabel, l.Lingua);
                            Ambiente.UtilityDAL.InsertLabel(templCentralizzataCopia);
                        }


                    }
                    // The list is reloaded because the rows above were deleted and reinserted. The
                    // add and remove passes below must compare against the current state.
                    ListaLabelsSupervisor = Ambiente.UtilityDAL.GetLabels(null, null, null, null, null);
                }

                //aggiungo le labels nuove
                foreach (MyMBLabel l in ListaLabelsCentralizzata.Where(x => !ListaLabelsSupervisor.Any(y => x.IdLabel == y.IdLabel && x.Lingua == y.Lingua)).ToList())
                {

                    Ambiente.UtilityDAL.InsertLabel(l);
                }

                foreach (MyMBLabel l in ListaLabelsSupervisor.Where(x => !ListaLabelsCentralizzata.Any(y => x.IdLabel == y.IdLabel && x.Lingua == y.Lingua)).ToList())
                {
                    Ambiente.UtilityDAL.DeleteLabel(l.IdLabel, l.Lingua);
                }

                ListaLabelsSupervisor = Ambiente.UtilityDAL.GetLabels(null, null, null, null, null);

                // recupero le label personalizzate spazzatura
                if (ListaLabelsSpazzatura != null && ListaLabelsSpazzatura.Count > 0)
                {
                    foreach (MyMBLabel labelSpazzatura in ListaLabelsSpazzatura)
                    {
                        MyMBLabel labelSupervisor = ListaLabelsSupervisor.Where(x => labelSpazzatura.IdLabel == x.IdLabel && labelSpazzatura.Lingua == x.Lingua).FirstOrDefault();
                        if (labelSupervisor != null)
                        {
                            labelSupervisor.ValorePersonalizzato = labelSpazzatura.ValorePersonalizzato;
                            Ambiente.UtilityDAL.UpdateLabel(labelSupervisor);
                        }
                    }
                }

                ListaLabelsSupervisor = Ambiente.UtilityDAL.GetLabels(null, null, null, null, null);
                //riprendo le label personalizzate che avevo tenuto da parte
                // metto a posto le label personalizzate
                foreach (MyMBLabel lToUpdate in ListaLabelsSupervisor)
                {
                    MyMBLabel templCentralizzata = ListaLabelsCentralizzata.Where(x => lToUpdate.IdLabel == x.IdLabel && lToUpdate.Lingua == x.Lingua).FirstOrDefault();
                    if (templCentralizzata != null)
                    {
                        templCentralizzata.ValorePersonalizzato = lToUpdate.ValorePersonalizzato;

                        Ambiente.UtilityDAL.UpdateLabel(templCentralizzata);
                    }
                }
            }

            catch (Exception ex)
            {
                Ambiente.Logger.LogEvent(LevelMessage.Errore, "AggiornaLabelsSupervisor", ex);
            }
        }
 
        /// <summary>
        /// Metodi per prendere gli stili a seconda del codice o del tipo
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="CodiceStile"></param>
        /// <param name="tc"></param>
        /// <returns></returns>
        public static List<StyleGUI> GetStili(IAmbiente Ambiente, string CodiceStile = null, Login.BraneLio.Entity.TipoCampoGui tc = Login.BraneLio.Entity.TipoCampoGui.Empty)
        {
            return Ambiente.UtilityDAL.GetStili(CodiceStile, tc);
        }

        public static StyleGUI GetStile(IAmbiente Ambiente, string CodiceStile, Login.BraneLio.Entity.TipoCampoGui tc)
        {
            return Ambiente.UtilityDAL.GetStili(CodiceStile, tc).FirstOrDefault();
        }

        public static void InsertOrUpdateStile(IAmbiente Ambiente, StyleGUI s)
        {
            // A stored style is found by Codice + Tipo. A match whose Codice is empty is treated
            // as absent and leads to an insert.
            StyleGUI stileEsistente = Ambiente.UtilityDAL.GetStili(s.Codice, s.Tipo).FirstOrDefault();
            if (stileEsistente == null || string.IsNullOrEmpty(stileEsistente.Codice))
                Ambiente.UtilityDAL.InsertStile(s);
            else
                Ambiente.UtilityDAL.UpdateStile(s);
        }

        public static void DeleteStile(IAmbiente Ambiente, string CodiceStile, Login.BraneLio.Entity.TipoCampoGui tc)
        {
            Ambiente.UtilityDAL.DeleteStile(CodiceStile, tc);
        }

        /// <summary>
        /// Aggionra LA Struttura Degli STILI Secondo La Situazione Del Supervisor
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="ListaStiliCentralizzata"></param>
        public static void AggiornaStiliSupervisor(IAmbiente Ambiente, List<StyleGUI> ListaStiliCentralizzata)
        {
            // The literal 0 is converted to TipoCampoGui here.
            List<StyleGUI> ListaStileNelCliente = GetStili(Ambiente, string.Empty, 0);

            // Central styles are only inserted or updated; local styles missing centrally are not
            // removed.
            foreach (StyleGUI sc in ListaStiliCentralizzata)
            {
                InsertOrUpdateStile(Ambiente, sc);
            }
        }

        #region MetodiDiSupporto

        /// <summary>
        /// Inserisco o Modifico un parametro in cache (Teoricamente il metodo dovrebbe essere privato)
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void InsertOrUpdateCache(IAmbiente ambiente, string key, string value)
        {
            // An existing record keeps its key and type and has only its value replaced. A new
            // record is typed String.
            RecordMyCache r = GetRecordCache(ambiente, key, TipoRecordCache.String);
            if (r == null)
            {
                r = new RecordMyCache();
                r.Chiave = key;
                r.TipoRecord = TipoRecordCache.String;
            }
            r.Valore = value;
            ambiente.UtilityDAL.SetRecordCache(r);
        }

        /// <summary>
        /// Prendi La Chiave In String
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetStringValueFromCache(IAmbiente ambiente, string key)
        {
            try
            {
                RecordMyCache r = GetRecordCache(ambiente, key, TipoRecordCache.String);
                // Any lookup error is turned into null, the same result as a missing key.
                return r != null ? r.Valore : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Prendi La Chiave Come Booleano
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool GetBooleanValueFromCache(IAmbiente ambiente, string key)
        {
            try
            {
                RecordMyCache r = GetRecordCache(ambiente, key, TipoRecordCache.String);
                // Only the exact text "1" reads as true. Any other value, a missing key or an
                // error gives false.
                return r != null ? r.Valore == "1" : false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Si occupa di inserire o modificare un valore di tupo dizionario
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="chiave"></param>
        /// <param name="dic"></param>
        public static void InsertOrUpdateCache(IAmbiente Ambiente, string chiave, Dictionary<string, string> dic)
        {
            // Dictionaries are stored as String-typed cache records holding XML, so GetCache reads
            // them back with the same type.
            RecordMyCache recordOld = GetRecordCache(Ambiente, chiave, TipoRecordCache.String);
            string val = null;

            // seraizzo Dictionary
            val = SerializationDictionary(dic);

            if (recordOld == null)
            {
                recordOld = new RecordMyCache();
            }

            // imposto il key
            recordOld.Chiave = chiave;

            // imposto il valore
            recordOld.Valore = val;

            // imposto il tipo di record
            recordOld.TipoRecord = TipoRecordCache.String;

            // faccio il save.
            Ambiente.UtilityDAL.SetRecordCache(recordOld);
        }

        /// <summary>
        /// Inverso di InsertOrUpdateCache
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="chiave"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetCache(IAmbiente Ambiente, string chiave)
        {
            RecordMyCache record = GetRecordCache(Ambiente, chiave, TipoRecordCache.String);
            Dictionary<string, string> ret = null;

            // When the record is absent or empty, the result is null, not an empty dictionary.
            if (RecordMyCache.IsValorizato(record))
            {
                ret = DeserializationDictionary(record.Valore);

            }

            return ret;
        }

        #region serializzazione

        /// <summary>
        /// Con l'uso di xml serializziamo un dizionario.
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string SerializationDictionary(Dictionary<string, string> dic)
        {
            // Each entry becomes one item element with id and value attributes. For example,
            // {"a":"1"} gives <items><item id="a" value="1" /></items>. XAttribute does not accept
            // a null value, so an entry with a null value makes this throw.
            XElement xe = new XElement("items",
        from item in dic
        select new XElement("item",
               new XAttribute("id", item.Key),
               new XAttribute("value", item.Value)));

            return xe.ToString();
        }

        /// <summary>
        /// Deserializza un dizionario
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static Dictionary<string, string> DeserializationDictionary(string xml)
        {
            XElement xe = XElement.Parse(xml);
            // All item descendants are read back. ToDictionary throws on a repeated id or a
            // missing id attribute, and a missing value attribute becomes null.
            return xe.Descendants("item").ToDictionary(x => (string)x.Attribute("id"), x => (string)x.Attribute("value"));
        }
        #endregion

        /// <summary>
        /// restituisco il tipo di ricerca stringa a partire qella stringa passtata come parametro
        /// Se il parametro non esiste restituisce per default string contains
        /// </summary>
        /// <param name="tipoRicerca"></param>
        /// <returns></returns>
        public static TipoRicercaStringa GetTipoRicercaStringaFromString(string tipoRicerca) 
        {
            // Matching is case-sensitive. Null or unknown text falls back to Contiene.
            switch (tipoRicerca)
            {
                case "Inizia":
                    return TipoRicercaStringa.Inizia;
                case "Finisce":
                    return TipoRicercaStringa.Finisce;
                case "Contiene":
                    return TipoRicercaStringa.Contiene;
                case "Uguale":
                    return TipoRicercaStringa.Uguale;
                case "Tutto":
                    return TipoRicercaStringa.Tutto;
                default:
                    return TipoRicercaStringa.Contiene;
            }
        }

        /// <summary>
        /// Metodo Per Prendere un RecordCache
        /// </summary>
        /// <param name="Ambiente"></param>
        /// <param name="Chiave"></param>
        /// <param name="TipoChiave"></param>
        /// <returns></returns>
        public static RecordMyCache GetRecordCache(IAmbiente Ambiente, string Chiave, TipoRecordCache TipoChiave = TipoRecordCache.String)
        {
            // If the DAL returns several records for the key and type, only the first is used.
            return Ambiente.UtilityDAL.GetListaRecordCache(Chiave, TipoChiave).FirstOrDefault();
        }

        public static bool GetCacheVisualizzaDisponibilitaSuRiga(IAmbiente Ambiente)
        {
            bool res;
            string valore = null;
            GetCacheVisualizzaDisponibilitaSuRigaD(Ambiente).TryGetValue("VisualizzaDisponibilitaSuRiga", out valore);
            // Only the exact value "SI" enables the setting. Anything else, or a missing entry,
            // gives false.
            if (valore == "SI")
            {
                res = true;
            }
            else
            {
                res = false;
            }
            return res;
        }

        #endregion
    }
}

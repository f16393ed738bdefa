/*
 * Business layer for class instances: it loads, creates, saves, deletes and moves between the
 * provisional and definitive stores instances of a dynamic class, each made of a header row,
 * property values and attachments. Every data access goes through the ObjClassDAL of the injected
 * IAmbiente, and errors during writes are logged through its Logger and rethrown. Reads attach the
 * class definition and, by property name, each property's definition. Saves compare the incoming
 * instance with the stored one to decide which property and attachment rows to insert, update or
 * delete. The swap methods chain delete, save and delete to move an instance from one store to the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    /// <summary>
    /// Holds no state beyond the environment, so one object can serve any number of calls, as long
    /// as the environment and its DAL allow it.
    /// </summary>
    public class GestioneObjClass
    {
        /// <summary>
        /// Source of the DAL and the logger; set once in the constructor and never replaced.
        /// </summary>
        private readonly IAmbiente _ambiente;
        public IAmbiente Ambiente
        {
            get { return _ambiente; }
        }

        public GestioneObjClass(IAmbiente ambiente)
        {
            _ambiente = ambiente;
        }

        /// <summary>
        /// SingleOrDefault returns null when no class has this name and throws if the DAL returns
        /// more than one class for it.
        /// </summary>
        public ObjClass GetObjClassFromName(string name)
        {
            return _ambiente.ObjClassDAL.GetObjClass(null, name).SingleOrDefault();
        }

        /// <summary>
        /// Keyed by property name. When two properties share a name, GroupBy keeps the one the DAL
        /// returned first, so for "Nome" with ids 3 then 7 the entry maps to id 3 and no
        /// duplicate-key exception is raised. A null isActive is passed on to the DAL as is.
        /// </summary>
        public Dictionary<string, ObjClassProperty> GetObjClassPropertiesDictionary(int objClassId, bool? isActive)
        {
            return _ambiente.ObjClassDAL.GetObjClassProperties(objClassId, null, isActive).GroupBy(x => x.Name).ToDictionary(g => g.Key, g => g.First());
        }

        /// <summary>
        /// Preleva le istanze di una data classe con id specificato in parametro.
        /// </summary>
        /// <param name="objClassId">Id della classe</param>
        /// <param name="instanceId">Id dell'istanza, non è filtrato se NULL.</param>
        /// <param name="isDefinitivoOProvvisorio">Provvisorio o Definitivo, non è filtrato se NULL.</param>
        /// <param name="isActive">Attivo o non attivo, non è filtrato se NULL</param>
        /// <param name="isEstraiContenutoBLOB">Preleva anche il contenuto Blob</param>
        /// <returns></returns>
        public List<ObjClassInstance> GetObjClassInstances(int objClassId, string instanceId, bool? isDefinitivoOProvvisorio, bool? isActive, bool isEstraiContenutoBLOB)
        {
            // FirstOrDefault can yield null here, and that null is still assigned to every
            // instance below.
            ObjClass objClass = _ambiente.ObjClassDAL.GetObjClass(objClassId, null).FirstOrDefault();
            // Loaded with isActive null so that property values of inactive class properties still
            // find their definition in the lookup below.
            Dictionary<string, ObjClassProperty> propertiesDictionary = GetObjClassPropertiesDictionary(objClassId, null);
            List<ObjClassInstance> objClassInstances;

            // A null flag means both stores are read; otherwise only the requested one is read.
            if (isDefinitivoOProvvisorio != null)
            {
                objClassInstances = _ambiente.ObjClassDAL.GetObjClassInstances(objClassId, instanceId, isDefinitivoOProvvisorio.Value, isActive, isEstraiContenutoBLOB, null);
            }
            else
            {
                List<ObjClassInstance> objClassInstancesProvvisori = _ambiente.ObjClassDAL.GetObjClassInstances(objClassId, instanceId, false, isActive, isEstraiContenutoBLOB, null);
                List<ObjClassInstance> objClassInstancesDefinitivi = _ambiente.ObjClassDAL.GetObjClassInstances(objClassId, instanceId, true, isActive, isEstraiContenutoBLOB, null);
                // Provisional results come first, and Union drops any definitive item that equals
                // one already taken, under ObjClassInstance's own equality.
                objClassInstances = objClassInstancesProvvisori.Union(objClassInstancesDefinitivi).ToList();
            }

            // Attaches the class and each property's definition to every instance, writing the
            // bound values back through SetProperties.
            objClassInstances = objClassInstances.Select(x =>
            {
                x.ObjClass = objClass;
                x.SetProperties(x.Properties.Values.Select(y =>
                {
                    // The indexer throws KeyNotFoundException if a stored value has a name that no
                    // class property of this class has.
                    y.ObjClassProperty = propertiesDictionary[y.Name];
                    return y;
                }).ToList());
                return x;
            }).ToList();

            // Attachments are loaded only when the caller asked for BLOB content, with one DAL
            // call per instance, or two when both stores are read.
            if (isEstraiContenutoBLOB)
            {
                objClassInstances = objClassInstances.Select(x =>
                {

                    List<ObjAttachment> attachments;

                    // Same store choice as for the instances: one store when the flag is set, both
                    // united when it is null.
                    if (isDefinitivoOProvvisorio != null)
                    {
                        attachments = _ambiente.ObjClassDAL.GetObjAttachments(x.Id, null, null, isDefinitivoOProvvisorio.Value);
                    }
                    else
                    {
                        List<ObjAttachment> attachmentsProvvisori = _ambiente.ObjClassDAL.GetObjAttachments(x.Id, null, null, false);
                        List<ObjAttachment> attachmentsDefinitivi = _ambiente.ObjClassDAL.GetObjAttachments(x.Id, null, null, true);
                        attachments = attachmentsProvvisori.Union(attachmentsDefinitivi).ToList();
                    }

                    x.SetProperties(x.Properties.Values.Select(y =>
                    {
                        // Each property gets only the attachments whose ObjClassPropertyId matches
                        // its own; the null-conditional leaves Attachments null if the DAL
                        // returned null.
                        y.Attachments = attachments?.Where(i => i.ObjClassPropertyId == y.ObjClassPropertyId).ToList();
                        return y;
                    }).ToList());

                    return x;
                }).ToList();
            }

            return objClassInstances;
        }

        /// <summary>
        /// Preleva le istanze di una data classe con id specificato in parametro.
        /// </summary>
        /// <param name="objClassId">Id della classe</param>
        /// <param name="instanceId">Id dell'istanza, non è filtrato se NULL.</param>
        /// <param name="isDefinitivoOProvvisorio">Provvisorio o Definitivo, non è filtrato se NULL.</param>
        /// <param name="isActive">Attivo o non attivo, non è filtrato se NULL</param>
        /// <returns></returns>
        public List<ObjClassInstance> GetObjClassInstances(int? objClassId, string instanceId, bool? isDefinitivoOProvvisorio, bool? isActive)
        {
            // Lighter overload: objClassId may be null and is passed to the DAL unchanged, no BLOB
            // content is read, and neither the class nor the property definitions are attached to
            // the results.
            List<ObjClassInstance> objClassInstances;

            if (isDefinitivoOProvvisorio != null)
            {
                objClassInstances = _ambiente.ObjClassDAL.GetObjClassInstances(objClassId, instanceId, isDefinitivoOProvvisorio.Value, isActive, false, null);
            }
            else
            {
                List<ObjClassInstance> objClassInstancesProvvisori = _ambiente.ObjClassDAL.GetObjClassInstances(objClassId, instanceId, false, isActive, false, null);
                List<ObjClassInstance> objClassInstancesDefinitivi = _ambiente.ObjClassDAL.GetObjClassInstances(objClassId, instanceId, true, isActive, false, null);
                // Same ordering as the other overload: provisional items first, then definitive
                // items not already present.
                objClassInstances = objClassInstancesProvvisori.Union(objClassInstancesDefinitivi).ToList();
            }

            return objClassInstances;
        }

        /// <summary>
        /// Cancella l'istanza specificata, cancellando anche le proprietà e gli allegati
        /// </summary>
        /// <param name="instanceId">Instance Id</param>
        /// <param name="isDefinitivoOProvvisorio">Definitivo o Provvisorio</param>
        /// <returns>Numero delle righe cancellate</returns>
        public int DeleteObjClassInstance(string instanceId, bool isDefinitivoOProvvisorio)
        {
            const string NOME_METODO = "DeleteObjInstance";

            _ambiente.ObjClassDAL.GetObjClassInstanceFromIdInstanceWithoutProperties(instanceId, isDefinitivoOProvvisorio);

            object dbContext = null;
            // Holds the sum of the property and attachment rows the DAL reports as deleted; the
            // header row's deletion is not added to it.
            int rowCount = 0;

            try
            {
                // Property values and attachments are removed before the header row, so no child
                // rows are left for an instance row that no longer exists.
                rowCount = _ambiente.ObjClassDAL.DeleteObjClassPropertiesInstance(instanceId, null, isDefinitivoOProvvisorio, dbContext);
                rowCount += _ambiente.ObjClassDAL.DeleteObjClassAttachments(instanceId, null, null, isDefinitivoOProvvisorio, dbContext);
                _ambiente.ObjClassDAL.DeleteObjClassInstance(instanceId, isDefinitivoOProvvisorio, dbContext);
            }
            catch (Exception err)
            {
                // The bare throw rethrows the same exception with its stack trace after logging,
                // so callers still see the failure.
                this.Ambiente.Logger.LogEvent(LevelMessage.Error, NOME_METODO, err);
                throw;
            }

            return rowCount;
        }

        /// <summary>
        /// Convenience overload for callers that only need the saved id and not the stored state
        /// read before the save.
        /// </summary>
        public string InsertOrUpdateObjClassInstance(ObjClassInstance objClassInstance)
        {
            ObjClassInstance objClassInstanceFromDb;
            return InsertOrUpdateObjClassInstance(objClassInstance, out objClassInstanceFromDb);
        }

        /// <summary>
        /// Returns the instance id, generated here on insert, and through the out parameter the
        /// stored instance as it was read before the save, which is null when the instance is new.
        /// </summary>
        public string InsertOrUpdateObjClassInstance(ObjClassInstance objClassInstance, out ObjClassInstance objClassInstanceFromDb)
        {
            const string NOME_METODO = "InsertOrUpdateObjClassInstance";

            #region VALIDA

            // Null input fails before any database access; the out value is assigned right after
            // so that every later path leaves it set.
            if (objClassInstance == null)
            {
                throw new Exception("objClassInstance null");
            }

            objClassInstanceFromDb = null;

            #endregion

            #region PREPARA

            string id;

            // The branch depends on whether the instance already carries an id, not on whether a
            // row exists: an instance with an id whose row is missing leaves
            // objClassInstanceFromDb null, and the header is then inserted below.
            if (objClassInstance.HasId())
            {
                //è un UPDATE
                objClassInstanceFromDb = GetObjClassInstance(objClassInstance.Id, objClassInstance.IsDefinitivoOProvvisorio);

                // The stored state is read before the id is checked, so a malformed id still
                // causes one read.
                if (!ObjClassInstance.IsIdValid(objClassInstance.Id))
                {
                    throw new Exception("Id " + objClassInstance.Id + " is not valid.");
                }

                // Rejects the save when any property names a different instance id, which keeps
                // every value tied to this instance.
                if (IsNotValidPropertiesValues(objClassInstance))
                {
                    throw new Exception("InstanceId's Properties not coherent with InstanceId of class " + objClassInstance.Id + ".");
                }

                id = objClassInstance.Id;
            }
            else
            {
                //è un INSERT
                id = ObjClassInstance.GetNewId();
                // The new id is written onto the instance so the DAL inserts its header row under
                // it, and the same id is returned to the caller.
                objClassInstance.Id = id;
                if (objClassInstance.Properties?.Values?.Any() == true)
                {
                    //aggiorna le properties associando il nuovo id dell'istanza
                    for (int i = 0, count = objClassInstance.Properties.Values.Count; i < count; i++)
                    {
                        // Each value is updated and written back through SetProperty so that the
                        // instance's property collection holds the new InstanceId.
                        ObjClassPropertyInstance objClassInstanceProperty = objClassInstance.Properties.Values[i];
                        objClassInstanceProperty.InstanceId = objClassInstance.Id;
                        objClassInstance.SetProperty(objClassInstanceProperty);
                    }
                }
            }

            List<ObjClassPropertyInstance> propertiesToInsert;
            List<ObjClassPropertyInstance> propertiesToDelete;
            List<ObjClassPropertyInstance> propertiesToUpdate;
            // On insert the stored list is null, so every incoming property lands in
            // propertiesToInsert and none is updated or deleted.
            GetPropertiesForIDU(objClassInstanceFromDb?.Properties?.Values, objClassInstance.Properties?.Values, out propertiesToInsert, out propertiesToDelete, out propertiesToUpdate);

            List<ObjAttachment> attachmentsToInsert;
            List<ObjAttachment> attachmentsToDelete;
            List<ObjAttachment> attachmentsToUpdate;
            // Attachments are split the same way, comparing those currently stored with those the
            // caller sent.
            GetAttachmentsForIDU(objClassInstanceFromDb?.GetAttachments(), objClassInstance.GetAttachments(), out attachmentsToInsert, out attachmentsToDelete, out attachmentsToUpdate);


            #endregion

            #region ESEGUE

            object dbContext = null;

            try
            {
                // UPDATE CLASSE
                if (objClassInstanceFromDb != null)
                {
                    // Whether the header is updated or inserted depends on the earlier read having
                    // found the stored instance, not on the branch above.
                    _ambiente.ObjClassDAL.UpdateObjClassInstance(objClassInstance, dbContext);
                }
                // INSERT CLASSE
                else
                {
                    _ambiente.ObjClassDAL.InsertObjClassInstance(objClassInstance, dbContext);
                }
                // The header is written first, then property inserts, updates and deletes, then
                // attachment inserts, updates and deletes, all in the store named by
                // IsDefinitivoOProvvisorio.
                _ambiente.ObjClassDAL.InsertObjClassPropertyInstances(propertiesToInsert, objClassInstance.IsDefinitivoOProvvisorio, dbContext);

                _ambiente.ObjClassDAL.UpdateObjClassPropertyInstances(propertiesToUpdate, objClassInstance.IsDefinitivoOProvvisorio, dbContext);

                _ambiente.ObjClassDAL.DeleteObjClassPropertyInstances(propertiesToDelete, objClassInstance.IsDefinitivoOProvvisorio, dbContext);

                _ambiente.ObjClassDAL.InsertObjAttachments(attachmentsToInsert, objClassInstance.IsDefinitivoOProvvisorio, dbContext);

                _ambiente.ObjClassDAL.UpdateObjAttachments(attachmentsToUpdate, objClassInstance.IsDefinitivoOProvvisorio, dbContext);

                _ambiente.ObjClassDAL.DeleteObjClassAttachments(attachmentsToDelete, objClassInstance.IsDefinitivoOProvvisorio, dbContext);

            }
            catch (Exception err)
            {
                // Logged under this method's name and rethrown unchanged; writes already done
                // before the failing call are not undone here.
                this.Ambiente.Logger.LogEvent(LevelMessage.Error, NOME_METODO, err);
                throw;
            }

            #endregion

            return id;
        }

        /// <summary>
        /// Da una lista di properties da Db, e una lista di properties estratta da un'istanza, 
        /// estrae le PropertyInstance da inserire, eliminare oppure modificare.
        /// </summary>
        /// <param name="propertiesFromDb">Proprietà estratte Db</param>
        /// <param name="properties">Proprietà Estratte da ObjClassInstance</param>
        /// <param name="propertiesToInsert">Output Lista di proprietà da inserire</param>
        /// <param name="propertiesToDelete">Output Lista di proprietà da cancellare</param>
        /// <param name="propertiesToUpdate">Output Lista di proprietà da modificare</param>
        private void GetPropertiesForIDU(List<ObjClassPropertyInstance> propertiesFromDb, List<ObjClassPropertyInstance> properties, out List<ObjClassPropertyInstance> propertiesToInsert, out List<ObjClassPropertyInstance> propertiesToDelete, out List<ObjClassPropertyInstance> propertiesToUpdate)
        {
            // Null lists count as empty, so a new instance or one without properties still gives
            // three non-null results.
            List<ObjClassPropertyInstance> propertiesFromDbInt = propertiesFromDb ?? new List<ObjClassPropertyInstance>();
            List<ObjClassPropertyInstance> propertiesInt = properties ?? new List<ObjClassPropertyInstance>();
            // Matching is by ObjClassPropertyId alone. For example, stored ids {1,2} and incoming
            // ids {2,3} give insert {3}, delete {1} and update {2}. Each test scans the other
            // list, so the cost grows with the product of the two sizes.
            propertiesToInsert = propertiesInt.Where(x => propertiesFromDbInt.All(y => y.ObjClassPropertyId != x.ObjClassPropertyId)).ToList();
            propertiesToDelete = propertiesFromDbInt.Where(x => propertiesInt.All(y => y.ObjClassPropertyId != x.ObjClassPropertyId)).ToList();
            propertiesToUpdate = propertiesInt.Where(x => propertiesFromDbInt.Any(y => y.ObjClassPropertyId == x.ObjClassPropertyId)).ToList();
        }

        /// <summary>
        /// Attachments with null lists count as empty; the key is the pair of property id and
        /// attachment id.
        /// </summary>
        private void GetAttachmentsForIDU(List<ObjAttachment> attachmentsFromDb, List<ObjAttachment> attachments, out List<ObjAttachment> attachmentsToInsert, out List<ObjAttachment> attachmentsToDelete, out List<ObjAttachment> attachmentsToUpdate)
        {
            List<ObjAttachment> attachmentsFromDbInt = attachmentsFromDb ?? new List<ObjAttachment>();
            List<ObjAttachment> attachmentsInt = attachments ?? new List<ObjAttachment>();
            // Stored pairs {(5,10),(5,11)} against incoming {(5,11),(6,12)} give insert {(6,12)},
            // delete {(5,10)} and update {(5,11)}; an attachment moved to another property counts
            // as one delete plus one insert.
            attachmentsToInsert = attachmentsInt.Where(i => !attachmentsFromDbInt.Any(d => i.ObjClassPropertyId == d.ObjClassPropertyId && i.ObjAttachmentId == d.ObjAttachmentId)).ToList();
            attachmentsToDelete = attachmentsFromDbInt.Where(d => !attachmentsInt.Any(i => d.ObjClassPropertyId == i.ObjClassPropertyId && d.ObjAttachmentId == i.ObjAttachmentId)).ToList();
            attachmentsToUpdate = attachmentsInt.Where(i => attachmentsFromDbInt.Any(d => i.ObjClassPropertyId == d.ObjClassPropertyId && i.ObjAttachmentId == d.ObjAttachmentId)).ToList();
        }

        /// <summary>
        /// Returns true when the instance's property values are not coherent with its id.
        /// Properties itself must be non-null, and a null Values list counts as coherent.
        /// </summary>
        public bool IsNotValidPropertiesValues(ObjClassInstance objClassInstance)
        {
            List<ObjClassPropertyInstance> propertiesValues = objClassInstance.Properties.Values;
            if (propertiesValues == null)
            {
                return false;
            }
            // Blank InstanceIdValue entries are ignored; only a non-blank value different from the
            // instance id makes the result true, so a value equal to objClassInstance.Id or left
            // empty passes.
            return propertiesValues.Where(x => !string.IsNullOrWhiteSpace(x.InstanceIdValue) && !x.InstanceIdValue.Equals(objClassInstance.Id)).Any();
        }

        /// <summary>
        /// Aggiorna l'istanza e le proprietà di una definizione di classe.
        /// </summary>
        /// <param name="objClassInstance"></param>
        public void UpdateObjClassInstance(ObjClassInstance objClassInstance)
        {
            const string NOME_METODO = "UpdateObjClassInstance";

            #region VALIDA

            if (objClassInstance == null)
            {
                throw new Exception("objClassInstance null");
            }

            // Unlike InsertOrUpdateObjClassInstance, this method refuses to create the instance
            // and throws when no header row is stored for its id in the chosen store.
            if (_ambiente.ObjClassDAL.GetObjClassInstanceFromIdInstanceWithoutProperties(objClassInstance.Id, objClassInstance.IsDefinitivoOProvvisorio) == null)
            {
                throw new Exception("objClassInstance " + objClassInstance.Id + " not exists.");
            }

            // Unlike IsNotValidPropertiesValues, a blank InstanceIdValue is not exempted here, so
            // every property must carry exactly the instance id.
            if (objClassInstance.Properties?.Values?.Where(x => !x.InstanceIdValue.Equals(objClassInstance.Id)).Any() == true)
            {
                throw new Exception("InstanceId's Properties not coherent with InstanceId of class " + objClassInstance.Id + ".");
            }

            // The stored property values are read before the write block, so the comparison below
            // works against the state as it was before the header update.
            List<ObjClassPropertyInstance> propertiesFromDb = _ambiente.ObjClassDAL.GetObjClassPropertiesInstance(objClassInstance.Id, null, objClassInstance.IsDefinitivoOProvvisorio, false);

            #endregion

            #region ESEGUE

            object dbContext = null;

            try
            {
                // Only the header and the property values are written; attachments are neither
                // read nor changed by this method.
                _ambiente.ObjClassDAL.UpdateObjClassInstance(objClassInstance, dbContext);
                // The properties are compared with the stored ones, as in InsertOrUpdateObjClassInstance.
                List<ObjClassPropertyInstance> propertiesToInsert, propertiesToDelete, propertiesToUpdate;
                GetPropertiesForIDU(propertiesFromDb, objClassInstance.Properties?.Values, out propertiesToInsert, out propertiesToDelete, out propertiesToUpdate);
                _ambiente.ObjClassDAL.InsertObjClassPropertyInstances(propertiesToInsert, objClassInstance.IsDefinitivoOProvvisorio, dbContext);
                _ambiente.ObjClassDAL.UpdateObjClassPropertyInstances(propertiesToUpdate, objClassInstance.IsDefinitivoOProvvisorio, dbContext);
                _ambiente.ObjClassDAL.DeleteObjClassPropertyInstances(propertiesToDelete, objClassInstance.IsDefinitivoOProvvisorio, dbContext);

            }
            catch (Exception err)
            {
                this.Ambiente.Logger.LogEvent(LevelMessage.Error, NOME_METODO, err);
                throw;
            }

            #endregion

        }

        /// <summary>
        /// Preleva l'istanza della definizione di classe senza lo recupero delle proprietà
        /// </summary>
        /// <param name="objClassId">Id della definizione di classe</param>
        /// <param name="isDefinitivoOProvvisorio">true per l'istanza definitiva</param>
        /// <param name="id">(Opzionale)Id dell'istanza, se null ne viene generato uno</param>
        /// <param name="userId">UserId di chi lancia la funzione</param>
        /// <returns>ObjClassInstance relativo alla richiesta</returns>
        public ObjClassInstance GetNewInstance(int objClassId, bool isDefinitivoOProvvisorio, string id, string userId)
        {
            // Resolving by id throws when no class matches, so the shared builder below always
            // receives a class.
            ObjClass objClass = _ambiente.ObjClassDAL.GetObjClass(objClassId, null).SingleOrDefault();
            if (objClass == null)
            {
                throw new Exception(string.Format("Class with Id: {0} not found", objClassId));
            }
            return GetNewInstance(objClass, isDefinitivoOProvvisorio, id, userId);
        }

        /// <summary>
        /// Preleva l'istanza della definizione di classe senza lo recupero delle proprietà
        /// </summary>
        /// <param name="className">ClassName della definizione di classe</param>
        /// <param name="isDefinitivoOProvvisorio">true per l'istanza definitiva</param>
        /// <param name="id">(Opzionale)Id dell'istanza, se null ne viene generato uno</param>
        /// <param name="userId">UserId di chi lancia la funzione</param>
        /// <returns>ObjClassInstance relativo alla richiesta</returns>
        public ObjClassInstance GetNewInstance(string className, bool isDefinitivoOProvvisorio, string id, string userId)
        {
            // Same lookup by name through GetObjClassFromName, with the same not-found failure as
            // the id overload.
            ObjClass objClass = GetObjClassFromName(className);
            if (objClass == null)
            {
                throw new Exception("Class with Name: " + className + " not found");
            }
            return GetNewInstance(objClass, isDefinitivoOProvvisorio, id, userId);
        }

        private ObjClassInstance GetNewInstance(ObjClass objClass, bool isDefinitivoOProvvisorio, string id, string userId)
        {
            // Builds the instance in memory only; nothing is saved until
            // InsertOrUpdateObjClassInstance is called.
            var objClassInstance = new ObjClassInstance();
            objClassInstance.IsDefinitivoOProvvisorio = isDefinitivoOProvvisorio;
            objClassInstance.ObjClassId = objClass.Id;
            objClassInstance.ObjClass = objClass;
            objClassInstance.UserId = userId;
            // A blank or null id gets a fresh one from GetNewId; a given id is kept only if
            // IsIdValid accepts it, otherwise the call throws.
            if (string.IsNullOrWhiteSpace(id))
            {
                objClassInstance.Id = ObjClassInstance.GetNewId();
            }
            else
            {
                if (!ObjClassInstance.IsIdValid(id))
                {
                    throw new Exception("Id instance " + id + " is not valid");
                }

                objClassInstance.Id = id;
            }
            objClassInstance.IsDefinitivoOProvvisorio = isDefinitivoOProvvisorio;
            objClassInstance.IsActive = true;

            // Only active class properties are loaded, and each gets an empty value entry already
            // bound to its definition and to the instance's id, class and user.
            List<ObjClassProperty> objClassProperties = _ambiente.ObjClassDAL.GetObjClassProperties(objClass.Id, null, true);
            List<ObjClassPropertyInstance> objClassPropertyInstances = objClassProperties.Select(x => new ObjClassPropertyInstance
            {
                InstanceId = objClassInstance.Id,
                ObjClassId = objClassInstance.ObjClassId,
                ObjClassPropertyId = x.Id,
                Name = x.Name,
                ObjClassProperty = x,
                UserId = objClassInstance.UserId
            }).ToList();

            objClassInstance.SetProperties(objClassPropertyInstances);
            return objClassInstance;
        }

        public ObjClassInstance GetObjClassInstance(string id, bool isDefinitivoOProvvisorio)
        {
            // Returns null when no instance exists; a missing class definition for an existing
            // instance throws instead.
            ObjClassInstance objClassInstance = _ambiente.ObjClassDAL.GetObjClassInstance(id, isDefinitivoOProvvisorio, true);
            // valuta null instance
            if (objClassInstance == null)
            {
                return null;
            }
            // prendo objClass
            ObjClass objClass = _ambiente.ObjClassDAL.GetObjClass(objClassInstance.ObjClassId, null).FirstOrDefault();
            if (objClass == null)
            {
                throw new Exception(string.Format("Class {0} not found", objClassInstance.ObjClassId));
            }
            // Property definitions come from the name lookup, so a stored value whose name the
            // class lacks throws KeyNotFoundException.
            objClassInstance.ObjClass = objClass;

            #region PROPERTY

            // prendo proprietà
            Dictionary<string, ObjClassProperty> propertiesDictionary = GetObjClassPropertiesDictionary(objClass.Id, null);
            // prendo eventuali attachments puntati dalle properties
            List<ObjAttachment> objAttachments = _ambiente.ObjClassDAL.GetObjAttachments(id, null, null, isDefinitivoOProvvisorio);
            // for each prop leghiamola all'istanza
            objClassInstance.SetProperties(objClassInstance.Properties.Values.Select(y =>
            {
                // la classe di quella proprietà
                y.ObjClassProperty = propertiesDictionary[y.Name];

                // se ci sono allegati puntati da properties
                y.Attachments = objAttachments?.Where(a => a.ObjClassPropertyId == y.ObjClassPropertyId).ToList();

                // All attachments of the instance come from one DAL call and are split per
                // property by ObjClassPropertyId; a property with no attachment gets an empty
                // list.
                return y;
            }).ToList());
            #endregion

            return objClassInstance;
        }

        /// <summary>
        /// Wraps the fully loaded instance, including attachments, in an exchange object and
        /// returns null instead when the instance does not exist.
        /// </summary>
        public ObjClassInstanceExchange GetObjClassInstanceExchange(string id, bool isDefinitivoOProvvisorio)
        {
            ObjClassInstance objClassInstance = GetObjClassInstance(id, isDefinitivoOProvvisorio);
            if (objClassInstance == null)
            {
                return null;
            }
            return new ObjClassInstanceExchange(objClassInstance);
        }

        /// <summary>
        /// Passa da provvisorio a definitivo.
        /// </summary>
        /// <param name="id"></param>
        public void SwapObjClassInstanceFromProvvisorioToDefinitivo(string id)
        {
            // The provisional copy is loaded with its properties and attachments, so the move
            // carries all of them.
            ObjClassInstance objClassInstance = GetObjClassInstance(id, false);
            if (objClassInstance == null)
            {
                throw new Exception("ObjClassInstance " + id + " Provvisorio non trovato");
            }
            SwapObjClassInstanceFromProvvisorioToDefinitivo(objClassInstance);
        }

        /// <summary>
        /// Any definitive copy is removed first, so the save inside InsertOrUpdateObjClassInstance
        /// finds no stored instance there and takes the insert path even when the id is set. The
        /// provisional copy is deleted only after the insert has succeeded; if the insert throws,
        /// the provisional data remains.
        /// </summary>
        public void SwapObjClassInstanceFromProvvisorioToDefinitivo(ObjClassInstance objClassInstance)
        {
            //delete from Definitivo
            this.DeleteObjClassInstance(objClassInstance.Id, true);
            //insert to Definitivo
            objClassInstance.IsDefinitivoOProvvisorio = true;
            // The flag is switched before the save, so every write goes to the definitive store
            // under the same id.
            this.InsertOrUpdateObjClassInstance(objClassInstance);
            //delete from provvisorio
            this.DeleteObjClassInstance(objClassInstance.Id, false);
        }

        public void SwapObjClassInstanceFromProvvisorioToDefinitivo(ObjClassInstanceExchange objClassInstanceExchange)
        {
            // The exchange object is turned back into an instance and follows the same delete,
            // insert, delete sequence.
            var objClassInstance = new ObjClassInstance(objClassInstanceExchange);
            SwapObjClassInstanceFromProvvisorioToDefinitivo(objClassInstance);
        }

        /// <summary>
        /// Passa da definitivo a provvisorio.
        /// </summary>
        /// <param name="id"></param>
        public void SwapObjClassInstanceFromDefinitivoToProvvisorio(string id)
        {
            // Loads the definitive copy with its properties and attachments and throws when it
            // does not exist.
            ObjClassInstance objClassInstance = GetObjClassInstance(id, true);
            if (objClassInstance == null)
            {
                throw new Exception("ObjClassInstance " + id + " Definitivo non trovato");
            }
            SwapObjClassInstanceFromDefinitivoToProvvisorio(objClassInstance);
        }

        /// <summary>
        /// Mirror of the move to definitive: the provisional copy is cleared first, the instance is
        /// inserted there, and the definitive copy is removed last.
        /// </summary>
        public void SwapObjClassInstanceFromDefinitivoToProvvisorio(ObjClassInstance objClassInstance)
        {
            //delete from Provvisorio
            this.DeleteObjClassInstance(objClassInstance.Id, false);
            //insert to Provvisorio
            objClassInstance.IsDefinitivoOProvvisorio = false;
            // With the flag now false, the save inserts into the provisional store, whose copy the
            // first delete has just cleared.
            this.InsertOrUpdateObjClassInstance(objClassInstance);
            //delete from Definitivo
            this.DeleteObjClassInstance(objClassInstance.Id, true);
        }

        public void SwapObjClassInstanceFromDefinitivoToProvvisorio(ObjClassInstanceExchange objClassInstanceExchange)
        {
            // Converts the exchange object back into an instance and follows the same three-step
            // move to provisional.
            var objClassInstance = new ObjClassInstance(objClassInstanceExchange);
            SwapObjClassInstanceFromDefinitivoToProvvisorio(objClassInstance);
        }
    }
}

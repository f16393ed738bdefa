/*
 * Declares the data-access contract for object-class instances, their property values and
 * attachments, plus class and property definitions. Reads return single entities or lists; writes
 * come as Insert, Update and Delete methods taking entity lists or key values. Every Insert,
 * Update and Delete method accepts an optional dbConnection, typed as object so the contract stays
 * independent of any database provider's connection type. The environment contract exposes an
 * implementation through its ObjClassDAL property.
 */
using System.Collections.Generic;
using Login.BraneLio.Entity;

namespace Login.BraneLio.Entity.Interface
{
    public interface IObjClassDAL
    {
        /// <summary>
        /// Every parameter is optional, so a bare call is legal. isActive defaults to null but
        /// isInoltratiODaInoltrare defaults to false, so a caller wanting null for the latter must
        /// pass it explicitly.
        /// </summary>
        List<ObjClassInstance> GetObjClassInstances(int? objClassId = null, string instanceId = null, bool isDefinitivoOProvvisorio = false, bool? isActive = null, bool isEstraiContenutoBLOB = false, bool? isInoltratiODaInoltrare = false);

        /// <summary>
        /// Unlike the list query, both flags here have no default and must always be supplied.
        /// </summary>
        ObjClassInstance GetObjClassInstance(string instanceId, bool isDefinitivoOProvvisorio, bool isEstraiContenutoBLOB);

        List<ObjClassPropertyInstance> GetObjClassPropertiesInstance(string instanceId, int? propertyId, bool isDefinitivoOProvvisorio, bool isEstraiContenutoBLOB = false);

        ObjClassInstance GetObjClassInstanceFromIdInstanceWithoutProperties(string instanceId, bool isDefinitivoOProvvisorio);

        int DeleteObjClassPropertiesInstance(string instanceId, int? propertyId, bool isDefinitivoOProvvisorio, object dbConnection = null);

        int DeleteObjClassInstance(string instanceId, bool isDefinitivoOProvvisorio, object dbConnection = null);

        void InsertObjClassInstance(ObjClassInstance objClassInstance, object dbConnection = null);

        void UpdateObjClassInstance(ObjClassInstance objClassInstance, object dbConnection = null);

        void InsertObjClassPropertyInstances(List<ObjClassPropertyInstance> objClassPropertyInstances, bool isDefinitivoOProvvisorio, object dbConnection = null);

        int UpdateObjClassPropertyInstances(List<ObjClassPropertyInstance> objClassPropertyInstances, bool isDefinitivoOProvvisorio, object dbConnection = null);

        int DeleteObjClassPropertyInstances(List<ObjClassPropertyInstance> objClassPropertyInstances, bool isDefinitivoOProvvisorio, object dbConnection = null);

        List<ObjClassProperty> GetObjClassProperties(int objClassId, int? propertyId, bool? isActive);
        
        List<ObjClass> GetObjClass(int? objClassId, string objClassName);

        List<ObjAttachment> GetObjAttachments(string instanceId, int? propertyId, int? attachmentId, bool isDefinitivoOProvvisorio);

        void InsertObjAttachments(List<ObjAttachment> objAttachments, bool isDefinitivoOProvvisorio, object dbConnection = null);

        int UpdateObjAttachments(List<ObjAttachment> objAttachments, bool isDefinitivoOProvvisorio, object dbConnection = null);

        /// <summary>
        /// Overload deleting by entity list; the next one deletes by instance, property and
        /// attachment keys.
        /// </summary>
        int DeleteObjClassAttachments(List<ObjAttachment> objAttachments, bool isDefinitivoOProvvisorio, object dbConnection = null);

        int DeleteObjClassAttachments(string instanceId, int? propertyId, int? attachmentId, bool isDefinitivoOProvvisorio, object dbConnection = null);

        /// <summary>
        /// Unlike SetTokenObjClassInstance, this method takes no isDefinitivoOProvvisorio flag.
        /// </summary>
        void SetStatoObjClassInstance(string instanceId, InfoSendObjClass infoInoltro);
        
        void SetTokenObjClassInstance(string instanceId, int? tokenId, bool isDefinitivoOProvvisorio);

        /// <summary>
        /// Old and new states arrive as strings, so callers serialize the instance before calling.
        /// </summary>
        void LogObjClassInstance(int idRecord, string instanceId, string objClassInstanceExchangeNewString,
                                 string objClassInstanceExchangeOldString, int? tokenId, string userId);
    }
}

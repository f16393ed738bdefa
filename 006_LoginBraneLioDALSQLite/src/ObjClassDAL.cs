/*
 * Reads and writes SQLite rows for class instances, their property values, their attachments and
 * the class and property definitions behind them. Each public method assembles one SQL string,
 * binds named parameters through SupportDAL.AddParameter and runs the command on the connection
 * that SQLiteSingleConnection returns for the connection string in Ambiente. Instance,
 * property-value and attachment tables exist in two forms: GetTableName picks the plain name for
 * definitive data or the "a_" name for provisional data, and only the provisional instance table
 * carries the dispatch-state columns. Rows read back are turned into entities by helpers in
 * Common.ObjClass or by inline mapping loops. The list-based write methods reuse one prepared
 * command per call and rebind it for every item.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Interface;
using Login.SQL.Utility;
using Login.SQLite.Utility;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Login.BraneLio.DAL.SQLite
{
    /// <summary>
    /// Implements IObjClassDAL against SQLite and keeps no state except the environment passed to
    /// the constructor. Every method obtains its connection on each call, so methods can be called
    /// in any order. The optional dbConnection arguments on the write methods are never read in
    /// this class.
    /// </summary>
    public class ObjClassDAL : IObjClassDAL
    {
        /// <summary>
        /// Read-only after construction; every query reads SQLiteConnectionString from it to obtain
        /// the connection.
        /// </summary>
        private IAmbiente Ambiente { get; }

        /// <summary>
        /// The environment object is stored as given and is not checked here. A null value only
        /// fails later, when a method reads SQLiteConnectionString from it.
        /// </summary>
        public ObjClassDAL(IAmbiente ambiente)
        {
            this.Ambiente = ambiente;
        }

        /// <summary>
        /// Restituisce il nome della tabella a seconda che la chiamata sia per i dati definitivi o per i dati provvisori
        /// </summary>
        /// <param name="isDefinitivoOProvvisorio">true: dati definitivi; false: dati provvisori</param>
        /// <param name="tableName">nome della tabella da istanziare in uno dei due modi possibili</param>
        private static string GetTableName(bool isDefinitivoOProvvisorio, string tableName)
        {
            // The name is built by plain string concatenation and then pasted into SQL text. For
            // example, true with "obj_class_inst" gives "obj_class_inst", and false gives
            // "a_obj_class_inst". Every caller in this class passes a fixed literal, never user
            // input.
            if (isDefinitivoOProvvisorio)
                return tableName;
            else
                return "a_" + tableName;
        }

        /// <summary>
        /// Restituisce la classe dell'istanza associata all'id passato in argomento
        /// </summary>
        /// <param name="objClassId"></param>
        /// <param name="instanceId"></param>
        /// <returns>la classe dell'istanza associata all'id passato in argomento</returns>
        public List<ObjClassInstance> GetObjClassInstances(int? objClassId, string instanceId, bool isDefinitivoOProvvisorio, bool? isActive, bool isEstraiContenutoBLOB, bool? isInoltratiODaInoltrare)
        {
            List<ObjClassInstance> retVal;

            // The query returns one row per property value of each instance, not one row per
            // instance. The helper called below receives all of these rows and builds the instance
            // list from them. In this query CUSER is taken from the property-value row (CPI);
            // GetObjClassInstance takes it from the instance row (CIN).
            string sqlStatement = @"SELECT
                                       CIN.ID
                                      ,CIN.OBJ_CLASS_ID
                                      ,CPI.OBJ_CLASS_PROPERTY_ID
                                      ,CPR.NAME
                                      ,CPI.CUSER
                                      ,CPI.INSERTOPERATION
                                      ,CPI.LASTOPERATION
                                      ,CIN.ISACTIVE
                                      ,CIN.INSERTOPERATION AS INSERTOPERATION_C
                                      ,CIN.LASTOPERATION AS LASTOPERATION_C
                                      ,CIN.TOKEN_ID";
            // BLOBVALUE is selected only on request. The same flag goes to
            // GetObjClassInstancesFromReader, so the helper knows whether that column exists in
            // the reader. The flag and the column list must stay in step.
            if (isEstraiContenutoBLOB == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, ",CPI.BLOBVALUE");
            SQLUtility.AccodaSQLStatement(ref sqlStatement, @"      ,CPI.DATEVALUE
                                      ,CPI.DECIMALVALUE
                                      ,CPI.INTEGERVALUE
                                      ,CPI.STRINGVALUE
                                      ,CPI.TEXTVALUE 
                                      ,CPI.OBJ_CLASS_INSTANCE_ID_VALUE
                                      ,CPI.EXTERNALCLASSVALUE");
            // These dispatch-state columns are added only for provisional data, because only the
            // "a_" instance table is queried with them. The helper receives
            // isDefinitivoOProvvisorio so that it reads them only in that case.
            if (isDefinitivoOProvvisorio == false)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, @"   ,CIN.NSTAT_DINOL
                                      ,CIN.BERRO_DINOL
                                      ,CIN.TERRO_DINOL
                                      ,CIN.DINIZ_DINOL
                                      ,CIN.DFINE_DINOL
                                      ,CIN.BANNU_DINOL
                                      ,CIN.BLOCK_DSERV");
            // The comma-separated FROM list with equality conditions works as inner joins. An
            // instance with no value row for an active property of its class therefore returns no
            // rows and is absent from the result. Property definitions always come from
            // OBJ_CLASS_PROPERTY, whichever data set is chosen.
            SQLUtility.AccodaSQLStatement(ref sqlStatement, @"  FROM
                                       OBJ_CLASS_PROPERTY CPR
                                      ," + GetTableName(isDefinitivoOProvvisorio, "obj_class_inst") + @" CIN
                                      ," + GetTableName(isDefinitivoOProvvisorio, "obj_class_property_inst") + @" CPI
                                   WHERE
                                       CPR.ISACTIVE = 1
                                   AND CPR.OBJ_CLASS_ID = CIN.OBJ_CLASS_ID
                                   AND CPI.OBJ_CLASS_INSTANCE_ID = CIN.ID
                                   AND CPI.OBJ_CLASS_PROPERTY_ID = CPR.OBJ_CLASS_PROPERTY_ID");

            // Each optional filter is appended here and its parameter is bound further down under
            // the same test. If the two tests ever differ, a placeholder is left without a value
            // or a parameter is bound that the SQL does not use.
            if (objClassId.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CIN.OBJ_CLASS_ID = @obj_class_id");
            if (isActive.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CIN.ISACTIVE = @isactive");
            // A null or empty instanceId means no filter on ID. A whitespace-only id is still
            // applied as a filter, because only IsNullOrEmpty is tested.
            if (String.IsNullOrEmpty(instanceId) == false)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CIN.ID = @id");
            // This applies only to provisional data, since the definitive table has no
            // NSTAT_DINOL. IFNULL counts a null status as 0. With true the condition becomes "=
            // 99"; with false it becomes "< 99", so rows with a null status are included. A null
            // isInoltratiODaInoltrare adds no status filter.
            if (isDefinitivoOProvvisorio == false && isInoltratiODaInoltrare.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND IFNULL(CIN.NSTAT_DINOL, 0) " + (isInoltratiODaInoltrare.Value == true ? "=" : " < ") + " 99");
            // Sorting by instance ID keeps all rows that belong to one instance next to each other
            // in the result.
            SQLUtility.AccodaSQLStatement(ref sqlStatement, @"ORDER BY
                                    CIN.ID");

            // The using block disposes the command. The connection comes from
            // SQLiteSingleConnection and is not disposed here.
            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                if (objClassId.HasValue == true)
                    SupportDAL.AddParameter(cmd, "obj_class_id", objClassId);
                if (isActive.HasValue == true)
                    SupportDAL.AddParameter(cmd, "isactive", isActive.GetValueOrDefault() == true ? 1 : 0);
                if (String.IsNullOrEmpty(instanceId) == false)
                    SupportDAL.AddParameter(cmd, "id", instanceId);

                cmd.CommandType = CommandType.Text;
                // The reader is read completely by the helper before it is closed below.
                var dr = SupportDAL.GetDataReader(cmd);

                retVal = Common.ObjClass.GetObjClassInstancesFromReader(dr, isDefinitivoOProvvisorio, isEstraiContenutoBLOB);

                // The reader is closed and disposed explicitly, because it is not declared in a
                // using block.
                dr.Close();
                dr.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Restituisce la classe dell'istanza associata all'id passato in argomento
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns>la classe dell'istanza associata all'id passato in argomento</returns>
        public ObjClassInstance GetObjClassInstance(string instanceId, bool isDefinitivoOProvvisorio, bool isEstraiContenutoBLOB)
        {
            // This stays null when the reader helper yields no instance. That happens if the id
            // does not exist or if the instance has no value rows for active properties.
            ObjClassInstance retVal = null;

            // The column list mirrors GetObjClassInstances, so that the same reader helper can be
            // used. Unlike that method, CUSER here comes from the instance row (CIN).
            string sqlStatement = @"SELECT
                                       CIN.ID
                                      ,CIN.OBJ_CLASS_ID
                                      ,CPI.OBJ_CLASS_PROPERTY_ID
                                      ,CPR.NAME
                                      ,CIN.CUSER
                                      ,CPI.INSERTOPERATION
                                      ,CPI.LASTOPERATION
                                      ,CIN.ISACTIVE
                                      ,CIN.INSERTOPERATION AS INSERTOPERATION_C
                                      ,CIN.LASTOPERATION AS LASTOPERATION_C
                                      ,CIN.TOKEN_ID";
            if (isEstraiContenutoBLOB == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, ",CPI.BLOBVALUE");
            SQLUtility.AccodaSQLStatement(ref sqlStatement, @"      ,CPI.DATEVALUE
                                      ,CPI.DECIMALVALUE
                                      ,CPI.INTEGERVALUE
                                      ,CPI.STRINGVALUE
                                      ,CPI.TEXTVALUE 
                                      ,CPI.OBJ_CLASS_INSTANCE_ID_VALUE
                                      ,CPI.EXTERNALCLASSVALUE");
            if (isDefinitivoOProvvisorio == false)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, @"   ,CIN.NSTAT_DINOL
                                      ,CIN.BERRO_DINOL
                                      ,CIN.TERRO_DINOL
                                      ,CIN.DINIZ_DINOL
                                      ,CIN.DFINE_DINOL
                                      ,CIN.BANNU_DINOL
                                      ,CIN.BLOCK_DSERV");
            // The instance ID is a fixed condition here, not an optional one. No ISACTIVE filter
            // is applied to the instance itself, so inactive instances are returned too. Only the
            // property definitions must be active.
            SQLUtility.AccodaSQLStatement(ref sqlStatement, @"   FROM
                                       OBJ_CLASS_PROPERTY CPR
                                      ," + GetTableName(isDefinitivoOProvvisorio, "obj_class_inst") + @" CIN
                                      ," + GetTableName(isDefinitivoOProvvisorio, "obj_class_property_inst") + @" CPI
                                   WHERE
                                       CIN.ID = @id
                                   AND CPR.OBJ_CLASS_ID = CIN.OBJ_CLASS_ID
                                   AND CPR.ISACTIVE = 1
                                   AND CPI.OBJ_CLASS_INSTANCE_ID = CIN.ID
                                   AND CPI.OBJ_CLASS_PROPERTY_ID = CPR.OBJ_CLASS_PROPERTY_ID");

            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // The id is always bound, because the WHERE clause above always references @id.
                SupportDAL.AddParameter(cmd, "id", instanceId);

                cmd.CommandType = CommandType.Text;
                var dr = SupportDAL.GetDataReader(cmd);

                // Only the first instance built from the rows is kept. Because every row is
                // filtered on the single id, at most one distinct instance can come back.
                retVal = Common.ObjClass.GetObjClassInstancesFromReader(dr, isDefinitivoOProvvisorio, isEstraiContenutoBLOB).FirstOrDefault();

                dr.Close();
                dr.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Restituisce le proprietà del'istanza passata in argomento
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns>le proprietà del'istanza passata in argomento</returns>
        public List<ObjClassPropertyInstance> GetObjClassPropertiesInstance(string instanceId, int? propertyId, bool isDefinitivoOProvvisorio, bool isEstraiContenutoBLOB)
        {
            List<ObjClassPropertyInstance> retVal;

            // OBJ_CLASS_INSTANCE_ID is not selected. The instance id is therefore set on each
            // result after mapping, from the argument. Data type and property type come from the
            // property definition, through the JOIN below.
            string sqlStatement = @"SELECT
                                       CPI.OBJ_CLASS_PROPERTY_ID
                                      ,CPI.OBJ_CLASS_ID
                                      ,CPI.CUSER
                                      ,CPI.INSERTOPERATION
                                      ,CPI.LASTOPERATION";
            if (isEstraiContenutoBLOB == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, ",CPI.BLOBVALUE");
            // This JOIN uses both class and property id. A value row whose property definition has
            // been removed from OBJ_CLASS_PROPERTY is dropped. Unlike the instance queries,
            // inactive property definitions are not excluded here.
            SQLUtility.AccodaSQLStatement(ref sqlStatement, @"      ,CPI.DATEVALUE
                                      ,CPI.DECIMALVALUE
                                      ,CPI.INTEGERVALUE
                                      ,CPI.STRINGVALUE
                                      ,CPI.TEXTVALUE
                                      ,CPI.OBJ_CLASS_INSTANCE_ID_VALUE
                                      ,CPI.EXTERNALCLASSVALUE
                                      ,CPR.NAME
                                      ,CPR.OBJ_DATA_TYPE_ID
                                      ,CPR.OBJ_PROPERTY_TYPE_ID
                                   FROM
                                       " + GetTableName(isDefinitivoOProvvisorio, "obj_class_property_inst") + @" CPI
                                            JOIN 
                                       OBJ_CLASS_PROPERTY CPR ON (    CPR.OBJ_CLASS_ID = CPI.OBJ_CLASS_ID
                                                                  AND CPR.OBJ_CLASS_PROPERTY_ID = CPI.OBJ_CLASS_PROPERTY_ID
                                                                 )
                                   WHERE
                                       CPI.OBJ_CLASS_INSTANCE_ID = @obj_class_instance_id");
            // When propertyId is null, every value row of the instance is returned. When it has a
            // value, at most the rows of that single property are returned.
            if (propertyId.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CPI.OBJ_CLASS_PROPERTY_ID = @obj_class_property_id");
            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "obj_class_instance_id", instanceId);
                if (propertyId.HasValue == true)
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", propertyId);

                cmd.CommandType = CommandType.Text;
                var dr = SupportDAL.GetDataReader(cmd);

                // Mapping is delegated to the shared helper. isEstraiContenutoBLOB tells it
                // whether BLOBVALUE was selected.
                retVal = Common.ObjClass.GetObjClassPropertiesInstance(dr, isEstraiContenutoBLOB);
                dr.Close();
                dr.Dispose();
            }
            // Each mapped item gets the instanceId passed in, because the SELECT above does not
            // return it. The same objects are changed and then collected into a new list. For an
            // empty result the list is empty, never null, as long as the helper returns a list.
            return retVal.Select(x =>
            {
                x.InstanceId = instanceId;
                return x;
            }).ToList();
        }

        /// <summary>
        /// Restituisce le informazioni di una classe istanziata dato il suo ID esclidendo le proprietà 
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns>informazioni di una classe istanziata dato il suo ID escludendo le proprietà</returns>
        public ObjClassInstance GetObjClassInstanceFromIdInstanceWithoutProperties(string instanceId, bool isDefinitivoOProvvisorio)
        {
            ObjClassInstance retVal;

            // Only instance-level fields are read, plus the class type and class name from
            // OBJ_CLASS. No property-value table is touched, so instances without values are still
            // found.
            string sqlStatement = @"SELECT
                                        CIN.ID
                                       ,CIN.OBJ_CLASS_ID
                                       ,CIN.CUSER
                                       ,CIN.INSERTOPERATION
                                       ,CIN.LASTOPERATION
                                       ,CIN.ISACTIVE
                                       ,CIN.TOKEN_ID
                                       ,CLA.OBJ_CLASS_TYPE_ID
                                       ,CLA.NAME";

            // The dispatch columns are added for provisional data only. The reader helper gets the
            // same flag, so that it reads them only then.
            if (isDefinitivoOProvvisorio == false)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, @"   ,CIN.NSTAT_DINOL
                                      ,CIN.BERRO_DINOL
                                      ,CIN.TERRO_DINOL
                                      ,CIN.DINIZ_DINOL
                                      ,CIN.DFINE_DINOL
                                      ,CIN.BANNU_DINOL
                                      ,CIN.BLOCK_DSERV");

            // The inner JOIN requires a matching OBJ_CLASS row. An instance whose class id is
            // absent from OBJ_CLASS gives no row, and the method returns null.
            SQLUtility.AccodaSQLStatement(ref sqlStatement, @"     FROM
                                        " + GetTableName(isDefinitivoOProvvisorio, "obj_class_inst") + @"  CIN
                                        JOIN OBJ_CLASS CLA ON (CLA.OBJ_CLASS_ID = CIN.OBJ_CLASS_ID)
                                    WHERE
                                        CIN.ID = @instanceId");

            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "instanceId", instanceId);

                cmd.CommandType = CommandType.Text;

                var dr = SupportDAL.GetDataReader(cmd);
                // The helper's result is checked for null as well as for being empty before the
                // first element is used.
                var retHelper = Login.BraneLio.DAL.Common.ObjClass.GetObjClassInstancesWithoutPopertiesFromReader(dr, isDefinitivoOProvvisorio);

                // If several rows came back, only the first is returned. If none came back, the
                // result is null.
                if (retHelper != null && retHelper.Any() )
                    retVal = retHelper.First();
                else
                    retVal = null;

                dr.Close();
                dr.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Cancella le informazioni che definiscono DBA le proprietà di una istanza dato il suo ID
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns>restituisce il numero di righe modificate</returns>
        public int DeleteObjClassPropertiesInstance(string instanceId, int? propertyId, bool isDefinitivoOProvvisorio, object dbConnection = null)
        {
            int retVal;
            // Removes property-value rows of one instance from the definitive or provisional
            // table. The instance row and its attachments are stored in other tables and are not
            // affected.
            string sqlStatement = @"DELETE FROM 
                                        " + GetTableName(isDefinitivoOProvvisorio, "obj_class_property_inst") + @"
                                    WHERE
                                        OBJ_CLASS_INSTANCE_ID = @instanceId";
            // When propertyId is null, every value row of the instance is deleted. When it has a
            // value, only the rows of that property are deleted.
            if (propertyId.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND OBJ_CLASS_PROPERTY_ID = @obj_class_property_id");
            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "instanceId", instanceId);
                if (propertyId.HasValue == true)
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", propertyId);
               
                // Returns the number of rows deleted. 0 means nothing matched, and that is not
                // treated as an error.
                retVal = cmd.ExecuteNonQuery();
            }
            return retVal;
        }

        /// <summary>
        /// Cancella l'istanza dato il suo ID
        /// </summary>
        /// <param name="instanceId"></param>
        /// <returns>restituisce il numero di righe modificate</returns>
        public int DeleteObjClassInstance(string instanceId, bool isDefinitivoOProvvisorio, object dbConnection = null)
        {
            int retVal;
            // Deletes only the instance row. Property values and attachments are removed through
            // DeleteObjClassPropertiesInstance and DeleteObjClassAttachments. The return value is
            // the number of rows removed: 0 or, for a unique ID, 1.
            string sqlStatement = @"DELETE FROM 
                                        " + GetTableName(isDefinitivoOProvvisorio, "obj_class_inst") + @"
                                    WHERE
                                        ID = @instanceId";
            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "instanceId", instanceId);

                retVal = cmd.ExecuteNonQuery();
            }
            return retVal;
        }

        /// <summary>
        /// Inserisce l'istanza passata in argomento
        /// </summary>
        /// <param name="objClassInstance"></param>
        /// <param name="dbConnection">presente per il polimorfismo, non usato</param>
        public void InsertObjClassInstance(ObjClassInstance objClassInstance, object dbConnection = null)
        {
            // The target table follows the entity's own IsDefinitivoOProvvisorio flag, not a
            // separate argument. The dispatch-state columns are not written here; on the
            // provisional table they are set afterwards through SetStatoObjClassInstance.
            string sqlStatement = @"INSERT INTO 
                                        " + GetTableName(objClassInstance.IsDefinitivoOProvvisorio, "obj_class_inst") + @"
                                   (   ID
                                      ,OBJ_CLASS_ID
                                      ,CUSER
                                      ,INSERTOPERATION
                                      ,LASTOPERATION
                                      ,ISACTIVE
                                      ,TOKEN_ID
                                   )
                                   VALUES
                                   (
                                       @id
                                      ,@obj_class_id
                                      ,@cuser
                                      ,@insertoperation
                                      ,@lastoperation
                                      ,@isactive
                                      ,@token_id
                                   )";
            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                // ID is supplied by the caller, so an insert with an existing id fails if the
                // table enforces uniqueness on ID.
                SupportDAL.AddParameter(cmd, "id", objClassInstance.Id);
                SupportDAL.AddParameter(cmd, "obj_class_id", objClassInstance.ObjClassId);
                SupportDAL.AddParameter(cmd, "cuser", objClassInstance.UserId);
                // Both timestamps use local time from DateTime.Now. They are taken in two separate
                // calls and can differ by a few ticks.
                SupportDAL.AddParameter(cmd, "insertoperation", DateTime.Now);
                SupportDAL.AddParameter(cmd, "lastoperation", DateTime.Now);
                SupportDAL.AddParameter(cmd, "isactive", objClassInstance.IsActive, true);
                SupportDAL.AddParameter(cmd, "token_id", objClassInstance.TokenId);


                // The row count is discarded. A failing insert surfaces only as the exception
                // thrown by ExecuteNonQuery.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// aggiorna le istanza passata in argomento
        /// </summary>
        /// <param name="objClassInstance"></param>
        /// <param name="dbConnection"></param>
        public void UpdateObjClassInstance(ObjClassInstance objClassInstance, object dbConnection = null)
        {
            // ID, INSERTOPERATION and TOKEN_ID are left unchanged; the token is changed through
            // SetTokenObjClassInstance. LASTOPERATION is always reset to now. The table again
            // follows the entity's IsDefinitivoOProvvisorio flag.
            string sqlStatement = @"UPDATE
                                        " + GetTableName(objClassInstance.IsDefinitivoOProvvisorio, "obj_class_inst") + @"
                                   SET
                                       OBJ_CLASS_ID = @obj_class_id
                                      ,CUSER = @cuser
                                      ,LASTOPERATION = @lastoperation
                                      ,ISACTIVE = @isactive                                   
                                   WHERE
                                       ID = @id";
            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;

                SupportDAL.AddParameter(cmd, "obj_class_id", objClassInstance.ObjClassId);
                SupportDAL.AddParameter(cmd, "cuser", objClassInstance.UserId);
                SupportDAL.AddParameter(cmd, "lastoperation", DateTime.Now);
                SupportDAL.AddParameter(cmd, "isactive", objClassInstance.IsActive, true);
                SupportDAL.AddParameter(cmd, "id", objClassInstance.Id);

                // The affected-row count is not returned. An id that matches no row passes
                // silently.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserisce le proprietà di una istanza passata in argomento
        /// </summary> 
        /// <param name="objClassPropertyInstances"></param>
        public void InsertObjClassPropertyInstances(List<ObjClassPropertyInstance> objClassPropertyInstances, bool isDefinitivoOProvvisorio, object dbConnection = null)
        {
            // The method name is used only to label exceptions raised in the loop below.
            string methodName = "InsertObjClassPropertyInstances";
            // A null list is treated as nothing to insert. An empty list also writes nothing and
            // never prepares the command.
            if (objClassPropertyInstances == null) return;

            // Every value column is written for every item, whatever the data type of the
            // property. Columns that do not apply receive whatever AddParameter binds for the
            // item's unset value.
            string sqlStatement = @"INSERT INTO
                                    " + GetTableName(isDefinitivoOProvvisorio, "obj_class_property_inst") + @"
                                    (
                                         OBJ_CLASS_INSTANCE_ID
                                        ,OBJ_CLASS_ID
                                        ,OBJ_CLASS_PROPERTY_ID
                                        ,CUSER
                                        ,INSERTOPERATION
                                        ,LASTOPERATION
                                        ,BLOBVALUE
                                        ,DATEVALUE
                                        ,DECIMALVALUE
                                        ,INTEGERVALUE
                                        ,STRINGVALUE
                                        ,TEXTVALUE
                                        ,OBJ_CLASS_INSTANCE_ID_VALUE
                                        ,EXTERNALCLASSVALUE
                                    )
                                    VALUES
                                    (
                                         @obj_class_instance_id
                                        ,@obj_class_id
                                        ,@obj_class_property_id
                                        ,@cuser
                                        ,@insertoperation
                                        ,@lastoperation
                                        ,@blobvalue
                                        ,@datevalue
                                        ,@decimalvalue
                                        ,@integervalue
                                        ,@stringvalue
                                        ,@textvalue
                                        ,@obj_class_instance_id_value
                                        ,@externalclassvalue
                                    )";

            // One command serves the whole list and is not placed in a using block. It is rebound
            // for each item instead of being rebuilt.
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;
            bool fPrepared = false;
            foreach (var item in objClassPropertyInstances)
            {
                try
                {
                    // The command is prepared once, on the first item. Later items only swap
                    // parameters.
                    if (fPrepared == false)
                    {
                        cmd.Prepare();
                        fPrepared = true;
                    }
                    // The previous item's parameters are removed first. Otherwise AddParameter
                    // would add duplicate names to the same command.
                    cmd.Parameters.Clear();

                    SupportDAL.AddParameter(cmd, "obj_class_instance_id", item.InstanceId);
                    SupportDAL.AddParameter(cmd, "obj_class_id", item.ObjClassId);
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", item.ObjClassPropertyId);
                    SupportDAL.AddParameter(cmd, "cuser", item.UserId);
                    // The timestamps are taken per item, so rows in one batch can carry slightly
                    // different times.
                    SupportDAL.AddParameter(cmd, "insertoperation", DateTime.Now);
                    SupportDAL.AddParameter(cmd, "lastoperation", DateTime.Now);
                    SupportDAL.AddParameter(cmd, "blobvalue", item.BlobValue);
                    SupportDAL.AddParameter(cmd, "datevalue", item.DateTimeValue);
                    SupportDAL.AddParameter(cmd, "decimalvalue", item.DecimalValue);
                    SupportDAL.AddParameter(cmd, "integervalue", item.IntegerValue);
                    SupportDAL.AddParameter(cmd, "stringvalue", item.StringValue);
                    SupportDAL.AddParameter(cmd, "textvalue", item.TextValue);
                    SupportDAL.AddParameter(cmd, "obj_class_instance_id_value", item.InstanceIdValue);
                    SupportDAL.AddParameter(cmd, "externalclassvalue", item.ExternalClassIdValue);
                    // Rows are inserted one at a time. When an item fails, the rows of earlier
                    // items are not undone by this loop.
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // The loop stops at the first failure. The new exception's message holds the
                    // original exception text, followed on new lines by the failing item's
                    // InstanceId and ObjClassPropertyId. The original is not attached as
                    // InnerException.
                    throw new Exception("Errore in " + methodName + ": " + String.Format("{0}{1}{2}", ex, Environment.NewLine, item.InstanceId) + String.Format("{0}{1}", Environment.NewLine, item.ObjClassPropertyId));
                }
            }
        }

        /// <summary>
        /// Aggiorna le proprietà di una istanza passata in argomento
        /// </summary>
        /// <param name="objClassPropertyInstances"></param>
        /// <returns>restituisce il numero di righe modificate</returns>
        public int UpdateObjClassPropertyInstances(List<ObjClassPropertyInstance> objClassPropertyInstances, bool isDefinitivoOProvvisorio, object dbConnection = null)
        {
            // The method name is used only in the messages of exceptions raised in the loop.
            string methodName = "UpdateObjClassPropertyInstances";
            // Accumulates the rows changed across all items. An empty list returns 0 without
            // preparing the command.
            int retVal = 0;
            // A value row is identified by instance, class and property together.
            // EXTERNALCLASSVALUE is rewritten together with the other value columns.
            string sqlStatement = @"UPDATE
                                       " + GetTableName(isDefinitivoOProvvisorio, "obj_class_property_inst") + @"
                                    SET
                                         CUSER = @cuser
                                        ,LASTOPERATION = @lastoperation
                                        ,BLOBVALUE = @blobvalue
                                        ,DATEVALUE = @datevalue
                                        ,DECIMALVALUE = @decimalvalue
                                        ,INTEGERVALUE = @integervalue
                                        ,STRINGVALUE = @stringvalue
                                        ,TEXTVALUE = @textvalue
                                        ,OBJ_CLASS_INSTANCE_ID_VALUE = @obj_class_instance_id_value
                                        ,EXTERNALCLASSVALUE = @externalclassvalue
                                    WHERE
                                         OBJ_CLASS_INSTANCE_ID = @obj_class_instance_id
                                    AND OBJ_CLASS_ID = @obj_class_id
                                    AND OBJ_CLASS_PROPERTY_ID = @obj_class_property_id";
            // One command is reused for every item in the list and is not disposed by this method.
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;
            bool fPrepared = false;

            // A null list is not checked here; iterating it throws a NullReferenceException before
            // any row is written.
            foreach (var item in objClassPropertyInstances)
            {
                try
                {
                    if (fPrepared == false)
                    {
                        cmd.Prepare();
                        fPrepared = true;
                    }
                    // Parameters are cleared before rebinding, so each item runs with exactly the
                    // thirteen values bound below.
                    cmd.Parameters.Clear();
                    SupportDAL.AddParameter(cmd, "cuser", item.UserId);
                    SupportDAL.AddParameter(cmd, "lastoperation", DateTime.Now);
                    SupportDAL.AddParameter(cmd, "blobvalue", item.BlobValue);
                    SupportDAL.AddParameter(cmd, "datevalue", item.DateTimeValue);
                    SupportDAL.AddParameter(cmd, "decimalvalue", item.DecimalValue);
                    SupportDAL.AddParameter(cmd, "integervalue", item.IntegerValue);
                    SupportDAL.AddParameter(cmd, "stringvalue", item.StringValue);
                    SupportDAL.AddParameter(cmd, "textvalue", item.TextValue);
                    SupportDAL.AddParameter(cmd, "obj_class_instance_id_value", item.InstanceIdValue);
                    SupportDAL.AddParameter(cmd, "externalclassvalue", item.ExternalClassIdValue);
                    SupportDAL.AddParameter(cmd, "obj_class_instance_id", item.InstanceId);
                    SupportDAL.AddParameter(cmd, "obj_class_id", item.ObjClassId);
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", item.ObjClassPropertyId);
                    // Each item's count is added to the total. For example, three items of which
                    // only two match existing rows return 2; an item with no matching row adds 0
                    // and does not fail.
                    retVal += cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Any failure ends the loop. Earlier updates stay applied, and the message
                    // carries the failing item's ids.
                    throw new Exception("Errore in " + methodName + ": " + String.Format("{0}{1}{2}", ex, Environment.NewLine, item.InstanceId) + String.Format("{0}{1}", Environment.NewLine, item.ObjClassPropertyId));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Cancella le proprietà di una istanza passata in argomento
        /// </summary>
        public int DeleteObjClassPropertyInstances(List<ObjClassPropertyInstance> objClassPropertyInstances, bool isDefinitivoOProvvisorio, object dbConnection = null)
        {
            // The method name is used only in the message of the exception raised in the loop.
            string methodName = "DeleteObjClassPropertyInstances";
            int retVal = 0;
            // A row is matched on the full key of instance, class and property. An item whose
            // ObjClassId differs from the stored one deletes nothing.
            string sqlStatement = @"DELETE FROM
                                       " + GetTableName(isDefinitivoOProvvisorio, "obj_class_property_inst") + @"
                                    WHERE
                                         OBJ_CLASS_INSTANCE_ID = @obj_class_instance_id
                                    AND OBJ_CLASS_ID = @obj_class_id
                                    AND OBJ_CLASS_PROPERTY_ID = @obj_class_property_id";
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;
            bool fPrepared = false;

            // A null list throws when iterated. An empty list returns 0 and leaves the command
            // unprepared.
            foreach (var item in objClassPropertyInstances)
            {
                try
                {
                    if (fPrepared == false)
                    {
                        cmd.Prepare();
                        fPrepared = true;
                    }
                    cmd.Parameters.Clear();
                    SupportDAL.AddParameter(cmd, "obj_class_instance_id", item.InstanceId);
                    SupportDAL.AddParameter(cmd, "obj_class_id", item.ObjClassId);
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", item.ObjClassPropertyId);
                    // The total is the sum of rows deleted per item, so duplicate items in the
                    // list add 0 after the first one.
                    retVal += cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // The first failing item stops the loop, and the deletions of earlier items
                    // remain.
                    throw new Exception("Errore in " + methodName + ": " + String.Format("{0}{1}{2}", ex, Environment.NewLine, item.InstanceId) + String.Format("{0}{1}", Environment.NewLine, item.ObjClassPropertyId));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Restituisce una lista di nodi ObjClassProperty
        /// </summary>
        /// <returns></returns>
        public List<ObjClassProperty> GetObjClassProperties(int objClassId, int? propertyId, bool? isActive)
        {
            // This initial list is replaced by the helper's result once the query has run.
            List<ObjClassProperty> retVal = new List<ObjClassProperty>();

            // The LEFT OUTER JOIN keeps properties that have no OBJ_DATA_TYPE row; their data-type
            // columns come back as NULL and are handled by the mapping helper. Properties are
            // always read from OBJ_CLASS_PROPERTY, which has no provisional copy.
            string sqlStatement = @"SELECT
                                       CPR.OBJ_CLASS_PROPERTY_ID
                                      ,CPR.OBJ_CLASS_ID
                                      ,CPR.NAME
                                      ,CPR.DESCRIPTION
                                      ,CPR.OBJ_PROPERTY_TYPE_ID
                                      ,CPR.OBJ_CLASS_ID_X_PROPERTY
                                      ,CPR.OBJ_REFERRED_CLASS_PROPERTY_ID
                                      ,CPR.ISCOLLECTION
                                      ,CPR.ISNOTNULLABLE
                                      ,CPR.SORTING
                                      ,CPR.EXT_CLASS_ID_X_PROPERTY
                                      ,CPR.EXT_REFERRED_CLASS_PROPERTY_ID
                                      ,CPR.OBJ_DATA_TYPE_ID
                                      ,CPR.LENGTH
                                      ,CPR.MINVALUE
                                      ,CPR.MAXVALUE
                                      ,CPR.FREEINPUTADMITTED
                                      ,CPR.OBJ_CLASS_PROPERTY_ID_RELATED
                                      ,CPR.LABEL
                                      ,CPR.ISNAVIGATIONPROPERTY
                                      ,CPR.ATTACHMENTADMITTED
                                      ,CPR.ISACTIVE
                                      ,ODT.OBJ_BASE_DATA_TYPE_ID
                                      ,ODT.DESCRIPTION AS DESCRIPTION_ODT
                                      ,ODT.DOTNET_TYPE
                                   FROM
                                       OBJ_CLASS_PROPERTY CPR 
                                           LEFT OUTER JOIN
                                   	   OBJ_DATA_TYPE ODT ON (ODT.OBJ_DATA_TYPE_ID = CPR.OBJ_DATA_TYPE_ID)
                                   WHERE
                                       CPR.OBJ_CLASS_ID = @obj_class_id";
            // The property filter and the active filter are optional and independent. With both
            // null, every property of the class is returned, active or not.
            if (propertyId.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CPR.OBJ_CLASS_PROPERTY_ID = @obj_class_property_id");
            if (isActive.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CPR.ISACTIVE = @isactive");
            // Properties are ordered by SORTING. Ties, and rows with the same SORTING value, are
            // ordered by property id, so the order is stable between calls.
            SQLUtility.AccodaSQLStatement(ref sqlStatement, @"ORDER BY
                                       CPR.SORTING
                                      ,CPR.OBJ_CLASS_PROPERTY_ID");

            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "obj_class_id", objClassId);
                if (propertyId.HasValue == true)
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", propertyId);
                if (isActive.HasValue == true)
                    SupportDAL.AddParameter(cmd, "isactive", isActive.GetValueOrDefault() == true ? 1 : 0);

                cmd.CommandType = CommandType.Text;
                var dr = SupportDAL.GetDataReader(cmd);

                // The helper reads every row; the reader is closed only after it returns.
                retVal = Common.ObjClass.GetObjClassProperties(dr);
                dr.Close();
                dr.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Restituisce una lista di nodi ObjClass
        /// </summary>
        /// <returns></returns>
        public List<ObjClass> GetObjClass(int? objClassId, string objClassName)
        {
            List<ObjClass> retVal = new List<ObjClass>();

            // The WHERE 1 = 1 placeholder lets each optional filter below be appended as an "AND
            // ..." fragment. With no filter, every class is returned.
            string sqlStatement = @"SELECT
                                        CLA.OBJ_CLASS_ID
                                       ,CLA.LABEL
                                       ,CLA.NAME
                                    FROM
                                        OBJ_CLASS CLA
                                    WHERE
                                        1 = 1";
            if (objClassId.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CLA.OBJ_CLASS_ID = @obj_class_id");
            // A null, empty or whitespace-only name adds no filter, so "  " behaves like no name
            // at all. A non-blank name must match CLA.NAME exactly as SQLite compares it.
            if (String.IsNullOrWhiteSpace(objClassName) == false)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CLA.NAME = @name");


            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                if (objClassId.HasValue == true)
                    SupportDAL.AddParameter(cmd, "obj_class_id", objClassId);

                if (String.IsNullOrWhiteSpace(objClassName) == false)
                    SupportDAL.AddParameter(cmd, "name", objClassName);

                cmd.CommandType = CommandType.Text;
                var dr = SupportDAL.GetDataReader(cmd);
                // Each row becomes one ObjClass with only Id, Name and Label filled. No properties
                // are loaded here.
                while (dr.Read())
                {
                    var objHelp = new ObjClass();
                    objHelp.Id = SQLUtility.GetInt(dr["OBJ_CLASS_ID"]);
                    objHelp.Name = SQLUtility.GetString(dr["NAME"], false);
                    objHelp.Label = SQLUtility.GetString(dr["LABEL"], false);

                    retVal.Add(objHelp);
                }

                dr.Close();
                dr.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Restituisce gli allegati a partire dai parametri passati in argomento
        /// </summary>
        /// <returns></returns>
        public List<ObjAttachment> GetObjAttachments(string instanceId, int? propertyId, int? attachmentId, bool isDefinitivoOProvvisorio)
        {
            List<ObjAttachment> retVal = new List<ObjAttachment>();

            // Attachments are read from the definitive or provisional attachment table. The
            // instance id is always required.
            string sqlStatement = @"SELECT
                                       CPR.OBJ_CLASS_INSTANCE_ID
                                      ,CPR.OBJ_CLASS_ID
                                      ,CPR.OBJ_CLASS_PROPERTY_ID
                                      ,CPR.OBJ_ATTACHMENT_ID
                                      ,CPR.SHORTDESCRIPTION
                                      ,CPR.TEXTVALUE
                                      ,CPR.BLOBVALUE
                                      ,CPR.CUSER
                                      ,CPR.INSERTOPERATION
                                      ,CPR.LASTOPERATION
                                   FROM
                                       " + GetTableName(isDefinitivoOProvvisorio, "obj_attachment") + @" CPR
                                   WHERE
                                       CPR.OBJ_CLASS_INSTANCE_ID = @obj_class_instance_id";
            // Property and attachment id narrow the result step by step. With both null, every
            // attachment of the instance is returned.
            if (propertyId.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CPR.OBJ_CLASS_PROPERTY_ID = @obj_class_property_id");
            if (attachmentId.HasValue == true)
                SQLUtility.AccodaSQLStatement(ref sqlStatement, "AND CPR.OBJ_ATTACHMENT_ID = @obj_attachment_id");
            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "obj_class_instance_id", instanceId);
                if (propertyId.HasValue == true)
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", propertyId);
                if (attachmentId.HasValue == true)
                    SupportDAL.AddParameter(cmd, "obj_attachment_id", attachmentId);

                cmd.CommandType = CommandType.Text;
                var dr = SupportDAL.GetDataReader(cmd);
                // Mapping is done inline, one ObjAttachment per row. BLOBVALUE is always read,
                // unlike the instance queries, where it is optional.
                while (dr.Read())
                {
                    var objHelp = new ObjAttachment();
                    objHelp.InstanceId = SQLUtility.GetString(dr["OBJ_CLASS_INSTANCE_ID"], false);
                    objHelp.ObjClassId = SQLUtility.GetIntWithNulleq0(dr["OBJ_CLASS_ID"], false);
                    objHelp.ObjClassPropertyId = SQLUtility.GetIntWithNulleq0(dr["OBJ_CLASS_PROPERTY_ID"], false);
                    objHelp.ObjAttachmentId = SQLUtility.GetIntWithNulleq0(dr["OBJ_ATTACHMENT_ID"], false);
                    objHelp.ShortDescription = SQLUtility.GetString(dr["SHORTDESCRIPTION"], false);
                    objHelp.TextValue = SQLUtility.GetString(dr["TEXTVALUE"], false);
                    objHelp.BlobValue = SQLUtility.GetBlob(dr["BLOBVALUE"]);
                    objHelp.UserId = SQLUtility.GetString(dr["CUSER"], false);
                    // The two dates are read with a helper that handles NULL columns, so a row
                    // whose dates are NULL is still mapped instead of failing.
                    objHelp.InsertDate = SQLUtility.GetDateTimeWithNulleqMinValue(dr["INSERTOPERATION"]);
                    objHelp.LastOperation = SQLUtility.GetDateTimeWithNulleqMinValue(dr["LASTOPERATION"]);
                    retVal.Add(objHelp);
                }
                dr.Close();
                dr.Dispose();
            }
            return retVal;
        }

        /// <summary>
        /// Inserisce gli allegati passati in argomento
        /// </summary>
        /// <param name="objAttachments"></param>
        public void InsertObjAttachments(List<ObjAttachment> objAttachments, bool isDefinitivoOProvvisorio, object dbConnection = null)
        {
            // The method name is used only to label exceptions raised in the loop below.
            string methodName = "InsertObjAttachments";
            // A null list returns without work. An empty list writes nothing and does not prepare
            // the command.
            if (objAttachments == null) return;

            // OBJ_ATTACHMENT_ID is taken from the item, not generated by this statement. The
            // caller supplies a value that is unique within the instance and property.
            string sqlStatement = @"INSERT INTO
                                    " + GetTableName(isDefinitivoOProvvisorio, "obj_attachment") + @"
                                    (
                                        OBJ_CLASS_INSTANCE_ID
                                       ,OBJ_CLASS_ID
                                       ,OBJ_CLASS_PROPERTY_ID
                                       ,OBJ_ATTACHMENT_ID
                                       ,SHORTDESCRIPTION
                                       ,TEXTVALUE
                                       ,BLOBVALUE
                                       ,CUSER
                                       ,INSERTOPERATION
                                       ,LASTOPERATION
                                    )
                                    VALUES
                                    (
                                        @obj_class_instance_id
                                       ,@obj_class_id
                                       ,@obj_class_property_id
                                       ,@obj_attachment_id
                                       ,@shortdescription
                                       ,@textvalue
                                       ,@blobvalue
                                       ,@cuser
                                       ,@insertoperation
                                       ,@lastoperation
                                    )";

            // A single command is reused for all items, prepared once on the first pass, and not
            // disposed here.
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;
            bool fPrepared = false;
            foreach (var item in objAttachments)
            {
                try
                {
                    if (fPrepared == false)
                    {
                        cmd.Prepare();
                        fPrepared = true;
                    }
                    // Parameters are cleared and then all ten are rebound for the current item.
                    cmd.Parameters.Clear();

                    SupportDAL.AddParameter(cmd, "obj_class_instance_id", item.InstanceId);
                    SupportDAL.AddParameter(cmd, "obj_class_id", item.ObjClassId);
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", item.ObjClassPropertyId);
                    SupportDAL.AddParameter(cmd, "obj_attachment_id", item.ObjAttachmentId);
                    SupportDAL.AddParameter(cmd, "shortdescription", item.ShortDescription);
                    SupportDAL.AddParameter(cmd, "textvalue", item.TextValue);
                    SupportDAL.AddParameter(cmd, "blobvalue", item.BlobValue);
                    SupportDAL.AddParameter(cmd, "cuser", item.UserId);
                    // Both timestamps are taken per item at insert time and are never copied from
                    // the item.
                    SupportDAL.AddParameter(cmd, "insertoperation", DateTime.Now);
                    SupportDAL.AddParameter(cmd, "lastoperation", DateTime.Now);

                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // The first failing item aborts the loop with a message holding the original
                    // exception text, InstanceId and ObjClassPropertyId. The attachment id is not
                    // included.
                    throw new Exception("Errore in " + methodName + ": " + String.Format("{0}{1}{2}", ex, Environment.NewLine, item.InstanceId) + String.Format("{0}{1}", Environment.NewLine, item.ObjClassPropertyId));
                }
            }
        }

        /// <summary>
        /// aggiorna gli allegati a partire dai parametri passati in argomento
        /// </summary>
        /// <param name="objAttachments"></param>
        public int UpdateObjAttachments(List<ObjAttachment> objAttachments, bool isDefinitivoOProvvisorio, object dbConnection = null)
        {
            string methodName = "UpdateObjAttachments";
            int retVal = 0;
            // The four key columns identify one attachment. Only the description, text, blob, user
            // and last-operation time are rewritten, and INSERTOPERATION is kept.
            string sqlStatement = @"UPDATE
                                       " + GetTableName(isDefinitivoOProvvisorio, "obj_attachment") + @"
                                    SET
                                        SHORTDESCRIPTION = @shortdescription
                                       ,TEXTVALUE = @textvalue
                                       ,BLOBVALUE = @blobvalue
                                       ,CUSER = @cuser
                                       ,LASTOPERATION = @lastoperation
                                    WHERE
                                         OBJ_CLASS_INSTANCE_ID = @obj_class_instance_id
                                     AND OBJ_CLASS_ID = @obj_class_id
                                     AND OBJ_CLASS_PROPERTY_ID = @obj_class_property_id
                                     AND OBJ_ATTACHMENT_ID = @obj_attachment_id";
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;
            bool fPrepared = false;

            // A null list throws when iterated. An empty list returns 0 without preparing the
            // command.
            foreach (var item in objAttachments)
            {
                try
                {
                    if (fPrepared == false)
                    {
                        cmd.Prepare();
                        fPrepared = true;
                    }
                    cmd.Parameters.Clear();

                    SupportDAL.AddParameter(cmd, "obj_class_instance_id", item.InstanceId);
                    SupportDAL.AddParameter(cmd, "obj_class_id", item.ObjClassId);
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", item.ObjClassPropertyId);
                    SupportDAL.AddParameter(cmd, "obj_attachment_id", item.ObjAttachmentId);
                    SupportDAL.AddParameter(cmd, "shortdescription", item.ShortDescription);
                    SupportDAL.AddParameter(cmd, "textvalue", item.TextValue);
                    SupportDAL.AddParameter(cmd, "blobvalue", item.BlobValue);
                    SupportDAL.AddParameter(cmd, "cuser", item.UserId);
                    SupportDAL.AddParameter(cmd, "lastoperation", DateTime.Now);
                    // The counts are summed over items. An item whose key matches no row adds 0
                    // instead of raising an error.
                    retVal += cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    throw new Exception("Errore in " + methodName + ": " + String.Format("{0}{1}{2}", ex, Environment.NewLine, item.InstanceId) + String.Format("{0}{1}", Environment.NewLine, item.ObjClassPropertyId));
                }
            }
            // The total number of attachment rows updated across all items.
            return retVal;
        }

        /// <summary>
        /// Cancella gli allegati a partire dai parametri passati in argomento
        /// </summary>
        public int DeleteObjClassAttachments(List<ObjAttachment> objAttachments, bool isDefinitivoOProvvisorio, object dbConnection = null)
        {
            string methodName = "DeleteObjClassAttachments";
            int retVal = 0;
            // Each item deletes at most the rows matching its full four-part key.
            string sqlStatement = @"DELETE FROM
                                       " + GetTableName(isDefinitivoOProvvisorio, "obj_attachment") + @"
                                    WHERE
                                         OBJ_CLASS_INSTANCE_ID = @obj_class_instance_id
                                    AND OBJ_CLASS_ID = @obj_class_id
                                    AND OBJ_CLASS_PROPERTY_ID = @obj_class_property_id
                                    AND OBJ_ATTACHMENT_ID = @obj_attachment_id";
            SqliteCommand cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString));
            cmd.CommandType = CommandType.Text;
            bool fPrepared = false;

            foreach (var item in objAttachments)
            {
                try
                {
                    if (fPrepared == false)
                    {
                        cmd.Prepare();
                        fPrepared = true;
                    }
                    cmd.Parameters.Clear();

                    SupportDAL.AddParameter(cmd, "obj_class_instance_id", item.InstanceId);
                    SupportDAL.AddParameter(cmd, "obj_class_id", item.ObjClassId);
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", item.ObjClassPropertyId);
                    SupportDAL.AddParameter(cmd, "obj_attachment_id", item.ObjAttachmentId);
                    // The count of deleted rows is added per item. An item that matches nothing
                    // adds 0.
                    retVal += cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // The first failure ends the loop, and the attachments already deleted stay
                    // deleted.
                    throw new Exception("Errore in " + methodName + ": " + String.Format("{0}{1}{2}", ex, Environment.NewLine, item.InstanceId) + String.Format("{0}{1}", Environment.NewLine, item.ObjClassPropertyId));
                }
            }
            return retVal;
        }

        /// <summary>
        /// Cancella gli allegati a partire dai parametri passati in argomento
        /// </summary>
        public int DeleteObjClassAttachments(string instanceId, int? propertyId, int? attachmentId, bool isDefinitivoOProvvisorio, object dbConnection = null)
        {
            int retVal = 0;
            // Unlike the list overload, this one deletes by filter: the instance id is required,
            // and property and attachment id are optional.
            string sqlStatement = @"DELETE FROM
                                       " + GetTableName(isDefinitivoOProvvisorio, "obj_attachment") + @"
                                    WHERE
                                         OBJ_CLASS_INSTANCE_ID = @obj_class_instance_id";
            // This fragment is appended through SupportDAL.AccodaSQLStatement, while the other
            // methods use SQLUtility.AccodaSQLStatement. With propertyId and attachmentId both
            // null, every attachment of the instance is deleted.
            if (propertyId.HasValue == true)
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND OBJ_CLASS_PROPERTY_ID = @obj_class_property_id");
            if (attachmentId.HasValue == true)
                SupportDAL.AccodaSQLStatement(ref sqlStatement, "AND OBJ_ATTACHMENT_ID = @obj_attachment_id");

            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                cmd.CommandType = CommandType.Text;
                // The command is new, so clearing its parameters has no effect before the first
                // AddParameter.
                cmd.Parameters.Clear();

                SupportDAL.AddParameter(cmd, "obj_class_instance_id", instanceId);
                if (propertyId.HasValue == true)
                    SupportDAL.AddParameter(cmd, "obj_class_property_id", propertyId);
                if (attachmentId.HasValue == true)
                    SupportDAL.AddParameter(cmd, "obj_attachment_id", attachmentId);
                // retVal starts at 0, so the result is just the number of rows this single
                // statement deleted.
                retVal += cmd.ExecuteNonQuery();
            }
            return retVal;
        }

        /// <summary>
        ///  Setta i valori di stato delle proprietà delle istanze
        /// </summary>
        /// <param name="instanceId"></param>
        /// <param name="infoInoltro"></param>
        public void SetStatoObjClassInstance(string instanceId, InfoSendObjClass infoInoltro)
        {
            // The table name is written directly, not taken from GetTableName, so this always
            // updates the provisional instance table; SQLite matches it to "a_obj_class_inst"
            // case-insensitively. All seven dispatch columns are overwritten together.
            string sqlStatement = @" UPDATE
                                        A_OBJ_CLASS_INST
                                    SET
                                        NSTAT_DINOL  = @nstat_dinol,
                                        DINIZ_DINOL  = @diniz_dinol,
                                        DFINE_DINOL  = @dfine_dinol,
                                        BANNU_DINOL  = @bannu_dinol,
                                        BERRO_DINOL  = @berro_dinol,
                                        TERRO_DINOL  = @terro_dinol,
                                        BLOCK_DSERV  = @block_dserv
                                    WHERE
                                        ID = @id";

            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                // Every field of infoInoltro is bound, so infoInoltro must not be null. Each call
                // replaces the whole dispatch state of the instance, including the lock flag.
                SupportDAL.AddParameter(cmd, "id", instanceId);
                SupportDAL.AddParameter(cmd, "nstat_dinol", infoInoltro.Stato);
                SupportDAL.AddParameter(cmd, "diniz_dinol", infoInoltro.Inizio);
                SupportDAL.AddParameter(cmd, "dfine_dinol", infoInoltro.Fine);
                SupportDAL.AddParameter(cmd, "bannu_dinol", infoInoltro.IsAnnullato);
                SupportDAL.AddParameter(cmd, "berro_dinol", infoInoltro.IsErrore);
                SupportDAL.AddParameter(cmd, "terro_dinol", infoInoltro.MessaggioErrore);
                SupportDAL.AddParameter(cmd, "block_dserv", infoInoltro.IsLock);

                // The affected-row count is not checked, so an unknown id changes nothing and
                // raises no error.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        ///  Imposta il token dell'istanza
        /// </summary>
        /// <param name="instanceId"></param>
        /// <param name="tokenId"></param>
        public void SetTokenObjClassInstance(string instanceId, int? tokenId, bool isDefinitivoOProvvisorio)
        {
            // Changes only TOKEN_ID, in the definitive or provisional table as chosen.
            // LASTOPERATION is not touched.
            string sqlStatement = @" UPDATE
                                        " + GetTableName(isDefinitivoOProvvisorio, "obj_class_inst") + @"
                                    SET
                                        TOKEN_ID  = @token_id
                                    WHERE
                                        ID = @id";

            using (var cmd = SQLiteUtility.SQLiteCommand(sqlStatement, SQLiteSingleConnection.GetConnection(this.Ambiente.SQLiteConnectionString)))
            {
                SupportDAL.AddParameter(cmd, "id", instanceId);
                SupportDAL.AddParameter(cmd, "token_id", tokenId);

                // No row count is returned. An id that matches no row leaves the database
                // unchanged without an error.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Every call throws NotSupportedException, whatever the arguments, so callers using this
        /// SQLite implementation cannot record instance logs through it.
        /// </summary>
        public void LogObjClassInstance(int idRecord, string instanceId, string objClassInstanceExchangeNewString, string objClassInstanceExchangeOldString, int? tokenId, string userId)
        {
            throw new NotSupportedException();
        }
    }
}

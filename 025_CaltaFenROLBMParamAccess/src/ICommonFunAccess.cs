/*
 * Contract for the common operations a client runs against a parameter server. It covers login,
 * database reset and table initialisation, publishing, Sqlldr package upload and download,
 * parameter checks with their job state and logs, relation data, profiles and parameter and table
 * import/export. CommonFunAccess is the implementation shown, and both parameter access managers
 * hand it out through GetCommonFunAccess. Several members return a Guid and many others take a
 * Guid jobID, so callers pass the identifier from one call to the next.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ParamCheck.ParamCheck;
using CaltaFen.ROL.ParamCheck.Enum;
using CaltaFen.ROL.ParamCheck.Relation;
using CaltaFen.ROL.ParamIO.Common;

namespace CaltaFen.ROL.BM.ParamAccess
{
    public interface ICommonFunAccess
    {
        /// <summary>
        /// Uses the endpoint the implementation was built with. LoginServer also takes the server
        /// URL to log in against.
        /// </summary>
        bool Login(string userName, string password, out string error);
        bool LoginServer(string userName, string password, string url, out string error);
        /// <summary>
        /// Members with an out error report failure both there and in the return value. In
        /// CommonFunAccess that means false for bool and Guid.Empty for Guid.
        /// </summary>
        bool ResetDataBase(out string error);
        bool InitAllTable(out string error);
        bool CheckDbUserValid(string userName, string pwd, out string error);
        Guid Publish(out string error);
        Guid PublishParameterToDataArea(DataAreaDefine areaDefine, bool publisAssignedAreaOnly, out string error);
        Guid ParameterPublishByTable(TableDefine[] tableDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly, out string error);
        Guid ParameterPublishByForm(FormDefine[] formDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly, out string error);
        Guid ParameterPublishByTask(TaskDefine[] taskDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly, out string error);
        /// <summary>
        /// Overloaded with the isDeleteTable form further down. CommonFunAccess maps this one to
        /// isDeleteTable false.
        /// </summary>
        bool ReconstructDictionaryTable(string tableCode);
        void UploadSqlldrParamPackage(byte[] zipData);
        Guid UploadSqlldrParamPackage(byte[] zipData, bool recoverType, bool importEntityData);
        /// <summary>
        /// Declared as jobId while the implementation names it jobID. Interface matching ignores
        /// parameter names, and only named-argument calls see the difference.
        /// </summary>
        JobStateWapper GetJobStateForParamImport(Guid jobId);
        byte[] DownloadSqlldrParamPackage(bool exportDesignTimeParam);
        ExportReturnType DownloadSqlldrParamPackageByAll(bool exportDesignTimeParam);
        ExportReturnType DownloadSqlldrParamPackageByTask(List<TaskDefine> taskDefineList, bool exportEntityData, List<string> serverCode);
        ExportReturnType DownloadSqlldrParamPackageByObject(ParamCheckInfo byObjectClass, bool exportEntityData, bool exportRelationObject, List<string> serverCode);
        Guid SendCheckRequest(ParamCheckInfo checkInfo);
        Guid SendCheckAllRequest();
        /// <summary>
        /// ObjType overload of the parameterless SendCheckAllRequest above.
        /// </summary>
        Guid SendCheckAllRequest(ObjType objtype);
        void SendStopCheckRequest(Guid jobID);
        JobStateWapper GetJobState(Guid jobID);
        List<CheckLog> GetCheckLogs(Guid jobID);
        /// <summary>
        /// CommonFunAccess implements these three explicitly, so they are reachable only through
        /// this interface.
        /// </summary>
        bool ResetCacheManual();
        bool EnumMaint();
        bool FormHtmlGenerate();
        bool DeleteCheckLogByJobID(Guid jobID);
        bool DeleteAllCheckLogs();
        RelationShipData GetRelationShipJsonStringByMasterEntityID2Type(int masterEntity, MasterEntityType entityType, SearchConfig config);
        void ResetRelationShipCache();
        bool GetJobCanPublish(Guid jobID);
        Guid PublishFormulaAndPrint(ParamCheckInfo dataItem);
        bool ReconstructDictionaryTable(string tableCode, bool isDeleteTable);
        List<CheckLog> AutoUpdateCheckResultByLog(List<CheckLog> logs, Guid jobID);
        void ClearUpdateCheckResultByJobID(Guid jobID);
        string GetPublishLogByState();
        bool GetGlobalFieldCode();
        string GetBMProfile(string user);
        ReturnObject SaveBMProfile(string user, string profileString);
        Guid UploadSqlldrParamPackageForCheckRecordTable(byte[] zipData, bool recoverType, bool ImportEntityData, int taskID);
        ExportReturnType ExportParamPackageByCheckRecordTable(ParamCheckInfo byObjectClass, bool exportEntityData, bool ExportRelationObject, List<string> serverCode);
        string GetCheckSysOptionErrorTitle();
        string GetCheckSysOptionWarningTitle();
        string GetCheckSysOptionPromptTitle();
        string[] GetAllSystemVariables();
        FieldDefine[] GetRelatedFields(string expression, int defaultTaskId, string defaultTableName);
        /// <summary>
        /// The import/export members return ImportAndExport.Common.ExpReturnType, which is not the
        /// ExportReturnType used by the Sqlldr download members.
        /// </summary>
        ImportAndExport.Common.ExpReturnType ExportParam(bool isDesign);
        /// <summary>
        /// The implementation forwards importData with currentCount, readLength and totalCount
        /// unchanged and keeps no progress itself.
        /// </summary>
        Guid ImportParam(byte[] importData, int currentCount, int readLength, int totalCount);
        ImportAndExport.Common.ExpReturnType ExportAllTables();
        Guid ImportAllTables(byte[] importData, int currentCount, int readLength, int totalCount);
        void SendStopImpExpRequest(Guid jobID);
        JobStateWapper GetImpExpJobState(Guid jobID);
        ImportAndExport.Common.ExpReturnType GetExportResult(int currentNum, bool isBackup);
    }
}

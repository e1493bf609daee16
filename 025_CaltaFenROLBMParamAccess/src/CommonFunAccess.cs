/*
 * Client-side facade over the common web service. A CommonCtrlWsImpl proxy is built once for the
 * CommonService endpoint under the current server URL, and most ICommonFunAccess members forward
 * straight to it. The proxy is the only state, and LoginServer swaps it for one aimed at another
 * server, so every later call on the same instance goes there. The members that take an out error,
 * except Login, catch any exception and return false or Guid.Empty with a prefixed message. The
 * remaining members let exceptions from the proxy reach the caller.
 */
using System.Collections.Generic;
using CaltaFen.ROL.ParamCheck.ParamCheck;
using CaltaFen.ROL.Client.DefinitionWSImpl;
using CaltaFen.ROL.BM.Common;
using System;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ParamIO.Common;
using CaltaFen.ROL.ParamCheck.Enum;
using CaltaFen.ROL.ParamCheck.Relation;

namespace CaltaFen.ROL.BM.ParamAccess
{
    public class CommonFunAccess : ICommonFunAccess
    {
        /// <summary>
        /// The proxy every method calls through. Only LoginServer replaces it, so all methods of
        /// one instance share the same endpoint.
        /// </summary>
        CommonCtrlWsImpl _commonIntf;

        public CommonFunAccess()
        {

            _commonIntf = new CommonCtrlWsImpl(WsParamAccessConst.MakeUrl(LocalFactory.GetInfoVariable().CurUrl, WsParamAccessConst.CommonServiceUrl));
        }

        /// <summary>
        /// Unlike the other members with an out error, this one has no try/catch, so a proxy
        /// failure surfaces as an exception and not as false.
        /// </summary>
        public bool Login(string userName, string password, out string error)
        {
            return _commonIntf.Login(userName, password, out error);
        }

        public bool LoginServer(string userName, string password, string url, out string error)
        {
            try
            {
                // Cleared first. The proxy's out argument overwrites it on a normal return, and
                // the catch block overwrites it on an exception.
                error = "";
                // The field is assigned only after MakeUrl and the constructor succeed, so if
                // either throws, the previous proxy stays. If Login itself throws, the new proxy
                // is already in place.
                _commonIntf = new CommonCtrlWsImpl(WsParamAccessConst.MakeUrl(url, WsParamAccessConst.CommonServiceUrl));
                return _commonIntf.Login(userName, password, out error);
            }
            catch (Exception ex)
            {
                // The exception text is prefixed with a fixed label, and false tells the caller to
                // read error instead of catching.
                error = "登录失败：" + ex.Message;
                return false;
            }
        }

        public bool ResetDataBase(out string error)
        {
            try
            {
                error = "";
                return _commonIntf.ResetDataBase(out error);
            }
            catch (Exception ex)
            {
                // Same pattern as LoginServer: any exception becomes false plus a prefixed
                // message, so callers check the return value.
                error = "重置数据失败：" + ex.Message;
                return false;
            }
        }   

	    public bool InitAllTable(out string error)
        {
            try
            {
                error = "";
                return _commonIntf.InitAllTable(out error);
            }
            catch (Exception ex)
            {
                error = "初始数据表：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 校验数据库用户是否存在
        /// </summary>

        public bool CheckDbUserValid(string userName, string pwd, out string error)
        {
            try
            {
                error = "";
                return _commonIntf.CheckDbUserValid(userName, pwd, out error);
            }
            catch (Exception ex)
            {
                error = "校验数据库用户：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// The publish members signal failure with Guid.Empty. Any other Guid is whatever the proxy
        /// returned.
        /// </summary>
        public Guid Publish(out string error)
        {
            try
            {
                error = "";
                return _commonIntf.Publish(out error);
            }
            catch (Exception ex)
            {
                error = "发布失败：" + ex.Message;
                return Guid.Empty;
            }
        }


        /// <summary>
        /// publisAssignedAreaOnly is passed to the proxy unchanged, and its effect is decided
        /// there.
        /// </summary>
        public Guid PublishParameterToDataArea(DataAreaDefine areaDefine, bool publisAssignedAreaOnly, out string error)
        {
            try
            {
                error = "";
                return _commonIntf.PublishParameterToDataArea(areaDefine, publisAssignedAreaOnly, out error);
            }
            catch (Exception ex)
            {
                error = "发布失败：" + ex.Message;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// The table, form and task variants differ only in which definitions array is forwarded.
        /// All three share the same catch that yields Guid.Empty.
        /// </summary>
        public Guid ParameterPublishByTable(TableDefine[] tableDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly, out string error)
        {
            try
            {
                error = "";
                return _commonIntf.ParameterPublishByTable(tableDefines, areaDefines, publisAssignedAreaOnly, out error);
            }
            catch (Exception ex)
            {
                error = "发布失败：" + ex.Message;
                return Guid.Empty;
            }
        }

        public Guid ParameterPublishByForm(FormDefine[] formDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly, out string error)
        {
            try
            {
                error = "";
                return _commonIntf.ParameterPublishByForm(formDefines, areaDefines, publisAssignedAreaOnly, out error);
            }
            catch (Exception ex)
            {
                error = "发布失败：" + ex.Message;
                return Guid.Empty;
            }
        }

        public Guid ParameterPublishByTask(TaskDefine[] taskDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly, out string error)
        {
            try
            {
                error = "";
                return _commonIntf.ParameterPublishByTask(taskDefines, areaDefines, publisAssignedAreaOnly, out error);
            }
            catch (Exception ex)
            {
                error = "发布失败：" + ex.Message;
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Same as the two-argument overload with isDeleteTable false. From here on no member has a
        /// try/catch, so proxy exceptions propagate to the caller.
        /// </summary>
        public bool ReconstructDictionaryTable(string tableCode)
        {
            return _commonIntf.ReconstructDictionaryTable(tableCode, false);
        }

        /// <summary>
        /// One of two overloads. This one returns nothing, while the other also takes recoverType
        /// and importEntityData and returns the proxy's Guid.
        /// </summary>
        public void UploadSqlldrParamPackage(byte[] zipData)
        {
             _commonIntf.UploadSqlldrParamPackage(zipData);
        }

        public Guid UploadSqlldrParamPackage(byte[] zipData, bool recoverType, bool importEntityData)
        {
          return  _commonIntf.UploadSqlldrParamPackage(zipData, recoverType, importEntityData);
        }



        /// <summary>
        /// Returns the package bytes as the proxy produced them. The ByAll, ByTask and ByObject
        /// variants below return an ExportReturnType instead.
        /// </summary>
        public byte[] DownloadSqlldrParamPackage(bool exportDesignTimeParam)
        {
            return _commonIntf.DownloadSqlldrParamPackage(exportDesignTimeParam);
        }

        public ExportReturnType DownloadSqlldrParamPackageByAll(bool exportDesignTimeParam)
        {
            return _commonIntf.DownloadSqlldrParamPackageByAll(exportDesignTimeParam);
        }

        public ExportReturnType DownloadSqlldrParamPackageByTask(List<TaskDefine> taskDefineList, bool exportEntityData, List<string> serverCode)
        {
            return _commonIntf.DownloadSqlldrParamPackageByTask(taskDefineList, exportEntityData, serverCode);
        }

        public ExportReturnType DownloadSqlldrParamPackageByObject(ParamCheckInfo byObjectClass, bool exportEntityData, bool ExportRelationObject, List<string> serverCode)
        {
           return _commonIntf.DownloadSqlldrParamPackageByObject(byObjectClass, exportEntityData, ExportRelationObject, serverCode);
        }

        /// <summary>
        /// Check requests return a Guid. GetJobState, GetCheckLogs, GetJobCanPublish and the delete
        /// and stop calls each take a Guid jobID.
        /// </summary>
        public Guid SendCheckRequest(ParamCheckInfo checkInfo)
        {
            return _commonIntf.SendCheckRequest(checkInfo);
        }

        public Guid SendCheckAllRequest()
        {
            return _commonIntf.SendCheckAllRequest();
        }

        public JobStateWapper GetJobState(Guid jobID)
        {
            return _commonIntf.GetJobState(jobID);
        }


        /// <summary>
        /// A separate state query for parameter import. GetImpExpJobState further down is another
        /// variant with the same signature.
        /// </summary>
        public JobStateWapper GetJobStateForParamImport(Guid jobID)
        {
            return _commonIntf.GetJobStateForParamImport(jobID);
        }
	    
        public List<CheckLog> GetCheckLogs(Guid jobID)
        {
            return _commonIntf.GetCheckLogs(jobID);
        }

        /// <summary>
        /// Explicit interface implementation. ResetCacheManual, EnumMaint and FormHtmlGenerate can
        /// be called only through an ICommonFunAccess reference, not through a CommonFunAccess
        /// variable.
        /// </summary>
        bool ICommonFunAccess.ResetCacheManual()
        {
            return _commonIntf.ResetCacheManual();
        }

        bool ICommonFunAccess.EnumMaint()
        {
            return _commonIntf.EnumMaint();
        }

	    bool ICommonFunAccess.FormHtmlGenerate()
        {
            return _commonIntf.FormHtmlGenerate();
    }


        public bool DeleteCheckLogByJobID(Guid jobID)
        {
            return _commonIntf.DeleteCheckLogByJobID(jobID);
    }


        public bool DeleteAllCheckLogs()
        {
            return _commonIntf.DeleteAllCheckLogs();
        }


        /// <summary>
        /// The ObjType overload of SendCheckAllRequest. The parameterless form above forwards
        /// without one.
        /// </summary>
        public Guid SendCheckAllRequest(ObjType objtype)
        {
            return _commonIntf.SendCheckAllRequest(objtype);
        }


        public RelationShipData GetRelationShipJsonStringByMasterEntityID2Type(int masterEntity, MasterEntityType entityType, SearchConfig config)
        {
            return _commonIntf.GetRelationShipJsonStringByMasterEntityID2Type(masterEntity, entityType, config);

        }

        public void SendStopCheckRequest(Guid jobID)
        {
            _commonIntf.SendStopCheckRequest(jobID);
        }

        public void ResetRelationShipCache()
        {
             _commonIntf.ResetRelationShipCache();
        }

        public bool GetJobCanPublish(Guid jobID)
        {
            return _commonIntf.GetJobCanPublish(jobID);
        }

        public Guid PublishFormulaAndPrint(ParamCheckInfo dataItem)
        {
            return _commonIntf.PublishFormulaAndPrint(dataItem);
        }

        public bool ReconstructDictionaryTable(string tableCode, bool isDeleteTable)
        {
            return _commonIntf.ReconstructDictionaryTable(tableCode, isDeleteTable);
        }

        public List<CheckLog> AutoUpdateCheckResultByLog(List<CheckLog> logs, Guid jobID)
        {
            return _commonIntf.AutoUpdateCheckResultByLog(logs, jobID);
        }

        public void ClearUpdateCheckResultByJobID(Guid jobID)
        {
          _commonIntf.ClearUpdateCheckResultByJobID(jobID);
        }

        public string GetPublishLogByState()
        {
            return _commonIntf.GetPublishLogByState();
        }

        public bool GetGlobalFieldCode()
        {
            return _commonIntf.GetGlobalFieldCode();
        }

        public string GetBMProfile(string user)
        {
            return _commonIntf.GetBMProfile(user);
        }

        public ReturnObject SaveBMProfile(string user, string profileString)
        {
            return new ReturnObject();
        }

        /// <summary>
        /// Takes the same three arguments as the Guid-returning UploadSqlldrParamPackage plus a
        /// taskID, all forwarded unchanged.
        /// </summary>
        public Guid UploadSqlldrParamPackageForCheckRecordTable(byte[] zipData, bool recoverType, bool ImportEntityData, int taskID)
        {
            return _commonIntf.UploadSqlldrParamPackageForCheckRecordTable(zipData, recoverType, ImportEntityData, taskID); 
        }

        public ExportReturnType ExportParamPackageByCheckRecordTable(ParamCheckInfo byObjectClass, bool exportEntityData, bool ExportRelationObject, List<string> serverCode)
        {
           return _commonIntf.ExportParamPackageByCheckRecordTable(byObjectClass, exportEntityData, ExportRelationObject, serverCode);
        }

        public string GetCheckSysOptionErrorTitle()
        {
            return _commonIntf.GetCheckSysOptionErrorTitle();
        }

        public string GetCheckSysOptionWarningTitle()
        {
            return _commonIntf.GetCheckSysOptionWarningTitle();

        }

        public string GetCheckSysOptionPromptTitle()
        {
            return _commonIntf.GetCheckSysOptionPromptTitle();

        }

        /// <summary>
        /// Plain pass-through. The option titles above, these system variable names and the related
        /// fields below come straight from the proxy.
        /// </summary>
        public string[] GetAllSystemVariables()
        {
            return _commonIntf.GetAllSystemVariables();
        }

        public FieldDefine[] GetRelatedFields(string expression,int defaultTaskId,string defaultTableName)
        {
            return _commonIntf.GetRelatedFields(expression, defaultTaskId, defaultTableName);
        }


        /// <summary>
        /// ExpReturnType from ImportAndExport.Common is a different type name from the
        /// ExportReturnType of the Sqlldr download members.
        /// </summary>
        public ImportAndExport.Common.ExpReturnType ExportParam(bool isDesign)
        {
            return _commonIntf.ExportParam(isDesign);
        }

        /// <summary>
        /// currentCount, readLength and totalCount are forwarded untouched. This class keeps no
        /// counter of its own, so the caller tracks progress across calls.
        /// </summary>
        public Guid ImportParam(byte[] importData, int currentCount, int readLength, int totalCount)
        {
           return _commonIntf.ImportParam(importData, currentCount, readLength, totalCount);
        }


        public ImportAndExport.Common.ExpReturnType ExportAllTables()
        {
            return _commonIntf.ExportAllTables();
        }

        public Guid ImportAllTables(byte[] importData, int currentCount, int readLength, int totalCount)
        {
            return _commonIntf.ImportAllTables(importData, currentCount, readLength, totalCount);
        }

        /// <summary>
        /// Named for import/export and parallel to SendStopCheckRequest and GetJobState for checks,
        /// each taking the job's Guid.
        /// </summary>
        public void SendStopImpExpRequest(Guid jobID)
        {
            _commonIntf.SendStopImpExpRequest(jobID);
        }
        public JobStateWapper GetImpExpJobState(Guid jobID)
        {
            return _commonIntf.GetImpExpJobState(jobID);
        }
        /// <summary>
        /// currentNum and isBackup are forwarded unchanged.
        /// </summary>
        public ImportAndExport.Common.ExpReturnType GetExportResult(int currentNum,bool isBackup)
        {
            return _commonIntf.GetExportResult(currentNum,isBackup);
        }

    }
}

/*
 * Gives client code one object for a broad set of CommonService web-service operations: login and
 * database checks, parameter publishing, package import and export, check jobs and their logs,
 * relationship data, business-config records, and system option lookups. Nearly every method
 * forwards to a single proxy call. Local definition types are converted to the service's generated
 * types through Convent.ViewTypeConvert on the way in, and results are converted back on the way
 * out. Many operations return a Guid from the service, while the job-state, stop, log and
 * publish-check methods take a Guid jobID. A failure reported in a ReturnObject reaches the caller
 * in one of three ways: as false plus an error message, as false alone, or as a thrown Exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library.Json;
using CaltaFen.ROL.ParamCheck.ParamCheck;
using CaltaFen.ROL.ParamCheck.Enum;
using CaltaFen.ROL.ParamCheck.Relation;
using CaltaFen.ROL.ParamIO.Common;
using CaltaFen.ROL.ImportAndExport.Common;
using Convent = CaltaFen.ROL.Client.Webservice.Convent;

namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    public class CommonCtrlWsImpl
    {
        /// <summary>
        /// Built in each constructor and reused for every call, so the URL and timeout set there
        /// apply to all methods.
        /// </summary>
        private readonly CaltaFen.ROL.Client.Webservice.CommonService.CommonService _commonService;

       
        public CommonCtrlWsImpl()
        {
            _commonService = new CaltaFen.ROL.Client.Webservice.CommonService.CommonService();
            SetOutTime();
        }
        /// <summary>
        /// A null or empty url leaves the proxy's default address in place; otherwise the given
        /// address is used before the timeout is set.
        /// </summary>
        public CommonCtrlWsImpl(string url)
        {
            _commonService = new CaltaFen.ROL.Client.Webservice.CommonService.CommonService();
            if (!string.IsNullOrEmpty(url))
            {
                _commonService.Url = url;
            }
            SetOutTime();
        }
        #region ICommonCtrl 成员

        /// <summary>
        /// Maps the service's ReturnObject to a bool. If HasErr is false, the method returns true
        /// and error is "". If HasErr is true, it returns false and error holds ErrMessage.
        /// CheckDbUserValid, ResetDataBase and InitAllTable follow the same pattern.
        /// </summary>
        public bool Login(string userName, string password, out string error)
        {
            CaltaFen.ROL.Client.Webservice.CommonService.ReturnObject retResult = _commonService.Login(userName, password);
            bool ret = !retResult.HasErr;
            error = "";
            if (!ret)
            {
                error = retResult.ErrMessage;
            }
            return ret;
        }

        /// <summary>
        /// 校验数据库用户是否存在；与 Login 相同，失败时返回 false 并带回服务的信息
        /// </summary>
        public bool CheckDbUserValid(string userName, string pwd, out string error)
        {
            CaltaFen.ROL.Client.Webservice.CommonService.ReturnObject retResult = _commonService.CheckDbUserValid(userName, pwd);
            bool ret = !retResult.HasErr;
            error = "";
            if (!ret)
            {
                error = retResult.ErrMessage;
            }
            return ret;
        }

        public bool ResetDataBase(out string error)
        {
            CaltaFen.ROL.Client.Webservice.CommonService.ReturnObject retResult = _commonService.ResetDataBase();
            bool ret = !retResult.HasErr;
            error = "";
            if (!ret)
            {
                error = retResult.ErrMessage;
            }
            return ret;
        }
 
        
        public bool InitAllTable(out string error)
        {
           CaltaFen.ROL.Client.Webservice.CommonService.ReturnObject retResult = _commonService.InitAllTable();
            bool ret = !retResult.HasErr;
            error = "";
            if (!ret)
            {
                error = retResult.ErrMessage;
            }
            return ret;
        }

        #region Publish
        /// <summary>
        /// 参数发布
        /// </summary>
        /// <returns></returns>
        public Guid Publish(out string error)
        {
            // error is cleared here and no later step fills it; the Guid comes straight from the
            // service.
            error = "";
            return _commonService.Publish();
        }

        /// <summary>
        /// 参数发布到客户端
        /// </summary>
        /// <param name="areaDefine">区域定义</param>
        /// <returns></returns>
        public Guid PublishParameterToDataArea(DataAreaDefine areaDefine,bool publisAssignedAreaOnly, out string error)
        {
            error = "";
            // Only the area definition needs converting; publisAssignedAreaOnly is passed through
            // unchanged, as in the other publish methods.
            return _commonService.PublishParameterToDataArea(Convent.ViewTypeConvert.ToCSDataAreaDefine(areaDefine),publisAssignedAreaOnly);
        }

        /// <summary>
        /// 发布区域定义的数据
        /// </summary>
        /// <param name="tableDefines">参数表定义列表</param>
        /// <param name="areaDefines">待发布区域定义列表</param>
        /// <returns></returns>
        public Guid ParameterPublishByTable(TableDefine[] tableDefines,DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly, out string error)
        {
            error = "";
            // The table and area arrays are converted separately before the single service call.
            return _commonService.ParameterPublishByTable(Convent.ViewTypeConvert.ToCSTableDefines(tableDefines), Convent.ViewTypeConvert.ToCSDataAreaDefines(areaDefines), publisAssignedAreaOnly);
        }

        /// <summary>
        /// 发布区域定义的数据
        /// </summary>
        /// <param name="formDefines">报表参数表定义列表</param>
        /// <param name="areaDefines">待发布区域定义列表</param>
        /// <returns></returns>
        public Guid ParameterPublishByForm(FormDefine[] formDefines, DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly, out string error)
        {
            error = "";
            // Same shape as ParameterPublishByTable, but with form definitions converted through
            // ToCSFormDefines.
            return _commonService.ParameterPublishByForm(Convent.ViewTypeConvert.ToCSFormDefines(formDefines), Convent.ViewTypeConvert.ToCSDataAreaDefines(areaDefines), publisAssignedAreaOnly);
        }

        /// <summary>
        /// 发布区域定义的数据
        /// </summary>
        /// <param name="taskDefines">任务定义列表</param>
        /// <param name="areaDefines">待发布区域定义列表</param>
        /// <returns></returns>
        public Guid ParameterPublishByTask(TaskDefine[] taskDefines,DataAreaDefine[] areaDefines, bool publisAssignedAreaOnly, out string error)
        {
            error = "";
            // Same shape again, with task definitions converted through ToCSTaskDefines.
            return _commonService.ParameterPublishByTask(Convent.ViewTypeConvert.ToCSTaskDefines(taskDefines), Convent.ViewTypeConvert.ToCSDataAreaDefines(areaDefines), publisAssignedAreaOnly);
        }

        #endregion

        /// <summary>
        /// Unlike Login, a null ReturnObject counts as success. Only a non-null result with HasErr
        /// set returns false, and its message is dropped.
        /// </summary>
        public bool ReconstructDictionaryTable(string tableCode, bool isDeleteTable)
        {
            bool ret = true;
            CaltaFen.ROL.Client.Webservice.CommonService.ReturnObject retObj = _commonService.ReconstructDictionaryTable(tableCode, isDeleteTable);
            if (retObj != null)
            {
                if (retObj.HasErr)
                {
                    ret = false;
                }
            }
            return ret;
        }
        

        #endregion

        /// <summary>
        /// Called last in both constructors, so it applies after any URL change and uses the same
        /// value as BusinessConfigWSImpl.
        /// </summary>
        private void SetOutTime()
        {
            _commonService.Timeout = 7200000;
        }

        #region ICommonCtrl 成员

        /// <summary>
        /// This overload returns nothing. The overload below calls a different service method,
        /// UploadSqlldrParamPackageForObject, and returns its Guid.
        /// </summary>
        public void UploadSqlldrParamPackage(byte[] zipData)
        {
            _commonService.UploadSqlldrParamPackage(zipData);
        }

        public Guid UploadSqlldrParamPackage(byte[] zipData, bool recoverType, bool importEntityData)
        {
            return _commonService.UploadSqlldrParamPackageForObject(zipData, recoverType, importEntityData);
        }

        /// <summary>
        /// Makes the same service call as UploadSqlldrParamPackageForCheckRecordTable further down,
        /// forwarding all four arguments unchanged.
        /// </summary>
        public Guid UploadCheckRecordParamPackage(byte[] zipData, bool recoverType, bool importEntityData, int taskID)
        {
            return _commonService.UploadSqlldrParamPackageForCheckRecordTable(zipData, recoverType, importEntityData,taskID);
        }

        /// <summary>
        /// Returns the raw bytes from ExportParamPackage without conversion, whereas the ByAll,
        /// ByTask and ByObject variants convert the result to ExportReturnType.
        /// </summary>
        public byte[] DownloadSqlldrParamPackage(bool exportDesignTimeParam)
        {
            return _commonService.ExportParamPackage(exportDesignTimeParam);
        }

        public ExportReturnType DownloadSqlldrParamPackageByAll(bool exportDesignTimeParam)
        {
            return Convent.ViewTypeConvert.ToDBExportReturnType(_commonService.ExportParamPackageByAll(exportDesignTimeParam));
        }

        public ExportReturnType DownloadSqlldrParamPackageByTask(List<TaskDefine> taskDefineList, bool exportEntityData, List<string> serverCode)
        {
            // taskDefineList and serverCode are both copied to arrays for the service call, so
            // neither may be null.
            return Convent.ViewTypeConvert.ToDBExportReturnType(_commonService.ExportParamPackageByTask(Convent.ViewTypeConvert.ToCSTaskDefines(taskDefineList.ToArray()), exportEntityData,serverCode.ToArray()));
        }

        public ExportReturnType DownloadSqlldrParamPackageByObject(ParamCheckInfo byObjectClass, bool exportEntityData, bool ExportRelationObject,List<string> serverCode)
        {
            // The check info goes through ToWSParamCheckInfo, the same converter used by
            // SendCheckRequest and the check-record export.
            return Convent.ViewTypeConvert.ToDBExportReturnType(_commonService.ExportParamPackageByObject(Convent.ViewTypeConvert.ToWSParamCheckInfo(byObjectClass), exportEntityData, ExportRelationObject, serverCode.ToArray()));
        }

        public ExportReturnType DownloadCheckRecordTableParamPackage(ParamCheckInfo byObjectClass, bool exportEntityData, bool exportRelationObject, List<string> serverCode)
        {
            // Has the same effect as ExportParamPackageByCheckRecordTable below; both convert the
            // check info in and the result out.
            return Convent.ViewTypeConvert.ToDBExportReturnType(_commonService.ExportParamPackageByCheckRecordTable(Convent.ViewTypeConvert.ToWSParamCheckInfo(byObjectClass), exportEntityData, exportRelationObject, serverCode.ToArray()));
        }
        #endregion

        #region ICommonCtrl 成员

        public Guid SendCheckRequest(ParamCheckInfo checkInfo)
        {
            return _commonService.SendCheckRequest(Convent.ViewTypeConvert.ToWSParamCheckInfo(checkInfo));
        }
        public Guid SendCheckAllRequest()
        {
            return _commonService.SendCheckAllRequest();
        }
        /// <summary>
        /// The overload that takes an ObjType calls SendCheckAllRequestByType and passes objtype
        /// without conversion; the parameterless overload calls SendCheckAllRequest.
        /// </summary>
        public Guid SendCheckAllRequest(ParamCheck.ParamCheck.ObjType objtype)
        {
            return _commonService.SendCheckAllRequestByType(objtype);
        }

        public void SendStopCheckRequest(Guid jobID)
        {
            _commonService.SendStopCheckRequest(jobID);
        }

        /// <summary>
        /// A null wrapper from the service is returned as null instead of being handed to the
        /// converter; GetJobStateForParamImport does the same.
        /// </summary>
        public JobStateWapper GetJobState(Guid jobID)
        {
            CaltaFen.ROL.Client.Webservice.CommonService.JobStateWapper wapper = _commonService.GetJobState(jobID);
            if (wapper != null)
            {
                return Convent.ViewTypeConvert.ToDBJobStateWapper(wapper);
            }
            return null;
        }
        public JobStateWapper GetJobStateForParamImport(Guid jobID)
        {
            CaltaFen.ROL.Client.Webservice.CommonService.JobStateWapper wapper = _commonService.GetJobStateForParamImport(jobID);
            if (wapper != null)
            {
                return Convent.ViewTypeConvert.ToDBJobStateWapper(wapper);
            }
            return null;
        }

        /// <summary>
        /// Converts each service log to a local CheckLog, keeping the order; an empty array gives
        /// an empty list.
        /// </summary>
        public List<CheckLog> GetCheckLogs(Guid jobID)
        {
            List<CheckLog> retList = new List<CheckLog>();
            CaltaFen.ROL.Client.Webservice.CommonService.CheckLog[] array = _commonService.GetCheckLogs(jobID);
            foreach (Webservice.CommonService.CheckLog item in array)
            {
                retList.Add(Convent.ViewTypeConvert.ToDBCheckLog(item));
            }
            return retList;
        }

        /// <summary>
        /// Success means a non-null ReturnObject without HasErr, so the method can only return
        /// true. On failure it throws Exception carrying ErrMessage, or an empty message when the
        /// result is null. EnumMaint and FormHtmlGenerate repeat this pattern.
        /// </summary>
        public bool ResetCacheManual()
        {
            Webservice.CommonService.ReturnObject obj = _commonService.ResetCacheManual();
            bool ret = obj != null && !obj.HasErr;
            if (!ret)
            {
                throw new Exception(obj == null ? "" : obj.ErrMessage);
            }
            return ret;
        }

        public bool EnumMaint()
        {
            Webservice.CommonService.ReturnObject obj = _commonService.EnumMaint();
            bool ret = obj != null && !obj.HasErr;
            if (!ret)
            {
                throw new Exception(obj == null ? "" : obj.ErrMessage);
            }
            return ret;
        }
        public bool FormHtmlGenerate()
        {
            Webservice.CommonService.ReturnObject obj = _commonService.FormHtmlGenerate();
            bool ret = obj != null && !obj.HasErr;
            if (!ret)
            {
                throw new Exception(obj == null ? "" : obj.ErrMessage);
            }
            return ret;
        }

        /// <summary>
        /// The service's bool is returned as is; DeleteAllCheckLogs does the same.
        /// </summary>
        public bool DeleteCheckLogByJobID(Guid jobID)
        {
            return _commonService.DeleteCheckLogsByJobID(jobID);
        }

        public bool DeleteAllCheckLogs()
        {
            return _commonService.DeleteAllCheckLogs();
        }

        #endregion

        #region ICommonCtrl 成员

        /// <summary>
        /// SearchConfig is converted first. The service answers with a JSON string, which is
        /// deserialized here into RelationShipData with JsonManager.
        /// </summary>
        public RelationShipData GetRelationShipJsonStringByMasterEntityID2Type(int masterEntity, MasterEntityType entityType, SearchConfig config)
        {
            string jsonRet = _commonService.GetRelationShipJsonString(masterEntity, entityType, Client.Webservice.Convent.ViewTypeConvert.ToWSSearchConfig(config));
            JsonManager json = new JsonManager();
            return json.DeserializeJsonNet<RelationShipData>(jsonRet);
        }

        public void ResetRelationShipCache()
        {
            _commonService.ResetRelationShipCache();
        }

        #endregion

        #region ICommonCtrl 成员

        public bool GetJobCanPublish(Guid jobID)
        {
            return _commonService.GetJobCanPublish(jobID);
        }

        #endregion

        #region ICommonCtrl 成员

        public Guid PublishFormulaAndPrint(ParamCheckInfo checkInfo)
        {
            // The check info is converted with ToWSDirectCopyCollection, not the
            // ToWSParamCheckInfo used by the check and export methods.
            return _commonService.PublishFormulaAndPrint(Convent.ViewTypeConvert.ToWSDirectCopyCollection(checkInfo));
        }

        #endregion

        #region ICommonCtrl 成员

        /// <summary>
        /// The incoming logs are converted in order and sent as one array with jobID. The returned
        /// list is built from the array the service sends back, not from the input.
        /// </summary>
        public List<CheckLog> AutoUpdateCheckResultByLog(List<CheckLog> logs, Guid jobID)
        {
            List<CheckLog> retList = new List<CheckLog>();
            List<Webservice.CommonService.CheckLog> tmpList = new List<Webservice.CommonService.CheckLog>();
            foreach (CheckLog item in logs)
            {
                tmpList.Add(Convent.ViewTypeConvert.ToCSCheckLog(item));
            }
            Webservice.CommonService.CheckLog[] array = _commonService.AutoUpdateCheckResultByLog(tmpList.ToArray(), jobID);
            foreach(Webservice.CommonService.CheckLog item in array)
            {
                retList.Add(Convent.ViewTypeConvert.ToDBCheckLog(item));
            }
            return retList;
        }

        public void ClearUpdateCheckResultByJobID(Guid jobID)
        {
            _commonService.ClearUpdateCheckResultByJobID(jobID);
        }
        
        #endregion

        #region ICommonCtrl 成员

        public string GetPublishLogByState()
        {
            return _commonService.GetPublishLogByState();
        }

        public bool GetGlobalFieldCode()
        {
            return _commonService.GetGlobalFieldCode();
        }

        public string GetBMProfile(string user)
        {
            return _commonService.GetBMProfile(user);
        }

        /// <summary>
        /// Returns the service's ReturnObject itself, unlike the methods above that turn it into a
        /// bool or an exception.
        /// </summary>
        public Client.Webservice.CommonService.ReturnObject SaveBMProfile(string user, string profileString)
        {
            return _commonService.SaveBMProfile(user, profileString);
        }

        #endregion

        #region ICommonCtrl 成员

        public Guid UploadSqlldrParamPackageForCheckRecordTable(byte[] zipData, bool recoverType, bool ImportEntityData, int taskID)
        {
            return _commonService.UploadSqlldrParamPackageForCheckRecordTable(zipData, recoverType, ImportEntityData, taskID);
        }

        /// <summary>
        /// Converts in and out in the same way as BusinessConfigWSImpl's method of the same name;
        /// serverCode must not be null.
        /// </summary>
        public ExportReturnType ExportParamPackageByCheckRecordTable(ParamCheckInfo byObjectClass, bool exportEntityData, bool ExportRelationObject, List<string> serverCode)
        {
            CaltaFen.ROL.Client.Webservice.CommonService.ParamCheckInfo paramInfo = Convent.ViewTypeConvert.ToWSParamCheckInfo(byObjectClass);
            CaltaFen.ROL.Client.Webservice.CommonService.ExportReturnType ret = _commonService.ExportParamPackageByCheckRecordTable(paramInfo,exportEntityData,ExportRelationObject, serverCode.ToArray());
            return Convent.ViewTypeConvert.ToDBExportReturnType(ret);
        }

        #endregion

        #region ICommonCtrl 成员


        /// <summary>
        /// These config methods pass and return the service's generated BusinessConfigIOProxy
        /// without conversion, whereas BusinessConfigWSImpl wraps the same calls with local types.
        /// </summary>
        public CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy[] QueryConfigsByTaskID(int taskID)
        {
            return _commonService.QueryConfigsByTaskID(taskID);
        }

        public int InsertConfig(CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy config)
        {
            return _commonService.InsertConfig(config);
        }

        public void UpdateConfig(CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy config)
        {
            _commonService.UpdateConfig(config);
        }

        /// <summary>
        /// Returns every config record from the service in one array, with no filtering.
        /// </summary>
        public CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy[] QueryAllConfig()
        {
            return this._commonService.QueryAllConfig();
        }

        #endregion

        #region ICommonCtrl 成员

        /// <summary>
        /// The three option-title getters return the service's strings unchanged.
        /// </summary>
        public string GetCheckSysOptionErrorTitle()
        {
            return _commonService.GetCheckSysOptionErrorTitle();
        }

        public string GetCheckSysOptionWarningTitle()
        {
            return _commonService.GetCheckSysOptionWarningTitle();
        }

        public string GetCheckSysOptionPromptTitle()
        {
            return _commonService.GetCheckSysOptionPromptTitle();
        }

        #endregion


        #region ICommonCtrl 成员


        /// <summary>
        /// The array from the service is returned directly, without copying.
        /// </summary>
        public string[] GetAllSystemVariables()
        {
            return _commonService.GetAllSystemVariables();
        }

        #endregion

        #region ICommonCtrl 成员

        /// <summary>
        /// The service result is converted as a whole array through ToDBFieldDefines.
        /// </summary>
        public FieldDefine[] GetRelatedFields(string expression, int defaultTaskId, string defaultTableName)
        {
            CaltaFen.ROL.Client.Webservice.CommonService.FieldDefine[] result = _commonService.GetRelatedFields(expression, defaultTaskId, defaultTableName);
            return Convent.ViewTypeConvert.ToDBFieldDefines(result);
        }

        #endregion

        #region ICommonCtrl 成员

        /// <summary>
        /// isDesign is forwarded unchanged, and the service result is converted to the local
        /// ExpReturnType.
        /// </summary>
        public ExpReturnType ExportParam(bool isDesign)
        {
            return Convent.ViewTypeConvert.ToDBExpReturnType(_commonService.ExportParam(isDesign));
        }

        /// <summary>
        /// importData and the three counts are forwarded unchanged, and the service's Guid is
        /// returned.
        /// </summary>
        public Guid ImportParam(byte[] importData ,int currentCount, int readLength, int totalCount)
        {
            return _commonService.ImportParam(importData, currentCount, readLength, totalCount);
        }

        #endregion

        #region ICommonCtrl 成员


        public ExpReturnType ExportAllTables()
        {
            return Convent.ViewTypeConvert.ToDBExpReturnType(_commonService.ExportAllTables());
        }

        /// <summary>
        /// Same pattern as ImportParam, but the call goes to ImportAllTables.
        /// </summary>
        public Guid ImportAllTables(byte[] importData, int currentCount, int readLength, int totalCount)
        {
            return _commonService.ImportAllTables(importData, currentCount, readLength, totalCount);
        }

        #endregion

        #region ICommonCtrl 成员

        /// <summary>
        /// Uses its own service call, separate from SendStopCheckRequest.
        /// </summary>
        public void SendStopImpExpRequest(Guid jobID)
        {
            _commonService.SendStopImpExpRequest(jobID);
        }

        public JobStateWapper GetImpExpJobState(Guid jobID)
        {
            // The state is converted with the same ToDBJobStateWapper used by GetJobState.
            return Convent.ViewTypeConvert.ToDBJobStateWapper(_commonService.GetImpExpJobState(jobID));
        }


        #endregion

        #region ICommonCtrl 成员


        public ExpReturnType GetExportResult(int currentNum, bool isBackup)
        {
            // currentNum and isBackup are forwarded unchanged, and the result is converted in the
            // same way as ExportParam.
            return Convent.ViewTypeConvert.ToDBExpReturnType(_commonService.GetExportResult(currentNum, isBackup));
        }

        #endregion
    }
}
